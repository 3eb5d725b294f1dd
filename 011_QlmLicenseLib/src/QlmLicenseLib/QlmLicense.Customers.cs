/*
 * Queries a licensing web service for customer records and returns them either as a DataSet or as
 * customer-info objects. Each of the three methods that call the service first runs
 * InitializeWebServiceCall and SetWebServiceUrl. Each then asks GetUsingMappedName whether to go
 * through a mapped-name helper or through a SOAP client built by CreateService. Both paths yield
 * an XML string that CreateDataSetFromXml turns into a DataSet. Field names, and in one case the
 * activation key, are encoded by wsUtils.GetFieldName with the instance's encryptionEncoding
 * before sending. GetCustomersInfoEx builds on GetCustomersInfo, and its row-to-object mapping is
 * repeated for a single row in GetCustomerInfo.
 */
using System;
using System.Data;
using System.Net;
using System.Reflection;
using QlmAspService;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Returns the customers selected by the SendNotificationEmails field, sorted by Email,
        /// with Email as the first table's primary key. Network and task failures are caught with
        /// no message kept, so the caller only gets the result of parsing an empty string.
        /// </summary>
        public DataSet GetCustomerEmails(string webServiceUrl)
        {
            // These two calls run before the try block, so an exception they raise reaches the
            // caller instead of being swallowed.
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            string responseResult = string.Empty;
            DataSet dsEmails = null;
            try
            {
                const string fieldName = "SendNotificationEmails";
                // The field name is encoded with the current locale from GetLocale, while
                // GetCustomerInfo uses GetDefaultLocale instead.
                var encryptedFieldName = wsUtils.GetFieldName(fieldName, wsUtils.GetLocale(), encryptionEncoding);
                string response = string.Empty;
                const string sortClause = "Email";
                // When GetUsingMappedName is true for this URL, the request goes to
                // GetMappedWebServiceUrl's address, and the mapped-name helper fills
                // responseResult through its out parameter; otherwise a SOAP client is built with
                // the configured timeout.
                if (GetUsingMappedName(webServiceUrl))
                {
                    response = GetCustomerEmailsMappedName(GetMappedWebServiceUrl(webServiceUrl), encryptedFieldName,
                        sortClause, out responseResult);
                }
                else
                {
                    var service = CreateService(webServiceUrl, GetServiceTimeout(), enableSoapExtension);
                    var customerServiceRequest = new GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension,
                        encryptedFieldName, sortClause);
                    // Blocking on .Result turns a faulted task into an AggregateException, which
                    // is why that type is caught below next to WebException.
                    var customersServiceResponse = service.GetCustomersEmailsAsync(customerServiceRequest).Result;

                    responseResult = customersServiceResponse.dataSet;
                    response = customersServiceResponse.result;
                }
            }
            catch (WebException)
            {
            }
            catch (AggregateException)
            {
            }

            // Runs even after a caught failure, when responseResult is still the empty string; the
            // null check below guards the key step against whatever CreateDataSetFromXml returns
            // for that input.
            dsEmails = CreateDataSetFromXml(responseResult);

            if (dsEmails != null)
            {
                try
                {
                    // With Email as primary key, callers can look rows up with Rows.Find. If there
                    // is no first table, or the key cannot be set (for example two rows share an
                    // Email value), the exception is logged and the DataSet is returned without a
                    // key.
                    var dataColumn = new DataColumn[1];
                    dataColumn[0] = dsEmails.Tables[0].Columns["Email"];
                    dsEmails.Tables[0].PrimaryKey = dataColumn;
                }
                catch (Exception exception)
                {
                    // The failure is only logged at INFO level, and the DataSet is still returned
                    // to the caller.
                    QlmLogger.WriteLine(LogLevel.INFO, 585, nameof(GetCustomerEmails),
                        string.Format("Failed to create Primary key. Reason: {0}", GetExceptionMessage(exception)));
                }
            }

            return dsEmails;
        }

        /// <summary>
        /// Runs a query of the form fieldName fieldOperator fieldValue and returns the rows with
        /// the POID column as primary key. Unlike GetCustomerEmails, a WebException or
        /// AggregateException becomes message text in response, so callers can tell a failed call
        /// from an empty result by checking it.
        /// </summary>
        public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue,
            out string response)
        {
            // Set first so the out parameter holds a value on every path, as the language requires
            // before return.
            response = string.Empty;
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            string responseResult = string.Empty;
            DataSet dsCustomersInfo = null;
            try
            {
                // Only the field name is encoded; fieldOperator and fieldValue are sent as given.
                // The caller must format the value itself, for example quoting a string the way
                // GetCustomerInfo builds "'" + key + "'".
                var encryptedFieldName = wsUtils.GetFieldName(fieldName, wsUtils.GetLocale(), encryptionEncoding);
                if (GetUsingMappedName(webServiceUrl))
                {
                    response = GetCustomersInfoMappedName(GetMappedWebServiceUrl(webServiceUrl), encryptedFieldName,
                        fieldOperator, fieldValue, out responseResult);
                }
                else
                {
                    var service = CreateService(webServiceUrl, GetServiceTimeout(), enableSoapExtension);
                    // The still-empty responseResult is passed as the last constructor argument;
                    // the filled XML comes back only in the response object.
                    var customersServiceRequest = new GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension,
                        encryptedFieldName, fieldOperator, fieldValue, responseResult);
                    var customersServiceResponse = service.GetCustomersInfoAsync(customersServiceRequest).Result;
                    responseResult = customersServiceResponse.dataSet;
                    response = customersServiceResponse.result;
                }
            }
            catch (WebException ex)
            {
                response = GetWebExceptionResponse(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }
            catch (AggregateException ex)
            {
                response = GetExceptionResponse(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            // After a failure, responseResult is still empty, so response holds the error text
            // while the returned DataSet comes from parsing the empty string.
            dsCustomersInfo = CreateDataSetFromXml(responseResult);
            if (dsCustomersInfo != null)
            {
                try
                {
                    var dataColumn = new DataColumn[1];
                    // Rows are keyed by TableColumns.POIDField; a missing column or duplicate or
                    // null values make this throw, which is logged and leaves the table without a
                    // key.
                    dataColumn[0] = dsCustomersInfo.Tables[0].Columns[TableColumns.POIDField];
                    dsCustomersInfo.Tables[0].PrimaryKey = dataColumn;
                }
                catch (Exception exception)
                {
                    QlmLogger.WriteLine(LogLevel.INFO, 585, nameof(GetCustomersInfo),
                        string.Format("Failed to create Primary key. Reason: {0}", GetExceptionMessage(exception)));
                }
            }

            return dsCustomersInfo;
        }

        /// <summary>
        /// Wraps GetCustomersInfo and maps each row of the first table to a QlmCustomerInfo.
        /// Returns null when no DataSet, no table or no rows come back. The array length equals the
        /// row count, and a row whose mapping throws leaves a null at its position, so callers must
        /// skip nulls.
        /// </summary>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator,
            string fieldValue)
        {
            IQlmCustomerInfo[] customerInfos = null;
            // The response text is not used here, so a failed call and a query with no matches
            // both end in a null return.
            var dsCustomersInfo = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out string response);

            // The property pattern checks for null and for at least one table in one test, before
            // the first table's rows are counted.
            if (dsCustomersInfo is { Tables.Count: > 0 } && dsCustomersInfo.Tables[0].Rows.Count > 0)
            {
                var count = dsCustomersInfo.Tables[0].Rows.Count;
                if (count > 0)
                {
                    customerInfos = new QlmCustomerInfo[count];
                    var index = 0;
                    foreach (DataRow row in dsCustomersInfo.Tables[0].Rows)
                    {
                        try
                        {
                            // Optional columns are read each in its own try. An absent column (the
                            // indexer throws) or a value that will not convert falls back to the
                            // default set just above, instead of dropping the whole row.
                            bool supportEntryKeyExchange = false;
                            try
                            {
                                // Convert.ToString maps DBNull to an empty string, and
                                // Convert.ToBoolean accepts only "true" or "false" in any letter
                                // case. A null cell, or text such as "1" or "yes", therefore
                                // throws and leaves the flag false.
                                supportEntryKeyExchange =
                                    Convert.ToBoolean(Convert.ToString(row[QlmTableColumnNames.SupportEntryKeyExchange]));
                            }
                            catch
                            {
                            }

                            bool allowUpdates = false;
                            try
                            {
                                allowUpdates = Convert.ToBoolean(Convert.ToString(row[QlmTableColumnNames.AllowUpdates]));
                            }
                            catch
                            {
                            }

                            string purchaseDetails = string.Empty;
                            try
                            {
                                if (row[QlmTableColumnNames.PurchaseDetails] != DBNull.Value)
                                    purchaseDetails = Convert.ToString(row[QlmTableColumnNames.PurchaseDetails]);
                            }
                            catch
                            {
                            }
                            string internalNotes = string.Empty;
                            try
                            {
                                if (row[QlmTableColumnNames.InternalNotes] != DBNull.Value)
                                    internalNotes = Convert.ToString(row[QlmTableColumnNames.InternalNotes]);
                            }
                            catch
                            {
                            }

                            // The value -1 survives only when the column is missing or null.
                            // Int32.TryParse sets its out value to 0 whenever parsing fails, so a
                            // cell holding "abc" yields 0 and one holding "30" yields 30.
                            int numberTrialDays = -1;
                            try
                            {
                                if (row[QlmTableColumnNames.NumberTrialDays] != DBNull.Value)
                                    Int32.TryParse(Convert.ToString(row[QlmTableColumnNames.NumberTrialDays]),
                                        out numberTrialDays);
                            }
                            catch
                            {
                            }

                            string nextFollowupEmail = string.Empty;
                            try
                            {
                                if (row[QlmTableColumnNames.NextFollowupEmail] != DBNull.Value)
                                    nextFollowupEmail = Convert.ToString(row[QlmTableColumnNames.NextFollowupEmail]);
                            }
                            catch
                            {
                            }

                            string phone = string.Empty;
                            try
                            {
                                if (row[QlmTableColumnNames.Phone] != DBNull.Value)
                                    phone = Convert.ToString(row[QlmTableColumnNames.Phone]);
                            }
                            catch
                            {
                            }

                            string prefix = string.Empty;
                            try
                            {
                                if (row[QlmTableColumnNames.Prefix] != DBNull.Value)
                                    prefix = Convert.ToString(row[QlmTableColumnNames.Prefix]);
                            }
                            catch
                            {
                            }

                            string suffix = string.Empty;
                            try
                            {
                                if (row[QlmTableColumnNames.Suffix] != DBNull.Value)
                                    suffix = Convert.ToString(row[QlmTableColumnNames.Suffix]);
                            }
                            catch
                            {
                            }

                            // The required columns, FirstName through Zip, have no try of their
                            // own. A table missing any of them throws into the outer catch, and
                            // this row's slot stays null; a null cell just becomes an empty
                            // string.
                            QlmCustomerInfo customerInfo = new QlmCustomerInfo(
                                Convert.ToString(row[QlmTableColumnNames.FirstName]),
                                Convert.ToString(row[QlmTableColumnNames.LastName]),
                                Convert.ToString(row[QlmTableColumnNames.Email]),
                                Convert.ToString(row[QlmTableColumnNames.Company]),
                                Convert.ToString(row[QlmTableColumnNames.Country]),
                                Convert.ToString(row[QlmTableColumnNames.ContactName]),
                                Convert.ToString(row[QlmTableColumnNames.Id]),
                                Convert.ToString(row[QlmTableColumnNames.CommentField3]),
                                Convert.ToString(row[QlmTableColumnNames.CommentField4]),
                                Convert.ToString(row[QlmTableColumnNames.CommentField5]),
                                Convert.ToString(row[QlmTableColumnNames.OrderNumber]),
                                Convert.ToString(row[QlmTableColumnNames.Address1]),
                                Convert.ToString(row[QlmTableColumnNames.Address2]),
                                Convert.ToString(row[QlmTableColumnNames.City]),
                                Convert.ToString(row[QlmTableColumnNames.State]),
                                Convert.ToString(row[QlmTableColumnNames.Zip]),
                                supportEntryKeyExchange, allowUpdates, numberTrialDays,
                                nextFollowupEmail, phone, prefix, suffix);

                            // The object is stored before the notes, details and dates are set. A
                            // failure in a later step still leaves a partly filled entry in the
                            // array rather than a null.
                            customerInfos[index] = customerInfo;
                            customerInfo.InternalNotes = internalNotes;
                            customerInfo.PurchaseDetails = purchaseDetails;

                            // The cast unboxes, so the cell must hold a DateTime; any other type
                            // throws InvalidCastException. That skips this row's remaining dates
                            // in order (expiration, creation, next follow-up) but keeps the entry
                            // already stored.
                            if (row[QlmTableColumnNames.ExpirationDate] != DBNull.Value)
                                customerInfo.ExpirationDate =
                                    (DateTime)row[QlmTableColumnNames.ExpirationDate];
                            if (row[QlmTableColumnNames.CreationDate] != DBNull.Value)
                                customerInfo.CreationDate =
                                    (DateTime)row[QlmTableColumnNames.CreationDate];
                            if (row[QlmTableColumnNames.NextFollowupDate] != DBNull.Value)
                                customerInfo.NextFollowupDate =
                                    (DateTime)row[QlmTableColumnNames.NextFollowupDate];
                        }
                        catch
                        {
                        }

                        // Advances for every row, failed or not, so each entry's position matches
                        // its row's position in the table.
                        index++;
                    }
                }
            }

            // Null when there were no rows; otherwise an array with one slot per row, some
            // possibly null.
            return customerInfos;
        }

        /// <summary>
        /// Looks up one customer by activation key and maps the first returned row to a
        /// QlmCustomerInfo, or returns null. On the direct path it first calls the activation-key
        /// operation and, for one specific exception code, falls back to a field query on the
        /// ActivationKey column.
        /// </summary>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            string response = string.Empty;
            IQlmCustomerInfo customerInfo = null;
            InitializeWebServiceCall();
            SetWebServiceUrl(webServiceUrl);
            DataSet dsCustomersInfo = null;
            string responseResult = string.Empty;

            // Spaces are removed before encoding and quoting, so "AB12 CD34" is sent as
            // "AB12CD34". This runs outside the try, so a null key throws NullReferenceException
            // to the caller.
            activationKey = activationKey.Replace(" ", "");
            try
            {
                // Both the key and the column name use GetDefaultLocale, whereas the other queries
                // in this class use GetLocale.
                var encryptedActivationKey =
                    wsUtils.GetFieldName(activationKey, wsUtils.GetDefaultLocale(), encryptionEncoding);
                var encryptedFieldName =
                    wsUtils.GetFieldName(TableColumns.ActivationKey, wsUtils.GetDefaultLocale(), encryptionEncoding);
                var fieldOperator = "=";
                // Wraps the stripped key in single quotes, so AB12CD34 becomes 'AB12CD34'. The
                // mapped-name path and the fallback query use this quoted form, while the direct
                // call sends the encoded key.
                var fieldValue = string.Concat("'", activationKey, "'");
                if (GetUsingMappedName(webServiceUrl))
                {
                    response = GetCustomerInfoMappedName(GetMappedWebServiceUrl(webServiceUrl), encryptedFieldName,
                        fieldOperator, fieldValue, out responseResult);
                }
                else
                {
                    var service = CreateService(webServiceUrl, GetServiceTimeout(), enableSoapExtension);
                    var keyServiceRequest = new GetCustomerInfoFromActivationKeyRequest(
                        QlmWebServiceUtils.soapExtension, encryptedActivationKey, responseResult);
                    // The inner try catches only AggregateException, which is how a fault of the
                    // blocked-on task surfaces through .Result.
                    try
                    {
                        var keyServiceResponse = service.GetCustomerInfoFromActivationKeyAsync(keyServiceRequest).Result;
                        response = keyServiceResponse.result;
                        responseResult = keyServiceResponse.dataSet;
                    }
                    catch (AggregateException aggregateException)
                    {
                        // Only an AggregateException with exactly this HResult triggers the
                        // fallback field query. For any other value, the exception is swallowed,
                        // response and responseResult stay empty, and the method returns null.
                        if (aggregateException.HResult == -2146233088)
                        {
                            try
                            {
                                var customerServiceRequest = new GetCustomerInfoRequest(
                                    QlmWebServiceUtils.soapExtension, encryptedFieldName, fieldOperator, fieldValue,
                                    responseResult);
                                var customerServiceResponse = service.GetCustomerInfoAsync(customerServiceRequest).Result;
                                response = customerServiceResponse.result;
                                responseResult = customerServiceResponse.dataSet;
                            }
                            catch (Exception exception)
                            {
                                // A failure of the fallback becomes message text in response;
                                // responseResult stays empty, so the method ends up returning
                                // null.
                                response = GetExceptionResponse(MethodBase.GetCurrentMethod(), exception, webServiceUrl);
                            }
                        }
                    }
                }
            }
            catch (WebException ex)
            {
                // Catches a WebException from the mapped-name path or from building the client. An
                // AggregateException raised outside the inner try is not caught here and
                // propagates to the caller.
                response = GetWebExceptionResponse(MethodBase.GetCurrentMethod(), ex, webServiceUrl);
            }

            // Only the first row of the first table is read below; any further rows are ignored.
            dsCustomersInfo = CreateDataSetFromXml(responseResult);

            if (dsCustomersInfo is { Tables.Count: > 0 })
            {
                var count = dsCustomersInfo.Tables[0].Rows.Count;
                if (count > 0)
                {
                    var row = dsCustomersInfo.Tables[0].Rows[0];

                    // Same defaults and per-column guards as GetCustomersInfoEx: flags are false
                    // on missing or unparsable values and strings are empty. numberTrialDays is -1
                    // only for a missing or null column and 0 for unparsable text.
                    bool supportEntryKeyExchange = false;
                    try
                    {
                        supportEntryKeyExchange =
                            Convert.ToBoolean(Convert.ToString(row[QlmTableColumnNames.SupportEntryKeyExchange]));
                    }
                    catch
                    {
                    }

                    bool allowUpdates = false;
                    try
                    {
                        allowUpdates = Convert.ToBoolean(Convert.ToString(row[QlmTableColumnNames.AllowUpdates]));
                    }
                    catch
                    {
                    }

                    string purchaseDetails = string.Empty;
                    try
                    {
                        if (row[QlmTableColumnNames.PurchaseDetails] != DBNull.Value)
                            purchaseDetails = Convert.ToString(row[QlmTableColumnNames.PurchaseDetails]);
                    }
                    catch
                    {
                    }
                    string internalNotes = string.Empty;
                    try
                    {
                        if (row[QlmTableColumnNames.InternalNotes] != DBNull.Value)
                            internalNotes = Convert.ToString(row[QlmTableColumnNames.InternalNotes]);
                    }
                    catch
                    {
                    }

                    int numberTrialDays = -1;
                    try
                    {
                        if (row[QlmTableColumnNames.NumberTrialDays] != DBNull.Value)
                            Int32.TryParse(Convert.ToString(row[QlmTableColumnNames.NumberTrialDays]),
                                out numberTrialDays);
                    }
                    catch
                    {
                    }

                    string nextFollowupEmail = string.Empty;
                    try
                    {
                        if (row[QlmTableColumnNames.NextFollowupEmail] != DBNull.Value)
                            nextFollowupEmail = Convert.ToString(row[QlmTableColumnNames.NextFollowupEmail]);
                    }
                    catch
                    {
                    }

                    string phone = string.Empty;
                    try
                    {
                        if (row[QlmTableColumnNames.Phone] != DBNull.Value)
                            phone = Convert.ToString(row[QlmTableColumnNames.Phone]);
                    }
                    catch
                    {
                    }
                    string prefix = string.Empty;
                    try
                    {
                        if (row[QlmTableColumnNames.Prefix] != DBNull.Value)
                            prefix = Convert.ToString(row[QlmTableColumnNames.Prefix]);
                    }
                    catch
                    {
                    }
                    string suffix = string.Empty;
                    try
                    {
                        if (row[QlmTableColumnNames.Suffix] != DBNull.Value)
                            suffix = Convert.ToString(row[QlmTableColumnNames.Suffix]);
                    }
                    catch
                    {
                    }

                    // Unlike GetCustomersInfoEx, no try surrounds these required-column reads, so
                    // a missing FirstName through Zip column throws out of this method instead of
                    // yielding null. The notes and details are then set through the concrete type,
                    // since the variable is typed as the interface.
                    customerInfo = new QlmCustomerInfo(
                        Convert.ToString(row[QlmTableColumnNames.FirstName]),
                        Convert.ToString(row[QlmTableColumnNames.LastName]),
                        Convert.ToString(row[QlmTableColumnNames.Email]),
                        Convert.ToString(row[QlmTableColumnNames.Company]),
                        Convert.ToString(row[QlmTableColumnNames.Country]),
                        Convert.ToString(row[QlmTableColumnNames.ContactName]),
                        Convert.ToString(row[QlmTableColumnNames.Id]),
                        Convert.ToString(row[QlmTableColumnNames.CommentField3]),
                        Convert.ToString(row[QlmTableColumnNames.CommentField4]),
                        Convert.ToString(row[QlmTableColumnNames.CommentField5]),
                        Convert.ToString(row[QlmTableColumnNames.OrderNumber]),
                        Convert.ToString(row[QlmTableColumnNames.Address1]),
                        Convert.ToString(row[QlmTableColumnNames.Address2]),
                        Convert.ToString(row[QlmTableColumnNames.City]),
                        Convert.ToString(row[QlmTableColumnNames.State]),
                        Convert.ToString(row[QlmTableColumnNames.Zip]),
                        supportEntryKeyExchange, allowUpdates, numberTrialDays,
                        nextFollowupEmail, phone, prefix, suffix);

                    ((QlmCustomerInfo)customerInfo).InternalNotes = internalNotes;
                    ((QlmCustomerInfo)customerInfo).PurchaseDetails = purchaseDetails;

                    // Each date has its own try here, so a non-DateTime value in one column leaves
                    // just that date unset while the others are still read.
                    try
                    {
                        if (row[QlmTableColumnNames.ExpirationDate] != DBNull.Value)
                            customerInfo.ExpirationDate =
                                (DateTime)row[QlmTableColumnNames.ExpirationDate];
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (row[QlmTableColumnNames.CreationDate] != DBNull.Value)
                            customerInfo.CreationDate =
                                (DateTime)row[QlmTableColumnNames.CreationDate];
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (row[QlmTableColumnNames.NextFollowupDate] != DBNull.Value)
                            customerInfo.NextFollowupDate =
                                (DateTime)row[QlmTableColumnNames.NextFollowupDate];
                    }
                    catch
                    {
                    }
                }
            }

            // Null unless a first row was found; the response text gathered above is not passed
            // back.
            return customerInfo;
        }

        #endregion
    }
}
