namespace QlmLicenseLib
{
    using System;
    using System.IO;
    using System.Text;
    using System.Diagnostics;
    using QlmAspService;

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Get the non-locked features from the QLM web service.
        /// </summary>
        /// <param name="webServiceUrl">The web service url</param>
        /// <param name="productName">The product name</param>
        /// <param name="productID">The product ID</param>
        /// <param name="majorVersion">The major version number</param>
        /// <param name="minorVersion">The minor version number</param>
        /// <param name="errorMessage">Returns an string object with the error message</param>
        /// <returns>Returns a comma delimited string with the non-locked features</returns>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string result = string.Empty;
            string response = string.Empty;
            errorMessage = string.Empty;

            // The proxy and URL are reset before every call, so settings from an earlier request
            // with a different URL do not carry over.
            wsUtils.ClearWebProxy();
            wsUtils.SetWebServiceUrl(webServiceUrl);
            try
            {
                // The product name is sent encrypted with the web service key. The product ID and
                // version numbers are sent as plain values.
                string encryptedString = wsUtils.EncryptAndEncodeString(productName, wsUtils.GetWebServiceEncryptionKey(), encryptionEncoding);
                // The URL decides the transport: JSON goes through the JSON client and everything
                // else through the SOAP client.
                if (wsUtils.GetWebServiceType(webServiceUrl) == EWebServiceType.JSON)
                {
                    response = wsUtils.GetJsonClient(webServiceUrl).GetProductFeatures(encryptedString, productID, majorVersion, minorVersion);
                }
                else
                {
                    response = wsUtils.GetAspClient(webServiceUrl, wsUtils.useHttpLibrary, this.enableSoapExtension).GetProductFeatures(new GetProductFeaturesRequest(QlmWebServiceUtils.soapExtension, encryptedString, productID, majorVersion, minorVersion)).result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // A connection failure is turned into an error response. It then flows through the
                // same parsing step below, which fills in errorMessage, so this method does not
                // throw on network errors.
                response = wsUtils.StandardizeConnectionEerrorMessage(wsUtils.GetDefaultConnectionEerrorMessage(), ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo wsLicenseInfo = new LicenseInfo();

                // Features are returned only when the response validates. Otherwise the result is
                // an empty string and errorMessage says why.
                if (wsUtils.ValidateAndParseEncodedResponse(response, ref wsLicenseInfo, ref errorMessage))
                {
                    result = GetLicenseInfoProductFeatures(wsLicenseInfo);
                }
            }
            catch (System.Net.WebException ex)
            {
                errorMessage = wsUtils.StandardizeConnectionEerrorMessage(wsUtils.GetDefaultConnectionEerrorMessage(), ex, webServiceUrl);
            }
            return result;
        }

        /// <summary>
        /// Create an activation key via the QLM Web Service. This method creates an activation key and associates it to
        /// an Email Address for tracking purposes only. The email address need not exist.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="email">A email address to associate the activation key to.</param>
        /// <param name="features">The features to enable</param>
        /// <param name="numSeats">A reference to an int value that represents the number of seats to lock the user.</param>
        /// <param name="useMultipleActivationsKey">If true, indicates that multiple activations are legal for the key we're creating on the server.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="vendor">The vendor string</param>
        /// <param name="userData1">The user data string</param>
        /// <param name="affiliateID">The affiliate ID string</param>
        /// <param name="response">Returns a response object with an error message works, otherwise String.Empty</param>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            // These overloads put the features in slot 0 and set the other three slots to 0. For
            // example, features 5 becomes {5, 0, 0, 0}.
            int[] featureArray = new int[4];
            response = String.Empty;

            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            CreateActivationKey(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Create an activation key via the QLM Web Service with a expiration date.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="email">A email address to associate the activation key to.</param>
        /// <param name="features">The features to enable</param>
        /// <param name="numSeats">A reference to an int value that represents the number of seats to lock the user.</param>
        /// <param name="useMultipleActivationsKey">If true, indicates that multiple activations are legal for the key we're creating on the server.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="vendor">The vendor string</param>
        /// <param name="userData1">The user data string</param>
        /// <param name="affiliateID">The affiliate ID string</param>
        /// <param name="expiryDate">The expiry date of the keys</param>
        /// <param name="expiryDuration">A numerical value for the number of days before the keys expire.  Pass 0 or a negative value for no expiration.</param>
        /// <param name="response">Returns a response object with an error message works, otherwise String.Empty</param>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            // Same layout as above: the single feature set fills slot 0 and the remaining three
            // are 0.
            int[] featureArray = new int[4];
            response = String.Empty;

            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            CreateActivationKeyWithExpiryDate(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Create an activation key via the QLM Web Service with a expiration date that is associated to the specified
        /// orderID. This method is useful for associating activation keys with orders originating from a Commerce Service Provider (CSP)
        /// such as ShareIt!, Regnow, Digital River, Etc.. The Order status is also specified, if known.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="email">A email address to associate the activation key to.</param>
        /// <param name="features">The features to enable</param>
        /// <param name="numSeats">A reference to an int value that represents the number of seats to lock the user.</param>
        /// <param name="useMultipleActivationsKey">If true, indicates that multiple activations are legal for the key we're creating on the server.</param>
        /// <param name="qlmVersion">The QLM version.</param>
        /// <param name="vendor">The vendor string</param>
        /// <param name="userData1">The user data string</param>
        /// <param name="affiliateID">The affiliate ID string</param>
        /// <param name="expiryDate">The expiry date of the keys</param>
        /// <param name="expiryDuration">A numerical value for the number of days before the keys expire.  Pass 0 or a negative value for no expiration.</param>
        /// <param name="orderID">The orderID to associate the activation key with</param>
        /// <param name="orderStatus">The status of the order. Use -1 to specify an unknown state.</param>
        /// <param name="response">Returns a response object with an error message works, otherwise String.Empty</param>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            // Same layout as above: the single feature set fills slot 0 and the remaining three
            // are 0.
            int[] featureArray = new int[4];
            response = String.Empty;

            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            CreateOrder(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Write QLM properties information to a file.
        /// </summary>
        /// <param name="activationKey">The Activation Key</param>
        /// <param name="licenseFile">The License file name</param>
        /// <param name="errorMessage">Returns a string object with an error message if the write operation fails.</param>
        /// <returns>true if successful, otherwise false.</returns>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                string processID = string.Empty;
                // The activation key is decrypted with an empty first argument. An empty result
                // means the key could not be decrypted, and the method stops before any file is
                // written.
                string decryptedResponse = Decrypt(string.Empty, activationKey, ref processID);
                if (String.IsNullOrEmpty(decryptedResponse))
                {
                    errorMessage = QlmUtils.GetInvalidActivationKeyErrorMessage();
                    return false;
                }
                QlmProductProperties properties = new QlmProductProperties();
                // The file is written before its signature is checked. When the check fails, the
                // file stays on disk and only the result and error message report the failure.
                // UTF8Encoding(false) writes the file without a byte-order mark.
                File.WriteAllText(licenseFile, decryptedResponse, new UTF8Encoding(false));
                if (ParseProductProperties(properties, decryptedResponse, wsUtils.GetWebServiceEncryptionKey(), ref errorMessage))
                {
                    result = true;
                }
                else
                {
                    QlmUtils.TraceEvent(TraceEventType.Warning, 255, wsUtils.TraceSoruceID, "Error writing properties file. " + string.Format("process id = {0}", wsUtils.GetWebServiceEncryptionKey()));
                    QlmUtils.TraceEvent(TraceEventType.Warning, 260, wsUtils.TraceSoruceID, string.Format("Decrypted response : {0}", decryptedResponse));
                    QlmUtils.TraceEvent(TraceEventType.Critical, 265, wsUtils.TraceSoruceID, string.Format("Error message from server : {0}", errorMessage));
                    // The server's detailed message goes only to the trace. The caller receives
                    // the generic invalid-signature message instead.
                    errorMessage = QlmUtils.GetInvalidDigitalSignatureErrorMessage();
                }
            }
            catch (Exception exception)
            {
                errorMessage = QlmUtils.GetExceptionMessage(exception);
            }
            return result;
        }

        /// <summary>
        /// Read the product properties from the specified file.
        /// </summary>
        /// <param name="productPropertiesFileName">The file name of the product properties</param>
        /// <param name="errorMessage">Returns a string object with the error message</param>
        /// <returns>Returns a QlmProductProperties object or 'NULL' if fails</returns>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties properties = new QlmProductProperties();

            try
            {
                if (File.Exists(productPropertiesFileName))
                {
                    // Honors a byte-order mark if one is present and otherwise reads the file as
                    // UTF-8, so files with or without a BOM both load.
                    using (StreamReader reader = new StreamReader(productPropertiesFileName, Encoding.UTF8, true))
                    {
                        string xmlData = reader.ReadToEnd();
                        properties = ParseProductProperties(xmlData, out errorMessage);
                    }
                }
                else
                {
                    // A missing file does not return null. The caller gets an empty properties
                    // object along with the error message.
                    errorMessage = string.Format(QlmUtils.GetFileNotFoundErrorMessage(), productPropertiesFileName);
                }
            }
            catch (Exception e)
            {
                errorMessage = QlmUtils.GetExceptionMessage(e);
            }

            return properties;
        }

        /// <summary>
        /// Parse the contents of a product properties xml file.
        /// </summary>
        /// <param name="productPropertiesXml">The product properties xml</param>
        /// <param name="errorMessage">Returns a string object with the error message</param>
        /// <returns>Returns a QlmProductProperties object or 'NULL' if fails</returns>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties properties = new QlmProductProperties();

            try
            {
                // Properties are extracted only after the signature check passes. A failed check
                // returns null, while an exception returns the empty object with an error message,
                // so callers have to handle both cases.
                if (ParseProductProperties(properties, productPropertiesXml, wsUtils.GetWebServiceEncryptionKey(), ref errorMessage))
                {
                    ParseAndExtractProperties(properties, productPropertiesXml);
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                errorMessage = QlmUtils.GetExceptionMessage(e);
            }
            return properties;
        }

        /// <summary>
        /// Validate the XML digital signature of given document using the specified public key
        /// </summary>
        /// <param name="xmlValue">The signed xml document</param>
        /// <param name="publicKey">The public key</param>
        /// <param name="errorMessage">Returns a string object with the error message</param>
        /// <returns>Returns true if validates, otherwise false</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;

            // A blank key or document returns false with an empty error message. No verification
            // is attempted.
            if (!String.IsNullOrWhiteSpace(publicKey) && !String.IsNullOrWhiteSpace(xmlValue))
            {
                try
                {
                    // The key format is detected from the key text itself, so the same code
                    // accepts any format that GetPublicKeyFormat recognizes.
                    using (LicenseKeyManager keyManager = new LicenseKeyManager(QlmUtils.GetPublicKeyFormat(publicKey)))
                    {
                        keyManager.ImportPublicKey(publicKey);
                        result = keyManager.VerifySignature(xmlValue);

                        if (!result)
                        {
                            errorMessage = QlmUtils.GetInvalidDigitalSignatureErrorMessage();
                        }
                    }
                }
                catch (Exception e)
                {
                    errorMessage = QlmUtils.GetExceptionMessage(e);
                }
            }

            return result;
        }

        /// <summary>
        /// Validate the license stored in the specified license file
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="licenseFileName">The name and path of the license file</param>
        /// <param name="activationKey">The activation key value</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="licenseBinding">The type of binding to use when generating a computer ID</param>
        /// <param name="licenseInfo">This out object that contains the license info results is returned</param>
        /// <returns>This method returns true if the license is valid, otherwise false</returns>
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            licenseInfo = new LicenseInfo();

            // A missing file returns false with status code 0 and never contacts the server.
            if (File.Exists(licenseFileName))
            {
                string licenseFileContent = File.ReadAllText(licenseFileName, Encoding.UTF8);
                return ValidateLicenseFileContent(webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, out licenseInfo);
            }
            else
            {
                licenseInfo.SetErrorDescription(string.Format(QlmUtils.GetFileNotFoundErrorMessage(), licenseFileName));
                licenseInfo.SetStatusCode(0);
                return false;
            }
        }


        /// <summary>
        /// Validate the license contained in the given license file content
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="licenseFileContent">The contents of the license file</param>
        /// <param name="activationKey">The activation key value</param>
        /// <param name="computerID">The computer ID</param>
        /// <param name="licenseBinding">The type of binding to use when generating a computer ID</param>
        /// <param name="licenseInfo">This out object that contains the license info results is returned</param>
        /// <returns>This method returns true if the license is valid, otherwise false</returns>
        public virtual bool ValidateLicenseFileContent(string webServiceUrl, string licenseFileContent, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool valid = false;
            bool isTrialExpired = false;
            bool isTrialExceeded = false;
            bool connectionError = false;
            int errorVal = 0;
            EServerErrorCode serverErrorCode = EServerErrorCode.License_Success;
            string errorMessage = string.Empty;
            string serverErrorMessage = string.Empty;

            // Delimiters are stripped so the key compares equal to the hashed registration ID
            // below, which has its delimiters stripped the same way. A null activation key throws
            // here, before any other check.
            activationKey = activationKey.Replace(QlmUtils.activationKeyDelimiter, string.Empty);

            licenseInfo = new LicenseInfo();

            if (String.IsNullOrEmpty(computerID))
            {
                // When no computer ID is supplied, one is generated from the requested binding.
                computerID = QlmBinding.GetComputerID(licenseBinding);
            }

            if (!String.IsNullOrWhiteSpace(licenseFileContent))
            {
                bool parsed = QlmUtils.ParseLicenseFileContent(licenseFileContent, wsUtils.GetWebServiceEncryptionKey(), out errorMessage);
                // A file that fails parsing gets one repair attempt, but only in non-trial builds
                // and only when an activation key is given. After activating, the file is re-read
                // and parsed again. If that parse also fails, the error from the second parse is
                // what gets reported.
                if (!parsed)
                {
                    //If the license file has been tampered with or has invalid format, attempt to re-activate the license using the activation key
                    if (!wsUtils.IsTrialVersion())
                    {
                        if (!String.IsNullOrWhiteSpace(activationKey))
                        {
                            if (Activate(webServiceUrl, activationKey, computerID, out errorMessage))
                            {
                                licenseFileContent = wsUtils.ReadLicenseFile();
                                parsed = QlmUtils.ParseLicenseFileContent(licenseFileContent, wsUtils.GetWebServiceEncryptionKey(), out errorMessage);
                            }
                        }
                    }
                }

                if (parsed)
                {
                    licenseInfo.SetFromProperties(licenseFileContent, computerID);
                    // Delimiters are removed so this value matches the stripped activation key. It
                    // is also the key that is sent to the server for validation and refresh.
                    string hashRegistrationId = licenseInfo.HashedRegistrationID.Replace(QlmUtils.activationKeyDelimiter, string.Empty);

                    if (!String.IsNullOrWhiteSpace(activationKey))
                    {
                        // A license file issued for a different key is rejected before any server
                        // call. When no activation key is given, this check is skipped.
                        if (!hashRegistrationId.Equals(activationKey))
                        {
                            licenseInfo.SetErrorDescription(string.Format(QlmUtils.GetActivationKeyMistmatchErrorMessage(), activationKey, hashRegistrationId));
                            return false;
                        }
                    }

                    string encodedLicenseFile = licenseInfo.EncodedLicenseFile;

                    // Seeded to 1 before the call. If the call does not change it, that value
                    // becomes the status code when validation fails.
                    errorVal = 1;
                    valid = QlmWebServiceClient.ValidateLicenseFile(this, hashRegistrationId, encodedLicenseFile, ref computerID, licenseBinding, ref connectionError, ref errorMessage, ref isTrialExpired, ref errorVal);

                    if (valid && !wsUtils.IsTrialVersion())
                    {
                        ILicenseInfo wsLicenseInfo = new LicenseInfo();
                        if (!QlmWebServiceClient.ValidateProductFeatures(this, String.Empty, hashRegistrationId, encodedLicenseFile, computerID, Environment.MachineName, true, ref wsLicenseInfo, ref serverErrorCode, ref serverErrorMessage))
                        {
                            // A computer key mismatch gets one refresh attempt before failing. If
                            // the refresh succeeds the method returns true at once and skips the
                            // expiry check further down.
                            if (licenseInfo.StatusCode == (int)EServerErrorCode.License_ComputerKeyMismatch)
                            {
                                if (RefreshLicense(webServiceUrl, hashRegistrationId, computerID))
                                {
                                    return true;
                                }
                            }

                            licenseInfo.SetErrorDescription(serverErrorMessage);
                            licenseInfo.SetStatusCode((int)serverErrorCode);
                            return false;
                        }
                        else if (serverErrorCode == EServerErrorCode.License_Success)
                        {
                            // The server reports a time limit if any of these is set: an expiry
                            // date, a date string, or a duration other than -1. Any one of them
                            // marks the license as a trial that must be refreshed from the server.
                            bool hasValidExpiryDate = (wsLicenseInfo.ExpiryDate != DateTime.MinValue) || (!String.IsNullOrWhiteSpace(wsLicenseInfo.ExpiryDateStr)) || (wsLicenseInfo.ExpiryDuration != -1);

                            isTrialExceeded = hasValidExpiryDate;
                        }
                    }
                    else
                    {
                        licenseInfo.SetErrorDescription(errorMessage);
                        licenseInfo.SetStatusCode(errorVal);

                        if (connectionError)
                        {
                            // A connection failure overrides the status code with 512, so callers
                            // can tell "server unreachable" apart from a rejected license.
                            licenseInfo.SetStatusCode(512);
                        }
                    }

                    // Non-trial builds replace the validation result with the refresh result. A
                    // successful refresh turns an expired or time-limited license valid again, and
                    // a failed one makes it invalid even if the file check passed.
                    if (isTrialExpired | isTrialExceeded)
                    {
                        if (!wsUtils.IsTrialVersion())
                        {
                            valid = RefreshLicense(webServiceUrl, hashRegistrationId, computerID);
                        }
                    }
                }
                else
                {
                    licenseInfo.SetErrorDescription(errorMessage);
                }
            }
            else
            {
                // Empty or whitespace-only content is treated as a file read error and never
                // reaches the server.
                licenseInfo.SetErrorDescription(QlmUtils.GetLicenseFileIOErrorMessage());
            }

            // Runs only when the server could not be reached. The local license manager is
            // activated from the features in the license file, so the features stay available
            // offline.
            if (connectionError)
            {
                if (!String.IsNullOrEmpty(licenseInfo.HashedRegistrationID))
                {
                    try
                    {
                        // Any exception from the local license manager is swallowed, so a failing
                        // fallback never changes the returned result.
                        netLicenseMgr.Activate(QlmUtils.ConvertToSolidHash(GetLicenseInfoProductFeatures(licenseInfo)));
                        netLicenseMgr.SetFeatures(licenseInfo.Features);
                        netLicenseMgr.SetLicenseType(licenseInfo.LicenseType);
                    }
                    catch { } //Ignore exceptions that may arise from MelleVio.           
                }
            }

            return valid;
        }

        /// <summary>
        /// Retrieve the license again from the QLM web service and validate it.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="activationKey">The activation key value</param>
        /// <param name="computerID">The computer ID</param>
        /// <returns>Returns true if the refreshed license is valid, otherwise false</returns>
        private bool RefreshLicense(string webServiceUrl, string activationKey, string computerID)
        {
            DateTime serverDate = DateTime.MinValue;
            string response = string.Empty;
            bool valid = false;
            string encodedLicenseFile = string.Empty;

            // Checks that the server is reachable before asking for a new license file, so an
            // offline machine fails fast and never overwrites its stored keys.
            if (!Ping(webServiceUrl, ref response, ref serverDate))
            {
                return false;
            }

            response = string.Empty;
            RequestLicenseFile(webServiceUrl, activationKey, computerID, ref response);

            ILicenseInfo wsLicenseInfo = new LicenseInfo();
            string errorMessage = string.Empty;

            // If the response fails validation or cannot be parsed, the method returns false and
            // stores nothing.
            if (wsUtils.ValidateAndParseEncodedResponse(response, ref wsLicenseInfo, ref errorMessage))
            {
                encodedLicenseFile = wsLicenseInfo.EncodedLicenseFile;

                bool connectionError = false;
                string validationError = string.Empty;
                bool isTrialExpired = false;
                int errorVal = 1;

                // The refreshed file is validated as UserDefined, so the computer ID passed in is
                // used as it stands and is not generated again.
                valid = QlmWebServiceClient.ValidateLicenseFile(this, activationKey, encodedLicenseFile, ref computerID, ELicenseBinding.UserDefined, ref connectionError, ref validationError, ref isTrialExpired, ref errorVal);

                if (valid)
                {
                    // Keys are stored only after the new file validates. A rejected response
                    // leaves the previously stored license untouched.
                    StoreKeys(activationKey, encodedLicenseFile);
                }
            }

            return valid;
        }
    }
}
