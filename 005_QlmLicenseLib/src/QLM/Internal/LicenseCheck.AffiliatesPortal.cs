/*
 * Reads the affiliates portal licence and portal settings on behalf of the licence checker.
 * ValidateAffiliatesPortalLicense builds a separate QlmLicense that reuses the main licence's
 * server and proxy settings, loads the given key, and decides the outcome only from bits of the
 * product code. The private helpers read the ETempPath, PortalDomain and ETempFolder values from
 * SOFTWARE\QLM\CommonData, trying HKEY_CURRENT_USER first and then HKEY_LOCAL_MACHINE.
 * GetETempPath and GetDomainLocation also overwrite the shared CustomerEmail property as a side
 * effect. GetETempFolder caches its answer in the static blankSuffix field.
 */
using QLMAspLicensing;
using QlmExceptionManagerDLL;
using QlmLicenseLib;
using QlmCommonLib;
using System;
using System.IO;
using Microsoft.Win32;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        #region Validate Affiliates Portal Details
        /// <summary>
        /// Returns true only when the product code read back from the key passes the bit tests
        /// below. Any exception is swallowed and yields false.
        /// </summary>
        public bool ValidateAffiliatesPortalLicense(string portalLicenseKey, out string errorMsg)
        {
            bool result = false;
            errorMsg = string.Empty;

            try
            {
                // A fresh licence object is used so the main License instance keeps its own
                // product definition and storage settings.
                QlmLicense portalLicense = new QlmLicense(false);

                // This copy runs before the portal-specific setup, so the portal licence talks to
                // the same web service through the same proxy as the main licence.
                CopyLicenseSettings(portalLicense);

                portalLicense.SetLicenseEngineLibrary(ELicenseEngineLibrary.DotNet);
                portalLicense.SetActivationKey(PortalAccessKey);
                portalLicense.DefineProduct(10, EConstantLocalMachine.AffiliatesPortal_RegKey, QLM_TORBEREL_MAJOR_VERSION, 0, "", EConstantLocalMachine.AffiliatesPortal_GUIDString);
                portalLicense.SetCommonDataRegSubFolder(EConstantLocalMachine.AffiliatesPortal_RegPath);
                portalLicense.SetExcludeProcessInLicenseRequest(false);
                portalLicense.SetStoreKeysTo_RegistryParam(EStoreKeysTo.EFileCommonData);
                portalLicense.SetCommunicationEncryptionKey(EncryptionKey);
                portalLicense.SetCommonDataRegMainFolder(EConstantLocalMachine.AffiliatesPortal_ActivationKey);
                portalLicense.SetRunningAsServiceOrWebApp(true);
                portalLicense.SetSecurityEncryptionAlgorithm(QlmEncryptionAlgorigthm.None);
                portalLicense.SetExcludeUserNameInLicenseRequest(false);
                portalLicense.SetCommonDataRegKeyName(CommonDataRegKeyName);

                // Whatever SetLicenseKey returns is passed back through errorMsg. The boolean
                // result ignores that text and depends only on the product code.
                errorMsg = portalLicense.SetLicenseKey(portalLicenseKey, MachineIdProvider.GetMachineId(), true, true);

                // Check License Values

                int productCode = (int)portalLicense.LicenseValidation_GetProductCode();

                // Any one of these bits rejects the key, whatever else is set. Because
                // CheckBitFlag treats a code of 0 as matching every flag, a product code of 0 also
                // lands here and gives false.
                bool notAllowed = CheckBitFlag(productCode, 8) ||
                    CheckBitFlag(productCode, 16) ||
                    CheckBitFlag(productCode, 32) ||
                    CheckBitFlag(productCode, 256) ||
                    CheckBitFlag(productCode, 128);

                if (notAllowed)
                {
                    result = false;
                }
                else if (CheckBitFlag(productCode, 4))
                {
                    // Bit 4 is accepted unless bit 64 is also set. For example, code 4 gives true,
                    // and code 68 (4|64) gives false.
                    result = !CheckBitFlag(productCode, 64);
                }
                else if (CheckBitFlag(productCode, 512))
                {
                    // Bit 512 is checked only after bit 4, so it applies to codes without bit 4.
                    // For example, code 514 (512|2) gives true here.
                    result = true;
                }
                else if (CheckBitFlag(productCode, 2))
                {
                    // If none of the tested accept bits is set, for example code 1, result stays
                    // at its initial false.
                    result = true;
                }
            }
            catch
            {
            }

            // Reached with false when the licence calls throw, because the empty catch leaves
            // result unchanged.
            return result;
        }

        /// <summary>
        /// Copies only the web service URL and the proxy settings. Product, key storage and
        /// encryption settings are set separately by the caller.
        /// </summary>
        private void CopyLicenseSettings(QlmLicense target)
        {
            target.DefaultWebServiceUrl = License.DefaultWebServiceUrl;
            target.ProxyServer = License.ProxyServer;
            target.ProxyPort = License.ProxyPort;
            target.ProxyUser = License.ProxyUser;
            target.ProxyPassword = License.ProxyPassword;
            target.ProxyDomain = License.ProxyDomain;
            target.UseProxy = License.UseProxy;
        }

        /// <summary>
        /// Returns an empty string, without touching the registry, when the current user is not an
        /// administrator. Otherwise emessage gathers messages from both hives, so it can hold text
        /// even when a path is returned.
        /// </summary>
        private string GetETempPath(out string emessage)
        {
            string sPath = string.Empty;
            emessage = string.Empty;

            string sFindKey = @"SOFTWARE";
            string sSubKey = @"QLM\CommonData";

            bool ok = false;

            if (!UserSet_IsCurrentUserInAdminstratorGroup())
            {
                return string.Empty;
            }

            try
            {
                RegistryKey key = Registry.CurrentUser;
                key = key.OpenSubKey(sFindKey);

                if (null != key)
                {
                    key = key.OpenSubKey(sSubKey);

                    if (null != key)
                    {
                        object obj = key.GetValue("ETempPath");

                        if (null != obj)
                        {
                            sPath = obj.ToString();

                            // Only a non-empty HKEY_CURRENT_USER value counts as found. An empty
                            // string still leads to the HKEY_LOCAL_MACHINE lookup.
                            ok = !string.IsNullOrEmpty(sPath);
                        }
                        else
                        {
                            emessage = emessage + "Path Not Found";
                        }

                        // The ActivationKey value is read whether or not ETempPath was present,
                        // and it overwrites CustomerEmail.
                        obj = key.GetValue("ActivationKey");

                        if (null != obj)
                        {
                            CustomerEmail = obj.ToString();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                emessage = emessage + "Registry Read Error At HKEY_CURRENT_USER: " + ExceptionMessage.ExtractMessage(er);
            }

            // The local-machine hive is read only when the current-user hive gave no usable path.
            // In that case, an ActivationKey there replaces the CustomerEmail just read.
            if (!ok)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine;
                    key = key.OpenSubKey(sFindKey);

                    if (key != null)
                    {
                        key = key.OpenSubKey(sSubKey);

                        if (null != key)
                        {
                            object obj = key.GetValue("ETempPath");

                            if (null != obj)
                            {
                                // Unlike the current-user branch, this value is returned as read,
                                // even if it is empty.
                                sPath = obj.ToString();
                            }
                            else
                            {
                                emessage = emessage + "Path Not Found";
                            }

                            obj = key.GetValue("ActivationKey");

                            if (null != obj)
                            {
                                CustomerEmail = obj.ToString();
                            }

                        }
                    }
                }
                catch (Exception er)
                {
                    emessage = emessage + "Registry Read Error At HKEY_LOCAL_MACHINE: " + ExceptionMessage.ExtractMessage(er);
                }
            }

            return sPath;
        }

        /// <summary>
        /// Works like GetETempPath but reads PortalDomain. If both hives give nothing, it falls
        /// back to the configuration.
        /// </summary>
        private string GetDomainLocation(out string emessage)
        {
            string sDomains = string.Empty;
            emessage = string.Empty;

            string sFindKey = @"SOFTWARE";
            string sSubKey = @"QLM\CommonData";

            bool ok = false;

            if (!UserSet_IsCurrentUserInAdminstratorGroup())
            {
                return string.Empty;
            }

            try
            {
                RegistryKey key = Registry.CurrentUser;
                key = key.OpenSubKey(sFindKey);

                if (null != key)
                {
                    key = key.OpenSubKey(sSubKey);

                    if (null != key)
                    {
                        object obj = key.GetValue("PortalDomain");

                        if (null != obj)
                        {
                            sDomains = obj.ToString();

                            ok = !string.IsNullOrEmpty(sDomains);
                        }
                        else
                        {
                            emessage = emessage + "Path Not Found";
                        }

                        obj = key.GetValue("ActivationKey");

                        if (null != obj)
                        {
                            CustomerEmail = obj.ToString();
                        }

                        // Read after ActivationKey, so PortalActivationKey wins when both exist.
                        // Only the current-user branch reads it.
                        obj = key.GetValue("PortalActivationKey");

                        if (null != obj)
                        {
                            CustomerEmail = obj.ToString();
                        }
                    }
                }
            }
            catch (Exception er)
            {
                emessage = emessage + "Registry Read Error At HKEY_CURRENT_USER: " + ExceptionMessage.ExtractMessage(er);
            }

            if (!ok)
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine;
                    key = key.OpenSubKey(sFindKey);

                    if (key != null)
                    {
                        key = key.OpenSubKey(sSubKey);

                        if (null != key)
                        {
                            object obj = key.GetValue("PortalDomain");

                            if (null != obj)
                            {
                                sDomains = obj.ToString();
                            }
                            else
                            {
                                emessage = emessage + "Path Not Found";
                            }

                            obj = key.GetValue("ActivationKey");

                            if (null != obj)
                            {
                                CustomerEmail = obj.ToString();
                            }

                        }
                    }
                }
                catch (Exception er)
                {
                    emessage = emessage + "Registry Read Error At HKEY_LOCAL_MACHINE: " + ExceptionMessage.ExtractMessage(er);
                }
            }

            // Also covers the non-registry case where the local-machine value was empty. Any
            // message from the configuration read is discarded and not added to emessage.
            if (string.IsNullOrEmpty(sDomains))
            {
                string configMessage = string.Empty;
                sDomains = ReadPortalDomainFromConfig(ref configMessage);
            }

            return sDomains;
        }

        /// <summary>
        /// Returns the cached blankSuffix once set, so later calls ignore both the registry and
        /// their own defaultFolder argument.
        /// </summary>
        private static string GetETempFolder(string defaultFolder, out string emessage)
        {
            emessage = string.Empty;

            if (!string.IsNullOrEmpty(blankSuffix))
            {
                return blankSuffix;
            }

            string sFolder = string.Empty;
            string sKey = @"SOFTWARE\QLM\CommonData";

            // A non-administrator gets defaultFolder and nothing is cached, so a later call by an
            // administrator still reads the registry.
            if (!UserSet_IsCurrentUserInAdminstratorGroup())
            {
                return defaultFolder;
            }

            try
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(sKey);

                if (null != key)
                {
                    object obj = key.GetValue("ETempFolder");

                    if (null != obj)
                    {
                        sFolder = obj.ToString();
                    }
                }
            }
            catch (Exception er)
            {
                emessage = emessage + "Registry Read Error: " + ExceptionMessage.ExtractMessage(er);
            }

            if (string.IsNullOrEmpty(sFolder))
            {
                try
                {
                    RegistryKey key = Registry.LocalMachine.OpenSubKey(sKey);

                    if (null != key)
                    {
                        object obj = key.GetValue("ETempFolder");

                        if (null != obj)
                        {
                            sFolder = obj.ToString();
                        }
                    }
                }
                catch (Exception er)
                {
                    emessage = emessage + "Registry Read Error: " + ExceptionMessage.ExtractMessage(er);
                }
            }

            // The first administrator call fixes the cached value. That is the registry folder
            // from the current-user hive, then the local-machine hive, or else defaultFolder.
            if (string.IsNullOrEmpty(sFolder))
            {
                blankSuffix = defaultFolder;
            }
            else
            {
                blankSuffix = sFolder;
            }

            return blankSuffix;
        }

        private bool CheckValidOrigin(string host, string authority)
        {
            try
            {
                host = host.Replace("www.", "");

                if (!string.IsNullOrEmpty(authority))
                {
                    authority = authority.Replace("www.", "");
                }

                // Host and authority are each compared against every entry, and the first match
                // returns. Empty values are skipped rather than matched.
                foreach (string s in MessageTexts)
                {
                    if (!string.IsNullOrEmpty(host))
                    {
                        if (string.Compare(s, host, true) == 0)
                        {
                            return true;
                        }
                    }
                    if (!string.IsNullOrEmpty(authority))
                    {
                        if (string.Compare(s, authority, true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Returns true when the bits of either argument are all contained in the other.
        /// </summary>
        private bool CheckBitFlag(int aCode, int cCode)
        {
            // For a single-bit cCode, this is true when that bit is set in aCode, or when aCode is
            // 0. For example, (6, 4) gives 6 & 4 = 4, so true. (6, 8) gives 0, which equals
            // neither 6 nor 8, so false. (0, 8) gives 0 == aCode, so true.
            bool bitValue = (((aCode & cCode) == aCode) || ((aCode & cCode) == cCode)) ? true : false;
            return bitValue;
        }
        #endregion
    }

}
