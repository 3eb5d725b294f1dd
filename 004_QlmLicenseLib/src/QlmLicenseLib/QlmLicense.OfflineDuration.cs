/*
 * Tracks how many days the application has run without a successful check and compares that with
 * the configured offline limits. It also reads, writes and deletes the small stored values
 * ("cookies") that hold this state. GetDaysOffline reads a stored day count and last-check date
 * through ReadCookie, and the ExceededOfflineDuration methods compare a day count with a limit,
 * using the trial limit from GetMaxDaysOffline where it applies. StoreCookie and ReadCookie share
 * one layout: each cookie name holds a single value, encrypted as a whole under the default
 * algorithm, whose '|'-separated fields are addressed by index, with -1 meaning the whole value.
 * StoreKeysLocation selects the backing store: cookie store, Windows registry or common data file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        ///     Number of days we've been offline
        /// </summary>
        public int GetDaysOffline(out bool updateCookie)
        {
            // Accumulated offline days read from field 0 of the offline-days cookie; it stays 0 if
            // the cookie is missing or not a number.
            int
              daysOffline = 0;

            DateTime
              lastSuccessfulCheck,
              todayDate = DateTime.Now;

            bool
              isFirstRun = false;

            TimeSpan
              noConnectionSpan;

            updateCookie = false;

            // A non-default SimulatedDateTime replaces the real clock, so the elapsed-days
            // arithmetic below can be driven by a fixed date.
            if (SimulatedDateTime != DateTime.MinValue)
                todayDate = SimulatedDateTime;

            // Defaulting the last check to today makes the elapsed span zero when no readable date
            // is stored, so nothing is added in that case.
            lastSuccessfulCheck = todayDate;

            LogEvent(LogLevel.EQlmDebug, 540, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Res_StartOfflineCheck, todayDate.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)));

            string cookieData = string.Empty;

            // No value in field 0 is treated as the first run, which forces updateCookie to true
            // further down even when no day has passed.
            if (ReadCookie(QlmLicenseLib.QlmLicense.GC_REGISTRY_COOKIE_REG_NAME, QlmLicenseLib.QlmLicense.GC_REGISTRY_COOKIE_OFFLINE_DAYS, 0, out cookieData))
            {
                try
                {
                    daysOffline = Convert.ToInt32(cookieData);
                }
                catch (Exception ex)
                {
                    LogEvent(LogLevel.EQlmError, 541, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Res_ErrConvertingDaysOfflineNumber, cookieData, ex.Message));
                }
            }
            else
                isFirstRun = true;

            cookieData = string.Empty;

            // Field 1 holds the last date as MM/dd/yyyy; the single-digit month form M/dd/yyyy is
            // tried next, and if both fail the date stays at today.
            if (ReadCookie(QlmLicenseLib.QlmLicense.GC_REGISTRY_COOKIE_REG_NAME, QlmLicenseLib.QlmLicense.GC_REGISTRY_COOKIE_OFFLINE_DAYS, 1, out cookieData))
            {
                try
                {
                    lastSuccessfulCheck = DateTime.ParseExact(cookieData, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                catch
                {
                    try
                    {
                        lastSuccessfulCheck = DateTime.ParseExact(cookieData, "M/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(LogLevel.EQlmError, 542, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Res_ErrConvertingLastWorkingClockValue, cookieData, ex.Message));
                    }
                }
            }

            LogEvent(LogLevel.EQlmDebug, 545, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Res_UsingDaysOfflineLastDateClock, daysOffline, lastSuccessfulCheck.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture)));

            // Check how many days have passed since we've runned the app offline
            noConnectionSpan = todayDate - lastSuccessfulCheck;
            // A negative span means today is earlier than the stored date. The count is then set
            // one above the larger of the two limits, so it exceeds either limit: with
            // MaxDaysOffline 30 and MaxDaysOfflineDuringTrial 7 it becomes 31.
            if (noConnectionSpan.Ticks < 0)
            {
                if (MaxDaysOffline > MaxDaysOfflineDuringTrial)
                    daysOffline = MaxDaysOffline + 1;
                else
                    daysOffline = MaxDaysOfflineDuringTrial + 1;
                LogEvent(LogLevel.EQlmInformational, 550, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Res_ClockTamperedWithSetDaysOfflineToMax, daysOffline));
            }
            else
            {
                // Only whole days are added, and updateCookie tells the caller to persist the new
                // values. Example: stored count 2, last date 03/01, today 03/04 gives a span of 3
                // days and a result of 5. A span under one day leaves the count and the flag
                // unchanged unless this is the first run.
                if (isFirstRun || (noConnectionSpan.Days >= 1))
                {
                    updateCookie = true;
                    daysOffline += noConnectionSpan.Days;
                    LogEvent(LogLevel.EQlmDebug, 555, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Res_TodayNewValueDaysOffline, daysOffline));
                }
            }

            return daysOffline;
        }

        private TimeSpan GetTimeSinceLastServerSideValidation(out DateTime dateOfLastCheck)
        {
            // DateTime.MinValue marks that no server-side validation has succeeded, and
            // TimeSpan.MaxValue makes that case compare as the longest possible gap. This method
            // uses the real clock and ignores SimulatedDateTime.
            if (lastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                dateOfLastCheck = DateTime.MinValue;
                return TimeSpan.MaxValue;
            }
            dateOfLastCheck = lastSuccessfulServerSideValidation;
            return DateTime.Now - lastSuccessfulServerSideValidation;
        }

        private TimeSpan GetTimeSinceLastCheck(out DateTime dateOfLastCheck)
        {
            DateTime todayDate = DateTime.Now;
            // With no simulated date and no readable last-check cookie, the result is the time
            // since DateTime.MinValue, a very large span. With a simulated date and no cookie, the
            // result is zero.
            dateOfLastCheck = DateTime.MinValue;

            if (SimulatedDateTime != DateTime.MinValue)
            {
                todayDate = SimulatedDateTime;
                dateOfLastCheck = todayDate;
            }

            string lastCheckData = string.Empty;
            // The date is field 1 of the last-check cookie, parsed with the same two formats as in
            // GetDaysOffline.
            if (ReadCookie(GC_REGISTRY_COOKIE_REG_NAME, GC_REGISTRY_COOKIE_LAST_CHECK, 1, out lastCheckData))
            {
                try
                {
                    dateOfLastCheck = DateTime.ParseExact(lastCheckData, "MM/dd/yyyy", CultureInfo.InvariantCulture);
                }
                catch
                {
                    try
                    {
                        dateOfLastCheck = DateTime.ParseExact(lastCheckData, "M/dd/yyyy", CultureInfo.InvariantCulture);
                    }
                    catch (Exception ex)
                    {
                        LogEvent(LogLevel.EQlmError, 544, "getLastSuccessfulServerSideValidation", string.Format(Resources.Res_ErrConvertingLastSuccessfulServerValidation, lastCheckData, ex.Message));
                    }
                }
            }

            return todayDate - dateOfLastCheck;
        }

        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            // -1 means no offline limit, so the limit is never exceeded. 0 means always exceeded.
            // Only the third case fills returnMsg.
            if (maxDaysOffline == -1)
                return false;

            if (maxDaysOffline == 0)
                return true;

            if (GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = string.Format(Resources.Res_ExceededMaxDaysOffline, productName);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the general offline limit unless the engine version is 6 or higher and the key
        /// is a trial, in which case the trial limit is used. A trial limit of -1 keeps the general
        /// one.
        /// </summary>
        private int GetMaxDaysOffline(string activationKey, string computerKey)
        {
            int maxDaysOffline = this.maxDaysOffline;
            if (IsEngineVersion6OrHigher(Version))
            {
                bool IsTrial = false;
                // The computer key, when present, decides whether the license is a trial;
                // otherwise the activation key does.
                if (!string.IsNullOrEmpty(computerKey))
                {
                    IsTrial = IsLicenseKeyATrialLicense(computerKey);
                }
                else
                {
                    IsTrial = IsLicenseKeyATrialLicense(activationKey);
                }
                if (IsTrial && this.MaxDaysOfflineDuringTrial != -1)
                {
                    maxDaysOffline = this.MaxDaysOfflineDuringTrial;
                }
            }
            return maxDaysOffline;
        }

        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            // Same decision rules as ExceededOfflineDuration, but the limit depends on whether the
            // given keys are a trial license.
            int
              maxDaysOffline = GetMaxDaysOffline(activationKey, computerKey);

            if (maxDaysOffline == -1)
                return false;

            if (maxDaysOffline == 0)
                return true;

            if (GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = string.Format(Resources.Res_ExceededMaxDaysOffline, productName);

                return true;
            }

            return false;
        }

        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            string dataToStore = "";
            string originalData = string.Empty;

            List<string> versionParts = null;

            bool saveResult = true;

            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;

            // For a single field, the whole stored value is read (index -1), split on '|', and
            // padded with empty fields when it has fewer entries than the index. Example: stored
            // "a|b" and index 4 pads to five entries, so the result is "a|b|||X".
            if (index != -1)
            {
                ReadCookie(cookieName, -1, out originalData);

                if (!string.IsNullOrEmpty(originalData))
                    versionParts = originalData.Split(new char[] { '|' }).ToList();
                else
                    versionParts = new List<string>();

                if (versionParts.Count < index)
                    for (int i = 0; i <= index; i++)
                        if (versionParts.Count < i + 1)
                            versionParts.Insert(i, "");
            }

            LogEvent(LogLevel.EQlmDebug, 160, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Resrx_CookieNameDataPrev));

            if (versionParts != null)
            {
                // Rebuilds the value with the field at index replaced by data. Example: stored
                // "a|b" and index 1 gives "a|X".
                for (int i = 0; i < versionParts.Count; i++)
                {
                    if (i == index)
                        dataToStore += data;
                    else
                        dataToStore += versionParts[i];

                    if (i != versionParts.Count - 1)
                        dataToStore += "|";
                }

                // Reached when the index equals the current field count, which the padding above
                // skips. The new field is appended: stored "a|b" and index 2 gives "a|b|X". With
                // nothing stored and index 0 the value is just data.
                if (index >= versionParts.Count)
                {
                    if (!string.IsNullOrEmpty(originalData))
                        dataToStore = originalData + "|";

                    dataToStore += data;
                }
            }
            else
                dataToStore = data;

            // Under the default algorithm the whole joined value is encrypted, so ReadCookie must
            // decrypt it before splitting it into fields.
            if (EncryptionAlgorithm == QlmLicenseLib.QlmEncryptionAlgorigthm.EQlmLicDefault)
                data = wsUtils.EncryptPersistKey(dataToStore, CommunicationEncryptionKey, encryptionEncoding);
            else
                data = dataToStore;

            bool isRunningOnWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            // The cookie-store key joins GUID and cookie name with '-', the registry key joins
            // them with '\'. If no branch applies, nothing is written and saveResult stays true.
            if (StoreKeysLocation == EStoreKeysTo.ECookie)
            {
                LogEvent(LogLevel.EQlmDebug, 150, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Resrx_StoringRegistryCookie, data));
                saveResult = IsStore.WriteData(GUID + "-" + cookieName, data, StoreKeysOptions, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else
            if (storeKeysTo == EStoreKeysTo.ERegistry && isRunningOnWindows)
            {
                LogEvent(LogLevel.EQlmDebug, 155, QlmExceptionCodeID.CurrentMethod, string.Format(Resources.Resrx_StoringRegistryCookie, data));
                    saveResult = IsRegistryStore.WriteData(GUID + "\\" + cookieName, data, StoreKeysOptions, Write32bitRegistryEntries, OverrideEncryptionKey, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (StoreKeysLocation == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
            {
                string directoryOfApplications = GetRegisteredApplicationsDirectory();
                string fileName = GetRegisteredApplicationsFileName(cookieName);
                // The file store reports one result, which is copied to the overall, user-level
                // and machine-level outputs.
                saveResult = userLevelResult = machineLevelResult = IsCommonStore.WriteData(directoryOfApplications, fileName, data, out errorMessage);
            }

            return saveResult;
        }

        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;

            if (StoreKeysLocation == EStoreKeysTo.ECookie)
            {
                string keyStoreCookie = GUID + @"\" + cookieName;

                LogEvent(LogLevel.EQlmDebug, 125, "ReadCookie", string.Format(Resources.Resrx_RegistryCookieNameNotFound, keyStoreCookie));

                data = IsStore.ReadData(keyStoreCookie, FavorMachineLevelLicenseKey, ReadPreviousVersionKeys);
            }

            else
            {
                if (StoreKeysLocation == EStoreKeysTo.ERegistry)
                {
                    // On a non-Windows system a registry-based store reads nothing and returns
                    // false before any decryption.
                    if (!OperatingSystem.IsWindows())
                        return false;

                    string keyStoreCookie = GUID + @"\" + cookieName;

                    LogEvent(LogLevel.EQlmDebug, 130, "ReadCookie", string.Format(Resources.Resrx_RegistryCookieNameNotFound, keyStoreCookie));

                    data = IsRegistryStore.ReadData(keyStoreCookie, FavorMachineLevelLicenseKey, OverrideKeyStoreRegistry);
                }
                else
                {
                    if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                    {
                        string directoryOfApplications = GetRegisteredApplicationsDirectory();
                        string fileName = GetRegisteredApplicationsFileName(cookieName);
                        data = IsCommonStore.ReadData(directoryOfApplications, fileName);
                    }
                }
            }

            // A value that fails to decrypt is replaced by an empty string, so the caller sees the
            // same result as for a missing cookie.
            if (EncryptionAlgorithm == QlmEncryptionAlgorigthm.EQlmLicDefault)
            {
                LogEvent(LogLevel.EQlmDebug, 135, "ReadCookie", string.Format(Resources.Resrx_RegistryEValueNameDataDump, cookieName, data));
                string decryptedData = string.Empty;
                string errorMsg = string.Empty;
                if (wsUtils.DecryptPersistKey(data, CommunicationEncryptionKey, encryptionEncoding, ref decryptedData, ref errorMsg))
                {
                    data = decryptedData;
                    LogEvent(LogLevel.EQlmDebug, 140, "ReadCookie", string.Format(Resources.Resrx_DecryptedCookieName, cookieName, data));
                }
                else
                {
                    LogEvent(LogLevel.EQlmError, 145, "ReadCookie", string.Format(Resources.Resrx_ErrorDecryptingCookieName, cookieName));
                    data = string.Empty;
                }
            }

            // A non-negative index picks one '|'-separated field, and an index past the last field
            // gives an empty string. The return value is true only when the resulting text is
            // non-empty.
            if (string.IsNullOrEmpty(data) == false && index != -1)
            {
                char[] delimChar = { '|' };
                string[] parts = data.Split(delimChar);

                if (index < parts.Length)
                    data = parts[index].ToString();
                else
                    data = string.Empty;
            }

            return data.Length > 0;
        }

        public virtual void DeleteCookie(string cookieName)
        {
            string errorMsg;
            // The file store clears its data file. The cookie store clears its key. The registry
            // store deletes its key, but only on Windows. Any error message from the store is
            // discarded.
            if (!(storeKeysTo == EStoreKeysTo.EFileCommonData))
            {
                if (storeKeysTo == EStoreKeysTo.ECookie)
                    IsStore.ClearData(GUID + @"\" + cookieName, StoreKeysOptions, out errorMsg);
                else
                {
                    if (storeKeysTo == EStoreKeysTo.ERegistry)
                    {
                        if (!OperatingSystem.IsWindows())
                            return;

                        IsRegistryStore.DeleteCookie(GUID + @"\" + cookieName, overrideKeyStoreRegistry, StoreKeysOptions, out errorMsg);
                    }
                }
            }
            else
            {
                string directoryOfApplications = GetRegisteredApplicationsDirectory();
                string fileName = GetRegisteredApplicationsFileName(cookieName);
                IsCommonStore.ClearData(directoryOfApplications, fileName, out errorMsg);
            }
        }

        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // When no computer ID is given, one is computed from the requested license binding.
            // The code is stamped with the current UTC time.
            if (string.IsNullOrEmpty(computerID))
                computerID = GetComputerID(licenseBinding);

            return QlmMisc.CreateDeactivationCode(activationKey,
                                                  computerID,
                                                  CommunicationEncryptionKey,
                                                  DateTime.UtcNow);
        }

        public virtual int GetNumberOfRunningInstances()
        {
            return GetNumberOfRunningInstancesEx1(false);
        }

        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            int numberOfInstancesFound = 0;
            try
            {
                // Instances are matched by the executable name from the first command-line
                // argument, without path or extension, compared case-insensitively with each
                // process name. The calling process itself is therefore counted.
                string processName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);

                int currentSessionID = -1;
                // With perSessionOnly, only processes in the caller's session are counted.
                if (perSessionOnly)
                    currentSessionID = Process.GetCurrentProcess().SessionId;

                processName = Path.GetFileNameWithoutExtension(processName);
                Process[] processes = Process.GetProcesses();
                foreach (Process p in processes)
                {
                    if (string.Compare(p.ProcessName, processName, true) == 0)
                    {
                        if (perSessionOnly == false)
                            numberOfInstancesFound++;
                        else
                        {
                            if (currentSessionID == p.SessionId)
                                numberOfInstancesFound++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After an error is logged, the count gathered so far is returned.
                LogEvent(LogLevel.EQlmError, 680, "GetNumberOfRunningInstances", string.Format(Resources.Resrx_QlmLicenseErrorGettingNumberOfRInstances, ex.Message));
            }

            return numberOfInstancesFound;
        }

        public virtual Process [] GetRunningInstances()
        {
            List<Process>
              foundInstances;

            Process
              [] processes = [],
              returnVal = new Process[1];

            Process
              p;

            int
              count;

            try
            {
                string processName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);

                foundInstances = new List<Process>();

                processName = Path.GetFileNameWithoutExtension(processName);
                processes = Process.GetProcesses();

                count = 0;

                // The guard ensures the list is not empty before the loop, which reads an element
                // before it tests for the end.
                if (count < processes.Length)

                    for (; ; )
                    {
                        p = processes[count];

                        if (string.Compare(p.ProcessName, processName, true) == 0)
                        {
                            foundInstances.Add(p);
                        }

                        count++;
                        if (count == processes.Length)
                            break;
                    }

                // Returns null when no process matched. If an exception occurs before this point,
                // the initial one-element array is returned with its only entry null.
                if (foundInstances.Count > 0)
                {
                    Array.Resize(ref returnVal, foundInstances.Count);
                    returnVal = foundInstances.ToArray();
                }
                else
                    returnVal = null;
            }
            catch (Exception ex)
            {
                LogEvent(LogLevel.EQlmError, 681, "GetRunningInstances", string.Format(Resources.Resrx_QlmLicenseErrorGettingRunningInstances, ex.Message));
            }

            return returnVal;
        }
    }
}
