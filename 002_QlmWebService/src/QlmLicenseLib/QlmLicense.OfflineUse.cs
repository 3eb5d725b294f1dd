/*
 * Tracks how long the application has run without reaching the license server, and decides whether
 * that exceeds the allowed limit. The data lives in a small pipe-delimited record kept in a local
 * key store. Field 0 of the days-offline record holds the accumulated day count and field 1 holds
 * the date of the last check. ReadCookie and StoreCookie address those fields by index, pick a
 * file, registry or common-data backend from StoreKeysLocation, and pass contents through the
 * wsUtils encode/decode pair when EncryptionAlgorithm is EOff. GetDaysOffline computes a new count
 * but writes nothing, and signals through updateCookie when the caller should persist it. The
 * remaining members count running copies of the current executable, build deactivation codes and
 * check a license out for offline use through a web service.
 */
using Bratelor.Store;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Xml.Serialization;
using QlmLicenseLib.References.netTcpPrivateServerLib;
using QlmLicense;
using QlmLicenseLib.References.httpPrivateServer1;
using Bratelor.Store.Win32;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class providing license management capabilities
    /// </summary>
    public partial class QlmLicense : IQlmLicense
    {
        #region public methods
        /// <summary>
        /// Convenience form for callers that only need the count; the updateCookie flag is
        /// discarded, so nothing is persisted through this path.
        /// </summary>
        public int GetDaysOffline()
        {
            bool updateCookie;
            return GetDaysOffline(out updateCookie);
        }


        /// <summary>
        /// Reads one field of the record stored under newName and falls back to legacyName only
        /// when that field comes back empty. The fallback is per field: if index 0 is present under
        /// newName but index 1 is blank, index 1 comes from the legacy record.
        /// </summary>
        public bool ReadCookie(string newName, string legacyName, int index, out string data)
        {

            bool result = false;
            data = "";

            if (!(result = ReadCookie(newName, index, out data)))
            {
                result = ReadCookie(legacyName, index, out data);
            }

            return result;
        }

        /// <summary>
        /// Returns the stored day count plus the whole days elapsed since the stored last-check
        /// date, without saving anything; updateCookie tells the caller to persist the new values.
        /// Example: stored 3 with the last check 2 days 20 hours ago gives elapsed.Days 2, result 5
        /// and updateCookie true; only 20 hours ago gives 3 and false.
        /// </summary>
        public int GetDaysOffline(out bool updateCookie)
        {
            int result = 0;
            // Starts as now and is then replaced by the effective current time below, so a missing
            // or unparsable last-check date yields zero elapsed time.
            DateTime dateOfLastCheck = DateTime.Now;
            bool newCookie = false;

            updateCookie = false;

            // When SimulatedDateTime is not MinValue, it replaces the clock for this calculation.
            DateTime currentDateAndTime = SimulatedDateTime == DateTime.MinValue ? dateOfLastCheck : SimulatedDateTime;
            dateOfLastCheck = currentDateAndTime;

            LogEvent(SeverityId.EVerboseDebug, 540, clsMethod: QlmCommonCode.Macros.METHOD_NAME, message: $"Current time: {currentDateAndTime.ToString(QlmCommonCode.QlmConstants.DATE_FORMAT, CultureInfo.InvariantCulture)}");

            string data = string.Empty;

            // Field 0 holds the accumulated day count. A blank field marks the record as new,
            // which forces an update below. A field that fails to parse leaves the count at 0 but
            // is not treated as new.
            if(ReadCookie(QlmCommonCode.QlmConstants.DAYS_OFFLINE_COOKIE_NEW_NAME, QlmCommonCode.QlmConstants.DAYS_OFFLINE_COOKIE_LEGACY_NAME, 0, out data))
            {
                try
                {
                    result = int.Parse(data);
                }
                catch (Exception ex)
                {
                    LogEvent(SeverityId.EError, 541, clsMethod: QlmCommonCode.Macros.METHOD_NAME, message: $"Could not convert to days offline the stored daysOfflinevalue:{data}. Error:{QlmCommonCode.ExceptionUtils.ExceptionMessage(ex)}");
                }
            }
            else
            {
                newCookie = true;
            }


            data = string.Empty;
            // Field 1 holds the last-check date. The short format is tried first and the large
            // format only if that throws. If both fail, the outer catch logs the error and
            // dateOfLastCheck keeps the current time.
            if(ReadCookie(QlmCommonCode.QlmConstants.DAYS_OFFLINE_COOKIE_NEW_NAME, QlmCommonCode.QlmConstants.DAYS_OFFLINE_COOKIE_LEGACY_NAME, 1, out data))
            {
                try
                {
                    try
                    {
                        dateOfLastCheck = DateTime.ParseExact(data, QlmCommonCode.QlmConstants.DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        dateOfLastCheck = DateTime.ParseExact(data, QlmCommonCode.QlmConstants.DATE_FORMAT_LARGE, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(SeverityId.EError, 542, clsMethod: QlmCommonCode.Macros.METHOD_NAME, message: $"Could not convert to date ({QlmCommonCode.QlmConstants.DATE_FORMAT})the stored lastDateOfLastOfflineCheck value:{data}. Error:{QlmCommonCode.ExceptionUtils.ExceptionMessage(ex)}");
                }
            }

            LogEvent(SeverityId.EVerboseDebug, 545, clsMethod: QlmCommonCode.Macros.METHOD_NAME, 
                message: $"Days offline: {result}, Last recorded: {dateOfLastCheck.ToString(QlmCommonCode.QlmConstants.DATE_FORMAT, CultureInfo.InvariantCulture)}");

            TimeSpan elapsed = currentDateAndTime - dateOfLastCheck;

            // A last-check date in the future means the clock is now behind the stored date. The
            // result is then one past the larger of MaxDaysOffline and MaxDaysOfflineDuringTrial
            // (30 and 7 give 31), and updateCookie stays false, so the stored date is kept.
            if (elapsed.Ticks < 0)
            {
                if (MaxDaysOffline <= MaxDaysOfflineDuringTrial)
                {
                    result = MaxDaysOfflineDuringTrial + 1;
                }
                else
                {
                    result = MaxDaysOffline + 1;
                }
                LogEvent(SeverityId.EInformation, 550, "QlmLicense.GetDaysOffline", $"Offline, returning {result}");
            }
            else
            {
	            // elapsed.Days truncates, so a partial day does not count until a full day has
	            // passed. A new record is flagged for writing even when zero days have elapsed, so
	            // that its first date gets stored.
	            if ( (newCookie) || (elapsed.Days>=1) )
	            {
	                updateCookie = true;
	                result = result+elapsed.Days;
                    LogEvent(SeverityId.EVerboseDebug, 555, clsMethod: QlmCommonCode.Macros.METHOD_NAME, message: $"Update days offline to: {result}");
	            }
            }
            return result;
        }


        /// <summary>
        /// Uses the real clock, not SimulatedDateTime. MinValue in
        /// lastSuccessfulServerSideValidation means no successful validation yet; that case is
        /// reported as TimeSpan.MaxValue with dateOfLastCheck set to MinValue.
        /// </summary>
        private TimeSpan GetTimeSinceLastServerValidation(out DateTime dateOfLastCheck)
        {
            if (lastSuccessfulServerSideValidation != DateTime.MinValue)
            {
                dateOfLastCheck = lastSuccessfulServerSideValidation;
                return DateTime.Now - lastSuccessfulServerSideValidation;
            }

            dateOfLastCheck = DateTime.MinValue;
            return TimeSpan.MaxValue;
        }

        /// <summary>
        /// Unlike GetDaysOffline, a missing or unparsable date leaves dateOfLastCheck at MinValue.
        /// The returned span is then the whole distance from DateTime.MinValue to now rather than
        /// zero.
        /// </summary>
        private TimeSpan GetTimeSinceLastCheck(out DateTime dateOfLastCheck)
        {
            dateOfLastCheck = DateTime.MinValue;

            DateTime currentDateAndTime = SimulatedDateTime == DateTime.MinValue ? System.DateTime.Now : SimulatedDateTime;

            string data = string.Empty;
            if(ReadCookie(QlmCommonCode.QlmConstants.DAYS_OFFLINE_COOKIE_NEW_NAME, QlmCommonCode.QlmConstants.DAYS_OFFLINE_COOKIE_LEGACY_NAME, 1, out data))
            {
                try
                {
                    try
                    {
                        dateOfLastCheck = DateTime.ParseExact(data, QlmCommonCode.QlmConstants.DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        dateOfLastCheck = DateTime.ParseExact(data, QlmCommonCode.QlmConstants.DATE_FORMAT_LARGE, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    LogEvent(SeverityId.EError, 544, clsMethod: QlmCommonCode.Macros.METHOD_NAME, message: $"Could not convert to date ({QlmCommonCode.QlmConstants.DATE_FORMAT})the stored lastDateOfLastOfflineCheck value:{data}. Error:{QlmCommonCode.ExceptionUtils.ExceptionMessage(ex)}");
                }
            }
            TimeSpan elapsed = currentDateAndTime - dateOfLastCheck;
            return elapsed;
        }

        /// <summary>
        /// A limit of -1 disables the check and 0 means always exceeded; in both cases returnMsg is
        /// left untouched. Otherwise the count must be strictly greater than the limit, so 30 days
        /// against a limit of 30 still passes.
        /// </summary>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            if (maxDaysOffline == -1)
            {
                return false;
            }

            if (maxDaysOffline == 0)
            {
                return true;
            }

            if (GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = System.String.Format(Resources.LocalizedString27, productName);
                return true;
            }

            return false;
        }

        #region internal utility functions
        /// <summary>
        /// Starts from maxDaysOffline and substitutes MaxDaysOfflineDuringTrial only for engine
        /// version 6 or higher with a trial key, and only when that value is not -1. The computer
        /// key decides trial status when it is non-blank; otherwise the activation key does.
        /// Example: 30 and 7 with a trial key give 7, and a trial limit of -1 gives 30.
        /// </summary>
        private int GetEffectiveMaxDaysOffline(string activationKey, string computerKey)
        {
            int result = maxDaysOffline;
            if(IsEngineVersion6OrHigher(Version))
            {
                bool isTrial = false;
                if (!string.IsNullOrWhiteSpace(computerKey))
                {
                    isTrial = IsLicenseKeyATrialLicense(computerKey);
                }
                else
                {
                    isTrial = IsLicenseKeyATrialLicense(activationKey);
                }

                if (isTrial)
                {
                    if(MaxDaysOfflineDuringTrial != -1)
                    {
                        result = MaxDaysOfflineDuringTrial;
                    }
                }
            }
            return result;

        }

        /// <summary>
        /// Gets a value indicating if this object has 
        /// exceeded the maximum no. of days it is allowed
        /// to run disconnected from the server.
        /// </summary>
        /// <returns>true  if it has exceeded</returns>
        /// <returns>false if it has not exceeded</returns>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            // Applies the same -1 and 0 rules and the same strict comparison as
            // ExceededOfflineDuration, but against the trial-aware limit.
            int limit = GetEffectiveMaxDaysOffline(activationKey, computerKey);

            if (limit == -1)
            {
                return false;
            }

            if (limit == 0)
            {
                return true;
            }

            if (GetDaysOffline() > limit)
            {
                returnMsg = System.String.Format(Resources.LocalizedString27, productName);
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Replaces one pipe-separated field of the record and keeps the others; index -1 replaces
        /// the whole record with data. The existing record is read first in full (index -1) so that
        /// the other fields survive.
        /// </summary>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool result = true;

            List<string> storedData = null;
            string newCookie = string.Empty;
            userLevelResult = machineLevelResult = false;
            errorMessage = string.Empty;

            //Tag new without overwriting previous
            string s;
            ReadCookie(cookieName, -1, out s);
            if (index != -1)
            {
                if (!string.IsNullOrWhiteSpace(s))
                {
                    storedData = new List<string>(s.Split(new char[] { '|' }));
                }
                else
                {
                    storedData = new List<string>();
                }

                // Pads with empty fields until the index exists. Example: stored A|B with index 3
                // is padded to four entries and produces A|B||data; blank padding fields later
                // read back as missing.
                if (storedData.Count < index)
                {
                    for (int i = 0; i <= index; i++)
                    {
                        if (storedData.Count < i + 1)
                        {
                            storedData.Add("");
                        }
                    }
                }
            }

            LogEvent(SeverityId.EVerboseDebug, 160, "QlmLicense.StoreCookie", "Storing cookie.");
            if (storedData != null)
            {
                for (int i = 0; i < storedData.Count; i++)
                {

                    if (i == index)
                    {
                        newCookie += data;
                    }
                    else
                    {
                        newCookie += storedData[i];
                    }

                    if (i != storedData.Count - 1)
                    {
                        newCookie += "|";
                    }
                }

                // Reached when index equals the field count, a case the padding above skips: A|B
                // with index 2 gives A|B|data. The separator is left out when the stored record
                // was blank, so index 0 on an empty record gives just data.
                if (index >= storedData.Count)
                {
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        newCookie += "|";
                    }

                    newCookie += data;
                }
            }
            else
            {
                newCookie = data;
            }

            data = newCookie;
            // The same condition guards the decode in ReadCookie, so the two must change together
            // or stored records cannot be read back.
            if (EncryptionAlgorithm == QlmEncryptionAlgorigthm.EOff)
            {
                data = wsUtils.EncodeRequestData(data, CommunicationEncryptionKey, encryptionEncoding);
            }

            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            // Each backend keys the record by GUID and cookie name, matching the keys that
            // ReadCookie and DeleteCookie use.
            if (StoreKeysLocation == EStoreKeysTo.EFile)
            {
                LogEvent(SeverityId.EVerboseDebug, 150, "QlmLicense.StoreCookie", $"Writing to file:{data}.");
                result = IsStore.WriteData($"{GUID}_{cookieName}", data, StoreKeysOptions, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (((storeKeysTo == EStoreKeysTo.ERegistry) && isWindows))
            {
                LogEvent(SeverityId.EVerboseDebug, 155, "QlmLicense.StoreCookie", $"Writing to registry:{data}.");
                result = RegistryLicenseStore.WriteLicenseKeys($"{GUID}_{cookieName}", data, StoreKeysOptions, Write32bitRegistryEntries, OverrideEncryptionKey, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else
            {
                if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                {
                    string filePath = BuildCommonDataFolderPath();
                    string uniqueKey = BuildKeyFilePath(cookieName);
                    // The common-data store reports a single outcome, which is copied to both the
                    // user-level and the machine-level flags.
                    machineLevelResult = userLevelResult = IsCommonStore.WriteData(filePath, uniqueKey, data, out errorMessage);
                    result = machineLevelResult;
                }
            }

            return result;
        }

        /// <summary>
        /// Loads the raw record from the configured store, decodes it under the same condition that
        /// StoreCookie uses to encode it, then picks one field. Returns true only when the final
        /// string is non-empty, so a blank padding field or an index past the end reads as missing.
        /// </summary>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;
            string decrypted;
            string matchingService;

            if (StoreKeysLocation == EStoreKeysTo.EFile)
            {
                string filePath = $"{GUID}_{cookieName}";
                LogEvent(SeverityId.EVerboseDebug, 125, "QlmLicense.ReadCookie", $"Reading cookie from file:{filePath}.");
                data = IsStore.ReadData(filePath, FavorMachineLevelLicenseKey, ReadPreviousVersionKeys);
            }
            else
            {
                if (StoreKeysLocation == EStoreKeysTo.ERegistry)
                {
                    // Registry storage is read only on Windows; on other platforms the read
                    // reports failure and data stays empty.
                    if (!OperatingSystem.IsWindows())
                    {
                        return false;
                    }
                    string regFilePath = $"{GUID}_{cookieName}";
                    LogEvent(SeverityId.EVerboseDebug, 130, "QlmLicense.ReadCookie", $"Reading cookie from registry:{regFilePath}.");
                    data = RegistryLicenseStore.ReadStoredLicenseKey(regFilePath, FavorMachineLevelLicenseKey, OverrideKeyStoreRegistry);
                }
                else
                {
                    if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                    {
                        string filePath = BuildCommonDataFolderPath();
                        string uniqueKey = BuildKeyFilePath(cookieName);
                        data = IsCommonStore.ReadData(filePath, uniqueKey);
                    }
                }
            }

            if (EncryptionAlgorithm == QlmEncryptionAlgorigthm.EOff)
            {
                LogEvent(SeverityId.EVerboseDebug, 135, "QlmLicense.ReadCookie", $"Decrypting data for cookie:{cookieName}, data:{data}.");
                decrypted = string.Empty;
                matchingService = string.Empty;
                // A record that fails to decode is discarded and treated as absent, which makes
                // GetDaysOffline start a new record.
                if (wsUtils.TryDecryptResponse(data, CommunicationEncryptionKey, encryptionEncoding, ref decrypted, ref matchingService))
                {
                    data = decrypted;
                    LogEvent(SeverityId.EVerboseDebug, 140, "QlmLicense.ReadCookie", $"Decrypted data for cookie:{cookieName}, data:{data}.");
                }
                else
                {
                    LogEvent(SeverityId.EError, 145, "QlmLicense.ReadCookie", $"Decrypting did not work for cookie:{cookieName}.");
                    data = string.Empty;
                }
            }

            //Read the specific cookie if it is not to read the entire cookie (-1)
            if (!string.IsNullOrWhiteSpace(data) && (index != -1))
            {
                char[] separators = { '|' };
                string[] cookieData = data.Split(separators);
                if (index < cookieData.Length)
                {
                    // Fields are trimmed, and an index beyond the split length yields an empty
                    // string. Example: 5||x with index 1 gives an empty string and false, while
                    // index 2 gives x.
                    data = cookieData[index].Trim();
                }
                else
                {
                    data = "";
                }
            }

            return data.Length > 0;
        }

        /// <summary>
        /// Removes the whole record under the same GUID-and-name key used for reading and writing.
        /// Error messages from the stores are not surfaced, and registry deletion is skipped on
        /// platforms other than Windows.
        /// </summary>
        public virtual void DeleteCookie(string cookieName)
        {
            string errorMessage;
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                IsStore.ClearData($"{GUID}_{cookieName}", StoreKeysOptions, out errorMessage);
                return;
            }
            if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (OperatingSystem.IsWindows())
                {
                    RegistryLicenseStore.DeleteStoreKeys($"{GUID}_{cookieName}", overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }
                return;
            }
            if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string filePath = BuildCommonDataFolderPath();
                string uniqueKey = BuildKeyFilePath(cookieName);
                IsCommonStore.ClearData(filePath, uniqueKey, out errorMessage);
            }
        }
        #endregion
        #region IQlmLicense Members

        #region GenCode
        /// <summary>
        /// A blank computerID is replaced by the ID computed for the given binding. The code is
        /// then built with CommunicationEncryptionKey and UTF-16 text encoding.
        /// </summary>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            if (string.IsNullOrWhiteSpace(computerID))
            {
                computerID = GetComputerID(licenseBinding);
            }
            return QlmCommonCode.QlmMisc.CreateDeactivationCode(activationKey, computerID, CommunicationEncryptionKey, System.Text.Encoding.Unicode);
        }
        #endregion

        #region GetRunningInstances
        public virtual int GetNumberOfRunningInstances()
        {
            return GetNumberOfRunningInstancesEx1(false);
        }

        /// <summary>
        /// Counts processes whose name matches, ignoring case, the file name of the current
        /// executable without its extension; this includes the calling process itself. With
        /// perSessionOnly set, only processes in the caller's session are counted. Any exception is
        /// logged and the count gathered so far is returned.
        /// </summary>
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            int result = 0;
            try
            {
                string processName = System.IO.Path.GetFileNameWithoutExtension(System.Environment.GetCommandLineArgs()[0]);
                int processorSessionId =  - 1;
                processName = processName.ToUpper();
                if (perSessionOnly)
                {
                    processorSessionId = Process.GetCurrentProcess().SessionId;
                }
                Process[] allProcs = Process.GetProcesses();
                foreach (Process process in allProcs) {
                    if (string.Compare(process.ProcessName, processName, true) == 0)
                    {
                        if (!perSessionOnly || (processorSessionId == process.SessionId))
                        {
                            result = result + 1;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LogEvent(SeverityId.EError, 680, "QlmLicense.GetNumberOfRunningInstances", $"Error determining the number of running instances. Exception: {QlmCommonCode.ExceptionUtils.ExceptionMessage(ex)}");
            }
            return result;
        }

        /// <summary>
        /// Returns the processes that match by the same name rule, or null when none match. If an
        /// exception is thrown before the array is reassigned, the one-element array created at the
        /// start is returned.
        /// </summary>
        public virtual Process[] GetRunningInstances()
        {
            Process[] processColl = new Process[1];
            try
            {
                string processName = System.IO.Path.GetFileNameWithoutExtension(System.Environment.GetCommandLineArgs()[0]);
                processName = processName.ToUpper();
                List<Process> running = new List<Process>();
                Process[] allProcs = Process.GetProcesses();
                foreach (Process process in allProcs) {
                    if (string.Compare(process.ProcessName, processName, true) == 0)
                    {
                        running.Add(process);
                    }
                }
                if (running.Count > 0)
                {
                    System.Array.Resize(ref processColl, running.Count);
                    processColl = running.ToArray();
                }
                else
                {
                    processColl = null;
                }
            }
            catch (System.Exception ex)
            {
                LogEvent(SeverityId.EError, 681, "QlmLicense.GetNumberOfRunningInstances", $"Error determining the number of running instances. Exception: {QlmCommonCode.ExceptionUtils.ExceptionMessage(ex)}");
            }
            return processColl;
        }
        #endregion GetRunningInstances

        /// <summary>
        /// Shows the nag dialog, checks the service address, encodes the activation key and sends
        /// the request through either the .NET Core client or the SOAP client. A WebException
        /// becomes an error response string that goes through the same ParseResults step. Only that
        /// step decides the return value and errorMessage, and the parsed license info is
        /// discarded.
        /// </summary>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, System.DateTime offlineExpiryDate, out string errorMessage)
        {
            string result = string.Empty;
            errorMessage = string.Empty;
            bool returnCode = false;
            ILicenseInfo licenseInfo;
            try
            {
                DisplayNagDialog();
                VerifyOnWebService(webServiceUrl);
                string cryptedActivationKey = wsUtils.EncodeRequestData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    result = QlmLicenseWebServiceExtensions.CheckOutForOfflineUsage(this, GetWebServiceUrl(webServiceUrl), cryptedActivationKey, computerID, offlineExpiryDate);
                }
                else
                {
                    // Blocks on the asynchronous SOAP call through Result.
                    result = CreateWebServiceClient(webServiceUrl, GUID, enableSoapExtension).CheckOutForOfflineUsageAsync(QlmWebServiceUtils.soapExtension, cryptedActivationKey, computerID, offlineExpiryDate).Result.response;
                }
             } 
             catch (WebException ex)
             {
                 result = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
             }
            licenseInfo = new LicenseInfo();
            if (ParseResults(result, ref licenseInfo, ref errorMessage))
            {
                returnCode = true;
            }

            return returnCode;
        }


        #region Activation
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            return IsAnActivationLicense(licenseType);
        }

        #endregion

        #endregion
    }
}
