/*
 * Holds seven settings as plain properties: two flags that start false, and five strings that stay
 * null until set. Values are stored exactly as given, with no checks, and one static shared
 * instance lets callers read and change a single set of values without passing an object around.
 */
namespace QlmLicenseLib
{
    public class QlmProxyData
    {
        private string m_proxyUser;
        private string m_proxyDomain;
        private string m_proxyPwd;
        private string m_proxyHost;
        private string m_proxyPort;
        private bool m_useProxy = false;
        private bool m_useProxyHost = false;

        public QlmProxyData()
        {
        }

        /// <summary>
        /// Each argument goes through its property setter, and the setters only store the value, so
        /// null or empty strings are kept as they are.
        /// </summary>
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
        {
            this.UseProxy = useProxy;
            this.ProxyUser = proxyUser;
            this.ProxyDomain = proxyDomain;
            this.ProxyPwd = proxyPwd;
            this.UseProxyHost = useProxyHost;
            this.ProxyHost = proxyHost;
            this.ProxyPort = proxyPort;
        }

        public bool UseProxy
        {
            get
            {
                return m_useProxy;
            }
            set
            {
                m_useProxy = value;
            }
        }

        public string ProxyPwd
        {
            get
            {
                return m_proxyPwd;
            }
            set
            {
                m_proxyPwd = value;
            }
        }

        public bool UseProxyHost
        {
            get
            {
                return m_useProxyHost;
            }
            set
            {
                m_useProxyHost = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return m_proxyHost;
            }
            set
            {
                m_proxyHost = value;
            }
        }

        /// <summary>
        /// The port is kept as text, so nothing here checks that it is numeric or within 0 to
        /// 65535.
        /// </summary>
        public string ProxyPort
        {
            get
            {
                return m_proxyPort;
            }
            set
            {
                m_proxyPort = value;
            }
        }

        public string ProxyUser
        {
            get
            {
                return m_proxyUser;
            }
            set
            {
                m_proxyUser = value;
            }
        }

        public string ProxyDomain
        {
            get
            {
                return m_proxyDomain;
            }
            set
            {
                m_proxyDomain = value;
            }
        }

        /// <summary>
        /// This field is public and not readonly, so any code can replace the instance or change
        /// its properties, and every reader sees the change.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();
    }
}
