/*
 * Wraps a set of remote licence operations (reactivation, key validation, and activation by key,
 * email, field, authorization code or username and password) as extension methods on QlmLicense.
 * Each method does no work of its own: it packs its arguments into an array of name/value pairs
 * and passes that array, the caller's instance, the caller's base URL and a fixed script name to
 * ServiceInvoker2.PostDataEx. Each method returns whatever string PostDataEx returns. No state is
 * kept between calls, and the methods need no particular call order except where the server flow
 * they target needs one.
 */
namespace QlmLicenseLib
{
    /// <summary>
    /// Only extension methods live here, so every call starts from an existing QlmLicense, which is
    /// passed through unchanged as the first argument to PostDataEx.
    /// </summary>
    public static class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// None of these methods check their arguments, so a null or empty string goes into its
        /// pair as it is, and PostDataEx decides how to handle it.
        /// </summary>
        public static string ReactivateLicenseEx(
            this QlmLicense instance
            , string webServiceUrl
            , string eActivationKey
            , string pcid
            , string computerName
            , int productID
            , int majorVersion
            , int minorVersion
            , string clientVersion)
        {
            // The pair names are the wire field names, so renaming a method parameter is harmless,
            // but changing a quoted name changes what the server receives. Value types are boxed
            // into object, so productID 3, majorVersion 1 and minorVersion 0 travel as
            // ("productID", 3), ("majorVersion", 1) and ("minorVersion", 0).
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "reactivatev5.asp"
                , new (string, object)[]
                {
                    ("eActivationKey", eActivationKey)
                    , ("pcid", pcid)
                    , ("computerName", computerName)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("clientVersion", clientVersion)
                });
        }


        /// <summary>
        /// Takes the same inputs as ReactivateLicenseEx plus qlmVersion, but sends them to a
        /// different script.
        /// </summary>
        public static string ReactivateLicenseEx2(
            this QlmLicense instance
            , string webServiceUrl
            , string eActivationKey
            , string pcid
            , string computerName
            , int productID
            , int majorVersion
            , int minorVersion
            , string clientVersion
            , string qlmVersion)
        {
            // The script here is "reactivate.asp", not the "reactivatev5.asp" used by
            // ReactivateLicenseEx. The extra qlmVersion pair is added last, after the seven pairs
            // the two methods share.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "reactivate.asp"
                , new (string, object)[]
                {
                    ("eActivationKey", eActivationKey)
                    , ("pcid", pcid)
                    , ("computerName", computerName)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("clientVersion", clientVersion)
                    , ("qlmVersion", qlmVersion)
                });
        }


        /// <summary>
        /// The two bool flags, oaep and sign, are sent as their own pairs and are not acted on
        /// locally; how they are written into the request depends on PostDataEx.
        /// </summary>
        public static string ValidateLicenseKeyEx(
            this QlmLicense instance
            , string webServiceUrl
            , string activationKey
            , string computerKey
            , string computerID
            , string computerName
            , string qlmVersion
            , string userData1
            , string affiliateID
            , string email
            , int productID
            , int majorVersion
            , int minorVersion
            , bool oaep
            , bool sign)
        {
            // The pairs follow the parameter order exactly, from activationKey through sign,
            // thirteen in all.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "validatev5.asp"
                , new (string, object)[]
                {
                    ("activationKey", activationKey)
                    , ("computerKey", computerKey)
                    , ("computerID", computerID)
                    , ("computerName", computerName)
                    , ("qlmVersion", qlmVersion)
                    , ("userData1", userData1)
                    , ("affiliateID", affiliateID)
                    , ("email", email)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("oaep", oaep)
                    , ("sign", sign)
                });
        }


        /// <summary>
        /// Differs from ValidateLicenseKeyEx in its script name ("validate.asp" rather than
        /// "validatev5.asp") and in one extra argument, aLogUserData1.
        /// </summary>
        public static string ValidateLicenseKeyEx2(
            this QlmLicense instance
            , string webServiceUrl
            , string activationKey
            , string computerKey
            , string computerID
            , string computerName
            , string qlmVersion
            , string userData1
            , string aLogUserData1
            , string affiliateID
            , string email
            , int productID
            , int majorVersion
            , int minorVersion
            , bool oaep
            , bool sign)
        {
            // aLogUserData1 sits right after userData1, so this array has fourteen pairs. The
            // other thirteen names match ValidateLicenseKeyEx, which keeps both requests the same
            // apart from that one field.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "validate.asp"
                , new (string, object)[]
                {
                    ("activationKey", activationKey)
                    , ("computerKey", computerKey)
                    , ("computerID", computerID)
                    , ("computerName", computerName)
                    , ("qlmVersion", qlmVersion)
                    , ("userData1", userData1)
                    , ("aLogUserData1", aLogUserData1)
                    , ("affiliateID", affiliateID)
                    , ("email", email)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("oaep", oaep)
                    , ("sign", sign)
                });
        }


        /// <summary>
        /// This method has the most inputs in the class. It adds privacyConsent,
        /// incrementActivationCount and enforceProductProperties, which the authorization-code and
        /// basic-authentication activations do not send.
        /// </summary>
        public static string ActivateKeyForUserEx5(
            this QlmLicense instance
            , string webServiceUrl
            , string eActivationKey
            , string email
            , string pcid
            , string computerName
            , int productID
            , int majorVersion
            , int minorVersion
            , string qlmVersion
            , string userData1
            , string affiliateID
            , int computerType
            , bool privacyConsent
            , string clientVersion
            , bool incrementActivationCount
            , string enforceProductProperties)
        {
            // All fifteen parameters after webServiceUrl are sent in declaration order.
            // computerType is an int and the two flags are bools, all boxed into object like the
            // other value types.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "activatekeyusingemailv5.asp"
                , new (string, object)[]
                {
                    ("eActivationKey", eActivationKey)
                    , ("email", email)
                    , ("pcid", pcid)
                    , ("computerName", computerName)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("qlmVersion", qlmVersion)
                    , ("userData1", userData1)
                    , ("affiliateID", affiliateID)
                    , ("computerType", computerType)
                    , ("privacyConsent", privacyConsent)
                    , ("clientVersion", clientVersion)
                    , ("incrementActivationCount", incrementActivationCount)
                    , ("enforceProductProperties", enforceProductProperties)
                });
        }


        /// <summary>
        /// Identifies what to activate by a field name and value pair that the caller supplies, in
        /// place of an activation key. The pair is passed through without any lookup here.
        /// </summary>
        public static string ActivateKeyByField(
            this QlmLicense instance
            , string webServiceUrl
            , string eFieldName
            , string fieldValue
            , string email
            , string pcid
            , string computerName
            , int productID
            , int majorVersion
            , int minorVersion
            , string qlmVersion
            , string userData1
            , string affiliateID
            , int computerType)
        {
            // eFieldName and fieldValue go first, followed by the same email, machine, product and
            // tracking fields as the other activation calls.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "activatekeybyfield.asp"
                , new (string, object)[]
                {
                    ("eFieldName", eFieldName)
                    , ("fieldValue", fieldValue)
                    , ("email", email)
                    , ("pcid", pcid)
                    , ("computerName", computerName)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("qlmVersion", qlmVersion)
                    , ("userData1", userData1)
                    , ("affiliateID", affiliateID)
                    , ("computerType", computerType)
                });
        }


        /// <summary>
        /// Both authorization-code request methods post to "getauthorizationcodeforactivation.asp".
        /// This one sends six fields, and the Ex version adds authProvider and accessToken.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(
            this QlmLicense instance
            , string webServiceUrl
            , string eEmail
            , string mobile
            , string pcid
            , int productID
            , int majorVersion
            , int minorVersion)
        {
            // The product number goes out under "productId" with a lower-case d, unlike the
            // "productID" used by the other methods. mobile is listed last here even though it is
            // the second parameter. Changing either changes what the server receives.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "getauthorizationcodeforactivation.asp"
                , new (string, object)[]
                {
                    ("eEmail", eEmail)
                    , ("pcid", pcid)
                    , ("productId", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("mobile", mobile)
                });
        }


        /// <summary>
        /// Same endpoint as RequestAuthorizationCodeForActivation, with two extra arguments.
        /// authProvider is an int passed through as it is, with no local check of its range.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(
            this QlmLicense instance
            , string webServiceUrl
            , string eEmail
            , string mobile
            , string pcid
            , int productID
            , int majorVersion
            , int minorVersion
            , int authProvider
            , string accessToken)
        {
            // mobile comes second here, matching the parameter order. The key "productId" is the
            // same as in the shorter variant, so the script sees one spelling from both callers.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "getauthorizationcodeforactivation.asp"
                , new (string, object)[]
                {
                    ("eEmail", eEmail)
                    , ("mobile", mobile)
                    , ("pcid", pcid)
                    , ("productId", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("authProvider", authProvider)
                    , ("accessToken", accessToken)
                });
        }


        /// <summary>
        /// Sends eAuthCode as the credential, where the key-based activations send eActivationKey.
        /// The code itself is whatever the caller supplies; nothing here links it to the request
        /// methods above.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(
            this QlmLicense instance
            , string webServiceUrl
            , string eAuthCode
            , string pcid
            , string computerName
            , int productID
            , int majorVersion
            , int minorVersion
            , string qlmVersion
            , string userData1
            , string affiliateID
            , int computerType
            , string email
            , string appVersion
            , bool incrementActivationCount)
        {
            // The script name ends in "v2", and the thirteen pairs keep declaration order, with
            // email, appVersion and incrementActivationCount at the end.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "activatekeybyauthorizationcodev2.asp"
                , new (string, object)[]
                {
                    ("eAuthCode", eAuthCode)
                    , ("pcid", pcid)
                    , ("computerName", computerName)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("qlmVersion", qlmVersion)
                    , ("userData1", userData1)
                    , ("affiliateID", affiliateID)
                    , ("computerType", computerType)
                    , ("email", email)
                    , ("appVersion", appVersion)
                    , ("incrementActivationCount", incrementActivationCount)
                });
        }


        /// <summary>
        /// Sends username and ePwd as the first two pairs and keeps the same machine, product and
        /// tracking fields as ActivateKeyByAuthorizationCodeEx2, but without an email field.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(
            this QlmLicense instance
            , string webServiceUrl
            , string username
            , string ePwd
            , string pcid
            , string computerName
            , int productID
            , int majorVersion
            , int minorVersion
            , string qlmVersion
            , string userData1
            , string affiliateID
            , int computerType
            , string appVersion
            , bool incrementActivationCount)
        {
            // ePwd is placed in the array exactly as the caller passes it, with no change made in
            // this method.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "activatekeybybasicauthentication.asp"
                , new (string, object)[]
                {
                    ("username", username)
                    , ("ePwd", ePwd)
                    , ("pcid", pcid)
                    , ("computerName", computerName)
                    , ("productID", productID)
                    , ("majorVersion", majorVersion)
                    , ("minorVersion", minorVersion)
                    , ("qlmVersion", qlmVersion)
                    , ("userData1", userData1)
                    , ("affiliateID", affiliateID)
                    , ("computerType", computerType)
                    , ("appVersion", appVersion)
                    , ("incrementActivationCount", incrementActivationCount)
                });
        }


        /// <summary>
        /// Sends only the username and ePwd pair, with no product or machine fields, to
        /// "authenticateuser.asp".
        /// </summary>
        public static string AuthenticateUser(
            this QlmLicense instance
            , string webServiceUrl
            , string username
            , string ePwd)
        {
            // This is the smallest array in the class, two pairs. The returned string is passed
            // back unchanged, so any reading of success or failure is left to the caller.
            return ServiceInvoker2.PostDataEx(
                instance
                , webServiceUrl
                , "authenticateuser.asp"
                , new (string, object)[]
                {
                    ("username", username)
                    , ("ePwd", ePwd)
                });
        }
    }
}
