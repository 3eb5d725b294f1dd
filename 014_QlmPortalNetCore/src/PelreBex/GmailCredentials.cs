namespace PelreBex
{
    /// <summary>
    /// Zur Übernahme der Gmail Zugangsdaten aus der Json Datei.
    /// </summary>
    public class GmailCredentials
    {
        private string _clientEmail;

        /// <summary>
        /// Named after the JSON key so the file's value lands here; renaming stops it loading.
        /// </summary>
        public string client_email
        {
            get { return _clientEmail; }
            set { _clientEmail = value; }
        }

        private string _privateKey;

        /// <summary>
        /// Same naming rule as client_email; stays null until assigned.
        /// </summary>
        public string private_key
        {
            get { return _privateKey; }
            set { _privateKey = value; }
        }
    }
}
