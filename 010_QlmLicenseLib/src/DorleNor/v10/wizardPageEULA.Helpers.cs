// Written for part 010: what the licence-agreement page (wizardPageEULA.cs) calls and that stands nowhere in the code
// base: the wizard's button causes (eCause), SetFinishButtonAppearance, HasActivationKey and the two page switches
// its NextPage reads (ShowActivationKeyPage: the activation-method page's own setting; ShowComputerNamePage: the
// privacy-policy page's, step three as on the welcome page), and the page's SetFinishButton(action), which records the
// action of the wizard's button.

namespace DorleNor.v10
{
    /// <summary>What the wizard's main button does for a page: go on, finish, or close the wizard.</summary>
    public enum eCause { Next, Finish, Close }

    public partial class QlmWizardControl
    {
        internal bool HasActivationKey => !string.IsNullOrEmpty(activationKey);

        internal bool ShowActivationKeyPage => showActivationMethodPage;

        internal bool ShowComputerNamePage => showPrivacyPolicyPage;

        /// <summary>Read by the registration page (012's) before it goes on to the online activation page.</summary>
        internal bool ShowActivationMethodPage => QlmShowOnlineActivationPage;

        /// <summary>Gives the wizard's main button the caption of the cause (H8's UpdateFinishButton: only the page on show sets it).</summary>
        internal void SetFinishButtonAppearance(QlmWizardPage page, eCause cause, bool set)
        {
            UpdateFinishButton(page, cause == eCause.Finish ? FinishText : cause == eCause.Next ? NextText : "Close", set);
        }
    }

    public partial class wizardPageEula
    {
        private void SetFinishButton(EFinishButtonAction action)
        {
            FinishButtonAction = action;
        }
    }
}
