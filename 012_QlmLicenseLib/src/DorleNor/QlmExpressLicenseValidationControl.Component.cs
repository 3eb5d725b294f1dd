/*
 * Builds the control tree. pnlControl holds a header panel with the help label and privacy
 * picture, a group box with the key label, text box and error picture, the two buttons and the two
 * radio buttons. The button, radio, Load and VisibleChanged handlers are wired here. The text box
 * TextChanged handler is attached later, in VisibleChanged.
 */
using CyreRen.Properties;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DorleNor
{
    public partial class QlmExpressLicenseValidationControl : QlmBaseControl
    {

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The tooltip and both image lists were created with components as their
                // container, so disposing it releases them.
                if (components != null)
                {
                    components.Dispose();
                }
            }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QlmExpressLicenseValidationControl));
            this.imlIcons = new System.Windows.Forms.ImageList(this.components);
            this.tpControl = new System.Windows.Forms.ToolTip(this.components);
            this.picError = new System.Windows.Forms.PictureBox();
            this.rbtnTrial = new System.Windows.Forms.RadioButton();
            this.picPrivacy = new System.Windows.Forms.PictureBox();
            this.lblHelpText = new System.Windows.Forms.Label();
            this.txtActivationKey = new System.Windows.Forms.TextBox();
            this.lblActivationKey = new System.Windows.Forms.Label();
            this.gbControls = new System.Windows.Forms.GroupBox();
            this.pnlControl = new GradientPanel();
            this.headerPanel2 = new GradientPanel();
            this.btnContinue = new Button();
            this.btnClose = new Button();
            this.rbtnKey = new System.Windows.Forms.RadioButton();
            this.imlExpressIcons = new System.Windows.Forms.ImageList(this.components);
            this.picLicenseStatus = new System.Windows.Forms.PictureBox();
            this.lblProductInfo = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picError)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPrivacy)).BeginInit();
            this.gbControls.SuspendLayout();
            this.pnlControl.SuspendLayout();
            this.headerPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picLicenseStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // imlIcons
            // 
            this.imlIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(39219))));
            this.imlIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imlIcons.Images.SetKeyName(0, StringTable.Resolve(39421));
            this.imlIcons.Images.SetKeyName(1, StringTable.Resolve(39398));
            this.imlIcons.Images.SetKeyName(2, StringTable.Resolve(38732));
            this.imlIcons.Images.SetKeyName(3, StringTable.Resolve(44520));
            this.imlIcons.Images.SetKeyName(4, StringTable.Resolve(44486));
            // 
            // picError
            // 
            resources.ApplyResources(this.picError, StringTable.Resolve(45036));
            this.picError.Name = StringTable.Resolve(45036);
            this.picError.TabStop = false;
            // 
            // rbtnTrial
            // 
            resources.ApplyResources(this.rbtnTrial, StringTable.Resolve(44603));
            this.rbtnTrial.Name = StringTable.Resolve(44603);
            this.rbtnTrial.UseVisualStyleBackColor = true;
            this.rbtnTrial.CheckedChanged += new System.EventHandler(this.rbtnTrial_CheckedChanged);
            // 
            // picPrivacy
            // 
            this.picPrivacy.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.picPrivacy, StringTable.Resolve(44617));
            this.picPrivacy.Name = StringTable.Resolve(44617);
            this.picPrivacy.TabStop = false;
            // 
            // lblHelpText
            // 
            resources.ApplyResources(this.lblHelpText, StringTable.Resolve(44569));
            this.lblHelpText.BackColor = System.Drawing.Color.Transparent;
            this.lblHelpText.Name = StringTable.Resolve(44569);
            // 
            // txtActivationKey
            // 
            resources.ApplyResources(this.txtActivationKey, StringTable.Resolve(44548));
            this.txtActivationKey.Name = StringTable.Resolve(44548);
            // 
            // lblActivationKey
            // 
            resources.ApplyResources(this.lblActivationKey, StringTable.Resolve(44429));
            this.lblActivationKey.Name = StringTable.Resolve(44429);
            // 
            // gbControls
            // 
            resources.ApplyResources(this.gbControls, StringTable.Resolve(40492));
            this.gbControls.Controls.Add(this.txtActivationKey);
            this.gbControls.Controls.Add(this.lblActivationKey);
            this.gbControls.Controls.Add(this.picError);
            this.gbControls.Name = StringTable.Resolve(40492);
            this.gbControls.TabStop = false;
            // 
            // pnlControl
            // 
            this.pnlControl.StartColor = System.Drawing.Color.White;
            this.pnlControl.EndColor = System.Drawing.Color.WhiteSmoke;
            this.pnlControl.BorderColor = System.Drawing.Color.Silver;
            this.pnlControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlControl.Controls.Add(this.headerPanel2);
            this.pnlControl.Controls.Add(this.gbControls);
            this.pnlControl.Controls.Add(this.btnContinue);
            this.pnlControl.Controls.Add(this.btnClose);
            this.pnlControl.Controls.Add(this.rbtnKey);
            this.pnlControl.Controls.Add(this.rbtnTrial);
            this.pnlControl.CornerRadius = 8;
            this.pnlControl.CornerMode = CornerCurveMode.None;
            resources.ApplyResources(this.pnlControl, StringTable.Resolve(44651));
            this.pnlControl.GradientMode = LinearGradientMode.Vertical;
            this.pnlControl.Name = StringTable.Resolve(44651);
            // 
            // headerPanel2
            // 
            this.headerPanel2.StartColor = System.Drawing.Color.Silver;
            this.headerPanel2.EndColor = System.Drawing.Color.White;
            this.headerPanel2.BorderColor = System.Drawing.Color.Silver;
            this.headerPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.headerPanel2.Controls.Add(this.lblHelpText);
            this.headerPanel2.Controls.Add(this.picPrivacy);
            this.headerPanel2.CornerRadius = 8;
            this.headerPanel2.CornerMode = CornerCurveMode.None;
            resources.ApplyResources(this.headerPanel2, StringTable.Resolve(42084));
            this.headerPanel2.ForeColor = System.Drawing.Color.Black;
            this.headerPanel2.GradientMode = LinearGradientMode.Vertical;
            this.headerPanel2.Name = StringTable.Resolve(42084);
            // 
            // btnContinue
            // 
            resources.ApplyResources(this.btnContinue, StringTable.Resolve(40514));
            this.btnContinue.Name = StringTable.Resolve(40514);
            this.btnContinue.UseVisualStyleBackColor = true;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnClose
            // 
            resources.ApplyResources(this.btnClose, StringTable.Resolve(40621));
            this.btnClose.Name = StringTable.Resolve(40621);
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // rbtnKey
            // 
            resources.ApplyResources(this.rbtnKey, StringTable.Resolve(40468));
            this.rbtnKey.Checked = true;
            this.rbtnKey.Name = StringTable.Resolve(40468);
            this.rbtnKey.TabStop = true;
            this.rbtnKey.UseVisualStyleBackColor = true;
            this.rbtnKey.CheckedChanged += new System.EventHandler(this.rbtnKey_CheckedChanged);
            // 
            // imlExpressIcons
            // 
            this.imlExpressIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.Resolve(44724))));
            this.imlExpressIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imlExpressIcons.Images.SetKeyName(0, StringTable.Resolve(39421));
            this.imlExpressIcons.Images.SetKeyName(1, StringTable.Resolve(39398));
            this.imlExpressIcons.Images.SetKeyName(2, StringTable.Resolve(38732));
            this.imlExpressIcons.Images.SetKeyName(3, StringTable.Resolve(44520));
            this.imlExpressIcons.Images.SetKeyName(4, StringTable.Resolve(44486));
            // 
            // picLicenseStatus
            // 
            resources.ApplyResources(this.picLicenseStatus, StringTable.Resolve(47702));
            this.picLicenseStatus.Image = Resources.logo;
            this.picLicenseStatus.Name = StringTable.Resolve(47702);
            this.picLicenseStatus.TabStop = false;
            // 
            // lblProductInfo
            // 
            resources.ApplyResources(this.lblProductInfo, StringTable.Resolve(40612));
            this.lblProductInfo.ForeColor = System.Drawing.Color.Red;
            this.lblProductInfo.Name = StringTable.Resolve(40612);
            // 
            // QlmExpressLicenseValidationControl
            // 
            resources.ApplyResources(this, StringTable.Resolve(40653));
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(205, 228, 255);
            this.Controls.Add(this.pnlControl);
            this.Name = StringTable.Resolve(47693);
            this.Load += new System.EventHandler(this.QlmExpressLicenseValidationControl_Load);
            this.VisibleChanged += new System.EventHandler(this.QlmExpressLicenseValidationControl_VisibleChanged);
            this.Controls.SetChildIndex(this.pnlControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picError)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPrivacy)).EndInit();
            this.gbControls.ResumeLayout(false);
            this.gbControls.PerformLayout();
            this.pnlControl.ResumeLayout(false);
            this.pnlControl.PerformLayout();
            this.headerPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picLicenseStatus)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Both image lists get the same five key names, so a key looked up elsewhere selects the
        /// matching slot in either list.
        /// </summary>
        private System.Windows.Forms.ImageList imlIcons;
        private System.Windows.Forms.ToolTip tpControl;
        private System.Windows.Forms.ImageList imlExpressIcons;
        private System.Windows.Forms.PictureBox picLicenseStatus;
        private System.Windows.Forms.Label lblProductInfo;
        private System.Windows.Forms.RadioButton rbtnTrial;
        private System.Windows.Forms.PictureBox picPrivacy;
        private System.Windows.Forms.Label lblHelpText;
        private System.Windows.Forms.PictureBox picError;
        private System.Windows.Forms.TextBox txtActivationKey;
        private System.Windows.Forms.Label lblActivationKey;
        private System.Windows.Forms.GroupBox gbControls;
        private GradientPanel pnlControl;
        private Button btnContinue;
        private Button btnClose;
        private System.Windows.Forms.RadioButton rbtnKey;
        internal GradientPanel headerPanel2;
    }
}
