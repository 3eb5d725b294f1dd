// Written for part 010: what 010's wizard piece QlmWizardControl.FormStyle.cs sets on its pages and no file of the code base
// holds: each page's FormBackColor and FormLeftColor (one piece of the page base), and, on the offline activation page
// (012's, built), the names 010's wizard pieces give its controls, forwarded to the controls 012's designer creates
// under other names (the ones 012's own wizard sets in the same places: caption TitleLabel, key box KeyTextBox, the
// QR-code link ScanLink, the other link WebLink, the small button HelpButton).
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class QlmWizardPage
    {
        /// <summary>The wizard's background colour: the page and its card (CardContentControl) take it.</summary>
        public Color FormBackColor
        {
            get { return BackColor; }
            set
            {
                BackColor = value;
                CardContentControl.BackColor = value;
                OnCardBackColorApplied();
            }
        }

        /// <summary>The colour of the wizard's left-hand panel; the page only keeps it (it has no panel of its own).</summary>
        public Color FormLeftColor { get; set; }
    }

    public partial class wizardPageOfflineActivation
    {
        internal Label headingLabel { get { return TitleLabel; } }

        internal TextField keyTextBox { get { return KeyTextBox; } }

        /// <summary>A key the wizard itself shows in the key box: taken as handled (the page's re-entry guard), so the box's
        /// TextChanged runs no offline activation (it stored that key alone over the stored pair).</summary>
        internal string handledKeyText { set { last_scanned_text = value; } }

        internal LinkLabel helpLink { get { return ScanLink; } }

        internal LinkLabel scanQrLink { get { return WebLink; } }

        internal QlmButton secondaryButton { get { return HelpButton; } }
    }
}
