/*
 * The welcome page of a licensing wizard. It builds a card of labels, two buttons, a progress bar
 * and a checkbox in a three-column table, then takes its text, visibility and routing from the
 * parent wizard. Initialize sets the current version and the button texts, and PostInitialize
 * optionally runs an update query, themes the images, moves in the shared logo and shows the page.
 * The update query fills szLatestVersion, szDownloadUrl and szUpdateInfo, which ShowVersionInfo
 * displays and linkLabel_Click hands to the update dialog. NextPage and the two buttons send the
 * user to the first step page the wizard's flags allow.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using QlmLicenseLib;

#endregion

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public partial class wizardPageWelcome : QlmWizardPage, IDisposable
    {
        #region Constants

        private const string KHTMLMarkup = "*** HTML VERSION ***";

        #endregion

        /// <summary>
        /// Parsed from wizardParent.currentVersion in ShowVersionInfo and compared with
        /// vLatestProductVersion to decide whether the link offers an update.
        /// </summary>
        private Version vCurrentProductVersion;
        /// <summary>
        /// Parsed from the latest version string returned by the update query. A malformed string
        /// makes the Version constructor throw, and ShowVersionInfo's catch then resets the status
        /// labels.
        /// </summary>
        private Version vLatestProductVersion;

        #region Designer Code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.secondaryButton = new QlmButton();
            this.primaryButton = new QlmButton();
            this.linkLabel = new Label();
            this.statusLabel = new Label();
            this.welcomeLabel = new Label();
            this.subtitleLabel = new Label();
            this.infoLabel = new Label();
            this.progressBar = new QlmProgressBar();
            this.headingLabel = new Label();
            this.logoPictureBox = new PictureBox();
            this.iconPictureBox = new PictureBox();
            this.errorLabel = new Label();
            this.detailLabel = new Label();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.floatingLicenseCheckBox = new ProxyCheckBox();
            ((ISupportInitialize) this.secondaryButton).BeginInit();
            ((ISupportInitialize) this.primaryButton).BeginInit();
            ((ISupportInitialize) this.logoPictureBox).BeginInit();
            ((ISupportInitialize) this.iconPictureBox).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            //
            // secondaryButton
            //
            this.secondaryButton.ShowBorder = false;
            this.secondaryButton.BorderColor = SystemColors.Control;
            this.secondaryButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.secondaryButton.AutoSize = false;
            this.secondaryButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.secondaryButton.AutoValidate = AutoValidate.Disable;
            this.secondaryButton.BackColor = SystemColors.Control;
            this.secondaryButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.secondaryButton.HoverBorderColor = SystemColors.Highlight;
            this.secondaryButton.BorderRadius = 35;
            this.secondaryButton.ButtonText = StringResources.GetString(87827);
            this.secondaryButton.Cursor = Cursors.Hand;
            this.secondaryButton.HoverColor = SystemColors.Highlight;
            this.secondaryButton.FlatStyle = FlatStyle.Flat;
            this.secondaryButton.Font = new Font(StringResources.GetString(73915), 12F);
            this.secondaryButton.ForeColor = Color.White;
            this.secondaryButton.PressedColor = Color.Transparent;
            this.secondaryButton.HoverImage = Properties.Resources.SecondaryButtonImage;
            this.secondaryButton.PressedImage = null;
            this.secondaryButton.DisabledImage = null;
            this.secondaryButton.CheckedImage = null;
            this.secondaryButton.ImageOffsetX = 0;
            this.secondaryButton.ImageOffsetY = 0;
            this.secondaryButton.IsToggle = false;
            this.secondaryButton.ShadowDepth = 0D;
            this.secondaryButton.UseGradient = true;
            this.secondaryButton.GradientAngle = 50D;
            this.secondaryButton.NormalImage = Properties.Resources.SecondaryButtonImage;
            this.secondaryButton.Icon = null;
            this.secondaryButton.ShowText = true;
            this.secondaryButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.secondaryButton.AnimateHover = true;
            this.secondaryButton.Location = new Point(309, 284);
            this.secondaryButton.Margin = new Padding(4, 16, 4, 16);
            this.secondaryButton.Name = StringResources.GetString(73949);
            this.secondaryButton.NormalColor = SystemColors.Control;
            this.secondaryButton.DisabledColor = SystemColors.ControlLight;
            this.secondaryButton.OuterColor = SystemColors.Window;
            this.secondaryButton.Padding = new Padding(5);
            this.secondaryButton.ShowFocusRectangle = false;
            this.secondaryButton.Size = new Size(245, 63);
            this.secondaryButton.ImageSizeMode = PictureBoxSizeMode.Normal;
            this.secondaryButton.TabIndex = 6;
            this.secondaryButton.Text = StringResources.GetString(87827);
            this.secondaryButton.TextColor = Color.White;
            this.secondaryButton.TextFont = new Font(StringResources.GetString(73915), 12F);
            this.secondaryButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.secondaryButton.UseVisualStyleBackColor = false;
            this.secondaryButton.TextOffset = 0;
            this.secondaryButton.Click += new EventHandler(this.secondaryButton_Click);
            //
            // primaryButton
            //
            this.primaryButton.ShowBorder = false;
            this.primaryButton.BorderColor = SystemColors.Control;
            this.primaryButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.primaryButton.AutoSize = false;
            this.primaryButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.primaryButton.AutoValidate = AutoValidate.Disable;
            this.primaryButton.BackColor = SystemColors.Control;
            this.primaryButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.primaryButton.HoverBorderColor = SystemColors.Highlight;
            this.primaryButton.BorderRadius = 35;
            this.primaryButton.ButtonText = StringResources.GetString(73973);
            this.primaryButton.Cursor = Cursors.Hand;
            this.primaryButton.HoverColor = SystemColors.Highlight;
            this.primaryButton.FlatStyle = FlatStyle.Flat;
            this.primaryButton.Font = new Font(StringResources.GetString(73915), 12F);
            this.primaryButton.ForeColor = Color.White;
            this.primaryButton.PressedColor = Color.Transparent;
            this.primaryButton.HoverImage = Properties.Resources.PrimaryButtonImage;
            this.primaryButton.PressedImage = null;
            this.primaryButton.DisabledImage = null;
            this.primaryButton.CheckedImage = null;
            this.primaryButton.ImageOffsetX = 0;
            this.primaryButton.ImageOffsetY = 0;
            this.primaryButton.IsToggle = false;
            this.primaryButton.ShadowDepth = 0D;
            this.primaryButton.UseGradient = true;
            this.primaryButton.GradientAngle = 50D;
            this.primaryButton.NormalImage = Properties.Resources.PrimaryButtonImage;
            this.primaryButton.Icon = null;
            this.primaryButton.ShowText = true;
            this.primaryButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.primaryButton.AnimateHover = true;
            this.primaryButton.Location = new Point(57, 284);
            this.primaryButton.Margin = new Padding(4, 16, 4, 16);
            this.primaryButton.Name = StringResources.GetString(76612);
            this.primaryButton.NormalColor = SystemColors.Control;
            this.primaryButton.DisabledColor = SystemColors.ControlLight;
            this.primaryButton.OuterColor = SystemColors.Window;
            this.primaryButton.Padding = new Padding(5);
            this.primaryButton.ShowFocusRectangle = false;
            this.primaryButton.Size = new Size(244, 63);
            this.primaryButton.ImageSizeMode = PictureBoxSizeMode.Normal;
            this.primaryButton.TabIndex = 5;
            this.primaryButton.Text = StringResources.GetString(73973);
            this.primaryButton.TextColor = Color.White;
            this.primaryButton.TextFont = new Font(StringResources.GetString(73915), 12F);
            this.primaryButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.primaryButton.UseVisualStyleBackColor = false;
            this.primaryButton.TextOffset = 0;
            this.primaryButton.Click += new EventHandler(this.primaryButton_Click);
            //
            // linkLabel
            //
            this.linkLabel.AutoSize = true;
            this.linkLabel.Font = new Font(StringResources.GetString(73915), 12F, FontStyle.Underline);
            this.linkLabel.ForeColor = SystemColors.ControlText;
            this.linkLabel.Location = new Point(56, 241);
            this.linkLabel.Margin = new Padding(3, 8, 3, 8);
            this.linkLabel.Name = StringResources.GetString(82944);
            this.linkLabel.Size = new Size(190, 19);
            this.linkLabel.TabIndex = 11;
            this.linkLabel.Text = StringResources.GetString(82977);
            this.linkLabel.Click += new EventHandler(this.linkLabel_Click);
            //
            // statusLabel
            //
            this.statusLabel.AutoSize = true;
            this.statusLabel.Font = new Font(StringResources.GetString(73915), 12F);
            this.statusLabel.ForeColor = SystemColors.ControlText;
            this.statusLabel.Location = new Point(56, 206);
            this.statusLabel.Margin = new Padding(3, 16, 3, 8);
            this.statusLabel.Name = StringResources.GetString(86605);
            this.statusLabel.Size = new Size(165, 19);
            this.statusLabel.TabIndex = 7;
            this.statusLabel.Text = StringResources.GetString(84397);
            //
            // welcomeLabel
            //
            this.welcomeLabel.AutoSize = true;
            this.welcomeLabel.Font = new Font(StringResources.GetString(73915), 12F);
            this.welcomeLabel.ForeColor = SystemColors.ControlText;
            this.welcomeLabel.Location = new Point(56, 159);
            this.welcomeLabel.Margin = new Padding(3, 16, 3, 8);
            this.welcomeLabel.Name = StringResources.GetString(87581);
            this.welcomeLabel.Size = new Size(208, 19);
            this.welcomeLabel.TabIndex = 3;
            this.welcomeLabel.Text = StringResources.GetString(86441);
            this.welcomeLabel.Visible = false;
            //
            // subtitleLabel
            //
            this.subtitleLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.subtitleLabel, 2);
            this.subtitleLabel.Font = new Font(StringResources.GetString(73915), 12F);
            this.subtitleLabel.ForeColor = SystemColors.ControlText;
            this.subtitleLabel.Location = new Point(56, 103);
            this.subtitleLabel.Margin = new Padding(3, 16, 3, 0);
            this.subtitleLabel.MinimumSize = new Size(0, 69);
            this.subtitleLabel.Name = StringResources.GetString(86215);
            this.subtitleLabel.Size = new Size(141, 19);
            this.subtitleLabel.TabIndex = 2;
            this.subtitleLabel.Text = StringResources.GetString(86247);
            //
            // infoLabel
            //
            this.infoLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.infoLabel, 3);
            this.infoLabel.Font = new Font(StringResources.GetString(73915), 12F);
            this.infoLabel.ForeColor = SystemColors.ControlText;
            this.infoLabel.Location = new Point(8, 60);
            this.infoLabel.Margin = new Padding(3, 8, 3, 8);
            this.infoLabel.Name = StringResources.GetString(86139);
            this.infoLabel.Size = new Size(491, 19);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = StringResources.GetString(87985);
            //
            // progressBar
            //
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.BackColor = SystemColors.ControlLightLight;
            this.progressBar.Location = new Point(309, 159);
            this.progressBar.Margin = new Padding(4, 16, 4, 8);
            this.progressBar.Maximum = 100;
            this.progressBar.Name = StringResources.GetString(87917);
            this.progressBar.BarColor = SystemColors.ControlLight;
            this.progressBar.Size = new Size(245, 15);
            this.progressBar.TabIndex = 4;
            this.progressBar.Step = 44;
            this.progressBar.Visible = false;
            //
            // headingLabel
            //
            this.headingLabel.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this.headingLabel, 2);
            this.headingLabel.Font = new Font(StringResources.GetString(73915), 20F);
            this.headingLabel.ForeColor = SystemColors.Highlight;
            this.headingLabel.Location = new Point(61, 8);
            this.headingLabel.Margin = new Padding(8);
            this.headingLabel.Name = StringResources.GetString(73903);
            this.headingLabel.Size = new Size(171, 33);
            this.headingLabel.TabIndex = 0;
            this.headingLabel.Text = StringResources.GetString(73795);
            //
            // logoPictureBox
            //
            this.logoPictureBox.BackColor = Color.Transparent;
            this.logoPictureBox.Image = Properties.Resources.Logo;
            this.logoPictureBox.ImeMode = ImeMode.NoControl;
            this.logoPictureBox.Location = new Point(5, 95);
            this.logoPictureBox.Margin = new Padding(0, 8, 0, 3);
            this.logoPictureBox.MaximumSize = new Size(45, 45);
            this.logoPictureBox.Name = StringResources.GetString(87853);
            this.logoPictureBox.Size = new Size(45, 45);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.logoPictureBox.TabIndex = 19;
            this.logoPictureBox.TabStop = false;
            this.logoPictureBox.Click += new EventHandler(this.logoPictureBox_Click);
            //
            // iconPictureBox
            //
            this.iconPictureBox.Enabled = false;
            this.iconPictureBox.Image = Properties.Resources.WelcomeIcon;
            this.iconPictureBox.Location = new Point(13, 12);
            this.iconPictureBox.Margin = new Padding(8, 12, 8, 8);
            this.iconPictureBox.MaximumSize = new Size(32, 32);
            this.iconPictureBox.Name = StringResources.GetString(89737);
            this.iconPictureBox.Size = new Size(32, 32);
            this.iconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            this.iconPictureBox.TabIndex = 54;
            this.iconPictureBox.TabStop = false;
            //
            // errorLabel
            //
            this.errorLabel.AutoSize = true;
            this.errorLabel.Font = new Font(StringResources.GetString(73915), 12F);
            this.errorLabel.ForeColor = SystemColors.ControlText;
            this.errorLabel.Location = new Point(308, 206);
            this.errorLabel.Margin = new Padding(3, 16, 3, 8);
            this.errorLabel.Name = StringResources.GetString(86369);
            this.errorLabel.Size = new Size(53, 19);
            this.errorLabel.TabIndex = 8;
            this.errorLabel.Text = StringResources.GetString(86291);
            //
            // detailLabel
            //
            this.detailLabel.AutoSize = true;
            this.detailLabel.Font = new Font(StringResources.GetString(73915), 12F);
            this.detailLabel.ForeColor = SystemColors.ControlText;
            this.detailLabel.Location = new Point(308, 241);
            this.detailLabel.Margin = new Padding(3, 8, 3, 8);
            this.detailLabel.Name = StringResources.GetString(86283);
            this.detailLabel.Size = new Size(53, 19);
            this.detailLabel.TabIndex = 10;
            this.detailLabel.Text = StringResources.GetString(73883);
            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.floatingLicenseCheckBox, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.iconPictureBox, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.detailLabel, 2, 5);
            this.tableLayoutPanel1.Controls.Add(this.headingLabel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.logoPictureBox, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.statusLabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.subtitleLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.welcomeLabel, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.infoLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.progressBar, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this.linkLabel, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.primaryButton, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.secondaryButton, 2, 6);
            this.tableLayoutPanel1.Controls.Add(this.errorLabel, 2, 4);
            this.tableLayoutPanel1.BackColor = SystemColors.Window;
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = StringResources.GetString(82738);
            this.tableLayoutPanel1.Padding = new Padding(20, 10, 40, 10);
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.tableLayoutPanel1.Size = new Size(598, 452);
            this.tableLayoutPanel1.TabIndex = 55;
            //
            // floatingLicenseCheckBox
            //
            this.floatingLicenseCheckBox.AutoSize = true;
            this.floatingLicenseCheckBox.BackColor = this.BackColor;
            this.floatingLicenseCheckBox.BackgroundImageLayout = ImageLayout.None;
            this.floatingLicenseCheckBox.Cursor = Cursors.Hand;
            this.floatingLicenseCheckBox.Dock = DockStyle.Fill;
            this.floatingLicenseCheckBox.ForeColor = SystemColors.Window;
            this.floatingLicenseCheckBox.Location = new Point(63, 366);
            this.floatingLicenseCheckBox.Margin = new Padding(10, 3, 3, 3);
            this.floatingLicenseCheckBox.Name = StringResources.GetString(73922);
            this.floatingLicenseCheckBox.Visible = false;
            this.floatingLicenseCheckBox.CheckedColor = SystemColors.Highlight;
            this.floatingLicenseCheckBox.BoxColor = SystemColors.ControlLight;
            this.floatingLicenseCheckBox.Padding = new Padding(8);
            this.floatingLicenseCheckBox.Size = new Size(239, 50);
            this.floatingLicenseCheckBox.TabIndex = 55;
            //
            // wizardPageWelcome
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(240, 240, 243);
            this.Padding = new Padding(24, 20, 24, 56);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = StringResources.GetString(87867);
            this.Size = new Size(598, 452);
            this.Load += new EventHandler(this.wizardPageWelcome_Load);
            ((ISupportInitialize) this.secondaryButton).EndInit();
            ((ISupportInitialize) this.primaryButton).EndInit();
            ((ISupportInitialize) this.logoPictureBox).EndInit();
            ((ISupportInitialize) this.iconPictureBox).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Dispose checks this for null before disposing it.
        /// </summary>
        private IContainer components;
        internal QlmProgressBar progressBar;
        internal Label welcomeLabel;
        internal Label subtitleLabel;
        internal PictureBox logoPictureBox;
        internal Label headingLabel;
        internal Label infoLabel;
        internal QlmButton primaryButton;
        internal QlmButton secondaryButton;
        internal PictureBox iconPictureBox;
        internal Label statusLabel;
        internal Label linkLabel;
        internal Label errorLabel;
        internal Label detailLabel;
        private TableLayoutPanel tableLayoutPanel1;
        internal ProxyCheckBox floatingLicenseCheckBox;

        #endregion

        #region Overrides of QlmWizardPage

        /// <summary>
        /// The base class applies the card colour to this table, and RefreshLogoImage reads the
        /// table's BackColor so the logo blends with it.
        /// </summary>
        protected override Control CardContentControl
        {
            get { return this.tableLayoutPanel1; }
        }

        /// <summary>
        /// Runs after the card colour changes, so the logo takes the new background and is placed
        /// again in the top-right corner.
        /// </summary>
        protected override void OnCardBackColorApplied()
        {
            RefreshLogoImage();
            PositionLogo();
        }

        #endregion

        /// <summary>
        /// These three are filled by reference from the update query in PostInitialize.
        /// linkLabel_Click needs a non-empty szDownloadUrl before it opens the dialog.
        /// </summary>
        private string szLatestVersion = string.Empty;
        private string szDownloadUrl = string.Empty;
        private string szUpdateInfo = string.Empty;

        /// <summary>
        /// Only builds the controls; text and visibility that depend on the wizard wait for
        /// Initialize.
        /// </summary>
        public wizardPageWelcome()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        public override void Initialize(QlmWizardControl parent)
        {
            base.Initialize(parent);

            if (wizardParent != null)
            {
                // A version supplied by the host is kept. Otherwise the code tries the entry
                // assembly first, which is null when managed code is started from unmanaged code,
                // then the calling assembly, then the executing one.
                if (string.IsNullOrEmpty(wizardParent.currentVersion))
                {
                    try
                    {
                        var vAssembly = Assembly.GetEntryAssembly();

                        if (vAssembly == null)
                        {
                            vAssembly = Assembly.GetCallingAssembly();

                            if (vAssembly == null)
                                vAssembly = Assembly.GetExecutingAssembly();
                        }

                        if (vAssembly != null)
                        {
                            var vAssemblyName = vAssembly.GetName();
                            wizardParent.currentVersion = vAssemblyName.Version.ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            linkLabel.Text = Properties.Resources.UpdateLinkText;
            primaryButton.Text = Properties.Resources.ActivateButtonText;
            secondaryButton.Text = Properties.Resources.TrialButtonText;
            // These lines read wizardParent outside the null check above, so Initialize expects a
            // parent. Primary shows when step five or six is enabled; secondary follows
            // secondaryOptionEnabled.
            primaryButton.Visible = wizardParent.stepSixEnabled || wizardParent.stepFiveEnabled;
            secondaryButton.Visible = wizardParent.secondaryOptionEnabled;
        }

        #region Overrides of QlmWizardPage

        /// <summary>
        /// Runs the update check only when a license exists and checkForUpdates is set. Otherwise
        /// it blanks the status. It then themes the images, trims the layout, sets the checkbox,
        /// attaches the logo and decides whether to show itself.
        /// </summary>
        public override void PostInitialize()
        {
            string szError = null, szTrimmed;

            if (wizardParent != null)
            {
                if (wizardParent.license != null && wizardParent.checkForUpdates)
                {
                    // Writes the latest version, download URL, update info and an error text back
                    // through the ref arguments.
                    UpdateClient.GetUpdateInfo(wizardParent.license, string.Empty, wizardParent.QlmProductID, wizardParent.QlmMajorVersion,
                                               wizardParent.QlmMinorVersion, wizardParent.updatesGetServerFileEx, wizardParent.updatesGetServerFileExSetup, ref this.szLatestVersion,
                                               ref this.szDownloadUrl, ref this.szUpdateInfo, ref szError);

                    try
                    {
                        // TryGetTextBeforeMarker always returns true, so the info keeps only the
                        // text before the first marker, or stays whole if there is none. A null
                        // szUpdateInfo throws inside it, and the catch clears the details.
                        if (TryGetTextBeforeMarker(this.szUpdateInfo, out szTrimmed))
                            this.szUpdateInfo = szTrimmed;

                        ShowVersionInfo(this.szLatestVersion, this.szDownloadUrl);
                    }
                    catch (Exception)
                    {
                        ClearDetails();
                    }
                }
                else
                    ResetStatus();

                // The designer images are swapped for the wizard's themed versions of them.
                iconPictureBox.Image = wizardParent.GetThemedImage(iconPictureBox.Image);
                logoPictureBox.Image = wizardParent.GetThemedImage(logoPictureBox.Image);

                // With no step five, step six or extra options there is nothing to activate. Row 3
                // is removed twice, and only when the table reports exactly seven rows.
                if (!wizardParent.stepFiveEnabled && !wizardParent.stepSixEnabled && !wizardParent.extraOptionsEnabled)
                {
                    if (tableLayoutPanel1.RowCount == 7)
                    {
                        RemoveTableRow(tableLayoutPanel1, 3);
                        RemoveTableRow(tableLayoutPanel1, 3);
                    }
                }

                // The checkbox appears only when floating licensing is both enabled and optional.
                floatingLicenseCheckBox.Visible = wizardParent.floatingLicenseEnabled && wizardParent.floatingLicenseOptional;
                AttachLogo();
            }

            // Hidden by the host, it shows only while the wizard has no page yet (the start rule goes on; every page hidden, it
            // stays, as its Next does): set up again, it went into the history, and Back led to it.
            if (wizardParent == null || wizardParent.QlmShowWelcomePage || wizardParent.CurrentPage == null)
                ShowPage();
        }

        /// <summary>
        /// Tries targets in a fixed order, and the first match wins: step one, floating (step
        /// eight), combined step two, three, four, six, five, then floating again. If none matches,
        /// this page is shown again.
        /// </summary>
        public override void NextPage()
        {
            if (wizardParent.startWithStepOne)
            {
                wizardParent.GetPage(wizardParent.StepOneValue).ShowPage();
                return;
            }

            if (wizardParent.floatingLicenseEnabled)
            {
                // Reads the wizard's floatingLicenseCheckBoxVisible flag, not the control's
                // Visible. With that flag set, the checkbox must be ticked; without it, floating
                // licensing always goes to step eight.
                if (wizardParent.floatingLicenseCheckBoxVisible && floatingLicenseCheckBox.Checked
                    || !wizardParent.floatingLicenseCheckBoxVisible)
                {
                    wizardParent.GetPage(wizardParent.StepEightValue).ShowPage();
                    return;
                }
            }

            // Step two is chosen only when combined licensing is on, both step five and step six
            // are enabled, and step two is not disabled.
            if (wizardParent.combinedLicensing && wizardParent.stepSixEnabled && wizardParent.stepFiveEnabled && !wizardParent.stepTwoDisabled)
            {
                wizardParent.GetPage(wizardParent.StepTwoValue).ShowPage();
                return;
            }

            if (wizardParent.stepThreeEnabled)
            {
                wizardParent.GetPage(wizardParent.StepThreeValue).ShowPage();
                return;
            }

            if (wizardParent.stepFourEnabled)
            {
                wizardParent.GetPage(wizardParent.StepFourValue).ShowPage();
                return;
            }

            if (wizardParent.stepSixEnabled)
            {
                wizardParent.GetPage(wizardParent.StepSixValue).ShowPage();
                return;
            }

            if (wizardParent.stepFiveEnabled)
            {
                wizardParent.GetPage(wizardParent.StepFiveValue).ShowPage();
                return;
            }

            if (wizardParent.floatingLicenseEnabled)
            {
                wizardParent.GetPage(wizardParent.StepEightValue).ShowPage();
                return;
            }

            ShowPage();
        }

        /// <summary>
        /// Close with a Finish action when this is the last page, or when going back is allowed and
        /// floating licensing is off. Every other case gets Cancel.
        /// </summary>
        public override void SetFinishButton()
        {
            if (wizardParent.IsLastPage(this) || (wizardParent.canGoBack && !wizardParent.floatingLicenseEnabled))
            {
                wizardParent.SetCancelButton(this, Properties.Resources.CloseButtonText, true);
                FinishButtonAction = QlmWizardPage.EFinishButtonAction.Finish;
            }
            else
            {
                wizardParent.SetCancelButton(this, Properties.Resources.CancelButtonText, true);
                FinishButtonAction = QlmWizardPage.EFinishButtonAction.Cancel;
            }
        }

        /// <summary>
        /// The card layout is adjusted after the base positioning, so it works from the final
        /// control positions.
        /// </summary>
        public override void PositionControls()
        {
            base.PositionControls();
            AdjustCardLayout();
        }

        #endregion

        #region Logo

        /// <summary>
        /// Moves the wizard's single logo picture box onto this page, removing it from any previous
        /// parent first. BringToFront keeps it above the table, which docks to fill the page. The
        /// top-right anchor keeps it in the corner when the page resizes.
        /// </summary>
        private void AttachLogo()
        {
            PictureBox vLogo = wizardParent.logoPictureBox;

            if (vLogo == null)
                return;

            if (vLogo.Parent != this)
            {
                Control vOldParent = vLogo.Parent;

                if (vOldParent != null)
                    vOldParent.Controls.Remove(vLogo);

                this.Controls.Add(vLogo);
                vLogo.BringToFront();
            }

            vLogo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            PositionLogo();
            AdjustCardLayout();
        }

        /// <summary>
        /// Does nothing unless the logo is currently parented to this page. The logo takes the
        /// card's back colour, or the page's own if there is no card.
        /// </summary>
        internal void RefreshLogoImage()
        {
            PictureBox vLogo = wizardParent == null ? null : wizardParent.logoPictureBox;

            if (vLogo == null || vLogo.Parent != this)
                return;

            Control vCard = CardContentControl;
            vLogo.BackColor = vCard != null ? vCard.BackColor : this.BackColor;
        }

        private void PositionLogo()
        {
            PictureBox vLogo = wizardParent == null ? null : wizardParent.logoPictureBox;

            if (vLogo == null || vLogo.Parent != this)
                return;

            // Example: client width 598, right padding 24 and a 45-pixel logo give Left = 598 - 24
            // - 45 - 10 = 519, and top padding 20 gives Top = 30.
            vLogo.Left = this.ClientSize.Width - this.Padding.Right - vLogo.Width - 10;
            vLogo.Top = this.Padding.Top + 10;
        }

        #endregion

        #region Updates

        /// <summary>
        /// Returns the text after the first marker, or the whole text if the marker is absent, and
        /// returns true in both cases. A null szText throws from IndexOf.
        /// </summary>
        private bool TryGetTextAfterMarker(string szText, out string szResult)
        {
            szResult = string.Empty;

            int nIndex = szText.IndexOf(StringResources.GetString(76189));

            if (nIndex == -1)
            {
                szResult = szText;
                return true;
            }

            szResult = szText.Substring(nIndex + StringResources.GetString(76189).Length);
            return true;
        }

        /// <summary>
        /// Same scheme as TryGetTextAfterMarker, but keeps the part before the first marker. A
        /// marker at index 0 yields an empty string.
        /// </summary>
        private bool TryGetTextBeforeMarker(string szText, out string szResult)
        {
            szResult = string.Empty;

            int nIndex = szText.IndexOf(StringResources.GetString(76126));

            if (nIndex == -1)
            {
                szResult = szText;
                return true;
            }

            szResult = szText.Substring(0, nIndex);
            return true;
        }

        /// <summary>
        /// Blanks the status and error text and the details, but leaves every control's visibility
        /// alone.
        /// </summary>
        internal void ResetStatus()
        {
            statusLabel.Text = "";
            errorLabel.Text = "";
            ClearDetails();
        }

        /// <summary>
        /// Shows or hides all four version controls together.
        /// </summary>
        internal void SetDetailsVisible(bool bVisible)
        {
            statusLabel.Visible = bVisible;
            errorLabel.Visible = bVisible;
            SetSecondaryVisibility(bVisible);
        }

        /// <summary>
        /// Empties the latest-version text and hides the link; the link keeps its text.
        /// </summary>
        internal void ClearDetails()
        {
            detailLabel.Text = "";
            linkLabel.Visible = false;
        }

        internal void SetSecondaryVisibility(bool bVisible)
        {
            detailLabel.Visible = bVisible;
            linkLabel.Visible = bVisible;
        }

        private void ShowVersionInfo(string szLatest, string szUrl)
        {
            if (!string.IsNullOrEmpty(wizardParent.currentVersion))
            {
                try
                {
                    this.vCurrentProductVersion = new Version(wizardParent.currentVersion);

                    statusLabel.Text = Properties.Resources.CurrentVersionText;
                    errorLabel.Text = wizardParent.currentVersion;

                    if (!string.IsNullOrEmpty(szLatest))
                    {
                        this.vLatestProductVersion = new Version(szLatest);

                        SetSecondaryVisibility(true);
                        detailLabel.Text = szLatest;

                        // With this flag set, the versions are not compared. Only the presence of
                        // a URL decides between the no-updates text and a visible underlined link.
                        if (wizardParent.alwaysShowDownloadLink)
                        {
                            if (string.IsNullOrEmpty(szUrl))
                            {
                                linkLabel.Text = Properties.Resources.NoUpdatesText;
                                linkLabel.Font = new Font(StringResources.GetString(76071), 12F, FontStyle.Regular);
                            }
                            else
                            {
                                linkLabel.Visible = true;
                                linkLabel.Font = new Font(StringResources.GetString(76071), 12F, FontStyle.Underline);
                            }
                        }
                        else if (this.vLatestProductVersion > this.vCurrentProductVersion && !string.IsNullOrEmpty(szUrl))
                        {
                            linkLabel.Text = Properties.Resources.UpdateLinkText;
                            linkLabel.Font = new Font(StringResources.GetString(76071), 12F, FontStyle.Underline);
                        }
                        else
                        {
                            linkLabel.Text = Properties.Resources.NoUpdatesText;
                            linkLabel.Font = new Font(StringResources.GetString(76071), 12F, FontStyle.Regular);
                        }
                    }
                    else
                        ClearDetails();
                }
                catch
                {
                    ResetStatus();
                }
            }
            else
                ResetStatus();
        }

        /// <summary>
        /// Any exception from the setter is swallowed, for example a value outside the bar's range,
        /// which the designer sets to a maximum of 100.
        /// </summary>
        private void SetProgress(int nProgress)
        {
            try
            {
                this.progressBar.Value = nProgress;
            }
            catch
            {
            }
        }

        #endregion

        #region Private event handlers

        /// <summary>
        /// Clears firstRun on first use, then follows the same routing as NextPage.
        /// </summary>
        private void primaryButton_Click(object sender, EventArgs e)
        {
            if (wizardParent.firstRun)
                wizardParent.firstRun = false;

            NextPage();
        }

        /// <summary>
        /// Goes straight to step seven, whatever the other step flags say.
        /// </summary>
        private void secondaryButton_Click(object sender, EventArgs e)
        {
            if (wizardParent.firstRun)
                wizardParent.firstRun = false;

            wizardParent.GetPage(wizardParent.StepSevenValue).ShowPage();
        }

        /// <summary>
        /// Does nothing without a download URL. Otherwise it opens the update dialog modally, owned
        /// by this page and themed like the wizard, and disposes it once ShowDialog returns.
        /// </summary>
        private void linkLabel_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(szDownloadUrl))
                return;

            var dlg = new QlmCheckForUpdatesFrm(wizardParent.license, szLatestVersion, szDownloadUrl, szUpdateInfo,
                                                wizardParent.QlmExitProcessAfterInstall, wizardParent.QlmCheckForUpdatesVerifyTrust,
                                                wizardParent.QlmCheckForUpdatesPinnedPublisher);

            dlg.DisableAnimations = wizardParent.updatesDisableQlmObjectAnimations;
            dlg.ShowAutomaticUpdates = wizardParent.updatesShowAutomaticUpdates;
            dlg.ApplyTheme(wizardParent.themeFormBackColor, wizardParent.themeFormForeColor, wizardParent.themeHeaderBackColor,
                           wizardParent.themeHeaderForeColor, wizardParent.themeButtonBackColor, wizardParent.themeButtonForeColor,
                           wizardParent.themeButtonHoverColor, wizardParent.themeButtonPressedColor, wizardParent.themeButtonBorderColor,
                           wizardParent.themeLinkColor, wizardParent.themeTitleFont, wizardParent.themeTextFont,
                           wizardParent.themeButtonFont, wizardParent.themeProgressBarColor, wizardParent.themeProgressBarBackColor,
                           wizardParent.themeLogoImage, wizardParent.themeIconImage, wizardParent.themeFormIcon,
                           wizardParent.themeBorderColor, wizardParent.themeBorderWidth, wizardParent.themeCornerRadius);

            dlg.ShowInTaskbar = false;
            dlg.ShowDialog(this);
            dlg.Dispose();
        }

        /// <summary>
        /// Refreshes the page content, then forces a layout pass so the table reflects it.
        /// </summary>
        private void wizardPageWelcome_Load(object sender, EventArgs e)
        {
            RefreshPage();
            PerformLayout();
        }

        /// <summary>
        /// A click on the page's own logo opens the wizard's About display.
        /// </summary>
        private void logoPictureBox_Click(object sender, EventArgs e)
        {
            wizardParent.ShowAbout();
        }

        #endregion
    }
}
