/*
 * A flat combo box that adds colour, radius and state properties and clips itself to a rounded
 * shape. The constructor applies flat styling, a white text colour and a 35-pixel height, then
 * hooks an owner-draw handler that paints each item in black with the control's font. Most
 * properties simply store values in fields for other code to read. ForeColor and Textcolor share
 * the textColor field, and BackColor swaps Transparent for Silver. On every paint, OnPaint
 * rebuilds the window region from a rounded rectangle the size of the control.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace DorleNor
{
    [ToolboxItem(false)]
    public class QlmDropDown : QlmCustomComboBox, ISupportInitialize, IDisposable
    {
        /// <summary>
        /// CreateRoundRectRgn returns a GDI region handle owned by the caller, which OnPaint
        /// releases through DeleteObject once it has been copied.
        /// </summary>
        [DllImport("Gdi32.dll")]
        static extern IntPtr CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);
        [DllImport("Gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);
        // variables
        #region Variables
        private Color hoverColor;
        private Color onHoverTextColor;
        /// <summary>
        /// The ForeColor override returns this field, so the constructor's ForeColor assignment
        /// replaces this starting value with white.
        /// </summary>
        private Color textColor = Color.FromArgb(47, 60, 77);
        private Color disabledColor = Color.FromArgb(47, 60, 77);
        /// <summary>
        /// Used as both the ellipse width and height for the corner rounding, and zero makes
        /// OnPaint leave the region untouched.
        /// </summary>
        private int borderRadius = 2;

        private bool isActive;
        private bool isTab;
        private bool isSelected;
        private int zoom;

        private AutoValidate autoValidate;
        private PictureBoxSizeMode sizeMode;
        #endregion

        // constractors
        #region Constractors
        public QlmDropDown()
        {
            this.DoubleBuffered = true;
            this.FormattingEnabled = true;
            this.ButtonBorderStyle = ButtonBorderStyle.None;
            this.SelectButtonBorderStyle = ButtonBorderStyle.None;
            this.ButtonState = QlmComboBoxButtonState.Flat;
            this.SelectButtonState = QlmComboBoxButtonState.Flat;
            this.FlatStyle = FlatStyle.Flat;
            // This goes through the ForeColor override, so textColor also becomes white.
            this.ForeColor = Color.White;
            this.Height = 35;
            this.RegisterEvents();
        }
        #endregion

        // methods
        #region Methods
        private void Event_DrawItem(object sender, DrawItemEventArgs e)
        {
            // The background is painted before the index check, so an empty slot (index -1) is
            // still cleared.
            e.DrawBackground();
            if (e.Index < 0)
            {
                return;
            }

            Brush brush = Brushes.Black;
            Font font = this.Font;

            // Convert.ToString turns each item into text, so a null item draws as an empty string.
            e.Graphics.DrawString(Convert.ToString(this.Items[e.Index]), font, brush, e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        public new void Dispose() { base.Dispose(); }

        public new void BeginInit() { }
        /// <summary>
        /// Clears any text highlight left over once initialization finishes.
        /// </summary>
        public new void EndInit() { this.SelectionLength = 0; }

        public void RegisterEvents()
        {
            this.UnregisterEvents();
            this.DrawItem += new DrawItemEventHandler(this.Event_DrawItem);
        }

        public bool UnregisterEvents()
        {
            bool ok = false;
            try
            {
                ok = true;
            }
            catch
            {

            }
            return ok;
        }
        #endregion

        // properties
        #region Properties
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color onHoverColor { get => hoverColor; set => hoverColor = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color OnHoverColor { get => hoverColor; set => hoverColor = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color OnHoverTextColor { get => onHoverTextColor; set => onHoverTextColor = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NomalColor { get => BackColor; set { } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color Activecolor { get => BackColor; set { BackColor = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BorderRadius
        {
            get
            {
                return borderRadius;
            }
            set
            {
                borderRadius = value;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DisabledColor { get => disabledColor; set => disabledColor = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color Textcolor { get => ForeColor; set { this.ForeColor = value; textColor = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor { get => textColor; set { base.ForeColor = value; textColor = value; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set { if (value == Color.Transparent) { value = Color.Silver; } base.BackColor = value; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Font TextFont { get => Font; set => Font = value; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int selectedIndex { get => base.SelectedIndex; set { base.SelectedIndex = value; this.SelectionStart = 0; this.SelectionLength = 0; } }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active { get => isActive; set => isActive = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTab { get => isTab; set => isTab = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool selected { get => isSelected; set => isSelected = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Zoom { get => zoom; set => zoom = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AutoValidate AutoValidate { get => autoValidate; set => autoValidate = value; }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PictureBoxSizeMode SizeMode { get => sizeMode; set => sizeMode = value; }
        #endregion

        // events
        #region Events
        public event EventHandler OnValueChanged;
        #endregion

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // A radius of zero keeps whatever Region the control already has.
            if (borderRadius != 0)
            {
                // The rectangle covers the full Width and Height; with the defaults (35 high,
                // radius 2), each corner is cut by a 2-by-2 ellipse.
                IntPtr hRgn = CreateRoundRectRgn(0, 0, Width, Height, borderRadius, borderRadius);
                Region oldRegion = Region;
                Region = Region.FromHrgn(hRgn);
                // The managed Region holds its own copy, so the GDI handle must be deleted here,
                // or every paint would leak one.
                DeleteObject(hRgn);
                // The previous Region is disposed only after the new one is assigned, so the
                // control never refers to a disposed region.
                oldRegion?.Dispose();
            }
        }
    }
}
