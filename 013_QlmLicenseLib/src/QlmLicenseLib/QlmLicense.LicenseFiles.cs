using System;
using System.IO;
using System.Net;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Creates a trial key for the specified computer. Because the key is bound to the computer, you need to specify a computer ID
        /// and computer name.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="computerID">The computer ID of the computer for which the key is valid.</param>
        /// <param name="computerName">The name of the computer for which the key is valid.</param>
        /// <param name="email">The e-mail or alphanumeric ID of the license holder.</param>
        /// <param name="features">The features that the trial contains.</param>
        /// <param name="affiliateID">An optional parameter which indicates which affiliate the key belongs to.</param>
        /// <param name="userData1">Field which can hold any user data specified at trial key request time.</param>
        /// <returns>The trial key.</returns>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            // Comments above the first try block follow.
            string trialKey;
            QlmService service;
            string licValidationResponse;
            bool readFileInfoResult;

            // Starts empty so every failure path returns an empty key instead of null.
            trialKey = string.Empty;

            response = string.Empty;

            // Binding and associated-file settings are applied before any request, because the key
            // request and its validation depend on them.
            licenseBinding.SetLibBinding(this);
            this.SetAssociatedFilesSettings(webServiceUrl);

            try
            {
                string actualComputerID;
                // The computer ID is encrypted before either branch, so the service and the local
                // path both receive the encrypted form, never the plain ID.
                actualComputerID = PayloadEncryptor.Encrypt(wsUtils, computerID, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                // The config value selects between calling the web service directly and resolving
                // the URL and running the overload on this class; both branches send the same
                // argument set.
                if (this.GetConfigValueAsEncrypted(webServiceUrl))
                {
                    service = QlmLicenseWS.SetupService(webServiceUrl, Utils.GetMethodName(), enableSoapExtension);
                    response = service.CreateComputerBoundTrialKey(QlmWebServiceUtils.soapExtension, actualComputerID, computerName, ActivationCountSource.GetActivationCount(this), ClientVersionProvider.GetClientVersion(this), ClientPlatformProvider.GetClientPlatform(this), email, features, affiliateID, userData1, ClientIdProvider.GetClientId(this)).response;
                }
                else
                {
                    response = this.CreateComputerBoundTrialKey(this.ResolveServiceUrl(webServiceUrl), actualComputerID, computerName, ActivationCountSource.GetActivationCount(this), ClientVersionProvider.GetClientVersion(this), ClientPlatformProvider.GetClientPlatform(this), email, features, affiliateID, userData1, ClientIdProvider.GetClientId(this));
                }
            }
            catch (WebException e)
            {
                response = Utils.GetWebServiceUnavailableError(Utils.GetOperationFailedMessage(), e, webServiceUrl);
            }
            ILicenseInfo licenseInfo;

            try
            {
                licenseInfo = LicenseInfoFactory.CreateLicenseInfoObject();
                licValidationResponse = string.Empty;
                // The response is a signed license result, not the bare key; the key is taken from
                // it only after validation succeeds, so an error text or unvalidated response
                // returns an empty trial key.
                readFileInfoResult = ValidateKeyResult(this, response, ref licenseInfo, ref licValidationResponse);
                if (readFileInfoResult)
                {
                    // On success response keeps the raw service result, while the return value
                    // holds the key extracted from the validated license info.
                    trialKey = LicenseIdNormalizer.GetKey(licenseInfo);
                }
            }
            catch (WebException e)
            {
                // A failure during validation overwrites response with the unavailability message,
                // so the caller sees the error rather than the raw result.
                response = Utils.GetWebServiceUnavailableError(Utils.GetOperationFailedMessage(), e, webServiceUrl);
            }

            return trialKey;
        }

        /// <summary>
        /// Returns the features contained in a license.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="productName">The name of the product associated with the license.</param>
        /// <param name="productID">The ID of the product associated with the license.</param>
        /// <param name="majorVersion">The major version number of the product associated with the license.</param>
        /// <param name="minorVersion">The minor version number of the product associated with the license.</param>
        /// <param name="errorMessage">An error string returned if the operation fails.</param>
        /// <returns>The features of the license, or an empty string if the result could not be validated.</returns>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string productFeatures;
            string productFeaturesResponse;
            QlmService service;
            bool readFileInfoResult;

            productFeatures = string.Empty;

            productFeaturesResponse = string.Empty;

            errorMessage = string.Empty;

            licenseBinding.SetLibBinding(this);
            this.SetAssociatedFilesSettings(webServiceUrl);

            try
            {
                string encryptedProductName;
                // The product name is encrypted once and the same value feeds both the web-service
                // and the local branch.
                encryptedProductName = PayloadEncryptor.Encrypt(wsUtils, productName, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (this.GetConfigValueAsEncrypted(webServiceUrl))
                {
                    service = QlmLicenseWS.SetupService(webServiceUrl, Utils.GetMethodName(), enableSoapExtension);
                    productFeaturesResponse = service.GetProductFeatures(QlmWebServiceUtils.soapExtension, encryptedProductName, productID, majorVersion, minorVersion).result;
                }
                else
                {
                    productFeaturesResponse = this.GetProductFeatures(this.ResolveServiceUrl(webServiceUrl), encryptedProductName, productID, majorVersion, minorVersion);
                }
            }
            catch (WebException e)
            {
                productFeaturesResponse = Utils.GetWebServiceUnavailableError(Utils.GetOperationFailedMessage(), e, webServiceUrl);
            }
            ILicenseInfo licenseInfo;

            try
            {
                licenseInfo = LicenseInfoFactory.CreateLicenseInfoObject();
                // errorMessage receives the validation message; on failure productFeatures stays
                // empty, as the documented return value states.
                readFileInfoResult = ValidateKeyResult(this, productFeaturesResponse, ref licenseInfo, ref errorMessage);
                if (readFileInfoResult)
                {
                    productFeatures = QlmLicenseInfoUtils.GetFeatures(licenseInfo);
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught; any other exception from validation propagates to
                // the caller.
                errorMessage = Utils.GetWebServiceUnavailableError(Utils.GetOperationFailedMessage(), e, webServiceUrl);
            }

            return productFeatures;
        }

        /// <summary>
        /// Creates a full activation key.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="email">The email or alphanumeric ID of the license holder.</param>
        /// <param name="features">An integer corresponding to the features bought. The features are specified bitwise.</param>
        /// <param name="numSeats">The number of seats to allow at a time.</param>
        /// <param name="useMultipleActivationsKey">Allow the key to be used from multiple computers (at once).</param>
        /// <param name="qlmVersion">The QLM version with which to create the activation key. Set to empty string for default.</param>
        /// <param name="vendor">The vendor string with which to create the activation key. Set to empty string for default.</param>
        /// <param name="userData1">Field which can hold any user data specified at activation key request time.</param>
        /// <param name="affiliateID">An optional parameter which indicates which affiliate the key belongs to.</param>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            // The single int is widened into the four-element feature array the array overload
            // expects; only the first set carries features.
            int[] featureArray;

            featureArray = new int[4];

            // Example: features = 5 becomes { 5, 0, 0, 0 }, leaving the other three feature sets
            // empty.
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            response = string.Empty;

            this.CreateActivationKey(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Creates a full activation key for an expiry dated license type
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="email">The email or alphanumeric ID of the license holder.</param>
        /// <param name="features">An integer corresponding to the features bought. The features are specified bitwise.</param>
        /// <param name="numSeats">The number of seats to allow at a time.</param>
        /// <param name="useMultipleActivationsKey">Allow the key to be used from multiple computers (at once).</param>
        /// <param name="qlmVersion">The QLM version with which to create the activation key. Set to empty string for default.</param>
        /// <param name="vendor">The vendor string with which to create the activation key. Set to empty string for default.</param>
        /// <param name="userData1">Field which can hold any user data specified at activation key request time.</param>
        /// <param name="affiliateID">An optional parameter which indicates which affiliate the key belongs to.</param>
        /// <param name="expiryDate">The expiry date to be embedded within the license file</param>
        /// <param name="expiryDuration">What expiry duration should be used to calculate the license expiry date</param>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            // Same widening as CreateActivationKey: the single feature value goes into slot 0 and
            // the other three slots are zero.
            int[] featureArray;

            featureArray = new int[4];

            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            response = string.Empty;

            this.CreateActivationKeyWithExpiryDate(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Create a license with an associated order.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web server.</param>
        /// <param name="email">The email or alphanumeric ID of the license holder.</param>
        /// <param name="features">An integer corresponding to the features bought. The features are specified bitwise.</param>
        /// <param name="numSeats">The number of seats to allow at a time.</param>
        /// <param name="useMultipleActivationsKey">Allow the key to be used from multiple computers (at once).</param>
        /// <param name="qlmVersion">The QLM version with which to create the activation key. Set to empty string for default.</param>
        /// <param name="vendor">The vendor string with which to create the activation key. Set to empty string for default.</param>
        /// <param name="userData1">Field which can hold any user data specified at activation key request time.</param>
        /// <param name="affiliateID">An optional parameter which indicates which affiliate the key belongs to.</param>
        /// <param name="expiryDate">The expiry date to be embedded within the license file</param>
        /// <param name="expiryDuration">What expiry duration should be used to calculate the license expiry date</param>
        /// <param name="orderID">The order identifier with which to associate the created activation key.</param>
        /// <param name="orderStatus">The status of the order.</param>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            // Same widening as CreateActivationKey, so an order created here never carries
            // features in sets 1 to 3.
            int[] featureArray;

            featureArray = new int[4];

            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            response = string.Empty;

            this.CreateOrder(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Writes a product properties file for the specified activation key.
        /// </summary>
        /// <param name="activationKey">The activation key returned by QLM.</param>
        /// <param name="licenseFile">The full path to write the file.</param>
        /// <param name="errorMessage">An error string returned if the operation fails.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            errorMessage = string.Empty;

            bool result = false;

            try
            {
                string dataToSign;
                string productPropertiesData;
                dataToSign = string.Empty;
                // dataToSign is filled by the call but is not used afterwards in this method.
                productPropertiesData = ProductPropertiesDownloader.CreateProductPropertiesData(this, string.Empty, activationKey, ref dataToSign);
                // A null or empty result stops here, before any file is written, so no empty
                // license file is created.
                if (string.IsNullOrEmpty(productPropertiesData))
                {
                    errorMessage = Utils.DynamicResourceString("errorCreatingProductPropertiesFile");
                    return false;
                }

                QlmProductProperties qlmProductProperties;
                qlmProductProperties = QlmLicenseLibFactory.GetQlmProductProperties();

                // The file is written before the associated-file check, so if that check fails the
                // file stays on disk while the method returns false.
                FileWriter.WriteLicenseFile(licenseFile, productPropertiesData, EncodingSelector.GetDefaultFileEncoding(false));

                // Success requires both the write and the associated-file generation, which
                // includes signature verification given the error reported on failure.
                if (IsAssociatedFilesGenerationSuccess(qlmProductProperties, productPropertiesData, LicenseXmlOptionsProvider.GetXmlOptions(this), ref errorMessage))
                {
                    result = true;
                }
                else
                {
                    // The XML options, the product data and the underlying error are logged before
                    // errorMessage is replaced with the generic signature-failure text, which
                    // would otherwise lose the detail.
                    Logger3.Log(4, 255, StringTable.GetString(100800), MessageFormatter2.Concat(StringTable.GetString(100744), LicenseXmlOptionsProvider.GetXmlOptions(this)));
                    Logger3.Log(4, 260, StringTable.GetString(100800), MessageFormatter2.Concat(StringTable.GetString(100760), productPropertiesData));
                    Logger3.Log(1, 265, StringTable.GetString(100800), MessageFormatter2.Concat(StringTable.GetString(100755), errorMessage));
                    errorMessage = Utils.DynamicResourceString("failedToVerifySignature");
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the write, is returned as text, and the result
                // stays false.
                errorMessage = e.ToString();
            }

            return result;
        }

        /// <summary>
        /// Reads a *.QPR file.
        /// </summary>
        /// <param name="productPropertiesFileName">The name of the *.QPR file.</param>
        /// <param name="errorMessage">An error string returned if the operation fails.</param>
        /// <returns>A reference to an object that holds product properties.</returns>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;
            // A fresh object is returned even when the file is missing, so the caller gets a
            // non-null object and must check errorMessage.
            IQlmProductProperties qlmProductProperties = QlmLicenseLibFactory.GetQlmProductProperties();
            try
            {
                if (FileExistenceChecker.IsExists(productPropertiesFileName))
                {
                    using (StreamReader streamReader = LicenseStreamOpener.CreateTextReader(productPropertiesFileName, EncodingCatalog.GetDefaultEncoding(), true))
                    {
                        string productPropertiesXml;
                        productPropertiesXml = streamReader.ReadToEnd();
                        // The return of ParseProductProperties can be null when deserialization
                        // fails, so a missing file and a bad file return different results.
                        qlmProductProperties = ParseProductProperties(productPropertiesXml, out errorMessage);
                    }
                }
                else
                {
                    errorMessage = MessageFormatter2.Concat(DbPathText.GetFileDoesNotExistMessage(), productPropertiesFileName);
                }
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
            }
            return qlmProductProperties;
        }

        /// <summary>
        /// Parse a string of Product Properties
        /// </summary>
        /// <param name="productPropertiesXml">The Product Properties to parse.</param>
        /// <param name="errorMessage">An error string returned if the operation fails.</param>
        /// <returns>A reference to an object that holds product properties.</returns>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties qlmProductProperties = QlmLicenseLibFactory.GetQlmProductProperties();

            try
            {
                // A deserialization failure returns null with errorMessage set by the
                // deserializer, unlike exceptions, which return the partly filled object.
                if (!(SerializationUtils.DeserializeXml(qlmProductProperties, productPropertiesXml, LicenseXmlOptionsProvider.GetXmlOptions(this), out errorMessage)))
                {
                    return null;
                }
                // Runs only after a successful deserialization and reads the raw XML again to set
                // the signature data on the object.
                QlmLicenseInfoUtils.ChangeSignatureArray(qlmProductProperties, productPropertiesXml);
            }
            catch (Exception e)
            {
                errorMessage = e.ToString();
            }

            return qlmProductProperties;
        }

        /// <summary>
        /// Validates the digital signature.
        /// </summary>
        /// <param name="xmlValue">The XML string on which to validate the signature.</param>
        /// <param name="publicKey">The RSA public key.</param>
        /// <param name="errorMessage">An error string returned if the operation fails.</param>
        /// <returns>True if the signature validation succeeds, false otherwise.</returns>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;

            // With an empty key or empty XML the method returns false and leaves errorMessage
            // empty, so callers cannot tell that case from success through errorMessage alone.
            if (!string.IsNullOrEmpty(publicKey) && !string.IsNullOrEmpty(xmlValue))
            {
                try
                {
                    int providerType;
                    // The provider type is derived from the key text itself, so the RSA provider
                    // matches the key format before the import.
                    providerType = XmlSignUtils.GetProviderType(publicKey);
                    using (RsaXmlSigner rsaXmlSigner = EncryptionUtils.CreateRsaProvider(providerType))
                    {
                        // The public key must be imported before verification; the signer is
                        // disposed by the using block whatever the outcome.
                        EncryptionUtils.ImportXmlIntoRsaProvider(rsaXmlSigner, publicKey);
                        result = EncryptionUtils.VerifyXmlSignature(rsaXmlSigner, xmlValue);
                        if (!result)
                        {
                            errorMessage = Utils.DynamicResourceString("failedToVerifySignature");
                        }
                    }
                }
                catch (Exception e)
                {
                    // Import or parse errors surface as the exception text, while a plain
                    // signature mismatch gives the resource message.
                    errorMessage = e.ToString();
                }
            }

            return result;
        }

        /// <summary>
        /// Validate a license file to ensure it has not been tampered with, and is genuine.
        /// </summary>
        /// <param name="webServiceUrl">The URL of the web service.</param>
        /// <param name="licenseFileName">The file name of the license file.</param>
        /// <param name="activationKey">The encrypted activation key.</param>
        /// <param name="computerID">The computer ID of the computer on which the license is used. Set to empty string to ignore computer IDs.</param>
        /// <param name="licenseBinding">The license binding to validate against.</param>
        /// <param name="licenseInfo">The license information.</param>
        /// <returns>True if the license file is valid, false otherwise.</returns>
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool result;

            // licenseInfo is always assigned, even on the missing-file path, so callers can read
            // its message and count.
            licenseInfo = LicenseInfoFactory.CreateLicenseInfoObject();

            if (!(FileExistenceChecker.IsExists(licenseFileName)))
            {
                LicenseErrorRecorder.SetMessage(licenseInfo, MessageFormatter2.Concat(DbPathText.GetFileDoesNotExistMessage(), licenseFileName));
                // A missing file sets the count to zero alongside the error message, so the info
                // never shows a count for a license that was not read.
                LicenseCountSetter.SetCount(licenseInfo, 0);
                return false;
            }

            string licenseFileContents;
            // The file is read as text with the default encoding and all checks are done by
            // ValidateLicenseXml, so file and string validation give the same result.
            licenseFileContents = FileCipher.ReadTextFile(licenseFileName, EncodingCatalog.GetDefaultEncoding());

            result = this.ValidateLicenseXml(webServiceUrl, licenseFileContents, activationKey, computerID, licenseBinding, ref licenseInfo);

            return result;
        }
        #endregion
    }
}
