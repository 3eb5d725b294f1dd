/*
 * Requests activation keys with an expiry date from a license server through a family of
 * overloads, Ex2 to Ex9, each of which adds parameters to the one before; Ex7 only forwards to Ex8
 * with an empty order ID. Each working overload checks that the component is initialized and the
 * service is reachable, encrypts the customer email with the shared wsUtils key and
 * encryptionEncoding, then sends the request either through
 * createActivationKeyWithExpiryDateOnNetCore or through a QlmService proxy from getQlmService.
 * UseNetCoreServer picks the branch by comparing the normalized URL with one fixed relative path.
 * Credentials come from the shared Authentication object, and the server reply, or a JSON error
 * built from a WebException, is returned through the out string. The initialization and
 * accessibility checks run before the try block, so only a WebException raised during encryption
 * or the server call is turned into an error string.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Net;

using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmLicense")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [Serializable]
    [Guid("767AB2C7-C527-42C4-9874-8FCABD40B755")]
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// This is the narrowest overload here: features travel as one string, no key count or
        /// floating-seat count is sent, and expiryDate and expiryDuration are forwarded unchanged
        /// to either branch with no check on their values.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2(String webServiceUrl, String email,
            String features,
            int numSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            out String response)
        {
            // The out value starts empty and is later overwritten, either by the server reply or,
            // on a WebException, by a JSON error string; any other exception propagates to the
            // caller instead.
            response = String.Empty;
            // Both checks sit outside the try block, so anything they throw, even a WebException,
            // reaches the caller unchanged instead of being turned into the JSON error below.
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                // The email is sent only as ciphertext, made with the key from
                // wsUtils.GetEncryptionKey and the shared encryptionEncoding; the same encrypted
                // value feeds whichever branch runs next.
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                // UseNetCoreServer normalizes the URL itself, so the raw webServiceUrl is passed
                // here; the branch only decides which transport carries an otherwise identical
                // argument list.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // This branch gets the normalized URL from ensureQlmWebServiceUrlEndsWithAsmx,
                    // and the credentials are taken from Authentication in user name, password,
                    // encryption password order, matching the proxy call below.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    features,
                                    numSeats,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    vendor,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration);
                }
                else
                {
                    // A proxy is requested from getQlmService on every call, built from the raw
                    // URL together with the shared WebServiceTimeout and enableSoapExtension
                    // settings.
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    // The reply string is read from the response member of the call's Result; Ex2
                    // to Ex4 use response, while Ex5 onward read results instead.
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    features,
                                    numSeats,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    vendor,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is handled here: the QlmLicense_WebError message, the
                // exception and the caller's URL are combined by GetErrorResponseAsJson, so a
                // network failure comes back as a JSON string in the same out parameter.
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }


        /// <summary>
        /// The flow is the same as Ex2, with four more values sent in both branches: how many keys
        /// to create, a floating-seat count, and the maintenance and generic-license flags;
        /// features are still a single string.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3(String webServiceUrl, String email,
            String features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            Boolean maintenance,
            Boolean genericLicense,
            out String response)
        {
            response = String.Empty;
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The Ex2 order is kept, with numKeysToCreate and numFloatingSeats placed
                    // around numSeats and with maintenance and genericLicense appended after
                    // expiryDuration; both branches must list these values in the same order.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    features,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    vendor,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    maintenance,
                                    genericLicense);
                }
                else
                {
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    // As in Ex2, the response member is what becomes the out string.
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    features,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    vendor,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    maintenance,
                                    genericLicense).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }


        /// <summary>
        /// This overload extends Ex3 by one value, the license model, which is appended last in
        /// both branches.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4(String webServiceUrl, String email,
            String features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            Boolean maintenance,
            Boolean genericLicense,
            ELicenseModel licenseModel,
            out String response)
        {
            response = String.Empty;
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Enums cross to the server as their integer values, so changing the numeric
                    // value of any ELicenseModel member changes what the server receives for
                    // existing callers.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    features,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    vendor,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    maintenance,
                                    genericLicense,
                                    (int)licenseModel);
                }
                else
                {
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    // The proxy is given the same int, so both transports depend on the same enum
                    // numbering.
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    features,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    vendor,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    maintenance,
                                    genericLicense,
                                    (int)licenseModel).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }



        /// <summary>
        /// This is the first overload that takes features as an int array and takes a comment. Its
        /// argument list is reordered so the counts and the maintenance, generic and
        /// multiple-activation flags come before qlmVersion and features, and the reply is read
        /// from results rather than response.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(String webServiceUrl, String email,
            int[] features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            Boolean maintenance,
            Boolean genericLicense,
            ELicenseModel licenseModel,
            String comment,
            out String response)
        {
            response = String.Empty;
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                // The branch test runs on each call, so the same instance can reach either
                // transport, depending on the URL that each call supplies.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // In the two slots that Ex8 fills with orderID and the order status, this
                    // overload sends String.Empty and -1, and the license model moves after the
                    // comment.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenance,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    String.Empty,
                                    -1,
                                    comment,
                                    (int)licenseModel);
                }
                else
                {
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    // Unlike Ex2 to Ex4, the value taken here is the results member, which becomes
                    // the out string unchanged.
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenance,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    String.Empty,
                                    -1,
                                    comment,
                                    (int)licenseModel).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }


        /// <summary>
        /// This overload is identical to Ex5, except that the caller's orderStatus replaces the
        /// fixed -1 that Ex5 sends; the order ID slot is still String.Empty.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(String webServiceUrl, String email,
            int[] features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            Boolean maintenance,
            Boolean genericLicense,
            ELicenseModel licenseModel,
            String comment,
            EOrderStatus orderStatus,
            out String response)
        {
            response = String.Empty;
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // EOrderStatus is cast to int here, so, as with the license model, the enum's
                    // numeric values define what the server receives.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenance,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    String.Empty,
                                    (int)orderStatus,
                                    comment,
                                    (int)licenseModel);
                }
                else
                {
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    // The proxy call repeats the same slot order, so any change to the argument
                    // list above must be mirrored here.
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenance,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    String.Empty,
                                    (int)orderStatus,
                                    comment,
                                    (int)licenseModel).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }


        /// <summary>
        /// This overload does no work of its own: it forwards every argument to Ex8 and supplies
        /// String.Empty as the order ID, so any change to Ex8's behavior applies here too.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx7(String webServiceUrl, String email,
            int[] features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            Boolean maintenance,
            Boolean genericLicense,
            ELicenseModel licenseModel,
            String comment,
            EOrderStatus orderStatus,
            String productProperties,
            out String response)
        {
            // The out parameter is passed straight through, so the caller sees whatever Ex8
            // writes, including its JSON error on a WebException.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats,
               useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate,
               expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, String.Empty, out response);
        }

        /// <summary>
        /// This method decides the transport for every working overload above: true sends the
        /// request through createActivationKeyWithExpiryDateOnNetCore, and false sends it through
        /// the QlmService proxy.
        /// </summary>
        public bool UseNetCoreServer(string webServiceUrl)
        {
            // The comparison is made on the value returned by ensureQlmWebServiceUrlEndsWithAsmx,
            // not on the raw input, so the result depends on how that method rewrites the URL.
            var url = ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl);
            // String.Equals on two strings is ordinal and case-sensitive, so the result is true
            // only for exactly "WebService/QlmLicenseServer.asmx"; a value that differs in any
            // character or in letter case takes the proxy branch, and a null normalized value
            // returns false.
            return String.Equals(url, "WebService/QlmLicenseServer.asmx");
        }

        /// <summary>
        /// This is the full form of the request used by Ex7. It adds orderID and productProperties
        /// to the Ex6 arguments, sending orderID in the slot that Ex5 and Ex6 fill with
        /// String.Empty and sending productProperties as the final argument after the license
        /// model.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx8(String webServiceUrl, String email,
            int[] features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            Boolean maintenance,
            Boolean genericLicense,
            ELicenseModel licenseModel,
            String comment,
            EOrderStatus orderStatus,
            String productProperties,
            String orderID,
            out String response)
        {
            response = String.Empty;
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The arguments mirror the Ex6 order, with orderID now in its own slot and
                    // productProperties appended; the proxy call below must keep exactly the same
                    // sequence.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenance,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    orderID,
                                    (int)orderStatus,
                                    comment,
                                    (int)licenseModel, productProperties);
                }
                else
                {
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenance,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    orderID,
                                    (int)orderStatus,
                                    comment,
                                    (int)licenseModel, productProperties).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                // A WebException thrown by either branch lands here, so Ex7 callers also get the
                // JSON error through the forwarded out parameter.
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// This overload is the same as Ex8, except that the maintenancePlanExpiryDate DateTime
        /// takes the place of the maintenance flag in the same argument position, so a date is sent
        /// in that slot instead of a Boolean.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx9(String webServiceUrl, String email,
            int[] features,
            int numKeysToCreate,
            int numSeats,
            int numFloatingSeats,
            Boolean useMultipleActivationsKey,
            String qlmVersion,
            String vendor,
            String userData1,
            String affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            DateTime maintenancePlanExpiryDate, 
            Boolean genericLicense,
            ELicenseModel licenseModel,
            String comment,
            EOrderStatus orderStatus,
            String productProperties,
            String orderID,
            out String response)
        {
            response = String.Empty;
            ensureQlmLicenseIsInitialized();
            ensureQlmServiceIsAccessible(webServiceUrl);
            try
            {
                String encryptedKey = wsUtils.Encrypt(email, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Both transports accept a DateTime in the fourth data slot here, after
                    // numFloatingSeats; apart from that, the list matches Ex8 argument for
                    // argument.
                    response = createActivationKeyWithExpiryDateOnNetCore(ensureQlmWebServiceUrlEndsWithAsmx(webServiceUrl), encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenancePlanExpiryDate,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    orderID,
                                    (int)orderStatus,
                                    comment,
                                    (int)licenseModel, productProperties);
                }
                else
                {
                    QlmService service = getQlmService(webServiceUrl, WebServiceTimeout, enableSoapExtension);
                    // As in Ex5 onward, the results member is returned as the reply.
                    response = service.CreateActivationKeyWithExpiryDateEx(QlmWebServiceUtils.soapExtension, encryptedKey, Authentication.Username, Authentication.Password, Authentication.EncryptionPassword,
                                    numKeysToCreate,
                                    numSeats,
                                    numFloatingSeats,
                                    maintenancePlanExpiryDate,
                                    genericLicense,
                                    useMultipleActivationsKey,
                                    qlmVersion,
                                    features,
                                    userData1,
                                    affiliateID,
                                    expiryDate,
                                    expiryDuration,
                                    orderID,
                                    (int)orderStatus,
                                    comment,
                                    (int)licenseModel, productProperties).Result.results;
                }
            }
            catch (System.Net.WebException ex)
            {
                // Error handling matches the other overloads: only a WebException is reported as
                // JSON, together with the URL the caller supplied.
                response = GetErrorResponseAsJson(Messages.QlmLicense_WebError, ex, webServiceUrl);
            }
        }
        #endregion
    }
}
