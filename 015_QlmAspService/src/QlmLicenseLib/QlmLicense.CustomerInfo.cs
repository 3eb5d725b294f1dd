/*
 * Queries a license web service for customer records and orders, then turns the returned XML into
 * DataSet rows or customer-info objects. Each request method first calls
 * SingletonHolder5402.EnsureLicenseLoaded and then SingletonHolder5412.ResetConnection. It encodes
 * its arguments with SingletonHolder1863.EncryptXml and picks one of two transports: an HTTP POST
 * helper when SingletonHolder5422.UsesDirectPost is true, or the generated SOAP client otherwise.
 * The payload string goes through DataSetParser.ToDataSet, and only the first table is read.
 * GetCustomersInfoEx reuses GetCustomersInfo and maps each row with the same tolerant field reads
 * that GetCustomerInfo applies to a single row; instance state shared by all methods includes
 * wsUtils, encryptionEncoding and enableSoapExtension.
 */
using System;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text.Json;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib;

public partial class QlmLicense : IQlmLicense, IDisposable
{
    /// <summary>
    /// Returns the parsed customer e-mail DataSet; a WebException is swallowed, so after a failed
    /// request the result is whatever DataSetParser.ToDataSet yields for an empty string.
    /// </summary>
    public DataSet GetCustomerEmails(string webServiceUrl)
    {
        var response = string.Empty;
        DataSet ds = null;

        // Both setup calls sit outside the try, so any exception they throw reaches the caller
        // instead of being handled here.
        SingletonHolder5402.EnsureLicenseLoaded(this);
        SingletonHolder5412.ResetConnection(this, webServiceUrl);

        try
        {
            // The product identifier comes from a resource string and is encrypted with the key
            // for wsUtils, while the locale is sent unencrypted.
            var sProductID = SingletonHolder1863.EncryptXml(wsUtils, ResourceStrings.GetMessage(465625), EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
            var sLocale = ResourceStrings.GetMessage(465619);

            // The POST helper fills response through its ref parameter; the SOAP branch copies the
            // dataSet member of the result into response instead.
            if (SingletonHolder5422.UsesDirectPost(this, webServiceUrl))
                SharedSlot313.MakeHttpClientGetCustomerEmailsPOST(this, SingletonHolder5432.ResolveEndpoint(this, webServiceUrl), sProductID, sLocale, ref response);
            else
            {
                QlmService service = SingletonHolder546.CreateService(this, webServiceUrl, SingletonHolder5452.GetCredentials(this), enableSoapExtension);
                var request = new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, sProductID, sLocale);
                var soapResult = service.GetCustomersEmailsAsync(request).Result;
                response = soapResult.dataSet;
            }
        }
        catch (WebException)
        {
        }

        // Parsing happens outside the try, so it also runs on the empty response left by a
        // swallowed WebException.
        ds = DataSetParser.ToDataSet(response);
        if (ds is not null)
        {
            try
            {
                // A one-column primary key lets callers use Rows.Find on that column; setting it
                // throws when the table or column is missing or the column holds duplicate or null
                // values, and the catch only logs, so the DataSet is still returned without a key.
                var key = new DataColumn[1];
                key[0] = ds.Tables[0].Columns[ResourceStrings.GetMessage(465654)];
                ds.Tables[0].PrimaryKey = key;
            }
            catch (Exception ex)
            {
                // GetBaseException unwraps nested exceptions so the log carries the innermost
                // message.
                SingletonHolder1253.TryLog(NetworkHelper.LogLevel.Error, 585, ResourceStrings.GetMessage(465670), $"{ResourceStrings.GetMessage(465752)}{ex.GetBaseException().Message}");
            }
        }
        return ds;

    }

    /// <summary>
    /// Returns the customer DataSet and, through response, either the service's status text or the
    /// text produced by WebExceptionHandler.HandleWebException when a WebException occurs.
    /// </summary>
    public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
    {
        var soapContent = string.Empty;
        response = string.Empty;
        DataSet ds = null;

        SingletonHolder5402.EnsureLicenseLoaded(this);
        SingletonHolder5412.ResetConnection(this, webServiceUrl);

        try
        {
            // Only fieldName is encrypted; fieldOperator and fieldValue are passed to the service
            // exactly as the caller gave them.
            var encodedFieldName = SingletonHolder1863.EncryptXml(wsUtils, fieldName, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);

            if (SingletonHolder5422.UsesDirectPost(this, webServiceUrl))
            {
                // Here the helper's return value is the status text and the ref soapContent
                // receives the dataset XML, the same split the SOAP branch makes between result
                // and dataSet.
                response = SharedSlot318.MakeHttpClientGetCustomerInfoPOST(this, SingletonHolder5432.ResolveEndpoint(this, webServiceUrl), encodedFieldName, fieldOperator, fieldValue, ref soapContent);
            }
            else
            {
                QlmService service = SingletonHolder546.CreateService(this, webServiceUrl, SingletonHolder5452.GetCredentials(this), enableSoapExtension);
                var soapRequest = new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, encodedFieldName, fieldOperator, fieldValue, soapContent);
                var soapResult = service.GetCustomersInfoAsync(soapRequest).Result;
                response = soapResult.result;
                soapContent = soapResult.dataSet;

            }
        }
        catch (WebException ex) { response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl); }

        // Parsing reads soapContent, not response, so after a WebException soapContent is still
        // empty while response holds the handler's text.
        ds = DataSetParser.ToDataSet(soapContent);
        if (ds is not null)
        {
            try
            {
                var key = new DataColumn[1];
                // The key column here is CustomerControl.Fields.ID, and a failure to set it is
                // logged rather than thrown.
                key[0] = ds.Tables[0].Columns[CustomerControl.Fields.ID];
                ds.Tables[0].PrimaryKey = key;
            }
            catch (Exception ex)
            {
                SingletonHolder1253.TryLog(NetworkHelper.LogLevel.Error, 585, ResourceStrings.GetMessage(465887), $"{ResourceStrings.GetMessage(459991)}{ex.GetBaseException().Message}");
            }
        }
        return ds;
    }

    /// <summary>
    /// Maps each row of the first table from GetCustomersInfo to an IQlmCustomerInfo; returns null
    /// when that DataSet is null, has no tables or has no rows, and the response text from
    /// GetCustomersInfo is not passed on.
    /// </summary>
    public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
    {
        IQlmCustomerInfo[] arr = null;
        DataSet ds = null;
        var response = string.Empty;
        int i;
        ds = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);

        if (ds != null && ds.Tables.Count > 0)
        {
            i = ds.Tables[0].Rows.Count;
            if (i > 0)
            {
                // The array is sized to the row count and i is then reused as the write index.
                arr = new QlmCustomerInfo[i];
                i = 0;
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    // An exception not caught by the inner blocks ends this row: thrown before
                    // ToCustomerInfo returns, it leaves arr[i] null; thrown by a later date cast,
                    // it leaves arr[i] partly filled. i still advances, so for three rows where
                    // row 1 lacks the ID column, arr[1] is null and rows 0 and 2 are filled.
                    try
                    {
                        var bEmailOptIn = false;
                        try
                        {
                            // Convert.ToBoolean throws on DBNull or on text such as "yes", which
                            // leaves false; a boolean value or the text "True" converts.
                            bEmailOptIn = Convert.ToBoolean(row[CustomerControl.Fields.EmailOptIn]);
                        }
                        catch { }

                        var bReminderOptIn = false;
                        try
                        {
                            bReminderOptIn = Convert.ToBoolean(row[CustomerControl.Fields.ReminderOptIn]);
                        }
                        catch { }

                        var taxRate = string.Empty;
                        try
                        {
                            // Optional columns are read by literal name, and the inner catch also
                            // covers a missing column, so each keeps its default.
                            if (!Convert.IsDBNull(row["TaxRate"]))
                                taxRate = Convert.ToString(row["TaxRate"]);
                        }
                        catch { }

                        var taxNumber = string.Empty;
                        try
                        {
                            if (!Convert.IsDBNull(row["TaxNumber"]))
                                taxNumber = Convert.ToString(row["TaxNumber"]);
                        }
                        catch { }

                        // -1 stands for no value: DBNull leaves -1 and "7" gives 7, but text that
                        // does not parse makes TryParse set the out value to 0.
                        var taxRateTypeID = -1;
                        try
                        {
                            if (!Convert.IsDBNull(row["TaxRateTypeID"]))
                                _ = int.TryParse(Convert.ToString(row["TaxRateTypeID"]), out taxRateTypeID);
                        }
                        catch { }

                        var country = string.Empty;
                        try
                        {
                            if (!Convert.IsDBNull(row["Country"]))
                                country = Convert.ToString(row["Country"]);
                        }
                        catch { }

                        var taxCountryCode = string.Empty;
                        try
                        {
                            if (!Convert.IsDBNull(row["TaxCountryCode"]))
                                taxCountryCode = Convert.ToString(row["TaxCountryCode"]);
                        }
                        catch { }

                        var taxRegionCode = string.Empty;
                        try
                        {
                            if (!Convert.IsDBNull(row["TaxRegionCode"]))
                                taxRegionCode = Convert.ToString(row["TaxRegionCode"]);
                        }
                        catch { }

                        var additionalField = string.Empty;
                        try
                        {
                            if (!Convert.IsDBNull(row[ResourceStrings.GetMessage(459225)]))
                                additionalField = Convert.ToString(row[ResourceStrings.GetMessage(459225)]);
                        }
                        catch { }

                        // Convert.ToString turns DBNull into an empty string, but a missing
                        // required column throws from the row indexer and ends this row.
                        arr[i] = InstanceHolder395.ToCustomerInfo(
                            Convert.ToString(row[CustomerControl.Fields.ID]),
                            Convert.ToString(row[CustomerControl.Fields.Name]),
                            Convert.ToString(row[CustomerControl.Fields.Company]),
                            Convert.ToString(row[CustomerControl.Fields.Addr1]),
                            Convert.ToString(row[CustomerControl.Fields.Addr2]),
                            Convert.ToString(row[CustomerControl.Fields.City]),
                            Convert.ToString(row[CustomerControl.Fields.State]),
                            Convert.ToString(row[CustomerControl.Fields.ZipCode]),
                            Convert.ToString(row[CustomerControl.Fields.Country]),
                            Convert.ToString(row[CustomerControl.Fields.Phone]),
                            Convert.ToString(row[CustomerControl.Fields.EMail]),
                            Convert.ToString(row[CustomerControl.Fields.URL]),
                            Convert.ToString(row[ResourceStrings.GetMessage(462065)]),
                            Convert.ToString(row[ResourceStrings.GetMessage(462070)]),
                            Convert.ToString(row[ResourceStrings.GetMessage(462130)]),
                            Convert.ToString(row[ResourceStrings.GetMessage(462206)]),
                            bEmailOptIn,
                            bReminderOptIn,
                            taxRateTypeID,
                            country,
                            taxCountryCode,
                            taxRegionCode,
                            additionalField);

                        // Tax number and tax rate are set after construction through
                        // InstanceHolder429.AsCustomerInfo rather than passed to ToCustomerInfo.
                        SharedSlot036.SetTaxNumber(InstanceHolder429.AsCustomerInfo(arr[i]), taxNumber);
                        InstanceHolder449.SetTaxRate(InstanceHolder429.AsCustomerInfo(arr[i]), taxRate);

                        // The direct casts need DateTime values; any other type throws
                        // InvalidCastException, which the row-level catch absorbs after arr[i] is
                        // already assigned.
                        if (!Convert.IsDBNull(row[CustomerControl.Fields.DateCreated]))
                            arr[i].DateCreated = (DateTime)row[CustomerControl.Fields.DateCreated];
                        if (!Convert.IsDBNull(row["DateModified"]))
                            arr[i].DateModified = (DateTime)row["DateModified"];
                        if (!Convert.IsDBNull(row[CustomerControl.Fields.UpdateExpiry]))
                            arr[i].UpdateExpiry = (DateTime)row[CustomerControl.Fields.UpdateExpiry];
                    }
                    catch { }
                    i++;
                }
            }
        }
        return arr;
    }
	
    /// <summary>
    /// Looks up a single customer by activation key and returns the first parsed row as an
    /// IQlmCustomerInfo, or null when nothing usable comes back.
    /// </summary>
    public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
    {
        var response = string.Empty;
        IQlmCustomerInfo c = null;
        DataSet ds = null;

        SingletonHolder5402.EnsureLicenseLoaded(this);
        SingletonHolder5412.ResetConnection(this, webServiceUrl);

        // This runs before the try, so a null activationKey throws NullReferenceException to the
        // caller; every match of the resource string is removed before encoding.
        activationKey = activationKey.Replace(ResourceStrings.GetMessage(462809), "");

        try
        {
            // This method takes its encryption key from SingletonHolder1853 instead of
            // EncryptionKeyProvider.
            var encodedActivationKey = SingletonHolder1863.EncryptXml(wsUtils, activationKey, SingletonHolder1853.GetEncryptionKey(wsUtils), encryptionEncoding);
            var encodedProductId = SingletonHolder1863.EncryptXml(wsUtils, ResourceStrings.GetMessage(471602), SingletonHolder1853.GetEncryptionKey(wsUtils), encryptionEncoding);
            var encodedLocalCulture = ResourceStrings.GetMessage(471644);
            // encodedPwd is the stripped activation key wrapped between two copies of one resource
            // string and is used only by the POST request and the SOAP fallback request.
            var encodedPwd = $"{ResourceStrings.GetMessage(471600)}{activationKey}{ResourceStrings.GetMessage(471600)}";

            if (SingletonHolder5422.UsesDirectPost(this, webServiceUrl))
                SharedSlot326.MakeHttpClientGetCustomerInfoFromActivationKeyPOST(this, SingletonHolder5432.ResolveEndpoint(this, webServiceUrl), encodedProductId, encodedLocalCulture, encodedPwd, ref response);
            else
            {
                QlmService service = SingletonHolder546.CreateService(this, webServiceUrl, SingletonHolder5452.GetCredentials(this), enableSoapExtension);
                // response is still empty when it is passed into this request.
                var soapRequest = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, encodedActivationKey, response);
                try
                {
                    // Blocking on .Result wraps a failure in AggregateException, which is why the
                    // catch below checks the base exception.
                    var soapResult = service.GetCustomerInfoFromActivationKeyAsync(soapRequest).Result;
                    response = soapResult.dataSet;
                }
                catch (AggregateException ae)
                {
                    // Only a base exception with this HResult triggers a second call with
                    // GetCustomerInfoRequest, which sends product id, culture and encodedPwd in
                    // place of the encrypted key; any other AggregateException is swallowed,
                    // leaving response empty and the method returning null.
                    if (ae.GetBaseException().HResult == unchecked((int)0x80131500))
                    {
                        try
                        {
                            // A failure of this second call goes to
                            // SharedSlot147.ShowInternalError and is not rethrown.
                            var soapRequestV4 = new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, encodedProductId, encodedLocalCulture, encodedPwd, response);
                            var soapResultV4 = service.GetCustomerInfoAsync(soapRequestV4).Result;
                            response = soapResultV4.dataSet;
                        }
                        catch (Exception ex) { SharedSlot147.ShowInternalError(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl); }
                    }
                }
            }
        }
        catch (WebException ex) { _ = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl); }

        // The WebException handler's text is discarded above, so after such a failure response is
        // empty and parsing alone decides the result.
        ds = DataSetParser.ToDataSet(response);
        // Only the first row is mapped; any further rows are ignored.
        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
        {
            var row = ds.Tables[0].Rows[0];
            var bEmailOptIn = false;
            try
            {
                bEmailOptIn = Convert.ToBoolean(row[CustomerControl.Fields.EmailOptIn]);
            }
            catch { }

            var bReminderOptIn = false;
            try
            {
                bReminderOptIn = Convert.ToBoolean(row[CustomerControl.Fields.ReminderOptIn]);
            }
            catch { }

            var taxRate = string.Empty;
            try
            {
                if (!Convert.IsDBNull(row["TaxRate"]))
                    taxRate = Convert.ToString(row["TaxRate"]);
            }
            catch { }

            var taxNumber = string.Empty;
            try
            {
                if (!Convert.IsDBNull(row["TaxNumber"]))
                    taxNumber = Convert.ToString(row["TaxNumber"]);
            }
            catch { }

            var taxRateTypeId = -1;
            try
            {
                if (!Convert.IsDBNull(row["TaxRateTypeID"]))
                    _ = int.TryParse(Convert.ToString(row["TaxRateTypeID"]), out taxRateTypeId);
            }
            catch { }

            var countryName = string.Empty;
            try
            {
                if (!Convert.IsDBNull(row["Country"]))
                    countryName = Convert.ToString(row["Country"]);
            }
            catch { }

            var taxCountryCode = string.Empty;
            try
            {
                if (!Convert.IsDBNull(row["TaxCountryCode"]))
                    taxCountryCode = Convert.ToString(row["TaxCountryCode"]);
            }
            catch { }

            var taxRegionCode = string.Empty;
            try
            {
                if (!Convert.IsDBNull(row["TaxRegionCode"]))
                    taxRegionCode = Convert.ToString(row["TaxRegionCode"]);
            }
            catch { }

            var additionalField = string.Empty;
            try
            {
                if (!Convert.IsDBNull(row[ResourceStrings.GetMessage(474290)]))
                    additionalField = Convert.ToString(row[ResourceStrings.GetMessage(474290)]);
            }
            catch { }

            c = InstanceHolder395.ToCustomerInfo(
                Convert.ToString(row[CustomerControl.Fields.ID]),
                Convert.ToString(row[CustomerControl.Fields.Name]),
                Convert.ToString(row[CustomerControl.Fields.Company]),
                Convert.ToString(row[CustomerControl.Fields.Addr1]),
                Convert.ToString(row[CustomerControl.Fields.Addr2]),
                Convert.ToString(row[CustomerControl.Fields.City]),
                Convert.ToString(row[CustomerControl.Fields.State]),
                Convert.ToString(row[CustomerControl.Fields.ZipCode]),
                Convert.ToString(row[CustomerControl.Fields.Country]),
                Convert.ToString(row[CustomerControl.Fields.Phone]),
                Convert.ToString(row[CustomerControl.Fields.EMail]),
                Convert.ToString(row[CustomerControl.Fields.URL]),
                Convert.ToString(row[ResourceStrings.GetMessage(474414)]),
                Convert.ToString(row[ResourceStrings.GetMessage(474403)]),
                Convert.ToString(row[ResourceStrings.GetMessage(474425)]),
                Convert.ToString(row[ResourceStrings.GetMessage(474444)]),
                bEmailOptIn,
                bReminderOptIn,
                taxRateTypeId,
                countryName,
                taxCountryCode,
                taxRegionCode,
                additionalField);

            SharedSlot036.SetTaxNumber(InstanceHolder429.AsCustomerInfo(c), taxNumber);
            InstanceHolder449.SetTaxRate(InstanceHolder429.AsCustomerInfo(c), taxRate);

            // Each date sits in its own try, so an unconvertible DateCreated does not stop
            // DateModified or UpdateExpiry from being set, unlike the single row-level catch in
            // GetCustomersInfoEx.
            try
            {
                if (!Convert.IsDBNull(row[CustomerControl.Fields.DateCreated]))
                    c.DateCreated = (DateTime)row[CustomerControl.Fields.DateCreated];
            }
            catch { }

            try
            {
                if (!Convert.IsDBNull(row[CustomerControl.Fields.DateModified]))
                    c.DateModified = (DateTime)row[CustomerControl.Fields.DateModified];
            }
            catch { }

            try
            {
                if (!Convert.IsDBNull(row[CustomerControl.Fields.UpdateExpiry]))
                    c.UpdateExpiry = (DateTime)row[CustomerControl.Fields.UpdateExpiry];
            }
            catch { }
        }
        return c;
    }

    /// <summary>
    /// Fetches order rows by ID and returns the first table's rows only when
    /// ResponseValidator.TryParseResponse accepts response and that table has rows; otherwise
    /// returns null.
    /// </summary>
    public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
    {
        DataRowCollection rows = null;
        response = string.Empty;

        SingletonHolder5402.EnsureLicenseLoaded(this);
        SingletonHolder5412.ResetConnection(this, webServiceUrl);
        var emptyField = string.Empty;
        try
        {
            // orderID is placed between two resource strings to form the criteria text, and the
            // whole text is encrypted.
            var orderCriteria = $"{ResourceStrings.GetMessage(473511)}{orderID}{ResourceStrings.GetMessage(473565)}";
            var encodedOrderId = SingletonHolder1863.EncryptXml(wsUtils, orderCriteria, EncryptionKeyProvider.GetEncryptionKey(wsUtils), encryptionEncoding);
            if (SingletonHolder5422.UsesDirectPost(this, webServiceUrl))
            {
                // emptyField starts empty and receives the dataset payload, through the ref
                // parameter here or from soapResult.dataSet in the SOAP branch.
                response = SharedSlot333.MakeHttpClientGetOrderPOST(this, SingletonHolder5432.ResolveEndpoint(this, webServiceUrl), encodedOrderId, ref emptyField);
            }
            else
            {
                QlmService service = SingletonHolder546.CreateService(this, webServiceUrl, SingletonHolder5452.GetCredentials(this), enableSoapExtension);
                // This request is built without QlmWebServiceUtils.soapExtension, unlike the other
                // SOAP requests in this class.
                var soapRequest = new QlmAspService.GetOrderRequest(encodedOrderId, emptyField);
                var soapResult = service.GetOrderAsync(soapRequest).Result;
                response = soapResult.result;
                emptyField = soapResult.dataSet;
            }
        }
        catch (WebException ex) { response = WebExceptionHandler.HandleWebException(this, ErrorContextProvider.GetErrorContext(), ex, webServiceUrl); }

        // info and sMessage are filled by TryParseResponse through ref but are not returned to the
        // caller.
        ILicenseInfo info = LicenseInfoFactory.CreateLicenseInfo();
        var sMessage = string.Empty;
        if (ResponseValidator.TryParseResponse(this, response, ref info, ref sMessage))
        {
            // The payload is parsed only after validation succeeds, so after a WebException the
            // handler's text in response decides whether anything is returned.
            var ds = DataSetParser.ToDataSet(emptyField);
            if (ds != null)
            {
                if (ds.Tables[0].Rows.Count > 0)
                    rows = ds.Tables[0].Rows;
            }
        }
        return rows;
    }
}
