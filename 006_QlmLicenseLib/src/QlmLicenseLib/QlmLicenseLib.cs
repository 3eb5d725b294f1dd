/*
 * Queries and updates customer, order, user-data and product-property records on a license server,
 * and looks up the latest product version. Every server call is preceded by DisplayNagDialog and
 * CheckLicenseFromDebugger. UseNetCoreServer then chooses, per call, between the static
 * QlmLicenseWebServiceExtensions helpers and a SOAP client from CreateConfiguredService. Arguments
 * are encrypted through wsUtils.BuildEncryptedArgs with the admin key, the communication key, or a
 * key from ResolveEncryptionKey. Replies come back as status text, which ParseResults interprets,
 * and as dataset XML, which QlmXmlUtils.LoadDataSetFromXml turns into a DataSet. Caught web
 * failures are turned into error response text or a log entry instead of being thrown.
 */
using System;
using System.Linq;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.Xml.XPath;
using System.Security.Cryptography.Xml;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    /// <summary>
    ///  Class QlmLicense
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// Returns a DataSet containing the list of all customer emails.
        /// The schema of the document is as follow: QOL_Customers table.
        /// </summary>
        public DataSet GetCustomerEmails(string webServiceUrl)
        {
            // This is the same opening step every server call in this class takes. It runs before
            // the url is used or any argument is encrypted.
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            // Here response ends up holding the dataset XML, not a status. The .NET Core helper
            // fills it by ref, and the SOAP branch copies response1.dataSet into it. The status
            // text lands in responseText and is never read afterwards. If the request fails,
            // response stays empty and that empty text goes to LoadDataSetFromXml.
            string response = string.Empty;
            DataSet dataSet = null;
            try
            {
                string tableName = "Customers";
                // The table name is encrypted with the admin key, so this call depends on the
                // admin key held by wsUtils. The report filter below is sent without encryption.
                string encryptedTableName = this.wsUtils.BuildEncryptedArgs(tableName, this.wsUtils.AdminEncryptionKey, encryptionEncoding);
                string responseText = string.Empty;

                // Restricts the returned data to only include customers for which an email address is registered.
                string reportFilter = " Where Email <> '' ORDER BY Email ";

                // The transport is chosen on every call. Both branches send the same encrypted
                // table name and plain filter.
                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    responseText = QlmLicenseWebServiceExtensions.GetCustomerEmails(this, GetWebServiceUrl(webServiceUrl), encryptedTableName, reportFilter, ref response);
                }
                else
                {
                    // The client is built from the url, GUID and the enableSoapExtension flag.
                    // Reading .Result blocks the calling thread until the request finishes. A
                    // failed request surfaces as an AggregateException, which is why the catch
                    // below goes through AsWebException.
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    QlmAspService.GetCustomersEmailsRequest request = new QlmAspService.GetCustomersEmailsRequest(QlmWebServiceUtils.soapExtension, encryptedTableName, reportFilter);
                    QlmAspService.GetCustomersEmailsResponse response1 = qlm.GetCustomersEmailsAsync(request).Result;
                    response = response1.dataSet;
                    responseText = response1.result;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is System.Net.WebException ex)
            {
                // This catch only runs when AsWebException yields a WebException; any other
                // exception propagates to the caller. The error is only logged here, so the caller
                // gets no message, just whatever DataSet the empty XML produces.
                LogEvent(1, 585, THIS_MODULE, string.Format("GetCustomerEmails - Error: {0}", ex.Message));
            }

            // When the result is null, key setup is skipped and null is returned.
            dataSet = QlmXmlUtils.LoadDataSetFromXml(response);
            if (dataSet != null)
            {
                try
                {
                    // CustomerID in the first table becomes the primary key, so callers can use
                    // Rows.Find on it. Setting the key throws if the first table is missing or if
                    // two rows share a CustomerID. Such a failure is logged and the DataSet is
                    // still returned, without a key.
                    DataColumn[] primaryKey = new DataColumn[1];
                    DataColumn keyField = dataSet.Tables[0].Columns["CustomerID"];
                    primaryKey[0] = keyField;
                    dataSet.Tables[0].PrimaryKey = primaryKey;
                }
                catch (Exception ex)
                {
                    LogEvent(1, 585, THIS_MODULE, string.Format("GetCustomerEmails - Error: {0}", ex.Message));
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Returns a DataSet containing customer's info.
        /// The schema of the document is as follow: QOL_Customers table.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="fieldName">field name</param>
        /// <param name="fieldOperator">field operator</param>
        /// <param name="fieldValue">field value</param>
        /// <param name="response">response message</param>
        /// <returns>A DataSet containing the requested data.</returns>
        public DataSet GetCustomersInfo(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue, out string response)
        {
            // Here response is the status text handed back to the caller, while responseText
            // carries the dataset XML. These roles are the reverse of GetCustomerEmails.
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string responseText = string.Empty;
            DataSet dataSet = null;
            try
            {
                // Only the field name is encrypted, with the admin key. fieldOperator and
                // fieldValue are passed exactly as given, so a text value needs its own quotes, as
                // GetCustomerInfo builds them, for example "=" with "'ABC'".
                string encryptedFieldName = this.wsUtils.BuildEncryptedArgs(fieldName, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    // The .NET Core helper returns the status and writes the dataset XML into
                    // responseText through ref.
                    response = QlmLicenseWebServiceExtensions.GetCustomersInfo(this, GetWebServiceUrl(webServiceUrl), encryptedFieldName, fieldOperator, fieldValue, ref responseText);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    // responseText is still empty when it fills the request's dataset slot. The
                    // reply's dataSet then replaces it.
                    QlmAspService.GetCustomersInfoRequest request = new QlmAspService.GetCustomersInfoRequest(QlmWebServiceUtils.soapExtension,
                                    encryptedFieldName, fieldOperator, fieldValue, responseText);
                    QlmAspService.GetCustomersInfoResponse response1 = qlm.GetCustomersInfoAsync(request).Result;
                    response = response1.result;
                    responseText = response1.dataSet;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is System.Net.WebException ex)
            {
                // The error response is built from the resource key, the exception and the url.
                // responseText stays empty, so the DataSet load below gets no XML.
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            dataSet = QlmXmlUtils.LoadDataSetFromXml(responseText);

            if (dataSet != null)
            {
                try
                {
                    // Keying works as in GetCustomerEmails. A missing table or a duplicate
                    // CustomerID is logged under the GetCustomersInfo label, and the DataSet is
                    // returned without a key.
                    DataColumn[] primaryKey = new DataColumn[1];
                    DataColumn keyField = dataSet.Tables[0].Columns["CustomerID"];
                    primaryKey[0] = keyField;
                    dataSet.Tables[0].PrimaryKey = primaryKey;
                }
                catch (Exception ex)
                {
                    LogEvent(1, 585, THIS_MODULE, string.Format("GetCustomersInfo - Error: {0}", ex.Message));
                }
            }
            return dataSet;
        }

        /// <summary>
        /// Returns an array of IQlmCustomerInfo objects containing customers' info.
        /// The schema of the document is as follow: QOL_Customers table.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="fieldName">field name</param>
        /// <param name="fieldOperator">field operator</param>
        /// <param name="fieldValue">field value</param>
        public IQlmCustomerInfo[] GetCustomersInfoEx(string webServiceUrl, string fieldName, string fieldOperator, string fieldValue)
        {
            // The status text from GetCustomersInfo is ignored; success is judged only by whether
            // rows came back. The result is null when there is no DataSet, no table or no rows,
            // never an empty array.
            string response = string.Empty;
            IQlmCustomerInfo[] results = null;
            DataSet dataSet = GetCustomersInfo(webServiceUrl, fieldName, fieldOperator, fieldValue, out response);
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                int numResults = dataSet.Tables[0].Rows.Count;
                if (numResults > 0)
                {
                    // The array is sized to the row count up front, and index advances for every
                    // row. A row whose required fields throw therefore leaves a null slot at its
                    // position instead of shortening the array.
                    results = new QlmCustomerInfo[numResults];
                    int index = 0;
                    foreach (DataRow row in dataSet.Tables[0].Rows)
                    {
                        try
                        {
                            // Convert.ToBoolean on text accepts only "True" or "False", ignoring
                            // case and surrounding spaces. Anything else throws and the flag stays
                            // false: for example "1", or the empty text that a DBNull gives. A
                            // missing column also leaves it false.
                            bool includeInMail = false;
                            try
                            {
                                includeInMail = Convert.ToBoolean(row["IncludeInMailList"].ToString());
                            }
                            catch
                            {
                            }

                            bool privacyConsent = false;
                            try
                            {
                                privacyConsent = Convert.ToBoolean(row["PrivacyConsent"].ToString());
                            }
                            catch
                            {
                            }

                            // Each optional column is read in its own try. A missing column makes
                            // IsNull throw and a DBNull fails the check; either way the empty
                            // default stays and the rest of the row is still read.
                            string organizationName = string.Empty;
                            try
                            {
                                if (!row.IsNull("OrganizationName"))
                                {
                                    organizationName = row["OrganizationName"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string organizationNotes = string.Empty;
                            try
                            {
                                if (!row.IsNull("OrganizationNotes"))
                                {
                                    organizationNotes = row["OrganizationNotes"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            // -1 means the column is missing or null. If the text is present but
                            // not a number, such as "abc", Int32.TryParse sets organizationID to
                            // 0, not -1.
                            int organizationID = -1;
                            try
                            {
                                if (!row.IsNull("OrganizationID"))
                                {
                                    Int32.TryParse(row["OrganizationID"].ToString(), out organizationID);
                                }
                            }
                            catch
                            {
                            }

                            string loginName = string.Empty;
                            try
                            {
                                if (!row.IsNull("LoginName"))
                                {
                                    loginName = row["LoginName"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string userData1 = string.Empty;
                            try
                            {
                                if (!row.IsNull("UserData1"))
                                {
                                    userData1 = row["UserData1"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string externalID = string.Empty;
                            try
                            {
                                if (!row.IsNull("ExternalID"))
                                {
                                    externalID = row["ExternalID"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            string distList = string.Empty;
                            try
                            {
                                if (!row.IsNull("EmailDistributionList"))
                                {
                                    distList = row["EmailDistributionList"].ToString();
                                }
                            }
                            catch
                            {
                            }

                            // These columns are required. A missing one throws here; the outer
                            // catch swallows it and the row's array slot stays null. DBNull values
                            // in these columns become empty strings through ToString.
                            QlmCustomerInfo info = new QlmCustomerInfo(
                                row["FullName"].ToString(),
                                row["Email"].ToString(),
                                row["Phone"].ToString(),
                                row["Fax"].ToString(),
                                row["Mobile"].ToString(),
                                row["Company"].ToString(),
                                row["Address1"].ToString(),
                                row["Address2"].ToString(),
                                row["State"].ToString(),
                                row["Country"].ToString(),
                                row["IPAddress"].ToString(),
                                row["Zip"].ToString(),
                                row["City"].ToString(),
                                row["Notes"].ToString(),
                                row["CreatedByAffiliate"].ToString(),
                                row["CustomerID"].ToString(),
                                includeInMail,
                                privacyConsent,
                                organizationID,
                                loginName,
                                userData1,
                                externalID,
                                distList);

                            // The entry is stored before the organization fields and dates are
                            // set. A failure in the later steps therefore keeps a partly filled
                            // entry rather than a null.
                            results[index] = info;
                            // Organization name and notes are not constructor arguments, so they
                            // are copied onto OrganizationInfo afterwards.
                            results[index].OrganizationInfo.OrganizationNotes = organizationNotes;
                            results[index].OrganizationInfo.OrganizationName = organizationName;

                            // The dates are cast directly. A value that is not a DateTime throws
                            // InvalidCastException, which the outer catch swallows, so any date
                            // after it in this block is left unset for that customer.
                            if (!row.IsNull("CreationDate"))
                            {
                                results[index].CreationDate = (DateTime)row["CreationDate"];
                            }

                            if (!row.IsNull("ModifiedDate"))
                            {
                                results[index].ModifiedDate = (DateTime)row["ModifiedDate"];
                            }

                            if (!row.IsNull("PrivacyConsentLastUpdate"))
                            {
                                results[index].PrivacyConsentLastUpdate = (DateTime)row["PrivacyConsentLastUpdate"];
                            }
                        }
                        catch
                        {
                        }

                        ++index;
                    }
                }
            }
            return results;
        }

        /// <summary>
        ///  Returns an IQlmCustomerInfo object containing customer's info.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="activationKey">activation key</param>
        /// <returns>IQlmCustomerInfo</returns>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            // The method returns null when the lookup fails or matches nothing. The status text in
            // response is not passed back to the caller.
            string response = string.Empty;
            IQlmCustomerInfo info = null;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            DataSet dataSet = null;
            string responseText = string.Empty;
            // Dashes are removed before encryption and quoting, so "ABCD-EFGH" is looked up as
            // "ABCDEFGH". A null key throws NullReferenceException here, before the try.
            activationKey = activationKey.Replace("-", "");
            try
            {
                // Both values are encrypted with the communication key, not the admin key the
                // customer-list methods use. The encrypted key feeds the newer SOAP request. The
                // field name, operator and value feed the .NET Core call and the older fallback
                // request.
                string encryptedActivationKey = this.wsUtils.BuildEncryptedArgs(activationKey, this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string encryptedFieldName = this.wsUtils.BuildEncryptedArgs("ActivationKey", this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                string fieldOperator = "=";
                // Single quotes are doubled and the value is wrapped in quotes, so the key O'K
                // becomes 'O''K'.
                string fieldValue = "'" + activationKey.Replace("'", "''") + "'";

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    // The .NET Core helper receives the field-based form of the query and writes
                    // the dataset XML into responseText by ref.
                    response = QlmLicenseWebServiceExtensions.GetCustomerInfo(this, GetWebServiceUrl(webServiceUrl), encryptedFieldName, fieldOperator, fieldValue, ref responseText);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    QlmAspService.GetCustomerInfoFromActivationKeyRequest request = new QlmAspService.GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, responseText);
                    try
                    {
                        // A failed call comes back through .Result as an AggregateException, which
                        // is why the catch below tests that type and not WebException.
                        var response1 = qlm.GetCustomerInfoFromActivationKeyAsync(request).Result;
                        response = response1.result;
                        responseText = response1.dataSet;
                    }
                    catch (System.AggregateException ex)
                    {
                        // Only the HRESULT compared below starts the second request. Any other
                        // AggregateException is swallowed with response and responseText still
                        // empty, so the method returns null.
                        var hresult = Marshal.GetHRForException(ex);
                        //no web sevice method letr on the server, fallback to another older method
                        if (hresult == -2146233088)
                        {
                            try
                            {
                                // This is the same lookup in field, operator and quoted value
                                // form, reusing the already created client.
                                QlmAspService.GetCustomerInfoRequest request2 = new QlmAspService.GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension,
                                encryptedFieldName,
                                fieldOperator,
                                fieldValue,
                                responseText);
                                var response1 = qlm.GetCustomerInfoAsync(request2).Result;
                                response = response1.result;
                                responseText = response1.dataSet;
                            }
                            catch (System.Exception ex2)
                            {
                                // If the fallback fails, the error response comes from
                                // CreateConnectionErrorResponse. The other methods here use
                                // ConstructErrorResponse for the same purpose.
                                response = CreateConnectionErrorResponse(Resources.KeyResponseWebServiceError, ex2, webServiceUrl);
                            }
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // This catch takes only a bare WebException, without the AsWebException filter.
                // Other exception types from the .NET Core branch propagate to the caller.
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            dataSet = QlmXmlUtils.LoadDataSetFromXml(responseText);
            if (dataSet != null && dataSet.Tables.Count > 0)
            {
                int rowCount = dataSet.Tables[0].Rows.Count;
                if (rowCount > 0)
                {
                    // Only the first matching row is used; any further rows are ignored.
                    DataRow row = dataSet.Tables[0].Rows[0];
                    // Optional fields are parsed exactly as in GetCustomersInfoEx: the flags
                    // default to false, OrganizationID to -1 (0 for non-numeric text), and the
                    // text fields to empty.
                    bool includeInMail = false;
                    try
                    {
                        includeInMail = Convert.ToBoolean(row["IncludeInMailList"].ToString());
                    }
                    catch
                    {
                    }

                    bool privacyConsent = false;
                    try
                    {
                        privacyConsent = Convert.ToBoolean(row["PrivacyConsent"].ToString());
                    }
                    catch
                    {
                    }

                    string organizationName = string.Empty;
                    try
                    {
                        if (!row.IsNull("OrganizationName"))
                        {
                            organizationName = row["OrganizationName"].ToString();
                        }
                    }
                    catch
                    {
                    }

                    string organizationNotes = string.Empty;
                    try
                    {
                        if (!row.IsNull("OrganizationNotes"))
                        {
                            organizationNotes = row["OrganizationNotes"].ToString();
                        }
                    }
                    catch
                    {
                    }

                    int organizationID = -1;
                    try
                    {
                        if (!row.IsNull("OrganizationID"))
                        {
                            Int32.TryParse(row["OrganizationID"].ToString(), out organizationID);
                        }
                    }
                    catch
                    {
                    }

                    string loginName = string.Empty;
                    try
                    {
                        if (!row.IsNull("LoginName"))
                        {
                            loginName = row["LoginName"].ToString();
                        }
                    }
                    catch
                    {
                    }

                    string userData1 = string.Empty;
                    try
                    {
                        if (!row.IsNull("UserData1"))
                        {
                            userData1 = row["UserData1"].ToString();
                        }
                    }
                    catch
                    {
                    }

                    string externalID = string.Empty;
                    try
                    {
                        if (!row.IsNull("ExternalID"))
                        {
                            externalID = row["ExternalID"].ToString();
                        }
                    }
                    catch
                    {
                    }

                    string distList = string.Empty;
                    try
                    {
                        if (!row.IsNull("EmailDistributionList"))
                        {
                            distList = row["EmailDistributionList"].ToString();
                        }
                    }
                    catch
                    {
                    }

                    // No try surrounds this constructor, so a missing required column throws out
                    // of the method instead of being swallowed as in GetCustomersInfoEx.
                    info = new QlmCustomerInfo(
                        row["FullName"].ToString(),
                            row["Email"].ToString(),
                            row["Phone"].ToString(),
                            row["Fax"].ToString(),
                            row["Mobile"].ToString(),
                            row["Company"].ToString(),
                            row["Address1"].ToString(),
                            row["Address2"].ToString(),
                            row["State"].ToString(),
                            row["Country"].ToString(),
                            row["IPAddress"].ToString(),
                            row["Zip"].ToString(),
                            row["City"].ToString(),
                            row["Notes"].ToString(),
                            row["CreatedByAffiliate"].ToString(),
                            row["CustomerID"].ToString(),
                            includeInMail,
                            privacyConsent,
                            organizationID,
                            loginName,
                            userData1,
                            externalID,
                            distList);

                    info.OrganizationInfo.OrganizationNotes = organizationNotes;
                    info.OrganizationInfo.OrganizationName = organizationName;

                    // Each date has its own try, so a value that fails to cast only loses that one
                    // date. The others are still set, unlike in GetCustomersInfoEx.
                    try
                    {
                        if (!row.IsNull("CreationDate"))
                        {
                            info.CreationDate = (DateTime)row["CreationDate"];
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (!row.IsNull("ModifiedDate"))
                        {
                            info.ModifiedDate = (DateTime)row["ModifiedDate"];
                        }
                    }
                    catch
                    {
                    }

                    try
                    {
                        if (!row.IsNull("PrivacyConsentLastUpdate"))
                        {
                            info.PrivacyConsentLastUpdate = (DateTime)row["PrivacyConsentLastUpdate"];
                        }
                    }
                    catch
                    {
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Returns the rows containing specific order details.
        /// The schema of the document is as follow: QOL_CustomerOrders table.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="orderID">order ID</param>
        /// <param name="response">Output. response message</param>
        public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
        {
            // rows stays null unless the status text parses as success and the first table has at
            // least one row.
            response = string.Empty;
            DataRowCollection rows = null;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string query = string.Empty;
            try
            {
                // The order ID is embedded in a where clause with its quotes doubled, and null
                // becomes empty. For example, A'1 gives " where OrderID = 'A''1'". The whole
                // clause is then encrypted with the admin key.
                string filter = " where OrderID = '" + (orderID ?? string.Empty).Replace("'", "''") + "'";
                string encryptedFilter = this.wsUtils.BuildEncryptedArgs(filter, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    // The .NET Core helper returns the status and writes the dataset XML into
                    // query through ref.
                    response = QlmLicenseWebServiceExtensions.GetOrder(this, GetWebServiceUrl(webServiceUrl), encryptedFilter, ref query);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    // Unlike most requests in this class, this one takes no soapExtension
                    // argument. query fills the dataset slot and is replaced by the reply's
                    // dataSet.
                    QlmAspService.GetOrderRequest request = new QlmAspService.GetOrderRequest(encryptedFilter, query);
                    QlmAspService.GetOrderResponse response1 = qlm.GetOrderAsync(request).Result;
                    response = response1.result;
                    query = response1.dataSet;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            #region Parse results
            // ParseResults fills info and errorMessage from the status text. Both are local and
            // discarded; only its boolean decides whether the dataset is loaded.
            ILicenseInfo info = new LicenseInfo();
            string errorMessage = string.Empty;
            bool result = ParseResults(response, ref info, ref errorMessage);
            if (result)
            {
                DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(query);
                if (dataSet != null)
                {
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        // The returned collection is the table's own Rows, so it stays tied to the
                        // DataSet created here.
                        rows = dataSet.Tables[0].Rows;
                    }
                }
            }
            #endregion

            return rows;
        }

        /// <summary>
        /// Gets the user defined string attribute associated with  a licence activation. 
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="response">response message.</param>
        /// <returns>Returns the user defined data as a string.</returns>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string userData = string.Empty;
            // Dashes are removed and then the ends are trimmed, so " AB-CD " becomes "ABCD". A
            // null key throws before the try.
            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();
            string query = string.Empty;
            string responseText = string.Empty;
            try
            {
                // This builds, for example, where ActivationKey='ABCD', doubling any quotes in the
                // key. The clause is then encrypted with the communication key.
                string reportOptions = string.Format("where ActivationKey='{0}'", activationKey.Replace("'", "''"));

                string encryptedReportOptions = this.wsUtils.BuildEncryptedArgs(reportOptions, this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    // The status is returned, and the dataset XML arrives in responseText by ref.
                    response = QlmLicenseWebServiceExtensions.GetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedReportOptions, ref responseText);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    QlmAspService.GetUserDataRequest request = new QlmAspService.GetUserDataRequest(QlmWebServiceUtils.soapExtension, encryptedReportOptions, responseText);
                    QlmAspService.GetUserDataResponse response1 = qlm.GetUserDataAsync(request).Result;
                    response = response1.result;
                    responseText = response1.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                // On a web failure responseText stays empty, so the method returns an empty string
                // and the error is only in response.
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            // The status in response is handed back but not parsed here. The result is the first
            // row's UserData1, or an empty string when there is no table, no row or no such
            // column. A DBNull also becomes an empty string through ToString.
            DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(responseText);
            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        DataRow row = dataSet.Tables[0].Rows[0];
                        if (row != null)
                        {
                            try
                            {
                                userData = row["UserData1"].ToString();
                            }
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
        /// Sets the user defined string attribute associated with a license activation.  
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="userData">user defined data. The length of the string should be no more than 255 chars in length</param>
        /// <param name="errorMessage">error message.</param>
        /// <returns>Returns true on success, otherwise false.</returns>
        public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
        {
            // The activation key is sent as given, without the dash removal that GetUserData
            // applies.
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string response = string.Empty;

            try
            {
                // Only the activation key is encrypted, with the communication key; userData is
                // passed as given.
                string encryptedActivationKey = this.wsUtils.BuildEncryptedArgs(activationKey, this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.SetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, userData);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    // Reading .Result blocks until the call completes, and only the reply's
                    // response field is kept.
                    response = qlm.SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, userData).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // A web failure produces error text, which ParseResults below treats as the status
                // to check.
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            // Success is whatever ParseResults reports for the status text. Its message reaches
            // the caller through the errorMessage out parameter.
            ILicenseInfo info = new LicenseInfo();
            string computerID = string.Empty;
            bool resultCode = ParseResults(response, ref info, ref errorMessage);
            return resultCode ? true : false;
        }

        /// <summary>
        /// Sets the user defined string attribute in an activation log associated with a license activation.
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerID">computer ID for which an activation log entry exists</param>
        /// <param name="userData">user defined data. The length of the string should be no more than 255 chars in length</param>
        /// <param name="errorMessage">error message.</param>
        /// <returns>Returns true on success, otherwise false.</returns>
        public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string response = string.Empty;

            try
            {
                // Only the activation key is encrypted, with the communication key. computerID and
                // userData are passed as given, and no dashes are removed here.
                string encryptedActivationKey = this.wsUtils.BuildEncryptedArgs(activationKey, this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.SetUserDataInActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, userData);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    // Reading .Result blocks until the call completes, and only the reply's
                    // response field is kept.
                    response = qlm.SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, userData).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            // The result and errorMessage come straight from ParseResults on the status text,
            // exactly as in SetUserData.
            ILicenseInfo info = new LicenseInfo();
            string errorCode = string.Empty;
            bool resultCode = ParseResults(response, ref info, ref errorMessage);
            return resultCode ? true : false;
        }

        /// <summary>
        /// Gets the user defined string attribute in an activation log associated with a license activation.
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="computerID">Host computer ID</param>
        /// <param name="response">response message.</param>
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string userData = string.Empty;
            string query = string.Empty;
            // Dashes are removed and the ends trimmed, matching GetUserData; a null key throws
            // before the try.
            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();
            string responseText = string.Empty;
            try
            {
                // Both values have their quotes doubled, and a null computerID becomes empty. For
                // example, key ABCD on computer PC1 gives where ActivationKey='ABCD' and
                // computerID='PC1'.
                string reportOptions = string.Format("where ActivationKey='{0}' and computerID='{1}'", activationKey.Replace("'", "''"), (computerID ?? string.Empty).Replace("'", "''"));

                string encryptedReportOptions = this.wsUtils.BuildEncryptedArgs(reportOptions, this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.GetUserDataFromActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedReportOptions, ref responseText);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    // Like GetOrderRequest, this request takes no soapExtension argument;
                    // responseText is replaced by the reply's dataSet.
                    QlmAspService.GetUserDataFromActivationLogRequest request = new QlmAspService.GetUserDataFromActivationLogRequest(encryptedReportOptions, responseText);
                    QlmAspService.GetUserDataFromActivationLogResponse response1 = qlm.GetUserDataFromActivationLogAsync(request).Result;
                    response = response1.result;
                    responseText = response1.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            // The status text is not parsed. The result is the first row's UserData1, or an empty
            // string when there is nothing to read.
            DataSet dataSet = QlmXmlUtils.LoadDataSetFromXml(responseText);
            if (dataSet != null)
            {
                if (dataSet.Tables.Count > 0)
                {
                    if (dataSet.Tables[0].Rows.Count > 0)
                    {
                        DataRow row = dataSet.Tables[0].Rows[0];
                        if (row != null)
                        {
                            try
                            {
                                userData = row["UserData1"].ToString();
                            }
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
        /// Gets the product properties associated with a license activation. 
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="response">response message.</param>
        /// <returns>Returns the product properties as an xml string.</returns>
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckLicenseFromDebugger(webServiceUrl);
            string productProperties = string.Empty;
            // The key is normalized the same way as in GetUserData before it is encrypted with the
            // communication key.
            activationKey = activationKey.Replace("-", "");
            activationKey = activationKey.Trim();
            try
            {
                string encryptedActivationKey = this.wsUtils.BuildEncryptedArgs(activationKey, this.wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    // The properties arrive through the ref argument, and the return value is the
                    // status.
                    response = QlmLicenseWebServiceExtensions.GetProductProperties(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, ref productProperties);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    QlmAspService.GetProductPropertiesRequest request = new QlmAspService.GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey);
                    QlmAspService.GetProductPropertiesResponse response1 = qlm.GetProductPropertiesAsync(request).Result;
                    response = response1.response;
                    productProperties = response1.productProperties;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            // The properties are returned as raw text. response is handed back unparsed, so on
            // failure the result is an empty string and the reason is only in response.
            return productProperties;
        }

        /// <summary>
        /// Sets the product properties associated with a license activation.
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="activationKey">activation key</param>
        /// <param name="customProperties">customer properties as an xml string or even simple string. The length of the string should be no more than 1024 chars in length</param>
        /// <param name="errorMessage">error message.</param>
        /// <returns>Returns true on success.</returns>
        public bool SetProductProperties(string webServiceUrl, string activationKey, string customProperties, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);
            string response = string.Empty;
            try
            {
                // The key used for the activation key comes from ResolveEncryptionKey. It is given
                // the url, the "options" section, the setting name and AdminEncryptionKey as its
                // last argument; the activation key is encrypted with whatever it returns.
                string adminEncryptionKey = this.ResolveEncryptionKey(webServiceUrl, "options", "setProductPropertiesUseAdminEncryptionKey", this.wsUtils.AdminEncryptionKey);
                string encryptedActivationKey = this.wsUtils.BuildEncryptedArgs(activationKey, adminEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    // customProperties is passed as given; only the activation key is encrypted.
                    response = QlmLicenseWebServiceExtensions.SetProductProperties(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, customProperties);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    response = qlm.SetProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, customProperties).Result.response;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            // The result and errorMessage come from ParseResults on the status text.
            ILicenseInfo info = new LicenseInfo();
            string computerID = string.Empty;
            bool resultCode = ParseResults(response, ref info, ref errorMessage);
            return resultCode ? true : false;
        }

        /// <summary>
        /// Upgrades product's properties for all matched activated licenses.
        /// </summary>
        /// <param name="webServiceUrl">web service url.</param>
        /// <param name="filter">sql filter. For example: where File_Version like '1.%'</param>
        /// <param name="errorMessage">error message.</param>
        /// <returns>Returns true on success.</returns>
        public bool UpgradeProductProperties(string webServiceUrl, string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);
            string response = string.Empty;
            try
            {
                // The caller supplies the whole clause, for example where File_Version like '1.%'.
                // No quoting is applied here; the clause is only encrypted with the admin key.
                string encryptedFilter = this.wsUtils.BuildEncryptedArgs(filter, this.wsUtils.AdminEncryptionKey, encryptionEncoding);

                var useNetCore = UseNetCoreServer(webServiceUrl);
                if (useNetCore)
                {
                    response = QlmLicenseWebServiceExtensions.UpgradeProductProperties(this, GetWebServiceUrl(webServiceUrl), encryptedFilter);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                    response = qlm.UpgradeProductPropertiesAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.response;
                }
            }
            catch (System.Net.WebException ex)
            {
                // This catch takes only a bare WebException; other exception types propagate to
                // the caller.
                response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
            }

            ILicenseInfo info = new LicenseInfo();
            string computerID = string.Empty;
            bool resultCode = ParseResults(response, ref info, ref errorMessage);
            return resultCode ? true : false;
        }

        /// <summary>
        /// Returns the version that was uploaded to the product version control for the given minor version. This version is normally the latest version that was made available by the vendor,
        /// but can be overwritten by the publisher for a given purpose.
        /// </summary>
        /// <param name="webServiceUrl">web service url</param>
        /// <param name="productID">Product ID for which to check the latest version.</param>
        /// <param name="majorVersion">Version "2" of an application of the form 2.3</param>
        /// <param name="minorVersion">Version "3" of an application of the form 2.3</param>
        /// <param name="downloadUrl">The download page URl to which to navigate the customer to download the latest version for the minor version for the current or given product.</param>
        /// <param name="notes">Notes to help the customer understand why a given version is now available and what it contains, including fixes, new features, known issues.</param>
        /// <param name="response">Response returned from the call.</param>
        /// <returns>The latest version string.</returns>
        public string GetLatestVersion(string webServiceUrl, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // The outputs start empty and are replaced from the parsed reply only when
            // ParseResults succeeds.
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                // These checks run inside the outer try, so a failure in them is reported through
                // response instead of being thrown.
                DisplayNagDialog();
                CheckLicenseFromDebugger(webServiceUrl);

                // -1 means "use this instance's value". For example, productID -1, majorVersion 2
                // and minorVersion -1 on an instance with ProductID 5 and MinorVersion 3 sends 5,
                // 2 and 3.
                if (productID == -1)
                    productID = this.ProductID;

                if (majorVersion == -1)
                    majorVersion = this.MajorVersion;

                if (minorVersion == -1)
                    minorVersion = this.MinorVersion;

                try
                {
                    var useNetCore = UseNetCoreServer(webServiceUrl);
                    if (useNetCore)
                    {
                        // latestVersion, downloadUrl and notes are passed by ref. A successful
                        // parse below overwrites them; otherwise they keep whatever the helper
                        // left in them.
                        response = QlmLicenseWebServiceExtensions.GetLatestVersion(this, GetWebServiceUrl(webServiceUrl), productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                        // The SOAP branch keeps only the result string. The version, download URL
                        // and notes are taken from it by ParseResults.
                        response = qlm.GetLatestVersionAsync(QlmWebServiceUtils.soapExtension, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
                }

                #region Parse results
                ILicenseInfo info = new LicenseInfo();
                string errorMessage = string.Empty;
                // ParseResults puts LatestVersion, LatestVersionUrl and LatestVersionNotes on
                // info. Its errorMessage is local and discarded; the caller sees only response.
                bool resultCode = ParseResults(response, ref info, ref errorMessage);
                if (resultCode)
                {
                    latestVersion = info.LatestVersion;
                    downloadUrl = info.LatestVersionUrl;
                    notes = info.LatestVersionNotes;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any other exception, such as a failed .Result not caught above, replaces
                // response with its message. latestVersion keeps whatever it already held.
                response = ex.Message;
            }
            return latestVersion;
        }

        /// <summary>
        /// Returns the version that was uploaded to the product version control for the given minor version. This version is normally the latest version that was made available by the vendor,
        /// but can be overwritten by the publisher for a given purpose.
        /// </summary>
        public string GetLatestEligibleVersion(string webServiceUrl, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string downloadUrl, out string notes, out string response)
        {
            // The flow is the same as GetLatestVersion, except that the activation key and
            // computer key are also sent so the server can choose the eligible version.
            string latestVersion = string.Empty;
            downloadUrl = string.Empty;
            notes = string.Empty;
            response = string.Empty;
            try
            {
                DisplayNagDialog();
                CheckLicenseFromDebugger(webServiceUrl);

                // -1 again falls back to this instance's ProductID, MajorVersion and MinorVersion.
                if (productID == -1)
                    productID = this.ProductID;

                if (majorVersion == -1)
                    majorVersion = this.MajorVersion;

                if (minorVersion == -1)
                    minorVersion = this.MinorVersion;

                try
                {
                    var useNetCore = UseNetCoreServer(webServiceUrl);
                    if (useNetCore)
                    {
                        // activationKey and computerKey are passed as given, without
                        // BuildEncryptedArgs or dash removal, unlike the other activation-key
                        // methods in this class.
                        response = QlmLicenseWebServiceExtensions.GetLatestEligibleVersion(this, GetWebServiceUrl(webServiceUrl), activationKey, computerKey, productID, majorVersion, minorVersion, ref latestVersion, ref downloadUrl, ref notes);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService qlm = CreateConfiguredService(webServiceUrl, GUID, this.enableSoapExtension);
                        response = qlm.GetLatestEligibleVersionAsync(QlmWebServiceUtils.soapExtension, activationKey, computerKey, productID, majorVersion, minorVersion).Result.result;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = ConstructErrorResponse(Resources.KeyResponseWebServiceError, ex, webServiceUrl);
                }

                #region Parse results
                ILicenseInfo info = new LicenseInfo();
                string errorMessage = string.Empty;
                // On success the outputs come from info; on failure they stay empty, or keep what
                // the .NET Core helper wrote into them.
                bool resultCode = ParseResults(response, ref info, ref errorMessage);
                if (resultCode)
                {
                    latestVersion = info.LatestVersion;
                    downloadUrl = info.LatestVersionUrl;
                    notes = info.LatestVersionNotes;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception message becomes response, and whatever version text was already
                // set is returned.
                response = ex.Message;
            }
            return latestVersion;
        }
        #endregion
    }
}
