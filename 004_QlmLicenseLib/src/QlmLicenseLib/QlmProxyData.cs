namespace QlmLicenseLib
{
    /// <summary>
    /// Information about the applications(internet) proxy settings.
    /// </summary>
    public class QlmProxyData
    {
        /// <summary>
        /// Parameterless constructor leaves UseProxy and UseProxyHost false and every string null.
        /// </summary>
        public QlmProxyData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmProxyData" /> class.
        /// </summary>
        /// <param name="useProxy">if set to <c>true</c> [use proxy].</param>
        /// <param name="proxyUser">The proxy user.</param>
        /// <param name="proxyDomain">The proxy domain.</param>
        /// <param name="proxyPwd">The proxy PWD.</param>
        /// <param name="useProxyHost">if set to <c>true</c> [use proxy host].</param>
        /// <param name="proxyHost">The proxy host to use.</param>
        /// <param name="proxyPort">represents the Port used to access ProxyHost.</param>
        public QlmProxyData(
            bool useProxy, string proxyUser,
            string proxyDomain,
            string proxyPwd,
            bool useProxyHost,
            string proxyHost,
            string proxyPort)
        {
            // All values are stored as given; the port stays a string and is not checked.
            UseProxy = useProxy;
            ProxyUser = proxyUser;
            ProxyDomain = proxyDomain;
            // The password is held as plain text in memory for as long as the instance lives.
            ProxyPwd = proxyPwd;
            UseProxyHost = useProxyHost;
            ProxyHost = proxyHost;
            ProxyPort = proxyPort;
        }

        /// <summary>
        /// Indicates if the proxy server should be used.
        /// </summary>
        public bool UseProxy { get => field; set => field = value; }

        /// <summary>
        /// Specifies the password to use to connect as the 'proxyDomain/ProxyUser'.
        /// </summary>
        /// <value>The proxy PWD.</value>
        public string ProxyPwd { get => field; set => field = value; }

        /// <summary>
        /// Indicates if the 'ProxyHost' should be used.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use proxy host]; otherwise, <c>false</c>.
        /// </value>
        public bool UseProxyHost { get => field; set => field = value; }

        /// <summary>
        /// Represents the proxy host address to use.
        /// </summary>
        /// <value>The proxy host.</value>
        public string ProxyHost { get => field; set => field = value; }

        /// <summary>
        /// Represents the Port used to access ProxyHost.
        /// </summary>
        /// <value>The proxy port.</value>
        public string ProxyPort { get => field; set => field = value; }

        /// <summary>
        /// The login credentials user to use for the proxy.
        /// </summary>
        /// <value>The proxy user.</value>
        public string ProxyUser { get => field; set => field = value; }

        /// <summary>
        /// The domain of the proxy user.
        /// </summary>
        /// <value>The proxy domain.</value>
        public string ProxyDomain { get => field; set => field = value; }

        /// <summary>
        /// A single shared instance for the whole process. It is a public mutable field, so any
        /// caller can replace it or change its settings, and everyone who reads it sees the change.
        /// </summary>
        public static QlmProxyData proxyData = new QlmProxyData();
    }
}
