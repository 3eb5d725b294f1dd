/*
 * Fetches table data (plain, compressed or for backup), cancels maintenance plans and enables or
 * disables records on a license server, as part of the QlmLicense class. Each public method clears
 * its outputs, validates state and URL, encrypts the table, key or value argument through wsUtils
 * when needed, then uses either a named-pipe client or the SOAP web service proxy, as
 * CanUseNamedPipe decides for the URL. Web calls are started asynchronously but awaited through
 * Task.Result, so each method blocks until the server replies. A System.Net.WebException becomes
 * response text via LicenseUtils.HandleWebException instead of being rethrown.
 */
using System;
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.Utils;

namespace QlmLicenseLib
{
    #region License Interface

    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns the server's dataset as a string in dataSet and the server's status text in
        /// response; the incoming value of dataSet is discarded because it is reset before the
        /// request is built.
        /// </summary>
        public void GetDataSetEx(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            // Both validations run outside the try block, so the WebException handler below does
            // not cover anything they throw.
            ValidateState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // A null or empty filter is sent unchanged; otherwise the trimmed filter is kept,
                // and it is wrapped in a format template only when its lowercased text does not
                // already start with the looked-up prefix.
                if (!string.IsNullOrEmpty(filter))
                {
                    filter = filter.Trim();
                    bool isXml = filter.ToLower().StartsWith(StringTable.Lookup(175162));
                    if (!isXml)
                        filter = string.Format(StringTable.Lookup(175108), filter);
                }

                // Only the table name is passed through CryptIfNeeded; the filter travels as plain
                // text.
                string tableCrypt = wsUtils.CryptIfNeeded(table, wsUtils.EncryptionKey, encryptionEncoding);
                bool canUseNamedPipe = CanUseNamedPipe(webServiceUrl);

                if (canUseNamedPipe)
                {
                    // Named-pipe path: the helper fills dataSet through ref and returns the
                    // response text.
                    response = NamedPipeGetDataSetEx(GetNamedPipeClient(webServiceUrl), tableCrypt, filter, ref dataSet);
                }
                else
                {
                    QlmService lm = CreateService(webServiceUrl, WebServiceSettings, enableSoapExtension);
                    var request = new QlmAspService.GetDataSetRequest(QlmWebServiceUtils.soapExtension, tableCrypt, filter, dataSet);
                    var task = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).GetDataSetAsync(request);
                    // Reading Result blocks until the async web call finishes; the same result
                    // object supplies both response and dataSet.
                    response = task.Result.result;
                    dataSet = task.Result.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The handled error text replaces response, and dataSet stays empty.
                response = LicenseUtils.HandleWebException(this, Environment.NewLine, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as GetDataSetEx, but maxRecords, distinctFieldValue and uniqueIDField are also
        /// forwarded to the pipe helper or the Ex2 request; only the table name is encrypted.
        /// </summary>
        public void GetDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, string distinctFieldValue, string uniqueIDField,
            ref string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            ValidateState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                // Filter handling matches GetDataSetEx, using a different prefix and template from
                // StringTable.
                if (!string.IsNullOrEmpty(filter))
                {
                    filter = filter.Trim();
                    bool isXml = filter.ToLower().StartsWith(StringTable.Lookup(176033));
                    if (!isXml)
                        filter = string.Format(StringTable.Lookup(176055), filter);
                }

                string tableCrypt = wsUtils.CryptIfNeeded(table, wsUtils.EncryptionKey, encryptionEncoding);
                bool canUseNamedPipe = CanUseNamedPipe(webServiceUrl);

                if (canUseNamedPipe)
                {
                    response = NamedPipeGetDataSetEx2(GetNamedPipeClient(webServiceUrl), tableCrypt, filter, maxRecords, distinctFieldValue, uniqueIDField, ref dataSet);
                }
                else
                {
                    QlmService lm = CreateService(webServiceUrl, WebServiceSettings, enableSoapExtension);
                    var request = new QlmAspService.GetDataSetEx2Request(QlmWebServiceUtils.soapExtension, tableCrypt, filter, maxRecords, distinctFieldValue, uniqueIDField, dataSet);
                    var task = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).GetDataSetEx2Async(request);
                    response = task.Result.result;
                    dataSet = task.Result.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = LicenseUtils.HandleWebException(this, Environment.NewLine, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Convenience overload that passes -1 as maxRecords to GetCompressedDataSetEx.
        /// </summary>
        public void GetCompressedDataSet(string webServiceUrl, string table, string filter, ref string dataSet, out string response)
        {
            response = string.Empty;
            GetCompressedDataSetEx(webServiceUrl, table, filter, -1, ref dataSet, out response);
        }

        /// <summary>
        /// Receives compressed bytes from GetCompressedDataSetEx2 and turns them into a string with
        /// DecompressString.
        /// </summary>
        public void GetCompressedDataSetEx(string webServiceUrl, string table,
            string filter, int maxRecords, ref string dataSet, out string response)
        {
            byte[] compressedDataSet = null;
            response = string.Empty;
            dataSet = string.Empty;
            GetCompressedDataSetEx2(webServiceUrl, table, filter, maxRecords, out compressedDataSet, out response);
            // When no bytes came back, for example after a handled WebException, dataSet stays
            // empty and only response carries information.
            if (compressedDataSet != null)
                dataSet = DecompressString(compressedDataSet);
        }

        /// <summary>
        /// Returns the dataset as compressed bytes; compressedDataSet starts as null and stays null
        /// if no call path assigns it.
        /// </summary>
        public void GetCompressedDataSetEx2(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;
            ValidateState();
            ValidateWebServiceUrl(webServiceUrl);

            compressedDataSet = null;
            try
            {
                // The filter is wrapped unless, once lowercased and trimmed, it starts with either
                // of two looked-up prefixes; the check uses the trimmed text, but the template
                // receives the original, untrimmed filter.
                if (!string.IsNullOrEmpty(filter) && (!filter.ToLower().Trim().StartsWith(StringTable.Lookup(175800)) && !filter.ToLower().Trim().StartsWith(StringTable.Lookup(173089))))
                {
                    filter = string.Format(StringTable.Lookup(173099), filter);
                }
                string tableCrypt = wsUtils.CryptIfNeeded(table, wsUtils.EncryptionKey, encryptionEncoding);
                bool canUseNamedPipe = CanUseNamedPipe(webServiceUrl);

                if (canUseNamedPipe)
                {
                    response = NamedPipeGetCompressedDataSetEx2(GetNamedPipeClient(webServiceUrl), tableCrypt, filter, maxRecords, ref compressedDataSet);
                }
                else
                {
                    QlmService lm = CreateService(webServiceUrl, WebServiceSettings, enableSoapExtension);
                    // The extended request carries maxRecords; the fallback request below has no
                    // such argument.
                    var request = new QlmAspService.GetCompressedDataSetExRequest(QlmWebServiceUtils.soapExtension, tableCrypt, filter, maxRecords, compressedDataSet);

                    try
                    {
                        // This is performance optimization. If newer extended response is not supported will throw an exception - but will move on
                        var t = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).GetCompressedDataSetExAsync(request);
                        var result = t.Result;
                        response = result.result;
                        compressedDataSet = result.compressedDataSet;
                    }
                    catch (AggregateException ex)
                    {
                        // A faulted task surfaces through Result as an AggregateException; its
                        // HResult decides whether to retry with the older call.
                        int hresult = LicenseUtils.GetHResult(ex);
                        // Only this HResult triggers the fallback; for any other, the exception is
                        // swallowed and the method returns with response empty and
                        // compressedDataSet null.
                        if (hresult == -2146233088)
                        {
                            var requestOld = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, tableCrypt, filter, compressedDataSet);
                            // The fallback call also blocks on Result, and its failures are not
                            // caught by the inner handler.
                            var legacyResult = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).GetCompressedDataSetAsync(requestOld).Result;
                            response = legacyResult.result;
                            compressedDataSet = legacyResult.compressedDataSet;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = LicenseUtils.HandleWebException(this, Environment.NewLine, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Same shape as GetCompressedDataSetEx2, but the first attempt goes through the
        /// backup-specific pipe helper or the GetTableDataForBackup web call.
        /// </summary>
        public void GetTableDataForBackup(string webServiceUrl, string table, string filter, int maxRecords, out byte[] compressedDataSet, out string response)
        {
            response = string.Empty;
            ValidateState();
            ValidateWebServiceUrl(webServiceUrl);

            compressedDataSet = null;
            try
            {
                // The filter check and wrapping follow GetCompressedDataSetEx2, with their own
                // prefixes and template.
                if (!string.IsNullOrEmpty(filter) && (!filter.ToLower().Trim().StartsWith(StringTable.Lookup(171057)) && !filter.ToLower().Trim().StartsWith(StringTable.Lookup(171243))))
                {
                    filter = string.Format(StringTable.Lookup(171253), filter);
                }
                string tableCrypt = wsUtils.CryptIfNeeded(table, wsUtils.EncryptionKey, encryptionEncoding);
                bool canUseNamedPipe = CanUseNamedPipe(webServiceUrl);

                if (canUseNamedPipe)
                {
                    response = NamedPipeGetTableDataForBackup(GetNamedPipeClient(webServiceUrl), tableCrypt, filter, maxRecords, ref compressedDataSet);
                }
                else
                {
                    QlmService lm = CreateService(webServiceUrl, WebServiceSettings, enableSoapExtension);
                    var requestOld = new QlmAspService.GetTableDataForBackupRequest(QlmWebServiceUtils.soapExtension, tableCrypt, filter, maxRecords, compressedDataSet);

                    try
                    {
                        // This is performance optimization. If newer extended response is not supported will throw an exception - but will move on
                        var t = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).GetTableDataForBackupAsync(requestOld);
                        var result = t.Result;
                        response = result.result;
                        compressedDataSet = result.compressedDataSet;
                    }
                    catch (AggregateException ex)
                    {
                        int hresult = LicenseUtils.GetHResult(ex);
                        // The fallback uses the plain compressed-dataset request, which carries no
                        // maxRecords, so the record limit is not sent on this path.
                        if (hresult == -2146233088)
                        {
                            var requestCompress = new QlmAspService.GetCompressedDataSetRequest(QlmWebServiceUtils.soapExtension, tableCrypt, filter, compressedDataSet);
                            var legacyResult = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).GetCompressedDataSetAsync(requestCompress).Result;
                            response = legacyResult.result;
                            compressedDataSet = legacyResult.compressedDataSet;
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = LicenseUtils.HandleWebException(this, Environment.NewLine, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Sends the activation key, encrypted when needed, and puts the server reply or the
        /// handled web error text into response.
        /// </summary>
        public bool CancelMaintenancePlan(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            ValidateState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                string activationKeyCrypt = wsUtils.CryptIfNeeded(activationKey, wsUtils.EncryptionKey, encryptionEncoding);
                bool canUseNamedPipe = CanUseNamedPipe(webServiceUrl);
                if (canUseNamedPipe)
                {
                    response = NamedPipeCancelMaintenancePlan(GetNamedPipeClient(webServiceUrl), activationKeyCrypt);
                }
                else
                {
                    QlmService lm = CreateService(webServiceUrl, WebServiceSettings, enableSoapExtension);
                    response = ((Bratelor.QlmLicense.Web.WebQlmService)(lm)).CancelMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, activationKeyCrypt).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = LicenseUtils.HandleWebException(this, Environment.NewLine, ex, webServiceUrl);
            }

            // Whenever the method returns normally, the result is true, so the outcome must be
            // read from response.
            return true;
        }

        /// <summary>
        /// Only fieldValue is encrypted; fieldName and the enable flag are sent as given to the
        /// pipe helper or the web service.
        /// </summary>
        public bool EnableGeneric(string webServiceUrl, string fieldName, string fieldValue, bool enable, out string response)
        {
            string message = string.Empty;
            ILicenseInfo licInfo = null;

            response = string.Empty;
            ValidateState();
            ValidateWebServiceUrl(webServiceUrl);

            try
            {
                string fieldValueCrypt = wsUtils.CryptIfNeeded(fieldValue, wsUtils.EncryptionKey, encryptionEncoding);
                bool canUseNamedPipe = CanUseNamedPipe(webServiceUrl);
                if (canUseNamedPipe)
                {
                    response = NamedPipeEnableGeneric(GetNamedPipeClient(webServiceUrl), fieldName, fieldValueCrypt, enable);
                }
                else
                {
                    QlmService proxy = CreateService(webServiceUrl, WebServiceSettings, enableSoapExtension);
                    response = ((Bratelor.QlmLicense.Web.WebQlmService)(proxy)).EnableGenericAsync(QlmWebServiceUtils.soapExtension, fieldName, fieldValueCrypt, enable).Result.result;
                }
            }
            catch (System.Net.WebException ex)
            {
                // The handled error text becomes response and is still parsed below.
                response = LicenseUtils.HandleWebException(this, Environment.NewLine, ex, webServiceUrl);
            }

            licInfo = new QlmLicenseInfo();
            message = string.Empty;
            // The return value comes from IsLicenseEnabled parsing response, whether it holds the
            // server's reply or the handled error text; licInfo and message receive that method's
            // outputs and are not returned to the caller.
            bool Enabled = IsLicenseEnabled(response, out licInfo, out message);
            return Enabled;
        }
    }
    #endregion
}
