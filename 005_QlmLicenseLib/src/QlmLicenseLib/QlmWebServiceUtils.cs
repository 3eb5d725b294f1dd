/*
 * Prepares client-side communication with a license web service. It holds proxy, credential,
 * timeout, culture, encryption and redirect settings, and either applies them to a service client
 * (InitializeCommunication) or hands them out piece by piece for a .NET Core caller
 * (InitializeCommunicationNetCore plus the GetNetCore helpers). Both paths work in the same order:
 * proxy first, then an optional HTTP probe that discovers a redirected endpoint, then the DR
 * redirector, then headers or timeout. Redirect probe results live in a static dictionary shared
 * by all instances, and the SOAP header object is static too, so one instance's settings can reach
 * another. ReadProxySettings loads stored proxy values, ApplyArgumentEncryption encrypts argument
 * strings, and TryReadRedirectData decrypts and unpacks them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Threading;

namespace QlmLicenseLib
{

    /// <summary>
    /// QlmWebServiceUtils Class 
    /// Implemetation of help class for QlmService
    /// </summary>
    [Serializable]
	
    public class QlmWebServiceUtils
    {

        /// <summary>
        /// ReadProxySettings overwrites user, domain and password together whenever the stored
        /// record has at least four fields.
        /// </summary>
        private string proxyUser;

        private string proxyPwd;

        private string proxyDomain;

        private string proxyHost;

        private const string THIS_MODULE = "QlmWebServiceUtils";

        /// <summary>
        /// Used only when an explicit proxy host is configured. ReadProxySettings replaces it when
        /// the stored record carries six fields.
        /// </summary>
        private int proxyPort = 80;

        /// <summary>
        /// Turns on the proxy branch of InitializeCommunication. On the .NET Core path it also
        /// decides whether proxy user credentials are attached.
        /// </summary>
        private bool useProxy = false;

        /// <summary>
        /// Set to true by ReadProxySettings only when the stored record has six fields. On the .NET
        /// Core path it selects an explicit WebProxy over the system default proxy.
        /// </summary>
        private bool useProxyHost = false;

        /// <summary>
        /// Static, so one header object is shared by every instance. InitializeCommunication
        /// creates it lazily and overwrites its user and password on each call that enables the
        /// header.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;

        /// <summary>
        /// Picks the authentication mode. Windows auth sets binding and network credentials, forms
        /// auth sends user name and password in the SOAP header or HTTP headers, and null means
        /// neither.
        /// </summary>
        private WebServiceCredentials webServiceCredentials = null;

        // Redirect properties
        public bool enableRedirectUrl = true;

        /// <summary>
        /// Passed to the DR redirector when EnableDRSite is true.
        /// </summary>
        private string redirectorUrl;

        /// <summary>
        /// When not empty, InitializeCommunicationNetCore uses this URL directly and skips the HTTP
        /// redirect probe.
        /// </summary>
        private string redirectUrl = String.Empty;

        /// <summary>
        /// Enables the DR lookup, which runs after the redirect probe and can replace its result.
        /// </summary>
        private bool enableDRSite = false;

        /// <summary>
        /// Passed to both redirect probes and to the DR redirector so earlier lookups can be
        /// reused.
        /// </summary>
        private bool enableLicenseServerRedirectCaching = true;
        /// <summary>
        /// Static and thread-safe, shared by all instances for the life of the process. Keys are
        /// lower-cased URLs. An empty value records that a probe found no redirect, so that URL is
        /// not probed again.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Per-instance redirector, used only when EnableDRSite is true.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();

        /// <summary>
        /// Stored for callers only. ConfigureCommunicationProtocol takes its own argument and does
        /// not read this field.
        /// </summary>
        private int communicationProtocolType = 0;

        /// <summary>
        /// Milliseconds; -1 means unset. When unset, binding and service timeouts are left
        /// unchanged and GetTimeoutNetCore falls back to its default.
        /// </summary>
        private int timeout = -1;

        /// <summary>
        /// When true, an empty CultureName is filled from the current thread's culture on the .NET
        /// Core path.
        /// </summary>
        private bool enableClientLanguageDetection = true;

        /// <summary>
        /// Empty means unset. InitializeCommunicationNetCore may fill it once, and the value then
        /// stays on this instance.
        /// </summary>
        private string cultureName = String.Empty;

        /// <summary>
        /// Selects the SecurityUtils format in ApplyArgumentEncryption and TryReadRedirectData
        /// instead of the machine-key format.
        /// </summary>
        private bool useNewEncryption = false;

        /// <summary>
        /// When false, ApplyArgumentEncryption returns values unchanged.
        /// </summary>
        private bool encryptArgs = true;

        /// <summary>
        /// Default key loaded from the string resource table when the object is created.
        /// </summary>
        private string communicationEncryptionKey = StringResourceLookup.GetString(58787);

        private string adminEncryptionKey = "";

        private string floatingDbPassword = "";

        private string clientIpAddress = String.Empty;

        public QlmWebServiceUtils()
        {
            // Any exception from this setup call is swallowed, so creating the object cannot fail
            // because of it.
            try
            {
                SecurityUtils.EnableSecurityProvider(false);
            }
            catch { }
        }

        /// <summary>
        /// Produces the text to send for one argument, in one of three formats chosen by the two
        /// flags. With new encryption, the value, a separator and the current tick count are
        /// encrypted with the caller's key. Otherwise the machine-derived key, caller key, value
        /// and ticks are joined by the separator and encrypted with the machine key. With
        /// EncryptArgs false the value passes through.
        /// </summary>
        internal string ApplyArgumentEncryption(string value, string key, Encoding encoding)
        {
            string text;
            string result;

            // The tick count is read once, so each payload carries a single timestamp. Because it
            // changes with the clock, the same value yields different input to the cipher over
            // time.
            DateTime now = ClockProvider2.GetNow();
            if (encryptArgs && useNewEncryption)
            {
                text = value + StringResourceLookup.GetString(58575) + now.Ticks.ToString();
                result = SecurityUtils.EncryptString(text, key);
            }
            else if (encryptArgs)
            {
                // TryReadRedirectData's legacy path checks the first field against the machine key
                // and the second against the caller key before taking the value.
                text = CipherKeyFactory.GetKey(MachineInfoProvider.GetMachineInfo())
                    + StringResourceLookup.GetString(58575) + key
                    + StringResourceLookup.GetString(58575) + value
                    + StringResourceLookup.GetString(58575) + now.Ticks.ToString();
                // On this path the machine-derived key, not the caller key, is the cipher key; the
                // caller key only travels inside the payload.
                result = TextEncryptor.Encrypt(text, CipherKeyFactory.GetKey(MachineInfoProvider.GetMachineInfo()), encoding);
            }
            else
            {
                result = value;
            }
            return result;
        }

        /// <summary>
        /// Turns an encrypted argument string back into cleanValue. It returns false with error set
        /// on a key mismatch, a bad format or any exception. A null or empty input succeeds with an
        /// empty result and no decryption.
        /// </summary>
        internal bool TryReadRedirectData(string encryptedValue, string key, Encoding encoding, ref string cleanValue, ref string error)
        {
            string[] args;
            string text;
            int last;
            bool success = false;

            try
            {
                text = String.Empty;

                if (String.IsNullOrEmpty(encryptedValue))
                {
                    cleanValue = String.Empty;
                    return true;
                }

                // The new format is decrypted with the caller's key rather than the machine key.
                if (useNewEncryption)
                {
                    text = SecurityUtils.DecryptString(encryptedValue, key);
                    // Everything from the last '!' on is dropped, so a payload that itself
                    // contains '!' is kept whole on this path.
                    int lastSep = text.LastIndexOf('!');
                    cleanValue = lastSep >= 0 ? text.Substring(0, lastSep) : text;
                    success = true;
                }
                else
                {
                    // Legacy format: decrypted with the machine-derived key and split on '!' into
                    // fields, keeping empty fields so positions stay fixed.
                    text = Decryptor.Decrypt(encryptedValue, CipherKeyFactory.GetKey(MachineInfoProvider.GetMachineInfo()), encoding);
                    args = text.Split('!', StringSplitOptions.None);

                    // The first field must equal this machine's key. Otherwise the input is
                    // reported as badly formatted and success stays false.
                    if (args[0] == CipherKeyFactory.GetKey(MachineInfoProvider.GetMachineInfo()))
                    {
                        // Input with fewer than two fields makes this index throw, and the catch
                        // below turns that into an argument error.
                        if (args[1] != key)
                        {
                            error = ErrorMessages.ArgumentKeyMismatch;
                            return false;
                        }

                        // Fields from index 2 up to, but not including, the last one are rejoined
                        // with the resource separator, and the last field is dropped. For
                        // "m!k!a!b!t", last is 4, so a and b become a + separator + b. With
                        // exactly three fields the loop does not run, and cleanValue stays as
                        // passed in while success is still true.
                        last = args.Length - 1;
                        for (int i = 2; i < last; i++)
                        {
                            // cleanValue is appended to, so any text the caller passed in stays in
                            // front of the result.
                            cleanValue = cleanValue + args[i];

                            if (i < last - 1)
                            {
                                cleanValue = cleanValue + StringResourceLookup.GetString(57347);
                            }
                        }
                        success = true;
                    }
                    else
                    {
                        error = String.Format(ErrorMessages.InvalidArgumentFormat, encryptedValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Decryption or indexing failures end here with success false and the exception
                // message in error.
                error = String.Format(ErrorMessages.ArgumentErrorFormat, ex.Message);
            }
            return success;
        }

        /// <summary>
        /// Gets or sets the encryption key for communication arguments
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get
            {
                string _communicationEncryptionKey;

                _communicationEncryptionKey = this.communicationEncryptionKey;

                return _communicationEncryptionKey;
            }
            set
            {
                this.communicationEncryptionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption key for admin arguments
        /// </summary>
        public string AdminEncryptionKey
        {
            get
            {
                string _adminEncryptionKey;

                _adminEncryptionKey = this.adminEncryptionKey;

                return _adminEncryptionKey;
            }
            set
            {
                this.adminEncryptionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the password that protects the release of floating licenses from the license server network.
        /// </summary>
        public string FloatingDbPassword
        {
            get
            {
                string _floatingDbPassword;

                _floatingDbPassword = this.floatingDbPassword;

                return _floatingDbPassword;
            }
            set
            {
                this.floatingDbPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the proxy user
        /// </summary>
        public string ProxyUser
        {
            get
            {
                string _proxyUser;

                _proxyUser = this.proxyUser;

                return _proxyUser;
            }
            set
            {
                this.proxyUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the proxy password
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                string _proxyPwd;

                _proxyPwd = this.proxyPwd;

                return _proxyPwd;
            }
            set
            {
                this.proxyPwd = value;
            }
        }

        /// <summary>
        /// Gets or sets the proxy domain
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                string _proxyDomain;

                _proxyDomain = this.proxyDomain;

                return _proxyDomain;
            }
            set
            {
                this.proxyDomain = value;
            }
        }

        /// <summary>
        /// Gets or sets the proxy host
        /// </summary>
        public string ProxyHost
        {
            get
            {
                string _proxyHost;

                _proxyHost = this.proxyHost;

                return _proxyHost;
            }
            set
            {
                this.proxyHost = value;
            }
        }

        /// <summary>
        /// Gets or sets the proxy port
        /// </summary>
        public int ProxyPort
        {
            get
            {
                int _proxyPort;

                _proxyPort = this.proxyPort;

                return _proxyPort;
            }
            set
            {
                this.proxyPort = value;
            }
        }

        /// <summary>
        /// Gets or sets the useProxy
        /// </summary>
        public bool UseProxy
        {

            get
            {
                bool _useProxy;

                _useProxy = this.useProxy;

                return _useProxy;
            }
            set
            {
                this.useProxy = value;
            }
        }

        /// <summary>
        /// Gets or sets the useProxyHost
        /// </summary>
        public bool UseProxyHost
        {

            get
            {
                bool _useProxyHost;

                _useProxyHost = this.useProxyHost;

                return _useProxyHost;
            }
            set
            {
                this.useProxyHost = value;
            }
        }

        /// <summary>
        /// Gets or sets the user related timeout
        /// </summary>
        public int Timeout
        {
            get
            {
                int _timeout;

                _timeout = this.timeout;

                return _timeout;
            }
            set
            {
                this.timeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the client language detection
        /// </summary>
        public bool EnableClientLanguageDetection
        {
            get
            {
                bool _enableClientLanguageDetection;

                _enableClientLanguageDetection = this.enableClientLanguageDetection;

                return _enableClientLanguageDetection;
            }
            set
            {
                this.enableClientLanguageDetection = value;
            }
        }

        /// <summary>
        /// Gets or sets the CultureName
        /// </summary>
        public string CultureName
        {

            get
            {
                string _cultureName;

                _cultureName = this.cultureName;

                return _cultureName;
            }
            set
            {
                this.cultureName = value;
            }
        }

        /// <summary>
        /// Gets or sets the client ipaddress
        /// </summary>
        public string ClientIpAddress
        {

            get
            {
                string _clientIpAddress;

                _clientIpAddress = this.clientIpAddress;

                return _clientIpAddress;
            }
            set
            {
                this.clientIpAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the WSCredentials
        /// </summary>
        public WebServiceCredentials WSCredentials
        {

            get
            {
                WebServiceCredentials _webServiceCredentials;

                _webServiceCredentials = this.webServiceCredentials;

                return _webServiceCredentials;
            }
            set
            {
                this.webServiceCredentials = value;
            }


        }

        /// <summary>
        /// Gets or sets DR site enabling flag.
        /// </summary>
        public bool EnableDRSite
        {
            get
            {
                bool _enableDRSite;

                _enableDRSite = this.enableDRSite;

                return _enableDRSite;
            }
            set
            {
                this.enableDRSite = value;

            }
        }

        /// <summary>
        /// Gets or sets the redirector URL
        /// </summary>
        public string RedirectorUrl
        {

            get
            {
                string _redirectorUrl;

                _redirectorUrl = this.redirectorUrl;

                return _redirectorUrl;
            }
            set
            {
                this.redirectorUrl = value;
            }


        }

        /// <summary>
        /// Gets or sets the EnableLicenseServerRedirectCaching flag.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            get
            {
                bool _enableLicenseServerRedirectCaching;

                _enableLicenseServerRedirectCaching = this.enableLicenseServerRedirectCaching;

                return _enableLicenseServerRedirectCaching;
            }
            set
            {
                this.enableLicenseServerRedirectCaching = value;

            }
        }

        /// <summary>
        /// Gets or sets the EncryptArgs flag.
        /// </summary>
        public bool EncryptArgs
        {
            get
            {
                bool _encryptArgs;

                _encryptArgs = this.encryptArgs;

                return _encryptArgs;
            }
            set
            {
                this.encryptArgs = value;

            }
        }


        /// <summary>
        /// Gets or sets the communication protocol type
        /// </summary>
        public int CommunicationProtocolType
        {

            get
            {
                return this.communicationProtocolType;
            }

            set
            {
                this.communicationProtocolType = value;
            }
        }

        /// <summary>
        /// Initialize the QlmService web service
        /// </summary>
        /// <param name="svc"></param>
        /// <param name="guid"></param> 
        public void InitializeCommunication(QlmLicenseLib.QlmWebService.QlmService svc, string guid)
        {
            // Defaults to sending the SOAP header.
            InitializeCommunication(svc, guid, true);
        }

        /// <summary>
        /// Initialize the QlmService web service
        /// </summary>
        /// <param name="svc"></param>
        /// <param name="guid"></param>
        /// <param name="enableSoapExtension"></param>
        public void InitializeCommunication(QlmLicenseLib.QlmWebService.QlmService svc, string guid, bool enableSoapExtension)
        {
            // Applies settings to the service client in a fixed order: proxy, Windows credentials,
            // redirect probe, DR redirector, timeout, then the SOAP header. Each redirect step
            // rewrites the endpoint address, so the DR result wins when both succeed.
            UriBuilder uri = null;
            NetworkCredential credentials = null;

            string regRedUrl;                       // The url which is returned by the redirect check
            bool isRedirectUrlOk;                // Is it OK ?
            string errorMessage = null;             // If not we store here the possible error message
            BasicHttpBinding httpBinding = null;
            IWebProxy webProxy = null;

            // Should the proxy settings be used?
            if (UseProxy)
            {
                DiagnosticLogger.LogEntry(4, 5, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(64950)));

                // Proxy settings apply only when the endpoint binding is a BasicHttpBinding.
                // Otherwise this block does nothing and webProxy stays null for the redirect
                // probe.
                httpBinding = svc.Endpoint.Binding as BasicHttpBinding;

                if ((httpBinding != null))
                {
                    httpBinding.BypassProxyOnLocal = false;

                    // No host means the system default proxy. webProxy is kept so the redirect
                    // probe below goes through the same proxy.
                    if (String.IsNullOrEmpty(ProxyHost))
                    {
                        webProxy = WebRequest.DefaultWebProxy;
                        httpBinding.UseDefaultWebProxy = true;

                        DiagnosticLogger.LogEntry(4, 10, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(64889)));
                    }
                    else
                    {
                        // UriBuilder parses the host string, and the configured port then replaces
                        // whatever port it parsed.
                        uri = new UriBuilder(ProxyHost);
                        uri.Port = ProxyPort;

                        httpBinding.ProxyAddress = uri.Uri;
                        httpBinding.UseDefaultWebProxy = false;

                        webProxy = new WebProxy(ProxyHost, ProxyPort);

                        DiagnosticLogger.LogEntry(4, 15, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(64797), ProxyHost, ProxyPort));
                    }

                    if (!String.IsNullOrEmpty(ProxyUser))
                    {
                        // The security mode follows the endpoint scheme: HTTPS keeps transport
                        // security, while plain HTTP uses credential-only mode. Proxy Basic
                        // credentials are enabled in both cases.
                        httpBinding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                        httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        httpBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;

                        // The user name is built from domain and user through a resource format
                        // string.
                        svc.ClientCredentials.UserName.UserName = String.Format(StringResourceLookup.GetString(64831), ProxyDomain, ProxyUser);
                        svc.ClientCredentials.UserName.Password = ProxyPassword;

                        DiagnosticLogger.LogEntry(4, 20, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(64751), ProxyUser, ProxyDomain));

                        // The same account goes on webProxy so the HTTP redirect probe also
                        // authenticates to the proxy.
                        credentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                        webProxy.Credentials = credentials;
                    }
                    else
                    {
                        DiagnosticLogger.LogEntry(4, 25, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(62970)));
                    }
                }
            }

            // Windows authentication is applied even when no proxy is configured, and it overrides
            // the security mode set in the proxy block.
            if ((webServiceCredentials != null) && (webServiceCredentials.GetWebAuth() == EWebAuthentication.EWindows))
            {
                DiagnosticLogger.LogEntry(4, 30, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(62658)));

                httpBinding = svc.Endpoint.Binding as BasicHttpBinding;
                httpBinding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;

                svc.ClientCredentials.UserName.UserName = String.Format(StringResourceLookup.GetString(64831), webServiceCredentials.GetUserDomain(), webServiceCredentials.GetUserName());
                svc.ClientCredentials.UserName.Password = webServiceCredentials.GetUserPassword();
                // Both the user-name credentials and the Windows client credential are filled from
                // the same account.
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.GetUserName(), webServiceCredentials.GetUserPassword(), webServiceCredentials.GetUserDomain());
            }

            //After applied proxy settings,check if redirection flag is true
            if (enableRedirectUrl)
            {

                DiagnosticLogger.LogEntry(4, 35, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(62474)));

                //
                // In this step the web service is located by the RedirectUrl
                // 
                regRedUrl = String.Empty;
                // The probe starts from the endpoint's current address and uses the proxy chosen
                // above. On failure the endpoint is left unchanged and only a warning is logged.
                isRedirectUrlOk = RedirectUrl(svc.Endpoint.Address.ToString(), webProxy, EnableLicenseServerRedirectCaching, ref regRedUrl, out errorMessage);
                if (isRedirectUrlOk)
                {
                    // We got the redirect URL and it worked
                    DiagnosticLogger.LogEntry(4, 40, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(63084), regRedUrl));

                    svc.Endpoint.Address = new EndpointAddress(regRedUrl);
                }
                else
                {
                    // Redirect URL was not received propely
                    DiagnosticLogger.LogEntry(2, 50, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(62994), regRedUrl, errorMessage));
                }

            }

            if (EnableDRSite)
            {
                //
                // In this step the web service is located by the DR redirector
                // 
                regRedUrl = drRedirector.GetWebServiceUrl(redirectorUrl, svc.Url, false, EnableLicenseServerRedirectCaching);

                // A non-empty answer from the DR redirector replaces the endpoint, overriding any
                // redirect found above. An empty answer keeps the current endpoint.
                if (!String.IsNullOrEmpty(regRedUrl))
                {
                    // We got the redirect URL and it worked
                    DiagnosticLogger.LogEntry(4, 41, StringResourceLookup.GetString(64919), String.Format(StringResourceLookup.GetString(61892), regRedUrl));

                    svc.Endpoint.Address = new EndpointAddress(regRedUrl);
                }
            }

            //Apply timeout
            ApplyBindingTimeout(svc, Timeout);

            // Header setup failures are swallowed, so communication setup still completes.
            if (enableSoapExtension)
            {
                try
                {

                    // Forms authentication puts the account into the shared header. The culture is
                    // not touched on this branch, so it keeps whatever an earlier call set.
                    if (webServiceCredentials != null && webServiceCredentials.GetWebAuth() == EWebAuthentication.EForms)
                    {
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }
                        soapExtension.UserName = webServiceCredentials.GetUserName();
                        soapExtension.Password = webServiceCredentials.GetUserPassword();
                    }
                    else
                    {
                        // Without forms auth the shared header's credentials are cleared, so
                        // values set by an earlier forms-auth call are not sent.
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }
                        soapExtension.UserName = String.Empty;
                        soapExtension.Password = String.Empty;

                        // An explicit CultureName wins; otherwise the current thread's culture is
                        // sent.
                        if (String.IsNullOrEmpty(CultureName))
                        {
                            soapExtension.CultureName = Thread.CurrentThread.CurrentCulture.Name;
                        }
                        else
                        {
                            soapExtension.CultureName = CultureName;
                        }
                    }

                }
                catch { }
            }
        }

        /// <summary>
        /// Applies a millisecond timeout to both send and receive on a BasicHttpBinding, while -1
        /// leaves the binding defaults. For example, 30000 becomes a 30-second span.
        /// </summary>
        private void ApplyBindingTimeout(QlmAspService.QlmServiceSoapClient client, int timeoutMs)
        {
            BasicHttpBinding binding;
            TimeSpan span;

            if (timeoutMs != -1)
            {
                binding = client.Endpoint.Binding as BasicHttpBinding;
                span = new TimeSpan(0, 0, 0, 0, timeoutMs);

                binding.SendTimeout = span;
                binding.ReceiveTimeout = span;
            }
        }

        /// <summary>
        /// Returns the redirect URL to use based on a specified operation url.
        /// </summary>
        public static bool RedirectUrl(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // Probes the service URL over HTTP and reports a redirect when the final response URI
            // differs from the requested one. When caching is on, the outcome is cached per URL.
            // True is returned only when a non-empty redirect URL is produced.
            string lastSegment;
            int stringIndex = -1;
            bool success;
            HttpWebResponse webResponse = null;
            HttpWebRequest webRequest = null;
            errorMessage = string.Empty;

            webResponse = null;
            try
            {
                if (url.ToLower().Contains(StringResourceLookup.GetString(62100)))
                {
                    url = url + StringResourceLookup.GetString(62130);
                }
                else
                {
                    url = url + StringResourceLookup.GetString(62130);
                }

                //Try to get the redirect url from a local cache
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                {
                    // The cache key is the URL after the suffix is appended, lower-cased. A cached
                    // empty string means an earlier probe saw no redirect, so false comes back
                    // without a request. On a cache miss TryGetValue sets redirectUrl to null
                    // before the request is made.
                    success = !String.IsNullOrEmpty(redirectUrl);
                    return success;
                }

                webRequest = (HttpWebRequest)WebRequest.Create(url);

                // Without a proxy, the request sends the process's default credentials. With a
                // proxy, it relies on the credentials set on that proxy.
                if (webProxy == null)
                {
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    webRequest.Proxy = webProxy;
                }

                // HttpWebRequest follows ordinary redirects by default, so ResponseUri is the
                // final address. GetResponseEx adds a follow-up for a 308 answer.
                webResponse = GetResponseEx(webRequest);

                if (webResponse != null)
                {
                    // The comparison ignores case, so a URI that differs only in letter case is
                    // not treated as a redirect.
                    if (String.Compare(webResponse.ResponseUri.AbsoluteUri, url, true) != 0)
                    {
                        lastSegment = String.Empty;
                        stringIndex = url.LastIndexOf('/');

                        if (stringIndex != -1)
                        {
                            lastSegment = url.Substring(stringIndex);

                            if (lastSegment.EndsWith(StringResourceLookup.GetString(52474)))
                            {
                                lastSegment = String.Empty;
                            }
                        }

                        // Replace removes every occurrence of the segment in the final URI, not
                        // only the trailing one.
                        redirectUrl = lastSegment.Length == 0
                            ? webResponse.ResponseUri.AbsoluteUri
                            : webResponse.ResponseUri.AbsoluteUri.Replace(lastSegment, "");

                        //Store the url for a later use
                        if (useCaching)
                        {
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        }
                        success = true;
                        return success;
                    }
                    else if (useCaching)
                    {
                        // Recording the no-redirect outcome stops later calls from probing this
                        // URL again for the life of the process.
                        cacheRedirectUrls[url.ToLower()] = String.Empty;
                    }
                }
            }
            catch (WebException ex)
            {
                // Failures are not cached, so the next call probes again.
                errorMessage = ex.Message;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            finally
            {
                // The response is closed on every path, including the early returns above.
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
            success = false;
            return success;
        }

        /// <summary>
        /// Follows an HTTP 308 permanent redirect that the request did not follow by itself
        /// </summary>
        private static HttpWebResponse GetResponseEx(HttpWebRequest request)
        {
            // Returns the response for the request. When the server answers with status 308, it
            // reads the target from the resource-named header and issues one follow-up GET.
            string tempurl = String.Empty;

            HttpWebRequest tempWebRequest = null;
            HttpWebResponse webResponse = null;

            try
            {
                webResponse = (HttpWebResponse)request.GetResponse();
            }

            catch (WebException ex)
            {
                var errorResponse = (HttpWebResponse)ex.Response;

                // ex.Response is null for failures that produced no HTTP response, such as a name
                // resolution error, and those are rethrown below.
                if (errorResponse != null && errorResponse.StatusCode == HttpStatusCode.PermanentRedirect)
                {
                    tempurl = errorResponse.Headers.Get(StringResourceLookup.GetString(52935));
                    // The 308 response is closed before the follow-up request is made.
                    errorResponse.Close();
                    // The follow-up request takes the proxy and credentials of the original
                    // request, and a second 308 is thrown to the caller.
                    tempWebRequest = (HttpWebRequest)WebRequest.Create(tempurl);
                    tempWebRequest.Proxy = request.Proxy;
                    tempWebRequest.Credentials = request.Credentials;

                    webResponse = (HttpWebResponse)tempWebRequest.GetResponse();
                }
                else
                {
                    // Any other failure goes back to the caller, whose catch records the message.
                    throw ex;
                }
            }

            return webResponse;
        }

        /// <summary>
        /// Apply a timeout setting after verify it is not -1
        /// </summary>
        /// <param name="svc"></param>
        private void OnServiceTimeout(QlmLicenseLib.QlmWebService.QlmService svc)
        {
            // Uses the same -1 convention as ApplyBindingTimeout, applied to the service's own
            // Timeout property.
            if (timeout != -1)
            {
                svc.Timeout = timeout;
            }
        }

        /// <summary>
        /// Identifies the proxy environment used in a scope of a corportate network
        /// </summary>
        public void ReadProxySettings(string guid)
        {
            // A null or empty guid returns without change. The stored record is looked up under
            // the guid plus a resource suffix.
            if (String.IsNullOrEmpty(guid)) { return; }
            try
            {
                string proxyValues;
                string[] values;
                char[] delimChars = null;

                proxyValues = SettingsStore.ReadValue(guid + StringResourceLookup.GetString(51521));

                // An empty stored value leaves all proxy fields as they were. A null value throws
                // here and is swallowed by the outer catch.
                if (proxyValues.Length > 0)
                {
                    proxyValues = Decryptor.Decrypt(proxyValues, CipherKeyFactory.GetKey(MachineInfoProvider.GetMachineInfo()), KeyProvider.GetEncoding());

                    delimChars = new char[] { ';' };
                    // Fields are separated by ';' with empty entries kept, so positions stay
                    // fixed. A record such as "true;u;d;p;proxy;8080" yields six fields.
                    values = proxyValues.Split(delimChars, System.StringSplitOptions.None);

                    // Records with fewer than four fields are ignored. Convert.ToBoolean on the
                    // first field runs before any assignment, so a bad flag leaves every field
                    // unchanged.
                    if (values.Length >= 4)
                    {
                        useProxy =      Convert.ToBoolean(values[0]);
                        proxyUser =     values[1];
                        proxyDomain =   values[2];
                        proxyPwd =      values[3];

                        // Host and port are read only when there are exactly six fields. Five or
                        // seven fields keep the previous host settings.
                        if ((values.Length) == 6)
                        {
                            try
                            {
                                // useProxyHost and the host are set before the port is parsed, so
                                // a bad port leaves them set alongside the previous port.
                                useProxyHost =  true;
                                proxyHost =     values[4];
                                proxyPort =     Convert.ToInt32(values[5].Trim(), 10);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Configures the accepted communication security protocols
        /// based on .NET available transport security protocols 
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            // Sets the process-wide ServicePointManager.SecurityProtocol, which affects every
            // connection in the application, not just this instance. The first matched protocol
            // replaces the current value and each later match is ORed in. If nothing matches, the
            // setting is left as it was.
            bool communicationProtocolTypeSupported = false;
            bool useSystemDefault = communicationProtocolType == 0;

            if (useSystemDefault)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            else
            {
                // Flags are checked in the order TLS 1.0, 1.1, 1.2, 1.3. For 3840 (Tls11 768 |
                // Tls12 3072), the Tls check fails, Tls11 replaces the setting, and Tls12 is then
                // added, giving 3840.
                if (AreFlagsMatched(communicationProtocolType, (int)SecurityProtocolType.Tls))
                {

                    if (communicationProtocolTypeSupported)
                    {
                        ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls);
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls);
                    }

                    // Only the TLS 1.0 branch writes this log entry.
                    DiagnosticLogger.LogEntry(4, 632, StringResourceLookup.GetString(51488), String.Format(StringResourceLookup.GetString(50896), ServicePointManager.SecurityProtocol));
                    communicationProtocolTypeSupported = true;
                }

                if (AreFlagsMatched(communicationProtocolType, (int)SecurityProtocolType.Tls11))
                {

                    if (communicationProtocolTypeSupported)
                    {
                        ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11);
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls11);
                    }

                    communicationProtocolTypeSupported = true;
                }

                if (AreFlagsMatched(communicationProtocolType, (int)SecurityProtocolType.Tls12))
                {
                    if (communicationProtocolTypeSupported)
                    {
                        ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12);
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls12);
                    }

                    communicationProtocolTypeSupported = true;
                }

                // TLS 1.3 follows the same rule as the protocols above.
                if (AreFlagsMatched(communicationProtocolType, (int)SecurityProtocolType.Tls13))
                {

                    if (communicationProtocolTypeSupported)
                    {
                        ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls13);
                    }
                    else
                    {
                        ServicePointManager.SecurityProtocol = (SecurityProtocolType.Tls13);
                    }

                    communicationProtocolTypeSupported = true;
                }
            }
        }


        // ************************************************************************************
        // *****************              .Net Core Compatibility           *******************
        // ************************************************************************************

        /// <summary>
        /// Returns true when one of the two bit sets contains the other
        /// </summary>
        internal static bool AreFlagsMatched(int qlmCommProtocolDefs, int bufferToCompare)
        {
            // True when all bits of one mask are contained in the other. For a = 3840 and b =
            // Tls12 (3072), a & b = 3072 = b, so the result is true. For b = Tls (192), a & b = 0,
            // which equals neither value, so it is false. A zero first argument always matches.
            return (qlmCommProtocolDefs & bufferToCompare) == qlmCommProtocolDefs || (qlmCommProtocolDefs & bufferToCompare) == bufferToCompare;
        }

        /// <summary>
        /// Call this directly to configure the communication channel with the web service
        /// There are same arguments as in InitializeCommunication
        /// </summary>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            // Defaults to preparing header values.
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }

        /// <summary>
        /// Call this directly to configure the communication channel with the web service
        /// There are same arguments as in InitializeCommunication
        /// </summary>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            // Returns the URL the caller should use. It starts as the given URL and is replaced by
            // each lookup that succeeds.
            string webServiceUrl2 = String.Empty;
            IWebProxy webProxy = null;
            NetworkCredential credentials = null;
            string regRedUrl = String.Empty;
            bool isRedirectUrlOk;
            string errorMessage = null;

            //Store the web service Url
            webServiceUrl2 = webServiceUrl;
            webProxy = null;

            // Stored proxy settings are loaded just after this entry, before the proxy is built,
            // so a stored record overrides proxy values set through the properties.
            DiagnosticLogger.LogEntry(4, 55, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(56641), webServiceUrl));

            //Step 0 - Get the proxy settings
            ReadProxySettings(guid);

            //
            // Step 1 - Check if a Web Proxy needs to be applied
            //
            if (UseProxy || UseProxyHost)
            {
                DiagnosticLogger.LogEntry(4, 56, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(55698)));

                // An explicit WebProxy needs both a host and UseProxyHost. UseProxy alone selects
                // the system default proxy.
                if (!String.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    webProxy = new WebProxy(proxyHost, proxyPort);

                    DiagnosticLogger.LogEntry(4, 57, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(55742), proxyHost, proxyPort));
                }
                else
                {
                    webProxy = WebRequest.DefaultWebProxy;

                    DiagnosticLogger.LogEntry(4, 58, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(55648)));
                }

                // Credentials are attached only when UseProxy is true, so a proxy enabled only
                // through UseProxyHost gets no credentials here.
                if (UseProxy && !String.IsNullOrEmpty(proxyUser))
                {
                    credentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credentials;

                    DiagnosticLogger.LogEntry(4, 59, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(55570), proxyUser, proxyDomain));
                }
            }

            //
            // Step 2 - Locate the possible redirect endpoint
            //
            if (enableRedirectUrl)
            {
                DiagnosticLogger.LogEntry(4, 60, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(55545)));

                // A preset redirectUrl is used as-is and the probe is skipped.
                if (String.IsNullOrEmpty(redirectUrl))
                {
                    //
                    // In this step the web service is located by the RedirectUrl
                    // 
                    regRedUrl = String.Empty;
                    // A failed probe keeps the original URL. Any error message is only logged.
                    isRedirectUrlOk = RedirectUrlNetCore(webServiceUrl, webProxy, EnableLicenseServerRedirectCaching, ref regRedUrl, out errorMessage);
                    if (isRedirectUrlOk)
                    {
                        // We got the redirect URL and it worked
                        webServiceUrl2 = regRedUrl;
                        DiagnosticLogger.LogEntry(4, 61, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(55455), regRedUrl));
                    }

                    if (!String.IsNullOrEmpty(errorMessage))
                    {
                        DiagnosticLogger.LogEntry(2, 62, StringResourceLookup.GetString(56724), StringResourceLookup.GetString(55833) + errorMessage);
                    }
                }
                else
                {
                    webServiceUrl2 = redirectUrl;
                    DiagnosticLogger.LogEntry(4, 63, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(54723), redirectUrl));
                }

            }

            if (EnableDRSite)
            {
                //
                // In this step the web service is located by the DR redirector
                // 
                regRedUrl = drRedirector.GetWebServiceUrl(redirectorUrl, webServiceUrl2, false, EnableLicenseServerRedirectCaching);

                // The DR redirector starts from the URL chosen so far, and a non-empty answer
                // overrides it.
                if (!String.IsNullOrEmpty(regRedUrl))
                {
                    // We got the redirect URL and it worked
                    webServiceUrl2 = regRedUrl;
                    DiagnosticLogger.LogEntry(4, 64, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(54767), regRedUrl));
                }

            }

            //
            // Step 3 - Prepare the values sent in the http headers
            //
            if (enableHttpHeaders)
            {
                try
                {

                    // This step only logs and, without forms auth, may fill CultureName. The
                    // header values themselves come from GetNetCoreHttpHeaders.
                    if (webServiceCredentials != null && webServiceCredentials.GetWebAuth() == EWebAuthentication.EForms)
                    {
                        DiagnosticLogger.LogEntry(4, 67, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(54705), webServiceCredentials.GetUserName()));
                    }
                    else
                    {
                        if (enableClientLanguageDetection)
                        {
                            if (String.IsNullOrEmpty(CultureName))
                            {
                                CultureName = Thread.CurrentThread.CurrentCulture.Name;
                            }
                        }
                        DiagnosticLogger.LogEntry(4, 68, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(54642), CultureName));
                    }

                }
                catch { }
            }

            // Runs even when header preparation is off, so CultureName is filled whenever
            // detection is on. The value is stored on the instance, so later calls keep it even if
            // the thread culture changes.
            if (enableClientLanguageDetection && String.IsNullOrEmpty(CultureName))
            {
                CultureName = Thread.CurrentThread.CurrentCulture.Name;
                DiagnosticLogger.LogEntry(4, 65, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(54575), CultureName));
            }

            DiagnosticLogger.LogEntry(4, 66, StringResourceLookup.GetString(56724), String.Format(StringResourceLookup.GetString(54484), webServiceUrl2));

            return webServiceUrl2;
        }

        /// <summary>
        /// Call this directly to get the http headers
        /// </summary>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            // Names are matched case-insensitively. Entries are added only when they have a value,
            // so the map can be empty.
            Dictionary<string, string> soapHeaders = null;
            bool offsetDefined;
            double offsetSeconds;

            DateTimeOffset localTime;
            TimeSpan utcOffset;

            soapHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // An explicit or previously detected culture is sent. Otherwise the thread culture is
            // sent only when detection is enabled.
            if (!String.IsNullOrEmpty(CultureName))
            {
                soapHeaders.Add(StringResourceLookup.GetString(53754), CultureName);
            }
            else
            {
                if (enableClientLanguageDetection)
                {
                    soapHeaders.Add(StringResourceLookup.GetString(53754), Thread.CurrentThread.CurrentCulture.Name);
                }
            }

            // Credentials are sent only under forms auth, and an empty user or password entry is
            // omitted.
            if (webServiceCredentials != null && webServiceCredentials.GetWebAuth() == EWebAuthentication.EForms)
            {
                if (!String.IsNullOrEmpty(webServiceCredentials.GetUserName()))
                {
                    soapHeaders.Add(StringResourceLookup.GetString(53662), webServiceCredentials.GetUserName());
                }

                if (!String.IsNullOrEmpty(webServiceCredentials.GetUserPassword()))
                {
                    soapHeaders.Add(StringResourceLookup.GetString(53603), webServiceCredentials.GetUserPassword());
                }
            }

            // Send the local UTC offset when it is not zero
            localTime = DateTimeOffset.Now;
            // The offset comes from the local clock at call time, in seconds, and is formatted
            // with a resource format string. UTC+05:30 gives 19800 and UTC-05:00 gives -18000,
            // while UTC itself adds no entry.
            utcOffset = localTime.Offset;
            offsetSeconds = utcOffset.TotalSeconds;
            offsetDefined = (offsetSeconds != 0d);

            if (offsetDefined)
            {
                soapHeaders.Add(StringResourceLookup.GetString(44811), offsetSeconds.ToString(StringResourceLookup.GetString(44840)));
            }

            return soapHeaders;
        }

        /// <summary>
        /// Call this directly to configure the credentials for the web service request
        /// There are same arguments as in InitializeCommunication
        /// </summary>
        public NetworkCredential GetNetCoreCredentials()
        {
            NetworkCredential credentials = null;

            // Only Windows authentication produces credentials; otherwise the result is null.
            if (webServiceCredentials != null && webServiceCredentials.GetWebAuth() == EWebAuthentication.EWindows)
            {
                credentials = new NetworkCredential(webServiceCredentials.GetUserName(), webServiceCredentials.GetUserPassword(), webServiceCredentials.GetUserDomain());
            }
            return credentials;

        }

        /// <summary>
        /// Call this directly to configure the proxy setting for the web service request
        /// There are same arguments as in InitializeCommunication
        /// </summary>
        public IWebProxy GetNetCoreProxy()
        {
            // Uses the same proxy rules as InitializeCommunicationNetCore, but without logging and
            // without loading stored settings. Stored values therefore apply only after
            // ReadProxySettings or InitializeCommunicationNetCore has run. Returns null when
            // neither proxy flag is set.
            IWebProxy webProxy = null;
            NetworkCredential credentials = null;

            //
            // Apply a web proxy settings
            //
            if (UseProxy || UseProxyHost)
            {
                if (!String.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    webProxy = new WebProxy(proxyHost, proxyPort);

                }
                else
                {
                    webProxy = WebRequest.DefaultWebProxy;
                }

                if (UseProxy && !String.IsNullOrEmpty(proxyUser))
                {
                    credentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credentials;
                }

            }
            return webProxy;

        }

        /// <summary>
        /// Returns the redirect URL to use based on a specified operation url.
        /// </summary>
        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // Works like RedirectUrl, with three differences: it builds the probe URL differently,
            // caches under the caller's original URL, and strips trailing slashes from the result.
            string requestUrl;
            string lastSegment;
            int stringIndex = -1;
            bool success;
            HttpWebResponse webResponse = null;
            HttpWebRequest webRequest = null;
            errorMessage = string.Empty;

            try
            {
                requestUrl = url;

                // The first resource segment is appended only when it is missing. The second one
                // is appended in every case.
                if (!requestUrl.Contains(StringResourceLookup.GetString(43505)))
                {
                    requestUrl = requestUrl + StringResourceLookup.GetString(43505);
                }
                requestUrl = requestUrl + StringResourceLookup.GetString(43420);

                //Try to get the redirect url from a local cache
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                {
                    // The cache key is the caller's URL lower-cased, not requestUrl. A cached
                    // empty value means an earlier probe found no redirect.
                    success = !String.IsNullOrEmpty(redirectUrl);
                    return success;
                }

                webRequest = (HttpWebRequest)WebRequest.Create(requestUrl);

                if (webProxy == null)
                {
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    webRequest.Proxy = webProxy;
                }

                // A permanent redirect (308) is followed by GetResponseEx
                webResponse = GetResponseEx(webRequest);

                if (webResponse != null)
                {
                    // A case-insensitive match with requestUrl means no redirect took place.
                    if (String.Compare(webResponse.ResponseUri.AbsoluteUri, requestUrl, true) != 0)
                    {
                        lastSegment = String.Empty;
                        // The last segment of requestUrl is removed from the final URI, unless it
                        // ends with the resource suffix.
                        stringIndex = requestUrl.LastIndexOf('/');

                        if (stringIndex != -1)
                        {
                            lastSegment = requestUrl.Substring(stringIndex);

                            if (lastSegment.EndsWith(StringResourceLookup.GetString(41033)))
                            {
                                lastSegment = String.Empty;
                            }
                        }

                        redirectUrl = lastSegment.Length == 0
                            ? webResponse.ResponseUri.AbsoluteUri
                            : webResponse.ResponseUri.AbsoluteUri.Replace(lastSegment, "");
                        redirectUrl = redirectUrl.TrimEnd('/');

                        //Store the url for a later use
                        if (useCaching)
                        {
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        }
                        success = true;
                        return success;
                    }
                    else if (useCaching)
                    {
                        // Records a no-redirect result so later calls return false without a
                        // request.
                        cacheRedirectUrls[url.ToLower()] = String.Empty;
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
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
            // Reached after errors and after a no-redirect response.
            success = false;
            return success;
        }

        /// <summary>
        /// Request timeout
        /// </summary>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Values of zero or below, including the -1 unset marker, fall back to the default.
            // With timeout 5000 the result is 5000; with -1 it is 100000 ms, which is 100 seconds.
            int timeoutMs = this.timeout > 0 ? this.timeout : defaultTimeoutMs;
            return timeoutMs;
        }
    }
}
