/*
 * Configures how a licensing client reaches its web service and protects the values it exchanges
 * with it. Proxy, credential, culture, timeout and redirect settings are held per instance, filled
 * from the properties or by ReadProxySettings, then applied by InitializeCommunication to a WCF
 * client, or by InitializeCommunicationNetCore together with GetNetCoreProxy,
 * GetNetCoreCredentials and GetNetCoreHttpHeaders for .NET Core callers. Both paths can probe the
 * service URL for an HTTP redirect through RedirectUrl or RedirectUrlNetCore, which share one
 * static cache, and can then switch to a host chosen by the DR redirector. EncryptRequestArgs and
 * TryDecodeSecuredResponse pack and unpack values in one of two layouts, and the same
 * useNewEncryption flag picks the layout for both. ConfigureCommunicationProtocol and the static
 * SOAP header change process-wide state, so the most recent caller's settings apply to every
 * instance.
 */
using System;

namespace QlmLicenseLib
{
    /// <summary>
    /// The utilities are for web-service usage.
    /// </summary>
    [Serializable()]
    public partial class QlmWebServiceUtils
    {
        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        private const string THIS_MODULE = "QlmWebServiceUtils";
        private string redirectorUrl;
        /// <summary>
        /// Port used with proxyHost; it keeps 80 unless a caller sets it or ReadProxySettings finds
        /// a stored record with six fields.
        /// </summary>
        private int proxyPort = 80;
        private bool useProxy = false;
        /// <summary>
        /// Set to true only by the setter or by ReadProxySettings when a stored record carries a
        /// host and port; while it is true, the .NET Core path uses proxyHost instead of the system
        /// default proxy.
        /// </summary>
        private bool useProxyHost = false;
        private WebServiceCredentials webServiceCredentials = null;
        /// <summary>
        /// Public field, on by default; when it is true, both initialization paths probe the
        /// service URL for a redirect before any DR host check.
        /// </summary>
        public bool enableRedirectUrl = true;
        /// <summary>
        /// Nothing in this file assigns this field; while it stays empty,
        /// InitializeCommunicationNetCore probes for a redirect, and once it is non-empty that URL
        /// is used directly with no network request.
        /// </summary>
        private string redirectUrl = string.Empty;
        private bool enableDRSite = false;
        private bool enableLicenseServerRedirectCaching = true;
        /// <summary>
        /// Consulted only when EnableDRSite is true, and always after the redirect step, so it
        /// receives the URL that redirection already produced.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();
        /// <summary>
        /// Only stored and returned by the property; ConfigureCommunicationProtocol takes its own
        /// argument and does not read this field.
        /// </summary>
        private int communicationProtocolType = 0;
        /// <summary>
        /// A value of -1 or any other non-positive value makes GetTimeoutNetCore fall back to its
        /// default.
        /// </summary>
        private int timeout = -1;
        private bool enableClientLanguageDetection = true;
        private string cultureName = string.Empty;
        /// <summary>
        /// Chooses the layout in both EncryptRequestArgs and TryDecodeSecuredResponse, so the two
        /// ends of an exchange must agree on it; it has no setter in this file.
        /// </summary>
        private bool useNewEncryption = false;
        private bool encryptArgs = true;
        /// <summary>
        /// Default key taken from the string table; the CommunicationEncryptionKey property can
        /// replace it.
        /// </summary>
        private string communicationEncryptionKey = StringTable.Get(25381);
        private string adminEncryptionKey = "";
        private string floatingDbPassword = "";
        private string clientIpAddress = string.Empty;

        /// <summary>
        /// The constructor ignores any exception from the Apply call, so creating an instance does
        /// not fail because of it.
        /// </summary>
        public QlmWebServiceUtils()
        {
            try
            {
                InstanceHolder076.Apply(false);
            }
            catch { }
        }
        /// <summary>
        /// Returns sWebParamValue unchanged when encryptArgs is false. In the new layout, the
        /// plaintext is the value, the separator from StringTable.Get(25589) and the current clock
        /// ticks, encrypted with communicationKey. In the legacy layout, the plaintext is the
        /// provider key, communicationKey, the value and the ticks, joined by that same separator,
        /// and it is encrypted with the provider key and the given encoding. Because ticks are
        /// appended, the plaintext changes from call to call even for the same value.
        /// </summary>
        internal string EncryptRequestArgs(string sWebParamValue, string communicationKey, System.Text.Encoding encoding)
        {
            string sWebParamValueRes = string.Empty;
            string sWebParamValueRes1 = string.Empty;
            DateTime dt;
            long ticks;
            dt = Clock.GetNow();
            // The new layout is checked first, so when both flags are set the legacy branch is
            // never reached.
            if (encryptArgs && useNewEncryption)
            {
                ticks = dt.Ticks;
                sWebParamValueRes1 = string.Concat(sWebParamValue, StringTable.Get(25589), ticks.ToString());
                sWebParamValueRes = InstanceHolder077.Encrypt(sWebParamValueRes1, communicationKey);
            }
            else if (encryptArgs)
            {
                ticks = dt.Ticks;
                // The field order here is the order TryDecodeSecuredResponse expects: part 0 holds
                // the provider key, part 1 must equal communicationKey, and the last part is the
                // ticks.
                sWebParamValueRes1 = string.Concat(new string[]
                {
                    CipherKeyProvider.GetKey(KeyMaterialProvider.GetMaterial()),
                    StringTable.Get(25589),
                    communicationKey,
                    StringTable.Get(25589),
                    sWebParamValue,
                    StringTable.Get(25589),
                    ticks.ToString()
                });
                sWebParamValueRes = HolderNode016.Encrypt(sWebParamValueRes1, CipherKeyProvider.GetKey(KeyMaterialProvider.GetMaterial()), encoding);
            }
            else
                sWebParamValueRes = sWebParamValue;
            return sWebParamValueRes;
        }
        /// <summary>
        /// Returns true with an empty result for null or empty input. Otherwise it decrypts and
        /// strips the trailing ticks; in the legacy layout it also checks the embedded keys. Any
        /// exception, such as too few parts to read uparts[1], is caught and turned into
        /// sErrorMessage with a false return. In the legacy layout, the result is built by
        /// appending to the incoming sWebParamValueRes, so callers are expected to pass it empty.
        /// </summary>
        internal bool TryDecodeSecuredResponse(string sWebParamValue, string communicationKey, System.Text.Encoding encoding, ref string sWebParamValueRes, ref string sErrorMessage)
        {
            string[] uparts = null;
            bool bFound;
            bool retResult = false;
            try
            {
                string slParamValue = string.Empty;
                bool bEmpty = string.IsNullOrEmpty(sWebParamValue);
                if (bEmpty)
                {
                    sWebParamValueRes = string.Empty;
                    return true;
                }
                // The new format drops everything from the last '!' on, so the trailing ticks are
                // removed while any '!' inside the value itself is kept.
                if (useNewEncryption)
                {
                    // In the new layout, no key field is checked: a value that decrypts without an
                    // exception is accepted.
                    slParamValue = InstanceHolder078.Decrypt(sWebParamValue, communicationKey);
                    int lastSep = slParamValue.LastIndexOf('!');
                    sWebParamValueRes = lastSep >= 0 ? slParamValue.Substring(0, lastSep) : slParamValue;
                    retResult = true;
                }
                else
                {
                    slParamValue = Decryptor2.Decrypt(sWebParamValue, CipherKeyProvider.GetKey(KeyMaterialProvider.GetMaterial()), encoding);
                    // Example: a decrypted value "K!ck!a!b!123" splits into five parts. Part 0
                    // must contain the provider key and part 1 must equal communicationKey. The
                    // loop then joins parts 2 and 3 with StringTable.Get(26790) and leaves out
                    // "123", the ticks.
                    uparts = slParamValue.Split('!', StringSplitOptions.None);
                    bFound = uparts[0].Contains(CipherKeyProvider.GetKey(KeyMaterialProvider.GetMaterial()));
                    if (bFound)
                    {
                        // A key mismatch returns false at once, and sWebParamValueRes is left
                        // untouched.
                        if (uparts[1] != communicationKey)
                        {
                            sErrorMessage = InstanceHolder079.GetMessage();
                            return false;
                        }
                        int lastIndex = uparts.Length - 1;
                        // The loop stops before lastIndex, so the ticks part is dropped. When the
                        // value part is missing, as in "K!ck!123", the loop does not run and the
                        // result is empty but still counts as success.
                        for (int i = 2; i < lastIndex; i++)
                        {
                            sWebParamValueRes = sWebParamValueRes + uparts[i];
                            if (i < lastIndex - 1)
                                sWebParamValueRes = sWebParamValueRes + StringTable.Get(26790);
                        }
                        retResult = true;
                    }
                    else
                    {
                        // Part 0 lacks the provider key; the message is formatted with the raw,
                        // still encrypted input.
                        sErrorMessage = string.Format(InstanceHolder080.GetMessage(), sWebParamValue);
                    }
                }
            }
            catch (Exception e)
            {
                sErrorMessage = string.Format(InstanceHolder081.GetMessage(), e.Message);
            }
            return retResult;
        }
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
        /// <summary>
        /// Used as the proxy password in both initialization paths and read from the fourth field
        /// of the stored proxy record.
        /// </summary>
        public string ProxyPassword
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
        /// <summary>
        /// When empty, both initialization paths use System.Net.WebRequest.DefaultWebProxy instead
        /// of building a WebProxy from this host and ProxyPort.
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
        public int ProxyPort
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
        /// <summary>
        /// Passed unchanged to SetServiceTimeout by InitializeCommunication; GetTimeoutNetCore
        /// treats zero or negative values as "use the default".
        /// </summary>
        public int Timeout
        {
            get
            {
                return timeout;
            }
            set
            {
                timeout = value;
            }
        }
        public bool EnableClientLanguageDetection
        {
            get
            {
                return enableClientLanguageDetection;
            }
            set
            {
                enableClientLanguageDetection = value;
            }
        }
        /// <summary>
        /// When empty, the language sent to the service comes from the current thread culture;
        /// InitializeCommunicationNetCore may fill it permanently from that culture.
        /// </summary>
        public string CultureName
        {
            get
            {
                return cultureName;
            }
            set
            {
                cultureName = value;
            }

        }
        public string ClientIpAddress
        {
            get
            {
                return clientIpAddress;
            }
            set
            {
                clientIpAddress = value;
            }
        }
        public WebServiceCredentials WSCredentials
        {
            get { return webServiceCredentials; }
            set { webServiceCredentials = value; }
        }
        public bool EnableDRSite
        {
            get { return enableDRSite; }
            set { enableDRSite = value; }
        }
        public string RedirectorUrl
        {
            get { return redirectorUrl; }
            set { redirectorUrl = value; }
        }
        public bool EnableLicenseServerRedirectCaching
        {
            get { return enableLicenseServerRedirectCaching; }
            set { enableLicenseServerRedirectCaching = value; }
        }
        /// <summary>
        /// When false, EncryptRequestArgs returns its input as plain text; decoding does not read
        /// this flag.
        /// </summary>
        public bool EncryptArgs
        {
            get { return encryptArgs; }
            set { encryptArgs = value; }
        }
        public int CommunicationProtocolType
        {
            get
            {
                return communicationProtocolType;
            }
            set
            {
                communicationProtocolType = value;
            }
        }
        // tls - 3072, 12288...

        public void InitializeCommunication(global::QlmLicenseLib.QlmWebService.QlmService svc, string guid)
        {
            InitializeCommunication(svc, guid, true);
        }
        /// <summary>
        /// Steps run in a fixed order: proxy setup builds the webProxy that the redirect probe then
        /// reuses, Windows credentials are applied, the endpoint may be replaced by a redirect and
        /// then by a DR host, the timeout is set, and last the shared SOAP header is filled. With
        /// UseProxy set, a binding that is not a BasicHttpBinding gets no proxy changes, and
        /// webProxy stays null, so the redirect probe goes out with no proxy.
        /// </summary>
        public void InitializeCommunication(global::QlmLicenseLib.QlmWebService.QlmService svc, string guid, bool enableSoapExtension)
        {
            System.Net.IWebProxy webProxy = null;
            System.UriBuilder endPoint;
            System.Net.NetworkCredential credentials;
            string errorMessage;

            System.ServiceModel.BasicHttpBinding basicHttpBinding = null;
            if (UseProxy)
            {
                Logger3.Log(4, 5, StringTable.Get(27313), StringTable.Get(27302));
                basicHttpBinding = svc.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;
                if (basicHttpBinding != null)
                {
                    basicHttpBinding.BypassProxyOnLocal = false;
                    if (string.IsNullOrEmpty(ProxyHost))
                    {
                        // With no host configured, the binding and the redirect probe both use the
                        // system default proxy.
                        webProxy = System.Net.WebRequest.DefaultWebProxy;
                        basicHttpBinding.UseDefaultWebProxy = true;
                        Logger3.Log(4, 10, StringTable.Get(27313), StringTable.Get(28025));
                    }
                    else
                    {
                        endPoint = new System.UriBuilder(ProxyHost);
                        endPoint.Port = ProxyPort;
                        basicHttpBinding.ProxyAddress = endPoint.Uri;
                        basicHttpBinding.UseDefaultWebProxy = false;
                        webProxy = new System.Net.WebProxy(ProxyHost, ProxyPort);
                        Logger3.Log(4, 15, StringTable.Get(27313), string.Format(StringTable.Get(27957), ProxyHost, ProxyPort));
                    }
                    // Proxy credentials switch the binding to Transport security for an HTTPS
                    // endpoint, or to TransportCredentialOnly for an HTTP endpoint.
                    if (ProxyUser != null && ProxyUser.Length > 0)
                    {
                        basicHttpBinding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == Uri.UriSchemeHttps ? System.ServiceModel.BasicHttpSecurityMode.Transport : System.ServiceModel.BasicHttpSecurityMode.TransportCredentialOnly;
                        basicHttpBinding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;
                        basicHttpBinding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.Basic;
                        svc.ClientCredentials.UserName.UserName = string.Format(StringTable.Get(37737), ProxyDomain, ProxyUser);
                        svc.ClientCredentials.UserName.Password = ProxyPassword;
                        Logger3.Log(4, 20, StringTable.Get(27313), string.Format(StringTable.Get(37713), ProxyUser, ProxyDomain));
                        credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                        // Credentials are put on webProxy as well as on the binding so that the
                        // redirect probe, which uses webProxy, can also authenticate to the proxy.
                        webProxy.Credentials = credentials;
                    }
                    else
                    {
                        Logger3.Log(4, 25, StringTable.Get(27313), StringTable.Get(37674));
                    }
                }
            }

            // Windows authentication sets TransportCredentialOnly even when proxy credentials
            // above chose Transport, because this block runs second and overwrites the mode.
            if (webServiceCredentials != null && webServiceCredentials.Mode == EWebAuthentication.EWindows)
            {
                Logger3.Log(4, 30, StringTable.Get(27313), StringTable.Get(37863));
                basicHttpBinding = svc.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;
                basicHttpBinding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.TransportCredentialOnly;
                basicHttpBinding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Windows;
                svc.ClientCredentials.UserName.UserName = string.Format(StringTable.Get(37737), webServiceCredentials.Domain, webServiceCredentials.UserName);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.Domain);
            }

            if (enableRedirectUrl)
            {
                Logger3.Log(4, 35, StringTable.Get(27313), StringTable.Get(37825));
                string redirectedUrl = string.Empty;
                // The probe goes through the proxy from above, if one was set up. On failure the
                // endpoint is left as it was and only a warning is logged.
                if (RedirectUrl(svc.Endpoint.Address.ToString(), webProxy, EnableLicenseServerRedirectCaching, ref redirectedUrl, out errorMessage))
                {
                    Logger3.Log(4, 40, StringTable.Get(27313), string.Format(StringTable.Get(37778), redirectedUrl));
                    svc.Endpoint.Address = new System.ServiceModel.EndpointAddress(redirectedUrl);
                }
                else
                {
                    Logger3.Log(2, 50, StringTable.Get(27313), string.Format(StringTable.Get(39535), redirectedUrl, errorMessage));
                }
            }
            string sReDirect;
            if (EnableDRSite)
            {
                // Checks svc.Url rather than the local redirect result, so the DR host decision is
                // made on whatever the client reports as its current URL.
                sReDirect = drRedirector.CheckRedirectHost(redirectorUrl, svc.Url.ToString(), false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(sReDirect))
                {
                    Logger3.Log(4, 41, StringTable.Get(27313), string.Format(StringTable.Get(39485), sReDirect));
                    svc.Endpoint.Address = new System.ServiceModel.EndpointAddress(sReDirect);
                }
            }

            this.SetServiceTimeout(svc, Timeout);
            // The header object is static and shared by all instances, so each call overwrites the
            // user name, password and culture that an earlier call on any instance stored.
            if (enableSoapExtension)
            {
                try
                {
                    // In forms mode, the culture is left as the previous call set it; only the
                    // non-forms branch clears the credentials and sets the culture.
                    if (webServiceCredentials != null && webServiceCredentials.Mode == EWebAuthentication.EForms)
                    {
                        if (soapExtension == null)
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        soapExtension.UserName = webServiceCredentials.UserName;
                        soapExtension.Password = webServiceCredentials.Password;
                    }
                    else
                    {
                        if (soapExtension == null)
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        soapExtension.UserName = string.Empty;
                        soapExtension.Password = string.Empty;
                        // Unlike the .NET Core path, this branch fills the culture even when
                        // enableClientLanguageDetection is false.
                        if (string.IsNullOrEmpty(CultureName))
                            soapExtension.CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                        else
                            soapExtension.CultureName = CultureName;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Created lazily by InitializeCommunication and reused from then on; it holds the state of
        /// the last call on any instance.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;

        /// <summary>
        /// Appends a suffix to url and issues a request; if the response URI differs from the
        /// request URI, ignoring case, that URI, minus the request's last path segment, becomes
        /// redirectUrl and the method returns true. With caching on, the suffixed, lowercased URL
        /// is the key: a stored empty string means "no redirect" and returns false without a
        /// request. Failures return false with errorMessage set and are not cached, so the next
        /// call tries again.
        /// </summary>
        public static bool RedirectUrl(string url, System.Net.IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            System.Net.HttpWebResponse httpWebResponse = null;
            System.Net.HttpWebRequest httpWebRequest;
            int iEnd;
            string sHostSuffix;
            bool bHostSuffix;
            bool bRes = false;
            errorMessage = string.Empty;
            try
            {
                url += StringTable.Get(40861);
                if (useCaching)
                {
                    // TryGetValue sets redirectUrl to null on a miss, so after a miss the caller's
                    // incoming value is lost even if the request then fails.
                    if (cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    {
                        bRes = !string.IsNullOrEmpty(redirectUrl);
                        return bRes;
                    }
                }
                httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                // With no proxy supplied, the request is given the empty proxy from HolderNode027
                // instead of the default one.
                if (webProxy == null)
                    httpWebRequest.Proxy = HolderNode027.GetEmptyProxy();
                else
                    httpWebRequest.Proxy = webProxy;

                httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebResponse != null)
                {
                    if (string.Compare(httpWebResponse.ResponseUri.AbsoluteUri, url, true) != 0)
                    {
                        sHostSuffix = string.Empty;
                        // Takes the last segment from the final '/' onward. Unless it contains
                        // StringTable.Get(40458), that segment is removed from the response URI
                        // with Replace, which removes every occurrence, not just the trailing one.
                        iEnd = url.LastIndexOf('/');
                        if (iEnd != -1)
                        {
                            sHostSuffix = url.Substring(iEnd);
                            bHostSuffix = sHostSuffix.Contains(StringTable.Get(40458));
                            if (bHostSuffix)
                                sHostSuffix = string.Empty;
                        }

                        if (string.IsNullOrEmpty(sHostSuffix))
                            redirectUrl = httpWebResponse.ResponseUri.AbsoluteUri;
                        else
                            redirectUrl = httpWebResponse.ResponseUri.AbsoluteUri.Replace(sHostSuffix, "");
                        if (useCaching)
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        bRes = true;
                        return bRes;
                    }
                    else
                    {
                        // Caching the empty string means a URL that did not redirect is not probed
                        // again for the life of the process.
                        if (useCaching)
                            cacheRedirectUrls[url.ToLower()] = string.Empty;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                errorMessage = e.Message;
                // The error response is closed here because httpWebResponse was never assigned on
                // this path, so the finally block would not close it.
                if (e.Response != null)
                    e.Response.Close();
            }
            catch (System.Exception e)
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
            bRes = false;
            return bRes;
        }

        /// <summary>
        /// Reads a record stored under guid plus a suffix, decrypts it, and splits it on ';'. With
        /// at least four fields it sets useProxy, user, domain and password; with exactly six it
        /// also sets the host and port. For example, "true;user;dom;pw;host;8080" sets all six,
        /// while a five-field record leaves the host unchanged. An empty guid, a short record, or
        /// any exception, such as bool.Parse failing on field 0, leaves the remaining fields as
        /// they were.
        /// </summary>
        public void ReadProxySettings(string guid)
        {
            char[] sep;
            string[] sUserValues;
            bool bValid;
            bool bHostValid;
            if (string.IsNullOrEmpty(guid))
                return;
            try
            {
                string sHostValue = InstanceHolder126.ReadValue(guid + StringTable.Get(32971));
                if (sHostValue.Length > 0)
                {
                    sHostValue = Decryptor2.Decrypt(sHostValue, CipherKeyProvider.GetKey(KeyMaterialProvider.GetMaterial()), EncodingProvider.GetEncoding());
                    sep = new char[] { ';' };
                    sUserValues = sHostValue.Split(sep, StringSplitOptions.None);
                    bValid = sUserValues.Length >= 4;
                    if (bValid)
                    {
                        useProxy = bool.Parse(sUserValues[0]);
                        proxyUser = sUserValues[1];
                        proxyDomain = sUserValues[2];
                        proxyPwd = sUserValues[3];
                        bHostValid = sUserValues.Length == 6;
                        if (bHostValid)
                        {
                            try
                            {
                                // useProxyHost and proxyHost are set before the port is parsed, so
                                // a bad port leaves them set and proxyPort at its previous value.
                                useProxyHost = true;
                                proxyHost = sUserValues[4];
                                proxyPort = Convert.ToInt32(sUserValues[5].Trim(), 10);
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
        /// Changes System.Net.ServicePointManager.SecurityProtocol, which is process-wide. 0
        /// selects SystemDefault. Otherwise the first protocol that matches replaces the current
        /// value and each later match is ORed in, so earlier settings are dropped once anything
        /// matches; if nothing matches, the setting is untouched. Example: 3840 (Tls11 768 plus
        /// Tls12 3072) skips Tls (192), sets Tls11, adds Tls12, and skips Tls13 (12288).
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool protocolChanged = false;

            if (communicationProtocolType == 0)
            {
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;
            }
            else
            {
                if (IsProtocolFlagSet(communicationProtocolType, (int)System.Net.SecurityProtocolType.Tls))
                {
                    if (protocolChanged)
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls;
                    else
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls;
                    // Only the Tls branch logs the resulting protocol set.
                    Logger3.Log(4, 632, StringTable.Get(34884), string.Format(StringTable.Get(35678), System.Net.ServicePointManager.SecurityProtocol));
                    protocolChanged = true;
                }

                if (IsProtocolFlagSet(communicationProtocolType, (int)System.Net.SecurityProtocolType.Tls11))
                {
                    if (protocolChanged)
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls11;
                    else
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11;
                    protocolChanged = true;
                }
                if (IsProtocolFlagSet(communicationProtocolType, (int)System.Net.SecurityProtocolType.Tls12))
                {
                    if (protocolChanged)
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls12;
                    else
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                    protocolChanged = true;
                }

                if (IsProtocolFlagSet(communicationProtocolType, (int)System.Net.SecurityProtocolType.Tls13))
                {
                    if (protocolChanged)
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls13;
                    else
                        System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls13;
                    protocolChanged = true;
                }
            }
        }

        /// <summary>
        /// True when either value's bits are a subset of the other's, compared through their common
        /// bits. Example: options 3840 and flags 3072 give 3840 &amp; 3072 = 3072, which equals
        /// flags, so true; options 3072 and flags 192 give 0, which matches neither, so false.
        /// Options of 0 would match every flag, which is why ConfigureCommunicationProtocol handles
        /// 0 separately.
        /// </summary>
        internal static bool IsProtocolFlagSet(int selectedOptions, int flags)
        {
            return ((selectedOptions & flags) == selectedOptions) || ((selectedOptions & flags) == flags);
        }

        // InitializeCommunicationNetCore implementation for .net core (~.NET 5+)
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }

        // InitializeCommunicationNetCore implementation for .net core (~.NET 5+)
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            string webUrl = webServiceUrl;
            System.Net.IWebProxy webProxy = null;
            System.Net.NetworkCredential credentials;
            string errorMessage;

            Logger3.Log(4, 55, StringTable.Get(36426), string.Format(StringTable.Get(36398), webServiceUrl));
            ReadProxySettings(guid);

            if (UseProxy || UseProxyHost)
            {
                Logger3.Log(4, 56, StringTable.Get(36426), StringTable.Get(36565));
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    webProxy = new System.Net.WebProxy(proxyHost, proxyPort);
                    Logger3.Log(4, 57, StringTable.Get(36426), string.Format(StringTable.Get(36491), proxyHost, proxyPort));
                }
                else
                {
                    webProxy = System.Net.WebRequest.DefaultWebProxy;
                    Logger3.Log(4, 58, StringTable.Get(36426), StringTable.Get(45417));
                }

                // Credentials are attached only when UseProxy is set; a proxy enabled only through
                // UseProxyHost goes out without credentials.
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    credentials = new System.Net.NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credentials;
                    Logger3.Log(4, 59, StringTable.Get(36426), string.Format(StringTable.Get(45766), proxyUser, proxyDomain));
                }
            }

            if (enableRedirectUrl)
            {
                Logger3.Log(4, 60, StringTable.Get(36426), StringTable.Get(45741));
                // A non-empty redirectUrl field skips the network probe and is used as is.
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    string redirectedUrl = string.Empty;
                    if (RedirectUrlNetCore(webServiceUrl, webProxy, EnableLicenseServerRedirectCaching, ref redirectedUrl, out errorMessage))
                    {
                        webUrl = redirectedUrl;
                        Logger3.Log(4, 61, StringTable.Get(36426), string.Format(StringTable.Get(46408), redirectedUrl));
                    }
                    // Logged whenever an error message is present, whether or not the probe
                    // returned true.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        Logger3.Log(2, 62, StringTable.Get(36426), StringTable.Get(46354) + errorMessage);
                    }
                }
                else
                {
                    webUrl = redirectUrl;
                    Logger3.Log(4, 63, StringTable.Get(36426), string.Format(StringTable.Get(46347), redirectUrl));
                }
            }
            string sReDirect;

            if (EnableDRSite)
            {
                // Receives the URL after any redirect, unlike the WCF path, which passes svc.Url.
                sReDirect = drRedirector.CheckRedirectHost(redirectorUrl, webUrl, false, EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(sReDirect))
                {
                    webUrl = sReDirect;
                    Logger3.Log(4, 64, StringTable.Get(36426), string.Format(StringTable.Get(46552), sReDirect));
                }
            }
            // In this block, the forms branch only logs. The other branch may store the current
            // thread culture in CultureName when detection is on.
            if (enableHttpHeaders)
            {
                try
                {
                    if (webServiceCredentials != null && webServiceCredentials.Mode == EWebAuthentication.EForms)
                    {
                        Logger3.Log(4, 67, StringTable.Get(36426), string.Format(StringTable.Get(46329), webServiceCredentials.UserName));
                    }
                    else
                    {
                        if (enableClientLanguageDetection)
                        {
                            if (string.IsNullOrEmpty(CultureName))
                                CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                        }
                        Logger3.Log(4, 68, StringTable.Get(36426), string.Format(StringTable.Get(46265), CultureName));
                    }
                }
                catch { }
            }

            // auto header language
            if (enableClientLanguageDetection && string.IsNullOrEmpty(CultureName))
            {
                CultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
                Logger3.Log(4, 65, StringTable.Get(36426), string.Format(StringTable.Get(48388), CultureName));
            }
            Logger3.Log(4, 66, StringTable.Get(36426), string.Format(StringTable.Get(48231), webUrl));
            string strRes = webUrl;
            return strRes;
        }

        /// <summary>
        /// Builds the headers for .NET Core requests on each call. The language header carries
        /// CultureName, or the current thread culture when CultureName is empty and detection is
        /// on; otherwise no language header is added. Forms user name and password are added
        /// separately, and only when non-empty. A last header carries the seconds elapsed since
        /// local midnight, formatted with StringTable.Get(53402).
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            System.Collections.Generic.Dictionary<string, string> httpHeaders;
            double totalSeconds;
            DateTimeOffset dateSerial;
            TimeSpan timeSpan;

            httpHeaders = new System.Collections.Generic.Dictionary<string, string>(ContextProvider.GetComparer());

            // auto header language
            if (!string.IsNullOrEmpty(CultureName))
            {
                httpHeaders.Add(StringTable.Get(41137), CultureName);
            }
            else if (enableClientLanguageDetection)
            {
                httpHeaders.Add(StringTable.Get(41137), System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            }

            if (webServiceCredentials != null && webServiceCredentials.Mode == EWebAuthentication.EForms)
            {
                if (!string.IsNullOrEmpty(webServiceCredentials.UserName))
                    httpHeaders.Add(StringTable.Get(53361), webServiceCredentials.UserName);
                if (!string.IsNullOrEmpty(webServiceCredentials.Password))
                    httpHeaders.Add(StringTable.Get(53433), webServiceCredentials.Password);
            }

            dateSerial = DateTimeOffset.Now;
            timeSpan = dateSerial.TimeOfDay;
            totalSeconds = timeSpan.TotalSeconds;
            // At exactly midnight the time-of-day value is 0 and that header is left out.
            if (totalSeconds != 0d)
                httpHeaders.Add(StringTable.Get(53418), totalSeconds.ToString(StringTable.Get(53402)));

            return httpHeaders;
        }
        // NET CORE credentials
        public System.Net.NetworkCredential GetNetCoreCredentials()
        {
            System.Net.NetworkCredential credentials;

            // Returns credentials only in Windows mode; for forms mode or no credentials it
            // returns null, and forms credentials travel in the headers instead.
            if (webServiceCredentials != null && webServiceCredentials.Mode == EWebAuthentication.EWindows)
            {
                credentials = new System.Net.NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.Domain);
            }
            else
                credentials = null;
            return credentials;
        }
        // NET CORE
        public System.Net.IWebProxy GetNetCoreProxy()
        {
            System.Net.IWebProxy webProxy = null;
            System.Net.NetworkCredential credentials;

            // Returns null when neither proxy flag is set; otherwise it builds the same proxy as
            // InitializeCommunicationNetCore.
            if (UseProxy || UseProxyHost)
            {
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost)
                    webProxy = new System.Net.WebProxy(proxyHost, proxyPort);
                else
                    webProxy = System.Net.WebRequest.DefaultWebProxy;
                if (UseProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    credentials = new System.Net.NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credentials;
                }
            }
            return webProxy;
        }

        // NET CORE
        public static bool RedirectUrlNetCore(string url, System.Net.IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            System.Net.HttpWebResponse httpWebResponse = null;
            string sHost;
            System.Net.HttpWebRequest httpWebRequest;
            int iEnd;
            string sHostSuffix;
            bool bHostSuffix;
            bool bRes = false;

            errorMessage = string.Empty;
            try
            {
                sHost = url;
                // The marker is added to the end of the URL when the URL does not already end
                // with it.
                if (!sHost.EndsWith(StringTable.Get(53860)))
                    sHost = sHost + StringTable.Get(53860);
                sHost = sHost + StringTable.Get(53958);
                if (useCaching)
                {
                    if (cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    {
                        bRes = !string.IsNullOrEmpty(redirectUrl);
                        return bRes;
                    }
                }
                httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(sHost);

                if (webProxy == null)
                    httpWebRequest.Proxy = HolderNode027.GetEmptyProxy();
                else
                {
                    httpWebRequest.Proxy = webProxy;
                }

                httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebResponse != null)
                {
                    // The response URI is compared with the suffixed request URL, so only a real
                    // change counts as a redirect.
                    if (string.Compare(httpWebResponse.ResponseUri.AbsoluteUri, sHost, true) != 0)
                    {
                        sHostSuffix = string.Empty;
                        iEnd = sHost.LastIndexOf('/');
                        if (iEnd != -1)
                        {
                            sHostSuffix = sHost.Substring(iEnd);
                            bHostSuffix = sHostSuffix.Contains(StringTable.Get(55474));
                            if (bHostSuffix)
                                sHostSuffix = string.Empty;
                        }

                        if (string.IsNullOrEmpty(sHostSuffix))
                            redirectUrl = httpWebResponse.ResponseUri.AbsoluteUri;
                        else
                            redirectUrl = httpWebResponse.ResponseUri.AbsoluteUri.Replace(sHostSuffix, "");
                        // Trailing slashes are trimmed; for example, a response ending in "/svc/"
                        // yields a result ending in "/svc".
                        redirectUrl = redirectUrl.TrimEnd('/');
                        if (useCaching)
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        bRes = true;
                        return bRes;
                    }
                    else
                    {
                        if (useCaching)
                            cacheRedirectUrls[url.ToLower()] = string.Empty;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                errorMessage = e.Message;
                if (e.Response != null)
                    e.Response.Close();
            }
            catch (System.Exception e)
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
            bRes = false;
            return bRes;
        }

        /// <summary>
        /// A Timeout of 0 or -1, the field's default, returns defaultTimeoutMs, which is 100000 ms
        /// unless the caller passes another value.
        /// </summary>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            int timeout = Timeout > 0 ? Timeout : defaultTimeoutMs;
            return timeout;
        }

        /// <summary>
        /// Static and thread-safe, so one cache serves every instance and both probe methods for
        /// the life of the process; nothing in this file removes entries.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> cacheRedirectUrls = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
    }
}
