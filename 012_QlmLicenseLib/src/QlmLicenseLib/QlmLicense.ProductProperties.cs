/*
 * Client-side calls to the license server that read and write per-activation user data and product
 * properties, upgrade properties for products matching a filter, and query the latest product
 * version. Every method follows the same sequence: initialise the service and configure the URL,
 * encrypt the key or filter with wsUtils and encryptionEncoding, and then send it. The HTTP call
 * is used when ConnectionChecker.CheckConnection returns true, and a SOAP client from
 * ServiceClientFactory is used otherwise. A WebException from either transport becomes a result
 * string through WebExceptionHandler, so the later steps still run. The setters and
 * GetLatestVersion pass that string to LicenseResponseParser.ParseXMLResult to decide success,
 * while the two getters return raw data and leave the server's reply in an out parameter.
 */
using QlmLicenseLib.QlmWebService;
using System;
using System.Data;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Set user data for an activation
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="activationKey">String whose value refers to the activation key used when registering the product</param>
        /// <param name="userData">User data</param>
        /// <param name="errorMessage">String whose value holds any error messages. (OUT)</param>
        public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
        {
            QlmService connector = null;
            bool success = false;
            // The loop body runs exactly once because it ends in an unconditional break, so
            // nothing is retried. Only WebException is caught inside, so any other exception
            // leaves the method.
            while (true)
            {
                errorMessage = string.Empty;
                // Initialisation and URL configuration run on every call, before encryption and
                // transport selection, so the helpers below work from this webServiceUrl.
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);
                string webMethodResult = string.Empty;
                try
                {
                    // The activation key is encrypted with the encoding key taken from wsUtils and
                    // with the instance's encryptionEncoding. The same encrypted string is sent
                    // whichever transport is chosen, and userData is sent as given.
                    string encryptedActivationKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                    // True selects the plain HTTP call against the URL resolved by
                    // EndpointResolver. False builds a SOAP client with the proxy credentials and
                    // the enableSoapExtension flag.
                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        webMethodResult = SetUserDataHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, userData);
                    }
                    else
                    {
                        connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        webMethodResult = SetUserDataSoapResult.Read(SetUserDataSoapCall.Invoke(connector, QlmWebServiceUtils.soapExtension, encryptedActivationKey, userData)).response;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    // The handler turns the network failure into a result string, so
                    // ParseXMLResult still runs and the failure reaches the caller through
                    // errorMessage rather than as an exception.
                    webMethodResult = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
                }

                // A fresh ILicenseInfo is filled by the parser, but only the boolean outcome is
                // used by this method.
                ILicenseInfo rl = LicenseInfoFactory.Create();
                string fault = string.Empty;

                // ParseXMLResult decides success from the server or handler text and may write a
                // message into errorMessage, which was reset to empty above.
                success = LicenseResponseParser.ParseXMLResult(this, webMethodResult, ref rl, ref errorMessage);
                break;
            }
            // Returns the parser's result unchanged: true only when ParseXMLResult reported
            // success.
            bool returnVal = (false == success) ? false : true;
            return returnVal;
        }

        /// <summary>
        /// Set user data in the activation log of a computer
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="activationKey">String whose value refers to the activation key used when registering the product</param>
        /// <param name="computerID">Computer identifier of the activation</param>
        /// <param name="userData">User data</param>
        /// <param name="errorMessage">String whose value holds any error messages. (OUT)</param>
        public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
        {
            QlmService connector = null;
            bool success = false;
            while (true)
            {
                errorMessage = string.Empty;
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);
                string webMethodResult = string.Empty;
                try
                {
                    // Only the activation key is encrypted. computerID and userData are passed to
                    // the transport exactly as received.
                    string encryptedActivationKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                    // Same transport choice as SetUserData, but with the activation-log HTTP and
                    // SOAP calls, which also take computerID.
                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        webMethodResult = SetActivationLogUserDataHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, computerID, userData);
                    }
                    else
                    {
                        connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        webMethodResult = SetActivationLogUserDataSoapResult.Read(
                            SetActivationLogUserDataSoapCall.Invoke(connector,
                                QlmWebServiceUtils.soapExtension,
                                encryptedActivationKey, computerID, userData)).response;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    // A network failure becomes the result text here, so the parse step below
                    // reports it through errorMessage.
                    webMethodResult = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
                }

                ILicenseInfo rl = LicenseInfoFactory.Create();
                string fault = string.Empty;

                // The parser's boolean is the method's result, and errorMessage carries any
                // message it extracted.
                success = LicenseResponseParser.ParseXMLResult(this, webMethodResult, ref rl, ref errorMessage);
                break;
            }

            bool returnVal = (false == success) ? false : true;
            return returnVal;
        }

        /// <summary>
        /// Get user data for an activation
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="activationKey">String whose value refers to the activation key used when registering the product</param>
        /// <param name="computerID">Computer identifier of the activation</param>
        /// <param name="response">String whose value holds any error messages. (OUT)</param>
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            // userData stays empty unless the returned data set has a first row whose column can
            // be read, so an empty string is also the result of every failure.
            string userData = string.Empty;
            string dataSet = string.Empty;
            string errorMessage = string.Empty;
            response = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // Before use, the key goes through SelfHolder0252.ReplaceText, with an empty
            // replacement for a string-table entry, and then through SelfHolder340.Normalize.
            activationKey = SelfHolder0252.ReplaceText(activationKey, StringTable.Resolve(83996), "");
            activationKey = SelfHolder340.Normalize(activationKey);
            try
            {
                // Key and computer ID are merged through a string-table format and encrypted as
                // one value, unlike SetUserDataInActivationLog, which encrypts only the key and
                // sends computerID separately.
                string activationData = MessageFormatter2.Format(StringTable.Resolve(83990), activationKey, computerID);
                string encryptedActivationData = InstanceHolder381.Encrypt(wsUtils, activationData, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The HTTP call returns the response text and fills dataSet through ref. The
                    // SOAP branch below takes both from the response object instead.
                    response = GetActivationLogUserDataHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationData, ref dataSet);
                }
                else
                {
                    var connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // The request object carries the encrypted data and the current dataSet, which
                    // is still empty at this point.
                    QlmAspService.GetUserDataFromActivationLogRequest request = GetActivationLogUserDataRequestBuilder.Build(encryptedActivationData, dataSet);
                    QlmAspService.GetUserDataFromActivationLogResponse response2 = GetActivationLogUserDataSoapResult.Read(GetActivationLogUserDataSoapCall.Invoke(connector, request));
                    response = response2.result;
                    dataSet = response2.dataSet;
                }
            }
            catch (System.Net.WebException wex)
            {
                // On a network failure response holds the handler's text and dataSet keeps
                // whatever value it had, so the data-set checks below decide the result.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
            }

            // Tables and rows are checked before indexing, so a null data set, no tables, or an
            // empty first table all return the empty userData.
            DataSet ds = DataSetDeserializer.ParseDataSet(dataSet);
            if (null != ds && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                bool hasRow = row != null;
                if (hasRow)
                {
                    // Any failure reading or converting the column is swallowed and leaves
                    // userData empty. A missing column name, which makes DataRow's indexer throw,
                    // is one such failure.
                    try
                    {
                        userData = SelfHolder0302.ToText(row[StringTable.Resolve(84137)]);
                    }
                    catch
                    {
                    }
                }
            }
            return userData;
        }

        /// <summary>
        /// Get product properties for a specific product.
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="activationKey">String whose value refers to the activation key used when registering the product</param>
        /// <param name="response">String whose value holds any error messages. (OUT)</param>
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            // customProperties is the return value and stays empty unless a transport fills it. No
            // parse step runs, so response is the only place a server or network error appears.
            string customProperties = string.Empty;
            QlmService connector = null;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            // The key is cleaned the same way as in GetUserDataFromActivationLog, but with a
            // different string-table entry passed to ReplaceText.
            activationKey = SelfHolder0252.ReplaceText(activationKey, StringTable.Resolve(84167), "");
            activationKey = SelfHolder340.Normalize(activationKey);
            string errorMessage = string.Empty;
            response = string.Empty;
            string responsestr = string.Empty;
            try
            {
                // Only the normalised key is encrypted here, with the local encoding key from
                // wsUtils.
                string encryptedActivationKey = InstanceHolder381.Encrypt(wsUtils, activationKey, InstanceHolder380.GetEncoding(wsUtils), encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    // The HTTP call returns the response text and writes the properties through
                    // ref.
                    response = GetProductPropertiesHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, ref customProperties);
                }
                else
                {
                    connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    // Over SOAP the request builder takes the soapExtension setting, and the reply
                    // object supplies both the response text and the properties.
                    QlmAspService.GetProductPropertiesRequest request = GetProductPropertiesRequestBuilder.Build(QlmWebServiceUtils.soapExtension, encryptedActivationKey);
                    QlmAspService.GetProductPropertiesResponse response2 =
                        GetProductPropertiesSoapResult.Read(GetProductPropertiesSoapCall.Invoke(connector, request));
                    response = response2.response;
                    customProperties = response2.productProperties;
                }
            }
            catch (System.Net.WebException wex)
            {
                // On a network failure response holds the handler's text and customProperties is
                // returned as it was, usually empty.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
            }

            return customProperties;
        }

        /// <summary>
        /// Set product properties for a specific product
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="activationKey">String whose value refers to the activation key used when registering the product</param>
        /// <param name="customProperties">Custom properties to the product properties of the product </param>
        /// <param name="errorMessage">String whose value holds any error messages. (OUT)</param>
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            // Unlike the other setters, the steps here run straight through with no single-pass
            // loop.
            QlmService connector = null;
            bool success = false;
            errorMessage = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            string webMethodResult = string.Empty;
            try
            {
                // The encryption key comes from a server lookup authorised with the admin key from
                // wsUtils, not from the local encoding used by the other methods. Because the
                // lookup is inside the try, a WebException from it also goes to the handler and
                // skips the transport call.
                string internalActivationKey = ActivationKeyLookup.GetActivationKey(this, webServiceUrl, StringTable.Resolve(84836), StringTable.Resolve(84828), AdminKeyReader.GetKey(wsUtils));
                // The caller's activation key is encrypted with that looked-up key.
                // customProperties is sent unencrypted on both transports.
                string encryptedActivationKey = InstanceHolder381.Encrypt(wsUtils, activationKey, internalActivationKey, encryptionEncoding);

                if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                {
                    webMethodResult = SetProductPropertiesHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, customProperties);
                }
                else
                {
                    connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                    webMethodResult = SetProductPropertiesSoapResult.Read(SetProductPropertiesSoapCall.Invoke(connector, QlmWebServiceUtils.soapExtension, encryptedActivationKey, customProperties)).response;
                }
            }
            catch (System.Net.WebException wex)
            {
                webMethodResult = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
            }

            ILicenseInfo rl = LicenseInfoFactory.Create();
            string fault = string.Empty;

            // Success is decided by the parser from the server or handler text, and errorMessage
            // receives any message it extracts.
            success = LicenseResponseParser.ParseXMLResult(this, webMethodResult, ref rl, ref errorMessage);
            bool returnVal = (false == success) ? false : true;
            return returnVal;
        }

        /// <summary>
        /// Upgrades the product properties of the products matching a filter
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="filter">Filter expression</param>
        /// <param name="errorMessage">String whose value holds any error messages. (OUT)</param>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            QlmService connector = null;
            bool success = false;
            while (true)
            {
                // Initialisation runs before errorMessage is reset here, the reverse of the order
                // in the other setters. Both steps still precede any call.
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);
                errorMessage = string.Empty;
                string webMethodResult = string.Empty;
                try
                {
                    // The filter expression is encrypted, not an activation key, and the admin key
                    // from wsUtils is used as the encryption key.
                    string encryptedFilter = InstanceHolder381.Encrypt(wsUtils, filter, AdminKeyReader.GetKey(wsUtils), encryptionEncoding);

                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        // The HTTP call sends only the encrypted filter. The SOAP branch adds the
                        // soapExtension setting.
                        webMethodResult = UpgradeProductPropertiesHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedFilter);
                    }
                    else
                    {
                        connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        webMethodResult = UpgradeProductPropertiesSoapResult.Read(UpgradeProductPropertiesSoapCall.Invoke(connector, QlmWebServiceUtils.soapExtension, encryptedFilter)).response;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    // A network failure becomes the result text, so the parse step below reports
                    // it through errorMessage.
                    webMethodResult = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
                }

                ILicenseInfo rl = LicenseInfoFactory.Create();
                string fault = string.Empty;

                // The parser's boolean becomes the return value and errorMessage carries its
                // message.
                success = LicenseResponseParser.ParseXMLResult(this, webMethodResult, ref rl, ref errorMessage);
                break;
            }
            bool returnVal = (false == success) ? false : true;
            return returnVal;
        }

        /// <summary>
        /// Gets the latest version available for a specific product on the license server
        /// </summary>
        /// <param name="webServiceUrl">QLM license server web services api URL</param>
        /// <param name="productID">Product ID whose value refers to the product to check for updates</param>
        /// <param name="majorVersion">Major version of installed product</param>
        /// <param name="minorVersion">Minor version of installed product</param>
        /// <param name="downloadUrl">String whose value refers to the URL where the update can be downloaded from</param>
        /// <param name="notes">Release notes</param>
        /// <param name="response">String whose value holds any error messages. (OUT)</param>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // version is the return value, and version, downloadUrl and notes all start empty so
            // that every exit path has defined outputs.
            string version = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                // The outer try catches every exception, including those from initialisation or
                // the version providers, so errors reach the caller as text in response.
                ServiceInitializer.Initialize(this);
                ServiceUrlConfigurator.Configure(this, webServiceUrl);
                // -1 marks each of the three numbers as not supplied and is replaced by the value
                // this instance reports. For example, productID -1, major 2 and minor -1 keeps
                // major 2 but looks up the product ID and the minor file version.
                if (productID == -1)
                {
                    productID = ClientIdentityProvider.GetProductID(this);
                }
                if (majorVersion == -1)
                {
                    majorVersion = ClientVersionProvider.GetMajorFileVersion(this);
                }
                if (minorVersion == -1)
                {
                    minorVersion = ClientLocaleProvider.GetMinorFileVersion(this);
                }
                string errorMessage = string.Empty;
                try
                {
                    if (ConnectionChecker.CheckConnection(this, webServiceUrl))
                    {
                        // The HTTP call returns the response text and also writes version,
                        // downloadUrl and notes through ref.
                        response = GetLatestVersionHttpCall.Invoke(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), productID, majorVersion, minorVersion, ref version, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmService connector = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
                        // The SOAP reply supplies only the result string, so on this path version,
                        // downloadUrl and notes can be set only by the parse step below.
                        response = GetLatestVersionSoapResult.Read(
                            GetLatestVersionSoapCall.Invoke(connector,
                                QlmWebServiceUtils.soapExtension, productID,
                                majorVersion, minorVersion)).result;
                    }
                }
                catch (System.Net.WebException wex)
                {
                    // A network failure is turned into the response text, which the parser then
                    // treats as an unsuccessful result.
                    response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), wex, webServiceUrl);
                }

                ILicenseInfo rl = LicenseInfoFactory.Create();
                // On success the parsed fields replace whatever the HTTP call wrote. On failure
                // the HTTP ref values remain, while the SOAP path leaves the outputs empty.
                bool success = LicenseResponseParser.ParseXMLResult(this, response, ref rl, ref errorMessage);
                if (success)
                {
                    version = rl.LatestVersion();
                    downloadUrl = rl.DownloadUrl();
                    notes = rl.Notes();
                }
            }
            catch (Exception ex)
            {
                // Any other exception turns into response text, and version is returned with
                // whatever value it had reached, often empty.
                response = ExceptionFormatter.MessageText(ex);
            }
            return version;
        }

    }
}
