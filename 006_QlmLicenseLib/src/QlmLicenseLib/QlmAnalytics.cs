/*
 * Sends install-tracking calls for a license object to a license server, and lets admin callers
 * query and delete install records. Each server call follows the same path: run the license's
 * debugger check, encrypt one argument with either the communication key or the admin key, send it
 * through the license's own methods when UseNetCoreServer says so or else through a SOAP client
 * from CreateService, then hand the XML reply to ParseResults. Exceptions raised while sending are
 * turned by ConstructErrorResponse into a reply of the same XML shape, so they take the same
 * parsing path and come out as false with an error message. Query methods load the returned
 * dataset XML only after the reply parses as a success. Install IDs can also be kept on the local
 * machine through the license's cookie store.
 */
using System;
using System.Text;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using QlmLicenseLib;
using QlmLicenseLib.QlmWebService;
using QlmAspService;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Globalization;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients create this class by the class id or the ProgId declared here, so changing
    /// either changes how those clients find it.
    /// </summary>
    [Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0")]
    [ProgId("Bratelor.QlmAnalytics")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics
    {
        /// <summary>
        /// Used only by DeleteInstalls, together with the invariant culture. It keeps minutes but
        /// drops seconds, so two times within the same minute give the same string. It also matches
        /// the format that ParseResults applies to the expiryDate node.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// Every call reads its server URL, GUID, keys and transport choice from this object, so
        /// all the settings live here rather than in this class.
        /// </summary>
        private QlmLicense license = null;
        /// <summary>
        /// Handed to every BuildEncryptedArgs call in this class. It is protected, so a derived
        /// class can change the encoding used for the encrypted arguments.
        /// </summary>
        protected Encoding encryptionEncoding= Encoding.Unicode;
        /// <summary>
        /// The new license starts with its own defaults. The URL, key and GUID can then be set on
        /// it, or a different license can be supplied through QlmLicenseObject.
        /// </summary>
        public QlmAnalytics()
        {
            license = new QlmLicense();
        }

        /// <summary>
        /// Sets the three values that every server call reads: the URL that CreateService and the
        /// server calls use, the key used to encrypt arguments, and the GUID passed to
        /// CreateService.
        /// </summary>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid)
        {
            license = new QlmLicense();
            license.DefaultWebServiceUrl = webServiceUrl;
            license.CommunicationEncryptionKey = communicationEncryptionKey;
            license.GUID = guid;
        }

        /// <summary>
        /// Keeps the caller's license object itself rather than a copy, so settings changed on it
        /// later are seen by this class, and the reverse.
        /// </summary>
        public QlmAnalytics(QlmLicense _license)
        {
            license = _license;
        }

        /// <summary>
        /// The setter uses "as", so an IQlmLicense that is not a QlmLicense sets the field to null
        /// instead of throwing.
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
        /// Same as AddInstallEx with all three custom data values set to null.
        /// </summary>
        public bool AddInstall(string softwareVersion, string osVersion, string computerName,
            string computerID, string activationKey, string computerKey, bool trial, string productName,
            int majorVersion, int minorVersion, ref string installID)
        {
            bool ret = AddInstallEx(softwareVersion, osVersion, computerName,
                computerID, activationKey, computerKey, trial, productName,
                majorVersion, minorVersion, null, null, null, ref installID);
            return ret;
        }

        /// <summary>
        /// Returns true only when the reply parses without an error node and yields a non-empty
        /// install ID, which is then written to installID. Only softwareVersion is encrypted, with
        /// the communication key; every other argument is sent as given.
        /// </summary>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName,
            string computerID, string activationKey, string computerKey, bool trial, string productName,
            int majorVersion, int minorVersion, 
            string customData1, string customData2, string customData3, ref string installID)
        {
            bool ret = false;
            string results = string.Empty;
            // Cleared before any work is done, so every failure path leaves the caller with an
            // empty install ID rather than a stale value.
            installID = string.Empty;
            // This call is made outside the try, so an exception it throws reaches the caller
            // instead of being turned into an error reply.
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);
            try
            {
                var encxsoftwareVersion = license.WebServiceUtils.BuildEncryptedArgs(softwareVersion, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                // Chooses the transport. A true result sends the request through the license's own
                // method; a false result uses the SOAP client built by CreateService.
                if (license.UseNetCoreServer(string.Empty))
                {
                    results = license.AnalyticsAddInstallEx(pdcUrl: license.DefaultWebServiceUrl, encryptedSoftwareVersion: encxsoftwareVersion, osVersion: osVersion, computerName: computerName,
                       computerID: computerID, activationKey: activationKey, computerkey: computerKey, trial: trial, productName: productName,
                       majorVersion: majorVersion, minorVersion: minorVersion, customData1: customData1, customData2: customData2, customData3: customData3);
                }
                else
                {
                    var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                    // Blocking on .Result means a failed call surfaces as an AggregateException.
                    // The general catch below handles that and converts it to an error reply.
                    results = server.AnalyticsAddInstallExAsync(QlmWebServiceUtils.soapExtension, encxsoftwareVersion,
                        osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion,
                        customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException we)
            {
                results = ConstructErrorResponse(Resources.AnalyticsError, we);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(Resources.AnalyticsError, ex);
            }
            
            // ParseResults fills the install ID from the installid node, or from a result node of
            // at most 50 characters. For example, a reply of ZenvoTor with installid "abc" gives
            // installID "abc" and true.
            IAnalyticsInfo ai = new AnalyticsInfo();
            string info = string.Empty;
            if (ParseResults(results, ai, ref info))
            {
                if (!String.IsNullOrEmpty(ai.InstallID))
                {
                    installID = ai.InstallID;
                    ret = true;
                }
            }
            return ret;
        }
        

		/// <summary>
		/// Same as UpdateInstallEx with all three custom data values set to null.
		/// </summary>
		public bool UpdateInstall(string installID, string softwareVersion, string osVersion, string computerName,
			string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion)
        {
            bool ret = UpdateInstallEx(installID, softwareVersion, osVersion, computerName,
                computerID, activationKey, computerKey, trial, productName, majorVersion,
                minorVersion, null, null, null);
            return ret;
        }

        /// <summary>
        /// Only the install ID is encrypted, with the communication key; the other values are sent
        /// as given. Success depends on ParseResults alone, with no check that an install ID came
        /// back.
        /// </summary>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName,
            string computerID, string activationKey, string computerKey, bool trial, string productName, int majorVersion, int minorVersion, 
            string customData1, string customData2, string customData3)
        {
            bool ret = false;
            string results = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);

            try
            {
                var xinstallID = license.WebServiceUtils.BuildEncryptedArgs(installID, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (license.UseNetCoreServer(string.Empty))
                {
                    results = license.AnalyticsUpdateInstallEx(pdcUrl: license.DefaultWebServiceUrl, encryptedInstallID: xinstallID, softwareVersion: softwareVersion,  osVersion,  computerName,
                       computerID, activationKey, computerKey, trial, productName ,majorVersion,  minorVersion, customData1, customData2,  customData3 );                    
                }
                else
                {
                    var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                    results = server.AnalyticsUpdateInstallExAsync(QlmWebServiceUtils.soapExtension, xinstallID, softwareVersion,
                        osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion,
                        customData1, customData2, customData3).Result.response;
                }
            }
            catch (System.Net.WebException we)
            {
                results = ConstructErrorResponse(Resources.AnalyticsError, we);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(Resources.AnalyticsError, ex);
            }

            IAnalyticsInfo ai = new AnalyticsInfo();
            string info = string.Empty;
            if (ParseResults(results, ai, ref info))
            {
                installID = ai.InstallID;
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Sends only the encrypted install ID. The result is true whenever the reply parses
        /// without an error node.
        /// </summary>
        public bool UpdateLastAccessedDate(string installID)
        {
            bool ret = false;
            string results = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);

            try
            {
                var xinstallID = license.WebServiceUtils.BuildEncryptedArgs(installID, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (license.UseNetCoreServer(string.Empty))
                {
                    results = license.AnalyticsUpdateLastAccessedDate(pdcUrl: license.DefaultWebServiceUrl, encryptedInstallID: xinstallID);
                }
                else
                {
                    var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                    results = server.AnalyticsUpdateLastAccessedDateAsync(QlmWebServiceUtils.soapExtension, xinstallID).Result.response;
                }
            }
            catch (System.Net.WebException we)
            {
                results = ConstructErrorResponse(Resources.AnalyticsError, we);
            }
            catch (Exception ex)
            {
                results = ConstructErrorResponse(Resources.AnalyticsError, ex);
            }

            IAnalyticsInfo ai = new AnalyticsInfo();
            string info = string.Empty;
            if (ParseResults(results, ai, ref info))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// An empty or null installID returns false at once with an empty errorMessage and no
        /// server call. On a failed reply, errorMessage gets the combined message and error text
        /// that ParseResults builds.
        /// </summary>
        public bool RemoveInstall(string installID, out string errorMessage)
        {
            bool ret = false;
            string results = string.Empty;
            errorMessage = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);

            try
            {
                // This return happens inside the outer try but before any request, so nothing is
                // sent and errorMessage stays empty.
                if (string.IsNullOrEmpty(installID)) return false;
                try
                {
                    var xinstallID =
                        license.WebServiceUtils.BuildEncryptedArgs(installID, license.WebServiceUtils.CommunicationEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = license.AnalyticsRemoveInstall(pdcUrl: license.DefaultWebServiceUrl, xinstallID);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                        results = server.RemoveInstallAsync(QlmWebServiceUtils.soapExtension, xinstallID).Result.response;
                    }
                }
                catch (System.Net.WebException we)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, we);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, ex);
                }

                IAnalyticsInfo ai = new AnalyticsInfo();
                string info = string.Empty;
                if (ParseResults(results, ai, ref info))
                {
                    ret = true;
                }
                else
                {
                    errorMessage = info;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Returns null on any failure, with errorMessage set either from the parsed reply or from
        /// an exception. On success it returns the dataset built from the XML that the server sent
        /// along with its reply.
        /// </summary>
        public DataSet GetInstalls(string filter, out string errorMessage)
        {
            errorMessage = string.Empty;
            string xdataSet = string.Empty;
            DataSet dataSet = null;
            string results = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // ResolveEncryptionKey receives CommunicationEncryptionKey as its last
                    // argument here, where GetInstallsByDay and GetUsersPerDay pass
                    // AdminEncryptionKey. The key that comes back is then used to encrypt the
                    // filter.
                    var encryptedAnalyticsGetsUseAdminEncryptionKey = license.ResolveEncryptionKey(license.DefaultWebServiceUrl, "analytics", "analyticsGetsUseAdminEncryptionKey", license.CommunicationEncryptionKey);
                    var encFilter = license.WebServiceUtils.BuildEncryptedArgs(filter, encryptedAnalyticsGetsUseAdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = license.AnalyticsGetAllInstalls(pdcUrl: license.DefaultWebServiceUrl, encFilter, out xdataSet);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                        var request = new QlmAspService.AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, encFilter);
                        var result = server.AnalyticsGetAllInstallsAsync(request).Result;
                        results = result.response;
                        // The SOAP result carries two parts: the status reply, which goes to
                        // ParseResults, and the dataset XML, which is loaded only after that reply
                        // parses as a success.
                        xdataSet = result.dataSet;
                    }
                }
                catch (System.Net.WebException we)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, we);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, ex);
                }

                IAnalyticsInfo ai = new AnalyticsInfo();
                string info = string.Empty;
                if (ParseResults(results, ai, ref info))
                {
                    // Reached only when ParseResults returns true, so a reply with an error node
                    // never reaches the XML loader, even if dataset text came back with it.
                    dataSet = QlmXmlUtils.LoadDataSetFromXml(xdataSet);
                }
                else
                {
                    errorMessage = info;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return dataSet;
        }

        /// <summary>
        /// Works like GetInstalls, but the key is resolved with the admin key as its last argument,
        /// and dateField is sent unencrypted alongside the encrypted filter.
        /// </summary>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet dataSet = null;
            string xdataSet = string.Empty;
            string results = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    var encryptedAnalyticsGetsUseAdminEncryptionKey = license.ResolveEncryptionKey(license.DefaultWebServiceUrl, "analytics", "analyticsGetsUseAdminEncryptionKey", license.AdminEncryptionKey);

                    // This information is returned based on an Administrative PDC Key which must be set in the client software
                    var encfilter = license.WebServiceUtils.BuildEncryptedArgs(filter, encryptedAnalyticsGetsUseAdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = license.AnalyticsGetInstallsByDay(pdcUrl: license.DefaultWebServiceUrl, encfilter, dateField, out xdataSet);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                        var request = new QlmAspService.AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, encfilter, dateField);
                        var result = server.AnalyticsGetInstallsByDayAsync(request).Result;
                        xdataSet = result.dataSet;
                        results = result.response;
                    }
                }
                catch (System.Net.WebException we)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, we);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, ex);
                }

                IAnalyticsInfo ai = new AnalyticsInfo();
                string info = string.Empty;
                if (ParseResults(results, ai, ref info))
                {
                    dataSet = QlmXmlUtils.LoadDataSetFromXml(xdataSet);
                }
                else
                {
                    errorMessage = info;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return dataSet;
        }

        /// <summary>
        /// Same flow as GetInstallsByDay, with the per-day users request. The filter is encrypted
        /// with the resolved key and dateField is sent as given.
        /// </summary>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage)
        {
            errorMessage = string.Empty;
            DataSet dataSet = null;
            string xdataSet = string.Empty;
            string results = string.Empty;

            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);
            try
            {
                try
                {
                    var encryptedAnalyticsGetsUseAdminEncryptionKey = license.ResolveEncryptionKey(license.DefaultWebServiceUrl, "analytics", "analyticsGetsUseAdminEncryptionKey", license.AdminEncryptionKey);

                    // This information is returned based on an Administrative PDC Key which must be set in the client software
                    var encfilter = license.WebServiceUtils.BuildEncryptedArgs(filter, encryptedAnalyticsGetsUseAdminEncryptionKey, encryptionEncoding);
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = license.AnalyticsGetUsersPerDay(pdcUrl: license.DefaultWebServiceUrl, encfilter, dateField, out xdataSet);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                        var request = new QlmAspService.AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, encfilter, dateField);
                        var result = server.AnalyticsGetUsersPerDayAsync(request).Result;
                        xdataSet = result.dataSet;
                        results = result.response;
                    }
                }
                catch (System.Net.WebException we)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, we);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, ex);
                }

                IAnalyticsInfo ai = new AnalyticsInfo();
                string info = string.Empty;
                if (ParseResults(results, ai, ref info))
                {
                    dataSet = QlmXmlUtils.LoadDataSetFromXml(xdataSet);
                }
                else
                {
                    errorMessage = info;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return dataSet;
        }

        /// <summary>
        /// Like RemoveInstall, including the early false for an empty ID. The install ID is
        /// encrypted directly with WebServiceUtils.AdminEncryptionKey, with no ResolveEncryptionKey
        /// step.
        /// </summary>
        public bool DeleteInstall(string installID, out string errorMessage)
        {
            bool ret = false;
            string results = string.Empty;
            errorMessage = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);
            try
            {
                if (string.IsNullOrEmpty(installID)) return false;
                try
                {
                    // This function is run using the Admin key the PDC has.
                    var xinstallID =
                        license.WebServiceUtils.BuildEncryptedArgs(installID, license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);
                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = license.AnalyticsDeleteInstall(pdcUrl: license.DefaultWebServiceUrl, xinstallID);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                        results = server.AnalyticsDeleteInstallAsync(QlmWebServiceUtils.soapExtension, xinstallID).Result.response;
                    }
                }
                catch (System.Net.WebException we)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, we);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, ex);
                }

                IAnalyticsInfo ai = new AnalyticsInfo();
                string info = string.Empty;
                if (ParseResults(results, ai, ref info))
                {
                    ret = true;
                }
                else
                {
                    errorMessage = info;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Sends a single date, formatted with DateFormat in the invariant culture, so the text
        /// does not change with the machine's regional settings. The date is encrypted with the
        /// admin key.
        /// </summary>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage)
        {
            bool ret = false;
            string results = string.Empty;
            errorMessage = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);

            try
            {
                try
                {
                    // This function is run using the Admin key the PDC has.
                    var xinstalledDate = license.WebServiceUtils.BuildEncryptedArgs(installedDate.ToString(DateFormat, CultureInfo.InvariantCulture), license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        results = license.AnalyticsDeleteInstalls(pdcUrl: license.DefaultWebServiceUrl, xinstalledDate);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);
                        results = server.AnalyticsDeleteInstallsAsync(QlmWebServiceUtils.soapExtension, xinstalledDate).Result.response;
                    }
                }
                catch (System.Net.WebException we)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, we);
                }
                catch (Exception ex)
                {
                    results = ConstructErrorResponse(Resources.AnalyticsError, ex);
                }

                IAnalyticsInfo ai = new AnalyticsInfo();
                string info = string.Empty;
                if (ParseResults(results, ai, ref info))
                {
                    ret = true;
                }
                else
                {
                    errorMessage = info;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// Copies every field unchanged from the service type into the library's AnalyticsInfo. The
        /// only conversion is LicenseInfo, which goes through QlmLicense.ConvertAspLicenseInfo.
        /// </summary>
        private AnalyticsInfo ConvertAndDecrypt(QlmAspService.AnalyticsInfo analyticsInfo)
        {
            AnalyticsInfo ai = new AnalyticsInfo();
            ai.ActivationKey = analyticsInfo.ActivationKey;
            ai.ComputerID = analyticsInfo.ComputerID;
            ai.ComputerKey = analyticsInfo.ComputerKey;
            ai.ComputerName = analyticsInfo.ComputerName;
            ai.CustomData1 = analyticsInfo.CustomData1;
            ai.CustomData2 = analyticsInfo.CustomData2;
            ai.CustomData3 = analyticsInfo.CustomData3;
            ai.DaysInstalled = analyticsInfo.DaysInstalled;
            ai.IdleDays = analyticsInfo.IdleDays;
            ai.DaysUsed = analyticsInfo.DaysUsed;
            ai.ExpiryDate = analyticsInfo.ExpiryDate;
            ai.InstallDate = analyticsInfo.InstallDate;
            ai.InstallID = analyticsInfo.InstallID;
            ai.LastAccessedDate = analyticsInfo.LastAccessedDate;
            ai.UninstallDate = analyticsInfo.UninstallDate;
            ai.ErrorMessage = analyticsInfo.ErrorMessage;
            ai.InfoMessage = analyticsInfo.InfoMessage;
            ai.WarningMessage = analyticsInfo.WarningMessage;
            ai.SwVersion = analyticsInfo.SwVersion;
            ai.OsVersion = analyticsInfo.OsVersion;
            ai.MajorVersion = analyticsInfo.MajorVersion;
            ai.MinorVersion = analyticsInfo.MinorVersion;
            ai.LicenseInfo = QlmLicense.ConvertAspLicenseInfo(analyticsInfo.LicenseInfo);

            return ai;
        }

        /// <summary>
        /// Unlike the other calls, this one reads a structured object rather than an XML reply, so
        /// ParseResults and ConstructErrorResponse are not used. Exception text goes straight into
        /// errorMessage. The activation key is encrypted with the admin key, while computerID is
        /// sent as given.
        /// </summary>
        public bool AnalyticsGetInfo(string activationKey, string computerID, out AnalyticsInfo ai, out string errorMessage)
        {
            bool ret = false;
            // Assigned before any work is done, so callers always receive a non-null object, even
            // when the call fails.
            ai = new AnalyticsInfo();
            string results = string.Empty;
            errorMessage = string.Empty;
            license.CheckEnterpriseLicenseFromDebugger(license.DefaultWebServiceUrl);
            QlmAspService.AnalyticsInfo analyticsInfo = null;

            try
            {
                try
                {
                    // This function is run using the Admin key the PDC has.
                    var xactivationKey = license.WebServiceUtils.BuildEncryptedArgs(activationKey, license.WebServiceUtils.AdminEncryptionKey, encryptionEncoding);

                    if (license.UseNetCoreServer(string.Empty))
                    {
                        analyticsInfo = license.GetAnalyticsInfo(pdcUrl: license.DefaultWebServiceUrl, xactivationKey, computerID);
                    }
                    else
                    {
                        var server = license.CreateService(license.DefaultWebServiceUrl, license.GUID);

                        analyticsInfo = server.GetAnalyticsInfoAsync(QlmWebServiceUtils.soapExtension, xactivationKey, computerID).Result.ai;
                    }
                }
                catch (System.Net.WebException we)
                {
                    errorMessage = we.Message;
                }
                catch (Exception ex)
                {
                    errorMessage = ex.Message;
                }

                // A null value means either the call threw or the server returned nothing. In both
                // cases ret stays false, and errorMessage is empty unless an exception set it.
                if (analyticsInfo != null)
                {
                    ai = ConvertAndDecrypt(analyticsInfo);
                    // The server can report a failure inside the object itself. A non-empty
                    // ErrorMessage becomes the method's error, and the returned object still holds
                    // the copied fields.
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
        /// Returns false for a null or empty reply, for XML that fails to load, or when an error
        /// node is present; any other case returns true. The message parameter is reset first and
        /// then built from the nodes in the order they are read.
        /// </summary>
        public bool ParseResults(string results, IAnalyticsInfo analyticsInfo, ref string message)
        {
            bool ret = true;
            message = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(results))
                {
                    ret = false;
                    return ret;
                }
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null; // Prevent XXE attacks.
                xmldoc.LoadXml(results);

                // Only a root element named ZenvoTor is read. Any other well-formed XML
                // returns true with every field left untouched.
                XmlNode qlmobj = xmldoc.SelectSingleNode("ZenvoTor");
                if (qlmobj != null)
                {
                    XmlNode xnode = qlmobj.SelectSingleNode("result");
                    if (xnode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            // A result text of 50 characters or fewer is treated as an install ID.
                            // Longer text is kept only as the message.
                            if (xnode.InnerText.Length <= 50)
                            {
                                analyticsInfo.InstallID = xnode.InnerText;
                            }
                        }

                        message = xnode.InnerText;
                    }

                    xnode = qlmobj.SelectSingleNode("message");
                    if (xnode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.InfoMessage = xnode.InnerText;
                        }
                        message = xnode.InnerText;
                    }

                    xnode = qlmobj.SelectSingleNode("installid");
                    if (xnode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.InstallID = xnode.InnerText;
                        }
                    }

                    xnode = qlmobj.SelectSingleNode("warning");

                    if (xnode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.WarningMessage = xnode.InnerText;
                        }
                    }

                    // The error text is added after a space. For example, message "m" with error
                    // "e" gives "m e" and false; with neither result nor message present, the
                    // message becomes " e".
                    xnode = qlmobj.SelectSingleNode("error");
                    if (xnode != null)
                    {
                        message += " ";
                        message += xnode.InnerText;
                        ret = false;
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ErrorMessage = xnode.InnerText;
                        }
                    }

                    xnode = qlmobj.SelectSingleNode("pckey");
                    if (xnode != null)
                    {
                        if (analyticsInfo != null)
                        {
                            analyticsInfo.ComputerKey = xnode.InnerText;
                        }
                    }

                    // The expiry date is parsed with the same minute-level format as DateFormat. A
                    // parse failure, or a null analyticsInfo at this point, is swallowed by the
                    // empty catch and leaves ExpiryDate unchanged.
                    xnode = qlmobj.SelectSingleNode("expiryDate");
                    if (xnode != null)
                    {
                        try
                        {
                            string d = xnode.InnerText;
                            analyticsInfo.ExpiryDate = DateTime.ParseExact(d, "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                        }
                        catch 
                        { 
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The returned message carries the load or parse exception text, and ret becomes
                // false, so malformed replies fail in the same way as error nodes.
                message = string.Format("Error parsing results: {0}.", ex.Message, results);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// True only when the URL ends in .asmx in any letter case; for example, a URL ending in
        /// "Service.ASMX" gives true. A null URL throws.
        /// </summary>
        protected bool IsAspNet(string webServiceUrl)
        {
            return webServiceUrl.ToLower().EndsWith(".asmx");
        }


		/// <summary>
		/// Stores the install ID under the "IID" name through the license's cookie store and
		/// returns that store's result. If the store throws, the exception text is added to
		/// errorMsg and the method returns false.
		/// </summary>
		public bool WriteInstallID(string installID, out string errorMsg)
		{
			errorMsg = string.Empty;
			bool ret = false;
		
			try
			{
				 ret = license.StoreCookie(installID, "IID", 0, out _, out _, out errorMsg);
			}
			catch (Exception ex)
			{
				errorMsg += string.Format("Error setting the installID for user. Exception: {0}. ", ex.Message);
			}

			return ret;
		}

        /// <summary>
        /// Reads the "IID" and "InstallID" entry from the license's cookie store. The boolean from
        /// ReadCookie is not returned, so callers see a failed read only as an empty string or as
        /// text in errorMsg.
        /// </summary>
        public string ReadInstallID(out string errorMsg)
    	{
    		errorMsg = string.Empty;
    		string installID = string.Empty;
			bool ret = false;
    	
    		try
    		{
				ret = license.ReadCookie("IID", "InstallID", 0, out installID);
			}
    		catch (Exception ex)
    		{
    			errorMsg += string.Format("Error setting the installID for user. Exception: {0}. ", ex.Message);
    		}
    
    		return installID;
    	}

        /// <summary>
        /// On any platform other than Windows this returns an empty string without creating
        /// QlmHardware, so the hardware lookup runs only on Windows.
        /// </summary>
        public string GetOperatingSystem()
        {
            if(!OperatingSystem.IsWindows()) { return string.Empty; }
            QlmHardware qlmhardware = new QlmHardware();
            return qlmhardware.GetOperatingSystem();
        }

        /// <summary>
        /// This builds a reply in the same shape the server sends, so that transport failures go
        /// through ParseResults and come out as an "error" node with a false result.
        /// </summary>
        protected string ConstructErrorResponse(string message, Exception ex)
        {
            StringBuilder sb = new StringBuilder(128);
            sb.Append("<?xml version='1.0' encoding='UTF-8'?>");
            // The root must be ZenvoTor, because ParseResults reads nodes only under that root.
            // The error node then makes it return false.
            sb.Append("<ZenvoTor><error>");
            // AppendLine puts a line break between the resource text and the exception text, and
            // both end up in the error node's inner text.
            sb.AppendLine(message);
            // Escaping stops characters such as < or & in the exception text from making the reply
            // fail to load in ParseResults.
            sb.Append(System.Security.SecurityElement.Escape(ex.Message));
            sb.Append("</error></ZenvoTor>");
            string results = sb.ToString();
            return results;
        }
    }
}
