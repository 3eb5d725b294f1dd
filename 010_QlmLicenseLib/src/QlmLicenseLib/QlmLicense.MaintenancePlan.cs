/*
 * Client-side calls to a license server: upgrading an activation key, cancelling maintenance plans
 * by filter, reading license and activation-log records, reading and setting maintenance plan
 * renewal dates, and renewing subscriptions. Every network call first runs CheckEncryption and
 * InitWsUtils before using the wsUtils field, and most then encrypt their key argument with the
 * key and encoding that wsUtils supplies. The URL picks the transport. A local RPC URL goes
 * through QlmHttpUtils at the address from CreateRPCWebServiceUrl. A SOAP URL goes through a
 * QlmService proxy, whose reported URL then replaces webServiceUrl. A WebException becomes
 * response text instead of being thrown, and the bool methods let ReadLicenseInfo decide success
 * from that text.
 */
using System;
using System.Data;
using System.Management;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides methods for validating customer licenses and interactive fulfilment of customer orders.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Upgrades the access license (activation key).
        /// </summary>
        /// <param name="webServiceUrl">The url to the QlmLicenseServer web service that will respond to the upgrade request.</param>
        /// <param name="activationKey">The current activation key for the license that will be upgraded.</param>
        /// <param name="productID">The product ID that will be requested by the software in the activation key.</param>
        /// <param name="majorVersion">The Major version number that will be requested by the software in the activation key.</param>
        /// <param name="minorVersion">The Minor version number that will be requested by the software in the activation key.</param>
        /// <param name="qlmVersion">The Qlm Version number that will be requested by the software in the activation key. Used to denote the version of the associated client application.</param>
        /// <param name="features">The features requrested in the activation key.</param>
        /// <param name="dtExpiry">The expiry date. Specifies whether or not the system license expires and gives the system license, if used, an expiry date.</param>
        /// <param name="expiryDuration">Determines whether or not the product license expires and if so gives the product license an expiry date in months</param>
        /// <param name="comment">A comment to be attached to the license upgrade record in the Qlm database.</param>
        /// <param name="newActivationKey">The new activation key.</param>
        /// <param name="response">A response message.</param>
        /// <returns>True if the license upgrade succeeded.</returns>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            QlmAspService.QlmService licenseServer = null;
            response = string.Empty;
            bool retVal = false;
            newActivationKey = string.Empty;
            // Unlike the other methods here, CheckEncryption and InitWsUtils sit inside the outer
            // try, so a failure in either becomes a failure message and a false return instead of
            // an exception.
            try
            {
                CheckEncryption();
                InitWsUtils(webServiceUrl);

                // This inner try catches only WebException, so a network failure still reaches
                // ReadLicenseInfo with the error text; any other exception jumps to the outer
                // handler and skips parsing.
                try
                {
                    // The features text is converted to an int array before either transport sees
                    // it.
                    int[] featuresVals = QlmLicenseUtils.GetFeaturesArrayFromString(this, features);
                    // Only the encrypted key is sent; the plain activationKey is kept for the
                    // failure message at the end.
                    string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                    // When the URL is neither RPC-local nor SOAP, no request is sent and response
                    // stays empty for ReadLicenseInfo.
                    if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                    {
                        response = QlmHttpUtils.UpgradeLicenseEx(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, featuresVals, dtExpiry, expiryDuration, comment);
                    }
                    else if (wsUtils.IsSoapWebService(webServiceUrl))
                    {
                        licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                        // webServiceUrl is overwritten with the proxy's URL, so a WebException
                        // from the next call is reported against that address.
                        webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);
                        response = licenseServer.UpgradeLicenseEx(encryptedActivationKey, productID, majorVersion, minorVersion, qlmVersion, featuresVals, dtExpiry, expiryDuration, comment);
                    }
                }
                catch (System.Net.WebException ex)
                {
                    response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
                }
   
                ILicenseInfo licenseInfo = new LicenseInfo();
                string error = string.Empty;
                // response is passed both as the text to parse and as the error output, so
                // whatever ReadLicenseInfo writes as its error becomes the response the caller
                // receives.
                if (ReadLicenseInfo(response, ref licenseInfo, ref response) == true)
                {
                    // newActivationKey is set only on a successful parse; on every other path it
                    // stays empty.
                    newActivationKey = QlmLicenseUtils.GetActivationKey(licenseInfo);
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                // The message combines the unencrypted key with the exception trace, and retVal
                // remains false.
                response = QlmLicenseUtils.Localization_EnglishOnly("Failed to upgrade ") + activationKey + QlmLicenseUtils.GetExceptionTrace(ex);
            }
            return retVal;
        }

       
        /// <summary>
        /// Cancels a plan by filter.
        /// </summary>
        /// <param name="webServiceUrl">The web Service URL.</param>
        /// <param name="filter">The filter.</param>
        /// <param name="response">The response.</param>
        /// <returns></returns>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            QlmAspService.QlmService licenseServer = null;
            response = string.Empty;
            // These two calls run before the try, so their exceptions reach the caller; only a
            // WebException from encryption or the request is caught below.
            CheckEncryption();
            InitWsUtils(webServiceUrl);
            try
            {
                // The whole filter string is encrypted, the same way keys are elsewhere in this
                // class.
                string encryptedFilter = QlmLicenseUtils.Encrypt(wsUtils, filter, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    response = QlmHttpUtils.CancelMaintenancePlanByFilter(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedFilter);
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);
                    response = licenseServer.CancelMaintenancePlanByFilter(encryptedFilter);
                }
            }
            catch (System.Net.WebException ex)
            {
                // The caller gets this message through the response out parameter; the return
                // value still comes from parsing it below.
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
            }
    
            ILicenseInfo licenseInfo = new LicenseInfo();
            string error=string.Empty;

            // Success depends only on whether response parses as license info. The parse error
            // goes into a local and is dropped, so callers must read response to learn why a
            // cancel failed.
            if (ReadLicenseInfo(response, ref licenseInfo, ref error) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Obtains an ILicenseInfo object for the specified license.
        /// </summary>
        /// <param name="webServiceUrl">The RPC Web Service URL</param>
        /// <param name="activationKey">An activation key</param>
        /// <param name="historyTable">Whether or not the DataSet should include associated records from the activation history log</param>
        /// <param name="dataSet">An XML string containing extended license information (associated activation, processor, and event log data)</param>
        /// <param name="response">A non success response if an error occurs</param>
        /// <returns></returns>

        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            // An empty computer ID and ExtendedLicenseInformation.Basic are passed on. With
            // historyTable false this takes the by-computer-ID request in GetLicenseInfoEx; with
            // true it takes the table query.
            return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }


       

        /// <summary>
        /// Obtains an ILicenseInfo object for the specified license.
        /// </summary>
        /// <param name="webServiceUrl">The RPC Web Service URL</param>
        /// <param name="activationKey">An activation key</param>
        /// <param name="computerID">The computer ID to use when validating. 
        /// If left blank, a unique ID for the physical hardware this software is currently executing on will be used.</param>
        /// <param name="historyTable">Whether or not the DataSet should include associated records from the activation history log</param>
        /// <param name="exLicenseInfo">Additional license information to pass back as string</param>
        /// <param name="dataSet">An XML string containing extended license information (associated activation, processor, and event log data)</param>
        /// <param name="response">A non success response if an error occurs</param>
        /// <returns></returns>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;

            CheckEncryption();
            InitWsUtils(webServiceUrl);
            try
            {
                // The table name and stored-procedure name are sent as plain strings to the SOAP
                // GetLicenseInfo call, both for history requests and for the fallback below.
                string dataTable = "Activation";
                string sp_GetActivationInfo_ByActivationKey = "sp_GetActivationInfo_ByActivationKey";

                // A blank or whitespace key returns null at once with an invalid-format response,
                // without reaching GetLicenseInfoFromResponse.
                if (string.IsNullOrWhiteSpace(activationKey))
                {
                    response = QlmLicenseUtils.StandardResponse(this, ResponseCodes.RESULT_INVALID_ACTIVATION_KEY_FORMAT, null, webServiceUrl);
                    return null;
                }

                //String Replacement has to be done here because this variable is used in the next query
                activationKey = activationKey.Replace("-", "");

                // Single quotes are doubled so the key stays one string literal: key AB'C12 gives
                // CONVERT(AK, 'System.String') = 'AB''C12'. This filter is sent unencrypted.
                string filter = "CONVERT(AK, 'System.String') = '" + activationKey.Replace("'", "''") + "'";

                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    if (historyTable)
                    {
                        string query = QlmLicenseUtils.Encrypt(wsUtils, dataTable, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                    }
                    else
                    {

                        string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                        // The RPC request carries the encrypted dashless key, the plain computerID
                        // and exLicenseInfo, and fills dataSet through its out parameter.
                        response = QlmHttpUtils.GetLicenseInfoByComputerIDEx(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, exLicenseInfo, out dataSet);
                    }
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    QlmAspService.QlmService licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);

                    if (historyTable)
                    {
                        // A SOAP history request uses the generic table query, with the filter and
                        // historyTable true.
                        response = licenseServer.GetLicenseInfo(dataTable, sp_GetActivationInfo_ByActivationKey, filter, historyTable, out dataSet);
                    }
                    else
                    {

                        string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                        try
                        {
                            // The enum is cast to int to match the SOAP signature.
                            response = licenseServer.GetLicenseInfoByComputerIDEx(encryptedActivationKey, computerID, (int)exLicenseInfo, out dataSet);
                        }
                        catch (System.Web.Services.Protocols.SoapException)
                        {
                            // If the server answers the by-computer-ID call with a SoapException,
                            // the request is retried as the table query without history.
                            // computerID and exLicenseInfo are not sent on this retry.
                            response = licenseServer.GetLicenseInfo(dataTable, sp_GetActivationInfo_ByActivationKey, filter, false, out dataSet);
                        }

                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
                // A network failure is both logged and turned into response text; execution then
                // still falls through to GetLicenseInfoFromResponse.
                CommonSupport.LogError(1, 750, "QlmLicense.GetLicenseInfo", CommonSupport.Localization_EnglishOnly("Unexpected Error: ") + Support.GetExceptionTrace(ex));
            }
            catch (Exception ex)
            {
                // Exceptions raised inside the try are not rethrown: after logging, response holds
                // a standard exception response, and the result is built from it.
                CommonSupport.LogError(1, 755, "QlmLicense.GetLicenseInfo", CommonSupport.Localization_EnglishOnly("Unexpected Error: " + Support.GetExceptionTrace(ex)));
                response = QlmLicenseUtils.StandardResponseThrowException(CreateNameSpace(), ex, webServiceUrl);
            }
            // The result is built from the dashless key, the response and whatever dataSet holds,
            // including after a caught error.
            return GetLicenseInfoFromResponse(activationKey, response, dataSet, exLicenseInfo);
        }

        /// <summary>
        /// Builds an ILicenseInfo from the first row of the first table in serialized DataSet text.
        /// Returns null when the text is blank, the parsed set is null or empty, the first table
        /// has no rows, or an exception occurs before the object is created.
        /// </summary>
        private ILicenseInfo ReadLicenseInfoFromDataSet(string licenseKey, string response, string dataSet, ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licenseInfo = null;
            if (string.IsNullOrWhiteSpace(dataSet))
                return null;
            try
            {
                DataSet ds = DataTableUtils.GetDataSetFromData(dataSet);
                // Here GetRowCount is applied to the table collection, so this check counts
                // tables; the check below counts the rows of table 0.
                if ((ds != null) && (DataTableUtils.GetRowCount(DataTableUtils.GetTables(ds)) > 0))
                {
                    if (DataTableUtils.GetRowCount(DataRowCollectionUtils.GetRows(DataTableUtils.GetTableAt(DataTableUtils.GetTables(ds), 0))) > 0)
                    {
                        DataRow dr = DataRowCollectionUtils.GetRowAt(DataRowCollectionUtils.GetRows(DataTableUtils.GetTableAt(DataTableUtils.GetTables(ds), 0)), 0);

                        licenseInfo = new LicenseInfo();
                        // The row's columns are copied into the new object; any rows after the
                        // first are ignored.
                        LicenseInfoFields.SetField(licenseInfo, dr);

                        // Only for Timebombs is the response text parsed as well, and its DataSet
                        // is attached to the row-built object. If that parse fails, licenseInfo
                        // keeps only the row fields.
                        if (exLicenseInfo == ExtendedLicenseInformation.Timebombs)
                        {
                            ILicenseInfo responseLicenseInfo = new LicenseInfo();
                            string error = string.Empty;
                            if (ReadLicenseInfo(response, ref responseLicenseInfo, ref error) == true)
                            {
                                LicenseInfoFields.SetDataSet(licenseInfo, LicenseInfoUtils.GetDataSet(responseLicenseInfo));
                            }
                        }
                    }
                    else
                    {
                        // Code 775 marks a first table without rows and 770 a missing or
                        // table-less set. Both entries include the key and the full dataSet text.
                        CommonSupport.LogError(4, 775, "QlmLicense.GetLicenseInfo", CommonSupport.Localization_EnglishOnly("Table not found in license data, No Records Present for licenseKey : ") + licenseKey + CommonSupport.Localization_EnglishOnly("and dataSet : ") + dataSet);
                    }
                }
                else
                {
                    CommonSupport.LogError(4, 770, "QlmLicense.GetLicenseInfo", CommonSupport.Localization_EnglishOnly("Table not found in license data, No Records Present for licenseKey : ") + licenseKey + CommonSupport.Localization_EnglishOnly("and dataSet : ") + dataSet);
                }
            }

            catch (Exception ex)
            {
                // If the exception comes after licenseInfo is created, the object is returned as
                // filled so far; otherwise the result is null.
                CommonSupport.LogError(1, 765, "QlmLicense.GetLicenseInfo", CommonSupport.Localization_EnglishOnly("Unexpected Error: " + Support.GetExceptionTrace(ex)));
            }

            return licenseInfo;
        }


        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            ILicenseInfo licenseInfo = null;
            CheckEncryption();
            InitWsUtils(webServiceUrl);
            try
            {

                // Both the key and the computer ID are required. Each blank case gets its own
                // response code and a null result.
                if (string.IsNullOrWhiteSpace(activationKey))
                {
                    response = QlmLicenseUtils.StandardResponse(this, ResponseCodes.RESULT_INVALID_ACTIVATION_KEY_FORMAT, null, webServiceUrl);
                    return null;
                }

                if (string.IsNullOrWhiteSpace(computerID))
                {
                    response = QlmLicenseUtils.StandardResponse(this, ResponseCodes.RESULT_INVALID_COMPUTER_ID, null, webServiceUrl);
                    return null;
                }
                //String Replacement has to be done here because this variable is used in the next query
                activationKey = activationKey.Replace("-", "");
                // Only the key is encrypted; computerID is sent as given.
                string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);

                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    response = QlmHttpUtils.GetActivationLogLicenseInfo(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, out dataSet);
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    QlmAspService.QlmService licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);
                    response = licenseServer.GetActivationLogLicenseInfo(encryptedActivationKey, computerID, out dataSet);

                }
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is caught here; other exceptions from the request propagate to
                // the caller.
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
            }

            // This parsing is outside the try and never looks at response, so the result depends
            // only on dataSet: its first row of table 0 is mapped through ActivationInfoFields, or
            // null is returned when there is no row.
            DataSet ds = DataTableUtils.GetDataSetFromData(dataSet);
            if ((ds != null) && (DataTableUtils.GetRowCount(DataTableUtils.GetTables(ds)) > 0))
            {
                if (DataTableUtils.GetRowCount(DataRowCollectionUtils.GetRows(DataTableUtils.GetTableAt(DataTableUtils.GetTables(ds), 0))) > 0)
                {
                    DataRow dr = DataRowCollectionUtils.GetRowAt(DataRowCollectionUtils.GetRows(DataTableUtils.GetTableAt(DataTableUtils.GetTables(ds), 0)), 0);
                    licenseInfo = new LicenseInfo();
                    ActivationInfoFields.SetField(licenseInfo, dr);
                }
            }
            return licenseInfo;
        }



      
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            // MinValue is returned when neither transport matches or when the SOAP call throws a
            // WebException, so callers can test for it.
            DateTime MaintenancePlanRenewalDate = DateTime.MinValue;

            CheckEncryption();
            InitWsUtils(webServiceUrl);
            string response = string.Empty;
            try
            {
                string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    // The two transports return the pair in opposite ways: RPC returns the
                    // response text and gives the date through out, while SOAP returns the date
                    // and gives the response through out.
                    response = QlmHttpUtils.GetMaintenancePlanRenewalDate(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedActivationKey, out MaintenancePlanRenewalDate);
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    QlmAspService.QlmService licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);
                    MaintenancePlanRenewalDate = licenseServer.GetMaintenancePlanRenewalDate(encryptedActivationKey, out response);
                }
            }
            catch (System.Net.WebException ex)
            {
                // The message is built but never returned, because response is a local; the caller
                // sees only the date.
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
            }
            return MaintenancePlanRenewalDate;
        }


      
        /// <summary>
        /// Gets the Maintenance Plan Renewal date by computer key.
        /// </summary>
        /// <param name="webServiceUrl">The web Service URL.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <returns></returns>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            DateTime MaintenancePlanRenewalDate = DateTime.MinValue;

            CheckEncryption();
            InitWsUtils(webServiceUrl);
            string response = string.Empty;
            try
            {
                // The computer key is encrypted the same way activation keys are. The rest of the
                // flow and the MinValue default match GetMaintenancePlanRenewalDate.
                string encryptedComputerKey = QlmLicenseUtils.Encrypt(wsUtils, computerKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    response = QlmHttpUtils.GetMaintenancePlanRenewalDateByComputerKey(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedComputerKey, out MaintenancePlanRenewalDate);
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    QlmAspService.QlmService licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);
                    MaintenancePlanRenewalDate = licenseServer.GetMaintenancePlanRenewalDateByComputerKey(encryptedComputerKey, out response);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
            }
            // As in the activation-key version, the response text stays local, and failures show
            // only as the default date.
            return MaintenancePlanRenewalDate;
        }



       
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;

            CheckEncryption();
            InitWsUtils(webServiceUrl);
            string response = string.Empty;
            try
            {
                string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    // Only the key is encrypted; the date is passed as a DateTime on both
                    // transports.
                    response = QlmHttpUtils.SetMaintenancePlanRenewalDate(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedActivationKey, maintenancePlanRenewalDate);
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    QlmAspService.QlmService licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);
                    response = licenseServer.SetMaintenancePlanRenewalDate(encryptedActivationKey, maintenancePlanRenewalDate);
                }
            }
            catch (System.Net.WebException ex)
            {
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string error = string.Empty;

            // errorMessage is ReadLicenseInfo's error output, so on failure it carries the parse
            // error. The raw response, including any WebException message, stays local.
            if (ReadLicenseInfo(response, ref licenseInfo, ref errorMessage) == true)
            {
                return true;
            }
            return false;
        }



       
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            // Forwards -1 as quantity, false for floating and empty product properties to
            // RenewSubscriptionEx.
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }

       
        /// <summary>
        /// Renews a subscription, also allowed the quantity, floating and ProductPropertie attributes to be requested.
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="activationKey"></param>
        /// <param name="expiryDate"></param>
        /// <param name="quantity"></param>
        /// <param name="floating"></param>
        /// <param name="productProperties"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            errorMessage = string.Empty;

            CheckEncryption();
            InitWsUtils(webServiceUrl);
            string response = string.Empty;
            try
            {
                string encryptedActivationKey = QlmLicenseUtils.Encrypt(wsUtils, activationKey, QlmLicenseUtils.GetEncryptionKey(wsUtils), encryptionEncoding);
                if (wsUtils.IsRPCLocalWebService(webServiceUrl))
                {
                    // The RPC request always carries the GetInnerSoapExceptionEnabled flag.
                    response = QlmHttpUtils.RenewSubscription(this, wsUtils.CreateRPCWebServiceUrl(webServiceUrl), encryptedActivationKey, expiryDate, quantity, floating, productProperties, GetInnerSoapExceptionEnabled());
                }
                else if (wsUtils.IsSoapWebService(webServiceUrl))
                {
                    QlmAspService.QlmService licenseServer = wsUtils.InitQlmService(webServiceUrl, GetTimeoutValueQlmWebServices(), enableSoapExtension);
                    webServiceUrl = wsUtils.GetUpdatedWebServiceUrl(licenseServer);

                    try
                    {
                        // The six-argument SOAP operation, which includes the flag, is tried
                        // first.
                        response = licenseServer.RenewSubscription(encryptedActivationKey, expiryDate, quantity, floating, productProperties, GetInnerSoapExceptionEnabled());

                    }
                    catch (System.Web.Services.Protocols.SoapException)
                    {
                        // On a SoapException the request is retried without the flag. A
                        // WebException from this retry is caught below, but a second SoapException
                        // propagates to the caller.
                        response = licenseServer.RenewSubscription(encryptedActivationKey, expiryDate, quantity, floating, productProperties);

                    }


                }
            }
            catch (System.Net.WebException ex)
            {
                response = QlmLicenseUtils.WebSeviceExceptionMessage(this, CreateNameSpace(), ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            string error = string.Empty;

            // As in SetMaintenancePlanRenewalDate, success means the response parsed, and
            // errorMessage receives the parse error otherwise.
            if (ReadLicenseInfo(response, ref licenseInfo, ref errorMessage) == true)
            {
                return true;
            }
            return false;
        }

    }
}
