/*
 * Validates license keys against a computer identifier and exposes the decoded license details.
 * ValidateLicenseEx4 resolves an identifier through GetComputerIDEx1 and validates with
 * ValidateLicenseEx3. It reads the status flags with GetStatus and can retry, first once per
 * network adapter MAC address and then once per previously supported encryption key.
 * GetComputerIDEx1 picks a hardware, directory or user-defined identifier from the binding, and
 * consults GetBindingFromFeature when the binding is PerFeature. Most properties pass straight
 * through to netLicenseMgr for license data, or to wsUtils for proxy, redirect and
 * communication-key settings.
 */
using System;
using Microsoft.Win32;
using System.IO;
using MelleVio;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Security.Principal;
using System.Management;
using System.Security.AccessControl;
using System.Linq;
using System.Net.Mail;
using MimeKit;
using QlmLicenseLib.Properties;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json;
using System.Net.Sockets;
using System.Collections.Concurrent;

namespace QlmLicenseLib
{
    /// <summary>
    /// Interface to Qlm License validation methods
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Validates a license and binds it to a computerID.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="computerID"></param>
        /// <param name="licenseBinding"></param>
        /// <param name="skipWrites"></param>
        /// <param name="skipExpiryValidation"></param>
        /// <param name="usePreviousEncryptionKeys"></param>
        /// <returns> Returns an Xml document containing the license details.</returns>
        [SecuritySafeCritical]
        public string ValidateLicenseEx4(string licenseKey, string computerID, ELicenseBinding licenseBinding, Boolean skipWrites, Boolean skipExpiryValidation, Boolean usePreviousEncryptionKeys)
        {
            // A blank computer ID is replaced by one derived from the binding; for PerFeature the
            // license key decides which binding applies.
            if (string.IsNullOrWhiteSpace(computerID))
            {
                computerID = GetComputerIDEx1(licenseBinding, licenseKey);
            }
            string lic = ValidateLicenseEx3(licenseKey, computerID, skipWrites, skipExpiryValidation);

            // The status is kept as an int so each later check can test individual flag values
            // such as 8 and 256.
            int validateResult = (int)GetStatus();
            try
            {
                // With MAC address binding, a machine may have several adapters, so a first result
                // carrying flag 256 or 8 leads to a retry against each adapter's address in turn.
                if (licenseBinding == ELicenseBinding.MacAddress)
                {
                    if (HasRestrictedFlags(validateResult))
                    {
                        string macAddresses = qlmHardware.GetMacAddresses(true);
                        char[] separatorN = { ';' };
                        // The list from GetMacAddresses is semicolon-separated, and empty entries
                        // are dropped, so "A;B;" yields two addresses.
                        string[] arrMACAddress = macAddresses.Split(separatorN, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < arrMACAddress.Length; i++)
                        {
                            string adapterMacAddress = arrMACAddress[i];
                            lic = ValidateLicenseEx3(licenseKey, adapterMacAddress, skipWrites, skipExpiryValidation);
                            validateResult = (int)GetStatus();
                            // The loop stops at the first adapter whose result clears both flags,
                            // leaving lic and validateResult from that attempt; if none clears
                            // them, the last adapter's result remains.
                            if (!HasRestrictedFlags(validateResult))
                            {
                                // The matching adapter's address replaces computerID only when
                                // ValidateActivationID rejects the current activation ID, and the
                                // previous-key retries below then use that address.
                                if (!ValidateActivationID(GetActivationID()))
                                {
                                    computerID = adapterMacAddress;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure becomes an Xml error message, while validateResult keeps the last
                // status read before the throw, so the key retry below still acts on it.
                lic = ex.ToXmlMessage();
            }

            if (usePreviousEncryptionKeys)
            {
                // Older encryption keys are only tried when the current result carries flag 8.
                if (IsValidationResultOK(validateResult, 8))
                {
                    if (!string.IsNullOrWhiteSpace(PreviouslySupportedKeys))
                    {
                        // PreviouslySupportedKeys is a semicolon-separated list, tried in order.
                        string[] keys = PreviouslySupportedKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // The current key is saved so the finally block can restore it however the
                        // loop ends.
                        string currentEncryptionKey = EncryptionKey;
                        try
                        {
                            foreach (string key in keys)
                            {
                                EncryptionKey = key;
                                lic = ValidateLicenseEx3(licenseKey, computerID, skipWrites, skipExpiryValidation);
                                validateResult = (int)GetStatus();
                                // A key is accepted only when its result carries none of the flags
                                // 8, 16, 256 and 128; if no key is accepted, the output and status
                                // of the last key tried are returned.
                                if (!IsValidationResultOK(validateResult, 8))
                                    if (!IsValidationResultOK(validateResult, 16))
                                        if (!IsValidationResultOK(validateResult, 256))
                                            if (!IsValidationResultOK(validateResult, 128))
                                            {
                                                // Records 32 as the validation result in place of
                                                // the status just read, then stops trying further
                                                // keys.
                                                netLicenseMgr.SetValidationResults(32);
                                                break;
                                            }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            // Restoring the key here keeps later validations on the current key,
                            // even when an exception in the loop was swallowed above.
                            EncryptionKey = currentEncryptionKey;
                        }
                    }
                }
            }

            return lic;
        }
        /// <summary>
        /// True when the result carries flag 256 or flag 8 as tested by IsValidationResultOK, so a
        /// result of 264 (256 + 8) counts and a result of 16 does not.
        /// </summary>
        bool HasRestrictedFlags(int result)
        {
            return IsValidationResultOK(result, 256) ||
                    IsValidationResultOK(result, 8);
        }
        /// <summary>
        /// Returns the license binding from a license containing a license binding per feature
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public ELicenseBinding GetBindingFromFeature(string licenseKey)
        {
            ELicenseBinding binding = ELicenseBinding.None; //default binding
            // ComputerName is used when the key or the per-feature string is blank, or when no
            // listed feature is enabled and no -1 entry set another default.
            ELicenseBinding defaultBinding = ELicenseBinding.ComputerName; //assume this in case parsing of the liceseBindingPerFeature string fails.

            if (!string.IsNullOrWhiteSpace(licenseKey))
            {
                if (!string.IsNullOrWhiteSpace(licenseBindingPerFeature))
                {
                    // A separate instance validates the key, with writes and expiry checks skipped
                    // and no computer ID, so the feature lookup does not disturb this instance's
                    // validation state.
                    QlmLicense l = new QlmLicense();

                    l.ValidateLicenseEx3(licenseKey, string.Empty, true, true);
                    char[] separatorN = { ';' };

                    // licenseBindingPerFeature is a semicolon list of "a:b:BindingName" entries;
                    // the first number is passed as the feature set and the second as the feature
                    // ID, for example "0:4:MacAddress;-1:-1:UserDefined".
                    string[] licenseBindings = licenseBindingPerFeature.Split(separatorN, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < licenseBindings.Length; i++)
                    {
                        string appDetails = licenseBindings[i];
                        if (!string.IsNullOrWhiteSpace(appDetails))
                        {
                            try
                            {
                                // An entry with fewer than three parts, a non-numeric number or an
                                // unknown binding name throws here, and the empty catch skips that
                                // entry.
                                string[] tmp = appDetails.Split(':');
                                int featureID = Convert.ToInt32(tmp[0]);
                                int currentFeature = Convert.ToInt32(tmp[1]);
                                string binBinding = tmp[2];


                                // With the example list, MacAddress is chosen if feature 4 in set
                                // 0 is enabled; the "-1:-1" entry only replaces the fallback
                                // binding and never ends the loop.
                                if (featureID != -1 && currentFeature != -1)
                                {
                                    if (l.IsFeatureEnabledEx(featureID, currentFeature))
                                    {
                                        binding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), binBinding);
                                        break;
                                    }
                                }
                                else
                                {
                                    defaultBinding = (ELicenseBinding)Enum.Parse(typeof(ELicenseBinding), binBinding);
                                }
                            }
                            catch { }
                        }
                    }
                }
            }
            // An entry whose binding name parses to None also ends up here and is replaced by the
            // fallback binding.
            if (binding == ELicenseBinding.None)
            {
                binding = defaultBinding;
            }
            return binding;
        }
        /// <summary>
        /// Returns the computer ID
        /// </summary>
        /// <param name="licenseBinding"></param>
        /// <returns></returns>
        public string GetComputerID(ELicenseBinding licenseBinding)
        {
            return GetComputerIDEx1(licenseBinding, string.Empty);
        }
        /// <summary>
        /// Returns the computer ID
        /// </summary>
        /// <param name="licenseBinding"></param>
        /// <param name="licenseKey"></param>
        /// <returns></returns>
        public string GetComputerIDEx1(ELicenseBinding licenseBinding, string licenseKey)
        {
            string ret = string.Empty;

            ELicenseBinding binding;
            // PerFeature is resolved to a concrete binding first, so the switch never sees
            // PerFeature itself.
            if (licenseBinding == ELicenseBinding.PerFeature)
                binding = GetBindingFromFeature(licenseKey);
            else
                binding = licenseBinding;
            switch (binding)
            {
                case ELicenseBinding.UserDefined:
                    {
                        // Returns the computerID field exactly as set, which may be blank.
                        ret = computerID; //return user defined computer ID
                        break;
                    }
                case ELicenseBinding.MacAddress:
                    // A non-blank computerID field takes precedence over reading the unique
                    // network MAC address from the hardware.
                    if (string.IsNullOrWhiteSpace(computerID))
                        ret = qlmHardware.GetQlmUniqueNetworkMACAddress(true);
                    else
                        ret = computerID;
                    break;
                case ELicenseBinding.VolumeSerialNumber:
                    // Always reads the serial number of the C volume, whichever drive the program
                    // runs from.
                    ret = qlmHardware.GetFileSystemVolumeSerialNumber("C");
                    break;
                case ELicenseBinding.SystemManagementBiosUuid:
                    ret = qlmHardware.GetHwSysID();
                    break;
                case ELicenseBinding.MotherBoardSerialNumber:
                    ret = qlmHardware.GetHwMotherBoardSerialNumber();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier1:
                    ret = qlmHardware.GetQlmUniqueSystemIdentifier1();
                    break;
                case ELicenseBinding.QlmUniqueSystemIdentifier2:
                    {
                        string uid = qlmHardware.GetQlmUniqueSystemIdentifier2(out string wmiNamespace);
                        // The WMI namespace is logged when one is reported, as an informational
                        // entry rather than an error.
                        if (!string.IsNullOrWhiteSpace(wmiNamespace))
                            LogMessage(4, 685, StringDecoder.GetMessage(478848), wmiNamespace);
                        ret = uid;
                        break;
                    }
                case ELicenseBinding.ActiveDirectoryComputerDomain:
                    {
                        string uid = qlmHardware.GetQlmUniqueSystemIdentifierFromActiveDirectoryComputerDomain(out string adsPath);
                        // Each directory- and device-based case logs an error with its own message
                        // code when no identifier is found, but still returns the blank value.
                        if (string.IsNullOrWhiteSpace(uid))
                            LogMessage(2, 425, StringDecoder.GetMessage(478848), adsPath);
                        ret = uid;
                        break;
                    }
                case ELicenseBinding.ActiveDirectoryAppDomain:
                    {

                        string uid = qlmHardware.GetQlmUniqueSystemIdentifierFromActiveDirectoryAppDomain(out string adsPath);
                        if (string.IsNullOrWhiteSpace(uid))
                            LogMessage(2, 430, StringDecoder.GetMessage(478848), adsPath);
                        ret = uid;
                        break;
                    }
                case ELicenseBinding.LoggedInUser: //Windows Only
                    {
                        string uid = qlmHardware.GetQlmUniqueSystemIdentifierfromLoggedInUser(out string adsPath);
                        if (string.IsNullOrWhiteSpace(uid))
                            LogMessage(2, 620, StringDecoder.GetMessage(478848), adsPath);
                        ret = uid;
                        break;
                    }
                case ELicenseBinding.USBKey:
                    {
                        string uid = qlmHardware.GetUsbKeySerialNumber();
                        if (string.IsNullOrWhiteSpace(uid))
                            LogMessage(2, 625, StringDecoder.GetMessage(478848), StringDecoder.GetMessage(477233));
                        ret = uid;
                        break;
                    }
                case ELicenseBinding.DockerContainer:
                    {
                        string uid = qlmHardware.GetDockerContainerID();
                        if (string.IsNullOrWhiteSpace(uid))
                            LogMessage(2, 675, StringDecoder.GetMessage(478848), StringDecoder.GetMessage(477369));
                        ret = uid;
                        break;
                    }
                case ELicenseBinding.None:
                    {
                        ret = string.Empty;
                        break;
                    }
                default:
                    {
                        // A binding without a case here yields the literal text "Not implemented",
                        // which is not blank, so callers that test for a blank ID will not treat
                        // it as missing.
                        ret = "Not implemented";
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Gets details about a license. This method can be called without validating the license.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="computerID"></param>
        /// <returns> Returns an Xml document containing the license details.</returns>
        [SecuritySafeCritical]
        public string GetLicenseDetails(string licenseKey, string computerID)
        {
            // Both skip flags are set, so details can be read without writing state and without
            // failing on an expired license.
            return ValidateLicenseEx3(licenseKey, computerID, true, true);
        }

        /// <summary>
        /// Validates a license and binds it to a computerID.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="computerID"></param>
        /// <param name="skipWrites"></param>
        /// <param name="skipExpiryValidation"></param>
        /// <returns>
        /// Returns an Xml document containing the license details.
        /// </returns>
        /// <remarks>This method returns an Xml document containing the license details</remarks>
        [SecuritySafeCritical]
        public string ValidateLicenseEx2(string licenseKey, string computerID, Boolean skipWrites, Boolean skipExpiryValidation)
        {
            // TrySafeCache runs before every other step, including the integrity check.
            TrySafeCache();
            string lic = string.Empty, s = string.Empty;

            if (validateIntegrity)
            {
                // If the assembly signature does not verify, the method returns whatever text
                // VerifyAssemblySignature wrote into s, after setting the tamper flag.
                if (!VerifyAssemblySignature(ref s))
                {
                    netLicenseMgr.SetValidationResults(8);  //tamper detection
                    return s;
                }
            }

            // Proxy settings are refreshed before any decoding, using the computer ID passed in.
            UpdateProxySettings(computerID);

            if (string.IsNullOrWhiteSpace(licenseKey))
            {
                netLicenseMgr.SetValidationResults(8); //tamper detection
                return Resources.ErrorINPUT;
            }
            // Decoding happens only in the in-process mode; otherwise the method returns an empty
            // string.
            if (UseInProcCOM)
            {
                // The license is decoded against a verification ID derived from the computer ID,
                // not the raw computer ID.
                string verificationID = GetVerificationID(computerID);
                if (!netLicenseMgr.DecodeLicense(licenseKey, verificationID, skipWrites, skipExpiryValidation, ref lic))
                {
                    // A failed decode returns the decoder's output at once, without cached
                    // context, only in backward-compatible mode when neither terminal-server limit
                    // is set; otherwise control falls through and cached context is still
                    // appended.
                    if (backwardCompatible)
                    {
                        if (!LimitTerminalServerInstances)
                        {
                            if (!EnvironmentQlmLimitTerminalServerInstances)
                                return lic;
                        }
                    }
                }
                string cachedContext = string.Empty;
                // When a cached context is available, it is appended to the end of the decoded
                // license document.
                if (GetCachedContext(ref cachedContext))
                    lic = String.Concat(lic, cachedContext);
                return lic;
            }

            return lic;
        }

        /// <summary>
        /// Returns the license duration.
        /// </summary>
        /// <returns>
        /// Returns the license duration.
        /// </returns>
        public int Duration
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.Duration;
            }
        }

        /// <summary>
        /// Returns the number of enabled feature flags.
        /// </summary>
        /// <returns>
        ///   <para>The number of enabled feature flags.</para>
        ///   <para>Feature Flags are integers that can be used to construct 
        ///     bit-level licensing schemes i.e for example, 
        ///     (1,2,8,16,32,64,128,256,512) 
        ///     etc
        ///     </para>
        /// </returns>
        public int Features
        {
            [SecuritySafeCritical]
            get
            {
                // The single-value form reports only feature set 0.
                return netLicenseMgr.GetFeatures()[0];
            }
        }
        [SecuritySafeCritical]
        public int GetFeatures(int featureSet)
        {
            // featureSet indexes the array directly, so a value outside its bounds throws
            // IndexOutOfRangeException.
            return netLicenseMgr.GetFeatures()[featureSet];
        }
        [SecuritySafeCritical]
        public int[] GetFeatures()
        {
            return netLicenseMgr.GetFeatures();
        }
        /// <summary>
        /// Returns the enabled features as a string
        /// </summary>
        /// <returns></returns>
        [SecuritySafeCritical]
        public string GetFeaturesAsString()
        {
            // Reports nothing unless in-process mode is on, in which case it writes "set-value;"
            // pairs for sets 0 to 3 whose value is positive.
            if (!UseInProcCOM)
                return string.Empty;
            string ret = string.Empty;
            const int numberOfFeatureSets = 4;
            int features;
            for (int i = 0; i < numberOfFeatureSets; i++)
            {
                // With set 0 holding 5 and set 2 holding 8, the result is "0-5;2-8;"; sets holding
                // zero or less are left out.
                features = netLicenseMgr.GetFeatures()[i];
                if (features > 0)
                    ret = String.Concat(ret, string.Format("{0}-{1};", i, features));
            }
            return ret;
        }
        /// <summary>
        /// Returns the license product ID.
        /// </summary>
        /// <returns>
        /// Returns the license product ID.
        /// </returns>
        public int ProductID
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.ProductId;
            }
        }
        /// <summary>
        /// Returns the major version this license is for
        /// </summary>
        public int MajorVersion
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.MajorVersion;
            }
        }

        /// <summary>
        /// Returns the minor version this license is for
        /// </summary>
        public int MinorVersion
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.MinorVersion;
            }
        }
        [SecuritySafeCritical]
        public bool IsFeatureEnabled(int featureID)
        {
            // Checks feature set 0 only; IsFeatureEnabledEx names the set explicitly.
            return netLicenseMgr.IsFeatureEnabled(0, featureID);
        }
        [SecuritySafeCritical]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            return netLicenseMgr.IsFeatureEnabled(featureSet, featureID);
        }
        public int DaysLeft
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.daysLeft;
            }
        }
        public bool ExpiryDateRoundHoursUp
        {
            [SecuritySafeCritical]
            get
            {
                try
                {
                    // Outside in-process mode, or if reading the property throws, the getter
                    // reports true, and the setter then does nothing.
                    if (UseInProcCOM)
                    {
                        return netLicenseMgr.ExpiryDateRoundHoursUp;
                    }
                    return true;
                }
                catch
                {
                    return true; //in case we have an old dll that doesnt have this property.
                }
            }
            set
            {
                if (UseInProcCOM)
                {
                    netLicenseMgr.ExpiryDateRoundHoursUp = value;
                }
            }
        }
        public DateTime ExpiryDate
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.expirydate;
            }
        }

        public DateTime InstallationDate
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.InstallDate;
            }
        }


        public string LogFile
        {
            [SecuritySafeCritical]
            set
            {
                // The log path is stored as a full path resolved against the current directory.
                netLicenseMgr.logFile = Path.GetFullPath(value);

                // The sample client config path is derived only once, while it is still blank, for
                // example "logs\qlm.txt" becomes "logs\qlm" plus the resource suffix plus ".txt".
                if (string.IsNullOrWhiteSpace(SampleWin32ClientConfig))
                {
                    string extension = Path.GetExtension(value);
                    SampleWin32ClientConfig = String.Concat(Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value)), Resources.QlmSampleWin32ClientConfig, extension);
                }
            }
        }
        public static string QlmLogFile
        {
            get
            {
                try
                {
                    return qlmLogFile;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                // The static path is copied into MelleVio.Utils.logFile as well, so both write to
                // the same file.
                qlmLogFile = value;

                MelleVio.Utils.logFile = value;
            }
        }
        public void SetVersion(string version)
        {
            this.Version = version;
        }

        public string Version
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.Version;
            }
            [SecuritySafeCritical]
            set
            {
                // A blank version counts as supported and is passed through as is, while any
                // version not in qlmVersions is replaced by QlmWebServiceUtils.ClientVersion.
                if (this.IsVersionSupported(value))
                    engineVersion = value;
                else
                    engineVersion = QlmWebServiceUtils.ClientVersion;

                // The chosen version is kept in engineVersion and pushed to netLicenseMgr, whose
                // value is what the getter returns.
                netLicenseMgr.Version = engineVersion;
            }
        }
        private bool IsVersionSupported(string engineVersion)
        {
            if (string.IsNullOrEmpty(engineVersion))
                return true;

            // System.Version.Parse throws on a malformed string such as "abc" instead of returning
            // false.
            System.Version requestEngineVersion = System.Version.Parse(engineVersion);
            foreach (var version in qlmVersions)
            {
                System.Version qlmEngineVersion = System.Version.Parse(version);

                // Versions compare by component, so "5.0" does not match "5.0.0", because the
                // missing build number is kept as -1.
                if (qlmEngineVersion == requestEngineVersion)
                {
                    return true;
                }
            }
            return false;
        }

        public ELicenseType LicenseType
        {
            [SecuritySafeCritical]
            get
            {
                // The numeric license type held by netLicenseMgr is cast to ELicenseType without a
                // range check.
                return (ELicenseType)netLicenseMgr.WmiContext;
            }
        }
        public int NumberOfLicenses
        {
            [SecuritySafeCritical]
            get
            {
                return netLicenseMgr.NumberOfLicenses;
            }
        }
        public string ProxyUser
        {
            get
            {
                // This and the proxy, redirect and disaster-recovery properties that follow store
                // nothing here; each reads and writes the matching setting on wsUtils.
                return wsUtils.ProxyUser;
            }
            set
            {
                wsUtils.ProxyUser = value;
            }
        }
        public string ProxyPassword
        {
            get
            {
                return wsUtils.ProxyPassword;
            }
            set
            {
                wsUtils.ProxyPassword = value;
            }
        }
        public string ProxyDomain
        {
            get
            {
                return wsUtils.ProxyDomain;
            }
            set
            {
                wsUtils.ProxyDomain = value;
            }
        }
        public string ProxyHost
        {
            get
            {
                return wsUtils.ProxyHost;
            }
            set
            {
                wsUtils.ProxyHost = value;
            }
        }
        public int ProxyPort
        {
            get
            {
                return wsUtils.ProxyPort;
            }
            set
            {
                wsUtils.ProxyPort = value;
            }
        }
        public bool UseProxyServer
        {
            get
            {
                return wsUtils.UseProxyServer;
            }
            set
            {
                wsUtils.UseProxyServer = value;
            }
        }
        public bool UseProxyHost
        {
            get
            {
                return wsUtils.UseProxyHost;
            }
            set
            {
                wsUtils.UseProxyHost = value;
            }
        }
        public bool EnableRedirectUrl
        {
            get
            {
                return wsUtils.enableRedirectUrl;
            }
            set
            {
                wsUtils.enableRedirectUrl = value;
            }
        }
        public bool EnableDRSite
        {
            get
            {
                return wsUtils.EnableDRSite;
            }
            set
            {
                wsUtils.EnableDRSite = value;
            }
        }
        public string RedirectorUrl
        {
            get
            {
                return wsUtils.RedirectorUrl;
            }
            set
            {
                wsUtils.RedirectorUrl = value;
            }
        }

        #region other properties
        public string CommunicationEncryptionKey
        {
            get
            {
                return wsUtils.EncryptionKey;
            }
            set
            {
                // When no admin key is set yet, setting the communication key also seeds the admin
                // key with it; setting AdminEncryptionKey afterwards replaces that seeded value.
                wsUtils.EncryptionKey = value;
                if (string.IsNullOrWhiteSpace(wsUtils.AdminEncryptionKey))
                    wsUtils.AdminEncryptionKey = wsUtils.EncryptionKey;
            }
        }
        public string AdminEncryptionKey
        {
            get
            {
                return wsUtils.AdminEncryptionKey;
            }
            set
            {
                wsUtils.AdminEncryptionKey = value;
            }
        }
        public string FloatingDbPassword
        {
            get
            {
                return wsUtils.FloatingDbPassword;
            }
            set
            {
                wsUtils.FloatingDbPassword = value;
            }
        }
        public string DefaultWebServiceUrl
        {
            get
            {
                return defaultWebServiceUrl;
            }
            set
            {
                defaultWebServiceUrl = value;
            }
        }
        public string GUID
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }
        public string EncryptionKey
        {
            get
            {
                return encryptionKey;
            }
            set
            {
                // ValidateLicenseEx4 swaps this key temporarily while it tries previously
                // supported keys, then restores it.
                encryptionKey = value;
            }
        }
        public bool VerifyTrust
        {
            get
            {
                // Always reports false, and the setter discards the value it is given.
                return false;
            }
            set
            {
            }
        }

        public bool LimitTerminalServerInstances
        {
            get
            {
                // Read by ValidateLicenseEx2, together with the environment flag, to decide
                // whether a failed decode in backward-compatible mode returns early.
                return this.limitTerminalServerInstances;
            }
            set
            {
                this.limitTerminalServerInstances=value;
            }
        }
            
        public bool FavorMachineLevelLicenseKey
        {
            get
            {
                return favorMachineLevelLicenseKey;
            }
            set
            {
                favorMachineLevelLicenseKey = value;
            }
        }
        #endregion

    }

}
