/*
 * Creates floating and activation license keys through a remote license service, and exposes a few
 * instance settings. Each activation-key method initializes service state on this instance and
 * configures its endpoint from the given URL. It then encrypts the email with a key read through
 * wsUtils and the instance's encryptionEncoding. A connection check picks the route: a direct URL
 * call to the resolved address, or a SOAP client built with proxy credentials and the
 * enableSoapExtension setting. The service's reply lands in the out parameter, and a caught
 * WebException is turned into a reply string rather than rethrown.
 */
using System;
using System.Net;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Always reads as false and discards any value assigned; RegistrationFreeAssembly and
        /// FavorLoadDllFromMemory below behave the same way.
        /// </summary>
        public bool LoadDllFromMemory
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool RegistrationFreeAssembly
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool FavorLoadDllFromMemory
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Backed by the enableFastPing field shared with the rest of the class; the property
        /// itself does no checking.
        /// </summary>
        public bool EnableFastPing
        {
            get
            {
                return enableFastPing;
            }
            set
            {
                enableFastPing = value;
            }
        }

        public DateTime SimulatedDateTime
        {
            get
            {
                return netLicenseMgr.GetSimulatedDateTime();
            }
            set
            {
                // DateTime.MinValue acts as the no-simulation value. For any other date the
                // endpoint is first reconfigured with an empty URL, and only then is the date
                // handed to netLicenseMgr. MinValue reaches the manager without that
                // reconfiguration.
                if (DateComparer.NotEqual(value, DateTime.MinValue))
                {
                    ServiceUrlConfigurator.Configure(this, string.Empty);
                }
                netLicenseMgr.SetSimulatedDateTime(value);
            }
        }

        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            ServiceInitializer.Initialize(this);
            // Unlike the other methods here, this one configures the endpoint through
            // OrganizationEndpointConfigurer rather than ServiceUrlConfigurator. It has no
            // WebException handling, so network failures reach the caller.
            OrganizationEndpointConfigurer.Configure(this, webServiceUrl);
            // The 1, 0, true, empty strings and two false values are fixed arguments for positions
            // the signature leaves out; results is assigned by the call.
            FloatingLicenseKeyCall.Invoke(this, webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            // Set to empty first so the out parameter holds a value before any call that might
            // return early.
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // Encryption and the connection check run outside the try, so exceptions from them or
            // from the direct URL call propagate; only the SOAP branch below is guarded.
            string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
            bool flag = ConnectionChecker.CheckConnection(this, webServiceUrl);
            if (flag)
            {
                // Direct route: the address comes from EndpointResolver, and client identity,
                // version and locale are read from this instance on every request. The return
                // skips the SOAP fallback.
                response = ActivationKeyExUrlCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
                return;
            }
            try
            {
                // Fallback route: a new SOAP client is built per call with the proxy credentials,
                // and the call's result object is unwrapped to its response member.
                QlmWebService.QlmService qlmWebService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                response = ActivationKeyExResult.Get(ActivationKeyExServiceCall.Invoke(qlmWebService, QlmWebServiceUtils.soapExtension, encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID)).response;
            }
            catch (WebException ex)
            {
                // The handler receives the error context, the exception and the original URL, and
                // its return value becomes the response, so the caller sees the failure as text.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as CreateActivationKeyEx plus expiryDate and expiryDuration. Here encryption,
        /// the connection check and both routes sit inside the try, so a WebException from either
        /// route becomes the response.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
                bool flag = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (flag)
                {
                    response = ActivationKeyWithExpiryDateUrlCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
                else
                {
                    QlmWebService.QlmService qlmWebService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ActivationKeyWithExpiryDateResult.Get(ActivationKeyWithExpiryDateServiceCall.Invoke(qlmWebService, QlmWebServiceUtils.soapExtension, encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Matches CreateActivationKeyWithExpiryDateEx except that features is a string rather than
        /// an int array, forwarded unchanged to the Ex2 calls.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
                bool flag = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (flag)
                {
                    response = ActivationKeyWithExpiryDate2UrlCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
                else
                {
                    QlmWebService.QlmService qlmWebService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ActivationKeyWithExpiryDate2Result.Get(ActivationKeyWithExpiryDate2ServiceCall.Invoke(qlmWebService, QlmWebServiceUtils.soapExtension, encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
                }
            }
            catch (WebException ex)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Extends the Ex2 flow with numKeysToCreate, numFloatingSeats, maintenance and
        /// genericLicense, forwarded in the same order on both routes. The two Invoke argument
        /// lists must stay in step whenever parameters change.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
        {
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedEmail = InstanceHolder381.Encrypt(wsUtils, email, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);
                bool flag = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (flag)
                {
                    response = ActivationKeyWithExpiryDate3UrlCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                }
                else
                {
                    QlmWebService.QlmService qlmWebService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    response = ActivationKeyWithExpiryDate3Result.Get(ActivationKeyWithExpiryDate3ServiceCall.Invoke(qlmWebService, QlmWebServiceUtils.soapExtension, encryptedEmail, ClientIdentityProvider.GetIdentity(this), ClientVersionProvider.GetVersion(this), ClientLocaleProvider.GetLocale(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense)).response;
                }
            }
            catch (WebException ex)
            {
                // As in the other methods, only WebException is converted; any other exception
                // type thrown inside the try still propagates to the caller.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
            }
        }
    }
}
