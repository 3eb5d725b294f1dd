using System;
using System.Text;

namespace QlmLicenseLib
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using System.Text;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Retrieves the current subscription expiry date for given activation and computer key.
        /// </summary>
        /// <param name="webServiceUrl">The web service url to use for this request.</param>
        /// <param name="activationKey">The activation key uniquely representing a license instance stored on the server.</param>
        /// <param name="computerKey">The computer key representing the computer or machine that has the activation key applied to it.</param>
        /// <param name="response">Returns a response message from the server if there is one.</param>
        /// <returns>Returns the subscription expiry date.</returns>
        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            // DateTime.MinValue is the "no date" result, returned when the call fails or the
            // server supplies no date.
            DateTime subscriptionExpiryDate = DateTime.MinValue;
            response = string.Empty;
            NetLogger();
            SetWebServiceUrl(webServiceUrl);

            // Both keys are encrypted with the symmetric key, while the property upload methods
            // use EncryptionSoapKey. The server must decode each request with the matching key.
            string encryptedActivationKey = wsUtils.Base64(activationKey, wsUtils.SymmetricKey(), encryptionEncoding);
            string encryptedComputerKey = wsUtils.Base64(computerKey, wsUtils.SymmetricKey(), encryptionEncoding);

            try
            {
                // Hosted services go through the direct _24C_ call with the resolved URL.
                // Everything else goes through the generated SOAP proxy with the proxy settings
                // and the soap extension flag.
                bool isHostedService = IsHostedService(webServiceUrl);

                if (isHostedService)
                {
                    response = _24C_GetSubscriptionExpiryDate(ResolveServiceUrl(webServiceUrl), encryptedActivationKey, encryptedComputerKey, out subscriptionExpiryDate);
                }
                else
                {
                    QlmWebService.QlmService _service = GetService(webServiceUrl, GetProxySettings(), enableSoapExtension);

                    QlmAspService.GetSubscriptionExpiryDateRequest request = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedComputerKey);

                    // Blocks the calling thread on the async WCF call through .Result. A failure
                    // here surfaces as an AggregateException, not a WebException, so the catch
                    // below does not handle it and it propagates to the caller.
                    QlmAspService.GetSubscriptionExpiryDateResponse _result = _service.GetSubscriptionExpiryDateAsync(request).Result;
                    response = _result.response;
                    subscriptionExpiryDate = _result.subscriptionExpiryDate;
                }
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is handled. The expiry date then stays DateTime.MinValue and
                // the response carries the formatted error details, so callers must check for
                // MinValue rather than rely on an exception.
                response = AddWebExceptionDetails(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
            return subscriptionExpiryDate;
        }

        /// <summary>
        /// Uploads the server specifics.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="propertiesXml">The server specifics as XML.</param>
        /// <param name="errorMessage">The error message when upload failed.</param>
        /// <returns><c>true</c> if the upload was successful</returns>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool uploadedOk = false;

            NetLogger();
            SetWebServiceUrl(webServiceUrl);

            string serverResponse = string.Empty;

            try
            {
                // The encryption sits inside the try, but only WebException is caught. An
                // exception from encryption, including one from a null propertiesXml, escapes to
                // the caller.
                string encryptedPropertiesXml = wsUtils.Base64(propertiesXml, wsUtils.EncryptionSoapKey(), encryptionEncoding);

                bool isHostedService = IsHostedService(webServiceUrl);

                if (isHostedService)
                {
                    serverResponse = _34C_UploadServerProperties(ResolveServiceUrl(webServiceUrl), encryptedPropertiesXml);
                }
                else
                {
                    QlmWebService.QlmService _service = GetService(webServiceUrl, GetProxySettings(), enableSoapExtension);

                    // As in the other methods, .Result wraps transport failures in an
                    // AggregateException, which bypasses the WebException handler.
                    serverResponse = _service.UploadServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // On a web failure the error text replaces the server response and is still passed
                // to Deserialize below. Success therefore depends on Deserialize rejecting that
                // text, and errorMessage comes only from Deserialize.
                serverResponse = AddWebExceptionDetails(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }


            // The LicenseInfo is only a target for Deserialize. Its contents are discarded, and
            // only the success flag and error message are returned.
            ILicenseInfo licenseInfo = new LicenseInfo();

            // The upload counts as successful only when the server reply parses through
            // Deserialize. An empty reply or an error reply yields false.
            uploadedOk = Deserialize(serverResponse, ref licenseInfo, out errorMessage);

            if (uploadedOk)
            {
                uploadedOk = true;
            }
            else
            {
                uploadedOk = false;
            }

            return uploadedOk;
        }

        /// <summary>
        /// Uploads the server specifics.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="propertiesXml">The server specifics as XML.</param>
        /// <param name="errorMessage">The error message when upload failed.</param>
        /// <returns><c>true</c> if the upload was successful</returns>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool uploadedOk = false;

            NetLogger();
            SetWebServiceUrl(webServiceUrl);

            string serverResponse = string.Empty;

            try
            {
                // Same flow as UploadServerProperties, but it targets the Ex endpoint on both the
                // hosted path and the SOAP path.
                string encryptedPropertiesXml = wsUtils.Base64(propertiesXml, wsUtils.EncryptionSoapKey(), encryptionEncoding);

                bool isHostedService = IsHostedService(webServiceUrl);

                if (isHostedService)
                {
                    serverResponse = _34C_UploadServerPropertiesEx(ResolveServiceUrl(webServiceUrl), encryptedPropertiesXml);

                }
                else
                {
                    QlmWebService.QlmService _service = GetService(webServiceUrl, GetProxySettings(), enableSoapExtension);

                    serverResponse = _service.UploadServerPropertiesExAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The web error text flows into Deserialize, the same as in
                // UploadServerProperties.
                serverResponse = AddWebExceptionDetails(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = new LicenseInfo();

            uploadedOk = Deserialize(serverResponse, ref licenseInfo, out errorMessage);

            if (uploadedOk)
            {
                uploadedOk = true;
            }
            else
            {
                uploadedOk = false;
            }

            return uploadedOk;
        }

        /// <summary>
        /// Sets the server specifics.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="propertiesXml">The server specifics as XML.</param>
        /// <param name="errorMessage">The error message when the update failed.</param>
        /// <returns><c>true</c> if the update was successful</returns>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool uploadedOk = false;

            NetLogger();
            SetWebServiceUrl(webServiceUrl);

            string serverResponse = string.Empty;

            try
            {
                // Same flow as the upload methods, but it calls the SetServerProperties endpoint.
                // The properties XML is encrypted with EncryptionSoapKey.
                string encryptedPropertiesXml = wsUtils.Base64(propertiesXml, wsUtils.EncryptionSoapKey(), encryptionEncoding);

                bool isHostedService = IsHostedService(webServiceUrl);

                if (isHostedService)
                {
                    serverResponse = _34C_SetServerProperties(ResolveServiceUrl(webServiceUrl), encryptedPropertiesXml);

                }
                else
                {
                    QlmWebService.QlmService _service = GetService(webServiceUrl, GetProxySettings(), enableSoapExtension);

                    serverResponse = _service.SetServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The web error text is handed to Deserialize, which decides the returned flag and
                // errorMessage.
                serverResponse = AddWebExceptionDetails(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = new LicenseInfo();

            uploadedOk = Deserialize(serverResponse, ref licenseInfo, out errorMessage);

            if (uploadedOk)
            {
                uploadedOk = true;
            }
            else
            {
                uploadedOk = false;
            }

            return uploadedOk;
        }

        /// <summary>
        /// Sets one named property on the server and returns true only when the reply deserializes.
        /// Every failure is logged and reported as false, never thrown; errorMessage stays local
        /// and is never returned.
        /// </summary>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            bool result = false;
            string errorMessage = string.Empty;
            string serverResponse = string.Empty;

            // The outer catch covers failures that the inner WebException handler misses, such as
            // AggregateException from .Result or errors from logger or URL setup, so this method
            // never throws.
            try
            {
                NetLogger();
                SetWebServiceUrl(webServiceUrl);

                try
                {
                    // Only the property name is encrypted. Category and value are sent as given.
                    string encryptedName = wsUtils.Base64(name, wsUtils.EncryptionSoapKey(), encryptionEncoding);

                    bool isHostedService = IsHostedService(webServiceUrl);

                    if (isHostedService)
                    {
                        serverResponse = _60C_SetServerProperty(ResolveServiceUrl(webServiceUrl), encryptedName, category, value);
                    }
                    else
                    {
                        QlmWebService.QlmService _service = GetService(webServiceUrl, GetProxySettings(), enableSoapExtension);

                        serverResponse = _service.SetServerPropertyAsync(QlmWebServiceUtils.soapExtension, encryptedName, category, value).Result.result;
                    }

                    // The Deserialize call sits inside the try, so a web failure skips it and
                    // result stays false.
                    ILicenseInfo licenseInfo = new LicenseInfo();

                    result = Deserialize(serverResponse, ref licenseInfo, out errorMessage);
                }
                catch (System.Net.WebException ex)
                {
                    errorMessage = AddWebExceptionDetails(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
                    // Web failures are logged at Information level with event id 145. Other
                    // exceptions use event id 150.
                    DiagnosticLogger.Log(LoggingType.Information, 145, StringResourceLookup.GetString(66326), errorMessage);
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = ReporterBase.AddExceptionDetails(ex);
                DiagnosticLogger.Log(LoggingType.Information, 150, StringResourceLookup.GetString(66326), errorMessage);

            }
            return result;
        }

        /// <summary>
        /// Validates a license instance on the server.
        /// </summary>
        /// <param name="webServiceUrl">The web service url to use for this request.</param>
        /// <param name="activationKey">The activation key uniquely representing a license instance stored on the server.</param>
        /// <param name="computerKey">The computer key representing the computer or machine that has the activation key applied to it.</param>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="errorCode">
        ///     If the method returns false, this parameter determines if it's because a hard limit has been
        ///     breached or because of some other error has occurred.
        /// </param>
        /// <param name="returnMsg">
        ///     If the method returns false, this string will contain the error message returned by
        ///     the server detailing the cause of the failure.
        /// </param>
        /// <returns>Returns true if the license is valid on the server; false otherwise.</returns>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out string returnMsg)
        {
            // Passes the local machine name and autoReactivate set to true into
            // ValidateOnServerEx.
            return ValidateOnServerEx(webServiceUrl, activationKey, computerKey, computerID, Environment.MachineName, true, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Validates a license instance on the server.
        /// </summary>
        /// <param name="webServiceUrl">The web service url to use for this request.</param>
        /// <param name="activationKey">The activation key uniquely representing a license instance stored on the server.</param>
        /// <param name="computerKey">The computer key representing the computer or machine that has the activation key applied to it.</param>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="autoReactivate">Set to true to attempt to automatically re-activate a deactivated subscription key.</param>
        /// <param name="errorCode">
        ///     If the method returns false, this parameter determines if it's because a hard limit has been
        ///     breached or because of some other error has occurred.
        /// </param>
        /// <param name="returnMsg">
        ///     If the method returns false, this string will contain the error message returned by
        ///     the server detailing the cause of the failure.
        /// </param>
        /// <returns>Returns true if the license is valid on the server; false otherwise.</returns>
        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            ILicenseInfo licenseInfo = new LicenseInfo();

            // Any license details filled in by validation are dropped. Use
            // ValidateLicenseOnServerEx3 to get them back.
            return ValidateOnServerEx3(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref licenseInfo, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Returns the LicenseInfo filled in by validation and moves the success flag into the out
        /// parameter result.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {
            ILicenseInfo licenseInfo = new LicenseInfo();

            result = ValidateOnServerEx3(webServiceUrl, activationKey, computerKey, computerID,
                computerName, autoReactivate, ref licenseInfo, out errorCode, out returnMsg);
            return licenseInfo;
        }

        /// <summary>
        /// Stores the days if the license manager is offline.
        /// </summary>
        /// <param name="daysOffline">The days offline.</param>
        public void StoreDaysOffline(int daysOffline)
        {
            try
            {
                DateTime dtDateToUse;

                // ReleaseDate takes priority over the current UTC time when it has been set,
                // meaning it is not MinValue. The stored reference date is then the release date,
                // not the moment of the call.
                if (ReleaseDate != DateTime.MinValue)
                {
                    dtDateToUse = ReleaseDate;
                }
                else
                {
                    dtDateToUse = DateTime.UtcNow;
                }

                DiagnosticLogger.Log(LoggingType.Information, 560, StringResourceLookup.GetString(66340), string.Format(StringResourceLookup.GetString(66354),
                        dtDateToUse.ToString(StringResourceLookup.GetString(66291), CultureInfo.InvariantCulture)));

                bool stored;
                bool storageAvailable;
                string storageError;

                // Writes two values under the same key name: slot 0 holds the day count and slot 1
                // holds the reference date. The stored/error outputs of the first call are
                // overwritten by the second and never checked, so a failed write is not reported.
                PersistOfflineValue(daysOffline.ToString(), StringResourceLookup.GetString(66114), 0, out stored, out storageAvailable, out storageError);
                // This call formats the date without CultureInfo.InvariantCulture, unlike the log
                // lines, so the stored text follows the current culture for that format.
                PersistOfflineValue(dtDateToUse.ToString(StringResourceLookup.GetString(66291)), StringResourceLookup.GetString(66114), 1, out stored, out storageAvailable, out storageError);

                DiagnosticLogger.Log(LoggingType.Information, 565, StringResourceLookup.GetString(66340), string.Format(StringResourceLookup.GetString(66183), daysOffline,
                        dtDateToUse.ToString(StringResourceLookup.GetString(66291), CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                // Any failure is logged as Critical with event id 535 and then swallowed, so
                // callers never learn that storing failed.
                DiagnosticLogger.Log(LoggingType.Critical, 535, StringResourceLookup.GetString(66340), string.Format(StringResourceLookup.GetString(66119), ReporterBase.AddExceptionDetails(ex)));
            }
        }
    }
}
