/*
 * Validates the library's own license and the license server's SDK license, checks the signature
 * of the executing assembly on Windows, and logs users and mobile devices in to the license
 * server. Each server call goes either through the QlmLicenseWebServiceExtensions path or through
 * the SOAP ServiceClient, depending on UseNetCoreServer. GetWebServiceUrl resolves the URL and can
 * throw WebException, which each caller turns into an error response with ConstructErrorResponse.
 * Responses are parsed by ParseResults, and the mobile calls also read a session token from the
 * XML. Failures are logged through LogEvent, and failed license checks throw QlmExceptionDebugger.
 * The shared serverLicenseValid flag makes GetAndValidateServiceLicense skip its server check once
 * a call has completed without throwing.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;
using System.IO;
using System.Reflection;
using System.Security;
using System.ComponentModel;
using QLM.Internal;
using VelsaTo;

namespace QlmLicenseLib
{
    /// <summary>
    /// QLM License
    /// </summary>
    public partial class QlmLicense : IQlmLicense
    {
        /// <summary>
        /// Checks the configured sdkLicense string and either returns normally or logs and throws
        /// QlmExceptionDebugger; it has no return value, so the caller learns of failure only
        /// through the exception.
        /// </summary>
        private void ValidateLicenseStatus(LicenseCheck check, ref string errorMsg)
        {
            // The license counts as valid when the check returns true or when it reports true
            // through the out flag, so either signal alone is enough to pass this first stage.
            var valid = check.ValidateLicense(sdkLicense, out bool temp, ref errorMsg) || temp;

            if (valid)
            {
                // A license that passed validation must also be an SDK license; a valid non-SDK
                // license still falls through to the failure branch below.
                valid = check.IsSdkLicense();
            }

            if (!valid)
            {
                var exceptionString = string.Format(exSDKLicenseInvalid);
                var entryMessage = string.Format(exLicenseInvalid, sdkLicense);

                // Any detail from the check is appended to both the exception text and the log
                // entry, so the two carry the same reason.
                if (!String.IsNullOrEmpty(errorMsg))
                {
                    exceptionString += errorMsg;
                    entryMessage += errorMsg;
                }
                LogEvent((int)EventLogEntryType.Error, (int)EventCodes.ISW_CL_ERR_INVALID_LICENSE, qlmModuleLicense, entryMessage);
                throw new QlmExceptionDebugger(exceptionString);
            }
        }

        /// <summary>
        /// Checks if the license is valid. This should not need to be called.
        /// </summary>
        /// <param name="webServiceUrl">The location of the QLM License Server's webservice.</param>
        /// <remarks>
        /// Use this method to confirm that the web service is active and possibly to confirm the URL
        /// </remarks>
        internal void ValidateLicense(string webServiceUrl)
        {
            string strErrorMessage;
            // Passes true for throwException, so any invalid or expired license surfaces as
            // QlmExceptionDebugger rather than a return value.
            ValidateLicense(webServiceUrl, true, out strErrorMessage);
        }

        /// <summary>
        /// Returns true when the embedded license is not valid, and also after the SDK license path
        /// returns without throwing; otherwise the result comes from the default license check.
        /// With throwException false, failures are logged, ConstructErrorResponse is called and
        /// false is returned.
        /// </summary>
        internal bool ValidateLicense(string webServiceUrl, bool throwException, out string errorMessage)
        {
            var success = true;
            errorMessage = string.Empty;

            // When IsEmbeddedLicenseValid reports false, no further checks run and the method
            // reports success.
            if(!IsEmbeddedLicenseValid())
            {
                return success;
            }

            var licenseCheck = new QLM.Internal.LicenseCheck();
            
            // A configured SDK license takes over the whole check: ValidateLicenseStatus throws on
            // failure, so reaching the return means it passed.
            if (!string.IsNullOrEmpty(sdkLicense))
            {
                ValidateLicenseStatus(licenseCheck, ref errorMessage);
                return success; 
            }

            // This overload fills errorMessage and LicenseKey; its result decides between the
            // grace-license branch and the invalid-key branch below.
            if (licenseCheck.ValidateLicense(ref errorMessage))
            {
                success = licenseCheck.IsLicenseValid();

                if (!success)
                {
                    // The formatted key and computer ID are appended to whatever text the check
                    // already put in errorMessage.
                    errorMessage += string.Format(exInvalidLicenseKeyFormat, licenseCheck.LicenseKey, LicenseCheck.GetComputerID());
                    LogEvent((int)EventLogEntryType.Error, (int)EventCodes.ISW_INVALID_GRACELICENSE, qlmModuleLicense, errorMessage);
                    if (throwException)
                    {
                        throw new QlmExceptionDebugger(errorMessage);
                    }
                    ConstructErrorResponse(errorMessage, null, webServiceUrl);
                }
                else
                {
                    LogEvent((int)EventLogEntryType.Information, (int)EventCodes.ISW_VALID_LICENSE, qlmModuleLicense, exTrialLicenseValid);
                }
            }
            else
            {
                // An empty license key is reported as an expired trial, while a present key is
                // reported with the key, computer ID and the check's own message, which replaces
                // errorMessage instead of being appended.
                if (string.IsNullOrEmpty(licenseCheck.LicenseKey))
                {
                    errorMessage = string.Format(exTrialLicenseExpired);
                }
                else
                {
                    errorMessage = string.Format(exInvalidLicenseKeyFormat2, licenseCheck.LicenseKey, LicenseCheck.GetComputerID(), errorMessage);
                }
                LogEvent((int)EventLogEntryType.Error, (int)EventCodes.ISW_INVALID_LICENSEKEY, qlmModuleLicense, errorMessage);
                success = false;
                if (throwException)
                {
                    throw new QlmExceptionDebugger(errorMessage);
                }
                ConstructErrorResponse(errorMessage, null, webServiceUrl);
            }

            return success;
        }

        /// <summary>
        /// Calls ValidateFile, so the two methods return the same result.
        /// </summary>
        public bool ValidateIntegrity(ref string errorMsg)
        {
            return ValidateFile(ref errorMsg);
        }

        /// <summary>
        /// Returns false only when WinTrust rejects the executing assembly; every path that skips
        /// that call returns true.
        /// </summary>
        public bool ValidateFile(ref string errorMsg)
        {
            bool isWindows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);

            // Signature checking runs only when verifyTrust is set and the process is on Windows;
            // otherwise the check is logged as not applicable.
            if(verifyTrust && isWindows)
            {
                var assemblyExecuting = Assembly.GetExecutingAssembly();

                if (assemblyExecuting != null)
                {
                    // An assembly with an empty Location has no file to check, so control falls
                    // through to the "could not get assembly" log entry and the method still
                    // returns true.
                    if(!String.IsNullOrEmpty(assemblyExecuting.Location))
                    {
                        LogEvent((int)EventLogEntryType.Information, (int)EventCodes.ISW_WINTRUST_VERIFY_QLM, qlmModuleLicense, String.Format(exVerifyLicenseFile, assemblyExecuting.Location));
                        return Security.WinTrust.IsWinTrust.IsTrusted(assemblyExecuting.Location, verifyTrust, ref errorMsg);
                    }
                }
                LogEvent((int)EventLogEntryType.Information, (int)EventCodes.ISW_WINTRUST_VERIFY_QLM_FAILCALLING, qlmModuleLicense, String.Format(exCouldNotGetAssembly));
            }
            else
            {
                LogEvent((int)EventLogEntryType.Information, (int)EventCodes.ISW_WINTRUST_VERIFY_ASM_NA, qlmModuleLicense, string.Format(exOperationNA));
            }
            return true;
        }

        /// <summary>
        /// Both platform branches return 0, so callers get the same value on every operating
        /// system.
        /// </summary>
        public uint ValidateFile(string file, string password)
        {
            if (OperatingSystem.IsWindows())
            {
                return 0;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks if two values match
        /// </summary>
        /// <param name="nVal1"></param>
        /// <param name="nVal2"></param>
        /// <returns></returns>
        static internal bool bWithinFlags(int nVal1, int nVal2)
        {
            //  Could be either value
            if ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2)
                return true;

            return false;
        }

        /// <summary>
        /// Checks if the date passed up has not been set
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        bool isDateValid(DateTime dt)
        {
            if (dt == DateTime.MinValue)
            {
                return true;
            }

            if (dt <= dtMin)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A null or empty argument falls back to DefaultWebServiceUrl.
        /// </summary>
        protected string GetWebServiceUrl(string webServiceUrl)
        {
            string url = DefaultWebServiceUrl;

            if (!String.IsNullOrEmpty(webServiceUrl))
                url = webServiceUrl;

            // When simulateNoConnectivity is set this throws WebException before any request,
            // which callers catch and convert just as they would a real connection failure.
            if (simulateNoConnectivity)
                throw new WebException(DebuggerMessage_WebServiceSimulateError);

            return url;
        }

        /// <summary>
        /// Convenience method for building the feature string
        /// </summary>
        /// <param name="featureSet">Name of the Feature Set</param>
        /// <param name="featureID">ID of individual feature itself</param>
        /// <returns>String</returns>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            // The result is featureSet, a slash, featureID and then a double-quote character; for
            // "A" and "1" it is A/1 followed by a quote.
            var strFeature = featureSet + "/" + featureID + "\"";
            return strFeature;
        }

        /// <summary>
        /// Converts the integer type back to EventLogEntryType and forwards the entry to
        /// QlmLogEvent.
        /// </summary>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            QlmLogEvent.LogEvent((EventLogEntryType)eType, eventID, module, msg);
        }

        /// <summary>
        /// Write an entry in the log file
        /// </summary>
        /// <param name="eType"></param>
        /// <param name="eventID"></param>
        /// <param name="module"></param>
        /// <param name="msg"></param>
        public static void LogEvent_Old(EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                // With no log file configured, nothing is written and no writer is opened.
                if (string.IsNullOrEmpty(qlmLogFile))
                {
                    return;
                }

                // The writer is opened lazily on the first entry and kept in the static
                // qlmLogWriter for later calls, in append mode with AutoFlush so each line reaches
                // the file immediately.
                if (qlmLogWriter == null)
                {
                    var dir = Path.GetDirectoryName(qlmLogFile);
                    var filename = Path.GetFileNameWithoutExtension(qlmLogFile);
                    var ext = Path.GetExtension(qlmLogFile);

                    // Up to 100 attempts are made to open the file. After each failure the path
                    // becomes dir\filename plus the attempt index plus ext, built from the parts
                    // taken before the loop. Example: if qlm.log fails, the next attempt uses
                    // qlm0.log, then qlm1.log.
                    for (var i = 0; i < 100; i++)
                    {
                        try
                        {
                            // Environment variables are expanded only when opening, so dir,
                            // filename and ext come from the unexpanded path.
                            qlmLogWriter = new StreamWriter(System.Environment.ExpandEnvironmentVariables(qlmLogFile), true);
                            qlmLogWriter.AutoFlush = true;
                            break;
                        }
                        catch
                        {
                            qlmLogFile = String.Format("{0}\\{1}{2}{3}",
                                dir,
                                filename,
                                i,
                                ext);
                        }
                    }
                }

                // Each line has the form "yyyyMMdd HH:mm:ss type eventID module message", with
                // single spaces between fields.
                var output = String.Format("{0} {1} {2} {3} {4}",
                    DateTime.Now.ToString("yyyyMMdd HH:mm:ss"),
                    eType.ToString(),
                    eventID.ToString(),
                    module,
                    msg);

                qlmLogWriter.WriteLine(output);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches the server's SDK license key and validates it, throwing Exception when the key
        /// is missing or reported invalid. Once a call completes without throwing,
        /// serverLicenseValid stays true and later calls return immediately.
        /// </summary>
        internal void GetAndValidateServiceLicense(string webServiceUrl, ref string response)
        {
            if (serverLicenseValid)
            {
                return;
            }

            var sdkLicenseKey = string.Empty;
            var portalLicenseKey = string.Empty;

            try
            {
                response = string.Empty;
                string dbVersion = string.Empty;
                string productVersion = string.Empty;
                DateTime dateLastProductUpdate = DateTime.MinValue;
                DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                string webServiceVersion = string.Empty;

                // The ref variables start empty or at DateTime.MinValue and are filled either by
                // the extension call or from the SOAP result fields, so the code below reads them
                // the same way on both paths.
                if (UseNetCoreServer(webServiceUrl))
                {
                    QlmLicenseWebServiceExtensions.GetServerInfoEx2(this, GetWebServiceUrl(webServiceUrl), string.Empty, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref sdkLicenseKey, ref portalLicenseKey, ref webServiceVersion);
                }
                else
                {
                    var service = ServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    var request = new QlmAspService.GetServerInfoEx2Request(
                        QlmWebServiceUtils.soapExtension,
                        string.Empty,
                        dbVersion,
                        productVersion,
                        dateLastProductUpdate,
                        dateLastAffiliatesUpdate,
                        sdkLicenseKey,
                        portalLicenseKey,
                        webServiceVersion);
                    // .Result blocks until the SOAP call completes, so this method is synchronous
                    // on both paths.
                    var result = service.GetServerInfoEx2Async(request).Result;
                    dbVersion = result.dbVersion;
                    productVersion = result.productVersion;
                    dateLastProductUpdate = result.dateLastProductUpdate;
                    dateLastAffiliatesUpdate = result.dateLastAffiliatesUpdate;
                    sdkLicenseKey = result.serverLicenseKey;
                    portalLicenseKey = result.portalLicenseKey;
                    webServiceVersion = result.webServiceVersion;
                }
            }
            catch (WebException ex)
            {
                // After a connection failure sdkLicenseKey is still empty, so the check below
                // throws right after response is set.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            if (String.IsNullOrEmpty(sdkLicenseKey))
                throw new Exception("License Server must provide an encrypted SDK license.");

            var c2 = new LicenseCheck();
            var serverLicenseValid2 = false;
            var msg = string.Empty;
            // The key is validated with UserDefined binding; the out flag serverLicenseValid2
            // carries the verdict, and response may be overwritten with the check's text.
            if (c2.ValidateLicense(sdkLicenseKey, string.Empty, ref msg, ELicenseBinding.UserDefined, ref serverLicenseValid2, ref response))
            {
                // Only a check that returns true but reports the license invalid throws; the
                // message includes response.
                if (!serverLicenseValid2)
                {
                    throw new Exception(string.Format("License Server returned invalid SDK license. {0}", response));
                }
                serverLicenseValid = true;
            }
            else
            {
                serverLicenseValid = true;
            }
        }

        /// <summary>
        /// Logs into the Quick License Manager Server and sets the licensee details.
        /// </summary>
        /// <param name="webServiceUrl">The URL to the QLM License Server Webservice</param>
        /// <param name="user">User name obtained from the server's CreateUser method</param>
        /// <param name="pwd">Password corresponding to username</param>
        /// <param name="errorMessage">Error message should Login fail</param>
        /// <returns>True, if login was successful. Use GetLicenseItem to retrieve licensee details. False, if log in failed. errorMessage will contain the reason in this case.</returns>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;
            var response = string.Empty;

            ILicenseInfo li;
            try
            {
                // The password is encrypted with the shared communication key and
                // encryptionEncoding before it leaves the process on either transport.
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.LogIn(this, GetWebServiceUrl(webServiceUrl), user, encryptedPwd);
                }
                else
                {
                    response = ServiceClient(webServiceUrl, GUID, enableSoapExtension).LogInAsync(user, encryptedPwd).Result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            li = new LicenseInfo();
            var result = string.Empty;

            // Success is decided only by ParseResults on the raw response; a connection failure
            // yields the error response from ConstructErrorResponse, and errorMessage receives the
            // parsed reason.
            bool success = ParseResults(response, ref li, ref errorMessage);

            if (success)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Logs a device in. On success sessionToken is read from the response XML; on failure
        /// errorCode comes from the parsed ServerErrorCode. forceLogin is passed to the server
        /// unchanged.
        /// </summary>
        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string response = string.Empty;

            ILicenseInfo li;
            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.MobileAppLogin(this, GetWebServiceUrl(webServiceUrl), user, encryptedPwd, deviceId, deviceName, forceLogin, ref sessionToken);
                }
                else
                {
                    response = ServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppLoginAsync(user, encryptedPwd, deviceId, deviceName, forceLogin).Result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }

            // A blank response is reported as UnknownError without being parsed, and errorMessage
            // stays empty.
            if (string.IsNullOrWhiteSpace(response))
            {
                errorCode = EServerErrorCode.UnknownError;
                return false;
            }

            li = new LicenseInfo();

            var result = string.Empty;

            bool success = ParseResults(response, ref li, ref errorMessage);

            if (success)
            {
                // The session token is read separately because ParseResults does not place it in
                // the ILicenseInfo.
                sessionToken = ParseSessionToken(response);
                return true;
            }
            else
            {
                errorCode = li.ServerErrorCode;
            }

            return false;
        }

        /// <summary>
        /// Works like MobileAppLogin without forceLogin. A blank response here is passed on to
        /// ParseResults, and errorCode is taken from the parsed info on failure.
        /// </summary>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string response = string.Empty;

            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.MobileAppVerifySessionEx(this, GetWebServiceUrl(webServiceUrl), user, encryptedPwd, deviceId, deviceName, ref sessionToken);
                }
                else
                {
                    response = ServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppVerifySessionExAsync(user, encryptedPwd, deviceId, deviceName).Result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, ex, webServiceUrl);
            }
            ILicenseInfo li = new LicenseInfo();
            var result = string.Empty;

            bool success = ParseResults(response, ref li, ref errorMessage);

            if (success)
            {
                sessionToken = ParseSessionToken(response);
                return true;
            }

            // errorCode is set only on failure, so a successful call keeps NoError.
            errorCode = li.ServerErrorCode;
            return false;
        }

        /// <summary>
        /// The session token element is contained in the response of the MobileAppLogin and MobileAppVerifySession methods but not in the ILicenseInfo.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        private static string ParseSessionToken(string xml)
        {
            // Returns null for blank input, XML that cannot be parsed or a blank token; otherwise
            // it returns the token text.
            string sessionToken;

            if (string.IsNullOrWhiteSpace(xml))
                return null;

            // Remove anything in front of the tag as the parsing will include BOM character in UTF-8.
            var index = xml.IndexOf('<');
            // Characters before the first '<' are cut off; an index of 0 needs no change, and -1
            // (no tag) leaves the text for the parser to reject.
            if (index > 0)
                xml = xml.Substring(index);

            try
            {
                var doc = System.Xml.Linq.XDocument.Parse(xml);
                // The LicenseInfo child's Id attribute is tried first; the null-conditional
                // operators turn a missing element or attribute into null rather than an
                // exception.
                sessionToken = doc.Root.Element("LicenseInfo")?.Attribute("Id")?.Value;

                // If no Id is found, the root's SessionToken attribute is used instead. Example: a
                // root element carrying SessionToken="abc" and no LicenseInfo child yields "abc".
                if (string.IsNullOrEmpty(sessionToken))
                    sessionToken = doc.Root?.Attribute("SessionToken")?.Value.ToString();
            }
            catch (System.Xml.XmlException)
            {
                // Only XmlException is caught, so malformed XML gives null instead of an
                // exception.
                return null;
            }

            if (string.IsNullOrWhiteSpace(sessionToken))
                return null;

            return sessionToken;
        }
    }
}
