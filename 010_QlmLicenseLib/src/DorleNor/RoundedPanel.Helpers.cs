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
        public static void anba(Control c, ControlStyles styles, bool value) =>
            typeof(Control).GetMethod("SetStyle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { styles, value });
    }

    internal static class ColorPalette { public static Color anfc() => Color.Transparent; public static Color GetColor() => Color.Transparent; }
    internal static class ios { public static bool anbk(Control c) => c.IsHandleCreated; }
    internal static class iol { public static void anaw(Control c) => c.Invalidate(); }
    internal static class iqi { public static Rectangle aneo(Control c) => c.ClientRectangle; }
    internal static class iqa { public static int andy(ref Rectangle r) => r.X; }
    internal static class iqb { public static int anea(ref Rectangle r) => r.Y; }
    internal static class iqc { public static int anec(ref Rectangle r) => r.Width; }
    internal static class iqd { public static int anee(ref Rectangle r) => r.Height; }
    internal static class iqt { public static void anfk(ref Rectangle r, int width) => r.Width = width; }
    internal static class iqu { public static void anfm(ref Rectangle r, int height) => r.Height = height; }
    internal static class iqj { public static int aneq(int value) => value; }
    internal static class iqm { public static void anew(Control c) => ((RoundedPanel)c).InitializeStyles(); }
    internal static class iqn { public static void aney(Control c) => ((RoundedPanel)c).InitializeAppearance(); }
    internal static class iqo
    {
        public static void anfa(Control c) =>
            typeof(Control).GetMethod("UpdateStyles", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
    }
    internal static class oz { public static void vei(Control c) => c.SuspendLayout(); }
    internal static class iqq { public static void anfe(Control c, Color color) => c.BackColor = color; }
    internal static class iqr { public static void anfg(Control c, BorderStyle style) => ((Panel)c).BorderStyle = style; }
    internal static class ru { public static void vjs(Control c, bool performLayout) => c.ResumeLayout(performLayout); }

    /// <summary>Paints the parent's back colour under the panel (its corners outside the rounded path).</summary>
    internal static class ior
    {
        public static void anbi(Control c, PaintEventArgs e)
        {
            Color back = c.Parent != null ? c.Parent.BackColor : SystemColors.Control;
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, c.ClientRectangle);
        }
    }

    internal static class iou { public static Graphics anbo(PaintEventArgs e) => e.Graphics; }
    internal static class ipv { public static void ando(Graphics g, SmoothingMode mode) => g.SmoothingMode = mode; }
    internal static class iqs { public static GraphicsPath anfi(Control c) => ((RoundedPanel)c).CreateBorderPath(); }
    internal static class iqv
    {
        public static LinearGradientBrush anfo(Rectangle r, Color c1, Color c2, System.Drawing.Drawing2D.LinearGradientMode mode) =>
            new LinearGradientBrush(r, c1, c2, mode);
    }
    internal static class iqh { public static void anem(Graphics g, Brush b, GraphicsPath p) => g.FillPath(b, p); }
    internal static class iqw { public static void anfq(Brush b) => b.Dispose(); }
    internal static class ipg { public static Pen ancm(Color color, int width) => new Pen(color, width); }
    internal static class ipi { public static void ancq(Graphics g, Pen pen, GraphicsPath p) => g.DrawPath(pen, p); }
    internal static class iqx { public static void anfs(Pen pen) => pen.Dispose(); }
    internal static class iqy { public static void anfu(Graphics g, Rectangle r) => RoundedPanel.DrawBorderCorners(g, r); }
    internal static class iqz { public static void anfw(GraphicsPath p) => p.Dispose(); }
    internal static class ipb { public static GraphicsPath ancc() => new GraphicsPath(); }
    internal static class ipe { public static void anci(GraphicsPath p, Rectangle r) => p.AddRectangle(r); }
    internal static class ira { public static int anfy(Control c) => ((RoundedPanel)c).BorderWidth; }
    internal static class irb { public static int anga(Control c) => ((RoundedPanel)c).EffectiveCornerRadius; }
    internal static class irc { public static Rectangle angc(Rectangle r, int x, int y) => Rectangle.Inflate(r, x, y); }
    internal static class ird
    {
        public static void ange(GraphicsPath p, int x, int y, int w, int h, float start, float sweep) => p.AddArc(x, y, w, h, start, sweep);
    }
    internal static class ire { public static void angg(GraphicsPath p) => p.CloseFigure(); }
    internal static class irg { public static void angk(Graphics g, Pen pen, int x1, int y1, int x2, int y2) => g.DrawLine(pen, x1, y1, x2, y2); }
    // The sunken 3D frame: dark lines top and left, light lines bottom and right.
    internal static class irf { public static Pen angi() => SystemPens.ControlDark; }
    internal static class irh { public static Pen angm() => SystemPens.ControlDarkDark; }
    internal static class iri { public static Pen ango() => SystemPens.ControlLight; }
    internal static class irj { public static Pen angq() => SystemPens.ControlLightLight; }
    internal static class InstanceHolder311 { public static double alxa(ref double value) => value; }
    internal static class irk { public static double angs(double value) => Math.Round(value); }
    internal static class irl { public static int angu(double value) => Convert.ToInt32(value); }
    internal static class irm { public static int angw(int value) => value; }
}
