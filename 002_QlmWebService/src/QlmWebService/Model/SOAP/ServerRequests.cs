// The request messages of the SOAP operations that SOAPRequestBody names and part 002 lacks: one class per
// operation, with the fields that WebServiceController reads, typed as the QlmLicenseService parameters they
// are handed to (customer and organisation records as the library's QlmLicenseLib.QlmCustomerInfo and QlmOrganizationInfo, whose XML form is the SOAP data type's).
using System;

namespace QlmWebService.Model.SOAP
{
    public class ActivateKeyForUserEx2Request
    {
        public string eActivationKey { get; set; }
        public string email { get; set; }
        public string pcid { get; set; }
        public string computerName { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string qlmVersion { get; set; }
        public string userData1 { get; set; }
        public string affiliateID { get; set; }
        public int computerType { get; set; }
        public bool privacyConsent { get; set; }
    }

    public class ActivateKeyForUserEx3Request
    {
        public string eActivationKey { get; set; }
        public string email { get; set; }
        public string pcid { get; set; }
        public string computerName { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string qlmVersion { get; set; }
        public string userData1 { get; set; }
        public string affiliateID { get; set; }
        public int computerType { get; set; }
        public string clientVersion { get; set; }
        public bool privacyConsent { get; set; }
    }

    public class ActivateKeyForUserEx4Request
    {
        public string eActivationKey { get; set; }
        public string email { get; set; }
        public string pcid { get; set; }
        public string computerName { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string qlmVersion { get; set; }
        public string userData1 { get; set; }
        public string affiliateID { get; set; }
        public int computerType { get; set; }
        public bool incrementActivationCount { get; set; }
        public string clientVersion { get; set; }
        public bool privacyConsent { get; set; }
    }

    public class ActivateKeyForUserExRequest
    {
        public string eActivationKey { get; set; }
        public string email { get; set; }
        public string pcid { get; set; }
        public string computerName { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string qlmVersion { get; set; }
        public string userData1 { get; set; }
        public string affiliateID { get; set; }
        public int computerType { get; set; }
    }

    public class ActivateKeyForUserRequest
    {
        public string eActivationKey { get; set; }
        public string email { get; set; }
        public string pcid { get; set; }
        public string computerName { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string qlmVersion { get; set; }
        public string userData1 { get; set; }
        public string affiliateID { get; set; }
    }

    public class AddInstallRequest
    {
        public string eSoftwareVersion { get; set; }
        public string osVersion { get; set; }
        public string computerName { get; set; }
        public string computerID { get; set; }
        public string activationKey { get; set; }
        public string computerKey { get; set; }
        public bool trial { get; set; }
        public string productName { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
    }

    public class AddLicenseSettingsTemplateRequest
    {
        public string eTemplateName { get; set; }
        public string templateCategory { get; set; }
        public string licenseInfoXml { get; set; }
    }

    public class AddOrganizationRequest
    {
        public QlmLicenseLib.QlmOrganizationInfo organizationInfo { get; set; }
    }

    public class AddUserEx2Request
    {
        public string customerName { get; set; }
        public string eCustomerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
        public string affiliateID { get; set; }
        public bool privacyConsent { get; set; }
        public bool updateIfExists { get; set; }
        public string organizationID { get; set; }
    }

    public class AddUserEx3Request
    {
        public string customerName { get; set; }
        public string eCustomerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
        public string affiliateID { get; set; }
        public bool privacyConsent { get; set; }
        public bool updateIfExists { get; set; }
        public int organizationID { get; set; }
    }

    public class AddUserEx4Request
    {
        public QlmLicenseLib.QlmCustomerInfo customerInfo { get; set; }
        public bool updateIfExists { get; set; }
        public string createUserAccount { get; set; }
    }

    public class AddUserEx5Request
    {
        public QlmLicenseLib.QlmCustomerInfo customerInfo { get; set; }
        public bool updateIfExists { get; set; }
        public bool createUserAccount { get; set; }
    }

    public class AddUserExRequest
    {
        public string customerName { get; set; }
        public string eCustomerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
        public string affiliateID { get; set; }
        public bool updateIfExists { get; set; }
    }

    public class AddUserRequest
    {
        public string customerName { get; set; }
        public string eCustomerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
    }

    public class AnalyticsAddInstallExRequest
    {
        public string eSoftwareVersion { get; set; }
        public string osVersion { get; set; }
        public string computerName { get; set; }
        public string computerID { get; set; }
        public string activationKey { get; set; }
        public string computerKey { get; set; }
        public bool trial { get; set; }
        public string productName { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string customData1 { get; set; }
        public string customData2 { get; set; }
        public string customData3 { get; set; }
    }

    public class AnalyticsAddInstallHttpRequest
    {
    }

    public class AnalyticsAddInstallRequest
    {
        public string eSoftwareVersion { get; set; }
        public string osVersion { get; set; }
        public string computerName { get; set; }
        public string computerID { get; set; }
        public string activationKey { get; set; }
        public string computerKey { get; set; }
        public bool trial { get; set; }
        public string productName { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
    }

    public class AnalyticsDeleteInstallRequest
    {
        public string eInstallID { get; set; }
    }

    public class AnalyticsDeleteInstallsRequest
    {
        public string eFilter { get; set; }
    }

    public class AnalyticsGetAllInstallsRequest
    {
        public string eFilter { get; set; }
    }

    public class AnalyticsGetInstallsByDayRequest
    {
        public string eFilter { get; set; }
        public string dateField { get; set; }
    }

    public class AnalyticsGetUsersPerDayRequest
    {
        public string eFilter { get; set; }
        public string dateField { get; set; }
    }

    public class AnalyticsRemoveInstallHttpRequest
    {
    }

    public class AnalyticsRemoveInstallRequest
    {
        public string eInstallID { get; set; }
    }

    public class AnalyticsUpdateInstallRequest
    {
        public string eInstallID { get; set; }
        public string softwareVersion { get; set; }
        public string osVersion { get; set; }
        public string computerName { get; set; }
        public string computerID { get; set; }
        public string activationKey { get; set; }
        public string computerKey { get; set; }
        public bool trial { get; set; }
        public string productName { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
    }

    public class ReleaseKeyEx4Request
    {
        public string fieldName { get; set; }
        public string eFieldValue { get; set; }
        public string computerID { get; set; }
        public string computerKey { get; set; }
        public bool logRelease { get; set; }
        public bool useActivationCount { get; set; }
        public bool adminMode { get; set; }
    }

    public class RemoveInstallRequest
    {
        public string eInstallID { get; set; }
    }

    public class RenewMaintenancePlanExRequest
    {
        public string eActivationKey { get; set; }
        public DateTime renewalDate { get; set; }
    }

    public class RenewMaintenancePlanRequest
    {
    }

    public class RenewSubscriptionEx2Request
    {
        public string eActivationKey { get; set; }
        public DateTime expDate { get; set; }
        public int quantity { get; set; }
        public bool floating { get; set; }
        public string productProperties { get; set; }
        public string qlmVersion { get; set; }
    }

    public class RenewSubscriptionExRequest
    {
        public string eActivationKey { get; set; }
        public DateTime expDate { get; set; }
        public int quantity { get; set; }
        public bool floating { get; set; }
        public string productProperties { get; set; }
    }

    public class RenewSubscriptionRequest
    {
        public string eActivationKey { get; set; }
        public DateTime expDate { get; set; }
    }

    public class RequestAuthorizationCodeForActivationExRequest
    {
        public string eEmail { get; set; }
        public string mobile { get; set; }
        public string pcid { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string accessToken { get; set; }
        public int authProvider { get; set; }
    }

    public class RequestAuthorizationCodeForActivationRequest
    {
        public string eEmail { get; set; }
        public string mobile { get; set; }
        public string pcid { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
    }

    public class ResolveIllegalComputerRequest
    {
        public string computerKey { get; set; }
        public string activationKey { get; set; }
    }

    public class SetFloatingLicenseLocationRequest
    {
        public string eActivationKey { get; set; }
        public string location { get; set; }
    }

    public class SetMaintenancePlanRenewalDateRequest
    {
        public string eActivationKey { get; set; }
        public DateTime maintenanceRenewalDate { get; set; }
    }

    public class SetProductPropertiesRequest
    {
        public string eActivationKey { get; set; }
        public string productProperties { get; set; }
    }

    public class SetServerPropertiesRequest
    {
        public String ePropertiesXml { get; set; }
    }

    public class SetServerPropertyRequest
    {
        public String ePropertyName { get; set; }
        public String propertyCategory { get; set; }
        public String value { get; set; }
    }

    public class SetUserDataInActivationLogRequest
    {
        public string eActivationKey { get; set; }
        public string computerID { get; set; }
        public string userData { get; set; }
    }

    public class SetUserDataRequest
    {
        public string eActivationKey { get; set; }
        public string userData { get; set; }
    }

    public class SubscribeToMailListRequest
    {
        public string eCustomerEmail { get; set; }
        public bool includeInMailList { get; set; }
    }

    public class UpdateLicenseInfoExRequest
    {
        public string eActivationKey { get; set; }
        public string xmlData { get; set; }
        public string tableName { get; set; }
        public string filter { get; set; }
        public string qlmVersion { get; set; }
    }

    public class UpdateLicenseInfoRequest
    {
        public string eActivationKey { get; set; }
        public string xmlData { get; set; }
        public string tableName { get; set; }
        public string filter { get; set; }
    }

    public class UpdateLicenseSettingsTemplateRequest
    {
        public string eTemplateName { get; set; }
        public int templateID { get; set; }
        public string templateCategory { get; set; }
        public string licenseInfoXml { get; set; }
    }

    public class UpdateLoggingLevelRequest
    {
        public int loggingLevel { get; set; }
    }

    public class UpdateOrderStatusRequest
    {
        public string eOrderID { get; set; }
        public int orderStatus { get; set; }
    }

    public class UpdateOrganizationContactsRequest
    {
        public string eOrganization { get; set; }
        public int primaryContactID { get; set; }
        public int secondaryContactID { get; set; }
    }

    public class UpdateOrganizationRequest
    {
        public QlmLicenseLib.QlmOrganizationInfo organizationInfo { get; set; }
    }

    public class UpdatePrivacyConsentRequest
    {
        public string eCustomerEmail { get; set; }
        public bool consent { get; set; }
    }

    public class UpdateUserAccountRequest
    {
        public string eUserAccount { get; set; }
        public QlmServerUtils.QlmUserAccount ua { get; set; }
    }

    public class UpdateUserEx2Request
    {
        public string ePreviousEmail { get; set; }
        public string customerName { get; set; }
        public string customerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
        public string affiliateID { get; set; }
        public bool privacyConsent { get; set; }
    }

    public class UpdateUserEx3Request
    {
        public string ePreviousEmail { get; set; }
        public string customerName { get; set; }
        public string customerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
        public string affiliateID { get; set; }
        public bool privacyConsent { get; set; }
        public int organizationID { get; set; }
    }

    public class UpdateUserEx4Request
    {
        public string ePreviousEmail { get; set; }
        public QlmLicenseLib.QlmCustomerInfo customerInfo { get; set; }
    }

    public class UpdateUserExRequest
    {
        public string ePreviousEmail { get; set; }
        public string customerName { get; set; }
        public string customerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
        public string affiliateID { get; set; }
    }

    public class UpdateUserInformationRequest
    {
    }

    public class UpdateUserRequest
    {
        public string ePreviousEmail { get; set; }
        public string customerName { get; set; }
        public string customerEmail { get; set; }
        public string customerPhone { get; set; }
        public string customerFax { get; set; }
        public string customerMobile { get; set; }
        public string customerCompany { get; set; }
        public string customerAddress1 { get; set; }
        public string customerAddress2 { get; set; }
        public string customerCity { get; set; }
        public string customerState { get; set; }
        public string customerZip { get; set; }
        public string customerCountry { get; set; }
        public string customerIP { get; set; }
        public string customerNotes { get; set; }
        public bool includeInMailList { get; set; }
    }

    public class UpgradeDatabaseRequest
    {
        public string qlmVersion { get; set; }
    }

    public class UpgradeLicenseExRequest
    {
        public string eActivationKey { get; set; }
        public int productID { get; set; }
        public int majorVersion { get; set; }
        public int minorVersion { get; set; }
        public string qlmVersion { get; set; }
        public int[] features { get; set; }
        public DateTime dtExpiry { get; set; }
        public int expiryDuration { get; set; }
        public string comment { get; set; }
    }

    public class UpgradeLicenseRequest
    {
    }

    public class UpgradeProductPropertiesRequest
    {
        public string eFilter { get; set; }
    }

    public class UploadAffiliatesRequest
    {
        public string eAffiliatesXml { get; set; }
        public DateTime updatedUtcDate { get; set; }
    }

    public class UploadComputerPropertiesRequest
    {
        public String ePropertiesXml { get; set; }
    }

    public class UploadECommerceProvidersRequest
    {
        public string eProvidersXml { get; set; }
    }

    public class UploadEmailTemplatesRequest
    {
        public string eVersion { get; set; }
        public byte[] emailTemplates { get; set; }
    }

    public class UploadOrganizationsRequest
    {
        public string eOrganizationsXml { get; set; }
        public DateTime updatedUtcDate { get; set; }
    }

    public class UploadProductsEx2Request
    {
        public string eVersion { get; set; }
        public string productsXml { get; set; }
        public DateTime updatedUtcDate { get; set; }
        public bool overwrite { get; set; }
    }

    public class UploadProductsExRequest
    {
        public string eVersion { get; set; }
        public string productsXml { get; set; }
        public DateTime updatedUtcDate { get; set; }
    }

    public class UploadProductsRequest
    {
        public string eProductsXml { get; set; }
        public DateTime updatedUtcDate { get; set; }
    }

    public class UploadQueriesRequest
    {
        public string eQueriesXml { get; set; }
    }

    public class UploadServerPropertiesExRequest
    {
        public string ePropertiesXml { get; set; }
    }

    public class UploadServerPropertiesRequest
    {
        public string ePropertiesXml { get; set; }
    }

    public class UploadUserAccountsRequest
    {
        public string eUserAccountsXml { get; set; }
    }

    public class UploadVendorsRequest
    {
        public string eVendorsXml { get; set; }
        public DateTime updatedUtcDate { get; set; }
    }

    public class UsesAdminEncryptionRequest
    {
        public String eMethodName { get; set; }
    }

    public class ValidateEncryptionRequest
    {
        public string eCommunicationEncryptionKey { get; set; }
        public string eAdminEncryptionKey { get; set; }
    }

}

namespace QlmWebService.Model
{
    // Handed whole to QlmLicenseServiceRest.GetLatestEligibleVersionSOAP and RevokeLicenseSOAP.
    public class GetLatestEligibleVersionSOAPRequest
    {
        public string ActivationKey { get; set; }
        public string ComputerKey { get; set; }
        public int ProductID { get; set; }
        public int MajorVersion { get; set; }
        public int MinorVersion { get; set; }
    }

    public class RevokeLicenseRequest
    {
        public string OrderId { get; set; }
        public string ReceiptId { get; set; }
        public string ActivationKey { get; set; }
        public bool Revoke { get; set; }
    }
}
