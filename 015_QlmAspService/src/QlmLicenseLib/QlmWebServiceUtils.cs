/*
 * Prepares client calls to a licensing web service and protects the payloads they carry. Proxy,
 * authentication, timeout, culture, encryption and TLS settings are kept in instance fields. These
 * are set through properties, or read from the registry by ReadProxySettings.
 * InitializeCommunication configures a WCF client's binding, credentials and endpoint, plus a
 * static SOAP header. The NetCore methods instead return a URL, headers, credentials, proxy and
 * timeout for the caller to apply. Both paths probe the service URL for an HTTP redirect, cache
 * the result in a static dictionary, then consult a DR redirector. EncryptArguments wraps outgoing
 * arguments and TryDecryptResponse unwraps replies.
 */
using System;
using System.Net;
using System.Threading;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.QlmAspService;
using System.ServiceModel;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace QlmLicenseLib
{
    [Serializable]
    public class QlmWebServiceUtils
    {
        /// <summary>
        /// Proxy account fields. ReadProxySettings overwrites them when a stored registry entry has
        /// at least four fields. InitializeCommunicationNetCore calls it first, so a stored entry
        /// wins over values set through the properties before that call.
        /// </summary>
        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        /// <summary>
        /// useProxy turns on proxy use, with credentials when a user is set. useProxyHost, which
        /// ReadProxySettings sets when a host and port are stored, makes the NetCore methods use
        /// proxyHost instead of the system default proxy.
        /// </summary>
        private bool useProxy;
        private bool useProxyHost;
        private const string THIS_MODULE = "QlmWebServiceUtils";
        private WebServiceCredentials webServiceCredentials;
        private bool enableDRSite;
        private string redirectorUrl;
        private int communicationProtocolType;
        /// <summary>
        /// Selects the format shared by EncryptArguments and TryDecryptResponse. True means
        /// args!seconds encrypted with the given key. False means a UID-and-key-prefixed string
        /// encrypted under UID_SYMBOL.
        /// </summary>
        private bool useNewEncryption;
        /// <summary>
        /// Port used with proxyHost when no port has been set or read from the registry.
        /// </summary>
        private int proxyPort = 80;
        /// <summary>
        /// Controls whether both initialization paths probe the service URL for an HTTP redirect
        /// before the DR check.
        /// </summary>
        public bool enableRedirectUrl = true;
        /// <summary>
        /// When non-empty, InitializeCommunicationNetCore uses this URL instead of probing. Locals
        /// and parameters named redirectUrl in the methods below shadow this field.
        /// </summary>
        private string redirectUrl = string.Empty;
        /// <summary>
        /// Passed as useCaching to RedirectUrl and RedirectUrlNetCore, and to the DR redirector, so
        /// one flag governs all redirect caching.
        /// </summary>
        private bool enableLicenseServerRedirectCaching = true;
        private URLRedirector drRedirector = new URLRedirector();
        /// <summary>
        /// Milliseconds. -1 means unset: ApplyTimeout leaves the binding alone, and
        /// GetTimeoutNetCore falls back to its default.
        /// </summary>
        private int timeout = -1;
        private bool enableClientLanguageDetection = true;
        private string cultureName = string.Empty;
        /// <summary>
        /// When false, EncryptArguments returns its input unchanged, whatever useNewEncryption
        /// says.
        /// </summary>
        private bool encryptArgs = true;
        /// <summary>
        /// Default key exposed through CommunicationEncryptionKey. EncryptArguments and
        /// TryDecryptResponse take their key as a parameter and do not read this field.
        /// </summary>
        private string communicationEncryptionKey = "<communication-encryption-key>";
        private string adminEncryptionKey = "";
        private string floatingDbPassword = "";
        private string clientIpAddress = string.Empty;

        /// <summary>
        /// One header object shared by every instance and thread. Each InitializeCommunication call
        /// with the extension enabled overwrites its fields, so it carries whatever the last caller
        /// set.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;

        /// <summary>
        /// Maps a lower-cased service URL to its redirect target. An empty value records a probe
        /// that found no redirect, so later lookups return false with no request. Failed probes are
        /// not stored and are retried. Shared by RedirectUrl and RedirectUrlNetCore, each keyed by
        /// its own form of the URL.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();

        public QlmWebServiceUtils()
        {
            // Turns off GenUtils.UseMessageForm. Any exception from that static setter is
            // swallowed so construction cannot fail here.
            try
            {
                GenLib.GenUtils.UseMessageForm = false;
            }
            catch
            {
                //ignore failures
            }
        }
        // ---------------------------------------------------------------------
        internal string EncryptArguments(string args, string key, System.Text.Encoding encoding)
        {
            // Captured once so the timestamp embedded in either format is a single reading, in
            // seconds since 1970.
            DateTime dt = DateTime.Now;
            // With encryption off, the method falls through and returns args as plain text.
            if (EncryptArgs)
            {
                // New format, for example args "abc" at second 12345 becomes "abc!12345",
                // encrypted with key. TryDecryptResponse in the same mode strips everything from
                // the last '!' onward.
                if (useNewEncryption == true)
                {
                    string csArgs = args + "!" + GenLib.GenUtils.DateTimeToSecondsSince1970(ref dt);
                    return GenLib.QlmCrypto.QlmCrypto.EncrFromStr(csArgs, key);
                }

                // Old format: UID_SYMBOL, key, args and the seconds value joined by QLM_SEPARATOR,
                // then encrypted under UID_SYMBOL in the given encoding. TryDecryptResponse checks
                // replies in this layout field by field.
                if (EncryptArgs)
                {
                    string[] args1 = new string[7] {
                        GenLib.QlmConstants.UID_SYMBOL,
                        GenLib.QlmConstants.QLM_SEPARATOR,
                        key,
                        GenLib.QlmConstants.QLM_SEPARATOR,
                        args,
                        GenLib.QlmConstants.QLM_SEPARATOR,
                        GenLib.GenUtils.DateTimeToSecondsSince1970(ref dt).ToString() };
                    return GenLib.QlmCrypto.QlmCrypto.EncrFromStr(string.Concat(args1), GenLib.QlmConstants.UID_SYMBOL, encoding);
                }
            }

            return args;
        }
        // ---------------------------------------------------------------------
        internal bool TryDecryptResponse(string responseMessage, string key, System.Text.Encoding encoding, ref string csData, ref string errorMessage)
        {
            string[] parts;
            int i;
            bool ok = false;

            try
            {
                // An empty or null reply counts as success with empty data; errorMessage is left
                // as the caller passed it.
                if (string.IsNullOrEmpty(responseMessage) == true)
                {
                    csData = string.Empty;
                    return true;
                }

                if (useNewEncryption == true)
                {
                    string decryptedResponse = GenLib.QlmCrypto.QlmCrypto.DecrToStr(responseMessage, key);
                    // The text before the last '!' is returned. The trailing timestamp is neither
                    // checked nor returned, and this mode does no UID or key check.
                    int lastSep = decryptedResponse.LastIndexOf('!');
                    // For example "a!b!99" yields "a!b", and a string with no '!' is returned
                    // whole.
                    csData = lastSep >= 0 ? decryptedResponse.Substring(0, lastSep) : decryptedResponse;
                    ok = true;
                    return ok;
                }

                // Old mode decrypts under UID_SYMBOL rather than the key; the key is only compared
                // as the second field below.
                string csResponse = GenLib.QlmCrypto.QlmCrypto.DecrFromStr(responseMessage, GenLib.QlmConstants.UID_SYMBOL, encoding);
                // Splitting on '!' also splits any '!' inside the payload. Those pieces come back
                // joined with spaces by the loop below.
                parts = csResponse.Split('!');

                // ---------------------------------------------------------------------
                if (parts[0] != GenLib.QlmConstants.UID_SYMBOL)  // first part must equal our UID
                {
                    // ok is still false here, so this returns failure with the raw response in the
                    // message.
                    errorMessage = "Invalid response received: " + responseMessage;
                    return ok;
                }

                // ---------------------------------------------------------------------
                if (parts[1] != key)  // next part must be our key (either default one, or custom one set in SOAP extension)
                {
                    // A reply encrypted correctly but carrying a different key is rejected with
                    // the generic communication error.
                    errorMessage = GenLib.QlmErrorMessages.CommunicationError;
                    return false;
                }

                // ---------------------------------------------------------------------
                for (i = 2; i < parts.Length - 1; i++)  // concatenate consecutive items, ignoring last part which is a timestamp
                {
                    // Appends to whatever csData already holds. For parts [UID, key, "a", "b",
                    // ts]: i=2 gives "a ", and i=3 gives "a b". With exactly three parts the loop
                    // never runs and csData is unchanged. A reply with a single part throws on
                    // parts[1] and is caught below.
                    csData = csData + parts[i];
                    if (i < parts.Length - 2)
                        csData = csData + " ";
                }
                ok = true;
            }
            catch (Exception ex)
            {
                // Covers decryption failures and too-short replies alike; the method then returns
                // false.
                errorMessage = GenLib.QlmErrorMessages.SystemException + GenLib.GenUtils.ExceptionToFullMessage(ex);
            }

            return ok;
        }
        // ---------------------------------------------------------------------
        public string CommunicationEncryptionKey
        {
            get
            {
                return communicationEncryptionKey;
            }
            set
            {
                communicationEncryptionKey = value;
            }
        }
        // ---------------------------------------------------------------------
        public string AdminEncryptionKey
        {
            get
            {
                return adminEncryptionKey;
            }
            set
            {
                adminEncryptionKey = value;
            }
        }
        // ---------------------------------------------------------------------
        public string FloatingDbPassword
        {
            get
            {
                return floatingDbPassword;
            }
            set
            {
                floatingDbPassword = value;
            }
        }
        // ---------------------------------------------------------------------
        public string ProxyUser
        {
            get { return proxyUser; }
            set { proxyUser = value; }

        }
        // ---------------------------------------------------------------------
        public string ProxyPassword
        {
            get { return proxyPwd; }
            set { proxyPwd = value; }
        }
        // ---------------------------------------------------------------------
        public string ProxyDomain
        {
            get { return proxyDomain; }
            set { proxyDomain = value; }
        }
        // ---------------------------------------------------------------------
        public string ProxyHost
        {
            get { return proxyHost; }
            set { proxyHost = value; }
        }
        // ---------------------------------------------------------------------
        public int ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; }
        }
        // ---------------------------------------------------------------------
        public bool UseProxy
        {
            get { return useProxy; }
            set { useProxy = value; }
        }
        // ---------------------------------------------------------------------
        public bool UseProxyHost
        {
            get { return useProxyHost; }
            set { useProxyHost = value; }
        }
        // ---------------------------------------------------------------------
        public int Timeout
        {
            // Milliseconds. -1 leaves WCF binding timeouts untouched, and GetTimeoutNetCore treats
            // any value of 0 or less as unset.
            get { return timeout; }
            set { timeout = value; }
        }
        // ---------------------------------------------------------------------
        public bool EnableClientLanguageDetection
        {
            get { return enableClientLanguageDetection; }
            set { enableClientLanguageDetection = value; }
        }
        // ---------------------------------------------------------------------
        public string CultureName
        {
            get { return cultureName; }
            set { cultureName = value; }
        }
        // ---------------------------------------------------------------------
        public string ClientIpAddress
        {
            get { return clientIpAddress; }
            set { clientIpAddress = value; }
        }
        // ---------------------------------------------------------------------
        public WebServiceCredentials WSCredentials
        {
            get { return webServiceCredentials; }
            set { webServiceCredentials = value; }
        }
        // ---------------------------------------------------------------------
        public bool EnableDRSite
        {
            get { return enableDRSite; }
            set { enableDRSite = value; }
        }
        // ---------------------------------------------------------------------
        public string RedirectorUrl
        {
            get { return redirectorUrl; }
            set { redirectorUrl = value; }
        }
        // ---------------------------------------------------------------------
        public bool EnableLicenseServerRedirectCaching
        {
            get { return enableLicenseServerRedirectCaching; }
            set { enableLicenseServerRedirectCaching = value; }
        }
        // ---------------------------------------------------------------------
        public bool EncryptArgs
        {
            get { return encryptArgs; }
            set { encryptArgs = value; }
        }
        // ---------------------------------------------------------------------
        public int CommunicationProtocolType
        {
            // Only stored here; ConfigureCommunicationProtocol works from its own parameter, not
            // this field.
            get { return communicationProtocolType; }
            set { communicationProtocolType = value; }
        }
        // ---------------------------------------------------------------------
        public void InitializeCommunication(QlmService svc, string guid)
        {
            // Defaults to filling the shared SOAP header.
            InitializeCommunication(svc, guid, true);
        }

        // ---------------------------------------------------------------------
        // Setups up secure session or proxy server communications
        public void InitializeCommunication(QlmService svc, string guid, bool enableSoapExtension)
        {
            const string THIS_FUNCTION = "InitializeCommunication";

            string errorMessage;
            string responseUrl;
            NetworkCredential nc = null;
            BasicHttpBinding bhb = null;
            IWebProxy webProxy = null;

            // Proxy setup happens only when UseProxy is on and the endpoint uses a
            // BasicHttpBinding. Otherwise webProxy stays null and the redirect probe below runs
            // with default credentials and no explicit proxy.
            if (UseProxy == true)
            {
                // ---------------------------------------------------------------------
                GenLib.GenUtils.LogFileWrite(4, 5, THIS_FUNCTION, "Trying to get basic http binding...");

                bhb = svc.Endpoint.Binding as BasicHttpBinding;
                if (bhb != null)
                {
                    // Keeps local addresses going through the proxy instead of bypassing it.
                    bhb.BypassProxyOnLocal = false;

                    if (string.IsNullOrEmpty(ProxyHost))
                    {
                        // With no host configured, both the binding and the redirect probe use the
                        // system default proxy.
                        webProxy = WebRequest.DefaultWebProxy;
                        bhb.UseDefaultWebProxy = true;
                        GenLib.GenUtils.LogFileWrite(4, 10, THIS_FUNCTION, "Using default proxy");
                    }
                    else
                    {
                        // The binding gets the proxy as a URI with ProxyPort applied. A separate
                        // WebProxy with the same host and port is built for the redirect probe.
                        UriBuilder proxyUri = new UriBuilder(ProxyHost);
                        proxyUri.Port = ProxyPort;
                        bhb.ProxyAddress = proxyUri.Uri;
                        bhb.UseDefaultWebProxy = false;
                        webProxy = new WebProxy(ProxyHost, ProxyPort);
                        GenLib.GenUtils.LogFileWrite(4, 15, THIS_FUNCTION, "Setting Proxy Host to " + ProxyHost + " on port " + ProxyPort);
                    }

                    // ---------------------------------------------------------------------
                    // Use this if you have credentials
                    if ((ProxyUser != null) && (ProxyUser.Length > 0))
                    {
                        bhb.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly;
                        bhb.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                        bhb.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
                        svc.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", ProxyDomain, ProxyUser);
                        svc.ClientCredentials.UserName.Password = ProxyPassword;
                        GenLib.GenUtils.LogFileWrite(4, 20, THIS_FUNCTION, "Setting network credential for user " + ProxyUser + " and domain " + ProxyDomain);
                        // The same account is attached to the WebProxy so the redirect probe
                        // authenticates to the proxy too.
                        nc = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                        webProxy.Credentials = nc;
                    }
                    else  //Doesn't require proxy credentials
                    {
                        GenLib.GenUtils.LogFileWrite(4, 25, THIS_FUNCTION, "Proxy does not require credentials");
                    }
                }
            }

            // ---------------------------------------------------------------------
            if ((webServiceCredentials != null) && (webServiceCredentials.TypeWebAuthentication == EWebAuthentication.EWindows))
            {
                GenLib.GenUtils.LogFileWrite(4, 30, THIS_FUNCTION, "Although this was Windows, trying worked around to basic http binding. Should it be different? DO ERASE!!");
                // Windows authentication forces TransportCredentialOnly with a Windows credential
                // type. This replaces any security mode set in the proxy block above, and sets
                // both the user-name and Windows credentials.
                bhb = svc.Endpoint.Binding as BasicHttpBinding;
                bhb.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
                bhb.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
                svc.ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", webServiceCredentials.DomainName, webServiceCredentials.UserName);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.DomainName);
            }

            // ---------------------------------------------------------------------
            // Setup up dual webservice capability            
            if (enableRedirectUrl == true)
            {
                // Probes the current endpoint address through the proxy built above. On success
                // the endpoint is replaced by the URL the server finally answered from.
                GenLib.GenUtils.LogFileWrite(4, 35, THIS_FUNCTION, "Redirect URL enabled. Trying to redirect...");
                responseUrl = string.Empty;
                // A false result, including a cached "no redirect", leaves the endpoint as it was
                // and only logs.
                if (RedirectUrl(svc.Endpoint.Address.ToString(), webProxy, EnableLicenseServerRedirectCaching, ref responseUrl, out errorMessage) == true)
                {
                    GenLib.GenUtils.LogFileWrite(4, 40, THIS_FUNCTION, "Redirect URL unchanged to " + responseUrl);
                    svc.Endpoint.Address = new EndpointAddress(responseUrl);
                }
                else
                {
                    GenLib.GenUtils.LogFileWrite(2, 50, THIS_FUNCTION, "Could not redirect to " + responseUrl + ". Reason: " + errorMessage);
                }
            }

            if (EnableDRSite == true)
            {
                string useUrl;
                // Runs after the redirect step, so the DR redirector sees the possibly redirected
                // address. An empty result keeps that address.
                useUrl = drRedirector.CheckForRedirection(redirectorUrl, svc.Endpoint.Address.Uri.AbsoluteUri, false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(useUrl))
                {
                    GenLib.GenUtils.LogFileWrite(4, 41, THIS_FUNCTION, "Using redirected Url " + useUrl);
                    svc.Endpoint.Address = new EndpointAddress(useUrl);
                }
            }

            // ---------------------------------------------------------------------
            ApplyTimeout(svc, Timeout);
            // ---------------------------------------------------------------------
            // Adding HttpHeaders for setting culture name. Cannot enable soap extension to use SetClientLanguage method Asynchronously
            if (enableSoapExtension == true)
            {
                try
                {
                    // Forms authentication puts the user name and password in ActionName and
                    // Signature. ClientID is not touched here, so it keeps any earlier value.
                    if ((webServiceCredentials != null) && (webServiceCredentials.TypeWebAuthentication == EWebAuthentication.EForms))
                    {
                        if (soapExtension == null)
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        soapExtension.ActionName = webServiceCredentials.UserName;
                        soapExtension.Signature = webServiceCredentials.Password;
                    }
                    else
                    {
                        // Otherwise the credentials are cleared. ClientID gets CultureName, or the
                        // current thread's culture when that is empty.
                        if (soapExtension == null)
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        soapExtension.ActionName = string.Empty;
                        soapExtension.Signature = string.Empty;

                        if (string.IsNullOrEmpty(CultureName))
                            soapExtension.ClientID = Thread.CurrentThread.CurrentCulture.Name;
                        else
                            soapExtension.ClientID = CultureName;
                    }
                }
                catch (Exception)
                {
                    //ignore
                }

            }
        }
        // ------------------------------------------------------------------------------------
        private void ApplyTimeout(QlmAspService.QlmServiceSoapClient svc, int timeout)
        {
            BasicHttpBinding bhb;

            // -1 means unset, so the binding keeps its own timeouts.
            if (timeout == -1)
                return;
            bhb = svc.Endpoint.Binding as BasicHttpBinding;
            // Timeout is read as milliseconds: 30000 gives 30 seconds for both receive and open.
            // Send and close timeouts are not changed.
            bhb.ReceiveTimeout = new TimeSpan(0, 0, 0, 0, timeout);
            bhb.OpenTimeout = new TimeSpan(0, 0, 0, 0, timeout);
        }
        // ---------------------------------------------------------------------
        // Redirect wsdl depending on URL resolution to allow for Disaster Recovery sites
        public static bool RedirectUrl(string url, System.Net.IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            int slashPos;
            errorMessage = string.Empty;
            HttpWebResponse httpResponse = null;
            try
            {
                // Normalizes to a URL ending in /service.asmx, case-insensitively.
                // "h/x/Service.asmx?WSDL" loses its last five characters, and "h/x" becomes
                // "h/x/service.asmx".
                if (url.ToLower().EndsWith("/service.asmx?wsdl") == true)
                    url = url.Substring(0, url.Length - "?WSDL".Length);
                else if (url.ToLower().EndsWith("/service.asmx") == false)
                    url = url + "/service.asmx";
                // ------------------------------------------------------------------------------------
                if (useCaching == true)
                {
                    // A cache hit returns whether a non-empty target was stored. On a miss
                    // TryGetValue sets redirectUrl to null, so the caller's value is not kept.
                    if (cacheRedirectUrls != null && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                        return (!string.IsNullOrEmpty(redirectUrl));
                }

                // Without a proxy the request carries the process's default credentials. With a
                // proxy it sets only the proxy, which holds its own credentials.
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(url);

                if (webProxy == null)
                    httpRequest.Credentials = CredentialCache.DefaultCredentials;
                else
                    httpRequest.Proxy = webProxy;

                // HttpWebRequest follows redirects by default, so ResponseUri is the final
                // address. An error status throws a WebException, which ends in false with nothing
                // cached.
                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                if (httpResponse != null)
                    if (String.Compare(httpResponse.ResponseUri.AbsoluteUri, url, true) != 0)
                    {
                        string hostPlusModule = string.Empty;
                        // Here url always ends in /service.asmx, so the last segment matches and
                        // is cleared. redirectUrl then becomes the full final URI, service page
                        // included, ready to use as an endpoint address.
                        slashPos = url.LastIndexOf('/');
                        if (slashPos != -1)
                        {
                            hostPlusModule = url.Substring(slashPos);
                            if (string.Equals(hostPlusModule, @"/service.asmx", StringComparison.OrdinalIgnoreCase))
                                hostPlusModule = string.Empty;
                        }

                        if (string.IsNullOrEmpty(hostPlusModule))
                            redirectUrl = httpResponse.ResponseUri.AbsoluteUri;
                        else
                            redirectUrl = httpResponse.ResponseUri.AbsoluteUri.Replace(hostPlusModule, "");
                        // Only redirected URLs reach this store, so the cached value always
                        // includes the service page.
                        if (useCaching == true && cacheRedirectUrls != null)
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        return true;
                    }
                    else
                    {
                        // Same address after the request: records "no redirect" and falls through
                        // to return false.
                        if (useCaching == true && cacheRedirectUrls != null)
                            cacheRedirectUrls[url.ToLower()] = string.Empty;
                    }
            }
            catch (WebException ex_we)
            {
                // Both catch blocks report through errorMessage, and the method returns false.
                errorMessage = GenLib.GenUtils.ExceptionToFullMessage(ex_we);
            }
            catch (Exception ex)
            {
                errorMessage = GenLib.GenUtils.ExceptionToFullMessage(ex);
            }
            finally
            {
                // Closes the response on every path, including the early return after a redirect.
                if (httpResponse != null)
                    httpResponse.Close();
            }

            return false;
        }
        // ---------------------------------------------------------------------
        // Follows a permanent redirect manually when the request fails with one
        private static HttpWebResponse GetResponseFollowingRedirect(HttpWebRequest request)
        {
            HttpWebResponse queryResponse = null;
            try
            {
                // Returns directly when the request succeeds; the catch below handles a single
                // redirect.
                queryResponse = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // ex.Response is null for failures without an HTTP reply, such as timeouts or name
                // resolution errors. Those are rethrown like any other non-308 error.
                HttpWebResponse hwr = (HttpWebResponse)ex.Response;
                // Only a 308 PermanentRedirect is followed, and only once; any other failure is
                // rethrown. The second request is built from the Location header and takes the
                // first request's proxy.
                if (hwr != null && hwr.StatusCode == HttpStatusCode.PermanentRedirect)
                {
                    string sNewLocation = hwr.Headers["Location"];
                    hwr.Close();
                    HttpWebRequest hwr2 = (HttpWebRequest)HttpWebRequest.Create(sNewLocation); // Request new
                    hwr2.Proxy = request.Proxy;
                    queryResponse = (HttpWebResponse)hwr2.GetResponse(); // Do it again.
                }
                else
                    throw;
            }
            return queryResponse;
        }
        // ------------------------------------------------------------------------------------
        private void ApplyTimeout(QlmService svc)
        {
            // Sets the client's own Timeout only when a value other than -1 has been configured.
            if (timeout != -1)
                svc.Timeout = timeout;
        }
        // ---------------------------------------------------------------------

        // Read the proxy settings based on GUID
        public void ReadProxySettings(string guid)
        {
            char[] szSeparators;
            string[] values;
            string csString;

            // With no GUID there is no registry key to read, and all current settings stay.
            if (string.IsNullOrEmpty(guid) == true)
                return;

            try
            {
                // The key name is the GUID followed by NET_PROXY_SETTINGS_REG_KEY. An empty value
                // leaves the settings untouched.
                csString = GenLib.GenUtils.ReadRegKey(guid + GenLib.QlmConstants.NET_PROXY_SETTINGS_REG_KEY);  // read registry
                if (csString.Length <= 0)
                    return;

                // Stored values are decrypted under UID_SYMBOL with the .NET encoding from
                // CryptoSettings.
                csString = GenLib.QlmCrypto.QlmCrypto.DecrFromStr(csString, GenLib.QlmConstants.UID_SYMBOL, GenLib.CryptoSettings.GetDotNetEncoding());

                szSeparators = new char[1] { ';' };
                values = csString.Split(szSeparators, StringSplitOptions.None);
                // The expected layout is flag;user;domain;password, with ;host;port optionally
                // added. Fewer than four fields changes nothing.
                if (values.Length < 4)
                    return;

                // The flag is parsed first, so an invalid flag throws before any field changes,
                // and the outer catch ignores it.
                useProxy = bool.Parse(values[0]);
                proxyUser = values[1];
                proxyDomain = values[2];
                proxyPwd = values[3];

                // Only exactly six fields add host and port. Five, or seven and more, keep just
                // the first four.
                if (values.Length != 6)
                    return;
                try
                {
                    // useProxyHost and proxyHost are set before the port is parsed. A non-numeric
                    // port leaves them set, with proxyPort unchanged.
                    useProxyHost = true;
                    proxyHost = values[4];
                    proxyPort = Convert.ToInt32(values[5], 10);
                }
                catch
                {
                    // ignore invalid proxy host settings
                }
            }
            catch
            {
                // ignore all errors 
            }
        }

        #region .NET Core support
        // ---------------------------------------------------------------------
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool isAssigned = false;
            // 0 hands protocol selection back to the operating system. This setting, like the
            // others here, is process-wide through ServicePointManager.
            if (communicationProtocolType == 0)
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
                return;
            }

            // The first matching protocol replaces the current setting, and later ones are ORed
            // in. 3072|768 (Tls12|Tls11) ends as Tls11|Tls12, and any protocol enabled before this
            // call is dropped.
            if (HasFlag(communicationProtocolType, (int)SecurityProtocolType.Tls) == true)
            {
                if (isAssigned == true)
                    ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls;
                else
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;

                GenLib.GenUtils.LogFileWrite(4, 632, "ConfigureCommunicationProtocol", "Changed security protocol to Tls as argument specifies. - " + ServicePointManager.SecurityProtocol);
                isAssigned = true;
            }

            if (HasFlag(communicationProtocolType, (int)SecurityProtocolType.Tls11) == true)
            {
                if (isAssigned == true)
                    ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11;
                else
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
                isAssigned = true;
            }


            if (HasFlag(communicationProtocolType, (int)SecurityProtocolType.Tls12) == true)
            {
                if (isAssigned == true)
                    ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
                else
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                isAssigned = true;
            }

            if (HasFlag(communicationProtocolType, (int)SecurityProtocolType.Tls13) == true)
            {
                // Skipped when the setting is already exactly Tls13. That only happens when no
                // earlier flag matched and a previous call left Tls13 alone.
                if (!ServicePointManager.SecurityProtocol.Equals(SecurityProtocolType.Tls13))
                {
                    if (isAssigned == true)
                        ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls13;
                    else
                        ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
                    isAssigned = true;
                }
            }
        }

        // ---------------------------------------------------------------------
        internal static bool HasFlag(int tlsVersion, int bitValue)
        {
            // True when the requested bits are all inside bitValue, or bitValue is all inside
            // them. For example 3840 (Tls11|Tls12) with 768 gives 768 == bitValue, true; 3072 with
            // 768 gives 0, which matches neither side, false.
            if ((tlsVersion & bitValue) == tlsVersion || (tlsVersion & bitValue) == bitValue)
            {
                return true;
            }
            return false;
        }
        // ---------------------------------------------------------------------
        /// <summary>
        /// Initializes the communication with the QLM webservice (Web service or ASPX). It sets up the endpoint (address), culture header, as well as custom HTTP headers required for .NET Core communication. .NET Core does not support SoapHeaders
        /// </summary>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="guid">Specific GUID for wish additional proxy settings could be found in registry</param>
        /// <returns>The new web service URL to be used in subsequent calls</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            // Defaults to preparing header values.
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }
        // ---------------------------------------------------------------------

        /// <summary>
        /// Initializes the communication with the QLM webservice (Web service or ASPX). It sets up the endpoint (address), culture header, as well as custom HTTP headers required for .NET Core communication. .NET Core does not support SoapHeaders
        /// </summary>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="guid">Specific GUID for wish additional proxy settings could be found in registry</param>
        /// <param name="enableHttpHeaders">Define whether you want to pass the values as http headers to the service (would be required for form auth, culture set and license request)</param>
        /// <returns>The new web service URL to be used in subsequent calls</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            const string THIS_FUNCTION = "InitializeCommunicationNetCore";
            // Starts as the input URL and is replaced step by step by the redirect and DR checks.
            // It shadows the redirectUrl field.
            string redirectUrl = webServiceUrl;
            IWebProxy webProxy = null;
            string netResponseUrl;
            string errorMessage;

            GenLib.GenUtils.LogFileWrite(4, 55, THIS_FUNCTION, "Initializing communication for " + webServiceUrl);
            // Registry settings for this GUID are loaded before the proxy is built, so they take
            // effect for the redirect probe.
            ReadProxySettings(guid);

            // This proxy is used only for the redirect probe. Callers get their own through
            // GetNetCoreProxy, which applies the same rules.
            if (UseProxy == true || UseProxyHost == true)
            {
                GenLib.GenUtils.LogFileWrite(4, 56, THIS_FUNCTION, "Not RutilzingFirewall...");
                // A custom proxy needs both UseProxyHost and a non-empty host; otherwise the
                // system default proxy is used.
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost == true)
                {
                    webProxy = new WebProxy(proxyHost, proxyPort);
                    GenLib.GenUtils.LogFileWrite(4, 57, THIS_FUNCTION, "Setting Proxy Host to " + proxyHost + " on port " + proxyPort);
                }
                else
                {
                    webProxy = WebRequest.DefaultWebProxy;
                    GenLib.GenUtils.LogFileWrite(4, 58, THIS_FUNCTION, "Using default proxy");
                }

                // Credentials are attached only with UseProxy. UseProxyHost alone gives an
                // anonymous proxy.
                if (UseProxy == true)
                {
                    if (!string.IsNullOrEmpty(proxyUser))
                    {
                        NetworkCredential credentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                        webProxy.Credentials = credentials;
                        GenLib.GenUtils.LogFileWrite(4, 59, THIS_FUNCTION, "Setting network credential for user " + proxyUser + " and domain " + proxyDomain);
                    }
                }
            }

            if (enableRedirectUrl == true)
            {
                GenLib.GenUtils.LogFileWrite(4, 60, THIS_FUNCTION, "Redirect URL enabled. Trying to redirect...");

                // An empty field means probe. A configured field value is used as is, with no
                // request.
                if (string.IsNullOrEmpty(this.redirectUrl))
                {
                    netResponseUrl = string.Empty;
                    // On success the probed URL replaces the local one. A cached "no redirect"
                    // returns false with an empty message and so logs nothing.
                    if (RedirectUrlNetCore(webServiceUrl, webProxy, EnableLicenseServerRedirectCaching, ref netResponseUrl, out errorMessage) == true)
                    {
                        redirectUrl = netResponseUrl;
                        GenLib.GenUtils.LogFileWrite(4, 61, THIS_FUNCTION, "Redirect URL unchanged to " + netResponseUrl);
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        GenLib.GenUtils.LogFileWrite(2, 62, THIS_FUNCTION, "Could not redirect. Reason: " + errorMessage);
                    }
                }
                else
                {
                    redirectUrl = this.redirectUrl;
                    GenLib.GenUtils.LogFileWrite(4, 63, THIS_FUNCTION, "Using configured redirect URL " + this.redirectUrl);
                }
            }

            if (EnableDRSite == true)
            {
                string useUrl;
                // The DR redirector sees the URL after any redirect, and an empty answer keeps it.
                useUrl = drRedirector.CheckForRedirection(redirectorUrl, redirectUrl, false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(useUrl))
                {
                    redirectUrl = useUrl;
                    GenLib.GenUtils.LogFileWrite(4, 64, THIS_FUNCTION, "Using redirected Url " + useUrl);
                }
            }

            // ---------------------------------------------------------------------
            // Adding HttpHeaders for setting culture name. Cannot enable soap extension to use SetClientLanguage method Asynchronously
            if (enableHttpHeaders == true)
            {
                // Nothing is sent from here. This block only logs and may fill CultureName;
                // GetNetCoreHttpHeaders builds the actual headers later.
                try
                {
                    if ((webServiceCredentials != null) &&
                        (webServiceCredentials.TypeWebAuthentication == EWebAuthentication.EForms))
                    {                        
                        GenLib.GenUtils.LogFileWrite(4, 67, THIS_FUNCTION, "Setting form based authentivation properties. Username : " + webServiceCredentials.UserName);
                    }
                    else
                    {

                        if (enableClientLanguageDetection == true)
                        {
                            if (string.IsNullOrEmpty(CultureName))
                            {
                                CultureName = Thread.CurrentThread.CurrentCulture.Name;
                            }
                        }

                        GenLib.GenUtils.LogFileWrite(4, 68, THIS_FUNCTION, "Setting SAWCC properties. EncryptionKey : " + CultureName);
                    }
                }
                catch
                {
                    //ignore
                }
            }

            // ---------------------------------------------------------------------
            if (enableClientLanguageDetection == true)
            {
                // Runs whether or not headers were enabled. Once CultureName is filled it stays,
                // so later calls on threads with another culture keep the first value.
                if (string.IsNullOrEmpty(CultureName))
                {
                    CultureName = Thread.CurrentThread.CurrentCulture.Name;
                    GenLib.GenUtils.LogFileWrite(4, 65, THIS_FUNCTION, "Local cultureName : " + CultureName);
                }
            }

            GenLib.GenUtils.LogFileWrite(4, 66, THIS_FUNCTION, "New Redirect URL (NetCore Case) - " + redirectUrl);
            // Callers must use this URL for subsequent requests; no client object is changed here.
            return redirectUrl;
        }

        /// <summary>
        /// Gets a dictionary with the HTTP Header settings for culture, form authentication and time zone offset. The settings are required to be configured based on the webservice. Only required for .NET Core
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            // Header names are compared case-insensitively, so each name below can be added at
            // most once.
            Dictionary<string, string> httpHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // An explicit or earlier-detected CultureName wins; otherwise the current thread's
            // culture is sent only when detection is on.
            if (!string.IsNullOrEmpty(CultureName))
            {
                httpHeaders.Add("Culture", CultureName);
            }
            else if (enableClientLanguageDetection == true)
            {
                httpHeaders.Add("Culture", Thread.CurrentThread.CurrentCulture.Name);
            }

            // User name and password go out as plain header values, and only under forms
            // authentication. Empty values are skipped.
            if ((webServiceCredentials != null) &&
                (webServiceCredentials.TypeWebAuthentication == EWebAuthentication.EForms))
            {
                if (!string.IsNullOrEmpty(webServiceCredentials.UserName))
                {
                    httpHeaders.Add("UserName", webServiceCredentials.UserName);
                }

                if (!string.IsNullOrEmpty(webServiceCredentials.Password))
                {
                    httpHeaders.Add("Password", webServiceCredentials.Password);
                }
            }

            // ---------------------------------------------------------------------
            DateTimeOffset date = DateTimeOffset.Now;
            // For example UTC+5:30 gives "330" and UTC-5 gives "-300". UTC itself sends no header,
            // because the offset is zero.
            TimeSpan MobileOffset = date.Offset;
            double MobileOffsetMinute = MobileOffset.TotalMinutes;
            if (MobileOffsetMinute != 0)
                httpHeaders.Add("MobileOffsetMinute", MobileOffsetMinute.ToString("G"));

            return httpHeaders;
        }

        /// <summary>
        /// Gets a NetworkCredential based on the username, password and domain of the web service credentials when Windows authentication is used
        /// </summary>
        /// <returns></returns>
        public NetworkCredential GetNetCoreCredentials()
        {
            // Any other authentication type, or no credentials at all, returns null.
            if ((webServiceCredentials != null) &&
                (webServiceCredentials.TypeWebAuthentication == EWebAuthentication.EWindows))
            {
                return new NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.DomainName);
            }
            return null;
        }

        /// <summary>
        /// Gets a custom or default IWebProxy intended for .NET Core
        /// </summary>
        /// <returns></returns>
        public IWebProxy GetNetCoreProxy()
        {
            // With neither proxy flag set, null tells the caller not to set a proxy.
            if (UseProxy == false && UseProxyHost == false)
                return null;

            IWebProxy webProxy;
            // Same rule as in InitializeCommunicationNetCore, but the registry is not read here;
            // it uses whatever fields are current.
            if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost == true)
            {
                webProxy = new WebProxy(proxyHost, proxyPort);
            }
            else
            {
                webProxy = WebRequest.DefaultWebProxy;
            }

            //Set credentials for proxy if required.
            if (UseProxy == true)
            {
                if (!string.IsNullOrEmpty(proxyUser))
                {
                    NetworkCredential credentials = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credentials;
                }
            }

            return webProxy;
        }
        #endregion

        #region .NET Core redirection and timeout

        /// <summary>
        /// Checks the redirect URL using the .NET Core version of WebRequest
        /// </summary>
        /// <param name="url"></param>
        /// <param name="webProxy"></param>
        /// <param name="useCaching"></param>
        /// <param name="redirectUrl"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            int slashPos;
            errorMessage = string.Empty;
            HttpWebResponse httpResponse = null;
            try
            {
                string enableUrl = url;
                // Unlike RedirectUrl this check is case-sensitive, and a trailing ?WSDL is not
                // stripped first. "h/x" becomes "h/x/service.asmx?WSDL".
                if (enableUrl.EndsWith("/service.asmx") == false)
                {
                    enableUrl = enableUrl + "/service.asmx";
                }

                enableUrl = enableUrl + "?WSDL";
                // ------------------------------------------------------------------------------------
                if (useCaching == true)
                {
                    // Keyed by the caller's URL, not enableUrl, so the cache key is the same as
                    // the URL callers pass in.
                    if (cacheRedirectUrls != null && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                        return (!string.IsNullOrEmpty(redirectUrl));
                }

                // Proxy and credential handling mirrors RedirectUrl.
                var httpRequest = (HttpWebRequest)HttpWebRequest.Create(enableUrl);

                if (webProxy == null)
                    httpRequest.Credentials = CredentialCache.DefaultCredentials;
                else
                    httpRequest.Proxy = webProxy;

                httpResponse = (HttpWebResponse)httpRequest.GetResponse();
                if (httpResponse != null)
                    if (String.Compare(httpResponse.ResponseUri.AbsoluteUri, enableUrl, true) != 0)
                    {
                        string hostPlusModule = string.Empty;
                        // The last segment here is "/service.asmx?WSDL", which never equals
                        // "/service.asmx", so the Replace branch runs. A final URI of
                        // "g/x/service.asmx?WSDL" becomes "g/x", the base URL form callers pass
                        // in.
                        slashPos = enableUrl.LastIndexOf('/');
                        if (slashPos != -1)
                        {
                            hostPlusModule = enableUrl.Substring(slashPos);
                            if (string.Equals(hostPlusModule, @"/service.asmx", StringComparison.OrdinalIgnoreCase))
                                hostPlusModule = string.Empty;
                        }

                        if (string.IsNullOrEmpty(hostPlusModule))
                            redirectUrl = httpResponse.ResponseUri.AbsoluteUri;
                        else
                            redirectUrl = httpResponse.ResponseUri.AbsoluteUri.Replace(hostPlusModule, "");
                        // Dropping trailing slashes keeps the result appendable in the same way as
                        // the input URL.
                        redirectUrl = redirectUrl.TrimEnd('/');
                        if (useCaching == true && cacheRedirectUrls != null)
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        return true;
                    }
                    else
                    {
                        // Same address as requested: records "no redirect", and the method returns
                        // false.
                        if (useCaching == true && cacheRedirectUrls != null)
                            cacheRedirectUrls[url.ToLower()] = string.Empty;
                    }
            }
            catch (WebException ex_we)
            {
                // Both catch blocks report through errorMessage, and the method returns false.
                errorMessage = GenLib.GenUtils.ExceptionToFullMessage(ex_we);
            }
            catch (Exception ex)
            {
                errorMessage = GenLib.GenUtils.ExceptionToFullMessage(ex);
            }
            finally
            {
                // Closes the response on every path, including the early return after a redirect.
                if (httpResponse != null)
                    httpResponse.Close();
            }

            return false;
        }

        /// <summary>
        /// Gets the timeout which is intended for .NET Core. The default timeout is 100 seconds.
        /// </summary>
        /// <param name="defaultTimeoutMs"></param>
        /// <returns></returns>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Zero or negative counts as unset: -1 gives 100000, and 20000 stays 20000.
            return timeout <= 0 ? defaultTimeoutMs : timeout;
        }
        #endregion
    }
}
