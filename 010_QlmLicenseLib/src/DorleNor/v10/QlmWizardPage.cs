// Written for part 010: the base of the wizard's pages, which no file of the code base holds. Its members are the ones
// the pages override and read: the owning wizard (wizardParent, ParentWizard), the finish-button action and texts.
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardPage : UserControl
    {
        /// <summary>What the wizard's primary button does on this page.</summary>
        public enum EFinishButtonAction { Next, Finish, Cancel }

        private QlmWizardControl wizardField;

        /// <summary>
        /// The wizard the page belongs to: the one handed to it (Initialize, WizardControl), else the wizard that holds
        /// it. A designer's settings between BeginInit and EndInit (the key, the e-mail) reach the pages' boxes before
        /// EndInit hands the pages the wizard; their handlers then find it through their parents.
        /// </summary>
        protected QlmWizardControl wizardParent
        {
            get
            {
                for (Control control = Parent; wizardField == null && control != null; control = control.Parent)
                {
                    if (control is QlmWizardControl wizard)
                    {
                        return wizard;
                    }
                }
                return wizardField;
            }
            set { wizardField = value; }
        }

        public QlmWizardControl ParentWizard { get { return wizardParent; } }

        public EFinishButtonAction FinishButtonAction { get; set; }

        public static string NextButtonText { get; set; } = "Next";

        public static string FinishButtonText { get; set; } = "Finish";

        public virtual void Initialize(QlmWizardControl parent)
        {
            wizardParent = parent;
        }

        public virtual void PostInitialize() { }

        public virtual void PositionControls() { }

        public virtual void NextPage() { }

        public virtual void SetFinishButton() { }

        public void SetFinishButtonAction(EFinishButtonAction action)
        {
            FinishButtonAction = action;
        }

        /// <summary>The page's main content control, which takes the wizard's card colour.</summary>
        protected virtual Control CardContentControl { get { return this; } }

        protected virtual void OnCardBackColorApplied() { }
    }
}
