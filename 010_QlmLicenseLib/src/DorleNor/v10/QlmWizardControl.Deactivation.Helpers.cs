// Written for part 010: the one-line helpers that QlmWizardControl.Deactivation.cs (DeactivateLicense, SubmitLicenseRequest,
// IsDesignMode and the handler events) calls and that stand nowhere in the code base; each calls the library or
// wizard member its name and call shape name (012's QlmWizardControl.OfflineActivation.cs, a repeat not built, makes the same
// calls under plain names). TextResolver is shared with QlmWizardControl.Navigation/.ActivationMethods/.Licensing.cs.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    /// <summary>The computer identifier a key is bound to (012: GetComputerId).</summary>
    internal static class TextResolver
    {
        internal static string Resolve(QlmWizardControl wizard, string activationKey) { return wizard.GetComputerIdentifier(activationKey); }

    }

    /// <summary>Keys are read from the store before deactivating when the wizard keeps them in a file.</summary>
    internal static class KeyPathOption
    {
        internal static bool IsEnabled(QlmWizardControl wizard)
        {
            return wizard.QlmStoreKeysLocation == EStoreKeysTo.EFile || wizard.QlmStoreKeysLocation == EStoreKeysTo.EFileCommonData;
        }
    }

    /// <summary>Adds a line to a message, with a line break only when the message already holds text.</summary>
    internal static class MessageAppender
    {
        internal static string Append(QlmWizardControl wizard, string message, string text)
        {
            if (string.IsNullOrEmpty(message)) return text ?? string.Empty;
            if (string.IsNullOrEmpty(text)) return message;
            return message + Environment.NewLine + text;
        }
    }

    internal static class InvalidKeyMessage { internal static string Get() { return "The activation key is not valid."; } }

    internal static class DeactivatedMessage { internal static string Get() { return "The licence was deactivated."; } }

    internal static class AlreadyDeactivatedMessage { internal static string Get() { return "The licence is already deactivated on this computer."; } }

    internal static class DeactivationFailedMessage { internal static string Get() { return "The licence could not be deactivated."; } }

    internal static class PromptText { internal static string Get() { return "The licence server cannot be reached. Deactivate by scanning a QR code with a mobile device (Yes) or on the web page (No)?"; } }

    internal static class PromptCaption { internal static string Get() { return Application.ProductName; } }

    /// <summary>The floating seat is released when the wizard offers floating licences.</summary>
    internal static class FloatingLicenseOption { internal static bool IsEnabled(QlmWizardControl wizard) { return wizard.QlmShowFloatingLicensePage; } }

    internal static class FloatingLicenseFactory
    {
        internal static QlmFloatingLicenseMgr Create(string nodeName, QlmLicense license) { return new QlmFloatingLicenseMgr(nodeName, license); }
    }

    internal static class FloatingLicenseReader
    {
        internal static void ReadKey(QlmFloatingLicenseMgr manager, ref string activationKey) { activationKey = manager.GetActivationKey(); }
    }

    /// <summary>Releases the seat this node holds; the manager's message is the error when the release fails.</summary>
    internal static class FloatingLicenseReleaser
    {
        internal static void Release(QlmWizardControl wizard, string activationKey, ref string errorMessage)
        {
            QlmFloatingBase floating = wizard.floatingLicense ?? new QlmFloatingLicenseMgr(string.Empty, wizard.license);
            string message;
            if (!floating.ReleaseFloatingLicense(floating.GetFloatingNodeName(), out message))
            {
                errorMessage = message;
            }
        }
    }

    /// <summary>True when the licence on this computer is already released (no key, or a key that needs activation).</summary>
    internal static class LicenseStatusChecker
    {
        internal static bool Check(QlmWizardControl wizard, ref string errorMessage)
        {
            try
            {
                MelleVio.ELicenseStatus status = wizard.license.GetStatus();
                return status == MelleVio.ELicenseStatus.EKeyNotFound || status == MelleVio.ELicenseStatus.EKeyNeedsActivation;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
    }

    /// <summary>The wizard downloads the licence file (first) and the product properties (second).</summary>
    internal static class DownloadLicenseFileOption { internal static bool Get(QlmWizardControl wizard) { return wizard.QlmDownloadLicenseFile; } }

    internal static class DownloadProductPropertiesOption { internal static bool Get(QlmWizardControl wizard) { return wizard.QlmDownloadProductProperties; } }

    internal static class StoredValueRemover { internal static void Remove(QlmWizardControl wizard, string name) { wizard.license.DeleteCookie(name); } }

    /// <summary>Empties the activation key box of the offline page.</summary>
    internal static class KeyTextResetter
    {
        internal static void Reset(QlmWizardControl wizard, string text)
        {
            if (wizard.offlineActivationPage != null) wizard.offlineActivationPage.KeyTextBox.Text = text;
        }
    }

    internal static class ServerAvailability
    {
        internal static bool Check(QlmLicense license, string webServiceUrl, ref string response, ref DateTime serverDate)
        {
            return license.Ping(webServiceUrl, out response, out serverDate);
        }
    }

    /// <summary>A floating key is released with the floating request mode.</summary>
    internal static class RequestModeReader { internal static bool Get(QlmWizardControl wizard) { return wizard.floatingLicenseChecked; } }

    internal static class DeactivationRequester
    {
        internal static void Send(QlmLicense license, string webServiceUrl, string activationKey, string computerID, string computerKey, bool logRelease, bool useActivationCount, ref string response)
        {
            license.ReleaseLicense(webServiceUrl, activationKey, computerID, computerKey, logRelease, useActivationCount, out response);
        }
    }

    internal static class DeactivationResponseParser
    {
        internal static bool Parse(QlmLicense license, string response, ref ILicenseInfo licenseInfo, ref string message)
        {
            return license.ParseResults(response, ref licenseInfo, ref message);
        }
    }

    internal static class ReferenceCountRemover
    {
        internal static void Remove(System.Collections.Generic.Dictionary<string, ReferenceCount> counts, string key)
        {
            if (key != null) counts.Remove(key);
        }
    }

    /// <summary>Clears the stored computer key (and the activation key when the wizard deletes it on deactivating), and the wizard's computer key when it is the one given.</summary>
    internal static class ComputerKeyRemover
    {
        internal static void Remove(QlmWizardControl wizard, string computerKey)
        {
            string error;
            wizard.license.DeleteKeysEx(wizard.QlmDeleteActivationKeyWhenDeactivating, true, false, false, out error);
            if (wizard.QlmComputerKey == computerKey) wizard.QlmComputerKey = string.Empty;
        }
    }

    /// <summary>The licence server's address, the base of the QR code's link.</summary>
    internal static class LicenseServerUrlSource { internal static string Get(QlmWizardControl wizard) { return wizard.QlmLicenseServerUrl; } }

    /// <summary>The QR code dialog's title.</summary>
    internal static class QrCodeCaptionText { internal static string Get() { return "Deactivate with a QR code"; } }

    internal static class QrCodeFormFactory
    {
        internal static QlmScanQrCodeFrm Create(QlmWizardControl wizard, string caption, string baseUrl, string webPage, bool downloadLicenseFile, bool downloadProductProperties)
        {
            return new QlmScanQrCodeFrm(wizard, caption, baseUrl, webPage, downloadLicenseFile, downloadProductProperties);
        }
    }

    /// <summary>The customer site, where a licence is deactivated by hand.</summary>
    internal static class CustomerSiteUrlSource { internal static string Get(QlmWizardControl wizard) { return wizard.QlmCustomerSiteUrl; } }

    internal static class DeactivationKeyBuilder
    {
        internal static string Build(QlmLicense license, string activationKey, string computerID, ELicenseBinding binding)
        {
            return license.CreateDeactivationCode(activationKey, computerID, binding);
        }
    }

    internal static class VerificationFormFactory
    {
        internal static QlmDeactivationVerificationFrm Create(string webPageUrl, string computerID, string deactivationCode, bool readOnly)
        {
            return new QlmDeactivationVerificationFrm(webPageUrl, computerID, deactivationCode, readOnly);
        }
    }

    /// <summary>Gives a popup dialog the wizard's colours and fonts (wizardPopupForm.InitSettings).</summary>
    internal static class FormStyler
    {
        internal static void Apply(wizardPopupForm form, Color formBackColor, Color formHeaderBackColor, Color formHeaderForeColor, Color formLeftPanelColor, Color formFooterColor,
            Color foreColorControls, Color foreColorText, Color foreColorResult, Color backColorButtons, Color foreColorButtons, Color hoverBackColorButtons,
            Color hoverForeColorButtons, Color hoverColor, Color backColorText, Color borderColorText, Font buttonsFont, Font labelsFont, Font textFont,
            Color? borderColorButtons, int? buttonBorderRadius, int? textFieldBorderRadius)
        {
            form.InitSettings(formBackColor, formHeaderBackColor, formHeaderForeColor, formLeftPanelColor, formFooterColor, foreColorControls, foreColorText,
                foreColorResult, backColorButtons, foreColorButtons, hoverBackColorButtons, hoverForeColorButtons, hoverColor, backColorText, borderColorText,
                buttonsFont, labelsFont, textFont, borderColorButtons, buttonBorderRadius, textFieldBorderRadius);
        }
    }

    // The wizard's look, in the order wizardPopupForm.InitSettings takes it.
    internal static class FormBackColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmFormBackColor; } }
    internal static class FormHeaderBackColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmFormHeaderBackColor; } }
    internal static class FormHeaderForeColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmFormHeaderForeColor; } }
    internal static class FormLeftPanelColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmFormLeftPanelColor; } }
    internal static class FormFooterColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmFormFooterColor; } }
    internal static class ControlsForeColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmForeColorControls; } }
    internal static class TextForeColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmForeColorText; } }
    internal static class ResultForeColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmForeColorResult; } }
    internal static class ButtonsBackColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmBackColorButtons; } }
    internal static class ButtonsForeColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmForeColorButtons; } }
    internal static class ButtonsHoverBackColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmHoverBackColorButtons; } }
    internal static class ButtonsHoverForeColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmHoverForeColorButtons; } }
    internal static class HoverColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmHoverColor; } }
    internal static class TextBackColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmBackColorText; } }
    internal static class TextBorderColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmBorderColorText; } }
    internal static class ButtonsFontSource { internal static Font Get(QlmWizardControl w) { return w.QlmFontButtons; } }
    internal static class LabelsFontSource { internal static Font Get(QlmWizardControl w) { return w.QlmFontLabels; } }
    internal static class TextFontSource { internal static Font Get(QlmWizardControl w) { return w.QlmFontText; } }
    internal static class ButtonsBorderColorSource { internal static Color Get(QlmWizardControl w) { return w.QlmBorderColorButtons; } }
    internal static class ButtonBorderRadiusSource { internal static int Get(QlmWizardControl w) { return w.QlmButtonBorderRadius; } }
    internal static class TextFieldBorderRadiusSource { internal static int Get(QlmWizardControl w) { return w.QlmTextFieldBorderRadius; } }

    internal static class DialogShower { internal static DialogResult Show(Form form, IWin32Window owner) { return form.ShowDialog(owner); } }

    internal static class DeactivationNotifier { internal static void Notify(QlmWizardControl wizard, object sender, EventArgs e) { wizard.OnQlmDeactivate(sender, e); } }

    internal static class UserDataReader
    {
        internal static bool Read(QlmLicense license, string name, string legacyName, int index, ref string data)
        {
            return license.ReadCookie(name, legacyName, index, out data);
        }
    }

    internal static class UserDataWriter
    {
        internal static bool Write(QlmLicense license, string data, string name, int index, ref bool userLevel, ref bool machineLevel, ref string errorMessage)
        {
            return license.StoreCookie(data, name, index, out userLevel, out machineLevel, out errorMessage);
        }
    }

    internal static class UsageModeReader { internal static LicenseUsageMode GetUsageMode() { return LicenseManager.UsageMode; } }

    internal static class DelegateCombiner { internal static Delegate Combine(Delegate a, Delegate b) { return Delegate.Combine(a, b); } }

    internal static class DelegateRemover { internal static Delegate Remove(Delegate source, Delegate value) { return Delegate.Remove(source, value); } }
}
