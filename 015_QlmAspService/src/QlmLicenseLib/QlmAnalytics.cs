using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class that provides access to the QLM web service to gather analytics information and install data. 
    /// </summary>
    [ProgId("Bratelor.QlmAnalytics")]
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0"), ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        /// <summary>
        /// This pattern is used with CultureInfo.InvariantCulture so the text stays the same
        /// whatever the machine's locale.
        /// </summary>
        private const string InstalledDateFormat = "yyyy-MM-dd HH:mm";

        private QlmLicense license;

        protected System.Text.Encoding encryptionEncoding = EncodingFactory.GetEncoding();

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmAnalytics"/> class.
        /// The license object must be passed in later.
        /// </summary>
        public QlmAnalytics()
        {
            license = new QlmLicense();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmAnalytics"/> class.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="communicationEncryptionKey">The communication encryption key.</param>
        /// <param name="guid">The GUID.</param>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            license = new QlmLicense();
            license.WebServiceUrl = webServiceUrl;
            license.CommunicationEncryptionKey = communicationEncryptionKey;
            license.GUID = guid;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmAnalytics"/> class.
        /// </summary>
        /// <param name="_license">The license.</param>
        public QlmAnalytics(QlmLicense _license)
        {
            // The passed object is kept by reference, so later changes to it affect every call
            // made from here.
            license = _license;
        }

        /// <summary>
        /// The getter never fails. The setter uses "as", so any IQlmLicense that is not a
        /// QlmLicense sets the field to null.
        /// </summary>
        public IQlmLicense QlmLicenseObject
        {
            get
            {
                try
                {
                    return license as IQlmLicense;
                }
                catch
                {
                }
                return null;
            }

            set
            {
                try
                {
                    license = value as QlmLicense;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Add an install record to the license installs database in the web service
        /// </summary>
        /// <param name="softwareVersion">Application version to store</param>
        /// <param name="osVersion">Operating system version to store</param>
        /// <param name="computerName">Computer name to store</param>
        /// <param name="computerID">Unique hardware computer ID to store</param>
        /// <param name="activationKey">Activation key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="computerKey">Computer key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="trial">Pass True if this is a trial, FALSE if licensed.</param> 
        /// <param name="productName">Product name to store</param>
        /// <param name="majorVersion">Module Major version - custom area to store whatever you want</param>
        /// <param name="minorVersion">Module Minor version - custom area to store whatever you want</param>
        /// <param name="installID"> Unique identifier for install record</param>
        /// <returns>True or False for records added correctly. Install id returned as an [out] if true</returns>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
        {
            return AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

        /// <summary>
        /// Add an install record to the license installs database in the web service
        /// </summary>
        /// <param name="softwareVersion">Application version to store</param>
        /// <param name="osVersion">Operating system version to store</param>
        /// <param name="computerName">Computer name to store</param>
        /// <param name="computerID">Unique hardware computer ID to store</param>
        /// <param name="activationKey">Activation key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="computerKey">Computer key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="trial">Pass True if this is a trial, FALSE if licensed.</param> 
        /// <param name="productName">Product name to store</param>
        /// <param name="majorVersion">Module Major version - custom area to store whatever you want</param>
        /// <param name="minorVersion">Module Minor version - custom area to store whatever you want</param>
        /// <param name="customData1">Custom data item</param>
        /// <param name="customData2">Custom data item</param>
        /// <param name="customData3">Custom data item</param>
        /// <param name="installID"> Unique identifier for install record</param>
        /// <returns>True or False for records added correctly. Install id returned as an [out] if true</returns>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial,
            string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3, ref string installID)
        {
            // installID is cleared before any call, so a caller never sees a stale value when this
            // returns false.
            string results = string.Empty;
            bool retVal = false;
            string errorMessage = string.Empty;
            installID = string.Empty;

            // This runs outside the try block, so an exception thrown here reaches the caller
            // instead of becoming an error response.
            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {
                // Only the software version is encrypted for this call. All other fields go to the
                // service as given.
                var encSoftwareVersion = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, softwareVersion, QlmCommonHelper.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);

                if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                {
                    results = QlmWebServiceUtils.AnalyticsAddInstall(license, license.GUID, encSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    // Blocking on .Result wraps failures in an AggregateException. That lands in
                    // the general catch below, not in the WebException one.
                    results = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided).AnalyticsAddInstallAsync(QlmWebServiceUtils.soapExtension, encSoftwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
            }
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

            // Success needs both a parsed response and a non-empty InstallID, so a reply without
            // an InstallID node returns false.
            if (ParseResults(results, analyticsInfo, ref errorMessage))
            {
                if (!String.IsNullOrEmpty(analyticsInfo.InstallID))
                {
                    installID = analyticsInfo.InstallID;
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Update an install record to the license installs database in the web service
        /// </summary>
        /// <param name="installID">Unique install id</param>
        /// <param name="softwareVersion">Application version to store</param>
        /// <param name="osVersion">Operating system version to store</param>
        /// <param name="computerName">Computer name to store</param>
        /// <param name="computerID">Unique hardware computer ID to store</param>
        /// <param name="activationKey">Activation key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="computerKey">Computer key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="trial">Pass True if this is a trial, FALSE if licensed.</param> 
        /// <param name="productName">Product name to store</param>
        /// <param name="majorVersion">Module Major version - custom area to store whatever you want</param>
        /// <param name="minorVersion">Module Minor version - custom area to store whatever you want</param>
        /// <returns>True or False for records updated correctly</returns>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial,
            string productName, int majorVersion, int minorVersion)
        {
            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }

        /// <summary>
        /// Update an install record to the license installs database in the web service
        /// </summary>
        /// <param name="installID">Unique install id</param>
        /// <param name="softwareVersion">Application version to store</param>
        /// <param name="osVersion">Operating system version to store</param>
        /// <param name="computerName">Computer name to store</param>
        /// <param name="computerID">Unique hardware computer ID to store</param>
        /// <param name="activationKey">Activation key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="computerKey">Computer key associated with that computer (Can be empty for non-specified keys)</param> 
        /// <param name="trial">Pass True if this is a trial, FALSE if licensed.</param> 
        /// <param name="productName">Product name to store</param>
        /// <param name="majorVersion">Module Major version - custom area to store whatever you want</param>
        /// <param name="minorVersion">Module Minor version - custom area to store whatever you want</param>
        /// <param name="customData1">Custom data item</param>
        /// <param name="customData2">Custom data item</param>
        /// <param name="customData3">Custom data item</param>
        /// <returns>True or False for records updated correctly</returns>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial,
            string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            string results = string.Empty;
            bool retVal = false;
            string errorMessage = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);
            try
            {

                // For updates only the install id is encrypted. The other fields are sent as
                // given.
                var encInstallID = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, installID, QlmCommonHelper.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);

                if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                {
                    results = QlmWebServiceUtils.AnalyticsUpdateInstall(license, license.GUID, encInstallID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    results = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided).AnalyticsUpdateInstallAsync(QlmWebServiceUtils.soapExtension, encInstallID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }

            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
            }
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();


            // On success installID is overwritten with the returned value, but it is a value
            // parameter, so the caller's string does not change.
            if (ParseResults(results, analyticsInfo, ref errorMessage))
            {
                installID = analyticsInfo.InstallID;
                retVal = true;
            }

            return retVal;
        }


        /// <summary>
        /// Update LAD with date and time. App should call every time application is run.
        /// </summary>
        /// <param name="installID">Unique install id</param>
        /// <returns>True or False for records updated correctly</returns>
        public bool UpdateLastAccessedDate(string installID)
        {
            string results = string.Empty;
            bool retVal = false;
            string errorMessage = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);
            try
            {

                var encInstallID = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, installID, QlmCommonHelper.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);

                if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                {
                    results = QlmWebServiceUtils.AnalyticsUpdateLAD(license, license.GUID, encInstallID);
                }
                else
                {
                    results = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided).AnalyticsUpdateLADAsync(QlmWebServiceUtils.soapExtension, encInstallID).Result.response;
                }

            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
            }
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();


            // Only the parse result matters here. Whatever the reply contains is ignored beyond
            // that.
            if (ParseResults(results, analyticsInfo, ref errorMessage))
            {
                retVal = true;
            }

            return retVal;
        }


        /// <summary>
        /// Removes an install record.
        /// </summary>
        /// <param name="installID"> Unique install id</param>
        /// <param name="errorMessage">An out parameter with the actual error if return is FALSE.</param> 
        /// <returns>True or False for records deleted correctly</returns>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            string results = string.Empty;
            bool retVal = false;
            string message = string.Empty;
            errorMessage = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {
                // An empty id returns false with an empty errorMessage and makes no service call.
                // The transaction date has already been set by then.
                if (string.IsNullOrEmpty(installID))
                {
                    return false;
                }

                var encInstallID = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, installID, QlmCommonHelper.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);

                if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                {
                    results = QlmWebServiceUtils.AnalyticsRemoveInstall(license, license.GUID, encInstallID);
                }
                else
                {
                    results = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided).AnalyticsRemoveInstallAsync(QlmWebServiceUtils.soapExtension, encInstallID).Result.response;
                }

            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
            }
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();


            // errorMessage is filled only when parsing fails. A successful parse leaves it empty.
            if (ParseResults(results, analyticsInfo, ref message))
            {
                retVal = true;
                if (retVal)
                {
                    return true;
                }
            }

            else
                errorMessage = message;
            return retVal;
        }

        /// <summary>
        /// Returns the installs for a particular license. 
        /// </summary>
        /// <param name="filter">Use the filter to search for records in the installs table. A typical filter like this "ACTIVATION_KEY='XXX-XXX-XXX'"; for example.</param>
        /// <param name="errorMessage">An out parameter with the actual error if return is FALSE.</param> 
        /// <returns>A dataset object</returns>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet dataSet = null;
            string dataSetXml = string.Empty;
            string sData = string.Empty;
            string message = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {
                try
                {
                    // The encryption version for the filter comes from the resolver, unlike the
                    // single-record calls, which derive it from the communication key alone.
                    var encryptionVersion = EncryptionVersionResolver.Resolve(license, license.GUID, StringDecoder.GetMessage(366154), StringDecoder.GetMessage(366254), SingletonHolder5313.GetValue(license));

                    var encFilter = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, filter, encryptionVersion, encryptionEncoding);

                    if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                    {
                        sData = QlmWebServiceUtils.AnalyticsGetAllInstalls(license, license.GUID, encFilter, ref dataSetXml);
                    }
                    else
                    {
                        QlmWebService.QlmService ws = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided);
                        QlmAspService.AnalyticsGetAllInstallsRequest request = QlmWebServiceUtils.soapExtension.AnalyticsGetAllInstalls(encFilter);

                        QlmAspService.AnalyticsGetAllInstallsResponse response = ws.AnalyticsGetAllInstallsAsync(request).Result;

                        sData = response.response;
                        dataSetXml = response.dataSet;
                    }

                }
                catch (System.Net.WebException webEx)
                {
                    sData = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
                }
                catch (Exception ex)
                {
                    sData = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
                }
                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                // dataSetXml is used only when the response parses. A failed call returns null
                // with the message from the response.
                if (ParseResults(sData, analyticsInfo, ref message))
                {
                    dataSet = DataSetConverter.Parse(dataSetXml);
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.DisplayErrorMessage(ex);
            }

            return dataSet;
        }

        /// <summary>
        /// Returns the installs for a particular license. 
        /// </summary>
        /// <param name="filter">Use the filter to search for records in the installs table. A typical filter like this "ACTIVATION_KEY='XXX-XXX-XXX'"; for example.</param>
        /// <param name="dateField">Which date field number should be used to group the installs by.</param>
        /// <param name="errorMessage">An out parameter with the actual error if return is FALSE.</param> 
        /// <returns>A dataset object</returns>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet dataSet = null;
            string dataSetXml = string.Empty;
            string sData = string.Empty;
            string message = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {
                try
                {
                    // The same resolver scheme as GetInstalls is used, but with its own message
                    // ids and holder.
                    var encryptionVersion = EncryptionVersionResolver.Resolve(license, license.GUID, StringDecoder.GetMessage(366500), StringDecoder.GetMessage(366526), SingletonHolder5333.GetValue(license));

                    var encFilter = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, filter, encryptionVersion, encryptionEncoding);

                    if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                    {
                        // dateField is passed through unencrypted, and only the filter is
                        // protected.
                        sData = QlmWebServiceUtils.AnalyticsGetInstallsByDay(license, license.GUID, encFilter, dateField, ref dataSetXml);
                    }
                    else
                    {
                        QlmWebService.QlmService ws = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided);
                        QlmAspService.AnalyticsGetInstallsByDayRequest request = QlmWebServiceUtils.soapExtension.AnalyticsGetInstallsByDay(encFilter, dateField);

                        QlmAspService.AnalyticsGetInstallsByDayResponse response = ws.AnalyticsGetInstallsByDayAsync(request).Result;

                        dataSetXml = response.dataSet;
                        sData = response.response;
                    }

                }
                catch (System.Net.WebException webEx)
                {
                    sData = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
                }
                catch (Exception ex)
                {
                    sData = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
                }
                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                if (ParseResults(sData, analyticsInfo, ref message))
                {
                    dataSet = DataSetConverter.Parse(dataSetXml);
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.DisplayErrorMessage(ex);
            }

            return dataSet;
        }


        /// <summary>
        /// Returns the users per day for a particular license. 
        /// </summary>
        /// <param name="filter">Use the filter to search for records in the installs table. A typical filter like this "ACTIVATION_KEY='XXX-XXX-XXX'"; for example.</param>
        /// <param name="dateField">Which date field number should be used to group the installs by.</param>
        /// <param name="errorMessage">An out parameter with the actual error if return is FALSE.</param> 
        /// <returns>A dataset object</returns>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet dataSet = null;
            string dataSetXml = string.Empty;
            string sData = string.Empty;
            string message = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {
                try
                {
                    // The holder is shared with GetInstallsByDay, but the message ids are specific
                    // to this call.
                    var encryptionVersion = EncryptionVersionResolver.Resolve(license, license.GUID, StringDecoder.GetMessage(364824), StringDecoder.GetMessage(364818), SingletonHolder5333.GetValue(license));

                    var encFilter = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, filter, encryptionVersion, encryptionEncoding);

                    if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                    {
                        sData = QlmWebServiceUtils.AnalyticsGetUsersPerDay(license, license.GUID, encFilter, dateField, ref dataSetXml);
                    }
                    else
                    {
                        QlmWebService.QlmService ws = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided);
                        QlmAspService.AnalyticsGetUsersPerDayRequest request = QlmWebServiceUtils.soapExtension.AnalyticsGetUsersPerDay(encFilter, dateField);

                        QlmAspService.AnalyticsGetUsersPerDayResponse response = ws.AnalyticsGetUsersPerDayAsync(request).Result;

                        dataSetXml = response.dataSet;
                        sData = response.response;
                    }

                }
                catch (System.Net.WebException webEx)
                {
                    sData = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
                }
                catch (Exception ex)
                {
                    sData = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
                }
                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();

                if (ParseResults(sData, analyticsInfo, ref message))
                {
                    dataSet = DataSetConverter.Parse(dataSetXml);
                }
                else
                {
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.DisplayErrorMessage(ex);
            }

            return dataSet;
        }

        /// <summary>
        /// Removes the install records associated with a computer.
        /// </summary>
        /// <param name="installID">Unique install id of computer</param>
        /// <param name="errorMessage">An out parameter with the actual error if return is FALSE.</param> 
        /// <returns>True or False if record deleted correctly</returns>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            string results = string.Empty;
            bool retVal = false;
            string message = string.Empty;
            errorMessage = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {
                // An empty id returns false without contacting the service and leaves errorMessage
                // empty.
                if (string.IsNullOrEmpty(installID))
                {
                    return false;
                }

                var encInstallID = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, installID, License.QlmLicenseData.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);

                if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                {
                    results = QlmWebServiceUtils.DeleteInstall(license, license.GUID, encInstallID);
                }
                else
                {
                    results = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided).DeleteInstallAsync(QlmWebServiceUtils.soapExtension, encInstallID).Result.response;
                }

            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
            }
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();


            if (ParseResults(results, analyticsInfo, ref message))
            {
                retVal = true;
                if (retVal)
                {
                    return true;
                }
            }

            else
                errorMessage = message;
            return retVal;
        }

        /// <summary>
        /// Removes the install records associated with a particular installed date.
        /// </summary>
        /// <param name="installedDate">Installed date</param>
        /// <param name="errorMessage">An out parameter with the actual error if return is FALSE.</param> 
        /// <returns>True or False if record deleted correctly</returns>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            string results = string.Empty;
            bool retVal = false;
            string message = string.Empty;
            errorMessage = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {

                // The date is sent at minute precision in invariant culture, "yyyy-MM-dd HH:mm",
                // so seconds are dropped and records are matched by that minute text.
                var encDate = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, installedDate.ToString(InstalledDateFormat, CultureInfo.InvariantCulture), License.QlmLicenseData.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);

                if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                {
                    results = QlmWebServiceUtils.DeleteInstalls(license, license.GUID, encDate);
                }
                else
                {
                    results = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS, License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided).DeleteInstallsAsync(QlmWebServiceUtils.soapExtension, encDate).Result.response;
                }

            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(ServiceNameProvider.GetErrorContext(), ex);
            }
            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();


            if (ParseResults(results, analyticsInfo, ref message))
            {
                retVal = true;
                if (retVal)
                {
                    return true;
                }
            }

            else
                errorMessage = message;
            return retVal;
        }

        private AnalyticsInfo ToQlmAnalyticsInfo(QlmAspService.AnalyticsInfo a)
        {
            AnalyticsInfo b = new AnalyticsInfo();
            b.InstallID = a.InstallID;
            b.TotalInstalls = a.TotalInstalls;
            b.LastAccessedDate = a.LastAccessedDate;
            b.SoftwareVersion = a.SoftwareVersion;
            b.OsVersion = a.OsVersion;
            b.ComputerName = a.ComputerName;
            b.ComputerID = a.ComputerID;
            b.ActivationKey = a.ActivationKey;
            b.ComputerKey = a.ComputerKey;
            b.Trial = a.Trial;
            b.InstalledDate = a.InstalledDate;
            b.DeactivationDate = a.DeactivationDate;
            b.CountryName = a.CountryName;
            b.City = a.City;
            b.ProductName = a.ProductName;
            b.MajorVersion = a.MajorVersion;
            b.MinorVersion = a.MinorVersion;
            b.RetriesAfterInstall = a.RetriesAfterInstall;
            b.CustomData1 = a.CustomData1;
            b.CustomData2 = a.CustomData2;
            b.CustomData3 = a.CustomData3;
            // Formatting with an offset and parsing again gives a local-time DateTime and drops
            // fractions of a second. For example, a value ending in 10:15:30.750 comes back as
            // 10:15:30.
            b.AnalyticDate = DateTime.Parse(a.AnalyticDate.ToString("yyyy-MM-dd HH:mm:ss zzz"));

            return b;
        }


        /// <summary>
        /// Method to retrieve a specific install record owned by customer.
        /// </summary>
        /// <param name="activationKey">Activation key associated with license</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="ai">Returns install record</param>
        /// <param name="errorMessage">An out parameter with the actual error text if return is FALSE.</param>
        /// <returns>True if no error, False if error encountered calling web service</returns>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            bool retVal = false;
            ai = new AnalyticsInfo();
            errorMessage = string.Empty;

            license.setWebServiceTransactionDateEx(license.CommunicationEncryptionKey);

            try
            {

                QlmAspService.AnalyticsInfo analyticsInfo = null;
                try
                {
                    // Only the activation key is encrypted. computerID is sent as given.
                    var encActivationKey = QlmCommonHelper.EncryptText(license.CommunicationEncryptionKey, activationKey, License.QlmLicenseData.GetCommunicationEncryptionVersion(license.CommunicationEncryptionKey), encryptionEncoding);
                    if (string.IsNullOrEmpty(license.WebServiceUrlHTTPS))
                    {
                        analyticsInfo = QlmWebServiceUtils.AnalyticsGetInfo(license, license.GUID, encActivationKey, computerID);
                    }
                    else
                    {
                        analyticsInfo = QlmWebServiceUtils.GetQlmService(license, license.WebServiceUrlHTTPS,
                                License.QlmLicense.QlmConnectionHTTPS.HTTPSProvided)
                            .AnalyticsGetInfoAsync(QlmWebServiceUtils.soapExtension, encActivationKey, computerID).Result.ai;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    errorMessage = ExceptionFormatter.DisplayErrorMessage(webEx);
                }
                catch (Exception ex)
                {
                    errorMessage = ExceptionFormatter.DisplayErrorMessage(ex);
                }

                // A null reply leaves ai as an empty AnalyticsInfo and the result false.
                // errorMessage holds the exception text if one was thrown.
                if (analyticsInfo != null)
                {
                    ai = ToQlmAnalyticsInfo(analyticsInfo);

                    // A non-empty error message on the returned record counts as failure even
                    // though data was received.
                    if (!String.IsNullOrEmpty(ai.ErrorMessage))
                    {
                        errorMessage = ai.ErrorMessage;
                    }
                    else
                    {
                        retVal = true;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.DisplayErrorMessage(ex);
            }
            return retVal;
        }

        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            bool retVal = true;
            message = string.Empty;

            try
            {
                // An empty or null response always counts as failure, and message stays empty, so
                // callers get no text for this case.
                if (string.IsNullOrEmpty(results))
                {
                    retVal = false;
                    return retVal;
                }

                XmlDocument doc = new XmlDocument();
                // With no resolver, the document cannot pull in DTDs or external entities while
                // the response is loaded.
                doc.XmlResolver = null;
                doc.LoadXml(results);

                // The "//" search finds PortalResponse at any depth. Without that node, every
                // field is left untouched and the result stays true.
                var nodeRoot = doc.SelectSingleNode("//PortalResponse");

                if (nodeRoot != null)
                {
                    var nodeErrorMessage = nodeRoot.SelectSingleNode("ErrorMessage");
                    if (nodeErrorMessage != null)
                    {
                        // Only error texts of up to 50 characters are copied onto analyticsInfo.
                        // Longer ones still reach the caller through message.
                        if (analyticsInfo != null && nodeErrorMessage.InnerText.Length <= 50)
                        {
                            analyticsInfo.ErrorMessage = nodeErrorMessage.InnerText;
                        }
                        message = nodeErrorMessage.InnerText;
                        if (!String.IsNullOrEmpty(nodeErrorMessage.InnerText))
                        {
                            retVal = false;
                        }
                    }

                    // A Response node replaces any text taken from ErrorMessage, so when both are
                    // present message holds the Response text.
                    var nodeResponse = nodeRoot.SelectSingleNode("Response");
                    if (nodeResponse != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.StatusResponse = nodeResponse.InnerText;
                        }
                        message = nodeResponse.InnerText;
                    }

                    var nodeInstallID = nodeRoot.SelectSingleNode("InstallID");
                    if (nodeInstallID != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.InstallID = nodeInstallID.InnerText;
                        }
                    }

                    var nodeTotalInstalls = nodeRoot.SelectSingleNode("TotalInstalls");
                    if (nodeTotalInstalls != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.TotalInstalls = nodeTotalInstalls.InnerText;
                        }
                    }

                    var nodeCheckApp = nodeRoot.SelectSingleNode("CheckApp");
                    if (nodeCheckApp != null)
                    {
                        message = String.Concat(message, Environment.NewLine);
                        message = String.Concat(message, nodeCheckApp.InnerText);
                        retVal = false;

                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ErrorMessage = nodeCheckApp.InnerText;
                        }
                    }

                    var nodeRetriesAfterInstall = nodeRoot.SelectSingleNode("RetriesAfterInstall");
                    if (nodeRetriesAfterInstall != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.RetriesAfterInstall = nodeRetriesAfterInstall.InnerText;
                        }
                    }

                    // A DeactivationReceived value that cannot be converted is ignored and does
                    // not affect the result.
                    var nodeDeactivationReceived = nodeRoot.SelectSingleNode("DeactivationReceived");
                    if (nodeDeactivationReceived != null)
                    {
                        try
                        {
                            var sDate = nodeDeactivationReceived.InnerText;

                            analyticsInfo.DeactivationReceived = DateTimePart.RemoveTimeZonePart(sDate, DateTimeFormat.DayDateTime24HrTimeFormatWithDash, CultureInfo.InvariantCulture);

                        }
                        catch
                        {
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                message = String.Concat("FATAL ERROR: ", ExceptionFormatter.DisplayErrorMessage(ex), results);
                retVal = false;
            }

            return retVal;
        }

        protected bool IsAspNet(string webServiceUrl)
        {
            // The pattern is not anchored, so any extension containing "asmx" matches.
            return Regex.IsMatch(FileExtensionReader.GetExtension(webServiceUrl), "asmx");
        }

        /// <summary>
        /// Writes an installid to the hard disk. Typically you would do this if you were saving an install record during the activation process AND you want to collect analytics info.
        /// </summary>
        /// <param name="installID">Install id</param>
        /// <param name="errorMsg">Out param for messages</param>
        /// <returns>True if install id written correctly, False if errors occured.</returns>
        public bool WriteInstallID(string installID, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool retVal = false;

            bool appDataFolder = false;
            bool programDataFolder = false;
            try
            {
                // The file name must stay the same as the one in ReadInstallID, or a written id
                // cannot be read back.
                retVal = InstallInfoFile.WriteInstallInfoEncryptedEx(license, installID, "installid.qmf", 0, ref appDataFolder, ref programDataFolder, ref errorMsg);
            }
            catch (Exception ex)
            {
                errorMsg += String.Concat("WriteInstallID failed to write file: ", ExceptionFormatter.DisplayErrorMessage(ex));
            }

            return retVal;
        }

        /// <summary>
        /// Reads a previously written install id from the hard disk.
        /// </summary>
        /// <returns>Returns the install id or string.empty if error</returns>
        public string ReadInstallID(out string errorMsg)
        {
            errorMsg = string.Empty;
            string retVal = string.Empty;
            try
            {
                // Read failures that do not throw leave the result empty and errorMsg empty.
                InstallInfoFile.ReadInstallInfoEncryptedEx(license, StringDecoder.GetMessage(361336), "installid.qmf", 0, ref retVal);
            }
            catch (Exception ex)
            {
                errorMsg += String.Concat("ReadInstallID failed to read file: ", ExceptionFormatter.DisplayErrorMessage(ex));
            }

            return retVal;
        }

        /// <summary>
        /// Returns the operating system string (e.g. Windows Server 2016 Data Center Version 10.0.14393 Service Pack 0.0 64-bit)
        /// </summary>
        public string GetOperatingSystem()
        {
            // Off Windows this returns an empty string instead of a description.
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
            return OperatingSystemDescriber.Describe(SingletonHolder488.Instance);
        }

        /// <summary>
        /// Builds a PortalResponse document so that transport failures run through the same
        /// ParseResults path as server replies. The message and exception text are inserted
        /// unescaped, so a '&lt;' or '&amp;' in them makes the document unparsable and sends
        /// ParseResults to its catch block.
        /// </summary>
        protected string ConstructErrorResponse(string message, System.Exception ex)
        {
            System.Text.StringBuilder b = new System.Text.StringBuilder(128);
            b.Append("<PortalResponse> ");
            b.Append("<Response>FALSE</Response> ");
            b.Append("<ErrorMessage>");
            b.AppendLine(message);
            b.Append(ExceptionFormatter.DisplayErrorMessage(ex));
            b.Append("</ErrorMessage>");
            b.Append("</PortalResponse>");
            return b.ToString();
        }
    }
}
