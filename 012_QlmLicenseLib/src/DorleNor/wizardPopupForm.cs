/*
 * Turns a caller-supplied set of header, left, footer and body panels and a title label into a
 * themed popup window with a rounded outline that can be dragged by its header. InitControls
 * stores the panels and wires the drag handlers, so it must run before InitSettings; each
 * panel-color setter skips a panel that is still null. InitSettings pushes a full theme through
 * setter-only virtual properties, and most of them are empty in this class. OnLoad and OnResize
 * clip the window to a rounded Region, and OnPaint strokes the border along the same shape from
 * GetRoundedRectPath.
 */
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace DorleNor;

public class wizardPopupForm : Form {
  private Panel pnlHeader, pnlLeft, pnlFooter, pnlBody;
  private Label lblTitle;
  /// <summary>
  /// Border color read by OnPaint; InitSettings and the BorderColorText setter both overwrite it.
  /// </summary>
  protected Color popupBorderColor = ColorTranslator.FromHtml("#8C8C8C");
  protected Color borderColorButtons = Control.DefaultBackColor;

  /// <summary>
  /// Drag state shared by the three header mouse handlers; MouseDown sets it and MouseUp clears it.
  /// </summary>
  private bool _popupDragging = false;
  private Point _popupDragStart = Point.Empty;

  /// <summary>
  /// Used both for the clipping Region and for the painted border; zero or less gives square
  /// corners.
  /// </summary>
  private int _popupCornerRadius = 14;
  private float _popupBorderWidth = 1.5f;

  public wizardPopupForm() {
    // UserPaint lets OnPaint draw the border, ResizeRedraw repaints it after every size change,
    // and AllPaintingInWmPaint skips the separate background erase.
    SetStyle(
      ControlStyles.AllPaintingInWmPaint |
      ControlStyles.ResizeRedraw |
      ControlStyles.UserPaint, true);
  }

  public void InitControls(
      Panel _pnlHeader,
      Panel _pnlLeft,
      Panel _pnlFooter,
      Panel _pnlBody,
      Label _lblTitle)
  {
    // pnlHeader must be non-null, because its events are wired below without a check; the other
    // panels and the label may be null.
    pnlHeader = _pnlHeader;
    pnlLeft = _pnlLeft;
    pnlBody = _pnlBody;
    pnlFooter = _pnlFooter;
    lblTitle = _lblTitle;

    if (pnlBody != null) {
      // Gives the body a 5-pixel margin on each side from the form's current Width, e.g. 400 wide
      // gives a body 390 wide at x=5; it is not recomputed on resize.
      pnlBody.Width = Width - 10;
      pnlBody.Left = 5;
      pnlBody.BorderStyle = BorderStyle.FixedSingle;
    }

    // Wire header drag
    pnlHeader.MouseDown += popupHeader_MouseDown;
    pnlHeader.MouseMove += popupHeader_MouseMove;
    pnlHeader.MouseUp   += popupHeader_MouseUp;
  }

  public void InitSettings(
      Color formBackColor,
      Color formHeaderBackColor,
      Color formHeaderForeColor,
      Color formLeftPanelColor,
      Color formFooterColor,
      Color foreColorControls,
      Color foreColorText,
      Color foreColorResult,
      Color backColorButtons,
      Color foreColorButtons,
      Color hoverBackColorButtons,
      Color hoverForeColorButtons,
      Color hoverColor,
      Color backColorText,
      Color borderColorText,
      Font buttonsFont,
      Font labelsFont,
      Font textFont,
      Color? borderColorButtons = null,
      int? buttonBorderRadius = null,
      int? textFieldBorderRadius = null) {
    FormHeaderBackColor = formHeaderBackColor;
    FormHeaderForeColor = formHeaderForeColor;
    FormBackColor = formBackColor;
    FormLeftPanelColor = formLeftPanelColor;
    FormFooterColor = formFooterColor;
    ForeColorControls = foreColorControls;
    ForeColorText = foreColorText;
    ForeColorResult = foreColorResult;
    ForeColorButtons = foreColorButtons;
    BackColorButtons = backColorButtons;
    BackColorText = backColorText;
    BorderColorText = borderColorText;
    // When borderColorButtons is null, both the button border and the popup border fall back to
    // borderColorText.
    BorderColorButtons = borderColorButtons.GetValueOrDefault(borderColorText);
    // Replaces the value BorderColorText just set, so a supplied button border color also becomes
    // the popup outline color.
    popupBorderColor = borderColorButtons.GetValueOrDefault(borderColorText);
    HoverBackColorButtons = hoverBackColorButtons;
    HoverForeColorButtons = hoverForeColorButtons;
    HoverColor = hoverColor;
    ButtonsFont = buttonsFont;
    LabelsFont = labelsFont;
    TextFont = textFont;

    // Radii are forwarded only when supplied; otherwise those setters are not called at all.
    if (buttonBorderRadius.HasValue) {
      ButtonBorderRadius = buttonBorderRadius.Value;
    }
    if (textFieldBorderRadius.HasValue) {
      TextFieldBorderRadius = textFieldBorderRadius.Value;
    }
    // Repaints so the outline shows the new popupBorderColor.
    Invalidate();
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color FormHeaderBackColor {
    set {
      // Besides the header panel, this also sets the form's own BackColor, which shows wherever no
      // panel covers the form.
      if (pnlHeader is not null) {
        pnlHeader.BackColor = value;
        BackColor = value;
      }
    }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color FormHeaderForeColor {
    set { if (lblTitle is not null) lblTitle.ForeColor = value; }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color FormBackColor {
    set { if (pnlBody is not null) pnlBody.BackColor = value; }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color FormLeftPanelColor {
    set { if (pnlLeft is not null) pnlLeft.BackColor = value; }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color FormFooterColor {
    set { if (pnlFooter is not null) pnlFooter.BackColor = value; }
  }

  // --- Inert setters ---
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color ForeColorControls { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color ForeColorText { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color ForeColorResult { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color BackColorButtons { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color BackColorText { set { } }
  /// <summary>
  /// Unlike the empty setters around it, this one changes the painted outline color and repaints at
  /// once.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color BorderColorText { set { popupBorderColor = value; Invalidate(); } }
  /// <summary>
  /// Only stores the value in the protected field; nothing in this class reads it back.
  /// </summary>
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color BorderColorButtons { set { borderColorButtons = value; } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual int ButtonBorderRadius { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual int TextFieldBorderRadius { set { } }

  /// <summary>
  /// A null button is ignored.
  /// </summary>
  protected static void SetButtonBorderRadius(QlmButton button, int requestedRadius, int defaultRadius) {
    if (button is null) {
      return;
    }
    // Scales the radius relative to a base of 25, e.g. requested 10 with default 50 gives scale 2
    // and radius 20. Math.Round rounds halves to even, so 2.5 becomes 2. A negative result is
    // clamped to 0.
    double buttonScale = defaultRadius / 25d;
    int radius = (int)Math.Round(requestedRadius * buttonScale);
    button.BorderRadius = Math.Max(0, radius);
  }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color ForeColorButtons { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color HoverBackColorButtons { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color HoverForeColorButtons { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Color HoverColor { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Font ButtonsFont { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Font LabelsFont { set { } }
  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public virtual Font TextFont { set { } }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public int PopupCornerRadius {
    get { return _popupCornerRadius; }
    // Only repaints; the clipping Region keeps the old radius until the next load or resize.
    set { _popupCornerRadius = value; Invalidate(); }
  }

  [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  public float PopupBorderWidth {
    get { return _popupBorderWidth; }
    set {
      // Any positive width switches the form to a FixedSingle border style, and zero or less
      // switches it to None.
      if (value > 0) FormBorderStyle = FormBorderStyle.FixedSingle;
      else FormBorderStyle = FormBorderStyle.None;

      _popupBorderWidth = value;
      Invalidate();
    }
  }

  // --- Drag handlers ---
  private void popupHeader_MouseDown(object sender, MouseEventArgs e) {
    _popupDragging = true;
    // The press point is in the header's client coordinates.
    _popupDragStart = e.Location;
  }

  private void popupHeader_MouseMove(object sender, MouseEventArgs e) {
    if (!_popupDragging) return;

    // Moves the form by the pointer's offset from the press point. Because the header moves with
    // the form, the grabbed point stays under the cursor, e.g. a press at (10,5) and a move to
    // (15,8) shifts the form by (5,3).
    Location = new Point(
        Location.X + e.X - _popupDragStart.X,
        Location.Y + e.Y - _popupDragStart.Y);
  }

  private void popupHeader_MouseUp(object sender, MouseEventArgs e) {
    _popupDragging = false;
  }

  protected override void OnLoad(EventArgs e) {
    base.OnLoad(e);
    // Applies the rounded clip once the form is about to be shown; OnResize keeps it in step
    // afterwards.
    ApplyRoundedRegion();
  }

  protected override void OnResize(EventArgs e) {
    base.OnResize(e);
    ApplyRoundedRegion();
  }

  private void ApplyRoundedRegion() {
    if (Width <= 0 || Height <= 0) return;

    // A non-positive radius removes the clip and restores a plain rectangular window.
    if (_popupCornerRadius <= 0) {
      Region = null;
      return;
    }

    var path = GetRoundedRectPath(new Rectangle(0, 0, Width, Height), _popupCornerRadius);
    try {
      Region = new Region(path);
    } finally {
      // The path is disposed even if building the Region throws.
      if (path is not null) path.Dispose();
    }
  }

  protected override void OnPaint(PaintEventArgs e) {
    base.OnPaint(e);
    if (Width <= 0 || Height <= 0) return;

    var g = e.Graphics;
    g.SmoothingMode = SmoothingMode.AntiAlias;

    // Shrinking by one pixel keeps the right and bottom strokes inside the drawable area, while
    // the Region uses the full size.
    Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);
    var path = GetRoundedRectPath(rect, _popupCornerRadius);
    try {
      using (Pen pen = new Pen(popupBorderColor, _popupBorderWidth)) {
        g.DrawPath(pen, path);
      }
    } finally {
      if (path is not null) path.Dispose();
    }
  }

  /// <summary>
  /// The caller owns the returned path and must dispose it.
  /// </summary>
  protected static GraphicsPath GetRoundedRectPath(Rectangle rect, int radius) {
    var path = new GraphicsPath();
    if (radius <= 0) {
      path.AddRectangle(rect);
      return path;
    }

    // Each corner is a quarter of an ellipse whose bounding box is 2r square, e.g. r=14 on a
    // 300-wide rect puts the top-right box at x=272. AddArc joins consecutive arcs with straight
    // edges, and CloseFigure adds the final left edge.
    int diameter = radius * 2;

    // Top-left
    path.AddArc(rect.X, rect.Y, diameter, diameter, 180, 90);
    // Top-right
    path.AddArc(rect.Right - diameter, rect.Y, diameter, diameter, 270, 90);
    // Bottom-right
    path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);
    // Bottom-left
    path.AddArc(rect.X, rect.Bottom - diameter, diameter, diameter, 90, 90);

    path.CloseFigure();
    return path;
  }
}
