// Written for the build: the licence helpers that the activation controls (DorleNor.QlmActivationControl,
// QlmWebBasicActivationControl) call and no
// file of the code base holds. Each hands on to the licence engine (QlmLicense) or the library's helpers. The proxy
// record is the one QlmBaseControl.ShowProxySettings stores (under the licence's GUID, encrypted with this
// computer's key), read back here.
using System;
using System.Security;
using System.Text;
using IsUtils;
using MelleVio;
using QlmLicenseLib;

namespace DorleNor
{
    internal static class QlmUtility
    {
        /// <summary>The key without its group separators and blanks.</summary>
        public static string StripFormattingCharacters(string key)
        {
            var sb = new StringBuilder();
            foreach (char c in key ?? string.Empty)
            {
                if (c != '-' && !char.IsWhiteSpace(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public static string FormatLicenseKey(string key, int groupSize, int maxGroupSize) => IsUtils.LicenseUtils.FormatLicenseKey(key, groupSize, maxGroupSize);

        public static string GetComputerID(QlmBaseControlProperties props) => props.ResolveComputerId();
        public static ELicenseStatus GetStatus(QlmLicense license) => license.GetStatus();
        public static ELicenseType GetLicenseType(QlmLicense license) => license.LicenseType;
        public static string GetStatusMessage(QlmLicense license, string licenseKey, int status) => ((ELicenseStatus)status).ToString();
        public static bool IsKeyExceededAllowedInstances(QlmLicense license) => (license.GetStatus() & ELicenseStatus.EKeyExceededAllowedInstances) != 0;

        /// <summary>Activation keys must be activated on the licence server; generic, computer-name, user-defined and
        /// computer keys (floating and cloud ones too) are checked on this computer only (the engine's IsActivationLicense).</summary>
        public static bool RequiresActivation(QlmLicense license, ELicenseType type) => license.IsActivationLicense(type);

        public static void ActivateLicense(QlmLicense license, string webServiceUrl, string activationKey, string computerID, string computerName, string qlmVersion, string userData, ref string response)
        {
            license.ActivateLicense(webServiceUrl, activationKey, computerID, computerName, qlmVersion, userData, out response);
        }

        public static bool ParseActivationResponse(QlmLicense license, string response, ref ILicenseInfo licenseInfo, ref string message) => license.ParseResults(response, ref licenseInfo, ref message);

        public static string ValidateLicense(QlmLicense license, string licenseKey, string computerID) => license.ValidateLicenseEx(licenseKey, computerID);

        /// <summary>Validates the computer key (else the activation key) on this computer: true for a usable licence
        /// (permanent, or a demo that has not expired, and not waiting for activation). Callers store the keys after
        /// (012's activation control: ValidateLicenseKeys, then StoreKeysEx unless the host writes them).</summary>
        public static bool ValidateAndStoreKeys(QlmLicense license, string activationKey, string computerKey, string computerID, ref string message)
        {
            message = license.ValidateLicenseEx(string.IsNullOrEmpty(computerKey) ? activationKey : computerKey, computerID);
            ELicenseStatus status = license.GetStatus();
            bool usable = ((status & ELicenseStatus.EKeyPermanent) != 0
                || ((status & ELicenseStatus.EKeyDemo) != 0 && (status & ELicenseStatus.EKeyExpired) == 0))
                && (status & ELicenseStatus.EKeyNeedsActivation) == 0;
            return usable;
        }

        /// <summary>Writes the keys to the local key store (012's copy of the control calls StoreKeysEx here): the flags
        /// tell whether the user-level and machine-level writes succeeded, the message why they failed.</summary>
        public static bool ValidateLicenseAssociations(QlmLicense license, string activationKey, string computerKey, ref bool isAssociated, ref bool isActivated, ref string message)
            => license.StoreKeysEx(activationKey, computerKey, out isAssociated, out isActivated, out message);

        public static bool GetActivationKeyAndComputerKey(QlmLicense license, ref string activationKey, ref string computerKey) => license.ReadKeys(ref activationKey, ref computerKey);

        public static string GetKeysStorePath(QlmLicense license) => license.GUID;

        /// <summary>The proxy record stored under the key, or empty.</summary>
        public static string ReadProxySettings(string key) => RegistryStore.ReadValue(key, string.Empty) ?? string.Empty;

        public static string GetProxyPassPhrase() => QlmLicenseWrapper.GetMachineCode();
        public static Encoding GetEncoding() => Encoding.UTF8;
        public static byte[] GetKeyBytes(string passPhrase) => GetEncoding().GetBytes(passPhrase);
        public static string DecodeAndDecrypt(string text, byte[] key, Encoding encoding) => IsCrypt.Decrypt_New(text, encoding.GetString(key));
        public static SecureString DecryptPassword(string password) => Strings.toSecureString(password);

        public static void SetProxyUser(QlmLicense license, string value) => license.ProxyUser = value;
        public static void SetProxyUserDomain(QlmLicense license, string value) => license.ProxyDomain = value;
        public static void SetProxyUserPassword(QlmLicense license, string value) => license.ProxyPassword = value;
        public static void SetProxyEnabled(QlmLicense license, bool value) => license.UseProxyServer = value;
        public static void SetProxyServer(QlmLicense license, string value) => license.ProxyHost = value;
        public static void SetProxyPort(QlmLicense license, int value) => license.ProxyPort = value;

        // The web activation control's calls (QlmWebBasicActivationControl).
        public static void InitializeLicenseObject(QlmBaseControlProperties props) => props.InitializeLicense();
        public static ELicenseStatus GetIQlmLicenseObjectStatus(QlmLicense license) => license.GetStatus();
        public static bool IsLicenseExpired(QlmLicense license) => (license.GetStatus() & ELicenseStatus.EKeyExpired) != 0;
        public static string GetComputerName() => Environment.MachineName;

        /// <summary>Writes the keys to the local key store (012's activation control calls StoreKeysEx at this place, as
        /// ValidateLicenseAssociations does): status and allKeys tell whether the user-level and machine-level writes
        /// succeeded, info why they failed.</summary>
        public static bool ValidateLicenseAtStartup(QlmLicense license, string activationKey, string computerKey, ref bool status, ref bool allKeys, ref string info)
            => license.StoreKeysEx(activationKey, computerKey, out status, out allKeys, out info);

        /// <summary>The web activation control's messages (plain texts).</summary>
        internal static class LibraryResources
        {
            public static string DesignTimeMessage() => "This action is not available in design mode.";
            public static string LicenseKeyRequired() => "Please enter a license key.";
            public static string ComputerKeyRequired() => "Please enter a computer key.";
            public static string InvalidLicenseKey() => "The license key is not valid.";
            public static string QlmWebActivationSuccess() => "The license was activated.";
            public static string QlmWebActivationFailed() => "The license could not be activated.";
        }
    }
}
