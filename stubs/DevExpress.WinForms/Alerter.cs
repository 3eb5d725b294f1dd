// Stand-in for DevExpress WinForms (not served by NuGet): the alert window, skins and look-and-feel members that the
// tray program (011 GarmeFen.SysTrayFrm) calls. An alert is a small borderless form shown at the bottom right of the
// screen with the caption and the text, closed after a few seconds.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum VertAlignment { Default, Top, Center, Bottom }

    public class TextOptions
    {
        public VertAlignment VAlignment { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class AppearanceObject
    {
        public Font Font { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }
}

namespace DevExpress.Skins
{
    public static class SkinManager
    {
        public static bool FormSkinsEnabled { get; private set; }
        public static bool MdiFormSkinsEnabled { get; private set; }
        public static void EnableFormSkins() { FormSkinsEnabled = true; }
        public static void EnableMdiFormSkins() { MdiFormSkinsEnabled = true; }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
    }

    public class DefaultLookAndFeel : Component
    {
        public DefaultLookAndFeel() { }
        public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }
}

namespace DevExpress.XtraBars.Alerter
{
    public enum AlertFormShowingEffect { FadeIn, SlideHorizontal, SlideVertical, MoveHorizontal, MoveVertical }

    public class AlertForm : Form
    {
        private readonly Label m_caption = new Label();
        private readonly Label m_text = new Label();
        private readonly PictureBox m_image = new PictureBox();

        public AlertForm(string caption, string text, Image image)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(300, 90);
            m_image.Image = image;
            m_image.SetBounds(8, 8, 32, 32);
            m_caption.Text = caption;
            m_caption.SetBounds(48, 8, 240, 20);
            m_text.Text = text;
            m_text.SetBounds(48, 30, 240, 52);
            Controls.Add(m_image);
            Controls.Add(m_caption);
            Controls.Add(m_text);
        }

        public string Caption => m_caption.Text;
        public string AlertText => m_text.Text;
    }

    public class AlertFormEventArgs : EventArgs
    {
        public AlertFormEventArgs(AlertForm form) { AlertForm = form; }
        public AlertForm AlertForm { get; }
    }

    public delegate void AlertFormEventHandler(object sender, AlertFormEventArgs e);

    public class AlertControl : Component
    {
        public AlertControl() { }
        public AlertControl(IContainer container) { container?.Add(this); }

        public DevExpress.Utils.AppearanceObject AppearanceCaption { get; } = new DevExpress.Utils.AppearanceObject();
        public DevExpress.Utils.AppearanceObject AppearanceText { get; } = new DevExpress.Utils.AppearanceObject();
        public bool AutoHeight { get; set; }
        public bool AllowHtmlText { get; set; }
        public int FormMaxCount { get; set; }
        public AlertFormShowingEffect FormShowingEffect { get; set; }
        public ImageList ImageList { get; set; }
        public int AutoFormDelay { get; set; } = 7000;
        public List<AlertForm> AlertFormList { get; } = new List<AlertForm>();

        public event AlertFormEventHandler BeforeFormShow;

        public void Show(Form owner, string caption, string text, Image image)
        {
            AlertForm form = new AlertForm(caption, text, image);
            if (AppearanceCaption.Options.UseFont && AppearanceCaption.Font != null)
            {
                form.Controls[1].Font = AppearanceCaption.Font;
            }
            if (AppearanceText.Options.UseFont && AppearanceText.Font != null)
            {
                form.Controls[2].Font = AppearanceText.Font;
            }
            BeforeFormShow?.Invoke(this, new AlertFormEventArgs(form));
            while (FormMaxCount > 0 && AlertFormList.Count >= FormMaxCount)
            {
                AlertFormList[0].Close();
                AlertFormList.RemoveAt(0);
            }
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Right - form.Width, area.Bottom - form.Height * (AlertFormList.Count + 1));
            AlertFormList.Add(form);
            form.FormClosed += (s, e) => AlertFormList.Remove(form);
            Timer timer = new Timer { Interval = AutoFormDelay };
            timer.Tick += (s, e) => { timer.Dispose(); if (!form.IsDisposed) form.Close(); };
            timer.Start();
            form.Show(owner);
        }
    }
}

namespace DevExpress.XtraEditors
{
    // A panel with the skin's border.
    public class PanelControl : Panel
    {
        public PanelControl() { BorderStyle = BorderStyle.FixedSingle; }
    }
}

namespace DevExpress.XtraTab
{
}
namespace DevExpress.XtraTab { internal static class Placeholder { } }
