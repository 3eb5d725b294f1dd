/*
 * Client-side license operations for QlmLicense: two web-service requests, wrappers for creating
 * activation keys and orders, reading and writing product-properties XML, and XML signature
 * checks. GetProductFeatures and CreateComputerBoundTrialKey follow the same path. Each starts a
 * session, binds the URL and encrypts one input with the key from ComputerKeyProvider. It then
 * calls either a resolved endpoint or a SOAP client built from config, and turns a WebException
 * into message text. The response string is then parsed into an ILicenseInfo. The
 * product-properties file written by WriteProductPropertiesFile is read back through
 * ReadProductPropertiesFile, which hands its text to ParseProductProperties.
 */
namespace QlmLicenseLib
{
    using System;
    using System.IO;
    using System.Net;

    #region CLASS QlmLicense

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense

        /// <summary>
        /// Creates a computer bound trial key.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            // Stays empty unless the response parses as valid, so an empty return is the caller's
            // only sign of failure; the reason is left in response.
            string retVal = string.Empty;

            // The out parameter is set up front so that response is empty, not unassigned, if
            // neither service branch fills it before parsing.
            response = string.Empty;
            ILicenseInfo licenseInfo;
            // Session start and URL binding run outside both try blocks, so any exception they
            // throw reaches the caller.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                // Both service branches send this encrypted computer ID, never the raw value, so
                // the encryption must happen before the availability check.
                string encryptedComputerID = ActivationKeyEncryptor.Encrypt(wsUtils, computerID, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                // When the checker reports true, the request goes through TrialKeyRequester to the
                // resolved endpoint; otherwise a SOAP client is built and called.
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = TrialKeyRequester.Request(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedComputerID, computerName, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), email, features, affiliateID, userData1, ProductPropertyProvider.GetValue(this));
                }
                else
                {
                    // The client is built with the enableSoapExtension flag, while the call passes
                    // the static QlmWebServiceUtils.soapExtension.
                    QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // Only the response member of the reader's result is kept as the raw text that
                    // the parser reads later.
                    response = TrialKeyResponseReader.Read(TrialKeyServiceCaller.Call(service, QlmWebServiceUtils.soapExtension, encryptedComputerID, computerName, ProductIdProvider.GetProductId(this), MajorVersionProvider.GetMajorVersion(this), MinorVersionProvider.GetMinorVersion(this), email, features, affiliateID, userData1, ProductPropertyProvider.GetValue(this))).response;
                }
            }
            catch (WebException wex)
            {
                // Only WebException is caught here; any other exception leaves the method. The
                // error text replaces response and is still fed to the parser below, so the method
                // returns an empty key unless that text parses as valid.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            // Parsing runs whether or not the service call failed, since response always holds
            // either service output or error text.
            try
            {
                licenseInfo = LicenseInfoFactory.Create();
                // The parser's error text is kept in this local and then dropped, so callers see
                // only response, unlike GetProductFeatures, which passes errorMessage back out.
                string errorMessage = string.Empty;
                if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref errorMessage)) //If the response is valid
                {
                    // The key is taken from the parsed licenseInfo, not from the raw response
                    // text.
                    retVal = LicenseInfoSerializer.GetActivationKey(licenseInfo);
                }
            }
            catch (WebException wex)
            {
                // A WebException during parsing overwrites response with error text, and retVal
                // keeps its empty value.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }
            return retVal;
        }
        /// <summary>
        /// Gets the product features.
        /// </summary>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion,int minorVersion, out string errorMessage)
        {
            string retVal = string.Empty;
            string response = string.Empty;
            errorMessage = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.Bind(this, webServiceUrl);
            try
            {
                // The product name, not a computer ID, is the encrypted value here, using the same
                // key and encoding as the trial-key request.
                string encryptedProductName = ActivationKeyEncryptor.Encrypt(wsUtils, productName, ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.IsAvailable(this, webServiceUrl))
                {
                    response = ProductFeaturesRequester.Request(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedProductName, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmWebService.QlmService service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // The features text comes from the result member of the reader's output, where
                    // the trial-key call uses response.
                    response = ProductFeaturesResponseReader.Read(ProductFeaturesServiceCaller.Call(service, QlmWebServiceUtils.soapExtension, encryptedProductName, productID, majorVersion, minorVersion)).result;
                }
            }
            catch (WebException wex)
            {
                // A service failure is written into response, not errorMessage; the parser then
                // gets this text and may fill errorMessage with its own reason.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            try
            {
                var licenseInfo = LicenseInfoFactory.Create();
                // errorMessage is passed by ref, so the parser's reason for rejecting the response
                // is what the caller receives.
                if (LicenseResponseParser.Parse(this, response, ref licenseInfo, ref errorMessage)) //If the response is valid
                {
                    retVal = LicenseFeaturesReader.GetFeatures(licenseInfo);
                }
            }
            catch (WebException wex)
            {
                // Only a WebException from the parse step lands in errorMessage directly; other
                // exceptions propagate.
                errorMessage = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            return retVal;
        }
        /// <summary>
        /// Creates an activation key in XML format.
        /// </summary>
        /// <param name="webServiceUrl">The webservice URL.</param>
        /// <param name="email">The user's email or subscription ID.</param>
        /// <param name="features">A number between 1 and 16.</param>
        /// <param name="numSeats">The number of seats this activation key presents. Used for floating licont seats.</param>
        /// <param name="qlmVersion">The QLM API Version used to call the webservice.</param>
        /// <param name="userData1">Any UTF-8 string up to 256 bytes in length.</param>
        /// <param name="affiliateID">The affiliate's ID.</param>
        /// <param name="response">Response which contains the activation key, customer information and webservice information.</param>
        public void CreateActivationKey(string webServiceUrl,
                                        string email,
                                        int features,
                                        int numSeats,
                                        bool useMultipleActivationsKey,
                                        string qlmVersion,
                                        string vendor,
                                        string userData1,
                                        string affiliateID,
                                        out string response)
        {
            // Cleared first because the forwarding call below assigns the same out parameter.
            response = string.Empty;
            // Four custom-property slots with features in slot 0 and the rest zero; for example
            // features = 5 gives {5, 0, 0, 0}.
            int[] customProperties = new int[4];
            customProperties[0] = features;
            customProperties[1] = 0;
            customProperties[2] = 0;
            customProperties[3] = 0;
            // Forwards to the overload that takes the int[] custom properties; every other
            // argument passes through unchanged.
            CreateActivationKey(webServiceUrl,
                                email,
                                customProperties,
                                numSeats,
                                useMultipleActivationsKey,
                                qlmVersion,
                                vendor,
                                userData1,
                                affiliateID,
                                out response);
        }

        /// <summary>
        /// Creates an activation key that supports multi-seat floating license (configurable in the control panel) with expiry date  in XML format.
        /// </summary>
        /// <param name="webServiceUrl">The webservice URL.</param>
        /// <param name="email">The user's email or subscription ID.</param>
        /// <param name="features">A number between 1 and 16.</param>
        /// <param name="numSeats">The number of seats this activation key presents. Used for floating licont seats.</param>
        /// <param name="qlmVersion">The QLM API Version used to call the webservice.</param>
        /// <param name="userData1">Any UTF-8 string up to 256 bytes in length.</param>
        /// <param name="affiliateID">The affiliate's ID.</param>
        /// <param name="expiryDate">The expiry date.</param>
        /// <param name="expiryDuration">Specifies the duration of the license in months starting from the expiryDate.</param>
        /// <param name="response">Response which contains the activation key, customer information and webservice information.</param>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl,
                                                      string email,
                                                      int features,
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
            response = string.Empty;
            // Packs features as {features, 0, 0, 0}, the same layout CreateActivationKey uses,
            // before calling the array overload with the expiry values.
            int[] customProperties = new int[4];
            customProperties[0] = features;
            customProperties[1] = 0;
            customProperties[2] = 0;
            customProperties[3] = 0;
            CreateActivationKeyWithExpiryDate(webServiceUrl,
                                email,
                                customProperties,
                                numSeats,
                                useMultipleActivationsKey,
                                qlmVersion,
                                vendor,
                                userData1,
                                affiliateID,
                                expiryDate,
                                expiryDuration,
                                out response);
        }

        /// <summary>
        /// Creates an order.
        /// </summary>
        public void CreateOrder(
                                string webServiceUrl,
                                string email,
                                int features,
                                int numSeats,
                                bool useMultipleActivationsKey,
                                string qlmVersion,
                                string vendor,
                                string userData1,
                                string affiliateID,
                                DateTime expiryDate,
                                int expiryDuration,
                                string orderID,
                                int orderStatus,
                                out string response)
        {
            response = string.Empty;
            // Same four-slot packing as the activation-key wrappers, so features always sits at
            // index 0.
            int[] customProperties = new int[4];
            customProperties[0] = features;
            customProperties[1] = 0;
            customProperties[2] = 0;
            customProperties[3] = 0;
            // Calls the int[] overload of CreateOrder with the order ID and status passed through.
            CreateOrder(webServiceUrl,
                                email,
                                customProperties,
                                numSeats,
                                useMultipleActivationsKey,
                                qlmVersion,
                                vendor,
                                userData1,
                                affiliateID,
                                expiryDate,
                                expiryDuration,
                                orderID,
                                orderStatus,
                                out response);
        }
        /// <summary>
        /// Writes the XML Product Properties to file. 
        /// This file can then be passed to ActiveX or .NET enabled products to be used as a license file.
        /// </summary>
        /// <param name="activationKey">The activation key received from the vendor, after transacting a purchase.</param>
        /// <param name="licenseFile">The path of the license file to write.</param>
        /// <param name="errorMessage">The error message if any.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool success = false;

            try
            {
                string computerID = string.Empty;
                // License XML is extracted with an empty first argument and no computer binding;
                // computerID is passed by ref and is not read afterwards.
                string licenseXml = GetLicenseXmlFromActivationKeyWithoutComputerBinding(string.Empty, activationKey, ref computerID);
                // A null or empty result means the key produced no XML, and the method reports
                // MissingLicenseText without touching the file.
                if (!(VersionStringChecker.IsNullOrEmpty(licenseXml)))
                {
                    QlmProductProperties productProperties = ProductPropertiesFactory.Create();
                    // The file is written before the XML is validated, so an invalid license still
                    // leaves a written file while the method returns false.
                    FileWriter.WriteAllText(licenseFile, licenseXml, SingletonHolder245.Get(false));
                    // Validation loads the XML into a fresh properties object against the settings
                    // path; errorMessage receives the loader's reason on failure.
                    bool valid = ProductPropertiesLoader.Load(productProperties, licenseXml, SettingsPathProvider.GetPath(this), ref errorMessage);

                    if (valid)
                    {
                        success = true;
                    }
                    else
                    {
                        // Two debug entries record the settings path and the license XML, and an
                        // error entry records the loader's message.
                        DiagnosticLogger.Log(EQlmLogTypes.Debug, 255, StringResourceLookup.Get(33458), MessageFormatter.Format(StringResourceLookup.Get(33344), SettingsPathProvider.GetPath(this)));
                        DiagnosticLogger.Log(EQlmLogTypes.Debug, 260, StringResourceLookup.Get(33458), MessageFormatter.Format(StringResourceLookup.Get(33284), licenseXml));
                        DiagnosticLogger.Log(EQlmLogTypes.Error, 265, StringResourceLookup.Get(33458), MessageFormatter.Format(StringResourceLookup.Get(33302), errorMessage));
                        // The detailed reason survives only in the log, because errorMessage is
                        // replaced by the generic invalid-license text.
                        errorMessage = InvalidLicenseText.Get();
                    }
                }
                else
                {
                    errorMessage = MissingLicenseText.Get();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including I/O failure while writing the file, becomes the error
                // text and success stays false.
                errorMessage = ExceptionMessageFormatter.Format(ex);
            }
            return success;
        }

        /// <summary>
        /// Reads the XML file written by WriteProductPropertiesFile API. Returns an instance of IQlmProductProperties.
        /// </summary>
        /// <param name="productPropertiesFileName">The path and name of the XML file.</param>
        /// <param name="errorMessage">The error message if any.</param>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;

            // Starts as an empty instance, so a missing file or an exception still returns a
            // non-null object with errorMessage set.
            IQlmProductProperties retVal = ProductPropertiesFactory.Create();

            try
            {
                if (FileHelper.Exists(productPropertiesFileName))
                {
                    // The reader is opened before the inner try, so an exception during opening
                    // goes straight to the outer catch, with nothing to dispose.
                    StreamReader reader = StreamReaderFactory.Open(productPropertiesFileName, DefaultPathProvider.Get(), true);
                    try
                    {
                        string licenseXml = ReaderText.ReadToEnd(reader);
                        // ParseProductProperties can return null when the XML fails validation, so
                        // callers must check for null as well as errorMessage.
                        retVal = ParseProductProperties(licenseXml, out errorMessage);
                    }
                    finally
                    {
                        // The finally block disposes the reader even if reading or parsing throws.
                        if (reader != null)
                        {
                            DisposeHelper.Dispose(reader);
                        }
                    }
                }
                else
                {
                    // A missing path is reported as text, not thrown, and the empty instance is
                    // returned.
                    errorMessage = MessageFormatter.Format(PathMissingText.Get(), productPropertiesFileName);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionMessageFormatter.Format(ex);
            }

            return retVal;
        }

        /// <summary>
        /// Parses the XML Product Properties and constructs an instance of IQlmProductProperties.
        /// </summary>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties retVal = ProductPropertiesFactory.Create();

            try
            {
                // Validation runs first against the settings path, and on failure the reader fills
                // errorMessage with its reason.
                bool valid = ProductPropertiesReader.Read(retVal, productPropertiesXml, SettingsPathProvider.GetPath(this), ref errorMessage);

                if (!valid)
                {
                    // Invalid XML returns null, not the empty instance, which is the only null
                    // path in this method.
                    return null;
                }

                // Fields are copied from the XML only after validation succeeded.
                ProductPropertiesPopulator.Populate(retVal, productPropertiesXml);
            }
            catch (Exception ex)
            {
                // An exception from validation or population returns the instance created above,
                // possibly partly filled, with the exception text in errorMessage.
                errorMessage = ExceptionMessageFormatter.Format(ex);
            }

            return retVal;
        }

        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;

            // If either the key or the XML is null or empty, the method returns false with an
            // empty errorMessage, so the caller gets no reason.
            if (!VersionStringChecker.IsNullOrEmpty(publicKey) && !VersionStringChecker.IsNullOrEmpty(xmlValue))
            {
                try
                {
                    // The signer is sized from the public key's own key size before the key is
                    // loaded into it.
                    int keySize = RsaKeySizeReader.GetKeySize(publicKey);
                    XmlRsaSigner verificationProvider = XmlRsaSignerFactory.Create(keySize);
                    try
                    {
                        RsaPublicKeyLoader.Load(verificationProvider, publicKey);
                        // The method's result is the verifier's result; a false result gets the
                        // generic invalid-license message.
                        retVal = XmlSignatureVerifier.Verify(verificationProvider, xmlValue);
                        bool failed = !retVal;
                        if (failed)
                        {
                            errorMessage = InvalidLicenseText.Get();
                        }
                    }
                    finally
                    {
                        // The signer is disposed in finally whether verification succeeds, fails
                        // or throws.
                        if (verificationProvider != null)
                        {
                            DisposeHelper.Dispose(verificationProvider);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from reading the key size, loading the key or verifying are
                    // reported as text; retVal stays false unless verification had already
                    // returned true.
                    errorMessage = ExceptionMessageFormatter.Format(ex);
                }
            }

            return retVal;
        }

        #endregion

        #region VIRTUAL METHODS
        /// <summary>
        /// Validates the license file.
        /// </summary>
        public virtual bool ValidateLicenseFile(string webServiceUrl, 
                                                string licenseFileName, 
                                                string activationKey, 
                                                string computerID, 
                                                ELicenseBinding licenseBinding, 
                                                out ILicenseInfo licenseInfo)
        {
            // licenseInfo is created first so the out value is never null, even when the file is
            // missing.
            licenseInfo = LicenseInfoFactory.Create();
            bool retVal = false;

            // Only existence is checked; an exception while reading the file is not caught here
            // and reaches the caller.
            if (FileHelper.Exists(licenseFileName))
            {
                string licenseFileContent = FileReader.ReadAllText(licenseFileName, DefaultPathProvider.Get());
                // ValidateLicense replaces licenseInfo through its own out parameter with the
                // result of checking the file's text.
                retVal = ValidateLicense(webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, out licenseInfo);
            }
            else
            {
                // A missing file is recorded on licenseInfo instead of thrown, and the method
                // returns false.
                LicenseErrorWriter.SetError(licenseInfo, MessageFormatter.Format(PathMissingText.Get(), licenseFileName));
            }
            return retVal;
        }
        #endregion
    }
    #endregion
}
