// Written for part 010: the wizard members that QlmWizardControl.LicenseActivation.cs (online activation, LoadKeys, the proxy settings)
// calls and that stand nowhere in the code base under any name: the result colours and texts, the key formatting, the
// reference-count look-ups and the library's IsMacOS test. Calls whose member stands under another name were pointed
// at it in QlmWizardControl.LicenseActivation.cs instead (ComputerID -> GetComputerIdentifier, UserData -> QlmUserData, WebServiceUrl ->
// QlmWebServiceUrl, BuyNowUrl -> QlmBuyNowUrl, IncrementActivationCountMethod -> QlmIncrementActivationCount,
// UseEmailAsKey -> QlmShowCustomerEmailInsteadOfActivationKey, UseRegisteredUser -> QlmShowUserRegistrationPage,
// DemoLicenseMessage -> QlmMessageTrial, SetActivationKeyText -> UpdatePageText, SetResultText ->
// ShowActivationMessage, SetResultImage -> SetResultImages, SuccessImage/FailureImage -> QlmResultSuccessImage48/
// QlmResultErrorImage48, ResolveComputerID -> GetComputerIdentifier, EncryptionKey -> encryptionKey,
// EComputerType.Desktop -> PC, General.SecureStringToString/StringToSecureString -> IsLangResource,
// General.DecryptString -> EncryptUtils.Decrypt).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>The text colour of a failed result (SuccessColor, the wizard's result colour, is H8's piece).</summary>
        private Color FailureColor => Color.Firebrick;
        /// <summary>The result colour before the first result coloured the labels QlmForeColorResult reads (SuccessColor).</summary>
        private Color? resultColor;

        /// <summary>The computer name sent with an activation (and shown by the QR code dialog), when the wizard is set to capture it.</summary>
        internal string ComputerName => QlmCaptureComputerName ? Environment.MachineName : string.Empty;

        private bool IsCloudLicense => license != null && license.IsCloudLicense;

        private bool IsLicenseInitialized => license != null;

        /// <summary>The computer key is kept off the deactivation page while the wizard asks for an activation key.</summary>
        private bool IsDeactivationKeyLocked => showOfflineActivationKey;

        /// <summary>The key field is not editable while an activation runs.</summary>
        private bool IsKeyReadOnly => isActivating;

        /// <summary>The activation key stored on this computer by an earlier activation.</summary>
        private string StoredActivationKey
        {
            get
            {
                string storedActivationKey = string.Empty;
                string storedComputerKey = string.Empty;
                if (license != null)
                    license.ReadKeys(ref storedActivationKey, ref storedComputerKey);
                return storedActivationKey;
            }
        }

        /// <summary>Shows the key in the pages' key fields (UpdatePageText; called so by QlmWizardControl.LicenseProperties's helpers).</summary>
        internal void SetActivationKeyText(string text) => UpdatePageText(text);

        /// <summary>Before an activation the saved proxy settings are applied to the licence.</summary>
        private void PrepareActivation() => ApplyProxySettings();

        private void OnActivationSucceeded() => IsActivated = true;

        /// <summary>Raises QlmActivate once the result texts and keys of an activation are set.</summary>
        private void CompleteActivation() => OnQlmActivate(this, EventArgs.Empty);

        /// <summary>Shows the days of the activated licence on the welcome page.</summary>
        private void CleanupLicense(QlmLicenseLib.QlmLicense qlmLicense) => UpdateRemainingDays(qlmLicense);

        private void SetLicenseStatus(ELicenseStatus status) => RefreshButtons(status);

        private void ResetActivation() => SetLicenseStatus((ELicenseStatus)licenseStatus);

        private void ResetKeyText(string message) => ShowLicenseResult(message, true);

        private void RefreshWizard() => UpdateNavigationButtons();

        private void SetButtonState(bool enabled) => buttonNext.Enabled = enabled;

        private void SetResultColor(Color color, bool updateStatusOfAllPages)
        {
            if (resultColor == null) resultColor = QlmForeColorResult;
            if (welcomePage != null)
                welcomePage.subtitleLabel.ForeColor = color;
            if (updateStatusOfAllPages)
            {
                onlineActivationPage.messageLabel.ForeColor = color;
                offlineActivationPage.messageLabel.ForeColor = color;
            }
        }

        private void SetDetailsText(string text, bool updateStatusOfAllPages)
        {
            if (updateStatusOfAllPages)
                deactivationPage.detailLabel.Text = text;
        }

        private void SetStatusText(string text, bool updateStatusOfAllPages) => statusLabel.Text = text;

        /// <summary>Groups the key as the wizard is set to (QlmFormatLicenseKey and its group sizes).</summary>
        private string FormatKey(string key)
        {
            if (!formatLicenseKey || string.IsNullOrEmpty(key))
                return key;
            return QlmUtility.FormatLicenseKey(key, formatLicenseKeyGroupSize, formatLicenseKeyMaxGroupSize);
        }

        /// <summary>ProcessLicenseActivation with the results handed back by reference.</summary>
        private bool ValidateLicenseKey(string key, bool verifyActivation, bool bindPages, bool updateAllPages, ref bool isValid, ref string message, ref bool pendingActivation)
        {
            return ProcessLicenseActivation(key, verifyActivation, bindPages, updateAllPages, out isValid, out message, out pendingActivation);
        }
    }

    /// <summary>How often the wizard has activated with an e-mail, user name or key (the referenceCount field).</summary>
    internal static class ReferenceCountExtensions
    {
        public static int GetReferenceCount(this Dictionary<string, ReferenceCount> counts, string key)
        {
            ReferenceCount count;
            return counts.TryGetValue(key ?? string.Empty, out count) ? count.Count : 0;
        }

        public static void IncreaseReferenceCount(this Dictionary<string, ReferenceCount> counts, string key)
        {
            key = key ?? string.Empty;
            ReferenceCount count;
            if (!counts.TryGetValue(key, out count))
            {
                count = new ReferenceCount();
                counts[key] = count;
            }
            count.Count++;
        }
    }
}

namespace QlmLicenseLib
{
    internal static class General
    {
        public static bool IsMacOS => RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
    }
}
