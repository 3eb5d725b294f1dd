// Written for part 010: the one-line helpers the wizard's activation, analytics and key-store code (QlmWizardControl.ActivationMethods.cs)
// calls and that stand nowhere in the code base. Each hands on to one call on the licence engine (QlmLicense,
// QlmAnalytics) or to a member of the wizard; the messages are the wizard's plain texts.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MelleVio;
using QlmLicenseLib;

namespace DorleNor.v10
{
    /// <summary>The status bits of a key that make it unusable here.</summary>
    internal static class LicenseStatusBits
    {
        internal const int Unusable = (int)(ELicenseStatus.EKeyInvalid | ELicenseStatus.EKeyProductInvalid | ELicenseStatus.EKeyVersionInvalid
            | ELicenseStatus.EKeyExpired | ELicenseStatus.EKeyTampered | ELicenseStatus.EKeyMachineInvalid | ELicenseStatus.EKeyRevoked);

        /// <summary>A permanent or evaluation key with none of the unusable bits.</summary>
        internal static bool IsValid(ELicenseStatus status)
        {
            int s = (int)status;
            return (s & (int)(ELicenseStatus.EKeyPermanent | ELicenseStatus.EKeyDemo)) != 0 && (s & Unusable) == 0;
        }
    }

    // ---- texts and strings ----

    internal static class EmailNormalizer { public static string Normalize(string text) => text == null ? string.Empty : text.Trim(); }
    internal static class CaptionReader
    {
        public static string Read(Control control) => control.Text;
        public static string GetText(Control control) => control.Text;
    }
    internal static class StringComparer2 { public static int Compare(string a, string b, bool ignoreCase) => string.Compare(a, b, ignoreCase); }
    internal static class StringReplacer { public static string Replace(string text, string oldValue, string newValue) => string.IsNullOrEmpty(text) ? string.Empty : text.Replace(oldValue, newValue); }
    internal static class StringFormatter { public static string Format(string format, object arg) => string.Format(format, arg); }
    internal static class ErrorMessageFormatter { public static string Format(string format, object arg0, object arg1) => string.Format(format, arg0, arg1); }
    internal static class StringJoiner2 { public static string Join(string a, string separator, string b) => a + separator + b; }

    /// <summary>Appends a part to a text as it stands (the copies concatenate: 012's Buy Now URL and request id).</summary>
    internal static class MessageJoiner
    {
        public static string Join(string text, string line)
        {
            if (string.IsNullOrEmpty(line))
                return text;
            return string.IsNullOrEmpty(text) ? line : text + line;
        }
    }

    internal static class EmptyKeyMessage { public static string Get() => EmptyKeyMessageGetter.GetMessage(); }
    internal static class ErrorCaptionGetter { public static string Get() => ErrorMessageGetter.GetMessage(); }
    internal static class EmptyComputerKeyMessage { public static string Get() => "Please enter a computer key."; }
    internal static class InvalidComputerKeyMessage { public static string Get() => "The computer key is not valid."; }
    internal static class OfflineActionMessage { public static string Get() => "This activation key is already activated."; }
    internal static class DeniedMessage { public static string Get() => "The license keys could not be stored."; }
    internal static class CaptionProvider { public static string Get() => Application.ProductName; }
    internal static class ComputerNameProvider
    {
        public static string Get() => Environment.MachineName;
        public static string GetName() => Environment.MachineName;
    }

    /// <summary>The wizard's activation log: written to the trace listeners.</summary>
    internal static class StatusReporter
    {
        public static void Report(QlmWizardControl wizard, string text)
        {
            if (!string.IsNullOrEmpty(text))
                Trace.WriteLine(text);
        }
    }

    // ---- the wizard's state and pages ----

    /// <summary>The activation key the wizard holds (Get); the 48x48 warning image (GetKey).</summary>
    internal static class ActivationKeyGetter
    {
        public static string Get(QlmWizardControl wizard) => wizard.QlmActivationKey;
        public static Image GetKey(QlmWizardControl wizard) => wizard.QlmResultWarningImage48;
    }
    /// <summary>The computer key (licence key) the wizard holds (Get); the host's expired message (GetKey).</summary>
    internal static class LicenseKeyGetter
    {
        public static string Get(QlmWizardControl wizard) => wizard.QlmComputerKey;
        public static string GetKey(QlmWizardControl wizard) => wizard.QlmMessageExpired;
    }
    internal static class ComputerIdProvider2 { public static string Get(QlmWizardControl wizard) => wizard.QlmActivationKey; }
    /// <summary>The computer identifier the activation binds to.</summary>
    internal static class ActivationDataGetter { public static string Get(QlmWizardControl wizard) => wizard.GetComputerIdentifier(wizard.QlmActivationKey); }
    internal static class CommandLineGetter { public static string Get(QlmWizardControl wizard) => wizard.computerID; }
    internal static class EventTagGetter { public static string Get(QlmWizardControl wizard) => wizard.QlmApplicationVersion; }
    internal static class ActivationKeyRequiredCheck { public static bool IsRequired(QlmWizardControl wizard) => wizard.QlmShowOfflineActivationKey; }
    internal static class ActivationNoticeCheck { public static bool IsRequired(QlmWizardControl wizard) => wizard.Verbose; }
    internal static class AnalyticsEnabledCheck { public static bool IsEnabled(QlmWizardControl wizard) => wizard.QlmEnableAnalytics; }
    /// <summary>Reactivating a key already valid here is allowed only when the key is not validated.</summary>
    internal static class OfflineActionRunner { public static bool Run(QlmWizardControl wizard) => !wizard.QlmEnableActivationKeyValidation; }
    /// <summary>The keys' store as a number; -1 when the wizard has no licence engine (nothing stored to compare).</summary>
    internal static class ActivationMethodsGetter { public static int Get(QlmWizardControl wizard) => wizard.license == null ? -1 : (int)wizard.license.StoreKeysLocation; }

    /// <summary>Shows the server's licence id in the online page's key box.</summary>
    internal static class ActivationKeyDisplay { public static void Set(QlmWizardControl wizard, string key) => wizard.onlineActivationPage.emailTextBox.Text = key; }

    internal static class ResultWriter { public static void Write(QlmWizardControl wizard, string message, bool allPages) => wizard.ShowLicenseResult(message, allPages); }
    /// <summary>The 48x48 result image on the pages (QlmWizardControl.SetResultImages).</summary>
    internal static class PageBinder
    {
        public static void Bind(QlmWizardControl wizard, Image image, bool allPages) => wizard.SetResultImages(image, allPages);
        public static void Bind(QlmWizardControl wizard, string imageName, bool allPages) => wizard.SetResultImages(imageName, allPages);
    }
    internal static class ImageProvider
    {
        public static Image Get(QlmWizardControl wizard) => wizard.QlmResultErrorImage48;
        public static Image GetImage(QlmWizardControl wizard) => wizard.QlmResultErrorImage48;
    }
    /// <summary>The 24x24 error image, which PageUpdater puts on the activation pages.</summary>
    internal static class PageStateGetter
    {
        public static Image Get(QlmWizardControl wizard) => wizard.QlmResultErrorImage24;
        public static Image GetState(QlmWizardControl wizard) => wizard.QlmResultErrorImage24;
    }

    internal static class LicenseStatusNotifier { public static void Notify(QlmWizardControl wizard) => wizard.UpdateFormForStatus(); }
    public partial class QlmWizardControl
    {
        /// <summary>The form brought up to date for the licence status (UpdateForm, from outside the class).</summary>
        internal void UpdateFormForStatus() => UpdateForm((ELicenseStatus)licenseStatus);
    }

    internal static class ActivationCompletedNotifier
    {
        public static void Notify(QlmWizardControl wizard)
        {
            wizard.activated = true;
            wizard.IsActivated = true;
        }
    }
    internal static class OfflineActivationCompletedEvent { public static void Raise(QlmWizardControl wizard, object sender, EventArgs e) => wizard.OnQlmActivate(sender, e); }
    internal static class DeactivationRunner { public static void Run(QlmWizardControl wizard, object sender, EventArgs e, string activationKey) => wizard.DeactivateLicense(sender, e, activationKey); }

    /// <summary>Validates the key as the wizard's activation does (QlmWizardControl.ProcessLicenseActivation).</summary>
    internal static class OfflineKeyChecker
    {
        public static bool Check(QlmWizardControl wizard, string key, bool verifyActivation, bool bindPages, bool updateAllPages, ref bool isValid, ref string message, ref bool pendingActivation)
            => wizard.ProcessLicenseActivation(key, verifyActivation, bindPages, updateAllPages, out isValid, out message, out pendingActivation);
    }

    /// <summary>A computer key is invalid when the engine finds it malformed or not for this product or version.</summary>
    internal static class ComputerKeyValidator
    {
        public static bool IsInvalid(QlmWizardControl wizard, string computerKey)
        {
            wizard.license.ValidateLicenseEx(computerKey, wizard.GetComputerIdentifier(wizard.QlmActivationKey));
            int status = (int)wizard.license.GetStatus();
            return (status & (int)(ELicenseStatus.EKeyInvalid | ELicenseStatus.EKeyProductInvalid | ELicenseStatus.EKeyVersionInvalid | ELicenseStatus.EKeyTampered)) != 0;
        }
    }

    /// <summary>Asks the licence server for the key's licence; null when it has none (message then says why).</summary>
    internal static class LicenseInfoFetcher
    {
        public static ILicenseInfo Fetch(QlmWizardControl wizard, string activationKey, ref string message)
        {
            string dataSet, response;
            ILicenseInfo info = wizard.license.GetLicenseInfo(string.Empty, activationKey, false, out dataSet, out response);
            if (info == null)
            {
                ILicenseInfo parsed = new LicenseInfo();
                wizard.license.ParseResults(response, ref parsed, ref message);
            }
            return info;
        }
    }

    // ---- the licence engine ----

    /// <summary>Checks a key here, as the activation control's first step (QlmUtility.ValidateAndStoreKeys; the
    /// caller's next step stores): without a computer key the activation key itself (a key still to be activated
    /// fails, and the wizard then activates it on the server). With one (offline activation) the computer key is
    /// validated here for the computer id and stored with the activation key when it is valid.</summary>
    internal static class LicenseActivator
    {
        public static bool Activate(QlmLicense license, string activationKey, string computerKey, string computerID, ref string message)
        {
            if (string.IsNullOrEmpty(computerKey))
                return QlmUtility.ValidateAndStoreKeys(license, activationKey, computerKey, computerID, ref message);
            license.ValidateLicenseEx(computerKey, computerID);
            ELicenseStatus status = license.GetStatus();
            message = status.ToString();
            if (!LicenseStatusBits.IsValid(status) || ((int)status & (int)ELicenseStatus.EKeyNeedsActivation) != 0)
                return false;
            license.StoreKeys(activationKey, computerKey);
            return true;
        }
    }

    /// <summary>Stores the keys after an activation, as the activation control's store step (StoreKeysEx, in the same
    /// form and with the same test of its flags): userLevel and machineLevel tell which writes succeeded, message why not.</summary>
    internal static class ComputerKeyChecker
    {
        public static bool Check(QlmLicense license, string activationKey, string computerKey, ref bool userLevel, ref bool machineLevel, ref string message)
            => license.StoreKeysEx(activationKey, computerKey, out userLevel, out machineLevel, out message);
    }

    /// <summary>The licence's key has expired.</summary>
    internal static class LicenseOptionChecker { public static bool IsSet(QlmLicense license) => ((int)license.GetStatus() & (int)ELicenseStatus.EKeyExpired) != 0; }

    /// <summary>A stored computer key that differs from the activated one is deleted (0 keeps the activation key).</summary>
    internal static class LicenseServerResetter
    {
        public static void Reset(QlmLicense license, int deleteActivationKey)
        {
            string error;
            license.DeleteKeysEx(deleteActivationKey != 0, true, false, false, out error);
        }
    }
    internal static class ServerRootComparer { public static bool AreEqual(string storedComputerKey, string computerKey) => string.Equals(storedComputerKey, computerKey); }

    internal static class LicenseInfoReader { public static bool TryRead(QlmLicense license, string response, ref ILicenseInfo info, ref string message) => license.ParseResults(response, ref info, ref message); }
    /// <summary>A value the engine keeps in its store (cookie) under the new and the legacy name.</summary>
    internal static class LicenseValueReader { public static bool GetValue(QlmLicense license, string name, string legacyName, int index, ref string value) => license.ReadCookie(name, legacyName, index, out value); }
    internal static class StoreKeysReader { public static EStoreKeysTo Read(QlmLicense license) => license.StoreKeysLocation; }
    internal static class StoreKeysWriter { public static void Write(QlmLicense license, EStoreKeysTo location) => license.StoreKeysLocation = location; }

    /// <summary>Stores the activation key at the licence's current storage setting: the computer key is read from
    /// the store first (readComputerKey), the stored keys deleted first (deleteFirst), then both stored (store).</summary>
    internal static class ActivationStorer
    {
        public static bool Store(QlmLicense license, string activationKey, bool readComputerKey, bool deleteFirst, bool store, ref string computerKey)
        {
            string error;
            if (readComputerKey)
            {
                string storedActivationKey = string.Empty;
                license.ReadKeys(ref storedActivationKey, ref computerKey);
            }
            if (deleteFirst)
                license.DeleteKeysEx(true, true, false, false, out error);
            if (!store)
                return true;
            bool userLevel, machineLevel;
            return license.StoreKeysEx(activationKey, computerKey, out userLevel, out machineLevel, out error);
        }
    }

    /// <summary>The licence type is one that is activated (the key check applies to it).</summary>
    internal static class OfflineEnabledCheck { public static bool IsEnabled(ELicenseType licenseType) => QlmLicense.IsAnActivationLicense(licenseType); }

    internal static class TrialLicenseKeyChecker
    {
        public static bool IsTrialKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return false;
            try
            {
                return QlmLicense.IsLicenseTypeTrialLicense(QlmLicense.GetLicenseTypeFromKey(key));
            }
            catch
            {
                return false;
            }
        }
    }

    // ---- privacy and analytics ----

    /// <summary>The licence server answers (Ping).</summary>
    internal static class AnalyticsApprovalChecker
    {
        public static bool IsApproved(QlmLicense license, string webServiceUrl, ref string response, ref DateTime serverDate)
            => license.Ping(webServiceUrl, out response, out serverDate);
    }
    internal static class CustomerInfoLoader { public static IQlmCustomerInfo Load(QlmLicense license, string webServiceUrl, string activationKey) => license.GetCustomerInfo(webServiceUrl, activationKey); }
    internal static class CustomerInfoConverter { public static string Convert(IQlmCustomerInfo customer) => customer.Email; }
    internal static class PrivacyStatusUpdater
    {
        public static bool Update(QlmLicense license, string webServiceUrl, string email, bool consent, ref string response)
            => license.UpdatePrivacyConsent(webServiceUrl, email, consent, out response);
    }

    internal static class AnalyticsFactory { public static QlmAnalytics Create(QlmLicense license) => new QlmAnalytics(license); }
    internal static class AnalyticsKeyReader { public static string Read(QlmAnalytics analytics, ref string error) => analytics.ReadInstallID(out error); }
    internal static class AnalyticsKeyUpdater { public static bool Update(QlmAnalytics analytics, string installID, ref string error) => analytics.WriteInstallID(installID, out error); }
    internal static class AnalyticsDeleter { public static bool Delete(QlmAnalytics analytics, string installID, ref string error) => analytics.RemoveInstall(installID, out error); }
    internal static class AppVersionReader { public static string Read(QlmAnalytics analytics) => analytics.GetOperatingSystem(); }
    internal static class LicenseFlagReader { public static string Read(QlmLicense license) => license.ProductName; }
    internal static class LicenseFlagWriter { public static int GetValue(QlmLicense license) => license.MajorVersion; }
    internal static class LicenseCountReader2 { public static int Read(QlmLicense license) => license.MinorVersion; }

    /// <summary>Records a new install on the licence server; installID receives its id.</summary>
    internal static class CompressedAnalyticsSender
    {
        public static bool Send(QlmAnalytics analytics, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey,
            string computerKey, bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
            => analytics.AddInstall(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, ref installID);
    }
    /// <summary>Updates a recorded install.</summary>
    internal static class AnalyticsSender
    {
        public static bool Send(QlmAnalytics analytics, string installID, string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
            => analytics.UpdateInstall(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion);
    }
}

namespace DorleNor.v10
{
    internal static partial class LicenseKeyValidator
    {
        /// <summary>The key validates on this computer (a usable permanent or evaluation key, not waiting for activation).</summary>
        public static bool Validate(QlmLicense license, string key)
        {
            license.ValidateLicense(key);
            ELicenseStatus status = license.GetStatus();
            return LicenseStatusBits.IsValid(status) && ((int)status & (int)ELicenseStatus.EKeyNeedsActivation) == 0;
        }
    }
}

namespace DorleNor
{
    internal static partial class KeyPathResolver
    {
        /// <summary>The keys in the store: the activation key and the computer key (ReadKeys, above).</summary>
        public static bool Resolve(QlmLicense license, ref string activationKey, ref string computerKey) => ReadKeys(license, ref activationKey, ref computerKey);
    }
}
