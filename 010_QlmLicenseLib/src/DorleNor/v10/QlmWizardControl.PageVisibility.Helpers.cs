// Written for part 010: what QlmWizardControl.PageVisibility.cs (the wizard's GUI properties) calls and that stands nowhere in the
// code base: the wizard's page switches and licence-state checks, the button sizing, and the welcome page's deactivate
// link, update-check switch and link refresh, and the online page's key box under the name the wizard uses.
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>Set to act as if the user had clicked the Try button (the registration page then shows for trials).</summary>
        internal bool SimulateUserClickedTryButton { get; set; }

        /// <summary>Set when the user clicked the Try button.</summary>
        internal bool TrialButtonClicked { get; set; }

        internal bool IsActivationMethodPageEnabled() => QlmShowActivationMethodPage;

        internal void EnableActivationMethodPage(bool enable) => QlmShowActivationMethodPage = enable;

        private static bool IsTrialLicense(QlmWizardControl wizard)
            => (wizard.licenseStatus & (int)MelleVio.ELicenseStatus.EKeyDemo) != 0;

        private static bool IsLicenseExpired(int status)
            => (status & (int)MelleVio.ELicenseStatus.EKeyExpired) != 0;

        /// <summary>Fits the Buy Now and Try buttons to their captions once their visibility or caption is set (012's
        /// setters lay out again at this step; the visibility is the callers').</summary>
        internal void UpdateBuyNowLink()
        {
            if (SecondaryButton == null)
                return;
            UpdateNavigationButtons();
        }

        /// <summary>Moves the wizard on from the given page (as the page's own Next does), once the pages are listed.</summary>
        private void NavigateUserInterface(QlmWizardPage page)
        {
            if (page != null && allPages.Contains(page))
                page.NextPage();
        }

        /// <summary>Widens the button so its text fits, with the factor as margin; it never gets narrower.</summary>
        private static void ResizeButtonToFitText(Control button, double factor)
        {
            int width = (int)(TextRenderer.MeasureText(button.Text ?? string.Empty, button.Font).Width * factor);
            if (width > button.Width)
                button.Width = width;
        }
    }

    public partial class wizardPageOnlineActivation
    {
        internal CodeTextBox txtActivationKey => emailTextBox;
    }

    public partial class wizardPageWelcome
    {
        private LinkLabel deactivateLink;
        private bool checkForUpdatesShown = true;

        /// <summary>The link to the deactivation page, made on first use under the page's buttons.</summary>
        internal LinkLabel link_deactivate
        {
            get
            {
                if (deactivateLink == null)
                {
                    deactivateLink = new LinkLabel { AutoSize = true, Text = "Deactivate", Anchor = AnchorStyles.Left | AnchorStyles.Bottom };
                    deactivateLink.LinkClicked += (s, e) =>
                    {
                        if (wizardParent != null)
                            wizardParent.ShowPage(wizardParent.StepSevenValue);
                    };
                    Controls.Add(deactivateLink);
                    deactivateLink.BringToFront();
                    UpdatePageNagLinks();
                }
                return deactivateLink;
            }
        }

        /// <summary>Shows or hides the update check's lines (current version and update link).</summary>
        internal bool ShowCheckForUpdates
        {
            get { return checkForUpdatesShown; }
            set
            {
                checkForUpdatesShown = value;
                linkLabel.Visible = value;
                statusLabel.Visible = value;
                errorLabel.Visible = value;
            }
        }

        /// <summary>Places the deactivate link at the page's lower left corner.</summary>
        internal void UpdatePageNagLinks()
        {
            if (deactivateLink == null)
                return;
            deactivateLink.Location = new Point(Padding.Left + 8, ClientSize.Height - Padding.Bottom - deactivateLink.Height - 8);
        }
    }
}
