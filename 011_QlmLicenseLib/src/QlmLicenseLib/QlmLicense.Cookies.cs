/*
 * Handles offline-duration checks and the storage of named cookies for the license object. Cookies
 * are pipe-delimited strings that can be read whole (index -1) or by position. StoreCookie reads
 * the current value through ReadCookie, splices the new element in, optionally AES-encrypts the
 * result, and writes it to a file, the registry or the common data folder, depending on the
 * storage mode. ReadCookie reverses that path: it loads from the same store, decrypts when AES is
 * selected, and then picks the requested segment. DeleteCookie removes the value from the
 * configured store, and the remaining methods hand deactivation code creation and instance
 * counting to helper objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        ///<summary>
        ///Returns true if the number of days since the application last ran exceeds the maximum number of offline days.
        ///
        ///When -1 is specified, no limit is imposed. When 0 is specified, it will return true all the time.
        /// 
        /// returnMsg is set to some information about the reason the function returns true.
        ///</summary>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            // Neither branch below runs when maxDaysOffline is -1, so this default false is
            // returned and returnMsg is left untouched.
            bool retVal = false;
            int numberOfDaysSinceLastRun = 0;


            // A limit of zero reports an excess straight away without reading the last-run day
            // count, and returnMsg is not set in this case.
            if (maxDaysOffline == 0)
            {
                retVal = true;
            }
            else if (maxDaysOffline != -1)
            {
                numberOfDaysSinceLastRun = NumberOfDaysSinceLastRun;

                //if it exceeds return true
                bool exceeded = (numberOfDaysSinceLastRun > maxDaysOffline);
                // The comparison is strict: with a limit of 5, five days since the last run still
                // passes and six days fails.
                if (exceeded)
                {
                    retVal = true;
                    returnMsg = String.Format(QlmLicenseLib.QlmStrings.QLM_OFFLINE_MAX_DAYS_EXCEEDED, productName);
                }
            }

            return retVal;
        }



        private int ComputeOfflineDaysLeft(string activationKey, string computerKey)
        {
            // Starts from the configured maxDaysOffline; the value is replaced only when offline
            // tracking is enabled and a locally stored last-run value is available.
            int retVal = maxDaysOffline;

            if (lAtivationKeyManager.IsOfflineTrackingEnabled(lAtivationKeyManager.GetOfflineSettings(this)))
            {
                bool useLocalLastRun;

                // The computer key takes precedence when deciding whether tracking is local; the
                // activation key is used only when the computer key is null or empty.
                if (!string.IsNullOrEmpty(computerKey))
                    useLocalLastRun = lAtivationKeyManager.IsKeyTrackedLocally(this, computerKey);
                else
                    useLocalLastRun = lAtivationKeyManager.IsKeyTrackedLocally(this, activationKey);

                // A GetLastRunLocal result of -1 is treated as no value, so maxDaysOffline is
                // kept; otherwise that result is returned as is.
                if (useLocalLastRun && lAtivationKeyManager.GetLastRunLocal(this) != -1)
                    retVal = lAtivationKeyManager.GetLastRunLocal(this);
            }

            return retVal;
        }

        ///<summary>
		///Returns true if the number of days since the application last ran exceeds the maximum number 
		///of offline days allowed for the given activation key and computer key.
		///
		///When -1 is the limit, no limit is imposed. When 0 is the limit, it will return true all the time.
		///
		/// returnMsg is set to some information about the reason the function returns true.
        ///</summary>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            bool retVal = false;
            // The limit comes from lAtivationKeyManager for the given keys and is read like
            // maxDaysOffline: -1 means no limit and 0 means always exceeded.
            int maxGraceDaysOffline = lAtivationKeyManager.ExceededMaxGraceDaysOffline(this, activationKey, computerKey);

            if (maxGraceDaysOffline == -1)
            {
                retVal = false;
            }
            else if (maxGraceDaysOffline == 0)
            {
                retVal = true;
            }
            else
            {
                // The comparison is strict, as in ExceededOfflineDuration, and returnMsg is set
                // only here, not in the zero-limit branch.
                int numberOfDaysSinceLastRun = NumberOfDaysSinceLastRun;

                //if it exceeds return true              
                if (numberOfDaysSinceLastRun > maxGraceDaysOffline)
                {
                    retVal = true;
                    returnMsg = String.Format(QlmLicenseLib.QlmStrings.QLM_OFFLINE_MAX_DAYS_EXCEEDED, productName);
                }
            }

            return retVal;
        }



        ///<summary>
        ///Write the data to the specified cookie. the data is stored either in a file or the registry.
        ///</summary>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool retVal = false;
            string newData = string.Empty;
            List<string> cookieValue = null;
            string currentraw = string.Empty;

            errorMessage = string.Empty;

            // An index of -1 replaces the whole cookie with data. Any other index splices data
            // into the existing pipe-delimited value, so the current contents must be read first.
            if (index != -1)
            {
                //Read current Values
                ReadCookie(cookieName, -1, out currentraw);

                // currentraw is the whole value, already decrypted by ReadCookie when AES is in
                // use, so splitting on '|' yields plaintext segments.
                if (!string.IsNullOrEmpty(currentraw))
                {
                    cookieValue = currentraw.Split('|').ToList<string>();
                }
                else
                    cookieValue = new List<string>();

                //enlarge the list to our needs!
                if (cookieValue.Count() < index)
                {
                    // Pads with empty strings until the list holds index + 1 entries. For example,
                    // a current value of "a|b" with index 4 gives a, b, "", "", "", so the rebuilt
                    // value is "a|b|||X". Padding is skipped when Count equals index, which the
                    // append branch below handles.
                    for (int i = 0; i <= index; ++i)
                    {
                        if (cookieValue.Count() < (i + 1))
                            cookieValue.Add("");
                    }
                }
            }

            qlmTools.Log(Severity.Debug, 160, QlmStrings.QLM_REGISTRY_INDEX,
                                                            String.Format(QlmStrings.QLM_REGISTRY_KEY_WRITE));


            if (cookieValue != null)
            {
                // Rebuilds the joined value, putting data at position index and a '|' between
                // entries but not after the last one.
                for (int i = 0; i < cookieValue.Count; ++i)
                {
                    if (i == index)
                        newData = newData + (data);
                    else
                        newData = newData + (QlmLicenseUtils.ExtractFrom(cookieValue, i));

                    if (i != (cookieValue.Count - 1))
                        newData = newData + ("|");
                }


                // Reached when index equals the old entry count. For "a|b" with index 2, the loop
                // made no slot for data, so the value becomes currentraw + "|" + data, giving
                // "a|b|X". With an empty current value and index 0, the result is just data.
                if (index >= cookieValue.Count)
                {
                    if (!string.IsNullOrEmpty(currentraw))
                        newData = currentraw + ("|");

                    newData = newData + (data);
                }


            }
            else
                newData = data;

            // Encryption covers the whole joined value, not individual segments, which is why
            // ReadCookie decrypts before splitting.
            if (GetEncryptionAlgorithm() == QlmEncryptionAlgorigthm.Aes)
            {
                data = QlmLicenseUtils.EncryptCookieData(wsUtils, newData, encryptionKey, encryptionEncoding);
            }
            else
                data = newData;

            // Both flags start false so they have a defined value when no storage branch runs,
            // such as registry mode on a non-Windows platform, where the method returns false.
            userLevelResult = machineLevelResult = false;
            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);


            if (GetStoreKeysTo() == EStoreKeysTo.EFile)
            {
                string keyRegFile = QlmLicenseUtils.GetAssemblyStorePath(this, cookieName);
                qlmTools.Log(Severity.Debug, 150, QlmStrings.QLM_REGISTRY_INDEX,
                                                                String.Format(QlmStrings.QLM_REGISTRY_FORMAT_64BIT_RAW_DATA, data));

                retVal = FileIO.WriteDataFile(keyRegFile, data, GetUseServerCurrentTimeForClient(), out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && isWindows)
            {
                string keyReg = QlmLicenseUtils.GetAssemblyStoreKey(this, cookieName);

                qlmTools.Log(Severity.Debug, 155, QlmStrings.QLM_REGISTRY_INDEX,
                                                                String.Format(QlmStrings.QLM_REGISTRY_FORMAT_64BIT_RAW_DATA, data));

                retVal = qlmRegUtils.WriteRegKey(keyReg, overrideKeyStoreRegistry, data, GetUseServerCurrentTimeForClient(), out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (GetStoreKeysTo() == EStoreKeysTo.EFileCommonData)
            {
                String path = QlmLicenseUtils.GetAssemblyCommonDataStorePath(this);
                String file = QlmLicenseUtils.GetAssemblyStorePathCommonData(this, cookieName);

                // The common data store yields a single result, which is copied into the return
                // value and both level flags.
                retVal = machineLevelResult = userLevelResult = FileIO.StoreDataFile(path, file, data, out errorMessage);
            }

            return retVal;
        }

        ///<summary>
        ///Read the specified cookie. and returns its data.
        ///The cookie can be stored ina file or in the registry
        ///index identifies which index of a long string we want to return
        ///</summary>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            bool retVal = false;

            bool exists = false;
            bool valid = false;
            string rawData = "";

            // data starts empty, so an unknown store mode or a missing cookie ends with a false
            // result.
            data = string.Empty;

            if (GetStoreKeysTo() == EStoreKeysTo.EFile)
            {

                //get the file information
                rawData = QlmLicenseUtils.GetAssemblyStorePath(this, cookieName);
                qlmTools.Log(Severity.Debug, 125, QlmStrings.QLM_REGISTRY_INDEX,
                                                                String.Format(QlmStrings.QLM_REGISTRY_FORMAT, rawData));

                // In file mode rawData holds the file path, not the cookie contents. The contents
                // arrive through data, and the computer hash output is not used here.
                exists = FileIO.ReadDataFile(rawData, GetUseServerCurrentTimeForClient(), out data, out string computerHash);

            }
            else if (GetStoreKeysTo() == EStoreKeysTo.ERegistry)
            {
                // Registry storage is read only on Windows; elsewhere the method returns false
                // with data empty.
                if (!OperatingSystem.IsWindows())
                    return false;

                string keyReg = QlmLicenseUtils.GetAssemblyStoreKey(this, cookieName);
                qlmTools.Log(Severity.Debug, 130, QlmStrings.QLM_REGISTRY_INDEX,
                                                                String.Format(QlmStrings.QLM_REGISTRY_FORMAT, keyReg));


                exists = RegUtils.ReadRegKey(keyReg, out data, GetUseServerCurrentTimeForClient(), out string computerHash);
            }
            else if (GetStoreKeysTo() == EStoreKeysTo.EFileCommonData)
            {
                String path = QlmLicenseUtils.GetAssemblyCommonDataStorePath(this);
                String file = QlmLicenseUtils.GetAssemblyStorePathCommonData(this, cookieName);
                exists = FileIO.ReadCommonDataDataFile(path, file, out data);
            }

            // Decryption runs on whatever was read, before a segment is selected. If it fails, the
            // error is logged and data is cleared, so the method returns false instead of
            // returning text it could not decrypt.
            if (GetEncryptionAlgorithm() == QlmEncryptionAlgorigthm.Aes)
            {
                qlmTools.Log(Severity.Debug, 135, QlmStrings.QLM_REGISTRY_INDEX,
                                                        String.Format("Reg Key: {0}, Raw Data: {1}", cookieName, data));

                valid = QlmLicenseUtils.DecryptCookieData(wsUtils, data, encryptionKey, encryptionEncoding, out string newData, out string xkey);

                if (valid)
                {
                    data = newData;

                    qlmTools.Log(Severity.Debug, 140, QlmStrings.QLM_REGISTRY_INDEX,
                                                      String.Format("Reg Key: {0}, Raw Data: {1}", cookieName, data));
                }
                else
                {
                    qlmTools.Log(Severity.Error, 145, QlmStrings.QLM_REGISTRY_INDEX,
                                                            String.Format(QlmStrings.QLM_COULD_NOT_DECRYPT_COOKIE, cookieName));
                    data = string.Empty;
                }
            }

            if (!string.IsNullOrEmpty(data))
            {

                // With index -1 the full joined value is returned. Otherwise, for "a|b|X", index 1
                // gives "b", and index 5, past the last segment, gives an empty string.
                if (index != -1)
                {
                    char[] delimiter = new[] { '|' };
                    string[] valuesOfCookie = data.Split(delimiter);
                    if (index < valuesOfCookie.Length)
                        data = valuesOfCookie[index];
                    else
                        data = string.Empty;
                }
            }
            // Success means non-empty data, so a cookie that exists but whose selected segment is
            // empty also returns false.
            retVal = data.Length > 0;

            return retVal;
        }


        ///<summary>
        ///Deletes the specified cookie from the store it was written to.
        ///</summary>
        public virtual void DeleteCookie(string cookieName)
        {
            string info = String.Empty;
            string keyReg;


            // Store selection here reads the storeKeysTo field directly. The outcome text in info
            // is discarded, and no result is reported to the caller.
            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                keyReg = QlmLicenseUtils.GetAssemblyStorePath(this, cookieName);
                FileIO.DeleteDataFile(keyReg, GetUseServerCurrentTimeForClient(), out info);

            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // On other platforms registry mode deletes nothing.
                if (OperatingSystem.IsWindows()) {
                    keyReg = QlmLicenseUtils.GetAssemblyStoreKey(this, cookieName);
                    RegUtils.DeleteRegKey(keyReg, overrideKeyStoreRegistry, GetUseServerCurrentTimeForClient(), out info);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string path = QlmLicenseUtils.GetAssemblyCommonDataStorePath(this);
                string file = QlmLicenseUtils.GetAssemblyStorePathCommonData(this, cookieName);
                FileIO.DeleteCommonDataDataFile(path, file, out info);
            }
        }


        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // When no computer ID is passed, one is derived from the requested license binding
            // before the code is built.
            if (string.IsNullOrEmpty(computerID))
            {
                computerID = QlmLicenseUtils.GetComputerIDFromLicenseBinding(this, licenseBinding);
            }

            // The code combines the activation key, the computer ID, this instance's encryption
            // key and the machine ID from qlmEncryptionUtils.
            string code = lwsUtils.CreateActivationCodeDeactivation(activationKey, computerID, encryptionKey, qlmEncryptionUtils.GetMachineID());

            return code;
        }


        public virtual int GetNumberOfRunningInstances()
        {
            // Delegates to qlmLicKeyUtils, passing this instance and false.
            return qlmLicKeyUtils.GetNumberOfRunningInstances(this, false);
        }

    }
}
