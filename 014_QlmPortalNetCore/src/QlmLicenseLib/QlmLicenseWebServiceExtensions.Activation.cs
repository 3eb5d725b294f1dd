/*
 * Wraps licensing web service operations (validation, activation, release, deletion, user and
 * organization records) as extension methods on QlmLicense. Every method works the same way: it
 * passes the QlmLicense instance, the service URL, a fixed operation name and an array of
 * name/value pairs built from its arguments to InvokeWebService, then returns that call's string
 * unchanged. None of the methods checks, converts or parses anything itself, so handling of nulls,
 * empty strings, transport failures and the meaning of the reply are left to InvokeWebService and
 * to the caller. No state is kept between calls, so any order the service requires must be kept by
 * the caller.
 */
namespace QlmLicenseLib;

/// <summary>
/// Extension methods for QlmLicense to call web service methods
/// </summary>
public static partial class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// The operation name and each pair's key are string literals, so renaming a C# parameter
    /// leaves what is sent unchanged, while editing a literal changes the request. The int and bool
    /// arguments are boxed when stored in the object slot of each tuple.
    /// </summary>
    public static string ValidateLicenseKeyEx(this QlmLicense instance,
        string webServiceUrl, string activationKey, string computerKey, string computerID,
        string computerName, string qlmVersion, string userData1, string affiliateID,
        string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        // The array holds thirteen pairs, one for each argument after webServiceUrl, in the same
        // order as the signature.
        return InvokeWebService(instance, webServiceUrl, "ValidateLicenseKeyEx", new (string, object)[]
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
        });
    }

    /// <summary>
    /// Differs from ValidateLicenseKeyEx only by aLogUserData1, which comes right after userData1
    /// in both the signature and the pair array, giving fourteen pairs in total.
    /// </summary>
    public static string ValidateLicenseKeyEx2(this QlmLicense instance,
        string webServiceUrl, string activationKey, string computerKey, string computerID,
        string computerName, string qlmVersion, string userData1, string aLogUserData1,
        string affiliateID, string email, int productID, int majorVersion, int minorVersion,
        bool oaep, bool sign)
    {
        // Both the operation name and the pair list must change together when moving between the
        // Ex and Ex2 forms, because the name string is the only thing here that tells them apart.
        return InvokeWebService(instance, webServiceUrl, "ValidateLicenseKeyEx2", new (string, object)[]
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
        });
    }

    /// <summary>
    /// enforceProductProperties is a string, not a bool, and is forwarded as text.
    /// incrementActivationCount and privacyConsent are sent as boxed bools, and computerType as a
    /// boxed int.
    /// </summary>
    public static string ActivateKeyForUserEx5(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string email, string pcid, string computerName,
        int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1,
        string affiliateID, int computerType, bool privacyConsent, string clientVersion,
        bool incrementActivationCount, string enforceProductProperties)
    {
        // Fifteen pairs, in signature order, with eActivationKey first.
        return InvokeWebService(instance, webServiceUrl, "ActivateKeyForUserEx5", new (string, object)[]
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
    /// Takes eFieldName and fieldValue in place of an activation key. Compared with
    /// ActivateKeyForUserEx5, it sends no privacyConsent, clientVersion, incrementActivationCount
    /// or enforceProductProperties.
    /// </summary>
    public static string ActivateKeyByField(this QlmLicense instance,
        string webServiceUrl, string eFieldName, string fieldValue, string email, string pcid,
        string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion,
        string userData1, string affiliateID, int computerType)
    {
        // Twelve pairs. computerType is the last one and is sent as a boxed int.
        return InvokeWebService(instance, webServiceUrl, "ActivateKeyByField", new (string, object)[]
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
    /// Although mobile is the second argument, its pair is placed last in the array, after
    /// minorVersion.
    /// </summary>
    public static string RequestAuthorizationCodeForActivation(this QlmLicense instance,
        string webServiceUrl, string eEmail, string mobile, string pcid, int productID,
        int majorVersion, int minorVersion)
    {
        // The order here differs from the Ex variant, which places the mobile pair right after
        // eEmail.
        return InvokeWebService(instance, webServiceUrl, "RequestAuthorizationCodeForActivation", new (string, object)[]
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
    /// Sends the same six values as RequestAuthorizationCodeForActivation, plus authProvider as a
    /// boxed int and accessToken as a string, which are appended at the end.
    /// </summary>
    public static string RequestAuthorizationCodeForActivationEx(this QlmLicense instance,
        string webServiceUrl, string eEmail, string mobile, string pcid, int productID,
        int majorVersion, int minorVersion, int authProvider, string accessToken)
    {
        // Eight pairs, following the signature order, with mobile second.
        return InvokeWebService(instance, webServiceUrl, "RequestAuthorizationCodeForActivationEx", new (string, object)[]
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
    /// eAuthCode replaces the activation key. The email and appVersion pairs come after
    /// computerType, and incrementActivationCount is the last of the thirteen pairs.
    /// </summary>
    public static string ActivateKeyByAuthorizationCodeEx2(this QlmLicense instance,
        string webServiceUrl, string eAuthCode, string pcid, string computerName, int productID,
        int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID,
        int computerType, string email, string appVersion, bool incrementActivationCount)
    {
        return InvokeWebService(instance, webServiceUrl, "ActivateKeyByAuthorizationCodeEx2", new (string, object)[]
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
    /// Has the same trailing values as ActivateKeyByAuthorizationCodeEx2, starting at pcid, but has
    /// no email. The leading credential is split into a plain username and ePwd.
    /// </summary>
    public static string ActivateKeyByBasicAuthentication(this QlmLicense instance,
        string webServiceUrl, string username, string ePwd, string pcid, string computerName,
        int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1,
        string affiliateID, int computerType, string appVersion, bool incrementActivationCount)
    {
        // Thirteen pairs. username is first and incrementActivationCount is last.
        return InvokeWebService(instance, webServiceUrl, "ActivateKeyByBasicAuthentication", new (string, object)[]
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
    /// Sends only the two credential values. It includes no product, version or machine data,
    /// unlike the activation calls.
    /// </summary>
    public static string AuthenticateUser(this QlmLicense instance,
        string webServiceUrl, string username, string ePwd)
    {
        // The result of this call is the raw string from InvokeWebService. No success or failure
        // flag is derived here.
        return InvokeWebService(instance, webServiceUrl, "AuthenticateUser", new (string, object)[]
        {
            ("username", username),
            ("ePwd", ePwd)
        });
    }

    /// <summary>
    /// Identifies the target through a fieldName and eFieldValue pair, plus computerID and
    /// computerKey. The three bool flags are each forwarded as a separate boxed value.
    /// </summary>
    public static string ReleaseKeyEx4(this QlmLicense instance,
        string webServiceUrl, string fieldName, string eFieldValue, string computerID,
        string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
    {
        // Seven pairs, in signature order.
        return InvokeWebService(instance, webServiceUrl, "ReleaseKeyEx4", new (string, object)[]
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
    /// historyTable is forwarded as a boxed bool. No other selection logic happens in this method.
    /// </summary>
    public static string DeleteLicense(this QlmLicense instance,
        string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteLicense", new (string, object)[]
        {
            ("fieldName", fieldName),
            ("eFieldValue", eFieldValue),
            ("historyTable", historyTable)
        });
    }

    /// <summary>
    /// Like DeleteLicense, but it also sends a computer identifier and computerKey.
    /// </summary>
    public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance,
        string webServiceUrl, string fieldName, string eFieldValue, string computerId,
        string computerKey, bool historyTable)
    {
        // The key here is spelled "computerId", with a lower-case d, while other methods use
        // "computerID". Because the literal is exactly what gets sent, changing its case changes
        // the request.
        return InvokeWebService(instance, webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx", new (string, object)[]
        {
            ("fieldName", fieldName),
            ("eFieldValue", eFieldValue),
            ("computerId", computerId),
            ("computerKey", computerKey),
            ("historyTable", historyTable)
        });
    }

    /// <summary>
    /// Takes an eActivationKey together with a computerID, unlike DeleteLicense, which takes a
    /// field name and value.
    /// </summary>
    public static string DeleteLicenseFromHistoryTable(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string computerID)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTable", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerID", computerID)
        });
    }

    /// <summary>
    /// Same as DeleteLicenseFromHistoryTable, with licenseID appended as a third pair holding a
    /// boxed int.
    /// </summary>
    public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string computerID, int licenseID)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTableEx", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerID", computerID),
            ("licenseID", licenseID)
        });
    }

    /// <summary>
    /// Sends the ValidateLicenseKeyEx values without computerName, qlmVersion, userData1,
    /// affiliateID or email. It keeps the oaep and sign flags as the last two pairs.
    /// </summary>
    public static string GetLicenseFile(this QlmLicense instance,
        string webServiceUrl, string activationKey, string computerKey, string computerID,
        int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        // Eight pairs, in signature order.
        return InvokeWebService(instance, webServiceUrl, "GetLicenseFile", new (string, object)[]
        {
            ("activationKey", activationKey),
            ("computerKey", computerKey),
            ("computerID", computerID),
            ("productID", productID),
            ("majorVersion", majorVersion),
            ("minorVersion", minorVersion),
            ("oaep", oaep),
            ("sign", sign)
        });
    }

    /// <summary>
    /// Sends a single pair holding eId.
    /// </summary>
    public static string DeleteIllegalComputer(this QlmLicense instance,
        string webServiceUrl, string eId)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteIllegalComputer", new (string, object)[]
        {
            ("eId", eId)
        });
    }

    /// <summary>
    /// Sends eActivationKey and computerKey as two pairs, in that order.
    /// </summary>
    public static string ResolveIllegalComputer(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string computerKey)
    {
        return InvokeWebService(instance, webServiceUrl, "ResolveIllegalComputer", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerKey", computerKey)
        });
    }

    /// <summary>
    /// customerInfo is sent as a single pair whose value is the whole IQlmCustomerInfo object, not
    /// one pair per field. How it becomes request data is up to InvokeWebService.
    /// </summary>
    public static string AddUserEx5(this QlmLicense instance,
        string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
    {
        // updateIfExists and createUserAccount follow the object as two boxed bools.
        return InvokeWebService(instance, webServiceUrl, "AddUserEx5", new (string, object)[]
        {
            ("customerInfo", customerInfo),
            ("updateIfExists", updateIfExists),
            ("createUserAccount", createUserAccount)
        });
    }

    /// <summary>
    /// Sends each customer field as its own pair, eighteen in total. ePreviousEmail comes first and
    /// privacyConsent last. Unlike UpdateUserEx4, it uses no customer-info object.
    /// </summary>
    public static string UpdateUserEx2(this QlmLicense instance,
        string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail,
        string customerPhone, string customerFax, string customerMobile, string customerCompany,
        string customerAddress1, string customerAddress2, string customerCity, string customerState,
        string customerZip, string customerCountry, string customerIP, string customerNotes,
        bool includeInMailList, string affiliateID, bool privacyConsent)
    {
        // The order matches the signature. Any field added to the signature needs a matching pair
        // here, or it is never sent.
        return InvokeWebService(instance, webServiceUrl, "UpdateUserEx2", new (string, object)[]
        {
            ("ePreviousEmail", ePreviousEmail),
            ("customerName", customerName),
            ("customerEmail", customerEmail),
            ("customerPhone", customerPhone),
            ("customerFax", customerFax),
            ("customerMobile", customerMobile),
            ("customerCompany", customerCompany),
            ("customerAddress1", customerAddress1),
            ("customerAddress2", customerAddress2),
            ("customerCity", customerCity),
            ("customerState", customerState),
            ("customerZip", customerZip),
            ("customerCountry", customerCountry),
            ("customerIP", customerIP),
            ("customerNotes", customerNotes),
            ("includeInMailList", includeInMailList),
            ("affiliateID", affiliateID),
            ("privacyConsent", privacyConsent)
        });
    }

    /// <summary>
    /// Identical to UpdateUserEx2 except for organizationID, which is appended as a nineteenth pair
    /// holding a boxed int.
    /// </summary>
    public static string UpdateUserEx3(this QlmLicense instance,
        string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail,
        string customerPhone, string customerFax, string customerMobile, string customerCompany,
        string customerAddress1, string customerAddress2, string customerCity, string customerState,
        string customerZip, string customerCountry, string customerIP, string customerNotes,
        bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
    {
        // Only the operation name string and the final organizationID pair set this apart from
        // UpdateUserEx2.
        return InvokeWebService(instance, webServiceUrl, "UpdateUserEx3", new (string, object)[]
        {
            ("ePreviousEmail", ePreviousEmail),
            ("customerName", customerName),
            ("customerEmail", customerEmail),
            ("customerPhone", customerPhone),
            ("customerFax", customerFax),
            ("customerMobile", customerMobile),
            ("customerCompany", customerCompany),
            ("customerAddress1", customerAddress1),
            ("customerAddress2", customerAddress2),
            ("customerCity", customerCity),
            ("customerState", customerState),
            ("customerZip", customerZip),
            ("customerCountry", customerCountry),
            ("customerIP", customerIP),
            ("customerNotes", customerNotes),
            ("includeInMailList", includeInMailList),
            ("affiliateID", affiliateID),
            ("privacyConsent", privacyConsent),
            ("organizationID", organizationID)
        });
    }

    /// <summary>
    /// Replaces the long field list of UpdateUserEx2 and UpdateUserEx3 with one IQlmCustomerInfo
    /// object, sent as a single pair after ePreviousEmail.
    /// </summary>
    public static string UpdateUserEx4(this QlmLicense instance,
        string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
    {
        return InvokeWebService(instance, webServiceUrl, "UpdateUserEx4", new (string, object)[]
        {
            ("ePreviousEmail", ePreviousEmail),
            ("customerInfo", customerInfo)
        });
    }

    /// <summary>
    /// Sends eCustomerEmail and the consent flag as a boxed bool.
    /// </summary>
    public static string UpdatePrivacyConsent(this QlmLicense instance,
        string webServiceUrl, string eCustomerEmail, bool consent)
    {
        return InvokeWebService(instance, webServiceUrl, "UpdatePrivacyConsent", new (string, object)[]
        {
            ("eCustomerEmail", eCustomerEmail),
            ("consent", consent)
        });
    }

    /// <summary>
    /// deleteUserAccount is forwarded as a boxed bool next to eCustomerEmail.
    /// </summary>
    public static string DeleteUserEx(this QlmLicense instance,
        string webServiceUrl, string eCustomerEmail, bool deleteUserAccount)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteUserEx", new (string, object)[]
        {
            ("eCustomerEmail", eCustomerEmail),
            ("deleteUserAccount", deleteUserAccount)
        });
    }

    /// <summary>
    /// Sends only the eActivationKey pair. The returned string is passed back without being turned
    /// into a bool.
    /// </summary>
    public static string IsLicenseKeyValid(this QlmLicense instance,
        string webServiceUrl, string eActivationKey)
    {
        return InvokeWebService(instance, webServiceUrl, "IsLicenseKeyValid", new (string, object)[]
        {
            ("eActivationKey", eActivationKey)
        });
    }

    /// <summary>
    /// Adds computerID to the eActivationKey sent by IsLicenseKeyValid.
    /// </summary>
    public static string IsLicenseKeyActivated(this QlmLicense instance,
        string webServiceUrl, string eActivationKey, string computerID)
    {
        return InvokeWebService(instance, webServiceUrl, "IsLicenseKeyActivated", new (string, object)[]
        {
            ("eActivationKey", eActivationKey),
            ("computerID", computerID)
        });
    }

    /// <summary>
    /// Sends eActivationKey alone. The returned string is not converted to a number here, so the
    /// caller must parse any count.
    /// </summary>
    public static string GetRemainingActivations(this QlmLicense instance,
        string webServiceUrl, string eActivationKey)
    {
        return InvokeWebService(instance, webServiceUrl, "GetRemainingActivations", new (string, object)[]
        {
            ("eActivationKey", eActivationKey)
        });
    }

    /// <summary>
    /// Sends the whole QlmOrganizationInfo object as one pair.
    /// </summary>
    public static string AddOrganization(this QlmLicense instance,
        string webServiceUrl, QlmOrganizationInfo organizationInfo)
    {
        return InvokeWebService(instance, webServiceUrl, "AddOrganization", new (string, object)[]
        {
            ("organizationInfo", organizationInfo)
        });
    }

    /// <summary>
    /// Sends the same single pair as AddOrganization and DeleteOrganization. Only the operation
    /// name differs, so a copied method must have its name string changed as well.
    /// </summary>
    public static string UpdateOrganization(this QlmLicense instance,
        string webServiceUrl, QlmOrganizationInfo organizationInfo)
    {
        return InvokeWebService(instance, webServiceUrl, "UpdateOrganization", new (string, object)[]
        {
            ("organizationInfo", organizationInfo)
        });
    }

    /// <summary>
    /// Takes the full QlmOrganizationInfo object, not just an identifier, and sends it as one pair.
    /// </summary>
    public static string DeleteOrganization(this QlmLicense instance,
        string webServiceUrl, QlmOrganizationInfo organizationInfo)
    {
        return InvokeWebService(instance, webServiceUrl, "DeleteOrganization", new (string, object)[]
        {
            ("organizationInfo", organizationInfo)
        });
    }

    /// <summary>
    /// Both organizationID and eOrganizationName are always sent. No choice between them is made
    /// here, so a caller that knows only one must still supply some value for the other.
    /// </summary>
    public static string GetOrganization(this QlmLicense instance,
        string webServiceUrl, int organizationID, string eOrganizationName)
    {
        // Two pairs: organizationID, sent as a boxed int, then eOrganizationName.
        return InvokeWebService(instance, webServiceUrl, "GetOrganization", new (string, object)[]
        {
            ("organizationID", organizationID),
            ("eOrganizationName", eOrganizationName)
        });
    }
}
