/*
 * Client side of install analytics that talks to a license server. Each server operation encrypts
 * one argument with the license's CommunicationEncryptionKey. It then sends the request through
 * either a plain SOAP helper or a generated ASP.NET proxy, chosen from the license's
 * WebServiceUrl. Most operations hand the reply string to ParseResults to decide success. Network
 * and other exceptions are turned into an error response string and parsed the same way, so
 * failures show up as return values and out messages rather than thrown exceptions. Every call
 * reads WebServiceUrl, Guid and the key from the single _license field, so that license must be
 * configured before any server call.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM-visible identity of the analytics object; the ProgId and Guid are what COM clients bind
    /// to, so changing them breaks existing registrations.
    /// </summary>
    [ProgId("Bratelor.QlmAnalytics")]
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        #region Constants
        /// <summary>
        /// Invariant-culture format used to send a cutoff date to the server, with minutes but no
        /// seconds.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm";
        #endregion

        #region Private Variables
        /// <summary>
        /// Supplies the server URL, Guid, encryption key and storage helpers for every method; it
        /// is shared by reference when passed to the third constructor.
        /// </summary>
        private QlmLicense _license = null;
        #endregion

        #region Protected Variables
        /// <summary>
        /// Text encoding used by every EncryptionHelper.Encrypt call here; being protected, a
        /// subclass can assign a different encoding before making calls.
        /// </summary>
        protected System.Text.Encoding encryptionEncoding = System.Text.Encoding.Default;
        #endregion

        #region Constructor
        public QlmAnalytics()
        {
            // The license starts with its own defaults, so WebServiceUrl,
            // CommunicationEncryptionKey and Guid must be set through QlmLicenseObject before
            // server calls are useful.
            _license = new QlmLicense();
        }

        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            // Builds a fresh license and fills in just the three settings that the server calls
            // read.
            _license = new QlmLicense();
            _license.WebServiceUrl = webServiceUrl;
            _license.CommunicationEncryptionKey = communicationEncryptionKey;
            _license.Guid = guid;
        }


        public QlmAnalytics(QlmLicense _license)
        {
            // Keeps the caller's instance rather than a copy, so later changes to that license's
            // URL or key affect this object too.
            this._license = _license;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Sets/Gets the QlmLicense instance for the QlmAnalytics object.
        /// </summary>
        public IQlmLicense QlmLicenseObject
        {
            // Returns the license stored in _license, which may be one this object created or one
            // the caller supplied.
            get
            {
                try
                {
                    return _license;
                }
                //ReSharper disable once EmptyGeneralCatchClause
                catch (Exception exception)
                {
                }
                return null;
            }
            set
            {
                try
                {
                    // The "as" cast means an IQlmLicense implementation that is not a QlmLicense
                    // stores null here.
                    _license = value as QlmLicense;
                }
                //ReSharper disable once EmptyGeneralCatchClause
                catch (Exception exception)
                {
                }
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Sends details about a specific software install to the Analytics Server.
        /// </summary>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
        {
            // Delegates with null custom data, so AddInstall and AddInstallEx share one request
            // path.
            return (AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, ref installID));
        }

        /// <summary>
        /// Sends details about a specific software install to the Analytics Server.
        /// </summary>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, ref string installID)
        {
            var success = false;

            string resultMessage = string.Empty;
            // Cleared up front, so any failure leaves the caller's installID empty rather than
            // holding a stale value.
            installID = string.Empty;
            LoggingHelper.DoTrace(_license, "QlmAnalytics.AddInstall");
            try
            {
                // Only the software version is encrypted. All other install details go out as
                // given, alongside the encrypted version.
                var newSoftwareVersion = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, softwareVersion, LicenseHelper.ktVector, encryptionEncoding);

                // When the URL is not an ASP.NET service, a hand-built SOAP request is sent;
                // otherwise the generated proxy is used, and both paths yield the same kind of
                // response string.
                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    resultMessage = WebServiceHelper.AddInstall(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, _license.Guid, newSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    resultMessage = service.AnalyticsAddInstall(QlmWebServiceUtils.soapExtension, newSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).response;
                }
            }
            catch (WebException wex)
            {
                // A transport failure becomes a constructed error string. That string goes through
                // the same ParseResults step below instead of escaping as an exception.
                resultMessage = ConstructErrorResponse(Resources.Resources.QlmAnalytics_AddInstall, wex);
            }
            catch (Exception ex)
            {
                resultMessage = ConstructErrorResponse(Resources.Resources.QlmAnalytics_AddInstall, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

            string errorMessage = string.Empty;
            // The parse target is a fresh AnalyticsInfo, so only values present in this response
            // can be read from it.
            var success_ = ParseResults(resultMessage, analyticsInfo, ref errorMessage);
            if (success_)
            {
                // Success needs both a clean parse and a non-empty InstallID in the reply. A
                // well-formed answer that carries no ID still returns false.
                if (!String.IsNullOrEmpty(analyticsInfo.InstallID))
                {
                    installID = analyticsInfo.InstallID;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Updates the specified software install record on the Analytics Server.
        /// </summary>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            // Same pattern as AddInstall: the short form forwards with null custom data.
            return (this.UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null));
        }

        /// <summary>
        /// Updates the specified software install record on the Analytics Server.
        /// </summary>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            var success = false;
            string resultMessage = string.Empty;

            LoggingHelper.DoTrace(_license, "QlmAnalytics.UpdateInstall");
            try
            {
                // Here the install ID is the encrypted field, while the software version and the
                // remaining details are sent unencrypted.
                var encryptedInstallId = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, installID, LicenseHelper.ktVector, encryptionEncoding);
                
                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    resultMessage = WebServiceHelper.UpdateInstall(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, _license.Guid, encryptedInstallId, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    resultMessage = service.AnalyticsUpdateInstall(QlmWebServiceUtils.soapExtension, encryptedInstallId, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).response;
                }
            }
            catch (WebException wex)
            {
                resultMessage = ConstructErrorResponse(Resources.Resources.QlmAnalytics_UpdateInstall, wex);
            }
            catch (Exception ex)
            {
                resultMessage = ConstructErrorResponse(Resources.Resources.QlmAnalytics_UpdateInstall, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

            string errorMessage = string.Empty;
            var success_ = ParseResults(resultMessage, analyticsInfo, ref errorMessage);
            if (success_)
            {
                // Unlike AddInstallEx, success here does not depend on an InstallID being present
                // in the reply.
                installID = analyticsInfo.InstallID;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Updates the LastAccessDate for the specified software install record on the Analytics Server.
        /// </summary>
        public bool UpdateLastAccessedDate(string installID)
        {
            var success = false;

            string resultMessage = string.Empty;
            LoggingHelper.DoTrace(_license, "QlmAnalytics.UpdateLastAccessedDate");
            try
            {
                // Only the encrypted install ID is sent; the server identifies the record from it
                // and from the license Guid.
                var encryptedInstallId = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, installID, LicenseHelper.ktVector, encryptionEncoding);

                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    resultMessage = WebServiceHelper.UpdateInstallLastAccessedDate(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, _license.Guid, encryptedInstallId);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    resultMessage = service.AnalyticsUpdateInstallLastAccessedDate(QlmWebServiceUtils.soapExtension, encryptedInstallId).response;
                }
            }
            catch (WebException wex)
            {
                resultMessage = ConstructErrorResponse(Resources.Resources.QlmAnalytics_UpdateLastAccessedDate, wex);
            }
            catch (Exception ex)
            {
                resultMessage = ConstructErrorResponse(Resources.Resources.QlmAnalytics_UpdateLastAccessedDate, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string errorMessage = string.Empty;
            // The parsed message is not returned to the caller, so a false result carries no
            // reason.
            var success_ = ParseResults(resultMessage, analyticsInfo, ref errorMessage);
            if (success_)
            {
                success = true;
            }
            return success;
        }


        /// <summary>
        /// Deletes the specified software install record from the Analytics Server.
        /// </summary>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            var success = false;

            string resultMessage = string.Empty;
            errorMessage = string.Empty;
            try
            {
                // Tracing and validation sit inside the try, so an exception from either is turned
                // into an error response and reported through errorMessage.
                LoggingHelper.DoTrace(_license, "QlmAnalytics.RemoveInstall");

                // Validates installID before it is encrypted or sent; any exception raised here is
                // handled by the catch blocks below.
                LicenseHelper.CheckIsNotNullWhiteSpaceOrEmpty(installID, Resources.Resources.QlmAnalytics_RemoveInstall_installID);

                var encryptedInstallID = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, installID, LicenseHelper.ktVector, encryptionEncoding);

                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    resultMessage = WebServiceHelper.DeleteInstall(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, _license.Guid, encryptedInstallID);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    resultMessage = service.AnalyticsDeleteInstall(QlmWebServiceUtils.soapExtension, encryptedInstallID).response;
                }
            }
            catch (WebException wex)
            {
                // This method and the ones after it use LicenseHelper.ConstructErrorResponse
                // rather than this class's protected ConstructErrorResponse.
                resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmAnalytics_RemoveInstall, wex);
            }
            catch (Exception ex)
            {
                resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmAnalytics_RemoveInstall, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string parseErrorMessage = string.Empty;
            var success_ = ParseResults(resultMessage, analyticsInfo, ref parseErrorMessage);
            if (success_)
            {
                success = true;
            }
            else
            {
                // The caller sees the parsed status or error text only on failure; on success
                // errorMessage stays empty.
                errorMessage = parseErrorMessage;
            }
            return success;
        }

        /// <summary>
        /// Gets all installed software records based upon the specified filter that is passed in.
        /// </summary>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            string result = string.Empty;
            DataSet dataSet = null;

            errorMessage = string.Empty;

            try
            {
                LoggingHelper.DoTrace(_license, "QlmAnalytics.GetInstalls");

                // The filter is encrypted with the MachineIdSource URL as the third argument,
                // where the install-record calls pass LicenseHelper.ktVector.
                var machineIdSourceUrl = _license.MachineIdSource.Url;

                var encryptedFilter = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, filter, machineIdSourceUrl, encryptionEncoding);

                var resultMessage = string.Empty;

                // The inner try converts transport failures into a response for ParseResults. The
                // outer try catches anything thrown earlier, such as reading MachineIdSource or
                // encrypting.
                try
                {
                    if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                    {
                        // The SOAP helper returns the status message and fills result by reference
                        // with the payload. That payload is decoded from base64 into a DataSet.
                        resultMessage = WebServiceHelper.DetailedGetAllInstalls(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, encryptedFilter, ref result);
                        dataSet = StringToDataSetHelper.DataSetFromBase64EncodedString(result);
                    }
                    else
                    {
                        var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                        // The ASP.NET path builds a typed request and unwraps a typed result that
                        // carries both the status message and the data set string. The string is
                        // decoded by a different helper than the SOAP path uses.
                        var request = AspNetWebServiceRequestHelper.CreateAnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, encryptedFilter);
                        var response = AspNetWebServiceResultHelper.AnlyticsGetAllInstallsResult(service.AnalyticsGetAllInstalls(request));
                        resultMessage = response.response;
                        result = response.dataSet;
                        dataSet = StringToDataSetHelper.DataSetFromResponseString(result);
                    }
                }
                catch (WebException wex)
                {
                    resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetInstalls, wex);
                }
                catch (Exception ex)
                {
                    resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetInstalls, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string parseResultErrorMessage = string.Empty;
                var success = ParseResults(resultMessage, analyticsInfo, ref parseResultErrorMessage);
                // A failed parse discards any DataSet already decoded, so callers never get data
                // together with an error message.
                if (!success)
                {
                    errorMessage = parseResultErrorMessage;
                    dataSet = null;
                }
            }
            catch (Exception ex)
            {
                // Reached only for exceptions outside the inner try; dataSet is still null then,
                // so null is returned along with this message.
                errorMessage = LicenseHelper.ConstructErrorResponse("QlmAnalytics.GetInstalls", ex);
            }

            return dataSet;
        }


        /// <summary>
        /// Gets the daily summary records based upon the specified filter that is passed in.
        /// </summary>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            DataSet dataSet = null;
            string result = string.Empty;

            errorMessage = string.Empty;

            try
            {
                LoggingHelper.DoTrace(_license, "QlmAnalytics.GetInstallsByDay");

                var machineIdSourceUrl = _license.MachineIdSource.Url;

                // Encrypted the same way as in GetInstalls; dateField is passed to the server
                // unencrypted.
                var encryptedFilter = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, filter, machineIdSourceUrl, encryptionEncoding);

                var resultMessage = string.Empty;

                try
                {
                    if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                    {
                        // Same two-path shape as GetInstalls, with dateField added to both the
                        // SOAP call and the ASP.NET request.
                        resultMessage = WebServiceHelper.GetInstallsByDay(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, encryptedFilter, dateField, ref result);
                        dataSet = StringToDataSetHelper.DataSetFromBase64EncodedString(result);
                    }
                    else
                    {
                        var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                        var request = AspNetWebServiceRequestHelper.CreateAnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, encryptedFilter, dateField);
                        var response = AspNetWebServiceResultHelper.AnlyticsGetInstallsByDayResult(service.AnalyticsGetInstallsByDay(request));
                        resultMessage = response.response;
                        result = response.dataSet;
                        dataSet = StringToDataSetHelper.DataSetFromResponseString(result);
                    }
                }
                catch (WebException wex)
                {
                    resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetInstallsByDay, wex);
                }
                catch (Exception ex)
                {
                    resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetInstallsByDay, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string parseResultErrorMessage = string.Empty;
                var success = ParseResults(resultMessage, analyticsInfo, ref parseResultErrorMessage);
                // As in GetInstalls, a parse failure nulls the result so the caller checks for
                // null and reads errorMessage.
                if (!success)
                {
                    errorMessage = parseResultErrorMessage;
                    dataSet = null;
                }
            }
            catch (Exception ex)
            {
                errorMessage = LicenseHelper.ConstructErrorResponse("QlmAnalytics.GetInstallsByDay", ex);
            }

            return dataSet;
        }

        /// <summary>
        /// Gets the daily summary records based upon the specified filter that is passed in.
        /// </summary>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            DataSet dataSet = null;

            string result = string.Empty;
            errorMessage = string.Empty;

            try
            {
                LoggingHelper.DoTrace(_license, "QlmAnalytics.GetUsersPerDay");

                var machineIdSourceUrl = _license.MachineIdSource.Url;

                // Same filter encryption and two-path handling as GetInstallsByDay; only the
                // server operation differs.
                var encryptedFilter = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, filter, machineIdSourceUrl, encryptionEncoding);

                var resultMessage = string.Empty;

                try
                {
                    if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                    {
                        resultMessage = WebServiceHelper.GetUsersPerDay(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, encryptedFilter, dateField, ref result);
                        dataSet = StringToDataSetHelper.DataSetFromBase64EncodedString(result);
                    }
                    else
                    {
                        var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                        var request = AspNetWebServiceRequestHelper.CreateAnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, encryptedFilter, dateField);
                        var response = AspNetWebServiceResultHelper.AnlyticsGetUsersPerDayResult(service.AnalyticsGetUsersPerDay(request));
                        resultMessage = response.response;
                        result = response.dataSet;
                        dataSet = StringToDataSetHelper.DataSetFromResponseString(result);
                    }
                }
                catch (WebException wex)
                {
                    resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetUsersPerDay, wex);
                }
                catch (Exception ex)
                {
                    resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetUsersPerDay, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string parseResultErrorMessage = string.Empty;
                var success = ParseResults(resultMessage, analyticsInfo, ref parseResultErrorMessage);
                // Any decoded data is thrown away when ParseResults reports failure.
                if (!success)
                {
                    errorMessage = parseResultErrorMessage;
                    dataSet = null;
                }
            }
            catch (Exception ex)
            {
                errorMessage = LicenseHelper.ConstructErrorResponse("QlmAnalytics.GetUsersPerDay", ex);
            }

            return dataSet;
        }

        /// <summary>
        /// Deletes the specified software install record from the Analytics Server.
        /// </summary>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            var success = false;

            string resultMessage = string.Empty;
            errorMessage = string.Empty;

            try
            {
                LoggingHelper.DoTrace(_license, "QlmAnalytics.DeleteInstall");

                // Validates with the same resource name that RemoveInstall uses, so both report
                // the same parameter name.
                LicenseHelper.CheckIsNotNullWhiteSpaceOrEmpty(installID, Resources.Resources.QlmAnalytics_RemoveInstall_installID);

                // The encryption here passes _license.OrganizationName as the third argument,
                // where RemoveInstall passes LicenseHelper.ktVector; both then send the result to
                // the same DeleteInstall endpoint.
                var encryptedInstallID = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, installID, _license.OrganizationName, encryptionEncoding);

                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    resultMessage = WebServiceHelper.DeleteInstall(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, _license.Guid, encryptedInstallID);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    resultMessage = service.AnalyticsDeleteInstall(QlmWebServiceUtils.soapExtension, encryptedInstallID).response;
                }
            }
            catch (WebException wex)
            {
                resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmAnalytics_RemoveInstall, wex);
            }
            catch (Exception ex)
            {
                resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmAnalytics_RemoveInstall, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string parseErrorMessage = string.Empty;
            var success_ = ParseResults(resultMessage, analyticsInfo, ref parseErrorMessage);
            if (success_)
            {
                success = true;
            }
            else
            {
                errorMessage = parseErrorMessage;
            }
            return success;
        }

        /// <summary>
        /// Deletes all installed software records less than the date passed in.
        /// </summary>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            var success = false;

            string resultMessage = string.Empty;
            errorMessage = string.Empty;
            try
            {
                LoggingHelper.DoTrace(_license, "QlmAnalytics.DeleteInstalls");

                // The date is formatted before encryption with the invariant culture, so it does
                // not depend on local settings. Seconds are dropped, so a time of 14:07:59 is sent
                // as 14:07.
                var encryptedInstalledDate = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, installedDate.ToString(DateTimeFormat, System.Globalization.CultureInfo.InvariantCulture), _license.OrganizationName, encryptionEncoding);

                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    // Sends only the encrypted cutoff and the license Guid; the server applies the
                    // cutoff.
                    resultMessage = WebServiceHelper.DeleteInstalls(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, _license.Guid, encryptedInstalledDate);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    resultMessage = service.AnalyticsDeleteInstalls(QlmWebServiceUtils.soapExtension, encryptedInstalledDate).response;
                }
            }
            catch (WebException wex)
            {
                resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmAnalytics_DeleteInstalls, wex);
            }
            catch (Exception ex)
            {
                resultMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmAnalytics_DeleteInstalls, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string parseErrorMessage = string.Empty;
            var success_ = ParseResults(resultMessage, analyticsInfo, ref parseErrorMessage);
            if (success_)
            {
                success = true;
            }
            else
            {
                errorMessage = parseErrorMessage;
            }
            return success;
        }

        /// <summary>
        /// Copies nine fields from the service's AnalyticsInfo type into the library's own
        /// AnalyticsInfo. Other members, such as errorMessage, Message and ServerDate, are not
        /// copied.
        /// </summary>
        private AnalyticsInfo NewAnalyticsInfo(QlmAspService.AnalyticsInfo analyticsInfo)
        {
            var info = new AnalyticsInfo()
            {
                ActivationKey = analyticsInfo.ActivationKey,
                ComputerID = analyticsInfo.ComputerID,
                ComputerKey = analyticsInfo.ComputerKey,
                ComputerName = analyticsInfo.ComputerName,
                Guid = analyticsInfo.Guid,
                HasOwnershipInfo = analyticsInfo.HasOwnershipInfo,
                OSVersion = analyticsInfo.OSVersion,
                OurObject = analyticsInfo.OurObject,
                ProductName = analyticsInfo.ProductName
            };
            return info;
        }

        /// <summary>
        /// Gets the install analytics information for the specified activationKey and computerID from the Analytics Server.
        /// </summary>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            var success = false;

            // The out value starts as an empty AnalyticsInfo, so callers get a non-null object
            // even when the call fails.
            ai = new AnalyticsInfo();
            errorMessage = string.Empty;
            try
            {
                LoggingHelper.DoTrace(_license, "QlmAnalytics.AnalyticsGetInfo");

                QlmAspService.AnalyticsInfo result = null;

                // Only the activation key is encrypted; computerID goes to the server as given.
                var encryptedActivationKey = EncryptionHelper.Encrypt(_license.CommunicationEncryptionKey, activationKey, _license.OrganizationName, encryptionEncoding);
                
                if (!LicenseHelper.IsAspNetWebService(_license.WebServiceUrl))
                {
                    // This call returns a structured object rather than an XML string, so
                    // ParseResults is not used here.
                    result = WebServiceHelper.AnalyticsGetInfo(_license.WebServiceUrl, QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID);
                }
                else
                {
                    var service = LicenseHelper.Service(_license.WebServiceUrl, _license.Guid);
                    result = service.AnalyticsGetInfo(QlmWebServiceUtils.soapExtension, encryptedActivationKey, computerID).ai;
                }
                
                // A null result leaves success false and errorMessage empty, so callers cannot
                // tell why nothing was found.
                if (result != null)
                {
                    ai = NewAnalyticsInfo(result);
                    // A non-empty ActivationKey is taken as proof that a record was found;
                    // otherwise the server's own error text is passed on.
                    if (!String.IsNullOrEmpty(ai.ActivationKey))
                    {
                        success = true;
                    }
                    else
                    {
                        errorMessage = result.errorMessage;
                    }
                }
            }
            catch (WebException wex)
            {
                errorMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetAnalyticsInfo, wex);
            }
            catch (Exception ex)
            {
                errorMessage = LicenseHelper.ConstructErrorResponse(Resources.Resources.QlmLicense_GetAnalyticsInfo, ex);
            }
            return success;
        }

        /// <summary>
        /// Parses the Xml result returned from the Analytics Server.
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            // Starts true, so well-formed XML without the expected root node counts as success and
            // fills nothing.
            var success = true;

            message = string.Empty;
            try
            {
                // Null or empty input fails at once and leaves message empty.
                if (String.IsNullOrEmpty(results))
                {
                    success = false;
                    return success;
                }

                var resultsDoc = LicenseHelper.NewXmlDocument();
                // A null XmlResolver stops LoadXml from resolving external resources referenced by
                // the reply.
                resultsDoc.XmlResolver = null;
                resultsDoc.LoadXml(results);

                // The node names come from the string table. Each child node below is optional and
                // is applied only when present.
                var documentNode = resultsDoc.SelectSingleNode(StringTable.GetString(18756));
                if (documentNode != null)
                {
                    var statusInfoNode = documentNode.SelectSingleNode(StringTable.GetString(18721));
                    if (statusInfoNode != null)
                    {
                        var pStatusMessage1 = statusInfoNode.InnerText;
                        // The status text always goes into message, but it is stored on
                        // analyticsInfo only when it is at most 50 characters long.
                        if (analyticsInfo != null && pStatusMessage1.Length <= 50)
                        {
                            analyticsInfo.Message = pStatusMessage1;
                        }
                        message = pStatusMessage1;
                    }

                    var softwareControlsNode = documentNode.SelectSingleNode(StringTable.GetString(18730));
                    if (softwareControlsNode != null)
                    {
                        var pSoftwareControlsMessage = softwareControlsNode.InnerText;
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.SoftwareControlsResult = pSoftwareControlsMessage;
                        }
                        // If a software-controls node is present, its text replaces the status
                        // text in message.
                        message = pSoftwareControlsMessage;
                    }

                    var trialNode = documentNode.SelectSingleNode(StringTable.GetString(18706));
                    if (trialNode != null)
                    {
                        var pTrialMessage = trialNode.InnerText;
                        if (analyticsInfo != null)
                        {
                            // Trial text overwrites analyticsInfo.Message but leaves message
                            // untouched, so the two can differ after parsing.
                            analyticsInfo.Message = pTrialMessage;
                        }
                    }

                    var ownershipMatchNode = documentNode.SelectSingleNode(StringTable.GetString(18712));
                    if (ownershipMatchNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.OwnershipMatch = ownershipMatchNode.InnerText;
                    }

                    var errorNode = documentNode.SelectSingleNode(StringTable.GetString(18915));
                    if (errorNode != null)
                    {
                        // An error node makes the whole parse a failure. Its text is appended to
                        // whatever message already holds, after a separator from the string table.
                        message = string.Concat(message, StringTable.GetString(18920));
                        message = string.Concat(message, errorNode.InnerText);
                        success = false;
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ErrorMessage = errorNode.InnerText;
                        }
                    }

                    var pHeartbeatNodeSelectSingleNode = documentNode.SelectSingleNode(StringTable.GetString(18469));
                    if (pHeartbeatNodeSelectSingleNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.HeartBeatInterval = pHeartbeatNodeSelectSingleNode.InnerText;
                    }

                    var pDateNode = documentNode.SelectSingleNode(StringTable.GetString(18680));
                    if (pDateNode != null)
                    {
                        // A server date that does not match the expected format is ignored rather
                        // than failing the parse, and ServerDate keeps its previous value.
                        try
                        {
                            var pDate = pDateNode.InnerText;
                            if (analyticsInfo != null)
                            {
                                analyticsInfo.ServerDate = DateTime.ParseExact(pDate, StringTable.GetString(18661), CultureInfo.InvariantCulture);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Malformed XML or any other exception yields a formatted message that includes
                // both the exception text and the raw reply, and returns false.
                message = string.Format(StringTable.GetString(18644), ex.Message, results);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Determines if the url being accessed is a Asp.Net web service or not.
        /// </summary>
        protected bool IsAspNet(string webServiceUrl)
        {
            // Delegates to CommonHelper. The public methods here call
            // LicenseHelper.IsAspNetWebService instead, so this is for subclasses.
            return CommonHelper.IsAspNet(webServiceUrl);
        }

        public bool WriteInstallID(string installID, out string errorMsg)
        {
            bool stored = false;
            bool overwritten = false;
            errorMsg = string.Empty;
            bool success = false;
            try
            {
                // Stores the install ID through the license's value storage under a string-table
                // name. The stored and overwritten flags are discarded; only WriteValue's return
                // value and errorMsg reach the caller.
                success = _license.WriteValue(installID, StringTable.GetString(19771), 0, ref stored, ref overwritten, ref errorMsg);
            }
            catch (Exception ex)
            {
                // Appends to any message WriteValue already produced instead of replacing it;
                // success stays false.
                errorMsg = string.Concat(errorMsg, string.Format(StringTable.GetString(19875), ex.Message));
            }
            return success;
        }

        public string ReadInstallID(out string errorMsg)
        {
            string installID = string.Empty;
            errorMsg = string.Empty;
            bool found = false;
            try
            {
                // ReadValue fills installID by reference; when nothing is read or an exception
                // occurs, the method returns an empty string.
                found = _license.ReadValue(StringTable.GetString(20036), StringTable.GetString(20000), 0, ref installID);
            }
            catch (Exception ex)
            {
                // The exception text is added to errorMsg, but installID keeps whatever value it
                // had, usually empty.
                errorMsg = string.Concat(errorMsg, string.Format(StringTable.GetString(20014), ex.Message));
            }
            return installID;
        }

        public string GetOperatingSystem()
        {
            string operatingSystem = string.Empty;
            // A new QlmHardware is created on each call, so nothing is cached between calls.
            var hardware = new QlmHardware();
            operatingSystem = hardware.GetOperatingSystem();
            return operatingSystem;
        }

        protected string ConstructErrorResponse(string message, Exception ex)
        {
            // Builds an error reply by wrapping the caller's label and the exception message
            // between string-table fragments. Note that message and ex.Message are appended with
            // no separator in between. The 128 is only an initial buffer size and does not limit
            // the length.
            var response = new StringBuilder(128);
            response.Append(StringTable.GetString(20144));
            response.Append(StringTable.GetString(29051));
            response.Append(message);
            response.Append(ex.Message);
            response.Append(StringTable.GetString(20183));
            return response.ToString();
        }
        #endregion
    }
}
