# pragma warning disable CS8602, CS8600, CS8601, CS8604

namespace PelreBex
{
    //Classe utilizada para sernalizar/desserializar um document jason que contém credenciais para envio e emails pelo Gmail
    public class GmailCredentials
    {
        private string clientEmail;
        private string privateKey;

        /// <summary>
        /// Property names match the JSON keys client_email and private_key exactly, so
        /// Newtonsoft.Json binds them without attributes; renaming breaks deserialization.
        /// </summary>
        public string client_email
        {
            get
            {
                return clientEmail;
            }
            set
            {
                clientEmail = value;
            }
        }

        /// <summary>
        /// Left null when the key is absent.
        /// </summary>
        public string private_key
        {
            get
            {
                return privateKey;
            }
            set
            {
                privateKey = value;
            }
        }

    }
}
