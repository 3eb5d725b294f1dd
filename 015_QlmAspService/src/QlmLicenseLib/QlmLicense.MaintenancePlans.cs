/*
 * Calls a licensing web service to read license and activation-log details, read and set
 * maintenance plan renewal dates, renew subscriptions and maintenance plans, and check whether a
 * computer is flagged. Most public methods follow the same order: InitFXForCom, then
 * CheckWebServiceUrl, then the activation or computer key is encrypted to Base64 with wsUtils. If
 * CheckWebServiceEncryptionSupport passes, the call goes through WebServiceInvoker; otherwise it
 * goes through a SOAP proxy from CreateQlmService. Update and check methods pass the raw response
 * text to ParseWebMethodReturn to get their result. Lookup methods also return a serialized
 * dataset, and its first row is parsed into an ILicenseInfo. A WebException is usually turned into
 * a connection message instead of being rethrown.
 */
using System;
using System.Data;
using System.Management;
using Microsoft.Win32;
using System.Security.Principal;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows.Forms;

using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region Private Methods

        /// <summary>
        /// Builds an ILicenseInfo from the first row of the first table in the serialized dataset.
        /// Returns null when dataSet is null or empty, and also when the dataset has no tables or
        /// no rows. In that case it logs a message containing the computer key and the raw dataset.
        /// Any exception is logged and swallowed. If the exception happens after the license info
        /// was created, the partly filled object is still returned.
        /// </summary>
        private ILicenseInfo LoadLicenseInfoFromData(string computerKey, string response, string dataSet, ExtendedLicenseInformation exLicenseInfo)
        {
            ILicenseInfo licenseInfo = null;
            if (string.IsNullOrEmpty(dataSet))
            {
                return null;
            }

            try
            {
                // The dataset arrives as XML text, so it is rebuilt into a DataSet before any row
                // can be read.
                DataSet dataSet2 = XmlUtils.StringToDataSet(dataSet);
                if (dataSet2 != null && dataSet2.Tables.Count > 0 && dataSet2.Tables[0].Rows.Count > 0)
                {
                    DataRow dataRow = dataSet2.Tables[0].Rows[0];
                    licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                    // Activation-log fields come only from the dataset row, never from the
                    // response string.
                    LicenseUtilities.ParseActivationLogInformation(licenseInfo, dataRow);
                    // Only when this check on exLicenseInfo returns true is the web method
                    // response parsed as well. Its RegRules then replace the ones on the
                    // dataset-based object. If parsing fails, the original RegRules stay and the
                    // error message is discarded.
                    if (ComUtility.ObjectIntToEnum(1, exLicenseInfo))
                    {
                        ILicenseInfo responseInfo = LicenseInfoFactory.CreateLicenseInfo();
                        string errorMessage = string.Empty;
                        if (ParseWebMethodReturn(response, ref responseInfo, out errorMessage))
                        {
                            licenseInfo.RegRules = responseInfo.RegRules;
                        }
                    }

                    return licenseInfo;
                }

                // Reached only when the dataset parsed but had no usable row. Execution then falls
                // through and returns the still-null licenseInfo.
                ExceptionLogger(nameof(LoadLicenseInfoFromData), string.Concat("Wrong computer key ", computerKey, " or wrong dataset ", dataSet));
            }
            catch (Exception e)
            {
                ExceptionLogger(nameof(LoadLicenseInfoFromData), e);
            }

            return licenseInfo;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Fetches license information for an activation key and returns the raw response and
        /// dataset through the out parameters. The ILicenseInfo itself comes from the four-argument
        /// GetLicenseInfoEx overload, which is given the key, response and dataset. With an empty
        /// key it sets a connection-style message, leaves dataSet empty and returns null without
        /// calling the service. A WebException becomes a connection message and any other exception
        /// becomes a trouble-ticket message. In both cases the overload is still called with
        /// whatever response and dataset were collected.
        /// </summary>
        public ILicenseInfo GetLicenseInfoEx(string webServiceUrl, string activationKey, string computerID, bool historyTable, ExtendedLicenseInformation exLicenseInfo, out string dataSet, out string response)
        {
            // Both out parameters are cleared first so every return path, including the early null
            // return, leaves them defined.
            response = string.Empty;
            dataSet = string.Empty;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            try
            {
                // a and c are resource strings that are sent with the legacy GetLicenseInfo
                // request, together with the wrapped key b.
                string a = QlmLicenseLibResourceManager.GetString(ResourceStringID.DefaultProductInfo);
                string c = QlmLicenseLibResourceManager.GetString(ResourceStringID.ProductInfoBase);
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseInvalidActivationKey), null, webServiceUrl);
                    return null;
                }

                // Newlines are stripped before the key is wrapped or encrypted, so a key pasted
                // across lines gives the same request as a single-line key. For example,
                // "ABC\nDEF" becomes "ABCDEF".
                activationKey = activationKey.Replace("\n", "");
                // b carries the key in plain text inside a productinfo element for the legacy
                // GetLicenseInfo request. Newer requests send the encrypted key instead.
                string b = string.Format("<productinfo>{0}</productinfo>", activationKey);

                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    if (historyTable)
                    {
                        wsUtils.EncryptToBase64(a, wsUtils.EncryptionMode, encryptionEncoding);
                    }
                    else
                    {
                        string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                        // This invoker path passes exLicenseInfo through unchanged and fills
                        // dataSet through its out argument.
                        response = WebServiceInvoker.GetLicenseInfo(this, GetWebServiceUrl(webServiceUrl), productInfo, computerID, exLicenseInfo, out dataSet);
                    }
                }
                else
                {
                    // The SOAP proxy is created once here, so the GetLicenseInfo fallback below
                    // reuses the same service instance.
                    QlmService qlmService = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    if (historyTable)
                    {
                        wsUtils.EncryptToBase64(a, wsUtils.EncryptionMode, encryptionEncoding);
                        // With historyTable set, the legacy GetLicenseInfo request is used with
                        // the resource strings and the plain-text wrapped key. The current dataSet
                        // value goes in as the request's dataset argument.
                        QlmAspService.GetLicenseInfoRequest getLicenseInfoRequest = WebServiceInvoker.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, a, c, b, historyTable, dataSet);
                        QlmAspService.GetLicenseInfoResponse getLicenseInfoResponse = qlmService.GetLicenseInfo(getLicenseInfoRequest);
                        response = getLicenseInfoResponse.result;
                        dataSet = getLicenseInfoResponse.dataSet;
                    }
                    else
                    {
                        try
                        {
                            string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                            // exLicenseInfo is sent as an int because the proxy request takes the
                            // flag value numerically.
                            QlmAspService.GetLicenseKeyInformationExRequest getLicenseKeyInformationExRequest = WebServiceInvoker.GetLicenseKeyInformationExRequest(QlmWebServiceUtils.soapExtension, productInfo, computerID, (int)exLicenseInfo, dataSet);
                            QlmAspService.GetLicenseKeyInformationExResponse getLicenseKeyInformationExResponse = qlmService.GetLicenseKeyInformationEx(getLicenseKeyInformationExRequest);
                            response = getLicenseKeyInformationExResponse.result;
                            dataSet = getLicenseKeyInformationExResponse.dataSet;
                        }
                        catch (AggregateException ex)
                        {
                            // When the AggregateException maps to this specific HRESULT, the
                            // failure is logged as a missing SOAP extension. The request is then
                            // retried through the legacy GetLicenseInfo call on the same proxy,
                            // using the same a, c and b values as the history branch.
                            if (ComUtility.GetHRForException(ex) == unchecked((int)0x80131500))
                            {
                                ExceptionLogger(nameof(GetLicenseInfoEx), "SOAP extension is not available");
                                QlmAspService.GetLicenseInfoRequest getLicenseInfoRequest2 = WebServiceInvoker.GetLicenseInfoRequest(QlmWebServiceUtils.soapExtension, a, c, b, historyTable, dataSet);
                                QlmAspService.GetLicenseInfoResponse getLicenseInfoResponse2 = qlmService.GetLicenseInfo(getLicenseInfoRequest2);
                                response = getLicenseInfoResponse2.result;
                                dataSet = getLicenseInfoResponse2.dataSet;
                            }
                        }
                        catch (Exception ex2)
                        {
                            // Non-network failures of the proxy calls are only logged here.
                            // response and dataSet keep any values already set, and processing
                            // still reaches the final overload call.
                            ExceptionLogger(nameof(GetLicenseInfoEx), ex2);
                        }
                    }
                }
            }
            catch (WebException ex3)
            {
                // Network failures are reported through response rather than thrown. This lets the
                // caller show the message, while dataSet keeps whatever value it had when the
                // exception was thrown.
                response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), ex3, webServiceUrl);
                ExceptionLogger(nameof(GetLicenseInfoEx), ex3);
            }
            catch (Exception ex4)
            {
                ExceptionLogger(nameof(GetLicenseInfoEx), ex4);
                response = ComUtility.GetTroubleTicketMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), ex4, webServiceUrl);
            }

            // Both successful and failed calls end here, so the overload must cope with an empty
            // response or dataset.
            return GetLicenseInfoEx(activationKey, response, dataSet, exLicenseInfo);
        }

        /// <summary>
        /// Fetches the activation-log record for an activation key and computer ID, and returns the
        /// raw response and dataset through the out parameters. Returns null without calling the
        /// service if either argument is null or empty, or if the returned dataset has no rows.
        /// Only WebException is caught. Any other exception from the service call, or from parsing
        /// the dataset, goes to the caller.
        /// </summary>
        public ILicenseInfo GetActivationLogLicenseInfo(string webServiceUrl, string activationKey, string computerID, out string dataSet, out string response)
        {
            response = string.Empty;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            ILicenseInfo licenseInfo = null;
            // dataSet is cleared before the try block so the early returns and the WebException
            // path hand back an empty string rather than an unassigned value.
            dataSet = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(activationKey))
                {
                    response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseInvalidActivationKey), null, webServiceUrl);
                    return null;
                }

                if (string.IsNullOrEmpty(computerID))
                {
                    response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseInvalidComputerID), null, webServiceUrl);
                    return null;
                }

                activationKey = activationKey.Replace("\n", "");
                string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    // This path passes dataSet by ref, and the invoker fills it with the
                    // serialized log record.
                    response = WebServiceInvoker.GetActivationLogLicenseInfo(this, GetWebServiceUrl(webServiceUrl), productInfo, computerID, ref dataSet);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    QlmAspService.GetActivationLogLicenseInfoRequest getActivationLogLicenseInfoRequest = WebServiceInvoker.GetActivationLogLicenseInfoRequest(QlmWebServiceUtils.soapExtension, productInfo, computerID, dataSet);
                    QlmAspService.GetActivationLogLicenseInfoResponse getActivationLogLicenseInfoResponse = qlmService.GetActivationLogLicenseInfo(getActivationLogLicenseInfoRequest);
                    response = getActivationLogLicenseInfoResponse.result;
                    dataSet = getActivationLogLicenseInfoResponse.dataSet;
                }
            }
            catch (WebException exception)
            {
                response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), exception, webServiceUrl);
            }

            // Unlike LoadLicenseInfoFromData, this parsing step is outside any try block and never
            // merges RegRules from the response. Only the first row's activation-log fields end up
            // in the result.
            DataSet dataSet2 = XmlUtils.StringToDataSet(dataSet);
            if (dataSet2 != null && dataSet2.Tables.Count > 0 && dataSet2.Tables[0].Rows.Count > 0)
            {
                DataRow dataRow = dataSet2.Tables[0].Rows[0];
                licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                LicenseUtilities.ParseActivationLogInformation(licenseInfo, dataRow);
            }

            return licenseInfo;
        }

        /// <summary>
        /// Reads the maintenance plan renewal date for an activation key. Returns DateTime.MinValue
        /// if a WebException occurs, or if the service leaves the date at its default. Callers
        /// therefore need to treat MinValue as "no date obtained", not as a real date. Exceptions
        /// other than WebException propagate.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey)
        {
            DateTime maintenancePlanRenewalDate = DateTime.MinValue;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            try
            {
                string response = string.Empty;
                string productInfo;
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                    // The renewal date comes back through the out argument, so the invoker's
                    // assignment is what this method returns.
                    WebServiceInvoker.GetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), productInfo, out maintenancePlanRenewalDate);
                }
                else
                {
                    productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                    QlmService qlmService = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    QlmAspService.GetMaintenancePlanRenewalDateRequest getMaintenancePlanRenewalDateRequest = WebServiceInvoker.GetMaintenancePlanRenewalDateRequest(QlmWebServiceUtils.soapExtension, productInfo);
                    QlmAspService.GetMaintenancePlanRenewalDateResponse getMaintenancePlanRenewalDateResponse = qlmService.GetMaintenancePlanRenewalDate(getMaintenancePlanRenewalDateRequest);
                    response = getMaintenancePlanRenewalDateResponse.response;
                    // In the proxy path the date is read from the response object's
                    // maintenanceRenewalDate field.
                    maintenancePlanRenewalDate = getMaintenancePlanRenewalDateResponse.maintenanceRenewalDate;
                }
            }
            catch (WebException exception)
            {
                // The connection message is built here, but the only value returned is the date,
                // which is still MinValue.
                GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), exception, webServiceUrl);
            }
            return maintenancePlanRenewalDate;
        }

        /// <summary>
        /// Works like GetMaintenancePlanRenewalDate, but looks up the plan by computer key instead
        /// of activation key. The computer key is encrypted the same way and sent as the product
        /// info. Returns DateTime.MinValue if a WebException occurs or no date is returned.
        /// </summary>
        public DateTime GetMaintenancePlanRenewalDateByComputerKey(string webServiceUrl, string computerKey)
        {
            DateTime maintenancePlanRenewalDate = DateTime.MinValue;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            try
            {
                string response = string.Empty;
                // Encryption happens before the transport is chosen, so both paths send the same
                // Base64 string.
                string productInfo = wsUtils.EncryptToBase64(computerKey, wsUtils.EncryptionMode, encryptionEncoding);
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    WebServiceInvoker.GetMaintenancePlanRenewalDateByComputerKey(this, GetWebServiceUrl(webServiceUrl), productInfo, out maintenancePlanRenewalDate);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyRequest getMaintenancePlanRenewalDateByComputerKeyRequest =
                        WebServiceInvoker.GetMaintenancePlanRenewalDateByComputerKeyRequest(QlmWebServiceUtils.soapExtension, productInfo);
                    QlmAspService.GetMaintenancePlanRenewalDateByComputerKeyResponse getMaintenancePlanRenewalDateByComputerKeyResponse =
                        qlmService.GetMaintenancePlanRenewalDateByComputerKey(getMaintenancePlanRenewalDateByComputerKeyRequest);
                    response = getMaintenancePlanRenewalDateByComputerKeyResponse.response;
                    maintenancePlanRenewalDate = getMaintenancePlanRenewalDateByComputerKeyResponse.maintenanceRenewalDate;
                }
            }
            catch (WebException exception)
            {
                GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), exception, webServiceUrl);
            }
            return maintenancePlanRenewalDate;
        }

        /// <summary>
        /// Sets the maintenance plan renewal date for an activation key. Returns true only if
        /// ParseWebMethodReturn accepts the service's response text. A WebException is turned into
        /// a connection message and goes through the same parsing, so it normally produces false.
        /// The reason is left in errorMessage.
        /// </summary>
        public bool SetMaintenancePlanRenewalDate(string webServiceUrl, string activationKey, DateTime maintenancePlanRenewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            string text = string.Empty;
            try
            {
                string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    text = WebServiceInvoker.SetMaintenancePlanRenewalDate(this, GetWebServiceUrl(webServiceUrl), productInfo, maintenancePlanRenewalDate);
                }
                else
                {
                    // This proxy method takes its arguments directly instead of a request object,
                    // and only its response text is kept.
                    QlmAspService.SetMaintenancePlanRenewalDateResponse setMaintenancePlanRenewalDateResponse = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension).
                        SetMaintenancePlanRenewalDate(QlmWebServiceUtils.soapExtension, productInfo, maintenancePlanRenewalDate);
                    text = setMaintenancePlanRenewalDateResponse.response;
                }
            }
            catch (WebException exception)
            {
                text = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), exception, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            // The parsed license info is thrown away, because only the success flag and
            // errorMessage matter to callers.
            if (ParseWebMethodReturn(text, ref licenseInfo, out errorMessage))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shorthand for RenewSubscriptionEx with quantity -1, floating off and empty product
        /// properties. The new expiry date is the only change it asks for.
        /// </summary>
        public bool RenewSubscription(string webServiceUrl, string activationKey, DateTime expiryDate, out string errorMessage)
        {
            return RenewSubscriptionEx(webServiceUrl, activationKey, expiryDate, -1, false, string.Empty, out errorMessage);
        }

        /// <summary>
        /// Renews a subscription up to expiryDate and can also send quantity, floating mode and
        /// product properties. XmlProductProperties from the instance goes along with the newer
        /// call. Returns true only when ParseWebMethodReturn accepts the response. A WebException
        /// is turned into a connection message, which usually makes this return false.
        /// </summary>
        public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
        {
            errorMessage = string.Empty;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            string text = string.Empty;
            try
            {
                string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    text = WebServiceInvoker.RenewSubscription(this, GetWebServiceUrl(webServiceUrl), productInfo, expiryDate, quantity, floating, productProperties, XmlProductProperties);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    try
                    {
                        // The newer RenewSubscription call is tried first because it is the only
                        // one that carries XmlProductProperties.
                        QlmAspService.RenewSubscriptionResponse renewSubscriptionResponse = qlmService.RenewSubscription(QlmWebServiceUtils.soapExtension, productInfo, expiryDate, quantity, floating, productProperties, XmlProductProperties);
                        text = renewSubscriptionResponse.response;
                    }
                    catch (AggregateException ex)
                    {
                        // If the call fails with this HRESULT, the request is retried through
                        // RenewSubscriptionEx with the same arguments but without
                        // XmlProductProperties. Any other AggregateException leaves text empty, so
                        // the parse below decides the result.
                        if (ComUtility.GetHRForException(ex) == unchecked((int)0x80131500))
                        {
                            QlmAspService.RenewSubscriptionExResponse renewSubscriptionExResponse = qlmService.RenewSubscriptionEx(QlmWebServiceUtils.soapExtension, productInfo, expiryDate, quantity, floating, productProperties);
                            text = renewSubscriptionExResponse.response;
                        }
                    }
                }
            }
            catch (WebException exception)
            {
                text = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), exception, webServiceUrl);
            }

            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            if (ParseWebMethodReturn(text, ref licenseInfo, out errorMessage))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Renews the maintenance plan for an activation key up to renewalDate. Unlike the other
        /// methods, it calls neither InitFXForCom nor CheckWebServiceUrl. It resolves the URL first
        /// and uses that resolved URL for the support check, the service call and any error
        /// message. Every exception is caught. A WebException produces a connection message and any
        /// other exception produces a trouble-ticket message, both written to errorMessage. In
        /// those cases the result stays false.
        /// </summary>
        public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool result = false;
            string response = string.Empty;
            try
            {
                webServiceUrl = GetWebServiceUrl(webServiceUrl);
                string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    response = WebServiceInvoker.RenewMaintenancePlan(this, webServiceUrl, productInfo, renewalDate);
                }
                else
                {
                    // The proxy is created with the instance guid, not with credentials and the
                    // SOAP-extension flag as elsewhere in this class.
                    response = CreateQlmService(webServiceUrl, guid).RenewMaintenancePlanEx(QlmWebServiceUtils.soapExtension, productInfo, renewalDate).response;
                }

                // A null license info is passed by ref because only the success flag and
                // errorMessage are needed here.
                ILicenseInfo licenseInfo = null;
                result = ParseWebMethodReturn(response, ref licenseInfo, out errorMessage);
            }
            catch (WebException exception)
            {
                errorMessage = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.MethodRenewMaintenancePlanEx), exception, webServiceUrl);
            }
            catch (Exception exception2)
            {
                errorMessage = ComUtility.GetTroubleTicketMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.MethodRenewMaintenancePlanEx), exception2, webServiceUrl);
            }

            return result;
        }

        /// <summary>
        /// Asks the service whether this computer is flagged for the given activation key, and
        /// returns the raw response through the out parameter. Returns false only when the response
        /// parses and its ReturnStatus is not Error. A parse failure, an Error status, or a
        /// WebException turned into a connection message all return true, so any doubt counts as
        /// flagged.
        /// </summary>
        public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
        {
            response = string.Empty;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            try
            {
                string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                // IsOss is called for its side effects, because its return value is ignored. It
                // runs before the transport is chosen.
                IsOss();
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    response = WebServiceInvoker.IsIllegalComputer(this, GetWebServiceUrl(webServiceUrl), productInfo, computerKey, computerID, computerName, qlmVersion);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    QlmAspService.IsIllegalComputerResponse isIllegalComputerResponse = qlmService.IsIllegalComputer(QlmWebServiceUtils.soapExtension, productInfo, computerKey, computerID, computerName, qlmVersion);
                    // The proxy response stores its text in a field named results, not response.
                    response = isIllegalComputerResponse.results;
                }
            }
            catch (WebException ex)
            {
                response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), ex, webServiceUrl);
            }


            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string errorMessage;
            // If parsing fails, licenseInfo may not have usable RegRules. That is why the Error
            // status is checked only inside the success branch.
            if (ParseWebMethodReturn(response, ref licenseInfo, out errorMessage))
            {
                if (licenseInfo.RegRules.ReturnStatus == ReturnStatus.Error)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Works like IsIllegalComputer, but also passes autoActivate to the service and does not
        /// call IsOss. Its result follows the same rule: false only when the response parses with a
        /// non-Error ReturnStatus, and true for every other outcome, including a WebException.
        /// </summary>
        public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
        {
            response = string.Empty;

            InitFXForCom();
            CheckWebServiceUrl(webServiceUrl);
            try
            {
                string productInfo = wsUtils.EncryptToBase64(activationKey, wsUtils.EncryptionMode, encryptionEncoding);
                if (CheckWebServiceEncryptionSupport(webServiceUrl))
                {
                    response = WebServiceInvoker.IsIllegalComputerEx(this, GetWebServiceUrl(webServiceUrl), productInfo, computerKey, computerID, computerName, qlmVersion, autoActivate);
                }
                else
                {
                    QlmService service = CreateQlmService(webServiceUrl, GetCredentials(), enableSoapExtension);
                    QlmAspService.IsIllegalComputerExResponse isIllegalComputerExResponse = service.IsIllegalComputerEx(QlmWebServiceUtils.soapExtension, productInfo, computerKey, computerID, computerName, qlmVersion, autoActivate);
                    response = isIllegalComputerExResponse.results;
                }
            }
            catch (WebException exception)
            {
                response = GetConnectionExceptionMessage(QlmLicenseLibResourceManager.GetString(ResourceStringID.ResponseWebException), exception, webServiceUrl);
            }


            ILicenseInfo licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
            string errorMessage;
            // As in IsIllegalComputer, a response that cannot be parsed counts as flagged and
            // returns true.
            if (ParseWebMethodReturn(response, ref licenseInfo, out errorMessage))
            {
                if (licenseInfo.RegRules.ReturnStatus == ReturnStatus.Error)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        #endregion Public Methods
    }
}
