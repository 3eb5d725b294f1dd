// Written for the build: the e-mail action of a scheduled task (see Action.cs): the records that the
// task's query selects are mailed, each customer record to its own address (send_mail_to bit 1) and the whole
// list to the action's recipients (the other bits), through the SMTP account of the agent's settings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using QlmAgentSvc;

namespace QlmUIUtils
{
	public class ActionEmail : Action
	{
		private const int SendToCustomer = 1;

		// set by the agent from its settings before each pass
		public static int delayBetweenBatchEmailSendsInMilliseconds;
		public static string defaultEmailTemplateFolder = string.Empty;

		public ActionEmail(string name)
			: this(name, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
				SendToCustomer, string.Empty, string.Empty, string.Empty)
		{
		}

		public ActionEmail(string name, string enabled, string emailTo, string emailCc, string executeBefore,
			string executeBeforePath, string moveToSentItemsFolder, int sendMailTo, string emailFrom,
			string emailFromDisplayName, string emailDateFormat)
			: base(name, ParseEnabled(enabled))
		{
			EmailTo = emailTo ?? string.Empty;
			EmailCc = emailCc ?? string.Empty;
			ExecuteBefore = !string.IsNullOrEmpty(executeBefore) && Convert.ToBoolean(executeBefore);
			ExecuteBeforePath = executeBeforePath ?? string.Empty;
			MoveToSentItemsFolder = !string.IsNullOrEmpty(moveToSentItemsFolder) && Convert.ToBoolean(moveToSentItemsFolder);
			SendMailTo = sendMailTo;
			EmailFrom = emailFrom ?? string.Empty;
			EmailFromDisplayName = emailFromDisplayName ?? string.Empty;
			EmailDateFormat = string.IsNullOrEmpty(emailDateFormat) ? ScheduledTaskLogger.DefaultFormatDate : emailDateFormat;
		}

		public string EmailTo { get; set; }
		public string EmailCc { get; set; }
		public bool ExecuteBefore { get; set; }
		public string ExecuteBeforePath { get; set; }
		public bool MoveToSentItemsFolder { get; set; }
		public int SendMailTo { get; set; }
		public string EmailFrom { get; set; }
		public string EmailFromDisplayName { get; set; }
		public string EmailDateFormat { get; set; }

		// the mail provider of the agent's settings (Outlook, Smtp...)
		public string EmailProvider => ((IsUtils.EmailAccountProvider)Settings2.Default.EmailAccountProvider).ToString();

		public override bool Execute(BackgroundWorker worker, ScheduledTask scheduledTask,
			QlmServerUtils.WebServiceProfile wsProfile, QlmServerUtils.IsQuery query, DateTime startedAt)
		{
			DateTime started = DateTime.Now;
			if (!Enabled)
			{
				scheduledTask.ScheduledTaskLogger.LastRun = started;
				return true;
			}
			try
			{
				if (ExecuteBefore && !string.IsNullOrEmpty(ExecuteBeforePath))
				{
					using (Process process = Process.Start(ExecuteBeforePath))
					{
						process?.WaitForExit();
					}
				}
				DataTable rows = RunQuery(wsProfile, query, startedAt);
				bool success = SendEmails(rows, out string message);
				LogRun(scheduledTask, started, success, message);
				return success;
			}
			catch (Exception ex)
			{
				LogRun(scheduledTask, started, false, ex.Message);
				return false;
			}
		}

		// mail the records; message tells how many mails went out, or the first error
		public bool SendEmails(DataTable rows, out string message)
		{
			Settings2 settings = Settings2.Default;
			// the SMTP account the program set up (the tray's), else the agent's settings
			IsUtils.SoSmtp smtp = IsUtils.IsApp.soSmtp ?? new IsUtils.SoSmtp(settings.SmtpUserName, settings.SmtpUserEmail, settings.SmtpServer,
				settings.SmtpPort, settings.SmtpRequiresSSL, settings.SmtpLogonUser, settings.SmtpLogonPassword, true);
			string from = string.IsNullOrEmpty(EmailFrom) ? smtp.UserEmail : EmailFrom;
			string fromName = string.IsNullOrEmpty(EmailFromDisplayName) ? smtp.UserName : EmailFromDisplayName;
			int sent = 0;
			message = string.Empty;
			if (rows.Rows.Count == 0)
			{
				message = "no records";
				return true;
			}
			List<string[]> mails = new List<string[]>();
			if ((SendMailTo & SendToCustomer) != 0 && rows.Columns.Contains("Email"))
			{
				HashSet<string> mailed = new HashSet<string>();
				foreach (DataRow row in rows.Rows)
				{
					string to = Convert.ToString(row["Email"]);
					string key = rows.Columns.Contains("ActivationKey") ? Convert.ToString(row["ActivationKey"]) : string.Empty;
					if (!string.IsNullOrWhiteSpace(to) && mailed.Add(to.Trim() + key.Trim()))
					{
						mails.Add(new[] { to, FormatRecords(rows, new[] { row }) });
					}
				}
			}
			if ((SendMailTo & ~SendToCustomer) != 0 && !string.IsNullOrWhiteSpace(EmailTo))
			{
				DataRow[] all = new DataRow[rows.Rows.Count];
				rows.Rows.CopyTo(all, 0);
				mails.Add(new[] { EmailTo, FormatRecords(rows, all) });
			}
			foreach (string[] mail in mails)
			{
				if (sent > 0 && delayBetweenBatchEmailSendsInMilliseconds > 0)
				{
					Thread.Sleep(delayBetweenBatchEmailSendsInMilliseconds);
				}
				if (!smtp.SendMail(from, fromName, mail[0], EmailCc, string.Empty, Name, mail[1], true, null,
					out string errorMessage, out string logMessage))
				{
					message = string.IsNullOrEmpty(message) ? errorMessage : message;
					continue;
				}
				sent++;
			}
			if (sent < mails.Count)
			{
				return false;
			}
			message = string.Format("{0} e-mail(s) sent", sent);
			return true;
		}

		// the records as an HTML table, dates in the action's format
		private string FormatRecords(DataTable table, DataRow[] rows)
		{
			StringBuilder sb = new StringBuilder("<table><tr>");
			foreach (DataColumn column in table.Columns)
			{
				sb.Append("<th>").Append(WebUtility.HtmlEncode(column.ColumnName)).Append("</th>");
			}
			sb.Append("</tr>");
			foreach (DataRow row in rows)
			{
				sb.Append("<tr>");
				foreach (DataColumn column in table.Columns)
				{
					object value = row[column];
					string text = value is DateTime date ? date.ToString(EmailDateFormat) : Convert.ToString(value);
					sb.Append("<td>").Append(WebUtility.HtmlEncode(text)).Append("</td>");
				}
				sb.Append("</tr>");
			}
			return sb.Append("</table>").ToString();
		}

		public override Action Duplicate()
		{
			return new ActionEmail(Name, Enabled.ToString(), EmailTo, EmailCc, ExecuteBefore.ToString(), ExecuteBeforePath,
				MoveToSentItemsFolder.ToString(), SendMailTo, EmailFrom, EmailFromDisplayName, EmailDateFormat);
		}

		public override void Save(XmlTextWriter tw)
		{
			tw.WriteStartElement("action-email");
			tw.WriteElementString("enabled", Enabled.ToString());
			tw.WriteElementString("email_to", EmailTo);
			tw.WriteElementString("email_cc", EmailCc);
			tw.WriteElementString("execute_before", ExecuteBefore.ToString());
			tw.WriteElementString("execute_before_path", ExecuteBeforePath);
			tw.WriteElementString("move2sentitemsfolder", MoveToSentItemsFolder.ToString());
			tw.WriteElementString("email_from", EmailFrom);
			tw.WriteElementString("email_from_displayname", EmailFromDisplayName);
			tw.WriteEndElement();
		}
	}
}
