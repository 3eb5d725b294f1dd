/*
 * Wraps a set of named remote license operations (reactivation, key validation, activation by key,
 * field, authorization code or username and password, authorization-code requests and user
 * authentication) as extension methods on QlmLicense. Every method follows one path: it passes the
 * web service URL, an operation name equal to its own method name, and its remaining arguments as
 * name/value pairs to ThreadSafeCallReturnString on the same instance, then returns that string
 * unchanged. No method keeps state, so calls need no set order. Disabling CS1591 lets these public
 * members compile without XML documentation warnings.
 */
#pragma warning disable CS1591
using QlmLicenseLib.QlmAspService;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Web;

namespace QlmLicenseLib
{
    /// <summary>
    /// Each pair name is spelled exactly like the parameter it carries, so renaming a parameter
    /// here does not change what is sent unless the string in the pair is edited too.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// Sends seven pairs under the name ReactivateLicenseEx, in the same order as the
        /// parameters. Nothing here checks for null or empty strings; every argument, the URL
        /// included, reaches ThreadSafeCallReturnString as given.
        /// </summary>
        public static string ReactivateLicenseEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ReactivateLicenseEx",
                    ("eActivationKey", eActivationKey),
                    ("pcid", pcid),
                    ("computerName", computerName),
                    ("productID", productID),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("clientVersion", clientVersion)
            );
        }
        public static string ReactivateLicenseEx2(this QlmLicense instance, string webServiceUrl, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
        {
            // Sends the same pairs as ReactivateLicenseEx, with qlmVersion added last as an eighth
            // pair, under the name ReactivateLicenseEx2.
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ReactivateLicenseEx2",
                    ("eActivationKey", eActivationKey),
                    ("pcid", pcid),
                    ("computerName", computerName),
                    ("productID", productID),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("clientVersion", clientVersion),
                    ("qlmVersion", qlmVersion)
            );
        }


        /// <summary>
        /// Sends thirteen pairs under the name ValidateLicenseKeyEx. The ints and the oaep and sign
        /// flags go into the pairs as they are, with no conversion to strings in this method.
        /// </summary>
        public static string ValidateLicenseKeyEx(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ValidateLicenseKeyEx",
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
            );
        }
        /// <summary>
        /// Matches ValidateLicenseKeyEx except for its operation name and one extra pair,
        /// aLogUserData1, placed right after userData1 rather than at the end. That gives fourteen
        /// pairs.
        /// </summary>
        public static string ValidateLicenseKeyEx2(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ValidateLicenseKeyEx2",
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
            );
        }


        /// <summary>
        /// Sends fifteen pairs, one for each parameter after the URL, in parameter order.
        /// computerType is passed as an int, privacyConsent and incrementActivationCount as bools,
        /// and enforceProductProperties as a string.
        /// </summary>
        public static string ActivateKeyForUserEx5(this QlmLicense instance, string webServiceUrl, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ActivateKeyForUserEx5",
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
            );
        }
        /// <summary>
        /// The key is identified by the eFieldName and fieldValue pairs instead of a key string.
        /// The remaining ten pairs match the first ten after the key in ActivateKeyForUserEx5, from
        /// email through computerType.
        /// </summary>
        public static string ActivateKeyByField(this QlmLicense instance, string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ActivateKeyByField",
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
            );
        }


        /// <summary>
        /// Takes mobile as its second parameter, but sends it as the last of the six pairs, after
        /// minorVersion.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "RequestAuthorizationCodeForActivation",
                    ("eEmail", eEmail),
                    ("pcid", pcid),
                    ("productID", productID),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("mobile", mobile)
            );
        }
        /// <summary>
        /// Unlike RequestAuthorizationCodeForActivation, keeps mobile in parameter order as the
        /// second pair. It then adds authProvider as an int and accessToken as a string, for eight
        /// pairs in all.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance, string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "RequestAuthorizationCodeForActivationEx",
                    ("eEmail", eEmail),
                    ("mobile", mobile),
                    ("pcid", pcid),
                    ("productID", productID),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion),
                    ("authProvider", authProvider),
                    ("accessToken", accessToken)
            );
        }
        /// <summary>
        /// Sends thirteen pairs led by eAuthCode. Compared with ActivateKeyByField, it drops the
        /// field pairs and adds email, appVersion and incrementActivationCount after computerType.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance, string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ActivateKeyByAuthorizationCodeEx2",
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
            );
        }


        /// <summary>
        /// Sends the same trailing eleven pairs as ActivateKeyByAuthorizationCodeEx2, except that
        /// email is not among them. They are led by username and ePwd instead of an authorization
        /// code, for thirteen pairs.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(this QlmLicense instance, string webServiceUrl, string username, string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "ActivateKeyByBasicAuthentication",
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
            );
        }



        /// <summary>
        /// Sends only the username and ePwd pairs, with no machine, product or version data, under
        /// the name AuthenticateUser. The returned string is passed back to the caller unchanged.
        /// </summary>
        public static string AuthenticateUser(this QlmLicense instance, string webServiceUrl, string username, string ePwd)
        {
            return instance.ThreadSafeCallReturnString(webServiceUrl, "AuthenticateUser",
                    ("username", username),
                    ("ePwd", ePwd)
            );
        }

    }
}
