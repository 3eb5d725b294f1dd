/*
 * A borderless popup form that lists where one activation key is active on one computer and
 * releases the activation the user picks. On load it asks the license object for every system
 * activated with the key. It keeps only rows whose computer ID matches the constructor's, ignoring
 * case, and shows a notice if none remain. Typing in the search box selects the first row with a
 * cell exactly equal to the trimmed text. OK sends a release request for the selected row and
 * closes; the theme setters must run before load for the search prompt color to apply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace DorleNor.v10
{
	public class QlmDeactivateFrm : wizardPopupForm
	{
		private QlmLicenseLib.QlmLicense license;
		/// <summary>
		/// Used both to query activated systems on load and as the key in the release request.
		/// </summary>
		private string activationKey;
		private string computerID;
		/// <summary>
		/// Captured by the ForeColorText setter and only consumed in the Load handler for the
		/// search prompt, so it stays the default Color if the setter has not run by then.
		/// </summary>
		private Color textForeColor;
		private IContainer components;
		private QlmButton btnNo;
		private QlmButton btnYes;
		internal Label titleLabel;
		private Label CaptionLabel;
		private Panel pnlTitle;
		private Panel pnlBottom;
		private Panel pnlProdctList;
		private ListView LicenseListView;
		private ColumnHeader colProductID;
		private ColumnHeader colEdition;
		private ColumnHeader colActivationKey;
		private ColumnHeader colExpirationDate;
		private ImageList LicenseImageList;
		private TextBox txtSearch;
		/// <summary>
		/// InitializeComponent must run first, since the following lines write to labels it
		/// creates. OwnerDraw routes all row painting to the Draw handlers below, and HideSelection
		/// overrides the designer's false.
		/// </summary>
		public QlmDeactivateFrm(QlmLicenseLib.QlmLicense license, string activationKey, string computerID)
		{
			InitializeComponent();
			this.license = license;
			this.activationKey = activationKey;
			this.computerID = computerID;
			this.CaptionLabel.Text = QlmResources.DeactivateCaption;
			this.titleLabel.Text = QlmResources.DeactivateTitle;
			this.InitControls(this.pnlTitle, null, this.pnlBottom, this.pnlProdctList, this.CaptionLabel);
			this.LicenseListView.OwnerDraw = true;
			this.LicenseListView.HideSelection = true;
		}
		/// <summary>
		/// Wired to the CANCEL button, so the caller sees DialogResult.Cancel and nothing is
		/// released.
		/// </summary>
		private void btnClose_Click(Object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorControls
		{
			set
			{
				this.titleLabel.ForeColor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorText
		{
			set
			{
				this.txtSearch.ForeColor = value;
				this.textForeColor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColorButtons
		{
			set
			{
				this.btnYes.SelectedBorderColor = this.btnYes.ActiveBorderColor = value;
				this.btnNo.SelectedBorderColor = this.btnNo.ActiveBorderColor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color BackColorText
		{
			set
			{
				this.txtSearch.BackColor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color ForeColorButtons
		{
			set
			{
				this.btnYes.TextColor = value;
				this.btnNo.TextColor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverBackColorButtons
		{
			set
			{
				this.btnYes.OnHovercolor = value;
				this.btnNo.OnHovercolor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverForeColorButtons
		{
			set
			{
				this.btnYes.OnHoverTextColor = value;
				this.btnNo.OnHoverTextColor = value;
			}
		}
		/// <summary>
		/// Writes the same button property as HoverBackColorButtons, so whichever setter runs last
		/// decides the hover color.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Color HoverColor
		{
			set
			{
				this.btnYes.OnHovercolor = value;
				this.btnNo.OnHovercolor = value;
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
		public override Color BorderColorButtons
		{
			// Passes the value to the base class as well as to both buttons.
			set
			{
				base.BorderColorButtons = value;
				this.btnYes.BorderColor = value;
				this.btnNo.BorderColor = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font LabelsFont
		{
			set
			{
				this.titleLabel.Font = value;
			}
		}
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Font TextFont
		{
			set
			{
				this.txtSearch.Font = value;
			}
		}
		/// <summary>
		/// If GetActivatedSystems returns null, the list stays empty and no notice appears, but the
		/// search prompt is still initialized. Each kept row holds the computer ID, license model,
		/// activation key and formatted expiry date, in that column order.
		/// </summary>
		private void QlmPopupForm_Load(Object sender, EventArgs e)
		{
			string tmpMessage;
			QlmLicenseLib.ILicenseInfo[] tmpLicenseInfoCollection = this.license.GetActivatedSystems(String.Empty, this.activationKey, out tmpMessage);
			if (tmpLicenseInfoCollection != null)
			{
				foreach (QlmLicenseLib.ILicenseInfo tmpLicenseInfo in tmpLicenseInfoCollection)
				{
					// Example: with computerID "PC-01", a row reporting "pc-01" is kept and
					// "PC-02" is dropped.
					if (String.Compare(tmpLicenseInfo.ComputerID, this.computerID, StringComparison.OrdinalIgnoreCase) == 0)
					{
						ListViewItem tmpItem = new ListViewItem(tmpLicenseInfo.ComputerID, 0);
						tmpItem.SubItems.Add(tmpLicenseInfo.LicenseModel.ToString());
						tmpItem.SubItems.Add(tmpLicenseInfo.ActivationKey);
						DateTime tmpExpirationDate = tmpLicenseInfo.ExpiryDate;
						tmpItem.SubItems.Add(LicenseDataEncoder.GetString(ref tmpExpirationDate));
						this.LicenseListView.Items.Add(tmpItem);
					}
				}
				// The HeaderSize pass runs second and overrides the content-based widths.
				this.LicenseListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
				this.LicenseListView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
				if (this.LicenseListView.Items.Count == 0)
				{
					MessageBox.Show(this, QlmResources.NoActivatedLicenses, this.license.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			this.txtSearch.Init(QlmResources.SearchPrompt, this.textForeColor);
		}
		/// <summary>
		/// Only the first selected row is used; the designer sets MultiSelect to false. The result
		/// is OK even when no row is selected or the release fails, so OK alone does not prove a
		/// release happened.
		/// </summary>
		private void btnYes_Click(Object sender, EventArgs e)
		{
			string tmpResponse;
			QlmLicenseLib.ILicenseInfo tmpLicenseInfo = null;
			string tmpMessage = null;
			if (this.LicenseListView.SelectedItems.Count > 0)
			{
				ListViewItem item = this.LicenseListView.SelectedItems[0];
				if (item != null)
				{
					// This is the first column's text, which Load fills with the computer ID.
					string tmpProductID = item.Text;
					this.license.ReleaseLicense(string.Empty, this.activationKey, tmpProductID, String.Empty, false, false, out tmpResponse);
					tmpLicenseInfo = new QlmLicenseLib.LicenseInfo();
					tmpMessage = String.Empty;
					// ParseResults reports failure by returning false and filling tmpMessage,
					// which is shown as an error.
					if (!this.license.ParseResults(tmpResponse, ref tmpLicenseInfo, ref tmpMessage))
					{
						MessageBox.Show(this, tmpMessage, this.license.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		/// <summary>
		/// Clearing the box leaves the current selection as it is. Matching is exact and
		/// case-sensitive after trimming: typing " ABC " selects a row with a cell "ABC" but not
		/// "abc".
		/// </summary>
		private void txtSearch_TextChanged(Object sender, EventArgs e)
		{
			ListViewItem tmpSelectedItem = null;
			if (!String.IsNullOrEmpty(this.txtSearch.Text))
			{
				ItemFilter tmpFilter = new ItemFilter();
				tmpFilter.searchText = this.txtSearch.Text.Trim();
				tmpSelectedItem = this.LicenseListView.Items.Cast<ListViewItem>().Where(tmpFilter.MatchesSearchText).FirstOrDefault();
				if (tmpSelectedItem != null)
				{
					tmpSelectedItem.Selected = true;
				}
			}
		}
		/// <summary>
		/// Details view returns at once and leaves all painting to DrawSubItem. Other views draw
		/// the label, and Tile view also draws the second cell in gray text.
		/// </summary>
		private void LicenseListView_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			ListView tmpListView = sender as ListView;
			if (tmpListView.View == View.Details)
			{
				return;
			}
			TextFormatFlags tmpFlags = this.GetItemStringAlignment(tmpListView, 0);
			Color tmpForeColor = e.Item.ForeColor;
			if (e.Item.Selected)
			{
				using (SolidBrush tmpSolidBrush = new SolidBrush(this.btnYes.BackColor))
				{
					e.Graphics.FillRectangle(tmpSolidBrush, e.Bounds);
				}
				tmpForeColor = this.btnYes.ForeColor;
			}
			else
			{
				e.DrawBackground();
			}
			TextRenderer.DrawText(e.Graphics, e.Item.Text, e.Item.Font, e.Bounds, tmpForeColor, tmpFlags);
			if ((tmpListView.View == View.Tile) && (e.Item.SubItems.Count > 1))
			{
				ListViewItem.ListViewSubItem tmpSubItem = e.Item.SubItems[1];
				tmpFlags = this.GetItemStringAlignment(tmpListView, 1);
				TextRenderer.DrawText(e.Graphics, tmpSubItem.Text, tmpSubItem.Font, e.Bounds, SystemColors.GrayText, tmpFlags);
			}
		}
		/// <summary>
		/// A selected row is filled with the OK button's background color, first column always and
		/// other columns only with FullRowSelect. A selected cell that is not filled gets no
		/// background drawn.
		/// </summary>
		private void LicenseListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			TextFormatFlags tmpFlags = new TextFormatFlags();
			Color tmpForeColor = new Color();
			ListView tmpListView = sender as ListView;
			tmpFlags = this.GetItemStringAlignment(tmpListView, e.ColumnIndex);
			tmpForeColor = e.Item.ForeColor;
			if (e.Item.Selected)
			{
				if ((e.ColumnIndex == 0) || tmpListView.FullRowSelect)
				{
					using (SolidBrush tmpSolidBrush = new SolidBrush(this.btnYes.BackColor))
					{
						e.Graphics.FillRectangle(tmpSolidBrush, e.Bounds);
					}
					tmpForeColor = this.btnYes.ForeColor;
				}
			}
			else
			{
				e.DrawBackground();
			}
			TextRenderer.DrawText(e.Graphics, e.SubItem.Text, e.SubItem.Font, e.Bounds, tmpForeColor, tmpFlags);
		}
		/// <summary>
		/// Tile view puts column 0 at the top and other columns at the bottom; every other view
		/// centers text vertically, and Details view also adds side padding.
		/// </summary>
		private TextFormatFlags GetItemStringAlignment(ListView view, int column)
		{
			TextFormatFlags tmpFlags = (view.View != View.Tile) ? TextFormatFlags.VerticalCenter :
				(column == 0 ? TextFormatFlags.Top : TextFormatFlags.Bottom);
			if (view.View == View.Details)
			{
				tmpFlags |= TextFormatFlags.LeftAndRightPadding;
			}
			if (view.Columns[column].TextAlign != HorizontalAlignment.Left)
			{
				// XOR with 3 maps HorizontalAlignment to TextFormatFlags: Right (1) becomes 2,
				// which is TextFormatFlags.Right, and Center (2) becomes 1, which is
				// HorizontalCenter.
				tmpFlags |= (TextFormatFlags)((int)view.Columns[column].TextAlign ^ 3);
			}
			return tmpFlags;
		}
		/// <summary>
		/// Headers keep standard drawing even though the list is owner-drawn.
		/// </summary>
		private void LicenseListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			e.DrawDefault = true;
		}
		/// <summary>
		/// The components container owns the image list created in InitializeComponent.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
					this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Layout is suspended while all controls are built and their events wired, including the
		/// search box, the draw handlers, both buttons and Load, then resumed once at the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(QlmDeactivateFrm));
			this.pnlTitle = new Panel();
			this.CaptionLabel = new Label();
			this.titleLabel = new Label();
			this.pnlProdctList = new Panel();
			this.txtSearch = new TextBox();
			this.LicenseListView = new ListView();
			this.colProductID = new ColumnHeader();
			this.colEdition = new ColumnHeader();
			this.colActivationKey = new ColumnHeader();
			this.colExpirationDate = new ColumnHeader();
			this.LicenseImageList = new ImageList(this.components);
			this.pnlBottom = new Panel();
			this.btnYes = new QlmButton();
			this.btnNo = new QlmButton();
			this.pnlTitle.SuspendLayout();
			this.pnlProdctList.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			((ISupportInitialize)(this.btnYes)).BeginInit();
			((ISupportInitialize)(this.btnNo)).BeginInit();
			this.SuspendLayout();
			//
			// pnlTitle
			//
			this.pnlTitle.BackColor = PanelColors.GetColor();
			this.pnlTitle.Controls.Add(this.CaptionLabel);
			this.pnlTitle.Dock = DockStyle.Top;
			this.pnlTitle.Location = new Point(0, 0);
			this.pnlTitle.Name = "pnlTitle";
			this.pnlTitle.Size = new Size(640, 38);
			this.pnlTitle.TabIndex = 76;
			//
			// CaptionLabel
			//
			this.CaptionLabel.AutoSize = true;
			this.CaptionLabel.Font = new Font("Microsoft Sans Serif", 12.0f);
			this.CaptionLabel.ForeColor = ColorPalette2.GetColor();
			this.CaptionLabel.Location = new Point(6, 9);
			this.CaptionLabel.Name = "CaptionLabel";
			this.CaptionLabel.Size = new Size(129, 19);
			this.CaptionLabel.TabIndex = 58;
			this.CaptionLabel.Text = "Deactivate Product";
			//
			// titleLabel
			//
			this.titleLabel.Dock = DockStyle.Top;
			this.titleLabel.Font = new Font("Microsoft Sans Serif", 11.0f);
			this.titleLabel.ForeColor = DefaultColorProvider.GetColor();
			this.titleLabel.Location = new Point(0, 38);
			this.titleLabel.Name = "MessageLabel";
			this.titleLabel.Margin = new Padding(0, 5, 0, 0);
			this.titleLabel.Size = new Size(640, 66);
			this.titleLabel.TabIndex = 1;
			this.titleLabel.Text = resources.GetString(StringResources.GetString(69294));
			//
			// pnlProdctList
			//
			this.pnlProdctList.Controls.Add(this.txtSearch);
			this.pnlProdctList.Controls.Add(this.LicenseListView);
			this.pnlProdctList.Location = new Point(10, 121);
			this.pnlProdctList.Name = "pnlProdctList";
			this.pnlProdctList.Size = new Size(616, 185);
			this.pnlProdctList.TabIndex = 77;
			//
			// txtSearch
			//
			this.txtSearch.Dock = DockStyle.Top;
			this.txtSearch.Location = new Point(0, 0);
			this.txtSearch.Name = "txtReason";
			this.txtSearch.Size = new Size(616, 20);
			this.txtSearch.TabIndex = 1;
			this.txtSearch.TextChanged += new EventHandler(this.txtSearch_TextChanged);
			//
			// LicenseListView
			//
			this.LicenseListView.AllowColumnReorder = true;
			this.LicenseListView.BorderStyle = BorderStyle.None;
			this.LicenseListView.Columns.AddRange(new ColumnHeader[] {
			this.colProductID,
			this.colEdition,
			this.colActivationKey,
			this.colExpirationDate});
			this.LicenseListView.FullRowSelect = true;
			this.LicenseListView.GridLines = true;
			this.LicenseListView.HideSelection = false;
			this.LicenseListView.LargeImageList = this.LicenseImageList;
			this.LicenseListView.Location = new Point(0, 22);
			this.LicenseListView.MultiSelect = false;
			this.LicenseListView.Name = "LicenseListView";
			this.LicenseListView.Size = new Size(616, 160);
			this.LicenseListView.SmallImageList = this.LicenseImageList;
			this.LicenseListView.Sorting = SortOrder.Ascending;
			this.LicenseListView.TabIndex = 0;
			this.LicenseListView.UseCompatibleStateImageBehavior = false;
			this.LicenseListView.View = View.Details;
			this.LicenseListView.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(this.LicenseListView_DrawColumnHeader);
			this.LicenseListView.DrawItem += new DrawListViewItemEventHandler(this.LicenseListView_DrawItem);
			this.LicenseListView.DrawSubItem += new DrawListViewSubItemEventHandler(this.LicenseListView_DrawSubItem);
			//
			// colProductID
			//
			this.colProductID.Text = "Product ID";
			this.colProductID.Width = 100;
			//
			// colEdition
			//
			this.colEdition.Text = "Edition";
			this.colEdition.Width = 107;
			//
			// colActivationKey
			//
			this.colActivationKey.Text = "Activation Key";
			this.colActivationKey.Width = 118;
			//
			// colExpirationDate
			//
			this.colExpirationDate.Text = "Expiration Date";
			this.colExpirationDate.Width = 196;
			//
			// LicenseImageList
			//
			this.LicenseImageList.ImageStream = (ImageListStreamer)resources.GetObject("LicenseImageList.ImageStream");
			this.LicenseImageList.TransparentColor = ColorPalette.GetColor();
			this.LicenseImageList.Images.SetKeyName(0, "");
			this.LicenseImageList.Images.SetKeyName(1, "");
			this.LicenseImageList.Images.SetKeyName(2, "");
			//
			// pnlBottom
			//
			this.pnlBottom.BackColor = PanelColors.GetColor();
			this.pnlBottom.Controls.Add(this.btnYes);
			this.pnlBottom.Controls.Add(this.btnNo);
			this.pnlBottom.Dock = DockStyle.Bottom;
			this.pnlBottom.Location = new Point(0, 312);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new Size(640, 38);
			this.pnlBottom.TabIndex = 7;
			//
			// btnYes
			//
			this.btnYes.Active = false;
			this.btnYes.ActiveBorderColor = ButtonColors.GetColor();
			this.btnYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnYes.AutoValidate = AutoValidate.Disable;
			this.btnYes.BackColor = ButtonColors.GetColor();
			this.btnYes.BackgroundImageLayout = ImageLayout.Stretch;
			this.btnYes.BorderColor = ActiveColorProvider.GetColor();
			this.btnYes.BorderRadius = 20;
			this.btnYes.ButtonText = StringResources.GetString(79881);
			this.btnYes.Cursor = Cursors.Hand;
			this.btnYes.DisabledColor = ActiveColorProvider.GetColor();
			this.btnYes.FlatStyle = FlatStyle.Flat;
			this.btnYes.Font = new Font("Microsoft Sans Serif", 11.0f);
			this.btnYes.ForeColor = ColorPalette2.GetColor();
			this.btnYes.GradientColor = ColorPalette.GetColor();
			this.btnYes.HoverImage = null;
			this.btnYes.HoverBackgroundImage = null;
			this.btnYes.PressedImage = null;
			this.btnYes.PressedBackgroundImage = null;
			this.btnYes.BorderWidth = 0;
			this.btnYes.ImageOffset = 0;
			this.btnYes.ShowImage = true;
			this.btnYes.GradientAngle = 0d;
			this.btnYes.UseGradient = true;
			this.btnYes.GradientPercent = 50d;
			this.btnYes.Image = null;
			this.btnYes.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnYes.ImeMode = ImeMode.Off;
			this.btnYes.IsDefault = false;
			this.btnYes.Location = new Point(429, 5);
			this.btnYes.Margin = new Padding(4, 5, 4, 5);
			this.btnYes.Name = "btnYes";
			this.btnYes.SelectedBorderColor = ButtonColors.GetColor();
			this.btnYes.OnHovercolor = HoverColors.GetColor();
			this.btnYes.OnHoverTextColor = ColorPalette2.GetColor();
			this.btnYes.ShowFocus = false;
			this.btnYes.Size = new Size(94, 28);
			this.btnYes.SizeMode = PictureBoxSizeMode.Normal;
			this.btnYes.TabIndex = 56;
			this.btnYes.Text = "OK";
			this.btnYes.TextColor = ColorPalette2.GetColor();
			this.btnYes.TextFont = new Font("Microsoft Sans Serif", 11.0f);
			this.btnYes.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnYes.UseVisualStyleBackColor = false;
			this.btnYes.Value = 0;
			this.btnYes.Click += new EventHandler(this.btnYes_Click);
			//
			// btnNo
			//
			this.btnNo.Active = false;
			this.btnNo.ActiveBorderColor = ButtonColors.GetColor();
			this.btnNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnNo.AutoValidate = AutoValidate.Disable;
			this.btnNo.BackColor = ButtonColors.GetColor();
			this.btnNo.BackgroundImageLayout = ImageLayout.Stretch;
			this.btnNo.BorderColor = ActiveColorProvider.GetColor();
			this.btnNo.BorderRadius = 20;
			this.btnNo.ButtonText = "CANCEL";
			this.btnNo.Cursor = Cursors.Hand;
			this.btnNo.DisabledColor = ActiveColorProvider.GetColor();
			this.btnNo.FlatStyle = FlatStyle.Flat;
			this.btnNo.Font = new Font("Microsoft Sans Serif", 11.0f);
			this.btnNo.ForeColor = ColorPalette2.GetColor();
			this.btnNo.GradientColor = ColorPalette.GetColor();
			this.btnNo.HoverImage = null;
			this.btnNo.HoverBackgroundImage = null;
			this.btnNo.PressedImage = null;
			this.btnNo.PressedBackgroundImage = null;
			this.btnNo.BorderWidth = 0;
			this.btnNo.ImageOffset = 0;
			this.btnNo.ShowImage = true;
			this.btnNo.GradientAngle = 0d;
			this.btnNo.UseGradient = true;
			this.btnNo.GradientPercent = 50d;
			this.btnNo.Image = null;
			this.btnNo.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnNo.ImeMode = ImeMode.Off;
			this.btnNo.IsDefault = false;
			this.btnNo.Location = new Point(531, 5);
			this.btnNo.Margin = new Padding(4, 5, 4, 5);
			this.btnNo.Name = "btnNo";
			this.btnNo.SelectedBorderColor = ButtonColors.GetColor();
			this.btnNo.OnHovercolor = HoverColors.GetColor();
			this.btnNo.OnHoverTextColor = ColorPalette2.GetColor();
			this.btnNo.ShowFocus = false;
			this.btnNo.Size = new Size(94, 28);
			this.btnNo.SizeMode = PictureBoxSizeMode.Normal;
			this.btnNo.TabIndex = 57;
			this.btnNo.Text = "CANCEL";
			this.btnNo.TextColor = ColorPalette2.GetColor();
			this.btnNo.TextFont = new Font("Microsoft Sans Serif", 11.0f);
			this.btnNo.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnNo.UseVisualStyleBackColor = false;
			this.btnNo.Value = 0;
			this.btnNo.Click += new EventHandler(this.btnClose_Click);
			//
			// QlmDeactivateFrm
			//
			this.AutoScaleDimensions = new SizeF(96.0f, 96.0f);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.BackColor = FormColors.GetColor();
			this.ClientSize = new Size(640, 350);
			this.Controls.Add(this.titleLabel);
			this.Controls.Add(this.pnlProdctList);
			this.Controls.Add(this.pnlTitle);
			this.Controls.Add(this.pnlBottom);
			this.FormBorderStyle = FormBorderStyle.None;
			this.Name = StringResources.GetString(79884);
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Deactivate Product";
			this.Load += new EventHandler(this.QlmPopupForm_Load);
			this.pnlTitle.ResumeLayout(false);
			this.pnlTitle.PerformLayout();
			this.pnlProdctList.ResumeLayout(false);
			this.pnlProdctList.PerformLayout();
			this.pnlBottom.ResumeLayout(false);
			((ISupportInitialize)(this.btnYes)).EndInit();
			((ISupportInitialize)(this.btnNo)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Carries the search text into the LINQ Where predicate used by the search box.
		/// </summary>
		internal sealed class ItemFilter
		{
			public string searchText;
			/// <summary>
			/// Returns true at the first of four cells whose trimmed text equals searchText. It
			/// reads sub-items 1 to 3 without checking their count, which relies on Load always
			/// adding four cells per row.
			/// </summary>
			internal bool MatchesSearchText(ListViewItem item)
			{
				if (!String.Equals(item.Text.Trim(), this.searchText))
				{
					if (!String.Equals(item.SubItems[1].Text.Trim(), this.searchText))
					{
						if (!String.Equals(item.SubItems[2].Text.Trim(), this.searchText))
						{
							return String.Equals(item.SubItems[3].Text.Trim(), this.searchText);
						}
					}
				}
				return true;
			}
		}

	}
}
