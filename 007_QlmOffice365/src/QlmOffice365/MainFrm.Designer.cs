namespace QlmOffice365
{
    partial class MainFrm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.rbFromO365 = new System.Windows.Forms.RadioButton();
            this.rbFromQLM = new System.Windows.Forms.RadioButton();
            this.chkOverwrite = new System.Windows.Forms.CheckBox();
            this.btnCopy = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // rbFromO365
            // 
            this.rbFromO365.AutoSize = true;
            this.rbFromO365.Checked = true;
            this.rbFromO365.Location = new System.Drawing.Point(16, 16);
            this.rbFromO365.Name = "rbFromO365";
            this.rbFromO365.Text = "Copy Office 365 contacts to QLM customers";
            // 
            // rbFromQLM
            // 
            this.rbFromQLM.AutoSize = true;
            this.rbFromQLM.Location = new System.Drawing.Point(16, 44);
            this.rbFromQLM.Name = "rbFromQLM";
            this.rbFromQLM.Text = "Copy QLM customers to Office 365 contacts";
            // 
            // chkOverwrite
            // 
            this.chkOverwrite.AutoSize = true;
            this.chkOverwrite.Location = new System.Drawing.Point(16, 80);
            this.chkOverwrite.Name = "chkOverwrite";
            this.chkOverwrite.Text = "Overwrite existing entries";
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(16, 114);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(120, 28);
            this.btnCopy.Text = "Copy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // MainFrm
            // 
            this.ClientSize = new System.Drawing.Size(400, 160);
            this.Controls.Add(this.rbFromO365);
            this.Controls.Add(this.rbFromQLM);
            this.Controls.Add(this.chkOverwrite);
            this.Controls.Add(this.btnCopy);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MainFrm";
            this.Text = "QlmOffice365";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.RadioButton rbFromO365;
        private System.Windows.Forms.RadioButton rbFromQLM;
        private System.Windows.Forms.CheckBox chkOverwrite;
        private System.Windows.Forms.Button btnCopy;
    }
}
