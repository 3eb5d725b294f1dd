/*
 * Provides the client side of server-license checks, plain login and mobile-app login, session
 * verification and logout against the license web service, plus two event-logging helpers. Each
 * service call follows the same path: encrypt a credential with wsUtils, call an in-process
 * service when IsLocalWebService accepts the URL or else build a SOAP QlmService client, turn a
 * WebException into the result text via HandleWebException, and decode the XML result with
 * DecodeXmlString. Mobile login and verification also read a session token from the reply on
 * success and copy the server error code on failure. RefreshServerLicense caches success in the
 * shared serverLicenseValid flag, and LogEvent_Old keeps its file and writer in static state
 * shared by all callers.
 */
using QLM.Internal;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using VelsaTo;
using System;
using System.IO;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Net;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.ComponentModel;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IDisposable, IQlmLicense
    {
        /// <summary>To log Windows event</summary>
        /// <param name="eType">One of the values of the EventLogEntryType enumeration</param>
        /// <param name="eventID">Event ID</param>
        /// <param name="module">The module that logs the event</param>
        /// <param name="msg">Message to log</param>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            // The int is cast to EventLogEntryType with no range check, so callers must pass a
            // value that enumeration defines.
            EventLogger.LogEvent((EventLogEntryType)eType, eventID, module, msg);
        }

        /// <summary>To log an event to the log file</summary>
        /// <param name="eType">One of the values of the EventLogEntryType enumeration</param>
        /// <param name="eventID">Event ID</param>
        /// <param name="module">The module that logs the event</param>
        /// <param name="msg">Message to log</param>
        public static void LogEvent_Old(EventLogEntryType eType, int eventID, string module, string msg)
        {
            // Every failure, including a failed write, is swallowed by the outer catch, so logging
            // never throws into the caller.
            try
            {
                if (!String.IsNullOrEmpty(qlmLogFile))
                {
                    // The writer is opened lazily on the first call and then reused; being static,
                    // it is shared by every instance and thread in the process.
                    if (qlmLogWriter == null)
                    {
                        // The name parts come from the original path before the loop, so each
                        // retry builds from the same base instead of stacking suffixes.
                        string fileName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string directory = Path.GetDirectoryName(qlmLogFile);
                        string extension = Path.GetExtension(qlmLogFile);

                        int count = 0;
                        // Up to 100 open attempts. When opening fails, the path becomes a numbered
                        // sibling: C:\logs\qlm.log fails, then C:\logs\qlm0.log is tried, then
                        // qlm1.log, and so on. If all attempts fail the writer stays null and
                        // nothing is logged.
                        while (count < 100)
                        {
                            try 
                            {
                                // Environment variables are expanded only at open time, so
                                // numbered retry paths built from an unexpanded directory are
                                // expanded here too. Append mode keeps existing entries.
                                qlmLogWriter = new StreamWriter(Environment.ExpandEnvironmentVariables(qlmLogFile), true);
                                // AutoFlush pushes each line to disk immediately, since this code
                                // never closes or flushes the writer itself.
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch
                            {
                                // The static qlmLogFile is overwritten, so whichever numbered name
                                // finally opens stays in effect for later calls.
                                qlmLogFile = String.Format("{1}\\{0}{2}{3}", fileName, directory, count, extension);
                            }

                            count++;
                        }
                    }


                    // Log event
                    if (qlmLogWriter != null)
                    {
                        // One comma-separated row per event: local timestamp, entry type name, id,
                        // module and message. Commas inside module or msg are not escaped and so
                        // add columns.
                        string s = String.Format("{0},{1},{2},{3},{4}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), eType.ToString(), 
                            eventID, module, msg);
                        qlmLogWriter.WriteLine(s);
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>Retrieves the server information and validates the server license key</summary>
        internal void RefreshServerLicense(string webServiceUrl, ref string errorMessage)
        {
            // Once a key has validated, every later call returns at once and leaves errorMessage
            // untouched.
            if (serverLicenseValid) 
                return;

            errorMessage = String.Empty;

            string serverLicenseKey = String.Empty;
            try
            {
                // These locals only fill the request and ref parameters; serverLicenseKey is the
                // only value read afterwards.
                string dbVersion = String.Empty;
                string productVersion = String.Empty;
                DateTime dateLastProductUpdate = DateTime.MinValue;
                DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                string portalLicenseKey = String.Empty;
                string webServiceVersion = String.Empty;

                if (IsLocalWebService(webServiceUrl))
                {
                    GetServerInfoEx2Local(GetLocalWebService(webServiceUrl), String.Empty, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion);
                }
                else
                {
                    QlmService QLMService = CreateQlmService(webServiceUrl, GetServiceOptions(), enableSoapExtension);

                    GetServerInfoEx2Response res;
                    GetServerInfoEx2Request req = new GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, String.Empty, dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
                    res = DecodeGetServerInfoEx2Response(QLMService.GetServerInfoEx2(req));
                    serverLicenseKey = res.serverLicenseKey;
                }
            }
            catch (System.Net.WebException exception)
            {
                // A network failure does not end the method here: the key stays empty, so the
                // check below throws, with errorMessage already holding the web error text.
                // Exceptions other than WebException propagate unchanged.
                errorMessage = HandleWebException(GetErrorSource(), exception, webServiceUrl);
            }

            if (String.IsNullOrEmpty(serverLicenseKey))
            {
                throw new QlmException(StringResources.InvalidServerKeyInServerInfoFile);
            }

            LicenseCheck licenseCheck = new LicenseCheck();
            bool needsActivation = false;
            string computerKey = String.Empty;
            // The key is accepted if it validates, or if validation fails only because it still
            // needs activation; any other failure throws with the validator's message appended. It
            // is checked with an empty computer ID under user-defined binding.
            if (!licenseCheck.ValidateLicense(serverLicenseKey, String.Empty, ref computerKey, ELicenseBinding.UserDefined, ref needsActivation, ref errorMessage) && 
                !needsActivation
            )
            {
                throw new QlmException(StringResources.InvalidServerKeyInServerInfoFile + ", " + errorMessage);
            }

            // Set only after both checks pass, so a throw leaves the flag false and the next call
            // retries the whole round trip.
            serverLicenseValid = true;
        }

        /// <summary>Logs in to the license server</summary>
        /// <param name="webServiceUrl">QLM web service URL</param>
        /// <param name="user">User name / Serial number</param>
        /// <param name="pwd">Password / License key</param>
        /// <param name="errorMessage">Error message in case the login attempt fails</param>
        /// <returns>True if login is successful, else false</returns>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = String.Empty;

            string resultMessage = String.Empty;
            try
            {
                // The password is encrypted before the branch, so the local and remote services
                // receive the same encrypted form.
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsLocalWebService(webServiceUrl))
                {
                    resultMessage = LoginLocal(GetLocalWebService(webServiceUrl), user, encryptedPwd);
                }
                else
                {
                    QlmService QLMService = CreateQlmService(webServiceUrl, GetServiceOptions(), enableSoapExtension);

                    resultMessage = DecodeSoapString(QLMService.Login(user, encryptedPwd));
                }
            }
            catch (System.Net.WebException exception)
            {
                resultMessage = HandleWebException(GetErrorSource(), exception, webServiceUrl);
            }

            // The decoded license details are discarded; only the success flag and the error
            // message reach the caller.
            ILicenseInfo licenseInfo = new LicenseInfo();
            bool retval = DecodeXmlString(resultMessage, ref licenseInfo, ref errorMessage);
            return retval;
        }


        /// <summary>Logs in to the license server as a mobile web app</summary>
        /// <param name="webServiceUrl">QLM web service URL</param>
        /// <param name="user">License key, regular key or product key</param>
        /// <param name="pwd">License key, regular key or product key</param>
        /// <param name="deviceId">Unique ID of the device to log in</param>
        /// <param name="deviceName">Optional device name</param>
        /// <param name="forceLogin">Forces a new login session</param>
        /// <param name="sessionToken">Session token returned by the server</param>
        /// <param name="errorMessage">Error message in case the login attempt fails</param>
        /// <param name="errorCode">Server error code</param>
        /// <returns>True if login is successful, else false</returns>
        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            sessionToken = String.Empty;
            errorMessage = String.Empty;
            errorCode = EServerErrorCode.NoError;

            // Default result if neither branch assigns one; an empty result is rejected below.
            string resultMessage = String.Empty;
            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsLocalWebService(webServiceUrl))
                {
                    // The local branch can set sessionToken by ref. On success that value is
                    // replaced by the token parsed from the reply, but on failure it is left as
                    // the local service set it.
                    resultMessage = MobileAppLoginLocal(GetLocalWebService(webServiceUrl), user, encryptedPwd, deviceId, deviceName, forceLogin, ref sessionToken);
                }
                else
                {
                    QlmService QLMService = CreateQlmService(webServiceUrl, GetServiceOptions(), enableSoapExtension);

                    resultMessage = DecodeSoapString(QLMService.MobileAppLogin(user, encryptedPwd, deviceId, deviceName, forceLogin));
                }
            }
            catch (System.Net.WebException exception)
            {
                resultMessage = HandleWebException(GetErrorSource(), exception, webServiceUrl);
            }

            // An empty or unset reply fails early with UnknownError and an empty errorMessage,
            // before any XML decoding is tried.
            if (!StringUtility.IsValuedString(resultMessage))
            {
                errorCode = EServerErrorCode.UnknownError;
                return false;
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            bool retval = DecodeXmlString(resultMessage, ref licenseInfo, ref errorMessage);
            if (retval)
            {
                // The token returned to the caller is read from the reply XML, not from the remote
                // call's return value directly.
                sessionToken = ParseXml.ParseSessionId(resultMessage);
                return retval;
            }

            // The error code is filled only on failure, from whatever DecodeXmlString stored in
            // licenseInfo.
            errorCode = licenseInfo.errorCode;

            return retval;
        }

        /// <summary>Verify mobile session</summary>
        /// <param name="webServiceUrl">QLM web service URL</param>
        /// <param name="user">License key, regular key or product key</param>
        /// <param name="pwd">License key, regular key or product key</param>
        /// <param name="deviceId">Unique ID of the device</param>
        /// <param name="deviceName">Optional device name</param>
        /// <param name="sessionToken">Session token</param>
        /// <param name="errorMessage">If verification fails, errorMessage has the reason</param>
        /// <param name="errorCode">Error code</param>
        /// <returns>True if the session is valid, else false</returns>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            sessionToken = String.Empty;
            errorMessage = String.Empty;
            errorCode = EServerErrorCode.NoError;

            string resultMessage = String.Empty;
            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsLocalWebService(webServiceUrl))
                {
                    // Same flow as MobileAppLogin without the forceLogin flag; unlike that method
                    // there is no empty-reply guard, so an empty result goes straight to
                    // DecodeXmlString.
                    resultMessage = MobileAppVerifySessionLocal(GetLocalWebService(webServiceUrl), user, encryptedPwd, deviceId, deviceName, ref sessionToken);
                }
                else
                {
                    QlmService QLMService = CreateQlmService(webServiceUrl, GetServiceOptions(), enableSoapExtension);

                    resultMessage = DecodeSoapString(QLMService.MobileAppVerifySession(user, encryptedPwd, deviceId, deviceName));
                }
            }
            catch (System.Net.WebException exception)
            {
                resultMessage = HandleWebException(GetErrorSource(), exception, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            bool retval = DecodeXmlString(resultMessage, ref licenseInfo, ref errorMessage);
            if (retval)
            {
                // On success the session token is taken from the reply XML, as in MobileAppLogin.
                sessionToken = ParseXml.ParseSessionId(resultMessage);
                return retval;
            }

            errorCode = licenseInfo.errorCode;
            return retval;
        }


        /// <summary>
        /// Pulls a single value out of an XML fragment embedded in an error string. It returns null
        /// for empty input, for text that does not parse as XML, or when neither the child element
        /// nor the root attribute yields a value.
        /// </summary>
        static string ExtractXmlLicenseValue(string error)
        {
            if (!error.IsValuedString())
                return null;

            // Any text before the first '<' is dropped: "Error: <r .../>" becomes "<r .../>". With
            // no '<' at all the whole string is parsed, and the resulting XmlException gives null.
            int ndx = error.IndexOf('<');
            if (ndx > 0)
                error = error.Substring(ndx);

            try
            {
                var doc = XDocument.Parse(error);
                // The preferred source is the value attribute of a DateTimeDecode child of the
                // root.
                var element = doc.Root.Element("DateTimeDecode");

                string signature = null;
                if (element != null)
                {
                    var attr = element.Attribute("value");
                    if (attr != null)
                        signature = attr.Value;
                }

                // The root's signature attribute is used only when the child value is missing or
                // empty, and only that fallback passes through DecodeComputerIdString.
                if (String.IsNullOrEmpty(signature))
                {
                    signature = null;
                    var root = doc.Root;
                    if (root != null)
                    {
                        var rootAttr = root.Attribute("signature");
                        if (rootAttr != null)
                            signature = rootAttr.Value.DecodeComputerIdString();
                    }
                }

                // A value that IsValuedString rejects, including an empty decode result, is
                // returned as null.
                return !signature.IsValuedString() ? null : signature;
            }
            catch (XmlException)
            {
                // Only malformed XML is mapped to null; any other exception propagates to the
                // caller.
                return null;
            }
        }

        /// <summary>Logout from the mobile app</summary>
        /// <param name="webServiceUrl">Web service URL</param>
        /// <param name="user">The web service user name.</param>
        /// <param name="deviceId">Unique ID of the device to log out</param>
        /// <param name="sessionToken">Session token</param>
        /// <param name="errorMessage">If logout fails, errorMessage has the reason</param>
        /// <param name="errorCode">Error code</param>
        /// <returns>True if logout is successful, else false</returns>
        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = String.Empty;
            errorCode = EServerErrorCode.NoError;

            string resultMessage = String.Empty;
            try
            {
                // Here the user value, not a password, is encrypted and sent as the first
                // argument, while deviceId and sessionToken are passed as given.
                string encryptedPwd = wsUtils.Encrypt(user, wsUtils.EncryptionKey, encryptionEncoding);

                if (IsLocalWebService(webServiceUrl))
                {
                    resultMessage = MobileAppLogoutLocal(GetLocalWebService(webServiceUrl), encryptedPwd, deviceId, sessionToken);
                }
                else
                {
                    QlmService QLMService = CreateQlmService(webServiceUrl, GetServiceOptions(), enableSoapExtension);

                    resultMessage = DecodeSoapString(QLMService.MobileAppLogout(encryptedPwd, deviceId, sessionToken));
                }
            }
            catch (System.Net.WebException exception)
            {
                resultMessage = HandleWebException(GetErrorSource(), exception, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            // Success is judged only by decoding the reply; no token or license data is read back
            // on logout.
            bool retval = DecodeXmlString(resultMessage, ref licenseInfo, ref errorMessage);
            if (retval)
            {
                return retval;
            }

            // As in the other mobile calls, the error code is copied from the decoded reply only
            // when decoding reports failure.
            errorCode = licenseInfo.errorCode;

            return retval;
        }
    }
}
