/*
 * Exposes licensing web service calls as extension methods on QlmLicense. Each method takes the
 * license instance and a web service URL, then packs its other arguments into an array of (string,
 * object) pairs whose first items come from StringTable.Lookup. It hands the instance, the URL,
 * one further looked-up string and that array to ServiceInvoker.InvokeWebMethod, and returns the
 * string that call gives back, unchanged. The methods keep no state and call nothing but these two
 * helpers, so they can be used in any order; how the request is built and what the result holds is
 * decided inside ServiceInvoker.
 */
namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    #region Activation

    /// <summary>
    /// Forwards seven arguments, each in the same position as in the signature. Nothing here checks
    /// them, so null or empty strings go into their pairs as they are.
    /// </summary>
    public static string ReactivateLicenseEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string eActivationKey, string pcid, string computerName,
        int productID, int majorVersion, int minorVersion, string clientVersion)
    {
        // The looked-up string passed before the array is different in each method of this class,
        // while the array carries one pair per argument. The ints are boxed into the object slot
        // of their pair.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(167473),
            new (string, object)[]
            {
                (StringTable.Lookup(164089), eActivationKey),
                (StringTable.Lookup(164051), pcid),
                (StringTable.Lookup(164062), computerName),
                (StringTable.Lookup(164001), productID),
                (StringTable.Lookup(164023), majorVersion),
                (StringTable.Lookup(164026), minorVersion),
                (StringTable.Lookup(163981), clientVersion)
            });
    }

    /// <summary>
    /// Carries the same seven values as ReactivateLicenseEx, plus qlmVersion as an eighth pair at
    /// the end. Every key, including the method string, is looked up by its own number, so changing
    /// a key here leaves ReactivateLicenseEx untouched.
    /// </summary>
    public static string ReactivateLicenseEx2(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string eActivationKey, string pcid, string computerName,
        int productID, int majorVersion, int minorVersion, string clientVersion, string qlmVersion)
    {
        // Pair order follows the signature, so qlmVersion is sent last, after clientVersion.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(164717),
            new (string, object)[]
            {
                (StringTable.Lookup(164728), eActivationKey),
                (StringTable.Lookup(164681), pcid),
                (StringTable.Lookup(227597), computerName),
                (StringTable.Lookup(229102), productID),
                (StringTable.Lookup(226651), majorVersion),
                (StringTable.Lookup(226712), minorVersion),
                (StringTable.Lookup(226422), clientVersion),
                (StringTable.Lookup(226356), qlmVersion)
            });
    }

    /// <summary>
    /// Builds thirteen pairs, the largest group being strings, then three ints and two bools.
    /// </summary>
    public static string ValidateLicenseKeyEx(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string activationKey, string computerKey, string computerID, string computerName,
        string qlmVersion, string userData1, string affiliateID, string email,
        int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        // The two bools, oaep and sign, travel boxed like the ints. This method only forwards
        // them, so whatever they change happens beyond this class.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(226445),
            new (string, object)[]
            {
                (StringTable.Lookup(227171), activationKey),
                (StringTable.Lookup(227139), computerKey),
                (StringTable.Lookup(227159), computerID),
                (StringTable.Lookup(227164), computerName),
                (StringTable.Lookup(227119), qlmVersion),
                (StringTable.Lookup(227124), userData1),
                (StringTable.Lookup(227128), affiliateID),
                (StringTable.Lookup(227082), email),
                (StringTable.Lookup(227092), productID),
                (StringTable.Lookup(227268), majorVersion),
                (StringTable.Lookup(227287), minorVersion),
                (StringTable.Lookup(227234), oaep),
                (StringTable.Lookup(227245), sign)
            });
    }

    /// <summary>
    /// Matches ValidateLicenseKeyEx except that aLogUserData1 is inserted directly after userData1,
    /// giving fourteen pairs. All fourteen keys use numbers of their own rather than those of the
    /// Ex method.
    /// </summary>
    public static string ValidateLicenseKeyEx2(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string activationKey, string computerKey, string computerID, string computerName,
        string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email,
        int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        // Array order mirrors the signature exactly. A caller who passes the same values as to
        // ValidateLicenseKeyEx gets the same pairs, plus one more.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(226853),
            new (string, object)[]
            {
                (StringTable.Lookup(226838), activationKey),
                (StringTable.Lookup(227051), computerKey),
                (StringTable.Lookup(227071), computerID),
                (StringTable.Lookup(226984), computerName),
                (StringTable.Lookup(227001), qlmVersion),
                (StringTable.Lookup(226958), userData1),
                (StringTable.Lookup(223613), aLogUserData1),
                (StringTable.Lookup(223507), affiliateID),
                (StringTable.Lookup(223719), email),
                (StringTable.Lookup(223713), productID),
                (StringTable.Lookup(223735), majorVersion),
                (StringTable.Lookup(223738), minorVersion),
                (StringTable.Lookup(223693), oaep),
                (StringTable.Lookup(223688), sign)
            });
    }

    /// <summary>
    /// The widest call in this class, with fifteen pairs. computerType is an int, privacyConsent
    /// and incrementActivationCount are bools, and enforceProductProperties is a plain string; none
    /// of them is interpreted here.
    /// </summary>
    public static string ActivateKeyForUserEx5(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string eActivationKey, string email, string pcid, string computerName,
        int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
        int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount,
        string enforceProductProperties)
    {
        // The pairs are listed in signature order from eActivationKey through
        // enforceProductProperties. A new argument must be added both to the parameter list and to
        // this array, or it is never sent.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(223308),
            new (string, object)[]
            {
                (StringTable.Lookup(223259), eActivationKey),
                (StringTable.Lookup(224876), email),
                (StringTable.Lookup(224892), pcid),
                (StringTable.Lookup(224844), computerName),
                (StringTable.Lookup(224809), productID),
                (StringTable.Lookup(224831), majorVersion),
                (StringTable.Lookup(224770), minorVersion),
                (StringTable.Lookup(224789), qlmVersion),
                (StringTable.Lookup(224794), userData1),
                (StringTable.Lookup(224992), affiliateID),
                (StringTable.Lookup(225012), computerType),
                (StringTable.Lookup(224967), privacyConsent),
                (StringTable.Lookup(224968), clientVersion),
                (StringTable.Lookup(222243), incrementActivationCount),
                (StringTable.Lookup(222219), enforceProductProperties)
            });
    }

    /// <summary>
    /// Builds twelve pairs. The field to match on and its value go as two separate pairs,
    /// eFieldName then fieldValue, and nothing here checks that the field name is one the service
    /// accepts.
    /// </summary>
    public static string ActivateKeyByField(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string eFieldName, string fieldValue, string email, string pcid,
        string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1,
        string affiliateID, int computerType)
    {
        // After the first two pairs the order follows the signature: email, pcid, computerName,
        // the product and version numbers, then qlmVersion, userData1, affiliateID and
        // computerType.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(222375),
            new (string, object)[]
            {
                (StringTable.Lookup(223077), eFieldName),
                (StringTable.Lookup(223082), fieldValue),
                (StringTable.Lookup(223103), email),
                (StringTable.Lookup(223097), pcid),
                (StringTable.Lookup(223044), computerName),
                (StringTable.Lookup(223063), productID),
                (StringTable.Lookup(223069), majorVersion),
                (StringTable.Lookup(223035), minorVersion),
                (StringTable.Lookup(219438), qlmVersion),
                (StringTable.Lookup(219443), userData1),
                (StringTable.Lookup(219639), affiliateID),
                (StringTable.Lookup(219525), computerType)
            });
    }

    /// <summary>
    /// Builds six pairs, but their order differs from the signature: mobile comes second in the
    /// parameter list yet is placed last in the array.
    /// </summary>
    public static string RequestAuthorizationCodeForActivation(this QlmLicenseLib.QlmLicense instance,
        string webServiceUrl, string eEmail,
        string mobile, string pcid, int productID, int majorVersion, int minorVersion)
    {
        // The array order is eEmail, pcid, productID, majorVersion, minorVersion, mobile. Anything
        // that relies on the order of the pairs sees mobile last.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(219991),
            new (string, object)[]
            {
                (StringTable.Lookup(219953), eEmail),
                (StringTable.Lookup(219962), pcid),
                (StringTable.Lookup(220142), productID),
                (StringTable.Lookup(220078), majorVersion),
                (StringTable.Lookup(220903), minorVersion),
                (StringTable.Lookup(220916), mobile)
            });
    }

    /// <summary>
    /// Builds eight pairs in signature order, so mobile is second here, unlike
    /// RequestAuthorizationCodeForActivation. authProvider is boxed as an int and accessToken is
    /// passed as given.
    /// </summary>
    public static string RequestAuthorizationCodeForActivationEx(this QlmLicenseLib.QlmLicense instance,
        string webServiceUrl, string eEmail, string mobile, string pcid, int productID, int majorVersion,
        int minorVersion, int authProvider, string accessToken)
    {
        // Keeps the same six values as the non-Ex method and adds authProvider and accessToken at
        // the end of the array.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(220872),
            new (string, object)[]
            {
                (StringTable.Lookup(220848), eEmail),
                (StringTable.Lookup(220857), mobile),
                (StringTable.Lookup(220802), pcid),
                (StringTable.Lookup(219109), productID),
                (StringTable.Lookup(219053), majorVersion),
                (StringTable.Lookup(218710), minorVersion),
                (StringTable.Lookup(218713), authProvider),
                (StringTable.Lookup(218638), accessToken)
            });
    }

    /// <summary>
    /// Builds thirteen pairs. email comes late, after computerType, followed by appVersion and the
    /// incrementActivationCount flag, all in signature order.
    /// </summary>
    public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicenseLib.QlmLicense instance,
        string webServiceUrl, string eAuthCode, string pcid, string computerName,
        int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
        int computerType, string email, string appVersion, bool incrementActivationCount)
    {
        // eAuthCode is the first pair. Whether it must come from a prior
        // RequestAuthorizationCodeForActivation call is not enforced here; this method just
        // forwards it.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(218762),
            new (string, object)[]
            {
                (StringTable.Lookup(215458), eAuthCode),
                (StringTable.Lookup(215464), pcid),
                (StringTable.Lookup(215475), computerName),
                (StringTable.Lookup(215454), productID),
                (StringTable.Lookup(215140), majorVersion),
                (StringTable.Lookup(215159), minorVersion),
                (StringTable.Lookup(215162), qlmVersion),
                (StringTable.Lookup(215095), userData1),
                (StringTable.Lookup(216767), affiliateID),
                (StringTable.Lookup(216707), computerType),
                (StringTable.Lookup(216726), email),
                (StringTable.Lookup(213346), appVersion),
                (StringTable.Lookup(213367), incrementActivationCount)
            });
    }

    /// <summary>
    /// Builds thirteen pairs. Its shape matches ActivateKeyByAuthorizationCodeEx2, except that the
    /// credentials replace the auth code and there is no email pair.
    /// </summary>
    public static string ActivateKeyByBasicAuthentication(this QlmLicenseLib.QlmLicense instance, string webServiceUrl,
        string username,
        string ePwd, string pcid, string computerName, int productID, int majorVersion, int minorVersion,
        string qlmVersion, string userData1, string affiliateID, int computerType, string appVersion,
        bool incrementActivationCount)
    {
        // username and ePwd are forwarded exactly as the caller supplies them, with no trimming or
        // checks. Whatever form ePwd must take is the caller's responsibility.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(213333),
            new (string, object)[]
            {
                (StringTable.Lookup(213274), username),
                (StringTable.Lookup(213473), ePwd),
                (StringTable.Lookup(213495), pcid),
                (StringTable.Lookup(213488), computerName),
                (StringTable.Lookup(213443), productID),
                (StringTable.Lookup(213449), majorVersion),
                (StringTable.Lookup(213468), minorVersion),
                (StringTable.Lookup(214033), qlmVersion),
                (StringTable.Lookup(214882), userData1),
                (StringTable.Lookup(214888), affiliateID),
                (StringTable.Lookup(214908), computerType),
                (StringTable.Lookup(214858), appVersion),
                (StringTable.Lookup(214879), incrementActivationCount)
            });
    }

    /// <summary>
    /// The smallest call in this class, carrying only the credentials, with no product, version or
    /// computer data.
    /// </summary>
    public static string AuthenticateUser(this QlmLicenseLib.QlmLicense instance, string webServiceUrl, string username,
        string ePwd)
    {
        // Builds two pairs, username then ePwd. The result string comes straight from
        // ServiceInvoker.InvokeWebMethod, so any success or failure it signals has to be read by
        // the caller.
        return ServiceInvoker.InvokeWebMethod(instance, webServiceUrl, StringTable.Lookup(215019),
            new (string, object)[]
            {
                (StringTable.Lookup(214993), username),
                (StringTable.Lookup(214581), ePwd)
            });
    }

    #endregion
}
