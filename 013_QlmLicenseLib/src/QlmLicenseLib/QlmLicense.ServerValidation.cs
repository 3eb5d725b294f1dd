/*
 * Calls a remote license web service from the license object and records offline-day data locally.
 * Each web method first runs CheckLicenseIsActivated and CheckWebServiceAddress, then encrypts its
 * key arguments through the shared wsUtils helper with encryptionEncoding.
 * QlmWebServiceUtils.IsPortable then picks one of two proxy types: the portable path wraps
 * arguments in request objects and unwraps response objects, while the other passes plain
 * arguments and out parameters. Both proxies are built fresh for each call from the URL,
 * CertRequest.GetAppCert() and enableSoapExtension. The property methods let
 * m_ServerResponseParser judge the returned XML, and the validation overloads all end in
 * ValidateLicenseOnServerInternal.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;                        
using System.Net.NetworkInformation;
using System.Management;
using System.IO.Compression;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Diagnostics;
using System.Globalization;
using QlmLicenseLib.QlmWebService;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {               
        #region Server Methods

        #region Web Service Methods

        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            // DateTime.MinValue is what the caller gets back when the request fails with a
            // WebException, so it works as the "no answer" value.
            var retVal = DateTime.MinValue;

            response = string.Empty;
            try
            {
                CheckLicenseIsActivated();
                CheckWebServiceAddress(webServiceUrl);
                
                // Both keys are encrypted with elementAppKey, unlike the property methods below,
                // which use elementAppVersion.
                var encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.elementAppKey, encryptionEncoding);
                
                var encryptedComputerKey = wsUtils.EncryptString(computerKey, wsUtils.elementAppKey, encryptionEncoding);
                
                // The two branches send the same data and differ only in the proxy type and how
                // its arguments and results are shaped.
                bool request = QlmWebServiceUtils.IsPortable;
                
                if (request)
                {
                    QlmLicenseLib.QlmWebService.QlmService wsProxy = new QlmLicenseLib.QlmWebService.QlmService(
                        webServiceUrl, CertRequest.GetAppCert(), enableSoapExtension);

                    var request2 = new GetSubscriptionExpiryDateRequest(
                        QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedComputerKey);
                    
                    // The portable proxy returns a raw result, which is wrapped here so that the
                    // expiry date and message can be read from named fields.
                    GetSubscriptionExpiryDateResponse response2 = new GetSubscriptionExpiryDateResponse(
                        wsProxy.GetSubscriptionExpiryDate(request2));

                    retVal = response2.subscriptionExpiryDate;
                    
                    response = response2.response;
                }
                else
                {
                    Bratelor.Gateway.LicenseServices.QlmService wsProxy = new Bratelor.Gateway.LicenseServices.QlmService(
                        webServiceUrl, CertRequest.GetAppCert(), enableSoapExtension);
                    
                    // The non-portable proxy fills the caller's response string directly through
                    // its out parameter.
                    retVal = wsProxy.GetSubscriptionExpiryDate(
                        QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedComputerKey, out response);
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught here, so any other exception from the checks,
                // encryption or proxy reaches the caller. In that case the response becomes the
                // logged web error text.
                response = m_RuntimeCheck.LogWebExceptionString(m_ErrorLogger, ex, webServiceUrl);
            }

            return retVal;
        }

        /// <summary>
        /// Sends an encrypted properties XML to the server and reports success only if the server's
        /// reply XML parses successfully.
        /// </summary>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            var resultXml = string.Empty;            
            try
            {
                CheckLicenseIsActivated();
                CheckWebServiceAddress(webServiceUrl);

                // Only the properties XML is encrypted, using elementAppVersion as the key
                // element.
                var encryptedPropertiesXml =
                    wsUtils.EncryptString(propertiesXml, wsUtils.elementAppVersion, encryptionEncoding);

                if (QlmWebServiceUtils.IsPortable)
                {                    
                    
                    QlmLicenseLib.QlmWebService.QlmService wsProxy =
                        new QlmLicenseLib.QlmWebService.QlmService(
                            webServiceUrl,
                            CertRequest.GetAppCert(),
                            enableSoapExtension);

                    // The portable request object carries the soapExtension value alongside the
                    // encrypted payload, matching the two leading arguments of the non-portable
                    // call.
                    var response = wsProxy.UploadServerProperties(
                        new UploadServerPropertiesRequest(
                            QlmWebServiceUtils.soapExtension, encryptedPropertiesXml));                    

                    resultXml = response.result;
                }
                else
                {
                    Bratelor.Gateway.LicenseServices.QlmService wsProxy =
                        new Bratelor.Gateway.LicenseServices.QlmService(
                            webServiceUrl,
                            CertRequest.GetAppCert(),
                            enableSoapExtension);

                    resultXml = wsProxy.UploadServerProperties(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml);
                }
            }
            catch (WebException webEx)
            {
                errorMessage = m_RuntimeCheck.LogWebExceptionString(m_ErrorLogger, webEx, webServiceUrl);
            }

            // The parser needs an ILicenseInfo to fill, but this one is a throwaway. Only the
            // success flag and the message from parsing reach the caller.
            ILicenseInfo localLicenseInfo = new LicenseInfo();
            if (!m_ServerResponseParser.ParseResponse(resultXml, ref localLicenseInfo, out errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works the same way as UploadServerProperties but calls the proxy's
        /// UploadServerPropertiesEx operation, reusing the same request type.
        /// </summary>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            var resultXml = string.Empty;
            try
            {
                CheckLicenseIsActivated();
                CheckWebServiceAddress(webServiceUrl);

                var encryptedPropertiesXml =
                    wsUtils.EncryptString(propertiesXml, wsUtils.elementAppVersion, encryptionEncoding);

                if (QlmWebServiceUtils.IsPortable)
                {
                    QlmLicenseLib.QlmWebService.QlmService wsProxy =
                        new QlmLicenseLib.QlmWebService.QlmService(
                            webServiceUrl,
                            CertRequest.GetAppCert(),
                            enableSoapExtension);

                    var response = wsProxy.UploadServerPropertiesEx(
                        new UploadServerPropertiesRequest(
                            QlmWebServiceUtils.soapExtension, encryptedPropertiesXml));

                    resultXml = response.result;
                }
                else
                {
                    Bratelor.Gateway.LicenseServices.QlmService wsProxy =
                        new Bratelor.Gateway.LicenseServices.QlmService(
                            webServiceUrl,
                            CertRequest.GetAppCert(),
                            enableSoapExtension);

                    resultXml = wsProxy.UploadServerPropertiesEx(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml);
                }
            }
            catch (WebException webEx)
            {
                errorMessage = m_RuntimeCheck.LogWebExceptionString(m_ErrorLogger, webEx, webServiceUrl);
            }

            // Success depends only on the parser's verdict on resultXml. The LicenseInfo it fills
            // is discarded.
            ILicenseInfo localLicenseInfo = new LicenseInfo();
            if (!m_ServerResponseParser.ParseResponse(resultXml, ref localLicenseInfo, out errorMessage))
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Follows the same encrypt, call, parse sequence as the upload methods but calls
        /// SetServerProperties, still wrapping the payload in an UploadServerPropertiesRequest on
        /// the portable path.
        /// </summary>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            var resultXml = string.Empty;            
            
            try
            {
                CheckLicenseIsActivated();
                CheckWebServiceAddress(webServiceUrl);

                var encryptedPropertiesXml =
                    wsUtils.EncryptString(propertiesXml, wsUtils.elementAppVersion, encryptionEncoding);
                if (QlmWebServiceUtils.IsPortable)
                {
                    

                    QlmLicenseLib.QlmWebService.QlmService wsProxy =
                        new QlmLicenseLib.QlmWebService.QlmService(
                            webServiceUrl,
                            CertRequest.GetAppCert(),
                            enableSoapExtension);

                    var response = wsProxy.SetServerProperties(
                        new UploadServerPropertiesRequest(
                            QlmWebServiceUtils.soapExtension, encryptedPropertiesXml));

                    resultXml = response.result;
                }
                else
                {
                    Bratelor.Gateway.LicenseServices.QlmService wsProxy =
                        new Bratelor.Gateway.LicenseServices.QlmService(
                            webServiceUrl,
                            CertRequest.GetAppCert(),
                            enableSoapExtension);

                    resultXml = wsProxy.SetServerProperties(QlmWebServiceUtils.soapExtension, encryptedPropertiesXml);
                }
            }
            catch (WebException webEx)
            {
                errorMessage = m_RuntimeCheck.LogWebExceptionString(m_ErrorLogger, webEx, webServiceUrl);
            }

            // As in the upload methods, the call succeeds only when m_ServerResponseParser accepts
            // resultXml.
            ILicenseInfo localLicenseInfo = new LicenseInfo();
            if (!m_ServerResponseParser.ParseResponse(resultXml, ref localLicenseInfo, out errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets a single property on the server and returns true only when the call completes and
        /// its reply parses. The method has no error output: failures are logged and show up only
        /// as a false return.
        /// </summary>
        public bool SetServerProperty(
            string webServiceUrl,   string category,
            string name,            string value)
        {            
            // Starts as false, so every failure path falls through to returning false.
            bool status = false;
            string errorMessage = String.Empty;
            string resultXml = String.Empty;

            // The outer try catches any exception, including ones from the activation and address
            // checks. The inner try handles web failures separately, so they get a different log
            // entry.
            try
            {
                CheckLicenseIsActivated();
                CheckWebServiceAddress(webServiceUrl);

                try
                {
                    // Only the name is encrypted; category and value go to the server as given.
                    String encryptedName =
                        wsUtils.EncryptString(name, wsUtils.elementAppVersion, encryptionEncoding);
                                                                  
                    if (QlmWebServiceUtils.IsPortable)
                    {                    
                        QlmLicenseLib.QlmWebService.QlmService wsProxy =
                            new QlmLicenseLib.QlmWebService.QlmService(
                                webServiceUrl,
                                CertRequest.GetAppCert(),
                                enableSoapExtension);
                        
                        var response = wsProxy.SetServerProperty(
                            new SetServerPropertyRequest(
                                QlmWebServiceUtils.soapExtension, encryptedName, category, value));

                        resultXml = response.result;
                    }
                    else
                    {
                        Bratelor.Gateway.LicenseServices.QlmService wsProxy =
                            new Bratelor.Gateway.LicenseServices.QlmService(
                                webServiceUrl,
                                CertRequest.GetAppCert(),
                                enableSoapExtension);
                                                        
                        resultXml = wsProxy.SetServerProperty(
                            QlmWebServiceUtils.soapExtension, encryptedName, category, value);

                    }

                    ILicenseInfo localLicenseInfo = new LicenseInfo();
                    // Parsing happens inside the inner try, so a successful reply is the only way
                    // status can become true.
                    status = m_ServerResponseParser.ParseResponse(resultXml, ref localLicenseInfo, out errorMessage);
                }
                catch (System.Net.WebException webEx)
                {
                    errorMessage = m_RuntimeCheck.LogWebExceptionString(m_ErrorLogger, webEx, webServiceUrl);
                    // Web failures are logged at Verbose level with event id 145, and the
                    // exception is not rethrown.
                    Logger3.Log(TraceLevel.Verbose, 145, StringTable.Get(327809), errorMessage);
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = QlmLicenseLib.Utils.LogExceptionString(ex);
                // Any other exception is logged at Verbose level with id 150 and swallowed, so
                // status stays false.
                Logger3.Log(TraceLevel.Verbose, 150, StringTable.Get(327809), errorMessage);
            }

            return status;
        }

        /// <summary>
        /// Convenience overload that fills in the local computer name from
        /// RegistrySignature.GetComputerName() and turns on autoReactivate before delegating.
        /// </summary>
        public bool ValidateLicenseOnServer(
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            out EServerErrorCode errorCode,
            out string returnMsg)
        {
            return ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, RegistrySignature.GetComputerName(), true, out errorCode, out returnMsg);            
        }
        
        /// <summary>
        /// Validates against the server with an explicit computer name and reactivation choice. It
        /// passes a fresh LicenseInfo into ValidateLicenseOnServerInternal and discards it,
        /// returning only the boolean.
        /// </summary>
        public bool ValidateLicenseOnServerEx(
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            bool autoReactivate,
            out EServerErrorCode errorCode,
            out string returnMsg)
        {
            ILicenseInfo calcLicenseInfo = new LicenseInfo();

            return ValidateLicenseOnServerInternal(webServiceUrl,
                activationKey,
                computerKey,
                computerID,
                computerName,
                autoReactivate,
                ref calcLicenseInfo,
                out errorCode,
                out returnMsg);
        }

        /// <summary>
        /// Same validation as ValidateLicenseOnServerEx, but the LicenseInfo that
        /// ValidateLicenseOnServerInternal fills through its ref parameter is returned. The success
        /// flag moves to the result out parameter.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3(
            string webServiceUrl,
            string activationKey,
            string computerKey,
            string computerID,
            string computerName,
            bool autoReactivate,
            out EServerErrorCode errorCode,
            out string returnMsg,
            out bool result)
        {
            ILicenseInfo calcLicenseInfo = new LicenseInfo();

            result = ValidateLicenseOnServerInternal(webServiceUrl,
                activationKey,
                computerKey,
                computerID,
                computerName,
                autoReactivate,
                ref calcLicenseInfo,
                out errorCode,
                out returnMsg);

            // The returned object is the one passed by ref, so it reflects whatever the internal
            // validation wrote into it, or a new LicenseInfo if nothing was written.
            return calcLicenseInfo;
        }
        #endregion Web Service Methods

        /// <summary>
        /// Records an offline day count together with a last-contact timestamp, writing each
        /// through ComputerRegistryData under the same StringTable key with indexes 0 and 1.
        /// </summary>
        public void StoreDaysOffline(int daysOffline)
        {
            try
            {
                DateTime lastContactDate;

                // GetLastContactDate is called twice, once to test for the MinValue "never
                // contacted" case and once to read it. If no contact was recorded, the current
                // time is used instead.
                if (GetLastContactDate() != DateTime.MinValue)
                {
                    lastContactDate = GetLastContactDate();
                }
                else
                {
                    lastContactDate = DateTime.Now;
                }

                Logger3.Log(TraceLevel.Verbose, 560, StringTable.Get(328451),
                    string.Format(StringTable.Get(328231),
                        lastContactDate.ToString(StringTable.Get(328416), CultureInfo.InvariantCulture)));

                string action = null;
                bool createNew;
                bool storeDaysOffline;
                // Index 0 holds the day count and index 1 holds the formatted date. The out values
                // createNew, storeDaysOffline and action are not used afterwards.
                ComputerRegistryData(daysOffline.ToString(), StringTable.Get(328394), 0, out createNew, out storeDaysOffline, out action);
                ComputerRegistryData(lastContactDate.ToString(StringTable.Get(328416)), StringTable.Get(328394), 1, out createNew, out storeDaysOffline, out action);

                Logger3.Log(TraceLevel.Verbose, 565, StringTable.Get(328451),
                    string.Format(StringTable.Get(329455), daysOffline,
                        lastContactDate.ToString(StringTable.Get(328416), CultureInfo.InvariantCulture)));
            }
            catch (Exception exception)
            {
                // Any failure while reading or storing is logged at Error level with id 535 and
                // swallowed, so callers are never told the write did not happen.
                Logger3.Log(TraceLevel.Error, 535, StringTable.Get(328451),
                    string.Format(StringTable.Get(329386), QlmLicenseLib.Utils.LogExceptionString(exception)));
            }
        }
        #endregion
    }
}
