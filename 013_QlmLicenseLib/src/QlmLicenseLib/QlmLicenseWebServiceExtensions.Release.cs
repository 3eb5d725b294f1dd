/*
 * Extension methods on QlmLicense that each wrap one remote operation. Each passes the license
 * instance, the service URL, a fixed operation name and an ordered array of name/value pairs to
 * WebServiceInvoker.CallWebService, and returns its string result unchanged. None of them keeps
 * state, checks its arguments or reads the reply, so any checking or parsing happens in the
 * invoker or the caller. The pair names, not the C# parameter names, are what goes into the call,
 * and several of them differ from the parameters. Renaming a parameter therefore leaves the
 * request as it was, while editing a pair name changes it.
 */
namespace QlmLicenseLib;

public static partial class QlmLicenseWebServiceExtensions
{
    /// <summary>
    /// The caller's eFieldValue is sent under the name fieldValue. The three bool arguments are
    /// boxed into the object slot of their tuples, so they reach the invoker as bool values, not as
    /// text.
    /// </summary>
    public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "ReleaseKeyEx4", new (string, object)[] {
                    ("fieldName", fieldName),
                    ("fieldValue", eFieldValue),
                    ("computerID", computerID),
                    ("computerKey", computerKey),
                    ("logRelease", logRelease),
                    ("useActivationCount", useActivationCount),
                    ("adminMode", adminMode)
                });
    }

    /// <summary>
    /// Uses the same fieldName and fieldValue pairs as ReleaseKeyEx4, with historyTable as the only
    /// other value. The pairs are built in parameter order.
    /// </summary>
    public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteLicense", new (string, object)[] {
                    ("fieldName", fieldName),
                    ("fieldValue", eFieldValue),
                    ("historyTable", historyTable)
                });
    }

    /// <summary>
    /// The pair here is named computerId with a lowercase d, while ReleaseKeyEx4 and
    /// DeleteLicenseFromHistoryTable send computerID. Keep each spelling exactly as written, since
    /// the pair names are part of what each method passes to the invoker.
    /// </summary>
    public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx", new (string, object)[] {
                    ("fieldName", fieldName),
                    ("fieldValue", eFieldValue),
                    ("computerId", computerId),
                    ("computerKey", computerKey),
                    ("historyTable", historyTable)
                });
    }

    /// <summary>
    /// Unlike the field-based methods above, this one sends eActivationKey under its own name
    /// rather than as a fieldName and fieldValue pair.
    /// </summary>
    public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTable", new (string, object)[] {
                    ("eActivationKey", eActivationKey),
                    ("computerID", computerID)
                });
    }

    /// <summary>
    /// Sends the same two pairs as DeleteLicenseFromHistoryTable, followed by licenseID. The int is
    /// boxed into the object slot like the bool values elsewhere.
    /// </summary>
    public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTableEx", new (string, object)[] {
                    ("eActivationKey", eActivationKey),
                    ("computerID", computerID),
                    ("licenseID", licenseID)
                });
    }

    /// <summary>
    /// Has the longest mixed-type argument list in the file: three strings, three ints and two
    /// bools. The pairs follow parameter order one to one, so an inserted parameter needs a
    /// matching pair in the same place.
    /// </summary>
    public static string GetLicenseFile(
        this QlmLicense instance,
        string webServiceUrl,
        string activationKey,
        string computerKey,
        string computerID,
        int productID,
        int majorVersion,
        int minorVersion,
        bool oaep,
        bool sign)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "GetLicenseFile", new (string, object)[] {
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
    /// The parameter eId goes out under the bare name Id, so the pair name and the parameter name
    /// differ by more than casing.
    /// </summary>
    public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "DeleteIllegalComputer", new (string, object)[] {
                    ("Id", eId)
                });
    }

    /// <summary>
    /// Both values keep their parameter names as pair names, eActivationKey and computerKey.
    /// </summary>
    public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "ResolveIllegalComputer", new (string, object)[] {
                    ("eActivationKey", eActivationKey),
                    ("computerKey", computerKey)
                });
    }

    /// <summary>
    /// customerInfo is placed in the pair as the IQlmCustomerInfo reference itself. Nothing here
    /// flattens it into fields, so how it becomes request data depends on CallWebService.
    /// </summary>
    public static string AddUserEx5(this QlmLicense instance, string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "AddUserEx5", new (string, object)[] {
                    ("customerInfo", customerInfo),
                    ("updateIfExists", updateIfExists),
                    ("createUserAccount", createUserAccount)
                });
    }

    /// <summary>
    /// Two email values are sent: ePreviousEmail under the name eEmail, and customerEmail under its
    /// own name. Swapping these two arguments at a call site swaps what is sent under each name,
    /// and nothing here would catch it.
    /// </summary>
    public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl, string ePreviousEmail,
        string customerName, string customerEmail,
        string customerPhone, string customerFax, string customerMobile,
        string customerCompany,
        string customerAddress1, string customerAddress2, string customerCity, string customerState,
        string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
    {
        // Eighteen pairs, one per parameter after webServiceUrl, in declaration order. Strings,
        // including affiliateID, pass as they are, and the two bools are boxed.
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateUserEx2", new (string, object)[] {
                    ("eEmail", ePreviousEmail),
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
    /// Sends the same pairs as UpdateUserEx2, followed by organizationID as an int.
    /// </summary>
    public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl, string ePreviousEmail,
        string customerName, string customerEmail,
        string customerPhone, string customerFax, string customerMobile,
        string customerCompany,
        string customerAddress1, string customerAddress2, string customerCity, string customerState,
        string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
    {
        // The trailing comma after the last tuple is allowed by C# in array initializers and adds
        // no element.
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateUserEx3", new (string, object)[] {
                    ("eEmail", ePreviousEmail),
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
                    ("organizationID", organizationID),
                });
    }

    /// <summary>
    /// Replaces the field-by-field list of UpdateUserEx2 and UpdateUserEx3 with two pairs: the
    /// eEmail value and the customerInfo object reference.
    /// </summary>
    public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "UpdateUserEx4", new (string, object)[] {
                    ("eEmail", ePreviousEmail),
                    ("customerInfo", customerInfo)
                });
    }

    /// <summary>
    /// Sends only the customer email, under eCustomerEmail, and the consent flag. The trailing
    /// comma after the last pair adds no element.
    /// </summary>
    public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
    {
        return WebServiceInvoker.CallWebService(instance, webServiceUrl, "UpdatePrivacyConsent", new (string, object)[] {
                    ("eCustomerEmail", eCustomerEmail),
                    ("consent", consent),
                });
    }
}
