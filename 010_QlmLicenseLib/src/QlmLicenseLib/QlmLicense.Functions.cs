/*
 * Sends license-management requests (version eligibility, mailing-list signup, license and
 * activation-log updates, key replacement, logging level, order status and upgrades) to a license
 * web service and reports whether the reply carried errors. Every method first calls
 * GuardLicenseRequest and wsUtils.CheckLicenseWebServiceUrl, then picks a transport from the URL:
 * a REST URL goes to nativeWebServiceClient with the URL from wsUtils.ValidateRestUrl, while any
 * URL that is not SOAP-to-REST goes through a SOAP proxy built by wsUtils.GetQlmService and called
 * through wsClient. A SOAP-to-REST URL matches neither branch, so no request is sent and the
 * response stays empty. A WebException is turned into text by wsUtils.GetErrorText, and the reply
 * or that text goes to QlmUtils.CheckForResponseErrors. Keys and IDs are encrypted with
 * encryptionEncoding and, in most methods, the initialization vector held by licenseDataConnect,
 * which also supplies the culture and country used for error text.
 */
using System;
using System.Security;
using System.Web.Services.Protocols;
using System.Web.Services;
using System.Net;
#pragma warning disable
namespace QlmLicenseLib
{
	public partial class QlmLicense
	{
        /// <summary>
        /// Returns the latest version string, or empty when the reply check fails. The SOAP call
        /// does not pass productID, majorVersion or minorVersion; it sends the culture, country
        /// name and IP address from licenseDataConnect instead. The guard and URL check run inside
        /// the try, so the catch-all below turns their exceptions into response text rather than
        /// letting them reach the caller.
        /// </summary>
        public string GetEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string latestVersion, out string downloadUrl, out string notes, out string response)
        {
            String ret = String.Empty;
            latestVersion = String.Empty;
            downloadUrl = String.Empty;
            notes = String.Empty;
            response = String.Empty;
            try
            {
                GuardLicenseRequest();
                wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);

                if (wsUtils.IsRestUrl(webServiceUrl))
                {
                    response = nativeWebServiceClient.GetEligibleVersion(wsUtils.ValidateRestUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, out latestVersion, out downloadUrl, out notes);
                }
                else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);

                    // The URL is replaced with the proxy's actual address so that, if the call
                    // fails, the error text names the endpoint that was really contacted.
                    webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);

                    response = wsClient.GetEligibleVersion(qlmService, activationKey, computerKey, licenseDataConnect.LicenseCulture, licenseDataConnect.LicenseCountryName, licenseDataConnect.LicenseIPAddress, out latestVersion, out downloadUrl, out notes);
                }
            }
            catch (WebException webEx)
            {
                response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
            }
            catch (Exception ex)
            {
                // The full exception text becomes the response, so the reply check below runs on
                // it like any other reply.
                response = ex.ToString();
            }
            
            ILicenseInfo licInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            // When the check passes, the out values from the client are overwritten with elements
            // parsed from the response, and the return value is the same text as latestVersion.
            // When it fails, the out values keep whatever the client set, and the error message is
            // discarded.
            if (QlmUtils.CheckForResponseErrors(response, ref licInfo, ref errorMessage))
            {
                // no SOAP errors --> get the real values
                ret = QlmUtils.CheckElement(XmlTag.LatestVersion, response);
                latestVersion = QlmUtils.CheckElement(XmlTag.LatestVersion, response);
                downloadUrl = QlmUtils.CheckElement(XmlTag.DownloadUrl, response);
                notes = QlmUtils.CheckElement(XmlTag.Notes, response);
            }
            return ret;
        }
        /// <summary>
        /// Returns the result of the reply check, and the raw reply through response. Unlike the
        /// other calls, the email is encrypted with an empty initialization vector. The guard and
        /// URL check run before the try, and only WebException is caught, so other exceptions reach
        /// the caller.
        /// </summary>
        public bool SubscribeToMailList (string webServiceUrl, string customerEmail, bool includeInMailList, out string response)
        {
			QlmAspService.QlmService qlmService = null;
			response = String.Empty;
			GuardLicenseRequest();
			wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
			try
			{
				string encryptedEmail = QlmUtils.EncryptString(wsUtils, customerEmail, string.Empty, encryptionEncoding);
				if (wsUtils.IsRestUrl(webServiceUrl))
				{
					response = nativeWebServiceClient.SubscribeToMailList(wsUtils.ValidateRestUrl(webServiceUrl), encryptedEmail, includeInMailList);
				}
				else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
				{
					qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
					webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
					response = wsClient.SubscribeToMailList(qlmService, encryptedEmail, includeInMailList);
				}
			}
			catch (WebException webEx)
			{
				response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
			}
			ILicenseInfo licInfo = new LicenseInfo();
			String errorMessage = String.Empty;
			return QlmUtils.CheckForResponseErrors(response, ref licInfo, ref errorMessage);
		}

        /// <summary>
        /// Shorthand for UpdateLicenseInfoEx with historyTable false and an empty filter, so the
        /// SOAP path targets the parent-license extension.
        /// </summary>
        public bool UpdateLicenseInfo(string webServiceUrl, string activationKey, string licenseData, out string response)
        {
            return UpdateLicenseInfoEx(webServiceUrl, activationKey, licenseData, false, String.Empty, out response);
        }

        /// <summary>
        /// Updates license data for a key on the server and returns the result of the reply check.
        /// historyTable selects the history-table or the parent-license extension for SOAP. The
        /// REST client gets the bool itself instead of the extension name.
        /// </summary>
        public bool UpdateLicenseInfoEx(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string response)
        {
            string extensions;
			QlmAspService.QlmService qlmService = null;
			response = String.Empty;
			GuardLicenseRequest();
			wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
            try
            {
                // The parameter is overwritten with its encrypted form, and only that form is sent
                // on either transport.
                activationKey = QlmUtils.EncryptString(wsUtils, activationKey, licenseDataConnect.InitializationVector, encryptionEncoding);
                extensions = (historyTable) ? ILicenseKeyDBExtensions.HistoryTable : ILicenseKeyDBExtensions.ParentLicense;

                if (wsUtils.IsRestUrl(webServiceUrl))
                {
                    response = nativeWebServiceClient.UpdateLicenseInfoEx(wsUtils.ValidateRestUrl(webServiceUrl), activationKey, licenseData, historyTable, filter);
                }
                else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                {
                    qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
                    webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
                    try
                    {
						// timestamp is used to avoid caching problems with SOAP extension which sometimes returns old data
						response = wsClient.UpdateLicenseInfox(qlmService, activationKey, licenseData, extensions, filter, DateTime.UtcNow.Ticks.ToString());
                    }
                    catch (SoapException)
                    {
                        // workaround for when QlmWebService server is hidden behind a firewall and does not support the SOAP extension
                        response = wsClient.UpdateLicenseInfo(qlmService, activationKey, licenseData, extensions, filter);
                    }
                }
            }
            catch (WebException webEx)
            {
                response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
            }
			ILicenseInfo licInfo = new LicenseInfo();
			String errorMessage = String.Empty;
			return QlmUtils.CheckForResponseErrors(response, ref licInfo, ref errorMessage);
		}

        /// <summary>
        /// Like UpdateLicenseInfoEx but returns the parsed license, or null when the reply check
        /// fails. The error message from that check is passed out to the caller. The plain
        /// activationKey is kept apart from encryptedKey because ParseXmlLicense is given the
        /// unencrypted key.
        /// </summary>
        public ILicenseInfo UpdateLicenseInfoEx2(string webServiceUrl, string activationKey, string licenseData, bool historyTable, string filter, out string errorMessage)
        {
            string serverError = String.Empty;
            string ret = String.Empty;
            string extensions;
            errorMessage = String.Empty;
            QlmAspService.QlmService qlmService = null;
            GuardLicenseRequest();
            wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
            try
            {
                string encryptedKey = QlmUtils.EncryptString(wsUtils, activationKey, licenseDataConnect.InitializationVector, encryptionEncoding);
                extensions = (historyTable) ? ILicenseKeyDBExtensions.HistoryTable : ILicenseKeyDBExtensions.ParentLicense;
                if (wsUtils.IsRestUrl(webServiceUrl))
                {
                    ret = nativeWebServiceClient.UpdateLicenseInfoEx2(wsUtils.ValidateRestUrl(webServiceUrl), encryptedKey, licenseData, historyTable, filter, out serverError);
                }
                else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                {
                    qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
                    webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
                    try
                    {
                        ret = wsClient.UpdateLicenseInfoEx(qlmService, encryptedKey, licenseData, extensions, filter, DateTime.UtcNow.Ticks.ToString(), out serverError);
                    }
                    catch (SoapException)
                    {
                        // workaround for when QlmWebService server is hidden behind a firewall and does not support the SOAP extension
                        ret = wsClient.UpdateLicenseInfox(qlmService, encryptedKey, licenseData, extensions, filter, DateTime.UtcNow.Ticks.ToString());
                    }
                }
            }
            catch (WebException webEx)
            {
                ret = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
            }
            ILicenseInfo licInfo = new LicenseInfo();
            if (QlmUtils.CheckForResponseErrors(ret, ref licInfo, ref errorMessage))
            {
                // serverError comes from the REST or SOAP Ex call and is handed to the parser
                // alongside the reply.
                licInfo = QlmUtils.ParseXmlLicense(activationKey, ret, serverError, ExtendedLicenseInformation.Basic);
            }
            else
            {
                licInfo = null;
            }
            return licInfo;        
        }

        /// <summary>
        /// Writes license data into the activation-log record selected by computer key, computer ID
        /// and computer name. computerID, computerKey and computerName must not be null, because
        /// their Length is read directly.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
			QlmAspService.QlmService qlmService = null;
			response = String.Empty;
			GuardLicenseRequest();
			wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
			string sFilter = String.Empty;
            ILicenseInfo licInfo;
            string warning;
			try
			{
				// The filter is built by appending one formatted clause per non-empty value, in
				// the order key, ID, name. For example, key "A", empty ID and name "PC1" give the
				// ComputerKey clause for "A" followed by the ComputerName clause for "PC1".
				if (computerKey.Length > 0)
				{
					sFilter = String.Format(ILicenseKeyDBFilters.ComputerKey, computerKey);
				}
				if (computerID.Length > 0)
				{
					sFilter = String.Format("{0}{1}", sFilter, String.Format(ILicenseKeyDBFilters.ComputerID, computerID));
				}
				if (computerName.Length > 0)
				{
					sFilter = String.Format("{0}{1}", sFilter, String.Format(ILicenseKeyDBFilters.ComputerName, computerName));
				}
				// With no identifying value there is no filter, so nothing is encrypted or sent.
				if (!QlmUtils.IsNullOrWhitespace(sFilter))
				{
					activationKey = QlmUtils.EncryptString(wsUtils, activationKey, licenseDataConnect.InitializationVector, encryptionEncoding);
                    if (wsUtils.IsRestUrl(webServiceUrl))
                    {
                        // The REST client receives the three identifiers as separate arguments,
                        // and the filter string is used only by the SOAP call below.
                        response = nativeWebServiceClient.UpdateActivationLogInfo(wsUtils.ValidateRestUrl(webServiceUrl), activationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                    {
                        qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
                        webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
                        response = wsClient.UpdateLicenseInfo(qlmService, activationKey, licenseData, ILicenseKeyDBExtensions.ActivationLog, sFilter);
                    }
				}
			}
			catch (WebException webEx)
			{
				response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
			}
			// The same filter test as above decides the result. A request with no identifiers
			// returns false with an empty response, without running the reply check.
			if (!QlmUtils.IsNullOrWhitespace(sFilter))
			{
				licInfo = new LicenseInfo();
				warning = String.Empty;
				return QlmUtils.CheckForResponseErrors(response, ref licInfo, ref warning);
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Replaces currentKey with newKey on the server by sending an UpdateLicenseKey command as
		/// XML license data against the parent license. Returns the result of the reply check.
		/// </summary>
		public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
		{
			QlmAspService.QlmService qlmService = null;
			response = String.Empty;
			GuardLicenseRequest();
			wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
			try
			{
				IsXmlArgument isXmlArg = new IsXmlArgument();
				isXmlArg.SetCommand(QlmLicenseLib.XmlCommand.UpdateLicenseKey);
				isXmlArg.AddItem("NewKey", newKey);
				// The argument is closed before it is serialized, so licenseData holds the
				// finished command.
				isXmlArg.Close();
				string licenseData = isXmlArg.ToXml();

				// Only the current key is encrypted. The new key reaches the server inside the XML
				// built above.
				currentKey = QlmUtils.EncryptString(wsUtils, currentKey, licenseDataConnect.InitializationVector, encryptionEncoding);
                if (wsUtils.IsRestUrl(webServiceUrl))
                {
                    string serverError = string.Empty;
                    // The REST path reuses the Ex2 endpoint with historyTable false and no filter,
                    // and the server error it returns is ignored.
                    response = nativeWebServiceClient.UpdateLicenseInfoEx2(wsUtils.ValidateRestUrl(webServiceUrl), currentKey, licenseData, false, string.Empty, out serverError);
                }
                else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                {
                    qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
                    webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
                    response = wsClient.UpdateLicenseInfo(qlmService, currentKey, licenseData, QlmLicenseLib.ILicenseKeyDBExtensions.ParentLicense, string.Empty);
                }
			}
			catch (WebException webEx)
			{
				response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
			}
			ILicenseInfo licInfo = new LicenseInfo();
			String errorMessage = String.Empty;
			return QlmUtils.CheckForResponseErrors(response, ref licInfo, ref errorMessage);
		}

		/// <summary>
		/// Sets the server's logging level. The caller gets only the result of the reply check,
		/// because the response is local and never passed out.
		/// </summary>
		public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
		{
			GuardLicenseRequest();
			wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
			string response = String.Empty;
			try
			{
				QlmUtils.EncryptString(wsUtils, productName, string.Empty, encryptionEncoding);
                if (wsUtils.IsRestUrl(webServiceUrl))
                {
                    response = nativeWebServiceClient.UpdateLoggingLevel(wsUtils.ValidateRestUrl(webServiceUrl), loggingLevel);
                }
                else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
					webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
                    response = wsClient.UpdateLoggingLevel(qlmService, loggingLevel);
                }
			}
			catch (WebException webEx)
			{
				response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
			}
			ILicenseInfo licInfo = new LicenseInfo();
			string errorMessage = String.Empty;
			return QlmUtils.CheckForResponseErrors(response, ref licInfo, ref errorMessage);
		}

		/// <summary>
		/// Sends a new status for an order and returns the result of the reply check. The order ID
		/// is encrypted with the connection's initialization vector before it is sent.
		/// </summary>
		public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
		{
			QlmAspService.QlmService qlmService = null;
			response = string.Empty;
			GuardLicenseRequest();
			wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);
			try
			{
				string encryptedOrderID = QlmUtils.EncryptString(wsUtils, orderID, licenseDataConnect.InitializationVector, encryptionEncoding);
				if (wsUtils.IsRestUrl(webServiceUrl))
				{
					response = nativeWebServiceClient.UpdateOrderStatus(wsUtils.ValidateRestUrl(webServiceUrl), encryptedOrderID, orderStatus);
				}
				else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
				{
					qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
					webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
					response = wsClient.UpdateOrderStatus(qlmService, encryptedOrderID, orderStatus);
				}
			}
			catch (WebException webEx)
			{
				response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
			}
			ILicenseInfo licInfo = new LicenseInfo();
			string errorMessage = string.Empty;
			return QlmUtils.CheckForResponseErrors(response, ref licInfo, ref errorMessage);
		}

        /// <summary>
        /// Asks the server to upgrade the license to the given product version, features and
        /// expiry. On success it returns the new activation key through newActivationKey. The outer
        /// try catches any exception, including from the guard and URL check, so this method
        /// reports failures only through false and response.
        /// </summary>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, System.DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            QlmAspService.QlmService qlmService = null;
            response = string.Empty;
            // 20120308 bool true returned only on successful upgrades
            bool ret = false;
            newActivationKey = string.Empty;
            try
            {
                GuardLicenseRequest();
                wsUtils.CheckLicenseWebServiceUrl(webServiceUrl);

                try
                {
                    string encryptedKey = QlmUtils.EncryptString(wsUtils, activationKey, licenseDataConnect.InitializationVector, encryptionEncoding);
                    if (wsUtils.IsRestUrl(webServiceUrl))
                    {
                        response = nativeWebServiceClient.UpgradeLicense(wsUtils.ValidateRestUrl(webServiceUrl), encryptedKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else if (!wsUtils.IsSoapToRestUrl(webServiceUrl))
                    {
                        qlmService = wsUtils.GetQlmService(webServiceUrl, this.DefaultWebServiceUrl, enableSoapExtension);
                        webServiceUrl = wsUtils.GetQlmServiceUrl(qlmService);
                        response = wsClient.UpgradeLicense(qlmService, encryptedKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                }
                catch (WebException webEx)
                {
                    response = wsUtils.GetErrorText(licenseDataConnect.LicenseCultureInfo, licenseDataConnect.LicenseCountryName, webEx, webServiceUrl);
                }

                ILicenseInfo licInfo = new LicenseInfo();
                // response is passed as the error-message argument, so whatever the check writes
                // there replaces the raw reply the caller receives.
                if (QlmUtils.CheckForResponseErrors(response, ref licInfo, ref response))
                {
                    // The new key is read from the License property that the check filled in on
                    // licInfo.
                    newActivationKey = QlmUtils.GetXmlElementText(licInfo.License, XmlTag.NewActivationKey);
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                // The message includes the unencrypted activationKey the caller passed in, and ret
                // stays false.
                response = String.Format(ILicenseStrings.ErrorUpgradeLicense, activationKey, ex.ToString());
            }
            return ret;
		}
	}
}
