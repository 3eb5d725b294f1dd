// Written for part 010: the helpers that the wizard's licensing piece (010 QlmWizardControl.Licensing.cs) calls first and
// that stand nowhere in the code base (those that stand are named at the call: the hardware readers of QlmHardware,
// QlmLicense.GetBindingFromFeature, the wizard's SetPictureImage): string and flag tests over the licence status, the
// Try/Buy Now button settings (QlmTryButtonVisibility, QlmBuyNowButtonVisibility), design time (012's copy of the
// wizard: LicenseManager.UsageMode, or a Visual Studio process), and the offline page's two icons under the names the
// wizard gives them (012's page calls them InfoIcon and StatusIcon).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class wizardPageOfflineActivation
    {
        internal PictureBox statusIcon { get { return InfoIcon; } }

        internal PictureBox iconBox { get { return StatusIcon; } }
    }

    internal static class StringEmptyChecker
    {
        public static bool IsNullOrEmpty(string value) => string.IsNullOrEmpty(value);
        public static bool IsEmpty(string value) => string.IsNullOrEmpty(value);
        public static bool uyw(string value) => string.IsNullOrEmpty(value);
    }

    internal static class BoolSetter
    {
        public static void SetVisible(Control c, bool value) => c.Visible = value;
        /// <summary>Enables a control (the back button, the page shown).</summary>
        public static void anma(Control c, bool value) => c.Enabled = value;
    }

    /// <summary>The Buy Now button's setting (SecondaryButton).</summary>
    internal static class ButtonVisibilityReader { public static QlmWizardControl.EShowButton Read(QlmWizardControl w) => w.QlmBuyNowButtonVisibility; }

    /// <summary>The Try button's setting (PrimaryButton).</summary>
    internal static class ButtonModeReader { public static QlmWizardControl.EShowButton Read(QlmWizardControl w) => w.QlmTryButtonVisibility; }

    /// <summary>Design time as the licence manager reports it.</summary>
    internal static class LicenseStateChecker3 { public static bool Check(QlmWizardControl w) => LicenseManager.UsageMode == LicenseUsageMode.Designtime; }

    internal static class DesignModeChecker
    {
        /// <summary>Design time in a process the licence manager doesn't report: Visual Studio's.</summary>
        public static bool IsDesignMode(QlmWizardControl w)
        {
            string path = Application.ExecutablePath.ToLowerInvariant();
            return (w.Site != null && w.Site.DesignMode) || path.IndexOf("devenv", StringComparison.Ordinal) != -1 || path.IndexOf("visualstudio", StringComparison.Ordinal) != -1;
        }

        public static bool arbc(QlmWizardControl w) => IsDesignMode(w);

        /// <summary>Run when QlmCloseFormOnFinish is set outside design time; the setting is only stored, so there is
        /// nothing to check.</summary>
        public static void RunDesignTimeValidations(QlmWizardControl w)
        {
        }
    }

    internal static class KeyStatusChecker
    {
        public static bool HasStatus(QlmWizardControl w, ELicenseStatus status, ELicenseStatus flag) => (status & flag) == flag;
        public static bool Check(QlmWizardControl w, ELicenseStatus status, ELicenseStatus flag) => HasStatus(w, status, flag);
        public static bool Is(QlmWizardControl w, ELicenseStatus status, ELicenseStatus flag) => HasStatus(w, status, flag);
    }

    /// <summary>A trial (evaluation) key.</summary>
    internal static class LicenseStatusCheck { public static bool Check(QlmWizardControl w, ELicenseStatus status) => (status & ELicenseStatus.EKeyDemo) == ELicenseStatus.EKeyDemo; }

    /// <summary>A key whose days the welcome page counts: an evaluation key (to the engine, any key with an end date).</summary>
    internal static class ActivationChecker { public static bool Check(QlmWizardControl w, ELicenseStatus status) => (status & ELicenseStatus.EKeyDemo) != 0; }

    /// <summary>The welcome page's remaining-days display (progress bar and label) shows only for an activated key.</summary>
    internal static class ButtonStateSetter
    {
        public static void Set(QlmWizardControl w, bool value) => w.SetWelcomeButtons(value);
        public static void SetState(QlmWizardControl w, bool value) => w.SetWelcomeButtons(value);
    }

    internal static class ActivationReset { public static void Reset(QlmWizardControl w) => w.activated = false; }

    /// <summary>Whether the wizard offers a trial.</summary>
    internal static class AvailabilityChecker { public static bool IsAvailable(QlmWizardControl w) => w.trialAllowed; }

    internal static class BuyNowOpener
    {
        public static void Update(QlmWizardControl w) => w.UpdateBuyNowLink();

        /// <summary>Opens the Buy Now address through the shell and raises the wizard's Buy Now event.</summary>
        public static void Open(QlmWizardControl w)
        {
            if (!string.IsNullOrEmpty(w.QlmBuyNowUrl))
            {
                try
                {
                    Process.Start(new ProcessStartInfo(w.QlmBuyNowUrl) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message);
                }
            }
            w.OnQlmBuyNow(w, EventArgs.Empty);
        }
    }

    internal static class PageResetter
    {
        public static void Reset(wizardPageWelcome page)
        {
            if (page != null)
            {
                TextSetter.SetText(page.subtitleLabel, string.Empty);
            }
        }
    }

    internal static class DefaultTextProvider { public static string GetText() => "Enter your activation key to activate the product."; }

    // The wizard has no user-name domain setting: no prefix or suffix is added to a user name.
    internal static class DomainFlagChecker { public static bool Check(QlmWizardControl w) => false; }
    internal static class PrefixProvider { public static string GetPrefix(QlmWizardControl w) => string.Empty; }
    internal static class SuffixProvider { public static string GetSuffix(QlmWizardControl w) => string.Empty; }

    /// <summary>An evaluation key is valid under a trial model.</summary>
    internal static class ModelEvaluator
    {
        public static bool Evaluate(QlmAspService.ELicenseModel model) =>
            model == QlmAspService.ELicenseModel.trial || model == QlmAspService.ELicenseModel.trial_floating || model == QlmAspService.ELicenseModel.trial_cloud;
    }

    /// <summary>An evaluation key is valid under a model that ends (trial or subscription).</summary>
    internal static class ModelStateChecker
    {
        public static bool Check(QlmAspService.ELicenseModel model) =>
            ModelEvaluator.Evaluate(model) || model == QlmAspService.ELicenseModel.subscription || model == QlmAspService.ELicenseModel.subscription_floating || model == QlmAspService.ELicenseModel.subscription_cloud;
    }

    /// <summary>The identifier of the Docker container the program runs in (its host name), else empty.</summary>
    internal static class ContainerReader
    {
        public static string Read(QlmHardware hardware) => hardware.RunningInDockerContainer() ? hardware.GetMachineName() : string.Empty;
    }

    /// <summary>The licence's type (the offline check asks whether it is one that activates).</summary>
    internal static class LicenseNameReader { public static ELicenseType Read(QlmLicense license) => license.LicenseType; }
}
