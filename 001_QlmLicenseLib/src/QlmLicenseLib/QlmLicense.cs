/*
 * Part of the QlmLicense class: it asks a license web service for computer-bound trial keys and
 * product features, and turns older single-integer feature calls into the four-slot array form
 * used by the Ex variants. It also writes a product-properties file and checks its signature. Each
 * web call runs DisplayNagDialog and EnsureProfessionalApiAllowed first, then encrypts one
 * identifying value with the communication key. UseNetCoreServer then picks the extension client
 * or the SOAP client. The raw response string goes through ParseResults into a LicenseInfo, from
 * which the wanted field is read.
 */
using System;
using System.Security;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

        #region IQlmLicense declaration and public fields

        /// <summary>
        /// An empty or null version counts as supported; otherwise it must equal one entry of
        /// qlmVersions. System.Version equality compares every component, so "1.0" (Build -1) does
        /// not match "1.0.0" (Build 0). A malformed string makes the Version constructor throw.
        /// </summary>
        private bool IsSupportedVersion(string version)
        {
            if (string.IsNullOrEmpty(version)) return true;

            Version v = new Version(version);

            foreach (string sVersion in qlmVersions)
            {
                Version version2 = new Version(sVersion);
                if (v == version2)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
        #region IQlmLicense public functions

        /// <summary>
        /// Please use CreateComputerBoundTrialKey from the Operations function table instead.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, 
                                                   string features, string affiliateID, string userData1, out string response)
        {
            string encryptedActivationKey = string.Empty;
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // Only the computer ID is encrypted here; the computer name, email, features and
                // other values are passed as given.
                string encryptedComputerID = wsUtils.Encrypt(computerID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // Both branches send the same values, and the product ID, versions and Version
                // come from this instance. The .NET Core path gets the URL through
                // GetWebServiceUrl, while the SOAP client is built from the raw URL and GUID.
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateComputerBoundTrialKeyEx(this, GetWebServiceUrl(webServiceUrl),
                                                    encryptedComputerID, computerName, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                    email, features, affiliateID, userData1, this.Version);
                }
                else 
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    // Result blocks the calling thread until the asynchronous SOAP call finishes.
                    response = service.CreateComputerBoundTrialKeyExAsync(QlmWebServiceUtils.soapExtension, encryptedComputerID, computerName, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                                          email, features, affiliateID, userData1, this.Version).Result.response;
                }
            }
            catch (WebException ex)
            {
                // The error text built here replaces the response, so it still reaches
                // ParseResults below, which decides whether any key is returned.
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo oLicenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;                
                // A key is returned only when ParseResults succeeds. Otherwise the method returns
                // an empty string and the caller must inspect response.
                if (ParseResults(response, ref oLicenseInfo, ref errorMessage))
                {
                    encryptedActivationKey = oLicenseInfo.ComputerKey; 
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            return encryptedActivationKey;
        }

        /// <summary>
        /// Call this function to retrieve the product features for a product.
        /// </summary>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            // Follows the same request, parse and extract sequence as CreateComputerBoundTrialKey,
            // but takes the product details as arguments instead of reading them from this
            // instance.
            string productFeatures = string.Empty;
            string response = string.Empty;
            errorMessage = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // The product name is the only argument encrypted; the ID and version numbers are
                // sent as plain integers.
                string encryptedProductName = wsUtils.Encrypt(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetProductFeatures(this, GetWebServiceUrl(webServiceUrl), encryptedProductName, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.GetProductFeaturesAsync(QlmWebServiceUtils.soapExtension, encryptedProductName, productID, majorVersion, minorVersion).Result.result;
                }
            }
            catch (WebException ex)
            {
                // The failure text goes into response rather than errorMessage, so it is handled
                // by the same ParseResults call as a normal reply.
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo oLicenseInfo = new LicenseInfo();

                if (ParseResults(response, ref oLicenseInfo, ref errorMessage))
                {
                    // Features stays empty unless parsing succeeds, so an empty return with a
                    // non-empty errorMessage marks a failed lookup.
                    productFeatures = oLicenseInfo.Features;
                }
            }
            catch (WebException ex)
            {
                 errorMessage = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            return productFeatures;
        }

        /// <summary>
        /// Please use CreateActivationKey from the Operations function table instead.
        /// </summary>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
                                string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            // The single feature value fills slot 0 and the other three slots are zero. For
            // example, features = 5 becomes {5, 0, 0, 0} before the Ex overload is called.
            int[] featureArray = new int[4];
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;
            CreateActivationKeyEx(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                  userData1, affiliateID, out response);
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats,
                                                      bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, 
                                                      string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;
            // Same packing as CreateActivationKey, so only slot 0 carries the caller's features.
            // The expiry date and duration are passed through unchanged.
            int[] featureArray = new int[4];
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            CreateActivationKeyWithExpiryDateEx(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey,
                                          qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Please use CreateOrder from the Operations function table instead.
        /// </summary>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
                                string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                string orderID, int orderStatus, out string response)
        {
            response = string.Empty;
            // Packs features the same way, then forwards the order ID and status with all the
            // other arguments to CreateOrderEx.
            int[] featureArray = new int[4];
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;
            CreateOrderEx(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                          userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Write the product properties for a product activation key into an Xml file
        /// </summary>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;

            try
            {
                string response = string.Empty;
                // The web service URL argument is an empty string here. A null or empty result is
                // reported as a missing license, not as an exception.
                string productProperties = this.GetProductProperties(string.Empty, activationKey, out response);

                if (string.IsNullOrEmpty(productProperties))
                {
                    errorMessage = Resources.ProductPropertyLicenseNotFound;
                    return false;
                }

                QlmProductProperties qlmProductProperties = new QlmProductProperties();
                // The file is written before the signature is checked, so it stays on disk even
                // when validation fails. UTF8Encoding(false) writes the text without a byte-order
                // mark.
                System.IO.File.WriteAllText(licenseFile, productProperties, new System.Text.UTF8Encoding(false));

                // The signature is checked against the same text that was just written, using this
                // instance's RsaPublicKey.
                if (qlmProductProperties.ValidateSignature(productProperties, this.RsaPublicKey, out errorMessage))
                {
                    result = true;
                }
                else
                {
                    // On failure, the public key, the properties text and the detailed error are
                    // logged under event IDs 255, 260 and 265. The caller only receives the
                    // generic InvalidSignature message.
                    LogEvent(EventLogEntryType.Information, 255, THIS_MODULE, string.Format("PublicKey: {0}", this.RsaPublicKey));
                    LogEvent(EventLogEntryType.Information, 260, THIS_MODULE, string.Format("Properties: {0}", productProperties));
                    LogEvent(EventLogEntryType.Error, 265, THIS_MODULE, string.Format("Error: {0}", errorMessage));
                    errorMessage = Resources.InvalidSignature;
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a file write failure or one thrown by
                // GetProductProperties, ends in false with the exception's message.
                errorMessage = ex.Message;
            }

            return result;
        }

        #endregion
    }
}
