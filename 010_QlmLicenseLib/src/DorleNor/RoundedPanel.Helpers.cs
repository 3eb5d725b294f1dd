// Written for the build: the one-line helpers that RoundedPanel calls (each stands for one member access of the
// panel, its client rectangle, a Graphics or a GraphicsPath) and its gradient enum; no file of the code base holds
// them. SetStyle and UpdateStyles are protected members of Control, so their helpers reach them by reflection.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace DorleNor
{
    /// <summary>The gradient directions of RoundedPanel: the four of System.Drawing and None (a solid fill).</summary>
    public enum LinearGradientMode
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        None = 4
    }

    internal static class ControlStyleApplier
    {
        public static void Apply(Control c, ControlStyles styles, bool value) =>
            typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { styles, value });
    }

    internal static class ColorPalette { public static Color anfc() => Color.Transparent; public static Color GetColor() => Color.Transparent; }
    internal static class HandleCreatedGetter { public static bool Get(Control c) => c.IsHandleCreated; }
    internal static class ControlInvalidator { public static void Invalidate(Control c) => c.Invalidate(); }
    internal static class ClientRectangleGetter { public static Rectangle Get(Control c) => c.ClientRectangle; }
    internal static class RectangleXGetter { public static int Get(ref Rectangle r) => r.X; }
    internal static class RectangleYGetter { public static int Get(ref Rectangle r) => r.Y; }
    internal static class RectangleWidthGetter { public static int Get(ref Rectangle r) => r.Width; }
    internal static class RectangleHeightGetter { public static int Get(ref Rectangle r) => r.Height; }
    internal static class RectangleWidthSetter { public static void Set(ref Rectangle r, int width) => r.Width = width; }
    internal static class RectangleHeightSetter { public static void Set(ref Rectangle r, int height) => r.Height = height; }
    internal static class HalfLengthPassThrough { public static int Get(int value) => value; }
    internal static class PanelStylesInitializer { public static void Initialize(Control c) => ((RoundedPanel)c).InitializeStyles(); }
    internal static class PanelAppearanceInitializer { public static void Initialize(Control c) => ((RoundedPanel)c).InitializeAppearance(); }
    internal static class ControlStylesUpdater
    {
        public static void Update(Control c) =>
            typeof(Control).GetMethod("UpdateStyles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
    }
    internal static class LayoutSuspender { public static void Suspend(Control c) => c.SuspendLayout(); }
    internal static class ControlBackColorSetter { public static void Set(Control c, Color color) => c.BackColor = color; }
    internal static class PanelBorderStyleSetter { public static void Set(Control c, BorderStyle style) => ((Panel)c).BorderStyle = style; }
    internal static class LayoutResumer { public static void Resume(Control c, bool performLayout) => c.ResumeLayout(performLayout); }

    /// <summary>Paints the parent's back colour under the panel (its corners outside the rounded path).</summary>
    internal static class ParentBackgroundPainter
    {
        public static void Paint(Control c, PaintEventArgs e)
        {
            Color back = c.Parent != null ? c.Parent.BackColor : SystemColors.Control;
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, c.ClientRectangle);
        }
    }

    internal static class PaintGraphicsGetter { public static Graphics Get(PaintEventArgs e) => e.Graphics; }
    internal static class GraphicsSmoothingSetter { public static void Set(Graphics g, SmoothingMode mode) => g.SmoothingMode = mode; }
    internal static class BorderPathCreator { public static GraphicsPath Create(Control c) => ((RoundedPanel)c).CreateBorderPath(); }
    internal static class GradientBrushCreator
    {
        public static LinearGradientBrush Create(Rectangle r, Color c1, Color c2, System.Drawing.Drawing2D.LinearGradientMode mode) =>
            new LinearGradientBrush(r, c1, c2, mode);
    }
    internal static class PathFiller { public static void Fill(Graphics g, Brush b, GraphicsPath p) => g.FillPath(b, p); }
    internal static class BrushDisposer { public static void Dispose(Brush b) => b.Dispose(); }
    internal static class PenCreator { public static Pen Create(Color color, int width) => new Pen(color, width); }
    internal static class PathDrawer { public static void Draw(Graphics g, Pen pen, GraphicsPath p) => g.DrawPath(pen, p); }
    internal static class PenDisposer { public static void Dispose(Pen pen) => pen.Dispose(); }
    internal static class BorderCornersDrawer { public static void Draw(Graphics g, Rectangle r) => RoundedPanel.DrawBorderCorners(g, r); }
    internal static class PathDisposer { public static void Dispose(GraphicsPath p) => p.Dispose(); }
    internal static class PathCreator { public static GraphicsPath Create() => new GraphicsPath(); }
    internal static class PathRectangleAdder { public static void Add(GraphicsPath p, Rectangle r) => p.AddRectangle(r); }
    internal static class BorderWidthGetter { public static int Get(Control c) => ((RoundedPanel)c).BorderWidth; }
    internal static class EffectiveCornerRadiusGetter { public static int Get(Control c) => ((RoundedPanel)c).EffectiveCornerRadius; }
    internal static class RectangleInflater { public static Rectangle Inflate(Rectangle r, int x, int y) => Rectangle.Inflate(r, x, y); }
    internal static class PathArcAdder
    {
        public static void Add(GraphicsPath p, int x, int y, int w, int h, float start, float sweep) => p.AddArc(x, y, w, h, start, sweep);
    }
    internal static class PathFigureCloser { public static void Close(GraphicsPath p) => p.CloseFigure(); }
    internal static class LineDrawer { public static void Draw(Graphics g, Pen pen, int x1, int y1, int x2, int y2) => g.DrawLine(pen, x1, y1, x2, y2); }
    // The sunken 3D frame: dark lines top and left, light lines bottom and right.
    internal static class ControlDarkPen { public static Pen Get() => SystemPens.ControlDark; }
    internal static class ControlDarkDarkPen { public static Pen Get() => SystemPens.ControlDarkDark; }
    internal static class ControlLightPen { public static Pen Get() => SystemPens.ControlLight; }
    internal static class ControlLightLightPen { public static Pen Get() => SystemPens.ControlLightLight; }
    internal static class DoubleRefReader { public static double Read(ref double value) => value; }
    internal static class MathRounder { public static double Round(double value) => Math.Round(value); }
    internal static class DoubleToInt32Converter { public static int ToInt32(double value) => Convert.ToInt32(value); }
    internal static class PixelCountPassThrough { public static int Get(int value) => value; }
}
