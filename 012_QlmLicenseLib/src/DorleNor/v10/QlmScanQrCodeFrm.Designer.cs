using System;
using System.Drawing;
using CyreRen.Properties;

namespace DorleNor.v10
{
    partial class QlmScanQrCodeFrm
    {
        private global::System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QlmScanQrCodeFrm));
            this.btnClose = new QlmButton();
            this.titleLabel = new System.Windows.Forms.Label();
            this.btnHelp = new QlmButton();
            this.lblHelp = new System.Windows.Forms.Label();
            this.pnlWeb = new System.Windows.Forms.Panel();
            this.pnlFooter = new System.Windows.Forms.Panel();
            this.picQrCode = new System.Windows.Forms.PictureBox();
            this.pnlBody = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).BeginInit();
            this.pnlWeb.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picQrCode)).BeginInit();
            this.pnlBody.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            this.btnClose.UseAccentColor = false;
            this.btnClose.BackPlateColor1 = System.Drawing.SystemColors.ControlDarkDark;
            this.btnClose.Anchor = ((global::System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnClose.AutoValidate = global::System.Windows.Forms.AutoValidate.Disable;
            this.btnClose.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.btnClose.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.btnClose.BorderColor = System.Drawing.SystemColors.Control;
            this.btnClose.BorderRadius = 20;
            this.btnClose.ButtonText = "&Close";
            this.btnClose.BackgroundImage = global::CyreRen.Properties.Resources.CloseIcon;
            this.btnClose.FocusBorderColor = System.Drawing.SystemColors.Control;
            this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.HoverColor = System.Drawing.Color.Transparent;
            this.btnClose.HoverImage = null;
            this.btnClose.PressedImage = null;
            this.btnClose.DisabledImage = null;
            this.btnClose.FocusedImage = null;
            this.btnClose.BorderWidth = 0;
            this.btnClose.ShadowDepth = 0;
            this.btnClose.RoundedCorners = true;
            this.btnClose.GradientAngle = 0D;
            this.btnClose.AnimateHover = true;
            this.btnClose.HoverOpacity = 50D;
            this.btnClose.ImageList = null;
            this.btnClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnClose.ImeMode = global::System.Windows.Forms.ImeMode.Off;
            this.btnClose.KeepPressed = false;
            this.btnClose.Location = new System.Drawing.Point(415, 5);
            this.btnClose.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.BackPlateColor2 = System.Drawing.SystemColors.ControlDarkDark;
            this.btnClose.HoverBackColor = System.Drawing.SystemColors.ControlDark;
            this.btnClose.HoverForeColor = System.Drawing.Color.White;
            this.btnClose.ShowShadow = false;
            this.btnClose.Size = new System.Drawing.Size(94, 28);
            this.btnClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.btnClose.TabIndex = 56;
            this.btnClose.Text = "&Close";
            this.btnClose.TextColor = System.Drawing.Color.White;
            this.btnClose.TextFont = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.IconPadding = 0;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((global::System.Windows.Forms.AnchorStyles) ((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.titleLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.titleLabel.Location = new System.Drawing.Point(12, 7);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(496, 178);
            this.titleLabel.TabIndex = 80;
            this.titleLabel.Text = resources.GetString("titleLabel.Text");
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((global::System.Windows.Forms.AnchorStyles) (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.btnHelp.BackColor = System.Drawing.Color.Transparent;
            this.btnHelp.BorderColor = System.Drawing.SystemColors.Control;
            this.btnHelp.Image = global::CyreRen.Properties.Resources.Help;
            this.btnHelp.ImageList = null;
            this.btnHelp.Location = new System.Drawing.Point(488, 4);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(32, 32);
            this.btnHelp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.btnHelp.TabIndex = 75;
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.IconPadding = 10;
            this.btnHelp.BorderRadius = 6;
            this.btnHelp.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // lblHelp
            // 
            this.lblHelp.AutoSize = true;
            this.lblHelp.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblHelp.ForeColor = System.Drawing.Color.White;
            this.lblHelp.Location = new System.Drawing.Point(6, 9);
            this.lblHelp.Name = "lblHelp";
            this.lblHelp.Size = new System.Drawing.Size(100, 19);
            this.lblHelp.TabIndex = 58;
            this.lblHelp.Text = Resources.ScanTheQrCodeWithYourDeviceOrMobileBrowserDownloadTheLicenseToYourDeviceNToUpdateYourLicenseFileOfflineWithoutUsingAComputerNOr;
            // 
            // pnlWeb
            // 
            this.pnlWeb.BackColor = System.Drawing.Color.DimGray;
            this.pnlWeb.Controls.Add(this.btnHelp);
            this.pnlWeb.Controls.Add(this.lblHelp);
            this.pnlWeb.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlWeb.Location = new System.Drawing.Point(0, 0);
            this.pnlWeb.Name = "pnlWeb";
            this.pnlWeb.Size = new System.Drawing.Size(520, 38);
            this.pnlWeb.TabIndex = 81;
            // 
            // pnlFooter
            // 
            this.pnlFooter.BackColor = System.Drawing.Color.DimGray;
            this.pnlFooter.Controls.Add(this.btnClose);
            this.pnlFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlFooter.Location = new System.Drawing.Point(0, 410);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(520, 38);
            this.pnlFooter.TabIndex = 83;
            // 
            // picQrCode
            // 
            this.picQrCode.Location = new System.Drawing.Point(196, 195);
            this.picQrCode.Name = "picQrCode";
            this.picQrCode.Size = new System.Drawing.Size(160, 160);
            this.picQrCode.TabIndex = 85;
            this.picQrCode.TabStop = false;
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.titleLabel);
            this.pnlBody.Controls.Add(this.picQrCode);
            this.pnlBody.Location = new System.Drawing.Point(0, 38);
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(520, 371);
            this.pnlBody.TabIndex = 86;
            // 
            // QlmScanQrCodeFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96.0F, 96.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(520, 448);
            this.Controls.Add(this.pnlBody);
            this.Controls.Add(this.pnlWeb);
            this.Controls.Add(this.pnlFooter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "QlmScanQrCodeFrm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QlmScanQrCodeFrm";
            this.Shown += new System.EventHandler(this.QlmScanQrCodeFrm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnHelp)).EndInit();
            this.pnlWeb.ResumeLayout(false);
            this.pnlWeb.PerformLayout();
            this.pnlFooter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picQrCode)).EndInit();
            this.pnlBody.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel pnlBody;
        private System.Windows.Forms.PictureBox picQrCode;
        private System.Windows.Forms.Panel pnlFooter;
        private System.Windows.Forms.Panel pnlWeb;
        private QlmButton btnClose;
        internal System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label lblHelp;
        private QlmButton btnHelp;
	}
}
