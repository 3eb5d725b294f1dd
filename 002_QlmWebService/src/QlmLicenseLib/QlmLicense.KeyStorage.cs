/*
 * Reads product details out of service XML, decides whether the machine's license is valid, and
 * stores, reads and deletes the activation and computer keys. The keys live in one backend, chosen
 * by storeKeysTo: isolated storage, the registry, or a file in a common data folder. Storing runs
 * through a chain of overloads that ends in StoreKeysEx2. That method formats both keys into one
 * string, encodes it for the registry and file backends when the default encryption algorithm is
 * set, and writes it. Validation reads the stored keys back, validates the preferred one, then
 * maps the resulting status flags to a verdict. DeleteKeysEx can remove a single key by reading
 * both, rewriting the survivor and storing it again.
 */
using System;
using System.Configuration.Assemblies;
using System.Timers;
using System.Web;
using System.Xml;
using QlmLicenseLib.QlmWebService;
using Microsoft.Win32;
using System.Security.Principal;
using System.Security.Permissions;
using System.Globalization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Gets the product information by parsing the service results xml.
        /// 
        /// Sample:
        ///    <Product><ProductCode>TestDotNet</ProductCode><KeyCreationTime>2012-07-26T03:43:06Z</KeyCreationTime><KeyExpiryTime>2012-10-24T02:43:06Z</KeyExpiryTime><Value>1</Value><KeyStatus>0</KeyStatus><Message /><TotalKeys>10</TotalKeys></Product>
        /// </summary>
        /// <param name="results"></param>
        /// <param name="pi"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ParseProductResults(string results, ref IQlmProductInfo pi, ref String message)
        {
            // rtn is never set to false later, so a null or empty input returns true with pi left
            // untouched.
            bool rtn = true;
            message = String.Empty;
            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    return rtn;
                }
                XmlDocument doc = new XmlDocument();
                // A null resolver stops LoadXml from fetching external DTDs or entities that the
                // results string refers to.
                doc.XmlResolver = null;
                doc.LoadXml(results);
                // Only a root element named Product is read; any other root leaves pi unchanged
                // and still returns true.
                XmlNode node = doc.SelectSingleNode("/Product");
                if (node != null)
                {
                    XmlNode feature = node.SelectSingleNode("Features");
                    if (feature != null)
                    {
                        try
                        {
                            // A non-numeric value such as "abc" throws inside this inner try and
                            // is swallowed, so pi.Features keeps its previous value and parsing
                            // goes on.
                            pi.Features = Convert.ToInt32(feature.InnerText);
                        }
                        catch { }
                    }

                    XmlNode version = node.SelectSingleNode("LatestVersion");
                    if (version != null)
                    {
                        pi.LatestVersion = version.InnerText;
                    }

                    XmlNode url = node.SelectSingleNode("LatestVersionUrl");
                    if (url != null)
                    {
                        pi.LatestVersionUrl = url.InnerText;
                    }

                    XmlNode notes = node.SelectSingleNode("LatestVersionNotes");
                    if (notes != null)
                    {
                        pi.LatestVersionNotes = notes.InnerText;
                    }

                    XmlNode releasedate = node.SelectSingleNode("LatestVersionDate");
                    if (releasedate != null)
                    {
                        try
                        {
                            string sdt = releasedate.InnerText;
                            // The format needs the literal T and trailing Z, so
                            // "2012-10-24T02:43:06Z" parses but "2012-10-24 02:43:06" throws and
                            // is swallowed, leaving ReleaseDate unchanged; no time zone conversion
                            // is applied to the parsed value.
                            pi.ReleaseDate = DateTime.ParseExact(sdt, "yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                    XmlNode pdata = node.SelectSingleNode("ProductData");
                    if (pdata != null)
                    {
                        pi.ProductData = pdata.InnerText;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure while loading or walking the XML reports the exception text followed
                // by the raw results, and the method returns false.
                message += ex.Message + "\r\n" + results;
                return false;
            }

            return rtn;
        }

        /// <summary>
        /// Reads the stored keys first; if that fails it returns false without touching errorMsg.
        /// </summary>
        public bool ValidateMachineLicense(string machineID, ref string errorMsg)
        {
            string activationKey = string.Empty;
            string computerKey = string.Empty;
            if (!ReadKeys(ref activationKey, ref computerKey))
            {
                return false;
            }
            return ValidateMachineLicenseEx(activationKey, computerKey, machineID, ref errorMsg);
        }

        public bool ValidateMachineLicenseEx(string activationKey, string computerKey, string machineID, ref string errorMsg)
        {
            // The computer key takes precedence whenever it is non-empty; the activation key is
            // validated only when no computer key is stored.
            if (computerKey.Length > 0)
            {
                errorMsg = ValidateLicenseEx(computerKey, machineID);
            }
            else
            {
                errorMsg = ValidateLicenseEx(activationKey, machineID);
            }

            bool isValid = false;
            // The status is read after ValidateLicenseEx, so it reflects the key just validated.
            // The checks below run in priority order: any of 8, 16, 32, 256 or 128 makes it
            // invalid. Otherwise 4 is valid unless 64 is also set, and 2 alone is valid. With none
            // of these set it stays false.
            int status = (int)GetStatus();
            if (HasAnyFlag(status, 8) || HasAnyFlag(status, 16) || HasAnyFlag(status, 32) || HasAnyFlag(status, 256) || HasAnyFlag(status, 128))
            {
                isValid = false;
            }
            else if (HasAnyFlag(status, 4))
            {
                isValid = !HasAnyFlag(status, 64);
            }
            else if (HasAnyFlag(status, 2))
            {
                isValid = true;
            }

            // Flag 512 overrides every earlier decision; for example a status carrying 2 and 512
            // is first judged valid, then forced to false here.
            if (HasAnyFlag(status, 512))
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Convenience overload that discards the per-level results, the error text and the overall
        /// result.
        /// </summary>
        public virtual void StoreKeys(string activationKey, string computerKey)
        {
            string errorMessage = string.Empty;
            bool userLevelResult;
            bool machineLevelResult;
            StoreKeysEx(activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool StoreKeysEx(string activationKey, string computerKey, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = false;
            machineLevelResult = false;
            errorMessage = string.Empty;
            // The defaults set just above are replaced by whatever StoreKeysEx2 assigns to its out
            // parameters.
            return StoreKeysEx2(activationKey, computerKey, string.Empty, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool StoreKeysEx2(string activationKey, string computerKey, string email, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool result = true;
            // Both keys are merged into one string from a resource format; the email part is
            // appended only when an email is supplied.
            string keys = string.Format(StringTable.GetResourceString(178706), activationKey, computerKey);
            if (!string.IsNullOrEmpty(email))
            {
                keys += string.Format(StringTable.GetResourceString(179229), email);
            }
            errorMessage = string.Empty;

            userLevelResult = false;
            machineLevelResult = false;
            // This check gates only the registry branch; if the registry is selected but not
            // accessible, no branch runs and the method returns true with both level results
            // false.
            bool registryAccessible = Holder146.CheckAccess(Holder145.GetCurrent());

            if (storeKeysTo == EStoreKeysTo.EIsolatedStorage)
            {
                // Keys are masked before logging, so at most their last four characters reach the
                // log.
                LogEvent(4, 60, StringTable.GetResourceString(179361), string.Format(StringTable.GetResourceString(172745), MaskKeyForLog(activationKey), MaskKeyForLog(computerKey)));
                // The isolated storage branch writes the formatted string as is, without the
                // encoding step the registry and file branches apply.
                result = IsStore.WriteData(guid, keys, storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry && registryAccessible)
            {
                LogEvent(4, 65, StringTable.GetResourceString(179361), string.Format(StringTable.GetResourceString(172402), MaskKeyForLog(activationKey), MaskKeyForLog(computerKey)));
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    // With the default algorithm, the combined string is encoded with the
                    // communication key before it is written to the registry.
                    keys = wsUtils.EncodeRequestData(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }
                result = RegistryLicenseStore.WriteLicenseKeys(guid, keys, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, out userLevelResult, out machineLevelResult, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folder = BuildCommonDataFolderPath();
                string file = BuildCommonDataFilePath();
                if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                {
                    keys = wsUtils.EncodeRequestData(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                }
                bool written = IsCommonStore.WriteData(folder, file, keys, out errorMessage);
                // The common data file has no user or machine level, so one write outcome fills
                // both results and the return value.
                userLevelResult = written;
                machineLevelResult = written;
                result = written;
            }
            return result;
        }

        /// <summary>
        /// For example "ABCD-1234-WXYZ" becomes "****WXYZ". A null key, or one of four characters
        /// or fewer, becomes "****" so a short key is never shown in full.
        /// </summary>
        private static string MaskKeyForLog(string key)
        {
            if (string.IsNullOrEmpty(key) || key.Length <= 4)
            {
                return "****";
            }
            return "****" + key.Substring(key.Length - 4);
        }

        /// <summary>
        /// Fire-and-forget removal: every error message is ignored. Each backend clears its main
        /// key entry plus a companion entry whose name is derived from guid or a resource string.
        /// </summary>
        public virtual void DeleteKeys()
        {
            string errorMessage;
            if (storeKeysTo == EStoreKeysTo.EIsolatedStorage)
            {
                IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                IsStore.ClearData(guid + StringTable.GetResourceString(172446), StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // When this check fails the method returns at once, so the extra isolated storage
                // entry and the license file further down are not cleared.
                if (!Holder168.IsWindowsAuthentication())
                {
                    return;
                }
                RegistryLicenseStore.DeleteStoreKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                RegistryLicenseStore.DeleteStoreKeys(guid + StringTable.GetResourceString(172446), overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folder = BuildCommonDataFolderPath();
                string file = BuildCommonDataFilePath();
                IsCommonStore.ClearData(folder, file, out errorMessage);
                file = BuildKeyFilePath(StringTable.GetResourceString(172425));
                IsCommonStore.ClearData(folder, file, out errorMessage);
            }

            // This entry lives in isolated storage whatever backend holds the keys, so it is
            // cleared in every case that reaches here.
            IsStore.ClearData(guid + StringTable.GetResourceString(172416), StoreKeysOptions, out errorMessage);
            // The activated license file is removed only when license files are downloaded; its
            // error is ignored.
            if (DownloadLicenseFile)
            {
                string deleteError;
                DeleteActivatedLicenseFile(out deleteError);
            }
        }

        /// <summary>
        /// Returns true only if every clear in the selected backend succeeds, because the second
        /// call is combined with &amp;=. An unknown backend, or a failed registry check, returns
        /// false. errorMessage holds the text from the last call made.
        /// </summary>
        public virtual bool DeleteKeys(out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;
            if (storeKeysTo == EStoreKeysTo.EIsolatedStorage)
            {
                result = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                result &= IsStore.ClearData(guid + StringTable.GetResourceString(172068), StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                if (!Holder168.IsWindowsAuthentication())
                {
                    return false;
                }
                result = RegistryLicenseStore.DeleteStoreKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                result &= RegistryLicenseStore.DeleteStoreKeys(guid + StringTable.GetResourceString(172068), overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folder = BuildCommonDataFolderPath();
                string file = BuildCommonDataFilePath();
                // Unlike the parameterless overload, the file backend here clears only the main
                // data file.
                result = IsCommonStore.ClearData(folder, file, out errorMessage);
            }

            string proxyError;
            // A separate out variable keeps this cleanup from overwriting errorMessage, and its
            // outcome does not affect the return value.
            IsStore.ClearData(guid + StringTable.GetResourceString(172055), StoreKeysOptions, out proxyError);
            return result;
        }

        /// <summary>
        /// Removes stored items selectively. When both key flags are set, the whole key entry is
        /// cleared. When only one is set, the surviving key is read and written back alone.
        /// Floating and proxy settings are handled by their own flags.
        /// </summary>
        public virtual bool DeleteKeysEx(bool deleteActivationKey, bool deleteComputerKey, bool deleteProxySettings, bool deleteFloatingSettings, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;
            bool userLevelResult, machineLevelResult;

            if (storeKeysTo == EStoreKeysTo.EIsolatedStorage)
            {
                if (deleteActivationKey && deleteComputerKey)
                {
                    result = IsStore.ClearData(guid, StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    // Both keys are read so that the one being kept can be rewritten on its own;
                    // if neither could be read, nothing is written and result stays false.
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    string keys = string.Empty;
                    ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey)
                        {
                            // Deleting the activation key keeps only the computer key, for example
                            // a stored computer key "C1" goes into this format alone.
                            keys = string.Format(StringTable.GetResourceString(173894), computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keys = string.Format(StringTable.GetResourceString(173875), activationKey);
                        }
                        // As in StoreKeysEx2, the isolated storage write is not encoded.
                        result = IsStore.WriteData(guid, keys, storeKeysOption, out userLevelResult, out machineLevelResult, out errorMessage);
                    }
                }

                // The &= means this clear cannot turn a false result into true. With no key flags
                // set, result starts false, so the method returns false even if the clear
                // succeeds.
                if (deleteFloatingSettings)
                {
                    result &= IsStore.ClearData(guid + StringTable.GetResourceString(174074), StoreKeysOptions, out errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.ERegistry)
            {
                // Returns false before any registry change, and also skips the proxy cleanup at
                // the end.
                if (!Holder168.IsWindowsAuthentication())
                {
                    return false;
                }

                if (deleteActivationKey && deleteComputerKey)
                {
                    result = RegistryLicenseStore.DeleteStoreKeys(guid, overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    string keys = string.Empty;
                    ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey)
                        {
                            keys = string.Format(StringTable.GetResourceString(173894), computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keys = string.Format(StringTable.GetResourceString(173875), activationKey);
                        }
                        // Encoding with the default algorithm mirrors how StoreKeysEx2 writes the
                        // registry entry, so the rewritten entry has the same form.
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                        {
                            LogEvent(4, 66, StringTable.GetResourceString(174646), string.Format(StringTable.GetResourceString(174164)));
                            keys = wsUtils.EncodeRequestData(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }
                        result = RegistryLicenseStore.WriteLicenseKeys(guid, keys, storeKeysOption, write32bitRegistryEntries, overrideKeyStoreRegistry, out userLevelResult, out machineLevelResult, out errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    result &= RegistryLicenseStore.DeleteStoreKeys(guid + StringTable.GetResourceString(174139), overrideKeyStoreRegistry, StoreKeysOptions, out errorMessage);
                }
            }
            else if (storeKeysTo == EStoreKeysTo.EFileCommonData)
            {
                string folder = BuildCommonDataFolderPath();
                string file = BuildCommonDataFilePath();

                if (deleteActivationKey && deleteComputerKey)
                {
                    result = IsCommonStore.ClearData(folder, file, out errorMessage);
                }
                else if (deleteActivationKey || deleteComputerKey)
                {
                    string activationKey = string.Empty;
                    string computerKey = string.Empty;
                    string keys = string.Empty;
                    ReadKeys(ref activationKey, ref computerKey);
                    if (!string.IsNullOrEmpty(activationKey) || !string.IsNullOrEmpty(computerKey))
                    {
                        if (deleteActivationKey)
                        {
                            keys = string.Format(StringTable.GetResourceString(173894), computerKey);
                        }
                        else if (deleteComputerKey)
                        {
                            keys = string.Format(StringTable.GetResourceString(173875), activationKey);
                        }
                        if (encryptionAlgorithm == QlmEncryptionAlgorigthm.Default)
                        {
                            LogEvent(4, 66, StringTable.GetResourceString(174646), string.Format(StringTable.GetResourceString(174164)));
                            keys = wsUtils.EncodeRequestData(keys, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        }
                        result = IsCommonStore.WriteData(folder, file, keys, out errorMessage);
                    }
                }

                if (deleteFloatingSettings)
                {
                    // Floating settings sit in a separate file in the same common data folder, so
                    // the path is rebuilt before clearing.
                    file = BuildKeyFilePath(StringTable.GetResourceString(174096));
                    result &= IsCommonStore.ClearData(folder, file, out errorMessage);
                }
            }

            // Proxy settings are always kept in isolated storage, so they are cleared there
            // whatever the backend, and the outcome is not part of the result.
            if (deleteProxySettings)
            {
                string proxyError;
                IsStore.ClearData(guid + StringTable.GetResourceString(174087), StoreKeysOptions, out proxyError);
            }
            return result;
        }

        /// <summary>
        /// Shorthand for ReadKeysEx that discards the error message and returns only its success
        /// flag.
        /// </summary>
        public virtual bool ReadKeys(ref string activationKey, ref string computerKey)
        {
            string errorMessage = string.Empty;
            return ReadKeysEx(ref activationKey, ref computerKey, ref errorMessage);
        }
    }
}
