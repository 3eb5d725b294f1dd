using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml;
using System.Web;
using System.Net;
using System.IO.Compression;
using System.Globalization;
using System.Security.Cryptography;
using System.Diagnostics.Contracts;
using System.Runtime.Caching;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ProgId("Bratelor.QlmAnalytics")]
    [ToolboxItem(false)]
    [ComVisible(true)]
    public class QlmAnalytics: IQlmAnalytics
    {
        #region Private
        private const string QlmDateTimeFormatString = "yyyy-MM-dd HH:mm";
        #endregion

        #region Protected

        private QlmLicense QLM;
        protected Encoding encryptionEncoding = Encoding.Unicode;

        #endregion

        #region Constructors
        public QlmAnalytics()
        {
            QLM = new QlmLicense();            
        }
        /// <summary>
        /// Instantiates a new instance of the <see cref="QlmAnalytics"/> class.
        /// </summary>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            QLM = new QlmLicense();            
            QLM.DefaultWebServiceUrl = webServiceUrl;
            QLM.CommunicationEncryptionKey = communicationEncryptionKey;
            QLM.GUID = guid;
        }

        public QlmAnalytics(QlmLicense _license)
        {
            QLM = _license;
        }

        /// <summary>
        /// Gets/Sets the QlmLicense object reference
        /// </summary>
        public IQlmLicense QlmLicenseObject
        {
            get
            {
                try { return QLM; } catch { }
                return null;
            }
            set
            {
                try
                {
                    QLM = value as QlmLicense;
                }
                catch{}
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Adds a new install analytics entry.
        /// </summary>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="installID">The install ID.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey,
                                bool trial, string productName, int majorVersion, int minorVersion, ref string installID)
        {
            return AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey,
                                trial, productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

        /// <summary>
        /// Adds the install ex.
        /// </summary>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="customData1">The custom data1.</param>
        /// <param name="customData2">The custom data2.</param>
        /// <param name="customData3">The custom data3.</param>
        /// <param name="installID">The install ID.</param>
        /// <returns></returns>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey,
                               bool trial, string productName, int majorVersion, int minorVersion,
                               string customData1, string customData2, string customData3, ref string installID)
        {
            var errorMessage = "";
            var success = false;

            installID = string.Empty;
            string responseXml = string.Empty;
            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);
            try
            {
                var sSwVersion = QLM.WSUtils.QlmEncrypt(softwareVersion, QLM.WSUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (QLM.UseNetCoreServer())
                {
                    responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsAddInstallEx(QLM, QLM.DefaultWebServiceUrl, sSwVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    responseXml = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsAddInstallExAsync(
                    QlmWebServiceUtils.soapExtension, sSwVersion, osVersion, computerName, computerID, activationKey, computerKey,
                        trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException e)
            {
                responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
            }
            catch (Exception ex)
            {
                responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
            }
            var analyticsInfo = new AnalyticsInfo();
            if (ParseResults(responseXml, analyticsInfo, ref errorMessage) )
            {
                if (!String.IsNullOrEmpty(analyticsInfo.InstallID))
                {
                    installID = analyticsInfo.InstallID;
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Updates the install.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey,
                                bool trial, string productName, int majorVersion, int minorVersion)
        {

            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey,
                                    trial, productName, majorVersion, minorVersion, null, null, null);
        }


        /// <summary>
        /// Updates the install ex.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="softwareVersion">The software version.</param>
        /// <param name="osVersion">The os version.</param>
        /// <param name="computerName">Name of the computer.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="trial">if set to <c>true</c> [trial].</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="majorVersion">The major version.</param>
        /// <param name="minorVersion">The minor version.</param>
        /// <param name="customData1">The custom data1.</param>
        /// <param name="customData2">The custom data2.</param>
        /// <param name="customData3">The custom data3.</param>
        /// <returns></returns>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName, string computerID, string activationKey, string computerKey,
                                bool trial, string productName, int majorVersion, int minorVersion, string customData1, string customData2, string customData3)
        {
            var errorMessage = "";
            var success = false;
            string responseXml = string.Empty;
            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);

            try
            {
                var sInstall = QLM.WSUtils.QlmEncrypt(installID, QLM.WSUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (QLM.UseNetCoreServer())
                {
                    responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsUpdateInstallEx(QLM, QLM.DefaultWebServiceUrl, sInstall, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {

                    responseXml = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsUpdateInstallExAsync(
                    QlmWebServiceUtils.soapExtension, sInstall, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey,
                        trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException e)
            {
                responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
            }
            catch (Exception ex)
            {
                responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
            }

            var analyticsInfo = new AnalyticsInfo();
            if (ParseResults(responseXml, analyticsInfo, ref errorMessage) )
            {
                installID = analyticsInfo.InstallID;
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Updates the last accessed date of an install record
        /// </summary>
        /// <param name="installID"></param>
        /// <returns></returns>
        public bool UpdateLastAccessedDate(string installID)
        {
            var errorMessage = "";
            var success = false;
            string responseXml = string.Empty;
            
            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);

            try
            {
                var sInstall = QLM.WSUtils.QlmEncrypt(installID, QLM.WSUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (QLM.UseNetCoreServer())
                {
                    responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsUpdateLastAccessedDate(QLM, QLM.DefaultWebServiceUrl, sInstall);
                }
                else
                {
                    responseXml = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsUpdateLastAccessedDateAsync(QlmWebServiceUtils.soapExtension, sInstall).Result.response;
                }
            }
            catch (System.Net.WebException e)
            {
                responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
            }
            catch (Exception ex)
            {
                responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
            }

            var analyticsInfo = new AnalyticsInfo();
            if (ParseResults(responseXml, analyticsInfo, ref errorMessage))
            {
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Removes an install record.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            errorMessage = "";
            var success = false;
            var parseMessage = "";
            string responseXml = string.Empty;

            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);

            try
            {
                if (string.IsNullOrEmpty(installID))
                    return false;

                try
                {
                    var sInstall = QLM.WSUtils.QlmEncrypt(installID, QLM.WSUtils.CommunicationEncryptionKey, encryptionEncoding);

                    if (QLM.UseNetCoreServer())
                    {
                        responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsRemoveInstall(QLM, QLM.DefaultWebServiceUrl, sInstall);
                    }
                    else
                    {
                        responseXml = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).
                            RemoveInstallAsync(QlmWebServiceUtils.soapExtension, sInstall).Result.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
                }
                catch (Exception ex)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }

                var analyticsInfo = new AnalyticsInfo();
                if (ParseResults(responseXml, analyticsInfo, ref parseMessage))
                {
                    success = true;
                }
                else
                {
                    errorMessage = parseMessage;
                }
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return success;
        }

        /// <summary>
        /// Gets all installs in a DataSet.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public System.Data.DataSet GetInstalls(string filter, out string errorMessage)
        {
            errorMessage = "";
            DataSet result = null;
            string responseXml = string.Empty;
            string dataSetXml = string.Empty;
            var parseMessage = "";
            
            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);
            try
            {
                try
                {
                    var key = QLM.QlmLicenseKeyID(QLM.DefaultWebServiceUrl, ik.a(17431), ik.a(17460), QLM.CommunicationEncryptionKey);
                    var enFilter = QLM.WSUtils.QlmEncrypt(filter, key, encryptionEncoding);
                    if (QLM.UseNetCoreServer())
                    {
                        responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsGetAllInstalls(QLM, QLM.DefaultWebServiceUrl, enFilter, out dataSetXml);
                    }
                    else
                    {
                        var r = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsGetAllInstallsAsync(
                            new QlmAspService.AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, 
                            enFilter)).Result;
                        responseXml = r.response;
                        dataSetXml = r.dataSet;
                    }
                }
                catch (System.Net.WebException e)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
                }
                catch (Exception ex)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }
                var analyticsInfo = new AnalyticsInfo();
                if (ParseResults(responseXml, analyticsInfo, ref parseMessage) )
                    result = QlmXmlUtils.LoadDataSetFromXml(dataSetXml); 
                else
                    errorMessage = parseMessage;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return result;
        }

        /// <summary>
        /// Gets the installs by day.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="dateField">The date field.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = "";
            DataSet result = null;
            string responseXml = string.Empty;
            string responseDataSet = string.Empty;
            var parseMessage = "";

            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);
            try
            {
                try
                {
                    var key = QLM.QlmLicenseKeyID(QLM.DefaultWebServiceUrl, ik.a(17712), ik.a(17753), QLM.AdminEncryptionKey);
                    var enFilter = QLM.WSUtils.QlmEncrypt(filter, key, encryptionEncoding);
                    if (QLM.UseNetCoreServer())
                    {
                        responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsGetInstallsByDay(QLM, QLM.DefaultWebServiceUrl, enFilter, dateField, out responseDataSet);
                    }
                    else
                    {
                        var r = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsGetInstallsByDayAsync(
                            new QlmAspService.AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, enFilter, dateField)).Result;
                        responseDataSet = r.dataSet;
                        responseXml = r.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
                }
                catch (Exception ex)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }

                var analyticsInfo = new AnalyticsInfo();
                if (ParseResults(responseXml, analyticsInfo, ref parseMessage))
                    result = QlmXmlUtils.LoadDataSetFromXml(responseDataSet);
                else
                    errorMessage = parseMessage;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return result;
        }

        public System.Data.DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = "";
            DataSet result = null;
            string responseXml = string.Empty;
            string responseDataSet = string.Empty;
            var parseMessage = "";

            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);
            try
            {
                try
                {
                    var key = QLM.QlmLicenseKeyID(QLM.DefaultWebServiceUrl, ik.a(17968), ik.a(17984), QLM.AdminEncryptionKey);
                    var enFilter = QLM.WSUtils.QlmEncrypt(filter, key, encryptionEncoding);
                    if (QLM.UseNetCoreServer())
                    {
                        responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsGetUsersPerDay(QLM, QLM.DefaultWebServiceUrl, enFilter, dateField, out responseDataSet);
                    }
                    else
                    {
                        var r = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsGetUsersPerDayAsync(
                            new QlmAspService.AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, enFilter, dateField)).Result;
                        responseDataSet = r.dataSet;
                        responseXml = r.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
                }
                catch (Exception ex)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }

                var analyticsInfo = new AnalyticsInfo();
                if (ParseResults(responseXml, analyticsInfo, ref parseMessage))
                    result = QlmXmlUtils.LoadDataSetFromXml(responseDataSet);
                else
                    errorMessage = parseMessage;
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return result;
        }
        /// <summary>
        /// Deletes an install record.
        /// </summary>
        /// <param name="installID">The install ID.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            errorMessage = "";
            var success = false;
            var parseMessage = "";
            string responseXml = string.Empty;

            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);

            try
            {
                if (string.IsNullOrEmpty(installID))
                    return false;

                try
                {
                    var sInstall = QLM.WSUtils.QlmEncrypt(installID, QLM.WSUtils.AdminEncryptionKey, encryptionEncoding);
                    if (QLM.UseNetCoreServer())
                    {
                        responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsDeleteInstall(QLM, QLM.DefaultWebServiceUrl, sInstall);
                    }
                    else
                    {
                        responseXml = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsDeleteInstallAsync(
                            QlmWebServiceUtils.soapExtension, sInstall).Result.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
                }
                catch (Exception ex)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }

                var analyticsInfo = new AnalyticsInfo();
                if (ParseResults(responseXml, analyticsInfo, ref parseMessage))
                {
                    success = true;
                }
                else
                {
                    errorMessage = parseMessage;
                }
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return success;
        }


        /// <summary>
        /// Deletes installs.
        /// </summary>
        /// <param name="installedDate">The installed date.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            errorMessage = "";
            var success = false;
            var parseMessage = "";
            string responseXml = string.Empty;
           
            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);

            try
            {
                try
                {
                    var sInstalledDate = QLM.WSUtils.QlmEncrypt(installedDate.ToString(ik.a(18104), CultureInfo.InvariantCulture), QLM.WSUtils.AdminEncryptionKey, encryptionEncoding);
                    if (QLM.UseNetCoreServer())
                    {
                        responseXml = QlmAnalyticsWebServiceExtensions.AnalyticsDeleteInstalls(QLM, QLM.DefaultWebServiceUrl, sInstalledDate);
                    }
                    else
                    {
                        responseXml = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).AnalyticsDeleteInstallsAsync(
                            QlmWebServiceUtils.soapExtension, sInstalledDate).Result.response;
                    }
                }
                catch (System.Net.WebException e)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, e);
                }
                catch (Exception ex)
                {
                    responseXml = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }

                var analyticsInfo = new AnalyticsInfo();
                if (ParseResults(responseXml, analyticsInfo, ref parseMessage))
                {
                    success = true;
                }
                else
                {
                    errorMessage = parseMessage;
                }
            }
            catch (Exception exception)
            {
                errorMessage = exception.Message;
            }
            return success;
        }

        /// <summary>
        /// Converts an AnalyticsInfo object returned from the web service to a QlmLicense.AnalyticsInfo object
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        AnalyticsInfo ConvertAnalyticsInfo(QlmAspService.AnalyticsInfo ai)
        {
            return new AnalyticsInfo
            {
                ActivationKey = ai.ActivationKey,
                ComputerID = ai.ComputerID,
                ComputerKey = ai.ComputerKey,
                ComputerName = ai.ComputerName,
                CustomData1 = ai.CustomData1,
                CustomData2 = ai.CustomData2,
                CustomData3 = ai.CustomData3,
                DaysInstalled = ai.DaysInstalled,
                DaysUsed = ai.DaysUsed,
                ExpiryDate = ai.ExpiryDate,
                InstallDate = ai.InstallDate,
                InstallID = ai.InstallID,
                LastAccessedDate = ai.LastAccessedDate,
                UninstallDate = ai.UninstallDate,
                ErrorMessage = ai.ErrorMessage,
                InfoMessage = ai.InfoMessage,
                WarningMessage = ai.WarningMessage,
                SwVersion = ai.SwVersion,
                OsVersion = ai.OsVersion,
                MajorVersion = ai.MajorVersion,
                MinorVersion = ai.MinorVersion,
                LicenseInfo = QlmLicense.n(ai.LicenseInfo)
            };
        }

        /// <summary>
        /// Retrieves an install record.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="ai">The ai.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            var success = false;
            ai = null;

            errorMessage = String.Empty;

            QLM.SetWebServiceUrl(QLM.DefaultWebServiceUrl);

            try
            {
                QlmAspService.AnalyticsInfo ainf = null;
                try
                {
                    var sActivationKey = QLM.WSUtils.QlmEncrypt(activationKey, QLM.WSUtils.AdminEncryptionKey, encryptionEncoding);

                    if (QLM.UseNetCoreServer())
                    {
                        ainf = QlmAnalyticsWebServiceExtensions.GetAnalyticsInfo(QLM, QLM.DefaultWebServiceUrl, sActivationKey, computerID);
                    }
                    else
                    {
                        ainf = QLM.QlmService(QLM.DefaultWebServiceUrl, QLM.GUID).
                            GetAnalyticsInfoAsync(QlmWebServiceUtils.soapExtension, sActivationKey, computerID).Result.ai;
                    }
                }
                catch (System.Net.WebException e)
                {
                    errorMessage = e.Message;
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
                if (ainf != null)
                {
                    ai = ConvertAnalyticsInfo(ainf);

                    if (!String.IsNullOrEmpty(ai.ErrorMessage))
                        errorMessage = ai.ErrorMessage;
                    else
                        success = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return success;
        }  
        #endregion

        #region Protected Methods

        /// <summary>
        /// Parses the results.
        /// <param name="results">The results.</param>
        /// <param name="analyticsInfo">The analytics info.</param>
        /// <param name="message">The error message.</param>
        /// <returns><c>true</c> if successful, <c>false</c> other wise</returns>
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            var success = true;
            message = string.Empty;
            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    success = false;
                    return success;
                }
                var xDoc = new XmlDocument { XmlResolver = null };
                xDoc.LoadXml(results);

                var responseNode = xDoc.SelectSingleNode(ik.a(17384));
                if (responseNode != null)
                {
                    var installIDNode = responseNode.SelectSingleNode(ik.a(19485));
                    if (installIDNode != null)
                    {
                        if (analyticsInfo != null && installIDNode.InnerText.Length <= 50)
                            analyticsInfo.InstallID = installIDNode.InnerText;
                         message = installIDNode.InnerText;
                    }

                    var infoMessageNode = responseNode.SelectSingleNode(ik.a(19582));
                    if (infoMessageNode != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.InfoMessage = infoMessageNode.InnerText;
                       message = infoMessageNode.InnerText;
                    }

                    var installedDateNode = responseNode.SelectSingleNode(ik.a(19574));
                    if (installedDateNode != null)
                    {
                        if (analyticsInfo != null)
                            try
                            {
                                analyticsInfo.InstallDate = DateTime.ParseExact(installedDateNode.InnerText, ik.a(19618), CultureInfo.InvariantCulture);
                            }
                            catch
                            {
                            }
                    }

                    var warningMessageNode = responseNode.SelectSingleNode(ik.a(19596));
                    if (warningMessageNode != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.WarningMessage = warningMessageNode.InnerText;
                    }

                    var errorMessageNode = responseNode.SelectSingleNode(ik.a(19586));
                    if (errorMessageNode != null)
                    {
                        message += ik.a(19612);
                        message += errorMessageNode.InnerText;
                        success = false;
                        if (analyticsInfo != null)
                            analyticsInfo.ErrorMessage = errorMessageNode.InnerText;
                    }

                    var computerKeyNode = responseNode.SelectSingleNode(ik.a(19610));
                    if (computerKeyNode != null)
                    {
                        if (analyticsInfo != null)
                            analyticsInfo.ComputerKey = computerKeyNode.InnerText;
                    }

                    var expiryDateNode = responseNode.SelectSingleNode(ik.a(19631));
                    if (expiryDateNode != null)
                        try
                        {
                            var se = expiryDateNode.InnerText;
                            analyticsInfo.ExpiryDate = DateTime.ParseExact(se, ik.a(19618), CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                        }
                }

            }
            catch (Exception ex)
            {
                message = String.Format(ik.a(19656), ex.Message, results);
                success = false;
            }
            return success;
        }

        protected bool IsAspNet(string webServiceUrl)
        {
            return webServiceUrl.ToLower().EndsWith(ik.a(20206));
        }

        /// <summary>
        /// Writes a cookie to browser/client containing the InstallID so that a user can repair an install feature without 
        /// having previously stored a copy of the InstallID
        /// </summary>
        /// <param name="installID"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool WriteInstallID(string installID, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool isBlockedCookie = false;
            bool isReplacingCookie = false;
            bool success = false;
            try
            {
                success = QLM.StoreCookie(installID, ik.a(20223), 0, out isBlockedCookie, out isReplacingCookie, out errorMsg);
            }
            catch (Exception e)
            {
                errorMsg += string.Format(ik.a(20209), e.Message);
            }
            return success;
        }

        /// <summary>
        /// Reads a cookie containing the InstallID from the browser/client.
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public string ReadInstallID(out string errorMsg)
        {
            errorMsg = string.Empty;
            var result = string.Empty;
            try
            {
                QLM.ReadCookie(ik.a(20406), ik.a(12299), 0, out result);
            }
            catch (Exception e)
            {
                errorMsg += string.Format(ik.a(12761), e.Message);
            }
            return result;
        }

        public string GetOperatingSystem()
        {
#if NETCOREAPP
            if (!OperatingSystem.IsWindows())
            {
                return string.Empty;
            }
#endif
            QlmHardware qlmHardware = new QlmHardware();
            return qlmHardware.GetOperatingSystem();
        }

        #endregion

        #region Private Methods
        protected string ConstructErrorResponse(string message, Exception ex)
        {
            var s = new StringBuilder(128);
            s.Append(ik.a(14599));
            s.Append(ik.a(14670));
            s.AppendLine(message);
            s.Append(ex.Message);
            s.Append(ik.a(11455));
            return s.ToString();
        }

        #endregion
    }
}
