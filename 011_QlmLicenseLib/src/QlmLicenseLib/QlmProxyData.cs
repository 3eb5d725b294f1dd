/*
 * Holds proxy settings as mutable properties: a use-proxy flag, credentials (user, domain,
 * password), and a separate host flag with host and port. One shared instance comes from
 * Holder276.LoadQlmProxyData when the class is first used.
 */
using System;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public class QlmProxyData
    {
        /// <summary>
        /// Runs once, during type initialization, and any caller can read or replace it.
        /// </summary>
        public static QlmProxyData proxyData = Holder276.LoadQlmProxyData();

        private bool _UseProxy = false;
        public bool UseProxy { get { return _UseProxy; } set { _UseProxy = value; } }

        private String _ProxyUser;
        public String ProxyUser { get { return _ProxyUser; } set { _ProxyUser = value; } }
        private String _ProxyPwd;
        public String ProxyPwd { get { return _ProxyPwd; } set { _ProxyPwd = value; } }

        private bool _UseProxyHost = false;
        public bool UseProxyHost { get { return _UseProxyHost; } set { _UseProxyHost = value; } }

        private String _ProxyHost;
        public String ProxyHost { get { return _ProxyHost; } set { _ProxyHost = value; } }
        /// <summary>
        /// The port stays a string and is never parsed or checked here.
        /// </summary>
        private String _ProxyPort;
        public String ProxyPort { get { return _ProxyPort; } set { _ProxyPort = value; } }

        private String _ProxyDomain;
        public String ProxyDomain { get { return _ProxyDomain; } set { _ProxyDomain = value; } }

        public QlmProxyData()
        {

        }

        /// <summary>
        /// Every argument is stored as given, with no validation; nulls are accepted.
        /// </summary>
        public QlmProxyData(bool useProxy, String proxyUser, String proxyDomain, String proxyPwd,
                                bool useProxyHost, String proxyHost, String proxyPort)
        {
            this.UseProxy = useProxy;
            this.ProxyUser = proxyUser;
            this.ProxyDomain = proxyDomain;
            this.ProxyPwd = proxyPwd;
            this.UseProxyHost = useProxyHost;
            this.ProxyHost = proxyHost;
            this.ProxyPort = proxyPort;
        }
    }
}
