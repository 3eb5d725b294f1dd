/*
 * Extension methods on QlmLicense that each turn a typed argument list into one call to
 * instance.Execute. Each call passes the web service URL, an operation name ending in "Http", and
 * an array of name/value tuples built in a fixed order. No method holds state or inspects the
 * reply, so whatever Execute returns comes straight back as a string. The methods cover key
 * issuing (several versions of one operation, each adding or swapping parameters), order creation,
 * computer-bound trial keys, product feature lookup, and license validation, file retrieval and
 * reactivation. None of them needs another to be called first.
 */
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// Static so its members can be called as extension methods on any QlmLicense, for example
    /// license.GetProductFeatures(url, name, 1, 2, 0).
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends the whole QlmArguments object as a single value under EQlmArguments rather than
        /// spreading its fields into separate pairs; how that object is encoded is left to Execute.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            // The trailing ! only silences the compiler's nullable warning; if Execute returns
            // null, the caller still receives null despite the non-nullable string return type.
            return instance.Execute(webServiceUrl, "CreateActivationKeyFromArgsHttp", 
                new (string, object?)[] { ("EEmail", eEmail), ("EQlmArguments", args) })!;
        }
        /// <summary>
        /// Sends twenty named values; maintenance travels as a boolean under MaintenancePlan, which
        /// the Ex5 variant replaces with an expiry date.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail,
            int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats,
            bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features,
            string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            // A null features array is replaced by an empty one via the collection expression, so
            // the Features pair never carries null; other reference arguments such as orderID or
            // comment are passed unchanged and may be null.
            var result = instance.Execute(webServiceUrl, "IssueActivationKeyEx3Http", 
                new (string, object?)[] { ("EEmail", eEmail), ("ProductId", productId), ("MajorVersion", majorVersion), 
                    ("MinorVersion", minorVersion), ("NumKeysToIssue", numKeysToIssue), ("NumSeats", numSeats), ("NumFloatingSeats", numFloatingSeats), 
                    ("MaintenancePlan", maintenance), ("Generic", generic), ("MultipleActivationsKey", multipleActivationsKey), ("QlmVersion", qlmVersion), 
                    ("Features", features ?? []), ("UserData1", userData1), ("AffiliateID", affiliateID), ("ExpiryDate", expiryDate), 
                    ("ExpiryDuration", expiryDuration), ("OrderID", orderID), ("OrderStatus", orderStatus), ("Comment", comment), ("LicenseModel", licenseModel) });

            return result!;
        }

        /// <summary>
        /// Same pairs as Ex3 in the same order, with ProductProperties appended last; only the
        /// operation name and that extra pair differ.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail,
            int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats,
            bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features,
            string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel,
            string productProperties)
        {
            return instance.Execute(webServiceUrl, "IssueActivationKeyEx4Http",
                new (string, object?)[] { ("EEmail", eEmail), ("ProductId", productId), ("MajorVersion", majorVersion),
                    ("MinorVersion", minorVersion), ("NumKeysToIssue", numKeysToIssue), ("NumSeats", numSeats), ("NumFloatingSeats", numFloatingSeats),
                    ("MaintenancePlan", maintenance), ("Generic", generic), ("MultipleActivationsKey", multipleActivationsKey), ("QlmVersion", qlmVersion),
                    ("Features", features ?? []), ("UserData1", userData1), ("AffiliateID", affiliateID), ("ExpiryDate", expiryDate),
                    ("ExpiryDuration", expiryDuration), ("OrderID", orderID), ("OrderStatus", orderStatus), ("Comment", comment), ("LicenseModel", licenseModel), ("ProductProperties", productProperties) })!;
        }

        /// <summary>
        /// Differs from Ex4 only in the maintenance value: a DateTime under
        /// MaintenancePlanExpiryDate takes the place of the MaintenancePlan boolean.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail,
            int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats,
            DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features,
            string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel,
            string productProperties)
        {
            return instance.Execute(webServiceUrl, "IssueActivationKeyEx5Http",
                new (string, object?)[] { ("EEmail", eEmail), ("ProductId", productId), ("MajorVersion", majorVersion),
                    ("MinorVersion", minorVersion), ("NumKeysToIssue", numKeysToIssue), ("NumSeats", numSeats), ("NumFloatingSeats", numFloatingSeats),
                    ("MaintenancePlanExpiryDate", maintenancePlanExpiryDate), ("Generic", generic), ("MultipleActivationsKey", multipleActivationsKey), ("QlmVersion", qlmVersion),
                    ("Features", features ?? []), ("UserData1", userData1), ("AffiliateID", affiliateID), ("ExpiryDate", expiryDate),
                    ("ExpiryDuration", expiryDuration), ("OrderID", orderID), ("OrderStatus", orderStatus), ("Comment", comment), ("LicenseModel", licenseModel), ("ProductProperties", productProperties) })!;
        }

        /// <summary>
        /// Unlike the issuing methods this passes Vendor and UseMultipleActivationsKey, and sends
        /// no NumFloatingSeats, NumKeysToIssue, Comment or LicenseModel pairs.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features,
            int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate,
            int expiryDuration, string orderID, int orderStatus)
        {
            var result = instance.Execute(webServiceUrl, "CreateOrderHttp",
                new (string, object?)[] {
                    ("EEmail", eEmail), ("ProductId", productId), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion),
                    ("Features", features ?? []), ("NumSeats", numSeats), ("UseMultipleActivationsKey", useMultipleActivationsKey),
                    ("QlmVersion", qlmVersion), ("Vendor", vendor), ("UserData1", userData1), ("AffiliateID", affiliateID),
                    ("ExpiryDate", expiryDate), ("ExpiryDuration", expiryDuration), ("OrderID", orderID), ("OrderStatus", orderStatus)
                });

            return result!;
        }

        /// <summary>
        /// Targets the same operation with the same two names as CreateActivationKeyFromArgs, but
        /// accepts any object, so nothing in this method checks the type of the arguments value.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            return instance.Execute(webServiceUrl, "CreateActivationKeyFromArgsHttp",
                new (string, object?)[] { ("EEmail", eEmail), ("EQlmArguments", qlmArguments) })!;
        }

        /// <summary>
        /// Features here is a string, not an int array, and gets no null substitution. The product
        /// is keyed as ProductID, while the issuing methods use ProductId, and these names go to
        /// Execute exactly as written.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion,
            string email, string features, string affiliateID, string userData1)
        {
            return instance.Execute(webServiceUrl, "CreateComputerBoundTrialKeyHttp",
                new (string, object?)[] { ("EComputerId", eComputerId), ("ComputerName", computerName), ("ProductID", productId),
                    ("MajorVersion", majorVersion), ("MinorVersion", minorVersion), ("Email", email), ("Features", features),
                    ("AffiliateID", affiliateID), ("UserData1", userData1) })!;
        }


        /// <summary>
        /// Identical to CreateComputerBoundTrialKey plus a trailing QlmVersion pair, sent under the
        /// Ex operation name.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion,
            string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            return instance.Execute(webServiceUrl, "CreateComputerBoundTrialKeyExHttp",
                new (string, object?)[] { ("EComputerId", eComputerId), ("ComputerName", computerName), ("ProductID", productId),
                    ("MajorVersion", majorVersion), ("MinorVersion", minorVersion), ("Email", email), ("Features", features),
                    ("AffiliateID", affiliateID), ("UserData1", userData1), ("QlmVersion", qlmVersion) })!;
        }

        /// <summary>
        /// The only method in this group that passes a product name (EProductName) alongside the
        /// numeric id and version.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            return instance.Execute(webServiceUrl, "GetProductFeaturesHttp",
                new (string, object?)[] { ("EProductName", eProductName), ("ProductID", productId), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion) })!;
        }

        /// <summary>
        /// The operation name matches the method name here. The oaep and sign flags are sent as
        /// plain Oaep and Sign values; this method does no padding or signing itself.
        /// </summary>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName,
            string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.Execute(webServiceUrl, "ValidateLicenseHttp",
                new (string, object?)[] { ("ActivationKey", activationKey), ("ComputerKey", computerKey), ("ComputerID", computerID), ("ComputerName", computerName),
                    ("QlmVersion", qlmVersion), ("UserData1", userData1), ("AffiliateID", affiliateID), ("Email", email), ("ProductID", productID),
                    ("MajorVersion", majorVersion), ("MinorVersion", minorVersion), ("Oaep", oaep), ("Sign", sign) })!;
        }

        /// <summary>
        /// Takes the same key, computer and version values as ValidateLicenseHttp, minus computer
        /// name, user data, affiliate, email and QlmVersion, and sends the same Oaep and Sign
        /// flags.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID,
            int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.Execute(webServiceUrl, "GetLicenseFileHttp",
                new (string, object?)[] { ("ActivationKey", activationKey), ("ComputerKey", computerKey), ("ComputerID", computerID),
                    ("ProductID", productID), ("MajorVersion", majorVersion), ("MinorVersion", minorVersion), ("Oaep", oaep), ("Sign", sign) })!;
        }
    
        /// <summary>
        /// Identifies the license by EActivationKey and the machine by PCID, both passed through as
        /// given together with the product id and version.
        /// </summary>
        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.Execute(webServiceUrl, "ReactivateLicenseHttp",
                new (string, object?)[] { ("EActivationKey", eActivationKey), ("PCID", pcid), ("ProductID", productID),
                    ("MajorVersion", majorVersion), ("MinorVersion", minorVersion) })!;
        }
    }
}
