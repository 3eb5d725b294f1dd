/*
 * Sends an email through SMTP, the Microsoft Graph API or the Gmail API, picking the provider from
 * a server property and reading that provider's settings from server properties at the moment of
 * sending. SendMail is the entry point: it stores the given property manager in GspMgr, resolves
 * the provider and calls the matching Send*Mail method. Each of those methods reads its settings
 * through GspMgr and reports failure in the returned SoSendMailResult instead of throwing. Every
 * event is written through LogEvent, which passes this instance's qlmContext and logLevel to
 * QlmDbUtils.
 */
#region using directives

using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using IsUtils;
using QlmLicenseLib;
using CalneLio;
using static CalneLio.ServerPropertiesDs;


#endregion

namespace QlmServerUtils
{
    public class QlmSendMailUtils
    {
        #region variables
        /// <summary>
        /// Used as the source argument of every event this class logs.
        /// </summary>
        private const string sourceConstant = "QlmSendMailUtils";
        public static ServerPropertiesDataTable serverPropertiesDataTable = null;
        public static bool refreshServerProperties = true;

        #endregion

        #region variables

        /// <summary>
        /// Property manager the Send*Mail methods read their settings from. Only the three-argument
        /// constructor and SendMail assign it, so calling a Send*Mail method directly on an
        /// instance built with the one-argument constructor hits a null reference, which that
        /// method's catch turns into the error message.
        /// </summary>
        private QlmServerPropertyMgr GspMgr;

        /// <summary>
        /// Passed with every event to QlmDbUtils.LogEvent. It stays 3 unless the three-argument
        /// constructor or LoggingLevel sets it.
        /// </summary>
        private int logLevel = 3;

        public int LoggingLevel
        {
            get
            {
                return logLevel;
            }
            set
            {
                logLevel = value;
            }
        }

        /// <summary>
        /// Context handed to QlmDbUtils.LogEvent for every event.
        /// </summary>
        private QlmServerHelper.QlmContext qlmContext;

        public QlmServerHelper.QlmContext QlmContext
        {
            get { return qlmContext; }
            set { qlmContext = value; }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Leaves GspMgr null; use SendMail, which assigns it, before any direct provider call.
        /// </summary>
        public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext)
        {
            this.qlmContext = qlmContext;
        }
        public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext, QlmServerPropertyMgr spMgr, int loggingLevel)
        {
            this.GspMgr = spMgr;
            this.logLevel = loggingLevel;
            this.qlmContext = qlmContext;
        }

        #endregion

        #region methods

        /// <summary>
        /// Picks the provider from the "options/emailProvider" property and delegates the whole
        /// send to it, returning that method's result.
        /// </summary>
        public SoSendMailResult SendMail(QlmServerPropertyMgr spMgr, HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            // If the provider parses to a value none of the branches below handles, this false
            // result is returned unchanged.
            result.result = false;
            // Overwrites the stored manager, so later direct provider calls on this instance also
            // read from spMgr.
            this.GspMgr = spMgr;

            // Enum.Parse matches names case-sensitively, so the default "smtp" only parses if an
            // enum member has exactly that spelling; otherwise the catch below keeps Smtp. A
            // numeric string such as "7" parses to that number even when no member has it, and
            // then matches no branch.
            var sendType = spMgr.GetServerPropertyNow(context, "options", "emailProvider", "smtp");

            EmailAccountProvider provider = EmailAccountProvider.Smtp;
            try
            {
                provider = (EmailAccountProvider)Enum.Parse(typeof(EmailAccountProvider), sendType);
            }
            catch
            {
                //EmailAccountProvider defaults to SMTP
            }

            // The provider methods catch their own exceptions, so this catch only sees errors they
            // let escape.
            try
            {
                if (provider == EmailAccountProvider.Smtp)
                {
                    result = SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == EmailAccountProvider.MicrosoftGraphApi)
                {
                    result = SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == EmailAccountProvider.GmailApi)
                {
                    result = SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
            }
            catch (Exception ex)
            {
                result.errorMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Fills a missing sender from the "smtp" properties, reads server, port (default 25), SSL
        /// (default false) and credentials, then sends through SmtpMailer.
        /// </summary>
        public SoSendMailResult SendSmtpMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = string.Empty;
            result.result = false;
            result.protocolLog = string.Empty;
            try
            {
                // Order matters: the display name falls back to the sender address, so the sender
                // must be resolved first. An empty from with smtpFrom unset stays empty and
                // becomes the display name default too.
                if (string.IsNullOrEmpty(from))
                {
                    from = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpFrom", string.Empty);
                }
                if (string.IsNullOrEmpty(fromDisplayName))
                {
                    fromDisplayName = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpFromDisplayName", from);
                }
                string smtpServer = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpServer", string.Empty);
                int smtpServerPort = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpPort", 25);
                bool enableSsl = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpEnableSSL", false);
                string smtpUser = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpUser", string.Empty);
                string smtpPassword = this.GspMgr.GetServerPropertyNow(context, "smtp", "smtpPassword", string.Empty);


                var smtp = new SmtpMailer(fromDisplayName, from, smtpServer, smtpServerPort, enableSsl, smtpUser, smtpPassword, true);

                // Logs the server, port, account and SSL flag; the password is left out of the
                // message.
                string msg = string.Format("Sending mail to: {0} from {1} using SMTP server {2}, port {3} with account {4}, SSL enabled: {5}", to, from, smtpServer, smtpServerPort, smtpUser, enableSsl);
                LogEvent(sourceConstant, 10, QlmEventType.Information, "SendMail", "", msg);

                bool sent = smtp.SendMail(from, fromDisplayName, to, cc, bcc, subject, body, true, attachments, out string errMessage, out string protocolLog, out string debugLog);
                if (sent)
                {
                    LogEvent(sourceConstant, 15, QlmEventType.Information, "SendMail", "", "Mail sent successfully.");
                    LogEvent(sourceConstant, 16, QlmEventType.Verbose, "SendMail", "", protocolLog);
                    LogEvent(sourceConstant, 17, QlmEventType.Verbose, "SendMail", "", debugLog);

                    result.result = true;
                    result.errorMessage = errMessage;
                    result.protocolLog = debugLog;
                }
                else
                {
                    LogEvent(sourceConstant, 34, QlmEventType.Error, "SendMail", "", protocolLog);
                    LogEvent(sourceConstant, 35, QlmEventType.Error, "SendMail", "", errMessage);
                    LogEvent(sourceConstant, 36, QlmEventType.Error, "SendMail", "", debugLog);

                    // A failed send logs events 34 to 36, appends the resource hint about SMTP
                    // settings and throws into the catch below. That catch logs event 20 and puts
                    // the combined text into errorMessage.
                    errMessage = errMessage + " " + QlmServerUtilsResources.Res_EmailCheckSmtpServerSettings;

                    string message = errMessage;
                    throw new Exception(message);
                }
            }
            catch (Exception ex)
            {
                result.result = false;
                result.errorMessage = ex.Message;
                LogEvent(sourceConstant, 20, QlmEventType.Error, "SendMail", "", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Reads client ID, tenant ID, secret, sender address and image handling from the Graph API
        /// property section, validates them, then sends from the configured sender address.
        /// </summary>
        public SoSendMailResult SendGraphApiMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();

            result.errorMessage = string.Empty;
            result.result = false;

            try
            {

                string clientId = this.GspMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
                string tenantId = this.GspMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
                string clientSecret = this.GspMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
                string senderEmail = this.GspMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);
                // The property is read as a number and cast; with no value stored, the default 1
                // becomes the ImagesEmbedding member numbered 1.
                ImagesEmbedding embedImages = (ImagesEmbedding)this.GspMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, 1);
                var gApi = new SoGraphMail(clientId, tenantId, clientSecret, senderEmail, embedImages);

                // Invalid settings log event 60 and throw into the outer catch, which logs event
                // 55 as well, so one failure produces two entries.
                if (!gApi.ValidateSettings())
                {
                    LogEvent(sourceConstant, 60, QlmEventType.Error, "SendGraphApiMail", "", "Invalid Microsoft Graph API settings.");
                    throw new Exception("Invalid Microsoft Graph API settings.");
                }

                string msg = string.Format("Sending mail to: {0} from {1} using Microsoft Graph AI clientID {2} with tenant ID {3}", to, senderEmail, clientId, tenantId);
                LogEvent(sourceConstant, 45, QlmEventType.Information, "SendGraphApiMail", "", msg);

                // The inner try tells send failures (event 50, or 51 for an unsuccessful result)
                // apart from setup failures (event 55).
                try
                {
                    // The result returned by SoGraphMail replaces the local one, including its
                    // error message.
                    result = gApi.SendMail(senderEmail, to, cc, bcc, subject, body, (List<string>)null);
                    if (!result.result)
                    {
                        LogEvent(sourceConstant, 51, QlmEventType.Error, "SendGraphApiMail", "", result.errorMessage);
                    }
                }
                catch (Exception ex)
                {
                    result.result = false;
                    result.errorMessage = ex.Message;
                    LogEvent(sourceConstant, 50, QlmEventType.Error, "SendGraphApiMail", "", ex.Message);
                }
            }
            catch (Exception ex)
            {
                result.result = false;
                result.errorMessage = ex.Message;
                LogEvent(sourceConstant, 55, QlmEventType.Error, "SendGraphApiMail", "", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Same flow as the Graph method, using the Gmail API property section. useServiceAccount
        /// defaults to true when the property is unset.
        /// </summary>
        public SoSendMailResult SendGmailApiMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            result.result = false;

            try
            {
                string clientId = this.GspMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                string clientSecret = this.GspMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                string senderEmail = this.GspMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
                ImagesEmbedding embedImages = (ImagesEmbedding)this.GspMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_IMAGE_HANLDING, 1);
                bool useServiceAccount = this.GspMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);

                var gApi = new SoGmailApi(clientId, clientSecret, senderEmail, useServiceAccount, embedImages);
                // Invalid settings log event 65 and throw into the outer catch, which adds event
                // 85.
                if (!gApi.ValidateSettings())
                {
                    LogEvent(sourceConstant, 65, QlmEventType.Error, "SendGmailApiMail", "", "Invalid Gmail API settings.");
                    throw new Exception("Invalid Gmail API settings.");
                }

                string msg = $"Sending mail to: {to} from {from} using Gmail AI clientID {clientId}, useServiceAccount: {useServiceAccount}";
                LogEvent(sourceConstant, 70, QlmEventType.Information, "SendGmailApiMail", "", msg);

                // Send failures log event 80 for exceptions and 75 for an unsuccessful result. The
                // configured senderEmail is what gets passed to SoGmailApi as the sender.
                try
                {
                    result = gApi.SendMail(senderEmail, to, cc, bcc, subject, body, null);
                    if (!result.result)
                    {
                        LogEvent(sourceConstant, 75, QlmEventType.Error, "SendGmailApiMail", "", result.errorMessage);
                    }
                }
                catch (Exception ex)
                {
                    result.result = false;
                    result.errorMessage = ex.Message;
                    LogEvent(sourceConstant, 80, QlmEventType.Error, "SendGmailApiMail", "", ex.Message);
                }
            }
            catch (Exception ex)
            {
                LogEvent(sourceConstant, 85, QlmEventType.Error, "SendGmailApiMail", "", ex.Message);
                result.result = false;
                result.errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Forwards the event with this instance's context and logging level.
        /// </summary>
        public void LogEvent(string source, int eventID, QlmEventType type, string category,
            string user, string details)
        {
            QlmDbUtils.LogEvent(this.qlmContext, source, this.logLevel, eventID, type, category, user, details);
        }

        #endregion
    }
}
