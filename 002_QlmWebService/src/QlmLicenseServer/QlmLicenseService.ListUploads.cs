/*
 * Handles encrypted XML uploads of affiliates, organizations, vendors and e-commerce providers,
 * stores them in the database, and hands an XML reply string back through an out parameter. Each
 * method builds one IsResult, opens the ZenvoTor root and then runs the same gates: the
 * service-enabled property, CheckLicense, and ValidateRequest with the admin encryption key. The
 * first gate that fails writes an error entry and returns. The data-writing calls run only after
 * the matching manager's LoadFromXmlContent accepts the validated text. An exception becomes an
 * error entry with code 3000, and the finally block closes the root and serializes the reply on
 * every path.
 */
using System;
using System.Text; // needed for StringBuilder
using CalneLio;
using QlmServerHelper;
using QlmLicenseLib;
using QlmServerUtils;
using Brilanor;
using CalneLio.CommerceProvidersDsTableAdapters;
using QlmWebService;
using QlmWebService.Properties;

namespace QlmLicenseServer
{
    public partial class QlmLicenseService
    {
        /// <summary>
        /// Applies an encrypted affiliates list. Result is always a single ZenvoTor
        /// element: the finally block closes it and assigns result on every path, early returns
        /// included.
        /// </summary>
        public static void UploadAffiliates(QlmServerHelper.QlmContext qlmContext, string eAffiliatesXml, 
            DateTime updatedUtcDate, out string result)
        {
            // Created outside the try so the finally block can still reach it after an early
            // return or a throw.
            var resXml = new IsResult();
            try
            {
                LogEvent(qlmContext, EFixedEventSource.QlmLicenseService, 2620, QlmLicenseLib.QlmEventType.Information, EFixedRecords.QlmLicenseService, 
                    String.Empty, "[M:UploadAffiliates]");
                // Opened before any check so that every WriteError or WriteResult below lands
                // inside this single root.
                resXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                // check for service availble
                if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, EServerPropertyCodes.EnableUploadAffiliates,
                    Settings.Default.enableUploadAffiliates) == false)
                {
                    // A disabled upload gets the enable-service message with code 7, and the
                    // method returns before the license and request checks run.
                    resXml.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_error_enableservice), 7);
                    return;
                }
                string errorMsg = String.Empty;
                // CheckLicense hands its refusal back in errorMsg; it is written here.
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(resXml, out errorMsg) == false) { resXml.WriteError(errorMsg); return; }
                // now check encryption token
                string fileContent = String.Empty;
                string encResult = String.Empty;
                EServerErrorCode eServerErrorCode;
                // The raw upload is checked against the admin encryption key. On success
                // fileContent receives the XML that the manager parses. On failure encResult and
                // eServerErrorCode carry the message and numeric code that are copied into the
                // reply.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eAffiliatesXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                    EFixedRecords.QlmLicenseService, ref fileContent, ref encResult, out eServerErrorCode))
                {
                    resXml.WriteError(encResult, (int)eServerErrorCode);
                    return;
                }
                // now build new groups
                QlmUserGroupMgr userGroupMgr = new QlmUserGroupMgr(qlmContext);
                // TransferAffiliatesToDb and the last-update refresh run only when the validated
                // XML loads into the group manager.
                if (userGroupMgr.LoadFromXmlContent(fileContent))
                {
                    // The verbose event records the whole validated content, not just a summary.
                    LogEvent(qlmContext, EFixedEventSource.QlmLicenseService, 2625, QlmLicenseLib.QlmEventType.Verbose, 
                        EFixedRecords.QlmLicenseService, String.Empty, fileContent);
                    // The audit level comes from the DiagRestServicesLogLevel server property,
                    // with Settings.Default.loggingLevel passed as the default argument.
                    QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(
                        qlmContext,
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, EServerPropertyCodes.DiagRestServicesLogLevel, Settings.Default.loggingLevel));
                    userGroupMgr.TransferAffiliatesToDb(auditTrailMgr);
                    // The affiliates last-update mark is refreshed after the transfer and before
                    // the success message is written.
                    QlmRestService.QlmLicenseServiceRest.RefreshAffiliatesLastUpdate();
                    resXml.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultsuccess));
                    // Sets the shared Global.RefreshExtensions flag only after a successful
                    // transfer; UploadOrganizations sets the same flag.
                    Global.RefreshExtensions = true;
                }
                else
                {
                    // The no-valid-groups resource is filled with the full validated content, so
                    // both the log and the reply carry the uploaded text.
                    string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidgroups), fileContent);
                    LogEvent(qlmContext, EFixedEventSource.QlmLicenseService, 95, QlmLicenseLib.QlmEventType.Error, 
                        EFixedRecords.QlmLicenseService, String.Empty, logErrMsg);
                    // Written with WriteResult rather than WriteError, so this failure reaches the
                    // caller as a result message with no error code.
                    resXml.WriteResult(logErrMsg);
                }
            }
            catch (Exception failure)
            {
                // Reuses the no-valid-groups resource but inserts the exception message instead of
                // the content.
                string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidgroups), failure.Message);
                LogEvent(qlmContext, EFixedEventSource.QlmLicenseService, 100, QlmLicenseLib.QlmEventType.Error, EFixedRecords.QlmLicenseService, 
                    String.Empty, logErrMsg);
                resXml.WriteError(logErrMsg, 3000);
            }
            finally
            {
                resXml.WriteFullEndElement();
                result = resXml.ToString();
            }
        } // UploadAffiliates

        /// <summary>
        /// Same gate sequence and reply shape as UploadAffiliates, applied to organizations through
        /// QlmOrganizationMgr, with events logged under the QlmLicMgrRestService source.
        /// </summary>
        public static void UploadOrganizations(QlmServerHelper.QlmContext qlmContext, string eOrganizationsXml, DateTime updatedUtcDate, 
            out string result)
        {

            var resXml = new IsResult();
            try
            {
                LogEvent(qlmContext, EFixedEventSource.QlmLicMgrRestService, 5375, QlmLicenseLib.QlmEventType.Information, EFixedRecords.QlmLicenseService, 
                    String.Empty, "[M:UploadOrganizations]");
                // As in the other uploads the root opens first. The enable check below passes a
                // literal true as its last argument, where the other uploads pass a Settings
                // value.
                resXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                // check for service availble
                if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, EServerPropertyCodes.EnableUploadOrganizations,
                    true) == false)
                {
                    resXml.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_error_enableservice), 7);
                    return;
                }
                // A CheckLicense refusal is written as an error without a code argument, unlike
                // the disabled and validation failures.
                string errorMsg = String.Empty;
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(resXml, out errorMsg) == false) { resXml.WriteError(errorMsg); return; }
                // now check encryption token
                string fileContent = String.Empty;
                string encResult = String.Empty;
                EServerErrorCode eServerErrorCode;
                // On failure the message and code from the request check go into the reply
                // unchanged.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eOrganizationsXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                    EFixedRecords.QlmLicenseService, ref fileContent, ref encResult, out eServerErrorCode))
                {
                    resXml.WriteError(encResult, (int)eServerErrorCode);
                    return;
                }
                QlmOrganizationMgr orgMgr = new QlmOrganizationMgr(qlmContext);
                // TransferOrganizationToDb runs only when the validated XML loads into the
                // organization manager.
                if (orgMgr.LoadFromXmlContent(fileContent))
                {
                    LogEvent(qlmContext, EFixedEventSource.QlmLicMgrRestService, 5390, QlmLicenseLib.QlmEventType.Verbose, 
                        EFixedRecords.QlmLicenseService, String.Empty, fileContent);
                    QlmAuditTrailMgr auditTrailMgr = new QlmAuditTrailMgr(
                        qlmContext,
                        QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, EServerPropertyCodes.DiagRestServicesLogLevel, Settings.Default.loggingLevel));
                    // The audit trail manager built just above, with the configured diagnostics
                    // level, is passed into the transfer.
                    orgMgr.TransferOrganizationToDb(auditTrailMgr);
                    resXml.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultsuccess));
                    Global.RefreshExtensions = true;
                    // Unlike the affiliates path, the last-update refresh comes after the success
                    // message and the RefreshExtensions flag, and it takes the context as an
                    // argument.
                    QlmRestService.QlmLicenseServiceRest.RefreshOrganizationsLastUpdate(qlmContext);
                }
                else
                {
                    // The no-valid-organizations resource is filled with the full validated
                    // content and written as a plain result, not an error.
                    string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidorgs), fileContent);
                    LogEvent(qlmContext, EFixedEventSource.QlmLicMgrRestService, 5380, QlmLicenseLib.QlmEventType.Error, EFixedRecords.QlmLicenseService,
                        String.Empty, logErrMsg);
                    resXml.WriteResult(logErrMsg);
                }
            }
            catch (Exception failure)
            {
                // Exceptions reuse the organizations resource with the exception message inserted,
                // and are reported with code 3000.
                string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidorgs), failure.Message);
                LogEvent(qlmContext, EFixedEventSource.QlmLicMgrRestService, 5385, QlmLicenseLib.QlmEventType.Error, 
                    EFixedRecords.QlmLicenseService, String.Empty, logErrMsg);
                resXml.WriteError(logErrMsg, 3000);
            }
            finally
            {
                // The root is closed and result assigned here on every path, the early returns
                // included.
                resXml.WriteFullEndElement();
                result = resXml.ToString();
            }

        }

        /// <summary>
        /// Same gates as the other uploads, but with no entry log event. The vendor list is
        /// replaced as a whole instead of being merged.
        /// </summary>
        public static void UploadVendors(QlmServerHelper.QlmContext qlmContext, string eVendorsXml, DateTime updatedUtcDate, out string result)
        {
            var resXml = new IsResult();
            try
            {
                resXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                // check for service availble
                if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, EServerPropertyCodes.EnableUploadVendors,
                    Settings.Default.enableUploadVendors) == false)
                {
                    resXml.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_error_enableservice), 7);
                    return;
                }
                string errorMsg = String.Empty;
                // A license refusal returns here with the message from CheckLicense and no numeric
                // code.
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(resXml, out errorMsg) == false) { resXml.WriteError(errorMsg); return; }
                // now check encryption token
                string fileContent = String.Empty;
                string encResult = String.Empty;
                EServerErrorCode eServerErrorCode;
                // The validated content is placed in fileContent only when this check passes;
                // otherwise its message and code are returned.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eVendorsXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                    EFixedRecords.QlmLicenseService, ref fileContent, ref encResult, out eServerErrorCode))
                {
                    resXml.WriteError(encResult, (int)eServerErrorCode);
                    return;
                }
                QlmVendorsMgr vendorsMgr = new QlmVendorsMgr(qlmContext);
                // The delete below runs only after the upload parses, so a file that fails to load
                // leaves the stored vendors as they were.
                if (vendorsMgr.LoadFromXmlContent(fileContent))
                {
                    // All stored vendors are deleted and the parsed list is written in their
                    // place. This path takes no audit trail manager and does not set
                    // RefreshExtensions.
                    vendorsMgr.DbDeleteAllVendors();
                    vendorsMgr.TransferVendorsToDb();
                    resXml.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultsuccess));
                }
                else
                {
                    // The no-valid-vendors resource carries the full validated content. It is
                    // logged under the QlmLicenseServiceRestPublicExtensions source and written as
                    // a plain result.
                    string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidvendors), fileContent); 
                    LogEvent(qlmContext, EFixedEventSource.QlmLicenseServiceRestPublicExtensions, 1595, QlmLicenseLib.QlmEventType.Error, 
                        EFixedRecords.QlmLicenseService, String.Empty, logErrMsg);
                    resXml.WriteResult(logErrMsg);
                }
            }
            catch (Exception failure)
            {
                // Exceptions reuse the vendors resource with the exception message inserted and
                // are reported with code 3000.
                string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidvendors), failure.Message);
                LogEvent(qlmContext, EFixedEventSource.QlmLicenseServiceRestPublicExtensions, 1600, QlmLicenseLib.QlmEventType.Error, 
                    EFixedRecords.QlmLicenseService, String.Empty, logErrMsg);
                resXml.WriteError(logErrMsg, 3000);
            }
            finally
            {
                // Closes the root and serializes the reply on every path.
                resXml.WriteFullEndElement();
                result = resXml.ToString();
            }

        }

        /// <summary>
        /// Takes no update date. It applies only the providers that GetDifferences reports,
        /// inserting or updating them row by row through a table adapter.
        /// </summary>
        public static void UploadECommerceProviders(QlmServerHelper.QlmContext qlmContext, string eProvidersXml, out string result)
        {
            var resXml = new IsResult();
            try
            {
                resXml.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads
                if (QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, EServerPropertyCodes.EnableUploadECommerceProviders,
                    Settings.Default.enableUploadECommerceProviders) == false)
                {
                    resXml.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_error_enableservice), 7);
                    return;
                }
                string errorMsg = String.Empty;
                // As in the other uploads, the license message goes into the reply without a
                // numeric code.
                if (QlmRestService.QlmLicenseServiceRest.CheckLicense(resXml, out errorMsg) == false) { resXml.WriteError(errorMsg); return; }
                // now check encryption token
                string fileContent = String.Empty;
                string encResult = String.Empty;
                EServerErrorCode eServerErrorCode;
                // Only validated content reaches the provider manager; otherwise the returned
                // message and code are written and the method returns.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, eProvidersXml, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(),
                    EFixedRecords.QlmLicenseService, ref fileContent, ref encResult, out eServerErrorCode))
                {
                    resXml.WriteError(encResult, (int)eServerErrorCode);
                    return;
                }
                // providersMgr holds the uploaded list and is built from GetConnectionString().
                // The table adapter below uses qlmContext.ConnectionString instead.
                QlmProvidersMgr providersMgr = new QlmProvidersMgr(QlmRestService.QlmLicenseServiceRest.GetConnectionString());
                if (providersMgr.LoadFromXmlContent(fileContent))
                {
                    var commerceProviders = new CommerceProvidersTableAdapter();
                    commerceProviders.Connection.ConnectionString = qlmContext.ConnectionString;
                    // currProviders is filled through InitializeCommerceProviders and is the
                    // baseline for the comparison and for the name lookups in the loop.
                    var currProviders = new QlmProvidersMgr(QlmRestService.QlmLicenseServiceRest.GetConnectionString());
                    var diffMsg = new StringBuilder();
                    currProviders.InitializeCommerceProviders(true, ref diffMsg);
                    // Only the providers returned here are written. No delete call exists on this
                    // path, so a provider missing from the upload is left as stored.
                    var differences = providersMgr.GetDifferences(currProviders);
                    foreach (QlmProvider provider in differences)
                    {
                        // A plain password is replaced by the GetResource output, built from the
                        // plain license key and AppDef.sEncryptKey, and then flagged as encrypted.
                        // An empty password stays as it is with the flag false, so 0 is stored.
                        if (provider.PwdEncrypted == false)
                        {
                            if (!String.IsNullOrEmpty(provider.Password))
                            {
                                provider.Password = QlmLicenseLib.IsLangResource.GetResource(provider.Password, QlmLicenseLib.LicenseKeyCache.ToPlainString(QlmLicenseLib.LicenseKeyCache.GetLicenseKey()), QlmLicenseLib.AppDef.sEncryptKey);
                                provider.PwdEncrypted = true;
                            }
                        }
                        // Whether the provider's name is already known decides between insert and
                        // update. The name is also the last argument that identifies the row to
                        // UpdateCommerceProvider.
                        if (!currProviders.ContainsProviderByName(provider.ProviderName))
                        {
                            // Convert.ToInt32 turns the flag into 1 or 0. Only the insert passes
                            // QlmActivationKey and QlmComputerKey.
                            commerceProviders.Insert(provider.ProviderName, provider.ProviderClass,
                                provider.ProviderDll, provider.User, provider.Password, Convert.ToInt32(provider.PwdEncrypted),
                                provider.Enabled, provider.Url,
                                provider.ApiKey, provider.SharedKey, provider.QlmActivationKey,
                                provider.QlmComputerKey);
                            // Each insert writes an audit entry with the provider's Diff and the
                            // calling user under Server_Extension_Added. Updates use
                            // Server_Extension_Modified.
                            QlmRestService.QlmLicenseServiceRest.WriteAuditTrail(qlmContext, provider.Diff, QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Extension_Added);
                        }
                        else
                        {
                            commerceProviders.UpdateCommerceProvider(provider.ProviderClass, provider.ProviderDll,
                                provider.User, provider.Password, Convert.ToInt32(provider.PwdEncrypted),
                                provider.Enabled, provider.Url, provider.ApiKey, provider.SharedKey, 
                                provider.ProviderName);
                            QlmRestService.QlmLicenseServiceRest.WriteAuditTrail(qlmContext, provider.Diff, QlmRestService.QlmLicenseServiceRest.GetCallingUser(qlmContext), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_Extension_Modified);
                        }
                    }
                    // Written only after the loop completes. A throw partway through skips this
                    // line, and the catch writes code 3000 instead.
                    resXml.WriteResult(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultsuccess));
                }
                else
                {
                    // The no-valid-extensions resource is filled with the full validated content
                    // and written as a plain result, not an error.
                    string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidextensions), fileContent); 
                    LogEvent(qlmContext, EFixedEventSource.QlmLicMgrRestService, 705, QlmLicenseLib.QlmEventType.Error, 
                        EFixedRecords.QlmLicenseService, String.Empty, logErrMsg);
                    resXml.WriteResult(logErrMsg);
                }
            }
            catch (Exception failure)
            {
                // Exceptions reuse the extensions resource with the exception message inserted.
                string logErrMsg = StrUtils.StringMsgParams(QlmRestService.QlmLicenseServiceRest.GetResource(RESID.qlmlicenseservice_resultnovalidextensions), failure.Message);
                LogEvent(qlmContext, EFixedEventSource.QlmLicMgrRestService, 710, QlmLicenseLib.QlmEventType.Error, 
                    EFixedRecords.QlmLicenseService, String.Empty, logErrMsg);
                resXml.WriteError(logErrMsg, 3000);
            }
            finally
            {
                // Closes the root and assigns result on every path.
                resXml.WriteFullEndElement();
                result = resXml.ToString();
            }

        }
    }
}
