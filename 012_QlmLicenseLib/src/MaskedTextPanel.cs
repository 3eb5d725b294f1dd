/*
 * Wraps a MaskedTextBox in a panel that paints a rounded background and a border around it, and
 * passes text, mask, color and font settings through to the inner box. The constructor docks the
 * inner box to fill the panel inside an 8-pixel padding. The box's Enter, Leave and Resize events
 * invalidate the panel, so the border changes color when focus moves. OnPaint builds both outlines
 * through CreateRoundedPath and draws the border in the accent color while the box has focus or
 * Highlighted is set. Text edits reach ValueChanged subscribers only after Attach or TryAttach
 * hooks the inner box's TextChanged, and they may be upper-cased first.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using DorleNor;

[ToolboxItem(false)]
internal class MaskedTextPanel: PanelEx
{
/// <summary>
/// The edited control; most public properties below read and write straight through to it.
/// </summary>
internal MaskedTextBox innerBox;
/// <summary>
/// Forces the accent border in OnPaint even without focus; the setter does not repaint by itself.
/// </summary>
bool highlighted;
/// <summary>
/// When true, OnInnerTextChanged upper-cases the text on every change; set through
/// SuppressTextEvents.
/// </summary>
bool formatText;
int cornerRadius;
Color normalColor = Color.FromArgb(46, 46, 46);
Color borderColor = Color.FromArgb(253, 181, 0);
int borderWidth=2;
/// <summary>
/// Backing delegate for ValueChanged, raised from OnInnerTextChanged with the inner box as sender.
/// </summary>
EventHandler valueChanged;

public event EventHandler ValueChanged
{
add { valueChanged += value; }
remove { valueChanged -= value; }
}

public MaskedTextPanel()
{
DoubleBuffered=true;
innerBox=new MaskedTextBox();
Padding=new Padding(8);
Dock=DockStyle.Fill;
BorderStyle=BorderStyle.None;
borderWidth=1;
// The rounded outline depends on the client size, so a resize repaints at once through Refresh.
Resize+=new EventHandler(OnPanelResize);
Cursor=Cursors.IBeam;
innerBox.AutoSize=false;
innerBox.BorderStyle=BorderStyle.None;
innerBox.Font=new Font("Arial Narrow", 12);
Invalidate();
innerBox.Dock=DockStyle.Fill;
// Focus changes alter the border color, so entering, leaving and resizing the box all invalidate
// the panel.
innerBox.Enter+=new EventHandler(OnInnerStateChanged);
innerBox.Resize+=new EventHandler(OnInnerStateChanged);
innerBox.Leave+=new EventHandler(OnInnerStateChanged);
innerBox.TextAlign=HorizontalAlignment.Left;
Controls.Add(innerBox);
Refresh();
}

void OnBackgroundPaint(object sender, PaintEventArgs e)
{
e.Graphics.FillRectangle(new SolidBrush(normalColor), 0, 0, Width - 1, Height - 1);
} // paint background with configured fill

void OnPanelResize(object sender, EventArgs e)
{
Refresh();
} // redraw on resize

void ApplyRoundedRegion()
{
if ((Width <= 0 || Height <= 0)) { return; }
GraphicsPath path=CreateRoundedPath(new Rectangle(0, 0, Width, Height), cornerRadius);
try { Region=new Region(path); }
finally { if ((path != null)) { path.Dispose(); } }
} // apply rounded corner region based on CornerRadius

/// <summary>
/// A radius of zero or less gives a plain rectangle. Otherwise quarter arcs are added clockwise at
/// the top-left, top-right, bottom-right and bottom-left corners, and the path joins them with
/// straight edges.
/// </summary>
static GraphicsPath CreateRoundedPath(Rectangle bounds, int radius)
{
GraphicsPath path=new GraphicsPath();
if ((radius <= 0))
{
path.AddRectangle(bounds);
path.CloseFigure();
return path;
}
// The diameter is clamped to the shorter side. For example, bounds of 100x30 with radius 20 give
// min(40, 30) = 30, so the short ends become full half-circles.
int diameter=Math.Min(radius * 2, Math.Min(bounds.Width, bounds.Height));
Rectangle arc;
Size arcSize=new Size(diameter, diameter);
arc=new Rectangle(bounds.Location, arcSize);
path.AddArc(arc, 180, 90);
arc.X=bounds.Right - diameter;
path.AddArc(arc, 270, 90);
arc.Y=bounds.Bottom - diameter;
path.AddArc(arc, 0, 90);
arc.X=bounds.X;
path.AddArc(arc, 90, 90);
path.CloseFigure();
return path;
} // GraphicsPath for rounded rectangle with the given radius

/// <summary>
/// CreateControl forces the window handle to exist before the TextChanged hookup. Until this or
/// TryAttach runs, ValueChanged never fires.
/// </summary>
public void Attach()
{
CreateControl();
innerBox.TextChanged+=new EventHandler(OnInnerTextChanged);
}

/// <summary>
/// Makes the same subscription without creating the control, and returns false only if subscribing
/// throws.
/// </summary>
public bool TryAttach()
{
bool attached=false;
try
{
innerBox.TextChanged+=new EventHandler(OnInnerTextChanged);
attached=true;
}
catch
{
}
return attached;
}

void OnInnerStateChanged(object sender, EventArgs e)
{
Invalidate();
} // redraw on focus enter/leave and resize of the inner box

void OnInnerTextChanged(object sender, EventArgs e)
{
if (formatText)
{
// Assigning Text resets the selection, so the caret position is saved and restored to keep typing
// in place.
int caret=innerBox.SelectionStart;
innerBox.Text=innerBox.Text.ToUpper();
innerBox.Select(caret, 0);
}
// Raised after any upper-casing, so subscribers see the final text.
if ((valueChanged != null)) { valueChanged(sender, e); }
}

protected override void OnPaint(PaintEventArgs e)
{
base.OnPaint(e);
e.Graphics.SmoothingMode=SmoothingMode.AntiAlias;
// Pixels outside the rounded path keep the parent's color, so the corners blend in. Without a
// parent, the fallback equals the default normalColor.
e.Graphics.Clear(Parent!=null ? Parent.BackColor : Color.FromArgb(46, 46, 46));
Color penColor=((innerBox.Focused!=false) || (highlighted!=false) ? borderColor : normalColor);
int left=0;
int top=0;
Rectangle bounds;
int inset, borderRadius;
// Width and height are reduced by one so the right and bottom edges of the path stay inside the
// client area.
bounds=new Rectangle(left, top, ClientSize.Width - 1, ClientSize.Height - 1);
GraphicsPath fillPath=CreateRoundedPath(bounds, cornerRadius);
try { SolidBrush brush=new SolidBrush(normalColor);
try { e.Graphics.FillPath(brush, fillPath); }
finally { if ((brush != null)) { brush.Dispose(); } } }
finally { if ((fillPath != null)) { fillPath.Dispose(); } }
inset=(int)Math.Round(borderWidth / 2.0);
Rectangle borderBounds=Rectangle.Inflate(bounds, -inset, -inset);
// The radius shrinks by the inset so the border stays parallel to the fill. For example, radius 10
// with inset 1 gives 9; the result never goes below 0.
borderRadius=Math.Max(0, cornerRadius - inset);
GraphicsPath borderPath=CreateRoundedPath(borderBounds, borderRadius);
try { Pen pen=new Pen(penColor, borderWidth);
try { e.Graphics.DrawPath(pen, borderPath); }
finally { if ((pen != null)) { pen.Dispose(); } } }
finally { if ((borderPath != null)) { borderPath.Dispose(); } }
} // rounded-corner fill and accent border

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public MaskedTextBox InnerTextBox { get { return innerBox; } set { innerBox=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public bool Highlighted { get { return highlighted; } set { highlighted=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public Color NormalColor { get { return normalColor; } set { BackColor=value; normalColor=value;} }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public Color BorderColor { get { return borderColor; } set { BackColor=value; borderColor=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public Color BorderColorRaw { get { return borderColor; } set { borderColor=value; } }

/// <summary>
/// Forwards to the inner box. Once EditMask is set, this returns only the characters the user
/// typed, without prompt or literal characters.
/// </summary>
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public override string Text { get { return innerBox.Text; } set { innerBox.Text=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public HorizontalAlignment TextAlign { get { return innerBox.TextAlign; } set { innerBox.TextAlign=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public Color InnerBackColor { get { return innerBox.BackColor; } set { innerBox.BackColor=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public override Color ForeColor { get { return innerBox.ForeColor; } set { innerBox.ForeColor=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public override Font Font { get { return innerBox.Font; } set { innerBox.Font=value; Invalidate(); } }

void AdjustPaddingForFont()
{
float size=innerBox.Font.Size;
if ((size < 12.0f))
{
Padding = new Padding(8);
return;
}
if ((size < 16.0f))
{
Padding = new Padding(6);
return;
}
if ((size < 20.0f))
{
Padding = new Padding(4);
return;
}
if ((size < 24.0f)) { Padding = new Padding(2); return; }
} // padding shrinks as the font grows

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public BorderStyle InnerBorderStyle { get { return innerBox.BorderStyle; } set { innerBox.BorderStyle=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public bool HideSelection { get { return innerBox.HideSelection; } set { innerBox.HideSelection=value; } }

/// <summary>
/// The format, prompt-hiding and blank prompt character are set before the mask is assigned. Empty
/// mask positions then show as spaces and vanish on leaving.
/// </summary>
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public string EditMask { get { return innerBox.Mask; } set { innerBox.TextMaskFormat=MaskFormat.ExcludePromptAndLiterals; innerBox.HidePromptOnLeave=true; innerBox.PromptChar=' '; innerBox.Mask=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public int CornerRadiusValue { get { return cornerRadius; } set { cornerRadius=value; Refresh(); Invalidate(); } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public int BorderWidthValue { get { return borderWidth; } set { borderWidth=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public int FixedHeight { get { return Height; } set { innerBox.Height=value; Height=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public Size FixedSize { get { return Size; } set { innerBox.Size=value; Size=value; } }

[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public bool ReadOnly { get { return innerBox.ReadOnly; } set { innerBox.ReadOnly=value; } }

/// <summary>
/// Turns the upper-casing in OnInnerTextChanged on or off; it does not stop ValueChanged from being
/// raised.
/// </summary>
[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
public bool SuppressTextEvents { get { return formatText; } set { formatText=value; } }
}
