/*
 * Draws a thin horizontal rule from a Label. The constructor hooks a Paint handler that outlines
 * the client area with a 2-pixel pen in lineColor, and the thickness property reads and writes the
 * control's Height.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor
{
    public class QlmSeparator : Label
    {
        private Color lineColor = Color.FromArgb(160, 160, 160);

        public QlmSeparator()
        {
            Paint += OnSeparatorPaint;
            BorderStyle = BorderStyle.Fixed3D;
            AutoSize = false;
            Padding = new Padding(10);
            Height = 2;
        }

        private void OnSeparatorPaint(object sender, PaintEventArgs e)
        {
            using (var pen = new Pen(lineColor, 2.0f))
            {
                e.Graphics.DrawRectangle(pen, ClientRectangle);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color LineColor
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
                // Repaint so the new colour appears right away.
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int LineThickness
        {
            // Thickness is simply Height, which defaults to 2 from the constructor.
            get { return Height; }
            set { Height = value; }
        }
    }
}
