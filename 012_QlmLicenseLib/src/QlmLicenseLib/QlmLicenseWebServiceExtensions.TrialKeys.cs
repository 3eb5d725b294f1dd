using CyreRen.Properties;
using System;
using System.Web;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends the named parameters to the web method of the same name and returns the reply text
        /// as received. The parameter names are the wire names, so renaming a C# parameter has no
        /// effect on the call, but editing a tuple's string changes what the service receives.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // The features array is the only argument given a default: null becomes an empty
            // array, so the service always receives a features parameter, even when no features
            // are set. All other arguments, including null strings, are forwarded unchanged.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(IssueActivationKeyEx4), new (string, object)[] {
                             ("eEmail", eEmail), ("productId", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("numKeysToIssue", numKeysToIssue), ("numSeats", numSeats), ("numFloatingSeats", numFloatingSeats), ("maintenance", maintenance), ("generic", generic), ("multipleActivationsKey", multipleActivationsKey), ("qlmVersion", qlmVersion), ("features", features ?? new int[0]), ("userData1", userData1), ("affiliateID", affiliateID), ("expiryDate", expiryDate), ("expiryDuration", expiryDuration), ("orderID", orderID), ("orderStatus", orderStatus), ("comment", comment), ("licenseModel", licenseModel), ("productProperties", productProperties) });
        }

        /// <summary>
        /// Same call shape as IssueActivationKeyEx4, except that a maintenance plan expiry date is
        /// sent in place of the maintenance flag.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // Uses nameof, so renaming this method also changes the web method that gets called.
            // Keep the method name in step with the service operation.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(IssueActivationKeyEx5), new (string, object)[] {
                             ("eEmail", eEmail), ("productId", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("numKeysToIssue", numKeysToIssue), ("numSeats", numSeats), ("numFloatingSeats", numFloatingSeats), ("maintenancePlanExpiryDate", maintenancePlanExpiryDate), ("generic", generic), ("multipleActivationsKey", multipleActivationsKey), ("qlmVersion", qlmVersion), ("features", features ?? new int[0]), ("userData1", userData1), ("affiliateID", affiliateID), ("expiryDate", expiryDate), ("expiryDuration", expiryDuration), ("orderID", orderID), ("orderStatus", orderStatus), ("comment", comment), ("licenseModel", licenseModel), ("productProperties", productProperties) });
        }

        public static string CreateOrder(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            // The features array is defaulted to an empty array when null, so the parameter is
            // always present in the call.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(CreateOrder), new (string, object)[] {
                             ("eEmail", eEmail), ("productId", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("features", features ?? new int[0]), ("numSeats", numSeats), ("useMultipleActivationsKey", useMultipleActivationsKey), ("qlmVersion", qlmVersion), ("vendor", vendor), ("userData1", userData1), ("affiliateID", affiliateID), ("expiryDate", expiryDate), ("expiryDuration", expiryDuration), ("orderID", orderID), ("orderStatus", orderStatus) });
        }

        public static string _CreateActivationKeyFromArgs(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            // The method name is a string literal here rather than nameof, so renaming this method
            // leaves the called web method unchanged. qlmArguments is an object and is passed
            // through as given.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, "_CreateActivationKeyFromArgs", new (string, object)[] { ("eEmail", eEmail), ("qlmArguments", qlmArguments) });
        }

        public static string CreateComputerBoundTrialKey(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            // Unlike the activation-key calls, features is a string here and is forwarded with no
            // null default.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(CreateComputerBoundTrialKey), new (string, object)[] {
           ("eComputerId", eComputerId), ("computerName", computerName), ("productId", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("email", email), ("features", features), ("affiliateID", affiliateID), ("userData1", userData1) });
        }

        public static string CreateComputerBoundTrialKeyEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            // Same as CreateComputerBoundTrialKey, with qlmVersion appended as the last parameter.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(CreateComputerBoundTrialKeyEx), new (string, object)[] {
           ("eComputerId", eComputerId), ("computerName", computerName), ("productId", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("email", email), ("features", features), ("affiliateID", affiliateID), ("userData1", userData1), ("qlmVersion", qlmVersion) });
        }

        public static string GetProductFeatures(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            // Looks up features by product name, id and version, and returns the reply text
            // unparsed.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(GetProductFeatures), new (string, object)[] {
                            ("eProductName", eProductName), ("productId", productId), ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
        }

        public static string ValidateLicenseHttp(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // The oaep and sign flags are passed as booleans along with the identity values. This
            // code leaves any encryption or signing of the reply to the service and to the caller.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(ValidateLicenseHttp), new (string, object)[] {
                 ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("computerName", computerName), ("qlmVersion", qlmVersion), ("userData1", userData1), ("affiliateID", affiliateID), ("email", email), ("productID", productID), ("majorVersion", majorVersion),
                 ("minorVersion", minorVersion), ("oaep", oaep), ("sign", sign) });
        }

        public static string GetLicenseFileHttp(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // Takes the same key and computer values as ValidateLicenseHttp, but without name,
            // email, affiliate or user data.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(GetLicenseFileHttp), new (string, object)[] {
                ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("oaep", oaep), ("sign", sign) });
        }

        public static string ReactivateLicense(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            // Each ReactivateLicense variant only adds trailing parameters: Ex adds computerName
            // and clientVersion, and Ex2 adds qlmVersion as well.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(ReactivateLicense), new (string, object)[] {
            ("eActivationKey", eActivationKey), ("pcid", pcid), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion) });
        }

        public static string ReactivateLicenseEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(ReactivateLicenseEx), new (string, object)[] {
            ("eActivationKey", eActivationKey), ("pcid", pcid), ("computerName", computerName), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("clientVersion", clientVersion) });
        }

        public static string ReactivateLicenseEx2(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            // The parameter order matches ReactivateLicenseEx, with qlmVersion added last.
            return ServiceCaller.CallWebMethod(instance, webServiceUrl, nameof(ReactivateLicenseEx2), new (string, object)[] {
        ("eActivationKey", eActivationKey), ("pcid", pcid), ("computerName", computerName), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("clientVersion", clientVersion), ("qlmVersion", qlmVersion) });
        }
    }
}
