// Written for part 010: the CodeTextBox settings the wizard (DorleNor.v10.QlmWizardControl) and its pages set, which
// stand nowhere in the code base. Where the built text box holds the setting under another name (HoverColor,
// BorderFocusColor, Multiline, ReadOnly, TextBackColor, TextBorderStyle) the name forwards to it; the inner box takes
// the size settings, as in the pages' TextField; the others only store the value.
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class CodeTextBox
    {
        public Color QlmHighlightColor { get { return HoverColor; } set { HoverColor = value; } }
        public Color BorderColorFocused { get { return BorderFocusColor; } set { BorderFocusColor = value; } }
        public bool IsMultiline { get { return Multiline; } set { Multiline = value; } }
        public bool IsReadOnly { get { return ReadOnly; } set { ReadOnly = value; } }
        public Color TextBoxBackColor { get { return TextBackColor; } set { TextBackColor = value; } }
        public BorderStyle TextBoxBorderStyle { get { return TextBorderStyle; } set { TextBorderStyle = value; } }
        public int TextBoxHeight { get { return textBox.Height; } set { textBox.Height = value; } }
        public Size TextBoxSize { get { return textBox.Size; } set { textBox.Size = value; } }
        public Color BackColorFocused { get; set; }
        public Color BorderActiveColor { get; set; }
        public Color WatermarkColor { get; set; }
        public bool ShowBorder { get; set; }
    }
}
