using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using QlmLicenseLib.Properties;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Updates the current computer activation log information of the specified web service url
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerID">The computer identifier</param>
        /// <param name="computerKey">The computer key</param>
        /// <param name="computerName">The name of the computer</param>
        /// <param name="licenseData">License data string</param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        public bool UpdateActivationLogInfo(string webServiceUrl, string activationKey, string computerID, string computerKey, string computerName, string licenseData, out string response)
        {
            InitializeObjects();
            ValidateWebServiceUrlArgument(webServiceUrl);

            response = string.Empty;

            string value = string.Empty;
            string encryptedActivationKey;

            try
            {
                // The computer fields are only sent when at least one is non-empty; with all three
                // empty nothing is sent and the method returns false without contacting the
                // server. A null field throws NullReferenceException here, which the WebException
                // handler does not catch.
                if (computerKey.Length > 0)
                    value = string.Concat(global::Resources.computerKeyXmlArgumentTag, computerKey);

                if (computerID.Length > 0)
                    value = Utils.Append(value, string.Concat(global::Resources.computerIdXmlArgumentTag, computerID));

                if (computerName.Length > 0)
                    value = Utils.Append(value, string.Concat(global::Resources.computerNameXmlArgumentTag, computerName));

                if (value.Length > 0)
                {
                    // The key is encrypted with the legacy scheme only when the server is a legacy
                    // ASP service, so the server must be able to decrypt with the matching mode.
                    encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.IsLegacyAspWebService(), encryptionEncoding);

                    // Version detection decides the transport: servers at 1.1 or later take HTTP
                    // POST, older ones the SOAP proxy.
                    bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                    if (isPostVersion11)
                    {
                        //Posts the data to the server via HTTP/POST
                        response = PostUpdateActivationLogInfo(ResolveWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, computerKey, computerName, licenseData);
                    }
                    else
                    {
                        // Used for legacy web server calls < 1.1
                        QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                        // The SOAP path passes the major version as the command and the assembled
                        // computer fields as the extra argument, while licenseData travels as the
                        // license payload; the HTTP path sends each field separately instead.
                        response = wsService.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licenseData, Resources.qlmMajorVersion, value).Result.response;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
            }

            // This check mirrors the one that guarded the request, so an empty value skips error
            // parsing and the method always reports failure in that case.
            if (value.Length > 0)
            {
                ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();

                string errorDescription = string.Empty;

                // A WebException is not rethrown: its message becomes the response and is parsed
                // like a server reply, so network failures surface as a false return with that
                // text.
                if (CheckForError(response, ref wsLicenseInfo, ref errorDescription))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates to a new license key.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="currentKey">The current activation key</param>
        /// <param name="newKey">The new key</param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            InitializeObjects();
            ValidateWebServiceUrlArgument(webServiceUrl);

            response = string.Empty;

            try
            {
                // The new key is wrapped in an XML arguments block with the update-key command;
                // the current key alone identifies the license on the server.
                var xmlArgument = new IsXmlArgument();
                xmlArgument.BeginArguments(Resources.argumentsXmlRootTag);
                xmlArgument.AddArgument(Resources.newActivationKeyXmlArgumentTag, string.Concat(Resources.newActivationKeyXmlArgumentValue, newKey));
                xmlArgument.EndArguments();

                string xmlArguments = xmlArgument.GetXmlArgument();
                string encryptedActivationKey = wsUtils.Encrypt(currentKey, wsUtils.IsLegacyAspWebService(), encryptionEncoding);

                bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                if (isPostVersion11)
                {
                    //Posts the data to the server via HTTP/POST
                    string postResponse = string.Empty;
                    // postResponse is filled by reference but not read; only the returned string
                    // is checked for errors.
                    response = UpdateLicenseInfoEx2(ResolveWebServiceUrl(webServiceUrl), encryptedActivationKey, xmlArguments, false, string.Empty, ref postResponse);
                }
                else
                {
                    // Used for legacy web server calls < 1.1
                    QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                    // Result blocks until the SOAP call completes, so this method is synchronous
                    // for callers on either path.
                    response = wsService.UpdateLicenseInfoExAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, xmlArguments, Resources.updateLicenseKeyCommand, string.Empty).Result.response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
            }

            ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();

            string errorDescription = string.Empty;

            if (CheckForError(response, ref wsLicenseInfo, ref errorDescription))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the license server logging level.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL to the License Server.</param>
        /// <param name="loggingLevel">The license service logging level.</param>
        /// <returns></returns>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            InitializeObjects();
            ValidateWebServiceUrlArgument(webServiceUrl);

            string response = string.Empty;

            try
            {
                // encryptedProductName is computed but not sent by either branch. Unlike the other
                // methods, this uses IsLegacyEncryption rather than IsLegacyAspWebService to
                // choose the mode.
                string encryptedProductName = wsUtils.Encrypt(productName, wsUtils.IsLegacyEncryption(), encryptionEncoding);

                bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                if (isPostVersion11)
                {
                    //Posts the data to the server via HTTP/POST
                    response = PostUpdateLoggingLevel(ResolveWebServiceUrl(webServiceUrl), loggingLevel);
                }
                else
                {
                    // Used for legacy web server calls < 1.1
                    QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                    // Only the numeric level is sent; its range is whatever the server accepts, as
                    // nothing is checked here.
                    response = wsService.UpdateLoggingLevelSoapAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
            }

            ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();

            string errorDescription = string.Empty;

            if (CheckForError(response, ref wsLicenseInfo, ref errorDescription))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the license server order status.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL to the License Server.</param>
        /// <param name="orderID"></param>
        /// <param name="orderStatus"></param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        /// <returns></returns>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            InitializeObjects();
            ValidateWebServiceUrlArgument(webServiceUrl);

            response = string.Empty;

            try
            {
                // The order ID is encrypted before sending; the status value goes as a plain
                // integer.
                string encryptedOrderID = wsUtils.Encrypt(orderID, wsUtils.IsLegacyAspWebService(), encryptionEncoding);

                bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                if (isPostVersion11)
                {
                    //Posts the data to the server via HTTP/POST
                    response = PostUpdateOrderStatus(ResolveWebServiceUrl(webServiceUrl), encryptedOrderID, orderStatus);
                }
                else
                {
                    // Used for legacy web server calls < 1.1
                    QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                    response = wsService.UpdateOrderStatusSoapAsync(QlmWebServiceUtils.soapExtension, encryptedOrderID, orderStatus).Result.response;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
            }

            ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();

            string errorDescription = string.Empty;

            if (CheckForError(response, ref wsLicenseInfo, ref errorDescription))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Upgrades a valid, existing license to match the indicated product and features.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="productID">The new product</param>
        /// <param name="majorVersion">The new major version</param>
        /// <param name="minorVersion">The new minor version</param>
        /// <param name="qlmVersion">The new QLM version</param>
        /// <param name="features">An array of new feature codes, empty if no features</param>
        /// <param name="dtExpiry">The new expiry date</param>
        /// <param name="expiryDuration">The new expiry duration in days</param>
        /// <param name="comment">A comment about the upgrade</param>
        /// <param name="newActivationKey"></param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool returnValue = false;
            newActivationKey = string.Empty;

            try
            {
                // Setup and URL validation sit inside the outer try, so any exception here, unlike
                // in the update methods, is caught and turned into the error message below instead
                // of propagating.
                InitializeObjects();
                ValidateWebServiceUrlArgument(webServiceUrl);
                try
                {
                    string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.IsLegacyAspWebService(), encryptionEncoding);

                    bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                    if (isPostVersion11)
                    {
                        //Posts the data to the server via HTTP/POST
                        response = PostUpgradeLicense(ResolveWebServiceUrl(webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        // Used for legacy web server calls < 1.1
                        QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                        response = wsService.UpgradeLicenseSoapAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment).Result.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
                }

                ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();
                string errorDescription = string.Empty;
                // The server's error text is written straight into response, so on failure the
                // caller gets that text rather than the transport message; errorDescription is
                // never read.
                if (CheckForError(response, ref wsLicenseInfo, ref response))
                {
                    // The new key is read from the license info that the error check fills in from
                    // the server reply; it stays empty when the check fails.
                    newActivationKey = QLMConvertMethods.GetLicenseKeyFromListItem(wsLicenseInfo);
                    returnValue = true;
                }
            }
            catch (Exception exc)
            {
                // The message includes the plain activation key followed by the exception text,
                // replacing any earlier response.
                response = string.Concat(Resources.upgradeLicenseErrorMessage, activationKey, QLMConvertMethods.GetExceptionMessage(exc));
            }

            return returnValue;
        }

        /// <summary>
        /// Upgrades the license ex.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL</param>
        /// <param name="activationKey">The activation key</param>
        /// <param name="productID">The product id.</param>
        /// <param name="majorVersion">Major version.</param>
        /// <param name="minorVersion">Minor version.</param>
        /// <param name="qlmVersion">Qlm version.</param>
        /// <param name="features">The features.</param>
        /// <param name="dtExpiry">The dt expiry.</param>
        /// <param name="expiryDuration">Duration of the expiry.</param>
        /// <param name="comment">The comment.</param>
        /// <param name="newActivationKey"></param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        /// <returns></returns>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion,
            int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration,
            string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool returnValue = false;
            newActivationKey = string.Empty;

            try
            {
                InitializeObjects();
                ValidateWebServiceUrlArgument(webServiceUrl);
                try
                {
                    // The feature string is turned into the integer array the server expects; a
                    // parse failure lands in the outer catch and returns false.
                    int[] featureList = Utils.FeaturesToIntArray(this, features);

                    string encryptedActivationKey = wsUtils.Encrypt(activationKey, wsUtils.IsLegacyAspWebService(), encryptionEncoding);

                    bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                    if (isPostVersion11)
                    {
                        //Posts the data to the server via HTTP/POST
                        response = PostUpgradeLicenseEx(ResolveWebServiceUrl(webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion,
                            qlmVersion, featureList, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        // Used for legacy web server calls < 1.1
                        QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                        // Both upgrade methods share the same SOAP call; only the shape of the
                        // features argument differs before conversion.
                        response = wsService.UpgradeLicenseSoapAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey,
                            productID, majorVersion, minorVersion, qlmVersion, featureList, dtExpiry, expiryDuration, comment).Result.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
                }

                ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();
                string errorDescription = string.Empty;
                // As in UpgradeLicense, response doubles as the error description, so it holds the
                // server's error text after a failed check.
                if (CheckForError(response, ref wsLicenseInfo, ref response))
                {
                    newActivationKey = QLMConvertMethods.GetLicenseKeyFromListItem(wsLicenseInfo);
                    returnValue = true;
                }
            }
            catch (Exception exc)
            {
                response = string.Concat(Resources.upgradeLicenseExErrorMessage, activationKey, QLMConvertMethods.GetExceptionMessage(exc));
            }

            return returnValue;
        }

        /// <summary>
        /// Cancels the maintenance plan by filter.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        /// <returns></returns>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            InitializeObjects();
            ValidateWebServiceUrlArgument(webServiceUrl);

            response = string.Empty;

            try
            {
                // The filter text is encrypted as a whole; its syntax is interpreted by the server
                // only.
                string encryptedFilter = wsUtils.Encrypt(filter, wsUtils.IsLegacyAspWebService(), encryptionEncoding);

                bool isPostVersion11 = IsValidAspWebServiceVersion(webServiceUrl);

                if (isPostVersion11)
                {
                    //Posts the data to the server via HTTP/POST
                    response = PostCancelMaintenancePlanByFilter(ResolveWebServiceUrl(webServiceUrl), encryptedFilter);
                }
                else
                {
                    // Used for legacy web server calls < 1.1
                    QlmService wsService = GetServiceInstance(webServiceUrl, GetSecurityQuid(), enableSoapExtension);
                    // This SOAP reply exposes result rather than response; the field name differs
                    // per operation in the generated proxy.
                    response = wsService.CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = ApplyUri(QlmWebServiceUtils.GetWebExceptionMessage(), e, webServiceUrl);
            }

            ILicenseInfo wsLicenseInfo = new QlmWebServices.LicenseInfo();

            string errorDescription = string.Empty;

            if (CheckForError(response, ref wsLicenseInfo, ref errorDescription))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the license info specified by a given activation key.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="historyTable">if set to <c>true</c> fill out history table.</param>
        /// <param name="dataSet"></param>
        /// <param name="response">If false is returned, this string contains the error message</param>
        /// <returns></returns>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            // Forwards with an empty third argument and basic extended information, so only the
            // basic details, plus history when requested, come back.
            return GetLicenseInfo(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }
    }
}
