using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Xml;
using DataSetService;

// ReSharper disable once CheckNamespace

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients bind to this class through the ProgId and Guid, so changing either breaks
    /// existing registrations.
    /// </summary>
    [ComVisible(true), ToolboxItem(false)]
    [ProgId("Bratelor.QlmAnalytics"), Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    public class QlmAnalytics : IQlmAnalytics
    {
        /// <summary>
        /// The date time format for installation date time.
        /// </summary>
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// Every web call goes through this object, which holds the service URL, the encryption
        /// keys and the GUID. Each call site assumes it is not null.
        /// </summary>
        private QlmLicense _license;
        /// <summary>
        /// This encoding is used to encode every outgoing request field. Derived classes may
        /// replace it before any call is made.
        /// </summary>
        protected Encoding encryptionEncoding = EncryptionUtils.DefaultEncryptionEncoding;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public QlmAnalytics()
        {
            _license = new QlmLicense();
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="communicationEncryptionKey">The communication encryption key.</param>
        /// <param name="guid">The guid.</param>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            _license = new QlmLicense();
            _license.DefaultWebServiceUrl = webServiceUrl;
            _license.CommunicationEncryptionKey = communicationEncryptionKey;
            _license.GUID = guid;
        }

        /// <summary>
        /// The given license object is used as is, not copied, so URL or key changes made on it
        /// later also apply to calls made here.
        /// </summary>
        public QlmAnalytics(QlmLicense _license)
        {
            this._license = _license;
        }

        public IQlmLicense QlmLicenseObject
        {
            get
            {
                try
                {
                    return _license;
                }
                catch
                {
                }
                return null;
            }
            // Assigning an IQlmLicense that is not a QlmLicense leaves the field null, because the
            // cast is done with "as".
            set
            {
                try
                {
                    _license = value as QlmLicense;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Add install.
        /// </summary>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product. Fill in for qualifying products only. Otherwise specify null.</param>
        /// <param name="majorVersion">Major version of the product.</param>
        /// <param name="minorVersion">Minor version of the product.</param>
        /// <param name="installID">The install ID.</param>
        /// <returns></returns>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName,
                               string computerID, string activationKey, string computerKey,
                               bool trial, string productName, int majorVersion, int minorVersion,
                               ref string installID)
        {
            // Passes null for the three custom data fields, so a plain add stores no custom data.
            return AddInstallEx(softwareVersion, osVersion, computerName,
                                computerID, activationKey, computerKey,
                                trial, productName, majorVersion, minorVersion, null, null, null,
                                ref installID);
        }

        /// <summary>
        /// Add install.
        /// </summary>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product. Fill in for qualifying products only. Otherwise specify null.</param>
        /// <param name="majorVersion">Major version of the product.</param>
        /// <param name="minorVersion">Minor version of the product.</param>
        /// <param name="customData1">Encryptable string field to store customer data.</param>
        /// <param name="customData2">Encryptable string field to store customer data.</param>
        /// <param name="customData3">Encryptable string field to store customer data.</param>
        /// <param name="installID">The install ID.</param>
        /// <returns></returns>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName,
                                 string computerID, string activationKey, string computerKey,
                                 bool trial, string productName, int majorVersion, int minorVersion,
                                 string customData1, string customData2, string customData3, ref string installID)
        {
            string resultmessage = string.Empty;
            var results = false;

            var response = string.Empty;
            // The ID is cleared before any call is made, so on any failure the caller gets an
            // empty string, not the value it passed in.
            installID = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // Only the software version is encoded with the communication key. The other
                // fields are sent as given.
                var encrypted_swVersion = _license.WebServiceUtils.EncodeRequestData(softwareVersion, _license.WebServiceUtils.CommunicationEncryptionKey,
                                                                                      encryptionEncoding);
                // The same request goes either to the .NET Core endpoint or to the SOAP client.
                // Both branches must return the same XML reply so ParseResults can read either
                // one.
                if (_license.UseNetCoreServer(string.Empty))
                    response = _license.AnalyticsAddInstallEx(_license.DefaultWebServiceUrl, encrypted_swVersion, osVersion, computerName, computerID,
                                                             activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1,
                                                             customData2, customData3);
                else
                    response = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsAddInstallExAsync(QlmWebServiceUtils.soapExtension,
                        encrypted_swVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1,
                        customData2, customData3).Result.response;
            }
            catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.LocalizedString28, wex); }
            catch (Exception ex) { response = ConstructErrorResponse(Resources.LocalizedString28, ex); }

            //parse the result
            IAnalyticsInfo ai = new AnalyticsInfo();
            {
                // Success needs both a reply with no error element and a non-empty install ID. For
                // example, the built error reply "<result>0</result><error>…</error>" sets
                // InstallID to "0", but it still fails because of the error element.
                if (ParseResults(response, ai, ref resultmessage))
                {
                    if (!string.IsNullOrEmpty(ai.InstallID))
                    {
                        installID = ai.InstallID;
                        results = true;
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Update install.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product. Fill in for qualifying products only. Otherwise specify null.</param>
        /// <param name="majorVersion">Major version of the product.</param>
        /// <param name="minorVersion">Minor version of the product.</param>
        /// <returns></returns>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName,
                                  string computerID, string activationKey, string computerKey, bool trial,
                                  string productName, int majorVersion, int minorVersion)
        {
            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey,
                                   computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }

        /// <summary>
        /// Update install.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product. Fill in for qualifying products only. Otherwise specify null.</param>
        /// <param name="majorVersion">Major version of the product.</param>
        /// <param name="minorVersion">Minor version of the product.</param>
        /// <param name="customData1">Encryptable string field to store customer data.</param>
        /// <param name="customData2">Encryptable string field to store customer data.</param>
        /// <param name="customData3">Encryptable string field to store customer data.</param>
        /// <returns></returns>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName,
                                    string computerID, string activationKey, string computerKey, bool trial,
                                    string productName, int majorVersion, int minorVersion,
                                    string customData1, string customData2, string customData3)
        {
            string resultmessage = string.Empty;
            var result = false;
            var response = string.Empty;

            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);
            try
            {
                // Only the install ID is encoded. The remaining fields are sent as given.
                var encrypted_installID = _license.WebServiceUtils.EncodeRequestData(installID, _license.WebServiceUtils.CommunicationEncryptionKey,
                                                                                      encryptionEncoding);
                if (_license.UseNetCoreServer(string.Empty))
                    response = _license.AnalyticsUpdateInstallEx(_license.DefaultWebServiceUrl, encrypted_installID, softwareVersion,
                                                                 osVersion, computerName, computerID, activationKey, computerKey, trial,
                                                                 productName, majorVersion, minorVersion, customData1, customData2,
                                                                 customData3);
                else response = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsUpdateInstallExAsync(QlmWebServiceUtils.soapExtension,
                    encrypted_installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1,
                    customData2, customData3).Result.response;
            }
            catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.LocalizedString28, wex); }
            catch (Exception ex) { response = ConstructErrorResponse(Resources.LocalizedString28, ex); }

            //parse the result
            IAnalyticsInfo ai = new AnalyticsInfo();
            {
                // Success here depends only on the reply having no error element. No install ID
                // has to come back.
                if (ParseResults(response, ai, ref resultmessage))
                {
                    installID = ai.InstallID;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// The _last accessed date. Useful for determining activity.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <returns></returns>
        public bool UpdateLastAccessedDate(string installID)
        {
            string resultmessage = string.Empty;
            var results = false;

            var response = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // The install ID is encoded with the communication key, the same key used by add
                // and update.
                var encrypted_installID = _license.WebServiceUtils.EncodeRequestData(installID, _license.WebServiceUtils.CommunicationEncryptionKey,
                                                                                      encryptionEncoding);
                if (_license.UseNetCoreServer(string.Empty))
                    response = _license.AnalyticsUpdateLastAccessedDate(_license.DefaultWebServiceUrl, encrypted_installID);
                else
                    response = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsUpdateLastAccessedDateAsync(QlmWebServiceUtils.soapExtension,
                        encrypted_installID).Result.response;
            }
            catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.LocalizedString28, wex); }
            catch (Exception ex) { response = ConstructErrorResponse(Resources.LocalizedString28, ex); }

            //parse the result
            IAnalyticsInfo ai = new AnalyticsInfo();
            {
                if (ParseResults(response, ai, ref resultmessage))
                {
                    results = true;
                }
            }
            return results;
        }

        /// <summary>
        /// Remove install.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            string resultmessage = string.Empty;
            var results = false;

            var response = string.Empty;
            errorMessage = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // A null or empty ID returns false with an empty errorMessage and makes no web
                // call. VerifyOnWebService has already run before this point.
                if (string.IsNullOrEmpty(installID))
                    return false;

                try
                {
                    var encrypted_installID = _license.WebServiceUtils.EncodeRequestData(installID, _license.WebServiceUtils.CommunicationEncryptionKey,
                                                                                      encryptionEncoding);
                    if (_license.UseNetCoreServer(string.Empty))
                        response = _license.AnalyticsRemoveInstall(_license.DefaultWebServiceUrl, encrypted_installID);
                    else
                        response = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).RemoveInstallAsync(QlmWebServiceUtils.soapExtension,
                            encrypted_installID).Result.response;
                }
                catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.LocalizedString28, wex); }
                catch (Exception ex) { response = ConstructErrorResponse(Resources.LocalizedString28, ex); }

                //parse the result
                IAnalyticsInfo ai = new AnalyticsInfo();
                {
                    // On success errorMessage stays empty. On failure it gets the parsed message,
                    // which includes the server's error text after a space.
                    if (ParseResults(response, ai, ref resultmessage))
                    {
                        results = true;
                        if (results) return results;
                    }
                    errorMessage = resultmessage;
                }
            }
            catch (Exception ex)
            {
                // This outer catch only handles failures outside the web call and the parse,
                // because the inner catches already turn call failures into error replies.
                errorMessage = ExceptionUtils.GetDetailedExceptionInfo(ex);
            }
            return results;
        }

        /// <summary>
        /// Gets the installs in the form of a dataset
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            string resultmessage = string.Empty;
            string resultxml;
            errorMessage = string.Empty;
            var ds = string.Empty;
            DataSet results = null;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // The filter is encoded with a key resolved from the standard SOAP path and the
                // communication key. The by-day and per-user queries use the admin path and the
                // admin key instead.
                string postrequest = _license.ResolveEncryptionKey(_license.DefaultWebServiceUrl, Resources.soapPath, Resources.soapNamespace,
                    _license.CommunicationEncryptionKey);
                // A null filter is passed on to EncodeRequestData as is. How it is handled depends
                // on that method.
                var encrypted_filter = _license.WebServiceUtils.EncodeRequestData(filter, postrequest, encryptionEncoding);
                if (_license.UseNetCoreServer(string.Empty))
                    resultxml = _license.AnalyticsGetAllInstalls(_license.DefaultWebServiceUrl, encrypted_filter, out ds);
                else
                {
                    // The SOAP reply carries two separate strings: the status XML in response and
                    // the data set XML in dataSet.
                    var gar = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsGetAllInstallsAsync(QlmWebServiceUtils.soapExtension, encrypted_filter).Result;
                    resultxml = gar.response;
                    ds = gar.dataSet;
                }
            }
            catch (System.Net.WebException wex) { resultxml = ConstructErrorResponse(Resources.LocalizedString28, wex); }
            catch (Exception ex) { resultxml = ConstructErrorResponse(Resources.LocalizedString28, ex); }

            //parse the result
            try
            {
                IAnalyticsInfo ai = new AnalyticsInfo();
                // The data set is loaded only when the status XML has no error element. Otherwise
                // the method returns null and errorMessage holds the server text.
                if (ParseResults(resultxml, ai, ref resultmessage))   //no error
                {
                    //build the dataset
                    results = QlmXmlUtils.LoadDataSetFromXml(ds);
                }
                else
                    errorMessage = resultmessage;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionUtils.GetDetailedExceptionInfo(ex);
            }
            return results;
        }

        /// <summary>
        /// Gets installs by day.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="dateField">The date field.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            string resultmessage = string.Empty;
            string resultxml;
            string ds = string.Empty;
            errorMessage = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // This query is an admin operation, so the request is encoded with the key
                // resolved for the admin SOAP path.
                string postrequest = _license.ResolveEncryptionKey(_license.DefaultWebServiceUrl, Resources.soapPathAdmin, Resources.soapNamespace,
                    _license.AdminEncryptionKey);
                var encrypted_filter = _license.WebServiceUtils.EncodeRequestData(filter, postrequest, encryptionEncoding);
                // dateField is sent as given, without encoding.
                if (_license.UseNetCoreServer(string.Empty))
                    resultxml = _license.AnalyticsGetInstallsByDay(_license.DefaultWebServiceUrl, encrypted_filter, dateField, out ds);
                else
                {
                    var gibda = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsGetInstallsByDayAsync(QlmWebServiceUtils.soapExtension,
                        encrypted_filter, dateField).Result;
                    ds = gibda.dataSet;
                    resultxml = gibda.response;
                }

            }
            catch (System.Net.WebException wex) { resultxml = ConstructErrorResponse(Resources.LocalizedString28, wex); }
            catch (Exception ex) { resultxml = ConstructErrorResponse(Resources.LocalizedString28, ex); }

            //parse the result
            try
            {
                IAnalyticsInfo ai = new AnalyticsInfo();
                // Returns directly on success. Every other path, including parse failures, ends
                // with null.
                if (ParseResults(resultxml, ai, ref resultmessage))   //no error
                {
                    //build the dataset
                    return QlmXmlUtils.LoadDataSetFromXml(ds);
                }
                else
                    errorMessage = resultmessage;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionUtils.GetDetailedExceptionInfo(ex);
            }
            return null;
        }

        /// <summary>
        /// Gets users per day.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="dateField">The date field.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            string resultmessage = string.Empty;
            string resultxml;
            string ds = string.Empty;
            errorMessage = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // This is also an admin query, so it uses the admin path and the admin encryption
                // key like GetInstallsByDay.
                string postrequest = _license.ResolveEncryptionKey(_license.DefaultWebServiceUrl, Resources.soapPathAdmin, Resources.soapNamespace,
                    _license.AdminEncryptionKey);
                var encrypted_filter = _license.WebServiceUtils.EncodeRequestData(filter, postrequest, encryptionEncoding);
                if (_license.UseNetCoreServer(string.Empty))
                    resultxml = _license.AnalyticsGetUsersPerDay(_license.DefaultWebServiceUrl, encrypted_filter, dateField, out ds);
                else
                {
                    var gupdr = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsGetUsersPerDayAsync(QlmWebServiceUtils.soapExtension,
                        encrypted_filter, dateField).Result;
                    ds = gupdr.dataSet;
                    resultxml = gupdr.response;
                }
            }
            catch (System.Net.WebException wex) { resultxml = ConstructErrorResponse(Resources.LocalizedString28, wex); }
            catch (Exception ex) { resultxml = ConstructErrorResponse(Resources.LocalizedString28, ex); }

            //parse the result
            try
            {
                IAnalyticsInfo ai = new AnalyticsInfo();
                // On success the data set built from the reply is returned. On any failure the
                // result is null and errorMessage is set.
                if (ParseResults(resultxml, ai, ref resultmessage))   //no error
                {
                    //build the dataset
                    return QlmXmlUtils.LoadDataSetFromXml(ds);
                }
                else
                    errorMessage = resultmessage;
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionUtils.GetDetailedExceptionInfo(ex);
            }
            return null;
        }

        /// <summary>
        /// Deletes the install.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            string resultmessage = string.Empty;
            var results = false;

            errorMessage = string.Empty;
            var response = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                // A null or empty ID returns false with an empty errorMessage, and no delete
                // request is sent.
                if (string.IsNullOrEmpty(installID))
                    return false;

                try
                {

                    // Deleting a record is an admin operation, so the ID is encoded with the admin
                    // key, while RemoveInstall uses the communication key.
                    var encrypted_installID = _license.WebServiceUtils.EncodeRequestData(installID, _license.WebServiceUtils.AdminEncryptionKey,
                                                                                      encryptionEncoding);
                    if (_license.UseNetCoreServer(string.Empty))
                        response = _license.AnalyticsDeleteInstall(_license.DefaultWebServiceUrl, encrypted_installID);
                    else
                        response = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsDeleteInstallAsync(QlmWebServiceUtils.soapExtension,
                            encrypted_installID).Result.response;
                }
                catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.LocalizedString28, wex); }
                catch (Exception ex) { response = ConstructErrorResponse(Resources.LocalizedString28, ex); }

                //parse the result
                IAnalyticsInfo ai = new AnalyticsInfo();
                {
                    // The outcome rests only on whether the reply contains an error element.
                    if (ParseResults(response, ai, ref resultmessage))
                    {
                        results = true;
                        if (results) return results;
                    }
                    errorMessage = resultmessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionUtils.GetDetailedExceptionInfo(ex);
            }
            return results;
        }

        /// <summary>
        /// Deletes the installs prior to the specified installed date.
        /// </summary>
        /// <param name="installedDate">The installed date.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            string resultmessage = string.Empty;
            var results = false;

            var response = string.Empty;
            errorMessage = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // The cutoff date is sent as invariant-culture "yyyy-MM-dd HH:mm", so seconds
                    // and fractions are dropped and the local culture has no effect on the text.
                    // Its DateTimeKind is not converted.
                    var encrypted_installedDate = _license.WebServiceUtils.EncodeRequestData(installedDate.ToString(DateTimeFormat, CultureInfo.InvariantCulture),
                                                                                      _license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);
                    // The server decides which installs count as being before the cutoff. This
                    // method only passes the formatted date along.
                    if (_license.UseNetCoreServer(string.Empty))
                        response = _license.AnalyticsDeleteInstalls(_license.DefaultWebServiceUrl, encrypted_installedDate);
                    else
                        response = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).AnalyticsDeleteInstallsAsync(QlmWebServiceUtils.soapExtension,
                            encrypted_installedDate).Result.response;
                }
                catch (System.Net.WebException wex) { response = ConstructErrorResponse(Resources.LocalizedString28, wex); }
                catch (Exception ex) { response = ConstructErrorResponse(Resources.LocalizedString28, ex); }

                //parse the result
                IAnalyticsInfo ai = new AnalyticsInfo();
                {
                    // The reply reports success or failure only. No count of deleted records is
                    // read from it.
                    if (ParseResults(response, ai, ref resultmessage))
                    {
                        results = true;
                        if (results) return results;
                    }
                    errorMessage = resultmessage;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionUtils.GetDetailedExceptionInfo(ex);
            }
            return results;
        }

        /// <summary>
        /// Copies each field of the SOAP type into the local type. A field added to one side but
        /// not here is silently lost.
        /// </summary>
        private AnalyticsInfo ConvertQlmAnalyticsInfo(QlmAspService.AnalyticsInfo asp_ai)
        {
            return new AnalyticsInfo
            {
                ActivationKey = asp_ai.ActivationKey,
                ComputerID = asp_ai.ComputerID,
                ComputerKey = asp_ai.ComputerKey,
                ComputerName = asp_ai.ComputerName,
                CustomData1 = asp_ai.CustomData1,
                CustomData2 = asp_ai.CustomData2,
                CustomData3 = asp_ai.CustomData3,
                DaysInstalled = asp_ai.DaysInstalled,
                DaysUsed = asp_ai.DaysUsed,
                ExpiryDate = asp_ai.ExpiryDate,
                InstallDate = asp_ai.InstallDate,
                InstallID = asp_ai.InstallID,
                LastAccessedDate = asp_ai.LastAccessedDate,
                UninstallDate = asp_ai.UninstallDate,
                ErrorMessage = asp_ai.ErrorMessage,
                InfoMessage = asp_ai.InfoMessage,
                WarningMessage = asp_ai.WarningMessage,
                SwVersion = asp_ai.SwVersion,
                OsVersion = asp_ai.OsVersion,
                MajorVersion = asp_ai.MajorVersion,
                MinorVersion = asp_ai.MinorVersion,
                LicenseInfo = QlmLicense.ConvertLicenseInfo(asp_ai.LicenseInfo)
            };
        }

        /// <summary>
        /// Gets the analytics info.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="ai">The ai.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            // ai is never null when this returns. On failure it is an empty AnalyticsInfo.
            var results = false;
            ai = new AnalyticsInfo();
            var resultMessage = string.Empty;
            errorMessage = string.Empty;
            _license.VerifyOnWebService(_license.DefaultWebServiceUrl);

            try
            {
                //call web service
                QlmAspService.AnalyticsInfo asp_ai = null;
                try
                {
                    // Only the activation key is encoded, with the admin key. The computer ID is
                    // sent as given.
                    var encrypted_activationKey = _license.WebServiceUtils.EncodeRequestData(activationKey, _license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);
                    if (_license.UseNetCoreServer(string.Empty))
                        asp_ai = _license.GetAnalyticsInfo(_license.DefaultWebServiceUrl, encrypted_activationKey, computerID);
                    else asp_ai = _license.CreateWebService(_license.DefaultWebServiceUrl, _license.GUID).GetAnalyticsInfoAsync(QlmWebServiceUtils.soapExtension,
                        encrypted_activationKey, computerID).Result.ai;
                }
                catch (System.Net.WebException wex) { errorMessage = wex.Message; }
                catch (Exception ex) { errorMessage = ex.Message; }

                //translate the results
                if (asp_ai != null)
                {
                    //copy the license data over
                    ai = ConvertQlmAnalyticsInfo(asp_ai);

                    // check for in band error message.
                    if (!string.IsNullOrEmpty(ai.ErrorMessage))
                    {
                        //web service returned an error
                        errorMessage = ai.ErrorMessage;
                    }
                    else
                    {
                        results = true;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return results;
        }

        /// <summary>
        /// Parses the results.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="analyticsInfo">The analytics info.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            // The method starts from success. Only an empty input, an error element or a parse
            // exception turns it into failure, so a well-formed document without a
            // ZenvoTor root counts as success with an empty message.
            var retval = true;
            message = string.Empty;
            try
            {
                // A null or empty reply fails with an empty message and leaves analyticsInfo
                // unchanged.
                if (string.IsNullOrEmpty(results))
                {
                    retval = false;
                    return retval;
                }

                // Clearing the resolver stops the document from loading external entities or DTDs
                // while it is parsed.
                var xmlDocument = new XmlDocument { XmlResolver = null };
                xmlDocument.LoadXml(results);
                // Only the root element named ZenvoTor is read, and only its direct
                // children are looked up below.
                var node = xmlDocument.SelectSingleNode("ZenvoTor");
                if (node != null)
                {
                    //get the result
                    var node0 = node.SelectSingleNode("result");
                    if (node0 != null)
                    {
                        if (analyticsInfo != null)
                        {
                            // The result text becomes the install ID only when it is 50 characters
                            // or fewer. A longer result is treated as message text only.
                            if (node0.InnerText.Length <= 50)
                                analyticsInfo.InstallID = node0.InnerText;
                        }
                        // Which text ends up in message depends on this order. The message element
                        // below overwrites the result text, and the error text is then appended
                        // after a space.
                        message = node0.InnerText;
                    }

                    //get the message
                    var node1 = node.SelectSingleNode("message");
                    if (node1 != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.InfoMessage = node1.InnerText;
                        message = node1.InnerText;
                    }

                    //get installID if any
                    var node2 = node.SelectSingleNode("installid");
                    if (node2 != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.InstallID = node2.InnerText;
                    }

                    //get warning if any
                    var node3 = node.SelectSingleNode("warning");
                    if (node3 != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.WarningMessage = node3.InnerText;
                    }

                    //get error if any
                    var node4 = node.SelectSingleNode("error");
                    // The error element alone decides failure. For example, result "abc" plus
                    // error "bad key" gives message "abc bad key" and returns false.
                    if (node4 != null)
                    {
                        message += " ";
                        message += node4.InnerText;
                        retval = false;
                        if (analyticsInfo != null)
                            analyticsInfo.ErrorMessage = node4.InnerText;
                    }

                    //get computer key if any
                    var node5 = node.SelectSingleNode("pckey");
                    if (node5 != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.ComputerKey = node5.InnerText;
                    }

                    //get expiry date if any
                    var node7 = node.SelectSingleNode("expiryDate");
                    if (node7 != null)
                    {
                        // A missing or badly formatted expiry date is ignored, and ExpiryDate
                        // keeps its previous value. The expected format is "yyyy-MM-dd HH:mm".
                        try
                        {
                            var expiryDate = node7.InnerText;
                            analyticsInfo.ExpiryDate = DateTime.ParseExact(expiryDate, DateTimeFormat, CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any load or XPath failure returns false. The reply text itself is not placed in
                // the message.
                message = string.Format("Error parsing results: {0}.", ex.Message, results);
                retval = false;
            }
            return retval;
        }

        /// <summary>
        /// A URL whose path has no file extension counts as ASP.NET here, for example one with no
        /// ".asmx" ending.
        /// </summary>
        protected bool IsAspNet(string webServiceUrl)
        {
            return string.IsNullOrEmpty(Path.GetExtension(webServiceUrl));
        }

        /// <summary>
        /// Write install ID to storage.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public bool WriteInstallID(string installID, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool results = false;
            try
            {
                // The install ID is stored under the storage cookie name. errorMsg comes from
                // StoreCookie and is only added to if StoreCookie throws.
                results = _license.StoreCookie(installID, QlmSettings.StorageCookieName, 0, out var _, out var _, out errorMsg);
            }
            catch (Exception ex)
            {
                // The exception text is appended, so any message already set by StoreCookie is
                // kept in front of it.
                errorMsg += String.Concat("Error Writing InstallID: ", ExceptionUtils.GetDetailedExceptionInfo(ex));
            }
            return results;
        }

        /// <summary>
        /// Read install ID from storage.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public string ReadInstallID(out string errorMsg)
        {
            errorMsg = string.Empty;
            string installid = string.Empty;
            try
            {
                // The read passes both the encoded and the plain cookie name. installid keeps its
                // empty value if nothing is read.
                _license.ReadCookie(QlmSettings.EncodedStorageCookieName, QlmSettings.StorageCookieName, 0, out installid);
            }
            catch (Exception ex)
            {
                errorMsg += String.Concat("Error Reading InstallID: ", ExceptionUtils.GetDetailedExceptionInfo(ex));
            }
            return installid;
        }

        /// <summary>
        /// Queries the operating system.
        /// </summary>
        /// <returns></returns>
        public string GetOperatingSystem()
        {
            // Returns an empty string instead of querying hardware when this check fails.
            if (!Holder168.IsWindowsAuthentication())
                return string.Empty;
            var qh = new QlmHardware();
            return qh.GetOperatingSystem();
        }


        /// <summary>
        /// Construct error response.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The exception.</param>
        /// <returns></returns>
        protected string ConstructErrorResponse(string message, Exception ex)
        {
            // Builds a reply in the same shape the server sends, so callers handle local failures
            // and server errors the same way through ParseResults.
            var sb = new StringBuilder(128);
            sb.Append("<ZenvoTor>");
            // The result is "0", which ParseResults takes as an install ID of "0". The error
            // element below still makes the reply count as failure.
            sb.Append("<result>0</result>");
            sb.Append("<error>");
            // The message and the exception text are XML-escaped, so text containing "<" or "&"
            // still loads in ParseResults and the error text is returned.
            sb.Append(System.Security.SecurityElement.Escape(message));
            sb.Append(System.Security.SecurityElement.Escape(ExceptionUtils.GetDetailedExceptionInfo(ex)));
            sb.Append("</error></ZenvoTor>");
            return sb.ToString();
        }
    }
}
