using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using MelleVio;
using WebException = System.Net.WebException;
using Microsoft.Win32;
using System.Xml;
using System.Diagnostics;
using System.Management;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense    
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="data"></param>
        /// <param name="cookieName"></param>
        /// <param name="index"></param>
        /// <param name="userLevelResult"></param>
        /// <param name="machineLevelResult"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool ret = true;

            errorMessage = string.Empty;
            machineLevelResult = userLevelResult = false;

            string tmpData = string.Empty;
            List<string> values = null;

            string prevCookieValue = string.Empty;

            // An index of -1 means the whole cookie value is replaced by data. Any other index
            // rewrites one '|'-separated slot and keeps the others.
            if (index != -1)
            {
                // The existing value is read back through ReadCookie with index -1, so it comes
                // back already decrypted and as a whole. Slots are then spliced into it before the
                // result is re-encrypted.
                ReadCookie(cookieName, -1, out prevCookieValue);
                if (!string.IsNullOrEmpty(prevCookieValue))
                {
                    values = new List<string>(prevCookieValue.Split(new Char[] { '|' }));
                }
                else
                {
                    values = new List<string>();
                }

                // Pads the list with empty slots up to index - 1 so that existing slot positions
                // stay stable. When Count equals index, no padding happens here, and the new slot
                // is appended by the index >= values.Count branch below. For example, with 2
                // stored values and index 4, the list grows to 5 entries, "a|b|||data".
                if (values.Count < index)
                {
                    //Some keys that we read from other locations may not exist at user or machine level yet. make sure all the keys exist before we attempt to update them.
                    for (int i = 0; i <= index; i++)
                    {
                        if (values.Count < i + 1)
                        {
                            values.Insert(i, "");
                        }
                    }
                }
            }

            LogEvent(4, 160, THIS_MODULE, string.Format("StoreData - Encrypted"));

            if (values != null)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    if (i == index)
                    {
                        tmpData += data;
                    }
                    else
                    {
                        tmpData += values[i];
                    }
                    if (i != values.Count - 1)
                    {
                        tmpData += "|";
                    }
                }

                // This branch is reached only when index equals values.Count, meaning the list had
                // no slot at index and padding was not needed. The new value is appended as the
                // next slot, for example "a|b" with index 2 becomes "a|b|data".
                if (index >= values.Count)
                {
                    //Yes we could have written the code to just append the key but it's cleaner and most reusable if we just
                    //append the new key to the previous keys and write to the registry/file. (This is done above using a for loop).
                    if (!string.IsNullOrEmpty(prevCookieValue))
                        tmpData = prevCookieValue + "|";    //Save and carry over previous keys
                    tmpData += data;                        //Just append new key
                }
            }
            else
            {
                tmpData = data;
            }

            // With Aes, the whole joined string is encrypted as one blob. ReadCookie must
            // therefore decrypt before it splits on '|'.
            if (EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                data = wsUtils.BuildEncryptedArgs(tmpData, CommunicationEncryptionKey, encryptionEncoding);
            }
            else
            {
                data = tmpData;
            }

            // The do/while(false) runs exactly once. Only one storage backend is written per call,
            // chosen by StoreKeysLocation.
            do
            {
                bool isWin = System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

                if (StoreKeysLocation == EStoreKeysTo.EFile)  //File
                {
                    LogEvent(4, 150, THIS_MODULE, string.Format("StoreData to file ({0})", data));
                    // File-based cookies are named "<GUID>.<cookieName>". ReadCookie and
                    // DeleteCookie build the same name, so all three must stay in step.
                    string filePath = GUID + "." + cookieName;
                    ret = IsStore.WriteData(filePath, data, StoreKeysOptions, out userLevelResult, out machineLevelResult, out errorMessage);
                }
                else if (storeKeysTo == EStoreKeysTo.ERegistry && isWin)
                {
                    LogEvent(4, 155, THIS_MODULE, string.Format("StoreData to registry ({0})", data));
                    // Registry cookies live under "<GUID>\<cookieName>". This path must match the
                    // one used in ReadCookie and DeleteCookie.
                    string registryKeyPath = GUID + "\\" + cookieName;
                    ret = RegistryStore.StoreKeys(registryKeyPath, data, StoreKeysOptions, this.Write32bitRegistryEntries, this.OverrideEncryptionKey, out userLevelResult, out machineLevelResult,
                        out errorMessage);
                }
                else if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
                {
                    //Ignore StoredKeysOptions as this is only stored in Common.
                    string _appName = GetStoreKeysCommonDataFolderPath();

                    string _fileName = GetFileNameWithSuffix(cookieName);

                    // Common-data storage has no separate user and machine levels. The single
                    // write result is reported for both.
                    ret = userLevelResult = machineLevelResult = IsCommonStore.WriteData(_appName, _fileName, data, out errorMessage);
                }
                else if (storeKeysTo == EStoreKeysTo.ERegistry)
                {
                    ret = false;
                }
            } while (false);

            return ret;
        }

        /// <summary>
        /// ReadCookie
        /// </summary>
        /// <param name="cookieName"></param>
        /// <param name="index"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;

            if (StoreKeysLocation == EStoreKeysTo.EFile)   //File
            {
                string filePath = GUID + "." + cookieName;
                LogEvent(4, 125, THIS_MODULE, string.Format("Reading data from file {0}.", filePath));
                data = IsStore.ReadData(filePath, FavorMachineLevelLicenseKey, ReadPreviousVersionKeys);
            }
            else if (StoreKeysLocation == EStoreKeysTo.ERegistry)
            {
                if (!OperatingSystem.IsWindows())
                    return false;

                string registryKeyPath = GUID + "\\" + cookieName;
                LogEvent(4, 130, THIS_MODULE, string.Format("Reading data from registry {0}.", registryKeyPath));
                data = RegistryStore.ReadValueAcrossViews(registryKeyPath, FavorMachineLevelLicenseKey, OverrideKeyStoreRegistry);
            }
            else if (StoreKeysLocation == EStoreKeysTo.EFileCommonData)
            {
                string _appName = GetStoreKeysCommonDataFolderPath();

                string _fileName = GetFileNameWithSuffix(cookieName);

                data = IsCommonStore.ReadData(_appName, _fileName);
            }

            if (EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                LogEvent(4, 135, THIS_MODULE, string.Format("Read data for cookie: {0},  Data: {1}", cookieName, data));

                string decodedData = string.Empty, decodedDataVersion = string.Empty;
                // If decryption fails, data is cleared, so the method reports false rather than
                // returning ciphertext.
                bool result = this.wsUtils.TryDecryptResponse(data, CommunicationEncryptionKey, encryptionEncoding, ref decodedData, ref decodedDataVersion);

                if (result == true)
                {
                    data = decodedData;
                    LogEvent(4, 140, THIS_MODULE, string.Format("Decrypted data for cookie {0}", cookieName));
                }
                else
                {
                    LogEvent(1, 145, THIS_MODULE, string.Format("Failed to decrypt data for cookie: {0}", cookieName));
                    data = string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(data))
            {
                // Returns a single '|'-separated slot. An index beyond the last slot yields an
                // empty string and a false result.
                if (index != -1)
                {
                    char[] cs = new Char[] { '|' };

                    string[] values = data.Split(cs);

                    if (index < values.Length)
                    {
                        data = values[index].ToString();
                    }
                    else
                    {
                        data = string.Empty;
                    }
                }
            }
            else
            {
                return false;
            }

            // An existing but empty slot also makes the method return false, the same as a missing
            // cookie.
            return data.Length > 0;
        }

        /// <summary>
        /// DeleteCookie
        /// </summary>
        /// <param name="cookieName"></param>
        public virtual void DeleteCookie(string cookieName)
        {
            string errMsg;

            if (storeKeysTo == EStoreKeysTo.EFile)   //File
            {
                string filePath = GUID + "." + cookieName;
                IsStore.ClearData(filePath, StoreKeysOptions, out errMsg);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // Registry deletion is skipped outside Windows, and no error is reported.
                if (!OperatingSystem.IsWindows())
                    return;

                string registryKeyPath = GUID + "\\" + cookieName;
                RegistryStore.DeleteStoredKeys(registryKeyPath, overrideKeyStoreRegistry, StoreKeysOptions, out errMsg);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string _appName = GetStoreKeysCommonDataFolderPath();

                string _fileName = GetFileNameWithSuffix(cookieName);

                IsCommonStore.ClearData(_appName, _fileName, out errMsg);
            }
        }

        /// <summary>
        /// <para>Generates and returns a licensing code that can be used by the end user to perform a self deactivtion.</para>
        /// <para>
        /// e.g code to perform self deactivation of current computer  
        /// string deactivationCode = QlmLicense.CreateDeactivationCode(License.ActivationKey, "", "");
        /// If you are deactivating a remote computer, it is faster on slow network connections to pass the ComputerID as the 2nd argument:
        /// string deactivationCode = QlmLicense.CreateDeactivationCode(License.ActivationKey, ComputerID, ELicenseBinding.MachineCode);
        /// </para>
        /// <para>The self deactivation code can then be passed to: DeactivateKey["BwDv6F", "", "12.0.0000.0000", comboBox1.Text]</para>
        /// </summary>
        /// <param name="activationKey">The activation key or license key of the license that you want to deactivate</param>
        /// <param name="computerID"> the ComputerID of the computer machine that is bound to the license. If this is a floating license, supply the ComputerID of the last end user workstation that checked out a license.
        /// ComputerIDs are returned from <see cref="GetLicenseInfo"/> or <see cref="ValidateLicenseEx"/></param>
        /// <param name="licenseBinding">License binding used</param>
        /// <returns>Returns a code which the end user can pass to DeactivateKey to perform a self deactivation automatically without any intervention required on your side.</returns>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // An empty ComputerID is computed for the local machine using the given binding.
            // Passing one explicitly avoids that lookup for remote computers.
            if (string.IsNullOrEmpty(computerID))
                computerID = GetComputerID(licenseBinding);

            //This uses the Communication key. If the user changes their key they cannot deactivate.
            //Using an AdminEncryption key defeats the purpose as it would be available on their computer.

            string code = QlmMisc.CreateDeactivationCode(activationKey, computerID, CommunicationEncryptionKey, DateTime.UtcNow);

            return code;
        }

        /// <summary>
        /// Obtain the number of running instances for this .exe on the user's machine.
        /// </summary>
        /// <returns></returns>
        public virtual int GetNumberOfRunningInstances()
        {
            int totalRunning = GetNumberOfRunningInstancesEx1(false);

            return totalRunning;
        }


        /// <summary>
        /// Returns the number of running instances in the current terminal server session.
        /// </summary>
        /// <param name="perSessionOnly">If true, only detects running processes in the current server session.</param>
        /// <returns></returns>
        public virtual int GetNumberOfRunningInstancesEx1(bool perSessionOnly)
        {
            int totalRunning = 0;

            try
            {
                //Extract the EXE name from the current command line 
                //for example: c:\MyApps\GreatApp_v2.0.0.0.exe
                string strMyEXEName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);

                //Extract the file name without the extension and 
                //we are left with GreatApp_v2.0.0.0
                //Strip the extension if there is one. we are left a string of 
                //form GreatApp
                strMyEXEName = System.IO.Path.GetFileNameWithoutExtension(strMyEXEName);

                int sessionId = -1;

                // With perSessionOnly set, only processes in the current terminal server session
                // are counted.
                if (perSessionOnly)
                {
                    Process curProcess = Process.GetCurrentProcess();

                    sessionId = curProcess.SessionId;
                }

                //Get the list of all running processes
                Process[] oProcesses = Process.GetProcesses();

                foreach (Process oProcess in oProcesses)
                {
                    //Count only processes with the same 
                    //filename as your own, ignoring case sensitivity
                    if (string.Compare(oProcess.ProcessName, strMyEXEName, true) == 0)
                    {
                        if (perSessionOnly)
                        {
                            if (sessionId == oProcess.SessionId)
                            {
                                totalRunning++;
                            }
                        }
                        else
                        {
                            totalRunning++;
                        }
                    }
                }
            }
            catch (Exception eex)
            {
                LogEvent(1, 680, THIS_MODULE, string.Format("Error in GetNumberOfRunningInstances: {0}", eex.Message));
            }

            return totalRunning;
        }

        /// <summary>
        /// Obtain the handles to the running instances for this .exe on the user's machine.
        /// </summary>
        /// <returns></returns>
        public virtual Process[] GetRunningInstances()
        {
            // When no matching process exists, the result is null, not an empty array. If an
            // exception occurs, the one-element array holding null is returned instead.
            Process[] procResult = new Process[1];
            try
            {
                //Extract the EXE name from the current command line 
                //for example: c:\MyApps\GreatApp_v2.0.0.0.exe
                string strMyEXEName = System.IO.Path.GetFileName(Environment.GetCommandLineArgs()[0]);

                //Extract the file name without the extension and 
                //we are left with GreatApp_v2.0.0.0
                //Strip the extension if there is one. we are left a string of 
                //form GreatApp
                strMyEXEName = System.IO.Path.GetFileNameWithoutExtension(strMyEXEName);

                //Get the list of all running processes
                List<Process> procList = new List<Process>();
                Process[] oProcesses = Process.GetProcesses();

                foreach (Process oProcess in oProcesses)
                {
                    if (string.Compare(oProcess.ProcessName, strMyEXEName, true) == 0)
                    {
                        procList.Add(oProcess);
                    }
                }

                if (procList.Count > 0)
                {
                    Array.Resize(ref procResult, procList.Count);
                    procResult = procList.ToArray();
                }
                else
                {
                    procResult = null;
                }
            }
            catch (Exception eex)
            {
                LogEvent(1, 681, THIS_MODULE, string.Format("Error in GetRunningInstances: {0}", eex.Message));
            }
            return procResult;
        }

        /// <summary>
        /// CheckOutForOfflineUsage
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerID"></param>
        /// <param name="offlineExpiryDate"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool CheckOutForOfflineUsage(string webServiceUrl, string activationKey, string computerID,
                                        DateTime offlineExpiryDate, out string errorMessage)
        {
            string xmlResponse = string.Empty;
            errorMessage = string.Empty;
            bool retValue = false;

            try
            {
                DisplayNagDialog();
                CheckEnterpriseLicenseFromDebugger(webServiceUrl);
                //Encrypt activation key
                string encActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    xmlResponse = QlmLicenseWebServiceExtensions.CheckOutForOfflineUsage(this, GetWebServiceUrl(webServiceUrl), encActivationKey, computerID, offlineExpiryDate);
                }
                else
                {
#pragma warning disable 612
                    var webService = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
#pragma warning restore            
                    xmlResponse = webService.CheckOutForOfflineUsageAsync(QlmWebServiceUtils.soapExtension, encActivationKey, computerID, offlineExpiryDate).Result.response;
                }
            }
            catch (WebException ex)
            {
                // A network failure is turned into the same XML error format the server returns,
                // so ParseResults reports it through errorMessage.
                xmlResponse = ConstructErrorResponse(Resources.OfflineActivation_CheckOutFailed_Info, ex, webServiceUrl);
            }

            ILicenseInfo info = new LicenseInfo();
            string message = string.Empty;

            // Success is decided solely by parsing the response. The parsed license info is
            // discarded.
            if (ParseResults(xmlResponse, ref info, ref errorMessage))
            {
                retValue = true;
            }
            return retValue;
        }

        /// <summary>
        /// Returns true if the license type is an activation of the floating/SaaS/network seat kind. See <see cref="ELicenseType"/> for a list of license types.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public bool IsActivationLicense(ELicenseType licenseType)
        {
            bool isActivationLicense = IsAnActivationLicense(licenseType);
            return isActivationLicense;
        }

        /// <summary>
        /// Returns true if the license type is a generic license. See <see cref="ELicenseType"/> for a list of license types.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public bool IsGenericLicense(ELicenseType licenseType)
        {
            // Only PermanentGeneric and Trial count as generic; each is compared twice.
            bool isGenericLicense = licenseType == ELicenseType.PermanentGeneric || licenseType == ELicenseType.PermanentGeneric || licenseType == ELicenseType.Trial || licenseType == ELicenseType.Trial;

            if (isGenericLicense) return true;

            return false;
        }

        /// <summary>
        /// Returns true if the license type is an activation of the floating/SaaS/network seat kind. See <see cref="ELicenseType"/> for a list of license types.
        /// </summary>
        /// <param name="licenseType"></param>
        /// <returns></returns>
        public static bool IsAnActivationLicense(ELicenseType licenseType)
        {
            bool isAnActivationLicense =
                licenseType == ELicenseType.Activation ||
                licenseType == ELicenseType.SubscriptionActivation ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingActivation ||
                licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.SubscriptionCloudActivation;

            if (isAnActivationLicense) return true;

            return false;
        }

        /// <summary>
        /// ClearValidationResults
        /// </summary>
        public void ClearValidationResults()
        {
            netLicenseMgr.ClearValidationResults();
        }

        /// <summary>
        /// Deletes all data and license keys stored in all locations such as registry and file system. Licenses that are checked out in Floating Mode are also returned.
        /// </summary>
        /// <remarks>If checked out floating licenses are not returned on platforms other than Windows. The registry keys will not be deleted on other platforms.</remarks>
        public void DeleteAllKeys()
        {
            // Each location is selected in turn so that DeleteKeys acts on it. The caller's
            // location is restored in finally even after a failure.
            EStoreKeysTo storeKeysLocOld = StoreKeysLocation;

            try
            {
                //Make sure all keys are deleted from all three supported mediums.
                //Nothing will be rolled back if this fails midway. i.e. We allow deletion from all mediums even if an error occurs in one of the mediums.
                StoreKeysLocation = EStoreKeysTo.EFile;
                DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.ERegistry;
                DeleteKeys();
                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                DeleteKeys();
            }
            catch
            {
            }
            finally
            {
                StoreKeysLocation = storeKeysLocOld;
            }
        }

        /// <summary>
        /// Deletes all computer bound keys stored in all locations such as registry and file system. Licenses that are checked out in Floating Mode are also returned.
        /// </summary>
        public void DeleteComputerKeys()
        {
            EStoreKeysTo storeKeysLocOld = StoreKeysLocation;

            try
            {

                StoreKeysLocation = EStoreKeysTo.EFile;
                string errorMessage;
                // The flags passed to DeleteKeysEx limit deletion to computer-bound keys. The same
                // call is repeated for each storage location.
                DeleteKeysEx(false, true, false, false, out errorMessage);

                StoreKeysLocation = EStoreKeysTo.ERegistry;
                DeleteKeysEx(false, true, false, false, out errorMessage);

                StoreKeysLocation = EStoreKeysTo.EFileCommonData;
                DeleteKeysEx(false, true, false, false, out errorMessage);
            }
            catch
            {
            }
            finally
            {
                StoreKeysLocation = storeKeysLocOld;
            }
        }

        /// <summary>
        /// Creates a new install id if one does not exist. Publish the InstallID to the server. If it already exists, the existing installation is updated on the server.
        /// </summary>
        public void PublishAnalyticsToServer(string activationKey, string computerKey, string computerID, string customData1, string customData2, string customData3)
        {
            if (this.publishAnalytics == false)
                return;

            try
            {
                LogEvent(4, 225, THIS_MODULE, string.Format("PublishAnalyticsToServer ({0}, {1}, {2})",
                    activationKey, computerKey, computerID));

                QlmAnalytics analytics = new QlmAnalytics(this);

                string errMsg;
                string installID = analytics.ReadInstallID(out errMsg);

                // A computer key, when present, takes precedence over the activation key for the
                // trial check.
                string licKey = string.IsNullOrEmpty(computerKey) ? activationKey : computerKey;
                bool isTrial = IsLicenseKeyTrialLicense(licKey);

                LogEvent(4, 230, THIS_MODULE, string.Format("PublishAnalyticsToServer - installID: {0}", installID));

                // An empty install ID means this machine has not been registered yet. The ID the
                // server returns is saved, so later calls take the update branch.
                if (string.IsNullOrEmpty(installID))  //A new install!
                {
                    LogEvent(4, 475, THIS_MODULE, string.Format("PublishAnalyticsToServer - Adding new installation."));

                    if (analytics.AddInstallEx(this.ApplicationVersion, analytics.GetOperatingSystem(), System.Environment.MachineName,
                        computerID, activationKey, computerKey, isTrial, this.ProductName, this.MajorVersion, this.MinorVersion,
                        customData1, customData2, customData3, ref installID))
                    {
                        LogEvent(4, 485, THIS_MODULE, string.Format("PublishAnalyticsToServer - Add installation succeeded. New install id: {0}.", installID));

                        // A failed save of the install ID is ignored. The next call would then add
                        // the installation again.
                        analytics.WriteInstallID(installID, out errMsg); //Ignore error save       
                    }
                    else
                    {
                        LogEvent(1, 490, THIS_MODULE, string.Format("PublishAnalyticsToServer - Add installation failed. Error: {0}.", errMsg));
                    }
                }
                else //Already installed! Bump the count by 1
                {
                    LogEvent(4, 480, THIS_MODULE, string.Format("PublishAnalyticsToServer - Updating installation {0}.", installID));

                    //ComputerID may have changed. Activation key should stay unchanged
                    if (analytics.UpdateInstallEx(installID, this.ApplicationVersion, analytics.GetOperatingSystem(), System.Environment.MachineName,
                        computerID, activationKey, computerKey, isTrial, this.ProductName, this.MajorVersion, this.MinorVersion,
                        customData1, customData2, customData3))
                    {
                        LogEvent(4, 500, THIS_MODULE, string.Format("PublishAnalyticsToServer - Update installation succeeded for install id: {0}.", installID));
                    }
                    else
                    {
                        LogEvent(1, 505, THIS_MODULE, string.Format("PublishAnalyticsToServer - Update installation failed."));
                    }
                }
            }
            catch (Exception e)
            {
                LogEvent(1, 240, THIS_MODULE, string.Format("PublishAnalyticsToServer - Exception: {0}", e.Message));
                System.Console.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Removes the Install ID file and server record
        /// </summary>
        /// <returns></returns>
        public void UnpublishAnalyticsFromServer()
        {
            if (this.publishAnalytics == false)
                return;

            try
            {
                QlmAnalytics analytics = new QlmAnalytics(this);

                string errMsg;
                string installID = analytics.ReadInstallID(out errMsg);

                // The server record is removed only when a local install ID exists. Any exception
                // is swallowed.
                if (!string.IsNullOrEmpty(installID))
                {
                    analytics.RemoveInstall(installID, out errMsg);
                }
            }
            catch { }
        }

        internal string ResolveEncryptionKey(string webServiceUrl, string activationKey, string guid, string defaultEncryptionKey)
        {
            // The default key is kept when the server property is empty or any error occurs.
            // Convert.ToBoolean throws on values other than "True" or "False", and that throw also
            // ends up keeping the default.
            string cryptoKeyToUse = defaultEncryptionKey;

            try
            {
                string result;
                string clientIsDeveloper = this.GetServerProperty(webServiceUrl, activationKey, guid, out result);

                if (!string.IsNullOrEmpty(clientIsDeveloper))
                {
                    if (System.Convert.ToBoolean(clientIsDeveloper))
                    {
                        cryptoKeyToUse = wsUtils.AdminEncryptionKey;
                    }
                    else
                    {
                        cryptoKeyToUse = wsUtils.CommunicationEncryptionKey; //Use the standard cryptography key
                    }
                }
            }
            catch
            {
            }

            return cryptoKeyToUse;
        }

        /// <summary>
        /// Returns true, if the current no. of instances exceeds the max no. of permitted instances
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool CheckTerminalServerInstances(out string errorMessage)
        {
            errorMessage = string.Empty;
            if (limitTerminalServerInstances)
            {
                //Obtain the number of running instances for this exe 
                try
                {
                    Hashtable procHash;
                    int instancesCount = IsTerminalServer.GetNumberOfInstances(out procHash);

                    // More running instances than NumberOfLicenses counts as exceeded. For
                    // example, 3 instances with 2 licenses returns true.
                    if (instancesCount > NumberOfLicenses)
                    {
                        System.Text.StringBuilder strInstances = new System.Text.StringBuilder();
                        string procName = string.Empty;

                        try
                        {
                            // Failures while formatting individual process details are ignored, so
                            // the limit result still stands.
                            foreach (DictionaryEntry item in procHash)
                            {
                                ProcessInfo info = (ProcessInfo)item.Value;

                                procName = info.ProcessName;
                                strInstances.AppendFormat("ProcessName: {0}, User: {1}, ProcessID: {2}, SessionID: {3};\r\n", procName, info.Account, info.Pid, info.SessionId);
                            }
                        }
                        catch { }

                        errorMessage = string.Format("You have exceeded the maximum number of allowed instances of {0}. Found {1} running instance(s) but the maximum is {2}.\r\nInstances: {3}",
                            procName,
                            instancesCount, NumberOfLicenses,
                            strInstances.ToString());

                        LogEvent(4, 100, THIS_MODULE, errorMessage);
                        return true;
                    }
                }
                catch (Exception e)
                {
                    LogEvent(1, 110, THIS_MODULE, string.Format("Exception in GetStatus. Ex: {0}", e.Message));
                }
            }
            else
            {
                //It's up to the application to check that this is a terminal server computer.
            }

            return false;
        }
                

        #region XML Response Helpers
        /// <summary>
        /// Add node with or without a value
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="parentNode"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private static XmlNode AppendXmlElement(XmlDocument doc, XmlNode parentNode, string nodeName)
        {
            XmlNode newNode = null;

            try
            {
                // On failure, null is returned. Callers here then dereference the node without
                // checking it.
                newNode = doc.CreateElement(nodeName);

                if (parentNode == null)
                {
                    doc.AppendChild(newNode);
                }
                else
                {
                    parentNode.AppendChild(newNode);
                }
            }
            catch (Exception)
            {
            }
            return newNode;
        }

        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl)
        {
            string errMsg = ConstructErrorResponse(message, ex, webServiceUrl, false);
            return errMsg;
        }

        protected string ConstructErrorResponse(string message, WebException ex, string webServiceUrl, bool includeInnerException)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = AppendXmlElement(doc, null, "ZenvoTor");
            XmlNode node = AppendXmlElement(doc, root, "error");
            // The message, the exception text and the status are concatenated with " - "
            // separators, followed by the URL. For example, "msgTimeout - Timeout - URL: u".
            string result = RemoveInvalidXmlCharacters(message);
            if (ex != null)
            {
                result += RemoveInvalidXmlCharacters(ex.Message);
                result += " - ";
                result += RemoveInvalidXmlCharacters(ex.Status.ToString());
                result += " - ";
                if (includeInnerException && ex.InnerException != null)
                {
                    result += RemoveInvalidXmlCharacters(ex.InnerException.ToString());
                    result += " - ";
                }
            }
            result += string.Format("URL: {0}", webServiceUrl);

            node.InnerText = result;

            XmlNode errCodeNode = AppendXmlElement(doc, root, "errorCode");
            // Transport errors built here always carry error code 100. When a WebException is
            // present, its WebExceptionStatus is added as statusCode.
            int errCode = 100;
            errCodeNode.InnerText = errCode.ToString();

            if (ex != null)
            {
                XmlNode codeNode = AppendXmlElement(doc, root, "statusCode");
                codeNode.InnerText = ex.Status.ToString();
            }

            return doc.OuterXml;
        }

        internal static string CreateConnectionErrorResponse(string message, Exception ex, string webServiceUrl)
        {
            string errMsg = CreateServerErrorResponse(message, ex, webServiceUrl, EServerErrorCode.ConnectionToServer_Error);
            return errMsg;
        }

        internal static string CreateServerErrorResponse(string message, Exception ex, string webServiceUrl, EServerErrorCode errorCode)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode root = AppendXmlElement(doc, null, "ZenvoTor");
            XmlNode node = AppendXmlElement(doc, root, "error");
            string result = RemoveInvalidXmlCharacters(message);
            if (ex != null)
            {
                result += RemoveInvalidXmlCharacters(ex.Message);
                result += " - ";
            }
            result += string.Format("URL: {0}", webServiceUrl);

            node.InnerText = result;

            XmlNode errCodeNode = AppendXmlElement(doc, root, "errorCode");
            errCodeNode.InnerText = errorCode.ToString();

            return doc.OuterXml;
        }

        internal static string CreateErrorResultXml(string message, Exception ex)
        {

            StringBuilder buff = new StringBuilder(128);
            // This is built by string concatenation rather than through XmlDocument. Invalid
            // characters are removed and markup characters are escaped.
            buff.Append("<?xml version='1.0' encoding='UTF-8'?>");
            buff.Append("<ZenvoTor><result>");
            string result = System.Security.SecurityElement.Escape(RemoveInvalidXmlCharacters(message));

            buff.AppendLine(result);
            if (ex != null)
            {
                string strException = System.Security.SecurityElement.Escape(RemoveInvalidXmlCharacters(ex.Message));
                buff.Append(strException);
            }
            buff.Append("</result></ZenvoTor>");
            string errMsg = buff.ToString();

            return errMsg;
        }

        #endregion

        private IntPtr NullPointer
        {
            get
            {
                IntPtr ret = IntPtr.Zero;
                return ret;
            }
        }

        private void ValidateWindowsPlatform(bool option1, bool option2, bool option3, bool option4)
        {
            if (!OperatingSystem.IsWindows())
                return;
        }

        private void InitializeLicenseManager()
        {
            // These are bit-flag values: each feature is a distinct power of two, from 1 to 128.
            FEATURES = new int[] { 1, 2, 4, 8, 16, 32, 64, 128 };

            try
            {
                netLicenseMgr = new LicenceManager();
                CommunicationProtocolType = 0;

                if (OperatingSystem.IsWindows())
                {
                    // The log file path set in the user-level registry takes precedence over the
                    // machine-level one.
                    string logFile = IsRegistryKey.GetStringValue(Registry.CurrentUser, "Software\\Bratelor", "LogFile");
                    if (!string.IsNullOrEmpty(logFile))
                    {
                        LogFile = logFile;
                    }
                    else
                    {
                        logFile = IsRegistryKey.GetStringValue(Registry.LocalMachine, "Software\\Bratelor", "LogFile");
                        if (!string.IsNullOrEmpty(logFile))
                        {
                            LogFile = logFile;
                        }
                    }

                    if (!string.IsNullOrEmpty(logFile))
                    {
                        string extension = System.IO.Path.GetExtension(logFile);
                        string baseName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(logFile), System.IO.Path.GetFileNameWithoutExtension(logFile));
                        // The library writes to its own log next to the configured one. For
                        // example, "C:\logs\app.log" becomes "C:\logs\app.qlmlicenselib.log".
                        qlmLogFile = baseName + ".qlmlicenselib" + extension;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Timer callback that periodically validates the license on the server and applies the configured offline period action.
        /// </summary>
        /// <param name="stateInfo"></param>
        public void QlmTimerEvent(object stateInfo)
        {
            bool entered = false;

            try
            {
                LogEvent(4, 570, THIS_MODULE, string.Format("QlmTimerEvent - QLM Timer kicked in. MaxDaysOffline: {0}. OfflinePeriodExceededAction: {1}. Frequency: {2}",
                    MaxDaysOffline, OfflinePeriodExceededAction, QlmTimerFrequency));

                // Guards against overlapping timer callbacks. A second tick that arrives while the
                // first is still validating returns at once and leaves the busy flag alone.
                lock (timerCallbackLock)
                {
                    if (inTimerCallback)
                    {
                        LogEvent(4, 590, THIS_MODULE, string.Format("QlmTimerEvent - Skipping timer because we're still processing the previous one."));
                        return;
                    }

                    inTimerCallback = true;
                    entered = true;
                }

                string activationKey = string.Empty;
                string computerKey = string.Empty;

                if (ValidateOnServer)
                {
                    ReadKeys(ref activationKey, ref computerKey);

                    if (string.IsNullOrEmpty(activationKey) && string.IsNullOrEmpty(computerKey))
                    {
                        LogEvent(1, 575, THIS_MODULE, string.Format("QlmTimerEvent - QLM Timer exited because no license keys were found."));
                        return;
                    }

                    // A computer key is only checked against the server together with a
                    // ComputerID. If no ComputerID is available, only the activation key is
                    // validated, so a missing local validation does not lead to a computer-key
                    // failure.
                    if (!string.IsNullOrEmpty(computerKey) && string.IsNullOrEmpty(computerID))
                    {
                        computerKey = string.Empty;
                        LogEvent(2, 760, THIS_MODULE, "QlmTimerEvent - The ComputerID is empty. ValidateLicenseOnServer will just validate the ActivationKey. A local license validation using ValidateLicenseEx was probably not performed.");
                    }

                    int maxDaysOffline = GetMaxDaysOfflineAllowed(activationKey, computerKey);

                    // A value of -1 from GetEffectiveMaxDaysOffline, or the DoNothing action,
                    // turns off the server check entirely. No server call is made in that case.
                    if (maxDaysOffline != -1 && OfflinePeriodExceededAction != EOfflinePeriodExceededAction.DoNothing)
                    {
                        EServerErrorCode errorCode;
                        string errorMessage;

                        if (!ValidateLicenseOnServer(string.Empty, activationKey, computerKey, computerID, out errorCode, out errorMessage))
                        {
                            LogEvent(2, 580, THIS_MODULE, string.Format("QlmTimerEvent - ValidateOnServer failed. Performing action: {0}", OfflinePeriodExceededAction));

                            if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ExitApp)
                            {
                                LogEvent(2, 581, THIS_MODULE, string.Format("QlmTimerEvent - Exiting app."));
                                // Ends the process with exit code 4. Nothing after this line runs,
                                // and the finally block is not reached either.
                                Environment.Exit(4);
                            }
                            else
                            {
                                if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.ThrowException)
                                {
                                    LogEvent(2, 582, THIS_MODULE, string.Format("QlmTimerEvent - Throwing exception."));
                                    // This exception is caught by the catch below and only written
                                    // to the console. It does not propagate to the timer's caller.
                                    throw new Exception(errorMessage);
                                }

                                if (offlinePeriodExceededAction == EOfflinePeriodExceededAction.FireEvent)
                                {
                                    LogEvent(4, 583, THIS_MODULE, string.Format("QlmTimerEvent - Firing event."));

                                    OfflinePeriodExceeded_EventArgs eventArgs = new OfflinePeriodExceeded_EventArgs();
                                    eventArgs.ErrorMessage = errorMessage;
                                    eventArgs.ErrorCode = errorCode;
                                    eventArgs.OfflinePeriod = GetDaysOffline();

                                    // The .NET event takes precedence. The ref-style callback is
                                    // invoked only when no event handler is attached, so at most
                                    // one of the two is notified.
                                    if (OfflinePeriodExceeded_Event != null)
                                    {
                                        OfflinePeriodExceeded_Event(this, eventArgs);
                                    }
                                    else if (offlinePeriodExceededCallack != null)
                                    {
                                        IOfflinePeriodExceeded_EventArgs callbackArgs = eventArgs;
                                        offlinePeriodExceededCallack(ref callbackArgs);
                                    }
                                }
                            }
                        }
                        else
                        {
                            LogEvent(4, 571, THIS_MODULE, string.Format("QlmTimerEvent - ValidateLicenseOnServer returned true."));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Only the call that set the flag clears it, on every exit path, including the
                // early returns and the thrown exception. A call skipped as a re-entry leaves it
                // set for the invocation still running.
                if (entered)
                {
                    lock (timerCallbackLock)
                    {
                        inTimerCallback = false;
                    }
                }
            }
        }

        private static readonly object timerCallbackLock = new object();
    }
}
