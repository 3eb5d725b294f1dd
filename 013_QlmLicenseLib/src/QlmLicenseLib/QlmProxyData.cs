using System.Net.Mail;

namespace QlmLicenseLib
{
    /// <summary>
    /// Proxy server data for an http/https connection
    /// </summary>
    public class QlmProxyData
    {
        /// <summary>
        /// Proxy server data for an http/https connection
        /// </summary>
        public QlmProxyData()
        {
        }

        /// <summary>
        /// Proxy server data for an http/https connection
        /// </summary>
        /// <param name="useProxy">use a proxy</param>
        /// <param name="proxyUser">The windows username to log on to the proxy server ("": use the default credentials of the user running the code)</param>
        /// <param name="proxyDomain">The Windows domain for the proxy server authentication ("": use defaults)</param>
        /// <param name="proxyPwd">The Windows password for the proxy server authentication ("":  use the default credentials of the user running the code)</param>
        /// <param name="useProxyHost">use an http proxy host</param>
        /// <param name="proxyHost">the name of an http proxy host to use for the Internet connection from within your code</param>
        /// <param name="proxyPort">the port of an http proxy server to use for the Internet connection from within your code</param>
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd,
            bool useProxyHost, string proxyHost, string proxyPort)
        {
            // Each argument is stored exactly as given, with no checks. A null or "" user, domain
            // or password stays that way, even though the parameter docs give "" a meaning.
            UseProxy = useProxy;
            ProxyUser = proxyUser;
            ProxyDomain = proxyDomain;
            ProxyPwd = proxyPwd;
            // UseProxy and UseProxyHost are separate flags and are set separately. Nothing here
            // keeps them consistent, and nothing requires ProxyHost to be set when UseProxyHost is
            // true.
            UseProxyHost = useProxyHost;
            ProxyHost = proxyHost;
            // The port is kept as a string and never parsed here. A value that is not a number, or
            // is outside 0 to 65535, is accepted and stays as it is.
            ProxyPort = proxyPort;
        }

        /// <summary>
        /// Proxy server data for an http/https connection
        /// </summary>
        public bool UseProxy
        {
            get
            {
                bool useProxy = useProxy_;
                return useProxy;
            }
            set
            {
                useProxy_ = value;
            }
        }



        /// <summary>
        /// The Windows password for the proxy server authentication.
        /// </summary>
        public string ProxyPwd
        {
            // The getter returns the stored password exactly as it was set. The value is held in
            // memory for as long as this instance lives.
            get
            {
                string proxyPwd = proxyPwd_;
                return proxyPwd;
            }
            set { proxyPwd_ = value; }
        }

        /// <summary>
        /// Proxy server data for an http/https connection
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                bool useProxyHost = useProxyHost_;
                return useProxyHost;
            }
            set
            {
                useProxyHost_ = value;
            }
        }


        /// <summary>
        /// The IP address of a proxy host to use for the Internet connection 
        /// from within your code.
        /// </summary>
        public string ProxyHost
        {
            get
            {
                string proxyHost = proxyHost_;
                return proxyHost;
            }
            set { proxyHost_ = value; }
        }

        /// <summary>
        /// The port of the <see cref="ProxyHost"/> to use for the Internet connection
        /// from within your code.
        /// </summary>
        public string ProxyPort
        {
            get
            {
                string proxyPort = proxyPort_;
                return proxyPort;
            }
            set { proxyPort_ = value; }
        }

        /// <summary>
        /// Proxy server data for an http/https connection
        /// </summary>
        public string ProxyUser
        {
            get
            {
                string proxyUser = proxyUser_;
                return proxyUser;
            }
            set { proxyUser_ = value; }
        }

        /// <summary>
        /// Proxy server data for an http/https connection
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                string proxyDomain = proxyDomain_;
                return proxyDomain;
            }
            set { proxyDomain_ = value; }
        }

        /// <summary>
        /// Shared default instance, one per process. Anything that reads or assigns this field sees
        /// the same object, so changing one of its properties changes the settings for every caller
        /// that uses it.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();

        /// <summary>
        /// With the parameterless constructor both flags start false, and the string fields below
        /// start null, not "".
        /// </summary>
        bool useProxy_ = false;
        bool useProxyHost_ = false;
        string proxyHost_;
        string proxyPort_;
        string proxyUser_;
        string proxyDomain_;
        string proxyPwd_;
    }
}
