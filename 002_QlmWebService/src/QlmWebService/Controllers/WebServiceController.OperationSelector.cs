/*
 * Routes one SOAP request envelope to a single operation handler of this partial controller. The
 * action calls EnsureContextInitialized, then answers 403 for the whole endpoint unless the server
 * property read through qlmContext under "security"/"enableLegacyWebService" comes back true. It
 * then tests the body's operation properties one at a time in a fixed order, and the first
 * non-null one decides which handler receives the full envelope. A missing body, or a body in
 * which every tested property is null, ends in SOAPOperationNotFound. When a body carries more
 * than one operation element, the order of the tests is the only tie-breaker.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QlmRestService;
using QlmWebService.Model.SOAP;
using SOAP.Model;

namespace QlmWebService.Controllers
{
    public partial class WebServiceController : SOAPControllerBase
    {
        /// <summary>
        /// The action accepts POST only. Consumes limits it to requests whose content type is
        /// application/xml or text/xml, so ASP.NET Core does not select this action for any other
        /// content type. The SOAP library's PayloadRequired filter is attached as well, so it runs
        /// around the action before the dispatch below inspects the envelope.
        /// </summary>
        [HttpPost]
        [Consumes("application/xml", "text/xml")]
        [global::SOAP.Mvc.Filters.PayloadRequired]
        public IActionResult OperationSelector(SOAPRequestEnvelope env)
        {
            // This call comes first because the gate on the next line passes qlmContext. Every
            // outcome below, including the 403 and not-found replies, is produced after this call
            // has run.
            EnsureContextInitialized();
            // Gate for the entire endpoint. The property is read with section "security", key
            // "enableLegacyWebService" and false as the final argument, and only a true result
            // lets the request go on. A false result returns 403 with a plain-text message before
            // the body is looked at, so while the setting is off even Ping and unrecognised
            // requests get 403.
            if (!QlmLicenseServiceRest.GetServerProperty(qlmContext, "security", "enableLegacyWebService", false))
                return StatusCode(403, "The legacy web service is disabled.");
            // Only the body is inspected for routing. Each handler is still passed the whole
            // envelope rather than the matched element, so it reads its own element from env
            // itself.
            SOAPRequestBody body = env.Body;
            // A body that is absent cannot name an operation, so it gets the same not-found reply
            // as a body in which every tested property is null.
            if (body == null)
                return SOAPOperationNotFound();
            // Dispatch rule: each line tests one property and returns as soon as one is non-null,
            // so later properties are never examined. For example, a body carrying both AddUser
            // and UpdateUser is handled by AddUser alone, because AddUser is tested long before
            // UpdateUser. There are 244 tests in the chain, so MobileAppResetSessions, tested
            // last, is reached only after 243 null tests. Ping is tested first and is therefore
            // never shadowed by another element.
            if (body.Ping != null) return Ping(env);
            if (body.ValidateDbConnection != null) return ValidateDbConnection(env);
            // UpgradeDatabaseEx and IssueActivationKeyEx5 are tested near the top, well ahead of
            // UpgradeDatabase and IssueActivationKey further down. A body carrying both an element
            // of this pair and its base-named element is therefore routed to the Ex handler.
            if (body.UpgradeDatabaseEx != null) return UpgradeDatabaseEx(env);
            if (body.IssueActivationKeyEx5 != null) return IssueActivationKeyEx5(env);
            // The ActivateKeyByAuthorizationCode, Ex and Ex2 elements are separate properties,
            // tested base first. A body holding only the Ex2 element fails the first two tests and
            // reaches ActivateKeyByAuthorizationCodeEx2.
            if (body.ActivateKeyByAuthorizationCode != null) return ActivateKeyByAuthorizationCode(env);
            if (body.ActivateKeyByAuthorizationCodeEx != null) return ActivateKeyByAuthorizationCodeEx(env);
            if (body.ActivateKeyByAuthorizationCodeEx2 != null) return ActivateKeyByAuthorizationCodeEx2(env);
            if (body.ActivateKeyByBasicAuthentication != null) return ActivateKeyByBasicAuthentication(env);
            if (body.ActivateKeyByEmail != null) return ActivateKeyByEmail(env);
            if (body.ActivateKeyByField != null) return ActivateKeyByField(env);
            if (body.ActivateKeyEx != null) return ActivateKeyEx(env);
            // ActivateKeyForUser through Ex4 are tested as a contiguous run, base first.
            // ActivateKeyForUserEx5 is not part of this run; it is tested much later, after the
            // extension-license and CreateActivationKeyFromArgs checks.
            if (body.ActivateKeyForUser != null) return ActivateKeyForUser(env);
            if (body.ActivateKeyForUserEx != null) return ActivateKeyForUserEx(env);
            if (body.ActivateKeyForUserEx2 != null) return ActivateKeyForUserEx2(env);
            if (body.ActivateKeyForUserEx3 != null) return ActivateKeyForUserEx3(env);
            if (body.ActivateKeyForUserEx4 != null) return ActivateKeyForUserEx4(env);
            // AddInstall is tested well before RemoveInstall and before the Analytics install
            // elements, so it takes precedence over any of them set in the same body.
            if (body.AddInstall != null) return AddInstall(env);
            if (body.AddLicenseSettingsTemplate != null) return AddLicenseSettingsTemplate(env);
            if (body.AddOrganization != null) return AddOrganization(env);
            // AddUser and its Ex through Ex5 forms are tested in ascending order, so the
            // lowest-numbered element present wins. For example, AddUserEx2 plus AddUserEx4 goes
            // to AddUserEx2.
            if (body.AddUser != null) return AddUser(env);
            if (body.AddUserEx != null) return AddUserEx(env);
            if (body.AddUserEx2 != null) return AddUserEx2(env);
            if (body.AddUserEx3 != null) return AddUserEx3(env);
            if (body.AddUserEx4 != null) return AddUserEx4(env);
            if (body.AddUserEx5 != null) return AddUserEx5(env);
            // Within the Analytics run, each Ex form is tested right after its base form.
            // AnalyticsAddInstall therefore beats AnalyticsAddInstallEx, and
            // AnalyticsUpdateInstall beats AnalyticsUpdateInstallEx, when both are present.
            if (body.AnalyticsAddInstall != null) return AnalyticsAddInstall(env);
            if (body.AnalyticsAddInstallEx != null) return AnalyticsAddInstallEx(env);
            if (body.AnalyticsDeleteInstall != null) return AnalyticsDeleteInstall(env);
            // AnalyticsDeleteInstall and AnalyticsDeleteInstalls are distinct properties that
            // differ by one letter. The singular form is tested first.
            if (body.AnalyticsDeleteInstalls != null) return AnalyticsDeleteInstalls(env);
            if (body.AnalyticsGetAllInstalls != null) return AnalyticsGetAllInstalls(env);
            if (body.AnalyticsGetInstallsByDay != null) return AnalyticsGetInstallsByDay(env);
            if (body.AnalyticsGetUsersPerDay != null) return AnalyticsGetUsersPerDay(env);
            if (body.AnalyticsRemoveInstall != null) return AnalyticsRemoveInstall(env);
            if (body.AnalyticsUpdateInstall != null) return AnalyticsUpdateInstall(env);
            if (body.AnalyticsUpdateInstallEx != null) return AnalyticsUpdateInstallEx(env);
            if (body.AnalyticsUpdateLastAccessedDate != null) return AnalyticsUpdateLastAccessedDate(env);
            // ArchiveLicenses is tested here, far ahead of UnacrhiveLicenses near the end of the
            // chain.
            if (body.ArchiveLicenses != null) return ArchiveLicenses(env);
            if (body.CancelMaintenancePlan != null) return CancelMaintenancePlan(env);
            if (body.CancelMaintenancePlanByFilter != null) return CancelMaintenancePlanByFilter(env);
            if (body.CheckOutForOfflineUsage != null) return CheckOutForOfflineUsage(env);
            // CreateActivationKey is tested before its expiry-date forms. Within that run the
            // tests go from the base name straight to Ex2, Ex3 and Ex4.
            // CreateActivationKeyFromArgs is tested separately near the end.
            if (body.CreateActivationKey != null) return CreateActivationKey(env);
            if (body.CreateActivationKeyWithExpiryDate != null) return CreateActivationKeyWithExpiryDate(env);
            if (body.CreateActivationKeyWithExpiryDateEx2 != null) return CreateActivationKeyWithExpiryDateEx2(env);
            if (body.CreateActivationKeyWithExpiryDateEx3 != null) return CreateActivationKeyWithExpiryDateEx3(env);
            if (body.CreateActivationKeyWithExpiryDateEx4 != null) return CreateActivationKeyWithExpiryDateEx4(env);
            if (body.CreateComputerBoundTrialKey != null) return CreateComputerBoundTrialKey(env);
            if (body.CreateComputerBoundTrialKeyEx != null) return CreateComputerBoundTrialKeyEx(env);
            if (body.CreateOrder != null) return CreateOrder(env);
            if (body.CreateUserAccount != null) return CreateUserAccount(env);
            // GetOrganization is tested here, while GetOrganizations is tested later, after
            // GetOrderStatus. These are separate properties, so the singular element wins if both
            // are set.
            if (body.GetOrganization != null) return GetOrganization(env);
            if (body.GetCustomerInfo != null) return GetCustomerInfo(env);
            if (body.GetCustomerInfoFromActivationKey != null) return GetCustomerInfoFromActivationKey(env);
            if (body.EnableGeneric != null) return EnableGeneric(env);
            // GetDataSet, Ex and Ex2 are tested in ascending order. GetCompressedDataSet,
            // GetCompressedDataSetEx and GetDataSetFromFeatures are separate elements tested much
            // further down.
            if (body.GetDataSet != null) return GetDataSet(env);
            if (body.GetDataSetEx != null) return GetDataSetEx(env);
            if (body.GetDataSetEx2 != null) return GetDataSetEx2(env);
            if (body.GetDataSetSchema != null) return GetDataSetSchema(env);
            if (body.GetFloatingLicenseLocation != null) return GetFloatingLicenseLocation(env);
            if (body.GetGenericEmailProviders != null) return GetGenericEmailProviders(env);
            if (body.GetIllegalComputersSchema != null) return GetIllegalComputersSchema(env);
            if (body.GetLatestEligibleVersion != null) return GetLatestEligibleVersion(env);
            if (body.GetLatestVersion != null) return GetLatestVersion(env);
            if (body.GetLicenseFile != null) return GetLicenseFile(env);
            if (body.GetLicenseHistoryInfoSchema != null) return GetLicenseHistoryInfoSchema(env);
            if (body.GetLicenseInfo != null) return GetLicenseInfo(env);
            if (body.GetLicenseInfoSchema != null) return GetLicenseInfoSchema(env);
            if (body.GetLicenseKeyInformation != null) return GetLicenseKeyInformation(env);
            if (body.GetLicenseKeyInformationEx != null) return GetLicenseKeyInformationEx(env);
            // The ByComputerKey element is tested before GetMaintenancePlanRenewalDate, so the
            // longer-named operation wins when a body carries both.
            if (body.GetMaintenancePlanRenewalDateByComputerKey != null) return GetMaintenancePlanRenewalDateByComputerKey(env);
            if (body.GetMaintenancePlanRenewalDate != null) return GetMaintenancePlanRenewalDate(env);
            if (body.GetNonInstalledOrdersCount != null) return GetNonInstalledOrdersCount(env);
            if (body.GetNonInstalledOrdersCountEx != null) return GetNonInstalledOrdersCountEx(env);
            if (body.GetNumberOfPortalCALs != null) return GetNumberOfPortalCALs(env);
            if (body.GetOrder != null) return GetOrder(env);
            if (body.GetOrderStatus != null) return GetOrderStatus(env);
            if (body.GetOrganizations != null) return GetOrganizations(env);
            if (body.GetProductByVendorProductID != null) return GetProductByVendorProductID(env);
            if (body.GetProductFeatures != null) return GetProductFeatures(env);
            if (body.GetProductInfo != null) return GetProductInfo(env);
            if (body.GetProductProperties != null) return GetProductProperties(env);
            if (body.GetRemainingActivations != null) return GetRemainingActivations(env);
            // The server-info tests run from Ex2 up to Ex5 in ascending order.
            if (body.GetServerInfoEx2 != null) return GetServerInfoEx2(env);
            if (body.GetServerInfoEx3 != null) return GetServerInfoEx3(env);
            if (body.GetServerInfoEx4 != null) return GetServerInfoEx4(env);
            if (body.GetServerInfoEx5 != null) return GetServerInfoEx5(env);
            // This GetServerProperty is the SOAP operation element on the body. It is unrelated to
            // the QlmLicenseServiceRest.GetServerProperty call used by the gate above, which
            // always runs first.
            if (body.GetServerProperty != null) return GetServerProperty(env);
            if (body.GetServerPropertyEx != null) return GetServerPropertyEx(env);
            if (body.GetSubscriptionExpiryDate != null) return GetSubscriptionExpiryDate(env);
            if (body.GetTableDataForBackup != null) return GetTableDataForBackup(env);
            if (body.GetUserData != null) return GetUserData(env);
            if (body.GetUserDataFromActivationLog != null) return GetUserDataFromActivationLog(env);
            if (body.GetVendorID != null) return GetVendorID(env);
            // IsIllegalComputer and its Ex through Ex3 forms are tested in ascending order.
            // ResolveIllegalComputer and DeleteIllegalComputer are tested later and lose to any of
            // these.
            if (body.IsIllegalComputer != null) return IsIllegalComputer(env);
            if (body.IsIllegalComputerEx != null) return IsIllegalComputerEx(env);
            if (body.IsIllegalComputerEx2 != null) return IsIllegalComputerEx2(env);
            if (body.IsIllegalComputerEx3 != null) return IsIllegalComputerEx3(env);
            if (body.IsLicenseKeyActivated != null) return IsLicenseKeyActivated(env);
            if (body.IsLicenseKeyValid != null) return IsLicenseKeyValid(env);
            if (body.IsOperationEnabled != null) return IsOperationEnabled(env);
            // IssueActivationKey through Ex4 are checked only after IssueActivationKeyEx5, tested
            // near the top, was found null.
            if (body.IssueActivationKey != null) return IssueActivationKey(env);
            if (body.IssueActivationKeyEx != null) return IssueActivationKeyEx(env);
            if (body.IssueActivationKeyEx2 != null) return IssueActivationKeyEx2(env);
            if (body.IssueActivationKeyEx3 != null) return IssueActivationKeyEx3(env);
            if (body.IssueActivationKeyEx4 != null) return IssueActivationKeyEx4(env);
            // LogIn is tested here; AuthenticateUser and MobileAppLogin are separate elements
            // tested near the end of the chain.
            if (body.LogIn != null) return LogIn(env);
            if (body.LogToAuditTrail != null) return LogToAuditTrail(env);
            if (body.ReactivateLicense != null) return ReactivateLicense(env);
            if (body.ReactivateLicenseEx != null) return ReactivateLicenseEx(env);
            if (body.ReactivateLicenseEx2 != null) return ReactivateLicenseEx2(env);
            // ReleaseKey through Ex4 are tested in ascending order. ReleasePortalCAL and
            // ReleasePortalLicenseKey are separate elements tested much later.
            if (body.ReleaseKey != null) return ReleaseKey(env);
            if (body.ReleaseKeyEx != null) return ReleaseKeyEx(env);
            if (body.ReleaseKeyEx2 != null) return ReleaseKeyEx2(env);
            if (body.ReleaseKeyEx3 != null) return ReleaseKeyEx3(env);
            if (body.ReleaseKeyEx4 != null) return ReleaseKeyEx4(env);
            if (body.RemoveInstall != null) return RemoveInstall(env);
            // RenewMaintenancePlanEx is tested before the RenewSubscription forms, which then run
            // base, Ex, Ex2.
            if (body.RenewMaintenancePlanEx != null) return RenewMaintenancePlanEx(env);
            if (body.RenewSubscription != null) return RenewSubscription(env);
            if (body.RenewSubscriptionEx != null) return RenewSubscriptionEx(env);
            if (body.RenewSubscriptionEx2 != null) return RenewSubscriptionEx2(env);
            if (body.RequestAuthorizationCodeForActivation != null) return RequestAuthorizationCodeForActivation(env);
            if (body.RequestAuthorizationCodeForActivationEx != null) return RequestAuthorizationCodeForActivationEx(env);
            if (body.ResolveIllegalComputer != null) return ResolveIllegalComputer(env);
            if (body.SetFloatingLicenseLocation != null) return SetFloatingLicenseLocation(env);
            if (body.SetMaintenancePlanRenewalDate != null) return SetMaintenancePlanRenewalDate(env);
            if (body.SetProductProperties != null) return SetProductProperties(env);
            // SetServerProperties is tested before SetServerProperty, so the plural form wins when
            // both are set.
            if (body.SetServerProperties != null) return SetServerProperties(env);
            if (body.SetServerProperty != null) return SetServerProperty(env);
            if (body.SetUserData != null) return SetUserData(env);
            if (body.SetUserDataInActivationLog != null) return SetUserDataInActivationLog(env);
            if (body.SubscribeToMailList != null) return SubscribeToMailList(env);
            // UpdateLicenseInfo and UpdateLicenseInfoEx are tested here, but UpdateLicenseInfoEx2
            // is tested only near the end of the chain.
            if (body.UpdateLicenseInfo != null) return UpdateLicenseInfo(env);
            if (body.UpdateLicenseInfoEx != null) return UpdateLicenseInfoEx(env);
            if (body.UpdateLicenseSettingsTemplate != null) return UpdateLicenseSettingsTemplate(env);
            if (body.UpdateLoggingLevel != null) return UpdateLoggingLevel(env);
            if (body.UpdateOrderStatus != null) return UpdateOrderStatus(env);
            if (body.UpdateOrganization != null) return UpdateOrganization(env);
            if (body.UpdateOrganizationContacts != null) return UpdateOrganizationContacts(env);
            if (body.UpdatePrivacyConsent != null) return UpdatePrivacyConsent(env);
            // UpdateUser, UpdateUserAccount and the UpdateUser Ex forms are interleaved.
            // UpdateUserAccount is tested between UpdateUser and UpdateUserEx.
            if (body.UpdateUser != null) return UpdateUser(env);
            if (body.UpdateUserAccount != null) return UpdateUserAccount(env);
            if (body.UpdateUserEx != null) return UpdateUserEx(env);
            if (body.UpdateUserEx2 != null) return UpdateUserEx2(env);
            if (body.UpdateUserEx3 != null) return UpdateUserEx3(env);
            if (body.UpdateUserEx4 != null) return UpdateUserEx4(env);
            // Reached only when UpgradeDatabaseEx, the third test in the chain, was null.
            if (body.UpgradeDatabase != null) return UpgradeDatabase(env);
            if (body.UpgradeLicenseEx != null) return UpgradeLicenseEx(env);
            if (body.UpgradeProductProperties != null) return UpgradeProductProperties(env);
            // The Upload run tests each base form before its Ex forms. For example, UploadProducts
            // is tested before UploadProductsEx and UploadProductsEx2, and UploadServerProperties
            // before UploadServerPropertiesEx.
            if (body.UploadAffiliates != null) return UploadAffiliates(env);
            if (body.UploadComputerProperties != null) return UploadComputerProperties(env);
            if (body.UploadECommerceProviders != null) return UploadECommerceProviders(env);
            if (body.UploadEmailTemplates != null) return UploadEmailTemplates(env);
            if (body.UploadOrganizations != null) return UploadOrganizations(env);
            if (body.UploadProducts != null) return UploadProducts(env);
            if (body.UploadProductsEx != null) return UploadProductsEx(env);
            if (body.UploadProductsEx2 != null) return UploadProductsEx2(env);
            if (body.UploadQueries != null) return UploadQueries(env);
            if (body.UploadServerProperties != null) return UploadServerProperties(env);
            if (body.UploadServerPropertiesEx != null) return UploadServerPropertiesEx(env);
            if (body.UploadUserAccounts != null) return UploadUserAccounts(env);
            if (body.UploadVendors != null) return UploadVendors(env);
            if (body.UsesAdminEncryption != null) return UsesAdminEncryption(env);
            // ValidateLicenseKey through Ex2 are tested in ascending order.
            // ValidateExtensionLicense is tested just before them.
            if (body.ValidateEncryption != null) return ValidateEncryption(env);
            if (body.ValidateExtensionLicense != null) return ValidateExtensionLicense(env);
            if (body.ValidateLicenseKey != null) return ValidateLicenseKey(env);
            if (body.ValidateLicenseKeyEx != null) return ValidateLicenseKeyEx(env);
            if (body.ValidateLicenseKeyEx2 != null) return ValidateLicenseKeyEx2(env);
            if (body.ValidateProductsXml != null) return ValidateProductsXml(env);
            if (body.ValidateQlmDll != null) return ValidateQlmDll(env);
            if (body.ValidateQlmProviders != null) return ValidateQlmProviders(env);
            // From here the chain continues after the Validate run with the portal, Delete,
            // Download and further Get elements. Position only affects which element wins when
            // several are present.
            if (body.ActivatePortalCALs != null) return ActivatePortalCALs(env);
            if (body.ActivatePortalLicenseKey != null) return ActivatePortalLicenseKey(env);
            // DeleteActivationAttempt is tested before DeleteActivationAttempts. In the same way,
            // each single-item Delete element below is tested before its plural or Ex form.
            if (body.DeleteActivationAttempt != null) return DeleteActivationAttempt(env);
            if (body.DeleteActivationAttempts != null) return DeleteActivationAttempts(env);
            if (body.DeleteAuditTrail != null) return DeleteAuditTrail(env);
            if (body.DeleteEvents != null) return DeleteEvents(env);
            if (body.DeleteIllegalComputer != null) return DeleteIllegalComputer(env);
            if (body.DeleteLicense != null) return DeleteLicense(env);
            if (body.DeleteLicenseFromHistoryTable != null) return DeleteLicenseFromHistoryTable(env);
            if (body.DeleteLicenseFromHistoryTableEx != null) return DeleteLicenseFromHistoryTableEx(env);
            if (body.DeleteLicenseSettingsTemplate != null) return DeleteLicenseSettingsTemplate(env);
            if (body.DeleteMultipleActivationsKeyLicense != null) return DeleteMultipleActivationsKeyLicense(env);
            if (body.DeleteMultipleActivationsKeyLicenseEx != null) return DeleteMultipleActivationsKeyLicenseEx(env);
            if (body.DeleteOrganization != null) return DeleteOrganization(env);
            if (body.DeleteSingleActivationKeyLicense != null) return DeleteSingleActivationKeyLicense(env);
            if (body.DeleteUser != null) return DeleteUser(env);
            if (body.DeleteUserAccount != null) return DeleteUserAccount(env);
            if (body.DeleteUserEx != null) return DeleteUserEx(env);
            // The Download run is tested here. DownloadEmailTemplatesNames is a separate element
            // tested near the end, after DownloadEmailTemplates.
            if (body.DownloadAffiliates != null) return DownloadAffiliates(env);
            if (body.DownloadComputerProperties != null) return DownloadComputerProperties(env);
            if (body.DownloadECommerceProviders != null) return DownloadECommerceProviders(env);
            if (body.DownloadEmailTemplates != null) return DownloadEmailTemplates(env);
            if (body.DownloadOrganizations != null) return DownloadOrganizations(env);
            if (body.DownloadProducts != null) return DownloadProducts(env);
            if (body.DownloadQueries != null) return DownloadQueries(env);
            if (body.DownloadQueriesEx != null) return DownloadQueriesEx(env);
            if (body.DownloadServerProperties != null) return DownloadServerProperties(env);
            if (body.DownloadUserAccounts != null) return DownloadUserAccounts(env);
            if (body.DownloadVendors != null) return DownloadVendors(env);
            // GetActivatedSystems and the other Get elements here come after the earlier Get run,
            // so an element such as GetActivationLog loses to any element tested above it.
            if (body.GetActivatedSystems != null) return GetActivatedSystems(env);
            if (body.GetActivationAttemptsSchema != null) return GetActivationAttemptsSchema(env);
            if (body.GetActivationKeyFromLegacyKey != null) return GetActivationKeyFromLegacyKey(env);
            if (body.GetActivationKeyFromOrder != null) return GetActivationKeyFromOrder(env);
            if (body.GetActivationKeyFromUserData != null) return GetActivationKeyFromUserData(env);
            if (body.GetActivationLog != null) return GetActivationLog(env);
            if (body.GetActivationLogLicenseInfo != null) return GetActivationLogLicenseInfo(env);
            if (body.GetActivationLogSchema != null) return GetActivationLogSchema(env);
            if (body.GetAnalyticsInfo != null) return GetAnalyticsInfo(env);
            if (body.GetAnalyticsInstallsSchema != null) return GetAnalyticsInstallsSchema(env);
            if (body.GetAuditTrailSchema != null) return GetAuditTrailSchema(env);
            if (body.GetBannedEmailProviders != null) return GetBannedEmailProviders(env);
            // GetCompressedDataSet and its Ex form are separate properties from GetDataSet and its
            // forms. Those are tested earlier and win if both kinds are present.
            if (body.GetCompressedDataSet != null) return GetCompressedDataSet(env);
            if (body.GetCompressedDataSetEx != null) return GetCompressedDataSetEx(env);
            if (body.GetCustomersEmails != null) return GetCustomersEmails(env);
            if (body.GetCustomersInfo != null) return GetCustomersInfo(env);
            if (body.GetCustomersSchema != null) return GetCustomersSchema(env);
            // GetDashboardInfo and GetDashboardLicenseInfo each test the base form before Ex.
            if (body.GetDashboardInfo != null) return GetDashboardInfo(env);
            if (body.GetDashboardInfoEx != null) return GetDashboardInfoEx(env);
            if (body.GetDashboardLicenseInfo != null) return GetDashboardLicenseInfo(env);
            if (body.GetDashboardLicenseInfoEx != null) return GetDashboardLicenseInfoEx(env);
            if (body.ReleasePortalCAL != null) return ReleasePortalCAL(env);
            if (body.ReleasePortalLicenseKey != null) return ReleasePortalLicenseKey(env);
            if (body.RemoteLogEvent != null) return RemoteLogEvent(env);
            // UnacrhiveLicenses is matched exactly under this property name, and the handler is
            // called with the same name.
            if (body.UnacrhiveLicenses != null) return UnacrhiveLicenses(env);
            if (body.UnlockUserAccount != null) return UnlockUserAccount(env);
            // UpdateCustomerOrganization is tested before UpdateCustomersOrganizationByDomain,
            // which is a separate property.
            if (body.UpdateCustomerOrganization != null) return UpdateCustomerOrganization(env);
            if (body.UpdateCustomersOrganizationByDomain != null) return UpdateCustomersOrganizationByDomain(env);
            if (body.UpdateDataSet != null) return UpdateDataSet(env);
            if (body.UpdateDataSetEx != null) return UpdateDataSetEx(env);
            // ActivateExtensionLicense is tested after ValidateExtensionLicense, so a body with
            // both goes to the validate handler.
            if (body.ActivateExtensionLicense != null) return ActivateExtensionLicense(env);
            if (body.CreateActivationKeyFromArgs != null) return CreateActivationKeyFromArgs(env);
            // ActivateKeyForUserEx5 is reached only when ActivateKeyForUser through Ex4, tested
            // near the top, were all null.
            if (body.ActivateKeyForUserEx5 != null) return ActivateKeyForUserEx5(env);
            if (body.ActivateLicenseKeyFromArgs != null) return ActivateLicenseKeyFromArgs(env);
            // AuthenticateUser is separate from LogIn, which is tested earlier and wins if both
            // are set.
            if (body.AuthenticateUser != null) return AuthenticateUser(env);
            if (body.UpdateLicenseInfoEx2 != null) return UpdateLicenseInfoEx2(env);
            if (body.GetUserGroup != null) return GetUserGroup(env);
            if (body.UpdateProductLatestVersionInformation != null) return UpdateProductLatestVersionInformation(env);
            if (body.DownloadEmailTemplatesNames != null) return DownloadEmailTemplatesNames(env);
            if (body.SendMail != null) return SendMail(env);
            if (body.GetDataSetFromFeatures != null) return GetDataSetFromFeatures(env);
            // The five MobileApp elements are tested last in the chain. MobileAppVerifySession is
            // tested before MobileAppVerifySessionEx.
            if (body.MobileAppLogin != null) return MobileAppLogin(env);
            if (body.MobileAppVerifySession != null) return MobileAppVerifySession(env);
            if (body.MobileAppVerifySessionEx != null) return MobileAppVerifySessionEx(env);
            if (body.MobileAppLogout != null) return MobileAppLogout(env);
            if (body.MobileAppResetSessions != null) return MobileAppResetSessions(env);
            // Reached only when all 244 tests above found null, so the not-found reply is the same
            // as for a missing body.
            return SOAPOperationNotFound();
        }
    }
}
