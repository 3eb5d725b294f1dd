/*
 * Prepares how a client reaches a licensing web service, and builds and unpacks the argument
 * strings it exchanges. The proxy, credential, timeout, culture and redirect settings held on the
 * instance are used in one of two ways. InitializeCommunication applies them directly to a WCF
 * client. The NetCore path instead resolves a final service URL and exposes headers, credentials,
 * proxy and timeout through separate getters. On both paths, a redirect probe runs first and then
 * an optional DR-site lookup, and each can replace the URL from the step before. Redirect results
 * are cached per URL in a static dictionary shared by every instance, and the SOAP header object
 * is static too.
 */
namespace QlmLicenseLib
{
    using System;
using System.Windows.Forms;
using System.Net;
using System.Web;
using System.Security.Principal;
    using System.ServiceModel;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Threading;

    using QlmLicenseLib.QlmWebService;

    /****************************************************************************/
    [Serializable]
    public class QlmWebServiceUtils
    {
        private const string THIS_MODULE = "QlmWebServiceUtils";

        // Properties
        private string proxyUser;
        public string ProxyUser
        {
            get { return proxyUser; }
            set { proxyUser = value; }
        }

        private string proxyPwd;
        public string ProxyPassword
        {
            get { return proxyPwd; }
            set { proxyPwd = value; }
        }

        private string proxyDomain;
        public string ProxyDomain
        {
            get { return proxyDomain; }
            set { proxyDomain = value; }
        }

        private string proxyHost;
        public string ProxyHost
        {
            get { return proxyHost; }
            set { proxyHost = value; }
        }

        /// <summary>
        /// Port used together with ProxyHost. It stays 80 unless set directly or overwritten by the
        /// sixth field of a stored record read in ReadProxySettings.
        /// </summary>
        private int proxyPort = 80;
        public int ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; }
        }

        /// <summary>
        /// InitializeCommunication acts on this flag alone and picks an explicit proxy only by
        /// whether ProxyHost is non-empty. The NetCore path also accepts UseProxyHost on its own.
        /// </summary>
        private bool useProxy = false;
        public bool UseProxy
        {
            get { return useProxy; }
            set { useProxy = value; }
        }

        /// <summary>
        /// ReadProxySettings sets this to true only for a stored record with exactly six fields.
        /// The NetCore methods build an explicit WebProxy only when this is true and ProxyHost is
        /// non-empty.
        /// </summary>
        private bool useProxyHost = false;
        public bool UseProxyHost
        {
            get { return useProxyHost; }
            set { useProxyHost = value; }
        }

        /// <summary>
        /// Milliseconds. SetTimeout leaves the WCF binding unchanged for -1. GetTimeoutNetCore
        /// treats any value of 0 or below as a request for its default.
        /// </summary>
        private int timeout = -1;
        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        /// <summary>
        /// When true and CultureName is empty, the current thread's UI culture name is used.
        /// InitializeCommunicationNetCore also writes that name back into CultureName, so later
        /// header building sees it.
        /// </summary>
        private bool enableClientLanguageDetection = true;
        public bool EnableClientLanguageDetection
        {
            get { return enableClientLanguageDetection; }
            set { enableClientLanguageDetection = value; }
        }

        private string cultureName = String.Empty;
        public string CultureName
        {
            get { return cultureName; }
            set { cultureName = value; }
        }

        private string clientIpAddress = String.Empty;
        public string ClientIpAddress
        {
            get { return clientIpAddress; }
            set { clientIpAddress = value; }
        }

        /// <summary>
        /// Null means no web authentication. EWindows puts Windows transport credentials on the WCF
        /// binding and into GetNetCoreCredentials. EForms sends the user name and password in the
        /// SOAP header or as HTTP headers instead.
        /// </summary>
        private WebServiceCredentials webServiceCredentials = null;
        public WebServiceCredentials WSCredentials
        {
            get { return webServiceCredentials; }
            set { webServiceCredentials = value; }
        }

        /// <summary>
        /// Public field rather than a property. When true, both initialize methods probe the
        /// service URL for an HTTP redirect before the DR-site step.
        /// </summary>
        public bool enableRedirectUrl = true;

        /// <summary>
        /// When true, drRedirector is asked for a DR-site URL after the redirect step. A non-empty
        /// answer replaces the endpoint or returned URL.
        /// </summary>
        private bool enableDRSite = false;
        public bool EnableDRSite
        {
            get { return enableDRSite; }
            set { enableDRSite = value; }
        }

        private string redirectorUrl;
        public string RedirectorUrl
        {
            get { return redirectorUrl; }
            set { redirectorUrl = value; }
        }

        /// <summary>
        /// Passed as the caching flag to RedirectUrl, RedirectUrlNetCore and GetDrSiteURL. With it
        /// on, a URL that probed without an exception is not probed again in this process.
        /// </summary>
        private bool enableLicenseServerRedirectCaching = true;
        public bool EnableLicenseServerRedirectCaching
        {
            get { return enableLicenseServerRedirectCaching; }
            set { enableLicenseServerRedirectCaching = value; }
        }

        /// <summary>
        /// NetCore path only: when non-empty, this value is returned as the redirect target and
        /// RedirectUrlNetCore is not called.
        /// </summary>
        private string redirectUrl = String.Empty;
        /// <summary>
        /// One redirector per instance, used for the DR-site lookup in both initialize methods.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();

        // This property specifies whether we will call the web service using clear or encrypted arguments.
        private bool useNewEncryption = false;
        /// <summary>
        /// Together with useNewEncryption, this selects the EncryptArgument branch. When false,
        /// strData is sent unchanged.
        /// </summary>
        private bool encryptArgs = true;
        public bool EncryptArgs
        {
            get { return encryptArgs; }
            set { encryptArgs = value; }
        }

        /// <summary>
        /// Stored only here. ConfigureCommunicationProtocol works from its own parameter, which
        /// shadows this field, so callers must pass the value in.
        /// </summary>
        private int communicationProtocolType = 0;
        public int CommunicationProtocolType
        {
            get { return communicationProtocolType; }
            set { communicationProtocolType = value; }
        }

        private string communicationEncryptionKey = "$9s8ryg2$";
        public string CommunicationEncryptionKey
        {
            get { return communicationEncryptionKey; }
            set { communicationEncryptionKey = value; }
        }

        private string adminEncryptionKey = "";
        public string AdminEncryptionKey
        {
            get { return adminEncryptionKey; }
            set { adminEncryptionKey = value; }
        }

        private string floatingDbPassword = "";
        public string FloatingDbPassword
        {
            get { return floatingDbPassword; }
            set { floatingDbPassword = value; }
        }
        /*************************************************************************/
        public QlmWebServiceUtils()
        {
            // Exceptions from this call are swallowed, so a failure there does not stop the object
            // from being built.
            try
            {
                SingletonHolder068.wgq(false);
            }
            catch { }
        }

        /*************************************************************************/
        internal string EncryptArgument(string strData, string serverTime, System.Text.Encoding encoding)
        {
            string strEncryptedData = null;
            // One clock reading is taken up front. DateTimeConverter.lco turns it into the number
            // that both encrypting branches append as their last field.
            DateTime now = ClockProvider.nqt();
            long ticks;

            // With both flags set, data, separator and number are joined and handed with
            // serverTime to SingletonHolder069.wgs. With only encryptArgs, the seven-part layout
            // below is used.
            if (encryptArgs && useNewEncryption)
            {
                ticks = DateTimeConverter.lco(ref now);
                string strPlainData = ExceptionMessageBuilder.jwl(strData, ResourceStringLookup.jkz(18310), ticks.ToString());
                strEncryptedData = SingletonHolder069.wgs(strPlainData, serverTime);
            }
            else if (encryptArgs)
            {
                // Field order is key value, serverTime, strData, number, with the same separator
                // resource between each pair. A receiver splitting on that separator gets these
                // four fields in order only if strData itself holds no separator.
                string[] parts = new string[7];
                parts[0] = DecryptionKeyProvider.nfm(KeyBytesProvider.nfk());
                parts[1] = ResourceStringLookup.jkz(18310);
                parts[2] = serverTime;
                parts[3] = ResourceStringLookup.jkz(18310);
                parts[4] = strData;
                parts[5] = ResourceStringLookup.jkz(18310);
                ticks = DateTimeConverter.lco(ref now);
                parts[6] = ticks.ToString();
                string strPlainData = String.Concat(parts);
                // The joined string, the same key value and the caller's encoding go to bpz.oky,
                // and its result is what this method returns.
                strEncryptedData = bpz.oky(strPlainData, DecryptionKeyProvider.nfm(KeyBytesProvider.nfk()), encoding);
            }
            else
            {
                strEncryptedData = strData;
            }

            return strEncryptedData;
        }

        /*************************************************************************/
        internal bool TryResolveRedirect(string data, string serverTime, System.Text.Encoding encoding,
                                        ref string response, ref string signature)
        {
            // Unpacks a service reply. It returns true with the payload in response, or false with
            // a message in signature. Empty data counts as success with an empty payload. Any
            // exception is caught and turned into a signature message, including one from having
            // too few '!'-separated fields, so the method does not throw.
            string[] astrResponse;
            string strData;
            bool bSuccess = false;

            try
            {
                strData = String.Empty;
                if (String.IsNullOrEmpty(data))
                {
                    response = String.Empty;
                    return true;
                }

                if (useNewEncryption)
                {
                    // In this branch, the first '!'-separated field of the SingletonHolder070.wgu
                    // result becomes the whole response, with no further checks.
                    strData = SingletonHolder070.wgu(data, serverTime);
                    astrResponse = strData.Split('!', StringSplitOptions.None);
                    response = astrResponse[0];
                    bSuccess = true;
                }
                else
                {
                    // Layout in this branch: field 0 must pass ElementValidator.lgv against the
                    // key value, and field 1 is checked against serverTime. Fields 2 through
                    // Length-2 are the payload, and the last field is dropped.
                    strData = ValueDecryptor.nfq(data, DecryptionKeyProvider.nfm(KeyBytesProvider.nfk()), encoding);
                    astrResponse = strData.Split('!', StringSplitOptions.None);

                    if (ElementValidator.lgv(astrResponse[0], DecryptionKeyProvider.nfm(KeyBytesProvider.nfk())))
                    {
                        // When ConnectionStringMatcher.oqy reports a match with serverTime, the
                        // reply is rejected with the SingletonHolder071 message before any payload
                        // is copied.
                        if (ConnectionStringMatcher.oqy(astrResponse[1], serverTime))
                        {
                            signature = SingletonHolder071.wgw();
                            return false;
                        }

                        // Payload fields are appended to whatever response already held, because
                        // it is a ref parameter and is not cleared here. Example: fields [k, t, a,
                        // b, n] give Length 5 and iLength 4, so indexes 2 and 3 are used and
                        // response gains a, the separator resource, then b. With only three
                        // fields, nothing is appended but the call still succeeds.
                        int iLength = astrResponse.Length - 1;

                        for (int iIndex = 2; iIndex < iLength; iIndex++)
                        {
                            response = response + astrResponse[iIndex];
                            if (iIndex < iLength - 1)
                                response = response + ResourceStringLookup.jkz(17530);
                        }

                        bSuccess = true;
                    }
                    else
                    {
                        // When validation fails, the raw data is embedded in the
                        // SingletonHolder072 message and false is returned.
                        signature = String.Format(SingletonHolder072.wgy(), data);
                    }
                }
            }
            catch (Exception ex)
            {
                signature = String.Format(SingletonHolder073.wha(), ExceptionDescriber.jwp(ex));
            }

            return bSuccess;
        }

        /*************************************************************************/
        public void InitializeCommunication(QlmService svc, string guid)
        {
            // This overload keeps the SOAP header step enabled.
            InitializeCommunication(svc, guid, true);
        }

        /*************************************************************************/
        public void InitializeCommunication(QlmService svc, string guid, bool enableSoapExtension)
        {
            // Changes svc in place in a fixed order: proxy, Windows authentication, redirect
            // probe, DR-site lookup, timeout, then SOAP header. Later steps win, so the Windows
            // step overwrites any security mode set for the proxy, and a DR-site URL replaces a
            // redirect URL. Stored proxy settings are not read here, so ReadProxySettings must run
            // first if they should apply.
            UriBuilder url;
            NetworkCredential proxyCreds;
            BasicHttpBinding binding = null;
            string err;

            // This stays null when no proxy is used or the binding is not a BasicHttpBinding.
            // RedirectUrl then falls back to the default web proxy.
            IWebProxy proxyServer = null;
            if (useProxy)
            {
                ErrorReporter.neb(4, 5, ResourceStringLookup.jkz(16408), "Initializing bindings and such");
                // Proxy settings apply only to a BasicHttpBinding. Any other binding type skips
                // this whole block.
                binding = svc.Endpoint.Binding as BasicHttpBinding;
                if (binding != null)
                {
                    binding.UseDefaultWebProxy = false;
                    if (String.IsNullOrEmpty(proxyHost))
                    {
                        // When no host is configured, both the binding and the later redirect
                        // probe use the system default proxy.
                        proxyServer = WebRequest.DefaultWebProxy;
                        binding.UseDefaultWebProxy = true;
                        ErrorReporter.neb(4, 10, ResourceStringLookup.jkz(16408), "Using default web proxy from app.config file.");
                    }
                    else
                    {
                        // A bare host name becomes an http URI. ProxyPort replaces any port in the
                        // host string, both here and in the WebProxy built below.
                        url = new UriBuilder(proxyHost);
                        url.Port = proxyPort;
                        binding.ProxyAddress = url.Uri;
                        binding.UseDefaultWebProxy = false;
                        proxyServer = new WebProxy(proxyHost, proxyPort);
                        ErrorReporter.neb(4, 15, ResourceStringLookup.jkz(16408), String.Format("Using proxy server {0}:{1}", proxyHost, proxyPort));
                    }
                    // Proxy authentication is switched on only by a non-empty user name. The same
                    // user, password and domain go to the WCF client credentials and to the
                    // WebProxy that the redirect probe uses.
                    if (this.proxyUser != null && this.proxyUser.Length > 0)
                    {
                        // Setting a proxy user switches the binding to Transport security for an https
                        // endpoint, or to TransportCredentialOnly for an http one.
                        binding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
                        // Domain and user are placed through the format resource. A null domain
                        // formats as an empty part.
                        svc.ClientCredentials.UserName.UserName = String.Format(ResourceStringLookup.jkz(16720), this.proxyDomain, this.proxyUser);
                        svc.ClientCredentials.UserName.Password = this.proxyPwd;
                        ErrorReporter.neb(4, 20, ResourceStringLookup.jkz(16408), String.Format(ResourceStringLookup.jkz(16736), this.proxyUser, this.proxyDomain));

                        proxyCreds = new NetworkCredential(this.proxyUser, this.proxyPwd, this.proxyDomain);
                        proxyServer.Credentials = proxyCreds;
                    }
                    else
                    {
                        ErrorReporter.neb(4, 25, ResourceStringLookup.jkz(16408), ResourceStringLookup.jkz(32621));
                    }
                }
            }

            // Check Windows authentication
            if (webServiceCredentials != null &&
                webServiceCredentials.WebAuthentication == EWebAuthentication.EWindows)
            {
                ErrorReporter.neb(4, 30, ResourceStringLookup.jkz(16408), ResourceStringLookup.jkz(28415));
                // This runs after the proxy block, so its TransportCredentialOnly and Windows
                // settings replace any proxy security mode chosen above.
                binding = svc.Endpoint.Binding as BasicHttpBinding;
                binding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                svc.ClientCredentials.UserName.UserName = String.Format(ResourceStringLookup.jkz(16720), webServiceCredentials.Domain, webServiceCredentials.UserName);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
                // Credentials are supplied twice: as a user name and password, and as a Windows
                // NetworkCredential.
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.Domain);
            }

            if (enableRedirectUrl)
            {
                ErrorReporter.neb(4, 35, ResourceStringLookup.jkz(16408), "Creating HTTP web request to detect redirect URL");
                string newUrl = String.Empty;
                // The current endpoint address is probed through the same proxy. On success the
                // endpoint is replaced. Otherwise the failure is logged with newUrl and the error
                // text, and the endpoint stays as it was.
                if (RedirectUrl(svc.Endpoint.Address.ToString(), proxyServer, enableLicenseServerRedirectCaching, ref newUrl, out err))
                {
                    ErrorReporter.neb(4, 40, ResourceStringLookup.jkz(16408), String.Format("Detected redirect URL of {0}, using this as your proxy url", newUrl));
                    svc.Endpoint.Address = new EndpointAddress(newUrl);
                }
                else
                {
                    ErrorReporter.neb(2, 50, ResourceStringLookup.jkz(16408), String.Format(ResourceStringLookup.jkz(28644), newUrl, err));
                }
            }

            // GeoRedirect support
            if (enableDRSite)
            {
                // This lookup runs after the redirect step and is given svc.Url as its base. A
                // non-empty answer overrides the endpoint chosen so far.
                string guidDrRedirectUrl = drRedirector.GetDrSiteURL(redirectorUrl, svc.Url, false,
                    this.enableLicenseServerRedirectCaching);
                if (false == string.IsNullOrEmpty(guidDrRedirectUrl))
                {
                    ErrorReporter.neb(4, 41, ResourceStringLookup.jkz(16408), String.Format("Detected redirect URL of {0}, using this as your proxy url", guidDrRedirectUrl));
                    svc.Endpoint.Address = new EndpointAddress(guidDrRedirectUrl);
                }
            }
            // A Timeout of -1 leaves the binding's timeouts alone.
            SetTimeout(svc, Timeout);
            if (enableSoapExtension)
            {
                try
                {
                    // If using forms authentication
                    if (webServiceCredentials != null &&
                        webServiceCredentials.WebAuthentication == EWebAuthentication.EForms)
                    {
                        // soapExtension is static, so one header object is created lazily and then
                        // shared and changed by every instance. Later requests see the values from
                        // the most recent call.
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }
                        // Forms authentication puts the credentials in the header and leaves
                        // CultureName as an earlier call stored it.
                        soapExtension.UserName = webServiceCredentials.UserName;
                        soapExtension.Password = webServiceCredentials.Password;
                    }
                    else
                    {
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }
                        // Otherwise the credentials are cleared, so values from an earlier forms
                        // call are not carried over. The culture comes from CultureName, or from
                        // the thread UI culture when CultureName is empty;
                        // EnableClientLanguageDetection is not consulted here.
                        soapExtension.UserName = String.Empty;
                        soapExtension.Password = String.Empty;

                        if (String.IsNullOrEmpty(this.cultureName))
                            soapExtension.CultureName = Thread.CurrentThread.CurrentUICulture.Name;
                        else
                            soapExtension.CultureName = this.cultureName;
                    }
                }
                catch { }
            }
        }

        /*************************************************************************/
        public static bool RedirectUrl(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // Probes url plus a fixed suffix for an HTTP redirect. When the final address differs,
            // redirectUrl receives that address with the requested last path segment removed.
            // Returns true only when a redirect was found. Errors are reported in errorMessage and
            // return false.
            errorMessage = String.Empty;

            string strMatch = String.Empty;
            int iIndex = -1;

            bool bReturn = false;
            HttpWebResponse response = null;
            try
            {
                // The suffix is appended before the cache key is computed, so keys here come from
                // the suffixed URL. RedirectUrlNetCore keys on the bare URL instead.
                url = url + ResourceStringLookup.jkz(27588);
                // A cached empty string means no redirect, and the method returns false without
                // making a request. On a cache miss, TryGetValue sets redirectUrl to null, so
                // callers see null rather than their initial value if no redirect is then found.
                if (useCaching && cacheRedirectUrls.TryGetValue(ServerUrlResolver.jtt(url), out redirectUrl))
                {
                    if (false == String.IsNullOrEmpty(redirectUrl))
                    {
                        return true;
                    }
                    return false;
                }

                // When no proxy is given, the default web proxy is used.
                HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                if (webProxy == null)
                {
                    httpRequest.Proxy = WebRequest.DefaultWebProxy;
                }
                else
                {
                    httpRequest.Proxy = webProxy;
                }

                response = HttpWebResponseWithRedirect(httpRequest);
                if (response != null)
                {
                    // The final response URI is compared with the requested one, ignoring case.
                    // Any difference counts as a redirect.
                    if (String.Compare(response.ResponseUri.AbsoluteUri, url, true) != 0)
                    {
                        // The last '/' segment of the request, slash included, is cut from the
                        // response URI unless HostedServerMatcher.nrv matches it against its
                        // resource. Example: a request ending in '/page' that lands on another
                        // host with the same path yields that host's URL without '/page'. Replace
                        // removes every occurrence of the segment, not only the trailing one.
                        iIndex = url.LastIndexOf('/');
                        if (iIndex != -1)
                        {
                            strMatch = url.Substring(iIndex);

                            if (HostedServerMatcher.nrv(strMatch, ResourceStringLookup.jkz(26685)))
                            {
                                strMatch = string.Empty;
                            }
                        }

                        redirectUrl = String.IsNullOrEmpty(strMatch)
                            ? response.ResponseUri.AbsoluteUri
                            : response.ResponseUri.AbsoluteUri.Replace(strMatch, "");
                        // Only successful probes reach the cache. A probe that throws is not
                        // cached, so it is retried next time.
                        if (useCaching)
                        {
                            cacheRedirectUrls[ServerUrlResolver.jtt(url)] = redirectUrl;
                        }

                        bReturn = true;
                    }
                    else
                    {
                        if (useCaching)
                        {
                            // A missing redirect is cached as an empty string, which the lookup
                            // above treats as a negative answer.
                            cacheRedirectUrls[ServerUrlResolver.jtt(url)] = string.Empty;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                errorMessage = ExceptionDescriber.jwp(e);
            }
            catch (Exception e)
            {
                errorMessage = ExceptionDescriber.jwp(e);
            }
            finally
            {
                // The response is closed in finally, so success, no-redirect and error paths all
                // release it.
                if (response != null)
                {
                    response.Close();
                }
            }

            return bReturn;
        }

        /// <summary>
        /// Sends req. A 308 Permanent Redirect that surfaces as a WebException is followed once by
        /// hand to its Location header, using the original proxy. Other WebExceptions, and any
        /// failure of the second request, propagate to the caller.
        /// </summary>
        private static HttpWebResponse HttpWebResponseWithRedirect(HttpWebRequest req)
        {
            HttpWebResponse response = null;
            try
            {
                response = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException ex)
            {
                var resp = ex.Response as HttpWebResponse;
                if (resp != null && resp.StatusCode == HttpStatusCode.PermanentRedirect)
                {
                    string newUrl = resp.Headers["Location"];
                    resp.Close();
                    // The follow-up request takes the proxy of the original request.
                    var newReq = (HttpWebRequest)HttpWebRequest.Create(newUrl);
                    newReq.Proxy = req.Proxy;
                    response = (HttpWebResponse)newReq.GetResponse();
                }
                else
                    throw;
            }
            return response;
        }

        /*************************************************************************/
        private void SetTimeout(QlmAspService.QlmServiceSoapClient svc, int timeoutMS)
        {
            // -1 keeps the binding's own timeouts. Other values are milliseconds; for example,
            // 30000 gives a 30-second TimeSpan, which is passed with the binding to dzr.teo and
            // dzv.tew.
            if (timeoutMS != -1)
            {
                BasicHttpBinding basicHttpBinding = svc.Endpoint.Binding as BasicHttpBinding;
                TimeSpan timeSpan = new TimeSpan(0, 0, 0, 0, timeoutMS);

                dzr.teo(basicHttpBinding, timeSpan);
                dzv.tew(basicHttpBinding, timeSpan);
            }
        }

        /*************************************************************************/
        public void ReadProxySettings(string guid)
        {
            // Overwrites the proxy fields from a record stored under guid. An empty guid does
            // nothing, and all failures are swallowed, so the fields keep their earlier values.
            if (String.IsNullOrEmpty(guid))
            {
                return;
            }

            try
            {
                // SingletonHolder119.wko is given guid plus a fixed suffix. An empty result leaves
                // every field unchanged.
                string settings = SingletonHolder119.wko(guid + ResourceStringLookup.jkz(26519));
                if (settings.Length > 0)
                {
                    settings = ValueDecryptor.nfq(settings, DecryptionKeyProvider.nfm(KeyBytesProvider.nfk()), bai.nfo());
                    char[] separators = new char[] { ';' };
                    // The stored record is ';'-separated: useProxy flag, user, domain, password,
                    // then optionally host and port. Records with fewer than four fields are
                    // ignored entirely.
                    string[] parts = settings.Split(separators, StringSplitOptions.None);

                    if (parts.Length >= 4)
                    {
                        useProxy = BoolParser.ogo(parts[0]);
                        proxyUser = parts[1];
                        proxyDomain = parts[2];
                        proxyPwd = parts[3];

                        // Host and port are taken only when there are exactly six fields. Five, or
                        // seven or more, keep the current host settings.
                        if (parts.Length == 6)
                        {
                            try
                            {
                                // useProxyHost and proxyHost are set before the port is parsed. A
                                // bad port field therefore leaves the new host with the previous
                                // port, and the error is swallowed.
                                useProxyHost = true;
                                proxyHost = parts[4];
                                // The port text goes through TextEncoder.lhj and then
                                // HexValueParser.lex with base 10.
                                proxyPort = HexValueParser.lex(TextEncoder.lhj(parts[5]), 10);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
        }

        /*************************************************************************/
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            // Sets the process-wide ServicePointManager.SecurityProtocol, which affects every HTTP
            // connection in the application. 0 selects SystemDefault. Otherwise the first matching
            // mask replaces the current setting, and later matches are ORed in.
            bool bProtocolSet = false;

            if (communicationProtocolType == 0)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            else
            {
                // Example: 3072 tests false for 192 (3072 & 192 is 0, which equals neither 192 nor
                // 3072), false for 768, true for 3072 and false for 12288, so only Tls12 is set.
                // With 3264, 192 matches first and replaces the setting with Tls, then 3072 adds
                // Tls12.
                if (IsFlagSet(communicationProtocolType, 192))
                {
                    if (bProtocolSet)
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls;
                    else
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;

                    // Only this step logs the resulting protocol set.
                    ErrorReporter.neb(4, 632, ResourceStringLookup.jkz(25815), String.Format(ResourceStringLookup.jkz(25758), ServicePointManager.SecurityProtocol));
                    bProtocolSet = true;
                }

                if (IsFlagSet(communicationProtocolType, 768))
                {
                    if (bProtocolSet)
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11;
                    else
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                    bProtocolSet = true;
                }

                if (IsFlagSet(communicationProtocolType, 3072))
                {
                    if (bProtocolSet)
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
                    else
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    bProtocolSet = true;
                }

                // TLS 1.3 is added when its bits are requested, like the other protocols.
                if (IsFlagSet(communicationProtocolType, 12288))
                {
                    if (bProtocolSet)
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls13;
                    else
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    bProtocolSet = true;
                }
            }
        }

    /*************************************************************************/
    internal static bool IsFlagSet(int protocol, int field)
    {
        // True when every bit of field is set in protocol, or when all of protocol's bits fall
        // inside field. The second test also matches partial values: protocol 64 with field 192
        // gives 64 & 192 = 64, which equals protocol, so the result is true. Protocol 0 matches
        // any field.
        bool b = ((protocol & field) == field || 
			(protocol & field) == protocol);

        return (b);
    }
        /*************************************************************************/
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            // This overload keeps the header step enabled.
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }

        /*************************************************************************/
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            // Returns the URL the caller should use. It starts from webServiceUrl, and a redirect
            // and then a DR-site lookup may each replace it. It first reloads stored proxy
            // settings for guid, so those override properties set beforehand. As a side effect it
            // fills in CultureName for GetNetCoreHttpHeaders.
            string result = webServiceUrl;
            IWebProxy proxyServer = null;
            ErrorReporter.neb(4, 55, ResourceStringLookup.jkz(38648), String.Format(ResourceStringLookup.jkz(38515), webServiceUrl));

            ReadProxySettings(guid);

            // The proxy built here serves only the redirect probe. The caller gets its own proxy
            // from GetNetCoreProxy, which applies the same rules.
            if (useProxy || UseProxyHost)
            {
                ErrorReporter.neb(4, 56, ResourceStringLookup.jkz(38648), ResourceStringLookup.jkz(38462));

                // An explicit WebProxy needs both a host and UseProxyHost. Otherwise the default
                // web proxy is used, even when only useProxy is set.
                if (!String.IsNullOrEmpty(this.proxyHost) && this.UseProxyHost)
                {
                    proxyServer = new WebProxy(this.proxyHost, this.proxyPort);
                    ErrorReporter.neb(4, 57, ResourceStringLookup.jkz(38648), String.Format(ResourceStringLookup.jkz(38866), this.proxyHost, this.proxyPort));
                }
                else
                {
                    proxyServer = WebRequest.DefaultWebProxy;
                    ErrorReporter.neb(4, 58, ResourceStringLookup.jkz(38648), ResourceStringLookup.jkz(38796));
                }

                // Credentials require useProxy itself, not just UseProxyHost, plus a non-empty
                // user.
                if (useProxy && string.IsNullOrEmpty(proxyUser) == false)
                {
                    NetworkCredential proxyCreds;
                    proxyCreds = new NetworkCredential(this.proxyUser, this.proxyPwd, proxyDomain);
                    proxyServer.Credentials = proxyCreds;
                    ErrorReporter.neb(4, 59, ResourceStringLookup.jkz(38648), String.Format(ResourceStringLookup.jkz(38847), this.proxyUser, this.proxyDomain));
                }
            }

            if (enableRedirectUrl)
            {
                ErrorReporter.neb(4, 60, ResourceStringLookup.jkz(38648), ResourceStringLookup.jkz(38308));
                // A preset redirectUrl field skips the probe entirely and is returned as is.
                if (String.IsNullOrEmpty(this.redirectUrl))
                {
                    string err;
                    string newUrl = String.Empty;
                    // On failure, result keeps webServiceUrl. An error is logged whenever err is
                    // non-empty, whatever the return value.
                    if (RedirectUrlNetCore(webServiceUrl, proxyServer, enableLicenseServerRedirectCaching, ref newUrl, out err))
                    {
                        result = newUrl;
                        ErrorReporter.neb(4, 61, ResourceStringLookup.jkz(38648), String.Format(ResourceStringLookup.jkz(36083), newUrl));
                    }

                    if (false == String.IsNullOrEmpty(err))
                    {
                        ErrorReporter.neb(2, 62, ResourceStringLookup.jkz(38648), ResourceStringLookup.jkz(36028) + err);
                    }
                }
                else
                {
                    result = this.redirectUrl;
                    ErrorReporter.neb(4, 63, ResourceStringLookup.jkz(38648), String.Format(ResourceStringLookup.jkz(35941), this.redirectUrl));
                }
            }

            // GeoRedirect support
            if (enableDRSite)
            {
                // The lookup starts from result, so it sees any redirect already applied.
                string guidDrRedirectUrl = drRedirector.GetDrSiteURL(redirectorUrl, result, false,
                    enableLicenseServerRedirectCaching);
                if (false == String.IsNullOrEmpty(guidDrRedirectUrl))
                {
                    result = guidDrRedirectUrl;
                    ErrorReporter.neb(4, 64, ResourceStringLookup.jkz(38648), String.Format(ResourceStringLookup.jkz(36253), guidDrRedirectUrl));
                }
            }

            // This block only logs, except that in the non-forms case it may fill in CultureName.
            // The headers themselves are built by GetNetCoreHttpHeaders.
            if (enableHttpHeaders)
            {
                try
                {
                    if ((webServiceCredentials != null &&
                        webServiceCredentials.WebAuthentication == EWebAuthentication.EForms))
                    {
                        ErrorReporter.neb(4, 67, ResourceStringLookup.jkz(38648),
                            String.Format(ResourceStringLookup.jkz(35387), webServiceCredentials.UserName));
                    }
                    else
                    {
                        if (enableClientLanguageDetection)
                        {
                            if (String.IsNullOrEmpty(this.CultureName))
                                this.CultureName = Thread.CurrentThread.CurrentUICulture.Name;
                        }

                        ErrorReporter.neb(4, 68, ResourceStringLookup.jkz(38648),
                            String.Format(ResourceStringLookup.jkz(34962), this.CultureName));
                    }
                }
                catch { }
            }

            // This runs whether or not enableHttpHeaders was set, so CultureName gets filled in
            // whenever detection is on, including after the forms branch above.
            if (enableClientLanguageDetection && String.IsNullOrEmpty(this.CultureName))
            {
                this.CultureName = Thread.CurrentThread.CurrentUICulture.Name;
                ErrorReporter.neb(4, 65, ResourceStringLookup.jkz(38648),
                    String.Format(ResourceStringLookup.jkz(34925), this.CultureName));
            }

            ErrorReporter.neb(4, 66, ResourceStringLookup.jkz(38648),
                String.Format(ResourceStringLookup.jkz(34932), result));
            return result;
        }

        /*************************************************************************/
        public Dictionary<String, String> GetNetCoreHttpHeaders()
        {
            // Headers start from ContextProvider.nvd(). The entries set below overwrite any
            // existing entry with the same key.
            Dictionary<String,String> dict = new Dictionary<string, string>(ContextProvider.nvd());
            DateTimeOffset dt;
            TimeSpan tsOffset;
            double dOffset;

            // An explicit CultureName wins. The thread UI culture is used only when CultureName is
            // empty and detection is enabled; otherwise no culture header is sent.
            if (false == String.IsNullOrEmpty(this.CultureName))
            {
                dict[ResourceStringLookup.jkz(32870)] = this.CultureName;
            }
            else if (enableClientLanguageDetection)
            {
                dict[ResourceStringLookup.jkz(32870)] = Thread.CurrentThread.CurrentUICulture.Name;
            }

            // Forms credentials go out as separate headers, each only when non-empty.
            if (webServiceCredentials != null &&
                webServiceCredentials.WebAuthentication == EWebAuthentication.EForms)
            {
                if (false == String.IsNullOrEmpty(webServiceCredentials.UserName))
                    dict[ResourceStringLookup.jkz(32778)] = webServiceCredentials.UserName;
                if (false == String.IsNullOrEmpty(webServiceCredentials.Password))
                    dict[ResourceStringLookup.jkz(32799)] = webServiceCredentials.Password;
            }

            // A value is derived through SingletonHolder131, SingletonHolder132 and
            // DurationCalculator. The header is added only when that value is non-zero, and it is
            // formatted with the resource format string.
            dt = SingletonHolder131.wlm();
            tsOffset = SingletonHolder132.wlo(ref dt);
            dOffset = DurationCalculator.qvb(ref tsOffset);
            if (dOffset != 0d)
                dict[ResourceStringLookup.jkz(32812)] = dOffset.ToString(ResourceStringLookup.jkz(32828));
            return dict;
        }

        /*************************************************************************/
        public NetworkCredential GetNetCoreCredentials()
        {
            // Returns credentials only for Windows authentication. Any other mode, or no
            // credentials, gives null.
            NetworkCredential creds;
            if (webServiceCredentials != null &&
                webServiceCredentials.WebAuthentication == EWebAuthentication.EWindows)
            {
                creds = new NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.Domain);
            }
            else
            {
                creds = null;
            }
            return creds;
        }

        /*************************************************************************/
        public IWebProxy GetNetCoreProxy()
        {
            NetworkCredential credentials;

            // Uses the same selection rules as InitializeCommunicationNetCore, but stored settings
            // are not reloaded here. Returns null when neither flag is set.
            if (useProxy || UseProxyHost)
            {
                IWebProxy proxyServer;
                if (!String.IsNullOrEmpty(this.proxyHost) && this.UseProxyHost)
                {
                    proxyServer = new WebProxy(this.proxyHost, this.proxyPort);
                }
                else
                {
                    proxyServer = WebRequest.DefaultWebProxy;
                }

                if (useProxy && string.IsNullOrEmpty(proxyUser) == false)
                {
                    credentials = new NetworkCredential(this.proxyUser, this.proxyPwd, proxyDomain);
                    proxyServer.Credentials = credentials;
                }
                return proxyServer;
            }
            else
            {
                return null;
            }
        }
        
        
        /*************************************************************************/
        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, 
            out string errorMessage)
        {
            // NetCore counterpart of RedirectUrl, with the same cache, proxy and result rules. The
            // request URL is normalised first, and the result has trailing slashes trimmed.
            errorMessage = string.Empty;
            string strMatch = string.Empty;
            int iIndex = -1;

            bool bReturn = false;
            HttpWebResponse response = null;
            try
            {
                // The request URL is made to end with resource 48877, then resource 48885 is
                // added. The cache key still comes from the caller's url.
                string requestUrl = url;
                if (!requestUrl.EndsWith(ResourceStringLookup.jkz(48877)))
                {
                    requestUrl = requestUrl + ResourceStringLookup.jkz(48877);
                }

                requestUrl = requestUrl + ResourceStringLookup.jkz(48885);
                if (useCaching && cacheRedirectUrls.TryGetValue(ServerUrlResolver.jtt(url), out redirectUrl))
                {
                    if (false == String.IsNullOrEmpty(redirectUrl))
                    {
                        return true;
                    }
                    return false;
                }

                HttpWebRequest httpRequest = (HttpWebRequest) HttpWebRequest.Create(requestUrl);
                if (webProxy == null)
                {
                    httpRequest.Proxy = WebRequest.DefaultWebProxy;
                }
                else
                {
                    httpRequest.Proxy = webProxy;
                }

                response = HttpWebResponseWithRedirect(httpRequest);
                if (response != null)
                {
                    // The comparison is against requestUrl, the URL actually sent.
                    if (String.Compare(response.ResponseUri.AbsoluteUri, requestUrl, true) != 0)
                    {
                        iIndex = requestUrl.LastIndexOf('/');
                        if (iIndex != -1)
                        {
                            strMatch = requestUrl.Substring(iIndex);

                            if (HostedServerMatcher.nrv(strMatch, ResourceStringLookup.jkz(48827)))
                            {
                                strMatch = string.Empty;
                            }
                        }

                        redirectUrl = String.IsNullOrEmpty(strMatch)
                            ? response.ResponseUri.AbsoluteUri
                            : response.ResponseUri.AbsoluteUri.Replace(strMatch, "");
                        // TrimEnd removes every trailing '/', so the returned base never ends in a
                        // slash.
                        redirectUrl = redirectUrl.TrimEnd('/');

                        if (useCaching)
                        {
                            cacheRedirectUrls[ServerUrlResolver.jtt(url)] = redirectUrl;
                        }

                        bReturn = true;
                    }
                    else
                    {
                        if (useCaching)
                        {
                            cacheRedirectUrls[ServerUrlResolver.jtt(url)] = string.Empty;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                errorMessage = ExceptionDescriber.jwp(e);
            }
            catch (Exception e)
            {
                errorMessage = ExceptionDescriber.jwp(e);
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }

            return bReturn;
        }

        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Any value of 0 or below, including the -1 default, falls back to defaultTimeoutMs.
            // For example, Timeout -1 returns 100000, and Timeout 5000 returns 5000.
            int iTimeout = this.Timeout > 0 ? this.Timeout : defaultTimeoutMs;
            return iTimeout;
        }

        /// <summary>
        /// Static: one header object, shared by all instances and created lazily by
        /// InitializeCommunication.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;
        /// <summary>
        /// Process-wide redirect cache, held in a ConcurrentDictionary so instances on different
        /// threads can share it. Keys come from ServerUrlResolver.jtt, and each value is either the
        /// redirect URL or empty for no redirect. Nothing in this class removes entries.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();

    }

    /****************************************************************************/
}
