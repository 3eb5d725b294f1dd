/*
 * Carries proxy settings as plain get/set values with no checks, plus a static shared instance.
 * The settings cover whether to use a proxy, the user, domain and password, and an explicit host
 * and port.
 */
namespace QlmLicenseLib
{
    
    public class QlmProxyData
    {
        bool useProxy;
        string proxyUser;
        string proxyDomain;
        string proxyPwd;
        /// <summary>
        /// A flag separate from useProxy that governs the host and port fields.
        /// </summary>
        bool useProxyHost;
        string proxyHost;
        /// <summary>
        /// The port is kept as text and is never parsed or validated here.
        /// </summary>
        string proxyPort;

        public QlmProxyData()
        {
        }

        /// <summary>
        /// Stores each argument as given; nulls and empty strings are accepted.
        /// </summary>
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain,
        string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
        {
            this.useProxy = useProxy;
            this.proxyUser = proxyUser;
            this.proxyDomain = proxyDomain;
            this.proxyPwd = proxyPwd;
            this.useProxyHost = useProxyHost;
            this.proxyHost = proxyHost;
            this.proxyPort = proxyPort;
        }

        public bool UseProxy
        {
            get => useProxy;
            set => useProxy = value;
        }

        public string ProxyPwd
        {
            get => proxyPwd;
            set => proxyPwd = value;
        }

        public bool UseProxyHost
        {
            get => useProxyHost;
            set => useProxyHost = value;
        }

        public string ProxyHost
        {
            get => proxyHost;
            set => proxyHost = value;
        }

        public string ProxyPort
        {
            get => proxyPort;
            set => proxyPort = value;
        }

        public string ProxyUser
        {
            get => proxyUser;
            set => proxyUser = value;
        }

        public string ProxyDomain
        {
            get => proxyDomain;
            set => proxyDomain = value;
        }

        /// <summary>
        /// One static instance built with the parameterless constructor (flags false, strings
        /// null); every caller reading it sees the same mutable settings.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();
    }
}
