/*
 * Fetches customer records, orders, user data and product properties from a license server, and
 * writes user data back, turning each reply into customer objects, row collections or strings.
 * Each method except GetCustomersInfoEx first runs DisplayNagDialog and ValidateLicenseOrThrow,
 * then encrypts its key or parameter string through wsUtils with encryptionEncoding.
 * UseNetCoreServer then decides between the QlmLicenseWebServiceExtensions helpers, which get this
 * instance and the URL from GetWebServiceUrl, and a SOAP client built by CreateServiceClient. A
 * WebException raised while the request is built or sent goes to ConstructErrorResponse. Replies
 * that carry a DataSet as XML are loaded with QlmXmlUtils.LoadDataSetFromXml, and only the first
 * table is ever read.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Net;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using QlmLicenseLib.QlmWebService;
using QlmUtils;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class provides access to the QLM License System
    /// </summary>
    public partial class QlmLicense
    {
        /// <summary>
        /// Maps every row of the first table returned by GetCustomersInfo to a QlmCustomerInfo,
        /// keeping row order, so customers[i] comes from row i. The filter is passed through
        /// unchanged as field name, operator and value. No nag dialog, license check or encryption
        /// happens here; any of that is up to GetCustomersInfo.
        /// </summary>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            string responseString = string.Empty;
            // Stays null, not an empty array, when no DataSet comes back, when it has no tables,
            // or when the first table has no rows.
            IQlmCustomerInfo[] customers = null;

            DataSet customerDataSet = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out responseString);

            if (customerDataSet != null)
            {
                if (customerDataSet.Tables.Count > 0)
                {
                    int customersFound = customerDataSet.Tables[0].Rows.Count;
                    if (customersFound > 0)
                    {
                        // The array's runtime element type is QlmCustomerInfo, even though it is
                        // typed as IQlmCustomerInfo[]. Storing any other IQlmCustomerInfo
                        // implementation in it would throw ArrayTypeMismatchException.
                        customers = new QlmCustomerInfo[customersFound];
                        int row = 0;
                        foreach (DataRow dr in customerDataSet.Tables[0].Rows)
                        {
                            // If building a row throws before the assignment to customers[row],
                            // that row's slot stays null, and callers must allow for null entries.
                            // The loop still goes on to the next row.
                            try
                            {
                                bool includeInMailList = false;
                                // Convert.ToBoolean(string) accepts only "True" or "False", in any
                                // case. A DBNull gives "" from ToString, and "" or any other text
                                // throws, which is swallowed, so the flag stays false.
                                try { includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"].ToString()); }
                                catch
                                {
                                }
                                bool privacyConsent = false;
                                try { privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"].ToString()); }
                                catch
                                {
                                }
                                string organizationName = string.Empty;
                                // A missing column makes IsNull throw ArgumentException, which is
                                // swallowed, so each optional column falls back to its default
                                // exactly as a null value does.
                                try { if (!dr.IsNull("OrganizationName")) { organizationName = dr["OrganizationName"].ToString(); } }
                                catch
                                {
                                }
                                string organizationNotes = string.Empty;
                                try { if (!dr.IsNull("OrganizationNotes")) { organizationNotes = dr["OrganizationNotes"].ToString(); } }
                                catch
                                {
                                }
                                // The -1 default survives only when the column is null or missing.
                                // For a value such as "abc", TryParse fails and overwrites
                                // organizationID with 0.
                                int organizationID = -1;
                                try { if (!dr.IsNull("OrganizationID")) { Int32.TryParse(dr["OrganizationID"].ToString(), out organizationID); } }
                                catch
                                {
                                }
                                string loginName = string.Empty;
                                try { if (!dr.IsNull("LoginName")) { loginName = dr["LoginName"].ToString(); } }
                                catch
                                {
                                }
                                string userData1 = string.Empty;
                                try { if (!dr.IsNull("UserData1")) { userData1 = dr["UserData1"].ToString(); } }
                                catch
                                {
                                }
                                string externalID = string.Empty;
                                try { if (!dr.IsNull("ExternalID")) { externalID = dr["ExternalID"].ToString(); } }
                                catch
                                {
                                }
                                string emailDistributionList = string.Empty;
                                try { if (!dr.IsNull("EmailDistributionList")) { emailDistributionList = dr["EmailDistributionList"].ToString(); } }
                                catch
                                {
                                }
                                // These columns are read without guards. A missing column throws
                                // ArgumentException, which the row-level catch swallows, leaving
                                // the slot null. A DBNull value becomes "".
                                var newCustomer = new QlmCustomerInfo(dr["FullName"].ToString(),
                                                                     dr["Email"].ToString(),
                                                                     dr["Phone"].ToString(),
                                                                     dr["Fax"].ToString(),
                                                                     dr["Mobile"].ToString(),
                                                                     dr["Company"].ToString(),
                                                                     dr["Address1"].ToString(),
                                                                     dr["Address2"].ToString(),
                                                                     dr["State"].ToString(),
                                                                     dr["Country"].ToString(),
                                                                     dr["IPAddress"].ToString(),
                                                                     dr["Zip"].ToString(),
                                                                     dr["City"].ToString(),
                                                                     dr["Notes"].ToString(),
                                                                     dr["CreatedByAffiliate"].ToString(),
                                                                     dr["CustomerID"].ToString(),
                                                                     includeInMailList,
                                                                     privacyConsent,
                                                                     organizationID,
                                                                     loginName,
                                                                     userData1,
                                                                     externalID,
                                                                     emailDistributionList);

                                // The entry is stored before the dates are set. If a date unboxing
                                // throws, for example because the column holds a string rather
                                // than a DateTime, the customer is kept with that date and any
                                // later ones unset.
                                customers[row] = newCustomer;
                                customers[row].OrganizationInfo.OrganizationNotes = organizationNotes;
                                customers[row].OrganizationInfo.OrganizationName = organizationName;
                                if (!dr.IsNull("CreationDate"))
                                {
                                    customers[row].CreationDate = (DateTime)dr["CreationDate"];
                                }
                                if (!dr.IsNull("ModifiedDate"))
                                {
                                    customers[row].ModifiedDate = (DateTime)dr["ModifiedDate"];
                                }
                                if (!dr.IsNull("PrivacyConsentLastUpdate"))
                                {
                                    customers[row].PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
                                }
                            }
                            catch
                            {
                            }
                            // Sits outside the try so that a failed row still advances the index
                            // and later rows keep their positions.
                            row++;
                        }
                    }
                }
            }
            return customers;
        }

        /// <summary>
        /// Looks up one customer by activation key and returns only the first matching row, or null
        /// when nothing comes back. activationKey must not be null, because Replace is called on it
        /// straight away.
        /// </summary>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            string responseString = string.Empty;
            IQlmCustomerInfo result = null;

            // The nag dialog and license check run before any key handling or network traffic.
            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);
            DataSet customerDataSet = null;
            string dataSetXML = string.Empty;
            
            // Hyphens are stripped before both encryption and quoting, so "AB-CD-EF" is sent as
            // "ABCD EF" without the separators, that is "ABCDEF".
            activationKey = activationKey.Replace("-", "");

            try
            {
                // The encrypted key is used only by the first SOAP request. The other paths send
                // the field-name triple instead.
                string encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string encryptedFieldName = wsUtils.EncryptData("ActivationKey", wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // Only the field name is encrypted. The operator and the value travel as plain
                // text.
                string encryptedFieldOperator = "=";
                // Single quotes are doubled and the key is wrapped in quotes, so O'Key becomes
                // 'O''Key'.
                string encryptedFieldValue = "'" + activationKey.Replace("'", "''") + "'";

                // The .NET Core helper fills dataSetXML through ref. No response string is
                // captured on this path.
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetCustomerInfo(this, GetWebServiceUrl(webServiceUrl), encryptedFieldName, encryptedFieldOperator, encryptedFieldValue, ref dataSetXML);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // Passes dataSetXML, still empty at this point, as the request's dataset
                    // argument. The reply supplies the real value.
                    QlmAspService.GetCustomerInfoFromActivationKeyRequest activationRequest = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, dataSetXML);

                    try
                    {
                        // .Result blocks the calling thread until the SOAP call finishes. Failures
                        // surface as AggregateException.
                        QlmAspService.GetCustomerInfoFromActivationKeyResponse qlmResponse = client.GetCustomerInfoFromActivationKeyAsync(activationRequest).Result;
                        responseString = qlmResponse.result;
                        dataSetXML = qlmResponse.dataSet;
                    }
                    catch (System.AggregateException ex)
                    {
                        // Only an AggregateException whose HRESULT equals this exact value
                        // triggers the second query. Any other AggregateException is swallowed,
                        // dataSetXML stays empty, and the method returns whatever
                        // LoadDataSetFromXml yields for an empty string.
                        if (Marshal.GetHRForException(ex) == -2146233088)
                        {
                            try
                            {
                                // The second query falls back to the generic field query,
                                // ActivationKey = 'key', using the same encrypted field name and
                                // quoted value prepared above.
                                QlmAspService.GetCustomerInfoRequest infoRequest = new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, encryptedFieldName, encryptedFieldOperator, encryptedFieldValue, dataSetXML);
                                QlmAspService.GetCustomerInfoResponse qlmResponse = client.GetCustomerInfoAsync(infoRequest).Result;

                                responseString = qlmResponse.result;
                                dataSetXML = qlmResponse.dataSet;
                            }
                            catch (Exception ex2)
                            {
                                // Failures of the second query go to CreateServerErrorXml. Its
                                // result is not assigned, so dataSetXML stays empty.
                                CreateServerErrorXml(Resources.Res_ExceptionContactingLicenseServer, ex2, webServiceUrl);
                            }
                        }
                    }
                }
            }
            catch (WebException webEx)
            {
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // Runs whatever path was taken above, including after errors, so an empty or error
            // reply reaches LoadDataSetFromXml.
            customerDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetXML);
            if (customerDataSet != null)
            {
                // Extra matching rows are ignored. Only Rows[0] is mapped.
                if (customerDataSet.Tables.Count > 0 && customerDataSet.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = customerDataSet.Tables[0].Rows[0];

                    bool includeInMailList = false;
                    try { includeInMailList = Convert.ToBoolean(dr["IncludeInMailList"].ToString()); }
                    catch
                    {
                    }
                    bool privacyConsent = false;
                    try { privacyConsent = Convert.ToBoolean(dr["PrivacyConsent"].ToString()); }
                    catch
                    {
                    }
                    string organizationName = string.Empty;
                    try { if (!dr.IsNull("OrganizationName")) { organizationName = dr["OrganizationName"].ToString(); } }
                    catch
                    {
                    }
                    string organizationNotes = string.Empty;
                    try { if (!dr.IsNull("OrganizationNotes")) { organizationNotes = dr["OrganizationNotes"].ToString(); } }
                    catch
                    {
                    }
                    int organizationID = -1;
                    // As in GetCustomersInfoEx, a non-numeric value leaves organizationID at 0
                    // rather than -1.
                    try { if (!dr.IsNull("OrganizationID")) { Int32.TryParse(dr["OrganizationID"].ToString(), out organizationID); } }
                    catch
                    {
                    }
                    string loginName = string.Empty;
                    try { if (!dr.IsNull("LoginName")) { loginName = dr["LoginName"].ToString(); } }
                    catch
                    {
                    }
                    string userData1 = string.Empty;
                    try { if (!dr.IsNull("UserData1")) { userData1 = dr["UserData1"].ToString(); } }
                    catch
                    {
                    }
                    string externalID = string.Empty;
                    try { if (!dr.IsNull("ExternalID")) { externalID = dr["ExternalID"].ToString(); } }
                    catch
                    {
                    }
                    string emailDistributionList = string.Empty;
                    try { if (!dr.IsNull("EmailDistributionList")) { emailDistributionList = dr["EmailDistributionList"].ToString(); } }
                    catch
                    {
                    }
                    // Unlike GetCustomersInfoEx, no catch surrounds this constructor call. A
                    // missing required column throws ArgumentException out to the caller.
                    result = new QlmCustomerInfo(dr["FullName"].ToString(),
                                                                     dr["Email"].ToString(),
                                                                     dr["Phone"].ToString(),
                                                                     dr["Fax"].ToString(),
                                                                     dr["Mobile"].ToString(),
                                                                     dr["Company"].ToString(),
                                                                     dr["Address1"].ToString(),
                                                                     dr["Address2"].ToString(),
                                                                     dr["State"].ToString(),
                                                                     dr["Country"].ToString(),
                                                                     dr["IPAddress"].ToString(),
                                                                     dr["Zip"].ToString(),
                                                                     dr["City"].ToString(),
                                                                     dr["Notes"].ToString(),
                                                                     dr["CreatedByAffiliate"].ToString(),
                                                                     dr["CustomerID"].ToString(),
                                                                     includeInMailList,
                                                                     privacyConsent,
                                                                     organizationID,
                                                                     loginName,
                                                                     userData1,
                                                                     externalID,
                                                                     emailDistributionList);

                    result.OrganizationInfo.OrganizationNotes = organizationNotes;
                    result.OrganizationInfo.OrganizationName = organizationName;
                    // Each date is guarded separately, so a bad CreationDate does not stop
                    // ModifiedDate or PrivacyConsentLastUpdate from being set.
                    try
                    {
                        if (!dr.IsNull("CreationDate"))
                        {
                            result.CreationDate = (DateTime)dr["CreationDate"];
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!dr.IsNull("ModifiedDate"))
                        {
                            result.ModifiedDate = (DateTime)dr["ModifiedDate"];
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (!dr.IsNull("PrivacyConsentLastUpdate"))
                        {
                            result.PrivacyConsentLastUpdate = (DateTime)dr["PrivacyConsentLastUpdate"];
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Fetches an order by ID and returns the first table's rows, or null when the reply fails
        /// ParseResults or holds no rows. The raw server reply or error text is returned through
        /// response.
        /// </summary>
        public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
        {
            DataRowCollection result = default;
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string dataSetXML = string.Empty;
            try
            {
                // The parameter string is the order ID placed between two looked-up fragments,
                // then encrypted as a single value.
                string parameters = StringLookup.GetString(210218) + orderID + StringLookup.GetString(210652);
                // Uses AdminEncryptionKey, whereas the other calls in this class use
                // CommunicationEncryptionKey.
                string encryptedParameters = wsUtils.EncryptData(parameters, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetOrder(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, ref dataSetXML);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetOrderRequest activationRequest = new QlmAspService.GetOrderRequest(encryptedParameters, dataSetXML);
                    QlmAspService.GetOrderResponse qlmResponse = client.GetOrderAsync(activationRequest).Result;
                    response = qlmResponse.result;
                    dataSetXML = qlmResponse.dataSet;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            string encryptedSignature = string.Empty;
            // The rows are read only if ParseResults accepts response. Its LicenseInfo output and
            // signature output are not used afterwards.
            if (ParseResults(response, ref licenseInfo, ref encryptedSignature))
            {
                DataSet ordersDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetXML);
                if (ordersDataSet != null)
                {
                    if (ordersDataSet.Tables[0].Rows.Count > 0)
                    {
                        // Returns the live Rows collection of the loaded DataSet, not a copy.
                        result = ordersDataSet.Tables[0].Rows;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the user data for an activation key from one column of the first returned row. It
        /// yields "" when there is no DataSet, no table, no row, or no such column. response
        /// carries the raw reply or the error text.
        /// </summary>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            string userData = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            // Trimming happens before the looked-up substring is removed, which is the opposite
            // order from GetUserDataFromActivationLog.
            activationKey = activationKey.Trim();
            activationKey = activationKey.Replace(StringLookup.GetString(210708), "");

            string dataSetXML = string.Empty;
            try
            {
                // The cleaned key fills the lookup format string, and the whole result is
                // encrypted as one parameter.
                string parameters = string.Format(StringLookup.GetString(210752), activationKey);
                string encryptedParameters = wsUtils.EncryptData(parameters, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, ref dataSetXML);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // Passes dataSetXML, still empty here, as the request's dataset argument. The
                    // reply supplies the real value.
                    QlmAspService.GetUserDataRequest activationRequest = new QlmAspService.GetUserDataRequest(QlmWebServiceUtils.soapExtension, encryptedParameters, dataSetXML);
                    QlmAspService.GetUserDataResponse qlmResponse = client.GetUserDataAsync(activationRequest).Result;
                    response = qlmResponse.result;
                    dataSetXML = qlmResponse.dataSet;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // The DataSet is loaded without first passing response through ParseResults, so any
            // XML in dataSetXML is read even after an error.
            DataSet customerDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetXML);
            if (customerDataSet != null)
            {
                if (customerDataSet.Tables.Count > 0)
                {
                    if (customerDataSet.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = customerDataSet.Tables[0].Rows[0];
                        if (dr != null)
                        {
                            // A missing column throws, the exception is swallowed, and userData
                            // stays "". A DBNull value also yields "".
                            try { userData = dr[StringLookup.GetString(208088)].ToString(); }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            return userData;
        }

        /// <summary>
        /// Stores userData against an activation key. It returns true only when ParseResults
        /// accepts the server's reply.
        /// </summary>
        public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string dataSetXML = string.Empty;
            try
            {
                // Only the activation key is encrypted. Unlike the getters, it is neither trimmed
                // nor stripped, and userData is sent as given.
                string encryptedParameters = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Despite its name, dataSetXML holds the server's response string here, not
                    // DataSet XML. That string is what ParseResults checks below.
                    dataSetXML = QlmLicenseWebServiceExtensions.SetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, userData);
                }
                else
                {
                    dataSetXML = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedParameters, userData).Result.response;
                }
            }
            catch (WebException webEx)
            {
                dataSetXML = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            // errorMessage is passed as ParseResults' third ref argument, so whatever ParseResults
            // writes there is what the caller receives, whether it returns true or false.
            if (ParseResults(dataSetXML, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stores userData for one activation key and computer ID pair in the activation log. It
        /// returns true only when ParseResults accepts the reply.
        /// </summary>
        public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string dataSetXML = string.Empty;
            try
            {
                // Only the activation key is encrypted. computerID and userData are sent as given,
                // and the key is not cleaned first.
                string encryptedParameters = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    dataSetXML = QlmLicenseWebServiceExtensions.SetUserDataInActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, computerID, userData);
                }
                else
                {
                    dataSetXML = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension).SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, encryptedParameters, computerID, userData).Result.response;
                }
            }
            catch (WebException webEx)
            {
                // The error text replaces the reply, so ParseResults sees it and errorMessage is
                // set from it.
                dataSetXML = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(dataSetXML, ref licenseInfo, ref errorMessage))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the user data recorded in the activation log for one activation key and computer
        /// ID pair, from one column of the first row. It yields "" when nothing matches.
        /// </summary>
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            string userData = string.Empty;
            string dataSetXML = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            // The looked-up substring is removed before trimming, which is the opposite order from
            // GetUserData.
            activationKey = activationKey.Replace(StringLookup.GetString(206527), "");
            activationKey = activationKey.Trim();
            try
            {
                // Both the key and computerID are formatted into one string, and only that
                // combined string is encrypted.
                string parameters = string.Format(StringLookup.GetString(206525), activationKey, computerID);
                string encryptedParameters = wsUtils.EncryptData(parameters, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetUserDataFromActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, ref dataSetXML);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    // This request takes no soap-extension argument, unlike GetUserData and
                    // GetCustomerInfo.
                    QlmAspService.GetUserDataFromActivationLogRequest activationRequest = new QlmAspService.GetUserDataFromActivationLogRequest(encryptedParameters, dataSetXML);
                    QlmAspService.GetUserDataFromActivationLogResponse qlmResponse = client.GetUserDataFromActivationLogAsync(activationRequest).Result;
                    response = qlmResponse.result;
                    dataSetXML = qlmResponse.dataSet;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // No ParseResults check is made here. The DataSet from dataSetXML is read whatever
            // response says.
            DataSet customerDataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetXML);
            if (customerDataSet != null)
            {
                if (customerDataSet.Tables.Count > 0)
                {
                    if (customerDataSet.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = customerDataSet.Tables[0].Rows[0];
                        if (dr != null)
                        {
                            // A missing column is swallowed, leaving "". A DBNull value also
                            // yields "".
                            try { userData = dr[StringLookup.GetString(206572)].ToString(); }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            return userData;
        }

        /// <summary>
        /// Returns the product-properties string the server holds for an activation key, and gives
        /// the raw reply through response. No DataSet parsing and no ParseResults check take place.
        /// </summary>
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            string productProperties = string.Empty;
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            activationKey = activationKey.Trim();
            // Trims first, then removes the looked-up substring, matching the order used in
            // GetUserData.
            activationKey = activationKey.Replace(StringLookup.GetString(206363), "");
            try
            {
                string encryptedParameters = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The helper fills productProperties through ref and returns the response
                    // string separately.
                    response = QlmLicenseWebServiceExtensions.GetProductProperties(this, GetWebServiceUrl(webServiceUrl), encryptedParameters, ref productProperties);
                }
                else
                {
                    QlmService client = CreateServiceClient(webServiceUrl, GUID, enableSoapExtension);

                    QlmAspService.GetProductPropertiesRequest activationRequest = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedParameters);
                    QlmAspService.GetProductPropertiesResponse qlmResponse = client.GetProductPropertiesAsync(activationRequest).Result;
                    response = qlmResponse.response;
                    productProperties = qlmResponse.productProperties;
                }
            }
            catch (WebException webEx)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx, webServiceUrl);
            }
            // Stays "" when the request fails with a WebException, because only response is set in
            // that case.
            return productProperties;
        }
    }
}
