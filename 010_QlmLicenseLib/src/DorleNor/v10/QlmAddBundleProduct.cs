/*
 * Lets the user choose one bundle product that has no activation key yet and hands the choice back
 * to the caller. The constructor keeps the caller's list and passes the form's panels and caption
 * to the base InitControls. On Load, only products with a null or empty activationKey are listed
 * by name, and if none qualify a message is shown and the form closes. OK resolves the chosen name
 * back to a product, exposed through SelectedProduct. The override setters forward theme colors
 * and fonts to the labels and buttons, and some of them are empty.
 */
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DorleNor.v10
{
	public class QlmAddBundleProduct : wizardPopupForm
	{
		/// <summary>
		/// The caller's list itself, not a copy, so changes the caller makes to it later are
		/// visible here.
		/// </summary>
		private List<BundleProduct> bundleProducts;

		/// <summary>
		/// Stays null after Cancel, and also after OK when the combo box has no selected item.
		/// </summary>
		private BundleProduct selectedProduct;

		private IContainer components;

		private QlmButton cancelButton;

		private QlmButton okButton;

		internal Label titleLabel;

		private Label captionLabel;

		private Label selectProductLabel;

		private Panel titlePanel;

		private Panel bottomPanel;

		private Panel middlePanel;

		private ComboBox productComboBox;

		public BundleProduct SelectedProduct => selectedProduct;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorControls
		{
			set
			{
				titleLabel.ForeColor = value;
				selectProductLabel.ForeColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorText
		{
			// The setter is empty, so this value has no effect on this form.
			set
			{
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColorButtons
		{
			set
			{
				okButton.Activecolor = value;
				okButton.Normalcolor = value;
				cancelButton.Activecolor = value;
				cancelButton.Normalcolor = value;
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
				okButton.ForeColor = value;
				cancelButton.ForeColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverBackColorButtons
		{
			set
			{
				okButton.OnHovercolor = value;
				cancelButton.OnHovercolor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverForeColorButtons
		{
			set
			{
				okButton.OnHoverTextColor = value;
				cancelButton.OnHoverTextColor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverColor
		{
			// Writes the same button property as HoverBackColorButtons, so whichever of the two is
			// set last wins.
			set
			{
				okButton.OnHovercolor = value;
				cancelButton.OnHovercolor = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BorderColorButtons
		{
			set
			{
				// Among these overrides, only this one also passes the value on to the base
				// setter.
				base.BorderColorButtons = value;
				okButton.BorderColor = value;
				cancelButton.BorderColor = value;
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
				titleLabel.Font = value;
				selectProductLabel.Font = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font TextFont
		{
			set
			{
			}
		}

		public QlmAddBundleProduct(List<BundleProduct> products)
		{
			InitializeComponent();
			bundleProducts = products;
			// Must run after InitializeComponent, because the panels and label passed here are
			// created there.
			InitControls(titlePanel, null, bottomPanel, middlePanel, captionLabel);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (productComboBox.SelectedItem != null)
			{
				string name = Convert.ToString(productComboBox.SelectedItem);
				// If two products share a name, the first one in the list is returned, even if it
				// already has a key. First() throws if no product has this name.
				selectedProduct = bundleProducts.Where((BundleProduct product) => product.name == name).First();
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void QlmAddBundleProduct_Load(object sender, EventArgs e)
		{
			foreach (BundleProduct product in bundleProducts)
			{
				// For example, with three products of which two have keys, the combo box lists
				// just one name.
				if (string.IsNullOrEmpty(product.activationKey))
				{
					productComboBox.Items.Add(product.name);
				}
			}
			try
			{
				// Any exception thrown while selecting the first item leads to the same message
				// and close as an empty list.
				if (productComboBox.Items.Count == 0)
				{
					DialogUtils.ShowMessage(this, QlmLicenseLib.v10.Resources.v16.Strings.Message, QlmLicenseLib.v10.Resources.v16.Strings.AllRegistered, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					Close();
				}
				else
				{
					productComboBox.SelectedIndex = 0;
				}
			}
			catch
			{
				DialogUtils.ShowMessage(this, QlmLicenseLib.v10.Resources.v16.Strings.Message, QlmLicenseLib.v10.Resources.v16.Strings.AllRegistered, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The combo box starts with no selection, and Load sets it to index 0 once items have been
		/// added.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			okButton = new QlmButton();
			cancelButton = new QlmButton();
			titleLabel = new Label();
			captionLabel = new Label();
			selectProductLabel = new Label();
			titlePanel = new Panel();
			bottomPanel = new Panel();
			middlePanel = new Panel();
			productComboBox = new ComboBox();
			titlePanel.SuspendLayout();
			bottomPanel.SuspendLayout();
			middlePanel.SuspendLayout();
			SuspendLayout();
			okButton.IsToggle = false;
			okButton.Activecolor = SystemColors.Control;
			okButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			okButton.BackColor = Color.LightSkyBlue;
			okButton.BackgroundImageLayout = ImageLayout.Stretch;
			okButton.BorderRadius = 20;
			okButton.ButtonText = "Ok";
			okButton.DisabledColor = SystemColors.ControlDark;
			okButton.FocusColor = SystemColors.Highlight;
			okButton.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			okButton.GradientColor = Color.Transparent;
			okButton.Image = null;
			okButton.HoverImage = null;
			okButton.PressedImage = null;
			okButton.ImageList = null;
			okButton.ImageIndex = 0;
			okButton.ImagePadding = 0;
			okButton.RoundedCorners = true;
			okButton.GradientAngle = 0d;
			okButton.DrawBorder = true;
			okButton.HoverTransparency = 50d;
			okButton.ImeMode = ImeMode.Off;
			okButton.CausesValidation = false;
			okButton.Location = new Point(277, 5);
			okButton.Margin = new Padding(4, 5, 4, 5);
			okButton.Name = "Ok_Button";
			okButton.Normalcolor = Color.LightSkyBlue;
			okButton.OnHovercolor = SystemColors.Control;
			okButton.OnHoverTextColor = Color.White;
			okButton.ShowFocus = false;
			okButton.Size = new Size(94, 28);
			okButton.TabIndex = 56;
			okButton.Text = "Ok";
			okButton.TextAlign = ContentAlignment.MiddleCenter;
			okButton.ForeColor = Color.White;
			okButton.TextFont = new Font("Segoe UI", 11f);
			okButton.Click += okButton_Click;
			cancelButton.IsToggle = false;
			cancelButton.Activecolor = SystemColors.Control;
			cancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cancelButton.BackColor = Color.LightSkyBlue;
			cancelButton.BackgroundImageLayout = ImageLayout.Stretch;
			cancelButton.BorderRadius = 20;
			cancelButton.ButtonText = "Cancel";
			cancelButton.DisabledColor = SystemColors.ControlDark;
			cancelButton.FocusColor = SystemColors.Highlight;
			cancelButton.Font = new Font("Segoe UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			cancelButton.GradientColor = Color.Transparent;
			cancelButton.Image = null;
			cancelButton.HoverImage = null;
			cancelButton.PressedImage = null;
			cancelButton.ImageList = null;
			cancelButton.ImageIndex = 0;
			cancelButton.ImagePadding = 0;
			cancelButton.RoundedCorners = true;
			cancelButton.GradientAngle = 0d;
			cancelButton.DrawBorder = true;
			cancelButton.HoverTransparency = 50d;
			cancelButton.ImeMode = ImeMode.Off;
			cancelButton.CausesValidation = false;
			cancelButton.Location = new Point(379, 5);
			cancelButton.Margin = new Padding(4, 5, 4, 5);
			cancelButton.Name = "Cancel_Button";
			cancelButton.Normalcolor = Color.LightSkyBlue;
			cancelButton.OnHovercolor = SystemColors.Control;
			cancelButton.OnHoverTextColor = Color.White;
			cancelButton.ShowFocus = false;
			cancelButton.Size = new Size(94, 28);
			cancelButton.TabIndex = 57;
			cancelButton.Text = "Cancel";
			cancelButton.TextAlign = ContentAlignment.MiddleCenter;
			cancelButton.ForeColor = Color.White;
			cancelButton.TextFont = new Font("Segoe UI", 11f);
			cancelButton.Click += cancelButton_Click;
			titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			titleLabel.Font = new Font("Segoe UI", 11f);
			titleLabel.ForeColor = Color.SteelBlue;
			titleLabel.Location = new Point(13, 16);
			titleLabel.Name = "Message_Lbl";
			titleLabel.Size = new Size(460, 34);
			titleLabel.TabIndex = 1;
			titleLabel.Text = "Message_Lbl";
			captionLabel.AutoEllipsis = true;
			captionLabel.Font = new Font("Segoe UI", 12f);
			captionLabel.ForeColor = Color.White;
			captionLabel.Location = new Point(6, 9);
			captionLabel.Name = "Title_Lbl";
			captionLabel.Size = new Size(128, 19);
			captionLabel.TabIndex = 58;
			captionLabel.Text = "Activate Bundle Product";
			selectProductLabel.Font = new Font("Segoe UI", 11f);
			selectProductLabel.ForeColor = Color.SteelBlue;
			selectProductLabel.Location = new Point(15, 66);
			selectProductLabel.Name = "Select_Bundle_Lbl";
			selectProductLabel.Size = new Size(101, 20);
			selectProductLabel.TabIndex = 2;
			selectProductLabel.Text = "Choose product:";
			titlePanel.BackColor = Color.LightSkyBlue;
			titlePanel.Controls.Add(captionLabel);
			titlePanel.Dock = DockStyle.Top;
			titlePanel.Location = new Point(0, 0);
			titlePanel.Name = "Title_Pnl";
			titlePanel.Size = new Size(488, 38);
			titlePanel.TabIndex = 76;
			bottomPanel.BackColor = Color.LightSkyBlue;
			bottomPanel.Controls.Add(okButton);
			bottomPanel.Controls.Add(cancelButton);
			bottomPanel.Dock = DockStyle.Bottom;
			bottomPanel.Location = new Point(0, 177);
			bottomPanel.Name = "Bottom_Pnl";
			bottomPanel.Size = new Size(488, 38);
			bottomPanel.TabIndex = 7;
			middlePanel.Controls.Add(productComboBox);
			middlePanel.Controls.Add(titleLabel);
			middlePanel.Controls.Add(selectProductLabel);
			middlePanel.Dock = DockStyle.Fill;
			middlePanel.Location = new Point(0, 38);
			middlePanel.Name = "Middle_Pnl";
			middlePanel.Size = new Size(488, 139);
			middlePanel.TabIndex = 77;
			productComboBox.ForeColor = Color.White;
			productComboBox.Location = new Point(122, 63);
			productComboBox.MinimumSize = new Size(120, 0);
			productComboBox.Name = "Product_Cmb";
			productComboBox.BackColor = Color.FromArgb(0, 151, 251);
			productComboBox.SelectedIndex = -1;
			productComboBox.Size = new Size(350, 23);
			productComboBox.TabIndex = 32;
			AutoScaleDimensions = new SizeF(96f, 96f);
			AutoScaleMode = AutoScaleMode.Dpi;
			BackColor = Color.AliceBlue;
			ClientSize = new Size(488, 215);
			Controls.Add(middlePanel);
			Controls.Add(titlePanel);
			Controls.Add(bottomPanel);
			FormBorderStyle = FormBorderStyle.None;
			Name = "AddBundleProduct_Form";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "AddBundleProduct_Form";
			Load += QlmAddBundleProduct_Load;
			titlePanel.ResumeLayout(false);
			titlePanel.PerformLayout();
			bottomPanel.ResumeLayout(false);
			middlePanel.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
