// Written for part 010: the drop-down's settings that the wizard's pages and theme set (wizardPageRegisterUser's
// designer, QlmWizardControl.ButtonColors/.Fonts) and that stand nowhere in the code base. Where the combo box base already holds
// the setting (item colours, border colour, button state, custom colours, the list's length) they are forwards to
// it; the others are kept as set.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class QlmDropDown
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color AlternateRowColor { get { return AlternateItemColor; } set { AlternateItemColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color QlmHighlightColor { get { return HighlightColor; } set { HighlightColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color SelectedBackColor { get { return HighlightColor; } set { HighlightColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color BorderColor { get { return NormalBorderColor; } set { NormalBorderColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color MainBorderColor { get { return NormalBorderColor; } set { NormalBorderColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color HoverBorderColor { get { return _onHoverBorderColor; } set { _onHoverBorderColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NormalForeColor { get { return ForeColor; } set { ForeColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public QlmComboBoxButtonState MainButtonState { get { return ButtonState; } set { ButtonState = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseCustomTheme { get { return UseCustomColors; } set { UseCustomColors = value; } }

        /// <summary>How many items the open list shows; 0 keeps the box's own number.</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VisibleItemCount
        {
            get { return MaxDropDownItems; }
            set { if (value > 0) MaxDropDownItems = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ButtonBorderStyle MainBorderStyle { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BorderSize { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AllowDropDownResize { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HighlightOnHover { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SelectedBold { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UseCustomFont { get; set; }
    }
}
