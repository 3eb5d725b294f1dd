namespace DorleNor.v10
{
  public partial class wizardPagePrivacyPolicy
  {
    private System.ComponentModel.IContainer components;
    internal System.Windows.Forms.PictureBox iconPictureBox;
    private System.Windows.Forms.ToolTip toolTip;
    private System.Windows.Forms.ErrorProvider errorProvider;
    internal System.Windows.Forms.Label titleLabel;
    private System.Windows.Forms.TableLayoutPanel layoutPanel;
    internal QlmButton acceptButton;
    internal QlmButton viewButton;
    internal System.Windows.Forms.WebBrowser policyBrowser;

    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      iconPictureBox = new System.Windows.Forms.PictureBox();
      titleLabel = new System.Windows.Forms.Label();
      toolTip = new System.Windows.Forms.ToolTip(components);
      errorProvider = new System.Windows.Forms.ErrorProvider(components);
      layoutPanel = new System.Windows.Forms.TableLayoutPanel();
      viewButton = new QlmButton();
      policyBrowser = new System.Windows.Forms.WebBrowser();
      acceptButton = new QlmButton();
      ((System.ComponentModel.ISupportInitialize)iconPictureBox).BeginInit();
      ((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
      layoutPanel.SuspendLayout();
      SuspendLayout();
      var iconImage = IconUtils.IutGetResourceFullManifestImageAsIcon("TmVxdVN0YXRpYwA", "NewQuStatic16");
      // 
      // pbIcon
      // 
      iconPictureBox.Location = new System.Drawing.Point(13, 12);
      iconPictureBox.Margin = new System.Windows.Forms.Padding(8, 12, 8, 8);
      iconPictureBox.MinimumSize = new System.Drawing.Size(32, 32);
      iconPictureBox.Size = new System.Drawing.Size(32, 32);
      iconPictureBox.Name = "pbIcon";
      iconPictureBox.Image = iconImage;
      iconPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      iconPictureBox.TabIndex = 52;
      iconPictureBox.TabStop = false;
      // 
      // lblTitle
      // 
      titleLabel.AutoSize = true;
      layoutPanel.SetColumnSpan(titleLabel, 2);
      titleLabel.Font = new System.Drawing.Font("Segoe UI", 20F);
      titleLabel.ForeColor = WizardUtils.HdrTextColor;
      titleLabel.Location = new System.Drawing.Point(61, 8);
      titleLabel.Margin = new System.Windows.Forms.Padding(8);
      titleLabel.Name = "lblTitle";
      titleLabel.Size = new System.Drawing.Size(160, 33);
      titleLabel.TabIndex = 0;
      titleLabel.Text = "Privacy Policy";
      // 
      // errorProvider
      // 
      errorProvider.ContainerControl = this;
      // 
      // tableLayoutPanel1
      // 
      layoutPanel.ColumnCount = 3;
      layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 48F));
      layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      layoutPanel.Controls.Add(viewButton, 1, 2);
      layoutPanel.Controls.Add(policyBrowser, 1, 1);
      layoutPanel.Controls.Add(iconPictureBox, 0, 0);
      layoutPanel.Controls.Add(titleLabel, 1, 0);
      layoutPanel.Controls.Add(acceptButton, 2, 2);
      layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      layoutPanel.Location = new System.Drawing.Point(0, 0);
      layoutPanel.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
      layoutPanel.Name = "tableLayoutPanel1";
      layoutPanel.RowCount = 3;
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 52F));
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 51F));
      layoutPanel.Size = new System.Drawing.Size(598, 452);
      layoutPanel.TabIndex = 0;
      // 
      // btnExport
      // 
      viewButton.AutoSize = true;
      viewButton.FocusRectangleEnabled = false;
      viewButton.Font = new System.Drawing.Font("Segoe UI", 12F);
      viewButton.HoveringColor = WizardUtils.BtnHoveringColor;
      viewButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
      viewButton.ImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      viewButton.ImeMode = System.Windows.Forms.ImeMode.Off;
      viewButton.Location = new System.Drawing.Point(57, 377);
      viewButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      viewButton.MaximumSize = new System.Drawing.Size(0, 31);
      viewButton.MinimumSize = new System.Drawing.Size(120, 31);
      viewButton.Name = "btnExport";
      viewButton.PaintOuterBorder = false;
      viewButton.ShowFocusRectangle = false;
      viewButton.Size = new System.Drawing.Size(140, 31);
      viewButton.TabIndex = 101;
      viewButton.Text = "Export";
      viewButton.UseVisualStyleBackColor = true;
      viewButton.VertFlag = 0;
      viewButton.Click += viewButton_Click;
      // 
      // wbLicenseAgreement
      // 
      layoutPanel.SetColumnSpan(policyBrowser, 2);
      policyBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
      policyBrowser.Location = new System.Drawing.Point(63, 62);
      policyBrowser.Margin = new System.Windows.Forms.Padding(10);
      policyBrowser.Name = "wbLicenseAgreement";
      policyBrowser.Padding = new System.Windows.Forms.Padding(10);
      policyBrowser.Size = new System.Drawing.Size(525, 300);
      policyBrowser.TabIndex = 100;
      // 
      // btnAcceptDecline
      // 
      acceptButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      acceptButton.AutoSize = true;
      acceptButton.ContextMenuStrip = null;
      acceptButton.Font = new System.Drawing.Font("Segoe UI", 12F);
      acceptButton.FocusRectangleEnabled = false;
      acceptButton.HoveringColor = WizardUtils.BtnHoveringColor;
      acceptButton.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
      acceptButton.ImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      acceptButton.ImeMode = System.Windows.Forms.ImeMode.Off;
      acceptButton.Location = new System.Drawing.Point(386, 377);
      acceptButton.Margin = new System.Windows.Forms.Padding(4, 5, 8, 5);
      acceptButton.MaximumSize = new System.Drawing.Size(0, 31);
      acceptButton.MinimumSize = new System.Drawing.Size(120, 31);
      acceptButton.Name = "btnAcceptDecline";
      acceptButton.PaintOuterBorder = false;
      acceptButton.ShowFocusRectangle = false;
      acceptButton.Size = new System.Drawing.Size(140, 31);
      acceptButton.TabIndex = 11;
      acceptButton.Text = "Accept";
      acceptButton.ThisClassIsQlmButton = true;
      acceptButton.UseVisualStyleBackColor = true;
      acceptButton.VertFlag = 0;
      acceptButton.Click += acceptButton_Click;
      // 
      // wizardPagePrivacyPolicy
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      WizardCardExtension.ApplyNormalCardSurface(this);
      Controls.Add(layoutPanel);
      Name = "wizardPagePrivacyPolicy";
      Padding = new System.Windows.Forms.Padding(24, 20, 24, 56);
      Size = new System.Drawing.Size(598, 452);
      Tag = "Welcome";
      VisibleChanged += wizardPageLicenseAgreement_VisibleChanged;
      Enter += wizardPageLicenseAgreement_Enter;
      ((System.ComponentModel.ISupportInitialize)iconPictureBox).EndInit();
      ((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
      layoutPanel.ResumeLayout(false);
      layoutPanel.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
