// The response messages of the SOAP operations that WebServiceController fills and part 002 lacks: each derives
// from the XmlResult/XmlResponse/XmlResults base whose member the controller sets, and adds the other members it sets.
using System;

namespace QlmWebService.Model.SOAP
{
    public class ActivateKeyForUserEx5Response : XmlResponse
    {
    }

    public class ActivateLicenseKeyFromArgsResponse : XmlResponse
    {
    }

    public class ActivatePortalCALsResponse : XmlResult
    {
    }

    public class ActivatePortalLicenseKeyResponse : XmlResult
    {
    }

    public class AuthenticateUserResponse : XmlResponse
    {
    }

    public class CreateActivationKeyFromArgsResponse : XmlResponse
    {
    }

    public class DeleteActivationAttemptResponse : XmlResponse
    {
    }

    public class DeleteActivationAttemptsResponse : XmlResponse
    {
    }

    public class DeleteAuditTrailResponse : XmlResponse
    {
    }

    public class DeleteEventsResponse : XmlResponse
    {
    }

    public class DeleteIllegalComputerResponse : XmlResult
    {
    }

    public class DeleteLicenseFromHistoryTableExResponse : XmlResult
    {
    }

    public class DeleteLicenseFromHistoryTableResponse : XmlResult
    {
    }

    public class DeleteLicenseResponse : XmlResult
    {
    }

    public class DeleteLicenseSettingsTemplateResponse : XmlResponse
    {
    }

    public class DeleteMultipleActivationsKeyLicenseExResponse : XmlResult
    {
    }

    public class DeleteMultipleActivationsKeyLicenseResponse : XmlResult
    {
    }

    public class DeleteOrganizationResponse : XmlResponse
    {
    }

    public class DeleteSingleActivationKeyLicenseResponse : XmlResult
    {
    }

    public class DeleteUserAccountResponse : XmlResult
    {
    }

    public class DeleteUserExResponse : XmlResult
    {
    }

    public class DeleteUserResponse : XmlResult
    {
    }

    public class DownloadAffiliatesResponse : XmlResult
    {
        public DateTime lastAffiliateUpdate { get; set; }
        public string eDataSet { get; set; }
    }

    public class DownloadComputerPropertiesResponse : XmlResult
    {
        public string eDataSet { get; set; }
    }

    public class DownloadECommerceProvidersResponse : XmlResult
    {
        public string eProvidersXml { get; set; }
    }

    public class DownloadEmailTemplatesNamesResponse : XmlResult
    {
        public string emailTemplatesNames { get; set; }
    }

    public class DownloadEmailTemplatesResponse : XmlResult
    {
        public byte[] emailTemplates { get; set; }
    }

    public class DownloadOrganizationsResponse : XmlResult
    {
        public DateTime lastUpdate { get; set; }
        public string eDataSet { get; set; }
    }

    public class DownloadProductsResponse : XmlResult
    {
        public DateTime lastProductUpdate { get; set; }
        public string eDataSet { get; set; }
    }

    public class DownloadQueriesExResponse : XmlResult
    {
        public string eDataSet { get; set; }
        public DateTime lastQueriesUpdate { get; set; }
    }

    public class DownloadQueriesResponse : XmlResult
    {
        public string eDataSet { get; set; }
    }

    public class DownloadServerPropertiesResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class DownloadUserAccountsResponse : XmlResult
    {
        public string eDataSet { get; set; }
    }

    public class DownloadVendorsResponse : XmlResult
    {
        public string eDataSet { get; set; }
        public DateTime lastVendorUpdate { get; set; }
    }

    public class GetActivatedSystemsResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetActivationAttemptsSchemaResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetActivationKeyFromLegacyKeyResponse : XmlResponse
    {
    }

    public class GetActivationKeyFromOrderResponse : XmlResponse
    {
    }

    public class GetActivationKeyFromUserDataResponse : XmlResponse
    {
    }

    public class GetActivationLogLicenseInfoResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetActivationLogResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetActivationLogSchemaResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetAnalyticsInfoResponse
    {
        [System.Xml.Serialization.XmlElement("ai")] // the body member the clients' GetAnalyticsInfoResponse reads
        public QlmLicenseLib.AnalyticsInfo AnalyticsInfo { get; set; }
    }

    public class GetAnalyticsInstallsSchemaResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetAuditTrailSchemaResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetBannedEmailProvidersResponse : XmlResult
    {
        public System.Collections.Specialized.StringCollection bannedEmailProviders { get; set; }
    }

    public class GetCompressedDataSetExResponse : XmlResult
    {
        public byte[] compressedDataSet { get; set; }
    }

    public class GetCompressedDataSetResponse : XmlResult
    {
        public byte[] compressedDataSet { get; set; }
    }

    public class GetCustomersEmailsResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetCustomersInfoResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetCustomersSchemaResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetDashboardInfoExResponse : XmlResult
    {
    }

    public class GetDashboardInfoResponse : XmlResult
    {
    }

    public class GetDashboardLicenseInfoExResponse : XmlResult
    {
    }

    public class GetDashboardLicenseInfoResponse : XmlResult
    {
    }

    public class GetDataSetFromFeaturesResponse : XmlResult
    {
        public string dataSet { get; set; }
    }

    public class GetUserGroupResponse : XmlResult
    {
        public string eDataSet { get; set; }
    }

    public class LogToAuditTrailResponse : XmlResponse
    {
    }

    public class MobileAppLoginResponse : XmlResponse
    {
    }

    public class MobileAppLogoutResponse : XmlResponse
    {
    }

    public class MobileAppResetSessionsResponse : XmlResponse
    {
    }

    public class MobileAppVerifySessionExResponse : XmlResponse
    {
    }

    public class MobileAppVerifySessionResponse : XmlResponse
    {
    }

    public class ReactivateLicenseEx2Response : XmlResponse
    {
    }

    public class ReactivateLicenseExResponse : XmlResponse
    {
    }

    public class ReactivateLicenseResponse : XmlResponse
    {
    }

    public class ReleaseKeyEx2Response : XmlResult
    {
    }

    public class ReleaseKeyEx3Response : XmlResult
    {
    }

    public class ReleaseKeyEx4Response : XmlResult
    {
    }

    public class ReleaseKeyExResponse : XmlResult
    {
    }

    public class ReleaseKeyResponse : XmlResult
    {
    }

    public class ReleasePortalCALResponse : XmlResult
    {
    }

    public class ReleasePortalLicenseKeyResponse : XmlResult
    {
    }

    public class RemoteLogEventResponse
    {
    }

    public class RemoveInstallResponse : XmlResponse
    {
    }

    public class RenewMaintenancePlanExResponse : XmlResponse
    {
    }

    public class RenewSubscriptionEx2Response : XmlResponse
    {
    }

    public class RenewSubscriptionExResponse : XmlResponse
    {
    }

    public class RenewSubscriptionResponse : XmlResponse
    {
    }

    public class RequestAuthorizationCodeForActivationExResponse : XmlResponse
    {
    }

    public class RequestAuthorizationCodeForActivationResponse : XmlResponse
    {
    }

    public class ResolveIllegalComputerResponse : XmlResult
    {
    }

    public class SendMailResponse : XmlResult
    {
    }

    public class SetFloatingLicenseLocationResponse : XmlResult
    {
    }

    public class SetMaintenancePlanRenewalDateResponse : XmlResponse
    {
    }

    public class SetProductPropertiesResponse : XmlResponse
    {
    }

    public class SetServerPropertiesResponse : XmlResult
    {
    }

    public class SetServerPropertyResponse : XmlResult
    {
    }

    public class SetUserDataInActivationLogResponse : XmlResponse
    {
    }

    public class SetUserDataResponse : XmlResponse
    {
    }

    public class SubscribeToMailListResponse : XmlResponse
    {
    }

    public class UnacrhiveLicensesResponse : XmlResult
    {
    }

    public class UnlockUserAccountResponse : XmlResult
    {
    }

    public class UpdateCustomerOrganizationResponse : XmlResult
    {
    }

    public class UpdateCustomersOrganizationByDomainResponse : XmlResult
    {
    }

    public class UpdateDataSetExResponse : XmlResult
    {
    }

    public class UpdateDataSetResponse : XmlResult
    {
    }

    public class UpdateLicenseInfoEx2Response : XmlResponse
    {
        public string dataSet { get; set; }
    }

    public class UpdateLicenseInfoExResponse : XmlResponse
    {
    }

    public class UpdateLicenseInfoResponse : XmlResponse
    {
    }

    public class UpdateLicenseSettingsTemplateResponse : XmlResponse
    {
    }

    public class UpdateLoggingLevelResponse : XmlResult
    {
    }

    public class UpdateOrderStatusResponse : XmlResponse
    {
    }

    public class UpdateOrganizationContactsResponse : XmlResult
    {
    }

    public class UpdateOrganizationResponse : XmlResponse
    {
    }

    public class UpdatePrivacyConsentResponse : XmlResult
    {
    }

    public class UpdateProductLatestVersionInformationResponse : XmlResult
    {
    }

    public class UpdateUserAccountResponse : XmlResult
    {
    }

    public class UpdateUserEx2Response : XmlResponse
    {
    }

    public class UpdateUserEx3Response : XmlResponse
    {
    }

    public class UpdateUserEx4Response : XmlResponse
    {
    }

    public class UpdateUserExResponse : XmlResponse
    {
    }

    public class UpdateUserResponse : XmlResponse
    {
    }

    public class UpgradeDatabaseResponse : XmlResponse
    {
    }

    public class UpgradeLicenseExResponse : XmlResponse
    {
    }

    public class UpgradeProductPropertiesResponse : XmlResponse
    {
    }

    public class UploadAffiliatesResponse : XmlResult
    {
    }

    public class UploadComputerPropertiesResponse : XmlResult
    {
    }

    public class UploadECommerceProvidersResponse : XmlResult
    {
    }

    public class UploadEmailTemplatesResponse : XmlResult
    {
    }

    public class UploadOrganizationsResponse : XmlResult
    {
    }

    public class UploadProductsEx2Response : XmlResult
    {
    }

    public class UploadProductsExResponse : XmlResult
    {
    }

    public class UploadProductsResponse : XmlResult
    {
    }

    public class UploadQueriesResponse : XmlResult
    {
    }

    public class UploadServerPropertiesExResponse : XmlResult
    {
    }

    public class UploadServerPropertiesResponse : XmlResult
    {
    }

    public class UploadUserAccountsResponse : XmlResult
    {
    }

    public class UploadVendorsResponse : XmlResult
    {
    }

    public class UsesAdminEncryptionResponse : XmlResults
    {
    }

    public class ValidateDbConnectionResponse : XmlResults
    {
    }

    public class ValidateEncryptionResponse : XmlResults
    {
    }

    public class ValidateExtensionLicenseResponse : XmlResult
    {
    }

    public class ValidateLicenseKeyEx2Response : XmlResponse
    {
    }

    public class ValidateLicenseKeyExResponse : XmlResponse
    {
    }

    public class ValidateLicenseKeyResponse : XmlResponse
    {
    }

    public class ValidateProductsXmlResponse : XmlResults
    {
    }

    public class ValidateQlmDllResponse : XmlResults
    {
    }

    public class ValidateQlmProvidersResponse : XmlResults
    {
    }

}
