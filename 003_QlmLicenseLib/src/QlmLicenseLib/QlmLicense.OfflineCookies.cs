using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using System.Net;
using Microsoft.Win32;
using System.Security.Permissions;
using QlmLicense;
using System.Security.AccessControl;
using System.ServiceModel;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.QlmInvokeWebService;
using System.Linq;
using System.Transactions;
using System.Data.SqlClient;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Web;
using System.Data.Odbc;
using Configuration = System.Configuration;

namespace QlmLicenseLib
{
    public partial class QlmLicense:IQlmLicense,IDisposable    
    {        
        /// <summary>
        /// Verify that the number of days the license has been offline does not exceed the alloted number of days.
        /// </summary>
        /// <param name="returnMsg">The error message to return</param>
        /// <returns>True if the number of days offline is exceeded</returns>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            // Returns true for "exceeded" and false for "within limit", so callers must treat true
            // as the failure case.
            int daysOffline = 0;

            // -1 means no offline limit, so the license is never treated as having been offline
            // too long.
            if (this.maxDaysOffline == -1)
                return false;

            // 0 means no offline time is allowed at all. This returns true without setting
            // returnMsg, so callers cannot rely on a message being present.
            if (this.maxDaysOffline == 0)
                return true;

            daysOffline = this.GetDaysOffline();

            // The comparison is strict, so being offline for exactly the allowed number of days
            // still passes.
            if (daysOffline > this.maxDaysOffline)
            {
                returnMsg = string.Format(ErrorCodes.LicenseHasBeenOfflineTooLongMsg, this.productName);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the number of days the license may stay offline, taking the stored license settings into account.
        /// </summary>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerKey">The computer key</param>
        /// <returns>The allowed number of days offline</returns>
        private int ComputeOfflineDays(string activationKey, string computerKey)
        {
            // The instance-wide maxDaysOffline is the default. A value stored with the license
            // replaces it only when one is found.
            int allowedDaysOffline = this.maxDaysOffline;

            if (this.UseLicenseMaxDaysOffline)
            {
                bool found;

                // The computer key is tried first and the activation key is used only when there
                // is no computer key. Settings stored under the activation key are not read when a
                // computer key is given.
                if (!string.IsNullOrEmpty(computerKey))
                    found = this.ReadLicenseSettings(computerKey);
                else
                    found = this.ReadLicenseSettings(activationKey);

                // A stored value of -1 is ignored here, so it cannot lift a limit set on the
                // instance. It only leaves the default in place.
                if (found && this.LicenseMaxDaysOffline != -1)
                    allowedDaysOffline = this.LicenseMaxDaysOffline;
            }

            return allowedDaysOffline;
        }

        /// <summary>
        /// Verify that the number of days the license has been offline does not exceed the alloted number of days.
        /// </summary>
        /// <param name="returnMsg">The error message to return</param>
        /// <returns>True if the number of days offline is exceeded</returns>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            int allowedDaysOffline = this.ComputeOfflineDays(activationKey, computerKey);

            // The same sentinels apply as in ExceededOfflineDuration: -1 means unlimited and 0
            // means no offline use allowed.
            bool assumeOnline = allowedDaysOffline == -1;
            if (assumeOnline)
                return false;

            if (allowedDaysOffline == 0)
                return true;

            int daysOffline = this.GetDaysOffline();

            if (daysOffline > allowedDaysOffline)
            {
                returnMsg = string.Format(ErrorCodes.LicenseHasBeenOfflineTooLongMsg, this.productName);
                return true;
            }
            return false;
        }
        #region Cookie

        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool success = true;
            string l_data = string.Empty;
            List<string> l_dataArray = null;
            string l_existingData = string.Empty;

            userLevelResult = machineLevelResult = false;
            errorMessage = string.Empty;

            // An index of -1 overwrites the whole cookie with data. Any other index updates one
            // slot of a pipe-delimited list and keeps the other slots.
            bool appendData = (index != -1);

            if (appendData)
            {
                //Get the existing data
                ReadCookie(cookieName, -1, out l_existingData);

                if (!string.IsNullOrEmpty(l_existingData))
                {
                    char[] separator = {'|' };
                    string[] array = l_existingData.Split(separator);

                    l_dataArray = new List<string>(array);
                }
                else
                    l_dataArray = new List<string>();

                //Complete the array
                if (l_dataArray.Count < index)
                {
                    // This pads with empty slots up to and including index. For example, existing
                    // "a|b" with index 3 becomes four slots, and writing "x" gives "a|b||x".
                    for (int i = 0; i <= index; i++)
                    {
                        if (l_dataArray.Count < (i + 1))
                            l_dataArray.Add("");
                    }
                }
            }

            //Serialize array
            ErrorReporter.LogMsg(LogLevels.logDEBUG, 160, ErrorCodes.ReadCookie, string.Format(ErrorCodes.CookieDataToStore));

            //Serialize the array into a pipe delimited list
            if (l_dataArray != null)
            {
                // Data containing '|' splits into extra slots on the next read, which shifts every
                // later index.
                for (int i = 0; i < l_dataArray.Count; i++)
                {
                    //Is this the index that I should update?
                    if (i == index)
                        l_data += data;
                    else
                        l_data += l_dataArray[i];//no.. just copy existing data at this index

                    if (i != (l_dataArray.Count - 1))//not lastindex of array
                        l_data += "|";//append separator for readability
                }

                // This only runs when no padding happened, meaning index equals the current count.
                // For example, "a|b" with index 2 and data "x" becomes "a|b|x".
                if (index >= l_dataArray.Count)//it's a new index so append it
                {
                    if (!string.IsNullOrEmpty(l_existingData))
                        l_data += "|";
                    l_data += data;
                }
            }
            else
                l_data = data;

            //Determine if we need to encrypt data
            if (this.StoreEncryptedCookieData == QlmEncryptionAlgorigthm.Aes)
                data = wsUtils.Encrypt(l_data, this.AesKey, this.encryptionEncoding);
            else
                data = l_data;

            //Now save the cookie

            //Is storing in registry allowed
            bool isRegAllowed = true;
            // Registry storage needs write permission. If it is denied, no branch runs and the
            // method returns true with both level results left false.
            isRegAllowed = QlmPermission.IsRegistryTypeAllowed(QlmPermission.RegistryUsageEnum.Write);

            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                ErrorReporter.LogMsg(LogLevels.logDEBUG, 150, ErrorCodes.ReadCookie, string.Format(ErrorCodes.StoreCookieToFile, data));

                string l_filename = this.wsUtils.FileUtils.getFilename(cookieName,
                                       this.wsUtils.FileUtils.getFolder(cookieName));

                // The user-level and machine-level outcomes are reported separately through the
                // ref flags, while success is the helper's overall result.
                success = this.wsUtils.FileUtils.saveCookie(l_filename, data, this.KeyStoreFolder, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.ERegistry && isRegAllowed)
            {
                ErrorReporter.LogMsg(LogLevels.logDEBUG, 155, ErrorCodes.ReadCookie, string.Format(ErrorCodes.StoreCookieToRegistry, data));

                string keyName = this.wsUtils.RegistryUtils.getKeyPath(cookieName, this.wsUtils.RegistryUtils.getRegistryRoot());
                
                success = this.wsUtils.RegistryUtils.saveCookie(keyName, data, this.KeyStoreFolder, this.overrideKeyStoreRegistry, (bool)this.overrideMachineSoftwareRegistry, ref userLevelResult, ref machineLevelResult, ref errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string read = this.QlmCommonData;
                string key = this.GetCommonDataKey(cookieName);

                // The shared data file has no user/machine split, so its single result is copied
                // to both level flags and to the return value.
                machineLevelResult = userLevelResult = success = this.wsUtils.JsonFileUtils.saveCookie(read, key, data, ref errorMessage);
            }

            return success;
        }

        /// <summary>
        /// Reads a specific cookie's data
        /// </summary>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;

            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {

                string l_filename = this.wsUtils.FileUtils.getFilename(cookieName,
                                        this.wsUtils.FileUtils.getFolder(cookieName));

                //write to log
                ErrorReporter.LogMsg(LogLevels.logDEBUG, 125, ErrorCodes.ReadCookie, string.Format(ErrorCodes.ReadCookieFromFile,
                    l_filename));

                data = this.wsUtils.FileUtils.readCookieFromFile(l_filename, EDataOptions.Default);
            }
            else if (this.storeKeysTo == EStoreKeysTo.ERegistry)
            {

                //Is reading from registry allowed
                bool l_isRegAllowed = true;

                // When registry reads are denied, this returns false before any decryption, and
                // data stays empty.
                l_isRegAllowed = QlmPermission.IsRegistryTypeAllowed(
                    Common.Classes.QlmPermission.RegistryUsageEnum.Read);

                if (!l_isRegAllowed)
                    return false;

                string l_key = this.wsUtils.RegistryUtils.getKeyPath(cookieName,
                    this.wsUtils.RegistryUtils.getRegistryRoot());

                //write to log
                ErrorReporter.LogMsg(LogLevels.logDEBUG, 130, ErrorCodes.ReadCookie, string.Format(ErrorCodes.ReadCookieFromRegistry,
                    l_key));

                data = this.wsUtils.RegistryUtils.readCookieFromLocalMachine(l_key, EDataOptions.Default);
            }
            else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string read = this.QlmCommonData;
                string key = this.GetCommonDataKey(cookieName);
                data = this.wsUtils.JsonFileUtils.readCookieFromLocalJsonFile(read, key);
            }

            //Determine if we need to decrypt data
            if (this.StoreEncryptedCookieData == QlmEncryptionAlgorigthm.Aes)
            {
                ErrorReporter.LogMsg(LogLevels.logDEBUG, 135, ErrorCodes.ReadCookie, string.Format(ErrorCodes.ReadCookieFailedToDecypt, cookieName, data));

                //Decrpyt the cookie data
                string l_userLevelData = "";
                string l_machineLevelData = "";

                // Only the user-level part of the decrypted result is kept. The machine-level
                // output is discarded.
                bool l_decrypt = this.wsUtils.Decrypt(data, this.AesKey, this.encryptionEncoding, out l_userLevelData, out l_machineLevelData);
                if (l_decrypt)
                {
                    data = l_userLevelData;

                    ErrorReporter.LogMsg(LogLevels.logDEBUG, 140, ErrorCodes.ReadCookie, string.Format(ErrorCodes.ReadCookieFailedToDecypt, cookieName, string.Empty));
                }
                else
                {
                    ErrorReporter.LogMsg(LogLevels.logERROR, 145, ErrorCodes.ReadCookie, string.Format(ErrorCodes.ReadCookieFailedToDecypt, cookieName));

                    // If decryption fails, the result is cleared, so the method returns false
                    // instead of passing ciphertext to the caller.
                    data = string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(data))
            {
                // An index past the end of the list gives an empty value, and the method then
                // returns false. An existing but empty slot behaves the same way.
                if (index != -1)//get the value at index
                {
                    string[] l_dataArray;
                    char[] separator = {'|' };

                    l_dataArray = data.Split(separator);

                    if (l_dataArray != null
                        && index < l_dataArray.Length)
                        data = l_dataArray[index];
                    else
                        data = string.Empty;
                }
            }

            // True means a non-empty value was found, not only that the store was reachable.
            return data.Length > 0;
        }
        #endregion

        #region Deactivate - Reset Cookies
        /// <summary>
        /// Deletes the specified cookie from the configured key store.
        /// </summary>
        public virtual void DeleteCookie(string cookieName)
        {
            //Is accessing the registry allowed
            bool regAllowed = QlmPermission.IsRegistryTypeAllowed(QlmPermission.RegistryUsageEnum.Read);

            // Each store type is deleted through its own helper. Errors from the helpers are
            // ignored, so this method gives no sign of whether the delete worked.
            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                string l_cachedFile = this.wsUtils.FileUtils.getFilename( cookieName, this.wsUtils.FileUtils.getFolder(cookieName) );

                string error;
                this.wsUtils.FileUtils.deleteCookie(l_cachedFile, this.KeyStoreFolder, out error);
            }
            else if(this.storeKeysTo == EStoreKeysTo.ERegistry && regAllowed)
            {
                string l_cachedRegistryKey = this.wsUtils.RegistryUtils.getKeyPath(cookieName, this.wsUtils.RegistryUtils.getRegistryRoot());

                string error;
                this.wsUtils.RegistryUtils.deleteCookie(l_cachedRegistryKey, this.overrideKeyStoreRegistry, this.KeyStoreFolder, out error);
            }
            else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string read = this.QlmCommonData;
                string key = this.GetCommonDataKey(cookieName);
                string error;
                this.wsUtils.JsonFileUtils.deleteCookie(read, key, out error);
            }
        }

        /// <summary>
        /// The deactivation code is used to free up an activation from a current machine and return it to the available activations pool. A deactivation code encoded with the with computer ID can only uninstall that activation on that particular machine. If the computer ID is not encoded, then any activation code with the same activation key can be used to deactivate and remove the activation from the available pool.
        /// </summary>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {   
            // When no computer ID is given, the local machine's ID for the chosen binding is used.
            // The resulting code therefore targets the current machine.
            if (String.IsNullOrEmpty(computerID))
                computerID = this.InternalMachineID(licenseBinding);

            // The current local time is encoded, so repeated calls with the same inputs produce
            // different codes.
            return QlmLicenseLib.QlmUtility.CreateDeactivationCode(activationKey, computerID, this.AesKey, DateTime.Now);
        }

        #endregion

        #region Running instances
        public virtual int GetNumberOfRunningInstances()
        {
            // The parameterless overload always passes false.
            return this.GetNumberOfRunningInstances(false);
        }


        #endregion
    }
}
