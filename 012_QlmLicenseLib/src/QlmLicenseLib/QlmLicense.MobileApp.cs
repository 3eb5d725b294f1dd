/*
 * Sends license-server requests for server-key validation, plain login and the mobile-app session
 * cycle (login, session check, logout), and also provides a static event logger. Each request
 * first asks ConnectionChecker which path to take. One path posts through a dedicated sender to
 * the URL from EndpointResolver; the other builds a service client with proxy credentials. A
 * WebException is turned into reply text by ErrorReporter. That reply goes to ProcessLicenseInfo
 * with a fresh MachineLicenseInfo, whose ErrCode is returned on failure. On success the mobile
 * login and session check read the session token out of the reply XML.
 */
using QLM.Internal;
using QlmLicenseLib.QlmWebService;
using System.Timers;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System;
using System.IO;
using System.Net;
using System.DirectoryServices;
using Microsoft.Win32;
using System.Management;
using QlmLicenseLib.Utilities;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
  public partial class QlmLicense : IQlmLicense, IDisposable
  {
    /// <summary>
    /// The int is cast straight to VelsaTo's entry-type enum, so a value the enum does not define
    /// is passed through unchanged.
    /// </summary>
    public static void LogEvent(int eType, int eventID, string module, string msg)
    {
      VelsaTo.LogEvent((VelsaTo.EventLogEntryType)eType, eventID, module, msg);
    }

    /// <summary>
    /// Opens the static qlmLogWriter lazily on first use and appends one line per event to the file
    /// in the static qlmLogFile. Nothing is logged when qlmLogFile is null or empty, and every
    /// exception, including a failed open or write, is swallowed.
    /// </summary>
    public static void LogEvent_Old(VelsaTo.EventLogEntryType eType, int eventID, string module, string msg)
    {
      try
      {
        if (!string.IsNullOrEmpty(qlmLogFile))
        {
          if (qlmLogWriter == null)
          {
            int count = 0;
            var o = Path.GetDirectoryName(qlmLogFile);
            var m = Path.GetFileNameWithoutExtension(qlmLogFile);

            // If opening fails, the path becomes the base name plus the counter in the same
            // folder. For example, app.log is retried as app0.log, then app1.log, for up to 100
            // attempts. qlmLogFile keeps whichever name finally opened, so later calls reuse it.
            while (count < 100)
            {
              try
              {
                qlmLogWriter = new StreamWriter(PathEx.NormalizePath(qlmLogFile), true);
                // AutoFlush puts each line on disk at once, because the writer is never closed
                // here.
                qlmLogWriter.AutoFlush = true;
                break;
              }
              catch
              {
                var f = m + count + ".log";
                qlmLogFile = Path.Combine(o, f);
              }
              count++;
            }
          }

          // Fields are local time, the entry-type name, the event id, the module and the message,
          // joined by semicolons.
          var msgFull = string.Format("{0};{1};{2};{3};{4}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), eType.ToString(), eventID, module, msg);
          qlmLogWriter.WriteLine(msgFull);
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Does nothing once serverLicenseValid is true, and nothing here resets that flag, so after
    /// one successful check later calls make no network request.
    /// </summary>
    internal void ValidateServerLicense(string webServiceUrl, ref string errorMessage)
    {
      if (!serverLicenseValid)
      {
        var serverLicenseKey = string.Empty;
        try
        {
          errorMessage = string.Empty;
          string portalLicenseKey = string.Empty, dbVersion = string.Empty, productVersion = string.Empty, webServiceVersion = string.Empty;
          DateTime dateLastProductUpdate = DateTime.MinValue, dateLastAffiliatesUpdate = DateTime.MinValue;

          // Both branches fill the same locals, but only serverLicenseKey is used after this
          // block.
          if (ConnectionChecker.CheckConnection(this, webServiceUrl))
          {
            ServerInfoRequestSender.SendGetServerInfo(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), string.Empty, ref dbVersion, ref productVersion, ref dateLastProductUpdate, ref dateLastAffiliatesUpdate, ref serverLicenseKey, ref portalLicenseKey, ref webServiceVersion);
          }
          else
          {
            var service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
            var request = new QlmAspService.GetServerInfoEx2Request(QlmWebServiceUtils.soapExtension, string.Empty, dbVersion, productVersion, dateLastProductUpdate, dateLastAffiliatesUpdate, serverLicenseKey, portalLicenseKey, webServiceVersion);
            var result = service.GetServerInfoEx2(request);
            serverLicenseKey = result.serverLicenseKey;
            portalLicenseKey = result.portalLicenseKey;
            dbVersion = result.dbVersion;
            productVersion = result.productVersion;
            webServiceVersion = result.webServiceVersion;
            dateLastProductUpdate = result.dateLastProductUpdate;
            dateLastAffiliatesUpdate = result.dateLastAffiliatesUpdate;
          }
        }
        catch (System.Net.WebException ex)
        {
          // After a WebException, serverLicenseKey stays empty, so the throw below follows.
          // Exceptions of other types are not caught and propagate to the caller.
          errorMessage = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
        }

        // An empty key throws, whether it comes from a network failure or from the server reply.
        if (string.IsNullOrEmpty(serverLicenseKey))
          throw OperationFailedEx(MessageKeys.Resolve(189746));

        var server = new QLM.Internal.LicenseCheck();
        var valid = false;
        var info = string.Empty;
        // Checks the key as an ECDSA key with UserDefined binding and an empty second argument. If
        // the call returns false, the out flag valid decides: false throws with the error text,
        // and true still sets serverLicenseValid.
        if (!server.IsValidECDSA(serverLicenseKey, string.Empty, out info, ELicenseBinding.UserDefined, out valid, out errorMessage))
        {
          if (!valid)
            throw OperationFailedEx(string.Format("Unable to validate server key: {0}", errorMessage));
          serverLicenseValid = true;
        }
        else
          serverLicenseValid = true;
      }
    }

    /// <summary>
    /// The password is encrypted with the service public key before it is sent. Error text from a
    /// WebException is also passed to ProcessLicenseInfo, which decides the result and the error
    /// message.
    /// </summary>
    public bool Login(string webServiceUrl, string user, string pwd, out string errorMessage)
    {
      QlmWebService.QlmService service;
      errorMessage = string.Empty;
      var info = string.Empty;
      try
      {
        var encPwd = wsUtils.EncryptHash(pwd, wsUtils.GetPublicKey(), encryptionEncoding);
        if (ConnectionChecker.CheckConnection(this, webServiceUrl))
        {
          info = LoginRequestSender.SendLogin(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), user, encPwd);
        }
        else
        {
          service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
          info = service.QlmWebService_Login(user, encPwd);
        }
      }
      catch (System.Net.WebException ex)
      {
        info = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
      }
      ILicenseInfo li = (new MachineLicenseInfo());
      if (ProcessLicenseInfo(info, ref li, out errorMessage)) return true;
      return false;
    }

    /// <summary>
    /// forceLogin is passed to the server unchanged. sessionToken may first be set by the sender
    /// through ref. On success it is overwritten with the token parsed from the reply, which can be
    /// null.
    /// </summary>
    public bool MobileAppLogin(string webServiceUrl, string user, string pwd, 
      string deviceId, string deviceName, bool forceLogin, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
    {
      QlmWebService.QlmService service;
      sessionToken = string.Empty;
      errorMessage = string.Empty;
      errorCode = EServerErrorCode.NoError;
      var info = string.Empty;
      try
      {
        var encPwd = wsUtils.EncryptHash(pwd, wsUtils.GetPublicKey(), encryptionEncoding);
        if (ConnectionChecker.CheckConnection(this, webServiceUrl))
        {
          info = MobileLoginCaller.SendMobileAppLogin(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), user, encPwd, deviceId, deviceName, forceLogin, ref sessionToken);
        }
        else
        {
          service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
          info = service.QlmWebService_MobileAppLogin(user, encPwd, deviceId, deviceName, forceLogin);
        }
      }
      catch (System.Net.WebException ex)
      {
        info = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
      }
      // An empty reply skips ProcessLicenseInfo, leaves errorMessage empty and reports
      // UnknownError.
      if (string.IsNullOrEmpty(info))
      {
        errorCode = EServerErrorCode.UnknownError;
      }
      else
      {
        ILicenseInfo li = (new MachineLicenseInfo());
        if(ProcessLicenseInfo(info, ref li, out errorMessage))
        {
          sessionToken = ExtractLicenseKeyFromXml(info);
          return true;
        }
        errorCode = li.ErrCode;
      }
      return false;
    }

    /// <summary>
    /// Works like MobileAppLogin but without forceLogin, and an empty reply still goes to
    /// ProcessLicenseInfo instead of being mapped to UnknownError.
    /// </summary>
    public bool MobileAppVerifySession(string webServiceUrl, string user, string pwd,
      string deviceId, string deviceName, out string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
    {
      QlmWebService.QlmService service;
      sessionToken = string.Empty;
      errorMessage = string.Empty;
      errorCode = EServerErrorCode.NoError;
      var info = string.Empty;
      try
      {
        var encPwd = wsUtils.EncryptHash(pwd, wsUtils.GetPublicKey(), encryptionEncoding);
        if (ConnectionChecker.CheckConnection(this, webServiceUrl))
        {
          info = MobileVerifySessionCaller.SendMobileAppVerifySession(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), user, encPwd, deviceId, deviceName, ref sessionToken);
        }
        else
        {
          service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
          info = service.QlmWebService_MobileAppVerifySession(user, encPwd, deviceId, deviceName);
        }
      }
      catch (System.Net.WebException ex)
      {
        info = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
      }
      ILicenseInfo li = (new MachineLicenseInfo());
      if (ProcessLicenseInfo(info, ref li, out errorMessage))
      {
        sessionToken = ExtractLicenseKeyFromXml(info);
        return true;
      }
      errorCode = li.ErrCode;
      return false;
    }

    /// <summary>
    /// Returns null for empty input, XML that fails to parse, or a missing or empty token. It first
    /// tries the Token attribute of a child element whose name comes from MessageKeys.Resolve, then
    /// falls back to the root's DT attribute.
    /// </summary>
    static string ExtractLicenseKeyFromXml(string xml)
    {
      if (string.IsNullOrEmpty(xml)) return null;
      var pos = xml.IndexOf('<');
      // Text before the first '<' is cut off, so "OK<r DT='x'/>" yields "x". Text that already
      // starts with '<' is kept as is. Text with no '<' at all fails to parse and returns null.
      if (pos > 0) xml = xml.Substring(pos);
      try
      {
        var doc = System.Xml.Linq.XDocument.Parse(xml);
        var root = doc.Root;
        var token = root.Element(MessageKeys.Resolve(189862))?.Attribute("Token")?.Value;
        if (string.IsNullOrEmpty(token))
          token = doc.Root?.Attribute("DT")?.Value;
        return string.IsNullOrEmpty(token) ? null : token;
      }
      catch (System.Xml.XmlException)
      {
        return null;
      }
    }

    /// <summary>
    /// The user name, with no password, is encrypted with the public key and sent together with the
    /// device id and session token.
    /// </summary>
    public bool MobileAppLogout(string webServiceUrl, string user, string deviceId, string sessionToken, out string errorMessage, out EServerErrorCode errorCode)
    {
      QlmWebService.QlmService service;
      errorMessage = string.Empty;
      errorCode = EServerErrorCode.NoError;
      var info = string.Empty;
      try
      {
        var encPwd = wsUtils.EncryptHash(user, wsUtils.GetPublicKey(), encryptionEncoding);
        if (ConnectionChecker.CheckConnection(this, webServiceUrl))
        {
          info = MobileLogoutCaller.SendMobileAppLogout(this, EndpointResolver.GetServiceUrl(this, webServiceUrl), encPwd, deviceId, sessionToken);
        }
        else
        {
          service = ServiceClientFactory.CreateServiceClient(this, webServiceUrl, ProxyConfigProvider.GetCredentials(this), enableSoapExtension);
          info = service.QlmWebService_MobileAppLogout(encPwd, deviceId, sessionToken);
        }
      }
      catch (System.Net.WebException ex)
      {
        info = ErrorReporter.HandleWebException(this, ErrorReportContext.GetErrorContext(), ex, webServiceUrl);
      }
      // errorCode stays NoError on success and takes the parsed ErrCode only on failure.
      ILicenseInfo li = (new MachineLicenseInfo());
      if (ProcessLicenseInfo(info, ref li, out errorMessage))
        return true;
      errorCode = li.ErrCode;
      return false;
    }
  }
}
