/*
 * Connects the license object to a license web service: it checks the server's own license, logs
 * users and mobile devices in, and also builds feature strings and writes event records. Each
 * network call uses IsSoapServiceMode to pick either the CreateSoap helper or a web-service proxy
 * from wsUtils, and encodes passwords with the same key and encoding. A WebException becomes text
 * from ProcessWebException; Login and the mobile calls then pass that text to
 * UtilityDispatchMethods like a normal reply. The serverLicenseValid flag and the static
 * qlmLogFile and qlmLogWriter are the state shared across calls.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using QLM.Internal;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            // String concatenation treats a null featureSet or featureID as empty, so this never
            // throws on null input.
            return featureSet + StringResourceLookup.kol(125781) + featureID + StringResourceLookup.kol(125783);
        }

        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
            // Any int is cast straight to the enum, so values with no named member are passed to
            // LogEntry unchanged.
            VelsaTo.LogEntry((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
        }

        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                // Logging is skipped entirely while no log file path is set.
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    // The writer is opened once, on first use, and is then shared by every later
                    // call because it is static.
                    if (qlmLogWriter == null)
                    {
                        string filePath = Path.GetDirectoryName(qlmLogFile);
                        string fileName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string fileExt = Path.GetExtension(qlmLogFile);
                        // Each failed open renames qlmLogFile from the original directory, name
                        // and extension plus the loop index and then tries again. If the original
                        // file and candidate 0 are both locked, the writer ends up on candidate 1.
                        // The new name is kept for later calls.
                        for (int i = 0; i < 100; i++)
                        {
                            try
                            {
                                qlmLogWriter = new StreamWriter(qlmLogFile, true);
                                qlmLogWriter.AutoFlush = true;
                                break;//break out on successfull access
                            }
                            catch
                            {
                                // The index is that of the attempt that just failed, so the next
                                // pass opens the file built from this index.
                                qlmLogFile = string.Format(StringResourceLookup.kol(125785), filePath, fileName, i, fileExt);
                            }

                        }
                    }

                    // Each record holds the UTC time, the entry type name, eventID:module and the
                    // message on one line. AutoFlush writes it to disk at once.
                    string logRec = string.Format("{0} {1} {2}:{3} {4}",
                        DateTime.UtcNow.ToString(StringResourceLookup.kol(125698)), eType.ToString(), eventID, module, msg);
                    // If all 100 opens failed, qlmLogWriter is still null here, and the exception
                    // that follows is caught below.
                    qlmLogWriter.WriteLine(logRec);
                }
            }
            catch (Exception e)
            {
                ; // ignore
            }
        }

        internal void ValidateServerLicense(string webServiceUrl, ref string errorMessage)
        {
            // After one successful validation, later calls return at once without contacting the
            // server.
            if (serverLicenseValid)
                return;

            string serverLicenseKey = string.Empty;

            try
            {
                errorMessage = string.Empty;
                string dbVersion = string.Empty;
                string productVersion = string.Empty;
                DateTime dateLastProductUpdate = DateTime.MinValue;
                DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                string portalLicenseKey = string.Empty;
                string webServiceVersion = string.Empty;

                // Both branches fill the same locals. Only serverLicenseKey is used after the
                // fetch.
                if (IsSoapServiceMode(webServiceUrl))
                {
                    QlmLicense.CreateSoap().SGetServerInfoEx2(webServiceUrl, string.Empty, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.wsUtils.CreateQlmWebService(webServiceUrl);
                    // The proxy path sends the empty initial values in a request struct and then
                    // copies each field back from the response, matching the SOAP call's ref
                    // outputs.
                    QlmAspService.GetServerInfoEx2Request request = QlmWebServiceUtils.CreateGetServerInfoEx2RequestStruct(QlmWebServiceUtils.soapExtension, string.Empty, dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
                    QlmAspService.GetServerInfoEx2Response response = ws.QlmGetServerInfoEx2(request);

                    dbVersion = response.dbVersion;
                    productVersion = response.productVersion;
                    dateLastProductUpdate = response.dateLastProductUpdate;
                    dateLastAffiliatesUpdate = response.dateLastAffiliatesUpdate;
                    serverLicenseKey = response.serverLicenseKey;
                    portalLicenseKey = response.portalLicenseKey;
                    webServiceVersion = response.webServiceVersion;
                }
            }
            catch (WebException we)
            {
                // The key stays empty after a WebException, so the throw below follows.
                // errorMessage is written before that throw.
                errorMessage = wsUtils.ProcessWebException(this.GetType(), we, webServiceUrl);
            }

            if (string.IsNullOrEmpty(serverLicenseKey))
            {
                throw new Exception(StringResourceLookup.kol(125718));
            }

            LicenseCheck licenseCheck = new LicenseCheck();
            bool allowed = false;
            string computerKey = string.Empty;

            // The throw happens only when validation fails and allowed is false. A failed check
            // that still reports allowed as true falls through and marks the server valid.
            if (!licenseCheck.ValidateLicense(serverLicenseKey, string.Empty, ref computerKey, ELicenseBinding.UserDefined, ref allowed, ref errorMessage))
            {
                if (!allowed)
                {
                    throw new Exception(StringResourceLookup.kol(125638) + errorMessage);
                }
            }

            // This is reached only when the key is present and was accepted, and it sets the cache
            // checked at the top.
            serverLicenseValid = true;
        }

        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;

            string soapResult = string.Empty;

            try
            {
                // The password is encoded before the mode is chosen, so both transports receive
                // the same encoded value.
                string encPwd = wsUtils.EncodeString(pwd, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (IsSoapServiceMode(webServiceUrl))
                {
                    soapResult = QlmLicense.CreateSoap().SLogin(webServiceUrl, user, encPwd);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.wsUtils.CreateQlmWebService(webServiceUrl);
                    soapResult = ws.QLogin(user, encPwd);
                }
            }
            catch (WebException we)
            {
                // The web error text takes the place of the server reply, so it is parsed below
                // like a normal response.
                soapResult = wsUtils.ProcessWebException(this.GetType(), we, webServiceUrl);
            }

            ILicenseInfo msi;
            // The result and errorMessage come only from parsing the reply. The parsed info object
            // is discarded.
            bool result = UtilityDispatchMethods.Deserialize_LicenseInfoResponse(this, soapResult, out msi, out errorMessage);

            return result;
        }

        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string soapResult = string.Empty;

            try
            {
                string encPwd = wsUtils.EncodeString(pwd, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (IsSoapServiceMode(webServiceUrl))
                {
                    soapResult = QlmLicense.CreateSoap().SMobileAppLogin(webServiceUrl, user, encPwd, deviceId, deviceName, forceLogin);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.wsUtils.CreateQlmWebService(webServiceUrl);
                    soapResult = ws.QMobileAppLogin(user, encPwd, deviceId, deviceName, forceLogin);
                }
            }
            catch (WebException we)
            {
                soapResult = wsUtils.ProcessWebException(this.GetType(), we, webServiceUrl);
            }

            // An empty reply returns UnknownError without parsing. This can happen if the
            // transport or the error handler returned nothing.
            if (string.IsNullOrEmpty(soapResult))
            {
                errorCode = EServerErrorCode.UnknownError;
                return false;
            }

            ILicenseInfo msi;
            bool isValid = UtilityDispatchMethods.Deserialize_LicenseInfoResponse(this, soapResult, out msi, out errorMessage);
            if (!isValid)
            {
                // On failure the error code comes from the parsed info object, and sessionToken
                // stays empty.
                errorCode = UtilityDispatchMethods.GetServerErrorCode(msi);
                return isValid;
            }

            // The token is read from the raw reply text only after it parsed as valid.
            sessionToken = UtilityDispatchMethods.GetSessionKeyLicenseInfoResponse(soapResult);

            return isValid;
        }

        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string soapResult = string.Empty;

            try
            {
                string encPwd = wsUtils.EncodeString(pwd, wsUtils.GetEncryptionKey(), encryptionEncoding);

                if (IsSoapServiceMode(webServiceUrl))
                {
                    soapResult = QlmLicense.CreateSoap().SMobileAppVerifySession(webServiceUrl, user, encPwd, deviceId, deviceName);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService ws = this.wsUtils.CreateQlmWebService(webServiceUrl);
                    soapResult = ws.QMobileAppVerifySession(user, encPwd, deviceId, deviceName);
                }
            }
            catch (WebException we)
            {
                soapResult = wsUtils.ProcessWebException(this.GetType(), we, webServiceUrl);
            }

            // The reply is parsed without an empty check first. Failure and success are then
            // handled as in MobileAppLogin, except that no forceLogin flag is sent.
            ILicenseInfo msi;
            bool isValid = UtilityDispatchMethods.Deserialize_LicenseInfoResponse(this, soapResult, out msi, out errorMessage);
            if (!isValid)
            {
                errorCode = UtilityDispatchMethods.GetServerErrorCode(msi);
                return isValid;
            }

            sessionToken = UtilityDispatchMethods.GetSessionKeyLicenseInfoResponse(soapResult);

            return isValid;
        }
        /// <summary>
        /// Returns the sessionKey attribute from an XML reply, or null when the input is empty, is
        /// not XML, or has no usable key.
        /// </summary>
        private static string ExtractResponseMessage(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;

            //remove junk chars at the beginning of the xml structure
            int indexOfLt = content.IndexOf('<');
            // Text before the first '<' is dropped. If there is no '<' at all, the text stays as
            // it is and normally fails to parse, which gives null.
            if (indexOfLt > 0)
            {
                content = content.Substring(indexOfLt);
            }

            try
            {
                XDocument doc = XDocument.Parse(content);
                // The child element named QLicenseInfoResponse under the root is checked first.
                XElement rootElement = doc.Root.Element("QLicenseInfoResponse");
                string key = rootElement != null ? rootElement.Attribute("sessionKey")?.Value : null;

                //fall back to the session key on the root element
                if (string.IsNullOrEmpty(key))
                {
                    // For a reply like junk followed by <QLicenseInfoResponse sessionKey="abc"/>,
                    // the root has no such child, so this fallback reads "abc" from the root
                    // itself.
                    XElement licInfoElement = doc.Root;
                    key = licInfoElement != null ? licInfoElement.Attribute("sessionKey")?.Value : null;
                }

                // A key that is empty or only whitespace gives null, so callers only ever get a
                // real key or null.
                return string.IsNullOrWhiteSpace(key) ? null : key;
            }
            catch (XmlException)
            {
                // Malformed XML is reported as null instead of throwing.
                return null;
            }
        }
    }
}
