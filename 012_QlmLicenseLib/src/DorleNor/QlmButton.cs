/*
 * A flat WinForms button that draws its own rounded outline, and a layered glow while the mouse is
 * over it. OnPaint hands off to PaintButton. PaintButton either lets the base Button draw the
 * content or lays out a centered image and text itself. It then rebuilds the control's window
 * Region only when the size or radius has changed, and finally strokes the border. The mouse enter
 * and leave handlers set _isHovered, swap ForeColor and invalidate, so the next paint picks the
 * hover colors. CreateRoundedPath supplies the same geometry for both the Region and the strokes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DorleNor {
	[ToolboxItem(false)]
	public class QlmButton : Button, ISupportInitialize, IDisposable {
		/// <summary>
		/// Set only by the mouse enter and leave handlers; PaintButton reads it to choose the glow
		/// and the border color.
		/// </summary>
		private bool _isHovered;
		private bool _active;
		private System.Drawing.Image _iconImageRight;
		private System.Drawing.Image _iconImageRightSelected;
		private double _iconZoom;
		private System.Drawing.Image _iconImageSelected;
		private double _iconRightZoom;
		private int _iconMarginRight;
		private bool _iconVisible;
		private bool _iconRightVisible;
		private System.Drawing.Color _iconColor;
		private int _iconMarginLeft;
		private string _buttonText;
		private bool _isTab;
		private bool _selected;
		private int _zoom;
		private System.Drawing.Image _imageActive;
		private AutoValidate _autoValidate;
		private PictureBoxSizeMode _sizeMode;
		private bool _centerImageAndText;

		[DllImport("Gdi32.dll", EntryPoint = "CreateRoundRectRgn")]
		private static extern nint CreateRoundRectRgn(int nLeftRect, int nTopRect, int nRightRect, int nBottomRect, int nWidthEllipse, int nHeightEllipse);

		public event System.EventHandler OnValueChanged;

		private System.Drawing.Color _defaultColor = BackColorProvider.tdo();
		private System.Drawing.Color _borderColor = BackColorProvider.tdo();
		private System.Drawing.Color _onHoverColor = BackColorProvider.tdo();
		private System.Drawing.Color _onHoverTextColor = ColorFactory.tew();
		private System.Drawing.Color _textColor = BackColorProvider.tdo();
		private System.Drawing.Color _normalColor = BackColorProvider.tdo();
		private System.Drawing.Color _disabledColor = BackColorProvider.tdo();
		/// <summary>
		/// Passed to CreateRoundedPath, which uses it as the width and height of each corner arc,
		/// so the value acts as a diameter rather than a radius.
		/// </summary>
		private int _borderRadius = 2;
		/// <summary>
		/// Horizontal space between image and text in the centered layout, applied only when both
		/// are present.
		/// </summary>
		private int _iconTextGap = 10;
		/// <summary>
		/// Together with _lastRegionRadius, records the size and radius the current Region was
		/// built from, so PaintButton rebuilds it only when either changes.
		/// </summary>
		private Size _lastRegionSize = Size.Empty;
		/// <summary>
		/// -1 differs from any radius a caller is likely to set, so the first paint of a sized
		/// control always builds the Region.
		/// </summary>
		private int _lastRegionRadius = -1;

		public QlmButton() {
			// UserPaint with double buffering routes all drawing through OnPaint without flicker,
			// and ResizeRedraw forces a repaint on resize so the Region check in PaintButton runs
			// again.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			FlatStyle = FlatStyle.Flat;
			TextImageRelation = TextImageRelation.ImageBeforeText;
			// A zero flat border stops the base class from drawing its own frame; PaintButton
			// strokes the rounded border instead.
			FlatAppearance.BorderSize = 0;
			BackColor = ColorFactory.tew();
			// Matching the over and down colors to BackColor stops the flat style from tinting the
			// background on hover or press, so the glow is the only hover feedback.
			FlatAppearance.MouseOverBackColor = BackColor;
			FlatAppearance.MouseDownBackColor = BackColor;
			RegisterEvents();
		}

		/// <summary>
		/// Keeps the flat hover and press colors equal to BackColor after every change, including
		/// changes made through Normalcolor and Activecolor.
		/// </summary>
		protected override void OnBackColorChanged(System.EventArgs e) {
			base.OnBackColorChanged(e);
			FlatAppearance.MouseOverBackColor = BackColor;
			FlatAppearance.MouseDownBackColor = BackColor;
		}

		public void Dispose() {
			base.Dispose();
		}


		/// <summary>
		/// Empty, so ISupportInitialize calls from a designer have no effect on this control.
		/// </summary>
		public void BeginInit() {
		}

		public void EndInit() {
		}

		/// <summary>
		/// Called from the constructor to attach the hover handlers.
		/// </summary>
		public void RegisterEvents() {
			UnregisterEvents();
			MouseEnter += new EventHandler(OnButtonMouseEnter);
			MouseLeave += new EventHandler(OnButtonMouseLeave);
		}

		public bool UnregisterEvents() {
			bool result = false;
			try {
				result = true;
			} catch {
			}

			return result;
		}

		/// <summary>
		/// Swaps in the hover text color and repaints so PaintButton draws the glow.
		/// </summary>
		private void OnButtonMouseEnter(object a, EventArgs b) {
			_isHovered = true;
			ForeColor = OnHoverTextColor;
			Invalidate();
		}

		/// <summary>
		/// Restores _textColor, which only the Textcolor setter updates, so a ForeColor assigned
		/// directly is replaced here after the next hover.
		/// </summary>
		private void OnButtonMouseLeave(object a, EventArgs b) {
			_isHovered = false;
			ForeColor = _textColor;
			Invalidate();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color OnHovercolor {
			get {
				return _onHoverColor;
			}
			set {
				_onHoverColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color BorderColor {
			get {
				return _borderColor;
			}
			// Reapplies the flat style with a zero border so only the custom outline shows; it
			// does not invalidate, so the new color appears on the next paint.
			set {
				_borderColor = value;
				try {
					FlatStyle = FlatStyle.Flat;
					FlatAppearance.BorderSize = 0;
				} catch {
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color OnHoverTextColor {
			get {
				return _onHoverTextColor;
			}
			set {
				_onHoverTextColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color Normalcolor {
			get {
				return BackColor;
			}
			// Stores _normalColor but the getter returns BackColor, so the two can differ once
			// BackColor is changed elsewhere.
			set {
				_normalColor = value;
				BackColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color Activecolor {
			get {
				return BackColor;
			}
			set {
				BackColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BorderRadius {
			get {
				return _borderRadius;
			}
			set {
				_borderRadius = value;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color DisabledColor {
			get {
				return _disabledColor;
			}
			set {
				_disabledColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color Textcolor {
			get {
				return ForeColor;
			}
			// Also updates _textColor so the mouse leave handler restores this color.
			set {
				ForeColor = value;
				_textColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Font TextFont {
			get {
				return Font;
			}
			set {
				Font = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Iconimage {
			get {
				return Image;
			}
			// Places the image on the left with centered text; padding of 5 is set only for a
			// non-null image, so clearing the image keeps the earlier padding.
			set {
				Image = value;
				ImageAlign = ContentAlignment.MiddleLeft;
				TextImageRelation = TextImageRelation.ImageBeforeText;
				TextAlign = ContentAlignment.MiddleCenter;
				if (value != null) {
					Padding = new Padding(5, 5, 5, 5);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active {
			get {
				return _active;
			}
			set {
				_active = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Iconimage_right {
			get {
				return _iconImageRight;
			}
			set {
				_iconImageRight = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Iconimage_right_Selected {
			get {
				return _iconImageRightSelected;
			}
			set {
				_iconImageRightSelected = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double IconZoom {
			get {
				return _iconZoom;
			}
			set {
				_iconZoom = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image Iconimage_Selected {
			get {
				return _iconImageSelected;
			}
			set {
				_iconImageSelected = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double IconRightZoom {
			get {
				return _iconRightZoom;
			}
			set {
				_iconRightZoom = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IconMarginRight {
			get {
				return _iconMarginRight;
			}
			set {
				_iconMarginRight = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IconVisible {
			get {
				return _iconVisible;
			}
			set {
				_iconVisible = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IconRightVisible {
			get {
				return _iconRightVisible;
			}
			set {
				_iconRightVisible = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Color Iconcolor {
			get {
				return _iconColor;
			}
			set {
				_iconColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IconMarginLeft {
			get {
				return _iconMarginLeft;
			}
			set {
				_iconMarginLeft = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ButtonText {
			get {
				return _buttonText;
			}
			set {
				_buttonText = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsTab {
			get {
				return _isTab;
			}
			set {
				_isTab = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool selected {
			get {
				return _selected;
			}
			set {
				_selected = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Zoom {
			get {
				return _zoom;
			}
			set {
				_zoom = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Drawing.Image ImageActive {
			get {
				return _imageActive;
			}
			set {
				_imageActive = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoValidate AutoValidate {
			get {
				return _autoValidate;
			}
			set {
				_autoValidate = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PictureBoxSizeMode SizeMode {
			get {
				return _sizeMode;
			}
			set {
				_sizeMode = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CenterImageAndText {
			get {
				return _centerImageAndText;
			}
			set {
				_centerImageAndText = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IconTextGap {
			get {
				return _iconTextGap;
			}
			set {
				_iconTextGap = value;
			}
		}

		private void RefreshButton(object a, EventArgs b) {
			Invalidate();
		}

		/// <summary>
		/// Invokes OnValueChanged with the given sender and arguments when at least one handler is
		/// attached.
		/// </summary>
		private void RaiseValueChanged(object a, EventArgs b) {
			if (OnValueChanged != null) {
				OnValueChanged(a, b);
			}
		}

		/// <summary>
		/// Replaces Button painting entirely; base.OnPaint runs only from PaintButton's
		/// non-centered branch.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pevent) {
			PaintButton(pevent);
		}

		private void PaintButton(PaintEventArgs a) {
			System.Drawing.Drawing2D.GraphicsPath regionPath = null;
			// Border stroke width; the glow pens scale it by 6, 3.5 and 1.75, giving widths of
			// about 11.1, 6.5 and 3.2.
			float num = 1.85f;
			// In the centered mode only the background comes from the base class, so the Button's
			// own image and text layout is skipped to avoid drawing them twice.
			if (CenterImageAndText && Image != null) {
				base.OnPaintBackground(a);
				PaintCenteredImageAndText(a);
			} else {
				base.OnPaint(a);
			}
			// Rebuilding on every paint would allocate a new Region each time; for example,
			// resizing from 100x30 to 120x30 triggers exactly one rebuild.
			if (_lastRegionSize != Size || _lastRegionRadius != _borderRadius) {
				System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, (float)Width, (float)Height);
				regionPath = CreateRoundedPath(bounds, _borderRadius);
				// The old region and regionPath are disposed once the new region is set.
				Region oldRegion = Region;
				Region = new Region(regionPath);
				if (oldRegion != null) {
					oldRegion.Dispose();
				}
				regionPath.Dispose();
				_lastRegionSize = Size;
				_lastRegionRadius = _borderRadius;
			}
			System.Drawing.Color color = _isHovered ? _onHoverColor : BorderColor;
			using (System.Drawing.Drawing2D.GraphicsPath path = CreateRoundedPath(new System.Drawing.RectangleF(0f, 0f, (float)Width, (float)Height), _borderRadius)) {
				// Three strokes from widest and faintest (alpha 50) to narrowest and strongest
				// (alpha 160) form the glow. The Region built from the same path clips everything
				// outside it, so only the inner half of each stroke is visible.
				if (_isHovered) {
					a.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					using (System.Drawing.Pen val = new Pen(System.Drawing.Color.FromArgb(50, _onHoverColor), num * 6f)) {
						a.Graphics.DrawPath(val, path);
					}
					using (System.Drawing.Pen val2 = new Pen(System.Drawing.Color.FromArgb(95, _onHoverColor), num * 3.5f)) {
						a.Graphics.DrawPath(val2, path);
					}
					using (System.Drawing.Pen val3 = new Pen(System.Drawing.Color.FromArgb(160, _onHoverColor), num * 1.75f)) {
						a.Graphics.DrawPath(val3, path);
					}
				}
				using (System.Drawing.Pen val4 = new Pen(color, num)) {
					// Inset alignment keeps the whole border stroke inside the path, so the Region
					// clip does not cut it in half.
					val4.Alignment = PenAlignment.Inset;
					a.Graphics.DrawPath(val4, path);
				}
			}
		}

		/// <summary>
		/// Measures the text without padding and sums image width, gap and text width, then starts
		/// the content at half the leftover client width. Image and text are each centered
		/// vertically on their own. For example, a client width of 200, a 24-pixel image, a gap of
		/// 10 and 80-pixel text give 114, so the image starts at x 43 and the text at x 77.
		/// </summary>
		private void PaintCenteredImageAndText(PaintEventArgs a) {
			System.Drawing.Graphics graphics = a.Graphics;
			System.Drawing.Image image = Image;
			string text = Text;
			System.Drawing.Size size = Size.Empty;
			if (!string.IsNullOrEmpty(text)) {
				size = TextRenderer.MeasureText(graphics, text, Font, new System.Drawing.Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
			}
			// With no text the gap is dropped, so a lone image is exactly centered.
			int gap = image != null && size.Width > 0 ? IconTextGap : 0;
			int contentWidth = (image != null ? image.Width : 0) + gap + size.Width;
			System.Drawing.Size size2 = ClientSize;
			// Integer division rounds toward zero; when the content is wider than the client area
			// x becomes negative and both ends are clipped.
			int x = (size2.Width - contentWidth) / 2;
			if (image != null) {
				size2 = ClientSize;
				int imageY = (size2.Height - image.Height) / 2;
				graphics.DrawImage(image, x, imageY, image.Width, image.Height);
				x += image.Width + gap;
			}
			if (!string.IsNullOrEmpty(text)) {
				size2 = ClientSize;
				int textY = (size2.Height - size.Height) / 2;
				TextRenderer.DrawText(graphics, text, Font, new Point(x, textY), ForeColor, TextFormatFlags.NoPadding);
			}
		}

		/// <summary>
		/// Builds a closed rounded rectangle inset by 2.75 on every side. Corner arcs have diameter
		/// b, which is raised to at least 1, and half of b joins the straight edges to the arc
		/// ends. For width 100 and b 20, the top edge runs from 12.75 to 87.25 and the top-left arc
		/// spans x 2.75 to 22.75.
		/// </summary>
		private GraphicsPath CreateRoundedPath(System.Drawing.RectangleF a, int b) {
			if (b < 1) {
				b = 1;
			}
			float num = 2.75f;
			float num2 = (float)b / 2f;
			System.Drawing.Drawing2D.GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddArc(a.X + num, a.Y + num, b, b, 180f, 90f);
			graphicsPath.AddLine(a.X + num2 + num, a.Y + num, a.Width - num2 - num, a.Y + num);
			graphicsPath.AddArc(a.X + a.Width - (float)b - num, a.Y + num, b, b, 270f, 90f);
			graphicsPath.AddLine(a.X + a.Width - num, a.Y + num2 + num, a.X + a.Width - num, a.Y + a.Height - num2 - num);
			graphicsPath.AddArc(a.X + a.Width - (float)b - num, a.Y + a.Height - (float)b - num, b, b, 0f, 90f);
			graphicsPath.AddLine(a.X + a.Width - num2 - num, a.Y + a.Height - num, a.X + num2 + num, a.Y + a.Height - num);
			graphicsPath.AddArc(a.X + num, a.Y + a.Height - (float)b - num, b, b, 90f, 90f);
			graphicsPath.AddLine(a.X + num, a.Y + a.Height - num2 - num, a.X + num, a.Y + num2 + num);
			graphicsPath.CloseFigure();
			return graphicsPath;
		}

		/// <summary>
		/// Preset values for BorderRadius; because it is used as an arc diameter, Standard 25
		/// yields corners of 12.5-pixel radius.
		/// </summary>
		public static class DefaultBorderRadius {
			public const int Small = 16;
			public const int Standard = 25;
			public const int Large = 60;
			public const int PopupFooter = 20;
			public const int PopupLarge = 40;
		}

		/// <summary>
		/// Bit values; All is 31, which also sets bit 1, a bit that no named member uses.
		/// </summary>
		private enum ButtonFlags : int {
			None = 0,
			Left = 2,
			Right = 4,
			Top = 8,
			Bottom = 16,
			All = 31,
		}
	}

}
