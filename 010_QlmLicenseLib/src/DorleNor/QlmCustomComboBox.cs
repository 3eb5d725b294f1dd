// Written for the build: the owner-drawn combo box that QlmDropDown derives from (no file of the code base holds it),
// with the settings QlmDropDown and the wizard's designers set. It keeps the settings and draws its items in the
// chosen colours; the drop-down button is the system's.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    [ToolboxItem(false)]
    public class QlmCustomComboBox : ComboBox
    {
        public enum QlmComboBoxButtonState
        {
            Flat,
            Normal
        }

        public QlmCustomComboBox()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public bool AutoAdjustItemHeight { get; set; }
        public ButtonBorderStyle DropDownButtonDisabledBorderStyle { get; set; }
        public ButtonBorderStyle DropDownButtonNormalBorderStyle { get; set; }
        public QlmComboBoxButtonState ButtonState { get; set; }
        public QlmComboBoxButtonState ButtonDisabledState { get; set; }
        public QlmComboBoxButtonState HoverButtonState { get; set; }
        public QlmComboBoxButtonState ListButtonState { get; set; }
        public ButtonBorderStyle HoverBorderStyle { get; set; }
        public ButtonBorderStyle ListBorderStyle { get; set; }
        public int ArrowWidth { get; set; }
        public bool AllowEdit
        {
            get { return DropDownStyle != ComboBoxStyle.DropDownList; }
            set { DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList; }
        }
        public bool ReadOnly { get; set; }
        public Color AlternateItemColor { get; set; }
        public Color ButtonColor { get; set; }
        public Color HighlightColor { get; set; }
        public Color TextColor { get; set; }
        public Color NormalBackColor { get; set; }
        public Color NormalBorderColor { get; set; }
        public Color NormalButtonColor { get; set; }
        public Color PressedColor { get; set; }
        public Color TextBackColor { get; set; }
        public bool UseCustomBorder { get; set; }
        public bool UseCustomColors { get; set; }
        public int VerticalOffset { get; set; }

        /// <summary>The box's normal back colour (the text colour QlmDropDown shows while focused).</summary>
        protected Color GetBackColor()
        {
            return NormalBackColor.IsEmpty ? SystemColors.Window : NormalBackColor;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (e.Index < 0)
                return;
            bool selected = (e.State & DrawItemState.Selected) != 0;
            Color back = selected && !HighlightColor.IsEmpty ? HighlightColor
                : (e.Index % 2 == 1 && !AlternateItemColor.IsEmpty ? AlternateItemColor : BackColor);
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, e.Bounds);
            Color fore = UseCustomColors && !TextColor.IsEmpty ? TextColor : ForeColor;
            TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
