/*
 * Wraps license-server calls for the QlmLicense partial class: data set export, backup table
 * fetch, maintenance plan cancellation, generic enable/disable, activation log and activated
 * systems. Each method that contacts the server runs StartLicenseSession, then SetWebServiceUrl,
 * then encrypts its key argument, and only then asks
 * DisableSslServerCertificateValidationForCustomer which transport to use: a SOAP client from
 * CreateCustomQlmServiceWsClient, or the matching Rest helper with the customer key appended to
 * the URL. On either path a WebException is turned into the response text by GetHttpResponse. The
 * string-returning data set methods and GetServerInfo add no network logic of their own and only
 * forward to the fuller variants.
 */
using System;
using System.Collections.Generic;
using System.Net;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            // Delegates with a record limit of -1, and the response produced there replaces the
            // empty value set just above.
            GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
        }

        /// <summary>
        /// Returns the data set as a decompressed string rather than raw bytes, building on
        /// GetCompressedDataSetEx2.
        /// </summary>
        public void GetCompressedDataSetEx(string webServiceUrl, string table, string filter, int maxRecords, ref string dataSet, out string response)
        {
            byte[] compressedDataSet = null;

            response = string.Empty;
            // The ref argument is cleared first, so whatever the caller passed in is discarded and
            // comes back empty whenever no bytes are returned.
            dataSet = string.Empty;

            GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataSet, out response);

            // Decompression runs only when bytes came back; a server error, a WebException or a
            // swallowed AggregateException in GetCompressedDataSetEx2 leaves the array null and
            // dataSet empty.
            if (compressedDataSet != null)
                dataSet = wsUtils.DecompressStringFromBase64EncodedByteArray(compressedDataSet);
        }

        /// <summary>
        /// Fetches a table as compressed bytes, trying the SOAP GetCompressedDataSetEx operation
        /// first and falling back to the older GetCompressedDataSet operation, which takes no
        /// record limit.
        /// </summary>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;

            StartLicenseSession();

            SetWebServiceUrl(webServiceUrl);

            compressedDataSet = null;

            try
            {
                // A filter that does not start with ORDER or GROUP (case-insensitive) is treated
                // as a bare condition and gets a "where " prefix: "name = 'x'" becomes "where name
                // = 'x'", while "order by id" is left as is. Null or whitespace filters pass
                // through unchanged. The split is on single spaces, so a leading space makes the
                // first token empty and that filter also gets the prefix.
                if (!string.IsNullOrWhiteSpace(filter) &&
                    !filter.Split(' ').GetValue(0).ToString().ToUpper().Equals("ORDER") &&
                    !filter.Split(' ').GetValue(0).ToString().ToUpper().Equals("GROUP"))
                    filter = "where " + filter;

                // Only the table name is encrypted, using the key from GetKey. The filter text is
                // sent as it is.
                string encryptedTableEnumValue = wsUtils.EncryptAndEncodeString(table, wsUtils.GetKey(), encryptionEncoding);

                bool disableSslValidation = DisableSslServerCertificateValidationForCustomer(webServiceUrl);

                if (disableSslValidation == false)
                {
                    QlmService service = CreateCustomQlmServiceWsClient(webServiceUrl, GetWSHttpBinding(), enableSoapExtension);

                    GetCompressedDataSetExRequest request = new GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, encryptedTableEnumValue, filter, maxRecords, compressedDataSet);
                    try
                    {
                        // Blocking on Result means server faults arrive wrapped in an
                        // AggregateException, which the catch below inspects.
                        GetCompressedDataSetExResponse results = service.GetCompressedDataSetExAsync(request).Result;
                        compressedDataSet = results.compressedDataSet;
                        response = results.result;
                    }
                    catch (System.AggregateException ags)
                    {
                        // Only an AggregateException whose HResult equals 0x80131500 triggers the
                        // retry with the older operation. Any other AggregateException is caught
                        // and ignored, so the outputs keep their null and empty values.
                        if ((uint)ags.HResult == 0x80131500)
                        {
                            // The fallback request drops maxRecords, so the row limit is not
                            // applied on this path.
                            GetCompressedDataSetResponse results = service.GetCompressedDataSetAsync(new GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTableEnumValue, filter, compressedDataSet)).Result;
                            compressedDataSet = results.compressedDataSet;
                            response = results.result;
                        }
                    }
                }
                else
                {
                    // The REST helper fills the byte array through its ref parameter and returns
                    // the response text.
                    response = GetCompressedDataSetExRest(AddCustomerKeyToUrl(webServiceUrl), encryptedTableEnumValue, filter, maxRecords, ref compressedDataSet);
                }
            }
            catch (WebException webException)
            {
                response = GetHttpResponse(webException, webServiceUrl);
            }
        }

        /// <summary>
        /// Follows the same steps as GetCompressedDataSetEx2, including filter prefixing and the
        /// HResult-based fallback, but calls the GetTableDataForBackup operation first.
        /// </summary>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;

            StartLicenseSession();

            SetWebServiceUrl(webServiceUrl);

            compressedDataSet = null;

            try
            {
                if (!string.IsNullOrWhiteSpace(filter) &&
                    !filter.Split(' ').GetValue(0).ToString().ToUpper().Equals("ORDER") &&
                    !filter.Split(' ').GetValue(0).ToString().ToUpper().Equals("GROUP"))
                    filter = "where " + filter;

                string encryptedTableEnumValue = wsUtils.EncryptAndEncodeString(table, wsUtils.GetKey(), encryptionEncoding);

                bool disableSslValidation = DisableSslServerCertificateValidationForCustomer(webServiceUrl);

                if (disableSslValidation == false)
                {
                    QlmService service = CreateCustomQlmServiceWsClient(webServiceUrl, GetWSHttpBinding(), enableSoapExtension);

                    GetTableDataForBackupRequest request = new GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, encryptedTableEnumValue, filter, maxRecords, compressedDataSet);
                    try
                    {
                        GetTableDataForBackupResponse results = service.GetTableDataForBackupAsync(request).Result;
                        compressedDataSet = results.compressedDataSet;
                        response = results.result;
                    }
                    catch (System.AggregateException ags)
                    {
                        if ((uint)ags.HResult == 0x80131500)
                        {
                            // The fallback here is the general GetCompressedDataSet operation, not
                            // a backup-specific one, and it carries no record limit.
                            GetCompressedDataSetResponse results = service.GetCompressedDataSetAsync(new GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, encryptedTableEnumValue, filter, compressedDataSet)).Result;
                            compressedDataSet = results.compressedDataSet;
                            response = results.result;
                        }
                    }
                }
                else
                {
                    response = GetTableDataForBackupRest(AddCustomerKeyToUrl(webServiceUrl), encryptedTableEnumValue, filter, maxRecords, ref compressedDataSet);
                }
            }
            catch (WebException webException)
            {
                response = GetHttpResponse(webException, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends the encrypted activation key to cancel a maintenance plan. The method returns true
        /// on every path that does not throw.
        /// </summary>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;

            StartLicenseSession();

            SetWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptAndEncodeString(activationKey, wsUtils.GetKey(), encryptionEncoding);

                bool disableSslValidation = DisableSslServerCertificateValidationForCustomer(webServiceUrl);

                if (disableSslValidation == false)
                {
                    QlmService service = CreateCustomQlmServiceWsClient(webServiceUrl, GetWSHttpBinding(), enableSoapExtension);

                    // On the SOAP path the result object is not read, so response stays empty.
                    // Only the REST path or a WebException sets it.
                    CancelMaintenancePlanResponse results = service.CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey).Result;
                }
                else
                {
                    response = CancelMaintenancePlanRest(AddCustomerKeyToUrl(webServiceUrl), encryptedActivationKey);
                }
            }
            catch (WebException webException)
            {
                response = GetHttpResponse(webException, webServiceUrl);
            }

            return true;
        }

        /// <summary>
        /// Sends a field name in plain text together with an encrypted field value and an enable
        /// flag. Success is decided only by IsSoapEncryptedResponseOk on the response text.
        /// </summary>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            response = string.Empty;

            StartLicenseSession();

            SetWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedFieldValue = wsUtils.EncryptAndEncodeString(fieldValue, wsUtils.GetKey(), encryptionEncoding);

                bool disableSslValidation = DisableSslServerCertificateValidationForCustomer(webServiceUrl);

                if (disableSslValidation == false)
                {
                    QlmService service = CreateCustomQlmServiceWsClient(webServiceUrl, GetWSHttpBinding(), enableSoapExtension);

                    var results = service.EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, encryptedFieldValue, enable).Result;
                    response = results.result;
                }
                else
                {
                    response = EnableGenericRest(AddCustomerKeyToUrl(webServiceUrl), fieldName, encryptedFieldValue, enable);
                }
            }
            catch (WebException webException)
            {
                response = GetHttpResponse(webException, webServiceUrl);
            }

            // The response from either transport, or from GetHttpResponse after a WebException, is
            // checked by IsSoapEncryptedResponseOk. A fresh license info object receives anything
            // it parses, and its message output is discarded.
            ILicenseInfo activationInfo = GetILicenseInfoObject();

            string responseTemp;

            if (IsSoapEncryptedResponseOk(response, ref activationInfo, out responseTemp))
                return true;

            return false;
        }

        /// <summary>
        /// Unlike the data set methods, the activation key here is encrypted with GetEncryptionKey
        /// rather than GetKey.
        /// </summary>
        public void GetActivationLog(string webServiceUrl, string activationKey, ref string dataSet, out string response)
        {
            response = string.Empty;

            StartLicenseSession();

            SetWebServiceUrl(webServiceUrl);

            try
            {
                string encryptedActivationKey = wsUtils.EncryptAndEncodeString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                bool disableSslValidation = DisableSslServerCertificateValidationForCustomer(webServiceUrl);

                if (disableSslValidation == false)
                {
                    QlmService service = CreateCustomQlmServiceWsClient(webServiceUrl, GetWSHttpBinding(), enableSoapExtension);

                    // The incoming dataSet value is passed in the request and then replaced by the
                    // server's dataSet.
                    var request = new GetActivationLogRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, dataSet);
                    var results = service.GetActivationLogAsync(request).Result;
                    dataSet = results.dataSet;
                    response = results.result;
                }
                else
                {
                    response = GetActivationLogRest(AddCustomerKeyToUrl(webServiceUrl), encryptedActivationKey, ref dataSet);
                }
            }
            catch (WebException webException)
            {
                response = GetHttpResponse(webException, webServiceUrl);
            }
        }

        /// <summary>
        /// Returns the systems activated under a key, or null when the response check fails, the
        /// server sends no data, or a WebException occurs.
        /// </summary>
        public ILicenseInfo[] GetActivatedSystems(string webServiceUrl, string activationKey, out string message)
        {
            string result, data;
            result = data = string.Empty;
            List<ILicenseInfo> activationInfos = null;
            message = string.Empty;

            StartLicenseSession();

            SetWebServiceUrl(webServiceUrl);

            try
            {
                // Uses GetEncryptionKey, the same key as GetActivationLog.
                string encryptedActivationKey = wsUtils.EncryptAndEncodeString(activationKey, wsUtils.GetEncryptionKey(), encryptionEncoding);

                bool disableSslValidation = DisableSslServerCertificateValidationForCustomer(webServiceUrl);

                if (disableSslValidation == false)
                {
                    QlmService service = CreateCustomQlmServiceWsClient(webServiceUrl, GetWSHttpBinding(), enableSoapExtension);

                    var request = new GetActivatedSystemsRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, data);
                    var results = service.GetActivatedSystemsAsync(request).Result;
                    result = results.result;
                    data = results.dataSet;
                }
                else
                {
                    result = GetActivatedSystemsRest(AddCustomerKeyToUrl(webServiceUrl), encryptedActivationKey, ref data);
                }

                ILicenseInfo activationInfo = GetILicenseInfoObject();

                // message is filled only by this check. When a WebException is caught earlier,
                // message stays empty and the error text is kept only in the local result.
                if (IsSoapEncryptedResponseOk(result, ref activationInfo, out message))
                {
                    if (!string.IsNullOrEmpty(data))
                        activationInfos = ColonSeparatedStringToSoapEncryptedActivatedSystemList(data, out string responseTemp);
                }
            }
            catch (WebException webException)
            {
                result = GetHttpResponse(webException, webServiceUrl);
            }

            if (activationInfos != null)
                return activationInfos.ToArray();

            return null;
        }

        /// <summary>
        /// Forwards to GetServerInfoEx and drops its extra outputs: the message, the bookmarking,
        /// email and digital goods flags, and their last-update dates.
        /// </summary>
        public bool GetServerInfo(string webServiceUrl, out string qlmVersion, out string productVersion, out DateTime productLastUpdate, out DateTime affiliatesLastUpdate)
        {
            string message, bookmarkingEnabled, emailEnabled, digitalGoodsEnabled;
            DateTime bookmarkingLastUpdate, emailProvidersLastUpdate, digitalGoodsLastUpdate;

            return GetServerInfoEx(webServiceUrl, out qlmVersion, out productVersion, out productLastUpdate, out affiliatesLastUpdate,
                out message, out bookmarkingEnabled, out emailEnabled, out digitalGoodsEnabled,
                out bookmarkingLastUpdate, out emailProvidersLastUpdate, out digitalGoodsLastUpdate);
        }
    }
}
