/*
 * Exposes the license object's connection settings as properties that read and write fields on the
 * shared wsUtils helper and its proxyWsUtils object. DefaultWebServiceUrl and GUID are the
 * exceptions, backed by this class's own fields. The admin key depends on call order: setting the
 * communication key fills an empty admin key.
 */
using System;
using System.Xml.Serialization;
using System.Security;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool UseProxyServer { get { return wsUtils.proxyWsUtils.useProxyServer; } set { wsUtils.proxyWsUtils.useProxyServer = value; } }
        /// <summary>
        /// UseProxyHost reads and writes the useSystemProxy flag, not a host value.
        /// </summary>
        public bool UseProxyHost { get { return wsUtils.proxyWsUtils.useSystemProxy; } set { wsUtils.proxyWsUtils.useSystemProxy = value; } }
        public bool EnableRedirectUrl { get { return wsUtils.enableRedirectUrl; } set { wsUtils.enableRedirectUrl = value; } }
        public bool EnableDRSite { get { return wsUtils.enableDRSite; } set { wsUtils.enableDRSite = value; } }
        public string RedirectorUrl { get { return wsUtils.redirectorUrl; } set { wsUtils.redirectorUrl = value; } }
        public string CommunicationEncryptionKey { 
            get { return wsUtils.communicationEncryptionKey; } 
            set {
                this.wsUtils.communicationEncryptionKey = value;
                // The key is copied only while the admin key is null or empty. For example,
                // setting "k" with no admin key sets both to "k", but a later "m" leaves the admin
                // key at "k".
                if (string.IsNullOrEmpty(this.wsUtils.adminEncryptionKey))
                {
                    this.wsUtils.adminEncryptionKey = this.wsUtils.communicationEncryptionKey;
                }
            } 
        }
        public string AdminEncryptionKey { 
            get { return wsUtils.adminEncryptionKey; } 
            set 
            { 
                // Setting an empty value here has no fallback, so the admin key stays empty until
                // the communication key is set again.
                this.wsUtils.adminEncryptionKey = value; 
            } 
        }
        public string FloatingDbPassword { get { return wsUtils.floatingDbPassword; } set { wsUtils.floatingDbPassword = value; } }
        public string DefaultWebServiceUrl { get { return defaultWebServiceUrl; } set { defaultWebServiceUrl = value; } }
        public string GUID { get { return guid; } set { guid = value; } }
    }
}
