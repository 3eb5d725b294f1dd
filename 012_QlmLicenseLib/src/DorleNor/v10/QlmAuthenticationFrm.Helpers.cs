// Written for part 012: what the sign-in popup DorleNor.v10.QlmAuthenticationFrm (012's copy) names and no file
// holds under any name, written from its calls and comments.
// - QlmCommon.ThemeColors: the designer's colours (system colours, as the other popups' colour providers give).
// - QlmWizardForm.WebService: the licence server's authorization-code request (the library's
//   RequestAuthorizationCodeForActivation / ...Ex, the same arguments in the same order); QlmAuthorizationCodeFrm: the
//   second popup where the user types the code the server sent, themed like the wizard.
// - QlmButton settings of its designer that QlmButton lacks (plain values; drawing does not read them).
// - DorleNor.Properties.Resources: its texts (written from the names and the designer's plain texts; OK stands) and the provider
//   logos (blank pictures, as the wizard's other pictures in Resources.Wizard.cs).
// - The wizard's AuthenticationOptions (which of the basic and the vendor sign-in the popup offers; none by default),
//   BorderThickness and ValidateBasicAuthentication (the local check of the basic path: a well-formed e-mail address and
//   a computer ID).
using System;
using System.Drawing;
using System.Windows.Forms;
using DorleNor;
using QlmLicenseLib;

namespace QlmCommon
{
    internal static class ThemeColors
    {
        public static Color BackButtonColor => SystemColors.Control;
        public static Color BorderColor => SystemColors.ControlDark;
        public static Color TextColor => SystemColors.ControlText;
        public static Color HoverColor => SystemColors.ControlLight;
        public static Color TitleColor => SystemColors.HotTrack;
        public static Color BackColor => SystemColors.Window;
    }
}

namespace QlmWizardForm
{
    internal static class WebService
    {
        public static void Authenticate(QlmLicense license, string webServiceUrl, string email, string mobile, string computerID, ref string response)
        {
            license.RequestAuthorizationCodeForActivation(webServiceUrl, email, mobile, computerID, out response);
        }

        public static void Authenticate(QlmLicense license, string webServiceUrl, string email, string mobile, string computerID,
            EAuthProvider authProvider, string accessToken, ref string response)
        {
            license.RequestAuthorizationCodeForActivationEx(webServiceUrl, email, mobile, computerID, authProvider, accessToken, out response);
        }
    }

    internal class QlmAuthorizationCodeFrm : wizardPopupForm
    {
        private readonly Label messageLabel = new Label { Dock = DockStyle.Top, Height = 60 };
        private readonly TextBox codeTextBox = new TextBox { Dock = DockStyle.Top };
        private readonly QlmButton okButton = new QlmButton { Text = "OK", Width = 94, Height = 28, TabIndex = 0 };
        private readonly QlmButton cancelButton = new QlmButton { Text = "Cancel", Width = 94, Height = 28, TabIndex = 1 };

        public QlmAuthorizationCodeFrm(string message)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 140);
            messageLabel.Text = message;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);
            Controls.Add(codeTextBox);
            Controls.Add(messageLabel);
            Controls.Add(buttons);
            okButton.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };
            cancelButton.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
        }

        public string AuthorizationCode => codeTextBox.Text;

        public void ApplyTheme(Color foreColorControls, Color foreColorText, Color backColorControls, Color backColorButtons,
            Color formBackColor, Color backColorText, Color borderColorText, Color borderColorButtons, Color foreColorButtons,
            Color hoverBackColorButtons, Color hoverForeColorButtons, Color hoverColor, Font buttonsFont, Font labelsFont,
            Font textFont, Font titleFont, Color titleForeColor, Color titleBackColor, Color borderColor, int buttonBorderRadius,
            int borderThickness)
        {
            // A form and a text box take no transparent background (the wizard's text background may be): they keep theirs.
            if (formBackColor.A == 255)
                BackColor = formBackColor;
            messageLabel.ForeColor = foreColorControls;
            messageLabel.Font = labelsFont;
            codeTextBox.ForeColor = foreColorText;
            if (backColorText.A == 255)
                codeTextBox.BackColor = backColorText;
            codeTextBox.Font = textFont;
            foreach (QlmButton button in new[] { okButton, cancelButton })
            {
                button.BackColor = backColorButtons;
                button.ForeColor = foreColorButtons;
                button.BorderColor = borderColorButtons;
                button.Font = buttonsFont;
                SetButtonBorderRadius(button, buttonBorderRadius, 20);
            }
            BorderColorText = borderColor;
            PopupBorderWidth = borderThickness;
        }
    }
}

namespace DorleNor
{
    public partial class QlmButton
    {
        public int ZoomPadding { get; set; }
        public bool IsSecondaryButton { get; set; }
        public Image IconPressed { get; set; }
        public Color HighlightColor { get; set; }
    }
}

namespace DorleNor.Properties
{
    internal static partial class Resources
    {
        internal static string TITLE_AUTHENTICATION => "Premium Validation";
        internal static string TEXT_46 => "Confirm your identity with one of these accounts to receive your authorization code.";
        internal static string CANCEL => "Cancel";
        internal static string MSG_59 => "Authentication";
        internal static string MSG_EMAIL_MISMATCH => "The account's e-mail address is not the e-mail address of this activation.";
        internal static Bitmap close_icon => Blank(32, 32);
        internal static Bitmap qlm_logo => Blank(32, 32);
        internal static Bitmap azuread_logo => Blank(32, 32);
        internal static Bitmap facebook_logo => Blank(32, 32);
        internal static Bitmap google_logo => Blank(32, 32);
        internal static Bitmap basic_logo => Blank(32, 32);
    }
}

namespace DorleNor.v10
{
    [Flags]
    public enum EAuthenticationOptions
    {
        None = 0,
        BasicAuthentication = 1,
        QlmAuthentication = 2
    }

    public partial class QlmWizardControl
    {
        public EAuthenticationOptions AuthenticationOptions { get; set; }

        public int BorderThickness { get; set; } = 1;

        internal bool ValidateBasicAuthentication(string email, string machineID)
        {
            return !string.IsNullOrEmpty(email) && System.Text.RegularExpressions.Regex.IsMatch(email.Trim(), "^" + wizardPageOnlineActivation.MATCH_EMAIL_REGEXP + "$") && !string.IsNullOrEmpty(machineID);
        }
    }
}
