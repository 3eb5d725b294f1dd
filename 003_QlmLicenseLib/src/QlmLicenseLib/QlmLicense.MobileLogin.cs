/*
 * Connects the license object to a license server for user login, mobile-app login, session checks
 * and server license validation, and writes log entries. Each server call first encrypts the
 * password through wsUtils. It then uses an in-process service when UseLocalService says so, and
 * otherwise a web service client from QlmWebServiceUtils.getService. A WebException is turned into
 * a result string by the error handler, so ParseResult handles replies from both paths the same
 * way. ValidateServerLicense stores success in serverLicenseValid, so later calls skip the server
 * round trip. Logging either forwards to EventLogWriter or appends lines to a file writer that is
 * opened once and kept in a static field.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Net;
using QLM.Internal;

using QlmLicenseLib;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.QlmAspService;
using System.ServiceModel.Description;
using System.Xml.Linq;
using System.Diagnostics;
using System.Xml;
using System.IO;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Joins the parts as set="id"; for set "1" and id "4" the result is 1="4". string.Concat
        /// treats a null part as empty.
        /// </summary>
        public static string BuildFeatureString(string featureSet, string featureID)
        {
            return string.Concat(featureSet, "=\"", featureID, "\"");
        }

        /// <summary>
        /// eType is cast directly to VelsaTo.EventLogEntryType, so it must hold one of that
        /// enum's values.
        /// </summary>
        public static void LogEvent(int eType, int eventID, string module, string msg)
        {
           EventLogWriter.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
        }

        /// <summary>
        /// Writes to the file named by the static qlmLogFile and does nothing when that is null or
        /// empty. Every exception is swallowed, so logging does not stop the caller.
        /// </summary>
        public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
        {
            try
            {
                if (!string.IsNullOrEmpty(qlmLogFile))
                {
                    // The writer is opened on the first call and reused afterwards; AutoFlush
                    // sends each line to disk at once.
                    if (QlmLicense.qlmLogWriter == null)
                    {
                        string folder = Path.GetDirectoryName(qlmLogFile);
                        string fileName = Path.GetFileNameWithoutExtension(qlmLogFile);
                        string extension = Path.GetExtension(qlmLogFile);
                        const int maxRetries = 100;
                        int retryCount = 0;
                        // Opening can fail, for example when another process holds the file, so up
                        // to 100 attempts are made, each with a changed file name.
                        while (retryCount < maxRetries)
                        {
                            try
                            {
                                QlmLicense.qlmLogWriter = new StreamWriter(Path.GetFullPath(qlmLogFile), true)
                                {
                                    AutoFlush = true
                                };
                                break;
                            }
                            catch
                            {
                                // After a failure the log path is rebuilt from the folder, base
                                // name and retry count joined by underscores, so the next attempt
                                // opens a different file.
                                QlmLicense.qlmLogFile = string.Format("{0}_{1}_{2}", new object[]
								{folder, fileName, retryCount, extension});
                            }
                            retryCount++;
                        }
                    }
                    // Each line starts with the UTC time in the sortable "u" form, followed by the
                    // type, event ID and module in brackets.
                    string arg = string.Format("{0} [qlmengine][{1}][{2}][{3}] {4}",DateTime.UtcNow.ToString("u"),eType.ToString(),eventID,module,msg);
                    QlmLicense.qlmLogWriter.WriteLine(arg);
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Fetches the server license key and checks it with LicenseCheck; once the check passes,
        /// serverLicenseValid is set and later calls return at once. Throws when no key is
        /// obtained, or when the check fails and valid stays false.
        /// </summary>
        internal void ValidateServerLicense(string webServiceUrl, ref string errorMessage)
        {
            bool flag = serverLicenseValid;
            if (!flag)
            {
                string serverLicenseKey = string.Empty;
                try
                {
                    errorMessage = string.Empty;
                    // flag is reused here: from this point it means the local service path, not
                    // the cached validity.
                    flag = this.UseLocalService(webServiceUrl);
                    string text = string.Empty;
                    string text2 = string.Empty;
                    DateTime minValue = DateTime.MinValue;
                    DateTime minValue2 = DateTime.MinValue;
                    string text3 = string.Empty;
                    string text4 = string.Empty;
                    if (flag)
                    {
                        this.RetrieveServerInfo(this.GetLocalService(webServiceUrl), "", ref text, ref text2, ref minValue, ref minValue2, ref serverLicenseKey, ref text3, ref text4);
                    }
                    else
                    {
                        QlmWebService.QlmService service = QlmWebServiceUtils.getService(webServiceUrl, this.wsUtils.ServiceAuthentication, enableSoapExtension);
                        // The request carries empty starting values; only the fields of the
                        // response are used below.
                        GetServerInfoEx2Request request = QlmWebServiceUtils.soapExtension.CreateGetServerInfoEx2Request(string.Empty, text, text2, minValue, minValue2, serverLicenseKey, text3, text4);
                        GetServerInfoEx2Response serverInfoEx = service.GetServerInfoEx2(request) as GetServerInfoEx2Response;
                        text = serverInfoEx.dbVersion;
                        text2 = serverInfoEx.productVersion;
                        minValue = serverInfoEx.dateLastProductUpdate;
                        minValue2 = serverInfoEx.dateLastAffiliatesUpdate;
                        serverLicenseKey = serverInfoEx.serverLicenseKey;
                        text3 = serverInfoEx.portalLicenseKey;
                        text4 = serverInfoEx.webServiceVersion;
                    }
                }
                catch (System.Net.WebException ex)
                {
                    // A network failure does not throw at this point; errorMessage is set, and the
                    // empty key then triggers the exception below.
                    errorMessage = this.GetErrorHandler().Handle(false, ex, webServiceUrl);
                }
                if (string.IsNullOrEmpty(serverLicenseKey))
                {
                    throw new Exception("Failed to retrieve the Server License key.");
                }
                QLM.Internal.LicenseCheck instance = QLM.Internal.LicenseCheck.Instance;
                bool valid = false;
                string text6 = string.Empty;
                // When DoIt returns false, the valid flag it filled in still decides the outcome;
                // only a false valid throws, and errorMessage then carries DoIt's message.
                if (!instance.DoIt(serverLicenseKey, string.Empty, out text6, ELicenseBinding.UserDefined, ref valid, out errorMessage))
                {
                    if (!valid)
                    {
                        throw new Exception(string.Format("Failed to verify Server License.Exception : {0}", errorMessage));
                    }
                    serverLicenseValid = true;
                }
                else
                {
                    serverLicenseValid = true;
                }
            }
        }

        /// <summary>
        /// Returns true only when ParseResult accepts the server reply, and errorMessage gets the
        /// parsed message. Exceptions other than WebException reach the caller.
        /// </summary>
        public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
        {
            errorMessage = string.Empty;
            string text = string.Empty;
            try
            {
                // The password is sent encrypted with the secret key and encryptionEncoding on
                // both the local and the web path.
                string password = this.wsUtils.createPasswordString(pwd, this.wsUtils.GetSecretKey(), encryptionEncoding);
                QlmWebService.QlmService service;
                if (this.UseLocalService(webServiceUrl))
                {
                    text = this.GetLocalService(webServiceUrl).LoginUser(user, password);
                }
                else
                {
                    service = QlmWebServiceUtils.getService(webServiceUrl, this.wsUtils.ServiceAuthentication, enableSoapExtension);
                    text = service.LoginUser(user, password);
                }
            }
            catch (System.Net.WebException ex)
            {
                text = this.GetErrorHandler().Handle(false, ex, webServiceUrl);
            }
            // A new LicenseInfo receives the parsed result but is then dropped, since only the
            // success flag is returned.
            ILicenseInfo sLicenseInfo = new LicenseInfo();
            bool flag = this.GetErrorHandler().ParseResult(text, ref sLicenseInfo, out errorMessage);
            return flag;
        }

        /// <summary>
        /// Logs a user in from a device and passes forceLogin to the server unchanged. On success
        /// the session token comes from decoding the reply, not from the raw reply text.
        /// </summary>
        public bool MobileAppLogin(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorCode = EServerErrorCode.NoError;
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            string text = string.Empty;
            try
            {
                string text2 = this.wsUtils.createPasswordString(pwd, this.wsUtils.GetSecretKey(), encryptionEncoding);
                QlmWebService.QlmService service;
                if (this.UseLocalService(webServiceUrl))
                {
                    text = this.GetLocalService(webServiceUrl).MobileAppLoginUser(user, text2, deviceId, deviceName, forceLogin, out sessionToken);
                }
                else
                {
                    service = QlmWebServiceUtils.getService(webServiceUrl, this.wsUtils.ServiceAuthentication, enableSoapExtension);
                    text = service.MobileAppLoginUser(user, text2, deviceId, deviceName, forceLogin);
                }
            }
            catch (System.Net.WebException ex)
            {
                text = this.GetErrorHandler().Handle(false, ex, webServiceUrl);
            }
            // An empty reply, such as one produced by the error handler, gives UnknownError
            // without any parsing.
            bool flag = string.IsNullOrEmpty(text);
            if (flag)
            {
                errorCode = EServerErrorCode.UnknownError;
            }
            else
            {
                ILicenseInfo sLicenseInfo = new LicenseInfo();
                bool result = this.GetErrorHandler().ParseResult(text, ref sLicenseInfo, out errorMessage);
                if (!result)
                {
                    // The error code is taken from the LicenseInfo that ParseResult filled in, so
                    // it reflects the server's error.
                    errorCode = QLM.Internal.Exceptions.GetErrorCode(sLicenseInfo);
                }
                else
                {
                    // This overwrites any token the local service wrote through its out parameter.
                    sessionToken = QlmUtils.ChecksumStringDecode(text);
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Follows the same flow as MobileAppLogin but has no forceLogin and no empty-reply check,
        /// so an empty reply goes straight to ParseResult.
        /// </summary>
        public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd, string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
        {
            errorMessage = string.Empty;
            sessionToken = string.Empty;
            errorCode = EServerErrorCode.NoError;
            string text = string.Empty;
            try
            {
                string text2 = this.wsUtils.createPasswordString(pwd, this.wsUtils.GetSecretKey(), encryptionEncoding);
                QlmWebService.QlmService service;
                if (this.UseLocalService(webServiceUrl))
                {
                    text = this.GetLocalService(webServiceUrl).VerifyMobileSession(user, text2, deviceId, deviceName, out sessionToken);
                }
                else
                {
                    service = QlmWebServiceUtils.getService(webServiceUrl, this.wsUtils.ServiceAuthentication, enableSoapExtension);
                    text = service.VerifyMobileSession(user, text2, deviceId, deviceName);
                }
            }
            catch (System.Net.WebException ex)
            {
                text = this.GetErrorHandler().Handle(false, ex, webServiceUrl);
            }
            ILicenseInfo sLicenseInfo = new LicenseInfo();
            bool flag = this.GetErrorHandler().ParseResult(text, ref sLicenseInfo, out errorMessage);
            if (!flag)
            {
                errorCode = QLM.Internal.Exceptions.GetErrorCode(sLicenseInfo);
            }
            else
            {
                sessionToken = QlmUtils.ChecksumStringDecode(text);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pulls one value from an XML reply: the type attribute of the license element, or else
        /// the root's schema attribute ending in a single slash. Returns null when neither exists,
        /// when the input is null or empty, or when parsing fails.
        /// </summary>
        private static string ExtractXmlValue(string xml)
        {
            bool flag = string.IsNullOrEmpty(xml);
            string text;
            if (flag)
            {
                text = null;
            }
            else
            {
                // Text before the first '<' is removed so that a prefix does not break parsing; an
                // index of 0 or -1 leaves the string unchanged.
                int num = xml.IndexOf('<');
                bool flag2 = num > 0;
                if (flag2)
                {
                    xml = xml.Substring(num);
                }
                try
                {
                    XDocument xDocument = XDocument.Parse(xml);
                    XElement xelement = xDocument.Root.Element("license");
                    string text2 = null;
                    if (xelement != null)
                    {
                        XAttribute xattribute = xelement.Attribute("type");
                        if (xattribute != null)
                        {
                            text2 = xattribute.Value;
                        }
                    }
                    string text3 = text2;
                    bool flag3 = string.IsNullOrEmpty(text3);
                    if (flag3)
                    {
                        XElement xelement2 = xDocument.Root;
                        string text4 = null;
                        if (xelement2 != null)
                        {
                            XAttribute xattribute2 = xelement2.Attribute("schema");
                            if (xattribute2 != null)
                            {
                                // Trailing slashes are trimmed and one is added back, so "a/b//"
                                // and "a/b" both give "a/b/".
                                text4 = string.Format("{0}/", xattribute2.Value.TrimEnd(new char[]
								{
									'/'
								}));
                            }
                        }
                        text3 = text4;
                    }
                    // An empty type or schema value is returned as null.
                    text = (string.IsNullOrEmpty(text3) ? null : text3);
                }
                catch (XmlException)
                {
                    text = null;
                }
            }
            return text;
        }
    }
}
