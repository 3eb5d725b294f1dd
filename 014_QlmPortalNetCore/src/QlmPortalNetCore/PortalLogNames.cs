// Written for the build: the log-name, page-name and message-text holders that the portal's files name and no file
// holds. Their values are not in the repository: each name or text is its own name (as a
// resource lookup gives its key when the resource is missing), and each event id (a member the callers pass as an
// id) a distinct number in the order the callers first name it.
namespace QlmPortalNetCore
{
    public static class AAppPortalPages
    {
        public const string kQlmPortal = "kQlmPortal";
        public const string kQlmReports = "kQlmReports";
        public const string kQlmLicenses = "kQlmLicenses";
        public const string kQlmMaintenance = "kQlmMaintenance";
        public const string kQlmSnmpDevices = "kQlmSnmpDevices";
        public const string kQlmNetworkDevices = "kQlmNetworkDevices";
        public const string kQlmMobileDevices = "kQlmMobileDevices";
        public const string kQlmBusinessUnits = "kQlmBusinessUnits";
        public const string kQlmAssets = "kQlmAssets";
        public const string kQlmProducts = "kQlmProducts";
        public const string kQlmVendors = "kQlmVendors";
        public const string kQlmLicenseRequests = "kQlmLicenseRequests";
        public const string kQlmDeployments = "kQlmDeployments";
        public const string kQlmDeploymentHosts = "kQlmDeploymentHosts";
        public const string kQlmStores = "kQlmStores";
        public const string kQlmRedeploys = "kQlmRedeploys";
        public const string kQlmKeyStore = "kQlmKeyStore";
        public const string kQlmOverReps = "kQlmOverReps";
        public const string kQlmImportHistory = "kQlmImportHistory";
        public const string kQlmImportScheduler = "kQlmImportScheduler";
        public const string kQlmFreeAssociation = "kQlmFreeAssociation";
        public const string kQlmAlertManager = "kQlmAlertManager";
        public const string kQlmSubscriptions = "kQlmSubscriptions";
        public const string kQlmUsers = "kQlmUsers";
        public const string kQlmUserRoles = "kQlmUserRoles";
        public const string kQlmProfileActivityLogs = "kQlmProfileActivityLogs";
        public const string kQlmApiLog = "kQlmApiLog";
        public const string kQlmSyncLog = "kQlmSyncLog";
        public const string kQlmWebLog = "kQlmWebLog";
        public const string kQlmSettingsAdmin = "kQlmSettingsAdmin";
        public const string kQlmCompanies = "kQlmCompanies";
        public const string kQlmSearch = "kQlmSearch";
        public const string kQlmMyContracts = "kQlmMyContracts";
        public const string kQlmContracts = "kQlmContracts";
        public const string kQlmContractForm = "kQlmContractForm";
        public const string kQlmMyAssets = "kQlmMyAssets";
        public const string kQlmMyLicenses = "kQlmMyLicenses";
        public const string kQlmMyMobileDevices = "kQlmMyMobileDevices";
        public const string kQlmMyNetworkDevices = "kQlmMyNetworkDevices";
        public const string kQlmMySnmpDevices = "kQlmMySnmpDevices";
        public const string kQlmMyVendors = "kQlmMyVendors";
        public const string kQlmMyDevices = "kQlmMyDevices";
        public const string kQlmLicenseRequestForm = "kQlmLicenseRequestForm";
        public const string kQlmMyLicenseRequests = "kQlmMyLicenseRequests";
        public const string kQlmMyContractBalances = "kQlmMyContractBalances";
        public const string kQlmMyMaintenance = "kQlmMyMaintenance";
        public const string kQlmDealerDashboard = "kQlmDealerDashboard";
        public const string kQlmDealerCustomers = "kQlmDealerCustomers";
        public const string kQlmDealerLicenses = "kQlmDealerLicenses";
        public const string kQlmDealerMaintenance = "kQlmDealerMaintenance";
        public const string kQlmDealerOrders = "kQlmDealerOrders";
        public const string kQlmDealerUsers = "kQlmDealerUsers";
        public const string kQlmDealerXFactor = "kQlmDealerXFactor";
        public const string kQlmSalesPlayStats = "kQlmSalesPlayStats";
        public const string kQlmBetaSurvey = "kQlmBetaSurvey";
    }

    public static class QlmEvent
    {
        public const string QlmPortalApplicationCategory = "QlmPortalApplicationCategory";
        public const int DeleteCustomerCommandReceived = 1;
        public const string Page = "Page";
        public const string UserEmailText = "UserEmailText";
        public const int DeleteCustomer = 2;
        public const string QlmLicServerServiceSource = "QlmLicServerServiceSource";
        public const string DeleteCustomerReport = "DeleteCustomerReport";
        public const int DeleteCustomerFailed = 3;
        public const int DeleteEmailIsNotSet = 4;
        public const int DeleteCustomerException = 5;
        public const string ExceptionText = "ExceptionText";
        public const int LicCtrDeleteLicenseWithActKeyCommandReceived = 6;
        public const string UserActKeyText = "UserActKeyText";
        public const int DeleteLicense = 7;
        public const int DeleteLicenseFailed = 8;
        public const int DeleteLicenseCustomerIacAlKMissing = 9;
        public const int DeleteLicenseException = 10;
        public const int ErrorEncountered = 11;
        public const int PageMsgEncountered = 12;
    }

    public static class QlmLiterals
    {
        public const string raDemoRoleName = "raDemoRoleName";
        public const string QlmInitialize = "QlmInitialize";
        public const string raNone = "raNone";
        public const string QlmEnd = "QlmEnd";
        public const string raEmail = "Email"; // the field the edit-customer form marks and reads
    }

    public static class QlmMessageRes
    {
        public const string LogCategoryLoadProfile = "LogCategoryLoadProfile";
        public const string LogEventIdLoad = "LogEventIdLoad";
        public const string ProfileNotExit = "ProfileNotExit";
        public const string LogCategorySaveProfile = "LogCategorySaveProfile";
        public const string LogEventIdSave = "LogEventIdSave";
        public const string LogCategoryErrorHandling = "LogCategoryErrorHandling";
        public const string LogEventIdError = "LogEventIdError";
    }

    public static class PortalSection
    {
        public const string General = "General";
        public const string License = "License";
    }

    public enum GccEvents
    {
        PopUpQlmRenewSubscriptionShown = 1,
        CertificateFailed = 2,
        RenewMaintenanceFailed = 3,
        RenewMaintenance = 4,
        RenewMaintenanceStarted = 5,
        RenewMaintenanceSuccess = 6,
        ApplicationExceptionOccurred = 7,
        RenewCallToMaintenanceServerDetails = 8,
        RenewCallToMaintenanceServerStart = 9,
        RenewCallToMaintenanceServerSuccess = 10,
        RenewCallToMaintenanceServerFailed = 11,
        RenewCallToMaintenanceServerRetry = 12,
        ExceptionCheckForAvailableUpgradesToServer = 13,
        PendingPaymentsKeyCount = 14,
        PopUpQlmRenewSubscriptionClosed = 15,
    }
    public static class GccCategory
    {
        public const string UI = "UI";
    }

    public static class QlmLogger
    {
        public const string NSServer = "NSServer";
        public const int ObjSvrCustomer = 1;
    }

    public static class PortalLibLogProvider
    {
        public const string logName = "logName";
    }

    public static class LOGCATEGORIES
    {
        public const string QLM_PORTAL = "QLM_PORTAL";
    }

    public static class LOGSUBCATEGORIES
    {
        public const string DBQUERY = "DBQUERY";
    }

    public static class QlmPortalText
    {
        public const string DeleteCustomerOperation = "DeleteCustomerOperation";
        public const string LicenseWithAKText = "LicenseWithAKText";
        public const string DeleteLicenseOperation = "DeleteLicenseOperation";
        public const string ErrorDeletingLicenseWithAKText = "ErrorDeletingLicenseWithAKText";
        public const string ListErrorMessageText = "ListErrorMessageText";
        public const string ActivationKeyIsMissing = "ActivationKeyIsMissing";
        public const string ErrorMissingActivationKeyMsg = "ErrorMissingActivationKeyMsg";
        public const string ErrorMessageText = "ErrorMessageText";
        public const string SuccessMessageText = "SuccessMessageText";
    }

    public static class QlmResources
    {
        public const string Sh_Select = "Sh_Select";
        public const string Sh_Standard = "Sh_Standard";
        public const string Hm_AddActKey_btn = "Hm_AddActKey_btn";
        public const string Hm_GetProdFeat = "Hm_GetProdFeat";
        public const string Hm_GetProdFeatMsg2 = "Hm_GetProdFeatMsg2";
        public const string Hm_loadProductFeaturesSuccess = "Hm_loadProductFeaturesSuccess";
        public const string Hm_ProdNotFound = "Hm_ProdNotFound";
    }

    public static class UiResources
    {
        public const string Msg_ErrorGettingFeaturesValues = "Msg_ErrorGettingFeaturesValues";
        public const string Msg_ProductNotFound = "Msg_ProductNotFound";
        public const string Msg_FailedFindingProduct = "Msg_FailedFindingProduct";
        public const string Msg_FailedFindingSelectedProduct = "Msg_FailedFindingSelectedProduct";
        public const string Msg_MaximumLicenseKeysReached = "Msg_MaximumLicenseKeysReached";
    }

    public static class Constants
    {
        public const string sSESSION = "sSESSION";
    }

    public static class QlmAsm
    {
        public const string AsmCloud = "AsmCloud";
    }

    public static class QlmLogEvent
    {
        public const string PortalLogSrc = "PortalLogSrc";
        public const string AppLoadAppLogEventMsg = "AppLoadAppLogEventMsg";
    }
}
