/*
 * Wraps remote license-server operations as extension methods on QlmLicense, one method per
 * operation. Each method puts an operation name in a string and packs its arguments into an array
 * of (name, value) tuples in a fixed order. It then passes the instance, the service URL, that
 * name and the array to PostWebService and returns the string it gets back unchanged. The methods
 * keep no state, none has to be called before another, and they differ only in the operation name
 * and the pairs they send. Several operations come in numbered variants that repeat an earlier
 * pair list and add or swap a field.
 */
using System;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Builds the pair list for the IssueActivationKeyEx3 operation and posts it. The wrapper
        /// checks none of its arguments, so null strings and a caller-supplied default DateTime
        /// (DateTime.MinValue) reach PostWebService as given.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            // This string is the operation name PostWebService receives. Here it matches the C#
            // method name, but that is not the case for every wrapper in this file.
            string method = "IssueActivationKeyEx3";
            // The array is typed (string, object), so the int, bool and DateTime arguments are
            // boxed into object entries. Each key string reaches PostWebService exactly as
            // spelled, so renaming a key changes what is sent even if the C# parameter keeps its
            // name. A null features array is replaced by an empty int array, so this pair is never
            // null: null becomes length 0, while { 1, 4 } goes out as that same array.
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("numKeysToIssue", numKeysToIssue),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("maintenance", maintenance),
                ("generic", generic),
                ("multipleActivationsKey", multipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[] { }),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus),
                ("comment", comment),
                ("licenseModel", licenseModel)
            };
            // The string from PostWebService is returned without inspection or parsing, so callers
            // get whatever it produces for this operation.
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Same pair list as IssueActivationKeyEx3 under the operation name IssueActivationKeyEx4,
        /// with one extra pair, productProperties, added after licenseModel.
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            string method = "IssueActivationKeyEx4";
            // productProperties is a plain string and, unlike features, gets no null substitution,
            // so a null argument goes into the array as null.
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("numKeysToIssue", numKeysToIssue),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("maintenance", maintenance),
                ("generic", generic),
                ("multipleActivationsKey", multipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[] { }),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus),
                ("comment", comment),
                ("licenseModel", licenseModel),
                ("productProperties", productProperties)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Keeps the IssueActivationKeyEx4 list but replaces the maintenance flag with
        /// maintenancePlanExpiryDate in the same eighth position. Being a DateTime it cannot be
        /// null, so a caller passing default sends DateTime.MinValue.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            string method = "IssueActivationKeyEx5";
            // features gets the same null-to-empty substitution as in the earlier variants, and
            // maintenancePlanExpiryDate is boxed just like expiryDate.
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("numKeysToIssue", numKeysToIssue),
                ("numSeats", numSeats),
                ("numFloatingSeats", numFloatingSeats),
                ("maintenancePlanExpiryDate", maintenancePlanExpiryDate),
                ("generic", generic),
                ("multipleActivationsKey", multipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("features", features ?? new int[] { }),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus),
                ("comment", comment),
                ("licenseModel", licenseModel),
                ("productProperties", productProperties)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Posts the CreateOrder operation with its own pair order: features comes fifth, right
        /// after minorVersion, and a vendor pair is included. It sends useMultipleActivationsKey
        /// rather than the multipleActivationsKey key used by the IssueActivationKey variants.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            string method = "CreateOrder";
            // A null features array is sent as an empty one, as in the IssueActivationKey methods.
            // Every other reference argument passes through unchanged.
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("features", features ?? new int[] { }),
                ("numSeats", numSeats),
                ("useMultipleActivationsKey", useMultipleActivationsKey),
                ("qlmVersion", qlmVersion),
                ("vendor", vendor),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("expiryDate", expiryDate),
                ("expiryDuration", expiryDuration),
                ("orderID", orderID),
                ("orderStatus", orderStatus)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends only two pairs, eEmail and qlmArguments. qlmArguments is typed object, so whatever
        /// the caller passes, including null, goes into the array as is, and its conversion is left
        /// to PostWebService.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            string method = "_CreateActivationKeyFromArgs";
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("qlmArguments", qlmArguments)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Unlike the IssueActivationKey methods, features here is a string rather than an int
        /// array and gets no null substitution.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            string method = "CreateComputerBoundTrialKey";
            var args = new (string, object)[]
            {
                ("eComputerId", eComputerId),
                ("computerName", computerName),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("email", email),
                ("features", features),
                ("affiliateID", affiliateID),
                ("userData1", userData1)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Identical to CreateComputerBoundTrialKey except for the operation name and a trailing
        /// qlmVersion pair.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            string method = "CreateComputerBoundTrialKeyEx";
            var args = new (string, object)[]
            {
                ("eComputerId", eComputerId),
                ("computerName", computerName),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("email", email),
                ("features", features),
                ("affiliateID", affiliateID),
                ("userData1", userData1),
                ("qlmVersion", qlmVersion)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends eProductName together with productId, majorVersion and minorVersion under the
        /// GetProductFeatures operation.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            string method = "GetProductFeatures";
            var args = new (string, object)[]
            {
                ("eProductName", eProductName),
                ("productId", productId),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// The C# name has an Http suffix, but the operation name sent is ValidateLicense, so
        /// searching for the remote operation name will not lead to this method's name.
        /// </summary>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            string method = "ValidateLicense";
            // oaep and sign are two booleans placed last. This wrapper only forwards them, so what
            // they change is decided outside this code.
            var args = new (string, object)[]
            {
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("email", email),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends the operation name GetLicenseFile, not the method name. Its pairs are the
        /// ValidateLicenseHttp list minus computerName, qlmVersion, userData1, affiliateID and
        /// email, with the remaining order kept.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            string method = "GetLicenseFile";
            var args = new (string, object)[]
            {
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign)
            };
            // Like every wrapper here, it adds nothing to the result; any error reporting comes
            // from PostWebService.
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends eActivationKey, pcid and the product and version numbers under ReactivateLicense.
        /// </summary>
        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            string method = "ReactivateLicense";
            var args = new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Extends the ReactivateLicense list with computerName right after pcid and clientVersion
        /// at the end.
        /// </summary>
        public static string ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            string method = "ReactivateLicenseEx";
            var args = new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("clientVersion", clientVersion)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Same as ReactivateLicenseEx with qlmVersion appended after clientVersion, posted under
        /// ReactivateLicenseEx2.
        /// </summary>
        public static string ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            string method = "ReactivateLicenseEx2";
            var args = new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("clientVersion", clientVersion),
                ("qlmVersion", qlmVersion)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// The method is named ValidateLicenseKeyEx, but the operation posted is ValidateLicenseEx.
        /// Its thirteen pairs match ValidateLicenseHttp in name and order, so the two calls differ
        /// only in the operation name handed to PostWebService.
        /// </summary>
        public static string ValidateLicenseKeyEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            string method = "ValidateLicenseEx";
            var args = new (string, object)[]
            {
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("email", email),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Posts ValidateLicenseEx2, which is the ValidateLicenseEx list with aLogUserData1
        /// inserted between userData1 and affiliateID, for fourteen pairs in all.
        /// </summary>
        public static string ValidateLicenseKeyEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            string method = "ValidateLicenseEx2";
            var args = new (string, object)[]
            {
                ("activationKey", activationKey),
                ("computerKey", computerKey),
                ("computerID", computerID),
                ("computerName", computerName),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("aLogUserData1", aLogUserData1),
                ("affiliateID", affiliateID),
                ("email", email),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("oaep", oaep),
                ("sign", sign)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Forwards fifteen pairs for ActivateKeyForUserEx5. computerType is an int and
        /// privacyConsent and incrementActivationCount are booleans, each boxed as given, while
        /// enforceProductProperties is passed as a string.
        /// </summary>
        public static string ActivateKeyForUserEx5(this QlmLicense instance, string webServiceUrl, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            string method = "ActivateKeyForUserEx5";
            var args = new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("email", email),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType),
                ("privacyConsent", privacyConsent),
                ("clientVersion", clientVersion),
                ("incrementActivationCount", incrementActivationCount),
                ("enforceProductProperties", enforceProductProperties)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends eFieldName and fieldValue as the first two pairs instead of an activation key.
        /// These are followed by the same pairs as ActivateKeyForUserEx5, in the same order, from
        /// email through computerType.
        /// </summary>
        public static string ActivateKeyByField(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            string method = "ActivateKeyByField";
            var args = new (string, object)[]
            {
                ("eFieldName", eFieldName),
                ("fieldValue", fieldValue),
                ("email", email),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// The signature takes mobile second, but the array lists it last, after minorVersion,
        /// while the Ex variant keeps it second. Pairs reach PostWebService in array order, so
        /// reordering them changes the order it receives.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            string method = "RequestAuthorizationCodeForActivation";
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("mobile", mobile)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Same fields as RequestAuthorizationCodeForActivation, in signature order this time, plus
        /// authProvider, an int, and accessToken at the end.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            string method = "RequestAuthorizationCodeForActivationEx";
            var args = new (string, object)[]
            {
                ("eEmail", eEmail),
                ("mobile", mobile),
                ("pcid", pcid),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("authProvider", authProvider),
                ("accessToken", accessToken)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Starts with eAuthCode in place of a key, then the usual machine and product pairs. It
        /// ends with email, appVersion and incrementActivationCount, so email comes after
        /// computerType here instead of near the front as in ActivateKeyForUserEx5.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance, string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            string method = "ActivateKeyByAuthorizationCodeEx2";
            var args = new (string, object)[]
            {
                ("eAuthCode", eAuthCode),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType),
                ("email", email),
                ("appVersion", appVersion),
                ("incrementActivationCount", incrementActivationCount)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends username and ePwd as the first two pairs in place of a key or code. The remaining
        /// eleven pairs match ActivateKeyByAuthorizationCodeEx2 without email, in the same order.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(this QlmLicense instance, string webServiceUrl, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
        {
            string method = "ActivateKeyByBasicAuthentication";
            var args = new (string, object)[]
            {
                ("username", username),
                ("ePwd", ePwd),
                ("pcid", pcid),
                ("computerName", computerName),
                ("productID", productID),
                ("majorVersion", majorVersion),
                ("minorVersion", minorVersion),
                ("qlmVersion", qlmVersion),
                ("userData1", userData1),
                ("affiliateID", affiliateID),
                ("computerType", computerType),
                ("appVersion", appVersion),
                ("incrementActivationCount", incrementActivationCount)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends just username and ePwd under AuthenticateUser, the same two keys that open the
        /// ActivateKeyByBasicAuthentication list.
        /// </summary>
        public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl, string username, string ePwd)
        {
            string method = "AuthenticateUser";
            var args = new (string, object)[]
            {
                ("username", username),
                ("ePwd", ePwd)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends fieldName and eFieldValue first, then computerID and computerKey, then the
        /// booleans logRelease, useActivationCount and adminMode in that order.
        /// </summary>
        public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
        {
            string method = "ReleaseKeyEx4";
            var args = new (string, object)[]
            {
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerID", computerID),
                ("computerKey", computerKey),
                ("logRelease", logRelease),
                ("useActivationCount", useActivationCount),
                ("adminMode", adminMode)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Three pairs: fieldName, eFieldValue and the historyTable flag. They are posted
        /// unchecked, so an empty or null fieldName still goes to PostWebService.
        /// </summary>
        public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
        {
            string method = "DeleteLicense";
            var args = new (string, object)[]
            {
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("historyTable", historyTable)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Adds computerId and computerKey to the DeleteLicense pairs, before historyTable. The key
        /// is spelled computerId here, whereas ReleaseKeyEx4 and DeleteLicenseFromHistoryTable use
        /// computerID, and each key string reaches PostWebService exactly as written.
        /// </summary>
        public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
        {
            string method = "DeleteMultipleActivationsKeyLicenseEx";
            var args = new (string, object)[]
            {
                ("fieldName", fieldName),
                ("eFieldValue", eFieldValue),
                ("computerId", computerId),
                ("computerKey", computerKey),
                ("historyTable", historyTable)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }

        /// <summary>
        /// Sends only eActivationKey and computerID, with no historyTable flag and no field-name
        /// pair, unlike DeleteLicense.
        /// </summary>
        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            string method = "DeleteLicenseFromHistoryTable";
            var args = new (string, object)[]
            {
                ("eActivationKey", eActivationKey),
                ("computerID", computerID)
            };
            return PostWebService(instance, webServiceUrl, method, args);
        }
    }
}
