// Written for the build: the tray's pop-up notifiers, which SysTrayFrm creates (CreateAlertNotifier,
// CreateSystemNotifier, PostMessageAlert) and no part holds. A notifier is a borderless window drawn from its
// background bitmap (the key colour made transparent), with a close button bitmap and the title and content text in
// their rectangles; Show fades it in at the bottom right of the screen, keeps it for the given time and fades it out.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GarmeFen
{
    public class TaskbarNotifier : Form
    {
        private Bitmap m_background;
        private Bitmap m_close;
        private Point m_closeLocation;
        private string m_title = string.Empty;
        private string m_content = string.Empty;
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();
        private int m_showMs, m_stayMs, m_hideMs, m_elapsedMs;

        public TaskbarNotifier()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(280, 180);
            m_timer.Interval = 50;
            m_timer.Tick += OnTimerTick;
        }

        public Rectangle TitleRectangle { get; set; }
        public Rectangle ContentRectangle { get; set; }
        public string TitleText => m_title;
        public string ContentText => m_content;

        public void SetBackgroundBitmap(Image image, Color transparencyColor)
        {
            m_background = image == null ? null : new Bitmap(image);
            if (m_background != null)
            {
                m_background.MakeTransparent(transparencyColor);
                Size = m_background.Size;
            }
        }

        public void SetCloseBitmap(Image image, Color transparencyColor, Point position)
        {
            m_close = image == null ? null : new Bitmap(image);
            m_close?.MakeTransparent(transparencyColor);
            m_closeLocation = position;
        }

        public void Show(string title, string content, int timeToShow, int timeToStay, int timeToHide)
        {
            m_title = title ?? string.Empty;
            m_content = content ?? string.Empty;
            m_showMs = Math.Max(timeToShow, 1);
            m_stayMs = timeToStay;
            m_hideMs = Math.Max(timeToHide, 1);
            m_elapsedMs = 0;
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width, area.Bottom - Height);
            Opacity = 0;
            Invalidate();
            Show();
            m_timer.Start();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            m_elapsedMs += m_timer.Interval;
            if (m_elapsedMs < m_showMs)
            {
                Opacity = (double)m_elapsedMs / m_showMs;
            }
            else if (m_elapsedMs < m_showMs + m_stayMs)
            {
                Opacity = 1;
            }
            else if (m_elapsedMs < m_showMs + m_stayMs + m_hideMs)
            {
                Opacity = 1 - (double)(m_elapsedMs - m_showMs - m_stayMs) / m_hideMs;
            }
            else
            {
                m_timer.Stop();
                Hide();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (m_close != null && new Rectangle(m_closeLocation, m_close.Size).Contains(e.Location))
            {
                m_timer.Stop();
                Hide();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_background != null)
            {
                e.Graphics.DrawImage(m_background, 0, 0, m_background.Width, m_background.Height);
            }
            if (m_close != null)
            {
                e.Graphics.DrawImage(m_close, m_closeLocation);
            }
            TextRenderer.DrawText(e.Graphics, m_title, new Font(Font, FontStyle.Bold), TitleRectangle, ForeColor, TextFormatFlags.WordBreak);
            TextRenderer.DrawText(e.Graphics, m_content, Font, ContentRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }

    // The system notifier: the same window, for the messages of the system (service state) rather than of the tasks.
    public class SystemTaskbarNotifier : TaskbarNotifier
    {
    }
}
