using System;
using System.Data;
using System.ComponentModel;
using System.Text;
using System.Globalization;
using System.Xml;
using QlmLicenseLib.QlmWebService;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    ///
    /// <summary>
    /// Used by Software Developers to store analytics infotmation.
    /// Means to store information such as a UserID, last accessed date, date and time of installation etc.
    /// </summary>
    [ComVisible(true)]
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ProgId("Bratelor.QlmAnalytics")]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        /// <summary>
        /// The licence object supplies the web service URL, the encryption keys and the GUID used
        /// by every server call.
        /// </summary>
        private QlmLicense license;
        /// <summary>
        /// UTF-16 is the encoding used when protecting arguments, and the server must decode them
        /// with the same encoding.
        /// </summary>
        protected Encoding encryptionEncoding = Encoding.Unicode;
        /// <summary>
        /// This invariant-culture format is shared by DeleteInstalls and the expiryDate parsing, so
        /// both sides must agree on it.
        /// </summary>
        const string csAnalyticsDateTimeFormat = "yyyy-MM-dd HH:mm";

        ///
        /// <summary>
        /// Default constructor
        /// </summary>
        public QlmAnalytics()
        {
            // A new licence starts without a URL or keys; these must be set through
            // QlmLicenseObject before any server call.
            license = new QlmLicense();
        }

        ///
        /// <summary>
        /// Creates a new instance of QlmAnalytics using the specified parameters to connect to the Web Service.
        /// </summary>
        ///
        public QlmAnalytics(String webServiceUrl, String communicationEncryptionKey, String guid)
        {
            license = new QlmLicense();
            license.DefaultWebServiceUrl = webServiceUrl;
            license.CommunicationEncryptionKey = communicationEncryptionKey;
            license.GUID = guid;
        }

        ///
        /// <summary>
        /// Creates a new instance of QlmAnalytics.
        /// </summary>
        ///
        public QlmAnalytics(QlmLicense _license)
        {
            // The licence is shared, not copied, so later changes to it affect this object.
            license = _license;
        }

        ///
        /// <summary>
        /// Returns the <c> QlmLicense</c> object associated with this analytics object.<br></br>
        /// In order to use a <c> QlmAnalytics</c> object, you must first initalize a <c> QlmLicense</c>
        /// object and associate it with this object. This is done using the <c> QlmLicenseObject</c> property.
        /// </summary>
        ///
        public IQlmLicense QlmLicenseObject
        {
            get
            {
                try
                {
                    return license;
                }
                catch
                { }
                return null;
            }
            set
            {
                try
                {
                    // The 'as' cast gives null for an IQlmLicense that is not a QlmLicense, and
                    // later calls will then throw.
                    license = value as QlmLicense;
                }
                catch
                { }
            }
        }

        /// <summary>
        /// <para>Adds an install of the primary software.</para>
        /// </summary>
        /// <returns>
        ///  TRUE if successful; FALSE otherwise.
        /// </returns>
        /// <param name="softwareVersion">The software version of the primary software. Example "1.0.0.0"</param>
        /// <param name="osVersion">The OS string as returned by <code>GetOperatingSystem</code></param>
        /// <param name="computerName">The name of the computer</param>
        /// <param name="computerID">Gets the ID of the computer. This is an optional computed value that is used to identify a computer. For Micosoft Windows machines we call the <code>GetComputerID</code> which uses the MAC address of the computer.</param>
        /// <param name="activationKey" >The activation key associated with the software.</param>
        /// <param name="computerKey" >The computer key associated with the computer.</param>
        /// <param name="trial" >TRUE if the software is in trial mode. FALSE otherwise.</param>
        /// <param name="productName" >The product name of the primary software. This is an optional parameter.</param>
        /// <param name="majorVersion" >The major version number of the primary software. This is an optional parameter.</param>
        /// <param name="minorVersion" >The minor version number of the primary software. This is an optional parameter.</param>
        /// <param name="installID">[OUT] the installID of the analytics entry.</param>
        public bool AddInstall(
            String softwareVersion,
            String osVersion,
            String computerName,
            String computerID,
            String activationKey,
            String computerKey,
            Boolean trial,
            String productName,
            int majorVersion,
            int minorVersion,
            ref String installID)
        {
            // Passes null for all three custom data fields.
            return AddInstallEx(softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null, ref installID);
        }

        /// <summary>
        /// <para>Adds an install of the primary software.</para>
        /// </summary>
        /// <returns>
        ///  TRUE if successful; FALSE otherwise.
        /// </returns>
        /// <param name="softwareVersion">The software version of the primary software. Example "1.0.0.0"</param>
        /// <param name="osVersion">The OS string as returned by <code>GetOperatingSystem</code></param>
        /// <param name="computerName">The name of the computer</param>
        /// <param name="computerID">Gets the ID of the computer. This is an optional computed value that is used to identify a computer. For Micosoft Windows machines we call the <code>GetComputerID</code> which uses the MAC address of the computer.</param>
        /// <param name="activationKey" >The activation key associated with the software.</param>
        /// <param name="computerKey" >The computer key associated with the computer.</param>
        /// <param name="trial" >TRUE if the software is in trial mode. FALSE otherwise.</param>
        /// <param name="productName" >The product name of the primary software. This is an optional parameter.</param>
        /// <param name="majorVersion" >The major version number of the primary software. This is an optional parameter.</param>
        /// <param name="minorVersion" >The minor version number of the primary software. This is an optional parameter.</param>
        /// <param name="customData1" >Custom Data. Optionaly data store with analytics for tracking info.</param>
        /// <param name="customData2" >Custom Data. Optionaly data store with analytics for tracking info.</param>
        /// <param name="customData3" >Custom Data. Optionaly data store with analytics for tracking info.</param>
        /// <param name="installID">[OUT] the installID of the analytics entry.</param>
        public bool AddInstallEx(
            String softwareVersion,
            String osVersion,
            String computerName,
            String computerID,
            String activationKey,
            String computerKey,
            Boolean trial,
            String productName,
            int majorVersion,
            int minorVersion,
            String customData1,
            String customData2,
            String customData3,
            ref String installID)
        {
            bool ret = false;

            String response = string.Empty;
            // Cleared first so a failed call never hands back an earlier install ID.
            installID = string.Empty;

            // This runs outside the try block, so an exception here reaches the caller instead of
            // becoming an error response.
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {
                // Only the software version is protected; the other fields are sent as given.
                String iSoftwareVersion = license.WebServiceUtils.ProtectArgument(softwareVersion, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                // One of two transports is used; both return the same XML response string, which
                // ParseResults reads below.
                if (license.UseNetCoreServer(string.Empty))
                {
                    response = license.AnalyticsAddInstallEx(license.DefaultWebServiceUrl, iSoftwareVersion, osVersion, computerName, computerID, activationKey,
                                computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    // Blocking on .Result wraps failures in AggregateException, which the general
                    // catch handles.
                    response = license.GetService(license.DefaultWebServiceUrl, license.GUID).AnalyticsAddInstallExAsync(QlmWebServiceUtils.soapExtension, iSoftwareVersion, osVersion, computerName, computerID, activationKey,
                                computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                // Exceptions are turned into an XML error document so ParseResults reports failure
                // through the same path as a server error.
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
            }
            catch (Exception ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
            }
            AnalyticsInfo ai = new AnalyticsInfo();
            string exMessage = string.Empty;

            if (ParseResults(response, ai, ref exMessage))
            {
                // A successful parse is not enough; success also needs a non-empty install ID from
                // the result or installid node.
                if (!String.IsNullOrEmpty(ai.InstallID))
                {
                    installID = ai.InstallID;
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// <para>Updates an existing install of the primary software.</para>
        /// </summary>
        /// <returns>
        ///  TRUE if successful; FALSE otherwise.
        /// </returns>
        /// <param name="installID">The installation ID of the install to update.</param>
        /// <param name="softwareVersion">The software version of the primary software. Example "1.0.0.0"</param>
        /// <param name="osVersion">The OS string as returned by <code>GetOperatingSystem</code></param>
        /// <param name="computerName">The name of the computer</param>
        /// <param name="computerID">Gets the ID of the computer. This is an optional computed value that is used to identify a computer. For Micosoft Windows machines we call the <code>GetComputerID</code> which uses the MAC address of the computer.</param>
        /// <param name="activationKey" >The activation key associated with the software.</param>
        /// <param name="computerKey" >The computer key associated with the computer.</param>
        /// <param name="trial" >TRUE if the software is in trial mode. FALSE otherwise.</param>
        /// <param name="productName" >The product name of the primary software. This is an optional parameter.</param>
        /// <param name="majorVersion" >The major version number of the primary software. This is an optional parameter.</param>
        /// <param name="minorVersion" >The minor version number of the primary software. This is an optional parameter.</param>
        public bool UpdateInstall(
            String installID,
            String softwareVersion,
            String osVersion,
            String computerName,
            String computerID,
            String activationKey,
            String computerKey,
            Boolean trial,
            String productName,
            int majorVersion,
            int minorVersion)
        {
            return UpdateInstallEx(installID, softwareVersion, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion, null, null, null);
        }


        /// <summary>
        /// <para>Updates an existing install of the primary software.</para>
        /// </summary>
        /// <returns>
        ///  TRUE if successful; FALSE otherwise.
        /// </returns>
        /// <param name="installID">The installation ID of the install to update.</param>
        /// <param name="softwareVersion">The software version of the primary software. Example "1.0.0.0"</param>
        /// <param name="osVersion">The OS string as returned by <code>GetOperatingSystem</code></param>
        /// <param name="computerName">The name of the computer</param>
        /// <param name="computerID">Gets the ID of the computer. This is an optional computed value that is used to identify a computer. For Micosoft Windows machines we call the <code>GetComputerID</code> which uses the MAC address of the computer.</param>
        /// <param name="activationKey" >The activation key associated with the software.</param>
        /// <param name="computerKey" >The computer key associated with the computer.</param>
        /// <param name="trial" >TRUE if the software is in trial mode. FALSE otherwise.</param>
        /// <param name="productName" >The product name of the primary software. This is an optional parameter.</param>
        /// <param name="majorVersion" >The major version number of the primary software. This is an optional parameter.</param>
        /// <param name="minorVersion" >The minor version number of the primary software. This is an optional parameter.</param>
        /// <param name="customData1" >Custom Data. Optionaly data store with analytics for tracking info.</param>
        /// <param name="customData2" >Custom Data. Optionaly data store with analytics for tracking info.</param>
        /// <param name="customData3" >Custom Data. Optionaly data store with analytics for tracking info.</param>
        public bool UpdateInstallEx(
            String installID,
            String softwareVersion,
            String osVersion,
            String computerName,
            String computerID,
            String activationKey,
            String computerKey,
            Boolean trial,
            String productName,
            int majorVersion,
            int minorVersion,
            String customData1,
            String customData2,
            String customData3)
        {
            // Unlike AddInstallEx, success does not depend on an install ID coming back.
            Boolean ret = false;

            String response = string.Empty;
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {
                // Only the install ID is protected, with the communication key.
                String iInstallID = license.WebServiceUtils.ProtectArgument(installID, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (license.UseNetCoreServer(string.Empty))
                {
                    response = license.AnalyticsUpdateInstallEx(license.DefaultWebServiceUrl, iInstallID, softwareVersion, osVersion, computerName, computerID, activationKey,
                                computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3);
                }
                else
                {
                    response = license.GetService(license.DefaultWebServiceUrl, license.GUID).AnalyticsUpdateInstallExAsync(QlmWebServiceUtils.soapExtension, iInstallID, softwareVersion, osVersion, computerName, computerID, activationKey,
                            computerKey, trial, productName, majorVersion, minorVersion, customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
            }
            catch (System.Exception ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
            }
            AnalyticsInfo ai = new AnalyticsInfo();
            string exMessage = string.Empty;

            // Any response without an error node counts as success.
            if (ParseResults(response, ai, ref exMessage))
            {
                installID = ai.InstallID;
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// <para>Updates an existing install of the primary software and sets the last accessed date to now.</para>
        /// </summary>
        /// <returns>
        ///  TRUE if successful; FALSE otherwise.
        /// </returns>
        /// <param name="installID">The installation ID of the install to update.</param>
        public bool UpdateLastAccessedDate(String installID)
        {
            Boolean ret = false;

            String response = string.Empty;
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {
                // Protected with the communication key, the same key AddInstallEx and
                // UpdateInstallEx use.
                String _installID = license.WebServiceUtils.ProtectArgument(installID, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (license.UseNetCoreServer(string.Empty))
                {
                    response = license.AnalyticsUpdateLastAccessedDate(license.DefaultWebServiceUrl, _installID);
                }
                else
                {
                    response = license.GetService(license.DefaultWebServiceUrl, license.GUID).AnalyticsUpdateLastAccessedDateAsync(QlmWebServiceUtils.soapExtension, _installID).Result.response;
                }
            }
            catch (System.Net.WebException webEx)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
            }
            catch (System.Exception ex)
            {
                response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
            }
            AnalyticsInfo ai = new AnalyticsInfo();
            string exMessage = string.Empty;

            // Success here means the response parsed and held no error node.
            if (ParseResults(response, ai, ref exMessage))
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Deletes the specified installID.
        /// </summary>
        /// <param name="installID">The installation ID of the install to remove.</param>
        /// <param name="errorMessage">[OUT] error message of the action. This parameter has a value if the call is unsuccessful.</param>
        /// <returns>TRUE if successful. FALSE otherwise</returns>
        public Boolean RemoveInstall(String installID, out String errorMessage)
        {
            Boolean ret = false;

            String resultNode = string.Empty;
            errorMessage = string.Empty;
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);
            try
            {
                // An empty ID returns false without a server call and leaves errorMessage empty.
                if (String.IsNullOrEmpty(installID))
                    return false;

                try
                {
                    // RemoveInstall protects the ID with the communication key, whereas
                    // DeleteInstall uses the admin key.
                    String iInstallID = license.WebServiceUtils.ProtectArgument(installID, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        resultNode = license.AnalyticsRemoveInstall(license.DefaultWebServiceUrl, iInstallID);
                    }
                    else
                    {
                        resultNode = license.GetService(license.DefaultWebServiceUrl, license.GUID).RemoveInstallAsync(QlmWebServiceUtils.soapExtension, iInstallID).Result.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    resultNode = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
                }
                catch (System.Exception ex)
                {
                    resultNode = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
                }

                AnalyticsInfo ai = new AnalyticsInfo();
                string message = string.Empty;

                if (ParseResults(resultNode, ai, ref message))
                {
                    ret = true;
                }
                else
                {
                    // The message comes from ParseResults and combines the result or message text
                    // with the error text.
                    errorMessage = message;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Gets all the stored installs.
        /// </summary>
        /// <param name="filter">Filter string in an SQL format. Can be empty.</param>
        /// <param name="errorMessage">[OUT] error message of the action. This parameter has a value if the call is unsuccessful.</param>   
        /// <returns>Dataset containing all the analytics information</returns>
        public System.Data.DataSet GetInstalls(String filter, out String errorMessage)
        {
            String SwUpdates = string.Empty;

            errorMessage = string.Empty;
            DataSet result = null;

            String response = string.Empty;
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {

                try
                {
                    // The key is chosen by the server's analytics setting; the communication key
                    // is passed as the fallback here.
                    String serverEncryptionKey = license.SelectEncryptionKey(license.DefaultWebServiceUrl, "analytics", "analyticsGetsUseAdminEncryptionKey", license.CommunicationEncryptionKey);
                    String iFilter = license.WebServiceUtils.ProtectArgument(filter, serverEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        // The data set XML comes back separately through SwUpdates, and the
                        // response holds only status.
                        response = license.AnalyticsGetAllInstalls(license.DefaultWebServiceUrl, iFilter, out SwUpdates);
                    }
                    else
                    {

                        var ws = license.GetService(license.DefaultWebServiceUrl, license.GUID);
                        var request = new QlmAspService.AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, iFilter);

                        var response2 = ws.AnalyticsGetAllInstallsAsync(request).Result;
                        response = response2.response;
                        SwUpdates = response2.dataSet;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
                }
                catch (System.Exception ex)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
                }

                AnalyticsInfo ai = new AnalyticsInfo();
                string message = string.Empty;

                // The data set is loaded only after a successful status; on failure the result
                // stays null.
                if (ParseResults(response, ai, ref message))
                {
                    result = QlmXmlUtils.LoadDataSetFromXml(SwUpdates);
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

            return result;
        }

        /// <summary>
        /// Gets all the installs. Optionally filter the results and group the results by day.
        /// </summary>
        /// <returns>DataSet with all the entries, or entries that match the specified filter.</returns>
        /// <param name="filter">Filter string in an SQL format. Can be empty.</param>
        /// <param name="dateField">The field to group the results by day. Can be empty in which the default site installation date is used</param>
        /// <param name="errorMessage">[OUT] error message of the action. This parameter has a value if the call is unsuccessful.</param>
        public System.Data.DataSet GetInstallsByDay(String filter, String dateField, out String errorMessage)
        {
            errorMessage = string.Empty;
            DataSet result = null;

            String SwUpdates = string.Empty;
            String response = string.Empty;
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // Unlike GetInstalls, the admin key is passed as the fallback.
                    String serverEncryptionKey = license.SelectEncryptionKey(license.DefaultWebServiceUrl, "analytics", "analyticsGetsUseAdminEncryptionKey", license.AdminEncryptionKey);
                    String iFilter = license.WebServiceUtils.ProtectArgument(filter, serverEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        // dateField is sent unprotected and may be empty, in which case the
                        // server's default date is used.
                        response = license.AnalyticsGetInstallsByDay(license.DefaultWebServiceUrl, iFilter, dateField, out SwUpdates);
                    }
                    else
                    {

                        QlmLicenseLib.QlmWebService.QlmService ws = license.GetService(license.DefaultWebServiceUrl, license.GUID);
                        QlmAspService.AnalyticsGetInstallsByDayRequest req = new QlmAspService.AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, iFilter, dateField);
                        QlmAspService.AnalyticsGetInstallsByDayResponse res = ws.AnalyticsGetInstallsByDayAsync(req).Result;
                        SwUpdates = res.dataSet;
                        response = res.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
                }
                catch (System.Exception ex)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
                }

                AnalyticsInfo ai = new AnalyticsInfo();
                string message = string.Empty;

                if (ParseResults(response, ai, ref message))
                {
                    result = QlmXmlUtils.LoadDataSetFromXml(SwUpdates);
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

            return result;
        }

        /// <summary>
        /// Gets the number of installations per user per day. This allow you to track updates retrieved by a particular user over a period.
        /// </summary>
        /// <returns>DataSet with all the entries, or entries that match the specified filter.</returns>
        /// <param name="filter">Filter string in an SQL format. Can be empty.</param>
        /// <param name="dateField">The field to group the results by day. Can be empty in which the default site installation date is used</param>
        /// <param name="errorMessage">[OUT] error message of the action. This parameter has a value if the call is unsuccessful.</param>
        public System.Data.DataSet GetUsersPerDay(String filter, String dateField, out String errorMessage)
        {
            errorMessage = string.Empty;
            DataSet result = null;

            String SwUpdates = string.Empty;
            String response = string.Empty;
            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // Uses the same key choice as GetInstallsByDay.
                    String serverEncryptionKey = license.SelectEncryptionKey(license.DefaultWebServiceUrl, "analytics", "analyticsGetsUseAdminEncryptionKey", license.AdminEncryptionKey);
                    String iFilter = license.WebServiceUtils.ProtectArgument(filter, serverEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        response = license.AnalyticsGetUsersPerDay(license.DefaultWebServiceUrl, iFilter, dateField, out SwUpdates);
                    }
                    else
                    {
                        QlmLicenseLib.QlmWebService.QlmService ws = license.GetService(license.DefaultWebServiceUrl, license.GUID);
                        QlmAspService.AnalyticsGetUsersPerDayRequest req = new QlmAspService.AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, iFilter, dateField);
                        QlmAspService.AnalyticsGetUsersPerDayResponse res = ws.AnalyticsGetUsersPerDayAsync(req).Result;
                        SwUpdates = res.dataSet;
                        response = res.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
                }
                catch (System.Exception ex)
                {
                    response = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
                }

                AnalyticsInfo ai = new AnalyticsInfo();
                string message = string.Empty;

                if (ParseResults(response, ai, ref message))
                {
                    result = QlmXmlUtils.LoadDataSetFromXml(SwUpdates);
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

            return result;
        }

        /// <summary>
        /// Deletes the specified installID.
        /// </summary>
        /// <param name="installID">The installation ID of the install to delete.</param>
        /// <param name="errorMessage">[OUT] error message of the action. This parameter has a value if the call is unsuccessful.</param>
        /// <returns>TRUE if successful. FALSE otherwise</returns>
        public Boolean DeleteInstall(String installID, out String errorMessage)
        {
            Boolean ret = false;

            String resultNode = string.Empty;
            errorMessage = string.Empty;

            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);
            try
            {
                // An empty ID returns false without contacting the server, and errorMessage stays
                // empty.
                if (String.IsNullOrEmpty(installID))
                    return false;


                try
                {
                    // Deleting needs the admin key, not the communication key.
                    String eInstallID = license.WebServiceUtils.ProtectArgument(installID, license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        resultNode = license.AnalyticsDeleteInstall(license.DefaultWebServiceUrl, eInstallID);
                    }
                    else
                    {
                        resultNode = license.GetService(license.DefaultWebServiceUrl, license.GUID).AnalyticsDeleteInstallAsync(QlmWebServiceUtils.soapExtension, eInstallID).Result.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    resultNode = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
                }
                catch (System.Exception ex)
                {
                    resultNode = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
                }

                AnalyticsInfo ai = new AnalyticsInfo();
                string message = string.Empty;

                if (ParseResults(resultNode, ai, ref message))
                {
                    ret = true;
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

            return ret;
        }

        /// <summary>
        /// Deletes all installations <b>on or before</b> the specified date.
        /// </summary>
        /// <param name="installedDate">The installed date.</param>
        /// <param name="errorMessage">error message out.</param>
        /// <returns>TRUE if successful, FALSE otherwise</returns>
        public bool DeleteInstalls(DateTime installedDate, out String errorMessage)
        {
            Boolean ret = false;

            String resultNode = string.Empty;
            errorMessage = string.Empty;

            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);
            try
            {
                try
                {
                    // The date is sent as text in invariant culture to the minute, so seconds are
                    // dropped; for example 14:30:59 is sent as 14:30.
                    String eInstallDate = license.WebServiceUtils.ProtectArgument(installedDate.ToString(csAnalyticsDateTimeFormat, CultureInfo.InvariantCulture), license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        resultNode = license.AnalyticsDeleteInstalls(license.DefaultWebServiceUrl, eInstallDate);
                    }
                    else
                    {
                        resultNode = license.GetService(license.DefaultWebServiceUrl, license.GUID).AnalyticsDeleteInstallsAsync(QlmWebServiceUtils.soapExtension, eInstallDate).Result.response;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    resultNode = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, webEx);
                }
                catch (System.Exception ex)
                {
                    resultNode = ConstructErrorResponse(Resources.ResExceptionContactingLicenseServer, ex);
                }

                AnalyticsInfo ai = new AnalyticsInfo();
                string message = string.Empty;

                if (ParseResults(resultNode, ai, ref message))
                {
                    ret = true;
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

            return ret;
        }

        /// <summary>
        /// Converts a web service analytics object to a <CODE>AnalyticsInfo </CODE>object
        /// </summary>
        /// <param name="ai">A web service analytics object (as returned from the <CODE>GetAnalyticsInfo </CODE>call)</param>
        /// <returns>A new <CODE>AnalyticsInfo </CODE>object</returns>
        private AnalyticsInfo XmlAnalyticsToObject(QlmAspService.AnalyticsInfo ai)
        {
            // This is a field-by-field copy, so a field added to the service type is lost unless
            // it is added here too.
            AnalyticsInfo info = new AnalyticsInfo()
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
                LicenseInfo = QlmLicense.ConvertLicenseInfo(ai.LicenseInfo)
            };

            return info;
        }

        /// <summary>
        /// Returns information about the specified installation
        /// </summary>
        /// <param name="activationKey">Activation key of installation</param>
        /// <param name="computerID">Computer ID (as returned by <CODE>GetComputerID</CODE>)of installation</param>
        /// <param name="ai">[OUT] <see cref="AnalyticsInfo">Analytics information </see>of the installation</param>
        /// <param name="errorMessage">[OUT] error message if result is not successful</param>
        /// <returns>TRUE if the result is successful. FALSE otherwise</returns>
        /// <remarks>Sample use:
        /// <code>
        ///     AnalyticsInfo analyticsInfo;
        ///     var res = Analytics.AnalyticsGetInfo("", Hardware.GetComputerID(), out analyticsInfo, out message);
        ///     if (res)
        ///     {
        ///         this.listBox1.Items.Add("Activation Key: " + analyticsInfo.ActivationKey);
        ///         this.listBox1.Items.Add("License Info");
        ///         this.listBox1.Items.Add(analyticsInfo.LicenseInfo.AsString());
        ///     }
        /// </code>
        /// </remarks>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            bool ret = false;
            ai = new AnalyticsInfo();
            errorMessage = string.Empty;

            license.CheckEnterpriseApi(license.DefaultWebServiceUrl);

            try
            {
                // Stays null when the call fails, so only the errorMessage set below describes the
                // failure.
                QlmAspService.AnalyticsInfo res = null;
                try
                {
                    //encrypt the activation key using the admin key
                    String eKey = license.WebServiceUtils.ProtectArgument(activationKey, license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        res = license.GetAnalyticsInfo(license.DefaultWebServiceUrl, eKey, computerID);
                    }
                    else
                    {
                        res = license.GetService(license.DefaultWebServiceUrl, license.GUID).GetAnalyticsInfoAsync(QlmWebServiceUtils.soapExtension, eKey, computerID).Result.ai;
                    }
                }
                catch (System.Net.WebException webEx)
                {
                    errorMessage = webEx.Message;
                }
                catch (System.Exception ex)
                {
                    errorMessage = ex.Message;
                }

                if (res != null)
                {
                    ai = XmlAnalyticsToObject(res);
                    // A returned object with an ErrorMessage counts as failure even though the
                    // call itself succeeded.
                    if (!String.IsNullOrEmpty(ai.ErrorMessage))
                    {
                        errorMessage = ai.ErrorMessage;
                    }
                    else
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Reads the server's XML reply into analyticsInfo (which may be null) and returns false
        /// when the reply is null or empty, is not valid XML, or holds an error node.
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            bool ret = true;
            message = string.Empty;

            try
            {
                if (String.IsNullOrEmpty(results))
                {
                    ret = false;
                    return ret;
                }

                XmlDocument doc = new XmlDocument();
                // A null resolver stops the document from loading external entities or DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(results);
                // A reply whose root is not ZenvoTor still returns true, with an empty
                // message and no fields set.
                XmlNode root = doc.SelectSingleNode("ZenvoTor");

                if (root != null)
                {
                    XmlNode resultNode = root.SelectSingleNode("result");

                    if (resultNode != null)
                    {
                        // if result is short, then it is most probably an installID. Assume this is the case
                        if (analyticsInfo != null && resultNode.InnerText.Length <= 50)
                        {
                            analyticsInfo.InstallID = resultNode.InnerText;
                        }

                        // The message node read next replaces this text when present.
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

                    if (installIDNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.InstallID = installIDNode.InnerText;
                    }

                    XmlNode warningNode = root.SelectSingleNode("warning");

                    if (warningNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.WarningMessage = warningNode.InnerText;
                    }

                    XmlNode errorNode = root.SelectSingleNode("error");

                    // The error text is appended after a space to whatever message was gathered,
                    // so the message can start with a space.
                    if (errorNode != null)
                    {
                        message += " ";
                        message += errorNode.InnerText;
                        ret = false;
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ErrorMessage = errorNode.InnerText;
                        }
                    }

                    XmlNode pcKeyNode = root.SelectSingleNode("pckey");

                    if (pcKeyNode != null && analyticsInfo != null)
                    {
                        analyticsInfo.ComputerKey = pcKeyNode.InnerText;
                    }

                    XmlNode expiryDateNode = root.SelectSingleNode("expiryDate");

                    // When analyticsInfo is null, or the text does not match the format, the
                    // exception is swallowed and ExpiryDate keeps its old value.
                    if (expiryDateNode != null)
                    {
                        try
                        {
                            string sDateExpiry = expiryDateNode.InnerText;
                            analyticsInfo.ExpiryDate = DateTime.ParseExact(sDateExpiry, csAnalyticsDateTimeFormat, CultureInfo.InvariantCulture);
                        }
                        catch { }
                    }

                }
            }
            catch (Exception ex)
            {
                // Only the exception text is formatted into the message; the raw reply is passed
                // but not used by the format string.
                message = string.Format("Error parsing results: {0}.", ex.Message, results);
                ret = false;
            }

            return ret;
        }

        protected bool IsAspNet(String webServiceUrl)
        {
            // The check ignores case, so for example "Service.ASMX" also counts as ASP.NET.
            return webServiceUrl.ToLower().EndsWith(".asmx");
        }

        /// <summary>
        /// Writes the InstallID as a cookie for use in Site Analytics. Only works in a WebBrowser control or in web sites (not boserver sites).
        /// </summary>
        /// <param name="installID">the installID to write as a cookie</param>
        /// <param name="errorMsg">error message if cookie was not written</param>
        /// <returns>TRUE if the cookie was written successfully. FALSE otherwise</returns>
        /// <remarks>
        /// Sample Code.
        /// Sample code that reads and writes to a user cookie
        /// <code>
        /// void PropertyGridTest()
        /// {
        ///	    try
        ///	    {
        ///	        //Started instance of the license component.
        ///	        QlmAnalytics cookie = new QlmAnalytics();
        ///	        String sLicenseFolder = Application.StartupPath;
        ///	        cookie.QlmLicenseObject = new QlmLicense();
        ///	        cookie.QlmLicenseObject.LicenseFilePath = sLicenseFolder + "\\QlmLicense.lic";
        ///	        cookie.QlmLicenseObject.KeepOnlineFiles();
        ///	        String message;
        ///	
        ///	        if (cookie.WriteInstallID("12345678", out message))
        ///	        {
        ///	            var installID = cookie.ReadInstallID(out message);
        ///	        }
        ///	    }
        ///	    catch (Exception ex)
        ///	    {
        ///	        //handle ur errors here
        ///	    }
        ///	
        /// }
        /// </code>
        /// </remarks>
        public bool WriteInstallID(String installID, out String errorMsg)
        {
            errorMsg = string.Empty;
            bool ret = false;

            try
            {
                bool hasWriteAccess;
                bool isRW;
                // Stored under cookie name "IID"; ReadInstallID must use the same name to find it.
                ret = license.StoreCookie(installID, "IID", 0, out hasWriteAccess, out isRW, out errorMsg);
            }
            catch (Exception ex)
            {
                // Added to any message already set by StoreCookie rather than replacing it.
                errorMsg += String.Format("Error setting the installID for user. Exception: {0}. ", ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Reads the InstallID from Site Analytics cookie. Only works in a WebBrowser control or in web sites (not boserver sites)
        /// </summary>
        /// <param name="errorMsg">error message if installID was not found</param>
        /// <returns> installID if found. Returns empty string otherwise</returns>
        /// <remarks>
        /// Sample Code.
        /// Sample code that reads and writes to a user cookie
        /// <code>
        /// void PropertyGridTest()
        /// {
        ///	    try
        ///	    {
        ///	        //Started instance of the license component.
        ///	        QlmAnalytics cookie = new QlmAnalytics();
        ///	        String sLicenseFolder = Application.StartupPath;
        ///	        cookie.QlmLicenseObject = new QlmLicense();
        ///	        cookie.QlmLicenseObject.LicenseFilePath = sLicenseFolder + "\\QlmLicense.lic";
        ///	        cookie.QlmLicenseObject.KeepOnlineFiles();
        ///	        String message;
        ///	
        ///	        if (cookie.WriteInstallID("12345678", out message))
        ///	        {
        ///	            var installID = cookie.ReadInstallID(out message);
        ///	        }
        ///	    }
        ///	    catch (Exception ex)
        ///	    {
        ///	        //handle ur errors here
        ///	    }
        ///	
        /// }
        /// </code>
        /// </remarks>
        public string ReadInstallID(out String errorMsg)
        {
            errorMsg = string.Empty;
            string installID = string.Empty;
            try
            {
                // Reads the "InstallID" value from the "IID" cookie, and installID stays empty
                // when nothing is found.
                license.ReadCookie("IID", "InstallID", 0, out installID);
            }
            catch (Exception ex)
            {
                errorMsg += String.Format("Error setting the installID for user. Exception: {0}. ", ex.Message);
            }

            return installID;
        }

        /// <summary>
        /// Gets the operating system of the host machine
        /// </summary>
        /// <returns>OS string as returned by <CODE>QlmHardware.GetOperatingSystem</CODE>; empty if not running on Windows</returns>
        public string GetOperatingSystem()
        {
            // On non-Windows systems this returns an empty string rather than throwing.
            if (!OperatingSystem.IsWindows()) return string.Empty;
            var h = new QlmHardware();
            return h.GetOperatingSystem();
        }

        protected String ConstructErrorResponse(String message, Exception ex)
        {
            StringBuilder sb = new StringBuilder(128);

            // This builds the same root and error node that ParseResults looks for, so
            // ParseResults returns false for it.
            sb.Append("<?xml version='1.0' encoding='UTF-8'?>");
            sb.Append("<ZenvoTor><error>");
            // AppendLine puts a line break between the fixed message and the exception text inside
            // the error node.
            sb.AppendLine(message);
            sb.Append(ex.Message);
            sb.Append("</error></ZenvoTor>");

            return sb.ToString();
        }

    } // class
} // namespace
