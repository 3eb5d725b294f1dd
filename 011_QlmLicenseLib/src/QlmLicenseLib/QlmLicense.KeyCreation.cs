using System;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Create an Activation Key
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="email">Email address of the customer</param>
        /// <param name="arguments">Order arguments</param>
        /// <param name="response">Activation Key, or an error message</param>
        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            try
            {
                response = String.Empty;

                // The email is encrypted with encryptionEncoding before it is sent on either path.
                var encodedEmail = wsUtils.Encrypt(email, encryptionEncoding);

                // Transport is chosen by a substring test on the whole URL: any URL containing
                // "https" anywhere takes the SOAP QlmService path, everything else takes the ASP
                // service.
                if (webServiceUrl.Contains("https"))
                {
                    QlmLicenseLib.QlmWebService.QlmService wsv = wsUtils.GetQlmService(webServiceUrl, EncryptionToken, enableSoapExtension);

                    QlmAspService.QlmArguments args = wsUtils.ConvertArgs(arguments);
                    // The SOAP path needs the arguments converted to the QlmAspService type first,
                    // while the ASP path takes the caller's QlmArguments as they are.
                    response = wsv.CreateActivationKeyFromArgs(QlmWebServiceUtils.soapExtension, encodedEmail, args).response;
                }
                else
                {
                    response = wsUtils.GetQlmAspService(webServiceUrl).CreateActivationKeyFromArgs(encodedEmail, arguments);
                }
            }
            catch (System.Net.WebException lwse)
            {
                // On a network failure the error text is returned through response, in the same
                // out parameter that carries a key on success, so callers cannot tell the two
                // apart by type.
                response = wsUtils.WebExceptionMessage(settings.Manager, lwse, webServiceUrl);
            }
        }

        /// <summary>
        /// Create an Activation Key
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="email">Email address of the customer</param>
        /// <param name="features">Product features</param>
        /// <param name="numSeats">Number of seats</param>
        /// <param name="useMultipleActivationsKey">Whether the key allows multiple activations</param>
        /// <param name="qlmVersion">Product version</param>
        /// <param name="vendor">Vendor</param>
        /// <param name="userData1">User data</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="response">Activation Key, or an error message</param>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            // The single features value goes in the first of four slots and the rest are zero, so
            // features 5 becomes { 5, 0, 0, 0 }.
            int[] arrFeatures = new int[4];
            arrFeatures[0] = features;
            arrFeatures[1] = 0;
            arrFeatures[2] = 0;
            arrFeatures[3] = 0;
            // response must be assigned before it is passed on as out; the called overload sets it
            // again.
            response = String.Empty;
            CreateActivationKey(webServiceUrl, email, arrFeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, out response);
        }

        /// <summary>
        /// Create an Activation Key
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="email">Email address of the customer</param>
        /// <param name="features">Product features</param>
        /// <param name="numSeats">Number of seats</param>
        /// <param name="useMultipleActivationsKey">Whether the key allows multiple activations</param>
        /// <param name="qlmVersion">Product version</param>
        /// <param name="vendor">Vendor</param>
        /// <param name="userData1">User data</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry date of the license</param>
        /// <param name="expiryDuration">Expiry duration of the license</param>
        /// <param name="response">Activation Key, or an error message</param>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            // Same four-slot layout as CreateActivationKey: only the first slot carries the
            // caller's features.
            int[] arrFeatures = new int[4];
            arrFeatures[0] = features;
            arrFeatures[1] = 0;
            arrFeatures[2] = 0;
            arrFeatures[3] = 0;
            response = String.Empty;
            CreateActivationKeyWithExpiryDate(webServiceUrl, email, arrFeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Create an order and its Activation Key.
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="email">Email address of the customer</param>
        /// <param name="features">Product features</param>
        /// <param name="numSeats">Number of seats</param>
        /// <param name="useMultipleActivationsKey">Whether the key allows multiple activations</param>
        /// <param name="qlmVersion">Product version</param>
        /// <param name="vendor">Vendor</param>
        /// <param name="userData1">User data</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry date of the license</param>
        /// <param name="expiryDuration">Expiry duration of the license</param>
        /// <param name="orderID">Order ID</param>
        /// <param name="orderStatus">Order status</param>
        /// <param name="response">Activation Key, or an error message</param>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            // Same four-slot layout; the work is done by CreateOrderEx.
            int[] arrFeatures = new int[4];
            arrFeatures[0] = features;
            arrFeatures[1] = 0;
            arrFeatures[2] = 0;
            arrFeatures[3] = 0;
            response = String.Empty;
            CreateOrderEx(webServiceUrl, email, arrFeatures, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Create an order and its Activation Key.
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="email">Email address of the customer</param>
        /// <param name="features">Product features, an array with 4 values.</param>
        /// <param name="numSeats">Number of seats</param>
        /// <param name="useMultipleActivationsKey">Whether the key allows multiple activations</param>
        /// <param name="qlmVersion">Product version</param>
        /// <param name="vendor">Vendor</param>
        /// <param name="userData1">User data</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="expiryDate">Expiry date of the license</param>
        /// <param name="expiryDuration">Expiry duration of the license</param>
        /// <param name="orderID">Order ID</param>
        /// <param name="orderStatus">Order status</param>
        /// <param name="response">Activation Key, or an error message</param>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            // Set before the try so that response is assigned even when a non-network exception
            // escapes.
            response = String.Empty;

            try
            {
                string encodedEmail = wsUtils.Encrypt(email, encryptionEncoding);

                if (webServiceUrl.Contains("https"))
                {
                    QlmLicenseLib.QlmWebService.QlmService wsv = wsUtils.GetQlmService(webServiceUrl, EncryptionToken, enableSoapExtension);
                    // features is passed through unchanged, so its length is not checked here
                    // against the four values the documentation expects.
                    response = wsv.CreateOrder(QlmWebServiceUtils.soapExtension, encodedEmail, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).response;
                }
                else
                {
                    response = wsUtils.GetQlmAspService(webServiceUrl).CreateOrder(encodedEmail, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
                }
            }
            catch (System.Net.WebException lwse)
            {
                response = wsUtils.WebExceptionMessage(settings.Manager, lwse, webServiceUrl);
            }
        }

        /// <summary>
        /// Create a computer bound trial license key.
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="computerID">ID of the computer this license is being issued for</param>
        /// <param name="computerName">Name of the computer this license is being issued for</param>
        /// <param name="email">Email address of the customer</param>
        /// <param name="features">Product feature set</param>
        /// <param name="affiliateID">Affiliate ID</param>
        /// <param name="userData1">User data</param>
        /// <param name="response">Server response</param>
        /// <returns>The license key, or an empty string</returns>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, string features, string affiliateID, string userData1, out string response)
        {
            string key = String.Empty;
            response = String.Empty;

            try
            {
                // Only the computer ID is encrypted; computer name, email and the other arguments
                // go to the server as given.
                string encodedComputerID = wsUtils.Encrypt(computerID, encryptionEncoding);

                if (webServiceUrl.Contains("https"))
                {
                    QlmLicenseLib.QlmWebService.QlmService wsv = wsUtils.GetQlmService(webServiceUrl, EncryptionToken, enableSoapExtension);
                    response = wsv.CreateComputerBoundTrialKey(QlmWebServiceUtils.soapExtension, encodedComputerID, computerName, email, features, affiliateID, userData1).response;
                }
                else
                {
                    response = wsUtils.GetQlmAspService(webServiceUrl).CreateComputerBoundTrialKey(encodedComputerID, computerName, email, features, affiliateID, userData1);
                }

                // The key is returned only when the response parses as a success; otherwise key
                // stays empty and the raw text is left in response.
                if (wsUtils.ProcessResponseString(response, false, out QlmLicenseInfo info, out string errorMessage))
                {
                    // The key returned is info's string form, not the raw response.
                    key = info.ToString();
                }
            }
            catch (System.Net.WebException lwse)
            {
                response = wsUtils.WebExceptionMessage(settings.Manager, lwse, webServiceUrl);
            }

            return key;
        }

        /// <summary>
        /// Get the features available for a given product version.
        /// </summary>
        /// <param name="webServiceUrl">QLM WebService URL</param>
        /// <param name="productName">Product name</param>
        /// <param name="productID">Product ID</param>
        /// <param name="majorVersion">Major version</param>
        /// <param name="minorVersion">Minor version</param>
        /// <param name="errorMessage">Error message, empty on success</param>
        /// <returns>Product features available for the version defined by the major and minor version numbers.</returns>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string features = String.Empty;
            string strResponse = String.Empty;
            errorMessage = String.Empty;

            try
            {
                string encodedProductName = wsUtils.Encrypt(productName, encryptionEncoding);

                if (webServiceUrl.Contains("https"))
                {
                    QlmLicenseLib.QlmWebService.QlmService wsv = wsUtils.GetQlmService(webServiceUrl, EncryptionToken, enableSoapExtension);
                    strResponse = wsv.GetProductFeatures(QlmWebServiceUtils.soapExtension, encodedProductName, productID, majorVersion, minorVersion).result;
                }
                else
                {
                    strResponse = wsUtils.GetQlmAspService(webServiceUrl).GetProductFeatures(encodedProductName, productID, majorVersion, minorVersion);
                }

                // errorMessage is filled by the response parser, so it holds the server-side error
                // when the call succeeds but the response reports a failure.
                if (wsUtils.ProcessResponseString(strResponse, false, out QlmLicenseInfo info, out errorMessage))
                {
                    features = info.Features;
                }
            }
            catch (System.Net.WebException lwse)
            {
                // A network error message is stored in a local that is never returned, so
                // errorMessage stays empty and the result is an empty string, the same as when no
                // features are found.
                strResponse = wsUtils.WebExceptionMessage(settings.Manager, lwse, webServiceUrl);
            }

            return features;
        }

        /// <summary>
        /// Write the product properties of an Activation Key to a license file
        /// </summary>
        /// <param name="activationKey">The Activation Key</param>
        /// <param name="licenseFile">The path and file name of the license file to write.</param>
        /// <param name="errorMessage">If the function returns true, errorMessage will be empty. Otherwise, an error message should be provided.</param>
        /// <returns>Return true if all went well. errorMessage will describe the error in case of failure.</returns>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool succeeded = false;
            errorMessage = String.Empty;

            try
            {
                string response = String.Empty;

                // An empty first argument is passed in place of a web service URL.
                string strResponse = GetProductPropertiesAsString(string.Empty, activationKey, out response);

                // An empty or null string means no properties were found; this returns before any
                // file is written.
                if (String.IsNullOrEmpty(strResponse))
                {
                    errorMessage = QlmLicenseLib.Resources.QlmLicense.ProductPropertiesNotFound;
                    return false;
                }

                QlmProductProperties props = new QlmProductProperties();

                // The raw server string is written to disk before it is checked, so a failed
                // conversion still leaves the file in place; UTF8Encoding(false) writes no byte
                // order mark.
                System.IO.File.WriteAllText(licenseFile, strResponse, new System.Text.UTF8Encoding(false));

                // props is filled here only to prove the response converts with PublicKey; it is
                // not returned, and success depends on this check alone.
                if (Converters.ConvertFromQlmString(props, strResponse, PublicKey, out errorMessage))
                {
                    succeeded = true;
                }
                else
                {
                    // Logged at Warning with the public key and the full response so a conversion
                    // failure can be traced.
                    QlmLogger.WriteLine(System.Diagnostics.TraceEventType.Warning, 255, QlmLogger.Category_GENERAL, "PublicKey= " + PublicKey);

                    QlmLogger.WriteLine(System.Diagnostics.TraceEventType.Warning, 260, QlmLogger.Category_GENERAL, "strResponse= " + strResponse);

                    QlmLogger.WriteLine(System.Diagnostics.TraceEventType.Critical, 265, QlmLogger.Category_GENERAL, "errorMessage= " + errorMessage);

                    // The converter's own message is logged above and then replaced with a fixed
                    // text, so callers never see the detailed reason.
                    errorMessage = QlmLicenseLib.Resources.QlmLicense.FailedToDecryptActivationKey;
                }
            }
            catch (Exception e)
            {
                // Any exception, including a file write failure, is turned into an error message
                // and the method returns false.
                errorMessage = e.ToExceptionMessage();

            }

            return (succeeded);
        }

        /// <summary>
        /// Read the contents of the .key file. Use errorMessage argument to identify whether the file was successfuly opened (empty string) or if it could not be opened.
        /// </summary>
        /// <param name="productPropertiesFileName">The .key file to be loaded. Can be a full path and file name, or only file name reference if it is located in the current directory.</param>
        /// <param name="errorMessage">Empty string if file was successfully opened, otherwise an error message. For example, if the file does not exist.</param>
        /// <returns>The product properties read from the file.</returns>
        public IQlmProductProperties ReadProductPropertiesFile(string productPropertiesFileName, out string errorMessage)
        {
            errorMessage = String.Empty;

            // A fresh, empty properties object is returned when the file is missing or reading
            // fails, never null from this method itself.
            IQlmProductProperties productProperties = new QlmProductProperties();

            try
            {
                if (System.IO.File.Exists(productPropertiesFileName))
                {
                    // UTF-8 is the fallback, and byte order mark detection is on, so files written
                    // with or without a BOM both read back.
                    using (System.IO.StreamReader file = new System.IO.StreamReader(productPropertiesFileName, System.Text.Encoding.UTF8, true))
                    {
                        string strResponse = file.ReadToEnd();

                        // Unlike the write path, this converts through this instance, and
                        // errorMessage comes from the converter, so a file that exists but does
                        // not convert still returns with a message set.
                        productProperties = Converters.FromQlmString(this, strResponse, out errorMessage);
                    }
                }
                else
                {
                    // The file name is appended directly to the resource text, with no separator
                    // added here.
                    errorMessage = QlmLicenseLib.Resources.QlmLicense.FileNotFound + productPropertiesFileName;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.ToExceptionMessage();
            }

            return (productProperties);
        }
    }
}
