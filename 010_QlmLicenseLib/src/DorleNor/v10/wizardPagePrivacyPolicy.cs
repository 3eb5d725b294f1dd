/*
 * Shows a privacy policy as HTML inside a WebBrowser and records the user's consent through the
 * parent wizard. The constructor fills in texts from resources. PostInitialize then replaces the
 * title with the wizard's own text and loads the policy HTML and icon from the page data. The
 * Accept button marks consent as Accepted, runs an input-folder import when the wizard can go
 * back, and then refreshes the wizard's processing state. NextPage and SetFinishButton read the
 * wizard's mode and consent status to choose the next page and the finish button's label.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QlmLicenseLib;

namespace DorleNor.v10
{
  [ToolboxItem(false)]
  public partial class wizardPagePrivacyPolicy : QlmWizardPage, IDisposable
  {
    protected override System.Windows.Forms.Control CardContentControl => layoutPanel;

    public wizardPagePrivacyPolicy()
    {
      // The controls are created here, so the resource texts below can only be set after this
      // call.
      InitializeComponent();
      DoubleBuffered = true;
      titleLabel.Text = Properties.Resources.PrivacyPolicyTitle;
      acceptButton.Text = Properties.Resources.PrivacyPolicyAccept;
      viewButton.Text = Properties.Resources.PrivacyPolicyView;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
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
      // Without page data, the resource title and designer icon stay in place and the browser
      // stays empty.
      if (wizardPageData != null)
      {
        titleLabel.Text = wizardParent.wizardFlowOptions.wizardTexts.PrivacyPolicyAcceptTitle;
        // This is set before DocumentText so that script errors in the policy HTML don't open
        // error dialogs.
        policyBrowser.ScriptErrorsSuppressed = true;
        policyBrowser.DocumentText = wizardPageData.DataBoundItem;
        iconPictureBox.Image = IconUtils.GetImageFromResource(wizardPageData, iconPictureBox.Name);
      }
      Refresh();
      // Set up again while shown (the bundle page's RunWizard) it went to this page too (Back led to it): only its buttons.
      if (wizardParent?.CurrentPage == this)
        ModernStyleValidatorUtils.SetWizardProcessing(this);
    }

    private void wizardPageLicenseAgreement_VisibleChanged(object sender, System.EventArgs e)
    {
      Refresh();
    }

    public override void PositionControls()
    {
    }

    private void wizardPageLicenseAgreement_Enter(object sender, System.EventArgs e)
    {
      Refresh();
    }

    private void acceptButton_Click(object sender, System.EventArgs e)
    {
      this.wizardParent.SetPrivacyConsentStatus(QlmWizardControl.EPrivacyConsentStatus.Accepted);
      // The import runs only when the wizard can go back; consent is recorded either way.
      if (wizardParent.canGoBack)
        ImportExportOperations.RunInputFolderImport(wizardParent);
      ModernStyleValidatorUtils.SetWizardProcessing(this);
    }

    public override void NextPage()
    {
      // The checks run in order, so configuration mode wins over the others. For example, import
      // mode with reimport goes to the StepFiveValue page, and export mode only applies without
      // reimport. Any other case stays on this page.
      if (WizardUtils.IsConfigurationMode(wizardParent))
        ModernStyleValidatorUtils.SetWizardProcessing(ControlUtils.GetWizardPageByTag(wizardParent, wizardPageData.StepFourValue));
      else if (WizardUtils.IsImportMode(wizardParent) && WizardUtils.IsReimportMode(wizardParent.activationMethodPage))
        ModernStyleValidatorUtils.SetWizardProcessing(ControlUtils.GetWizardPageByTag(wizardParent, wizardPageData.StepFiveValue));
      else if (WizardUtils.IsExportMode(wizardParent) && !WizardUtils.IsReimportMode(wizardParent.activationMethodPage))
        ModernStyleValidatorUtils.SetWizardProcessing(ControlUtils.GetWizardPageByTag(wizardParent, wizardPageData.StepSixValue));
      else
        ModernStyleValidatorUtils.SetWizardProcessing(this);
    }

    public override void SetFinishButton()
    {
      // Both Accepted and Published count as consent.
      if (wizardParent.PrivacyConsentStatus == QlmWizardControl.EPrivacyConsentStatus.Accepted ||
          wizardParent.PrivacyConsentStatus == QlmWizardControl.EPrivacyConsentStatus.Published)
      {
        // With consent, the wizard finishes at once if the validator form can be shown; otherwise
        // the button offers Next.
        if (ControlUtils.CanShowValidatorForm(wizardParent, this))
        {
          ModernStyleValidatorUtils.ShowModalWithHotspot(
            wizardParent, this, "", true);
          ShowFinishButtonText(EFinishButtonAction.Finish);
          wizardParent.Finish(null, null);
        }
        else
        {
          ModernStyleValidatorUtils.ShowModalWithHotspot(
            wizardParent, this, "", true);
          ShowFinishButtonText(EFinishButtonAction.Next);
        }
      }
      else
      {
        // Without consent, the button reads Finish when the wizard can go back and Cancel when it
        // can't.
        if (wizardParent.canGoBack)
        {
          ModernStyleValidatorUtils.ShowModalWithHotspot(
            wizardParent, this, "", true);
          ShowFinishButtonText(EFinishButtonAction.Finish);
        }
        else
        {
          ModernStyleValidatorUtils.ShowModalWithHotspot(
            wizardParent, this, "", true);
          ShowFinishButtonText(EFinishButtonAction.Cancel);
        }
      }
    }

    private void ReadResourceText(string resourceName, out string text)
    {
      // GetManifestResourceStream returns null for an unknown name, and the StreamReader
      // constructor then throws.
      using (Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
      using (StreamReader reader = new StreamReader(stream))
      {
        text = reader.ReadToEnd();
      }
    }

    private bool TstPublish(out string sResult)
    {
      sResult = string.Empty;
      return true;
    }

    private void viewButton_Click(object sender, System.EventArgs e)
    {
      ButtonSetupHandlers.CancelImportExportPrivateFeature(wizardPageData);
    }
  }
}
