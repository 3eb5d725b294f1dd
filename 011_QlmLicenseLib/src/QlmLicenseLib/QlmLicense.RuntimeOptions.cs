/*
 * Exposes runtime option properties backed by fields of the partial license class, plus three
 * methods that ask a license web service to create keys. Each key method first calls
 * CheckInitialized and then InitWebService with the caller's URL. The two Ex methods then encrypt
 * the email with wsUtils. They either post to a raw endpoint when UseRawWebService says so, or
 * call the SOAP proxy and block on its task. The floating-key method has no network code of its
 * own and forwards to a wider key-creation method with fixed arguments.
 */
using System;
using System.Net;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public string OverrideKeyStoreRegistry
        {
            set { overrideKeyStoreRegistry = value; }
            get { return overrideKeyStoreRegistry; }
        }

        public QlmEncryptionAlgorigthm EncryptionAlgorithm
        {
            set { encryptionAlgorithm = value; }
            get { return encryptionAlgorithm; }
        }

        public int ExeWrapperShowWizardBeforeExpiry
        {
            set { exeWrapperShowWizardBeforeExpiry = value; }
            get { return exeWrapperShowWizardBeforeExpiry; }
        }

        /// <summary>
        /// Read by both SOAP paths below, which pass it to InitializeQlmWebService when building
        /// the proxy.
        /// </summary>
        public bool EnableSoapExtension
        {
            set { enableSoapExtension = value; }
            get { return enableSoapExtension; }
        }

        public bool LoadDllFromMemory
        {
            set { }
            get
            {
                bool loadFromMemory = false;
                if (loadFromMemory)
                {
                    return true;
                }
                return false;
            }
        }

        public bool RegistrationFreeAssembly
        {
            set { }
            get
            {
                bool result = false;
                if (result)
                {
                    return true;
                }
                return false;
            }
        }

        public bool FavorLoadDllFromMemory
        {
            set { }
            get
            {
                return false;
            }
        }

        public bool EnableFastPing
        {
            set { enableFastPing = value; }
            get { return enableFastPing; }

        }

        /// <summary>
        /// Both accessors go through netLicenseMgr rather than a local field, so the value read
        /// back is whatever that object reports after SimulateDateTime.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            set
            {
                // DateTime.MinValue skips web service setup but is still forwarded below; any
                // other value first runs InitWebService with an empty URL.
                if (value != DateTime.MinValue)
                {
                    InitWebService(string.Empty);
                }

                netLicenseMgr.SimulateDateTime(value);
            }
            get
            {
                return netLicenseMgr.SimulateCurrentDateTime;
            }
        }

        /// <summary>
        /// Create a floating seat license key
        /// </summary>
        /// <param name="webServiceUrl">QLM web service URL</param>
        /// <param name="email">Customer email address</param>
        /// <param name="features">List of product features</param>
        /// <param name="numSeats">Number of total seats (or connections)</param>
        /// <param name="qlmVersion">QLM version</param>
        /// <param name="userData1">User data 1</param>
        /// <param name="expiryDate">Expiry date</param>
        /// <param name="expiryDuration">Number days till expiration</param>
        /// <param name="results">License key</param>
        public void CreateFloatingLicenseKey(string webServiceUrl,
            string email, 
            string features, 
            int numSeats,
            string qlmVersion,
            string userData1,
            DateTime expiryDate,
            int expiryDuration,
            out string results)
        {
            // The checks run before service setup, in the same order as the other key methods;
            // results is assigned only by the forwarded call.
            CheckInitialized();

            InitWebService(webServiceUrl);

            // Forwards numSeats with the constants 1, 0, true, false and false and with empty
            // strings in two text slots, so callers of this method cannot vary those arguments.
            CreateActivationKeyWithExpiryDateAndMaxNumberLicenses(webServiceUrl,
                email,
                features,
                1,
                numSeats,
                0,
                true,
                qlmVersion,
                string.Empty,
                userData1,
                string.Empty,
                expiryDate,
                expiryDuration,
                false,
                false,
                out results);
        }

        public void CreateActivationKeyEx(string webServiceUrl,
            string email,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            out string response)
        {
            // Gives the out parameter a value up front, so an early path still returns an empty
            // string; exceptions other than WebException still leave the method.
            response = string.Empty;

            CheckInitialized();
            InitWebService(webServiceUrl);
            // The email is encrypted with the shared wsUtils key and encryptionEncoding before the
            // branch, so the raw and SOAP calls receive the same ciphertext.
            string encryptedEmail = wsUtils.EncryptString(email, wsUtils.EncryptionKey, encryptionEncoding);

            // The raw path sits outside the try below, so a WebException from it is not turned
            // into a response string here.
            if (UseRawWebService(webServiceUrl))
            {
                response = InvokeRawWebService(GetRawWebServiceUrl(webServiceUrl),
                    encryptedEmail, CustomerPassphrase, PasswordCredentialsCustomProperty2, ProductCredentialsCustomProperty3, features,
                    numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                    userData1, affiliateID);
                return;
            }

            try
            {
                QlmService webService = InitializeQlmWebService(webServiceUrl,
                    SoapHeaderUserName, enableSoapExtension);

                QlmWebService.CreateActivationKeyEx4Response soapResponse;

                // Result blocks the calling thread until the asynchronous SOAP call finishes; the
                // first argument is the shared soapExtension value from QlmWebServiceUtils.
                soapResponse = webService.CreateActivationKeyEx4(QlmWebServiceUtils.soapExtension,
                    encryptedEmail,
                    CustomerPassphrase,
                    PasswordCredentialsCustomProperty2,
                    ProductCredentialsCustomProperty3,
                    features,
                    numSeats,
                    useMultipleActivationsKey,
                    qlmVersion,
                    vendor,
                    userData1,
                    affiliateID).Result;

                response = soapResponse.response;
            }
            catch (WebException ex)
            {
                // A WebException becomes the text returned by HandleWebException, which also
                // receives this instance, the event log singleton and the URL.
                response = QlmWebServiceUtils.HandleWebException(this, QlmEventLog.GetInstance(), ex, webServiceUrl);
            }
        }

        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl,
            string email,
            int[] features,
            int numSeats,
            bool useMultipleActivationsKey,
            string qlmVersion,
            string vendor,
            string userData1,
            string affiliateID,
            DateTime expiryDate,
            int expiryDuration,
            out string response)
        {
            QlmService webService;

            response = string.Empty;

            CheckInitialized();

            InitWebService(webServiceUrl);

            // Unlike CreateActivationKeyEx, the encryption and the raw call sit inside the try
            // here, so a WebException from either one also ends up as the handled response string.
            try
            {
                string encryptedEmail = wsUtils.EncryptString(email, wsUtils.EncryptionKey, encryptionEncoding);

                if (UseRawWebService(webServiceUrl))
                {
                    // Takes the same raw argument list as CreateActivationKeyEx, with expiryDate
                    // and expiryDuration appended at the end.
                    response = InvokeRawWebService(GetRawWebServiceUrl(webServiceUrl),
                        encryptedEmail, CustomerPassphrase, PasswordCredentialsCustomProperty2, ProductCredentialsCustomProperty3, features,
                        numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                        userData1, affiliateID, expiryDate, expiryDuration);
                    return;
                }

                webService = InitializeQlmWebService(webServiceUrl,
                    SoapHeaderUserName, enableSoapExtension);

                QlmWebService.CreateActivationKeyWithExpiryDateEx4Response soapResponse;

                // Mirrors the SOAP call in CreateActivationKeyEx with the two expiry arguments
                // appended, and likewise waits on Result before reading the response field.
                soapResponse = webService.CreateActivationKeyWithExpiryDateEx4(QlmWebServiceUtils.soapExtension,
                    encryptedEmail,
                    CustomerPassphrase,
                    PasswordCredentialsCustomProperty2,
                    ProductCredentialsCustomProperty3,
                    features,
                    numSeats,
                    useMultipleActivationsKey,
                    qlmVersion,
                    vendor,
                    userData1,
                    affiliateID,
                    expiryDate,
                    expiryDuration).Result;

                response = soapResponse.response;
            }
            catch (WebException ex)
            {
                response = QlmWebServiceUtils.HandleWebException(this, QlmEventLog.GetInstance(), ex, webServiceUrl);
            }
        }
    }
}
