using System;
using System.IO;
using System.Net;
using System.Security;
using System.Xml;
using System.Data;
using System.ComponentModel.Design;
using System.Management;
using System.Security.Policy;
using System.Web;
using QlmLicenseLib.QlmWebService;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Update

        /// <summary>
        /// Update a license and persist the changes to the web service database.
        /// </summary>
        /// 
        /// <param name="webServiceUrl">A string expression specifying the url of the QLM Web Service.</param>
        /// <param name="currentKey">A string expression containing the current, signed key to update.</param>
        /// <param name="newKey">A string expression containing the new key. You must use this key with your product.</param>
        /// <param name="response">
        /// A string that is set to an empty string if the update is successful, otherwise error output will be retrieved.
        /// </param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            // Cleared first so callers get an empty string, never an unassigned value, on every
            // path that returns.
            response = string.Empty;

            string filter = string.Empty;

            // Initialization and URL validation run outside the try, so anything they throw
            // reaches the caller rather than being turned into a response string.
            HolderNode148.Initialize(this);
            HolderNode149.ValidateUrl(this, webServiceUrl);

            try
            {
                // The new key is wrapped in an Xml argument document. The current key travels
                // separately, encrypted, as the main payload.
                IsXmlArgument currentKeyIsXmlArgument = XmlArgumentFactory.Create();

                XmlArgumentRootWriter.Begin(currentKeyIsXmlArgument, StringTable.Get(186437));
                XmlArgumentElementWriter.Add(currentKeyIsXmlArgument, StringTable.Get(186414), MessageFormatter2.Format(StringTable.Get(186383), newKey));
                XmlArgumentCloser.Close(currentKeyIsXmlArgument);

                string data = XmlArgumentTextReader.GetText(currentKeyIsXmlArgument);

                // Only the current key is encrypted. The Xml data carrying the new key is sent as
                // built.
                string newText = PayloadEncryptor.Encrypt(wsUtils, currentKey, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                // The transport is chosen per call from the URL, so the same instance can talk to
                // a REST endpoint and a SOAP endpoint.
                bool wsIsXmlArgument = HolderNode150.UseRestApi(this, webServiceUrl);

                if (wsIsXmlArgument)
                {
                    // The REST runner fills this by reference, but its value is never read
                    // afterwards.
                    string restResult = string.Empty;
                    response = LicenseInfoEx2Runner.Run(this, HolderNode151.GetRestUrl(this, webServiceUrl), newText, data, false, string.Empty, ref restResult);
                }
                else
                {
                    QlmService service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                    response = ActivationLogResponseReader2.Read(ActivationLogRequestBuilder2.Build(service, QlmWebServiceUtils.soapExtension, newText, data, StringTable.Get(186609), string.Empty)).response;
                }

            }
            catch (WebException ex)
            {
                // Only WebException is handled here. The handler's text becomes the response and
                // is still passed to ParseResponse below, which decides the return value.
                response = HolderNode182.HandleWebException(this, HolderNode181.GetContext(), ex, webServiceUrl);
            }

            // Success is decided only by ParseResponse on the server reply. A reply that arrives
            // but does not parse as success returns false.
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            if (HolderNode180.ParseResponse(this, response, ref licenseInfo, ref filter))
                return true;

            return false;
        }

        /// <summary>
        /// Sends a new server logging level and reports whether the reply parses as success. The
        /// productName encryption result is not passed to either transport.
        /// </summary>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            HolderNode148.Initialize(this);
            HolderNode149.ValidateUrl(this, webServiceUrl);

            string result = string.Empty;

            try
            {
                // This call goes through EncryptionKeyProvider, while the other methods get their
                // key from HolderNode183.
                string productKey = PayloadEncryptor.Encrypt(wsUtils, productName, EncryptionKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (HolderNode150.UseRestApi(this, webServiceUrl))
                {
                    result = UpdateLoggingLevelRunner.Run(this, HolderNode151.GetRestUrl(this, webServiceUrl), loggingLevel);
                }
                else
                {
                    QlmService service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                    result = UpdateLoggingLevelResponseReader.Read(UpdateLoggingLevelRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, loggingLevel)).result;
                }
            }
            catch (WebException ex)
            {
                result = HolderNode182.HandleWebException(this, HolderNode181.GetContext(), ex, webServiceUrl);
            }

            // The filter is only a ref sink for ParseResponse. Its output is discarded.
            string filter = string.Empty;
            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            if (HolderNode180.ParseResponse(this, result, ref licenseInfo, ref filter))
                return true;

            return false;
        }

        /// <summary>
        /// Update the order status of an order.
        /// </summary>
        /// 
        /// <param name="webServiceUrl">A string expression specifying the url of the QLM Web Service.</param>
        /// <param name="orderID">A string expression indicating the order ID of the order.</param>
        /// <param name="orderStatus">An integer equal to the order status.</param>
        /// <param name="response">
        /// A string that is set to an empty string if the update is successful, otherwise error output will be retrieved.
        /// </param>
        /// <returns>True if successful, false otherwise.</returns>

        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            // The response is cleared up front so every exit path leaves the out parameter
            // assigned.
            response = string.Empty;

            string filter = string.Empty;

            HolderNode148.Initialize(this);
            HolderNode149.ValidateUrl(this, webServiceUrl);

            try
            {
                // Only the order ID is encrypted. The status integer is passed to both transports
                // unchanged.
                string newOrderID = PayloadEncryptor.Encrypt(wsUtils, orderID, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                if (HolderNode150.UseRestApi(this, webServiceUrl))
                {
                    response = UpdateOrderStatusRunner.Run(this, HolderNode151.GetRestUrl(this, webServiceUrl), newOrderID, orderStatus);
                }
                else
                {
                    QlmService service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                    response = UpdateOrderStatusResponseReader.Read(UpdateOrderStatusRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, newOrderID, orderStatus)).response;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.HandleWebException(this, HolderNode181.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            if (HolderNode180.ParseResponse(this, response, ref licenseInfo, ref filter))
                return true;

            return false;
        }

        /// <summary>
        /// Upgrade a license. This functionality can be used to add a maintenance period, 
        /// post-dated license, extend a post-dated license or to enable additional features in the license.
        /// </summary>
        /// 
        /// <param name="webServiceUrl">A string expression specifying the url of the QLM Web Service.</param>
        /// <param name="activationKey">The key to update.</param>
        /// <param name="productID">An integer indicating the productID of the product.</param>
        /// <param name="majorVersion">An integer indicating the version of the product that your application is running.</param>
        /// <param name="minorVersion">An integer indicating the version of the product that your application is running.</param>
        /// <param name="qlmVersion">A string indicating the version of QLM your application was built with.</param>
        /// <param name="features">An integer array indicating which features should be enabled / disabled.</param>
        /// <param name="dtExpiry">A System.DateTime value indicating the new expiry date.</param>
        /// <param name="expiryDuration">For floating keys with a metered component, ExpiryDuration specifies the new expiry duration.</param>
        /// <param name="comment">The comment will be visible in the QLM admin console when the user views the history of a license.</param>
        /// <param name="newActivationKey">A string that is set to the new key if the update is successful.</param>
        /// <param name="response">
        /// A string that is set to an empty string if the update is successful, otherwise error output will be retrieved.
        /// </param>
        /// <returns>True if successful, false otherwise.</returns>

        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            // Both out parameters are assigned before anything can throw, so a failure returns
            // false with newActivationKey empty.
            response = string.Empty;

            bool success = false;
            newActivationKey = string.Empty;

            try
            {

                // Unlike the Update methods, initialization and URL validation sit inside the
                // outer try, so their exceptions become a formatted response and a false return
                // instead of propagating.
                HolderNode148.Initialize(this);
                HolderNode149.ValidateUrl(this, webServiceUrl);

                try
                {
                    // The activation key is the only encrypted argument. Product ID, versions,
                    // features, expiry and comment go out as plain parameters.
                    string productKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                    if (HolderNode150.UseRestApi(this, webServiceUrl))
                    {
                        response = UpgradeLicenseRunner.Run(this, HolderNode151.GetRestUrl(this, webServiceUrl), productKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        QlmService service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                        response = UpgradeLicenseResponseReader.Read(UpgradeLicenseRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, productKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment)).response;
                    }
                }
                catch (WebException ex)
                {
                    response = HolderNode182.HandleWebException(this, HolderNode181.GetContext(), ex, webServiceUrl);
                }


                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                // Here response is passed as the ref filter argument, so ParseResponse may
                // overwrite the server reply text that is returned to the caller.
                if (HolderNode180.ParseResponse(this, response, ref licenseInfo, ref response))
                {
                    // The new key is read from the parsed license info only on success. Otherwise
                    // it stays empty.
                    newActivationKey = ActivationKeyNormalizer.GetActivationKey(licenseInfo);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // Any other exception, including one from parsing, is folded into a message built
                // from the activation key and the exception text. It is not rethrown.
                response = MessageFormatter4.Format(StringTable.Get(186907), activationKey, ExceptionFormatter.Format(ex));
            }

            return success;
        }

        /// <summary>
        /// Upgrade a license. This functionality can be used to add a maintenance period, 
        /// post-dated license and to enable additional features in the license.
        /// </summary>
        /// 
        /// <param name="webServiceUrl">A string expression specifying the url of the QLM Web Service.</param>
        /// <param name="activationKey">The key to update.</param>
        /// <param name="productID">An integer indicating the productID of the product.</param>
        /// <param name="majorVersion">An integer indicating the version of the product that your application is running.</param>
        /// <param name="minorVersion">An integer indicating the version of the product that your application is running.</param>
        /// <param name="qlmVersion">A string indicating the version of QLM your application was built with.</param>
        /// <param name="features">A comma delimited string indicating which features should be enabled / disabled.</param>
        /// <param name="dtExpiry">A System.DateTime value indicating the new expiry date.</param>
        /// <param name="expiryDuration">For floating keys with a metered component, ExpiryDuration specifies the new expiry duration.</param>
        /// <param name="comment">The comment will be visible in the QLM admin console when the user views the history of a license.</param>
        /// <param name="newActivationKey">A string that is set to the new key if the update is successful.</param>
        /// <param name="response">
        /// A string that is set to an empty string if the update is successful, otherwise error output will be retrieved.
        /// </param>
        /// <returns>True if successful, false otherwise.</returns>

        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            // Same contract as UpgradeLicense, except features arrive as a comma-delimited string.
            response = string.Empty;

            bool success = false;
            newActivationKey = string.Empty;

            // Stays null if parsing throws, and the outer catch then reports the failure.
            int[] featurelist = null;

            try
            {

                HolderNode148.Initialize(this);
                HolderNode149.ValidateUrl(this, webServiceUrl);

                try
                {
                    // The features are parsed inside the inner try, but only a WebException is
                    // caught there. A parse failure skips the web call and lands in the outer
                    // Exception handler.
                    featurelist = FeatureListParser.Parse(this, features);

                    string productKey = PayloadEncryptor.Encrypt(wsUtils, activationKey, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);


                    if (HolderNode150.UseRestApi(this, webServiceUrl))
                    {
                        response = UpgradeLicenseExRunner.Run(this, HolderNode151.GetRestUrl(this, webServiceUrl), productKey, productID, majorVersion, minorVersion, qlmVersion, featurelist, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        QlmService service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                        // The SOAP path reuses the UpgradeLicense request builder with the parsed
                        // int array. Only the REST path has a separate Ex runner.
                        response = UpgradeLicenseResponseReader.Read(UpgradeLicenseRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, productKey, productID, majorVersion, minorVersion, qlmVersion, featurelist, dtExpiry, expiryDuration, comment)).response;
                    }
                }
                catch (WebException ex)
                {
                    response = HolderNode182.HandleWebException(this, HolderNode181.GetContext(), ex, webServiceUrl);
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
                // As in UpgradeLicense, the response is also the ref filter slot, so parsing can
                // replace the text the caller sees.
                if (HolderNode180.ParseResponse(this, response, ref licenseInfo, ref response))
                {
                    newActivationKey = ActivationKeyNormalizer.GetActivationKey(licenseInfo);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // This uses a different message template from UpgradeLicense, so failures from the
                // two methods can be told apart.
                response = MessageFormatter4.Format(StringTable.Get(188180), activationKey, ExceptionFormatter.Format(ex));
            }


            return success;
        }

        #endregion

        #region Maintenance & Subscriptions

        /// <summary>
        /// Cancel maintenance subscription by filter. The filter must be provided in the form of a valid Xml string using the CUSTINFO element.
        /// </summary>
        /// 
        /// <param name="filter">A string expression specifying the filter. The filter must be provided in the form of a valid Xml string using the CUSTINFO element.</param>
        /// <param name="response">
        /// A string that is set to an empty string if the update is successful, otherwise error output will be retrieved.
        /// </param>
        /// <returns>True if successful, false otherwise.</returns>
        /// <param name="webServiceUrl">A string expression specifying the url of the QLM Web Service.</param>

        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {

            // The filter is expected to be Xml using the CUSTINFO element. It is encrypted whole
            // and is not checked here.
            response = string.Empty;

            HolderNode148.Initialize(this);
            HolderNode149.ValidateUrl(this, webServiceUrl);

            try
            {
                // The whole filter string is encrypted as one payload.
                string productKey = PayloadEncryptor.Encrypt(wsUtils, filter, HolderNode183.GetEncryptionKey(wsUtils), encryptionEncoding);

                if (HolderNode150.UseRestApi(this, webServiceUrl))
                {
                    response = CancelMaintenancePlanByFilterRunner.Run(this, HolderNode151.GetRestUrl(this, webServiceUrl), productKey);
                }
                else
                {
                    QlmService service = HolderNode154.CreateService(this, webServiceUrl, HolderNode153.GetServiceOptions(this), enableSoapExtension);
                    // The SOAP reply field here is result, not response as in the other
                    // operations.
                    response = CancelMaintenancePlanByFilterResponseReader.Read(CancelMaintenancePlanByFilterRequestBuilder.Build(service, QlmWebServiceUtils.soapExtension, productKey)).result;
                }
            }
            catch (WebException ex)
            {
                response = HolderNode182.HandleWebException(this, HolderNode181.GetContext(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
            // A separate variable is used because the name filter is already taken by the
            // parameter, and the filter output of ParseResponse is not needed.
            string filter2 = string.Empty;
            if (HolderNode180.ParseResponse(this, response, ref licenseInfo, ref filter2))
                return true;

            return false;
        }

        /// <summary>
        /// Gets license information
        /// </summary>
        /// 
        /// <param name="activationKey">The active key.</param>
        /// <param name="webServiceUrl">A string expression specifying the url of the QLM Web Service.</param>
        /// <param name="historyTable">Includes license history in the dataset, required for refactoring.</param>
        /// <param name="dataSet">If successful, this contains the product data in DataSet format.</param>
        /// <param name="response">
        /// A string that is set to an empty string if the update is successful, otherwise error output will be retrieved.
        /// </param>
        /// <returns>
        /// A new instance of an object that implements ILicenseInfo to reference the product information.
        /// </returns>

        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            // This delegates with an empty string for the argument after the activation key and
            // requests only Basic extended information. The runner owns the URL checks, the
            // transport choice and the error handling.
            return GetLicenseInfoRunner.Run(this, webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }
        #endregion
    }
}
