/*
 * A wizard page for deactivating a product license, driven by its parent wizard. The constructor
 * builds the layout, then swaps designer texts for resource strings. PostInitialize takes the
 * parent's deactivation message and recolors the three icons when a parent is set. Deactivate
 * delegates to the parent and relabels the finish button only if the license then reports
 * deactivated. Load, Resize and PostInitialize each reapply styles.
 */
using System;
using System.Windows.Forms;
using CyreRen.Properties;

namespace DorleNor.v10
{
    [global::System.ComponentModel.ToolboxItem(false)]
    public partial class wizardPageDeactivation : global::DorleNor.v10.QlmWizardPage
    {

        public wizardPageDeactivation()
        {
            InitializeComponent();
            // Clears the designer placeholder text so the note starts empty.
            noteLabel.Text = string.Empty;
            detailLabel.Text = Resources.DeactivationDetailText;
            cancelButton.Text = Resources.CancelButtonText;
            titleLabel.Text = Resources.DeactivationTitleText;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void PostInitialize()
        {
            // With no parent, texts and images keep their designer values, but styles are still
            // applied.
            if (wizardParent != null)
            {
                headingLabel.Text = wizardParent.DeactivationMessage;

                iconPicture.Image = wizardParent.RecolorImage(iconPicture.Image);
                headerIcon.Image = wizardParent.RecolorImage(headerIcon.Image);
                // The status image is tinted like the other icons once a wizard is attached.
                statusPicture.Image = wizardParent.RecolorImage(statusPicture.Image);
            }
            SetStyles();
        }

        private void btnDeactivate_Click(object sender, System.EventArgs e)
        {
            wizardParent.DeactivateProduct(sender, e);
            // The flag is read right after DeactivateProduct returns; if it is still false, the
            // finish button is left as it was.
            if (wizardParent.LicenseDeactivated)
            {
                wizardParent.ConfigureFinishButton(this, Resources.FinishButtonText, true);
            }
        }

        public override void NextPage()
        {
            Hide();
        }

        public override void SetFinishButton()
        {
            wizardParent.ConfigureFinishButton(this, Resources.CloseButtonText, true);
            // The Deactivate handler later relabels this button to Finish but leaves the Cancel
            // action assigned here.
            AssignFinishAction(QlmWizardPage.EFinishButtonAction.Cancel);
        }

        private void wizardPageDeactivation_Load(object sender, System.EventArgs e)
        {
            SetStyles();
        }

        public override void PositionControls()
        {
            // Anchoring only to the right keeps the button at the right of its two-column span,
            // vertically centered in its row.
            deactivateButton.Anchor = AnchorStyles.Right;
        }

        private void messageBox_ValueChanged(object sender, System.EventArgs e)
        {
        }

        private void cancelButton_Click(object sender, System.EventArgs e)
        {
            wizardParent.UsingTrial();
        }

        private void wizardPageDeactivation_Resize(object sender, System.EventArgs e)
        {
            SetStyles();
        }
    }
}
