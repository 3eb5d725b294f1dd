/*
 * Shows license agreement HTML from the parent wizard in a browser control and tracks whether the
 * user has accepted it. The accept button's click sets that flag and at once moves to the next
 * page chosen by the parent's settings. The finish button is refreshed after PostInitialize, on
 * Load and on each visibility change. It shows Close/Cancel until acceptance, then Next or Finish.
 * PostInitialize relies on the parent wizard already being set by Initialize.
 */
using System;
using System.Windows.Forms;

namespace DorleNor.v10;

public partial class wizardPageEula : QlmWizardPage, IDisposable
{
    /// <summary>
    /// Set only by the accept click and never cleared here, so once accepted the page stays
    /// accepted.
    /// </summary>
    private bool eulaAccepted;

    protected override Control CardContentControl => mainTable;

    public wizardPageEula()
    {
        InitializeComponent();
        DoubleBuffered = true;
        titleLabel.Text = Properties.Resources.LicenseAgreement;
        printButton.Text = Properties.Resources.Accept;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    public override void Initialize(QlmWizardControl parent)
    {
        base.Initialize(parent);
    }

    public override void PostInitialize()
    {
        if (ParentWizard != null)
        {
            titleLabel.Text = wizardParent.QlmEULACaption;
            // Suppressing script errors before assigning DocumentText keeps faulty agreement HTML
            // from raising script error dialogs.
            eulaBrowser.ScriptErrorsSuppressed = true;
            eulaBrowser.DocumentText = ParentWizard.QlmEULA;
            iconPictureBox.Image = ParentWizard.GetThemedImage(iconPictureBox.Image);
        }
        SetFinishButton();
    }

    private void QlmWizardPageWelcome_Load(object sender, EventArgs e)
    {
        SetFinishButton();
    }

    public override void PositionControls()
    {
        // Dropping the Top anchor set in the designer leaves the button right-aligned and
        // vertically centred in its row.
        printButton.Anchor = AnchorStyles.Right;
    }

    private void wizardPageEula_VisibleChanged(object sender, EventArgs e)
    {
        SetFinishButton();
    }

    private void AcceptEulaRadio_CheckedChanged(object sender, EventArgs e)
    {
        eulaAccepted = true;
        NextPage();
    }

    /// <summary>
    /// Checks run in priority order, and the first match activates its step and returns. With the
    /// floating page shown and its checkbox hidden, step eight wins over every later check. If none
    /// match, this page is activated again.
    /// </summary>
    public override void NextPage()
    {
        if (wizardParent.QlmShowFloatingLicensePage)
        {
            if (!wizardParent.floatingLicenseCheckBoxVisible || ParentWizard.welcomePage.floatingLicenseCheckBox.Checked)
            {
                wizardParent.GetPage(ParentWizard.StepEightValue).ActivatePage();
                return;
            }
        }
        // The activation key step needs both activation pages enabled and no key yet.
        if (wizardParent.ShowActivationKeyPage && wizardParent.QlmShowOfflineActivationPage && wizardParent.QlmShowOnlineActivationPage && !ParentWizard.HasActivationKey)
        {
            wizardParent.GetPage(ParentWizard.StepTwoValue).ActivatePage();
            return;
        }
        if (wizardParent.ShowComputerNamePage)
        {
            wizardParent.GetPage(ParentWizard.StepThreeValue).ActivatePage();
            return;
        }
        if (wizardParent.QlmShowUserRegistrationPage)
        {
            wizardParent.GetPage(ParentWizard.StepFourValue).ActivatePage();
            return;
        }
        if (wizardParent.QlmShowOnlineActivationPage && wizardParent.activationMethodPage.PerformOnlineActivation)
        {
            wizardParent.GetPage(ParentWizard.StepFiveValue).ActivatePage();
            return;
        }
        if (wizardParent.QlmShowOfflineActivationPage && !wizardParent.activationMethodPage.PerformOnlineActivation)
        {
            wizardParent.GetPage(ParentWizard.StepSixValue).ActivatePage();
            return;
        }
        ActivatePage();
    }

    public override void SetFinishButton()
    {
        if (eulaAccepted)
        {
            if (base.wizardParent.IsLastPage(this))
            {
                base.wizardParent.SetFinishButtonAppearance(this, eCause.Finish, set: true);
                SetFinishButton(EFinishButtonAction.Finish);
            }
            else
            {
                base.wizardParent.SetFinishButtonAppearance(this, eCause.Next, set: true);
                SetFinishButton(EFinishButtonAction.Next);
            }
        }
        else
        {
            base.wizardParent.SetFinishButtonAppearance(this, eCause.Close, set: true);
            SetFinishButton(EFinishButtonAction.Cancel);
        }
    }
}
