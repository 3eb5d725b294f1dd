// Written for part 010: the hover colour the wizard (DorleNor.v10.QlmWizardControl.QlmHoverColor) gives the welcome
// page's progress bar, which stands nowhere in the code base; a progress bar has no hover state, so it is only stored.
using System.Drawing;

namespace DorleNor
{
    public partial class QlmProgressBar
    {
        public Color QlmHighlightColor { get; set; }
    }
}
