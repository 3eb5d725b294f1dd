/*
 * Provides a double-buffered panel that paints itself, draws a two-pixel frame in its own
 * BackColor along the client edge, and gives child controls an area one pixel smaller on every
 * side.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;

namespace DorleNor
{
    [System.ComponentModel.ToolboxItem(false)]
    public class PanelEx : System.Windows.Forms.Panel
    {
        public PanelEx()
        {
            // UserPaint with OptimizedDoubleBuffer renders through an off-screen buffer to avoid
            // flicker, and ResizeRedraw repaints the whole control on each resize so the frame
            // never keeps stale edges.
            SetStyle(System.Windows.Forms.ControlStyles.UserPaint |
                System.Windows.Forms.ControlStyles.ResizeRedraw |
                System.Windows.Forms.ControlStyles.AllPaintingInWmPaint |
                System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true);
        }


        /// <summary>
        /// With AllPaintingInWmPaint set, the background is painted in the same buffered
        /// WM_PAINT pass as OnPaint, so no separate erase happens.
        /// </summary>
        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (System.Drawing.SolidBrush borderBrush = new System.Drawing.SolidBrush(this.BackColor))
            using (System.Drawing.Pen borderPen = new System.Drawing.Pen(borderBrush, 2f))
            {
                e.Graphics.DrawRectangle(borderPen, this.ClientRectangle);
            }
        }

        public override System.Drawing.Rectangle DisplayRectangle
        {
            get
            {
                System.Drawing.Rectangle r = base.DisplayRectangle;
                // Shrinks the base rectangle by one pixel per side, so 0,0,200,100 becomes
                // 1,1,198,98 for laid-out children.
                r.Inflate(-1, -1);
                return r;
            }
        }
    }
}
