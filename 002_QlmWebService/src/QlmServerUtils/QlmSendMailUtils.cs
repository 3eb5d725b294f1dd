/*
 * Sends an e-mail through whichever provider the server options select: SMTP, Microsoft Graph API
 * or Gmail API. SendMail reads the provider setting and stores the property manager it was given.
 * It then hands the message to one of three sender methods. Each sender reads its own settings
 * through that manager, builds a mailer, logs the attempt and returns an SoSendMailResult rather
 * than letting failures escape. The senders read through _spMgr, which is set only by the
 * three-argument constructor or by an earlier SendMail call. Every log entry goes through
 * LogEvent, which uses the instance's context and logging level.
 */
#region

using System;
using System.Collections.Generic;
using IsUtils;
using Microsoft.AspNetCore.Http;
using QlmDataAccessObjects.DataSetLinqTableAdapters;
using QlmLicenseLib;
using QlmWebService;
using QlmWebService.Model.AD.Microsoft;
using QlmWebService.Provider;
using static QlmWebService.Resources;
using QlmWebService.Server;
using QlmWebService.Wcf;
using QlmWebService.Wcf.AD.Microsoft;
using QlmErrors;
using CalneLio;
using QlmWebService.Lib.Authentication;

#endregion

namespace QlmServerUtils
{
    /// <summary>
    /// An instance keeps the context and logging level for its log entries, but each SendMail call
    /// replaces the property manager, so an instance shared between callers uses whichever manager
    /// was set last.
    /// </summary>
    public class QlmSendMailUtils
    {
        private const string MyName = "QlmSendMailUtils";

        private QlmServerPropertyMgr _spMgr = null;
        /// <summary>
        /// Passed with every entry to QlmDbUtils.LogEvent; it is 3 unless the constructor or the
        /// LoggingLevel property sets another value.
        /// </summary>
        private int _loggingLevel = 3;
        private QlmServerHelper.QlmContext _qlmContext;

        public QlmServerHelper.QlmContext QlmContext
        {
            get { return _qlmContext; }
            set { _qlmContext = value; }
        }

        public int LoggingLevel
        {
            get { return _loggingLevel; }
            set { _loggingLevel = value; }
        }

        public static ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        public static bool refreshServerProperties = true;


        /// <summary>
        /// Leaves _spMgr null, so SendMail has to run before any sender method. Calling a sender
        /// directly on such an instance fails at its first property read, and that sender's catch
        /// turns the failure into an error result.
        /// </summary>
        public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext)
        {
            _qlmContext = qlmContext;
        }

        public QlmSendMailUtils(
          QlmServerHelper.QlmContext qlmContext,
          QlmServerPropertyMgr spMgr,
          int loggingLevel)
        {
            _spMgr = spMgr;
            _loggingLevel = loggingLevel;
            _qlmContext = qlmContext;
        }

        public SoSendMailResult SendMail(
      QlmServerPropertyMgr spMgr,
      HttpContext context,
      string from,
      string fromDisplayName,
      string to,
      string cc,
      string bcc,
      string subject,
      string body,
      List<string> attachments)
        {
            SoSendMailResult resultMail = new SoSendMailResult();
            resultMail.result = false;
            // Stored for the sender methods, which read every setting through _spMgr rather than
            // through this parameter.
            _spMgr = spMgr;

            // get the selected email account provider
            string emailProvider = spMgr.GetServerPropertyNow(context, "options", "emailProvider", "smtp");
            // Enum.Parse with these arguments is case-sensitive, so the default value "smtp" does
            // not match the member Smtp and throws. The empty catch then keeps this Smtp fallback,
            // and any other unparsable name ends the same way.
            EmailAccountProvider provider = EmailAccountProvider.Smtp;
            try
            {
                provider = (EmailAccountProvider)System.Enum.Parse(typeof(EmailAccountProvider), emailProvider);
            }
            catch
            {
                // ignore
            }

            // Each sender already turns its own failures into a result, so this handler only sees
            // exceptions that escape them. The result it returns keeps result false and carries
            // only the message.
            try
            {
                // Enum.Parse also accepts numeric strings. A value that matches none of the three
                // branches, such as an out-of-range number, leaves resultMail with result false
                // and no error message.
                if (provider == EmailAccountProvider.Smtp)
                {
                    resultMail = SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == EmailAccountProvider.MicrosoftGraphApi)
                {
                    resultMail = SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == EmailAccountProvider.GmailApi)
                {
                    resultMail = SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
            }
            catch (Exception ex)
            {
                // handle any exception
                resultMail.errorMessage = ex.Message;

            }
            return resultMail;
        }

        public SoSendMailResult SendSmtpMail(
      HttpContext context,
      string from,
      string fromDisplayName,
      string to,
      string cc,
      string bcc,
      string subject,
      string body,
      List<string> attachments)
        {
            // Fields are filled up front so the failure path returns empty strings rather than
            // unset values. protocolLog is only replaced on success.
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = String.Empty;
            result.result = false;
            result.protocolLog = String.Empty;

            try
            {
                // get the from and from display name
                if (String.IsNullOrEmpty(from))
                {
                    from = _spMgr.GetServerPropertyNow(context, "smtp", "smtpFrom", String.Empty);
                }
                // Runs after the from fallback, so the display name defaults to the resolved
                // sender address. For example, an empty from and an empty display name both become
                // the smtpFrom setting, unless smtpFromDisplayName is configured.
                if (String.IsNullOrEmpty(fromDisplayName))
                {
                    fromDisplayName = _spMgr.GetServerPropertyNow(context, "smtp", "smtpFromDisplayName", from);
                }
                String smtpServer = _spMgr.GetServerPropertyNow(context, "smtp", "smtpServer", String.Empty);
                // Port defaults to 25 and SSL to off when the smtp category lacks these settings.
                int smtpPort = _spMgr.GetServerPropertyNow(context, "smtp", "smtpPort", 25);
                bool enableSSL = _spMgr.GetServerPropertyNow(context, "smtp", "smtpEnableSSL", false);
                String smtpUser = _spMgr.GetServerPropertyNow(context, "smtp", "smtpUser", String.Empty);
                String smtpPassword = _spMgr.GetServerPropertyNow(context, "smtp", "smtpPassword", String.Empty);

                SmtpMailer smtp = new SmtpMailer(fromDisplayName, from, smtpServer, smtpPort, enableSSL, smtpUser, smtpPassword, true);

                // send the mail
                string eventComment = String.Format("Sending mail to: {0} from {1} using SMTP server {2}, port {3} with account {4}, SSL enabled: {5}", to, from, smtpServer, smtpPort, smtpUser, enableSSL);
                // The logged text names the SMTP account but not its password.
                LogEvent(MyName, 10, QlmEventType.Information, "SendMail", "", eventComment);

                // errorInfo can be filled even when the send succeeds; on success it is copied
                // into errorMessage along with the protocol log.
                bool sendOk = smtp.SendMail(from, fromDisplayName, to, cc, bcc, subject, body, true, attachments, out string errorInfo, out string traceInfo, out string protocol);
                if (sendOk)
                {
                    LogEvent(MyName, 15, QlmEventType.Information, "SendMail", "", "Mail sent successfully.");
                    LogEvent(MyName, 16, QlmEventType.Verbose, "SendMail", "", traceInfo);
                    LogEvent(MyName, 17, QlmEventType.Verbose, "SendMail", "", protocol);
                    result.result = true;
                    result.errorMessage = errorInfo;
                    result.protocolLog = protocol;
                }
                else
                {
                    LogEvent(MyName, 34, QlmEventType.Error, "SendMail", "", traceInfo);
                    LogEvent(MyName, 35, QlmEventType.Error, "SendMail", "", errorInfo);
                    LogEvent(MyName, 36, QlmEventType.Error, "SendMail", "", protocol);
                    // The settings hint is appended so the returned message points the user at the
                    // SMTP configuration. The throw lands in the catch below, which logs event 20
                    // and returns a failed result, so protocolLog stays empty on failure.
                    errorInfo = errorInfo + " " + QlmServerUtilsResources.Res_EmailCheckSmtpServerSettings;

                    throw new Exception(errorInfo);
                }
            }
            catch (Exception ex)
            {
                result.result = false;
                result.errorMessage = ex.Message;
                LogEvent(MyName, 20, QlmEventType.Error, "SendMail", "", ex.Message);
            }

            return result;
        }

        public SoSendMailResult SendGraphApiMail(
      HttpContext context,
      string from,
      string fromDisplayName,
      string to,
      string cc,
      string bcc,
      string subject,
      string body,
      List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = string.Empty;
            result.result = false;
            try
            {
                // All four Graph settings default to empty strings; ValidateSettings decides
                // whether they are usable.
                string graphClientId = _spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
                string graphTenantId = _spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
                string graphSecret = _spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
                string graphSender = _spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);
                // The image mode is stored as an integer property and cast back to
                // ImagesEmbedding, defaulting to InlineBase64.
                ImagesEmbedding imageHandling = (ImagesEmbedding)_spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, (int)ImagesEmbedding.InlineBase64);

                SoGraphMail graphMail = new SoGraphMail(graphClientId, graphTenantId, graphSecret, graphSender, imageHandling);
                // Invalid settings are logged here as event 60 and thrown to the outer catch,
                // which logs them again as event 55. One bad configuration therefore produces two
                // error entries.
                if (graphMail.ValidateSettings() == false)
                {
                    LogEvent(MyName, 60, QlmEventType.Error, "SendGraphApiMail", "", "Invalid Microsoft Graph API settings.");
                    throw new Exception("Invalid Microsoft Graph API settings.");
                }

                // send the mail
                string eventComment = String.Format("Sending mail to: {0} from {1} using Microsoft Graph AI clientID {2} with tenant ID {3}", to, graphSender, graphClientId, graphTenantId);
                LogEvent(MyName, 45, QlmEventType.Information, "SendGraphApiMail", "", eventComment);

                try
                {
                    // The returned result replaces the local one, so result and errorMessage come
                    // from SoGraphMail. If SendMail throws, the assignment never happens and the
                    // catch below fills in the original object instead.
                    result = graphMail.SendMail(graphSender,
                          to,
                          cc,
                          bcc,
                          subject,
                          body,
                          (List<string>)null);
                    // A failed result is only logged here and is returned unchanged.
                    if (!result.result)
                    {
                        LogEvent(MyName, 51, QlmEventType.Error, "SendGraphApiMail", "", result.errorMessage);
                    }
                }
                catch (Exception mailException)
                {
                    result.result = false;
                    result.errorMessage = mailException.Message;
                    LogEvent(MyName, 50, QlmEventType.Error, "SendGraphApiMail", "", mailException.Message);
                }
            }
            catch (Exception ex)
            {
                result.result = false;
                result.errorMessage = ex.Message;
                LogEvent(MyName, 55, QlmEventType.Error, "SendGraphApiMail", "", ex.Message);
            }

            return result;
        }

        public SoSendMailResult SendGmailApiMail(
      HttpContext context,
      string from,
      string fromDisplayName,
      string to,
      string cc,
      string bcc,
      string subject,
      string body,
      List<string> attachments)
        {
            // errorMessage is not initialised here, unlike the other two senders; it is set only
            // by the send result or by a failure.
            SoSendMailResult result = new SoSendMailResult();
            result.result = false;
            try
            {
                string gmailClientId = _spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                string gmailSecret = _spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                string gmailSender = _spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
                ImagesEmbedding imageHandling = (ImagesEmbedding)_spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_IMAGE_HANLDING, (int)ImagesEmbedding.InlineBase64);
                // Service-account mode defaults to true when the setting is missing.
                bool useServiceAccount = _spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);

                SoGmailApi gmail = new SoGmailApi(gmailClientId, gmailSecret, gmailSender, useServiceAccount, imageHandling);
                // Same pattern as the Graph sender: event 65 is logged here, then event 85 in the
                // outer catch.
                if (gmail.ValidateSettings() == false)
                {
                    LogEvent(MyName, 65, QlmEventType.Error, "SendGmailApiMail", "", "Invalid Gmail API settings.");
                    throw new Exception("Invalid Gmail API settings.");
                }

                // send the mail
                string eventComment = $"Sending mail to: {to} from {@from} using Gmail AI clientID {gmailClientId}, useServiceAccount: {useServiceAccount}";
                LogEvent(MyName, 70, QlmEventType.Information, "SendGmailApiMail", "", eventComment);

                try
                {
                    // As with Graph, the returned result replaces the local one. A throw skips the
                    // assignment and leaves the catch below to mark the original object as failed.
                    result = gmail.SendMail(gmailSender,
                        to,
                        cc,
                        bcc,
                        subject,
                        body,
                        null);
                    // A failed result is logged as event 75 and returned unchanged.
                    if (!result.result)
                    {
                        LogEvent(MyName, 75, QlmEventType.Error, "SendGmailApiMail", "", result.errorMessage);
                    }
                }
                catch (Exception mailException)
                {
                    result.result = false;
                    result.errorMessage = mailException.Message;
                    LogEvent(MyName, 80, QlmEventType.Error, "SendGmailApiMail", "", mailException.Message);
                }
            }
            catch (Exception ex)
            {
                LogEvent(MyName, 85, QlmEventType.Error, "SendGmailApiMail", "", ex.Message);
                result.result = false;
                result.errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Each entry carries the instance's context and logging level, so _qlmContext must be set
        /// before any send. All callers in this class pass an empty user.
        /// </summary>
        public void LogEvent(
      string source,
      int eventID,
      QlmEventType type,
      string category,
      string user,
      string details)
        {
            QlmDbUtils.LogEvent(_qlmContext, source, _loggingLevel, eventID, type, category, user, details);
        }
    }
}
