// Written for part 010: the ProxyCheckBox settings the wizard (DorleNor.v10.QlmWizardControl) and its welcome page set,
// which stand nowhere in the code base: the hover colour is the box's HoverColor, the checked colour its OnBackColor;
// the box colour is only stored.
using System.Drawing;

namespace DorleNor
{
    public partial class ProxyCheckBox
    {
        public Color QlmHighlightColor { get { return HoverColor; } set { HoverColor = value; } }
        public Color CheckedColor { get { return OnBackColor; } set { OnBackColor = value; } }
        public Color BoxColor { get; set; }
    }
}
