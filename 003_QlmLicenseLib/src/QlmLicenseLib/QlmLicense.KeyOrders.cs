/*
 * Implements licensing operations on the partial QlmLicense class: it asks a web service for trial
 * keys and product features, requests activation keys and orders, and handles signed
 * product-properties XML and license files. The two service calls follow the same path. They reset
 * the service session, configure the URL, encrypt one input value and send it either by a direct
 * query or through a SOAP client built for that URL. They then parse the reply into an
 * ILicenseInfo and pull out the wanted value. The activation-key and order methods put a single
 * features value into a four-slot array and pass the rest of the work to helpers. The
 * product-properties and license-file methods read or write files, check signatures against this
 * computer's ID, and report failure through an out error string instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Security.Cryptography.Xml;
using System.Net;
using QlmLicenseLib.QlmWebService;
using Microsoft.Win32;
using System.Security;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
        /// <summary>
        /// Returns the activation keys taken from the parsed service reply, or an empty string if
        /// parsing fails. The raw reply, or the handled error text, is passed back through
        /// response.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            string result = string.Empty;
            response = string.Empty;
            // The reset and URL configuration run before the try block, so an exception thrown by
            // either one reaches the caller instead of being turned into response text.
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // Only computerID is encrypted. The computer name, email, features and other
                // values are sent as given, along with the product ID, version and language read
                // from this instance.
                string sParameters = ValueEncryptor.Encrypt(wsUtils, computerID, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                // The transport is chosen per call: either a direct query to the resolved endpoint
                // or a QlmService SOAP client built with a fresh binding and the
                // enableSoapExtension setting.
                if (ServiceAvailabilityChecker.CanDirectQuery(this, webServiceUrl))
                {
                    response = Holder358.CreateComputerBoundTrialKey(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), sParameters, computerName, Holder322.GetProductID(this), Holder323.GetMajorVersion(this), Holder324.GetMinorVersion(this), email, features, affiliateID, userData1, Holder357.GetLanguage(this));
                }
                else
                {
                    QlmService qlmService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    response = Holder360.GetResult(Holder359.CreateComputerBoundTrialKey(qlmService, QlmWebServiceUtils.soapExtension, sParameters, computerName, Holder322.GetProductID(this), Holder323.GetMajorVersion(this), Holder324.GetMinorVersion(this), email, features, affiliateID, userData1, Holder357.GetLanguage(this))).response;
                }
            }
            catch (WebException wex)
            {
                // A WebException from either path becomes error text in response, and the parsing
                // below still runs on that text. Exceptions of other types propagate to the
                // caller.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }
            try
            {
                ILicenseInfo outLicenseInfo = LicenseInfoFactory.Create();
                string decryptedResponse = string.Empty;
                // The parser fills decryptedResponse, but this method returns only the activation
                // keys taken from outLicenseInfo.
                if (LicenseInfoParser.TryParse(this, response, ref outLicenseInfo, ref decryptedResponse))
                {
                    result = LicenseInfoExtractor.GetActivationKeys(outLicenseInfo);
                }
            }
            catch (WebException wex2)
            {
                // In this branch result stays empty, and response is replaced with the handled
                // error text.
                response = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), wex2, webServiceUrl);
            }
            return result;
        }
        /// <summary>
        /// Works like CreateComputerBoundTrialKey. The raw service reply is kept in the local named
        /// empty, and any parse error text reaches the caller through errorMessage.
        /// </summary>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string result = string.Empty;
            string empty = string.Empty;
            errorMessage = string.Empty;
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                // The product name is the only encrypted value. The product ID and the major and
                // minor versions are sent as plain integers.
                string text = ValueEncryptor.Encrypt(wsUtils, productName, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);
                if (ServiceAvailabilityChecker.CanDirectQuery(this, webServiceUrl))
                {
                    empty = Holder361.GetProductFeatures(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), text, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmService qlmService = ServiceClientFactory.Create(this, webServiceUrl, BindingFactory.Create(this), enableSoapExtension);
                    empty = Holder363.GetResult(Holder362.GetProductFeatures(qlmService, QlmWebServiceUtils.soapExtension, text, productID, majorVersion, minorVersion)).result;
                }
            }
            catch (WebException wex)
            {
                empty = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }
            try
            {
                ILicenseInfo outLicenseInfo = LicenseInfoFactory.Create();
                // errorMessage is passed by ref, so a parse failure message written by TryParse
                // goes straight back to the caller.
                if (LicenseInfoParser.TryParse(this, empty, ref outLicenseInfo, ref errorMessage))
                {
                    result = Holder364.GetProductFeatures(outLicenseInfo);
                }
            }
            catch (WebException wex2)
            {
                errorMessage = WebExceptionHandler.Handle(this, ErrorContextProvider.GetContext(), wex2, webServiceUrl);
            }
            return result;
        }
		public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
		{
            response = string.Empty;
            // The single features value goes into slot 0 of a four-element array and the other
            // slots are set to zero. For example, features 5 becomes {5, 0, 0, 0}.
            int[] array = new int[4];
            array[0] = features;
            array[1] = 0;
            array[2] = 0;
            array[3] = 0;
            // response has to be assigned before it can be passed by ref, which is why it is set
            // to an empty string first.
            Holder365.CreateActivationKey(this, webServiceUrl, email, array, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, ref response);
			return;
		}
        /// <summary>
        /// Packs features the same way as CreateActivationKey and also passes expiryDate and
        /// expiryDuration to the helper.
        /// </summary>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;
            int[] array = new int[4];
            array[0] = features;
            array[1] = 0;
            array[2] = 0;
            array[3] = 0;
            Holder366.CreateActivationKeyWithExpiryDate(this, webServiceUrl, email, array, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, ref response);
        }
        /// <summary>
        /// Packs features the same way and also sends the order ID and order status along with the
        /// expiry values.
        /// </summary>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;
            int[] array = new int[4];
            array[0] = features;
            array[1] = 0;
            array[2] = 0;
            array[3] = 0;
            Holder367.CreateOrder(this, webServiceUrl, email, array, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, ref response);
        }
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                string inProductProperties = string.Empty;
                // The license key is read with an empty first argument. Its product-properties
                // text comes back as the return value, and an empty result ends the method early
                // with the read error.
                string text = Holder368.ReadLicenseKey(this, string.Empty, activationKey, ref inProductProperties);
                if (StringChecks.IsNullOrEmpty(text))
                {
                    errorMessage = Holder369.GetReadError();
                    return false;
                }
                QlmProductProperties productProperties = ProductPropertiesFactory.Create();
                // The file is written before the text is parsed, so licenseFile is created even
                // when the validation below fails.
                EncryptedFileWriter.Write(licenseFile, text, FileWriteOptionsFactory.Create(false));
                // The properties are parsed against this computer's ID, so text produced for
                // another computer is expected to fail here.
                if (Holder371.Parse(productProperties, text, Holder370.GetComputerID(this), ref errorMessage))
                {
                    result = true;
                }
                else
                {
                    // On failure, three reports record the computer ID, the properties text and
                    // the parser's message. errorMessage is then replaced by the generic
                    // validation error, so the detailed message appears only in those reports.
                    ErrorReporter.Report(4, 255, ResourceStringLookup.GetString(55017), StringFormatter2.Format(ResourceStringLookup.GetString(54811), Holder370.GetComputerID(this)));
                    ErrorReporter.Report(4, 260, ResourceStringLookup.GetString(55017), StringFormatter2.Format(ResourceStringLookup.GetString(54824), text));
                    ErrorReporter.Report(1, 265, ResourceStringLookup.GetString(55017), StringFormatter2.Format(ResourceStringLookup.GetString(54875), errorMessage));
                    errorMessage = Holder372.GetValidationError();
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the file write, becomes the error text, and
                // the method returns false.
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return result;
        }
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;
            // A new properties object is returned when the file is missing or an exception occurs.
            // Otherwise the method returns whatever ParseProductProperties gives back.
            IQlmProductProperties qlmProductProperties = ProductPropertiesFactory.Create();
            try
            {
                if (FileChecker.Exists(productPropertiesFileName))
                {
                    // The finally block disposes the reader whether or not reading or parsing
                    // throws.
                    StreamReader streamReader = Holder373.OpenReader(productPropertiesFileName, AppPathProvider.GetEncoding(), true);
                    try
                    {
                        string xmlValue = ProductPropertiesReader.ReadToEnd(streamReader);
                        qlmProductProperties = Holder374.ParseProductProperties(this, xmlValue, ref errorMessage);
                    }
                    finally
                    {
                        if (streamReader != null)
                        {
                            DisposeHelper.Dispose(streamReader);
                        }
                    }
                }
                else
                {
                    // A missing file produces a formatted message with the file name instead of an
                    // exception.
                    errorMessage = StringFormatter2.Format(ResourceNameProvider.GetMessage(), productPropertiesFileName);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return qlmProductProperties;
        }
        /// <summary>
        /// Returns null when the signature check fails. If an exception occurs, it returns the new,
        /// unloaded object with errorMessage set, so callers have to check errorMessage as well as
        /// the result.
        /// </summary>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties qlmProductProperties = ProductPropertiesFactory.Create();
            IQlmProductProperties result;
            try
            {
                // The signature is checked against this computer's ID before anything is loaded
                // into the properties object.
                if (!Holder375.ValidateSignature(qlmProductProperties, productPropertiesXml, Holder370.GetComputerID(this), ref errorMessage))
                {
                    result = null;
                    return result;
                }
                Holder376.Load(qlmProductProperties, productPropertiesXml);
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            result = qlmProductProperties;
            return result;
        }
        /// <summary>
        /// Returns false with an empty errorMessage when either the XML or the public key is null
        /// or empty.
        /// </summary>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool flag = false;
            errorMessage = string.Empty;
            if (!StringChecks.IsNullOrEmpty(publicKey) && !StringChecks.IsNullOrEmpty(xmlValue))
            {
                try
                {
                    // The key size is read from the public key and used to create the signer
                    // before the key is imported.
                    int keySize = Holder377.GetKeySize(publicKey);
                    RsaXmlSigner signer = Holder378.Create(keySize);
                    try
                    {
                        Holder379.ImportKey(signer, publicKey);
                        flag = Holder380.Verify(signer, xmlValue);
                        if (!flag)
                        {
                            // A failed verification sets the generic validation error. If an
                            // exception is thrown, the exception text replaces it and the method
                            // returns false.
                            errorMessage = Holder372.GetValidationError();
                        }
                    }
                    finally
                    {
                        if (signer != null)
                        {
                            // The signer is disposed whether verification succeeds or throws.
                            DisposeHelper.Dispose(signer);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ExceptionDescriber.Describe(ex);
                }
            }
            return flag;
        }
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding, out ILicenseInfo licenseInfo)
        {
            bool flag = false;
            licenseInfo = LicenseInfoFactory.Create();
            // A missing file records the error on licenseInfo, sets its computer value to 0 and
            // returns false without contacting the service.
            if (!FileChecker.Exists(licenseFileName))
            {
                LicenseErrorRecorder.SetError(licenseInfo, StringFormatter2.Format(ResourceNameProvider.GetMessage(), licenseFileName));
                LicenseComputerSetter.Set(licenseInfo, 0);
                flag = false;
            }
            else
            {
                // The whole file is read with the application's encoding and passed as content to
                // the validation helper, which can replace licenseInfo through ref.
                string licenseFileContent = FileReader.ReadAllText(licenseFileName, AppPathProvider.GetEncoding());
                flag = Holder381.ValidateLicenseFileContent(this, webServiceUrl, licenseFileContent, activationKey, computerID, licenseBinding, ref licenseInfo);
            }
            return flag;
        }
	}
}
