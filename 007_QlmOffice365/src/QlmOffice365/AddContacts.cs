namespace QlmOffice365
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    using AutoMapper;

    using QlmLicenseLib;

    ///<summary>
    /// Copies contacts between Office 365 and the licence server's customers and lists what each
    /// copy did. The maps of Program.InitializeApp must be registered first.
    ///</summary>
    public partial class AddContacts : Form
    {
        ImportToOffice365 _office365;
        QlmLicense _license;

        public AddContacts()
        {
            InitializeComponent();
            _office365 = new ImportToOffice365(Properties.Settings.Default.o365AuthorityUrl, Properties.Settings.Default.applicationID);
            _license = new QlmLicense();
            _license.DefaultWebServiceUrl = Properties.Settings.Default.licenseServerUrl;
            _license.CommunicationEncryptionKey = Properties.Settings.Default.communicationEncryptionKey;
            _license.AdminEncryptionKey = Properties.Settings.Default.adminEncryptionKey;
        }

        /// <summary>
        /// Copies every Office 365 contact into the licence server's customers. With overwrite, a
        /// customer that already has the contact's email is updated; without it, it is left as is.
        /// </summary>
        public async Task AddContastsAsync(bool overwrite)
        {
            foreach (var contact in await _office365.GetAllContacts())
            {
                string response;
                _license.AddUserEx3(Properties.Settings.Default.licenseServerUrl, contact, overwrite, false, out response);
                Report(contact.Email, response);
            }
        }

        /// <summary>
        /// Copies every customer of the licence server into Office 365 contacts. A contact with the
        /// same email is replaced with overwrite, and left as is without it.
        /// </summary>
        public async Task ImportContactFromQLMAsync(bool overwrite)
        {
            var customers = _license.GetCustomersInfoEx(Properties.Settings.Default.licenseServerUrl, string.Empty, string.Empty, string.Empty);
            if (customers == null)
                return;

            foreach (var customerInfo in customers)
            {
                var customer = Mapper.Map<Customer>(customerInfo);
                var result = await _office365.ExportToOffice365(customer);
                if (result.ItemExists && overwrite)
                {
                    // ExportToOffice365 gives the existing contact's id after the ';'.
                    customer.Office365Id = result.Message.Split(';')[1];
                    Report(customer.Email, await _office365.OverRideContacts(customer));
                }
                else
                {
                    Report(customer.Email, result.Message);
                }
            }
        }

        void Report(string email, string response)
        {
            lstResults.Items.Add(email + ": " + response);
        }
    }
}
