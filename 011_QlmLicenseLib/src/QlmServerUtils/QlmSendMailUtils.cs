/*
 * Sends one email through SMTP, the Microsoft Graph API or the Gmail API, picking the transport at
 * send time from a server property, and reports the outcome in a SoSendMailResult rather than
 * throwing. SendMail reads the provider setting and dispatches to one of the three Send* methods.
 * Each of those reads its host, credentials or API identifiers from the QlmServerPropertyMgr held
 * in spMgr, builds an IsUtils settings object and hands it to IaIsUtils. Every step is logged
 * through LogEvent with this class name, a distinct event id per call site and the instance's
 * loggingLevel. spMgr must be set before any Send* method is called directly, either by the
 * three-argument constructor or by an earlier SendMail call, because they all dereference it.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using System.Windows.Forms;
using QlmServerCmnLib;
using QlmLicenseLib;
using IsUtils;

namespace QlmServerUtils
{
	/// <summary>
	/// Class QlmSendMailUtils.
	/// </summary>
	public class QlmSendMailUtils
	{
		private const string qlmClassName = "QlmSendMailUtils";

		/// <summary>
		/// Read by every Send* method. It stays null after the one-argument constructor until
		/// SendMail assigns it.
		/// </summary>
		private QlmServerPropertyMgr spMgr = null;

		/// <summary>
		/// Passed on every IaEventLog.LogEvent call. It is 3 unless the three-argument constructor
		/// or the LoggingLevel setter supplies another value.
		/// </summary>
		int loggingLevel = 3;
		public int LoggingLevel
		{
			get { return loggingLevel; }
			set { loggingLevel = value; }
		}

		static public CalneLio.ServerPropertiesDs.ServerPropertiesDataTable? serverPropertiesDataTable = null;
		static public bool refreshServerProperties = true;

		QlmServerHelper.QlmContext m_qlmContext = null;
		public QlmServerHelper.QlmContext QlmContext
		{
			get
			{
				return m_qlmContext;
			}
			set
			{
				m_qlmContext = value;
			}
		}

		/// <summary>
		/// Leaves spMgr null and loggingLevel at 3, so SendMail, which takes spMgr as a parameter,
		/// is the entry point for an instance built this way.
		/// </summary>
		public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext)
		{
			m_qlmContext = qlmContext;
		}

		public QlmSendMailUtils(QlmServerHelper.QlmContext qlmContext, QlmServerPropertyMgr spMgr, int loggingLevel)
		{
			this.spMgr = spMgr;
			m_qlmContext = qlmContext;
			this.loggingLevel = loggingLevel;
		}

		/// <summary>
		/// Sends the mail.
		/// </summary>
		/// <param name="spMgr">The sp MGR.</param>
		/// <param name="context">The context.</param>
		/// <param name="from">From.</param>
		/// <param name="fromDisplayName"></param>
		/// <param name="to">To.</param>
		/// <param name="cc">The cc.</param>
		/// <param name="bcc">The BCC.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="body">The body.</param>
		/// <param name="attachments">The attachments.</param>
		/// <returns>SoSendMailResult.</returns>
		public SoSendMailResult SendMail(QlmServerPropertyMgr spMgr, HttpContext? context, string from, string fromDisplayName, string to, string? cc, string? bcc, string subject, string body, List<string>? attachments)
		{
			string? NewEmailCommunicationType = null;
			SoSendMailResult mailResult = new SoSendMailResult();
			mailResult.result = false;
			// Kept on the instance because the transport methods read their settings through this
			// field, not through a parameter.
			this.spMgr = spMgr;

			try
			{
				// An unset property yields "Smtp", so SMTP is the default transport.
				NewEmailCommunicationType = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.NewEmailCommunicationType, "Smtp");
				EmailAccountProvider EAP = EmailAccountProvider.Smtp;
				try
				{
					// Enum.Parse is case-sensitive and throws on a name that is not a member. The
					// empty catch then keeps Smtp, so "GmailApi" selects Gmail, while "gmailapi"
					// or "Foo" falls back to SMTP.
					EAP = (EmailAccountProvider)System.Enum.Parse(typeof(EmailAccountProvider), NewEmailCommunicationType);
				}
				catch { }

				// A parsed member other than these three leaves mailResult as created above, with
				// result false.
				if (EAP == EmailAccountProvider.Smtp)
				{
					mailResult = SendSmtpMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
				}
				else if (EAP == EmailAccountProvider.MicrosoftGraphApi)
				{
					mailResult = SendGraphApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
				}
				else if (EAP == EmailAccountProvider.GmailApi)
				{
					mailResult = SendGmailApiMail(context, from, fromDisplayName, to, cc, bcc, subject, body, attachments);
				}
			}
			catch (Exception ex)
			{
				// This catch only sees failures from reading the provider property or from the
				// dispatch itself. Each Send* method catches its own transport errors and returns
				// them in its result.
				mailResult.errorMessage = QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex);
			}
			return mailResult;
		}

		/// <summary>
		/// Sends the smptmail.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="from">From.</param>
		/// <param name="fromDisplayName"></param>
		/// <param name="to">To.</param>
		/// <param name="cc">The cc.</param>
		/// <param name="bcc">The BCC.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="body">The body.</param>
		/// <param name="attachments">The attachments.</param>
		/// <returns>SoSendMailResult.</returns>
		public SoSendMailResult SendSmtpMail(HttpContext? context, string from, string fromDisplayName, string to, string? cc, string? bcc, string subject, string body, List<string>? attachments)
		{
			SoSendMailResult mailResult = new SoSendMailResult();

			mailResult.result = false;
			mailResult.errorMessage = string.Empty;
			mailResult.protocolLog = string.Empty;

			try
			{
				// An empty sender address falls back to the configured SenderMailAddress, and
				// becomes empty if that property is unset too.
				if (string.IsNullOrEmpty(from))
				{
					from = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.SenderMailAddress, string.Empty);
				}

				if (string.IsNullOrEmpty(fromDisplayName))
				{
					// Falls back on the same SenderMailAddress property, using the address
					// resolved above as the default.
					fromDisplayName = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.SenderMailAddress, from);
				}

				string smtpserver = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.MailerHost, string.Empty);
				// Without configuration this uses port 25 with SSL off.
				int port = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.MailerPort, 25);
				bool useSsl = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.MailerUseSsl, false);
				string smtpUser = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.MailerUsername, string.Empty);
				string smtpUserPassword = spMgr.GetCustomProperty(context, QlmDataLib.SpDefaults.MailerPassword, string.Empty);

				var settings = new IsUtils.SmtpMailer(fromDisplayName, from, smtpserver, port, useSsl, smtpUser, smtpUserPassword, true);
				// The progress line records recipient, sender, host, port, user name and SSL flag
				// but leaves out the password.
				string progress = string.Format("Sending email using {0} {1} {2} {3} {4} ssl={5}", to, from, smtpserver, port, smtpUser, useSsl);
				LogEvent(qlmClassName, 10, QlmEventType.Information, "", "", progress);

				string errMsg;
				string protocolTrace;
				string protocolError;
				// SendMessageEx reports success through its return value and gives its details
				// through the three out strings, which are filled on both paths.
				if (QlmLicenseLib.IaIsUtils.SendMessageEx(settings, from, fromDisplayName, to, cc, bcc, subject, body, true, attachments, out errMsg, out protocolTrace, out protocolError))
				{
					LogEvent(qlmClassName, 15, QlmEventType.Information, "", "", "Email succesfully sent");
					LogEvent(qlmClassName, 16, QlmEventType.Verbose, "", "", protocolTrace);
					LogEvent(qlmClassName, 17, QlmEventType.Verbose, "", "", protocolError);
					// On success protocolLog receives the protocolError output, not the trace.
					// errorMessage still carries whatever errMsg the send returned, even though
					// result is true.
					mailResult.protocolLog = protocolError;
					mailResult.errorMessage = errMsg;
					mailResult.result = true;
				}
				else
				{
					LogEvent(qlmClassName, 34, QlmEventType.Error, "", "", protocolTrace);
					LogEvent(qlmClassName, 35, QlmEventType.Error, "", "", errMsg);
					LogEvent(qlmClassName, 36, QlmEventType.Error, "", "", protocolError);
					// Appends a localized resource text on a new line, then throws. The outer
					// catch below then stores the combined text in errorMessage and logs it again
					// as event 20.
					errMsg = QlmLicenseLib.QlmDataUtils.ConcatStringsWithDelimiter(errMsg, "\r\n", QlmDataLib.ResourceHelper.RESMGRLookup("MailSawEsmtpRequest"));
					throw new System.Exception(errMsg);
				}
			}
			catch (System.Exception ex)
			{
				// Reached both by the deliberate throw above and by failures while reading
				// properties or building the SmtpMailer.
				mailResult.result = false;
				LogEvent(qlmClassName, 20, QlmEventType.Error, "", "", QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex));
				mailResult.errorMessage = QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex);
			}
			return mailResult;
		}

		/// <summary>
		/// Sends the graph API mail.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="from">From.</param>
		/// <param name="fromDisplayName"></param>
		/// <param name="to">To.</param>
		/// <param name="cc">The cc.</param>
		/// <param name="bcc">The BCC.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="body">The body.</param>
		/// <param name="attachments">The attachments.</param>
		/// <returns>SoSendMailResult.</returns>
		public SoSendMailResult SendGraphApiMail(HttpContext? context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string>? attachments)
		{
			SoSendMailResult mailResult = new SoSendMailResult();

			mailResult.result = false;
			mailResult.errorMessage = string.Empty;

			try
			{
				string clientid = spMgr.GetCustomProperty(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_ID, string.Empty);
				string tenantId = spMgr.GetCustomProperty(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_TENANT_ID, string.Empty);
				string clientSecret = spMgr.GetCustomProperty(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_CLIENT_SECRET, string.Empty);
				string sender = spMgr.GetCustomProperty(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_SENDER_EMAIL, string.Empty);

				// Only the client id is checked. An empty tenant id, secret or sender is passed
				// through to SoGraphMail unchanged.
				if (clientid.Length <= 0)
				{
					LogEvent(qlmClassName, 60, QlmEventType.Error, "", "", "Microsoft Graph Api requires Client ID.");
					throw new System.Exception("Microsoft Graph Api requires Client ID.");
				}

				// Stored as an integer property with default 1 and cast straight to
				// ImagesEmbedding.
				ImagesEmbedding imageHandling = (ImagesEmbedding)spMgr.GetCustomProperty(context, SoGraphMail.MICROSOFT_GRAPH_API, SoGraphMail.MICROSOFT_GRAPH_API_IMAGE_HANLDING, 1);
				var smtpSettings = new IsUtils.SoGraphMail(clientid, tenantId, clientSecret, sender, imageHandling);

				string tmp = string.Format("SendGraphApiMail {0} {1} {2} {3}", to, sender, clientid, tenantId);
				LogEvent(qlmClassName, 45, QlmEventType.Information, "", "", tmp);

				// The inner try keeps send failures (events 50 and 51) apart from configuration
				// failures, which the outer handler logs as event 55.
				try
				{
					// The returned SoSendMailResult replaces the one built above. A false result
					// is logged as event 51 but returned unchanged, with its own errorMessage.
					mailResult = QlmLicenseLib.IaIsUtils.SendMessageAsync(smtpSettings, sender, to, cc, bcc, subject, body);
					if (mailResult.result == false)
					{
						LogEvent(qlmClassName, 51, QlmEventType.Error, "", "", mailResult.errorMessage);
					}
				}
				catch (System.Exception ex)
				{
					mailResult.result = false;
					LogEvent(qlmClassName, 50, QlmEventType.Error, "", "", QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex));
					mailResult.errorMessage = QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex);
				}
			}
			catch (System.Exception ex)
			{
				LogEvent(qlmClassName, 55, QlmEventType.Error, "", "", QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex));
				mailResult.errorMessage = QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex);
				mailResult.result = false;
			}
			return mailResult;
		}

		/// <summary>
		/// Sends an email using the Gmail API.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="from">From.</param>
		/// <param name="fromDisplayName"></param>
		/// <param name="to">To.</param>
		/// <param name="cc">The cc.</param>
		/// <param name="bcc">The BCC.</param>
		/// <param name="subject">The subject.</param>
		/// <param name="body">The body.</param>
		/// <param name="attachments">The attachments.</param>
		/// <returns>SoSendMailResult.</returns>
		public SoSendMailResult SendGmailApiMail(HttpContext? context, string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, List<string>? attachments)
		{
			SoSendMailResult mailResult = new SoSendMailResult();

			mailResult.result = false;

			try
			{
				string clientid = spMgr.GetCustomProperty(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_ID, string.Empty);
				string clientSecret = spMgr.GetCustomProperty(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_CLIENT_SECRET, string.Empty);
				string sender = spMgr.GetCustomProperty(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_SENDER_EMAIL, string.Empty);
				// The service-account flow is used unless the property is explicitly set to false.
				bool useServiceAccount = spMgr.GetCustomProperty(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_USE_SERVICE_ACCOUNT, true);
				ImagesEmbedding imageHandling = (ImagesEmbedding)spMgr.GetCustomProperty(context, SoGmailApi.GMAIL_API, SoGmailApi.GMAIL_API_IMAGE_HANLDING, 1);

				// As with Graph, only the client id is required. An empty secret or sender is not
				// rejected here.
				if (clientid.Length <= 0)
				{
					LogEvent(qlmClassName, 65, QlmEventType.Error, "", "", "Gmail Api requires Client ID.");
					throw new System.Exception("Gmail Api requires Client ID.");
				}

				var smtpSettings = new IsUtils.SoGmailApi(clientid, clientSecret, sender, useServiceAccount, imageHandling);
				
				// The log shows the from parameter, while the message is actually sent with the
				// configured sender address.
				string tmp = string.Format("SendGmailApiMail {0} {1} {2} {3}", to, from, clientid, useServiceAccount);
				LogEvent(qlmClassName, 70, QlmEventType.Information, "", "", tmp);

				try
				{
					// The attachments and fromDisplayName parameters are not passed to this call.
					// A false result is logged as event 75 and returned as is.
					mailResult = QlmLicenseLib.IaIsUtils.SendMessageAsync(smtpSettings, sender, to, cc, bcc, subject, body);
					if (mailResult.result == false)
					{
						LogEvent(qlmClassName, 75, QlmEventType.Error, "", "", mailResult.errorMessage);
					}
				}
				catch (System.Exception ex)
				{
					mailResult.result = false;
					LogEvent(qlmClassName, 80, QlmEventType.Error, "", "", QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex));
					mailResult.errorMessage = QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex);
				}
			}
			catch (System.Exception ex)
			{
				LogEvent(qlmClassName, 85, QlmEventType.Error, "", "", QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex));
				mailResult.errorMessage = QlmLicenseLib.QlmDataUtils.GetExceptionMessage(ex);
				mailResult.result = false;
			}
			return mailResult;
		}

		/// <summary>
		/// Logs the event.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="eventID">The event ID.</param>
		/// <param name="type">The type.</param>
		/// <param name="category">The category.</param>
		/// <param name="user">The user.</param>
		/// <param name="details">The details.</param>
		public void LogEvent(string source, int eventID, QlmLicenseLib.QlmEventType type, String category, String user, String details)
		{
			// Forwards the instance's current context and loggingLevel together with the call-site
			// values to IaEventLog.
			QlmLicenseLib.IaEventLog.LogEvent(m_qlmContext, source, loggingLevel, eventID, type, category, user, details);
		}
	}
}
