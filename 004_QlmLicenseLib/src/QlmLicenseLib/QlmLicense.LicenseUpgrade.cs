/*
 * Sends administrative license operations and license queries to the license server and turns the
 * replies into success flags, license objects or dates. Each public method follows the same
 * sequence: show the nag dialog, set the connection protocol from the URL, and encrypt the
 * sensitive argument with the admin or the communication key. It then sends the request either
 * through the .NET Core extension overloads or through a SOAP client, blocking on each async call
 * with .Result. Replies go to ParseResults or, for license queries, are read from the returned
 * dataSet XML into a LicenseInfo. All methods share the instance's wsUtils, encryptionEncoding,
 * GUID and enableSoapExtension settings.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Security.Cryptography;
using System.Net;
using System.Xml.Schema;


using QLMPortal.API.Core;
using QLMPortal.API.Core.Filters;

using QlmLicenseLib.QlmWebService;

using QlmAspService;

using System.Runtime.InteropServices;
using System.Net.Http;

namespace QlmLicenseLib
{
    // The QlmLicense class contains the functionality for communicating with the license server
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        // Communication calls
        #region IQlm Members

        public bool UpdateLicenseKey(string webServiceUrl, string currentKey, string newKey, out string response)
        {
            // Assigned first so the out parameter has a value; the server reply or an error
            // message replaces it below.
            response = string.Empty;

            DisplayNagDialog();

            // Runs before any client is built, so the protocol chosen from the URL is in effect
            // for the request that follows.
            SetConnectionProtocol(webServiceUrl);

            QlmService client;

            try
            {
                // Builds an XML fragment with an ActivationKey element whose "new" attribute is
                // the new key appended to a fixed literal prefix.
                var args = new IsXmlArgument();
                args.AddFullElement("ActivationKey");
                args.AddAttribute("new", string.Format("20-0116522416-862596-0{0}", newKey));
                args.EndFullElement();


                string strArgs = args.GetStringFragment();
                // Administrative calls such as this one encrypt with AdminEncryptionKey, while the
                // query methods further down use CommunicationEncryptionKey.
                string encryptedCurrentKey = wsUtils.EncryptString(currentKey, wsUtils.AdminEncryptionKey, encryptionEncoding);


                // Selects the transport; both branches leave the server reply in response, so the
                // parsing below does not depend on which one ran.
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The out value upgradedKey is not used; only the response string takes part
                    // in the result.
                    response = this.UpdateLicenseInfoEx2(GetWebServiceUrl(webServiceUrl), encryptedCurrentKey, strArgs, false, string.Empty, out string upgradedKey);
                }
                else
                {
                    client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    // .Result blocks the calling thread until the SOAP reply arrives; exceptions
                    // from the task surface wrapped in an AggregateException.
                    response = client.UpdateLicenseInfoAsync(QlmWebServiceUtils.soapExtension, encryptedCurrentKey, strArgs, "1", string.Empty).Result.response;

                }


            }
            catch (WebException ex)
            {
                // The error text takes the place of the reply and still goes through ParseResults
                // below, whose verdict becomes the return value.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // licObj and unimportantData are scratch targets; only the boolean that ParseResults
            // returns is used.
            ILicenseInfo licObj = new LicenseInfo();
            string unimportantData = string.Empty;
            if (ParseResults(response, ref licObj, ref unimportantData))
                return true;

            return false;

        }


        // Updates the server logging level.
        public bool UpdateLoggingLevel(string webServiceUrl, int loggingLevel)
        {

            // Same preamble as the other calls: nag dialog first, then protocol selection for this
            // URL.
            DisplayNagDialog();

            SetConnectionProtocol(webServiceUrl);

            // Web request
            string result = string.Empty;
            try
            {

                // Encrypt Product Name using Client Key
                string encryptedProductName = this.wsUtils.EncryptString(productName, this.wsUtils.CommunicationEncryptionKey, this.encryptionEncoding);


                if (UseNetCoreServer(webServiceUrl))
                {
                    // Calls the extension method in static form with this as the instance, giving
                    // the .NET Core path the same client state.
                    result = QlmLicenseWebServiceExtensions.UpdateLoggingLevel(this, GetWebServiceUrl(webServiceUrl), loggingLevel);
                }
                else
                {
                    QlmService client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    // The SOAP reply exposes its text in a field named result, not response as in
                    // some other operations.
                    result = client.UpdateLoggingLevelAsync(QlmWebServiceUtils.soapExtension, loggingLevel).Result.result;

                }


            }
            catch (WebException ex)
            {
                result = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }


            ILicenseInfo licObj = new LicenseInfo();
            string unimportantData = string.Empty;
            // A true return only means ParseResults accepted the server text; no license data is
            // kept.
            if (ParseResults(result, ref licObj, ref unimportantData))
                return true;

            return false;
        }


        public bool UpdateOrderStatus(string webServiceUrl, string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetConnectionProtocol(webServiceUrl);

            QlmService client;

            try
            {
                // The order ID is the value that gets encrypted, with the admin key, before it
                // leaves the client.
                string encryptedOrderId = wsUtils.EncryptString(orderID, wsUtils.AdminEncryptionKey, encryptionEncoding);


                if (UseNetCoreServer(webServiceUrl))
                {
                    // Resolves to a three-argument overload, not this four-argument method, so
                    // there is no recursion.
                    response = this.UpdateOrderStatus(GetWebServiceUrl(webServiceUrl), encryptedOrderId, orderStatus);
                }
                else
                {
                    client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    // Blocks on the SOAP call; the order status travels as a plain integer.
                    response = client.UpdateOrderStatusAsync(QlmWebServiceUtils.soapExtension, encryptedOrderId, orderStatus).Result.response;

                }


            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }



            ILicenseInfo licObj = new LicenseInfo();
            string unimportantData = string.Empty;
            if (ParseResults(response, ref licObj, ref unimportantData))
                return true;

            return false;
        }


        public bool UpgradeLicense(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, int[] features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            // Stays false unless ParseResults accepts the reply, so every failure path returns
            // false.
            bool bResult = false;
            newActivationKey = string.Empty;

            // The outer try catches any exception, including the AggregateException that .Result
            // can throw, and turns it into a formatted message, so the method reports failure
            // through its return value.
            try
            {
                DisplayNagDialog();

                SetConnectionProtocol(webServiceUrl);

                // The inner try only handles WebException, which lets the parsing step still run
                // on the constructed error text.
                try
                {
                    string encryptedKey = wsUtils.EncryptString(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);


                    if (UseNetCoreServer(webServiceUrl))
                    {
                        // Resolves to the ten-argument overload for the .NET Core server, not to
                        // this method.
                        response = this.UpgradeLicense(GetWebServiceUrl(webServiceUrl), encryptedKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment);
                    }
                    else
                    {
                        var client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);


                        // The SOAP path calls the UpgradeLicenseEx operation and passes the
                        // integer feature array unchanged.
                        response = client.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encryptedKey, productID, majorVersion, minorVersion, qlmVersion, features, dtExpiry, expiryDuration, comment).Result.response;

                    }



                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                }


                ILicenseInfo licObj = new LicenseInfo();

                string unimportantData = string.Empty;

                // response is passed by reference as the third argument, so ParseResults can
                // rewrite the text the caller gets back.
                if (ParseResults(response, ref licObj, ref response))
                {
                    // The upgraded key is taken from the license object that ParseResults filled
                    // from the reply.
                    newActivationKey = licObj.ActivationKey;
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                // The message carries the original activation key and the exception text;
                // newActivationKey stays empty.
                response = string.Format(Resources.Res_UnableToUpgradeActivationKey, activationKey, ex.Message);
            }


            return bResult;
        }

        public bool UpgradeLicenseEx(string webServiceUrl, string activationKey, int productID, int majorVersion, int minorVersion, string qlmVersion, string features, DateTime dtExpiry, int expiryDuration, string comment, out string newActivationKey, out string response)
        {
            response = string.Empty;
            bool bResult = false;
            newActivationKey = string.Empty;

            try
            {
                DisplayNagDialog();

                SetConnectionProtocol(webServiceUrl);


                try
                {
                    // Converts the feature string to the array form that UpgradeLicense receives
                    // directly. Any exception other than WebException here skips the inner catch
                    // and lands in the outer one.
                    var featureList = ConvertFeaturesToArray(features);

                    string encryptedKey = wsUtils.EncryptString(activationKey, wsUtils.AdminEncryptionKey, encryptionEncoding);


                    if (UseNetCoreServer(webServiceUrl))
                    {

                        // Passes the converted array, so both transports see the same feature
                        // list.
                        response = this.UpgradeLicenseEx(GetWebServiceUrl(webServiceUrl), encryptedKey, productID, majorVersion, minorVersion, qlmVersion, featureList, dtExpiry, expiryDuration, comment);

                    }
                    else
                    {
                        var client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);


                        // Uses the same SOAP operation as UpgradeLicense; the two methods differ
                        // only in how the features arrive.
                        response = client.UpgradeLicenseExAsync(QlmWebServiceUtils.soapExtension, encryptedKey, productID, majorVersion, minorVersion, qlmVersion, featureList, dtExpiry, expiryDuration, comment).Result.response;

                    }
                }
                catch (WebException ex)
                {
                    response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
                }



                ILicenseInfo licObj = new LicenseInfo();

                string unimportantData = string.Empty;

                // As in UpgradeLicense, response is passed by reference and can be rewritten by
                // ParseResults.
                if (ParseResults(response, ref licObj, ref response))
                {
                    newActivationKey = licObj.ActivationKey;
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                response = string.Format(Resources.Res_UnableToUpgradeActivationKey, activationKey, ex.Message);
            }


            return bResult;
        }

        
        // This method cancels a maintenance plan based on filter
        public bool CancelMaintenancePlanByFilter(string webServiceUrl, string filter, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            SetConnectionProtocol(webServiceUrl);

            // Web request
            try
            {
                // The filter expression is encrypted with the admin key before it is sent.
                string encryptedFilter = wsUtils.EncryptString(filter, wsUtils.AdminEncryptionKey, encryptionEncoding);


                if (UseNetCoreServer(webServiceUrl))
                {

                    response = this.CancelMaintenancePlanByFilter(GetWebServiceUrl(webServiceUrl), encryptedFilter);

                }
                else
                {
                    var client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    // The SOAP reply's text field here is result.
                    response = client.CancelMaintenancePlanByFilterAsync(QlmWebServiceUtils.soapExtension, encryptedFilter).Result.result;

                }


            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }


            ILicenseInfo licObj = new LicenseInfo();
            string unimportantData = string.Empty;
            if (ParseResults(response, ref licObj, ref unimportantData))
                return true;

            return false;

        }


        public ILicenseInfo GetLicenseInfo(string webServiceUrl, string activationKey, bool historyTable, out string dataSet, out string response)
        {
            // Delegates to GetLicenseInfoEx with no computer ID and the Basic information level.
            return GetLicenseInfoEx(webServiceUrl, activationKey, string.Empty, historyTable, ExtendedLicenseInformation.Basic, out dataSet, out response);
        }

        // Extended license info has categories associated with it, such as basic.
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            response = string.Empty;

            dataSet = string.Empty;

            DisplayNagDialog();

            SetConnectionProtocol(webServiceUrl);

            try
            {
                // These two values name the caller in the legacy GetLicenseInfo SOAP request and
                // in the event log entries.
                string callingAssembly = Resources.ProductName;
                string calledFunction = "QLM Portal get license info";

                // An empty key gets an error response and a null result without contacting the
                // server; dataSet stays empty.
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = ConstructErrorResponse(Resources.Res_ValidateOnServer_NoActivationKey, null, webServiceUrl);
                    return null;
                }

                // Removes the HyphenDash separators, so the key is used in its unseparated form
                // both in args and in the encrypted copy.
                activationKey = activationKey.Replace(Resources.HyphenDash, "");
                // The plain, unencrypted key in ActivationKey="..." form. Only the legacy
                // GetLicenseInfo request uses it.
                string args = string.Format("ActivationKey=\"{0}\"", activationKey);

                // Web request
                if (UseNetCoreServer(webServiceUrl))
                {
                    if (historyTable)
                    {
                        wsUtils.EncryptString(callingAssembly, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                    }
                    else
                    {
                        string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                        // The extension call fills dataSet by reference and returns the response
                        // text.
                        response = this.GetLicenseKeyInformationEx(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, exLicenseInfo, ref dataSet);
                    }

                }
                else
                {
                    var client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);

                    // With the history flag set, the SOAP path goes straight to the legacy
                    // GetLicenseInfo operation, passing historyTable through.
                    if (historyTable)
                    {
                        wsUtils.EncryptString(callingAssembly, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                        // dataSet is still empty when it is sent; the reply carries the filled
                        // value back.
                        var request = new GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, callingAssembly, calledFunction, args, historyTable, dataSet);

                        GetLicenseInfoResponse response_1 = client.GetLicenseInfoAsync(request).Result;
 

                        response = response_1.result;
                        dataSet = response_1.dataSet;

                    }
                    else
                    {
                        // Grab the dataSet information to return to calling assembly
                        try
                        {
                            // Encrypt the activation key
                            string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                            // The information level enum is sent as its integer value.
                            var request = new GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, (int)exLicenseInfo, dataSet);


                            GetLicenseKeyInformationExResponse response_1 = client.GetLicenseKeyInformationExAsync(request).Result;


                            dataSet = response_1.dataSet;
                            response = response_1.result;



                        }
                        catch (AggregateException aex)
                        {
                            if (Marshal.GetHRForException(aex) == unchecked((int)0x80131500))
                            {
                                LogEvent(EventLogEntryType.Warning, 745, callingAssembly, Resources.WSGetLicenseInfoExFallbackToGetLicenseInfo);

                                // The fallback request uses the plain args string, not the
                                // encrypted key.
                                var request
                                   = new GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, callingAssembly, calledFunction, args, historyTable, dataSet);


                                GetLicenseInfoResponse response_1 = client.GetLicenseInfoAsync(request).Result;

                                response = response_1.result;
                                dataSet = response_1.dataSet;

                            }
                        }
                        catch (Exception ex)
                        {
                            // Other exceptions from the extended call are only logged, and the
                            // method continues with whatever response and dataSet hold.
                            LogEvent(EventLogEntryType.Error, 760, callingAssembly, string.Format(Resources.WSGetLicenseInfoReceivedException, ex.Message));
                        }
                    }

                }

            }
            catch (WebException ex)
            {
                // Transport failures are both written into response and logged, under a different
                // event ID from the general failure below.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);

                LogEvent(EventLogEntryType.Error, 750, Resources.ProductName, string.Format(Resources.WSGetLicenseInfoReceivedException, ex.Message));
            }
            catch (Exception ex)
            {
                LogEvent(EventLogEntryType.Error, 755, Resources.ProductName, string.Format(Resources.WSGetLicenseInfoReceivedException, ex.Message));

                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }


            // PopulateLicenseInfo returns null for an empty dataSet, so every path that got no
            // data returns null while response carries the explanation.
            return PopulateLicenseInfo(activationKey, response, dataSet, exLicenseInfo);


        }

        // Builds the license info object from the returned dataSet
        private ILicenseInfo PopulateLicenseInfo(string activationKey, string response, string dataSet, ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licObj = null;

            // No data yields null without logging. Callers such as GetLicenseInfoEx rely on this
            // for their error paths.
            if (string.IsNullOrEmpty(dataSet))
            {
                return null;
            }

            try
            {
                // Only the first row of the first table is read; any other rows are ignored.
                DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        DataRow dr = ds.Tables[0].Rows[0];
                        licObj = new LicenseInfo();
                        licObj.Initialize(dr);

                        // When IsFlagSet reports flag value 1 in exLicenseInfo,
                        // RemainingDeactivations is taken from the parsed response text. All other
                        // fields come from the dataSet row.
                        if (IsFlagSet(1, (int)exLicenseInfo))
                        {
                            ILicenseInfo parsedInfo = new LicenseInfo();
                            string unimportantData = string.Empty;
                            if (ParseResults(response, ref parsedInfo, ref unimportantData))
                            {
                                // Copied only if ParseResults accepts the response; otherwise the
                                // value set by Initialize stays.
                                licObj.RemainingDeactivations = parsedInfo.RemainingDeactivations;
                            }
                        }
                    }
                    else
                    {
                        // Tables exist but the first one is empty; its event ID differs from the
                        // no-table case below so the two can be told apart in the log.
                        LogEvent(EventLogEntryType.Information, 775, Resources.ProductName, "No license data for activation key: " + activationKey + ", data: " + dataSet);
                    }
                }
                else
                {
                    LogEvent(EventLogEntryType.Information, 770, Resources.ProductName, "No license data for activation key: " + activationKey + ", data: " + dataSet);
                }
            }
            catch (Exception ex)
            {
                // Parsing failures are logged and the method returns licObj as it stood: null if
                // the failure came before it was created.
                LogEvent(EventLogEntryType.Error, 765, Resources.ProductName, string.Format("Failed to read license data: {0}", ex.Message));
            }

            return licObj;
        }

        // Returns information about a specified activation key from the activation log.  This method
        // acts in a fashion similar to the GetLicenseInfo call.
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            response = string.Empty;

            ILicenseInfo ret = null;

            dataSet = string.Empty;


            DisplayNagDialog();

            SetConnectionProtocol(webServiceUrl);

            try
            {
                // Both the key and the computer ID are required; each missing value gets its own
                // error message and a null result.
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

                // Separators are removed before encryption, matching GetLicenseInfoEx.
                activationKey = activationKey.Replace(Resources.HyphenDash, "");
                // Encrypt the activation key
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {


                    // The extension call fills dataSet by reference.
                    response = this.GetActivationLogLicenseInfo(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, computerID, ref dataSet);

                }
                else
                {
                    var client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);


                    // dataSet starts empty and is replaced by the value in the reply.
                    var request = new GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID, dataSet);


                    GetActivationLogLicenseInfoResponse response_1 = client.GetActivationLogLicenseInfoAsync(request).Result;

                    response = response_1.result;

                    dataSet = response_1.dataSet;
                }




            }
            catch (WebException ex)
            {
                // Only WebException is caught here; dataSet keeps its last value and the parsing
                // below still runs.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // Runs on every path that reaches it, including after a transport error. ret stays
            // null unless the first table has at least one row.
            DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
            if (ds != null && ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    DataRow dr = ds.Tables[0].Rows[0];
                    ret = new LicenseInfo();
                    // Uses the activation-log initializer, because the row comes from the
                    // activation log and not from the license table.
                    ret.InitializeFromActivationLog(dr);
                }
            }
            return ret;
        }



        // Maintenance License Plan Status querry web service call
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {

            // DateTime.MinValue stands for "no date" and is returned whenever nothing replaces it.
            DateTime ret = DateTime.MinValue;

            DisplayNagDialog();

            SetConnectionProtocol(webServiceUrl);
            // Web request
            string result = string.Empty;
            try
            {
                // Encrypt the activation key
                string encryptedActivationKey = wsUtils.EncryptString(activationKey, wsUtils.CommunicationEncryptionKey, encryptionEncoding);


                if (UseNetCoreServer(webServiceUrl))
                {

                    // The extension call writes the renewal date into ret by reference.
                    this.GetMaintenancePlanRenewalDate(GetWebServiceUrl(webServiceUrl), encryptedActivationKey, ref ret);

                }
                else
                {

                    var client = GetSoapClient(webServiceUrl, this.GUID, this.enableSoapExtension);


                    var request = new GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, encryptedActivationKey);


                    // Blocks on the SOAP call; the date comes back in its own field, apart from
                    // the response text.
                    var response = client.GetMaintenancePlanRenewalDateAsync(request).Result;

                    result = response.response;

                    ret = response.maintenanceRenewalDate;
                }



            }
            catch (WebException ex)
            {
                // The constructed error text is discarded, so callers can only detect a failure by
                // the MinValue return.
                ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            return ret;
        }

        #endregion
    }
}
