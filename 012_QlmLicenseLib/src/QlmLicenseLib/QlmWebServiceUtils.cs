using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Text;

/// <summary>
///  Class with various utility methods for use when using Qlm .Net web services
/// </summary>
/// <remarks>
/// The following are the callbacks that can be used to customize how the different web services are called
///     - InitializeCommunication - use this method to customize the settings of the underlying BasicHttpBinding for the web service call
/// </remarks>
namespace QlmLicenseLib
{
    [Serializable]
    public class QlmWebServiceUtils
    {
        /// <summary>
        /// The SOAP header used with web service calls.
        /// This is stored as a static member so that it gets initialized only once.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;

        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        private const string THIS_MODULE = "QlmWebServiceUtils";
        /// <summary>
        /// Used only when an explicit proxy host is set.
        /// </summary>
        private int proxyPort = 80;
        private bool useProxy = false;
        private bool useProxyHost = false;

        /// <summary>
        /// The WebServiceCredentials
        /// </summary>

        private WebServiceCredentials webServiceCredentials = null;

        /// <summary>
        /// Enable resolution of the URL for communication with the QLM License Server using the QLM Redirector. 
        /// </summary>
        public bool enableRedirectUrl = true;

        private string redirectUrl = String.Empty;

        // Cache to store URL redirection results so we save some time when resolving the same redirect url multiple times
        static private readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Enable communication with the QLM License Server using the QLM Disaster Recovery site.
        /// </summary>
        private bool enableDRSite = false;

        /// <summary>
        /// For redirection: cache the url resolution result and use the same for subsequent requests to the same QLM License Server to improve performance
        /// </summary>
        private bool enableLicenseServerRedirectCaching = true;

        private string redirectorUrl;

        URLRedirector drRedirector = new URLRedirector();

        /// <summary>
        /// 0 means the system-default TLS selection in ConfigureCommunicationProtocol; other values
        /// are SecurityProtocolType bit flags.
        /// </summary>
        private int communicationProtocolType = 0;


        /// <summary>
        /// Timeout for webservice calls to the QLM License Server
        /// </summary>
        private int timeout = -1;

        /// <summary>
        /// whether to set the client language
        /// </summary>
        private bool enableClientLanguageDetection = true;

        /// <summary>
        /// client language
        /// </summary>
        private string cultureName = String.Empty;

        /// <summary>
        /// whether to use the newer encryption scheme
        /// </summary>
        private bool useNewEncryption = false;

        /// <summary>
        /// whether to encrypt arguments sent to the QLM License Server
        /// </summary>
        private bool encryptArgs = true;

        /// <summary>
        /// the encryption key for the request
        /// </summary>
        private string communicationEncryptionKey = MessageKeys.Resolve(23094);

        /// <summary>
        /// the encryption key for the request
        /// </summary>
        private string adminEncryptionKey = "";

        /// <summary>
        /// for floating databases - the db password for database backup requests
        /// </summary>
        private string floatingDbPassword = "";

        /// <summary>
        /// IP address
        /// </summary>
        private string clientIpAddress = String.Empty;

        /// <summary>
        /// Constructor to initialize QLM web service utilties.
        ///
        /// Implements any service level initialization that may be needed. 
        /// </summary>
        /// <returns>Nothing.</returns>
        public QlmWebServiceUtils()
        {
            try
            {
                // Disabling the 100-continue handshake makes POSTs send their body at once instead
                // of waiting for a server acknowledgement. The try guards platforms where the
                // setter may throw.
                ServicePointManager.Expect100Continue = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Encrypt the arguments of a request, tagged with the current time.
        /// </summary>
        /// <param name="arguments">The arguments to encrypt</param>
        /// <param name="key">The key used for the encryption</param>
        /// <param name="encoding">The Encoding of string arguments</param>
        /// <returns>Encrypted string, or the arguments as they are when encryption is disabled.</returns>
        internal string EncryptArguments(string arguments, string key, Encoding encoding)
        {
            string encryptedString = String.Empty;
            DateTime now = DateTime.Now;

            // The new scheme is used only when both flags are set; the legacy branch still runs
            // when encryptArgs is true and useNewEncryption is false.
            if ((encryptArgs) && (useNewEncryption))
            {
                // The key goes to the cipher and is not embedded; the appended "!" plus the tick
                // count varies the plaintext per call and is dropped again as the last '!' field
                // by TryParseResponse.
                encryptedString = CryptoHelper.aes_EncryptString(arguments + "!" + now.Ticks.ToString(), key);
            }
            else
            {
                if (encryptArgs)
                {
                    string passPhrase = CyreRen.Properties.Settings.Default.DefaultCommunicationKey;
                    // Legacy layout is passPhrase!key!arguments!ticks. TryParseResponse expects
                    // the same shape from the server: it checks field 0 against the pass phrase
                    // and field 1 against the key, then drops the trailing field.
                    encryptedString = QlmUtils.EncryptString(passPhrase + "!" + key + "!" + arguments + "!" + now.Ticks.ToString(), passPhrase, encoding);
                }
                else
                {
                    // With encryption off the arguments go out unchanged and no tick suffix is
                    // added.
                    encryptedString = arguments;
                }
            }

            return (encryptedString);
        }

        /// <summary>
        /// Decrypt the string returned from the server.
        /// </summary>
        /// <param name="response">The string to be decrypted</param>
        /// <param name="guid">The key the server response must carry</param>
        /// <param name="encoding">The Encoding of string arguments</param>
        /// <param name="result">The resulting decrypted string value</param>
        /// <param name="errorMessage">The error message when decryption fails</param>
        /// <returns>Whether decryption was successful. <c>true</c> if decryption was successful; otherwise <c>false</c>.</returns>
        internal bool TryParseResponse(string response, string guid, Encoding encoding, ref string result, ref string errorMessage)
        {
            bool retValue = false;

            try
            {
                // A null or empty reply counts as success with an empty result, so callers cannot
                // tell it from an empty payload.
                if (string.IsNullOrEmpty(response))
                {
                    result = string.Empty;
                    return true;
                }

                string decryptedString = string.Empty;

                if (useNewEncryption)
                {
                    decryptedString = CryptoHelper.aes_DecryptString(response, guid);

                    // Everything from the last '!' on, the trailing tick count, is discarded, so a
                    // value holding '!' is kept whole. The guid serves only as the decryption key
                    // here and is not compared.
                    int lastSep = decryptedString.LastIndexOf('!');

                    result = lastSep >= 0 ? decryptedString.Substring(0, lastSep) : decryptedString;

                    retValue = true;
                }
                else
                {
                    string passPhrase = CyreRen.Properties.Settings.Default.DefaultCommunicationKey;

                    decryptedString = QlmUtils.DecryptString(response, passPhrase, encoding);

                    String[] splitString = decryptedString.Split('!', StringSplitOptions.None);

                    // A wrong pass phrase usually yields text whose first field is not the pass
                    // phrase, which is reported as a decryption failure rather than an exception.
                    if (splitString[0] == passPhrase)
                    {
                        if (splitString[1] != guid)
                        {
                            errorMessage = CyreRen.Properties.Resources.ErrorInvalidResponseKey;
                            return false;
                        }

                        // Fields 0 and 1 are the pass phrase and key, and the last field is the
                        // tick suffix. Only fields 2 to last-1 are payload. For example,
                        // "p!g!a!b!637" splits into 5 parts, last = 4, and i runs over 2 and 3,
                        // giving "a" + separator + "b".
                        int last = splitString.Length - 1;

                        // With three or fewer fields the loop body never runs, yet the method
                        // still returns true.
                        for (int i = 2; i < last; ++i)
                        {
                            result = result + splitString[i];

                            // The separator goes only between payload fields, never after the last
                            // one.
                            if (i < last - 1)
                            {
                                result = result + MessageKeys.Resolve(23115);
                            }
                        }

                        retValue = true;
                    }
                    else
                    {
                        errorMessage = string.Format(CyreRen.Properties.Resources.ErrorDecryptionFailed, response);
                    }
                }
            }
            catch (Exception e)
            {
                errorMessage = string.Format(CyreRen.Properties.Resources.ErrorDecryptionException, e.Message);
            }

            return retValue;
        }


        #region QlmServiceCommunication Custom Settings

        /// <summary>
        /// ALWAYS SET BOTH the admin and communication encryption keys
        /// </summary>
        public string CommunicationEncryptionKey { get { return (communicationEncryptionKey); } set { communicationEncryptionKey = value; } }
        public string AdminEncryptionKey { get { return (adminEncryptionKey); } set { adminEncryptionKey = value; } }

        /// <summary>
        /// In case you are using Floating databases, set the floating database password property to enable database backup requests for floating database licenses to the server
        /// </summary>
        public string FloatingDbPassword { get { return (floatingDbPassword); } set { floatingDbPassword = value; } }

        /// <summary>
        /// The username for the proxy
        /// </summary>
        public string ProxyUser { get { return proxyUser; } set { proxyUser = value; } }

        /// <summary>
        /// The required password for the proxy
        /// </summary>
        public string ProxyPassword { get { return proxyPwd; } set { proxyPwd = value; } }

        /// <summary>
        /// The domain where the proxy exists
        /// </summary>
        public string ProxyDomain { get { return proxyDomain; } set { proxyDomain = value; } }

        /// <summary>
        /// The proxy host
        /// </summary>
        public string ProxyHost { get { return proxyHost; } set { proxyHost = value; } }

        /// <summary>
        /// The proxy port
        /// </summary>
        public int ProxyPort { get { return proxyPort; } set { proxyPort = value; } }

        /// <summary>
        /// Whether a proxy is used.
        /// </summary>
        public bool UseProxy { get { return useProxy; } set { useProxy = value; } }

        /// <summary>
        /// Use the proxy host and port that were set explicitly
        /// </summary>
        public bool UseProxyHost { get { return useProxyHost; } set { useProxyHost = value; } }

        /// <summary>
        /// The Timeout in milliseconds for all web service calls.
        /// </summary>
        public int Timeout { get { return timeout; } set { timeout = value; } }

        /// <summary>
        /// Set the culture so you can see messages in that language. For this to work first call EnableClientLanguageDetection by setting its value to <c>true</c> and then call CultureName.
        /// </summary>
        public bool EnableClientLanguageDetection { get { return enableClientLanguageDetection; } set { enableClientLanguageDetection = value; } }
        /// <summary>
        /// The 2 character culture name for your language.
        /// </summary>
        public string CultureName { get { return cultureName; } set { cultureName = value; } }

        /// <summary>
        /// The IP address of client to be sent to the server
        /// </summary>
        public string ClientIpAddress { get { return clientIpAddress; } set { clientIpAddress = value; } }

        /// <summary>
        /// The Web Service credentials: EWindows or EForms
        /// </summary>
        public WebServiceCredentials WSCredentials { get { return webServiceCredentials; } set { webServiceCredentials = value; } }


        /// <summary>
        /// Enable resolution of the QLM License Server URL using the QLM Disaster Recovery site.
        /// </summary>
        public bool EnableDRSite { get { return (enableDRSite); } set { enableDRSite = value; } }

        /// <summary>
        /// Set the Redirector URL for dynamic resolution of QLM License Server
        /// URL. It should be of the following form: <a href="http://localhost/qlmredirector/redirect.aspx/">http://localhost/qlmredirector/redirect.aspx/</a>
        /// </summary>
        public string RedirectorUrl { get { return (redirectorUrl); } set { redirectorUrl = value; } }

        /// <summary>
        /// Enable QLM License Server url resolver caching. Set to <c>true</c> to enable caching; <c>false</c> to disable caching.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching { get { return (enableLicenseServerRedirectCaching); } set { enableLicenseServerRedirectCaching = value; } }

        /// <summary>
        /// Set whether the request should be Encrypted or sent using Plain text.
        /// </summary>
        public bool EncryptArgs { get { return (encryptArgs); } set { encryptArgs = value; } }

        /// <summary>
        /// Get/Set the communication protocol to the web service
        /// </summary>
        public int CommunicationProtocolType { get { return (communicationProtocolType); } set { communicationProtocolType = value; } }

        #endregion

        #region QlmServiceCommunication Customization

        public void InitializeCommunication(QlmLicenseLib.QlmWebService.QlmService svc, string guid)
        {
            InitializeCommunication(svc, guid, true);
        }

        /// <summary>
        /// Use this method to customize the BasicHttpBinding used for communication with the QLM License Server.
        /// <para>You should not be using this method, unless you need to customize some property that is not exposed as a public property of the QlmWebServiceUtils class.</para>
        /// </summary>
        /// <param name="svc">The web service client used to perform calls to the QLM License Server.</param>
        /// <param name="guid">The GUID value for encryption.</param>
        /// <param name="enableSoapExtension">The bool value to configure the SOAP header.</param>
        public void InitializeCommunication(QlmLicenseLib.QlmWebService.QlmService svc, string guid, bool enableSoapExtension)
        {
            BasicHttpBinding binding = null;
            IWebProxy proxy = null;

            // Setup Proxy
            if (UseProxy)
            {
                EventLogger.Log(4, 5, MessageKeys.Resolve(21537), "InitializeCommunication - BasicHttpBinding");

                // The proxy is configured only when the endpoint uses a BasicHttpBinding;
                // otherwise the proxy block is skipped entirely.
                binding = svc.Endpoint.Binding as BasicHttpBinding;

                if (binding != null)
                {
                    binding.BypassProxyOnLocal = false;

                    if (String.IsNullOrEmpty(ProxyHost))
                    {
                        // Step 1- provide the system wide default proxy
                        proxy = WebUtils.GetWebProxy();

                        binding.UseDefaultWebProxy = true;

                        EventLogger.Log(4, 10, MessageKeys.Resolve(21537), "InitializeCommunication - BasicHttpBinding: Initialized!");
                    }
                    else
                    {
                        // UriBuilder supplies a scheme when ProxyHost has none, and the explicit
                        // port overrides any port written in ProxyHost.
                        UriBuilder proxyUri = new UriBuilder(ProxyHost);
                        proxyUri.Port = ProxyPort;

                        binding.ProxyAddress = proxyUri.Uri;
                        binding.UseDefaultWebProxy = false;

                        proxy = new WebProxy(ProxyHost, ProxyPort);

                        EventLogger.Log(4, 15, MessageKeys.Resolve(21537), string.Format("InitializeCommunication - BasicHttpBinding: {0} - proxyHost:{0} - proxyPort:{0}", ProxyHost, ProxyPort));
                    }

                    // Credentials for proxy
                    if (ProxyUser != null && ProxyUser.Length > 0)
                    {
                        // Proxy basic authentication switches the binding to Transport mode for an
                        // https endpoint, or to TransportCredentialOnly for an http one.
                        binding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;

                        svc.ClientCredentials.UserName.UserName = string.Format(MessageKeys.Resolve(22312), ProxyDomain, ProxyUser);
                        svc.ClientCredentials.UserName.Password = ProxyPassword;

                        EventLogger.Log(4, 20, MessageKeys.Resolve(21537), string.Format("InitializeCommunication - CreateProxyCredentials: User=>{0}, Domain=>{1}", ProxyUser, ProxyDomain));

                        NetworkCredential proxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                        // Proxy credentials are assigned to the same object handed to RedirectUrl,
                        // so the redirect probe authenticates the same way.
                        proxy.Credentials = proxyCredentials;
                    }
                    else
                    {
                        EventLogger.Log(4, 25, MessageKeys.Resolve(21537), "InitializeCommunication: Done with binding");
                    }
                }
            }

            // Windows Authentication - means call into server assembly with the user which is running the admin tool
            if ((webServiceCredentials != null) && (webServiceCredentials.wsWebAuthentication == EWebAuthentication.EWindows))
            {
                EventLogger.Log(4, 30, MessageKeys.Resolve(21537), MessageKeys.Resolve(22277));

                binding = svc.Endpoint.Binding as BasicHttpBinding;

                binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;

                svc.ClientCredentials.UserName.UserName = string.Format(MessageKeys.Resolve(22312), webServiceCredentials.entUserDomain, webServiceCredentials.wsUserName);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.wsUserPwd;
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.wsUserName, webServiceCredentials.wsUserPwd, webServiceCredentials.entUserDomain);
            }

            if (enableRedirectUrl)
            {
                EventLogger.Log(4, 35, MessageKeys.Resolve(21537), "InitializeCommunication: Calling EnableRedirectUrl()");

                string url = String.Empty;
                string errorMessage = String.Empty;

                // The endpoint address is resolved after the bindings are set, using the proxy
                // built above.
                bool success = RedirectUrl(svc.Endpoint.Address.ToString(), proxy, EnableLicenseServerRedirectCaching,
                                                                ref url, out errorMessage);

                if (success)
                {
                    // redirect url provided
                    EventLogger.Log(4, 40, MessageKeys.Resolve(21537), string.Format("InitializeCommunication: enableRedirectUrl, webServiceUrl: {0}", url));

                    svc.Endpoint.Address = new EndpointAddress(url);
                }
                else
                {
                    EventLogger.Log(2, 50, MessageKeys.Resolve(21537), string.Format(MessageKeys.Resolve(22425), url, errorMessage));
                }
            }

            // The DR check runs after redirection and starts from the current endpoint, so a DR
            // address, when returned, replaces any redirected one.
            if (EnableDRSite)
            {
                // by default urls are never resolved. This will enable DR Site redirection
                string url = drRedirector.RedirectorUrlCheck(redirectorUrl, QlmServiceUtils.GetWebServiceUrlBasic(svc), false, EnableLicenseServerRedirectCaching);

                if (!string.IsNullOrEmpty(url))
                {
                    EventLogger.Log(4, 41, MessageKeys.Resolve(21537), string.Format("InitializeCommunication: drSite: {0}", url));

                    svc.Endpoint.Address = new EndpointAddress(url);
                }
            }

            // Timeouts are applied last, to whatever binding the endpoint has at this point.
            SetWebServiceTimeout(svc, Timeout);

            if (enableSoapExtension)
            {
                try
                {
                    if ((webServiceCredentials != null) && (webServiceCredentials.wsWebAuthentication == EWebAuthentication.EForms))
                    {
                        // using forms based authentication
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }

                        // set the forms based credentials
                        soapExtension.userName = webServiceCredentials.wsUserName;
                        soapExtension.userPassword = webServiceCredentials.wsUserPwd;
                    }
                    else
                    {
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }

                        // Outside forms authentication the shared header's credentials are cleared
                        // so that values left by an earlier forms call are not sent.
                        soapExtension.userName = String.Empty;
                        soapExtension.userPassword = String.Empty;

                        // Culture is set only in this branch; in the forms branch the header keeps
                        // whatever culture it held before.
                        if (string.IsNullOrEmpty(CultureName))
                        {
                            soapExtension.culture = QlmLicenseLib.Culture.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                        }
                        else
                        {
                            soapExtension.culture = CultureName;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        #endregion // QlmServiceCommunication Interface

        private void SetWebServiceTimeout(QlmAspService.QlmServiceSoapClient svc, int timeout)
        {
            // -1 is the "not set" marker, and the binding then keeps its own defaults.
            if (timeout != -1)
            {
                BasicHttpBinding binding = svc.Endpoint.Binding as BasicHttpBinding;
                // The value is in milliseconds; for example, 30000 gives a 30-second send and
                // receive timeout.
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, timeout);

                binding.SendTimeout = timeSpan;
                binding.ReceiveTimeout = timeSpan;
            }
        }

        /// <summary>
        /// Resolves the Qlm License Server URL for performing further calls. Uses caching so that url resolution occurs only once
        /// </summary>
        /// <param name="url">A <see cref="String"/> object containing the url.</param>
        /// <param name="webProxy">The web proxy to use</param>
        /// <param name="useCaching">Cache the value using an internal dictionary of redirect URL</param> 
        /// <param name="redirectUrl">A <c>String</c> object containing the redirected URL.</param>
        /// <param name="errorMessage">An error message that explains the failure of the function to redirect the URL.</param>
        /// <returns>A Boolean value indicating whether page redirection happened. Returns <c>true</c> if a redirect happened; otherwise false.</returns>
        public static bool RedirectUrl(string url, IWebProxy webProxy, bool useCaching, 
                                            ref string redirectUrl, out string errorMessage)
        {
            errorMessage = String.Empty;
            HttpWebResponse httpWebResponse = null;

            try
            {
                var unredirectedUrl = url;

                // Strips the 5-character "?wsdl" suffix so that the probe requests the service
                // page and not its description.
                if (unredirectedUrl != null && unredirectedUrl.EndsWith("?wsdl", StringComparison.OrdinalIgnoreCase))
                {
                    unredirectedUrl = unredirectedUrl.Substring(0, unredirectedUrl.Length - 5);
                }

                // An asmx endpoint is probed with "?op=empty" so that a plain page is fetched. The
                // response URI is then compared against this exact string.
                if (unredirectedUrl != null && unredirectedUrl.EndsWith("asmx", StringComparison.OrdinalIgnoreCase))
                {
                    unredirectedUrl = unredirectedUrl + "?op=empty";
                }

                // Check the cached response of URL redirection
                bool isCacheAvailable = useCaching && cacheRedirectUrls.TryGetValue(WebUtility.UrlEncode(url), out redirectUrl);
                
                if (isCacheAvailable)
                {
                    return !(string.IsNullOrEmpty(redirectUrl));
                }

                var req = (HttpWebRequest)WebRequest.Create(unredirectedUrl);

                if (webProxy != null)
                {
                    req.Proxy = webProxy;
                }
                else
                {
                    // With no proxy given, the probe bypasses any system proxy instead of falling
                    // back to the default.
                    req.Proxy = GlobalProxySelection.GetEmptyWebProxy();
                }

                httpWebResponse = GetIntranetWebResponse(req);

                if (httpWebResponse != null)
                {
                    // Check if it is a redirect page
                    if (!httpWebResponse.ResponseUri.ToString().Equals(unredirectedUrl, StringComparison.OrdinalIgnoreCase))
                    {
                        string urlFragment = string.Empty;

                        int pos = unredirectedUrl.LastIndexOf('/');

                        bool isPosOK = pos != -1;

                        if (isPosOK)
                        {
                            // The last path segment, including the query, is removed from the
                            // response URI to leave the server prefix. If the request ends in
                            // "/svc/Qlm.asmx?op=empty", the fragment is "/Qlm.asmx?op=empty", and
                            // that text is cut from the redirected URI wherever it occurs.
                            urlFragment = unredirectedUrl.Substring(pos);

                            if (urlFragment == MessageKeys.Resolve(27817))
                            {
                                urlFragment = string.Empty;
                            }
                        }

                        redirectUrl = string.IsNullOrEmpty(urlFragment) ? httpWebResponse.ResponseUri.ToString() : httpWebResponse.ResponseUri.ToString().Replace(urlFragment, ""); // get the prefix for the URL
                                        
                        // Store in cache
                        if (useCaching)
                        {
                            // TryAdd keeps the first value stored for a key. The cache is static
                            // and never expires, so a resolution is shared by all instances for
                            // the life of the process.
                            cacheRedirectUrls.TryAdd(WebUtility.UrlEncode(url), redirectUrl);
                        }

                        return true;
                    }
                    else
                    {
                        if (useCaching)
                        {
                            // Non-redirects are cached too, so later calls skip the probe. A
                            // failure that throws caches nothing and is retried next time.
                            cacheRedirectUrls.TryAdd(WebUtility.UrlEncode(url), string.Empty);
                        }
                    }
                }
            }
            catch (WebException e)
            {
                errorMessage = e.Message;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    // The response is always closed, including on early return after a redirect,
                    // which frees the connection.
                    httpWebResponse.Close();
                }
            }
            return false;
        }


        /// <summary>
        /// Get the response of an HTTP web request. When the server answers with a permanent redirect (HTTP 308),
        /// the URL given in the Location header is requested instead.
        /// </summary>
        /// <param name="httpWebRequest">The http web request.</param>
        /// <returns><c>HttpWebResponse</c>. The response of the request or of the redirected request.</returns>
        private static HttpWebResponse GetIntranetWebResponse(HttpWebRequest httpWebRequest)
        {
            HttpWebResponse httpWebResponse = null;

            try
            {
                httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (WebException we)
            {
                var response = we.Response as HttpWebResponse;

                // Only HTTP 308 is followed, and only one hop. Any other WebException propagates
                // to the caller's catch.
                if ((response != null) && (response.StatusCode == System.Net.HttpStatusCode.PermanentRedirect))
                {
                    string header = response.Headers[HttpResponseHeader.Location];
                    response.Close();

                    // The follow-up request is built fresh from the Location header and takes the
                    // first request's Proxy.
                    var newWebRequest = (HttpWebRequest)WebRequest.Create(header);
                    newWebRequest.Proxy = httpWebRequest.Proxy;

                    httpWebResponse = (HttpWebResponse)newWebRequest.GetResponse();
                }
                else
                {
                    throw;
                }
            }

            return (httpWebResponse);
        }

        private void InitializeCommunicationTimeout(QlmLicenseLib.QlmWebService.QlmService svc)
        {
            // -1 leaves the client's existing timeout untouched.
            if (timeout != -1)
            {
                QlmServiceUtils.SetTimeout(svc, timeout);
            }
        }

        /// <summary>
        /// Read the stored proxy settings for the given key.
        /// </summary>
        public void ReadProxySettings(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }

            try
            {
                // The variable name is the guid followed by a fixed suffix. A missing variable
                // returns null, and the resulting exception is swallowed, so existing settings
                // stay as they were.
                string proxySettings = Environment.GetEnvironmentVariable(guid + MessageKeys.Resolve(28410));

                if (proxySettings.Length > 0)
                {
                    proxySettings = QlmUtils.DecryptString(proxySettings, CyreRen.Properties.Settings.Default.DefaultCommunicationKey, Encoding.UTF8);

                    // Layout is useProxy;user;domain;password, optionally followed by host;port.
                    // Fewer than 4 fields are ignored.
                    string[] settings = proxySettings.Split(new char[] { ';' }, StringSplitOptions.None);

                    if (settings.Length >= 4)
                    {
                        useProxy = Convert.ToBoolean(settings[0]);
                        proxyUser = settings[1];
                        proxyDomain = settings[2];
                        proxyPwd = settings[3];

                        // Host and port are read only when there are exactly 6 fields. A bad port
                        // leaves useProxyHost true and the host set, but keeps the previous port.
                        if (settings.Length == 6)
                        {
                            // Parsing the port is isolated so that a bad value does not undo the
                            // four fields already read.
                            try
                            {
                                useProxyHost = true;
                                proxyHost = settings[4];
                                proxyPort = Convert.ToInt32(settings[5].Trim(), 10);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Configures the communication protocol that should be used for connecting a QLM License Server.
        /// Transport layer security replaces secure socket layer to provide security and privacy over the transport layer stream.
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool TLSEnabled = false;

            if (communicationProtocolType == 0)
            {
                // Zero means let the operating system pick the protocol and skips all the flag
                // checks below.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            else
            {
                if (IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls))
                {
                    // The first matching protocol replaces whatever was set before; each later
                    // match is OR-ed in. The result is exactly the selected set, not the selected
                    // set added to the previous global value.
                    if (TLSEnabled)
                    {
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                    }

                    EventLogger.Log(4, 632, MessageKeys.Resolve(26947), string.Format(MessageKeys.Resolve(27037), (object)ServicePointManager.SecurityProtocol));

                    TLSEnabled = true;
                }

                if (IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls11))
                {
                    if (TLSEnabled)
                    {
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                    }

                    TLSEnabled = true;
                }

                if (IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls12))
                {
                    if (TLSEnabled)
                    {
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }

                    TLSEnabled = true;
                }

                if (IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls13))
                {
                    if (TLSEnabled)
                    {
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls13;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    }

                    TLSEnabled = true;
                }
            }
        }


        /// <summary>
        /// Check for bit flags when selecting TLS protocol
        /// </summary>
        internal static bool IsProtocolFlagSet(int param, int flag)
        {
            bool retValue = false;
            // True when param holds every bit of flag, or when param holds no bits outside flag.
            // For example, with Tls12 = 3072 and Tls11 = 768, param 3840 matches both flags
            // through the first test. The second test also matches any param whose bits all lie
            // inside flag.
            if ((param & flag) == flag || (param & flag) == param)
            {
                retValue = true;
            }
            return retValue;
        }

        #region QlmServiceCommunication Customization .Net Core

        /// <summary>
        /// Needed for .Net Core calls
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }

        /// <summary>
        ///  Needed for .Net Core calls
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="guid"></param>
        /// <param name="enableHttpHeaders"></param>
        /// <returns>The URL to use for the web service calls</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            string retValue = webServiceUrl;

            IWebProxy proxy = null;

            EventLogger.Log(4, 55, MessageKeys.Resolve(26110), string.Format(MessageKeys.Resolve(24827), webServiceUrl));

            // Stored settings are loaded first and override any proxy properties set on this
            // instance when a matching variable exists.
            ReadProxySettings(guid);

            // Setup Proxy
            if (UseProxy || UseProxyHost)
            {
                EventLogger.Log(4, 56, MessageKeys.Resolve(26110), "InitializeCommunicationNetCore - BasicHttpBinding");

                // The explicit host is used only when UseProxyHost is set; UseProxy alone falls
                // back to the system proxy.
                if (!String.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    proxy = new WebProxy(proxyHost, proxyPort);

                    EventLogger.Log(4, 57, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore - BasicHttpBinding: {0} - proxyHost:{0} - proxyPort:{0}", proxyHost, proxyPort));
                }
                else
                {
                    // Step 1- provide the system wide default proxy
                    proxy = WebUtils.GetWebProxy();
                    EventLogger.Log(4, 58, MessageKeys.Resolve(26110), "InitializeCommunicationNetCore - BasicHttpBinding: Initialized!");
                }

                // Credentials for proxy
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    NetworkCredential proxyCredentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    proxy.Credentials = proxyCredentials;

                    EventLogger.Log(4, 59, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore - CreateProxyCredentials: Done User=>{0}, Domain=>{1}", proxyUser, proxyDomain));
                }
            }

            if (enableRedirectUrl)
            {
                EventLogger.Log(4, 60, MessageKeys.Resolve(26110), "InitializeCommunicationNetCore: Calling EnableRedirectUrl");

                // A non-empty redirectUrl field skips the network probe and is used as is.
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    string url = String.Empty;
                    string errorMessage = String.Empty;

                    bool success = RedirectUrlNetCore(webServiceUrl, proxy, EnableLicenseServerRedirectCaching,
                                                                    ref url, out errorMessage);

                    if (success)
                    {
                        // redirect url provided
                        retValue = url;
                        EventLogger.Log(4, 61, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore: webServiceUrl: {0}", url));
                    }

                    // The error is logged even when nothing was redirected; the original URL is
                    // then kept.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        // there was some error message so display it for debugging purposes
                        EventLogger.Log(2, 62, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore: ErrorMessage: {0}", errorMessage));
                    }
                }
                else
                {
                    retValue = redirectUrl;
                    EventLogger.Log(4, 63, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore: Using redirectUrl: {0}", redirectUrl));
                }
            }

            if (EnableDRSite)
            {
                // by default urls are never resolved. This will enable DR Site redirection
                string url = drRedirector.RedirectorUrlCheck(redirectorUrl, retValue, false, EnableLicenseServerRedirectCaching);

                if (!string.IsNullOrEmpty(url))
                {
                    retValue = url;
                    EventLogger.Log(4, 64, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore: drSite: {0}", url));
                }
            }

            if (enableHttpHeaders)
            {
                try
                {
                    // using forms based authentication
                    if ((webServiceCredentials != null) && (webServiceCredentials.wsWebAuthentication == EWebAuthentication.EForms))
                    {
                        EventLogger.Log(4, 67, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore: wsUserName: {0}", webServiceCredentials.wsUserName));
                    }
                    else
                    {
                        if (enableClientLanguageDetection)
                        {
                            if (String.IsNullOrEmpty(CultureName))
                            {
                                CultureName = Culture.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                            }
                        }

                        EventLogger.Log(4, 68, MessageKeys.Resolve(26110), string.Format("InitializeCommunicationNetCore: cultureName: {0}", CultureName));
                    }
                }
                catch
                {
                }
            }

            // This repeats the culture default outside the header block, so CultureName gets
            // filled even when enableHttpHeaders is false.
            if (enableClientLanguageDetection && string.IsNullOrEmpty(CultureName))
            {
                CultureName = Culture.ToString(System.Threading.Thread.CurrentThread.CurrentCulture);
                EventLogger.Log(4, 65, MessageKeys.Resolve(26110), string.Format(MessageKeys.Resolve(29727), CultureName));
            }

            EventLogger.Log(4, 66, MessageKeys.Resolve(26110), string.Format(MessageKeys.Resolve(29809), retValue));

            return (retValue);
        }

        /// <summary>
        /// Support calls to QLM License Server from .Net Core
        /// </summary>
        /// <returns>Dictionary of http headers</returns>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            // Header names compare case-insensitively, matching how HTTP treats them. An explicit
            // CultureName is sent even with detection turned off.
            Dictionary<string, string> ret = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (!string.IsNullOrEmpty(CultureName))
            {
                ret.Add(MessageKeys.Resolve(30414), CultureName);
            }
            else if (enableClientLanguageDetection)
            {
                ret.Add(MessageKeys.Resolve(30414), Culture.ToString(System.Threading.Thread.CurrentThread.CurrentCulture));
            }

            // must use forms based credentials
            if ((webServiceCredentials != null) && (webServiceCredentials.wsWebAuthentication == EWebAuthentication.EForms))
            {
                if (!string.IsNullOrEmpty(webServiceCredentials.wsUserName))
                {
                    ret.Add("X-QlmUserName", webServiceCredentials.wsUserName);
                }

                if (!string.IsNullOrEmpty(webServiceCredentials.wsUserPwd))
                {
                    ret.Add("X-QlmUserPassword", webServiceCredentials.wsUserPwd);
                }
            }

            DateTimeOffset nowDT = DateTimeOffset.Now;

            TimeSpan offset = nowDT.Offset;

            // The local UTC offset in seconds, for example 7200 at UTC+2 and -18000 at UTC-5.
            // Nothing is sent at UTC, so an absent header means zero.
            double secs = offset.TotalSeconds;

            if (secs != 0)
            {
                ret.Add("X-QlmServerSecs", secs.ToString(MessageKeys.Resolve(29123)));
            }

            return ret;
        }

        /// <summary>
        /// .Net Core version of GetWebProxy
        /// </summary>
        /// <returns>Web proxy configured</returns>
        public IWebProxy GetNetCoreProxy()
        {
            IWebProxy proxy = null;

            // Setup Proxy
            if (UseProxy || UseProxyHost)
            {
                // Same proxy rules as InitializeCommunicationNetCore, without reading stored
                // settings; null means no proxy was requested.
                if (!String.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    proxy = new WebProxy(proxyHost, proxyPort);
                }
                else
                {
                    proxy = WebUtils.GetWebProxy();
                }

                // Credentials for proxy
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    ICredentials proxyCredentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    proxy.Credentials = proxyCredentials;
                }

            }

            return (proxy);
        }

        /// <summary>
        /// .Net Core version of GetCredentials
        /// </summary>
        /// <returns></returns>
        public NetworkCredential GetNetCoreCredentials()
        {
            NetworkCredential networkCredential = null;

            if (webServiceCredentials != null)
            {
                // Only Windows authentication produces a credential; forms authentication goes
                // through the headers instead.
                if (webServiceCredentials.wsWebAuthentication == EWebAuthentication.EWindows)
                {
                    networkCredential = new NetworkCredential(webServiceCredentials.wsUserName, webServiceCredentials.wsUserPwd, webServiceCredentials.entUserDomain);
                }
            }

            return (networkCredential);
        }

        /// <summary>
        /// .Net Core version of RedirectURL
        /// </summary>
        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, 
                            ref string redirectUrl, out string errorMessage)
        {
            errorMessage = String.Empty;
            HttpWebResponse httpWebResponse = null;

            try
            {
                string unredirectedUrl = url;

                // A null url throws here and is reported through errorMessage with a false return.
                if (!unredirectedUrl.EndsWith(MessageKeys.Resolve(29586)))
                {
                    unredirectedUrl = unredirectedUrl + MessageKeys.Resolve(29586);
                }

                unredirectedUrl = unredirectedUrl + MessageKeys.Resolve(29675);

                // Check the cached response of URL redirection
                bool isCacheAvailable = useCaching && cacheRedirectUrls.TryGetValue(WebUtility.UrlEncode(url), out redirectUrl);

                if (isCacheAvailable)
                {
                    return !(String.IsNullOrEmpty(redirectUrl));
                }

                var req = (HttpWebRequest)WebRequest.Create(unredirectedUrl);

                if (webProxy != null)
                {
                    req.Proxy = webProxy;
                }
                else
                {
                    req.Proxy = GlobalProxySelection.GetEmptyWebProxy();
                }

                httpWebResponse = GetIntranetWebResponse(req);

                if (httpWebResponse != null)
                {
                    // Check if it is a redirect page
                    if (!httpWebResponse.ResponseUri.ToString().Equals(unredirectedUrl, StringComparison.OrdinalIgnoreCase))
                    {
                        string urlFragment = string.Empty;

                        int pos = unredirectedUrl.LastIndexOf('/');

                        bool isPosOK = pos != -1;

                        if (isPosOK)
                        {
                            urlFragment = unredirectedUrl.Substring(pos);

                            if (urlFragment == MessageKeys.Resolve(29186))
                            {
                                urlFragment = string.Empty;
                            }
                        }

                        redirectUrl = string.IsNullOrEmpty(urlFragment) ? httpWebResponse.ResponseUri.ToString() : httpWebResponse.ResponseUri.ToString().Replace(urlFragment, ""); // get the prefix for the URL

                        // Trailing slashes are trimmed so that the caller can append paths without
                        // doubling them.
                        redirectUrl = redirectUrl.TrimEnd('/');
                        
                        // Store in cache. created redirected url
                        if (useCaching)
                        {
                            cacheRedirectUrls.TryAdd(WebUtility.UrlEncode(url), redirectUrl);
                        }

                        return true;
                    }
                    else
                    {
                        if (useCaching)
                        {
                            cacheRedirectUrls.TryAdd(WebUtility.UrlEncode(url), string.Empty);
                        }
                    }
                }
            }
            catch (WebException e)
            {
                errorMessage = e.Message;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }

            return false;
        }

        #endregion

        #region Various .Net and .Net Core Secondary functions

        /// <summary>
        /// .Net Core version of GetTimeout
        /// </summary>
        /// <param name="defaultTimeoutMs">Default timeout</param>
        /// <returns>Timeout value in milliseconds</returns>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Any non-positive Timeout, including the -1 "not set" marker, yields the default of
            // 100000 ms, that is 100 seconds.
            int communicationTimeoutMs = (Timeout > 0) ? Timeout : defaultTimeoutMs;
            return communicationTimeoutMs;
        }

        #endregion
    }
}
