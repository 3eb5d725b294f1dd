using System;
using System.ServiceProcess;
using System.Management;
using System.ComponentModel;
using System.Data.OleDb;
using System.Net.Mail;
using QlmLicenseLib.Properties;
using System.IO.Compression;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    #region License

    /// <summary>
    /// Main class provides to provide license activation methods and properties
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region "Proxy Properties"

        /// <summary>
        /// <a>Port</a> property of System.Net.WebProxy class.
        /// </summary>
        public int ProxyPort
        {
            // The port is stored separately from UseProxyServer; it takes effect only when the
            // proxy is in use.
            get { return wsUtils.Port; }
            set { wsUtils.Port = value; }
        }

        /// <summary>
        /// Usage of proxy server
        /// </summary>
        public bool UseProxyServer
        {
            get { return wsUtils.UseProxyServer; }
            set { wsUtils.UseProxyServer = value; }
        }


        /// <summary>
        /// Usage of proxy host
        /// </summary>
        public bool UseProxyHost
        {
            get { return wsUtils.UseProxyHost; }
            set { wsUtils.UseProxyHost = value; }
        }

        /// <summary>
        /// Enable Redirector
        /// </summary>
        public bool EnableRedirectUrl
        {
            get { return wsUtils.enableRedirectUrl; }
            set { wsUtils.enableRedirectUrl = value; }
        }

        /// <summary>
        /// Enable website redirector signature check.
        /// </summary>
        public bool EnableDRSite
        {
            get { return wsUtils.enableDRSite; }
            set { wsUtils.enableDRSite = value; }
        }

        /// <summary>
        /// Url to use for a redirector location if primary web service location is down.
        /// </summary>
        public string RedirectorUrl
        {
            // The redirector address is stored even when EnableRedirectUrl is false.
            get { return wsUtils.RedirectorUrl; }
            set { wsUtils.RedirectorUrl = value; }
        }

        /// <summary>
        /// The encryption key used to encode and decoded encrypted web service communications.
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get { return wsUtils.CommunicationEncryptionKey; }
            set
            {
                // Read the admin key before the client key is replaced. When the admin key is
                // empty (null or ""), it follows the new client key, so the client and admin
                // messages share one key until an admin key of its own is set.
                bool adminKeyEmpty = string.IsNullOrEmpty(wsUtils.AdminEncryptionKey);
                // Null is passed through as is; if the admin key was empty, it then takes this
                // same null or empty value and stays empty.
                wsUtils.CommunicationEncryptionKey = value;
                if (adminKeyEmpty)
                    wsUtils.AdminEncryptionKey = wsUtils.CommunicationEncryptionKey;
            }
        }

        /// <summary>
        ///  The encryption key used to encode and decoded encrypted admin web service communications.
        /// </summary>
        public string AdminEncryptionKey
        {
            get { return wsUtils.AdminEncryptionKey; }
            // Setting an empty admin key here does not copy the client key at once; the copy
            // happens only on the next client key assignment.
            set { wsUtils.AdminEncryptionKey = value; }
        }

        #endregion
    }

    #endregion
}
