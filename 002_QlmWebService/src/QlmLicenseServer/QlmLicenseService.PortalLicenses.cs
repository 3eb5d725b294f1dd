/*
 * Handles portal licensing for the license server: activating a product portal license, activating
 * portal CALs, and releasing either kind. The three public methods follow the same order. Each
 * opens an XML element in an IsResult, checks the RegisterLicense server property and validates
 * the encrypted request to get the plain key. It then builds a LicenseCheck with proxy settings
 * from Settings.Default and calls the licensing back end. After a back-end success, the stored
 * DbInfo record is updated through DbInfoTableAdapter on the context's connection string, and
 * Global.RefreshServerInfo is set. Results and errors accumulate in the IsResult, and a finally
 * block closes the element and serializes it into the out result string.
 */
using Resources = QlmWebService.Properties.Resources;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SqlClient;
using QlmWebService.Properties;
using QlmLicenseLib;
using CalneLio;
using QlmWebService;
using QlmLicenseServer;
using System.Reflection;

namespace QlmLicenseServer
{
    /// <summary>
    /// Businesss logic class for the license service
    /// </summary>
    public partial class QlmLicenseService
    {
        #region Private members

        #region ActivatePortalLicense

        /// <summary>
        /// Returns true only when the portal key validates, the product license activates and the
        /// key is stored in the DB; every other path writes an error to isResult and returns false.
        /// Unlike the public methods, it neither opens nor closes a result element, so it writes
        /// into whatever element the caller has open.
        /// </summary>
        private static bool ActivatePortalLicense(QlmServerHelper.QlmContext qlmContext, string portalLicenseKey, Brilanor.IsResult isResult)
        {
            // Filled by ValidatePortalLicense and reported as the error text when validation fails
            // or queryValue comes back false.
            var errorMessage = string.Empty;
            var queryValue = false;
            var activated = false;

            try
            {
                // Receives the text that CheckLicense produces after an activation attempt.
                var userInfo = string.Empty;

                var licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);

                // Get proxy settings
                var proxyData = new QlmProxyData(
                    Settings.Default.useProxy,
                    Settings.Default.proxyUser,
                    Settings.Default.proxyDomain,
                    Settings.Default.proxyPwd,
                    Settings.Default.useProxyHost,
                    Settings.Default.proxyHost,
                    Settings.Default.proxyPort);
                // The proxy is attached before any validation or activation call on this
                // LicenseCheck instance, so those calls use the configured proxy.
                licenseCheck.ProxyData = proxyData;

                // Get the license key from the Portal License Key
                var productLicenseKey = string.Empty;
                var userCALKey = string.Empty;
                // Splits the combined key into its product part and user CAL part. For example, a
                // key "P,C" with CAL part "C" becomes "P" after the Replace below, so only "P" is
                // logged and stored in the DB.
                QLM.Internal.LicenseCheck.ExtractPortalLicenses(portalLicenseKey, out productLicenseKey, out userCALKey);
                // If the portal license key contains an user CAL key then strip it out
                // because it is no longer supported by the ActivatePortalLicense call
                // and needs to be handled by the ActivatePortalCALs call.
                portalLicenseKey = portalLicenseKey.Replace("," + userCALKey, "");

                // NOS-25774
                var computerID = QlmRestService.QlmLicenseServiceRest.GetServerComputerID(
                    QlmServerHelper.QlmContext.GetCurrentContext(qlmContext), licenseCheck);

                // Authenticate the Portal License
                var result = licenseCheck.ValidatePortalLicense(productLicenseKey, userCALKey, computerID,
                    Settings.Default.affiliatesPortalCompatibility, out queryValue, out errorMessage);

                // NOS-25774
                LogEvent(
                    qlmContext,
                    "QlmLicenseService",
                    5420,
                    QlmLicenseLib.QlmEventType.Information,
                    "ActivateLicense",
                    string.Empty,
                    $"ActivatePortalLicense (portal license key = {portalLicenseKey}, computerID = {computerID}, productLicenseKey = {productLicenseKey}, userCALKey = {userCALKey}, useProxy = {proxyData.UseProxy}, useProxyHost = {proxyData.UseProxyHost}, proxyHost = {proxyData.ProxyHost})");

                // Both the validation result and queryValue must be true here, whereas
                // ProcessPortalCALs goes on when either one is true.
                if (result && queryValue)
                {
                    // Activate the product licenses
                    var licenseInfo = new LicenseInfo() as ILicenseInfo;
                    // licenseInfo is passed by ref and supplies the ComputerKey, ErrorMessage,
                    // ServerErrorCode and ExpiryDate used in both branches below; the version
                    // string comes from the entry assembly.
                    var success = licenseCheck.ActivatePortalLicense(productLicenseKey, computerID, Assembly.GetEntryAssembly().GetName().Version.ToString(), ref licenseInfo);
                    if (success)
                    {
                        // Register the license information in the DB
                        var db = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                        var result2 = 0;
                        var userInfo2 = string.Empty;

                        // The adapter must point at the context's database before the registration
                        // call, or it would use whatever connection string it was built with.
                        db.Connection.ConnectionString = qlmContext.ConnectionString;

                        // Stores the stripped portal key; only a return value of exactly 1 is
                        // treated as success.
                        result2 = db.RegisterPortalLicenseKey(portalLicenseKey, 0);
                        if (result2 == 1)
                        {
                            // Success
                            userInfo2 = string.Format(Resources.ActivatePortalLicenseSuccess, portalLicenseKey, licenseInfo.ComputerKey);

                            // Log event to the event log
                            LogEvent(qlmContext, "QlmLicenseService", 2210, QlmEventType.Information, "ActivateLicense", string.Empty, userInfo2);

                            // Set results
                            isResult.WriteResultEx("UserInfo", productLicenseKey);
                            // The computer key produced by activation is returned to the caller
                            // alongside the product key.
                            isResult.WriteResultEx("LicenseKey", licenseInfo.ComputerKey);
                            isResult.WriteResult(userInfo2);
                            // Both flags are set only on this full-success path, so the method
                            // returns true only when back-end activation and DB registration both
                            // worked.
                            Global.RefreshServerInfo = true;
                            activated = true;
                        } // Error
                        else
                        {
                            // Reached when activation succeeded but the local DB registration
                            // failed; the error code is still taken from licenseInfo.
                            userInfo2 = string.Format(Resources.ActivatePortalLicenseRegisterIssue, portalLicenseKey, licenseInfo.ComputerKey);
                            isResult.WriteError(userInfo2, (int)licenseInfo.ServerErrorCode);

                            // Log event to the event log
                            LogEvent(qlmContext, "QlmLicenseService", 2215, QlmLicenseLib.QlmEventType.Error, "ActivateLicense", string.Empty, userInfo2);
                        }

                        // Runs whether or not the DB registration succeeded. It clears the cached
                        // license message and validity flag, then CheckLicense re-evaluates them
                        // and writes its outcome into the same isResult.
                        Global.licenseMessage = string.Empty;
                        Global.licenseValid = false;
                        QlmRestService.QlmLicenseServiceRest.CheckLicense(isResult, out userInfo);
                    }
                    else
                    {
                        // Error
                        isResult.WriteError(licenseInfo.ErrorMessage, (int)licenseInfo.ServerErrorCode);
                        // DateTime.MinValue is taken to mean no expiry date was returned, so the
                        // ExpiryDate field is written only when a real date exists.
                        if (licenseInfo.ExpiryDate != DateTime.MinValue)
                            isResult.WriteResultEx("ExpiryDate", licenseInfo.ExpiryDate.ToString(Resources.GeneralPTShortDateTimeFormatString));
                        // Log event to the event log                    
                        LogEvent(qlmContext, "QlmLicenseService", 2235, QlmLicenseLib.QlmEventType.Error, "ActivateLicense", string.Empty, licenseInfo.ErrorMessage);
                    }

                }
                else
                {
                    // Invalid portal license key
                    isResult.WriteError(errorMessage, 200);
                    // Covers both a failed validation and a validation that returned false in
                    // queryValue; the client sees code 200.
                    LogEvent(qlmContext, "QlmLicenseService", 2240, QlmLicenseLib.QlmEventType.Error, "ActivateLicense", string.Empty, errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves activated false and is reported with its full text and code
                // 3000.
                LogEvent(qlmContext, "QlmLicenseService", 1590, QlmLicenseLib.QlmEventType.Error, "ActivateLicense", "", IsUtils.IsExceptionPT.GetExceptionText(ex));
                isResult.WriteError(IsUtils.IsExceptionPT.GetExceptionText(ex), 3000);
            }

            return activated;
        }

        #endregion ActivatePortalLicense

        #endregion Private members

        #region Public members

        /// <summary>
        /// Releases a previously activated portal license key
        /// </summary>
        /// <param name="qlmContext">Database connection information</param>
        /// <param name="ePortalLicenseKey">The product portal license key to release</param>
        /// <param name="result">The XML results from the calling this method</param>
        public static void ReleasePortalLicenseKey(QlmServerHelper.QlmContext qlmContext, string ePortalLicenseKey, out string result)
        {
            var moduleName = "QlmLicenseService";
            var action = "ReleaseLicense";
            // Collects the XML response; its text is copied into the out parameter in the finally
            // block.
            var isResult = new Brilanor.IsResult();

            try
            {
                #region Code to Allow/Disallow license registration via the web service

                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                // If the RegisterLicense server property is off
                // (Settings.Default.enableRegisterLicense is passed in as well), the call ends
                // with error 7; the finally block still closes the element and sets result.
                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "RegisterLicense", Settings.Default.enableRegisterLicense))
                {
                    isResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("LicenseServerName_NotAutomatic"), 7);
                    return;
                }

                #endregion Code to Allow/Disallow license registration via the web service

                #region Validate the encrypted request 

                var licenseKey = string.Empty;
                var errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode serverErrorCode;

                // Checks the encrypted input against the admin encryption key for the
                // "ReleaseLicense" action. On success licenseKey holds the plain key used below;
                // on failure the server error code is returned to the client.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePortalLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "ReleaseLicense", ref licenseKey, ref errorMessage, out serverErrorCode))
                {
                    isResult.WriteError(errorMessage, (int)serverErrorCode);
                    return;
                }

                #endregion Validate the encrypted request 

                // Load proxy settings
                var proxyData = new QlmProxyData(
                    Settings.Default.useProxy,
                    Settings.Default.proxyUser,
                    Settings.Default.proxyDomain,
                    Settings.Default.proxyPwd,
                    Settings.Default.useProxyHost,
                    Settings.Default.proxyHost,
                    Settings.Default.proxyPort);

                // Use the computer ID to release the entire license
                var licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);
                licenseCheck.ProxyData = proxyData;

                QlmLicenseLib.ILicenseInfo licenseInfo;
                errorMessage = string.Empty;
                // The release counts as successful if the back end released the license or reports
                // License_NotActivatedOnServer. In both cases the local record is cleared, so a
                // license that is already inactive remotely can still be removed locally.
                var success = licenseCheck.ReleasePortalLicense(licenseKey, string.Empty, out errorMessage, out licenseInfo);
                // Check either 1) the product licenses were released or 2) they were not released because they are already deactivated on the server
                if (success || licenseInfo.ServerErrorCode == QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer)
                {
                    // Deregister the license information database
                    var result2 = 0;
                    var db = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                    db.Connection.ConnectionString = qlmContext.ConnectionString;
                    // Registering an empty string clears the stored portal license key; as in
                    // activation, only a return of 1 counts as success.
                    result2 = db.RegisterPortalLicenseKey(string.Empty, 0);

                    var userInfo2 = string.Empty;
                    if (result2 == 1)
                    {
                        // Success
                        Global.RefreshServerInfo = true;
                        // These messages are built inline rather than taken from Resources, unlike
                        // the activation messages.
                        userInfo2 = string.Format("License successfully released: {0}", licenseKey);
                        isResult.WriteResult(userInfo2);

                        // Log event to the event log
                        LogEvent(qlmContext, moduleName, 2245, QlmEventType.Information, action, string.Empty, userInfo2);
                    }
                    else
                    {
                        // Error
                        userInfo2 = string.Format("Error deregistering the release license: {0}", licenseKey);
                        // The back end released the license but the local record could not be
                        // cleared.
                        isResult.WriteError(userInfo2, 200);

                        // Log event to the event log
                        LogEvent(qlmContext, moduleName, 2250, QlmEventType.Error, action, string.Empty, userInfo2);
                    }
                }
                else
                {
                    // Error
                    isResult.WriteError(errorMessage, 200);

                    // Log event to the event log
                    LogEvent(qlmContext, moduleName, 2255, QlmEventType.Error, action, string.Empty, errorMessage);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with event 2260 and returned with code 3000.
                LogEvent(qlmContext, moduleName, 2260, QlmLicenseLib.QlmEventType.Error, action, string.Empty, IsUtils.IsExceptionPT.GetExceptionText(ex));
                isResult.WriteError(IsUtils.IsExceptionPT.GetExceptionText(ex), 3000);
            }
            finally
            {
                // Runs on every path, including the early returns for disabled registration and a
                // failed request check, so the element is always closed and result is always
                // assigned.
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }
        }

        #endregion Public members

        #region Portal CALs

        /// <summary>
        /// Activates the product portal CALs that are part of a product portal license key
        /// </summary>
        /// <param name="qlmContext">Database connection information</param>
        /// <param name="ePortalLicenseKeys">The product portal license key containting the CALs to activate</param>
        /// <param name="result">The XML results from the calling this method</param>
        public static void ActivatePortalCALs(QlmServerHelper.QlmContext qlmContext, string ePortalLicenseKeys, out string result)
        {
            var isResult = new Brilanor.IsResult();

            try
            {
                #region Code to Allow/Disallow license registration via the web service

                isResult.WriteStartElement("ZenvoTor"); // the root the library's ParseResults reads

                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "RegisterLicense", Settings.Default.enableRegisterLicense))
                {
                    isResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("LicenseServerName_NotAutomatic"), 7);
                    return;
                }

                #endregion Code to Allow/Disallow license registration via the web service

                #region Validate the encrypted request 

                var licenseKeys = string.Empty;
                var errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode serverErrorCode;
                // Uses the "ActivateCALs" action; on success licenseKeys holds the decrypted key
                // list handed to ProcessPortalCALs.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePortalLicenseKeys, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "ActivateCALs", ref licenseKeys, ref errorMessage, out serverErrorCode))
                {
                    isResult.WriteError(errorMessage, (int)serverErrorCode);
                    return;
                }

                #endregion Validate the encrypted request 

                var numActivated = 0;
                // The activated count is discarded here; ProcessPortalCALs writes every success or
                // error message into isResult itself.
                ProcessPortalCALs(qlmContext, licenseKeys, isResult, out numActivated);
            }
            catch (Exception ex)
            {
                // ProcessPortalCALs catches its own exceptions, so this handler covers failures in
                // the setup steps above it.
                LogEvent(qlmContext, "QlmLicenseService", 2205, QlmLicenseLib.QlmEventType.Error, "ActivateCALs", "", IsUtils.IsExceptionPT.GetExceptionText(ex));
                isResult.WriteError(IsUtils.IsExceptionPT.GetExceptionText(ex), 3000);
            }
            finally
            {
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }
        }

        /// <summary>
        /// Activates all the product portal CALs in the portal license key returning the number activated
        /// </summary>       
        /// <param name="qlmContext">context</param>
        /// <param name="portalLicenseKeys">The product portal license keys to activate. Separated by a comma/semicolon.</param>
        /// <param name="isResult">The query result object to write responses to</param>
        /// <param name="numLicenses">The number of sucessfully activated user licenses</param>
        /// <returns>True if the registered CALs are valid</returns>
        private static bool ProcessPortalCALs(QlmServerHelper.QlmContext qlmContext, string portalLicenseKeys, Brilanor.IsResult isResult, out int numLicenses)
        {
            // numLicenses starts at -1 and stays -1 if an exception occurs before
            // ValidatePortalCALs assigns it.
            var queryValue = false;
            var revalidated = false;
            numLicenses = -1;

            try
            {
                var errorText = string.Empty;

                var db = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                db.Connection.ConnectionString = qlmContext.ConnectionString;
                // The stored row provides the portal keys already registered; a null
                // PortalLicenseKeys column is treated as an empty string.
                CalneLio.DbInfoDs.DbInfoRow dbInfoRow = QlmRestService.QlmLicenseServiceRest.GetDbInfo(qlmContext);
                var existingPortalLicenseKeys = string.Empty;
                if (!dbInfoRow.IsPortalLicenseKeysNull())
                    existingPortalLicenseKeys = dbInfoRow.PortalLicenseKeys;

                // Get proxy settings
                var proxyData = new QlmProxyData(
                    Settings.Default.useProxy,
                    Settings.Default.proxyUser,
                    Settings.Default.proxyDomain,
                    Settings.Default.proxyPwd,
                    Settings.Default.useProxyHost,
                    Settings.Default.proxyHost,
                    Settings.Default.proxyPort);

                // LICREGSERVICE-120
                portalLicenseKeys = portalLicenseKeys.Replace(";;", ""); // removing ";;"
                char[] delimiters = { ',', ';' };
                // Duplicate entries are removed with both comma and semicolon treated as
                // delimiters. The result is then merged with the existing stored keys, so
                // validation below sees old and new keys together.
                portalLicenseKeys = IsUtils.IsMiscPT.RemoveDuplicatesFromCsv(portalLicenseKeys, delimiters, ';');

                // LICREGSERVICE-130: merging portal keys
                portalLicenseKeys = QlmServerUtils.QlmPortalUtils.MergePortalKeys(portalLicenseKeys, existingPortalLicenseKeys);

                var licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);
                // Proxy settings are attached before any validation or activation call on this
                // instance.
                licenseCheck.ProxyData = proxyData;
                var expiryDate = string.Empty;

                // Validate the license
                var licenses = QLM.Internal.LicenseCheck.ConvertPortalUserLicensesFromCsvToList(portalLicenseKeys);
                // The server computer ID is passed to both validation and activation so that the
                // CALs are bound to this server.
                var computerID = QlmRestService.QlmLicenseServiceRest.GetServerComputerID(QlmServerHelper.QlmContext.GetCurrentContext(qlmContext), licenseCheck);
                // Validates the merged key list. It outputs the licensed user count, queryValue,
                // an expiry date string and error text, all of which drive the steps below.
                var result = licenseCheck.ValidatePortalCALs(licenses, computerID, out numLicenses, out queryValue, out expiryDate, out errorText);
                LogEvent(qlmContext, "QlmLicenseService", 5661, QlmLicenseLib.QlmEventType.Information, "ActivateCALs", string.Empty, string.Format("Validated portal CALs: {0} licenses, {1}", numLicenses, expiryDate));

                // Either a true result or a true queryValue is enough to attempt activation.
                // errorText is cleared so that a validation message is not reported as an
                // activation error.
                if (result || queryValue)
                {
                    errorText = string.Empty;

                    //this gets written for both success and for fail
                    LogEvent(qlmContext, "QlmLicenseService", 5660, QlmLicenseLib.QlmEventType.Information, "ActivateCALs", string.Empty, $"Activate CALS called for license: {portalLicenseKeys}");

                    // Activate the CALs for product
                    var licenseInfoList = new List<QlmLicenseLib.ILicenseInfo>();
                    // The expiryDate string from validation is passed as the first argument.
                    // licenseInfoList is filled with one entry per processed license, and result
                    // is overwritten with the activation outcome.
                    result = licenseCheck.ActivatePortalCALs(expiryDate, computerID, Assembly.GetEntryAssembly().GetName().Version.ToString(), ref licenseInfoList);
                    if (!result)
                    {
                        // Gathers the error messages from the per-license entries into one text,
                        // which is logged and returned with code 200.
                        errorText = QLM.Internal.LicenseCheck.GetErrorsFromLicenseInfoList(licenseInfoList);
                        LogEvent(qlmContext, "QlmLicenseService", 5665, QlmLicenseLib.QlmEventType.Error, "ActivateCALs", string.Empty, string.Format("Errors activating CALs for: {0}. Error {1}", portalLicenseKeys, errorText));
                        isResult.WriteError(errorText, 200);
                    }

                    // result now holds the activation outcome, not the validation outcome tested
                    // above.
                    if (result)
                    {
                        // Register the license information in the portal license key
                        if (licenseInfoList.Count > 0)
                        {
                            // Turns the activated entries back into a CSV key string for storage.
                            var responseLicense = QLM.Internal.LicenseCheck.ConvertPortalUserLicensesFromListToCsv(licenseInfoList, true);

                            // An empty CSV ends processing here and returns false, with no result
                            // or error written at this point.
                            if (string.IsNullOrEmpty(responseLicense))
                            {
                                return revalidated;
                            }

                            // The activated keys are combined with the keys read from the DB at
                            // the start before being stored.
                            var combinedLicense = QlmServerUtils.QlmPortalUtils.CombinePortalKeys(responseLicense, existingPortalLicenseKeys);
                            // Here a return of 0 is the failure case and any other value is
                            // success.
                            var result2 = db.RegisterPortalCALs(combinedLicense, 0);

                            if (result2 == 0)
                            {
                                // Error
                                errorText = $"Couldn't update the license for: {responseLicense}";
                                LogEvent(qlmContext, "QlmLicenseService", 5651, QlmLicenseLib.QlmEventType.Error, "ActivateCALs", string.Empty, errorText);
                                isResult.WriteError(errorText, 200);
                            }
                            else
                            {
                                // Success
                                Global.RefreshServerInfo = true;

                                // The message includes the expiry date string reported by
                                // validation.
                                var userInfo3 = $"New license ({expiryDate}) registered successfully with the License Server";
                                LogEvent(qlmContext, "QlmLicenseService", 5655, QlmLicenseLib.QlmEventType.Information, "ActivateCALs", string.Empty, userInfo3);
                                isResult.WriteResult(userInfo3);

                                // Validate the CALs again since the key is now part of the license server DB
                                var combinedLicenses = QLM.Internal.LicenseCheck.ConvertPortalUserLicensesFromCsvToList(combinedLicense);
                                // Validates again against the stored, combined set. This call
                                // decides the return value and overwrites numLicenses, queryValue,
                                // expiryDate and errorText, so callers get the count for the
                                // combined set.
                                revalidated = licenseCheck.ValidatePortalCALs(combinedLicenses, computerID, out numLicenses, out queryValue, out expiryDate, out errorText);
                            }
                        }
                        else
                        {
                            // When no CALs were activated, the message depends on the input: a
                            // non-empty key list gets the plain message, and an empty list adds a
                            // hint that the license may already be registered.
                            if (licenses.Count > 0)
                            {
                                isResult.WriteResult("None of the CALs in the portal license was successfully activated");
                            }
                            else
                            {
                                isResult.WriteResult("None of the CALs in the portal license was successfully activated. The license may already be registered with the license server.");
                            }
                        }

                    } else
                    {
                        // Only logged here; the matching error text was already written to
                        // isResult when activation failed.
                        LogEvent(qlmContext, "QlmLicenseService", 5670, QlmLicenseLib.QlmEventType.Error, "ActivateCALs", string.Empty, $"Couldn't activate CALs for: {portalLicenseKeys}. Error {errorText}");
                    }

                }
                else
                {
                    // Error
                    isResult.WriteError(errorText, 200);
                }
            }
            catch (Exception ex)
            {
                // Uses the same event ID as the ActivatePortalCALs handler; the exception is
                // reported with code 3000 and the method returns false.
                LogEvent(qlmContext, "QlmLicenseService", 2205, QlmLicenseLib.QlmEventType.Error, "ActivateCALs", "", IsUtils.IsExceptionPT.GetExceptionText(ex));
                isResult.WriteError(IsUtils.IsExceptionPT.GetExceptionText(ex), 3000);
            }

            // true only when activation, DB registration and the second validation all succeeded.
            return revalidated;
        }

        #endregion Portal CALs

        #region Release licenses

        /// <summary>
        /// Releases a previously activated portal CAL
        /// </summary>
        /// <param name="qlmContext">Database connection information</param>
        /// <param name="ePortalLicenseKey">The product portal license key to release</param>
        /// <param name="result">The XML results from the calling this method</param>
        public static void ReleasePortalCAL_v14(QlmServerHelper.QlmContext qlmContext, string ePortalLicenseKey, out string result)
        {
            var moduleName = "QlmLicenseService";
            var action = "ReleaseCAL";
            var isResult = new Brilanor.IsResult();

            try
            {
                #region Code to Allow/Disallow license registration via the web service

                // This method uses a different root element name from the other two public
                // methods, so its response is wrapped differently.
                isResult.WriteStartElement("LicenseServer.ReleaseLicenseResponse");

                if (!QlmRestService.QlmLicenseServiceRest.GetServerProperty(qlmContext, "RegisterLicense", Settings.Default.enableRegisterLicense))
                {
                    isResult.WriteError(QlmRestService.QlmLicenseServiceRest.GetResource("LicenseServerName_NotAutomatic"), 7);
                    return;
                }

                #endregion Code to Allow/Disallow license registration via the web service

                #region Validate the encrypted request 

                var licenseKey = string.Empty;
                var errorMessage = string.Empty;
                QlmLicenseLib.EServerErrorCode serverErrorCode;
                // The request is validated for the "ReleaseCALs_v14" action; on success licenseKey
                // holds the plain CAL key.
                if (!QlmRestService.QlmLicenseServiceRest.ValidateRequest(qlmContext, ePortalLicenseKey, QlmRestService.QlmLicenseServiceRest.GetAdminEncryptionKey(), "ReleaseCALs_v14", ref licenseKey, ref errorMessage, out serverErrorCode))
                {
                    isResult.WriteError(errorMessage, (int)serverErrorCode);
                    return;
                }

                #endregion Validate the encrypted request 

                // Get proxy settings
                var proxyData = new QlmProxyData(
                    Settings.Default.useProxy,
                    Settings.Default.proxyUser,
                    Settings.Default.proxyDomain,
                    Settings.Default.proxyPwd,
                    Settings.Default.useProxyHost,
                    Settings.Default.proxyHost,
                    Settings.Default.proxyPort);

                var licenseCheck = new QLM.Internal.LicenseCheck(false, false, false);
                licenseCheck.ProxyData = proxyData;

                // Use the computer ID to release the entire license
                QlmLicenseLib.ILicenseInfo licenseInfo;
                errorMessage = string.Empty;
                // As with license release, License_NotActivatedOnServer is accepted as released,
                // so the local CAL record is still cleared.
                var success = licenseCheck.ReleasePortalCAL(licenseKey, string.Empty, out errorMessage, out licenseInfo);
                if (success || licenseInfo.ServerErrorCode == QlmLicenseLib.EServerErrorCode.License_NotActivatedOnServer)
                {
                    // Deregister the license information database
                    var db = new CalneLio.DbInfoDsTableAdapters.DbInfoTableAdapter();
                    db.Connection.ConnectionString = qlmContext.ConnectionString;
                    CalneLio.DbInfoDs.DbInfoRow dbInfoRow = QlmRestService.QlmLicenseServiceRest.GetDbInfo(qlmContext);
                    // Registering an empty string clears the stored CALs; here any non-zero return
                    // counts as success, whereas the license-key release requires exactly 1.
                    var result2 = db.RegisterPortalCALs(string.Empty, 0);
                    if (result2 != 0)
                    {
                        // Success
                        Global.RefreshServerInfo = true;
                        // Neither outcome of the DB step is written to the event log; the only
                        // event this method logs is in the exception handler.
                        isResult.WriteResult($"{licenseKey} successfully released from the license server");
                    }
                    else
                    {
                        // Error
                        isResult.WriteError(string.Format("Error deregistering the released CAL: {0}", licenseKey), 200);
                    }
                }
                else
                {
                    // Error                    
                    isResult.WriteError(errorMessage, 200);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with event 2265 and returned with code 3000.
                LogEvent(qlmContext, moduleName, 2265, QlmLicenseLib.QlmEventType.Error, action, string.Empty, IsUtils.IsExceptionPT.GetExceptionText(ex));
                isResult.WriteError(IsUtils.IsExceptionPT.GetExceptionText(ex), 3000);
            }
            finally
            {
                // Runs on every path, including the early returns, so the element is closed and
                // result is assigned even when registration is disabled or the request fails
                // validation.
                isResult.WriteFullEndElement();
                result = isResult.ToString();
            }
        }

        #endregion Release licenses
    }
}
