/*
 * Queries the product activation service for customer records, orders and per-key user data, and
 * turns the XML data sets it returns into customer objects, raw rows or a string. Each method that
 * calls the service itself first runs PrepareWebServiceCall and then SetWebServiceUrl. It encrypts
 * its search value with the shared wsUtils helper and encryptionEncoding, then picks a REST helper
 * or a SOAP client depending on IsRestWebService. The reply's dataSet XML is parsed by
 * GetDataSetFromXmlString, and only its first table is read. A WebException becomes error text in
 * response rather than being thrown, and bad or missing optional columns fall back to defaults.
 */
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security;
using System;
using System.Web;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Data;
using System.Management;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense Members

        /// <summary>
        /// Gets customer info from the product activation service based on field searches
        /// </summary>
        /// <param name="webServiceUrl">the product activation service URL</param>
        /// <param name="fieldName">The field to search in order to retrieve customer data</param>
        /// <param name="fieldOperator">the search operator to use on the search</param>
        /// <param name="fieldValue">the search value to use to match the search</param>
        /// <returns></returns>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            // Stays null when the search yields no data set, no tables or an empty first table, so
            // callers must handle null as well as an array.
            IQlmCustomerInfo[] customersInfo = null;

            string response = string.Empty;

            // GetCustomer does the service call and fills response by ref; the result here depends
            // only on the returned data set.
            System.Data.DataSet ds = GetCustomer(webServiceUrl, fieldName, fieldOperator, fieldValue, ref response);

            if (ds != null && ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                {
                    int i = 0;

                    // Sized to the row count up front. A row whose conversion throws before it is
                    // stored leaves its slot null, so the array may mix null and filled entries.
                    customersInfo = new QlmCustomerInfo[ds.Tables[0].Rows.Count];

                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // One row's work sits inside this try so a bad row is skipped instead of
                        // ending the loop. Columns such as guid, orderID or key are read without
                        // guards; if one is absent the indexer throws and the slot stays null.
                        try
                        {
                            bool active = false;

                            // Convert.ToBoolean on a string accepts only true or false in any
                            // letter case. A value such as 1 throws, the empty catch absorbs it,
                            // and active stays false.
                            try { active = Convert.ToBoolean(dr["active"].ToString()); }
                            catch { }

                            bool blocked = false;

                            try { blocked = Convert.ToBoolean(dr["blocked"].ToString()); }
                            catch { }

                            string businessName = string.Empty;

                            // A null value or a missing column (IsNull throws and the empty catch
                            // absorbs it) leaves the empty string; the other optional text columns
                            // follow the same pattern.
                            try { if (!dr.IsNull("businessName")) businessName = dr["businessName"].ToString(); }
                            catch { }

                            string email = string.Empty;

                            try { if (!dr.IsNull("email")) email = dr["email"].ToString(); }
                            catch { }

                            int id = -1;

                            // id stays -1 only when the column is null or missing. For non-numeric
                            // text such as abc, TryParse still writes 0 into id, so callers then
                            // see 0.
                            try { if (!dr.IsNull("id")) int.TryParse(dr["id"].ToString(), out id); }
                            catch { }

                            string country = string.Empty;

                            try { if (!dr.IsNull("country")) country = dr["country"].ToString(); }
                            catch { }

                            string industry = string.Empty;

                            try { if (!dr.IsNull("industry")) industry = dr["industry"].ToString(); }
                            catch { }

                            string firstName = string.Empty;

                            try { if (!dr.IsNull("firstName")) firstName = dr["firstName"].ToString(); }
                            catch { }

                            string lastName = string.Empty;

                            try { if (!dr.IsNull("lastName")) lastName = dr["lastName"].ToString(); }
                            catch { }

                            // Columns passed straight to the constructor go through ToString, so a
                            // DBNull value arrives as an empty string.
                            QlmCustomerInfo customerInfo =
                                new QlmCustomerInfo(dr["guid"].ToString(),
                                                         dr["orderID"].ToString(),
                                                         dr["keyGuid"].ToString(),
                                                         dr["key"].ToString(),
                                                         dr["productGuid"].ToString(),
                                                         dr["productName"].ToString(),
                                                         dr["typeGuid"].ToString(),
                                                         dr["typeName"].ToString(),
                                                         dr["userGuid"].ToString(),
                                                         dr["address"].ToString(),
                                                         dr["city"].ToString(),
                                                         dr["state"].ToString(),
                                                         dr["countryState"].ToString(),
                                                         dr["zip"].ToString(),
                                                         dr["notes"].ToString(),
                                                         dr["phone"].ToString(),
                                                         active,
                                                         blocked,
                                                         id,
                                                                 country,
                                                                 industry,
                                                                 firstName,
                                                                 lastName);

                            // Stored before email, name and dates are set, so if a later date cast
                            // fails the entry stays in the array with those fields at their
                            // defaults.
                            customersInfo[i] = customerInfo;

                            // Email and business name go onto the nested Customer object rather
                            // than through the constructor.
                            customersInfo[i].Customer.Email = email;

                            customersInfo[i].Customer.Name = businessName;

                            // createdOn maps to ActivationDate, updatedOn to ExpirationDate and
                            // lastModified to LastUpdateDate. Each cast unboxes and throws if the
                            // value is not a DateTime, which jumps to the row catch and skips the
                            // remaining dates.
                            if (!dr.IsNull("createdOn"))
                                customersInfo[i].ActivationDate = (DateTime)dr["createdOn"];

                            if (!dr.IsNull("updatedOn"))
                                customersInfo[i].ExpirationDate = (DateTime)dr["updatedOn"];

                            if (!dr.IsNull("lastModified"))
                                customersInfo[i].LastUpdateDate = (DateTime)dr["lastModified"];
                        }

                        catch { }
                        // Incremented outside the try so every row keeps its own slot whether or
                        // not its conversion succeeded.
                        i++;
                    }
                }

            return customersInfo;
        }

        /// <summary>
        /// Gets customer info from the product activation service
        /// </summary>
        /// <param name="webServiceUrl">the product activation service URL</param>
        /// <param name="activationKey">the customer activation key</param>
        /// <returns></returns>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            string response = string.Empty;

            // Returned as null when no row comes back, including after an error that was absorbed
            // below.
            IQlmCustomerInfo customerInfo = null;

            PrepareWebServiceCall();

            SetWebServiceUrl(webServiceUrl);

            System.Data.DataSet ds = null;

            string dataSet = string.Empty;

            // Dashes are removed before encryption and before the signature is built, so
            // ABCD-EFGH-IJKL is sent as ABCDEFGHIJKL. A null key throws here, outside any try.
            activationKey = activationKey.Replace("-", "");

            try
            {
                // The encrypted key is used only by the current SOAP request. The REST call and
                // the legacy SOAP request send the encrypted word software, the key field name and
                // the braced signature instead.
                string activationKeyEnc = wsUtils.Encrypt(activationKey, wsUtils.EncryptionKey, encryptionEncoding);

                string softwareEnc = wsUtils.Encrypt("software", wsUtils.EncryptionKey, encryptionEncoding);

                string searchField = "key";

                // Key ABCD1234 becomes {ABCD1234{ as the search value for the key field.
                string signature = "{" + activationKey + "{";

                // REST calls go to the URL from GetRestServiceUrl; otherwise CreateQlmService
                // builds a SOAP client with the configured timeout.
                if (IsRestWebService(webServiceUrl))
                {
                    response = GetCustomerInfoWeb(GetRestServiceUrl(webServiceUrl), softwareEnc, searchField, signature, ref dataSet);
                }

                else
                {
                    QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);

                    QlmAspService.GetCustomerInfoFromActivationKeyRequest request = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, activationKeyEnc, dataSet);

                    try
                    {
                        // Result blocks until the asynchronous call ends and wraps any failure in
                        // an AggregateException, which is why the catch below targets that type.
                        QlmAspService.GetCustomerInfoFromActivationKeyResponse customerInfoResponse = service.GetCustomerInfoFromActivationKeyAsync(request).Result;

                        response = customerInfoResponse.result;

                        dataSet = customerInfoResponse.dataSet;
                    }
                    catch (System.AggregateException e)
                    {
                        // legacy web service, try the older version.
                        int result = System.Runtime.InteropServices.Marshal.GetHRForException(e);
                        // Only an exception reporting this exact HRESULT triggers a retry with the
                        // older GetCustomerInfo operation on the same client. Any other
                        // AggregateException is absorbed here, leaving response and dataSet empty.
                        if (result == -2146233088)
                        {
                            try
                            {
                                QlmAspService.GetCustomerInfoRequest legacyAPIrequest =
                                    new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, softwareEnc, searchField, signature, dataSet);

                                QlmAspService.GetCustomerInfoResponse customerInfoResponse = service.GetCustomerInfoAsync(legacyAPIrequest).Result;

                                response = customerInfoResponse.result;
                                dataSet = customerInfoResponse.dataSet;
                            }
                            catch (Exception ex)
                            {
                                // A failure of the fallback call is reported by formatting the
                                // exception and URL into response, not by throwing.
                                response = string.Format(GetConnectionErrorMessage(), ex, webServiceUrl);
                            }
                        }
                    }

                }
            }
            catch (WebException exc)
            {
                // A WebException raised inside the outer try becomes an error message in response
                // instead of propagating.
                response = FormatConnectionError(GetConnectionErrorMessage(), exc, webServiceUrl);
            }

            // Parsing runs on every path; after an error dataSet is still the empty string it
            // started as.
            ds = QlmLicense.GetDataSetFromXmlString(dataSet);

            if (ds != null && ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used even when several match; GetCustomersInfoEx
                    // returns every row.
                    DataRow dr = ds.Tables[0].Rows[0];

                    bool active = false;

                    try { active = Convert.ToBoolean(dr["active"].ToString()); }
                    catch { }

                    bool blocked = false;

                    try { blocked = Convert.ToBoolean(dr["blocked"].ToString()); }
                    catch { }

                    string businessName = string.Empty;

                    try { if (!dr.IsNull("businessName")) businessName = dr["businessName"].ToString(); }
                    catch { }

                    string email = string.Empty;

                    try { if (!dr.IsNull("email")) email = dr["email"].ToString(); }
                    catch { }

                    int id = -1;

                    try { if (!dr.IsNull("id")) int.TryParse(dr["id"].ToString(), out id); }
                    catch { }

                    string country = string.Empty;

                    try { if (!dr.IsNull("country")) country = dr["country"].ToString(); }
                    catch { }

                    string industry = string.Empty;

                    try { if (!dr.IsNull("industry")) industry = dr["industry"].ToString(); }
                    catch { }

                    string firstName = string.Empty;

                    try { if (!dr.IsNull("firstName")) firstName = dr["firstName"].ToString(); }
                    catch { }

                    string lastName = string.Empty;

                    try { if (!dr.IsNull("lastName")) lastName = dr["lastName"].ToString(); }
                    catch { }

                    customerInfo = new QlmCustomerInfo(dr["guid"].ToString(),
                                                     dr["orderID"].ToString(),
                                                     dr["keyGuid"].ToString(),
                                                     dr["key"].ToString(),
                                                     dr["productGuid"].ToString(),
                                                     dr["productName"].ToString(),
                                                     dr["typeGuid"].ToString(),
                                                     dr["typeName"].ToString(),
                                                     dr["userGuid"].ToString(),
                                                     dr["address"].ToString(),
                                                     dr["city"].ToString(),
                                                     dr["state"].ToString(),
                                                     dr["countryState"].ToString(),
                                                     dr["zip"].ToString(),
                                                     dr["notes"].ToString(),
                                                     dr["phone"].ToString(),
                                                     active,
                                                     blocked,
                                                     id,
                                                             country,
                                                             industry,
                                                             firstName,
                                                             lastName);

                    customerInfo.Customer.Email = email;

                    customerInfo.Customer.Name = businessName;

                    // Unlike GetCustomersInfoEx, each date has its own try, so a bad createdOn
                    // value does not stop updatedOn or lastModified from being read.
                    try
                    {
                        if (!dr.IsNull("createdOn"))
                            customerInfo.ActivationDate = (DateTime)dr["createdOn"];
                    }
                    catch { }

                    try
                    {
                        if (!dr.IsNull("updatedOn"))
                            customerInfo.ExpirationDate = (DateTime)dr["updatedOn"];
                    }
                    catch { }

                    try
                    {
                        if (!dr.IsNull("lastModified"))
                            customerInfo.LastUpdateDate = (DateTime)dr["lastModified"];
                    }
                    catch { }
                }

            return customerInfo;
        }

        /// <summary>
        /// Gets an order from the product activation service
        /// </summary>
        /// <param name="webServiceUrl">the product activation service URL</param>
        /// <param name="orderID">the customer order id</param>
        /// <param name="response">the response received from the service</param>
        /// <returns></returns>
        public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
        {
            // Out parameters must be assigned on every path, so this is set first.
            response = string.Empty;

            // Stays null unless the response passes the signature check and the first table has
            // rows.
            DataRowCollection row = null;

            PrepareWebServiceCall();

            SetWebServiceUrl(webServiceUrl);

            string dataSet = string.Empty;

            try
            {
                // Order 12345 is sent as {12345}, encrypted with OrderEncryptionKey rather than
                // the EncryptionKey used for activation-key lookups.
                string orderFilter = "{" + orderID + "}";

                string orderIDEnc = wsUtils.Encrypt(orderFilter, wsUtils.OrderEncryptionKey, encryptionEncoding);

                if (IsRestWebService(webServiceUrl))
                {
                    response = GetOrderIDWeb(GetRestServiceUrl(webServiceUrl), orderIDEnc, ref dataSet);
                }

                else
                {
                    QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);

                    QlmAspService.GetOrderRequest request = new QlmAspService.GetOrderRequest(orderIDEnc, dataSet);

                    // Failures of this blocking call surface as AggregateException, which the
                    // WebException handler below does not catch, so they reach the caller.
                    QlmAspService.GetOrderResponse orderResponse = service.GetOrderAsync(request).Result;

                    dataSet = orderResponse.dataSet;
                    response = orderResponse.result;
                }
            }
            catch (WebException exc)
            {
                response = FormatConnectionError(GetConnectionErrorMessage(), exc, webServiceUrl);
            }

            // IsValidSignature fills these by ref; which rows are returned depends only on its
            // boolean result.
            ILicenseInfo licenseInfo = new LicenseInfo();
            string signature = string.Empty;

            // The data set is parsed only when the service's response passes IsValidSignature.
            if (IsValidSignature(response, ref licenseInfo, ref signature))
            {
                System.Data.DataSet ds = GetDataSetFromXmlString(dataSet);

                // The whole Rows collection of the first table is returned, so callers index rows
                // and columns themselves.
                if (ds != null && ds.Tables[0].Rows.Count > 0)
                    if (ds.Tables[0].Rows[0].Table.Rows.Count > 0)
                        row = ds.Tables[0].Rows;
            }

            return row;
        }

        /// <summary>
        /// Retrieves developer/customer data encrypted in the activation key
        /// </summary>
        /// <param name="webServiceUrl">the product activation service URL</param>
        /// <param name="activationKey">the activation key</param>
        /// <param name="response">the response received from the service</param>
        /// <returns></returns>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            // Set up front so the out parameter holds a value on every path.
            response = string.Empty;

            PrepareWebServiceCall();

            SetWebServiceUrl(webServiceUrl);

            string userData = string.Empty;

            // Dashes are stripped and surrounding whitespace trimmed, so " ABCD-EFGH " becomes
            // ABCDEFGH before encryption.
            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();

            string dataSet = string.Empty;

            try
            {
                // The filter has the form key=ABCDEFGH. Unlike GetCustomerInfo, the same encrypted
                // filter is sent on both the REST and SOAP paths.
                string activationKeyFilter = string.Format("key={0}", activationKey);

                string activationKeyEnc = wsUtils.Encrypt(activationKeyFilter, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsRestWebService(webServiceUrl))
                {
                    response = GetUserDataWeb(GetRestServiceUrl(webServiceUrl), activationKeyEnc, ref dataSet);
                }

                else
                {
                    QlmWebService.QlmService service = CreateQlmService(webServiceUrl, GetWebServiceTimeout(), enableSoapExtension);

                    QlmAspService.GetUserDataRequest request = new QlmAspService.GetUserDataRequest(QlmWebServiceUtils.soapExtension, activationKeyEnc, dataSet);

                    // As in GetOrder, a SOAP failure arrives wrapped in AggregateException and
                    // passes the WebException handler to the caller.
                    QlmAspService.GetUserDataResponse userDataResponse = service.GetUserDataAsync(request).Result;

                    response = userDataResponse.result;
                    dataSet = userDataResponse.dataSet;
                }
            }
            catch (WebException exc)
            {
                response = FormatConnectionError(GetConnectionErrorMessage(), exc, webServiceUrl);
            }

            System.Data.DataSet ds = GetDataSetFromXmlString(dataSet);

            if (ds != null && ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // This resolves to the first row of the first table.
                    DataRow userDataRow = ds.Tables[0].Rows[0].Table.Rows[0];

                    if (userDataRow != null)
                        try
                        {
                            // If the row has no data column the indexer throws and userData stays
                            // empty; a DBNull value also yields an empty string.
                            userData = userDataRow["data"].ToString();
                        }
                        catch { }
                }

            // An empty string is returned both when no data exists and when the call failed;
            // callers need response to tell these apart.
            return userData;
        }

        #endregion
    }
}
