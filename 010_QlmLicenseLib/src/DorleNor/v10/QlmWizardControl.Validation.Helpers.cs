// Written for part 010: the one-line helpers that QlmWizardControl.Validation.cs (licence validation, the remaining-days bar,
// the result messages) first calls, and that stand nowhere in the code base. They are nested in the wizard because
// several forward to its private members (ApplyLicenseStatus, InitializeLicense, SetProgressValue, SetProgressStep,
// UpdateTrialButton, UpdateRemainingDays, ShowActivationMessage, IsTrue). The same helpers serve the wizard's other
// pieces (.5, .6, .16, .Licensing), in the call shapes they use. Also here: the offline page's messageLabel, which is
// its StatusLabel. LicenseStatusReader3.GetStatus was pointed at the built LicenseStatusReader3.ReadStatus.
using System;
using System.Drawing;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>The date an expiry is compared with (the OLE automation epoch, the library's "no date").</summary>
        private DateTime referenceDate = new DateTime(1899, 12, 30);

        // Activation and status.
        private static class ActivationStarter
        {
            public static void Start(QlmWizardControl w) => w.InitializeLicense();
            public static void aqus(QlmWizardControl w) => Start(w);
        }
        private static class ActivationRequester2
        {
            public static void Request(QlmWizardControl w, bool bindPages, bool updateAllPages, string key, ref string message) => w.ApplyLicenseStatus(bindPages, updateAllPages, key, out message);
        }
        private static class ActivationFlagSetter { public static void SetFlag(QlmWizardControl w, bool value) => w.IsActivated = value; }
        private static class ActivationVerifier2 { public static bool Verify(QlmLicense license, ELicenseType type) => QlmUtility.RequiresActivation(license, type); }
        private static class LicenseActivator4
        {
            public static string Activate(QlmWizardControl w, QlmLicense license, string key, bool skipWrites, bool skipExpiryValidation) => license.ValidateLicenseEx2(key, w.GetComputerIdentifier(key), skipWrites, skipExpiryValidation);
        }
        private static class LicenseTypeReader
        {
            public static ELicenseType GetLicenseType(QlmLicense license) => license.LicenseType;
            public static ELicenseType Read(QlmLicense license) => license.LicenseType;
        }
        private static class StatusFlagTester { public static bool Test(QlmWizardControl w, int status, int flag) => w.IsTrue(status, flag); }
        private static class FlagResolver { public static bool Resolve(QlmWizardControl w) => w.trialAllowed; }
        private static class LicenseStatusSetter2 { public static void SetStatus(QlmWizardControl w, ELicenseStatus status) => w.SetLicenseStatus(status); }
        private static class LicenseStatusApplier { public static void Apply(QlmWizardControl w, ELicenseStatus status) => w.UpdateTrialButton(status); }
        private static class LicenseCleaner { public static void Clean(QlmWizardControl w, QlmLicense license) => w.UpdateRemainingDays(license); }
        private static class LicenseMessageGetter
        {
            public static string GetMessage(QlmWizardControl w) => w.QlmMessageTrial;
            public static string Get(QlmWizardControl w) => w.QlmMessageTrial;
        }
        private static class OfflineKeyProvider { public static string GetKey(QlmWizardControl w, string key) => w.FormatKey(key); }
        private static class GuidGenerator { public static string Generate() => Guid.NewGuid().ToString(); }

        // The pages' images: 48 px on the result icons (PageBinder), 24 px on the activation icons (PageUpdater).
        private static class PageUpdater { public static void Update(QlmWizardControl w, Image image, bool updateAllPages) => w.SetActivationImages(image, updateAllPages); }
        private static class PageBinderSource
        {
            public static Image GetSource(QlmWizardControl w) => w.QlmResultSuccessImage48;
            public static Image Get(QlmWizardControl w) => w.QlmResultSuccessImage48;
        }
        private static class PageUpdaterSource
        {
            public static Image GetSource(QlmWizardControl w) => w.QlmResultSuccessImage24;
            public static Image Get(QlmWizardControl w) => w.QlmResultSuccessImage24;
        }
        private static class ProductKeyGetter { public static Image GetKey(QlmWizardControl w) => w.QlmResultWarningImage24; }
        private static class MessageWriter { public static void Write(QlmWizardControl w, string message, bool updateAllPages) => w.ShowActivationMessage(message, updateAllPages); }
        private static class TextClearer { public static void Clear(QlmWizardControl w, string text, bool updateAllPages) => w.SetStatusText(text, updateAllPages); }
        private static class TooltipSetter { public static void SetToolTip(ToolTip toolTip, Control control, string text) => toolTip.SetToolTip(control, text); }
        private static class MessageBoxShower { public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon); }
        private static class ExceptionStackFormatter { public static string Format(Exception ex) => ex.StackTrace; }

        // The progress bar of the welcome page: its maximum is the licence's days, its value the days left.
        private static class PageHandleReader { public static int Read(ProgressBar bar) => bar.Maximum; }
        private static class PageHandleWriter { public static void Write(ProgressBar bar, int value) => bar.Maximum = value; }
        private static class PageHandleSetter { public static void Set(ProgressBar bar, int value) => bar.Value = value; }
        private static class PageHandleCounter { public static int GetCount(ProgressBar bar) => bar.Value; }
        private static class PageRefresher { public static void Refresh(Control control) => control.Refresh(); }
        private static class ProgressSetter { public static void SetProgress(QlmWizardControl w, int value) => w.SetProgressValue(value); }
        private static class CountSetter { public static void SetCount(QlmWizardControl w, int count) => w.SetProgressStep(count); }
        private static class ProductNameGetter { public static string GetName(QlmWizardControl w) => w.QlmMessageRemainingDays; }
        private static class ProductNameSource { public static string GetName() => "{0} of {1} days remain for your license."; }

        // A fresh licence defined like the wizard's, for the days of its key.
        private static class LicenseLoader2 { public static QlmWizardControl Load(QlmWizardControl w) => w; }
        private static class LicenseFileReader { public static QlmLicense Read(QlmWizardControl w) => new QlmLicense(); }
        private static class LicenseDataSetter
        {
            public static bool Set(QlmLicense license, int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey) => license.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
        }
        private static class LicenseNameGetter { public static int GetName(QlmWizardControl w) => w.QlmProductID; }
        private static class LicenseEmailGetter { public static string GetEmail(QlmWizardControl w) => w.QlmProductName; }
        private static class LicenseKeyValueGetter { public static int GetValue(QlmWizardControl w) => w.QlmMajorVersion; }
        private static class LicenseDateGetter { public static int GetDate(QlmWizardControl w) => w.QlmMinorVersion; }
        private static class LicenseCountGetter
        {
            public static string GetCount(QlmWizardControl w) => w.QlmPublicKey;
            /// <summary>The type of the wizard's licence (.5's offline activation tests it with OfflineEnabledCheck).</summary>
            public static ELicenseType Get(QlmWizardControl w) => w.license != null ? w.license.LicenseType : default(ELicenseType);
        }
        private static class LicenseInfoSetter { public static void Set(QlmLicense license, string publicKey) => license.PublicKey = publicKey; }
        private static class EngineNameGetter { public static string GetName(QlmWizardControl w) => w.QlmVersion; }
        private static class PersistenceSetter { public static void Set(QlmLicense license, string version) => license.Version = version; }
        private static class EngineSetter { public static void SetEngine(QlmLicense license, ELicenseEngineLibrary engine) => license.LicenseEngineLibrary = engine; }
        private static class KeyStore { public static string Store(QlmLicense license, string activationKey) => license.ValidateLicense(activationKey); }
        private static class LicenseCountReader { public static int GetCount(QlmLicense license) => license.Duration; }
        private static class CountReader { public static int GetCount(QlmLicense license) => license.DaysLeft; }
        private static class DefaultCountGetter { public static int GetCount(QlmWizardControl w) => w.QlmTrialKeyDuration; }
        private static class ExpiryDateReader { public static DateTime GetExpiryDate(QlmLicense license) => license.ExpiryDate; }
        private static class LicenseDateReader2 { public static DateTime GetDate(QlmLicense license) => license.InstallationDate; }
        private static class DateComparer3 { public static bool AreEqual(DateTime a, DateTime b) => a == b; }
        private static class DateChecker { public static bool AreEqual(DateTime a, DateTime b) => a == b; }
        private static class DateDifference { public static TimeSpan Subtract(DateTime a, DateTime b) => a - b; }
        private static class Clock { public static DateTime Now() => DateTime.Now; }
        private static class TimeSpanConverter { public static double ToDays(ref TimeSpan timeSpan) => timeSpan.TotalDays; }
    }

    public partial class wizardPageOfflineActivation
    {
        /// <summary>The page's result line.</summary>
        internal Label messageLabel => StatusLabel;
    }
}
