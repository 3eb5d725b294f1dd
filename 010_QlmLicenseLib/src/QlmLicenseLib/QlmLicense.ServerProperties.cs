/*
 * Reads and writes server-side properties, fetches a subscription expiry date, validates a license
 * on the server and stores offline-day data locally. The server methods share one path. They check
 * that encryption is initialized and the URL is valid, then encrypt the sensitive argument. The
 * request goes through the Web API client when IsUsingWebAPI holds, otherwise through the SOAP
 * QlmService when IsUsingWebService holds. If neither holds, no request is sent and the method's
 * defaults come back. Upload and set methods pass the raw response to
 * ProcessWebSvceVerificationResponse, which decides success and fills errorMessage.
 */
using IsUtils;
using QlmLicenseLib.QlmAspService;
using System;
using System.Globalization;
using System.Net;
using System.Reflection;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the property value and puts the server's reply text in response. The value is
        /// empty when no transport applies or the call throws.
        /// </summary>
        public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
        {
            String result = "";
            response = string.Empty;

            // Both checks sit outside the try, so any exception they throw reaches the caller
            // instead of being turned into response text.
            ValidateEncryptionInitialized();

            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // Only the property name is encrypted, and it uses GetEncryptionKey, while the
                // bulk property methods below use GetWebServerEncryptionKey.
                String encryptedString = wsUtils.GetEncryptedString(property, wsUtils.GetEncryptionKey(), encryptionEncoding);
                String errorMessage = String.Empty;
                if (this.IsUsingWebAPI(webServiceUrl))
                {
                    // The two transports swap their outputs. The Web API call returns the reply
                    // text and puts the value in result. The SOAP call returns the value and puts
                    // the reply text in response.
                    response = this.GetWebAPI(webServiceUrl).GetWebServerPropertyEx(encryptedString, category, out result);
                }
                else if (this.IsUsingWebService(webServiceUrl))
                {
                    QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                    // GetWebService is also given DefaultWebServiceUrl, so the service's own Url
                    // replaces the argument and the catch below reports the endpoint actually
                    // called.
                    webServiceUrl = qlmService.Url;
                    result = qlmService.GetEncryptedServerPropertyEx(encryptedString, category, out response);
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes descriptive text in response, and result keeps whatever it
                // held, normally the empty string.
                response = NetworkUtils.GetExceptionDescription(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// dataSet is ref, so the caller's value survives when neither transport applies. Either
        /// transport overwrites it through its out parameter.
        /// </summary>
        public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;

            ValidateEncryptionInitialized();

            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // A null or empty filter is encrypted as is. Otherwise FilterPrefix is put in
                // front, so a filter "abc" is sent as FilterPrefix followed by "abc".
                if (!String.IsNullOrEmpty(filter))
                {
                    filter = String.Concat(FilterPrefix, filter);
                }
                String encryptedString = wsUtils.GetEncryptedString(filter, wsUtils.GetWebServerEncryptionKey(), encryptionEncoding);
                String errorMessage = String.Empty;
                if (this.IsUsingWebAPI(webServiceUrl))
                {
                    response = GetWebAPI(webServiceUrl).GetWebServerProperties(encryptedString, out dataSet);
                }
                else if (this.IsUsingWebService(webServiceUrl))
                {
                    QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.GetEncryptedServerProperties(encryptedString, out dataSet);
                }
            }
            catch (Exception ex)
            {
                response = NetworkUtils.GetExceptionDescription(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns DateTime.MinValue when no transport applies or a web call fails, so callers
        /// should treat MinValue as "no date".
        /// </summary>
        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            DateTime result = DateTime.MinValue;
            response = string.Empty;

            ValidateEncryptionInitialized();

            ValidateWebServiceUrl(webServiceUrl);

            try
            {

                // The activation key and computer key are encrypted separately with the same key,
                // and the server receives both.
                String encryptedKey = wsUtils.GetEncryptedString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);
                String encryptedComputerKey = wsUtils.GetEncryptedString(computerKey, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (this.IsUsingWebAPI(webServiceUrl))
                {
                    // As in GetServerPropertyEx, the Web API returns the reply text with the date
                    // as out, and the SOAP service does the reverse.
                    response = GetWebAPI(webServiceUrl).GetSubscriptionExpiryDate(encryptedKey, encryptedComputerKey, out result);
                }
                else if (this.IsUsingWebService(webServiceUrl))
                {
                    QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    result = qlmService.GetEncryptedSubscriptionExpiryDate(encryptedKey, encryptedComputerKey, out response);
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught here. Any other exception from encryption or the
                // service propagates to the caller.
                response = NetworkUtils.GetWebExceptionDescription(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// Success comes only from parsing the server reply. A WebException still yields a reply
        /// string, which goes through the same parsing.
        /// </summary>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            ValidateEncryptionInitialized();

            ValidateWebServiceUrl(webServiceUrl);

            String response = string.Empty;

            try
            {
                String encryptedString = wsUtils.GetEncryptedString(propertiesXml, wsUtils.GetWebServerEncryptionKey(), encryptionEncoding);
                if (this.IsUsingWebAPI(webServiceUrl))
                {
                    // Unlike the Ex variant, a SoapException from the SOAP branch is not caught by
                    // this method and reaches the caller.
                    response = GetWebAPI(webServiceUrl).UploadWebServerProperties(encryptedString);
                }
                else if (this.IsUsingWebService(webServiceUrl))
                {
                    QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.UploadEncryptedServerProperties(encryptedString);
                }
            }
            catch (WebException ex)
            {
                // The exception description replaces the reply, so the returned bool and
                // errorMessage both come from parsing this text.
                response = NetworkUtils.GetWebExceptionDescription(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            ILicenseInfo license = new LicenseInfo();
            String strErrMsg = string.Empty;
            // errorMessage is filled by the parsing, overwriting the empty value set at entry.
            if (ProcessWebSvceVerificationResponse(response, out license, out errorMessage))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same flow as UploadServerProperties but with the Ex endpoints. A SoapException from the
        /// SOAP service is also converted to reply text instead of propagating.
        /// </summary>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            ValidateEncryptionInitialized();

            ValidateWebServiceUrl(webServiceUrl);

            String response = string.Empty;

            try
            {
                String encryptedString = wsUtils.GetEncryptedString(propertiesXml, wsUtils.GetWebServerEncryptionKey(), encryptionEncoding);
                if (this.IsUsingWebAPI(webServiceUrl))
                {
                    response = GetWebAPI(webServiceUrl).UploadWebServerPropertiesEx(encryptedString);
                }
                else if (this.IsUsingWebService(webServiceUrl))
                {
                    try
                    {
                        QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                        webServiceUrl = qlmService.Url;
                        response = qlmService.UploadEncryptedServerPropertiesEx(encryptedString);
                    }
                    catch (System.Web.Services.Protocols.SoapException ex)
                    {
                        // The SoapException text takes the reply's place and is then parsed like
                        // any other reply.
                        response = NetworkUtils.GetExceptionDescription(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
                    }
                }
            }
            catch (WebException ex)
            {
                response = NetworkUtils.GetWebExceptionDescription(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            ILicenseInfo license = new LicenseInfo();
            String strErrMsg = string.Empty;
            if (ProcessWebSvceVerificationResponse(response, out license, out errorMessage))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Replaces server properties from the XML, using the same encryption key, exception
        /// handling and reply parsing as UploadServerPropertiesEx.
        /// </summary>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;

            ValidateEncryptionInitialized();

            ValidateWebServiceUrl(webServiceUrl);

            String response = string.Empty;

            try
            {
                String encryptedString = wsUtils.GetEncryptedString(propertiesXml, wsUtils.GetWebServerEncryptionKey(), encryptionEncoding);
                if (this.IsUsingWebAPI(webServiceUrl))
                {
                    response = GetWebAPI(webServiceUrl).SetWebServerProperties(encryptedString);
                }
                else if (this.IsUsingWebService(webServiceUrl))
                {
                    try
                    {
                        QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                        webServiceUrl = qlmService.Url;
                        response = qlmService.SetEncryptedServerProperties(encryptedString);
                    }
                    catch (System.Web.Services.Protocols.SoapException ex)
                    {
                        response = NetworkUtils.GetExceptionDescription(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
                    }
                }
            }
            catch (WebException ex)
            {
                response = NetworkUtils.GetWebExceptionDescription(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            ILicenseInfo license = new LicenseInfo();
            String strErrMsg = string.Empty;
            if (ProcessWebSvceVerificationResponse(response, out license, out errorMessage))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reports only a bool. The validation checks run inside the outer try, so their exceptions
        /// are traced with the other failures and false is returned, with no message reaching the
        /// caller.
        /// </summary>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            bool result = false;
            string errorMessage = string.Empty;
            string response = string.Empty;
            try
            {
                ValidateEncryptionInitialized();

                ValidateWebServiceUrl(webServiceUrl);

                try
                {
                    // Only the property name is encrypted. Category and value are sent unencrypted
                    // to either transport.
                    String encryptedStr = wsUtils.GetEncryptedString(name, wsUtils.GetWebServerEncryptionKey(), encryptionEncoding);
                    if (this.IsUsingWebAPI(webServiceUrl))
                    {
                        response = GetWebAPI(webServiceUrl).SetWebServerProperty(encryptedStr, category, value);
                    }
                    else if (this.IsUsingWebService(webServiceUrl))
                    {
                        QlmService qlmService = this.GetWebService(webServiceUrl, this.DefaultWebServiceUrl, this.enableSoapExtension);
                        webServiceUrl = qlmService.Url;
                        response = qlmService.SetEncryptedServerProperty(encryptedStr, category, value);
                    }
                    ILicenseInfo license = new LicenseInfo();
                    // The reply decides the result, so a server-side rejection returns false
                    // without any trace output here.
                    if (ProcessWebSvceVerificationResponse(response, out license, out errorMessage))
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                catch (WebException ex)
                {
                    // A network failure skips the reply parsing, leaving result false.
                    errorMessage = NetworkUtils.GetWebExceptionDescription(this, MethodBase.GetCurrentMethod(), ex, webServiceUrl);
                    Trace.WriteLine(4, 145, SourceFile, errorMessage);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.GetErrorMessage();
                Trace.WriteLine(4, 150, SourceFile, errorMessage);
            }
            return result;
        }

        /// <summary>
        /// Supplies Environment.MachineName as the computer name and turns automatic reactivation
        /// on before delegating.
        /// </summary>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out String returnMsg)
        {
            return this.ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, Environment.MachineName, true, out errorCode, out returnMsg);
        }

        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            ILicenseInfo license = new LicenseInfo();
            // The license details filled by the full overload are dropped, and only the bool,
            // error code and message reach the caller.
            return ValidateLicenseOnServer(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, out license, out errorCode, out returnMsg);
        }

        /// <summary>
        /// Returns the license filled by the full overload, with the validation outcome moved into
        /// the result out parameter.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {
            ILicenseInfo license = new LicenseInfo();
            result = ValidateLicenseOnServer(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, out license, out errorCode, out returnMsg);
            return license;
        }

        /// <summary>
        /// Every exception is caught and traced, so the caller gets no sign of whether the values
        /// were stored.
        /// </summary>
        public void StoreDaysOffline(Int32 daysOffline)
        {
            bool isInTrialMode = false, activated = false;
            string subscriptionType = null;
            DateTime setupDoneDate = DateTime.MinValue;

            try
            {
                // A SetupDoneDate still at MinValue counts as unset, so the current time is stored
                // instead.
                if (this.SetupDoneDate == DateTime.MinValue)
                    setupDoneDate = DateTime.Now;
                else
                    setupDoneDate = this.SetupDoneDate;

                Trace.WriteLine(4, 560, SourceFile, String.Format(LocalizationRes.SDMSetupDoneDate, setupDoneDate.ToString(DateTimeFormat, CultureInfo.InvariantCulture)));

                // Both values go under DaysOfflineKey: the day count as text with index 0 (7
                // becomes "7"), then the setup date with index 1. The second call overwrites the
                // status outputs of the first.
                this.CheckLicenseStatus(daysOffline.ToString(), DaysOfflineKey, 0, out isInTrialMode, out activated, out subscriptionType);
                // This date is formatted with the current culture, while the trace lines format it
                // with CultureInfo.InvariantCulture.
                this.CheckLicenseStatus(setupDoneDate.ToString(DateTimeFormat), DaysOfflineKey, 1, out isInTrialMode, out activated, out subscriptionType);
                Trace.WriteLine(4, 565, SourceFile, String.Format(LocalizationRes.DaysOfflineStored, daysOffline, setupDoneDate.ToString(DateTimeFormat, CultureInfo.InvariantCulture)));
            }
            catch (Exception ex)
            {
                // Failure is recorded only in the trace, with the exception's message inserted
                // into the localized text.
                Trace.WriteLine(1, 535, SourceFile, String.Format(LocalizationRes.DaysOfflineStoreCallFailed, ex.GetErrorMessage()));
            }
        }
    }
}
