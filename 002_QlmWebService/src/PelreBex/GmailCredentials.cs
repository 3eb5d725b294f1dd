/*
 * Holds an email string and a private key string as two read-write properties, with no checks.
 */
namespace PelreBex
{
    public class GmailCredentials
    {
        private string client_email_value;
        public string client_email { set { client_email_value = value; } get { return client_email_value; } }
        private string private_key_value;
        /// <summary>
        /// The key is kept exactly as assigned, and null is accepted.
        /// </summary>
        public string private_key { set { private_key_value = value; } get { return private_key_value; } }
    }
}
