/*
 * Builds the page layout as a three-row table: icon and title on top, the browser filling the
 * middle row, and the accept button below, whose Click runs the acceptance handler.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DorleNor.v10;

[ToolboxItem(false)]
public partial class wizardPageEula : QlmWizardPage, System.IDisposable
{
    private IContainer components;

    internal PictureBox iconPictureBox;

    private ToolTip toolTip1;

    private ErrorProvider ErrorProvider1;

    internal Label titleLabel;

    private TableLayoutPanel mainTable;

    internal QlmButton printButton;

    internal WebBrowser eulaBrowser;

    private void InitializeComponent()
    {
        this.components = new Container();
        this.iconPictureBox = new PictureBox();
        this.titleLabel = new Label();
        this.toolTip1 = new ToolTip(this.components);
        this.ErrorProvider1 = new ErrorProvider(this.components);
        this.mainTable = new TableLayoutPanel();
        this.eulaBrowser = new WebBrowser();
        this.printButton = new QlmButton();
        ((ISupportInitialize)this.iconPictureBox).BeginInit();
        ((ISupportInitialize)this.ErrorProvider1).BeginInit();
        this.mainTable.SuspendLayout();
        this.SuspendLayout();
        // 
        // iconPictureBox
        // 
        this.iconPictureBox.CausesValidation = false;
        this.iconPictureBox.Image = Properties.Resources.QlmLogo;
        this.iconPictureBox.Location = new System.Drawing.Point(13, 12);
        this.iconPictureBox.Margin = new Padding(8, 12, 8, 8);
        this.iconPictureBox.MinimumSize = new System.Drawing.Size(32, 32);
        this.iconPictureBox.Name = "logo";
        this.iconPictureBox.Size = new System.Drawing.Size(32, 32);
        this.iconPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        this.iconPictureBox.TabIndex = 52;
        this.iconPictureBox.TabStop = false;
        // 
        // titleLabel
        // 
        this.titleLabel.AutoSize = true;
        this.titleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 20f);
        this.titleLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
        this.titleLabel.Location = new System.Drawing.Point(61, 8);
        this.titleLabel.Margin = new Padding(8);
        this.titleLabel.Name = StringResources.GetString(91162);
        this.titleLabel.Size = new System.Drawing.Size(325, 33);
        this.titleLabel.TabIndex = 0;
        this.titleLabel.Text = "License Agreement";
        // 
        // ErrorProvider1
        // 
        this.ErrorProvider1.ContainerControl = this;
        // 
        // mainTable
        // 
        this.mainTable.ColumnCount = 2;
        this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 48f));
        this.mainTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.mainTable.Controls.Add(this.eulaBrowser, 1, 1);
        this.mainTable.Controls.Add(this.iconPictureBox, 0, 0);
        this.mainTable.Controls.Add(this.titleLabel, 1, 0);
        this.mainTable.Controls.Add(this.printButton, 1, 2);
        this.mainTable.Dock = DockStyle.Fill;
        this.mainTable.Location = new System.Drawing.Point(0, 0);
        this.mainTable.Name = StringResources.GetString(91259);
        this.mainTable.Padding = new Padding(5, 0, 0, 0);
        this.mainTable.RowCount = 3;
        this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 52f));
        this.mainTable.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        this.mainTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 51f));
        this.mainTable.Size = new System.Drawing.Size(598, 452);
        this.mainTable.TabIndex = 0;
        // 
        // eulaBrowser
        // 
        this.eulaBrowser.BackColor = System.Drawing.SystemColors.ControlLight;
        this.eulaBrowser.Dock = DockStyle.Fill;
        this.eulaBrowser.Location = new System.Drawing.Point(63, 62);
        this.eulaBrowser.Margin = new Padding(10);
        this.eulaBrowser.Name = "welcomeWebPage";
        this.eulaBrowser.Padding = new Padding(10);
        this.eulaBrowser.Size = new System.Drawing.Size(525, 280);
        this.eulaBrowser.TabIndex = 100;
        this.eulaBrowser.Url = new System.Uri("", System.UriKind.Relative);
        // 
        // printButton
        // 
        this.printButton.Activated = false;
        this.printButton.ActiveColor = System.Drawing.Color.Transparent;
        this.printButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.printButton.AutoSize = true;
        this.printButton.BackColor = System.Drawing.Color.Transparent;
        this.printButton.BackgroundImageLayout = ImageLayout.Stretch;
        this.printButton.BorderRadius = 25;
        this.printButton.ButtonText = "Accept";
        this.printButton.ClickedColor = System.Drawing.SystemColors.ControlDark;
        this.printButton.DisabledColor = System.Drawing.SystemColors.ActiveCaption;
        this.printButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12f);
        this.printButton.HoverColor = System.Drawing.SystemColors.Highlight;
        this.printButton.HoverImage = null;
        this.printButton.ImageClicked = null;
        this.printButton.ImageDisabled = null;
        this.printButton.ImageNormal = null;
        this.printButton.ImageOffsetX = 0;
        this.printButton.ImageOffsetY = 0;
        this.printButton.ImageScaleEnabled = true;
        this.printButton.ImageScale = 0d;
        this.printButton.ImageZoomEnabled = true;
        this.printButton.ImageZoom = 50d;
        this.printButton.ImeMode = ImeMode.Off;
        this.printButton.IsToggle = false;
        this.printButton.Location = new System.Drawing.Point(431, 357);
        this.printButton.Margin = new Padding(4, 5, 4, 5);
        this.printButton.MaximumSize = new System.Drawing.Size(0, 31);
        this.printButton.MinimumSize = new System.Drawing.Size(109, 31);
        this.printButton.Name = "eulaAcceptedRadio";
        this.printButton.NormalColor = System.Drawing.Color.Transparent;
        this.printButton.OutlineColor = System.Drawing.SystemColors.ControlDarkDark;
        this.printButton.PressedColor = System.Drawing.Color.White;
        this.printButton.ShowFocusRectangle = false;
        this.printButton.Size = new System.Drawing.Size(140, 31);
        this.printButton.TabIndex = 11;
        this.printButton.Text = "Accept";
        this.printButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.printButton.TextColor = System.Drawing.Color.White;
        this.printButton.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 12f);
        this.printButton.Click += this.AcceptEulaRadio_CheckedChanged;
        // 
        // wizardPageEula
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.BackColor = System.Drawing.SystemColors.ControlLight;
        this.Controls.Add(this.mainTable);
        this.Name = "wizardPageEula";
        this.Padding = new Padding(24, 20, 24, 56);
        this.Size = new System.Drawing.Size(598, 452);
        this.Text = "";
        this.Load += this.QlmWizardPageWelcome_Load;
        this.VisibleChanged += this.wizardPageEula_VisibleChanged;
        ((ISupportInitialize)this.iconPictureBox).EndInit();
        ((ISupportInitialize)this.ErrorProvider1).EndInit();
        this.mainTable.ResumeLayout(false);
        this.mainTable.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
