// The service contract of the licence server's SOAP interface (missing from every part; 005 held
// 25 of its operations). Written from the operations that QlmServiceSoapClient (this folder) calls
// through its channel, one per client call, with the message types that the client builds.
namespace QlmAspService {

    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", ConfigurationName="QlmAspService.QlmServiceSoap")]
    public interface QlmServiceSoap {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUserEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateUserExResponse> UpdateUserExAsync(UpdateUserExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUserEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateUserEx2Response> UpdateUserEx2Async(UpdateUserEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUserEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateUserEx3Response> UpdateUserEx3Async(UpdateUserEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUserEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateUserEx4Response> UpdateUserEx4Async(UpdateUserEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateLicenseHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ValidateLicenseHttpResponse> ValidateLicenseHttpAsync(ValidateLicenseHttpRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RenewSubscription", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RenewSubscriptionResponse> RenewSubscriptionAsync(RenewSubscriptionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RenewSubscriptionEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RenewSubscriptionExResponse> RenewSubscriptionExAsync(RenewSubscriptionExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RenewSubscriptionEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RenewSubscriptionEx2Response> RenewSubscriptionEx2Async(RenewSubscriptionEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationKeyFromOrder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(GetActivationKeyFromOrderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationKeyFromUserData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(GetActivationKeyFromUserDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationKeyFromLegacyKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(GetActivationKeyFromLegacyKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLatestEligibleVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(GetLatestEligibleVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLatestVersion", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetLatestVersionResponse> GetLatestVersionAsync(GetLatestVersionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetProductFeatures", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetProductFeaturesResponse> GetProductFeaturesAsync(GetProductFeaturesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleaseKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleaseKeyResponse> ReleaseKeyAsync(ReleaseKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleaseKeyEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleaseKeyExResponse> ReleaseKeyExAsync(ReleaseKeyExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleaseKeyEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleaseKeyEx2Response> ReleaseKeyEx2Async(ReleaseKeyEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleaseKeyEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleaseKeyEx3Response> ReleaseKeyEx3Async(ReleaseKeyEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleaseKeyEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleaseKeyEx4Response> ReleaseKeyEx4Async(ReleaseKeyEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateCustomersOrganizationByDomain", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateCustomersOrganizationByDomainResponse> UpdateCustomersOrganizationByDomainAsync(UpdateCustomersOrganizationByDomainRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateCustomerOrganization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateCustomerOrganizationResponse> UpdateCustomerOrganizationAsync(UpdateCustomerOrganizationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateOrganizationContacts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateOrganizationContactsResponse> UpdateOrganizationContactsAsync(UpdateOrganizationContactsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetVendorID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetVendorIDResponse> GetVendorIDAsync(GetVendorIDRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateProductLatestVersionInformation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateProductLatestVersionInformationResponse> UpdateProductLatestVersionInformationAsync(UpdateProductLatestVersionInformationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadProductsEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadProductsEx2Response> UploadProductsEx2Async(UploadProductsEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadProductsEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadProductsExResponse> UploadProductsExAsync(UploadProductsExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadProducts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadProductsResponse> UploadProductsAsync(UploadProductsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadQueries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadQueriesResponse> UploadQueriesAsync(UploadQueriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadServerProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadServerPropertiesResponse> UploadServerPropertiesAsync(UploadServerPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadServerPropertiesEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadServerPropertiesExResponse> UploadServerPropertiesExAsync(UploadServerPropertiesExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetServerProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SetServerPropertiesResponse> SetServerPropertiesAsync(SetServerPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetServerProperty", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SetServerPropertyResponse> SetServerPropertyAsync(SetServerPropertyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadUserAccounts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadUserAccountsResponse> UploadUserAccountsAsync(UploadUserAccountsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UnlockUserAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UnlockUserAccountResponse> UnlockUserAccountAsync(UnlockUserAccountRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateUserAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateUserAccountResponse> CreateUserAccountAsync(CreateUserAccountRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUserAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateUserAccountResponse> UpdateUserAccountAsync(UpdateUserAccountRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteUserAccount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteUserAccountResponse> DeleteUserAccountAsync(DeleteUserAccountRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadAffiliates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadAffiliatesResponse> UploadAffiliatesAsync(UploadAffiliatesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadOrganizations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadOrganizationsResponse> UploadOrganizationsAsync(UploadOrganizationsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadVendors", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadVendorsResponse> UploadVendorsAsync(UploadVendorsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadECommerceProviders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadECommerceProvidersResponse> UploadECommerceProvidersAsync(UploadECommerceProvidersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteLicenseResponse> DeleteLicenseAsync(DeleteLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteLicenseFromHistoryTable", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableResponse> DeleteLicenseFromHistoryTableAsync(DeleteLicenseFromHistoryTableRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteLicenseFromHistoryTableEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteLicenseFromHistoryTableExResponse> DeleteLicenseFromHistoryTableExAsync(DeleteLicenseFromHistoryTableExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteMultipleActivationsKeyLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseResponse> DeleteMultipleActivationsKeyLicenseAsync(DeleteMultipleActivationsKeyLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteSingleActivationKeyLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteSingleActivationKeyLicenseResponse> DeleteSingleActivationKeyLicenseAsync(DeleteSingleActivationKeyLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteMultipleActivationsKeyLicenseEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteMultipleActivationsKeyLicenseExResponse> DeleteMultipleActivationsKeyLicenseExAsync(DeleteMultipleActivationsKeyLicenseExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ResolveIllegalComputer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.ResolveIllegalComputerResponse> ResolveIllegalComputerAsync(QlmAspService.ResolveIllegalComputerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteIllegalComputer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.DeleteIllegalComputerResponse> DeleteIllegalComputerAsync(QlmAspService.DeleteIllegalComputerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/EnableGeneric", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.EnableGenericResponse> EnableGenericAsync(QlmAspService.EnableGenericRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetAnalyticsInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInfoResponse> GetAnalyticsInfoAsync(QlmAspService.GetAnalyticsInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetUserData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.SetUserDataResponse> SetUserDataAsync(QlmAspService.SetUserDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetUserDataInActivationLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmAspService.SetUserDataInActivationLogRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetProductProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.SetProductPropertiesResponse> SetProductPropertiesAsync(QlmAspService.SetProductPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpgradeProductProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmAspService.UpgradeProductPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadEmailTemplates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.UploadEmailTemplatesResponse> UploadEmailTemplatesAsync(QlmAspService.UploadEmailTemplatesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SendMail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.SendMailResponse> SendMailAsync(QlmAspService.SendMailRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetProductInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetProductInfoResponse> GetProductInfoAsync(QlmAspService.GetProductInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateDataSet", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.UpdateDataSetResponse> UpdateDataSetAsync(QlmAspService.UpdateDataSetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateDataSetEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.UpdateDataSetExResponse> UpdateDataSetExAsync(QlmAspService.UpdateDataSetExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDashboardInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoResponse> GetDashboardInfoAsync(QlmAspService.GetDashboardInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDashboardInfoEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardInfoExResponse> GetDashboardInfoExAsync(QlmAspService.GetDashboardInfoExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDashboardLicenseInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoResponse> GetDashboardLicenseInfoAsync(QlmAspService.GetDashboardLicenseInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDashboardLicenseInfoEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDashboardLicenseInfoExResponse> GetDashboardLicenseInfoExAsync(QlmAspService.GetDashboardLicenseInfoExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateDbConnection", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.ValidateDbConnectionResponse> ValidateDbConnectionAsync(QlmAspService.ValidateDbConnectionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateQlmDll", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmDllResponse> ValidateQlmDllAsync(QlmAspService.ValidateQlmDllRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateProductsXml", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.ValidateProductsXmlResponse> ValidateProductsXmlAsync(QlmAspService.ValidateProductsXmlRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateQlmProviders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.ValidateQlmProvidersResponse> ValidateQlmProvidersAsync(QlmAspService.ValidateQlmProvidersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateEncryption", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ValidateEncryptionResponse> ValidateEncryptionAsync(ValidateEncryptionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpgradeDatabase", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpgradeDatabaseResponse> UpgradeDatabaseAsync(UpgradeDatabaseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpgradeDatabaseEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpgradeDatabaseExResponse> UpgradeDatabaseExAsync(UpgradeDatabaseExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateExtensionLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateExtensionLicenseResponse> ActivateExtensionLicenseAsync(ActivateExtensionLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateExtensionLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ValidateExtensionLicenseResponse> ValidateExtensionLicenseAsync(ValidateExtensionLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivatePortalLicenseKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivatePortalLicenseKeyResponse> ActivatePortalLicenseKeyAsync(ActivatePortalLicenseKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleasePortalLicenseKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleasePortalLicenseKeyResponse> ReleasePortalLicenseKeyAsync(ReleasePortalLicenseKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivatePortalCALs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivatePortalCALsResponse> ActivatePortalCALsAsync(ActivatePortalCALsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleasePortalCAL", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReleasePortalCALResponse> ReleasePortalCALAsync(ReleasePortalCALRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateLoggingLevel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateLoggingLevelResponse> UpdateLoggingLevelAsync(UpdateLoggingLevelRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteEvents", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteEventsResponse> DeleteEventsAsync(DeleteEventsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteAuditTrail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteAuditTrailResponse> DeleteAuditTrailAsync(DeleteAuditTrailRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteActivationAttempts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteActivationAttemptsResponse> DeleteActivationAttemptsAsync(DeleteActivationAttemptsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteActivationAttempt", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteActivationAttemptResponse> DeleteActivationAttemptAsync(DeleteActivationAttemptRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IssueActivationKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IssueActivationKeyResponse> IssueActivationKeyAsync(IssueActivationKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IssueActivationKeyEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IssueActivationKeyExResponse> IssueActivationKeyExAsync(IssueActivationKeyExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IssueActivationKeyEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IssueActivationKeyEx2Response> IssueActivationKeyEx2Async(IssueActivationKeyEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IssueActivationKeyEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IssueActivationKeyEx3Response> IssueActivationKeyEx3Async(IssueActivationKeyEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IssueActivationKeyEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IssueActivationKeyEx4Response> IssueActivationKeyEx4Async(IssueActivationKeyEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IssueActivationKeyEx5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IssueActivationKeyEx5Response> IssueActivationKeyEx5Async(IssueActivationKeyEx5Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateUserResponse> UpdateUserAsync(UpdateUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RenewMaintenancePlanEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RenewMaintenancePlanExResponse> RenewMaintenancePlanExAsync(RenewMaintenancePlanExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SubscribeToMailList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SubscribeToMailListResponse> SubscribeToMailListAsync(SubscribeToMailListRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsAddInstallHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsAddInstallHttpResponse> AnalyticsAddInstallHttpAsync(AnalyticsAddInstallHttpRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsUpdateInstallHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallHttpResponse> AnalyticsUpdateInstallHttpAsync(AnalyticsUpdateInstallHttpRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsUpdateLastAccessedDateHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateHttpResponse> AnalyticsUpdateLastAccessedDateHttpAsync(AnalyticsUpdateLastAccessedDateHttpRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsRemoveInstallHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallHttpResponse> AnalyticsRemoveInstallHttpAsync(AnalyticsRemoveInstallHttpRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddInstall", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddInstallResponse> AddInstallAsync(AddInstallRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsAddInstall", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsAddInstallResponse> AnalyticsAddInstallAsync(AnalyticsAddInstallRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsAddInstallEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsAddInstallExResponse> AnalyticsAddInstallExAsync(AnalyticsAddInstallExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsUpdateInstall", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallResponse> AnalyticsUpdateInstallAsync(AnalyticsUpdateInstallRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsUpdateInstallEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsUpdateInstallExResponse> AnalyticsUpdateInstallExAsync(AnalyticsUpdateInstallExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RemoveInstall", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RemoveInstallResponse> RemoveInstallAsync(RemoveInstallRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsUpdateLastAccessedDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsUpdateLastAccessedDateResponse> AnalyticsUpdateLastAccessedDateAsync(AnalyticsUpdateLastAccessedDateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsRemoveInstall", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsRemoveInstallResponse> AnalyticsRemoveInstallAsync(AnalyticsRemoveInstallRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsDeleteInstall", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallResponse> AnalyticsDeleteInstallAsync(AnalyticsDeleteInstallRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsDeleteInstalls", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsDeleteInstallsResponse> AnalyticsDeleteInstallsAsync(AnalyticsDeleteInstallsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RemoteLogEvent", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RemoteLogEventResponse> RemoteLogEventAsync(RemoteLogEventRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateActivationKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateActivationKeyResponse> CreateActivationKeyAsync(CreateActivationKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateOrder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateOrderResponse> CreateOrderAsync(CreateOrderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateComputerBoundTrialKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyResponse> CreateComputerBoundTrialKeyAsync(CreateComputerBoundTrialKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateComputerBoundTrialKeyEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateComputerBoundTrialKeyExResponse> CreateComputerBoundTrialKeyExAsync(CreateComputerBoundTrialKeyExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateActivationKeyWithExpiryDateEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx4Response> CreateActivationKeyWithExpiryDateEx4Async(CreateActivationKeyWithExpiryDateEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateActivationKeyFromArgs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateActivationKeyFromArgsResponse> CreateActivationKeyFromArgsAsync(CreateActivationKeyFromArgsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateActivationKeyWithExpiryDateEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx3Response> CreateActivationKeyWithExpiryDateEx3Async(CreateActivationKeyWithExpiryDateEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateActivationKeyWithExpiryDateEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateEx2Response> CreateActivationKeyWithExpiryDateEx2Async(CreateActivationKeyWithExpiryDateEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CreateActivationKeyWithExpiryDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CreateActivationKeyWithExpiryDateResponse> CreateActivationKeyWithExpiryDateAsync(CreateActivationKeyWithExpiryDateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateOrderStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateOrderStatusResponse> UpdateOrderStatusAsync(UpdateOrderStatusRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddUserEx5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddUserEx5Response> AddUserEx5Async(AddUserEx5Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddUserEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddUserEx4Response> AddUserEx4Async(AddUserEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddUserEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddUserEx3Response> AddUserEx3Async(AddUserEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddUserEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddUserEx2Response> AddUserEx2Async(AddUserEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddUserEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddUserExResponse> AddUserExAsync(AddUserExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddUserResponse> AddUserAsync(AddUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteUserResponse> DeleteUserAsync(DeleteUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteUserEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteUserExResponse> DeleteUserExAsync(DeleteUserExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddOrganization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddOrganizationResponse> AddOrganizationAsync(AddOrganizationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateOrganization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateOrganizationResponse> UpdateOrganizationAsync(UpdateOrganizationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteOrganization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteOrganizationResponse> DeleteOrganizationAsync(DeleteOrganizationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdatePrivacyConsent", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentResponse> UpdatePrivacyConsentAsync(UpdatePrivacyConsentRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdatePrivacyConsentHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdatePrivacyConsentHttpResponse> UpdatePrivacyConsentHttpAsync(UpdatePrivacyConsentHttpRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpgradeLicenseEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpgradeLicenseExResponse> UpgradeLicenseExAsync(UpgradeLicenseExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyExResponse> ActivateKeyExAsync(ActivateKeyExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyForUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(ActivateKeyForUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyForUserEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(ActivateKeyForUserExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyForUserEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(ActivateKeyForUserEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyForUserEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(ActivateKeyForUserEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyForUserEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> ActivateKeyForUserEx4Async(ActivateKeyForUserEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyForUserEx5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateLicenseKeyFromArgs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateLicenseKeyFromArgsResponse> ActivateLicenseKeyFromArgsAsync(ActivateLicenseKeyFromArgsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReactivateLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReactivateLicenseResponse> ReactivateLicenseAsync(ReactivateLicenseRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReactivateLicenseEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReactivateLicenseExResponse> ReactivateLicenseExAsync(ReactivateLicenseExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReactivateLicenseEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ReactivateLicenseEx2Response> ReactivateLicenseEx2Async(ReactivateLicenseEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByField", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyByFieldResponse> ActivateKeyByFieldAsync(ActivateKeyByFieldRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByEmail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyByEmailResponse> ActivateKeyByEmailAsync(ActivateKeyByEmailRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RequestAuthorizationCodeForActivation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationResponse> RequestAuthorizationCodeForActivationAsync(RequestAuthorizationCodeForActivationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RequestAuthorizationCodeForActivationEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<RequestAuthorizationCodeForActivationExResponse> RequestAuthorizationCodeForActivationExAsync(RequestAuthorizationCodeForActivationExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByAuthorizationCode", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeResponse> ActivateKeyByAuthorizationCodeAsync(ActivateKeyByAuthorizationCodeRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByAuthorizationCodeEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeExResponse> ActivateKeyByAuthorizationCodeExAsync(ActivateKeyByAuthorizationCodeExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByAuthorizationCodeEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyByAuthorizationCodeEx2Response> ActivateKeyByAuthorizationCodeEx2Async(ActivateKeyByAuthorizationCodeEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByBasicAuthentication", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ActivateKeyByBasicAuthenticationResponse> ActivateKeyByBasicAuthenticationAsync(ActivateKeyByBasicAuthenticationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AuthenticateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AuthenticateUserResponse> AuthenticateUserAsync(AuthenticateUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsLicenseKeyValid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsLicenseKeyValidResponse> IsLicenseKeyValidAsync(IsLicenseKeyValidRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsLicenseKeyActivated", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsLicenseKeyActivatedResponse> IsLicenseKeyActivatedAsync(IsLicenseKeyActivatedRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetRemainingActivations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetRemainingActivationsResponse> GetRemainingActivationsAsync(GetRemainingActivationsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetOrderStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetOrderStatusResponse> GetOrderStatusAsync(GetOrderStatusRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/Ping", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<PingResponse> PingAsync(PingRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsIllegalComputer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsIllegalComputerResponse> IsIllegalComputerAsync(IsIllegalComputerRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsIllegalComputerEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsIllegalComputerExResponse> IsIllegalComputerExAsync(IsIllegalComputerExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsIllegalComputerEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsIllegalComputerEx2Response> IsIllegalComputerEx2Async(IsIllegalComputerEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsIllegalComputerEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsIllegalComputerEx3Response> IsIllegalComputerEx3Async(IsIllegalComputerEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UsesAdminEncryption", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UsesAdminEncryptionResponse> UsesAdminEncryptionAsync(UsesAdminEncryptionRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetFloatingLicenseLocation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetFloatingLicenseLocationResponse> GetFloatingLicenseLocationAsync(GetFloatingLicenseLocationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetFloatingLicenseLocation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SetFloatingLicenseLocationResponse> SetFloatingLicenseLocationAsync(SetFloatingLicenseLocationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ArchiveLicenses", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<ArchiveLicensesResponse> ArchiveLicensesAsync(ArchiveLicensesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UnacrhiveLicenses", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UnacrhiveLicensesResponse> UnacrhiveLicensesAsync(UnacrhiveLicensesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UploadComputerProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UploadComputerPropertiesResponse> UploadComputerPropertiesAsync(UploadComputerPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetNonInstalledOrdersCount", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountResponse> GetNonInstalledOrdersCountAsync(GetNonInstalledOrdersCountRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetNonInstalledOrdersCountEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetNonInstalledOrdersCountExResponse> GetNonInstalledOrdersCountExAsync(GetNonInstalledOrdersCountExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CheckOutForOfflineUsage", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CheckOutForOfflineUsageResponse> CheckOutForOfflineUsageAsync(CheckOutForOfflineUsageRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/LogToAuditTrail", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<LogToAuditTrailResponse> LogToAuditTrailAsync(LogToAuditTrailRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AddLicenseSettingsTemplate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AddLicenseSettingsTemplateResponse> AddLicenseSettingsTemplateAsync(AddLicenseSettingsTemplateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DeleteLicenseSettingsTemplate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DeleteLicenseSettingsTemplateResponse> DeleteLicenseSettingsTemplateAsync(DeleteLicenseSettingsTemplateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateLicenseSettingsTemplate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateLicenseSettingsTemplateResponse> UpdateLicenseSettingsTemplateAsync(UpdateLicenseSettingsTemplateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/IsOperationEnabled", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<IsOperationEnabledResponse> IsOperationEnabledAsync(IsOperationEnabledRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateLicenseInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateLicenseInfoResponse> UpdateLicenseInfoAsync(UpdateLicenseInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateLicenseInfoEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateLicenseInfoExResponse> UpdateLicenseInfoExAsync(UpdateLicenseInfoExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SetMaintenancePlanRenewalDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SetMaintenancePlanRenewalDateResponse> SetMaintenancePlanRenewalDateAsync(SetMaintenancePlanRenewalDateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CancelMaintenancePlan", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CancelMaintenancePlanResponse> CancelMaintenancePlanAsync(CancelMaintenancePlanRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/CancelMaintenancePlanByFilter", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<CancelMaintenancePlanByFilterResponse> CancelMaintenancePlanByFilterAsync(CancelMaintenancePlanByFilterRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/SubscribeToMailListHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task SubscribeToMailListHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DisableMaintenancePlanNotificationHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task DisableMaintenancePlanNotificationHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpgradeLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task UpgradeLicenseAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateLicenseHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task UpdateLicenseHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateLicense", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task ValidateLicenseAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseFileHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetLicenseFileHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task ActivateKeyAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RenewSubscriptionHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task RenewSubscriptionHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RenewMaintenancePlan", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task RenewMaintenancePlanAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/QlmWebHookHandler", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task QlmWebHookHandlerAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/EnableMaintenancePlan", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task EnableMaintenancePlanAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ReleaseLicenseHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task ReleaseLicenseHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RevokeLicenseHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task RevokeLicenseHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLatestVersionHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetLatestVersionHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetRecentOrdersHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetRecentOrdersHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicensesHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetLicensesHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationLogHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetActivationLogHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetAnalyticsInstallsHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RetrieveActivationKeyHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetGenericEmailProviders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(GetGenericEmailProvidersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetBannedEmailProviders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(GetBannedEmailProvidersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadQueries", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadQueriesResponse> DownloadQueriesAsync(DownloadQueriesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadQueriesEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadQueriesExResponse> DownloadQueriesExAsync(DownloadQueriesExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerProperty", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerPropertyResponse> GetServerPropertyAsync(GetServerPropertyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerPropertyEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerPropertyExResponse> GetServerPropertyExAsync(GetServerPropertyExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadVendors", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadVendorsResponse> DownloadVendorsAsync(DownloadVendorsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadECommerceProviders", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadECommerceProvidersResponse> DownloadECommerceProvidersAsync(DownloadECommerceProvidersRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadServerProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadServerPropertiesResponse> DownloadServerPropertiesAsync(DownloadServerPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseKeyInformation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetLicenseKeyInformationResponse> GetLicenseKeyInformationAsync(QlmAspService.GetLicenseKeyInformationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseKeyInformationEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetLicenseKeyInformationExResponse> GetLicenseKeyInformationExAsync(QlmAspService.GetLicenseKeyInformationExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetLicenseInfoResponse> GetLicenseInfoAsync(QlmAspService.GetLicenseInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationLogLicenseInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationLogLicenseInfoResponse> GetActivationLogLicenseInfoAsync(QlmAspService.GetActivationLogLicenseInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCustomersInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCustomersInfoResponse> GetCustomersInfoAsync(QlmAspService.GetCustomersInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCustomerInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCustomerInfoResponse> GetCustomerInfoAsync(QlmAspService.GetCustomerInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCustomerInfoFromActivationKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(QlmAspService.GetCustomerInfoFromActivationKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetUserData", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetUserDataResponse> GetUserDataAsync(QlmAspService.GetUserDataRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetUserDataFromActivationLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(QlmAspService.GetUserDataFromActivationLogRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetProductProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetProductPropertiesResponse> GetProductPropertiesAsync(QlmAspService.GetProductPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetOrder", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetOrderResponse> GetOrderAsync(QlmAspService.GetOrderRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadEmailTemplates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.DownloadEmailTemplatesResponse> DownloadEmailTemplatesAsync(QlmAspService.DownloadEmailTemplatesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadEmailTemplatesNames", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.DownloadEmailTemplatesNamesResponse> DownloadEmailTemplatesNamesAsync(QlmAspService.DownloadEmailTemplatesNamesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCompressedDataSet", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCompressedDataSetResponse> GetCompressedDataSetAsync(QlmAspService.GetCompressedDataSetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCompressedDataSetEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCompressedDataSetExResponse> GetCompressedDataSetExAsync(QlmAspService.GetCompressedDataSetExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetTableDataForBackup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetTableDataForBackupResponse> GetTableDataForBackupAsync(QlmAspService.GetTableDataForBackupRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDataSetFromFeatures", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDataSetFromFeaturesResponse> GetDataSetFromFeaturesAsync(QlmAspService.GetDataSetFromFeaturesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDataSet", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDataSetResponse> GetDataSetAsync(QlmAspService.GetDataSetRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDataSetEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDataSetExResponse> GetDataSetExAsync(QlmAspService.GetDataSetExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDataSetEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDataSetEx2Response> GetDataSetEx2Async(QlmAspService.GetDataSetEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetProductByVendorProductID", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetProductByVendorProductIDResponse> GetProductByVendorProductIDAsync(QlmAspService.GetProductByVendorProductIDRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCustomersEmails", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCustomersEmailsResponse> GetCustomersEmailsAsync(QlmAspService.GetCustomersEmailsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseInfoSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetLicenseInfoSchemaResponse> GetLicenseInfoSchemaAsync(QlmAspService.GetLicenseInfoSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetCustomersSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetCustomersSchemaResponse> GetCustomersSchemaAsync(QlmAspService.GetCustomersSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationAttemptsSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationAttemptsSchemaResponse> GetActivationAttemptsSchemaAsync(QlmAspService.GetActivationAttemptsSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationLogSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationLogSchemaResponse> GetActivationLogSchemaAsync(QlmAspService.GetActivationLogSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetAuditTrailSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetAuditTrailSchemaResponse> GetAuditTrailSchemaAsync(QlmAspService.GetAuditTrailSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseHistoryInfoSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetLicenseHistoryInfoSchemaResponse> GetLicenseHistoryInfoSchemaAsync(QlmAspService.GetLicenseHistoryInfoSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetIllegalComputersSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetIllegalComputersSchemaResponse> GetIllegalComputersSchemaAsync(QlmAspService.GetIllegalComputersSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetAnalyticsInstallsSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetAnalyticsInstallsSchemaResponse> GetAnalyticsInstallsSchemaAsync(QlmAspService.GetAnalyticsInstallsSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetDataSetSchema", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<QlmAspService.GetDataSetSchemaResponse> GetDataSetSchemaAsync(QlmAspService.GetDataSetSchemaRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerInfo", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerInfoResponse> GetServerInfoAsync(GetServerInfoRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerInfoEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerInfoExResponse> GetServerInfoExAsync(GetServerInfoExRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerInfoEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerInfoEx2Response> GetServerInfoEx2Async(GetServerInfoEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerInfoEx3", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerInfoEx3Response> GetServerInfoEx3Async(GetServerInfoEx3Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerInfoEx4", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerInfoEx4Response> GetServerInfoEx4Async(GetServerInfoEx4Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetServerInfoEx5", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetServerInfoEx5Response> GetServerInfoEx5Async(GetServerInfoEx5Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetNumberOfPortalCALs", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetNumberOfPortalCALsResponse> GetNumberOfPortalCALsAsync(GetNumberOfPortalCALsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/LogIn", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> LogInAsync(string userName, string ePassword);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/MobileAppLogin", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> MobileAppLoginAsync(string userName, string ePassword, string deviceId, string deviceName, bool forceLogin);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/MobileAppVerifySession", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> MobileAppVerifySessionAsync(string userName, string ePassword, string deviceId);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/MobileAppVerifySessionEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> MobileAppVerifySessionExAsync(string userName, string ePassword, string deviceId, string deviceName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetActivationKeyAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationKeyWithExpiryDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task GetActivationKeyWithExpiryDateAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/RequestAuthorizationCodeForActivationHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task RequestAuthorizationCodeForActivationHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ActivateKeyByAuthorizationCodeHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task ActivateKeyByAuthorizationCodeHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsGetAllInstalls", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsGetAllInstallsResponse> AnalyticsGetAllInstallsAsync(AnalyticsGetAllInstallsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsGetInstallsByDay", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsGetInstallsByDayResponse> AnalyticsGetInstallsByDayAsync(AnalyticsGetInstallsByDayRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/AnalyticsGetUsersPerDay", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<AnalyticsGetUsersPerDayResponse> AnalyticsGetUsersPerDayAsync(AnalyticsGetUsersPerDayRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/TestUrl", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<string> TestUrlAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetOrganization", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetOrganizationResponse> GetOrganizationAsync(GetOrganizationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/MobileAppLogout", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> MobileAppLogoutAsync(string eUserName, string deviceId, string sessionToken);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/MobileAppResetSessions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> MobileAppResetSessionsAsync(string eUserName);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/PingHttp", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task PingHttpAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadComputerProperties", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadComputerPropertiesResponse> DownloadComputerPropertiesAsync(DownloadComputerPropertiesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateLicenseInfoEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<UpdateLicenseInfoEx2Response> UpdateLicenseInfoEx2Async(UpdateLicenseInfoEx2Request request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetMaintenancePlanRenewalDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateResponse> GetMaintenancePlanRenewalDateAsync(GetMaintenancePlanRenewalDateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetMaintenancePlanRenewalDateByComputerKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetMaintenancePlanRenewalDateByComputerKeyResponse> GetMaintenancePlanRenewalDateByComputerKeyAsync(GetMaintenancePlanRenewalDateByComputerKeyRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetSubscriptionExpiryDate", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetSubscriptionExpiryDateResponse> GetSubscriptionExpiryDateAsync(GetSubscriptionExpiryDateRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadProducts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadProductsResponse> DownloadProductsAsync(DownloadProductsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadAffiliates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadAffiliatesResponse> DownloadAffiliatesAsync(DownloadAffiliatesRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetUserGroup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetUserGroupResponse> GetUserGroupAsync(GetUserGroupRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadOrganizations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadOrganizationsResponse> DownloadOrganizationsAsync(DownloadOrganizationsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/UpdateUserInformation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task UpdateUserInformationAsync();

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateLicenseKey", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> ValidateLicenseKeyAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateLicenseKeyEx", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> ValidateLicenseKeyExAsync(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/ValidateLicenseKeyEx2", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> ValidateLicenseKeyEx2Async(string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, string userData1, string aLogUserData1, string affiliateID, string email, int productID, int majorVersion, int minorVersion, bool oaep, bool sign);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetLicenseFile", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="response")]
        System.Threading.Tasks.Task<string> GetLicenseFileAsync(string activationKey, string computerKey, string computerID, int productID, int majorVersion, int minorVersion, bool oaep, bool sign);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivationLog", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetActivationLogResponse> GetActivationLogAsync(GetActivationLogRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetActivatedSystems", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetActivatedSystemsResponse> GetActivatedSystemsAsync(GetActivatedSystemsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/GetOrganizations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<GetOrganizationsResponse> GetOrganizationsAsync(GetOrganizationsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.licensing-vendor.example/qlmweb/DownloadUserAccounts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DownloadUserAccountsResponse> DownloadUserAccountsAsync(DownloadUserAccountsRequest request);
    }
}
