using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardControl : UserControl, ISupportInitialize
    {
        /// <summary>
        /// Suspends layout and begins init on all controls; the matching resume calls come last.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(QlmWizardControl));
            this.HeaderPanel = new Panel();
            this.closeButton = ButtonFactory.Create();
            this.statusLabel = new Label();
            this.nextButton = ButtonFactory.Create();
            this.backButton2 = ButtonFactory.Create();
            this.logoPictureBox = new PictureBox();
            this.LeftPanel = new Panel();
            this.bottomPanel = new Panel();
            this.linkEULA = new LinkLabel();
            this.StatusLabel = new Label();
            this.footerPanel = new Panel();
            this.welcomePage = daf.aaad();
            this.bundlePage = dag.aaaf();
            this.activationMethodPage = dah.aaah();
            this.privacyPolicyPage = dai.aaaj();
            this.eulaPage = daj.aaal();
            this.registerUserPage = dak.aaan();
            this.floatingLicensePage = dal.aaap();
            this.deactivationPage = dam.aaar();
            this.offlineActivationPage = dan.aaat();
            this.onlineActivationPage = dao.aaav();
            this.FooterPanel = new Panel();
            this.ButtonPanel = new Panel();
            this.layoutPanel = new TableLayoutPanel();
            this.backButton3 = ButtonFactory.Create();
            this.NextButton = ButtonFactory.Create();
            this.buyNowButton = ButtonFactory.Create();
            this.browseFolderDialog = dap.aaax();
            this.imageListSmall = new ImageList(this.components);
            this.openLicenseDialog = FileDialogFactory.tdg();
            this.imageListLarge = new ImageList(this.components);
            this.toolTip = new ToolTip(this.components);
            this.HeaderPanel.SuspendLayout();
            ((ISupportInitialize)this.closeButton).BeginInit();
            ((ISupportInitialize)this.nextButton).BeginInit();
            ((ISupportInitialize)this.backButton2).BeginInit();
            ((ISupportInitialize)this.logoPictureBox).BeginInit();
            this.LeftPanel.SuspendLayout();
            this.bottomPanel.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.FooterPanel.SuspendLayout();
            this.layoutPanel.SuspendLayout();
            ((ISupportInitialize)this.backButton3).BeginInit();
            ((ISupportInitialize)this.NextButton).BeginInit();
            ((ISupportInitialize)this.buyNowButton).BeginInit();
            this.SuspendLayout();
            // 
            // HeaderPanel
            // 
            this.HeaderPanel.BackColor = BackColorProvider.tdo();
            this.HeaderPanel.Controls.Add(this.closeButton);
            this.HeaderPanel.Controls.Add(this.statusLabel);
            this.HeaderPanel.Controls.Add(this.nextButton);
            this.HeaderPanel.Dock = DockStyle.Top;
            this.HeaderPanel.Location = new Point(0, 0);
            this.HeaderPanel.Name = StringTable.Resolve(70951);
            this.HeaderPanel.Size = new Size(762, 38);
            this.HeaderPanel.TabIndex = 10;
            oq.tei(this.HeaderPanel, new MouseEventHandler(this.ForwardMouseDown));
            bgo.wmv(this.HeaderPanel, new MouseEventHandler(this.RaiseMouseUpEvent));
            bgp.wmx(this.HeaderPanel, new MouseEventHandler(this.RaiseMouseMoveEvent));
            // 
            // closeButton
            // 
            PopupButtonToggleSetter.Set(this.closeButton, false);
            PopupButtonActiveColorSetter.Set(this.closeButton, PopupTransparentColorProvider.Get());
            this.closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ble.wwb(this.closeButton, AutoValidate.Disable);
            this.closeButton.BackColor = PopupTransparentColorProvider.Get();
            ButtonBorderSetter.Set(this.closeButton, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(this.closeButton, 6);
            PopupButtonCaptionSetter.Set(this.closeButton, null);
            PopupButtonFocusColorSetter.Set(this.closeButton, BackColorProvider.tdo());
            FlatStyleSetter.Set(this.closeButton, FlatStyle.Flat);
            this.closeButton.Font = new Font(StringTable.Resolve(72428), 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.closeButton.ForeColor = WhiteColor.Get();
            PopupButtonGradientColorSetter.Set(this.closeButton, Color.Empty);
            PopupButtonImageSetter.Set(this.closeButton, daq.aaaz());
            PopupButtonHoverImageSetter.Set(this.closeButton, null);
            PopupButtonPressedImageSetter.Set(this.closeButton, null);
            PopupButtonImageListSetter.Set(this.closeButton, null);
            PopupButtonImageIndexSetter.Set(this.closeButton, 0);
            PopupButtonImagePaddingSetter.Set(this.closeButton, 0);
            PopupButtonRoundedCornersSetter.Set(this.closeButton, false);
            PopupButtonGradientAngleSetter.Set(this.closeButton, 0D);
            PopupButtonDrawBorderSetter.Set(this.closeButton, false);
            PopupButtonHoverTransparencySetter.Set(this.closeButton, 0D);
            PopupControlBackgroundImageSetter.Set(this.closeButton, daq.aaaz());
            PopupButtonIconImageSetter.Set(this.closeButton, null);
            PopupButtonImageAlignSetter.Set(this.closeButton, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(this.closeButton, false);
            this.closeButton.Location = new Point(686, 3);
            this.closeButton.Name = StringTable.Resolve(70971);
            PopupButtonNormalColorSetter.Set(this.closeButton, PopupTransparentColorProvider.Get());
            ButtonHoverBackColorSetter.Set(this.closeButton, BackColorProvider.tdo());
            ButtonHoverForeColorSetter.Set(this.closeButton, global::ColorFactory.tew());
            axx.vvp(this.closeButton, new Padding(5));
            PopupButtonShowFocusSetter.Set(this.closeButton, false);
            this.closeButton.Size = new Size(28, 28);
            PopupButtonSizeModeSetter.Set(this.closeButton, PictureBoxSizeMode.Zoom);
            this.closeButton.TabIndex = 22;
            PopupButtonTabStopSetter.Set(this.closeButton, false);
            ButtonForeColorSetter.Set(this.closeButton, WhiteColor.Get());
            PopupButtonTextFontSetter.Set(this.closeButton, new Font(StringTable.Resolve(72428), 8.25F, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(this.closeButton, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(this.closeButton, false);
            PopupButtonTextOffsetSetter.Set(this.closeButton, 10);
            this.closeButton.Click += new System.EventHandler(this.OnMinimizeForm);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = true;
            this.statusLabel.Font = new Font(StringTable.Resolve(123595), 12F, FontStyle.Regular, GraphicsUnit.Point);
            this.statusLabel.ForeColor = global::ColorFactory.tew();
            this.statusLabel.Location = new Point(3, 10);
            this.statusLabel.Name = StringTable.Resolve(71118);
            this.statusLabel.Size = new Size(120, 19);
            this.statusLabel.TabIndex = 21;
            this.statusLabel.Text = StringTable.Resolve(70688);
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // nextButton
            // 
            PopupButtonToggleSetter.Set(this.nextButton, false);
            PopupButtonActiveColorSetter.Set(this.nextButton, PopupTransparentColorProvider.Get());
            this.nextButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ble.wwb(this.nextButton, AutoValidate.Disable);
            this.nextButton.BackColor = PopupTransparentColorProvider.Get();
            ButtonBorderSetter.Set(this.nextButton, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(this.nextButton, 6);
            PopupButtonCaptionSetter.Set(this.nextButton, null);
            PopupButtonFocusColorSetter.Set(this.nextButton, BackColorProvider.tdo());
            FlatStyleSetter.Set(this.nextButton, FlatStyle.Flat);
            this.nextButton.Font = new Font(StringTable.Resolve(72428), 8.25F, FontStyle.Regular, GraphicsUnit.Point);
            this.nextButton.ForeColor = WhiteColor.Get();
            PopupButtonGradientColorSetter.Set(this.nextButton, Color.Empty);
            PopupButtonImageSetter.Set(this.nextButton, PopupCloseImageProvider.Get());
            PopupButtonHoverImageSetter.Set(this.nextButton, null);
            PopupButtonPressedImageSetter.Set(this.nextButton, null);
            PopupButtonImageListSetter.Set(this.nextButton, null);
            PopupButtonImageIndexSetter.Set(this.nextButton, 0);
            PopupButtonImagePaddingSetter.Set(this.nextButton, 0);
            PopupButtonRoundedCornersSetter.Set(this.nextButton, false);
            PopupButtonGradientAngleSetter.Set(this.nextButton, 0D);
            PopupButtonDrawBorderSetter.Set(this.nextButton, false);
            PopupButtonHoverTransparencySetter.Set(this.nextButton, 0D);
            PopupControlBackgroundImageSetter.Set(this.nextButton, PopupCloseImageProvider.Get());
            PopupButtonIconImageSetter.Set(this.nextButton, null);
            PopupButtonImageAlignSetter.Set(this.nextButton, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(this.nextButton, false);
            this.nextButton.Location = new Point(726, 3);
            this.nextButton.Name = StringTable.Resolve(72396);
            PopupButtonNormalColorSetter.Set(this.nextButton, PopupTransparentColorProvider.Get());
            ButtonHoverBackColorSetter.Set(this.nextButton, BackColorProvider.tdo());
            ButtonHoverForeColorSetter.Set(this.nextButton, global::ColorFactory.tew());
            axx.vvp(this.nextButton, new Padding(5));
            PopupButtonShowFocusSetter.Set(this.nextButton, false);
            this.nextButton.Size = new Size(28, 28);
            PopupButtonSizeModeSetter.Set(this.nextButton, PictureBoxSizeMode.Zoom);
            this.nextButton.TabIndex = 6;
            PopupButtonTabStopSetter.Set(this.nextButton, false);
            ButtonForeColorSetter.Set(this.nextButton, WhiteColor.Get());
            PopupButtonTextFontSetter.Set(this.nextButton, new Font(StringTable.Resolve(72428), 8.25F, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(this.nextButton, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(this.nextButton, false);
            PopupButtonTextOffsetSetter.Set(this.nextButton, 10);
            this.nextButton.Click += new System.EventHandler(this.OnParentFormLoad);
            // 
            // backButton2
            // 
            PopupButtonToggleSetter.Set(this.backButton2, true);
            PopupButtonActiveColorSetter.Set(this.backButton2, SystemColorProvider.GetAccentColor());
            this.backButton2.AutoSize = true;
            ble.wwb(this.backButton2, AutoValidate.Disable);
            this.backButton2.BackColor = SystemColorProvider.GetAccentColor();
            ImageLayoutSetter.Set(this.backButton2, ImageLayout.Stretch);
            ButtonBorderSetter.Set(this.backButton2, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(this.backButton2, 25);
            PopupButtonCaptionSetter.Set(this.backButton2, StringTable.Resolve(123620));
            PopupDisabledColorOrCursorSetter.Set(this.backButton2, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(this.backButton2, BackColorProvider.tdo());
            this.backButton2.Dock = DockStyle.Fill;
            FlatStyleSetter.Set(this.backButton2, FlatStyle.Flat);
            this.backButton2.Font = new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.backButton2.ForeColor = global::ColorFactory.tew();
            PopupButtonGradientColorSetter.Set(this.backButton2, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(this.backButton2, null);
            PopupButtonHoverImageSetter.Set(this.backButton2, null);
            PopupButtonPressedImageSetter.Set(this.backButton2, null);
            PopupButtonImageListSetter.Set(this.backButton2, null);
            PopupButtonImageIndexSetter.Set(this.backButton2, 0);
            PopupButtonImagePaddingSetter.Set(this.backButton2, 0);
            PopupButtonRoundedCornersSetter.Set(this.backButton2, true);
            PopupButtonGradientAngleSetter.Set(this.backButton2, 0D);
            PopupButtonDrawBorderSetter.Set(this.backButton2, false);
            PopupButtonHoverTransparencySetter.Set(this.backButton2, 1D);
            PopupButtonIconImageSetter.Set(this.backButton2, null);
            PopupButtonImageAlignSetter.Set(this.backButton2, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(this.backButton2, true);
            this.backButton2.Location = new Point(398, 4);
            this.backButton2.Margin = new Padding(4);
            this.backButton2.MaximumSize = new Size(0, 29);
            this.backButton2.MinimumSize = new Size(100, 0);
            this.backButton2.Name = StringTable.Resolve(126821);
            PopupButtonNormalColorSetter.Set(this.backButton2, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(this.backButton2, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(this.backButton2, ColorFactory.vmz(200, 200, 200));
            PopupButtonShowFocusSetter.Set(this.backButton2, true);
            this.backButton2.Size = new Size(124, 29);
            PopupButtonSizeModeSetter.Set(this.backButton2, PictureBoxSizeMode.Normal);
            this.backButton2.TabIndex = 4;
            this.backButton2.Text = StringTable.Resolve(123620);
            ButtonForeColorSetter.Set(this.backButton2, global::ColorFactory.tew());
            PopupButtonTextFontSetter.Set(this.backButton2, new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(this.backButton2, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(this.backButton2, false);
            PopupButtonTextOffsetSetter.Set(this.backButton2, 0);
            das.aabd(this.backButton2, new System.EventHandler(this.OnPageShown));
            this.backButton2.Click += new System.EventHandler(this.OnCancelClick);
            // 
            // logoPictureBox
            // 
            ControlEnabledSetter.Set(this.logoPictureBox, false);
            this.logoPictureBox.Image = (Image)resources.GetObject(StringTable.Resolve(123587));
            this.logoPictureBox.Name = StringTable.Resolve(130364);
            this.logoPictureBox.Size = new Size(90, 60);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.logoPictureBox.TabIndex = 1;
            ControlVisibilitySetter.tfu(this.logoPictureBox, false);
            // 
            // LeftPanel
            // 
            this.LeftPanel.BackColor = SystemColorProvider.GetAccentColor();
            this.LeftPanel.Dock = DockStyle.Left;
            this.LeftPanel.Location = new Point(0, 38);
            this.LeftPanel.Name = StringTable.Resolve(130347);
            this.LeftPanel.Size = new Size(102, 512);
            this.LeftPanel.TabIndex = 9;
            ControlVisibleSetter.Set(this.LeftPanel, false);
            // 
            // bottomPanel
            // 
            this.bottomPanel.AutoSize = true;
            this.bottomPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.bottomPanel.Controls.Add(this.linkEULA);
            this.bottomPanel.Controls.Add(this.StatusLabel);
            this.bottomPanel.Dock = DockStyle.Left;
            this.bottomPanel.Location = new Point(0, 0);
            this.bottomPanel.Name = StringTable.Resolve(68415);
            this.bottomPanel.Size = new Size(160, 38);
            this.bottomPanel.TabIndex = 13;
            // 
            // linkEULA
            // 
            this.linkEULA.Anchor = AnchorStyles.Left;
            this.linkEULA.AutoSize = true;
            this.linkEULA.Font = new Font(StringTable.Resolve(123595), 8F, FontStyle.Regular, GraphicsUnit.Point);
            this.linkEULA.Location = new Point(24, 1);
            this.linkEULA.Name = StringTable.Resolve(68528);
            this.linkEULA.Size = new Size(31, 15);
            this.linkEULA.TabIndex = 25;
            dat.aabf(this.linkEULA, true);
            this.linkEULA.Text = StringTable.Resolve(68574);
            this.linkEULA.TextAlign = ContentAlignment.MiddleLeft;
            this.linkEULA.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnLinkClicked);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Anchor = AnchorStyles.Left;
            this.StatusLabel.AutoSize = true;
            this.StatusLabel.Font = new Font(StringTable.Resolve(123595), 7F, FontStyle.Regular, GraphicsUnit.Point);
            this.StatusLabel.ForeColor = ColorProvider2.tfw();
            this.StatusLabel.Location = new Point(24, 18);
            this.StatusLabel.Name = StringTable.Resolve(68155);
            this.StatusLabel.Size = new Size(51, 13);
            this.StatusLabel.TabIndex = 24;
            this.StatusLabel.Text = StringTable.Resolve(68144);
            this.StatusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // footerPanel
            // 
            this.footerPanel.Controls.Add(this.welcomePage);
            this.footerPanel.Controls.Add(this.bundlePage);
            this.footerPanel.Controls.Add(this.activationMethodPage);
            this.footerPanel.Controls.Add(this.privacyPolicyPage);
            this.footerPanel.Controls.Add(this.eulaPage);
            this.footerPanel.Controls.Add(this.registerUserPage);
            this.footerPanel.Controls.Add(this.floatingLicensePage);
            this.footerPanel.Controls.Add(this.deactivationPage);
            this.footerPanel.Controls.Add(this.offlineActivationPage);
            this.footerPanel.Controls.Add(this.onlineActivationPage);
            this.footerPanel.Dock = DockStyle.Fill;
            this.footerPanel.Location = new Point(102, 38);
            this.footerPanel.Name = StringTable.Resolve(70931);
            this.footerPanel.Size = new Size(660, 512);
            this.footerPanel.TabIndex = 11;
            // 
            // welcomePage
            // 
            this.welcomePage.BackColor = FormColorProvider.tgg();
            PopupDisabledColorOrCursorSetter.Set(this.welcomePage, PopupDisabledColorProvider.Get());
            this.welcomePage.Dock = DockStyle.Fill;
            dav.aabj(this.welcomePage, QlmWizardPage.EFinishButtonAction.Finish);
            this.welcomePage.Location = new Point(0, 0);
            this.welcomePage.Margin = new Padding(4);
            this.welcomePage.Name = StringTable.Resolve(70921);
            this.welcomePage.Size = new Size(660, 512);
            this.welcomePage.TabIndex = 3;
            daw.aabl(this.welcomePage, null);
            // 
            // bundlePage
            // 
            this.bundlePage.BackColor = FormColorProvider.tgg();
            PopupDisabledColorOrCursorSetter.Set(this.bundlePage, PopupDisabledColorProvider.Get());
            this.bundlePage.Dock = DockStyle.Fill;
            dav.aabj(this.bundlePage, QlmWizardPage.EFinishButtonAction.Finish);
            this.bundlePage.Location = new Point(0, 0);
            this.bundlePage.Margin = new Padding(4);
            this.bundlePage.Name = StringTable.Resolve(70764);
            this.bundlePage.Size = new Size(660, 512);
            this.bundlePage.TabIndex = 3;
            daw.aabl(this.bundlePage, null);
            ControlVisibleSetter.Set(this.bundlePage, false);
            // 
            // activationMethodPage
            // 
            this.activationMethodPage.BackColor = FormColorProvider.tgg();
            this.activationMethodPage.Dock = DockStyle.Fill;
            dav.aabj(this.activationMethodPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.activationMethodPage.Location = new Point(0, 0);
            this.activationMethodPage.Margin = new Padding(4);
            this.activationMethodPage.Name = StringTable.Resolve(70742);
            dax.aabn(this.activationMethodPage, true);
            this.activationMethodPage.Size = new Size(660, 512);
            this.activationMethodPage.TabIndex = 2;
            daw.aabl(this.activationMethodPage, null);
            // 
            // privacyPolicyPage
            // 
            this.privacyPolicyPage.BackColor = FormColorProvider.tgg();
            this.privacyPolicyPage.Dock = DockStyle.Fill;
            dav.aabj(this.privacyPolicyPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.privacyPolicyPage.Location = new Point(0, 0);
            this.privacyPolicyPage.Margin = new Padding(4);
            this.privacyPolicyPage.Name = StringTable.Resolve(71038);
            this.privacyPolicyPage.Size = new Size(660, 512);
            this.privacyPolicyPage.TabIndex = 2;
            bbr.wdd(this.privacyPolicyPage, "");
            daw.aabl(this.privacyPolicyPage, null);
            // 
            // eulaPage
            // 
            this.eulaPage.BackColor = FormColorProvider.tgg();
            this.eulaPage.Dock = DockStyle.Fill;
            dav.aabj(this.eulaPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.eulaPage.Location = new Point(0, 0);
            this.eulaPage.Margin = new Padding(4);
            this.eulaPage.Name = StringTable.Resolve(71013);
            this.eulaPage.Size = new Size(660, 512);
            this.eulaPage.TabIndex = 2;
            bbr.wdd(this.eulaPage, "");
            daw.aabl(this.eulaPage, null);
            // 
            // registerUserPage
            // 
            this.registerUserPage.BackColor = FormColorProvider.tgg();
            this.registerUserPage.Dock = DockStyle.Fill;
            dav.aabj(this.registerUserPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.registerUserPage.Location = new Point(0, 0);
            this.registerUserPage.Margin = new Padding(4);
            this.registerUserPage.Name = StringTable.Resolve(70997);
            this.registerUserPage.Size = new Size(660, 512);
            this.registerUserPage.TabIndex = 2;
            bbr.wdd(this.registerUserPage, "");
            daw.aabl(this.registerUserPage, null);
            // 
            // floatingLicensePage
            // 
            this.floatingLicensePage.BackColor = FormColorProvider.tgg();
            this.floatingLicensePage.Dock = DockStyle.Fill;
            dav.aabj(this.floatingLicensePage, QlmWizardPage.EFinishButtonAction.Finish);
            this.floatingLicensePage.Location = new Point(0, 0);
            this.floatingLicensePage.Margin = new Padding(4);
            this.floatingLicensePage.Name = StringTable.Resolve(77694);
            this.floatingLicensePage.Size = new Size(660, 512);
            this.floatingLicensePage.TabIndex = 7;
            daw.aabl(this.floatingLicensePage, null);
            // 
            // deactivationPage
            // 
            this.deactivationPage.BackColor = FormColorProvider.tgg();
            this.deactivationPage.Dock = DockStyle.Fill;
            dav.aabj(this.deactivationPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.deactivationPage.Location = new Point(0, 0);
            this.deactivationPage.Margin = new Padding(4);
            this.deactivationPage.Name = StringTable.Resolve(77389);
            this.deactivationPage.Size = new Size(660, 512);
            this.deactivationPage.TabIndex = 6;
            daw.aabl(this.deactivationPage, null);
            // 
            // offlineActivationPage
            // 
            this.offlineActivationPage.BackColor = FormColorProvider.tgg();
            this.offlineActivationPage.Dock = DockStyle.Fill;
            dav.aabj(this.offlineActivationPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.offlineActivationPage.Location = new Point(0, 0);
            this.offlineActivationPage.Margin = new Padding(4);
            this.offlineActivationPage.Name = StringTable.Resolve(77474);
            this.offlineActivationPage.Size = new Size(660, 512);
            this.offlineActivationPage.TabIndex = 5;
            bbr.wdd(this.offlineActivationPage, "");
            daw.aabl(this.offlineActivationPage, null);
            // 
            // onlineActivationPage
            // 
            this.onlineActivationPage.BackColor = FormColorProvider.tgg();
            this.onlineActivationPage.Dock = DockStyle.Fill;
            dav.aabj(this.onlineActivationPage, QlmWizardPage.EFinishButtonAction.Finish);
            this.onlineActivationPage.Location = new Point(0, 0);
            this.onlineActivationPage.Margin = new Padding(4);
            this.onlineActivationPage.Name = StringTable.Resolve(77038);
            this.onlineActivationPage.Size = new Size(660, 512);
            this.onlineActivationPage.TabIndex = 4;
            daw.aabl(this.onlineActivationPage, null);
            // 
            // FooterPanel
            // 
            this.FooterPanel.BackColor = BackColorProvider.tdo();
            this.FooterPanel.Controls.Add(this.layoutPanel);
            this.FooterPanel.Controls.Add(this.bottomPanel);
            this.FooterPanel.Controls.Add(this.ButtonPanel);
            this.FooterPanel.Dock = DockStyle.Bottom;
            this.FooterPanel.Location = new Point(102, 512);
            this.FooterPanel.Name = StringTable.Resolve(77631);
            this.FooterPanel.Size = new Size(660, 38);
            this.FooterPanel.TabIndex = 12;
            // 
            // ButtonPanel
            // 
            this.ButtonPanel.BackColor = BackColorProvider.tdo();
            this.ButtonPanel.Dock = DockStyle.Top;
            this.ButtonPanel.Location = new Point(0, 0);
            this.ButtonPanel.Name = StringTable.Resolve(77613);
            this.ButtonPanel.Size = new Size(660, 1);
            this.ButtonPanel.TabIndex = 14;
            // 
            // layoutPanel
            // 
            this.layoutPanel.AutoSize = true;
            this.layoutPanel.ColumnCount = 5;
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 28F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 28F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 4F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
            this.layoutPanel.Controls.Add(this.backButton3, 1, 0);
            this.layoutPanel.Controls.Add(this.NextButton, 4, 0);
            this.layoutPanel.Controls.Add(this.backButton2, 3, 0);
            this.layoutPanel.Controls.Add(this.buyNowButton, 0, 0);
            this.layoutPanel.Dock = DockStyle.Fill;
            this.layoutPanel.Font = new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.layoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
            this.layoutPanel.Location = new Point(0, 0);
            this.layoutPanel.Margin = new Padding(2);
            this.layoutPanel.Name = StringTable.Resolve(70967);
            this.layoutPanel.RowCount = 1;
            this.layoutPanel.RowStyles.Add(new RowStyle());
            this.layoutPanel.Size = new Size(660, 38);
            this.layoutPanel.TabIndex = 0;
            // 
            // backButton3
            // 
            PopupButtonToggleSetter.Set(this.backButton3, true);
            PopupButtonActiveColorSetter.Set(this.backButton3, SystemColorProvider.GetAccentColor());
            this.backButton3.AutoSize = true;
            ble.wwb(this.backButton3, AutoValidate.Disable);
            this.backButton3.BackColor = SystemColorProvider.GetAccentColor();
            ImageLayoutSetter.Set(this.backButton3, ImageLayout.Stretch);
            ButtonBorderSetter.Set(this.backButton3, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(this.backButton3, 25);
            PopupButtonCaptionSetter.Set(this.backButton3, StringTable.Resolve(67030));
            PopupDisabledColorOrCursorSetter.Set(this.backButton3, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(this.backButton3, BackColorProvider.tdo());
            this.backButton3.Dock = DockStyle.Fill;
            FlatStyleSetter.Set(this.backButton3, FlatStyle.Flat);
            this.backButton3.Font = new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.backButton3.ForeColor = global::ColorFactory.tew();
            PopupButtonGradientColorSetter.Set(this.backButton3, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(this.backButton3, null);
            PopupButtonHoverImageSetter.Set(this.backButton3, null);
            PopupButtonPressedImageSetter.Set(this.backButton3, null);
            PopupButtonImageListSetter.Set(this.backButton3, null);
            PopupButtonImageIndexSetter.Set(this.backButton3, 0);
            PopupButtonImagePaddingSetter.Set(this.backButton3, 0);
            PopupButtonRoundedCornersSetter.Set(this.backButton3, true);
            PopupButtonGradientAngleSetter.Set(this.backButton3, 0D);
            PopupButtonDrawBorderSetter.Set(this.backButton3, false);
            PopupButtonHoverTransparencySetter.Set(this.backButton3, 1D);
            PopupButtonIconImageSetter.Set(this.backButton3, null);
            PopupButtonImageAlignSetter.Set(this.backButton3, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(this.backButton3, true);
            this.backButton3.Location = new Point(188, 4);
            this.backButton3.Margin = new Padding(4);
            this.backButton3.MaximumSize = new Size(0, 29);
            this.backButton3.MinimumSize = new Size(100, 0);
            this.backButton3.Name = StringTable.Resolve(77573);
            PopupButtonNormalColorSetter.Set(this.backButton3, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(this.backButton3, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(this.backButton3, global::ColorFactory.tew());
            PopupButtonShowFocusSetter.Set(this.backButton3, true);
            this.backButton3.Size = new Size(170, 29);
            PopupButtonSizeModeSetter.Set(this.backButton3, PictureBoxSizeMode.Normal);
            this.backButton3.TabIndex = 7;
            this.backButton3.Text = StringTable.Resolve(67030);
            ButtonForeColorSetter.Set(this.backButton3, global::ColorFactory.tew());
            PopupButtonTextFontSetter.Set(this.backButton3, new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(this.backButton3, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(this.backButton3, false);
            PopupButtonTextOffsetSetter.Set(this.backButton3, 0);
            this.backButton3.Click += new System.EventHandler(this.OnBackClick);
            // 
            // NextButton
            // 
            PopupButtonToggleSetter.Set(this.NextButton, true);
            PopupButtonActiveColorSetter.Set(this.NextButton, SystemColorProvider.GetAccentColor());
            this.NextButton.AutoSize = true;
            ble.wwb(this.NextButton, AutoValidate.Disable);
            this.NextButton.BackColor = SystemColorProvider.GetAccentColor();
            ImageLayoutSetter.Set(this.NextButton, ImageLayout.Stretch);
            ButtonBorderSetter.Set(this.NextButton, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(this.NextButton, 25);
            PopupButtonCaptionSetter.Set(this.NextButton, StringTable.Resolve(77048));
            PopupDisabledColorOrCursorSetter.Set(this.NextButton, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(this.NextButton, BackColorProvider.tdo());
            this.NextButton.Dock = DockStyle.Fill;
            FlatStyleSetter.Set(this.NextButton, FlatStyle.Flat);
            this.NextButton.Font = new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.NextButton.ForeColor = global::ColorFactory.tew();
            PopupButtonGradientColorSetter.Set(this.NextButton, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(this.NextButton, null);
            PopupButtonHoverImageSetter.Set(this.NextButton, null);
            PopupButtonPressedImageSetter.Set(this.NextButton, null);
            PopupButtonImageListSetter.Set(this.NextButton, null);
            PopupButtonImageIndexSetter.Set(this.NextButton, 0);
            PopupButtonImagePaddingSetter.Set(this.NextButton, 0);
            PopupButtonRoundedCornersSetter.Set(this.NextButton, true);
            PopupButtonGradientAngleSetter.Set(this.NextButton, 0D);
            PopupButtonDrawBorderSetter.Set(this.NextButton, false);
            PopupButtonHoverTransparencySetter.Set(this.NextButton, 1D);
            PopupButtonIconImageSetter.Set(this.NextButton, null);
            PopupButtonImageAlignSetter.Set(this.NextButton, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(this.NextButton, true);
            this.NextButton.Location = new Point(530, 4);
            this.NextButton.Margin = new Padding(4);
            this.NextButton.MaximumSize = new Size(0, 29);
            this.NextButton.MinimumSize = new Size(100, 0);
            this.NextButton.Name = StringTable.Resolve(76949);
            PopupButtonNormalColorSetter.Set(this.NextButton, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(this.NextButton, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(this.NextButton, global::ColorFactory.tew());
            PopupButtonShowFocusSetter.Set(this.NextButton, true);
            this.NextButton.Size = new Size(126, 29);
            PopupButtonSizeModeSetter.Set(this.NextButton, PictureBoxSizeMode.Normal);
            this.NextButton.TabIndex = 5;
            this.NextButton.Text = StringTable.Resolve(77048);
            ButtonForeColorSetter.Set(this.NextButton, global::ColorFactory.tew());
            PopupButtonTextFontSetter.Set(this.NextButton, new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(this.NextButton, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(this.NextButton, false);
            PopupButtonTextOffsetSetter.Set(this.NextButton, 0);
            this.NextButton.Click += new System.EventHandler(this.OnNextClick);
            // 
            // buyNowButton
            // 
            PopupButtonToggleSetter.Set(this.buyNowButton, true);
            PopupButtonActiveColorSetter.Set(this.buyNowButton, SystemColorProvider.GetAccentColor());
            this.buyNowButton.AutoSize = true;
            ble.wwb(this.buyNowButton, AutoValidate.Disable);
            this.buyNowButton.BackColor = SystemColorProvider.GetAccentColor();
            ImageLayoutSetter.Set(this.buyNowButton, ImageLayout.Stretch);
            ButtonBorderSetter.Set(this.buyNowButton, BackColorProvider.tdo());
            PopupButtonBorderRadiusSetter.Set(this.buyNowButton, 25);
            PopupButtonCaptionSetter.Set(this.buyNowButton, StringTable.Resolve(67018));
            PopupDisabledColorOrCursorSetter.Set(this.buyNowButton, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(this.buyNowButton, daz.aabr());
            this.buyNowButton.Dock = DockStyle.Fill;
            FlatStyleSetter.Set(this.buyNowButton, FlatStyle.Flat);
            this.buyNowButton.Font = new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point);
            this.buyNowButton.ForeColor = global::ColorFactory.tew();
            PopupButtonGradientColorSetter.Set(this.buyNowButton, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(this.buyNowButton, null);
            PopupButtonHoverImageSetter.Set(this.buyNowButton, null);
            PopupButtonPressedImageSetter.Set(this.buyNowButton, null);
            PopupButtonImageListSetter.Set(this.buyNowButton, null);
            PopupButtonImageIndexSetter.Set(this.buyNowButton, 0);
            PopupButtonImagePaddingSetter.Set(this.buyNowButton, 0);
            PopupButtonRoundedCornersSetter.Set(this.buyNowButton, true);
            PopupButtonGradientAngleSetter.Set(this.buyNowButton, 0D);
            PopupButtonDrawBorderSetter.Set(this.buyNowButton, false);
            PopupButtonHoverTransparencySetter.Set(this.buyNowButton, 1D);
            PopupButtonIconImageSetter.Set(this.buyNowButton, null);
            PopupButtonImageAlignSetter.Set(this.buyNowButton, ContentAlignment.MiddleLeft);
            PopupControlCausesValidationSetter.Set(this.buyNowButton, true);
            this.buyNowButton.Location = new Point(8, 4);
            this.buyNowButton.Margin = new Padding(8, 4, 4, 4);
            this.buyNowButton.MaximumSize = new Size(0, 29);
            this.buyNowButton.MinimumSize = new Size(100, 0);
            this.buyNowButton.Name = StringTable.Resolve(70809);
            PopupButtonNormalColorSetter.Set(this.buyNowButton, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(this.buyNowButton, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(this.buyNowButton, global::ColorFactory.tew());
            PopupButtonShowFocusSetter.Set(this.buyNowButton, true);
            this.buyNowButton.Size = new Size(170, 29);
            PopupButtonSizeModeSetter.Set(this.buyNowButton, PictureBoxSizeMode.Normal);
            this.buyNowButton.TabIndex = 6;
            this.buyNowButton.Text = StringTable.Resolve(67018);
            ButtonForeColorSetter.Set(this.buyNowButton, global::ColorFactory.tew());
            PopupButtonTextFontSetter.Set(this.buyNowButton, new Font(StringTable.Resolve(123595), 11F, FontStyle.Regular, GraphicsUnit.Point));
            PopupTextImageRelationSetter.Set(this.buyNowButton, TextImageRelation.ImageBeforeText);
            EnabledSetter.tfc(this.buyNowButton, false);
            PopupButtonTextOffsetSetter.Set(this.buyNowButton, 0);
            this.buyNowButton.Click += new System.EventHandler(this.OnActivateClick);
            // 
            // imageListSmall
            // 
            this.imageListSmall.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListSmall.ImageStream = (ImageListStreamer)resources.GetObject(StringTable.Resolve(70911));
            this.imageListSmall.TransparentColor = PopupTransparentColorProvider.Get();
            this.imageListSmall.Images.SetKeyName(0, StringTable.Resolve(72459));
            this.imageListSmall.Images.SetKeyName(1, StringTable.Resolve(66190));
            this.imageListSmall.Images.SetKeyName(2, StringTable.Resolve(71472));
            this.imageListSmall.Images.SetKeyName(3, StringTable.Resolve(72317));
            this.imageListSmall.Images.SetKeyName(4, StringTable.Resolve(66121));
            this.imageListSmall.Images.SetKeyName(5, StringTable.Resolve(66147));
            this.imageListSmall.Images.SetKeyName(6, StringTable.Resolve(72374));
            this.imageListSmall.Images.SetKeyName(7, StringTable.Resolve(72325));
            this.imageListSmall.Images.SetKeyName(8, StringTable.Resolve(73150));
            this.imageListSmall.Images.SetKeyName(9, StringTable.Resolve(72510));
            this.imageListSmall.Images.SetKeyName(10, StringTable.Resolve(73079));
            this.imageListSmall.Images.SetKeyName(11, StringTable.Resolve(73047));
            this.imageListSmall.Images.SetKeyName(12, StringTable.Resolve(72572));
            this.imageListSmall.Images.SetKeyName(13, StringTable.Resolve(72533));
            this.imageListSmall.Images.SetKeyName(14, StringTable.Resolve(72690));
            this.imageListSmall.Images.SetKeyName(15, StringTable.Resolve(72235));
            this.imageListSmall.Images.SetKeyName(16, StringTable.Resolve(66240));
            this.imageListSmall.Images.SetKeyName(17, StringTable.Resolve(72993));
            this.imageListSmall.Images.SetKeyName(18, StringTable.Resolve(72290));
            // 
            // openLicenseDialog
            // 
            dbb.aabv(this.openLicenseDialog, StringTable.Resolve(72265));
            // 
            // imageListLarge
            // 
            this.imageListLarge.ColorDepth = ColorDepth.Depth32Bit;
            this.imageListLarge.ImageStream = (ImageListStreamer)resources.GetObject(StringTable.Resolve(72601));
            this.imageListLarge.TransparentColor = PopupTransparentColorProvider.Get();
            this.imageListLarge.Images.SetKeyName(0, StringTable.Resolve(72459));
            this.imageListLarge.Images.SetKeyName(1, StringTable.Resolve(66121));
            this.imageListLarge.Images.SetKeyName(2, StringTable.Resolve(66190));
            this.imageListLarge.Images.SetKeyName(3, StringTable.Resolve(72209));
            this.imageListLarge.Images.SetKeyName(4, StringTable.Resolve(72317));
            this.imageListLarge.Images.SetKeyName(5, StringTable.Resolve(66147));
            this.imageListLarge.Images.SetKeyName(6, StringTable.Resolve(66282));
            this.imageListLarge.Images.SetKeyName(7, StringTable.Resolve(130335));
            this.imageListLarge.Images.SetKeyName(8, StringTable.Resolve(129430));
            this.imageListLarge.Images.SetKeyName(9, StringTable.Resolve(129056));
            this.imageListLarge.Images.SetKeyName(10, StringTable.Resolve(127023));
            this.imageListLarge.Images.SetKeyName(11, StringTable.Resolve(126998));
            this.imageListLarge.Images.SetKeyName(12, StringTable.Resolve(127061));
            this.imageListLarge.Images.SetKeyName(13, StringTable.Resolve(127158));
            this.imageListLarge.Images.SetKeyName(14, StringTable.Resolve(127202));
            this.imageListLarge.Images.SetKeyName(15, StringTable.Resolve(127782));
            this.imageListLarge.Images.SetKeyName(16, StringTable.Resolve(68072));
            this.imageListLarge.Images.SetKeyName(17, StringTable.Resolve(68042));
            // 
            // QlmWizardControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = FormColorProvider.tgg();
            this.Controls.Add(this.FooterPanel);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.LeftPanel);
            this.Controls.Add(this.HeaderPanel);
            this.Location = new Point(200, 200);
            this.Name = StringTable.Resolve(67631);
            this.Size = new Size(762, 550);
            dbc.aabx(this, "");
            this.Load += new System.EventHandler(this.RefreshStatus);
            ResizeBinder.wjn(this, new System.EventHandler(this.OnHelpClick));
            dbd.aabz(this, new MouseEventHandler(this.RaiseMouseDownEvent));
            dbe.aacb(this, new MouseEventHandler(this.OnPanelMouseEnter));
            dbf.aacd(this, new MouseEventHandler(this.OnPanelMouseLeave));
            this.HeaderPanel.ResumeLayout(false);
            this.HeaderPanel.PerformLayout();
            ((ISupportInitialize)this.closeButton).EndInit();
            ((ISupportInitialize)this.nextButton).EndInit();
            ((ISupportInitialize)this.backButton2).EndInit();
            ((ISupportInitialize)this.logoPictureBox).EndInit();
            this.LeftPanel.ResumeLayout(false);
            this.bottomPanel.ResumeLayout(false);
            this.bottomPanel.PerformLayout();
            this.footerPanel.ResumeLayout(false);
            this.FooterPanel.ResumeLayout(false);
            this.FooterPanel.PerformLayout();
            this.layoutPanel.ResumeLayout(false);
            this.layoutPanel.PerformLayout();
            ((ISupportInitialize)this.backButton3).EndInit();
            ((ISupportInitialize)this.NextButton).EndInit();
            ((ISupportInitialize)this.buyNowButton).EndInit();
            this.ResumeLayout(false);
        }
    }
}
