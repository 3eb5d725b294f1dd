namespace QlmLicenseLib;


public static class QlmLicenseWebServiceExtensions
{
    public static string ReleaseKeyEx4(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerID, string computerKey, bool logRelease, bool useActivationCount, bool adminMode)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "ReleaseKeyEx4", new (string name, object value)[] { ("fieldName", fieldName), ("eFieldValue", eFieldValue), ("computerID", computerID), ("computerKey", computerKey), ("logRelease", logRelease), ("useActivationCount", useActivationCount), ("adminMode", adminMode) });
            return result;
    }
    public static string DeleteLicense(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, bool historyTable)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "DeleteLicense", new (string name, object value)[] { ("fieldName", fieldName), ("eFieldValue", eFieldValue), ("historyTable", historyTable) });
            return result;
    }
    public static string DeleteMultipleActivationsKeyLicenseEx(this QlmLicense instance, string webServiceUrl, string fieldName, string eFieldValue, string computerId, string computerKey, bool historyTable)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "DeleteMultipleActivationsKeyLicenseEx", new (string name, object value)[] { ("fieldName", fieldName), ("eFieldValue", eFieldValue), ("computerId", computerId), ("computerKey", computerKey), ("historyTable", historyTable) });
            return result;
    }
    public static string DeleteLicenseFromHistoryTable(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTable", new (string name, object value)[] { ("eActivationKey", eActivationKey), ("computerID", computerID) });
            return result;
    }
    public static string DeleteLicenseFromHistoryTableEx(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerID, int licenseID)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "DeleteLicenseFromHistoryTableEx", new (string name, object value)[] { ("eActivationKey", eActivationKey), ("computerID", computerID), ("licenseID", licenseID) });
            return result;
    }
    public static string GetLicenseFile(this QlmLicense instance, string webServiceUrl, string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "GetLicenseFile", new (string name, object value)[] { ("activationKey", activationKey), ("computerKey", computerKey), ("computerID", computerID), ("productID", productID), ("majorVersion", majorVersion), ("minorVersion", minorVersion), ("oaep", oaep), ("sign", sign) });
            return result;
    }
    public static string DeleteIllegalComputer(this QlmLicense instance, string webServiceUrl, string eId)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "DeleteIllegalComputer", new (string name, object value)[] { ("eId", eId) });
            return result;
    }
    public static string ResolveIllegalComputer(this QlmLicense instance, string webServiceUrl, string eActivationKey, string computerKey)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "ResolveIllegalComputer", new (string name, object value)[] { ("eActivationKey", eActivationKey), ("computerKey", computerKey) });
            return result;
    }
    public static string AddUserEx5(this QlmLicense instance, string webServiceUrl, IQlmCustomerInfo customerInfo, bool updateIfExists, bool createUserAccount)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "AddUserEx5", new (string name, object value)[] { ("customerInfo", customerInfo), ("updateIfExists", updateIfExists), ("createUserAccount", createUserAccount) });
            return result;
    }
    public static string UpdateUserEx2(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "UpdateUserEx2", new (string name, object value)[] { ("ePreviousEmail", ePreviousEmail), ("customerName", customerName), ("customerEmail", customerEmail), ("customerPhone", customerPhone), ("customerFax", customerFax), ("customerMobile", customerMobile), ("customerCompany", customerCompany), ("customerAddress1", customerAddress1), ("customerAddress2", customerAddress2), ("customerCity", customerCity), ("customerState", customerState), ("customerZip", customerZip), ("customerCountry", customerCountry), ("customerIP", customerIP), ("customerNotes", customerNotes), ("includeInMailList", includeInMailList), ("affiliateID", affiliateID), ("privacyConsent", privacyConsent) });
            return result;
    }
    public static string UpdateUserEx3(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, string customerName, string customerEmail, string customerPhone, string customerFax, string customerMobile, string customerCompany, string customerAddress1, string customerAddress2, string customerCity, string customerState, string customerZip, string customerCountry, string customerIP, string customerNotes, bool includeInMailList, string affiliateID, bool privacyConsent, int organizationID)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "UpdateUserEx3", new (string name, object value)[] { ("ePreviousEmail", ePreviousEmail), ("customerName", customerName), ("customerEmail", customerEmail), ("customerPhone", customerPhone), ("customerFax", customerFax), ("customerMobile", customerMobile), ("customerCompany", customerCompany), ("customerAddress1", customerAddress1), ("customerAddress2", customerAddress2), ("customerCity", customerCity), ("customerState", customerState), ("customerZip", customerZip), ("customerCountry", customerCountry), ("customerIP", customerIP), ("customerNotes", customerNotes), ("includeInMailList", includeInMailList), ("affiliateID", affiliateID), ("privacyConsent", privacyConsent), ("organizationID", organizationID) });
            return result;
    }
    public static string UpdateUserEx4(this QlmLicense instance, string webServiceUrl, string ePreviousEmail, IQlmCustomerInfo customerInfo)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "UpdateUserEx4", new (string name, object value)[] { ("ePreviousEmail", ePreviousEmail), ("customerInfo", customerInfo) });
            return result;
    }
    public static string UpdatePrivacyConsent(this QlmLicense instance, string webServiceUrl, string eCustomerEmail, bool consent)
    {
        string result = ServiceInvoker2.HandleWebService(instance, webServiceUrl, "UpdatePrivacyConsent", new (string name, object value)[] { ("eCustomerEmail", eCustomerEmail), ("consent", consent) });
            return result;
    }
}
