/*
 * Sends license-server requests that create activation keys, orders and computer-bound trial keys,
 * and that read a product's features. Every method runs the same steps in order: check the
 * protocol, validate the URL, derive an encryption key, then choose a backend. If the resolved URL
 * contains "/QLMNetServer/", the matching NetCore helper is called with the resolved URL.
 * Otherwise, when CanUseDeployedService allows it, a SOAP proxy from GetPortConfiguration is
 * called. A WebException is turned into an error string by GetErrorResponse. The last two methods
 * then parse the raw response with ProcessResponse to pull out a single value.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Creates activation keys with an expiry date and returns the server's raw reply through
        /// response. If the URL fails both backend tests, no request is sent and response stays
        /// empty.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features,
                                                        int numKeysToCreate, int numSeats, int numFloatingSeats,
                                                        bool useMultipleActivationsKey,
                                                        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
        {
            // Assigned before anything else so the out value is set even when no branch below
            // makes a request.
            response = String.Empty;

            // These checks run outside the try block, so any exception they throw reaches the
            // caller instead of becoming an error response.
            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                // The key is derived from the email and the license protocol version, and the same
                // key is handed to whichever backend is chosen.
                string encryptionKey = wsUtils.GetEncryptionKey(email, wsUtils.GetLicenseProtocolVersion(), encryptionEncoding);
                // UseNetCoreServer resolves the URL internally for its test, and the branch
                // resolves it again to get the address it actually calls.
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    // The order ID is always empty here and the order status is fixed at -1, as
                    // in the SOAP branch below.
                    response = NetCoreCreateActivationKeyWithExpiryDateEx5(serviceUrl, encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel

                    );
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                              enableSoapExtension);
                    // The parameter is replaced with the proxy's own URL, so an exception thrown
                    // by the call below is reported against the endpoint that was really
                    // contacted.
                    webServiceUrl = qlmService.Url;
                    response = qlmService.CreateActivationKeyWithExpiryDateEx5(
                                 encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                 numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
                                 useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate,
                                 expiryDuration, string.Empty, -1, comment, (int)licenseModel);
                }
            }
            catch (WebException webEx)
            {
                // Only WebException is caught here, and any other exception type propagates to the
                // caller.
                response = GetErrorResponse("", webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Does the same as the Ex5 variant except that it sends the caller's orderStatus as an int
        /// instead of the fixed -1. Both backends still use their Ex5 operation, and the order ID
        /// is still empty.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features,
                                                        int numKeysToCreate, int numSeats, int numFloatingSeats,
                                                        bool useMultipleActivationsKey,
                                                        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus,
                                                         out string response)
        {
            response = String.Empty;

            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                string encryptionKey = wsUtils.GetEncryptionKey(email, wsUtils.GetLicenseProtocolVersion(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    // The NetCore Ex5 helper is reused here, with the caller's order status taking
                    // the place of -1.
                    response = NetCoreCreateActivationKeyWithExpiryDateEx5(serviceUrl, encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel

                    );
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                              enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.CreateActivationKeyWithExpiryDateEx5(
                                 encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                 numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
                                 useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate,
                                 expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
                }
            }
            catch (WebException webEx)
            {
                response = GetErrorResponse("", webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Forwards to the Ex8 variant with an empty order ID, so all checks, backend selection and
        /// error handling come from that method.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features,
                                                        int numKeysToCreate, int numSeats, int numFloatingSeats,
                                                        bool useMultipleActivationsKey,
                                                        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus,
                                                         string productProperties, out string response)
        {
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats,
                                                 numFloatingSeats, useMultipleActivationsKey, qlmVersion,
                                                 vendor, userData1, affiliateID, expiryDate, expiryDuration,
                                                 maintenance, genericLicense, licenseModel, comment, orderStatus,
                                                 productProperties, "", out response
                                                 );
        }

        /// <summary>
        /// Uses a plain substring test on the resolved URL, and string.Contains compares ordinally
        /// and so is case-sensitive. For example, ".../QLMNetServer/..." selects the NetCore path,
        /// while ".../qlmnetserver/..." does not and falls through to the SOAP check.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            return ResolveServiceUrl(webServiceUrl).Contains(@"/QLMNetServer/");
        }
        /// <summary>
        /// Extends the Ex6 behaviour by passing productProperties and the caller's orderID through
        /// to each backend's Ex8 operation, in place of the empty order ID.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features,
                                                        int numKeysToCreate, int numSeats, int numFloatingSeats,
                                                        bool useMultipleActivationsKey,
                                                        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus,
                                                         string productProperties, string orderID, out string response)
        {
            response = String.Empty;

            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                string encryptionKey = wsUtils.GetEncryptionKey(email, wsUtils.GetLicenseProtocolVersion(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    // The argument order here differs from the SOAP call only in that the resolved
                    // serviceUrl comes first; the remaining values line up one for one.
                    response = NetCoreCreateActivationKeyWithExpiryDateEx8(serviceUrl, encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration,
                                        orderID, (int)orderStatus, comment, (int)licenseModel, productProperties
                    );
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                              enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.CreateActivationKeyWithExpiryDateEx8(
                                 encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                 numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,
                                 useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate,
                                 expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                }
            }
            catch (WebException webEx)
            {
                response = GetErrorResponse("", webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Matches the Ex8 variant except that the maintenance flag is replaced by a
        /// maintenance-plan expiry date, and it calls each backend's Ex9 operation.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, 
                        string email, int[] features, 
                        int numKeysToCreate, int numSeats, 
                        int numFloatingSeats,
                        bool useMultipleActivationsKey,
                        string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                        DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus,
                        string productProperties, string orderID, out string response)
        {
            response = String.Empty;

            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                string encryptionKey = wsUtils.GetEncryptionKey(email, wsUtils.GetLicenseProtocolVersion(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    // maintenancePlanExpiryDate goes in the slot that the Ex8 helper uses for the
                    // maintenance flag.
                    response = NetCoreCreateActivationKeyWithExpiryDateEx9(serviceUrl, encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                        numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration,
                                        orderID, (int)orderStatus, comment, (int)licenseModel, productProperties
                    );
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                              enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.CreateActivationKeyWithExpiryDateEx9(
                                 encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                 numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense,
                                 useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate,
                                 expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                }
            }
            catch (WebException webEx)
            {
                response = GetErrorResponse("", webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends every key setting as a single QlmArguments object. The NetCore helper receives
        /// that object unchanged, while the SOAP path needs it converted to the proxy's own
        /// argument type.
        /// </summary>
        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            response = String.Empty;
            
            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                string encryptionKey = wsUtils.GetEncryptionKey(email, wsUtils.GetLicenseProtocolVersion(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    response = NetCoreCreateActivationKeyFromArgs(serviceUrl, encryptionKey, arguments);
                }
                else
                {
                    // The conversion runs before the CanUseDeployedService test, so it happens
                    // even when that test then fails and no request is sent.
                    QlmAspService.QlmArguments qlma = ConvertArgs(arguments);
                    if (CanUseDeployedService(webServiceUrl))
                    {
                        QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                                  enableSoapExtension);
                        webServiceUrl = qlmService.Url;
                        // The encryption key is still derived from the email, as in the other
                        // creation methods. Only the settings travel inside the converted
                        // arguments.
                        response = qlmService.CreateActivationKeyFromArgs(encryptionKey, qlma);
                    }
                }
            }
            catch (WebException webEx)
            {
                response = GetErrorResponse("", webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Creates an order, not keys directly. Unlike the activation-key methods, it forwards
        /// vendor, orderID and an int orderStatus as given to both backends.
        /// </summary>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features,
                                  int numSeats, bool useMultipleActivationsKey,
                                  string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                  string orderID, int orderStatus, out string response)
        {
            response = String.Empty;

            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                // The encryption key here is derived the same way as for key creation: from the
                // email and the license protocol version.
                string encryptionKey = wsUtils.GetEncryptionKey(email, wsUtils.GetLicenseProtocolVersion(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    response = NetCoreCreateOrderEx(serviceUrl, encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                                        features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration,
                                                        orderID, orderStatus);
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                              enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.CreateOrderEx(encryptionKey, GetProductName(), GetMajorVersion(), GetMinorVersion(),
                                                                 features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration,
                                                                 orderID, orderStatus);
                }
            }
            catch (WebException webEx)
            {
                response = GetErrorResponse("", webEx, webServiceUrl);
            }
        }

        /// <summary>
        /// Requests a trial key tied to a computer, then parses the reply to return the activation
        /// key. The raw reply, or an error string, is also returned through response.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            // Stays empty unless the parse step below succeeds, so an empty return means no usable
            // key.
            var activationKey = string.Empty;

            response = string.Empty;

            CheckV1Protocol();
            ValidateURL(webServiceUrl);

            try
            {
                // Unlike the email-based methods, this key is derived from computerID and the
                // language encryption key.
                var encryptionKey = wsUtils.GetEncryptionKey(computerID, wsUtils.GetLanguageEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    // The value sent as the computer identifier comes from GetComputerID(), not
                    // from the computerID parameter, which is used only to derive the encryption
                    // key.
                    response = NetCoreCreateComputerBoundTrialKey(serviceUrl, encryptionKey, computerName, GetProductName(), GetMajorVersion(), GetMinorVersion(), email, features, affiliateID, userData1, GetComputerID());
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                     var qlmService = GetPortConfiguration (webServiceUrl, ProductCode, enableSoapExtension);

                    // Reassigned so that an error raised by the call below names the proxy's
                    // actual endpoint.
                    webServiceUrl = qlmService.Url;

                    response = qlmService.CreateComputerBoundTrialKey(encryptionKey, computerName, GetProductName(), GetMajorVersion(), GetMinorVersion(), email, features, affiliateID, userData1, GetComputerID());
                }
            }
            catch (WebException webEx)
            {
                // On a network failure, response holds the error string, and that string is still
                // passed to the parse step below.
                response = GetErrorResponse ("", webEx, webServiceUrl);
            }

            // This parse step always runs, even when response is empty or holds an error, and
            // ProcessResponse's result decides whether a key is extracted.
            try
            {
                // The default info object is passed by reference so ProcessResponse can replace or
                // fill it with the parsed values.
                ILicenseInfo pi = ProductInformation.Default;

                // This local receives any parse error but is not returned, so callers see a
                // failure only as an empty return value and through response.
                string errorMessage = string.Empty;

                if (ProcessResponse(response, ref pi, ref errorMessage))
                {
                    // The key is read only after ProcessResponse returns true.
                    activationKey = pi.ActivationKey;
                }
            }
            catch (WebException webEx)
            {
                // A WebException during parsing overwrites response with an error string, while
                // the method still returns an empty key.
                response = GetErrorResponse ("", webEx, webServiceUrl);
            }

            return activationKey;
        }

        /// <summary>
        /// Reads a product's feature string from the server. productName serves only to derive the
        /// encryption key; the product is identified to the server by productID and the version
        /// numbers.
        /// </summary>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            // Kept local because the caller receives only the parsed features and errorMessage,
            // not the raw reply.
            string response = string.Empty;
            string productFeatures = String.Empty;

            CheckV1Protocol();
            // Cleared before the request so that a stale value from the caller never survives when
            // no error occurs.
            errorMessage = string.Empty;
            ValidateURL(webServiceUrl);

            try
            {
                // The key is derived from the product name and the language encryption key, not
                // from any email.
                string encryptionKey = wsUtils.GetEncryptionKey(productName, wsUtils.GetLanguageEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    string serviceUrl = ResolveServiceUrl(webServiceUrl);
                    response = NetCoreGetProductFeatures(serviceUrl, encryptionKey, productID, majorVersion, minorVersion);
                }
                else if (CanUseDeployedService(webServiceUrl))
                {
                    QlmAspService.QlmService qlmService = GetPortConfiguration(webServiceUrl, ProductCode,
                                                                                              enableSoapExtension);
                    webServiceUrl = qlmService.Url;
                    response = qlmService.GetProductFeatures(encryptionKey, productID, majorVersion, minorVersion);
                }
            }
            catch (WebException webEx)
            {
                // The error text goes into response rather than errorMessage, so it reaches the
                // caller only through whatever ProcessResponse reports.
                response = GetErrorResponse("", webEx, webServiceUrl);
            }

            try
            {
                ILicenseInfo pi = ProductInformation.Default;

                // errorMessage is passed by reference, so any parse failure text recorded by
                // ProcessResponse goes straight back to the caller.
                if (ProcessResponse(response, ref pi, ref errorMessage))
                {
                    // Features are copied only when parsing succeeds; otherwise the empty string
                    // set at the start is returned.
                    productFeatures = pi.Features;
                }
            }
            catch (WebException webEx)
            {
                // Unlike the request stage above, a failure here is written directly into
                // errorMessage.
                errorMessage = GetErrorResponse("", webEx, webServiceUrl);
            }

            // An empty result means no request was made, the server call failed, or the reply
            // could not be parsed.
            return productFeatures;
        }
    }
}
