namespace IsUIUtils
{
    public partial class SplashScreenForm : global::System.Windows.Forms.Form
    {
        private global::System.ComponentModel.IContainer components = null;
        private global::System.Windows.Forms.ProgressBar progressBarProgress;
        private global::System.Windows.Forms.PictureBox pictureBoxLogo;
        private global::System.Windows.Forms.Label labelMessage;
        private global::System.Windows.Forms.PictureBox pictureBox2;
        private global::System.Windows.Forms.Label labelVersionToken;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(SplashScreenForm));
            this.progressBarProgress = new global::System.Windows.Forms.ProgressBar();
            this.labelMessage = new global::System.Windows.Forms.Label();
            this.pictureBox2 = new global::System.Windows.Forms.PictureBox();
            this.pictureBoxLogo = new global::System.Windows.Forms.PictureBox();
            this.labelVersionToken = new global::System.Windows.Forms.Label();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            //
            // progressBarProgress
            //
            this.progressBarProgress.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarProgress.Location = new global::System.Drawing.Point(0, 266);
            this.progressBarProgress.Margin = new global::System.Windows.Forms.Padding(4, 4, 4, 4);
            this.progressBarProgress.MarqueeAnimationSpeed = 50;
            this.progressBarProgress.Name = "progressBarProgress";
            this.progressBarProgress.Size = new global::System.Drawing.Size(523, 15);
            this.progressBarProgress.Style = global::System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarProgress.TabIndex = 0;
            //
            // labelMessage
            //
            this.labelMessage.AutoSize = true;
            this.labelMessage.BackColor = global::System.Drawing.Color.White;
            this.labelMessage.Font = new global::System.Drawing.Font("Tahoma", 10F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMessage.Image = global::IsUIUtils.Properties.Resources.Success;
            this.labelMessage.Location = new global::System.Drawing.Point(113, 161);
            this.labelMessage.Margin = new global::System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new global::System.Drawing.Size(101, 21);
            this.labelMessage.TabIndex = 3;
            this.labelMessage.Text = "Message here...";
            //
            // pictureBox2
            //
            this.pictureBox2.Anchor = ((global::System.Windows.Forms.AnchorStyles)((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.BackColor = global::System.Drawing.Color.Transparent;
            this.pictureBox2.Image = ((global::System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new global::System.Drawing.Point(483, 6);
            this.pictureBox2.Margin = new global::System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new global::System.Drawing.Size(23, 23);
            this.pictureBox2.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Click += new global::System.EventHandler(this.pictureBox2_Click);
            //
            // pictureBoxLogo
            //
            this.pictureBoxLogo.Anchor = ((global::System.Windows.Forms.AnchorStyles)((((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBoxLogo.BackColor = global::System.Drawing.Color.White;
            this.pictureBoxLogo.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.None;
            this.pictureBoxLogo.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
            this.pictureBoxLogo.Image = ((global::System.Drawing.Image)(resources.GetObject("pictureBoxLogo.Image")));
            this.pictureBoxLogo.Location = new global::System.Drawing.Point(0, 0);
            this.pictureBoxLogo.Margin = new global::System.Windows.Forms.Padding(4, 4, 4, 4);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new global::System.Drawing.Size(523, 268);
            this.pictureBoxLogo.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxLogo.TabIndex = 2;
            this.pictureBoxLogo.TabStop = false;
            //
            // labelVersionToken
            //
            this.labelVersionToken.AutoSize = true;
            this.labelVersionToken.BackColor = global::System.Drawing.Color.White;
            this.labelVersionToken.Font = new global::System.Drawing.Font("Tahoma", 10F, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersionToken.Image = global::IsUIUtils.Properties.Resources.Success;
            this.labelVersionToken.Location = new global::System.Drawing.Point(164, 193);
            this.labelVersionToken.Margin = new global::System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelVersionToken.Name = "labelVersionToken";
            this.labelVersionToken.Size = new global::System.Drawing.Size(115, 21);
            this.labelVersionToken.TabIndex = 5;
            this.labelVersionToken.Text = "VersionToken";
            //
            // SplashScreenForm
            //
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.White;
            this.ClientSize = new global::System.Drawing.Size(523, 281);
            this.Controls.Add(this.labelVersionToken);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressBarProgress);
            this.Controls.Add(this.pictureBoxLogo);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new global::System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "SplashScreenForm";
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Loading...";
            this.TopMost = true;
            this.TransparencyKey = global::System.Drawing.Color.Magenta;
            this.FormClosing += new global::System.Windows.Forms.FormClosingEventHandler(this.SplashScreenForm_FormClosing);
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
