// The SOAP plumbing that the envelopes, faults, binders and controllers of part 002 name and that stands nowhere:
// the namespace constants, the request envelopes of each SOAP version, the header, the WS-Security username token,
// the response body with one element per operation, and the SOAP 1.2 fault.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using QlmWebService.Model.SOAP;

namespace SOAP.Model
{
    public static class SOAPConstants
    {
        public const string Envelope11Namespace = "http://schemas.xmlsoap.org/soap/envelope/";
        public const string Envelope12Namespace = "http://www.w3.org/2003/05/soap-envelope";
        public const string SecurityNamespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        public const string DefaultSOAPEnvelopeNamespacePrefix = "soap";
        public const string DefaultSOAPSecurityNamespacePrefix = "wsse";
    }

    [XmlRoot("Envelope", Namespace = SOAPConstants.Envelope11Namespace)]
    public class SOAP1_1RequestEnvelope : SOAPRequestEnvelope
    {
    }

    [XmlRoot("Envelope", Namespace = SOAPConstants.Envelope12Namespace)]
    public class SOAP1_2RequestEnvelope : SOAPRequestEnvelope
    {
    }

    public class SOAPHeader
    {
        [XmlElement(Namespace = SOAPRequestBody.DefaultNamespace)]
        public QlmSoapHeader QlmSoapHeader { get; set; }

        [XmlElement(Namespace = SOAPConstants.SecurityNamespace)]
        public SOAPSecurity Security { get; set; }
    }

    public class SOAPUsernameToken
    {
        public string Username { get; set; }

        public Password Password { get; set; }
    }

    public class SOAP1_2Fault : SOAPFault
    {
        public enum SOAP1_2FaultCodes
        {
            VersionMismatch,
            MustUnderstand,
            DataEncodingUnknown,
            Sender,
            Receiver
        }

        // The WS-Security fault codes, sent as subcodes of Sender.
        public enum SOAP1_2FaultSubCodes
        {
            UnsupportedSecurityToken,
            UnsupportedAlgorithm,
            InvalidSecurity,
            InvalidSecurityToken,
            FailedAuthentication,
            FailedCheck,
            SecurityTokenUnavailable,
            MessageExpired
        }

        public static readonly Dictionary<SOAP1_2FaultSubCodes, string> SOAP1_2FaultSubCodesMessages = new Dictionary<SOAP1_2FaultSubCodes, string>
        {
            { SOAP1_2FaultSubCodes.UnsupportedSecurityToken, "An unsupported token was provided" },
            { SOAP1_2FaultSubCodes.UnsupportedAlgorithm, "An unsupported signature or encryption algorithm was used" },
            { SOAP1_2FaultSubCodes.InvalidSecurity, "An error was discovered processing the <wsse:Security> header" },
            { SOAP1_2FaultSubCodes.InvalidSecurityToken, "An invalid security token was provided" },
            { SOAP1_2FaultSubCodes.FailedAuthentication, "The security token could not be authenticated or authorized" },
            { SOAP1_2FaultSubCodes.FailedCheck, "The signature or decryption was invalid" },
            { SOAP1_2FaultSubCodes.SecurityTokenUnavailable, "Referenced security token could not be retrieved" },
            { SOAP1_2FaultSubCodes.MessageExpired, "The message has expired" },
        };

        protected SOAP1_2Fault()
        {
        }

        public SOAP1_2Fault(FaultCode code, Reason reason)
        {
            Code = code;
            Reason = reason;
        }

        public FaultCode Code { get; set; }

        public Reason Reason { get; set; }

        [XmlIgnore]
        public Uri Node { get; set; }

        [XmlIgnore]
        public Uri Role { get; set; }

        [XmlElement("Node")]
        public string NodeString
        {
            get { return Node?.ToString(); }
            set { Node = value == null ? null : new Uri(value); }
        }

        [XmlElement("Role")]
        public string RoleString
        {
            get { return Role?.ToString(); }
            set { Role = value == null ? null : new Uri(value); }
        }

        public SOAPFaultDetail Detail { get; set; }
    }

    public class SOAP1_2ResponseBody : SOAPResponseBody
    {
        [XmlElement(Namespace = SOAPConstants.Envelope12Namespace)]
        public SOAP1_2Fault Fault { get; set; }

        public SOAP1_2Fault CreateFault(SOAP1_2Fault.SOAP1_2FaultCodes code, Reason reason)
        {
            return CreateFault(new FaultCode(code), reason);
        }

        public SOAP1_2Fault CreateFault(FaultCode code, Reason reason)
        {
            Fault = new SOAP1_2Fault(code, reason);
            return Fault;
        }

        public SOAP1_2Fault CreateFault(SOAP1_2Fault.SOAP1_2FaultSubCodes subcode)
        {
            return CreateFault(new FaultCode(SOAP1_2Fault.SOAP1_2FaultCodes.Sender, subcode), new Reason(SOAP1_2Fault.SOAP1_2FaultSubCodesMessages[subcode]));
        }
    }

    /// <summary>
    /// The body of a SOAP response: one element per operation, named as the operation's response; the controller
    /// sets the one it answers.
    /// </summary>
    [XmlType(Namespace = SOAPRequestBody.DefaultNamespace)]
    public abstract class SOAPResponseBody
    {
        public ActivateExtensionLicenseResponse ActivateExtensionLicenseResponse { get; set; }
        public ActivateKeyByAuthorizationCodeEx2Response ActivateKeyByAuthorizationCodeEx2Response { get; set; }
        public ActivateKeyByAuthorizationCodeExResponse ActivateKeyByAuthorizationCodeExResponse { get; set; }
        public ActivateKeyByAuthorizationCodeResponse ActivateKeyByAuthorizationCodeResponse { get; set; }
        public ActivateKeyByBasicAuthenticationResponse ActivateKeyByBasicAuthenticationResponse { get; set; }
        public ActivateKeyByEmailResponse ActivateKeyByEmailResponse { get; set; }
        public ActivateKeyByFieldResponse ActivateKeyByFieldResponse { get; set; }
        public ActivateKeyExResponse ActivateKeyExResponse { get; set; }
        public ActivateKeyForUserEx2Response ActivateKeyForUserEx2Response { get; set; }
        public ActivateKeyForUserEx3Response ActivateKeyForUserEx3Response { get; set; }
        public ActivateKeyForUserEx4Response ActivateKeyForUserEx4Response { get; set; }
        public ActivateKeyForUserEx5Response ActivateKeyForUserEx5Response { get; set; }
        public ActivateKeyForUserExResponse ActivateKeyForUserExResponse { get; set; }
        public ActivateKeyForUserResponse ActivateKeyForUserResponse { get; set; }
        public ActivateLicenseKeyFromArgsResponse ActivateLicenseKeyFromArgsResponse { get; set; }
        public ActivatePortalCALsResponse ActivatePortalCALsResponse { get; set; }
        public ActivatePortalLicenseKeyResponse ActivatePortalLicenseKeyResponse { get; set; }
        public AddInstallResponse AddInstallResponse { get; set; }
        public AddLicenseSettingsTemplateResponse AddLicenseSettingsTemplateResponse { get; set; }
        public AddOrganizationResponse AddOrganizationResponse { get; set; }
        public AddUserEx2Response AddUserEx2Response { get; set; }
        public AddUserEx3Response AddUserEx3Response { get; set; }
        public AddUserEx4Response AddUserEx4Response { get; set; }
        public AddUserEx5Response AddUserEx5Response { get; set; }
        public AddUserExResponse AddUserExResponse { get; set; }
        public AddUserResponse AddUserResponse { get; set; }
        public AnalyticsAddInstallExResponse AnalyticsAddInstallExResponse { get; set; }
        public AnalyticsAddInstallResponse AnalyticsAddInstallResponse { get; set; }
        public AnalyticsDeleteInstallResponse AnalyticsDeleteInstallResponse { get; set; }
        public AnalyticsDeleteInstallsResponse AnalyticsDeleteInstallsResponse { get; set; }
        public AnalyticsGetAllInstallsResponse AnalyticsGetAllInstallsResponse { get; set; }
        public AnalyticsGetInstallsByDayResponse AnalyticsGetInstallsByDayResponse { get; set; }
        public AnalyticsGetUsersPerDayResponse AnalyticsGetUsersPerDayResponse { get; set; }
        public AnalyticsRemoveInstallResponse AnalyticsRemoveInstallResponse { get; set; }
        public AnalyticsUpdateInstallExResponse AnalyticsUpdateInstallExResponse { get; set; }
        public AnalyticsUpdateInstallResponse AnalyticsUpdateInstallResponse { get; set; }
        public AnalyticsUpdateLastAccessedDateResponse AnalyticsUpdateLastAccessedDateResponse { get; set; }
        public ArchiveLicensesResponse ArchiveLicensesResponse { get; set; }
        public AuthenticateUserResponse AuthenticateUserResponse { get; set; }
        public CancelMaintenancePlanByFilterResponse CancelMaintenancePlanByFilterResponse { get; set; }
        public CancelMaintenancePlanResponse CancelMaintenancePlanResponse { get; set; }
        public CheckOutForOfflineUsageResponse CheckOutForOfflineUsageResponse { get; set; }
        public CreateActivationKeyFromArgsResponse CreateActivationKeyFromArgsResponse { get; set; }
        public CreateActivationKeyResponse CreateActivationKeyResponse { get; set; }
        public CreateActivationKeyWithExpiryDateEx2Response CreateActivationKeyWithExpiryDateEx2Response { get; set; }
        public CreateActivationKeyWithExpiryDateEx3Response CreateActivationKeyWithExpiryDateEx3Response { get; set; }
        public CreateActivationKeyWithExpiryDateEx4Response CreateActivationKeyWithExpiryDateEx4Response { get; set; }
        public CreateActivationKeyWithExpiryDateResponse CreateActivationKeyWithExpiryDateResponse { get; set; }
        public CreateComputerBoundTrialKeyExResponse CreateComputerBoundTrialKeyExResponse { get; set; }
        public CreateComputerBoundTrialKeyResponse CreateComputerBoundTrialKeyResponse { get; set; }
        public CreateOrderResponse CreateOrderResponse { get; set; }
        public CreateUserAccountResponse CreateUserAccountResponse { get; set; }
        public DeleteActivationAttemptResponse DeleteActivationAttemptResponse { get; set; }
        public DeleteActivationAttemptsResponse DeleteActivationAttemptsResponse { get; set; }
        public DeleteAuditTrailResponse DeleteAuditTrailResponse { get; set; }
        public DeleteEventsResponse DeleteEventsResponse { get; set; }
        public DeleteIllegalComputerResponse DeleteIllegalComputerResponse { get; set; }
        public DeleteLicenseFromHistoryTableExResponse DeleteLicenseFromHistoryTableExResponse { get; set; }
        public DeleteLicenseFromHistoryTableResponse DeleteLicenseFromHistoryTableResponse { get; set; }
        public DeleteLicenseResponse DeleteLicenseResponse { get; set; }
        public DeleteLicenseSettingsTemplateResponse DeleteLicenseSettingsTemplateResponse { get; set; }
        public DeleteMultipleActivationsKeyLicenseExResponse DeleteMultipleActivationsKeyLicenseExResponse { get; set; }
        public DeleteMultipleActivationsKeyLicenseResponse DeleteMultipleActivationsKeyLicenseResponse { get; set; }
        public DeleteOrganizationResponse DeleteOrganizationResponse { get; set; }
        public DeleteSingleActivationKeyLicenseResponse DeleteSingleActivationKeyLicenseResponse { get; set; }
        public DeleteUserAccountResponse DeleteUserAccountResponse { get; set; }
        public DeleteUserExResponse DeleteUserExResponse { get; set; }
        public DeleteUserResponse DeleteUserResponse { get; set; }
        public DownloadAffiliatesResponse DownloadAffiliatesResponse { get; set; }
        public DownloadComputerPropertiesResponse DownloadComputerPropertiesResponse { get; set; }
        public DownloadECommerceProvidersResponse DownloadECommerceProvidersResponse { get; set; }
        public DownloadEmailTemplatesNamesResponse DownloadEmailTemplatesNamesResponse { get; set; }
        public DownloadEmailTemplatesResponse DownloadEmailTemplatesResponse { get; set; }
        public DownloadOrganizationsResponse DownloadOrganizationsResponse { get; set; }
        public DownloadProductsResponse DownloadProductsResponse { get; set; }
        public DownloadQueriesExResponse DownloadQueriesExResponse { get; set; }
        public DownloadQueriesResponse DownloadQueriesResponse { get; set; }
        public DownloadServerPropertiesResponse DownloadServerPropertiesResponse { get; set; }
        public DownloadUserAccountsResponse DownloadUserAccountsResponse { get; set; }
        public DownloadVendorsResponse DownloadVendorsResponse { get; set; }
        public EnableGenericResponse EnableGenericResponse { get; set; }
        public GetActivatedSystemsResponse GetActivatedSystemsResponse { get; set; }
        public GetActivationAttemptsSchemaResponse GetActivationAttemptsSchemaResponse { get; set; }
        public GetActivationKeyFromLegacyKeyResponse GetActivationKeyFromLegacyKeyResponse { get; set; }
        public GetActivationKeyFromOrderResponse GetActivationKeyFromOrderResponse { get; set; }
        public GetActivationKeyFromUserDataResponse GetActivationKeyFromUserDataResponse { get; set; }
        public GetActivationLogLicenseInfoResponse GetActivationLogLicenseInfoResponse { get; set; }
        public GetActivationLogResponse GetActivationLogResponse { get; set; }
        public GetActivationLogSchemaResponse GetActivationLogSchemaResponse { get; set; }
        public GetAnalyticsInfoResponse GetAnalyticsInfoResponse { get; set; }
        public GetAnalyticsInstallsSchemaResponse GetAnalyticsInstallsSchemaResponse { get; set; }
        public GetAuditTrailSchemaResponse GetAuditTrailSchemaResponse { get; set; }
        public GetBannedEmailProvidersResponse GetBannedEmailProvidersResponse { get; set; }
        public GetCompressedDataSetExResponse GetCompressedDataSetExResponse { get; set; }
        public GetCompressedDataSetResponse GetCompressedDataSetResponse { get; set; }
        public GetCustomerInfoFromActivationKeyResponse GetCustomerInfoFromActivationKeyResponse { get; set; }
        public GetCustomerInfoResponse GetCustomerInfoResponse { get; set; }
        public GetCustomersEmailsResponse GetCustomersEmailsResponse { get; set; }
        public GetCustomersInfoResponse GetCustomersInfoResponse { get; set; }
        public GetCustomersSchemaResponse GetCustomersSchemaResponse { get; set; }
        public GetDashboardInfoExResponse GetDashboardInfoExResponse { get; set; }
        public GetDashboardInfoResponse GetDashboardInfoResponse { get; set; }
        public GetDashboardLicenseInfoExResponse GetDashboardLicenseInfoExResponse { get; set; }
        public GetDashboardLicenseInfoResponse GetDashboardLicenseInfoResponse { get; set; }
        public GetDataSetEx2Response GetDataSetEx2Response { get; set; }
        public GetDataSetExResponse GetDataSetExResponse { get; set; }
        public GetDataSetFromFeaturesResponse GetDataSetFromFeaturesResponse { get; set; }
        public GetDataSetResponse GetDataSetResponse { get; set; }
        public GetDataSetSchemaResponse GetDataSetSchemaResponse { get; set; }
        public GetFloatingLicenseLocationResponse GetFloatingLicenseLocationResponse { get; set; }
        public GetGenericEmailProvidersResponse GetGenericEmailProvidersResponse { get; set; }
        public GetIllegalComputersSchemaResponse GetIllegalComputersSchemaResponse { get; set; }
        public GetLatestEligibleVersionResponse GetLatestEligibleVersionResponse { get; set; }
        public GetLatestVersionResponse GetLatestVersionResponse { get; set; }
        public GetLicenseFileResponse GetLicenseFileResponse { get; set; }
        public GetLicenseHistoryInfoSchemaResponse GetLicenseHistoryInfoSchemaResponse { get; set; }
        public GetLicenseInfoResponse GetLicenseInfoResponse { get; set; }
        public GetLicenseInfoSchemaResponse GetLicenseInfoSchemaResponse { get; set; }
        public GetLicenseKeyInformationExResponse GetLicenseKeyInformationExResponse { get; set; }
        public GetLicenseKeyInformationResponse GetLicenseKeyInformationResponse { get; set; }
        public GetMaintenancePlanRenewalDateByComputerKeyResponse GetMaintenancePlanRenewalDateByComputerKeyResponse { get; set; }
        public GetMaintenancePlanRenewalDateResponse GetMaintenancePlanRenewalDateResponse { get; set; }
        public GetNonInstalledOrdersCountExResponse GetNonInstalledOrdersCountExResponse { get; set; }
        public GetNonInstalledOrdersCountResponse GetNonInstalledOrdersCountResponse { get; set; }
        public GetNumberOfPortalCALsResponse GetNumberOfPortalCALsResponse { get; set; }
        public GetOrderResponse GetOrderResponse { get; set; }
        public GetOrderStatusResponse GetOrderStatusResponse { get; set; }
        public GetOrganizationResponse GetOrganizationResponse { get; set; }
        public GetOrganizationsResponse GetOrganizationsResponse { get; set; }
        public GetProductByVendorProductIDResponse GetProductByVendorProductIDResponse { get; set; }
        public GetProductFeaturesResponse GetProductFeaturesResponse { get; set; }
        public GetProductInfoResponse GetProductInfoResponse { get; set; }
        public GetProductPropertiesResponse GetProductPropertiesResponse { get; set; }
        public GetRemainingActivationsResponse GetRemainingActivationsResponse { get; set; }
        public GetServerInfoEx2Response GetServerInfoEx2Response { get; set; }
        public GetServerInfoEx3Response GetServerInfoEx3Response { get; set; }
        public GetServerInfoEx4Response GetServerInfoEx4Response { get; set; }
        public GetServerInfoEx5Response GetServerInfoEx5Response { get; set; }
        public GetServerPropertyExResponse GetServerPropertyExResponse { get; set; }
        public GetServerPropertyResponse GetServerPropertyResponse { get; set; }
        public GetSubscriptionExpiryDateResponse GetSubscriptionExpiryDateResponse { get; set; }
        public GetTableDataForBackupResponse GetTableDataForBackupResponse { get; set; }
        public GetUserDataFromActivationLogResponse GetUserDataFromActivationLogResponse { get; set; }
        public GetUserDataResponse GetUserDataResponse { get; set; }
        public GetUserGroupResponse GetUserGroupResponse { get; set; }
        public GetVendorIDResponse GetVendorIDResponse { get; set; }
        public IsIllegalComputerEx2Response IsIllegalComputerEx2Response { get; set; }
        public IsIllegalComputerEx3Response IsIllegalComputerEx3Response { get; set; }
        public IsIllegalComputerExResponse IsIllegalComputerExResponse { get; set; }
        public IsIllegalComputerResponse IsIllegalComputerResponse { get; set; }
        public IsLicenseKeyActivatedResponse IsLicenseKeyActivatedResponse { get; set; }
        public IsLicenseKeyValidResponse IsLicenseKeyValidResponse { get; set; }
        public IsOperationEnabledResponse IsOperationEnabledResponse { get; set; }
        public IssueActivationKeyEx2Response IssueActivationKeyEx2Response { get; set; }
        public IssueActivationKeyEx3Response IssueActivationKeyEx3Response { get; set; }
        public IssueActivationKeyEx4Response IssueActivationKeyEx4Response { get; set; }
        public IssueActivationKeyEx5Response IssueActivationKeyEx5Response { get; set; }
        public IssueActivationKeyExResponse IssueActivationKeyExResponse { get; set; }
        public IssueActivationKeyResponse IssueActivationKeyResponse { get; set; }
        public LogInResponse LogInResponse { get; set; }
        public LogToAuditTrailResponse LogToAuditTrailResponse { get; set; }
        public MobileAppLoginResponse MobileAppLoginResponse { get; set; }
        public MobileAppLogoutResponse MobileAppLogoutResponse { get; set; }
        public MobileAppResetSessionsResponse MobileAppResetSessionsResponse { get; set; }
        public MobileAppVerifySessionExResponse MobileAppVerifySessionExResponse { get; set; }
        public MobileAppVerifySessionResponse MobileAppVerifySessionResponse { get; set; }
        public PingResponse PingResponse { get; set; }
        public ReactivateLicenseEx2Response ReactivateLicenseEx2Response { get; set; }
        public ReactivateLicenseExResponse ReactivateLicenseExResponse { get; set; }
        public ReactivateLicenseResponse ReactivateLicenseResponse { get; set; }
        public ReleaseKeyEx2Response ReleaseKeyEx2Response { get; set; }
        public ReleaseKeyEx3Response ReleaseKeyEx3Response { get; set; }
        public ReleaseKeyEx4Response ReleaseKeyEx4Response { get; set; }
        public ReleaseKeyExResponse ReleaseKeyExResponse { get; set; }
        public ReleaseKeyResponse ReleaseKeyResponse { get; set; }
        public ReleasePortalCALResponse ReleasePortalCALResponse { get; set; }
        public ReleasePortalLicenseKeyResponse ReleasePortalLicenseKeyResponse { get; set; }
        public RemoteLogEventResponse RemoteLogEventResponse { get; set; }
        public RemoveInstallResponse RemoveInstallResponse { get; set; }
        public RenewMaintenancePlanExResponse RenewMaintenancePlanExResponse { get; set; }
        public RenewSubscriptionEx2Response RenewSubscriptionEx2Response { get; set; }
        public RenewSubscriptionExResponse RenewSubscriptionExResponse { get; set; }
        public RenewSubscriptionResponse RenewSubscriptionResponse { get; set; }
        public RequestAuthorizationCodeForActivationExResponse RequestAuthorizationCodeForActivationExResponse { get; set; }
        public RequestAuthorizationCodeForActivationResponse RequestAuthorizationCodeForActivationResponse { get; set; }
        public ResolveIllegalComputerResponse ResolveIllegalComputerResponse { get; set; }
        public SendMailResponse SendMailResponse { get; set; }
        public SetFloatingLicenseLocationResponse SetFloatingLicenseLocationResponse { get; set; }
        public SetMaintenancePlanRenewalDateResponse SetMaintenancePlanRenewalDateResponse { get; set; }
        public SetProductPropertiesResponse SetProductPropertiesResponse { get; set; }
        public SetServerPropertiesResponse SetServerPropertiesResponse { get; set; }
        public SetServerPropertyResponse SetServerPropertyResponse { get; set; }
        public SetUserDataInActivationLogResponse SetUserDataInActivationLogResponse { get; set; }
        public SetUserDataResponse SetUserDataResponse { get; set; }
        public SubscribeToMailListResponse SubscribeToMailListResponse { get; set; }
        public UnacrhiveLicensesResponse UnacrhiveLicensesResponse { get; set; }
        public UnlockUserAccountResponse UnlockUserAccountResponse { get; set; }
        public UpdateCustomerOrganizationResponse UpdateCustomerOrganizationResponse { get; set; }
        public UpdateCustomersOrganizationByDomainResponse UpdateCustomersOrganizationByDomainResponse { get; set; }
        public UpdateDataSetExResponse UpdateDataSetExResponse { get; set; }
        public UpdateDataSetResponse UpdateDataSetResponse { get; set; }
        public UpdateLicenseInfoEx2Response UpdateLicenseInfoEx2Response { get; set; }
        public UpdateLicenseInfoExResponse UpdateLicenseInfoExResponse { get; set; }
        public UpdateLicenseInfoResponse UpdateLicenseInfoResponse { get; set; }
        public UpdateLicenseSettingsTemplateResponse UpdateLicenseSettingsTemplateResponse { get; set; }
        public UpdateLoggingLevelResponse UpdateLoggingLevelResponse { get; set; }
        public UpdateOrderStatusResponse UpdateOrderStatusResponse { get; set; }
        public UpdateOrganizationContactsResponse UpdateOrganizationContactsResponse { get; set; }
        public UpdateOrganizationResponse UpdateOrganizationResponse { get; set; }
        public UpdatePrivacyConsentResponse UpdatePrivacyConsentResponse { get; set; }
        public UpdateProductLatestVersionInformationResponse UpdateProductLatestVersionInformationResponse { get; set; }
        public UpdateUserAccountResponse UpdateUserAccountResponse { get; set; }
        public UpdateUserEx2Response UpdateUserEx2Response { get; set; }
        public UpdateUserEx3Response UpdateUserEx3Response { get; set; }
        public UpdateUserEx4Response UpdateUserEx4Response { get; set; }
        public UpdateUserExResponse UpdateUserExResponse { get; set; }
        public UpdateUserResponse UpdateUserResponse { get; set; }
        public UpgradeDatabaseExResponse UpgradeDatabaseExResponse { get; set; }
        public UpgradeDatabaseResponse UpgradeDatabaseResponse { get; set; }
        public UpgradeLicenseExResponse UpgradeLicenseExResponse { get; set; }
        public UpgradeProductPropertiesResponse UpgradeProductPropertiesResponse { get; set; }
        public UploadAffiliatesResponse UploadAffiliatesResponse { get; set; }
        public UploadComputerPropertiesResponse UploadComputerPropertiesResponse { get; set; }
        public UploadECommerceProvidersResponse UploadECommerceProvidersResponse { get; set; }
        public UploadEmailTemplatesResponse UploadEmailTemplatesResponse { get; set; }
        public UploadOrganizationsResponse UploadOrganizationsResponse { get; set; }
        public UploadProductsEx2Response UploadProductsEx2Response { get; set; }
        public UploadProductsExResponse UploadProductsExResponse { get; set; }
        public UploadProductsResponse UploadProductsResponse { get; set; }
        public UploadQueriesResponse UploadQueriesResponse { get; set; }
        public UploadServerPropertiesExResponse UploadServerPropertiesExResponse { get; set; }
        public UploadServerPropertiesResponse UploadServerPropertiesResponse { get; set; }
        public UploadUserAccountsResponse UploadUserAccountsResponse { get; set; }
        public UploadVendorsResponse UploadVendorsResponse { get; set; }
        public UsesAdminEncryptionResponse UsesAdminEncryptionResponse { get; set; }
        public ValidateDbConnectionResponse ValidateDbConnectionResponse { get; set; }
        public ValidateEncryptionResponse ValidateEncryptionResponse { get; set; }
        public ValidateExtensionLicenseResponse ValidateExtensionLicenseResponse { get; set; }
        public ValidateLicenseKeyEx2Response ValidateLicenseKeyEx2Response { get; set; }
        public ValidateLicenseKeyExResponse ValidateLicenseKeyExResponse { get; set; }
        public ValidateLicenseKeyResponse ValidateLicenseKeyResponse { get; set; }
        public ValidateProductsXmlResponse ValidateProductsXmlResponse { get; set; }
        public ValidateQlmDllResponse ValidateQlmDllResponse { get; set; }
        public ValidateQlmProvidersResponse ValidateQlmProvidersResponse { get; set; }
    }
}
