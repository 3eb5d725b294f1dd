/*
 * Reports software installs to a license server and queries them for analytics. Nearly every
 * server call takes one path: it validates the server license through the shared QlmLicense,
 * encrypts the identifying argument with a key held by that license, and sends it either through
 * QlmAnalyticsWebServiceExtensions or through a SOAP service client, depending on
 * UseNetCoreServer. The XML reply then goes to ParseResults. Transport failures are rewritten by
 * ConstructErrorResponse into an XML error reply, so they pass through the same parsing step.
 * Query methods also turn a returned XML data set into a DataSet, and small helpers keep the
 * install ID in a cookie or read the OS name.
 */
using System;
using System.Data;
using System.Text;
using QlmLicenseLib.QlmWebService;
using System.Runtime.InteropServices;
using System.ComponentModel;

using System.Net;
using System.Xml;
using System.Globalization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under this ProgId and fixed Guid, and implements IQlmAnalytics. All state
    /// lives in the wrapped QlmLicense: server URL, GUID, encryption keys and cookie storage. Each
    /// public server method reads from it and never changes its settings.
    /// </summary>
    [ProgId("Bratelor.QlmAnalytics")]
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        #region Variables

        /// <summary>
        /// String formatter to output DateTime value in UTC.
        /// </summary>
        private const string _universalDateTimeFormatter = "yyyy-MM-dd HH:mm";

        /// <summary>
        /// Shared license object that every call goes through; it is replaced only by a constructor
        /// or by the QlmLicenseObject setter.
        /// </summary>
        private QlmLicense license;

        /// <summary>
        /// Text encoding handed to every EncryptData call, UTF-16 by default. The server must
        /// decode with the same encoding, so changing it in a subclass changes what the server
        /// receives.
        /// </summary>
        protected Encoding encryptionEncoding = Encoding.Unicode;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a bare QlmLicense. The caller must set its URL, keys and GUID, for example
        /// through QlmLicenseObject, before any server method is used.
        /// </summary>
        public QlmAnalytics()
        {
            license = new QlmLicense();
        }

        /// <summary>
        /// Builds its own license from the three values. The URL becomes DefaultWebServiceUrl,
        /// which every server method in this class uses.
        /// </summary>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            license = new QlmLicense();
            license.CommunicationEncryptionKey = communicationEncryptionKey;                
            license.GUID = guid;
            
            license.DefaultWebServiceUrl = webServiceUrl;
            
        }

        /// <summary>
        /// Keeps the given reference instead of copying it, so later changes made through the
        /// caller's QlmLicense are seen by this object.
        /// </summary>
        public QlmAnalytics(QlmLicense _license)
        {
            license = _license;
        }
        #endregion


        /// <summary>
        /// Gives access to the wrapped license through its interface type.
        /// </summary>
        public IQlmLicense QlmLicenseObject 
        {
            get
            {
                try
                {
                    return license;
                }
                catch
                {
                }
                return null;
            }

            // The `as` cast yields null for any IQlmLicense that is not a QlmLicense, and that
            // null is stored as the license.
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


        #region Public Functions

        /// <summary>
        /// Same as AddInstallEx with all three custom data fields passed as null.
        /// </summary>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName,
                           string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion,
                           ref string installID)
        {
            return AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

        /// <summary>
        /// Registers a new install and returns true only when the parsed reply carries a non-empty
        /// install ID, which is copied to installID. installID is cleared first, so it is empty on
        /// any failure.
        /// </summary>
        public bool AddInstallEx (string softwareVersion, string osVersion, string computerName,
                           string computerID, string activationKey, string computerKey, bool trial, string productName,   int majorVersion, int minorVersion,
                           string customData1, string customData2, string customData3,
                           ref string installID)
        {
            bool bRet = false;
            string message = string.Empty;
            string results = string.Empty;
            installID = string.Empty;

            // Runs before the try block, so a failed license check throws to the caller instead of
            // becoming a false return.
            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                // softwareVersion is the value encrypted and sent as the first data argument. The
                // OS version, computer fields and keys go unencrypted.
                string encrypted_pc_id = license.WSUtils.EncryptData(softwareVersion, license.WSUtils.CommunicationEncryptionKey, encryptionEncoding);

                // Chooses the transport: the .NET Core extension call, or the SOAP client, whose
                // async call is blocked on with .Result. A failure inside .Result arrives as
                // AggregateException and lands in the general catch. Both catches build the same
                // error reply.
                if (license.UseNetCoreServer(string.Empty))
                {
                    results = QlmAnalyticsWebServiceExtensions.AnalyticsAddInstallEx(license, license.DefaultWebServiceUrl, encrypted_pc_id, osVersion, computerName,
                                    computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    
                    results = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).AnalyticsAddInstallExAsync(QlmWebServiceUtils.soapExtension, encrypted_pc_id, osVersion, computerName,
                                    computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                // Turns the exception into an XML reply holding an error node, so ParseResults
                // below returns false for it like any server error.
                results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
            }
            IAnalyticsInfo ai = new AnalyticsInfo();
            // ParseResults fills InstallID from an installid node, or from a result text of at
            // most 50 characters, so either node can supply the ID checked here.
            if (ParseResults(results, ai, ref message))
            {
                if (!String.IsNullOrEmpty(ai.InstallID))
                {
                    installID = ai.InstallID;
                    bRet = true;
                }
            }


            return bRet;
        }

        /// <summary>
        /// Same as UpdateInstallEx with all three custom data fields passed as null.
        /// </summary>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName,
                          string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }

        /// <summary>
        /// Sends new details for an existing install, identified by installID, and returns true
        /// when the reply has no error node and parses.
        /// </summary>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName,
                          string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, 
                          string customData1, string customData2, string customData3)
        {
            bool bRet = false;
            string message = string.Empty;
            string results = string.Empty;


            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);
            IAnalyticsInfo ai;
            try
            {
                // Here the install ID is the encrypted value. softwareVersion and the other fields
                // are sent unencrypted after it.
                string encrypted_pc_id = license.WSUtils.EncryptData(installID, license.WSUtils.CommunicationEncryptionKey,encryptionEncoding);

                if (license.UseNetCoreServer(string.Empty))
                {
                    results = QlmAnalyticsWebServiceExtensions.AnalyticsUpdateInstallEx(license, license.DefaultWebServiceUrl, encrypted_pc_id, softwareVersion, osVersion, computerName, 
                        computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, 
                        customData1, customData2, customData3);
                }
                else
                {
                    results = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).AnalyticsUpdateInstallExAsync(QlmWebServiceUtils.soapExtension, encrypted_pc_id, softwareVersion, osVersion, computerName,
                                computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
            }
            ai = new AnalyticsInfo();
            if (ParseResults(results, ai, ref message))
            {
                // installID is a by-value parameter, so this assignment is not seen by the caller.
                installID = ai.InstallID;
                bRet = true;
            }

            
            return bRet;
        }


        /// <summary>
        /// Asks the server to record that the given install was just used. The result is true when
        /// the reply parses without an error node.
        /// </summary>
        public bool UpdateLastAccessedDate(string installID)
        {
            bool bRet = false;
            string message = string.Empty;
            string results = string.Empty;

            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);
            IAnalyticsInfo ai;
            try
            {
                string encrypted_pc_id = license.WSUtils.EncryptData(installID, license.WSUtils.CommunicationEncryptionKey,encryptionEncoding);

                if (license.UseNetCoreServer(string.Empty))
                {
                    results = QlmAnalyticsWebServiceExtensions.AnalyticsUpdateLastAccessedDate(license, license.DefaultWebServiceUrl, encrypted_pc_id);
                }
                else
                {
                    results = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).AnalyticsUpdateLastAccessedDateAsync(QlmWebServiceUtils.soapExtension, encrypted_pc_id).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
            }
            ai = new AnalyticsInfo();
            // Only the success flag is used. The message and the parsed fields are dropped.
            if (ParseResults(results, ai, ref message))
            {
                bRet = true;
            }


            return bRet;
        }

        /// <summary>
        /// Removes an install record and reports the server's message through errorMessage on
        /// failure.
        /// </summary>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool bRet = false;
            string message = string.Empty;
            string results = string.Empty;


            // Throws to the caller rather than filling errorMessage, because it sits outside the
            // try.
            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                // A null or empty ID returns false with an empty errorMessage and no server call.
                if (String.IsNullOrEmpty(installID))
                {
                    return false;
                }

                try
                {
                    // Encrypted with the communication key, where DeleteInstall uses the admin
                    // key.
                    string encrypted_install_id = license.WSUtils.EncryptData(installID, license.WSUtils.CommunicationEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = QlmAnalyticsWebServiceExtensions.AnalyticsRemoveInstall(license, license.DefaultWebServiceUrl, encrypted_install_id);
                    }
                    else
                    {
                        results = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).RemoveInstallAsync(QlmWebServiceUtils.soapExtension, encrypted_install_id).Result.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }
                IAnalyticsInfo ai = new AnalyticsInfo();
                if (ParseResults(results, ai, ref message))
                {
                    bRet = true;

                }
                else
                {
                    errorMessage = message;
                }
            
            }
            catch (Exception ex)
            {
                // Catches anything escaping the inner handling, such as a parse-stage exception,
                // and reports its text.
                errorMessage = ex.Message; 
            }
            return bRet;
        }

        /// <summary>
        /// Fetches install records that match filter. Returns null and sets errorMessage when the
        /// call or the parse fails, and otherwise returns the server's XML data set loaded into a
        /// DataSet.
        /// </summary>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            DataSet ds = null;
            string dataSet = string.Empty;
            string message = string.Empty;
            string results = string.Empty;
            errorMessage = string.Empty;

            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // The key used to encrypt the filter comes from ResolveEncryptionKey. The
                    // license's communication key is passed as its last argument.
                    string adminSe = license.ResolveEncryptionKey(license.DefaultWebServiceUrl, "AdminEncryptionKey", "AdminEncryptionKey",
                                                  license.CommunicationEncryptionKey);
                        string encrypted_filter = license.WSUtils.EncryptData(filter, adminSe, encryptionEncoding);

                    
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        // The data set comes back separately from the status reply, through the
                        // out argument or the response's dataSet field.
                        results = QlmAnalyticsWebServiceExtensions.AnalyticsGetAllInstalls(license, license.DefaultWebServiceUrl, encrypted_filter, out dataSet);
                    }
                    else
                    {
                        QlmWebService.QlmService service = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID);
                        QlmAspService.AnalyticsGetAllInstallsRequest request3 = new QlmAspService.AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, encrypted_filter);
                        QlmAspService.AnalyticsGetAllInstallsResponse retVal2 = service.AnalyticsGetAllInstallsAsync(request3).Result;
                        results = retVal2.response;
                        dataSet = retVal2.dataSet;
                    }
                    
                }
                catch (System.Net.WebException webEx)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }
                IAnalyticsInfo ai = new AnalyticsInfo();
                if (ParseResults(results, ai, ref message))
                {
                    // The data set is loaded only after the status reply parses cleanly. If
                    // loading throws, the outer catch sets errorMessage and ds stays null.
                    ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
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

            return ds;
        }


        /// <summary>
        /// Like GetInstalls, but also sends dateField unencrypted, so the server returns install
        /// counts grouped by day on that field.
        /// </summary>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            DataSet ds = null;
            string dataSet = string.Empty;
            string message = string.Empty;
            string results = string.Empty;
            errorMessage = string.Empty;

            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // The license's admin key is passed as the last argument here. The result
                    // encrypts the filter.
                    string adminSe = license.ResolveEncryptionKey(license.DefaultWebServiceUrl, "AdminEncryptionKey", "AdminEncryptionKey",
                                                 license.AdminEncryptionKey);
                    string encrypted_filter = license.WSUtils.EncryptData(filter, adminSe, encryptionEncoding);
                    

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = QlmAnalyticsWebServiceExtensions.AnalyticsGetInstallsByDay(license, license.DefaultWebServiceUrl, encrypted_filter, dateField, out dataSet);
                    }
                    else
                    {
                        QlmWebService.QlmService service = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID);
                        QlmAspService.AnalyticsGetInstallsByDayRequest request3 = new QlmAspService.AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, encrypted_filter, dateField);
                        QlmAspService.AnalyticsGetInstallsByDayResponse retVal2 = service.AnalyticsGetInstallsByDayAsync(request3).Result;
                        results = retVal2.response;
                        dataSet = retVal2.dataSet;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }
                IAnalyticsInfo ai = new AnalyticsInfo();
                if (ParseResults(results, ai, ref message))
                {
                    ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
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
           
            return ds;
        }

        /// <summary>
        /// Same flow as GetInstallsByDay, but it asks the server for the number of users per day on
        /// dateField.
        /// </summary>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            DataSet ds = null;
            string dataSet = string.Empty;
            string message = string.Empty;
            string results = string.Empty;
            errorMessage = string.Empty;

            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    string adminSe = license.ResolveEncryptionKey(license.DefaultWebServiceUrl, "AdminEncryptionKey", "AdminEncryptionKey",
                                                 license.AdminEncryptionKey);
                    string encrypted_filter = license.WSUtils.EncryptData(filter, adminSe, encryptionEncoding);
                    // Picks the .NET Core extension call or the blocking SOAP request in the same
                    // way as the other query methods.
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = QlmAnalyticsWebServiceExtensions.AnalyticsGetUsersPerDay(license, license.DefaultWebServiceUrl, encrypted_filter, dateField, out dataSet);
                    }
                    else
                    {
                        QlmWebService.QlmService service = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID);
                        QlmAspService.AnalyticsGetUsersPerDayRequest request3 = new QlmAspService.AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, encrypted_filter, dateField);
                        QlmAspService.AnalyticsGetUsersPerDayResponse retVal2 = service.AnalyticsGetUsersPerDayAsync(request3).Result;
                        results = retVal2.response;
                        dataSet = retVal2.dataSet;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }
                IAnalyticsInfo ai = new AnalyticsInfo();
                if (ParseResults(results, ai, ref message))
                {
                    // ds stays null unless the status reply parsed without an error node.
                    ds = QlmXmlUtils.LoadDataSetFromXml(dataSet);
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

            return ds;
        }

        /// <summary>
        /// Permanently deletes one install record. An empty ID returns false without contacting the
        /// server.
        /// </summary>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool bRet = false;
            string message = string.Empty;
            string results = string.Empty;


            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                if (String.IsNullOrEmpty(installID))
                {
                    return false;
                }

                try
                {
                    // Encrypted with the admin encryption key held by WSUtils, unlike
                    // RemoveInstall, which uses the communication key.
                    string encrypted_install_id = license.WSUtils.EncryptData(installID, license.WSUtils.AdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = QlmAnalyticsWebServiceExtensions.AnalyticsDeleteInstall(license, license.DefaultWebServiceUrl, encrypted_install_id);
                    }
                    else
                    {
                        results = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).AnalyticsDeleteInstallAsync(QlmWebServiceUtils.soapExtension, encrypted_install_id).Result.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }
                IAnalyticsInfo ai = new AnalyticsInfo();
                if (ParseResults(results, ai, ref message))
                {
                    bRet = true;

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
            return bRet;
        }


        /// <summary>
        /// Asks the server to delete installs by date, sending only the encrypted date text.
        /// </summary>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            errorMessage = string.Empty;
            bool bRet = false;
            string message = string.Empty;
            string results = string.Empty;


            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // Invariant-culture text with seven fraction digits and the local UTC offset,
                    // so the server can parse it the same way on any machine locale.
                    string adminString = installedDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", CultureInfo.InvariantCulture);
                    string encrypted_installed_date = license.WSUtils.EncryptData(adminString, license.WSUtils.AdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = QlmAnalyticsWebServiceExtensions.AnalyticsDeleteInstalls(license, license.DefaultWebServiceUrl, encrypted_installed_date);
                    }
                    else
                    {
                        results = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).AnalyticsDeleteInstallsAsync(QlmWebServiceUtils.soapExtension, encrypted_installed_date).Result.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, webEx);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex);
                }

                // Parsing and reporting match DeleteInstall: true on a clean reply, and otherwise
                // the parsed message goes to errorMessage.
                IAnalyticsInfo ai = new AnalyticsInfo();
                if (ParseResults(results, ai, ref message))
                {
                    bRet = true;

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
            return bRet;
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Copies every field of the service-generated AnalyticsInfo into the library's own
        /// AnalyticsInfo. Only LicenseInfo needs converting, through QlmLicense.ConvertLicenseInfo.
        /// </summary>
        private AnalyticsInfo ConvertQlmAnalyticsInfo(QlmAspService.AnalyticsInfo asp_ai)
        {
            AnalyticsInfo pai = new AnalyticsInfo();
            pai.ActivationKey = asp_ai.ActivationKey;
            pai.ComputerID = asp_ai.ComputerID;
            pai.ComputerKey = asp_ai.ComputerKey;
            pai.ComputerName = asp_ai.ComputerName;
            pai.CustomData1 = asp_ai.CustomData1;
            pai.CustomData2 = asp_ai.CustomData2;
            pai.CustomData3 = asp_ai.CustomData3;
            pai.DaysInstalled = asp_ai.DaysInstalled;
            pai.DaysUsed = asp_ai.DaysUsed;
            pai.ExpiryDate = asp_ai.ExpiryDate;
            pai.InstallDate = asp_ai.InstallDate;
            pai.InstallID = asp_ai.InstallID;
            pai.LastAccessedDate = asp_ai.LastAccessedDate;
            pai.UninstallDate = asp_ai.UninstallDate;
            pai.ErrorMessage = asp_ai.ErrorMessage;
            pai.InfoMessage = asp_ai.InfoMessage;
            pai.WarningMessage = asp_ai.WarningMessage;
            pai.SwVersion = asp_ai.SwVersion;
            pai.OsVersion = asp_ai.OsVersion;
            pai.MajorVersion = asp_ai.MajorVersion;
            pai.MinorVersion = asp_ai.MinorVersion;
            pai.LicenseInfo = QlmLicense.ConvertLicenseInfo(asp_ai.LicenseInfo);
            return pai;
        }

        /// <summary>
        /// Fetches stored analytics for an activation key and computer ID. It does not use
        /// ParseResults: the server returns a structured object, and success means that object
        /// arrived and carries no ErrorMessage.
        /// </summary>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            bool bRet = false;
            // ai is always assigned. On failure the caller still gets an empty AnalyticsInfo
            // rather than null.
            ai = new AnalyticsInfo();
            string message;
            errorMessage = string.Empty;

            license.ValidateServerLicenseOrThrow(license.DefaultWebServiceUrl);
            try
            {

                QlmAspService.AnalyticsInfo analyticsInfo = null;
                try
                {
                    // Encrypt data.
                    string encrypted_key = license.WSUtils.EncryptData(activationKey, license.WSUtils.AdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        // computerID is sent unencrypted. Only the activation key is encrypted,
                        // with the admin key.
                        analyticsInfo = QlmAnalyticsWebServiceExtensions.GetAnalyticsInfo(license, license.DefaultWebServiceUrl, encrypted_key, computerID);
                    }
                    else
                    {
                        analyticsInfo = license.GetServiceClient(license.DefaultWebServiceUrl, license.GUID).GetAnalyticsInfoAsync(QlmWebServiceUtils.soapExtension, encrypted_key, computerID).Result.ai;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    // Any transport failure leaves analyticsInfo null, so the method returns false
                    // with this message.
                    errorMessage = webEx.Message;
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }
                if (analyticsInfo != null)
                {
                    ai = ConvertQlmAnalyticsInfo(analyticsInfo);
                    // A server-side error arrives inside the object instead of as an exception,
                    // and its text is copied to errorMessage.
                    if (!String.IsNullOrEmpty(ai.ErrorMessage))
                    {
                        errorMessage = ai.ErrorMessage;
                    }
                    else
                    {
                        bRet = true;
                    }

                }
            }
            catch (Exception ex)
            {        
                errorMessage = ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// Reads the XML reply shared by every server call. A null or empty reply returns false
        /// with an empty message. A reply whose root is not ZenvoTor returns true and
        /// sets nothing. Only an error node or an exception makes the result false. The message is
        /// built up in order: it starts as the result text, is replaced by the message text if that
        /// node is present, then has a space and the error text appended.
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            // Starts as true, so a well-formed reply without an error node counts as success.
            bool bRet = true;
            message = String.Empty;
            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    bRet = false;
                    return bRet;
                }
                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external entities or DTDs named in the
                // reply.
                doc.XmlResolver = null;
                doc.LoadXml(results);

                // Matches only a root element with this exact name. Any other well-formed root
                // leaves the result true.
                XmlNode root = doc.SelectSingleNode("ZenvoTor");
                if (root != null)
                {
                    XmlNode resultNode = root.SelectSingleNode("result");
                    if (resultNode != null)
                    {
                        // A result text of at most 50 characters is also taken as the install ID.
                        // An installid node read further down overwrites it.
                        if ((analyticsInfo != null) && (resultNode.InnerText.Length <= 50)) //result attribute is repeated in result information message. Result message might be huge, resulting in lon text message
                        {
                            analyticsInfo.InstallID = resultNode.InnerText;
                        }
                        message = resultNode.InnerText;
                    }
                    XmlNode messageNode = root.SelectSingleNode("message");
                    if (messageNode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.InfoMessage = messageNode.InnerText;
                        }
                        message = messageNode.InnerText;
                    }
                    XmlNode installIDNode = root.SelectSingleNode("installid");
                    if (installIDNode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.InstallID = installIDNode.InnerText;
                        }
                    }
                    XmlNode warningNode = root.SelectSingleNode("warning");
                    if (warningNode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.WarningMessage = warningNode.InnerText;
                        }
                    }
                    XmlNode errorNode = root.SelectSingleNode("error");
                    if (errorNode != null)
                    {
                        // With no result or message node the text starts empty, so the message is
                        // a space followed by the error text.
                        message += " ";
                        message += errorNode.InnerText;
                        bRet = false;
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ErrorMessage = errorNode.InnerText;
                        }
                    }
                    XmlNode clientPCKeyNode = root.SelectSingleNode("pckey");
                    if (clientPCKeyNode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ComputerKey = clientPCKeyNode.InnerText;
                        }
                    }
                    XmlNode expiryNode = root.SelectSingleNode("expiryDate");
                    if (expiryNode != null)
                    {
                        try
                        {
                            string strExpDate = expiryNode.InnerText;
                            // Needs exactly the minutes-precision shape of
                            // _universalDateTimeFormatter. Text with seconds fails, the empty
                            // catch swallows the error, and ExpiryDate stays unchanged.
                            analyticsInfo.ExpiryDate = DateTime.ParseExact(strExpDate, _universalDateTimeFormatter, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }
                }     
            }
            catch (Exception ex)
            {
                // Malformed XML, such as an error text containing an unescaped '<' or '&', ends up
                // here as a false result.
                message = string.Format("Error parsing results: {0}.", ex.Message, results);
                bRet = false;
            }
            return bRet;
        }

        protected bool IsAspNet(string webServiceUrl)
        {//Support Cross WebServices Calls to Asp Services.
            // Compares case-insensitively after ToLower, so "Service.ASMX" counts. A null URL
            // throws.
            return webServiceUrl.ToLower().EndsWith(@"asmx");

        }

        #endregion

        #region Write/Read Cookie

        /// <summary>
        /// Write Install ID to a Cookie
        /// Usefull for multiple instances of the same application.
        /// All instances will share the same Install ID
        /// </summary>
        /// <param name="installID">Install ID to store</param>
        /// <param name="errorMsg">Error Message</param>
        public bool WriteInstallID(string installID, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool success = false;
            try
            {
                // Stores the ID under the "QlmCookies" name so another instance can read it back.
                // Both boolean outputs of StoreCookie are discarded, and its own error text fills
                // errorMsg.
                success = license.StoreCookie(installID, "QlmCookies", 0, out bool _, out bool _, out errorMsg);               
            }
            catch (Exception err)
            {
                // Appends to whatever StoreCookie put in errorMsg before it threw, and returns
                // false.
                errorMsg += string.Format("Error Writting Install ID: {0}", err.Message);
            }
            return success;
        }

        /// <summary>
        /// Read Install ID from a Cookie
        /// </summary>
        /// <param name="errorMsg">Error Message</param>
        public string ReadInstallID(out string errorMsg)
        {
            errorMsg = string.Empty;
            string installID = string.Empty;
            try
            {
                // The out argument writes straight into installID, so an exception raised before
                // ReadCookie sets it leaves the empty string to be returned.
                license.ReadCookie("QlmCookies", "InstallID", 0, out installID);               
            }
            catch (Exception err)
            {
                errorMsg += string.Format("Error Reading Install ID: {0}", err.Message);
            }
            return installID;
        }


        #endregion

        #region Get Operating System

        public string GetOperatingSystem()
        {
            // Off Windows this returns an empty string without touching QlmHardware.
            if (!OperatingSystem.IsWindows())
                return string.Empty;

            QlmHardware hw = new QlmHardware();
            return hw.GetOperatingSystem();
        }

        #endregion


        /// <summary>
        /// Wraps a transport failure in the same root and error element that ParseResults reads.
        /// The resource text is followed by a line break and then the exception message. Neither is
        /// XML-escaped.
        /// </summary>
        protected string ConstructErrorResponse(string message, Exception ex)
        {
            StringBuilder response = new StringBuilder();
            response.Append(@"<ZenvoTor>");
            response.Append(@"<error>");
            response.AppendLine(message);
            response.Append(ex.Message);
            response.Append(@"</error>");
            response.Append(@"</ZenvoTor>");
            return response.ToString();
        }
    }
}
