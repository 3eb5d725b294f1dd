using System;
using System.ComponentModel;
using System.Net;

using QlmLicenseLib.QlmWebService;

using QlmAspService;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
         #region Create License API Method
        /// <summary>
        /// Creates an activation keys .
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="numFloatingSeats">Number of floating seats.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="maintenance">TRUE(1) to create a maintenance plan.</param>
        /// <param name="genericLicense">TRUE(1) to disable validation of this key by license collision detection system.</param>
        /// <param name="licenseModel">The license model to create license for : Concurrent License = 0/Per Device License = 1</param>
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl,
                string email, string features, int numKeysToCreate, int numSeats,
                int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
        {
            // The out value is set before anything else runs. StartSession and SetWebServiceUrl
            // run outside the try, so a WebException they throw is not turned into a message here
            // and reaches the caller.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                // The server gets the email and the library password combined through
                // wsUtils.Security with the configured encoding. Only this string is passed as the
                // user, never the raw email, so both servers must accept the same encoded form.
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);

                // The choice of server depends only on the URL text. The same method can reach
                // either back end without the caller knowing which one it is.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The NetCore call takes the converted URL, while the SOAP branch below keeps
                    // the original one. Both branches send the product ID and major and minor
                    // version from this instance, not from the arguments.
                    response = CreateActivationKeyWithExpiryDateEx4NetCore(ToNetCoreUrl(webServiceUrl), user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                            qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration,
                            maintenance,
                            genericLicense, (int)licenseModel);
                }
                else // try the SOAP API
                {
                    // A new service proxy is built on every call, using the current proxy settings
                    // and the soapExtension flag. Changes to those settings take effect on the
                    // next request.
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // The licence model enum goes over the wire as its integer value. Renumbering
                    // ELicenseModel would change what the server receives. The text comes from the
                    // response field of the SOAP result.
                    response = service.CreateActivationKeyWithExpiryDateEx4(
                            QlmWebServiceUtils.soapExtension, user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                            qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration,
                            maintenance,
                            genericLicense, (int)licenseModel).response;
                }
            }
            catch (WebException we)
            {
                // Only WebException is turned into a readable message. Any other exception, from
                // either branch, still reaches the caller with response left empty.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);
            }
        }
        /// <summary>
        /// Creates an activation keys .
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="numFloatingSeats">Number of floating seats.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="maintenance">TRUE(1) to create a maintenance plan.</param>
        /// <param name="genericLicense">TRUE(1) to disable validation of this key by license collision detection system.</param>
        /// <param name="licenseModel">The license model to create license for : Concurrent License = 0/Per Device License = 1</param>
        /// <param name="comment">additional information</param>
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl,
                string email, int[] features, int numKeysToCreate, int numSeats,
                int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel,
                string comment, out string response)
        {
            // Same order as the other overloads: clear the result, then start the session, then
            // set the URL, and only then try the request.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);
                // From this overload on, features are an int array rather than a string. The
                // vendor argument is accepted but not passed to either server.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The empty string fills the order ID slot and -1 fills the order status slot,
                    // as in the SOAP branch below.
                    response = CreateActivationKeyWithExpiryDateEx5NetCore(ToNetCoreUrl(webServiceUrl), user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment,
                            (int)licenseModel);
                }
                else // try the SOAP API
                {
                    // The proxy settings and soapExtension flag are read again here for each
                    // request.
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // This SOAP call returns its text in the results field, not the response field
                    // used by the Ex4 call.
                    response = service.CreateActivationKeyWithExpiryDateEx5(
                            QlmWebServiceUtils.soapExtension, user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment,
                            (int)licenseModel).results;
                }
            }
            catch (WebException we)
            {
                // A network failure gives a message built from the resource manager and the URL
                // that failed, not an empty string.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);

            }
        }
        /// <summary>
        /// Creates an activation keys .
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="numFloatingSeats">Number of floating seats.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="maintenance">TRUE(1) to create a maintenance plan.</param>
        /// <param name="genericLicense">TRUE(1) to disable validation of this key by license collision detection system.</param>
        /// <param name="licenseModel">The license model to create license for : Concurrent License = 0/Per Device License = 1</param>
        /// <param name="comment">additional information</param>
        /// <param name="orderStatus">The new order status</param>
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl,
                string email, int[] features, int numKeysToCreate, int numSeats,
                int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel,
                string comment, EOrderStatus orderStatus, out string response)
        {
            // Ex6 adds an order status on top of Ex5, with otherwise the same argument order.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);
                // Both branches reuse the Ex5 server calls. Only the order status argument differs
                // from Ex5.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // On the NetCore server the caller's order status is sent as its integer
                    // value, with an empty order ID.
                    response = CreateActivationKeyWithExpiryDateEx5NetCore(ToNetCoreUrl(webServiceUrl), user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment,
                            (int)licenseModel);
                }
                else // try the SOAP API
                {
                    // The service proxy is built fresh for this request.
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // The SOAP branch calls the Ex5 service method with -1 in the status slot, so
                    // orderStatus is not sent on this path.
                    response = service.CreateActivationKeyWithExpiryDateEx5(
                            QlmWebServiceUtils.soapExtension, user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment,
                            (int)licenseModel).results;
                }
            }
            catch (WebException we)
            {
                // The failing URL is passed along so the message can name the server that could
                // not be reached.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);
            }
        }
        /// <summary>
        /// Creates an activation keys .
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="numFloatingSeats">Number of floating seats.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="maintenance">TRUE(1) to create a maintenance plan.</param>
        /// <param name="genericLicense">TRUE(1) to disable validation of this key by license collision detection system.</param>
        /// <param name="licenseModel">The license model to create license for : Concurrent License = 0/Per Device License = 1</param>
        /// <param name="comment">additional information</param>
        /// <param name="orderStatus">The new order status</param>
        /// <param name="productProperties">additional properties sent as XML string</param>
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl,
                string email, int[] features, int numKeysToCreate, int numSeats,
                int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel,
                string comment, EOrderStatus orderStatus, string productProperties, out string response)
        {
            // Ex7 is Ex8 with an empty order ID. All session setup, server choice and error
            // handling happen in Ex8.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate,
                    numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor,
                    userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense,
                    licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
        }
        /// <summary>
        /// Indicates if webserviceUrl is a reference to the .NET CORE server.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            // The address is converted before it is tested, so URLs that ToNetCoreUrl rewrites are
            // judged in their rewritten form.
            string newUrl = ToNetCoreUrl(webServiceUrl);
            bool useNetCore = (newUrl.Contains("://generatelicense") ? true : false);

            return useNetCore;
        }
        /// <summary>
        /// Creates an activation keys .
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="numFloatingSeats">Number of floating seats.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="maintenance">TRUE(1) to create a maintenance plan.</param>
        /// <param name="genericLicense">TRUE(1) to disable validation of this key by license collision detection system.</param>
        /// <param name="licenseModel">The license model to create license for : Concurrent License = 0/Per Device License = 1</param>
        /// <param name="comment">additional information</param>
        /// <param name="orderStatus">The new order status</param>
        /// <param name="productProperties">additional properties sent as XML string</param>
        /// <param name="orderID">The Order ID used in this new license.</param>
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl,
                string email, int[] features, int numKeysToCreate, int numSeats,
                int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel,
                string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            // Ex8 is the full form that Ex7 forwards to, so changes here also affect Ex7 callers.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);

                // From Ex8 on, both branches send the order ID, order status and product
                // properties. The two paths receive the same values.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // This calls the Ex6 NetCore method, one version number below this overload's
                    // name. The product properties string is passed through unchanged as the last
                    // argument.
                    response = CreateActivationKeyWithExpiryDateEx6NetCore(ToNetCoreUrl(webServiceUrl), user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment,
                            (int)licenseModel, productProperties);
                }
                else // try the SOAP API
                {
                    // The SOAP proxy is built with the original, unconverted URL.
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // On the SOAP side this maps to the Ex6 service method, and its text is read
                    // from the results field.
                    response = service.CreateActivationKeyWithExpiryDateEx6(
                            QlmWebServiceUtils.soapExtension, user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenance,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment,
                            (int)licenseModel, productProperties).results;
                }

            }
            catch (WebException we)
            {
                // Only WebException is handled here. A fault raised in another form leaves
                // response empty and propagates.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);
            }
        }
        /// <summary>
        /// Creates an activation keys .
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numKeysToCreate">Number of keys to create</param>
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="numFloatingSeats">Number of floating seats.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="maintenancePlanExpiryDate">The maintenance plan expiry date.</param>
        /// <param name="genericLicense">TRUE(1) to disable validation of this key by license collision detection system.</param>
        /// <param name="licenseModel">The license model to create license for : Concurrent License = 0/Per Device License = 1</param>
        /// <param name="comment">additional information</param>
        /// <param name="orderStatus">The new order status</param>
        /// <param name="productProperties">additional properties sent as XML string</param>
        /// <param name="orderID">The Order ID used in this new license.</param>
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl,
                string email, int[] features, int numKeysToCreate, int numSeats,
                int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor,
                string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel,
                string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            // Ex9 replaces the maintenance flag with a maintenance plan expiry date. The rest of
            // the argument order matches Ex8.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);
                // The server is chosen by the same URL test as every other overload.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The expiry date takes the slot that held the maintenance bool in earlier
                    // versions. This maps to the Ex7 NetCore method.
                    response = CreateActivationKeyWithExpiryDateEx7NetCore(ToNetCoreUrl(webServiceUrl), user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment,
                            (int)licenseModel, productProperties);
                }
                else // try the SOAP API
                {
                    // A new SOAP proxy is built for this request.
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // This maps to the Ex7 SOAP method, and the result is read from results.
                    response = service.CreateActivationKeyWithExpiryDateEx7(
                            QlmWebServiceUtils.soapExtension, user,
                            this.ProductID, this.MajorVersion, this.MinorVersion,
                            numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate,
                            genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1,
                            affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment,
                            (int)licenseModel, productProperties).results;
                }
            }
            catch (WebException we)
            {
                // A network failure becomes a readable message, and other exceptions propagate.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);
            }
        }
        /// <summary>
        /// Create an activation key using QlmArguments class.
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="arguments">the arguments of license.</param>	
        /// <param name="response">out message from API</param>
        public void CreateActivationKeyFromArgs(string webServiceUrl,
           string email, QlmArguments arguments,
           out string response)
        {
            // This overload takes all licence settings from the QlmArguments object instead of
            // separate parameters. Product and version come from there, not from this instance.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The NetCore path takes the library's own QlmArguments type directly, without
                    // conversion.
                    response = CreateActivationKeyFromArgsNetCore(ToNetCoreUrl(webServiceUrl), user, arguments);
                }
                else // try the SOAP API
                {
                    // The SOAP proxy expects its own QlmArguments type, so the object is converted
                    // before the call. Only the SOAP path pays for this conversion.
                    QlmAspService.QlmArguments args = convertArgument(arguments);
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // This SOAP result returns its text in the response field.
                    response = service.CreateActivationKeyFromArgs(
                            QlmWebServiceUtils.soapExtension, user, args).response;
                }
            }
            catch (WebException we)
            {
                // The same WebException-to-message handling as the other overloads.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);
            }
        }
        /// <summary>
        /// Create an order only (no license keys are created).  
        /// </summary>
        /// <param name="webServiceUrl">qlmlicense Soap Webservices URL.</param>
        /// <param name="email">email to send the response to.</param>
        /// <param name="features">the features.</param>	
        /// <param name="numSeats">Number of seats to create.</param>
        /// <param name="useMultipleActivationsKey">TRUE(1) to force creation of key that can be reused by the
        /// the user</param>
        /// <param name="qlmVersion">The QLM Version for license created.</param>
        /// <param name="vendor">The Vendor for license created.</param>
        /// <param name="userData1">User Data.</param>
        /// <param name="affiliateID">The license affiliate code.</param>
        /// <param name="expiryDate">The expiry date of license (valid only if expiryDuration is <= 0</param>
        /// <param name="expiryDuration">The expiry duration of license. To use this set expiryDuration > 0 and set expirydate to DateTime.MinValue</param>
        /// <param name="orderID">The Order ID used in this new license.</param>
        /// <param name="orderStatus">The supplied order status</param>
        /// <param name="response">out message from API</param>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features,
                    int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1,
                    string affiliateID, DateTime expiryDate, int expiryDuration, string orderID,
                    int orderStatus, out string response)
        {
            // Creates an order without keys. Unlike the key overloads, orderStatus here is a plain
            // int and is sent unchanged to both servers.
            response = string.Empty;
            StartSession();
            SetWebServiceUrl(webServiceUrl);
            try
            {
                string user = wsUtils.Security(email, wsUtils.Password, encryptionEncoding);
                // The server is chosen by the same substring test on the converted URL.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The arguments are passed in the same order to both servers, with the product
                    // and version taken from this instance.
                    response = CreateOrderExNetCore(
                        ToNetCoreUrl(webServiceUrl), user, this.ProductID, this.MajorVersion, 
                        this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, 
                        vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
                }
                else // try the SOAP API
                {
                    // The proxy is built per request, with the current proxy and extension
                    // settings.
                    QlmService service = getQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // This SOAP result returns its text in the response field.
                    response = service.CreateOrderEx(
                        QlmWebServiceUtils.soapExtension, user, this.ProductID, this.MajorVersion, 
                        this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, 
                        vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).response;
                }
            }
            catch (WebException we)
            {
                // The failing URL is passed so the returned message can refer to it.
                response = getWSExceptionMessage(resMgr, we, webServiceUrl);
            }
        }
        #endregion
    }
}
