using System.Drawing;
using System.Windows.Forms;

namespace Qlm20SysTray
{
    /// <summary>
    /// Class representing a PopUp that can host different controls
    /// </summary>
    public class ContentMenu : ToolStripDropDown
    {
        /// <summary>
        /// Inner gray border distance
        /// </summary>
        const int gBorderSpacing = 7;

        /// <summary>
        /// Shadow offset in pixels
        /// </summary>
        const int gShadow = 4;

        /// <summary>
        /// Wrapped Content control 
        /// </summary>
        public Control ContentControl;

        /// <summary>
        /// Host ToolStripControlHost
        /// </summary>
        public ToolStripControlHost Host;

        /// <summary>
        /// Static function to create a menu and host a content control 
        /// </summary>
        /// <param name="control">Content control</param>
        /// <returns>ContentMenu instance</returns>
        public static ContentMenu Create(Control control)
        {
            // Instance 
            ContentMenu menu = new ContentMenu();
            // Attach control 
            menu.AttachControl(control);
            // Give calling code hook
            return menu;
        }

        /// <summary>
        /// Instance constructor initialize styles. 
        /// </summary>
        public ContentMenu()
        {
            // Double buffering with all painting in WM_PAINT avoids flicker, and ResizeRedraw
            // repaints the whole popup on resize.
            DoubleBuffered = true;
            ResizeRedraw = true;
            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            Padding = new Padding(0);
        }

        /// <summary>
        /// Attach control to host
        /// </summary>
        private void AttachControl(Control control)
        {
            // host content control
            ContentControl = control;
            // ensure Control parameters correct
            ContentControl.Location = new Point(gBorderSpacing + gShadow, gBorderSpacing + gShadow);
            // Host control
            Host = new ToolStripControlHost(control);
            Host.Margin = new Padding(0);
            Host.Padding = new Padding(0);
            // AutoSize is off on host and menu so the explicit ClientSize below is kept instead of
            // being recomputed from the items.
            Host.AutoSize = false;
            base.AutoSize = false;
            Items.Add(Host);

            // Pass BackColor if any
            if (control.BackColor != SystemColors.Control)
            {
                // The popup takes the control's color when it differs from the default Control
                // gray; the hosted control's own color is left as it is.
                BackColor = control.BackColor;
            }

            // Size of menu
            base.ClientSize = new Size(
                control.Width + gBorderSpacing * 2 + gShadow,
                control.Height + gBorderSpacing * 2 + gShadow);

            // Fill is set only after the size is computed, so the control's own Width and Height
            // drive the menu size before docking stretches it.
            control.Dock = DockStyle.Fill;
        }

    }
}
