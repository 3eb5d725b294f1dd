// Written for part 012: what the activation-method page (012's wizardPageActivationMethod.cs) calls and what stands
// nowhere in the code base: its page template (the wizard's step numbers of the pages it goes on to, and the image
// that may replace the designer's icon), the card layout, the pages' ShowPage, the wizard's page look-ups and
// navigation (GetTemplatePage, IsPageValid, NextPage, FirstTime, the code-activation tests) and the library's button
// texts (QlmLicenseLib.Res: the library's texts by name, QlmLicense.GetResourceString).
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class wizardPageActivationMethod
    {
        /// <summary>The pages this page goes on to, read from its wizard.</summary>
        private WizardPageTemplate Template => new WizardPageTemplate(wizardParent);

        /// <summary>The description wraps at the card's width.</summary>
        private void LayoutCardContent()
        {
            DescriptionLabel.MaximumSize = new Size(System.Math.Max(0, layoutTable.ClientSize.Width - DescriptionLabel.Margin.Horizontal), 0);
        }
    }

    /// <summary>The wizard's step numbers of the activation pages: the codes and the online check are entered on the
    /// online activation page, the offline request on the offline one.</summary>
    internal sealed class WizardPageTemplate
    {
        private readonly QlmWizardControl wizard;

        public WizardPageTemplate(QlmWizardControl wizard) { this.wizard = wizard; }

        public int wizardActivationPageValidationCode => wizard.StepFiveValue;
        public int wizardActivationPageActivationCode => wizard.StepFiveValue;
        public int wizardActivationPageCheckOnline => wizard.StepFiveValue;
        public int wizardActivationPageSendOffline => wizard.StepSixValue;

        /// <summary>The wizard's activation-method image when it has one, else the given image.</summary>
        public Image GetImage(Image image) => (wizard != null ? wizard.QlmActivationMethodTitleImage : null) ?? image;
    }

    public partial class QlmWizardPage
    {
        /// <summary>Shows this page in its wizard; out of the history while the wizard shows no page yet (the welcome page's
        /// PostInitialize ends with it as the wizard is set up: it stood before the start page, Back went to it hidden).</summary>
        public void ShowPage()
        {
            if (wizardParent != null)
                wizardParent.NextPage(this, FinishButtonAction, wizardParent.CurrentPage != null);
        }

        protected void ShowPage(QlmWizardPage page)
        {
            if (page != null)
                page.ShowPage();
        }
    }

    public partial class QlmWizardControl
    {
        /// <summary>The wizard's page at a step number (StepOneValue...), or null.</summary>
        internal QlmWizardPage GetTemplatePage(int step) => step >= 0 && step < allPages.Count ? allPages[step] : null;

        internal bool IsPageValid(QlmWizardPage page) => page != null && allPages.Contains(page);

        /// <summary>No activation has been tried yet.</summary>
        internal bool FirstTime => activationAttempts == 0;

        /// <summary>Only activation by authorization code is allowed (bit 2 of QlmAllowedActivationMethods without bit 1).</summary>
        internal bool IsActivationCodeAllowed() => (QlmAllowedActivationMethods & 3) == 2;

        /// <summary>Activation by validation code is allowed (bit 4 of QlmAllowedActivationMethods).</summary>
        internal bool IsValidationCodeAllowed() => (QlmAllowedActivationMethods & 4) == 4;

        /// <summary>Goes to the page with the given finish-button action (the current page only takes the action).</summary>
        internal void NextPage(QlmWizardPage page, QlmWizardPage.EFinishButtonAction action, bool addToHistory)
        {
            if (page == null)
                return;
            page.FinishButtonAction = action;
            int index = allPages.IndexOf(page);
            if (index >= 0 && page != currentPage)
            {
                ShowPage(index);
                if (!addToHistory)
                    RemovePageFromHistory(page);
            }
        }
    }
}

namespace QlmLicenseLib
{
    internal static class Res
    {
        public enum EStr { ActivateOnline, ActivateOffline }

        /// <summary>The library's text of that name (QlmLicense.GetResourceString).</summary>
        public static string GS(EStr name) => QlmLicense.GetResourceString(name.ToString());
    }
}
