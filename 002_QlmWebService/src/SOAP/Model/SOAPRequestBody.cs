#pragma warning disable CS1591

namespace SOAP.Model {
    using System.Xml.Serialization;
    using QlmWebService.Model.SOAP;
    
    
    /// <summary>
    /// Sets the XML namespace of the type. Under XmlSerializer's defaults, the child elements
    /// written for the properties below are qualified with this same namespace. An incoming element
    /// in another namespace, or in none, therefore binds to no property even when its local name
    /// matches. The class declares no constructor, so the compiler supplies the public
    /// parameterless one that XmlSerializer needs to create an instance before filling its
    /// properties. Adding a constructor with parameters without also keeping a parameterless one
    /// would stop this type from being deserialized.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
    public class SOAPRequestBody {
        
        /// <summary>
        /// XmlSerializer skips static members, and consts are static, so this value never appears
        /// in a serialized body. Because it is a public const, its value is compiled into any
        /// assembly that reads it. A change here takes effect there only after those assemblies are
        /// rebuilt.
        /// </summary>
        public const string DefaultNamespacePrefix = "";
        
        /// <summary>
        /// Holds the same namespace string that the attribute on the class spells out as a literal.
        /// The attribute does not refer to this constant, so the two must be edited together.
        /// Otherwise, anything that builds or matches body elements with this constant would use a
        /// different namespace from the one the serializer writes and expects.
        /// </summary>
        public const string DefaultNamespace = "http://www.licensing-vendor.example/qlmweb";
        
        /// <summary>
        /// Every backing field starts out null, and no member of the class assigns one except its
        /// own property setter. A newly created body therefore carries no request until a caller or
        /// the serializer sets one. XmlSerializer ignores these private fields and reads and writes
        /// only through the public properties further down.
        /// </summary>
        private PingRequest pingField;
        
        private ValidateDbConnectionRequest validateDbConnectionField;
        
        private TestUrlRequest testUrlField;
        
        private UpgradeDatabaseExRequest upgradeDatabaseExField;
        
        private IssueActivationKeyEx5Request issueActivationKeyEx5Field;
        
        private ActivateExtensionLicenseRequest activateExtensionLicenseField;
        
        private ActivateKeyByAuthorizationCodeRequest activateKeyByAuthorizationCodeField;
        
        private ActivateKeyByAuthorizationCodeExRequest activateKeyByAuthorizationCodeExField;
        
        private ActivateKeyByAuthorizationCodeEx2Request activateKeyByAuthorizationCodeEx2Field;
        
        private ActivateKeyByBasicAuthenticationRequest activateKeyByBasicAuthenticationField;
        
        private ActivateKeyByEmailRequest activateKeyByEmailField;
        
        /// <summary>
        /// The doubled ending comes from the naming pattern the fields here follow: the camel-cased
        /// property name with Field appended. The property this field backs is ActivateKeyByField.
        /// </summary>
        private ActivateKeyByFieldRequest activateKeyByFieldField;
        
        private ActivateKeyExRequest activateKeyExField;

        private ActivateKeyForUserRequest activateKeyForUserField;

        private ActivateKeyForUserExRequest activateKeyForUserExField;

        private ActivateKeyForUserEx2Request activateKeyForUserEx2Field;

        private ActivateKeyForUserEx3Request activateKeyForUserEx3Field;
        
        private ActivateKeyForUserEx4Request activateKeyForUserEx4Field;
        
        private AddInstallRequest addInstallField;
        
        private AddLicenseSettingsTemplateRequest addLicenseSettingsTemplateField;
        
        private AddOrganizationRequest addOrganizationField;
        
        private AddUserRequest addUserField;
        
        private AddUserExRequest addUserExField;
        
        private AddUserEx2Request addUserEx2Field;
        
        private AddUserEx3Request addUserEx3Field;
        
        private AddUserEx4Request addUserEx4Field;

        private AddUserEx5Request addUserEx5Field;

        private AnalyticsAddInstallRequest analyticsAddInstallField;
        
        private AnalyticsAddInstallExRequest analyticsAddInstallExField;
        
        private AnalyticsAddInstallHttpRequest analyticsAddInstallHttpField;
        
        private AnalyticsDeleteInstallRequest analyticsDeleteInstallField;
        
        private AnalyticsDeleteInstallsRequest analyticsDeleteInstallsField;
        
        private AnalyticsGetAllInstallsRequest analyticsGetAllInstallsField;
        
        private AnalyticsGetInstallsByDayRequest analyticsGetInstallsByDayField;
        
        private AnalyticsGetUsersPerDayRequest analyticsGetUsersPerDayField;
        
        private AnalyticsRemoveInstallRequest analyticsRemoveInstallField;
        
        private AnalyticsRemoveInstallHttpRequest analyticsRemoveInstallHttpField;
        
        private AnalyticsUpdateInstallRequest analyticsUpdateInstallField;
        
        private AnalyticsUpdateInstallExRequest analyticsUpdateInstallExField;
        
        private AnalyticsUpdateInstallHttpRequest analyticsUpdateInstallHttpField;
        
        private AnalyticsUpdateLastAccessedDateRequest analyticsUpdateLastAccessedDateField;
        
        private AnalyticsUpdateLastAccessedDateHttpRequest analyticsUpdateLastAccessedDateHttpField;
        
        private ArchiveLicensesRequest archiveLicensesField;
        
        private CancelMaintenancePlanRequest cancelMaintenancePlanField;
        
        private CancelMaintenancePlanByFilterRequest cancelMaintenancePlanByFilterField;

        private CheckOutForOfflineUsageRequest checkOutForOfflineUsageField;

        private CreateActivationKeyRequest createActivationKeyField;

        private CreateActivationKeyWithExpiryDateRequest createActivationKeyWithExpiryDateField;

        private CreateActivationKeyWithExpiryDateEx2Request createActivationKeyWithExpiryDateEx2Field;

        private CreateActivationKeyWithExpiryDateEx3Request createActivationKeyWithExpiryDateEx3Field;
        
        private CreateActivationKeyWithExpiryDateEx4Request createActivationKeyWithExpiryDateEx4Field;
        
        private CreateComputerBoundTrialKeyRequest createComputerBoundTrialKeyField;
        
        private CreateComputerBoundTrialKeyExRequest createComputerBoundTrialKeyExField;
        
        private CreateOrderRequest createOrderField;
        
        private CreateUserAccountRequest createUserAccountField;
        
        private GetOrganizationRequest getOrganizationField;
        
        private GetCustomerInfoRequest getCustomerInfoField;
        
        private GetCustomerInfoFromActivationKeyRequest getCustomerInfoFromActivationKeyField;
        
        private EnableGenericRequest enableGenericField;
        
        private EnableMaintenancePlanRequest enableMaintenancePlanField;
        
        private GetDataSetRequest getDataSetField;
        
        private GetDataSetExRequest getDataSetExField;
        
        private GetDataSetEx2Request getDataSetEx2Field;
        
        private GetDataSetSchemaRequest getDataSetSchemaField;
        
        private GetFloatingLicenseLocationRequest getFloatingLicenseLocationField;
        
        private GetGenericEmailProvidersRequest getGenericEmailProvidersField;
        
        private GetIllegalComputersSchemaRequest getIllegalComputersSchemaField;
        
        private GetLatestEligibleVersionRequest getLatestEligibleVersionField;
        
        private GetLatestVersionRequest getLatestVersionField;
        
        private GetLatestVersionHttpRequest getLatestVersionHttpField;
        
        private GetLicenseFileRequest getLicenseFileField;
        
        private GetLicenseFileHttpRequest getLicenseFileHttpField;
        
        private GetLicenseHistoryInfoSchemaRequest getLicenseHistoryInfoSchemaField;
        
        private GetLicenseInfoRequest getLicenseInfoField;
        
        private GetLicenseInfoSchemaRequest getLicenseInfoSchemaField;
        
        private GetLicenseKeyInformationRequest getLicenseKeyInformationField;
        
        private GetLicenseKeyInformationExRequest getLicenseKeyInformationExField;
        
        private GetMaintenancePlanRenewalDateByComputerKeyRequest getMaintenancePlanRenewalDateByComputerKeyField;
        
        private GetMaintenancePlanRenewalDateRequest getMaintenancePlanRenewalDateField;
        
        private GetNonInstalledOrdersCountRequest getNonInstalledOrdersCountField;
        
        private GetNonInstalledOrdersCountExRequest getNonInstalledOrdersCountExField;
        
        private GetNumberOfPortalCALsRequest getNumberOfPortalCALsField;
        
        private GetOrderRequest getOrderField;
        
        private GetOrderStatusRequest getOrderStatusField;
        
        private GetOrganizationsRequest getOrganizationsField;
        
        private GetProductByVendorProductIDRequest getProductByVendorProductIDField;
        
        private GetProductFeaturesRequest getProductFeaturesField;
        
        private GetProductInfoRequest getProductInfoField;
        
        private GetProductPropertiesRequest getProductPropertiesField;
        
        private GetRemainingActivationsRequest getRemainingActivationsField;
        
        private GetServerInfoRequest getServerInfoField;
        
        private GetServerInfoExRequest getServerInfoExField;
        
        private GetServerInfoEx2Request getServerInfoEx2Field;
        
        private GetServerInfoEx3Request getServerInfoEx3Field;
        
        private GetServerInfoEx4Request getServerInfoEx4Field;
        
        private GetServerInfoEx5Request getServerInfoEx5Field;
        
        private GetServerPropertyRequest getServerPropertyField;
        
        private GetServerPropertyExRequest getServerPropertyExField;
        
        private GetSubscriptionExpiryDateRequest getSubscriptionExpiryDateField;
        
        private GetTableDataForBackupRequest getTableDataForBackupField;
        
        private GetUserDataRequest getUserDataField;
        
        private GetUserDataFromActivationLogRequest getUserDataFromActivationLogField;
        
        private GetVendorIDRequest getVendorIDField;
        
        private IsIllegalComputerRequest isIllegalComputerField;
        
        private IsIllegalComputerExRequest isIllegalComputerExField;
        
        private IsIllegalComputerEx2Request isIllegalComputerEx2Field;
        
        private IsIllegalComputerEx3Request isIllegalComputerEx3Field;
        
        private IsLicenseKeyActivatedRequest isLicenseKeyActivatedField;
        
        private IsLicenseKeyValidRequest isLicenseKeyValidField;
        
        private IsOperationEnabledRequest isOperationEnabledField;
        
        private IssueActivationKeyRequest issueActivationKeyField;
        
        private IssueActivationKeyExRequest issueActivationKeyExField;
        
        private IssueActivationKeyEx2Request issueActivationKeyEx2Field;
        
        private IssueActivationKeyEx3Request issueActivationKeyEx3Field;
        
        private IssueActivationKeyEx4Request issueActivationKeyEx4Field;
        
        private LogInRequest logInField;
        
        private LogToAuditTrailRequest logToAuditTrailField;
        
        private ReactivateLicenseRequest reactivateLicenseField;
        
        private ReactivateLicenseExRequest reactivateLicenseExField;
        
        private ReactivateLicenseEx2Request reactivateLicenseEx2Field;
        
        private ReleaseKeyRequest releaseKeyField;
        
        private ReleaseKeyExRequest releaseKeyExField;
        
        private ReleaseKeyEx2Request releaseKeyEx2Field;
        
        private ReleaseKeyEx3Request releaseKeyEx3Field;
        
        private ReleaseKeyEx4Request releaseKeyEx4Field;
        
        private RemoveInstallRequest removeInstallField;
        
        private RenewMaintenancePlanRequest renewMaintenancePlanField;
        
        private RenewMaintenancePlanExRequest renewMaintenancePlanExField;
        
        private RenewSubscriptionRequest renewSubscriptionField;
        
        private RenewSubscriptionExRequest renewSubscriptionExField;
        
        private RenewSubscriptionEx2Request renewSubscriptionEx2Field;
        
        private RequestAuthorizationCodeForActivationRequest requestAuthorizationCodeForActivationField;
        
        private RequestAuthorizationCodeForActivationExRequest requestAuthorizationCodeForActivationExField;
        
        private ResolveIllegalComputerRequest resolveIllegalComputerField;
        
        private SetFloatingLicenseLocationRequest setFloatingLicenseLocationField;
        
        private SetMaintenancePlanRenewalDateRequest setMaintenancePlanRenewalDateField;
        
        private SetProductPropertiesRequest setProductPropertiesField;
        
        private SetServerPropertiesRequest setServerPropertiesField;
        
        private SetServerPropertyRequest setServerPropertyField;
        
        private SetUserDataRequest setUserDataField;
        
        private SetUserDataInActivationLogRequest setUserDataInActivationLogField;
        
        private SubscribeToMailListRequest subscribeToMailListField;
        
        private UpdateLicenseInfoRequest updateLicenseInfoField;
        
        private UpdateLicenseInfoExRequest updateLicenseInfoExField;
        
        private UpdateLicenseSettingsTemplateRequest updateLicenseSettingsTemplateField;
        
        private UpdateLoggingLevelRequest updateLoggingLevelField;
        
        private UpdateOrderStatusRequest updateOrderStatusField;
        
        private UpdateOrganizationRequest updateOrganizationField;
        
        private UpdateOrganizationContactsRequest updateOrganizationContactsField;
        
        private UpdatePrivacyConsentRequest updatePrivacyConsentField;
        
        private UpdateUserRequest updateUserField;
        
        private UpdateUserAccountRequest updateUserAccountField;
        
        private UpdateUserExRequest updateUserExField;
        
        private UpdateUserEx2Request updateUserEx2Field;
        
        private UpdateUserEx3Request updateUserEx3Field;
        
        private UpdateUserEx4Request updateUserEx4Field;
        
        private UpdateUserInformationRequest updateUserInformationField;
        
        private UpgradeDatabaseRequest upgradeDatabaseField;
        
        private UpgradeLicenseRequest upgradeLicenseField;
        
        private UpgradeLicenseExRequest upgradeLicenseExField;
        
        private UpgradeProductPropertiesRequest upgradeProductPropertiesField;
        
        private UploadAffiliatesRequest uploadAffiliatesField;
        
        private UploadComputerPropertiesRequest uploadComputerPropertiesField;
        
        private UploadECommerceProvidersRequest uploadECommerceProvidersField;
        
        private UploadEmailTemplatesRequest uploadEmailTemplatesField;
        
        private UploadOrganizationsRequest uploadOrganizationsField;
        
        private UploadProductsRequest uploadProductsField;
        
        private UploadProductsExRequest uploadProductsExField;
        
        private UploadProductsEx2Request uploadProductsEx2Field;
        
        private UploadQueriesRequest uploadQueriesField;
        
        private UploadServerPropertiesRequest uploadServerPropertiesField;
        
        private UploadServerPropertiesExRequest uploadServerPropertiesExField;
        
        private UploadUserAccountsRequest uploadUserAccountsField;
        
        private UploadVendorsRequest uploadVendorsField;
        
        private UsesAdminEncryptionRequest usesAdminEncryptionField;
        
        private ValidateEncryptionRequest validateEncryptionField;
        
        private ValidateExtensionLicenseRequest validateExtensionLicenseField;
        
        private ValidateLicenseRequest validateLicenseField;
        
        private ValidateLicenseKeyRequest validateLicenseKeyField;
        
        private ValidateLicenseKeyExRequest validateLicenseKeyExField;
        
        private ValidateLicenseKeyEx2Request validateLicenseKeyEx2Field;
        
        private ValidateProductsXmlRequest validateProductsXmlField;
        
        private ValidateQlmDllRequest validateQlmDllField;
        
        private ValidateQlmProvidersRequest validateQlmProvidersField;
        
        private ActivateKeyRequest activateKeyField;
        
        private ActivateKeyByAuthorizationCodeHttpRequest activateKeyByAuthorizationCodeHttpField;
        
        private ActivatePortalCALsRequest activatePortalCALsField;
        
        private ActivatePortalLicenseKeyRequest activatePortalLicenseKeyField;
        
        private DeleteActivationAttemptRequest deleteActivationAttemptField;
        
        private DeleteActivationAttemptsRequest deleteActivationAttemptsField;
        
        private DeleteAuditTrailRequest deleteAuditTrailField;
        
        private DeleteEventsRequest deleteEventsField;
        
        private DeleteIllegalComputerRequest deleteIllegalComputerField;
        
        private DeleteLicenseRequest deleteLicenseField;
        
        private DeleteLicenseFromHistoryTableRequest deleteLicenseFromHistoryTableField;
        
        private DeleteLicenseFromHistoryTableExRequest deleteLicenseFromHistoryTableExField;
        
        private DeleteLicenseSettingsTemplateRequest deleteLicenseSettingsTemplateField;
        
        private DeleteMultipleActivationsKeyLicenseRequest deleteMultipleActivationsKeyLicenseField;
        
        private DeleteMultipleActivationsKeyLicenseExRequest deleteMultipleActivationsKeyLicenseExField;
        
        private DeleteOrganizationRequest deleteOrganizationField;
        
        private DeleteSingleActivationKeyLicenseRequest deleteSingleActivationKeyLicenseField;
        
        private DeleteUserRequest deleteUserField;
        
        private DeleteUserAccountRequest deleteUserAccountField;
        
        private DeleteUserExRequest deleteUserExField;
        
        private DisableMaintenancePlanNotificationHttpRequest disableMaintenancePlanNotificationHttpField;
        
        private DownloadAffiliatesRequest downloadAffiliatesField;
        
        private DownloadComputerPropertiesRequest downloadComputerPropertiesField;
        
        private DownloadECommerceProvidersRequest downloadECommerceProvidersField;
        
        private DownloadEmailTemplatesRequest downloadEmailTemplatesField;
        
        private DownloadOrganizationsRequest downloadOrganizationsField;
        
        private DownloadProductsRequest downloadProductsField;
        
        private DownloadQueriesRequest downloadQueriesField;
        
        private DownloadQueriesExRequest downloadQueriesExField;
        
        private DownloadServerPropertiesRequest downloadServerPropertiesField;
        
        private DownloadUserAccountsRequest downloadUserAccountsField;
        
        private DownloadVendorsRequest downloadVendorsField;
        
        private GetActivatedSystemsRequest getActivatedSystemsField;
        
        private GetActivationAttemptsSchemaRequest getActivationAttemptsSchemaField;

        private GetActivationKeyRequest getActivationKeyField;

        private GetActivationKeyFromLegacyKeyRequest getActivationKeyFromLegacyKeyField;

        private GetActivationKeyFromOrderRequest getActivationKeyFromOrderField;

        private GetActivationKeyFromUserDataRequest getActivationKeyFromUserDataField;

        private GetActivationKeyWithExpiryDateRequest getActivationKeyWithExpiryDateField;

        private GetActivationLogRequest getActivationLogField;

        private GetActivationLogHttpRequest getActivationLogHttpField;
        
        private GetActivationLogLicenseInfoRequest getActivationLogLicenseInfoField;
        
        private GetActivationLogSchemaRequest getActivationLogSchemaField;

        private GetAnalyticsInfoRequest getAnalyticsInfoField;

        private GetAnalyticsInstallsHttpRequest getAnalyticsInstallsHttpField;
        
        private GetAnalyticsInstallsSchemaRequest getAnalyticsInstallsSchemaField;
        
        private GetAuditTrailSchemaRequest getAuditTrailSchemaField;
        
        private GetBannedEmailProvidersRequest getBannedEmailProvidersField;
        
        private GetCompressedDataSetRequest getCompressedDataSetField;
        
        private GetCompressedDataSetExRequest getCompressedDataSetExField;
        
        private GetCustomersEmailsRequest getCustomersEmailsField;
        
        private GetCustomersInfoRequest getCustomersInfoField;
        
        private GetCustomersSchemaRequest getCustomersSchemaField;
        
        private GetDashboardInfoRequest getDashboardInfoField;
        
        private GetDashboardInfoExRequest getDashboardInfoExField;
        
        private GetDashboardLicenseInfoRequest getDashboardLicenseInfoField;
        
        private GetDashboardLicenseInfoExRequest getDashboardLicenseInfoExField;
        
        private GetLicensesHttpRequest getLicensesHttpField;
        
        private GetRecentOrdersHttpRequest getRecentOrdersHttpField;
        
        /// <summary>
        /// Kept apart from pingField, so a body can hold a PingHttp request, a Ping request, both
        /// or neither, with no effect of one on the other.
        /// </summary>
        private PingHttpRequest pingHttpField;
        
        private ReleaseLicenseHttpRequest releaseLicenseHttpField;
        
        private ReleasePortalCALRequest releasePortalCALField;
        
        private ReleasePortalLicenseKeyRequest releasePortalLicenseKeyField;

        private RemoteLogEventRequest remoteLogEventField;

        private RenewSubscriptionHttpRequest renewSubscriptionHttpField;

        private RequestAuthorizationCodeForActivationHttpRequest requestAuthorizationCodeForActivationHttpField;

        private RetrieveActivationKeyHttpRequest retrieveActivationKeyHttpField;

        private RevokeLicenseHttpRequest revokeLicenseHttpField;
        
        private SubscribeToMailListHttpRequest subscribeToMailListHttpField;
        
        private UnacrhiveLicensesRequest unacrhiveLicensesField;
        
        private UnlockUserAccountRequest unlockUserAccountField;
        
        private UpdateCustomerOrganizationRequest updateCustomerOrganizationField;
        
        private UpdateCustomersOrganizationByDomainRequest updateCustomersOrganizationByDomainField;
        
        private UpdateDataSetRequest updateDataSetField;
        
        private UpdateDataSetExRequest updateDataSetExField;
        
        private UpdateLicenseHttpRequest updateLicenseHttpField;
        
        private UpdatePrivacyConsentHttpRequest updatePrivacyConsentHttpField;
        
        private ValidateLicenseHttpRequest validateLicenseHttpField;
        
        private CreateActivationKeyFromArgsRequest createActivationKeyFromArgsField;

        private ActivateKeyForUserEx5Request activateKeyForUserEx5Field;

        private ActivateLicenseKeyFromArgsRequest activateLicenseKeyFromArgsField;

        private AuthenticateUserRequest authenticateUserField;
        
        private UpdateLicenseInfoEx2Request updateLicenseInfoEx2Field;
        
        private GetUserGroupRequest getUserGroupField;
        
        private UpdateProductLatestVersionInformationRequest updateProductLatestVersionInformationField;
        
        private DownloadEmailTemplatesNamesRequest downloadEmailTemplatesNamesField;
        
        private SendMailRequest sendMailField;
        
        private GetDataSetFromFeaturesRequest getDataSetFromFeaturesField;
        
        private MobileAppLoginRequest mobileAppLoginField;
        
        private MobileAppVerifySessionRequest mobileAppVerifySessionField;
        
        private MobileAppVerifySessionExRequest mobileAppVerifySessionExField;
        
        private MobileAppLogoutRequest mobileAppLogoutField;
        
        private MobileAppResetSessionsRequest mobileAppResetSessionsField;
        
        /// <summary>
        /// When serializing, XmlSerializer writes an element named after this property only if the
        /// property is not null. A null value is left out entirely rather than written as an empty
        /// or nil element, because no nullable setting is applied to any member here. When
        /// deserializing, a matching element makes the serializer create a new request object, fill
        /// it from the element's content and pass it to this setter.
        /// </summary>
        public PingRequest Ping {
            get {
                return this.pingField;
            }
            set {
                this.pingField = value;
            }
        }
        
        /// <summary>
        /// The setter stores the reference it is given without copying or checking it. A caller
        /// that later changes that request object changes what a later serialization of this body
        /// writes. Assigning null removes this element from the next output.
        /// </summary>
        public ValidateDbConnectionRequest ValidateDbConnection {
            get {
                return this.validateDbConnectionField;
            }
            set {
                this.validateDbConnectionField = value;
            }
        }
        
        /// <summary>
        /// The getter returns the stored reference and never creates an instance on demand. Reading
        /// this on a body whose XML had no matching element yields null, so callers need a null
        /// check before they use members of the result.
        /// </summary>
        public TestUrlRequest TestUrl {
            get {
                return this.testUrlField;
            }
            set {
                this.testUrlField = value;
            }
        }
        
        /// <summary>
        /// This is separate from the UpgradeDatabase property further down: each has its own type,
        /// field and element name. Setting one leaves the other unchanged, and an incoming element
        /// binds only to the property whose name it matches exactly.
        /// </summary>
        public UpgradeDatabaseExRequest UpgradeDatabaseEx {
            get {
                return this.upgradeDatabaseExField;
            }
            set {
                this.upgradeDatabaseExField = value;
            }
        }
        
        /// <summary>
        /// Declared far from IssueActivationKey and its Ex to Ex4 forms further down. No member
        /// carries an Order setting, so the reader matches child elements by name, and where a
        /// property sits in the class does not decide which element it receives. Member position
        /// can still affect the order in which the writer emits elements when more than one
        /// property is set.
        /// </summary>
        public IssueActivationKeyEx5Request IssueActivationKeyEx5 {
            get {
                return this.issueActivationKeyEx5Field;
            }
            set {
                this.issueActivationKeyEx5Field = value;
            }
        }
        
        public ActivateExtensionLicenseRequest ActivateExtensionLicense {
            get {
                return this.activateExtensionLicenseField;
            }
            set {
                this.activateExtensionLicenseField = value;
            }
        }
        
        public ActivateKeyByAuthorizationCodeRequest ActivateKeyByAuthorizationCode {
            get {
                return this.activateKeyByAuthorizationCodeField;
            }
            set {
                this.activateKeyByAuthorizationCodeField = value;
            }
        }
        
        public ActivateKeyByAuthorizationCodeExRequest ActivateKeyByAuthorizationCodeEx {
            get {
                return this.activateKeyByAuthorizationCodeExField;
            }
            set {
                this.activateKeyByAuthorizationCodeExField = value;
            }
        }
        
        public ActivateKeyByAuthorizationCodeEx2Request ActivateKeyByAuthorizationCodeEx2 {
            get {
                return this.activateKeyByAuthorizationCodeEx2Field;
            }
            set {
                this.activateKeyByAuthorizationCodeEx2Field = value;
            }
        }
        
        public ActivateKeyByBasicAuthenticationRequest ActivateKeyByBasicAuthentication {
            get {
                return this.activateKeyByBasicAuthenticationField;
            }
            set {
                this.activateKeyByBasicAuthenticationField = value;
            }
        }
        
        public ActivateKeyByEmailRequest ActivateKeyByEmail {
            get {
                return this.activateKeyByEmailField;
            }
            set {
                this.activateKeyByEmailField = value;
            }
        }
        
        /// <summary>
        /// XmlSerializer takes the element name from this property, not from the backing field. The
        /// doubled ending on the field's name therefore has no effect on the XML, while renaming
        /// this property would change the element it binds.
        /// </summary>
        public ActivateKeyByFieldRequest ActivateKeyByField {
            get {
                return this.activateKeyByFieldField;
            }
            set {
                this.activateKeyByFieldField = value;
            }
        }
        
        public ActivateKeyExRequest ActivateKeyEx {
            get {
                return this.activateKeyExField;
            }
            set {
                this.activateKeyExField = value;
            }
        }

        /// <summary>
        /// Starts a run of related properties: ActivateKeyForUser and its Ex to Ex4 forms here,
        /// plus ActivateKeyForUserEx5 near the end. They share no storage, so several can hold
        /// requests at once, and the class does nothing to limit a body to one of them.
        /// </summary>
        public ActivateKeyForUserRequest ActivateKeyForUser {
            get {
                return this.activateKeyForUserField;
            }
            set {
                this.activateKeyForUserField = value;
            }
        }

        public ActivateKeyForUserExRequest ActivateKeyForUserEx {
            get {
                return this.activateKeyForUserExField;
            }
            set {
                this.activateKeyForUserExField = value;
            }
        }

        public ActivateKeyForUserEx2Request ActivateKeyForUserEx2 {
            get {
                return this.activateKeyForUserEx2Field;
            }
            set {
                this.activateKeyForUserEx2Field = value;
            }
        }

        public ActivateKeyForUserEx3Request ActivateKeyForUserEx3 {
            get {
                return this.activateKeyForUserEx3Field;
            }
            set {
                this.activateKeyForUserEx3Field = value;
            }
        }
        
        public ActivateKeyForUserEx4Request ActivateKeyForUserEx4 {
            get {
                return this.activateKeyForUserEx4Field;
            }
            set {
                this.activateKeyForUserEx4Field = value;
            }
        }
        
        /// <summary>
        /// AddInstall and the later AnalyticsAddInstall are different element names backed by
        /// different fields and types. An element called AddInstall fills only this property, and
        /// an element with the Analytics prefix fills only the other.
        /// </summary>
        public AddInstallRequest AddInstall {
            get {
                return this.addInstallField;
            }
            set {
                this.addInstallField = value;
            }
        }
        
        public AddLicenseSettingsTemplateRequest AddLicenseSettingsTemplate {
            get {
                return this.addLicenseSettingsTemplateField;
            }
            set {
                this.addLicenseSettingsTemplateField = value;
            }
        }
        
        public AddOrganizationRequest AddOrganization {
            get {
                return this.addOrganizationField;
            }
            set {
                this.addOrganizationField = value;
            }
        }
        
        public AddUserRequest AddUser {
            get {
                return this.addUserField;
            }
            set {
                this.addUserField = value;
            }
        }
        
        public AddUserExRequest AddUserEx {
            get {
                return this.addUserExField;
            }
            set {
                this.addUserExField = value;
            }
        }
        
        public AddUserEx2Request AddUserEx2 {
            get {
                return this.addUserEx2Field;
            }
            set {
                this.addUserEx2Field = value;
            }
        }
        
        public AddUserEx3Request AddUserEx3 {
            get {
                return this.addUserEx3Field;
            }
            set {
                this.addUserEx3Field = value;
            }
        }
        
        public AddUserEx4Request AddUserEx4 {
            get {
                return this.addUserEx4Field;
            }
            set {
                this.addUserEx4Field = value;
            }
        }

        /// <summary>
        /// Like AddUser through AddUserEx4 above, this binds only an element whose name matches the
        /// property in full, including the Ex5 suffix. An AddUser element does not fill it, and it
        /// does not fill AddUser.
        /// </summary>
        public AddUserEx5Request AddUserEx5
        {
            get {
                return this.addUserEx5Field;
            }
            set {
                this.addUserEx5Field = value;
            }
        }

        /// <summary>
        /// Begins a block of properties whose names, and so whose element names, start with
        /// Analytics. The prefix is part of the name that is matched, so it cannot be dropped from
        /// an incoming element for it to reach these slots.
        /// </summary>
        public AnalyticsAddInstallRequest AnalyticsAddInstall {
            get {
                return this.analyticsAddInstallField;
            }
            set {
                this.analyticsAddInstallField = value;
            }
        }
        
        public AnalyticsAddInstallExRequest AnalyticsAddInstallEx {
            get {
                return this.analyticsAddInstallExField;
            }
            set {
                this.analyticsAddInstallExField = value;
            }
        }
        
        /// <summary>
        /// The Http suffix is part of the element name, so this property and AnalyticsAddInstall
        /// receive different elements. When both are set on one body, the writer emits both, each
        /// from its own property.
        /// </summary>
        public AnalyticsAddInstallHttpRequest AnalyticsAddInstallHttp {
            get {
                return this.analyticsAddInstallHttpField;
            }
            set {
                this.analyticsAddInstallHttpField = value;
            }
        }
        
        /// <summary>
        /// Differs from AnalyticsDeleteInstalls only by the trailing s. XML names are compared
        /// character for character, so an incoming element binds only to the one of the pair it
        /// spells exactly.
        /// </summary>
        public AnalyticsDeleteInstallRequest AnalyticsDeleteInstall {
            get {
                return this.analyticsDeleteInstallField;
            }
            set {
                this.analyticsDeleteInstallField = value;
            }
        }
        
        public AnalyticsDeleteInstallsRequest AnalyticsDeleteInstalls {
            get {
                return this.analyticsDeleteInstallsField;
            }
            set {
                this.analyticsDeleteInstallsField = value;
            }
        }
        
        public AnalyticsGetAllInstallsRequest AnalyticsGetAllInstalls {
            get {
                return this.analyticsGetAllInstallsField;
            }
            set {
                this.analyticsGetAllInstallsField = value;
            }
        }
        
        public AnalyticsGetInstallsByDayRequest AnalyticsGetInstallsByDay {
            get {
                return this.analyticsGetInstallsByDayField;
            }
            set {
                this.analyticsGetInstallsByDayField = value;
            }
        }
        
        public AnalyticsGetUsersPerDayRequest AnalyticsGetUsersPerDay {
            get {
                return this.analyticsGetUsersPerDayField;
            }
            set {
                this.analyticsGetUsersPerDayField = value;
            }
        }
        
        public AnalyticsRemoveInstallRequest AnalyticsRemoveInstall {
            get {
                return this.analyticsRemoveInstallField;
            }
            set {
                this.analyticsRemoveInstallField = value;
            }
        }
        
        public AnalyticsRemoveInstallHttpRequest AnalyticsRemoveInstallHttp {
            get {
                return this.analyticsRemoveInstallHttpField;
            }
            set {
                this.analyticsRemoveInstallHttpField = value;
            }
        }
        
        public AnalyticsUpdateInstallRequest AnalyticsUpdateInstall {
            get {
                return this.analyticsUpdateInstallField;
            }
            set {
                this.analyticsUpdateInstallField = value;
            }
        }
        
        public AnalyticsUpdateInstallExRequest AnalyticsUpdateInstallEx {
            get {
                return this.analyticsUpdateInstallExField;
            }
            set {
                this.analyticsUpdateInstallExField = value;
            }
        }
        
        public AnalyticsUpdateInstallHttpRequest AnalyticsUpdateInstallHttp {
            get {
                return this.analyticsUpdateInstallHttpField;
            }
            set {
                this.analyticsUpdateInstallHttpField = value;
            }
        }
        
        public AnalyticsUpdateLastAccessedDateRequest AnalyticsUpdateLastAccessedDate {
            get {
                return this.analyticsUpdateLastAccessedDateField;
            }
            set {
                this.analyticsUpdateLastAccessedDateField = value;
            }
        }
        
        public AnalyticsUpdateLastAccessedDateHttpRequest AnalyticsUpdateLastAccessedDateHttp {
            get {
                return this.analyticsUpdateLastAccessedDateHttpField;
            }
            set {
                this.analyticsUpdateLastAccessedDateHttpField = value;
            }
        }
        
        /// <summary>
        /// Pairs by purpose with UnacrhiveLicenses near the end, but the two have separate fields
        /// and element names. A body carrying one leaves the other property null.
        /// </summary>
        public ArchiveLicensesRequest ArchiveLicenses {
            get {
                return this.archiveLicensesField;
            }
            set {
                this.archiveLicensesField = value;
            }
        }
        
        public CancelMaintenancePlanRequest CancelMaintenancePlan {
            get {
                return this.cancelMaintenancePlanField;
            }
            set {
                this.cancelMaintenancePlanField = value;
            }
        }
        
        public CancelMaintenancePlanByFilterRequest CancelMaintenancePlanByFilter {
            get {
                return this.cancelMaintenancePlanByFilterField;
            }
            set {
                this.cancelMaintenancePlanByFilterField = value;
            }
        }

        public CheckOutForOfflineUsageRequest CheckOutForOfflineUsage {
            get {
                return this.checkOutForOfflineUsageField;
            }
            set {
                this.checkOutForOfflineUsageField = value;
            }
        }

        /// <summary>
        /// Heads a group made up of this property, CreateActivationKeyWithExpiryDate with its Ex2
        /// to Ex4 forms, and CreateActivationKeyFromArgs near the end. An element binds only to a
        /// property whose whole name it matches. For example, a
        /// CreateActivationKeyWithExpiryDateEx3 element fills only that property, never the Ex2 or
        /// Ex4 one.
        /// </summary>
        public CreateActivationKeyRequest CreateActivationKey {
            get {
                return this.createActivationKeyField;
            }
            set {
                this.createActivationKeyField = value;
            }
        }

        public CreateActivationKeyWithExpiryDateRequest CreateActivationKeyWithExpiryDate {
            get {
                return this.createActivationKeyWithExpiryDateField;
            }
            set {
                this.createActivationKeyWithExpiryDateField = value;
            }
        }

        public CreateActivationKeyWithExpiryDateEx2Request CreateActivationKeyWithExpiryDateEx2 {
            get {
                return this.createActivationKeyWithExpiryDateEx2Field;
            }
            set {
                this.createActivationKeyWithExpiryDateEx2Field = value;
            }
        }

        public CreateActivationKeyWithExpiryDateEx3Request CreateActivationKeyWithExpiryDateEx3 {
            get {
                return this.createActivationKeyWithExpiryDateEx3Field;
            }
            set {
                this.createActivationKeyWithExpiryDateEx3Field = value;
            }
        }
        
        public CreateActivationKeyWithExpiryDateEx4Request CreateActivationKeyWithExpiryDateEx4 {
            get {
                return this.createActivationKeyWithExpiryDateEx4Field;
            }
            set {
                this.createActivationKeyWithExpiryDateEx4Field = value;
            }
        }
        
        public CreateComputerBoundTrialKeyRequest CreateComputerBoundTrialKey {
            get {
                return this.createComputerBoundTrialKeyField;
            }
            set {
                this.createComputerBoundTrialKeyField = value;
            }
        }
        
        public CreateComputerBoundTrialKeyExRequest CreateComputerBoundTrialKeyEx {
            get {
                return this.createComputerBoundTrialKeyExField;
            }
            set {
                this.createComputerBoundTrialKeyExField = value;
            }
        }
        
        /// <summary>
        /// Creating, reading and updating orders go through separate slots: CreateOrder here, and
        /// GetOrder, GetOrderStatus and UpdateOrderStatus below. Each is filled only by its own
        /// element.
        /// </summary>
        public CreateOrderRequest CreateOrder {
            get {
                return this.createOrderField;
            }
            set {
                this.createOrderField = value;
            }
        }
        
        public CreateUserAccountRequest CreateUserAccount {
            get {
                return this.createUserAccountField;
            }
            set {
                this.createUserAccountField = value;
            }
        }
        
        /// <summary>
        /// Differs from GetOrganizations further down by one letter. The two are distinct elements
        /// with distinct request types, and a body carrying one leaves the other null.
        /// </summary>
        public GetOrganizationRequest GetOrganization {
            get {
                return this.getOrganizationField;
            }
            set {
                this.getOrganizationField = value;
            }
        }
        
        /// <summary>
        /// Not the same slot as GetCustomersInfo further down, which has Customers in the plural.
        /// Because names are compared exactly, an element spelled one way never fills the other
        /// property.
        /// </summary>
        public GetCustomerInfoRequest GetCustomerInfo {
            get {
                return this.getCustomerInfoField;
            }
            set {
                this.getCustomerInfoField = value;
            }
        }
        
        public GetCustomerInfoFromActivationKeyRequest GetCustomerInfoFromActivationKey {
            get {
                return this.getCustomerInfoFromActivationKeyField;
            }
            set {
                this.getCustomerInfoFromActivationKeyField = value;
            }
        }
        
        public EnableGenericRequest EnableGeneric {
            get {
                return this.enableGenericField;
            }
            set {
                this.enableGenericField = value;
            }
        }
        
        public EnableMaintenancePlanRequest EnableMaintenancePlan {
            get {
                return this.enableMaintenancePlanField;
            }
            set {
                this.enableMaintenancePlanField = value;
            }
        }
        
        /// <summary>
        /// Starts the data-set family: GetDataSet, its Ex and Ex2 forms, and GetDataSetSchema here.
        /// GetCompressedDataSet, GetDataSetFromFeatures and the UpdateDataSet pair appear later.
        /// Every member of the family is an independent nullable slot.
        /// </summary>
        public GetDataSetRequest GetDataSet {
            get {
                return this.getDataSetField;
            }
            set {
                this.getDataSetField = value;
            }
        }
        
        public GetDataSetExRequest GetDataSetEx {
            get {
                return this.getDataSetExField;
            }
            set {
                this.getDataSetExField = value;
            }
        }
        
        public GetDataSetEx2Request GetDataSetEx2 {
            get {
                return this.getDataSetEx2Field;
            }
            set {
                this.getDataSetEx2Field = value;
            }
        }
        
        public GetDataSetSchemaRequest GetDataSetSchema {
            get {
                return this.getDataSetSchemaField;
            }
            set {
                this.getDataSetSchemaField = value;
            }
        }
        
        public GetFloatingLicenseLocationRequest GetFloatingLicenseLocation {
            get {
                return this.getFloatingLicenseLocationField;
            }
            set {
                this.getFloatingLicenseLocationField = value;
            }
        }
        
        /// <summary>
        /// Kept separate from GetBannedEmailProviders, which is declared later. Each has its own
        /// request type and element name.
        /// </summary>
        public GetGenericEmailProvidersRequest GetGenericEmailProviders {
            get {
                return this.getGenericEmailProvidersField;
            }
            set {
                this.getGenericEmailProvidersField = value;
            }
        }

        public GetIllegalComputersSchemaRequest GetIllegalComputersSchema {
            get {
                return this.getIllegalComputersSchemaField;
            }
            set {
                this.getIllegalComputersSchemaField = value;
            }
        }

        public GetLatestEligibleVersionRequest GetLatestEligibleVersion {
            get {
                return this.getLatestEligibleVersionField;
            }
            set {
                this.getLatestEligibleVersionField = value;
            }
        }
        
        public GetLatestVersionRequest GetLatestVersion {
            get {
                return this.getLatestVersionField;
            }
            set {
                this.getLatestVersionField = value;
            }
        }
        
        /// <summary>
        /// The Http form of GetLatestVersion. As with the other Http-suffixed properties, the
        /// suffix is part of the element name, so the two forms are read and written independently.
        /// </summary>
        public GetLatestVersionHttpRequest GetLatestVersionHttp {
            get {
                return this.getLatestVersionHttpField;
            }
            set {
                this.getLatestVersionHttpField = value;
            }
        }
        
        public GetLicenseFileRequest GetLicenseFile {
            get {
                return this.getLicenseFileField;
            }
            set {
                this.getLicenseFileField = value;
            }
        }
        
        public GetLicenseFileHttpRequest GetLicenseFileHttp {
            get {
                return this.getLicenseFileHttpField;
            }
            set {
                this.getLicenseFileHttpField = value;
            }
        }
        
        public GetLicenseHistoryInfoSchemaRequest GetLicenseHistoryInfoSchema {
            get {
                return this.getLicenseHistoryInfoSchemaField;
            }
            set {
                this.getLicenseHistoryInfoSchemaField = value;
            }
        }
        
        public GetLicenseInfoRequest GetLicenseInfo {
            get {
                return this.getLicenseInfoField;
            }
            set {
                this.getLicenseInfoField = value;
            }
        }
        
        public GetLicenseInfoSchemaRequest GetLicenseInfoSchema {
            get {
                return this.getLicenseInfoSchemaField;
            }
            set {
                this.getLicenseInfoSchemaField = value;
            }
        }
        
        public GetLicenseKeyInformationRequest GetLicenseKeyInformation {
            get {
                return this.getLicenseKeyInformationField;
            }
            set {
                this.getLicenseKeyInformationField = value;
            }
        }
        
        public GetLicenseKeyInformationExRequest GetLicenseKeyInformationEx {
            get {
                return this.getLicenseKeyInformationExField;
            }
            set {
                this.getLicenseKeyInformationExField = value;
            }
        }
        
        public GetMaintenancePlanRenewalDateByComputerKeyRequest GetMaintenancePlanRenewalDateByComputerKey {
            get {
                return this.getMaintenancePlanRenewalDateByComputerKeyField;
            }
            set {
                this.getMaintenancePlanRenewalDateByComputerKeyField = value;
            }
        }
        
        public GetMaintenancePlanRenewalDateRequest GetMaintenancePlanRenewalDate {
            get {
                return this.getMaintenancePlanRenewalDateField;
            }
            set {
                this.getMaintenancePlanRenewalDateField = value;
            }
        }
        
        public GetNonInstalledOrdersCountRequest GetNonInstalledOrdersCount {
            get {
                return this.getNonInstalledOrdersCountField;
            }
            set {
                this.getNonInstalledOrdersCountField = value;
            }
        }
        
        public GetNonInstalledOrdersCountExRequest GetNonInstalledOrdersCountEx {
            get {
                return this.getNonInstalledOrdersCountExField;
            }
            set {
                this.getNonInstalledOrdersCountExField = value;
            }
        }
        
        /// <summary>
        /// The upper-case CALs segment is part of the element name. XmlSerializer matches names
        /// case-sensitively, so an element cased differently would not bind here and would go to
        /// the serializer's unknown-element handling instead.
        /// </summary>
        public GetNumberOfPortalCALsRequest GetNumberOfPortalCALs {
            get {
                return this.getNumberOfPortalCALsField;
            }
            set {
                this.getNumberOfPortalCALsField = value;
            }
        }
        
        public GetOrderRequest GetOrder {
            get {
                return this.getOrderField;
            }
            set {
                this.getOrderField = value;
            }
        }
        
        public GetOrderStatusRequest GetOrderStatus {
            get {
                return this.getOrderStatusField;
            }
            set {
                this.getOrderStatusField = value;
            }
        }
        
        public GetOrganizationsRequest GetOrganizations {
            get {
                return this.getOrganizationsField;
            }
            set {
                this.getOrganizationsField = value;
            }
        }
        
        /// <summary>
        /// The upper-case ID at the end is what the serializer expects on the incoming element.
        /// Renaming the property to end in Id would change the element it binds and stop bodies
        /// that use the current spelling from filling it.
        /// </summary>
        public GetProductByVendorProductIDRequest GetProductByVendorProductID {
            get {
                return this.getProductByVendorProductIDField;
            }
            set {
                this.getProductByVendorProductIDField = value;
            }
        }
        
        public GetProductFeaturesRequest GetProductFeatures {
            get {
                return this.getProductFeaturesField;
            }
            set {
                this.getProductFeaturesField = value;
            }
        }

        public GetProductInfoRequest GetProductInfo {
            get {
                return this.getProductInfoField;
            }
            set {
                this.getProductInfoField = value;
            }
        }
        
        public GetProductPropertiesRequest GetProductProperties {
            get {
                return this.getProductPropertiesField;
            }
            set {
                this.getProductPropertiesField = value;
            }
        }

        public GetRemainingActivationsRequest GetRemainingActivations {
            get {
                return this.getRemainingActivationsField;
            }
            set {
                this.getRemainingActivationsField = value;
            }
        }

        /// <summary>
        /// Opens six related slots: the plain GetServerInfo and its Ex through Ex5 forms. Nothing
        /// in the class links them, so checking one of them says nothing about whether any of the
        /// others was present in the XML.
        /// </summary>
        public GetServerInfoRequest GetServerInfo {
            get {
                return this.getServerInfoField;
            }
            set {
                this.getServerInfoField = value;
            }
        }
        
        public GetServerInfoExRequest GetServerInfoEx {
            get {
                return this.getServerInfoExField;
            }
            set {
                this.getServerInfoExField = value;
            }
        }
        
        public GetServerInfoEx2Request GetServerInfoEx2 {
            get {
                return this.getServerInfoEx2Field;
            }
            set {
                this.getServerInfoEx2Field = value;
            }
        }
        
        public GetServerInfoEx3Request GetServerInfoEx3 {
            get {
                return this.getServerInfoEx3Field;
            }
            set {
                this.getServerInfoEx3Field = value;
            }
        }
        
        public GetServerInfoEx4Request GetServerInfoEx4 {
            get {
                return this.getServerInfoEx4Field;
            }
            set {
                this.getServerInfoEx4Field = value;
            }
        }
        
        public GetServerInfoEx5Request GetServerInfoEx5 {
            get {
                return this.getServerInfoEx5Field;
            }
            set {
                this.getServerInfoEx5Field = value;
            }
        }
        
        /// <summary>
        /// GetServerProperty and GetServerPropertyEx are separate from SetServerProperty and
        /// SetServerProperties further down, and from the upload and download server-property
        /// slots. Each pairs its own request type with its own element name.
        /// </summary>
        public GetServerPropertyRequest GetServerProperty {
            get {
                return this.getServerPropertyField;
            }
            set {
                this.getServerPropertyField = value;
            }
        }
        
        public GetServerPropertyExRequest GetServerPropertyEx {
            get {
                return this.getServerPropertyExField;
            }
            set {
                this.getServerPropertyExField = value;
            }
        }
        
        public GetSubscriptionExpiryDateRequest GetSubscriptionExpiryDate {
            get {
                return this.getSubscriptionExpiryDateField;
            }
            set {
                this.getSubscriptionExpiryDateField = value;
            }
        }
        
        public GetTableDataForBackupRequest GetTableDataForBackup {
            get {
                return this.getTableDataForBackupField;
            }
            set {
                this.getTableDataForBackupField = value;
            }
        }
        
        public GetUserDataRequest GetUserData {
            get {
                return this.getUserDataField;
            }
            set {
                this.getUserDataField = value;
            }
        }

        public GetUserDataFromActivationLogRequest GetUserDataFromActivationLog {
            get {
                return this.getUserDataFromActivationLogField;
            }
            set {
                this.getUserDataFromActivationLogField = value;
            }
        }

        public GetVendorIDRequest GetVendorID {
            get {
                return this.getVendorIDField;
            }
            set {
                this.getVendorIDField = value;
            }
        }
        
        /// <summary>
        /// The illegal-computer slots are spread across the class: this property with its Ex to Ex3
        /// forms, ResolveIllegalComputer, DeleteIllegalComputer and GetIllegalComputersSchema. None
        /// of them reads from or writes to another's field.
        /// </summary>
        public IsIllegalComputerRequest IsIllegalComputer {
            get {
                return this.isIllegalComputerField;
            }
            set {
                this.isIllegalComputerField = value;
            }
        }
        
        public IsIllegalComputerExRequest IsIllegalComputerEx {
            get {
                return this.isIllegalComputerExField;
            }
            set {
                this.isIllegalComputerExField = value;
            }
        }
        
        public IsIllegalComputerEx2Request IsIllegalComputerEx2 {
            get {
                return this.isIllegalComputerEx2Field;
            }
            set {
                this.isIllegalComputerEx2Field = value;
            }
        }
        
        public IsIllegalComputerEx3Request IsIllegalComputerEx3 {
            get {
                return this.isIllegalComputerEx3Field;
            }
            set {
                this.isIllegalComputerEx3Field = value;
            }
        }
        
        public IsLicenseKeyActivatedRequest IsLicenseKeyActivated {
            get {
                return this.isLicenseKeyActivatedField;
            }
            set {
                this.isLicenseKeyActivatedField = value;
            }
        }
        
        public IsLicenseKeyValidRequest IsLicenseKeyValid {
            get {
                return this.isLicenseKeyValidField;
            }
            set {
                this.isLicenseKeyValidField = value;
            }
        }
        
        public IsOperationEnabledRequest IsOperationEnabled {
            get {
                return this.isOperationEnabledField;
            }
            set {
                this.isOperationEnabledField = value;
            }
        }
        
        /// <summary>
        /// The plain form and Ex to Ex4 sit here, while Ex5 is declared near the top of the class.
        /// Because binding is by name, that split has no effect on which element fills which
        /// property.
        /// </summary>
        public IssueActivationKeyRequest IssueActivationKey {
            get {
                return this.issueActivationKeyField;
            }
            set {
                this.issueActivationKeyField = value;
            }
        }
        
        public IssueActivationKeyExRequest IssueActivationKeyEx {
            get {
                return this.issueActivationKeyExField;
            }
            set {
                this.issueActivationKeyExField = value;
            }
        }
        
        public IssueActivationKeyEx2Request IssueActivationKeyEx2 {
            get {
                return this.issueActivationKeyEx2Field;
            }
            set {
                this.issueActivationKeyEx2Field = value;
            }
        }
        
        public IssueActivationKeyEx3Request IssueActivationKeyEx3 {
            get {
                return this.issueActivationKeyEx3Field;
            }
            set {
                this.issueActivationKeyEx3Field = value;
            }
        }
        
        public IssueActivationKeyEx4Request IssueActivationKeyEx4 {
            get {
                return this.issueActivationKeyEx4Field;
            }
            set {
                this.issueActivationKeyEx4Field = value;
            }
        }
        
        /// <summary>
        /// Distinct from MobileAppLogin and AuthenticateUser near the end. Each of the three is
        /// filled only by an element carrying its exact name, so a body can contain any combination
        /// of them.
        /// </summary>
        public LogInRequest LogIn {
            get {
                return this.logInField;
            }
            set {
                this.logInField = value;
            }
        }
        
        public LogToAuditTrailRequest LogToAuditTrail {
            get {
                return this.logToAuditTrailField;
            }
            set {
                this.logToAuditTrailField = value;
            }
        }
        
        public ReactivateLicenseRequest ReactivateLicense {
            get {
                return this.reactivateLicenseField;
            }
            set {
                this.reactivateLicenseField = value;
            }
        }
        
        public ReactivateLicenseExRequest ReactivateLicenseEx {
            get {
                return this.reactivateLicenseExField;
            }
            set {
                this.reactivateLicenseExField = value;
            }
        }
        
        public ReactivateLicenseEx2Request ReactivateLicenseEx2 {
            get {
                return this.reactivateLicenseEx2Field;
            }
            set {
                this.reactivateLicenseEx2Field = value;
            }
        }
        
        /// <summary>
        /// ReleaseKey and its Ex to Ex4 forms are separate from ReleaseLicenseHttp,
        /// ReleasePortalCAL and ReleasePortalLicenseKey further down. Assigning one of these slots
        /// does not clear or set any of the others.
        /// </summary>
        public ReleaseKeyRequest ReleaseKey {
            get {
                return this.releaseKeyField;
            }
            set {
                this.releaseKeyField = value;
            }
        }
        
        public ReleaseKeyExRequest ReleaseKeyEx {
            get {
                return this.releaseKeyExField;
            }
            set {
                this.releaseKeyExField = value;
            }
        }
        
        public ReleaseKeyEx2Request ReleaseKeyEx2 {
            get {
                return this.releaseKeyEx2Field;
            }
            set {
                this.releaseKeyEx2Field = value;
            }
        }
        
        public ReleaseKeyEx3Request ReleaseKeyEx3 {
            get {
                return this.releaseKeyEx3Field;
            }
            set {
                this.releaseKeyEx3Field = value;
            }
        }
        
        public ReleaseKeyEx4Request ReleaseKeyEx4 {
            get {
                return this.releaseKeyEx4Field;
            }
            set {
                this.releaseKeyEx4Field = value;
            }
        }
        
        public RemoveInstallRequest RemoveInstall {
            get {
                return this.removeInstallField;
            }
            set {
                this.removeInstallField = value;
            }
        }
        
        public RenewMaintenancePlanRequest RenewMaintenancePlan {
            get {
                return this.renewMaintenancePlanField;
            }
            set {
                this.renewMaintenancePlanField = value;
            }
        }
        
        public RenewMaintenancePlanExRequest RenewMaintenancePlanEx {
            get {
                return this.renewMaintenancePlanExField;
            }
            set {
                this.renewMaintenancePlanExField = value;
            }
        }
        
        /// <summary>
        /// The plain, Ex and Ex2 forms are declared here and RenewSubscriptionHttp appears later.
        /// Each carries its own request type, so a request object built for one form cannot be
        /// assigned to another form's property without a compile error.
        /// </summary>
        public RenewSubscriptionRequest RenewSubscription {
            get {
                return this.renewSubscriptionField;
            }
            set {
                this.renewSubscriptionField = value;
            }
        }
        
        public RenewSubscriptionExRequest RenewSubscriptionEx {
            get {
                return this.renewSubscriptionExField;
            }
            set {
                this.renewSubscriptionExField = value;
            }
        }
        
        public RenewSubscriptionEx2Request RenewSubscriptionEx2 {
            get {
                return this.renewSubscriptionEx2Field;
            }
            set {
                this.renewSubscriptionEx2Field = value;
            }
        }
        
        public RequestAuthorizationCodeForActivationRequest RequestAuthorizationCodeForActivation {
            get {
                return this.requestAuthorizationCodeForActivationField;
            }
            set {
                this.requestAuthorizationCodeForActivationField = value;
            }
        }
        
        public RequestAuthorizationCodeForActivationExRequest RequestAuthorizationCodeForActivationEx {
            get {
                return this.requestAuthorizationCodeForActivationExField;
            }
            set {
                this.requestAuthorizationCodeForActivationExField = value;
            }
        }

        public ResolveIllegalComputerRequest ResolveIllegalComputer {
            get {
                return this.resolveIllegalComputerField;
            }
            set {
                this.resolveIllegalComputerField = value;
            }
        }

        public SetFloatingLicenseLocationRequest SetFloatingLicenseLocation {
            get {
                return this.setFloatingLicenseLocationField;
            }
            set {
                this.setFloatingLicenseLocationField = value;
            }
        }
        
        public SetMaintenancePlanRenewalDateRequest SetMaintenancePlanRenewalDate {
            get {
                return this.setMaintenancePlanRenewalDateField;
            }
            set {
                this.setMaintenancePlanRenewalDateField = value;
            }
        }
        
        public SetProductPropertiesRequest SetProductProperties {
            get {
                return this.setProductPropertiesField;
            }
            set {
                this.setProductPropertiesField = value;
            }
        }
        
        public SetServerPropertiesRequest SetServerProperties {
            get {
                return this.setServerPropertiesField;
            }
            set {
                this.setServerPropertiesField = value;
            }
        }
        
        public SetServerPropertyRequest SetServerProperty {
            get {
                return this.setServerPropertyField;
            }
            set {
                this.setServerPropertyField = value;
            }
        }
        
        public SetUserDataRequest SetUserData {
            get {
                return this.setUserDataField;
            }
            set {
                this.setUserDataField = value;
            }
        }
        
        public SetUserDataInActivationLogRequest SetUserDataInActivationLog {
            get {
                return this.setUserDataInActivationLogField;
            }
            set {
                this.setUserDataInActivationLogField = value;
            }
        }
        
        public SubscribeToMailListRequest SubscribeToMailList {
            get {
                return this.subscribeToMailListField;
            }
            set {
                this.subscribeToMailListField = value;
            }
        }
        
        /// <summary>
        /// The plain and Ex forms are declared here, while UpdateLicenseInfoEx2 is declared near
        /// the end. The property's name alone decides which element it receives, not its position
        /// in the class.
        /// </summary>
        public UpdateLicenseInfoRequest UpdateLicenseInfo {
            get {
                return this.updateLicenseInfoField;
            }
            set {
                this.updateLicenseInfoField = value;
            }
        }
        
        public UpdateLicenseInfoExRequest UpdateLicenseInfoEx {
            get {
                return this.updateLicenseInfoExField;
            }
            set {
                this.updateLicenseInfoExField = value;
            }
        }
        
        public UpdateLicenseSettingsTemplateRequest UpdateLicenseSettingsTemplate {
            get {
                return this.updateLicenseSettingsTemplateField;
            }
            set {
                this.updateLicenseSettingsTemplateField = value;
            }
        }
        
        public UpdateLoggingLevelRequest UpdateLoggingLevel {
            get {
                return this.updateLoggingLevelField;
            }
            set {
                this.updateLoggingLevelField = value;
            }
        }
        
        public UpdateOrderStatusRequest UpdateOrderStatus {
            get {
                return this.updateOrderStatusField;
            }
            set {
                this.updateOrderStatusField = value;
            }
        }
        
        public UpdateOrganizationRequest UpdateOrganization {
            get {
                return this.updateOrganizationField;
            }
            set {
                this.updateOrganizationField = value;
            }
        }
        
        public UpdateOrganizationContactsRequest UpdateOrganizationContacts {
            get {
                return this.updateOrganizationContactsField;
            }
            set {
                this.updateOrganizationContactsField = value;
            }
        }
        
        public UpdatePrivacyConsentRequest UpdatePrivacyConsent {
            get {
                return this.updatePrivacyConsentField;
            }
            set {
                this.updatePrivacyConsentField = value;
            }
        }

        /// <summary>
        /// UpdateUser, UpdateUserAccount, UpdateUserInformation and the numbered UpdateUserEx forms
        /// are all separate slots. An element for one of them does not fill any of the others, even
        /// where the names share a prefix.
        /// </summary>
        public UpdateUserRequest UpdateUser {
            get {
                return this.updateUserField;
            }
            set {
                this.updateUserField = value;
            }
        }
        
        public UpdateUserAccountRequest UpdateUserAccount {
            get {
                return this.updateUserAccountField;
            }
            set {
                this.updateUserAccountField = value;
            }
        }
        
        public UpdateUserExRequest UpdateUserEx {
            get {
                return this.updateUserExField;
            }
            set {
                this.updateUserExField = value;
            }
        }
        
        public UpdateUserEx2Request UpdateUserEx2 {
            get {
                return this.updateUserEx2Field;
            }
            set {
                this.updateUserEx2Field = value;
            }
        }
        
        public UpdateUserEx3Request UpdateUserEx3 {
            get {
                return this.updateUserEx3Field;
            }
            set {
                this.updateUserEx3Field = value;
            }
        }
        
        public UpdateUserEx4Request UpdateUserEx4 {
            get {
                return this.updateUserEx4Field;
            }
            set {
                this.updateUserEx4Field = value;
            }
        }
        
        public UpdateUserInformationRequest UpdateUserInformation {
            get {
                return this.updateUserInformationField;
            }
            set {
                this.updateUserInformationField = value;
            }
        }
        
        public UpgradeDatabaseRequest UpgradeDatabase {
            get {
                return this.upgradeDatabaseField;
            }
            set {
                this.upgradeDatabaseField = value;
            }
        }
        
        public UpgradeLicenseRequest UpgradeLicense {
            get {
                return this.upgradeLicenseField;
            }
            set {
                this.upgradeLicenseField = value;
            }
        }
        
        public UpgradeLicenseExRequest UpgradeLicenseEx {
            get {
                return this.upgradeLicenseExField;
            }
            set {
                this.upgradeLicenseExField = value;
            }
        }
        
        public UpgradeProductPropertiesRequest UpgradeProductProperties {
            get {
                return this.upgradeProductPropertiesField;
            }
            set {
                this.upgradeProductPropertiesField = value;
            }
        }
        
        /// <summary>
        /// The Upload properties that start here mostly have Download counterparts later in the
        /// class. Each direction has its own request type and element name, so the two directions
        /// never share a slot.
        /// </summary>
        public UploadAffiliatesRequest UploadAffiliates {
            get {
                return this.uploadAffiliatesField;
            }
            set {
                this.uploadAffiliatesField = value;
            }
        }
        
        public UploadComputerPropertiesRequest UploadComputerProperties {
            get {
                return this.uploadComputerPropertiesField;
            }
            set {
                this.uploadComputerPropertiesField = value;
            }
        }
        
        public UploadECommerceProvidersRequest UploadECommerceProviders {
            get {
                return this.uploadECommerceProvidersField;
            }
            set {
                this.uploadECommerceProvidersField = value;
            }
        }
        
        public UploadEmailTemplatesRequest UploadEmailTemplates {
            get {
                return this.uploadEmailTemplatesField;
            }
            set {
                this.uploadEmailTemplatesField = value;
            }
        }
        
        public UploadOrganizationsRequest UploadOrganizations {
            get {
                return this.uploadOrganizationsField;
            }
            set {
                this.uploadOrganizationsField = value;
            }
        }
        
        public UploadProductsRequest UploadProducts {
            get {
                return this.uploadProductsField;
            }
            set {
                this.uploadProductsField = value;
            }
        }
        
        public UploadProductsExRequest UploadProductsEx {
            get {
                return this.uploadProductsExField;
            }
            set {
                this.uploadProductsExField = value;
            }
        }
        
        public UploadProductsEx2Request UploadProductsEx2 {
            get {
                return this.uploadProductsEx2Field;
            }
            set {
                this.uploadProductsEx2Field = value;
            }
        }
        
        public UploadQueriesRequest UploadQueries {
            get {
                return this.uploadQueriesField;
            }
            set {
                this.uploadQueriesField = value;
            }
        }
        
        public UploadServerPropertiesRequest UploadServerProperties {
            get {
                return this.uploadServerPropertiesField;
            }
            set {
                this.uploadServerPropertiesField = value;
            }
        }
        
        public UploadServerPropertiesExRequest UploadServerPropertiesEx {
            get {
                return this.uploadServerPropertiesExField;
            }
            set {
                this.uploadServerPropertiesExField = value;
            }
        }
        
        public UploadUserAccountsRequest UploadUserAccounts {
            get {
                return this.uploadUserAccountsField;
            }
            set {
                this.uploadUserAccountsField = value;
            }
        }
        
        public UploadVendorsRequest UploadVendors {
            get {
                return this.uploadVendorsField;
            }
            set {
                this.uploadVendorsField = value;
            }
        }
        
        public UsesAdminEncryptionRequest UsesAdminEncryption {
            get {
                return this.usesAdminEncryptionField;
            }
            set {
                this.usesAdminEncryptionField = value;
            }
        }
        
        public ValidateEncryptionRequest ValidateEncryption {
            get {
                return this.validateEncryptionField;
            }
            set {
                this.validateEncryptionField = value;
            }
        }
        
        public ValidateExtensionLicenseRequest ValidateExtensionLicense {
            get {
                return this.validateExtensionLicenseField;
            }
            set {
                this.validateExtensionLicenseField = value;
            }
        }
        
        /// <summary>
        /// Separate from ValidateLicenseHttp and from the ValidateLicenseKey family that follows.
        /// The element name must match one of them in full, so ValidateLicense does not catch
        /// elements whose names only begin with it.
        /// </summary>
        public ValidateLicenseRequest ValidateLicense {
            get {
                return this.validateLicenseField;
            }
            set {
                this.validateLicenseField = value;
            }
        }

        public ValidateLicenseKeyRequest ValidateLicenseKey {
            get {
                return this.validateLicenseKeyField;
            }
            set {
                this.validateLicenseKeyField = value;
            }
        }
        
        public ValidateLicenseKeyExRequest ValidateLicenseKeyEx {
            get {
                return this.validateLicenseKeyExField;
            }
            set {
                this.validateLicenseKeyExField = value;
            }
        }
        
        public ValidateLicenseKeyEx2Request ValidateLicenseKeyEx2 {
            get {
                return this.validateLicenseKeyEx2Field;
            }
            set {
                this.validateLicenseKeyEx2Field = value;
            }
        }
        
        public ValidateProductsXmlRequest ValidateProductsXml {
            get {
                return this.validateProductsXmlField;
            }
            set {
                this.validateProductsXmlField = value;
            }
        }
        
        public ValidateQlmDllRequest ValidateQlmDll {
            get {
                return this.validateQlmDllField;
            }
            set {
                this.validateQlmDllField = value;
            }
        }
        
        public ValidateQlmProvidersRequest ValidateQlmProviders {
            get {
                return this.validateQlmProvidersField;
            }
            set {
                this.validateQlmProvidersField = value;
            }
        }
        
        /// <summary>
        /// An element named ActivateKey binds only here. It does not fill ActivateKeyEx,
        /// ActivateKeyByEmail or any other property that merely begins with the same letters,
        /// because names are compared whole.
        /// </summary>
        public ActivateKeyRequest ActivateKey {
            get {
                return this.activateKeyField;
            }
            set {
                this.activateKeyField = value;
            }
        }
        
        public ActivateKeyByAuthorizationCodeHttpRequest ActivateKeyByAuthorizationCodeHttp {
            get {
                return this.activateKeyByAuthorizationCodeHttpField;
            }
            set {
                this.activateKeyByAuthorizationCodeHttpField = value;
            }
        }
        
        public ActivatePortalCALsRequest ActivatePortalCALs {
            get {
                return this.activatePortalCALsField;
            }
            set {
                this.activatePortalCALsField = value;
            }
        }
        
        public ActivatePortalLicenseKeyRequest ActivatePortalLicenseKey {
            get {
                return this.activatePortalLicenseKeyField;
            }
            set {
                this.activatePortalLicenseKeyField = value;
            }
        }
        
        /// <summary>
        /// Differs from DeleteActivationAttempts only by the final s. Each is a distinct element
        /// and request type, so code that reads one of these properties will see null if the XML
        /// used the other name.
        /// </summary>
        public DeleteActivationAttemptRequest DeleteActivationAttempt {
            get {
                return this.deleteActivationAttemptField;
            }
            set {
                this.deleteActivationAttemptField = value;
            }
        }
        
        public DeleteActivationAttemptsRequest DeleteActivationAttempts {
            get {
                return this.deleteActivationAttemptsField;
            }
            set {
                this.deleteActivationAttemptsField = value;
            }
        }
        
        public DeleteAuditTrailRequest DeleteAuditTrail {
            get {
                return this.deleteAuditTrailField;
            }
            set {
                this.deleteAuditTrailField = value;
            }
        }
        
        public DeleteEventsRequest DeleteEvents {
            get {
                return this.deleteEventsField;
            }
            set {
                this.deleteEventsField = value;
            }
        }
        
        public DeleteIllegalComputerRequest DeleteIllegalComputer {
            get {
                return this.deleteIllegalComputerField;
            }
            set {
                this.deleteIllegalComputerField = value;
            }
        }
        
        public DeleteLicenseRequest DeleteLicense {
            get {
                return this.deleteLicenseField;
            }
            set {
                this.deleteLicenseField = value;
            }
        }

        /// <summary>
        /// The plain and Ex forms have separate fields. Assigning a request to the Ex form leaves
        /// this property's value unchanged, and the writer emits each form only when it is set.
        /// </summary>
        public DeleteLicenseFromHistoryTableRequest DeleteLicenseFromHistoryTable {
            get {
                return this.deleteLicenseFromHistoryTableField;
            }
            set {
                this.deleteLicenseFromHistoryTableField = value;
            }
        }

        public DeleteLicenseFromHistoryTableExRequest DeleteLicenseFromHistoryTableEx {
            get {
                return this.deleteLicenseFromHistoryTableExField;
            }
            set {
                this.deleteLicenseFromHistoryTableExField = value;
            }
        }

        public DeleteLicenseSettingsTemplateRequest DeleteLicenseSettingsTemplate {
            get {
                return this.deleteLicenseSettingsTemplateField;
            }
            set {
                this.deleteLicenseSettingsTemplateField = value;
            }
        }

        public DeleteMultipleActivationsKeyLicenseRequest DeleteMultipleActivationsKeyLicense {
            get {
                return this.deleteMultipleActivationsKeyLicenseField;
            }
            set {
                this.deleteMultipleActivationsKeyLicenseField = value;
            }
        }
        
        public DeleteMultipleActivationsKeyLicenseExRequest DeleteMultipleActivationsKeyLicenseEx {
            get {
                return this.deleteMultipleActivationsKeyLicenseExField;
            }
            set {
                this.deleteMultipleActivationsKeyLicenseExField = value;
            }
        }
        
        public DeleteOrganizationRequest DeleteOrganization {
            get {
                return this.deleteOrganizationField;
            }
            set {
                this.deleteOrganizationField = value;
            }
        }
        
        public DeleteSingleActivationKeyLicenseRequest DeleteSingleActivationKeyLicense {
            get {
                return this.deleteSingleActivationKeyLicenseField;
            }
            set {
                this.deleteSingleActivationKeyLicenseField = value;
            }
        }

        public DeleteUserRequest DeleteUser {
            get {
                return this.deleteUserField;
            }
            set {
                this.deleteUserField = value;
            }
        }

        public DeleteUserAccountRequest DeleteUserAccount {
            get {
                return this.deleteUserAccountField;
            }
            set {
                this.deleteUserAccountField = value;
            }
        }

        public DeleteUserExRequest DeleteUserEx {
            get {
                return this.deleteUserExField;
            }
            set {
                this.deleteUserExField = value;
            }
        }
        
        public DisableMaintenancePlanNotificationHttpRequest DisableMaintenancePlanNotificationHttp {
            get {
                return this.disableMaintenancePlanNotificationHttpField;
            }
            set {
                this.disableMaintenancePlanNotificationHttpField = value;
            }
        }
        
        public DownloadAffiliatesRequest DownloadAffiliates {
            get {
                return this.downloadAffiliatesField;
            }
            set {
                this.downloadAffiliatesField = value;
            }
        }
        
        public DownloadComputerPropertiesRequest DownloadComputerProperties {
            get {
                return this.downloadComputerPropertiesField;
            }
            set {
                this.downloadComputerPropertiesField = value;
            }
        }
        
        public DownloadECommerceProvidersRequest DownloadECommerceProviders {
            get {
                return this.downloadECommerceProvidersField;
            }
            set {
                this.downloadECommerceProvidersField = value;
            }
        }
        
        public DownloadEmailTemplatesRequest DownloadEmailTemplates {
            get {
                return this.downloadEmailTemplatesField;
            }
            set {
                this.downloadEmailTemplatesField = value;
            }
        }
        
        public DownloadOrganizationsRequest DownloadOrganizations {
            get {
                return this.downloadOrganizationsField;
            }
            set {
                this.downloadOrganizationsField = value;
            }
        }
        
        public DownloadProductsRequest DownloadProducts {
            get {
                return this.downloadProductsField;
            }
            set {
                this.downloadProductsField = value;
            }
        }

        /// <summary>
        /// DownloadQueries and DownloadQueriesEx are independent, and UploadQueries earlier in the
        /// class is a third, unrelated slot with its own request type.
        /// </summary>
        public DownloadQueriesRequest DownloadQueries {
            get {
                return this.downloadQueriesField;
            }
            set {
                this.downloadQueriesField = value;
            }
        }
        
        public DownloadQueriesExRequest DownloadQueriesEx {
            get {
                return this.downloadQueriesExField;
            }
            set {
                this.downloadQueriesExField = value;
            }
        }
        
        public DownloadServerPropertiesRequest DownloadServerProperties {
            get {
                return this.downloadServerPropertiesField;
            }
            set {
                this.downloadServerPropertiesField = value;
            }
        }
        
        public DownloadUserAccountsRequest DownloadUserAccounts {
            get {
                return this.downloadUserAccountsField;
            }
            set {
                this.downloadUserAccountsField = value;
            }
        }
        
        public DownloadVendorsRequest DownloadVendors {
            get {
                return this.downloadVendorsField;
            }
            set {
                this.downloadVendorsField = value;
            }
        }
        
        public GetActivatedSystemsRequest GetActivatedSystems {
            get {
                return this.getActivatedSystemsField;
            }
            set {
                this.getActivatedSystemsField = value;
            }
        }
        
        public GetActivationAttemptsSchemaRequest GetActivationAttemptsSchema {
            get {
                return this.getActivationAttemptsSchemaField;
            }
            set {
                this.getActivationAttemptsSchemaField = value;
            }
        }

        /// <summary>
        /// Begins the GetActivationKey family, which includes the FromLegacyKey, FromOrder,
        /// FromUserData and WithExpiryDate forms that follow. Every form is matched by its whole
        /// name, so this property receives only an element named exactly GetActivationKey.
        /// </summary>
        public GetActivationKeyRequest GetActivationKey {
            get {
                return this.getActivationKeyField;
            }
            set {
                this.getActivationKeyField = value;
            }
        }
        
        public GetActivationKeyFromLegacyKeyRequest GetActivationKeyFromLegacyKey {
            get {
                return this.getActivationKeyFromLegacyKeyField;
            }
            set {
                this.getActivationKeyFromLegacyKeyField = value;
            }
        }
        
        public GetActivationKeyFromOrderRequest GetActivationKeyFromOrder {
            get {
                return this.getActivationKeyFromOrderField;
            }
            set {
                this.getActivationKeyFromOrderField = value;
            }
        }

        public GetActivationKeyFromUserDataRequest GetActivationKeyFromUserData {
            get {
                return this.getActivationKeyFromUserDataField;
            }
            set {
                this.getActivationKeyFromUserDataField = value;
            }
        }

        public GetActivationKeyWithExpiryDateRequest GetActivationKeyWithExpiryDate {
            get {
                return this.getActivationKeyWithExpiryDateField;
            }
            set {
                this.getActivationKeyWithExpiryDateField = value;
            }
        }

        /// <summary>
        /// GetActivationLog, its Http form, GetActivationLogLicenseInfo and GetActivationLogSchema
        /// each have their own storage. A body can carry any subset of them, and each is read back
        /// from its own property.
        /// </summary>
        public GetActivationLogRequest GetActivationLog {
            get {
                return this.getActivationLogField;
            }
            set {
                this.getActivationLogField = value;
            }
        }
        
        public GetActivationLogHttpRequest GetActivationLogHttp {
            get {
                return this.getActivationLogHttpField;
            }
            set {
                this.getActivationLogHttpField = value;
            }
        }
        
        public GetActivationLogLicenseInfoRequest GetActivationLogLicenseInfo {
            get {
                return this.getActivationLogLicenseInfoField;
            }
            set {
                this.getActivationLogLicenseInfoField = value;
            }
        }
        
        public GetActivationLogSchemaRequest GetActivationLogSchema {
            get {
                return this.getActivationLogSchemaField;
            }
            set {
                this.getActivationLogSchemaField = value;
            }
        }
        
        public GetAnalyticsInfoRequest GetAnalyticsInfo {
            get {
                return this.getAnalyticsInfoField;
            }
            set {
                this.getAnalyticsInfoField = value;
            }
        }
        
        public GetAnalyticsInstallsHttpRequest GetAnalyticsInstallsHttp {
            get {
                return this.getAnalyticsInstallsHttpField;
            }
            set {
                this.getAnalyticsInstallsHttpField = value;
            }
        }
        
        public GetAnalyticsInstallsSchemaRequest GetAnalyticsInstallsSchema {
            get {
                return this.getAnalyticsInstallsSchemaField;
            }
            set {
                this.getAnalyticsInstallsSchemaField = value;
            }
        }
        
        public GetAuditTrailSchemaRequest GetAuditTrailSchema {
            get {
                return this.getAuditTrailSchemaField;
            }
            set {
                this.getAuditTrailSchemaField = value;
            }
        }
        
        public GetBannedEmailProvidersRequest GetBannedEmailProviders {
            get {
                return this.getBannedEmailProvidersField;
            }
            set {
                this.getBannedEmailProvidersField = value;
            }
        }
        
        public GetCompressedDataSetRequest GetCompressedDataSet {
            get {
                return this.getCompressedDataSetField;
            }
            set {
                this.getCompressedDataSetField = value;
            }
        }
        
        public GetCompressedDataSetExRequest GetCompressedDataSetEx {
            get {
                return this.getCompressedDataSetExField;
            }
            set {
                this.getCompressedDataSetExField = value;
            }
        }
        
        public GetCustomersEmailsRequest GetCustomersEmails {
            get {
                return this.getCustomersEmailsField;
            }
            set {
                this.getCustomersEmailsField = value;
            }
        }
        
        public GetCustomersInfoRequest GetCustomersInfo {
            get {
                return this.getCustomersInfoField;
            }
            set {
                this.getCustomersInfoField = value;
            }
        }
        
        public GetCustomersSchemaRequest GetCustomersSchema {
            get {
                return this.getCustomersSchemaField;
            }
            set {
                this.getCustomersSchemaField = value;
            }
        }
        
        /// <summary>
        /// The dashboard slots come in two pairs, GetDashboardInfo with its Ex form and
        /// GetDashboardLicenseInfo with its Ex form. All four are separate elements.
        /// </summary>
        public GetDashboardInfoRequest GetDashboardInfo {
            get {
                return this.getDashboardInfoField;
            }
            set {
                this.getDashboardInfoField = value;
            }
        }
        
        public GetDashboardInfoExRequest GetDashboardInfoEx {
            get {
                return this.getDashboardInfoExField;
            }
            set {
                this.getDashboardInfoExField = value;
            }
        }
        
        public GetDashboardLicenseInfoRequest GetDashboardLicenseInfo {
            get {
                return this.getDashboardLicenseInfoField;
            }
            set {
                this.getDashboardLicenseInfoField = value;
            }
        }
        
        public GetDashboardLicenseInfoExRequest GetDashboardLicenseInfoEx {
            get {
                return this.getDashboardLicenseInfoExField;
            }
            set {
                this.getDashboardLicenseInfoExField = value;
            }
        }
        
        public GetLicensesHttpRequest GetLicensesHttp {
            get {
                return this.getLicensesHttpField;
            }
            set {
                this.getLicensesHttpField = value;
            }
        }
        
        public GetRecentOrdersHttpRequest GetRecentOrdersHttp {
            get {
                return this.getRecentOrdersHttpField;
            }
            set {
                this.getRecentOrdersHttpField = value;
            }
        }
        
        /// <summary>
        /// The Ping property near the top and this one are read and written independently. Both can
        /// be set on one body, and each is emitted only when not null.
        /// </summary>
        public PingHttpRequest PingHttp {
            get {
                return this.pingHttpField;
            }
            set {
                this.pingHttpField = value;
            }
        }
        
        public ReleaseLicenseHttpRequest ReleaseLicenseHttp {
            get {
                return this.releaseLicenseHttpField;
            }
            set {
                this.releaseLicenseHttpField = value;
            }
        }
        
        public ReleasePortalCALRequest ReleasePortalCAL {
            get {
                return this.releasePortalCALField;
            }
            set {
                this.releasePortalCALField = value;
            }
        }
        
        public ReleasePortalLicenseKeyRequest ReleasePortalLicenseKey {
            get {
                return this.releasePortalLicenseKeyField;
            }
            set {
                this.releasePortalLicenseKeyField = value;
            }
        }

        public RemoteLogEventRequest RemoteLogEvent {
            get {
                return this.remoteLogEventField;
            }
            set {
                this.remoteLogEventField = value;
            }
        }

        public RenewSubscriptionHttpRequest RenewSubscriptionHttp {
            get {
                return this.renewSubscriptionHttpField;
            }
            set {
                this.renewSubscriptionHttpField = value;
            }
        }

        public RequestAuthorizationCodeForActivationHttpRequest RequestAuthorizationCodeForActivationHttp {
            get {
                return this.requestAuthorizationCodeForActivationHttpField;
            }
            set {
                this.requestAuthorizationCodeForActivationHttpField = value;
            }
        }

        public RetrieveActivationKeyHttpRequest RetrieveActivationKeyHttp {
            get {
                return this.retrieveActivationKeyHttpField;
            }
            set {
                this.retrieveActivationKeyHttpField = value;
            }
        }

        public RevokeLicenseHttpRequest RevokeLicenseHttp {
            get {
                return this.revokeLicenseHttpField;
            }
            set {
                this.revokeLicenseHttpField = value;
            }
        }
        
        public SubscribeToMailListHttpRequest SubscribeToMailListHttp {
            get {
                return this.subscribeToMailListHttpField;
            }
            set {
                this.subscribeToMailListHttpField = value;
            }
        }
        
        /// <summary>
        /// The element name is taken from this property exactly as it is spelled here. Renaming the
        /// property would change the element the serializer reads and writes, and bodies that use
        /// the current name would no longer bind to it.
        /// </summary>
        public UnacrhiveLicensesRequest UnacrhiveLicenses {
            get {
                return this.unacrhiveLicensesField;
            }
            set {
                this.unacrhiveLicensesField = value;
            }
        }
        
        public UnlockUserAccountRequest UnlockUserAccount {
            get {
                return this.unlockUserAccountField;
            }
            set {
                this.unlockUserAccountField = value;
            }
        }
        
        public UpdateCustomerOrganizationRequest UpdateCustomerOrganization {
            get {
                return this.updateCustomerOrganizationField;
            }
            set {
                this.updateCustomerOrganizationField = value;
            }
        }
        
        public UpdateCustomersOrganizationByDomainRequest UpdateCustomersOrganizationByDomain {
            get {
                return this.updateCustomersOrganizationByDomainField;
            }
            set {
                this.updateCustomersOrganizationByDomainField = value;
            }
        }
        
        /// <summary>
        /// UpdateDataSet and UpdateDataSetEx join the data-set slots declared earlier. Like them,
        /// each is an independent nullable slot that only its own element name can fill.
        /// </summary>
        public UpdateDataSetRequest UpdateDataSet {
            get {
                return this.updateDataSetField;
            }
            set {
                this.updateDataSetField = value;
            }
        }
        
        public UpdateDataSetExRequest UpdateDataSetEx {
            get {
                return this.updateDataSetExField;
            }
            set {
                this.updateDataSetExField = value;
            }
        }
        
        public UpdateLicenseHttpRequest UpdateLicenseHttp {
            get {
                return this.updateLicenseHttpField;
            }
            set {
                this.updateLicenseHttpField = value;
            }
        }
        
        public UpdatePrivacyConsentHttpRequest UpdatePrivacyConsentHttp {
            get {
                return this.updatePrivacyConsentHttpField;
            }
            set {
                this.updatePrivacyConsentHttpField = value;
            }
        }
        
        public ValidateLicenseHttpRequest ValidateLicenseHttp {
            get {
                return this.validateLicenseHttpField;
            }
            set {
                this.validateLicenseHttpField = value;
            }
        }
        
        /// <summary>
        /// This and ActivateLicenseKeyFromArgs below share the FromArgs ending but have separate
        /// request types, fields and element names. Setting one has no bearing on the other.
        /// </summary>
        public CreateActivationKeyFromArgsRequest CreateActivationKeyFromArgs {
            get {
                return this.createActivationKeyFromArgsField;
            }
            set {
                this.createActivationKeyFromArgsField = value;
            }
        }

        /// <summary>
        /// The Ex5 form of ActivateKeyForUser. It is declared far from the earlier forms, but since
        /// binding is by name, its position only affects the order in which the writer may emit it.
        /// </summary>
        public ActivateKeyForUserEx5Request ActivateKeyForUserEx5 {
            get {
                return this.activateKeyForUserEx5Field;
            }
            set {
                this.activateKeyForUserEx5Field = value;
            }
        }

        public ActivateLicenseKeyFromArgsRequest ActivateLicenseKeyFromArgs {
            get {
                return this.activateLicenseKeyFromArgsField;
            }
            set {
                this.activateLicenseKeyFromArgsField = value;
            }
        }

        /// <summary>
        /// When assigning any of these properties, the value must be an instance of the declared
        /// request type. If an instance of a subclass is assigned, XmlSerializer rejects it during
        /// serialization with an InvalidOperationException, unless that subclass has been made
        /// known to the serializer.
        /// </summary>
        public AuthenticateUserRequest AuthenticateUser {
            get {
                return this.authenticateUserField;
            }
            set {
                this.authenticateUserField = value;
            }
        }
        
        /// <summary>
        /// The Ex2 form of UpdateLicenseInfo is declared here rather than next to the plain and Ex
        /// forms. Which element fills it depends only on its name.
        /// </summary>
        public UpdateLicenseInfoEx2Request UpdateLicenseInfoEx2 {
            get {
                return this.updateLicenseInfoEx2Field;
            }
            set {
                this.updateLicenseInfoEx2Field = value;
            }
        }
        
        public GetUserGroupRequest GetUserGroup {
            get {
                return this.getUserGroupField;
            }
            set {
                this.getUserGroupField = value;
            }
        }
        
        public UpdateProductLatestVersionInformationRequest UpdateProductLatestVersionInformation {
            get {
                return this.updateProductLatestVersionInformationField;
            }
            set {
                this.updateProductLatestVersionInformationField = value;
            }
        }
        
        /// <summary>
        /// Separate from DownloadEmailTemplates and UploadEmailTemplates. Its element name adds the
        /// Names suffix, so a DownloadEmailTemplates element never fills this property.
        /// </summary>
        public DownloadEmailTemplatesNamesRequest DownloadEmailTemplatesNames {
            get {
                return this.downloadEmailTemplatesNamesField;
            }
            set {
                this.downloadEmailTemplatesNamesField = value;
            }
        }
        
        public SendMailRequest SendMail {
            get {
                return this.sendMailField;
            }
            set {
                this.sendMailField = value;
            }
        }
        
        public GetDataSetFromFeaturesRequest GetDataSetFromFeatures {
            get {
                return this.getDataSetFromFeaturesField;
            }
            set {
                this.getDataSetFromFeaturesField = value;
            }
        }
        
        /// <summary>
        /// Starts the MobileApp slots: Login, VerifySession with its Ex form, Logout and
        /// ResetSessions. Each is a separate nullable property, and none is set as a side effect of
        /// setting another.
        /// </summary>
        public MobileAppLoginRequest MobileAppLogin {
            get {
                return this.mobileAppLoginField;
            }
            set {
                this.mobileAppLoginField = value;
            }
        }
        
        public MobileAppVerifySessionRequest MobileAppVerifySession {
            get {
                return this.mobileAppVerifySessionField;
            }
            set {
                this.mobileAppVerifySessionField = value;
            }
        }
        
        public MobileAppVerifySessionExRequest MobileAppVerifySessionEx {
            get {
                return this.mobileAppVerifySessionExField;
            }
            set {
                this.mobileAppVerifySessionExField = value;
            }
        }
        
        public MobileAppLogoutRequest MobileAppLogout {
            get {
                return this.mobileAppLogoutField;
            }
            set {
                this.mobileAppLogoutField = value;
            }
        }
        
        /// <summary>
        /// Like every property in the class, this pairs a public getter with a public setter.
        /// XmlSerializer handles only public properties it can both read and write. Removing the
        /// setter from this or any other property would make the serializer skip that element
        /// without raising an error.
        /// </summary>
        public MobileAppResetSessionsRequest MobileAppResetSessions {
            get {
                return this.mobileAppResetSessionsField;
            }
            set {
                this.mobileAppResetSessionsField = value;
            }
        }
    }
}
#pragma warning restore CS1591
