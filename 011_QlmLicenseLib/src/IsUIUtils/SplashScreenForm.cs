/*
 * Shows a borderless, topmost splash window with a logo, a marquee progress bar, a status line and
 * a second text line. Each public method checks InvokeRequired and, when called off the form's
 * thread, re-posts itself with BeginInvoke to run there. ShowSplashScreen runs a message loop on
 * its thread until the form closes. Closing is refused until CloseSplashScreen sets
 * closeSplashScreenFlag, which the FormClosing handler checks.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IsUIUtils
{
    public partial class SplashScreenForm : Form
    {
        /// <summary>
        /// Set only by CloseSplashScreen. While it is false, FormClosing cancels every close
        /// request.
        /// </summary>
        private bool closeSplashScreenFlag;

        private delegate void StatusTextHandler(string text, string text2);

        private delegate void StatusTextWithStatusHandler(string text, string text2, TypeOfMessage tom);

        private delegate void SplashScreenAction();

        public SplashScreenForm()
        {
            InitializeComponent();
            // Reparenting onto the logo lets the transparent back colour show the logo image
            // instead of the form's white background.
            this.labelMessage.Parent = this.pictureBoxLogo;
            this.labelMessage.BackColor = Color.Transparent;
            this.labelMessage.Image = global::IsUIUtils.Properties.Resources.Success;
            this.labelMessage.Text = string.Empty;
            this.labelVersionToken.Text = string.Empty;
            // The logo is 268 high and the bar starts at 266, so they overlap. Bringing the bar
            // forward keeps it fully visible.
            this.progressBarProgress.BringToFront();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image SplashScreenImage
        {
            get { return this.pictureBoxLogo.Image; }
            set { this.pictureBoxLogo.Image = value; }
        }

        public void ShowSplashScreen()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SplashScreenAction(ShowSplashScreen));
                return;
            }
            this.Show();
            // Application.Run blocks the calling thread in a message loop. The thread stays here
            // until CloseSplashScreen lets the form close.
            Application.Run(this);
        }

        public void CloseSplashScreen()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SplashScreenAction(CloseSplashScreen));
                return;
            }
            // The flag must be set before Close, otherwise the FormClosing handler cancels the
            // close.
            this.closeSplashScreenFlag = true;
            this.Close();
        }

        public void UdpateStatusText(string Text, string Text2)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StatusTextHandler(UdpateStatusText), new object[] { Text, Text2 });
                return;
            }
            // Resetting the icon to Success means an Error or Warning icon set by
            // UdpateStatusTextWithStatus does not carry over.
            this.labelMessage.Image = global::IsUIUtils.Properties.Resources.Success;
            this.labelMessage.Text = Text;
            this.labelVersionToken.Text = Text2;
        }

        public void UdpateStatusTextWithStatus(string Text, string Text2, TypeOfMessage tom)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StatusTextWithStatusHandler(UdpateStatusTextWithStatus), new object[] { Text, Text2, tom });
                return;
            }
            // A value that matches none of these cases leaves the previous icon in place.
            switch (tom)
            {
                case TypeOfMessage.Error:
                    this.labelMessage.Image = global::IsUIUtils.Properties.Resources.Error;
                    break;
                case TypeOfMessage.Warning:
                    this.labelMessage.Image = global::IsUIUtils.Properties.Resources.Warning;
                    break;
                case TypeOfMessage.Success:
                    this.labelMessage.Image = global::IsUIUtils.Properties.Resources.Success;
                    break;
            }
            this.labelMessage.Text = Text;
            this.labelVersionToken.Text = Text2;
        }

        private void SplashScreenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.closeSplashScreenFlag)
            {
                e.Cancel = true;
            }
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Hiding does not close the form, so the message loop started in ShowSplashScreen
            // keeps running.
            this.Hide();
        }
    }
}
