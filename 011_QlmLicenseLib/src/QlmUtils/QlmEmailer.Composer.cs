// Written for the build: the members of QlmEmailer that the e-mail composer (IsOutlook.EmailForm) and the
// emailer's own send code call and no copy holds, and the types they name: the template engine's row form of
// ProcessVariables (each "%Column%" of the emailer's columns replaced with the row's value, dates in the e-mail date
// format and licence keys in groups, as the server's template engine QlmEmailTemplatesMgr.ReplaceVariables writes
// them; the external mail processor, when there is one, fills the row's extra recipients), the accounts the composer
// offers (SMTP, Graph, Gmail), the recipients and send mode it sets, and the display text of an account
// (ToStringEx, which the account wrappers of 015 QlmUtils/SoEmailAccount.cs call).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using IsUtils;

namespace QlmUtils
{
	/// <summary>
	/// An external mail processor: given the row of an e-mail, it sets the row's extra recipients in args.
	/// </summary>
	public delegate void MailProcessor(DataRow row, MailProcessorCallbackArgs args);

	public class MailProcessorCallbackArgs
	{
		public string userGroupEmail = string.Empty;
		public string ccRecipients = string.Empty;
	}

	public class MailData
	{
	}

	public class SendState
	{
	}

	public partial class QlmEmailer
	{
		private const string VariableFormat = "%{0}%";
		private bool multipleRecipients;
		private bool sendSeparately;

		public SoSmtp SmtpSettings => smtp;
		public SoGraphMail GraphSettings => graphMail;
		public SoGmailApi GmailSettings => gmail;
		public List<DataRow> Recipients => rows;
		public string From => smtp?.UserEmail ?? string.Empty;
		public bool MultipleRecipients { get => multipleRecipients; set => multipleRecipients = value; }
		public bool SendSeparately { get => sendSeparately; set => sendSeparately = value; }
		public string TemplateFolder { get => templatesFolder; set => templatesFolder = value; }

		public string GetRowValue(DataRow dr, string field)
		{
			return GetDataRowValue(dr, field);
		}

		/// <summary>
		/// True when the text names the recipient field of a row (the column each row's e-mail goes to).
		/// </summary>
		public bool ContainsRecipientField(string text)
		{
			return text != null && text.IndexOf(string.Format(VariableFormat, StringTable.Lookup(19077)), StringComparison.OrdinalIgnoreCase) != -1;
		}

		/// <summary>
		/// Replaces the column variables in a message with the values of a row of data.
		/// </summary>
		/// <param name="dr">Row of data</param>
		/// <param name="message">Message</param>
		/// <param name="reportsToInclude">Files to attach to the e-mail</param>
		/// <param name="sendMailTo">Recipients to send the email to</param>
		/// <param name="args">Extra recipients of the row, set by the mail processor; null when not wanted</param>
		/// <returns>The message with the variables replaced</returns>
		public string ProcessVariables(DataRow dr, string message, List<string> reportsToInclude, int sendMailTo, MailProcessorCallbackArgs args)
		{
			if (string.IsNullOrEmpty(message) || dr == null)
			{
				return message;
			}
			if (args != null && mailProcessor != null)
			{
				mailProcessor(dr, args);
			}
			string newmessage = message;
			foreach (DataColumn dc in columns ?? dr.Table.Columns.Cast<DataColumn>())
			{
				string variable = string.Format(VariableFormat, dc.ColumnName);
				try
				{
					if (newmessage.IndexOf(variable, StringComparison.Ordinal) == -1 || !dr.Table.Columns.Contains(dc.ColumnName))
					{
						continue;
					}
					object value = dr[dc.ColumnName];
					string text;
					if (value is DateTime date)
					{
						text = date.ToString(emailDateFormat);
					}
					else if (dc.ColumnName == "ActivationKey" || dc.ColumnName == "ComputerKey")
					{
						text = QlmLicenseLib.QlmLicense.FormatLicenseKey(Convert.ToString(value).Trim(), licenseKeyFormatGroupSize, licenseKeyFormatMaxGroupSize);
					}
					else
					{
						text = Convert.ToString(value);
					}
					newmessage = newmessage.Replace(variable, text);
				}
				catch (Exception e)
				{
					IsApp.m_evtLog.LogException(e, string.Format(StringTable.Lookup(5818), variable, string.Empty), 120, ModuleName);
				}
			}
			return newmessage;
		}
	}

	public static class EmailAccountText
	{
		public static string ToStringEx(this SoSmtp smtp)
		{
			return string.IsNullOrEmpty(smtp.UserName) ? smtp.UserEmail : smtp.UserName + " <" + smtp.UserEmail + ">";
		}

		public static string ToStringEx(this SoGraphMail graphMail)
		{
			return graphMail.SenderEmail;
		}

		public static string ToStringEx(this SoGmailApi gmail)
		{
			return gmail.SenderEmail;
		}
	}
}
