// Written for the build: the progress bar of the wizard's welcome page (no file of the code base holds it): a
// ProgressBar whose bar is drawn in BarColor.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    [ToolboxItem(false)]
    public partial class QlmProgressBar : ProgressBar
    {
        private Color barColor = SystemColors.Highlight;

        public QlmProgressBar()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color BarColor
        {
            get { return barColor; }
            set { barColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rect = ClientRectangle;
            using (Brush back = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(back, rect);
            int span = Maximum - Minimum;
            if (span > 0)
            {
                rect.Width = (int)((long)rect.Width * (Value - Minimum) / span);
                using (Brush bar = new SolidBrush(barColor))
                    e.Graphics.FillRectangle(bar, rect);
            }
        }
    }
}
