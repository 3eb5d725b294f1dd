// Written for the build: the helpers that the licence controls (QlmBaseControl, QlmBaseControlProperties,
// QlmExpressLicenseValidationControl) call and that no file of the code base holds. Most stand for one call on the
// licence engine (QlmLicense) and hand on to it; the texts are the controls' plain messages. SecurityUtils' keys are
// hidden values (their data is missing): a stand-in, like the string lookups.
using System;
using System.Drawing;
using System.Security;
using System.Text;
using System.Windows.Forms;
using IsUtils;
using MelleVio;
using QlmLicenseLib;

namespace DorleNor
{
    internal static class TypeUtils
    {
        public static string ConvertToString(SecureString value) => Strings.fromSecureString(value);
        public static SecureString ConvertToSecureString(string value) => Strings.toSecureString(value);
    }

    /// <summary>The settings' secrets in their XML (serialised) form: encrypted with the two keys.</summary>
    internal static class EncryptUtils
    {
        public static string Encrypt(string text, string weakKey, string strongKey) => IsCrypt.Encrypt_New(text, weakKey + strongKey);
        public static string Decrypt(string text, string weakKey, string strongKey) => IsCrypt.Decrypt_New(text, weakKey + strongKey);
    }

    /// <summary>Hidden-value stand-in: the keys that protect the settings' secrets are not in the code base; each
    /// member returns its own key (the number as text, the member's name).</summary>
    internal static class SecurityUtils
    {
        public static int GetRandomNumber() => 0;
        public static string GetWeakKey(int number) => number.ToString();
        public static string GetStrongKey() => nameof(GetStrongKey);
    }

    internal static class StringUtils
    {
        public static bool IsNullOrWhiteSpace(string value) => string.IsNullOrWhiteSpace(value);
    }

    internal static class FormUtils
    {
        public static DialogResult ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
    }

    internal static class ExceptionUtils
    {
        public static string FormatException(Exception ex) => ex.Message;
    }

    internal static class DialogInfo
    {
        public static string DialogName => Application.ProductName;
    }

    /// <summary>This computer's key: the proxy record saved by QlmBaseControl is encrypted with it.</summary>
    internal sealed class SystemInfo
    {
        public static SystemInfo GetMachineInfo() => new SystemInfo();
        public string GetMachineKey() => QlmLicenseWrapper.GetMachineCode();
    }

    internal static class Serializer
    {
        public static string EncryptClear(string text, string key, Encoding encoding) => IsCrypt.Encrypt_New(text, key);
    }

    /// <summary>Calls on the licence engine (QlmLicense) that the controls' settings make.</summary>
    internal static class QlmLicenseWrapper
    {
        public static string GetMachineCode() => Environment.MachineName;
        public static ELicenseStatus GetLicenseStatus(QlmLicense license) => license.GetStatus();
        public static ELicenseType GetLicenseType(QlmLicense license) => license.LicenseType;
        public static void SetEvaluationPerUser(QlmLicense license, bool value) => license.EvaluationPerUser = value;
        public static void SetStoreKeysOptions(QlmLicense license, EStoreKeysOptions value) => license.StoreKeysOptions = value;
        public static void SetStoreKeysTo(QlmLicense license, EStoreKeysTo value) => license.StoreKeysLocation = value;

        /// <summary>Stores a record in the registry under the key, per user and/or per machine as the options say.</summary>
        public static bool StoreData(string key, string data, int storeKeysOptions, ref bool userStored, ref bool machineStored, ref string error)
        {
            return RegistryStore.StoreKeys(key, data, (EStoreKeysOptions)storeKeysOptions, false, string.Empty, out userStored, out machineStored, out error);
        }
    }

    internal static class CoreLicenseWrapperV2020005
    {
        public static void SetCommunicationEncryptionKey(QlmLicense license, string value) => license.CommunicationEncryptionKey = value;
        public static void SetOverrideKeyStoreRegistry(QlmLicense license, string value) => license.OverrideKeyStoreRegistry = value;
        public static void SetPublicKey(QlmLicense license, string value) => license.PublicKey = value;
        public static void SetStoreKeysFolderName(QlmLicense license, string value) => license.StoreKeysCommonDataFolder = value;
        public static void SetVersion(QlmLicense license, string value) => license.Version = value;
    }

    internal static class CoreLicenseWrapperV2030000
    {
        public static void SetEngineLibrary(QlmLicense license, ELicenseEngineLibrary value) => license.LicenseEngineLibrary = value;
    }

    internal static class CoreLicenseWrapperV2030002
    {
        public static void SetStoreKeysFileName(QlmLicense license, string value) => license.StoreKeysCommonDataFilename = value;
    }

    internal static class CoreLicenseWrapperV2030005
    {
        public static void SetFavorMachineLevelLicenseKey(QlmLicense license, bool value) => license.FavorMachineLevelLicenseKey = value;

        /// <summary>The library has no certificate setting: its transport checks the server's certificate as the
        /// platform does, so the control's setting stays with the control.</summary>
        public static void SetValidateCertificate(QlmLicense license, bool value) { }
    }

    /// <summary>Defines the product (id, name, version, keys) on the engine.</summary>
    internal static class CoreLicenseWrapperV2030009
    {
        public static void SetCreateLicenseOptions(QlmLicense license, int productId, string productName, int majorVersion, int minorVersion, string publicKey, string encryptionKey, string persistenceKey)
        {
            license.DefineProduct(productId, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
            license.PublicKey = publicKey;
        }
    }

    internal static class CoreLicenseWrapperV2030011
    {
        public static void SetEnableMultiByte(QlmLicense license, bool value) => license.EnableMultibyte = value;
    }

    internal static class CoreLicenseWrapperV2030028
    {
        public static void SetEnableSoapExtension(QlmLicense license, bool value) => license.EnableSoapExtension = value;
    }

    internal static class CoreLicenseWrapperV2030030
    {
        public static void SetCommunicationProtocolType(QlmLicense license, int value) => license.CommunicationProtocolType = value;
    }

    /// <summary>The licence calls of the express validation control.</summary>
    internal static class LicenseUtils
    {
        /// <summary>Starts from a fresh engine built from the control's settings.</summary>
        public static void ClearLicenses(QlmBaseControlProperties props)
        {
            props.licenseDirty = true;
            props.InitializeLicense();
        }

        public static string GetComputerID(QlmBaseControlProperties props) => props.ResolveComputerId();

        public static bool IsFloating(QlmLicense license)
        {
            ELicenseType type = license.LicenseType;
            return type == ELicenseType.PermanentFloatingActivation || type == ELicenseType.TrialFloatingActivation
                || type == ELicenseType.SubscriptionFloatingActivation || type == ELicenseType.PermanentFloatingComputerKey
                || type == ELicenseType.TrialFloatingComputerKey || type == ELicenseType.SubscriptionFloatingComputerKey;
        }

        /// <summary>Checks the key here (a usable licence?), as the activation control's first step
        /// (QlmUtility.ValidateAndStoreKeys, called there in the same form; the next step stores); the message is the engine's check.</summary>
        public static bool Activate(QlmLicense license, string activationKey, string computerKey, string computerID, ref string message)
            => QlmUtility.ValidateAndStoreKeys(license, activationKey, computerKey, computerID, ref message);

        /// <summary>Stores the keys per user and per machine; the flags tell which store succeeded.</summary>
        public static bool Activate(QlmLicense license, string activationKey, string computerKey, ref bool userStored, ref bool machineStored, ref string error)
        {
            return license.StoreKeysEx(activationKey, computerKey, out userStored, out machineStored, out error);
        }
    }

    internal static partial class KeyPathResolver
    {
        public static bool ReadKeys(QlmLicense license, ref string activationKey, ref string computerKey) => license.ReadKeys(ref activationKey, ref computerKey);
    }

    /// <summary>Validates the key on this computer; the engine keeps the resulting status.</summary>
    internal static class LicenseMessageBuilder
    {
        public static string Build(QlmLicense license, string licenseKey, string computerID) => license.ValidateLicenseEx(licenseKey, computerID);
    }

    internal static class LicenseStatusReader3
    {
        public static ELicenseStatus ReadStatus(QlmLicense license) => license.GetStatus();
    }

    /// <summary>The status flags of the last validation, as text.</summary>
    internal static class LicenseMessageFormatter
    {
        public static string Format(QlmLicense license, string licenseKey, int status) => ((ELicenseStatus)status).ToString();
    }

    internal static class EmptyKeyMessageGetter { public static string GetMessage() => "Please enter a license key."; }
    internal static class DefaultMessageGetter { public static string GetMessage() => "The license is valid."; }
    internal static class ErrorMessageGetter { public static string GetMessage() => "The license could not be activated."; }
    internal static class ActivateButtonTextGetter { public static string GetText() => "Activate"; }
    internal static class TrialButtonTextGetter { public static string GetText() => "Try"; }

    internal static class FormColors { public static Color GetColor() => SystemColors.Control; public static Color GetBackColor() => GetColor(); }
    internal static class PanelColorProvider { public static Color GetColor() => SystemColors.ControlLight; }

    /// <summary>The control's logo: the code base holds no picture for it.</summary>
    internal static class LogoImageGetter { public static Image GetImage() => null; }
}
