/*
 * Shows a borderless modal sign-in popup that takes a user name and password and reports OK or
 * Cancel. The constructor builds the controls, puts the given name in the user field, replaces the
 * label and button texts, and hands the panels to InitControls from wizardPopupForm. The OK,
 * Cancel and close buttons each store a dialog result and then close the form, after which the
 * caller reads User and Password. The setter-only overrides push the base form's theme values onto
 * this form's labels, fields and buttons.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Security;

namespace DorleNor.v10
{
  public class QlmUserPwdFrm : wizardPopupForm
  {
    /// <summary>
    /// InitializeComponent must run first, because it creates every control that the SetText calls
    /// write to. The texts set here replace the StringTable texts that InitializeComponent loads.
    /// </summary>
    public QlmUserPwdFrm(string user)
    {
      InitializeComponent();
      LabelTextWriter.SetText(this.textBoxUser, user);
      LabelTextWriter.SetText(this.labelHeader, PopupSignInText.Get());
      LabelTextWriter.SetText(this.labelTitle, PopupSignInPromptText.Get());
      LabelTextWriter.SetText(this.labelUser, PopupUserNameLabelText.Get());
      LabelTextWriter.SetText(this.labelPassword, PopupPasswordLabelText.Get());
      LabelTextWriter.SetText(this.buttonOk, PopupOkText.Get());
      LabelTextWriter.SetText(this.buttonCancel, PopupCancelText.Get());
      InitControls(this.panelTop, null, this.panelBottom, this.panelContent, this.labelHeader);
    }
    /// <summary>
    /// The header close button gives the same Cancel result as the Cancel button.
    /// </summary>
    private void buttonClose_Click(object sender, EventArgs e)
    {
      PopupDialogResultSetter.Set(this, DialogResult.Cancel);
      FormCloser.Close(this);
    }
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      PopupDialogResultSetter.Set(this, DialogResult.Cancel);
      FormCloser.Close(this);
    }
    private void buttonOk_Click(object sender, EventArgs e)
    {
      // The result is stored before FormCloser runs, so it is already in place when the form
      // closes.
      PopupDialogResultSetter.Set(this, DialogResult.OK);
      FormCloser.Close(this);
    }
    public string User
    {
      get { return this.textBoxUser.Text; }
    }
    /// <summary>
    /// Each read passes the password field's current text through PopupPasswordProtector.Protect,
    /// so a read after the field changes reflects the new text.
    /// </summary>
    public SecureString Password
    {
      get { return PopupPasswordProtector.Protect(this.textBoxPassword.Text); }
    }
    private void QlmUserPwdFrm_Load(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// This and the overrides after it are setter-only and hidden from designer serialization. Each
    /// one forwards a single theme value to the matching controls.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color ForeColorControls
    {
      set
      {
        LabelForeColorWriter.SetColor(this.labelTitle, value);
        LabelForeColorWriter.SetColor(this.labelUser, value);
        LabelForeColorWriter.SetColor(this.labelPassword, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color ForeColorText
    {
      set
      {
        LabelForeColorWriter.SetColor(this.textBoxUser, value);
        LabelForeColorWriter.SetColor(this.textBoxPassword, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColorButtons
    {
      set
      {
        PopupButtonActiveColorSetter.Set(this.buttonOk, value);
        PopupButtonNormalColorSetter.Set(this.buttonOk, value);
        PopupButtonActiveColorSetter.Set(this.buttonCancel, value);
        PopupButtonNormalColorSetter.Set(this.buttonCancel, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color FormBackColor
    {
      set
      {
        PopupControlBackColorSetter.Set(this, value);
        ButtonBorderSetter.Set(this.buttonClose, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BackColorText
    {
      set
      {
        PopupTextFieldTextBoxBackColorSetter.Set(this.textBoxPassword, value);
        PopupTextFieldTextBoxBackColorSetter.Set(this.textBoxUser, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BorderColorText
    {
      set
      {
        PopupTextFieldBorderFocusColorSetter.Set(this.textBoxPassword, value);
        PopupTextFieldBorderFocusColorSetter.Set(this.textBoxUser, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color BorderColorButtons
    {
      set
      {
        // Runs the base setter first, then applies the color to this form's OK and Cancel borders.
        base.BorderColorButtons = value;
        ButtonBorderSetter.Set(this.buttonOk, value);
        ButtonBorderSetter.Set(this.buttonCancel, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int ButtonBorderRadius
    {
      set
      {
        PopupScaledBorderRadiusSetter.Set(this.buttonOk, value, 20);
        PopupScaledBorderRadiusSetter.Set(this.buttonCancel, value, 20);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override int TextFieldBorderRadius
    {
      set
      {
        PopupTextFieldBorderRadiusSetter.Set(this.textBoxUser, value);
        PopupTextFieldBorderRadiusSetter.Set(this.textBoxPassword, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color ForeColorButtons
    {
      set { ButtonForeColorSetter.Set(this.buttonOk, value);
        ButtonForeColorSetter.Set(this.buttonCancel, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color HoverBackColorButtons
    {
      set
      {
        ButtonHoverBackColorSetter.Set(this.buttonOk, value);
        ButtonHoverBackColorSetter.Set(this.buttonCancel, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color HoverForeColorButtons
    {
      set
      {
        ButtonHoverForeColorSetter.Set(this.buttonOk, value);
        ButtonHoverForeColorSetter.Set(this.buttonCancel, value);
      }
    }
    /// <summary>
    /// Writes the buttons' hover back color, as HoverBackColorButtons does, so whichever of the two
    /// is set last decides that color.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Color HoverColor
    {
      set
      {
        PopupTextFieldBorderColorSetter.Set(this.textBoxPassword, value);
        PopupTextFieldBorderColorSetter.Set(this.textBoxUser, value);
        ButtonHoverBackColorSetter.Set(this.buttonOk, value);
        ButtonHoverBackColorSetter.Set(this.buttonCancel, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Font ButtonsFont
    {
      set { this.buttonOk.Font = value;
        this.buttonCancel.Font = value;
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Font LabelsFont
    {
      set
      {
        FontSetter.Set(this.labelTitle, value);
        FontSetter.Set(this.labelUser, value);
        FontSetter.Set(this.labelPassword, value);
      }
    }
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override Font TextFont
    {
      set
      {
        FontSetter.Set(this.textBoxPassword, value);
        FontSetter.Set(this.textBoxUser, value);
      }
    }
    /// <summary>
    /// Disposes the designer container only on an explicit dispose. The base form is disposed in
    /// both cases.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        StreamDisposer.Dispose(components);
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Init and layout are suspended before any property is set and resumed at the end, so the
    /// controls lay out once. The table splits its 436 pixels into 10, 26, 54 and 10 percent
    /// columns, about 44, 113, 235 and 44 pixels, which is why the labels sit near x 43. The title
    /// spans all four columns in row 0. The client height of 224 is 33 for the top panel, 158 for
    /// the content and 33 for the bottom panel. panelContent is added before the top and bottom
    /// panels, so its Fill dock is laid out last and takes the remaining space.
    /// </summary>
    void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      buttonOk = new QlmButton();
      buttonCancel = new QlmButton();
      labelTitle = new Label();
      labelHeader = new Label();
      buttonClose = new QlmButton();
      panelTop = new Panel();
      panelBottom = new Panel();
      tableLayoutPanel = new TableLayoutPanel();
      labelUser = new Label();
      textBoxUser = new TextField();
      textBoxPassword = new TextField();
      labelPassword = new Label();
      panelContent = new Panel();
      PopupInitializationStarter.BeginInit(buttonOk);
      PopupInitializationStarter.BeginInit(buttonCancel);
      PopupInitializationStarter.BeginInit(buttonClose);
      panelTop.SuspendLayout();
      panelBottom.SuspendLayout();
      tableLayoutPanel.SuspendLayout();
      panelContent.SuspendLayout();
      SuspendLayout();

      PopupButtonToggleSetter.Set(buttonOk, false);
      PopupButtonActiveColorSetter.Set(buttonOk, SystemColorProvider.GetAccentColor());
      buttonOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      buttonOk.AutoValidate = AutoValidate.Disable;
      buttonOk.BackColor = SystemColorProvider.GetAccentColor();
      ImageLayoutSetter.Set(buttonOk, ImageLayout.Stretch);
      ButtonBorderSetter.Set(buttonOk, BackColorProvider.tdo());
      PopupButtonBorderRadiusSetter.Set(buttonOk, 20);
      PopupButtonCaptionSetter.Set(buttonOk, StringTable.Resolve(52708));
      PopupDisabledColorOrCursorSetter.Set(buttonOk, PopupDisabledColorProvider.Get());
      PopupButtonFocusColorSetter.Set(buttonOk, BackColorProvider.tdo());
      FlatStyleSetter.Set(buttonOk, FlatStyle.Flat);
      buttonOk.Font = new Font(StringTable.Resolve(37542), 11F);
      buttonOk.ForeColor = ColorFactory.tew();
      PopupButtonGradientColorSetter.Set(buttonOk, PopupTransparentColorProvider.Get());
      PopupButtonImageSetter.Set(buttonOk, null);
      PopupButtonHoverImageSetter.Set(buttonOk, null);
      PopupButtonPressedImageSetter.Set(buttonOk, null);
      PopupButtonImageListSetter.Set(buttonOk, null);
      PopupButtonImageIndexSetter.Set(buttonOk, 0);
      PopupButtonImagePaddingSetter.Set(buttonOk, 0);
      PopupButtonRoundedCornersSetter.Set(buttonOk, true);
      PopupButtonGradientAngleSetter.Set(buttonOk, 0d);
      PopupButtonDrawBorderSetter.Set(buttonOk, true);
      PopupButtonHoverTransparencySetter.Set(buttonOk, 50d);
      PopupButtonIconImageSetter.Set(buttonOk, null);
      PopupButtonImageAlignSetter.Set(buttonOk, ContentAlignment.MiddleLeft);
      buttonOk.ImeMode = ImeMode.Off;
      PopupControlCausesValidationSetter.Set(buttonOk, false);
      buttonOk.Location = new System.Drawing.Point(227, 2);
      buttonOk.Margin = new Padding(4, 5, 4, 5);
      buttonOk.Name = StringTable.Resolve(45739);
      PopupButtonNormalColorSetter.Set(buttonOk, SystemColorProvider.GetAccentColor());
      ButtonHoverBackColorSetter.Set(buttonOk, ButtonColorProvider.GetControlColor());
      ButtonHoverForeColorSetter.Set(buttonOk, ColorFactory.tew());
      PopupButtonShowFocusSetter.Set(buttonOk, false);
      buttonOk.Size = new System.Drawing.Size(94, 28);
      PopupButtonSizeModeSetter.Set(buttonOk, PictureBoxSizeMode.Normal);
      buttonOk.TabIndex = 0;
      buttonOk.Text = StringTable.Resolve(52708);
      ButtonForeColorSetter.Set(buttonOk, ColorFactory.tew());
      PopupButtonTextFontSetter.Set(buttonOk, new Font(StringTable.Resolve(37542), 11F));
      PopupTextImageRelationSetter.Set(buttonOk, TextImageRelation.ImageBeforeText);
      EnabledSetter.tfc(buttonOk, false);
      PopupButtonTextOffsetSetter.Set(buttonOk, 0);
      buttonOk.Click += new System.EventHandler(buttonOk_Click);
      PopupButtonToggleSetter.Set(buttonCancel, false);
      PopupButtonActiveColorSetter.Set(buttonCancel, SystemColorProvider.GetAccentColor());
      buttonCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      buttonCancel.AutoValidate = AutoValidate.Disable;
      buttonCancel.BackColor = SystemColorProvider.GetAccentColor();
      ImageLayoutSetter.Set(buttonCancel, ImageLayout.Stretch);
      ButtonBorderSetter.Set(buttonCancel, BackColorProvider.tdo());
      PopupButtonBorderRadiusSetter.Set(buttonCancel, 20);
      PopupButtonCaptionSetter.Set(buttonCancel, StringTable.Resolve(43220));
      PopupDisabledColorOrCursorSetter.Set(buttonCancel, PopupDisabledColorProvider.Get());
      buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      PopupButtonFocusColorSetter.Set(buttonCancel, BackColorProvider.tdo());
      FlatStyleSetter.Set(buttonCancel, FlatStyle.Flat);
      buttonCancel.Font = new Font(StringTable.Resolve(37542), 11F);
      buttonCancel.ForeColor = ColorFactory.tew();
      PopupButtonGradientColorSetter.Set(buttonCancel, PopupTransparentColorProvider.Get());
      PopupButtonImageSetter.Set(buttonCancel, null);
      PopupButtonHoverImageSetter.Set(buttonCancel, null);
      PopupButtonPressedImageSetter.Set(buttonCancel, null);
      PopupButtonImageListSetter.Set(buttonCancel, null);
      PopupButtonImageIndexSetter.Set(buttonCancel, 0);
      PopupButtonImagePaddingSetter.Set(buttonCancel, 0);
      PopupButtonRoundedCornersSetter.Set(buttonCancel, true);
      PopupButtonGradientAngleSetter.Set(buttonCancel, 0d);
      PopupButtonDrawBorderSetter.Set(buttonCancel, true);
      PopupButtonHoverTransparencySetter.Set(buttonCancel, 50d);
      PopupButtonIconImageSetter.Set(buttonCancel, null);
      PopupButtonImageAlignSetter.Set(buttonCancel, ContentAlignment.MiddleLeft);
      buttonCancel.ImeMode = ImeMode.Off;
      PopupControlCausesValidationSetter.Set(buttonCancel, false);
      buttonCancel.Location = new System.Drawing.Point(329, 2);
      buttonCancel.Margin = new Padding(4, 5, 4, 5);
      buttonCancel.Name = StringTable.Resolve(43247);
      PopupButtonNormalColorSetter.Set(buttonCancel, SystemColorProvider.GetAccentColor());
      ButtonHoverBackColorSetter.Set(buttonCancel, ButtonColorProvider.GetControlColor());
      ButtonHoverForeColorSetter.Set(buttonCancel, ColorFactory.tew());
      PopupButtonShowFocusSetter.Set(buttonCancel, false);
      buttonCancel.Size = new System.Drawing.Size(94, 28);
      PopupButtonSizeModeSetter.Set(buttonCancel, PictureBoxSizeMode.Normal);
      buttonCancel.TabIndex = 1;
      buttonCancel.Text = StringTable.Resolve(43220);
      ButtonForeColorSetter.Set(buttonCancel, ColorFactory.tew());
      PopupButtonTextFontSetter.Set(buttonCancel, new Font(StringTable.Resolve(37542), 11F));
      PopupTextImageRelationSetter.Set(buttonCancel, TextImageRelation.ImageBeforeText);
      EnabledSetter.tfc(buttonCancel, false);
      PopupButtonTextOffsetSetter.Set(buttonCancel, 0);
      buttonCancel.Click += new System.EventHandler(buttonCancel_Click);
      labelTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      labelTitle.AutoSize = true;
      labelTitle.BackColor = PopupTransparentColorProvider.Get();
      PopupTableColumnSpanSetter.Set(tableLayoutPanel, labelTitle, 4);
      labelTitle.Font = new Font(StringTable.Resolve(37542), 11F);
      labelTitle.ForeColor = ColorProvider2.tfw();
      labelTitle.Location = new System.Drawing.Point(3, 10);
      labelTitle.Margin = new Padding(3, 10, 3, 20);
      labelTitle.Name = StringTable.Resolve(45842);
      labelTitle.Size = new System.Drawing.Size(430, 36);
      labelTitle.TabIndex = 1;
      labelTitle.Text = StringTable.Resolve(45944);
      labelHeader.AutoSize = true;
      labelHeader.BackColor = PopupTransparentColorProvider.Get();
      labelHeader.Font = new Font(StringTable.Resolve(37542), 12F);
      labelHeader.ForeColor = ColorFactory.tew();
      labelHeader.Location = new System.Drawing.Point(6, 9);
      labelHeader.Name = StringTable.Resolve(45645);
      labelHeader.Size = new System.Drawing.Size(176, 19);
      labelHeader.TabIndex = 58;
      labelHeader.Text = StringTable.Resolve(45804);
      buttonClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      buttonClose.BackColor = PopupTransparentColorProvider.Get();
      PopupControlBackgroundImageSetter.Set(buttonClose, PopupCloseImageProvider.Get());
      PopupButtonIconImageSetter.Set(buttonClose, null);
      buttonClose.Location = new System.Drawing.Point(400, 4);
      buttonClose.Name = StringTable.Resolve(52620);
      buttonClose.Size = new System.Drawing.Size(32, 32);
      PopupButtonSizeModeSetter.Set(buttonClose, PictureBoxSizeMode.Zoom);
      buttonClose.TabIndex = 75;
      PopupButtonTabStopSetter.Set(buttonClose, false);
      PopupButtonTextOffsetSetter.Set(buttonClose, 10);
      buttonClose.Click += new System.EventHandler(buttonClose_Click);
      panelTop.BackColor = ColorProvider3.tgk();
      panelTop.Controls.Add(buttonClose);
      panelTop.Controls.Add(labelHeader);
      panelTop.Dock = DockStyle.Top;
      panelTop.Location = new System.Drawing.Point(0, 0);
      panelTop.Name = StringTable.Resolve(52242);
      panelTop.Size = new System.Drawing.Size(436, 33);
      panelTop.TabIndex = 76;
      panelBottom.BackColor = ColorProvider3.tgk();
      panelBottom.Controls.Add(buttonOk);
      panelBottom.Controls.Add(buttonCancel);
      panelBottom.Dock = DockStyle.Bottom;
      panelBottom.Location = new System.Drawing.Point(0, 191);
      panelBottom.Name = StringTable.Resolve(52268);
      panelBottom.Size = new System.Drawing.Size(436, 33);
      panelBottom.TabIndex = 78;
      tableLayoutPanel.AutoSize = true;
      PopupTableColumnCountSetter.Set(tableLayoutPanel, 4);
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 26F));
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 54F));
      tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10F));
      tableLayoutPanel.Controls.Add(labelTitle, 0, 0);
      tableLayoutPanel.Controls.Add(labelUser, 1, 1);
      tableLayoutPanel.Controls.Add(textBoxUser, 2, 1);
      tableLayoutPanel.Controls.Add(textBoxPassword, 2, 2);
      tableLayoutPanel.Controls.Add(labelPassword, 1, 2);
      tableLayoutPanel.Dock = DockStyle.Fill;
      tableLayoutPanel.Font = new Font(StringTable.Resolve(37542), 12F);
      tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      tableLayoutPanel.Name = StringTable.Resolve(37522);
      PopupTableRowCountSetter.Set(tableLayoutPanel, 3);
      tableLayoutPanel.RowStyles.Add(new RowStyle());
      tableLayoutPanel.RowStyles.Add(new RowStyle());
      tableLayoutPanel.RowStyles.Add(new RowStyle());
      tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      tableLayoutPanel.Size = new System.Drawing.Size(436, 158);
      tableLayoutPanel.TabIndex = 80;
      labelUser.BackColor = PopupTransparentColorProvider.Get();
      labelUser.Font = new Font(StringTable.Resolve(37542), 11F);
      labelUser.ForeColor = ColorProvider2.tfw();
      labelUser.Location = new System.Drawing.Point(43, 72);
      labelUser.Margin = new Padding(3, 6, 3, 3);
      labelUser.Name = StringTable.Resolve(52681);
      labelUser.Size = new System.Drawing.Size(86, 20);
      labelUser.TabIndex = 4;
      labelUser.Text = StringTable.Resolve(52733);
      textBoxUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      textBoxUser.BackColor = SystemColorProvider.GetAccentColor();
      PopupTextFieldBorderColorSetter.Set(textBoxUser, ButtonColorProvider.GetControlColor());
      PopupTextFieldBorderFocusColorSetter.Set(textBoxUser, SystemColorProvider.GetAccentColor());
      PopupTextFieldBorderHoverColorSetter.Set(textBoxUser, ButtonColorProvider.GetControlColor());
      PopupTextFieldBorderSizeSetter.Set(textBoxUser, 1);
      PopupDisabledColorOrCursorSetter.Set(textBoxUser, TextBoxCursorProvider.Get());
      PopupTextFieldMultilineSetter.Set(textBoxUser, false);
      PopupTextFieldUnderlineSetter.Set(textBoxUser, false);
      PopupTextFieldPasswordSetter.Set(textBoxUser, false);
      textBoxUser.Location = new System.Drawing.Point(147, 68);
      textBoxUser.Margin = new Padding(2);
      PopupTextFieldMaskSetter.Set(textBoxUser, "");
      textBoxUser.Name = StringTable.Resolve(52250);
      textBoxUser.Padding = new Padding(2);
      PopupTextFieldReadOnlySetter.Set(textBoxUser, false);
      textBoxUser.Size = new System.Drawing.Size(245, 32);
      textBoxUser.TabIndex = 5;
      PopupTextFieldTextAlignSetter.Set(textBoxUser, HorizontalAlignment.Left);
      PopupTextFieldTextBoxBackColorSetter.Set(textBoxUser, PopupWindowColorProvider.Get());
      PopupTextFieldTextBoxBorderStyleSetter.Set(textBoxUser, System.Windows.Forms.BorderStyle.None);
      PopupTextFieldTextBoxHeightSetter.Set(textBoxUser, 32);
      PopupTextFieldTextBoxSizeSetter.Set(textBoxUser, new System.Drawing.Size(245, 32));
      textBoxPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      textBoxPassword.BackColor = SystemColorProvider.GetAccentColor();
      PopupTextFieldBorderColorSetter.Set(textBoxPassword, ButtonColorProvider.GetControlColor());
      PopupTextFieldBorderFocusColorSetter.Set(textBoxPassword, SystemColorProvider.GetAccentColor());
      PopupTextFieldBorderHoverColorSetter.Set(textBoxPassword, ButtonColorProvider.GetControlColor());
      PopupTextFieldBorderSizeSetter.Set(textBoxPassword, 1);
      PopupDisabledColorOrCursorSetter.Set(textBoxPassword, TextBoxCursorProvider.Get());
      PopupTextFieldMultilineSetter.Set(textBoxPassword, false);
      PopupTextFieldUnderlineSetter.Set(textBoxPassword, false);
      PopupTextFieldPasswordSetter.Set(textBoxPassword, true);
      textBoxPassword.Location = new System.Drawing.Point(147, 104);
      textBoxPassword.Margin = new Padding(2);
      PopupTextFieldMaskSetter.Set(textBoxPassword, "");
      textBoxPassword.Name = StringTable.Resolve(43205);
      textBoxPassword.Padding = new Padding(2);
      PopupTextFieldReadOnlySetter.Set(textBoxPassword, false);
      textBoxPassword.Size = new System.Drawing.Size(245, 32);
      textBoxPassword.TabIndex = 9;
      PopupTextFieldTextAlignSetter.Set(textBoxPassword, HorizontalAlignment.Left);
      PopupTextFieldTextBoxBackColorSetter.Set(textBoxPassword, PopupWindowColorProvider.Get());
      PopupTextFieldTextBoxBorderStyleSetter.Set(textBoxPassword, System.Windows.Forms.BorderStyle.None);
      PopupTextFieldTextBoxHeightSetter.Set(textBoxPassword, 32);
      PopupTextFieldTextBoxSizeSetter.Set(textBoxPassword, new System.Drawing.Size(245, 32));
      labelPassword.BackColor = PopupTransparentColorProvider.Get();
      labelPassword.Font = new Font(StringTable.Resolve(37542), 11F);
      labelPassword.ForeColor = ColorProvider2.tfw();
      labelPassword.Location = new System.Drawing.Point(43, 108);
      labelPassword.Margin = new Padding(3, 6, 3, 3);
      labelPassword.Name = StringTable.Resolve(41378);
      labelPassword.Size = new System.Drawing.Size(86, 20);
      labelPassword.TabIndex = 8;
      labelPassword.Text = StringTable.Resolve(41371);
      panelContent.Controls.Add(tableLayoutPanel);
      panelContent.Dock = DockStyle.Fill;
      panelContent.Location = new System.Drawing.Point(0, 33);
      panelContent.Name = StringTable.Resolve(52276);
      panelContent.Size = new System.Drawing.Size(436, 158);
      panelContent.TabIndex = 81;
      PopupAcceptButtonSetter.Set(this, buttonOk);
      AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      PopupCancelButtonSetter.Set(this, buttonCancel);
      ClientSize = new System.Drawing.Size(436, 224);
      Controls.Add(panelContent);
      Controls.Add(panelTop);
      Controls.Add(panelBottom);
      FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      PopupControlNameWriter.Set(this, StringTable.Resolve(41361));
      PopupShowInTaskbarSetter.Set(this, false);
      StartPosition = FormStartPosition.CenterParent;
      Text = StringTable.Resolve(41361);
      Load += new System.EventHandler(QlmUserPwdFrm_Load);
      PopupInitializationFinisher.EndInit(buttonOk);
      PopupInitializationFinisher.EndInit(buttonCancel);
      PopupInitializationFinisher.EndInit(buttonClose);
      panelTop.ResumeLayout(false);
      panelTop.PerformLayout();
      panelBottom.ResumeLayout(false);
      tableLayoutPanel.ResumeLayout(false);
      tableLayoutPanel.PerformLayout();
      panelContent.ResumeLayout(false);
      panelContent.PerformLayout();
      ResumeLayout(false);
    }
    /// <summary>
    /// Created in InitializeComponent and disposed in Dispose.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private QlmButton buttonCancel;
    private QlmButton buttonOk;
    internal Label labelTitle;
    private Label labelHeader;
    private QlmButton buttonClose;
    private Panel panelTop;
    private Panel panelBottom;
    private TableLayoutPanel tableLayoutPanel;
    internal Panel panelContent;
    private Label labelUser;
    /// <summary>
    /// Both fields are internal, so code in the same assembly can reach them directly, not only
    /// through User and Password.
    /// </summary>
    internal TextField textBoxUser;
    internal TextField textBoxPassword;
    private Label labelPassword;
  }
}
