using System;
using System.Net;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class implements the QlmLicense interface.
    /// This is the main object you need to create to work with Qlm.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        ///  Updates user privacy consent. This method is part of QlmLicense class
        /// </summary>
        /// <param name="webServiceUrl">The url of the QLM web service</param>
        /// <param name="email">(required) The email of the user to update privacy. eg: jsmith@example.com</param>
        /// <param name="consent">pass true if the user has consented to data collection, false if not</param>
        /// <param name="response"> out parameter. On successful completion response parameter will be true else false</param>
        public bool UpdatePrivacyConsent(string webServiceUrl, string email, bool consent, out string response)
        {
            response = string.Empty;
            AssertValidLicenseData();
            Assert(webServiceUrl);

            try
            {
                // The email is encrypted with the shared key before either transport sees it, so
                // both interfaces receive the same encrypted value.
                var encryptedEmail = wsUtils.GetEncryptedValue(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                // If the URL matches neither interface, no call is made and the empty response
                // goes to the parser.
                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response = WS_UpdatePrivacyConsent(GetHostFromURL(webServiceUrl), encryptedEmail, consent);
                }
                else if (WillLicensingUseASPInterface(webServiceUrl))
                {
                    var qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                    // The URL is replaced with the one the configured service reports, so any
                    // error message built in the catch names the address actually called.
                    webServiceUrl = GetASPWebServiceUrl(qlmService);
                    response = ASP_WS_UpdatePrivacyConsent(qlmService, encryptedEmail, consent);
                }
            }
            catch (WebException ex)
            {
                // A web failure is turned into response text rather than rethrown, so the parse
                // below returns the error status instead of the caller seeing an exception.
                // Exceptions other than WebException propagate.
                response = GetExceptionString(GetWebErrorMessage(), ex, webServiceUrl);
            }

            // Only the boolean result of parsing is returned; the parsed info and message are
            // discarded.
            ILicenseInfo li = new LicenseInfo();
            var message = string.Empty;
            return ExtractCacheParm(response, ref li, ref message);
        }

        /// <summary>
        /// Deletes a user and all his activation keys from the QLM database. Please use DeleteUserEx instead of this.
        /// </summary>
        /// <param name="webServiceUrl">The url of the QLM web service</param>
        /// <param name="email">(required) Email of the user for whom we would like to request an activation key. eg: jsmith@example.com</param>
        /// <param name="response">out parameter. On successful completion response parameter will be true else false.</param>
        public bool DeleteUser(string webServiceUrl, string email, out string response)
        {
            // Forwards false for the account flag, so this form deletes without the account
            // handling that DeleteUserEx can request.
            return DeleteUserHelper(webServiceUrl, email, false, out response);
        }

        /// <summary>
        /// Deletes a user and optionally deletes his activation keys from the QLM database. If the user's 
        /// account is being deleted so that a new user can use the same email, deleting the keys is recommended.
        /// If the user's account is simply being marked as deleted (so that there is a record of the user), 
        /// there's no need to delete the keys.
        /// </summary>
        /// <param name="webServiceUrl">The url of the QLM web service</param>
        /// <param name="email">(required) Email of the user for whom we would like to request an activation key. eg: jsmith@example.com</param>
        /// <param name="deleteUserAccount">Pass true to set the email address of the user to the same as his QLM user ID.</param>
        /// <param name="response">out parameter. On successful completion response parameter will be true else false.</param>
        public bool DeleteUserEx(string webServiceUrl, string email, bool deleteUserAccount, out string response)
        {
            response = string.Empty;
            AssertValidLicenseData();
            Assert(webServiceUrl);
            try
            {
                var encryptedEmail = wsUtils.GetEncryptedValue(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response = WS_DeleteUserEx(GetHostFromURL(webServiceUrl), encryptedEmail, deleteUserAccount);
                }
                else if (WillLicensingUseASPInterface(webServiceUrl))
                {
                    var qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                    webServiceUrl = GetASPWebServiceUrl(qlmService);
                    response = ASP_WS_DeleteUserEx(qlmService, encryptedEmail, deleteUserAccount);
                }
            }
            catch (WebException ex)
            {
                response = GetExceptionString(GetWebErrorMessage(), ex, webServiceUrl);
            }
            ILicenseInfo li = new LicenseInfo();
            var message = string.Empty;
            return ExtractCacheParm(response, ref li, ref message);
        }

        ///<summary>
        ///The IsLicenseKeyValid function returns true if the specified license key exists and is valid.
        ///Note that license keys can be revoked, so you may want to call IsLicenseKeyRevoked too.
        ///<para>IsLicenseKeyValid is applicable to volume call use case(standing data)</para>
        ///</summary>
        ///<param name="webServiceUrl">The url of the QLM web service</param>
        ///<param name="activationKey">(required) The license key to validate. eg: VKGJ4-QZR75-2L674-VPHW4-Z4TDN-6GWEK</param>
        /// <param name="response">Out parameter, returns success if license key exists and is valid.</param>
        public void IsLicenseKeyValid(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            AssertValidLicenseData();
            Assert(webServiceUrl);
            try
            {
                // A missing key is reported through the server error channel and the method
                // returns with an empty response, without encrypting or calling the service.
                if (string.IsNullOrEmpty(activationKey))
                {
                    ReportServerError(GetMissingActivationKeyMessage(),
                        null,
                        webServiceUrl,
                        EServerErrorCode.License_MissingArgument);
                    return;
                }

                // The key is encrypted only after the empty check, so encryption never sees a null
                // or empty key.
                var encryptedActivationKey = wsUtils.GetEncryptedValue(activationKey,
                    wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response = WS_IsLicenseKeyValid(GetHostFromURL(webServiceUrl), encryptedActivationKey);
                }
                else if (WillLicensingUseASPInterface(webServiceUrl))
                {
                    var qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                    webServiceUrl = GetASPWebServiceUrl(qlmService);
                    response = ASP_WS_IsLicenseKeyValid(qlmService, encryptedActivationKey);
                }
            }
            catch (WebException ex)
            {
                // Unlike the other methods, the exception string here is built without the URL.
                response = GetExceptionString(GetWebErrorMessage(), ex);
            }
        }

        /// <summary>
        /// Returns true if the license key has been revoked, This method is part of QlmLicense Interface
        /// </summary>
        /// <returns></returns>
        public bool IsLicenseKeyRevoked(string webServiceUrl, string activationKey)
        {
            string resp;
            IsLicenseKeyRevoked(webServiceUrl, activationKey, out resp);

            ILicenseInfo li = new LicenseInfo();
            var message = string.Empty;
            ExtractCacheParm(resp, ref li, ref message);

            // The key counts as revoked exactly when the parsed response carries an Error status,
            // so any response that parses to Error, a failed call included, yields true here.
            return li.ReturnStatus == ReturnStatus.Error;
        }

        /// <summary>
        /// Returns true if the license key has been revoked, retrieving a server error code.
        /// </summary>
        /// <returns></returns>
        private bool ValidateLicenseKey(string webServiceUrl, string activationKey, out EServerErrorCode e, out string errorMsg)
        {
            errorMsg = string.Empty;
            string resp;
            // This is the same check as the public IsLicenseKeyRevoked, but it keeps the parsed
            // message and maps the parsed info to a server error code for the caller.
            IsLicenseKeyRevoked(webServiceUrl, activationKey, out resp);

            ILicenseInfo li = new LicenseInfo();
            ExtractCacheParm(resp, ref li, ref errorMsg);

            e = GetErrorCode(li);
            return li.ReturnStatus == ReturnStatus.Error;
        }
        
        /// <summary>
        /// The IsLicenseKeyActivated function returns true if the specified activation key is approved and active.
        /// Use this method if you need to do check on a license key that has been activated in the past.
        /// <para>IsLicenseKeyActivated is applicable to volume call use case(standing data)</para> 
        /// </summary>
        /// <param name="webServiceUrl">The url of the QLM web service.</param>
        /// <param name="activationKey">(required) The license key we wish to check on. eg: VKGJ4-QZR75-2L674-VPHW4-Z4TDN-6GWEK</param>
        /// <param name="computerID">(optional) A computer ID to check. The license key will only be considered activated if it is activated on this computer. You can
        /// pass an empty string to ignore this and simply check against any computer activation.</param>
        /// <param name="errorMsg">If the function returns false, errorMsg can hold reasons why.
        /// It can be "This key is awaiting manual approval" or "This key must be activated on computer XYZ or "The computerID is required".
        /// If the function returns true, errorMsg is set to string.empty.</param>
        /// <returns>returns true if the specified activation key is approved and active, false otherwise.</returns>
        public bool IsLicenseKeyActivated(string webServiceUrl, string activationKey, string computerID,
            out string errorMsg)
        {
            AssertValidLicenseData();
            Assert(webServiceUrl);

            var response1 = string.Empty;

            try
            {
                // A missing key returns false with the missing-key message and skips the call; the
                // response is never filled in this case.
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMsg = GetMissingActivationKeyMessage();
                    return false;
                }

                var encryptedActivationKey = wsUtils.GetEncryptedValue(activationKey,
                    wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response1 = WS_IsLicenseKeyActivated(GetHostFromURL(webServiceUrl), encryptedActivationKey, computerID);
                }
                else if (WillLicensingUseASPInterface(webServiceUrl))
                {
                    var qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                    webServiceUrl = GetASPWebServiceUrl(qlmService);
                    response1 = ASP_WS_IsLicenseKeyActivated(qlmService, encryptedActivationKey, computerID);
                }
            }
            catch (WebException ex)
            {
                response1 = GetExceptionString(GetWebErrorMessage(), ex, webServiceUrl);
            }
            // The activation decision and errorMsg both come from this helper; a web failure
            // reaches it as exception text in the response.
            return IsLicenseKeyActivatedHelper(response1, StringResources.GetString(87456), false, out errorMsg);
        }

        /// <summary>
        /// The GetRemainingActivations request returns an integer returns the number of available activations left on this key. 
        /// <para>GetRemainingActivations is applicable to volume call use case(standing data)</para>
        /// </summary>
        /// <param name="webServiceUrl">The url of the QLM web service.</param>
        /// <param name="activationKey">(required) The license key we wish to check on. eg: VKGJ4-QZR75-2L674-VPHW4-Z4TDN-6GWEK</param>
        /// <param name="errorMsg">If the function returns false. If there is a web service exception errorMsg will
        /// report the exception error, otherwise a valid license key is expected, errorMsg will be set to
        /// "This key is awaiting manual approval" if the key is yet to be approved</param>
        /// <returns>number of available activations left on this key.</returns>
        public int GetRemainingActivations(string webServiceUrl, string activationKey, out string errorMsg)
        {
            var response = string.Empty;

            AssertValidLicenseData();
            Assert(webServiceUrl);

            try
            {
                // No empty-key check is made here, so a null or empty key goes straight to
                // encryption.
                var encryptedActivationKey = wsUtils.GetEncryptedValue(activationKey,
                    wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response = WS_GetRemainingActivations(GetHostFromURL(webServiceUrl),
                                                          encryptedActivationKey
                        );
                }
                else if (WillLicensingUseASPInterface(webServiceUrl))
                {
                    var qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                    webServiceUrl = GetASPWebServiceUrl(qlmService);
                    response = ASP_WS_GetRemainingActivations(qlmService, encryptedActivationKey);
                }
            }
            catch (WebException ex)
            {
                response = GetExceptionString(GetWebErrorMessage(), ex, webServiceUrl);
            }
            // The -1 is handed to the helper that reads the count, which uses it as its fallback
            // value for the remaining activations.
            return GetInternalRemainingActivations(response, StringResources.GetString(87339), -1, out errorMsg);
        }

        /// <summary>
        /// Sets a product product key (identified by the activation key) to be revoked, or to a temporarily trial license. 
        /// </summary>
        public bool RevokeLicense(string webServiceUrl, string activationKey, bool revoke,
                                                        out string response)
        {
            var licenseInfoDesiredStatus = string.Empty;
            // The revoke flag only selects which status string is sent; the toggle helper does the
            // actual work.
            if (revoke)
            {
                licenseInfoDesiredStatus = StringResources.GetString(87286);
            }
            else
            {
                licenseInfoDesiredStatus = StringResources.GetString(87221);
            }
            return ToggleRevokeLicense(webServiceUrl, activationKey, licenseInfoDesiredStatus, out response);
        }

        /// <summary>
        /// Sets up the Web Service
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="username"> </param>
        /// <returns></returns>
        internal QlmWebService.QlmService CreateLegacyService(string webServiceUrl, string username)
        {
            return CreateWebServiceClient(webServiceUrl, username, enableSoapExtension);
        }

        internal QlmWebService.QlmService CreateWebServiceClient(string webServiceUrl, string username,
            bool ignorecertificateerrors)
        {
            // The client's URL is derived from the host part of the given URL; the username and
            // certificate arguments are not applied here.
            var ws = new QlmWebService.QlmService();
            ws.Url = GetHostFromURL(webServiceUrl);
            return ws;
        }

        /// <summary>
        /// Sets up the ASP Web Service
        /// </summary>
        /// <returns></returns>
        internal QlmAspService.QlmService CreateAspService(string webServiceUrl, string username)
        {
            QlmAspService.QlmService ws = new QlmAspService.QlmService();
            ws.Url = GetHostFromURL(webServiceUrl);
            // Unlike the legacy client, the ASP client gets certificate and SOAP extension setup
            // from wsUtils.
            wsUtils.SetupService(ws, GetIgnoreCertificateErros(), enableSoapExtension);
            return ws;
        }

        /// <summary>
        /// Setup ASP web service 
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="username"></param>
        /// <param name="useSoapExtension"></param>
        /// <returns></returns>
        internal QlmAspService.QlmService BuildAspServiceChecked(string webServiceUrl, string username,
                                       bool useSoapExtension)
        {
            QlmAspService.QlmService ws = new QlmAspService.QlmService();
            ws.Url = GetHostFromURL(webServiceUrl);
            // The SOAP extension flag comes from the caller rather than the instance field used by
            // CreateAspService.
            wsUtils.SetupService(ws, GetIgnoreCertificateErros(), useSoapExtension);
            // The environment details are gathered and logged each time a checked ASP service is
            // built, so every call through this method pays for collecting them.
            DiagnosticLog.Log(4, 520, StringResources.GetString(87127),
                string.Format(StringResources.GetString(87159), new object[]
                {
                    GetASPWebServiceUrl(ws),
                    wsUtils.GetComputerInfo(),
                    wsUtils.GetOsInfo(),
                    wsUtils.GetHardwareInfo(),
                    wsUtils.GetNetworkInfo(),
                    wsUtils.GetDiskInfo(),
                    wsUtils.GetProcessorInfo()
                }));
            // The log entry is written before the simulated failure, so a run that simulates no
            // connectivity still records the attempt; the thrown WebException then follows the
            // same catch paths as a real network error.
            if (simulateNoConnectivity)
            {
                throw new WebException(StringResources.GetString(87751));
            }
            return ws;
        }

        /// <summary>
        /// Core Ping function. On a high-level, it:
        ///     1) Assert so developers can never call this function without the proper licensing info being set
        ///     2) Sends a ping to the QLM webservice
        ///     3) Gets a server response, parses it for errors
        ///     4) If there are errors, even 404, 500, or other server-side error, still set the response parameter,
        ///        so the calling class can log this error.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <returns></returns>
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            // Both outputs are set before the assert, so they hold defined values even on the
            // early offline return.
            serverDate = DateTime.MinValue;
            response = string.Empty;
            AssertValidLicenseData();

            // When connectivity is blocked, a stored offline response may stand in; if none is
            // available, the ping fails at once without touching the network.
            if (IsConnectivityBlocked())
            {
                if (!TryGetOfflineResponse(ref response))
                    return false;
            }

            // A response set by the offline path is overwritten whenever the URL matches the local
            // or ASP interface, so the offline text survives only when neither branch runs.
            try
            {
                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response = WS_PingQLM(GetHostFromURL(webServiceUrl));
                }
                else if (WillLicensingUseASPInterface(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                    webServiceUrl = GetASPWebServiceUrl(qlmService);
                    response = ASP_WS_PingQLM(qlmService);
                }
            }
            catch (WebException ex)
            {
                // The extra true argument is passed only on the ping path, so a web failure still
                // leaves a parseable response for the caller to log.
                response = GetExceptionString(GetWebErrorMessage(), ex, webServiceUrl, true);
            }
            catch (Exception ex)
            {
                response = GetExceptionMessage(ex);
                return false;
            }

            ILicenseInfo li = new LicenseInfo();
            var message = string.Empty;
            var pingStatus = ExtractCacheParm(response, ref li, ref message);

            // The server's date reaches the caller through the ServerExpirationTime field of the
            // parsed info, and stays DateTime.MinValue if the response gives none.
            serverDate = li.ServerExpirationTime;
            // The raw server response is replaced by the message parsed from it, so callers never
            // see the original response text after a ping.
            response = message;
            return pingStatus;
        }

        /// <summary>
        /// Testing a url
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="response"></param>
        /// <returns></returns>
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool pingStatus = false;
            response = string.Empty;
            try
            {
                // No license data assertion is made here, so an address can be tested before
                // licensing info is set.
                if (WillLicensingUseLocalWebService(webServiceUrl))
                {
                    response = WS_TestURLQLM(GetHostFromURL(webServiceUrl));
                    // On the local path, success means only that some non-empty text came back;
                    // the content is not inspected.
                    return (!string.IsNullOrEmpty(response));
                }
                else
                {
                    if (WillLicensingUseASPInterface(webServiceUrl))
                    {
                        QlmAspService.QlmService qlmService = SetupASPWebService(webServiceUrl, GetIgnoreCertificateErros(), enableSoapExtension);
                        webServiceUrl = GetASPWebServiceUrl(qlmService);
                        response = ASP_WS_TestURLQLM(qlmService);
                        // On the ASP path, success means the call returned without throwing,
                        // whatever the response holds. If the URL matches neither interface, the
                        // method returns false with an empty response.
                        pingStatus = true;
                    }
                }
            }
            catch (WebException ex)
            {
                response = GetExceptionString(GetWebErrorMessage(), ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = GetExceptionMessage(ex);
                return false;
            }
            return pingStatus;
        }
    }
}
