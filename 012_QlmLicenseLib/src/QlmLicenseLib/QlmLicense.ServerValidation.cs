/*
 * Sends licensing requests to a web service and turns the replies into results for the caller.
 * Each request method calls ReadMachineProfile and CheckProperty on the URL, encrypts its payload
 * with Tripous.Encryption using wsUtils.encryption and encryptionEncoding, then asks
 * UseHttpRequest which transport to use. It either calls HttpServiceRequest with the URL from
 * GetWebServiceUrlWithAspExtension, or a SOAP proxy built by CreateService. Replies, including
 * text made from a caught WebException, go through DecodeLicenseResponse or are returned as they
 * are. The validation overloads only forward to ValidateLicenseOnServerInternal, and
 * StoreDaysOffline records offline counters through OfflineStatusLogger.
 */
using System;
using System.Net;
using System.Web;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class QlmLicense.
    /// </summary>
    /// <seealso cref="QlmLicenseLib.IQlmLicense" />
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Gets the subscription expiry date.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="response">The response.</param>
        /// <returns>System.DateTime.</returns>
        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            // The method returns DateTime.MinValue if no expiry is assigned, for example when the
            // request throws before the HTTP call or SOAP reply can set it.
            DateTime subscriptionExpiry = DateTime.MinValue;
            response = string.Empty;

            // These two calls run before any encryption or network work and are outside the try,
            // so exceptions they raise reach the caller.
            ReadMachineProfile();
            CheckProperty(webServiceUrl);

            try
            {
                // Both keys are encrypted with the same settings, so the server must decrypt them
                // with the same wsUtils.encryption key and encoding.
                var encryptedActivationKey = Tripous.Encryption.Encrypt(activationKey, true, wsUtils.encryption, encryptionEncoding);
                var encryptedComputerKey = Tripous.Encryption.Encrypt(computerKey, true, wsUtils.encryption, encryptionEncoding);

                // The transport is chosen per call from the URL alone; both branches send the same
                // encrypted values.
                var useHttpRequest = UseHttpRequest(webServiceUrl);
                if (useHttpRequest)
                {
                    // The HTTP path gives the server reply as its return value and the expiry
                    // through the out argument.
                    response = HttpServiceRequest.GetSubscriptionExpiryDate(GetWebServiceUrlWithAspExtension(webServiceUrl), encryptedActivationKey, encryptedComputerKey, out subscriptionExpiry);
                }
                else
                {
                    // A new proxy is created on every call; the request carries
                    // QlmWebServiceUtils.soapExtension ahead of the two encrypted keys.
                    var ws = CreateService(webServiceUrl, wsUtils, enableSoapExtension);
                    var request = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedComputerKey);
                    QlmAspService.GetSubscriptionExpiryDateResponse r = ws.GetSubscriptionExpiryDate(request);

                    subscriptionExpiry = r.subscriptionExpiryDate;
                    response = r.response;
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught, so the caller gets the error text in response and
                // an expiry of MinValue. Any other exception propagates.
                response = HandleWebServiceException(GetFaultMessage(), ex, webServiceUrl);
            }

            return subscriptionExpiry;
        }

        /// <summary>
        /// Uploads the server properties.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="propertiesXml">The properties XML.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            string response; 

            // As in the other request methods, these run outside the try, so their exceptions are
            // not turned into an errorMessage.
            ReadMachineProfile();
            CheckProperty(webServiceUrl);

            response = string.Empty;
            // The decoded license details arrive through the out argument of DecodeLicenseResponse
            // and are not returned by this method.
            ILicenseInfo licenseInfo = new LicenseInfo();

            try
            {
                // The whole XML document is encrypted as one string before it is sent.
                var encryptedEncryptedProperty = Tripous.Encryption.Encrypt(propertiesXml, true, wsUtils.encryption, encryptionEncoding);
                var useHttpRequest = UseHttpRequest(webServiceUrl);
                if (useHttpRequest)
                {
                    // The HTTP path returns only the server reply string; nothing is decoded until
                    // after the try block.
                    response = HttpServiceRequest.UploadServerProperties(GetWebServiceUrlWithAspExtension(webServiceUrl), encryptedEncryptedProperty);
                }
                else
                {
                    var ws = CreateService(webServiceUrl, wsUtils, enableSoapExtension);
                    var request = new QlmAspService.UploadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedEncryptedProperty);
                    QlmAspService.UploadServerPropertiesResponse r = ws.UploadServerProperties(request);

                    response = r.result;
                }
            }
            catch (WebException ex)
            {
                // The error text replaces the reply and still goes to DecodeLicenseResponse. The
                // return value and errorMessage therefore depend on how that method reads such
                // text.
                response = HandleWebServiceException(GetFaultMessage(), ex, webServiceUrl);
            }

            // Both the success flag and errorMessage come from decoding; the initial false and
            // empty message are overwritten here.
            result = DecodeLicenseResponse(response, out licenseInfo, out errorMessage);

            return result;
        }

        /// <summary>
        /// Uploads the server properties ex.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="propertiesXml">The properties XML.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            string response; 

            ReadMachineProfile();
            CheckProperty(webServiceUrl);

            response = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            try
            {
                // This follows the same steps as UploadServerProperties but calls the
                // UploadServerPropertiesEx endpoint on both transports.
                var encryptedEncryptedProperty = Tripous.Encryption.Encrypt(propertiesXml, true, wsUtils.encryption, encryptionEncoding);
                var useHttpRequest = UseHttpRequest(webServiceUrl);
                if (useHttpRequest)
                {
                    response = HttpServiceRequest.UploadServerPropertiesEx(GetWebServiceUrlWithAspExtension(webServiceUrl), encryptedEncryptedProperty);
                }
                else
                {
                    var ws = CreateService(webServiceUrl, wsUtils, enableSoapExtension);
                    var request = new QlmAspService.UploadServerPropertiesExRequest(QlmWebServiceUtils.soapExtension, encryptedEncryptedProperty);
                    QlmAspService.UploadServerPropertiesExResponse r = ws.UploadServerPropertiesEx(request);

                    response = r.result;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebServiceException(GetFaultMessage(), ex, webServiceUrl);
            }

            // As with the non-Ex upload, a caught WebException is reported only through whatever
            // DecodeLicenseResponse makes of the fault text.
            result = DecodeLicenseResponse(response, out licenseInfo, out errorMessage);

            return result;
        }


        /// <summary>
        /// Sets the server properties.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="propertiesXml">The properties XML.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            string response; 

            ReadMachineProfile();
            CheckProperty(webServiceUrl);

            response = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            try
            {
                // This follows the same encrypt, send and decode steps as the upload methods,
                // using the SetServerProperties endpoint on both transports.
                var encryptedEncryptedProperty = Tripous.Encryption.Encrypt(propertiesXml, true, wsUtils.encryption, encryptionEncoding);
                var useHttpRequest = UseHttpRequest(webServiceUrl);
                if (useHttpRequest)
                {
                    response = HttpServiceRequest.SetServerProperties(GetWebServiceUrlWithAspExtension(webServiceUrl), encryptedEncryptedProperty);
                }
                else
                {
                    var ws = CreateService(webServiceUrl, wsUtils, enableSoapExtension);
                    var request = new QlmAspService.SetServerPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedEncryptedProperty);
                    QlmAspService.SetServerPropertiesResponse r = ws.SetServerProperties(request);

                    response = r.result;
                }
            }
            catch (WebException ex)
            {
                response = HandleWebServiceException(GetFaultMessage(), ex, webServiceUrl);
            }

            // The bool result and errorMessage both come from decoding the reply or the fault
            // text.
            result = DecodeLicenseResponse(response, out licenseInfo, out errorMessage);

            return result;
        }

        /// <summary>
        /// Sets the server property.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="category">The category.</param>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            // The method reports only this flag. It stays false unless DecodeLicenseResponse runs
            // and returns true.
            var result = false; 
            var response = string.Empty;
            string error = string.Empty; ;

            try
            {
                // Unlike the other methods, the profile read and URL check sit inside the outer
                // try. An exception from them is logged and the method returns false instead of
                // throwing.
                ReadMachineProfile();
                CheckProperty(webServiceUrl);

                try
                {
                    // Only the property name is encrypted; category and value are passed to both
                    // transports as given.
                    string encryptedEncryptedProperty = Tripous.Encryption.Encrypt(name, true, wsUtils.encryption, encryptionEncoding);
                    var useHttpRequest = UseHttpRequest(webServiceUrl);
                    if (useHttpRequest)
                    {
                        response = HttpServiceRequest.SetServerProperty(GetWebServiceUrlWithAspExtension(webServiceUrl), encryptedEncryptedProperty, category, value);
                    }
                    else
                    {
                        var ws = CreateService(webServiceUrl, wsUtils, enableSoapExtension);
                        var request = new QlmAspService.SetServerPropertyRequest(QlmWebServiceUtils.soapExtension, encryptedEncryptedProperty, category, value);
                        QlmAspService.SetServerPropertyResponse r = ws.SetServerProperty(request);

                        response = r.result;
                    }

                    ILicenseInfo licenseInfo = LicenseInfoFactory.CreateInstance();
                    // Decoding sits inside the inner try, so when the request throws, the decode
                    // is skipped and result stays false.
                    result = DecodeLicenseResponse(response, out licenseInfo, out error);
                }
                catch (WebException ex)
                {
                    // The fault text is logged, but the caller sees only false, because error is
                    // not returned.
                    error = HandleWebServiceException(GetFaultMessage(), ex, webServiceUrl);
                    EventLogger.zbo(4, 145, StringTable.Resolve(180121), error);
                }
            }
            catch (Exception ex)
            {
                // This catches every exception not handled above, including failures in encryption
                // or decoding, and logs its message.
                error = ex.GetFaultMessage();
                EventLogger.zbo(4, 150, StringTable.Resolve(180121), error);
            }

            return result;
        }



        /// <summary>
        /// Validates the license on server.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="returnMsg">The return MSG.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID,
           out EServerErrorCode errorCode, out string returnMsg)
        {
            // This overload fills in the local computer name and always passes true for automatic
            // reactivation.
            return ValidateLicenseOnServerInternal(webServiceUrl, activationKey, computerKey, computerID, ComputerUtils.ComputerName, true, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Validates the license on server ex.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="autoReactivate">if set to <c>true</c> [automatic reactivate].</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="returnMsg">The return MSG.</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise.
        /// </returns>
        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID,
          string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            // The out argument of the internal call replaces this instance, and the license
            // details are discarded; only the bool is returned.
            ILicenseInfo result = LicenseInfoFactory.CreateInstance();
            return ValidateLicenseOnServerInternal(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, out result, out errorCode, out returnMsg);
        }
        /// <summary>
        /// Same call as ValidateLicenseOnServerEx, but the decoded license details are the return
        /// value and the success flag comes back through the out parameter.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID,
      string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        { 
           ILicenseInfo licenseInfo = LicenseInfoFactory.CreateInstance();
           result = ValidateLicenseOnServerInternal(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, out licenseInfo, out errorCode, out returnMsg); 
           return licenseInfo;
        }
        /// <summary>
        /// Stores the days offline.
        /// </summary>
        /// <param name="daysOffline">The days offline.</param>
        public void StoreDaysOffline(int daysOffline)
        {
            // These three values are passed by ref to both OfflineStatusLogger calls, so the
            // second call starts from whatever the first left in them.
            bool locked = false;
            bool stored = false;
            string message = null;

            try
            {
                DateTime lastContactDateTime;
                // DateTime.MinValue here means no update has been recorded, so the current time is
                // used. For example, with no prior update, days offline 3 is stored together with
                // the present moment as last contact.
                if (LastNetLicenseUpdate != DateTime.MinValue)
                {
                    lastContactDateTime = LastNetLicenseUpdate;
                }
                else
                {
                    lastContactDateTime = DateTime.Now;
                }

                // The requested last contact time is logged before anything is stored, formatted
                // with the same resource string used when storing it.
                EventLogger.zbo(4, 560, "Checking if is allowed to update offine data", string.Format("Requested LastContactDateTime: {0:F} ", lastContactDateTime.ToString(StringTable.Resolve(179894))));

                // The day count is stored as its decimal string, for example 3 becomes "3", at
                // slot 0. The last contact time goes to slot 1 under the same resource key,
                // formatted as in the log lines.
                OfflineStatusLogger.ajjl(this, daysOffline.ToString(), StringTable.Resolve(179923), 0, ref locked, ref stored, ref message);
                OfflineStatusLogger.ajjl(this, lastContactDateTime.ToString(StringTable.Resolve(179894)), StringTable.Resolve(179923), 1, ref locked, ref stored, ref message);

                // The second log line records both requested values after the two store calls
                // return. It does not report the locked, stored or message outcomes.
                EventLogger.zbo(4, 565, "Checking if is allowed to update offine data", string.Format("Requested DaysOffline: {0} , LastContactDateTime: {1:F}", daysOffline, lastContactDateTime.ToString(StringTable.Resolve(179894))));
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the method returns nothing, so callers cannot
                // tell whether the values were stored.
                EventLogger.zbo(1, 535, "Checking if is allowed to update offine data", string.Format(StringTable.Resolve(179924), ex.GetFaultMessage()));
            }
        }

    }
}
