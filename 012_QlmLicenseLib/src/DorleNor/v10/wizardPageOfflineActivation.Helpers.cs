// Written for part 012: the one-line helpers the offline activation page (part 012's wizardPageOfflineActivation, built
// with part 010's wizard) calls and that stand nowhere in the code base, written from their calls: each hands on to
// the wizard member of part 010 that does the same (the page was written against part 012's wizard, whose members
// part 010's wizard holds under other names: ProcessLicenseActivation, ActivateOffline, GetActivationText, the
// theme colours and fonts that wizardPopupForm.InitSettings takes, in its order...). The page's texts are plain;
// its images are the wizard's resources. Also the wizard's canClose flag (part 012's wizard's name for part 010's
// canGoBack, set at the same places: the finish button offers Cancel until an activation completes) and
// LastKeyInput (the key text last typed, which the wizard's deactivation event reports).
using System;
using System.Drawing;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>False until an activation completes: the page's finish button offers Cancel while it is false
        /// (012's wizard sets canClose where 010's sets canGoBack).</summary>
        internal bool canClose { get { return canGoBack; } set { canGoBack = value; } }

        /// <summary>The key text last typed on the offline page (the deactivation event's message).</summary>
        internal string LastKeyInput
        {
            get { return lastKeyInput; }
            set { lastKeyInput = value; }
        }
    }

    // The wizard the page belongs to (null until the page is initialized).
    internal static class PageWizardProvider { public static QlmWizardControl GetWizard(QlmWizardPage page) => page.ParentWizard; }

    // The page's texts.
    internal static class HeadingTextProvider { public static string Get() => "Offline Activation"; }
    internal static class ActivationKeyLabelTextProvider { public static string GetText() => "Enter your Activation Key:"; }
    internal static class Step1TextProvider { public static string Get() => "Step 1: Send this Computer ID to get your Computer Key."; }
    internal static class Step2TextProvider { public static string Get() => "Step 2: Enter your Computer Key:"; }
    internal static class ScanLinkTextProvider { public static string GetText() => "Scan QR Code"; }
    internal static class ScanMessageProvider { public static string Get() => "Enter your Activation Key first."; }
    internal static class OfflinePageCaptionProvider { public static string GetTitle(QlmWizardControl wizard) => wizard.QlmOfflineActivationPageCaption; }
    internal static class WizardCaptionProvider { public static string Get(QlmWizardControl wizard) => wizard.QlmProductName; }

    // The page's images and colours.
    internal static class LogoImageProvider { public static Image Get() => Properties.Resources.cloud_offline_32x32_blue; }
    internal static class HelpImageProvider { public static Image GetImage() => Properties.Resources.Help; }
    internal static class InformationImageProvider { public static Image GetImage() => Properties.Resources.Information; }
    internal static class SkinnedImageProvider { public static Image ThemeImage(QlmWizardControl wizard, Image image) => wizard.GetSkinnedImage(image); }
    internal static class LinkColorProvider { public static Color Get() => SystemColors.HotTrack; }
    internal static partial class ButtonColorProvider { public static Color Get() => SystemColors.HotTrack; }

    // The finish button: its texts, the last-page test, the button text and the page's action.
    internal static class FinishButtonTextProvider { public static string Get() => QlmWizardPage.FinishButtonText; }
    internal static class NextButtonTextProvider { public static string Get() => QlmWizardPage.NextButtonText; }
    internal static class LastPageTester { public static bool IsLastPage(QlmWizardControl wizard, QlmWizardPage page) => wizard.IsLastPage(page); }
    internal static class FinishButtonUpdater
    {
        public static void SetButtonText(QlmWizardControl wizard, QlmWizardPage page, string text, bool enabled) => wizard.UpdateFinishButton(page, text, enabled);
    }
    internal static class PageFinishActionSetter
    {
        // Only the action is set: the page's SetFinishButton calls this, so SetFinishButtonAction would call it again.
        public static void SetAction(QlmWizardPage page, QlmWizardPage.EFinishButtonAction action) => page.FinishButtonAction = action;
    }

    /// <summary>Widens the button to its caption times the factor (never below its minimum width).</summary>
    internal static class ButtonLayoutHelper
    {
        public static void Arrange(QlmWizardControl wizard, QlmButton button, double factor)
        {
            Size text = TextRenderer.MeasureText(button.Text, button.Font);
            button.Width = Math.Max(button.MinimumSize.Width, (int)(text.Width * factor));
        }
    }

    // The activation: the key text typed (recorded, checked), the activation itself, its completion, the licence
    // state and the stored keys.
    internal static class ActivationTextProvider { public static string GetText(QlmWizardControl wizard) => wizard.GetActivationText(); }
    internal static class ScannedTextRecorder { public static void Record(QlmWizardControl wizard, string text) => wizard.LastKeyInput = text; }

    /// <summary>The recorded text is a key when, trimmed, it is not empty and the wizard's licence does not find it
    /// invalid (for this product or version).</summary>
    internal static class ScannedTextValidator
    {
        public static bool IsValid(QlmWizardControl wizard)
        {
            string key = wizard.LastKeyInput == null ? string.Empty : wizard.LastKeyInput.Trim();
            if (key.Length == 0 || wizard.license == null)
                return false;
            wizard.license.ValidateLicenseEx(key, wizard.GetComputerIdentifier(key));
            ELicenseStatus status = wizard.license.GetStatus();
            return !QlmWizardControl.HasLicenseStatus(status, ELicenseStatus.EKeyInvalid)
                && !QlmWizardControl.HasLicenseStatus(status, ELicenseStatus.EKeyProductInvalid)
                && !QlmWizardControl.HasLicenseStatus(status, ELicenseStatus.EKeyVersionInvalid);
        }
    }

    internal static class OfflineActivationRunner
    {
        public static bool Activate(QlmWizardControl wizard, string key, bool verifyActivation, bool bindPages, bool updateAllPages,
            ref bool isValid, ref string message, ref bool pendingActivation)
        {
            return wizard.ProcessLicenseActivation(key, verifyActivation, bindPages, updateAllPages, out isValid, out message, out pendingActivation);
        }
    }

    internal static class ActivationCompletionHandler { public static void Complete(QlmWizardControl wizard) => wizard.canClose = true; }
    internal static class LicenseStateRefresher { public static void Refresh(QlmWizardControl wizard) => wizard.licenseStatus = (int)wizard.license.GetStatus(); }

    internal static class LicenseKeyStorer
    {
        /// <summary>Stores the activated key with the computer key (the page's secondary box).</summary>
        public static void Store(QlmWizardControl wizard, string activationKey, string computerKey) => wizard.license.StoreKeys(activationKey, computerKey);

        /// <summary>The register-user page's call: stores the keys with the e-mail address; false with the message
        /// when storing fails.</summary>
        public static bool StoreKeys(QlmLicense license, string computerKey, string activationKey, string email,
            ref bool userLevelResult, ref bool machineLevelResult, ref string errorMessage)
        {
            return license.StoreKeysEx2(activationKey, computerKey, email, out userLevelResult, out machineLevelResult, out errorMessage);
        }
    }

    // The buttons and links: activate, help, the how-to link and its address.
    internal static class WizardEventForwarder { public static void ForwardActivateClick(QlmWizardControl wizard, object sender, EventArgs e) => wizard.ActivateOffline(sender, e); }
    internal static class WizardHelpLauncher { public static void Show(QlmWizardControl wizard) => wizard.ShowHelp(); }
    internal static class WizardLinkForwarder
    {
        public static void ForwardHelpClick(QlmWizardControl wizard, object sender, LinkLabelLinkClickedEventArgs e) => wizard.OnQlmHowToGetComputerKey(sender, e);
    }
    internal static class HelpUrlProvider { public static string Get(QlmWizardControl wizard) => wizard.QlmHowToGetComputerKeyUrl; }
    // Environment variables expanded, as the property says (009's copy of 012's other SelfHolder1882 call expands them).
    internal static class UrlVariableExpander { public static string Format(string url) => Environment.ExpandEnvironmentVariables(url); }

    // The QR code form: the licence server address it builds its page address from, its title (empty: the form's
    // own), the download options, and the wizard's theme in the order of wizardPopupForm.InitSettings.
    internal static class ScanSourceProvider { public static string Get(QlmWizardControl wizard) => wizard.QlmLicenseServerUrl; }
    internal static class ScanFormSource { public static string Get(QlmWizardControl wizard) => wizard.QlmLicenseServerUrl; }
    internal static class ScanFormOptions { public static string Get() => string.Empty; }
    internal static class ScanFormCaption { public static bool Get(QlmWizardControl wizard) => wizard.QlmDownloadLicenseFile; }
    internal static class ScanFormIcon { public static bool Get(QlmWizardControl wizard) => wizard.QlmDownloadProductProperties; }
    internal static class ScanFormBackColor { public static Color Get(QlmWizardControl w) => w.QlmFormBackColor; }
    internal static class ScanFormHeaderBackColor { public static Color Get(QlmWizardControl w) => w.QlmFormHeaderBackColor; }
    internal static class ScanFormHeaderForeColor { public static Color Get(QlmWizardControl w) => w.QlmFormHeaderForeColor; }
    internal static class ScanFormLeftPanelColor { public static Color Get(QlmWizardControl w) => w.QlmFormLeftPanelColor; }
    internal static class ScanFormFooterColor { public static Color Get(QlmWizardControl w) => w.QlmFormFooterColor; }
    internal static class ScanFormControlsForeColor { public static Color Get(QlmWizardControl w) => w.QlmForeColorControls; }
    internal static class ScanFormTextForeColor { public static Color Get(QlmWizardControl w) => w.QlmForeColorText; }
    internal static class ScanFormResultForeColor { public static Color Get(QlmWizardControl w) => w.QlmForeColorResult; }
    internal static class ScanFormButtonsBackColor { public static Color Get(QlmWizardControl w) => w.QlmBackColorButtons; }
    internal static class ScanFormButtonsForeColor { public static Color Get(QlmWizardControl w) => w.QlmForeColorButtons; }
    internal static class ScanFormButtonsHoverBackColor { public static Color Get(QlmWizardControl w) => w.QlmHoverBackColorButtons; }
    internal static class ScanFormButtonsHoverForeColor { public static Color Get(QlmWizardControl w) => w.QlmHoverForeColorButtons; }
    internal static class ScanFormHoverColor { public static Color Get(QlmWizardControl w) => w.QlmHoverColor; }
    internal static class ScanFormTextBackColor { public static Color Get(QlmWizardControl w) => w.QlmBackColorText; }
    internal static class ScanFormTextBorderColor { public static Color Get(QlmWizardControl w) => w.QlmBorderColorText; }
    internal static class ScanFormButtonsFont { public static Font Get(QlmWizardControl w) => w.QlmFontButtons; }
    internal static class ScanFormLabelsFont { public static Font Get(QlmWizardControl w) => w.QlmFontLabels; }
    internal static class ScanFormTextFont { public static Font Get(QlmWizardControl w) => w.QlmFontText; }
    internal static class ScanFormButtonsBorderColor { public static Color Get(QlmWizardControl w) => w.QlmBorderColorButtons; }
    internal static class ScanFormButtonBorderRadius { public static int Get(QlmWizardControl w) => w.QlmButtonBorderRadius; }
    internal static class ScanFormTextFieldBorderRadius { public static int Get(QlmWizardControl w) => w.QlmTextFieldBorderRadius; }
    internal static class PopupFormThemeApplier
    {
        public static void ApplyTheme(wizardPopupForm form, Color formBackColor, Color formHeaderBackColor, Color formHeaderForeColor,
            Color formLeftPanelColor, Color formFooterColor, Color foreColorControls, Color foreColorText, Color foreColorResult,
            Color backColorButtons, Color foreColorButtons, Color hoverBackColorButtons, Color hoverForeColorButtons, Color hoverColor,
            Color backColorText, Color borderColorText, Font buttonsFont, Font labelsFont, Font textFont,
            Color? borderColorButtons, int? buttonBorderRadius, int? textFieldBorderRadius)
        {
            form.InitSettings(formBackColor, formHeaderBackColor, formHeaderForeColor, formLeftPanelColor, formFooterColor,
                foreColorControls, foreColorText, foreColorResult, backColorButtons, foreColorButtons, hoverBackColorButtons,
                hoverForeColorButtons, hoverColor, backColorText, borderColorText, buttonsFont, labelsFont, textFont,
                borderColorButtons, buttonBorderRadius, textFieldBorderRadius);
        }
    }
}
