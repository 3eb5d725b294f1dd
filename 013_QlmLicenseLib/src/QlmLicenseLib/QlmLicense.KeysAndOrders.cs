/*
 * Asks a remote license server to create activation keys or orders. Every method except the Ex7
 * wrapper runs the same sequence. It validates object state and checks that the method is enabled
 * for the URL, then encrypts the email. It then picks a transport: a service URL containing
 * "/qlm.svc" goes to a matching NetCore helper, and any other URL goes through a SOAP client whose
 * async call is blocked on with Result. Only WebException is caught, and it is turned into a
 * message in the response out parameter, so other exceptions reach the caller.
 */
using System;
using System.Reflection;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense
{
    #region Member-Functions

    /// <summary>
    /// Only version of the key creation call that takes features as a string and reads the reply
    /// from the SOAP result's response field. The later versions take an int array and read the
    /// results field.
    /// </summary>
    public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
    {
#pragma warning disable CS0612, CS0618
        // Created only on the SOAP branch. It stays null when the NetCore path is taken.
        QlmWebService.QlmService service = null;

        // Assigned before anything else, so the out parameter is empty unless a later step
        // overwrites it.
        response = string.Empty;
        // These checks run outside the try block, so any exception they throw goes straight to the
        // caller and is not converted into a response message.
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            // The email is encrypted with the key from wsUtils and the configured encoding before
            // the transport is chosen, so both paths receive the encrypted form and never the
            // plain address.
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            // Transport selection depends only on the resolved service URL; see UseNetCoreServer.
            if (UseNetCoreServer(webServiceUrl))
            {
                // The NetCore helper is given the URL resolved by GetServiceUrl, and the license
                // model enum is sent as its integer value.
                response = NetCoreCreateActivationKeyWithExpiryDateEx4(GetServiceUrl(webServiceUrl), encEmail, GetAuthID(), GetAccount(), GetProduct(), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
            }
            else
            {
                // The SOAP client is built from the raw webServiceUrl together with the configured
                // proxy and the soap extension flag.
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // Result blocks the calling thread until the SOAP call completes, which keeps this
                // method synchronous.
                response = service.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension, encEmail, GetAuthID(), GetAccount(), GetProduct(), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).Result.response;
            }
        }
        catch (System.Net.WebException exception)
        {
            // The current method's metadata is passed along so the generated message can name the
            // operation that failed.
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }

    /// <summary>
    /// Takes features as an int array and adds a comment. The order status always goes to the
    /// server as -1, whatever the caller intended.
    /// </summary>
    public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
    {
#pragma warning disable CS0612, CS0618
        QlmWebService.QlmService service = null;

        response = string.Empty;
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            // Encrypted the same way as in the other create methods, before either transport is
            // used.
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // The newer path sends an empty order ID and -1 as the order status.
                response = NetCoreCreateActivationKeyWithExpiryDateEx5(GetServiceUrl(webServiceUrl), encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel);
            }
            else
            {
                // On this path an empty order ID and -1 are passed as well, so both transports
                // send the same order fields.
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // The key text is read from the results field of the SOAP reply.
                response = service.CreateActivationKeyWithExpiryDateEx5Async(QlmWebServiceUtils.soapExtension, encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
            }
        }
        catch (System.Net.WebException exception)
        {
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }

    /// <summary>
    /// Same as Ex5 but with an EOrderStatus parameter. Both transports call the Ex5 server
    /// operation.
    /// </summary>
    public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out string response)
    {
#pragma warning disable CS0612, CS0618
        QlmWebService.QlmService service = null;

        response = string.Empty;
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // On the NetCore path the caller's orderStatus is forwarded as its integer value,
                // and the order ID is still empty.
                response = NetCoreCreateActivationKeyWithExpiryDateEx5(GetServiceUrl(webServiceUrl), encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
            }
            else
            {
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // Same Ex5 SOAP operation as above, with an empty order ID.
                response = service.CreateActivationKeyWithExpiryDateEx5Async(QlmWebServiceUtils.soapExtension, encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
            }
        }
        catch (System.Net.WebException exception)
        {
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }

    /// <summary>
    /// Wrapper with no logic of its own that calls Ex8 with an empty order ID. State validation,
    /// the method-enabled check and exception handling all happen inside Ex8.
    /// </summary>
    public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, out string response)
    {
        CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
    }

    public bool UseNetCoreServer(string webServiceUrl)
    {
        // The test runs on the URL returned by GetServiceUrl, not on the raw argument.
        string serviceUrl = GetServiceUrl(webServiceUrl);
        bool isNetCoreServer = serviceUrl.Contains("/qlm.svc");
        return isNetCoreServer;
    }

    /// <summary>
    /// First version that forwards the caller's orderID and productProperties. On both transports
    /// the order status is sent as the integer value of the enum.
    /// </summary>
    public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
    {
#pragma warning disable CS0612, CS0618
        QlmWebService.QlmService service = null;

        response = string.Empty;
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            // Encrypted before branching, as in the other methods.
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // The NetCore Ex8 helper also receives productProperties after the license model.
                response = NetCoreCreateActivationKeyWithExpiryDateEx8(GetServiceUrl(webServiceUrl), encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
            }
            else
            {
                // A new SOAP client is created on each call and not kept on the instance.
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // Parameter order matches the NetCore call: orderID and the status come after
                // expiryDuration, and productProperties comes last.
                response = service.CreateActivationKeyWithExpiryDateEx8Async(QlmWebServiceUtils.soapExtension, encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;
            }
        }
        catch (System.Net.WebException exception)
        {
            // Only transport failures end up here, and the message is returned in place of a key.
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }

    /// <summary>
    /// Replaces Ex8's maintenance flag with maintenancePlanExpiryDate, a DateTime passed to the
    /// server in the same position. All other arguments keep their Ex8 order.
    /// </summary>
    public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate,
    bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
    {
#pragma warning disable CS0612, CS0618
        QlmWebService.QlmService service = null;

        // Empty until a transport call or the WebException handler assigns it.
        response = string.Empty;
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            // Encryption uses the same key and encoding as the other methods.
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // The NetCore Ex9 helper is given the maintenance expiry date where Ex8 passed the
                // boolean.
                response = NetCoreCreateActivationKeyWithExpiryDateEx9(GetServiceUrl(webServiceUrl), encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
            }
            else
            {
                // Built only when the resolved URL does not contain "/qlm.svc".
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // The reply is read from the results field, as in Ex5 through Ex8.
                response = service.CreateActivationKeyWithExpiryDateEx9Async(QlmWebServiceUtils.soapExtension, encEmail, GetAuthID(), GetAccount(), GetProduct(), numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;
            }
        }
        catch (System.Net.WebException exception)
        {
            // Converted the same way as the other create methods.
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }


    /// <summary>
    /// Create activation key
    /// </summary>
    /// <param name="webServiceUrl">QLM webservice URL</param>
    /// <param name="email">User email</param>
    /// <param name="arguments">QLM arguments</param>
    /// <param name="response">Response</param>
    public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
    {
#pragma warning disable CS0612, CS0618
        // Filled only on the SOAP branch. The NetCore helper receives the library's own
        // QlmArguments object unchanged.
        QlmAspService.QlmArguments serviceArguments = null;

        QlmWebService.QlmService service = null;

        // Set before validation so the out parameter has a value on every normal return.
        response = string.Empty;
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            // Only the email is encrypted here. The values in arguments are passed on as given.
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // Authorization, account and product are not added on this path. The helper gets
                // only the resolved URL, the encrypted email and the arguments object.
                response = NetCoreCreateActivationKeyFromArgs(GetServiceUrl(webServiceUrl), encEmail, arguments);
            }
            else
            {
                // The library's arguments type is converted to the SOAP service's own QlmArguments
                // type before the call. This conversion is needed only for the SOAP transport.
                serviceArguments = arguments.ToServiceArguments();
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // The reply is read from the response field of the SOAP result.
                response = service.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension, encEmail, serviceArguments).Result.response;
            }
        }
        catch (System.Net.WebException exception)
        {
            // The message is built from the raw webServiceUrl, as in the other methods.
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }


    /// <summary>
    /// Create Order
    /// </summary>
    /// <param name="webServiceUrl">QLM webservice URL</param>
    /// <param name="email">User email</param>
    /// <param name="features">Features to generate key for</param>
    /// <param name="numSeats">Max number of seats tied to the key</param>
    /// <param name="useMultipleActivationsKey">True to use a multiple activations key</param>
    /// <param name="qlmVersion">Vendor QLM version required for this key, format major.minor.build</param>
    /// <param name="vendor">Vendor</param>
    /// <param name="userData1">User data 1</param>
    /// <param name="affiliateID">Affiliate ID</param>
    /// <param name="expiryDate">Expiry date for the key if any</param>
    /// <param name="expiryDuration">Expiry duration since activation for the key if any</param>
    /// <param name="orderID">External ID for the order this key is created for</param>
    /// <param name="orderStatus">Order processing status</param>
    /// <param name="response">Response</param>
    public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
    {
#pragma warning disable CS0612, CS0618
        // Used only when the URL does not select the NetCore transport.
        QlmWebService.QlmService service = null;

        // Empty on entry and overwritten by the server reply or by an error message.
        response = string.Empty;
        ValidateState();
        CheckMethodEnabled(webServiceUrl);

        try
        {
            // Encrypted with the same key and encoding used for key creation.
            string encEmail = wsUtils.Encrypt(email, wsUtils.GetQLMKey(), encryptionEncoding);

            if (UseNetCoreServer(webServiceUrl))
            {
                // Unlike the key creation methods, orderStatus is a plain int here and is passed
                // through without any cast.
                response = NetCoreCreateOrder(GetServiceUrl(webServiceUrl), encEmail, GetAuthID(), GetAccount(), GetProduct(), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
            }
            else
            {
                // Same SOAP client construction as the other methods, using the proxy and soap
                // extension setting.
                service = GetService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                // The reply is read from the response field, as in Ex4 and
                // CreateActivationKeyFromArgs.
                response = service.CreateOrderExAsync(QlmWebServiceUtils.soapExtension, encEmail, GetAuthID(), GetAccount(), GetProduct(), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).Result.response;
            }
        }
        catch (System.Net.WebException exception)
        {
            // Any other exception, including a failure wrapped by Result, is not caught here and
            // reaches the caller.
            response = WebException2Msg(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
        }

#pragma warning restore
    }

    #endregion
}
