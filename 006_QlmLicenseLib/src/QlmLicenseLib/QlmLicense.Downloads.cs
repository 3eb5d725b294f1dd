using Microsoft.Win32;
using Newtonsoft.Json;
using QlmLicenseLib.QlmWebService;
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;

/// <summary>
/// Namespace <see cref="QlmLicenseLib" /> is a .NET class library that allows applications and websites to check license rights from the Quick License Manager's Server.
/// It can also leveraged to activate, deactivate and download quotes from a QLM Server and connect to Software as a Service (SaaS) servers. 
/// </summary>
namespace QlmLicenseLib
{
    /// <summary>
    /// Class <see cref="QlmLicense"/> represents a QLM License object. 
    /// It can be used to communicate with a License Server through the Web Service API or Cookie Service API.
    /// It can also leveraged to activate, deactivate and download quotes from a QLM Server.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
		/// <summary>
		/// Returns the contract description.
		/// </summary>
		/// <returns></returns>
		public static ContractDescription ConfigContractDescription()
        {
			ContractDescription result = ContractDescription.GetContract(typeof(QlmAspService.QlmServiceSoap));
			return result;
        }
        /// <summary>
        /// Creates the service client for the specified URL.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="guid">The GUID.</param>
        /// <returns>QlmService.</returns>
        internal QlmService CreateService(string webServiceUrl, string guid)
        {
            QlmService qlmService = CreateConfiguredService(webServiceUrl, guid, enableSoapExtension);
            return qlmService;
        }

        /// <summary>
        /// Builds a WCF client for the resolved service URL, with a binding chosen from the URL
        /// scheme. Every SOAP call in this class goes through here, so the connectivity simulation
        /// flag applies to all of them.
        /// </summary>
        internal QlmService CreateConfiguredService(string webServiceUrl, string guid, bool enableSoapExtension)
        {
            string wsUrl = GetWebServiceUrl(webServiceUrl);
            EndpointAddress endPAddress = new EndpointAddress(wsUrl);
            bool enableSsl = wsUrl.ToLower().StartsWith("https");
            QlmService qlmService = new QlmService(ConfigBinding(enableSsl), endPAddress);
            // The contract is replaced with the one described by QlmAspService.QlmServiceSoap, so
            // the endpoint uses that contract rather than the one the generated client was built
            // with.
            qlmService.Endpoint.Contract = QlmLicense.ConfigContractDescription();

            // The GUID property is passed here, not the guid parameter. The guid argument of
            // CreateService has no effect on the client that is built.
            wsUtils.InitializeCommunication(qlmService, GUID, enableSoapExtension);
            // The simulation check runs only after the client has been fully built and
            // initialized. Every caller of this method therefore sees a WebException and takes its
            // WebException path, just as it would for a real network failure.
            if (simulateNoConnectivity)
            {
                throw (new WebException("Failed to connect to the License Server - Connectivity Failure Simulation Mode is ON."));
            }
            
            return qlmService;
        }

        #region Public methods


        /// <summary>
        /// The Ping Web Service method can be used to query general information about the license.
        /// The Ping XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="response">The formatted result containing the ping result (please see <see cref="method_result_values">Ping result values</see>).</param>
        /// <param name="serverDate">The license server date (UTC)</param>
        /// <returns>
        ///   <c>true</c> if the ping operation succeeded; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool Ping(string webServiceUrl, out string response, out DateTime serverDate)
        {
            bool retval = false;
            serverDate = DateTime.MinValue;
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            // When fast ping is on and the connectivity check fails, the method returns false with
            // the check's message. No server call is made in that case.
            if (EnableFastPing)
            {
                if (!CheckInternetConnectivity(out response))
                {
                    return false;
                }
            }

            try
            {
                // The JSON (.NET Core server) path and the SOAP path must return the same response
                // format, because ParseResults below handles both.
                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.Ping(this, GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    var ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.PingAsync(QlmWebServiceUtils.soapExtension).Result.results;
                }
            }
            catch (WebException ex)
            {
                // A WebException does not return here. The constructed error response still goes
                // through ParseResults, which sets the return value and serverDate.
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl, true);
            }
            catch (Exception ex)
            {
                // Any non-web exception returns right away, leaving serverDate at
                // DateTime.MinValue and response set to the raw exception message.
                response = ex.Message;
                return false;
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorResult = string.Empty;
            string errorMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage))
            {
                serverDate = licenseInfo.ServerDate;
                // On both success and failure, response is replaced by the parsed message. The raw
                // server XML is never returned to the caller.
                response = errorMessage;
                retval = true;
            }
            else
            {
                serverDate = licenseInfo.ServerDate;
                response = errorMessage;
            }
            return retval;
        }

        /// <summary>
        /// The TestUrl Web Service method can be used to check if the Web Service end point is reachable and working.
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="response">The response.</param>
        /// <returns>
        ///   <c>true</c> if the TestUrl method succeeded; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool TestUrl(string webServiceUrl, out string response)
        {
            bool retval = false;
            response = string.Empty;

            try
            {
                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.TestUrl(this, GetWebServiceUrl(webServiceUrl));
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.TestUrlAsync().Result;
                }
                // Success means only that the endpoint returned a non-empty string. The content is
                // not parsed.
                return !string.IsNullOrEmpty(response);
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = ex.Message;
                return false;
            }
            // Reached only after a WebException. retval is still false, and response holds the
            // constructed error text.
            return retval;
        }
        /// <summary>
        /// The IsOperationEnabled Web Service method can be used to query if a particular operation is enabled.
        /// The ping XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="operation">The operation (e.g. Ping).</param>
        /// <returns>
        ///   <c>true</c> if the operation is enabled; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool IsOperationEnabled(string webServiceUrl, string operation)
        {
            string response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // The operation name is encrypted with the communication key. The download and
                // upload methods below use the admin key instead.
                var eOperation = wsUtils.BuildEncryptedArgs(operation, wsUtils.CommunicationEncryptionKey, encryptionEncoding);


                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.IsOperationEnabled(this, GetWebServiceUrl(webServiceUrl), eOperation);
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = ws.IsOperationEnabledAsync(QlmWebServiceUtils.soapExtension, eOperation).Result.response;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorResult = string.Empty;
            string errorMessage = string.Empty;
            // Only WebException, bare or wrapped, is caught above. Any other exception from the
            // service call propagates to the caller.
            return ParseResults(response, ref licenseInfo, ref errorMessage) ? true : false;
        }

        /// <summary>
        /// The DownloadProducts Web Service method can be used to download command and product information.
        /// The XML result is formatted as a LP data set.
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="serverDate">The server date.</param>
        /// <param name="response">The DownloadProducts XML result.</param>
        /// <param name="dataSet">The ds.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void DownloadProducts(string webServiceUrl, ref DateTime serverDate, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;
            // serverDate is reset before the call, so the caller's value is not sent. The server
            // always receives DateTime.MinValue as the last-update date.
            serverDate = DateTime.MinValue;

            try
            {
                // The fixed method name is encrypted and sent as an argument. The name of the
                // variable says date, but its value is this string.
                string eServerDate = wsUtils.BuildEncryptedArgs("DownloadProducts", wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.DownloadProducts(this, GetWebServiceUrl(webServiceUrl), eServerDate, ref serverDate, ref eDataSet);
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    {
                        var task = ws.DownloadProductsAsync(new QlmAspService.DownloadProductsRequest(QlmWebServiceUtils.soapExtension, eServerDate, serverDate, eDataSet));
                        var result = task.Result;

                        response = result.result;
                        serverDate = result.lastProductUpdate;
                        eDataSet = result.eDataSet;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }

            try
            {
                string errorMessage = string.Empty;
                // The data set is decrypted with the admin key. When decryption yields nothing,
                // the raw encrypted text is passed back, so callers can receive undecrypted data.
                wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
                if (String.IsNullOrEmpty(dataSet))
                {
                    dataSet = eDataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
                return;
            }
        }


        /// <summary>
        /// The UploadProducts Web Service method can be used to import a LP data set in the License Server database.
        /// The input XML must be formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="productsXml">The products XML.</param>
        /// <param name="updatedUtcDate">The Greenwich Mean Time that the productsXml were updated.</param>
        /// <param name="response">The response.</param>
        /// <returns>
        ///   <c>true</c> if operation succeeded; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, out string response)
        {
            // This overload always passes overwrite = true.
            return UploadProducts(webServiceUrl, productsXml, updatedUtcDate, true, out response);
        }

        /// <summary>
        /// The UploadProducts Web Service method can be used to import a LP data set in the License Server database.
        /// The input XML must be formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="productsXml">The products XML.</param>
        /// <param name="updatedUtcDate">The Greenwich Mean Time that the productsXml were updated.</param>
        /// <param name="overwrite">If set to true, the existing configuration will be overwritten.</param>
        /// <param name="response">The response.</param>
        /// <returns>
        ///   <c>true</c> if operation succeeded; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UploadProducts(string webServiceUrl, string productsXml, DateTime updatedUtcDate, bool overwrite, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // The library's assembly version, encrypted with the admin key, is sent as the
                // first argument. The products XML itself is sent unencrypted.
                string assemblyVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                string eDataSet = wsUtils.BuildEncryptedArgs(assemblyVersion, wsUtils.AdminEncryptionKey, encryptionEncoding);


                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.UploadProductsEx2(this, GetWebServiceUrl(webServiceUrl), eDataSet, productsXml, updatedUtcDate, overwrite);
                    
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        var task = ws.UploadProductsEx2Async(QlmWebServiceUtils.soapExtension, eDataSet, productsXml, updatedUtcDate, overwrite);
                        var result = task.Result;
                        response = result.result;
                    }
                    catch (AggregateException ex)
                    {
                        int hr = Marshal.GetHRForException(ex);
                        // When the newer call fails with an exception whose HRESULT equals this
                        // value, the older UploadProductsEx call is tried instead, without the
                        // overwrite flag. Any other HRESULT leaves response empty, so ParseResults
                        // decides the return value from an empty string.
                        if (hr == unchecked((int)0x80131500))
                        {
                            var task = ws.UploadProductsExAsync(QlmWebServiceUtils.soapExtension, eDataSet, productsXml, updatedUtcDate);
                            var result = task.Result;
                            response = result.result;
                        }

                    }

                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorResult = string.Empty;
            string errorMessage = string.Empty;
            return ParseResults(response, ref licenseInfo, ref errorMessage) ? true : false;
        }

        /// <summary>
        /// The UpdateProductLatestVersionInformation Web Service method updates the latest version information of a product on the License Server without the need to upload the complete products.xml again.
        /// This method can be used to automate the process of adding new versions to your software.
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="xmlVersionInformation">The XML version information.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="errorMessage">The output message.</param>
        /// <returns>
        ///   <c>true</c> if operation succeeded; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UpdateProductLatestVersionInformation(string webServiceUrl, string xmlVersionInformation, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            string response = string.Empty;
            errorMessage = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // Only the version XML is encrypted. The product ID and version numbers are sent
                // as plain values.
                string z = wsUtils.BuildEncryptedArgs(xmlVersionInformation, wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.UpdateProductLatestVersionInformation(this, GetWebServiceUrl(webServiceUrl), z, productID, majorVersion, minorVersion);
                }
                else
                {

                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var task = ws.UpdateProductLatestVersionInformationAsync(QlmWebServiceUtils.soapExtension, z, productID, majorVersion, minorVersion);
                    var result = task.Result;
                    response = result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorResult = string.Empty;
            // errorMessage is the method's out parameter, so the parsed message goes straight back
            // to the caller.
            return ParseResults(response, ref licenseInfo, ref errorMessage) ? true : false;
        }

		/// <summary>
		/// The DownloadAffiliates Web Service method can be used to download the list of affiliates.
		/// The XML result is formatted as a LP data set. 
		/// </summary>
		/// <param name="webServiceUrl">The server URL.</param>
		/// <param name="lastAffiliateUpdate">The last affiliate update date in UTC time.</param>
		/// <param name="response">The formatted result containing the affiliate result (please see <see cref="method_result_values">result values</see>).</param>
		/// <param name="dataSet">The data set.</param>
		public void DownloadAffiliates(string webServiceUrl, ref DateTime lastAffiliateUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;

            try
            {
                string eDate = wsUtils.BuildEncryptedArgs("DownloadAffiliates", wsUtils.AdminEncryptionKey, encryptionEncoding);


                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    // lastAffiliateUpdate is sent to the server and updated from its reply, so it
                    // can be used for incremental downloads between calls.
                    response = QlmLicenseWebServiceExtensions.DownloadAffiliates(this, GetWebServiceUrl(webServiceUrl), eDate, ref lastAffiliateUpdate, ref eDataSet);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    {

                        var task = ws.DownloadAffiliatesAsync(new QlmAspService.DownloadAffiliatesRequest(QlmWebServiceUtils.soapExtension, eDate, lastAffiliateUpdate, eDataSet));
                        var result = task.Result;
                        response = result.result;
                        eDataSet = result.eDataSet;
                        lastAffiliateUpdate = result.lastAffiliateUpdate;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            // Decryption runs even after a communication error. In that case eDataSet is still
            // empty, and what dataSet ends up holding depends on TryDecryptResponse.
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// The GetUserGroup Web Service method can be used to query a user account and its usergroup information.
        /// The XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="userGroup">The license UserGroup (e.g. 510E4C8DCBC14801BDEEA574F16F39EF).</param>
        /// <param name="response">The XML result containing the user group result (please see <see cref="method_result_values">result values</see>).</param>
        /// <param name="dataSet">The data set.</param>
        public void GetUserGroup(string webServiceUrl, string userGroup, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;

            try
            {
                // The user group identifier is encrypted with the admin key before it is sent.
                string eUserGroup = wsUtils.BuildEncryptedArgs(userGroup, wsUtils.AdminEncryptionKey, encryptionEncoding);


                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.GetUserGroup(this, GetWebServiceUrl(webServiceUrl), eUserGroup, ref eDataSet);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    {
                        var task = ws.GetUserGroupAsync(new QlmAspService.GetUserGroupRequest(QlmWebServiceUtils.soapExtension, eUserGroup, eDataSet));
                        var result = task.Result;
                        response = result.result;
                        eDataSet = result.eDataSet;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// The DownloadComputerProperties Web Service method can be used to download CP property sets for a particular activation key.
        /// The XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="activationKey">The license activation key.</param>
        /// <param name="response">AThe result.</param>
        /// <param name="dataSet">The data set.</param>
        public void DownloadComputerProperties(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;
            try
            {
                // The activation key is encrypted with the admin key before it is sent.
                string eActivationKey = wsUtils.BuildEncryptedArgs(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);


                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.DownloadComputerProperties(this, GetWebServiceUrl(webServiceUrl), eActivationKey, ref eDataSet);
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    {
                        try
                        {
                            var task = ws.DownloadComputerPropertiesAsync(new QlmAspService.DownloadComputerPropertiesRequest(QlmWebServiceUtils.soapExtension, eActivationKey, eDataSet));
                            var result = task.Result;
                            response = result.result;
                            eDataSet = result.eDataSet;
                        } 
                        catch (AggregateException ex)
                        {
                            int hr = Marshal.GetHRForException(ex);
                            // When the HRESULT matches this value, the failure is turned into an
                            // error result XML. Any other AggregateException is rethrown, and it
                            // propagates because only WebException is caught below.
                            if (hr == unchecked((int)0x80131500))
                            {
                                response = CreateErrorResultXml("", ex);
                            }
                            else
                                throw ex;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// Expands environment variables in path. A bare file name with no folder part is placed
        /// next to the executing assembly. For example, "%TEMP%\\a.lic" expands under the temp
        /// folder, while "a.lic" becomes &lt;assembly folder&gt;\\a.lic.
        /// </summary>
        private string ResolveFolderPath(string path, bool createPath)
        {
            var resolvedPath = Environment.ExpandEnvironmentVariables(path);

            string folderPath = Path.GetDirectoryName(resolvedPath);
            if (string.IsNullOrEmpty(folderPath))
            {
                Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                folderPath = Path.GetDirectoryName(assembly.Location);
                resolvedPath = Path.Combine(folderPath, resolvedPath);
            }

            // A failure to create the folder is only logged, with event id 730. The path is still
            // returned, so the later file write reports the error.
            if (createPath)
            {
                if (!Directory.Exists(folderPath))
                    try
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = string.Format("Failed to create folder {0}. Error: {1}", folderPath, ex.Message);
                        LogEvent(1, 730, THIS_MODULE, errorMessage);
                    }
            }
            return resolvedPath;
        }
          
        /// <summary>
        /// Downloads the activation key and cookie properties from the specified activation key. 
        /// The XML result is formatted as a LP data set.
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="ak">The license activation key.</param>
        /// <param name="computerID">The computer identifier.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if the activation key and cookie obtained; otherwise, <c>false</c>.
        /// </returns>
        public bool DownloadLicenseFileFromServer(string webServiceUrl, string ak, string computerID, out string errorMessage)
        {
            // Downloads the license file and stores it. When LicenseFilePath is empty it is stored
            // as an "LF" cookie; otherwise it is written to that path.
            bool retval = false;
            errorMessage = string.Empty;
            string strLicenseInfo;
            bool success = GetLicenseFile(webServiceUrl, ak, "", computerID, out strLicenseInfo);
            if (success)
            {

                // The storage location and the algorithm are captured here, but this method never
                // changes or restores them.
                EStoreKeysTo orgStoreKeysLocation = StoreKeysLocation;
                QlmEncryptionAlgorigthm orgEncryptionAlgorithm = EncryptionAlgorithm;
                try
                {

                    {
                        if (string.IsNullOrEmpty(LicenseFilePath))
                        {
                            bool success2;
                            bool fameAccess;
                            retval = StoreCookie(strLicenseInfo, "LF", 0, out success2, out fameAccess, out errorMessage);
                        }
                        else
                        {
                            // Need to resolve license file path when this property is a file system path
                            var licenseFilePath = ResolveFolderPath(LicenseFilePath, true);
                            try
                            {
                                // The file is written as UTF-8 without a byte order mark. Any
                                // existing file is overwritten.
                                File.WriteAllText(licenseFilePath, strLicenseInfo, new UTF8Encoding(false));
                                retval = true;
                            }
                            catch (Exception ex)
                            {
                                errorMessage = string.Format("Failed to store the license file to {0}. Error: {1}", licenseFilePath, ex.Message);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
                finally
                {
                }
            }

            return retval;
        }


        /// <summary>
        /// Downloads the product properties from the specified activation key. The XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="ak">The license activation key.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>
        ///   <c>true</c> if the activation key and cookie obtained; otherwise, <c>false</c>.
        /// </returns>
        public bool DownloadProductPropertiesFromServer(string webServiceUrl, string ak, out string errorMessage)
        {
            // Downloads the product properties and stores them. When ProductPropertiesFilePath is
            // empty they go to a "PP" cookie; otherwise they are written to that file.
            bool retval = false;
            errorMessage = string.Empty;
            string response;
            string strProductProperties = GetProductProperties(webServiceUrl, ak, out response);
            ILicenseInfo licenseInfo = new LicenseInfo();
            string strErrorMessage = string.Empty;
            // Storage happens only if the server response parses as success. Otherwise the method
            // returns false, and errorMessage stays empty.
            if (ParseResults(response, ref licenseInfo, ref strErrorMessage))
            {
                try
                {
                    {
                        if (string.IsNullOrEmpty(ProductPropertiesFilePath))
                        {
                            bool success2;
                            bool fameAccess;
                            retval = StoreCookie(strProductProperties, "PP", 0, out success2, out fameAccess, out errorMessage);
                        }
                        else
                        {
                            // Need to resolve the product properties path when this property is defined as a file system path
                            var productPropertiesPath = ResolveFolderPath(ProductPropertiesFilePath, true);
                            try
                            {
                                // The file is written as UTF-8 without a byte order mark. Any
                                // existing file is replaced.
                                File.WriteAllText(productPropertiesPath, strProductProperties, new UTF8Encoding(false));
                                retval = true;
                            }
                            catch (Exception ex)
                            {
                                errorMessage = string.Format("Failed to store the product properties file to {0}. Error: {1}", productPropertiesPath, ex.Message);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
                finally
                {
                }
            }

            return retval;
        }

        internal static string RemoveInvalidXmlCharacters(string text)
        {
            StringBuilder strbr = new StringBuilder();
            try
            {
                if (text == null || text == string.Empty) return string.Empty;
                for (int i = 0; i < text.Length; ++i)
                {
                    char ch = text[i];
                    // The ampersand matches this empty branch, so it is dropped rather than
                    // appended.
                    if (ch == '&')
                    {
                    }
                    // A well-formed surrogate pair (a character above 0xFFFF) is kept whole.
                    else if (char.IsSurrogatePair(text, i))
                    {
                        strbr.Append(ch).Append(text[++i]);
                    }
                    else if (ch == 0x9 || ch == 0xA || ch == 0xD || (ch >= 0x20 && ch <= 0xD7FF) || (ch >= 0xE000 && ch <= 0xFFFD)
                       || (ch >= 0x10000 && ch <= 0x10FFFF))
                        strbr.Append(ch);
                }
            }
            catch
            {
            }
            return strbr.ToString();
        }

        /// <summary>
        /// Delegates to IsXmlArgument.SanitizeInvalidXmlCharacters, not to
        /// RemoveInvalidXmlCharacters above.
        /// </summary>
        private string SanitizeXmlArgument(string value)
        {
            var save = IsXmlArgument.SanitizeInvalidXmlCharacters(value);
            return (save);
        }

        /// <summary>
        /// The DownloadOrganizations Web Service method can be used to download organizations of sold products.
        /// The XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">The serrver URL (https://localhost/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="lastUpdate">The last organization update date in UTC time.</param>
        /// <param name="response">The formatted result containing the organization result (please see <see cref="method_result_values">result values</see>).</param>
        /// <param name="dataSet">The data set.</param>
        public void DownloadOrganizations(string webServiceUrl, ref DateTime lastUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;
            try
            {
                string eDate = wsUtils.BuildEncryptedArgs("DownloadOrganizations", wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.DownloadOrganizations(this, GetWebServiceUrl(webServiceUrl), eDate, ref lastUpdate, ref eDataSet);
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    {

                        var task = ws.DownloadOrganizationsAsync(new QlmAspService.DownloadOrganizationsRequest(QlmWebServiceUtils.soapExtension, eDate, lastUpdate, eDataSet));
                        var result = task.Result;
                        // lastUpdate is replaced with the server's value, so the next call asks
                        // only for changes made after it.
                        lastUpdate = result.lastUpdate;
                        eDataSet = result.eDataSet;
                        response = result.result;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            catch (Exception ex)
            {
                response = CreateConnectionErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// The GetOrganizations Web Service method can be used to download organizations of sold products.
        /// The XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">The serrver URL (https://localhost/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="filter">The filter.</param>
        /// <param name="response">The formatted result containing the organization result (please see <see cref="method_result_values">result values</see>).</param>
        /// <param name="dataSet">The data set.</param>
        public void GetOrganizations(string webServiceUrl, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;
            try
            {
                // The filter text is encrypted with the admin key before it is sent.
                string eFilter = wsUtils.BuildEncryptedArgs(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.GetOrganizations(this, GetWebServiceUrl(webServiceUrl), eFilter, ref eDataSet);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var task = ws.GetOrganizationsAsync(new QlmAspService.GetOrganizationsRequest(QlmWebServiceUtils.soapExtension, eFilter, eDataSet));
                    var result = task.Result;
                    response = result.result;
                    eDataSet = result.eDataSet;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// The UpdateCustomersOrganizationByDomain Web Service method updates the organization of all matching customers having the same email domain.
        /// </summary>
        /// <param name="webServiceUrl">The server URL.</param>
        /// <param name="organization">The organization name to assign to customers that have the same email domain.</param>
        /// <param name="output">The output message.</param>
        /// <returns>
        ///   <c>true</c> if organization is updated; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UpdateCustomersOrganizationByDomain(string webServiceUrl, string organization, out string output)
        {
            bool retval = false;
            string response = string.Empty;
            output = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // Only the organization name is encrypted before it is sent.
                string eOrganization = wsUtils.BuildEncryptedArgs(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.UpdateCustomersOrganizationByDomain(this, GetWebServiceUrl(webServiceUrl), eOrganization);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var task = ws.UpdateCustomersOrganizationByDomainAsync(QlmWebServiceUtils.soapExtension, eOrganization);
                    var result = task.Result;
                    response = result.result;
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                // Here output receives the parsed message. On a communication error it receives
                // the constructed error text instead, and the method returns false.
                retval = ParseResults(response, ref licenseInfo, ref output) ? true : false;
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                output = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            return retval;
        }

        /// <summary>
        /// The UpdateCustomerOrganization Web Service method updates the organization of the customer that matches the specified email address.
        /// </summary>
        /// <param name="webServiceUrl">The server URL.</param>
        /// <param name="organization">The organization name to assign to the customer.</param>
        /// <param name="customerEmail">The customer's email address.</param>
        /// <param name="output">The output message.</param>
        /// <returns>
        ///   <c>true</c> if organization is updated; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UpdateCustomerOrganization(string webServiceUrl, string organization, string customerEmail, out string output)
        {
            bool retval = false;
            string response = string.Empty;
            output = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // The organization is encrypted, but the customer email is sent as plain text.
                string eOrganization = wsUtils.BuildEncryptedArgs(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.UpdateCustomerOrganization(this, GetWebServiceUrl(webServiceUrl), eOrganization, customerEmail);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var task = ws.UpdateCustomerOrganizationAsync(QlmWebServiceUtils.soapExtension, eOrganization, customerEmail);
                    var result = task.Result;
                    response = result.result;
                }
                ILicenseInfo licenseInfo = new LicenseInfo();
                retval = ParseResults(response, ref licenseInfo, ref output) ? true : false;
            }
            catch (Exception failure) when (AsWebException(failure) is WebException ex)
            {
                output = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            return retval;
        }

        /// <summary>
        /// The UpdateOrganizationContacts Web Service method updates the organization contact information.
        /// </summary>
        /// <param name="webServiceUrl">The server URL.</param>
        /// <param name="organization">The organization name to assign to the customer.</param>
        /// <param name="primaryContactID">The primary contact identifier.</param>
        /// <param name="secondaryContactID">The secondary contact identifier.</param>
        /// <param name="output">The output message.</param>
        /// <returns>
        ///   <c>true</c> if organization is updated; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UpdateOrganizationContacts(string webServiceUrl, string organization, int primaryContactID, int secondaryContactID, out string output)
        {
            bool retval = false;
            string response = string.Empty;
            output = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // The organization is encrypted. The contact IDs are sent as plain integers.
                string eOrganization = wsUtils.BuildEncryptedArgs(organization, wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.UpdateOrganizationContacts(this, GetWebServiceUrl(webServiceUrl), eOrganization, primaryContactID, secondaryContactID);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var task = ws.UpdateOrganizationContactsAsync(QlmWebServiceUtils.soapExtension, eOrganization, primaryContactID, secondaryContactID);
                    var result = task.Result;
                    response = result.result;
                }

                ILicenseInfo licenseInfo = new LicenseInfo();
                retval = ParseResults(response, ref licenseInfo, ref output) ? true : false;
            }
            catch (WebException ex)
            {
                output = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            return retval;
        }


        /// <summary>
        /// The UploadQueries Web Service method can be used to import query definitions.
        /// The XML input containing the queries must be formatted as a LQ data set. 
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="queriesXml">The queries XML.</param>
        /// <param name="response">The response.</param>
        /// <returns>
        ///   <c>true</c> if operation succeeded; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool UploadQueries(string webServiceUrl, string queriesXml, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                // The whole queries XML is encrypted with the admin key.
                string eQueriesXml = wsUtils.BuildEncryptedArgs(queriesXml, wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.UploadQueries(this, GetWebServiceUrl(webServiceUrl), eQueriesXml);
                }
                else
                    {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    var task = ws.UploadQueriesAsync(QlmWebServiceUtils.soapExtension, eQueriesXml);
                    var result = task.Result;
                    response = result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string errorResult = string.Empty;
            string errorMessage = string.Empty;
            return ParseResults(response, ref licenseInfo, ref errorMessage) ? true : false;
        }

        /// <summary>
        /// The DownloadQueries Web Service method can be used to download query definitions.
        /// The XML result is formatted as a LQ data set. 
        /// Please see the <see cref="QlmLicenseLib.QlmLicense">QlmLicense</see> documentation for more information about this method.
        /// </summary>
        /// <param name="webServiceUrl">URL of the QLM License Server Web Service (e.g. http://www.mycompany.com/QlmLicenseWebService/QlmLicenseWebService.asmx).</param>
        /// <param name="lastQueriesUpdate">The last queries update.</param>
        /// <param name="response">The response.</param>
        /// <param name="dataSet">The data set.</param>
        public void DownloadQueries(string webServiceUrl, ref DateTime lastQueriesUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();


            CheckLicenseFromDebugger(webServiceUrl);
            // dataSet is cleared up front, so the caller's input value is never used. It is filled
            // only by the decryption at the end.
            dataSet = string.Empty;

            string eDataSet = string.Empty;
            try
            {
                string eDate = wsUtils.BuildEncryptedArgs("DownloadQueries", wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.DownloadQueries(this, GetWebServiceUrl(webServiceUrl), eDate, ref lastQueriesUpdate, ref eDataSet);
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    try
                    {
                        var task = ws.DownloadQueriesExAsync(new QlmAspService.DownloadQueriesExRequest(QlmWebServiceUtils.soapExtension, eDate, lastQueriesUpdate, eDataSet));
                        var result = task.Result;
                        response = result.result;
                        eDataSet = result.eDataSet;
                        lastQueriesUpdate = result.lastQueriesUpdate;
                    }
                    catch (AggregateException ex)
                    {
                        int hr = Marshal.GetHRForException(ex);
                        // When the HRESULT matches this value, the older DownloadQueries call is
                        // made instead. That call takes no date, so lastQueriesUpdate keeps
                        // whatever value the caller passed in.
                        if (hr == unchecked((int) 0x80131500))
                        {
                            var task = ws.DownloadQueriesAsync(new QlmAspService.DownloadQueriesRequest(QlmWebServiceUtils.soapExtension, eDate, eDataSet));
                            var result = task.Result;
                            response = result.result;
                            eDataSet = result.eDataSet;
                        }

                    }

                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }

        /// <summary>
        /// The DownloadVendors Web Service method can be used to download the list of vendors.
        /// The XML result is formatted as a LP data set. 
        /// </summary>
        /// <param name="webServiceUrl">The server URL.</param>
        /// <param name="lastVendorUpdate">The last vendor update date in UTC time.</param>
        /// <param name="response">The formatted result containing the vendor result (please see <see cref="method_result_values">result values</see>).</param>
        /// <param name="dataSet">The data set.</param>
        public void DownloadVendors(string webServiceUrl, ref DateTime lastVendorUpdate, ref string dataSet, out string response)
        {
            response = string.Empty;
            //Display Nag Dialog to annoy/remind Evaluation and Lite Users
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            string eDataSet = string.Empty;

            try
            {
                string eDate = wsUtils.BuildEncryptedArgs("DownloadVendors", wsUtils.AdminEncryptionKey, encryptionEncoding);

                var isJsonEnabled = UseNetCoreServer(webServiceUrl);
                if (isJsonEnabled)
                {
                    response = QlmLicenseWebServiceExtensions.DownloadVendors(this, GetWebServiceUrl(webServiceUrl), eDate, ref lastVendorUpdate, ref eDataSet);
                }
                else
                {
                    QlmService ws = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    {

                        // lastVendorUpdate is sent to the server and replaced with its returned
                        // value, so it can be used for incremental downloads.
                        var task = ws.DownloadVendorsAsync(new QlmAspService.DownloadVendorsRequest(QlmWebServiceUtils.soapExtension, eDate, lastVendorUpdate, eDataSet));
                        var result = task.Result;
                        response = result.result;
                        eDataSet = result.eDataSet;
                        lastVendorUpdate = result.lastVendorUpdate;
                    }
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.CommunicationErrorMessage, ex, webServiceUrl);
            }
            string errorMessage = string.Empty;
            // Decryption runs even after a communication error. In that case eDataSet is still
            // empty.
            wsUtils.TryDecryptResponse(eDataSet, wsUtils.AdminEncryptionKey, encryptionEncoding, ref dataSet, ref errorMessage);
        }
        #endregion
    }
}
