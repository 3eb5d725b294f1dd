namespace IsUtils
{
    /// <summary>
    /// Service account credentials.
    /// </summary>
    public class GmailCredentials
    {
        /// <summary>
        /// service account email can be found in service account details, you should have the private key as a .json file that will be
        /// stored on this machine and configured here.
        /// </summary>
        public string client_email { get; set; }
        /// <summary>
        /// private key contained in the .json file.
        /// </summary>
        public string private_key { get; set; }
    }
}
