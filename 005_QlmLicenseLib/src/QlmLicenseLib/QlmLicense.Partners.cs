/*
 * Sends administrative requests to a licensing web service, such as checking the encryption mode,
 * downloading e-commerce provider data and uploading affiliates, computer properties,
 * organizations and user accounts. Each method follows the same pipeline: it starts the license
 * session, checks the URL protocol, encodes its payload into a parameter string, and then sends it
 * either as an HTTP GET through CallHttpWebGet or through a SOAP client built by
 * ServiceClientFactory. A caught WebException is turned into a response string by
 * ErrorMessageBuilder, so that text takes the place of a server reply. Except for
 * DownloadECommerceProviders, every method then parses the response into the shared license info
 * object from LicenseInfoFactory, and its result comes from
 * LicenseResponseParser.TryParseResponse. The instance fields wsUtils, encryptionEncoding and
 * enableSoapExtension are shared by all these calls.
 */
using QlmLicenseLib.QlmWebService;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmLicense")]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    [ComVisible(true)]
    [Serializable]
    [ToolboxItem(false)]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns true when the response cannot be parsed or the parsed license is a trial. For
        /// example, a failed parse returns true, and a successful parse with IsTrial false returns
        /// false.
        /// </summary>
        public bool UsesAdminEncryption(string webServiceUrl, string methodName, out string response)
        {
            response = string.Empty;
            QlmWebService.QlmService client = null;

            // These two calls run before the try block, so any exception they raise reaches the
            // caller without passing through the WebException handler.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            ILicenseInfo licenseInfo;

            try
            {
                // methodName is the encoded payload, and the key comes from ComputerKeyProvider,
                // whereas the other methods here use KeyEncodingProvider.
                string parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, methodName, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                // Choosing between plain HTTP and a SOAP client decides which transport carries
                // the same encoded parameters string.
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);

                    // Task.Result blocks until the SOAP call finishes and wraps any failure in an
                    // AggregateException, which the WebException handler below does not catch.
                    response = client.PerformGetOperationAsync(QlmWebServiceUtils.soapExtension, parameters).Result.results;
                }
            }
            catch (System.Net.WebException e)
            {
                // The error text is stored in response and then goes through the same parsing as a
                // server reply, which normally makes the method return true.
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            // The shared license info object is filled in place by the parser through the ref
            // argument.
            licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();
            string
                message = string.Empty;

            // The parser's message is kept only locally, and the caller receives the raw response
            // through the out parameter.
            bool success = LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref message);
            return !success || licenseInfo.IsTrial;
        }

        /// <summary>
        /// Fetches the provider data into invoice, then unpacks it into the caller's dataSet.
        /// Unlike the other methods, it does not parse response, so an error text in response
        /// leaves dataSet filled from whatever invoice holds.
        /// </summary>
        public void DownloadECommerceProviders(string webServiceUrl, ref string dataSet, out string response)
        {
            QlmWebService.QlmService client = null;
            response = string.Empty;

            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            string invoice = string.Empty;

            try
            {
                // The payload is a fixed string taken from the resource lookup and not a caller
                // value.
                string parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, StringResourceLookup.GetString(84850), KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    // This CallHttpWebGet overload takes invoice by reference, so the HTTP path
                    // fills it the way the SOAP path does with eProvidersXml.
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters, ref invoice);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);
                    QlmAspService.DownloadECommerceProvidersRequest
                        request = new QlmAspService.DownloadECommerceProvidersRequest(QlmWebServiceUtils.soapExtension, parameters, invoice);
                    QlmAspService.DownloadECommerceProvidersResponse resp = client.DownloadECommerceProvidersAsync(request).Result;
                    response = resp.result;
                    // The provider XML travels separately from the status result, and only this
                    // part is unpacked into dataSet.
                    invoice = resp.eProvidersXml;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            string
                dataSetEncoding = string.Empty;
            // Decodes invoice with the same key and encoding that encoded the request, writing
            // into dataSet. The encoding it reports is discarded.
            WebServiceCaller.UnpackResponse(wsUtils, invoice, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding, ref dataSet, ref dataSetEncoding);
        }

        /// <summary>
        /// Uploads affiliate XML along with the last affiliate update time, and returns whether the
        /// server response parses as a success. Parser messages go to output.
        /// </summary>
        public bool UploadAffiliates(string webServiceUrl, string affiliatesXml, System.DateTime lastAffiliateUpdate, out string output)
        {
            QlmWebService.QlmService client = null;
            string
                parameters;
            ILicenseInfo
                licenseInfo;
            bool
                success = false;

            output = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            string response = string.Empty;

            try
            {
                parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, affiliatesXml, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    // lastAffiliateUpdate is passed to both transports, so the server receives the
                    // timestamp whether the URL is HTTP or SOAP.
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters, lastAffiliateUpdate);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);
                    response = client.PerformPostOperationAsync(QlmWebServiceUtils.soapExtension, parameters, lastAffiliateUpdate).Result.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();
            // output receives the parser's message, and a WebException's error text is parsed here
            // too.
            success = LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref output);

            return success;
        }

        /// <summary>
        /// Uploads computer properties XML, and for one specific HRESULT from the SOAP call it
        /// turns the failure into a response instead of throwing.
        /// </summary>
        public bool UploadComputerProperties(string webServiceUrl, string propertiesXml, out string message)
        {
            message = string.Empty;

            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            string
                response = string.Empty;

            try
            {
                string parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, propertiesXml, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters);
                }
                else
                {
                    // The client is local to the SOAP branch, because only this method catches
                    // exceptions around the SOAP call itself.
                    var client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);
                    try
                    {
                        response = client.PostComputerPropertiesXMLAsync(QlmWebServiceUtils.soapExtension, parameters).Result.result;
                    }
                    catch (System.AggregateException ae)
                    {
                        // The HRESULT read from the aggregate exception decides the outcome. When
                        // it equals the compared value, the exception becomes a response string
                        // that is parsed later. Any other value is rethrown and leaves the method.
                        int lastError = ExceptionHResultReader.GetLastHRESULT(ae);
                        bool isWSApiOldWithNoPostComputerPropertiesXMLMethod = lastError == -2146233088;
                        if (isWSApiOldWithNoPostComputerPropertiesXMLMethod)
                        {
                            // The global:: qualifier calls the ErrorMessageBuilder in the global
                            // namespace, which can be a different type from the
                            // ErrorMessageBuilder used in the WebException handlers.
                            response = global::ErrorMessageBuilder.HandleAggregateException("", ae);
                        }
                        else
                            throw;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            var  licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();

            bool
                success = LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref message);

            return success;
        }

        /// <summary>
        /// Matches UploadAffiliates in its flow, but sends orgXml with lastUpdate through
        /// PerformPostOperationExAsync on the SOAP path.
        /// </summary>
        public bool UploadOrganizations(string webServiceUrl, string orgXml, System.DateTime lastUpdate, out string output)
        {
            QlmWebService.QlmService client = null;
            string parameters;
            ILicenseInfo licenseInfo;
            bool
                success = false;

            output = string.Empty;

            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            string response = string.Empty;
            try
            {
                parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, orgXml, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters, lastUpdate);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);
                    response = client.PerformPostOperationExAsync(QlmWebServiceUtils.soapExtension, parameters, lastUpdate).Result.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();
            success = LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref output);

            return success;
        }

        /// <summary>
        /// The out parameter carries the raw server response, not the parser's message.
        /// </summary>
        public bool UploadUserAccounts(string webServiceUrl, string userAccountsXml, out string response)
        {
            ILicenseInfo
                licenseInfo;
            QlmWebService.QlmService client = null;
            string
                message = string.Empty;

            response = string.Empty;

            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            try
            {
                string parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, userAccountsXml, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);

                    // The SOAP call sends userAccountsXml as given, while the HTTP path sends the
                    // encoded parameters string.
                    response = client.PerformPostOperationUserAccountsAsync(QlmWebServiceUtils.soapExtension, userAccountsXml).Result.result;
                }
            }

            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();
            // message receives the parser's text but is not returned, so callers only see response
            // and the success flag.
            bool success = LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref message);

            return success;
        }

        /// <summary>
        /// Sends one encoded account name to unlock it, and returns the parser's success, with its
        /// message in the out parameter.
        /// </summary>
        public bool UnlockUserAccount(string webServiceUrl, string userAccount, out string message)
        {
            QlmWebService.QlmService
                client = null;
            message = string.Empty;
            string response = string.Empty;

            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.CheckUrlProtocol(this, webServiceUrl);

            try
            {
                string parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, userAccount, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);
                    response = client.PerformPostOperationUnlockUserAccountAsync(QlmWebServiceUtils.soapExtension, parameters).Result.result;
                }
            }

            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();

            return LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref message);
        }

        /// <summary>
        /// Sends the encoded userAccountName together with the ua object to create the account. The
        /// ua object is passed separately to both the HTTP overload and the SOAP request.
        /// </summary>
        public bool CreateUserAccount(string webServiceUrl, string userAccountName, QlmAspService.QlmUserAccount ua, out string message)
        {
            QlmWebService.QlmService
                client = null;
            message = string.Empty;
            string response = string.Empty;

            LicenseSessionStarter.Start(this);
            // The protocol check here goes through ServiceConfigurer, whereas the other methods
            // here call ServiceUrlBinder.
            ServiceConfigurer.CheckUrlProtocol(this, webServiceUrl);

            try
            {
                string parameters = ActivationKeyEncryptor.GetParameterString(wsUtils, userAccountName, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);
                bool isHttp = ServiceAvailabilityChecker.IsUrlHttp(this, webServiceUrl);
                if (isHttp)
                {
                    response = CallHttpWebGet(ServiceEndpointResolver.GetHttpWebServiceUrl(this, webServiceUrl), parameters, ua);
                }
                else
                {
                    client = ServiceClientFactory.CreateWS(this, webServiceUrl, ServiceConfigProvider.GetClientCredentials(this), enableSoapExtension);
                    response = client.PerformPostOperationCreateUserAccountAsync(QlmWebServiceUtils.soapExtension, parameters, ua).Result.result;
                }
            }

            catch (System.Net.WebException e)
            {
                response = ErrorMessageBuilder.HandleWebException(this, ErrorContextProvider.GetVersion(), e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.GetSharedLicenseInfo();

            // As in UnlockUserAccount, the result is the parse outcome, so a caught WebException's
            // text decides success through the parser.
            return LicenseResponseParser.TryParseResponse(this, response, ref licenseInfo, ref message);
        }
    }
}
