using System;
using System.Net;
using System.Net.NetworkInformation;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;

using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region " Q l m L i c e n s e  P r o p e r t i e s"

        /// <summary name="LoadDllFromMemory"> 
        /// Deprecated.
        /// </summary>
        /// <value>Always false.</value>
        public bool LoadDllFromMemory
        {
            // Always returns false so existing callers keep compiling and reading a stable value.
            get { return false; }
            // Assigned values are discarded, so setting this has no effect on later reads.
            set { }
        }

        /// <summary name="RegistrationFreeAssembly"> 
        /// Depricated.
        /// </summary>
        /// <value>Always false.</value>
        public bool RegistrationFreeAssembly
        {
            // Always returns false, matching LoadDllFromMemory, so callers that still read it keep
            // working.
            get { return false; }
            // Assigned values are discarded, so setting this has no effect on later reads.
            set { }
        }

        /// <summary>
        /// Like the two properties above, this reads as false and ignores assignment.
        /// </summary>
        public bool FavorLoadDllFromMemory
        {
            // Always false regardless of any earlier set.
            get { return false; }
            set { }
        }

        /// <summary name="EnableFastPing"> 
        /// Indicates whether a built in FastPing mechanism is used to detect internet connectivity.
        /// </summary>
        /// <value>true when FastPing is used, otherwise false.</value>
        public bool EnableFastPing
        {
            // Only stores the flag; the value is read wherever connectivity is checked.
            get { return enableFastPing; }
            set { enableFastPing = value; }
        }

        /// <summary name="SimulatedDateTime"> 
        /// Gets or sets the simulated date time.
        /// </summary>
        /// <value>The simulated date time.</value>
        public DateTime SimulatedDateTime
        {
            get
            {
                // The simulated date is kept in netLicenseMgr, not in a field here, so reads
                // always reflect the last write made through that manager.
                return LicenceDateReader.Read(netLicenseMgr);
            }
            set
            {
                // The check runs before the write, so HolderNode149 sees the state as it was
                // before the new date is stored. It is called with an empty string because no web
                // service URL applies to a date change.
                if (DateChecks.Evaluate(value, DateTime.MinValue))
                    HolderNode149.Run(this, string.Empty);

                // The value is written whether or not the check above passed, including
                // DateTime.MinValue.
                LicenceDateWriter.Write(netLicenseMgr, value);
            }
        }

        #endregion

        #region " Q l m L i c e n s e  M e t h o d s "

        /// <summary name="CreateFloatingLicenseKey"> 
        /// This method Creates a encrypted License Key for a Float License given the parameters set.
        /// </summary>
        /// <param name="webServiceUrl">Q Licensing Manager Web Service URL.</param>
        /// <param name="email">Email used to identify the License Key.</param>
        /// <param name="features">Features associated with the License Key.</param>
        /// <param name="numSeats">The number of seats to allow per License Key.</param>
        /// <param name="qlmVersion">Applications version to associate to the License Key.</param>
        /// <param name="userData1">User Data</param>
        /// <param name="expiryDate">The date the license expires.</param>
        /// <param name="expiryDuration">Alternative to setting an expiry date.</param>
        /// <param name="results">encrypted License Key string.</param>
        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            // Every public key-creation method runs HolderNode148 first and then validates the
            // URL, so keep that order when adding new entry points.
            HolderNode148.Run(this);
            // This method validates through AuthenticationUrlValidator instead of the
            // HolderNode149 call used by the activation-key methods.
            AuthenticationUrlValidator.Validate(this, webServiceUrl);

            // Only email, features, numSeats, qlmVersion, userData1 and the expiry values come
            // from the caller. Every other argument is fixed here, so callers cannot change them
            // through this overload. No try/catch surrounds this call, so any WebException raised
            // inside reaches the caller.
            FloatingKeyCreator.Create(this, webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion,
                string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        /// <summary name="CreateActivationKeyEx">
        ///   Create an activation key.  This key is used to unlock a software product.  Q LM web service is used to
        ///   create a uniqe product key for a specific email, product code etc.
        /// </summary>
        /// <param name="webServiceUrl">URL of Q LM Management Service.</param>
        /// <param name="email">Email used to identify the license.</param>
        /// <param name="features">
        ///   Use this parameter to specify the product features (options) that will be
        ///   enabled for this license key.  Specify an 'int' array.
        /// </param>
        /// <param name="numSeats">
        ///   If an application uses floating license keys, this parameter represents the number of 'seats' available with the license key.
        /// </param>
        /// <param name="useMultipleActivationsKey">Whether to generate a license key with multiple activation codes.</param>
        /// <param name="qlmVersion">Version of the product the license will be distributed with.</param>
        /// <param name="vendor">Private vendor use text.</param>
        /// <param name="userData1">Place to store private data.</param>
        /// <param name="affiliateID">ID of affiliate that generated license.</param>
        /// <param name="response">The activation key.</param>
        /// <exception cref="WebException">
        ///   Exceptions are managed internally.
        /// </exception>
        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            // Assigning the out parameter first means every path that returns normally yields at
            // least an empty string.
            response = string.Empty;

            // The same two setup calls in the same order open each CreateActivationKey method.
            HolderNode148.Run(this);
            HolderNode149.Run(this, webServiceUrl);

            // In this overload the email is encrypted outside the try block, so an exception
            // thrown during encryption propagates instead of being turned into a response. Only
            // the encrypted address is sent, on both the local and the SOAP path.
            string encryptedEmailAddress = PayloadEncryptor.Encrypt(wsUtils, email, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

            // Chooses between creating the key locally and calling the SOAP service for this URL.
            // Both branches receive the same argument list, so a parameter added to one branch
            // must be added to the other.
            if (HolderNode150.Evaluate(this, webServiceUrl))
            {
                // The local path sits outside the try block here, so a WebException from it
                // propagates to the caller.
                response = ActivationKeyCreator.Create(this, HolderNode151.Resolve(this, webServiceUrl), encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
            }
            else
            {
                try
                {
                    // A new service client is created on each call, so no connection state carries
                    // over between requests.
                    var service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetValue(this), enableSoapExtension);
                    // Only the response member of the SOAP result is returned; any other fields in
                    // the result are dropped.
                    response = SoapResponseReader.Read(SoapRequestBuilder.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID)).response;
                }
                catch (System.Net.WebException e)
                {
                    // Connection failures come back as a response string rather than an exception,
                    // so callers must inspect the response to tell a key from an error.
                    response = HolderNode182.HandleError(this, HolderNode181.GetValue(), e, webServiceUrl);
                }
            }
        }

        /// <summary name="CreateActivationKeyWithExpiryDateEx">
        ///   Create an activation key with an expiry date for a distributed application.  This key is used to unlock a software product.  Q LM web service is used to
        ///   create a uniqe product key for a specific email, product code etc.
        /// </summary>
        /// <param name="webServiceUrl">URL of Q LM Management Service.</param>
        /// <param name="email">Email used to identify the license.</param>
        /// <param name="features">
        ///   Use this parameter to specify the product features (options) that will be
        ///   enabled for this license key.  Specify an 'int' array.
        /// </param>
        /// <param name="numSeats">
        ///   If an application uses floating license keys, this parameter represents the number of 'seats' available with the license key.
        /// </param>
        /// <param name="useMultipleActivationsKey">Whether to generate a license key with multiple activation codes.</param>
        /// <param name="qlmVersion">Version of the product the license will be distributed with.</param>
        /// <param name="vendor">Private vendor use text.</param>
        /// <param name="userData1">Place to store private data.</param>
        /// <param name="affiliateID">ID of affiliate that generated license.</param>
        /// <param name="expiryDate">Use this datetime to set expire date for this license.</param>
        /// <param name="expiryDuration">Use this duration to set expire date for this license.</param>
        /// <param name="response">The activation key.</param>
        /// <exception cref="WebException">
        ///   Exceptions are managed internally.
        /// </exception>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, out string response)
        {
            // Assigning the out parameter first means every path that returns normally yields at
            // least an empty string.
            response = string.Empty;

            HolderNode148.Run(this);
            HolderNode149.Run(this, webServiceUrl);

            // Unlike CreateActivationKeyEx, this try block covers encryption and both the local
            // and the SOAP path, so a WebException from any of them becomes a response.
            try
            {
                string encryptedEmailAddress = PayloadEncryptor.Encrypt(wsUtils, email, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                // Both branches receive expiryDate and expiryDuration together; the same argument
                // list must stay in step across both paths.
                if (HolderNode150.Evaluate(this, webServiceUrl))
                {
                    response = ActivationKeyWithExpiryCreator.Create(this, HolderNode151.Resolve(this, webServiceUrl), encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
                else
                {
                    var service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetValue(this), enableSoapExtension);
                    // Only the response member of the SOAP result is returned.
                    response = SoapResponseReaderWithExpiry.Read(SoapRequestFactory.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
                }
            }
            catch (System.Net.WebException e)
            {
                // The error handler receives the URL so its response can refer to the server that
                // failed.
                response = HolderNode182.HandleError(this, HolderNode181.GetValue(), e, webServiceUrl);
            }
        }

        /// <summary name="CreateActivationKeyWithExpiryDateEx2">
        ///   Create an activation key with an expiry date for a distributed application.  This key is used to unlock a software product.  Q LM web service is used to
        ///   create a uniqe product key for a specific email, product code etc.
        /// </summary>
        /// <param name="webServiceUrl">URL of Q LM Management Service.</param>
        /// <param name="email">Email used to identify the license.</param>
        /// <param name="features">
        ///   Use this parameter to specify the product features (options) that will be
        ///   enabled for this license key.  Specify a 'string'.
        /// </param>
        /// <param name="numSeats">
        ///   If an application uses floating license keys, this parameter represents the number of 'seats' available with the license key.
        /// </param>
        /// <param name="useMultipleActivationsKey">Whether to generate a license key with multiple activation codes.</param>
        /// <param name="qlmVersion">Version of the product the license will be distributed with.</param>
        /// <param name="vendor">Private vendor use text.</param>
        /// <param name="userData1">Place to store private data.</param>
        /// <param name="affiliateID">ID of affiliate that generated license.</param>
        /// <param name="expiryDate">Use this datetime to set expire date for this license.</param>
        /// <param name="expiryDuration">Use this duration to set expire date for this license.</param>
        /// <param name="response">The activation key.</param>
        /// <exception cref="WebException">
        ///   Exceptions are managed internally.
        /// </exception>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, out string response)
        {
            // Assigning the out parameter first means every path that returns normally yields at
            // least an empty string.
            response = string.Empty;

            HolderNode148.Run(this);
            HolderNode149.Run(this, webServiceUrl);

            // The try block covers encryption and both creation paths.
            try
            {
                string encryptedEmailAddress = PayloadEncryptor.Encrypt(wsUtils, email, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                // Same shape as CreateActivationKeyWithExpiryDateEx, except features is passed as
                // a string instead of an int array.
                if (HolderNode150.Evaluate(this, webServiceUrl))
                {
                    response = ActivationKeyWithExpiryCreatorB.Create(this, HolderNode151.Resolve(this, webServiceUrl), encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
                else
                {
                    var service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetValue(this), enableSoapExtension);
                    // Only the response member of the SOAP result is returned.
                    response = SoapResponseReaderB.Read(SoapRequestFactoryWithExpiry.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration)).response;
                }
            }
            catch (System.Net.WebException e)
            {
                // Connection failures come back as a response string, not as an exception.
                response = HolderNode182.HandleError(this, HolderNode181.GetValue(), e, webServiceUrl);
            }
        }

        /// <summary name="CreateActivationKeyWithExpiryDateEx3">
        ///   Create an activation key with an expiry date for a distributed application.  This key is used to unlock a software product.  Q LM web service is used to
        ///   create a uniqe product key for a specific email, product code etc.
        /// </summary>
        /// <param name="webServiceUrl">URL of Q LM Management Service.</param>
        /// <param name="email">Email used to identify the license.</param>
        /// <param name="features">
        ///   Use this parameter to specify the product features (options) that will be
        ///   enabled for this license key.  Specify a 'string'.
        /// </param>
        /// <param name="numKeysToCreate">
        ///   The number of keys to create.
        /// </param>
        /// <param name="numSeats">
        ///   If an application uses floating license keys, this parameter represents the number of 'seats' available with the license key.
        /// </param>
        /// <param name="numFloatingSeats">
        ///   The number of floating seats.
        /// </param>
        /// <param name="useMultipleActivationsKey">Whether to generate a license key with multiple activation codes.</param>
        /// <param name="qlmVersion">Version of the product the license will be distributed with.</param>
        /// <param name="vendor">Private vendor use text.</param>
        /// <param name="userData1">Place to store private data.</param>
        /// <param name="affiliateID">ID of affiliate that generated license.</param>
        /// <param name="response">The activation key.</param>
        /// <param name="expiryDate">Use this datetime to set expire date for this license.</param>
        /// <param name="expiryDuration">Use this duration to set expire date for this license.</param>
        /// <exception cref="WebException">
        ///   Exceptions are managed internally.
        /// </exception>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, System.DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
        {
            // Assigning the out parameter first means every path that returns normally yields at
            // least an empty string.
            response = string.Empty;

            HolderNode148.Run(this);
            HolderNode149.Run(this, webServiceUrl);

            // The try block covers encryption and both creation paths.
            try
            {
                string encryptedEmailAddress = PayloadEncryptor.Encrypt(wsUtils, email, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                // This overload also forwards numKeysToCreate, numFloatingSeats, maintenance and
                // genericLicense. Both branches must pass them in the same order.
                if (HolderNode150.Evaluate(this, webServiceUrl))
                {
                    response = FloatingKeyWithExpiryCreator.Create(this, HolderNode151.Resolve(this, webServiceUrl), encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                }
                else
                {
                    var service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetValue(this), enableSoapExtension);
                    // Only the response member of the SOAP result is returned, even when several
                    // keys are requested.
                    response = SoapResponseReaderFloating.Read(SoapRequestFactoryFloating.Invoke(service, QlmWebServiceUtils.soapExtension, encryptedEmailAddress, ActivationCountSource.GetValue(this), ClientVersionProvider.GetValue(this), ClientPlatformProvider.GetValue(this), features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense)).response;
                }
            }
            catch (System.Net.WebException e)
            {
                // Connection failures come back as a response string, not as an exception.
                response = HolderNode182.HandleError(this, HolderNode181.GetValue(), e, webServiceUrl);
            }
        }

        #endregion
    }
}
