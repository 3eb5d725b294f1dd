using DorleNor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
	public class QlmAddBundleProduct : wizardPopupForm
	{
		private System.Collections.Generic.List<BundleProduct> products;

		private BundleProduct selectedProduct;

		public QlmAddBundleProduct(List<BundleProduct> products)
		{
			this.InitializeComponent();
			this.products = products;
			LayoutApplier.Apply(this, this.headerPanel, null, this.buttonPanel, this.bodyPanel, this.headerLabel);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (this.productComboBox.SelectedItem != null)
			{
				string name = this.productComboBox.SelectedItem.ToString();
				this.selectedProduct = this.products.FindByName(name);
			}
			base.DialogResult = DialogResult.OK;
			base.Close();
		}

		public BundleProduct SelectedProduct
		{
			get
			{
				return this.selectedProduct;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorControls
		{
			set
			{
				this.descriptionLabel.ForeColor = value;
				this.productLabel.ForeColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorText
		{
			set
			{
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColorButtons
		{
			set
			{
				this.okButton.ButtonBackColor = value;
				this.okButton.ButtonBorderColor = value;
				this.cancelButton.ButtonBackColor = value;
				this.cancelButton.ButtonBorderColor = value;
			}
		}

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
				this.okButton.ButtonForeColor = value;
				this.cancelButton.ButtonForeColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverBackColorButtons
		{
			set
			{
				this.okButton.HoverBackColor = value;
				this.cancelButton.HoverBackColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverForeColorButtons
		{
			set
			{
				this.okButton.HoverForeColor = value;
				this.cancelButton.HoverForeColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverColor
		{
			set
			{
				this.okButton.HoverBackColor = value;
				this.cancelButton.HoverBackColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderColorButtons
		{
			set
			{
				base.BorderColor = value;
				this.okButton.BorderColor = value;
				this.cancelButton.BorderColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderColorText
		{
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font LabelsFont
		{
			set
			{
				this.descriptionLabel.Font = value;
				this.productLabel.Font = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font TextFont
		{
			set
			{
			}
		}

		private void QlmAddBundleProduct_Load(object sender, EventArgs e)
		{
			foreach (BundleProduct bundleProduct in this.products)
			{
				if (bundleProduct.activationKey.IsNullOrEmpty())
				{
					this.productComboBox.Items.Add(bundleProduct.name);
				}
			}
			try
			{
				if (this.productComboBox.Items.Count == 0)
				{
					MessageBox.Show(this, SelfHolder2232.GetMessage(), SelfHolder2242.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Information);
					base.Close();
				}
				else
				{
					this.productComboBox.SelectedIndex = 0;
				}
			}
			catch
			{
				MessageBox.Show(this, SelfHolder2232.GetMessage(), SelfHolder2242.GetCaption(), MessageBoxButtons.OK, MessageBoxIcon.Information);
				base.Close();
			}
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.okButton = new QlmButton();
			this.cancelButton = new QlmButton();
			this.descriptionLabel = new Label();
			this.headerLabel = new Label();
			this.productLabel = new Label();
			this.headerPanel = new Panel();
			this.buttonPanel = new Panel();
			this.bodyPanel = new Panel();
			this.productComboBox = new ComboBox();
			this.headerPanel.SuspendLayout();
			this.buttonPanel.SuspendLayout();
			this.bodyPanel.SuspendLayout();
			base.SuspendLayout();
			this.okButton.UseVisualStyleBackColor = false;
			this.okButton.ButtonBackColor = SystemColors.Highlight;
			this.okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.okButton.BackColor = SystemColors.Control;
			this.okButton.BackgroundImageLayout = ImageLayout.Stretch;
			this.okButton.ButtonSize = 20;
			this.okButton.ButtonText = "Ok";
			this.okButton.BackgroundImage = null;
			this.okButton.FocusColor = Color.Transparent;
			this.okButton.Font = new Font(StringTable.Resolve(39601), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.okButton.Cursor = Cursors.Hand;
			this.okButton.NormalImage = null;
			this.okButton.HoverImage = null;
			this.okButton.PressedImage = null;
			this.okButton.DisabledImage = null;
			this.okButton.BorderWidth = 0;
			this.okButton.ShadowDepth = 0;
			this.okButton.RoundedCorners = true;
			this.okButton.GradientAngle = 0d;
			this.okButton.Flat = true;
			this.okButton.BorderRadius = 50d;
			this.okButton.ImeMode = ImeMode.Off;
			this.okButton.ShowShadow = false;
			this.okButton.Location = new Point(277, 5);
			this.okButton.Margin = new Padding(4, 5, 4, 5);
			this.okButton.Name = "QlmAddBundleProduct_nnt";
			this.okButton.ButtonBorderColor = SystemColors.Control;
			this.okButton.HoverBackColor = SystemColors.Highlight;
			this.okButton.HoverForeColor = Color.White;
			this.okButton.UseGradient = false;
			this.okButton.Size = new Size(94, 28);
			this.okButton.TabIndex = 56;
			this.okButton.Text = "Ok";
			this.okButton.TextAlign = ContentAlignment.MiddleCenter;
			this.okButton.ButtonForeColor = Color.White;
			this.okButton.HoverFont = new Font(StringTable.Resolve(39601), 11f);
			this.okButton.Click += this.okButton_Click;
			this.cancelButton.UseVisualStyleBackColor = false;
			this.cancelButton.ButtonBackColor = SystemColors.Highlight;
			this.cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.cancelButton.BackColor = SystemColors.Control;
			this.cancelButton.BackgroundImageLayout = ImageLayout.Stretch;
			this.cancelButton.ButtonSize = 20;
			this.cancelButton.ButtonText = "Cancel";
			this.cancelButton.BackgroundImage = null;
			this.cancelButton.FocusColor = Color.Transparent;
			this.cancelButton.Font = new Font(StringTable.Resolve(39601), 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.cancelButton.Cursor = Cursors.Hand;
			this.cancelButton.NormalImage = null;
			this.cancelButton.HoverImage = null;
			this.cancelButton.PressedImage = null;
			this.cancelButton.DisabledImage = null;
			this.cancelButton.BorderWidth = 0;
			this.cancelButton.ShadowDepth = 0;
			this.cancelButton.RoundedCorners = true;
			this.cancelButton.GradientAngle = 0d;
			this.cancelButton.Flat = true;
			this.cancelButton.BorderRadius = 50d;
			this.cancelButton.ImeMode = ImeMode.Off;
			this.cancelButton.ShowShadow = false;
			this.cancelButton.Location = new Point(379, 5);
			this.cancelButton.Margin = new Padding(4, 5, 4, 5);
			this.cancelButton.Name = "QlmAddBundleProduct_nns";
			this.cancelButton.ButtonBorderColor = SystemColors.Control;
			this.cancelButton.HoverBackColor = SystemColors.Highlight;
			this.cancelButton.HoverForeColor = Color.White;
			this.cancelButton.UseGradient = false;
			this.cancelButton.Size = new Size(94, 28);
			this.cancelButton.TabIndex = 57;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.TextAlign = ContentAlignment.MiddleCenter;
			this.cancelButton.ButtonForeColor = Color.White;
			this.cancelButton.HoverFont = new Font(StringTable.Resolve(39601), 11f);
			this.cancelButton.Click += this.cancelButton_Click;
			this.descriptionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.descriptionLabel.Font = new Font(StringTable.Resolve(39601), 11f);
			this.descriptionLabel.ForeColor = SystemColors.ControlText;
			this.descriptionLabel.Location = new Point(13, 16);
			this.descriptionLabel.Name = "QlmAddBundleProduct_nnu";
			this.descriptionLabel.Size = new Size(460, 34);
			this.descriptionLabel.TabIndex = 1;
			this.descriptionLabel.Text = StringTable.Resolve(39654);
			this.headerLabel.AutoSize = true;
			this.headerLabel.Font = new Font(StringTable.Resolve(39601), 12f);
			this.headerLabel.ForeColor = Color.White;
			this.headerLabel.Location = new Point(6, 9);
			this.headerLabel.Name = "QlmAddBundleProduct_nnv";
			this.headerLabel.Size = new Size(128, 19);
			this.headerLabel.TabIndex = 58;
			this.headerLabel.Text = "Where to install";
			this.productLabel.Font = new Font(StringTable.Resolve(39601), 11f);
			this.productLabel.ForeColor = SystemColors.ControlText;
			this.productLabel.Location = new Point(15, 66);
			this.productLabel.Name = "QlmAddBundleProduct_nnw";
			this.productLabel.Size = new Size(101, 20);
			this.productLabel.TabIndex = 2;
			this.productLabel.Text = "Product";
			this.headerPanel.BackColor = SystemColors.ControlDark;
			this.headerPanel.Controls.Add(this.headerLabel);
			this.headerPanel.Dock = DockStyle.Top;
			this.headerPanel.Location = new Point(0, 0);
			this.headerPanel.Name = "QlmAddBundleProduct_nnx";
			this.headerPanel.Size = new Size(488, 38);
			this.headerPanel.TabIndex = 76;
			this.buttonPanel.BackColor = SystemColors.ControlDark;
			this.buttonPanel.Controls.Add(this.okButton);
			this.buttonPanel.Controls.Add(this.cancelButton);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Location = new Point(0, 177);
			this.buttonPanel.Name = "QlmAddBundleProduct_nny";
			this.buttonPanel.Size = new Size(488, 38);
			this.buttonPanel.TabIndex = 7;
			this.bodyPanel.Controls.Add(this.productComboBox);
			this.bodyPanel.Controls.Add(this.descriptionLabel);
			this.bodyPanel.Controls.Add(this.productLabel);
			this.bodyPanel.Dock = DockStyle.Fill;
			this.bodyPanel.Location = new Point(0, 38);
			this.bodyPanel.Name = "QlmAddBundleProduct_nnz";
			this.bodyPanel.Size = new Size(488, 139);
			this.bodyPanel.TabIndex = 77;
			this.productComboBox.ForeColor = Color.White;
			this.productComboBox.Location = new Point(122, 63);
			this.productComboBox.MinimumSize = new Size(120, 0);
			this.productComboBox.Name = "QlmAddBundleProduct_noa";
			this.productComboBox.BackColor = Color.FromArgb(0, 151, 251);
			this.productComboBox.SelectedIndex = -1;
			this.productComboBox.Size = new Size(350, 23);
			this.productComboBox.TabIndex = 32;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.BackColor = SystemColors.Window;
			base.ClientSize = new Size(488, 215);
			base.Controls.Add(this.bodyPanel);
			base.Controls.Add(this.headerPanel);
			base.Controls.Add(this.buttonPanel);
			base.FormBorderStyle = FormBorderStyle.None;
			base.Name = "QlmAddBundleProduct";
			base.MaximizeBox = false;
			base.StartPosition = FormStartPosition.CenterParent;
			base.Text = "QlmAddBundleProduct";
			base.Load += this.QlmAddBundleProduct_Load;
			this.headerPanel.ResumeLayout(false);
			this.headerPanel.PerformLayout();
			this.buttonPanel.ResumeLayout(false);
			this.bodyPanel.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private IContainer components;

		private QlmButton cancelButton;

		private QlmButton okButton;

		internal Label descriptionLabel;

		private Label headerLabel;

		private Label productLabel;

		private Panel headerPanel;

		private Panel buttonPanel;

		private Panel bodyPanel;

		private ComboBox productComboBox;
	}
}
