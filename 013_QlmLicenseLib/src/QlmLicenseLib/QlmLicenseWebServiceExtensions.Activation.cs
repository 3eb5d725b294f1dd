namespace QlmLicenseLib
{
    /// <summary>
    /// Static class: QlmLicenseWebServiceExtensions
    /// Provides extension methods to add support for QlmWebService (basic and v2).
    /// </summary>
    public static partial class QlmLicenseWebServiceExtensions
    { 
        /// <summary>
        /// License reactivation to resolve PcID changes (due to hardware changes or VM environment)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
		/// <param name="eActivationKey">"eActivationKey" returned by ActivateKeyForUser method</param>
        /// <param name="pcid">The unique computer ID (PcID)</param>
        /// <param name="computerName">The computer name as displayed by the end-user</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="clientVersion">Version of the application requesting the license activation</param>
        /// <returns>ActivationResult (pipe-delimited fields: "ERR" and "ActivationResult")</returns> 
        public static string ReactivateLicenseEx(this QlmLicense instance,
            string webServiceUrl, string eActivationKey,
            string pcid, string computerName, int productID, int majorVersion,
            int minorVersion, string clientVersion)
        {
            // Every helper in this class is a thin pass-through. It forwards the operation name
            // and a list of (name, value) pairs to WebServiceInvoker.MakeWebServiceCall and
            // returns that call's string unchanged. The names in each tuple are string literals,
            // not nameof expressions. Renaming a C# parameter therefore leaves the name that is
            // sent the same, and a misspelled literal is not caught by the compiler. Nothing is
            // checked locally: the "must be greater than 0" rules for productID, majorVersion and
            // minorVersion are not enforced here, so 0 or a negative value goes out as given. Null
            // strings are placed in the list as null. The int arguments are boxed into object by
            // the tuple array.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ReactivateLicenseEx",
                new (string, object)[]{ ("eActivationKey", eActivationKey),
                    ("pcid", pcid),  ("computerName", computerName),
                    ("productID", productID), ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("clientVersion", clientVersion) });
        }

        /// <summary>
        /// License reactivation to resolve PcID changes (due to hardware changes or VM environment)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
		/// <param name="eActivationKey">"eActivationKey" returned by ActivateKeyForUser method</param>
        /// <param name="pcid">The unique computer ID (PcID)</param>
        /// <param name="computerName">The computer name as displayed by the end-user</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="clientVersion">Version of the application requesting the license activation</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <returns>ActivationResult (pipe-delimited fields: "ERR" and "ActivationResult")</returns> 
        public static string ReactivateLicenseEx2(this QlmLicense instance,
            string webServiceUrl, string eActivationKey,
            string pcid, string computerName, int productID, int majorVersion,
            int minorVersion, string clientVersion, string qlmVersion)
        {
            // This is the same list as ReactivateLicenseEx with "qlmVersion" appended at the end.
            // The only other difference is the operation name "ReactivateLicenseEx2". When adding
            // a field to one reactivation variant, decide separately whether the other needs it,
            // because the two lists are maintained by hand.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ReactivateLicenseEx2",
                new (string, object)[]{ ("eActivationKey", eActivationKey),
                    ("pcid", pcid),  ("computerName", computerName),
                    ("productID", productID), ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("clientVersion", clientVersion),
                    ("qlmVersion", qlmVersion) });
        }

        /// <summary>
        /// Validate license key
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="activationKey">The activationKey to validate</param>
        /// <param name="computerKey">Used in node-locked licensing (the compKey attribute in the LicenseKeyAttributes element)</param>
        /// <param name="computerID">Unique identifier of computer (PcID)</param>
        /// <param name="computerName">Name of the computer</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">Extra optional info to log with the API call</param>
        /// <param name="affiliateID">Promo/affiliate code</param>
        /// <param name="email">Email address of the person using the product</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="oaep">If true, use RSA-OAEP algorithm to encrypt/decrypt signature</param>
        /// <param name="sign">If true, use server's RSA private key to sign the response</param>
        /// <returns>The ValidateResult which is either: FAIL|{error message} or OK|{activationKey}|{computerKey}|{qlmVersion}| {data} or if "sign" is true: FAIL|{base64 signature}|{error message} or OK|{base64 signature}|{activationKey}|{computerKey}|{qlmVersion}|{data}</returns>
        public static string ValidateLicenseKeyEx(this QlmLicense instance,
            string webServiceUrl, string activationKey, string computerKey,
            string computerID, string computerName, string qlmVersion, 
            string userData1, string affiliateID, string email, 
            int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // The bool flags "oaep" and "sign" are sent as boxed bool values alongside the
            // strings. Whether the reply carries a base64 signature field depends on "sign", as
            // the doc comment describes. Callers that split the reply on '|' must therefore shift
            // their field indexes by one when "sign" is true. For example, the activation key is
            // field 1 without a signature and field 2 with one.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ValidateLicenseKeyEx",
                new (string, object)[]{ ("activationKey", activationKey), 
                    ("computerKey", computerKey),  ("computerID", computerID), 
                    ("computerName", computerName), ("qlmVersion", qlmVersion),
                    ("userData1", userData1), ("affiliateID", affiliateID),
                    ("email", email), ("productID", productID), ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("oaep", oaep), ("sign", sign) });
        }

        /// <summary>
        /// Validate license key (with aLogUserData1 parameter)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="activationKey">The activationKey to validate</param>
        /// <param name="computerKey">Used in node-locked licensing (the compKey attribute in the LicenseKeyAttributes element)</param>
        /// <param name="computerID">Unique identifier of computer (PcID)</param>
        /// <param name="computerName">Name of the computer</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">Extra optional info to log with the API call</param>
        /// <param name="aLogUserData1">Extra optional info to log as 0x0A record in the ActivationLog</param>
        /// <param name="affiliateID">Promo/affiliate code</param>
        /// <param name="email">Email address of the person using the product</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="oaep">If true, use RSA-OAEP algorithm to encrypt/decrypt signature</param>
        /// <param name="sign">If true, use server's RSA private key to sign the response</param>
        /// <returns>The ValidateResult which is either: FAIL|{error message} or OK|{activationKey}|{computerKey}|{qlmVersion}| {data} or if "sign" is true: FAIL|{base64 signature}|{error message} or OK|{base64 signature}|{activationKey}|{computerKey}|{qlmVersion}|{data}</returns>
        public static string ValidateLicenseKeyEx2(this QlmLicense instance,
            string webServiceUrl, string activationKey, string computerKey,
            string computerID, string computerName, string qlmVersion, 
            string userData1, string aLogUserData1, string affiliateID, string email,
            int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
        {
            // This list matches ValidateLicenseKeyEx with "aLogUserData1" inserted directly after
            // "userData1". Both user data strings are forwarded as given, including null or empty.
            // The reply format, signed or not, is the same as in the non-"2" variant, so the same
            // parsing rules apply.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ValidateLicenseKeyEx2",
                new (string, object)[]{ ("activationKey", activationKey), 
                    ("computerKey", computerKey),  ("computerID", computerID), 
                    ("computerName", computerName), ("qlmVersion", qlmVersion),
                    ("userData1", userData1), ("aLogUserData1", aLogUserData1), ("affiliateID", affiliateID),
                    ("email", email), ("productID", productID), ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("oaep", oaep), ("sign", sign) });
        }

        /// <summary>
        /// Activate a license key provided an e-mail address (this method also allows the setting of a customer company name)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="eActivationKey">Encrypted activationKey</param>
        /// <param name="email">Customer's email</param>
        /// <param name="pcid">Unique computer identifier</param>
        /// <param name="computerName">Displayed computer name</param>
        /// <param name="productID">Product ID (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">Extra optional info to log with the API call</param>
        /// <param name="affiliateID">Promo/affiliate code</param>
        /// <param name="computerType">Server-based = 0, Personal = 1</param>
        /// <param name="privacyConsent">Indicate that activating user has provided consent to the terms of service and privacy policy (not stored unless writeConsentFlag is true)</param>
        /// <param name="clientVersion">Client version</param>
        /// <param name="incrementActivationCount">Indicate whether to increment the device activation count (defaults to true)</param>
        /// <param name="enforceProductProperties">Enforce enforceProductProperties in LicenseKeyAttributes (defaults to true)</param>
        /// <returns>ActivationResult (pipe-delimited fields: ERR and ActivationResult)</returns>
        public static string ActivateKeyForUserEx5(this QlmLicense instance,
            string webServiceUrl, string eActivationKey, string email, string pcid,
            string computerName, int productID, int majorVersion,
            int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount,
            string enforceProductProperties)
        {
            // "enforceProductProperties" is declared and sent as a string, while
            // "incrementActivationCount" and "privacyConsent" go as bools. Pass it exactly as the
            // caller supplied it and do not convert it here. "computerType" is an int forwarded
            // without a range check, so values other than 0 and 1 reach the service unchanged.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ActivateKeyForUserEx5",
                new (string, object)[]{ ("eActivationKey", eActivationKey), 
                    ("email", email), ("pcid", pcid), ("computerName", computerName), 
                    ("productID", productID), ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("qlmVersion", qlmVersion),
                    ("userData1", userData1), ("affiliateID", affiliateID),
                    ("computerType", computerType), ("privacyConsent", privacyConsent),
                    ("clientVersion", clientVersion), ("incrementActivationCount", incrementActivationCount),
                    ("enforceProductProperties", enforceProductProperties) });
        }

        /// <summary>
        /// Activate a license key provided an e-mail address (this method also allows the setting of a customer company name)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="eFieldName">Encrypted activationKey field name</param>
        /// <param name="fieldValue">Value paired with field name (ie. eFieldName/fieldValue) (e.g. eFieldName = 0x14, value = "MTPF-WVPE...", for a 16-char product key use eFieldName = 0x16)</param>
        /// <param name="email">Customer's email</param>
        /// <param name="pcid">Unique computer identifier</param>
        /// <param name="computerName">Displayed computer name</param>
        /// <param name="productID">Product ID (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">Extra optional info to log with the API call</param>
        /// <param name="affiliateID">Promo/affiliate code</param>
        /// <param name="computerType">Server-based = 0, Personal = 1</param>
        /// <returns>ActivationResult (pipe-delimited fields: ERR and ActivationResult)</returns>
        public static string ActivateKeyByField(this QlmLicense instance, 
            string webServiceUrl, string eFieldName, string fieldValue, 
            string email, string pcid, string computerName, int productID, 
            int majorVersion, int minorVersion, string qlmVersion, string userData1, 
            string affiliateID, int computerType)
        {
            // The key is not sent under a fixed parameter. It goes as the pair "eFieldName" and
            // "fieldValue", so the caller chooses which field identifies the key. Both are plain
            // strings forwarded as given. There is no activation-count or consent flag in this
            // list, unlike ActivateKeyForUserEx5.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ActivateKeyByField",
                new (string, object)[]{ ("eFieldName", eFieldName), 
                    ("fieldValue", fieldValue),  ("email", email), 
                    ("pcid", pcid), ("computerName", computerName),
                    ("productID", productID), ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("qlmVersion", qlmVersion),
                    ("userData1", userData1), ("affiliateID", affiliateID),
                    ("computerType", computerType) });
        }

        /// <summary>
        /// Request authorization code (step 1 of 2)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="eEmail">Encrypted email address</param>
        /// <param name="mobile">SMS phone number (may be empty for email authentication)</param>
        /// <param name="pcid">Unique computer identifier</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <returns>Numeric value indicating success/failure (e.g. "0" OK sent or "-1^ONW" if not OK)</returns>
        public static string RequestAuthorizationCodeForActivation(this QlmLicense instance,
            string webServiceUrl, string eEmail, string mobile, string pcid, 
            int productID, int majorVersion, int minorVersion)
        {
            // The tuple order here differs from the method's own parameter order: "mobile" comes
            // last, after "minorVersion", while the signature takes it second. Each argument is
            // paired with its name in the tuple, so the order is unlikely to matter. Still, keep
            // each name next to the right variable when reordering, because a swap between two
            // string arguments such as "eEmail" and "mobile" compiles without complaint.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, 
                "RequestAuthorizationCodeForActivation",
                new (string, object)[]{ ("eEmail", eEmail), 
                    ("pcid", pcid),  ("productID", productID), 
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("mobile", mobile) });
        }

        /// <summary>
        /// Request authorization code (step 1 of 2)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="eEmail">Encrypted email address</param>
        /// <param name="mobile">SMS phone number (may be empty for email authentication)</param>
        /// <param name="pcid">Unique computer identifier</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="authProvider">Authentication provider</param>
        /// <param name="accessToken">OAuth 2.0 access token (Microsoft or Google)</param>
        /// <returns>Numeric value indicating success/failure (e.g. "0" OK sent or "-1^ONW" if not OK)</returns>
        public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance,
            string webServiceUrl, string eEmail, string mobile, string pcid,
            int productID, int majorVersion, int minorVersion, int authProvider, string accessToken)
        {
            // Unlike the step 1 call above, this list puts "mobile" right after "eEmail", matching
            // the signature. The two request methods build their lists in different orders, so do
            // not copy one list into the other by position. "authProvider" goes as a boxed int and
            // "accessToken" as a string, both unchecked. The reply string, such as "0" or a code
            // like "-1^ONW", comes back exactly as the invoker returned it.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl,
                "RequestAuthorizationCodeForActivationEx",
                new (string, object)[]{ ("eEmail", eEmail), ("mobile", mobile),
                    ("pcid", pcid),  ("productID", productID),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("authProvider", authProvider),
                    ("accessToken", accessToken) });
        }

        /// <summary>
        /// License activation using an authorization code
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="eAuthCode">Encrypted authorization code</param>
        /// <param name="pcid">Unique computer identifier</param>
        /// <param name="computerName">Displayed computer name</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">Extra optional info to log with the API call</param>
        /// <param name="affiliateID">Promo/affiliate code</param>
        /// <param name="computerType">Server-based = 0, Personal = 1</param>
        /// <param name="email">Email address to also set as licensee (must be same as specified in a preceding call to the RequestAuthorizationCodeForActivation method)</param>
        /// <param name="appVersion">Application version (string value will be saved to AppVersion table if bind-to-app is enabled)</param>
        /// <param name="incrementActivationCount">Indicate whether to increment the device activation count (defaults to true)</param>
        /// <returns>ActivationResult (pipe-delimited fields: ERR and ActivationResult)</returns>
        public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance,
            string webServiceUrl, string eAuthCode,
            string pcid, string computerName, int productID, int majorVersion,
            int minorVersion, string qlmVersion, string userData1, string affiliateID,
            int computerType, string email, string appVersion, bool incrementActivationCount)
        {
            // The "email" sent here is expected to be the same address used in the earlier
            // RequestAuthorizationCodeForActivation call (step 1 of 2). This method does not
            // compare them. "appVersion" and the bool "incrementActivationCount" are forwarded as
            // given.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ActivateKeyByAuthorizationCodeEx2",
                new (string, object)[]{ ("eAuthCode", eAuthCode), ("pcid", pcid), 
                    ("computerName", computerName), ("productID", productID), 
                    ("majorVersion", majorVersion), ("minorVersion", minorVersion),
                    ("qlmVersion", qlmVersion), ("userData1", userData1), 
                    ("affiliateID", affiliateID),
                    ("computerType", computerType), ("email", email),
                    ("appVersion", appVersion), 
                    ("incrementActivationCount", incrementActivationCount) });
        }

        /// <summary>
        /// License activation using email/password
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="username">Username (e-mail address)</param>
        /// <param name="ePwd">The user's password</param>
        /// <param name="pcid">Unique computer identifier</param>
        /// <param name="computerName">Displayed computer name</param>
        /// <param name="productID">Product identifier (must be greater than 0)</param>
        /// <param name="majorVersion">Major version within the product's release train (must be greater than 0)</param>
        /// <param name="minorVersion">Minor version within the product's release train (must be greater than 0)</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">Extra optional info to log with the API call</param>
        /// <param name="affiliateID">Promo/affiliate code</param>
        /// <param name="computerType">Server-based = 0, Personal = 1</param>
        /// <param name="appVersion">Application version (string value will be saved to AppVersion table if bind-to-app is enabled)</param>
        /// <param name="incrementActivationCount">Indicate whether to increment the device activation count (defaults to true)</param>
        /// <returns>ActivationResult (pipe-delimited fields: ERR and ActivationResult)</returns>
        public static string ActivateKeyByBasicAuthentication(this QlmLicense instance, string webServiceUrl,
            string username, string ePwd, string pcid,
            string computerName, int productID, int majorVersion, 
            int minorVersion, string qlmVersion, string userData1, 
            string affiliateID, int computerType,
            string appVersion,
            bool incrementActivationCount)
        {
            // "username" is sent as given, next to "ePwd". Apart from the operation name, this
            // list is the same as ActivateKeyByAuthorizationCodeEx2's list without "eAuthCode" and
            // "email". Both methods return the same pipe-delimited ActivationResult text.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "ActivateKeyByBasicAuthentication",
                new (string, object)[]{ ("username", username), 
                    ("ePwd", ePwd),  ("pcid", pcid), 
                    ("computerName", computerName), ("productID", productID),
                    ("majorVersion", majorVersion),
                    ("minorVersion", minorVersion), ("qlmVersion", qlmVersion),
                    ("userData1", userData1), ("affiliateID", affiliateID),
                    ("computerType", computerType),
                    ("appVersion", appVersion), ("incrementActivationCount", incrementActivationCount) });
        }

        /// <summary>
        /// Authenticate customer (Mobile v2 API)
        /// </summary>
        /// <param name="instance">"this" QlmLicenseObj instance</param>
        /// <param name="webServiceUrl">QLM basic web service endpoint URL</param>
        /// <param name="username">Username (e-mail address)</param>
        /// <param name="ePwd">The user's password</param>
        /// <returns>"OK|{success flag}|{affiliateID}" or single value (e.g. wrong password error flag: { success flag } = {-3^API})</returns> 
        public static string AuthenticateUser(this QlmLicense instance,string webServiceUrl,
            string username, string ePwd)
        {
            // This is the shortest list in the class: only the credentials are sent, with no pcid
            // or product fields. The reply is either "OK|{success flag}|{affiliateID}" or a single
            // value such as "-3^API". Check for the "OK" prefix before splitting on '|' and
            // indexing.
            return WebServiceInvoker.MakeWebServiceCall(instance, webServiceUrl, "AuthenticateUser",
                new (string, object)[]{ ("username", username), 
                    ("ePwd", ePwd) });
        }
    }
}
