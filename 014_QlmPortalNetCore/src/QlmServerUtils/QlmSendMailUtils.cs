using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using IsUtils;
using QlmLicenseLib;
using QlmServerHelper;
using CalneLio;

namespace QlmServerUtils
{
    /// <summary>
    /// Send mail class
    /// </summary>
    public partial class QlmSendMailUtils
    {
        /// <summary>
        /// QlmSendMailUtils class name constant for event log.
        /// </summary>
        private const string QlmSendMailUtilsClassName = "QlmSendMailUtils";


        /// <summary>
        /// This is the level used by the single-argument constructor. Every LogEvent call passes it
        /// to QlmDbUtils.LogEvent.
        /// </summary>
        int loggingLevel = 7;
        /// <summary>
        /// Minimum event log level
        /// </summary>
        public int LoggingLevel { get => loggingLevel; set => loggingLevel = value; }




        private QlmServerPropertyMgr mgr;
        private QlmContext qlmContext;

        /// <summary>
        /// The QLM context
        /// </summary>
        public QlmContext QlmContext
        {
            get => qlmContext;
            set => qlmContext = value;
        }


        /// <summary>
        /// Server properties, refreshed from menu item
        /// </summary>
        public static ServerPropertiesDs.ServerPropertiesDataTable serverPropertiesDataTable = null;
        /// <summary>
        /// Refresh the cache?
        /// </summary>
        public static bool refreshServerProperties = true;

        /// <summary>
        /// Initializes the <see cref="QlmSendMailUtils" /> class.
        /// </summary>
        public QlmSendMailUtils(QlmContext qlmContext)
        {
            // With this constructor mgr stays null until SendMail sets it, and LoggingLevel keeps
            // its default of 7.
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmSendMailUtils" /> class.
        /// </summary>
        /// <param name="spMgr">Server property manager instance</param>
        /// <param name="loggingLevel">Minimum event log level</param>
        public QlmSendMailUtils(QlmContext qlmContext, QlmServerPropertyMgr spMgr, int loggingLevel)
        {
            // A later SendMail call replaces this manager with the one passed to it.
            this.mgr = spMgr;
            this.loggingLevel = loggingLevel;
            this.qlmContext = qlmContext;
        }

        /// <summary>
        /// Sends mail using the email provider defined in the "options" category
        /// </summary>
        /// <param name="spMgr">Server property manager instance</param>
        /// <param name="to">To address</param>
        /// <param name="cc">Optional CC address</param>
        /// <param name="subject">Mail subject</param>
        /// <param name="body">Mail body</param>
        /// <param name="attachments">Attachments</param>
        /// <returns>SoSendMailResult</returns>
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
            SoSendMailResult ret = new SoSendMailResult();
            ret.result = false;
            // SendGmailApiMail and the other provider methods read this.mgr, so the manager passed
            // here must be stored before dispatching. Calling a provider method directly relies on
            // the manager from the constructor or from an earlier SendMail call.
            this.mgr = spMgr;

            string emailProvider = spMgr.GetServerPropertyNow(context, "options", "emailProvider", "smtp");

            EmailAccountProvider provider = EmailAccountProvider.Smtp;
            try
            {
                // Enum.Parse is case-sensitive here, so the default "smtp" does not parse, and any
                // unparsable value falls back to Smtp. A numeric string parses even if no member
                // has that value, and then no branch below runs.
                provider = (EmailAccountProvider)Enum.Parse(typeof(EmailAccountProvider), emailProvider);
            }
            catch { }

            try
            {
                // If no branch matches, the initial result is returned with result false and no
                // error message.
                if (provider == EmailAccountProvider.Smtp)
                {
                    ret = SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == EmailAccountProvider.MicrosoftGraphApi)
                {
                    ret = SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
                else if (provider == EmailAccountProvider.GmailApi)
                {
                    ret = SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
                }
            }
            catch (Exception ex)
            {
                // Nothing is logged here. If a provider method throws, ret still holds the initial
                // result, so result stays false.
                ret.errorMessage = ex.Message;
            }

            return ret;
        }

        /// <summary>
        /// Send mail using Gmail API
        /// </summary>
        /// <param name="context">HttpContext of the browser session</param>
        /// <param name="from">From address</param>
        /// <param name="fromDisplayName">Display name of sender (Ignored in our system)</param>
        /// <param name="to">To address</param>
        /// <param name="cc">Optional CC address</param>
        /// <param name="bcc">Optional BCC address</param>
        /// <param name="subject">Mail subject</param>
        /// <param name="body">Mail body</param>
        /// <param name="attachments">Attachments</param>
        /// <returns>SoSendMailResult</returns>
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
            SoSendMailResult ret = new SoSendMailResult();
            ret.result = false;

            try
            {
                string clientId = this.mgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
                string clientSecret = this.mgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
                string senderEmail = this.mgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
                // The image handling setting is read as an int and cast, so a stored number with
                // no matching member still passes through as an ImagesEmbedding value.
                ImagesEmbedding imagesEmbedding = (ImagesEmbedding)this.mgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_IMAGE_HANLDING, (int)ImagesEmbedding.Html);
                // If the setting is absent, the service account is used.
                bool useServiceAccount = this.mgr.GetServerPropertyNow(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);

                SoGmailApi gMail = new SoGmailApi(clientId, clientSecret, senderEmail, useServiceAccount, imagesEmbedding);

                if (!gMail.ValidateSettings())
                {
                    // This throw is caught by the outer catch, which logs again with event 85.
                    // Invalid settings therefore produce two log entries.
                    LogEvent(QlmSendMailUtilsClassName, 65, QlmEventType.Error, "SendGmailApiMail", "", "Invalid Gmail API settings.");
                    throw new Exception("Invalid Gmail API settings.");
                }

                string logMessage = $"Sending mail to: {to} from {from} using Gmail AI clientID {clientId}, useServiceAccount: {useServiceAccount}";
                LogEvent(QlmSendMailUtilsClassName, 70, QlmEventType.Information, "SendGmailApiMail", "", logMessage);
                try
                {
                    // The message is sent as the configured senderEmail, and from appears only in
                    // the log line.
                    ret = gMail.SendMail(senderEmail, to, cc, bcc, subject, body, null);
                    if (!ret.result)
                    {
                        LogEvent(QlmSendMailUtilsClassName, 75, QlmEventType.Error, "SendGmailApiMail", "", ret.errorMessage);
                    }
                }
                catch (Exception ex)
                {
                    // Failures during sending are handled here with event 80. The outer catch only
                    // sees failures in reading settings, constructing the client or validating.
                    ret.result = false;
                    ret.errorMessage = ex.Message;

                    LogEvent(QlmSendMailUtilsClassName, 80, QlmEventType.Error, "SendGmailApiMail", "", ex.Message);
                }
            }
            catch (Exception ex)
            {
                LogEvent(QlmSendMailUtilsClassName, 85, QlmEventType.Error, "SendGmailApiMail", "", ex.Message);
                ret.result = false;
                ret.errorMessage = ex.Message;
            }

            return ret;
        }



        /// <summary>
        /// Log an event to NT event log with QLM-specific code attached
        /// </summary>
        /// <param name="source">Function being logged</param>
        /// <param name="eventID">Event log ID</param>
        /// <param name="type">Type of event message (warning, information)</param>
        /// <param name="category">Log category</param>
        /// <param name="user">QLM user name</param>
        /// <param name="details">Details, usually a description string</param>
        public void LogEvent(string source, int eventID, QlmEventType type, string category, string user, string details)
        {
            // The level is read on each call, so changing LoggingLevel takes effect on the next
            // logged event.
            QlmDbUtils.LogEvent(qlmContext, source, loggingLevel, eventID, type, category, user, details);
        }

    }

    /// <summary>
    /// Server property name/value pair
    /// </summary>
    public class QlmServerProperty
    {
        private const string QlmServerPropertyClassName = "QlmServerProperty";

        private string category;
        private string name;
        private string value;
        private string type;

        /// <summary>
        /// All four fields stay null until the properties are set.
        /// </summary>
        public QlmServerProperty()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmServerProperty"/> class.
        /// </summary>
        /// <param name="category">Category</param>
        /// <param name="name">Property name</param>
        /// <param name="value">Property value</param>
        /// <param name="type">Property type</param>
        public QlmServerProperty(string category, string name, string value, string type)
        {
            this.category = category;
            this.name = name;
            this.value = value;
            this.type = type;
        }

        /// <summary>
        /// Generates XML fragment
        /// </summary>
        /// <param name="arg">IsXmlArgument</param>
        public void GenerateXmlFragment(IsXmlArgument arg)
        {
            // Each property becomes one "Value" element whose four attributes carry the fields.
            // The element is closed before returning, so fragments for several properties can be
            // written one after another.
            arg.AddFullElement("Value");
            arg.AddAttribute("Category", this.category);
            arg.AddAttribute("Name", this.name);
            arg.AddAttribute("Value", this.value);
            arg.AddAttribute("Type", this.type);
            arg.EndFullElement();
        }

        /// <summary>
        /// Property category
        /// </summary>
        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }

        /// <summary>
        /// Property name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Property value
        /// </summary>
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// Property type
        /// </summary>
        public string Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

    }

}
