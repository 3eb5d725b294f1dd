/*
 * Holds a client email and private key, each exposed through a property over a private field.
 */
using System.Runtime.InteropServices.ComTypes;

namespace PelreBex
{
    public class GmailCredentials
    {
        string clientEmail, privateKey;
        /// <summary>
        /// Both values stay null until assigned, and the setters store whatever they are given
        /// without checks.
        /// </summary>
        public string client_email { get { return clientEmail; } set { clientEmail = value; } }
        public string private_key { get { return privateKey; } set { privateKey = value; } }
    }




}
