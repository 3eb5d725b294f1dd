/*
 * Prepares clients for a licensing web service: it sets up proxy, credentials, redirect discovery,
 * timeouts, TLS protocols and per-request language or forms-authentication data, and it wraps the
 * arguments it sends in an encrypted envelope. The WCF path (InitializeCommunication) changes the
 * service client's binding and endpoint in place. The .NET Core path
 * (InitializeCommunicationNetCore plus the GetNetCore helpers) returns a URL, headers,
 * credentials, a proxy and a timeout for the caller to apply. Both paths first take any redirect
 * found by probing the service URL, then let the DR redirector override it. Redirect results are
 * cached in a static dictionary that all instances share. The SOAP header object is also a static
 * that every instance overwrites.
 */
namespace QlmLicenseLib
{
    using System;
    using System.Text;

    [Serializable]
    public partial class QlmWebServiceUtils
    {
        /// <summary>
        /// Proxy fields are set through the properties below or loaded by ReadProxySettings, which
        /// can overwrite them from the encrypted stored settings.
        /// </summary>
        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        /// <summary>
        /// Default port used when only a host is supplied. ReadProxySettings replaces it only when
        /// the stored record has exactly six fields and the port parses.
        /// </summary>
        private int proxyPort = 80;
        private bool useProxy = false;
        /// <summary>
        /// Set to true by ReadProxySettings whenever a six-field record is read, even if parsing
        /// the port then fails.
        /// </summary>
        private bool useProxyHost = false;
        private const string THIS_MODULE = "QlmWebServiceUtils";
        private WebServiceCredentials webServiceCredentials = null;
        public bool enableRedirectUrl = true;
        private string redirectUrl = string.Empty;
        private string redirectorUrl;
        private bool enableDRSite = false;
        private bool enableLicenseServerRedirectCaching = true;
        /// <summary>
        /// One redirector per instance. Its GetRedirectEndpoint result replaces the endpoint only
        /// when it is non-empty.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();
        private int communicationProtocolType = 0;
        /// <summary>
        /// Milliseconds. -1 means not set, so the SetTimeout overloads leave the binding or client
        /// timeouts alone and GetTimeoutNetCore falls back to its default.
        /// </summary>
        private int timeout = -1;
        private bool enableClientLanguageDetection = true;
        private string cultureName = string.Empty;
        /// <summary>
        /// Static, so all instances and both RedirectUrl variants share it. Keys are lower-cased
        /// URLs. An empty-string value records that no redirect was found, so later lookups return
        /// false without another request.
        /// </summary>
        private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> cacheRedirectUrls = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
        private bool useNewEncryption = false;
        private bool encryptArgs = true;
        private string communicationEncryptionKey = StringTable.Lookup(102893);
        private string adminEncryptionKey = string.Empty;
        private string floatingDbPassword = string.Empty;
        private string clientIpAddress = string.Empty;

        /// <summary>
        /// Static and public, so every instance that calls InitializeCommunication overwrites the
        /// same header object. The last caller's credentials and language are the ones in effect.
        /// </summary>
        public static QlmAspService.QlmSoapHeader soapExtension = null;

        public QlmWebServiceUtils()
        {
            try
            {
                // Expect100Continue is a process-wide ServicePointManager setting. Any failure to
                // set it is ignored, so construction never throws.
                System.Net.ServicePointManager.Expect100Continue = false;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Chooses one of three outputs. With encryptArgs off, text is returned unchanged, whatever
        /// useNewEncryption is set to. With both flags on, a StringCrypto envelope keyed by
        /// password is built. With only encryptArgs on, a legacy StringCipher envelope keyed by
        /// Constant.CryptoPassword is built. TryParseLicenseParts reads either envelope back.
        /// </summary>
        internal string BuildEncryptedArguments(string text, string password, System.Text.Encoding textEncoding)
        {
            // The tick count of this timestamp is appended last in both envelopes. Encrypting the
            // same text twice therefore gives different ciphertexts, and the parser discards this
            // final field.
            System.DateTime t = DateTime.Now;

            if (this.encryptArgs == true && this.useNewEncryption == true)
            {
                // The new envelope is text, a separator and the ticks. The caller's password is
                // the encryption key, so it is not embedded.
                string saltValueString = text + StringTable.Lookup(104313);
                saltValueString += t.Ticks.ToString();

                return StringCrypto.Encrypt(saltValueString, password);
            }
            else if (this.encryptArgs == true)
            {
                // The legacy envelope has four fields: the constant, password, text and ticks. The
                // parser checks the first two fields and then strips them.
                var builder = new StringBuilder();

                builder.Append(Constant.CryptoPassword);
                builder.Append(StringTable.Lookup(104313));
                builder.Append(password);
                builder.Append(StringTable.Lookup(104313));
                builder.Append(text);
                builder.Append(StringTable.Lookup(104313));
                builder.Append(t.Ticks.ToString());

                // The legacy envelope is encrypted with Constant.CryptoPassword and not with the
                // caller's password. The embedded password field is what ties it to that caller.
                return StringCipher.Encrypt(builder.ToString(), Constant.CryptoPassword, textEncoding);
            }

            return text;
        }

        /// <summary>
        /// Reverses BuildEncryptedArguments and returns false with errorText set on failure. Any
        /// exception, including a decryption error or too few fields, is caught and reported as
        /// DecryptionFailed. It does not consult encryptArgs, so plain text fed in here goes
        /// through decryption.
        /// </summary>
        internal bool TryParseLicenseParts(string cipherText, string password, System.Text.Encoding textEncoding, ref string text, ref string errorText)
        {
            bool result = false;
            string saltValueString = string.Empty;

            try
            {
                // Null or empty input counts as success and yields empty text.
                if (string.IsNullOrEmpty(cipherText) == true)
                {
                    text = string.Empty;

                    return true;
                }

                if (this.useNewEncryption == true)
                {
                    saltValueString = StringCrypto.Decrypt(cipherText, password);

                    // Everything after the last '!' is taken to be the tick timestamp and dropped.
                    // With no '!', the whole decrypted string is returned.
                    int lastSep = saltValueString.LastIndexOf('!');

                    text = lastSep >= 0 ? saltValueString.Substring(0, lastSep) : saltValueString;

                    result = true;
                }
                else
                {
                    // The legacy branch always decrypts with Constant.CryptoPassword and validates
                    // the password field after decrypting.
                    saltValueString = StringCipher.Decrypt(cipherText, Constant.CryptoPassword, textEncoding);

                    // The fields are split on '!'. A decrypted string with no '!' yields one
                    // field, so index 1 below throws and ends in the DecryptionFailed branch.
                    string[] saltValueSplitString = saltValueString.Split('!', System.StringSplitOptions.None);

                    if (saltValueSplitString[0] == Constant.CryptoPassword)
                    {
                        // A correct envelope made for a different password is rejected here with
                        // PasswordMismatch, and text stays untouched.
                        if (saltValueSplitString[1] != password)
                        {
                            errorText = ErrorMessages.PasswordMismatch;

                            return false;
                        }

                        // Field 0 is the constant and field 1 the password. The last field is the
                        // timestamp, so only fields 2 through last-1 carry the text.
                        int last = saltValueSplitString.Length - 1;

                        // The fields are rejoined with the Lookup(104383) separator and appended
                        // to the incoming value of text. Example: parts [C, pw, a, b, 123] give
                        // last = 4. j = 2 appends "a" and, since 2 < 3, a separator. j = 3 appends
                        // "b". If text holds anything on entry, that value stays in front of the
                        // result.
                        for (int j = 2; j < last; j++)
                        {
                            text += saltValueSplitString[j];

                            if (j < (last - 1))
                            {
                                text += StringTable.Lookup(104383);
                            }
                        }

                        result = true;
                    }
                    else
                    {
                        // The first field is not the expected constant, so the input was not built
                        // by the legacy envelope.
                        errorText = string.Format(ErrorMessages.InvalidEncryptedText, cipherText);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions become an error message, and result stays false.
                errorText = string.Format(ErrorMessages.DecryptionFailed, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Gets or sets the CommunicationEncryptionKey property
        /// </summary>
        public string CommunicationEncryptionKey
        {
            // Defaults to the value of Lookup(102893) and is read or written only through this
            // property in this class.
            get
            {
                return this.communicationEncryptionKey;
            }

            set
            {
                this.communicationEncryptionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the AdminEncryptionKey property
        /// </summary>
        public string AdminEncryptionKey
        {
            get
            {
                return this.adminEncryptionKey;
            }

            set
            {
                this.adminEncryptionKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the FloatingDbPassword property
        /// </summary>
        public string FloatingDbPassword
        {
            get
            {
                return this.floatingDbPassword;
            }

            set
            {
                this.floatingDbPassword = value;
            }
        }

        /// <summary>
        /// Gets or sets the ProxyUser property
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return this.proxyUser;
            }

            set
            {
                this.proxyUser = value;
            }
        }

        /// <summary>
        /// Gets or sets the ProxyPassword property
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                return this.proxyPwd;
            }

            set
            {
                this.proxyPwd = value;
            }
        }

        /// <summary>
        /// Gets or sets the ProxyDomain property
        /// </summary>
        public string ProxyDomain
        {
            get
            {
                return this.proxyDomain;
            }

            set
            {
                this.proxyDomain = value;
            }
        }

        /// <summary>
        /// Gets or sets the ProxyHost property
        /// </summary>
        public string ProxyHost
        {
            get
            {
                return this.proxyHost;
            }

            set
            {
                this.proxyHost = value;
            }
        }

        /// <summary>
        /// Gets or sets the ProxyPort property
        /// </summary>
        public int ProxyPort
        {
            // Default 80. It is used with ProxyHost both for the WCF binding's ProxyAddress and
            // for WebProxy instances.
            get
            {
                return this.proxyPort;
            }

            set
            {
                this.proxyPort = value;
            }
        }

        /// <summary>
        /// Gets or sets the UseProxy property
        /// </summary>
        public bool UseProxy
        {
            // In the WCF path this flag alone turns on proxy setup. In the .NET Core path it also
            // decides whether proxy credentials are attached.
            get
            {
                return this.useProxy;
            }

            set
            {
                this.useProxy = value;
            }
        }

        /// <summary>
        /// When this is true and ProxyHost is non-empty, the .NET Core path builds an explicit
        /// WebProxy instead of using the system proxy, but it attaches credentials only if UseProxy
        /// is also true.
        /// </summary>
        public bool UseProxyHost
        {
            get
            {
                return this.useProxyHost;
            }

            set
            {
                this.useProxyHost = value;
            }
        }

        /// <summary>
        /// Milliseconds. -1 means not set. GetTimeoutNetCore treats any value at or below zero as
        /// not set.
        /// </summary>
        public int Timeout
        {
            get
            {
                return this.timeout;
            }

            set
            {
                this.timeout = value;
            }
        }
        
        /// <summary>
        /// Lets the .NET Core path fill CultureName from the current UI culture when it is empty,
        /// and lets GetNetCoreHttpHeaders send that culture.
        /// </summary>
        public bool EnableClientLanguageDetection
        {
            get
            {
                return this.enableClientLanguageDetection;
            }

            set
            {
                this.enableClientLanguageDetection = value;
            }
        }

        /// <summary>
        /// InitializeCommunicationNetCore may write this property itself, so the culture it detects
        /// persists on the instance for later header calls.
        /// </summary>
        public string CultureName
        {
            get
            {
                return this.cultureName;
            }

            set
            {
                this.cultureName = value;
            }
        }

        /// <summary>
        /// Gets or sets the ClientIpAddress property
        /// </summary>
        public string ClientIpAddress
        {
            get
            {
                return this.clientIpAddress;
            }

            set
            {
                this.clientIpAddress = value;
            }
        }

        /// <summary>
        /// Gets or sets the WSCredentials property
        /// </summary>
        public WebServiceCredentials WSCredentials
        {
            get
            {
                return this.webServiceCredentials;
            }

            set
            {
                this.webServiceCredentials = value;
            }
        }

        /// <summary>
        /// Gets or sets the EnableDRSite property
        /// </summary>
        public bool EnableDRSite
        {
            get
            {
                return this.enableDRSite;
            }

            set
            {
                this.enableDRSite = value;
            }
        }

        /// <summary>
        /// Gets or sets the RedirectorUrl property
        /// </summary>
        public string RedirectorUrl
        {
            get
            {
                return this.redirectorUrl;
            }

            set
            {
                this.redirectorUrl = value;
            }
        }

        /// <summary>
        /// Controls both reading and writing the shared static redirect cache, for RedirectUrl,
        /// RedirectUrlNetCore and the DR redirector call.
        /// </summary>
        public bool EnableLicenseServerRedirectCaching
        {
            get
            {
                return this.enableLicenseServerRedirectCaching;
            }

            set
            {
                this.enableLicenseServerRedirectCaching = value;
            }
        }

        public bool EncryptArgs
        {
            get
            {
                return this.encryptArgs;
            }

            set
            {
                this.encryptArgs = value;
            }
        }

        /// <summary>
        /// Gets or sets the CommunicationProtocolType property
        /// </summary>
        public int CommunicationProtocolType
        {
            // Stored only. ConfigureCommunicationProtocol takes its own argument and does not read
            // this property.
            get
            {
                return this.communicationProtocolType;
            }

            set
            {
                this.communicationProtocolType = value;
            }
        }

        public void InitializeCommunication(QlmLicenseLib.QlmWebService.QlmService svc, string guid)
        {
            this.InitializeCommunication(svc, guid, true);
        }
        /// <summary>
        /// Changes the WCF client in place in a fixed order: proxy, Windows credentials, redirect
        /// probe, DR override, timeout, then the static SOAP header. The redirect probe runs before
        /// the DR step, so a non-empty DR endpoint always wins. Failures in the redirect probe are
        /// logged and the original endpoint is kept.
        /// </summary>
        public void InitializeCommunication(QlmLicenseLib.QlmWebService.QlmService svc, string guid, bool enableSoapExtension)
        {
            System.ServiceModel.BasicHttpBinding binding = null;
            System.Net.IWebProxy webProxy = null;

            // Proxy setup only happens when the binding is a BasicHttpBinding. For any other
            // binding type, webProxy stays null and the redirect probe below falls back to the
            // system proxy.
            if (this.UseProxy == true)
            {
                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 5, THIS_MODULE, string.Format(StringTable.Lookup(100861)));

                // Get the binding and enable use of proxy host if required
                binding = svc.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;

                if (binding != null)
                {
                    binding.BypassProxyOnLocal = false;

                    // Without an explicit host, the system proxy is used both for the binding and
                    // for the redirect probe.
                    if (string.IsNullOrEmpty(this.ProxyHost) == true)
                    {
                        webProxy = System.Net.WebRequest.GetSystemWebProxy();
                        binding.UseDefaultWebProxy = true;
                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 10, THIS_MODULE, string.Format(StringTable.Lookup(100774)));
                    }
                    else
                    {
                        // The UriBuilder carries the configured port into the binding's proxy
                        // address. A separate WebProxy with the same host and port is built for
                        // the redirect probe.
                        System.UriBuilder proxyUri = new System.UriBuilder(this.ProxyHost);
                        proxyUri.Port = this.ProxyPort;
                        binding.ProxyAddress = proxyUri.Uri;
                        binding.UseDefaultWebProxy = false;
                        webProxy = new System.Net.WebProxy(this.ProxyHost, this.ProxyPort);
                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 15, THIS_MODULE, string.Format(StringTable.Lookup(100456), this.ProxyHost, this.ProxyPort));
                    }

                    // Proxy credentials are added only when a user name is set. Both branches
                    // above assign webProxy, so it is non-null here.
                    if (this.ProxyUser != null && this.ProxyUser.Length > 0)
                    {
                        // Transport security is used for an https endpoint and
                        // TransportCredentialOnly otherwise. The client itself is not
                        // authenticated here, only the proxy with Basic credentials.
                        binding.Security.Mode = svc.Endpoint.Address.Uri.Scheme == System.Uri.UriSchemeHttps ? System.ServiceModel.BasicHttpSecurityMode.Transport : System.ServiceModel.BasicHttpSecurityMode.TransportCredentialOnly;
                        binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.None;

                        // For the proxy server to use Basic authentication
                        binding.Security.Transport.ProxyCredentialType = System.ServiceModel.HttpProxyCredentialType.Basic;

                        // The user name is formatted from the domain and user with the
                        // Lookup(100577) pattern. The same pattern is reused for the Windows case
                        // below.
                        svc.ClientCredentials.UserName.UserName = string.Format(StringTable.Lookup(100577), this.ProxyDomain, this.ProxyUser);
                        svc.ClientCredentials.UserName.Password = this.ProxyPassword;

                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 20, THIS_MODULE, string.Format(StringTable.Lookup(100410), this.ProxyUser, this.ProxyDomain));

                        // The redirect probe uses these credentials, because it makes its own
                        // HttpWebRequest outside the WCF binding.
                        webProxy.Credentials = new System.Net.NetworkCredential(this.ProxyUser, this.ProxyPassword, this.ProxyDomain);
                    }
                    else
                    {
                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 25, THIS_MODULE, string.Format(StringTable.Lookup(102005)));
                    }
                }
            }

            // Windows authentication overrides the security mode and client credential type set in
            // the proxy block, because it runs later.
            if (webServiceCredentials != null && webServiceCredentials.AuthenticationType == EWebAuthentication.EWindows)
            {
                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 30, THIS_MODULE, string.Format(StringTable.Lookup(102053)));

                binding = svc.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;

                // This also resets Security.Mode to TransportCredentialOnly even when the proxy
                // block chose Transport for https.
                binding.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.TransportCredentialOnly;

                // For the destination server to authenticate with the user using Windows credentials
                binding.Security.Transport.ClientCredentialType = System.ServiceModel.HttpClientCredentialType.Windows;

                svc.ClientCredentials.UserName.UserName = string.Format(StringTable.Lookup(100577), webServiceCredentials.Domain, webServiceCredentials.UserName);
                svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
                // Windows auth uses the Windows ClientCredential. The UserName credential is
                // filled too, with the same formatted domain and user name.
                svc.ClientCredentials.Windows.ClientCredential = new System.Net.NetworkCredential(webServiceCredentials.UserName, webServiceCredentials.Password, webServiceCredentials.Domain);
            }

            // enableRedirectUrl is a public field that defaults to true, so every call probes for
            // a redirect unless it is switched off.
            if (this.enableRedirectUrl == true)
            {
                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 35, THIS_MODULE, string.Format(StringTable.Lookup(102018)));

                string url = string.Empty;
                string errorMessage;

                // Passes the current endpoint address and the proxy built above. On success, url
                // holds the redirected base address.
                if (RedirectUrl(svc.Endpoint.Address.ToString(), webProxy, this.EnableLicenseServerRedirectCaching, ref url, out errorMessage) == true)
                {
                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 40, THIS_MODULE, string.Format(StringTable.Lookup(98666), url));
                    // A new EndpointAddress replaces the old one. The binding and credentials
                    // configured above stay as they are.
                    svc.Endpoint.Address = new System.ServiceModel.EndpointAddress(url);
                }
                else
                {
                    // The redirect probe failing is not fatal. It is logged and the endpoint is
                    // left as it was.
                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EError, 50, THIS_MODULE, string.Format(StringTable.Lookup(98608), url, errorMessage));
                }
            }

            if (this.EnableDRSite == true)
            {
                // The lookup starts from the endpoint as it is now, which may already be the
                // redirected one. A null or empty result leaves it unchanged.
                string redirectEndpoint = this.drRedirector.GetRedirectEndpoint(this.redirectorUrl, svc.Endpoint.Address.ToString(), false, this.EnableLicenseServerRedirectCaching);

                if (string.IsNullOrEmpty(redirectEndpoint) == false)
                {
                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 41, THIS_MODULE, string.Format(StringTable.Lookup(98801), redirectEndpoint));
                    svc.Endpoint.Address = new System.ServiceModel.EndpointAddress(redirectEndpoint);
                }
            }

            // Passes the instance Timeout. The two-argument overload ignores -1.
            this.SetTimeout(svc, this.Timeout);

            // The header object is created lazily and shared statically. Exceptions while filling
            // it are swallowed so that a header problem never stops initialization.
            if (enableSoapExtension == true)
            {
                try
                {
                    // Forms authentication puts the user and password into the header. This branch
                    // leaves Language unchanged from its previous value.
                    if (this.webServiceCredentials != null && this.webServiceCredentials.AuthenticationType == EWebAuthentication.EForms)
                    {
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }

                        soapExtension.UserAuth = webServiceCredentials.UserName;

                        soapExtension.QlmServerAuth = webServiceCredentials.Password;
                    }
                    else
                    {
                        // For any other authentication type, the credential fields are cleared so
                        // that values from an earlier forms-authenticated caller do not stay in
                        // the shared header.
                        if (soapExtension == null)
                        {
                            soapExtension = new QlmAspService.QlmSoapHeader();
                        }

                        soapExtension.UserAuth = string.Empty;

                        soapExtension.QlmServerAuth = string.Empty;

                        // An explicit CultureName takes priority. Otherwise the current thread's
                        // UI culture name is sent.
                        if (string.IsNullOrEmpty(CultureName) == true)
                        {
                            soapExtension.Language = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                        }
                        else
                        {
                            soapExtension.Language = CultureName;
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Converts milliseconds to a TimeSpan and applies it to both the send and receive
        /// timeouts. For example, 30000 becomes 30 seconds for each. -1 leaves the binding's
        /// existing timeouts in place.
        /// </summary>
        private void SetTimeout(QlmAspService.QlmServiceSoapClient qlmWebService, int customTimeoutMs)
        {
            System.ServiceModel.BasicHttpBinding binding = null;
            System.TimeSpan ts;

            if (customTimeoutMs != -1)
            {
                binding = qlmWebService.Endpoint.Binding as System.ServiceModel.BasicHttpBinding;
                // The TimeSpan constructor takes days, hours, minutes, seconds and milliseconds,
                // so the value goes into the milliseconds slot.
                ts = new System.TimeSpan(0, 0, 0, 0, customTimeoutMs);

                binding.SendTimeout = ts;
                binding.ReceiveTimeout = ts;
            }
        }

        /// <summary>
        /// Probes the service URL and reports the base address the server redirects to. It returns
        /// true only when the final response URI differs from the request. Failures and "no
        /// redirect" both return false, and only failures set errorMessage. It is static, so it
        /// works only with its arguments and the shared cache.
        /// </summary>
        public static bool RedirectUrl(string url, System.Net.IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            string returnUrl = string.Empty;
            int pos = 0;

            errorMessage = string.Empty;

            System.Net.HttpWebResponse httpWebResponse = null;

            try
            {
                // A case-insensitive check adds suffix Lookup(99745) if it is missing and
                // Lookup(99755) if it is present. The changed URL is what gets requested, compared
                // and used as the cache key.
                if (url.ToLower().Contains(StringTable.Lookup(99745)) == false)
                {
                    url += StringTable.Lookup(99745);
                }
                else
                {
                    url += StringTable.Lookup(99755);
                }

                // Use cached value if one exists
                if (useCaching == true && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl) == true)
                {
                    // A cached empty string means no redirect was found earlier, so false is
                    // returned without a request. On a cache miss, TryGetValue sets redirectUrl to
                    // null, so a false return can leave the caller's value null.
                    return string.IsNullOrEmpty(redirectUrl) == false;
                }

                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);

                // Without a given proxy, the system proxy is used, so the probe takes the same
                // route as normal traffic.
                if (webProxy == null)
                {
                    httpWebRequest.Proxy = System.Net.WebRequest.GetSystemWebProxy();
                }
                else
                {
                    httpWebRequest.Proxy = webProxy;
                }

                // Returns the final response, with one extra hop for a 308 that the helper follows
                // itself.
                httpWebResponse = RedirectUrlWebException(httpWebRequest);

                if (httpWebResponse != null)
                {
                    // The comparison ignores case, so a response URI that differs only in case
                    // counts as no redirect.
                    if (string.Compare(httpWebResponse.ResponseUri.ToString(), url, true) != 0)
                    {
                        pos = url.LastIndexOf('/');

                        returnUrl = string.Empty;

                        if (pos != -1)
                        {
                            returnUrl = url.Substring(pos);

                            // When the last segment equals Lookup(99740), nothing is stripped and
                            // the full response URI is kept.
                            if (returnUrl == StringTable.Lookup(99740))
                            {
                                returnUrl = string.Empty;
                            }
                        }

                        // Replace removes every occurrence of the segment in the response URI, not
                        // only the trailing one.
                        redirectUrl = string.IsNullOrEmpty(returnUrl) ? httpWebResponse.ResponseUri.ToString() : httpWebResponse.ResponseUri.ToString().Replace(returnUrl, "");

                        // Successful redirects are cached under the same lower-cased, suffixed URL
                        // that the lookup above uses.
                        if (useCaching == true)
                        {
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        }

                        return true;
                    }
                    else
                    {
                        // Caching the empty string makes later calls skip the request and return
                        // false.
                        if (useCaching == true)
                        {
                            cacheRedirectUrls[url.ToLower()] = string.Empty;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // Network errors and any other exception are reported through errorMessage, and
                // the method returns false.
                errorMessage = ex.Message;
            }
            catch (System.Exception ex2)
            {
                errorMessage = ex2.Message;
            }
            finally
            {
                // The response is closed on every path, including the early return after a
                // redirect.
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the response and handles a 308 Permanent Redirect itself when GetResponse raises it
        /// as a WebException. Any other error is rethrown to the caller.
        /// </summary>
        private static System.Net.HttpWebResponse RedirectUrlWebException(System.Net.HttpWebRequest request)
        {
            System.Net.HttpWebResponse httpWebResponse = null;

            try
            {
                httpWebResponse = (System.Net.HttpWebResponse)request.GetResponse();
            }
            catch (System.Net.WebException ex)
            {
                // WebException.Response is null when no HTTP response came back, such as on a DNS
                // or connection failure. In that case the exception is rethrown.
                System.Net.HttpWebResponse errorResponse = (System.Net.HttpWebResponse)ex.Response;

                if (errorResponse != null && errorResponse.StatusCode == System.Net.HttpStatusCode.PermanentRedirect)
                {
                    // The target is read from the header named by Lookup(100329). The error
                    // response is closed before the new request.
                    string newUrl = errorResponse.Headers[StringTable.Lookup(100329)];
                    errorResponse.Close();

                    System.Net.IWebProxy proxy = request.Proxy;
                    // The new request keeps the original proxy. A missing header value makes
                    // Create throw, and that propagates out of the catch.
                    request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(newUrl);
                    request.Proxy = proxy;
                    // Only one hop is followed. An error on this second request is not caught
                    // here.
                    httpWebResponse = (System.Net.HttpWebResponse)request.GetResponse();
                }
                else
                {
                    throw;
                }
            }

            return httpWebResponse;
        }

        /// <summary>
        /// Sets the service client's own Timeout property when a value is configured. It leaves it
        /// alone at -1.
        /// </summary>
        private void SetTimeout(QlmLicenseLib.QlmWebService.QlmService qlmWebService)
        {
            if (timeout != -1)
            {
                qlmWebService.Timeout = timeout;
            }
        }

        /// <summary>
        /// Loads proxy settings stored under guid plus Lookup(100017), decrypts them and overwrites
        /// the proxy fields. An empty guid or any exception leaves the fields as they were, except
        /// for fields already assigned before the failure.
        /// </summary>
        public void ReadProxySettings(string guid)
        {
            char[] semiColon = new char[] {';'};
            string[] array;
            bool descriptionStatus = false;

            if (string.IsNullOrEmpty(guid))
            {
                return;
            }

            try
            {
                // A null result would throw on .Length, but the outer catch turns that into "no
                // settings".
                string desc = ProxySettingsStore.Read(guid + StringTable.Lookup(100017));

                if (desc.Length > 0)
                {
                    // Decrypted with the fixed Constant.CryptoPassword in UTF-8.
                    desc = StringCipher.Decrypt(desc, Constant.CryptoPassword, System.Text.Encoding.UTF8);

                    // The record is semicolon-separated in this order: useProxy, user, domain,
                    // password, and optionally host and port. For example,
                    // "True;u;d;p;proxy.local;8080" sets all six fields.
                    array = desc.Split(semiColon, System.StringSplitOptions.None);

                    // Records with fewer than four fields are ignored entirely.
                    descriptionStatus = array.Length >= 4;

                    if (descriptionStatus == true)
                    {
                        // The loop is the same as assigning fields 0 to 3 in order. If
                        // Convert.ToBoolean fails on field 0, nothing is assigned.
                        for (int i = 0; i < 4; i++)
                        {
                            switch (i)
                            {
                                case 0:
                                    useProxy = Convert.ToBoolean(array[i]);

                                    break;

                                case 1:
                                    proxyUser = array[i];

                                    break;

                                case 2:
                                    proxyDomain = array[i];

                                    break;

                                case 3:
                                    proxyPwd = array[i];

                                    break;
                            }
                        }

                        // Host and port are read only when the record has exactly six fields. Five
                        // fields, or seven or more, keep the earlier host and port values.
                        if (array.Length == 6)
                        {
                            try
                            {
                                // Set before parsing, so a port that fails to parse still leaves
                                // useProxyHost true with the new host and the earlier port.
                                useProxyHost = true;

                                for (int i = 4; i < array.Length; i++)
                                {
                                    switch (i)
                                    {
                                        case 4:
                                            proxyHost = array[i];

                                            break;

                                        case 5:
                                            // The port is parsed as base 10 after trimming
                                            // whitespace. A bad value throws, and the inner catch
                                            // ignores it.
                                            proxyPort = Convert.ToInt32(array[i].Trim(), 10);

                                            break;
                                    }
                                }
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
        /// Sets the process-wide ServicePointManager.SecurityProtocol, which affects every
        /// connection in the process and not just this instance. 0 selects SystemDefault. Otherwise
        /// the value is checked against 192 (Tls), 768 (Tls11), 3072 (Tls12) and 12288 (Tls13). The
        /// first match replaces the current protocols and later matches are ORed in.
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool changedFlag = false;
            bool rc;

            // The default value for the communication protocol is SystemDefault
            if (communicationProtocolType == 0)
            {
                // 0 returns early, so none of the mask checks below run.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.SystemDefault;

                return;
            }

            // -----------------------------------------------------------------
            rc = MatchesProtocolFlags(communicationProtocolType, 192);

            // changedFlag starts false, so a match here always replaces whatever protocols were
            // set before this call. Only this Tls step writes a log entry.
            if (rc == true)
            {
                // This is always false on the first check, so the replace branch below runs.
                if (changedFlag == true)
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls;
                }
                else
                {
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls;
                }

                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 632, StringTable.Lookup(162181), string.Format(StringTable.Lookup(162732), System.Net.ServicePointManager.SecurityProtocol));

                changedFlag = true;
            }

            // -----------------------------------------------------------------
            rc = MatchesProtocolFlags(communicationProtocolType, 768);

            // Example: value 3264 (192|3072) matches 192 and 3072 but not 768, giving Tls|Tls12.
            if (rc == true)
            {
                if (changedFlag == true)
                {
                    //768 = TLS11
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls11;
                }
                else
                {
                    //768 = TLS11
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11;
                }

                changedFlag = true;
            }

            // -----------------------------------------------------------------
            rc = MatchesProtocolFlags(communicationProtocolType, 3072);

            // After this block, SecurityProtocol holds only the protocols this call selected from
            // the value.
            if (rc == true)
            {
                if (changedFlag == true)
                {
                    //3072 = TLS12
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls12;
                }
                else
                {
                    //3072 = TLS12
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                }

                changedFlag = true;
            }

            // -----------------------------------------------------------------
            if ((MatchesProtocolFlags(communicationProtocolType, 12288) == true) &&
                (changedFlag == false || System.Net.ServicePointManager.SecurityProtocol.HasFlag(System.Net.SecurityProtocolType.Tls13) == false))
            {
                // The HasFlag test looks at the value just built in this call, which holds only
                // Tls, Tls11 or Tls12 bits. Tls13 is therefore added whenever the mask matches.
                if (changedFlag == true)
                {
                    //12288 = TLS13
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls13;
                }
                else
                {
                    //12288 = TLS13
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls13;
                }

                changedFlag = true;
            }
        }

        /// <summary>
        /// True when value's bits are a subset of flags, or flags' bits a subset of value. For
        /// example, (3264, 192) is true because 3264&amp;192 = 192. (64, 192) is true because
        /// 64&amp;192 = 64. (3264, 768) is false because the result is 0.
        /// </summary>
        internal static bool MatchesProtocolFlags(int value, int flags)
        {
            return (value & flags) == value || (value & flags) == flags;
        }

        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            return this.InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }
        /// <summary>
        /// .NET Core counterpart of InitializeCommunication. It changes no client and returns the
        /// URL to call: the given URL, then a redirect if found, then a DR endpoint if enabled. It
        /// also reloads proxy settings from storage and may set CultureName. Callers then get the
        /// proxy, headers, credentials and timeout from the GetNetCore methods.
        /// </summary>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            string returnString;

            returnString = webServiceUrl;

            System.Net.IWebProxy proxy = null;
            System.Net.NetworkCredential nwCredential;
            string errorMessage;

            StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 55, StringTable.Lookup(163128), string.Format(StringTable.Lookup(163316), webServiceUrl));

            // Runs first, so stored settings for guid overwrite any proxy values set through the
            // properties before this call.
            this.ReadProxySettings(guid);

        #region Use the proxy server defined in the authentication string
            // This duplicates GetNetCoreProxy, and the proxy built here is used only for the
            // redirect probe.
            if (this.UseProxy == true || this.UseProxyHost == true)
            {
                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 56, StringTable.Lookup(163128), string.Format(StringTable.Lookup(163247)));

                // An explicit host needs both a non-empty ProxyHost and UseProxyHost. Otherwise
                // the system proxy is used.
                if (string.IsNullOrEmpty(this.proxyHost) == false && this.UseProxyHost == true)
                {
                    // Get the proxy from the authentication string
                    proxy = new System.Net.WebProxy(this.proxyHost, this.proxyPort);
                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 57, StringTable.Lookup(163128), string.Format(StringTable.Lookup(163012), this.proxyHost, this.proxyPort));
                }
                else
                {
                    // Get the system defined proxy
                    proxy = System.Net.WebRequest.GetSystemWebProxy();

                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 58, StringTable.Lookup(163128), string.Format(StringTable.Lookup(163003)));
                }

                // Credentials are attached only when UseProxy is on and a user is set.
                // UseProxyHost alone gives an unauthenticated proxy.
                if (this.UseProxy == true && string.IsNullOrEmpty(this.proxyUser) == false)
                {
                    nwCredential = new System.Net.NetworkCredential(this.proxyUser, this.proxyPwd, this.proxyDomain);

                    // To authenticate with a proxy server so its enough to pass it in the request header
                    proxy.Credentials = nwCredential;

                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 59, StringTable.Lookup(163128), string.Format(StringTable.Lookup(163688), this.proxyUser, this.proxyDomain));
                }
            }
        #endregion

        #region Handle a redirection URL
            // A non-empty redirectUrl field takes priority over probing. The probe result is not
            // stored in that field, so each call probes again unless the shared cache answers.
            if (this.enableRedirectUrl == true)
            {
                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 60, StringTable.Lookup(163128), string.Format(StringTable.Lookup(160995)));

                errorMessage = string.Empty;

                if (string.IsNullOrEmpty(this.redirectUrl) == true)
                {
                    string foundUrl = string.Empty;

                    // On failure, returnString keeps the original webServiceUrl.
                    if (RedirectUrlNetCore(webServiceUrl, proxy, this.EnableLicenseServerRedirectCaching, ref foundUrl, out errorMessage) == true)
                    {
                        returnString = foundUrl;

                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 61, StringTable.Lookup(163128), string.Format(StringTable.Lookup(161784), foundUrl));
                    }

                    // Errors are logged but do not stop initialization.
                    if (string.IsNullOrEmpty(errorMessage) == false)
                    {
                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EError, 62, StringTable.Lookup(163128), StringTable.Lookup(159092) + errorMessage);
                    }
                }
                else
                {
                    returnString = this.redirectUrl;

                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 63, StringTable.Lookup(163128), string.Format(StringTable.Lookup(159008), this.redirectUrl));
                }
            }
        #endregion

        #region Determine cloud redirector server
            // The DR lookup starts from the URL already chosen above, and a non-empty result
            // replaces it.
            if (this.EnableDRSite == true)
            {
                string redirectEndpoint = this.drRedirector.GetRedirectEndpoint(this.redirectorUrl, returnString, false, this.EnableLicenseServerRedirectCaching);

                if (string.IsNullOrEmpty(redirectEndpoint) == false)
                {
                    returnString = redirectEndpoint;

                    StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 64, StringTable.Lookup(163128), string.Format(StringTable.Lookup(158999), redirectEndpoint));
                }
            }
        #endregion

        #region Pass language and authentication information
            // With forms authentication this block only logs. The credentials themselves go out as
            // headers from GetNetCoreHttpHeaders.
            if (enableHttpHeaders == true)
            {
                try
                {
                    if (this.webServiceCredentials != null && this.webServiceCredentials.AuthenticationType == EWebAuthentication.EForms)
                    {
                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 67, StringTable.Lookup(163128), string.Format(StringTable.Lookup(159189), this.webServiceCredentials.UserName));
                    }
                    else
                    {
                        // Fills CultureName only when it is empty, so an explicitly set culture is
                        // never replaced.
                        if (this.enableClientLanguageDetection == true)
                        {
                            if (string.IsNullOrEmpty(this.CultureName) == true)
                            {
                                this.CultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                            }
                        }

                        StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 68, StringTable.Lookup(163128), string.Format(StringTable.Lookup(159110), this.CultureName));
                    }
                }
                catch
                {

                }
            }
        #endregion

            // Repeats the culture fill outside the header block, so CultureName is set even when
            // enableHttpHeaders is false.
            if (this.enableClientLanguageDetection == true && string.IsNullOrEmpty(this.CultureName) == true)
            {
                this.CultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;

                StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 65, StringTable.Lookup(163128), string.Format(StringTable.Lookup(156239), this.CultureName));
            }

            StaticHolder118.WriteEntry(EApplicationLogEntryType.EDiagnostic, 66, StringTable.Lookup(163128), string.Format(StringTable.Lookup(156206), returnString));

            // The caller uses this URL, not the one it passed in, for subsequent requests.
            return returnString;
        }

        /// <summary>
        /// Builds the extra HTTP headers for the .NET Core client: language, forms-authentication
        /// user and password, and time-zone offset. Each header is added only when it has a value.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            // Header names are compared without regard to case, as HTTP header names are.
            var headers = new System.Collections.Generic.Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // An explicit CultureName wins. Otherwise the current UI culture is sent only if
            // detection is enabled, and if neither applies there is no language header.
            if (string.IsNullOrEmpty(this.CultureName) == false)
            {
                headers.Add(StringTable.Lookup(154073), this.CultureName);
            }
            else if (this.enableClientLanguageDetection == true)
            {
                headers.Add(StringTable.Lookup(154073), System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            }

            // User and password headers are sent only for forms authentication, and each only when
            // non-empty.
            if (this.webServiceCredentials != null && this.webServiceCredentials.AuthenticationType == EWebAuthentication.EForms)
            {
                if (string.IsNullOrEmpty(this.webServiceCredentials.UserName) == false)
                {
                    headers.Add(StringTable.Lookup(154044), this.webServiceCredentials.UserName);
                }

                if (string.IsNullOrEmpty(this.webServiceCredentials.Password) == false)
                {
                    headers.Add(StringTable.Lookup(155233), this.webServiceCredentials.Password);
                }
            }

            System.DateTimeOffset startDateTime = DateTimeOffset.Now;

            var ts = startDateTime.Offset;
            // The local UTC offset in minutes. For example, UTC+05:30 gives 330 and UTC-05:00
            // gives -300.
            double offset = ts.TotalMinutes;

            // A zero offset (UTC) sends no header, so the server sees that header only for non-UTC
            // clients.
            if (offset != 0)
            {
                headers.Add(StringTable.Lookup(155192), offset.ToString(StringTable.Lookup(155299)));
            }

            return headers;
        }

        /// <returns>NetworkCredential used for authentication of the client with the server</returns>
        public System.Net.NetworkCredential GetNetCoreCredentials()
        {
            // Only Windows authentication produces credentials. For forms authentication, no
            // credentials, or any other type, it returns null.
            if (this.webServiceCredentials != null && this.webServiceCredentials.AuthenticationType == EWebAuthentication.EWindows)
            {
                return new System.Net.NetworkCredential(this.webServiceCredentials.UserName, this.webServiceCredentials.Password, this.webServiceCredentials.Domain);
            }

            return null;
        }

        /// <summary>
        /// Use the proxy server defined in the authentication string
        /// </summary>
        public System.Net.IWebProxy GetNetCoreProxy()
        {
            // Same selection rules as in InitializeCommunicationNetCore. It returns null when
            // neither proxy flag is set, so the caller keeps its default proxy handling.
            if (this.UseProxy == true || this.UseProxyHost == true)
            {
                System.Net.IWebProxy proxy;
                System.Net.NetworkCredential nwCredential;

            #region Use the proxy server defined in the authentication string
                // Without an explicit host, or with UseProxyHost off, the system proxy is
                // returned.
                if (string.IsNullOrEmpty(this.proxyHost) == false && this.UseProxyHost == true)
                {
                    // Get the proxy from the authentication string
                    proxy = new System.Net.WebProxy(this.proxyHost, this.proxyPort);
                }
                else
                {
                    // Get the system defined proxy
                    proxy = System.Net.WebRequest.GetSystemWebProxy();
                }

                // Credentials are added only when UseProxy is on and a user name is set.
                if (this.UseProxy == true && string.IsNullOrEmpty(this.proxyUser) == false)
                {
                    nwCredential = new System.Net.NetworkCredential(this.proxyUser, this.proxyPwd, this.proxyDomain);

                    // To authenticate with a proxy server so its enough to pass it in the request header
                    proxy.Credentials = nwCredential;
                }
            #endregion

                return proxy;
            }

            return null;
        }

        /// <summary>
        /// Same probing as RedirectUrl, with differences. The suffix check is case-sensitive.
        /// Lookup(152069) is always appended. The cache key is the original URL, lower-cased,
        /// rather than the request address. A trailing '/' is trimmed from the result. It shares
        /// the static cache with RedirectUrl.
        /// </summary>
        public static bool RedirectUrlNetCore(string url, System.Net.IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            string returnUrl = string.Empty;
            int pos = 0;

            errorMessage = string.Empty;
            System.Net.HttpWebResponse httpWebResponse = null;

            try
            {
                var requestAddress = url;

                // Lookup(152098) is added only if the URL does not already contain it.
                // Lookup(152069) is then appended in every case.
                if (requestAddress.Contains(StringTable.Lookup(152098)) == false)
                {
                    requestAddress += StringTable.Lookup(152098);
                }

                requestAddress += StringTable.Lookup(152069);

                // Use cached value if one exists
                if (useCaching == true && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl) == true)
                {
                    // A cached empty string returns false without a request. On a cache miss,
                    // TryGetValue sets redirectUrl to null.
                    return string.IsNullOrEmpty(redirectUrl) == false;
                }

                // The request goes to the extended address, while the cache key stays the caller's
                // URL.
                System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(requestAddress);

                if (webProxy == null)
                {
                    httpWebRequest.Proxy = System.Net.WebRequest.GetSystemWebProxy();
                }
                else
                {
                    httpWebRequest.Proxy = webProxy;
                }

                // Follows a 308 itself with one extra hop. Other HTTP errors propagate to the
                // catch blocks below.
                httpWebResponse = RedirectUrlWebException(httpWebRequest);

                if (httpWebResponse != null)
                {
                    // The comparison is against the extended request address, ignoring case. An
                    // unchanged URI means no redirect.
                    if (string.Compare(httpWebResponse.ResponseUri.ToString(), requestAddress, true) != 0)
                    {
                        pos = requestAddress.LastIndexOf('/');

                        returnUrl = string.Empty;

                        if (pos != -1)
                        {
                            returnUrl = requestAddress.Substring(pos);

                            if (returnUrl == StringTable.Lookup(152292))
                            {
                                returnUrl = string.Empty;
                            }
                        }

                        // Replace removes every occurrence of the segment, not only the last one.
                        redirectUrl = string.IsNullOrEmpty(returnUrl) ? httpWebResponse.ResponseUri.ToString() : httpWebResponse.ResponseUri.ToString().Replace(returnUrl, "");
                        // The trailing slash is removed so that the caller can append paths in a
                        // consistent way.
                        redirectUrl = redirectUrl.TrimEnd('/');

                        if (useCaching == true)
                        {
                            // Cached under the caller's original URL, so the next call with that
                            // URL returns here without a request.
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;
                        }

                        return true;
                    }
                    else
                    {
                        if (useCaching == true)
                        {
                            // Caching the empty string records "no redirect" for later calls.
                            cacheRedirectUrls[url.ToLower()] = string.Empty;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = ex.Message;
            }
            catch (System.Exception ex2)
            {
                errorMessage = ex2.Message;
            }
            finally
            {
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }

            // Reached on "no redirect" with errorMessage empty, or after an exception with
            // errorMessage set. The response is closed in finally either way.
            return false;
        }

        /// <summary>
        /// Returns Timeout in milliseconds when it is positive. 0, -1 and other negative values
        /// fall back to defaultTimeoutMs, which defaults to 100000 ms (100 seconds).
        /// </summary>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            int timeout = this.Timeout > 0 ? this.Timeout : defaultTimeoutMs;

            return timeout;
        }
    }
}
