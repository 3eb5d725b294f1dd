// Written for part 012: the hover colour the wizard (QlmWizardControl.QlmHoverColor, .11) gives its pages' text fields
// under the name QlmHighlightColor, which stands nowhere in the code base: the text field's HoverColor.
using System.Drawing;

namespace DorleNor.v10
{
    public partial class TextField
    {
        public Color QlmHighlightColor { get { return HoverColor; } set { HoverColor = value; } }
    }
}
