// Written for part 010: the wizard members the online activation page (010 wizardPageOnlineActivation.cs) calls and
// that stand nowhere in the code base, the page base's RefreshPage (also called by the welcome and bundle pages), and
// the offline page's e-mail box the page copies an edited address to (no designer creates it).
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardPage
    {
        /// <summary>Lays the page's controls out again and repaints it (on load, on showing, after PostInitialize).</summary>
        protected void RefreshPage()
        {
            PositionControls();
            PerformLayout();
            Invalidate(true);
        }
    }

    public partial class wizardPageOfflineActivation
    {
        private TextBox emailTextBoxField;

        /// <summary>The customer's e-mail on the offline page, made and shown under the page's card the first time it is used.</summary>
        internal TextBox emailTextBox
        {
            get
            {
                if (emailTextBoxField == null)
                {
                    emailTextBoxField = new TextBox { Name = "emailTextBox", Dock = DockStyle.Bottom };
                    Controls.Add(emailTextBoxField);
                }
                return emailTextBoxField;
            }
        }
    }

    public partial class QlmWizardControl
    {
        private bool validateEmailOnChange;
        private string onlineActivationMessage;
        private static Image tickImage;

        /// <summary>The primary button's texts: the page base's when set, else plain words.</summary>
        internal static string NextText { get { return QlmWizardPage.NextButtonText ?? "Next"; } }

        internal static string FinishText { get { return QlmWizardPage.FinishButtonText ?? "Finish"; } }

        internal static string CancelText { get { return "Cancel"; } }

        /// <summary>Online activation is offered when its page is shown and connectivity is not simulated away.</summary>
        internal bool IsOnlineActivationAllowed { get { return showOnlineActivationPage && !simulateNoConnectivity; } }

        /// <summary>The customer's e-mail address, used for activation.</summary>
        internal string Email { get { return customerEmail; } set { customerEmail = value ?? string.Empty; } }

        internal void SetActivationEmail(string email) { Email = email; }

        internal void ClearActivationEmail() { Email = string.Empty; }

        /// <summary>Stores the address; with updateTextBox the online page's box shows it too.</summary>
        internal void ApplyEmail(string email, bool updateTextBox)
        {
            Email = email;
            if (updateTextBox && onlineActivationPage != null) onlineActivationPage.emailTextBox.Text = Email;
        }

        /// <summary>The online page's activate button: the wizard's online activation (QlmWizardControl.ActivationMethods.cs).</summary>
        internal void HandleActivateClick(object sender, EventArgs e) { ActivateOnline(); }

        /// <summary>Consent is asked when the wizard shows its privacy policy page.</summary>
        internal bool PrivacyConsentRequired { get { return showPrivacyPolicyPage; } }

        /// <summary>Goes to the privacy policy page (through the wizard's navigation, so Back returns).</summary>
        internal void ShowPrivacyConsent()
        {
            if (privacyPolicyPage == null) return;
            privacyPolicyPage.ShowPage();
        }

        // IsLastPage(QlmWizardPage): written by H7 (wizardPagePrivacyPolicy.Helpers.cs) with the same body.

        /// <summary>Sets the text and state of the wizard's next/finish button while the page is the one shown.</summary>
        internal void UpdateFinishButton(QlmWizardPage page, string text, bool enabled)
        {
            if (buttonNext == null || !ReferenceEquals(currentPage, page)) return;
            if (text != null) buttonNext.Text = text;
            buttonNext.Enabled = enabled;
        }

        /// <summary>No Office 365 account: the address is typed on the registration page.</summary>
        internal void UseStandardEmail()
        {
            if (registerUserPage == null) return;
            registerUserPage.ShowPage();
        }

        /// <summary>A small green tick, shown beside an accepted address.</summary>
        internal Image TickImage
        {
            get
            {
                if (tickImage == null)
                {
                    Bitmap bitmap = new Bitmap(24, 24);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    using (Pen pen = new Pen(Color.ForestGreen, 3f))
                    {
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        g.DrawLines(pen, new[] { new Point(4, 13), new Point(10, 19), new Point(20, 5) });
                    }
                    tickImage = bitmap;
                }
                return tickImage;
            }
        }

        /// <summary>Shows the address's state beside the online page's box (or on its message icon).</summary>
        internal void SetEmailStatusImage(Image image, bool onMessageIcon)
        {
            if (onlineActivationPage == null) return;
            if (onMessageIcon) onlineActivationPage.infoIcon.Image = image;
            else onlineActivationPage.helpIcon.Image = image;
        }

        /// <summary>Checks a typed address as it changes (off unless set).</summary>
        public bool ValidateEmailOnChange { get { return validateEmailOnChange; } set { validateEmailOnChange = value; } }

        /// <summary>
        /// Checks an address: its form (the online page's pattern), and against the server's lists of banned and of generic
        /// (free mail) providers. isValid is its form; isBlocked a provider on a list asked for.
        /// </summary>
        internal void CheckEmailAddress(string email, bool checkFormat, bool checkBanned, bool checkGeneric, ref bool isValid, ref string errorMessage, ref bool isBlocked)
        {
            isValid = !checkFormat || (!string.IsNullOrEmpty(email) && Regex.IsMatch(email, "^" + wizardPageOnlineActivation.MATCH_EMAIL_REGEXP + "$"));
            if (!isValid)
            {
                errorMessage = "The e-mail address is not valid.";
                return;
            }
            string domain = email.Substring(email.IndexOf('@') + 1);
            try
            {
                if ((checkBanned && license.GetBannedEmailProviders(webServiceUrl).Contains(domain)) || (checkGeneric && license.GetGenericEmailProviders(webServiceUrl).Contains(domain)))
                {
                    isBlocked = true;
                    errorMessage = "E-mail addresses of " + domain + " are not accepted.";
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
        }

        /// <summary>Forgets the activation, so the edited address is activated again.</summary>
        internal void ResetActivationState()
        {
            activated = false;
            IsActivated = false;
            computerKey = string.Empty;
        }

        /// <summary>Reads the stored keys and e-mail into the wizard.</summary>
        internal void UpdateLicenseInfo()
        {
            string storedActivationKey = activationKey, storedComputerKey = computerKey, storedEmail = customerEmail;
            if (license != null && license.ReadKeysEx(ref storedActivationKey, ref storedComputerKey, ref storedEmail))
            {
                activationKey = storedActivationKey;
                computerKey = storedComputerKey;
                if (!string.IsNullOrEmpty(storedEmail)) customerEmail = storedEmail;
            }
        }

        /// <summary>The online page's description; the page's own text until one is set.</summary>
        public string OnlineActivationMessage
        {
            get { return onlineActivationMessage ?? (onlineActivationPage != null ? onlineActivationPage.descriptionLabel.Text : string.Empty); }
            set { onlineActivationMessage = value; }
        }

        /// <summary>The image as it shows on the wizard's background: inverted on a dark one (once: the pages' set-up runs
        /// again).</summary>
        internal Image GetThemedImage(Image image)
        {
            if (image == null || QlmFormBackColor.GetBrightness() >= 0.5f || themedImages.Contains(image)) return image;
            Bitmap source = new Bitmap(image);
            for (int y = 0; y < source.Height; y++)
            {
                for (int x = 0; x < source.Width; x++)
                {
                    Color c = source.GetPixel(x, y);
                    source.SetPixel(x, y, Color.FromArgb(c.A, 255 - c.R, 255 - c.G, 255 - c.B));
                }
            }
            themedImages.Add(source);
            return source;
        }
        private readonly System.Collections.Generic.HashSet<Image> themedImages = new System.Collections.Generic.HashSet<Image>();

        /// <summary>Scales a button's font by the factor: the font it had before this scaled it, as the pages' set-up runs
        /// again (LicenseFrm's, the bundle page's RunWizard).</summary>
        internal void ScaleButtonFont(QlmButton button, double factor)
        {
            Font font = unscaledButtonFont = button.Font == scaledButtonFont ? unscaledButtonFont : button.Font;
            button.Font = scaledButtonFont = new Font(font.FontFamily, (float)(font.Size * factor), font.Style, font.Unit);
        }
        private Font unscaledButtonFont, scaledButtonFont;

        /// <summary>The wizard's help (QlmWizardControl.Navigation.cs HandleHelpRequested).</summary>
        internal void ShowHelp() { HandleHelpRequested(this, EventArgs.Empty); }
    }
}
