/*
 * A wizard page shows a privacy policy in an embedded web browser, with one button that records
 * acceptance and another that prints the policy. The constructor builds the controls and replaces
 * the designer's texts with resource strings. When a wizard is present, PostInitialize loads the
 * policy URL and the logo, then positions the card and activates the page. Accepting sets the
 * parent's consent status, and SetFinishButton then picks the finish button's label and action
 * from that status. NextPage picks the following page from the parent's skip, purchase and
 * evaluation flags.
 */
namespace DorleNor.v10
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	[ToolboxItem(false)]
	public class wizardPagePrivacyPolicy : QlmWizardPage
	{
		public wizardPagePrivacyPolicy()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			ApplyStyle(true);
			// The title set here is overwritten by the parent's TopicInformation in PostInitialize
			// whenever a wizard is present.
			statusLabel.Text = Properties.Resources.PrivacyPolicyTitle;
			acceptButton.Text = Properties.Resources.AcceptPrivacyPolicy;
			printButton.Text = Properties.Resources.PrintPrivacyPolicy;
		}

		/// <summary>
		/// Hands the base class the table layout that holds every control of this page.
		/// </summary>
		protected override Control CardContentControl
		{
			get
			{
				return this.tableLayoutPanelContent;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
            {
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
			this.logoPicture = new System.Windows.Forms.PictureBox();
			this.statusLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.tableLayoutPanelContent = new System.Windows.Forms.TableLayoutPanel();
			this.acceptButton = new QlmButton();
			this.printButton = new QlmButton();
			this.policyBrowser = new System.Windows.Forms.WebBrowser();
			((System.ComponentModel.ISupportInitialize)(this.logoPicture)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.tableLayoutPanelContent.SuspendLayout();
			this.SuspendLayout();
			// 
			// logoPicture
			// 
			this.logoPicture.CausesValidation = false;
			this.logoPicture.Image = Properties.Resources.PrivacyPolicyLogo;
			this.logoPicture.Location = new System.Drawing.Point(13, 12);
			this.logoPicture.Margin = new System.Windows.Forms.Padding(8, 12, 8, 8);
			this.logoPicture.MinimumSize = new System.Drawing.Size(32, 32);
			this.logoPicture.Name = "qlmBanner";
			this.logoPicture.Size = new System.Drawing.Size(32, 32);
			this.logoPicture.SizeMode = PictureBoxSizeMode.StretchImage;
			this.logoPicture.TabIndex = 52;
			this.logoPicture.TabStop = false;
			// 
			// statusLabel
			// 
			this.statusLabel.AutoSize = true;
			this.tableLayoutPanelContent.SetColumnSpan(this.statusLabel, 2);
			this.statusLabel.Font = new Font("Microsoft Sans Serif", 20F);
			this.statusLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.statusLabel.Location = new System.Drawing.Point(61, 8);
			this.statusLabel.Margin = new System.Windows.Forms.Padding(8);
			this.statusLabel.Name = "lblTop";
			this.statusLabel.Size = new System.Drawing.Size(160, 33);
			this.statusLabel.TabIndex = 0;
			this.statusLabel.Text = "Privacy Policy";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// tableLayoutPanelContent
			// 
			this.tableLayoutPanelContent.ColumnCount = 3;
			this.tableLayoutPanelContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 48F));
			this.tableLayoutPanelContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelContent.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelContent.Controls.Add(this.statusLabel, 1, 0);
			this.tableLayoutPanelContent.Controls.Add(this.acceptButton, 2, 2);
			this.tableLayoutPanelContent.Controls.Add(this.logoPicture, 0, 0);
			this.tableLayoutPanelContent.Controls.Add(this.policyBrowser, 1, 1);
			this.tableLayoutPanelContent.Controls.Add(this.printButton, 1, 2);
			this.tableLayoutPanelContent.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelContent.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
			this.tableLayoutPanelContent.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelContent.Name = "tableLayoutPanelContent";
			this.tableLayoutPanelContent.RowCount = 3;
			this.tableLayoutPanelContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
			this.tableLayoutPanelContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelContent.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 51F));
			this.tableLayoutPanelContent.Size = new System.Drawing.Size(598, 452);
			this.tableLayoutPanelContent.TabIndex = 0;
			// 
			// acceptButton
			// 
			this.acceptButton.ShowCheckMarkOnHover = false;
			this.acceptButton.ButtonBackColor = System.Drawing.Color.Transparent;
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.AutoSize = true;
			this.acceptButton.BackColor = System.Drawing.Color.Transparent;
			this.acceptButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.acceptButton.BorderRadius = 25;
			this.acceptButton.ButtonText = "View Details";
			this.acceptButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.acceptButton.CheckMarkColor = System.Drawing.SystemColors.ControlText;
			this.acceptButton.Font = new Font("Microsoft Sans Serif", 12F);
			this.acceptButton.HalfColor = System.Drawing.Color.White;
			this.acceptButton.AltFont = null;
			this.acceptButton.HoverImage = null;
			this.acceptButton.NormalImage = null;
			this.acceptButton.PressedImage = null;
			this.acceptButton.OffsetX = 0;
			this.acceptButton.OffsetY = 0;
			this.acceptButton.Animate = true;
			this.acceptButton.Angle = 0D;
			this.acceptButton.RoundedCorners = true;
			this.acceptButton.Blur = 50D;
			this.acceptButton.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.acceptButton.Outline = false;
			this.acceptButton.Location = new System.Drawing.Point(386, 377);
			this.acceptButton.Margin = new System.Windows.Forms.Padding(4, 5, 8, 5);
			this.acceptButton.MaximumSize = new System.Drawing.Size(0, 31);
			this.acceptButton.MinimumSize = new System.Drawing.Size(120, 31);
			this.acceptButton.Name = "btnX_ViewDetails";
			this.acceptButton.BorderColor = System.Drawing.Color.Transparent;
			this.acceptButton.HoverBackColor = System.Drawing.Color.WhiteSmoke;
			this.acceptButton.HoverForeColor = System.Drawing.Color.DarkGreen;
			this.acceptButton.ShowShadow = false;
			this.acceptButton.Size = new System.Drawing.Size(140, 31);
			this.acceptButton.TabIndex = 11;
			this.acceptButton.Text = "View Details";
			this.acceptButton.TextAlign = ContentAlignment.MiddleCenter;
			this.acceptButton.TextHotColor = Color.DarkGreen;
			this.acceptButton.HotFont = new Font("Microsoft Sans Serif", 12F);
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// printButton
			// 
			this.printButton.ShowCheckMarkOnHover = false;
			this.printButton.ButtonBackColor = System.Drawing.Color.Transparent;
			this.printButton.AutoSize = true;
			this.printButton.BackColor = System.Drawing.Color.Transparent;
			this.printButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.printButton.BorderRadius = 25;
			this.printButton.ButtonText = "View Privacy Policy";
			this.printButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.printButton.CheckMarkColor = System.Drawing.SystemColors.ControlText;
			this.printButton.Font = new Font("Microsoft Sans Serif", 12F);
			this.printButton.HalfColor = System.Drawing.Color.White;
			this.printButton.AltFont = null;
			this.printButton.HoverImage = null;
			this.printButton.NormalImage = null;
			this.printButton.PressedImage = null;
			this.printButton.OffsetX = 0;
			this.printButton.OffsetY = 0;
			this.printButton.Animate = true;
			this.printButton.Angle = 0D;
			this.printButton.RoundedCorners = true;
			this.printButton.Blur = 50D;
			this.printButton.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.printButton.Outline = false;
			this.printButton.Location = new System.Drawing.Point(57, 377);
			this.printButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.printButton.MaximumSize = new System.Drawing.Size(0, 31);
			this.printButton.MinimumSize = new System.Drawing.Size(120, 31);
			this.printButton.Name = "btnX_ViewPrivacyPolicy";
			this.printButton.BorderColor = System.Drawing.Color.Transparent;
			this.printButton.HoverBackColor = System.Drawing.Color.WhiteSmoke;
			this.printButton.HoverForeColor = System.Drawing.Color.DarkGreen;
			this.printButton.ShowShadow = false;
			this.printButton.Size = new System.Drawing.Size(140, 31);
			this.printButton.TabIndex = 101;
			this.printButton.Text = "View Privacy Policy";
			this.printButton.TextAlign = ContentAlignment.MiddleCenter;
			this.printButton.TextHotColor = Color.DarkGreen;
			this.printButton.HotFont = new Font("Microsoft Sans Serif", 12F);
			this.printButton.Click += new System.EventHandler(this.printButton_Click);
			// 
			// policyBrowser
			// 
			this.policyBrowser.BackColor = System.Drawing.Color.White;
			this.tableLayoutPanelContent.SetColumnSpan(this.policyBrowser, 2);
			this.policyBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.policyBrowser.Location = new System.Drawing.Point(63, 62);
			this.policyBrowser.Margin = new System.Windows.Forms.Padding(10);
			this.policyBrowser.Name = "wbxHtmlPrivacyPolicy";
			this.policyBrowser.Padding = new System.Windows.Forms.Padding(10);
			this.policyBrowser.Size = new System.Drawing.Size(525, 300);
			this.policyBrowser.TabIndex = 100;
			this.policyBrowser.DocumentText = "wbxHtmlPrivacyPolicy";
			// 
			// wizardPagePrivacyPolicy
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tableLayoutPanelContent);
			this.Name = "wizardPagePrivacyPolicy";
			this.Padding = new System.Windows.Forms.Padding(24, 20, 24, 56);
			this.Size = new System.Drawing.Size(598, 452);
			this.Text = "";
			this.Load += new System.EventHandler(this.wizardPagePrivacyPolicy_Load);
			this.Resize += new System.EventHandler(this.wizardPagePrivacyPolicy_Resize);
			((System.ComponentModel.ISupportInitialize)(this.logoPicture)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.tableLayoutPanelContent.ResumeLayout(false);
			this.tableLayoutPanelContent.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region UserDefinedControls
		internal Label statusLabel;
		private System.ComponentModel.IContainer components;
		internal System.Windows.Forms.PictureBox logoPicture;
		private ToolTip toolTip1;
		private ErrorProvider errorProvider1;
		internal QlmButton acceptButton;
		private TableLayoutPanel tableLayoutPanelContent;
		internal QlmButton printButton;
		internal WebBrowser policyBrowser;
		#endregion // User defined controls

		#region WizardPage
		public override void Initialize(QlmWizardControl parent)
		{
			base.Initialize(parent);
		}

		public override void PostInitialize()
		{
			// With no wizard, the topic, policy and logo keep their constructor values, but the
			// card is still positioned and the page activated.
			if (Wizard != null)
			{
				// Set topic information
				statusLabel.Text = wizardParent.TopicInformation;

				// privacy policy
				policyBrowser.ScriptErrorsSuppressed = true;
				policyBrowser.Navigate(Wizard.PrivacyPolicyUrl);
				logoPicture.Image = Wizard.GetLogo(logoPicture.Image);
			}

			PositionCard();
			Activate();
		}

		/// <summary>
		/// The card is repositioned on both Load and Resize so it follows the page's current size.
		/// </summary>
		private void wizardPagePrivacyPolicy_Load(object sender, EventArgs e)
		{
			PositionCard();
		}

		public override void PositionControls()
		{
		}

		private void wizardPagePrivacyPolicy_Resize(object sender, EventArgs e)
		{
			PositionCard();
		}

		/// <summary>
		/// accept privacy policy.
		/// </summary>
		private void acceptButton_Click(object sender, EventArgs e)
		{
			// The status is set first, so both UpdatePrivacyConsentTransaction and SetFinishButton
			// see Accepted.
			wizardParent.PrivacyConsentTransaction = QlmWizardControl.EPrivacyConsentStatus.Accepted;
			if (wizardParent.canClose)
			{
				QlmWizardControl.UpdatePrivacyConsentTransaction(wizardParent);
			}
			SetFinishButton();
		}

		private void printButton_Click(object sender, EventArgs e)
		{
			Wizard.PrintPrivacyPolicy();
		}

		/// <summary>
		/// The checks run in order and the first match wins. For example, with SkipTrial false,
		/// AllowPurchase true and the activation page disabled, AllowEvaluation true leads to the
		/// deactivation page. If nothing matches, this page is activated again.
		/// </summary>
		public override void NextPage()
		{
			if (wizardParent.SkipTrial)
			{
				wizardParent.GetPage(Wizard.fourthPageIndex).Activate();
				return;
			}

			if (wizardParent.AllowPurchase)
            {
                if (wizardParent.activationMethodPage.Enabled)
                {
					wizardParent.GetPage(Wizard.fifthPageIndex).Activate();
					return;
                }
            }

			if (wizardParent.AllowEvaluation)
            {
                if (!wizardParent.activationMethodPage.Enabled)
                {
					wizardParent.GetPage(Wizard.pageIndexDeactivation).Activate();
					return;
                }
			}

			Activate();
		}

		/// <summary>
		/// Accepted and Published both count as consent. Without consent, a parent that can close
		/// still gets Finish, and otherwise the button becomes Close with a Cancel action.
		/// </summary>
		public override void SetFinishButton()
		{
			// user accepted privacy policy.
			if (wizardParent.PrivacyConsentTransaction == QlmWizardControl.EPrivacyConsentStatus.Accepted ||
				wizardParent.PrivacyConsentTransaction == QlmWizardControl.EPrivacyConsentStatus.Published)
			{
				if (wizardParent.IsLastPage(this))
				{
					wizardParent.Navigate(this, QlmWizardControl.FinishLbl, true);
					SetFinishButtonAction(EFinishButtonAction.Finish);
					// The buttons are refreshed only when Finish is shown on the last page.
					wizardParent.UpdateButtons(null, null);
				}
				else
				{
					wizardParent.Navigate(this, QlmWizardControl.NextLbl, true);
					SetFinishButtonAction(EFinishButtonAction.Next);
				}
			}
			else // user not accepted privacy policy.
			{
				if (wizardParent.canClose)
				{
					wizardParent.Navigate(this, QlmWizardControl.FinishLbl, true);
					SetFinishButtonAction(EFinishButtonAction.Finish);
				}
				else
				{
					wizardParent.Navigate(this, QlmWizardControl.CloseLbl, true);
					SetFinishButtonAction(EFinishButtonAction.Cancel);
				}
			}
		}
		#endregion // WizardPage
	}
}
