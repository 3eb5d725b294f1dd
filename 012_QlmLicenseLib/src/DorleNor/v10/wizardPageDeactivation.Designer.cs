namespace DorleNor.v10
{
    partial class wizardPageDeactivation
    {

        /// <remarks>
        /// Required by the Windows Form Designer
        /// </remarks>
        private global::System.ComponentModel.IContainer components;

        protected override global::System.Windows.Forms.Control CardContentControl
        {
            get { return this.contentPanel; }
        }

        /// <remarks>
        /// Required method for Designer support - do not modify the contents of
        /// this method with the code editor.
        /// </remarks>
        private void InitializeComponent()
        {
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(wizardPageDeactivation));
            this.headerIcon = new global::System.Windows.Forms.PictureBox();
            this.detailLabel = new global::System.Windows.Forms.Label();
            this.cancelButton = new global::DorleNor.v10.QlmButton();
            this.messageBox = new global::DorleNor.v10.TextField();
            this.iconPicture = new global::System.Windows.Forms.PictureBox();
            this.statusPicture = new global::System.Windows.Forms.PictureBox();
            this.noteLabel = new global::System.Windows.Forms.Label();
            this.headingLabel = new global::System.Windows.Forms.Label();
            this.titleLabel = new global::System.Windows.Forms.Label();
            this.contentPanel = new global::System.Windows.Forms.TableLayoutPanel();
            this.deactivateButton = new global::DorleNor.v10.QlmButton();
            ((global::System.ComponentModel.ISupportInitialize)(this.headerIcon)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.iconPicture)).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.statusPicture)).BeginInit();
            this.contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // headerIcon
            // 
            this.headerIcon.CausesValidation = false;
            this.headerIcon.Image = global::CyreRen.Properties.Resources.merchant;
            this.headerIcon.Location = new global::System.Drawing.Point(13, 12);
            this.headerIcon.Margin = new global::System.Windows.Forms.Padding(8, 12, 8, 8);
            this.headerIcon.MinimumSize = new global::System.Drawing.Size(32, 32);
            this.headerIcon.Name = "headerIcon";
            this.headerIcon.Size = new global::System.Drawing.Size(32, 32);
            this.headerIcon.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.headerIcon.TabIndex = 53;
            this.headerIcon.TabStop = false;
            // 
            // detailLabel
            // 
            this.detailLabel.AutoSize = true;
            this.contentPanel.SetColumnSpan(this.detailLabel, 3);
            this.detailLabel.Font = new global::System.Drawing.Font("Segoe UI", 12F);
            this.detailLabel.ForeColor = global::System.Drawing.Color.Black;
            this.detailLabel.Location = new global::System.Drawing.Point(8, 133);
            this.detailLabel.Name = "detailLabel";
            this.detailLabel.Size = new global::System.Drawing.Size(101, 19);
            this.detailLabel.TabIndex = 2;
            this.detailLabel.Text = "Enter Your Key";
            // 
            // cancelButton
            // 
            this.cancelButton.AccentVisible = false;
            this.cancelButton.ActiveBackColor = global::System.Drawing.SystemColors.Control;
            this.cancelButton.AutoSize = true;
            this.cancelButton.BackColor = global::System.Drawing.SystemColors.Control;
            this.cancelButton.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.cancelButton.BorderRadius = 25;
            this.cancelButton.ButtonText = "Cancel";
            this.contentPanel.SetColumnSpan(this.cancelButton, 2);
            this.cancelButton.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.cancelButton.DisabledBackColor = global::System.Drawing.Color.Black;
            this.cancelButton.Font = new global::System.Drawing.Font("Segoe UI", 12F);
            this.cancelButton.GradientColor = global::System.Drawing.Color.Transparent;
            this.cancelButton.HoverImage = null;
            this.cancelButton.Icon = null;
            this.cancelButton.IconDisabled = null;
            this.cancelButton.IconHover = null;
            this.cancelButton.IconOffsetX = 0;
            this.cancelButton.IconOffsetY = 0;
            this.cancelButton.RippleEnabled = true;
            this.cancelButton.RippleOpacity = 0D;
            this.cancelButton.ShadowEnabled = true;
            this.cancelButton.ShadowOpacity = 50D;
            this.cancelButton.ImeMode = global::System.Windows.Forms.ImeMode.Off;
            this.cancelButton.IsToggle = false;
            this.cancelButton.Location = new global::System.Drawing.Point(9, 198);
            this.cancelButton.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cancelButton.MaximumSize = new global::System.Drawing.Size(0, 31);
            this.cancelButton.MinimumSize = new global::System.Drawing.Size(109, 31);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.BorderColor = global::System.Drawing.SystemColors.Control;
            this.cancelButton.HoverBackColor = global::System.Drawing.SystemColors.ControlLight;
            this.cancelButton.HoverForeColor = global::System.Drawing.SystemColors.ControlText;
            this.cancelButton.ShowFocusRectangle = false;
            this.cancelButton.Size = new global::System.Drawing.Size(139, 31);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            this.cancelButton.TextColor = global::System.Drawing.SystemColors.ControlText;
            this.cancelButton.TextFont = new global::System.Drawing.Font("Segoe UI", 12F);
            this.cancelButton.Click += new global::System.EventHandler(this.cancelButton_Click);
            // 
            // messageBox
            // 
            this.messageBox.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left)
                        | global::System.Windows.Forms.AnchorStyles.Right)));
            this.messageBox.BackColor = global::System.Drawing.Color.Black;
            this.messageBox.BorderColor = global::System.Drawing.SystemColors.ControlLight;
            this.messageBox.BorderFocusColor = global::System.Drawing.Color.Black;
            this.messageBox.BorderHoverColor = global::System.Drawing.SystemColors.ControlLight;
            this.messageBox.BorderSize = 1;
            this.contentPanel.SetColumnSpan(this.messageBox, 4);
            this.messageBox.Cursor = global::System.Windows.Forms.Cursors.IBeam;
            this.messageBox.HideSelection = false;
            this.messageBox.IsMultiline = false;
            this.messageBox.Location = new global::System.Drawing.Point(8, 155);
            this.messageBox.Mask = "";
            this.messageBox.Name = "messageBox";
            this.messageBox.ReadOnly = false;
            this.messageBox.Size = new global::System.Drawing.Size(512, 32);
            this.messageBox.TabIndex = 3;
            this.messageBox.TextAlign = global::System.Windows.Forms.HorizontalAlignment.Left;
            this.messageBox.TextBackColor = global::System.Drawing.SystemColors.Window;
            this.messageBox.TextBorderStyle = global::System.Windows.Forms.BorderStyle.None;
            this.messageBox.TextHeight = 32;
            this.messageBox.TextSize = new global::System.Drawing.Size(512, 32);
            this.messageBox.ValueChanged += new global::System.EventHandler(this.messageBox_ValueChanged);
            // 
            // iconPicture
            // 
            this.iconPicture.CausesValidation = false;
            this.iconPicture.Image = global::CyreRen.Properties.Resources.arrowRightBig;
            this.iconPicture.Location = new global::System.Drawing.Point(526, 160);
            this.iconPicture.Margin = new global::System.Windows.Forms.Padding(3, 8, 3, 3);
            this.iconPicture.MinimumSize = new global::System.Drawing.Size(24, 24);
            this.iconPicture.Name = "iconPicture";
            this.iconPicture.Size = new global::System.Drawing.Size(24, 24);
            this.iconPicture.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.iconPicture.TabIndex = 44;
            this.iconPicture.TabStop = false;
            // 
            // statusPicture
            // 
            this.statusPicture.CausesValidation = false;
            this.statusPicture.Image = global::CyreRen.Properties.Resources.arrowRightBig;
            this.statusPicture.Location = new global::System.Drawing.Point(5, 254);
            this.statusPicture.Margin = new global::System.Windows.Forms.Padding(0, 20, 0, 3);
            this.statusPicture.Name = "statusPicture";
            this.statusPicture.Size = new global::System.Drawing.Size(45, 45);
            this.statusPicture.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.statusPicture.TabIndex = 43;
            this.statusPicture.TabStop = false;
            // 
            // noteLabel
            // 
            this.noteLabel.AutoSize = true;
            this.contentPanel.SetColumnSpan(this.noteLabel, 3);
            this.noteLabel.Font = new global::System.Drawing.Font("Segoe UI", 12F);
            this.noteLabel.ForeColor = global::System.Drawing.Color.Black;
            this.noteLabel.Location = new global::System.Drawing.Point(60, 259);
            this.noteLabel.Margin = new global::System.Windows.Forms.Padding(3, 25, 3, 0);
            this.noteLabel.Name = "noteLabel";
            this.noteLabel.Size = new global::System.Drawing.Size(119, 19);
            this.noteLabel.TabIndex = 6;
            this.noteLabel.Text = "You can re-install or";
            // 
            // headingLabel
            // 
            this.headingLabel.AutoSize = true;
            this.contentPanel.SetColumnSpan(this.headingLabel, 5);
            this.headingLabel.Font = new global::System.Drawing.Font("Segoe UI", 12F);
            this.headingLabel.ForeColor = global::System.Drawing.Color.Black;
            this.headingLabel.Location = new global::System.Drawing.Point(8, 60);
            this.headingLabel.Margin = new global::System.Windows.Forms.Padding(3, 8, 3, 16);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new global::System.Drawing.Size(586, 57);
            this.headingLabel.TabIndex = 1;
            this.headingLabel.Text = resources.GetString("headingLabel.Text");
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.contentPanel.SetColumnSpan(this.titleLabel, 2);
            this.titleLabel.Font = new global::System.Drawing.Font("Segoe UI", 20F);
            this.titleLabel.ForeColor = global::System.Drawing.Color.Black;
            this.titleLabel.Location = new global::System.Drawing.Point(65, 8);
            this.titleLabel.Margin = new global::System.Windows.Forms.Padding(8);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new global::System.Drawing.Size(216, 33);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "You may wish to uninstall";
            // 
            // contentPanel
            // 
            this.contentPanel.ColumnCount = 5;
            this.contentPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 52F));
            this.contentPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 23.14F));
            this.contentPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 53.27F));
            this.contentPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 23.59F));
            this.contentPanel.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Absolute, 74F));
            this.contentPanel.Controls.Add(this.headerIcon, 0, 0);
            this.contentPanel.Controls.Add(this.noteLabel, 1, 5);
            this.contentPanel.Controls.Add(this.statusPicture, 0, 5);
            this.contentPanel.Controls.Add(this.titleLabel, 1, 0);
            this.contentPanel.Controls.Add(this.iconPicture, 4, 3);
            this.contentPanel.Controls.Add(this.headingLabel, 0, 1);
            this.contentPanel.Controls.Add(this.detailLabel, 0, 2);
            this.contentPanel.Controls.Add(this.messageBox, 0, 3);
            this.contentPanel.Controls.Add(this.cancelButton, 0, 4);
            this.contentPanel.Controls.Add(this.deactivateButton, 2, 4);
            this.contentPanel.Dock = global::System.Windows.Forms.DockStyle.Fill;
            this.contentPanel.Location = new global::System.Drawing.Point(0, 0);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Padding = new global::System.Windows.Forms.Padding(5, 0, 0, 0);
            this.contentPanel.RowCount = 6;
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 52F));
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
            this.contentPanel.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Absolute, 20F));
            this.contentPanel.Size = new global::System.Drawing.Size(598, 452);
            this.contentPanel.TabIndex = 54;
            // 
            // deactivateButton
            // 
            this.deactivateButton.AccentVisible = false;
            this.deactivateButton.ActiveBackColor = global::System.Drawing.SystemColors.Control;
            this.deactivateButton.AutoSize = true;
            this.deactivateButton.BackColor = global::System.Drawing.SystemColors.Control;
            this.deactivateButton.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Stretch;
            this.deactivateButton.BorderRadius = 25;
            this.deactivateButton.ButtonText = "Deactivate";
            this.contentPanel.SetColumnSpan(this.deactivateButton, 2);
            this.deactivateButton.Cursor = global::System.Windows.Forms.Cursors.Hand;
            this.deactivateButton.DisabledBackColor = global::System.Drawing.Color.Black;
            this.deactivateButton.Font = new global::System.Drawing.Font("Segoe UI", 12F);
            this.deactivateButton.GradientColor = global::System.Drawing.Color.Transparent;
            this.deactivateButton.HoverImage = null;
            this.deactivateButton.Icon = null;
            this.deactivateButton.IconDisabled = null;
            this.deactivateButton.IconHover = null;
            this.deactivateButton.IconOffsetX = 0;
            this.deactivateButton.IconOffsetY = 0;
            this.deactivateButton.RippleEnabled = true;
            this.deactivateButton.RippleOpacity = 0D;
            this.deactivateButton.ShadowEnabled = true;
            this.deactivateButton.ShadowOpacity = 50D;
            this.deactivateButton.ImeMode = global::System.Windows.Forms.ImeMode.Off;
            this.deactivateButton.IsToggle = false;
            this.deactivateButton.Location = new global::System.Drawing.Point(169, 198);
            this.deactivateButton.Margin = new global::System.Windows.Forms.Padding(4, 5, 4, 5);
            this.deactivateButton.MaximumSize = new global::System.Drawing.Size(0, 31);
            this.deactivateButton.MinimumSize = new global::System.Drawing.Size(109, 31);
            this.deactivateButton.Name = "deactivateButton";
            this.deactivateButton.BorderColor = global::System.Drawing.SystemColors.Control;
            this.deactivateButton.HoverBackColor = global::System.Drawing.SystemColors.ControlLight;
            this.deactivateButton.HoverForeColor = global::System.Drawing.SystemColors.ControlText;
            this.deactivateButton.ShowFocusRectangle = false;
            this.deactivateButton.Size = new global::System.Drawing.Size(139, 31);
            this.deactivateButton.TabIndex = 54;
            this.deactivateButton.Text = "Deactivate";
            this.deactivateButton.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            this.deactivateButton.TextColor = global::System.Drawing.SystemColors.ControlText;
            this.deactivateButton.TextFont = new global::System.Drawing.Font("Segoe UI", 12F);
            this.deactivateButton.Click += new global::System.EventHandler(this.btnDeactivate_Click);
            // 
            // wizardPageDeactivation
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = global::System.Drawing.SystemColors.Window;
            this.Controls.Add(this.contentPanel);
            this.PageTitle = "Deactivate Product";
            this.Padding = new global::System.Windows.Forms.Padding(24, 20, 24, 56);
            this.Size = new global::System.Drawing.Size(598, 452);
            this.Load += new global::System.EventHandler(this.wizardPageDeactivation_Load);
            this.Resize += new global::System.EventHandler(this.wizardPageDeactivation_Resize);
            ((global::System.ComponentModel.ISupportInitialize)(this.headerIcon)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.iconPicture)).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this.statusPicture)).EndInit();
            this.contentPanel.ResumeLayout(false);
            this.contentPanel.PerformLayout();
            this.ResumeLayout(false);
        }


        internal global::System.Windows.Forms.PictureBox iconPicture;
        internal global::System.Windows.Forms.Label noteLabel;
        internal global::DorleNor.v10.TextField messageBox;
        internal global::DorleNor.v10.QlmButton cancelButton;
        internal global::System.Windows.Forms.Label headingLabel;
        internal global::System.Windows.Forms.PictureBox statusPicture;
        internal global::System.Windows.Forms.PictureBox headerIcon;
        internal global::System.Windows.Forms.Label titleLabel;
        internal global::System.Windows.Forms.Label detailLabel;
        private global::System.Windows.Forms.TableLayoutPanel contentPanel;
        internal global::DorleNor.v10.QlmButton deactivateButton;
    }
}
