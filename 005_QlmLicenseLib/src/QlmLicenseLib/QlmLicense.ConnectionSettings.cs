/*
 * Exposes connection, proxy, redirect and encryption settings as properties that pass straight
 * through to the shared wsUtils object, so changes here affect whatever else uses that object. Key
 * getters read through provider classes instead of the raw wsUtils fields, and only the default
 * web service URL is kept in a field of this class.
 */
using System;
using QlmLicenseLib.QlmAspService;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public bool UseProxyServer { get => wsUtils.proxyServer; set => wsUtils.proxyServer = value; }
        public bool UseProxyHost { get => wsUtils.useProxyServerSettings; set => wsUtils.useProxyServerSettings = value; }
        
        public bool EnableRedirectUrl { get => wsUtils.enableRedirectUrl; set => wsUtils.enableRedirectUrl = value; }
        public bool EnableDRSite { get => wsUtils.EnableDRSite; set => wsUtils.EnableDRSite = value; }
        public string RedirectorUrl { get => wsUtils.RedirectorUrl; set => wsUtils.RedirectorUrl = value; }
        public string CommunicationEncryptionKey
        {
            get => ComputerKeyProvider.GetCommunicationEncryptionKey(wsUtils);
            set
            {
                // The admin key must be checked before the assignment, because the check depends
                // on the state before the new communication key is stored.
                bool adminKeyMissing = VersionStringChecker.IsEmpty(KeyEncodingProvider.GetEncryptionKey(wsUtils));
                wsUtils.CommunicationEncryptionKey = value;
                if (adminKeyMissing)
                {
                    // With no admin key, the admin key is filled from the communication key as the
                    // provider returns it after the new value is stored.
                    wsUtils.AdminEncryptionKey = ComputerKeyProvider.GetCommunicationEncryptionKey(wsUtils);
                }
            }
        }
        public string AdminEncryptionKey { get => KeyEncodingProvider.GetEncryptionKey(wsUtils); set => wsUtils.AdminEncryptionKey = value; }
        public string FloatingDbPassword { get => wsUtils.FloatingDbPassword; set => wsUtils.FloatingDbPassword = value; }

        public string DefaultWebServiceUrl { get => defaultWebServiceUrl; set => defaultWebServiceUrl = value; }
    }
}
