/*
 * Configures the client side of calls to a web service: proxy, Windows or forms authentication,
 * endpoint redirection, timeouts and the TLS protocols used, plus the framing of encoded
 * arguments. For a SOAP client, InitializeCommunication applies the proxy and Windows credentials
 * to the binding, probes the endpoint for a redirect through that same proxy, lets the
 * disaster-recovery redirector replace the address, then sets timeouts and fills a static SOAP
 * header that every instance shares. For HttpClient callers, InitializeCommunicationNetCore loads
 * stored proxy settings, resolves the final URL the same way and returns it, and the GetNetCore
 * methods hand out the headers, credentials, proxy and timeout to put on the client. Both redirect
 * probes share one static cache of resolved URLs, in which an empty entry records that no redirect
 * was found. BuildEncryptedArgs and TryDecryptResponse are paired: each frames a value with
 * '!'-separated fields ending in a UTC tick stamp.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.ServiceModel;
using System.Threading;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Text;
using System.ServiceModel.Security;


namespace QlmLicenseLib
{
    [Serializable]
    public partial class QlmWebServiceUtils
    {
        /// <summary>Proxy Settings</summary>
        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        /// <summary>
        /// Default port for an explicit proxy host. ReadProxySettings replaces it only when a sixth
        /// stored field parses as a base-10 integer.
        /// </summary>
        private int proxyPort = 80;
        /// <summary>
        /// The two switches are read differently. InitializeCommunication looks only at useProxy
        /// and picks the host by whether ProxyHost is empty. The NetCore methods turn a proxy on if
        /// either switch is true, and use the explicit host only when useProxyHost is true.
        /// </summary>
        private bool useProxy = false;
        private bool useProxyHost = false;
        private const string THIS_MODULE = "QlmWebServiceUtils";
        /// <summary>
        /// Picks one of three outgoing forms from encryptArgs and useNewEncryption. The new scheme
        /// frames plainUsr with '!' and the current UTC tick count and encodes it with langPwd. The
        /// old scheme also puts the locale resource string and langPwd in front. With encryptArgs
        /// false the value passes through as is. Because of the tick stamp, the framed text changes
        /// from call to call even for the same input.
        /// </summary>
        internal string BuildEncryptedArgs(string plainUsr, string langPwd, System.Text.Encoding encoding)
        {
            DateTime now = DateTime.UtcNow;

            if (encryptArgs && useNewEncryption)
            {
                // new encryption
                string inpClearText = plainUsr + "!" + now.Ticks.ToString();
                return QlmLicenseLib.IsLangResource.GetResource_New(inpClearText, langPwd);
            }
            else if (encryptArgs)
            {
                // old encryption
                string concat = LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()) + "!" + langPwd + "!" + plainUsr + "!" + now.Ticks.ToString();
                return QlmLicenseLib.IsLangResource.GetResource(concat, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encoding);
            }
            else
            {
                return plainUsr;
            }
        }

        /// <summary>
        /// Reverses BuildEncryptedArgs for a received value. It returns true with outputString
        /// filled, or false with error set. Null or empty input counts as success with an empty
        /// result. Any exception from decoding is caught and turned into an error message, so
        /// callers only see the bool. The scheme is chosen by useNewEncryption alone; encryptArgs
        /// is not consulted here.
        /// </summary>
        internal bool TryDecryptResponse(string enUserPass, string langPwd, System.Text.Encoding encoding, ref string outputString, ref string error)
        {
            bool outputWS = false;
            try
            {
                if (string.IsNullOrEmpty(enUserPass))
                {
                    outputString = "";
                    return true;
                }

                // The new scheme checks no password field, because the new framing carries only
                // the value and the tick stamp.
                if (useNewEncryption == true)
                {
                    string usr = QlmLicenseLib.IsLangResource.SetResource_New(enUserPass, langPwd);
                    // Everything from the last '!' on, the tick stamp, is dropped, so a decoded
                    // value that itself holds '!' is kept whole.
                    int lastSep = usr.LastIndexOf('!');
                    outputString = lastSep >= 0 ? usr.Substring(0, lastSep) : usr;
                    outputWS = true;
                }
                else
                {
                    // The old scheme decodes with the locale string as key, using the encoding
                    // passed in. That must be the same encoding used when the value was built.
                    string usr = QlmLicenseLib.IsLangResource.SetResource(enUserPass, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), encoding);
                    // A decoded text with fewer than two fields makes tokens[1] below throw. The
                    // catch turns that into an error and false.
                    string[] tokens = usr.Split(new char[] { '!' });
                    // The first field has to equal the locale string. Otherwise the raw input is
                    // put into the error text.
                    if (tokens[0] == LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()))
                    {
                        // The second field has to equal the caller's langPwd before any value is
                        // returned.
                        if (tokens[1] != langPwd)
                            error = Resources.x;
                        else
                        {
                            // Fields from index 2 up to, but not including, the last one (the tick
                            // stamp) are joined again with '!', so a value that held '!' comes
                            // back whole. Example: "L!P!a!b!123" splits into five tokens, len is
                            // 4, and i takes the values 2 and 3, giving "a!b". The text is
                            // appended to the incoming outputString, not put in its place.
                            int len = tokens.Length - 1;
                            for (int i = 2; i < len; i++)
                            {
                                outputString += tokens[i];
                                if (i < len - 1)
                                    outputString += "!";
                            }
                            outputWS = true;
                        }
                    }
                    else
                        error = string.Format(Resources.y, enUserPass);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an index error on a short decoded text, ends here, and
                // the method still returns false.
                error = string.Format(Resources.ac, ex.Message);
            }
            return outputWS;
        }

        public string CommunicationEncryptionKey
        {
            get { return this.communicationEncryptionKey; }
            set { this.communicationEncryptionKey = value; }
        }
        private string communicationEncryptionKey = @"{00000000-0000-0000-0000-000000000000}";

        public string AdminEncryptionKey
        {
            get { return this.adminEncryptionKey; }
            set { this.adminEncryptionKey = value; }
        }
        private string adminEncryptionKey = "";

        public string FloatingDbPassword
        {
            get { return this.floatingDbPassword; }
            set { this.floatingDbPassword = value; }
        }
        private string floatingDbPassword = "";

        public string ProxyUser
        {
            get { return this.proxyUser; }
            set { this.proxyUser = value; }
        }
        public string ProxyPassword
        {
            get { return this.proxyPwd; }
            set { this.proxyPwd = value; }
        }
        public string ProxyDomain
        {
            get { return this.proxyDomain; }
            set { this.proxyDomain = value; }
        }
        public string ProxyHost
        {
            get { return this.proxyHost; }
            set { this.proxyHost = value; }
        }
        public int ProxyPort
        {
            get { return this.proxyPort; }
            set { this.proxyPort = value; }
        }
        public bool UseProxy
        {
            get { return this.useProxy; }
            set { this.useProxy = value; }
        }
        public bool UseProxyHost
        {
            get { return this.useProxyHost; }
            set { this.useProxyHost = value; }
        }

        public int Timeout
        {
            get { return this.timeout; }
            set { this.timeout = value; }
        }
        /// <summary>
        /// Timeout in milliseconds; -1 means not set. Both SetTimeout overloads skip -1, and
        /// GetTimeoutNetCore treats any value not above zero as unset.
        /// </summary>
        private int timeout = -1;

        public bool EnableClientLanguageDetection
        {
            get { return this.enableClientLanguageDetection; }
            set { this.enableClientLanguageDetection = value; }
        }
        /// <summary>
        /// Read only by the NetCore methods. InitializeCommunication fills the SOAP header culture
        /// whatever this flag is.
        /// </summary>
        private bool enableClientLanguageDetection = true;

        public string CultureName
        {
            get { return this.cultureName; }
            set { this.cultureName = value; }
        }
        /// <summary>
        /// Empty means the current thread culture is taken at the time it is needed.
        /// InitializeCommunicationNetCore can store that value here, and it then stays.
        /// </summary>
        private string cultureName = string.Empty;

        public string ClientIpAddress
        {
            get { return this.clientIpAddress; }
            set { this.clientIpAddress = value; }
        }
        private string clientIpAddress = string.Empty;


        /// <summary>
        /// Null means no Windows or forms authentication is applied. When set, Authentication
        /// decides between credentials on the binding (Windows) and credentials sent in the SOAP
        /// header or HTTP headers (forms).
        /// </summary>
        private WebServiceCredentials webServiceCredentials = null;
        public WebServiceCredentials WSCredentials
        {
            get { return webServiceCredentials; }
            set { webServiceCredentials = value; }
        }

        public QlmWebServiceUtils()
        {
            try
            {
                // Expect100Continue is a static ServicePointManager setting, so creating any
                // instance turns it off for every later HttpWebRequest in the application domain.
                // Requests then send their body at once instead of first waiting for a 100
                // Continue reply. Any exception is ignored, so construction does not fail on it.
                System.Net.ServicePointManager.Expect100Continue = false;
            }
            catch
            { }
        }
        /// <summary>
        /// When true, both initialize methods probe the endpoint for a redirect before settling on
        /// the address.
        /// </summary>
        public bool enableRedirectUrl = true;
        /// <summary>
        /// When not empty, InitializeCommunicationNetCore uses this value as the final URL and
        /// skips the probe. InitializeCommunication does not read it.
        /// </summary>
        private string redirectUrl = string.Empty;
        /// <summary>
        /// When true, the redirector runs after the redirect probe, and a non-empty result from it
        /// replaces the probed address.
        /// </summary>
        private bool enableDRSite = false;
        public bool EnableDRSite
        {
            get { return this.enableDRSite; }
            set { this.enableDRSite = value; }
        }

        /// <summary>URL of the Redirector Service.</summary>
        private string redirectorUrl;
        public string RedirectorUrl
        {
            get { return this.redirectorUrl; }
            set { this.redirectorUrl = value; }
        }

        /// <summary>
        /// Passed to both redirect probes and to the redirector, so turning it off makes each
        /// initialize call go to the network again.
        /// </summary>
        private bool enableLicenseServerRedirectCaching = true;
        public bool EnableLicenseServerRedirectCaching
        {
            get { return this.enableLicenseServerRedirectCaching; }
            set { this.enableLicenseServerRedirectCaching = value; }
        }

        /// <summary>
        /// One redirector for each instance, used by both initialize methods.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();
        /// <summary>
        /// Picks the framing in both BuildEncryptedArgs and TryDecryptResponse, so sender and
        /// receiver must agree on it.
        /// </summary>
        private bool useNewEncryption = false;
        private bool encryptArgs = true;
        public bool EncryptArgs
        {
            get { return this.encryptArgs; }
            set { this.encryptArgs = value; }
        }
        /// <summary>
        /// Starts as SystemDefault (0). ConfigureCommunicationProtocol takes its mask as a
        /// parameter and does not read this field.
        /// </summary>
        private int communicationProtocolType = (int)SecurityProtocolType.SystemDefault;
        public int CommunicationProtocolType
        {
            get { return this.communicationProtocolType; }
            set { this.communicationProtocolType = value; }
        }

        /// <summary>
        /// Static, so one header object serves every instance. InitializeCommunication creates it
        /// on first use and overwrites User and Password on each call, so the instance initialized
        /// last decides what all clients send.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;

        public void InitializeCommunication(QlmService svc, string guid)
        {
            // Same as the three-argument overload with the SOAP header turned on.
            InitializeCommunication(svc, guid, true);
        }

        /// <summary>
        /// The order of steps matters. Proxy and Windows credentials go on the binding first. The
        /// redirect probe then reuses webProxy, so it passes through the same proxy. The redirector
        /// runs after that, and its address wins over the probe's. Timeout and SOAP header come
        /// last. webProxy stays null when UseProxy is false or the binding is not a
        /// BasicHttpBinding, and the probe then sends default credentials.
        /// </summary>
        public void InitializeCommunication(QlmService svc, string guid, bool enableSoapExtension)
        {
            BasicHttpBinding basicHttpBinding = null;
            IWebProxy webProxy = null;
            if (UseProxy)
            {
                QlmLicense.LogEvent(TraceLevel.Verbose, 5, THIS_MODULE, $"InitializeCommunication using a proxy.");
                basicHttpBinding = svc.Endpoint.Binding as BasicHttpBinding;
                if (basicHttpBinding != null)
                {
                    // Makes local addresses go through the proxy as well.
                    basicHttpBinding.BypassProxyOnLocal = false;

                    // An empty ProxyHost selects the system proxy, even if a port was set.
                    if (string.IsNullOrEmpty(ProxyHost))
                    {
                        webProxy = WebRequest.DefaultWebProxy;
                        // use the default web proxy
                        basicHttpBinding.UseDefaultWebProxy = true;
                        QlmLicense.LogEvent(TraceLevel.Verbose, 10, THIS_MODULE, $"Using system defined proxy.");
                    }
                    else
                    {
                        UriBuilder proxyURI = new UriBuilder(ProxyHost) { Port = ProxyPort };
                        basicHttpBinding.ProxyAddress = proxyURI.Uri;
                        basicHttpBinding.UseDefaultWebProxy = false; webProxy = new WebProxy(ProxyHost, ProxyPort);
                        QlmLicense.LogEvent(TraceLevel.Verbose, 15, THIS_MODULE, $"Setting proxy to: {ProxyHost} at port {ProxyPort}");
                    }
                    // A proxy user switches the binding to Transport security for an https
                    // endpoint, or to TransportCredentialOnly for an http one. The same user is
                    // also set on webProxy so the redirect probe can pass the proxy.
                    if (ProxyUser != null && ProxyUser.Length > 0)
                    {
                        basicHttpBinding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                        basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        basicHttpBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
                        // The user name is written as domain, backslash, user. An empty
                        // ProxyDomain gives a leading backslash.
                        svc.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", ProxyDomain, ProxyUser);
                        svc.ClientCredentials.UserName.Password = ProxyPassword;
                        QlmLicense.LogEvent(TraceLevel.Verbose, 20, THIS_MODULE, $"Setting proxy user to: {ProxyUser} at domain {ProxyDomain}");

                        // These credentials go on webProxy, which the redirect probe below uses,
                        // so the probe passes the same proxy as the service calls.
                        var networkCredential = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);

                        webProxy.Credentials = networkCredential;
                    }
                    else
                    {
                        QlmLicense.LogEvent(TraceLevel.Verbose, 25, THIS_MODULE, $"Proxy user was not configured.");
                    }
                }
            }
            // Runs after the proxy block and overrides parts of it: the security mode becomes
            // TransportCredentialOnly, the client credential type becomes Windows, and the
            // UserName credentials set for the proxy are replaced by the web service account.
            if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EWindows)
            {
                QlmLicense.LogEvent(TraceLevel.Verbose, 30, THIS_MODULE, $"Using Windows Authentication.");
                basicHttpBinding = svc.Endpoint.Binding as BasicHttpBinding;
                basicHttpBinding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                basicHttpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                svc.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", webServiceCredentials.Domain, webServiceCredentials.User);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
                svc.ClientCredentials.Windows.ClientCredential = new NetworkCredential(webServiceCredentials.User, webServiceCredentials.Password, webServiceCredentials.Domain);
            }
            if (enableRedirectUrl)
            {
                QlmLicense.LogEvent(TraceLevel.Verbose, 35, THIS_MODULE, $"RedirectURL enabled.");

                // Stays empty, or becomes null after a cache miss, when the probe fails. The
                // warning below then logs no address.
                string realUrl = string.Empty;
                string error;

                // The endpoint address is the probe base. RedirectUrl adds the probe path itself.
                bool success = QlmWebServiceUtils.RedirectUrl(svc.Endpoint.Address.ToString(), webProxy, EnableLicenseServerRedirectCaching, ref realUrl, out error);

                if (success)
                {
                    QlmLicense.LogEvent(TraceLevel.Verbose, 40, THIS_MODULE, $"RedirectURL updating endpoint to: {realUrl}");
                    // The endpoint changes only on success. On failure the configured address is
                    // kept.
                    svc.Endpoint.Address = new EndpointAddress(realUrl);
                }
                else
                {
                    QlmLicense.LogEvent(TraceLevel.Warning, 50, THIS_MODULE, $"RedirectURL updating endpoint to: {realUrl}. Error: {error}");
                }
            }

            if (EnableDRSite)
            {
                // A non-empty active URL replaces the endpoint, including any address set by the
                // redirect probe above. An empty result leaves it unchanged.
                string activeUrl = drRedirector.GetActiveUrl(redirectorUrl, svc.Url, false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(activeUrl))
                {
                    QlmLicense.LogEvent(TraceLevel.Verbose, 41, THIS_MODULE, $"ActiveURL updating endpoint to: {activeUrl}");
                    svc.Endpoint.Address = new EndpointAddress(activeUrl);
                }
            }

            // The timeout goes on the binding after the address changes. The two-argument overload
            // sets only the open and send timeouts.
            SetTimeout(svc, Timeout);
            if (enableSoapExtension)
            {
                try
                {
                    // Forms credentials are copied into the shared header, and its CultureName is
                    // left as it was.
                    if (this.webServiceCredentials != null && this.webServiceCredentials.Authentication == EWebAuthentication.EForms)
                    {
                        if (QlmWebServiceUtils.soapExtension == null)
                            QlmWebServiceUtils.soapExtension = new QlmSoapHeader();
                        QlmWebServiceUtils.soapExtension.User = this.webServiceCredentials.User;
                        QlmWebServiceUtils.soapExtension.Password = this.webServiceCredentials.Password;
                    }
                    else
                    {
                        // The other branch clears User and Password, so credentials from an
                        // earlier forms-auth instance are not carried over. It also sets the
                        // culture, using the current thread culture when CultureName is empty.
                        if (QlmWebServiceUtils.soapExtension == null)
                            QlmWebServiceUtils.soapExtension = new QlmSoapHeader();
                        QlmWebServiceUtils.soapExtension.User = string.Empty;
                        QlmWebServiceUtils.soapExtension.Password = string.Empty;
                        if (string.IsNullOrEmpty(this.CultureName))
                            QlmWebServiceUtils.soapExtension.CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                        else
                            QlmWebServiceUtils.soapExtension.CultureName = this.CultureName;
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// Converts milliseconds to a TimeSpan, for example 30000 to 00:00:30, and sets OpenTimeout
        /// and SendTimeout only. A value of -1 leaves the binding unchanged.
        /// </summary>
        private void SetTimeout(QlmAspService.QlmServiceSoapClient svc, int timeout)
        {
            if (-1 != timeout)
            {
                BasicHttpBinding basicHttpBinding = svc.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;
                TimeSpan timeoutSpan = new TimeSpan(0, 0, 0, 0, timeout);
                basicHttpBinding.OpenTimeout = timeoutSpan;
                basicHttpBinding.SendTimeout = timeoutSpan;
            }
        }
        /// <summary>
        /// A static, thread-safe map from a lowercased URL to the resolved base URL. An empty value
        /// means the probe ran and found no redirect. TryAdd keeps the first value for a key, so
        /// later probes never refresh it. RedirectUrl keys by the probe URL ending in "/pinghttp",
        /// while RedirectUrlNetCore keys by the base URL, so their entries do not match each other.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();

        /// <summary>Gets the primary URL pointed by another URL.</summary>
        /// <param name="url">Secondary URL.</param>
        /// <param name="webProxy">Proxy parameters. Pass null to use default network credentials.</param>
        /// <param name="redirectUrl">Primary URL.</param>
        /// <param name="errorMessage">Error message, if any.</param>
        /// <returns>Whether the primary URL could be acquired.</returns>
        public static bool RedirectUrl(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // HttpWebRequest follows ordinary redirects by itself and GetResponse adds 308, so
            // ResponseUri is the final address. If it differs from the probe URL, the probe path
            // is stripped from it to give the base. The method returns false when there is no
            // redirect, on a cached empty entry, or on any error. Errors are not cached, so the
            // next call probes again.
            errorMessage = string.Empty;
            HttpWebResponse response = null;
            try
            {
                // Both branches append the same suffix; a root URL (the endpoint address ends it in '/')
                // is probed at "/PingHttp", not "//PingHttp" (404 at the server, so no redirect was found).
                if (url.ToLower().EndsWith(".asmx"))
                {
                    url += "/PingHttp";
                }
                else
                {
                    // Example: ".../svc/" and ".../svc" both become ".../svc/PingHttp".
                    url = url.TrimEnd('/') + "/PingHttp";
                }
                // A hit returns without any network call. On a miss, TryGetValue sets redirectUrl
                // to null through its out argument, so after a later failure the caller gets null
                // rather than its own value.
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    return !string.IsNullOrEmpty(redirectUrl);
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
                // Default credentials are sent to the server only when no proxy is given. With a
                // proxy, the proxy's own credentials apply instead.
                if (webProxy == null)
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                else
                    webRequest.Proxy = webProxy;
                response = GetResponse(webRequest);
                if (response != null)
                {
                    // The comparison ignores case, so a server that only changes letter case does
                    // not count as a redirect.
                    if (string.Compare(response.ResponseUri.AbsoluteUri, url, true) != 0)
                    {
                        // toRemove is the part from the last '/' on, which is the "/PingHttp"
                        // added above. Replace strips every occurrence. Example: a response at
                        // ".../v2/Service.asmx/PingHttp" yields ".../v2/Service.asmx".
                        string toRemove = string.Empty;
                        int lastIndexOf = url.LastIndexOf('/');
                        if (-1 != lastIndexOf)
                        {
                            toRemove = url.Substring(lastIndexOf);
                            if (toRemove.Contains("."))
                                toRemove = string.Empty;
                        }
                        redirectUrl = response.ResponseUri.AbsoluteUri.Replace(toRemove, "");
                        if (useCaching)
                            cacheRedirectUrls.TryAdd(url.ToLower(), redirectUrl);
                        return true;
                    }
                    else
                    {
                        // Records that no redirect was found, so later calls with caching on
                        // return false without probing.
                        if (useCaching)
                            cacheRedirectUrls.TryAdd(url.ToLower(), string.Empty);
                    }
                }
            }
            catch (WebException e)
            {
                // A failed request leaves the cache untouched, and false is returned after the
                // finally.
                errorMessage = e.Message;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            finally
            {
                // Runs on every path. On a cache hit response is still null and nothing is closed.
                if (response != null)
                {
                    response.Close();
                }
            }
            return false;
        }
        /// <summary>
        /// Handles only 308 Permanent Redirect by hand with one extra request to the Location
        /// header. That extra request gets the proxy and credentials of the first, and any other
        /// WebException is rethrown.
        /// </summary>
        private static System.Net.HttpWebResponse GetResponse(HttpWebRequest request)
        {
            System.Net.HttpWebResponse response = null;
            try
            {
                response = (System.Net.HttpWebResponse)request.GetResponse();
            }
            catch (System.Net.WebException ex)
            {
                // ex.Response is null when no HTTP reply came back, for example on a connection
                // failure, and the exception is then rethrown as is.
                System.Net.HttpWebResponse exResponse = (System.Net.HttpWebResponse)ex.Response;
                if (exResponse != null && exResponse.StatusCode == System.Net.HttpStatusCode.PermanentRedirect)
                {
                    //PermanentRedirect
                    string redirectUrl = exResponse.Headers["Location"];
                    exResponse.Close();
                    //do another request for the new url
                    System.Net.HttpWebRequest redirectRequest = (HttpWebRequest)System.Net.WebRequest.Create(redirectUrl);
                    // The proxy and credentials are copied, so the second hop takes the same route
                    // and authentication as the first.
                    redirectRequest.Proxy = request.Proxy;
                    redirectRequest.Credentials = request.Credentials;
                    response = (System.Net.HttpWebResponse)redirectRequest.GetResponse();
                }
                else
                {
                    if (exResponse != null)
                        exResponse.Close();
                    throw (ex);
                }
            }
            return response;
        }
        /// <summary>
        /// The overload for a client that has a Timeout property in milliseconds. It copies the
        /// field directly unless the field is -1.
        /// </summary>
        private void SetTimeout(QlmService svc)
        {
            if (-1 != timeout)
            {
                svc.Timeout = this.timeout;
            }
        }

        /// <summary>
        /// The stored text, once decoded with Unicode encoding, is "useProxy;user;domain;password",
        /// optionally followed by ";host;port". A null or empty guid, or no stored data, leaves all
        /// fields as they are. Every exception is swallowed, and fields are assigned in order, so a
        /// failure partway keeps the ones already set.
        /// </summary>
        public void ReadProxySettings(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return;
            try
            {
                string readStr = QlmLicenseLib.IsStore.ReadData(guid + ".proxy");
                if (readStr.Length > 0)
                {
                    readStr = QlmLicenseLib.IsLangResource.SetResource(readStr, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), System.Text.Encoding.Unicode);

                    char[] delimiterChars = { ';' };
                    string[] proxySettings = readStr.Split(delimiterChars);
                    // Fewer than four fields changes nothing. Four, five, or seven or more fields
                    // update only the first four settings. Exactly six fields also set the host
                    // and port.
                    if (proxySettings.Length >= 4)
                    {
                        // Convert.ToBoolean accepts "True" or "False" in any case. Other text
                        // throws and the outer catch ends the read; this is the first assignment,
                        // so nothing changes.
                        useProxy = System.Convert.ToBoolean(proxySettings[0]);
                        proxyUser = proxySettings[1];
                        proxyDomain = proxySettings[2];
                        proxyPwd = proxySettings[3];
                        if (proxySettings.Length == 6)
                        {
                            try
                            {
                                // useProxyHost and the host are set before the port is parsed. A
                                // bad port still leaves an explicit host turned on, with the
                                // earlier port.
                                useProxyHost = true;
                                proxyHost = proxySettings[4];
                                proxyPort = Convert.ToInt32(proxySettings[5].Trim(), 10);
                            }
                            catch
                            { }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Sets the ServicePointManager.SecurityProtocol used by the whole application domain from
        /// a mask. Zero selects SystemDefault. Otherwise the first matching protocol replaces the
        /// current value and each later match is ORed in, so the result is exactly the matched set.
        /// Example: 3072|12288 gives Tls12|Tls13. A mask that matches none of the four leaves the
        /// setting unchanged. The parameter hides the field of the same name.
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool communicationProtocolSet = false;
            if (communicationProtocolType == (int)SecurityProtocolType.SystemDefault)
            {
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            else
            {
                if (IsFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls))
                {
                    if (communicationProtocolSet)
                    {
                        System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls;
                    }
                    else
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
                    }
                    QlmLicense.LogEvent(TraceLevel.Verbose, 632, THIS_MODULE, $"communicationProtocolType={System.Net.ServicePointManager.SecurityProtocol}.");
                    communicationProtocolSet = true;
                }
                if (IsFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls11))
                {
                    if (communicationProtocolSet)
                    {
                        System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11;
                    }
                    else
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                    }
                    communicationProtocolSet = true;
                }
                if (IsFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls12))
                {
                    if (communicationProtocolSet)
                    {
                        System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                    }
                    else
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    }
                    communicationProtocolSet = true;
                }
                if (IsFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls13))
                {
                    if (communicationProtocolSet)
                    {
                        System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls13;
                    }
                    else
                    {
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    }
                    communicationProtocolSet = true;
                }
            }
        }
        /// <summary>
        /// Returns true when the bits of one value all lie within the other. Example: itemType
        /// 15360 (Tls12|Tls13) and eType 3072 (Tls12) give 3072, which equals eType, so true.
        /// itemType 3072 and eType 192 (Tls) give 0, which matches neither, so false.
        /// </summary>
        internal static bool IsFlagSet(int itemType, int eType)
        {
            if (((itemType & eType) == itemType) ||
                ((itemType & eType) == eType))
                return true;
            else
                return false;
        }












        /// <summary>
        /// Initializes the .NET Core HTTP communication for web services.
        /// This method configures the communication settings including proxy, authentication, 
        /// redirection URLs, and HTTP headers that will be used for subsequent web service calls.
        /// Call this method once before making web service calls using the QlmService client.
        /// </summary>
        /// <param name="webServiceUrl">The base URL of the QLM web service endpoint</param>
        /// <param name="guid">Key under which the stored proxy settings are read</param>
        /// <returns>Configured web service URL (may be redirected if redirectUrl is enabled)</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            // Same as the three-argument overload with header setup turned on.
            var s = InitializeCommunicationNetCore(webServiceUrl, guid, true);
            return s;
        }
        /// <summary>
        /// Changes no client object. It returns the final URL and leaves in fields what
        /// GetNetCoreHttpHeaders, GetNetCoreCredentials and GetNetCoreProxy later read. Stored
        /// proxy settings for guid are loaded first, so when they exist they replace values set
        /// through the properties. No timeout is applied here; callers get it from
        /// GetTimeoutNetCore.
        /// </summary>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            string url = webServiceUrl;
            IWebProxy webProxy = null;
            QlmLicense.LogEvent(TraceLevel.Verbose, 55, THIS_MODULE, $"InitializeCommunicationNetCore starting for URL: {webServiceUrl}");
            ReadProxySettings(guid);
            
            // Configure proxy if enabled
            if (UseProxy || UseProxyHost)
            {
                QlmLicense.LogEvent(TraceLevel.Verbose, 56, THIS_MODULE, $"InitializeCommunicationNetCore using proxy.");
                // An explicit host needs both a non-empty host and UseProxyHost. Otherwise the
                // system default proxy is used.
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost == true)
                {
                    webProxy = new WebProxy(proxyHost, proxyPort);
                    QlmLicense.LogEvent(TraceLevel.Verbose, 57, THIS_MODULE, $"Setting proxy to: {proxyHost} at port {proxyPort}");
                }
                else
                {
                    webProxy = WebRequest.DefaultWebProxy;
                    QlmLicense.LogEvent(TraceLevel.Verbose, 58, THIS_MODULE, $"Using system default proxy.");
                }
                
                // Credentials are added only when UseProxy is true. UseProxyHost alone gives a
                // proxy without credentials.
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    var networkCredential = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = networkCredential;
                    QlmLicense.LogEvent(TraceLevel.Verbose, 59, THIS_MODULE, $"Setting proxy user to: {proxyUser} at domain {proxyDomain}");
                }
            }
            
            // Configure URL redirection if enabled
            if (enableRedirectUrl)
            {
                QlmLicense.LogEvent(TraceLevel.Verbose, 60, THIS_MODULE, $"RedirectURL enabled for NetCore.");
                if (string.IsNullOrEmpty(this.redirectUrl))
                {
                    string realUrl = string.Empty;
                    string error;
                    // The probe uses the original webServiceUrl, and its result becomes url only
                    // on success.
                    var success = QlmWebServiceUtils.RedirectUrlNetCore(webServiceUrl, webProxy, EnableLicenseServerRedirectCaching, ref realUrl, out error);
                    if (success)
                    {
                        url = realUrl;
                        QlmLicense.LogEvent(TraceLevel.Verbose, 61, THIS_MODULE, $"RedirectURL updating endpoint to: {realUrl}");
                    }
                    // error is non-empty only when the probe threw, so a plain "no redirect" is
                    // not logged as a warning.
                    if (!string.IsNullOrEmpty(error))
                    {
                        QlmLicense.LogEvent(TraceLevel.Warning, 62, THIS_MODULE, "RedirectUrl Response: " + error);
                    }
                }
                else
                {
                    url = this.redirectUrl;
                    QlmLicense.LogEvent(TraceLevel.Verbose, 63, THIS_MODULE, $"Using cached redirect URL: {this.redirectUrl}");
                }
            }

            // Configure Disaster Recovery site if enabled
            if (EnableDRSite)
            {
                // The redirector gets url after redirection, and a non-empty active URL is the
                // final one.
                string activeUrl = drRedirector.GetActiveUrl(redirectorUrl, url, false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(activeUrl))
                {
                    url = activeUrl;
                    QlmLicense.LogEvent(TraceLevel.Verbose, 64, THIS_MODULE, $"DR Site: ActiveURL updating endpoint to: {activeUrl}");
                }
            }

            // Configure HTTP headers for authentication and culture
            if (enableHttpHeaders)
            {
                try
                {
                    // Set forms authentication user credentials in HTTP headers for .NET Core
                    if (this.webServiceCredentials != null && this.webServiceCredentials.Authentication == EWebAuthentication.EForms)
                    {
                        // For .NET Core, user/password will be passed as HTTP headers
                        // This will be handled by HttpClient when creating requests
                        QlmLicense.LogEvent(TraceLevel.Verbose, 67, THIS_MODULE, $"Forms authentication configured. User: {this.webServiceCredentials.User}");
                    }
                    else
                    {
                        // Set culture name for client language detection if enabled
                        if (enableClientLanguageDetection)
                        {
                            // Fills CultureName only when it is empty. The value then stays on the
                            // instance, so later calls keep it even after the thread culture
                            // changes.
                            if (string.IsNullOrEmpty(this.CultureName))
                                this.CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                        }
                        QlmLicense.LogEvent(TraceLevel.Verbose, 68, THIS_MODULE, $"HTTP headers configured with culture: {this.CultureName}");
                    }
                }
                catch { }
            }
            
            // Set culture name if enabled (independent of enableHttpHeaders)
            if (enableClientLanguageDetection && string.IsNullOrEmpty(this.CultureName))
            {
                CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                QlmLicense.LogEvent(TraceLevel.Verbose, 65, THIS_MODULE, $"Culture name set to: {CultureName}");
            }

            QlmLicense.LogEvent(TraceLevel.Verbose, 66, THIS_MODULE, $"InitializeCommunicationNetCore completed. Final URL: {url}");
            return url;
        }

        /// <summary>
        /// Gets the HTTP headers dictionary for .NET Core communication.
        /// Use this method to retrieve headers that should be set on HttpClient before making web service calls.
        /// Includes culture, timezone, and forms authentication headers.
        /// </summary>
        /// <returns>Dictionary containing HTTP headers to be set on HttpClient or HttpRequestMessage</returns>
        /// <example>
        /// <code>
        /// var headers = utils.GetNetCoreHttpHeaders();
        /// using (var httpClient = new HttpClient())
        /// {
        ///     foreach (var header in headers)
        ///     {
        ///         httpClient.DefaultRequestHeaders.Add(header.Key, header.Value);
        ///     }
        ///     // Use httpClient for web service calls
        /// }
        /// </code>
        /// </example>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            // Keys ignore case, and values are assigned through the indexer, so setting a key
            // twice overwrites rather than throws.
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Add culture header
            if (!string.IsNullOrEmpty(this.CultureName))
            {
                // An explicit CultureName wins. With detection on, the fallback reads the thread
                // culture at call time without storing it.
                headers["X-QLM-Culture"] = this.CultureName;
            }
            else if (enableClientLanguageDetection)
            {
                headers["X-QLM-Culture"] = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            }
            
            // Add forms authentication headers
            if (this.webServiceCredentials != null && this.webServiceCredentials.Authentication == EWebAuthentication.EForms)
            {
                // An empty user or password is left out rather than sent as an empty header.
                if (!string.IsNullOrEmpty(this.webServiceCredentials.User))
                {
                    headers["X-QLM-User"] = this.webServiceCredentials.User;
                }
                if (!string.IsNullOrEmpty(this.webServiceCredentials.Password))
                {
                    headers["X-QLM-Password"] = this.webServiceCredentials.Password;
                }
            }
            
            // Add timezone offset
            double timeZone = System.DateTimeOffset.Now.Offset.TotalMinutes;
            if (timeZone != 0)
            {
                headers["X-QLM-UtcOffset"] = timeZone.ToString("0");
            }
            
            return headers;
        }

        /// <summary>
        /// Gets the NetworkCredential for Windows authentication in .NET Core HTTP client.
        /// Use this method to retrieve credentials that should be used when creating an HttpClient
        /// with Windows authentication. Returns null if Windows authentication is not configured.
        /// </summary>
        /// <returns>NetworkCredential for Windows authentication or null</returns>
        /// <example>
        /// <code>
        /// var credentials = utils.GetNetCoreCredentials();
        /// if (credentials != null)
        /// {
        ///     var handler = new HttpClientHandler();
        ///     handler.Credentials = credentials;
        ///     using (var httpClient = new HttpClient(handler))
        ///     {
        ///         // Use httpClient for web service calls
        ///     }
        /// }
        /// </code>
        /// </example>
        public NetworkCredential GetNetCoreCredentials()
        {
            // Only Windows authentication yields credentials. Forms credentials travel in headers
            // instead, and null means the handler keeps its defaults.
            if (webServiceCredentials != null && webServiceCredentials.Authentication == EWebAuthentication.EWindows)
            {
                return new NetworkCredential(webServiceCredentials.User, webServiceCredentials.Password, webServiceCredentials.Domain);
            }
            return null;
        }

        /// <summary>
        /// Gets the configured IWebProxy for .NET Core HTTP client.
        /// Use this method to retrieve proxy settings that should be used when creating an HttpClient.
        /// Returns a DefaultWebProxy if proxy is enabled but host is not specified, or null if proxy is disabled.
        /// </summary>
        /// <returns>IWebProxy for HTTP client or null if proxy is disabled</returns>
        /// <example>
        /// <code>
        /// var proxy = utils.GetNetCoreProxy();
        /// var handler = new HttpClientHandler();
        /// if (proxy != null)
        /// {
        ///     handler.Proxy = proxy;
        /// }
        /// using (var httpClient = new HttpClient(handler))
        /// {
        ///     // Use httpClient for web service calls
        /// }
        /// </code>
        /// </example>
        public IWebProxy GetNetCoreProxy()
        {
            // Uses the same selection as InitializeCommunicationNetCore but builds the proxy again
            // on each call. It does not read stored settings itself, so it reflects them only
            // after InitializeCommunicationNetCore or ReadProxySettings has run.
            if (UseProxy || UseProxyHost)
            {
                IWebProxy webProxy;
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost == true)
                {
                    webProxy = new WebProxy(proxyHost, proxyPort);
                }
                else
                {
                    webProxy = WebRequest.DefaultWebProxy;
                }
                
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    var networkCredential = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = networkCredential;
                }
                
                return webProxy;
            }
            return null;
        }

        /// <summary>
        /// Gets the primary URL pointed by another URL for .NET Core.
        /// This method follows a redirect to find the actual service endpoint.
        /// </summary>
        /// <param name="url">Secondary URL (initial service URL)</param>
        /// <param name="webProxy">Proxy parameters. Pass null to use default network credentials.</param>
        /// <param name="useCaching">Whether to use cached redirect URLs</param>
        /// <param name="redirectUrl">Output: Resolved primary URL</param>
        /// <param name="errorMessage">Output: Error message if resolution fails</param>
        /// <returns>True if redirect was resolved successfully, false otherwise</returns>
        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // Differs from RedirectUrl: the probe path is "Ping" after exactly one slash, there is
            // no .asmx case, the cache key is the lowercased base URL rather than the probe URL,
            // and only a trailing probe segment is removed from the result. A cache miss sets
            // redirectUrl to null here too.
            errorMessage = string.Empty;
            HttpWebResponse response = null;
            try
            {
                var urlCheck = url;
                // Example: ".../svc" and ".../svc/" both become ".../svc/Ping".
                if (!urlCheck.EndsWith("/"))
                {
                    urlCheck = urlCheck + "/";
                }
                urlCheck = urlCheck + "Ping";
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    return !string.IsNullOrEmpty(redirectUrl);
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(urlCheck);
                if (webProxy == null)
                    webRequest.Credentials = CredentialCache.DefaultCredentials;
                else
                    webRequest.Proxy = webProxy;
                response = GetResponse(webRequest);
                if (response != null)
                {
                    // The comparison is against the probe URL and ignores case, as in RedirectUrl.
                    if (string.Compare(response.ResponseUri.AbsoluteUri, urlCheck, true) != 0)
                    {
                        string toRemove = string.Empty;
                        int lastIndexOf = urlCheck.LastIndexOf('/');
                        if (-1 != lastIndexOf)
                        {
                            toRemove = urlCheck.Substring(lastIndexOf);
                            if (toRemove.Contains("."))
                                toRemove = string.Empty;
                        }
                        // Example: a response at ".../v2/Ping/" is trimmed to ".../v2/Ping", loses
                        // "/Ping" to become ".../v2", then loses any trailing slash. The suffix
                        // check is ordinal and case-sensitive, so a response ending in "/PING" is
                        // kept whole.
                        redirectUrl = response.ResponseUri.AbsoluteUri.TrimEnd('/');
                        if (redirectUrl.EndsWith(toRemove, StringComparison.Ordinal))
                            redirectUrl = redirectUrl.Substring(0, redirectUrl.Length - toRemove.Length);
                        redirectUrl = redirectUrl.TrimEnd('/');
                        if (useCaching)
                            cacheRedirectUrls.TryAdd(url.ToLower(), redirectUrl);
                        return true;
                    }
                    else
                    {
                        // Caches an empty entry under the base URL, so later calls with caching on
                        // return false without probing.
                        if (useCaching)
                            cacheRedirectUrls.TryAdd(url.ToLower(), string.Empty);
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
                if (response != null)
                {
                    response.Close();
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the timeout in milliseconds for .NET Core operations.
        /// Returns the configured timeout or the default value if no timeout is configured.
        /// </summary>
        /// <param name="defaultTimeoutMs">Default timeout in milliseconds (default: 100000)</param>
        /// <returns>Configured timeout or default value</returns>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Values not above zero count as unset. Example: Timeout -1 or 0 returns the default
            // of 100000, while 5000 returns 5000.
            return Timeout > 0 ? Timeout : defaultTimeoutMs;
        }
    }
}
