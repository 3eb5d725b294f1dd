/*
 * Holds two groups of proxy settings as plain values: a UseProxy flag with user, domain and
 * password, and a UseProxyHost flag with host and a port kept as a string. No member validates or
 * acts on them, and the static proxyData is one shared instance.
 */
namespace QlmLicenseLib
{
    public class QlmProxyData
    {
        bool _useProxy = false;
        string _proxyUser = null;
        string _proxyDomain = null;
        string _proxyPwd = null;

        bool _useProxyHost = false;
        string _proxyHost = null;
        string _proxyPort = null;

        public QlmProxyData() { }

        /// <summary>
        /// Sets every value through its property; null strings are stored as given.
        /// </summary>
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
        {
            UseProxy = useProxy;
            ProxyUser = proxyUser;
            ProxyDomain = proxyDomain;
            ProxyPwd = proxyPwd;
            UseProxyHost = useProxyHost;
            ProxyHost = proxyHost;
            ProxyPort = proxyPort;
        }

        public bool UseProxy
        {
            get { return _useProxy; }
            set { _useProxy = value; }
        }

        public string ProxyPwd
        {
            get { return _proxyPwd; }
            set { _proxyPwd = value; }
        }

        public bool UseProxyHost
        {
            get { return _useProxyHost; }
            set { _useProxyHost = value; }
        }

        public string ProxyHost
        {
            get { return _proxyHost; }
            set { _proxyHost = value; }
        }

        public string ProxyPort
        {
            get { return _proxyPort; }
            set { _proxyPort = value; }
        }

        public string ProxyUser
        {
            get { return _proxyUser; }
            set { _proxyUser = value; }
        }

        public string ProxyDomain
        {
            get { return _proxyDomain; }
            set { _proxyDomain = value; }
        }

        /// <summary>
        /// A shared instance that starts with both flags false and null strings; as a writable
        /// public static field, assigning a new object replaces it for every reader.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();
    }

}
