using System;
using System.Net;
using System.Runtime.InteropServices;
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Create an Activation Key with expiry date using the settings in the specified QlmLicenseKeyside.dll
        /// This function uses secure HTTPS connections to the QLM server
        /// </summary>
        /// <param name="webServiceUrl">URL of QLM Webservice.</param>
        /// <param name="email">Email address of valid user in your Quality License Manager License Management System</param>
        /// <param name="features">Features contained in the license. This is a comma-separated string i.e. "1,4,15". Can also include a quantity of each feature i.e "1(3),4(10),15"</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of computers to activate key on</param>
        /// <param name="numFloatingSeats">Number of floating client computers using floating key</param>
        /// <param name="useMultipleActivationsKey">if true, create a key that can be activated more than once (can be used on multiple computers)</param>
        /// <param name="qlmVersion">String stored in the license to identify the version of your product ie '1.0-LIVE'</param>
        /// <param name="vendor">String stored in the license to identify the vendor of the product ie 'Acme Software'</param>
        /// <param name="userData1">Value stored in the activation key in UserData1</param>
        /// <param name="affiliateID">If you are using affiliates you can pass this to the server, and it gets embedded in the activation key</param>
        /// <param name="expiryDate">Date the license expires. Use Convert.ToDateTime(null) to produce a MaxValue date (License with no expiry date)</param>
        /// <param name="expiryDuration">How many days in future the license should expire (Used if ExpiryDate is null)</param>
        /// <param name="genericLicense">If available, creates a key that can generically be used by anyone</param>
        /// <param name="response">QLM Response from server</param>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats,
                                                         int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                         string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
        {
            // The out parameter is set first so that it holds an empty string, not an unassigned
            // value, if a later step throws something other than a WebException.
            response = String.Empty;
            // A fresh utility object is made on every call and stored in the shared field, so
            // concurrent calls on one instance replace each other's wsUtils.
            wsUtils = new QlmWebServiceUtils();
            // The service URL is configured before the credentials are read and before the netcore
            // check, and the same order is kept in every method here.
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                // The password is derived from the email and the instance's encryptionEncoding,
                // not supplied by the caller. Both server paths send this derived value.
                string password = wsUtils.GetCredentials(email, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Feature IDs travel here as a comma-separated string such as "1(3),4(10),15",
                    // where the number in brackets is a quantity. The license model enum is sent
                    // as its int value.
                    response = wsUtils.CreateActivationKeyWithExpiryDateEx4(GetUrl(webServiceUrl), email, password, enableSoapExtension, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
                }
                else
                {
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // The SOAP reply is a wrapper object, and only its response field is returned
                    // to the caller.
                    response = service.CreateActivationKeyWithExpiryDateEx4(QlmWebServiceUtils.soapExtension, email, password, enableSoapExtension, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).response;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }

        /// <summary>
        /// Create an Activation Key with expiry date using the settings in the specified QlmLicenseKeyside.dll
        /// This function uses secure HTTPS connections to the QLM server
        /// </summary>
        /// <param name="webServiceUrl">URL of QLM Webservice.</param>
        /// <param name="email">Email address of valid user in your Quality License Manager License Management System</param>
        /// <param name="features">List of licensed feature IDs</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of computers to activate key on</param>
        /// <param name="numFloatingSeats">Number of floating client computers using floating key</param>
        /// <param name="useMultipleActivationsKey">if true, create a key that can be activated more than once (can be used on multiple computers)</param>
        /// <param name="qlmVersion">String stored in the license to identify the version of your product ie '1.0-LIVE'</param>
        /// <param name="vendor">String stored in the license to identify the vendor of the product ie 'Acme Software'</param>
        /// <param name="userData1">Value stored in the activation key in UserData1</param>
        /// <param name="affiliateID">If you are using affiliates you can pass this to the server, and it gets embedded in the activation key</param>
        /// <param name="expiryDate">Date the license expires. Use Convert.ToDateTime(null) to produce a MaxValue date (License with no expiry date)</param>
        /// <param name="expiryDuration">How many days in future the license should expire (Used if ExpiryDate is null)</param>
        /// <param name="genericLicense">If available, creates a key that can generically be used by anyone</param>
        /// <param name="comment">Optional comments for the order</param>
        /// <param name="response">QLM Response from server</param>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats,
                                                         int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                         string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, 
                                                         string comment, out string response)
        {
            response = String.Empty;
            wsUtils = new QlmWebServiceUtils();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                string password = wsUtils.GetCredentials(email, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex5 takes features as an int array, and the argument order differs from Ex4:
                    // the counts and flags come before qlmVersion, and vendor is never sent. An
                    // empty order ID and a status of -1 are passed.
                    response = wsUtils.CreateActivationKeyWithExpiryDateEx5(GetUrl(webServiceUrl), email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, String.Empty, -1, comment, (int)licenseModel);
                }
                else
                {
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // On the SOAP path this call also sends -1 as the order status and an empty
                    // order ID.
                    response = service.CreateActivationKeyWithExpiryDateEx5(QlmWebServiceUtils.soapExtension, email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, String.Empty, -1, comment, (int)licenseModel).results;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }

        /// <summary>
        /// Create an Activation Key with expiry date using the settings in the specified QlmLicenseKeyside.dll
        /// This function uses secure HTTPS connections to the QLM server
        /// </summary>
        /// <param name="webServiceUrl">URL of QLM Webservice.</param>
        /// <param name="email">Email address of valid user in your Quality License Manager License Management System</param>
        /// <param name="features">List of licensed feature IDs</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of computers to activate key on</param>
        /// <param name="numFloatingSeats">Number of floating client computers using floating key</param>
        /// <param name="useMultipleActivationsKey">if true, create a key that can be activated more than once (can be used on multiple computers)</param>
        /// <param name="qlmVersion">String stored in the license to identify the version of your product ie '1.0-LIVE'</param>
        /// <param name="vendor">String stored in the license to identify the vendor of the product ie 'Acme Software'</param>
        /// <param name="userData1">Value stored in the activation key in UserData1</param>
        /// <param name="affiliateID">If you are using affiliates you can pass this to the server, and it gets embedded in the activation key</param>
        /// <param name="expiryDate">Date the license expires. Use Convert.ToDateTime(null) to produce a MaxValue date (License with no expiry date)</param>
        /// <param name="expiryDuration">How many days in future the license should expire (Used if ExpiryDate is null)</param>
        /// <param name="genericLicense">If available, creates a key that can generically be used by anyone</param>
        /// <param name="comment">Optional comments for the order</param>
        /// <param name="orderStatus">Order status. 0 for Pending, 1 for Completed</param>
        /// <param name="response">QLM Response from server</param>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats,
                                                         int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                         string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                                         bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, 
                                                         EOrderStatus orderStatus, out string response)
        {
            response = String.Empty;
            wsUtils = new QlmWebServiceUtils();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                string password = wsUtils.GetCredentials(email, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex6 reuses the netcore Ex5 call, passing the caller's orderStatus cast to
                    // int and an empty order ID so the server generates one.
                    response = wsUtils.CreateActivationKeyWithExpiryDateEx5(GetUrl(webServiceUrl), email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, String.Empty, (int)orderStatus, comment, (int)licenseModel);
                }
                else
                {
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // On the SOAP path the caller's orderStatus is not forwarded: -1 is sent in
                    // its place, so only the netcore path above carries the requested status.
                    response = service.CreateActivationKeyWithExpiryDateEx5(QlmWebServiceUtils.soapExtension, email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, String.Empty, -1, comment, (int)licenseModel).results;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }

        /// <summary>
        /// Create an Activation Key with expiry date using the settings in the specified QlmLicenseKeyside.dll
        /// This function uses secure HTTPS connections to the QLM server
        /// </summary>
        /// <param name="webServiceUrl">URL of QLM Webservice.</param>
        /// <param name="email">Email address of valid user in your Quality License Manager License Management System</param>
        /// <param name="features">List of licensed feature IDs</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of computers to activate key on</param>
        /// <param name="numFloatingSeats">Number of floating client computers using floating key</param>
        /// <param name="useMultipleActivationsKey">if true, create a key that can be activated more than once (can be used on multiple computers)</param>
        /// <param name="qlmVersion">String stored in the license to identify the version of your product ie '1.0-LIVE'</param>
        /// <param name="vendor">String stored in the license to identify the vendor of the product ie 'Acme Software'</param>
        /// <param name="userData1">Value stored in the activation key in UserData1</param>
        /// <param name="affiliateID">If you are using affiliates you can pass this to the server, and it gets embedded in the activation key</param>
        /// <param name="expiryDate">Date the license expires. Use Convert.ToDateTime(null) to produce a MaxValue date (License with no expiry date)</param>
        /// <param name="expiryDuration">How many days in future the license should expire (Used if ExpiryDate is null)</param>
        /// <param name="genericLicense">If available, creates a key that can generically be used by anyone</param>
        /// <param name="comment">Optional comments for the order</param>
        /// <param name="orderStatus">Order status. 0 for Pending, 1 for Completed</param>
        /// <param name="response">QLM Response from server</param>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats,
                                                         int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                         string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, 
                                                         bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, 
                                                         string productProperties, out string response)
        {
            // Ex7 is Ex8 with an empty orderID, which leaves the server to generate the order ID.
            // Any change to request handling belongs in Ex8.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats,
                                                 numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                                 userData1, affiliateID, expiryDate, expiryDuration, maintenance, 
                                                 genericLicense, licenseModel, comment, orderStatus, productProperties, String.Empty, out response);
        }

        /// <summary>
        /// The choice rests only on a substring of the resolved address: any URL from GetUrl that
        /// contains "netcore" goes to the newer server interface, and every other URL goes to the
        /// SOAP service. Renaming the server path therefore changes which protocol every method in
        /// this class uses.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            return GetUrl(webServiceUrl).Contains("netcore");
        }

        /// <summary>
        /// Create an Activation Key with expiry date using the settings in the specified QlmLicenseKeyside.dll
        /// This function uses secure HTTPS connections to the QLM server
        /// </summary>
        /// <param name="webServiceUrl">URL of QLM Webservice.</param>
        /// <param name="email">Email address of valid user in your Quality License Manager License Management System</param>
        /// <param name="features">List of licensed feature IDs</param>
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of computers to activate key on</param>
        /// <param name="numFloatingSeats">Number of floating client computers using floating key</param>
        /// <param name="useMultipleActivationsKey">if true, create a key that can be activated more than once (can be used on multiple computers)</param>
        /// <param name="qlmVersion">String stored in the license to identify the version of your product ie '1.0-LIVE'</param>
        /// <param name="vendor">String stored in the license to identify the vendor of the product ie 'Acme Software'</param>
        /// <param name="userData1">Value stored in the activation key in UserData1</param>
        /// <param name="affiliateID">If you are using affiliates you can pass this to the server, and it gets embedded in the activation key</param>
        /// <param name="expiryDate">Date the license expires. Use Convert.ToDateTime(null) to produce a MaxValue date (License with no expiry date)</param>
        /// <param name="expiryDuration">How many days in future the license should expire (Used if ExpiryDate is null)</param>
        /// <param name="genericLicense">If available, creates a key that can generically be used by anyone</param>
        /// <param name="comment">Optional comments for the order</param>
        /// <param name="orderStatus">Order status. 0 for Pending, 1 for Completed</param>
        /// <param name="orderID">Optional orderID parameter. Leave blank to get server to generate orderID</param>
        /// <param name="response">QLM Response from server</param>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats,
                                                         int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                         string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance,
                                                         bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus,
                                                         string productProperties, string orderID, out string response)
        {
            response = String.Empty;
            wsUtils = new QlmWebServiceUtils();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                string password = wsUtils.GetCredentials(email, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex8 is the full form. The caller's orderID, which may be blank so the server
                    // can generate one, and the caller's orderStatus are sent on both paths
                    // together with productProperties.
                    response = wsUtils.CreateActivationKeyWithExpiryDateEx6(GetUrl(webServiceUrl), email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                }
                else
                {
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // Unlike Ex5 and Ex6, the SOAP path here forwards the real orderID and
                    // orderStatus, so both paths behave alike.
                    response = service.CreateActivationKeyWithExpiryDateEx6(QlmWebServiceUtils.soapExtension, email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).results;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }

        /// <summary>
        /// Same flow as Ex8, except that maintenance is given as a plan expiry date instead of a
        /// bool. It is passed in the same position to the Ex6 server calls, so those calls must
        /// have an overload that accepts a DateTime there.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats,
                                                         int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                                                         string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate,
                                                         bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus,
                                                         string productProperties, string orderID, out string response)
        {
            response = String.Empty;
            wsUtils = new QlmWebServiceUtils();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                string password = wsUtils.GetCredentials(email, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = wsUtils.CreateActivationKeyWithExpiryDateEx6(GetUrl(webServiceUrl), email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                }
                else
                {
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // The SOAP result is read from the results field, as in the Ex5 and Ex6 SOAP
                    // calls, rather than from response.
                    response = service.CreateActivationKeyWithExpiryDateEx6(QlmWebServiceUtils.soapExtension, email, password, enableSoapExtension, numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).results;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }

        /// <summary>
        /// Creates a key from one argument bundle instead of a long parameter list. Unlike the
        /// other methods, the netcore call here receives no enableSoapExtension flag.
        /// </summary>
        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            response = String.Empty;
            wsUtils = new QlmWebServiceUtils();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                String password = wsUtils.GetCredentials(email, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = wsUtils.CreateActivationKeyFromArgs(GetUrl(webServiceUrl), email, password, arguments);
                }
                else
                {
                    // The SOAP proxy has its own QlmArguments type, so the caller's arguments are
                    // converted before the call. The netcore path above takes the library's type
                    // directly.
                    QlmAspService.QlmArguments args = QlmArguments.Convert(arguments);
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    response = service.CreateActivationKeyFromArgs(QlmWebServiceUtils.soapExtension, email, password, args).response;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }

        /// <summary>
        /// Create a sales order using the specified QlmLicenseKeyside.dll
        /// This function uses secure HTTPS connections to the QLM server
        /// </summary>
        /// <param name="webServiceUrl">URL of QLM  Webservice.</param>
        /// <param name="email">Email address of valid user in your Quality License Manager License Management System</param>
        /// <param name="features">Optional list of licensed feature IDs</param>
        /// <param name="numSeats">Number of computer key can be activated on</param>
        /// <param name="useMultipleActivationsKey">if true, create a key that can be activated more than once (can be used on multiple computers)</param>
        /// <param name="qlmVersion">String stored in the license to identify the version of your product ie '1.0-LIVE'</param>
        /// <param name="vendor">String stored in the license to identify the vendor of the product ie 'Acme Software'</param>
        /// <param name="userData1">Value stored in the activation key in UserData1</param>
        /// <param name="affiliateID">If you are using affiliates you can pass this to the server, and it gets embedded in the activation key</param>
        /// <param name="expiryDate">Date the license expires. Use Convert.ToDateTime(null) to produce a MaxValue date (License with no expiry date)</param>
        /// <param name="expiryDuration">How many days in future the license should expire (Used if ExpiryDate is null)</param>
        /// <param name="orderID">Specify an existing orderID</param>
        /// <param name="orderStatus">Specify the new order status. 0 = Pending, 1 = Completed</param>
        /// <param name="response">Returns a string, containing the Key, OrderID and Status separated by '::'</param>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey,
                                          string qlmVersion, string vendor, string userData1, string affiliateID,
                                          DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            response = String.Empty;
            wsUtils = new QlmWebServiceUtils();
            ConfigureServiceUrl(webServiceUrl);
            try
            {
                string password = wsUtils.GetCredentials(email, encryptionEncoding);
                // The order ID and status are sent as given. According to the doc comment, a
                // status of 0 means Pending and 1 means Completed, and the reply joins the Key,
                // OrderID and Status with "::".
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = wsUtils.CreateOrderEx(GetUrl(webServiceUrl), email, password, enableSoapExtension, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
                }
                else
                {
                    QlmService service = GetQlmService(webServiceUrl, GetProxy(), enableSoapExtension);
                    // The SOAP reply for an order is read from the response field, not from
                    // results.
                    response = service.CreateOrderEx(QlmWebServiceUtils.soapExtension, email, password, enableSoapExtension, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).response;
                }
            }
            catch (WebException wex) { response = HandleWebException(wex, webServiceUrl); }
            return;
        }
    }
}
