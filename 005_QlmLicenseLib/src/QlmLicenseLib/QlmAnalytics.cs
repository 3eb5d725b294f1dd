/*
 * Reports install records for a product to a licensing web service and reads them back, all
 * through one QlmLicense object that supplies the service URL, communication key, timeout and
 * transport. Each network call first runs CheckLicense on that object and passes one key value
 * through CommunicationsUtil.EncryptPassword with the communication key. It then sends the request
 * either through the license object's Asp* helper or through a SOAP client from GetWebService,
 * blocking on the task result. Failures while sending are turned into an error reply by
 * ConstructErrorResponse, so the add, update, remove, delete and query calls all judge success
 * through ParseResults, and the queries then turn returned XML into a DataSet. AnalyticsGetInfo
 * instead converts a returned record, and local helpers store or read an install ID in the
 * registry and report the operating system.
 */
using ActivationObjectLib.QlmErrorLogService;

using QlmAspService;

using QlmLicenseLib.QlmWebService;

using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// QlmAnalytics: gather usage metrics
    /// </summary>
    [ProgId("Bratelor.QlmAnalytics")]
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        /// <summary>
        /// Format used to create strings from DateTime
        /// </summary>
        private const string DISPLAY_DATETIME_FORMAT = "yyyy-MM-dd HH:mm";

        /// <summary>
        /// Every network method works through this one license object. It supplies the URL,
        /// timeout, communication key and transport helpers, and it is the target of CheckLicense.
        /// The methods cast it with 'as QlmLicense' and dereference it, so they need a non-null
        /// QlmLicense instance here.
        /// </summary>
        private QlmLicense _qlmLicenseObject = null;
        /// <summary>
        /// Text encoding passed to every CommunicationsUtil.EncryptPassword call in this class. It
        /// is protected, so a subclass can change it and every request made here will use the new
        /// encoding.
        /// </summary>
        protected Encoding encryptionEncoding = Encoding.Unicode;

        public QlmAnalytics()
        {
            // Starts with a fresh QlmLicense whose URL, key and computer ID stay at their defaults
            // until they are set through QlmLicenseObject or on the object itself.
            _qlmLicenseObject = new QlmLicense();
        }

        /// <summary>
        /// Constructor with the web service settings
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="communicationEncryptionKey"></param>
        /// <param name="guid"></param>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            // Builds a private license object and copies the three settings onto it. The guid
            // argument becomes the license object's ComputerID, not an install ID.
            _qlmLicenseObject = new QlmLicense();
            _qlmLicenseObject.WebServiceUrl = webServiceUrl;
            _qlmLicenseObject.CommunicationEncryptionKey = communicationEncryptionKey;
            _qlmLicenseObject.ComputerID = guid;
        }

        public QlmAnalytics(QlmLicense _license)
        {
            // Keeps the caller's own license object rather than a new one. Later changes to its
            // URL, key or timeout, made on either side, therefore affect the requests sent from
            // here.
            _qlmLicenseObject = _license;
        }

        /// <summary>
        /// Object for the QLM license
        /// </summary>
        public IQlmLicense QlmLicenseObject
        {
            // Hands out the same object the methods use, typed as the interface.
            get
            {
                try
                {
                    return _qlmLicenseObject;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    // The 'as' cast yields null for null and for any IQlmLicense that is not a
                    // QlmLicense. The network methods call CheckLicense on the field outside any
                    // try block, so after such an assignment they throw to the caller.
                    _qlmLicenseObject = value as QlmLicense;
                }
                catch
                {
                }
            }
        }

        public bool AddInstall(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey,
                    bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
        {
            // Same as AddInstallEx with all three custom data values passed as null.
            return AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial,
                productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey,
            bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, ref string installID)
        {
            bool success = false;
            string data = string.Empty;
            // installID is cleared first, so on any failure the caller gets an empty string rather
            // than a value left over from an earlier call.
            installID = string.Empty;

            // Runs outside the try block, so an exception from CheckLicense reaches the caller
            // instead of becoming an error reply. The same holds in every network method below.
            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                string queryData;

                // Only the software version goes through EncryptPassword; the other fields travel
                // as given. The third argument here is the key's character length, while other
                // methods pass QlmStringUtils.GetUnicodeCount of the key or an application version
                // string.
                queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, softwareVersion, (_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey.Length, encryptionEncoding);

                // Chooses the transport: the license object's AspAnalyticsAddInstall helper, or
                // otherwise a SOAP client from GetWebService built with the configured timeout.
                if (_qlmLicenseObject.IsAspWebService(string.Empty))
                {
                    data = _qlmLicenseObject.AspAnalyticsAddInstall(_qlmLicenseObject.WebServiceUrl, queryData, osVersion, computerName, computerID, activationKey,
                        computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service;
                    service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                    // .Result blocks the calling thread until the call finishes. A failure
                    // surfaces wrapped in an AggregateException, which the general catch below
                    // handles.
                    data = service.AnalyticsAddInstallAsync(QlmWebServiceUtils.soapExtension, queryData, osVersion, computerName, computerID, activationKey,
                        computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (WebException ex)
            {
                // Both catches build the same error reply from the exception message, so it makes
                // no difference which one runs. The reply is then parsed just like a server
                // answer.
                data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
            }
            catch (Exception ex)
            {
                data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
            }

            // A scratch record that ParseResults fills; only its InstallID is read back here.
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

            string message = string.Empty;
            // Success needs a reply that ParseResults accepts and also a non-blank install ID. For
            // example, a results node holding an install ID of 17 and no ErrorMessage node sets
            // installID to "17" and returns true. The same reply without the install ID returns
            // false.
            if (ParseResults(data, analyticsInfo, ref message))
            {
                if (!string.IsNullOrWhiteSpace(analyticsInfo.InstallID))
                {
                    installID = analyticsInfo.InstallID;
                    success = true;
                }
            }

            return success;
        }

        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey,
                    string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            // Same as UpdateInstallEx with null for all three custom data values.
            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }

        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey,
            string computerKey, bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            bool success = false;
            string data = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                string queryData;

                // Here the install ID is the value passed through EncryptPassword, and the
                // software version is sent as a plain argument next to the other fields.
                queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, installID, (_qlmLicenseObject as QlmLicense)
                    .CommunicationEncryptionKey.Length, encryptionEncoding);

                if (_qlmLicenseObject.IsAspWebService(string.Empty))
                {
                    data = _qlmLicenseObject.AspAnalyticsUpdateInstall(_qlmLicenseObject.WebServiceUrl, queryData, softwareVersion, osVersion, computerName, computerID, activationKey,
                        computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service;
                    service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                    data = service.AnalyticsUpdateInstallAsync(QlmWebServiceUtils.soapExtension, queryData, softwareVersion, osVersion, computerName, computerID, activationKey,
                        computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (WebException ex)
            {
                // The error text is prefixed with ERROR_INFORMATION_ADD here, as in every method
                // of this class. Update, remove and delete failures therefore carry the same
                // prefix as a failed add.
                data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
            }
            catch (Exception ex)
            {
                data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

            string message = string.Empty;
            // Unlike AddInstallEx, the parsed record is discarded. The result reflects only what
            // ParseResults returns, and any server message is not passed back to the caller.
            if (ParseResults(data, analyticsInfo, ref message))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Sends only the encoded install ID through the LastAccessedDate operations and returns
        /// the ParseResults outcome, with no message passed back.
        /// </summary>
        public bool UpdateLastAccessedDate(string installID)
        {
            bool success = false;
            string data = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                string queryData;

                queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, installID, (_qlmLicenseObject as QlmLicense)
                    .CommunicationEncryptionKey.Length, encryptionEncoding);

                if (_qlmLicenseObject.IsAspWebService(string.Empty))
                {
                    data = _qlmLicenseObject.AspAnalyticsUpdateInstallLastAccessedDate(_qlmLicenseObject.WebServiceUrl, queryData);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService service;
                    service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                    data = service.AnalyticsUpdateInstallLastAccessedDateAsync(QlmWebServiceUtils.soapExtension, queryData).Result.response;
                }
            }
            catch (WebException ex)
            {
                data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
            }
            catch (Exception ex)
            {
                data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

            string message = string.Empty;
            if (ParseResults(data, analyticsInfo, ref message))
            {
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Reports failure through errorMessage. It gets the text ParseResults collected, or the
        /// message of an exception raised outside the inner catches.
        /// </summary>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            bool success = false;

            string data = string.Empty;
            errorMessage = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                // A null or blank install ID returns false at once, with an empty errorMessage and
                // no request sent, though CheckLicense has already run.
                if (string.IsNullOrWhiteSpace(installID)) { return false; }

                try
                {
                    string queryData;

                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, installID, (_qlmLicenseObject as QlmLicense)
                        .CommunicationEncryptionKey.Length, encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        data = _qlmLicenseObject.AspAnalyticsRemoveInstall(_qlmLicenseObject.WebServiceUrl, queryData);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        data = service.AnalyticsRemoveInstallAsync(QlmWebServiceUtils.soapExtension, queryData).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }
                catch (Exception ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                string message = string.Empty;
                if (ParseResults(data, analyticsInfo, ref message))
                {
                    success = true;
                }
                else
                {
                    // message holds the text ParseResults gathered from the reply's Message,
                    // InstallID and ErrorMessage nodes, or its own parse error text.
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Returns null on failure, with the reason in errorMessage. A non-null DataSet means
        /// ParseResults accepted the status reply.
        /// </summary>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            string data = string.Empty;
            string dataSetXml = string.Empty;
            DataSet response = null;
            errorMessage = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                try
                {
                    // The application version string from QlmCustomizationHelper goes to
                    // EncryptPassword as its third argument together with the filter, where the
                    // install calls pass a key length instead.
                    string applicationInfo = QlmCustomizationHelper.GetApplicationInfo(_qlmLicenseObject as QlmLicense, QlmCustomizationHelper.FormApplicationInfoParameters.Version);

                    string queryData;

                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, filter, applicationInfo, encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        // The ASP helper returns the DataSet XML through the ref argument and
                        // returns the status reply itself, matching the two fields of the SOAP
                        // response below.
                        data = _qlmLicenseObject.AspAnalyticsGetAllInstalls(_qlmLicenseObject.WebServiceUrl, queryData, ref dataSetXml);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        QlmAspService.AnalyticsGetAllInstallsRequest analyticsGetAllInstallsRequest = new QlmAspService.AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, queryData);
                        // The SOAP response carries two strings: dataSet holds the rows as XML,
                        // and response holds the status reply that ParseResults checks.
                        var analyticsGetAllInstallsResponse = service.AnalyticsGetAllInstallsAsync(analyticsGetAllInstallsRequest).Result;
                        dataSetXml = analyticsGetAllInstallsResponse.dataSet;
                        data = analyticsGetAllInstallsResponse.response;
                    }
                }
                catch (WebException ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }
                catch (Exception ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                string message = string.Empty;
                if (ParseResults(data, analyticsInfo, ref message))
                {
                    // Reached only when the status reply parses as success, because ParseResults
                    // never looks at dataSetXml. An exception thrown while converting the XML is
                    // caught by the outer catch and ends up in errorMessage, leaving the result
                    // null.
                    response = ParsingUtil.ConvertToDataSet(dataSetXml);
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Works like GetInstalls, but dateField is passed to the GetInstallsByDay operations as
        /// given, next to the encoded filter.
        /// </summary>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            DataSet response = null;

            string data = string.Empty;
            string dataSetXml = string.Empty;

            errorMessage = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                try
                {
                    string applicationInfo = QlmCustomizationHelper.GetApplicationInfo(_qlmLicenseObject as QlmLicense, QlmCustomizationHelper.FormApplicationInfoParameters.Version);

                    string queryData;

                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, filter, applicationInfo, encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        data = _qlmLicenseObject.AspAnalyticsGetInstallsByDay(_qlmLicenseObject.WebServiceUrl, queryData, dateField, ref dataSetXml);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        QlmAspService.AnalyticsGetInstallsByDayRequest analyticsGetInstallsByDayRequest = new QlmAspService.AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, queryData, dateField);
                        var analyticsGetInstallsByDayResponse = service.AnalyticsGetInstallsByDayAsync(analyticsGetInstallsByDayRequest).Result;
                        dataSetXml = analyticsGetInstallsByDayResponse.dataSet;
                        data = analyticsGetInstallsByDayResponse.response;
                    }
                }
                catch (WebException ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }
                catch (Exception ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                string message = string.Empty;
                if (ParseResults(data, analyticsInfo, ref message))
                {
                    response = ParsingUtil.ConvertToDataSet(dataSetXml);
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return response;
        }


        /// <summary>
        /// Same flow as GetInstallsByDay, calling the GetUsersPerDay operations. Only the filter
        /// goes through EncryptPassword; dateField is sent as given.
        /// </summary>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            DataSet response = null;

            string data = string.Empty;
            string dataSetXml = string.Empty;

            errorMessage = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                try
                {
                    string applicationInfo = QlmCustomizationHelper.GetApplicationInfo(_qlmLicenseObject as QlmLicense, QlmCustomizationHelper.FormApplicationInfoParameters.Version);

                    string queryData;

                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, filter, applicationInfo, encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        data = _qlmLicenseObject.AspAnalyticsGetUsersPerDay(_qlmLicenseObject.WebServiceUrl, queryData, dateField, ref dataSetXml);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        QlmAspService.AnalyticsGetUsersPerDayRequest analyticsGetUsersPerDayRequest = new QlmAspService.AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, queryData, dateField);
                        var analyticsGetUsersPerDayResponse = service.AnalyticsGetUsersPerDayAsync(analyticsGetUsersPerDayRequest).Result;
                        dataSetXml = analyticsGetUsersPerDayResponse.dataSet;
                        data = analyticsGetUsersPerDayResponse.response;
                    }
                }
                catch (WebException ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }
                catch (Exception ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                string message = string.Empty;
                if (ParseResults(data, analyticsInfo, ref message))
                {
                    response = ParsingUtil.ConvertToDataSet(dataSetXml);
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Same checks and reporting as RemoveInstall, but it calls the DeleteInstall operations
        /// and passes QlmStringUtils.GetUnicodeCount of the key to EncryptPassword instead of its
        /// Length.
        /// </summary>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            bool success = false;

            string data = string.Empty;
            errorMessage = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                if (string.IsNullOrWhiteSpace(installID)) { return false; }

                try
                {
                    string queryData;

                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, installID, QlmStringUtils.GetUnicodeCount((_qlmLicenseObject as QlmLicense).
                        CommunicationEncryptionKey), encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        data = _qlmLicenseObject.AspAnalyticsDeleteInstall(_qlmLicenseObject.WebServiceUrl, queryData);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        data = service.AnalyticsDeleteInstallAsync(QlmWebServiceUtils.soapExtension, queryData).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }
                catch (Exception ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                string message = string.Empty;
                if (ParseResults(data, analyticsInfo, ref message))
                {
                    success = true;
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Sends one date instead of an install ID. There is no blank-input check, since a DateTime
        /// always formats to text.
        /// </summary>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            bool success = false;

            string data = string.Empty;
            errorMessage = string.Empty;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            try
            {
                try
                {
                    string queryData;

                    // The date is formatted as yyyy-MM-dd HH:mm under the invariant culture, so
                    // seconds and fractions are dropped: 14:07:59 is sent as 14:07. The digits do
                    // not depend on the machine's culture, and no time zone conversion is applied.
                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, installedDate.ToString(DISPLAY_DATETIME_FORMAT, CultureInfo.InvariantCulture),
                        QlmStringUtils.GetUnicodeCount((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey), encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        data = _qlmLicenseObject.AspAnalyticsDeleteInstalls(_qlmLicenseObject.WebServiceUrl, queryData);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        data = service.AnalyticsDeleteInstallsAsync(QlmWebServiceUtils.soapExtension, queryData).Result.response;
                    }
                }
                catch (WebException ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }
                catch (Exception ex)
                {
                    data = ConstructErrorResponse(QlmAnalyticsConstants.ERROR_INFORMATION_ADD, ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                string message = string.Empty;
                if (ParseResults(data, analyticsInfo, ref message))
                {
                    success = true;
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Converts the analytics information returned by the web service
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        private AnalyticsInfo ObjectMarshal(QlmAspService.AnalyticsInfo ai)
        {
            // Delegates to QlmLicense.ConvertToAI, turning the service's record type into this
            // library's AnalyticsInfo.
            return QlmLicense.ConvertToAI(ai);
        }

        /// <summary>
        /// Unlike the other network calls, this one receives a structured record rather than an XML
        /// reply and does not use ParseResults. ai is never null on return: it starts as an empty
        /// AnalyticsInfo and is replaced only when a record comes back.
        /// </summary>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            bool success = false;

            _qlmLicenseObject.CheckLicense(_qlmLicenseObject.WebServiceUrl);

            ai = new AnalyticsInfo();
            errorMessage = string.Empty;

            try
            {
                QlmAspService.AnalyticsInfo ov = null;

                try
                {
                    string queryData;

                    // The activation key is what goes through EncryptPassword; the computer ID is
                    // passed as given.
                    queryData = CommunicationsUtil.EncryptPassword((_qlmLicenseObject as QlmLicense).CommunicationEncryptionKey, activationKey, QlmStringUtils.GetUnicodeCount((_qlmLicenseObject as QlmLicense).
                        CommunicationEncryptionKey), encryptionEncoding);

                    if (_qlmLicenseObject.IsAspWebService(string.Empty))
                    {
                        ov = _qlmLicenseObject.AspAnalyticsGetInfo(_qlmLicenseObject.WebServiceUrl, queryData, computerID);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService service;
                        service = _qlmLicenseObject.GetWebService(_qlmLicenseObject.WebServiceUrl, _qlmLicenseObject.WebServiceTimeout);

                        ov = service.AnalyticsGetInfoAsync(QlmWebServiceUtils.soapExtension, queryData, computerID).Result.ai;
                    }
                }
                catch (WebException ex)
                {
                    // Errors go straight into errorMessage and leave ov null, so the method
                    // returns false.
                    errorMessage = ex.Message;
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }

                // If no exception occurred but the service returned no record, the result is false
                // with an empty errorMessage.
                if (ov != null)
                {
                    ai = ObjectMarshal(ov);

                    // A non-blank Message on the returned record counts as failure. That text
                    // becomes errorMessage, while ai still holds the converted record for the
                    // caller to inspect.
                    if (!QlmStringUtils.IsNullEmptyOrBlank(ai.Message))
                    {
                        errorMessage = ai.Message;
                    }
                    else
                    {
                        success = true;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return success;
        }

        /// <summary>
        /// Returns false only in three cases: a null, empty or blank reply; text that LoadXml
        /// rejects; or a results node with an ErrorMessage child. Otherwise it returns true, even
        /// when no results node exists, and then nothing is filled. analyticsInfo may be null, in
        /// which case only message is produced.
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            bool success = true;
            message = string.Empty;

            try
            {
                // Checked before LoadXml, so an empty reply returns false with an empty message
                // rather than a parse error text.
                if (QlmStringUtils.IsNullEmptyOrBlank(results))
                {
                    success = false;
                    return success;
                }

                XmlDocument xml_doc = new XmlDocument();
                // With no resolver set, LoadXml does not fetch external DTDs or entities that the
                // reply refers to.
                xml_doc.XmlResolver = null;
                xml_doc.LoadXml(results);

                XmlNode xml_node_root = null;

                // QlmConstants.RESULTS is evaluated as an XPath from the document node. If it
                // matches nothing, every later read is skipped and the method returns true.
                xml_node_root = xml_doc.SelectSingleNode(QlmConstants.RESULTS);

                if (xml_node_root != null)
                {
                    XmlNode message_node = xml_node_root.SelectSingleNode(QlmConstants.MESSAGE);

                    if (message_node != null)
                    {
                        if (analyticsInfo != null)
                        {
                            // The Message text reaches analyticsInfo.Message only when it is 50
                            // characters or fewer, but it always becomes the out message. A
                            // 60-character text fills message and leaves analyticsInfo.Message
                            // unchanged.
                            if (message_node.InnerText.Length <= 50)
                            {
                                analyticsInfo.Message = message_node.InnerText;
                            }
                        }

                        message = message_node.InnerText;
                    }

                    XmlNode installID_node = xml_node_root.SelectSingleNode(QlmConstants.INSTALLID);

                    if (installID_node != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.InstallID = installID_node.InnerText;
                        }

                        // The install ID replaces whatever message held, so when both a Message
                        // node and an InstallID node are present, message ends up as the install
                        // ID.
                        message = installID_node.InnerText;
                    }

                    XmlNode error_node = xml_node_root.SelectSingleNode(QlmConstants.ERROR);

                    if (error_node != null)
                    {
                        if (analyticsInfo != null)
                        {
                            // An error node overwrites analyticsInfo.Message, even one already set
                            // from the Message node. It changes neither message nor the return
                            // value.
                            analyticsInfo.Message = error_node.InnerText;
                        }
                    }

                    XmlNode CustomData1_node = xml_node_root.SelectSingleNode(QlmConstants.CUSTOMDATA1);

                    if (CustomData1_node != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.CustomData1 = CustomData1_node.InnerText;
                        }
                    }

                    // ErrorMessage is matched by a literal name rather than a QlmConstants value.
                    // It is the only node that makes the result false.
                    XmlNode errorMessage_node = xml_node_root.SelectSingleNode("ErrorMessage");

                    if (errorMessage_node != null)
                    {
                        success = false;

                        // The server text is appended to whatever message holds. With an InstallID
                        // of 17 and an ErrorMessage of "denied", message becomes "17", then a
                        // newline, then "Server Message:  denied".
                        message = message + "\nServer Message:  " + errorMessage_node.InnerText;

                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ErrorMessage = errorMessage_node.InnerText;
                        }
                    }

                    XmlNode CustomData2_node = xml_node_root.SelectSingleNode(QlmConstants.CUSTOMDATA2);
                    if (CustomData2_node != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.CustomData2 = CustomData2_node.InnerText;
                        }
                    }

                    XmlNode LastExecutedDate_node = xml_node_root.SelectSingleNode(QlmConstants.LASTEXECUTED);

                    if (LastExecutedDate_node != null)
                    {
                        // The text must match QlmConstants.DATETIME_FORMAT exactly under the
                        // invariant culture. A mismatch, or a null analyticsInfo, is swallowed by
                        // the empty catch, which leaves LastExecuted unchanged and the result
                        // unaffected.
                        try
                        {
                            string lastExecuted = LastExecutedDate_node.InnerText;
                            analyticsInfo.LastExecuted = DateTime.ParseExact(lastExecuted, QlmConstants.DATETIME_FORMAT, CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, typically from LoadXml on malformed text, gives false and a
                // message that includes the raw reply in brackets.
                success = false;
                message = "Error parsing data from Webservice: " + ex.Message + " [" + results + "]";
            }

            return success;
        }

        /// <summary>
        ///  Check if this is an ASP or ASP.Net Url
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <returns></returns>
        protected bool IsAspNet(string webServiceUrl)
        {
            // A case-insensitive substring test: a URL containing "asplicensing/" in any letter
            // case returns true. A null URL throws.
            return webServiceUrl.ToLower().Contains("asplicensing/");
        }

        /// <summary>
        /// Write InstallID to the local computer
        /// </summary>
        /// <param name="installID"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool WriteInstallID(string installID, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool success = false;
            bool showError = false;
            bool showDebugInfo = false;
            try
            {
                // Stores the value under QlmAnalyticsConstants.INSTALL_LOCATION, passing the
                // license object along. The show flags start as false, and errorMsg can be filled
                // by the helper itself through the ref argument.
                success = QlmRegistryUtils.WriteValueToRegistry(_qlmLicenseObject as QlmLicense, installID, QlmAnalyticsConstants.INSTALL_LOCATION, 0, ref showError, ref showDebugInfo, ref errorMsg);
            }
            catch (Exception ex)
            {
                // The exception text is appended after whatever the helper already put in
                // errorMsg, with no separator between the two.
                errorMsg += "Error saving Install ID" + ":" + ex.Message;
            }
            return success;
        }

        /// <summary>
        /// Read InstallID from local computer
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public string ReadInstallID(out string errorMsg)
        {
            errorMsg = string.Empty;
            string value = string.Empty;
            bool success = false;
            try
            {
                // Returns whatever the helper put into value, or an empty string if it threw
                // before assigning one. Callers receive only the value and errorMsg, and errorMsg
                // gets text only when the helper throws.
                success = QlmRegistryUtils.ReadValueFromRegistry(_qlmLicenseObject as QlmLicense, QlmAnalyticsConstants.INSTALL_LOCATION, 0, out value);
            }
            catch (Exception ex)
            {
                errorMsg += "Error reading Install ID" + ":" + ex.Message;
            }

            return value;
        }

        /// <summary>
        /// Get the operating system  
        /// </summary>
        /// <returns></returns>
        public string GetOperatingSystem()
        {
            string os = string.Empty;

            // Off Windows the result is an empty string and QlmHardware is never created. On
            // Windows it is whatever QlmHardware.OperatingSystem reports.
            if (QlmEnvUtils.IsWindows() == false)
            {
                os = string.Empty;
            }
            else
            {

                QlmHardware hardware = new QlmHardware();

                // get operating system             

                os = hardware.OperatingSystem();
            }

            return os;
        }

        /// <summary>
        /// Builds an error reply from the QlmAnalyticsConstants node pieces. It writes the results
        /// and error openings, then the message prefix and the exception text joined with no
        /// separator, then the error closing. The callers hand this text to ParseResults in place
        /// of a server reply, so its shape decides what the caller sees.
        /// </summary>
        protected string ConstructErrorResponse(string message, Exception ex)
        {
            StringBuilder builder = new StringBuilder();

            string response = string.Empty;

            builder.Append(QlmAnalyticsConstants.NODE_START_RESULTS);
            builder.Append(QlmAnalyticsConstants.NODE_START_ERROR);
            builder.Append(message);
            builder.Append(ex.Message);
            builder.Append(QlmAnalyticsConstants.NODE_END_ERROR);

            response = builder.ToString();

            return response;
        }

    }
}
