namespace QlmLicenseLib {
    using System;
    using System.Security.Cryptography;
    using System.Net;
    
    using QlmLicenseLib.QlmWebService;
    
    public partial class QlmLicense
    {
        /// <summary>
        /// Enables the library to return license keys using the SOAP 1.1 Message Transmission Optimization Mechanism (MTOM) protocol, which enables sending large amounts of binary data.
        /// </summary>  
        public bool EnableSoapExtension
        {
            get
            {
                return enableSoapExtension;
            }
            set
            {
                enableSoapExtension = value;
            }
        }

        /// <summary>
        /// Kept for compatibility. Always returns false; assigned values are ignored.
        /// </summary>
        public bool LoadDllFromMemory
        {
            get
            {
                return false;
            }
            set { }
        }

        /// <summary>
        /// Kept for compatibility. Always returns false; assigned values are ignored.
        /// </summary>
        public bool RegistrationFreeAssembly
        {
            get
            {
                return false;
            }
            set { }
        }

        /// <summary>
        /// Kept for compatibility. Always returns false; assigned values are ignored.
        /// </summary>
        public bool FavorLoadDllFromMemory
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Enables or disables a quick check if a given ping URL is available.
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

	    /// <summary>
	    /// The date and time used by the license manager in place of DateTime.Now.
	    /// </summary>                  
        public DateTime SimulatedDateTime
        {
            get {
                // The simulated clock is kept in netLicenseMgr.HaveLicense, so this getter returns
                // whatever the setter last stored there.
                return netLicenseMgr.HaveLicense;                 
            }

            set {
                // DateTime.MinValue means no simulated clock, so clearing it skips the URL check
                // and always succeeds.
                if (value != System.DateTime.MinValue)
                {
                    // A real simulated time is checked with an empty URL before it is stored. If
                    // the check throws, HaveLicense keeps its previous value.
                    ValidateWebServiceUrl(string.Empty);
                }
                // This also runs for MinValue, so assigning MinValue always overwrites any earlier
                // simulated time.
                netLicenseMgr.HaveLicense = value;
            }
        }

        /// <summary>
        /// Creates a floating license key for the given features and number of seats.
        /// </summary>
        /// <param name="webServiceUrl">The end-point of the company's QLM web service</param>
        /// <param name="email">Email address the license key is issued for.</param>
        /// <param name="features">Comma separated list of features bound to this floating license key</param>
        /// <param name="numSeats">Represents the number of seats bound to feature.</param>
        /// <param name="qlmVersion">The QlmLicenseLib version used.</param>
        /// <param name="userData1">The data that should be embedded in the license.</param>
        /// <param name="expiryDate">Expiration date of the license</param>
        /// <param name="expiryDuration">The duration the license should expires in.</param> 
        /// <param name="results">Result of the request</param>
        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, System.DateTime expiryDate, int expiryDuration, out string results)
        {
            // The out parameter is set before validation so it has a defined value. The overload
            // below assigns it again.
            results = string.Empty;
            // Validation and service configuration happen here, before delegating, so the overload
            // always receives a configured endpoint.
            ValidateInput();
            ConfigureWebService(webServiceUrl);
            // This pins the overload's fixed arguments. Every floating key made through this
            // method uses the same values for the settings not exposed here, and empty strings for
            // the other text fields.
            CreateFloatingLicenseKey(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        /// <summary>
        /// Creates an activation key for a customer with the given features.
        /// </summary>
        /// <param name="webServiceUrl">The end-point of the company's QLM web service</param>
        /// <param name="email">Email of the customer</param>
        /// <param name="features">Array of the feature IDs. Example: [101,102,103].</param>
        /// <param name="numSeats">Number of seats requested</param>
        /// <param name="useMultipleActivationsKey">Whether a multiple-activations key is created.</param>
        /// <param name="qlmVersion">The QlmLicenseLib version used.</param>
        /// <param name="vendor">Vendor of the product</param>
        /// <param name="userData1">The data that should be embedded in the license.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="response">Response of the command.</param>
        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, 
            bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            string sEmail;
            bool isLocal = false;
            response = String.Empty;
            QlmService s;

            // validate the inputs provided
            ValidateInput();
            // The URL is validated before the email is encrypted or any connection is made, so an
            // unusable endpoint stops the call early.
            ValidateWebServiceUrl(webServiceUrl);

            // The email is encrypted outside the try below, so a failure here propagates to the
            // caller instead of becoming response text.
            sEmail = wsUtils.EncryptString(email, wsUtils.GetEncryptionKey(), encryptionEncoding);

            // Requests to a local activation server go through the REST manager. All other URLs
            // use the SOAP client.
            if (IsLocalActivationServer(webServiceUrl))
            {
                // customer wants to use local activation server 
                isLocal = true;
            }
            
            //create web service object to download key
            if (!isLocal)
            {
                try
                {
                    // The SOAP extension setting applies only to this remote path. The local REST
                    // path never reads it.
                    s = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // .Result blocks until the service replies, so this public method stays
                    // synchronous.
                    response = s.CreateActivationKeyExAsync(QlmWebServiceUtils.soapExtension, sEmail, ProductID, MajorVersion, MinorVersion, features, 
                        numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID).Result.response;
                    
                }
                catch (WebException we)
                {
                    // Only WebException is turned into readable error text. Any other exception
                    // reaches the caller.
                    response = GetWebExceptionDetails(QlmString.GetErrorContext(), we, webServiceUrl);
                }
            }
            else
            {
                // The local path has no try block, so failures from the REST call always propagate
                // to the caller.
                response = QlmRestApiManager.CreateActivationKeyEx(this, ResolveWebServiceUrl(webServiceUrl), sEmail, ProductID, MajorVersion, MinorVersion, features, 
                        numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
                
            }
        }

        /// <summary>
        /// Creates an activation key for a customer with the given features and an expiry date.
        /// </summary>
        /// <param name="webServiceUrl">The end-point of the company's QLM web service</param>
        /// <param name="email">Email of the customer</param>
        /// <param name="features">Array of the feature IDs. Example: [101,102,103].</param>
        /// <param name="numSeats">Number of seats requested</param>
        /// <param name="useMultipleActivationsKey">Whether a multiple-activations key is created.</param>
        /// <param name="qlmVersion">The QlmLicenseLib version used.</param>
        /// <param name="vendor">Vendor of the product</param>
        /// <param name="userData1">The data that should be embedded in the license.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Expiration date of the license</param>
        /// <param name="expiryDuration">Number of days before the license should expire</param>
        /// <param name="response">Response of the command</param>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, 
            bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            string sEmail;
            bool isLocal = false;
            QlmService s = null;

            // response starts empty, so a caught failure is the only way it gets error text
            // instead of a key.
            response = String.Empty;

            // validate the inputs provided
            ValidateInput();
            // As in CreateActivationKeyEx, the URL is checked before the try, so a validation
            // failure is never turned into response text.
            ValidateWebServiceUrl(webServiceUrl);

            // Unlike CreateActivationKeyEx, this try covers encryption and the local REST call as
            // well. A WebException from either becomes error text.
            try
            {
                sEmail = wsUtils.EncryptString(email, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (IsLocalActivationServer(webServiceUrl))
                {
                    // customer wants to use local activation server 
                    isLocal = true;
                }

                if (!isLocal)
                {
                    s = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // expiryDate and expiryDuration are passed through unchanged. Any choice
                    // between them is made by the service, not here.
                    response = s.CreateActivationKeyWithExpiryDateExAsync(QlmWebServiceUtils.soapExtension, sEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
                }
                else
                {
                    // The resolved URL is passed to the local server, while error text below still
                    // reports the URL as the caller gave it.
                    response = QlmRestApiManager.CreateActivationKeyWithExpiryDateEx(this, ResolveWebServiceUrl(webServiceUrl), sEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
            }
            catch (WebException we)
            {
                // The error context and original URL go into the message so the caller can see
                // which endpoint failed.
                response = GetWebExceptionDetails(QlmString.GetErrorContext(), we, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Creates an activation key for a customer with the given comma separated features and an expiry date.
        /// </summary>
        /// <param name="webServiceUrl">The end point of the QLM company web service.</param>
        /// <param name="email">The customer's email address</param>
        /// <param name="features">Comma separated list of features for which the license key should be issued.</param>
        /// <param name="numSeats">Number of seats the new activation key will have.</param>
        /// <param name="useMultipleActivationsKey">Whether a multiple-activations key is created.</param>
        /// <param name="qlmVersion">The QlmLicenseLib version used.</param>
        /// <param name="vendor">Vendor of the product</param>
        /// <param name="userData1">The data that should be embedded in the license.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Expiration date of the license</param>
        /// <param name="expiryDuration">Number of days before the license should expire</param>
        /// <param name="response">Response of the command.</param>  
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats,
            bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            string sEmail;
            bool isLocal = false;
            QlmService s = null;

            response = string.Empty;

            // validate the inputs provided
            ValidateInput();
            // URL validation stays outside the try, matching the other activation methods.
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // This version sends features as a comma separated string, not an int array. The
                // rest of the flow matches CreateActivationKeyWithExpiryDateEx.
                sEmail = wsUtils.EncryptString(email, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (IsLocalActivationServer(webServiceUrl))
                {
                    // customer wants to use local activation server 
                    isLocal = true;
                }

                if (!isLocal)
                {
                    s = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // The Ex2 operation is called here because it takes features as a string.
                    response = s.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension, sEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
                }
                else
                {
                    // The local server gets the same argument order as the remote call, with the
                    // instance passed first.
                    response = QlmRestApiManager.CreateActivationKeyWithExpiryDateEx2(this, ResolveWebServiceUrl(webServiceUrl), sEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
            }
            catch (WebException we)
            {
                response = GetWebExceptionDetails(QlmString.GetErrorContext(), we, webServiceUrl);
            }
        }
        
        /// <summary>
        /// Creates activation keys with managed seats and floating seats for the given features.
        /// </summary>
        /// <param name="webServiceUrl">The end point of the QLM company web service.</param>
        /// <param name="email">The customer's email address</param>
        /// <param name="features">Comma separated list of features for which the license key should be issued.</param>        
        /// <param name="numKeysToCreate">Number of keys to create.</param>
        /// <param name="numSeats">Number of seats the new activation key will have.</param>
        /// <param name="numFloatingSeats">Number of floating seats the new activation key will have.</param>
        /// <param name="useMultipleActivationsKey">Whether a multiple-activations key is created.</param>
        /// <param name="qlmVersion">The QlmLicenseLib version used.</param>
        /// <param name="vendor">Vendor of the product</param>
        /// <param name="userData1">The data that should be embedded in the license.</param>
        /// <param name="affiliateID">Affiliate identifier.</param>
        /// <param name="expiryDate">Expiration date of the license</param>
        /// <param name="expiryDuration">Number of days before the license should expire</param>
        /// <param name="maintenance">Enable or disable maintenance.</param>
        /// <param name="genericLicense">If true, the license will be generic.</param>
        /// <param name="response">Response of the command.</param>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats,
            bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
        {
            string sEmail;
            bool isLocal = false;
            QlmService s = null;

            // The out value is empty until one of the branches below assigns a key or error text.
            response = string.Empty;

            // validate the inputs provided
            ValidateInput();
            // Inputs and URL are checked before any key count is sent, so this method adds no
            // range check of its own for numKeysToCreate, numSeats or numFloatingSeats.
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // The same encryption key and encoding are used here as in the other creation
                // methods, so every path sends the email in the same form.
                sEmail = wsUtils.EncryptString(email, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (IsLocalActivationServer(webServiceUrl))
                {
                    // customer wants to use local activation server 
                    isLocal = true;
                }

                if (!isLocal)
                {
                    s = GetQlmService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                    // numKeysToCreate, numSeats and numFloatingSeats are sent as given. Managed
                    // and floating seat counts travel as separate values.
                    response = s.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension, sEmail, ProductID, 
                        MajorVersion, MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, 
                        qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense).Result.response;
                }
                else
                {
                    // The maintenance and genericLicense flags reach the local server in the same
                    // positions as in the SOAP call.
                    response = QlmRestApiManager.CreateActivationKeyWithExpiryDateEx3(this, ResolveWebServiceUrl(webServiceUrl), sEmail, ProductID, MajorVersion, MinorVersion, features, 
                        numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                }
            }
            catch (WebException we)
            {
                // A failure while creating several keys still yields one error string. No partial
                // result is returned from this method.
                response = GetWebExceptionDetails(QlmString.GetErrorContext(), we, webServiceUrl);
            }           
        }
    }
}
