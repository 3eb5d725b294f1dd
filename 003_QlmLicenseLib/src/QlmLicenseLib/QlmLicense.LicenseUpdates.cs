/*
 * Sends license-maintenance requests to a licensing web service and turns each reply into a
 * pass/fail result: activation log info, license key replacement, logging level, order status,
 * upgrades, maintenance plan cancellation and license info lookup. Each update method follows the
 * same path: check the instance's properties and the service URL, encrypt the key value with the
 * shared wsUtils helper and encryptionEncoding, then send it. Depending on whether the URL uses
 * SSL, a secure sender is called or a SOAP client is built from the BindingFactory extension and
 * the enableSoapExtension flag. A WebException is turned into error text in the response. That
 * text then goes through LicenseInfoParser.VerifyResponse, whose result is the method's return
 * value.
 */
using System;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Management;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region public/COM methods
        /// <summary>
        /// Builds an argument string from whichever computer fields are non-empty; if none are, no
        /// request is sent and the method returns false with an empty response. All three computer
        /// strings must be non-null because their Length is read directly.
        /// </summary>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            response = String.Empty;
            // The property and URL checks run outside the try, so any exception they throw reaches
            // the caller instead of being put into response.
            ServiceSessionReset.ValidateProperties(this);
            ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

            string encryptedActivationKey = String.Empty;
            string arguments = String.Empty;
            try
            {
                // Each non-empty field adds one formatted piece, in the order key, ID, name; with
                // only computerID and computerName set, arguments is the formatted ID followed by
                // the formatted name.
                if (computerKey.Length > 0) arguments = StringFormatter2.Format(ResourceStringLookup.Get(58347), computerKey);
                if (computerID.Length > 0) arguments = StringJoiner.Concat(arguments, StringFormatter2.Format(ResourceStringLookup.Get(58261), computerID));
                if (computerName.Length > 0) arguments = StringJoiner.Concat(arguments, StringFormatter2.Format(ResourceStringLookup.Get(58288), computerName));
                // An empty arguments string skips encryption and sending, and the check at the end
                // then skips verification too.
                if (arguments.Length > 0)
                {
                    // Only the activation key is encrypted; the computer fields travel in plain
                    // form inside arguments and, on the SSL path, as separate parameters.
                    encryptedActivationKey = ValueEncryptor.GetEncryptedText(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);

                    // The SSL sender gets the resolved endpoint and the individual fields, while
                    // the SOAP path sends the prebuilt arguments string and licenseData.
                    if (isWebServiceUrlUseSSL)
                    {
                        response = ActivationLogInfoSecureSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), encryptedActivationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                        response = LicenseUpdateExTableSoapResponseReader.Read(LicenseUpdateExTableSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, ResourceStringLookup.Get(58217), arguments)).response;
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // The error text replaces any partial response, so the verification below runs on
                // that message rather than on a service reply.
                response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
            }


            bool isReturnResult = false;
            // This uses the same arguments test as the send step, so a call that sent nothing
            // always returns false.
            if (!String.IsNullOrEmpty(arguments))
            {
                ILicenseInfo info = LicenseInfoFactory.Create();
                string signData = String.Empty;
                // info and signData are local, so only the boolean leaves this method; the caller
                // sees the raw reply through response.
                isReturnResult = LicenseInfoParser.VerifyResponse(this, response, ref info, ref signData);
            }
            return isReturnResult;
        }

        /// <summary>
        /// Asks the service to replace currentKey with newKey and returns whether the reply
        /// verifies.
        /// </summary>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            response = String.Empty;
            ServiceSessionReset.ValidateProperties(this);
            ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

            string encryptedCurrentKey = String.Empty;
            try
            {
                // newKey is wrapped in a small XML argument document with a named root and one
                // formatted entry, then exported as Base64.
                IsXmlArgument xmlArgument = Holder011.CreateArgument();
                Holder012.SetRootName(xmlArgument, ResourceStringLookup.Get(57414));
                Holder013.AddArgument(xmlArgument, ResourceStringLookup.Get(57530), StringFormatter2.Format(ResourceStringLookup.Get(57416), newKey));
                Holder017.Close(xmlArgument);
                // Despite its name, encryptedCurrentKey holds this Base64 XML carrying newKey;
                // currentKey itself is encrypted on the next line into encryptedActivationKey.
                encryptedCurrentKey = Holder018.ExportToBase64XmlString(xmlArgument);

                string encryptedActivationKey = ValueEncryptor.GetEncryptedText(wsUtils, currentKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);

                if (isWebServiceUrlUseSSL)
                {
                    string signature = String.Empty;
                    // The signature local is passed by reference but is not read after the call.
                    response = LicenseUpdateEx2RequestSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), encryptedActivationKey, encryptedCurrentKey, false, String.Empty, ref signature);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                    // On the SOAP path the Base64 XML goes in the license-data slot, with an empty
                    // extra-arguments value.
                    response = LicenseUpdateExTableSoapResponseReader.Read(LicenseUpdateExTableSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedActivationKey, encryptedCurrentKey, ResourceStringLookup.Get(57425), String.Empty)).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
            }


            ILicenseInfo info = LicenseInfoFactory.Create();
            string sign = String.Empty;
            // Unlike UpdateActivationLogInfo, verification runs on every path, including when
            // response holds a web error message.
            return LicenseInfoParser.VerifyResponse(this, response, ref info, ref sign);
        }

        /// <summary>
        /// Sends a new logging level and reports only whether the reply verifies; response text is
        /// not returned to the caller.
        /// </summary>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            ServiceSessionReset.ValidateProperties(this);
            ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

            string response = String.Empty;
            try
            {
                string encryptedProductName = ValueEncryptor.GetEncryptedText(wsUtils, productName, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);
                // Both senders receive loggingLevel unchanged; the SOAP reader takes the reply's
                // result field rather than a response field.
                if (isWebServiceUrlUseSSL)
                    response = LoggingLevelSecureSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), loggingLevel);
                else
                {
                    QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                    response = LoggingLevelSoapResponseReader.Read(LoggingLevelSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, loggingLevel)).result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
            }

            // A WebException message reaches this verification the same way a service reply does.
            ILicenseInfo info = LicenseInfoFactory.Create();
            String signData = String.Empty;
            return LicenseInfoParser.VerifyResponse(this, response, ref info, ref signData);
        }

        /// <summary>
        /// Sends an encrypted order ID with a numeric status and returns the verification result,
        /// exposing the raw reply through response.
        /// </summary>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            response = String.Empty;
            ServiceSessionReset.ValidateProperties(this);
            ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

            try
            {
                // orderStatus is sent as given; only the order ID is encrypted.
                string encryptedOrderId = ValueEncryptor.GetEncryptedText(wsUtils, orderID, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);
                if (isWebServiceUrlUseSSL)
                    response = OrderStatusSecureSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), encryptedOrderId, orderStatus);
                else
                {
                    QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                    response = OrderStatusSoapResponseReader.Read(OrderStatusSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedOrderId, orderStatus)).response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
            }


            ILicenseInfo info = LicenseInfoFactory.Create();
            String signData = String.Empty;
            return LicenseInfoParser.VerifyResponse(this, response, ref info, ref signData);
        }

        /// <summary>
        /// Requests an upgraded license and, when the reply verifies, returns the new activation
        /// key taken from the parsed info.
        /// </summary>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, Int32 productID, int majorVersion, int minorVersion, string qlmVersion, int[] features,
            System.DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = String.Empty;
            bool result = false;
            newActivationKey = String.Empty;
            // The outer try also covers the validation calls, so here a failed check becomes a
            // formatted message in response and a false result instead of an exception.
            try
            {
                ServiceSessionReset.ValidateProperties(this);
                ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

                // The inner catch handles only WebException and keeps going to verification; any
                // other exception skips to the outer catch.
                try
                {
                    string encryptedActivationKey = ValueEncryptor.GetEncryptedText(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);

                    if (isWebServiceUrlUseSSL)
                    {
                        response = UpgradeLicenseSecureSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                        response = UpgradeLicenseSoapResponseReader.Read(UpgradeLicenseSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment)).response;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
                }

                ILicenseInfo info = LicenseInfoFactory.Create();
                // response is passed as the sign-data argument by reference, so any value the
                // parser stores there replaces the raw reply the caller receives.
                if (LicenseInfoParser.VerifyResponse(this, response, ref info, ref response))
                {
                    // newActivationKey and result change only on successful verification;
                    // otherwise both keep their initial empty and false values.
                    newActivationKey = ActivationKeyExtractor.GetActivationKey(info);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The message combines a resource format, the original activationKey and a
                // description of the exception.
                response = MessageFormatter.Format(ResourceStringLookup.Get(57817), activationKey, ExceptionDescriber.Describe(ex));
            }
            return result;
        }

        /// <summary>
        /// Same flow as UpgradeLicense, except that features arrives as a string and is parsed into
        /// integers before sending.
        /// </summary>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, Int32 productID, int majorVersion, int minorVersion, string qlmVersion, string features, System.DateTime dtExpiry, int expiryDuration, string comment,
            out string newActivationKey, out string response)
        {
            response = String.Empty;
            bool result = false;
            newActivationKey = String.Empty;
            try
            {
                ServiceSessionReset.ValidateProperties(this);
                ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

                try
                {
                    // Parsing happens inside the inner try, so a parse failure other than a
                    // WebException is caught by the outer handler and reported with activationKey.
                    int[] intFeatures = Holder393.ParseFeatures(this, features);
                    string encryptedActivationKey = ValueEncryptor.GetEncryptedText(wsUtils, activationKey, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);
                    bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);

                    if (isWebServiceUrlUseSSL)
                        response = UpgradeLicenseExSecureSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, intFeatures, dtExpiry, expiryDuration, comment);
                    else
                    {
                        QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                        // The SOAP path shares its request builder and reader with UpgradeLicense;
                        // only the SSL sender differs.
                        response = UpgradeLicenseSoapResponseReader.Read(UpgradeLicenseSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, intFeatures, dtExpiry, expiryDuration, comment)).response;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
                }

                ILicenseInfo info = LicenseInfoFactory.Create();
                // As in UpgradeLicense, response doubles as the sign-data reference passed to the
                // parser.
                if (LicenseInfoParser.VerifyResponse(this, response, ref info, ref response))
                {
                    newActivationKey = ActivationKeyExtractor.GetActivationKey(info);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // A different resource format from UpgradeLicense's is used here, so the two
                // methods can be told apart in error text.
                response = MessageFormatter.Format(ResourceStringLookup.Get(57692), activationKey, ExceptionDescriber.Describe(ex));
            }
            return result;
        }

        /// <summary>
        /// Encrypts the filter expression and asks the service to cancel the matching maintenance
        /// plans, returning whether the reply verifies.
        /// </summary>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            response = String.Empty;
            ServiceSessionReset.ValidateProperties(this);
            ServiceUrlConfigurator.ValidateWebService(this, webServiceUrl);

            try
            {
                string encryptedFilter = ValueEncryptor.GetEncryptedText(wsUtils, filter, EncryptionKeyProvider2.GetKey(wsUtils), encryptionEncoding);

                bool isWebServiceUrlUseSSL = ServiceAvailabilityChecker.IsSslUrl(this, webServiceUrl);
                if (isWebServiceUrlUseSSL)
                {
                    response = CancelMaintenancePlanSecureSender.Send(this, ServiceEndpointResolver.ResolveUrl(this, webServiceUrl), encryptedFilter);
                }
                else
                {
                    QlmService service = ServiceClientFactory.CreateService(this, webServiceUrl, BindingFactory.ConstructSoapExtension(this), enableSoapExtension);
                    // The SOAP reader returns the reply's result field, which becomes the response
                    // text checked below.
                    response = CancelMaintenancePlanSoapResponseReader.Read(CancelMaintenancePlanSoapRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, encryptedFilter)).result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = WebExceptionHandler.GetErrorMessage(this, ErrorContextProvider.GetWebErrorMessage(), ex, webServiceUrl);
            }

            // The parsed info and signData are thrown away; only the verification outcome is
            // returned.
            ILicenseInfo info = LicenseInfoFactory.Create();
            string signData = String.Empty;
            return LicenseInfoParser.VerifyResponse(this, response, ref info, ref signData);
        }

        /// <summary>
        /// Passes the call to LicenseInfoRetriever with an empty string for the argument after
        /// activationKey and the Basic level of extended information, so callers of this overload
        /// cannot choose either.
        /// </summary>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            return LicenseInfoRetriever.GetLicenseInfo(this, webServiceUrl, activationKey, String.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }

        #endregion
    }
}
