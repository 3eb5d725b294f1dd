/*
 * Asks a remote licensing service to create activation keys with expiry settings, or to create an
 * order, through a family of overloads that differ only in which fields they send. Each method
 * does the same steps in the same order: initialise the shared service state, configure the URL,
 * build an encoded authentication token from the caller's email, then choose a transport with
 * UseNetCoreServer. One transport is a SOAP proxy from GetService driven through
 * QlmWebServiceUtils.soapExtension; the other is a QlmProtocolFactory call to the resolved URL.
 * The server's reply, or a formatted WebException message, comes back through the out parameter
 * response. The methods share the instance fields wsUtils, config, encryptionEncoding and
 * enableSoapExtension, so calls on one instance affect each other's token state.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using System.Security.Cryptography;

using System.ServiceModel;
using System.ServiceModel.Channels;


using Bratelor.Cryptography;

using CyreRen.Properties;

using System.Data.Common;

namespace QlmLicenseLib
{
	#region exposed interface
	
	#region QlmLicense Class
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region CreateActivationKeyWithExpiryDateEx4
        /// <summary>
        /// Unlike the later overloads, this one takes features as a single string rather than an
        /// int array. licenseModel is cast to the provider's LicenseModel enum for SOAP and to int
        /// for the other transport.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
        {
            // Stays null unless the SOAP branch runs; it is local and is not disposed or kept
            // after the call.
            QlmWebService.QlmService webService = null;
            // Initialize and Configure run before the try block, so a WebException they raise goes
            // to the caller instead of becoming a response message.
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // EncodeValue is handed wsUtils itself, so CreateAuthenticatedData must run first
                // for the encoded token to carry this call's email and URL.
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);

                // Gives the out parameter a value before any network call; both branches then
                // overwrite it with the server's reply.
                response = string.Empty;
                // The transport is picked from the resolved service URL, not from config: a URL
                // with the .NET Core server prefix goes to QlmProtocolFactory, anything else to
                // the SOAP proxy.
                if(!UseNetCoreServer(webServiceUrl))
                {
    				// Both the caller's URL and the configured QlmWebServiceUrl go to GetService,
    				// together with the flag that turns the SOAP extension on.
    				webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
    				response = QlmWebServiceUtils.soapExtension.UpdateActivationKeyWithExpiryDateEx7(webService, authTokenString, config.ConnectionKey, config.PartnerKey, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (QlmWebserviceProvider.LicenseModel)licenseModel).response;
                }
                else
                {
                    // Gets the URL resolved by GetServiceUrl, not the raw argument. The order of
                    // the trailing arguments differs from the SOAP call, with maintenance and
                    // genericLicense before useMultipleActivationsKey, and vendor passed after
                    // affiliateID.
                    response = QlmProtocolFactory.CreateActivationKeyWithExpiryDateEx5(GetServiceUrl(webServiceUrl),
                                                                               authTokenString, config.ConnectionKey, 
                                                                               config.PartnerKey, features,
                                                                               numKeysToCreate, numSeats,
                                                                               numFloatingSeats, 
                                                                               maintenance, genericLicense,  useMultipleActivationsKey, qlmVersion, 
                                                                               userData1, affiliateID, vendor, 
                                                                               expiryDate, expiryDuration, (int)licenseModel).response;
                }

			} 
            catch (WebException ex)
			{
				// Only WebException is caught here; any other exception reaches the caller with
				// response unset. The message is built from a resource label, the exception and
				// the URL the caller passed.
				response = WebServiceUtils.QlmWebExceptionMessage(this, Resources.CreateActivationKeyEx7Request, ex, webServiceUrl);
			}
		}
	
		#endregion
		#region CreateActivationKeyWithExpiryDateEx5
        /// <summary>
        /// Takes features as an int array and adds a free-text comment. In the slots where Ex8
        /// sends orderID and orderStatus, both transports here send an empty string and -1.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
        {
            QlmWebService.QlmService webService = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);
 
                response = string.Empty;
                if (!UseNetCoreServer(webServiceUrl))
                {
    				webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
    				// The reply text is read from the results property, whereas the Ex4 call reads
    				// response.
    				response = QlmWebServiceUtils.soapExtension.CreateActivationKeyWithExpiryDateEx5(webService, authTokenString, config.ConnectionKey, config.PartnerKey, numKeysToCreate, numSeats, numFloatingSeats,
    					maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (QlmWebserviceProvider.LicenseModel)licenseModel).results;
                }
                else
                {
                    response = QlmProtocolFactory.CreateActivationKeyWithExpiryDateEx6(GetServiceUrl(webServiceUrl),
                                                                               authTokenString, config.ConnectionKey,
                                                                               config.PartnerKey, features,
                                                                               numKeysToCreate, numSeats,
                                                                               numFloatingSeats,
                                                                               maintenance, genericLicense,  useMultipleActivationsKey, qlmVersion, 
                                                                               userData1, affiliateID, vendor, 
                                                                               expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).results;

                }


			}
			catch (WebException ex)
			{
				response = WebServiceUtils.QlmWebExceptionMessage(this, Resources.CreateActivationKeyEx7Request, ex, webServiceUrl);
			}
		}
	

		#endregion
		
		#region CreateActivationKeyWithExpiryDateEx6
        /// <summary>
        /// Same as Ex5 except that the order status slot carries the numeric value of orderStatus
        /// instead of -1. The order ID slot is still an empty string.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out string response)
        {
            QlmWebService.QlmService webService = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);

                response = string.Empty;
                if (!UseNetCoreServer(webServiceUrl))
                {
    				webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
    				// The enum goes over the wire as its underlying int, so any renumbering of
    				// EOrderStatus changes what the server receives.
    				response = QlmWebServiceUtils.soapExtension.CreateActivationKeyWithExpiryDateEx5(webService, authTokenString, config.ConnectionKey, config.PartnerKey, numKeysToCreate, numSeats, numFloatingSeats,
    					maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (QlmWebserviceProvider.LicenseModel)licenseModel).results;

                }
                else
                {
                    response = QlmProtocolFactory.CreateActivationKeyWithExpiryDateEx6(GetServiceUrl(webServiceUrl),
                                                                                       authTokenString, config.ConnectionKey,
                                                                                       config.PartnerKey, features,
                                                                                       numKeysToCreate, numSeats,
                                                                                       numFloatingSeats,
                                                                                       maintenance, genericLicense,  useMultipleActivationsKey, qlmVersion, 
                                                                                       userData1, affiliateID, vendor, 
                                                                                       expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel).results;


                }
			}
			catch (WebException ex)
			{
				response = WebServiceUtils.QlmWebExceptionMessage(this, Resources.CreateActivationKeyEx7Request, ex, webServiceUrl);
			}
		
		}


		#endregion
		#region CreateActivationKeyWithExpiryDateEx7
        /// <summary>
        /// Does no work itself: it forwards every argument to Ex8 and uses an empty string for
        /// orderID. Initialisation, token creation and exception handling therefore all happen
        /// inside Ex8.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, out string response)
        {
			CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
        }

		#endregion
        /// <summary>
        /// Resolves the URL through GetServiceUrl and then tests it against a prefix held in
        /// resources. For example, a resolved URL that begins with that prefix returns true, and
        /// every caller then takes the QlmProtocolFactory branch. StartsWith(string) uses a
        /// culture-sensitive comparison by default.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            string serviceUrl = GetServiceUrl(webServiceUrl);
            return (serviceUrl.StartsWith(Resources.QlmNetCoreServerHttpprefix));
        }

		#region CreateActivationKeyWithExpiryDateEx8
        /// <summary>
        /// Extends Ex6 with productProperties and a real orderID. Both are appended last on each
        /// transport, and orderID fills the slot that Ex5 and Ex6 leave as an empty string.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            QlmWebService.QlmService webService = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);

                response = string.Empty;
                if (!UseNetCoreServer(webServiceUrl))
                {
    				webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
    				response = QlmWebServiceUtils.soapExtension.CreateActivationKeyWithExpiryDateEx8(webService, authTokenString, config.ConnectionKey, config.PartnerKey,
    					numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion,
    					features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (QlmWebserviceProvider.LicenseModel)licenseModel, productProperties).results;

                }
                else
                {
                    response = QlmProtocolFactory.CreateActivationKeyWithExpiryDateEx8(GetServiceUrl(webServiceUrl),
                                                                                       authTokenString, config.ConnectionKey,
                                                                                       config.PartnerKey, features,
                                                                                       numKeysToCreate, numSeats,
                                                                                       numFloatingSeats,
                                                                                       maintenance, genericLicense,  useMultipleActivationsKey, qlmVersion, 
                                                                                       userData1, affiliateID, vendor, 
                                                                                       expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).results;


                }
			}
			catch (WebException ex)
			{
				response = WebServiceUtils.QlmWebExceptionMessage(this, Resources.CreateActivationKeyEx7Request, ex, webServiceUrl);
			}
		}
	

		#endregion
		
		#region CreateActivationKeyWithExpiryDateEx9
        /// <summary>
        /// Replaces Ex8's maintenance flag with maintenancePlanExpiryDate, a DateTime sent in the
        /// same position on both transports. Apart from that, the argument list matches Ex8's.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            QlmWebService.QlmService webService = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);

                response = string.Empty;
                if (!UseNetCoreServer(webServiceUrl))
                {
    				webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
    				response = QlmWebServiceUtils.soapExtension.CreateActivationKeyWithExpiryDateEx9(webService, authTokenString, config.ConnectionKey, config.PartnerKey,
    					numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, 
    					features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (QlmWebserviceProvider.LicenseModel)licenseModel, productProperties).results;

                }
                else
                {
                    response = QlmProtocolFactory.CreateActivationKeyWithExpiryDateEx9(GetServiceUrl(webServiceUrl),
                                                                                       authTokenString, config.ConnectionKey,
                                                                                       config.PartnerKey, features,
                                                                                       numKeysToCreate, numSeats,
                                                                                       numFloatingSeats,
                                                                                       maintenancePlanExpiryDate, genericLicense, 
                                                                                       useMultipleActivationsKey, qlmVersion, 
                                                                                       userData1, affiliateID, vendor, 
                                                                                       expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).results;


                }
			}
			catch (WebException ex)
			{
				response = WebServiceUtils.QlmWebExceptionMessage(this, Resources.CreateActivationKeyEx7Request, ex, webServiceUrl);
			}
		}
		#endregion


		#region CreateActivationKeyFromArgs
        /// <summary>
        /// Takes every key setting in a single QlmArguments object instead of positional
        /// parameters. Unlike the other methods, neither branch passes config.ConnectionKey or
        /// config.PartnerKey here.
        /// </summary>
        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            // Filled only on the SOAP path, where the library's QlmArguments must first be
            // converted to the proxy's snrArguments type.
            snrArguments snrArgs = null;

            QlmWebService.QlmService webService = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);

                response = string.Empty;
                if (!UseNetCoreServer(webServiceUrl))
                {
    				// The conversion runs before GetService, so a failure in ToArgs stops the call
    				// before any proxy is built.
    				snrArgs = WebServiceUtils.ToArgs(arguments);
    				webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
    				// The reply is read from the response property of the SOAP result.
    				response = QlmWebServiceUtils.soapExtension.CreateActivationKeyFromArgs(webService, authTokenString, snrArgs).response;

                }
                else
                {
                    // Sends the unconverted arguments, with null in the third position, and takes
                    // the return value directly as the response string rather than reading a
                    // property of a result object.
                    response = QlmProtocolFactory.CreateActivationKeyFromArgs(GetServiceUrl(webServiceUrl), authTokenString, null, arguments);

                }
			}
			catch (WebException ex)
			{
                // Uses a label built at run time from the method name and
                // arguments.ToInvariantString(), not a resource string, so the error message shows
                // the argument values that were sent.
                string methodError = "CreateActivationKeyFromArgs: " + arguments.ToInvariantString();
                response = WebServiceUtils.QlmWebExceptionMessage(this, methodError, ex, webServiceUrl);
			}
		}
		#endregion

		#region CreateOrderEx
        /// <summary>
        /// Creates an order rather than keys directly. It has no key count, floating seats or
        /// license model, and orderStatus arrives as a plain int, so no enum cast is applied.
        /// </summary>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion,
                                    string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            QlmWebService.QlmService webService = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                wsUtils.CreateAuthenticatedData(email, webServiceUrl, encryptionEncoding);
                string authTokenString = WebServiceUtils.EncodeValue(wsUtils);

                response = string.Empty;
                if (!UseNetCoreServer(webServiceUrl))
                {
                    // Same SOAP proxy setup as the key-creation methods; only the remote operation
                    // called differs.
                    webService = GetService(webServiceUrl, config.QlmWebServiceUrl, enableSoapExtension);
                    // The SOAP operation called is CreateOrderEx3, and the reply is read from its
                    // response property.
                    response = QlmWebServiceUtils.soapExtension.CreateOrderEx3(webService, authTokenString, config.ConnectionKey, config.PartnerKey, features, numSeats, useMultipleActivationsKey, qlmVersion,
                        vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).response;

                }
                else
                {
                    // vendor is passed after affiliateID here, while the SOAP call passes it
                    // before userData1. Each transport's own parameter order has to be kept.
                    response = QlmProtocolFactory.CreateOrderEx(GetServiceUrl(webServiceUrl),
                                                                                       authTokenString, config.ConnectionKey,
                                                                                       config.PartnerKey, features,
                                                                                       numSeats, 
                                                                                       useMultipleActivationsKey, qlmVersion, 
                                                                                       userData1, affiliateID, vendor, 
                                                                                       expiryDate, expiryDuration, orderID, orderStatus).response;

                }
			}
			catch (WebException ex)
			{
				// Uses the order-request resource label rather than the activation-key label used
				// by the other overloads, so error text identifies an order request.
				response = WebServiceUtils.QlmWebExceptionMessage(this, Resources.CreateOrderRequest, ex, webServiceUrl);
			}
		}
		#endregion
	}
	#endregion
	#endregion
}
