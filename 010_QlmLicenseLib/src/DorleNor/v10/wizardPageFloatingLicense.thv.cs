/*
 * Builds the page's controls and places them in a table layout panel of 5 columns and 9 rows that
 * fills the page. It also wires the Load, Resize and VisibleChanged handlers and the two button
 * click handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public partial class wizardPageFloatingLicense
    {
        private IContainer components;
        private PictureBox statusIcon;
        internal Label messageLabel;
        internal CodeTextBox PathTextBox;
        internal Label descriptionLabel;
        internal PictureBox infoIcon;
        internal Label titleLabel;
        internal Label sourceLabel;
        internal Label dbTypeLabel;
        internal QlmButton testConnectionButton;
        internal QlmButton browseButton;
        private FolderBrowserDialog folderBrowserDialog;
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Its items are the ItemData entries added by the constructor.
        /// </summary>
        internal QlmDropDown databaseTypeCombo;
        internal Label hintLabel;
        internal PictureBox headerIcon;
        private TableLayoutPanel layoutPanel;
        private QlmSeparator separator;

        private void InitializeComponent()
        {
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.openFileDialog = new OpenFileDialog();
            this.browseButton = new QlmButton();
            this.testConnectionButton = new QlmButton();
            this.databaseTypeCombo = new QlmDropDown();
            this.dbTypeLabel = new Label();
            this.sourceLabel = new Label();
            this.hintLabel = new Label();
            this.PathTextBox = new CodeTextBox();
            this.statusIcon = new PictureBox();
            this.infoIcon = new PictureBox();
            this.messageLabel = new Label();
            this.descriptionLabel = new Label();
            this.titleLabel = new Label();
            this.headerIcon = new PictureBox();
            this.layoutPanel = new TableLayoutPanel();
            this.separator = new QlmSeparator();
            ((ISupportInitialize)(this.browseButton)).BeginInit();
            ((ISupportInitialize)(this.testConnectionButton)).BeginInit();
            ((ISupportInitialize)(this.databaseTypeCombo)).BeginInit();
            ((ISupportInitialize)(this.statusIcon)).BeginInit();
            ((ISupportInitialize)(this.infoIcon)).BeginInit();
            ((ISupportInitialize)(this.headerIcon)).BeginInit();
            this.layoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = StringResources.GetString(96934);
            // 
            // browseButton
            // 
            this.browseButton.Activated = false;
            this.browseButton.ActiveBackColor = Color.Transparent;
            this.browseButton.AutoSize = true;
            this.browseButton.AutoValidate = AutoValidate.Disable;
            this.browseButton.BackColor = Color.Transparent;
            this.browseButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.browseButton.BorderColor = Color.Black;
            this.browseButton.BorderRadius = 16;
            this.browseButton.ButtonText = StringResources.GetString(96913);
            this.browseButton.Cursor = Cursors.Hand;
            this.browseButton.DisabledBorderColor = Color.Black;
            this.browseButton.FlatStyle = FlatStyle.Flat;
            this.browseButton.Font = new Font(StringResources.GetString(96956), 11F);
            this.browseButton.ForeColor = Color.White;
            this.browseButton.HoverBackColor = Color.Gainsboro;
            this.browseButton.IconDisabled = null;
            this.browseButton.IconHover = null;
            this.browseButton.IconLeft = null;
            this.browseButton.IconRight = null;
            this.browseButton.IconMarginLeft = 0;
            this.browseButton.IconMarginRight = 0;
            this.browseButton.IconVisible = true;
            this.browseButton.IconRotation = 0D;
            this.browseButton.IconZoomEnabled = true;
            this.browseButton.IconZoomPercent = 50D;
            this.browseButton.Image = null;
            this.browseButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.browseButton.ImeMode = ImeMode.Off;
            this.browseButton.IsToggle = false;
            this.browseButton.Location = new Point(541, 241);
            this.browseButton.Margin = new Padding(4, 5, 4, 5);
            this.browseButton.MaximumSize = new Size(32, 32);
            this.browseButton.MinimumSize = new Size(32, 32);
            this.browseButton.Name = StringResources.GetString(96964);
            this.browseButton.NormalBackColor = Color.Transparent;
            this.browseButton.NormalBorderColor = Color.Silver;
            this.browseButton.NormalForeColor = Color.White;
            this.browseButton.ShowShadow = false;
            this.browseButton.Size = new Size(32, 32);
            this.browseButton.SizeMode = PictureBoxSizeMode.Normal;
            this.browseButton.TabIndex = 7;
            this.browseButton.Text = StringResources.GetString(96913);
            this.browseButton.TextColor = Color.White;
            this.browseButton.TextFont = new Font(StringResources.GetString(96956), 11F);
            this.browseButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.browseButton.UseVisualStyleBackColor = false;
            this.browseButton.VerticalOffset = 0;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // testConnectionButton
            // 
            this.testConnectionButton.Activated = false;
            this.testConnectionButton.ActiveBackColor = Color.Transparent;
            this.testConnectionButton.AutoSize = true;
            this.testConnectionButton.AutoValidate = AutoValidate.Disable;
            this.testConnectionButton.BackColor = Color.Transparent;
            this.testConnectionButton.BackgroundImageLayout = ImageLayout.Stretch;
            this.testConnectionButton.BorderColor = Color.Black;
            this.testConnectionButton.BorderRadius = 25;
            this.testConnectionButton.ButtonText = StringResources.GetString(97070);
            this.layoutPanel.SetColumnSpan(this.testConnectionButton, 2);
            this.testConnectionButton.Cursor = Cursors.Hand;
            this.testConnectionButton.DisabledBorderColor = Color.Black;
            this.testConnectionButton.FlatStyle = FlatStyle.Flat;
            this.testConnectionButton.Font = new Font(StringResources.GetString(96956), 12F);
            this.testConnectionButton.ForeColor = Color.White;
            this.testConnectionButton.HoverBackColor = Color.Gainsboro;
            this.testConnectionButton.IconDisabled = null;
            this.testConnectionButton.IconHover = null;
            this.testConnectionButton.IconLeft = null;
            this.testConnectionButton.IconRight = null;
            this.testConnectionButton.IconMarginLeft = 0;
            this.testConnectionButton.IconMarginRight = 0;
            this.testConnectionButton.IconVisible = true;
            this.testConnectionButton.IconRotation = 0D;
            this.testConnectionButton.IconZoomEnabled = true;
            this.testConnectionButton.IconZoomPercent = 50D;
            this.testConnectionButton.Image = null;
            this.testConnectionButton.ImageAlign = ContentAlignment.MiddleLeft;
            this.testConnectionButton.ImeMode = ImeMode.Off;
            this.testConnectionButton.IsToggle = false;
            this.testConnectionButton.Location = new Point(57, 283);
            this.testConnectionButton.Margin = new Padding(4, 5, 4, 5);
            this.testConnectionButton.MaximumSize = new Size(0, 31);
            this.testConnectionButton.MinimumSize = new Size(140, 31);
            this.testConnectionButton.Name = StringResources.GetString(95488);
            this.testConnectionButton.NormalBackColor = Color.Transparent;
            this.testConnectionButton.NormalBorderColor = Color.Silver;
            this.testConnectionButton.NormalForeColor = Color.White;
            this.testConnectionButton.ShowShadow = false;
            this.testConnectionButton.Size = new Size(140, 31);
            this.testConnectionButton.SizeMode = PictureBoxSizeMode.Normal;
            this.testConnectionButton.TabIndex = 8;
            this.testConnectionButton.Text = StringResources.GetString(97070);
            this.testConnectionButton.TextColor = Color.White;
            this.testConnectionButton.TextFont = new Font(StringResources.GetString(96956), 12F);
            this.testConnectionButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.testConnectionButton.UseVisualStyleBackColor = false;
            this.testConnectionButton.VerticalOffset = 0;
            this.testConnectionButton.Click += new EventHandler(this.testConnectionButton_Click);
            // 
            // databaseTypeCombo
            // 
            this.databaseTypeCombo.AllowEdit = false;
            this.databaseTypeCombo.AlternateItemColor = Color.White;
            this.databaseTypeCombo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.databaseTypeCombo.AutoValidate = AutoValidate.Disable;
            this.databaseTypeCombo.BackColor = Color.White;
            this.databaseTypeCombo.BorderRadius = 6;
            this.databaseTypeCombo.ButtonColor = Color.Black;
            this.databaseTypeCombo.FlatStyle = FlatStyle.Flat;
            this.databaseTypeCombo.Font = new Font(StringResources.GetString(96121), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.databaseTypeCombo.ForeColor = Color.White;
            this.databaseTypeCombo.HighlightColor = Color.Silver;
            this.databaseTypeCombo.HoverBorderStyle = ButtonBorderStyle.None;
            this.databaseTypeCombo.HoverButtonState = QlmCustomComboBox.QlmComboBoxButtonState.Flat;
            this.databaseTypeCombo.IntegralHeight = false;
            this.databaseTypeCombo.ItemHeight = 13;
            this.databaseTypeCombo.Location = new Point(390, 192);
            this.databaseTypeCombo.TextColor = Color.Black;
            this.databaseTypeCombo.ListBorderStyle = ButtonBorderStyle.None;
            this.databaseTypeCombo.ListButtonState = QlmCustomComboBox.QlmComboBoxButtonState.Flat;
            this.databaseTypeCombo.Margin = new Padding(4);
            this.databaseTypeCombo.Name = StringResources.GetString(94659);
            this.databaseTypeCombo.NormalBackColor = Color.White;
            this.databaseTypeCombo.NormalBorderColor = Color.Silver;
            this.databaseTypeCombo.NormalButtonColor = Color.Silver;
            this.databaseTypeCombo.PressedColor = Color.Empty;
            this.databaseTypeCombo.ReadOnly = false;
            this.databaseTypeCombo.SelectedIndex = -1;
            this.databaseTypeCombo.Size = new Size(143, 21);
            this.databaseTypeCombo.SizeMode = PictureBoxSizeMode.Normal;
            this.databaseTypeCombo.TabIndex = 4;
            this.databaseTypeCombo.TextBackColor = Color.White;
            this.databaseTypeCombo.TextFont = new Font(StringResources.GetString(96121), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.databaseTypeCombo.UseCustomBorder = true;
            this.databaseTypeCombo.UseCustomColors = true;
            this.databaseTypeCombo.VerticalOffset = 0;
            // 
            // dbTypeLabel
            // 
            this.dbTypeLabel.AutoSize = true;
            this.layoutPanel.SetColumnSpan(this.dbTypeLabel, 2);
            this.dbTypeLabel.Font = new Font(StringResources.GetString(96956), 12F);
            this.dbTypeLabel.ForeColor = Color.Black;
            this.dbTypeLabel.Location = new Point(8, 217);
            this.dbTypeLabel.Name = StringResources.GetString(95574);
            this.dbTypeLabel.Size = new Size(177, 19);
            this.dbTypeLabel.TabIndex = 5;
            this.dbTypeLabel.Text = StringResources.GetString(95601);
            // 
            // sourceLabel
            // 
            this.sourceLabel.AutoSize = true;
            this.layoutPanel.SetColumnSpan(this.sourceLabel, 2);
            this.sourceLabel.Font = new Font(StringResources.GetString(96956), 12F);
            this.sourceLabel.ForeColor = Color.Black;
            this.sourceLabel.Location = new Point(8, 188);
            this.sourceLabel.Name = StringResources.GetString(95723);
            this.sourceLabel.Size = new Size(218, 19);
            this.sourceLabel.TabIndex = 3;
            this.sourceLabel.Text = StringResources.GetString(95645);
            // 
            // hintLabel
            // 
            this.hintLabel.AutoSize = true;
            this.layoutPanel.SetColumnSpan(this.hintLabel, 5);
            this.hintLabel.Font = new Font(StringResources.GetString(96956), 9F);
            this.hintLabel.ForeColor = Color.Black;
            this.hintLabel.Location = new Point(8, 106);
            this.hintLabel.Name = StringResources.GetString(95677);
            this.hintLabel.Size = new Size(391, 42);
            this.hintLabel.TabIndex = 2;
            this.hintLabel.Text = StringResources.GetString(95303);
            // 
            // PathTextBox
            // 
            this.PathTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.PathTextBox.BackColor = Color.Transparent;
            this.PathTextBox.BorderActiveColor = Color.Silver;
            this.PathTextBox.BorderColor = Color.Transparent;
            this.PathTextBox.BorderFocusColor = Color.Silver;
            this.PathTextBox.BorderSize = 1;
            this.layoutPanel.SetColumnSpan(this.PathTextBox, 3);
            this.PathTextBox.Cursor = Cursors.IBeam;
            this.PathTextBox.IsPassword = false;
            this.PathTextBox.IsReadOnly = false;
            this.PathTextBox.Location = new Point(8, 239);
            this.PathTextBox.Mask = "";
            this.PathTextBox.Name = StringResources.GetString(96003);
            this.PathTextBox.Padding = new Padding(6);
            this.PathTextBox.ShowBorder = false;
            this.PathTextBox.Size = new Size(526, 32);
            this.PathTextBox.TabIndex = 6;
            this.PathTextBox.TextAlign = HorizontalAlignment.Left;
            this.PathTextBox.TextBoxBackColor = Color.White;
            this.PathTextBox.TextBoxBorderStyle = BorderStyle.None;
            this.PathTextBox.TextBoxHeight = 32;
            this.PathTextBox.TextBoxSize = new Size(526, 32);
            // 
            // statusIcon
            // 
            this.statusIcon.Enabled = false;
            this.statusIcon.Image = Properties.Resources.StatusImage;
            this.statusIcon.Location = new Point(569, 244);
            this.statusIcon.Margin = new Padding(3, 8, 3, 3);
            this.statusIcon.MinimumSize = new Size(24, 24);
            this.statusIcon.Name = StringResources.GetString(95421);
            this.statusIcon.Size = new Size(26, 24);
            this.statusIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            this.statusIcon.TabIndex = 53;
            this.statusIcon.TabStop = false;
            // 
            // infoIcon
            // 
            this.infoIcon.Enabled = false;
            this.infoIcon.Location = new Point(5, 339);
            this.infoIcon.Margin = new Padding(0, 20, 0, 0);
            this.infoIcon.Name = StringResources.GetString(95325);
            this.infoIcon.Size = new Size(48, 48);
            this.infoIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.infoIcon.TabIndex = 52;
            this.infoIcon.TabStop = false;
            // 
            // messageLabel
            // 
            this.messageLabel.AutoSize = true;
            this.layoutPanel.SetColumnSpan(this.messageLabel, 3);
            this.messageLabel.Font = new Font(StringResources.GetString(96956), 12F);
            this.messageLabel.ForeColor = Color.Black;
            this.messageLabel.Location = new Point(56, 344);
            this.messageLabel.Margin = new Padding(3, 25, 3, 0);
            this.messageLabel.Name = StringResources.GetString(96184);
            this.messageLabel.Size = new Size(119, 19);
            this.messageLabel.TabIndex = 9;
            this.messageLabel.Text = StringResources.GetString(96091);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.AutoSize = true;
            this.layoutPanel.SetColumnSpan(this.descriptionLabel, 5);
            this.descriptionLabel.Font = new Font(StringResources.GetString(96956), 12F);
            this.descriptionLabel.ForeColor = Color.Black;
            this.descriptionLabel.Location = new Point(8, 60);
            this.descriptionLabel.Margin = new Padding(3, 8, 3, 8);
            this.descriptionLabel.Name = StringResources.GetString(95957);
            this.descriptionLabel.Size = new Size(465, 38);
            this.descriptionLabel.TabIndex = 1;
            this.descriptionLabel.Text = StringResources.GetString(95897);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.layoutPanel.SetColumnSpan(this.titleLabel, 4);
            this.titleLabel.Font = new Font(StringResources.GetString(96956), 20F);
            this.titleLabel.ForeColor = Color.Black;
            this.titleLabel.Location = new Point(61, 8);
            this.titleLabel.Margin = new Padding(8);
            this.titleLabel.Name = StringResources.GetString(95797);
            this.titleLabel.Size = new Size(324, 33);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = StringResources.GetString(96769);
            // 
            // headerIcon
            // 
            this.headerIcon.Enabled = false;
            this.headerIcon.Image = Properties.Resources.DatabaseImage;
            this.headerIcon.Location = new Point(13, 12);
            this.headerIcon.Margin = new Padding(8, 12, 8, 8);
            this.headerIcon.MinimumSize = new Size(32, 32);
            this.headerIcon.Name = StringResources.GetString(96815);
            this.headerIcon.Size = new Size(32, 32);
            this.headerIcon.SizeMode = PictureBoxSizeMode.StretchImage;
            this.headerIcon.TabIndex = 62;
            this.headerIcon.TabStop = false;
            // 
            // layoutPanel
            // 
            this.layoutPanel.ColumnCount = 5;
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 61.19125F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 27.8142F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5.497275F));
            this.layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5.497275F));
            this.layoutPanel.Controls.Add(this.headerIcon, 0, 0);
            this.layoutPanel.Controls.Add(this.messageLabel, 1, 8);
            this.layoutPanel.Controls.Add(this.infoIcon, 0, 8);
            this.layoutPanel.Controls.Add(this.browseButton, 3, 6);
            this.layoutPanel.Controls.Add(this.statusIcon, 4, 6);
            this.layoutPanel.Controls.Add(this.titleLabel, 1, 0);
            this.layoutPanel.Controls.Add(this.descriptionLabel, 0, 1);
            this.layoutPanel.Controls.Add(this.PathTextBox, 0, 6);
            this.layoutPanel.Controls.Add(this.dbTypeLabel, 0, 5);
            this.layoutPanel.Controls.Add(this.hintLabel, 0, 2);
            this.layoutPanel.Controls.Add(this.sourceLabel, 0, 4);
            this.layoutPanel.Controls.Add(this.databaseTypeCombo, 2, 4);
            this.layoutPanel.Controls.Add(this.testConnectionButton, 1, 7);
            this.layoutPanel.Controls.Add(this.separator, 1, 3);
            this.layoutPanel.Dock = DockStyle.Fill;
            this.layoutPanel.Location = new Point(0, 0);
            this.layoutPanel.Name = StringResources.GetString(96948);
            this.layoutPanel.Padding = new Padding(5, 0, 0, 0);
            this.layoutPanel.RowCount = 9;
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.layoutPanel.Size = new Size(598, 452);
            this.layoutPanel.TabIndex = 63;
            // 
            // separator
            // 
            this.layoutPanel.SetColumnSpan(this.separator, 3);
            this.separator.AutoSize = false;
            this.separator.LineColor = Color.FromArgb(105, 105, 105);
            this.separator.LineThickness = 1;
            this.separator.Location = new Point(56, 151);
            this.separator.Name = StringResources.GetString(96880);
            this.separator.Size = new Size(507, 2);
            this.separator.TabIndex = 63;
            // 
            // wizardPageFloatingLicense
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = Color.White;
            this.Controls.Add(this.layoutPanel);
            this.Name = StringResources.GetString(96025);
            this.Padding = new Padding(24, 20, 24, 56);
            this.Size = new Size(598, 452);
            this.Load += new EventHandler(this.Page_Load);
            this.Resize += new EventHandler(this.Page_Resize);
            this.VisibleChanged += new EventHandler(this.Page_VisibleChanged);
            ((ISupportInitialize)(this.browseButton)).EndInit();
            ((ISupportInitialize)(this.testConnectionButton)).EndInit();
            ((ISupportInitialize)(this.databaseTypeCombo)).EndInit();
            ((ISupportInitialize)(this.statusIcon)).EndInit();
            ((ISupportInitialize)(this.infoIcon)).EndInit();
            ((ISupportInitialize)(this.headerIcon)).EndInit();
            this.layoutPanel.ResumeLayout(false);
            this.layoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
