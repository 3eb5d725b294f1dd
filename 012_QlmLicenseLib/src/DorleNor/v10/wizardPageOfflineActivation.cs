/*
 * Handles offline license activation as a wizard page. Each change to the key box is recorded with
 * the wizard and checked, and valid text is run through offline activation. On success the trimmed
 * key is copied into the online activation and deactivation pages, license state is refreshed, the
 * key is stored with the secondary box's text, and the result box is refilled. Nearly every step
 * looks up the owning wizard again through PageWizardProvider.GetWizard and reads or writes its
 * shared canClose and activated flags. PostInitialize themes the page once it belongs to a wizard,
 * and PositionControls runs again on load and on resize.
 */
namespace DorleNor.v10
{
    [global::System.ComponentModel.ToolboxItem(false)]
    public partial class wizardPageOfflineActivation
        : QlmWizardPage
    {
        /// <summary>
        /// Returns the table layout panel that holds every control on the page as the content
        /// control the base QlmWizardPage asks for.
        /// </summary>
        protected override global::System.Windows.Forms.Control CardContentControl
        {
            get { return this.card_panel; }
        }

        /// <summary>
        /// Holds the key text that last passed the validity check. While the key box still equals
        /// it, the change handler only refreshes the result box. It is reset to empty when
        /// activation fails, so the same text can be tried again.
        /// </summary>
        private string last_scanned_text = string.Empty;

        /// <summary>
        /// InitializeComponent must run first because it creates the controls. The provider texts
        /// then replace the texts the designer gave the step labels, scan link and heading. Drop is
        /// enabled on both input boxes.
        /// </summary>
        public wizardPageOfflineActivation()
        {
            this.InitializeComponent();
            this.Step3Label.Text = ActivationKeyLabelTextProvider.GetText();
            this.Step1Label.Text = Step1TextProvider.Get();
            this.Step2Label.Text = Step2TextProvider.Get();
            this.ScanLink.Text = ScanLinkTextProvider.GetText();
            this.HeadingLabel.Text = HeadingTextProvider.Get();
            this.KeyTextBox.AllowDrop = true;
            this.SecondaryTextBox.AllowDrop = true;
        }

        /// <summary>
        /// Disposes the designer container, which owns the tool tip, only on an explicit Dispose
        /// and not from a finalizer, then lets the base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public override void Initialize(QlmWizardControl parent)
        {
            base.Initialize(parent);
        }

        /// <summary>
        /// The title is set only when a wizard is found. The three images are still passed to the
        /// theme with whatever the lookup returns, null included. The result box is then filled and
        /// the controls are laid out.
        /// </summary>
        public override void PostInitialize()
        {
            if (PageWizardProvider.GetWizard(this) != null)
            {
                this.TitleLabel.Text = OfflinePageCaptionProvider.GetTitle(this.wizardParent);
            }
            this.StatusIcon.Image = SkinnedImageProvider.ThemeImage(PageWizardProvider.GetWizard(this), this.StatusIcon.Image);
            this.LogoPicture.Image = SkinnedImageProvider.ThemeImage(PageWizardProvider.GetWizard(this), this.LogoPicture.Image);
            this.InfoIcon.Image = SkinnedImageProvider.ThemeImage(PageWizardProvider.GetWizard(this), this.InfoIcon.Image);
            this.ResultTextBox.Text = ActivationTextProvider.GetText(PageWizardProvider.GetWizard(this));
            this.PositionControls();
        }

        /// <summary>
        /// Forwards the click to the wizard first, then re-arranges the primary button with the
        /// same 1.2 factor that PositionControls uses. When the wizard may close, the text becomes
        /// Finish on the last page and Next elsewhere. Unlike SetFinishButton, this handler leaves
        /// the finish action unchanged.
        /// </summary>
        private void PrimaryButton_Click(object sender, global::System.EventArgs e)
        {
            WizardEventForwarder.ForwardActivateClick(PageWizardProvider.GetWizard(this), sender, e);
            ButtonLayoutHelper.Arrange(PageWizardProvider.GetWizard(this), this.PrimaryButton, 1.2);

            if (this.wizardParent.canClose)
            {
                bool is_last_page = LastPageTester.IsLastPage(this.wizardParent, this);
                FinishButtonUpdater.SetButtonText(
                    this.wizardParent,
                    this,
                    is_last_page == true ? FinishButtonTextProvider.Get() : NextButtonTextProvider.Get(),
                    true
                );
            }
        }

        public override void NextPage()
        {
            base.NextPage();
        }

        /// <summary>
        /// Picks one of three states: closable on the last page gives Finish, closable elsewhere
        /// gives Next, and not closable gives Cancel. The change handler clears canClose before
        /// activating, so a call after any activation attempt takes the Cancel branch while
        /// canClose stays false.
        /// </summary>
        public override void SetFinishButton()
        {
            if (this.wizardParent.canClose == true)
            {
                if (LastPageTester.IsLastPage(this.wizardParent, this))
                {
                    FinishButtonUpdater.SetButtonText(this.wizardParent, this, FinishButtonTextProvider.Get(), true);
                    PageFinishActionSetter.SetAction(this, QlmWizardPage.EFinishButtonAction.Finish);
                }
                else
                {
                    FinishButtonUpdater.SetButtonText(this.wizardParent, this, NextButtonTextProvider.Get(), true);
                    PageFinishActionSetter.SetAction(this, QlmWizardPage.EFinishButtonAction.Next);
                }
            }
            else
            {
                FinishButtonUpdater.SetButtonText(this.wizardParent, this, PopupCancelText.Get(), true);
                PageFinishActionSetter.SetAction(this, QlmWizardPage.EFinishButtonAction.Cancel);
            }
        }

        private void wizardPageOfflineActivation_Load(object sender, global::System.EventArgs e)
        {
            this.PositionControls();
        }

        /// <summary>
        /// Returns early while the page has no wizard, so a Load or Resize before Initialize does
        /// nothing. Anchoring only to the right keeps the button a fixed distance from the right
        /// edge of its cell as the panel widens.
        /// </summary>
        public override void PositionControls()
        {
            if (PageWizardProvider.GetWizard(this) == null)
            {
                return;
            }

            ButtonLayoutHelper.Arrange(PageWizardProvider.GetWizard(this), this.PrimaryButton, 1.2);
            this.PrimaryButton.Anchor = global::System.Windows.Forms.AnchorStyles.Right;
        }

        /// <summary>
        /// Example: "ABC" passes the check, so last_scanned_text becomes "ABC" and activation runs.
        /// If it fails, the field is reset to empty, so a later change back to "ABC" tries again.
        /// If the check fails, nothing is activated and the field keeps its previous value.
        /// </summary>
        private void KeyTextBox_TextChanged(object sender, global::System.EventArgs e)
        {
            if (last_scanned_text == this.KeyTextBox.Text)
            {
                this.ResultTextBox.Text = ActivationTextProvider.GetText(PageWizardProvider.GetWizard(this));
                return;
            }

            // The raw text is recorded before validation because IsValid takes only the wizard and
            // checks what Record stored.
            ScannedTextRecorder.Record(PageWizardProvider.GetWizard(this), this.KeyTextBox.Text);

            if (ScannedTextValidator.IsValid(PageWizardProvider.GetWizard(this)) == true)
            {
                last_scanned_text = this.KeyTextBox.Text;

                // The trimmed key is the value that is activated, copied and stored, while
                // last_scanned_text keeps the untrimmed text that later changes are compared
                // against.
                string license_key = TextTrimmer.Trim(last_scanned_text);
                bool is_trial = false;
                string returnData = string.Empty;
                bool license_data_parsed = false;

                // Cleared before activation, and nothing in this method sets it back, so
                // SetFinishButton will offer Cancel afterwards.
                PageWizardProvider.GetWizard(this).canClose = false;

                // Success is read afterwards from the wizard's activated flag, not from any value
                // this call hands back.
                OfflineActivationRunner.Activate(
                    PageWizardProvider.GetWizard(this),
                    license_key,
                    true,
                    true,
                    true,
                    ref is_trial,
                    ref returnData,
                    ref license_data_parsed
                );

                if (PageWizardProvider.GetWizard(this).activated)
                {
                    ActivationCompletionHandler.Complete(PageWizardProvider.GetWizard(this));

                    // Puts the activated key into the online page's emailTextBox and the
                    // deactivation page's search box.
                    PageWizardProvider.GetWizard(this).onlineActivationPage.emailTextBox.Text = license_key;
                    PageWizardProvider.GetWizard(this).deactivationPage.searchBox.Text = license_key;

                    LicenseStateRefresher.Refresh(PageWizardProvider.GetWizard(this));
                    // Runs after the refresh and stores the key together with the current text of
                    // SecondaryTextBox.
                    LicenseKeyStorer.Store(PageWizardProvider.GetWizard(this), license_key, this.SecondaryTextBox.Text);

                    this.ResultTextBox.Text = ActivationTextProvider.GetText(PageWizardProvider.GetWizard(this));
                }
                else
                {
                    last_scanned_text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Clears the status label and info icon only when the secondary box becomes empty; any
        /// other change leaves them as they are.
        /// </summary>
        private void SecondaryTextBox_TextChanged(object sender, global::System.EventArgs e)
        {
            if (string.IsNullOrEmpty(this.SecondaryTextBox.Text))
            {
                this.StatusLabel.Text = string.Empty;
                this.InfoIcon.Image = null;
            }
        }

        /// <summary>
        /// Shows an error and stops only when the wizard's scan source and the key box are both
        /// empty. Otherwise it builds the scan form, themes it with the wizard's colors, fonts,
        /// button border color and two corner radii, and shows it modally.
        /// </summary>
        private void ScanLink_LinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (string.IsNullOrEmpty(ScanSourceProvider.Get(PageWizardProvider.GetWizard(this))))
            {
                if (string.IsNullOrEmpty(this.KeyTextBox.Text))
                {
                    global::System.Windows.Forms.MessageBox.Show(this, ScanMessageProvider.Get(), WizardCaptionProvider.Get(PageWizardProvider.GetWizard(this)), global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Error);
                    return;
                }
            }

            QlmScanQrCodeFrm frm = new QlmScanQrCodeFrm(
                PageWizardProvider.GetWizard(this),
                ScanFormOptions.Get(),
                ScanFormSource.Get(PageWizardProvider.GetWizard(this)),
                global::StringTable.Resolve(60335),
                ScanFormCaption.Get(PageWizardProvider.GetWizard(this)),
                ScanFormIcon.Get(PageWizardProvider.GetWizard(this))
            );

            PopupFormThemeApplier.ApplyTheme(frm, ScanFormBackColor.Get(PageWizardProvider.GetWizard(this)), ScanFormHeaderBackColor.Get(PageWizardProvider.GetWizard(this)), ScanFormHeaderForeColor.Get(PageWizardProvider.GetWizard(this)), ScanFormLeftPanelColor.Get(PageWizardProvider.GetWizard(this)), ScanFormFooterColor.Get(PageWizardProvider.GetWizard(this)), ScanFormControlsForeColor.Get(PageWizardProvider.GetWizard(this)), ScanFormTextForeColor.Get(PageWizardProvider.GetWizard(this)), ScanFormResultForeColor.Get(PageWizardProvider.GetWizard(this)), ScanFormButtonsBackColor.Get(PageWizardProvider.GetWizard(this)), ScanFormButtonsForeColor.Get(PageWizardProvider.GetWizard(this)), ScanFormButtonsHoverBackColor.Get(PageWizardProvider.GetWizard(this)), ScanFormButtonsHoverForeColor.Get(PageWizardProvider.GetWizard(this)), ScanFormHoverColor.Get(PageWizardProvider.GetWizard(this)), ScanFormTextBackColor.Get(PageWizardProvider.GetWizard(this)), ScanFormTextBorderColor.Get(PageWizardProvider.GetWizard(this)), ScanFormButtonsFont.Get(PageWizardProvider.GetWizard(this)), ScanFormLabelsFont.Get(PageWizardProvider.GetWizard(this)), ScanFormTextFont.Get(PageWizardProvider.GetWizard(this)), new global::System.Nullable<global::System.Drawing.Color>(ScanFormButtonsBorderColor.Get(PageWizardProvider.GetWizard(this))), new global::System.Nullable<int>(ScanFormButtonBorderRadius.Get(PageWizardProvider.GetWizard(this))), new global::System.Nullable<int>(ScanFormTextFieldBorderRadius.Get(PageWizardProvider.GetWizard(this))));

            // ShowDialog blocks until the form closes. A form shown this way is not disposed on
            // close, so it is disposed explicitly.
            frm.ShowDialog(this);
            frm.Dispose();
            return;
        }

        /// <summary>
        /// When a help URL is set, its variables are expanded and it is opened through the shell so
        /// the default handler takes it. Any failure is swallowed. The click is forwarded to the
        /// wizard whether or not a URL existed or opened.
        /// </summary>
        private void WebLink_LinkClicked(object sender, global::System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (string.IsNullOrEmpty(HelpUrlProvider.Get(PageWizardProvider.GetWizard(this))) == false)
            {
                try
                {
                    string url = UrlVariableExpander.Format(HelpUrlProvider.Get(PageWizardProvider.GetWizard(this)));
                    var processStartInfo = new global::System.Diagnostics.ProcessStartInfo();
                    processStartInfo.FileName = url;
                    processStartInfo.UseShellExecute = true;
                    global::System.Diagnostics.Process.Start(processStartInfo);
                }
                catch
                {
                }
            }

            WizardLinkForwarder.ForwardHelpClick(PageWizardProvider.GetWizard(this), sender, e);
            return;
        }

        private void wizardPageOfflineActivation_Resize(object sender, global::System.EventArgs e)
        {
            this.PositionControls();
        }

        /// <summary>
        /// Replaces the clipboard contents with the result box text. Passing true keeps that text
        /// on the clipboard after the application exits. The designer starts this button hidden.
        /// </summary>
        private void HelpButton_Click(object sender, global::System.EventArgs e)
        {
            global::System.Windows.Forms.Clipboard.Clear();
            global::System.Windows.Forms.Clipboard.SetDataObject(this.ResultTextBox.Text, true);
        }

        /// <summary>
        /// This icon and InfoIcon both open the same wizard help.
        /// </summary>
        private void StatusIcon_Click(object sender, global::System.EventArgs e)
        {
            WizardHelpLauncher.Show(PageWizardProvider.GetWizard(this));
        }

        private void InfoIcon_Click(object sender, global::System.EventArgs e)
        {
            WizardHelpLauncher.Show(PageWizardProvider.GetWizard(this));
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private global::System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new global::System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(wizardPageOfflineActivation));
            this.LogoPicture = new global::System.Windows.Forms.PictureBox();
            this.Step3Label = new global::System.Windows.Forms.Label();
            this.Step1Label = new global::System.Windows.Forms.Label();
            this.Step2Label = new global::System.Windows.Forms.Label();
            this.PrimaryButton = new QlmButton();
            this.SecondaryTextBox = new TextField();
            this.ResultTextBox = new TextField();
            this.KeyTextBox = new TextField();
            this.StatusIcon = new global::System.Windows.Forms.PictureBox();
            this.InfoIcon = new global::System.Windows.Forms.PictureBox();
            this.StatusLabel = new global::System.Windows.Forms.Label();
            this.TitleLabel = new global::System.Windows.Forms.Label();
            this.HeadingLabel = new global::System.Windows.Forms.Label();
            this.ScanLink = new global::System.Windows.Forms.LinkLabel();
            this.WebLink = new global::System.Windows.Forms.LinkLabel();
            this.tool_tip = new global::System.Windows.Forms.ToolTip(this.components);
            this.HelpButton = new QlmButton();
            this.card_panel = new global::System.Windows.Forms.TableLayoutPanel();
            ((global::System.ComponentModel.ISupportInitialize)(this.LogoPicture)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.PrimaryButton)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.StatusIcon)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.InfoIcon)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HelpButton)).BeginInit();
            this.card_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // LogoPicture
            // 
            this.LogoPicture.CausesValidation = false;
            this.LogoPicture.Image = LogoImageProvider.Get();
            this.LogoPicture.Location = new global::System.Drawing.Point(13, 12);
            this.LogoPicture.Margin = new global::System.Windows.Forms.Padding(8, 12, 8, 8);
            this.LogoPicture.MinimumSize = new global::System.Drawing.Size(32, 32);
            this.LogoPicture.Name = global::StringTable.Resolve(58706);
            this.LogoPicture.Size = new global::System.Drawing.Size(32, 32);
            this.LogoPicture.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.LogoPicture.TabIndex = 52;
            this.LogoPicture.TabStop = false;
            // 
            // Step3Label
            // 
            this.Step3Label.AutoSize = true;
            this.card_panel.SetColumnSpan(this.Step3Label, 4);
            this.Step3Label.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.Step3Label.ForeColor = BackColorProvider.tdo();
            this.Step3Label.Location = new global::System.Drawing.Point(8, 125);
            this.Step3Label.Name = global::StringTable.Resolve(58068);
            this.Step3Label.Size = new global::System.Drawing.Size(101, 19);
            this.Step3Label.TabIndex = 2;
            this.Step3Label.Text = global::StringTable.Resolve(64827);
            // 
            // Step1Label
            // 
            this.Step1Label.AutoSize = true;
            this.card_panel.SetColumnSpan(this.Step1Label, 4);
            this.Step1Label.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.Step1Label.ForeColor = BackColorProvider.tdo();
            this.Step1Label.Location = new global::System.Drawing.Point(8, 185);
            this.Step1Label.Name = global::StringTable.Resolve(64793);
            this.Step1Label.Size = new global::System.Drawing.Size(134, 19);
            this.Step1Label.TabIndex = 4;
            this.Step1Label.Text = global::StringTable.Resolve(64483);
            // 
            // Step2Label
            // 
            this.Step2Label.AutoSize = true;
            this.card_panel.SetColumnSpan(this.Step2Label, 2);
            this.Step2Label.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.Step2Label.ForeColor = BackColorProvider.tdo();
            this.Step2Label.Location = new global::System.Drawing.Point(8, 245);
            this.Step2Label.Name = global::StringTable.Resolve(64471);
            this.Step2Label.Size = new global::System.Drawing.Size(99, 19);
            this.Step2Label.TabIndex = 6;
            this.Step2Label.Text = global::StringTable.Resolve(64129);
            // 
            // PrimaryButton
            // 
            this.PrimaryButton.Active = false;
            this.PrimaryButton.ActiveColor = SystemColorProvider.GetAccentColor();
            this.PrimaryButton.AutoSize = true;
            this.PrimaryButton.AutoValidate = global::System.Windows.Forms.AutoValidate.Disable;
            this.PrimaryButton.BackColor = SystemColorProvider.GetAccentColor();
            this.PrimaryButton.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.PrimaryButton.BorderColor = BackColorProvider.tdo();
            this.PrimaryButton.BorderRadius = 25;
            this.PrimaryButton.ButtonText = global::StringTable.Resolve(64211);
            this.card_panel.SetColumnSpan(this.PrimaryButton, 2);
            this.PrimaryButton.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.PrimaryButton.DisabledColor = BackColorProvider.tdo();
            this.PrimaryButton.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.PrimaryButton.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.PrimaryButton.ForeColor = ColorFactory.GetColor();
            this.PrimaryButton.GHoverColor = PopupTransparentColorProvider.Get();
            this.PrimaryButton.GIndeterProgressColor1 = null;
            this.PrimaryButton.GIndeterProgressColor2 = null;
            this.PrimaryButton.GIndeterProgressMoveDownColor = null;
            this.PrimaryButton.GIndeterProgressMoveUpColor = null;
            this.PrimaryButton.GIndeterProgressValue = 0;
            this.PrimaryButton.GIndeterProgressWidth = 0;
            this.PrimaryButton.GIsIndeterProgress = true;
            this.PrimaryButton.GProgress = 0.0;
            this.PrimaryButton.GProgressEnabled = true;
            this.PrimaryButton.GProgressOffset = 50.0;
            this.PrimaryButton.GProgressTextColor = null;
            this.PrimaryButton.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.PrimaryButton.ImeMode = global::System.Windows.Forms.ImeMode.Off;
            this.PrimaryButton.IsRound = false;
            this.PrimaryButton.Location = new global::System.Drawing.Point(193, 314);
            this.PrimaryButton.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.PrimaryButton.MaximumSize = new global::System.Drawing.Size(0, 31);
            this.PrimaryButton.MinimumSize = new global::System.Drawing.Size(109, 31);
            this.PrimaryButton.Name = global::StringTable.Resolve(3041);
            this.PrimaryButton.OnHoverBorderColor = SystemColorProvider.GetAccentColor();
            this.PrimaryButton.OnHoverButtonColor = ButtonColorProvider.Get();
            this.PrimaryButton.OnHoverTextColor = ColorFactory.GetColor();
            this.PrimaryButton.ShowShadow = false;
            this.PrimaryButton.Size = new global::System.Drawing.Size(109, 31);
            this.PrimaryButton.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.PrimaryButton.TabIndex = 10;
            this.PrimaryButton.Text = global::StringTable.Resolve(64211);
            this.PrimaryButton.TextColor = ColorFactory.GetColor();
            this.PrimaryButton.TextFont = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.PrimaryButton.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.PrimaryButton.UseVisualStyleBackColor = false;
            this.PrimaryButton.XOffset = 0;
            this.PrimaryButton.Click += new global::System.EventHandler(this.PrimaryButton_Click);
            // 
            // SecondaryTextBox
            // 
            this.SecondaryTextBox.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.SecondaryTextBox.BackColor = SystemColorProvider.GetAccentColor();
            this.SecondaryTextBox.BorderColor = ButtonColorProvider.Get();
            this.SecondaryTextBox.BorderFocusColor = SystemColorProvider.GetAccentColor();
            this.SecondaryTextBox.BorderHoverColor = ButtonColorProvider.Get();
            this.SecondaryTextBox.BorderSize = 1;
            this.card_panel.SetColumnSpan(this.SecondaryTextBox, 4);
            this.SecondaryTextBox.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.SecondaryTextBox.IsPassword = false;
            this.SecondaryTextBox.IsUnderlined = false;
            this.SecondaryTextBox.Location = new global::System.Drawing.Point(8, 271);
            this.SecondaryTextBox.Mask = "";
            this.SecondaryTextBox.Name = global::StringTable.Resolve(62909);
            this.SecondaryTextBox.ReadOnly = false;
            this.SecondaryTextBox.Size = new global::System.Drawing.Size(518, 32);
            this.SecondaryTextBox.TabIndex = 9;
            this.SecondaryTextBox.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Left;
            this.SecondaryTextBox.TextBoxBackColor = PopupWindowColorProvider.Get();
            this.SecondaryTextBox.TextBoxBorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.SecondaryTextBox.TextBoxHeight = 32;
            this.SecondaryTextBox.TextBoxSize = new global::System.Drawing.Size(518, 32);
            this.SecondaryTextBox.TextChanged += new global::System.EventHandler(this.SecondaryTextBox_TextChanged);
            // 
            // ResultTextBox
            // 
            this.ResultTextBox.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.ResultTextBox.BackColor = SystemColorProvider.GetAccentColor();
            this.ResultTextBox.BorderColor = ButtonColorProvider.Get();
            this.ResultTextBox.BorderFocusColor = SystemColorProvider.GetAccentColor();
            this.ResultTextBox.BorderHoverColor = ButtonColorProvider.Get();
            this.ResultTextBox.BorderSize = 1;
            this.card_panel.SetColumnSpan(this.ResultTextBox, 4);
            this.ResultTextBox.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.ResultTextBox.IsPassword = false;
            this.ResultTextBox.IsUnderlined = false;
            this.ResultTextBox.Location = new global::System.Drawing.Point(8, 207);
            this.ResultTextBox.Mask = "";
            this.ResultTextBox.Name = global::StringTable.Resolve(64820);
            this.ResultTextBox.ReadOnly = true;
            this.ResultTextBox.Size = new global::System.Drawing.Size(518, 32);
            this.ResultTextBox.TabIndex = 5;
            this.ResultTextBox.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Left;
            this.ResultTextBox.TextBoxBackColor = SystemControlColor.Get();
            this.ResultTextBox.TextBoxBorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.ResultTextBox.TextBoxHeight = 32;
            this.ResultTextBox.TextBoxSize = new global::System.Drawing.Size(518, 32);
            // 
            // KeyTextBox
            // 
            this.KeyTextBox.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.KeyTextBox.BackColor = SystemColorProvider.GetAccentColor();
            this.KeyTextBox.BorderColor = ButtonColorProvider.Get();
            this.KeyTextBox.BorderFocusColor = SystemColorProvider.GetAccentColor();
            this.KeyTextBox.BorderHoverColor = ButtonColorProvider.Get();
            this.KeyTextBox.BorderSize = 1;
            this.card_panel.SetColumnSpan(this.KeyTextBox, 4);
            this.KeyTextBox.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.KeyTextBox.IsPassword = false;
            this.KeyTextBox.IsUnderlined = false;
            this.KeyTextBox.Location = new global::System.Drawing.Point(8, 147);
            this.KeyTextBox.Margin = new global::System.Windows.Forms.Padding(2, 2, 2, 2);
            this.KeyTextBox.Mask = "";
            this.KeyTextBox.Name = global::StringTable.Resolve(58630);
            this.KeyTextBox.Padding = new global::System.Windows.Forms.Padding(2, 2, 2, 2);
            this.KeyTextBox.ReadOnly = false;
            this.KeyTextBox.Size = new global::System.Drawing.Size(518, 32);
            this.KeyTextBox.TabIndex = 3;
            this.KeyTextBox.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Left;
            this.KeyTextBox.TextBoxBackColor = PopupWindowColorProvider.Get();
            this.KeyTextBox.TextBoxBorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.KeyTextBox.TextBoxHeight = 32;
            this.KeyTextBox.TextBoxSize = new global::System.Drawing.Size(518, 32);
            this.KeyTextBox.TextChanged += new global::System.EventHandler(this.KeyTextBox_TextChanged);
            // 
            // StatusIcon
            // 
            this.StatusIcon.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.StatusIcon.Image = HelpImageProvider.GetImage();
            this.StatusIcon.Location = new global::System.Drawing.Point(529, 154);
            this.StatusIcon.Margin = new global::System.Windows.Forms.Padding(0, 10, 3, 3);
            this.StatusIcon.MinimumSize = new global::System.Drawing.Size(24, 24);
            this.StatusIcon.Name = global::StringTable.Resolve(62769);
            this.StatusIcon.Size = new global::System.Drawing.Size(26, 25);
            this.StatusIcon.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.StatusIcon.TabIndex = 44;
            this.StatusIcon.TabStop = false;
            this.StatusIcon.Click += new global::System.EventHandler(this.StatusIcon_Click);
            // 
            // InfoIcon
            // 
            this.InfoIcon.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.InfoIcon.Image = InformationImageProvider.GetImage();
            this.InfoIcon.Location = new global::System.Drawing.Point(8, 353);
            this.InfoIcon.MinimumSize = new global::System.Drawing.Size(45, 45);
            this.InfoIcon.Name = global::StringTable.Resolve(62834);
            this.InfoIcon.Size = new global::System.Drawing.Size(47, 45);
            this.InfoIcon.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.InfoIcon.TabIndex = 43;
            this.InfoIcon.TabStop = false;
            this.InfoIcon.Click += new global::System.EventHandler(this.InfoIcon_Click);
            // 
            // StatusLabel
            // 
            this.StatusLabel.AutoSize = true;
            this.card_panel.SetColumnSpan(this.StatusLabel, 3);
            this.StatusLabel.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.StatusLabel.ForeColor = BackColorProvider.tdo();
            this.StatusLabel.Location = new global::System.Drawing.Point(72, 355);
            this.StatusLabel.Margin = new global::System.Windows.Forms.Padding(3, 5, 3, 0);
            this.StatusLabel.Name = global::StringTable.Resolve(64002);
            this.StatusLabel.Size = new global::System.Drawing.Size(0, 19);
            this.StatusLabel.TabIndex = 11;
            // 
            // TitleLabel
            // 
            this.TitleLabel.AutoSize = true;
            this.card_panel.SetColumnSpan(this.TitleLabel, 4);
            this.TitleLabel.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.TitleLabel.ForeColor = BackColorProvider.tdo();
            this.TitleLabel.Location = new global::System.Drawing.Point(8, 60);
            this.TitleLabel.Margin = new global::System.Windows.Forms.Padding(3, 8, 3, 8);
            this.TitleLabel.Name = global::StringTable.Resolve(62963);
            this.TitleLabel.Size = new global::System.Drawing.Size(518, 57);
            this.TitleLabel.TabIndex = 1;
            this.TitleLabel.Text = resources.GetString(global::StringTable.Resolve(2965));
            // 
            // HeadingLabel
            // 
            this.HeadingLabel.AutoSize = true;
            this.card_panel.SetColumnSpan(this.HeadingLabel, 3);
            this.HeadingLabel.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 20F);
            this.HeadingLabel.ForeColor = BackColorProvider.tdo();
            this.HeadingLabel.Location = new global::System.Drawing.Point(77, 8);
            this.HeadingLabel.Margin = new global::System.Windows.Forms.Padding(8);
            this.HeadingLabel.Name = global::StringTable.Resolve(2596);
            this.HeadingLabel.Size = new global::System.Drawing.Size(204, 33);
            this.HeadingLabel.TabIndex = 0;
            this.HeadingLabel.Text = global::StringTable.Resolve(2682);
            // 
            // ScanLink
            // 
            this.ScanLink.AutoSize = true;
            this.ScanLink.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 11F);
            this.ScanLink.LinkArea = new global::System.Windows.Forms.LinkArea(0, 99);
            this.ScanLink.LinkColor = LinkColorProvider.Get();
            this.ScanLink.Location = new global::System.Drawing.Point(432, 245);
            this.ScanLink.Name = global::StringTable.Resolve(2803);
            this.ScanLink.Size = new global::System.Drawing.Size(94, 23);
            this.ScanLink.TabIndex = 8;
            this.ScanLink.TabStop = true;
            this.ScanLink.Text = global::StringTable.Resolve(7339);
            this.ScanLink.UseCompatibleTextRendering = true;
            this.ScanLink.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ScanLink_LinkClicked);
            // 
            // WebLink
            // 
            this.WebLink.AutoSize = true;
            this.WebLink.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 11F);
            this.WebLink.LinkArea = new global::System.Windows.Forms.LinkArea(0, 99);
            this.WebLink.LinkColor = ButtonColorProvider.Get();
            this.WebLink.Location = new global::System.Drawing.Point(192, 245);
            this.WebLink.Name = global::StringTable.Resolve(60132);
            this.WebLink.Size = new global::System.Drawing.Size(194, 23);
            this.WebLink.TabIndex = 7;
            this.WebLink.TabStop = true;
            this.WebLink.Text = global::StringTable.Resolve(60108);
            this.WebLink.UseCompatibleTextRendering = true;
            this.WebLink.LinkClicked += new global::System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebLink_LinkClicked);
            // 
            // HelpButton
            // 
            this.HelpButton.Active = false;
            this.HelpButton.ActiveColor = PopupTransparentColorProvider.Get();
            this.HelpButton.AutoValidate = global::System.Windows.Forms.AutoValidate.Disable;
            this.HelpButton.BackColor = PopupTransparentColorProvider.Get();
            this.HelpButton.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
            this.HelpButton.BorderColor = BackColorProvider.tdo();
            this.HelpButton.BorderRadius = 12;
            this.HelpButton.ButtonText = "";
            this.HelpButton.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.HelpButton.DisabledColor = PopupTransparentColorProvider.Get();
            this.HelpButton.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.HelpButton.Font = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.HelpButton.ForeColor = ColorFactory.GetColor();
            this.HelpButton.GHoverColor = PopupTransparentColorProvider.Get();
            this.HelpButton.GIndeterProgressColor1 = AccentColorProvider.GetColor();
            this.HelpButton.GIndeterProgressColor2 = null;
            this.HelpButton.GIndeterProgressMoveDownColor = null;
            this.HelpButton.GIndeterProgressMoveUpColor = null;
            this.HelpButton.GIndeterProgressValue = 0;
            this.HelpButton.GIndeterProgressWidth = 0;
            this.HelpButton.GIsIndeterProgress = true;
            this.HelpButton.GProgress = 0.0;
            this.HelpButton.GProgressEnabled = true;
            this.HelpButton.GProgressOffset = 40.0;
            this.HelpButton.GProgressOutlineColor = AccentColorProvider.GetColor();
            this.HelpButton.GProgressTextColor = null;
            this.HelpButton.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.HelpButton.ImeMode = global::System.Windows.Forms.ImeMode.Off;
            this.HelpButton.IsRound = false;
            this.HelpButton.Location = new global::System.Drawing.Point(529, 214);
            this.HelpButton.Margin = new global::System.Windows.Forms.Padding(0, 10, 4, 5);
            this.HelpButton.MinimumSize = new global::System.Drawing.Size(24, 24);
            this.HelpButton.Name = global::StringTable.Resolve(64448);
            this.HelpButton.OnHoverBorderColor = PopupTransparentColorProvider.Get();
            this.HelpButton.OnHoverButtonColor = PopupTransparentColorProvider.Get();
            this.HelpButton.OnHoverTextColor = PopupWindowColorProvider.Get();
            this.HelpButton.Padding = new global::System.Windows.Forms.Padding(5);
            this.HelpButton.ShowShadow = false;
            this.HelpButton.Size = new global::System.Drawing.Size(25, 25);
            this.HelpButton.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.HelpButton.TabIndex = 54;
            this.HelpButton.TextColor = ColorFactory.GetColor();
            this.HelpButton.TextFont = new global::System.Drawing.Font(global::StringTable.Resolve(59946), 12F);
            this.HelpButton.TextImageRelation = global::System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.tool_tip.SetToolTip(this.HelpButton, global::StringTable.Resolve(64053));
            this.HelpButton.UseVisualStyleBackColor = false;
            this.HelpButton.Visible = false;
            this.HelpButton.XOffset = 0;
            this.HelpButton.Click += new global::System.EventHandler(this.HelpButton_Click);
            // 
            // card_panel
            // 
            this.card_panel.ColumnCount = 5;
            this.card_panel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 64F));
            this.card_panel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 26.06882F));
            this.card_panel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 52.13764F));
            this.card_panel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 21.79353F));
            this.card_panel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 67F));
            this.card_panel.Controls.Add(this.LogoPicture, 0, 0);
            this.card_panel.Controls.Add(this.ResultTextBox, 0, 5);
            this.card_panel.Controls.Add(this.Step2Label, 0, 6);
            this.card_panel.Controls.Add(this.HelpButton, 4, 5);
            this.card_panel.Controls.Add(this.KeyTextBox, 0, 3);
            this.card_panel.Controls.Add(this.HeadingLabel, 1, 0);
            this.card_panel.Controls.Add(this.TitleLabel, 0, 1);
            this.card_panel.Controls.Add(this.Step1Label, 0, 4);
            this.card_panel.Controls.Add(this.Step3Label, 0, 2);
            this.card_panel.Controls.Add(this.StatusIcon, 4, 3);
            this.card_panel.Controls.Add(this.SecondaryTextBox, 0, 7);
            this.card_panel.Controls.Add(this.WebLink, 2, 6);
            this.card_panel.Controls.Add(this.ScanLink, 3, 6);
            this.card_panel.Controls.Add(this.PrimaryButton, 2, 8);
            this.card_panel.Controls.Add(this.StatusLabel, 1, 9);
            this.card_panel.Controls.Add(this.InfoIcon, 0, 9);
            this.card_panel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.card_panel.Location = new global::System.Drawing.Point(0, 0);
            this.card_panel.Name = global::StringTable.Resolve(64113);
            this.card_panel.Padding = new global::System.Windows.Forms.Padding(5, 0, 0, 0);
            this.card_panel.RowCount = 10;
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 52F));
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.card_panel.Size = new global::System.Drawing.Size(598, 452);
            this.card_panel.TabIndex = 55;
            // 
            // wizardPageOfflineActivation
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = FormColorProvider.GetColor();
            this.Controls.Add(this.card_panel);
            this.Name = global::StringTable.Resolve(7410);
            this.Padding = new global::System.Windows.Forms.Padding(24, 20, 24, 56);
            this.Size = new global::System.Drawing.Size(598, 452);
            this.Text = "";
            this.Load += new global::System.EventHandler(this.wizardPageOfflineActivation_Load);
            this.Resize += new global::System.EventHandler(this.wizardPageOfflineActivation_Resize);
            ((global::System.ComponentModel.ISupportInitialize)(this.LogoPicture)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.PrimaryButton)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.StatusIcon)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.InfoIcon)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.HelpButton)).EndInit();
            this.card_panel.ResumeLayout(false);
            this.card_panel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        internal global::System.Windows.Forms.Label StatusLabel;
        /// <summary>
        /// Input whose every text change can start offline activation.
        /// </summary>
        internal TextField KeyTextBox;
        /// <summary>
        /// Read-only box filled from ActivationTextProvider; HelpButton copies its text.
        /// </summary>
        internal TextField ResultTextBox;
        /// <summary>
        /// Text stored with the key on successful activation; emptying it clears StatusLabel and
        /// InfoIcon.
        /// </summary>
        internal TextField SecondaryTextBox;
        internal global::System.Windows.Forms.PictureBox StatusIcon;
        internal QlmButton PrimaryButton;
        internal global::System.Windows.Forms.Label TitleLabel;
        internal global::System.Windows.Forms.Label Step1Label;
        internal global::System.Windows.Forms.Label Step2Label;
        internal global::System.Windows.Forms.PictureBox InfoIcon;
        internal global::System.Windows.Forms.PictureBox LogoPicture;
        internal global::System.Windows.Forms.LinkLabel WebLink;
        internal global::System.Windows.Forms.LinkLabel ScanLink;
        private global::System.Windows.Forms.ToolTip tool_tip;
        internal QlmButton HelpButton;
        internal global::System.Windows.Forms.Label HeadingLabel;
        internal global::System.Windows.Forms.Label Step3Label;
        /// <summary>
        /// Five-column, ten-row table docked to fill the page. It holds every control and is
        /// returned by CardContentControl.
        /// </summary>
        private global::System.Windows.Forms.TableLayoutPanel card_panel;
    }
}
