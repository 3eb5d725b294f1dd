/*
 * Draws a panel whose background is a solid or gradient fill clipped to a rounded outline, with an
 * optional flat or sunken border. Each appearance property stores its value and, once the window
 * handle exists, asks for a repaint. OnPaintBackground paints the parent first, fills the path
 * from CreateBorderPath and then strokes either that path or the sunken corner lines. The corner
 * size comes from the requested radius, capped so two opposite arcs never exceed the client width
 * or height.
 */
using DorleNor;
using QlmLicenseLib;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorleNor
{
  [ToolboxItem(false)]
  [ToolboxBitmap(typeof (Panel))]
  internal class RoundedPanel : Panel
  {
    /// <summary>
    /// Backing fields for the appearance properties; their initial values match the DefaultValue
    /// attributes so the designer treats them as unchanged.
    /// </summary>
    private BorderStyle borderType = BorderStyle.None;
    private Color primaryBackColor = Color.FromKnownColor(KnownColor.Window);
    private Color secondaryBackColor = Color.FromKnownColor(KnownColor.Window);
    private LinearGradientMode gradientMode = LinearGradientMode.None;
    private Color borderColor = Color.FromKnownColor(KnownColor.WindowFrame);
    private int borderWidth = 1;
    private int cornerRadius;
    private CornerCurveMode cornerCurve = CornerCurveMode.All;

    [Category("Appearance")]
    [Description("The primary background color used to display text and graphics in the control.")]
    [DefaultValue(typeof (Color), "Window")]
    public Color PrimaryBackColor
    {
      get => this.primaryBackColor;
      // Invalidation is skipped until the handle has been created, so setting properties during
      // construction or designer loading stores the value without triggering a repaint.
      set
      {
        this.primaryBackColor = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    [Category("Appearance")]
    [Description("The secondary background color used to paint the control.")]
    [DefaultValue(typeof (Color), "Window")]
    public Color SecondaryBackColor
    {
      get => this.secondaryBackColor;
      set
      {
        this.secondaryBackColor = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    [Category("Appearance")]
    [Description("The gradient direction used to paint the control.")]
    [DefaultValue(typeof (LinearGradientMode), "None")]
    public LinearGradientMode GradientMode
    {
      get => this.gradientMode;
      set
      {
        this.gradientMode = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof (BorderStyle), "None")]
    [Description("The border style used to paint the control.")]
    public BorderStyle BorderType
    {
      get => this.borderType;
      set
      {
        this.borderType = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    [DefaultValue(typeof (Color), "WindowFrame")]
    [Category("Appearance")]
    [Description("The border color used to paint the control.")]
    public Color BorderColor
    {
      get => this.borderColor;
      set
      {
        this.borderColor = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    [Description("The width of the border used to paint the control.")]
    [Category("Appearance")]
    [DefaultValue(typeof (int), "1")]
    public int BorderWidth
    {
      get => this.borderWidth;
      set
      {
        this.borderWidth = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    [Description("The radius of the curve used to paint the corners of the control.")]
    [DefaultValue(typeof (int), "0")]
    [Category("Appearance")]
    public int CornerRadius
    {
      get => this.cornerRadius;
      set
      {
        this.cornerRadius = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    internal int EffectiveCornerRadius
    {
      // Returns 0 when CornerCurve is None; otherwise the radius is capped against half the client
      // width and then half the client height. Example: a 100x40 client with radius 30 keeps 30
      // after the width check (half is 50), then is capped from 20 by the height check.
      get
      {
        int num = 0;
        if (this.cornerCurve != CornerCurveMode.None)
        {
          Rectangle rectangle = ClientRectangleGetter.Get((Control) this);
          if (this.cornerRadius > RectangleWidthGetter.Get(ref rectangle) / 2)
            num = HalfLengthPassThrough.Get(RectangleWidthGetter.Get(ref rectangle) / 2);
          else
            num = this.cornerRadius;
          // The client rectangle is read again here because the width check only used the earlier
          // copy.
          rectangle = ClientRectangleGetter.Get((Control) this);
          if (num > RectangleHeightGetter.Get(ref rectangle) / 2)
            num = HalfLengthPassThrough.Get(RectangleHeightGetter.Get(ref rectangle) / 2);
        }
        return num;
      }
    }

    [Category("Appearance")]
    [DefaultValue(typeof (CornerCurveMode), "All")]
    [Description("The style of the curves to be drawn on the control.")]
    public CornerCurveMode CornerCurve
    {
      get => this.cornerCurve;
      set
      {
        this.cornerCurve = value;
        if (!HandleCreatedGetter.Get((Control) this))
          return;
        ControlInvalidator.Invalidate((Control) this);
      }
    }

    /// <summary>
    /// Styles are set before appearance, so the paint-related flags are in place before the back
    /// colour and border are assigned.
    /// </summary>
    public RoundedPanel()
    {
      PanelStylesInitializer.Initialize((Control) this);
      PanelAppearanceInitializer.Initialize((Control) this);
    }

    internal void InitializeStyles()
    {
      // ResizeRedraw matters because the outline and gradient depend on the size; without it a
      // resize would leave stale corners.
      ControlStyleApplier.Apply((Control) this, ControlStyles.ResizeRedraw, true);
      ControlStyleApplier.Apply((Control) this, ControlStyles.UserMouse, true);
      ControlStyleApplier.Apply((Control) this, ControlStyles.SupportsTransparentBackColor, true);
      // User painting, all painting in WM_PAINT and double buffering together let the background
      // and border be drawn in one buffered pass, which reduces flicker.
      ControlStyleApplier.Apply((Control) this, ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
      ControlStyleApplier.Apply((Control) this, ControlStyles.ContainerControl, false);
      // The style flags set above take effect only after this update call.
      ControlStylesUpdater.Update((Control) this);
    }

    internal void InitializeAppearance()
    {
      // Layout is suspended around the colour and border changes and resumed without an immediate
      // layout pass.
      LayoutSuspender.Suspend((Control) this);
      ControlBackColorSetter.Set((Control) this, ColorPalette.anfc());
      // The base Panel border is turned off so it does not draw over the custom border painted in
      // OnPaintBackground.
      PanelBorderStyleSetter.Set((Control) this, BorderStyle.None);
      LayoutResumer.Resume((Control) this, false);
    }

    protected override void OnPaintBackground(PaintEventArgs a)
    {
      try
      {
        // The parent is painted first, so the area outside the rounded path shows what lies behind
        // the panel.
        ParentBackgroundPainter.Paint((Control) this, a);
        GraphicsSmoothingSetter.Set(PaintGraphicsGetter.Get(a), System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        GraphicsPath anfi = BorderPathCreator.Create((Control) this);
        Rectangle rectangle = ClientRectangleGetter.Get((Control) this);
        Rectangle clientRectangle = ClientRectangleGetter.Get((Control) this);
        // A zero width or height is widened by one pixel so the gradient brush is never built on
        // an empty rectangle.
        if (RectangleWidthGetter.Get(ref clientRectangle) == 0)
          RectangleWidthSetter.Set(ref rectangle, RectangleWidthGetter.Get(ref rectangle) + 1);
        clientRectangle = ClientRectangleGetter.Get((Control) this);
        if (RectangleHeightGetter.Get(ref clientRectangle) == 0)
          RectangleHeightSetter.Set(ref rectangle, RectangleHeightGetter.Get(ref rectangle) + 1);
        // With GradientMode None the primary colour is used at both ends, giving a solid fill; the
        // Vertical direction then has no visible effect. Otherwise the panel's mode is cast by
        // number to the System.Drawing gradient mode.
        LinearGradientBrush anfo = this.gradientMode == LinearGradientMode.None
          ? GradientBrushCreator.Create(rectangle, this.primaryBackColor, this.primaryBackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical)
          : GradientBrushCreator.Create(rectangle, this.primaryBackColor, this.secondaryBackColor, (System.Drawing.Drawing2D.LinearGradientMode) this.gradientMode);
        PathFiller.Fill(PaintGraphicsGetter.Get(a), anfo, anfi);
        BrushDisposer.Dispose(anfo);
        // FixedSingle strokes the same path that was filled, using the border colour and width;
        // Fixed3D draws the sunken lines along the client rectangle instead.
        if (this.borderType == BorderStyle.FixedSingle)
        {
          Pen anfq = PenCreator.Create(this.borderColor, this.borderWidth);
          PathDrawer.Draw(PaintGraphicsGetter.Get(a), anfq, anfi);
          PenDisposer.Dispose(anfq);
        }
        else if (this.borderType == BorderStyle.Fixed3D)
          BorderCornersDrawer.Draw(PaintGraphicsGetter.Get(a), ClientRectangleGetter.Get((Control) this));
        BrushDisposer.Dispose(anfo);
        PathDisposer.Dispose(anfi);
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Fixed3D always gets a plain rectangle, because its border is drawn as straight lines. For
    /// the other styles, a thick single border insets the path by half its width (integer division,
    /// so a width of 3 gives 1), which keeps the stroke inside the client area.
    /// </summary>
    protected internal GraphicsPath CreateBorderPath()
    {
      GraphicsPath ancc = PathCreator.Create();
      if (this.borderType == BorderStyle.Fixed3D)
      {
        PathRectangleAdder.Add(ancc, ClientRectangleGetter.Get((Control) this));
      }
      else
      {
        try
        {
          int num1 = 0;
          Rectangle rectangle = ClientRectangleGetter.Get((Control) this);
          int num2 = 0;
          if (this.borderType == BorderStyle.FixedSingle)
          {
            if (this.borderWidth > 1)
              num2 = HalfLengthPassThrough.Get(BorderWidthGetter.Get((Control) this) / 2);
            num1 = EffectiveCornerRadiusGetter.Get((Control) this);
          }
          else if (this.borderType == BorderStyle.None)
            num1 = EffectiveCornerRadiusGetter.Get((Control) this);
          // With no corner radius the path is just the client rectangle shrunk by the inset on
          // every side.
          if (num1 == 0)
          {
            PathRectangleAdder.Add(ancc, RectangleInflater.Inflate(rectangle, -num2, -num2));
          }
          else
          {
            // These are the right and bottom edges, after allowing for the inset. Example: width
            // 100, inset 1 and radius 10 give right edge 98 and diameter 20, so the top-right
            // arc's box starts at x 78, y 1.
            int num4 = RectangleWidthGetter.Get(ref rectangle) - 1 - num2;
            int num5 = RectangleHeightGetter.Get(ref rectangle) - 1 - num2;
            // Arcs are added clockwise from top-right, each sweeping 90 degrees. A corner left out
            // of CornerCurve gets a one-pixel box, which makes it practically square. The arcs
            // join into one outline, which is closed at the end.
            int num8 = (cornerCurve & CornerCurveMode.TopRight) == CornerCurveMode.None ? 1 : num1 * 2;
            PathArcAdder.Add(ancc, num4 - num8, num2, num8, num8, 270f, 90f);
            int num10 = (cornerCurve & CornerCurveMode.BottomRight) == CornerCurveMode.None ? 1 : num1 * 2;
            PathArcAdder.Add(ancc, num4 - num10, num5 - num10, num10, num10, 0.0f, 90f);
            int num12 = (cornerCurve & CornerCurveMode.BottomLeft) == CornerCurveMode.None ? 1 : num1 * 2;
            PathArcAdder.Add(ancc, num2, num5 - num12, num12, num12, 90f, 90f);
            int num14 = (cornerCurve & CornerCurveMode.TopLeft) == CornerCurveMode.None ? 1 : num1 * 2;
            PathArcAdder.Add(ancc, num2, num2, num14, num14, 180f, 90f);
            PathFigureCloser.Close(ancc);
          }
        }
        catch (Exception ex)
        {
          // If building the rounded outline throws, the path falls back to the full client
          // rectangle.
          PathRectangleAdder.Add(ancc, ClientRectangleGetter.Get((Control) this));
        }
      }
      return ancc;
    }

    /// <summary>
    /// Draws two pairs of lines on the top and left in the darker system colours and two pairs on
    /// the bottom and right in the lighter ones, which gives a sunken edge. Width and Height are
    /// used directly as far coordinates, so the rectangle is expected to start at the origin, as a
    /// client rectangle does.
    /// </summary>
    public static void DrawBorderCorners(Graphics a, Rectangle b)
    {
      // Smoothing is reset here, which overrides the anti-aliasing set for the fill, so these
      // one-pixel lines are not anti-aliased.
      GraphicsSmoothingSetter.Set(a, System.Drawing.Drawing2D.SmoothingMode.Default);
      LineDrawer.Draw(a, ControlDarkPen.Get(), RectangleXGetter.Get(ref b), RectangleYGetter.Get(ref b), RectangleWidthGetter.Get(ref b) - 1, RectangleYGetter.Get(ref b));
      LineDrawer.Draw(a, ControlDarkPen.Get(), RectangleXGetter.Get(ref b), RectangleYGetter.Get(ref b), RectangleXGetter.Get(ref b), RectangleHeightGetter.Get(ref b) - 1);
      LineDrawer.Draw(a, ControlDarkDarkPen.Get(), RectangleXGetter.Get(ref b) + 1, RectangleYGetter.Get(ref b) + 1, RectangleWidthGetter.Get(ref b) - 1, RectangleYGetter.Get(ref b) + 1);
      LineDrawer.Draw(a, ControlDarkDarkPen.Get(), RectangleXGetter.Get(ref b) + 1, RectangleYGetter.Get(ref b) + 1, RectangleXGetter.Get(ref b) + 1, RectangleHeightGetter.Get(ref b) - 1);
      LineDrawer.Draw(a, ControlLightPen.Get(), RectangleXGetter.Get(ref b) + 1, RectangleHeightGetter.Get(ref b) - 2, RectangleWidthGetter.Get(ref b) - 2, RectangleHeightGetter.Get(ref b) - 2);
      LineDrawer.Draw(a, ControlLightPen.Get(), RectangleWidthGetter.Get(ref b) - 2, RectangleYGetter.Get(ref b) + 1, RectangleWidthGetter.Get(ref b) - 2, RectangleHeightGetter.Get(ref b) - 2);
      LineDrawer.Draw(a, ControlLightLightPen.Get(), RectangleXGetter.Get(ref b), RectangleHeightGetter.Get(ref b) - 1, RectangleWidthGetter.Get(ref b) - 1, RectangleHeightGetter.Get(ref b) - 1);
      LineDrawer.Draw(a, ControlLightLightPen.Get(), RectangleWidthGetter.Get(ref b) - 1, RectangleYGetter.Get(ref b), RectangleWidthGetter.Get(ref b) - 1, RectangleHeightGetter.Get(ref b) - 1);
    }

    /// <summary>
    /// Rounds the value to the nearest whole number and converts it to an int pixel count; for
    /// example, 12.6 gives 13.
    /// </summary>
    public static int ToRoundedPixels(double a) => PixelCountPassThrough.Get(DoubleToInt32Converter.ToInt32(MathRounder.Round(DoubleRefReader.Read(ref a))));
  }
}
