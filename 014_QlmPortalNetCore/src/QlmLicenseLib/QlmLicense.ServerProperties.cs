/*
 * Lets a licensed client set a floating license location, read and write license-server
 * properties, fetch a subscription expiry date and validate a license on the server. Each call
 * shows the nag dialog, checks this library's own license against the URL, encrypts the sensitive
 * argument with the communication key or the admin key, and then sends it. UseNetCoreServer
 * decides whether the request goes through the QlmLicenseWebServiceExtensions helpers or a SOAP
 * QlmService client whose async call is blocked on with .Result. Replies are XML strings: the
 * bool-returning methods turn them into a result with ParseResults, and the getters return the
 * value and pass the raw reply out. The three validation overloads all end in
 * ValidateLicenseOnServerEx2.
 */
using System;
using System.Security.Cryptography;
using System.Net;
using System.CodeDom.Compiler;
using System.Net.NetworkInformation;
using QlmLicenseLib.QlmWebService;
using static System.Net.Mime.MediaTypeNames;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns what ParseResults makes of the server reply. Only WebException is caught, so any
        /// other exception from encryption or the service call leaves the method.
        /// </summary>
        public bool SetFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string response)
        {
            string encryptedActivationKey = string.Empty;
            response = string.Empty; 

            // Both checks run before the try block, so a failed ValidateLicenseOrThrow reaches the
            // caller as an exception rather than as an error response.
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // The key is normalised before encryption: separator text between segments is
                // removed and surrounding whitespace trimmed, so a key typed in segments and the
                // same key typed as one unbroken string encrypt to the same value.
                activationKey = activationKey.Replace(QlmLicenseLib.Resources.Res_LicenseKeySegmentSeparatorText, "");
                activationKey = activationKey.Trim();

                // Client-facing calls such as this one use the communication key; the property
                // upload and set calls further down use the admin key instead. The location itself
                // is sent unencrypted.
                encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.SetFloatingLicenseLocation(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, location);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // .Result blocks the calling thread until the SOAP call finishes, which keeps
                    // this method synchronous.
                    response = qs.SetFloatingLicenseLocationAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, location).Result.result;
                }
            }
            catch (WebException e)
            {
                // The error text built here still goes through ParseResults below, so the caller
                // gets its bool from the error response as well.
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // ParseResults needs a LicenseInfo and an error string by reference. Neither is used
            // after the call, so only the bool reaches the caller.
            ILicenseInfo requestLicenseInfo = new LicenseInfo { };
            string errorMessage = string.Empty;

            bool result = ParseResults(response, ref requestLicenseInfo, ref errorMessage);

            return result;
        }

        /// <summary>
        /// Same as the category overload with an empty category.
        /// </summary>
        public string GetServerProperty(string webServiceUrl, string property, out string response)
        {
            return GetServerProperty(webServiceUrl, string.Empty, property, out response);
        }

        /// <summary>
        /// Only the property name is encrypted; the category goes in clear text. On any failure the
        /// value stays empty and the error is only in response, so callers must read response to
        /// tell a failure from an empty property.
        /// </summary>
        public string GetServerProperty(string webServiceUrl, string category, string property, out string response)
        {
            string value = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProperty = wsUtils.EncryptData(property, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string errorMessage = string.Empty;

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), encryptedProperty, category, ref value);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encryptedProperty, category);
                    var gspRes = qs.GetServerPropertyExAsync(request).Result;
                    response = gspRes.result;
                    value = gspRes.value;
                }
            }
            catch (Exception e)
            {
                // Unlike the bool-returning methods, this catches every exception type and reports
                // it as server error XML rather than throwing.
                response = CreateServerErrorXml(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            return value;
        }

        /// <summary>
        /// Sends the same request as the category overload of GetServerProperty, through the same
        /// extension or SOAP call, with the same error handling.
        /// </summary>
        public string GetServerPropertyEx(string webServiceUrl, string category, string property, out string response)
        {
            string value = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProperty = wsUtils.EncryptData(property, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string errorMessage = string.Empty;

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.GetServerPropertyEx(this, GetWebServiceUrl(webServiceUrl), encryptedProperty, category, ref value);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetServerPropertyExRequest(QlmWebServiceUtils.soapExtension, encryptedProperty, category);
                    var gspRes = qs.GetServerPropertyExAsync(request).Result;
                    response = gspRes.result;
                    value = gspRes.value;
                }
            }
            catch (Exception e)
            {
                response = CreateServerErrorXml(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            return value;
        }

        /// <summary>
        /// dataSet is in/out: its current contents go to the SOAP request and are replaced by the
        /// server's reply. If an exception is thrown first, it keeps what the caller passed in.
        /// </summary>
        public void GetServerProperties(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // A non-empty filter becomes a name-match expression before it is sent. For
                // example, the filter abc is sent as the text Name like 'abc. A null or empty
                // filter is passed on unchanged.
                if (!string.IsNullOrEmpty(filter))
                    filter = "Name like '" + filter;

                // The filter is encrypted with the admin key, so this listing needs the
                // admin-level key on the server side.
                string encryptedFilter = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                string errorMessage = string.Empty;

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.DownloadServerProperties(this, GetWebServiceUrl(webServiceUrl), encryptedFilter, ref dataSet);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.DownloadServerPropertiesRequest dsReq = new QlmAspService.DownloadServerPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedFilter, dataSet);
                    QlmAspService.DownloadServerPropertiesResponse dsRes = qs.DownloadServerPropertiesAsync(dsReq).Result;
                    response = dsRes.result;
                    dataSet = dsRes.dataSet;
                }
            }
            catch (Exception e)
            {
                response = CreateServerErrorXml(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
        }

    

        /// <summary>
        /// Returns DateTime.MinValue when the server does not supply a date or a WebException
        /// occurs. Callers should treat MinValue as "no date" and check response.
        /// </summary>
        public DateTime GetSubscriptionExpiryDate(string webServiceUrl, string activationKey, string computerKey, out string response)
        {
            DateTime license = DateTime.MinValue; 
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {  
                 
                // Both the activation key and the computer key are encrypted with the
                // communication key. Unlike SetFloatingLicenseLocation, the activation key is not
                // stripped of separators or trimmed first.
                string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string encryptedComputerKey = wsUtils.EncryptData(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetSubscriptionExpiryDate(
                        this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, encryptedComputerKey, ref license);
                }
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    var request = new QlmAspService.GetSubscriptionExpiryDateRequest(QlmWebServiceUtils.soapExtension,encryptedActivationKey, encryptedComputerKey);
                    var res = qs.GetSubscriptionExpiryDateAsync(request).Result;
                    // The SOAP response names its fields response and subscriptionExpiryDate, not
                    // result as the other calls here do.
                    response = res.response;
                    license = res.subscriptionExpiryDate;
                    
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }
             
            return license ;
        }

        /// <summary>
        /// Sends a properties XML document encrypted with the admin key. The bool and errorMessage
        /// both come from ParseResults on the reply.
        /// </summary>
        public bool UploadServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProperties = wsUtils.EncryptData(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.UploadServerProperties(this, GetWebServiceUrl(webServiceUrl), encryptedProperties);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = qs.UploadServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedProperties).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo requestLicenseInfo = new LicenseInfo { };
            // errorMessage is reset just before ParseResults so that only the parsing outcome is
            // reported.
            errorMessage = string.Empty;
            bool result = ParseResults(response, ref requestLicenseInfo, ref errorMessage);
            return result;
        }

        /// <summary>
        /// Same flow as UploadServerProperties but calls the Ex endpoint on both transports.
        /// </summary>
        public bool UploadServerPropertiesEx(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProperties = wsUtils.EncryptData(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.UploadServerPropertiesEx(this, GetWebServiceUrl(webServiceUrl), encryptedProperties);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = qs.UploadServerPropertiesExAsync(QlmWebServiceUtils.soapExtension, encryptedProperties).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo requestLicenseInfo = new LicenseInfo { };
            errorMessage = string.Empty;
            bool result = ParseResults(response, ref requestLicenseInfo, ref errorMessage);
            return result;
        }

        /// <summary>
        /// Same flow as UploadServerProperties but calls the SetServerProperties endpoint on both
        /// transports.
        /// </summary>
        public bool SetServerProperties(string webServiceUrl, string propertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            string response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encryptedProperties = wsUtils.EncryptData(propertiesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                    response = QlmLicenseWebServiceExtensions.SetServerProperties(this, GetWebServiceUrl(webServiceUrl), encryptedProperties);
                else
                {
                    QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    response = qs.SetServerPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedProperties).Result.result;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo requestLicenseInfo = new LicenseInfo { };
            errorMessage = string.Empty;
            bool result = ParseResults(response, ref requestLicenseInfo, ref errorMessage);
            return result;
        }

        /// <summary>
        /// Unlike the methods above, the nag dialog and license check run inside an outer try. A
        /// failed check is therefore logged and returns false instead of throwing.
        /// </summary>
        public bool SetServerProperty(string webServiceUrl, string category, string name, string value)
        {
            bool result = false;

            string errorMessage = string.Empty;
            string response = string.Empty;

            try
            {
                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // Only the property name is encrypted, with the admin key; category and value
                    // are sent in clear text.
                    string encryptedName = wsUtils.EncryptData(name, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                        response = QlmLicenseWebServiceExtensions.SetServerProperty(
                            this, GetWebServiceUrl(webServiceUrl), encryptedName, category, value);
                    else
                    {
                        QlmService qs = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                        response = qs.SetServerPropertyAsync(QlmWebServiceUtils.soapExtension, encryptedName, category, value).Result.result;
                    }

                    ILicenseInfo requestLicenseInfo = new LicenseInfo { };
                    errorMessage = string.Empty;
                    // result is set only here. Any exception leaves it at its initial false.
                    result = ParseResults(response, ref requestLicenseInfo, ref errorMessage);
                }
                catch (WebException e)
                {
                    // errorMessage is local, so this text reaches no caller; the event log entry
                    // below is the only record of it.
                    errorMessage = ConstructErrorResponse(QlmLicenseLib.Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                    LogEvent((int)EventLog_ID_List.SetServerProperty, (int)EventLog_Category_List.Manage, Resources.Res_EventLog_EventTypeError, errorMessage);
                }
            }
            catch (Exception e)
            {
                // Catches everything not handled by the inner block, including failures from
                // ValidateLicenseOrThrow and SOAP or encryption errors, and logs the exception
                // message under the same event ID and category.
                errorMessage = e.Message;
                LogEvent((int)EventLog_ID_List.SetServerProperty, (int)EventLog_Category_List.Manage, Resources.Res_EventLog_EventTypeError, errorMessage);
            }

            return result;
        }

        /// <summary>
        /// Fills in the local machine name and turns on automatic reactivation.
        /// </summary>
        public bool ValidateLicenseOnServer(string webServiceUrl, string activationKey, string computerKey, string computerID, out EServerErrorCode errorCode, out string returnMsg)
        {
            return ValidateLicenseOnServerEx(webServiceUrl, activationKey, computerKey, computerID, Environment.MachineName, true, out errorCode, out returnMsg);
        }

        public bool ValidateLicenseOnServerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg)
        {
            // The license details filled in by ValidateLicenseOnServerEx2 are dropped here; only
            // the bool and out parameters reach the caller.
            ILicenseInfo requestLicenseInfo = new LicenseInfo { }; 
           
            return ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref requestLicenseInfo, out errorCode, out returnMsg);
        }


        /// <summary>
        /// Returns the LicenseInfo that ValidateLicenseOnServerEx2 filled in, with the validation
        /// outcome moved to the result out parameter.
        /// </summary>
        public ILicenseInfo ValidateLicenseOnServerEx3 (string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, bool autoReactivate, out EServerErrorCode errorCode, out string returnMsg, out bool result)
        {
            ILicenseInfo requestLicenseInfo = new LicenseInfo { };  

            result = ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref requestLicenseInfo, out errorCode, out returnMsg); 

            return requestLicenseInfo;
        }
        
    }
}
