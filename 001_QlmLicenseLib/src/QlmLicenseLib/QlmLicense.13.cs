using System;
using System.ComponentModel;
using System.Data;
using System.IO.Compression;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Xml;
using QLM.Internal;
using QlmAspService;
using QlmLicenseLib.QlmWebService;
using System.Text;
using Microsoft.Win32;
using System.ServiceModel;
using System.Security.Principal;
using System.Threading;
using System.ServiceModel.Channels;
using EventLogEntryType = VelsaTo.EventLogEntryType;

namespace QlmLicenseLib
{
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    // QlmLicense Class                                                                                               //
    ////////////////////////////////////////////////////////////////////////////////////////////////////////////////////
    ///<summary>
    /// <para xml:lang="en">Provides software licensing and activation capabilities</para>
    /// <para xml:lang="de">Bietet Software Lizenzierung und Aktivierungsfunktionen</para>
    ///</summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Any failure while opening or writing the log is swallowed, so logging can never throw
        /// into the caller.
        /// </summary>
        public static void LogEvent_Old(EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    //Very very basic logging
                    if (qlmLogWriter == null)
                    {
                        string path = Path.GetDirectoryName(qlmLogFile);
                        string file = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string extension = Path.GetExtension(qlmLogFile);
                        // Each retry rebuilds the name from the original directory, base name and
                        // extension, so names do not pile up. C:\logs\QlmLicense.log is retried as
                        // C:\logs\QlmLicense-0.log, then -1, up to -99. After the loop qlmLogFile
                        // keeps the last name tried.
                        for (int i = 0; i < 100; i++)
                        {
                            try
                            {
                                qlmLogWriter = new StreamWriter(Environment.ExpandEnvironmentVariables(qlmLogFile), true);
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch 
                            {
                                //Sometimes the file is locked. For example, if many users are logging on to a server, and the file is stored on the server.
                                //So in this case try a different file name. Let's say: QlmLicense_1.log
                                qlmLogFile = string.Format("{0}\\{1}-{2}{3}", path, file, i, extension);
                            }
                        }
                    }

                    // If all 100 attempts failed, qlmLogWriter is still null here. The write then
                    // throws inside the outer try and the message is dropped without any report.
                    string s = string.Format("{0} - {1} - {2} - {3} - {4}", DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss"), eType.ToString(), eventID, module, msg);
                    qlmLogWriter.WriteLine(s);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The result is cached in serverLicenseValid, so once the server licence passes, later
        /// calls return at once without contacting the server.
        /// </summary>
        internal void ValidateServerLicense(string webServiceUrl, ref string errorMessage)
        {
            if (serverLicenseValid) { return; }

            string key = string.Empty;
            bool endOfSupportWarning = false;

            try
            {
                errorMessage = string.Empty;
                //Get the server license
                string strDbVersion = string.Empty;
                string strProductVersion = string.Empty;
                DateTime dateLastProductUpdate = DateTime.MinValue;
                DateTime dateLastAffiliatesUpdate = DateTime.MinValue;
                string portalLicenseKey = string.Empty;
                string webServiceCompatibilityVersion = string.Empty;

                if (UseNetCoreServer(webServiceUrl))
                {
                    this.GetServerInfoEx2(GetWebServiceUrl(webServiceUrl), string.Empty, ref strDbVersion, ref strProductVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref key, ref portalLicenseKey, ref webServiceCompatibilityVersion);
                }
                else
                {
                    QlmLicenseLib.QlmWebService.QlmService qlmServiceLicense = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension);
                    QlmAspService.GetServerInfoEx2Request req = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension,
                        string.Empty, strDbVersion, strProductVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, key, portalLicenseKey, webServiceCompatibilityVersion);
                    QlmAspService.GetServerInfoEx2Response resp = qlmServiceLicense.GetServerInfoEx2Async(req).Result;
                    strDbVersion = resp.dbVersion;
                    strProductVersion = resp.productVersion;
                    dateLastProductUpdate = resp.dateLastProductUpdate;
                    dateLastAffiliatesUpdate = resp.dateLastAffiliatesUpdate;
                    key = resp.serverLicenseKey;
                    portalLicenseKey = resp.portalLicenseKey;
                    webServiceCompatibilityVersion = resp.webServiceVersion;
                }

            }
            catch (WebException _se)
            {
                errorMessage = ConstructErrorResponse(Resources.strErrorGettingLicense, _se, webServiceUrl);
            }
            
            if (string.IsNullOrEmpty(key)) { throw new Exception("The QLM License Server does not have a license."); }

            LicenseCheck lc = new LicenseCheck();
            endOfSupportWarning = false;
            string lErrorMessage = string.Empty;
            // errorMessage is passed by ref here and can be overwritten, so the text from a caught
            // WebException above may not survive.
            if (lc.ValidateLicense(key, string.Empty, ref lErrorMessage, ELicenseBinding.UserDefined, ref endOfSupportWarning, ref errorMessage))
            {
                serverLicenseValid = true;
            }
            else
            {
                //The server may have expired, but it has to be the latest version that is able to work offline
                //The end of support version provided to the partner, will tell the partner the latest version that has been released by Bratelor, when support has expired
                if (endOfSupportWarning)
                {
                    serverLicenseValid = true;
                }
                else
                {
                    throw new Exception(string.Format("The QLM License Server license key is not valid. {0}", errorMessage));
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Before calling TrialActivation, InstallLicense or ValidateLicense, 
        /// LoginUser can be used to authenticate a user with QLM, and retrieve 
        /// all the licenses he has already purchased.
        /// On success, set the licensekey returned (which is the license key 
        /// you sell your software with).
        /// On failure, call TrialActivation(), to allow the user to try the software.
        /// Several of the methods in this class are not supported when licensing in Cloud mode.
        /// This method is also support when licensing in Cloud mode.
        /// </para>
        /// <para xml:lang="de">
        /// Vor dem Aufruf von TrialActivation, InstallLicense oder ValidateLicense, 
        /// LoginUser Kann verwendet werden, um einen Benutzer mit QLM zu authentifizieren, und alle Lizenzen 
        /// zurückgeben, die er bereits gekauft hat. Bei Erfolg setzen Sie den LicenseKey 
        /// (Dies ist der Lizenzschlüssel, den Sie für die Lizenzierung Ihrer Software verwenden).
        /// Im Falle einer Fehler, ufen Sie TrialActivation () auf, damit der Nutzer die Software testen kann.
        /// Viele der Methoden in dieser Klasse werden nicht unterstützt, wenn die Lizenzierung über die Cloud erfolgt.
        /// Diese Methode wird jedoch für eine Lizenzierung über die CLoud unterstützt.
        /// </para>
        /// </summary>
        /// <returns>
        /// <para xml:lang="en">
        /// True on success, and retrieves a valid license. 
        /// False on failure. It is recommended to call TrialActivation, to use the software in trial mode.
        /// </para>
        /// <para xml:lang="de">
        /// Bei einem erfolgreichen Anmeldung gibt True zurück, und ruft eine gültige Lizenz ab. 
        /// Im Falle eine Fehler gibt False zurück.
        /// Es wird empfohlen, je nach Ergebniss dieser Methode, die TrialActivation Methode aufzurufen, um die Software im Testmodus zu verwenden.
        /// </para>
        /// </returns>
        /// <param name="webServiceUrl">
        /// <para xml:lang="en">
        /// The url to the QLM server to point to.
        /// Leave blank to point to the Bratelor QLM Cloud server.
        /// Otherwise specify a valid Bratelor QLM server. eg: http://www.yourdomain.example/QLM/QlmLicenseWebServices.asmx, 
        /// or http://192.168.0.22:90/QLM/QlmLicenseWebServices.asmx, or HTTPS://203.0.113.123:8080/QLM/QlmLicenseWebServices.asmx (SSL).
        /// </para>
        /// <para xml:lang="de">
        /// Die URL zu der QLM-Server, um auf zu verweisen.
        /// Bitte leer lassen, um auf den Bratelor QLM Cloud-Server zu verweisen.
        /// Andernfalls geben eine gültige Bratelor QLM Server an. Zum Beispiel: http://www.IhreDomaene.example/QLM/QlmLicenseWebServices.asmx, 
        /// Oder auch http://192.168.0.22:90/QLM/QlmLicenseWebServices.asmx, Oder auch HTTPS://203.0.113.123:8080/QLM/QlmLicenseWebServices.asmx (SSL).
        /// </para>
        /// </param>
        /// <param name="user">
        /// <para xml:lang="en">
        /// Mandatory field appropriate for the scenario:
        /// a) Enter the username that is used to login to the Bratelor QLM Cloud Portal, or
        /// b) Enter the username that is used to login to your company's own QLM portal, or
        /// c) Enter the username that is used to login to your company's own QLM portal on-premise.
        /// d) If using online sales credentials when customers can only authenticate online, enter registered email address or a licence key associated with the user account (if desired).
        /// </para>
        /// <para xml:lang="de">
        /// Erforderliches Feld, je nach Scenario:
        /// a) Geben Sie den User Name ein, mit dem Sie sich am Bratelor QLM Cloud Portal einloggen oder
        /// b) Geben Sie den Benutzernamen ein, der für die Anmeldung an QLM Portal Ihres Unternehmens verwendet wird, oder
        /// c) Geben Sie den Benutzernamen ein, der für die Anmeldung für QLM On-Premise Portal Ihrer Firma verwendet wird.
        /// d) If using online sales credentials when customers can only authenticate online, enter registered email address or a licence key associated with the user account (if desired).
        /// </para>
        /// </param>
        /// <param name="pwd">Password</param>
        /// <param name="errorMessage">
        /// <para xml:lang="en">
        /// If login fails, the error message is returned in this parameter.
        /// </para>
        /// <para xml:lang="de">
        /// Falls die Anmeldung fehlschlägt, wird die Fehlermeldung in diesem Parameter zurückgegeben.
        /// </para>
        /// </param>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;
            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    results = this.LogIn(GetWebServiceUrl(webServiceUrl), user, encryptedPwd);
                }
                else
                {
                    results = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).LogInAsync(user, encryptedPwd).Result;
                }
            }
            catch (WebException _se)
            {
                results = ConstructErrorResponse(Resources.strErrorGettingLicense, _se, webServiceUrl);
            }

            //Parse the server error, and return a nice error to the user

            ILicenseInfo licenseInfo = new LicenseInfo();
            // Only WebException is converted into a parseable result; other exceptions from
            // encryption or the service call propagate. The licenseInfo filled by ParseResults is
            // discarded; only success and errorMessage reach the caller.
            if (ParseResults(results, ref licenseInfo, ref errorMessage))
            {
                //Just by checking the results is valid, a lot of it can be ascertained.
                return true;
            }
            return false;
        }

        public bool MobileAppLogin(string webServiceUrl, string user, string pwd,
            string deviceId, string deviceName, bool forceLogin, out string sessionToken,
            out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string results = string.Empty;
            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    results = this.MobileAppLogin(GetWebServiceUrl(webServiceUrl), user, encryptedPwd, deviceId, deviceName, forceLogin, ref sessionToken);
                }
                else
                {
                    results = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppLoginAsync(user, encryptedPwd, deviceId, deviceName, forceLogin).Result;
                }
            }
            catch (WebException _se)
            {
                results = ConstructErrorResponse(Resources.strErrorGettingLicense, _se, webServiceUrl);
            }

            // A blank reply is not parsed. It is reported as UnknownError with an empty
            // errorMessage, unlike Login and MobileAppVerifySession, which pass blank results to
            // ParseResults.
            if (string.IsNullOrWhiteSpace(results))
            {
                errorCode = EServerErrorCode.UnknownError;
            }
            else
            {
                //Parse the server error, and return a nice error to the user
                ILicenseInfo licenseInfo = new LicenseInfo();
                if (ParseResults(results, ref licenseInfo, ref errorMessage))
                {
                    // The token is read from the raw reply string, separately from ParseResults,
                    // and can be null even when the call succeeded.
                    sessionToken = ExtractSessionToken(results);
                    return true;
                }
                else
                {
                    errorCode = licenseInfo.ServerErrorCode;
                }
            }

            return false;
        }

        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd,
            string deviceId, string deviceName, out string sessionToken,
            out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string results = string.Empty;
            try
            {
                string encryptedPwd = wsUtils.Encrypt(pwd, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    results = this.MobileAppVerifySessionEx(GetWebServiceUrl(webServiceUrl), user, encryptedPwd, deviceId, deviceName, ref sessionToken);
                }
                else
                {
                    results = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppVerifySessionExAsync(user, encryptedPwd, deviceId, deviceName).Result;
                }
            }
            catch (WebException _se)
            {
                results = ConstructErrorResponse(Resources.strErrorGettingLicense, _se, webServiceUrl);
            }

            //Parse the server error, and return a nice error to the user
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(results, ref licenseInfo, ref errorMessage))
            {
                //Just by checking the results is valid, a lot of it can be ascertained.
                sessionToken = ExtractSessionToken(results);
                return true;
            }
            else
            {
                errorCode = licenseInfo.ServerErrorCode;
            }

            return false;
        }

        /// <summary>
        /// Any text before the first '&lt;' is dropped so a prefixed reply still parses as XML. The
        /// &lt;session token="..."&gt; element is preferred, and the root sessionToken attribute is
        /// the fallback. Null is returned for blank input, malformed XML or a missing or whitespace
        /// token, never an empty string.
        /// </summary>
        private static string ExtractSessionToken(string results)
        {
            if (string.IsNullOrWhiteSpace(results)) { return null; }
            int xmlStart = results.IndexOf('<');
            if (xmlStart > 0)
            {
                results = results.Substring(xmlStart);
            }
            try
            {
                XDocument doc = XDocument.Parse(results);
                string sessionToken = doc.Root.Element("session")?.Attribute("token")?.Value;

                if (string.IsNullOrEmpty(sessionToken))
                {
                    sessionToken = doc.Root?.Attribute("sessionToken")?.Value.ToString();
                }
                return string.IsNullOrWhiteSpace(sessionToken) ? null : sessionToken;
            }
            catch (XmlException) { }
            return null;
        }

        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken,
            out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string results = string.Empty;
            try
            {
                // Logout encrypts the user name. The login and verify calls encrypt the password
                // instead and send the user in plain form.
                string encryptedUser = wsUtils.Encrypt(user, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    results = this.MobileAppLogout(GetWebServiceUrl(webServiceUrl), encryptedUser, deviceId, sessionToken);
                }
                else
                {
                    results = CreateConfiguredServiceClient(webServiceUrl, GUID, enableSoapExtension).MobileAppLogoutAsync(encryptedUser, deviceId, sessionToken).Result;
                }
            }
            catch (WebException _se)
            {
                results = ConstructErrorResponse(Resources.strErrorGettingLicense, _se, webServiceUrl);
            }

            //Parse the server error, and return a nice error to the user
            ILicenseInfo licenseInfo = new LicenseInfo();
            if (ParseResults(results, ref licenseInfo, ref errorMessage))
            {
                //Just by checking the results is valid, a lot of it can be ascertained.
                return true;
            }
            else
            {
                errorCode = licenseInfo.ServerErrorCode;
            }

            return false;
        }

        /// <summary>
        /// <para xml:lang="en">Parses the results text returned from the QLM Web service, and extracts the Boolean value.</para>
        /// <para xml:lang="de">Parst die Ergebnisse vom QLM Webdienst, und extrahiert den Booleschen Wert</para>
        /// <param name="results">
        /// <para xml:lang="en">XML results from the QLM webservice.</para>
        /// <para xml:lang="de">Die XML-Antwort vom QLM Webdienst.</para>
        /// </param>
        /// </summary>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool returnValue = defaultValue;
            errorMsg = string.Empty;
            try
            {
                // The XmlResolver is null so DTDs and external entities in the reply are never
                // fetched.
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(results);
                    XmlNode root = doc.SelectSingleNode("ZenvoTor");
                    if (root != null)
                    {
                        XmlNode error = root.SelectSingleNode("error");
                        if (error != null)
                        {
                            errorMsg = error.InnerText;
                        }
                        XmlNode node = root.SelectSingleNode(tag);
                        if (node != null)
                        {
                            try
                            {
                                returnValue = Convert.ToBoolean(node.InnerText);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            return returnValue;
        }

        /// <summary>
        /// <para xml:lang="en">Parses the results text returned from the QLM Web service, and extracts the integer value.</para>
        /// <para xml:lang="de">Parst die Ergebnisse vom QLM Webdienst, und extrahiert den ganzzahligen Wert</para>
        /// <param name="results">
        /// <para xml:lang="en">XML results from the QLM webservice.</para>
        /// <para xml:lang="de">Die XML-Antwort vom QLM Webdienst.</para>
        /// </param>
        /// </summary>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            int returnValue = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(results))
                {
                    XmlDocument doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(results);
                    XmlNode root = doc.SelectSingleNode("ZenvoTor");
                    if (root != null)
                    {
                        XmlNode error = root.SelectSingleNode("error");
                        if (error != null)
                        {
                            errorMsg = error.InnerText;
                        }
                        XmlNode node = root.SelectSingleNode(tag);
                        if (node != null)
                        {
                            try
                            {
                                returnValue = Convert.ToInt32(node.InnerText);
                            }
                            catch { }
                        }
                    }
                }
            }
            catch { }
            return returnValue;
        }

        /// <summary>
        /// Reads in fixed 100-byte chunks, so byteArray must hold at least 100 bytes on entry or
        /// the first Read throws. The array doubles whenever fewer than 100 free bytes would
        /// remain. For example, a 256-byte array reaches 200 bytes read, 300 &gt;= 256, and grows
        /// to 512. The caller gets the grown array through ref and must use the returned count, not
        /// its length.
        /// </summary>
        private static int ReadGZipIntoBuffer(GZipStream stream, ref byte[] byteArray)
        {
            int bytesRead = 0;
            int totalBytesRead = 0;
            int arraySize = byteArray.GetLength(0);

            bool eofReached = false;
            do
            {
                bytesRead = stream.Read(byteArray, totalBytesRead, 100);
                totalBytesRead += bytesRead;
                if (bytesRead == 0)
                {
                    eofReached = true;
                }
                else
                {
                    // Growing before the next read guarantees the following Read(...,
                    // totalBytesRead, 100) always has 100 bytes of room.
                    if ((totalBytesRead + 100) >= arraySize)
                    {
                        arraySize *= 2;
                        Array.Resize<byte>(ref byteArray, arraySize);
                    }
                }
            } while (!eofReached);

            return (totalBytesRead);
        }

        /// <summary>
        /// The argument is XML text, not a path; the reader parses the string itself. The "bk"
        /// prefix is bound to the msdata namespace so DataSet schema annotations with that prefix
        /// resolve. A null resolver stops external entities from loading.
        /// </summary>
        private DataSet ReadDataSetFromXml(string xmlSchema)
        {
            XmlNameTable nameTable = new NameTable();
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(nameTable);
            namespaceManager.AddNamespace("bk", "urn:schemas-microsoft-com:xml-msdata");
            XmlParserContext context = new XmlParserContext(null, namespaceManager, null, XmlSpace.None);
            XmlTextReader reader = new XmlTextReader(xmlSchema, XmlNodeType.Document, context);
            reader.XmlResolver = null;
            DataSet ds = new DataSet();
            ds.ReadXml(reader, XmlReadMode.Auto);
            return ds;
        }

        /// <summary>
        /// Reinterprets the raw bytes as UTF-16 code units in the machine's byte order, with no
        /// encoding conversion. The byte length must be even. With an odd length the char array is
        /// one byte short of the copy size, and BlockCopy throws.
        /// </summary>
        private string BytesToCharString(byte[] bytes)
        {
            //Decoding for unicode char[] only. Can't use ASCII decoding because this will truncate unicode strings.
            char[] chars = new char[bytes.Length / sizeof(char)];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        /// <summary>
        /// Copies until Read returns 0; a stream that blocks will block here.
        /// </summary>
        private void CopyStreamContents(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) != 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }

        /// <summary>
        /// FileMode.Create truncates or replaces an existing output file, so a failed decompression
        /// can leave a partial file behind.
        /// </summary>
        private void DecompressFileToFile(string inputFile, string outputFile)
        {
            using (FileStream sourceFile = new FileStream(inputFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream destinationFile = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
                {
                    using (GZipStream compressionStream = new GZipStream(sourceFile, CompressionMode.Decompress))
                    {
                        compressionStream.CopyTo(destinationFile);
                    }
                }
            }
        }

        /// <summary>
        /// The decompressed bytes are decoded as UTF-8, matching CompressStringToBytes.
        /// </summary>
        private string DecompressBytesToString(byte[] buffer)
        {
            using (MemoryStream inputStream = new MemoryStream(buffer))
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(inputStream, CompressionMode.Decompress))
                    {
                        CopyStreamContents(compressionStream, memStream);
                    }
                    return Encoding.UTF8.GetString(memStream.ToArray());
                }
            }
        }

        /// <summary>
        /// The GZipStream must be disposed before memStream.ToArray() runs, because disposing
        /// writes the final deflate block and the gzip footer; reading the buffer inside the inner
        /// using would return truncated data. Disposing the GZipStream also disposes memStream, but
        /// MemoryStream.ToArray still works on a disposed stream.
        /// </summary>
        private byte[] CompressStringToBytes(string s)
        {
            using (MemoryStream inputStream = new MemoryStream(Encoding.UTF8.GetBytes(s)))
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    using (GZipStream compressionStream = new GZipStream(memStream, CompressionMode.Compress))
                    {
                        CopyStreamContents(inputStream, compressionStream);
                    }
                    return memStream.ToArray();
                }
            }
        }

        /// <summary>
        /// UTF-8 byte count equals the char count only when every char is ASCII. "abc" gives 3
        /// bytes and is returned as is, while "é" gives 2 bytes for 1 char and the whole string is
        /// Base64-encoded. With enableMultibyte off the string is always returned unchanged.
        /// </summary>
        private string EncodeBase64IfMultibyte(string s)
        {
            if (enableMultibyte) //Multibyte char like Chinese
            {
                byte[] bytes = Encoding.UTF8.GetBytes(s);
                if (bytes.Length == s.Length)
                {
                    //Not multibyte
                    return (s);
                }
                else
                {
                    //Encode a multibyte string.
                    return (Convert.ToBase64String(bytes));
                }
            }
            else
            {
                return (s);
            }
        }

        private bool IsServerSideAvailable
        {
            get { return (true); }
        }

        private bool IsClientSideAvailable
        {
            get { return (true); }
        }

        private bool IsLicenseFeatureEnabled()
        {
            return (true);
        }

        private bool IsTrialFeatureEnabled()
        {
            return (true);
        }

        private bool IsNetLicenseManagerUsable
        {
            get
            {
                // Usable unless the status carries DoNotNotifyServerOfLicenseStatusChange.
                if (HasFlag(netLicenseMgr.Status, (int)ENetLicenseStatus.DoNotNotifyServerOfLicenseStatusChange))
                {
                    return (false);
                }
                else
                {
                    return (true);
                }
            }
        }

        #region Exposed Properties

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // Exposed Properties                                                                                         //
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// <para xml:lang="en">
        /// This is automatically set.
        /// </para>
        /// <para xml:lang="de">
        /// Diese Eigenschaft wird automatisch gesetzt.
        /// </para>
        /// </summary>
        public ELicenseEngineLibrary LicenseEngineLibrary
        {
            get { return licenseEngineLibrary; }
            // The assigned value is ignored; the setter always stores DotNet.
            set { licenseEngineLibrary = ELicenseEngineLibrary.DotNet; }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// This is used to determine the Webservice Product name.
        /// </para>
        /// <para xml:lang="de">
        /// Dies wird verwendet, um den Webservice Produktname zu bestimmen.
        /// </para>
        /// </summary>
        public string ProductName
        {
            get { return (productName); }
            set { productName = value; }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Typically the SDK License is set by Reflection in the Initialize() method, and
        /// appended to the License Inventory Registration Key.
        /// It does not include the registration key dashes.
        /// </para>
        /// <para xml:lang="de">
        /// In der Regel wird das SDK Lizenz mittels Reflection in der Initialize () Methode gesetzt, und
        /// an den Inventar-Registrierungsschlüssel angehängt.
        /// Es wird ohne die Registrierungsschlüssel Bindestriche angehängt.
        /// </para>
        /// </summary>
        public string SdkLicense
        {
            // Dashes are stripped so the stored form matches internal comparisons. Null and empty
            // are stored unchanged.
            set
            {
                //Remove any dashes for internal operations
                if (!string.IsNullOrEmpty(value))
                {
                    sdkLicense = value.Replace("-", string.Empty);
                }
                else
                {
                    sdkLicense = value;
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// The license is bound to a certain computer using a Computer ID. 
        /// This property is used to override the Computer ID that is calculated internally by the component,
        /// and to enable bringing a license from a different computer and using it on the current computer.
        /// For example: it enables a user to take his license to their laptop, or their home office computer.
        /// </para>
        /// <para xml:lang="de">
        /// Die Lizenz ist an einen bestimmten Computer auf Grund einer Computer-ID gebunden. 
        /// Diese Eigenschaft wird verwendet, um die Computer-ID außer Kraft zu setzen, um auf Grund einer intern vom Betreiber berechneten ID,
        /// Zudem kann er- Der User eine Lizenz von einem anderen Computer in einer Lizenzdatei oder einem Lizenzschlüssel von einem anderen Computer verwenden,
        /// und benutzt sie auf dem derzeitigen Rechner.
        /// Zum Beispiel: Diese ermöglicht dem Benutzer die Lizenz auf ihren Laptop zu bekommen, oder ihrem Heim-Computer und somit ist der Benutzer in der Lage auf den Desktop-PC seines Unternehmens zuzugreifen.
        /// </para>
        /// </summary>
        public string ComputerIdentifier { get { return (computerID); } set { computerID = value; } }

        /// <summary>
        /// <para xml:lang="en">
        /// Defines the maximum amount of days an application can be offline, and run with a valid QLM license.
        /// Once this period has expired, it can no longer run until it is connected to an online computer.
        /// -1 defines infinite offline run.
        /// </para>
        /// <para xml:lang="de">
        /// Definiert die maximale Anzahl von Tagen eine Anwendung in der Offline-Modus sein kann, und mit einer gültigen QLM-Lizenz ausgeführt. Sobald diese Frist abgelaufen ist, es nicht mehr ausgeführt werden kann, bis es mit einem Online-Computer verbunden ist.
        /// -1 definiert endlose Offline Laufzeit.
        /// </para>
        /// </summary>
        public int MaxDaysOffline { get { return (maxDaysOffline); } set { maxDaysOffline = value; } }

        /// <summary>
        /// <para xml:lang="en">
        /// Defines the maximum amount of days an application can be offline 
        /// and run with a valid QLM license after the trial period has ended. 
        /// This could be useful in allowing customers to take software offline while traveling etc, 
        /// but ultimately the license can be set not to allow offline operation after the trial has expired.
        /// </para>
        /// <para xml:lang="de">
        /// Definiert die maximale Anzahl von Tagen eine Anwendung kann offline 
        /// und nach Ablauf der Testphase, mit einer gültigen QLM Lizenz betrieben werden. 
        /// Der Vorteil liegt darin, den Kunden zu ermöglichen, die Software ausserhalb des Büros zu nutzen, 
        /// aber letztendlich kann die Lizenz so verwaltet werden, dass sie nicht im Offline-Betrieb nach Ablauf der Testphase läuft.
        /// </para>
        /// </summary>
        public int MaxDaysOfflineDuringTrial { get { return (maxDaysOfflineDuringTrial); } set { maxDaysOfflineDuringTrial = value; } }

        /// <summary>
        /// <para xml:lang="en">If set to true, the MaxDaysOffline timer is checked and enforced periodically.</para>
        /// <para xml:lang="en">If set to false, the MaxDaysOffline timer is checked and enforced only once during License Initialization.</para>
        /// </summary>
        public bool MaxDaysOfflineTimerEnabled { get { return (maxDaysOfflineTimerEnabled); } set { maxDaysOfflineTimerEnabled = value; } }

        /// <summary>
        /// <para xml:lang="en">
        /// If the MaxDaysOffline period is exceeded, determines if the application is allowed to continue as if it was unlicensed, or if it should revert to trial mode. Defaults to Revert to Trial.
        /// </para>
        /// </summary>
        public EOfflinePeriodExceededAction OfflinePeriodExceededAction { get { return (offlinePeriodExceededAction); } set { offlinePeriodExceededAction = value; } }

        /// <summary>
        /// <para xml:lang="en">
        /// Check the server central license database on a regular basis.
        /// The QlmTimerFrequency property determines how often the central database should be checked.
        /// If set to false, the application behaves as if it is offline.
        /// </para>
        /// <para xml:lang="de">
        /// Prüft regelmäßig die zentrale Serverlizenz-Datenbank. 
        /// Die QlmTimerFrequency Eigenschaft bestimmt, wie oft, die zentrale Datenbank überprüft werden soll.
        /// Wenn sie auf false gesetzt ist verhält sich die Anwendung so, als ob sie im Offline-Modus wäre.
        /// </para>
        /// </summary>
        public bool ValidateOnServer
        {
            get { return (validateOnServer); }
            set
            {
                // The timer restarts only when the flag actually changes.
                if (validateOnServer != value)
                {
                    validateOnServer = value;
                    RestartQlmTimer();
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">Send usage data to the server for analytics purposes. The data is publishedduring Activation and Registration.</para>
        /// </summary>
        public bool PublishAnalytics
        {
            get { return (publishAnalytics); }
            set { publishAnalytics = value; }
        }

        /// <summary>
        /// <para xml:lang="en">Download license information from the central licensing database.</para>
        /// </summary>
        public bool DownloadLicenseFile
        {
            get { return (downloadLicenseFile); }
            set { downloadLicenseFile = value; }
        }

        /// <summary>
        /// <para xml:lang="en">Download product properties information from the server.</para>
        /// </summary>
        public bool DownloadProductProperties
        {
            get { return (downloadProductProperties); }
            set { downloadProductProperties = value; }
        }

        /// <summary>
        /// <para xml:lang="en">This represents the latest RSA Public Key that was downloaded from the server and applied during LicenseCheck.</para>
        /// </summary>
        public string RsaPublicKey { get { return (rsaPublicKey); } set { rsaPublicKey = value; } }

        /// <summary>
        /// <para xml:lang="en">RSA Public Keys of previous versions must be listed here, for signature verification to succeed.</para>
        /// </summary>
        public string PreviousRsaPublicKeys { get { return (previousRsaPublicKeys); } set { previousRsaPublicKeys = value; } }

        /// <summary>
        /// <para xml:lang="en">This represents the latest PUBLIC_KEY that was downloaded from the server.</para>
        /// </summary>
        public string PreviousPublicKeys { get { return (previousPublicKeys); } set { previousPublicKeys = value; } }

        /// <summary>
        /// <para xml:lang="en">Every so often check the licensing components for integrity. Bratelor components are code signed.</para>
        /// </summary>
        public bool ValidateDllIntegrity { get { return (validateIntegrity); } set { validateIntegrity = value; } }

        /// <summary>
        /// <para xml:lang="en">The application version. Used in Floating, Use Once, and Concurrent User license types only.</para>
        /// </summary>
        public string ApplicationVersion
        {
            // When no version was set, the entry assembly's version is returned each time without
            // being stored. If there is no entry assembly, the stored value (null or empty) is
            // returned.
            get
            {
                if (string.IsNullOrEmpty(applicationVersion))
                {
                    try
                    {
                        Assembly assembly = Assembly.GetEntryAssembly();
                        if (assembly != null)
                        {
                            AssemblyName assemblyName = assembly.GetName();
                            if (assemblyName != null && assemblyName.Version != null)
                            {
                                return assemblyName.Version.ToString();
                            }
                        }
                    }
                    catch (Exception _se)
                    {
                        LogEvent(EventLogEntryType.Error, 640, THIS_MODULE, string.Format("ApplicationVersion - Exception: {0}", _se.Message));
                    }
                }
                return (applicationVersion);
            }
            set { applicationVersion = value; }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Specifies how often the central database should be checked, for the latest status.
        /// A value of -1 disables the timer completely and checking of the server license.
        /// A value of 60 checks the server every hour.
        /// A value of 1440 checks the server every day.
        /// Minimum value is 60 when the QLM server is not the Bratelor Hosted Edition.
        /// Minimum value is 2880 (2 days) when the QLM server is the Bratelor Hosted Edition.
        /// </para>
        /// <para xml:lang="de">
        /// Gibt an, wie oft die zentrale Datenbank geprüft werden sollte, auf den neuesten Status.
        /// Ein Wert von -1 deaktiviert die Uhr vollständig und die Prüfung der Serverlizenz.
        /// Ein Wert von 60, prüft den Server jede Stunde
        /// Ein Wert von 1440 prüft den Server jeden Tag.
        /// Minimalwert ist 60, wenn der QLM-Server nicht der Bratelor Hosted Edition ist.
        /// Minimalwert ist 2880 (2 Tage), wenn der QLM-Server der Bratelor Hosted Edition ist.
        /// </para>
        /// </summary>
        public int QlmTimerFrequency
        {
            get { return (qlmTimerFrequency); }
            set
            {
                // On the hosted server every value below the hosted minimum is raised to it,
                // including -1, so the timer cannot be disabled through this property there.
                // Elsewhere -1 passes through to disable the timer and any other value below 60
                // becomes 60. SimulateNoConnectivity skips both clamps so tests can run in short
                // intervals.
                if (IsBratelorHostedServer(DefaultWebServiceUrl) &&
                    !(SimulateNoConnectivity == true))
                {
                    if (value < minTimerFrequencyHostedServers) { value = minTimerFrequencyHostedServers; }
                }
                else
                {
                    //When simulating no connectivity, keep QlmTimerFrequency in Minutes even if it is less than QlmTimerDelayStart
                    if (value < 60 && !(SimulateNoConnectivity == true) && value != -1) { value = 60; }
                }

                // The timer is rebuilt only on a real change. Setting the same value again does
                // not restart the countdown or reset the start delay.
                if (value != qlmTimerFrequency)
                {
                    qlmTimerFrequency = value;
                    RestartQlmTimer();
                }
            }
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Defines the amount of time in minutes the QlmTimer should wait, 
        /// when starting, before checking the server for the latest status.
        /// Set this value to 0 to start the timer immediately.
        /// </para>
        /// <para xml:lang="de">
        /// Definiert die Zeit in Minuten, die der QlmTimer warten soll, bevor der Server nach dem neuesten Status angefragt wird.
        /// Setzen Sie diesen Wert auf 0, um den Zeitgeber sofort zu starten.
        /// </para>
        /// </summary>
        public int QlmTimerDelayStart
        {
            get { return (qlmTimerDelayStart); }
            set
            {
                // The new delay takes effect only through the restart below; a restart also resets
                // the pending first check.
                if (value != qlmTimerDelayStart)
                {
                    qlmTimerDelayStart = value;
                    RestartQlmTimer();
                }
            }
        }

        #endregion

        /// <summary>
        /// The old timer is always disposed first. A new one is created only when the frequency is
        /// not -1 and server validation is on, so turning either off leaves qlmTimer pointing at a
        /// disposed timer rather than null.
        /// </summary>
        private void RestartQlmTimer()
        {
            // Dispose/Create the timer with different values. 
            // Checks last run prior to every execution, so unlikely to have multiple copies
            // of the method get called at once.
            if (qlmTimer != null)
            {
                try { qlmTimer.Dispose(); }
                catch { }
            }
            try
            {
                //Re-create the timer with new values
                if (qlmTimerFrequency != -1 && validateOnServer == true)
                {
                    // Minutes become milliseconds in int arithmetic, so 60 gives 3,600,000 and
                    // 1440 gives 86,400,000. Any value above 35791 minutes (about 24.8 days)
                    // overflows int and goes negative. The Timer constructor then throws, the
                    // exception is logged by the catch below, and no timer runs.
                    int qlmTimerDelayStartMS = qlmTimerDelayStart * 1000 * 60;
                    int qlmTimerFrequencyMS = qlmTimerFrequency * 1000 * 60; //60 minutes
                    LogEvent(EventLogEntryType.Information, 600, THIS_MODULE, string.Format("Setting QlmTimer: Delay Start: {0}, Frequency: {1} ({2})",
                        qlmTimerDelayStartMS, qlmTimerFrequencyMS, qlmTimerFrequency));
                    qlmTimer = new Timer(QlmTimerEvent, this, qlmTimerDelayStartMS, qlmTimerFrequencyMS);
                }
            }
            catch (Exception _se)
            {
                LogEvent(EventLogEntryType.Error, 605, THIS_MODULE, string.Format("Exception updating QlmTimer: Delay Start: {0}, Frequency: {1}. Error: {2}", qlmTimerDelayStart, qlmTimerFrequency, _se.Message));
            }
        }

        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        // Exposed Methods                                                                                            //
        ////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region Exposed Methods

        /// <summary>
        /// <para xml:lang="en">
        /// Returns the ELicenseType associated with the ELicenceModel and Engine Version used to create the license.
        /// This is to support backward compatability between PermanentFloatingActivations received from the server, which would have 
        /// a ELicenceType of 10 because of its ELicenceModel = permanent_floating, on older versions of the engine that
        /// do not support ELicenceType 10 and expect a PermanentActivation key with a ELicenceType of 4.
        /// 
        /// Primarily used by Cloud code when the desired PermanentActivation key should be generated, rather than PermanentCloudActivation key.
        /// </para>
        /// </summary>
        public ELicenseType GetActivationLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType licenseType = ELicenseType.Undefined;

            //Current version
            if (engineVersion == QlmLicense.QLM_ENGINE_VERSION)
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.Activation;                      //4
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionActivation;          //5
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialActivation;                 //6
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingActivation;     //10
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingActivation;  //11
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingActivation;         //12
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudActivation;        //16
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudActivation;     //17
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudActivation;            //18
                        break;
                    default:
                        licenseType = ELicenseType.Activation;                      //4
                        break;
                }
            }
            else //Old version: Just a safe fall back to avoid sending back an incompatible key to previous engine versions.
            {
                //For floating or cloud licence models, revert back to 'Activation' content licence types for old engines 
                //as old engines do not have support for Floating/Cloud LicenceTypes:
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.Activation;              //4 = ACTIVATION_PERMANENT
                        break;
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.TrialActivation;         //6 = ACTIVATION_TRIAL
                        break;
                    // Unknown models fall back to the permanent Activation type here, whereas the
                    // computer key variant falls back to a trial type on the old path.
                    default:
                        licenseType = ELicenseType.Activation;              //4 = ACTIVATION_PERMANENT
                        break;
                }
            }
            return (licenseType);
        }

        /// <summary>
        /// <para xml:lang="en">
        /// Returns the ELicenseType associated with the ELicenceModel and Engine Version used to create the license.
        /// This is to support backward compatability between PermanentFloatingComputerKeys received from the server, which would have 
        /// a ELicenceType of 11 because of its ELicenceModel = permanent_floating, on older versions of the engine that
        /// do not support ELicenceType 11 and expect a PermanentComputerKey key with a ELicenceType of 2.
        /// 
        /// Primarily used by Cloud code when the desired PermanentComputerKey key should be generated, rather than PermanentCloudComputerKey key.
        /// </para>
        /// </summary>
        public ELicenseType GetComputerKeyLicenseTypeFromLicenseModel(ELicenseModel licenseModel, string engineVersion)
        {
            ELicenseType licenseType = ELicenseType.Undefined;

            //Current version
            if (engineVersion == QlmLicense.QLM_ENGINE_VERSION)
            {
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.subscription:
                        licenseType = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseModel.trial:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseModel.permanent_floating:
                        licenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseModel.subscription_floating:
                        licenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case ELicenseModel.trial_floating:
                        licenseType = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseModel.trial_cloud:
                        licenseType = ELicenseType.TrialCloudComputerKey;
                        break;
                    default:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                }
            }
            else //Old version: Just a safe fall back to avoid sending back an incompatible key to previous engine versions.
            {
                //For floating or cloud licence models, revert back to 'Computer key' content licence types for old engines 
                //as old engines do not have support for Floating/Cloud LicenceTypes:
                switch (licenseModel)
                {
                    case ELicenseModel.permanent:
                    case ELicenseModel.permanent_floating:
                    case ELicenseModel.permanent_cloud:
                        licenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseModel.trial:
                    case ELicenseModel.subscription:
                    case ELicenseModel.trial_floating:
                    case ELicenseModel.subscription_floating:
                    case ELicenseModel.trial_cloud:
                    case ELicenseModel.subscription_cloud:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                    // Unknown models on the old-engine path become TrialComputerKey, not
                    // PermanentComputerKey as on the current path.
                    default:
                        licenseType = ELicenseType.TrialComputerKey;
                        break;
                }
            }
            return (licenseType);
        }

        public bool IsLicenseModelATrialLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelTrialLicense(licenseModel);
        }

        public static bool IsLicenseModelTrialLicense(ELicenseModel licenseModel)
        {
            if (licenseModel == ELicenseModel.trial || 
                licenseModel == ELicenseModel.trial_floating || 
                licenseModel == ELicenseModel.trial_cloud)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseModelASubscriptionLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelSubscriptionLicense(licenseModel);
        }

        public static bool IsLicenseModelSubscriptionLicense(ELicenseModel licenseModel)
        {
            if (licenseModel == ELicenseModel.subscription || 
                licenseModel == ELicenseModel.subscription_floating || 
                licenseModel == ELicenseModel.subscription_cloud)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseModelAPermanentLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelPermanentLicense(licenseModel);
        }

        public static bool IsLicenseModelPermanentLicense(ELicenseModel licenseModel)
        {
            if (licenseModel == ELicenseModel.permanent || 
                licenseModel == ELicenseModel.permanent_floating || 
                licenseModel == ELicenseModel.permanent_cloud)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseModelACloudLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelCloudLicense(licenseModel);
        }

        public static bool IsLicenseModelCloudLicense(ELicenseModel licenseModel)
        {
            if (licenseModel == ELicenseModel.trial_cloud || 
                licenseModel == ELicenseModel.subscription_cloud || 
                licenseModel == ELicenseModel.permanent_cloud)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseModelAFloatingLicense(ELicenseModel licenseModel)
        {
            return IsLicenseModelFloatingLicense(licenseModel);
        }

        public static bool IsLicenseModelFloatingLicense(ELicenseModel licenseModel)
        {
            if (licenseModel == ELicenseModel.trial_floating || 
                licenseModel == ELicenseModel.subscription_floating || 
                licenseModel == ELicenseModel.permanent_floating)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseTypeACloudLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeCloudLicense(licenseType);
        }

        public static bool IsLicenseTypeCloudLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.TrialCloudActivation || 
                licenseType == ELicenseType.TrialCloudComputerKey ||
                licenseType == ELicenseType.SubscriptionCloudActivation || 
                licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                licenseType == ELicenseType.PermanentCloudActivation || 
                licenseType == ELicenseType.PermanentCloudComputerKey)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseTypeATrialLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeTrialLicense(licenseType);
        }

        /// <summary>
        /// Includes the legacy Trial and TrialComputerName types as well as the activation and
        /// computer key variants.
        /// </summary>
        public static bool IsLicenseTypeTrialLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.Trial || licenseType == ELicenseType.TrialActivation || licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.TrialCloudComputerKey || licenseType == ELicenseType.TrialComputerKey || licenseType == ELicenseType.TrialComputerName ||
                licenseType == ELicenseType.TrialFloatingActivation || licenseType == ELicenseType.TrialFloatingComputerKey)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseTypeASubscriptionLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeSubscriptionLicense(licenseType);
        }

        /// <summary>
        /// No plain, non-activation subscription type is counted here.
        /// </summary>
        public static bool IsLicenseTypeSubscriptionLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.SubscriptionActivation || licenseType == ELicenseType.SubscriptionCloudActivation ||
                licenseType == ELicenseType.SubscriptionCloudComputerKey || licenseType == ELicenseType.SubscriptionComputerKey ||
                licenseType == ELicenseType.SubscriptionFloatingActivation || licenseType == ELicenseType.SubscriptionFloatingComputerKey)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseKeyACloudLicense(string licenseKey)
        {
            return IsLicenseKeyCloudLicense(licenseKey);
        }

        /// <summary>
        /// The result depends entirely on GetLicenseTypeFromKey; a key it cannot classify is
        /// reported as not cloud.
        /// </summary>
        public static bool IsLicenseKeyCloudLicense(string licenseKey)
        {
            ELicenseType licenseType = GetLicenseTypeFromKey(licenseKey);
            if (licenseType == ELicenseType.TrialCloudActivation || 
                licenseType == ELicenseType.TrialCloudComputerKey ||
                licenseType == ELicenseType.SubscriptionCloudActivation || 
                licenseType == ELicenseType.SubscriptionCloudComputerKey ||
                licenseType == ELicenseType.PermanentCloudActivation || 
                licenseType == ELicenseType.PermanentCloudComputerKey)
            {
                return (true);
            }
            return (false);
        }

        public bool IsLicenseTypeAFloatingLicense(ELicenseType licenseType)
        {
            return IsLicenseTypeFloatingLicense(licenseType);
        }

        public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
        {
            if (licenseType == ELicenseType.TrialFloatingActivation 
                || licenseType == ELicenseType.TrialFloatingComputerKey
                || licenseType == ELicenseType.SubscriptionFloatingActivation 
                || licenseType == ELicenseType.SubscriptionFloatingComputerKey
                || licenseType == ELicenseType.PermanentFloatingActivation 
                || licenseType == ELicenseType.PermanentFloatingComputerKey)
            {
                return (true);
            }
            return (false);
        }

        #endregion
    }
}
