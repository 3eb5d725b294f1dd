/*
 * Sends an email through one of three providers, chosen by a server property: SMTP, the Microsoft
 * Graph API or the Gmail API. SendMail reads the provider name, parses it to the provider enum
 * with SMTP as the fallback, and dispatches to the matching send method. Each send method reads
 * its own settings through the server property manager, logs the attempt, calls an IsUtils helper
 * and reports the outcome in a SoSendMailResult instead of throwing. The send methods read
 * settings through _spMgr, which SendMail or the three-argument constructor must set before them.
 * Every log call goes through LogEvent, which adds this instance's context and logging level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QlmOrgService;
using QlmACSUpdateMgrLib;
using QlmLicenseLib;
using System.Net.Mail;
using QlmUserManagementServiceLib;
using QlmPurchasingLib;
using System.Text.Json;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Xml.Serialization;
using MimeKit.Utils;
using MimeKit;
using Microsoft.Graph;
using System.Net.Http.Headers;
using Microsoft.Identity.Client;
using System.Security.Cryptography.Xml;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Microsoft.AspNetCore.Http;
using static QlmServerUtils.QlmServerHelper;

namespace QlmServerUtils
{
    /// <summary>
    /// QlmSendMail utility service implementation
    /// </summary>
    public partial class QlmSendMailUtils
    {
        /// <summary>
        /// Class name, used for logging
        /// </summary>
        private const string CLASS = "QlmSendMailUtils";

        /// <summary>
        /// These are static, so every instance of this class in the process shares one table and
        /// one refresh flag rather than holding its own.
        /// </summary>
        public static CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        public static bool refreshServerProperties = true;

        /// <summary>
        /// Server properties manager property
        /// </summary>
        private QlmServerPropertyMgr _spMgr;

        /// <summary>
        /// The level passed along with every event that LogEvent forwards to
        /// QlmServerHelper.LogEvent.
        /// </summary>
        public int LoggingLevel
        {
            get { return _loggingLevel; }
            set { _loggingLevel = value; }
        }
        /// <summary>
        /// Stays at 3 unless the three-argument constructor or the LoggingLevel setter changes it.
        /// </summary>
        int _loggingLevel = 3;

        /// <summary>
        /// QlmContext property
        /// </summary>
        private QlmContext _qlmContext;

        /// <summary>
        /// The context handed to QlmServerHelper.LogEvent with every event this instance logs.
        /// </summary>
        public QlmContext QlmContext
        {
            get { return _qlmContext; }
            set { _qlmContext = value; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="qlmContext">QlmContext</param>
        public QlmSendMailUtils(QlmContext qlmContext)
        {
            // This constructor leaves _spMgr null. A send method called before SendMail then fails
            // on its first property read, and its catch reports that in the result.
            _qlmContext = qlmContext;
        }

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="qlmContext">QlmContext</param>
        /// <param name="spMgr">Server properties manager</param>
        /// <param name="loggingLevel">Logging Level</param>
        public QlmSendMailUtils(QlmContext qlmContext, QlmServerPropertyMgr spMgr, int loggingLevel)
        {
            // Stores everything the send methods need, so they can be called directly without
            // going through SendMail.
            this._spMgr = spMgr;
            this._loggingLevel = loggingLevel;
            this._qlmContext = qlmContext;
        }

        /// <summary>
        /// Send mail
        /// </summary>
        /// <param name="spMgr"></param>
        /// <param name="context"></param>
        /// <param name="from"></param>
        /// <param name="fromDisplayName"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments"></param>
        /// <returns></returns>
        public IsUtils.SoSendMailResult SendMail(QlmServerPropertyMgr spMgr, HttpContext context,
            string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            // Stays empty only until the provider setting is read below. If that setting is
            // absent, the name of the Smtp member is the default.
            string emailAccountProvider = "";
            IsUtils.SoSendMailResult sendMailResult = new IsUtils.SoSendMailResult();
            sendMailResult.result = false;

            // Replaces the stored manager, so the provider methods below read their settings from
            // the manager passed to this call.
            _spMgr = spMgr;

            // The stored value must match an enum member name for the parse below to pick a
            // non-SMTP provider.
            emailAccountProvider = _spMgr.GetServerProperty(context, QlmDefaultProperties.EMAIL_ACCOUNT, QlmDefaultProperties.EMAIL_ACCOUNT_PROVIDER, IsUtils.EmailAccountProvider.Smtp.ToString());

            // default value
            IsUtils.EmailAccountProvider eap = IsUtils.EmailAccountProvider.Smtp;
            // This Enum.Parse overload is case-sensitive. For example, "GmailApi" selects Gmail,
            // while "gmailapi" or an unknown name throws, and the empty catch keeps Smtp.
            try
            {
                // cast the string to an enum
                eap = (IsUtils.EmailAccountProvider)Enum.Parse(typeof(IsUtils.EmailAccountProvider), emailAccountProvider);
            }
            catch
            {
            }

            // A parsed value that matches none of the three branches sends nothing. The default
            // result, with result false, is then returned.
            try
            {
                if (eap == IsUtils.EmailAccountProvider.Smtp)
                {
                    // Send the email using SMTP
                    sendMailResult = SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (eap == IsUtils.EmailAccountProvider.MicrosoftGraphApi)
                {
                    // Send the email using Microsoft Graph API
                    sendMailResult = SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (eap == IsUtils.EmailAccountProvider.GmailApi)
                {
                    // Send the email using Gmail API
                    sendMailResult = SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
            }
            catch (Exception ex)
            {
                // Each provider method catches its own errors. This catch turns anything that
                // still escapes into an error message, so the caller never sees an exception.
                sendMailResult.errorMessage = QlmException.FormatException(ex);
            }
            return sendMailResult;
        }

        /// <summary>
        /// Send mail using the SMTP server
        /// </summary>
        /// <param name="context"></param>
        /// <param name="from"></param>
        /// <param name="fromDisplayName"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments"></param>
        /// <returns></returns>
        public IsUtils.SoSendMailResult SendSmtpMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            // Starts as a failure with empty texts. Only a successful SendEmail call sets result
            // to true.
            IsUtils.SoSendMailResult sendMailResult = new IsUtils.SoSendMailResult();
            sendMailResult.result = false;
            sendMailResult.errorMessage = string.Empty;

            string sendMailLog = string.Empty;
            string sendMailError = string.Empty;
            string protocolLog = string.Empty;
            sendMailResult.protocolLog = string.Empty;

            try
            {
                // An empty sender falls back to the configured SMTP sender address.
                if (string.IsNullOrEmpty(from))
                {
                    from = (string)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_SENDER, string.Empty);
                }
                if (string.IsNullOrEmpty(fromDisplayName))
                {
                    // The display name falls back to the sender resolved just above, so these two
                    // steps must stay in this order.
                    fromDisplayName = (string)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_SENDER_DISPLAY_NAME, from);
                }
                string smtpServer = (string)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_SMTP, String.Empty);
                // These casts unbox the stored values. A port not stored as int, or an SSL flag
                // not stored as bool, throws InvalidCastException, which the catch below reports.
                // The defaults are port 25 and no SSL.
                int smtpPort = (int)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_PORT, 25);
                bool useSSL = (bool)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_SSL, false); ;
                string userName = (string)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_USERNAME, string.Empty);
                // Only the user name reaches the log message below. The password is passed to the
                // sender object but never logged.
                string password = (string)_spMgr.GetServerProperty(context, IsUtils.SmtpSender.SMTP_SERVER, IsUtils.SmtpSender.SMTP_SERVER_PASSWORD, string.Empty);

                IsUtils.SmtpSender smtpServerData = new IsUtils.SmtpSender(fromDisplayName, from, smtpServer, smtpPort, useSSL, userName, password, true);

                // Event 10 records the connection settings before sending, so a failure can be
                // matched to the server, port and user that were tried.
                LogEvent(APP_CODE_QLM_SEND_MAIL, 10, QlmEventType.Information,
                    CLASS_QLM_SEND_MAIL, string.Empty,
                    string.Format("Sending mail via SMTP: to={0}, from={1}, server={2}, port={3}, user={4}, ssl={5}", new object[] { to, from, smtpServer, smtpPort, userName, useSSL }));

                // SendEmail reports failure through its return value rather than by throwing. It
                // also fills three out texts: an error, a send log and a protocol log.
                if (IsUtils.QlmSendMail.SendEmail(smtpServerData, from, fromDisplayName, to, cc, bcc, subject, body, true, attachments, out sendMailError, out sendMailLog, out protocolLog) == false)
                {
                    // On failure all three out texts are logged as errors, with events 34, 35 and
                    // 36, before control moves to the catch.
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 34, QlmEventType.Error,
                        CLASS_QLM_SEND_MAIL, string.Empty, sendMailLog);
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 35, QlmEventType.Error,
                        CLASS_QLM_SEND_MAIL, string.Empty, sendMailError);
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 36, QlmEventType.Error,
                        CLASS_QLM_SEND_MAIL, string.Empty, protocolLog);
                    // Throwing sends the failure to the catch below. There the formatted
                    // exception, which includes this appended text, becomes the result's error
                    // message.
                    sendMailError = sendMailError + " - Send Mail failed" + Environment.NewLine;
                    throw new Exception(sendMailError);
                }
                else
                {
                    // On success the send log and protocol log are logged at Verbose level only,
                    // with events 16 and 17.
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 15, QlmEventType.Information,
                        CLASS_QLM_SEND_MAIL, string.Empty, "Send Mail succeeded.");
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 16, QlmEventType.Verbose,
                        CLASS_QLM_SEND_MAIL, string.Empty, sendMailLog);
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 17, QlmEventType.Verbose,
                        CLASS_QLM_SEND_MAIL, string.Empty, protocolLog);
                    sendMailResult.result = true;
                    // Even on success, errorMessage carries whatever text SendEmail put in its
                    // error output, and the caller also gets the protocol log.
                    sendMailResult.errorMessage = sendMailError;
                    sendMailResult.protocolLog = protocolLog;
                }
            }

            catch (Exception ex)
            {
                // Covers both the deliberate throw above and any failed property cast, always
                // logging event 20.
                sendMailResult.result = false;
                sendMailResult.errorMessage = QlmException.FormatException(ex);
                LogEvent(APP_CODE_QLM_SEND_MAIL, 20, QlmEventType.Error,
                    CLASS_QLM_SEND_MAIL, string.Empty, QlmException.FormatException(ex));
            }
            return sendMailResult;
        }

        /// <summary>
        /// Send an email using the Graph API
        /// </summary>
        /// <param name="context"></param>
        /// <param name="from"></param>
        /// <param name="fromDisplayName"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments"></param>
        /// <returns></returns>
        public IsUtils.SoSendMailResult SendGraphApiMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            // Starts as a failure. The result is replaced wholesale by whatever
            // SoGraphMail.SendMail returns.
            IsUtils.SoSendMailResult sendMailResult = new IsUtils.SoSendMailResult();
            sendMailResult.errorMessage = string.Empty;
            sendMailResult.result = false;

            try
            {
                string clientId = (string)_spMgr.GetServerProperty(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
                // Image handling is stored as an int, default 1, and cast to the enum. A value not
                // stored as int throws here and is reported by the outer catch.
                IsUtils.ImagesEmbedding imageHandling = (IsUtils.ImagesEmbedding)(int)_spMgr.GetServerProperty(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, 1);
                string clientSecret = (string)_spMgr.GetServerProperty(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
                string tenantId = (string)_spMgr.GetServerProperty(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
                string senderEmail = (string)_spMgr.GetServerProperty(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);

                IsUtils.SoGraphMail soGraphMail = new IsUtils.SoGraphMail(clientId, tenantId, clientSecret, senderEmail, imageHandling);

                // Validation runs before anything is sent. A failure logs event 60, then throws to
                // the outer catch, which logs event 55 as well.
                if (soGraphMail.Validate() == false)
                {
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 60, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, MESSAGE_SOGRAPH_NOT_PROPERLY_INITIALIZED);
                    throw new Exception(MESSAGE_SOGRAPH_NOT_PROPERLY_INITIALIZED);
                }

                // The client secret is replaced by asterisks, so the log shows which app and
                // tenant were used without exposing the secret.
                LogEvent(APP_CODE_QLM_SEND_MAIL, 45, QlmEventType.Information,
                    CLASS_QLM_SEND_MAIL, string.Empty,
                    string.Format(STRING_SEND_MAIL_VIA_GRAHP_API, new object[] { to, senderEmail, clientId, tenantId, "********" }));
                // The inner try separates failures during sending (event 50) from failures while
                // reading settings or validating (event 55).
                try
                {
                    // The message goes out from the configured senderEmail.
                    sendMailResult = IsUtils.SoGraphMail.SendMail(soGraphMail, senderEmail, to, cc, bcc, subject, body, null);

                    // A failed send that does not throw is logged as event 51, and the helper's
                    // result is returned unchanged.
                    if (sendMailResult.result == false)
                    {
                        LogEvent(APP_CODE_QLM_SEND_MAIL, 51, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, sendMailResult.errorMessage);
                    }
                }
                catch (Exception ex)
                {
                    // A send that throws is turned into a failed result whose message is the
                    // formatted exception.
                    sendMailResult.result = false;
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 50, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, QlmException.FormatException(ex));
                    sendMailResult.errorMessage = QlmException.FormatException(ex);
                }
            }
            catch (Exception ex)
            {
                // Reached by property casts, the validation failure thrown above and anything
                // outside the inner try.
                sendMailResult.result = false;
                LogEvent(APP_CODE_QLM_SEND_MAIL, 55, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, QlmException.FormatException(ex));
                sendMailResult.errorMessage = QlmException.FormatException(ex);
            }
            return sendMailResult;
        }

        /// <summary>
        /// Send an email using the Gmail API
        /// </summary>
        /// <param name="context"></param>
        /// <param name="from"></param>
        /// <param name="fromDisplayName"></param>
        /// <param name="to"></param>
        /// <param name="cc"></param>
        /// <param name="bcc"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments"></param>
        /// <returns></returns>
        public IsUtils.SoSendMailResult SendGmailApiMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            // Starts as a failure. The result is replaced by whatever SoGmailApi.SendMail returns.
            IsUtils.SoSendMailResult sendMailResult = new IsUtils.SoSendMailResult();
            sendMailResult.result = false;

            try
            {
                string clientId = (string)_spMgr.GetServerProperty(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                // Stored as an int, default 1, and cast to the image embedding enum, as for Graph.
                IsUtils.ImagesEmbedding imageHandling = (IsUtils.ImagesEmbedding)(int)_spMgr.GetServerProperty(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_IMAGE_HANLDING, 1);
                string clientSecret = (string)_spMgr.GetServerProperty(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                // Service-account mode defaults to true when the property is absent. It is passed
                // to SoGmailApi together with the client credentials.
                bool useServiceAccount = (bool)_spMgr.GetServerProperty(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);
                string senderEmail = (string)_spMgr.GetServerProperty(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);

                IsUtils.SoGmailApi soGmailApi = new IsUtils.SoGmailApi(clientId, clientSecret, senderEmail, useServiceAccount, imageHandling);

                // Checked before sending. A failure logs event 65 and throws to the outer catch,
                // which adds event 85.
                if (soGmailApi.Validate() == false)
                {
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 65, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, MESSAGE_SOGMAIL_NOT_PROPERLY_INITIALIZED);
                    throw new Exception(MESSAGE_SOGMAIL_NOT_PROPERLY_INITIALIZED);
                }

                // The log line masks the client secret, while the client id and the
                // service-account flag appear in clear text.
                LogEvent(APP_CODE_QLM_SEND_MAIL, 70, QlmEventType.Information,
                    CLASS_QLM_SEND_MAIL, string.Empty,
                    $"{CLASS}.SendGmailApiMail(to={to}, from={from}, clientId={clientId}, useServiceAccount={useServiceAccount}, clientSecret=********");
                // The inner try keeps send-time failures (event 80) apart from setup failures
                // (event 85).
                try
                {
                    // The message goes out from the configured senderEmail.
                    sendMailResult = IsUtils.SoGmailApi.SendMail(soGmailApi, senderEmail, to, cc, bcc, subject, body, null);

                    // A helper result with result false is logged as event 75 and returned as-is.
                    if (sendMailResult.result == false)
                    {
                        LogEvent(APP_CODE_QLM_SEND_MAIL, 75, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, sendMailResult.errorMessage);
                    }
                }
                catch (Exception ex)
                {
                    // Turns an exception thrown by the Gmail helper into a failed result with the
                    // formatted exception text.
                    sendMailResult.result = false;
                    LogEvent(APP_CODE_QLM_SEND_MAIL, 80, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, QlmException.FormatException(ex));
                    sendMailResult.errorMessage = QlmException.FormatException(ex);
                }
            }
            catch (Exception ex)
            {
                // Catches errors from property casts, validation and anything outside the inner
                // try, and reports them as event 85.
                LogEvent(APP_CODE_QLM_SEND_MAIL, 85, QlmEventType.Error, CLASS_QLM_SEND_MAIL, string.Empty, QlmException.FormatException(ex));
                sendMailResult.errorMessage = QlmException.FormatException(ex);
                sendMailResult.result = false;
            }
            return sendMailResult;
        }

        #region Logging methods

        /// <summary>
        /// Callers pass only what identifies the event. This wrapper adds the instance's context
        /// and logging level for QlmServerHelper.LogEvent. The numeric event IDs distinguish call
        /// sites, such as 34 to 36 for SMTP failure output.
        /// </summary>
        public void LogEvent(string source, int eventID, QlmEventType type, string category, string user, string details)
        {
            QlmServerHelper.LogEvent(_qlmContext, source, _loggingLevel, eventID, type, category, user, details);           
        }

        #endregion
    }
}
