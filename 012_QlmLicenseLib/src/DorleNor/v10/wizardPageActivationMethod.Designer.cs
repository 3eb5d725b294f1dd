using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    partial class wizardPageActivationMethod
    {
        private IContainer components;
        internal Label HeadingLabel;
        internal Label DescriptionLabel;
        internal PictureBox IconPictureBox;
        internal QlmButton OnlineButton;
        internal QlmButton OfflineButton;
        private TableLayoutPanel layoutTable;

        private void InitializeComponent()
        {
            OfflineButton = new QlmButton();
            OnlineButton = new QlmButton();
            DescriptionLabel = new Label();
            HeadingLabel = new Label();
            IconPictureBox = new PictureBox();
            layoutTable = new TableLayoutPanel();
            ((ISupportInitialize)IconPictureBox).BeginInit();
            layoutTable.SuspendLayout();
            SuspendLayout();
            // 
            // OfflineButton
            // 
            OfflineButton.ShowBorder = false;
            OfflineButton.ActiveColor = SystemColors.Window;
            OfflineButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            OfflineButton.AutoSize = false;
            OfflineButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OfflineButton.AutoValidate = AutoValidate.Disable;
            OfflineButton.BackColor = SystemColors.Window;
            OfflineButton.BackgroundImageLayout = ImageLayout.Stretch;
            OfflineButton.BorderRadius = 60;
            OfflineButton.ButtonText = StringTable.Resolve(47033);
            OfflineButton.BackgroundImage = Properties.Resources.ButtonBackground;
            OfflineButton.AccentColor = SystemColors.ControlText;
            OfflineButton.Font = new Font(StringTable.Resolve(46240), 12F);
            OfflineButton.ForeColor = Color.Black;
            OfflineButton.IconColor = Color.Transparent;
            OfflineButton.Image = Properties.Resources.ActivateOffline;
            OfflineButton.ImageAutoSize = true;
            OfflineButton.ImageDisabled = null;
            OfflineButton.ImageHover = null;
            OfflineButton.ImagePressed = null;
            OfflineButton.ImageOffsetX = 0;
            OfflineButton.ImageOffsetY = 0;
            OfflineButton.UseImageSizePercent = true;
            OfflineButton.ImageSizePercent = 35D;
            OfflineButton.UseImageLeftPercent = true;
            OfflineButton.ImageLeftPercent = 50D;
            OfflineButton.IsSelected = false;
            OfflineButton.Location = new Point(329, 163);
            OfflineButton.Margin = new Padding(4, 5, 4, 5);
            OfflineButton.Name = StringTable.Resolve(47003);
            OfflineButton.BorderColor = SystemColors.Window;
            OfflineButton.HoverBackColor = SystemColors.ButtonFace;
            OfflineButton.HoverForeColor = Color.Black;
            OfflineButton.ShowShadow = false;
            OfflineButton.Size = new Size(216, 69);
            OfflineButton.TabIndex = 3;
            OfflineButton.Text = StringTable.Resolve(47033);
            OfflineButton.TextAlign = ContentAlignment.MiddleCenter;
            OfflineButton.TextColor = Color.Black;
            OfflineButton.TextFont = new Font(StringTable.Resolve(46240), 12F);
            OfflineButton.Click += new System.EventHandler(OfflineButton_Click);
            // 
            // OnlineButton
            // 
            OnlineButton.ShowBorder = false;
            OnlineButton.ActiveColor = SystemColors.Window;
            OnlineButton.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            OnlineButton.AutoSize = false;
            OnlineButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            OnlineButton.AutoValidate = AutoValidate.Disable;
            OnlineButton.BackColor = SystemColors.Window;
            OnlineButton.BackgroundImageLayout = ImageLayout.Stretch;
            OnlineButton.BorderRadius = 60;
            OnlineButton.ButtonText = StringTable.Resolve(46271);
            OnlineButton.BackgroundImage = Properties.Resources.ButtonBackground;
            OnlineButton.AccentColor = SystemColors.ControlText;
            OnlineButton.Font = new Font(StringTable.Resolve(46240), 12F);
            OnlineButton.ForeColor = Color.Black;
            OnlineButton.IconColor = Color.Transparent;
            OnlineButton.Image = Properties.Resources.ActivateOnline;
            OnlineButton.ImageAutoSize = true;
            OnlineButton.ImageDisabled = null;
            OnlineButton.ImageHover = null;
            OnlineButton.ImagePressed = null;
            OnlineButton.ImageOffsetX = 0;
            OnlineButton.ImageOffsetY = 0;
            OnlineButton.UseImageSizePercent = true;
            OnlineButton.ImageSizePercent = 35D;
            OnlineButton.UseImageLeftPercent = true;
            OnlineButton.ImageLeftPercent = 50D;
            OnlineButton.IsSelected = false;
            OnlineButton.Location = new Point(57, 163);
            OnlineButton.Margin = new Padding(4, 5, 4, 5);
            OnlineButton.Name = StringTable.Resolve(46748);
            OnlineButton.BorderColor = SystemColors.Window;
            OnlineButton.HoverBackColor = SystemColors.ButtonFace;
            OnlineButton.HoverForeColor = Color.Black;
            OnlineButton.ShowShadow = false;
            OnlineButton.Size = new Size(216, 69);
            OnlineButton.TabIndex = 2;
            OnlineButton.Text = StringTable.Resolve(46271);
            OnlineButton.TextAlign = ContentAlignment.MiddleCenter;
            OnlineButton.TextColor = Color.Black;
            OnlineButton.TextFont = new Font(StringTable.Resolve(46240), 12F);
            OnlineButton.Click += new System.EventHandler(OnlineButton_Click);
            // 
            // DescriptionLabel
            // 
            DescriptionLabel.AutoSize = true;
            layoutTable.SetColumnSpan(DescriptionLabel, 5);
            DescriptionLabel.Font = new Font(StringTable.Resolve(46240), 12F);
            DescriptionLabel.ForeColor = SystemColors.GrayText;
            DescriptionLabel.Location = new Point(8, 60);
            DescriptionLabel.Margin = new Padding(3, 8, 3, 60);
            DescriptionLabel.MaximumSize = new Size(571, 0);
            DescriptionLabel.Name = StringTable.Resolve(46903);
            DescriptionLabel.Size = new Size(569, 38);
            DescriptionLabel.TabIndex = 1;
            DescriptionLabel.Text = StringTable.Resolve(47083);
            // 
            // HeadingLabel
            // 
            HeadingLabel.AutoSize = true;
            layoutTable.SetColumnSpan(HeadingLabel, 3);
            HeadingLabel.Font = new Font(StringTable.Resolve(46240), 20F);
            HeadingLabel.ForeColor = SystemColors.ControlText;
            HeadingLabel.Location = new Point(61, 8);
            HeadingLabel.Margin = new Padding(8);
            HeadingLabel.Name = StringTable.Resolve(46663);
            HeadingLabel.Size = new Size(218, 33);
            HeadingLabel.TabIndex = 0;
            HeadingLabel.Text = StringTable.Resolve(46766);
            // 
            // IconPictureBox
            // 
            IconPictureBox.TabStop = false;
            IconPictureBox.Image = Properties.Resources.ActivationMethod;
            IconPictureBox.Location = new Point(13, 12);
            IconPictureBox.Margin = new Padding(8, 12, 8, 8);
            IconPictureBox.MaximumSize = new Size(32, 32);
            IconPictureBox.Name = StringTable.Resolve(46209);
            IconPictureBox.Size = new Size(32, 32);
            IconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            IconPictureBox.TabIndex = 35;
            IconPictureBox.Visible = false;
            // 
            // layoutTable
            // 
            layoutTable.ColumnCount = 5;
            layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48F));
            layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            layoutTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 49F));
            layoutTable.Controls.Add(IconPictureBox, 0, 0);
            layoutTable.Controls.Add(OfflineButton, 3, 2);
            layoutTable.Controls.Add(HeadingLabel, 1, 0);
            layoutTable.Controls.Add(OnlineButton, 1, 2);
            layoutTable.Controls.Add(DescriptionLabel, 0, 1);
            layoutTable.Dock = DockStyle.Fill;
            layoutTable.Location = new Point(0, 0);
            layoutTable.Name = StringTable.Resolve(46298);
            layoutTable.Padding = new Padding(5, 0, 0, 0);
            layoutTable.RowCount = 3;
            layoutTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 52F));
            layoutTable.RowStyles.Add(new RowStyle());
            layoutTable.RowStyles.Add(new RowStyle());
            layoutTable.Size = new Size(598, 452);
            layoutTable.TabIndex = 36;
            // 
            // wizardPageActivationMethod
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = SystemColors.Window;
            Controls.Add(layoutTable);
            Name = StringTable.Resolve(46957);
            Padding = new Padding(24, 20, 24, 56);
            Size = new Size(598, 452);
            Load += new System.EventHandler(wizardPageActivationMethod_Load);
            Resize += new System.EventHandler(wizardPageActivationMethod_Resize);
            ((ISupportInitialize)IconPictureBox).EndInit();
            layoutTable.ResumeLayout(false);
            layoutTable.PerformLayout();
            ResumeLayout(false);
        }
    }
}
