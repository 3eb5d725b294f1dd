/*
 * Holds proxy settings as plain mutable values: one switch with credentials (user, domain,
 * password) and a separate switch with an explicit host and port, plus a shared static default
 * instance.
 */
namespace QlmLicenseLib
{
    /// <summary>
    /// Proxying support for all network code
    /// </summary>
    public class QlmProxyData
    {
        private bool useProxy = false;
        private string proxyUser;
        private string proxyDomain;
        private string proxyPwd;

        private bool useProxyHost = false;
        private string proxyHost;
        private string proxyPort;

        /// <summary>
        /// Leaves both switches false and every string null, unlike the shared default below, whose
        /// strings are empty.
        /// </summary>
        public QlmProxyData()
        {

        }
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd,bool useProxyHost, string proxyHost, string proxyPort)
        {
            UseProxy = useProxy;
            ProxyUser = proxyUser;
            ProxyDomain = proxyDomain;
            ProxyPwd = proxyPwd;

            UseProxyHost = useProxyHost;
            ProxyHost = proxyHost;
            ProxyPort = proxyPort;
        }

        public bool UseProxy { get => useProxy; set => useProxy = value; }
        public string ProxyPwd { get => proxyPwd; set => proxyPwd = value; }
        public bool UseProxyHost { get => useProxyHost; set => useProxyHost = value; }
        public string ProxyHost { get => proxyHost; set => proxyHost = value; }
        /// <summary>
        /// The port is kept as text; nothing here parses or checks it.
        /// </summary>
        public string ProxyPort { get => proxyPort; set => proxyPort = value; }
        public string ProxyUser { get => proxyUser; set => proxyUser = value; }
        public string ProxyDomain { get => proxyDomain; set => proxyDomain = value; }

        /// <summary>
        /// A single static, assignable instance: replacing it or changing its properties is seen by
        /// all code that reads this field afterwards.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData(false, "", "", "",false,"","");
    }
}
