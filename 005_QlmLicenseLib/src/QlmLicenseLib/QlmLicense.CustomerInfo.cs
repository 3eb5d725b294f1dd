/*
 * Looks up customer, order and user data on a license server and turns the dataset text it returns
 * into customer objects, raw rows or a single string. GetCustomerInfo, GetOrder and GetUserData
 * follow the same path: start the license session, bind the service URL, encrypt an XML or key
 * payload with the shared wsUtils helper, then send it either through a cloud web portal fetcher
 * or through a SOAP client from ServiceClientFactory, as IsCloudWebportalMode decides.
 * GetCustomersInfoEx instead gets a ready DataSet from CustomerSearchClient.Search. Only the first
 * table of each dataset is read. Optional columns are read inside empty catch blocks, so a missing
 * or badly typed value falls back to a default instead of failing the lookup.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.ServiceModel;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Searches customers by a field, an operator and a value, and builds one QlmCustomerInfo
        /// for each row of the first table. It returns null when the search gives no dataset, no
        /// table or no rows. Otherwise the array length equals the row count. A row whose
        /// conversion throws before its slot is filled leaves that slot null, because j still
        /// advances after the outer catch, so callers must expect null entries.
        /// </summary>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            var result = string.Empty;
            IQlmCustomerInfo[] customers = null;
            var ds = CustomerSearchClient.Search(this, webServiceUrl, fieldName, fieldOperator, fieldValue, ref result);

            // Every level is checked before indexing, so an empty search result returns null
            // rather than an empty array.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                var cnt = ds.Tables[0].Rows.Count;
                if (cnt > 0)
                {
                    var j = 0;
                    // The array is sized to the row count up front, so index j always matches the
                    // row's position even when a row fails.
                    customers = new QlmCustomerInfo[cnt];
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        try
                        {
                            bool isCloudServer = false;
                            try
                            {
                                // Convert.ToBoolean throws on DBNull, on a missing column or on
                                // text such as "yes"; the empty catch then leaves false.
                                isCloudServer = Convert.ToBoolean(row["EcommerceFetured"]);
                            }
                            catch
                            {
                            }
                            bool isPartner = false;
                            try
                            {
                                isPartner = Convert.ToBoolean(row["ECInternal"]);
                            }
                            catch
                            {
                            }
                            string firstname = string.Empty;
                            try
                            {
                                // For a DBNull value the first check sets "", and the second check
                                // still passes because DBNull.Value is not null;
                                // Convert.ToString(DBNull.Value) gives an empty string, so the
                                // result is empty either way. A missing column throws from IsNull
                                // and is caught, leaving the empty default.
                                if (row.IsNull("FirstName")) firstname = "";
                                if ((row["FirstName"] != null))
                                {
                                    firstname = Convert.ToString(row["FirstName"]);
                                }
                            }
                            catch
                            {
                            }
                            string lastname = string.Empty;
                            try
                            {
                                if (row.IsNull("LastName")) lastname = "";
                                if ((row["LastName"] != null))
                                {
                                    lastname = Convert.ToString(row["LastName"]);
                                }
                            }
                            catch
                            {
                            }
                            // -1 survives only when CountryID is null or missing. A non-numeric
                            // value such as "abc" makes TryParse fail and write 0, so idCountry
                            // ends as 0, not -1.
                            var idCountry = -1;
                            try
                            {
                                if (!row.IsNull("CountryID"))
                                {
                                    Int32.TryParse(Convert.ToString(row["CountryID"]), out idCountry);
                                }
                            }
                            catch
                            {
                            }
                            string address = string.Empty;
                            try
                            {
                                if (row.IsNull("Address")) address = "";
                                if ((row["Address"] != null))
                                {
                                    address = Convert.ToString(row["Address"]);
                                }
                            }
                            catch
                            {

                            }
                            string city = string.Empty;
                            try
                            {
                                if (row.IsNull("City")) city = "";
                                if ((row["City"] != null))
                                {
                                    city = Convert.ToString(row["City"]);
                                }
                            }
                            catch
                            {

                            }
                            string state = string.Empty;
                            try
                            {
                                if (row.IsNull("State")) state = "";
                                if ((row["State"] != null))
                                {
                                    state = Convert.ToString(row["State"]);
                                }
                            }
                            catch
                            {

                            }
                            string zipCode = string.Empty;
                            try
                            {
                                if (row.IsNull("ZIPCode")) zipCode = "";
                                if ((row["ZIPCode"] != null))
                                {
                                    zipCode = Convert.ToString(row["ZIPCode"]);
                                }
                            }
                            catch
                            {

                            }
                            // The required columns are read with no per-field guard. A missing
                            // column throws, the outer catch swallows it and this row's slot stays
                            // null. A DBNull value converts to an empty string.
                            var customerinfo = new QlmCustomerInfo(Convert.ToString(row["CustomerID"]),
                                                                                    Convert.ToString(row["Name"]),
                                                                                    Convert.ToString(row["Company"]),
                                                                                    Convert.ToString(row["Email"]),
                                                                                    Convert.ToString(row["Phone"]),
                                                                                    Convert.ToString(row["Fax"]),
                                                                                    Convert.ToString(row["URL"]),
                                                                                    Convert.ToString(row["Notes"]),
                                                                                    Convert.ToString(row["Userfield1"]),
                                                                                    Convert.ToString(row["Userfield2"]),
                                                                                    Convert.ToString(row["Userfield3"]),
                                                                                    Convert.ToString(row["Userfield4"]),
                                                                                    Convert.ToString(row["Userfield5"]),
                                                                                    Convert.ToString(row["Userfield6"]),
                                                                                    Convert.ToString(row["Userfield7"]),
                                                                                    Convert.ToString(row["Userfield8"]),
                                                                                    isCloudServer, isPartner, idCountry, address, city, state, zipCode);

                            // The customer is stored before the names and dates are set, so a
                            // later failure still leaves it in the array with those fields unset.
                            customers[j] = customerinfo;
                            // The names are not passed to the constructor; they are set on the
                            // object that CustomerConsentMapper.Map returns for this customer.
                            CustomerConsentMapper.Map(customers[j]).LastName = lastname;
                            CustomerConsentMapper.Map(customers[j]).FirstName = firstname;

                            // The cast needs a real DateTime value. Any other type throws, and the
                            // outer catch then skips every date field after the failing one for
                            // this row.
                            if (!row.IsNull("DateCreated"))
                            {
                                customers[j].DateCreated = (DateTime)row["DateCreated"];
                            }

                            if (!row.IsNull("DateEdited"))
                            {
                                customers[j].DateEdited = (DateTime)row["DateEdited"];
                            }

                            if (!row.IsNull("LastLogin"))
                            {
                                customers[j].LastLogin = (DateTime)row["LastLogin"];
                            }
                        }
                        catch
                        {
                        }
                        // j is incremented outside the try, so a failed row does not shift later
                        // customers into the wrong slots.
                        ++j;
                    }
                }
            }
            return customers;
        }

        /// <summary>
        ///     Retrieve customer information for a specific activation key.
        /// </summary>
        /// <param name="webServiceUrl">Specify the URL of the QLM Web Portal or Web Service.</param>
		/// <param name="activationKey">Specify an activation key.</param>
        /// <returns>
        ///     An instance of <see cref="IQlmCustomerInfo">IQlmCustomerInfo</see> interface.
        /// </returns>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            // res stays null unless the parsed dataset has at least one row.
            IQlmCustomerInfo res = null;
            var licsData = string.Empty;
            var result = string.Empty;
            // The session is started and the URL bound before any payload is built, the same order
            // GetOrder and GetUserData use.
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.SetUrl(this, webServiceUrl);
            DataSet ds = null;
	           // All whitespace is stripped, so " ABC-DEF \n" becomes "ABC-DEF". A null key throws
	           // ArgumentNullException from Regex.Replace before the try is entered.
	           activationKey = Regex.Replace(activationKey, @"\s+", "");
            try
            {
                // Two payloads are encrypted with the same computer key and encoding: the bare key
                // for the first SOAP request, and a query string from the resources for the cloud
                // path and the SOAP fallback.
                var encryptedActivationKey = ActivationKeyEncryptor.Encrypt(wsUtils, activationKey,
                                                                            ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                var encryptedQuery = ActivationKeyEncryptor.Encrypt(wsUtils, StringResourceLookup.GetString(88589),
                                                                    ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);
                // The search field and delimiter come from string resources; searchValue puts the
                // delimiter on both sides of the cleaned key.
                var searchField = StringResourceLookup.GetString(88603);
                var delimiter = StringResourceLookup.GetString(88587);
                var searchValue = string.Concat(delimiter, activationKey, delimiter);

                // In cloud web portal mode a single fetch runs, and the dataset text arrives in
                // licsData by ref; the SOAP branch is skipped.
                if (ServiceAvailabilityChecker.IsCloudWebportalMode(this, webServiceUrl))
                {
                    result = CustomerRecordFetcher.Fetch(this, ServiceEndpointResolver.Resolve(this, webServiceUrl),
                                                         encryptedQuery, searchField, searchValue, ref licsData);
                }
                else
                {
                    // licsData is still empty when it is passed into the SOAP request.
                    var service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    var request = SoapAuthBuilder.Build(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licsData);
                    try
                    {
                        var response = SoapResultReader.Read(SoapRequestFactory.Send(service, request));
                        result = response.result;
                        licsData = response.dataSet;
                    }
                    catch (AggregateException e)
                    {
                        // Only an AggregateException whose HRESULT equals this one value triggers
                        // the query-based retry. Any other HRESULT is swallowed, leaving result
                        // and licsData empty, so the method returns null.
                        var errorCode = Marshal.GetHRForException(e);
                        if (errorCode == -2146233088)
                        {
                            try
                            {
                                // The fallback sends the same encrypted query, field and delimited
                                // value that the cloud path uses, over the SOAP client already
                                // built.
                                var fallbackRequest = CustomerRequestBuilder.Build(QlmWebServiceUtils.soapExtension, encryptedQuery,
                                                                                   searchField, searchValue, licsData);
                                var fallbackResponse = CustomerResponseReader.Read(CustomerRequestFactory.Send(service, fallbackRequest));
                                result = fallbackResponse.result;
                                licsData = fallbackResponse.dataSet;
                            }
                            catch (Exception ex)
                            {
                                // If the fallback fails, the formatted error goes into result and
                                // licsData stays empty, so no customer is built.
                                result = ErrorInfoFormatter.Format(ErrorContextProvider.GetContext(), ex, webServiceUrl);
                            }
                        }
                    }
                }
            }
            catch (WebException wex)
            {
                // Create the appropriate error message for 
                // the WebException.
                result = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            // After any handled failure licsData is empty here. Only WebException and the one
            // AggregateException case are handled; any other exception propagates to the caller.
            ds = DataSetParser.Parse(licsData);
            if (ds != null && ds.Tables.Count > 0)
            {
                var cnt = ds.Tables[0].Rows.Count;
                if (cnt > 0)
                {
                    // Only the first row is used, even if the query matched several.
                    var row = ds.Tables[0].Rows[0];
                    bool isCloudServer = false;
                    try
                    {
                        isCloudServer = Convert.ToBoolean(row["EcommerceFetured"]);
                    }
                    catch
                    {
                    }
                    bool isPartner = false;
                    try
                    {
                        isPartner = Convert.ToBoolean(row["ECInternal"]);
                    }
                    catch
                    {
                    }

                    // Here the null check is inverted, so a DBNull value skips the conversion and
                    // keeps the empty default.
                    string firstname = string.Empty;
                    try
                    {
                        if (!row.IsNull("FirstName"))
                        {
                            firstname = Convert.ToString(row["FirstName"]);
                        }
                    }
                    catch
                    {
                    }

                    string lastname = string.Empty;
                    try
                    {
                        if (!row.IsNull("LastName"))
                        {
                            lastname = Convert.ToString(row["LastName"]);
                        }
                    }
                    catch
                    {
                    }

                    var idCountry = -1;
                    try
                    {
                        if (!row.IsNull("CountryID"))
                        {
                            // As in the search method, a non-numeric CountryID leaves 0 rather
                            // than -1.
                            Int32.TryParse(Convert.ToString(row["CountryID"]), out idCountry);
                        }
                    }
                    catch
                    {
                    }

                    string address = string.Empty;
                    try
                    {
                        if (!row.IsNull("Address"))
                        {
                            address = Convert.ToString(row["Address"]);
                        }
                    }
                    catch
                    {
                    }

                    string city = string.Empty;
                    try
                    {
                        if (!row.IsNull("City"))
                        {
                            city = Convert.ToString(row["City"]);
                        }
                    }
                    catch
                    {
                    }

                    string state = string.Empty;
                    try
                    {
                        if (!row.IsNull("State"))
                        {
                            state = Convert.ToString(row["State"]);
                        }
                    }
                    catch
                    {
                    }

                    string zipCode = string.Empty;
                    try
                    {
                        if (!row.IsNull("ZIPCode"))
                        {
                            zipCode = Convert.ToString(row["ZIPCode"]);
                        }
                    }
                    catch
                    {
                    }

                    // No try surrounds these reads, so a missing required column throws out of
                    // this method instead of being skipped.
                    res = new QlmCustomerInfo(Convert.ToString(row["CustomerID"]),
                                                        Convert.ToString(row["Name"]),
                                                        Convert.ToString(row["Company"]),
                                                        Convert.ToString(row["Email"]),
                                                        Convert.ToString(row["Phone"]),
                                                        Convert.ToString(row["Fax"]),
                                                        Convert.ToString(row["URL"]),
                                                        Convert.ToString(row["Notes"]),
                                                        Convert.ToString(row["Userfield1"]),
                                                        Convert.ToString(row["Userfield2"]),
                                                        Convert.ToString(row["Userfield3"]),
                                                        Convert.ToString(row["Userfield4"]),
                                                        Convert.ToString(row["Userfield5"]),
                                                        Convert.ToString(row["Userfield6"]),
                                                        Convert.ToString(row["Userfield7"]),
                                                        Convert.ToString(row["Userfield8"]),
                                                         isCloudServer, isPartner, idCountry, address, city, state, zipCode);

                    // The names are set through the mapped object, as in GetCustomersInfoEx.
                    CustomerConsentMapper.Map(res).LastName = lastname;
                    CustomerConsentMapper.Map(res).FirstName = firstname;

                    // Each date field has its own try, so one bad cast does not stop the others
                    // from being set, unlike the single outer catch in GetCustomersInfoEx.
                    try
                    {
                        if (!row.IsNull("DateCreated"))
                        {
                            res.DateCreated = (DateTime)row["DateCreated"];
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!row.IsNull("DateEdited"))
                        {
                            res.DateEdited = (DateTime)row["DateEdited"];
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!row.IsNull("LastLogin"))
                        {
                            res.LastLogin = (DateTime)row["LastLogin"];
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Fetches the rows of an order by its ID. The out parameter carries the server reply or a
        /// formatted WebException message. Rows are returned only when that reply parses as a
        /// license response and the first table has rows; otherwise the method returns null.
        /// </summary>
        public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
        {
            // response is set first, so it is never left unassigned even when the request fails.
            response = string.Empty;
            DataRowCollection rows = null;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.SetUrl(this, webServiceUrl);
            var result = string.Empty;
            try
            {
                // The order ID goes inside a fixed XML wrapper, so "1234" becomes
                // "<GetOrder><OrderID>1234</OrderID></GetOrder>". It is encrypted with the key
                // from KeyEncodingProvider, not the ComputerKeyProvider key used by the other two
                // methods.
                var toEncrypt = string.Concat(@"<GetOrder><OrderID>", orderID,
                                                           @"</OrderID></GetOrder>");
                var encryptedOrder = ActivationKeyEncryptor.Encrypt(wsUtils, toEncrypt, KeyEncodingProvider.GetKey(wsUtils),
                                                                    encryptionEncoding);
                if (ServiceAvailabilityChecker.IsCloudWebportalMode(this, webServiceUrl))
                {
                    // Here the roles swap compared with GetCustomerInfo: the fetch's return value
                    // is the reply text, and the dataset text arrives in result by ref.
                    response = OrderResponseReader.Fetch(this, ServiceEndpointResolver.Resolve(this, webServiceUrl), encryptedOrder, ref result);
                }
                else
                {
                    var service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // result is still empty when passed into the SOAP request, and is replaced by
                    // the dataset text from the reply.
                    var request = OrderRequestBuilder.Build(encryptedOrder, result);
                    var value = OrderResultReader.Read(OrderRequestFactory.Send(service, request));
                    response = value.result;
                    result = value.dataSet;
                }
            }
            catch (WebException wex)
            {
                // Create the appropriate error message for 
                // the WebException.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }
            // A fresh license object and an empty string are passed by ref so that TryParse can
            // fill them while checking the reply.
            ILicenseInfo license1 = LicenseInfoFactory.Create();
            var processedResponse = string.Empty;
            // The dataset is parsed only when TryParse accepts the reply, so a reply it rejects
            // returns null even if dataset text arrived.
            if (LicenseResponseParser.TryParse(this, response, ref license1, ref processedResponse))
            {
                var ds = DataSetParser.Parse(result);
                if (ds != null)
                {
                    var cnt = ds.Tables[0].Rows.Count;
                    if (cnt > 0)
                    {
                        // The collection belongs to the first table of the parsed DataSet, and no
                        // copy is made.
                        rows = ds.Tables[0].Rows;
                    }
                }
            }
            return rows;
        }

        /// <summary>
        /// Returns the QlmData value from the first row of the user data stored for an activation
        /// key. The out parameter carries the server reply or a formatted WebException message. The
        /// method returns an empty string when no row comes back or the column cannot be read.
        /// </summary>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            LicenseSessionStarter.Start(this);
            ServiceUrlBinder.SetUrl(this, webServiceUrl);
            var result = string.Empty;
            // Whitespace is removed before StringNormalizer runs, so the normalizer always sees a
            // key with no spaces or line breaks. A null key throws here.
            activationKey = Regex.Replace(activationKey, @"\s+", "");
            activationKey = StringNormalizer.Normalize(activationKey);
            var licsData = string.Empty;

            try
            {
                // The cleaned key is wrapped in XML, e.g. "ABC" becomes
                // "<GetUserData><ActivationKey>ABC</ActivationKey></GetUserData>", and the whole
                // document is encrypted.
                var toEncrypt = string.Format(@"<GetUserData><ActivationKey>{0}</ActivationKey></GetUserData>", activationKey);
                var encryptedActivationKey = ActivationKeyEncryptor.Encrypt(wsUtils, toEncrypt,
                                                                            ComputerKeyProvider.GetKey(wsUtils), encryptionEncoding);

                if (ServiceAvailabilityChecker.IsCloudWebportalMode(this, webServiceUrl))
                {
                    // In cloud mode the reply text is the return value and the dataset text
                    // arrives in licsData by ref.
                    response = UserDataResponseReader.Fetch(this, ServiceEndpointResolver.Resolve(this, webServiceUrl),
                                                            encryptedActivationKey, ref licsData);
                }
                else
                {
                    var service = ServiceClientFactory.Create(this, webServiceUrl, ServiceConfigProvider.GetConfig(this), enableSoapExtension);
                    // licsData is empty when passed into the request and is replaced by the
                    // dataset text from the SOAP reply.
                    var request = UserDataRequestBuilder.Build(QlmWebServiceUtils.soapExtension, encryptedActivationKey, licsData);
                    var value = UserDataResultReader.Read(UserDataRequestFactory.Send(service, request));
                    response = value.result;
                    licsData = value.dataSet;
                }
            }
            catch (WebException wex)
            {
                // Create the appropriate error message for 
                // the WebException.
                response = ErrorMessageBuilder.Build(this, ErrorContextProvider.GetContext(), wex, webServiceUrl);
            }

            // Each level is checked in turn, so a missing dataset, table or row falls through and
            // returns the empty result.
            var ds = DataSetParser.Parse(licsData);
            if (ds != null)
            {
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        var row = ds.Tables[0].Rows[0];
                        if (row != null)
                        {
                            try
                            {
                                // A missing QlmData column throws and returns an empty string; a
                                // DBNull value converts to an empty string too.
                                result = Convert.ToString(row["QlmData"]);
                            }
                            catch
                            {
                                return string.Empty;
                            }
                        }
                    }
                }
            }
            // result starts empty, so a reply with no rows returns an empty string, never null.
            return result;
        }
    }
}
