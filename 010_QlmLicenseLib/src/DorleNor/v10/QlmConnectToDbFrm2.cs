/*
 * A dialog-style form that shows a database server and a database name in two text boxes and hands
 * the edited values back to its caller. The connection-string constructor splits the string into
 * those two values, fills the boxes, overwrites the header, title and label texts with provider
 * results, and passes the panels to the base form's InitControls. The two-argument constructor
 * fills only the boxes. Save and Cancel close the form with OK or Cancel, and the caller then
 * reads DatabaseServer and DatabaseName. The overridden style properties have setters only and
 * push colors, fonts and radii onto the labels, boxes and both buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    /// <summary>
    /// Form for configuring database connection settings.
    /// </summary>
    public class QlmConnectToDbFrm2 : wizardPopupForm
    {
        /// <summary>
        /// Container created in InitializeComponent and released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private QlmButton cancelButton;
        private QlmButton saveButton;
        internal Label titleLabel;
        private Label headerLabel;
        private Label serverLabel;
        internal CodeTextBox databaseNameBox;
        private Label databaseLabel;
        internal CodeTextBox databaseServerBox;
        private Panel headerPanel;
        private Panel buttonPanel;
        private Panel contentPanel;

        /// <summary>
        /// Initializes with connection string.
        /// </summary>
        public QlmConnectToDbFrm2(string connectionString)
        {

            // Must run first: every control field is null until InitializeComponent creates it, so
            // the assignments below would throw without it.
            InitializeComponent();
            string server = null;
            string database = null;
            // The parse result is ignored, so partial output still reaches the boxes. For
            // "Server=x", server becomes "x", then parts[1] throws, and database stays empty.
            ParseConnectionString(connectionString, out server, out database);
            this.databaseServerBox.Text = server;
            this.databaseNameBox.Text = database;
            // These four texts replace the ones set in InitializeComponent. The two-argument
            // constructor skips them and keeps the designer texts.
            this.headerLabel.Text = DatabaseDialogHeaderText.Get();
            this.titleLabel.Text = DatabaseDialogTitleText.Get();
            this.serverLabel.Text = DatabaseServerLabelText.Get();
            this.databaseLabel.Text = DatabaseNameLabelText.Get();
            // The header panel, button panel, content panel and header label go to the base form,
            // with null in the second slot. The two-argument constructor never makes this call.
            InitControls(this.headerPanel, null, this.buttonPanel, this.contentPanel, this.headerLabel);
        }

        /// <summary>
        /// Initializes with database server and database name.
        /// </summary>
        public QlmConnectToDbFrm2(string databaseServer, string databaseName)
        {
            // Same start as the other constructor, but it sets neither the label texts nor the
            // InitControls layout.
            InitializeComponent();
            this.databaseServerBox.Text = databaseServer;
            this.databaseNameBox.Text = databaseName;
        }


        /// <summary>
        /// Parses server and database from a connection string.
        /// </summary>
        private bool ParseConnectionString(string connectionString, out string server, out string database)
        {
            // Both outputs are set to empty before anything can fail, so the caller never receives
            // null from this method.
            bool result = false;
            server = string.Empty;
            database = string.Empty;
            // A null or empty string counts as success, and both boxes end up empty.
            if (string.IsNullOrEmpty(connectionString))
            {
                return true;
            }

            // Any exception, such as fewer than two segments or a segment with nothing after '=',
            // is swallowed. Result then stays false, but server may already hold a value.
            try
            {
                // Only the first two segments are used, by position, and their keys are never
                // checked. "Data Source=srv;Initial Catalog=db" gives parts ["Data Source=srv",
                // "Initial Catalog=db"], so server = "srv" and database = "db".
                string[] parts = connectionString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                char[] separator = new char[] { '=' };
                // Index 1 keeps only the text between the first and second '='. "Server=a=b"
                // yields "a". Because empty entries are dropped, "=srv" yields ["srv"], and
                // pair[1] throws.
                string[] pair = parts[0].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                server = pair[1];
                pair = parts[1].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                database = pair[1];
                result = true;
            }
            catch
            {
            }

            return result;
        }

        private void Btn_Abbrechen_Click(object sender, EventArgs e)
        {
            // DialogResult is set before Close so the caller receives Cancel once the form closes.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void Btn_Speichern_Click(object sender, EventArgs e)
        {
            // OK tells the caller to read DatabaseServer and DatabaseName. No validation runs, so
            // empty values pass through.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Database server from entered values.
        /// </summary>
        public string DatabaseServer
        {
            get
            {
                // Returns the box's current text, so the result reflects edits made while the form
                // was open.
                return this.databaseServerBox.Text;
            }
        }

        /// <summary>
        /// Database name from entered values.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                return this.databaseNameBox.Text;
            }
        }

        /// <summary>
        /// Sets labels text color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
            // None of the style overrides have getters. They exist to spread a value from the base
            // form onto this form's controls.
            set
            {
                this.titleLabel.ForeColor = value;
                this.serverLabel.ForeColor = value;
                this.databaseLabel.ForeColor = value;
            }
        }

        /// <summary>
        /// Sets text box foreground color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorText
        {
            set
            {
                this.databaseServerBox.ForeColor = value;
                this.databaseNameBox.ForeColor = value;
            }
        }

        /// <summary>
        /// Sets button background color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                // This property sets the buttons' active and selected border colors, not their
                // BackColor.
                ButtonActiveBorderColorSetter.Set(this.saveButton, value);
                ButtonSelectedBorderColorSetter.Set(this.saveButton, value);
                ButtonActiveBorderColorSetter.Set(this.cancelButton, value);
                ButtonSelectedBorderColorSetter.Set(this.cancelButton, value);
            }
        }

        /// <summary>
        /// Sets text box background color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText
        {
            set
            {
                TextBoxBackColorSetter.Set(this.databaseNameBox, value);
                TextBoxBackColorSetter.Set(this.databaseServerBox, value);
            }
        }

        /// <summary>
        /// Sets button text color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                ButtonTextColorSetter.Set(this.saveButton, value);
                ButtonTextColorSetter.Set(this.cancelButton, value);
            }
        }

        /// <summary>
        /// Sets button hover background color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                ButtonHoverColorSetter.Set(this.saveButton, value);
                ButtonHoverColorSetter.Set(this.cancelButton, value);
            }
        }

        /// <summary>
        /// Sets button hover text color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                ButtonHoverTextColorSetter.Set(this.saveButton, value);
                ButtonHoverTextColorSetter.Set(this.cancelButton, value);
            }
        }

        /// <summary>
        /// Sets text box and button hover color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            set
            {
                TextBoxHoverColorSetter.Set(this.databaseNameBox, value);
                TextBoxHoverColorSetter.Set(this.databaseServerBox, value);
                // This overlaps HoverBackColorButtons. For the buttons, whichever of the two
                // properties is set last decides the hover color.
                ButtonHoverColorSetter.Set(this.saveButton, value);
                ButtonHoverColorSetter.Set(this.cancelButton, value);
            }
        }

        /// <summary>
        /// Sets text box border color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorText
        {
            set
            {
                BorderColorSetter.Set(this.databaseNameBox, value);
                BorderColorSetter.Set(this.databaseServerBox, value);
            }
        }

        /// <summary>
        /// Sets button border color.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons
        {
            set
            {
                // This is the only style override that forwards the value to the base
                // implementation before applying it to the buttons.
                base.BorderColorButtons = value;
                ButtonBorderColorWriter.Set(this.saveButton, value);
                ButtonBorderColorWriter.Set(this.cancelButton, value);
            }
        }

        /// <summary>
        /// Sets button border radius.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            set
            {
                // Passes 20 as the third argument, the same radius InitializeComponent gives each
                // button at creation.
                SetButtonBorderRadius(this.saveButton, value, 20);
                SetButtonBorderRadius(this.cancelButton, value, 20);
            }
        }

        /// <summary>
        /// Sets text box border radius.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override int TextFieldBorderRadius
        {
            set
            {
                // The radius goes to both text boxes in turn, using the same value for each.
                TextFieldRadiusApplier.Apply(this.databaseServerBox, value);
                TextFieldRadiusApplier.Apply(this.databaseNameBox, value);
            }
        }

        /// <summary>
        /// Sets labels font.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont
        {
            set
            {
                // The header label is not included, so it keeps its own 12-point font.
                this.titleLabel.Font = value;
                this.serverLabel.Font = value;
                this.databaseLabel.Font = value;
            }
        }

        /// <summary>
        /// Sets text box font.
        /// </summary>
        [global::System.ComponentModel.DesignerSerializationVisibility(global::System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override Font TextFont
        {
            set
            {
                // Only the two text boxes receive this font. Labels are handled by LabelsFont, and
                // buttons keep their own fonts.
                this.databaseNameBox.Font = value;
                this.databaseServerBox.Font = value;
            }
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only on an explicit Dispose call, not during
            // finalization.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            // Always reached, so the base form can release its own resources whichever branch ran.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes and configures UI components.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.saveButton = new QlmButton();
            this.cancelButton = new QlmButton();
            this.titleLabel = new Label();
            this.headerLabel = new Label();
            this.serverLabel = new Label();
            this.databaseServerBox = new CodeTextBox();
            this.databaseNameBox = new CodeTextBox();
            this.databaseLabel = new Label();
            this.headerPanel = new Panel();
            this.buttonPanel = new Panel();
            this.contentPanel = new Panel();
            this.headerPanel.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            this.contentPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveButton
            // 
            ButtonActiveSetter.Set(this.saveButton, false);
            ButtonActiveBorderColorSetter.Set(this.saveButton, PaletteHoverColorSource.Get());
            this.saveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.saveButton.BackColor = ButtonColorSource.Get();
            this.saveButton.BackgroundImageLayout = ImageLayout.Stretch;
            ButtonBorderRadiusSetter.Set(this.saveButton, 20);
            ButtonCaptionSetter.Set(this.saveButton, "Speichern");
            ControlCursorSetter.Set(this.saveButton, HandCursorProvider.Get());
            ButtonDisabledColorSetter.Set(this.saveButton, ActiveColorProvider.antm());
            this.saveButton.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            ButtonGradientColorSetter.Set(this.saveButton, ColorPalette.anfc());
            ButtonHoverImageSetter.Set(this.saveButton, null);
            ButtonHoverBackgroundImageSetter.Set(this.saveButton, null);
            ButtonPressedImageSetter.Set(this.saveButton, null);
            ButtonPressedBackgroundImageSetter.Set(this.saveButton, null);
            ButtonBorderWidthSetter.Set(this.saveButton, 0);
            ButtonImageOffsetSetter.Set(this.saveButton, 0);
            ButtonShowImageSetter.Set(this.saveButton, true);
            ButtonGradientAngleSetter.Set(this.saveButton, 0d);
            ButtonUseGradientSetter.Set(this.saveButton, true);
            ButtonGradientPercentSetter.Set(this.saveButton, 50d);
            this.saveButton.ImeMode = ImeMode.Off;
            ButtonIsDefaultSetter.Set(this.saveButton, false);
            this.saveButton.Location = new Point(335, 5);
            this.saveButton.Margin = new Padding(4, 5, 4, 5);
            this.saveButton.Name = "btn_Speichern";
            ButtonSelectedBorderColorSetter.Set(this.saveButton, ButtonColorSource.Get());
            ButtonHoverColorSetter.Set(this.saveButton, PaletteHoverColorSource.Get());
            ButtonHoverTextColorSetter.Set(this.saveButton, ColorPalette2.anto());
            ButtonShowFocusSetter.Set(this.saveButton, false);
            this.saveButton.Size = new Size(94, 28);
            this.saveButton.TabIndex = 56;
            this.saveButton.Text = "Speichern";
            ContentAlignApplier.Apply(this.saveButton, ContentAlignment.MiddleCenter);
            ButtonTextColorSetter.Set(this.saveButton, ColorPalette2.anto());
            ButtonFontSetter.Set(this.saveButton, new Font("Segoe UI", 11f));
            this.saveButton.Click += new EventHandler(this.Btn_Speichern_Click);
            // 
            // cancelButton
            // 
            ButtonActiveSetter.Set(this.cancelButton, false);
            ButtonActiveBorderColorSetter.Set(this.cancelButton, PaletteHoverColorSource.Get());
            this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cancelButton.BackColor = ButtonColorSource.Get();
            this.cancelButton.BackgroundImageLayout = ImageLayout.Stretch;
            ButtonBorderRadiusSetter.Set(this.cancelButton, 20);
            ButtonCaptionSetter.Set(this.cancelButton, "Abbrechen");
            ControlCursorSetter.Set(this.cancelButton, HandCursorProvider.Get());
            ButtonDisabledColorSetter.Set(this.cancelButton, ActiveColorProvider.antm());
            this.cancelButton.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
            ButtonGradientColorSetter.Set(this.cancelButton, ColorPalette.anfc());
            ButtonHoverImageSetter.Set(this.cancelButton, null);
            ButtonHoverBackgroundImageSetter.Set(this.cancelButton, null);
            ButtonPressedImageSetter.Set(this.cancelButton, null);
            ButtonPressedBackgroundImageSetter.Set(this.cancelButton, null);
            ButtonBorderWidthSetter.Set(this.cancelButton, 0);
            ButtonImageOffsetSetter.Set(this.cancelButton, 0);
            ButtonShowImageSetter.Set(this.cancelButton, true);
            ButtonGradientAngleSetter.Set(this.cancelButton, 0d);
            ButtonUseGradientSetter.Set(this.cancelButton, true);
            ButtonGradientPercentSetter.Set(this.cancelButton, 50d);
            this.cancelButton.ImeMode = ImeMode.Off;
            ButtonIsDefaultSetter.Set(this.cancelButton, false);
            this.cancelButton.Location = new Point(437, 5);
            this.cancelButton.Margin = new Padding(4, 5, 4, 5);
            this.cancelButton.Name = "btn_Abbrechen";
            ButtonSelectedBorderColorSetter.Set(this.cancelButton, ButtonColorSource.Get());
            ButtonHoverColorSetter.Set(this.cancelButton, PaletteHoverColorSource.Get());
            ButtonHoverTextColorSetter.Set(this.cancelButton, ColorPalette2.anto());
            ButtonShowFocusSetter.Set(this.cancelButton, false);
            this.cancelButton.Size = new Size(94, 28);
            this.cancelButton.TabIndex = 57;
            this.cancelButton.Text = "Abbrechen";
            ContentAlignApplier.Apply(this.cancelButton, ContentAlignment.MiddleCenter);
            ButtonTextColorSetter.Set(this.cancelButton, ColorPalette2.anto());
            ButtonFontSetter.Set(this.cancelButton, new Font("Segoe UI", 11f));
            this.cancelButton.Click += new EventHandler(this.Btn_Abbrechen_Click);
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.titleLabel.Font = new Font("Segoe UI", 11f);
            this.titleLabel.ForeColor = DefaultColorProvider.vgo();
            this.titleLabel.Location = new Point(13, 16);
            this.titleLabel.Name = "tcw";
            this.titleLabel.Size = new Size(318, 34);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = StringResources.GetString(80828);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new Font("Segoe UI", 12f);
            this.headerLabel.ForeColor = ColorPalette2.anto();
            this.headerLabel.Location = new Point(6, 9);
            this.headerLabel.Name = "tcx";
            this.headerLabel.Size = new Size(279, 19);
            this.headerLabel.TabIndex = 58;
            this.headerLabel.Text = "Datenbankserver konfigurieren.";
            // 
            // serverLabel
            // 
            this.serverLabel.Font = new Font("Segoe UI", 11f);
            this.serverLabel.ForeColor = DefaultColorProvider.vgo();
            this.serverLabel.Location = new Point(15, 66);
            this.serverLabel.Name = "tcy";
            this.serverLabel.Size = new Size(193, 20);
            this.serverLabel.TabIndex = 2;
            this.serverLabel.Text = "SQL Server-Verbindung:";
            // 
            // databaseServerBox
            // 
            this.databaseServerBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.databaseServerBox.BackColor = FormColors.GetBackColor();
            ControlCursorSetter.Set(this.databaseServerBox, IBeamCursorProvider.Get());
            this.databaseServerBox.Font = new Font("Segoe UI", 12f);
            this.databaseServerBox.ForeColor = PanelColorSource.Get();
            this.databaseServerBox.Location = new Point(211, 63);
            this.databaseServerBox.Margin = new Padding(0);
            this.databaseServerBox.Name = "tdb";
            this.databaseServerBox.Size = new Size(318, 32);
            this.databaseServerBox.TabIndex = 3;
            TextBoxTextAlignSetter.Set(this.databaseServerBox, HorizontalAlignment.Left);
            // 
            // databaseNameBox
            // 
            this.databaseNameBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.databaseNameBox.BackColor = FormColors.GetBackColor();
            ControlCursorSetter.Set(this.databaseNameBox, IBeamCursorProvider.Get());
            this.databaseNameBox.Font = new Font("Segoe UI", 12f);
            this.databaseNameBox.ForeColor = PanelColorSource.Get();
            this.databaseNameBox.Location = new Point(211, 97);
            this.databaseNameBox.Margin = new Padding(0);
            this.databaseNameBox.Name = "tcz";
            this.databaseNameBox.Size = new Size(318, 32);
            this.databaseNameBox.TabIndex = 5;
            TextBoxTextAlignSetter.Set(this.databaseNameBox, HorizontalAlignment.Left);
            // 
            // databaseLabel
            // 
            this.databaseLabel.Font = new Font("Segoe UI", 11f);
            this.databaseLabel.ForeColor = DefaultColorProvider.vgo();
            this.databaseLabel.Location = new Point(15, 100);
            this.databaseLabel.Name = "tda";
            this.databaseLabel.Size = new Size(193, 20);
            this.databaseLabel.TabIndex = 4;
            this.databaseLabel.Text = "Database:";
            // 
            // headerPanel
            // 
            this.headerPanel.BackColor = PanelColorSource.Get();
            this.headerPanel.Controls.Add(this.headerLabel);
            this.headerPanel.Dock = DockStyle.Top;
            this.headerPanel.Location = new Point(0, 0);
            this.headerPanel.Name = "header";
            this.headerPanel.Size = new Size(546, 38);
            this.headerPanel.TabIndex = 76;
            // 
            // buttonPanel
            // 
            this.buttonPanel.BackColor = PanelColorSource.Get();
            this.buttonPanel.Controls.Add(this.saveButton);
            this.buttonPanel.Controls.Add(this.cancelButton);
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Location = new Point(0, 177);
            this.buttonPanel.Name = "tdd";
            this.buttonPanel.Size = new Size(546, 38);
            this.buttonPanel.TabIndex = 7;
            // 
            // contentPanel
            // 
            this.contentPanel.Controls.Add(this.titleLabel);
            this.contentPanel.Controls.Add(this.serverLabel);
            this.contentPanel.Controls.Add(this.databaseNameBox);
            this.contentPanel.Controls.Add(this.databaseServerBox);
            this.contentPanel.Controls.Add(this.databaseLabel);
            this.contentPanel.Location = new Point(0, 38);
            this.contentPanel.Name = "contentPanel";
            this.contentPanel.Size = new Size(546, 139);
            this.contentPanel.TabIndex = 77;
            // 
            // QlmConnectToDbFrm2
            // 
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = FormColors.GetBackColor();
            this.ClientSize = new Size(546, 215);
            this.Controls.Add(this.contentPanel);
            this.Controls.Add(this.headerPanel);
            this.Controls.Add(this.buttonPanel);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "Datenbankverbindung konfigurieren";
            ShowInTaskbarSetter.Set(this, false);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringResources.GetString(79430);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.buttonPanel.ResumeLayout(false);
            this.contentPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
