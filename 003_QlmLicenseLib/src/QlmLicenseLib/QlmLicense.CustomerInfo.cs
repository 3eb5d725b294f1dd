using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Net;
using System.Windows.Forms;
using System.Management;

using QlmLicenseLib.QlmWebService;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Retrieves details about your registered customers.
        /// </summary>
        /// <param name="webServiceUrl">
        /// An absolute URL (with query params) to the QLM Web Service used for validation.
        /// </param>
        /// <returns>
        /// Returns the organization's customers detail in the form of a dataset 
        /// (or null if the call failed).
        /// </returns>
        public DataSet GetCustomerEmails( string webServiceUrl)
        {
            DataSet data = null;

            // The session is reset and the URL configured before any request, so settings left
            // over from an earlier call do not affect this one.
            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string dataset = string.Empty;
            try
            {
                string result = string.Empty;

                // Customers are always requested as the organization owner, so the result covers
                // every customer and not a single user.
                const string userName = "ORGOD"; //hard-code to organization owner
                string encUserName = wsUtils.Encrypt(userName, wsUtils.GetPublicKey(), encryptionEncoding);

                // This activation-key string asks for all customers and not one of them.
                string actKey = "CustomerID=All;";

                // When the whitelisting check passes, the service is called directly at its
                // resource URL. Otherwise the call goes through the SOAP client with the extension
                // enabled.
                bool bWhiteListingFailed = ServiceAvailabilityChecker.CheckWhiteListing(this, webServiceUrl) == false;
                if (!bWhiteListingFailed)
                {
                    result = GetCustomerEmails(ServiceEndpointResolver.GetResourceUrl(this, webServiceUrl), encUserName, actKey, out dataset);
                }
                else //use the soap extension
                {
                    QlmService service = ServiceClientFactory.BindWebService(this, webServiceUrl, BindingFactory.GetAssemblyUrl(this), enableSoapExtension);
                    GetCustomersEmailsRequest request = new GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, encUserName, actKey);
                    // .Result blocks until the asynchronous call finishes. A failure comes back
                    // wrapped in an AggregateException, which is swallowed below like a
                    // WebException.
                    GetCustomersEmailsResponse response = service.GetCustomerEmailsAsync(request).Result;
                    result = response.result;
                    dataset = response.dataSet;
                }
            }
            catch (WebException ex)
            {
                //swallow the exception
            }
            catch (AggregateException ex)
            {
                //swallow the exception
            }

            // If the call failed, dataset is still the empty string and the converter's result
            // decides whether null is returned.
            data = DataSetConverter.GetDataSetFromXml(dataset);
            if (data != null)
            {
                //add a new column to change ObjectGUID to a string
                try
                {
                    DataColumn dcObjectGUID = new DataColumn(Constants.DataSet_Fields.CustomerObjectGUIDString);
                    // Column creation and conversion share one try. If the column already exists
                    // or the data set has no table, the error is logged and the data set is
                    // returned without the string GUID column.
                    data.Tables[0].Columns.Add(dcObjectGUID);

                    //do the conversion
                    ColumnFiller.ConvertCustomersObjectGUIDToString(data.Tables[0], new DataColumn[] { dcObjectGUID });
                }
                catch (Exception ex)
                {
                    // The same codes are logged at this point in GetCustomersInfo, so this log
                    // entry does not show which of the two methods failed.
                    ErrorReporter.WriteException(1, 585, "AddNewColumn", ex.ToString());
                }
            }

            return data;
        }

        /// <summary>
        /// Retrieves all details about your customers.
        /// </summary>
        /// <param name="webServiceUrl">
        /// An absolute URL (with query params) to the QLM Web Service used for validation.
        /// </param>
        /// <param name="fieldName">
        /// The column to use when fetching customers.
        /// </param>
        /// <param name="fieldOperator">
        /// The operator to use when comparing row values. 
        /// Acceptable values are: &lt;,&lt;=,&gt;,&gt;=,=,&lt;&gt;,LIKE, LIKE'%',LIKE'%%'
        /// </param>
        /// <param name="fieldValue">
        /// The value for comparion.
        /// </param>
        /// <param name="response">
        /// An out parameter with the outcome of the operation in a text format.
        /// The value will be null (or string.Empty) if the operation is successfull.
        /// </param>
        /// <returns>
        /// Returns the organization's customers in the form of a dataset (or null if the call failed).
        /// </returns>
        public DataSet GetCustomersInfo(string webServiceUrl,
                                     string fieldName, string fieldOperator, string fieldValue,
                                     out string response)
        {
            // response starts empty, so an empty response means the request itself reported no
            // error.
            response = string.Empty;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string dataSet = string.Empty;

            DataSet result = null;
            try
            {
                // Only the field name is encrypted. The operator and the value are sent as plain
                // text.
                string encFieldName = wsUtils.Encrypt(fieldName, wsUtils.GetPublicKey(), encryptionEncoding);

                bool whiteListingFailed = ServiceAvailabilityChecker.CheckWhiteListing(this, webServiceUrl) == false;
                if (!whiteListingFailed)
                {
                    response = QueryCustomersInfo(ServiceEndpointResolver.GetResourceUrl(this, webServiceUrl), encFieldName, fieldOperator, fieldValue, out dataSet);
                }
                else //use the soap extension
                {
                    QlmService service = ServiceClientFactory.BindWebService(this, webServiceUrl, BindingFactory.GetAssemblyUrl(this), enableSoapExtension);

                    // dataSet is still empty here. It is passed only because the request signature
                    // needs it, and the reply supplies the real data.
                    GetCustomersInfoRequest request = new GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension, encFieldName, fieldOperator, fieldValue, dataSet);
                    GetCustomersInfoResponse resp = service.GetCustomersInfoAsync(request).Result;
                    response = resp.result;
                    dataSet = resp.dataSet;
                }
            }
            catch (WebException webEx)
            {
                // The WebException is turned into a message returned through response, and
                // processing carries on with whatever dataSet was set before the failure.
                response = WebExceptionHandler.ThrowWebException(
                   this, ErrorContextProvider.GetCustomerInfoFailure, webEx, webServiceUrl);
            }
            catch (AggregateException ex)
            {
                // A failed SOAP call comes back wrapped by .Result; its text goes into response
                // the same way.
                response = ExceptionMessageFormatter.GetMessage(ErrorContextProvider.GetCustomerInfoFailure, ex.GetBaseException(), webServiceUrl);
            }

            // Conversion runs even after a failure, so the return value depends only on whether
            // dataSet holds XML the converter accepts.
            result = DataSetConverter.GetDataSetFromXml(dataSet);
            if (result != null)
            {
                //add a new column to change ObjectGUID to a string
                try
                {
                    DataColumn dcObjectGUID = new DataColumn(Constants.DataSet_Fields.CustomerObjectGUIDString);
                    result.Tables[0].Columns.Add(dcObjectGUID);

                    //do the conversion
                    ColumnFiller.ConvertCustomersObjectGUIDToString(result.Tables[0], new DataColumn[] { dcObjectGUID });
                }
                catch (Exception ex)
                {
                    ErrorReporter.WriteException(1, 585, "AddNewColumn", ex.ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Retrieves all details about your customers.
        /// </summary>
        /// <param name="webServiceUrl">
        /// An absolute URL (with query params) to the QLM Web Service used for validation.
        /// </param>
        /// <param name="fieldName">
        /// The column to use when fetching customers.
        /// </param>
        /// <param name="fieldOperator">
        /// The operator to use when comparing row values. 
        /// Acceptable values are: &lt;,&lt;=,&gt;,&gt;=,=,&lt;&gt;,LIKE, LIKE'%',LIKE'%%'
        /// </param>
        /// <param name="fieldValue">
        /// The value for comparion.
        /// </param>
        /// <returns>
        /// Returns the organization's customers in an array. Returns null if the call failed for any reason
        /// </returns>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl,
                                                  string fieldName, string fieldOperator, string fieldValue)
        {
            IQlmCustomerInfo[] arr = null;

            string response = string.Empty;

            // The response text is discarded here, so callers of this method cannot tell a service
            // error from an empty result, because both give null.
            DataSet ds = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);

            if (ds != null && ds.Tables.Count > 0)
            {
                int count = ds.Tables[0].Rows.Count;
                if (count > 0)
                {
                    // The array is sized to the row count before any row is read. If there are no
                    // rows, the method returns null rather than an empty array.
                    arr = new QlmCustomerInfo[count];

                    int row = 0;
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        try
                        {
                            // The flags default to false when the column is missing or its text is
                            // not "True" or "False".
                            bool sms = false;
                            try
                            {
                                sms = Convert.ToBoolean(Convert.ToString(dr[Constants.DataSet_Fields.CustomerSMSEnabled]));
                            }
                            catch { } //swallow the exception on missing fields

                            bool signup = false;
                            try
                            {
                                signup = Convert.ToBoolean(Convert.ToString(dr[Constants.DataSet_Fields.CustomerSelfServiceSignupAllowed]));
                            }
                            catch { } //swallow the exception on missing fields

                            string policyName = string.Empty;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerPolicyName]))
                                {
                                    policyName = Convert.ToString(dr[Constants.DataSet_Fields.CustomerPolicyName]);
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            string windowsDomain = string.Empty;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerWindowsDomain]))
                                {
                                    windowsDomain = Convert.ToString(dr[Constants.DataSet_Fields.CustomerWindowsDomain]);
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            // -1 is the value used when the OEM code is missing, DBNull or not
                            // numeric. TryParse writes 0 when it fails, so -1 is set again for
                            // text that cannot be parsed.
                            int oemCode = -1;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerOEMCode]))
                                {
                                    if (!Int32.TryParse(Convert.ToString(dr[Constants.DataSet_Fields.CustomerOEMCode]), out oemCode)) oemCode = -1;
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            string company = string.Empty;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerCompany]))
                                {
                                    company = Convert.ToString(dr[Constants.DataSet_Fields.CustomerCompany]);
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            string userDomain = string.Empty;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerUserNameDomain]))
                                {
                                    userDomain = Convert.ToString(dr[Constants.DataSet_Fields.CustomerUserNameDomain]);
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            string userId = string.Empty;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerUserId]))
                                {
                                    userId = Convert.ToString(dr[Constants.DataSet_Fields.CustomerUserId]);
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            string department = string.Empty;
                            try
                            {
                                if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerDepartment]))
                                {
                                    department = Convert.ToString(dr[Constants.DataSet_Fields.CustomerDepartment]);
                                }
                            }
                            catch { } //swallow the exception on missing fields

                            QlmCustomerInfo inf = QlmCustomerInfo.CreateInstance(
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerID]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerLastName]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerFirstName]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerEmail]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerPhone]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerFax]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerWebsite]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerAddress1]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerAddress2]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerCity]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerState]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerCountry]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerZip]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerComments]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerReference]),
                                Convert.ToString(dr[Constants.DataSet_Fields.CustomerObjectGUID]),
                                sms, signup, oemCode,
                                company, userDomain, userId, department);

                            // The object is stored in the array before the setters run. If a later
                            // cast throws, the entry is kept with some fields unset, and it is not
                            // left null.
                            arr[row] = inf;
                            inf.SetWindowsDomain(windowsDomain);
                            inf.SetPolicyName(policyName);

                            // These date casts share the outer try. An invalid cell skips the
                            // remaining date setters for that row, and the row is still kept.
                            if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomersAge]))
                            {
                                inf.SetAge((DateTime)dr[Constants.DataSet_Fields.CustomersAge]);
                            }
                            if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerActivatedOn]))
                            {
                                inf.SetActivatedOn((DateTime)dr[Constants.DataSet_Fields.CustomerActivatedOn]);
                            }
                            if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerLastChangedOn]))
                            {
                                inf.SetLastChangedOn((DateTime)dr[Constants.DataSet_Fields.CustomerLastChangedOn]);
                            }
                        }
                        catch
                        {
                            //eat any exception
                        }

                        // row is incremented outside the try, so each array index stays aligned
                        // with its row in the data table even when a row fails.
                        row++;
                    }
                }
            }

            return arr;
        }

        /// <summary>
        /// Retrieves details about your customer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// An absolute URL (with query params) to the QLM Web Service used for validation.
        /// </param>
        /// <param name="activationKey">
        /// An activation key generated by CreateActivationKey methods (to GetCustomerInfo for).
        /// </param>
        /// <returns>
        /// Returns the customer's details in the form of QlmCustomerInfo (or null if the 
        /// call failed).
        /// </returns>
        ///
        /// <see cref="QlmCustomerInfo"/>
        /// 
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            string response = string.Empty;

            IQlmCustomerInfo info = null;

            ServiceSessionReset.Reset(this);
            ServiceUrlConfigurator.Configure(this, webServiceUrl);

            string dataSet = string.Empty;

            // Dashes are removed before the key is encrypted and before it is wrapped in
            // separators, so a key typed with or without dashes produces the same request.
            activationKey = activationKey.Replace("-", "");

            try
            {
                // The encrypted key is used only by the first SOAP request. The whitelisted path
                // and the fallback request send the wrapped key with the encrypted organization
                // user name instead.
                string encActKey = wsUtils.Encrypt(activationKey, wsUtils.GetPublicKey(), encryptionEncoding);

                string username = wsUtils.Encrypt(Constants.LicenseUserType_Org, wsUtils.GetPublicKey(), encryptionEncoding);
                string keyName = QlmWebServiceUtils.CustomerIdActKeyKey;
                // The key is wrapped in separators on both sides, so the lookup matches a whole
                // key and not part of a longer one.
                string newAct = QlmWebServiceUtils.Act_Key_Separator + activationKey + QlmWebServiceUtils.Act_Key_Separator;

                bool whiteListingFailed = ServiceAvailabilityChecker.CheckWhiteListing(this, webServiceUrl) == false;
                if (!whiteListingFailed)
                {
                    response = GetCustomerInfo(ServiceEndpointResolver.GetResourceUrl(this, webServiceUrl), username, keyName, newAct, out dataSet);
                }
                else //use the soap extension
                {
                    QlmService service = ServiceClientFactory.BindWebService(this, webServiceUrl, BindingFactory.GetAssemblyUrl(this), enableSoapExtension);

                    GetCustomerInfoFromActivationKeyRequest request = new GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, encActKey, dataSet);
                    try
                    {
                        GetCustomerInfoFromActivationKeyResponse resp = service.GetCustomerInfoFromActivationKeyAsync(request).Result;
                        response = resp.result;
                        dataSet = resp.dataSet;
                    }
                    catch (AggregateException ex)
                    {
                        const int SOAP_FAILURE = unchecked((int)0x80131500);

                        // GetHRForException maps the AggregateException to an HRESULT, and only an
                        // exception whose code equals SOAP_FAILURE triggers the retry. Any other
                        // AggregateException is caught here and dropped, so response and dataSet
                        // keep the values they had before the call.
                        int hr = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
                        if (hr == SOAP_FAILURE)
                        {
                            try
                            {
                                // The fallback request sends the encrypted organization user name,
                                // the key name and the separator-wrapped key, not the encrypted
                                // key alone. This matches what the whitelisted path sends, so both
                                // paths ask the service the same question.
                                GetCustomerInfoRequest newRequest = new GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, username, keyName, newAct, dataSet);
                                GetCustomerInfoResponse resp = service.GetCustomerInfoAsync(newRequest).Result;
                                response = resp.result;
                                dataSet = resp.dataSet;
                            }
                            catch (Exception soapEx)
                            {
                                // A failure of the fallback is turned into a message in response
                                // and is not rethrown, so the method goes on with whatever dataSet
                                // holds and usually returns null.
                                response = ExceptionMessageFormatter.GetMessage(ErrorContextProvider.GetCustomerInfoFailure, soapEx, webServiceUrl);
                            }
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                response = WebExceptionHandler.ThrowWebException(
                   this, ErrorContextProvider.GetCustomerInfoFailure, webEx, webServiceUrl);
            }

            // The converted data set is used only when it has at least one table with at least one
            // row. Otherwise info stays null.
            DataSet result = DataSetConverter.GetDataSetFromXml(dataSet);
            if (result != null && result.Tables.Count > 0
                && result.Tables[0].Rows.Count > 0)
            {
                // This repeats a check already made in the outer condition and is always true
                // here.
                if (result.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. Any further rows the service returns are
                    // ignored.
                    DataRow dr = result.Tables[0].Rows[0];

                    bool sms = false;
                    try
                    {
                        sms = Convert.ToBoolean(Convert.ToString(dr[Constants.DataSet_Fields.CustomerSMSEnabled]));
                    }
                    catch { } //swallow the exception if column not found

                    bool signup = false;
                    try
                    {
                        signup = Convert.ToBoolean(Convert.ToString(dr[Constants.DataSet_Fields.CustomerSelfServiceSignupAllowed]));
                    }
                    catch { } //swallow the exception if column not found

                    string policyName = string.Empty;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerPolicyName]))
                        {
                            policyName = Convert.ToString(dr[Constants.DataSet_Fields.CustomerPolicyName]);
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    string windowsDomain = string.Empty;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerWindowsDomain]))
                        {
                            windowsDomain = Convert.ToString(dr[Constants.DataSet_Fields.CustomerWindowsDomain]);
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    int oemCode = -1;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerOEMCode]))
                        {
                            if (!Int32.TryParse(Convert.ToString(dr[Constants.DataSet_Fields.CustomerOEMCode]), out oemCode)) oemCode = -1;
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    string company = string.Empty;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerCompany]))
                        {
                            company = Convert.ToString(dr[Constants.DataSet_Fields.CustomerCompany]);
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    string userDomain = string.Empty;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerUserNameDomain]))
                        {
                            userDomain = Convert.ToString(dr[Constants.DataSet_Fields.CustomerUserNameDomain]);
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    string userId = string.Empty;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerUserId]))
                        {
                            userId = Convert.ToString(dr[Constants.DataSet_Fields.CustomerUserId]);
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    string department = string.Empty;
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerDepartment]))
                        {
                            department = Convert.ToString(dr[Constants.DataSet_Fields.CustomerDepartment]);
                        }
                    }
                    catch { } //swallow the exception on missing fields

                    info = QlmCustomerInfo.CreateInstance(
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerID]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerLastName]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerFirstName]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerEmail]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerPhone]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerFax]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerWebsite]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerAddress1]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerAddress2]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerCity]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerState]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerCountry]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerZip]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerComments]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerReference]),
                        Convert.ToString(dr[Constants.DataSet_Fields.CustomerObjectGUID]),
                        sms, signup, oemCode,
                        company, userDomain, userId, department);

                    ((QlmCustomerInfo)info).SetWindowsDomain(windowsDomain);
                    ((QlmCustomerInfo)info).SetPolicyName(policyName);

                    // Each date field has its own try block, so a missing column or a value that
                    // is not a DateTime leaves only that field unset, and the customer is still
                    // returned.
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomersAge]))
                        {
                            info.SetAge((DateTime)dr[Constants.DataSet_Fields.CustomersAge]);
                        }
                    }
                    catch { } //no worries
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerActivatedOn]))
                        {
                            info.SetActivatedOn((DateTime)dr[Constants.DataSet_Fields.CustomerActivatedOn]);
                        }
                    }
                    catch { } //no worries
                    try
                    {
                        if (!DBNull.Value.Equals(dr[Constants.DataSet_Fields.CustomerLastChangedOn]))
                        {
                            info.SetLastChangedOn((DateTime)dr[Constants.DataSet_Fields.CustomerLastChangedOn]);
                        }
                    }
                    catch { } //no worries
                }
            }

            return info;
        }
    }
}
