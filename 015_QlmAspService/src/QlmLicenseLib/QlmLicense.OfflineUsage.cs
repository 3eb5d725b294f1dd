namespace QlmLicenseLib
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Net;

    /// <summary>
    /// Object responsible for validating licenses offline and online as well as 
    /// persisting license to be fully functionally offline.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Determines the days offline based on the last date the license was validated using
        /// Verify, VerifyAsync, Activate, ActivateAsync or GetkeyInfo.
        /// </summary>
        /// <param name="updateCookie">returns true if the last verification date should be saved as a cookie</param>
        /// <returns>the numbers of days offline since the last server side verification</returns>
        public int GetDaysOffline(out bool updateCookie)
        {
            int result = 0;
            updateCookie = false;
            DateTime now = DateTime.UtcNow;
            bool cannotReadCookie = false;

            // With no server validation on record, now becomes MinValue so elapsed time is
            // measured from MinValue rather than the current clock.
            if (this.LastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                now = DateTime.MinValue;
            }

            DateTime validateDate = now;

            DebugBufferTrace(ETrace.Debug, 540, nameof(GetDaysOffline), "validateDate = " + validateDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

            string cookieData = string.Empty;
            // Index 0 of the cookie holds the accumulated offline day count; index 1 holds the
            // last validation date.
            if (this.ReadCookie(StoreKeyNameForOfflineDays, StoreKeyNameForLastValidationDate, 0, out cookieData) == true)
            {
                try
                {
                    // A non-numeric count leaves result at 0 and is only traced, so the count
                    // silently restarts.
                    result = Convert.ToInt32(cookieData);
                }
                catch (Exception ex)
                {
                    DebugBufferTrace(ETrace.Error, 541, nameof(GetDaysOffline), string.Format("Cannot read \"Days Offline\" user cookie value from cookie \"{0}\". Message: {1}", cookieData, ex.Message));
                }
            }
            else
            {
                cannotReadCookie = true;
            }

            cookieData = string.Empty;
            if (this.ReadCookie(StoreKeyNameForOfflineDays, StoreKeyNameForLastValidationDate, 1, out cookieData) == true)
            {
                try
                {
                    try
                    {
                        // The date is tried in year-month-day first and then year-day-month, so
                        // both orders written into cookies are accepted; if both fail validateDate
                        // stays at now and no days are added.
                        validateDate = DateTime.ParseExact(cookieData, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        validateDate = DateTime.ParseExact(cookieData, "yyyy-dd-MM HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    DebugBufferTrace(ETrace.Error, 542, nameof(GetDaysOffline), string.Format("Cannot read \"Last validation date\" from user cookie to {0}. Message: {1}", cookieData, ex.Message));
                }
            }

            DebugBufferTrace(ETrace.Debug, 545, nameof(GetDaysOffline), string.Format("last validateDate stored in registry: {0}; value in cookie: {1}", result, validateDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
            // With no prior server validation both now and the fallback validateDate are
            // DateTime.MinValue, so the span is zero unless the cookie holds a date, which makes
            // it negative.
            TimeSpan span = now - validateDate;

            // A negative span means the stored last validation date lies in the future relative to
            // now, so the stored count cannot be trusted.
            if (span.Ticks >= 0)
            {
                // Days are added only once a whole day has passed, so repeated calls within the
                // same day do not keep adding zero and rewriting the cookie; a missing count
                // cookie always triggers a rewrite.
                if (cannotReadCookie || span.Days >= 1)
                {
                    updateCookie = true;
                    // span.Days counts whole days only; 1 day 23 hours adds 1 to the stored count.
                    result += span.Days;
                    DebugBufferTrace(ETrace.Debug, 555, nameof(GetDaysOffline), "number of days since last successful verification: " + result);
                }
            }
            else
            {
                // Forces the result one past the larger of the two limits so every caller
                // comparing with ">" treats the license as exceeded; e.g. limits 30 and 14 give
                // 31.
                if (this.MaxDaysOffline > this.LicenseMaxDaysOffline)
                {
                    result = this.MaxDaysOffline + 1;
                }
                else
                {
                    result = this.LicenseMaxDaysOffline + 1;
                }
                DebugBufferTrace(ETrace.Warning, 550, nameof(GetDaysOffline), "Using machine level offline duration count that exceeds user level count: " + result.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns TimeSpan.MaxValue when no server validation has ever succeeded, so callers
        /// comparing against a limit always see it as exceeded.
        /// </summary>
        private TimeSpan GetTimeSinceLastValidation(out DateTime validateDate)
        {
            if (this.lastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                validateDate = DateTime.MinValue;
                return TimeSpan.MaxValue;
            }

            validateDate = this.lastSuccessfulServerSideValidation;
            return (DateTime.UtcNow - this.lastSuccessfulServerSideValidation);
        }

        /// <summary>
        /// Unlike GetDaysOffline this ignores the stored day count and measures only from the
        /// cookie date; if the cookie is missing or unparsable the result is now minus MinValue
        /// when a validation exists.
        /// </summary>
        private TimeSpan GetOfflineElapsedSinceCookie(out DateTime validateDate)
        {
            validateDate = DateTime.MinValue;
            DateTime now = DateTime.UtcNow;

            if (this.LastSuccessfulServerSideValidation == DateTime.MinValue)
            {
                now = this.LastSuccessfulServerSideValidation;
                validateDate = now;
            }

            string cookieData = string.Empty;
            if (this.ReadCookie(StoreKeyNameForOfflineDays, StoreKeyNameForLastValidationDate, 1, out cookieData) == true)
            {
                try
                {
                    try
                    {
                        validateDate = DateTime.ParseExact(cookieData, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        validateDate = DateTime.ParseExact(cookieData, "yyyy-dd-MM HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    DebugBufferTrace(ETrace.Error, 544, nameof(GetOfflineElapsedSinceCookie), string.Format("Cannot read Last Validation Date as Datetime from cookie \"{0}\". Message: {1}", cookieData, ex.Message));
                }
            }
            return (now - validateDate);
        }

        /// <summary>
        /// Determines if the license has exceeded the maximum allowed offline duration.
        /// </summary>
        /// <param name="returnMsg">Returns a localized message that can be used to explain the situation to the customer or log files</param>
        /// <returns>Returns true if the max number of days for offline duration is exceeded since the last successful verification.</returns>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            // -1 means no offline limit and 0 means offline use is never allowed, regardless of
            // the days counted.
            if (this.maxDaysOffline == -1)
            {
                return false;
            }

            if (this.maxDaysOffline == 0)
            {
                return true;
            }

            if (this.GetDaysOffline() > this.maxDaysOffline)
            {
                // returnMsg is left unchanged when the limit is not exceeded, so callers must
                // initialize it.
                returnMsg = Resx.getLicenseMsg(ELicenseMsg.EMsgLicenseExceedMaxDaysOffline) + this.productName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The key's own limit overrides the configured one only when the product is found in the
        /// activation key and that limit is not -1.
        /// </summary>
        private int GetMaxOfflineDaysFromSettings(string productName, string productGuid)
        {
            int result = this.maxDaysOffline;
            if (string.IsNullOrEmpty(this.ActivationKey) == false)
            {
                bool search = false;
                if (!string.IsNullOrEmpty(productGuid))
                {
                    search = this.IsProductInActivationKey(productGuid);
                }
                else
                {
                    search = this.IsProductInActivationKey(productName);
                }
                
                if (search == true && this.LicenseMaxDaysOffline != -1)
                {
                    result = this.LicenseMaxDaysOffline;
                }
            }
            return result;
        }

        /// <summary>
        /// Determines if the license has exceeded the maximum allowed offline duration. Support overriding the product name to support
        /// a verify on three product features provided in the activation key.
        /// </summary>
        /// <param name="activationKey">The serial number or activation code to check</param>
        /// <param name="computerKey">The Computer Key used to validate the license</param>
        /// <param name="returnMsg">Gets the Localized message for exceeding offline duration or empty string</param>
        /// <returns>true if days offline has been exceeded otherwise false</returns>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            // The activation key and computer key are passed into the product name and product
            // GUID parameters; the GUID argument wins when it is non-empty.
            int maxDaysOffline = this.GetMaxOfflineDaysFromSettings(activationKey, computerKey);
            if (maxDaysOffline == -1)
            {
                return false;
            }

            if (maxDaysOffline == 0)
            {
                return true;
            }

            if (this.GetDaysOffline() > maxDaysOffline)
            {
                returnMsg = Resx.getLicenseMsg(ELicenseMsg.EMsgLicenseExceedMaxDaysOffline) + this.productName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the given data in a Qlm cookie.
        /// </summary>
        /// <param name="data">the data to store</param>
        /// <param name="cookieName">the cookieName</param>
        /// <param name="index">if there's more than one cookie with that name then use index to store more than one a cookie</param>
        /// <param name="userLevelResult">returns the result of contacting the OS at the user level</param>
        /// <param name="machineLevelResult">returns the result of contacting the OS at the machine level</param>
        /// <param name="errorMessage">Returns message relative to result (success or failure)</param>
        /// <returns>returns true on success otherwise false</returns>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;
            string rawData = string.Empty;
            int i;

            List<string> strings = null;
            string existingData = string.Empty;

            // index -1 means the whole raw value is replaced by data without reading the existing
            // entries.
            if (index != -1)
            {
                ReadCookie(cookieName, -1, out existingData);

                if (!string.IsNullOrEmpty(existingData))
                {
                    strings = Qlm.Math.ConvertStringsToList(existingData.Split(new char[] { '|' }));
                }
                else
                {
                    strings = Qlm.Math.NewStringList();
                }

                // Expand if index is greater than the array count.
                if (strings.Count < index)
                {
                    for (i = 0; i <= index; i++)
                    {
                        if (strings.Count < (i + 1))
                        {
                            strings.Insert(i, "");
                        }
                    }
                }
            }
            
            DebugBufferTrace(ETrace.Debug, 160, nameof(StoreCookie), "Writing data to cookie");
            if (strings != null)
            {
                for (i = 0; i < strings.Count; i++)
                {
                    if (i == index)
                    {
                        rawData += data;
                    }
                    else
                    {
                        rawData += Qlm.Math.Read(strings, i);
                    }

                    if (i != (strings.Count - 1))
                    {
                        rawData += "|";
                    }
                }

                // Reached when index equals the stored count, since padding only runs when the
                // count is below index; the new entry is appended after the existing raw data.
                if (index >= strings.Count)
                {
                    if (!string.IsNullOrEmpty(existingData))
                    {
                        rawData = existingData + "|";
                    }
                    rawData += data;
                }
            }
            else
            {
                rawData = data;
            }
                                
            // Encryption uses the same key identifier and encoding as ReadCookie, so both must
            // change together or stored cookies become unreadable.
            if (GetDisableDataEncryption() == false)
            {
                data = this.wsUtils.Encrypt(rawData, EncryptionKeyIdentifierForLocalKeyFiles(), encryptionEncoding);
            }
            else
            {
                data = rawData;
            }

            bool shouldSave = true;
            // The HKCU registry path is written only when registry keys can be created; the
            // machine-level and file stores do not check this.
            shouldSave = Qlm.Math.CanCreateRegistryKeys();
            if (StoreKeysTo == EStoreKeysTo.ERegistryLocalMachine)
            {
                DebugBufferTrace(ETrace.Debug, 150, nameof(StoreCookie), "Saving cookie data in machine level registry: " + data);
                result = Qlm.Registry.SetLocalMachineKeyValue(string.Concat(AppNameForFolder, "\\", cookieName), data, StoreKeyOptions, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else
            {
                // Any other store setting writes nothing and returns true.
                if (storeKeysTo == EStoreKeysTo.ERegistry && shouldSave)
                {
                    DebugBufferTrace(ETrace.Debug, 155, nameof(StoreCookie), "Saving cookie data in HKCU registry: " + data);
                    result = Qlm.Registry.SetKeyValue(string.Concat(AppNameForFolder, "\\", cookieName), data, StoreKeyOptions, SubKeysFlag, RegistryLinesPerKey, out userLevelResult, out machineLevelResult, out errorMessage);
                }
                else if (StoreKeysTo == EStoreKeysTo.EFileCommonData)
                {
                    string folderName = GetEnhancedStoreFolder();
                    string filename = GetEnhancedStorefilename(cookieName);
                    machineLevelResult = userLevelResult = Qlm.File.Write(folderName, filename, data, out errorMessage);
                    result = userLevelResult;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads and returns the given data from a Qlm Cookie.
        /// </summary>
        /// <param name="cookieName">the cookieName</param>
        /// <param name="index">if there's more than one cookie with that name 
        /// then use index to read particular cookie entry. Pass -1 index to read the raw cookie</param>
        /// <param name="data">returns the data read</param>
        /// <returns>returns true on successful read</returns>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;
            string[] cookieValues;
            
            if (StoreKeysTo == EStoreKeysTo.ERegistryLocalMachine)
            {
                string regkey = string.Concat(AppNameForFolder, "\\", cookieName);
                DebugBufferTrace(ETrace.Debug, 125, nameof(ReadCookie), "Reading key: " + regkey);
                data = Qlm.Registry.GetLocalMachineKeyValue(regkey, StoreKeyValueName, LocalMachineSubKeysFlag);
            }
            else
            {
                if (StoreKeysTo == EStoreKeysTo.ERegistry)   // registry
                {
                    // When the check fails the read reports failure without touching the registry,
                    // so callers treat the cookie as absent.
                    if (!DebuggerChecker.Check())
                    {
                        return false;
                    }

                    string regkey = string.Concat(AppNameForFolder, "\\", cookieName);
                    DebugBufferTrace(ETrace.Debug, 130, nameof(ReadCookie), "Reading HKCU key: " + regkey);
                    data = Qlm.Registry.GetKeyValue(regkey, StoreKeyValueName, UserSubKeysFlag);
                }
                else if (StoreKeysTo == EStoreKeysTo.EFileCommonData)  // StoreKey in File in Common Data
                {
                    string folderName = GetEnhancedStoreFolder();
                    string fileName = GetEnhancedStorefilename(cookieName);
                    data = FileSystemUtils.Read(folderName, fileName);
                }
            }

            // A value that fails to decrypt is discarded as empty, making ReadCookie return false
            // just as for a missing cookie.
            if (GetDisableDataEncryption() == false)
            {
                DebugBufferTrace(ETrace.Debug, 135, nameof(ReadCookie), string.Format("StoreKeyValue read \"{0}\"=\"{1}\"", cookieName, data));

                string encrData = string.Empty;
                string verificationData = string.Empty;
                if (wsUtils.Decrypt(data, EncryptionKeyIdentifierForLocalKeyFiles(), encryptionEncoding, out encrData, out verificationData))
                {
                    data = encrData;
                    DebugBufferTrace(ETrace.Debug, 140, nameof(ReadCookie), string.Format("Decrypted StoreKeyValue \"{0}\"=\"{1}\"", cookieName, data));
                }
                else
                {
                    DebugBufferTrace(ETrace.Error, 145, nameof(ReadCookie), "Cannot decrypt key value " + cookieName);
                    data = string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(data))
            {
                // An index beyond the stored entries yields an empty value and a false return
                // rather than an exception.
                if (index != -1)
                {
                    char[] delimiterChars = { '|' };
                    cookieValues = data.Split(delimiterChars);
                    if (index < cookieValues.Length)
                    {
                        data = Qlm.Math.ExtractWord(cookieValues[index]);
                    }
                    else
                    {
                        data = string.Empty;
                    }
                }
            }

            // True only when a non-empty value remains after decryption and index selection.
            return (Qlm.Math.Len(data) > 0);
        }

        /// <summary>
        /// Deletes a cookie.
        /// </summary>
        public virtual void DeleteCookie(string cookieName)
        {
            string errorMsg;
            if (storeKeysTo == EStoreKeysTo.ERegistryLocalMachine)
            {
                Qlm.Registry.DeleteLocalMachineKey(string.Concat(AppNameForFolder, "\\", cookieName), StoreKeyOptions, out errorMsg);
                return;
            }

            // Deleting from the HKCU registry is subject to the same check as reading; when it
            // fails the cookie is left in place.
            if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (!DebuggerChecker.Check())
                {
                    return;
                }

                Qlm.Registry.DeleteKey(string.Concat(AppNameForFolder, "\\", cookieName), overrideKeyStoreRegistry, StoreKeyOptions, out errorMsg);
                return;
            }

            if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folderName = GetEnhancedStoreFolder();
                string fileName = GetEnhancedStorefilename(cookieName);
                Qlm.File.Delete(folderName, fileName, out errorMsg);
            }
        }   

        /// <summary>
        /// Returns a Deactivation Code that can be sent to the vendors servers to deactivate this license for use on another machine.
        /// </summary>
        /// <param name="activationKey">Serial Number</param>
        /// <param name="computerID">pass a blank string to allow library to automatically use its own Computer ID or else pass
        /// any string value to generate the license with</param>
        /// <param name="licenseBinding">The binding used to compute the Computer ID when none is passed</param>
        /// <returns>Returns a newly created Deactivation Code</returns>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // An empty computerID is replaced by the ID derived from licenseBinding so the code
            // matches this machine.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = this.GetComputerID(licenseBinding);
            }

            return QlmLicenseLib.Licensing.CreateDeactivationKey(activationKey, computerID, EncryptionKeyIdentifierForLocalKeyFiles(), Environment.MachineName);
        }
        
        /// <summary>
        /// Returns the number of running instances by Process count.
        /// </summary>
        /// <returns></returns>
        public virtual int GetNumberOfRunningInstances()
        {
            return GetNumberOfRunningInstancesEx1(false);
        }

        /// <summary>
        /// Returns the number of running instances by Process count, limiting it to only the currently logged in user if a parameter is passed.
        /// </summary>
        /// <param name="perSessionOnly">pass true to limit to the current session's instances</param>
        /// <returns></returns>
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            int result = 0;
            try
            {
                // Instances are matched by executable name without extension, case-insensitively,
                // so unrelated programs with the same file name are counted too.
                string fileName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                int sessionId = -1;

                if (perSessionOnly)
                {
                    // Session -1 is never compared, because the session filter is applied only
                    // when perSessionOnly is true.
                    sessionId = System.Diagnostics.Process.GetCurrentProcess().SessionId;
                }

                Process[] processes = System.Diagnostics.Process.GetProcesses();
                for (int i = 0; i < processes.Length; ++i)
                {
                    Process process = processes[i];
                    if (0 == string.Compare(process.ProcessName, fileName, true))
                    {
                        if (perSessionOnly)
                        {
                            if (sessionId == process.SessionId)
                            {
                                result++;
                            }
                        }
                        else
                        {
                            result++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the count so far is returned, possibly 0, instead of throwing.
                DebugBufferTrace(ETrace.Error, 680, nameof(GetNumberOfRunningInstancesEx1), "Failed to get number of running instances. Message: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns a list of processes that are running with the same filename of the current running app.
        /// </summary>
        /// <returns>Array of processes that are running</returns>
        public virtual Process[] GetRunningInstances()
        {
            // If enumeration throws, this one-element array with a null entry is returned; with no
            // matches the result is null.
            Process[] result = new Process[1];

            try
            {
                string fileName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);
                fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);
                List<Process> matchedProcesses = new List<Process>();

                Process[] processes = System.Diagnostics.Process.GetProcesses();
                for (int i = 0; i < processes.Length; ++i)
                {
                    Process process = processes[i];
                    if (0 == string.Compare(process.ProcessName, fileName, true))
                    {
                        matchedProcesses.Add(process);
                    }
                }

                if (matchedProcesses.Count > 0)
                {
                    Array.Resize<Process>(ref result, matchedProcesses.Count);
                    result = matchedProcesses.ToArray();
                }
                else
                {
                    result = null;
                }
            }
            catch (Exception ex)
            {
                DebugBufferTrace(ETrace.Error, 681, nameof(GetRunningInstances), "Failed to get the processes running. Message: " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Checkout the license for offline usage.
        /// </summary>
        /// <param name="webServiceUrl">Pass the Web Service URL</param>
        /// <param name="activationKey">The Activation key</param>
        /// <param name="computerID">The Computer Key to use</param>
        /// <param name="offlineExpiryDate">The date at which the license should expire at in this product.</param>
        /// <param name="errorMessage">Returns any error messages.</param>
        /// <returns>Whether the operation was successful or not.</returns>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID, DateTime offlineExpiryDate, out string errorMessage)
        {
            string encoded_activationkey = "";
            string resultXML = string.Empty;
            errorMessage = string.Empty;
            bool result = false;

            try
            {
                this.EnsureLicenseLoaded();
                this.ResetConnection(webServiceUrl);
                
                // The activation key is encrypted with the default web service key here, not the
                // local file key used for cookies.
                encoded_activationkey = wsUtils.Encrypt(activationKey, wsUtils.GetDefaultEncryptionKey(), encryptionEncoding);
                
                if (this.UsesDirectPost(webServiceUrl))
                {
                    resultXML = this.CheckoutLicenseForOfflineUsage(this.ResolveEndpoint(webServiceUrl), encoded_activationkey, computerID, offlineExpiryDate);
                }
                else
                {
                    resultXML = QlmWebServiceUtils.SoapActionOffline(QlmWebServiceUtils.CreateSoapRequestCheckout(this.CreateService(webServiceUrl, AppNameForFolder, enableSoapExtension), QlmWebServiceUtils.soapExtension, encoded_activationkey, computerID, offlineExpiryDate)).response;
                }
            }
            catch (WebException wex)
            {
                // Only WebException is caught; the handler's returned text is still passed to the
                // response parser, which decides success.
                resultXML = this.HandleWebException(GetErrorContext(), wex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();

            // Success depends only on the response parsing; the parsed license information is not
            // kept.
            if (this.TryParseResponse(resultXML, ref licenseInfo, ref errorMessage) == true)
            {
                result = true;
            }

            return result;
        }
        
        /// <summary>
        /// Returns if this license is an online licensing certificate or a license key.
        /// </summary>
        /// <param name="licenseType">The license type returned by GetKeyInfo or returned by QlmLicenseInfo.</param>
        /// <returns>
        /// True if it's a certificate otherwise False for a key.
        /// </returns>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            return ELicenseType.ELicenseTypeActivation == licenseType;
        }
    }
}
