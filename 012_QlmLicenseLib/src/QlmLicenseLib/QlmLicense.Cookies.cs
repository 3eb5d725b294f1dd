/*
 * Handles two jobs for the license object: checking how long the product has been offline, and
 * storing named values (cookies). StoreCookie, ReadCookie and DeleteCookie each pick one of three
 * back ends based on storeKeysTo: a file under the app folder, a registry key at the same path, or
 * the common-data store addressed by a device id and a file-system name. A cookie can hold several
 * values joined by '|', and an index selects one slot. StoreCookie reads the current cookie
 * through ReadCookie before rewriting it, so the two must agree on separator and encryption. When
 * AES is selected, the whole joined string is encrypted with the product id on write and decrypted
 * on read.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Text.Encodings.Web;
using System.IO;

using System.Security.Cryptography;
using System.Security.Principal;
using CyreRen.Properties;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Uses the locally configured maxDaysOffline. A limit of -1 returns false and 0 returns
        /// true, both before any days are counted and without setting returnMsg. Otherwise, with a
        /// limit of 7, seven days offline is not exceeded and eight is; exceeding fills returnMsg
        /// with the product name.
        /// </summary>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            bool flag = false;
            if (this.maxDaysOffline == -1)
            {
                return false;
            }
            if (this.maxDaysOffline == 0)
            {
                return true;
            }
            int daysOffline = this.GetDaysOffline();
            flag = daysOffline > this.maxDaysOffline;
            if (flag)
            {
                returnMsg = string.Format(Resources.ExceededOfflineDuration, this.productName);
            }
            return flag;
        }

        /// <summary>
        /// Returns the offline limit to apply, not a count of days. It starts from maxDaysOffline
        /// and switches to the server's value only when key properties are available, the chosen
        /// key validates and the server value is not -1. Whenever the computer key is non-empty, it
        /// is validated instead of the activation key.
        /// </summary>
        private int GetOfflineDaysRemaining(string activationKey, string computerKey)
        {
            int result = this.maxDaysOffline;
            bool checkKey = KeyProperties.IsAvailable(this.GetKeyProperties());
            if (checkKey)
            {
                bool isValid = false;
                if (!KeyFormatValidator.IsNullOrEmpty(computerKey))
                {
                    isValid = this.ValidateLicenseKey(computerKey);
                }
                else
                {
                    isValid = this.ValidateLicenseKey(activationKey);
                }
                if (isValid && this.GetServerMaxDaysOffline() != -1)
                {
                    result = this.GetServerMaxDaysOffline();
                }
            }
            return result;
        }

        /// <summary>
        /// Makes the same decision as ExceededOfflineDuration, but takes the limit from
        /// GetOfflineDaysRemaining, so a validated key can bring in the server's limit. A limit of
        /// -1 or 0 from there still means never exceeded or always exceeded.
        /// </summary>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            bool flag = false;
            int num = this.GetOfflineDaysRemaining(activationKey, computerKey);
            if (num == -1)
            {
                return false;
            }
            if (num == 0)
            {
                return true;
            }
            flag = (this.GetDaysOffline() > num);
            if (flag)
            {
                returnMsg = string.Format(Resources.ExceededOfflineDuration, this.productName);
            }
            return flag;
        }

        /// <summary>
        /// Writes data either as the whole cookie (index -1) or into slot index of a '|'-separated
        /// list, keeping the other slots. userLevelResult and machineLevelResult start false and
        /// are set only by the back end that runs; errorMessage starts empty.
        /// </summary>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool flag = true;
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;
            List<string> list = null;
            string text = string.Empty;
            if (index != -1)
            {
                // Reads the entire existing cookie (index -1) so the other slots survive the
                // rewrite; ReadCookie has already decrypted it when AES is in use.
                this.ReadCookie(cookieName, -1, out text);
                if (!KeyFormatValidator.IsNullOrEmpty(text))
                {
                    string[] array = text.Split(new char[]
                    {
                        '|'
                    });
                    list = new List<string>(array);
                }
                else
                {
                    list = new List<string>();
                }
                // Pads with empty slots when the list is shorter than index. For existing 'a|b'
                // and index 3, the list becomes a, b, '', '' and the join below gives 'a|b||data'.
                // When Count equals index, no padding happens and the append branch after the join
                // handles it.
                if (list.Count < index)
                {
                    for (int num = 0; num <= index; num++)
                    {
                        if (list.Count < num + 1)
                        {
                            list.Insert(num, string.Empty);
                        }
                    }
                }
            }
            EventLogger.Log(4, 160, "core", string.Format("QlmLicense->StoreCookie()"));
            string text2 = string.Empty;
            if (list != null)
            {
                // Joins the list back with '|', putting data at position index and the stored
                // value everywhere else.
                for (int i = 0; i < list.Count; i++)
                {
                    if (i == index)
                    {
                        text2 += data;
                    }
                    else
                    {
                        text2 += list[i];
                    }
                    if (i != list.Count - 1)
                    {
                        text2 += "|";
                    }
                }
                // Runs when index falls outside the list, e.g. existing 'a|b' with index 2. The
                // joined result is replaced by the raw existing text plus '|' and data, giving
                // 'a|b|data'. With no existing text, data alone is stored.
                if (index >= list.Count)
                {
                    if (!KeyFormatValidator.IsNullOrEmpty(text))
                    {
                        text2 = text + "|";
                    }
                    text2 += data;
                }
            }
            else
            {
                text2 = data;
            }
            // Encryption covers the whole joined string, keyed by the product id, so ReadCookie
            // must decrypt before splitting.
            if (this.GetAlgorithmToUse() == QlmEncryptionAlgorigthm.Aes)
            {
                data = this.wsUtils.EncryptToBase64String(text2, this.GetProductId(), this.encryptionEncoding);
            }
            else
            {
                data = text2;
            }
            bool flag2 = true;
            // This check gates only the registry back end; the file and common-data back ends
            // ignore it.
            flag2 = RegistryKeyChecker2.IsValidConnectionKey(CertificateLoader.GetConnectionKey());
            // If none of the branches below runs, flag stays true and both level results stay
            // false.
            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                string sFile = this.GetAppFolderInternal() + "\\" + cookieName;
                EventLogger.Log(4, 150, "core", string.Format("QlmLicense->StoreCookie(). Data={0}", data));
                flag = FileKeyStore.StoreCookie(sFile, data, this.GetInternalFlags(), out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.ERegistry && flag2)
            {
                string kPath = this.GetAppFolderInternal() + "\\" + cookieName;
                EventLogger.Log(4, 155, "core", string.Format("QlmLicense->StoreCookie(). Data={0}", data));
                flag = RegistryKeyWriter.StoreKey(kPath, data, this.GetInternalFlags(), this.GetSubFolder(), this.GetLicenseMachineFolderOverride(), out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                // The common-data store reports a single result, which is copied into both the
                // user-level and machine-level outputs.
                string deviceId = FileKeyPathProvider.GetDeviceId(this);
                string fileSystemName = SettingsFileLocator.GetFileSystemName(this, cookieName);
                userLevelResult = (machineLevelResult = FileKeyWriter.SetData(deviceId, fileSystemName, data, out errorMessage));
                flag = machineLevelResult;
            }
            return flag;
        }

        /// <summary>
        /// Loads the stored string from the back end chosen by storeKeysTo, decrypts it when AES is
        /// selected, then picks one '|'-separated slot unless index is -1. Returns true only when
        /// the final value is non-empty, so an empty slot reads the same as a missing cookie.
        /// </summary>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            data = string.Empty;
            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                string text = this.GetAppFolderInternal() + "\\" + cookieName;
                EventLogger.Log(4, 125, "core", string.Format("QlmLicense->ReadCookie(). File Path={0}", text));
                data = QlmStdExtLib.QlmStdExtBridge.ReadCookie(text, this.GetInternalReadFlags(), this.GetLicenseUserFolderOverride());
            }
            else if (this.storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // When GetVs fails, the registry is not read and the method returns false with
                // data empty, before any decryption.
                if (!QlmStdExtLib.QlmStdExtBridge.GetVs())
                {
                    return false;
                }
                string kPath = this.GetAppFolderInternal() + "\\" + cookieName;
                EventLogger.Log(4, 130, "core", string.Format("QlmLicense->ReadCookie(). Registry Path={0}", kPath));
                data = StoreKeyLoader.ReadKey(kPath, this.GetInternalReadFlags(), this.GetOverrideKeyStoreRegistry());
            }
            else if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string deviceId = FileKeyPathProvider.GetDeviceId(this);
                string fileSystemName = SettingsFileLocator.GetFileSystemName(this, cookieName);
                data = QlmStdExtLib.QlmStdExtBridge.GetData(deviceId, fileSystemName);
            }
            if (this.GetAlgorithmToUse() == QlmEncryptionAlgorigthm.Aes)
            {
                EventLogger.Log(4, 135, "core", string.Format("QlmLicense->ReadCookie(StoredData). cookie_name={0}, stored_data={1}", cookieName, data));
                string decryptedData = string.Empty;
                string base64String = string.Empty;
                if (this.wsUtils.DecryptFromBase64String(data, this.GetProductId(), this.encryptionEncoding, out decryptedData, out base64String))
                {
                    data = decryptedData;
                    EventLogger.Log(4, 140, "core", string.Format("QlmLicense->ReadCookie(DecryptedData). cookie_name={0}, decrypted_data={1}", cookieName, data));
                }
                else
                {
                    // A value that fails to decrypt is treated as absent, so the method returns
                    // false instead of handing back the stored text.
                    EventLogger.Log(1, 145, "core", string.Format("QlmLicense->ReadCookie(). Failed to decrypt cookie {0}, storing null.", cookieName));
                    data = string.Empty;
                }
            }
            if (!KeyFormatValidator.IsNullOrEmpty(data))
            {
                if (index != -1)
                {
                    string[] array = data.Split(new char[]
                    {
                        '|'
                    });
                    // An index past the last slot yields empty: for 'a|b', index 1 gives 'b' and
                    // index 2 gives an empty string.
                    if (index < array.Length)
                    {
                        data = array[index];
                    }
                    else
                    {
                        data = string.Empty;
                    }
                }
            }
            return data.Length > 0;
        }

        /// <summary>
        /// Removes the cookie from the same location that StoreCookie and ReadCookie use for the
        /// current storeKeysTo. Error messages from the deleters are discarded, and nothing is
        /// reported to the caller. As in ReadCookie, the registry case requires GetVs to succeed.
        /// </summary>
        public virtual void DeleteCookie(string cookieName)
        {

            if (this.storeKeysTo == EStoreKeysTo.EFile)
            {
                string path = this.GetAppFolderInternal() + "\\" + cookieName;
                string text;
                KeyDeleter.DeleteCookie(path, this.GetInternalFlags(), out text);
                return;
            }
            if (this.storeKeysTo == EStoreKeysTo.ERegistry && QlmStdExtLib.QlmStdExtBridge.GetVs())
            {
                string keyToDelete = this.GetAppFolderInternal() + "\\" + cookieName;
                string text2;
                RegistryKeyDeleter2.DeleteKey(keyToDelete, this.overrideKeyStoreRegistry, this.GetInternalFlags(), out text2);
                return;
            }
            if (this.storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string deviceId = FileKeyPathProvider.GetDeviceId(this);
                string fileSystemName = SettingsFileLocator.GetFileSystemName(this, cookieName);
                string text3;
                FileKeyDeleter.DeleteData(deviceId, fileSystemName, out text3);
            }
        }

        /// <summary>
        /// When no computer id is passed, one is obtained for the given binding, tying the code to
        /// this machine's identifier. The product id and the default public key certificate
        /// complete the inputs.
        /// </summary>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            if (KeyFormatValidator.IsNullOrEmpty(computerID))
            {
                computerID = this.GetOrGenerateComputerId(licenseBinding);
            }
            return SecurityTools.CreateDeactivationCode(activationKey, computerID, this.GetProductId(), SecurityTools.GetDefaultPublicKeyCertificate());
        }

        /// <summary>
        /// Passes false to GetAppRunningInstances and returns its count unchanged.
        /// </summary>
        public virtual int GetNumberOfRunningInstances()
        {
            return this.GetAppRunningInstances(false);
        }
    }
}
