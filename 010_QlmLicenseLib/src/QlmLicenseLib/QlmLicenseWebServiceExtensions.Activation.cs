/*
 * Exposes named license-server operations as extension methods on QlmLicense, so callers invoke
 * each one like an ordinary library call. Every method follows the same path: it passes the
 * instance, the caller's webServiceUrl, the operation name as a string, and one name/value pair
 * per parameter to LicenseWebServiceCaller.CallWebService. It then returns that call's string
 * result unchanged. No method keeps state, parses the reply or catches exceptions, so any failure
 * raised by CallWebService reaches the caller directly. The only local logic is replacing null
 * integer feature arrays with empty arrays before the call.
 */
using System;

namespace QlmLicenseLib {
    // This module will wrap the Web Service functions so that they can be called as a regular .Net library
    public static partial class QlmLicenseWebServiceExtensions {

        /// <summary>
        /// Requests activation key creation with an expiry date through the
        /// CreateActivationKeyWithExpiryDateEx4 operation. The eighteen values after webServiceUrl
        /// are sent as pairs, in parameter order, each labelled with its own parameter name. Unlike
        /// the Issue methods below, features here is a plain string rather than an int array, so it
        /// is passed as given with no null substitution. Both expiryDate and expiryDuration are
        /// sent together, and the service receives whichever values the caller supplies.
        /// </summary>
        public static string CreateActivationKeyWithExpiryDateEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool generic, int licenseModel) {

            // The operation name string must match the service operation; it is identical to the
            // method name, which keeps the mapping easy to check.
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "CreateActivationKeyWithExpiryDateEx4",
                new ("eEmail", eEmail),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("features", features),
                new ("numKeysToCreate", numKeysToCreate),
                new ("numSeats", numSeats),
                new ("numFloatingSeats", numFloatingSeats),
                new ("useMultipleActivationsKey", useMultipleActivationsKey),
                new ("qlmVersion", qlmVersion),
                new ("vendor", vendor),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("expiryDate", expiryDate),
                new ("expiryDuration", expiryDuration),
                new ("maintenance", maintenance),
                new ("generic", generic),
                new ("licenseModel", licenseModel)
            );
            
        }

        /// <summary>
        /// Sends a typed QlmArguments bundle plus eEmail to the CreateActivationKeyFromArgs
        /// operation. All key settings travel inside that one object under the name "args" rather
        /// than as separate pairs. The returned string is whatever CallWebService produces.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "CreateActivationKeyFromArgs",
                new ("eEmail", eEmail),
                new ("args", args)
            );

        }

        /// <summary>
        /// Issues activation keys through IssueActivationKeyEx3. features is the only nullable
        /// parameter, and it is normalised before sending. For example, a null features argument
        /// becomes an array of length zero, while {1, 4} is passed on as is. Every other value is
        /// forwarded exactly as given, and parameter order and pair order are the same.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[]? features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "IssueActivationKeyEx3",
                new ("eEmail", eEmail),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("numKeysToIssue", numKeysToIssue),
                new ("numSeats", numSeats),
                new ("numFloatingSeats", numFloatingSeats),
                new ("maintenance", maintenance),
                new ("generic", generic),
                new("multipleActivationsKey", multipleActivationsKey),
                new("qlmVersion", qlmVersion),
                new("features", features ?? new int[] {}),
                new("userData1", userData1),
                new("affiliateID", affiliateID),
                new("expiryDate", expiryDate),
                new("expiryDuration", expiryDuration),
                new("orderID", orderID),
                new("orderStatus", orderStatus),
                new("comment", comment),
                new("licenseModel", licenseModel)
            );
        }

        /// <summary>
        /// Same call shape as IssueActivationKeyEx3, but it targets IssueActivationKeyEx4 and
        /// appends a productProperties string as the last pair. When changing one of the Issue
        /// overloads, keep the shared pairs aligned, because each overload builds its own list
        /// independently.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[]? features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "IssueActivationKeyEx4",
                new ("eEmail", eEmail),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("numKeysToIssue", numKeysToIssue),
                new ("numSeats", numSeats),
                new ("numFloatingSeats", numFloatingSeats),
                new ("maintenance", maintenance),
                new ("generic", generic),
                new("multipleActivationsKey", multipleActivationsKey),
                new("qlmVersion", qlmVersion),
                new("features", features ?? new int[] {}),
                new("userData1", userData1),
                new("affiliateID", affiliateID),
                new("expiryDate", expiryDate),
                new("expiryDuration", expiryDuration),
                new("orderID", orderID),
                new("orderStatus", orderStatus),
                new("comment", comment),
                new("licenseModel", licenseModel),
                new("productProperties", productProperties)
            );
        }

        /// <summary>
        /// Targets IssueActivationKeyEx5, which has the same parameters as IssueActivationKeyEx4
        /// except one. The boolean maintenance flag is replaced by a DateTime named
        /// maintenancePlanExpiryDate, sent in the same position. Callers moving from Ex4 therefore
        /// supply a date instead of true or false.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[]? features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "IssueActivationKeyEx5",
                new ("eEmail", eEmail),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("numKeysToIssue", numKeysToIssue),
                new ("numSeats", numSeats),
                new ("numFloatingSeats", numFloatingSeats),
                new ("maintenancePlanExpiryDate", maintenancePlanExpiryDate),
                new ("generic", generic),
                new("multipleActivationsKey", multipleActivationsKey),
                new("qlmVersion", qlmVersion),
                new("features", features ?? new int[] {}),
                new("userData1", userData1),
                new("affiliateID", affiliateID),
                new("expiryDate", expiryDate),
                new("expiryDuration", expiryDuration),
                new("orderID", orderID),
                new("orderStatus", orderStatus),
                new("comment", comment),
                new("licenseModel", licenseModel),
                new("productProperties", productProperties)
            );
        }

        /// <summary>
        /// Creates an order through the CreateOrder operation. It sends product, version, seat,
        /// expiry and order fields, but no numKeysToCreate or floating-seat count. Here features
        /// sits right after the version numbers rather than near the end as in the Issue methods;
        /// each pair is labelled by name.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[]? features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus) {

            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "CreateOrder",
                new ("eEmail", eEmail),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new("features", features ?? new int[] {}),
                new("numSeats", numSeats),
                new("useMultipleActivationsKey", useMultipleActivationsKey),
                new("qlmVersion", qlmVersion),
                new("vendor", vendor),
                new("userData1", userData1),
                new("affiliateID", affiliateID),
                new("expiryDate", expiryDate),
                new("expiryDuration", expiryDuration),
                new("orderID", orderID),
                new("orderStatus", orderStatus)
            );

        }

        /// <summary>
        /// Reaches the same CreateActivationKeyFromArgs operation as CreateActivationKeyFromArgs
        /// above, with the same pair names. The difference is that args is typed as object, so the
        /// compiler performs no type check on it. Any value, including one that is not a
        /// QlmArguments, is forwarded as "args".
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "CreateActivationKeyFromArgs",
                new("eEmail", eEmail),
                new("args", qlmArguments)
            );
        }

        /// <summary>
        /// Asks the CreateComputerBoundTrialKey operation for a trial key tied to the given
        /// eComputerId and computerName. features is a string and is passed through without a null
        /// check. The nine values after webServiceUrl map one-to-one to pairs in parameter order.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1) {

            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "CreateComputerBoundTrialKey",
                new ("eComputerId", eComputerId),
                new ("computerName", computerName),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("email", email),
                new ("features", features),
                new ("affiliateID", affiliateID),
                new ("userData1", userData1)
            );
        }

        /// <summary>
        /// Identical to CreateComputerBoundTrialKey except that it targets
        /// CreateComputerBoundTrialKeyEx and adds qlmVersion as a final pair.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion) {

            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "CreateComputerBoundTrialKeyEx",
                new ("eComputerId", eComputerId),
                new ("computerName", computerName),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("email", email),
                new ("features", features),
                new ("affiliateID", affiliateID),
                new ("userData1", userData1),
                new ("qlmVersion", qlmVersion)
            );
        }

        /// <summary>
        /// Queries the GetProductFeatures operation with a product name plus product id and
        /// version. It returns the service's string reply untouched, so interpreting the feature
        /// list is left to the caller.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion) {

            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "GetProductFeatures",
                new ("eProductName", eProductName),
                new ("productId", productId),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion)
            );
        }

        /// <summary>
        /// Sends a license validation request to ValidateLicenseHttp. It carries the activation and
        /// computer keys, machine and user details, product and version, and the two flags oaep and
        /// sign. Its parameter list is identical to ValidateLicenseKeyEx; only the operation name
        /// string differs, so the two methods route the same data to different endpoints.
        /// </summary>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ValidateLicenseHttp",
                new ("activationKey", activationKey),
                new ("computerKey", computerKey),
                new ("computerID", computerID),
                new ("computerName", computerName),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("email", email),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("oaep", oaep),
                new ("sign", sign)
            );
        }

        /// <summary>
        /// Requests a license file through GetLicenseFileHttp using a subset of the validation
        /// fields. There is no computer name, user data, affiliate or email, but the oaep and sign
        /// flags are still sent.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "GetLicenseFileHttp",
                new ("activationKey", activationKey),
                new ("computerKey", computerKey),
                new ("computerID", computerID),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("oaep", oaep),
                new ("sign", sign)
            );
        }

        /// <summary>
        /// Calls ReactivateLicense with an eActivationKey, a pcid and the product id and version.
        /// This is the smallest of the three reactivation overloads.
        /// </summary>
        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ReactivateLicense",
                new ("eActivationKey", eActivationKey),
                new ("pcid", pcid),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion)
            );
        }

        /// <summary>
        /// Extends ReactivateLicense by adding computerName, placed after pcid, and clientVersion,
        /// placed last. It targets the ReactivateLicenseEx operation.
        /// </summary>
        public static string ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ReactivateLicenseEx",
                new ("eActivationKey", eActivationKey),
                new ("pcid", pcid),
                new ("computerName", computerName),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("clientVersion", clientVersion)
            );
        }

        /// <summary>
        /// Same pairs as ReactivateLicenseEx, followed by qlmVersion, sent to ReactivateLicenseEx2.
        /// </summary>
        public static string ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ReactivateLicenseEx2",
                new ("eActivationKey", eActivationKey),
                new ("pcid", pcid),
                new ("computerName", computerName),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("clientVersion", clientVersion),
                new ("qlmVersion", qlmVersion)
            );
        }

        /// <summary>
        /// Validates a key through the ValidateLicenseKeyEx operation with the same thirteen values
        /// as ValidateLicenseHttp. The strings in these pairs spell productID, whereas the creation
        /// and issue methods spell productId; each string matches its own method's parameter name.
        /// </summary>
        public static string ValidateLicenseKeyEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ValidateLicenseKeyEx",
                new ("activationKey", activationKey),
                new ("computerKey", computerKey),
                new ("computerID", computerID),
                new ("computerName", computerName),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("email", email),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("oaep", oaep),
                new ("sign", sign)
            );
        }

        /// <summary>
        /// Same as ValidateLicenseKeyEx plus one extra value, aLogUserData1, which is inserted
        /// between userData1 and affiliateID. The call goes to ValidateLicenseKeyEx2.
        /// </summary>
        public static string ValidateLicenseKeyEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ValidateLicenseKeyEx2",
                new ("activationKey", activationKey),
                new ("computerKey", computerKey),
                new ("computerID", computerID),
                new ("computerName", computerName),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("aLogUserData1", aLogUserData1),
                new ("affiliateID", affiliateID),
                new ("email", email),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("oaep", oaep),
                new ("sign", sign)
            );
        }

        /// <summary>
        /// Activates a key for a user through ActivateKeyForUserEx5. Along with the key, machine
        /// and product details, it sends computerType, privacyConsent, clientVersion and
        /// incrementActivationCount. enforceProductProperties is passed as a string, not a boolean.
        /// All fifteen values are forwarded in parameter order.
        /// </summary>
        public static string ActivateKeyForUserEx5(this QlmLicense instance, string webServiceUrl, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ActivateKeyForUserEx5",
                new ("eActivationKey", eActivationKey),
                new ("email", email),
                new ("pcid", pcid),
                new ("computerName", computerName),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("computerType", computerType),
                new ("privacyConsent", privacyConsent),
                new ("clientVersion", clientVersion),
                new ("incrementActivationCount", incrementActivationCount),
                new ("enforceProductProperties", enforceProductProperties)
            );
        }

        /// <summary>
        /// Activates through ActivateKeyByField. Instead of a key, the caller supplies a field name
        /// (eFieldName) and a value to look it up by, followed by the usual user, machine and
        /// product fields. Unlike ActivateKeyForUserEx5, it sends no consent, client version or
        /// activation-count flag.
        /// </summary>
        public static string ActivateKeyByField(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ActivateKeyByField",
                new ("eFieldName", eFieldName),
                new ("fieldValue", fieldValue),
                new ("email", email),
                new ("pcid", pcid),
                new ("computerName", computerName),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("computerType", computerType)
            );
        }

        /// <summary>
        /// Requests an authorization code from RequestAuthorizationCodeForActivation. mobile is the
        /// second parameter, but its pair is listed last, after minorVersion. The Ex overload below
        /// lists it second.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "RequestAuthorizationCodeForActivation",
                new ("eEmail", eEmail),
                new ("pcid", pcid),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("mobile", mobile)
            );
        }

        /// <summary>
        /// Same request as RequestAuthorizationCodeForActivation, sent to
        /// RequestAuthorizationCodeForActivationEx with two extra pairs, authProvider and
        /// accessToken. Here the pairs follow the parameter order exactly.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "RequestAuthorizationCodeForActivationEx",
                new ("eEmail", eEmail),
                new ("mobile", mobile),
                new ("pcid", pcid),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("authProvider", authProvider),
                new ("accessToken", accessToken)
            );
        }
        
        /// <summary>
        /// Completes activation with an authorization code through
        /// ActivateKeyByAuthorizationCodeEx2. eAuthCode replaces the activation key, and the
        /// machine, product, user and counting fields follow. A caller would normally obtain the
        /// code from one of the RequestAuthorizationCodeForActivation methods before calling this
        /// one.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance, string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ActivateKeyByAuthorizationCodeEx2",
                new ("eAuthCode", eAuthCode),
                new ("pcid", pcid),
                new ("computerName", computerName),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("computerType", computerType),
                new ("email", email),
                new ("appVersion", appVersion),
                new ("incrementActivationCount", incrementActivationCount)
            );
        }

        /// <summary>
        /// Activates through ActivateKeyByBasicAuthentication using a username and ePwd instead of
        /// a key or code. The remaining pairs are the same as in ActivateKeyByAuthorizationCodeEx2,
        /// except that email is not sent.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(this QlmLicense instance, string webServiceUrl, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "ActivateKeyByBasicAuthentication",
                new ("username", username),
                new ("ePwd", ePwd),
                new ("pcid", pcid),
                new ("computerName", computerName),
                new ("productID", productID),
                new ("majorVersion", majorVersion),
                new ("minorVersion", minorVersion),
                new ("qlmVersion", qlmVersion),
                new ("userData1", userData1),
                new ("affiliateID", affiliateID),
                new ("computerType", computerType),
                new ("appVersion", appVersion),
                new ("incrementActivationCount", incrementActivationCount)
            );
        }

        /// <summary>
        /// Sends only a username and ePwd to the AuthenticateUser operation and returns the
        /// service's reply string; no activation fields are included.
        /// </summary>
        public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl, string username, string ePwd) {
            return LicenseWebServiceCaller.CallWebService(instance, webServiceUrl, "AuthenticateUser",
                new ("username", username),
                new ("ePwd", ePwd)
            );
        }
    }
}
