/*
 * Holds one set of proxy settings: two switches, one for credentials and one for a host, plus the
 * user, domain and password, and the host and port as text. Each property is a plain get/set over
 * its own private field with no checks, so values are stored exactly as passed, null and empty
 * included. A public static instance, built with the parameterless constructor, lets code share
 * one set; until something changes it, both switches are false and every string is null.
 */
using System.Web;
using System.Security.Cryptography.Xml;
using System.DirectoryServices;
using System.Management;
using System.Xml.XPath;
using System.Security.Principal;
using System.ServiceModel;


namespace QlmLicenseLib
{
    public class QlmProxyData
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmProxyData()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public QlmProxyData(bool useProxy, string proxyUser, string proxyDomain, string proxyPwd, bool useProxyHost, string proxyHost, string proxyPort)
        {
            // Each property is set straight from the argument of the same name; mind the argument
            // order, user then domain then password, which differs from the order of assignment
            // here.
            UseProxy = useProxy;
            ProxyDomain = proxyDomain;
            ProxyUser = proxyUser;
            ProxyPwd = proxyPwd;
            UseProxyHost = useProxyHost;
            ProxyHost = proxyHost;
            ProxyPort = proxyPort;
        }

        /// <summary>
        /// Proxy data static member
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();
        /// <summary>
        /// Indicates whether to use proxy credentials
        /// </summary>
        public bool UseProxy
        {
            get
            {
                return useProxy;
            }
            set
            {
                useProxy = value;
            }
        }
        /// <summary>
        /// Starts false, as does useProxyHost, so an instance made without arguments has both
        /// switches off.
        /// </summary>
        private bool useProxy = false;
        /// <summary>
        /// Contains the proxypassword
        /// </summary>
        public string ProxyPwd
        {
            get
            {
                return proxyPwd;
            }
            set
            {
                proxyPwd = value;
            }
        }
        private string proxyPwd;

        /// <summary>
        /// Indicates whether to use the proxyhost
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                return useProxyHost;
            }
            set
            {
                useProxyHost = value;
            }
        }
        private bool useProxyHost = false;
        /// <summary>
        /// Contains the proxyhost
        /// </summary>
        public string ProxyHost
        {
            get
            {
                return proxyHost;
            }
            set
            {
                proxyHost = value;
            }
        }
        private string proxyHost;

        /// <summary>
        /// Contains the proxyport
        /// </summary>
        public string ProxyPort
        {
            get
            {
                return proxyPort;
            }
            set
            {
                proxyPort = value;
            }
        }
        /// <summary>
        /// Kept as text; nothing here parses it or checks its range, so "8080" and an empty string
        /// are stored alike.
        /// </summary>
        private string proxyPort;

        /// <summary>
        /// Contains the proxyuser
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return proxyUser;
            }
            set
            {
                proxyUser = value;
            }
        }
        private string proxyUser;

        /// <summary>
        /// Contains the proxydomain
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                return proxyDomain;
            }
            set
            {
                proxyDomain = value;
            }
        }
        private string proxyDomain;
    }
}
