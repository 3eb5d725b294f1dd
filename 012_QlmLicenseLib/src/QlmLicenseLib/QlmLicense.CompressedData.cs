using System;
using System.Collections.Generic;

namespace QlmLicenseLib
{

    /// <summary>
    /// QlmLicense COM class.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns a dataset containing the call results.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="table">Name of the dataset table or view to query.</param>
        /// <param name="filter">
        /// SQL filter to apply to the query. If this argument is null or contains an empty string,
        /// all records are returned.
        /// </param>
        /// <param name="dataSet">Reference to a string type data buffer containing the dataset.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            // A maxRecords of -1 is passed on unchanged to the Ex overloads.
            this.GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
        }

        /// <summary>
        /// Returns a dataset containing the call results.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="table">Name of the dataset table or view to query.</param>
        /// <param name="filter">
        /// SQL filter to apply to the query. If this argument is null or contains an empty string,
        /// all records are returned.
        /// </param>
        /// <param name="maxRecords">Specify the maximum records to return.</param>
        /// <param name="dataSet">Reference to a string type data buffer containing the dataset.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
        {
            byte[] compressedDataSet;
            // Cleared before the call, so the ref buffer is always overwritten, even when the call
            // fails. On failure it stays empty and is not left holding the caller's earlier value.
            dataSet = string.Empty;
            this.GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataSet, out response);
            // compressedDataSet stays null on an unreachable URL, a swallowed non-timeout failure,
            // or a server reply without data. In those cases dataSet remains empty and response
            // carries the reason.
            if (compressedDataSet != null)
                // convert to string 
                dataSet = this.encryptionEncoding.GetString(compressedDataSet);
        }

        /// <summary>
        /// Returns a dataset containing the call results.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="table">Name of the dataset table or view to query.</param>
        /// <param name="filter">
        /// SQL filter to apply to the query. If this argument is null or contains an empty string,
        /// all records are returned.
        /// </param>
        /// <param name="maxRecords">Specify the maximum records to return.</param>
        /// <param name="compressedDataSet">Reference to a byte type data buffer containing the compressed dataset.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            response = string.Empty;
            compressedDataSet = null;
            try
            {
                // A non-empty filter that does not already start with either resolved prefix gets
                // a prefix prepended, so callers may pass either a bare condition or a full
                // clause. The checks compare a trimmed, lower-cased copy, but the prefix is
                // prepended to the original, untrimmed filter. A null or empty filter is passed on
                // unchanged, and the server returns all records.
                if (!string.IsNullOrEmpty(filter) && !filter.Trim().ToLower().StartsWith(StringTable.Resolve(77199)) && !filter.Trim().ToLower().StartsWith(StringTable.Resolve(77268)))
                    filter = StringTable.Resolve(77262) + filter;
                // The table name is encrypted with the data manager hash key before any transport
                // is chosen. The same encrypted value is used for the direct call, the SOAP call
                // and the timeout retry.
                string encryptedTable = InstanceHolder381.Encrypt(this.wsUtils, table, this.wsUtils.HashKey_DataManager, this.encryptionEncoding);
                // The direct HTTP path is used when the check succeeds. Otherwise the request goes
                // through the SOAP client, which blocks on .Result.
                bool webReachable = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (webReachable)
                {
                    response = this.GetCompressedDataSetHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedTable, filter, maxRecords, ref compressedDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    QlmAspService.GetCompressedDataSetExRequest request = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        // .Result blocks the calling thread until the SOAP call finishes. Faults
                        // arrive wrapped in an AggregateException rather than as WebException, so
                        // the outer handler does not see them.
                        QlmAspService.GetCompressedDataSetExResponse resp = qlmService.GetCompressedDataSetExAsync(request).Result;
                        response = resp.result;
                        compressedDataSet = resp.compressedDataSet;
                    }
                    catch (System.AggregateException ae)
                    {
                        int hr = ExceptionHelper.GetHResult(ae);
                        const int HR_Timeout = -2146233088;
                        if (hr == HR_Timeout)
                        {
                            // Retries only when the HResult matches HR_Timeout; any other
                            // AggregateException sets response to the underlying error message
                            // and leaves compressedDataSet null. The retry calls the older
                            // GetCompressedDataSet operation, which takes no maxRecords, so the
                            // record limit is not applied on this path.
                            QlmAspService.GetCompressedDataSetRequest req = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
                            QlmAspService.GetCompressedDataSetResponse editionResp = qlmService.GetCompressedDataSetAsync(req).Result;

                            response = editionResp.result;
                            compressedDataSet = editionResp.compressedDataSet;
                        }
                        else
                            response = ae.GetBaseException().Message;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                // Web service URL is not reachable. Ensure URL is valid.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns a dataset containing the data of a table in the backend database.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="table">Name of the dataset table or view to query.</param>
        /// <param name="filter">
        /// SQL filter to apply to the query. If this argument is null or contains an empty string,
        /// all records are returned.
        /// </param>
        /// <param name="maxRecords">Specify the maximum records to return.</param>
        /// <param name="compressedDataSet">Reference to a byte type data buffer containing the compressed dataset.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            response = string.Empty;
            compressedDataSet = null;
            try
            {
                // A non-empty filter gets the same prefix rule as GetCompressedDataSetEx2, using
                // this method's own resolved prefixes. The prefix checks use a trimmed,
                // lower-cased copy, and the prefix is prepended to the untrimmed filter.
                if (!string.IsNullOrEmpty(filter) && !filter.Trim().ToLower().StartsWith(StringTable.Resolve(77002)) && !filter.Trim().ToLower().StartsWith(StringTable.Resolve(77611)))
                    filter = StringTable.Resolve(77584) + filter;
                string encryptedTable = InstanceHolder381.Encrypt(this.wsUtils, table, this.wsUtils.HashKey_DataManager, this.encryptionEncoding);
                bool webReachable = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (webReachable)
                {
                    response = this.GetTableDataForBackupHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedTable, filter, maxRecords, ref compressedDataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    QlmAspService.GetTableDataForBackupRequest request = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        QlmAspService.GetTableDataForBackupResponse resp = qlmService.GetTableDataForBackupAsync(request).Result;
                        response = resp.result;
                        compressedDataSet = resp.compressedDataSet;
                    }
                    catch (System.AggregateException ae)
                    {
                        // Only the timeout HResult triggers a retry. For any other inner failure
                        // the caller gets the underlying error message in response and a
                        // null buffer.
                        int hr = ExceptionHelper.GetHResult(ae);
                        const int HR_Timeout = -2146233088;
                        if (hr == HR_Timeout)
                        {
                            // The timeout retry calls GetCompressedDataSet, not
                            // GetTableDataForBackup, and passes no maxRecords. The result comes
                            // from the general data set call rather than the backup call, and the
                            // record limit is lost.
                            QlmAspService.GetCompressedDataSetRequest req = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
                            QlmAspService.GetCompressedDataSetResponse editionResp = qlmService.GetCompressedDataSetAsync(req).Result;

                            response = editionResp.result;
                            compressedDataSet = editionResp.compressedDataSet;
                        }
                        else
                            response = ae.GetBaseException().Message;
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                // Web service URL is not reachable. Ensure URL is valid.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Cancel a maintenance plan.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="activationKey">Product activation key.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            response = string.Empty;
            try
            {
                // Activation key operations here use HashKey_DataManager. GetActivationLog and
                // GetActivatedSystems instead take their key from InstanceHolder380.GetEncoding.
                string encryptedActivationKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, this.wsUtils.HashKey_DataManager, this.encryptionEncoding);
                bool webReachable = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (webReachable)
                {
                    response = this.CancelMaintenancePlanHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    QlmAspService.CancelMaintenancePlanResponse resp = qlmService.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result;

                    response = resp.result;
                }
            }
            catch (System.Net.WebException e)
            {
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
            // Always returns true, whether the call succeeds, reaches the server, or hits a
            // WebException. The outcome is reported only through response.
            return true;
        }

        /// <summary>
        /// Enable a named database field to ON or OFF (true/false).
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="fieldName">The db field name to toggle.</param>
        /// <param name="fieldValue">The corresponding value for the field name. E.g. Activation key.</param>
        /// <param name="enable">True to enable, false to disable the field.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        /// <returns>True is successful, otherwise false</returns>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            response = string.Empty;
            try
            {
                // Only fieldValue is encrypted; fieldName is sent as given.
                string encryptedfieldValue = InstanceHolder381.Encrypt(this.wsUtils, fieldValue, this.wsUtils.HashKey_DataManager, this.encryptionEncoding);
                bool webReachable = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (webReachable)
                {
                    response = this.EnableGenericFieldHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), fieldName, encryptedfieldValue, enable);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);
                    response = qlmService.EnableGenericFieldAsync(QlmWebServiceUtils.soapExtension, fieldName, encryptedfieldValue, enable).Result.result;
                }
            }
            catch (System.Net.WebException e)
            {
                // Web service URL is not reachable. Ensure url is valid.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
            // A LicenseInfo and edition name are created only to satisfy
            // TransactionResultIsSuccess, which decides the boolean result from response. Their
            // values are discarded.
            ILicenseInfo license = new LicenseInfo();
            string editionName = string.Empty;
            // Returns error code "OK" or an Error message
            if (this.TransactionResultIsSuccess(response, ref license, ref editionName))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Retrieves the activation log of an activation key.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="activationKey">Product activation key.</param>
        /// <param name="dataSet">Returns a dataset containing the activation log.</param>
        /// <param name="response">Returns a string containing "OK", or an error reason.</param>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            response = string.Empty;
            try
            {
                // This key is encrypted using InstanceHolder380.GetEncoding(wsUtils) as the key
                // argument, unlike the data manager key used by the data set methods.
                string encryptedActivationKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                bool webReachable = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (webReachable)
                {
                    // dataSet is passed by ref, so on this path its content depends on
                    // GetActivationLogHttp. Unlike GetCompressedDataSetEx, it is not cleared
                    // first.
                    response = this.GetActivationLogHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, ref dataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);

                    // The caller's current dataSet is sent in the request. It is then replaced by
                    // the server's copy.
                    QlmAspService.GetActivationLogRequest request = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, dataSet);
                    QlmAspService.GetActivationLogResponse resp = qlmService.GetActivationLogAsync(request).Result;

                    response = resp.result;
                    dataSet = resp.dataSet;
                }
            }
            catch (System.Net.WebException e)
            {
                // Web service URL is not reachable. Ensure url is valid.
                response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
        }

        /// <summary>
        /// Return a list of systems where the selected activation key is activated.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="activationKey">Product activation key.</param>
        /// <param name="message">Will contain the error message if function returns null.</param>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            string response = string.Empty;
            string dataSet = string.Empty;
            // Stays null unless the call succeeds and returns a non-empty data set. A null return
            // therefore means failure, or success with no data, and message tells the two apart.
            List<ILicenseInfo> licenseInfo = null;
            message = string.Empty;
            ServiceInitializer.Initialize(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);
            try
            {
                string encryptedActivationKey = InstanceHolder381.Encrypt(this.wsUtils, activationKey, InstanceHolder380.GetEncoding(this.wsUtils), this.encryptionEncoding);
                bool webReachable = ConnectionChecker.CheckConnection(this, webServiceUrl);
                if (webReachable)
                {
                    response = this.GetActivatedSystemsHttp(EndpointResolver.GetServiceUrl(this, webServiceUrl), encryptedActivationKey, ref dataSet);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmService = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), this.enableSoapExtension);

                    QlmAspService.GetActivatedSystemsRequest request = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, dataSet);
                    QlmAspService.GetActivatedSystemsResponse resp = qlmService.GetActivatedSystemsAsync(request).Result;

                    response = resp.result;
                    dataSet = resp.dataSet;
                }
                // editionName is required by DecodeActivatedSystemStatus but is never used
                // afterwards.
                string editionName;
                ILicenseInfo info = new LicenseInfo();

                // message receives the third ref argument from TransactionResultIsSuccess, so on
                // failure it can hold the error text that the summary promises.
                if (TransactionResultIsSuccess(response, ref info, ref message))
                {
                    // Decode returned license information dataset into ILicenseInfo.

                    if (!string.IsNullOrEmpty(dataSet))
                        licenseInfo = DecodeActivatedSystemStatus(dataSet, out editionName);
                }
            }
            catch (System.Net.WebException e)
            {
                // Web service URL is not reachable. Ensure url is valid.
                message = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), e, webServiceUrl);
            }
            // A null is returned rather than an empty array when nothing was decoded, as the
            // message parameter doc describes.
            if (licenseInfo != null)
                return licenseInfo.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Return the QLM server information.
        /// </summary>
        /// <param name="webServiceUrl">URL pointing to your License Manager's web service.</param>
        /// <param name="qlmVersion">Current QLM Version.</param>
        /// <param name="productVersion">Current Product Version.</param>
        /// <param name="productLastUpdate">Last Product maintenance date/time.</param>
        /// <param name="affiliatesLastUpdate">Last Affiliate maintenance date/time.</param>
        /// <returns>True is successful, otherwise false</returns>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // These locals only receive the extra outputs of GetServerInfo2 and are discarded.
            // This overload exposes only the four values in its signature.
            string licenseEnforcement;
            string hostName;
            string serverOS;
            string qlmWebservicesUrl;
            DateTime resellerLastUpdate;
            DateTime retailersLastUpdate;
            DateTime eulaLastUpdated;

            return GetServerInfo2(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out licenseEnforcement, out hostName, out serverOS, out qlmWebservicesUrl, out resellerLastUpdate, out retailersLastUpdate, out eulaLastUpdated);
        }
    }
}
