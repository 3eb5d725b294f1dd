// Written for part 010: what the welcome page (wizardPageWelcome.cs) calls and stands nowhere in the code base: its
// card layout and table-row removal, the update check (UpdateClient, one call on the licence engine), and the wizard's
// members it reads: page lookup, the cancel button's text, the about box, and its settings, most of them the wizard's
// own fields under the page's names (one-line forwards).
using System;
using System.Drawing;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class wizardPageWelcome
    {
        /// <summary>Keeps the card clear of the wizard's logo when the logo sits on this page (top right).</summary>
        private void AdjustCardLayout()
        {
            PictureBox vLogo = wizardParent == null ? null : wizardParent.logoPictureBox;

            if (vLogo == null || vLogo.Parent != this)
                return;

            Padding vPadding = tableLayoutPanel1.Padding;
            tableLayoutPanel1.Padding = new Padding(vPadding.Left, vPadding.Top, Math.Max(vPadding.Right, vLogo.Width + 10), vPadding.Bottom);
        }

        /// <summary>Removes a row of the table: its controls go, the rows below move up one.</summary>
        private static void RemoveTableRow(TableLayoutPanel panel, int row)
        {
            panel.SuspendLayout();

            for (int nColumn = 0; nColumn < panel.ColumnCount; nColumn++)
            {
                Control vControl = panel.GetControlFromPosition(nColumn, row);

                if (vControl != null)
                    panel.Controls.Remove(vControl);
            }

            for (int nRow = row + 1; nRow < panel.RowCount; nRow++)
            {
                for (int nColumn = 0; nColumn < panel.ColumnCount; nColumn++)
                {
                    Control vControl = panel.GetControlFromPosition(nColumn, nRow);

                    if (vControl != null)
                        panel.SetRow(vControl, nRow - 1);
                }
            }

            if (row < panel.RowStyles.Count)
                panel.RowStyles.RemoveAt(row);

            panel.RowCount--;
            panel.ResumeLayout();
        }
    }

    /// <summary>The latest version of the product on the licence server (QlmLicense.GetLatestVersion): version,
    /// download URL and notes. The server's call takes no platform or language; they are not sent.</summary>
    internal static class UpdateClient
    {
        public static void GetUpdateInfo(QlmLicense license, string webServiceUrl, int productID, int majorVersion, int minorVersion, string platform,
                                         string language, ref string latestVersion, ref string downloadUrl, ref string notes, ref string error)
        {
            string vUrl, vNotes, vResponse;
            latestVersion = license.GetLatestVersion(webServiceUrl, productID, majorVersion, minorVersion, out vUrl, out vNotes, out vResponse) ?? string.Empty;
            downloadUrl = vUrl ?? string.Empty;
            notes = vNotes ?? string.Empty;
            error = vResponse;
        }
    }

    public partial class QlmWizardControl
    {
        /// <summary>The page at a step value (an index into the wizard's pages, see AddPages).</summary>
        internal QlmWizardPage GetPage(int index)
        {
            return allPages[index];
        }

        /// <summary>Text and visibility of the cancel button while the given page is shown.</summary>
        internal void SetCancelButton(QlmWizardPage page, string text, bool visible)
        {
            if (buttonCancel == null || (currentPage != null && page != currentPage))
                return;

            buttonCancel.Text = text;
            buttonCancel.Visible = visible;
        }

        /// <summary>The product's title and the application version (a click on the welcome page's logo).</summary>
        internal void ShowAbout()
        {
            MessageBox.Show(this, QlmProductTitle + Environment.NewLine + applicationVersion, QlmWizardTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // The welcome page's names for the wizard's settings.
        internal string currentVersion { get { return applicationVersion; } set { applicationVersion = value; } }
        internal bool checkForUpdates { get { return showCheckForUpdates; } }
        internal bool extraOptionsEnabled { get { return showWizardVersion; } }
        internal bool secondaryOptionEnabled { get { return QlmShowTryButton; } }
        internal bool floatingLicenseEnabled { get { return showFloatingLicencePage; } }
        internal bool floatingLicenseOptional { get { return floatingLicenseCheckBoxVisible; } }
        // Steps by page (AddPages, InitializeStepIndexes): one EULA, two activation method, three privacy policy,
        // four user registration, five online and six offline activation. The registration page shows as its visibility
        // setting says (QlmShowUserRegistrationPage, as the wizard's start page is chosen; the field is set by nothing).
        internal bool startWithStepOne { get { return showEulaPage; } }
        internal bool combinedLicensing { get { return QlmShowActivationMethodPage; } }
        internal bool stepTwoDisabled { get { return !showActivationMethodPage; } }
        internal bool stepThreeEnabled { get { return showPrivacyPolicyPage; } }
        internal bool stepFourEnabled { get { return QlmShowUserRegistrationPage; } }
        internal bool stepFiveEnabled { get { return showOnlineActivationPage; } }
        internal bool stepSixEnabled { get { return showOfflineActivationPage; } }

        /// <summary>Cleared by the welcome page's first choice.</summary>
        internal bool firstRun = true;
        /// <summary>The download link is offered whenever the update service names a URL, not only for a newer version.</summary>
        internal bool alwaysShowDownloadLink;
        internal bool updatesDisableQlmObjectAnimations;
        internal bool updatesShowAutomaticUpdates;
        // The update check's platform and language (the wizard's operating system and language).
        internal string updatesGetServerFileEx { get { return Environment.OSVersion.Platform.ToString(); } }
        internal string updatesGetServerFileExSetup { get { return languageCode.ToString(); } }

        // The update dialog's theme: the wizard's colours, fonts and images.
        internal Color themeFormBackColor { get { return QlmFormBackColor; } }
        internal Color themeFormForeColor { get { return QlmForeColorControls; } }
        internal Color themeHeaderBackColor { get { return QlmFormHeaderBackColor; } }
        internal Color themeHeaderForeColor { get { return QlmFormHeaderForeColor; } }
        internal Color themeButtonBackColor { get { return QlmBackColorButtons; } }
        internal Color themeButtonForeColor { get { return QlmForeColorButtons; } }
        internal Color themeButtonHoverColor { get { return QlmHoverBackColorButtons; } }
        internal Color themeButtonPressedColor { get { return QlmHoverColor; } }
        internal Color themeButtonBorderColor { get { return QlmBorderColorButtons; } }
        internal Color themeLinkColor { get { return QlmTitlesForeColor; } }
        internal Font themeTitleFont { get { return QlmTitlesFont; } }
        internal Font themeTextFont { get { return QlmFontText; } }
        internal Font themeButtonFont { get { return QlmFontButtons; } }
        internal Color themeProgressBarColor { get { return QlmHoverBackColorButtons; } }
        internal Color themeProgressBarBackColor { get { return QlmFormBackColor; } }
        internal Image themeLogoImage { get { return QlmWizardLogo; } }
        internal Image themeIconImage { get { return QlmProductImage; } }
        internal Icon themeFormIcon { get { return QlmWizardTitleIcon; } }
        internal Color themeBorderColor { get { return QlmBorderColorText; } }
        internal int themeBorderWidth { get { return 1; } }
        internal int themeCornerRadius { get { return QlmButtonBorderRadius; } }
    }
}
