/*
 * Forwards proxy, encryption-key and web service settings and server queries to the License
 * object, and adds a validation path that tries to recover from an invalid stored key. While
 * License is null, the setters drop their values and the queries return empty, null or false
 * defaults. ValidateQlmLicense first calls InitQlm; only a failure with status EKeyInvalid leads
 * to recovery. Recovery clears four License settings, loads the stored key pair, releases the
 * activation, restores the settings and reactivates, and after a successful reactivation copies up
 * to six files into a new data folder through EnsureLicenseFile.
 */
using System;
using System.Security;
using System.Text;
using System.IO;

using QlmLicenseLib;

namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// Set to true if an HTTP proxy is used
        /// </summary>
        public bool UseProxyHost
        {
            set 
            { 
                // The value is not kept on this object, so setting it before License exists has no
                // lasting effect.
                if (License != null) 
                    License.UseProxyHost = value; 
            }
        }

        /// <summary>
        /// The HTTP proxy host name, a string.
        /// </summary>
        public string ProxyHost
        {
            set 
            { 
                if (License != null) 
                    License.ProxyHost = value; 
            }
        }

        /// <summary>
        /// Port for ProxyHost; like the other setters it is forwarded to License and dropped while
        /// License is null.
        /// </summary>
        public int ProxyPort
        {
            set 
            { 
                if (License != null) 
                    License.ProxyPort = value; 
            }
        }

        /// <summary>
        /// Encryption key used between the QLM Server and this program.
        /// </summary>
        public string AdminEncryptionKey
        {
            set 
            { 
                if (License != null) 
                    License.AdminEncryptionKey = value; 
            }
        }

        /// <summary>
        /// This string contains the default QLM Webservice Url. 
        /// </summary>
        public string DefaultWebServiceUrl
        {
            // Gives string.Empty rather than null when License is null, so callers can test for
            // emptiness without a null check.
            get { if (License != null) return License.DefaultWebServiceUrl; else return string.Empty; }
            set 
            { 
                if (License != null) 
                    License.DefaultWebServiceUrl = value; 
            }
        }

        /// <summary>
        /// Retrieves infos over the product, license key status and other QLM server configuration. 
        /// </summary>
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            // Stays null when License is null, so callers must check the result before using it.
            IDashboardLicenseInfo dashBoardInfo = null;
            if (License != null)
                dashBoardInfo = License.GetDashboardLicenseInfo(webServiceUrl, activationKey,
                    computerKey, computerID);
            return dashBoardInfo;
        }

        /// <summary>
        /// Verifies that the QLM Server is accessible and retrieves infos, especially about affiliate license keys.
        /// </summary>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion,
            out DateTime productLastUpdate, out DateTime affiliatesLastUpdate,
            out string serverLicenseKey, out string portalLicenseKey,
            out string webServiceVersion, out string portalLicenseKeys)
        {
            // C# requires every out parameter to be set before return, so all get defaults first;
            // with no License the caller sees empty strings, DateTime.MinValue dates and false.
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            portalLicenseKeys = string.Empty;
            webServiceVersion = string.Empty;
            bool bRetVal = false;
            if (License != null)
                bRetVal = License.GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion,
                    out productLastUpdate, out affiliatesLastUpdate,
                    out serverLicenseKey, out portalLicenseKey,
                    out webServiceVersion, out portalLicenseKeys);
            return bRetVal;
        }

        /// <summary>
        /// Validate the QLM license from the stored keys
        /// </summary>
        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            bool bRetVal = false;

            // Both ref values are reset so the caller never sees values left from an earlier call.
            needsActivation = false;
            strMsg = string.Empty;

            // A true result means the stored license is valid, and the recovery below is skipped.
            bRetVal = InitQlm(LicenseTimestampProvider.aaup(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);
            if (!bRetVal)
            {
                // Only an invalid key starts recovery; any other failure returns false with the
                // message InitQlm set.
                if (License.ValidationStatus == ELicenseStatus.EKeyInvalid)
                {
                    // The four settings are saved so both branches below can restore them;
                    // meanwhile the key loading and release run with no encryption key, algorithm
                    // None and no backup URL.
                    bool useBackupWebServiceUrl = License.UseBackupWebServiceUrl;
                    string strCryptKey = License.EncryptionKey;
                    string strBackupWebServiceUrl = License.BackupWebServiceUrl;
                    QlmEncryptionAlgorigthm theEncrAlgorithm = License.EncryptionAlgorithm;

                    License.UseBackupWebServiceUrl = false;
                    License.EncryptionKey = string.Empty;
                    License.BackupWebServiceUrl = string.Empty;
                    License.EncryptionAlgorithm = QlmEncryptionAlgorigthm.None;

                    string strActivationKey = string.Empty;
                    string computerKey = string.Empty;
                    // Fills the two strings by ref from License; an empty activation key
                    // afterwards sends control to the else branch.
                    KeyPairLoader.aaxf(License, ref strActivationKey, ref computerKey);

                    if (!StringEmptinessChecker.wie(strActivationKey))
                    {
                        // The web service URL is set from the loaded activation key before the
                        // release call uses it.
                        SetWebServiceUrl(strActivationKey);

                        string strResponse = null;
                        // Only a successful release clears the stored keys; a failed release does
                        // not stop the reactivation below, and strResponse is not read here.
                        bool released = LicenseDeactivator.aayj(this, MachineIdProvider2.vry(), false, ref strResponse);
                        if (released)
                            KeyStoreCleaner.abat(License);

                        // The settings are restored before reactivation so ActivateQlmBasicLicense
                        // runs with the caller's original configuration.
                        License.UseBackupWebServiceUrl = useBackupWebServiceUrl;
                        License.EncryptionKey = strCryptKey;
                        License.BackupWebServiceUrl = strBackupWebServiceUrl;
                        License.EncryptionAlgorithm = theEncrAlgorithm;

                        // From here bRetVal reflects the reactivation, not InitQlm.
                        bRetVal = ActivateQlmBasicLicense(LicenseTimestampProvider.aaup(), ref strMsg);

                        if (bRetVal)
                        {
                            // Source is common application data plus License.DataFolderName;
                            // target is common application data plus the ServiceUrlResolver.abaz
                            // segment plus the MemoryInfoProvider.xif segment.
                            string strCommonDataPath = SpecialFolderResolver.wfg(Environment.SpecialFolder.CommonApplicationData);
                            string strSourceFolder = PathCombiner.vim(strCommonDataPath, License.DataFolderName);
                            string strTargetFolder = PathCombiner.vim(strCommonDataPath, ServiceUrlResolver.abaz(License));
                            strTargetFolder = PathCombiner.vim(strTargetFolder, MemoryInfoProvider.xif());

                            // Six files are handled: the first two are encrypted after copying and
                            // the other four are copied as they are; each target name is the
                            // ServiceUrlResolver.abaz value joined with a table string.
                            EnsureLicenseFile(strSourceFolder, strTargetFolder, StringTable.uza(56239),
                                StringConcatenator.vms(ServiceUrlResolver.abaz(License), StringTable.uza(56193)), true);
                            EnsureLicenseFile(strSourceFolder, strTargetFolder, StringTable.uza(55476),
                                StringConcatenator.vms(ServiceUrlResolver.abaz(License), StringTable.uza(55448)), true);
                            EnsureLicenseFile(strSourceFolder, strTargetFolder, StringTable.uza(56202),
                                StringConcatenator.vms(ServiceUrlResolver.abaz(License), StringTable.uza(55900)), false);
                            EnsureLicenseFile(strSourceFolder, strTargetFolder, StringTable.uza(56035),
                                StringConcatenator.vms(ServiceUrlResolver.abaz(License), StringTable.uza(55960)), false);
                            EnsureLicenseFile(strSourceFolder, strTargetFolder, StringTable.uza(55514),
                                StringConcatenator.vms(ServiceUrlResolver.abaz(License), StringTable.uza(55472)), false);
                            EnsureLicenseFile(strSourceFolder, strTargetFolder, StringTable.uza(55872),
                                StringConcatenator.vms(ServiceUrlResolver.abaz(License), StringTable.uza(55842)), false);
                        }
                    }
                    else
                    {
                        // The same restore as in the other branch, so the four settings are never
                        // left cleared when no activation key was loaded.
                        License.UseBackupWebServiceUrl = useBackupWebServiceUrl;
                        License.EncryptionKey = strCryptKey;
                        License.BackupWebServiceUrl = strBackupWebServiceUrl;
                        License.EncryptionAlgorithm = theEncrAlgorithm;
                    }
                }
            }

            return bRetVal;
        }

        // Copies a license file to the target folder and optionally encrypts its content
        private void EnsureLicenseFile(string sourceFolder, string targetFolder, string sourceFileName,
            string targetFileName, bool encrypt)
        {
            string strTargetFile = PathCombiner.vim(targetFolder, targetFileName);
            string strSourceFile = PathCombiner.vim(sourceFolder, sourceFileName);
            try
            {
                // A missing source file is skipped without error.
                if (FileExistenceChecker.voq(strSourceFile))
                {
                    // File.Copy without overwrite throws if the target already exists or its
                    // folder is absent; the empty catch swallows this, so an existing target is
                    // left untouched and is not encrypted again.
                    File.Copy(strSourceFile, strTargetFile);
                    if (encrypt)
                    {
                        // Encrypts in place: the copied text is read, encrypted with
                        // License.Crypto and the key taken from it, and written back over the
                        // plain copy.
                        string strContent = FileTextReader.ycc(strTargetFile);
                        string strEncrypted = PayloadEncryptor.abbh(License.Crypto, strContent,
                            EncryptionKeyProvider.abbf(License.Crypto), EncodingProvider.xjz());
                        File.WriteAllText(strTargetFile, strEncrypted);
                    }
                }
            }
            catch
            {
            }
        }
    }
}
