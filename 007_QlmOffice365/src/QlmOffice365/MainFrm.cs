namespace QlmOffice365
{
    using System;
    using System.Windows.Forms;

    ///<summary>
    /// The window of the contact synchroniser: the same four copies as the command-line switches.
    ///</summary>
    public partial class MainFrm : Form
    {
        public MainFrm()
        {
            InitializeComponent();
        }

        private async void btnCopy_Click(object sender, EventArgs e)
        {
            var addContacts = new AddContacts();
            addContacts.Show(this);
            btnCopy.Enabled = false;
            try
            {
                if (rbFromO365.Checked)
                    await addContacts.AddContastsAsync(chkOverwrite.Checked);
                else
                    await addContacts.ImportContactFromQLMAsync(chkOverwrite.Checked);
            }
            finally
            {
                btnCopy.Enabled = true;
            }
        }
    }
}
