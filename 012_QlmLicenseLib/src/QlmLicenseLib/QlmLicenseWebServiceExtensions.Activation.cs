/*
 * Adds stateless extension methods on QlmLicense that each pack their arguments into an array of
 * (name, value) pairs. Each method hands that array, the web service URL and a fixed operation
 * name to ServiceCaller.BuildRequest, and returns its string result unchanged. No method checks,
 * trims or converts anything itself, so null strings, empty URLs and negative or zero numbers all
 * reach BuildRequest exactly as passed. The operation names cover key validation, several kinds of
 * activation, authorization code requests, user authentication, key release and license deletion.
 */
using CyreRen.Properties;
using CyreRen;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public static partial class QlmLicenseWebServiceExtensions
    {
        /// <summary>
        /// The operation name and every key are string literals, so renaming a C# parameter changes
        /// nothing that BuildRequest receives, while editing a literal does. Keys here are
        /// PascalCase except the lowercase "oaep" and "sign", and that mixed casing is passed
        /// exactly as written.
        /// </summary>
        public static string ValidateLicenseKeyEx(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string affiliateID,
            string email,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            // The thirteen pairs follow the parameter order one to one. The int and bool arguments
            // are boxed into the object? slot, so ProductID 5 arrives as a boxed int 5, not as the
            // text "5".
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ValidateLicenseKeyEx",
                new (string name, object? value)[]
                {
                        ("ActivationKey", activationKey),
                        ("ComputerKey", computerKey),
                        ("ComputerID", computerID),
                        ("ComputerName", computerName),
                        ("QlmVersion", qlmVersion),
                        ("UserData1", userData1),
                        ("AffiliateID", affiliateID),
                        ("Email", email),
                        ("ProductID", productID),
                        ("MajorVersion", majorVersion),
                        ("MinorVersion", minorVersion),
                        ("oaep", oaep),
                        ("sign", sign)
                });
        }

        /// <summary>
        /// Matches ValidateLicenseKeyEx except for the extra aLogUserData1 argument, which sits
        /// between userData1 and affiliateID in both the parameter list and the pair array.
        /// </summary>
        public static string ValidateLicenseKeyEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            string qlmVersion,
            string userData1,
            string aLogUserData1,
            string affiliateID,
            string email,
            int productID,
            int majorVersion,
            int minorVersion,
            bool oaep,
            bool sign)
        {
            // Fourteen pairs. The "aLogUserData1" key keeps the parameter's own camelCase among
            // otherwise PascalCase keys, so it differs in casing from "UserData1" next to it.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ValidateLicenseKeyEx2",
                new (string name, object? value)[]
                {
                        ("ActivationKey", activationKey),
                        ("ComputerKey", computerKey),
                        ("ComputerID", computerID),
                        ("ComputerName", computerName),
                        ("QlmVersion", qlmVersion),
                        ("UserData1", userData1),
                        ("aLogUserData1", aLogUserData1),
                        ("AffiliateID", affiliateID),
                        ("Email", email),
                        ("ProductID", productID),
                        ("MajorVersion", majorVersion),
                        ("MinorVersion", minorVersion),
                        ("oaep", oaep),
                        ("sign", sign)
                });
        }

        /// <summary>
        /// Uses camelCase keys throughout, unlike the two validate methods, so the same value is
        /// keyed "email" here but "Email" there. The enforceProductProperties argument is a string,
        /// not a bool, and is forwarded as given.
        /// </summary>
        public static string ActivateKeyForUserEx5(
            this QlmLicense instance,
            string webServiceUrl,
            string eActivationKey,
            string email,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType,
            bool privacyConsent,
            string clientVersion,
            bool incrementActivationCount,
            string enforceProductProperties)
        {
            // Fifteen pairs in parameter order. For example, a call with productID 3, majorVersion
            // 1 and minorVersion 0 yields ("productID", 3), ("majorVersion", 1), ("minorVersion",
            // 0) as boxed ints, placed right after "computerName".
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ActivateKeyForUserEx5",
                new (string name, object? value)[]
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
                });
        }

        /// <summary>
        /// Identifies the license by a field name and value rather than by a key. It has no
        /// privacyConsent, clientVersion or incrementActivationCount arguments, so no pairs with
        /// those keys are built for this operation.
        /// </summary>
        public static string ActivateKeyByField(
            this QlmLicense instance,
            string webServiceUrl,
            string eFieldName,
            string fieldValue,
            string email,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType)
        {
            // Twelve pairs. Only the field name carries the e prefix in its key, "eFieldName",
            // while its value goes under the plain "fieldValue".
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ActivateKeyByField",
                new (string name, object? value)[]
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
                });
        }

        /// <summary>
        /// The mobile argument comes second in the parameter list, but its pair is placed last in
        /// the array.
        /// </summary>
        public static string RequestAuthorizationCodeForActivation(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            string mobile,
            string pcid,
            int productID,
            int majorVersion,
            int minorVersion)
        {
            // Each pair carries its own key, so the reordering of "mobile" does not swap any
            // values. Anyone matching parameters to pairs by position, however, will misalign
            // everything after "eEmail". The array holds six pairs.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "RequestAuthorizationCodeForActivation",
                new (string name, object? value)[]
                {
                        ("eEmail", eEmail),
                        ("pcid", pcid),
                        ("productID", productID),
                        ("majorVersion", majorVersion),
                        ("minorVersion", minorVersion),
                        ("mobile", mobile)
                });
        }

        /// <summary>
        /// Extends the previous method with an int authProvider and a string accessToken. Here
        /// "mobile" keeps its parameter position in the array.
        /// </summary>
        public static string RequestAuthorizationCodeForActivationEx(
            this QlmLicense instance,
            string webServiceUrl,
            string eEmail,
            string mobile,
            string pcid,
            int productID,
            int majorVersion,
            int minorVersion,
            int authProvider,
            string accessToken)
        {
            // Eight pairs, listed in exactly the parameter order, with "authProvider" boxed as an
            // int and "accessToken" forwarded unchanged.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "RequestAuthorizationCodeForActivationEx",
                new (string name, object? value)[]
                {
                        ("eEmail", eEmail),
                        ("mobile", mobile),
                        ("pcid", pcid),
                        ("productID", productID),
                        ("majorVersion", majorVersion),
                        ("minorVersion", minorVersion),
                        ("authProvider", authProvider),
                        ("accessToken", accessToken)
                });
        }

        /// <summary>
        /// Activates using an authorization code, under the key "eAuthCode", in place of a key or
        /// field. It sends the application version under "appVersion", whereas
        /// ActivateKeyForUserEx5 uses "clientVersion" for its version string.
        /// </summary>
        public static string ActivateKeyByAuthorizationCodeEx2(
            this QlmLicense instance,
            string webServiceUrl,
            string eAuthCode,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType,
            string email,
            string appVersion,
            bool incrementActivationCount)
        {
            // Thirteen pairs in parameter order. The "email" and "appVersion" pairs come after
            // "computerType", followed last by the boxed incrementActivationCount bool.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ActivateKeyByAuthorizationCodeEx2",
                new (string name, object? value)[]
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
                });
        }

        /// <summary>
        /// Has the same shape as ActivateKeyByAuthorizationCodeEx2, with "username" and "ePwd"
        /// taking the place of "eAuthCode", and with no email argument.
        /// </summary>
        public static string ActivateKeyByBasicAuthentication(
            this QlmLicense instance,
            string webServiceUrl,
            string username,
            string ePwd,
            string pcid,
            string computerName,
            int productID,
            int majorVersion,
            int minorVersion,
            string qlmVersion,
            string userData1,
            string affiliateID,
            int computerType,
            string appVersion,
            bool incrementActivationCount)
        {
            // Thirteen pairs. The two credential keys match those of AuthenticateUser, so both
            // operations receive the username and password under the same names.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ActivateKeyByBasicAuthentication",
                new (string name, object? value)[]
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
                });
        }

        /// <summary>
        /// The smallest call in this class, with just two string arguments after the URL.
        /// </summary>
        public static string AuthenticateUser(
            this QlmLicense instance,
            string webServiceUrl,
            string username,
            string ePwd)
        {
            // Two pairs, "username" then "ePwd", each forwarded as given, including when null.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "AuthenticateUser",
                new (string name, object? value)[]
                {
                        ("username", username),
                        ("ePwd", ePwd)
                });
        }

        /// <summary>
        /// Names the license by a plain fieldName key and an e-prefixed "eFieldValue" key, the
        /// reverse of ActivateKeyByField. It adds the machine's computerID and computerKey along
        /// with three flags.
        /// </summary>
        public static string ReleaseKeyEx4(
            this QlmLicense instance,
            string webServiceUrl,
            string fieldName,
            string eFieldValue,
            string computerID,
            string computerKey,
            bool logRelease,
            bool useActivationCount,
            bool adminMode)
        {
            // Seven pairs. The three bools, logRelease, useActivationCount and adminMode, are
            // boxed in that order after the two computer strings.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "ReleaseKeyEx4",
                new (string name, object? value)[]
                {
                        ("fieldName", fieldName),
                        ("eFieldValue", eFieldValue),
                        ("computerID", computerID),
                        ("computerKey", computerKey),
                        ("logRelease", logRelease),
                        ("useActivationCount", useActivationCount),
                        ("adminMode", adminMode)
                });
        }

        /// <summary>
        /// Uses the same fieldName and eFieldValue keys as ReleaseKeyEx4 to pick the license. The
        /// historyTable flag is forwarded as a boxed bool.
        /// </summary>
        public static string DeleteLicense(
            this QlmLicense instance,
            string webServiceUrl,
            string fieldName,
            string eFieldValue,
            bool historyTable)
        {
            // Three pairs. As in every method here, BuildRequest's string is returned with no
            // parsing or checking.
            return ServiceCaller.BuildRequest(
                instance,
                webServiceUrl,
                "DeleteLicense",
                new (string name, object? value)[]
                {
                        ("fieldName", fieldName),
                        ("eFieldValue", eFieldValue),
                        ("historyTable", historyTable)
                });
        }
    }
}
