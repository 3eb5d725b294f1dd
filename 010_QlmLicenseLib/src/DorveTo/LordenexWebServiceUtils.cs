/*
 * Prepares client-side communication with a license web service. It reads proxy settings from the
 * registry, picks the endpoint URL by probing for HTTP redirects and asking a DR redirector, and
 * applies credentials, timeout, SOAP header values and global TLS protocol flags. There are two
 * paths over the same instance state: InitializeCommunicationAspNet configures a SOAP service
 * object directly, while InitializeCommunicationNetCore returns the final URL and the GetNetCore*
 * methods hand out headers, credentials, proxy and timeout for the caller to apply. Both paths run
 * ReadProxySettings first, so registry values override proxy properties set beforehand. Redirect
 * results go into a static cache shared by all instances, and EncodeArguments and
 * TryDecryptResponse wrap request arguments and unwrap responses under one of two encryption
 * schemes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;

namespace DorveTo
{
    /// <summary>
    /// Marked serializable. The fields hold configuration that both initialization paths read, and
    /// initialization also writes back into some of them: cultureName, redirectUrl and the proxy
    /// fields.
    /// </summary>
    [Serializable]
    public class LordenexWebServiceUtils
    {
        private string proxyUser;
        private string proxyPwd;
        private string proxyDomain;
        private string proxyHost;
        private bool useProxy;
        private bool useProxyHost;
        /// <summary>
        /// Decides the authentication mode. EWindows becomes a NetworkCredential on the service,
        /// and EForms travels as SOAP header values or as WSForms-* HTTP headers; null means
        /// neither.
        /// </summary>
        private WebServiceCredentials webServiceCredentials;
        private bool enableDRSite;
        private string redirectorUrl;
        private int communicationProtocolType;
        /// <summary>
        /// Chooses between the key-based scheme and the machine-id scheme, in both EncodeArguments
        /// and TryDecryptResponse.
        /// </summary>
        private bool useNewEncryption;
        /// <summary>
        /// This default is kept when the registry supplies no host and port, or when its port field
        /// fails to parse.
        /// </summary>
        private int proxyPort = 80;
        /// <summary>
        /// Public field rather than a property. When false, both initialization paths skip the
        /// redirect probe entirely.
        /// </summary>
        public bool enableRedirectUrl = true;
        /// <summary>
        /// Once non-empty, InitializeCommunicationAspNet uses it directly and never probes again on
        /// this instance. That method fills it through the ref argument of RedirectUrl;
        /// InitializeCommunicationNetCore reads it but never writes it.
        /// </summary>
        private string redirectUrl = string.Empty;
        /// <summary>
        /// Passed as the useCaching flag to RedirectUrl, RedirectUrlNetCore and the DR redirector.
        /// </summary>
        private bool enableLicenseServerRedirectCaching = true;
        /// <summary>
        /// Per-instance. Both initialization paths ask it for a replacement URL when EnableDRSite
        /// is on.
        /// </summary>
        private URLRedirector drRedirector = new URLRedirector();
        /// <summary>
        /// -1 means leave the service's own timeout untouched. GetTimeoutNetCore maps any value at
        /// or below zero to its default.
        /// </summary>
        private int timeout = -1;
        private bool enableClientLanguageDetection = true;
        /// <summary>
        /// Empty means no culture has been chosen. Initialization may fill it from the current
        /// culture, and the value then sticks for later calls and for GetNetCoreHttpHeaders.
        /// </summary>
        private string cultureName = string.Empty;
        /// <summary>
        /// When false, EncodeArguments returns the arguments unchanged whatever the scheme.
        /// </summary>
        private bool encryptArgs = true;
        /// <summary>
        /// The default comes from a string resource; the CommunicationEncryptionKey property can
        /// replace it.
        /// </summary>
        private string communicationEncryptionKey = StringResources.GetString(20567);
        private string adminEncryptionKey = "";
        private string floatingDbPassword = "";
        private string clientIpAddress = string.Empty;

        public LordenexWebServiceUtils()
        {
            try
            {
                // This flag is process-wide on ServicePointManager, so it affects every HTTP
                // connection in the process, not just this instance. Any failure is ignored, so
                // the constructor does not throw from here.
                System.Net.ServicePointManager.Expect100Continue = false;
            }
            catch { }
        }

        /// <summary>
        /// With the new scheme, appends a resource separator and the current UTC tick count to
        /// args, then encrypts with key. Otherwise it joins machine id, key, args and ticks with
        /// the same separator and encrypts with the machine id. The tick count makes the plaintext
        /// of two calls with the same args differ.
        /// </summary>
        internal string EncodeArguments(string args, string key, Encoding encoding)
        {
            DateTime now = DateTime.UtcNow;

            if (encryptArgs && useNewEncryption)
            {
                return string.Concat(args, StringResources.GetString(18904), now.Ticks.ToString()).Encrypt(key);
            }

            if (encryptArgs)
            {
                // In the machine-id layout the key travels inside the plaintext, and
                // TryDecryptResponse checks it when the response comes back.
                string[] parts = new string[7];
                parts[0] = MachineId.Guid;
                parts[1] = StringResources.GetString(18904);
                parts[2] = key;
                parts[3] = StringResources.GetString(18904);
                parts[4] = args;
                parts[5] = StringResources.GetString(18904);
                parts[6] = now.Ticks.ToString();
                return string.Concat(parts).Encrypt(MachineId.Guid, encoding);
            }

            return args;
        }

        /// <summary>
        /// Returns true with result set on success, or false with errorMessage set otherwise. A
        /// null or empty response counts as success with an empty result. Any exception is caught
        /// and turned into errorMessage, including an index error when the decrypted text has too
        /// few '!'-separated parts.
        /// </summary>
        internal bool TryDecryptResponse(string response, string key, Encoding encoding, ref string result, ref string errorMessage)
        {
            bool success = false;

            try
            {
                if (string.IsNullOrEmpty(response))
                {
                    result = string.Empty;
                    return true;
                }

                if (useNewEncryption)
                {
                    // The new scheme keeps only the text before the first '!', so any trailing
                    // fields are dropped.
                    string[] parts = response.Decrypt(key).Split(new char[] { '!' });
                    result = parts[0];
                    success = true;
                }
                else
                {
                    string[] parts = response.Decrypt(MachineId.Guid, encoding).Split(new char[] { '!' });

                    // The old layout is machine id, key, payload pieces, then a trailing field. A
                    // first field other than this machine's id rejects the response.
                    if (string.Equals(parts[0], MachineId.Guid))
                    {
                        // The key echoed in the response must equal the key passed in.
                        if (parts[1] != key)
                        {
                            errorMessage = LicenseMessages.ResponseKeyMismatch;
                            return false;
                        }

                        // Rejoins parts 2 through the second-to-last with a resource separator and
                        // drops the last part. For example, five parts give parts[2] + separator +
                        // parts[3]. With exactly three parts the loop does not run. Pieces are
                        // appended to the caller's existing result, not to an empty string.
                        int last = parts.Length - 1;
                        for (int index = 2; index < last; index++)
                        {
                            result = result + parts[index];
                            if (index < last - 1)
                                result = result + StringResources.GetString(18853);
                        }

                        success = true;
                    }
                    else
                    {
                        errorMessage = string.Format(LicenseMessages.InvalidResponseFormat, response);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(LicenseMessages.DecryptionFailedFormat, ex.ToLordenexMessage());
            }

            return success;
        }

        public string CommunicationEncryptionKey
        {
            get { return communicationEncryptionKey; }
            set { communicationEncryptionKey = value; }
        }

        public string AdminEncryptionKey
        {
            get { return adminEncryptionKey; }
            set { adminEncryptionKey = value; }
        }

        public string FloatingDbPassword
        {
            get { return floatingDbPassword; }
            set { floatingDbPassword = value; }
        }

        public string ProxyUser
        {
            get { return proxyUser; }
            set { proxyUser = value; }
        }

        public string ProxyPassword
        {
            get { return proxyPwd; }
            set { proxyPwd = value; }
        }

        public string ProxyDomain
        {
            get { return proxyDomain; }
            set { proxyDomain = value; }
        }

        public string ProxyHost
        {
            get { return proxyHost; }
            set { proxyHost = value; }
        }

        public int ProxyPort
        {
            get { return proxyPort; }
            set { proxyPort = value; }
        }

        public bool UseProxy
        {
            get { return useProxy; }
            set { useProxy = value; }
        }

        public bool UseProxyHost
        {
            get { return useProxyHost; }
            set { useProxyHost = value; }
        }

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public bool EnableClientLanguageDetection
        {
            get { return enableClientLanguageDetection; }
            set { enableClientLanguageDetection = value; }
        }

        public string CultureName
        {
            get { return cultureName; }
            set { cultureName = value; }
        }

        public string ClientIpAddress
        {
            get { return clientIpAddress; }
            set { clientIpAddress = value; }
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

        public bool EncryptArgs
        {
            get { return encryptArgs; }
            set { encryptArgs = value; }
        }

        public int CommunicationProtocolType
        {
            get { return communicationProtocolType; }
            set { communicationProtocolType = value; }
        }

        public void InitializeCommunication(LordenexWebService.LordenexService svc, string guid)
        {
            InitializeCommunication(svc, guid, true);
        }

        public void InitializeCommunication(LordenexWebService.LordenexService svc, string guid, bool enableSoapExtension)
        {
        }

        /// <summary>
        /// Configures the service in a fixed order: registry proxy settings, proxy, Windows
        /// credentials, redirect probe, DR substitution, timeout, then SOAP header. The DR lookup
        /// receives the URL already replaced by any redirect, so reordering changes which URL is
        /// checked.
        /// </summary>
        public void InitializeCommunicationAspNet(LordenexAspService.LordenexService svc, string guid, bool enableSoapExtension)
        {
            string errorMessage;
            System.Net.IWebProxy webProxy = null;
            // When the registry holds a well-formed value, it overwrites the proxy properties the
            // caller set.
            ReadProxySettings(guid);
            if (useProxy || useProxyHost)
            {
                // A proxy host is used only when UseProxyHost is also set; otherwise an empty
                // proxy is installed, so requests go direct.
                if (!string.IsNullOrEmpty(proxyHost) && useProxyHost)
                    webProxy = new System.Net.WebProxy(proxyHost, proxyPort);
                else
                    webProxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();
                // Proxy credentials are attached only under UseProxy with a non-empty user name.
                // UseProxyHost alone gives an unauthenticated proxy.
                if (useProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    NetworkCredential credential = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credential;
                }
                svc.Proxy = webProxy;
            }
            if (webServiceCredentials != null && webServiceCredentials.AuthenticationType == EWebAuthentication.EWindows)
            {
                NetworkCredential wsCredential = new NetworkCredential(webServiceCredentials.Username, webServiceCredentials.Password, webServiceCredentials.Domain);
                svc.Credentials = wsCredential;
            }
            if (enableRedirectUrl)
            {
                // The probe runs only while no redirect is known. RedirectUrl writes straight into
                // the redirectUrl field, so a redirect once found is reused on later calls without
                // probing. A failed probe leaves svc.Url unchanged and is only logged.
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    if (RedirectUrl(svc.Url, webProxy, enableLicenseServerRedirectCaching, ref redirectUrl, out errorMessage))
                        svc.Url = redirectUrl;
                    if (!string.IsNullOrEmpty(errorMessage))
                        DiagnosticLog.Log(LordenexEnum.LogType.LordenexError, 45, StringResources.GetString(18500), StringResources.GetString(17244) + errorMessage);
                }
                else
                    svc.Url = redirectUrl;
            }
            if (enableDRSite)
            {
                // A non-empty answer replaces the URL; an empty one keeps the current URL.
                string ret = drRedirector.GetDRUrl(redirectorUrl, svc.Url, false, enableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(ret)) // Site DR en cours d'utilisation !
                    svc.Url = ret;
            }
            SetWebServiceTimeOut(svc, Timeout);
            // soapExtension is static, so it is created once per process. The first non-null
            // assignment wins and later calls keep it.
            if (enableSoapExtension)
            {
                try
                {
                    if (soapExtension == null)
                        soapExtension = new System.Web.Services.Configuration.SoapExtensionTypeElement(typeof(LordenexXmlSerializerExtension), 1, System.Web.Services.Configuration.PriorityGroup.Low);
                }
                catch { }

                try
                {
                    // Forms authentication: the static Initializer header is shared by every
                    // instance, so it is updated in place with this instance's user, password and
                    // detection flag.
                    if (webServiceCredentials != null && webServiceCredentials.AuthenticationType == EWebAuthentication.EForms)
                    {
                        if (soapExtension == null)
                            soapExtension = new System.Web.Services.Configuration.SoapExtensionTypeElement(typeof(LordenexFormsAuthenticationSoapExtension), 1, System.Web.Services.Configuration.PriorityGroup.Low);
                        if (LordenexFormsAuthenticationSoapExtension.Initializer == null)
                            LordenexFormsAuthenticationSoapExtension.Initializer = new LordenexSoapHeader(enableClientLanguageDetection, webServiceCredentials.Username, webServiceCredentials.Password);
                        else
                        {
                            LordenexFormsAuthenticationSoapExtension.Initializer.EnableClientLanguageDetection = enableClientLanguageDetection;
                            LordenexFormsAuthenticationSoapExtension.Initializer.Username = webServiceCredentials.Username;
                            LordenexFormsAuthenticationSoapExtension.Initializer.Password = webServiceCredentials.Password;
                        }
                    }
                    else
                    {
                        // For other auth modes, user name and password on the shared header are
                        // cleared, so values set by an earlier forms-authenticated instance do not
                        // carry over.
                        if (LordenexFormsAuthenticationSoapExtension.Initializer != null)
                        {
                            // Remet à vide le mot passe et le Username du SoapExtension
                            LordenexFormsAuthenticationSoapExtension.Initializer.Username = string.Empty;
                            LordenexFormsAuthenticationSoapExtension.Initializer.Password = string.Empty;

                            // ClientLanguage changes only when detection is on; otherwise the
                            // header keeps its previous language.
                            if (enableClientLanguageDetection)
                            {
                                if (string.IsNullOrEmpty(cultureName))
                                    LordenexFormsAuthenticationSoapExtension.Initializer.ClientLanguage = CultureInfo.CurrentCulture.Name;
                                else
                                    LordenexFormsAuthenticationSoapExtension.Initializer.ClientLanguage = cultureName;
                            }
                        }
                        else
                        {
                            // Here the cultureName field itself is filled, so the chosen culture
                            // persists on this instance. ClientLanguage is then set even with
                            // detection off, possibly to an empty string.
                            if (enableClientLanguageDetection)
                            {
                                if (string.IsNullOrEmpty(cultureName))
                                    cultureName = CultureInfo.CurrentCulture.Name;
                            }

                            // Initialise avec le mot de passe 'vide'
                            LordenexFormsAuthenticationSoapExtension.Initializer = new LordenexSoapHeader(enableClientLanguageDetection, string.Empty, string.Empty);
                            LordenexFormsAuthenticationSoapExtension.Initializer.ClientLanguage = cultureName;
                        }
                    }

                    // Runs in every branch, and header values reach svc only through this copy.
                    // Any exception in this block is swallowed, so a failure skips the header
                    // without being reported.
                    SetSoapHeader(svc, LordenexFormsAuthenticationSoapExtension.Initializer);
                }
                catch { }
            }
        }

        /// <summary>
        /// The service expects its own header type, so the three values are copied field by field.
        /// Errors, such as a null soapHeader, are ignored.
        /// </summary>
        private void SetSoapHeader(LordenexAspService.LordenexService svc, LordenexSoapHeader soapHeader)
        {
            try
            {
                LordenexAspService.LordenexSoapHeader aspSoapHeader = new LordenexAspService.LordenexSoapHeader();
                aspSoapHeader.ClientLanguage = soapHeader.ClientLanguage;
                aspSoapHeader.Username = soapHeader.Username;
                aspSoapHeader.Password = soapHeader.Password;
                svc.LordenexSoapHeaderValue = aspSoapHeader;
            }
            catch { }
        }

        private void SetWebServiceTimeOut(LordenexAspService.LordenexService svc, int timeout)
        {
            // Any value other than -1, including 0, is passed on to the service.
            if (timeout != -1)
                svc.Timeout = timeout;
        }

        /// <summary>
        /// Retourne la redirection (301) de l'URL.
        /// </summary>
        public static bool RedirectUrl(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // Returns true only when a redirect was found, with redirectUrl set. An error returns
            // false with errorMessage set and is not cached, so the next call probes again.
            errorMessage = string.Empty;

            HttpWebResponse response = null;

            try
            {
                if (url.ToLower().Contains(StringResources.GetString(29656)))
                    url = url + StringResources.GetString(29662);
                else
                    url = url + StringResources.GetString(29662);

                // Keys are the suffixed, lower-cased URL. A cached empty string means an earlier
                // probe saw no redirect, so false is returned without a request. On a miss,
                // TryGetValue resets redirectUrl to null.
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    return !string.IsNullOrEmpty(redirectUrl);

                HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(url);
                // Without a proxy, the process's default credentials go with the probe. With a
                // proxy, the proxy is used and no credentials are set on the request.
                if (webProxy == null)
                    request.Credentials = CredentialCache.DefaultCredentials;
                else
                    request.Proxy = webProxy;

                response = GetHttpResponse(request);

                if (response != null)
                {
                    // A redirect is detected by comparing the final response URI with the
                    // requested URL, ignoring case. The request follows ordinary redirects itself,
                    // and GetHttpResponse handles 308.
                    if (String.Compare(response.ResponseUri.ToString(), url, true) != 0)
                    {
                        // Supprime le fichier SVC s'il existe pour revenir à l'URL d'origine
                        int idx = url.LastIndexOf('/');
                        string fileName;
                        // The last path segment, from the final '/', is stripped from the
                        // redirected URI. For example, a probe ending in /file that lands on
                        // .../y/file yields .../y. Replace removes every occurrence of that
                        // segment, not just the last one.
                        if (idx != -1)
                            fileName = url.Substring(idx);
                        else
                            fileName = string.Empty;

                        // A segment ending in .svc.hosters is not stripped, so the whole response
                        // URI is returned.
                        if (fileName.EndsWith(".svc.hosters"))
                            fileName = string.Empty;

                        if (string.IsNullOrEmpty(fileName))
                            redirectUrl = response.ResponseUri.ToString();
                        else
                            redirectUrl = response.ResponseUri.ToString().Replace(fileName, "");

                        // Enregistre le redirect
                        if (useCaching)
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;

                        return true;
                    }

                    // Enregistre l'information qu'aucune url ne redirige
                    if (useCaching)
                        cacheRedirectUrls[url.ToLower()] = string.Empty;
                }

                return false;
            }
            catch (WebException ex)
            {
                errorMessage = ex.ToLordenexMessage();
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToLordenexMessage();
            }
            finally
            {
                // Closes the response on every exit; on the cached-return path it is still null.
                if (response != null)
                    response.Close();
            }

            return false;
        }

        /// <summary>
        /// A 308 status arrives here as a WebException. The request is repeated once, to the
        /// Location header, with the same proxy and credentials. Any other error is rethrown, and
        /// failures of the second request propagate to the caller; a 308 from the second request is
        /// not followed again.
        /// </summary>
        private static HttpWebResponse GetHttpResponse(HttpWebRequest request)
        {
            HttpWebResponse response = null;

            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException we)
            {
                HttpWebResponse error = we.Response as HttpWebResponse;
                if (error != null && error.StatusCode == (HttpStatusCode)308)
                {
                    // 308 Permanent Redirect
                    string location = error.Headers["Location"];
                    // Closing the error response releases it before the second request is sent.
                    error.Close();
                    HttpWebRequest redirected = (HttpWebRequest)HttpWebRequest.Create(location);
                    redirected.Proxy = request.Proxy;
                    redirected.Credentials = request.Credentials;
                    response = (HttpWebResponse)redirected.GetResponse();
                }
                else
                    throw;
            }

            return response;
        }

        /// <summary>
        /// Decrypts a ';'-separated record, stored under the guid's ProxySettings value, with the
        /// machine id. Field 0 is useProxy, 1 the user, 2 the domain, 3 the password, and with
        /// exactly six fields 4 the host and 5 the port. A null or empty guid, a missing value, or
        /// fewer than four fields leaves every proxy field unchanged, and exceptions are swallowed.
        /// </summary>
        public void ReadProxySettings(string guid)
        {
            if (string.IsNullOrEmpty(guid))
                return;

            try
            {
                string value = LordenexRegistry.LordenexKey.GetSettingValue((guid + @"\ProxySettings"));

                if (!string.IsNullOrEmpty(value))
                {
                    if (value.Length <= 0)
                        return;

                    value = value.Decrypt(MachineId.Guid, Encoding.UTF8);
                    char[] separator = { ';' };
                    string[] splittedValue = value.Split(separator, StringSplitOptions.None);

                    if (splittedValue.Length < 4)
                        return;

                    // If the boolean fails to parse, nothing is assigned. Five fields, or seven or
                    // more, set the user data but ignore host and port.
                    useProxy = Convert.ToBoolean(splittedValue[0]);
                    proxyUser = splittedValue[1];
                    proxyPwd = splittedValue[3];
                    proxyDomain = splittedValue[2];

                    if (splittedValue.Length == 6)
                    {
                        try
                        {
                            // useProxyHost and proxyHost are set before the port is parsed. A bad
                            // port therefore keeps the previous proxyPort, 80 by default, while
                            // still enabling the host.
                            useProxyHost = true;
                            proxyHost = splittedValue[4];
                            proxyPort = Convert.ToInt32(splittedValue[5].Trim(), 10);
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Changes the process-wide ServicePointManager.SecurityProtocol, affecting every
        /// connection in the process. It is driven by the parameter, not by the field of the same
        /// name.
        /// </summary>
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
        {
            bool firstSet = false;
            // Zero selects Tls, Tls11 and Tls12, and keeps flag 12288 only if it was already set
            // before the overwrite.
            if (communicationProtocolType == 0)
            {
                bool hadNewerTls = System.Net.ServicePointManager.SecurityProtocol.HasFlag((System.Net.SecurityProtocolType)12288);
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                if (hadNewerTls)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | (System.Net.SecurityProtocolType)12288;
                return;
            }

            // Flags are checked from Ssl3 upward; the first match replaces the global value and
            // each later match is ORed in. For example, 3264 (Tls | Tls12) skips Ssl3, sets Tls,
            // skips Tls11, adds Tls12 and skips 12288, ending at Tls | Tls12. With no match, the
            // global value is untouched.
            if (ContainsProtocolFlags(communicationProtocolType, (int)SecurityProtocolType.Ssl3))
            {
                if (firstSet)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Ssl3;
                else
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3;
                firstSet = true;

                DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 631, "SecurityProtocol", "System.Net.SecurityProtocolType = " + System.Net.ServicePointManager.SecurityProtocol.ToString());
            }

            if (ContainsProtocolFlags(communicationProtocolType, (int)SecurityProtocolType.Tls))
            {
                if (firstSet)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls;
                else
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls;

                DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 632, "SecurityProtocol", "System.Net.SecurityProtocolType = " + System.Net.ServicePointManager.SecurityProtocol.ToString());
                firstSet = true;
            }

            if (ContainsProtocolFlags(communicationProtocolType, (int)SecurityProtocolType.Tls11))
            {
                if (firstSet)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls11;
                else
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls11;
                firstSet = true;
            }

            if (ContainsProtocolFlags(communicationProtocolType, (int)SecurityProtocolType.Tls12))
            {
                if (firstSet)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | System.Net.SecurityProtocolType.Tls12;
                else
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                firstSet = true;
            }

            if (ContainsProtocolFlags(communicationProtocolType, 12288))
            {
                if (firstSet)
                    System.Net.ServicePointManager.SecurityProtocol = System.Net.ServicePointManager.SecurityProtocol | (System.Net.SecurityProtocolType)12288;
                else
                    System.Net.ServicePointManager.SecurityProtocol = (System.Net.SecurityProtocolType)12288;
                firstSet = true;
            }
        }

        /// <summary>
        /// True when all of flag's bits are in value, or all of value's bits are in flag. Value
        /// 3264 with flag 192 gives 192 == flag, so true. Value 64 with flag 192 gives 64 == value,
        /// also true. Value 3072 with flag 768 gives 0, so false.
        /// </summary>
        internal static bool ContainsProtocolFlags(int value, int flag)
        {
            if (((value & flag) == value) || ((value & flag) == flag))
                return true;
            else
                return false;
        }

        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }

        /// <summary>
        /// Follows the same steps as InitializeCommunicationAspNet but has no service object. It
        /// returns the chosen URL and leaves proxy, credentials, headers and timeout to the
        /// GetNetCore* methods. The proxy built here serves only the redirect probe.
        /// </summary>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            ReadProxySettings(guid);

            string url = webServiceUrl;
            string errorMessage;
            System.Net.IWebProxy webProxy = null;

            DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 55, "InitializeCommunicationNetCore", "webServiceUrl = " + webServiceUrl);

            if (useProxy || useProxyHost)
            {
                DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 56, "InitializeCommunicationNetCore", "Empty proxy");

                if (!string.IsNullOrEmpty(proxyHost) && useProxyHost)
                {
                    webProxy = new System.Net.WebProxy(proxyHost, proxyPort);
                    DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 57, "InitializeCommunicationNetCore", "proxyHost = " + proxyHost + ":" + Convert.ToString(proxyPort));
                }
                else
                {
                    webProxy = System.Net.GlobalProxySelection.GetEmptyWebProxy();
                    DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 58, "InitializeCommunicationNetCore", "GetEmptyWebProxy");
                }

                if (useProxy && !string.IsNullOrEmpty(proxyUser))
                {
                    NetworkCredential credential = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                    webProxy.Credentials = credential;
                    DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 59, "InitializeCommunicationNetCore", "proxyUser proxyDomain = " + proxyUser + " " + proxyDomain);
                }
            }

            if (enableRedirectUrl)
            {
                DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 60, "InitializeCommunicationNetCore", "Redirect Url");
                // The redirectUrl field is read here but never written. A found redirect goes into
                // a local, so later calls repeat the probe unless the static cache answers.
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    string redirection = string.Empty;
                    if (RedirectUrlNetCore(webServiceUrl, webProxy, enableLicenseServerRedirectCaching, ref redirection, out errorMessage))
                    {
                        url = redirection;
                        DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 61, "InitializeCommunicationNetCore", "Url redirection = " + redirection);
                    }

                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        DiagnosticLog.Log(LordenexEnum.LogType.LordenexError, 62, "InitializeCommunicationNetCore", "RedirectError = " + errorMessage);
                    }
                }
                else
                {
                    url = redirectUrl;
                    DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 63, "InitializeCommunicationNetCore", "redirectUrl = " + redirectUrl);
                }
            }

            if (enableDRSite)
            {
                // Asked after redirection, with the possibly redirected URL; a non-empty answer
                // replaces it.
                string ret = drRedirector.GetDRUrl(redirectorUrl, url, false, enableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(ret)) // Site DR en cours d'utilisation !
                {
                    url = ret;
                    DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 64, "InitializeCommunicationNetCore", "DRUrl = " + ret);
                }
            }

            // With headers enabled, forms authentication only logs the user name. Other modes fill
            // cultureName when detection is on, so GetNetCoreHttpHeaders later sends it.
            if (enableHttpHeaders)
            {
                try
                {
                    if (webServiceCredentials != null && webServiceCredentials.AuthenticationType == EWebAuthentication.EForms)
                    {
                        DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 67, "InitializeCommunicationNetCore", "Credential = " + webServiceCredentials.Username);
                    }
                    else
                    {
                        if (enableClientLanguageDetection)
                        {
                            if (string.IsNullOrEmpty(cultureName))
                                cultureName = CultureInfo.CurrentCulture.Name;
                        }

                        DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 68, "InitializeCommunicationNetCore", "cultureName = " + cultureName);
                    }
                }
                catch { }
            }

            // Runs whether or not headers are enabled, so with detection on an empty cultureName
            // is filled from the current culture before the URL is returned.
            if (enableClientLanguageDetection)
            {
                if (string.IsNullOrEmpty(cultureName))
                {
                    cultureName = CultureInfo.CurrentCulture.Name;
                    DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 65, "InitializeCommunicationNetCore", "cultureName = " + cultureName);
                }
            }

            DiagnosticLog.Log(LordenexEnum.LogType.LordenexInfo, 66, "InitializeCommunicationNetCore", "url = " + url);

            return url;
        }

        /// <summary>
        /// Builds headers for the caller to attach; the dictionary compares keys
        /// case-insensitively. Accept-Language prefers cultureName and falls back to the current
        /// culture only when detection is on. Forms credentials go in WSForms-Username and
        /// WSForms-Password, each only when non-empty.
        /// </summary>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            Dictionary<string, string> httpHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            if (!string.IsNullOrEmpty(cultureName))
            {
                httpHeaders.Add("Accept-Language", cultureName);
            }
            else if (enableClientLanguageDetection)
            {
                httpHeaders.Add("Accept-Language", CultureInfo.CurrentCulture.Name);
            }

            if (webServiceCredentials != null && webServiceCredentials.AuthenticationType == EWebAuthentication.EForms)
            {
                if (!string.IsNullOrEmpty(webServiceCredentials.Username))
                {
                    httpHeaders.Add("WSForms-Username", webServiceCredentials.Username);
                }
                if (!string.IsNullOrEmpty(webServiceCredentials.Password))
                {
                    httpHeaders.Add("WSForms-Password", webServiceCredentials.Password);
                }
            }

            // Get the UTC offset
            DateTimeOffset now = DateTimeOffset.Now;
            // The local UTC offset is sent as whole minutes and omitted when it is zero. For
            // example, +05:30 gives 330 and -08:00 gives -480.
            TimeSpan utcOffset = now.Offset;
            double totalMinutesOffset = utcOffset.TotalMinutes;

            // Add the custom HTTP headers
            if (totalMinutesOffset != 0)
            {
                httpHeaders.Add("ClientTimezoneOffsetMinutes", totalMinutesOffset.ToString("0"));
            }

            return httpHeaders;
        }

        public System.Net.NetworkCredential GetNetCoreCredentials()
        {
            // Only Windows authentication yields credentials. For forms or no authentication the
            // caller gets null; forms values travel in headers instead.
            if (webServiceCredentials != null && webServiceCredentials.AuthenticationType == EWebAuthentication.EWindows)
            {
                return new System.Net.NetworkCredential(webServiceCredentials.Username, webServiceCredentials.Password, webServiceCredentials.Domain);
            }

            return null;
        }

        public IWebProxy GetNetCoreProxy()
        {
            // Follows the same proxy rules as the initialization methods, and returns null when
            // neither proxy flag is set. Registry values show up here only after ReadProxySettings
            // has run, as it does inside InitializeCommunicationNetCore.
            if (!useProxy && !useProxyHost)
            {
                return null;
            }

            System.Net.IWebProxy result;

            if (!string.IsNullOrEmpty(proxyHost) && useProxyHost)
            {
                result = new System.Net.WebProxy(proxyHost, proxyPort);
            }
            else
            {
                result = System.Net.GlobalProxySelection.GetEmptyWebProxy();
            }

            if (useProxy && !string.IsNullOrEmpty(proxyUser))
            {
                NetworkCredential credential = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);
                result.Credentials = credential;
            }

            return result;
        }

        public static bool RedirectUrlNetCore(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            // The probe URL gets one resource suffix only if that suffix is not already present,
            // and always gets a second one. The cache key is the original lower-cased URL, not the
            // probe URL. The cache is shared with RedirectUrl, whose keys are the suffixed URLs.
            errorMessage = string.Empty;
            HttpWebResponse response = null;

            try
            {
                string redirectUrlAttempt = url;

                if (!redirectUrlAttempt.Contains(StringResources.GetString(40822)))
                    redirectUrlAttempt = redirectUrlAttempt + StringResources.GetString(40822);

                redirectUrlAttempt = redirectUrlAttempt + StringResources.GetString(40806);

                // Uses the same cache rules as RedirectUrl: an empty entry means no redirect, and
                // a miss resets redirectUrl to null.
                if (useCaching && cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    return !string.IsNullOrEmpty(redirectUrl);

                HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(redirectUrlAttempt);
                if (webProxy == null)
                    request.Credentials = CredentialCache.DefaultCredentials;
                else
                    request.Proxy = webProxy;

                response = GetHttpResponse(request);

                if (response != null)
                {
                    // The comparison is against the suffixed probe URL, ignoring case, not against
                    // the URL passed in.
                    if (String.Compare(response.ResponseUri.ToString(), redirectUrlAttempt, true) != 0)
                    {
                        // Supprime le fichier SVC s'il existe pour revenir à l'URL d'origine
                        int idx = redirectUrlAttempt.LastIndexOf('/');
                        string fileName;
                        if (idx != -1)
                            fileName = redirectUrlAttempt.Substring(idx);
                        else
                            fileName = string.Empty;

                        // A segment ending in this resource suffix is not stripped, so the whole
                        // response URI is used.
                        if (fileName.EndsWith(StringResources.GetString(40731)))
                            fileName = string.Empty;

                        if (string.IsNullOrEmpty(fileName))
                            redirectUrl = response.ResponseUri.ToString();
                        else
                            redirectUrl = response.ResponseUri.ToString().Replace(fileName, "");
                        // Trailing slashes are trimmed, so a response URI ending in .../y/ becomes
                        // .../y.
                        redirectUrl = redirectUrl.TrimEnd('/');

                        // Enregistre le redirect
                        if (useCaching)
                            cacheRedirectUrls[url.ToLower()] = redirectUrl;

                        return true;
                    }

                    // Enregistre l'information qu'aucune url ne redirige
                    if (useCaching)
                        cacheRedirectUrls[url.ToLower()] = string.Empty;
                }

                return false;
            }
            catch (WebException ex)
            {
                errorMessage = ex.ToLordenexMessage();
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToLordenexMessage();
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
            }

            return false;
        }

        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Any Timeout at or below zero, including the -1 default, yields defaultTimeoutMs,
            // which is 100000 ms unless the caller passes another value.
            if (Timeout <= 0)
            {
                return defaultTimeoutMs;
            }
            else
            {
                return Timeout;
            }
        }

        /// <summary>
        /// Public and static, so one value is shared by every instance and thread.
        /// InitializeCommunicationAspNet assigns it only while it is null.
        /// </summary>
        public static System.Web.Services.Configuration.SoapExtensionTypeElement soapExtension = null;
        /// <summary>
        /// Maps lower-cased URLs to a redirect target, or to an empty string meaning no redirect.
        /// Static and thread-safe, it is shared by all instances for the life of the process;
        /// entries are only added or overwritten.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();
    }
}
