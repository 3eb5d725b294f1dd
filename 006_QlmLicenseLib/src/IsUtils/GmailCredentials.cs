/*
 * Plain holder for a client email string and a private key string, each a read-write property over
 * its own private field.
 */
using Newtonsoft.Json;

namespace IsUtils
{
    public class GmailCredentials
    {
        private string _client_email;
        private string _private_key;

        public string client_email
        {
            get { return _client_email; }
            set { _client_email = value; }
        }

        public string private_key
        {
            get { return _private_key; }
            set { _private_key = value; }
        }
    }
}
