using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DorleNor
{
    partial class QlmExpressLicenseValidationControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ImageList ImageList1;
        private ToolTip tt;
        private System.Windows.Forms.ImageList ImageList2;
        private System.Windows.Forms.PictureBox picImg;
        private System.Windows.Forms.Label lblMessage;
        private RadioButton radLicense;
        private PictureBox picLckIcon;
        private Label lblMsg;
        private PictureBox picLicenseKey;
        private TextBox txtLicenseKey;
        private Label lblLicenseKeyLabel;
        private GroupBox pnlTrial;
        private RoundedPanel panel1;
        private Button btnActivate;
        private Button btnClose;
        private RadioButton radTrial;
        internal RoundedPanel footerPanel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> if disposing; otherwise, <see langword="false"/>.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
this.components = new System.ComponentModel.Container();
System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorleNor.QlmExpressLicenseValidationControl));
this.ImageList1 = new System.Windows.Forms.ImageList(this.components);
this.tt = new System.Windows.Forms.ToolTip(this.components);
this.picLicenseKey = new System.Windows.Forms.PictureBox();
this.radLicense = new System.Windows.Forms.RadioButton();
this.picLckIcon = new System.Windows.Forms.PictureBox();
this.lblMsg = new System.Windows.Forms.Label();
this.txtLicenseKey = new System.Windows.Forms.TextBox();
this.lblLicenseKeyLabel = new System.Windows.Forms.Label();
this.pnlTrial = new System.Windows.Forms.GroupBox();
this.panel1 = new DorleNor.RoundedPanel();
this.footerPanel = new DorleNor.RoundedPanel();
this.btnActivate = new System.Windows.Forms.Button();
this.btnClose = new System.Windows.Forms.Button();
this.radTrial = new System.Windows.Forms.RadioButton();
this.ImageList2 = new System.Windows.Forms.ImageList(this.components);
this.picImg = new System.Windows.Forms.PictureBox();
this.lblMessage = new System.Windows.Forms.Label();
((System.ComponentModel.ISupportInitialize)(this.picLicenseKey)).BeginInit();
((System.ComponentModel.ISupportInitialize)(this.picLckIcon)).BeginInit();
this.pnlTrial.SuspendLayout();
this.panel1.SuspendLayout();
this.footerPanel.SuspendLayout();
((System.ComponentModel.ISupportInitialize)(this.picImg)).BeginInit();
this.SuspendLayout();
this.ImageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(124609))));
this.ImageList1.TransparentColor = System.Drawing.Color.Transparent;
this.ImageList1.Images.SetKeyName(0, StringResources.GetString(125188));
this.ImageList1.Images.SetKeyName(1, StringResources.GetString(125147));
this.ImageList1.Images.SetKeyName(2, StringResources.GetString(124843));
this.ImageList1.Images.SetKeyName(3, StringResources.GetString(125376));
this.ImageList1.Images.SetKeyName(4, StringResources.GetString(125417));
resources.ApplyResources(this.picLicenseKey, StringResources.GetString(124707));
this.picLicenseKey.Name = StringResources.GetString(124707);
this.picLicenseKey.TabStop = false;
resources.ApplyResources(this.radLicense, StringResources.GetString(124629));
this.radLicense.Name = StringResources.GetString(124629);
this.radLicense.UseVisualStyleBackColor = true;
this.radLicense.CheckedChanged += new System.EventHandler(this.RadLicense_CheckedChanged);
this.picLckIcon.BackColor = System.Drawing.Color.Transparent;
resources.ApplyResources(this.picLckIcon, StringResources.GetString(124572));
this.picLckIcon.Name = StringResources.GetString(124572);
this.picLckIcon.TabStop = false;
resources.ApplyResources(this.lblMsg, StringResources.GetString(126560));
this.lblMsg.BackColor = System.Drawing.Color.Transparent;
this.lblMsg.Name = StringResources.GetString(126560);
resources.ApplyResources(this.txtLicenseKey, StringResources.GetString(126490));
this.txtLicenseKey.Name = StringResources.GetString(126490);
resources.ApplyResources(this.lblLicenseKeyLabel, StringResources.GetString(126520));
this.lblLicenseKeyLabel.Name = StringResources.GetString(126520);
resources.ApplyResources(this.pnlTrial, StringResources.GetString(126475));
this.pnlTrial.Controls.Add(this.txtLicenseKey);
this.pnlTrial.Controls.Add(this.lblLicenseKeyLabel);
this.pnlTrial.Controls.Add(this.picLicenseKey);
this.pnlTrial.Name = StringResources.GetString(126475);
this.pnlTrial.TabStop = false;
this.panel1.BackColor = System.Drawing.SystemColors.Control;
this.panel1.SecondaryBackColor = FormColors.GetColor();
this.panel1.BorderColor = PanelColorProvider.GetColor();
this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
this.panel1.Controls.Add(this.footerPanel);
this.panel1.Controls.Add(this.pnlTrial);
this.panel1.Controls.Add(this.btnActivate);
this.panel1.Controls.Add(this.btnClose);
this.panel1.Controls.Add(this.radTrial);
this.panel1.Controls.Add(this.radLicense);
this.panel1.CornerRadius = 8;
this.panel1.CornerCurve = CornerCurveMode.None;
resources.ApplyResources(this.panel1, StringResources.GetString(124567));
this.panel1.GradientMode = LinearGradientMode.Vertical;
this.panel1.Name = StringResources.GetString(124567);
this.footerPanel.BackColor = PanelColorProvider.GetColor();
this.footerPanel.SecondaryBackColor = ActiveColorProvider.GetColor();
this.footerPanel.BorderColor = PanelColorProvider.GetColor();
this.footerPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
this.footerPanel.Controls.Add(this.lblMsg);
this.footerPanel.Controls.Add(this.picLckIcon);
this.footerPanel.CornerRadius = 8;
this.footerPanel.CornerCurve = CornerCurveMode.None;
resources.ApplyResources(this.footerPanel, StringResources.GetString(124642));
this.footerPanel.ForeColor = ColorPalette2.GetColor();
this.footerPanel.GradientMode = LinearGradientMode.Vertical;
this.footerPanel.Name = StringResources.GetString(124642);
resources.ApplyResources(this.btnActivate, StringResources.GetString(126505));
this.btnActivate.Name = StringResources.GetString(126505);
this.btnActivate.UseVisualStyleBackColor = true;
this.btnActivate.Click += new System.EventHandler(this.btnActivate_Click);
resources.ApplyResources(this.btnClose, StringResources.GetString(126501));
this.btnClose.Name = StringResources.GetString(126501);
this.btnClose.UseVisualStyleBackColor = true;
this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
resources.ApplyResources(this.radTrial, StringResources.GetString(124663));
this.radTrial.Checked = true;
this.radTrial.Name = StringResources.GetString(124663);
this.radTrial.TabStop = true;
this.radTrial.UseVisualStyleBackColor = true;
this.radTrial.CheckedChanged += new System.EventHandler(this.RadTrial_CheckedChanged);
this.ImageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringResources.GetString(124754))));
this.ImageList2.TransparentColor = System.Drawing.Color.Transparent;
this.ImageList2.Images.SetKeyName(0, StringResources.GetString(125188));
this.ImageList2.Images.SetKeyName(1, StringResources.GetString(125147));
this.ImageList2.Images.SetKeyName(2, StringResources.GetString(124843));
this.ImageList2.Images.SetKeyName(3, StringResources.GetString(125376));
this.ImageList2.Images.SetKeyName(4, StringResources.GetString(125417));
resources.ApplyResources(this.picImg, StringResources.GetString(125193));
this.picImg.Image = LogoImageGetter.GetImage();
this.picImg.Name = StringResources.GetString(125193);
this.picImg.TabStop = false;
resources.ApplyResources(this.lblMessage, StringResources.GetString(125406));
this.lblMessage.ForeColor = DefaultColorProvider.GetColor();
this.lblMessage.Name = StringResources.GetString(125406);
resources.ApplyResources(this, StringResources.GetString(125386));
this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(228)))), ((int)(((byte)(255)))));
this.Controls.Add(this.panel1);
this.Name = StringResources.GetString(124672);
this.Load += new System.EventHandler(this.QlmExpressLicenseValidationControl_Load);
this.VisibleChanged += new System.EventHandler(this.QlmExpressLicenseValidationControl_VisibleChanged);
this.Controls.SetChildIndex(this.panel1, 0);
((System.ComponentModel.ISupportInitialize)(this.picLicenseKey)).EndInit();
((System.ComponentModel.ISupportInitialize)(this.picLckIcon)).EndInit();
this.pnlTrial.ResumeLayout(false);
this.pnlTrial.PerformLayout();
this.panel1.ResumeLayout(false);
this.panel1.PerformLayout();
this.footerPanel.ResumeLayout(false);
((System.ComponentModel.ISupportInitialize)(this.picImg)).EndInit();
this.ResumeLayout(false);
        }
        #endregion
    }
}
