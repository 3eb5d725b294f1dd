namespace QlmLicenseLib {
	using System;
	using QlmLicenseLib.QlmWebService;
	using System.Net;
	using System.ServiceModel;
	using System.Text;
	using System.Threading;
	using QlmLicenseLib.QlmAspService;
	using System.Collections.Generic;
    using System.Collections.Concurrent;

    /// <summary>
    /// Class implements utility functions for the web service classes.
    /// </summary>
    [Serializable]
	public class QlmWebServiceUtils {
		/// <summary>
		/// One header object is shared by every instance and thread. Each InitializeCommunication
		/// call overwrites its user, password and culture.
		/// </summary>
		static public QlmAspService.QlmSoapHeader soapExtension = null;
		/// <summary>
		/// Redirect results are shared by all instances and threads for the life of the process,
		/// keyed by lowercased address.
		/// </summary>
		private	static readonly	ConcurrentDictionary<string, string> cacheRedirectUrls = new ConcurrentDictionary<string, string>();

		string proxyUser;
		string proxyPwd;
		string proxyDomain;
		string proxyHost;
		int proxyPort;
		bool useProxy;
		bool useProxyHost;
		private	const	string THIS_MODULE = "QlmWebServiceUtils";
		WebServiceCredentials webServiceCredentials;
		public	bool	enableRedirectUrl;
		string	redirectUrl;
		bool	enableDRSite;
		string	redirectorUrl;
		bool	enableLicenseServerRedirectCaching;
		URLRedirector	drRedirector;
		int	communicationProtocolType;
		int	timeout;
		bool	enableClientLanguageDetection;
		string	cultureName;
		bool	useNewEncryption;
		bool	encryptArgs;
		string	communicationEncryptionKey;
		string	adminEncryptionKey;
		string	floatingDbPassword;
        string clientIpAddress;


		/// <summary>
		/// Constructor
		/// </summary>
		public QlmWebServiceUtils() {
			// This port is used when the stored proxy settings carry no host and port.
			proxyPort = 8080;
			enableRedirectUrl = true;
			redirectUrl = string.Empty;
			enableLicenseServerRedirectCaching = true;
			drRedirector = new URLRedirector();
			// -1 means unset. SetTimeout then leaves the binding defaults, and GetTimeoutNetCore
			// uses its default.
			timeout = -1;
			enableClientLanguageDetection = true;
			cultureName = string.Empty;
			encryptArgs = true;
			//
			// The communication encryption key must match the encryption key on the server.
			//
			communicationEncryptionKey = "[COMMUNICATION_ENCRYPTION_KEY]";
			adminEncryptionKey = "";
			floatingDbPassword = "";
			clientIpAddress = string.Empty;

			try
			{
				// Stops requests from sending Expect: 100-continue and waiting for the interim
				// reply before the body. The setting is process-wide.
				ServicePointManager.Expect100Continue = false;
			}
			catch
			{
				//
				// We are catching the exception for cases where the application is using the
				// QlmWebServiceUtils, but doesn't have access to the ServicePointManager because
				// the application has partial trust.
				//
			}
		}

		internal	string	EncryptData(string data, string encryptionKey, Encoding encoding)
		{
			// Both encrypting paths append the current UTC ticks, so two requests with equal data
			// produce different ciphertext.
			DateTime	now = DateTime.UtcNow;
			if (encryptArgs && useNewEncryption) {
				//
				// Use this client-side randomization to avoid a replay attack.
				//
				return IsLangResource.GetResource_New(data + "," + now.Ticks.ToString(), encryptionKey);
			}
			else if (encryptArgs) {
				// This layout must match what DecryptData checks: check value, key, data and
				// ticks.
				string[]	parts = new string[] {
					SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()),
					",",
					encryptionKey,
					",",
					data,
					",",
					now.Ticks.ToString()
				};
				return IsLangResource.GetResource(string.Concat(parts), SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encoding);
			}
			// With encryptArgs off, the data goes out unchanged whatever useNewEncryption holds.
			return data;
		}

		internal	bool	DecryptData(string encData, string encryptionKey, Encoding encoding, ref string decryptedData, ref string errorMsg)
		{
			string[]	values;
			bool	retVal = false;
			
			try
			{
				// Null or empty input counts as success with an empty result.
				if (string.IsNullOrEmpty(encData))
				{
					decryptedData = string.Empty;
					return true;
				}

				if (useNewEncryption) {
					values = IsLangResource.SetResource_New(encData, encryptionKey).Split(new char[] {','},
						StringSplitOptions.None);
					// Every field but the last is rejoined with commas, which drops the ticks
					// EncryptData appends after a comma.
					decryptedData = values.Length > 1 ? string.Join(",", values, 0, values.Length - 1) : values[0];
					retVal = true;
				}
				else {
					// The legacy plaintext is check value, key, data and ticks, comma-separated,
					// in that order.
					values = IsLangResource.SetResource(encData, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), encoding).Split(new char[] {','}, StringSplitOptions.None);
					if ((values[0] == SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()))) {
						if ((values[1] != encryptionKey)) {
							errorMsg = Resources.Res_DecryptionFailed;
							return false;
						}
						//
						// The first two entries hold the check value and the key; the last one holds the ticks.
						//
						for (int i = 2, loopTo = values.Length - 1; i < loopTo; i++) {
							// Fields 2 to Length-2 are rejoined with commas because the data
							// itself may contain commas. Five fields C,K,a,b,T give "a,b". The
							// text is appended to decryptedData as passed in, so callers should
							// pass it empty.
							decryptedData = decryptedData + values[i];
							if (i < (loopTo - 1)) {
								decryptedData = decryptedData + ",";
							}

						}
						retVal = true;
					}
					else {
						errorMsg = string.Format(Resources.Res_DecryptionFormatError, encData);
					}
				}
				
				return retVal;
			}
			catch (Exception ex)
			{
				// Any failure, such as too few fields, is reported through errorMsg, and the
				// method returns false.
				errorMsg = string.Format(Resources.Res_ErrorValidatingRequest, ex.Message);
				return retVal;
			}
		}

		//
		// Here are the associated properties for this instance.
		//
		public string CommunicationEncryptionKey {
			get { return communicationEncryptionKey; }
			set { communicationEncryptionKey = value; }
		}

		public string AdminEncryptionKey {
			get { return adminEncryptionKey; }
			set { adminEncryptionKey = value; }
		}

		public	string	FloatingDbPassword {
			get { return floatingDbPassword; }
			set { floatingDbPassword = value; }
		}
		
		public string ProxyUser {
			get { return proxyUser; }
			set { proxyUser = value; }
		}

		public string ProxyPassword {
			get { return proxyPwd; }
			set { proxyPwd = value; }
		}

		public string ProxyDomain {
			get { return proxyDomain; }
			set { proxyDomain = value; }
		}

		public string ProxyHost {
			get { return proxyHost; }
			set { proxyHost = value; }
		}

		public int ProxyPort {
			get { return proxyPort; }
			set { proxyPort = value; }
		}

		public bool UseProxy {
			get { return useProxy; }
			set { useProxy = value; }
		}

		public bool UseProxyHost
		{
			get { return useProxyHost; }
			set { useProxyHost = value; }
		}

		public int Timeout {
			get { return timeout; }
			set { timeout = value; }
		}

		public	bool EnableClientLanguageDetection
		{
			get { return enableClientLanguageDetection; }
			set { enableClientLanguageDetection = value; }
		}

		public	string	CultureName
		{
			get { return cultureName; }
			set { cultureName = value; }
		}

		public	string	ClientIpAddress
		{
			get { return clientIpAddress; }
			set { clientIpAddress = value; }
		}

		public	WebServiceCredentials WSCredentials {
			get { return webServiceCredentials; }
			set { webServiceCredentials = value; }
		}

		//
		// Disaster recovery (DR) support.
		//
		public	bool EnableDRSite {
			get { return enableDRSite; }
			set { enableDRSite = value; }
		}

		public	string	RedirectorUrl {
			get{return redirectorUrl; }
			set { redirectorUrl = value; }	
		}

		public bool EnableLicenseServerRedirectCaching {
			get { return enableLicenseServerRedirectCaching; }
			set { enableLicenseServerRedirectCaching = value;}
		}

		public	bool EncryptArgs
		{
			get {return encryptArgs; }
			set { encryptArgs = value; }
		}

		public	int CommunicationProtocolType
		{
			get{ return communicationProtocolType; }
			set{ communicationProtocolType = value; }
		}

		/// <summary>
		/// Configure the license server's URL, setup proxy settings and authentication credentials,
		/// including setting up the SoapHeader of the QLM Registration web service request.
		/// This is for the programmatic Web Service (not the website).
		/// </summary>
		/// <param name="svc">QLM web service in which to apply the settings</param>
		/// <param name="guid">GUID to use to access the registry or config file to obtain the settings</param>
		public void InitializeCommunication(QlmWebService.QlmService svc, string guid)
		{
			InitializeCommunication(svc, guid, true);
		}

		public void InitializeCommunication(QlmWebService.QlmService svc, string guid, bool enableSoapExtension)
		{
			NetworkCredential proxyCredentials = null;
			BasicHttpBinding httpBinding = null;
			IWebProxy webProxy = null;
			
			//
			// Setup the proxy and its authentication credentials (prior to setting up the
			// redirection and DR logic because this will affect the communications to the cloud).
			//
			if (this.UseProxy) {
				QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "InitializeCommunication - Proxy is ON.");

				// Proxy settings apply only when the binding is a BasicHttpBinding. Otherwise
				// webProxy stays null, and the redirect probe runs with default credentials and no
				// explicit proxy.
				httpBinding = svc.Endpoint.Binding as BasicHttpBinding;
				if (httpBinding != null)
				{
					// Local addresses also go through the proxy.
					httpBinding.BypassProxyOnLocal = false;

					if (string.IsNullOrEmpty(ProxyHost))
					{
						webProxy = WebRequest.DefaultWebProxy;
						httpBinding.UseDefaultWebProxy = true;
						QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Using PC's Default Proxy settings.");
					}
					else
					{
						UriBuilder proxyURI = new UriBuilder(ProxyHost);
						proxyURI.Port = ProxyPort;
						httpBinding.ProxyAddress = proxyURI.Uri;
						httpBinding.UseDefaultWebProxy = false;
						webProxy = new WebProxy(ProxyHost, ProxyPort);
						
						QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, $"Using proxy world wide web site at {ProxyHost} on port {ProxyPort}.");
					}

					if ((ProxyUser != null) && ProxyUser.Length > 0)
					{
						// With a proxy user, the binding switches to Transport security with Basic
						// proxy authentication. WCF accepts that mode only for https endpoints.
						httpBinding.Security.Mode = BasicHttpSecurityMode.Transport;
						httpBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
						httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
						proxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
						svc.ClientCredentials.UserName.UserName = $"{ProxyDomain}\\{ProxyUser}";
						svc.ClientCredentials.UserName.Password = ProxyPassword;
						// The same credentials go on webProxy, so the redirect probe also
						// authenticates to the proxy.
						webProxy.Credentials = proxyCredentials;
						QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, $"Proxy user = {ProxyUser}, Domain = {ProxyDomain}");
					}
					else
					{
						QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Proxy authentication set to default network credentials");
					}
				}
			}

			//
			// If the user put in credentials, try them.
			//
			if (webServiceCredentials != null) {
				if (webServiceCredentials.Authentication == QlmServiceAuthentication.Basic) {
					QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Basic web service authentication method using credentials.");
					httpBinding = svc.Endpoint.Binding as BasicHttpBinding;
					httpBinding.Security.Mode = BasicHttpSecurityMode.TransportCredentialOnly;
					httpBinding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
					svc.ClientCredentials.UserName.UserName = $"{webServiceCredentials.Domain}\\{webServiceCredentials.User}";
					svc.ClientCredentials.UserName.Password = webServiceCredentials.Password;
				}
			}

			//
			// If there is a redirect URL defined, then use it.
			//
			if (enableRedirectUrl) {
				QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Redirect URL logic engaged.");
				string activeUrl = string.Empty;
				string errorMessage;
				// This runs after the proxy setup, so the probe goes through the same proxy.
				bool redirected = RedirectUrl(svc.Endpoint.Address.Uri.ToString(), webProxy, EnableLicenseServerRedirectCaching, ref activeUrl, out errorMessage);

				if (redirected)
				{
					QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Set the service address to active URL: " + activeUrl);
					svc.Endpoint.Address = new EndpointAddress(activeUrl);
				}
				else
				{
					QlmLicense.LogEvent(QlmLicense.LOG_ERROR, THIS_MODULE, LicInstance.DEFAULT_GUID, $"The service address was not redirected to '{activeUrl}': {errorMessage}");
				}
			}

			//
			// Check if we should use the disaster recovery checking.
			//
			if (this.EnableDRSite)
			{
				// The DR check runs after the redirect, so a non-empty DR address overrides the
				// redirected one.
				string drActiveUrl = this.drRedirector.GetActiveUrl(this.redirectorUrl, svc.Url, false, this.EnableLicenseServerRedirectCaching);
				if (!string.IsNullOrEmpty(drActiveUrl)) {
					QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Switching to DR site: " + drActiveUrl);
					svc.Endpoint.Address = new EndpointAddress(drActiveUrl);
				}
			}
			
			SetTimeout(svc, this.Timeout);

			if (enableSoapExtension) {
				//
				// Pass the credentials and the culture via the SOAP header.
				//
				try {
					// Culture is set only when credentials are not sent in the header. With header
					// credentials, the shared header keeps whatever culture it held before.
					if (webServiceCredentials != null && webServiceCredentials.Authentication == QlmServiceAuthentication.SoapHeader) {
						//
						// Transmit the credentials.
						//
						if ((soapExtension == null)) {
							soapExtension = new QlmAspService.QlmSoapHeader();
						}
						soapExtension.User = webServiceCredentials.User;
						soapExtension.Password = webServiceCredentials.Password;
					}
					else {
						if ((soapExtension == null)) {
							soapExtension = new QlmAspService.QlmSoapHeader();
						}
						soapExtension.User = string.Empty;
						soapExtension.Password = string.Empty;
						//
						// In case the SoapHeader was cached across service calls in a single
						// session, make sure to clear this value as well.
						//
						if (string.IsNullOrEmpty(CultureName)) {
							soapExtension.CultureName = Thread.CurrentThread.CurrentCulture.Name;
						}
						else {
							soapExtension.CultureName = CultureName;
						}
					}

				}
				catch {
				}
			}
		}

		private void SetTimeout(QlmWebService.QlmService svc, int timeout)
		{
			if (timeout != -1)
			{
				var httpBinding = svc.Endpoint.Binding as BasicHttpBinding;
				// The timeout is in milliseconds: 30000 gives 30 s for both open and send. The
				// receive timeout is left unchanged.
				var timeSpan = new TimeSpan(0, 0, 0, 0, timeout);
				httpBinding.OpenTimeout = timeSpan;
				httpBinding.SendTimeout = timeSpan;
			}
		}

		/// <summary>
		/// Redirect the web URL via the corporate / service license server address to an enabled service license server.
		/// </summary>
		/// <param name="url">License server URL to redirect.</param>
		/// <param name="webProxy">Settings for running behind a proxy server.</param>
		/// <param name="useCaching">Enable the ability to cache redirect urls so we won't keep asking the license server over and over.</param>
		/// <param name="redirectUrl">Active license server URL to be used for future communications.</param>
		/// <param name="errorMessage">Message of the error that occurred, if any.</param>
		/// <returns>True if the URL was redirected, false otherwise.</returns>
		public static bool RedirectUrl(string url, IWebProxy webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
		{
			errorMessage = string.Empty;
            HttpWebResponse response = null;

            try {
				// The probe always targets QlmRegistration.asmx under the given address, and the
				// cache key includes that suffix.
				if (url.ToLower().EndsWith("webservices"))	{
					url += "/QlmRegistration.asmx";
				}
				else {
					url += "/QlmRegistration.asmx";
				}

                if (useCaching)
                {
                    // The cache is checked before any network call. An empty entry records that
                    // the server answered without moving the client, so the result is "not
                    // redirected" with no error. A probe that throws stores nothing, so the next
                    // call probes again.
                    if (cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    {
                        return !string.IsNullOrEmpty(redirectUrl); // An empty cached value means no redirect.
                    }
                }

                HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(url);
				
				if (webProxy == null)	{
					webReq.Credentials = CredentialCache.DefaultCredentials;
				}
				else {
					webReq.Proxy = webProxy;
				}

				response = GetResponse(webReq);

				if (response != null)
				{
					// HttpWebRequest follows redirects itself, so a final ResponseUri that differs
					// from the requested address means the server moved the client elsewhere. The
					// comparison ignores case.
					if ((string.Compare(response.ResponseUri.AbsoluteUri, url, true) != 0)) {
						int pos;
						string extraValues = string.Empty;
						
						//
						// Handle a redirect to the ASPX web site that can occur.  The exception
						// can also occur for back-slashed over-ride paths.  If we found the 
						// extra values, then don't return with them.
						//
						pos = url.LastIndexOf('/');
						// Only the trailing "/QlmRegistration.asmx" segment is stripped from the
						// final address: ending at .../qlm/QlmRegistration.asmx yields .../qlm.
						// Replace is case-sensitive, so a segment that comes back in different
						// case stays in the result.
						extraValues = url.Substring(pos);
						if ((extraValues.Contains(@"/QlmRegistration.asmx"))) {
							// do nothing
						}
						else {
							//
							// Something unexpected, so reset it, as redirectURL will have the extra query in it...
							//
							extraValues = string.Empty;
						}

						if (pos != -1)
						{
							redirectUrl = string.IsNullOrEmpty(extraValues) ? response.ResponseUri.AbsoluteUri : response.ResponseUri.AbsoluteUri.Replace(extraValues, "");

							if (useCaching)
							{
								// TryAdd keeps the first value stored for a key, so a later,
								// different redirect for the same address does not replace it.
								cacheRedirectUrls.TryAdd(url.ToLower(), redirectUrl);
							}

							return true;
						}
					}
					else
					{
						if (useCaching)
						{
							cacheRedirectUrls.TryAdd(url.ToLower(), string.Empty);
						}
					}
				}
			}
			catch (WebException webEx) {
				errorMessage = webEx.Message;
			}
			catch (Exception ex) {
				errorMessage = ex.Message;
			}
			finally {
				if (response != null) {
					response.Close();
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the response for the request, following the redirect location when the server
		/// answers with the redirect status code.  Other errors are passed on to the caller.
		/// </summary>
		/// <param name="webReq">Connection request</param>
		/// <returns>HTTPWebResponse for the site.</returns>
         private static HttpWebResponse GetResponse(HttpWebRequest? webReq)
         {
             HttpWebResponse response = null;

             try
             {
                 response = (HttpWebResponse)webReq.GetResponse();
             }
             catch (WebException ex)
             {
                 HttpWebResponse errorResponse = (HttpWebResponse)ex.Response;
                 if (errorResponse != null && (int)errorResponse.StatusCode == 300)
                 {
                     // A 300 response arrives as a WebException and is followed here. The address
                     // in its Location header is fetched with a new request, so the proxy and
                     // credentials set on webReq do not carry over. A missing Location header
                     // makes Create throw, and the caller reports that as an error.
                     string location = errorResponse.Headers["Location"];
                     errorResponse.Close();
                     response = (HttpWebResponse)((HttpWebRequest)WebRequest.Create(location)).GetResponse();
                 }
                 else
                 {
                     // Other failures keep their stack and reach the caller, which turns them into
                     // errorMessage.
                     errorResponse?.Close();
                     throw;
                 }
             }

             return response;
         }

		/// <summary>
		/// Reads the proxy configuration information from the registry or config file.
		/// </summary>
		
		public void ReadProxySettings(string guid)
		{
			char[] delimStr = null;
			string[] values = null;

			if (string.IsNullOrEmpty(guid)) {
				return;
			}

			try {
				// Once decrypted, the stored record is pipe-separated: use flag, user, domain,
				// password, then optionally host and port. An empty guid, an empty record or fewer
				// than four fields leave every setting unchanged.
				string value = IsStore.ReadData($"{guid}ProxySettings");
				value = IsLangResource.SetResource(value, SecureKeyLoader.ToPlainString(SecureKeyLoader.LoadSecret()), Encoding.Unicode);
				if (value.Length <= 0) {
					return;
				}
				delimStr = new char[] { '|' };
				values = value.Split(delimStr, StringSplitOptions.None);
                if (values.Length < 4)
                {
                    return;
                }
				// Convert.ToBoolean accepts "True" or "False" in any case and throws on other
				// text. The outer catch swallows that, keeping earlier values.
				this.useProxy = Convert.ToBoolean(values[0]);
				this.proxyUser = values[1];
				this.proxyDomain = values[2];
				this.proxyPwd = values[3];
				// Host and port are read only when exactly six fields are present. Five or seven
				// fields skip them.
				if (values.Length == 6) {
					try {
                        this.useProxyHost = true;
						this.proxyPort = Convert.ToInt32(values[5].Trim(), 10);
						this.proxyHost = values[4];
					}
					catch {
					}
				}
			}
			catch {
			}
        }
        public void ConfigureCommunicationProtocol(int communicationProtocolType)
		{
			// SecurityProtocol is process-wide. The first requested version replaces whatever was
			// set before, and each later one is OR-ed in. The result therefore holds only the
			// requested versions instead of adding them to earlier settings.
			bool protocolCleared = false;
			
			// Zero hands the choice of TLS version to the operating system and skips every flag
			// check.
			if (communicationProtocolType == 0)
			{
				ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
				return;	
			}
			
			if (QlmWebServiceUtils.IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls))
			{
				if (protocolCleared)
				{
					ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls;
				}
				else
				{
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls;
				}
				QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicenseUtils.CurLicenseTag, "SecurityProtocol set to: " + ServicePointManager.SecurityProtocol);
				protocolCleared = true;
			}
			
			if (QlmWebServiceUtils.IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls11))
			{
				if (protocolCleared)
				{
					ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11;
				}
				else
				{
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls11;
				}
				protocolCleared = true;
			}
			
			if (QlmWebServiceUtils.IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls12))
			{
				if (protocolCleared)
				{
					ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls12;
				}
				else
				{
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
				}
				protocolCleared = true;
			}
			
			if (QlmWebServiceUtils.IsProtocolFlagSet(communicationProtocolType, (int)SecurityProtocolType.Tls13))
			{
				if (!protocolCleared || !ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls13))
				{
					if (protocolCleared)
					{
						ServicePointManager.SecurityProtocol = ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls13;
					}
					else
					{
						ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls13;
					}
					protocolCleared = true;
				}
			}
		}
		
		internal static bool IsProtocolFlagSet(int nVal1, int nVal2)
		{
			// True when the bits of either value all lie in the other. With single-flag masks this
			// means the flag is among the requested bits. For example, requested 3264 (Tls 192 |
			// Tls12 3072) with Tls12 gives 3264 & 3072 = 3072, a match. With Tls11 (768) it gives
			// 0, no match.
			if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
			{
				return true;
			}
			
			return false;
		}
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid)
        {
            return InitializeCommunicationNetCore(webServiceUrl, guid, true);
        }


        ///
        /// <summary>
        ///     Initializes communication to the licensing web services for use within ASP.Net Core applications either Blazor (SSR || Web Assembly) or MVC.
        /// </summary>
        /// 
        /// <param name="webServiceUrl">The licensing web service URL that will be utilize for the entire application</param>
        /// <param name="guid">GUID of the QLM object used to read the proxy settings</param>
        /// <param name="enableHttpHeaders">Prepare the credential and culture information sent in the HTTP headers</param>
        /// <returns>an updated licensing web service url that represents the actual webservice that we should be utilizing for licensing.</returns>
        public string InitializeCommunicationNetCore(string webServiceUrl, string guid, bool enableHttpHeaders)
        {
            // Setup the proxy and its authentication credentials (prior to setting up the 
            // redirection and DR logic because this will affect the communications to the cloud).
            //
            IWebProxy proxyCredentials = null;

            string updatedWebServiceUrl = webServiceUrl;

            QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "InitializeCommunicationNetCore - Web Service URL: " + webServiceUrl);

            // This is captured before ReadProxySettings, which may overwrite useProxy and the
            // proxy user, domain, password and host from storage. The proxy block below still runs
            // when the caller asked for it, while the credential check reads the refreshed values.
            bool proxyRequested = UseProxy;
            if (proxyRequested)
            {
                ReadProxySettings(guid);
            }

            if (proxyRequested || UseProxyHost)
            {
                QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "InitializeCommunication - Proxy is ON.");

                // An explicit host is used only when UseProxyHost is set and a host is present.
                // Otherwise the system default proxy is used.
                if (!string.IsNullOrEmpty(ProxyHost) && UseProxyHost)
                {
                    proxyCredentials = new WebProxy(ProxyHost, ProxyPort);
                    QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, $"Using proxy world wide web site at '{ProxyHost}' on port '{ProxyPort}'.");
                }
                else
                {
                    proxyCredentials = WebRequest.DefaultWebProxy;
                    QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Using PC's Default Proxy settings.");
                }

                if (UseProxy && !String.IsNullOrEmpty(ProxyUser))
                {
                    NetworkCredential proxyCreds = new NetworkCredential(ProxyUser, ProxyPassword, ProxyDomain);
                    proxyCredentials.Credentials = proxyCreds;
                    QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, $"Proxy user = {ProxyUser}, Domain = {ProxyDomain}");
                }
            }

            //
            // Do the server redirect logic for performance reasons.  By calling the license
            // server first, we get the client on the fastest location of the network.
            //
            if (this.enableRedirectUrl)
            {
                QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Redirect URL logic engaged.");

                // A preset redirectUrl is used as is, without contacting the server.
                if (string.IsNullOrEmpty(this.redirectUrl))
                {
                    string url = string.Empty;
                    string errorMessage;

                    bool redirected = RedirectUrlNetCore(webServiceUrl, proxyCredentials, EnableLicenseServerRedirectCaching, ref url, out errorMessage);

                    if (redirected)
                    {
                        updatedWebServiceUrl = url;
                        QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Updated Web Service URL to : " + url);
                    }

                    // errorMessage is set only when the probe threw, so a plain "not redirected"
                    // logs nothing.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        QlmLicense.LogEvent(QlmLicense.LOG_ERROR, THIS_MODULE, LicInstance.DEFAULT_GUID, "Error redirecting the web service URL: " + errorMessage);
                    }

                }
                else
                {
                    updatedWebServiceUrl = this.redirectUrl;
                    QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Updated Web Service URL to : " + this.redirectUrl);
                }
            }

            //
            // Check if we should use the disaster recovery checking.
            //
            if (EnableDRSite)
            {
                // The DR lookup receives the already redirected address.
                string drActiveUrl = drRedirector.GetActiveUrl(this.redirectorUrl, updatedWebServiceUrl, false, this.EnableLicenseServerRedirectCaching);
                if (!string.IsNullOrEmpty(drActiveUrl))
                {
                    updatedWebServiceUrl = drActiveUrl;
                    QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Switching to DR site: " + drActiveUrl);
                }
            }

            if (enableHttpHeaders)
            {
                try
                {
                    if (this.webServiceCredentials != null && this.webServiceCredentials.Authentication == QlmServiceAuthentication.SoapHeader)
                    {
                        QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "Web service user will be set to: " + this.webServiceCredentials.User);
                    }
                    else
                    {
                        //
                        // Overwrite whatever client culture we have had from the default QLM web service header value on a previous call.
                        //
                        if (enableClientLanguageDetection)
                        {
                            if (string.IsNullOrEmpty(CultureName))
                            {
                                CultureName = Thread.CurrentThread.CurrentCulture.Name;
                            }
                        }

                        QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "CultureName set to: " + CultureName);
                    }
                }
                catch
                {
                }
            }

            // This runs whether or not enableHttpHeaders is set, so CultureName is filled whenever
            // detection is on. Once filled, it is kept for later calls.
            if (enableClientLanguageDetection)
            {
                if (string.IsNullOrEmpty(CultureName))
                {
                    CultureName = Thread.CurrentThread.CurrentCulture.Name;
                    QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "CultureName set to: " + CultureName);
                }
            }

            QlmLicense.LogEvent(QlmLicense.LOG_INFO, THIS_MODULE, LicInstance.DEFAULT_GUID, "QLM Web Service URL : " + updatedWebServiceUrl);
            return updatedWebServiceUrl;
        }

        /// <summary>
        /// Builds the HTTP headers carrying the client culture, the web service credentials and the time zone offset.
        /// </summary>
        /// <returns>Header names and values.</returns>
        public Dictionary<string, string> GetNetCoreHttpHeaders()
        {
            double timeOffset = 0;

            DateTimeOffset dto = DateTimeOffset.Now;
            // Header names are compared case-insensitively.
            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            // An explicit CultureName wins, and detection is used only when it is empty.
            if (!String.IsNullOrEmpty(CultureName))
            {
                headers["clientCulture"] = CultureName;
            }
            else if (enableClientLanguageDetection)
            {
                headers["clientCulture"] = Thread.CurrentThread.CurrentCulture.Name;
            }

            // Credentials go into headers only for SoapHeader authentication, and an empty user or
            // password is left out.
            if (this.webServiceCredentials != null && this.webServiceCredentials.Authentication == QlmServiceAuthentication.SoapHeader)
            {
                if (!string.IsNullOrEmpty(this.webServiceCredentials.User))
                {
                    headers["clientWSUser"] = this.webServiceCredentials.User;
                }
                if (!string.IsNullOrEmpty(this.webServiceCredentials.Password))
                {
                    headers["clientWSPassword"] = this.webServiceCredentials.Password;
                }
            }

            TimeSpan offset = dto.Offset;
            // The offset is in minutes east of UTC: UTC+5:30 gives 330, UTC-5 gives -300. At zero
            // the header is omitted.
            timeOffset = offset.TotalMinutes;

            if (timeOffset != 0)
            {
                headers["clientTZOffset"] = timeOffset.ToString(Resources.Format_TZOffset);
            }

            return headers;
        }

        /// <summary>
        /// Gets the network credentials to use when the web service uses basic authentication.
        /// </summary>
        /// <returns>The credentials, or null.</returns>
        public NetworkCredential GetNetCoreCredentials()
        {
            // Credentials are returned only for Basic authentication. Null means none are
            // attached.
            if (this.webServiceCredentials != null && this.webServiceCredentials.Authentication == QlmServiceAuthentication.Basic)
            {
                return new NetworkCredential(this.webServiceCredentials.User, this.webServiceCredentials.Password, this.webServiceCredentials.Domain);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the proxy to use for the web service requests.
        /// </summary>
        /// <returns>The proxy, or null when no proxy is used.</returns>
        public IWebProxy? GetNetCoreProxy()
        {
            // Same selection as InitializeCommunicationNetCore, but from the current fields
            // without re-reading stored settings. Null means no proxy.
            if (UseProxy || UseProxyHost)
            {
                IWebProxy? proxyCredentials;

                // ProxyHost-based explicit proxy configuration.
                if (!string.IsNullOrEmpty(proxyHost) && UseProxyHost)
                {
                    proxyCredentials = new WebProxy(proxyHost, proxyPort);
                }
                else
                {
                    // Fallback to system default proxy (WPF, WinForms, Blazor desktop)
                    proxyCredentials = WebRequest.DefaultWebProxy;
                }

                // Attach credentials if explicitly provided
                if (UseProxy && !String.IsNullOrEmpty(proxyUser))
                {
                    var proxyCreds = new NetworkCredential(proxyUser, proxyPwd, proxyDomain);

                    proxyCredentials.Credentials = proxyCreds;
                }

                return proxyCredentials;
            }

            return null;
        }

        /// <summary>
        /// Redirect the web URL via the corporate license / webservice address to an enabled service license server.
        /// </summary>
        /// <param name="url">License server URL to redirect.</param>
        /// <param name="webProxy">Settings for running behind a proxy server.</param>
        /// <param name="useCaching">Enable the ability to cache redirect urls so we won't keep asking the license server over and over.</param>
        /// <param name="redirectUrl">Active license server URL to be used for future communications.</param>
        /// <param name="errorMessage">Message of the error that occurred, if any.</param>
        /// <returns>True if the URL was redirected, false otherwise.</returns>
        public static bool RedirectUrlNetCore(string url, IWebProxy? webProxy, bool useCaching, ref string redirectUrl, out string errorMessage)
        {
            errorMessage = string.Empty;
            HttpWebResponse response = null;

            try
            {
                string fullUrl = url;
                if (fullUrl.EndsWith("webservices")) { fullUrl += "/QlmRegistration.asmx"; }
                else { fullUrl += "/QlmRegistration.asmx"; }


                if (useCaching)
                {
                    // Keyed by the lowercased base address without the asmx suffix, while
                    // RedirectUrl keys by the full request address. Both use one dictionary.
                    if (cacheRedirectUrls.TryGetValue(url.ToLower(), out redirectUrl))
                    {
                        return !string.IsNullOrEmpty(redirectUrl); // An empty cached value means no redirect.
                    }
                }

                HttpWebRequest webReq = (HttpWebRequest)HttpWebRequest.Create(fullUrl);

                if (webProxy == null)
                {
                    webReq.Credentials = CredentialCache.DefaultCredentials;
                }
                else
                {
                    webReq.Proxy = webProxy;
                }

                response = GetResponse(webReq);

                if (response != null)
                {
                    // The final address is compared with the full request address, ignoring case.
                    if ((string.Compare(response.ResponseUri.AbsoluteUri, fullUrl, true) != 0)) {
                        int pos;
                        string extraValues = string.Empty;

                        //
                        // Handle a redirect to the ASPX web site that can occur.  The exception
                        // can also occur for back-slashed over-ride paths.  If we found the 
                        // extra values, then don't return with them.
                        //
                        pos = fullUrl.LastIndexOf('/');
                        extraValues = fullUrl.Substring(pos);
                        if ((extraValues.Contains(@"/QlmRegistration.asmx"))) {
                            // do nothing
                        }
                        else {
                            //
                            // Something unexpected, so reset it, as redirectURL will have the extra query in it...
                            //
                            extraValues = string.Empty;
                        }

                        if (pos != -1)
                        {
                            redirectUrl = string.IsNullOrEmpty(extraValues) ? response.ResponseUri.AbsoluteUri : response.ResponseUri.AbsoluteUri.Replace(extraValues, "");

                            //
                            // Remove any trailing slash from the redirected address.
                            //
                            redirectUrl = redirectUrl.TrimEnd('/');

                            if (useCaching)
                            {
                                cacheRedirectUrls.TryAdd(url.ToLower(), redirectUrl);
                            }

                            return true;
                        }
                    }
                    else
                    {
                        if (useCaching)
                        {
                            cacheRedirectUrls.TryAdd(url.ToLower(), string.Empty);
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                errorMessage = webEx.Message;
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
        /// Gets the timeout in milliseconds to use for the web service requests.
        /// </summary>
        /// <param name="defaultTimeoutMs">Timeout used when no timeout is set.</param>
        /// <returns>The timeout in milliseconds.</returns>
        public int GetTimeoutNetCore(int defaultTimeoutMs = 100000)
        {
            // Zero or negative counts as unset: -1 gives the default, 100000 ms unless the caller
            // passes another.
            if (Timeout <= 0)
            {
                return defaultTimeoutMs;
            }
            return Timeout;
        }
    }
}
