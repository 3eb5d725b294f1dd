/*
 * Sends license-server requests that replace a key, set the server logging level, change an order
 * status, upgrade a license, cancel maintenance plans and read license information. Most methods
 * follow one sequence: start the license session, bind the service URL, encrypt the identifying
 * value, then call either the REST endpoint or the SOAP client as
 * ServiceAvailabilityChecker.UseRestApi decides. A WebException from the call is turned into error
 * text in the same response string, so the parse step after it still runs.
 * LicenseResponseParser.Parse reads that string, and its result becomes the method's return value.
 * State on this object, such as wsUtils, encryptionEncoding and enableSoapExtension, feeds the
 * encryption and client setup.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    /// <summary>
    /// License server operations of the license object.
    /// </summary>
    public partial class QlmLicense
    {
        /// <summary>
        /// Replaces a license key with a new one on the license server.
        /// </summary>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            // response is assigned first so the out parameter starts empty before any server call
            // and is set on every normal return.
            response = string.Empty;
            // Session start and URL binding run outside the try, so any exception they raise
            // reaches the caller instead of being turned into response text.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // The new key travels inside a small XML argument: one element with one attribute
                // whose value is formatted from newKey, ended before GetXml reads the text out.
                IsXmlArgument xmlArgument = ResponseCapture.Create();
                ResponseFieldWriter.BeginElement(xmlArgument, StringResourceLookup.GetString(77141));
                RequestFieldWriter.AddAttribute(xmlArgument, StringResourceLookup.GetString(77156), MessageFormatter.Format(StringResourceLookup.GetString(77170), newKey));
                ResponseReleaser.EndElement(xmlArgument);
                string xmlArguments = ResponseReader.GetXml(xmlArgument);

                // Only the current key goes through this encryptor, with the key from
                // KeyEncodingProvider; the new key reaches the server through xmlArguments
                // instead.
                string encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, currentKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                // The transport is chosen per call from the URL and this object's state; both
                // branches leave the server's text in response.
                if (ServiceAvailabilityChecker.UseRestApi(this, webServiceUrl))
                {
                    // The REST caller takes extraInfo by ref; whatever it receives is not used
                    // further here.
                    string extraInfo = string.Empty;
                    response = LicenseInfoUpdateEx2Caller.Call(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, xmlArguments, false, string.Empty, ref extraInfo);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // The SOAP call takes a resource string and an empty string as its last two
                    // arguments, and only the response field of the reply is kept.
                    response = LicenseInfoUpdateResponseReader.Read(LicenseInfoUpdateRequestBuilder.Invoke(client, QlmWebServiceUtils.soapExtension, encryptedKey, xmlArguments, StringResourceLookup.GetString(77176), string.Empty)).response;
                }
            }
            catch (WebException ex)
            {
                // Only WebException is caught; its text is written into response, so the caller
                // sees the failure and the parse below decides the return value from that text.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string message = string.Empty;
            // licenseInfo and message are filled by the parser but then dropped; only the boolean
            // reaches the caller, while the server text stays in response.
            bool success = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);
            return success;
        }

        /// <summary>
        /// Sets the logging level of the license server.
        /// </summary>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            // response is local here, so the caller learns only success or failure, not the server
            // text.
            string response = string.Empty;
            try
            {
                string encryptedProductName = ActivationKeyEncryptor.Encrypt(wsUtils, productName, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.UseRestApi(this, webServiceUrl))
                {
                    // Neither transport checks the range of loggingLevel here; it is sent as
                    // given.
                    response = LoggingLevelRestCaller.Call(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), loggingLevel);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // This SOAP reply exposes its text as result rather than response.
                    response = LoggingLevelResponseReader.Read(LoggingLevelSoapCaller.Invoke(client, QlmWebServiceUtils.soapExtension, loggingLevel)).result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string message = string.Empty;
            bool success = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);
            return success;
        }

        /// <summary>
        /// Changes the status of an order on the license server.
        /// </summary>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // The order ID is encrypted with the same key source as activation keys before
                // either transport sends it, while orderStatus goes as a plain integer.
                string encryptedOrderID = ActivationKeyEncryptor.Encrypt(wsUtils, orderID, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.UseRestApi(this, webServiceUrl))
                {
                    response = OrderStatusRestCaller.Call(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedOrderID, orderStatus);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    response = OrderStatusResponseReader.Read(OrderStatusSoapCaller.Invoke(client, QlmWebServiceUtils.soapExtension, encryptedOrderID, orderStatus)).response;
                }
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string message = string.Empty;
            bool success = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);
            return success;
        }

        /// <summary>
        /// Upgrades a license and returns the new activation key.
        /// </summary>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            // result stays false unless the server reply parses and the new key is read, so every
            // failure path returns false with newActivationKey left empty.
            bool result = false;
            newActivationKey = string.Empty;

            // The outer catch also covers session start and URL binding, unlike the simpler update
            // methods, so exceptions of any type from those steps are reported through response
            // rather than thrown.
            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, webServiceUrl);

                try
                {
                    string encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.UseRestApi(this, webServiceUrl))
                    {
                        // features, dtExpiry and expiryDuration are passed on unchanged; this
                        // method does not validate them.
                        response = UpgradeLicenseRestCaller.Call(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        QlmWebService.QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        response = UpgradeLicenseResponseReader.Read(UpgradeLicenseSoapCaller.Invoke(client, QlmWebServiceUtils.soapExtension, encryptedKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment)).response;
                    }
                }
                catch (WebException ex)
                {
                    response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                // response is passed by ref as the parser's message argument, so the parser can
                // replace the raw server text with its own message before the caller sees it.
                if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref response))
                {
                    // The new key is read from the parsed licenseInfo, not from the raw text; if
                    // reading it throws, result stays false and the outer catch fills response.
                    newActivationKey = KeyDecoder.GetActivationKey(licenseInfo);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception other than a WebException from the call becomes a formatted
                // message holding the activation key and the exception text.
                response = MessageFormatterEx.Format(StringResourceLookup.GetString(77094), activationKey, ExceptionMessageFormatter.Format(ex));
            }

            return result;
        }

        /// <summary>
        /// Upgrades a license with features given as text and returns the new activation key.
        /// </summary>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool result = false;
            newActivationKey = string.Empty;

            try
            {
                LicenseSessionStarter.Start(this);
                ServiceUrlBinder.Bind(this, webServiceUrl);

                try
                {
                    // The feature text is turned into the integer array the upgrade calls take; a
                    // parse failure that is not a WebException falls through to the outer catch.
                    int[] featureValues = FeatureParser2.Parse(this, features);
                    string encryptedKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                    if (ServiceAvailabilityChecker.UseRestApi(this, webServiceUrl))
                    {
                        response = UpgradeLicenseExRestCaller.Call(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedKey, productID, majorVersion, minorVersion, qlmVersion, featureValues, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        QlmWebService.QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                        // The SOAP path uses the same invoker and reader as UpgradeLicense; only
                        // the REST caller differs between the two methods.
                        response = UpgradeLicenseResponseReader.Read(UpgradeLicenseSoapCaller.Invoke(client, QlmWebServiceUtils.soapExtension, encryptedKey, productID, majorVersion, minorVersion, qlmVersion, featureValues, dtExpiry, expiryDuration, comment)).response;
                    }
                }
                catch (WebException ex)
                {
                    response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref response))
                {
                    newActivationKey = KeyDecoder.GetActivationKey(licenseInfo);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // Same handling as in UpgradeLicense, with a different resource string as the
                // message format.
                response = MessageFormatterEx.Format(StringResourceLookup.GetString(76938), activationKey, ExceptionMessageFormatter.Format(ex));
            }

            return result;
        }

        /// <summary>
        /// Cancels the maintenance plans that match a filter.
        /// </summary>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);

            try
            {
                // The filter text is encrypted like an activation key before either transport
                // sends it.
                string encryptedFilter = ActivationKeyEncryptor.Encrypt(wsUtils, filter, KeyEncodingProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.UseRestApi(this, webServiceUrl))
                {
                    response = CancelMaintenancePlanRestCaller.Call(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedFilter);
                }
                else
                {
                    QlmWebService.QlmService client = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // As with the logging call, this reply carries its text in result.
                    response = CancelMaintenancePlanResponseReader.Read(CancelMaintenancePlanSoapCaller.Invoke(client, QlmWebServiceUtils.soapExtension, encryptedFilter)).result;
                }
            }
            catch (WebException ex)
            {
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            string message = string.Empty;
            bool success = LicenseResponseParser.Parse(this, response, ref licenseInfo, ref message);
            return success;
        }

        /// <summary>
        /// Gets the basic information of a license from the license server.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            // Both outputs start empty so they are defined even if the retriever leaves them
            // unchanged.
            dataSet = string.Empty;
            response = string.Empty;
            // All work is delegated to LicenseInfoRetriever with ExtendedLicenseInformation.Basic
            // as the detail level, and dataSet and response are filled through ref.
            ILicenseInfo licenseInfo = LicenseInfoRetriever.Retrieve(this, webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, ref dataSet, ref response);
            return licenseInfo;
        }
    }
}
