/*
 * Exposes license-server operations as extension methods on QlmLicense. No method does work of its
 * own: each hands the web service URL, an operation name and its arguments, packed as name/value
 * tuples, to the instance's LicenseCall and returns that call's string unchanged. The tuple names
 * come from nameof on the parameters, so each parameter's identifier is the key its value is sent
 * under. The methods keep no state of their own and need no call order among themselves. Several
 * form versioned families in which each later method adds or swaps one field.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

using System.Management;
using System.Security.AccessControl;
using Microsoft.Win32;


namespace QlmLicenseLib
{
    // This is the QLM License HTTP web service version enhanced extensions class.
    // These functions provide additional capabilities to the normal QlmLicenseLib.QlmLicense functions.
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends the QlmArguments object under the key "args", with the email under "eEmail", to
        /// the CreateActivationKeyFromArgs operation.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            return instance.LicenseCall(webServiceUrl, "CreateActivationKeyFromArgs", (nameof(eEmail), eEmail),(nameof(args),args));
        }

        /// <summary>
        /// Forwards twenty key-issuing fields to the operation named IssueActivationKeyEx2, so the
        /// remote name sent is not this method's own name.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            // A null features array is replaced by an empty int array before sending, so the
            // "features" entry always holds an array. For example, passing null sends features =
            // [] rather than a null value.
            return instance.LicenseCall(webServiceUrl, "IssueActivationKeyEx2", (nameof(eEmail), eEmail), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(numKeysToIssue), numKeysToIssue), (nameof(numSeats), numSeats), (nameof(numFloatingSeats), numFloatingSeats), (nameof(maintenance), maintenance), (nameof(generic), generic), (nameof(multipleActivationsKey), multipleActivationsKey), (nameof(qlmVersion), qlmVersion), (nameof(features), features ?? new int[0]), (nameof(userData1), userData1), (nameof(affiliateID), affiliateID), (nameof(expiryDate), expiryDate), (nameof(expiryDuration), expiryDuration), (nameof(orderID), orderID), (nameof(orderStatus), orderStatus), (nameof(comment), comment), (nameof(licenseModel), licenseModel));
        }

        /// <summary>
        /// Takes the same fields as IssueActivationKeyEx3 plus productProperties, which is appended
        /// last, and sends them to the operation named IssueActivationKeyEx3.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            return instance.LicenseCall(webServiceUrl, "IssueActivationKeyEx3", (nameof(eEmail), eEmail), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(numKeysToIssue), numKeysToIssue), (nameof(numSeats), numSeats), (nameof(numFloatingSeats), numFloatingSeats), (nameof(maintenance), maintenance), (nameof(generic), generic), (nameof(multipleActivationsKey), multipleActivationsKey), (nameof(qlmVersion), qlmVersion), (nameof(features), features ?? new int[0]), (nameof(userData1), userData1), (nameof(affiliateID), affiliateID), (nameof(expiryDate), expiryDate), (nameof(expiryDuration), expiryDuration), (nameof(orderID), orderID), (nameof(orderStatus), orderStatus), (nameof(comment), comment), (nameof(licenseModel), licenseModel), (nameof(productProperties), productProperties));
        }

        /// <summary>
        /// Differs from IssueActivationKeyEx4 only in taking a DateTime maintenancePlanExpiryDate
        /// where that method takes the bool maintenance. The key sent therefore changes from
        /// "maintenance" to "maintenancePlanExpiryDate", and the operation named is
        /// IssueActivationKeyEx4.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            return instance.LicenseCall(webServiceUrl, "IssueActivationKeyEx4", (nameof(eEmail), eEmail), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(numKeysToIssue), numKeysToIssue), (nameof(numSeats), numSeats), (nameof(numFloatingSeats), numFloatingSeats), (nameof(maintenancePlanExpiryDate), maintenancePlanExpiryDate), (nameof(generic), generic), (nameof(multipleActivationsKey), multipleActivationsKey), (nameof(qlmVersion), qlmVersion), (nameof(features), features ?? new int[0]), (nameof(userData1), userData1), (nameof(affiliateID), affiliateID), (nameof(expiryDate), expiryDate), (nameof(expiryDuration), expiryDuration), (nameof(orderID), orderID), (nameof(orderStatus), orderStatus), (nameof(comment), comment), (nameof(licenseModel), licenseModel), (nameof(productProperties), productProperties));
        }

        /// <summary>
        /// The multiple-activation flag travels here as "useMultipleActivationsKey", unlike
        /// "multipleActivationsKey" in the issuing methods, because each key is taken from the
        /// parameter's own identifier.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            // Applies the same null-to-empty substitution for features as the issuing methods.
            return instance.LicenseCall(webServiceUrl, "CreateOrder", (nameof(eEmail), eEmail), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(features), features ?? new int[0]), (nameof(numSeats), numSeats), (nameof(useMultipleActivationsKey), useMultipleActivationsKey), (nameof(qlmVersion), qlmVersion), (nameof(vendor), vendor), (nameof(userData1), userData1), (nameof(affiliateID), affiliateID), (nameof(expiryDate), expiryDate), (nameof(expiryDuration), expiryDuration), (nameof(orderID), orderID), (nameof(orderStatus), orderStatus));
        }

        /// <summary>
        /// Targets the same CreateActivationKeyFromArgs operation as the typed overload, but
        /// accepts any object and sends it under "qlmArguments" instead of "args". The server
        /// therefore receives a different key name for the argument payload.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            return instance.LicenseCall(webServiceUrl, "CreateActivationKeyFromArgs", (nameof(eEmail), eEmail), (nameof(qlmArguments), qlmArguments));
        }

        /// <summary>
        /// Unlike the issuing methods, features here is a string and is passed through unchanged,
        /// null included, with no empty substitute.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            return instance.LicenseCall(webServiceUrl, "CreateComputerBoundTrialKey", (nameof(eComputerId), eComputerId), (nameof(computerName), computerName), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(email), email), (nameof(features), features), (nameof(affiliateID), affiliateID), (nameof(userData1), userData1));
        }

        /// <summary>
        /// Identical to CreateComputerBoundTrialKey except that it adds qlmVersion as the last
        /// entry and names the CreateComputerBoundTrialKeyEx operation.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            return instance.LicenseCall(webServiceUrl, "CreateComputerBoundTrialKeyEx", (nameof(eComputerId), eComputerId), (nameof(computerName), computerName), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(email), email), (nameof(features), features), (nameof(affiliateID), affiliateID), (nameof(userData1), userData1), (nameof(qlmVersion), qlmVersion));
        }

        /// <summary>
        /// Sends the product name, ID and major and minor version as four separate entries to the
        /// GetProductFeatures operation.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            return instance.LicenseCall(webServiceUrl, "GetProductFeatures", (nameof(eProductName), eProductName), (nameof(productId), productId), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion));
        }

        /// <summary>
        /// The operation name comes from nameof(ValidateLicenseHttp), so renaming this method also
        /// changes the operation the call requests. The same holds for GetLicenseFileHttp and
        /// ReactivateLicense below.
        /// </summary>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // oaep and sign are passed as plain booleans alongside the identity fields, and this
            // method acts on neither of them itself.
            return instance.LicenseCall(webServiceUrl, nameof(ValidateLicenseHttp),
                        (nameof(activationKey), activationKey), (nameof(computerKey), computerKey), (nameof(computerID), computerID), (nameof(computerName), computerName),
                        (nameof(qlmVersion), qlmVersion), (nameof(userData1), userData1), (nameof(affiliateID), affiliateID), (nameof(email), email), (nameof(productID), productID),
                        (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(oaep), oaep), (nameof(sign), sign));
        }

        /// <summary>
        /// Sends a subset of ValidateLicenseHttp's fields: the key pair, computer ID, product ID
        /// and version, oaep and sign. It omits computer name, email, affiliate, user data and
        /// qlmVersion.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.LicenseCall(webServiceUrl, nameof(GetLicenseFileHttp),
                            (nameof(activationKey), activationKey), (nameof(computerKey), computerKey), (nameof(computerID), computerID), (nameof(productID), productID),
                            (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion), (nameof(oaep), oaep), (nameof(sign), sign));
        }

        /// <summary>
        /// Sends the activation key as "eActivationKey" and the computer identifier as "pcid",
        /// together with product ID and major and minor version.
        /// </summary>
        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.LicenseCall(webServiceUrl, nameof(ReactivateLicense), (nameof(eActivationKey), eActivationKey), (nameof(pcid), pcid), (nameof(productID), productID), (nameof(majorVersion), majorVersion), (nameof(minorVersion), minorVersion));
        }

    }
}
