/*
 * Shows a borderless window filled by a license wizard control. InitializeComponent sets the
 * control's look, texts and handlers, then the constructor loads XML settings into it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Principal;
using DorleNor;

namespace LanviTia
{
    public class LicenseFrm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private DorleNor.v10.QlmWizardControl qlmWizardControl;

        public LicenseFrm(string settingsXml)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the control; called earlier, the
            // field would still be null.
            qlmWizardControl.LoadSettings(null, settingsXml, false);
            qlmWizardControl.PostInitialize();
        }

        /// <summary>
        /// Closing and cancelling the wizard both just close this form.
        /// </summary>
        private void OnWizardClose()
        {
            this.Close();
        }

        private void OnWizardBuyNow()
        {
        }

        private void OnWizardCancel()
        {
            this.Close();
        }

        private void OnWizardTry()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Child components are released only on an explicit dispose, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void  InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseFrm));
            this.components = new System.ComponentModel.Container();
            this.qlmWizardControl = new DorleNor.v10.QlmWizardControl();
            ((System.ComponentModel.ISupportInitialize)(this.qlmWizardControl)).BeginInit();
            this.SuspendLayout();
            this.qlmWizardControl.BackColor = FormColors.GetColor();
            this.qlmWizardControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.qlmWizardControl.Location = new System.Drawing.Point(0, 0);
            this.qlmWizardControl.Name = StringResources.GetString(5547);
            this.qlmWizardControl.ComputerKey = "";
            this.qlmWizardControl.QlmWelcomePageCaption = resources.GetString(StringResources.GetString(7101));
            this.qlmWizardControl.QlmFontLabels = new System.Drawing.Font(StringResources.GetString(7037), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.qlmWizardControl.QlmShowBuyNowButton = true;
            this.qlmWizardControl.QlmProductName = StringResources.GetString(5953);
            this.qlmWizardControl.QlmProductImage = ((System.Drawing.Image)(resources.GetObject(StringResources.GetString(6004))));
            this.qlmWizardControl.QlmApplicationVersion = StringResources.GetString(5944);
            this.qlmWizardControl.QlmCompanyName = StringResources.GetString(5575);
            this.qlmWizardControl.QlmShowTryButton = false;
            this.qlmWizardControl.QlmActivationKey = "";
            this.qlmWizardControl.QlmComputerID = "";
            this.qlmWizardControl.CustomerName = StringResources.GetString(5580);
            this.qlmWizardControl.IsEvaluation = false;
            this.qlmWizardControl.QlmActivationKey = "";
            this.qlmWizardControl.QlmOnlineActivationTextFieldCaption = StringResources.GetString(5975);
            this.qlmWizardControl.QlmFontText = new System.Drawing.Font(StringResources.GetString(7037), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.qlmWizardControl.Email = "";
            this.qlmWizardControl.QlmOnlineActivationPageCaption = resources.GetString(StringResources.GetString(5608));
            this.qlmWizardControl.QlmFontLabels = new System.Drawing.Font(StringResources.GetString(7037), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.qlmWizardControl.Proxy = null;
            this.qlmWizardControl.QlmFormHeaderForeColor = DefaultColorProvider.GetColor();
            this.qlmWizardControl.QlmFormHeaderBackColor = FormColors.GetColor();
            this.qlmWizardControl.QlmTitlesForeColor = ThemeColors.GetColor();
            this.qlmWizardControl.TitleBackColor = AccentColors.GetColor();
            this.qlmWizardControl.QlmWizardTitle = StringResources.GetString(6870);
            this.qlmWizardControl.QlmLicenseBinding = QlmLicenseLib.ELicenseBinding.ComputerName;
            this.qlmWizardControl.QlmFinishText = resources.GetString(StringResources.GetString(6114));
            this.qlmWizardControl.FinishTitle = StringResources.GetString(6050);
            this.qlmWizardControl.QlmWizardLogo = ((System.Drawing.Image)(resources.GetObject(StringResources.GetString(6817))));
            this.qlmWizardControl.QlmBuyNowUrl = StringResources.GetString(6685);
            this.qlmWizardControl.QlmWebServiceUrl = StringResources.GetString(6667);
            this.qlmWizardControl.QlmShowOnlineActivationPage = true;
            this.qlmWizardControl.QlmShowDeactivationPage = false;
            this.qlmWizardControl.ReleaseDate = new System.DateTime(0L);
            this.qlmWizardControl.QlmPublicKey = StringResources.GetString(7426);
            this.qlmWizardControl.license = null;
            this.qlmWizardControl.QlmGUID = StringResources.GetString(7108);
            this.qlmWizardControl.SupportEmail = StringResources.GetString(7029);
            this.qlmWizardControl.SupportUrl = StringResources.GetString(6946);
            this.qlmWizardControl.DefaultQuantity = new decimal(new int[4]);
            this.qlmWizardControl.Size = new System.Drawing.Size(746, 511);
            this.qlmWizardControl.TabIndex = 0;
            this.qlmWizardControl.QlmUserData = "";
            this.qlmWizardControl.QlmShowHelp = false;
            this.qlmWizardControl.QlmClose += new DorleNor.v10.QlmWizardControl.QlmCloseHandler(this.OnWizardClose);
            this.qlmWizardControl.QlmBuyNow += new DorleNor.v10.QlmWizardControl.QlmBuyNowHandler(this.OnWizardBuyNow);
            this.qlmWizardControl.QlmTry += new DorleNor.v10.QlmWizardControl.QlmTryHandler(this.OnWizardTry);
            this.qlmWizardControl.QlmCancel += new DorleNor.v10.QlmWizardControl.QlmCancelHandler(this.OnWizardCancel);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(746, 511);
            this.Controls.Add(this.qlmWizardControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringResources.GetString(6886))));
            this.Name = StringResources.GetString(6801);
            this.Text = StringResources.GetString(6796);
            ((System.ComponentModel.ISupportInitialize)(this.qlmWizardControl)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
