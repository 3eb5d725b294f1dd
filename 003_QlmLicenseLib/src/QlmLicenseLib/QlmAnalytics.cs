/*
 * Records software installations with a remote analytics service, and queries, updates and deletes
 * those records, using the license object held in qlmLicense for keys, codes and connection
 * settings. Each remote method first writes configuration from the license and then encrypts one
 * argument with a key derived from the license key. ServiceModeSelector then decides per call
 * whether the ASP service client or a freshly built QlmService proxy sends the request. Exceptions
 * from the request are caught, and in most methods they become an error answer from
 * ConstructErrorResponse, so server replies and local failures both go through ParseResults.
 * ParseResults fills an IAnalyticsInfo and a message from named child nodes, and each caller
 * builds its bool, dataset or errorMessage from that. Separate helpers store and read an install
 * ID locally and report the operating system name.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using QlmAspService; //Service Reference
using QlmLicenseLib.QlmWebService; //Web Service Reference

namespace QlmLicenseLib {
    /// <summary>
    /// QlmAnalytics class is used to add and remove installations.
    /// </summary>
    [ProgId("Bratelor.QlmAnalytics"), Guid("BF1CF9E9-1E58-4F52-A903-CD09966F73A0"), ComVisible(true), ToolboxItem(false)]
    public class QlmAnalytics : IQlmAnalytics {
        private const string DateTimeFormatString = "yyyy-MM-dd HH:mm";
        /// <summary>
        /// The license every method reads for its key, its code, its connection settings and its
        /// storage. It is set by one of the three constructors or by the QlmLicenseObject setter,
        /// and it is shared with any caller that passed the object in.
        /// </summary>
        private QlmLicense qlmLicense = null;
        /// <summary>
        /// Passed to every ValueEncryptor.Encrypt call in this class, so all encrypted arguments
        /// are turned into bytes with the same text encoding.
        /// </summary>
        protected Encoding encryptionEncoding = EncryptionEncodingProvider.GetEncoding();

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmAnalytics"/> class.
        /// </summary>
        public QlmAnalytics() : base() {
            // Leaves the web service URL, the communication key and the user GUID as
            // QlmLicense.Create sets them; they can be changed later through QlmLicenseObject.
            qlmLicense = QlmLicense.Create();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmAnalytics"/> class.
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <param name="communicationEncryptionKey">The encryption key.</param>
        /// <param name="guid">The USER GUID.</param>
        public QlmAnalytics(string webServiceUrl, string communicationEncryptionKey, string guid) : base() {
            // Sets the URL and the communication key as properties on the new license, while the
            // user GUID goes through LicenseGuidSetter instead.
            qlmLicense = QlmLicense.Create();
            qlmLicense.WebServiceUrl = webServiceUrl;
            qlmLicense.CommunicationEncryptionKey = communicationEncryptionKey;
            LicenseGuidSetter.SetUserGuid(qlmLicense, guid);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmAnalytics"/> class.
        /// </summary> 
        /// <param name="_license">The Qlm License</param>
        public QlmAnalytics(QlmLicense _license) : base() {
            // Keeps a reference to the caller's license, so later changes the caller makes to it
            // are seen by every following call here.
            this.qlmLicense = _license;
        }

        #region IQlmAnalytics

        /// <summary>
        /// Gets or sets the QlmLicense intialized in the constructor.  This is to be used
        /// by external Web Services/AspNet.  Not intended to be used by user applications.
        /// </summary>
        /// <value></value>
        public IQlmLicense QlmLicenseObject {
            get {
                try {
                    return qlmLicense;
                } catch {
                    return null;
                }
            }
            set {
                try {
                    // The as cast gives null when the value is an IQlmLicense that is not a
                    // QlmLicense, and that null replaces the current license.
                    qlmLicense = value as QlmLicense;
                } catch {
                }
            }
        }

        /// <summary>
        /// Adds an installation.  This method will be permanently deprecated.  Use
        /// AddInstallEx instead.
        /// </summary>
        /// <param name="softwareVersion">Software Version</param>
        /// <param name="osVersion">OS Version</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="trial">Trial Mode</param>
        /// <param name="productName">Product Name</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="installID">Install ID</param>
        /// <returns>True if the installation was succesfully added to the web service.</returns>
        public bool AddInstall(string softwareVersion, string osVersion,
            string computerName, string computerID,
            string activationKey, string computerKey,
            bool trial, string productName,
            int majorVersion, int minorVersion,
            ref string installID) {

            // Forwards to AddInstallEx with null for all three custom data fields, so both
            // overloads share one request and parse path.
            return AddInstallEx(softwareVersion, osVersion,
              computerName, computerID,
              activationKey, computerKey,
              trial, productName,
              majorVersion, minorVersion,
              null, null, null,
              ref installID);

        }

        /// <summary>
        /// Adds an installation.
        /// </summary>
        /// <param name="softwareVersion">Software Version</param>
        /// <param name="osVersion">OS Version</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="trial">Trial Mode</param>
        /// <param name="productName">Product Name</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="customData1">Installation Custom Data 1</param>
        /// <param name="customData2">Installation Custom Data 2</param>
        /// <param name="customData3">Installation Custom Data 3</param>
        /// <param name="installID">Unique installation identifier returned after a successful save to the database.  To read this value, you must pass by reference.</param>
        /// <returns>True if the installation was successfully saved.</returns>
        public bool AddInstallEx(string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial, string productName,
            int majorVersion, int minorVersion, string customData1, string customData2, string customData3,
            ref string installID) {

            string answer = string.Empty;
            bool returnValue = false;
            // Cleared before any work, so any failed add leaves installID empty rather than
            // holding a value from an earlier call.
            installID = string.Empty;

            // Writes configuration from the license before the request is built; the same step
            // opens every remote method in this class.
            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));
            try {
                // softwareVersion is the value encrypted here, using the license key and a key
                // from EncryptionKeyProvider. Both clients receive only this encrypted text, never
                // the plain version.
                string activationKeyLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), softwareVersion, EncryptionKeyProvider.GetKey(LicenseKeyReader.Read(qlmLicense)), encryptionEncoding);
                // The transport is chosen again on every call, so a change to the license settings
                // takes effect on the next request.
                if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                    answer = AspAnalyticsClient.AddInstallEx(qlmLicense, LicenseCodeReader.Read(qlmLicense), activationKeyLocal, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion,
                      customData1, customData2, customData3);
                } else {
                    // A new proxy is built for each call from the license code and the resolved
                    // configuration path; it is not reused between calls.
                    QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                    // GetResult unwraps the asynchronous call, and its response field holds the
                    // answer string that ParseResults reads.
                    answer = WebAnalyticsClient.GetResult(WebAnalyticsClient.AddInstallEx(ws, QlmWebServiceUtils.soapExtension, activationKeyLocal, osVersion, computerName, computerID, activationKey, computerKey, trial, productName, majorVersion, minorVersion,
                        customData1, customData2, customData3)).response;
                }
            } catch (WebException ex) {
                // WebException and other exceptions are handled the same way: each becomes an
                // error answer string, so the parse step below runs whether or not the request
                // succeeded.
                answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
            } catch (Exception ex) {
                answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string resultPKID = string.Empty;
            bool didParseResult = ParseResults(answer, analyticsInfo, ref resultPKID);
            // An add counts as successful only when parsing succeeds and a PKID was found. For
            // example, a reply that parses but carries no PKID node returns false with installID
            // still empty.
            if (didParseResult) {
                if (!StringChecks.IsNullOrEmpty(analyticsInfo.PKID)) {
                    installID = analyticsInfo.PKID;
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Updates an existing installation.  This method will be permanently deprecated.
        /// </summary>
        /// <param name="installID">Installataion ID</param>
        /// <param name="softwareVersion">Software Version</param>
        /// <param name="osVersion">OS Version</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="trial">Trial Mode</param>
        /// <param name="productName">Product Name</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <returns>True is installation is succesfully updated.</returns>
        public bool UpdateInstall(string installID, string softwareVersion, string osVersion,
            string computerName, string computerID,
            string activationKey, string computerKey,
            bool trial, string productName,
            int majorVersion, int minorVersion) {
            // Forwards with null custom data, just as AddInstall does for AddInstallEx.
            return UpdateInstallEx(installID, softwareVersion, osVersion,
              computerName, computerID,
              activationKey, computerKey,
              trial, productName,
              majorVersion, minorVersion,
              null, null, null);
        }

        /// <summary>
        /// Updates an existing installation.
        /// </summary>
        /// <param name="installID">Installataion ID</param>
        /// <param name="softwareVersion">Software Version</param>
        /// <param name="osVersion">OS Version</param>
        /// <param name="computerName">Computer Name</param>
        /// <param name="computerID">Computer ID</param>
        /// <param name="activationKey">Activation Key</param>
        /// <param name="computerKey">Computer Key</param>
        /// <param name="trial">Trial Mode</param>
        /// <param name="productName">Product Name</param>
        /// <param name="majorVersion">Major Version</param>
        /// <param name="minorVersion">Minor Version</param>
        /// <param name="customData1">Installation Custom Data 1</param>
        /// <param name="customData2">Installation Custom Data 2</param>
        /// <param name="customData3">Installation Custom Data 3</param>
        /// <returns>True is installation is succesfully updated.</returns>
        public bool UpdateInstallEx(string installID, string softwareVersion, string osVersion, string computerName, string computerID,
            string activationKey, string computerKey, bool trial, string productName,
            int majorVersion, int minorVersion, string customData1, string customData2, string customData3) {

            bool returnValue = false;
            string answer = string.Empty;
            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                // Unlike the add, here the install ID is the encrypted argument, while
                // softwareVersion and the other fields go to the service as plain text.
                string installIDLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), installID, EncryptionKeyProvider.GetKey(LicenseKeyReader.Read(qlmLicense)), encryptionEncoding);
                if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                    answer = AspAnalyticsClient.UpdateInstallEx(qlmLicense, LicenseCodeReader.Read(qlmLicense), installIDLocal, softwareVersion, osVersion,
                        computerName, computerID,
                        activationKey, computerKey,
                        trial, productName,
                        majorVersion, minorVersion,
                        customData1, customData2, customData3);
                } else {
                    QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                    answer = WebAnalyticsClient.GetResult(WebAnalyticsClient.UpdateInstallEx(ws, QlmWebServiceUtils.soapExtension, installIDLocal, softwareVersion, osVersion,
                                    computerName, computerID,
                                    activationKey, computerKey,
                                    trial, productName,
                                    majorVersion, minorVersion,
                                    customData1, customData2, customData3)).response;
                }
            } catch (WebException ex) {
                answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
            } catch (Exception ex) {
                answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string resultPKID = string.Empty;
            bool didParseResult = ParseResults(answer, analyticsInfo, ref resultPKID);
            // Success rests on the parse alone; no PKID is needed, unlike AddInstallEx.
            if (didParseResult) {
                installID = analyticsInfo.PKID;
                returnValue = true;
            }

            return returnValue;
        }


        /// <summary>
        /// Updates the last accessed date for an existing installation.
        /// </summary>
        /// <param name="installID">The installation ID</param>
        /// <returns>True if the installation record is successfully updated.</returns>
        public bool UpdateLastAccessedDate(string installID) {
            bool returnValue = false;
            string answer = string.Empty;
            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                // Only the encrypted install ID is sent; the service is asked to stamp the access
                // date itself.
                string installIDLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), installID, EncryptionKeyProvider.GetKey(LicenseKeyReader.Read(qlmLicense)), encryptionEncoding);
                if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                    answer = AspAnalyticsClient.UpdateLastAccessedDate(qlmLicense, LicenseCodeReader.Read(qlmLicense), installIDLocal);
                } else {
                    QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                    answer = WebAnalyticsClient.GetResult(WebAnalyticsClient.UpdateLastAccessedDate(ws, QlmWebServiceUtils.soapExtension, installIDLocal)).response;
                }
            } catch (WebException ex) {
                answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
            } catch (Exception ex) {
                answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
            }

            IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
            string resultPKID = string.Empty;
            // The true && and true.Equals forms do not change the value, so success is exactly
            // ParseResults' return value.
            bool didParseResult = true && ParseResults(answer, analyticsInfo, ref resultPKID);
            if (true.Equals(didParseResult)) {
                returnValue = true;
            }

            return returnValue;
        }

        #region Management

        /// <summary>
        /// Removes an installation.
        /// </summary>
        /// <param name="installID">Installataion ID</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns>True if the installation was successfully removed.</returns>
        public bool RemoveInstall(string installID, out string errorMessage) {
            bool returnValue = false;
            string answer = string.Empty;
            errorMessage = string.Empty;
            // Writes configuration even when installID is empty and no request follows.
            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                // The request is made only when installID has text. A null or empty ID returns
                // false with an empty errorMessage and sends nothing.
                if (false.Equals(StringChecks.IsNullOrEmpty(installID))) {

                    try {
                        string installIDLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), installID, EncryptionKeyProvider.GetKey(LicenseKeyReader.Read(qlmLicense)), encryptionEncoding);
                        if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                            answer = AspAnalyticsClient.RemoveInstall(qlmLicense, LicenseCodeReader.Read(qlmLicense), installIDLocal);
                        } else {
                            QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                            answer = WebAnalyticsClient.GetResult(WebAnalyticsClient.RemoveInstall(ws, QlmWebServiceUtils.soapExtension, installIDLocal)).response;
                        }
                    } catch (WebException ex) {
                        answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                    } catch (Exception ex) {
                        answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                    }

                    IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                    string resultPKID = string.Empty;
                    bool didParseResult = ParseResults(answer, analyticsInfo, ref resultPKID);
                    if (true.Equals(didParseResult)) {
                        returnValue = true;
                    } else {
                        // On failure, the parser's message, which collects any error text from the
                        // answer, becomes the caller's errorMessage.
                        errorMessage = resultPKID;
                    }

                }
            } catch (Exception ex) {
                // The outer catch turns anything thrown outside the inner request block into
                // errorMessage, so the method returns false instead of throwing.
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Gets all installations as a dataset.
        /// </summary>
        /// <param name="filter">
        /// Filter expression.  Leave empty for no filtering.  Use
        /// filter expressions as you would in a where clause of a sql statement.
        /// </param>
        /// <param name="errorMessage">Error message if resulting dataset is null.</param>
        /// <returns>A dataset of analytics records.</returns>        
        public DataSet GetInstalls(string filter, out string errorMessage) {
            string answer = string.Empty;
            DataSet dataSet = null;
            errorMessage = string.Empty;

            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                // Despite its name, this receives the dataset XML from either client, through the
                // ASP ref argument or through response.dataSet, and it is converted only after a
                // successful parse.
                string filterLocal = string.Empty;

                try {
                    // The filter key comes from AnalyticsKeyResolver, given two resource strings
                    // and the installs key setting read from the license. The two per-day queries
                    // call the same resolver with their own resource strings and the daily key
                    // setting.
                    string encryptionKey = AnalyticsKeyResolver.GetKey(qlmLicense, LicenseCodeReader.Read(qlmLicense), ResourceStringLookup.Get(29988), ResourceStringLookup.Get(29389),
                        LicenseSettingReader.ReadInstallsKey(qlmLicense));
                    // The filter expression is encrypted with that query key, not with
                    // EncryptionKeyProvider, before it leaves the process.
                    string filterEncrypted = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), filter, encryptionKey, encryptionEncoding);
                    if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                        answer = AspAnalyticsClient.GetAllInstalls(qlmLicense, LicenseCodeReader.Read(qlmLicense), filterEncrypted,
                            ref filterLocal);
                    } else {
                        QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                        AnalyticsGetAllInstallsRequest payload = new AnalyticsGetAllInstallsRequest(QlmWebServiceUtils.soapExtension, filterEncrypted);
                        AnalyticsGetAllInstallsResponse response = WebAnalyticsClient.GetResult(WebAnalyticsClient.GetAllInstalls(ws, payload));
                        answer = response.response;
                        filterLocal = response.dataSet;
                    }
                } catch (WebException ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                } catch (Exception ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                }
                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string resultPKID = string.Empty;
                if (true.Equals(ParseResults(answer, analyticsInfo, ref resultPKID))) {
                    // A dataset is built only when the answer parses as a success. Otherwise the
                    // method returns null and errorMessage explains why.
                    dataSet = DataSetConverter.FromXml(filterLocal);
                } else {
                    errorMessage = resultPKID;
                }
            } catch (Exception ex) {
                // Covers exceptions from DataSetConverter.FromXml too, such as dataset text that
                // cannot be read, returning null with the description.
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return dataSet;
        }

        /// <summary>
        /// Gets all installations by day as a dataset.
        /// </summary>
        /// <param name="filter">
        /// Filter expression.  Leave empty for no filtering.  Use
        /// filter expressions as you would in a where clause of a sql statement.
        /// </param>
        /// <param name="dateField">Date field.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns>A dataset of analytics records.</returns>
        public DataSet GetInstallsByDay(string filter, string dateField, out string errorMessage) {
            string answer = string.Empty;
            DataSet dataSet = null;
            errorMessage = string.Empty;

            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                string filterLocal = string.Empty;

                try {
                    // Uses its own pair of resource strings with the daily key setting, so the
                    // filter is encrypted under a different key than in GetInstalls.
                    string encryptionKey = AnalyticsKeyResolver.GetKey(qlmLicense, LicenseCodeReader.Read(qlmLicense), ResourceStringLookup.Get(29000), ResourceStringLookup.Get(28981),
                        LicenseSettingReader.ReadDailyKey(qlmLicense));
                    string filterEncrypted = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), filter, encryptionKey, encryptionEncoding);
                    if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                        // dateField is sent as plain text; only the filter is encrypted.
                        answer = AspAnalyticsClient.GetInstallsByDay(qlmLicense, LicenseCodeReader.Read(qlmLicense), filterEncrypted, dateField,
                            ref filterLocal);
                    } else {
                        QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                        AnalyticsGetInstallsByDayRequest requestPacket = new AnalyticsGetInstallsByDayRequest(QlmWebServiceUtils.soapExtension, filterEncrypted,
                            dateField);
                        AnalyticsGetInstallsByDayResponse response = WebAnalyticsClient.GetResult(WebAnalyticsClient.GetInstallsByDay(ws, requestPacket));
                        answer = response.response;
                        filterLocal = response.dataSet;
                    }
                } catch (WebException ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                } catch (Exception ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                }
                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string resultPKID = string.Empty;
                if (true.Equals(ParseResults(answer, analyticsInfo, ref resultPKID))) {
                    // As in GetInstalls, the dataset XML is read only after ParseResults reports
                    // success.
                    dataSet = DataSetConverter.FromXml(filterLocal);
                } else {
                    errorMessage = resultPKID;
                }
            } catch (Exception ex) {
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return dataSet;
        }

        /// <summary>
        /// Gets the users by day as a dataset.
        /// </summary>
        /// <param name="filter">
        /// Filter expression.  Leave empty for no filtering.  Use
        /// filter expressions as you would in a where clause of a sql statement.
        /// </param>
        /// <param name="dateField">Date field.</param>
        /// <param name="errorMessage">Error message if dataset is null.</param>
        /// <returns>A dataset of computer IDs per day.</returns>
        public DataSet GetUsersPerDay(string filter, string dateField, out string errorMessage) {
            string answer = string.Empty;
            DataSet dataSet = null;
            errorMessage = string.Empty;

            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                string filterLocal = string.Empty;

                try {
                    // Same shape as GetInstallsByDay, but with another resource pair passed to the
                    // key resolver.
                    string encryptionKey = AnalyticsKeyResolver.GetKey(qlmLicense, LicenseCodeReader.Read(qlmLicense), ResourceStringLookup.Get(28594), ResourceStringLookup.Get(28484),
                        LicenseSettingReader.ReadDailyKey(qlmLicense));
                    string filterEncrypted = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), filter, encryptionKey, encryptionEncoding);
                    if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                        // The ASP client fills filterLocal through its ref argument, while the web
                        // client path below copies it from response.dataSet.
                        answer = AspAnalyticsClient.GetUsersPerDay(qlmLicense, LicenseCodeReader.Read(qlmLicense), filterEncrypted, dateField,
                            ref filterLocal);
                    } else {
                        QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                        AnalyticsGetUsersPerDayRequest requestPacket = new AnalyticsGetUsersPerDayRequest(QlmWebServiceUtils.soapExtension, filterEncrypted,
                            dateField);
                        AnalyticsGetUsersPerDayResponse response = WebAnalyticsClient.GetResult(WebAnalyticsClient.GetUsersPerDay(ws, requestPacket));
                        answer = response.response;
                        filterLocal = response.dataSet;
                    }
                } catch (WebException ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                } catch (Exception ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                }
                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string resultPKID = string.Empty;
                if (true.Equals(ParseResults(answer, analyticsInfo, ref resultPKID))) {
                    // The returned dataset holds what the service sent back for the per-day query,
                    // converted from XML by DataSetConverter.
                    dataSet = DataSetConverter.FromXml(filterLocal);
                } else {
                    errorMessage = resultPKID;
                }
            } catch (Exception ex) {
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return dataSet;
        }

        /// <summary>
        /// Deletes an installation.
        /// </summary>
        /// <param name="installID">The installation ID.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns>True if the installation record is successfully deleted.</returns>
        public bool DeleteInstall(string installID, out string errorMessage) {
            bool returnValue = false;
            string answer = string.Empty;
            errorMessage = string.Empty;
            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                // As in RemoveInstall, a null or empty install ID skips the request and returns
                // false with no error text.
                if (false.Equals(StringChecks.IsNullOrEmpty(installID))) {

                    try {
                        // The ID is encrypted with EncryptionKeyProvider2, not the
                        // EncryptionKeyProvider used by RemoveInstall and by the add and update
                        // calls.
                        string installIDLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), installID,
                            EncryptionKeyProvider2.GetKey(LicenseKeyReader.Read(qlmLicense)), encryptionEncoding);
                        if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                            answer = AspAnalyticsClient.DeleteInstall(qlmLicense, LicenseCodeReader.Read(qlmLicense), installIDLocal);
                        } else {
                            QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                            answer = WebAnalyticsClient.GetResult(WebAnalyticsClient.DeleteInstall(ws, QlmWebServiceUtils.soapExtension, installIDLocal)).response;
                        }
                    } catch (WebException ex) {
                        answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                    } catch (Exception ex) {
                        answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                    }

                    IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                    string resultPKID = string.Empty;
                    if (true.Equals(ParseResults(answer, analyticsInfo, ref resultPKID))) {
                        returnValue = true;
                    } else {
                        errorMessage = resultPKID;
                    }

                }
            } catch (Exception ex) {
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Deletes installations.
        /// </summary>
        /// <param name="installedDate">The installation date.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns>True if the installation records are successfully deleted.</returns>
        public bool DeleteInstalls(DateTime installedDate, out string errorMessage) {
            bool returnValue = false;
            string answer = string.Empty;
            errorMessage = string.Empty;
            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            try {
                try {
                    // The date, not an ID, is the encrypted value: it is formatted with a resource
                    // format string and the culture from CultureProvider, then encrypted with
                    // EncryptionKeyProvider2. No empty check applies, so every call sends a
                    // request.
                    string installIDLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense),
                        installedDate.ToString(ResourceStringLookup.Get(28118), CultureProvider.GetCulture()), EncryptionKeyProvider2.GetKey(LicenseKeyReader.Read(qlmLicense)),
                        encryptionEncoding);
                    if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                        answer = AspAnalyticsClient.DeleteInstalls(qlmLicense, LicenseCodeReader.Read(qlmLicense), installIDLocal);
                    } else {
                        QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                        answer = WebAnalyticsClient.GetResult(WebAnalyticsClient.DeleteInstalls(ws, QlmWebServiceUtils.soapExtension, installIDLocal)).response;
                    }
                } catch (WebException ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                } catch (Exception ex) {
                    answer = ConstructErrorResponse(ErrorContextProvider.GetContext(), ex);
                }

                IAnalyticsInfo analyticsInfo = new AnalyticsInfo();
                string resultPKID = string.Empty;
                // Success or failure is taken from the parse just as in DeleteInstall, and the
                // parser's message becomes errorMessage on failure.
                if (true.Equals(ParseResults(answer, analyticsInfo, ref resultPKID))) {
                    returnValue = true;
                } else {
                    errorMessage = resultPKID;
                }

            } catch (Exception ex) {
                errorMessage = ExceptionDescriber.Describe(ex);
            }
            return returnValue;
        }


        /// <summary>
        /// Gets the analytic info.
        /// </summary>
        /// <param name="ws">The ws.</param>
        /// <returns>Returns an instance of AnalyticsInfo.</returns>
        private AnalyticsInfo ParseAnalyticsInfo(QlmAspService.AnalyticsInfo ws) {
            // Copies each field from the service's record type into this library's AnalyticsInfo,
            // so callers never handle the service reference type.
            AnalyticsInfo ai = new AnalyticsInfo();
            ai.PKID = ws.PKID;
            ai.ActivationKey = ws.ActivationKey;
            ai.ComputerKey = ws.ComputerKey;
            ai.ComputerID = ws.ComputerID;
            ai.ComputerName = ws.ComputerName;
            ai.SoftwareVersion = ws.SoftwareVersion;
            ai.OSVersion = ws.OSVersion;
            ai.ProductName = ws.ProductName;
            ai.MajorVersion = ws.MajorVersion;
            ai.MinorVersion = ws.MinorVersion;
            ai.CustomData1 = ws.CustomData1;
            ai.CustomData2 = ws.CustomData2;
            ai.CustomData3 = ws.CustomData3;
            ai.InstallDate = ws.InstallDate;
            ai.LastAccessedDate = ws.LastAccessedDate;
            ai.UninstallDate = ws.UninstallDate;
            ai.ProductID = ws.ProductID;
            ai.Registered = ws.Registered;
            ai.Email = ws.Email;
            ai.ErrorMessage = ws.ErrorMessage;
            // Trial passes through Convert.ToBoolean; a value it cannot convert throws, and
            // AnalyticsGetInfo's outer catch turns that into errorMessage.
            ai.Trial = Convert.ToBoolean(ws.Trial);
            return ai;
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <param name="ai">Analytics info.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public bool AnalyticsGetInfo(string activationKey,
            string computerID,
            out AnalyticsInfo ai,
            out string errorMessage) {
            bool returnValue = false;
            errorMessage = string.Empty;

            ConfigWriter.Write(qlmLicense, LicenseCodeReader.Read(qlmLicense));

            // Set before any work, so the out value is never null, even when the method fails.
            ai = new AnalyticsInfo();

            try {
                string answer = string.Empty;
                QlmAspService.AnalyticsInfo remoteInfo = null;

                try {
                    // The activation key is encrypted with EncryptionKeyProvider2, while
                    // computerID is sent as plain text.
                    string activationKeyLocal = ValueEncryptor.Encrypt(LicenseKeyReader.Read(qlmLicense), activationKey,
                        EncryptionKeyProvider2.GetKey(LicenseKeyReader.Read(qlmLicense)), encryptionEncoding);
                    if (ServiceModeSelector.UseAspService(qlmLicense, string.Empty)) {
                        // This call returns a record object rather than an answer string, so
                        // ParseResults is not used here.
                        remoteInfo = AspAnalyticsClient.GetInfo(qlmLicense, LicenseCodeReader.Read(qlmLicense), activationKeyLocal, computerID);
                    } else {
                        QlmService ws = QlmServiceFactory.Create(qlmLicense, LicenseCodeReader.Read(qlmLicense), ConfigPathResolver.Resolve(qlmLicense));
                        remoteInfo = WebAnalyticsClient.GetResult(WebAnalyticsClient.GetInfo(ws, QlmWebServiceUtils.soapExtension, activationKeyLocal, computerID)).ai;
                    }
                } catch (WebException ex) {
                    // Without an answer string to parse, request errors go straight into
                    // errorMessage, remoteInfo stays null, and the method returns false.
                    errorMessage = ExceptionDescriber.Describe(ex);
                } catch (Exception ex) {
                    errorMessage = ExceptionDescriber.Describe(ex);
                }

                if (remoteInfo != null) {

                    ai = ParseAnalyticsInfo(remoteInfo);

                    // A record comes back even when the server reports a problem, so success also
                    // requires an empty ErrorMessage on it.
                    if (!StringChecks.IsNullOrEmpty(ai.ErrorMessage)) {
                        errorMessage = ai.ErrorMessage;
                    } else {
                        returnValue = true;
                    }

                }

            } catch (Exception ex) {
                errorMessage = ExceptionDescriber.Describe(ex);
            }

            return returnValue;
        }
        #endregion

        /// <summary>
        /// Parses the results.
        /// </summary>
        /// <param name="results">The results in xml.</param>
        /// <param name="analyticsInfo">Analytics info.</param>
        /// <param name="message">Error message.</param>
        /// <returns>True if the results are parsed... the final result is in the Error Message field.</returns>
        public bool ParseResults(string results,
            IAnalyticsInfo analyticsInfo,
            ref string message) {

            // Starts as success, and only an empty input, an error node or an exception turns it
            // to false.
            bool returnValue = true;
            message = string.Empty;

            try {
                // A null or empty answer returns false and leaves message empty.
                if (StringChecks.IsNullOrEmpty(results)) {
                    returnValue = false;
                    return returnValue;
                }
                XmlDocument xmlResults = XmlDocumentFactory.Create();
                XmlDocumentSetup.SetResolver(xmlResults, null);
                // Malformed text throws here and is caught below, giving false and a message that
                // includes the raw answer.
                XmlAttributeAdder.LoadXml(xmlResults, results);
                XmlNode nrjUtilities = XmlChildSelector.SelectSingleNode(xmlResults, ResourceStringLookup.Get(27948));

                // A well-formed answer without this root child returns true with nothing filled in
                // and an empty message.
                if (nrjUtilities != null) {
                    if (XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27330)) != null) {
                        if (analyticsInfo != null) {
                            // The first node's text becomes PKID only when it has at most 50
                            // characters, but it always becomes the message. For example, 60
                            // characters of text reach message while PKID stays unset.
                            if (TextLength.Get(NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27330)))) <= 50) {
                                analyticsInfo.PKID = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27330)));
                            }
                        }
                        message = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27330)));
                    }
                    if (XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27355)) != null) {
                        if (analyticsInfo != null) {
                            analyticsInfo.Result = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27355)));
                        }
                        // A result node replaces any message taken from the first node.
                        message = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27355)));
                    }
                    if (XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27347)) != null) {
                        if (analyticsInfo != null) {
                            // This node's text overwrites PKID with no length limit, so it takes
                            // priority over the first node.
                            analyticsInfo.PKID = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27347)));
                        }
                    }

                    // false.Equals(false.Equals(x)) is just x, so Status is set only when the node
                    // exists and analyticsInfo is not null.
                    if (false.Equals(false.Equals(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27365)) != null && analyticsInfo != null))) {
                        analyticsInfo.Status = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27365)));
                    }
                    // The error node is the only node that makes the parse fail. Its text is
                    // appended after the earlier message with a resource separator between them,
                    // and it is also copied to ErrorMessage.
                    if (XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27389)) != null) {
                        message = StringJoiner.Concat(message, ResourceStringLookup.Get(27265));
                        message = StringJoiner.Concat(message, NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27389))));
                        returnValue = false;
                        if (analyticsInfo != null) {
                            analyticsInfo.ErrorMessage = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27389)));
                        }
                    }
                    // The same double negation as above: ServerVersion is set only when the node
                    // exists and analyticsInfo is not null.
                    if (false.Equals(false.Equals(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27193)) != null && analyticsInfo != null))) {
                        analyticsInfo.ServerVersion = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(27193)));
                    }
                    if (XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(25605)) != null) {
                        // If the server time is not in the expected exact format, the error is
                        // ignored and ServerDateTime keeps its previous value, so the parse still
                        // succeeds.
                        try {
                            string eulaText = NodeTextReader.GetInnerText(XmlChildSelector.SelectSingleNode(nrjUtilities, ResourceStringLookup.Get(25605)));
                            analyticsInfo.ServerDateTime = DateParser.ParseExact(eulaText, ResourceStringLookup.Get(25630), CultureProvider.GetCulture());
                        } catch {
                        }
                    }
                }
            } catch (Exception ex) {
                returnValue = false;
                // On any exception the message combines a resource format string, the exception
                // description and the raw answer, so the caller can see what failed to parse.
                message = MessageFormatter.Format(ResourceStringLookup.Get(25641), ExceptionDescriber.Describe(ex), results);
            }

            return returnValue;
        }

        /// <summary>
        /// Determines whether the url is a web service url
        /// </summary>
        /// <param name="webServiceUrl">The web service URL.</param>
        /// <returns>
        /// 	<c>true</c> if url is an ASP.NET url; otherwise, <c>false</c>.
        /// </returns>
        protected bool IsAspNet(string webServiceUrl) {
            // The server URL is resolved from the given URL and tested for a fixed suffix from the
            // resources.
            return StringEndsWith.EndsWith(ServerUrlResolver.Resolve(webServiceUrl), ResourceStringLookup.Get(40543));
        }

        /// <summary>
        /// Writes the install ID.
        /// </summary>
        /// <returns>True if the installation ID is successfully written.</returns>
        public bool WriteInstallID(string installID, out string errorMsg) {
            bool result = false;
            errorMsg = string.Empty;

            try {
                bool deleted = false, written = false;
                // The deleted and written flags that LicenseStorage returns are not examined;
                // success is WriteValue's return value, and any storage error text arrives through
                // errorMsg.
                result = LicenseStorage.WriteValue(qlmLicense, installID, ResourceStringLookup.Get(40474),
                    RegistryValueKind.Unknown, ref deleted, ref written, ref errorMsg);
            } catch (Exception ex) {
                // Appends the exception to whatever errorMsg WriteValue may already have set, so
                // both texts are kept.
                errorMsg = StringJoiner.Concat(errorMsg, StringFormatter2.Format(ResourceStringLookup.Get(40483), ExceptionDescriber.Describe(ex)));
            }
            return result;
        }

        /// <summary>
        /// Reads the install ID.
        /// </summary>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns></returns>
        public string ReadInstallID(out string errorMsg) {
            errorMsg = string.Empty;
            string answer = string.Empty;

            bool result = false;
            try {
                // Reads from the license storage using a name pair from the resources and the
                // default application registry key kind.
                result = LicenseStorage.ReadValue(qlmLicense, ResourceStringLookup.Get(40859), ResourceStringLookup.Get(40883), ApplicationRegistryKeyKind.Default, ref answer);
            } catch (Exception ex) {
                errorMsg = StringJoiner.Concat(errorMsg, StringFormatter2.Format(ResourceStringLookup.Get(40773), ExceptionDescriber.Describe(ex)));
            }

            // An empty string is returned when the read throws, or when ReadValue does not fill
            // answer. errorMsg is set only in the exception case.
            return answer;
        }

        /// <summary>
        /// Gets the operating system version string for example, Microsoft Windows 7.
        /// </summary>
        /// <returns></returns>
        public string GetOperatingSystem() {
            string answer = string.Empty;

            // Without administrator rights this returns an empty string and never reads hardware;
            // only administrators get the name from QlmHardware.
            if (!AdminChecker.IsAdministrator()) {
                answer = string.Empty;
            } else {
                QlmHardware qlmHardware = HardwareProvider.GetHardware();
                answer = OperatingSystemReader.GetName(qlmHardware);
            }

            return answer;
        }

        /// <summary>
        /// Constructs the error response.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="ex">The exception.</param>
        /// <returns></returns>
        protected string ConstructErrorResponse(string message, Exception ex) {
            // Builds the error answer from an opening resource string, a second resource string,
            // the context message, the exception description and a closing resource string, in
            // that order. ParseResults then reads this string as it would a server reply, and the
            // 128-character capacity grows as needed.
            StringBuilder sb = new StringBuilder(128);
            sb.Append(ResourceStringLookup.Get(40104));
            sb.Append(ResourceStringLookup.Get(40705));
            StringBuilderFormatter.Append(sb, message);
            sb.Append(ExceptionDescriber.Describe(ex));
            sb.Append(ResourceStringLookup.Get(40162));
            return sb.ToString();

        }

        #endregion
    }
}
