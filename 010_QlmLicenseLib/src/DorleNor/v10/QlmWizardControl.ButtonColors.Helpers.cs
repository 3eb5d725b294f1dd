// Written for part 010: what QlmWizardControl.ButtonColors.cs (the wizard's colour properties) calls and stands nowhere in the code
// base: the wizard's highlight colours (their defaults are those the .11 aliases declare), SetupWizard (the redraw that
// follows a colour change), the page frame colour (QlmWizardPage.QlmBorderColor, drawn round each page) and the page
// buttons .11 names, which forward to the buttons the built pages (part 012's) hold under other names: the
// activation-method page's OnlineButton/OfflineButton, the offline page's PrimaryButton (its Activate button) and the
// register-user page's checkButton (the Register button, QlmRegisterUserCaption) and licenseButton (the button
// QlmShowProxyButton hides with the other pages' cancel buttons).
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>Hover colour of the buttons (QlmHoverColorButtons).</summary>
        public Color QlmHighlightColor { get; set; } = Color.FromArgb(255, 173, 216, 255);

        /// <summary>Hover back colour of the buttons and progress bar (QlmHoverBackColorButtons).</summary>
        public Color QlmHighlightBackColor { get; set; } = Color.FromArgb(255, 173, 216, 255);

        /// <summary>Hover fore colour of the buttons (QlmHoverForeColorButtons).</summary>
        public Color QlmHighlightForeColor { get; set; } = Color.White;

        /// <summary>The hover back colour of the buttons and progress bar, which stands in for a transparent
        /// progress bar colour: QlmHoverBackColorButtons ("Hover color of all buttons and progress bar").</summary>
        private Color QlmHoverBackColor { get { return QlmHoverBackColorButtons; } }

        /// <summary>Redraws the wizard and its pages once every control holds the new value.</summary>
        private void SetupWizard()
        {
            Invalidate(true);
        }
    }

    public partial class QlmWizardPage
    {
        private Color qlmBorderColor = Color.Empty;

        /// <summary>The colour of the frame drawn round the page (the wizard's QlmBorderColorButtons); none while
        /// empty or transparent.</summary>
        public Color QlmBorderColor
        {
            get { return qlmBorderColor; }
            set { qlmBorderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (qlmBorderColor.IsEmpty || qlmBorderColor.A == 0)
                return;
            using (Pen pen = new Pen(qlmBorderColor))
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }

    public partial class wizardPageActivationMethod
    {
        internal QlmButton onlineButton { get { return OnlineButton; } }
        internal QlmButton offlineButton { get { return OfflineButton; } }
    }

    public partial class wizardPageOfflineActivation
    {
        internal QlmButton activateButton { get { return PrimaryButton; } }
    }

    public partial class wizardPageRegisterUser
    {
        internal QlmButton trialButton { get { return checkButton; } }
        internal QlmButton cancelButton { get { return licenseButton; } }
    }
}
