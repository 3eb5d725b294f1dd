/*
 * Fetches and stores customer, order, user-data and product-property records on a license server
 * for a given activation key or order ID. Each public method runs the same sequence. It shows the
 * nag dialog and validates the URL, then encrypts the key (often inside a small CDATA XML
 * fragment) with a key held by wsUtils. It then sends the request through
 * QlmLicenseWebServiceExtensions when UseNetCoreServer selects that path, or otherwise through a
 * SOAP client from GetQlmService, blocking on the task's Result. A WebException becomes an error
 * text through ConstructErrorResponse, and any returned XML data set is loaded with QlmXmlUtils
 * and read from its first table.
 */
using System;
using System.Data;
using QlmLicenseLib.QlmWebService;
using QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Returns null unless the server sends a data set whose first table has at least one row;
        /// otherwise a QlmCustomerInfo is built from that first row only, so extra rows are
        /// ignored.
        /// </summary>
        public IQlmCustomerInfo GetCustomerInfo(string webServiceUrl, string activationKey)
        {
            IQlmCustomerInfo licenseDetails = null;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);
            var dataSetString = "";
            var response = string.Empty;

            try
            {
                // Dashes are stripped before encryption, so "AB12-CD34" is sent as "AB12CD34"; the
                // same stripped key also fills phoneNumber for the request that takes customerID,
                // areaCode and phoneNumber.
                activationKey = activationKey.Replace("-", "");
                var encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                // customerID is the encryption of an empty string. Together with the empty
                // areaCode and the key in phoneNumber, it makes up the argument set that the .NET
                // Core call and the SOAP fallback both use.
                var customerID = wsUtils.EncryptData("", wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var areaCode = "";
                var phoneNumber = "" + activationKey + "";

                // On the .NET Core path only dataSetString is filled, through the ref argument;
                // the call's return value is not kept, so response stays empty there.
                bool useNetCoreServer = UseNetCoreServer(webServiceUrl);

                if (useNetCoreServer)
                {
                    QlmLicenseWebServiceExtensions.GetCustomerInfo(this, GetWebServiceUrl(webServiceUrl), customerID, areaCode, phoneNumber, ref dataSetString);
                }
                else
                {
                    var qlmServiceInstance = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    var customerInfoFromActivationKeyRequest = new GetCustomerInfoFromActivationKeyRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, dataSetString);

                    try
                    {
                        // Reading Result blocks until the call ends, and any failure arrives
                        // wrapped in an AggregateException rather than as the inner exception
                        // itself.
                        var responseTask = qlmServiceInstance.GetCustomerInfoFromActivationKeyAsync(customerInfoFromActivationKeyRequest);
                        response = responseTask.Result.result;
                        dataSetString = responseTask.Result.dataSet;
                    }
                    catch (AggregateException exWS)
                    {
                        // Only an AggregateException with exactly this HResult leads to a second
                        // attempt with GetCustomerInfoRequest. Any other one is swallowed,
                        // dataSetString stays empty, and the method returns null.
                        if (exWS.HResult == -2146233088)
                        {
                            try
                            {
                                var getCustomerInfoRequest = new GetCustomerInfoRequest(QlmWebServiceUtils.soapExtension, customerID, areaCode, phoneNumber, dataSetString);
                                var responseTask = qlmServiceInstance.GetCustomerInfoAsync(getCustomerInfoRequest);
                                response = responseTask.Result.result;
                                dataSetString = responseTask.Result.dataSet;
                            }
                            catch (Exception exWs)
                            {
                                // A failed second attempt is reported through ReportErrorResponse
                                // and processing continues with the data set string as it was,
                                // normally empty.
                                ReportErrorResponse(Resources.Res_ExceptionContactingLicenseServer, exWs, webServiceUrl);
                            }
                        }
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // The text from ConstructErrorResponse is not stored here; the method goes on with
                // whatever dataSetString holds, which leads to a null result when it is still
                // empty.
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // A null data set, zero tables or an empty first table all leave licenseDetails null.
            var dataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetString);
            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                var row = dataSet.Tables[0].Rows[0];
                // Each optional column is read inside its own try with an empty catch, so a
                // missing column or bad value keeps the default. Convert.ToBoolean accepts "True"
                // or "false" in any case, but a value like "1" throws and leaves false.
                var optinETBOM = false;
                try
                {
                    optinETBOM = Convert.ToBoolean(row["optinETBOM"].ToString());
                }
                catch
                {
                }

                var optinEmail = false;
                try
                {
                    optinEmail = Convert.ToBoolean(row["optinEmail"].ToString());
                }
                catch
                {
                }

                var organizationName = string.Empty;
                try
                {
                    if (!row.IsNull("OrganizationName"))
                        organizationName = row["OrganizationName"].ToString();
                }
                catch
                {
                }

                var organizationNotes = string.Empty;
                try
                {
                    if (!row.IsNull("OrganizationNotes"))
                        organizationNotes = row["OrganizationNotes"].ToString();
                }
                catch
                {
                }

                // The default is -1, but int.TryParse writes 0 to its out argument when parsing
                // fails. A non-numeric value such as "abc" therefore yields 0, and only a missing
                // or null column keeps -1.
                var PurchasedFromBratelor = -1;
                try
                {
                    if (!row.IsNull("PurchasedFromBratelor"))
                        int.TryParse(row["PurchasedFromBratelor"].ToString(), out PurchasedFromBratelor);
                }
                catch
                {
                }

                var OtherCompanyName = string.Empty;
                try
                {
                    if (!row.IsNull("OtherCompanyName"))
                        OtherCompanyName = row["OtherCompanyName"].ToString();
                }
                catch
                {
                }

                var PurchasedFromEmail = string.Empty;
                try
                {
                    if (!row.IsNull("PurchasedFromEmail"))
                        PurchasedFromEmail = row["PurchasedFromEmail"].ToString();
                }
                catch
                {
                }

                var PurchasedFromPhone = string.Empty;
                try
                {
                    if (!row.IsNull("PurchasedFromPhone"))
                        PurchasedFromPhone = row["PurchasedFromPhone"].ToString();
                }
                catch
                {
                }

                var PurchasedFromVAT = string.Empty;
                try
                {
                    if (!row.IsNull("PurchasedFromVAT"))
                        PurchasedFromVAT = row["PurchasedFromVAT"].ToString();
                }
                catch
                {
                }

                // These columns are read without guards: a column absent from the table throws out
                // of the method, while a DBNull value turns into an empty string through ToString.
                licenseDetails = new QlmCustomerInfo(row["FirstName"].ToString(),
                    row["LastName"].ToString(),
                    row["Email"].ToString(),
                    row["Company"].ToString(),
                    row["CompanyAddress1"].ToString(),
                    row["CompanyAddress2"].ToString(),
                    row["CompanyAddress3"].ToString(),
                    row["CompanyPostcode"].ToString(),
                    row["CompanyCity"].ToString(),
                    row["CompanyState"].ToString(),
                    row["CompanyCountry"].ToString(),
                    row["CompanyPhone"].ToString(),
                    row["CompanyFax"].ToString(),
                    row["CompanyVAT"].ToString(),
                    row["CompanyRegistrationNumber"].ToString(),
                    row["CompanyWebUrl"].ToString(),
                    optinETBOM,
                    optinEmail,
                    PurchasedFromBratelor,
                    OtherCompanyName,
                    PurchasedFromEmail,
                    PurchasedFromPhone,
                    PurchasedFromVAT
                    );

                // Set extra customer details
                licenseDetails.OrganizationInfo.OrganizationNotes = organizationNotes;
                // Organization name and notes are assigned on OrganizationInfo of the new object
                // after construction rather than passed to the constructor.
                licenseDetails.OrganizationInfo.OrganizationName = organizationName;

                // The dates are cast directly, so the column must already hold DateTime values. A
                // string-typed column makes the cast throw, the catch swallows it, and the
                // property is left as the constructor set it.
                try
                {
                    if (!row.IsNull("CreationDate"))
                        licenseDetails.CreationDate = (DateTime)row["CreationDate"];
                }
                catch
                {
                }

                try
                {
                    if (!row.IsNull("ModifiedDate"))
                        licenseDetails.ModifiedDate = (DateTime)row["ModifiedDate"];
                }
                catch
                {
                }

                try
                {
                    if (!row.IsNull("PrivacyConsentLastUpdate"))
                        licenseDetails.PrivacyConsentLastUpdate = (DateTime)row["PrivacyConsentLastUpdate"];
                }
                catch
                {
                }
            }

            return licenseDetails;
        }

        /// <summary>
        /// Returns every row of the first table only when ParseResults accepts the server response;
        /// otherwise null. The out response carries the server reply or, after a WebException, the
        /// constructed error text.
        /// </summary>
        public DataRowCollection GetOrder(string webServiceUrl, string orderID, out string response)
        {
            DataRowCollection licenseInfoRows = null;
            response = string.Empty;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);

            var dataSetString = string.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();
            var msg = string.Empty;

            try
            {
                // The order ID is wrapped in CDATA so characters like "<" or "&" survive the XML,
                // e.g. "1001" becomes "<orderId><![CDATA[1001]]></orderId>". This call encrypts
                // with AdminEncryptionKey, not the communication key.
                var xmlString = "<orderId><![CDATA[" + orderID + "]]></orderId>";
                var encryptedOrderID = wsUtils.EncryptData(xmlString, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var useNetCoreServer = UseNetCoreServer(webServiceUrl);

                if (useNetCoreServer)
                    response = QlmLicenseWebServiceExtensions.GetOrder(this, GetWebServiceUrl(webServiceUrl), encryptedOrderID, ref dataSetString);
                else
                {
                    var qlmServiceInstance = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    var qlmOrderRequest = new GetOrderRequest(encryptedOrderID, dataSetString);
                    var qlmorderResponse = qlmServiceInstance.GetOrderAsync(qlmOrderRequest).Result;
                    response = qlmorderResponse.result;
                    dataSetString = qlmorderResponse.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // licenseInfo and msg are reset before ParseResults fills them by ref; only its
            // boolean result decides the return here, and msg is not passed back to the caller.
            licenseInfo = new LicenseInfo();
            msg = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref msg))
            {
                var dataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetString);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                    licenseInfoRows = dataSet.Tables[0].Rows;
            }

            return licenseInfoRows;
        }

        /// <summary>
        /// Returns the UserData column of the first row, or an empty string when no data set, no
        /// rows or no such column came back; the raw server reply goes out through response.
        /// </summary>
        public string GetUserData(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);
            var userData = string.Empty;

            var dataSetString = string.Empty;

            try
            {
                // UserData uses the encryption key that is used to encrypt communication, so we know the user download is the user
                activationKey = activationKey.Replace("-", "");
                // Trimming runs after dash removal, so " AB-12 " becomes "AB12".
                activationKey = activationKey.Trim();
                // Wraps the cleaned key in CDATA before encryption, e.g.
                // "<keyvalue><![CDATA[AB12]]></keyvalue>".
                var launchKeyXml = string.Format("<keyvalue><![CDATA[{0}]]></keyvalue>", activationKey);
                var encryptedLaunchKey = wsUtils.EncryptData(launchKeyXml, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCoreServer = UseNetCoreServer(webServiceUrl);

                if (useNetCoreServer)
                    response = QlmLicenseWebServiceExtensions.GetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedLaunchKey, ref dataSetString);
                else
                {
                    var qlmServiceInstance = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    var request = new GetUserDataRequest(QlmWebServiceUtils.soapExtension, encryptedLaunchKey, dataSetString);
                    var responseTask = qlmServiceInstance.GetUserDataAsync(request);
                    response = responseTask.Result.result;
                    dataSetString = responseTask.Result.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            var dataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetString);
            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                var row = dataSet.Tables[0].Rows[0];
                if (row != null)
                {
                    try
                    {
                        // A missing column is swallowed and leaves the empty default; a DBNull
                        // value also becomes an empty string.
                        userData = row["UserData"].ToString();
                    }
                    catch
                    {
                    }
                }
            }

            return userData;
        }

        /// <summary>
        /// The activation key is encrypted exactly as given, without the dash removal and trimming
        /// the read methods apply, and userData is sent alongside it. The boolean result is
        /// whatever ParseResults decides for the reply.
        /// </summary>
        public bool SetUserData(string webServiceUrl, string activationKey, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);
            string response = string.Empty;

            try
            {
                var encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                    response = QlmLicenseWebServiceExtensions.SetUserData(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, userData);
                else
                    response = GetQlmService(webServiceUrl, GUID, enableSoapExtension).SetUserDataAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, userData).Result.response;
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // errorMessage is cleared again so that ParseResults alone sets its content; a
            // WebException's constructed text reaches ParseResults as the response.
            ILicenseInfo licenseInfo = new LicenseInfo();
            errorMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage) == true)
                return true;

            return false;
        }

        /// <summary>
        /// Works like SetUserData but also sends computerID next to the encrypted key; the key is
        /// likewise not stripped of dashes or trimmed first.
        /// </summary>
        public bool SetUserDataInActivationLog(string webServiceUrl, string activationKey, string computerID, string userData, out string errorMessage)
        {
            errorMessage = string.Empty;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);
            string response = string.Empty;

            try
            {
                var encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCoreServer = UseNetCoreServer(webServiceUrl);
                if (useNetCoreServer)
                    response = QlmLicenseWebServiceExtensions.SetUserDataInActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, userData);
                else
                    response = GetQlmService(webServiceUrl, GUID, enableSoapExtension).SetUserDataInActivationLogAsync(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, userData).Result.response;
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            errorMessage = string.Empty;
            if (ParseResults(response, ref licenseInfo, ref errorMessage) == true)
                return true;

            return false;
        }

        /// <summary>
        /// Returns the UserDataBlob column of the first row, or an empty string when nothing usable
        /// comes back; the computer ID travels inside the encrypted fragment rather than as a
        /// separate argument.
        /// </summary>
        public string GetUserDataFromActivationLog(string webServiceUrl, string activationKey, string computerID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);
            var userData = string.Empty;

            var dataSetString = string.Empty;

            try
            {
                // UserData uses the encryption key that is used to encrypt communication, so we know the user download is the user
                activationKey = activationKey.Replace("-", "");
                activationKey = activationKey.Trim();
                // Both values go into one fragment before encryption, e.g. key "AB12" and computer
                // "PC1" give
                // "<keyvalue><![CDATA[AB12]]></keyvalue><computerID><![CDATA[PC1]]></computerID>".
                var launchKeyXml = string.Format("<keyvalue><![CDATA[{0}]]></keyvalue><computerID><![CDATA[{1}]]></computerID>", activationKey, computerID);
                var encryptedLaunchKey = wsUtils.EncryptData(launchKeyXml, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCoreServer = UseNetCoreServer(webServiceUrl);

                if (useNetCoreServer)
                    response = QlmLicenseWebServiceExtensions.GetUserDataFromActivationLog(this, GetWebServiceUrl(webServiceUrl), encryptedLaunchKey, ref dataSetString);
                else
                {
                    var qlmServiceInstance = GetQlmService(webServiceUrl, GUID, enableSoapExtension);
                    var reqest = new GetUserDataFromActivationLogRequest(encryptedLaunchKey, dataSetString);
                    var responesTask = qlmServiceInstance.GetUserDataFromActivationLogAsync(reqest);
                    response = responesTask.Result.result;
                    dataSetString = responesTask.Result.dataSet;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            var dataSet = QlmXmlUtils.LoadDataSetFromXml(dataSetString);
            if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
            {
                var row = dataSet.Tables[0].Rows[0];
                if (row != null)
                {
                    try
                    {
                        // A missing column is swallowed here and leaves the empty default; a
                        // DBNull value also yields an empty string.
                        userData = row["UserDataBlob"].ToString();
                    }
                    catch
                    {
                    }
                }
            }

            return userData;
        }

        /// <summary>
        /// Returns the product properties string exactly as the server sends it, with no data set
        /// parsing; it stays empty when a WebException occurs. The key is dash-stripped and trimmed
        /// but encrypted bare, not wrapped in XML.
        /// </summary>
        public string GetProductProperties(string webServiceUrl, string activationKey, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();
            CheckWebServiceUrl(webServiceUrl);
            var productProperties = string.Empty;

            try
            {
                activationKey = activationKey.Replace("-", "");
                activationKey = activationKey.Trim();
                var encryptedActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                var useNetCoreServer = UseNetCoreServer(webServiceUrl);
                // The .NET Core path fills productProperties through its ref argument and returns
                // the reply text, matching the two fields read from the SOAP response.
                if (useNetCoreServer)
                    response = QlmLicenseWebServiceExtensions.GetProductProperties(this, GetWebServiceUrl(webServiceUrl), encryptedActivationKey, ref productProperties);
                else
                {
                    var productPropertiesRequest = new GetProductPropertiesRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey);
                    var getProductPropertiesResponse = GetQlmService(webServiceUrl, GUID, enableSoapExtension).GetProductPropertiesAsync(productPropertiesRequest).Result;
                    response = getProductPropertiesResponse.response;
                    productProperties = getProductPropertiesResponse.productProperties;
                }
            }
            catch (System.Net.WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return productProperties;
        }
    }
}
