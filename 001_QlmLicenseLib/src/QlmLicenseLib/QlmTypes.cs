// Types of the QlmLicenseLib API that the built files use and no part declares. Enums take the
// members their callers name; interfaces take the public members of the one class that implements
// each (named beside it).
using System;
using System.Data;
using MelleVio;
using QlmAspService;

namespace QlmLicenseLib
{
    /// <summary>
    /// Codes the licence server returns in its result XML (errorCode / resultCode), read back as
    /// numbers.
    /// </summary>
    public enum EServerErrorCode
    {
        NoError = 0,
        Success = 0,
        UnknownError = 1,
        Exception = 2,
        License_NotFound = 3,
        License_NotValid = 4,
        License_Expired = 5,
        License_Revoked = 6,
        License_Illegal = 7,
        License_ComputerKeyMismatch = 8,
        License_MissingArgument = 9,
        License_NoProduct = 10,
        License_NotActivatedOnServer = 11,
        // The server's release writes 216 for a key this computer holds no activation of.
        License_Release_NotActivated = 216,
        Qlm_License_Error = 13,
        ConnectionToServer_Error = 100,
        ConnectionToServer_Failed = 101,
        ConnectionToServer_MaxDaysOfflineExceeded = 102,
        ConnectionToServer_TimeDifferenceExceedsThreshold = 103,
        RequestBlocked_IpRestriction = 200,
        RequestBlocked_CountryRestriction = 201,
        RequestBlocked_ComputerIDRestriction = 202,
        RequestBlocked_OperationDisabled = 203,
        // The server writes 1901 when the customer it is asked to add exists already.
        Customer_Exists = 1901,
        QlmCustomerexistsAlready = 1901,
        // Other names the callers give: the success and unknown-error codes under their other spellings,
        // then the codes no copy numbers, in the order of their names.
        None = 0,
        NONE = 0,
        No_Error = 0,
        OK = 0,
        License_OK = 0,
        License_NoError = 0,
        License_Success = 0,
        License_AllOK = 0,
        EServerErrorCode_Success = 0,
        Unknown = 1,
        Error_Unknown = 1,
        ErUnknownError = 1,
        SERVER_EXCEPTION = 2,
        Expired = 5,
        ActivationKeyNotFound = 2000,
        ActivationKey_Invalid,
        ActivationServiceReleaseConfirmed,
        ActivationServiceReleaseRejected,
        BadRequest,
        Disabled,
        EServerErrorCode_InvalidLicense,
        EServerErrorCode_WebServiceError,
        EnterpriseRequestPOST_Feature_LicenseKeyNotEnabledForFeature,
        ErAddingOrganization,
        ErAddingUser,
        ErDeletingUser,
        ErProductNotFound,
        ErSynchronizingCustomer,
        GenericServerError,
        ISHOSTED_INTERNET_LICENSE,
        InternalServerError,
        InvalidRequest,
        License_ActivationKeyForWrongProduct,
        License_ActivationKeyForWrongVersion,
        License_ActivationOnSameDevice_InProgress,
        License_Deactivate_InvalidSerialNumber,
        License_ExceededMaxActivationsPerSystem,
        License_ExceededMaxReleases,
        License_ExceededNumberOfTrialLicensesPerClient,
        License_Exists_Already,
        License_InvalidActivation,
        License_Locked,
        License_NoMoreActivations,
        License_NotProvided,
        License_ProductNotFound,
        License_Release_ActivatedOnAnotherSystem,
        License_SOAPException,
        License_ServerProxyNotEnabled,
        License_WrongDeactivationVerificationCode,
        Login_AlreadyLoggedIn_Error,
        Login_Error,
        MFATwilioFailedToSendMessage,
        MFATwilioServerPropertiesMissing,
        MethodNotEnabled,
        NotAuthorized,
        ProductProperties_Error,
        QlmLsAddOrganization,
        QlmLsUpdateOrganization,
        QlmSecurityFilterRequired,
        RequestBlocked_AuthenticationError,
        RequestBlocked_EmptyData,
        RequestBlocked_FailedToDecrypt,
        RequestBlocked_InvalidFormat,
        RequestBlocked_TimeDifferenceWithServer,
        Request_ParameterMissing,
        ServerErrorCodeNoActivationKey,
        Server_NotAvaliable,
        Sms_Error_NotConfigured,
        Sms_Error_Sending,
        Timeout,
        Unexpected,
        Unexpected_Error,
        UnknownEnterpriseServerError,
        UnknownLicenseKey,
        UnknownLicenseServerError,
        UnknownServerError,
        UpdateFailed,
    }

    /// <summary>
    /// Status flags of a validated licence (the bits of GetStatus, as in MelleVio.ELicenseStatus:
    /// 0x40 expired, 0x100 not for this machine...).
    /// </summary>
    [Flags]
    public enum EStatus
    {
        ELicenseRegistered = 0x2,
        // The four Status* that ValidateLicenseOnServer refuses a key by: bits 8, 16, 128, 256, as each numbered copy.
        StatusInvalidTrialLicense = 0x80,
        EInvalid = 0x8,
        StatusInvalidProduct = 0x10,
        EWrongKeyType = 0x20,
        ELicenseExpired = 0x40,
        StatusLicenseExpired = 0x100,
        StatusSubscriptionExpired = 0x8,
        ETimerTampered = 0x80,
        EMachineNotRegistered = 0x100,
        EMachineRegistered = 0x200,
        EMachineExpired = 0x400,
        ELicenseBlackListed = 0x800,
        EError = 0x1000,
        ELicenseDisabled = 0x2000,
        ELicenseNotFound = 0x4000,
        ELicenseKeyNotFound = 0x8000,
        ELicensePerSeat = 0x10000,
        ELicenseNotActivated = 0x20000,
        ELicenseFloating = 0x40000,
        ELicenseExpiredButActivated = 0x80000,
    }

    public enum ELicenseBinding
    {
        None,
        UserDefined,
        ComputerName,
        MacAddress,
        VolumeSerialNumber,
        SystemManagementBiosUuid,
        MotherBoardSerialNumber,
        QlmUniqueSystemIdentifier1,
        QlmUniqueSystemIdentifier2,
        MachineCode,
        LoggedInUser,
        ActiveDirectoryAppDomain,
        ActiveDirectoryComputerDomain,
        DockerContainer,
        USBKey,
        PerFeature,
        License
    }

    public enum ELicenseEngineLibrary
    {
        DotNet,
        Native,
        Both
    }

    // Flags: the stores test each bit ((options & EStoreKeysPerUser) == EStoreKeysPerUser).
    [Flags]
    public enum EStoreKeysOptions
    {
        EStoreKeysPerUser = 1,
        EStoreKeysPerMachine = 2,
        EStoreKeysPerUserAndMachine = EStoreKeysPerUser | EStoreKeysPerMachine
    }

    public enum EStateTypes
    {
        EStateDebug,
        EStateInfo,
        EStateWarning,
        EStateError
    }

    public enum EWebAuthentication
    {
        EForms,
        EWindows,
        EAnonymous
    }

    public enum EAuthProvider
    {
        None,
        Google,
        Microsoft,
        Qlm,
        Facebook,
        QlmBasicAuthentication
    }

    public enum ERepairOptions
    {
        NoRepair,
        Repair
    }

    public enum EOfflinePeriodExceededAction
    {
        DoNothing,
        ExitApp,
        ExitApplication = ExitApp,
        ThrowException,
        FireEvent
    }

    public enum ExtendedLicenseInformation
    {
        Basic = 0,
        All_ActivationLog = 1,
        All_HistoryLicenseKeys = 2,
        eDeactivations = 4,
        All = -1
    }

    /// <summary>Implemented by LicenseInfo (005).</summary>
    public interface ILicenseInfo
    {
        void Initialize(DataRow dr);
        void InitializeFromActivationLog(DataRow dr);
        void LoadLicenseXml(string licenseXml, string computerID);
        string SerializeToXml();
        string GetValue(DataRow dr, string property, string defaultValue);
        DateTime GetDateValue(DataRow dr, string property);
        int GetIntValue(DataRow dr, string property);
        int GetIntValue(DataRow dr, string property, int defaultValue);
        bool GetBoolValue(DataRow dr, string property, bool defaultValue);
        string WarningMessage { get; set; }
        string ErrorMessage { get; set; }
        string InfoMessage { get; set; }
        string ActivationKey { get; set; }
        string ComputerKey { get; set; }
        string RegisteredComputerName { get; set; }
        string RegisteredComputerKey { get; set; }
        string RegisteredComputerID { get; set; }
        string ComputerID { get; set; }
        string FullName { get; set; }
        string Company { get; set; }
        string Country { get; set; }
        string AffiliateID { get; set; }
        string Email { get; set; }
        string LatestVersion { get; set; }
        string EligibleVersion { get; set; }
        string LatestVersionUrl { get; set; }
        string LatestVersionNotes { get; set; }
        DateTime ServerDate { get; set; }
        ReturnStatus Status { get; set; }
        int LicenseStatus { get; set; }
        int Duration { get; set; }
        DateTime ExpiryDate { get; set; }
        DateTime ReleaseDate { get; set; }
        string VendorID { get; set; }
        bool UsesAdminEncryption { get; set; }
        string FloatingLicenseLocation { get; set; }
        DateTime ActivationDate { get; set; }
        int LicenseID { get; set; }
        DateTime MaintenanceRenewalDate { get; set; }
        string Features { get; set; }
        string OrderID { get; set; }
        string ReceiptID { get; set; }
        string SubscriptionID { get; set; }
        ELicenseModel LicenseModel { get; set; }
        int ProductID { get; set; }
        int MajorVersion { get; set; }
        int MinorVersion { get; set; }
        int NumLicenses { get; set; }
        int FloatingSeats { get; set; }
        EServerErrorCode ServerErrorCode { get; set; }
        EServerErrorCode ServerResultCode { get; set; }
        string AuthorizationCode { get; set; }
        ELicenseEvent LicenseEvent { get; set; }
        string UserData { get; set; }
        EComputerType ComputerType { get; set; }
        string NewFeatures { get; set; }
        DateTime NewExpiryDate { get; set; }
        int NewFloatingSeats { get; set; }
        string ComputerName { get; set; }
        EOrderStatus OrderStatus { get; set; }
        string Comment { get; set; }
        String LegacyKey { get; set; }
        bool GenericLicense { get; set; }
        int AvailableLicenses { get; set; }
        bool RevokedLicense { get; set; }
        DateTime OrderDate { get; set; }
        int ActivationCount { get; set; }
        string ProductProperties { get; set; }
        string BundleID { get; set; }
        string ProductName { get; set; }
        int MaxReleaseCount { get; set; }
        int MaxReleasePeriodInDays { get; set; }
        int OrganizationID { get; set; }
        string OrganizationName { get; set; }
        string UserAccountPwd { get; set; }
        int UserID { get; set; }
        int NonInstalledOrdersCount { get; set; }
        String ClientVersion { get; set; }
        DateTime OfflineExpiryDate { get; set; }
        string IP_Address { get; set; }
        DateTime LastAccessedDate { get; set; }
        int RemainingDeactivations { get; set; }
        bool EnableMaintenancePlan { get; set; }
        string EmailDistributionList { get; set; }
        string ServerDateString { get; set; }
        string ExpiryDateString { get; set; }
        string ReleaseDateString { get; set; }
        string ActivationDateString { get; set; }
        string MaintenanceRenewalDateString { get; set; }
        int ServerErrorCodeValue { get; set; }
        int ServerResultCodeValue { get; set; }
        string NewExpiryDateString { get; set; }
        string OrderDateString { get; set; }
        string OfflineExpiryDateString { get; set; }
        string LastAccessedDateString { get; set; }
        String ServerVersion { get; set; }
        string Keys { get; set; }
        string PcKey { get; set; }
        String ActivationEmail { get; set; }
        String ActivationFullName { get; set; }
    }

    /// <summary>Implemented by QlmCustomerInfo (006).</summary>
    public interface IQlmCustomerInfo
    {
        string FullName { get; set; }
        bool ParseResults(String results, ref String message);
        string Email { get; set; }
        string Phone { get; set; }
        string Fax { get; set; }
        string Mobile { get; set; }
        string Company { get; set; }
        string Address1 { get; set; }
        string Address2 { get; set; }
        string State { get; set; }
        string Country { get; set; }
        string IpAddress { get; set; }
        string Zip { get; set; }
        string City { get; set; }
        string Notes { get; set; }
        string CreatedByAffiliate { get; set; }
        string CustomerID { get; set; }
        bool IncludeInMailList { get; set; }
        bool PrivacyConsent { get; set; }
        DateTime PrivacyConsentLastUpdate { get; set; }
        ECustomerEvent CustomerEvent { get; set; }
        IQlmOrganizationInfo OrganizationInfo { get; set; }
        int OrganizationID { get; set; }
        DateTime CreationDate { get; set; }
        DateTime ModifiedDate { get; set; }
        string LoginName { get; set; }
        string TransientData { get; set; }
        string UserData1 { get; set; }
        string ExternalID { get; set; }
        string EmailDistributionList { get; set; }
    }

    /// <summary>Implemented by DashboardInfo (009).</summary>
    public interface IDashboardInfo
    {
        int TotalOrders { get; set; }
        int TotalCustomers { get; set; }
        int TodaysOrders { get; set; }
        int YesterdaysOrders { get; set; }
        int RecentOrders { get; set; }
        int UpcomingRenewals { get; set; }
        int NonActivatedOrders { get; set; }
        int RecentActivations { get; set; }
        int RecentDeactivations { get; set; }
        bool ParseResults(string results, ref string message);
    }

    /// <summary>Implemented by DashboardLicenseInfo (006).</summary>
    public interface IDashboardLicenseInfo
    {
        int TotalLicenses { get; set; }
        int UsedLicenses { get; set; }
        string FraudDetectionMessage { get; set; }
        string LatestVersion { get; set; }
        bool ValidLicense { get; set; }
        EServerErrorCode ServerErrorCode { get; set; }
        string RegisteredComputers { get; set; }
        System.Collections.Generic.List<QlmNewsArticle> News { get; set; }
        bool InternetConnection { get; set; }
        bool ParseLicenseInfo(string results, ref string errorMessage);
    }

    /// <summary>Implemented by OfflinePeriodExceeded_EventArgs (006).</summary>
    public interface IOfflinePeriodExceeded_EventArgs
    {
        string ErrorMessage { get; set; }
        int OfflinePeriod { get; set; }
        EServerErrorCode ErrorCode { get; set; }
    }

    /// <summary>Implemented by QlmArguments (006).</summary>
    public interface IQlmArguments
    {
        List<QlmArgument> ArgumentList { get; set; }
        string SerializeArguments();
        void DeserializeQueryString(string urlArgs);
        string ToQueryString();
    }

    /// <summary>Implemented by QlmArgument (006).</summary>
    public interface IQlmArgument
    {
        string Name { get; set; }
        string Type { get; set; }
        string Value { get; set; }
    }

    /// <summary>Implemented by QlmHardware (006).</summary>
    public interface IQlmHardware
    {
        string GetMACAddresses(bool stripSeparator);
        string GetMotherBoardSerialNumberEx(out string errorMessage);
        string GetSystemEnclosureSerialNumberEx(out string errorMessage);
        string GetBIOSSerialNumberEx(out string errorMessage);
        string GetComputerSystemSerialNumberEx(out string errorMessage);
        string GetUSBSerialNumber(string path);
        string GetUniqueSystemIdentifierEx2(out string decisionLog);
        string GetUniqueSystemIdentifierEx3(ECombinedLicenseBinding combinedLicenseBinding, out string decisionLog);
        string GetGeographicLocation(string serviceUrl, string ipAddress, string apiKey, out string json);
    }

    /// <summary>Hardware parts combined into one system identifier (QlmHardware.GetUniqueSystemIdentifierEx3).</summary>
    [Flags]
    public enum ECombinedLicenseBinding
    {
        MotherboardBiosUuid = 0x1,
        MotherboardBoardSerialNumber = 0x2,
        MotherboardChassisSerialNumber = 0x4,
        MotherboardCpuManufacturer = 0x8,
        MotherboardProcessorID = 0x10,
        ProcessorID = 0x20,
        ProcessorManufacturer = 0x40,
        ProcessorName = 0x80,
        All = 0x3FF,
    }

    public enum EProductPropertyEnforce
    {
        None,
        Equal,
        Ignore,
    }

    public enum EProductPropertyOperation
    {
        None,
        Default = None,
        Increment,
        Decrement,
    }

    /// <summary>Where the licence keys are stored.</summary>
    public enum EStoreKeysTo
    {
        ERegistry,
        EFile,
        EFileCommonData,
        EWinIsolatedStorage,
    }

    /// <summary>Implemented by QlmLicense.</summary>
    public interface IQlmLicense
    {
        string CommunicationEncryptionKey { get; }
        // Called through the interface by the floating licence (QlmFloatingLicenseMgr, QlmFloatingLicenseHelper).
        int MajorVersion { get; }
        int MinorVersion { get; }
        ELicenseBinding LicenseBinding { get; set; }
        bool ValidateOnServer { get; set; }
        void LoadSettings(string settingsXmlFile);
        ELicenseStatus GetStatus();
        void ReactivateLicense(string webServiceUrl, string activationKey, string computerID, out string response);
        bool ParseResults(string results, ref ILicenseInfo licenseInfo, ref string message);
        bool ValidateLicenseOnServerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, ref ILicenseInfo li, out EServerErrorCode errorCode, out string returnMsg);
    }

    /// <summary>Status bits of the .NET licence manager beyond MelleVio.ELicenseStatus.</summary>
    [Flags]
    public enum ENetLicenseStatus
    {
        DoNotNotifyServerOfLicenseStatusChange = 0x4000,
    }

    /// <summary>Implemented by QlmAnalytics (006).</summary>
    public interface IQlmAnalytics
    {
    }

    /// <summary>Implemented by QlmAspService.AnalyticsInfo (006).</summary>
    /// <summary>Implemented by AnalyticsInfo (004).</summary>
    public interface IAnalyticsInfo
    {
        string WarningMessage { get; set; }
        string ErrorMessage { get; set; }
        string InfoMessage { get; set; }
        string InstallID { get; set; }
        string ActivationKey { get; set; }
        string ComputerKey { get; set; }
        DateTime ExpiryDate { get; set; }
        DateTime InstallDate { get; set; }
        DateTime UninstallDate { get; set; }
        DateTime LastAccessedDate { get; set; }
        string SwVersion { get; set; }
        string OsVersion { get; set; }
        string ComputerName { get; set; }
        string ComputerID { get; set; }
        bool Trial { get; set; }
        string ProductName { get; set; }
        int MajorVersion { get; set; }
        int MinorVersion { get; set; }
        string CustomData1 { get; set; }
        string CustomData2 { get; set; }
        string CustomData3 { get; set; }
        int IdleDays { get; set; }
        int DaysInstalled { get; set; }
        int DaysUsed { get; set; }
    }
    /// <summary>Implemented by QlmNewsArticle (006).</summary>
    public interface INewsArticle
    {
        string Title { get; set; }
        string Body { get; set; }
        DateTime PublishedDate { get; set; }
        DateTime ExpiryDate { get; set; }
        int ViewOrder { get; set; }
        string ImageUrl { get; set; }
        string Url { get; set; }
    }
    /// <summary>Outcome of checking a licence against the server's record (LicenseInfo.LicenseStatus: the licence
    /// file's status, ELicenseStatus flags): OK and Expired are its permanent and demo bits (a demo's expiry date is
    /// checked); the blocking ones are flags off them.</summary>
    public enum LicenseStatus
    {
        NotSet = -1,
        OK = 2,
        Expired = 4,
        ComputerIDMismatch = 0x100,
        ComputerIDBlacklisted = 0x1000000,
        KeyBlacklisted = 0x2000000,
        MaintenanceBlacklisted = 0x4000000,
        RevokedByDistributor = 0x800,
    }
}
