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
        /// Left empty on purpose: with AllPaintingInWmPaint and double buffering, skipping the
        /// erase avoids flicker; OnPaint draws the edge.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Only the clipped area is outlined, so partial repaints draw edges at the clip
            // bounds.
            e.Graphics.DrawRectangle(new Pen(BackColor, 2f), e.ClipRectangle);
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
