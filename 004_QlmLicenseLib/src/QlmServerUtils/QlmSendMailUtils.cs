/*
 * Sends one email through SMTP, the Microsoft Graph API or the Gmail API, chosen by the server
 * property options/emailProvider. SendMail stores the property manager it is given, parses the
 * provider name, and hands the message to SendSmtpMail, SendGraphApiMail or SendGmailApiMail. Each
 * sender reads its settings through GetServerPropertyNow, builds the matching client, logs the
 * attempt and returns an SoSendMailResult. Errors inside a sender are caught, logged through
 * LogEvent and returned as result false with the exception message. The senders read the spMgr
 * field, so the three-argument constructor or a SendMail call must set it first.
 */
using IsUtils;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;

namespace QlmServerUtils
{
    public class QlmSendMailUtils
    {
        /// <summary>
        /// Source name passed as the first argument of every LogEvent call in this class.
        /// </summary>
        private static String csClass = "QlmSendMailUtils";

        private QlmServerPropertyMgr spMgr;
        /// <summary>
        /// Handed to QlmDbUtils.LogEvent on every log call; the property below lets callers replace
        /// it after construction.
        /// </summary>
        private QlmContext Context;

        public QlmContext QlmContext
        {
            get { return Context; }
            set { Context = value; }
        }

        /// <summary>
        /// Stays at 3 when the one-argument constructor is used, and goes with every event to
        /// QlmDbUtils.LogEvent.
        /// </summary>
        private int loggingLevel = 3;

        public int LoggingLevel
        {
            get { return loggingLevel; }
            set { loggingLevel = value; }
        }

        // Persist the ServerProperties DataTable in memory
        public static ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        /// <summary>
        /// Static like the table above, so every instance in the process shares one value.
        /// </summary>
        public static bool refreshServerProperties = true;

        /// <summary>
        /// Leaves spMgr null and loggingLevel at 3, so the three sender methods can be called
        /// directly only after SendMail has stored a manager.
        /// </summary>
        public QlmSendMailUtils(QlmContext qlmContext)
        {
            this.Context = qlmContext;
        }

        public QlmSendMailUtils(QlmContext qlmContext, QlmServerPropertyMgr spMgr, int loggingLevel)
        {
            this.spMgr = spMgr;
            this.Context = qlmContext;
            this.LoggingLevel = loggingLevel;

        }

        /// <summary>
        /// Routes one message to the configured provider. The spMgr argument overwrites the field
        /// before dispatch, so later direct calls to the sender methods use this same manager.
        /// </summary>
        public SoSendMailResult SendMail(QlmServerPropertyMgr spMgr,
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
            result.result = false;
            this.spMgr = spMgr;

            string emailProvider = spMgr.GetServerPropertyNow(context, "options", "emailProvider", "smtp");
            EmailAccountProvider accountProvider = EmailAccountProvider.Smtp;
            // Enum.Parse without ignoreCase matches member names exactly, so a value that differs
            // in case or names no member throws, and the empty catch keeps the Smtp default. A
            // numeric string parses to that number even if no member has it; then no branch below
            // runs and the result is returned as first built, with result false.
            try
            {
                accountProvider = (EmailAccountProvider)Enum.Parse(typeof(EmailAccountProvider), emailProvider);
            }
            catch
            {
                // Nothing to do here
            }

            try
            {
                if (accountProvider == EmailAccountProvider.Smtp)
                {
                    result = this.SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (accountProvider == EmailAccountProvider.MicrosoftGraphApi)
                {
                    result = this.SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (accountProvider == EmailAccountProvider.GmailApi)
                {
                    result = this.SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
            }
            catch (Exception e)
            {
                result.errorMessage = e.Message;
            }
            return result;
        }

        /// <summary>
        /// Resolves SMTP settings from the smtp category, sends with SoSmtp and reports failures in
        /// the result rather than throwing. All result fields start as empty strings or false, so a
        /// caller sees no nulls on the failure path.
        /// </summary>
        public SoSendMailResult SendSmtpMail(HttpContext context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = string.Empty;
            result.result = false;
            result.protocolLog = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(from))
                {
                    from = spMgr.GetServerPropertyNow(context, "smtp", "smtpFrom", string.Empty);
                }
                // Runs after from is resolved, so an unset smtpFromDisplayName falls back to the
                // resolved sender. For example, if both arguments are empty and smtpFrom holds an
                // address, that address is used for both sender and display name.
                if (string.IsNullOrEmpty(fromDisplayName))
                {
                    fromDisplayName = spMgr.GetServerPropertyNow(context, "smtp", "smtpFromDisplayName", from);
                }
                string smtpServer = spMgr.GetServerPropertyNow(context, "smtp", "smtpServer", string.Empty);
                // The last argument is the fallback handed to GetServerPropertyNow: port 25 and
                // SSL off.
                int smtpPort = spMgr.GetServerPropertyNow(context, "smtp", "smtpPort", 25);
                bool smtpEnableSsl = spMgr.GetServerPropertyNow(context, "smtp", "smtpEnableSSL", false);
                string smtpUser = spMgr.GetServerPropertyNow(context, "smtp", "smtpUser", string.Empty);
                string smtpPassword = spMgr.GetServerPropertyNow(context, "smtp", "smtpPassword", string.Empty);

                SoSmtp smtp = new SoSmtp(fromDisplayName, from, smtpServer, smtpPort, smtpEnableSsl,
                                            smtpUser, smtpPassword, true);

                // The logged line names the server, port, user and SSL flag but not the password.
                string message = String.Format("Sending mail to: {0} " +
                    "from {1} using SMTP server {2}, port {3} with account {4}, SSL enabled: {5}",
                    to, from, smtpServer, smtpPort, smtpUser, smtpEnableSsl);

                LogEvent(csClass, 10, QlmEventType.Information, "SendMail", "", message);
                string errorMessage;
                string logFile;
                string protocolLog;

                // On success, SoSmtp's errorMessage and protocolLog are copied into the result,
                // and logFile and protocolLog are also logged at Verbose level.
                if (smtp.SendMail(from, fromDisplayName, to, cc, bcc, subject, body, true, attachments, out errorMessage, out logFile, out protocolLog))
                {
                    LogEvent(csClass, 15, QlmEventType.Information, "SendMail", "", "Mail sent successfully.");
                    LogEvent(csClass, 16, QlmEventType.Verbose, "SendMail", "", logFile);
                    LogEvent(csClass, 17, QlmEventType.Verbose, "SendMail", "", protocolLog);

                    result.result = true;
                    result.errorMessage = errorMessage;
                    result.protocolLog = protocolLog;
                }
                else
                {
                    LogEvent(csClass, 34, QlmEventType.Error, "SendMail", "", logFile);
                    LogEvent(csClass, 35, QlmEventType.Error, "SendMail", "", errorMessage);
                    LogEvent(csClass, 36, QlmEventType.Error, "SendMail", "", protocolLog);

                    // The failure becomes an exception carrying SoSmtp's message plus a hint to
                    // check the SMTP server settings. It then reaches the catch below and takes
                    // the same path as any other error.
                    errorMessage = errorMessage + " " + QlmServerUtilsResources.Res_EmailCheckSmtpServerSettings;
                    throw new Exception(errorMessage);
                }
            }
            catch (Exception e)
            {
                result.result = false;
                result.errorMessage = e.Message;
                LogEvent(csClass, 20, QlmEventType.Error, "SendMail", "", e.Message);
            }

            return result;
        }

        /// <summary>
        /// Sends through SoGraphMail using settings from the Microsoft Graph category; the sender
        /// handed to SoGraphMail is the configured sender email.
        /// </summary>
        public SoSendMailResult SendGraphApiMail(HttpContext context,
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
                string clientId = spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
                string tenantId = spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
                string clientSecret = spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
                string senderEmail = spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);
                // The integer property is cast straight to ImagesEmbedding, with 1 as the
                // fallback.
                ImagesEmbedding imageHandling = (ImagesEmbedding)spMgr.GetServerPropertyNow(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, 1);
                SoGraphMail graphMail = new SoGraphMail(clientId, tenantId, clientSecret, senderEmail, imageHandling);
                // Invalid settings throw into the outer catch, so this case is logged twice: as
                // event 60 here and as event 55 there.
                if (!graphMail.ValidateSettings())
                {
                    LogEvent(csClass, 60, QlmEventType.Error, "SendGraphApiMail", "", "Invalid Microsoft Graph API settings.");
                    throw new Exception("Invalid Microsoft Graph API settings.");
                }
    
                string message = String.Format("Sending mail to: {0} " +
                    "from {1} using Microsoft Graph AI clientID {2} with tenant ID {3}",
                    to, senderEmail, clientId, tenantId);
                LogEvent(csClass, 45, QlmEventType.Information, "SendGraphApiMail", "", message);

                // The inner try separates errors while sending (event 50) from errors while
                // reading settings or building the client (event 55).
                try
                {
                    // The returned SoSendMailResult replaces the local one; a false result is only
                    // logged, not thrown.
                    result = graphMail.SendMail(senderEmail, to, cc, bcc, subject, body, (List<string>)null);

                    if (!result.result)
                    {
                        LogEvent(csClass, 51, QlmEventType.Error, "SendGraphApiMail", "", result.errorMessage);
                    }
                }
                catch (Exception e)
                {
                    result.result = false;
                    result.errorMessage = e.Message;
                    LogEvent(csClass, 50, QlmEventType.Error, "SendGraphApiMail", "", e.Message);
                }
            }
            catch (System.Exception e)
            {
                result.result = false;
                result.errorMessage = e.Message;
                LogEvent(csClass, 55, QlmEventType.Error, "SendGraphApiMail", "", e.Message);
            }

            return result;
        }

       /// <summary>
       /// Same flow as SendGraphApiMail, using the Gmail API settings and an extra flag whose
       /// fallback is true for a service account.
       /// </summary>
       public SoSendMailResult SendGmailApiMail(HttpContext context,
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
            result.result = false;

            try
            {
                string clientId = spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                string clientSecret = spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                string senderEmail = spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
                ImagesEmbedding imageHandling = (ImagesEmbedding)spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_IMAGE_HANLDING, 1);
                bool useServiceAccount = spMgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);
                SoGmailApi gmailApiMail = new SoGmailApi(clientId, clientSecret, senderEmail, useServiceAccount, imageHandling);
                if (!gmailApiMail.ValidateSettings())
                {
                    LogEvent(csClass, 65, QlmEventType.Error, "SendGmailApiMail", "", "Invalid Gmail API settings.");
                    throw new Exception("Invalid Gmail API settings.");
                }

                // The log line shows the from argument, while the message goes out as senderEmail.
                string message = $"Sending mail to: {to} " +
                    $"from {from} using Gmail AI clientID {clientId}, useServiceAccount: {useServiceAccount}";

                LogEvent(csClass, 70, QlmEventType.Information, "SendGmailApiMail", "", message);
                try
                {
                    result = gmailApiMail.SendMail(senderEmail, to, cc, bcc, subject, body, null);

                    if (!result.result)
                    {
                        LogEvent(csClass, 75, QlmEventType.Error, "SendGmailApiMail", "", result.errorMessage);
                    }
                }
                catch (Exception e)
                {
                    result.result = false;
                    result.errorMessage = e.Message;
                    LogEvent(csClass, 80, QlmEventType.Error, "SendGmailApiMail", "", e.Message);
                }
            }
            catch (System.Exception e)
            {
                LogEvent(csClass, 85, QlmEventType.Error, "SendGmailApiMail", "", e.Message);
                result.result = false;
                result.errorMessage = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Reads Context and loggingLevel at call time, so a change through either property applies
        /// to the next event.
        /// </summary>
        public void LogEvent(string source, int eventID, QlmEventType type, string category, string user, string details)
        {
            QlmDbUtils.LogEvent(Context, source, loggingLevel, eventID, type, category, user, details);
        }
    }
}
