/*
 * Records client-reported install analytics and uses them to refresh the matching license and
 * activation-log records. AnalyticsAddInstall inserts a new install row under a freshly generated
 * GUID, updates license data from the same AnalyticsInfo, and increments days used once the insert
 * succeeds. AnalyticsUpdateInstall and AnalyticsUpdateInstallEx handle an existing install in
 * stages: they check the caller's ComputerID against ComputerIdList, check the allowAnalytics
 * server setting, decode the encrypted install ID through TryValidateInstallId, and then hand a
 * filled AnalyticsInfo to the AnalyticsUpdateInstall overload that takes one. Outcomes are written
 * into a Brilanor.IsResult rather than thrown, and every database adapter gets its connection
 * string from GetConnectionString before use.
 */
using System;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Web;
using System.Xml.Serialization;
using IsBusinessLogic;
using IsBusinessLogic.Ecommerce;
using IsUtils;
using Microsoft.Win32;
using QlmException = QlmServerUtils.QlmException;
using QlmLicenseLib;
using QlmServerHelper;
using QlmServices;
using QlmWebService;
using System.IO.Compression;
using System.Xml.Xsl;
using System.Security.Cryptography.X509Certificates;
using QlmWebService.Model.HttpResult;

namespace QlmRestService
{
    public partial class QlmLicenseServiceRest
    {
        /// <summary>
        /// Inserts one install row and reports its GUID through isResult. Failures are written to
        /// isResult and logged, never thrown, so callers must read isResult to learn the outcome.
        /// </summary>
        public static void AnalyticsAddInstall(QlmServerHelper.QlmContext qlmContext, AnalyticsInfo analyticsInfo, Brilanor.IsResult isResult)
        {
            try
            {                
                string strError;
                // When CheckLicense fails the method returns without writing anything to isResult,
                // and strError is discarded.
                if (!CheckLicense(null, out strError)) 
                    return;

                LogEvent(qlmContext, "QlmRestApi", 1766,
                 QlmEventType.Information, "AddInstall", String.Empty, "Preparing to add install.");

                // Separators are removed before the key is logged and stored, so "AB-CD-EF"
                // becomes "ABCDEF"; a null or empty key is left as it is.
                if (!String.IsNullOrEmpty(analyticsInfo.ActivationKey))
                    analyticsInfo.ActivationKey = analyticsInfo.ActivationKey.Replace("-", "");
                

                // The adapter's connection string must be set before AddInstall or
                // IncrementDaysUsed run against it.
                var installsDs = new CalneLio.AnalyticsInstallsDsTableAdapters.AnalyticsInstallsTableAdapter();
                installsDs.Connection.ConnectionString = GetConnectionString();

                // One GUID serves as the install ID for the insert, for IncrementDaysUsed and for
                // the response, and one utcNow value fills both timestamp columns, so all of them
                // agree.
                Guid guid = Guid.NewGuid();
                DateTime utcNow = DateTime.UtcNow;
                // Thirteen placeholders, {0} to {12}, line up with the thirteen arguments passed
                // to string.Format below.
                string logString = "AddInstall({0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11}, {12}" ;
                logString = string.Format(logString, guid.ToString(), GetCallingUser(qlmContext), analyticsInfo.SwVersion, analyticsInfo.OsVersion,
                    analyticsInfo.Trial.ToString(), analyticsInfo.ComputerName, utcNow.ToString(), analyticsInfo.ActivationKey, analyticsInfo.ComputerID,
                    analyticsInfo.ComputerKey, analyticsInfo.ProductName, analyticsInfo.MajorVersion, analyticsInfo.MinorVersion);
                LogEvent(qlmContext, "QlmRestApi", 1765, QlmEventType.Information, 
                    "AddInstall", "", logString);

                // Starting at -1 means only an adapter return of exactly 1 counts as a successful
                // insert.
                int result = -1;
                //Record the IP address from which this request originated. The customer may have blocked this via the config file.
                string remoteIP = "";
                // When captureIPAddress is turned off, an empty string is stored in the IpAddress
                // column instead of the caller's address.
                if (GetServerProperty(qlmContext, "captureIPAddress", true))
                    remoteIP = GetCallingUser(qlmContext);

                // The custom-data insert is used when any one of the three custom fields is
                // non-null, and an empty string counts as present, so CustomData2 = "" alone
                // selects AddInstallWithCustomData.
                if (analyticsInfo.CustomData1 == null && analyticsInfo.CustomData2 == null && analyticsInfo.CustomData3 == null)
                    result = installsDs.AddInstall(guid.ToString(),
                        remoteIP,    //IpAddress
                        analyticsInfo.SwVersion, analyticsInfo.OsVersion, "", analyticsInfo.Trial, 
                        analyticsInfo.ComputerName, utcNow, analyticsInfo.ActivationKey, analyticsInfo.ComputerID,
                        analyticsInfo.ComputerKey, analyticsInfo.ProductName, analyticsInfo.MajorVersion.ToString(), analyticsInfo.MinorVersion.ToString(), utcNow);
                else
                    result = installsDs.AddInstallWithCustomData(guid.ToString(),
                        remoteIP,    //IpAddress
                        analyticsInfo.SwVersion, analyticsInfo.OsVersion, "", analyticsInfo.Trial, 
                        analyticsInfo.ComputerName, utcNow, analyticsInfo.ActivationKey, analyticsInfo.ComputerID,
                        analyticsInfo.ComputerKey, analyticsInfo.ProductName, analyticsInfo.MajorVersion.ToString(), analyticsInfo.MinorVersion.ToString(), utcNow,
                        analyticsInfo.CustomData1, analyticsInfo.CustomData2, analyticsInfo.CustomData3);
                // Runs before the insert result is checked, so license and activation-log updates
                // happen even when the insert reports failure. Any fields it fills into
                // analyticsInfo arrive after the row is already written.
                UpdateLicenseInfoFromAnalytics(qlmContext, analyticsInfo);

                // Any row count other than 1 is reported as error 200 and skips IncrementDaysUsed
                // and the success output.
                if (result != 1)
                {
                    string outputMsg = String.Format("Adding analytics for computer {0}, ActivationKey: {1} failed.", 
                        analyticsInfo.ComputerName, analyticsInfo.ActivationKey);

                    isResult.WriteError(outputMsg, 200);

                    LogEvent(qlmContext, "QlmRestApi", 9305,
                        QlmEventType.Information, "UpdateInstall", String.Empty, outputMsg);
                    return;
                }
                // Days used are incremented only after a successful insert, keyed by the new GUID.
                IncrementDaysUsed(qlmContext, installsDs, guid.ToString());

                string outputMsgSuccess = String.Format("Adding analytics for computer {0}, ActivationKey: {1} was successful.", 
                    analyticsInfo.ComputerName, analyticsInfo.ActivationKey);
                // The GUID appears twice in the response, as the main result and as "installid",
                // next to the success message.
                isResult.WriteResult(guid.ToString());
                isResult.WriteResultEx("message", outputMsgSuccess);
                isResult.WriteResultEx("installid", guid.ToString());
                
                LogEvent(qlmContext, "QlmRestApi", 9300,
                QlmEventType.Information, "UpdateInstall", String.Empty, outputMsgSuccess);


            }
            catch (Exception e)
            {
                // Any exception, including one from the database adapters, becomes error 3000 in
                // isResult, and only e.Message is logged.
                isResult.WriteError(e, "Exception in AddInstall.", 3000);

                LogEvent(qlmContext, "QlmRestApi", 1752, QlmEventType.Error,
                    "AddInstall", String.Empty, e.Message);
            }
        }

        /// <summary>
        /// Overload without custom data: it passes null for all three custom fields and returns
        /// whatever response AnalyticsUpdateInstallEx builds.
        /// </summary>
        public static void AnalyticsUpdateInstall(QlmServerHelper.QlmContext qlmContext, string eInstallID, string softwareVersion, string osVersion, 
            string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion,
            out string response)
        {
            AnalyticsUpdateInstallEx(qlmContext, eInstallID, softwareVersion, osVersion,
            computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, out response);
        }

        /// <summary>
        /// Case-insensitive linear search of ComputerIdList. An empty list makes it return false,
        /// which rejects every caller of AnalyticsUpdateInstallEx.
        /// </summary>
        private static bool ContainsComputerId(string computerID)
        {
            foreach (string acceptComputerID in ComputerIdList)
            {
                if (String.Compare(acceptComputerID, computerID, true) == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The out values are reset first, so callers see defined values even on an early false. A
        /// decoded value longer than 40 characters is treated as still protected and decoded a
        /// second time with the same key.
        /// </summary>
        private static bool TryValidateInstallId(QlmContext qlmContext, string eInstallID, out string installID, out string errorMsg, out QlmLicenseLib.EServerErrorCode errCode)
        {
            installID = string.Empty;
            errorMsg = string.Empty;
            errCode = QlmLicenseLib.EServerErrorCode.NoError;

            if (!ValidateRequestNonStrict(qlmContext, eInstallID, GetCommunicationEncryptionKey(), 
                MethodInfo.GetCurrentMethod().Name, ref installID, ref errorMsg, out errCode))
                return false;

            // For example, a first decode that yields 41 or more characters triggers the second
            // pass, while 40 or fewer are accepted as is and logged at Verbose level.
            if (installID.Length > 40)
            {
                LogEvent(qlmContext, QlmLogCategories.General_Summary_Log, 11110,
                    QlmEventType.Information, MethodInfo.GetCurrentMethod().Name, String.Empty,
                    String.Concat("Got a protected string missing prefixed data length. Full string: ", installID, "."));
                
                string unprotectedString = string.Empty;
                // The second pass overwrites errorMsg and errCode, so on failure the caller
                // receives the error from this pass, not from the first.
                if (!ValidateRequestNonStrict(qlmContext, installID, GetCommunicationEncryptionKey(), 
                    MethodInfo.GetCurrentMethod().Name, ref unprotectedString, ref errorMsg, out errCode))
                {
                    LogEvent(qlmContext, QlmLogCategories.General_Summary_Log, 11115,
                        QlmEventType.Information, MethodInfo.GetCurrentMethod().Name, String.Empty,
                        String.Concat("Also failed when trying to decode the rest of the string after the supposed prefix. String: ", installID, "."));
                    return false;
                }
                // Only a successful second decode replaces installID. On failure the method has
                // already returned, and installID still holds the first-pass string.
                installID = unprotectedString;
                LogEvent(qlmContext, QlmLogCategories.General_Summary_Log, 10010,
                    QlmEventType.Information, MethodInfo.GetCurrentMethod().Name, String.Empty,
                    String.Format("Successfully processed request. Result: {0}, Encrypted String: {1}", installID, eInstallID));
            }
            else
                LogEvent(qlmContext, QlmLogCategories.General_Summary_Log, 10015, QlmEventType.Verbose,
                    MethodInfo.GetCurrentMethod().Name, string.Empty, String.Format("Successfully processed request. Result: {0}, Encrypted String: {1}", installID, eInstallID));

            return true;
        }

        /// <summary>
        /// Builds a ZenvoTor result document and returns it serialized in response. Three gates are
        /// checked in order: the ComputerID, the allowAnalytics setting and the install ID decode.
        /// Only after all three pass is the request copied into an AnalyticsInfo and passed to the
        /// AnalyticsUpdateInstall overload.
        /// </summary>
        public static void AnalyticsUpdateInstallEx(QlmServerHelper.QlmContext qlmContext, string eInstallID, string softwareVersion, string osVersion, 
            string computerName, string computerID,  string activationKey, string computerKey, bool trial, 
            string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, out string response)
        {
            string errorMsg = string.Empty;
            QlmLicenseLib.EServerErrorCode errCode;

            Brilanor.IsResult isResult = new Brilanor.IsResult();            
            try
            {
                isResult.WriteStartElement("ZenvoTor");
                        
                // An unregistered ComputerID produces a warning, not an error, and returns before
                // the server setting is read or the install ID is decoded.
                if(!ContainsComputerId(computerID))
                {
                    string detail = String.Format("This operation can only be called by self-hosted applications with a valid ComputerID registered in the product configuration. The ComputerID was '{0}'. Please consult ActivationKey: {1} for a valid ComputerID for this product/version.", computerID, activationKey);
                    isResult.WriteWarning(detail);
                    LogEvent(qlmContext, QlmLogCategories.QlmRestApi,
                        10025,
                        QlmEventType.Verbose, MethodInfo.GetCurrentMethod().Name, String.Empty, detail);
                    return;
                }

                // The QlmException thrown here is caught by the catch block below, so a disabled
                // setting ends in the same error write and log entry as any other exception.
                if (!GetServerProperty(qlmContext, "AllowLicensingApi", "allowAnalytics", true))
                    throw new QlmException(EServerErrorCode.RequestBlocked_OperationDisabled, isResult,
                        "QlmAnalytics: updating analytics is disabled on the server - check web.config AppSetting key allowAnalytics");

                string installID;
                // On failure the method returns without writing anything else, so the response
                // holds just the empty ZenvoTor element.
                if (!TryValidateInstallId(qlmContext, eInstallID, out installID, out errorMsg, out errCode))
                    return;

                AnalyticsInfo analyticsInfo = new AnalyticsInfo();
                analyticsInfo.InstallID = installID;
                analyticsInfo.OsVersion = osVersion;
                analyticsInfo.SwVersion = softwareVersion;
                analyticsInfo.ComputerName = computerName;
                analyticsInfo.ComputerID = computerID;
                // A null or empty key, or one that IsMiscPT.IsNullByteString accepts, leaves
                // ActivationKey unset; otherwise every embedded "\0" is removed. The same rule
                // applies to ComputerKey below.
                if (!String.IsNullOrEmpty(activationKey))
                {                   
                    if (!IsUtils.IsMiscPT.IsNullByteString(activationKey))
                        analyticsInfo.ActivationKey = IsUtils.STPlatform.StringReplace(activationKey, "\0", "");
                }
                if (!String.IsNullOrEmpty(computerKey))
                {
                    if (!IsUtils.IsMiscPT.IsNullByteString(computerKey))
                        analyticsInfo.ComputerKey = IsUtils.STPlatform.StringReplace(computerKey, "\0", "");
                }
                analyticsInfo.Trial = trial;
                analyticsInfo.ProductName = productName;
                analyticsInfo.MajorVersion = majorVersion;
                analyticsInfo.MinorVersion = minorVersion;
                analyticsInfo.CustomData1 = customData1;
                analyticsInfo.CustomData2 = customData2;
                analyticsInfo.CustomData3 = customData3;
                // Called only after all request fields are copied in, so it works on the complete
                // request values.
                RetrieveAndSetMissingAnalyticsFields(qlmContext, analyticsInfo);
                AnalyticsUpdateInstall(qlmContext, analyticsInfo, isResult);

            }
            catch (Exception e)
            {
                // Unlike AnalyticsAddInstall, this logs the full e.ToString() with the stack
                // trace. The finally block still produces response after this.
                isResult.WriteError(e, "Exception in UpdateInstallEx.", 3000);
                LogEvent(qlmContext, QlmLogCategories.QlmRestApi, 11050, QlmEventType.Error,
                    MethodInfo.GetCurrentMethod().Name, String.Empty, e.ToString());
            }
            finally
            {
                // Runs on every path, including the early returns, so response is always a closed
                // ZenvoTor document.
                isResult.WriteFullEndElement();
                response = isResult.GetResult();
            }
        }

        /// <summary>
        ///Attempt to get missing analytics fields from the database
        ///1. from ACTIVATION_LOG
        ///2. from LICENSE_KEYS if only 1 license for a given key
        //Also Update activation log to match latest time and version
        /// </summary>
        private static void UpdateLicenseInfoFromAnalytics(QlmServerHelper.QlmContext qlmContext, QlmLicenseLib.AnalyticsInfo ai)
        {
            // Every exception is logged and swallowed, so a database failure here never stops
            // AnalyticsAddInstall. A null ai or an empty activation key does nothing.
            try
            {
                if (ai != null && !string.IsNullOrEmpty(ai.ActivationKey))
                {
                    // Dashes are stripped again so callers that did not normalize the key still
                    // match in the lookups below.
                    ai.ActivationKey = ai.ActivationKey.Replace("-", "");
                    var licenseDs = new CalneLio.LicenseKeysDsTableAdapters.LicenseKeysTableAdapter();
                    licenseDs.Connection.ConnectionString = GetConnectionString();

                    CalneLio.LicenseKeysDs.LicenseKeysDataTable dtLicenses = licenseDs.GetLicenseInfo(ai.ActivationKey);
                    CalneLio.LicenseKeysDs.LicenseKeysRow keyInfo = null;
                    if (dtLicenses != null && dtLicenses.Rows.Count > 0)
                    {
                        // Only the first row returned by GetLicenseInfo is used, even when several
                        // come back.
                        keyInfo = (CalneLio.LicenseKeysDs.LicenseKeysRow)dtLicenses.Rows[0];
                        // Keys with NumLicenses 0 or 1 update the license record directly. Keys
                        // with more seats need a ComputerID to find their activation-log row, so
                        // NumLicenses 5 with an empty ComputerID updates nothing.
                        if (keyInfo.NumLicenses <= 1)
                        {
                            // The reported SwVersion wins; the stored ClientVersion is used only
                            // when the request had none. This changes the caller's AnalyticsInfo.
                            if (String.IsNullOrEmpty(ai.SwVersion))
                                ai.SwVersion = keyInfo.ClientVersion;
                            licenseDs.UpdateLicenseFromAnalytics(DateTime.UtcNow, ai.SwVersion, ai.ActivationKey);
                        }
                        else if (!String.IsNullOrEmpty(ai.ComputerID))
                        {
                            var alogDs = new CalneLio.ActivationLogDsTableAdapters.ActivationLogTableAdapter();
                            alogDs.Connection.ConnectionString = GetConnectionString();
                            CalneLio.ActivationLogDs.ActivationLogDataTable dtActivationLog = alogDs.GetActivationLogInfo(ai.ActivationKey, ai.ComputerID);
                            if (dtActivationLog != null && dtActivationLog.Rows.Count > 0)
                            {
                                // Only the first activation-log row for this key and ComputerID is
                                // used.
                                CalneLio.ActivationLogDs.ActivationLogRow aLog = (CalneLio.ActivationLogDs.ActivationLogRow)dtActivationLog.Rows[0];

                                if (String.IsNullOrEmpty(ai.SwVersion))
                                    ai.SwVersion = aLog.ClientVersion;

                                // Filling a missing ComputerKey from the log makes the comparison
                                // below match, so no mismatch is logged in that case.
                                if (String.IsNullOrEmpty(ai.ComputerKey))
                                    ai.ComputerKey = aLog.ComputerKey;

                                string activationLogComputerKey = ai.ComputerKey;
                                // On a mismatch the stored key is kept for the update, so the
                                // reported ComputerKey is never passed to
                                // UpdateActivationLogFromAnalytics. The mismatch is logged as an
                                // error.
                                if (!QlmLicenseLib.QlmLicense.AreLicenseKeysEqual(ai.ComputerKey, aLog.ComputerKey))
                                {
                                    activationLogComputerKey = aLog.ComputerKey;
                                    LogEvent(qlmContext, "QlmRestApi", 11190,
                                        QlmEventType.Error, "UpdateLicenseInfoFromAnalytics", String.Empty,
                                        String.Format("Mismatch between the ComputerKey from Analytics and the ComputerKey in the DB. " + 
                                        "Analytics CK: {0}, Db Computer Key: {1}, " + "Activation Key: {2}, ComputerID: {3}", 
                                         ai.ComputerKey, aLog.ComputerKey, ai.ActivationKey, ai.ComputerID));
                                }
                                alogDs.UpdateActivationLogFromAnalytics(DateTime.UtcNow, ai.SwVersion, ai.ActivationKey, activationLogComputerKey, ai.ComputerID);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogEvent(qlmContext, "QlmRestApi", 11185,
                    QlmEventType.Error, "UpdateLicenseInfoFromAnalytics", String.Empty, e.Message);
            }
        }
    }
}
