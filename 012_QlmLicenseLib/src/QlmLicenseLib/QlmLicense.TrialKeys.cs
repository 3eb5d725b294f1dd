/*
 * Calls a licensing web service to issue computer-bound trial keys and fetch product features,
 * using the WCF client when the URL ends in ".svc" and the ASMX client otherwise. The computer ID
 * or product name is encrypted with the product public key before it is sent. Each service call
 * runs the trial-configuration and HTTPS checks first, then passes the raw reply string to
 * GetResult, which fills a license info object or reports an error. The integer-feature overloads
 * put one feature value into a four-slot array and delegate to the array overloads. The other
 * methods write, read and parse product-properties XML against the key from GetPublicKey, and
 * validate a license file through ValidateXmlText.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region public methods

        /// <summary>
        /// Returns the trial activation key, or an empty string when GetResult rejects the reply.
        /// The response out parameter holds either the raw service reply or a formatted web error
        /// message.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName,
            string email, string features, string affiliateID, string userData1, out string response)
        {
            string res = string.Empty;
            QlmService webService;
            response = string.Empty;

            // These checks run outside the try block, so any exception they throw reaches the
            // caller instead of being turned into a response message.
            CheckTrialConfiguration();
            CheckForHTTPSAndConfigure(webServiceUrl);

            try
            {
                // Both transports receive the same encrypted computer ID, built with the product
                // public key and the encryptionEncoding field.
                var encryptedComputerID = wsUtils.EncryptWithVendorPublicKey(computerID, wsUtils.GetProductPublicKey(), encryptionEncoding);

                if (webServiceUrl.ToLower().EndsWith(".svc"))
                    response = GetWCFService(webServiceUrl).CreateComputerBoundTrialKey(encryptedComputerID, computerName,
                        licenseBinding.ToString(), email, features, affiliateID, userData1, enableSoapExtension);
                else
                {
                    webService = CreateASMXService(webServiceUrl, this.GetProductName(), enableSoapExtension);
                    // The ASMX proxy takes the soap extension value as its first argument and
                    // returns a wrapper, and only its response field is kept.
                    response = webService.CreateComputerBoundTrialKey(QlmWebServiceUtils.soapExtension,
                        encryptedComputerID, computerName, licenseBinding.ToString(), email, features, affiliateID, userData1, enableSoapExtension).response;
                }
            }
            catch (System.Net.WebException exc)
            {
                // Only WebException is caught. The error text becomes the response and is still
                // fed to GetResult below, which will normally reject it and make the method return
                // an empty string.
                response = GetWebErrorMessage(QlmDiagnostics.GetInstance(), exc, webServiceUrl);
            }

            try
            {
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                string errorMessage = string.Empty;

                // The local errorMessage that GetResult fills is discarded, so callers must
                // inspect response to learn why no key came back.
                bool ok = GetResult(response, ref licenseInfo, ref errorMessage);
                if (!ok) return string.Empty;

                res = licenseInfo.ActivationKey;
            }
            catch (System.Net.WebException exc)
            {
                // A web error at this stage overwrites response, but res stays empty.
                response = GetWebErrorMessage(QlmDiagnostics.GetInstance(), exc, webServiceUrl);
            }

            return res;
        }

        /// <summary>
        /// Follows the same pattern as the trial-key call, but returns the Features value of the
        /// parsed reply. Unlike the trial-key call, the GetResult error reaches the caller through
        /// errorMessage.
        /// </summary>
        public string GetProductFeatures(string webServiceUrl, string productName,
            int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string res = string.Empty;
            string features = string.Empty;
            errorMessage = string.Empty;
            QlmService webService;

            CheckTrialConfiguration();
            CheckForHTTPSAndConfigure(webServiceUrl);

            try
            {
                var encryptedProductName = wsUtils.EncryptWithVendorPublicKey(productName, wsUtils.GetProductPublicKey(), encryptionEncoding);
                if (webServiceUrl.ToLower().EndsWith(".svc"))
                {
                    res = GetWCFService(webServiceUrl).GetProductFeatures(encryptedProductName,
                        productID, majorVersion, minorVersion);
                }
                else
                {
                    webService = CreateASMXService(webServiceUrl, this.GetProductName(), enableSoapExtension);
                    res = webService.GetProductFeatures(QlmWebServiceUtils.soapExtension, encryptedProductName,
                        productID, majorVersion, minorVersion).result;
                }
            }
            catch (System.Net.WebException exc)
            {
                // The web error text goes into res, so GetResult below parses it as if it were a
                // service reply.
                res = GetWebErrorMessage(QlmDiagnostics.GetInstance(), exc, webServiceUrl);
            }

            try
            {
                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();

                // The errorMessage filled here is the caller's out parameter, so a rejected reply
                // is reported directly.
                bool ok = GetResult(res, ref licenseInfo, ref errorMessage);
                if (!ok) return string.Empty;

                features = licenseInfo.Features;
            }
            catch (System.Net.WebException exc)
            {
                errorMessage = GetWebErrorMessage(QlmDiagnostics.GetInstance(), exc, webServiceUrl);
            }

            return features;
        }

        /// <summary>
        /// Puts the single feature value into slot 0 of a four-element array and zeros the rest.
        /// For example, features = 5 becomes [5, 0, 0, 0] before it is passed to the array
        /// overload.
        /// </summary>
        public void CreateActivationKey(string webServiceUrl, string email,
            int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            int[] faFeatures = new int[4];
            response = string.Empty;

            faFeatures[0] = features;
            faFeatures[1] = 0;
            faFeatures[2] = 0;
            faFeatures[3] = 0;

            CreateActivationKey(webServiceUrl, email, faFeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                out response);
        }

        /// <summary>
        /// Uses the same slot-0 feature packing as CreateActivationKey, and passes expiryDate and
        /// expiryDuration through unchanged.
        /// </summary>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email,
            int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            var faFeatures = new int[4];
            response = string.Empty;

            faFeatures[0] = features;
            faFeatures[1] = 0;
            faFeatures[2] = 0;
            faFeatures[3] = 0;

            CreateActivationKeyWithExpiryDate(webServiceUrl, email, faFeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Uses the same slot-0 feature packing, and adds orderID and orderStatus to the arguments
        /// passed to the array-based CreateOrder.
        /// </summary>
        public void CreateOrder(string webServiceUrl, string email,
            int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
            string orderID, int orderStatus, out string response)
        {
            var faFeatures = new int[4];
            response = string.Empty;

            faFeatures[0] = features;
            faFeatures[1] = 0;
            faFeatures[2] = 0;
            faFeatures[3] = 0;

            CreateOrder(webServiceUrl, email, faFeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID,
                expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Returns true only when the XML built from the activation key was written and then parsed
        /// successfully with the public key.
        /// </summary>
        public bool WriteProductPropertiesFile(string activationKey,
            string licenseFile, out string errorMessage)
        {
            errorMessage = string.Empty;
            var retVal = false;
            try
            {
                var key = string.Empty;
                // An empty string is passed as the first argument, and the key output is not used
                // afterwards.
                var productPropertiesXml = GetProductPropertiesXml(string.Empty, activationKey, out key);
                if (string.IsNullOrEmpty(productPropertiesXml))
                {
                    errorMessage = QlmDiagnostics.GetLiteral("MSG_INVALID_ACTIVATION_KEY");
                    return false;
                }

                var productProperties = QlmProductProperties.Create();

                // The file is written before parsing, so it stays on disk even when the signature
                // check below fails. UTF8Encoding(false) writes it without a byte-order mark.
                File.WriteAllText(licenseFile, productPropertiesXml, new UTF8Encoding(false));

                // If parsing fails, three event-log entries record the public key, the XML and the
                // parser's error. The caller then receives a generic signature-failure message in
                // place of the detailed one.
                if (productProperties.ParseXML(productPropertiesXml, GetPublicKey(), out errorMessage))
                    retVal = true;
                else
                {
                    EventLogger.Log(EventLogEntryType.Information, 255, MessageKeys.Resolve(114564),
                        string.Format(MessageKeys.Resolve(113022), GetPublicKey()));
                    EventLogger.Log(EventLogEntryType.Information, 260, MessageKeys.Resolve(114564),
                        string.Format(MessageKeys.Resolve(112910), productPropertiesXml));
                    EventLogger.Log(EventLogEntryType.Error, 265, MessageKeys.Resolve(114564),
                        string.Format(MessageKeys.Resolve(114624), errorMessage));
                    errorMessage = QlmDiagnostics.GetLiteral("MSG_SIGNATURE_VALIDATION_FAILED");
                }
            }
            catch (Exception exc)
            {
                // I/O and other exceptions end up here, and the method returns false with the
                // formatted exception text.
                errorMessage = QlmDiagnostics.FormatException(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Returns an empty properties object if the file is missing or an exception occurs, and
        /// returns null if ParseProductProperties rejects the XML.
        /// </summary>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = string.Empty;
            IQlmProductProperties retVal = QlmProductProperties.Create();

            try
            {
                if (File.Exists(productPropertiesFileName))
                {
                    // Reads the file as UTF-8 unless a byte-order mark indicates another encoding.
                    using (var sr = new StreamReader(productPropertiesFileName, Encoding.UTF8, true))
                    {
                        var xml = sr.ReadToEnd();
                        retVal = ParseProductProperties(xml, out errorMessage);
                    }
                }
                else
                    errorMessage = QlmDiagnostics.GetLiteral("MSG_FILE_NOT_FOUND", productPropertiesFileName);
            }
            catch (Exception exc)
            {
                errorMessage = QlmDiagnostics.FormatException(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Returns null when ParseXML reports failure. If an exception is thrown instead, the
        /// possibly partly filled object is still returned, with the exception text in
        /// errorMessage.
        /// </summary>
        public IQlmProductProperties ParseProductProperties(string productPropertiesXml, out string errorMessage)
        {
            errorMessage = string.Empty;
            var retVal = QlmProductProperties.Create();
            try
            {
                if (!retVal.ParseXML(productPropertiesXml, GetPublicKey(), out errorMessage))
                    return null;
                // The source XML is stored on the object only after a successful parse.
                retVal.SetXML(productPropertiesXml);
            }
            catch (Exception exc)
            {
                errorMessage = QlmDiagnostics.FormatException(exc);
            }
            return retVal;
        }

        /// <summary>
        /// Returns false with an empty errorMessage when either input is null or empty, so the
        /// caller gets no error text in that case.
        /// </summary>
        public bool ValidateSignature(string xmlValue, string publicKey, out string errorMessage)
        {
            bool retVal = false;
            errorMessage = string.Empty;
            if (!string.IsNullOrEmpty(publicKey) && !string.IsNullOrEmpty(xmlValue))
                try
                {
                    // The public key string is itself loaded as XML to build the RSA key object,
                    // and then loaded into that key again as a public key.
                    var xmlDoc = QlmXml.LoadXml(publicKey);
                    using (var rsaKey = QlmXml.RsaKey(xmlDoc))
                    {
                        rsaKey.LoadPublicKey(publicKey);

                        // A false result from the check, as opposed to an exception, produces the
                        // signature-failure message.
                        retVal = rsaKey.VerifyString(xmlValue);
                        if (!retVal)
                        {
                            errorMessage = QlmDiagnostics.GetLiteral("MSG_SIGNATURE_VALIDATION_FAILED");
                        }
                    }
                }
                catch (Exception exc)
                {
                    errorMessage = QlmDiagnostics.FormatException(exc);
                }

            return retVal;
        }

        /// <summary>
        /// Validates the ProductProperties
        /// </summary>
        public virtual bool ValidateLicenseFile(string webServiceUrl, string licenseFileName, string activationKey, string computerID, ELicenseBinding licenseBinding,
            out ILicenseInfo licenseInfo)
        {
            var retVal = false;
            var xml = string.Empty;

            // The object is created up front so the missing-file branch has something to fill.
            // When the file exists, ValidateXmlText replaces it through its own out parameter.
            licenseInfo = LicenseInfoFactory.Create();

            if (File.Exists(licenseFileName))
            {
                // Exceptions from reading the file are not caught here and propagate to the
                // caller.
                xml = File.ReadAllText(licenseFileName, Encoding.UTF8);
                retVal = ValidateXmlText(webServiceUrl, xml, activationKey, computerID, licenseBinding, out licenseInfo);
            }
            else
            {
                licenseInfo.LicenseError = QlmDiagnostics.GetLiteral("MSG_FILE_NOT_FOUND", licenseFileName);
                licenseInfo.LicenseStatus = 0;
            }

            return retVal;
        }
        #endregion
    }
}
