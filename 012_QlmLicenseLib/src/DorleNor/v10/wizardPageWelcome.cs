/*
 * Builds the opening page of a licensing wizard, which shows product text, the current application
 * version and whether a newer version exists, and offers purchase, offline activation and
 * floating-license choices. Initialize fills in the application version when none was given and
 * sets the button captions and visibility. PostInitialize then asks the license object for the
 * latest version, cuts the revision notes at a marker, sets the version and update labels, drops
 * two status rows when nothing would fill them, and moves the wizard's shared logo onto this page.
 * The update strings it fetches stay in fields for the dialog that the update link opens. NextPage
 * tests the wizard's flags in a fixed order, and the first one that matches picks the next page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public class wizardPageWelcome : QlmWizardPage
    {
        /// <summary>
        /// Revision notes are split at this marker, and only the text after it is kept for display.
        /// </summary>
        private const string msHtmlMarker = "*** HTML VERSION ***";
        /// <summary>
        /// These three strings are filled by GetLatestVersionInfo in PostInitialize and passed
        /// unchanged to the update dialog. An empty update URL makes the link do nothing.
        /// </summary>
        private string msOriginalRevisionNotes = string.Empty;
        private string msOriginalAppVersion = string.Empty;
        private string msOriginalUpdateUrl = string.Empty;
        /// <summary>
        /// Both versions are parsed in SetTextAndUrlColours and compared there to decide whether an
        /// update is on offer.
        /// </summary>
        private Version moLicenseVersion;
        private Version moCurrentVersion;

        private IContainer components;
        internal QlmProgressBar progressBar;
        internal Label labelSection1;
        internal Label labelSection2;
        internal PictureBox pictureLogo;
        internal Label labelProductName;
        internal Label labelDescription;
        internal QlmButton buttonPurchase;
        internal QlmButton buttonOfflineActivation;
        internal PictureBox pictureIcon;
        internal Label labelMessage;
        internal Label labelUpdateLink;
        internal Label labelVersionValue;
        internal Label labelAlert;
        private TableLayoutPanel tlpMain;
        internal CheckedTextPanel checkBoxFloatingLicense;

        #region public override Control CardContentControl

        /// <summary>
        /// Hands the table layout to the base page as the content of its card.
        /// </summary>
        protected override Control CardContentControl
        {
            get
            {
                return tlpMain;
            }
        }

        #endregion

        #region public override void OnCardBackColorApplied()

        /// <summary>
        /// The logo sits outside the table, so after the base class recolours the card the logo's
        /// background has to be matched to it again.
        /// </summary>
        protected override void OnCardBackColorApplied()
        {
            base.OnCardBackColorApplied();
            SyncPictureBackColor();
        }

        #endregion

        #region Constructors

        public wizardPageWelcome()
        {
            InitializeComponent();
        }

        #endregion

        #region protected override void Dispose(bool disposing)

        /// <summary>
        /// Disposing the container releases the designer components it tracks before the base
        /// control is torn down.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Initialization

        #region public override void Initialize(QlmWizardControl parent)

        /// <summary>
        /// Must run before PostInitialize, because the version comparison there needs
        /// ParentWizard.ApplicationVersion, and this method may be the one that fills it.
        /// </summary>
        public override void Initialize(QlmWizardControl parent)
        {
            base.Initialize(parent);

            //Take the application version from the application's assembly when none was supplied
            if (ParentWizard != null)
            {
                if (string.IsNullOrEmpty(ParentWizard.ApplicationVersion))
                {
                    try
                    {
                        System.Reflection.AssemblyName oAssemblyName;
                        // GetEntryAssembly returns null when the process was not started from a
                        // managed executable, so the calling assembly and then this library's own
                        // assembly are tried in turn.
                        System.Reflection.Assembly oCallersAssembly = System.Reflection.Assembly.GetEntryAssembly();

                        if (oCallersAssembly == null)
                        {
                            oCallersAssembly = System.Reflection.Assembly.GetCallingAssembly();

                            if (oCallersAssembly == null)
                            {
                                oCallersAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                            }
                        }

                        if (oCallersAssembly != null)
                        {
                            oAssemblyName = oCallersAssembly.GetName();
                            // Any failure here is swallowed and the version stays empty, which
                            // later makes SetTextAndUrlColours clear the status labels.
                            ParentWizard.ApplicationVersion = oAssemblyName.Version.ToString();
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            this.labelUpdateLink.Text = Properties.Resources.m_strUpdateAvailable;
            this.buttonPurchase.Text = Properties.Resources.m_strButtonPurchase;
            this.buttonOfflineActivation.Text = Properties.Resources.m_strButtonOfflineActivation;

            // The purchase button also serves the deactivation path, so it shows when either
            // feature is enabled.
            this.buttonPurchase.Visible = ParentWizard.DeactivationEnabled || ParentWizard.PurchaseEnabled;
            this.buttonOfflineActivation.Visible = ParentWizard.OfflineActivationEnabled;
        }

        #endregion

        #region public override void PostInitialize()

        /// <summary>
        /// Fetches the latest version info only when a license object exists and update checks are
        /// on. Otherwise the status labels are cleared.
        /// </summary>
        public override void PostInitialize()
        {
            string sNewVersionDownloadUrl;
            string sRevisionNotes;

            if (wizardParent != null)
            {
                if (wizardParent.license != null && wizardParent.CheckForUpdates)
                {
                    wizardParent.license.GetLatestVersionInfo(
                        string.Empty,
                        wizardParent.ProductID,
                        wizardParent.MajorVersion,
                        wizardParent.MinorVersion,
                        wizardParent.Platform,
                        wizardParent.Language,
                        out msOriginalAppVersion,
                        out msOriginalUpdateUrl,
                        out msOriginalRevisionNotes,
                        out sNewVersionDownloadUrl);

                    // A null notes string or an unparsable version string throws inside this
                    // block. The catch only clears the alert, so the current-version labels may
                    // keep whatever was set before the throw.
                    try
                    {
                        if (GetRevisionNotesFromHtml(msOriginalRevisionNotes, out sRevisionNotes))
                        {
                            msOriginalRevisionNotes = sRevisionNotes;
                        }

                        SetTextAndUrlColours(msOriginalAppVersion, msOriginalUpdateUrl);
                    }
                    catch (Exception)
                    {
                        this.ClearAlert();
                    }
                }
                else
                {
                    this.ResetStatus();
                }

                // Replaces each picture with the themed variant that the wizard returns for it.
                this.pictureIcon.Image = ParentWizard.GetThemedImage(this.pictureIcon.Image);
                this.pictureLogo.Image = ParentWizard.GetThemedImage(this.pictureLogo.Image);

                // Without purchase, deactivation or status information the two status rows are dropped.
                if (!ParentWizard.PurchaseEnabled
                    && !ParentWizard.DeactivationEnabled
                    && !ParentWizard.ShowLicenseStatus)
                {
                    // The row count is checked first so that the rows are removed only from a
                    // table of exactly seven rows.
                    if (this.tlpMain.RowCount == 7)
                    {
                        RemoveTableRow(this.tlpMain, 3);
                        RemoveTableRow(this.tlpMain, 3);
                    }
                }

                // The floating-license checkbox needs both the feature and its option to be
                // switched on.
                this.checkBoxFloatingLicense.Visible = ParentWizard.FloatingLicenseEnabled && ParentWizard.ShowFloatingLicenseOption;

                AttachLogo();
            }

            PositionControls();
        }

        #endregion

        #endregion

        #region Logo position and colour

        /// <summary>
        /// A control can have only one parent, so the wizard's shared logo is taken from whichever
        /// page holds it and added here. BringToFront keeps it above the table that fills the page.
        /// </summary>
        private void AttachLogo()
        {
            PictureBox oLogo = ParentWizard.logoPictureBox;

            if (oLogo == null)
            {
                return;
            }

            if (oLogo.Parent != this)
            {
                if (oLogo.Parent != null)
                {
                    oLogo.Parent.Controls.Remove(oLogo);
                }
                this.Controls.Add(oLogo);

                oLogo.BringToFront();
            }

            oLogo.Anchor = AnchorStyles.Right | AnchorStyles.Top;

            SyncPictureBackColor();
            PositionLogo();
        }

        /// <summary>
        /// Gives the logo the card's background colour, or the page's own colour when there is no
        /// card. It does nothing unless the logo is currently on this page.
        /// </summary>
        internal void SyncPictureBackColor()
        {
            QlmWizardControl oParent = ParentWizard;
            PictureBox oPicLogo = oParent == null ? null : oParent.logoPictureBox;

            if (oPicLogo == null) { return; }
            if (oPicLogo.Parent != this) { return; }

            Control oCard = CardPanel;
            oPicLogo.BackColor = oCard != null ? oCard.BackColor : this.BackColor;
        }

        /// <summary>
        /// Pins the logo 10 pixels inside the top-right padding. With a client width of 598, right
        /// padding 24, top padding 20 and a logo 45 wide, Left is 598 - 24 - 45 - 10 = 519 and Top
        /// is 30.
        /// </summary>
        private void PositionLogo()
        {
            QlmWizardControl oParent = ParentWizard;
            PictureBox oPicLogo = oParent == null ? null : oParent.logoPictureBox;

            if (oPicLogo == null) { return; }
            if (oPicLogo.Parent != this) { return; }

            Size oSize = ClientSize;
            oPicLogo.Left = oSize.Width - this.Padding.Right - oPicLogo.Width - 10;
            oPicLogo.Top = this.Padding.Top + 10;
        }

        #endregion

        #region Revision notes

        /// <summary>
        /// Returns true on both paths. Without the marker the whole string is kept. With it, only
        /// the text after the marker is kept, so for "a*** HTML VERSION ***b" the result is "b".
        /// </summary>
        private bool GetRevisionNotesFromHtml(string sRevisionNotesHtml, out string sRevisionNotes)
        {
            int liTextStart = -1;

            sRevisionNotes = string.Empty;

            liTextStart = sRevisionNotesHtml.IndexOf(msHtmlMarker);
            if (liTextStart == -1)
            {
                sRevisionNotes = sRevisionNotesHtml;
                return true;
            }

            sRevisionNotes = sRevisionNotesHtml.Substring(liTextStart + msHtmlMarker.Length);
            return true;
        }

        /// <summary>
        /// The mirror of the method above: this keeps the text before the marker, or the whole
        /// string when the marker is absent.
        /// </summary>
        private bool GetRevisionNotesBeforeHtml(string sRevisionNotesHtml, out string sRevisionNotes)
        {
            int liTextEnd = -1;

            sRevisionNotes = string.Empty;

            liTextEnd = sRevisionNotesHtml.IndexOf(msHtmlMarker);
            if (liTextEnd == -1)
            {
                sRevisionNotes = sRevisionNotesHtml;
                return true;
            }

            sRevisionNotes = sRevisionNotesHtml.Substring(0, liTextEnd);
            return true;
        }

        #endregion

        #region Show and hide controls

        /// <summary>
        /// Empties the message, version and alert texts and hides the update link, but leaves the
        /// labels' visibility as it was.
        /// </summary>
        internal void ResetStatus()
        {
            this.labelMessage.Text = "";
            this.labelVersionValue.Text = "";
            this.ClearAlert();
        }

        /// <summary>
        /// Shows or hides the message, the version and, through SetAlertVisible, the alert and the
        /// update link together.
        /// </summary>
        internal void SetMessageVisible(bool bVisible)
        {
            this.labelMessage.Visible = bVisible;
            this.labelVersionValue.Visible = bVisible;
            this.SetAlertVisible(bVisible);
        }

        internal void ClearAlert()
        {
            this.labelAlert.Text = "";
            this.labelUpdateLink.Visible = false;
        }

        internal void SetAlertVisible(bool bVisible)
        {
            this.labelAlert.Visible = bVisible;
            this.labelUpdateLink.Visible = bVisible;
        }

        #endregion

        private void SetTextAndUrlColours(string msUpdateText, string msUpdateUrl)
        {
            if (!string.IsNullOrEmpty(ParentWizard.ApplicationVersion))
            {
                try
                {
                    moCurrentVersion = new Version(ParentWizard.ApplicationVersion);

                    this.labelMessage.Text = Properties.Resources.m_strCurrentVersion;
                    this.labelVersionValue.Text = ParentWizard.ApplicationVersion;

                    if (!string.IsNullOrEmpty(msUpdateText))
                    {
                        moLicenseVersion = new Version(msUpdateText);

                        this.SetAlertVisible(true);
                        this.labelAlert.Text = msUpdateText;

                        // When the link is forced on, an empty URL shows the no-update text but
                        // the link stays visible from SetAlertVisible. With a URL, the text set in
                        // Initialize or by an earlier call is kept.
                        if (ParentWizard.AlwaysShowUpdateLink)
                        {
                            if (string.IsNullOrEmpty(msUpdateUrl))
                            {
                                this.labelUpdateLink.Text = Properties.Resources.m_strNoUpdateAvailable;
                                this.labelUpdateLink.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);
                            }
                            else
                            {
                                this.labelUpdateLink.Visible = true;
                                this.labelUpdateLink.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Underline);
                            }
                        }
                        else if (moLicenseVersion > moCurrentVersion && !string.IsNullOrEmpty(msUpdateUrl))
                        {
                            this.labelUpdateLink.Text = Properties.Resources.m_strUpdateAvailable;
                            this.labelUpdateLink.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Underline);
                        }
                        else
                        {
                            this.labelUpdateLink.Text = Properties.Resources.m_strNoUpdateAvailable;
                            this.labelUpdateLink.Font = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);
                        }
                    }
                    else
                    {
                        this.ClearAlert();
                    }
                }
                catch
                {
                    this.ResetStatus();
                }
            }
            else
            {
                this.ResetStatus();
            }
        }

        /// <summary>
        /// If ReturnToFirstPage is set, it overrides every other check. The floating-license check
        /// is tested next: it passes when the checkbox is shown and ticked, or when the checkbox is
        /// hidden, because &amp;&amp; binds tighter than ||. If no flag matches, the wizard stays
        /// on this page and only re-lays it out.
        /// </summary>
        public override void NextPage()
        {
            if (wizardParent.ReturnToFirstPage)
            {
                wizardParent.ShowPage(ParentWizard.firstPageIndex).PositionControls();
                return;
            }

            if (wizardParent.FloatingLicenseEnabled)
            {
                if (wizardParent.floatingLicenseCheckBoxVisible && this.checkBoxFloatingLicense.Checked
                    || !wizardParent.floatingLicenseCheckBoxVisible)
                {
                    wizardParent.ShowPage(ParentWizard.eighthPageIndex).PositionControls();
                    return;
                }
            }

            if (wizardParent.ActivationMethodEnabled
                && wizardParent.DeactivationEnabled
                && wizardParent.PurchaseEnabled
                && !ParentWizard.ActivationMethodChosen)
            {
                wizardParent.ShowPage(ParentWizard.pageIndexActivationMethod).PositionControls();
                return;
            }

            if (wizardParent.UserRegistrationEnabled)
            {
                wizardParent.ShowPage(ParentWizard.pageIndexRegisterUser).PositionControls();
                return;
            }

            if (wizardParent.AlternatePageEnabled)
            {
                wizardParent.ShowPage(ParentWizard.fourthPageIndex).PositionControls();
                return;
            }

            if (wizardParent.DeactivationEnabled)
            {
                wizardParent.ShowPage(ParentWizard.pageIndexDeactivation).PositionControls();
                return;
            }

            if (wizardParent.PurchaseEnabled)
            {
                wizardParent.ShowPage(ParentWizard.fifthPageIndex).PositionControls();
                return;
            }

            if (wizardParent.FloatingLicenseEnabled)
            {
                wizardParent.ShowPage(ParentWizard.eighthPageIndex).PositionControls();
                return;
            }

            this.PositionControls();
        }

        /// <summary>
        /// Shows Finish when this is the last page, or when the wizard may close and floating
        /// licenses are off. In every other case it shows Cancel.
        /// </summary>
        public override void SetFinishButton()
        {
            if (this.wizardParent.IsLastPage(this)
                || (this.wizardParent.canClose && !this.wizardParent.FloatingLicenseEnabled))
            {
                this.wizardParent.SetFinishButtonText(this, Properties.Resources.m_strButtonFinish, true);
                SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Finish);
            }
            else
            {
                this.wizardParent.SetFinishButtonText(this, Properties.Resources.m_strButtonCancel, true);
                SetFinishButtonAction(QlmWizardPage.EFinishButtonAction.Cancel);
            }
            return;
        }

        /// <summary>
        /// Both buttons switch off the countdown before leaving, so it does not keep running while
        /// the user is on another page.
        /// </summary>
        private void buttonPurchase_Click(object sender, EventArgs e)
        {
            if (ParentWizard.CountdownEnabled)
            {
                ParentWizard.CountdownEnabled = false;
            }
            this.Purchase();
        }

        private void buttonOfflineActivation_Click(object sender, EventArgs e)
        {
            if (ParentWizard.CountdownEnabled)
            {
                ParentWizard.CountdownEnabled = false;
            }
            wizardParent.ShowPage(ParentWizard.pageIndexOfflineActivation).PositionControls();
        }

        /// <summary>
        /// Opens the update dialog with the version, URL and notes stored by PostInitialize. A form
        /// shown with ShowDialog is not disposed on close, so it is disposed here explicitly.
        /// </summary>
        private void CheckForUpdatesLinkLabelClick(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(msOriginalUpdateUrl))
            {
                return;
            }

            QlmCheckForUpdatesFrm oFrmAppdetails = new QlmCheckForUpdatesFrm(this.wizardParent.license, this.msOriginalAppVersion, this.msOriginalUpdateUrl, this.msOriginalRevisionNotes, this.wizardParent.fntRevisionNotes, this.wizardParent.IconName, this.wizardParent.IconPath);
            oFrmAppdetails.BackColor = this.wizardParent.PanelBackColor;
            oFrmAppdetails.ForeColor = this.wizardParent.PanelForeColor;

            oFrmAppdetails.ApplyControlColors(ParentWizard.TxtMsgLabelBackColor, ParentWizard.TxtMsgLabelForeColor, ParentWizard.TxtMsgBackColor, ParentWizard.TxtMsgForeColor, ParentWizard.TxtMsgButtonBackColor, ParentWizard.TxtMsgButtonForeColor, ParentWizard.TxtMsgBorderForeColor, ParentWizard.ButtonApplyAppSup, ParentWizard.ButtonApplyAppInfo, ParentWizard.ButtonApplyAppFeedBack, ParentWizard.ButtonApplyBorder, ParentWizard.ButtonApplyRoundCorner, ParentWizard.ButtonApplyOverlay, ParentWizard.ButtonApplyWoodTrim, ParentWizard.ButtonApplyGradientFill, ParentWizard.ButtonApplyEnableGlass, ParentWizard.ButtonApplyGlassTint, ParentWizard.ButtonApplyDropShadow, new Color?(ParentWizard.ButtonApplyShadowColor), new int?(ParentWizard.ButtonApplyThreeDOpacity), new int?(ParentWizard.ButtonApplyFormOpacity));

            oFrmAppdetails.ShowInTaskbar = false;
            oFrmAppdetails.ShowDialog(this);
            oFrmAppdetails.Dispose();
        }

        /// <summary>
        /// The card layout is recomputed on every resize and then redrawn.
        /// </summary>
        private void wizardPageWelcome_Resize(object sender, EventArgs e)
        {
            this.AdjustCardLayout();
            this.RefreshCard();
        }

        /// <summary>
        /// The logo is not inside the table, so it is placed again after the base class lays out
        /// the page.
        /// </summary>
        public override void PositionControls()
        {
            base.PositionControls();
            PositionLogo();
        }

        private void pictureLogo_Click(object sender, EventArgs e)
        {
            ParentWizard.OpenProductWebsite();
        }

        #region Component Designer generated code

        /// <summary>
        /// Lays the controls out in a three-column table: a fixed 48-pixel column for the icon and
        /// logo, then two half-width columns. The eight rows have fixed 52-pixel first and last
        /// rows and auto-sized rows between them. Begin/EndInit and Suspend/ResumeLayout stop
        /// layout passes from running while the properties are being set.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonOfflineActivation = new QlmButton();
            this.buttonPurchase = new QlmButton();
            this.labelUpdateLink = new Label();
            this.labelMessage = new Label();
            this.labelSection1 = new Label();
            this.labelSection2 = new Label();
            this.labelDescription = new Label();
            this.progressBar = new QlmProgressBar();
            this.labelProductName = new Label();
            this.pictureLogo = new PictureBox();
            this.pictureIcon = new PictureBox();
            this.labelVersionValue = new Label();
            this.labelAlert = new Label();
            this.tlpMain = new TableLayoutPanel();
            this.checkBoxFloatingLicense = new CheckedTextPanel();
            ((ISupportInitialize)(this.buttonOfflineActivation)).BeginInit();
            ((ISupportInitialize)(this.buttonPurchase)).BeginInit();
            ((ISupportInitialize)(this.pictureLogo)).BeginInit();
            ((ISupportInitialize)(this.pictureIcon)).BeginInit();
            this.tlpMain.SuspendLayout();
            this.SuspendLayout();
            //
            // buttonOfflineActivation
            //
            this.buttonOfflineActivation.AnimateOnHover = false;
            this.buttonOfflineActivation.ActiveBackColor = Color.Transparent;
            this.buttonOfflineActivation.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonOfflineActivation.AutoSize = false;
            this.buttonOfflineActivation.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.buttonOfflineActivation.AutoValidate = AutoValidate.Disable;
            this.buttonOfflineActivation.BackColor = Color.Transparent;
            this.buttonOfflineActivation.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonOfflineActivation.BorderColor = Color.Black;
            this.buttonOfflineActivation.BorderRadius = 35;
            this.buttonOfflineActivation.ButtonText = "";
            this.buttonOfflineActivation.Cursor = Cursors.Hand;
            this.buttonOfflineActivation.DisabledBorderColor = Color.Black;
            this.buttonOfflineActivation.FlatStyle = FlatStyle.Flat;
            this.buttonOfflineActivation.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.buttonOfflineActivation.ForeColor = SystemColors.ControlText;
            this.buttonOfflineActivation.GradientColor = Color.WhiteSmoke;
            this.buttonOfflineActivation.HoverImage = Properties.Resources.OfflineActivation;
            this.buttonOfflineActivation.IconImage = null;
            this.buttonOfflineActivation.IconHoverImage = null;
            this.buttonOfflineActivation.IconPressedImage = null;
            this.buttonOfflineActivation.IconOffsetX = 0;
            this.buttonOfflineActivation.IconOffsetY = 0;
            this.buttonOfflineActivation.IconShadow = false;
            this.buttonOfflineActivation.IconRotation = 0D;
            this.buttonOfflineActivation.IconScaling = true;
            this.buttonOfflineActivation.IconSizePercent = 50D;
            this.buttonOfflineActivation.Image = Properties.Resources.OfflineActivation;
            this.buttonOfflineActivation.ImageList = null;
            this.buttonOfflineActivation.ImageVisible = true;
            this.buttonOfflineActivation.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonOfflineActivation.IsRoundedCorners = true;
            this.buttonOfflineActivation.Location = new Point(309, 284);
            this.buttonOfflineActivation.Margin = new Padding(4, 16, 4, 16);
            this.buttonOfflineActivation.Name = "buttonOfflineActivation";
            this.buttonOfflineActivation.NormalBorderColor = Color.Transparent;
            this.buttonOfflineActivation.OverBackColor = Color.SteelBlue;
            this.buttonOfflineActivation.OverForeColor = Color.White;
            this.buttonOfflineActivation.Padding = new Padding(5);
            this.buttonOfflineActivation.PressedEffect = false;
            this.buttonOfflineActivation.Size = new Size(245, 63);
            this.buttonOfflineActivation.SizeMode = PictureBoxSizeMode.Normal;
            this.buttonOfflineActivation.TabIndex = 6;
            this.buttonOfflineActivation.Text = "";
            this.buttonOfflineActivation.TextColor = SystemColors.ControlText;
            this.buttonOfflineActivation.TextFont = new Font(FontFamily.GenericSansSerif, 12F);
            this.buttonOfflineActivation.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonOfflineActivation.UseVisualStyleBackColor = false;
            this.buttonOfflineActivation.Variant = 0;
            this.buttonOfflineActivation.Click += new EventHandler(this.buttonOfflineActivation_Click);
            //
            // buttonPurchase
            //
            this.buttonPurchase.AnimateOnHover = false;
            this.buttonPurchase.ActiveBackColor = Color.Transparent;
            this.buttonPurchase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.buttonPurchase.AutoSize = false;
            this.buttonPurchase.AutoSizeMode = AutoSizeMode.GrowOnly;
            this.buttonPurchase.AutoValidate = AutoValidate.Disable;
            this.buttonPurchase.BackColor = Color.Transparent;
            this.buttonPurchase.BackgroundImageLayout = ImageLayout.Stretch;
            this.buttonPurchase.BorderColor = Color.Black;
            this.buttonPurchase.BorderRadius = 35;
            this.buttonPurchase.ButtonText = "";
            this.buttonPurchase.Cursor = Cursors.Hand;
            this.buttonPurchase.DisabledBorderColor = Color.Black;
            this.buttonPurchase.FlatStyle = FlatStyle.Flat;
            this.buttonPurchase.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.buttonPurchase.ForeColor = SystemColors.ControlText;
            this.buttonPurchase.GradientColor = Color.WhiteSmoke;
            this.buttonPurchase.HoverImage = Properties.Resources.Purchase;
            this.buttonPurchase.IconImage = null;
            this.buttonPurchase.IconHoverImage = null;
            this.buttonPurchase.IconPressedImage = null;
            this.buttonPurchase.IconOffsetX = 0;
            this.buttonPurchase.IconOffsetY = 0;
            this.buttonPurchase.IconShadow = false;
            this.buttonPurchase.IconRotation = 0D;
            this.buttonPurchase.IconScaling = true;
            this.buttonPurchase.IconSizePercent = 50D;
            this.buttonPurchase.Image = Properties.Resources.Purchase;
            this.buttonPurchase.ImageList = null;
            this.buttonPurchase.ImageVisible = true;
            this.buttonPurchase.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonPurchase.IsRoundedCorners = true;
            this.buttonPurchase.Location = new Point(57, 284);
            this.buttonPurchase.Margin = new Padding(4, 16, 4, 16);
            this.buttonPurchase.Name = "buttonPurchase";
            this.buttonPurchase.NormalBorderColor = Color.Transparent;
            this.buttonPurchase.OverBackColor = Color.SteelBlue;
            this.buttonPurchase.OverForeColor = Color.White;
            this.buttonPurchase.Padding = new Padding(5);
            this.buttonPurchase.PressedEffect = false;
            this.buttonPurchase.Size = new Size(244, 63);
            this.buttonPurchase.SizeMode = PictureBoxSizeMode.Normal;
            this.buttonPurchase.TabIndex = 5;
            this.buttonPurchase.Text = "";
            this.buttonPurchase.TextColor = SystemColors.ControlText;
            this.buttonPurchase.TextFont = new Font(FontFamily.GenericSansSerif, 12F);
            this.buttonPurchase.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.buttonPurchase.UseVisualStyleBackColor = false;
            this.buttonPurchase.Variant = 0;
            this.buttonPurchase.Click += new EventHandler(this.buttonPurchase_Click);
            //
            // labelUpdateLink
            //
            this.labelUpdateLink.AutoSize = true;
            this.labelUpdateLink.Font = new Font(FontFamily.GenericSansSerif, 12F, FontStyle.Underline);
            this.labelUpdateLink.ForeColor = Color.DimGray;
            this.labelUpdateLink.Location = new Point(56, 241);
            this.labelUpdateLink.Margin = new Padding(3, 8, 3, 8);
            this.labelUpdateLink.Name = "labelUpdateLink";
            this.labelUpdateLink.Size = new Size(190, 19);
            this.labelUpdateLink.TabIndex = 11;
            this.labelUpdateLink.Text = "";
            this.labelUpdateLink.Click += new EventHandler(this.CheckForUpdatesLinkLabelClick);
            //
            // labelMessage
            //
            this.labelMessage.AutoSize = true;
            this.labelMessage.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.labelMessage.ForeColor = Color.DimGray;
            this.labelMessage.Location = new Point(56, 206);
            this.labelMessage.Margin = new Padding(3, 16, 3, 8);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new Size(165, 19);
            this.labelMessage.TabIndex = 7;
            this.labelMessage.Text = "";
            //
            // labelSection1
            //
            this.labelSection1.AutoSize = true;
            this.labelSection1.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.labelSection1.ForeColor = Color.DimGray;
            this.labelSection1.Location = new Point(56, 159);
            this.labelSection1.Margin = new Padding(3, 16, 3, 8);
            this.labelSection1.Name = "labelSection1";
            this.labelSection1.Size = new Size(208, 19);
            this.labelSection1.TabIndex = 3;
            this.labelSection1.Text = "";
            this.labelSection1.Visible = false;
            //
            // labelSection2
            //
            this.labelSection2.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.labelSection2, 2);
            this.labelSection2.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.labelSection2.ForeColor = Color.DimGray;
            this.labelSection2.Location = new Point(56, 103);
            this.labelSection2.Margin = new Padding(3, 16, 3, 0);
            this.labelSection2.MaximumSize = new Size(0, 69);
            this.labelSection2.Name = "labelSection2";
            this.labelSection2.Size = new Size(141, 19);
            this.labelSection2.TabIndex = 2;
            this.labelSection2.Text = "";
            //
            // labelDescription
            //
            this.labelDescription.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.labelDescription, 3);
            this.labelDescription.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.labelDescription.ForeColor = Color.DimGray;
            this.labelDescription.Location = new Point(8, 60);
            this.labelDescription.Margin = new Padding(3, 8, 3, 8);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(491, 19);
            this.labelDescription.TabIndex = 1;
            this.labelDescription.Text = "";
            //
            // progressBar
            //
            this.progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.progressBar.BackColor = SystemColors.Control;
            this.progressBar.Location = new Point(309, 159);
            this.progressBar.Margin = new Padding(4, 16, 4, 8);
            this.progressBar.Maximum = 100;
            this.progressBar.Name = "progressBar";
            this.progressBar.ProgressColor = Color.SteelBlue;
            this.progressBar.Size = new Size(245, 15);
            this.progressBar.TabIndex = 4;
            this.progressBar.Value = 44;
            this.progressBar.Visible = false;
            //
            // labelProductName
            //
            this.labelProductName.AutoSize = true;
            this.tlpMain.SetColumnSpan(this.labelProductName, 2);
            this.labelProductName.Font = new Font(FontFamily.GenericSansSerif, 20F);
            this.labelProductName.ForeColor = Color.Black;
            this.labelProductName.Location = new Point(61, 8);
            this.labelProductName.Margin = new Padding(8);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Size = new Size(171, 33);
            this.labelProductName.TabIndex = 0;
            this.labelProductName.Text = "";
            //
            // pictureLogo
            //
            this.pictureLogo.BackColor = Color.WhiteSmoke;
            this.pictureLogo.Image = Properties.Resources.ProductLogo;
            this.pictureLogo.ImeMode = ImeMode.NoControl;
            this.pictureLogo.Location = new Point(5, 95);
            this.pictureLogo.Margin = new Padding(0, 8, 0, 3);
            this.pictureLogo.MinimumSize = new Size(45, 45);
            this.pictureLogo.Name = "pictureLogo";
            this.pictureLogo.Size = new Size(45, 45);
            this.pictureLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureLogo.TabIndex = 19;
            this.pictureLogo.TabStop = false;
            this.pictureLogo.Click += new EventHandler(this.pictureLogo_Click);
            //
            // pictureIcon
            //
            this.pictureIcon.Enabled = false;
            this.pictureIcon.Image = Properties.Resources.InfoIcon;
            this.pictureIcon.Location = new Point(13, 12);
            this.pictureIcon.Margin = new Padding(8, 12, 8, 8);
            this.pictureIcon.MinimumSize = new Size(32, 32);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new Size(32, 32);
            this.pictureIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureIcon.TabIndex = 54;
            this.pictureIcon.TabStop = false;
            //
            // labelVersionValue
            //
            this.labelVersionValue.AutoSize = true;
            this.labelVersionValue.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.labelVersionValue.ForeColor = Color.DimGray;
            this.labelVersionValue.Location = new Point(308, 206);
            this.labelVersionValue.Margin = new Padding(3, 16, 3, 8);
            this.labelVersionValue.Name = "labelVersionValue";
            this.labelVersionValue.Size = new Size(53, 19);
            this.labelVersionValue.TabIndex = 8;
            this.labelVersionValue.Text = "";
            //
            // labelAlert
            //
            this.labelAlert.AutoSize = true;
            this.labelAlert.Font = new Font(FontFamily.GenericSansSerif, 12F);
            this.labelAlert.ForeColor = Color.DimGray;
            this.labelAlert.Location = new Point(308, 241);
            this.labelAlert.Margin = new Padding(3, 8, 3, 8);
            this.labelAlert.Name = "labelAlert";
            this.labelAlert.Size = new Size(53, 19);
            this.labelAlert.TabIndex = 10;
            this.labelAlert.Text = "";
            //
            // tlpMain
            //
            this.tlpMain.ColumnCount = 3;
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpMain.Controls.Add(this.checkBoxFloatingLicense, 1, 7);
            this.tlpMain.Controls.Add(this.pictureIcon, 0, 0);
            this.tlpMain.Controls.Add(this.labelAlert, 2, 5);
            this.tlpMain.Controls.Add(this.labelProductName, 1, 0);
            this.tlpMain.Controls.Add(this.pictureLogo, 0, 2);
            this.tlpMain.Controls.Add(this.labelMessage, 1, 4);
            this.tlpMain.Controls.Add(this.labelSection2, 1, 2);
            this.tlpMain.Controls.Add(this.labelSection1, 1, 3);
            this.tlpMain.Controls.Add(this.labelDescription, 0, 1);
            this.tlpMain.Controls.Add(this.progressBar, 2, 3);
            this.tlpMain.Controls.Add(this.labelUpdateLink, 1, 5);
            this.tlpMain.Controls.Add(this.buttonPurchase, 1, 6);
            this.tlpMain.Controls.Add(this.buttonOfflineActivation, 2, 6);
            this.tlpMain.Controls.Add(this.labelVersionValue, 2, 4);
            this.tlpMain.BackColor = Color.White;
            this.tlpMain.Dock = DockStyle.Fill;
            this.tlpMain.Location = new Point(0, 0);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.Padding = new Padding(20, 10, 40, 10);
            this.tlpMain.RowCount = 8;
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle());
            this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.tlpMain.Size = new Size(598, 452);
            this.tlpMain.TabIndex = 55;
            //
            // checkBoxFloatingLicense
            //
            this.checkBoxFloatingLicense.AutoSize = true;
            this.checkBoxFloatingLicense.BackColor = this.BackColor;
            this.checkBoxFloatingLicense.BackgroundImageLayout = ImageLayout.None;
            this.checkBoxFloatingLicense.Cursor = Cursors.Hand;
            this.checkBoxFloatingLicense.Dock = DockStyle.Fill;
            this.checkBoxFloatingLicense.ForeColor = Color.White;
            this.checkBoxFloatingLicense.Location = new Point(63, 366);
            this.checkBoxFloatingLicense.Margin = new Padding(10, 3, 3, 3);
            this.checkBoxFloatingLicense.Name = "checkBoxFloatingLicense";
            this.checkBoxFloatingLicense.Visible = false;
            this.checkBoxFloatingLicense.BorderColor = Color.Black;
            this.checkBoxFloatingLicense.CheckedColor = Color.SteelBlue;
            this.checkBoxFloatingLicense.Padding = new Padding(8);
            this.checkBoxFloatingLicense.Size = new Size(239, 50);
            this.checkBoxFloatingLicense.TabIndex = 55;
            //
            // wizardPageWelcome
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.FromArgb(240, 240, 243);
            this.Padding = new Padding(24, 20, 24, 56);
            this.Controls.Add(this.tlpMain);
            this.Name = "wizardPageWelcome";
            this.Size = new Size(598, 452);
            this.Resize += new EventHandler(this.wizardPageWelcome_Resize);
            ((ISupportInitialize)(this.buttonOfflineActivation)).EndInit();
            ((ISupportInitialize)(this.buttonPurchase)).EndInit();
            ((ISupportInitialize)(this.pictureLogo)).EndInit();
            ((ISupportInitialize)(this.pictureIcon)).EndInit();
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
