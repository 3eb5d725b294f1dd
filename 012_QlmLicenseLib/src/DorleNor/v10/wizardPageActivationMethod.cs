/*
 * Lets the user choose online or offline activation in the license wizard, then moves the wizard
 * to the next page. The two buttons only store the choice in performOnlineActivation and reset the
 * finish action. NextPage reads that flag later, after checks for validation-code and
 * activation-code entry, which take priority. PostInitialize, Load and Resize each redo the card
 * layout over the table the designer builds.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Windows.Forms;

namespace DorleNor.v10
{

    [ToolboxItem(false)]
    public partial class wizardPageActivationMethod : QlmWizardPage
    {
        /// <summary>
        /// Whether the activation continues with the online check or with the offline request.
        /// </summary>
        /// <seealso cref="wizardPageActivationMethod.PerformOnlineActivation"/>.
        public bool performOnlineActivation = true;
        /// <summary>
        /// Gets or sets whether to perform an online activation. It's initial value
        /// is 'true'.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool PerformOnlineActivation
        {
            get { return performOnlineActivation; }
            set { performOnlineActivation = value; }
        }

        /// <summary>
        /// Gives the base page the designer's layout table as its card content.
        /// </summary>
        protected override Control CardContentControl
        {
            get { return layoutTable; }
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether to perform disposing logic.</param>
        protected override void Dispose(bool disposing)
        {
            // The loop body runs at most once, because the break follows the dispose. Base
            // disposal runs whether disposing is true or not.
            while (disposing == true)
            {
                if (components != null)
                    components.Dispose();
                break;
            }
            base.Dispose(disposing);
        }

        public wizardPageActivationMethod()
        {
            InitializeComponent();
        }

        public override void PostInitialize()
        {
            // Replaces the designer captions with resource-table strings and passes the icon
            // through the template's GetImage before the first layout.
            OnlineButton.Text = QlmLicenseLib.Res.GS(QlmLicenseLib.Res.EStr.ActivateOnline);
            OfflineButton.Text = QlmLicenseLib.Res.GS(QlmLicenseLib.Res.EStr.ActivateOffline);
            IconPictureBox.Image = Template.GetImage(IconPictureBox.Image);
            LayoutCardContent();
        }

        private void OfflineButton_Click(object sender, EventArgs e)
        {
            // The choice has no effect until NextPage runs. A click only stores it, and
            // SetFinishButton leaves the finish action at Cancel.
            performOnlineActivation = false;
            SetFinishButton();
        }

        private void OnlineButton_Click(object sender, EventArgs e)
        {
            performOnlineActivation = true;
            SetFinishButton();
        }

        public override void NextPage()
        {
            // Order matters here. If validation-code entry is allowed, that page is shown even
            // when the user picked offline. Activation-code entry is checked next, and only after
            // both does the flag decide.
            if (wizardParent.IsValidationCodeAllowed())
            {
                ShowPage(wizardParent.GetTemplatePage(Template.wizardActivationPageValidationCode));
                return;
            }

            if (wizardParent.IsActivationCodeAllowed())
            {
                ShowPage(wizardParent.GetTemplatePage(Template.wizardActivationPageActivationCode));
                return;
            }

            if (performOnlineActivation)
            {
                ShowPage(wizardParent.GetTemplatePage(Template.wizardActivationPageCheckOnline));
                return;
            }

            QlmWizardPage page = wizardParent.GetTemplatePage(Template.wizardActivationPageSendOffline);
            bool valid = wizardParent.IsPageValid(page);

            // Offline path: on a first run the offline page gets Next if IsPageValid passes and
            // Finish if not. On later runs it always gets Cancel.
            if (wizardParent.FirstTime == true)
            {
                if (valid == true)
                    wizardParent.NextPage(page, QlmWizardPage.EFinishButtonAction.Next, true);
                else
                    wizardParent.NextPage(page, QlmWizardPage.EFinishButtonAction.Finish, true);
            }
            else
                wizardParent.NextPage(page, QlmWizardPage.EFinishButtonAction.Cancel, true);
        }

        public override void SetFinishButton()
        {
            wizardParent.NextPage(this, QlmWizardPage.EFinishButtonAction.Cancel, true);
            FinishButtonAction = QlmWizardPage.EFinishButtonAction.Cancel;
        }

        private void wizardPageActivationMethod_Load(object sender, EventArgs e)
        {
            // The layout is redone on load and on every resize so the card fits the current page
            // size.
            LayoutCardContent();
        }

        private void wizardPageActivationMethod_Resize(object sender, EventArgs e)
        {
            LayoutCardContent();
        }

        public override void PositionControls()
        {

        }
    }
}
