using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Net;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Security.Cryptography;
using QLM.Internal;
using System.Data.OleDb;
using QRCoder;

using QlmLicenseLib.QlmWebService;
using QlmWebService;
using QlmWebService.Model.SOAP;
using QlmWebService.Common;
using QlmWebService.Utils;

using Helper;

using VelsaTo;

using Newtonsoft.Json.Linq;
using System.Xml.Linq;

using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib{
    /// <summary>
    /// Summary description for QlmLicense.
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        internal bool ValidateLocalLicense(string webServiceUrl, bool throwException, out string errorMessage)
        {
            bool retVal = true;
            errorMessage = string.Empty;

            // Outside a debugger environment no check runs and the method returns true with an
            // empty error message.
            if (IsDebuggerEnvironment() == true)
            {
                QLM.Internal.LicenseCheck licenseCheck = new QLM.Internal.LicenseCheck();

                // When an SDK licence string has been supplied it is checked by
                // ValidateSdkLicense, and the enterprise-feature branch below is skipped.
                if (string.IsNullOrEmpty(sdkLicense) == true)
                {
                    if (licenseCheck.ValidateLicense(ref errorMessage) == true)
                    {
                        // A locally valid licence still fails here unless it carries the
                        // enterprise feature.
                        retVal = licenseCheck.HasEnterpriseFeature();
                        if (retVal == false)
                        {
                            // The resolved key and the computer ID are appended so the logged
                            // message names the exact licence and machine.
                            errorMessage = errorMessage + string.Format(" | {0} = {1}", licenseCheck.ResolvedKey, QLM.Internal.LicenseCheck.GetComputerID());

                            LogEvent((int)EventLogEntryType.Error, 505, Resources.abwt, errorMessage);

                            // With throwException false the failure is reported only through the
                            // log, the error response and the return value.
                            if (throwException == true)
                            {
                                throw new QlmExceptionDebugger(errorMessage);
                            }

                            ConstructErrorResponse(errorMessage, null, webServiceUrl);
                        }
                        else
                        {
                            LogEvent((int)EventLogEntryType.Information, 510, Resources.abwt, Resources.abwz);
                        }
                    }
                    else
                    {
                        // With no resolved key there is nothing to quote, so the message is the
                        // plain resource text without key or computer ID.
                        if (string.IsNullOrEmpty(licenseCheck.ResolvedKey) == true)
                        {
                            errorMessage = string.Format(Resources.abwz);
                        }
                        else
                        {
                            errorMessage = string.Format(Resources.abxa, licenseCheck.ResolvedKey, QLM.Internal.LicenseCheck.GetComputerID(), errorMessage);
                        }

                        LogEvent((int)EventLogEntryType.Error, 515, Resources.abwt, errorMessage);
                        retVal = false;

                        if (throwException == true)
                        {
                            throw new QlmExceptionDebugger(errorMessage);
                        }

                        ConstructErrorResponse(errorMessage, null, webServiceUrl);
                    }
                }
                else
                {
                    ValidateSdkLicense(licenseCheck, ref errorMessage);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Validates the Associated interop assembly
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidateIntegrity(ref string errorMsg)
        {
            return ValidateFile(ref errorMsg);
        }

        /// <summary>
        /// Validates the signature of the executing assembly
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public bool ValidateFile(ref string errorMsg)
        {
            // The embedded-signature check runs only when verifyTrust is set and this test passes.
            // Every other path returns true.
            bool issigned = Holder146.vkk(Holder145.vki());
            if (verifyTrust && issigned)
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                if (assembly != null)
                {
                    // Location can be empty, for example for an assembly loaded from bytes or
                    // published as a single file. In that case nothing is verified and the method
                    // still returns true.
                    if (!string.IsNullOrEmpty(assembly.Location))
                    {
                        LogEvent((int)EventLogEntryType.Information, 655, Resources.abww, string.Format(Resources.abxb, assembly.Location));
                        return Security.WinTrust.WinVerifyTrust.VerifyEmbeddedSignature(assembly.Location, verifyTrust, ref errorMsg);
                    }
                }
                LogEvent((int)EventLogEntryType.Information, 650, Resources.abww, string.Format(Resources.abxc));
            }
            else
            {
                LogEvent((int)EventLogEntryType.Information, 645, Resources.abww, string.Format(Resources.abxd));
            }
            return true;
        }

        /// <summary>
        /// Validates a file with a password
        /// </summary>
        /// <param name="file">The file to validate</param>
        /// <param name="password">The password that was used to seccure the file</param>
        /// <returns>0 on success</returns>
        public uint ValidateFile(string file, string password)
        {
            return 0;
        }

        internal static bool HasAnyFlag(int nVal1, int nVal2)
        {
            // True when the bits of one value are a subset of the other's. For example, 4 and 6
            // give 4 & 6 = 4, which equals the first value, so the result is true. 5 and 6 give 4,
            // which matches neither, so it is false. A zero in either argument always gives true.
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }

            return false;
        }
        #region datetime members

        private bool IsDateValid(DateTime dt)
        {
            if (dt != DateTime.MinValue && dt != dtMin)
            {
                //this is an initialized datetime variable.
                return false;
            }
            return true;
        }
        #endregion

        #region web service methods
        /// <summary>
        /// Returns the URL of the web service to contact
        /// </summary>
        /// <returns>The web service URL</returns>
        protected string GetWebServiceUrl(string webServiceUrl)
        {
            // A null or empty URL falls back to DefaultWebServiceUrl.
            string strWebServiceUrl = DefaultWebServiceUrl;
            if (string.IsNullOrEmpty(webServiceUrl) == false)
            {
                strWebServiceUrl = webServiceUrl;
            }

            // The simulated outage is checked after the URL is resolved, so it throws even when a
            // valid URL was passed.
            if (simulateNoConnectivity == true)
            {
                throw new QlmExceptionDebugger("Device does not have any connectivity");
            }
            return strWebServiceUrl;
        }
        #endregion

        #region Feature Set

        /// <summary>
        /// Used to build upon the base QLM feature string
        /// </summary>
        /// <param name="featureSet">feature set used to validate features</param>
        /// <param name="featureID">one of the feature ids</param>
        /// <returns>A combined string of valid features</returns>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            // The middle value appears twice, once between the set and the ID and once at the end.
            // With arguments "S" and "7" the result reads "S x 7 x", where x is that resource
            // text.
            return string.Format("{0} {1} {2} {1}", featureSet, Resources.ablu, featureID);
        }
        #endregion

        #region License functions

        #region VelsaTo
        /// <summary>
        /// Logs an event to the QLM log file.
        /// </summary>
        /// <param name="eType">The type of event to log</param>
        /// <param name="eventID">An event ID used for debugging problems either in your application or the QLM Api anything greater than 500 are events that are logged internally in the QLM</param>
        /// <param name="module">The Qlm module that is logging the event</param>
        /// <param name="msg">The message of the event. Please be aware that some messages are sensitive and should not be logged in a production application. Trial and Development debug information is particularly sensitive.</param>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            QlmLogEvent.LogEvent((EventLogEntryType)eType, eventID, module, msg);
        }

        //Log wrapper obsolete
        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                if (string.IsNullOrEmpty(qlmLogFile) == false)
                {
                    if (qlmLogWriter == null)
                    {
                        // The folder, base name and extension are captured once, so every retry
                        // name is built from the original path rather than from a previous retry.
                        string logFolder = Path.GetDirectoryName(qlmLogFile);
                        string logName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string logExtension = Path.GetExtension(qlmLogFile);

                        // Try another file name if the log file cannot be opened.
                        for (int i = 0; i < 100; i++)
                        {
                            try
                            {
                                qlmLogWriter = new StreamWriter(Path.GetFullPath(qlmLogFile), true);
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch
                            {
                                // Retry names add the loop index before the extension. For
                                // example, "app.log" becomes "app0.log", then "app1.log", and so
                                // on up to "app99.log" in the same folder.
                                qlmLogFile = string.Format("{0}\\{1}{2}{3}", logFolder, logName, i, logExtension);
                            }
                        }
                    }

                    // The "s" format gives a sortable timestamp such as yyyy-MM-ddTHH:mm:ss in
                    // local time.
                    string fi = string.Format("[{0}] [{1}] [{2}] [{3}] [{4}]", DateTime.Now.ToString("s"), eType.ToString(), eventID.ToString(), module, msg);
                    qlmLogWriter.WriteLine(fi);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion VelsaTo

        /// <summary>
        /// Helper function that contacts the server to validate the server side license
        /// </summary>
        /// <param name="webServiceUrl">The server location</param>
        /// <param name="response">The response of the server. This is a return value</param>
        internal void RefreshServerLicense(string webServiceUrl, ref string response)
        {
            // Once set, the flag is never cleared here, so the server is contacted at most once
            // per instance after a successful or expired-licence check.
            if (serverLicenseValid == true)
            {
                //No need to re-validate if the server has been contacted and the web
                //service validated the license
                return;
            }

            //***
            //*** Server side license validation
            //***
            
            string serverLicense = string.Empty;
            try
            {
                response = string.Empty;
                DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                DateTime dtLastProductUpdate = DateTime.MinValue;
                string portalLicenseKey = string.Empty;
                string webServiceVersion = string.Empty;
                string dbVersion = string.Empty;
                string productVersion = string.Empty;

                // Both transports must fill the same locals, because only serverLicense is read
                // after this block.
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetServerInfoEx2(this, GetWebServiceUrl(webServiceUrl), string.Empty, ref dbVersion, ref productVersion, ref dtLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicense, ref portalLicenseKey, ref webServiceVersion);
                }
                else
                {
                    QlmService dataService = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension);
                    QlmAspService.GetServerInfoEx2Request request = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, string.Empty, dbVersion, productVersion, dtLastProductUpdate, dateLastAffiliatesUpdate, serverLicense, portalLicenseKey, webServiceVersion);
                    // The async call is blocked on synchronously, so this method must not run on a
                    // context that the awaited call needs to resume on.
                    var results = dataService.GetServerInfoEx2Async(request).GetAwaiter().GetResult();

                    dbVersion = results.dbVersion;
                    productVersion = results.productVersion;
                    dtLastProductUpdate = results.dateLastProductUpdate;
                    dateLastAffiliatesUpdate = results.dateLastAffiliatesUpdate;
                    serverLicense = results.serverLicenseKey;
                    portalLicenseKey = results.portalLicenseKey;
                    webServiceVersion = results.webServiceVersion;
                }
            }
            catch (WebException ex)
            {
                // This is the main server side originated exception. In this case the server will return exception info
                // through the web server error output stream. Here we access this error output ourselves and can parse out
                // any error message the server return that will indicate what the problem was.
                response = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            // A WebException also ends here, because serverLicense is still empty. A network
            // failure therefore surfaces as this exception and not as a returned response.
            if (string.IsNullOrEmpty(serverLicense))
            {
                throw new QlmExceptionDebugger(Resources.abxe);
            }

            QLM.Internal.LicenseCheck licenseCheck2 = new QLM.Internal.LicenseCheck();
            bool expired = false;
            string errorMsg = string.Empty;
            // response is passed by ref and is overwritten by the validation result text.
            if (licenseCheck2.ValidateLicense(serverLicense, string.Empty, ref errorMsg, ELicenseBinding.UserDefined, ref expired, ref response))
            {
                serverLicenseValid = true;
                return;
            }
            else
            {
                // Only a licence that fails for a reason other than expiry throws. An expired
                // server licence is still marked valid and the method returns normally.
                if (expired == false)
                {
                    throw new QlmExceptionDebugger(string.Format(Resources.abxf,
                        response));
                }
                else
                {
                    serverLicenseValid = true;
                }
            }
        }


        /// <summary>
        /// Login returns true or false to indicate if it was successful or not along
        /// with error information
        /// </summary>
        /// <param name="webServiceUrl"></param>
        /// <param name="user"></param>
        /// <param name="pwd"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;
            string xmlResponse = string.Empty;
            // Only WebException is turned into an error response. Any other exception from
            // encoding or the call propagates to the caller.
            try
            {
                //Encrypt then send
                string encryptedPwd = wsUtils.EncodeRequestData(pwd,
                            wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                // Either transport returns the reply as XML text, which ParseResults reads the
                // same way.
                if (UseNetCoreServer(webServiceUrl))
                {
                    xmlResponse = QlmLicenseWebServiceExtensions.LogIn(this, GetWebServiceUrl(webServiceUrl), user, encryptedPwd);
                }
                else
                {
                    xmlResponse = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).LogInAsync(user, encryptedPwd).GetAwaiter().GetResult();
                }
            }
            catch (WebException ex)
            {
                xmlResponse = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            // licenseInfo is filled only for the parse and then discarded. Login reports success
            // or failure through the return value and errorMessage alone.
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(xmlResponse, ref licenseInfo, ref errorMessage) == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Perform a login and register the calling device against the device limit.
        /// If a limit is exceeded, the call fails with a concurrent-limit error.
        /// The caller is responsible for persisting the returned session token and supplying
        /// it on subsequent calls.
        /// </summary>
        /// <param name="webServiceUrl">URL of the web service</param>
        /// <param name="user">Username or email</param>
        /// <param name="pwd">Password (plain text — encrypted internally)</param>
        /// <param name="deviceId">Stable, unique identifier for this device</param>
        /// <param name="deviceName">Display name for this device (e.g. machine name)</param>
        /// <param name="forceLogin">True to force the login</param>
        /// <param name="sessionToken">Session token returned by the server; store and supply this on all subsequent calls</param>
        /// <param name="errorMessage">Error description on failure</param>
        /// <param name="errorCode">Specific server error code for programmatic handling</param>
        /// <returns>True if login and device registration succeeded</returns>
        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;

            string xmlResults = string.Empty;
            try
            {
                string encryptedPwd = wsUtils.EncodeRequestData(pwd,
                            wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    // This path also sets sessionToken by ref. On success the value is replaced by
                    // the token parsed from the reply, and on failure whatever the call set is
                    // left in place.
                    xmlResults = QlmLicenseWebServiceExtensions.MobileAppLogin(this, GetWebServiceUrl(webServiceUrl), user, encryptedPwd, deviceId, deviceName, forceLogin, ref sessionToken);
                }
                else
                {
                    xmlResults = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).MobileAppLoginAsync(user, encryptedPwd, deviceId, deviceName, forceLogin).GetAwaiter().GetResult();
                }
            }
            catch (WebException ex)
            {
                xmlResults = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            // An empty reply is reported as UnknownError without parsing, so errorMessage stays
            // empty.
            if (string.IsNullOrEmpty(xmlResults))
            {
                errorCode = EServerErrorCode.UnknownError;
                return false;
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(xmlResults, ref licenseInfo, ref errorMessage))
            {
                // ExtractSessionToken returns null when no token is found, so a successful login
                // can hand back a null token even though it was initialised to empty.
                sessionToken = ExtractSessionToken(xmlResults);
                return true;
            }

            // The error code comes from licenseInfo as filled by ParseResults, so it is only
            // meaningful on the failure path.
            errorCode = licenseInfo.ServerErrorCode;
            return false;
        }

        /// <summary>
        /// Verify the session of a user on a device without performing a full login.
        /// On success, the session token returned by the server is provided in sessionToken.
        /// </summary>
        /// <param name="webServiceUrl">URL of the web service</param>
        /// <param name="user">Username or email (used to identify the session)</param>
        /// <param name="pwd">Password (plain text — encrypted internally)</param>
        /// <param name="deviceId">Stable device identifier; must match the deviceId used at login</param>
        /// <param name="deviceName">Display name; must match what was used at login</param>
        /// <param name="sessionToken">Session token returned by the server</param>
        /// <param name="errorMessage">Error description on failure</param>
        /// <param name="errorCode">Specific server error code for programmatic handling</param>
        /// <returns>True if the session is valid</returns>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;

            string xmlResults = string.Empty;
            try
            {
                string encryptedPwd = wsUtils.EncodeRequestData(pwd,
                            wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.MobileAppVerifySessionEx(this, GetWebServiceUrl(webServiceUrl), user, encryptedPwd, deviceId, deviceName, ref sessionToken);
                }
                else
                {
                    xmlResults = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).MobileAppVerifySessionExAsync(user, encryptedPwd, deviceId, deviceName).GetAwaiter().GetResult();
                }
            }
            catch (WebException ex)
            {
                xmlResults = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(xmlResults, ref licenseInfo, ref errorMessage))
            {
                // As at login, success with no token attribute in the reply yields a null
                // sessionToken.
                sessionToken = ExtractSessionToken(xmlResults);
                return true;
            }

            errorCode = licenseInfo.ServerErrorCode;
            return false;
        }

        /// <summary>
        /// Reads the session token from a server reply. It looks first at the licenseKey child of
        /// the root and then at the root itself. It returns null for empty input, malformed XML or
        /// a missing or empty attribute.
        /// </summary>
        private static string ExtractSessionToken(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }

            // Only an index above zero strips text. When there is no '<' at all (-1), the text is
            // parsed unchanged, throws XmlException and yields null.
            int piIdx = xml.IndexOf('<');
            if (piIdx > 0)
            {
                // Discard leading whitespace or junk before the first tag
                xml = xml.Substring(piIdx);
            }

            try
            {
                XDocument doc = XDocument.Parse(xml);

                // The token is an attribute of the licenseKey element: <licenseKey sessionToken="guid">...</licenseKey>
                XElement licenseKeyElement = doc.Root?.Element("licenseKey");
                string token = licenseKeyElement?.Attribute("sessionToken")?.Value;

                // Otherwise the token is an attribute of the response root
                if (string.IsNullOrEmpty(token))
                {
                    token = doc.Root?.Attribute("sessionToken")?.Value;
                }

                // An empty attribute value is treated the same as an absent one.
                return string.IsNullOrEmpty(token) ? null : token;
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// Release a mobile app session, freeing one of the concurrent seats on the server.
        /// Should be called when the user explicitly logs out or exits the application.
        /// </summary>
        /// <param name="webServiceUrl">URL of the web service</param>
        /// <param name="user">Username or email</param>
        /// <param name="deviceId">Stable device identifier; must match the deviceId used at login</param>
        /// <param name="sessionToken">Session token to invalidate</param>
        /// <param name="errorMessage">Error description on failure</param>
        /// <param name="errorCode">Specific server error code for programmatic handling</param>
        /// <returns>True if logout succeeded</returns>
        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;

            string xmlResults = string.Empty;
            try
            {
                // Logout encodes the user name rather than a password, whereas the login and
                // verify calls send the user in plain form and encode only the password.
                string encryptedUser = wsUtils.EncodeRequestData(user,
                            wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    xmlResults = QlmLicenseWebServiceExtensions.MobileAppLogout(this, GetWebServiceUrl(webServiceUrl), encryptedUser, deviceId, sessionToken);
                }
                else
                {
                    xmlResults = CreateWebServiceClient(webServiceUrl, this.GUID, this.enableSoapExtension).MobileAppLogoutAsync(encryptedUser, deviceId, sessionToken).GetAwaiter().GetResult();
                }
            }
            catch (WebException ex)
            {
                xmlResults = ConstructErrorResponse(Resources.LocalizedString28, ex, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // The reply is not checked for emptiness first, so an empty reply is left entirely to
            // ParseResults.
            if (ParseResults(xmlResults, ref licenseInfo, ref errorMessage))
            {
                return true;
            }

            errorCode = licenseInfo.ServerErrorCode;
            return false;
        }

        #endregion

        #region results functions

        /// <summary>
        /// Reads a boolean element under the response root. defaultValue is returned for empty
        /// input, malformed XML, a missing root or tag, or text that is not a boolean.
        /// </summary>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool retVal = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(results) == false)
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, DTDs and external entities in the server reply are never
                    // fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(results);
                    // Boolean results are read under the LMResponse element, while integer results
                    // below are read under LMResult. The two parsers rely on different root
                    // constants.
                    XmlNode node = doc.SelectSingleNode(QlmLicenseConstants.LMResponse);
                    if (node != null)
                    {
                        XmlNode msgNode = node.SelectSingleNode(QlmLicenseConstants.Message);
                        if (msgNode != null)
                        {
                            // errorMsg is set before the tag is read, so it can hold the server
                            // message even when the value falls back to the default.
                            errorMsg = msgNode.InnerText;
                        }

                        XmlNode tagNode = node.SelectSingleNode(tag);
                        if (tagNode != null)
                        {
                            try
                            {
                                // Convert.ToBoolean accepts "true" or "false" in any letter case,
                                // with surrounding whitespace. Anything else, such as "1", keeps
                                // defaultValue.
                                retVal = Convert.ToBoolean(tagNode.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return retVal;
        }

        /// <summary>
        /// Reads an integer element under the result root. It follows the same fallback rules as
        /// ParseBooleanResult.
        /// </summary>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            int retVal = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(results) == false)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(results);
                    XmlNode node = doc.SelectSingleNode(QlmLicenseConstants.LMResult);
                    if (node != null)
                    {
                        XmlNode msgNode = node.SelectSingleNode(QlmLicenseConstants.Message);
                        if (msgNode != null)
                        {
                            errorMsg = msgNode.InnerText;
                        }

                        XmlNode tagNode = node.SelectSingleNode(tag);
                        if (tagNode != null)
                        {
                            try
                            {
                                // Text that is not a number, or one outside the Int32 range such
                                // as "3000000000", leaves defaultValue in place.
                                retVal = Convert.ToInt32(tagNode.InnerText);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return retVal;
        }
        #endregion
    }
}
