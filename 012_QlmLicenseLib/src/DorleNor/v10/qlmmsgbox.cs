/*
 * A borderless popup dialog, built on wizardPopupForm, that shows a title and a message above OK
 * and Cancel buttons. The constructor builds the controls, replaces their placeholder texts with
 * the given title and caption and the shared OK/Cancel labels, and then hands the panels to the
 * base form through InitControls. Either button records a DialogResult and hides the form. The
 * theme property overrides send colours and fonts to the caption label and both buttons, and the
 * text-related ones discard the assigned value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    public class QlmMsgBox : wizardPopupForm
    {
        private System.ComponentModel.IContainer components;
        private QlmButton btnCancel;
        private QlmButton btnOK;
        internal System.Windows.Forms.Label captionLabel;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlTitle;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlMessage;

        /// <summary>
        /// InitializeComponent has to run first, because every control field is null until it
        /// creates them; the texts set next overwrite the placeholder strings it assigns.
        /// </summary>
        public QlmMsgBox(string title, string caption)
        {
            InitializeComponent();
            lblTitle.Text = title;
            captionLabel.Text = caption;
            btnOK.Text = PopupMessageBoxOkText.Get();
            btnCancel.Text = PopupMessageBoxCancelText.Get();
            // Passes the title panel, bottom panel, message panel and title label to the base
            // form, with null in the second slot.
            InitControls(pnlTitle, null, pnlBottom, pnlMessage, lblTitle);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting DialogResult ends a ShowDialog call with Cancel; Hide leaves the instance
        /// undisposed, so the caller can still read the result.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Hide();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Hide();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
            // Only the caption label takes this colour; the title label keeps the one set in
            // InitializeComponent.
            set
            {
                captionLabel.ForeColor = value;
            }
        }

        /// <summary>
        /// Completely overriden so that it has no effect for this class
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorText
        {
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                // Both the active and normal colours receive the value, so each button shows the
                // same background in both states.
                PopupButtonActiveColorSetter.Set(btnOK, value);
                PopupButtonNormalColorSetter.Set(btnOK, value);
                PopupButtonActiveColorSetter.Set(btnCancel, value);
                PopupButtonNormalColorSetter.Set(btnCancel, value);
            }
        }

        /// <summary>
        /// Completely overriden so that it has no effect for this class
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
                ButtonForeColorSetter.Set(btnOK, value);
                ButtonForeColorSetter.Set(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                ButtonHoverBackColorSetter.Set(btnOK, value);
                ButtonHoverBackColorSetter.Set(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                ButtonHoverForeColorSetter.Set(btnOK, value);
                ButtonHoverForeColorSetter.Set(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            // Writes the same hover background as HoverBackColorButtons, so whichever of the two
            // is assigned last wins.
            set
            {
                ButtonHoverBackColorSetter.Set(btnOK, value);
                ButtonHoverBackColorSetter.Set(btnCancel, value);
            }
        }

        /// <summary>
        /// Completely overriden so that it has no effect for this class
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
                // Unlike the other button overrides, this one also forwards the value to the base
                // form.
                base.BorderColorButtons = value;
                ButtonBorderSetter.Set(btnOK, value);
                ButtonBorderSetter.Set(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont
        {
            set
            {
                // Only the message text changes font; the title label is left as it is.
                captionLabel.Font = value;
            }
        }

        /// <summary>
        /// Completely overriden so that it has no effect for this class
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font TextFont
        {
            set
            {
            }
        }

        /// <summary>
        /// Docking is laid out from the last-added control back to the first, so pnlBottom and
        /// pnlTitle each take 38 pixels and pnlMessage, added first, fills what remains: 190 − 38 −
        /// 38 = 114 pixels of the 358 × 190 client area.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnOK = new QlmButton();
            btnCancel = new QlmButton();
            captionLabel = new System.Windows.Forms.Label();
            lblTitle = new System.Windows.Forms.Label();
            pnlTitle = new System.Windows.Forms.Panel();
            pnlBottom = new System.Windows.Forms.Panel();
            pnlMessage = new System.Windows.Forms.Panel();
            pnlTitle.SuspendLayout();
            pnlBottom.SuspendLayout();
            pnlMessage.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            PopupButtonToggleSetter.Set(btnOK, false);
            PopupButtonActiveColorSetter.Set(btnOK, ButtonColorProvider.GetControlColor());
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.BackColor = SystemColorProvider.GetAccentColor();
            ImageLayoutSetter.Set(btnOK, System.Windows.Forms.ImageLayout.Stretch);
            PopupButtonBorderRadiusSetter.Set(btnOK, 20);
            PopupButtonCaptionSetter.Set(btnOK, StringTable.Resolve(55431));
            PopupDisabledColorOrCursorSetter.Set(btnOK, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(btnOK, BackColorProvider.tdo());
            btnOK.Font = new System.Drawing.Font(StringTable.Resolve(57306), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            PopupButtonGradientColorSetter.Set(btnOK, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(btnOK, null);
            PopupButtonHoverImageSetter.Set(btnOK, null);
            PopupButtonPressedImageSetter.Set(btnOK, null);
            PopupButtonImageListSetter.Set(btnOK, null);
            PopupButtonImageIndexSetter.Set(btnOK, 0);
            PopupButtonImagePaddingSetter.Set(btnOK, 0);
            PopupButtonRoundedCornersSetter.Set(btnOK, true);
            PopupButtonGradientAngleSetter.Set(btnOK, 0D);
            PopupButtonDrawBorderSetter.Set(btnOK, true);
            PopupButtonHoverTransparencySetter.Set(btnOK, 50D);
            btnOK.ImeMode = System.Windows.Forms.ImeMode.Off;
            PopupControlCausesValidationSetter.Set(btnOK, false);
            btnOK.Location = new System.Drawing.Point(147, 5);
            btnOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            btnOK.Name = StringTable.Resolve(56163);
            PopupButtonNormalColorSetter.Set(btnOK, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(btnOK, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(btnOK, ColorFactory.tew());
            PopupButtonShowFocusSetter.Set(btnOK, false);
            btnOK.Size = new System.Drawing.Size(94, 28);
            btnOK.TabIndex = 56;
            btnOK.Text = StringTable.Resolve(55431);
            PopupButtonTextAlignSetter.Set(btnOK, System.Drawing.ContentAlignment.MiddleCenter);
            ButtonForeColorSetter.Set(btnOK, ColorFactory.tew());
            PopupButtonTextFontSetter.Set(btnOK, new System.Drawing.Font(StringTable.Resolve(57306), 11F));
            btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            PopupButtonToggleSetter.Set(btnCancel, false);
            PopupButtonActiveColorSetter.Set(btnCancel, ButtonColorProvider.GetControlColor());
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.BackColor = SystemColorProvider.GetAccentColor();
            ImageLayoutSetter.Set(btnCancel, System.Windows.Forms.ImageLayout.Stretch);
            PopupButtonBorderRadiusSetter.Set(btnCancel, 20);
            PopupButtonCaptionSetter.Set(btnCancel, StringTable.Resolve(55428));
            PopupDisabledColorOrCursorSetter.Set(btnCancel, PopupDisabledColorProvider.Get());
            PopupButtonFocusColorSetter.Set(btnCancel, BackColorProvider.tdo());
            btnCancel.Font = new System.Drawing.Font(StringTable.Resolve(57306), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            PopupButtonGradientColorSetter.Set(btnCancel, PopupTransparentColorProvider.Get());
            PopupButtonImageSetter.Set(btnCancel, null);
            PopupButtonHoverImageSetter.Set(btnCancel, null);
            PopupButtonPressedImageSetter.Set(btnCancel, null);
            PopupButtonImageListSetter.Set(btnCancel, null);
            PopupButtonImageIndexSetter.Set(btnCancel, 0);
            PopupButtonImagePaddingSetter.Set(btnCancel, 0);
            PopupButtonRoundedCornersSetter.Set(btnCancel, true);
            PopupButtonGradientAngleSetter.Set(btnCancel, 0D);
            PopupButtonDrawBorderSetter.Set(btnCancel, true);
            PopupButtonHoverTransparencySetter.Set(btnCancel, 50D);
            btnCancel.ImeMode = System.Windows.Forms.ImeMode.Off;
            PopupControlCausesValidationSetter.Set(btnCancel, false);
            btnCancel.Location = new System.Drawing.Point(249, 5);
            btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            btnCancel.Name = StringTable.Resolve(55549);
            PopupButtonNormalColorSetter.Set(btnCancel, SystemColorProvider.GetAccentColor());
            ButtonHoverBackColorSetter.Set(btnCancel, ButtonColorProvider.GetControlColor());
            ButtonHoverForeColorSetter.Set(btnCancel, ColorFactory.tew());
            PopupButtonShowFocusSetter.Set(btnCancel, false);
            btnCancel.Size = new System.Drawing.Size(94, 28);
            btnCancel.TabIndex = 57;
            btnCancel.Text = StringTable.Resolve(55428);
            PopupButtonTextAlignSetter.Set(btnCancel, System.Drawing.ContentAlignment.MiddleCenter);
            ButtonForeColorSetter.Set(btnCancel, ColorFactory.tew());
            PopupButtonTextFontSetter.Set(btnCancel, new System.Drawing.Font(StringTable.Resolve(57306), 11F));
            btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // captionLabel
            // 
            captionLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            captionLabel.Font = new System.Drawing.Font(StringTable.Resolve(57306), 12F);
            captionLabel.ForeColor = ColorProvider2.tfw();
            captionLabel.Location = new System.Drawing.Point(10, 5);
            captionLabel.Name = StringTable.Resolve(55512);
            captionLabel.Size = new System.Drawing.Size(337, 106);
            captionLabel.TabIndex = 1;
            captionLabel.Text = StringTable.Resolve(57322);
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new System.Drawing.Font(StringTable.Resolve(57306), 12F);
            lblTitle.ForeColor = ColorFactory.tew();
            lblTitle.Location = new System.Drawing.Point(6, 9);
            lblTitle.Name = StringTable.Resolve(55464);
            lblTitle.Size = new System.Drawing.Size(101, 19);
            lblTitle.TabIndex = 58;
            lblTitle.Text = StringTable.Resolve(55445);
            // 
            // pnlTitle
            // 
            pnlTitle.BackColor = ColorProvider3.tgk();
            pnlTitle.Controls.Add(this.lblTitle);
            pnlTitle.Dock = System.Windows.Forms.DockStyle.Top;
            pnlTitle.Font = new System.Drawing.Font(StringTable.Resolve(57306), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            pnlTitle.Location = new System.Drawing.Point(0, 0);
            pnlTitle.Name = StringTable.Resolve(56888);
            pnlTitle.Size = new System.Drawing.Size(358, 38);
            pnlTitle.TabIndex = 76;
            // 
            // pnlBottom
            // 
            pnlBottom.BackColor = ColorProvider3.tgk();
            pnlBottom.Controls.Add(this.btnOK);
            pnlBottom.Controls.Add(this.btnCancel);
            pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlBottom.Location = new System.Drawing.Point(0, 152);
            pnlBottom.Name = StringTable.Resolve(55492);
            pnlBottom.Size = new System.Drawing.Size(358, 38);
            pnlBottom.TabIndex = 7;
            // 
            // pnlMessage
            // 
            pnlMessage.Controls.Add(this.captionLabel);
            pnlMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMessage.Location = new System.Drawing.Point(0, 38);
            pnlMessage.Name = StringTable.Resolve(56165);
            pnlMessage.Size = new System.Drawing.Size(358, 114);
            pnlMessage.TabIndex = 77;
            // 
            // QlmMsgBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = FormColorProvider.tgg();
            ClientSize = new System.Drawing.Size(358, 190);
            Controls.Add(this.pnlMessage);
            Controls.Add(this.pnlTitle);
            Controls.Add(this.pnlBottom);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = StringTable.Resolve(56863);
            PopupShowInTaskbarSetter.Set(this, false);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = StringTable.Resolve(55365);
            pnlTitle.ResumeLayout(false);
            pnlTitle.PerformLayout();
            pnlBottom.ResumeLayout(false);
            pnlMessage.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
