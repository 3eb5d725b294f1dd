/*
 * Sends proxy, admin-key and web-service settings to the wrapped License object, and reads
 * dashboard and server information from it. Every member checks License for null first, and when
 * it is null the call does nothing or returns an empty or default result. ValidateQlmLicense
 * checks the key against this machine. If the key is reported invalid, it retries activation with
 * stored credentials, and on a match it copies licence files into a version-specific folder
 * through WriteLicenseFile.
 */
using System;
using QlmLicenseLib;


namespace QLM.Internal
{
    public partial class LicenseCheck
    {
        /// <summary>
        /// These setters have no getter. Each one forwards its value to the License object, and
        /// when License is null the value is dropped.
        /// </summary>
        public bool UseProxyHost {set {if (this.License != null) {ProxyUseSetter.Set(this.License, value);}}}
        public string ProxyHost {set {if (this.License != null) {ProxyHostSetter.Set(this.License, value);}}}
        public int ProxyPort {set {if (this.License != null) {ProxyPortSetter.Set(this.License, value);}}}
        public string AdminEncryptionKey { set { if ((this.License != null)) { AdminKeySetter.Set(this.License, value); } } }
        public string DefaultWebServiceUrl
        {
            // Returns an empty string rather than null when there is no License. Otherwise it
            // returns whatever LicenseIdReader gives, which is not necessarily the value passed to
            // the setter below.
            get { return ((this.License != null) ? LicenseIdReader.Read(this.License) : ""); }
            set { if ((this.License != null)) { WebServiceUrlSetter.Set(this.License, value);}}
        }
        public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
        {
            // Stays null when License is null, so callers must handle a null result.
            IDashboardLicenseInfo objResult = null;
            if ((this.License != null)) { objResult = DashboardInfoReader.Read(this.License, webServiceUrl, activationKey, computerKey, computerID); }
            return objResult;
        }
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate, out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys) 
        {
            // Every out parameter is given a default first, because C# needs them assigned on
            // every path. When License is null the method returns false with empty strings and
            // DateTime.MinValue dates.
            bool blnResult = false;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;
            if ((this.License != null)) { blnResult = ServerInfoReader.Read(this.License, webServiceUrl, ref qlmVersion, ref productVersion, ref productLastUpdate, ref affiliatesLastUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion, ref portalLicenseKeys); }
            return blnResult;
        }

        public bool ValidateQlmLicense(ref bool needsActivation, ref string strMsg)
        {
            bool blnIdentical;
            bool blnSavedFlag;
            string strPrimaryKey;
            string strSecondaryKey;
            QlmEncryptionAlgorigthm objAlgorithm;
            string strActivationKey;
            string strComputerKey;
            string strActivationMsg = default;
            string strCommonData;
            string strSourceFolder;
            string strDestFolder;

            needsActivation = false;
            strMsg = string.Empty;
            // The key is checked against MachineIdProvider's ID with UserDefined binding.
            // needsActivation and strMsg come back from this call even when no recovery is tried.
            blnIdentical = LicenseInitializer.Initialize(this, MachineIdProvider.Get(), ELicenseBinding.UserDefined, ref needsActivation, ref strMsg);
            if (!blnIdentical)
            {
                // Recovery is tried only when the status is exactly EKeyInvalid. Any other failure
                // returns false at once.
                if (LicenseStatusReader.Read(this.License) == ELicenseStatus.EKeyInvalid)
                {
                    // Save the current settings before clearing them
                    blnSavedFlag = LicenseValidator.Read(this.License);
                    strPrimaryKey = PrimaryKeyReader.Read(this.License);
                    strSecondaryKey = SecondaryKeyReader.Read(this.License);
                    objAlgorithm = EncryptionAlgorithmReader.Read(this.License);

                    // Activation runs with the flag, both keys and the algorithm cleared. Both
                    // branches below put back the values saved above.
                    LicenseFlagSetter.Set(this.License, false);
                    PrimaryKeyWriter.Set(this.License, string.Empty);
                    SecondaryKeyWriter.Set(this.License, string.Empty);
                    EncryptionAlgorithmSetter.Set(this.License, QlmEncryptionAlgorigthm.None);

                    strActivationKey = string.Empty;
                    strComputerKey = string.Empty;
                    // The stored activation and computer keys are fetched into strings preset to
                    // empty. If nothing is found, the else branch only restores the settings.
                    CredentialsTryGetter.Get(this.License, ref strActivationKey, ref strComputerKey);

                    if (!SingletonHolder131.IsEmpty(strActivationKey))
                    {
                        ActivationKeyAssigner.Set(this, strActivationKey);
                        // The licence key is erased only when activation succeeds. The saved
                        // settings are restored whatever the outcome.
                        if (LicenseActivator.Activate(this, ComputerIdProvider4.Get(), false, ref strActivationMsg)) { LicenseKeyEraser.Erase(this.License); }

                        // Restore the saved settings
                        LicenseFlagSetter.Set(this.License, blnSavedFlag);
                        PrimaryKeyWriter.Set(this.License, strPrimaryKey);
                        SecondaryKeyWriter.Set(this.License, strSecondaryKey);
                        EncryptionAlgorithmSetter.Set(this.License, objAlgorithm);

                        // This result replaces blnIdentical. After a successful recovery the
                        // method can return true even though the first check failed.
                        blnIdentical = ComputerKeyChecker.Check(this, MachineIdProvider.Get(), ref strMsg);
                        if (blnIdentical)
                        {
                            // Both folders sit under the common application data folder. The
                            // source is the licence's folder name, and the destination is the
                            // version folder plus a subfolder.
                            strCommonData = SpecialFolderPaths.Get(Environment.SpecialFolder.CommonApplicationData);
                            strSourceFolder = PathCombiner.Combine(strCommonData, LicenseFolderReader.Read(this.License));
                            strDestFolder = PathCombiner.Combine(strCommonData, LicenseVersions.Get(this.License));
                            strDestFolder = PathCombiner.Combine(strDestFolder, SubfolderNameProvider.Get());

                            // Each destination file name is the licence version joined with a
                            // suffix. Only the first two of the six files are encrypted after
                            // copying.
                            this.WriteLicenseFile(strSourceFolder, strDestFolder, ResourceStrings.Get(62016), StringConcatenator.Concat(LicenseVersions.Get(this.License), ResourceStrings.Get(62056)), true);
                            this.WriteLicenseFile(strSourceFolder, strDestFolder, ResourceStrings.Get(61958), StringConcatenator.Concat(LicenseVersions.Get(this.License), ResourceStrings.Get(61986)), true);
                            this.WriteLicenseFile(strSourceFolder, strDestFolder, ResourceStrings.Get(62106), StringConcatenator.Concat(LicenseVersions.Get(this.License), ResourceStrings.Get(62140)), false);
                            this.WriteLicenseFile(strSourceFolder, strDestFolder, ResourceStrings.Get(62063), StringConcatenator.Concat(LicenseVersions.Get(this.License), ResourceStrings.Get(61954)), false);
                            this.WriteLicenseFile(strSourceFolder, strDestFolder, ResourceStrings.Get(61990), StringConcatenator.Concat(LicenseVersions.Get(this.License), ResourceStrings.Get(52677)), false);
                            this.WriteLicenseFile(strSourceFolder, strDestFolder, ResourceStrings.Get(52313), StringConcatenator.Concat(LicenseVersions.Get(this.License), ResourceStrings.Get(52236)), false);
                        }
                    }
                    else
                    {
                        // Restore the saved settings
                        LicenseFlagSetter.Set(this.License, blnSavedFlag);
                        PrimaryKeyWriter.Set(this.License, strPrimaryKey);
                        SecondaryKeyWriter.Set(this.License, strSecondaryKey);
                        EncryptionAlgorithmSetter.Set(this.License, objAlgorithm);
                    }
                }
            }
            // Returns the first check's result unless recovery ran its second check, in which case
            // that check's result is returned.
            return (blnIdentical);
        }

        /// <summary>
        /// Copies one file from strSrcFolder to strDestFolder under a new name, and can re-encrypt
        /// the copy in place. A missing source file is skipped.
        /// </summary>
        private void WriteLicenseFile(string strSrcFolder, string strDestFolder, string strSrcName, string strDestName, bool blnEncrypt)
        {
            string strContent, strEncrypted;
            string strDestFile = PathCombiner.Combine(strDestFolder, strDestName);
            string strSrcFile = PathCombiner.Combine(strSrcFolder, strSrcName);
            try
            {
                if (FileHelper.Exists(strSrcFile))
                {
                    // The copy happens before encryption, so the encrypted text overwrites the
                    // copied plaintext in the destination file.
                    SingletonHolder197.Copy(strSrcFile, strDestFile);
                    if (blnEncrypt)
                    {
                        strContent = SingletonHolder268.Read(strDestFile);
                        // The product from LicenseProducts is passed both directly and to pick the
                        // encryption key. The extra key comes from KeyProvider.
                        strEncrypted = PayloadEncryptor.Encrypt(LicenseProducts.Get(this.License), strContent, EncryptionKeyProvider.Get(LicenseProducts.Get(this.License)), KeyProvider.Get());
                        SingletonHolder314.Write(strDestFile, strEncrypted);
                    }
                }
            }
            catch (Exception){}
        }


    }


    

}
