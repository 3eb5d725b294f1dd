using System;
using Microsoft.Win32;
using System.Management;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using System.Web;

namespace QlmLicenseLib
{
    /// <summary>
    /// Summary description for QlmLicense.
    /// Contains all license management functions.
    /// Use this class and methods ONLY for license management. Do not hard-code
    /// any application specific methods inside here!!!!! Keep class independent and generic.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        /// <summary>
        /// TRUE/FALSE Use a proxy server to connect to the URL or false to connect directly to url
        /// </summary>
        public bool UseProxyServer
        {
            // Each setting in this group reads and writes wsUtils directly, so a change takes
            // effect on the shared object at once.
            get
            {
                return wsUtils.UseProxyServer;
            }
            set
            {
                wsUtils.UseProxyServer = value;
            }
        }


        /// <summary>
        /// TRUE/FALSE
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                return wsUtils.UseProxyHost;
            }
            set
            {
                wsUtils.UseProxyHost = value;
            }
        }


        /// <summary>
        /// TRUE  = Follow redirect url.
        /// FALSE = Disable redirection
        /// </summary>
        public bool EnableRedirectUrl
        {
            get
            {
                return wsUtils.enableRedirectUrl;
            }
            set
            {
                wsUtils.enableRedirectUrl = value;
            }
        }


        /// <summary>
        /// Passes through to wsUtils.EnableDRSite, so this instance holds no separate copy of the
        /// flag.
        /// </summary>
        public bool EnableDRSite
        {
            get
            {
                return wsUtils.EnableDRSite;
            }
            set
            {
                wsUtils.EnableDRSite = value;
            }
        }


        /// <summary>
        /// URL of the QLM redirector used to find the correct QLM web service
        /// </summary>
        public string RedirectorUrl
        {
            get
            {
                return wsUtils.RedirectorUrl;
            }
            set
            {
                wsUtils.RedirectorUrl = value;
            }
        }


        /// <summary>
        /// Application level encryption key for encrypting payload
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get
            {
                return wsUtils.CommunicationEncryptionKey;
            }
            set
            {
                // The admin key is checked before the communication key is assigned, so an empty
                // admin key picks up the new communication key on the first set that finds it
                // empty.
                bool adminKeyEmpty = String.IsNullOrEmpty(wsUtils.AdminEncryptionKey);
                wsUtils.CommunicationEncryptionKey = value;
                if (adminKeyEmpty)
                {
                    // Copies the stored value rather than the argument, so the admin key matches
                    // whatever wsUtils.CommunicationEncryptionKey returns. Once the admin key is
                    // non-empty, later sets of the communication key leave it unchanged.
                    wsUtils.AdminEncryptionKey = wsUtils.CommunicationEncryptionKey;
                }
            }
        }


        /// <summary>
        /// Admin level encryption key used to encrypt sensitive data
        /// </summary>
        public string AdminEncryptionKey
        {
            get
            {
                return wsUtils.AdminEncryptionKey;
            }
            set
            {
                // Setting this key directly replaces any value copied from the communication key.
                // Setting it to null or empty lets the next communication key set fill it again.
                wsUtils.AdminEncryptionKey = value;
            }
        }


        /// <summary>
        /// Password used to access the floating DB. Only used by applications 
        /// which require access to a floating DB.
        /// </summary>
        public string FloatingDbPassword
        {
            get
            {
                return wsUtils.FloatingDbPassword;
            }
            set
            {
                wsUtils.FloatingDbPassword = value;
            }
        }


        /// <summary>
        /// The default web service URL to use to connect to and access online functions
        /// </summary>
        public string DefaultWebServiceUrl
        {
            get
            {
                // This property is the only one here backed by a field of this class rather than
                // wsUtils, so changing it does not change RedirectorUrl or any other wsUtils
                // setting.
                return defaultWebServiceUrl;
            }
            set
            {
                defaultWebServiceUrl = value;
            }
        }
    }
}
