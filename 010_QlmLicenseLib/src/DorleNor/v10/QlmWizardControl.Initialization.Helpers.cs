// Written for part 010: the wizard's members that 010 QlmWizardControl.Initialization.cs calls and that stand nowhere in the code
// base: its designer part (InitializeComponent; 010 has none, 012's QlmWizardControl.Designer.cs lays out 012's own
// fields: here the same header/left/main/footer layout in plainest form over 010's fields), the page creation
// (the step indexes and page list of QlmWizardControl.Navigation.cs, then each page's Initialize), the setup and caption,
// the status update (the licence-status refreshes of QlmWizardControl.Licensing.cs, which nothing called), the
// log line; and the static helpers first called there (the start-up reset, reading a licence file and checking it).
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        internal void InitializeComponent()
        {
            this.components = new Container();
            this.headerPanel = new Panel();
            this.statusLabel = new Label();
            this.headerLabel = new Label();
            this.buttonHelp = new QlmButton();
            this.leftPanel = new Panel();
            this.logoPictureBox = new PictureBox();
            this.panelMain = new Panel();
            this.footerPanel = new Panel();
            this.buttonPanel = new Panel();
            this.panelFooter = new Panel();
            this.linkEULA = new LinkLabel();
            this.layoutPanel = new TableLayoutPanel();
            this.SecondaryButton = new QlmButton();
            this.PrimaryButton = new QlmButton();
            this.backButton = new QlmButton();
            this.buttonNext = new QlmButton();
            this.buttonCancel = new QlmButton();
            this.welcomePage = new wizardPageWelcome();
            this.bundlePage = new wizardPageBundle();
            this.eulaPage = new wizardPageEula();
            this.floatingLicensePage = new wizardPageFloatingLicense();
            this.activationMethodPage = new wizardPageActivationMethod();
            this.privacyPolicyPage = new wizardPagePrivacyPolicy();
            this.registerUserPage = new wizardPageRegisterUser();
            this.onlineActivationPage = new wizardPageOnlineActivation();
            this.offlineActivationPage = new wizardPageOfflineActivation();
            this.deactivationPage = new wizardPageDeactivation();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.openFileDialog = new OpenFileDialog();
            this.toolTip = new ToolTip(this.components);
            this.ActivationImages = new ImageList(this.components);
            this.ResultImages = new ImageList(this.components);
            this.SuspendLayout();

            // The header: the title, the version and the minimize button.
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Height = 40;
            this.headerPanel.BackColor = borderColorButton;
            this.statusLabel.AutoSize = true;
            this.statusLabel.Font = new Font(FontFamily.GenericSansSerif, 12f);
            this.statusLabel.ForeColor = Color.White;
            this.statusLabel.Location = new Point(8, 10);
            this.statusLabel.Text = "LICENSE WIZARD";
            this.statusLabel.Click += OnStatusLabelClick;
            this.headerLabel.AutoSize = true;
            this.headerLabel.ForeColor = Color.White;
            this.headerLabel.Dock = DockStyle.Right;
            this.buttonHelp.Dock = DockStyle.Right;
            this.buttonHelp.Width = 32;
            this.buttonHelp.Text = "_";
            this.buttonHelp.Click += HandleMinimizeRequest;
            this.headerPanel.Controls.Add(this.statusLabel);
            this.headerPanel.Controls.Add(this.headerLabel);
            this.headerPanel.Controls.Add(this.buttonHelp);

            // The left panel with the logo.
            this.leftPanel.Dock = DockStyle.Left;
            this.leftPanel.Width = 112;
            this.logoPictureBox.Location = new Point(8, 16);
            this.logoPictureBox.Size = new Size(96, 96);
            this.logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.logoPictureBox.Image = welcomeIcon;
            this.leftPanel.Controls.Add(this.logoPictureBox);

            // The footer: a line (buttonPanel), the EULA link at the left and the buttons.
            this.footerPanel.Dock = DockStyle.Bottom;
            this.footerPanel.Height = 56;
            this.buttonPanel.Dock = DockStyle.Top;
            this.buttonPanel.Height = 1;
            this.panelFooter.Dock = DockStyle.Left;
            this.panelFooter.Width = 200;
            this.linkEULA.AutoSize = true;
            this.linkEULA.Location = new Point(8, 20);
            this.linkEULA.Text = eulaCaption;
            this.linkEULA.LinkClicked += OnLinkLabelClicked;
            this.panelFooter.Controls.Add(this.linkEULA);
            this.SecondaryButton.Text = buyNowCaption;
            // The Buy Now button runs the first commit's buy-now handler, as 012's designer binds its buyNowButton.
            this.SecondaryButton.Click += OnActivateClick;
            this.PrimaryButton.Text = tryButtonCaption;
            this.PrimaryButton.Click += OnQlmTry;
            this.backButton.Text = "< Back";
            // The first commit's OnNextButtonClick goes back (to the welcome page while unregistered, else one page): the
            // back button's handler under a shuffled name, as in 012's designer; Next moves the page on, as its own Next does.
            this.backButton.Click += OnNextButtonClick;
            this.buttonNext.Text = "Next >";
            this.buttonNext.Click += (sender, e) => NavigateUserInterface(CurrentPage);
            this.buttonCancel.Text = Properties.Resources.Cancel;
            this.buttonCancel.Click += HandleFormClosed;
            this.layoutPanel.Dock = DockStyle.Fill;
            this.layoutPanel.ColumnCount = 5;
            this.layoutPanel.RowCount = 1;
            QlmButton[] footerButtons = { SecondaryButton, PrimaryButton, backButton, buttonNext, buttonCancel };
            for (int i = 0; i < footerButtons.Length; i++)
            {
                this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
                footerButtons[i].Dock = DockStyle.Fill;
                footerButtons[i].Margin = new Padding(4, 10, 4, 10);
                this.layoutPanel.Controls.Add(footerButtons[i], i, 0);
            }
            this.footerPanel.Controls.Add(this.layoutPanel);
            this.footerPanel.Controls.Add(this.panelFooter);
            this.footerPanel.Controls.Add(this.buttonPanel);

            // The pages fill the main panel, one over the other; ShowPage brings one forward.
            this.panelMain.Dock = DockStyle.Fill;
            QlmWizardPage[] pages = { welcomePage, bundlePage, eulaPage, floatingLicensePage, activationMethodPage, privacyPolicyPage,
                registerUserPage, onlineActivationPage, offlineActivationPage, deactivationPage };
            foreach (QlmWizardPage page in pages)
            {
                page.Dock = DockStyle.Fill;
                this.panelMain.Controls.Add(page);
            }

            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = formBackColor;
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.leftPanel);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.headerPanel);
            this.Name = DefaultName;
            this.Size = new Size(762, 550);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Lists the pages in their step order and hands each the wizard. A delayed wizard (initialized set) does this
        /// in PostInitialize; pages already listed are kept.
        /// </summary>
        private void CreateWizardPages()
        {
            if (this.initialized || this.allPages.Count > 0)
            {
                return;
            }
            InitializeStepIndexes();
            AddPages();
            Initialize();
        }

        private void SetupControl()
        {
            WireUpMouseHandlers();
        }

        /// <summary>The wizard's buttons take its border radius and button border colour.</summary>
        private void ApplyButtonStyles()
        {
            foreach (QlmButton button in new QlmButton[] { buttonNext, backButton, buttonCancel, buttonHelp, PrimaryButton, SecondaryButton })
            {
                if (button != null)
                {
                    button.BorderRadius = buttonBorderRadius;
                    button.BorderColor = borderColorButton;
                }
            }
        }

        /// <summary>The buttons follow the licence status (the Try and Buy Now buttons and the activation state).</summary>
        private void UpdateForm(ELicenseStatus status)
        {
            UpdateTrialButton(status);
            RefreshButtons(status);
        }

        /// <summary>The wizard's title (the header's text).</summary>
        private string GetCaption()
        {
            return statusLabel != null ? statusLabel.Text : string.Empty;
        }

        /// <summary>The form that holds the wizard takes the caption.</summary>
        private void UpdateCaption(string caption)
        {
            Form form = this.ParentForm;
            if (form != null && !string.IsNullOrEmpty(caption))
            {
                form.Text = caption;
            }
        }

        private void LogMessage(string message)
        {
            Trace.WriteLine(message);
        }
    }

    /// <summary>Runs first in each constructor of the wizard; the static state it resets is none (012's copy of the
    /// wizard, ResetStaticState, is empty too).</summary>
    internal static class ApplicationBootstrap
    {
        public static void Initialize()
        {
        }
    }

    internal static class FileUtils
    {
        public static string LoadFileContents(string path, Encoding encoding) => File.ReadAllText(path, encoding);
    }

    internal static class LicenseData
    {
        /// <summary>True when the licence file's XML carries a valid signature for the licence (the library's
        /// ReadLicenseXml checks it and reads the file); the error otherwise.</summary>
        public static bool EverythingValidated(QlmLicenseLib.QlmLicense license, string licenseXml, string computerID, ref string errorMessage)
        {
            string error;
            QlmLicenseLib.ILicenseInfo info = license.ReadLicenseXml(licenseXml, computerID, out error);
            errorMessage = error;
            return info != null && info.Status != QlmLicenseLib.ReturnStatus.Error && string.IsNullOrEmpty(error);
        }
    }
}
