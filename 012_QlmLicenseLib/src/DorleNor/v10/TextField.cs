// Written for the build: the wizard pages' text field (DorleNor.v10.TextField), which stands nowhere in the code base.
// Written from its callers (part 012's wizard pages): a bordered panel around one masked text box; the pages name its
// box settings both as TextBox* and Text*, so both stand here.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    [ToolboxItem(false)]
    public partial class TextField : UserControl
    {
        private readonly MaskedTextBox box = new MaskedTextBox();
        private Color borderColor = SystemColors.ControlDark;
        private Color borderHoverColor = SystemColors.Highlight;
        private Color borderFocusColor = SystemColors.Highlight;
        private bool hovered;
        private bool isPassword;

        public event EventHandler ValueChanged;

        public TextField()
        {
            box.BorderStyle = BorderStyle.None;
            box.Dock = DockStyle.Fill;
            box.TextChanged += (s, e) => { OnTextChanged(e); ValueChanged?.Invoke(this, e); };
            box.MouseEnter += (s, e) => { hovered = true; Invalidate(); };
            box.MouseLeave += (s, e) => { hovered = false; Invalidate(); };
            box.GotFocus += (s, e) => Invalidate();
            box.LostFocus += (s, e) => Invalidate();
            Padding = new Padding(BorderSize + 2);
            Controls.Add(box);
        }

        [Browsable(true)]
        public override string Text { get { return box.Text; } set { box.Text = value; } }

        public Color BorderColor { get { return borderColor; } set { borderColor = value; Invalidate(); } }
        public Color HoverColor { get { return borderHoverColor; } set { borderHoverColor = value; Invalidate(); } }
        public Color BorderHoverColor { get { return borderHoverColor; } set { borderHoverColor = value; Invalidate(); } }
        public Color BorderFocusColor { get { return borderFocusColor; } set { borderFocusColor = value; Invalidate(); } }
        public int BorderRadius { get; set; }
        public int BorderSize { get; set; } = 1;
        public bool IsUnderlined { get; set; }
        public bool IsRequired { get; set; }
        public bool IsMultiline { get; set; }
        public bool IsPassword { get { return isPassword; } set { isPassword = value; box.UseSystemPasswordChar = value; } }
        public string Mask { get { return box.Mask; } set { box.Mask = value ?? string.Empty; } }
        public bool ReadOnly { get { return box.ReadOnly; } set { box.ReadOnly = value; } }
        public bool HideSelection { get { return box.HideSelection; } set { box.HideSelection = value; } }
        public HorizontalAlignment TextAlign { get { return box.TextAlign; } set { box.TextAlign = value; } }

        public Color TextBoxBackColor { get { return box.BackColor; } set { box.BackColor = value; } }
        public Color TextBackColor { get { return box.BackColor; } set { box.BackColor = value; } }
        public BorderStyle TextBoxBorderStyle { get { return box.BorderStyle; } set { box.BorderStyle = value; } }
        public BorderStyle TextBorderStyle { get { return box.BorderStyle; } set { box.BorderStyle = value; } }
        public int TextBoxHeight { get { return box.Height; } set { box.Height = value; } }
        public int TextHeight { get { return box.Height; } set { box.Height = value; } }
        public Size TextBoxSize { get { return box.Size; } set { box.Size = value; } }
        public Size TextSize { get { return box.Size; } set { box.Size = value; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color color = box.Focused ? borderFocusColor : hovered ? borderHoverColor : borderColor;
            using (Pen pen = new Pen(color, Math.Max(1, BorderSize)))
            {
                if (IsUnderlined)
                    e.Graphics.DrawLine(pen, 0, Height - 1, Width, Height - 1);
                else
                    e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
