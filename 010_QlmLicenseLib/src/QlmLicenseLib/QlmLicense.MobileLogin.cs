using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Logs a string to the log file.
        /// </summary>
        /// <param name="eType">error type</param>
        /// <param name="eventID">event id</param>
        /// <param name="module">module or caller</param>
        /// <param name="msg">text to log</param>
        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            string logStr = "";
            string logDateTimeStr = "";
            string logTypeStr = "";
            string logIDStr = "";

            try
            {
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    if (qlmLogWriter == null)
                    {
                        string logFolder = Path.GetDirectoryName(qlmLogFile);
                        string logExtension = Path.GetExtension(qlmLogFile);
                        string logName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        int logFailedCount = 0;
                        while (logFailedCount < 100)
                        {
                            try
                            {
                                // Open the log file for writing
                                qlmLogWriter = new StreamWriter(Environment.ExpandEnvironmentVariables(qlmLogFile), true);
                                qlmLogWriter.AutoFlush = true;
                                break;
                            }
                            catch
                            {
                                qlmLogFile = string.Format("{0}\\{3}_{2}{1}", logFolder, logExtension, logFailedCount, logName);
                            }
                            logFailedCount++;
                        }
                    }
                    logDateTimeStr = DateTime.Now.ToString("yyyy-MMM-dd HH:mm:ss.fff");
                    logTypeStr = eType.ToString();
                    logIDStr = eventID.ToString();
                    logStr = string.Format("{0}, {1}, {2}, {3}, {4}",
                        logDateTimeStr, logTypeStr, logIDStr, module, msg);
                    qlmLogWriter.WriteLine(logStr);
                }
            }
            catch (Exception)
            {
            }
        }

        internal void CheckServerLicense(string webServiceUrl, ref string reason)
        {
            if (serverLicenseValid) return;
            string actKey = string.Empty;
            string email = string.Empty;
            DateTime subscriptionDate = DateTime.MinValue;
            DateTime creationDate = DateTime.MinValue;
            string username = string.Empty;
            string phone = string.Empty;
            string country = string.Empty;

            try
            {
                reason = string.Empty;

                if (IsWebServiceSupported(webServiceUrl))
                {
                    WebServiceGetSysInfoFromServer(GetWebServiceProductName(webServiceUrl), string.Empty,
                                                    out email, out username, out subscriptionDate,
                                                    out creationDate, out actKey, out phone, out country
                                                    );
                }
                else
                {
                    if (IsShuttleServiceSupported(webServiceUrl))
                    {
                        QlmService port_service = GetShuttleService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                        webServiceUrl = GetShuttleUrl(port_service);
                        port_service.GetSysInfoFromServer(
                            string.Empty, out email, out username, out subscriptionDate, out creationDate,
                            out actKey, out phone, out country
                        );
                    }

                }
            }
            catch (System.Net.WebException wex)
            {
                reason = GetWebErrorString(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }

            if (string.IsNullOrEmpty(actKey))
                throw new Exception("No product information on web server.");

            QLM.Internal.LicenseCheck licCheck = new QLM.Internal.LicenseCheck();

            bool isExpired = false;
            string msg = string.Empty;
            if (!licCheck.IsLicenseValid(actKey, string.Empty, out msg, ELicenseBinding.UserDefined, out isExpired, out reason))
            {
                if (isExpired)
                {
                    serverLicenseValid = true;
                    return;
                }
                else
                {
                    throw new Exception("Invalid license - " + reason);
                }
            }
            else
            {
                serverLicenseValid = true;
                return;
            }
        }

        /// <summary>
        /// METHOD1:Login to this VRM system with given username and password
        /// </summary>
        /// <param name="webServiceUrl">url for web service</param>
        /// <param name="user">username</param>
        /// <param name="pwd">password</param>
        /// <param name="errorMessage">the message string if login failed</param>
        /// <remarks>The password must be the password defined in web configuration file</remarks>
        /// <returns>true if login succeeded, otherwise, false</returns>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;
            string results = string.Empty;

            try
            {
                string password = wsUtils.Encrypt(pwd, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (IsWebServiceSupported(webServiceUrl))
                {
                    results = WebServiceLogin(GetWebServiceProductName(webServiceUrl), user, password);
                }
                else
                {
                    if (IsShuttleServiceSupported(webServiceUrl))
                    {
                        QlmService port_service = GetShuttleService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                        webServiceUrl = GetShuttleUrl(port_service);
                        results = port_service.Login(user, password);
                    }

                }
            }
            catch (System.Net.WebException wex)
            {
                results = GetWebErrorString(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }

            ILicenseInfo vrmInfo = SoftwareLicenseFactory.CreateSoftwareLicense();
            if (ParseVRMLicenseResults(results, out vrmInfo, out errorMessage) == true)
                return true;

            return false;
        }


        /// <summary>
        /// METHOD: MobileAppLogin to mobile app system with given username and password
        /// </summary>
        /// <param name="webServiceUrl">url for web service</param>
        /// <param name="user">username</param>
        /// <param name="pwd">password</param>
        /// <param name="deviceId">device unique id value</param>
        /// <param name="deviceName">device friendly name</param>
        /// <param name="forceLogin">if true if login and any previous session will be discarded</param>
        /// <param name="sessionToken">out parameter to return a session token for the mobile app session. This value must be passed on each call to the server.</param>
        /// <param name="errorMessage">the message string if login failed</param>
        /// <param name="errorCode">the error code</param>
        /// <remarks>The password must be the password defined in web configuration file</remarks>
        /// <returns>true if login succeeded, otherwise, false</returns>
        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin,
            out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string results = string.Empty;
            try
            {
                string password = wsUtils.Encrypt(pwd, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (IsWebServiceSupported(webServiceUrl))
                {
                    results = WebServiceMobileAppLogin(GetWebServiceProductName(webServiceUrl), user, password, deviceId, deviceName, forceLogin, out sessionToken);
                }
                else
                {
                    if (IsShuttleServiceSupported(webServiceUrl))
                    {
                        QlmService port_service = GetShuttleService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                        webServiceUrl = GetShuttleUrl(port_service);
                        results = port_service.MobileAppLogin(user, password, deviceId, deviceName, forceLogin);
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                results = GetWebErrorString(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }

            if (string.IsNullOrWhiteSpace(results))
                errorCode = EServerErrorCode.UnknownError;
            else
            {
                ILicenseInfo vrmInfo = SoftwareLicenseFactory.CreateSoftwareLicense();
                if (ParseVRMLicenseResults(results, out vrmInfo, out errorMessage) == true)
                {
                    sessionToken = ExtractXmlValue(results);
                    return true;
                }
                else
                    errorCode = vrmInfo.ErrorCode;
            }

            return false;
        }

        /// <summary>
        /// METHOD: MobileAppVerifySession to verify if a previous session has been stored on the server for the given user
        /// </summary>
        /// <param name="webServiceUrl">url for web service</param>
        /// <param name="user">username</param>
        /// <param name="pwd">password</param>
        /// <param name="deviceId">device unique id value</param>
        /// <param name="deviceName">device friendly name</param>
        /// <param name="sessionToken">out parameter to return a session token for the mobile app session. This value must be passed on each call to the server.</param>
        /// <param name="errorMessage">the message string if login failed</param>
        /// <param name="errorCode">the error code</param>
        /// <remarks>The password must be the password defined in web configuration file</remarks>
        /// <returns>true if session is valid, otherwise, false</returns>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName,
            out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string results = string.Empty;
            try
            {
                string password = wsUtils.Encrypt(pwd, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (IsWebServiceSupported(webServiceUrl))
                {
                    results = WebServiceMobileAppVerifySession(GetWebServiceProductName(webServiceUrl), user, password, deviceId, deviceName, out sessionToken);
                }
                else
                {
                    if (IsShuttleServiceSupported(webServiceUrl))
                    {
                        QlmService port_service = GetShuttleService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                        webServiceUrl = GetShuttleUrl(port_service);
                        results = port_service.MobileAppVerifySession(user, password, deviceId, deviceName);
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                results = GetWebErrorString(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }

            ILicenseInfo vrmInfo = SoftwareLicenseFactory.CreateSoftwareLicense();
            if (ParseVRMLicenseResults(results, out vrmInfo, out errorMessage) == true)
            {
                sessionToken = ExtractXmlValue(results);
                return true;
            }
            else
                errorCode = vrmInfo.ErrorCode;

            return false;
        }

        private static string ExtractXmlValue(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
                return null;

            // Skip anything written before the first tag
            int firstTag = xml.IndexOf('<');
            if (firstTag > 0)
                xml = xml.Substring(firstTag);

            try
            {
                var doc = XDocument.Parse(xml);

                var tokenNode = doc.Root.Element("sessionToken");
                string value = tokenNode?.Attribute("value")?.Value;

                if (string.IsNullOrEmpty(value))
                {
                    value = doc.Root?.Attribute("sessionToken")?.Value.Trim();
                }

                return string.IsNullOrWhiteSpace(value) ? null : value;
            }
            catch (XmlException)
            {
                return null;
            }
        }

        /// <summary>
        /// METHOD - MobileAppLogout: logout and clear session token on server
        /// </summary>
        /// <param name="webServiceUrl">url for web service</param>
        /// <param name="user">username</param>
        /// <param name="deviceId">device unique id value</param>
        /// <param name="sessionToken">session token retrieved on login</param>
        /// <param name="errorMessage">the message string if login failed</param>
        /// <param name="errorCode">the error code</param>
        /// <returns>true if operation was succesful, otherwise, false</returns>
        public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken,
            out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string results = string.Empty;
            try
            {
                string encUserName = wsUtils.Encrypt(user, wsUtils.GetEncryptionKey(), encryptionEncoding);
                if (IsWebServiceSupported(webServiceUrl))
                {
                    results = WebServiceMobileAppLogout(GetWebServiceProductName(webServiceUrl), encUserName, deviceId, sessionToken);
                }
                else
                {
                    if (IsShuttleServiceSupported(webServiceUrl))
                    {
                        QlmService port_service = GetShuttleService(webServiceUrl, GetWebProxy(), enableSoapExtension);
                        webServiceUrl = GetShuttleUrl(port_service);
                        results = port_service.MobileAppLogout(encUserName, deviceId, sessionToken);
                    }
                }
            }
            catch (System.Net.WebException wex)
            {
                results = GetWebErrorString(MethodBase.GetCurrentMethod(), wex, webServiceUrl);
            }

            ILicenseInfo vrmInfo = SoftwareLicenseFactory.CreateSoftwareLicense();
            if (ParseVRMLicenseResults(results, out vrmInfo, out errorMessage) == true)
                return true;
            else
                errorCode = vrmInfo.ErrorCode;

            return false;
        }

        /// <summary>
        /// Parses the boolean result.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="defaultValue">if set to <c>true</c> [default value].</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns></returns>
        protected bool ParseBooleanResult(string results, string tag, bool defaultValue, out string errorMsg)
        {
            bool result = defaultValue;
            errorMsg = string.Empty;
            try
            {
                if (MiscUtils.StringNotNullOrEmpty(results) == true)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(results);

                    XmlNode rootNode = doc.SelectSingleNode("ReturnValue");
                    if (rootNode != null)
                    {
                        XmlNode error = rootNode.SelectSingleNode("error");
                        if (error != null)
                        {
                            errorMsg = error.InnerText;
                        }

                        XmlNode bldr = rootNode.SelectSingleNode(tag);
                        if (bldr != null)
                        {
                            try
                            {
                                result = Boolean.Parse(bldr.InnerText);
                            }
                            catch { };
                        }
                    }
                }
            }
            catch { };

            return result;
        }

        /// <summary>
        /// Parses the integer result.
        /// </summary>
        /// <param name="results">The results.</param>
        /// <param name="tag">The tag.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns></returns>
        protected int ParseIntResult(string results, string tag, int defaultValue, out string errorMsg)
        {
            int result = defaultValue;
            errorMsg = string.Empty;

            try
            {
                if (MiscUtils.StringNotNullOrEmpty(results) == true)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(results);

                    XmlNode rootNode = doc.SelectSingleNode("ReturnValue");
                    if (rootNode != null)
                    {
                        XmlNode error = rootNode.SelectSingleNode("error");
                        if (error != null)
                        {
                            errorMsg = error.InnerText;
                        }

                        XmlNode count = rootNode.SelectSingleNode(tag);
                        if (count != null)
                        {
                            try
                            {
                                result = Int32.Parse(count.InnerText);
                            }
                            catch { };
                        }
                    }
                }
            }
            catch { };

            return result;
        }

        #region Helper Methods

        /// <summary>
        /// Decompress Data
        /// </summary>
        private static int ReadGZipIntoBuffer(GZipStream stream, ref byte[] buffer)
        {
            int offset = 0;      // Position in the buffer for the next Read-operation.
            int length = 0;      // Length of the filled data in the buffer.
            int requested = 0;   // Amount of requested bytes in a certain Read-operation.
            int capacity = Convert.ToInt32(buffer.Length); // The maximum capacity.
            int bytesToRead = 100; // The number of bytes to read (from the compressed stream) in 1 Read-operation.

            while (true)
            {
                // Read a number of bytes from the stream and save them in our buffer.
                requested = stream.Read(buffer, offset, bytesToRead);

                // End of the stream has been reached.
                if (requested == 0)
                    break;

                offset += requested;
                length += requested;

                if ((length + bytesToRead) < capacity)
                    continue;

                // The buffer gets too close to its capacity, so it is enlarged.
                capacity *= 2;
                Array.Resize(ref buffer, capacity);
            }

            return length;
        }

        /// <summary>
        /// Turn string of XML data into a DataSet
        /// </summary>
        private DataSet XmlToDataSet(string xmlString)
        {
            // Turn XML data into a DataSet
            XmlNamespaceManager manager = new XmlNamespaceManager(new NameTable());
            manager.AddNamespace("ns0", "bratelor_namespace");
            XmlParserContext context = new System.Xml.XmlParserContext(null, manager, null, XmlSpace.None);
            XmlTextReader xmltextreader = new XmlTextReader(xmlString, XmlNodeType.Document, context);
            xmltextreader.XmlResolver = null;

            DataSet ds = new DataSet();
            ds.ReadXml(xmltextreader, System.Data.XmlReadMode.Auto);
            return ds;
        }

        /// <summary>
        /// Convert byte array to string
        /// </summary>
        private string BytesToString(byte[] bytes)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }

        private void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[4096];
            int n;
            while ((n = input.Read(buffer, 0, buffer.Length)) != 0)
                output.Write(buffer, 0, n);
        }

        // Decompress the source file
        private void DecompressFile(string srcFilename, string destFilename)
        {
            using (var src = File.Open(srcFilename, FileMode.Open, FileAccess.Read))
            using (var dest = File.Open(destFilename, FileMode.Create, FileAccess.Write))
            using (var gzip = new GZipStream(src, CompressionMode.Decompress))
            {
                gzip.CopyTo(dest);
            }
        }

        // Decompress the byte array
        private string DecompressBytesToString(byte[] data)
        {
            using (var zipStream = new MemoryStream(data))
            using (var ms = new MemoryStream())
            {
                using (var zip = new GZipStream(zipStream, CompressionMode.Decompress))
                {
                    CopyStream(zip, ms);
                }
                return Encoding.Unicode.GetString(ms.ToArray());
            }
        }

        // Compress the byte array
        private byte[] CompressStringToBytes(string str)
        {
            byte[] rawData = Encoding.Unicode.GetBytes(str);
            using (var ms = new MemoryStream(rawData))
            using (var outStream = new MemoryStream())
            {
                using (var gzip = new GZipStream(outStream, CompressionMode.Compress))
                {
                    CopyStream(ms, gzip);
                }
                return outStream.ToArray();
            }
        }

        #endregion
    }
}
