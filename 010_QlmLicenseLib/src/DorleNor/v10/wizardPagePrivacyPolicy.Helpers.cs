// Written for part 010: what the privacy-policy page (wizardPagePrivacyPolicy.cs and its designer) calls and what
// stands nowhere in the code base: its data (the wizard: the policy text, the step numbers), the finish-button text,
// the wizard's consent members, Finish and flow texts, and the small helpers ControlUtils, WizardUtils, IconUtils,
// ModernStyleValidatorUtils, ImportExportOperations, ButtonSetupHandlers and WizardCardExtension. The "modes" the
// page's NextPage tests are read as the wizard's page choices: configuration = the user registration page is shown,
// import = the online activation page is shown, export = the offline one, re-import = online activation was picked.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class wizardPagePrivacyPolicy
    {
        /// <summary>The data the page shows: the wizard it belongs to.</summary>
        private QlmWizardControl wizardPageData => wizardParent;

        /// <summary>Records what the wizard's primary button does on this page.</summary>
        private void ShowFinishButtonText(EFinishButtonAction action) => FinishButtonAction = action;
    }

    public partial class QlmWizardControl
    {
        /// <summary>The privacy policy's text (HTML), shown by the privacy-policy page.</summary>
        internal string DataBoundItem => QlmPrivacyPolicy;

        internal EPrivacyConsentStatus PrivacyConsentStatus => PrivacyConsent;

        internal void SetPrivacyConsentStatus(EPrivacyConsentStatus status) => PrivacyConsent = status;

        /// <summary>The wizard's texts, as the pages read them.</summary>
        internal WizardFlowOptions wizardFlowOptions => new WizardFlowOptions(this);

        /// <summary>Whether the page is the last of the wizard's pages (the pages' IsLastPage; H8 left it to this file).</summary>
        internal bool IsLastPage(QlmWizardPage page) => allPages.Count > 0 && allPages[allPages.Count - 1] == page;

        /// <summary>Finishing the wizard closes it (QlmClose).</summary>
        internal void Finish(object sender, EventArgs e) => OnQlmClose(sender, e);
    }

    internal sealed class WizardFlowOptions
    {
        public readonly WizardTexts wizardTexts;

        public WizardFlowOptions(QlmWizardControl wizard) { wizardTexts = new WizardTexts(wizard); }
    }

    internal sealed class WizardTexts
    {
        private readonly QlmWizardControl wizard;

        public WizardTexts(QlmWizardControl wizard) { this.wizard = wizard; }

        public string PrivacyPolicyAcceptTitle => wizard.QlmPrivacyPolicyCaption;
    }

    internal static class ControlUtils
    {
        public static QlmWizardPage GetWizardPageByTag(QlmWizardControl wizard, int step) => wizard.GetTemplatePage(step);

        public static bool CanShowValidatorForm(QlmWizardControl wizard, QlmWizardPage page) => wizard.IsLastPage(page);
    }

    internal static class WizardUtils
    {
        public static Color HdrTextColor => Color.FromArgb(21, 130, 201);
        public static Color BtnHoveringColor => Color.FromArgb(230, 242, 250);

        public static bool IsConfigurationMode(QlmWizardControl wizard) => wizard.QlmShowUserRegistrationPage;
        public static bool IsImportMode(QlmWizardControl wizard) => wizard.QlmShowOnlineActivationPage;
        public static bool IsExportMode(QlmWizardControl wizard) => wizard.QlmShowOfflineActivationPage;
        public static bool IsReimportMode(wizardPageActivationMethod page) => page.PerformOnlineActivation;
    }

    internal static class ModernStyleValidatorUtils
    {
        /// <summary>The page the wizard goes on with: the current page updates its finish button, another page is
        /// shown once the wizard is on screen. The page's PostInitialize ends with it while the wizard is set up (EndInit,
        /// or LicenseFrm's own PostInitialize before the form shows): showing the page then put it in the history before
        /// the start page (Back shown on the first page).</summary>
        public static void SetWizardProcessing(QlmWizardPage page)
        {
            QlmWizardControl wizard = page?.ParentWizard;
            if (wizard == null)
                return;
            if (wizard.CurrentPage == page)
                page.SetFinishButton();
            else if (wizard.CurrentPage != null && wizard.IsHandleCreated && wizard.Visible)
                wizard.NextPage(page, page.FinishButtonAction, true);
        }

        /// <summary>Shows the text (when there is one) over the wizard and puts the focus on the page.</summary>
        public static void ShowModalWithHotspot(QlmWizardControl wizard, QlmWizardPage page, string text, bool focusPage)
        {
            if (!string.IsNullOrEmpty(text))
                MessageBox.Show(wizard, text);
            if (focusPage)
                page.Focus();
        }
    }

    internal static class ImportExportOperations
    {
        /// <summary>Records the accepted consent with the licence server.</summary>
        public static void RunInputFolderImport(QlmWizardControl wizard) => wizard.CheckPrivacyConsent();
    }

    internal static class ButtonSetupHandlers
    {
        /// <summary>Opens the privacy policy when it is an address.</summary>
        public static void CancelImportExportPrivateFeature(QlmWizardControl wizard)
        {
            string policy = wizard.DataBoundItem;
            if (Uri.IsWellFormedUriString(policy, UriKind.Absolute))
                Process.Start(policy);
        }
    }

    internal static class IconUtils
    {
        /// <summary>The wizard's privacy-policy page image.</summary>
        public static Image GetImageFromResource(QlmWizardControl wizard, string name) => wizard.QlmPrivacyPolicyPageTitleImage;

        /// <summary>The image among this assembly's manifest resources whose name holds the given name, or null.</summary>
        public static Image IutGetResourceFullManifestImageAsIcon(string key, string name)
        {
            var assembly = typeof(IconUtils).Assembly;
            string resource = assembly.GetManifestResourceNames().FirstOrDefault(r => r.Contains(name));
            return resource == null ? null : Image.FromStream(assembly.GetManifestResourceStream(resource));
        }
    }

    internal static class WizardCardExtension
    {
        public static void ApplyNormalCardSurface(QlmWizardPage page) => page.BackColor = SystemColors.Window;
    }
}
