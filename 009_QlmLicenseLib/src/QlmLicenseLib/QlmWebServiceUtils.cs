using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Text;

using System.Threading;
using System.Security.Cryptography;
using QlmAspService;
using System.ServiceModel.Security;
using QlmLicenseLib;
using System.Collections.Concurrent;

namespace QlmLicenseLib
{
    /// <summary>
    /// Utils to configure webservice connection
    /// </summary>
    [Serializable]
    public class QlmWebServiceUtils
    {
        private const string THIS_MODULE = "QlmWebServiceUtils";
        private WebServiceCredentials webServiceCredentials;
        private bool enableDRSite;
        private string redirectorUrl;
        public static QlmSoapHeader soapExtension = null;
        /// <summary>
        /// This is shared by all instances. An empty value means "checked, no redirect", and
        /// entries are never removed.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();
        private bool useNewEncryption;
        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        private bool useProxy;
        private bool useProxyHost;
        /// <summary>
        /// 80 is the port used when the store gives no valid port.
        /// </summary>
        private int proxyPort = 80;

        public QlmWebServiceUtils()
        {
            try
            {
                // This stops requests from sending "Expect: 100-continue" and waiting for the
                // server's go-ahead. The setting is process-wide. Errors are ignored so
                // construction never fails.
                ServicePointManager.Expect100Continue = false;
            }
            catch { }
        }

        internal string ProtectArgument(string theArg, string md5key, Encoding encoding)
        {
            // UTC ticks are appended to every protected argument, so the same argument encrypts
            // differently on each call and the other side can read when it was made.
            DateTime theDT = DateTime.UtcNow;
            
            if (encryptArgs && useNewEncryption)
            {
                return IsLangResource.GetResource_New(theArg + "!" + theDT.Ticks, md5key);
            }
            else if(encryptArgs)
            {
                return IsLangResource.GetResource(SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()) + "!" + 
                    md5key + "!" + theArg + "!" + 
                    theDT.Ticks,
                    SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()), encoding);
            }
            // When EncryptArgs is false, the argument goes out unchanged.
            return theArg;
        }

        internal bool TryUnprotectArgument(string source, string palette, Encoding encoding,
            ref string output, ref string errorMessage)
        {
            bool isDecrypted = false;
            try
            {
                // Empty or null input counts as success with an empty result, so no decryption is
                // attempted.
                if (string.IsNullOrEmpty(source))
                {
                    output = string.Empty;
                    return true;
                }

                if (useNewEncryption)
                {
                    string unCryptResult_New = IsLangResource.SetResource_New(source, palette);
                    // The new format is "arg!ticks", and the text before the last '!' is returned
                    // as the argument.
                    int lastSep = unCryptResult_New.LastIndexOf('!');
                    output = lastSep >= 0 ? unCryptResult_New.Substring(0, lastSep) : unCryptResult_New;
                    isDecrypted = true;
                    return isDecrypted;
                }

                string unCryptResult = IsLangResource.SetResource(source, SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()), encoding);
                string[] vals = unCryptResult.Split('!');
                // The first field must equal the shared secret, and the second must equal the
                // caller's palette. Otherwise the text is rejected and isDecrypted stays false.
                if (vals[0] == SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()))
                {
                    if (vals[1] != palette)
                    {
                        errorMessage = Resources.ResDecryptionFailed;
                        return false;
                    }
                    // The decrypted text has the form "secret!palette!arg!ticks", so the loop
                    // starts after the first two fields and stops before the last one, the
                    // timestamp. The '!' characters that belonged to the argument itself are put
                    // back. For example, "s!p!a!b!638000" yields "a!b".
                    for (int i = 2, J = vals.Length - 1; i < J; i++)
                    {
                        // The text is appended to whatever output already holds, so callers pass
                        // it in empty.
                        output = output + vals[i];
                        if (i < J - 1)
                            output = output + "!";
                    }
                    isDecrypted = true;
                }
                else
                    errorMessage = string.Format(Resources.ResDecryptionFormatError, source);
            }
            catch (Exception ex)
            {
                // Any exception is reported through errorMessage rather than thrown, and the
                // method then returns false.
                errorMessage = string.Format(Resources.ResErrorValidatingRequest, ex.Message);
            }
            return isDecrypted;
        }

        public string CommunicationEncryptionKey
        {
            get { return communicationEncryptionKey; }
            set { communicationEncryptionKey = value; }
        }
        private string communicationEncryptionKey = "YOUR_COMMUNICATION_ENCRYPTION_KEY";

        public string AdminEncryptionKey
        {
            get { return adminEncryptionKey; }
            set { adminEncryptionKey = value; }
        }
        private string adminEncryptionKey = "";

        public string FloatingDbPassword
        {
            get { return floatingDbPassword; }
            set { floatingDbPassword = value; }
        }
        private string floatingDbPassword = "";

        /// <summary>
        /// The Proxy User field.
        /// </summary>
        public string ProxyUser
        {
            get { return proxyUser; }
            set { proxyUser = value; }
        }

        /// <summary>
        /// The Proxy Password field.
        /// </summary>
        public string ProxyPassword
        {
            get { return proxyPwd; }
            set { proxyPwd = value; }
        }

        /// <summary>
        /// The Proxy Domain.
        /// </summary>
        public string ProxyDomain
        {
            get { return proxyDomain; }
            set { proxyDomain = value; }
        }

        /// <summary>
        /// The Proxy Host.
        /// </summary>
        public string ProxyHost
        {
            get { return proxyHost; }
            set { proxyHost = value; }
        }

        /// <summary>
        /// The Proxy Port.
        /// </summary>
        public int ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; }
        }

        /// <summary>
        /// Gets or sets the use proxy.
        /// </summary>
        /// <value>The use proxy.</value>
        public bool UseProxy
        {
            get { return useProxy; }
            set { useProxy = value; }
        }

        /// <summary>
        /// Gets or sets the use proxy host.
        /// </summary>
        /// <value>The use proxy host.</value>
        public bool UseProxyHost
        {
            get { return useProxyHost; }
            set { useProxyHost = value; }
        }

        /// <summary>
        /// The timeout field.
        /// </summary>
        private int timeout = -1;
        /// <summary>
        /// The Timeout in milliseconds.
        /// </summary>
        public int Timeout { get { return timeout; } set { timeout = value; } }
        
        /// <summary>
        /// Enable redirect by URL
        /// </summary>
        public bool enableRedirectUrl = true;
        private string redirectUrl = string.Empty;

        /// <summary>
        /// Enable/disable Redirect caching. Caching allows to avoid creating and opening 
        /// a webrequest each time Client executes an action.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            get { return enableLicenseServerRedirectCaching; }
            set { enableLicenseServerRedirectCaching = value; }
        }
        private bool enableLicenseServerRedirectCaching = true;

        /// <summary>
        /// Redirection utility for DR connections.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();

        /// <summary>
        /// Enable or disable language detection at client side.
        /// </summary>
        private bool enableClientLanguageDetection = true;
        /// <summary>
        /// If there are cultures available, Try to detect the language at client side.
        /// </summary>
        public bool EnableClientLanguageDetection
        {
            get { return enableClientLanguageDetection; }
            set { enableClientLanguageDetection = value; }
        }

        /// <summary>
        /// The CultureName field.
        /// </summary>
        private string cultureName = string.Empty;
        /// <summary>
        /// The culture name can set when detecting language at client side. 
        /// </summary>
        public string CultureName
        {
            get { return cultureName; }
            set { cultureName = value; }
        }

        /// <summary>
        /// Defines if caller arguments must be encrypted.
        /// </summary>
        private bool encryptArgs = true;

        /// <summary>
        /// The light site client ip address field.
        /// </summary>
        private string clientIpAddress = string.Empty;

        public string ClientIpAddress { get { return clientIpAddress; } set {
                clientIpAddress = value; } }

        public WebServiceCredentials WSCredentials
        {
            get { return webServiceCredentials; }
            set { webServiceCredentials = value; }
        }

        /// <summary>
        /// Enables DR Site logic.
        /// DR Site property will fetch the active URL and use the active site as the endpoint using the QlmPingHttp
        /// as the way to tell what sites are up and running.
        /// </summary>
        public bool EnableDRSite
        {
            get { return enableDRSite; }
            set { enableDRSite = value; }
        }

        /// <summary>
        /// The URL of the site with the RedirectSiteUrls.ini file.
        /// </summary>
        public string RedirectorUrl
        {
            get { return redirectorUrl; }
            set { redirectorUrl = value; }
        }

        /// <summary>
        /// Encrypt method arguments.
        /// </summary>
        public bool EncryptArgs
        {
            get { return encryptArgs; }
            set { encryptArgs = value; }
        }

        /// <summary>
        /// The type of communication to use for WCF connections.
        /// </summary>
        private int communicationProtocolType;
        public int CommunicationProtocolType
        {
            get
            {
                return communicationProtocolType;
            }
            set { communicationProtocolType = value; }
        }

        /// <summary>
        /// Initialize the QLM Service proxy.
        /// Configures proxy props and net casting
        /// </summary>
        /// <param name="svc">a svc obj.</param>
        /// <param name="guid">a license guid</param>
        public void InitializeCommunication(QlmWebService.QlmService svc, string guid)
        {
            InitializeCommunication(svc, guid, true);
        }

        /// <summary>
        /// Initialize the QLM Service proxy
        /// Configures proxy props and net casting
        /// </summary>
        /// <param name="svc">a svc obj.</param>
        /// <param name="guid">a license guid</param>
        public void InitializeCommunication(QlmWebService.QlmService svc, string guid, bool enableSoapExtension)
        {
            BasicHttpBinding binding = null;
            IWebProxy proxy = null;
            if (UseProxy)
            {
                QlmLicense.LogEvent(EventLogEntryType.Information, 5, THIS_MODULE, string.Format("InitializeCommunication using a proxy."));
                binding = svc.Endpoint.Binding as BasicHttpBinding;

                if (binding != null)
                {
                    //All calls to localhost will not be routed through the proxy
                    binding.BypassProxyOnLocal = false;
                    //Check if Host is blank use System Proxy 
                    if (string.IsNullOrEmpty(ProxyHost))
                    {
                        //Use Default Search proxy at client side
                        proxy = System.Net.WebRequest.DefaultWebProxy;
                        binding.UseDefaultWebProxy = true;
                        QlmLicense.LogEvent(EventLogEntryType.Information, 10, THIS_MODULE, string.Format("Using system defined proxy."));
                    }
                    else
                    {
                        UriBuilder urib = new UriBuilder(ProxyHost);
                        urib.Port = ProxyPort;
                        binding.ProxyAddress = urib.Uri;
                        binding.UseDefaultWebProxy = false;
                        //User Defined Proxy
                        proxy = new WebProxy(ProxyHost, ProxyPort);
                        QlmLicense.LogEvent(EventLogEntryType.Information, 15, THIS_MODULE, string.Format("Setting proxy to: {0} at port {1}", ProxyHost, ProxyPort));
                    }

                    if (ProxyUser != null && ProxyUser.Length > 0)
                    {
                        // This is how we indicate that we need to use proxy user credentials.
                        binding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;

                        //Set username at Svc
                        svc.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", ProxyDomain, ProxyUser);
                        svc.ClientCredentials.UserName.Password = ProxyPassword;

                        QlmLicense.LogEvent(EventLogEntryType.Information, 20, THIS_MODULE, string.Format("Setting proxy user to: {0} at domain {1}", ProxyUser, ProxyDomain));

                        //Update proxy credentials
                        NetworkCredential credentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                        // For the system default proxy, this sets credentials on a proxy object
                        // shared by the process.
                        proxy.Credentials = credentials;
                    }
                    else
                    {
                        QlmLicense.LogEvent(EventLogEntryType.Information, 25, THIS_MODULE, string.Format("Proxy user was not configured."));
                    }
                }
            }

            // This runs after the proxy block and replaces its security mode with
            // TransportCredentialOnly. Windows authentication therefore wins when both are
            // configured.
            if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EWindows)
            {
                QlmLicense.LogEvent(EventLogEntryType.Information, 30, THIS_MODULE, string.Format("Using Windows Authentication."));
                // This assumes a BasicHttpBinding. Any other binding type gives null here, and the
                // next line throws.
                binding = svc.Endpoint.Binding as BasicHttpBinding;

                // This is how we indicate that we need to use Windows authentication.
                binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;

                // Here we setup the Windows user
                svc.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", webServiceCredentials.Domain, webServiceCredentials.User);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.User, webServiceCredentials.Password, webServiceCredentials.Domain);
            }

            if (enableRedirectUrl)
            {
                QlmLicense.LogEvent(EventLogEntryType.Information, 35, THIS_MODULE, string.Format("RedirectURL enabled."));
                string realUrl = string.Empty;
                string errorMessage;
                // The current endpoint is probed through the same proxy. On failure, the endpoint
                // keeps its address.
                if (RedirectUrl(svc.Endpoint.Address.ToString(), proxy, EnableLicenseServerRedirectCaching, ref realUrl, out errorMessage))
                {
                    QlmLicense.LogEvent(EventLogEntryType.Information, 40, THIS_MODULE, string.Format("RedirectURL updating endpoint to: {0}", realUrl));
                    //update svc path
                    svc.Endpoint.Address = new EndpointAddress(realUrl);
                }
                else
                {
                    QlmLicense.LogEvent(EventLogEntryType.Warning, 50, THIS_MODULE, string.Format("RedirectURL updating endpoint to: {0}. Error: {1}", realUrl, errorMessage));
                }
            }

            // DR lookup comes after redirection, so an active DR URL replaces any redirected
            // address.
            if (EnableDRSite)
            {
                string activeURL = drRedirector.GetActiveUrl(redirectorUrl, svc.Url, false, EnableLicenseServerRedirectCaching);

                if (!string.IsNullOrEmpty(activeURL))
                {
                    QlmLicense.LogEvent(EventLogEntryType.Information, 41, THIS_MODULE, string.Format("ActiveURL updating endpoint to: {0}", activeURL));
                    svc.Endpoint.Address = new EndpointAddress(activeURL);
                }
            }

            // This is applied after any address changes, because those replace only the endpoint
            // address and leave the binding's timeouts alone.
            SetTimeout(svc, Timeout);

            if (enableSoapExtension)
            {
                try
                {
                    if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EForms)
                    {
                        // soapExtension is static, so one header object is shared by every
                        // instance and thread. Each call overwrites its user, password and
                        // culture.
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmSoapHeader();
                        }

                        soapExtension.User = webServiceCredentials.User;
                        soapExtension.Password = webServiceCredentials.Password;
                    }
                    else
                    {
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmSoapHeader();
                        }

                        //Include the user and password fields in the soap request
                        soapExtension.User = string.Empty;
                        soapExtension.Password = string.Empty;

                        // The culture falls back to the calling thread's culture when none is set.
                        // In the Forms branch, the culture is left as it was.
                        if (string.IsNullOrEmpty(CultureName))
                        {
                            soapExtension.CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                        }
                        else
                        {
                            soapExtension.CultureName = CultureName;
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Set the service timeout with the defined Timeout
        /// Timeouts remains default when Timeout property is -1
        /// </summary>
        /// <param name="svc"></param>
        /// <param name="Timeout"></param>
        private void SetTimeout(QlmAspService.QlmServiceSoapClient svc, int Timeout)
        {
            if (Timeout != -1)
            {
                BasicHttpBinding binding = svc.Endpoint.Binding as BasicHttpBinding;
                TimeSpan timeout = new TimeSpan(0, 0, 0, 0, Timeout);
                binding.OpenTimeout = timeout;
                binding.SendTimeout = timeout;
            }
        }

        /// <summary>
        /// Redirect a URL if there is a redirection and return the real URL.
        /// </summary>
        /// <param name="url"></param>
        /// <param name="webProxy"></param>
        /// <returns></returns>
        public static bool RedirectUrl(string url, System.Net.IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            HttpWebResponse response = null;

            //Response handler was added to include redirection for Ping service
            try
            {
                //Creates a URL for using a GET request to test the web site

                //Prepare Ping URL for APS and ASMx WebServices.
                if (url.ToLower().EndsWith(".asmx"))
                {
                    // Both service styles are probed at the same "/PingHttp" path under the
                    // endpoint address.
                    url += "/PingHttp";
                }
                else
                {
                    url += "/PingHttp";
                }

                if (useCaching)
                {
                    // The cache is keyed by the lowercased ping URL. A cached empty string records
                    // "no redirect", which returns false without any network call.
                    if (cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    {
                        return !string.IsNullOrEmpty(redirectUrl);
                    }
                    
                }

                //Create and initializes an HttpWebRequest
                var req = (HttpWebRequest)WebRequest.Create(url);

                //Define the proxy used for the request. If proxy is null use default credentianls
                if (webProxy == null)
                {
                    req.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    req.Proxy = webProxy;
                }

                //Gets the HttpWebResponse for in response for the Http request. Response Handler was added to include redirection.
                response = GetResponse(req);

                if (response != null)
                {
                    // A differing response URI means the ping request was redirected. The
                    // comparison ignores case.
                    if (String.Compare(response.ResponseUri.AbsoluteUri, url, true) != 0)
                    {
                        string extraValue = string.Empty;

                        //Get the url end from the url that creates the exception. For example for Default.aspx, TestRedirection.asmx, Default.aspx
                        int lastIndex = url.LastIndexOf('/');
                        if (lastIndex != -1)
                        {
                            extraValue = url.Substring(lastIndex);
                            if (extraValue.Contains("."))
                            {
                                extraValue = string.Empty;
                            }
                        }

                        //Trim the url end (Default.aspx, WcfRedirectionTest.svc, SoapService.asmx) from the redirect url. 
                        redirectUrl = string.IsNullOrEmpty(extraValue) ? response.ResponseUri.AbsoluteUri : response.ResponseUri.AbsoluteUri.Replace(extraValue, String.Empty);
                        if (useCaching)
                        {
                            // TryAdd keeps the first value stored for a key, so a later redirect
                            // to a different address does not replace it for the life of the
                            // process.
                            cacheRedirectUrls.TryAdd(url.ToLower(), redirectUrl);
                        }
                        return true;
                    }
                    else if (useCaching)
                    {
                        cacheRedirectUrls.TryAdd(url.ToLower(), string.Empty);
                    }
                }
            }
            catch (WebException ex)
            {
                // Network and other failures are returned as text and the method returns false. In
                // that case the caller leaves the endpoint unchanged.
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                //If server is momentarily down, error 500 is returned but page uri is still the same, 
                //just return the Response has finisehd.
                errorMessage = ex.Message;
            }
            finally
            {
                if (response != null)
                {
                    // The response is closed on every path, including the early returns above, so
                    // the connection is released.
                    response.Close();
                }
            }
            return false;
        }

        private static HttpWebResponse GetResponse(HttpWebRequest req)
        {
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException wex)
            {
                //When Server returns HTTPStatus.RedirectMethod HTTPStatus.PermanentRedirect
                var resp = (HttpWebResponse)wex.Response;
                // Only 308 is followed by hand here, with a new request to the Location header.
                // Any other error status is rethrown to the caller.
                if (resp != null && resp.StatusCode == HttpStatusCode.PermanentRedirect)
                {
                    var newReq = (HttpWebRequest)WebRequest.Create(resp.Headers["Location"]);
                    newReq.Proxy = req.Proxy;
                    resp.Close();

                    //The next request will automatically follow redirects
                    response = (HttpWebResponse)newReq.GetResponse();
                }
                else
                {
                    if (resp != null)
                    {
                        resp.Close();
                    }
                    throw wex;
                }
            }

            return response;
        }

        private void SetTimeout(QlmWebService.QlmService svc)
        {
            if (timeout != -1)
            {
                svc.Timeout = timeout;
            }
        }

        /// <summary>
        /// Load Proxy Credentials from isstore for the specified license.
        /// </summary>
        /// <param name="guid">A valid license</param>
        public void ReadProxySettings(string guid)
        {
            if (string.IsNullOrEmpty(guid))
            {
                return;
            }
            try
            {
                // Stored data has the form "useProxy;user;domain;password" with an optional
                // ";host;port". With exactly 4 fields, only the proxy switch and login are loaded.
                // With 6 fields, host and port are loaded as well. Any other count past 4 ignores
                // the host part.
                string rawData = IsStore.ReadData(guid + ".proxy");
                if (rawData.Length > 0)
                {
                    rawData = IsLangResource.SetResource(rawData, SecureTextComposer.SecureTextToString(SecureTextComposer.GetSecureText()), Encoding.Unicode);
                    char[] separator = new char[] { ';' };
                    string[] values = rawData.Split(separator);
                    if (values.Length >= 4)
                    {
                        useProxy = Convert.ToBoolean(values[0]);
                        proxyUser = values[1];
                        proxyDomain = values[2];
                        proxyPwd = values[3];
                        if (values.Length == 6)
                        {
                            try
                            {
                                // useProxyHost and the host are set before the port is parsed. A
                                // bad port therefore leaves them set and keeps the previous port
                                // (80 by default).
                                useProxyHost = true;
                                proxyHost = values[4];
                                proxyPort = Convert.ToInt32(values[5].Trim());
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Sets the security protocols used for web requests from the given protocol flags.
        /// A value of 0 uses the system default.
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool firstValueSet = false;
            // Zero hands protocol choice back to the operating system. ServicePointManager is
            // process-wide, so this call affects every request in the process.
            if (communicationProtocolType == 0)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            else
            {
                // The flag numbers equal the SecurityProtocolType values Tls (192), Tls11 (768),
                // Tls12 (3072) and Tls13 (12288), so the caller passes those values OR'd together.
                if (IsFlagSet(communicationProtocolType, 192))
                {
                    // The first matching protocol replaces the process-wide setting, and each
                    // later match is OR'd in. The result is the exact set that was requested
                    // rather than an addition to the previous global value.
                    if (firstValueSet)
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                    }

                    QlmLicense.LogEvent(EventLogEntryType.Information, 632, THIS_MODULE, string.Format("communicationProtocolType={0}.", ServicePointManager.SecurityProtocol));
                    firstValueSet = true;
                }

                if (IsFlagSet(communicationProtocolType, 768))
                {
                    if (firstValueSet)
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                    }

                    firstValueSet = true;
                }

                if (IsFlagSet(communicationProtocolType, 3072))
                {
                    if (firstValueSet)
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }

                    firstValueSet = true;
                }

                if (IsFlagSet(communicationProtocolType, 12288))
                {
                    if (firstValueSet)
                    {
                        ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13;
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    }

                    firstValueSet = true;
                }
            }
        }

        /// <summary>
        /// Returns true when value holds every bit of flag, or when every bit of value lies inside
        /// flag. For example, (3072, 192) gives false, (3264, 192) gives true and (64, 192) gives
        /// true.
        /// </summary>
        internal static bool IsFlagSet(int value, int flag)
        {
            if ((value & flag) == value || (value & flag) == flag)
            {
                return true;
            }
            return false;
        }

        #region .NetCore Communication Methods

        /// <summary>
        /// Initialize the communication for .NetCore HttpClient.
        /// Maps WindowsForms InitializeCommunication functionality.
        /// </summary>
        /// <param name="webServiceUrl">Base URL of the web service</param>
        /// <param name="guid">License GUID for reading proxy settings</param>
        /// <returns>The configured service URL (may be redirected)</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }

        /// <summary>
        /// Initialize the communication for .NetCore HttpClient with optional headers.
        /// </summary>
        /// <param name="webServiceUrl">Base URL of the web service</param>
        /// <param name="guid">License GUID for reading proxy settings</param>
        /// <param name="enableHttpHeaders">Whether to enable HTTP headers configuration</param>
        /// <returns>The configured service URL (may be redirected)</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            string finalUrl = webServiceUrl;
            IWebProxy proxy = null;

            QlmLicense.LogEvent(EventLogEntryType.Information, 55, THIS_MODULE, string.Format("InitializeCommunicationNetCore starting for URL: {0}", webServiceUrl));

            // Configure proxy
            ReadProxySettings(guid);
            if (UseProxy || UseProxyHost)
            {
                QlmLicense.LogEvent(EventLogEntryType.Information, 56, THIS_MODULE, string.Format("InitializeCommunicationNetCore using proxy."));
                // The explicit host is used only when UseProxyHost is set. Otherwise the system
                // default proxy is used, which may also come from UseProxy alone.
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    proxy = new WebProxy(proxyHost, proxyPort);
                    QlmLicense.LogEvent(EventLogEntryType.Information, 57, THIS_MODULE, string.Format("Setting proxy to: {0} at port {1}", proxyHost, proxyPort));
                }
                else
                {
                    proxy = System.Net.WebRequest.DefaultWebProxy;
                    QlmLicense.LogEvent(EventLogEntryType.Information, 58, THIS_MODULE, string.Format("Using system default proxy."));
                }

                // Login credentials are attached only when UseProxy is on and a user name exists.
                // They go on the proxy object, which for the default proxy is shared by the
                // process.
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    NetworkCredential proxyCredentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    proxy.Credentials = proxyCredentials;
                    QlmLicense.LogEvent(EventLogEntryType.Information, 59, THIS_MODULE, string.Format("Setting proxy user to: {0} at domain {1}", proxyUser, proxyDomain));
                }
            }

            // Handle redirect URL
            if (enableRedirectUrl)
            {
                QlmLicense.LogEvent(EventLogEntryType.Information, 60, THIS_MODULE, string.Format("RedirectURL enabled for NetCore."));
                // The redirect probe runs only while no redirect URL is held on this instance.
                // After that, the held URL is reused.
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    string realUrl = string.Empty;
                    string errorMessage;
                    if (RedirectUrlNetCore(webServiceUrl, proxy, EnableLicenseServerRedirectCaching, ref realUrl, out errorMessage))
                    {
                        finalUrl = realUrl;
                        QlmLicense.LogEvent(EventLogEntryType.Information, 61, THIS_MODULE, string.Format("RedirectURL updating endpoint to: {0}", realUrl));
                    }
                    // The error is logged even when a redirect was found. An empty message means
                    // the probe itself succeeded.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        QlmLicense.LogEvent(EventLogEntryType.Warning, 62, THIS_MODULE, "RedirectUrl Response: " + errorMessage);
                    }
                }
                else
                {
                    finalUrl = redirectUrl;
                    QlmLicense.LogEvent(EventLogEntryType.Information, 63, THIS_MODULE, string.Format("Using cached redirect URL: {0}", redirectUrl));
                }
            }

            // Handle DR Site
            if (EnableDRSite)
            {
                // DR site lookup runs after redirect handling, so an active DR URL overrides the
                // redirected one.
                string activeURL = drRedirector.GetActiveUrl(redirectorUrl, finalUrl, false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(activeURL))
                {
                    finalUrl = activeURL;
                    QlmLicense.LogEvent(EventLogEntryType.Information, 64, THIS_MODULE, string.Format("DR Site: ActiveURL updating endpoint to: {0}", activeURL));
                }
            }

            // Configure HTTP headers for soap headers equivalent
            if (enableHttpHeaders)
            {
                try
                {
                    // Forms credentials are not stored here. GetNetCoreHttpHeaders adds them to
                    // each request.
                    if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EForms)
                    {
                        // Forms authentication headers will be set per-request
                        QlmLicense.LogEvent(EventLogEntryType.Information, 67, THIS_MODULE, string.Format("Forms authentication configured. User: {0}", webServiceCredentials.User));
                    }
                    else
                    {
                        // Set culture for non-forms auth
                        if (enableClientLanguageDetection && string.IsNullOrEmpty(CultureName))
                        {
                            CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                        }
                        QlmLicense.LogEvent(EventLogEntryType.Information, 68, THIS_MODULE, string.Format("HTTP headers configured with culture: {0}", CultureName));
                    }
                }
                catch
                {
                    // Ignore HTTP header configuration errors
                }
            }

            // Set culture name for header
            if (enableClientLanguageDetection && string.IsNullOrEmpty(CultureName))
            {
                CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                QlmLicense.LogEvent(EventLogEntryType.Information, 65, THIS_MODULE, string.Format("Culture name set to: {0}", CultureName));
            }

            QlmLicense.LogEvent(EventLogEntryType.Information, 66, THIS_MODULE, string.Format("InitializeCommunicationNetCore completed. Final URL: {0}", finalUrl));
            return finalUrl;
        }

        /// <summary>
        /// Gets the HTTP headers to be used with HttpClient for .NetCore.
        /// </summary>
        /// <returns>Dictionary of HTTP headers</returns>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // Culture header
            if (!string.IsNullOrEmpty(CultureName))
            {
                headers["X-QLM-Culture"] = CultureName;
            }
            else if (enableClientLanguageDetection)
            {
                headers["X-QLM-Culture"] = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            }

            // Credentials for Forms authentication
            if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EForms)
            {
                // User and password headers are added only for Forms authentication, and only when
                // each value is non-empty.
                if (!string.IsNullOrEmpty(webServiceCredentials.User))
                {
                    headers["X-QLM-User"] = webServiceCredentials.User;
                }
                if (!string.IsNullOrEmpty(webServiceCredentials.Password))
                {
                    headers["X-QLM-Password"] = webServiceCredentials.Password;
                }
            }

            // UTC offset
            double offset = System.DateTimeOffset.Now.Offset.TotalMinutes;
            // The offset is sent in whole minutes, for example 330 for UTC+05:30 or -300 for
            // UTC-05:00. The header is left out when the machine runs at UTC.
            if (offset != 0)
            {
                headers["X-QLM-UtcOffset"] = offset.ToString("0");
            }

            return headers;
        }

        /// <summary>
        /// Gets the NetworkCredential for Windows authentication in .NetCore.
        /// </summary>
        /// <returns>NetworkCredential or null if Windows auth not configured</returns>
        public NetworkCredential GetNetCoreCredentials()
        {
            if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EWindows)
            {
                return new NetworkCredential(webServiceCredentials.User, webServiceCredentials.Password, webServiceCredentials.Domain);
            }
            return null;
        }

        /// <summary>
        /// Gets the IWebProxy configured for .NetCore HttpClient.
        /// </summary>
        /// <returns>IWebProxy or null if no proxy configured</returns>
        public IWebProxy GetNetCoreProxy()
        {
            if (UseProxy || UseProxyHost)
            {
                IWebProxy proxy;
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    proxy = new WebProxy(proxyHost, proxyPort);
                }
                else
                {
                    proxy = WebRequest.DefaultWebProxy;
                }

                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    NetworkCredential proxyCredentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    proxy.Credentials = proxyCredentials;
                }

                return proxy;
            }
            return null;
        }

        /// <summary>
        /// Redirect a URL for .NetCore. Similar to RedirectUrl but uses HttpClient-compatible approach.
        /// </summary>
        /// <param name="url">URL to check for redirection</param>
        /// <param name="webProxy">Proxy to use (can be null)</param>
        /// <param name="useCaching">Whether to use caching</param>
        /// <param name="redirectUrl">Output redirect URL</param>
        /// <param name="errorMessage">Output error message</param>
        /// <returns>True if redirect was found, false otherwise</returns>
        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            HttpWebResponse response = null;

            try
            {
                // Prepare Ping URL for WCF REST services
                string pingUrl = url;
                if (!pingUrl.EndsWith("/"))
                {
                    pingUrl += "/";
                }
                pingUrl += "Ping";

                // This cache is keyed by the lowercased service URL and not by the ping URL. It
                // shares its dictionary with RedirectUrl, whose keys end in "/PingHttp", so the
                // two methods use separate entries.
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                {
                    return !string.IsNullOrEmpty(redirectUrl);
                }

                var req = (HttpWebRequest)WebRequest.Create(pingUrl);

                if (webProxy == null)
                {
                    req.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    req.Proxy = webProxy;
                }

                response = GetResponse(req);

                if (response != null)
                {
                    if (String.Compare(response.ResponseUri.AbsoluteUri, pingUrl, true) != 0)
                    {
                        string extraValue = string.Empty;
                        int lastIndex = pingUrl.LastIndexOf('/');
                        if (lastIndex != -1)
                        {
                            extraValue = pingUrl.Substring(lastIndex);
                            if (extraValue.Contains("."))
                            {
                                extraValue = string.Empty;
                            }
                        }

                        redirectUrl = string.IsNullOrEmpty(extraValue) ? response.ResponseUri.AbsoluteUri : response.ResponseUri.AbsoluteUri.Replace(extraValue, String.Empty);
                        
                        // Remove trailing / to be consistent with the original behavior
                        redirectUrl = redirectUrl.TrimEnd('/');
                        
                        if (useCaching)
                        {
                            cacheRedirectUrls.TryAdd(url.ToLower(), redirectUrl);
                        }
                        return true;
                    }
                    else if (useCaching)
                    {
                        cacheRedirectUrls.TryAdd(url.ToLower(), string.Empty);
                    }
                }
            }
            catch (WebException ex)
            {
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Gets timeout in milliseconds for HttpClient.
        /// </summary>
        /// <param name="defaultTimeoutMs">Default timeout if not configured</param>
        /// <returns>Timeout in milliseconds</returns>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Zero and negative values, including the -1 default, fall back to the default. The
            // default of 100000 ms is 100 seconds.
            return Timeout > 0 ? Timeout : defaultTimeoutMs;
        }

        #endregion
    }
}
