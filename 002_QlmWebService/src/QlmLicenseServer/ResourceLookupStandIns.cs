// Written for part 002: stand-ins of the string-lookup classes whose code and data are missing,
// one each, in the global namespace where their callers (QlmLicenseServer, QlmRestService, Brilanor,
// QlmService2) find them. Each returns its key: StringResourceLookup.GetResourceString(n) the number n as text; the
// named resources their own names.
public static class StringResourceLookup
{
    public static string GetResourceString(int id) => id.ToString(System.Globalization.CultureInfo.InvariantCulture);
}

public static class ReadmeStrings
{
    public const string ERROR_REST_CHECK_LICENSE_NOT_FOUND = "ERROR_REST_CHECK_LICENSE_NOT_FOUND";
    public const string EVENT_RETRIEVE_FLOATING_LICENSE_LOCATION = "EVENT_RETRIEVE_FLOATING_LICENSE_LOCATION";
    public const string OPERATION_SUCCESSFUL = "OPERATION_SUCCESSFUL";
    public const string RESOURCE_ERROR_LicenseSettingsTemplateNotDeleted = "RESOURCE_ERROR_LicenseSettingsTemplateNotDeleted";
    public const string RESOURCE_ERROR_RET_LicenseSettingsTemplateNotAdded = "RESOURCE_ERROR_RET_LicenseSettingsTemplateNotAdded";
    public const string RESOURCE_ERROR_RET_LicenseSettingsTemplateNotUpdated = "RESOURCE_ERROR_RET_LicenseSettingsTemplateNotUpdated";
    public const string RESOURCE_ERROR_UsernameOrPasswordInvalid = "RESOURCE_ERROR_UsernameOrPasswordInvalid";
    public const string RESOURCE_RetString14 = "RESOURCE_RetString14";
    public const string RESOURCE_RetString24 = "RESOURCE_RetString24";
    public const string RESOURCE_RetString28 = "RESOURCE_RetString28";
    public const string RESOURCE_RetString29 = "RESOURCE_RetString29";
    public const string WEBMETHOD_ADD_LICENSE_SETTINGS_TEMPLATE = "WEBMETHOD_ADD_LICENSE_SETTINGS_TEMPLATE";
    public const string WEBMETHOD_DELETE_LICENSE_SETTINGS_TEMPLATE = "WEBMETHOD_DELETE_LICENSE_SETTINGS_TEMPLATE";
    public const string WEBMETHOD_GET_FLOATING_LICENSE_LOCATION = "WEBMETHOD_GET_FLOATING_LICENSE_LOCATION";
    public const string WEBMETHOD_LOGIN = "WEBMETHOD_LOGIN";
    public const string WEBMETHOD_LOG_TO_AUDIT_TRAIL = "WEBMETHOD_LOG_TO_AUDIT_TRAIL";
    public const string WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION = "WEBMETHOD_SERVER_USES_ADMIN_ENCRYPTION";
    public const string WEBMETHOD_UPDATE_LICENSE_SETTINGS_TEMPLATE = "WEBMETHOD_UPDATE_LICENSE_SETTINGS_TEMPLATE";
}

public static class Resource1
{
    public const string AnalyticRequestErrorMessage = "AnalyticRequestErrorMessage";
    public const string AnalyticsResultNode = "AnalyticsResultNode";
    public const string AppSourceAnalyticAddInstall = "AppSourceAnalyticAddInstall";
    public const string AppSourceAnalyticsInfo = "AppSourceAnalyticsInfo";
    public const string AppSourceCustomer = "AppSourceCustomer";
    public const string AppSourceMgmtInfo = "AppSourceMgmtInfo";
    public const string AssemblyTitleServer = "AssemblyTitleServer";
    public const string ErrorNodeTag = "ErrorNodeTag";
    public const string ExceptionNodeTag = "ExceptionNodeTag";
    public const string MatchingOrganizationFound = "MatchingOrganizationFound";
    public const string MatchingOrganizationNotFound = "MatchingOrganizationNotFound";
    public const string MsgErrMandatoryI2 = "MsgErrMandatoryI2";
    public const string MsgErrOperationIsDisabled = "MsgErrOperationIsDisabled";
    public const string ProductCypherKey = "ProductCypherKey";
    public const string ResultNodeTag = "ResultNodeTag";
    public const string ServerPropCustomServiceActive = "ServerPropCustomServiceActive";
    public const string ServerPropDefaultVendor = "ServerPropDefaultVendor";
    public const string ServerPropEnableAnalytics = "ServerPropEnableAnalytics";
    public const string ServerPropEnableGetActivationKey = "ServerPropEnableGetActivationKey";
    public const string ServerPropEnableGetLatestVersion = "ServerPropEnableGetLatestVersion";
    public const string ServerPropEnablePublicReleaseSubscription = "ServerPropEnablePublicReleaseSubscription";
    public const string ServerPropEnableRegisterAnalytic = "ServerPropEnableRegisterAnalytic";
    public const string ServerPropEnableReleaseKey = "ServerPropEnableReleaseKey";
    public const string ServerPropEnableRenewSubscription = "ServerPropEnableRenewSubscription";
    public const string ServerPropEnableUpgradeLicense = "ServerPropEnableUpgradeLicense";
    public const string ServerPropEnableUploadCustomers = "ServerPropEnableUploadCustomers";
    public const string ServerPropEnableUploadLicenses = "ServerPropEnableUploadLicenses";
}

public static class IsStrings
{
    public const string DSI_AUTHCODE_EXPIRED = "DSI_AUTHCODE_EXPIRED";
    public const string DSI_AUTHCODE_NOT_FOUND = "DSI_AUTHCODE_NOT_FOUND";
    public const string DSI_AUTHCODE_TOOMANYATTEMPTS = "DSI_AUTHCODE_TOOMANYATTEMPTS";
    public const string DSI_ERROR_ACTIVATE_BY_AUTHCODE_FAILED = "DSI_ERROR_ACTIVATE_BY_AUTHCODE_FAILED";
    public const string DSI_ERROR_AUTHCODE_FAILED = "DSI_ERROR_AUTHCODE_FAILED";
    public const string DSI_ERROR_CANNOT_FIND_KEY_FOR_EMAIL = "DSI_ERROR_CANNOT_FIND_KEY_FOR_EMAIL";
    public const string DSI_ERROR_CANNOT_GET_ACTIVATION_KEY_FOR_CODE = "DSI_ERROR_CANNOT_GET_ACTIVATION_KEY_FOR_CODE";
    public const string DSI_ERROR_EMAILING_AUTH_CODE = "DSI_ERROR_EMAILING_AUTH_CODE";
    public const string DSI_ERROR_EMPTY_AUTHCODE = "DSI_ERROR_EMPTY_AUTHCODE";
    public const string DSI_KEY_CUSTOMERDOESNOTEXIST = "DSI_KEY_CUSTOMERDOESNOTEXIST";
    public const string DSI_KEY_CUSTOMERHASNOPRODUCTS = "DSI_KEY_CUSTOMERHASNOPRODUCTS";
    public const string DSI_RESULT_AUTHCODE_SENT_EMAIL = "DSI_RESULT_AUTHCODE_SENT_EMAIL";
    public const string DSI_RESULT_AUTHCODE_SENT_PHONE = "DSI_RESULT_AUTHCODE_SENT_PHONE";
    public const string DSI_SMSNOTCONFIGURED = "DSI_SMSNOTCONFIGURED";
}

public static class stringResources
{
    public const string CS_QlmLicenseService_13 = "CS_QlmLicenseService_13";
    public const string CS_QlmLicenseService_15 = "CS_QlmLicenseService_15";
    public const string CS_QlmLicenseService_17 = "CS_QlmLicenseService_17";
    public const string CS_QlmLicenseService_481 = "CS_QlmLicenseService_481";
    public const string CS_QlmLicenseService_485 = "CS_QlmLicenseService_485";
    public const string CS_QlmLicenseService_493 = "CS_QlmLicenseService_493";
    public const string CS_QlmLicenseService_497 = "CS_QlmLicenseService_497";
}

public static class QlmStrings
{
    public const string affiliateIDStringDone = "affiliateIDStringDone";
    public const string expiryDateStringDone = "expiryDateStringDone";
    public const string maintenancePlanStringPurchaseOrder = "maintenancePlanStringPurchaseOrder";
    public const string orderStatusStringPurchaseOrder = "orderStatusStringPurchaseOrder";
    public const string passwordStringDone = "passwordStringDone";
    public const string passwordStringPurchaseOrder = "passwordStringPurchaseOrder";
    public const string passwordStringReport = "passwordStringReport";
    public const string privacyConsentStringDone = "privacyConsentStringDone";
    public const string productIdString = "productIdString";
    public const string userStringDone = "userStringDone";
    public const string userStringPurchaseOrder = "userStringPurchaseOrder";
    public const string userStringReport = "userStringReport";
    public const string writeKeyStartString = "writeKeyStartString";
    public const string zenvoTorString = "zenvoTorString";
}

public static class RESID
{
    public const string qlmlicenseservice_error_enableservice = "qlmlicenseservice_error_enableservice";
    public const string qlmlicenseservice_resultnovalidextensions = "qlmlicenseservice_resultnovalidextensions";
    public const string qlmlicenseservice_resultnovalidgroups = "qlmlicenseservice_resultnovalidgroups";
    public const string qlmlicenseservice_resultnovalidorgs = "qlmlicenseservice_resultnovalidorgs";
    public const string qlmlicenseservice_resultnovalidvendors = "qlmlicenseservice_resultnovalidvendors";
    public const string qlmlicenseservice_resultsuccess = "qlmlicenseservice_resultsuccess";
}

public static class Res
{
    public const string Res_AffiliatePropertyList = "Res_AffiliatePropertyList";
    public const string Res_BlankLicenseOwner = "Res_BlankLicenseOwner";
    public const string Res_MODULE = "Res_MODULE";
}
