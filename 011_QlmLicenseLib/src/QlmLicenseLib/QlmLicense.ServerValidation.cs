using System;using System.Runtime.InteropServices;using System.Security.Cryptography;using System.Xml;using System.ComponentModel;using System.Text;using Newtonsoft.Json;using Newtonsoft.Json.Linq;using Microsoft.Win32;using System.Net;using System.IO;using QlmLicenseLib.QlmWebService;using System.Windows.Forms;using System.Collections.Generic;
#pragma warning disable CS1677
namespace QlmLicenseLib{
    public partial class QlmLicense: IQlmLicense, IDisposable
    {
        #region API
        /// <summary>
        /// Validates a Qlm license activation key and computer key against a web server that runs a QLM service.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="computerKey">Computer key.</param>
        /// <param name="computerID">Computer ID.</param>
        /// <param name="errorCode">Error code (if applicable) for validation failure.</param>
        /// <param name="returnMsg">Error message (if applicable) for validation failure.</param>
        /// <returns>True if server validation succeeded, else false.</returns>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out string returnMsg)
        {bool retVal;
            // Passes the local machine name and turns automatic reactivation on, so this overload
            // always reactivates a license that was deactivated on the server.
            retVal = ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, Environment.MachineName, true, out errorCode, out returnMsg);
            return retVal;
        }
        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            {QlmLicenseLib.ILicenseInfo x;
                // A new license object is filled by the internal call and then dropped. Callers of
                // this overload only get the success flag and the error outputs.
                x = new LicenseInfoObj();
                var ret = ValidateLicenseOnServerInternal(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref x, out errorCode, out returnMsg);
                return ret;
            }}
        /// <summary>
        /// Validates a Qlm license activation key and computer key against a web server that runs a QLM service.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="computerKey">Computer key.</param>
        /// <param name="computerID">Computer ID.</param>
        /// <param name="computerName">Computer name.</param>
        /// <param name="autoReactivate">If true, then automatically reactivate a license that has been deactivated on the server.</param>
        /// <param name="errorCode">Error code (if applicable) for validation failure.</param>
        /// <param name="returnMsg">Error message (if applicable) for validation failure.</param>
        /// <param name="result">Indicates whether license is valid.</param>
        /// <returns>A <see cref="ILicenseInfo"/> object.</returns>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {QlmLicenseLib.ILicenseInfo license;
            ILicenseInfo licenseObject;
            licenseObject = new LicenseInfoObj();
            // The license details come back through the ref argument, and pass or fail comes back
            // through result. The returned object is filled in even when result is false.
            result = ValidateLicenseOnServerInternal(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref licenseObject, out errorCode, out returnMsg);
            license = licenseObject;
            return license;
        }
        /// <summary>
        /// Retrieves expiry date for a subscription activation key.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="activationKey">Activation key.</param>
        /// <param name="computerKey">Computer key.</param>
        /// <param name="response">Server response.</param>
        /// <returns>Expiry date for activation key.</returns>
        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {DateTime retVal = new DateTime();
            QlmAspService.GetSubscriptionExpiryDateResponse responsebClass;
            QlmAspService.GetSubscriptionExpiryDateRequest requestbClass;
            QlmLicenseLib.QlmWebService.QlmService service;
            string encActivationKey;
            string encComputerKey;
            bool bUseRestApi;
            // DateTime.MinValue is what the caller sees when no date was obtained, for example
            // after a caught WebException.
            retVal = DateTime.MinValue;
            response = string.Empty;
            // Every server call in this file runs BeginServerRequest and then
            // ConfigureServerConnection with the same URL before it encrypts anything or picks a
            // transport. New calls should follow the same order.
            BeginServerRequest();
            ConfigureServerConnection(webServiceUrl);
            try
            {
                // Activation and computer keys use the cipher from GetEncryptionCipher. The
                // property uploads and setters below use GetPasswordlessEncryptionCipher instead,
                // so the two must not be swapped.
                encActivationKey = wsUtils.EncryptDecryptUsingSymmetricAlgorithm(true, activationKey, wsUtils.GetEncryptionCipher(), encryptionEncoding);
                encComputerKey = wsUtils.EncryptDecryptUsingSymmetricAlgorithm(true, computerKey, wsUtils.GetEncryptionCipher(), encryptionEncoding);
                // The transport is chosen per URL. The REST branch gets the converted URL from
                // GetRestApiUrl, and the SOAP branch gets the URL as given.
                bUseRestApi = UseRestApi(webServiceUrl);
                if (bUseRestApi == true)
                {
                    // The REST helper writes the expiry date through the ref argument and returns
                    // the raw server response text.
                    response = GetSubscriptionExpiryDateRest(GetRestApiUrl(webServiceUrl), encActivationKey, encComputerKey, ref retVal);
                }
                else
                {
                    service = GetService(webServiceUrl, EncryptionEncoding, enableSoapExtension);
                    requestbClass = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension, encActivationKey, encComputerKey);
                    // Task.Result blocks the calling thread until the SOAP call finishes. A
                    // failure surfaces as an AggregateException, which the WebException catch
                    // below does not match, so it propagates to the caller.
                    responsebClass = service.GetSubscriptionExpiryDateAsync(requestbClass).Result;
                    response = responsebClass.response;
                    retVal = responsebClass.subscriptionExpiryDate;
                }
            }
            catch (System.Net.WebException e) {
                // On a WebException, response holds the formatted error text and the return value
                // stays DateTime.MinValue.
                response = ErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            return retVal;
        }
        /// <summary>
        /// Upload server properties to a web server that runs a QLM service.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="propertiesXml">Properties XML.</param>
        /// <param name="errorMessage">Error message (if applicable) for set failure.</param>
        /// <returns>True if upload of server property succeeded, else false.</returns>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            QlmLicenseLib.QlmWebService.QlmService service;
            string respXml;
            ILicenseInfo license;string encPropertiesXml;bool bUseRestApi;
            errorMessage = string.Empty;
            BeginServerRequest();
            ConfigureServerConnection(webServiceUrl);
            respXml = string.Empty;
            try
            {
                // Only the properties XML is encrypted. The web service URL and the transport
                // choice are not affected by it.
                encPropertiesXml = wsUtils.EncryptDecryptUsingSymmetricAlgorithm(true, propertiesXml, wsUtils.GetPasswordlessEncryptionCipher(), encryptionEncoding);
                bUseRestApi = UseRestApi(webServiceUrl);
                if (bUseRestApi == true)
                {
                    respXml = UploadPropertiesRest(GetRestApiUrl(webServiceUrl), encPropertiesXml);
                }
                else
                {
                    service = GetService(webServiceUrl, EncryptionEncoding, enableSoapExtension);
                    respXml = service.UploadPropertiesAsync(QlmWebServiceUtils.soapExtension, encPropertiesXml).Result.result;
                }
            }
            catch (System.Net.WebException e) {
                // The error text replaces the server reply and then goes through ProcessLicenseXml
                // like a normal reply. Success or failure, and errorMessage, are decided there and
                // not in this catch.
                respXml = ErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            // The parsed license object is only used so that ProcessLicenseXml can run. Just the
            // bool and errorMessage reach the caller.
            license = new LicenseInfoObj();
            if (ProcessLicenseXml(respXml, ref license, ref errorMessage)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Upload server properties to a web server that runs a QLM service.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="propertiesXml">Properties XML.</param>
        /// <param name="errorMessage">Error message (if applicable) for set failure.</param>
        /// <returns>True if upload of server property succeeded, else false.</returns>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            QlmLicenseLib.QlmWebService.QlmService service;
            string respXml;
            ILicenseInfo license;string encPropertiesXml;bool bUseRestApi;
            errorMessage = string.Empty;
            BeginServerRequest();
            ConfigureServerConnection(webServiceUrl);
            respXml = string.Empty;
            try
            {
                    encPropertiesXml = wsUtils.EncryptDecryptUsingSymmetricAlgorithm(true, propertiesXml, wsUtils.GetPasswordlessEncryptionCipher(), encryptionEncoding);
                    bUseRestApi = UseRestApi(webServiceUrl);
                if (bUseRestApi == true)
                {
                    // This path uses the Ex route, UploadPropertiesExRest or UploadExExAsync,
                    // rather than the plain upload route. The request and the reply handling are
                    // otherwise the same as in UploadServerProperties.
                    respXml = UploadPropertiesExRest(GetRestApiUrl(webServiceUrl), encPropertiesXml);
                }
                else
                {
                service = GetService(webServiceUrl, EncryptionEncoding, enableSoapExtension);
                    respXml = service.UploadExExAsync(QlmWebServiceUtils.soapExtension, encPropertiesXml).Result.result;
                }
            }
            catch (System.Net.WebException e) {
                respXml = ErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            license = new LicenseInfoObj();
            if (ProcessLicenseXml(respXml, ref license, ref errorMessage)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets server properties on a web server that runs a QLM service.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="propertiesXml">Properties XML.</param>
        /// <param name="errorMessage">Error message (if applicable) for set failure.</param>
        /// <returns>True if set of server properties succeeded, else false.</returns>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            QlmLicenseLib.QlmWebService.QlmService service;
            string respXml;
            ILicenseInfo license;string encPropertiesXml;bool bUseRestApi;
            errorMessage = string.Empty;
            BeginServerRequest();
            ConfigureServerConnection(webServiceUrl);
            respXml = string.Empty;
            try
            {
                    encPropertiesXml = wsUtils.EncryptDecryptUsingSymmetricAlgorithm(true, propertiesXml, wsUtils.GetPasswordlessEncryptionCipher(), encryptionEncoding);
                    bUseRestApi = UseRestApi(webServiceUrl);
                if (bUseRestApi == true)
                {
                    // The same flow as the upload methods, but aimed at the Set route on the
                    // server.
                    respXml = SetPropertiesRest(GetRestApiUrl(webServiceUrl), encPropertiesXml);
                }
                else
                {
                service = GetService(webServiceUrl, EncryptionEncoding, enableSoapExtension);
                    respXml = service.SetAsync(QlmWebServiceUtils.soapExtension, encPropertiesXml).Result.result;
                }
            }
            catch (System.Net.WebException e) {
                respXml = ErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
            }
            license = new LicenseInfoObj();
            if (ProcessLicenseXml(respXml, ref license, ref errorMessage)) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets a name value server property on a web server that runs a QLM service.
        /// </summary>
        /// <param name="webServiceUrl">Web service URL.</param>
        /// <param name="category">Property category.</param>
        /// <param name="name">Property name.</param>
        /// <param name="value">Property value.</param>
        /// <returns>True if set of server property succeeded, else false.</returns>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {bool retVal = false;
            ILicenseInfo license;
            QlmLicenseLib.QlmWebService.QlmService service;
            string encName;
            string respXml;string response;bool bUseRestApi;
            response = string.Empty;
            respXml = string.Empty;
            try
            {
                // Setup runs inside the outer try, so an exception from BeginServerRequest,
                // ConfigureServerConnection or the encryption is logged and turned into a false
                // return instead of being thrown.
                BeginServerRequest();
                ConfigureServerConnection(webServiceUrl);
                try
                {
                        // Only the property name is encrypted. Category and value go to the server
                        // exactly as passed in.
                        encName = wsUtils.EncryptDecryptUsingSymmetricAlgorithm(true, name, wsUtils.GetPasswordlessEncryptionCipher(), encryptionEncoding);
                        bUseRestApi = UseRestApi(webServiceUrl);
                    if (bUseRestApi == true)
                    {
                        respXml = SetPropertyRest(GetRestApiUrl(webServiceUrl), encName, category, value);
                    }
                    else
                    {
                    service = GetService(webServiceUrl, EncryptionEncoding, enableSoapExtension);
                        respXml = service.SetEx1Async(QlmWebServiceUtils.soapExtension, encName, category, value).Result.result;
                    }
                    // The reply is parsed only on the success path. A WebException skips parsing
                    // and leaves retVal false.
                    license = new LicenseInfoObj();
                    if (ProcessLicenseXml(respXml, ref license, ref response))
                    {
                        retVal = true;
                    }
                }
                catch (System.Net.WebException e) {
                    // The error text is logged and nothing else. This method reports nothing to
                    // the caller beyond the bool.
                    response = ErrorMessage(ErrorContextProvider.GetContext(), e, webServiceUrl);
                    qlmlogInternal.LogMessage(ELogMessageType.elmDebug, 145, StringTable.Lookup(372164), response);
                }
            }
            catch (Exception ex) {
                // Catches anything else, including the AggregateException that Task.Result can
                // throw. The method returns false in that case.
                response = ex.Message;
                qlmlogInternal.LogMessage(ELogMessageType.elmDebug, 150, StringTable.Lookup(372164), response);
            }
            return retVal;
        }
        /// <summary>
        /// Stores number of days since the last online validation.
        /// </summary>
        /// <param name="daysOffline">Days offline.</param>
        public void StoreDaysOffline(int daysOffline)
        {
            bool stored = false; bool updated = false; string storeMessage = null;
            try {
                    DateTime daysOfflineDate;
                    {
                        // Uses the stored DaysOfflineDate when one has been set. Otherwise the
                        // current local time is taken as the reference date.
                        if (DaysOfflineDate != DateTime.MinValue)
                        {
                            daysOfflineDate = DaysOfflineDate;
                        }
                        else
                        {
                            daysOfflineDate = DateTime.Now;
                        }
                        qlmlogInternal.LogMessage(ELogMessageType.elmDebug, 560, StringTable.Lookup(369978), StringTable.Lookup(370088) + daysOfflineDate.ToString(StringTable.Lookup(369743), globals.FormatProvider));
                        // Two values go under the same key name, slot 0 for the day count and slot
                        // 1 for the reference date. Readers depend on that slot order.
                        SetStoredValue(daysOffline.ToString(), StringTable.Lookup(369755), 0, ref stored, ref updated, ref storeMessage);
                        // The stored date is formatted without globals.FormatProvider, so it uses
                        // the current culture. The log lines use globals.FormatProvider. A reader
                        // parsing the stored value has to match the culture it was written in.
                        SetStoredValue(daysOfflineDate.ToString(StringTable.Lookup(369743)), StringTable.Lookup(369755), 1, ref stored, ref updated, ref storeMessage);
                        qlmlogInternal.LogMessage(ELogMessageType.elmDebug, 565, StringTable.Lookup(369978), string.Format(StringTable.Lookup(369752), daysOffline, daysOfflineDate.ToString(StringTable.Lookup(369743), globals.FormatProvider)));
                    }
            }
            catch (Exception e) {
                // Storage errors are logged as API errors and swallowed, so callers never see an
                // exception from this method. The stored and updated flags are not checked.
                qlmlogInternal.LogMessage(ELogMessageType.elmAPIError, 535, StringTable.Lookup(369978), StringTable.Lookup(370538) + e.Message);
            }
        }
        #endregion API
    }
}
#pragma warning restore CS1677
