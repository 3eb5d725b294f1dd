/*
 * A wizard page that shows the end-user license agreement in an embedded web browser and keeps the
 * wizard from moving forward until the accept button is clicked. After the parent wizard
 * initializes it, PostInitialize loads the product name, EULA address and themed icon from that
 * parent. Clicking accept sets a flag that SetFinishButton reads to switch from Back/Cancel to
 * Next or Finish. NextPage then picks the following page from the parent's feature flags, checked
 * in a fixed priority order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public class wizardPageEula : QlmWizardPage
    {
        /// <summary>
        /// Set only by the accept button and never cleared here, so acceptance persists for this
        /// page instance.
        /// </summary>
        private bool lastButtonEnabled = false;

        protected override Control CardContentControl => this.mainPanel;

        public wizardPageEula()
        {
            this.InitializeComponent();
            this.DoubleBuffered = true;
            this.messageLabel.Text = Qlm_Strings.WizardPageEula_Title;
            this.acceptEulaButton.Text = Qlm_Strings.WizardPageEula_Accept;
        }

        /// <summary>
        /// The flag is 0 exactly when disposing is true, so designer components are released only
        /// on explicit disposal; the base call runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            int num;
            if (!disposing)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            if (num == 0)
            {
                IContainer container = this.components;
                if (container != null)
                {
                    container.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void Initialize(QlmWizardControl parent)
        {
            base.Initialize(parent);
        }

        /// <summary>
        /// Requires the parent to be set; with no parent, only the layout step runs and the
        /// constructor's title text stays.
        /// </summary>
        public override void PostInitialize()
        {
            if (this.WizardParent != null)
            {
                this.messageLabel.Text = this.wizardParent.ProductName;
                this.eulaBrowser.Enabled = true;
                this.eulaBrowser.Navigate(this.WizardParent.EulaUrl);
                this.iconPictureBox.Image = this.WizardParent.GetThemedImage(this.iconPictureBox.Image);
            }

            this.PositionControls();
        }

        private void wizardPageEula_Load(object sender, EventArgs e)
        {
            this.PositionControls();
        }

        /// <summary>
        /// Runs on load, on resize and after PostInitialize, each time setting the anchor to Right
        /// alone in place of the Top | Right set in InitializeComponent.
        /// </summary>
        public override void PositionControls()
        {
            this.acceptEulaButton.Anchor = AnchorStyles.Right;
        }

        private void wizardPageEula_Resize(object sender, EventArgs e)
        {
            this.PositionControls();
        }

        private void acceptEulaButton_Click(object sender, EventArgs e)
        {
            this.lastButtonEnabled = true;
            this.SetFinishButton();
        }

        /// <summary>
        /// The first matching branch wins, so reordering the checks changes where users land.
        /// </summary>
        public override void NextPage()
        {
            if (this.wizardParent.EnterpriseEnabled)
            {
                // For example, with enterprise enabled and the floating-license checkbox hidden,
                // the eighth page opens whatever follows. If the checkbox is shown but unchecked,
                // the checks below run instead.
                if ((this.wizardParent.floatingLicenseCheckBoxVisible && this.WizardParent.welcomePage.floatingLicenseCheckBox.Checked) || !this.wizardParent.floatingLicenseCheckBoxVisible)
                {
                    this.wizardParent.GetPage(this.WizardParent.eighthPageIndex).ShowPage();
                    return;
                }
            }

            if (this.wizardParent.ActivationMethodPageEnabled && this.wizardParent.DeactivationEnabled && this.wizardParent.ActivationEnabled)
            {
                if (!this.WizardParent.SkipActivationMethodPage)
                {
                    this.wizardParent.GetPage(this.WizardParent.pageIndexActivationMethod).ShowPage();
                    return;
                }
            }

            if (this.wizardParent.RegistrationEnabled)
            {
                this.wizardParent.GetPage(this.WizardParent.pageIndexRegisterUser).ShowPage();
                return;
            }

            if (this.wizardParent.FourthPageEnabled)
            {
                this.wizardParent.GetPage(this.WizardParent.fourthPageIndex).ShowPage();
                return;
            }

            // Both this branch and the deactivation branch read the activation method page's
            // selection, so they are mutually exclusive.
            if (this.wizardParent.ActivationEnabled && this.wizardParent.activationMethodPage.ActivateSelected)
            {
                this.wizardParent.GetPage(this.WizardParent.fifthPageIndex).ShowPage();
                return;
            }

            if (this.wizardParent.DeactivationEnabled && !this.wizardParent.activationMethodPage.ActivateSelected)
            {
                this.wizardParent.GetPage(this.WizardParent.pageIndexDeactivation).ShowPage();
                return;
            }

            // When no flag matches, the wizard re-shows this same page.
            this.ShowPage();
        }

        /// <summary>
        /// For example, before acceptance the wizard enables Back and the finish action is Cancel.
        /// After acceptance, Finish is enabled if the parent reports this as the last page,
        /// otherwise Next.
        /// </summary>
        public override void SetFinishButton()
        {
            if (this.lastButtonEnabled)
            {
                if (this.wizardParent.IsLastPage(this))
                {
                    this.wizardParent.Enable(this, DorleNor.Button.Enabled.Finish, true);
                    this.SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Finish);
                    return;
                }

                this.wizardParent.Enable(this, DorleNor.Button.Enabled.Next, true);
                this.SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Next);
                return;
            }

            this.wizardParent.Enable(this, DorleNor.Button.Enabled.Back, true);
            this.SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Cancel);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.iconPictureBox = new PictureBox();
            this.messageLabel = new Label();
            this.tooltipCalendarYears = new ToolTip(this.components);
            this.errorProviderCalendarYears = new ErrorProvider(this.components);
            this.mainPanel = new TableLayoutPanel();
            this.eulaBrowser = new WebBrowser();
            this.acceptEulaButton = new QlmButton();
            ((ISupportInitialize)this.iconPictureBox).BeginInit();
            ((ISupportInitialize)this.errorProviderCalendarYears).BeginInit();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // iconPictureBox
            //
            this.iconPictureBox.TabStop = false;
            this.iconPictureBox.Image = Properties.Resources.LicenseIcon;
            this.iconPictureBox.Location = new Point(13, 12);
            this.iconPictureBox.Margin = new Padding(8, 12, 8, 8);
            this.iconPictureBox.MinimumSize = new Size(32, 32);
            this.iconPictureBox.Size = new Size(32, 32);
            this.iconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.iconPictureBox.TabIndex = 52;
            this.iconPictureBox.Visible = false;
            //
            // messageLabel
            //
            this.messageLabel.AutoSize = true;
            this.messageLabel.Font = new Font("Arial", 20f);
            this.messageLabel.ForeColor = SystemColors.ControlText;
            this.messageLabel.Location = new Point(61, 8);
            this.messageLabel.Margin = new Padding(8);
            this.messageLabel.Size = new Size(325, 33);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "Network Testing";
            //
            // errorProviderCalendarYears
            //
            this.errorProviderCalendarYears.ContainerControl = this;
            //
            // mainPanel
            //
            this.mainPanel.ColumnCount = 2;
            this.mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48f));
            this.mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.mainPanel.Controls.Add(this.eulaBrowser, 1, 1);
            this.mainPanel.Controls.Add(this.iconPictureBox, 0, 0);
            this.mainPanel.Controls.Add(this.messageLabel, 1, 0);
            this.mainPanel.Controls.Add(this.acceptEulaButton, 1, 2);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new Point(0, 0);
            this.mainPanel.Padding = new Padding(5, 0, 0, 0);
            this.mainPanel.RowCount = 3;
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 52f));
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.mainPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 51f));
            this.mainPanel.Size = new Size(598, 452);
            this.mainPanel.TabIndex = 0;
            //
            // eulaBrowser
            //
            this.eulaBrowser.BackColor = Color.White;
            this.eulaBrowser.Dock = DockStyle.Fill;
            this.eulaBrowser.Location = new Point(63, 62);
            this.eulaBrowser.Margin = new Padding(10);
            this.eulaBrowser.Padding = new Padding(10);
            this.eulaBrowser.Size = new Size(525, 280);
            this.eulaBrowser.TabIndex = 100;
            //
            // acceptEulaButton
            //
            this.acceptEulaButton.ShowBorder = false;
            this.acceptEulaButton.NormalBackColor = SystemColors.Control;
            this.acceptEulaButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.acceptEulaButton.AutoSize = true;
            this.acceptEulaButton.BackColor = SystemColors.Control;
            this.acceptEulaButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.acceptEulaButton.BorderRadius = 25;
            this.acceptEulaButton.ButtonText = "Yes, I Accept";
            this.acceptEulaButton.BackgroundImage = Properties.Resources.ButtonBackground;
            this.acceptEulaButton.FocusColor = SystemColors.ControlText;
            this.acceptEulaButton.Font = new Font("Arial", 12f);
            this.acceptEulaButton.Cursor = Cursors.Hand;
            this.acceptEulaButton.NormalImage = null;
            this.acceptEulaButton.HoverImage = null;
            this.acceptEulaButton.PressedImage = null;
            this.acceptEulaButton.DisabledImage = null;
            this.acceptEulaButton.BorderThickness = 0;
            this.acceptEulaButton.ImagePadding = 0;
            this.acceptEulaButton.UseGradient = true;
            this.acceptEulaButton.GradientAngle = 0d;
            this.acceptEulaButton.UseShadow = true;
            this.acceptEulaButton.ShadowOpacity = 50d;
            this.acceptEulaButton.ImeMode = ImeMode.Off;
            this.acceptEulaButton.ShowImage = false;
            this.acceptEulaButton.Location = new Point(431, 357);
            this.acceptEulaButton.Margin = new Padding(4, 5, 4, 5);
            this.acceptEulaButton.MaximumSize = new Size(0, 31);
            this.acceptEulaButton.MinimumSize = new Size(109, 31);
            this.acceptEulaButton.BorderColor = SystemColors.Control;
            this.acceptEulaButton.HoverBackColor = SystemColors.ButtonHighlight;
            this.acceptEulaButton.HoverForeColor = Color.Black;
            this.acceptEulaButton.ShowFocusCue = false;
            this.acceptEulaButton.Size = new Size(140, 31);
            this.acceptEulaButton.TabIndex = 11;
            this.acceptEulaButton.Text = "Yes, I Accept";
            this.acceptEulaButton.TextAlign = ContentAlignment.MiddleCenter;
            this.acceptEulaButton.ForeColor = Color.Black;
            this.acceptEulaButton.HoverFont = new Font("Arial", 12f);
            this.acceptEulaButton.Click += this.acceptEulaButton_Click;
            //
            // wizardPageEula
            //
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Controls.Add(this.mainPanel);
            this.Padding = new Padding(24, 20, 24, 56);
            this.Size = new Size(598, 452);
            this.Text = "";
            this.Load += this.wizardPageEula_Load;
            this.Resize += this.wizardPageEula_Resize;
            ((ISupportInitialize)this.iconPictureBox).EndInit();
            ((ISupportInitialize)this.errorProviderCalendarYears).EndInit();
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;

        internal PictureBox iconPictureBox;

        private ToolTip tooltipCalendarYears;

        private ErrorProvider errorProviderCalendarYears;

        internal Label messageLabel;

        private TableLayoutPanel mainPanel;

        internal QlmButton acceptEulaButton;

        internal WebBrowser eulaBrowser;
    }
}
