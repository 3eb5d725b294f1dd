using Microsoft.Win32;
using System;
using System.Data;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        /// <summary>
        /// Update Server Logging Level.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="loggingLevel">The logging level.</param>
        /// <returns>true if the server accepted the request, false otherwise.</returns>
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {
            DisplayNagDialog();
            // Validation runs before any encryption or network call, so a failure throws out of
            // this method before the server is contacted.
            ValidateLicenseOrThrow(webServiceUrl);

            string xmlResults = string.Empty;
            try
            {
                wsUtils.EncryptData(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.UpdateLoggingLevel(this, GetWebServiceUrl(webServiceUrl), loggingLevel);
                }
                else
                {
                    xmlResults = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension).UpdateLoggingLevelAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result.result;
                }
            }
            catch (WebException e)
            {
                // A connection failure is turned into error XML of the same shape as a server
                // reply, so one ParseResults check decides the result on every path.
                xmlResults = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // Only the success flag is used. The parsed license info and error message are
            // discarded.
            ILicenseInfo licInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (!ParseResults(xmlResults, ref licInfo, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update Order Status.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="orderID">The order ID.</param>
        /// <param name="orderStatus">The order status.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>true if the server accepted the request, false otherwise.</returns>
        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // Write operations such as order status, upgrade, cancel, setting a renewal date
                // and renewal encrypt with AdminEncryptionKey. Read and check operations use
                // CommunicationEncryptionKey.
                string encOrderID = wsUtils.EncryptData(orderID, wsUtils.AdminEncryptionKey, encryptionEncoding);

                // Any value other than true, in practice false, falls to the SOAP client.
                switch (UseNetCoreServer(webServiceUrl))
                {
                    default:
                        response = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension).UpdateOrderStatusAsync(QlmWebServiceUtils.soapExtension, encOrderID, orderStatus).Result.response;
                        break;

                    case true:
                        response = QlmLicenseWebServiceExtensions.UpdateOrderStatus(this, GetWebServiceUrl(webServiceUrl), encOrderID, orderStatus);
                        break;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);

            }
            ILicenseInfo licInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (!ParseResults(response, ref licInfo, ref errorMessage))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Upgrades the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">Major version of the product.</param>
        /// <param name="minorVersion">Minor version of the product.</param>
        /// <param name="qlmVersion">The qml version.</param>
        /// <param name="features">The product features.</param>
        /// <param name="dtExpiry">The expiry date.</param>
        /// <param name="expiryDuration">The expiry duration.</param>
        /// <param name="comment">The user comment.</param>
        /// <param name="newActivationKey">The "issued" activation key.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>
        /// true if the request to the web server has succeeded, false otherwise.
        /// </returns>
        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID,
          int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool resultState = false;
            newActivationKey = string.Empty;

            // This outer catch also covers DisplayNagDialog and ValidateLicenseOrThrow. A
            // validation failure becomes a false return with a formatted message instead of an
            // exception, unlike most methods in this class.
            try
            {

                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.UpgradeLicense(this, GetWebServiceUrl(webServiceUrl), encActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var client = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                        // The SOAP path calls the UpgradeLicenseEx operation, while the newer
                        // server path uses UpgradeLicense. Both receive the same arguments.
                        response = client.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment).Result.response;
                    }
                }
                catch (WebException e)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                }

                ILicenseInfo licInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                // Here response is also passed as the error-message argument. Whatever
                // ParseResults writes there replaces the raw server reply that the caller receives
                // in response.
                if (ParseResults(response, ref licInfo, ref response))
                {
                    newActivationKey = licInfo.ActivationKey;
                    resultState = true;
                }
            }
            catch (Exception ex)
            {
                response = string.Format(Resources.Res_ExceptionUpgradingLicense, activationKey, ex.Message);
            }

            return resultState;

        }

        /// <summary>
        /// Upgrades the license.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="productID">The product ID.</param>
        /// <param name="majorVersion">Major version of the product.</param>
        /// <param name="minorVersion">Minor version of the product.</param>
        /// <param name="qlmVersion">The qml version.</param>
        /// <param name="features">The product features.</param>
        /// <param name="dtExpiry">The expiry date.</param>
        /// <param name="expiryDuration">The expiry duration.</param>
        /// <param name="comment">The user comment.</param>
        /// <param name="newActivationKey">The "issued" activation key.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>
        /// true if the request to the web server has succeeded, false otherwise.
        /// </returns>
        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID,
          int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool resultState = false;
            newActivationKey = string.Empty;

            // Like UpgradeLicense, the outer catch turns validation failures and any other
            // exception into a false return with a formatted message.
            try
            {

                DisplayNagDialog();
                ValidateLicenseOrThrow(webServiceUrl);

                try
                {
                    // The feature string is converted to IDs inside the try block, so a conversion
                    // exception is caught by the outer handler and reported as an upgrade failure.
                    int[] featureIDs = ConvertFeaturesToArray(features);
                    string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);

                    if (UseNetCoreServer(webServiceUrl))
                    {
                        response = QlmLicenseWebServiceExtensions.UpgradeLicenseEx(this, GetWebServiceUrl(webServiceUrl), encActivationKey, productID, majorVersion, minorVersion, qlmVersion, featureIDs, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var client = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                        response = client.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, productID, majorVersion, minorVersion, qlmVersion, featureIDs, dtExpiry, expiryDuration, comment).Result.response;
                    }
                }
                catch (WebException e)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                }

                ILicenseInfo licInfo = new LicenseInfo();
                string errorMessage = string.Empty;
                // As in UpgradeLicense, response doubles as the error-message argument, so
                // ParseResults may overwrite the raw reply returned to the caller.
                if (ParseResults(response, ref licInfo, ref response))
                {
                    newActivationKey = licInfo.ActivationKey;
                    resultState = true;
                }
            }
            catch (Exception ex)
            {
                response = string.Format(Resources.Res_ExceptionUpgradingLicense, activationKey, ex.Message);
            }

            return resultState;
        }


        /// <summary>
        /// Cancel Maintenance By Filter.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="filter">A string containing filtered names, comma delimited, ie: "email=&lt;email&gt;,orderid=&lt;orderid&gt;</param>
        /// <param name="response">a string containing the web server's response.</param>
        /// <returns>
        ///   <c>true</c> if the server accepted the request; otherwise, <c>false</c>.
        /// </returns>
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // The whole comma-delimited filter string is encrypted as one value with the admin
                // key.
                string encFilter = wsUtils.EncryptData(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);
                // Same dispatch as UpdateOrderStatus: true uses the newer server and the default
                // uses the SOAP client.
                switch (UseNetCoreServer(webServiceUrl))
                {
                    default:
                        response = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension).CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, encFilter).Result.result;
                        break;

                    case true:
                        response = QlmLicenseWebServiceExtensions.CancelMaintenancePlanByFilter(this, GetWebServiceUrl(webServiceUrl), encFilter);
                        break;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            string errorMessage = string.Empty;

            if (!ParseResults(response, ref licInfo, ref errorMessage))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Gets the license info.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="historyTable">if set to <c>true</c> [history table].</param>
        /// <param name="dataSet">a string containing License Info data in the event that the web server's response is positive. Empty string if the web server's response is negative.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>
        /// The license info, or null if no license was found.
        /// </returns>
        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            // This overload always sends an empty computer ID and requests only Basic information.
            return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }

        /// <summary>
        /// Gets the license info.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerID">A string containing the computer id.</param>
        /// <param name="historyTable">if set to <c>true</c> [history table].</param>
        /// <param name="exLicenseInfo">The extended license information to request.</param>
        /// <param name="dataSet">a string containing License Info data in the event that the web server's response is positive. Empty string if the web server's response is negative.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>
        /// The license info, or null if no license was found.
        /// </returns>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                const string xmlFieldName = "ActivationKey";
                const string xmlFieldOperator = "=";


                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.Res_ValidateOnServer_NoActivationKey, null, webServiceUrl);
                    // An empty or null key returns null before any server call. The error response
                    // is built without an exception.
                    return null;
                }

                // Dashes are removed before the key is encrypted, quoted into the filter, or
                // passed on to ConvertDataSetToLicenseInfo. A key of "AB12-CD34" is sent as
                // "AB12CD34".
                activationKey = activationKey.Replace("-", "");
                // The value is wrapped in a space and single quotes on each side. "AB12CD34"
                // becomes " 'AB12CD34' " for the ActivationKey = filter.
                string xmlFieldValue = $" '{activationKey}' ";

                if (UseNetCoreServer(webServiceUrl))
                {
                    if (historyTable)
                    {
                        wsUtils.EncryptData(xmlFieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    }
                    else
                    {
                        string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                        response = QlmLicenseWebServiceExtensions.GetLicenseKeyInformationEx(this, GetWebServiceUrl(webServiceUrl), encActivationKey, computerID, exLicenseInfo, ref dataSet);
                    }
                }
                else
                {
                    var ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    if (historyTable)
                    {
                        wsUtils.EncryptData(xmlFieldName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                        // The history query is a field/operator/value filter on ActivationKey. It
                        // sends the unencrypted, quoted key and asks for the history table.
                        var request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, xmlFieldName, xmlFieldOperator, xmlFieldValue, historyTable, dataSet);
                        var info = ws.GetLicenseInfoAsync(request).Result;
                        response = info.result;
                        dataSet = info.dataSet;
                    }
                    else
                    {
                        try
                        {
                            string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                            // The non-history query sends the encrypted key, the computer ID as
                            // given, and the requested extended-information flags as an int.
                            var request = new QlmAspService.GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension, encActivationKey, computerID, (int)exLicenseInfo, dataSet);
                            var info = ws.GetLicenseKeyInformationExAsync(request).Result;
                            response = info.result;
                            dataSet = info.dataSet;
                        }
                        catch (AggregateException ex)
                        {
                            // Only an AggregateException carrying this exact HRESULT leads to the
                            // older GetLicenseInfo query, which filters on ActivationKey = the
                            // quoted key. Any other AggregateException is dropped without logging,
                            // leaving response and dataSet empty, so the method returns null.
                            if (Marshal.GetHRForException(ex) == -2146233088)
                            { 
                                // Method not found on the server.
                                LogEvent(2, 745, THIS_MODULE, "GetLicenseKeyInformation method not found on server. Trying GetLicenseInfo...");
                                var request = new QlmAspService.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, xmlFieldName, xmlFieldOperator, xmlFieldValue, historyTable, dataSet);
                                var info = ws.GetLicenseInfoAsync(request).Result;
                                response = info.result;
                                dataSet = info.dataSet;
                            }
                        }
                        catch (Exception e)
                        {
                            // Any other failure of the non-history SOAP call is logged here, and
                            // response and dataSet stay empty.
                            LogEvent(1, 760, THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", e.Message));
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
                LogEvent(1, 750, THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", e.Message));
            }
            catch (Exception e)
            {
                // Exceptions other than WebException are turned into server-error XML rather than
                // rethrown. After validation, this method reports failure as a null result plus an
                // error response.
                LogEvent(1, 755, THIS_MODULE, string.Format("Exception in GetLicenseKeyInformation: {0},", e.Message));
                response = CreateServerErrorXml(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // Only the data set decides the returned object. An error response with no data set
            // gives null.
            return ConvertDataSetToLicenseInfo(activationKey, response, dataSet, exLicenseInfo);
        }

        private ILicenseInfo ConvertDataSetToLicenseInfo(string activationKey, string response, string dataSet, ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licInfo = null;
            // An empty data set means nothing was found, so the method returns null without
            // parsing.
            if (string.IsNullOrEmpty(dataSet))
                return null;
            try
            {
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of the first table is used. Any further rows are
                        // ignored.
                        DataRow row = ds.Tables[0].Rows[0];
                        licInfo = new LicenseInfo();
                        licInfo.Initialize(row);

                        // Bit 1 of exLicenseInfo requests remaining deactivations. That value is
                        // read from the response string, not from the data set row, and is copied
                        // only if the response parses.
                        if (HasFlagSet(1, (int)exLicenseInfo))
                        {
                            ILicenseInfo remainingDeactivationsLicInfo = new LicenseInfo();
                            string errorMessageForDeactivationsLeft = string.Empty;
                            if (ParseResults(response, ref remainingDeactivationsLicInfo, ref errorMessageForDeactivationsLeft))
                            {
                                licInfo.RemainingDeactivations = remainingDeactivationsLicInfo.RemainingDeactivations;
                            }
                        }

                    }
                    else
                    {
                        // Both "no rows" and "no tables" log the key and the raw data set, each
                        // under its own event number.
                        LogEvent(4, 775, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                    }
                }
                else
                {
                    LogEvent(4, 770, THIS_MODULE, "No license found for activation key: " + activationKey + ". Dataset: " + dataSet);
                }
            }
            catch (Exception e)
            {
                // An exception thrown after the row is loaded still returns the LicenseInfo built
                // so far. An exception thrown earlier returns null.
                LogEvent(1, 765, THIS_MODULE, string.Format("Exception in ConvertDataSetToLicenseInfo: {0},", e.Message));
            }

            return licInfo;
        }

        /// <summary>
        /// Gets Activation Log License info.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The license key.</param>
        /// <param name="computerID">A string containing the computer id.</param>
        /// <param name="dataSet">A string containing License Info data in the event that the web server's response is positive. Empty string if the web server's response is negative.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>The license info from the activation log, or null if none was found.</returns>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            response = string.Empty;
            dataSet = string.Empty;
            ILicenseInfo licInfo = null;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // Both the activation key and the computer ID are required. Either one missing
                // returns null before any server call, with the reason in response.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.Res_NoActivationKey, null, webServiceUrl);
                    return null;
                }

                if (string.IsNullOrEmpty(computerID))
                {
                    response = ConstructErrorResponse(Resources.Res_NoComputerID, null, webServiceUrl);
                    return null;
                }

                activationKey = activationKey.Replace("-", "");
                // Only the dash-stripped activation key is encrypted. The computer ID is sent as
                // given.
                var encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetActivationLogLicenseInfo(this, GetWebServiceUrl(webServiceUrl), encActivationKey, computerID, ref dataSet);
                }
                else
                {
                    var ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);

                    var request = new QlmAspService.GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encActivationKey, computerID, dataSet);
                    var info = ws.GetActivationLogLicenseInfoAsync(request).Result;
                    response = info.result;
                    dataSet = info.dataSet;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            // The data set is parsed outside the try block. Only the first row of the first table
            // is read, through the activation-log initializer.
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                var row = ds.Tables[0].Rows[0];
                licInfo = new LicenseInfo();
                licInfo.InitializeFromActivationLog(row);
            }

            return licInfo;

        }


        /// <summary>
        /// Gets the maintenance plan renewal date.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <returns>
        /// The date the maintenance plan was renewed.
        /// </returns>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            // DateTime.MinValue is returned when the call fails or no date is set, so callers must
            // treat it as "no date".
            DateTime renewalDate = DateTime.MinValue;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), encActivationKey, ref renewalDate);
                }
                else
                {
                    var ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    var request = new QlmAspService.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, encActivationKey);
                    var info = ws.GetMaintenancePlanRenewalDateAsync(request).Result;
                    string response = info.response;
                    renewalDate = info.maintenanceRenewalDate;
                }
            }
            catch (WebException e)
            {
                // The error XML is built but not kept. The unchanged DateTime.MinValue is the only
                // sign of failure.
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            return renewalDate;
        }


        /// <summary>
        /// Gets the maintenance plan renewal date by computer key.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <returns>
        /// The date the maintenance plan was renewed.
        /// </returns>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            // DateTime.MinValue is returned when the call fails or no date is set.
            DateTime renewalDate = DateTime.MinValue;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                string encComputerKey = wsUtils.EncryptData(computerKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetMaintenancePlanRenewalDateByComputerKey(this, GetWebServiceUrl(webServiceUrl), encComputerKey, ref renewalDate);
                }
                else
                {
                    var ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    var request = new QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, encComputerKey);
                    var info = ws.GetMaintenancePlanRenewalDateByComputerKeyAsync(request).Result;
                    string response = info.response;
                    renewalDate = info.maintenanceRenewalDate;
                }
            }
            catch (WebException e)
            {
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            return renewalDate;
        }

        /// <summary>
        /// Sets the maintenance plan renewal date.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="maintenancePlanRenewalDate">The maintenance plan renewal date.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>true if successful, false if errors</returns>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.SetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), encActivationKey, maintenancePlanRenewalDate);
                }
                else
                {
                    response = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension).SetMaintenancePlanRenewalDateAsync(QlmWebServiceUtils.soapExtension, encActivationKey, maintenancePlanRenewalDate).Result.response;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            string tempErrorMessage = string.Empty;
            // ParseResults writes directly into the caller's errorMessage, so it carries the
            // server's reason on false.
            if (!ParseResults(response, ref licInfo, ref errorMessage))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Renews the subscription - Allows renewal of subscription licenses.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="expiryDate">The new expiry date.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            // This overload passes -1 for quantity, false for floating and an empty
            // product-properties string. RenewSubscriptionEx forwards them to the server
            // unchanged.
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }


        /// <summary>
        /// Renews the subscription - Allows renewal of subscription licenses.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="expiryDate">The new expiry date.</param>
        /// <param name="quantity">The new quantity.</param>
        /// <param name="floating">if set to <c>true</c> [floating].</param>
        /// <param name="productProperties">The product properties.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            errorMessage = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            string response = string.Empty;

            try
            {
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The library Version is sent so the server can tell which client called. The
                    // older SOAP fallback below cannot carry it.
                    response = QlmLicenseWebServiceExtensions.RenewSubscriptionEx2(this, GetWebServiceUrl(webServiceUrl), encActivationKey, expiryDate, quantity, floating, productProperties, Version);
                }
                else
                {
                    var ws = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    try
                    {
                        response = ws.RenewSubscriptionEx2Async(QlmWebServiceUtils.soapExtension, encActivationKey, expiryDate, quantity, floating, productProperties, Version).Result.response;
                    }
                    catch (AggregateException ex)
                    {
                        // Only this HRESULT leads to the older RenewSubscriptionEx operation,
                        // which takes no Version argument. Any other AggregateException is
                        // dropped, leaving response empty for ParseResults to judge.
                        if (Marshal.GetHRForException(ex) == -2146233077)
                        {
                            // Method not found on the server.
                            response = ws.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, expiryDate, quantity, floating, productProperties).Result.response;
                        }
                    }
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }


            ILicenseInfo licInfo = new LicenseInfo();
            string tempErrorMessage = string.Empty;

            if (!ParseResults(response, ref licInfo, ref errorMessage))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Renew the maintenance plan.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="renewalDate">The renewal date.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool resultState = false;

            string response = string.Empty;

            // This method runs no DisplayNagDialog or ValidateLicenseOrThrow step. Because it
            // catches every exception, it never throws, and any failure shows up as false with
            // errorMessage set.
            try
            {
                // The URL is resolved before UseNetCoreServer sees it, and the resolved value is
                // also used in the error messages. The other methods test the raw URL and resolve
                // it only for the newer server call.
                webServiceUrl = GetWebServiceUrl(webServiceUrl);
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.RenewMaintenancePlanEx(this, webServiceUrl, encActivationKey, renewalDate);
                }
                else
                {
                    // This path uses GetServiceClient with the guid field, not CreateServiceClient
                    // with the GUID property and enableSoapExtension as elsewhere.
                    response = GetServiceClient(webServiceUrl, this.guid).RenewMaintenancePlanExAsync(QlmWebServiceUtils.soapExtension, encActivationKey, renewalDate).Result.response;
                }


                // A null licInfo is passed by ref. Only the bool result and errorMessage are used
                // here.
                ILicenseInfo licInfo = null;
                resultState = ParseResults(response, ref licInfo, ref errorMessage);
            }
            catch (WebException e)
            {
                errorMessage = ConstructErrorResponse(Resources.Res_ExceptionRenewingMaintenancePlan, e, webServiceUrl);
            }
            catch (Exception e)
            {
                errorMessage = CreateServerErrorXml(Resources.Res_ExceptionRenewingMaintenancePlan, e, webServiceUrl);
            }

            return resultState;
        }

     

        /// <summary>
        /// Checks the server to see if the license has been blacklisted i.e. illegal.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">A string containing the computer id.</param>
        /// <param name="computerName">The computer name.</param>
        /// <param name="qlmVersion">The qlm version.</param>
        /// <param name="response">a string containing the web server's response (result info if bool method returns true - error info if bool method returns false).</param>
        /// <returns>True if license is blacklisted, false otherwise.</returns>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            ValidateLicenseOrThrow(webServiceUrl);

            try
            {
                // Only the activation key is encrypted. The computer key, ID, name and version are
                // sent as given.
                string encActivationKey = wsUtils.EncryptData(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                DetermineComputerType();
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IsIllegalComputer(this, GetWebServiceUrl(webServiceUrl), encActivationKey, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    response = CreateServiceClient(webServiceUrl, this.GUID, enableSoapExtension).IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, encActivationKey, computerKey, computerID, computerName, qlmVersion).Result.results;
                }
            }
            catch (WebException e)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e, webServiceUrl);
            }

            ILicenseInfo licInfo = new LicenseInfo();
            string errorMessage = string.Empty;
            if (ParseResults(response, ref licInfo, ref errorMessage))
            {
                // A reply that parses marks the computer illegal only when its status is
                // LicenseInvalid. Every other status returns false.
                if (licInfo.Status == LicenseStatus.LicenseInvalid)
                {
                    return true;
                }
                return false;
            }

            // A reply that ParseResults rejects counts as blacklisted. That includes the error XML
            // built from a WebException, so a failed connection reports the computer as illegal.
            return true;
        }
    }
}
