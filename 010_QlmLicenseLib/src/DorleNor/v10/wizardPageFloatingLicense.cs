/*
 * A wizard page where the user chooses where floating licenses are stored, as an XML file, an
 * Access database or a SQL server, and tests that location. The constructor fills the type
 * drop-down in a fixed order. PostInitialize relies on that order when it preselects the type
 * guessed from the stored location. The test button resolves the path, asks the wizard parent to
 * test it and shows the result; only a successful test passes the chosen format to the parent.
 * NextPage marks the license as configured when a key exists, then picks the next wizard page.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public partial class wizardPageFloatingLicense : QlmWizardPage, IDisposable
    {
        public wizardPageFloatingLicense()
        {
            ItemData item;
            InitializeComponent();

            // Items go in as Xml, MS_Access, MS_SQL, matching the indexes 0, 1 and 2 that
            // GetDbTypeIndex returns; reordering them would make PostInitialize preselect the
            // wrong type.
            item = new ItemData(StringResources.GetString(83754), QlmLicenseLib.FloatingDbFormat.Xml);
            this.databaseTypeCombo.Items.Add(item);
            item = new ItemData(StringResources.GetString(82539), QlmLicenseLib.FloatingDbFormat.MS_Access);
            this.databaseTypeCombo.Items.Add(item);
            item = new ItemData(StringResources.GetString(82468), QlmLicenseLib.FloatingDbFormat.MS_SQL);
            this.databaseTypeCombo.Items.Add(item);
            this.databaseTypeCombo.SelectionLength = 0;
        }

        /// <summary>
        /// Hands the table layout panel, which holds every control on the page, to the base page as
        /// its content.
        /// </summary>
        protected override Control CardContentControl => this.layoutPanel;

        /// <summary>
        /// The designer container is released only on an explicit Dispose, not from a finalizer;
        /// the base class then releases the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components is object)
                    this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The page starts with an empty message and no status image until a test runs.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            this.messageLabel.Text = "";
            this.statusIcon.Image = null;
            this.Refresh();
        }

        /// <summary>
        /// Runs the connection test for the path in the text box, using the selected database
        /// format.
        /// </summary>
        private void testConnectionButton_Click(object sender, EventArgs e)
        {
            string path = this.PathTextBox.Text;
            ItemData item = (ItemData)this.databaseTypeCombo.SelectedItem;
            // With nothing selected, the test falls back to the XML format.
            if (item is null)
                item = new ItemData(StringResources.GetString(97732), QlmLicenseLib.FloatingDbFormat.Xml);
            if (item.dbType == QlmLicenseLib.FloatingDbFormat.Xml)
            {
                // For XML, a folder path becomes a file path by appending the parent's floating
                // license file name, and a missing file is created by copying the XML template. A
                // copy failure is shown, but the test still runs on the path.
                if (!File.Exists(path))
                {
                    try
                    {
                        if (Directory.Exists(path))
                            path = Path.Combine(path, this.wizardParent.QlmFloatingLicenseFilename);
                        if (!File.Exists(path))
                            File.Copy(QlmLicenseLib.QlmFloatingLicenseMgr.XmlTemplatePath, path);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, this.wizardParent.Text, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            }
            string message = string.Empty;
            // The parent fills message on both success and failure, so the label always shows its
            // text.
            if (!this.wizardParent.TestFloatingDbConnection(path, ref message))
            {
                // On failure the Next button is kept enabled with the Next text, and the error
                // image is shown.
                this.wizardParent.IsLastPage(this);
                this.wizardParent.SetNextButton(this, QlmWizardPage.NextButtonText, true);
                this.messageLabel.Text = message;
                this.infoIcon.Image = this.wizardParent.ErrorImage;
            }
            else
            {
                this.BringToFront();
                this.messageLabel.Text = message;
                this.infoIcon.Image = this.wizardParent.SuccessImage;
                // The format is recorded in the parent only after a successful test.
                this.wizardParent.SetFloatingDbFormat(item.dbType);
            }
        }

        public override void NextPage()
        {
            // Having either a license key or a computer key is enough to mark the floating license
            // as configured.
            if (this.wizardParent.HasLicenseKey || this.wizardParent.HasComputerKey)
                this.wizardParent.SetFloatingLicenseConfigured(true);
            // The summary page comes first when activation is done and both online and offline
            // activation are enabled, or when activation is skipped. Otherwise the first enabled
            // page wins, in the order registration, activation, online, offline; with none
            // enabled, this page stays in front.
            if ((this.wizardParent.ActivationDone && this.wizardParent.OnlineActivationEnabled && this.wizardParent.OfflineActivationEnabled) || this.wizardParent.SkipActivation)
            {
                this.wizardParent.GetPage(this.wizardParent.pageSummary).ActivatePage();
            }
            else if (this.wizardParent.ShowRegistration)
            {
                this.wizardParent.GetPage(this.wizardParent.pageRegistration).ActivatePage();
            }
            else if (this.wizardParent.ShowActivation)
            {
                this.wizardParent.GetPage(this.wizardParent.pageActivation).ActivatePage();
            }
            else if (this.wizardParent.OnlineActivationEnabled)
            {
                this.wizardParent.GetPage(this.wizardParent.pageOnlineActivation).ActivatePage();
            }
            else if (this.wizardParent.OfflineActivationEnabled)
            {
                this.wizardParent.GetPage(this.wizardParent.pageOfflineActivation).ActivatePage();
            }
            else
            {
                this.BringToFront();
            }
        }

        /// <summary>
        /// Shows Finish or Next depending on whether the parent reports this as the last page, and
        /// stores the matching action; enablement follows the parent's canGoNext.
        /// </summary>
        public override void SetFinishButton()
        {
            if (this.wizardParent.IsLastPage(this))
            {
                this.wizardParent.SetNextButton(this, QlmWizardPage.FinishButtonText, this.wizardParent.canGoNext);
                this.FinishButtonAction = QlmWizardPage.EFinishButtonAction.Finish;
            }
            else
            {
                this.wizardParent.SetNextButton(this, QlmWizardPage.NextButtonText, this.wizardParent.canGoNext);
                this.FinishButtonAction = QlmWizardPage.EFinishButtonAction.Next;
            }
        }

        public override void PositionControls()
        {
            this.testConnectionButton.Anchor = AnchorStyles.Right;
        }

        /// <summary>
        /// Runs only when floating licensing is used. It loads the stored location into the path
        /// box, applies the skin to the three icons, and selects the database type guessed from
        /// that location.
        /// </summary>
        public override void PostInitialize()
        {
            if (this.wizardParent.UseFloatingLicense)
            {
                QlmLicenseLib.FloatingDbType dbType;
                string connection;
                QlmLicenseLib.QlmFloatingLicenseMgr floatingMgr = new QlmLicenseLib.QlmFloatingLicenseMgr(string.Empty, this.wizardParent.license);
                connection = string.Empty;
                // The stored location is returned through the ref argument, which starts empty.
                floatingMgr.ReadFloatingLicenseLocation(ref connection);

                this.PathTextBox.Text = connection;
                this.headerIcon.Image = this.wizardParent.GetSkinnedImage(this.headerIcon.Image);
                this.statusIcon.Image = this.wizardParent.GetSkinnedImage(this.statusIcon.Image);
                this.infoIcon.Image = this.wizardParent.GetSkinnedImage(this.infoIcon.Image);
                dbType = floatingMgr.GuessFloatingDbType(connection);
                this.databaseTypeCombo.SelectedIndex = this.GetDbTypeIndex(dbType);
                this.databaseTypeCombo.SelectionLength = 0;
            }
        }
    }
}
