/*
 * Shows one bundle product's license details in a borderless dialog: its name, expiry date and
 * license count, plus an optional grid of its features. The constructor first builds the controls,
 * then overwrites the designer texts with resource strings. It passes the top, bottom and content
 * panels to the inherited InitControls. It then binds either the selected features or all features
 * to the grid. The overridden color and font properties have setters only, and each one routes a
 * theme value to the matching labels, the OK button or the grid styles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    /// <summary>
    /// form used with a list of features
    /// </summary>
    public class QlmBundleProductInfo : wizardPopupForm
    {
        private BundleProduct _product;

        private System.Data.DataTable _productFeaturesData;

        /// <summary>
        /// Holds the designer's component container, which is disposed only when Dispose runs with
        /// disposing true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private QlmButton qlmButton2;

        internal Label headerLabel;
        private Label lblDetailsHeading;
        private Label lblLicensedTo;
        private Panel panelLicensedTo;
        private Panel panelProductLicenseInformation;
        private Panel panel3;
        private DataGridView dataGridView1;
        internal Label expiryValueLabel;
        internal Label expiryCaption;
        internal Label nameValueLabel;
        internal Label licensesValueLabel;
        internal Label licensesCaption;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="product"></param>
        /// <param name="showSelectedFeaturesOnly"></param>
        public QlmBundleProductInfo(BundleProduct product, bool showSelectedFeaturesOnly)
        {
            // Must come first because every statement below reads or writes controls that are
            // created here; before this call those fields are null.
            InitializeComponent();

            // These resource strings replace the placeholder texts that InitializeComponent
            // assigned, so the localized wording is what appears.
            lblLicensedTo.Text = QlmLicenseLib.QlmLicense.GetResourceString("LicensedTo");
            lblDetailsHeading.Text = QlmLicenseLib.QlmLicense.GetResourceString("BundleProductInformationHeading");
            licensesCaption.Text = QlmLicenseLib.QlmLicense.GetResourceString("NumLicensesCaption");
            expiryCaption.Text = QlmLicenseLib.QlmLicense.GetResourceString("ExpiryDateCaption");
            headerLabel.Text = QlmLicenseLib.QlmLicense.GetResourceString("LicenseIdCaption");
            qlmButton2.Text = QlmLicenseLib.QlmLicense.GetResourceString("OK");
            _product = product;

            InitControls(panelLicensedTo, null, panelProductLicenseInformation, panel3, lblDetailsHeading);

            List<QlmLicenseLib.QlmFeatureInfo> featuresList;

            // With showSelectedFeaturesOnly true only the product's chosen features are listed;
            // otherwise its full feature list is bound.
            if (showSelectedFeaturesOnly)
            {
                featuresList = product.SelectedFeatures;
            }
            else
            {
                featuresList = product.features;
            }

            // A null or empty list hides both the grid and its caption label, so the dialog shows
            // only the name, expiry and license rows.
            if ((featuresList != null) && (featuresList.Count > 0))
            {
                dataGridView1.AutoGenerateColumns = true;
                dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.DisplayedCells;
                dataGridView1.RowHeadersVisible = false;
                dataGridView1.AllowUserToResizeColumns = false;
                dataGridView1.BackgroundColor = this.BackColor;
                dataGridView1.Font = new Font(StringResources.GetString(104570), 11f, FontStyle.Regular);
                // AutoGenerateColumns builds one column per public property of the list items at
                // this point, so the column lookups by name below must come after this binding.
                dataGridView1.DataSource = featuresList;
                dataGridView1.Columns[StringResources.GetString(104566)].AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
                dataGridView1.Columns[StringResources.GetString(104523)].Visible = false;
                dataGridView1.Columns[StringResources.GetString(104635)].Visible = true;
                // DisplayIndex 0 moves this column to the far left whatever its generated position
                // was.
                dataGridView1.Columns[StringResources.GetString(104635)].DisplayIndex = 0;
                dataGridView1.Columns[StringResources.GetString(104562)].Visible = false;
                lblLicensedTo.Visible = true;
                dataGridView1.Visible = true;
            }
            else
            {
                lblLicensedTo.Visible = false;
                dataGridView1.Visible = false;
            }

            nameValueLabel.Text = product.name;
            // DateTime.MinValue is the marker for no expiry and shows the "Unlimited" text; any
            // other date is shown in the current culture's short date format.
            if (product.expiryDate == DateTime.MinValue)
            {
                expiryValueLabel.Text = QlmLicenseLib.QlmLicense.GetResourceString("Unlimited");
            }
            else
            {
                expiryValueLabel.Text = product.expiryDate.ToShortDateString();
            }
            licensesValueLabel.Text = product.numLicenses.ToString();
        }

        private void qlmButton2_Click(object sender, System.EventArgs e)
        {
            // The caller of ShowDialog receives OK; this is the dialog's only close path shown
            // here.
            DialogResult = DialogResult.OK;
            Close();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
            // Applies only to caption labels and grid header text; the value labels take their
            // color from ForeColorResult.
            set
            {
                headerLabel.ForeColor = value;
                expiryCaption.ForeColor = value;
                licensesCaption.ForeColor = value;
                lblLicensedTo.ForeColor = value;
                dataGridView1.ColumnHeadersDefaultCellStyle.ForeColor = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorResult
        {
            set
            {
                nameValueLabel.ForeColor = value;
                expiryValueLabel.ForeColor = value;
                licensesValueLabel.ForeColor = value;
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                // Active and normal colors are set to the same value so the button looks the same
                // in either state, and the grid headers share that color.
                qlmButton2.Activecolor = value;
                qlmButton2.Normalcolor = value;
                dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = value;
            }
        }
        
        /// <summary>
        /// The form background color
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color FormBackColor
        {
            set
            {
                // Setting the button border to the form background makes the border blend in; a
                // later BorderColorButtons call overwrites it.
                base.FormBackColor = value;
                qlmButton2.BorderColor = value;
            }
        }

        /// <summary>
        /// Not used on this form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorText
        {
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorButtons
        {
            set
            {
                qlmButton2.TextColor = value;
            }
        }

        /// <summary>
        /// Set this value to change the form OK button color when the button is hovered over.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                qlmButton2.OnHoverBackColor = value;
                // The hover color is also the grid's row selection color, so selected feature rows
                // match the hovered button.
                dataGridView1.DefaultCellStyle.SelectionBackColor = value;
            }
        }

        /// <summary>
        /// Set this value to change the form OK button text color when the button is hovered over.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                qlmButton2.OnHoverForeColor = value;
            }
        }
        
        /// <summary>
        /// The form OK button background hover color.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            set
            {
                // This writes the same button property as HoverBackColorButtons, so whichever of
                // the two is set last decides the hover color.
                qlmButton2.OnHoverBackColor = value;
            }
        }
        
        /// <summary>
        /// Not used on this form.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorText
        {
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BorderColorButtons
        {
            set
            {
                base.BorderColorButtons = value;
                // Overrides any border color set earlier through FormBackColor, so the order in
                // which theme properties are assigned matters.
                qlmButton2.BorderColor = value;
            }
        }

        /// <summary>
        /// Adjust to change the rounding of the button corners.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int ButtonBorderRadius
        {
            set
            {
                // The 20 passed here equals the BorderRadius the designer gives the button.
                SetButtonBorderRadius(qlmButton2, value, 20);
            }
        }

        /// <summary>
        /// Assign this the font for form field labels.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont
        {
            set
            {
                // Only the caption labels change; the value labels keep their designer font, and
                // the grid font is fixed by the constructor.
                headerLabel.Font = value;
                expiryCaption.Font = value;
                licensesCaption.Font = value;
                lblLicensedTo.Font = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font TextFont
        {
            set
            {
            }
        }
        
        /// <summary>
        /// cleanup
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose; base.Dispose runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docked layout puts panelLicensedTo on top, panelProductLicenseInformation at the bottom
        /// and panel3 in between. panel3 is added to Controls first, so it is docked last and fills
        /// only the space the other two leave.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.qlmButton2 = new QlmButton();
            this.headerLabel = new System.Windows.Forms.Label();
            this.lblDetailsHeading = new System.Windows.Forms.Label();
            this.lblLicensedTo = new System.Windows.Forms.Label();
            this.panelLicensedTo = new System.Windows.Forms.Panel();
            this.panelProductLicenseInformation = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.licensesValueLabel = new System.Windows.Forms.Label();
            this.licensesCaption = new System.Windows.Forms.Label();
            this.expiryValueLabel = new System.Windows.Forms.Label();
            this.expiryCaption = new System.Windows.Forms.Label();
            this.nameValueLabel = new System.Windows.Forms.Label();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.qlmButton2)).BeginInit();
            this.panelLicensedTo.SuspendLayout();
            this.panelProductLicenseInformation.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // qlmButton2
            // 
            this.qlmButton2.Active = false;
            this.qlmButton2.Activecolor = System.Drawing.Color.SteelBlue;
            this.qlmButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.qlmButton2.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.qlmButton2.BackColor = System.Drawing.Color.SteelBlue;
            this.qlmButton2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.qlmButton2.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.qlmButton2.BorderRadius = 20;
            this.qlmButton2.ButtonText = StringResources.GetString(104979);
            this.qlmButton2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.qlmButton2.DefaultColor = System.Drawing.SystemColors.ActiveBorder;
            this.qlmButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.qlmButton2.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.qlmButton2.ForeColor = System.Drawing.Color.White;
            this.qlmButton2.HoverBorderColor = System.Drawing.SystemColors.HighlightText;
            this.qlmButton2.HoverImage = null;
            this.qlmButton2.Iconimage = null;
            this.qlmButton2.ImageActive = null;
            this.qlmButton2.IconHover = null;
            this.qlmButton2.IconMarginLeft = 0;
            this.qlmButton2.IconTop = 0;
            this.qlmButton2.IconVisible = true;
            this.qlmButton2.IconZoom = 0D;
            this.qlmButton2.IdleEnabled = true;
            this.qlmButton2.IdleOpacity = 50D;
            this.qlmButton2.Image = null;
            this.qlmButton2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.qlmButton2.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.qlmButton2.IsToggle = false;
            this.qlmButton2.Location = new System.Drawing.Point(402, 5);
            this.qlmButton2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.qlmButton2.Name = StringResources.GetString(105015);
            this.qlmButton2.Normalcolor = System.Drawing.Color.SteelBlue;
            this.qlmButton2.OnHoverBackColor = System.Drawing.SystemColors.HotTrack;
            this.qlmButton2.OnHoverForeColor = System.Drawing.Color.White;
            this.qlmButton2.ShowFocus = false;
            this.qlmButton2.Size = new System.Drawing.Size(94, 28);
            this.qlmButton2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Normal;
            this.qlmButton2.TabIndex = 56;
            this.qlmButton2.Text = StringResources.GetString(104979);
            this.qlmButton2.TextColor = System.Drawing.Color.White;
            this.qlmButton2.TextFont = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.qlmButton2.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.qlmButton2.UseVisualStyleBackColor = false;
            this.qlmButton2.Zoom = 0;
            this.qlmButton2.Click += new System.EventHandler(this.qlmButton2_Click);
            // 
            // headerLabel
            // 
            this.headerLabel.AutoSize = true;
            this.headerLabel.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.headerLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.headerLabel.Location = new System.Drawing.Point(13, 16);
            this.headerLabel.Name = StringResources.GetString(105135);
            this.headerLabel.Size = new System.Drawing.Size(60, 18);
            this.headerLabel.TabIndex = 1;
            this.headerLabel.Text = StringResources.GetString(104969);
            // 
            // lblDetailsHeading
            // 
            this.lblDetailsHeading.AutoSize = true;
            this.lblDetailsHeading.Font = new System.Drawing.Font(StringResources.GetString(105144), 12F);
            this.lblDetailsHeading.ForeColor = System.Drawing.Color.White;
            this.lblDetailsHeading.Location = new System.Drawing.Point(6, 9);
            this.lblDetailsHeading.Name = StringResources.GetString(104962);
            this.lblDetailsHeading.Size = new System.Drawing.Size(137, 19);
            this.lblDetailsHeading.TabIndex = 58;
            this.lblDetailsHeading.Text = StringResources.GetString(105026);
            // 
            // lblLicensedTo
            // 
            this.lblLicensedTo.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.lblLicensedTo.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblLicensedTo.Location = new System.Drawing.Point(15, 115);
            this.lblLicensedTo.Name = StringResources.GetString(105078);
            this.lblLicensedTo.Size = new System.Drawing.Size(101, 20);
            this.lblLicensedTo.TabIndex = 2;
            this.lblLicensedTo.Text = StringResources.GetString(104985);
            // 
            // panelLicensedTo
            // 
            this.panelLicensedTo.BackColor = System.Drawing.Color.SteelBlue;
            this.panelLicensedTo.Controls.Add(this.lblDetailsHeading);
            this.panelLicensedTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelLicensedTo.Location = new System.Drawing.Point(0, 0);
            this.panelLicensedTo.Name = StringResources.GetString(103928);
            this.panelLicensedTo.Size = new System.Drawing.Size(500, 38);
            this.panelLicensedTo.TabIndex = 76;
            // 
            // panelProductLicenseInformation
            // 
            this.panelProductLicenseInformation.BackColor = System.Drawing.Color.SteelBlue;
            this.panelProductLicenseInformation.Controls.Add(this.qlmButton2);
            this.panelProductLicenseInformation.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelProductLicenseInformation.Location = new System.Drawing.Point(0, 289);
            this.panelProductLicenseInformation.Name = StringResources.GetString(101576);
            this.panelProductLicenseInformation.Size = new System.Drawing.Size(500, 38);
            this.panelProductLicenseInformation.TabIndex = 7;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.licensesValueLabel);
            this.panel3.Controls.Add(this.licensesCaption);
            this.panel3.Controls.Add(this.expiryValueLabel);
            this.panel3.Controls.Add(this.expiryCaption);
            this.panel3.Controls.Add(this.nameValueLabel);
            this.panel3.Controls.Add(this.dataGridView1);
            this.panel3.Controls.Add(this.headerLabel);
            this.panel3.Controls.Add(this.lblLicensedTo);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 38);
            this.panel3.Name = StringResources.GetString(105034);
            this.panel3.Size = new System.Drawing.Size(500, 251);
            this.panel3.TabIndex = 77;
            // 
            // licensesValueLabel
            // 
            this.licensesValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.licensesValueLabel.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.licensesValueLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.licensesValueLabel.Location = new System.Drawing.Point(175, 72);
            this.licensesValueLabel.Name = StringResources.GetString(105019);
            this.licensesValueLabel.Size = new System.Drawing.Size(294, 24);
            this.licensesValueLabel.TabIndex = 61;
            // 
            // licensesCaption
            // 
            this.licensesCaption.AutoSize = true;
            this.licensesCaption.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.licensesCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this.licensesCaption.Location = new System.Drawing.Point(13, 72);
            this.licensesCaption.Name = StringResources.GetString(103264);
            this.licensesCaption.Size = new System.Drawing.Size(134, 18);
            this.licensesCaption.TabIndex = 60;
            this.licensesCaption.Tag = StringResources.GetString(103154);
            this.licensesCaption.Text = StringResources.GetString(103048);
            // 
            // expiryValueLabel
            // 
            this.expiryValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.expiryValueLabel.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.expiryValueLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.expiryValueLabel.Location = new System.Drawing.Point(175, 44);
            this.expiryValueLabel.Name = StringResources.GetString(103851);
            this.expiryValueLabel.Size = new System.Drawing.Size(294, 24);
            this.expiryValueLabel.TabIndex = 59;
            // 
            // expiryCaption
            // 
            this.expiryCaption.AutoSize = true;
            this.expiryCaption.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.expiryCaption.ForeColor = System.Drawing.SystemColors.ControlText;
            this.expiryCaption.Location = new System.Drawing.Point(13, 44);
            this.expiryCaption.Name = StringResources.GetString(105257);
            this.expiryCaption.Size = new System.Drawing.Size(82, 18);
            this.expiryCaption.TabIndex = 58;
            this.expiryCaption.Text = StringResources.GetString(105099);
            // 
            // nameValueLabel
            // 
            this.nameValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.nameValueLabel.Font = new System.Drawing.Font(StringResources.GetString(105144), 11F);
            this.nameValueLabel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.nameValueLabel.Location = new System.Drawing.Point(175, 16);
            this.nameValueLabel.Name = StringResources.GetString(105136);
            this.nameValueLabel.Size = new System.Drawing.Size(297, 24);
            this.nameValueLabel.TabIndex = 57;
            this.nameValueLabel.Text = StringResources.GetString(105041);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.dataGridView1.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font(StringResources.GetString(105144), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.SystemColors.Control;
            this.dataGridView1.Location = new System.Drawing.Point(16, 138);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = StringResources.GetString(103883);
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(472, 106);
            this.dataGridView1.TabIndex = 56;
            // 
            // QlmBundleProductInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(500, 327);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panelLicensedTo);
            this.Controls.Add(this.panelProductLicenseInformation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = StringResources.GetString(103914);
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringResources.GetString(103914);
            ((System.ComponentModel.ISupportInitialize)(this.qlmButton2)).EndInit();
            this.panelLicensedTo.ResumeLayout(false);
            this.panelLicensedTo.PerformLayout();
            this.panelProductLicenseInformation.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
