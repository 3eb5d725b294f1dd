// Written for the build: the bordered text field the dialogs of DorleNor.v10 place (a masked text box inside a
// panel whose border takes BorderColor, or BorderFocusColor while the field has the focus).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class CodeTextBox : UserControl
    {
        private readonly MaskedTextBox textBox = new MaskedTextBox();
        private Color borderColor = Color.SteelBlue;
        private Color borderFocusColor = Color.DodgerBlue;
        private int borderSize = 1;
        private bool underlined;

        public CodeTextBox()
        {
            textBox.BorderStyle = BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            textBox.Enter += (s, e) => Invalidate();
            textBox.Leave += (s, e) => Invalidate();
            textBox.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(textBox);
        }

        public Color HoverColor { get; set; }
        public int BorderRadius { get; set; }
        public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
        public Color BorderFocusColor { get { return borderFocusColor; } set { borderFocusColor = value; Invalidate(); } }
        public int BorderSize { get { return borderSize; } set { borderSize = value; Invalidate(); } }
        public bool Underlined { get { return underlined; } set { underlined = value; Invalidate(); } }
        public bool Multiline { get { return textBox.Multiline; } set { textBox.Multiline = value; } }
        public bool IsPassword { get { return textBox.UseSystemPasswordChar; } set { textBox.UseSystemPasswordChar = value; } }
        public string Mask { get { return textBox.Mask; } set { textBox.Mask = value; } }
        public bool ReadOnly { get { return textBox.ReadOnly; } set { textBox.ReadOnly = value; } }
        public int MaxLength { get { return textBox.MaxLength; } set { textBox.MaxLength = value; } }
        public HorizontalAlignment TextAlign { get { return textBox.TextAlign; } set { textBox.TextAlign = value; } }
        public Color TextBackColor { get { return textBox.BackColor; } set { if (value.A == 255) textBox.BackColor = value; } }
        public BorderStyle TextBorderStyle { get { return textBox.BorderStyle; } set { textBox.BorderStyle = value; } }
        public override string Text { get { return textBox.Text; } set { textBox.Text = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(textBox.Focused ? borderFocusColor : borderColor, borderSize))
            {
                if (underlined)
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                else
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
