/*
 * A rounded WinForms button that paints its own outline, hover glow and, optionally, a centred
 * image-and-text layout over the standard Button drawing. OnPaint paints the content first, then
 * clips the control to a rounded Region and strokes the border along the same path.
 * CreateRoundedPath builds both shapes. The Region is rebuilt only when the size or radius
 * changes. Hover state comes from the MouseEnter and MouseLeave handlers, which are attached only
 * by RegisterEvents. Most of the public properties just store values, so changing them does not
 * repaint the button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorleNor
{
	[ToolboxItem(false)]
	public partial class QlmButton : Button, ISupportInitialize, IDisposable
	{
		/// <summary>
		/// Preset values for BorderRadius. CreateRoundedPath uses the radius as the width and
		/// height of each corner arc's bounding square, so Standard (25) gives corners drawn on a
		/// 25-pixel square.
		/// </summary>
		public static class DefaultBorderRadius
		{
			public const int Small = 16;
			public const int Standard = 25;
			public const int Large = 60;
			public const int PopupFooter = 20;
			public const int PopupLarge = 40;
		}

		public event EventHandler OnValueChanged;

		private Color borderColor = Color.Empty;

		private Color onHoverColor = Color.Empty;

		private Color onHoverTextColor = Color.White;

		private Color textColor = Color.Empty;

		private Color normalColor = Color.Empty;

		private Color disabledColor = Color.Empty;

		private int borderRadius = 2;

		private bool isHovered;

		private bool active;

		private Image iconImageRight;

		private Image iconImageRightSelected;

		private double iconZoom;

		private Image iconImageSelected;

		private double iconRightZoom;

		private int iconMarginRight;

		private bool iconVisible;

		private bool iconRightVisible;

		private Color iconColor;

		private int iconMarginLeft;

		private string buttonText;

		private bool isTab;

		private bool isSelected;

		private int zoom;

		private Image imageActive;

		private AutoValidate autoValidate;

		private PictureBoxSizeMode sizeMode;

		private bool centerImageAndText;

		private int iconTextGap = 10;

		/// <summary>
		/// These two fields cache the size and radius the current Region was built for. They start
		/// as Size.Empty and -1 so that the first paint always builds a Region.
		/// </summary>
		private Size lastRegionSize = Size.Empty;

		private int lastRegionRadius = -1;

		public QlmButton()
		{
			// UserPaint plus AllPaintingInWmPaint route all drawing through OnPaint, and
			// OptimizedDoubleBuffer avoids flicker from the several passes per paint. ResizeRedraw
			// repaints on resize, which also refreshes the Region.
			base.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, value: true);
			FlatStyle = FlatStyle.Flat;
			TextImageRelation = TextImageRelation.ImageBeforeText;
			FlatAppearance.BorderSize = 0;
			BackColor = Color.White;
			// Setting the flat hover and press colours to BackColor keeps the built-in flat
			// shading invisible, so only the painted glow signals hover.
			FlatAppearance.MouseOverBackColor = BackColor;
			FlatAppearance.MouseDownBackColor = BackColor;
			UpdateStyles();
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			// BackColor can change after construction (for example through Normalcolor or
			// Activecolor), so the flat hover and press colours are resynced here. Otherwise the
			// old colour would flash on hover or press.
			FlatAppearance.MouseOverBackColor = BackColor;
			FlatAppearance.MouseDownBackColor = BackColor;
		}

		public void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// These ISupportInitialize members let initialization code bracket property setup, but
		/// here they do no work.
		/// </summary>
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		/// <summary>
		/// The constructor attaches no mouse handlers, so hover glow and hover text colour appear
		/// only after this method runs.
		/// </summary>
		public void RegisterEvents()
		{
			UnregisterEvents();
			MouseEnter += HandleMouseEnter;
			MouseLeave += HandleMouseLeave;
		}

		public bool UnregisterEvents()
		{
			try
			{
				return true;
			}
			catch
			{
			}
			return false;
		}

		private void HandleMouseEnter(object sender, EventArgs e)
		{
			// The hover flag is read by PaintButton, and Invalidate triggers the repaint that
			// draws or removes the glow.
			isHovered = true;
			ForeColor = OnHoverTextColor;
			Invalidate();
		}

		private void HandleMouseLeave(object sender, EventArgs e)
		{
			isHovered = false;
			// This restores the colour last given through Textcolor. If Textcolor was never set,
			// textColor is Color.Empty, which makes WinForms fall back to the ambient ForeColor.
			ForeColor = textColor;
			Invalidate();
		}

		/// <summary>
		/// Hidden stops the designer from writing this and the other Hidden properties into
		/// generated code, so they must be set at runtime.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color OnHovercolor
		{
			get
			{
				return onHoverColor;
			}
			set
			{
				onHoverColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
				// Re-forcing Flat style with zero border size keeps the native button border from
				// drawing beside the rounded border that PaintButton strokes. Any exception from
				// this is swallowed.
				try
				{
					FlatStyle = FlatStyle.Flat;
					FlatAppearance.BorderSize = 0;
				}
				catch
				{
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color OnHoverTextColor
		{
			get
			{
				return onHoverTextColor;
			}
			set
			{
				onHoverTextColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color Normalcolor
		{
			// The getter returns BackColor rather than the stored field, so a later Activecolor
			// assignment also changes what this getter returns.
			get
			{
				return BackColor;
			}
			set
			{
				normalColor = value;
				BackColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color Activecolor
		{
			get
			{
				return BackColor;
			}
			set
			{
				BackColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int BorderRadius
		{
			get
			{
				return borderRadius;
			}
			set
			{
				// Invalidate makes PaintButton notice that borderRadius no longer matches
				// lastRegionRadius, so it rebuilds the Region.
				borderRadius = value;
				Invalidate();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color DisabledColor
		{
			get
			{
				return disabledColor;
			}
			set
			{
				disabledColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color Textcolor
		{
			get
			{
				return ForeColor;
			}
			set
			{
				ForeColor = value;
				textColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Font TextFont
		{
			get
			{
				return Font;
			}
			set
			{
				Font = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Iconimage
		{
			get
			{
				return Image;
			}
			set
			{
				Image = value;
				ImageAlign = ContentAlignment.MiddleLeft;
				TextImageRelation = TextImageRelation.ImageBeforeText;
				TextAlign = ContentAlignment.MiddleCenter;
				// The 5-pixel padding is applied only when an image is given. Clearing the image
				// leaves whatever padding was last set.
				if (value != null)
				{
					Padding = new Padding(5, 5, 5, 5);
				}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				active = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Iconimage_right
		{
			get
			{
				return iconImageRight;
			}
			set
			{
				iconImageRight = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Iconimage_right_Selected
		{
			get
			{
				return iconImageRightSelected;
			}
			set
			{
				iconImageRightSelected = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double IconZoom
		{
			get
			{
				return iconZoom;
			}
			set
			{
				iconZoom = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Iconimage_Selected
		{
			get
			{
				return iconImageSelected;
			}
			set
			{
				iconImageSelected = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double IconRightZoom
		{
			get
			{
				return iconRightZoom;
			}
			set
			{
				iconRightZoom = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IconMarginRight
		{
			get
			{
				return iconMarginRight;
			}
			set
			{
				iconMarginRight = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IconVisible
		{
			get
			{
				return iconVisible;
			}
			set
			{
				iconVisible = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IconRightVisible
		{
			get
			{
				return iconRightVisible;
			}
			set
			{
				iconRightVisible = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Color Iconcolor
		{
			get
			{
				return iconColor;
			}
			set
			{
				iconColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IconMarginLeft
		{
			get
			{
				return iconMarginLeft;
			}
			set
			{
				iconMarginLeft = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ButtonText
		{
			get
			{
				return buttonText;
			}
			set
			{
				buttonText = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsTab
		{
			get
			{
				return isTab;
			}
			set
			{
				isTab = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool selected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Zoom
		{
			get
			{
				return zoom;
			}
			set
			{
				zoom = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image ImageActive
		{
			get
			{
				return imageActive;
			}
			set
			{
				imageActive = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AutoValidate AutoValidate
		{
			get
			{
				return autoValidate;
			}
			set
			{
				autoValidate = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PictureBoxSizeMode SizeMode
		{
			get
			{
				return sizeMode;
			}
			set
			{
				sizeMode = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CenterImageAndText
		{
			get
			{
				return centerImageAndText;
			}
			set
			{
				centerImageAndText = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int IconTextGap
		{
			get
			{
				return iconTextGap;
			}
			set
			{
				iconTextGap = value;
			}
		}

		/// <summary>
		/// The base Button paint is called from PaintButton, not here, so that the centred layout
		/// can skip it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs pevent)
		{
			PaintButton(pevent);
		}

		private void PaintButton(PaintEventArgs e)
		{
			GraphicsPath regionPath = null;
			// This value is the outline pen width, and the three glow pen widths are multiples of
			// it.
			float num = 1.85f;
			if (CenterImageAndText && Image != null)
			{
				// Only the background comes from the base class here. Calling base.OnPaint as well
				// would draw the standard image and text under the custom centred layout.
				base.OnPaintBackground(e);
				PaintCenteredImageAndText(e);
			}
			else
			{
				base.OnPaint(e);
			}
			// Rebuilding a Region on every paint is avoided. The Region is recreated only after a
			// resize or a BorderRadius change, because those are what alter the path.
			if (lastRegionSize != Size || lastRegionRadius != borderRadius)
			{
				RectangleF rect = new RectangleF(0f, 0f, Width, Height);
				regionPath = CreateRoundedPath(rect, borderRadius);
				// Clips the control to the rounded shape so the corners outside the arcs show the
				// parent. The old region and regionPath are disposed once the new region is set.
				Region oldRegion = Region;
				Region = new Region(regionPath);
				if (oldRegion != null)
				{
					oldRegion.Dispose();
				}
				regionPath.Dispose();
				lastRegionSize = Size;
				lastRegionRadius = borderRadius;
			}
			// When hovered, the border is stroked in OnHovercolor. Otherwise it uses BorderColor,
			// which defaults to Color.Empty.
			Color color = ((!isHovered) ? BorderColor : onHoverColor);
			GraphicsPath borderPath = CreateRoundedPath(new RectangleF(0f, 0f, Width, Height), borderRadius);
			try
			{
				if (isHovered)
				{
					e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
					// The glow is three strokes drawn from widest and faintest to narrowest and
					// strongest. Widths are 11.1, 6.475 and 3.2375 pixels, with alpha 50, 95 and
					// 160. These pens are centred on the path, so the parts outside it fall
					// outside the Region built from the same path and are not shown.
					Pen outerGlowPen = new Pen(Color.FromArgb(50, onHoverColor), num * 6f);
					try
					{
						e.Graphics.DrawPath(outerGlowPen, borderPath);
					}
					finally
					{
						if (outerGlowPen != null)
						{
							outerGlowPen.Dispose();
						}
					}
					Pen middleGlowPen = new Pen(Color.FromArgb(95, onHoverColor), num * 3.5f);
					try
					{
						e.Graphics.DrawPath(middleGlowPen, borderPath);
					}
					finally
					{
						if (middleGlowPen != null)
						{
							middleGlowPen.Dispose();
						}
					}
					Pen innerGlowPen = new Pen(Color.FromArgb(160, onHoverColor), num * 1.75f);
					try
					{
						e.Graphics.DrawPath(innerGlowPen, borderPath);
					}
					finally
					{
						if (innerGlowPen != null)
						{
							innerGlowPen.Dispose();
						}
					}
				}
				Pen borderPen = new Pen(color, num);
				try
				{
					// Inset alignment keeps the whole 1.85-pixel stroke inside the path, so the
					// Region edge does not cut it in half.
					borderPen.Alignment = PenAlignment.Inset;
					e.Graphics.DrawPath(borderPen, borderPath);
				}
				finally
				{
					if (borderPen != null)
					{
						borderPen.Dispose();
					}
				}
			}
			finally
			{
				if (borderPath != null)
				{
					borderPath.Dispose();
				}
			}
		}

		private void PaintCenteredImageAndText(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			Image image = Image;
			string text = Text;
			Size textSize = Size.Empty;
			if (!string.IsNullOrEmpty(text))
			{
				// The unbounded proposed size keeps the text on one line. NoPadding is used both
				// here and in DrawText, so the measured width matches what is drawn.
				textSize = TextRenderer.MeasureText(graphics, text, Font, new Size(int.MaxValue, int.MaxValue), TextFormatFlags.NoPadding);
			}
			// The gap is used only when both an image and text are present, so a lone image or
			// lone text is centred exactly.
			int gap = ((image != null && textSize.Width > 0) ? IconTextGap : 0);
			int totalWidth = ((image != null) ? image.Width : 0) + gap + textSize.Width;
			Size clientSize = ClientSize;
			// Example: with a 200-wide client area, a 16-wide image, a gap of 10 and text 74 wide,
			// totalWidth is 100 and x is 50. The image is drawn at 50 and the text at 76. If the
			// content is wider than the client area, x goes negative and both sides are clipped.
			int x = (clientSize.Width - totalWidth) / 2;
			if (image != null)
			{
				clientSize = ClientSize;
				int imageY = (clientSize.Height - image.Height) / 2;
				// The image is drawn at its own pixel size. IconZoom and SizeMode are not applied
				// here.
				graphics.DrawImage(image, x, imageY, image.Width, image.Height);
				x += image.Width + gap;
			}
			if (!string.IsNullOrEmpty(text))
			{
				clientSize = ClientSize;
				int textY = (clientSize.Height - textSize.Height) / 2;
				TextRenderer.DrawText(graphics, text, Font, new Point(x, textY), ForeColor, TextFormatFlags.NoPadding);
			}
		}

		private GraphicsPath CreateRoundedPath(RectangleF rect, int radius)
		{
			// A radius below 1 is raised to 1, which gives almost square corners instead of
			// invalid arc sizes.
			if (radius < 1)
			{
				radius = 1;
			}
			// Every edge is pulled 2.75 pixels inward, so both the clipped Region and the stroked
			// border sit inside the control bounds.
			float inset = 2.75f;
			float halfRadius = (float)radius / 2f;
			GraphicsPath path = new GraphicsPath();
			// Each arc spans a radius-by-radius square, so its true circular radius is halfRadius.
			// That is why each straight segment starts halfRadius from the corner. For a 100x40
			// rect with radius 20, the top-left arc ends at (12.75, 2.75), the top line runs to
			// 87.25, and the top-right arc box starts at x 77.25.
			path.AddArc(rect.X + inset, rect.Y + inset, radius, radius, 180f, 90f);
			path.AddLine(rect.X + halfRadius + inset, rect.Y + inset, rect.Width - halfRadius - inset, rect.Y + inset);
			path.AddArc(rect.X + rect.Width - (float)radius - inset, rect.Y + inset, radius, radius, 270f, 90f);
			path.AddLine(rect.X + rect.Width - inset, rect.Y + halfRadius + inset, rect.X + rect.Width - inset, rect.Y + rect.Height - halfRadius - inset);
			path.AddArc(rect.X + rect.Width - (float)radius - inset, rect.Y + rect.Height - (float)radius - inset, radius, radius, 0f, 90f);
			path.AddLine(rect.X + rect.Width - halfRadius - inset, rect.Y + rect.Height - inset, rect.X + halfRadius + inset, rect.Y + rect.Height - inset);
			path.AddArc(rect.X + inset, rect.Y + rect.Height - (float)radius - inset, radius, radius, 90f, 90f);
			path.AddLine(rect.X + inset, rect.Y + rect.Height - halfRadius - inset, rect.X + inset, rect.Y + halfRadius + inset);
			// CloseFigure joins the last line back to the first arc, which yields a closed shape
			// that both Region and DrawPath can use.
			path.CloseFigure();
			return path;
		}
	}
}
