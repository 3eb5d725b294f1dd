/*
 * These methods query tables and customer records from the license web service. Each service call
 * first checks whether the URL is local with NetUtils.IsLocalHost. A local URL is handled
 * in-process by WebServiceUtils with a file path, and any other URL goes through a SOAP client
 * from WebServiceUtils.GetQlmService. Payloads are encrypted with
 * QlmWebServiceUtils.GetClearTextSimple using the shared wsUtils, its EncryptionKey and
 * encryptionEncoding. Dataset results arrive as XML strings and are turned into DataSet objects by
 * DataUtils.ToDataSet. Table reads go through RequestCompressedDataSet, and their data is used
 * only after ValidateSignature accepts the response.
 */
using System.Data;
using System.Net;
using System.Text;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib;

/// <summary>
/// Main license utility class for QLM web service communication.
/// </summary>
public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Retrieves a numeric field of the first row returned by the QLM web service.
    /// </summary>
    /// <param name="webServiceUrl">URL of the QLM web service.</param>
    /// <param name="tableName">Name of the table to search.</param>
    /// <param name="fieldName">Name of the field to read.</param>
    /// <returns>The field value, or -1 if not found.</returns>
    private long GetLicenseNumericField(string webServiceUrl, string tableName, string fieldName)
    {
        // Declared before the try so the catch block can put the filter into its log message.
        var filter = string.Empty;
        try
        {
            // The filter compares fieldName against -1, so any row whose field value is above -1
            // qualifies.
            filter = "filter={0}>{1}"
                .FormatWith(fieldName, -1L);
            var dataSet = string.Empty;
            string response;
            // A row limit of 1 is passed because only the first matching row is read.
            RequestCompressedDataSet(webServiceUrl, tableName, filter, 1, out dataSet, out response);
            ILicenseInfo linf = new LicenseInfo();
            var message = string.Empty;
            // The dataset is only parsed when the response signature validates; otherwise control
            // falls through to the -1 return.
            if (ValidateSignature(response, out linf, out message))
            {
                var dsTest = DataUtils.ToDataSet(dataSet);
                // Guards against a null dataset, a dataset with no tables, or an empty first
                // table.
                if (dsTest is { Tables.Count: > 0 } && dsTest.Tables[0] != null && dsTest.Tables[0].Rows.Count > 0)
                {
                    // Convert.ToInt64 accepts int, long or decimal column values; a DBNull value
                    // throws, which the catch turns into -1.
                    return Convert.ToInt64(dsTest.Tables[0].Rows[0][fieldName]);
                }
            }
        }
        catch (Exception e)
        {
            // Any failure, whether network, parsing or conversion, is logged here and the method
            // then returns -1.
            var m = "Error getting product id for '{0}'.".FormatWith(filter, e.GetCompleteExceptionText());
            QlmLog.WriteLine(1, 610,
                "QlmWebServiceUtils::GetProductId()",
                m);
        }
        // -1 is the result for no row, a rejected signature or an error.
        return -1;
    }

    /// <summary>
    /// Serializes the DataSet with XmlSerializer into a memory stream and decodes the bytes as
    /// UTF-8; any exception yields an empty string.
    /// </summary>
    private static string SerializeDataSet(DataSet dataSet)
    {
        try
        {
            using var memStream = new MemoryStream();
            using TextWriter writer = new StreamWriter(memStream);
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(DataSet));
            serializer.Serialize(writer, dataSet);
            return Encoding.UTF8.GetString(memStream.ToArray());
        }
        catch
        {
            // ignored
        }

        return string.Empty;
    }

    private bool SendServiceRequest(string webServiceUrl, string licenseKey, string token, out string clearTextResponse)
    {
        var success = false;
        clearTextResponse = string.Empty;
        // licenseKey is a file path, and a missing file throws before any request is made.
        if (!File.Exists(licenseKey))
        {
            throw new Exception("License key was not specified.".FormatWith(licenseKey));
        }

        byte[] encryptedXML = null;
        // The extension is upper-cased so the checks below ignore case; names containing "2-" or
        // "RLK-" are read as raw bytes, and all others are read as UTF-8 text and Base64-decoded.
        var extension = Path.GetExtension(licenseKey).ToUpperInvariant();
        if (extension.Contains("2-") || extension.Contains("RLK-"))
        {
            encryptedXML = File.ReadAllBytes(licenseKey);
        }
        else
        {
            using TextReader reader = new StreamReader(licenseKey, Encoding.UTF8);
            var v = reader.ReadToEnd();
            encryptedXML = ConvertBase64StringToByteArray(v);
        }

        try
        {
            // establish encrypted XML doc with imbedded signed XML
            var encryptedResponse = QlmWebServiceUtils.GetClearTextSimple(wsUtils, token, wsUtils.EncryptionKey,
                encryptionEncoding);

            //determine if to use the soap extension or not
            if (NetUtils.IsLocalHost(this, webServiceUrl))
            {
                // Local service: the URL is mapped to a file path and the license result is
                // computed in-process from the encrypted token and key bytes.
                clearTextResponse = WebServiceUtils.GetLicenseResult(this, NetUtils.GetFilePath(this, webServiceUrl),
                    encryptedResponse, encryptedXML);
            }
            else
            {
                // Remote service: a SOAP client is built with the configured proxy and the soap
                // extension flag.
                var qlmServiceSoapClient = WebServiceUtils.GetQlmService(this, webServiceUrl, GetNetworkProxy(),
                    enableSoapExtension);
                var webServiceResponse = qlmServiceSoapClient.GetLicense(
                    QlmWebServiceUtils.soapExtension,
                    encryptedResponse, encryptedXML);
                clearTextResponse = webServiceResponse.result;
            }
        }
        catch (WebException e)
        {
            // A WebException becomes a client-side error result, so the caller still receives a
            // response string; other exceptions propagate.
            clearTextResponse = WebServiceUtils.CreateClientErrorLicenseResult(this, QlmLicenseSettings.Default, e, webServiceUrl);
        }

        return success;
    }

    /// <summary>
    /// Retrieves a dataset in batches from the QLM web service.
    /// </summary>
    /// <param name="webServiceUrl">URL of the QLM web service.</param>
    /// <param name="tableName">Name of the table to retrieve.</param>
    /// <param name="primaryKey">Primary key column name.</param>
    /// <param name="batchSize">Number of rows per batch (-1 for all).</param>
    /// <param name="query">SQL query to filter results.</param>
    /// <param name="dataSet">Output XML dataset.</param>
    /// <param name="errorMessage">Error message if unsuccessful.</param>
    /// <returns>True if successful, false otherwise.</returns>
    public bool GetDataSetBatched(string webServiceUrl, string tableName, string primaryKey, int batchSize,
        string query, out string dataSet, out string errorMessage)
    {
        var success = false;
        errorMessage = string.Empty;
        dataSet = string.Empty;
        DataSet dsReturn = null;
        long pKeyStart = 0;
        // maxKey is the upper bound placed in every batch filter.
        var maxKey = GetMaxPrimaryKey(webServiceUrl, tableName, primaryKey);
        int BATCH_SIZE = batchSize;
        bool exception_thrown = false;
        string filter;
        try
        {
            do
            {
                // The filter is rebuilt on each pass from the caller's query, with "&" joining it
                // to the key filters; for example, query "a=b" becomes "a=b&filter=…".
                filter = query;
                if (!filter.IsNullOrWhiteSpace())
                {
                    filter += "&";
                }

                // A nonzero pKeyStart holds the last key of the previous batch, so the next
                // request asks for keys strictly between it and maxKey. Resetting it to 0 ends the
                // loop unless this batch yields a new last key. Example with batch size 100 and
                // keys 1 to 250: the passes return 1–100, 101–200, then 201–250.
                if (pKeyStart != 0)
                {
                    filter += "filter={0}>{1}&filter={0}<{2}"
                        .FormatWith(primaryKey, pKeyStart, maxKey);
                    pKeyStart = 0;
                }
                else
                {
                    filter += "filter={0}<{1}".FormatWith(primaryKey, maxKey);
                }

                // Cleared on each pass so that a cast failure causes only one retry unless it
                // fails again.
                exception_thrown = false;
                string response;
                RequestCompressedDataSet(webServiceUrl, tableName, filter, BATCH_SIZE, out dataSet, out response);
                ILicenseInfo linf = new LicenseInfo();

                // success becomes true once any batch validates, and errorMessage holds the
                // message from the latest validation.
                if (ValidateSignature(response, out linf, out errorMessage))
                {
                    success = true;
                    var nextDataSet = DataUtils.ToDataSet(dataSet);
                    if (nextDataSet is { Tables.Count: > 0 } && nextDataSet.Tables[0] != null &&
                        nextDataSet.Tables[0].Rows.Count > 0)
                    {
                        var rowCount = nextDataSet.Tables[0].Rows.Count;
                        if (BATCH_SIZE != -1)
                        {
                            var lastKey = nextDataSet.Tables[0].Rows[rowCount - 1][primaryKey];
                            if (lastKey != null)
                            {
                                try
                                {
                                    // The boxed key is unboxed as int when its type is Int32 and
                                    // as long otherwise; any other type, such as decimal, throws
                                    // InvalidCastException.
                                    pKeyStart = lastKey.GetType().Name.Contains("Int32")
                                        ? (int)lastKey
                                        : (long)lastKey;
                                }
                                catch
                                {
                                    // On a cast failure the row limit is dropped and the retry
                                    // flag is set; continue jumps to the loop condition, and the
                                    // next pass starts with pKeyStart 0, requesting every key
                                    // below maxKey in one call.
                                    BATCH_SIZE = -1;
                                    exception_thrown = true;
                                    continue;
                                }
                            }
                        }

                        // This compares against the caller's batchSize, so a short batch marks the
                        // end (pKeyStart -1). In the 250-key example, the third batch of 50 stops
                        // the loop.
                        if (rowCount < batchSize)
                        {
                            pKeyStart = -1;
                        }

                        // The first non-empty batch becomes the accumulator, and later batches are
                        // merged into it.
                        if (dsReturn == null)
                        {
                            dsReturn = nextDataSet;
                        }
                        else
                        {
                            dsReturn.Merge(nextDataSet);
                        }
                    }
                }
            } while (pKeyStart > 0 || exception_thrown);

            // When no rows were gathered, dataSet keeps the raw string from the last
            // RequestCompressedDataSet call.
            if (dsReturn != null)
            {
                dataSet = dsReturn.WriteToString();
            }
        }
        catch (Exception e)
        {
            // Exceptions are only logged, so success may already be true with a partial result.
            QlmLog.WriteLine(1, 615,
                "QlmWebServiceUtils::GetDataSetBatched()",
                e.GetCompleteExceptionText());
        }

        return success;
    }

    /// <summary>
    /// Retrieves customer email addresses from the QLM web service.
    /// </summary>
    /// <param name="webServiceUrl">URL of the QLM web service.</param>
    /// <returns>DataSet containing customer email information.</returns>
    public DataSet GetCustomerEmails(string webServiceUrl)
    {
        string dataSet = string.Empty;
        // Preparation and the access token come before the request is encrypted.
        PrepareWebServiceCall();
        GetAccessToken(webServiceUrl);
        // This fixed request asks for the name and email fields of customer rows whose customerID
        // is not 0.
        var clearTextRequest = "tableName=customer&filter=customerID!=0&fields=name,email";
        try
        {
            // establish encrypted XML doc with imbedded signed XML
            var encryptedRequest = QlmWebServiceUtils.GetClearTextSimple(wsUtils, clearTextRequest, wsUtils.EncryptionKey,
                encryptionEncoding);

            //determine if to use the soap extension or not
            var response = string.Empty;
            var fields = "name,email";
            if (NetUtils.IsLocalHost(this, webServiceUrl))
            {
                response = WebServiceUtils.GetCustomerEmails(this, NetUtils.GetFilePath(this, webServiceUrl),
                    encryptedRequest, fields, out dataSet);
            }
            else
            {
                var qlmServiceSoapClient = WebServiceUtils.GetQlmService(this, webServiceUrl, GetNetworkProxy(),
                    enableSoapExtension);

                var webServiceResponse =
                    qlmServiceSoapClient.GetCustomersEmails(
                        new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, encryptedRequest,
                            fields));
                response = webServiceResponse.result;
                dataSet = webServiceResponse.dataSet;
            }
        }
        catch (WebException)
        {
        }

        // After a WebException, dataSet is still the empty string, so the result depends on how
        // ToDataSet handles it; null is checked next.
        var ds = DataUtils.ToDataSet(dataSet);
        if (ds != null)
        {
            try
            {
                var columns = new DataColumn[1];
                // The second column becomes the primary key, which enables key lookups; a missing
                // table, or duplicate or null values in that column, throws and is logged instead.
                columns[0] = ds.Tables[0].Columns[1];
                ds.Tables[0].PrimaryKey = columns;
            }
            catch (Exception e)
            {
                QlmLog.WriteLine(1, 585,
                    "QlmWebServiceUtils::GetCustomerEmails()",
                    "Error loading customer names and emails.".FormatWith(e.GetCompleteExceptionText()));
            }
        }

        return ds;
    }

    /// <summary>
    /// Retrieves customer information filtered by a field.
    /// </summary>
    /// <param name="webServiceUrl">URL of the QLM web service.</param>
    /// <param name="fieldName">Field name to filter by.</param>
    /// <param name="fieldOperator">Filter operator to use.</param>
    /// <param name="fieldValue">Value to filter for.</param>
    /// <param name="response">Output response message.</param>
    /// <returns>DataSet containing customer information.</returns>
    public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
    {
        string dataSet = string.Empty;
        PrepareWebServiceCall();
        GetAccessToken(webServiceUrl);
        response = string.Empty;
        try
        {
            // establish encrypted XML doc with imbedded signed XML
            var encryptedResponse = QlmWebServiceUtils.GetClearTextSimple(wsUtils, fieldName, wsUtils.EncryptionKey, encryptionEncoding);
            
            //determine if to use the soap extension or not
            if (NetUtils.IsLocalHost(this, webServiceUrl))
            {
                response = WebServiceUtils.GetCustomersInfo(this, NetUtils.GetFilePath(this, webServiceUrl),
                    encryptedResponse, fieldOperator, fieldValue, out dataSet);
            }
            else
            {
                var qlmServiceSoapClient = WebServiceUtils.GetQlmService(this, webServiceUrl, GetNetworkProxy(), enableSoapExtension);
                // The request carries the dataSet variable, which is still empty here; the
                // returned dataset replaces it.
                var webServiceResponse = qlmServiceSoapClient.GetCustomersInfo(
                    new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, encryptedResponse,
                        fieldOperator, fieldValue, dataSet));
                response = webServiceResponse.result;
                dataSet = webServiceResponse.dataSet;
            }
        }
        catch (WebException e)
        {
            // On a WebException, response receives an error result and dataSet stays empty.
            response = WebServiceUtils.CreateClientErrorLicenseResult(this, QlmLicenseSettings.Default, e,
                webServiceUrl);
        }

        var ds = DataUtils.ToDataSet(dataSet);
        if (ds != null)
        {
            try
            {
                var columns = new DataColumn[1];
                // Here the first column is the primary key, with the same failure handling as for
                // the emails.
                columns[0] = ds.Tables[0].Columns[0];
                ds.Tables[0].PrimaryKey = columns;
            }
            catch (Exception e)
            {
                QlmLog.WriteLine(1, 585,
                    "QlmWebServiceUtils::GetCustomerEmails()",
                    "Error loading customer table.".FormatWith(e.GetCompleteExceptionText()));
            }
        }

        // The result can be null when conversion fails, or have no primary key when setting it
        // failed.
        return ds;
    }
}
