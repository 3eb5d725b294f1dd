using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    [ToolboxItem(false)]
    public class PanelEx : Panel
    {
        public PanelEx()
        {
            SetStyle(ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// With AllPaintingInWmPaint and double buffering, the background is painted in the same
        /// buffered WM_PAINT pass as OnPaint, so no separate erase happens; OnPaint draws the edge.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The whole client area is outlined, so partial repaints still draw the edges at the
            // panel's bounds.
            using (Pen pen = new Pen(BackColor, 2f))
                e.Graphics.DrawRectangle(pen, ClientRectangle);
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle rect = base.DisplayRectangle;
                // Shrinking by one pixel per side keeps docked children off the drawn edge, e.g.
                // 100x50 becomes 98x48 at offset 1,1.
                rect.Inflate(-1, -1);
                return rect;
            }
        }
    }
}
