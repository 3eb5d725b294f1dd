/*
 * Extension methods on QlmLicense that each wrap one remote operation. Every method hands
 * instance.CallWebService the caller's webServiceUrl, its own method name (taken with nameof) as
 * the operation name, and its remaining arguments as name/value pairs, then returns that call's
 * string result unchanged. The methods keep no state and need no call order among themselves.
 * Renaming a method changes the operation name it sends, because nameof follows the identifier.
 * Renaming a C# parameter does not change the pair name, because those names are written as string
 * literals.
 */
using QlmLicenseLib;
using System;
using System.CodeDom.Compiler;
using System.Text.Json.Nodes;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Passes args through as a QlmArguments object under the pair name "args". There is no
        /// null substitution here, so a null args is forwarded as null.
        /// </summary>
        public static string CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, QlmArguments args)
        {
            // The operation name sent is exactly "CreateActivationKeyFromArgs". The
            // underscore-prefixed method further down produces a different string, so the two
            // never share an operation name.
            return instance.CallWebService(webServiceUrl, nameof(CreateActivationKeyFromArgs), new ("eEmail", eEmail) , new ("args", args));
        }
        
        /// <summary>
        /// Sends twenty pairs after the URL, in parameter order, from eEmail through licenseModel.
        /// Only features gets a null replacement. Other reference arguments such as eEmail,
        /// qlmVersion, userData1, affiliateID, orderID and comment are forwarded as given, null
        /// included.
        /// </summary>
        public static string IssueActivationKeyEx3(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel)
        {
            // features ?? Array.Empty<int>() means a null features array is sent as a zero-length
            // int array, so that pair never carries null. For example, passing null yields an
            // array of length 0, while passing {1, 3} is forwarded as the same array.
            return instance.CallWebService(webServiceUrl, nameof (IssueActivationKeyEx3), new ("eEmail", eEmail), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("numKeysToIssue", numKeysToIssue), new ("numSeats", numSeats), new ("numFloatingSeats", numFloatingSeats), new ("maintenance", maintenance), new ("generic", generic), new ("multipleActivationsKey", multipleActivationsKey), new ("qlmVersion", qlmVersion), new ("features", features ?? Array.Empty<int>()), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("expiryDate", expiryDate), new ("expiryDuration", expiryDuration), new ("orderID", orderID), new ("orderStatus", orderStatus), new ("comment", comment), new ("licenseModel", licenseModel));
        }

        /// <summary>
        /// Sends the same twenty pairs as IssueActivationKeyEx3 in the same order, with
        /// productProperties appended as a twenty-first pair. It uses its own operation name,
        /// "IssueActivationKeyEx4".
        /// </summary>
        public static string IssueActivationKeyEx4(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, bool maintenance, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // The features null replacement is repeated here rather than shared, so any change to
            // how a missing features array is sent must be made in each method that does it.
            return instance.CallWebService(webServiceUrl, nameof (IssueActivationKeyEx4), new ("eEmail", eEmail), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("numKeysToIssue", numKeysToIssue), new ("numSeats", numSeats), new ("numFloatingSeats", numFloatingSeats), new ("maintenance", maintenance), new ("generic", generic), new ("multipleActivationsKey", multipleActivationsKey), new ("qlmVersion", qlmVersion), new ("features", features ?? Array.Empty<int>()), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("expiryDate", expiryDate), new ("expiryDuration", expiryDuration), new ("orderID", orderID), new ("orderStatus", orderStatus), new ("comment", comment), new ("licenseModel", licenseModel), new ("productProperties", productProperties));
        }

        /// <summary>
        /// Matches IssueActivationKeyEx4 pair for pair except one: the bool maintenance is replaced
        /// by the DateTime maintenancePlanExpiryDate, sent under that new pair name in the same
        /// position.
        /// </summary>
        public static string IssueActivationKeyEx5(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int numKeysToIssue, int numSeats, int numFloatingSeats, DateTime maintenancePlanExpiryDate, bool generic, bool multipleActivationsKey, string qlmVersion, int[] features, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, string comment, int licenseModel, string productProperties)
        {
            // maintenancePlanExpiryDate and expiryDate are DateTime values, which cannot be null.
            // Whatever the caller passes, including default(DateTime), is always sent as a value.
            return instance.CallWebService(webServiceUrl, nameof (IssueActivationKeyEx5), new ("eEmail", eEmail), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("numKeysToIssue", numKeysToIssue), new ("numSeats", numSeats), new ("numFloatingSeats", numFloatingSeats), new ("maintenancePlanExpiryDate", maintenancePlanExpiryDate), new ("generic", generic), new ("multipleActivationsKey", multipleActivationsKey), new ("qlmVersion", qlmVersion), new ("features", features ?? Array.Empty<int>()), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("expiryDate", expiryDate), new ("expiryDuration", expiryDuration), new ("orderID", orderID), new ("orderStatus", orderStatus), new ("comment", comment), new ("licenseModel", licenseModel), new ("productProperties", productProperties));
        }

        /// <summary>
        /// Sends fifteen pairs. This differs from the IssueActivationKey methods: the flag is named
        /// "useMultipleActivationsKey" instead of "multipleActivationsKey", there is an added
        /// "vendor" pair, and there is no numKeysToIssue, numFloatingSeats, comment or
        /// licenseModel.
        /// </summary>
        public static string CreateOrder(this QlmLicense instance, string webServiceUrl, string eEmail, int productId, int majorVersion, int minorVersion, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus)
        {
            // As in the IssueActivationKey methods, a null features array becomes a zero-length
            // int array before the pair is built.
            return instance.CallWebService(webServiceUrl, nameof (CreateOrder), new ("eEmail", eEmail), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("features", features ?? Array.Empty<int>()), new ("numSeats", numSeats), new ("useMultipleActivationsKey", useMultipleActivationsKey), new ("qlmVersion", qlmVersion), new ("vendor", vendor), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("expiryDate", expiryDate), new ("expiryDuration", expiryDuration), new ("orderID", orderID), new ("orderStatus", orderStatus));
        }

        /// <summary>
        /// Takes the arguments as a plain object under the pair name "qlmArguments", not a
        /// QlmArguments under "args". nameof keeps the leading underscore, so this requests
        /// "_CreateActivationKeyFromArgs", a separate operation from CreateActivationKeyFromArgs.
        /// </summary>
        public static string _CreateActivationKeyFromArgs(this QlmLicense instance, string webServiceUrl, string eEmail, object qlmArguments)
        {
            return instance.CallWebService(webServiceUrl, nameof (_CreateActivationKeyFromArgs), new ("eEmail", eEmail), new ("qlmArguments", qlmArguments));
        }

        /// <summary>
        /// Sends nine pairs. Here features is a string, not an int array, and it is forwarded as is
        /// with no null replacement, unlike the IssueActivationKey and CreateOrder methods.
        /// </summary>
        public static string CreateComputerBoundTrialKey(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1)
        {
            return instance.CallWebService(webServiceUrl, nameof (CreateComputerBoundTrialKey), new ("eComputerId", eComputerId), new ("computerName", computerName), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("email", email), new ("features", features), new ("affiliateID", affiliateID), new ("userData1", userData1));
        }

        /// <summary>
        /// Sends the same nine pairs as CreateComputerBoundTrialKey in the same order, with
        /// qlmVersion appended last.
        /// </summary>
        public static string CreateComputerBoundTrialKeyEx(this QlmLicense instance, string webServiceUrl, string eComputerId, string computerName, int productId, int majorVersion, int minorVersion, string email, string features, string affiliateID, string userData1, string qlmVersion)
        {
            return instance.CallWebService(webServiceUrl, nameof (CreateComputerBoundTrialKeyEx), new ("eComputerId", eComputerId), new ("computerName", computerName), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("email", email), new ("features", features), new ("affiliateID", affiliateID), new ("userData1", userData1), new ("qlmVersion", qlmVersion));
        }

        /// <summary>
        /// Sends four pairs: eProductName and the productId, majorVersion and minorVersion triple
        /// used to identify a product version throughout this class.
        /// </summary>
        public static string GetProductFeatures(this QlmLicense instance, string webServiceUrl, string eProductName, int productId, int majorVersion, int minorVersion)
        {
            return instance.CallWebService(webServiceUrl, nameof (GetProductFeatures), new ("eProductName", eProductName), new ("productId", productId), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion));
        }

        /// <summary>
        /// Sends thirteen pairs. The oaep and sign booleans are forwarded as plain values. Its
        /// parameter list and pair names are identical to ValidateLicenseKeyEx, so the two differ
        /// only in the operation name sent.
        /// </summary>
        public static string ValidateLicenseHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.CallWebService(webServiceUrl, nameof (ValidateLicenseHttp), new ("activationKey", activationKey), new ("computerKey", computerKey), new ("computerID", computerID), new ("computerName", computerName), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("email", email), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("oaep", oaep), new ("sign", sign));
        }

        /// <summary>
        /// Uses a subset of the ValidateLicenseHttp pairs: it keeps activationKey, computerKey,
        /// computerID, the product triple, oaep and sign (eight pairs). It drops computerName,
        /// qlmVersion, userData1, affiliateID and email.
        /// </summary>
        public static string GetLicenseFileHttp(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.CallWebService(webServiceUrl, nameof (GetLicenseFileHttp), new ("activationKey", activationKey), new ("computerKey", computerKey), new ("computerID", computerID), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("oaep", oaep), new ("sign", sign));
        }

        /// <summary>
        /// Sends five pairs. The key travels as "eActivationKey" and the machine value as "pcid",
        /// the same spellings the other reactivation and activation methods use.
        /// </summary>
        public static string ReactivateLicense(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.CallWebService(webServiceUrl, nameof (ReactivateLicense), new ("eActivationKey", eActivationKey), new ("pcid", pcid), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion));
        }
        /// <summary>
        /// Extends ReactivateLicense by inserting computerName right after pcid and appending
        /// clientVersion after the product triple, giving seven pairs.
        /// </summary>
        public static string ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            return instance.CallWebService(webServiceUrl, nameof (ReactivateLicenseEx), new ("eActivationKey", eActivationKey), new ("pcid", pcid), new ("computerName", computerName), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("clientVersion", clientVersion));
        }
        /// <summary>
        /// Sends the seven ReactivateLicenseEx pairs in the same order, then qlmVersion as an
        /// eighth pair.
        /// </summary>
        public static string ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            return instance.CallWebService(webServiceUrl, nameof (ReactivateLicenseEx2), new ("eActivationKey", eActivationKey), new ("pcid", pcid), new ("computerName", computerName), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("clientVersion", clientVersion), new ("qlmVersion", qlmVersion));
        }
        /// <summary>
        /// Builds exactly the same thirteen pairs as ValidateLicenseHttp. A change to one list is
        /// not reflected in the other, so the two must be edited together if they are meant to stay
        /// aligned.
        /// </summary>
        public static string ValidateLicenseKeyEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.CallWebService(webServiceUrl, nameof (ValidateLicenseKeyEx), new ("activationKey", activationKey), new ("computerKey", computerKey), new ("computerID", computerID), new ("computerName", computerName), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("email", email), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("oaep", oaep), new ("sign", sign));
        }

        /// <summary>
        /// Sends the ValidateLicenseKeyEx pairs with aLogUserData1 inserted between userData1 and
        /// affiliateID, giving fourteen pairs.
        /// </summary>
        public static string ValidateLicenseKeyEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.CallWebService(webServiceUrl, nameof (ValidateLicenseKeyEx2), new ("activationKey", activationKey), new ("computerKey", computerKey), new ("computerID", computerID), new ("computerName", computerName), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("aLogUserData1", aLogUserData1), new ("affiliateID", affiliateID), new ("email", email), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("oaep", oaep), new ("sign", sign));
        }

        /// <summary>
        /// Sends fifteen pairs in parameter order. computerType is an int, privacyConsent and
        /// incrementActivationCount are bools, and enforceProductProperties is passed as a string,
        /// not a bool.
        /// </summary>
        public static string ActivateKeyForUserEx5(this QlmLicense instance, string webServiceUrl, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            return instance.CallWebService(webServiceUrl, nameof (ActivateKeyForUserEx5), new ("eActivationKey", eActivationKey), new ("email", email), new ("pcid", pcid), new ("computerName", computerName), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("computerType", computerType), new ("privacyConsent", privacyConsent), new ("clientVersion", clientVersion), new ("incrementActivationCount", incrementActivationCount), new ("enforceProductProperties", enforceProductProperties));
        }

        /// <summary>
        /// Sends twelve pairs. The field is identified by the pair "eFieldName" and its value by
        /// "fieldValue". After those come the same email, pcid, computerName, product triple,
        /// qlmVersion, userData1, affiliateID and computerType values used by the other activation
        /// calls.
        /// </summary>
        public static string ActivateKeyByField(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            return instance.CallWebService(webServiceUrl, nameof (ActivateKeyByField), new ("eFieldName", eFieldName), new ("fieldValue", fieldValue), new ("email", email), new ("pcid", pcid), new ("computerName", computerName), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("computerType", computerType));
        }

        /// <summary>
        /// mobile is the second parameter but is built as the last of six pairs. Each value still
        /// travels with its own name, so this only changes the order in which the pairs are passed.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.CallWebService(webServiceUrl, nameof (RequestAuthorizationCodeForActivation), new ("eEmail", eEmail), new ("pcid", pcid), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("mobile", mobile));
        }

        /// <summary>
        /// Unlike RequestAuthorizationCodeForActivation, this builds its pairs in parameter order,
        /// with mobile second. It also appends authProvider, an int, and accessToken, making eight
        /// pairs.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            return instance.CallWebService(webServiceUrl, nameof (RequestAuthorizationCodeForActivationEx), new ("eEmail", eEmail), new ("mobile", mobile), new ("pcid", pcid), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("authProvider", authProvider), new ("accessToken", accessToken));
        }

        /// <summary>
        /// Sends thirteen pairs, starting with eAuthCode. It includes both an email pair and an
        /// appVersion pair, plus the incrementActivationCount bool, which is forwarded as given.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance, string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            return instance.CallWebService(webServiceUrl, nameof (ActivateKeyByAuthorizationCodeEx2), new ("eAuthCode", eAuthCode), new ("pcid", pcid), new ("computerName", computerName), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("computerType", computerType), new ("email", email), new ("appVersion", appVersion), new ("incrementActivationCount", incrementActivationCount));
        }

        /// <summary>
        /// Sends thirteen pairs: username and ePwd, then the same machine, product, version,
        /// userData1, affiliateID, computerType, appVersion and incrementActivationCount values as
        /// ActivateKeyByAuthorizationCodeEx2, but without email.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(this QlmLicense instance, string webServiceUrl, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
        {
            return instance.CallWebService(webServiceUrl, nameof (ActivateKeyByBasicAuthentication), new ("username", username), new ("ePwd", ePwd), new ("pcid", pcid), new ("computerName", computerName), new ("productID", productID), new ("majorVersion", majorVersion), new ("minorVersion", minorVersion), new ("qlmVersion", qlmVersion), new ("userData1", userData1), new ("affiliateID", affiliateID), new ("computerType", computerType), new ("appVersion", appVersion), new ("incrementActivationCount", incrementActivationCount));
        }

        /// <summary>
        /// Sends only the two pairs "username" and "ePwd", with no product, machine or version
        /// information.
        /// </summary>
        public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl, string username, string ePwd)
        {
            return instance.CallWebService(webServiceUrl, nameof (AuthenticateUser), new ("username", username), new ("ePwd", ePwd));
        }

        /// <summary>
        /// Sends seven pairs. The record is selected by fieldName and eFieldValue, the machine by
        /// computerID and computerKey, and the three bools logRelease, useActivationCount and
        /// adminMode are forwarded unchanged.
        /// </summary>
        public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
        {
            return instance.CallWebService(webServiceUrl, nameof (ReleaseKeyEx4), new ("fieldName", fieldName), new ("eFieldValue", eFieldValue), new ("computerID", computerID), new ("computerKey", computerKey), new ("logRelease", logRelease), new ("useActivationCount", useActivationCount), new ("adminMode", adminMode));
        }

        /// <summary>
        /// Sends three pairs: fieldName, eFieldValue and the historyTable bool.
        /// </summary>
        public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
        {
            return instance.CallWebService(webServiceUrl, nameof (DeleteLicense), new ("fieldName", fieldName), new ("eFieldValue", eFieldValue), new ("historyTable", historyTable));
        }
        /// <summary>
        /// Adds computerId and computerKey to the DeleteLicense pairs, giving five pairs. Its pair
        /// is spelled "computerId", while the other methods here send "computerID". The pair name
        /// is sent exactly as written, casing included.
        /// </summary>
        public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
        {
            return instance.CallWebService(webServiceUrl, nameof (DeleteMultipleActivationsKeyLicenseEx), new ("fieldName", fieldName), new ("eFieldValue", eFieldValue), new ("computerId", computerId), new ("computerKey", computerKey), new ("historyTable", historyTable));
        }

        /// <summary>
        /// Sends two pairs, eActivationKey and computerID.
        /// </summary>
        public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
        {
            return instance.CallWebService(webServiceUrl, nameof (DeleteLicenseFromHistoryTable), new ("eActivationKey", eActivationKey), new ("computerID", computerID));
        }

        /// <summary>
        /// Sends the same two pairs as DeleteLicenseFromHistoryTable, with the int licenseID
        /// appended as a third.
        /// </summary>
        public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
        {
            return instance.CallWebService(webServiceUrl, nameof (DeleteLicenseFromHistoryTableEx), new ("eActivationKey", eActivationKey), new ("computerID", computerID), new ("licenseID", licenseID));
        }
    }
}
