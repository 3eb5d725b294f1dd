using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using QlmLicenseLib.QlmWebService;
using Bratelor.CoreComponents.Hashing;
using Bratelor.CoreComponents.Compression;
using QlmLicenseLib.Properties;
using System.Management;
using Bratelor.CoreComponents.Serializer;
using Bratelor.CoreComponents;
using QlmLicenseLib.QlmBusinessLayer;
using Bratelor.CoreComponents.Interfaces;

namespace QlmLicenseLib
{
    #region IQlmLicense

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region QlmLicense Members

        /// <summary>
        /// Get a Data Set of information for a specific table in the QLM Server Database using a
        /// Web Request and XML SOAP format.
        /// The Web Service URL must allow WebMethod GetDataSetEx2 for your call to succeed.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm Web Service.</param>
        /// <param name="table">The table to publish eg. Product, License, License_Activation, LicenseComment, Comment etc...
        /// The list of tables must be supported on the server otherwise your call will fail.
        /// </param>
        /// <param name="filter">A SQL filter to pass to the server to prefilter the data.</param>
        /// <param name="maxRecords">Maximum number of records to retrieve.</param>
        /// <param name="distinctFieldValue">Name of field with value in it that we want returned as distinct values</param>
        /// <param name="uniqueIDField">Name of fields which uniquely identifies the row (usually the ID field).</param>
        /// <param name="dataSet">A reference string to return the returned data set.</param>
        /// <param name="response">A string with a warning or error response.</param>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField, ref string dataSet, out string response)
        {
            // Both outputs are cleared first, so the incoming ref dataSet value is discarded and
            // never sent to the server.
            response = String.Empty;
            dataSet = String.Empty;

            // Logging is checked and the temporary license info for this URL is deleted before any
            // request, so a stale cached file is never read after this call.
            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    filter = filter.Trim();
                    // The check lower-cases only for the comparison, so the filter sent keeps the
                    // caller's casing, trimmed.
                    if (!filter.ToLower().StartsWith(StringDecoder.GetMessage(487011)))
                    {
                        // A filter without the expected leading text gets a fixed prefix, so
                        // callers may pass either a bare condition or one that already starts with
                        // it. An empty or null filter is sent unchanged.
                        filter = StringDecoder.GetMessage(487033) + filter;
                    }
                }

                // The table name is encrypted with the application id as key material.
                // GetActivationLog and GetActivatedSystems use the Qlm guid instead, so the server
                // must decrypt each method with the matching key.
                string encryptedTable = HelperUtils.EncryptString(wsUtils, table, LicensingUtils.GetApplicationID(wsUtils), this.encryptionEncoding);

                // Anything that is not a web URL goes through ResolveEndpoint and the direct query
                // channel, and only web URLs use the SOAP service. Both branches must fill
                // response and dataSet the same way.
                if (!IsWebURL(webServiceUrl))
                {
                    response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), encryptedTable, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                }
                else
                {
                    QlmService service = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                    QlmAspService.GetDataSetEx2Request request = new QlmAspService.GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, encryptedTable,
                    filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
                    // Blocking on the awaiter makes the call synchronous, and failures from the async
                    // call arrive unwrapped.
                    QlmAspService.GetDataSetEx2Response result = service.GetDataSetEx2Async(request).GetAwaiter().GetResult();
                    response = result.result;
                    dataSet = result.dataSet;
                }
            }
            catch (WebException wex)
            {
                // A WebException turns into a response string instead of propagating. dataSet
                // keeps whatever was assigned before the failure, normally empty.
                response = HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }
        }

        /// <summary>
        /// Download a Compressed Data Set of information for a specific table in the QLM Server Database using a
        /// Web Request and XML SOAP format.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="table">The table to publish eg. Product, License, License_Activation, LicenseComment, Comment etc...
        /// The list of tables must be supported on the server otherwise your call will fail.
        /// </param>
        /// <param name="filter">A SQL filter to pass to the server to prefilter the data.</param>
        /// <param name="dataSet">A reference string to return the data set.</param>
        /// <param name="response">A string with a warning or error response.</param>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = String.Empty;
            // -1 is passed as maxRecords, the value this overload uses to mean no caller limit.
            GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
        }

        /// <summary>
        /// Download a Compressed Data Set of information for a specific table in the QLM Server Database using a
        /// Web Request and XML SOAP format.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="table">The table to publish eg. Product, License, License_Activation, LicenseComment, Comment etc...
        /// The list of tables must be supported on the server otherwise your call will fail.
        /// </param>
        /// <param name="filter">A SQL filter to pass to the server to prefilter the data.</param>
        /// <param name="maxRecords">Maximum number of records to retrieve.</param>
        /// <param name="dataSet">A reference string to return the decompressed data set.</param>
        /// <param name="response">A string with a warning or error response.</param>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
        {
            // dataSet is cleared here, so a caller's existing ref value is overwritten even when
            // the download fails.
            byte[] compressedDataSet = null;
            response = String.Empty;
            dataSet = String.Empty;

            GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataSet, out response);

            // compressedDataSet is null when the request failed or took a path that returned
            // nothing. dataSet then stays empty and is not an error by itself; check response.
            if (compressedDataSet != null)
            {
                dataSet = DeCompressToString(compressedDataSet);
            }
        }

        /// <summary>
        /// Download a Compressed Data Set of information for a specific table in the QLM Server Database using a
        /// Web Request and XML SOAP format.
        /// The Web Service URL must allow WebMethod GetCompressedDataSetEx or GetCompressedDataSet for your call to succeed.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="table">The table to publish eg. Product, License, License_Activation, LicenseComment, Comment etc...
        /// The list of tables must be supported on the server otherwise your call will fail.
        /// </param>
        /// <param name="filter">A SQL filter to pass to the server to prefilter the data.</param>
        /// <param name="maxRecords">Maximum number of records to retrieve.</param>
        /// <param name="compressedDataSet">Returns the compressed data set.</param>
        /// <param name="response">A string with a warning or error response.</param>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            QlmAspService.GetCompressedDataSetResponse result2 = null;
            response = String.Empty;

            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            compressedDataSet = null;

            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    // The filter is trimmed and lower-cased only for these two checks. The value
                    // sent keeps its original casing and any surrounding whitespace.
                    if (!filter.ToLower().Trim().StartsWith(StringDecoder.GetMessage(487114)))
                    {
                        if (!filter.ToLower().Trim().StartsWith(StringDecoder.GetMessage(485948)))
                        {
                            // The prefix is added only when the filter starts with neither
                            // accepted form, so a filter already carrying either one is never
                            // prefixed twice.
                            filter = StringDecoder.GetMessage(485938) + filter;
                        }
                    }
                }

                string encryptedTable = HelperUtils.EncryptString(wsUtils, table, LicensingUtils.GetApplicationID(wsUtils), this.encryptionEncoding);

                if (!IsWebURL(webServiceUrl))
                {
                    response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), encryptedTable, filter, maxRecords, ref compressedDataSet);
                }
                else
                {
                    QlmService service = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                    QlmAspService.GetCompressedDataSetExRequest request = new QlmAspService.GetCompressedDataSetExRequest(
                    QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        QlmAspService.GetCompressedDataSetExResponse result = service.GetCompressedDataSetExAsync(request).Result;
                        response = result.result;
                        compressedDataSet = result.compressedDataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException with this exact HResult switches to the older
                        // GetCompressedDataSet call. Any other AggregateException leaves the
                        // response empty and compressedDataSet null, and the caller still sees no
                        // exception.
                        if (ex.HResult == -2146233088)
                        {
                            // The fallback request has no maxRecords argument, so the row limit
                            // asked for by the caller does not apply on this path.
                            QlmAspService.GetCompressedDataSetRequest request2 =
                                new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
                            result2 = service.GetCompressedDataSetAsync(request2).Result;
                            response = result2.result;
                            compressedDataSet = result2.compressedDataSet;
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }
        }

        /// <summary>
        /// Download a Compressed Data Set of information for a specific table in the QLM Server Database using a
        /// Web Request and XML SOAP format. This method is primarily used to take snapshots of the data during 
        /// server backups.
        /// The Web Service URL must allow WebMethod GetTableDataForBackup or GetCompressedDataSet for your call to succeed.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="table">The table to publish eg. Product, License, License_Activation, LicenseComment, Comment etc...
        /// The list of tables must be supported on the server otherwise your call will fail.
        /// </param>
        /// <param name="filter">A SQL filter to pass to the server to prefilter the data.</param>
        /// <param name="maxRecords">Maximum number of records to retrieve.</param>
        /// <param name="compressedDataSet">Returns the compressed data set.</param>
        /// <param name="response">A string with a warning or error response.</param>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            QlmAspService.GetCompressedDataSetResponse result2 = null;
            response = String.Empty;

            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            compressedDataSet = null;

            try
            {
                if (!String.IsNullOrEmpty(filter))
                {
                    // The accepted leading forms and the added prefix here come from different
                    // message ids than in GetCompressedDataSetEx2. Keep each method's ids paired
                    // with the server method it calls.
                    if (!filter.ToLower().Trim().StartsWith(StringDecoder.GetMessage(463299)))
                    {
                        if (!filter.ToLower().Trim().StartsWith(StringDecoder.GetMessage(463325)))
                        {
                            filter = StringDecoder.GetMessage(466066) + filter;
                        }
                    }
                }

                string encryptedTable = HelperUtils.EncryptString(wsUtils, table, LicensingUtils.GetApplicationID(wsUtils), this.encryptionEncoding);

                if (!IsWebURL(webServiceUrl))
                {
                    response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), encryptedTable, filter, maxRecords, ref compressedDataSet);
                }
                else
                {
                    QlmService service = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                    QlmAspService.GetTableDataForBackupRequest request = new QlmAspService.GetTableDataForBackupRequest(
                    QlmWebServiceUtils.soapExtension, encryptedTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        // The server may answer without data. compressedDataSet stays null only if
                        // the response carries null.
                        QlmAspService.GetTableDataForBackupResponse result = service.GetTableDataForBackupAsync(request).Result;
                        compressedDataSet = result.compressedDataSet;
                        response = result.result;
                    }
                    catch (AggregateException ex)
                    {
                        // With this HResult the call falls back to GetCompressedDataSet, which
                        // takes no maxRecords, so a backup snapshot taken this way is not limited
                        // to the requested row count. Any other AggregateException returns no data
                        // and an empty response.
                        if (ex.HResult == -2146233088)
                        {
                            QlmAspService.GetCompressedDataSetRequest request2 =
                                new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTable, filter, compressedDataSet);
                            result2 = service.GetCompressedDataSetAsync(request2).Result;
                            response = result2.result;
                            compressedDataSet = result2.compressedDataSet;
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }
        }

        /// <summary>
        /// Cancel the maintenance plan of an activation key.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="response">A string with a warning or error response.</param>
        /// <returns>Always true.</returns>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = String.Empty;

            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            try
            {
                string encryptedActivated = HelperUtils.EncryptString(wsUtils, activationKey, LicensingUtils.GetApplicationID(wsUtils), this.encryptionEncoding);

                if (!IsWebURL(webServiceUrl))
                {
                    // On the direct channel the response text from the server is kept. On the SOAP
                    // path below, the reply is discarded, so response stays empty unless a
                    // WebException occurs.
                    response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), encryptedActivated);
                }
                else
                {
                    _ = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension)
                        .CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, encryptedActivated).Result;
                }
            }
            catch (WebException wex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }

            // The result is true whether or not the cancellation succeeded. Callers must inspect
            // response instead.
            return true;
        }

        /// <summary>
        /// Enable or disable an activation key with using a Web Request.
        /// The Web Service URL must allow WebMethod EnableGeneric for your call to succeed.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="fieldName">The name of the unique field to use as a lookup. </param>
        /// <param name="fieldValue">The value of the field to lookup in the License_Activation table such as the
        /// License_Activation.Activated field value.</param>
        /// <param name="enable">True to enable and False to disable the activation.</param>
        /// <param name="response">A string with a warning or error response.</param>
        /// <returns>True if the response is valid.</returns>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            response = String.Empty;

            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            try
            {
                string encryptedValue = HelperUtils.EncryptString(wsUtils, fieldValue, LicensingUtils.GetApplicationID(wsUtils), this.encryptionEncoding);

                // Only the field value is encrypted. fieldName goes to the server in plain form
                // and must name a field the server accepts as a lookup.
                if (!IsWebURL(webServiceUrl)) response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), fieldName, encryptedValue, enable);
                else
                {
                    var qlmService = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                    response = qlmService.EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, encryptedValue, enable).GetAwaiter().GetResult().result;
                }
            }
            catch (WebException wex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }

            // The result comes from validating the response text, so an empty response after a
            // handled error, or an error message, gives false. The license info and luid filled
            // here are not returned.
            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string luid = String.Empty;
            return ValidateWebServiceResponse(response, ref licenseInfo, ref luid);
        }

        /// <summary>
        /// Get a log of activations for a particular activation key.
        /// The Web Service URL must allow WebMethod GetActivationLog for your call to succeed.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="dataSet">An activation log of a particular activation key, provided as an XML 
        /// string list.</param>
        /// <param name="response">A string with a warning or error response.</param>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = String.Empty;

            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            try
            {
                // The activation key is encrypted with the Qlm guid, not the application id used
                // by the table and maintenance methods.
                string encryptedActivation = HelperUtils.EncryptString(wsUtils, activationKey, LicensingUtils.GetQlmGuid(wsUtils), this.encryptionEncoding);

                if (!IsWebURL(webServiceUrl))
                {
                    // On the direct channel dataSet is an out argument and is always replaced. On
                    // the SOAP path it is first sent with the caller's ref value.
                    response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), encryptedActivation, out dataSet);
                }
                else
                {
                    var service = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                    QlmAspService.GetActivationLogRequest request = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, encryptedActivation, dataSet);
                    QlmAspService.GetActivationLogResponse result = service.GetActivationLogAsync(request).Result;
                    response = result.result;
                    dataSet = result.dataSet;
                }
            }
            catch (WebException wex)
            {
                response = HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }
        }

        /// <summary>
        /// Get a list of systems that are using this activation key with all system or network information.
        /// The Web Service URL must allow WebMethod GetActivatedSystems for your call to succeed.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="message">A short message.</param>
        /// <returns>A list of ILicenseInfo with the activated systems information.</returns>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            string response = String.Empty;
            string dataSet = String.Empty;
            message = String.Empty;

            CheckLogFileInfo();
            HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

            try
            {
                string encryptedActivation = HelperUtils.EncryptString(wsUtils, activationKey, LicensingUtils.GetQlmGuid(wsUtils), this.encryptionEncoding);

                if (!IsWebURL(webServiceUrl))
                {
                    response = ExecuteQueryEx(ResolveEndpoint(webServiceUrl), encryptedActivation, out dataSet);
                }
                else
                {
                    var service = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                    QlmAspService.GetActivatedSystemsRequest request = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, encryptedActivation, dataSet);
                    QlmAspService.GetActivatedSystemsResponse result = service.GetActivatedSystemsAsync(request).Result;
                    response = result.result;
                    dataSet = result.dataSet;
                }

                ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                // The list is built only when the response validates and data was returned. Any
                // other case, including a WebException, returns null, not an empty array.
                if (ValidateWebServiceResponse(response, ref licenseInfo, ref message) && !String.IsNullOrEmpty(dataSet))
                {
                    string deCompressedData = null;
                    // The activated systems data is parsed with the evaluation-file reader, which
                    // yields one ILicenseInfo per system. A null list also leads to null.
                    List<ILicenseInfo> list = ReadEvaluationFile(dataSet, ref deCompressedData);
                    if (list != null)
                    {
                        return list.ToArray();
                    }
                }
            }
            catch (WebException wex)
            {
                // The handled error text is not passed back, so after a WebException message stays
                // empty and the method returns null.
                HandleWebException(MethodInfo.GetCurrentMethod(), wex, webServiceUrl);
            }

            return null;
        }

        /// <summary>
        /// Get Server version and last update times for major updates using a Web Request and XML SOAP format.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="qlmVersion">The version of QLM</param>
        /// <param name="productVersion">The last version of product updated</param>
        /// <param name="productLastUpdate">The last time a product was updated</param>
        /// <param name="affiliatesLastUpdate">The last time the affiliates were updated</param>
        /// <returns>True if successful.</returns>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            string serverLicenseKey, portalLicenseKey, webServiceVersion, portalLicenseKeys;
            DateTime dateLastLicenseUpdate, dateLastCounterUpdate, dateLastServerUpdate;
            // The extra outputs are requested and dropped so this overload shares the single
            // implementation in GetServerInfoEx.
            return GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys, out dateLastLicenseUpdate, out dateLastCounterUpdate, out dateLastServerUpdate);
        }

        private bool FetchServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            // success becomes true only after every output is assigned. Any exception, web or
            // otherwise, leaves the defaults: empty strings and DateTime.MinValue.
            bool success = false;
            qlmVersion = String.Empty;
            productVersion = String.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;

            try
            {
                // The setup calls sit inside the outer try, so a failure there also yields false
                // instead of an exception.
                CheckLogFileInfo();
                HelperUtils.DeleteTemporaryLicenseInfoFile(webServiceUrl);

                try
                {
                    if (!IsWebURL(webServiceUrl))
                    {
                        ExecuteQueryEx(ResolveEndpoint(webServiceUrl), out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate);
                    }
                    else
                    {
                        var service = GetQlmWebService(webServiceUrl, GetHandler(), enableSoapExtension);
                        // The default values are sent as the request's by-reference arguments.
                        // Only the returned fields matter.
                        var request = new QlmAspService.GetServerInfoExRequest(QlmWebServiceUtils.soapExtension, qlmVersion, productVersion, productLastUpdate, affiliatesLastUpdate);
                        var result = service.GetServerInfoExAsync(request).Result;
                        qlmVersion = result.dbVersion;
                        productVersion = result.productVersion;
                        productLastUpdate = result.dateLastProductUpdate;
                        affiliatesLastUpdate = result.dateLastAffiliatesUpdate;
                    }

                    success = true;
                }
                catch (WebException) { }
            }
            catch { }

            return success;
        }

        /// <summary>
        /// Get Server information such as QLM version and last update times for 
        /// major updates using a Web Request and XML SOAP format.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the Qlm WebService.</param>
        /// <param name="qlmVersion">The version of QLM</param>
        /// <param name="productVersion">The last version of product updated</param>
        /// <param name="productLastUpdate">The last time a product was updated</param>
        /// <param name="affiliatesLastUpdate">The last time the affiliates were updated</param>
        /// <param name="serverLicenseKey">Database license key.</param>
        /// <param name="portalLicenseKey">Related portal license key.</param>
        /// <param name="webServiceVersion">Web Service Version.</param>
        /// <param name="portalLicenseKeys">List of Portal license keys.</param>
        /// <returns>True if successful.</returns>
        public bool GetServerInfoEx(string webServiceUrl, out string qlmVersion, out string productVersion,
        out DateTime productLastUpdate, out DateTime affiliatesLastUpdate,
        out string serverLicenseKey, out string portalLicenseKey, out string webServiceVersion, out string portalLicenseKeys)
        {
            // These dates are needed only to call the fuller overload and are dropped afterwards.
            DateTime dateLastConfigurationUpdate = DateTime.MinValue;
            DateTime dateLastSettingsUpdate = DateTime.MinValue, dateLastServerUpdate = DateTime.MinValue;

            // The outputs are set before the call only to meet the definite-assignment rule. The
            // called overload assigns them again.
            serverLicenseKey = string.Empty;
            portalLicenseKey = string.Empty;
            webServiceVersion = string.Empty;
            portalLicenseKeys = string.Empty;
            qlmVersion = string.Empty;
            productVersion = string.Empty;
            productLastUpdate = DateTime.MinValue;
            affiliatesLastUpdate = DateTime.MinValue;
            return GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion,
                out productLastUpdate, out affiliatesLastUpdate, out serverLicenseKey, out portalLicenseKey, out webServiceVersion, out portalLicenseKeys,
                out dateLastConfigurationUpdate, out dateLastSettingsUpdate, out dateLastServerUpdate);
        }

        #endregion

    }

    #endregion
}
