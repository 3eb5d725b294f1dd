/*
 * Implements a flat drop-down list control on top of QlmCustomComboBox that draws its own list
 * items, clips its window to a rounded rectangle on every paint, and raises OnValueChanged when
 * the selected value changes. The constructor sets the flat look and default text color, then
 * calls RegisterEvents to attach DrawHandler to DrawItem. The text color lives in
 * _OnHoverTextColor: the ForeColor override reads that field and its setter writes both the field
 * and the base property. EndInit selects the first entry once designer initialization is done.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using QlmLicenseLib;
using System.Security.Cryptography;
using IsUtils;

#endregion
namespace DorleNor
{
    [ToolboxItem(false)]
    public partial class QlmDropDown : QlmCustomComboBox, ISupportInitialize, IDisposable
    {
        /// <summary>
        /// The returned GDI region handle belongs to the caller and has to be freed with
        /// DeleteObject, which OnPaint does once it has built a managed Region from it.
        /// </summary>
        [DllImport("Gdi32.dll")]
        private static extern IntPtr CreateRoundRectRgn(
            int nLeftRect,     // x-coordinate of upper-left corner
            int nTopRect,      // y-coordinate of upper-left corner
            int nRightRect,    // x-coordinate of lower-right corner
            int nBottomRect,   // y-coordinate of lower-right corner
            int nWidthEllipse, // width of ellipse
            int nHeightEllipse // height of ellipse
        );

        [DllImport("Gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Raised from QlmDropDown_SelectedValueChanged with that handler's own sender and
        /// arguments passed through unchanged.
        /// </summary>
        public event EventHandler OnValueChanged;
        private Color _onHoverColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(239)))));
        private Color _onHoverBorderColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(239)))));
        private Color _onCtHoverColor = Color.White;
        /// <summary>
        /// ForeColor returns this field instead of base.ForeColor, so this field holds the text
        /// color the control reports.
        /// </summary>
        private Color _OnHoverTextColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(239)))));
        private Color _activeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(239)))));
        private Color _DisabledColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(174)))), ((int)(((byte)(239)))));
        /// <summary>
        /// Used as both the width and the height of the corner ellipse in OnPaint; a value of 0
        /// skips the rounded clipping entirely.
        /// </summary>
        private int radius = 2;

        public QlmDropDown()
        {
            this.DoubleBuffered = true;
            this.AutoAdjustItemHeight = true;
            this.DropDownButtonDisabledBorderStyle = ButtonBorderStyle.None;
            this.DropDownButtonNormalBorderStyle = ButtonBorderStyle.None;
            this.ButtonState = QlmComboBoxButtonState.Flat;
            this.ButtonDisabledState = QlmComboBoxButtonState.Flat;
            this.FlatStyle = FlatStyle.Flat;
            // The assignment goes through the ForeColor override, so it sets both base.ForeColor
            // and _OnHoverTextColor.
            this.ForeColor = Color.FromArgb(113, 128, 147);
            this.ArrowWidth = 35;
            this.RegisterEvents();
        }

        /// <summary>
        /// The Index check matters: DrawItem can arrive with e.Index of -1 when there is no item to
        /// draw. The background is still painted, and the method returns before Items is indexed.
        /// Items are drawn as ToString() text in black with the control's Font inside e.Bounds,
        /// followed by the focus rectangle.
        /// </summary>
        void DrawHandler(object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index < 0)
                return;
            Brush brush = Brushes.Black;
            Font font = this.Font;
            e.Graphics.DrawString(Items[e.Index].ToString(), font, brush, e.Bounds, StringFormat.GenericDefault);
            e.DrawFocusRectangle();
        }

        public void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Left empty; only EndInit does work in the ISupportInitialize pair.
        /// </summary>
        public void BeginInit()
        {

        }

        public void EndInit()
        {
            // Runs after designer initialization and selects the first entry, when the designer
            // gave it entries (a page may add them after InitializeComponent).
            if (Items.Count > 0)
                SelectedIndex = 0;
        }

        public void RegisterEvents()
        {
            // UnregisterEvents runs before the handler is attached, so any detach logic placed
            // there comes first.
            this.UnregisterEvents();
            this.DrawItem += new DrawItemEventHandler(DrawHandler);
        }

        public bool UnregisterEvents()
        {
            // Returns true with the current body.
            bool success = false;
            try
            {
                success = true;
            }
            catch
            {
            }
            return success;
        }
        /// <summary>
        /// On focus, the background takes _onHoverBorderColor and the text takes GetBackColor().
        /// </summary>
        private void QlmDropDown_OnGotFocus(object sender, EventArgs e)
        {
            this.BackColor = _onHoverBorderColor;
            this.ForeColor = GetBackColor();
        }

        #region QlmControl Events

        /// <summary>
        /// Mouse enter and mouse leave apply the same pair, _activeColor and _OnHoverTextColor.
        /// Because the ForeColor setter writes the field back, the stored text color stays
        /// unchanged.
        /// </summary>
        private void QlmDropDown_OnMouseEnter(object sender, EventArgs e)
        {
            this.BackColor = _activeColor;
            this.ForeColor = _OnHoverTextColor;
        }

        private void QlmDropDown_OnMouseLeave(object sender, EventArgs e)
        {
            this.BackColor = _activeColor;
            this.ForeColor = _OnHoverTextColor;
        }

        /// <summary>
        /// Applies the same colors as QlmDropDown_OnGotFocus.
        /// </summary>
        private void QlmDropDown_OnLeave(object sender, EventArgs e)
        {
            this.BackColor = _onHoverBorderColor;
            this.ForeColor = GetBackColor();
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// onHoverColor and OnHoverColor are two names for the same _onHoverColor field.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color onHoverColor
        {
            get { return _onHoverColor; }
            set { _onHoverColor = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color OnHoverColor
        {
            get { return _onHoverColor; }
            set { _onHoverColor = value; }
        }

        /// <summary>
        /// An auto-property that is kept apart from the _OnHoverTextColor field.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color OnHoverTextColor { get; set; }

        /// <summary>
        /// Example: setting Red makes base.ForeColor Red and _OnHoverTextColor Red, and the getter
        /// then returns Red.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get { return _OnHoverTextColor; }
            set
            {
                base.ForeColor = value;
                _OnHoverTextColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                // Only a value equal to Color.FromArgb(0, 0, 0, 0) becomes white; any other color,
                // including other transparent ones, is passed on as given.
                if (value == Color.FromArgb(0, 0, 0, 0)) value = Color.White;
                base.BackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color NomalColor
        {
            get { return this.BackColor; }
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color Activecolor
        {
            // Writes through the BackColor override, so the transparent-to-white rule applies here
            // as well.
            get { return this.BackColor; }
            set
            {
                BackColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int BorderRadius
        {
            // Reads and writes the same radius field that OnPaint uses.
            get { return radius; }
            set { radius = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color DisabledColor
        {
            get { return _DisabledColor; }
            set { _DisabledColor = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color Textcolor
        {
            // The ForeColor setter already updates _OnHoverTextColor, so the second assignment
            // leaves it unchanged.
            get { return this.ForeColor; }
            set
            {
                this.ForeColor = value;
                _OnHoverTextColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new Font TextFont
        {
            get { return this.Font; }
            set { this.Font = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int selectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                base.SelectedIndex = value;
                this.SelectionLength = 0;
                SelectedIndex = 0;
            }
        }

        #endregion
        /// <summary>
        /// These properties only store their values; nothing in this class reads them.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Active { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsTab { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool selected { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Zoom { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AutoValidate AutoValidate { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PictureBoxSizeMode SizeMode { get; set; }

        private void QlmDropDown_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Invalidating causes a repaint, which runs OnPaint and rebuilds the rounded region.
            this.Invalidate();
        }

        private void QlmDropDown_SelectedValueChanged(object sender, EventArgs e)
        {
            // Guards against raising the event when nothing has subscribed.
            if (OnValueChanged != null)
                OnValueChanged(sender, e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The base painting runs before the clip region is replaced.
            base.OnPaint(pevent);

            if (radius != 0)
            {
                // Example: on a 120x30 control with BorderRadius 2, the region spans (0,0) to
                // (120,30) with 2x2 ellipses at the corners. Region.FromHrgn builds a managed
                // Region from the handle, after which the GDI handle is freed. The previous Region
                // is disposed only after the new one has been assigned.
                IntPtr ptr = CreateRoundRectRgn(0, 0, this.Width, this.Height, BorderRadius, BorderRadius);
                Region oldRegion = this.Region;
                this.Region = Region.FromHrgn(ptr);
                DeleteObject(ptr);
                if (oldRegion != null)
                    oldRegion.Dispose();
            }
        }
    }
}
