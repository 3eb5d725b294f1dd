namespace QlmOffice365
{
    partial class AddContacts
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
            this.lstResults = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // lstResults
            // 
            this.lstResults.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstResults.Name = "lstResults";
            // 
            // AddContacts
            // 
            this.ClientSize = new System.Drawing.Size(520, 300);
            this.Controls.Add(this.lstResults);
            this.Name = "AddContacts";
            this.Text = "Contacts copied";
            this.ResumeLayout(false);
        }

        internal System.Windows.Forms.ListBox lstResults;
    }
}
