using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DorleNor.v10
{
    /// <summary>
    /// Confirmation dialog with a title bar, a message area and OK/Cancel buttons; its theming
    /// overrides apply only to the caption label and the two buttons.
    /// </summary>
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

        public QlmMsgBox(string title, string caption)
        {
            InitializeComponent();
            lblTitle.Text = title;
            captionLabel.Text = caption;
            // Replaces the button text set in InitializeComponent, so the constructor's value is
            // the one shown.
            btnOK.Text = SelfHolder059.xat();
            btnCancel.Text = SelfHolder060.xav();
            // Runs after the texts are assigned, so the layout pass sees the final title and
            // caption rather than the designer defaults.
            InitControls(pnlTitle, null, pnlBottom, pnlMessage, lblTitle);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Setting DialogResult before hiding is what lets a ShowDialog caller tell Cancel apart
        /// from OK.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Hide rather than Close keeps the form and its controls alive, so the caller can
            // still read DialogResult and must dispose the dialog itself.
            this.Hide();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Hide();
        }

        /// <summary>
        /// Hidden from designer serialization, so a theme value is never written into a hosting
        /// form's designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColorControls
        {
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
            // The setter is empty, so assigning ForeColorText leaves the dialog unchanged.
            set
            {
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColorButtons
        {
            set
            {
                // The button border colour follows the back colour, so a later BorderColorButtons
                // assignment is needed for a contrasting border.
                ButtonBackColorSetter.wpz(btnOK, value);
                ButtonBorderColorSetter.wqb(btnOK, value);
                ButtonBackColorSetter.wpz(btnCancel, value);
                ButtonBorderColorSetter.wqb(btnCancel, value);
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
                ButtonForeColorSetter.wqd(btnOK, value);
                ButtonForeColorSetter.wqd(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverBackColorButtons
        {
            set
            {
                ButtonHoverBackColorSetter.wqf(btnOK, value);
                ButtonHoverBackColorSetter.wqf(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverForeColorButtons
        {
            set
            {
                ButtonHoverForeColorSetter.wqh(btnOK, value);
                ButtonHoverForeColorSetter.wqh(btnCancel, value);
            }
        }

        /// <summary>
        /// HoverColor and HoverBackColorButtons write the same property, so whichever is assigned
        /// last decides the hover background.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color HoverColor
        {
            set
            {
                ButtonHoverBackColorSetter.wqf(btnOK, value);
                ButtonHoverBackColorSetter.wqf(btnCancel, value);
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
                // Only this override passes the value to the base class as well, so the base keeps
                // its own copy of the button border colour.
                base.BorderColorButtons = value;
                ButtonBorderSetter.wql(btnOK, value);
                ButtonBorderSetter.wql(btnCancel, value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Font LabelsFont
        {
            set
            {
                // Only the message label takes the font; the title and buttons keep their designer
                // fonts.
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
            ButtonVisibleSetter.wvz(btnOK, false);
            ButtonBackColorSetter.wpz(btnOK, ButtonColorProvider.tfy());
            btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnOK.BackColor = SystemColorProvider.tfk();
            ImageLayoutSetter.vvj(btnOK, System.Windows.Forms.ImageLayout.Stretch);
            ButtonSizeSetter.wov(btnOK, 20);
            ButtonTextSetter2.wwd(btnOK, StringTable.Resolve(55431));
            BackgroundImageSetter.tgc(btnOK, BackgroundImageLayoutProvider.tga());
            ButtonTabSetter.wwf(btnOK, BackColorProvider.tdo());
            btnOK.Font = new System.Drawing.Font(StringTable.Resolve(57306), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            SelfHolder001.wwh(btnOK, SelfHolder454.usn());
            SelfHolder002.wwj(btnOK, null);
            SelfHolder003.wwl(btnOK, null);
            SelfHolder004.wwn(btnOK, null);
            SelfHolder005.wwp(btnOK, null);
            SelfHolder006.wwr(btnOK, 0);
            SelfHolder007.wwt(btnOK, 0);
            SelfHolder008.wwv(btnOK, true);
            SelfHolder009.wwx(btnOK, 0D);
            SelfHolder010.wwz(btnOK, true);
            SelfHolder011.wxb(btnOK, 50D);
            btnOK.ImeMode = System.Windows.Forms.ImeMode.Off;
            SelfHolder014.wxh(btnOK, false);
            btnOK.Location = new System.Drawing.Point(147, 5);
            btnOK.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            btnOK.Name = StringTable.Resolve(56163);
            ButtonBorderColorSetter.wqb(btnOK, SystemColorProvider.tfk());
            ButtonHoverBackColorSetter.wqf(btnOK, ButtonColorProvider.tfy());
            ButtonHoverForeColorSetter.wqh(btnOK, ColorFactory.tew());
            SelfHolder015.wxj(btnOK, false);
            btnOK.Size = new System.Drawing.Size(94, 28);
            btnOK.TabIndex = 56;
            btnOK.Text = StringTable.Resolve(55431);
            ButtonAlignSetter.wgz(btnOK, System.Drawing.ContentAlignment.MiddleCenter);
            ButtonForeColorSetter.wqd(btnOK, ColorFactory.tew());
            SelfHolder017.wxn(btnOK, new System.Drawing.Font(StringTable.Resolve(57306), 11F));
            btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            ButtonVisibleSetter.wvz(btnCancel, false);
            ButtonBackColorSetter.wpz(btnCancel, ButtonColorProvider.tfy());
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.BackColor = SystemColorProvider.tfk();
            ImageLayoutSetter.vvj(btnCancel, System.Windows.Forms.ImageLayout.Stretch);
            ButtonSizeSetter.wov(btnCancel, 20);
            ButtonTextSetter2.wwd(btnCancel, StringTable.Resolve(55428));
            BackgroundImageSetter.tgc(btnCancel, BackgroundImageLayoutProvider.tga());
            ButtonTabSetter.wwf(btnCancel, BackColorProvider.tdo());
            btnCancel.Font = new System.Drawing.Font(StringTable.Resolve(57306), 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            SelfHolder001.wwh(btnCancel, SelfHolder454.usn());
            SelfHolder002.wwj(btnCancel, null);
            SelfHolder003.wwl(btnCancel, null);
            SelfHolder004.wwn(btnCancel, null);
            SelfHolder005.wwp(btnCancel, null);
            SelfHolder006.wwr(btnCancel, 0);
            SelfHolder007.wwt(btnCancel, 0);
            SelfHolder008.wwv(btnCancel, true);
            SelfHolder009.wwx(btnCancel, 0D);
            SelfHolder010.wwz(btnCancel, true);
            SelfHolder011.wxb(btnCancel, 50D);
            btnCancel.ImeMode = System.Windows.Forms.ImeMode.Off;
            SelfHolder014.wxh(btnCancel, false);
            btnCancel.Location = new System.Drawing.Point(249, 5);
            btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            btnCancel.Name = StringTable.Resolve(55549);
            ButtonBorderColorSetter.wqb(btnCancel, SystemColorProvider.tfk());
            ButtonHoverBackColorSetter.wqf(btnCancel, ButtonColorProvider.tfy());
            ButtonHoverForeColorSetter.wqh(btnCancel, ColorFactory.tew());
            SelfHolder015.wxj(btnCancel, false);
            btnCancel.Size = new System.Drawing.Size(94, 28);
            btnCancel.TabIndex = 57;
            btnCancel.Text = StringTable.Resolve(55428);
            ButtonAlignSetter.wgz(btnCancel, System.Drawing.ContentAlignment.MiddleCenter);
            ButtonForeColorSetter.wqd(btnCancel, ColorFactory.tew());
            SelfHolder017.wxn(btnCancel, new System.Drawing.Font(StringTable.Resolve(57306), 11F));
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
            ResizeSetter.vnd(this, false);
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
