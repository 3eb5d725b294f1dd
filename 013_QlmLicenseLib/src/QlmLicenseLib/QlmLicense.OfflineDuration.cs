/*
 * Decides whether an activation has been offline longer than allowed, and stores, reads and
 * deletes named cookie values made of pipe-separated fields. The offline checks compare
 * GetActivationOfflineDuration against a limit in which -1 means no limit and 0 means the limit is
 * always exceeded. ExceededOfflineDurationEx can replace the instance limit with one read from a
 * key through GetOfflineDays. StoreCookie calls ReadCookie to fetch the whole current value,
 * replaces one field, AES-encrypts the joined string when that algorithm is set, and writes it to
 * a file, the registry or a common data folder, depending on the store setting. ReadCookie
 * reverses these steps and picks out one URL-decoded field by index, and DeleteCookie removes the
 * value from the same three storage targets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true when the instance-wide maxDaysOffline limit is exceeded. Only the duration
        /// path sets returnMsg, so in the 0 case the caller's string is left unchanged.
        /// </summary>
        public bool ExceededOfflineDuration(ref string returnMsg)
        {
            int daysOffline;
            bool isExceeded;

            // A limit of -1 turns the check off, so no duration is computed.
            if (maxDaysOffline == -1)
            {
                return false;
            }

            // A limit of 0 allows no offline days, so the result is true without reading the
            // duration and without setting a message.
            if (maxDaysOffline == 0)
            {
                return true;
            }

            daysOffline = GetActivationOfflineDuration();
            // The comparison is strict: with a limit of 30, 30 days offline is still allowed and
            // 31 days is exceeded.
            isExceeded = daysOffline > maxDaysOffline;

            if (isExceeded)
            {
                // The message template receives productName as its {0} argument.
                returnMsg = string.Format(GetOfflineExpiredMessage(), productName);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Starts from the instance maxDaysOffline and replaces it with the key's own limit only
        /// when the client id check passes, the key settings were read and the key limit is not -1.
        /// Example: with maxDaysOffline 10, a key limit of 5 gives 5, and a key limit of -1 gives
        /// 10.
        /// </summary>
        private int GetOfflineDays(string activationKey, string computerKey)
        {
            int daysOffline = maxDaysOffline;
            bool checkKey = VersionEmptinessChecker.Check(GetClientId());

            if (checkKey)
            {
                bool keyRead = false;

                // The computer key takes precedence, and the activation key is read only when the
                // computer key is null or empty.
                if (!string.IsNullOrEmpty(computerKey))
                {
                    keyRead = ReadOfflineSettings(computerKey);
                }
                else
                {
                    keyRead = ReadOfflineSettings(activationKey);
                }

                // A key limit of -1 can't remove the instance limit here, because -1 falls back to
                // maxDaysOffline.
                if (keyRead && GetKeyMaxDaysOffline() != -1)
                {
                    daysOffline = GetKeyMaxDaysOffline();
                }
            }
            return daysOffline;
        }


        /// <summary>
        /// Check if the activation had exceeded the offline duration
        /// </summary>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerKey">The computer key</param>
        /// <param name="returnMsg">Outputs a message describing the reason of the failure</param>
        /// <returns></returns>
        public bool ExceededOfflineDurationEx(string activationKey, string computerKey, ref string returnMsg)
        {
            int allowedDaysOffline;
            int daysOffline;

            // Applies the same -1, 0 and greater-than rules as ExceededOfflineDuration, but to the
            // limit resolved from the keys.
            allowedDaysOffline = GetOfflineDays(activationKey, computerKey);

            if (allowedDaysOffline == -1)
            {
                return false;
            }

            if (allowedDaysOffline == 0)
            {
                return true;
            }

            daysOffline = GetActivationOfflineDuration();

            if (daysOffline > allowedDaysOffline)
            {
                returnMsg = string.Format(GetOfflineExpiredMessage(), productName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the data to a named cookie.
        /// </summary>
        /// <param name="data">value to store.</param>
        /// <param name="cookieName">Cookie name.</param>
        /// <param name="index"> Cookie value index. if value is -1, the data replaces the whole cookie value</param>
        /// <param name="userLevelResult">outputs if the data was stored at the user level</param>
        /// <param name="machineLevelResult">outputs if the data was stored at the machine level</param>
        /// <param name="errorMessage">outputs the error message in the process of storing the data</param>
        /// <returns></returns>
        public bool StoreCookie(string data, string cookieName, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool returnVal = true;
            List<string> cookieValues = null;
            string key = string.Empty;


            // An index of -1 replaces the whole stored value. Any other index edits a single
            // pipe-separated field, which needs the existing value to be read first.
            bool setIndex = index != -1;

            // Both flags default to false and only the file, registry and common data branches
            // overwrite them. If no branch matches, they stay false while returnVal stays true.
            userLevelResult =
            machineLevelResult = false;

            errorMessage = string.Empty;

            StringBuilder sb = new StringBuilder();

            if (setIndex)
            {
                // Reads the whole raw value (index -1), already decrypted when AES is in use, so
                // its fields can be packed again.
                ReadCookie(cookieName, -1, out key);

                if (!string.IsNullOrEmpty(key))
                {
                    var arr = key.Split(new char[] { '|' });
                    cookieValues = arr.ToList();
                }
                else
                {
                    cookieValues = new List<string>();
                }

                // Pads with empty fields until the index exists. Example: 2 existing fields and
                // index 4 give 5 fields (0 to 4). When Count equals index, no padding happens and
                // the append branch below adds the new field.
                if (cookieValues.Count < index)
                {
                    for (int i = 0; i <= index; i++)
                    {
                        if (cookieValues.Count < (i + 1))
                        {
                            cookieValues.Add("");
                        }
                    }
                }
            }



            Logger3.Write(4, 160, "Packed cookie values", string.Format(": Packing cookie values"));

            if (cookieValues != null)
            {
                for (int i = 0; i < cookieValues.Count; i++)
                {


                    // The target field is replaced with data exactly as given and the other fields
                    // are copied unchanged. No URL encoding is applied here, although ReadCookie
                    // URL-decodes single fields.
                    if (i == index)
                    {
                        sb.Append(data);
                    }
                    else
                    {
                        sb.Append(cookieValues.ElementAt(i));
                    }

                    if (i != cookieValues.Count - 1)
                    {
                        sb.Append("|");
                    }
                }

                // Handles index equal to Count, where no padding was done: data is added as a new
                // last field, with a separator only if an earlier value existed. Example: "a|b"
                // with index 2 becomes "a|b|c".
                if (index >= cookieValues.Count)
                {
                    if (!string.IsNullOrEmpty(key))
                    {
                        sb.Append("|");
                    }
                    sb.Append(data);
                }

            }
            else
            {
                // In whole-value mode (index -1), data replaces whatever was stored.
                sb.Append(data);

            }

            // The joined string is encrypted only for AES, and ReadCookie decrypts under the same
            // condition, so both calls must see the same algorithm setting.
            if (GetAlgorithm() == QlmEncryptionAlgorigthm.Aes)
            {
                data = wsUtils.EncryptString(sb.ToString(), GetEncryptionKey(), encryptionEncoding);
            }
            else
            {
                data = sb.ToString();
            }

            // hasAccess affects only the registry branch.
            bool hasAccess = DirectoryChecker2.Check(CurrentIdentity.Get());

            if (StoreKeysTo == EStoreKeysTo.EFile)//storing data in a file
            {
                string fileName;

                Logger3.Write(4, 150, "Packed cookie values", string.Format("Value stored: {0}", data));
                // Builds the path "<folder>\\<cookieName>.store.txt" under the key store folder.
                // ReadCookie and DeleteCookie build the same path.
                fileName = StringFormatter.Format(GetKeyStoreFolder(), "{0}\\{1}.store.txt", cookieName);
                returnVal = StoreKeyWriter.WriteTextFile(fileName, data, GetEncryption(), out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && hasAccess)//storing data in the registry
            {
                string rootItem;

                Logger3.Write(4, 155, "Packed cookie values", string.Format("Value stored: {0}", data));
                rootItem = StringFormatter.Format(GetKeyStoreFolder(), StringTable.Get(345376), cookieName);
                returnVal = RegistryStoreWriter.WriteRegistryRootItem(rootItem, data, GetEncryption(), GetRegistryStoreOverride(), GetRegistryStoreOptions(), out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (StoreKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string fileName;
                string folder;

                folder = GetCommonAppDataFolder();
                fileName = GetCookieFileName(cookieName);

                // The common data writer returns one result, which is copied to both level flags
                // and to the return value.
                machineLevelResult =
                userLevelResult =
                returnVal = LicenseVerifier2.WriteTextFile(folder, fileName, data, out errorMessage);
            }

            return returnVal;
        }

        /// <summary>
        /// Reads the data stored in a named cookie.
        /// </summary>
        /// <param name="cookieName">The cookie name.</param>
        /// <param name="index">The index of the value to read, or -1 for the whole value.</param>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public bool ReadCookie(string cookieName, int index, out string data)
        {
            // The method returns true only if the final data, after decryption and field
            // selection, is non-empty.
            data = string.Empty;


            if (StoreKeysTo == EStoreKeysTo.EFile)
            {
                string fileName;

                fileName = StringFormatter.Format(GetKeyStoreFolder(), "{0}\\{1}.store.txt", cookieName);
                Logger3.Write(4, 125, "Unpacking cookie values", string.Format("Reading cookie file {0} ...", fileName));
                data = HolderNode070.ReadTextFile(fileName, GetEncryption(), GetSensitiveDataPassword());
            }
            else if (StoreKeysTo == EStoreKeysTo.ERegistry)
            {
                string root;

                // In registry mode, a false result from this check returns false with data still
                // empty, before any read.
                if (!DebuggerAttachChecker.Check())
                {
                    return false;
                }

                root = StringFormatter.Format(GetKeyStoreFolder(), StringTable.Get(346381), cookieName);
                Logger3.Write(4, 130, "Unpacking cookie values", string.Format("Reading cookies registry root {0} ...", root));
                data = HolderNode039.ReadRegistryRootItem(root, GetEncryption(), GetOverriddenKeyStoreRegistryValue());
            }
            else if (StoreKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folder = GetCommonAppDataFolder();
                string fileName;

                fileName = GetCookieFileName(cookieName);
                data = FileUtils.ReadTextFile(folder, fileName);
            }

            if (GetAlgorithm() == QlmEncryptionAlgorigthm.Aes)
            {
                string cookiedata;

                Logger3.Write(4, 135, "Unpacking cookie values", string.Format(StringTable.Get(346341), cookieName, data));
                // If decryption fails, data becomes empty, so the call returns false instead of
                // passing the unreadable value through.
                if (wsUtils.TryDecryptString(data, GetEncryptionKey(), encryptionEncoding, out cookiedata, out _))
                {
                    data = cookiedata;
                    Logger3.Write(4, 140, "Unpacking cookie values", string.Format(StringTable.Get(346319), cookieName, data));
                }
                else
                {
                    Logger3.Write(1, 145, "Unpacking cookie values", string.Format("Failed to decrypt cookie {0}", cookieName));
                    data = string.Empty;
                }
            }

            // The field is selected after decryption, and an index past the last field yields
            // empty data and false. Example: "a|b" with index 1 gives "b" after URL decoding, and
            // index 2 gives "".
            if (!string.IsNullOrEmpty(data) && index != -1)
            {
                string[] arr = data.Split(new char[] { '|' }, StringSplitOptions.None);

                if (index < arr.Length)
                {
                    // Only single fields are URL-decoded; a whole-value read returns the raw
                    // joined string.
                    data = ObjectFormatter.UrlDecode(arr[index]);
                }
                else
                {
                    data = String.Empty;
                }
            }

            return (data.Length > 0);
        }


        /// <summary>
        /// Removes the cookie from the storage target chosen by storeKeysTo. Each remover's error
        /// text is received into errorMessage, but it is neither returned nor acted on.
        /// </summary>
        public virtual void DeleteCookie(string cookieName)
        {
            string cookieData;
            string registryname;
            string errorMessage;

            if (storeKeysTo == EStoreKeysTo.EFile)
            {
                cookieData = StringFormatter.Format(GetKeyStoreFolder(), "{0}\\{1}.store.txt", cookieName);
                RegistryKeyRemover.DeleteFile(cookieData, GetEncryption(), out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // In registry mode, nothing is deleted when this check returns false.
                if (DebuggerAttachChecker.Check())
                {
                    registryname = StringFormatter.Format(GetKeyStoreFolder(), StringTable.Get(346773), cookieName);
                    OverrideRegistryKeyRemover.DeleteRegistryRootItem(registryname, overrideKeyStoreRegistry, GetEncryption(), out errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folder;
                string fileName;

                folder = GetCommonAppDataFolder();
                fileName = GetCookieFileName(cookieName);
                FileKeyRemover.DeleteFile(folder, fileName, out errorMessage);
            }
        }


        /// <summary>
        /// Creates the deactivation code based on an activation and computer code
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="licenseBinding">The license binding.</param>
        /// <returns></returns>
        public virtual string CreateDeactivationCode(string activationKey, string computerID, ELicenseBinding licenseBinding)
        {
            // When no computer ID is supplied, one is set up from licenseBinding before the code
            // is built.
            if (String.IsNullOrEmpty(computerID))
            {
                computerID = SetupComputerID(licenseBinding);
            }
            // The result depends on instance state: the current encryption key and the iteration
            // count taken from Clock.
            return DeactivationCodeBuilder.CreateDeactivationKey(activationKey, computerID, GetEncryptionKey(), Clock.ProductKeyDerivationIterationCount);
        }

        /// <summary>
        /// Short form of the overload that always passes false.
        /// </summary>
        public virtual int GetNumberOfRunningInstances()
        {
            return GetNumberOfRunningInstances(false);
        }

    }
}
