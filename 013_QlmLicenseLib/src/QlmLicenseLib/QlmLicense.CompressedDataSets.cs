/*
 * Wraps the license web service's data queries and a few record operations as synchronous calls
 * that return their output through out and ref parameters. Each method encrypts its key argument
 * with wsUtils.EncryptPayload and then picks one of two routes. If utils.CheckWebserviceURLIsSafe
 * accepts the URL, the call goes through a wsUtils helper; otherwise it goes through a SOAP client
 * from CreateSoapClientVRGK2_YYRNA. Both routes pass the URL through CheckWebserviceURLredirect
 * first. A WebException is caught and turned into the response text by
 * Networking.HandleWebException, and any other exception escapes to the caller.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Xml.XPath;
using System.Xml.Serialization;
using static System.Net.Mime.MediaTypeNames;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Fetches a compressed data set through GetCompressedDataSetEx2 and returns it as text.
        /// The incoming dataSet value is discarded, because it is reset to empty before the call.
        /// </summary>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
        {
            byte[] compressedDataSet = null;
            dataSet = string.Empty;
            response = string.Empty;
            GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataSet, out response);
            // The response text is not inspected here. Decompression is skipped only when no bytes
            // came back, which covers a caught WebException and an unmatched AggregateException.
            if (compressedDataSet != null) //Assumes success
            {
                dataSet = Utils.DecompressToString(compressedDataSet);
            }
        }

        /// <summary>
        /// Queries a table on the server and returns the raw compressed bytes plus the server's
        /// response string. Only the table name is encrypted; the filter and maxRecords are sent as
        /// given.
        /// </summary>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            compressedDataSet = null;
            response = string.Empty;

            try
            {
                //Weird bug. If comparison is against no filter, then full text search fails.
                if (!string.IsNullOrEmpty(filter)
                    && filter.ToLower().Replace(" ", "") != "licensejson.availabilitydate=null"
                    && filter.ToLower().Replace(" ", "") != "(licensejson.availabilitydate=null)")
                {
                    // Any non-empty filter is wrapped in parentheses unless, ignoring case and
                    // spaces, it is exactly the availability-date null test with or without
                    // parentheses. For example, "Email = 'a'" becomes "(Email = 'a')",
                    // "LicenseJson.AvailabilityDate = null" passes unchanged, and an already
                    // parenthesised "(x=1)" becomes "((x=1))".
                    filter = "(" + filter + ")";
                }

                var safeTable = wsUtils.EncryptPayload(table, encryptionEncoding);
                if (utils.CheckWebserviceURLIsSafe(webServiceUrl))
                {
                    response = wsUtils.GetCompressedDataSetEx2VRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), safeTable, filter, maxRecords, out compressedDataSet);
                }
                else
                {
                    var serv = wsUtils.CreateSoapClientVRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), enableSoapExtension);

                    // The request carries compressedDataSet, which is still null at this point, as
                    // its initial output value.
                    QlmAspService.GetCompressedDataSetExRequest req = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, safeTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        var results = serv.GetCompressedDataSetExAsync(req).GetResult();
                        compressedDataSet = results.compressedDataSet;
                        response = results.result;
                    }
                    catch (AggregateException ex)
                    {
                        // Only an AggregateException with exactly this HResult triggers the retry.
                        // Any other AggregateException is swallowed, leaving compressedDataSet
                        // null and response empty.
                        if (ex.HResult == -2146233088)  ///Failure code is incorrect HResult
                        {
                            // The fallback uses the older GetCompressedDataSet operation, whose
                            // request has no maxRecords argument, so the row limit is not sent on
                            // this path.
                            QlmAspService.GetCompressedDataSetRequest req1 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, safeTable, filter, compressedDataSet);
                            var results = serv.GetCompressedDataSetAsync(req1).GetResult();

                            compressedDataSet = results.compressedDataSet;
                            response = results.result;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // The error text takes the place of the server's response, and compressedDataSet
                // keeps whatever value it had, usually null.
                response = Networking.HandleWebException(this, new PluginRequiredEventArgs(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same filter, encryption and routing steps as GetCompressedDataSetEx2, but
        /// calls the backup-specific operation on both routes.
        /// </summary>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            compressedDataSet = null;
            response = string.Empty;

            try
            {
                //Weird bug. If comparison is against no filter, then full text search fails.
                if (!string.IsNullOrEmpty(filter)
                    && filter.ToLower().Replace(" ", "") != "licensejson.availabilitydate=null"
                    && filter.ToLower().Replace(" ", "") != "(licensejson.availabilitydate=null)")
                {
                    filter = "(" + filter + ")";
                }

                var safeTable = wsUtils.EncryptPayload(table, encryptionEncoding);
                if (utils.CheckWebserviceURLIsSafe(webServiceUrl))
                {
                    response = wsUtils.GetTableDataForBackupXVPUK_LBHJS(CheckWebserviceURLredirect(webServiceUrl), safeTable, filter, maxRecords, out compressedDataSet);
                }
                else
                {
                    var serv = wsUtils.CreateSoapClientVRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), enableSoapExtension);

                    QlmAspService.GetTableDataForBackupRequest req = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, safeTable, filter, maxRecords, compressedDataSet);
                    try
                    {
                        var results = serv.GetTableDataForBackupAsync(req).GetResult();
                        compressedDataSet = results.compressedDataSet;
                        response = results.result;
                    }
                    catch (AggregateException ex)
                    {
                        if (ex.HResult == -2146233088)  ///Failure code is incorrect HResult
                        {
                            // When the backup call fails with the matching HResult, this falls
                            // back to the plain GetCompressedDataSet operation, again without
                            // maxRecords.
                            QlmAspService.GetCompressedDataSetRequest req1 = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, safeTable, filter, compressedDataSet);
                            var results = serv.GetCompressedDataSetAsync(req1).GetResult();

                            compressedDataSet = results.compressedDataSet;
                            response = results.result;
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                response = Networking.HandleWebException(this, new PluginRequiredEventArgs(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Asks the server to cancel the maintenance plan for an activation key. It returns true
        /// whenever no exception escapes, including after a WebException, so callers must check
        /// response to learn the outcome.
        /// </summary>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            try
            {
                var safeActivationKey = wsUtils.EncryptPayload(activationKey, encryptionEncoding);
                if (utils.CheckWebserviceURLIsSafe(webServiceUrl))
                {
                    // Only this route writes the server's reply into response.
                    response = wsUtils.CancelMaintenancePlanVTQRO_WLPBU(CheckWebserviceURLredirect(webServiceUrl), safeActivationKey);
                }
                else
                {
                    var serv = wsUtils.CreateSoapClientVRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), enableSoapExtension);

                    var result = serv.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, safeActivationKey).GetResult();
                }
            }
            catch (WebException ex)
            {
                response = Networking.HandleWebException(this, new PluginRequiredEventArgs(), ex, webServiceUrl);
            };
            return true;
        }


        /// <summary>
        /// Sets the enabled state of records matched by fieldName and fieldValue. Only the value is
        /// encrypted, and the field name is sent in plain form. The boolean returned comes from
        /// GenericUtils.ProcessError run over the response.
        /// </summary>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            response = string.Empty;
            try
            {
                var safeFieldValue = wsUtils.EncryptPayload(fieldValue, encryptionEncoding);
                if (utils.CheckWebserviceURLIsSafe(webServiceUrl))
                {
                    response = wsUtils.EnableGenericOGCA_NUBNW(CheckWebserviceURLredirect(webServiceUrl), fieldName, safeFieldValue, enable);
                }
                else
                {
                    var serv = wsUtils.CreateSoapClientVRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), enableSoapExtension);

                    response = serv.EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, safeFieldValue, enable).GetResult().result;
                }
            }
            catch (WebException ex)
            {
                response = Networking.HandleWebException(this, new PluginRequiredEventArgs(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();

            string message;
            // Runs in every case, so after a WebException the handler's error text is what gets
            // parsed into the returned flag.
            bool Result = GenericUtils.ProcessError(response, out licenseInfo, out message);
            return Result;

        }
        /// <summary>
        /// Fetches the activation log for a key. On the helper route dataSet is overwritten through
        /// its out argument. On the SOAP route the current dataSet is sent in the request and then
        /// replaced by the reply.
        /// </summary>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;
            try
            {
                var safeActivationKey = wsUtils.EncryptPayload(activationKey, encryptionEncoding);
                if (utils.CheckWebserviceURLIsSafe(webServiceUrl))
                {
                    response = wsUtils.GetActivationLogZZGCN_VULRW(CheckWebserviceURLredirect(webServiceUrl), safeActivationKey, out dataSet);
                }
                else
                {
                    var serv = wsUtils.CreateSoapClientVRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), enableSoapExtension);

                    QlmAspService.GetActivationLogRequest req = new QlmAspService.GetActivationLogRequest(QlmWebServiceUtils.soapExtension, safeActivationKey, dataSet);
                    var results = serv.GetActivationLogAsync(req).GetResult();
                    response = results.result;
                    dataSet = results.dataSet;
                }
            }
            catch (WebException ex)
            {
                response = Networking.HandleWebException(this, new PluginRequiredEventArgs(), ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Lists the systems activated with a key. It returns null when the call fails, when
        /// ProcessError rejects the response, when the data set is empty, or when a WebException is
        /// caught. In the WebException case message stays empty, because only response receives the
        /// error text.
        /// </summary>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            string response = string.Empty;
            string dataSet = string.Empty;
            message = string.Empty;
            List<ILicenseInfo> result = null;
            try
            {
                var safeActivationKey = wsUtils.EncryptPayload(activationKey, encryptionEncoding);
                if (utils.CheckWebserviceURLIsSafe(webServiceUrl))
                {
                    response = wsUtils.GetActivatedSystemsQOQFM_AEQVE(CheckWebserviceURLredirect(webServiceUrl), safeActivationKey, out dataSet);
                }
                else
                {
                    var serv = wsUtils.CreateSoapClientVRGK2_YYRNA(CheckWebserviceURLredirect(webServiceUrl), enableSoapExtension);

                    QlmAspService.GetActivatedSystemsRequest req = new QlmAspService.GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, safeActivationKey, dataSet);
                    var results = serv.GetActivatedSystemsAsync(req).GetResult();
                    response = results.result;
                    dataSet = results.dataSet;
                }

                ILicenseInfo licenseInfo = new LicenseInfo();

                // message is filled only from this check. The parser's own message on the next
                // step is discarded.
                bool Result = GenericUtils.ProcessError(response, out licenseInfo, out message);
                if (Result)
                {
                    if (!string.IsNullOrEmpty(dataSet))
                    {
                        // Each entry of the returned data set is turned into an ILicenseInfo by
                        // GenericUtils.GetActivatedSystems.
                        result = GenericUtils.GetActivatedSystems(dataSet, out string ignoreMessage);
                    }
                }
            }
            catch (WebException ex)
            {
                response = Networking.HandleWebException(this, new PluginRequiredEventArgs(), ex, webServiceUrl);
            }

            if (result != null)
            {
                return result.ToArray();
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// A short overload that delegates to the longer GetServerInfo and drops its seven extra
        /// outputs into local variables, so only the version strings and the two update dates reach
        /// the caller.
        /// </summary>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            string ignore1 = string.Empty, ignore2 = string.Empty, ignore3 = string.Empty, ignore4 = string.Empty; //old v17 stuff
            DateTime ignore5, ignore6, ignore7;
            return GetServerInfo(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate, out ignore1, out ignore2, out ignore3, out ignore4, out ignore5, out ignore6, out ignore7);
        }
    }
}
