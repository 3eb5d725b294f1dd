/*
 * Sends one email through whichever provider the mail-server settings name: SMTP, the Microsoft
 * Graph API or the Gmail API. SendMail reads the provider name, parses it to the enum (falling
 * back to SMTP when it does not parse), and hands the message to the matching per-provider method.
 * Each per-provider method reads its own credentials and options through the shared property
 * manager field and reports failures in the SoSendMailResult it returns. That field must be set,
 * by the three-argument constructor or by SendMail, before a per-provider method runs. Every log
 * entry goes through LogEvent, which adds the instance's logging level.
 */
using System;
using System.IO;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using System.Timers;
using System.Xml.Serialization;
using System.Xml.XPath;

using Microsoft.AspNetCore.Http;

using QlmLicenseLib;

using CalneLio;

using MimeKit;

using QlmAspService;

namespace QlmServerUtils
{
    public class QlmSendMailUtils
    {
        static public CalneLio.ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        static public bool refreshServerProperties = true;

        private const string mod_nme = "QlmSendMailUtils"; // this module name

        /// <summary>
        /// Settings source read by every send method; stays null after the one-argument constructor
        /// until SendMail assigns it.
        /// </summary>
        private QlmServerPropertyMgr spMgr = null;
        private QlmServerHelper.QlmContext _qlmContext;
        /// <summary>
        /// Passed with each event to LogEventEx as the level; 3 unless set by the constructor or
        /// LoggingLevel.
        /// </summary>
        private int dbgLevel = 3;
        
        public QlmServerHelper.QlmContext QlmContext {
            get => _qlmContext;
            set => _qlmContext = value;
        }
        public int LoggingLevel {
            get => dbgLevel;
            set => dbgLevel = value;
        }

        /// <summary>
        /// Leaves spMgr null, so callers using this constructor must go through SendMail, which
        /// supplies the manager, before any per-provider method can read settings.
        /// </summary>
        public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext)
        {
            _qlmContext = qlmContext;
        }

        public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext, QlmServerPropertyMgr spMgr, int loggingLevel)
        {
            this.spMgr = spMgr;
            this.dbgLevel = loggingLevel;
            this._qlmContext = qlmContext;
        }


        /// <summary>
        /// Send mail with attachments 
        /// </summary>
        public IsUtils.SoSendMailResult SendMail(QlmServerPropertyMgr spMgr, HttpContext context, string from, string fromDisplayName, string to, string? cc, string? bcc,
            string subject, string body, List<string>? attachments)
        {
            // Stored in the field because the per-provider methods read settings from the field,
            // not from a parameter; this replaces any manager given to the constructor.
            this.spMgr = spMgr;
            // Read outside the try, so an exception from this lookup reaches the caller instead of
            // being put in the result.
            var mail_provider = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.SoSendMailResult.EMAIL_ACCOUNT_PROVIDER, string.Empty);
            var returnResult = new IsUtils.SoSendMailResult();
            // Stays false when the parsed provider matches none of the three branches. Enum.Parse
            // also accepts a numeric string, so a value such as "99" parses but selects no branch
            // and returns false with no error message.
            returnResult.result = false;
            try
            {
                var provider = IsUtils.EmailAccountProvider.Smtp;
                // An empty or unknown name makes Enum.Parse throw; the exception is swallowed and
                // the SMTP default stays, so an unset provider sends by SMTP.
                try { provider = (IsUtils.EmailAccountProvider)Enum.Parse(typeof(IsUtils.EmailAccountProvider), mail_provider); } catch { }
                if (provider == IsUtils.EmailAccountProvider.Smtp)
                {
                    returnResult = SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == IsUtils.EmailAccountProvider.MicrosoftGraphApi)
                {
                    returnResult = SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == IsUtils.EmailAccountProvider.GmailApi)
                {
                    returnResult = SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
            } catch (Exception e)
            {
                // Only exceptions that escape a per-provider method land here; those methods catch
                // their own failures.
                returnResult.errorMessage = e.Message;
            }
            return returnResult;
        }

        /// <summary>
        /// Send mail using SMTP with attachments
        /// </summary>
        public IsUtils.SoSendMailResult SendSmtpMail(HttpContext context, string from, string fromDisplayName, string to, string? cc, string? bcc, string subject, string body, List<string>? attachments)
        {
            var result = new IsUtils.SoSendMailResult();

            result.errorMessage = string.Empty;
            result.result = false;
            result.protocolLog = string.Empty;

            try
            { 
                // An empty sender falls back to the configured sender address; the display name
                // then falls back to the configured name, or to that address when no name is set.
                if (from.IsEmpty()) from = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.IsRegistry.SSO.EMAIL_SENDER_EMAIL, string.Empty);
                if (fromDisplayName.IsEmpty()) fromDisplayName = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.IsRegistry.SSO.EMAIL_SENDER_NAME, from);
                var smtp_env = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.SoSendMailResult.SMTP_SERVER, string.Empty);
                // Port defaults to 25 and SSL to off when the settings lack them.
                var smtp_port = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.SoSendMailResult.SMTP_PORT, 25);
                var smtp_ssl = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.SoSendMailResult.SMTP_USE_SSL, false);
                var account = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.SoSendMailResult.EMAIL_ACCOUNT_UID, string.Empty);
                var pwd = spMgr.Get(context, IsUtils.SoSendMailResult.MAIL_SERVER, IsUtils.SoSendMailResult.EMAIL_ACCOUNT_PWD, string.Empty);

                var conn = IsUtils.SmtpMailer.Create(fromDisplayName, from, smtp_env, smtp_port, smtp_ssl, account, pwd, true);
                LogEvent(nameof(SendSmtpMail), 10, QlmEventType.Information, "", "", $"Connection SMTP server: {to}; {from}; {smtp_env}; {smtp_port}; {account}; {smtp_ssl}");
                if (conn.SendEmail(from, fromDisplayName, to, cc, bcc, subject, body, true, attachments, out var errorMessage, out var detailedLogMessage, out var protocolLogMessage))
                {
                    LogEvent(nameof(SendSmtpMail), 15, QlmEventType.Information, "", "", "SendEmail successful");
                    LogEvent(nameof(SendSmtpMail), 16, QlmEventType.Verbose, "", "", detailedLogMessage);
                    LogEvent(nameof(SendSmtpMail), 17, QlmEventType.Verbose, "", "", protocolLogMessage);

                    result.result = true;
                    // Copied even on success, so a successful result can still carry a message
                    // from the mailer.
                    result.errorMessage = errorMessage;
                    result.protocolLog = protocolLogMessage;
                }
                else
                {
                    LogEvent(nameof(SendSmtpMail), 34, QlmEventType.Error, "", "", detailedLogMessage);
                    LogEvent(nameof(SendSmtpMail), 35, QlmEventType.Error, "", "", errorMessage);
                    LogEvent(nameof(SendSmtpMail), 36, QlmEventType.Error, "", "", protocolLogMessage);

                    // Gives the thrown exception a usable message when the mailer returned none.
                    errorMessage = errorMessage.IsEmpty("Error sending email.", Environment.NewLine);

                    // Throwing routes the failure into the catch below, which clears result, logs
                    // event 20 and copies the message into errorMessage, so a failed send returns
                    // with result false rather than raising.
                    throw new Exception(errorMessage);
                }
            } catch (Exception ex)
            {
                result.result = false;
                LogEvent(nameof(SendSmtpMail), 20, QlmEventType.Error, "", "", ex.Message);
                result.errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Send mail using Microsoft Graph API
        /// </summary>
        public IsUtils.SoSendMailResult SendGraphApiMail(HttpContext context, string? from, string? fromDisplayName, string? to, string? cc, string? bcc, string subject, string body, List<string>? attachments)
        {
            var result = new IsUtils.SoSendMailResult();

            result.errorMessage = string.Empty;
            result.result = false;

            try
            {
                var clientID = spMgr.Get(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
                var tenantID = spMgr.Get(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
                var clientSecret = spMgr.Get(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
                var senderEmail = spMgr.Get(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);
                // The image-handling option is stored as an integer; the default ConvertToBase64
                // is cast to int for the lookup and the value is cast back to the enum.
                var embedImages = (IsUtils.ImagesEmbedding)spMgr.Get(context, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API, IsUtils.SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, (int)IsUtils.ImagesEmbedding.ConvertToBase64);
                var conn = new IsUtils.SoGraphMail(clientID, tenantID, clientSecret, senderEmail, embedImages);
                // Missing settings throw into the outer catch, so this failure is logged twice, as
                // event 60 here and event 55 there.
                if (!conn.HasEmailSetting())
                {
                    LogEvent(nameof(SendGraphApiMail), 60, QlmEventType.Error, "", "", "No email settings for graph API");
                    throw new Exception("No email settings for graph API");
                }

                LogEvent(nameof(SendGraphApiMail), 45, QlmEventType.Information, "", "", $"Connection graph API server: {to}; {senderEmail}; {clientID}; {tenantID}");
                try
                {
                    // Replaces the prepared result with the one from the Graph client, so its
                    // result flag and errorMessage are returned unchanged; the configured
                    // senderEmail is the sending address.
                    result = conn.SendMailAsync(senderEmail, to, cc, bcc, subject, body, null);
                    // Failures reported in the result rather than thrown are logged as event 51
                    // and passed back as they came.
                    if (!result.result)
                    {
                        LogEvent(nameof(SendGraphApiMail), 51, QlmEventType.Error, "", "", result.errorMessage);
                    }
                } catch (System.Exception e)
                {
                    result.result = false;
                    LogEvent(nameof(SendGraphApiMail), 50, QlmEventType.Error, "", "", e.Message);
                    result.errorMessage = e.Message;
                }
            } catch (System.Exception e)
            {
                result.result = false;
                LogEvent(nameof(SendGraphApiMail), 55, QlmEventType.Error, "", "", e.Message);
                result.errorMessage = e.Message;
            }

            return result;
        }

        /// <summary>
        /// Send mail using Gmail API
        /// </summary>
        public IsUtils.SoSendMailResult SendGmailApiMail(HttpContext context, string? from, string? fromDisplayName, string? to, string? cc, string? bcc, string subject, string body, List<string>? attachments)
        {
            var result = new IsUtils.SoSendMailResult();

            result.result = false;

            try
            {
                var clientID = spMgr.Get(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                var senderEmail = spMgr.Get(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
                var clientSecret = spMgr.Get(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                // Service-account mode is on unless the setting turns it off.
                var userServiceAccount = spMgr.Get(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);
                var embedImages = (IsUtils.ImagesEmbedding)spMgr.Get(context, IsUtils.SoGmailApi.GMAIL_API, IsUtils.SoGmailApi.GMAIL_API_IMAGE_HANLDING, (int)IsUtils.ImagesEmbedding.ConvertToBase64);
                var conn = new IsUtils.SoGmailApi(clientID, clientSecret, senderEmail, userServiceAccount, embedImages);
                // As in the Graph path, missing settings are logged here (event 65) and again by
                // the outer catch (event 85).
                if (!conn.HasEmailSetting())
                {
                    LogEvent(nameof(SendGmailApiMail), 65, QlmEventType.Error, "", "", "No email settings for Gmail API");
                    throw new Exception("No email settings for Gmail API");
                }

                // Logs the from argument, while the message is sent as the configured senderEmail.
                LogEvent(nameof(SendGmailApiMail), 70, QlmEventType.Information, "", "", $"Connection gmail server: {to}; {from}; {clientID}; {userServiceAccount}");
                try
                {
                    // The Gmail client's result replaces the local one and is returned as is; on
                    // failure it is also logged as event 75.
                    result = conn.SendMailAsync(senderEmail, to, cc, bcc, subject, body, null);
                    if (!result.result)
                    {
                        LogEvent(nameof(SendGmailApiMail), 75, QlmEventType.Error, "", "", result.errorMessage);
                    }
                } catch (System.Exception e)
                {
                    result.result = false;
                    LogEvent(nameof(SendGmailApiMail), 80, QlmEventType.Error, "", "", e.Message);
                    result.errorMessage = e.Message;
                }
            } catch (Exception ex)
            {
                LogEvent(nameof(SendGmailApiMail), 85, QlmEventType.Error, "", "", ex.Message);
                result.result = false;
                result.errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Every event goes through this method with the instance's dbgLevel; the numeric eventID
        /// marks which call site in this class raised the entry.
        /// </summary>
        public void LogEvent(string source, int eventID, QlmEventType type, string category, string user, string details)
        {
            QlmLicenseLib.QlmSqlDB.LogEventEx(QlmContext, source, dbgLevel, eventID, type, category, user, details);
        }

    } // class QlmSendMailUtils
} // ns
