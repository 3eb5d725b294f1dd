/*
 * Implements the QlmLicense members that contact a license server and write log entries. Each
 * server call (server license check, login, mobile login, session check and logout) uses the REST
 * helper when IsRestWebServiceUrl accepts the URL, and the SOAP QlmService client otherwise. A
 * WebException is turned into a message string instead of being thrown. For the login-style calls,
 * the reply text then goes through ParseLicenseResponse, whose result decides the outcome. Mobile
 * login and session verification also read a session token from the reply XML through
 * ExtractLicenseFromXml. Logging goes to EventLogger, or in the older routine to a text file whose
 * writer is opened once and kept in static fields.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Xml;
using System.Xml.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Linq;

using IsUtils;
using QlmLicenseLib.QlmCommands;
using QlmLicenseLib.RtPlugins.SoftwareFingerprint;
using QlmAspService;
using QLM.Internal;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides the class for creating QlmClient (QLM clients e.g. Applications) programs.  You create instances of the QLM class in your
    /// QLM client to perform all licensing actions (getting properties, checking feature licenses etc.)
    /// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Builds a valid client method or license obtain feature string.
        /// </summary>
        /// <param name="featureSet">Feature set (in lower case e.g. shd1'.</param>
        /// <param name="featureID">Feature ID (in lower case e.g. '1' in shd1, '3' in sig3').</param>
        /// <returns>Feature IDString</returns>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            // The two parts are joined with a dot, so "sig" and "3" give "sig.3". Neither part is
            // checked or lower-cased here.
            return featureSet + "." + featureID;
        }

        /// <summary>
        /// Logs an event to log. All parameters is restricted to 255 characters.
        /// </summary>
        /// <param name="eType">Event Type</param>
        /// <param name="eventID">Event Id (used when opening logs to see information - see Event Logs documentation for more information.</param>
        /// <param name="module">Module / method (only show in logs).</param>
        /// <param name="msg">Message - only shown in logs).</param>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            // The int is cast straight to VelsaTo.EventLogEntryType with no range check and is
            // passed to EventLogger together with the other arguments unchanged.
            EventLogger.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
        }

        /// <summary>
        /// Logs an event to log. All parameters is restricted to 255 characters.
        /// </summary>
        /// <param name="eType">Event Type</param>
        /// <param name="eventID">Event Id (used when opening logs to see information - see Event Logs documentation for more information.</param>
        /// <param name="module">Module / method (only show in logs).</param>
        /// <param name="msg">Message - only shown in logs).</param>
        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            // The outer catch swallows every exception in this routine, so a logging problem never
            // reaches the caller.
            try
            {
                // A null or empty qlmLogFile turns file logging off completely.
                if (!String.IsNullOrEmpty(qlmLogFile))
                {
                    String dateTimeString;

                    // The writer is opened only once and kept in a static field, so later calls
                    // reuse it and append to the same file.
                    if (qlmLogWriter == null)
                    {
                        // The directory, base name and extension of the first path are saved
                        // before the loop, because qlmLogFile itself is overwritten after each
                        // failed attempt.
                        string module1 = Path.GetDirectoryName(qlmLogFile),
                            m = Path.GetFileNameWithoutExtension(qlmLogFile),
                            eventType = Path.GetExtension(qlmLogFile);
                        int count = 0;

                        for (; ; )
                        {
                            try
                            {
                                // AppendText creates the file if it does not exist. AutoFlush
                                // writes each line out as soon as WriteLine is called.
                                qlmLogWriter = File.AppendText(qlmLogFile);
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch
                            {
                                // After a failure, the next name is built from the saved parts and
                                // the counter. For example, "dir/qlm.log" becomes "dir/qlm_0.log",
                                // then "dir/qlm_1.log", and so on. The new name stays in
                                // qlmLogFile for later calls.
                                qlmLogFile = module1 + Path.DirectorySeparatorChar +
                                             m + "_" +
                                             count +
                                             eventType;

                                count++;
                            }

                            // After 100 failed attempts (suffixes _0 to _99), the loop stops with
                            // qlmLogWriter still null. The WriteLine below then throws, and the
                            // outer catch drops the entry.
                            if (count >= 100)
                                break;
                        }
                    }

                    dateTimeString = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
                    // Each line has five comma-separated fields: the timestamp, the event type
                    // name, the event id, the module and the message.
                    string qlmLogInfo = string.Format("{0}, {1}, {2}, {3}, {4}",
                                                      dateTimeString,
                                                      eType.ToString(),
                                                      eventID.ToString(), module,
                                                      msg);

                    qlmLogWriter.WriteLine(qlmLogInfo);
                }
            }
            catch (System.Exception)
            {
                // There's nothing we can do - just ignore exceptions - since there is no valid logging this would cause exceptions every time
            }
        }

        /// <summary>
        /// Verifies the license key of the license server at the specified host.
        /// </summary>
        internal void ValidateServerLicense(String hostName,
                            ref string errorOccurred)
        {
            // Once the server license has been accepted, this instance flag makes every later call
            // return at once.
            if (serverLicenseValid)
                return;

            String dbVersion = String.Empty,
                   productVersion = String.Empty,
                   webServiceVersion = String.Empty;
            DateTime dateLastProductUpdate = DateTime.MinValue,
                     dateLastAffiliatesUpdate = DateTime.MinValue;
            string serverLicenseKey = String.Empty,
                   portalLicenseKey = String.Empty;

            // errorOccurred is cleared first, so a message from an earlier call cannot carry over
            // into this one.
            errorOccurred = string.Empty;

            try
            {
                // The REST and SOAP paths fill the same locals. Only serverLicenseKey is used
                // after this block.
                Boolean restUrl = IsRestWebServiceUrl(hostName);

                if (restUrl)
                {
                    RestGetServerInfoEx2(GetRestWebServiceUrl(hostName), string.Empty, ref dbVersion, ref productVersion,
                                         ref dateLastProductUpdate, ref dateLastAffiliatesUpdate,
                                         ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsClient = GetQlmWebService(hostName, GetWebServiceProxy(), enableSoapExtension);

                    // The request carries the locals' starting values. The SOAP reply is then
                    // copied into them field by field.
                    var inputParameter = QlmWebServiceUtils.soapExtension.GetServerInfoEx2Request(string.Empty, dbVersion, productVersion,
                                                                                            dateLastProductUpdate, dateLastAffiliatesUpdate,
                                                                                            serverLicenseKey, portalLicenseKey, webServiceVersion);

                    var outputParameter = wsClient.GetServerInfoEx2(inputParameter);

                    serverLicenseKey = outputParameter.serverLicenseKey;
                    dbVersion = outputParameter.dbVersion;
                    webServiceVersion = outputParameter.webServiceVersion;
                    dateLastProductUpdate = outputParameter.dateLastProductUpdate;
                    productVersion = outputParameter.productVersion;
                    dateLastAffiliatesUpdate = outputParameter.dateLastAffiliatesUpdate;
                    portalLicenseKey = outputParameter.portalLicenseKey;
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught here; any other exception from the server call
                // reaches the caller. A caught network failure leaves serverLicenseKey empty, so
                // the check below throws.
                errorOccurred = GetWebExceptionMessage(GetErrorContext(), e, hostName);
            }

            // An empty key ends the method with a QlmException. This happens both after a caught
            // network failure and when the server returns no key.
            if (String.IsNullOrEmpty(serverLicenseKey))
                throw new QlmException("Could not obtain Server License Key from specified host.");

            LicenseCheck licenseChecker = new LicenseCheck();

            string checkDetails = string.Empty;
            bool licenseAccepted = false;
            // The key is checked with UserDefined binding and an empty second argument.
            // CheckLicense may write its own message into errorOccurred.
            bool result = licenseChecker.CheckLicense(serverLicenseKey,
                                                      String.Empty,
                                                      ref checkDetails,
                                                      ELicenseBinding.UserDefined,
                                                      ref licenseAccepted,
                                                      ref errorOccurred);

            // A failed check still counts as valid when CheckLicense sets licenseAccepted. Only a
            // check that fails and is not accepted throws, and errorOccurred is appended to the
            // exception message.
            if (result == false)
            {
                if (!licenseAccepted)
                    throw new QlmException("Failed verifying license key from specified host. " + errorOccurred);

                serverLicenseValid = true;
            }
            else
               serverLicenseValid = true;
        }

        /// <summary>
        /// Logs into the Quick License Manager.
        /// </summary>
        /// <param name="webServiceUrl">Web server URL (e.g. https://nameOfMyWebService).</param>
        /// <param name="user">Username for credentials.</param>
        /// <param name="pwd">Password for credentials.</param>
        /// <param name="errorMessage">The error message (if fails).</param>
        /// <returns>Login success or failure.</returns>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = String.Empty;
            // The password is encrypted with the wsUtils password key and encryptionEncoding. Only
            // the encrypted form is passed to either transport.
            String encPwd = wsUtils.GetEncryptedString(pwd, wsUtils.GetPassEncKey(), encryptionEncoding);
            string transactionFeedback = String.Empty;
            QlmLicenseLib.QlmWebService.QlmService wsClient;
            ILicenseInfo licenseInfo = new LicenseInfo();

            try
            {
                if (IsRestWebServiceUrl(webServiceUrl))
                {
                    transactionFeedback = RestLogin(GetRestWebServiceUrl(webServiceUrl), user, encPwd);
                }
                else
                {
                    wsClient = GetQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    // The SOAP service returns bytes, which are decoded as UTF-16 with
                    // Encoding.Unicode to get the reply text.
                    var parameter = wsClient.Login(user, encPwd);
                    transactionFeedback = Encoding.Unicode.GetString(parameter);
                }
            }
            catch (WebException e)
            {
                // The network error message is passed to ParseLicenseResponse in place of a reply
                // instead of being thrown.
                transactionFeedback = GetWebExceptionMessage(GetErrorContext(), e, webServiceUrl);
            }

            // Only the boolean result of ParseLicenseResponse decides success. The parsed
            // licenseInfo is not used afterwards.
            bool read = ParseLicenseResponse(transactionFeedback, ref licenseInfo, ref errorMessage);
            bool loginSuccess = false;
            if (!read)
            {
                loginSuccess = false;
            }
            else
            {
                loginSuccess = true;
            }

            return loginSuccess;
        }

        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin,
                                    out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            // All out values start empty or NoError, so each return path leaves them set.
            errorMessage = String.Empty;
            sessionToken = String.Empty;
            errorCode = EServerErrorCode.NoError;

            string transactionFeedback = String.Empty;
            try
            {
                // Encryption runs inside the try block, but only WebException is caught. Other
                // exceptions from encryption or from the client reach the caller.
                String encPwd = wsUtils.GetEncryptedString(pwd, wsUtils.GetPassEncKey(), encryptionEncoding);
                Boolean restUrl = IsRestWebServiceUrl(webServiceUrl);

                if (restUrl)
                {
                    // The REST helper receives sessionToken by ref. On success it is replaced
                    // below by the token read from the reply.
                    transactionFeedback = RestMobileAppLogin(GetRestWebServiceUrl(webServiceUrl), user, encPwd, deviceId, deviceName, forceLogin, ref sessionToken);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsClient = GetQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);

                    var parameter = wsClient.MobileAppLogin(user, encPwd, deviceId, deviceName, forceLogin);
                    transactionFeedback = Encoding.Unicode.GetString(parameter);
                }
            }
            catch (WebException e)
            {
                transactionFeedback = GetWebExceptionMessage(GetErrorContext(), e, webServiceUrl);
            }

            // An empty or whitespace reply sets UnknownError and returns false, with errorMessage
            // left empty. This is the only path that reaches the final return.
            if (string.IsNullOrWhiteSpace(transactionFeedback))
            {
                errorCode = EServerErrorCode.UnknownError;
            }
            else
            {
                ILicenseInfo licenseInfo = new LicenseInfo();
                bool read = ParseLicenseResponse(transactionFeedback, ref licenseInfo, ref errorMessage);

                if (read)
                {
                    // Extract session token from the response
                    sessionToken = ExtractLicenseFromXml(transactionFeedback);
                    // Success is returned even when the reply holds no token. In that case
                    // sessionToken is null.
                    return true;
                }
                else
                {
                    // On failure, the server error code is read from the licenseInfo that
                    // ParseLicenseResponse filled.
                    errorCode = licenseInfo.GetServerErrorCode();
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Follows the same steps as MobileAppLogin, minus the forceLogin flag, but it has no
        /// empty-reply check. Every reply, including an empty one, goes straight to
        /// ParseLicenseResponse, and on failure errorCode comes from licenseInfo.
        /// </summary>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd,
                                          string deviceId, string deviceName,
                                          out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = String.Empty;
            sessionToken = String.Empty;
            errorCode = EServerErrorCode.NoError;

            string transactionFeedback = String.Empty;
            try
            {
                String encPwd = wsUtils.GetEncryptedString(pwd, wsUtils.GetPassEncKey(), encryptionEncoding);
                Boolean restUrl = IsRestWebServiceUrl(webServiceUrl);

                if (restUrl)
                {
                    transactionFeedback = RestMobileAppVerifySession(GetRestWebServiceUrl(webServiceUrl), user, encPwd, deviceId, deviceName, ref sessionToken);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsClient = GetQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);
                    var parameter = wsClient.MobileAppVerifySession(user, encPwd, deviceId, deviceName);
                    transactionFeedback = Encoding.Unicode.GetString(parameter);
                }
            }
            catch (WebException e)
            {
                transactionFeedback = GetWebExceptionMessage(GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            bool read = ParseLicenseResponse(transactionFeedback, ref licenseInfo, ref errorMessage);
            bool loginSuccess = false;
            // On success, sessionToken is overwritten with the token from the reply XML, which can
            // be null.
            if (read)
            {
                // Extract session token from the response
                sessionToken = ExtractLicenseFromXml(transactionFeedback);
                loginSuccess = true;
            }
            else
            {
                errorCode = licenseInfo.GetServerErrorCode();
            }

            return loginSuccess;
        }

        #region Private Helper Methods

        /// <summary>
        /// Extracts the current session token from the login response.
        /// </summary>
        /// <param name="response">The login response to get the session token from.</param>
        /// <returns>Session token</returns>
        private static string ExtractLicenseFromXml(string response)
        {
            // Null, empty or whitespace input gives null, and so does any reply that is not
            // well-formed XML.
            if (String.IsNullOrWhiteSpace(response))
                return null;

            // Text before the first '<' is dropped, so "OK<Reply/>" is parsed starting at
            // "<Reply". With no '<' the index is -1, the string is left unchanged, and a parse
            // failure lands in the catch.
            Int32 jsonPrefixIndex = response.IndexOf('<');
            if (jsonPrefixIndex > 0)
                response = response.Substring(jsonPrefixIndex);

            try
            {
                var firstXml = XDocument.Parse(response);
                // The token is first read, unchanged, from a sessionToken attribute on a Server
                // child of the root element.
                XElement node = firstXml.Root.Element("Server");
                string serverToken = (node != null ? (node.Attribute("sessionToken") != null ? node.Attribute("sessionToken").Value : null) : null);

                // If that gives nothing, the root's own sessionToken attribute is used after it
                // passes through Bratelor.Encryption.DecodeFrom64. Only this second form is
                // decoded.
                if (String.IsNullOrEmpty(serverToken))
                {
                    XElement node2 = firstXml.Root;
                    serverToken = (node2 != null ? (node2.Attribute("sessionToken") != null ? Bratelor.Encryption.DecodeFrom64(node2.Attribute("sessionToken").Value) : null) : null);
                }

                // A whitespace-only token becomes null, so callers get one "no token" value.
                return (String.IsNullOrWhiteSpace(serverToken) ? null : serverToken);
            }
            catch (XmlException)
            {
                // Only XmlException is turned into null. Other exceptions, such as ones from
                // decoding, reach the caller.
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Sends the device id and session token to end a session. Unlike the login calls, it
        /// returns no token. Success depends only on ParseLicenseResponse, and on failure errorCode
        /// is read from licenseInfo.
        /// </summary>
        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = String.Empty;
            errorCode = EServerErrorCode.NoError;
            string transactionFeedback = String.Empty;

            try
            {
                String encPwd = wsUtils.GetEncryptedString(user, wsUtils.GetPassEncKey(), encryptionEncoding);
                Boolean restUrl = IsRestWebServiceUrl(webServiceUrl);

                if (restUrl)
                {
                    // Both transports receive the output of the encryption step above as their
                    // first argument.
                    transactionFeedback = RestMobileAppLogout(GetRestWebServiceUrl(webServiceUrl), encPwd, deviceId, sessionToken);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService wsClient = GetQlmWebService(webServiceUrl, GetWebServiceProxy(), enableSoapExtension);

                    var parameter = wsClient.MobileAppLogout(encPwd, deviceId, sessionToken);
                    // As in the other SOAP calls, the reply bytes are decoded as UTF-16 before
                    // parsing.
                    transactionFeedback = Encoding.Unicode.GetString(parameter);
                }
            }
            catch (WebException e)
            {
                transactionFeedback = GetWebExceptionMessage(GetErrorContext(), e, webServiceUrl);
            }

            ILicenseInfo licenseInfo = new LicenseInfo();
            bool read = ParseLicenseResponse(transactionFeedback, ref licenseInfo, ref errorMessage);
            bool loginSuccess = false;
            if (!read)
            {
                loginSuccess = false;
                errorCode = licenseInfo.GetServerErrorCode();
            }
            else
            {
                loginSuccess = true;
            }

            return loginSuccess;
        }
    }
}
