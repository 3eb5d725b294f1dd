/*
 * Wraps a MaskedTextBox inside a panel that is clipped to a rounded rectangle and paints its own
 * rounded fill and border. The inner box is docked to fill the panel's padding, and the text,
 * font, color and mask properties are forwarded to it. Focus events only trigger a repaint, and
 * OnPaint picks the accent border color while the inner box has focus or UseAccentColor is set.
 * Text notifications reach ContentChanged only after HookTextChanged or TryHookTextChanged
 * subscribes the handler, and SuspendTextSync then upper-cases the text on each notification.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorleNor
{
    [System.ComponentModel.ToolboxItem(false)]
    internal class RoundedMaskedTextPanel : PanelEx
    {
        /// <summary>
        /// Replacing this box through InnerMaskBox does not move the event subscriptions or the
        /// Controls entry made in the constructor; they stay on the original instance.
        /// </summary>
        private System.Windows.Forms.MaskedTextBox innerMaskBox = new System.Windows.Forms.MaskedTextBox();
        private bool useAccentColor;
        private bool suspendTextSync;
        /// <summary>
        /// Zero until CornerRadius is set, which makes CreateRoundedPath return a plain rectangle
        /// for both the clip region and the painting.
        /// </summary>
        private int cornerRadius;

        public event System.EventHandler ContentChanged;

        private System.Drawing.Color normalColor = System.Drawing.Color.White;
        private System.Drawing.Color accentColor = System.Drawing.Color.WhiteSmoke;
        /// <summary>
        /// Starts at 2, but the constructor lowers it to 1, so new instances draw a one-pixel
        /// border.
        /// </summary>
        private int borderWidth = 2;
        
        public RoundedMaskedTextPanel()
        {
            this.DoubleBuffered = true;
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.borderWidth = 1;
            this.SizeChanged += new System.EventHandler(this.HandleSizeChanged);
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.InnerMaskBox.AutoSize = false;
            this.InnerMaskBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The font is set on the inner box directly, bypassing the Font property, so padding
            // is adjusted explicitly next; at 12 points that gives Padding 6.
            this.InnerMaskBox.Font = new System.Drawing.Font(StringResources.GetString(71345), 12F);
            this.AdjustPaddingToFont();
            this.InnerMaskBox.Dock = System.Windows.Forms.DockStyle.Fill;
            // Enter, Leave and LostFocus only invalidate, so the border switches between accent
            // and normal color as focus moves.
            this.InnerMaskBox.Enter += new System.EventHandler(this.OnInnerFocusChanged);
            this.InnerMaskBox.Leave += new System.EventHandler(this.OnInnerFocusChanged);
            this.InnerMaskBox.LostFocus += new System.EventHandler(this.OnInnerFocusChanged);
            this.InnerMaskBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.Controls.Add(this.InnerMaskBox);
            // Applies the clip once at construction; with cornerRadius still 0 it is rectangular,
            // and HandleSizeChanged rebuilds it after later resizes.
            this.UpdateRegion();
        }

        private void HandleSizeChanged(object a, System.EventArgs b)
        {
            this.UpdateRegion();
        }

        private void UpdateRegion()
        {
            // A zero or negative size is skipped, leaving the previous Region in place.
            if (this.Width <= 0 || this.Height <= 0) return;
            System.Drawing.Rectangle e = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            // The region uses the full Width and Height, while OnPaint draws on a rectangle one
            // pixel smaller, so the painted edge lies just inside the clip.
            System.Drawing.Drawing2D.GraphicsPath f = CreateRoundedPath(e, cornerRadius);
            try { this.Region = new System.Drawing.Region(f); }
            finally { if (f != null) f.Dispose(); }
        }

        /// <summary>
        /// Builds one closed figure of four quarter arcs traced clockwise from the top-left corner;
        /// GraphicsPath joins consecutive arcs with straight lines, which form the edges.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(System.Drawing.Rectangle stl, int stm)
        {
            System.Drawing.Drawing2D.GraphicsPath sto = new System.Drawing.Drawing2D.GraphicsPath();

            if (stm <= 0)
            {
                sto.AddRectangle(stl);
                sto.CloseFigure();
                return sto;
            }

            // The arc box side is the diameter capped by the shorter side: radius 10 on 100x30
            // gives min(20, 30) = 20, while radius 20 gives min(40, 30) = 30, making the short
            // ends full semicircles.
            int stn = Math.Min(stm * 2, Math.Min(stl.Width, stl.Height));

            System.Drawing.Rectangle stp = new System.Drawing.Rectangle(stl.Left, stl.Top, stn, stn);
            sto.AddArc(stp, 180, 90);
            stp.X = stl.Right - stn; sto.AddArc(stp, 270, 90);
            stp.Y = stl.Bottom - stn; sto.AddArc(stp, 0, 90);
            stp.X = stl.Left; sto.AddArc(stp, 90, 90);
            sto.CloseFigure();
            return sto;
        }

        /// <summary>
        /// Repaints, then subscribes OnInnerTextChanged to TextChanged; each call adds another
        /// subscription, so two calls raise ContentChanged twice per change.
        /// </summary>
        public void HookTextChanged()
        {
            this.Refresh();
            this.InnerMaskBox.TextChanged += new System.EventHandler(this.OnInnerTextChanged);
        }

        /// <summary>
        /// Subscribes the same handler to Validated instead, so ContentChanged follows validation
        /// of the inner box rather than each text change; returns true once subscribed and false if
        /// subscribing threw.
        /// </summary>
        public bool TryHookTextChanged()
        {
            bool stq = false;
            try { this.InnerMaskBox.Validated += new System.EventHandler(this.OnInnerTextChanged); stq = true; }
            catch { }
            return stq;
        }

        private void OnInnerFocusChanged(object a, System.EventArgs b)
        {
            this.Invalidate();
        }

        /// <summary>
        /// ContentChanged is raised with the inner box as sender and the original event args, not
        /// with this panel.
        /// </summary>
        private void OnInnerTextChanged(object a, System.EventArgs b)
        {
            // When SuspendTextSync is true the text is forced to upper case, and the saved
            // SelectionStart is restored with an empty selection so the caret returns to where it
            // was.
            if (this.suspendTextSync)
            {
                int selectionStart = this.innerMaskBox.SelectionStart;
                this.innerMaskBox.Text = this.innerMaskBox.Text.ToUpper();
                this.innerMaskBox.Select(selectionStart, 0);
            }

            if (this.ContentChanged != null)
            {
                this.ContentChanged(a, b);
            }
        }

        protected override void OnPaint(PaintEventArgs a)
        {
            base.OnPaint(a);
            Graphics j = a.Graphics;
            j.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Clearing with the parent's color paints the area outside the rounded shape, so
            // antialiased corners blend into the parent.
            Color l = (this.Parent != null) ? this.Parent.BackColor : SystemColors.Control;
            j.Clear(l);

            Color m;
            if (this.InnerMaskBox.Focused || this.useAccentColor) m = this.accentColor;
            else m = this.normalColor;

            // Width and height are reduced by one so the right and bottom path edges fall on
            // visible pixels.
            Rectangle n = new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1);
            // The fill uses the inner box's back color so the padding ring matches the editor
            // area.
            using (GraphicsPath o = CreateRoundedPath(n, this.cornerRadius))
            using (SolidBrush p = new SolidBrush(this.InnerBackColor))
            {
                j.FillPath(p, o);
            }

            // A pen strokes centered on the path, so the border is inset by half its width rounded
            // up: width 1 or 2 gives 1, width 3 gives 2.
            var q = (int)Math.Ceiling(borderWidth / 2.0);
            Rectangle r = Rectangle.Inflate(n, -q, -q);
            // The radius shrinks by the same inset so the border follows the fill's curve; it is
            // clamped at 0, which gives square corners.
            int s = Math.Max(0, this.cornerRadius - q);
            using (GraphicsPath t = CreateRoundedPath(r, s))
            using (Pen u = new Pen(m, borderWidth))
            {
                j.DrawPath(u, t);
            }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.MaskedTextBox InnerMaskBox
        {
            get { return this.innerMaskBox; }
            set { this.innerMaskBox = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool UseAccentColor
        {
            get { return this.useAccentColor; }
            set { this.useAccentColor = value; }
        }

        /// <summary>
        /// NormalColor and AccentColor also copy the value into the panel's BackColor, while
        /// AccentColorSilent changes only the border color used by OnPaint.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Color NormalColor
        {
            get { return this.normalColor; }
            set { this.BackColor = value; this.normalColor = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Color AccentColor
        {
            get { return this.accentColor; }
            set { this.BackColor = value; this.accentColor = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Color AccentColorSilent
        {
            get { return this.accentColor; }
            set { this.accentColor = value; }
        }

        /// <summary>
        /// Text, ForeColor and Font read and write the inner box, so the panel holds no separate
        /// values for them.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get { return this.innerMaskBox.Text; }
            set { this.innerMaskBox.Text = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.HorizontalAlignment TextAlignment
        {
            get { return this.InnerMaskBox.TextAlign; }
            set { this.InnerMaskBox.TextAlign = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Color InnerBackColor
        {
            get { return this.innerMaskBox.BackColor; }
            set { this.innerMaskBox.BackColor = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Color ForeColor
        {
            get { return this.innerMaskBox.ForeColor; }
            set { this.innerMaskBox.ForeColor = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override System.Drawing.Font Font
        {
            get { return this.innerMaskBox.Font; }
            set
            {
                this.innerMaskBox.Font = value;
                this.AdjustPaddingToFont();
            }
        }

        /// <summary>
        /// Padding shrinks as the font grows: below 12 points 8, below 16 points 6, below 20 points
        /// 4, below 24 points 2; at 24 points or more the current padding is kept, so 14 points
        /// gives 6.
        /// </summary>
        private void AdjustPaddingToFont()
        {
            float swx = this.innerMaskBox.Font.Size;
            if (swx < 12)
                this.Padding = new System.Windows.Forms.Padding(8);
            else if (swx < 16)
                this.Padding = new System.Windows.Forms.Padding(6);
            else if (swx < 20)
                this.Padding = new System.Windows.Forms.Padding(4);
            else if (swx < 24)
                this.Padding = new System.Windows.Forms.Padding(2);
        }


        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Windows.Forms.BorderStyle InnerBorderStyle
        {
            get { return this.innerMaskBox.BorderStyle; }
            set { this.innerMaskBox.BorderStyle = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool InsertKeyMode
        {
            // True forces overwrite typing; false leaves the inner box on its default insert mode.
            get { return this.InnerMaskBox.InsertKeyMode == System.Windows.Forms.InsertKeyMode.Overwrite; }
            set { this.InnerMaskBox.InsertKeyMode = value ? System.Windows.Forms.InsertKeyMode.Overwrite : System.Windows.Forms.InsertKeyMode.Default; }
        }

        /// <summary>
        /// The getter returns the Mask pattern itself; the setter configures the inner box and then
        /// assigns that mask.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public string UnmaskedText
        {
            get { return this.InnerMaskBox.Mask; }
            set
            {
                // With ExcludePromptAndLiterals, the inner box's Text holds only the typed
                // characters, without literals or prompt characters; a space PromptChar makes
                // unfilled positions look blank.
                this.InnerMaskBox.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
                this.InnerMaskBox.ResetOnPrompt = true;
                this.InnerMaskBox.PromptChar = ' ';
                this.InnerMaskBox.Mask = value;
            }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int CornerRadius
        {
            get { return this.cornerRadius; }
            set
            {
                // Rebuilds the clip region first, then invalidates so the fill and border are
                // redrawn with the new radius.
                this.cornerRadius = value;
                this.UpdateRegion();
                this.Invalidate();
            }
        }

        /// <summary>
        /// No repaint is requested here, so a new width shows on the next paint.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int BorderWidth
        {
            get { return this.borderWidth; }
            set { this.borderWidth = value; }
        }

        /// <summary>
        /// Both size getters report the panel's own size; the setters size the inner box and then
        /// the panel, and a changed panel size rebuilds the clip through HandleSizeChanged.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public int ContentHeight
        {
            get { return this.Height; }
            set { this.InnerMaskBox.Height = value; this.Height = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public System.Drawing.Size ContentSize
        {
            get { return this.Size; }
            set { this.InnerMaskBox.Size = value; this.Size = value; }
        }

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool ReadOnly
        {
            get { return this.InnerMaskBox.ReadOnly; }
            set { this.InnerMaskBox.ReadOnly = value; }
        }

        /// <summary>
        /// Has an effect only once a handler is hooked, because upper-casing happens inside
        /// OnInnerTextChanged.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public bool SuspendTextSync
        {
            get { return this.suspendTextSync; }
            set { this.suspendTextSync = value; }
        }
    }

}
