using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using QlmServerUtils;
using IsUtils;

namespace QlmUtils
{
    public partial class QlmEmailer
    {
        public QlmEmailer()
        {
		}

		/// <summary>
		/// Initializes the QlmEmailer with required properties
		/// </summary>
		/// <param name="parent">Parent control</param>
		public QlmEmailer(Control parent)
        {
			this.parent = parent;
		}

		/// <summary>
		/// Initializes the QlmEmailer with required properties
		/// </summary>
		/// <param name="dgvrows">List of rows of data.</param>
		/// <param name="dgvcols">List of column names</param>
		/// <param name="templatesFolder">Templates folder</param>
		/// <param name="soSmtp">SoSmtp object</param>
		/// <param name="soGraphMail">SoGraphMail object</param>
		/// <param name="soGmail">SoGmailApi object</param>
		/// <param name="mailProcessor">Mail processor. NULL if no external mail processor exists</param>
		/// <param name="bccUserGroupOwner">Bcc user group owner</param>
		/// <param name="sendOnePerCustomer">Send one email per customer</param>
		/// <param name="emailDateFormat">Email date format</param>
		public QlmEmailer(List<DataRow> dgvrows, List<DataColumn> dgvcols, 
							  string templatesFolder, SoSmtp soSmtp, SoGraphMail soGraphMail, SoGmailApi soGmail, 
							  MailProcessor mailProcessor, 
							  bool bccUserGroupOwner, bool sendOnePerCustomer, string emailDateFormat)
		{
			try
			{
				rows = dgvrows;
				columns = dgvcols;
				this.templatesFolder = templatesFolder;
				if (string.IsNullOrEmpty(emailDateFormat) == false) this.emailDateFormat = emailDateFormat;

				smtp = soSmtp;
				graphMail = soGraphMail;
				gmail = soGmail;
				this.mailProcessor = mailProcessor;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.LogException(e, StringTable.Lookup(32137), 5, StringTable.Lookup(31849));
				throw e;
			}
		}

		/// <summary>
		/// Initializes the QlmEmailer with required properties
		/// </summary>
		/// <param name="templatesFolder">Templates folder</param>
		/// <param name="soSmtp">SoSmtp object</param>
		/// <param name="soGraphMail">SoGraphMail object</param>
		/// <param name="soGmail">SoGmailApi object</param>
		public QlmEmailer(string recipients, string templatesFolder, SoSmtp soSmtp, SoGraphMail soGraphMail, SoGmailApi soGmail, 
							string emailDateFormat)
		{
			try
			{
				this.templatesFolder = templatesFolder;
				smtp = soSmtp;
				graphMail = soGraphMail;
				gmail = soGmail;
				if (string.IsNullOrEmpty(emailDateFormat) == false) this.emailDateFormat = emailDateFormat;
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.LogException(e, StringTable.Lookup(30545), 10, StringTable.Lookup(30513));
				throw e;
			}
		}

		/// <summary>
		/// Sends a mail message.  Will replace any variable template fields with the correct data in the Email body and subject parameters.
		/// </summary>
		/// <param name="subject">Email subject</param>
		/// <param name="body">Email body</param>
		/// <param name="accountData">Email account</param>
		/// <param name="ccRecipients">CC recipients</param>
		/// <param name="bccRecipients">BCC recipients</param>
		/// <returns></returns>
		public bool SendMail(string subject, string body, SoEmailAccount accountData, 
							string ccRecipients, string bccRecipients)
		{
			return SendMail(ccRecipients, bccRecipients, subject, body, accountData, 0, 1, string.Empty, string.Empty, 0, out _, out _);
		}

		/// <summary>
		/// Sends a mail message.  Will replace any variable template fields with the correct data in the Email body and subject parameters.
		/// </summary>
		/// <param name="subject">Email subject</param>
		/// <param name="body">Email body</param>
		/// <param name="accountData">Email account</param>
		/// <param name="ccRecipients">CC recipients</param>
		/// <param name="bccRecipients">BCC recipients</param>
		/// <param name="delayBetweenBatchEmailSendsInMilliseconds">No of milliseconds to wait before sending the next email</param>
		/// <param name="sendMailTo">0=Send email to the recipients in the emailRecipients column.  
		/// 1=Send email to the recipients in the userGroupEmail column.
		/// When emailRecipients or userGroupEmail are empty, the cc and bcc recipients are used for any empty data.</param> 
		/// <param name="emailFrom">From email. Leave blank to use the from email in the selected account.</param>
		/// <param name="emailFromDisplayName">User display name</param>
		/// <param name="aggregateEmails">Set how to aggregate the emails.0=Dont aggregate emails</param>
		/// <param name="errorMessage">Error message</param>
		/// <param name="actualRecipients">Actual recipients</param>
		/// <returns></returns>
		public bool SendMail(string subject, string body, SoEmailAccount accountData,
							string ccRecipients, string bccRecipients, int delayBetweenBatchEmailSendsInMilliseconds, 
							int sendMailTo, string emailFrom, string emailFromDisplayName, int aggregateEmails, 
							out string errorMessage, out string actualRecipients)
		{
			return SendMail(ccRecipients, bccRecipients, subject, body, accountData, delayBetweenBatchEmailSendsInMilliseconds,
							sendMailTo, emailFrom, emailFromDisplayName, aggregateEmails, out	errorMessage, out actualRecipients);
		}

		/// <summary>
		/// Sends a mail message.  Will replace any variable template fields with the correct data in the Email body and subject parameters.
		/// </summary>
		/// <param name="subject">Email subject</param>
		/// <param name="body">Email body</param>
		/// <param name="accountData">Email account</param>
		/// <returns></returns>
		public bool SendMail(string subject, string body, SoEmailAccount accountData)
		{
			return SendMail(string.Empty, string.Empty, subject, body, accountData, 0, 1, string.Empty, string.Empty, 0, out _, out _);
		}

		public bool SendSimpleMail(
						string recipient, string ccRecipients, string bccRecipients,
						string subject, string body, List<string> attachments,
						SoEmailAccount accountData, string emailFrom, string emailFromDisplayName,
						out string errorMessage
					)
		{
			bool result = false;
			errorMessage = string.Empty;
			string errorDetails;

			sendMailResult.Reinit();
			try
			{
				IsApp.m_evtLog.LogInformation(StringTable.Lookup(30216), 15, StringTable.Lookup(28549));
				if (string.IsNullOrEmpty(recipient))
				{
					if (string.IsNullOrEmpty(ccRecipients))
					{
						errorMessage = StringTable.Lookup(26503);
						return false;
					}
					recipient = ccRecipients;
					ccRecipients = string.Empty;
				}

				// Send email
				if (accountData.EmailProvider == EmailAccountProvider.Smtp)
				{
					// default email account
					IsApp.m_evtLog.LogInformation(StringTable.Lookup(26183), 20, StringTable.Lookup(28549));
					var account = (SoSmtpEmailAccount)accountData;
					if (string.IsNullOrEmpty(emailFrom)) emailFrom = account.soSmtp.UserEmail;
					if (string.IsNullOrEmpty(emailFromDisplayName)) emailFromDisplayName = account.soSmtp.UserName;

					result = account.soSmtp.SendMail(emailFrom, emailFromDisplayName, recipient, ccRecipients, bccRecipients,
						subject, body, true, attachments, out errorMessage, out errorDetails);
					sendMailResult.result = result;
					sendMailResult.errorMessage = errorMessage;
					if (result == false)
					{
						IsApp.m_evtLog.WriteError(errorDetails, 25, StringTable.Lookup(28549));
						if (showMessageBoxes) MessageBox.Show(parent, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					}
				}
				// Microsoft Graph Api account
				else if (accountData.EmailProvider == EmailAccountProvider.MicrosoftGraphApi)
				{
					IsApp.m_evtLog.LogInformation(StringTable.Lookup(26139), 30, StringTable.Lookup(28549));
					var account = (SoGraphApiEmailAccount)accountData;
					try
					{
						sendMailResult = account.soGraphMail.SendMail(account.soGraphMail.SenderEmail, recipient, ccRecipients, bccRecipients,
										subject, body, attachments);
						result = sendMailResult.result;
						if (sendMailResult.result == false)
						{
							errorMessage = sendMailResult.errorMessage;
						}
					}
					catch (Exception e)
					{
						errorMessage = e.Message;
						IsApp.m_evtLog.WriteError(e.Message, 206, StringTable.Lookup(28549));
						if (showMessageBoxes) MessageBox.Show(parent, e.Message, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					}
				}
				// Google Gmail Api account
				else if (accountData.EmailProvider == EmailAccountProvider.GmailApi)
				{
					IsApp.m_evtLog.LogInformation(StringTable.Lookup(24451), 31, StringTable.Lookup(28549));
					var account = (SoGmailApiEmailAccount)accountData;
					try
					{
						sendMailResult = account.soGmail.SendMail(account.soGmail.SenderEmail, recipient, ccRecipients, bccRecipients,
										subject, body, attachments);
						result = sendMailResult.result;
						if (sendMailResult.result == false)
						{
							errorMessage = sendMailResult.errorMessage;
						}
					}
					catch (Exception e)
					{
						errorMessage = e.Message;
						IsApp.m_evtLog.WriteError(e.Message, 206, StringTable.Lookup(28549));
						if (showMessageBoxes) MessageBox.Show(parent, e.Message, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					}
				}
				// Microsoft Outlook
				else
				{
					IsApp.m_evtLog.LogInformation(StringTable.Lookup(24132), 35, StringTable.Lookup(28549));
					result = SendSimpleMailUsingOutlook(recipient, ccRecipients, bccRecipients, subject, body,
												attachments, accountData, emailFrom, out errorMessage);
					sendMailResult.result = result;
					sendMailResult.errorMessage = errorMessage;
				}
			}
			catch (Exception e)
			{
				sendMailResult.result = false;
				sendMailResult.errorMessage = e.Message;
				errorMessage = string.Format(StringTable.Lookup(20553), e.Message);
				if (showMessageBoxes) { MessageBox.Show(parent, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1); }
				IsApp.m_evtLog.WriteError(errorMessage, 40, StringTable.Lookup(28549));
			}

			return result;
		}

		/// <summary>
		/// Appends new recipients to existing recipients
		/// </summary>
		/// <param name="recipients">The current recipients</param>
		/// <param name="newrecipients">New recipients to add to current recipients</param>
		/// <returns>Old plus new recipients</returns>
		public static string AppendRecipients(string recipients, string newrecipients)
		{
			string s = recipients.Trim();
			if (string.IsNullOrEmpty(s))
			{
				s = newrecipients;
			}
			else if (string.IsNullOrEmpty(newrecipients) == false)
			{
				// Append a separator if not one already in the recipients
				if (s[s.Length - 1] != ';')
				{
					s += StringTable.Lookup(18948);
				}
				s += newrecipients;
			}
			return s;
		}

		private bool SendMail(string recipients, string ccRecipients, string subject,
						string body, SoEmailAccount accountData, int delayBetweenBatchEmailSendsInMilliseconds,
						int sendMailTo, string emailFrom, string emailFromDisplayName,
						int aggregateEmails, out string errorMessage, out string actualRecipients)
		{
			errorMessage = string.Empty;
			actualRecipients = string.Empty;
			bool result = true;

			if (rows != null && rows.Count > 0)
			{
				if (EmailTemplateHasTable(body))
				{
					AggregateEmails(string.Empty, recipients, ccRecipients, subject, body, accountData,
									sendMailTo, aggregateEmails, out actualRecipients);
				}
				else
				{
					sentEmails.Clear();

					foreach (DataRow dr in rows)
					{
						string activationKey = string.Empty;
						string recipient = string.Empty;
						string additionalRecipients = string.Empty;
						try
						{
							var reportsToInclude = new List<string>();
							activationKey = GetDataRowValue(dr, StringTable.Lookup(19112));
							if ((sendMailTo & 1) == 1)
							{
								recipient = GetDataRowValue(dr, StringTable.Lookup(19077));
								additionalRecipients = GetDataRowValue(dr, StringTable.Lookup(19087));
							}

							// Ensure email has not been sent before
							if (EmailAlreadySent(recipient, activationKey, false) == false)
							{
								MailProcessorCallbackArgs args = new MailProcessorCallbackArgs();

								IsApp.m_evtLog.LogInformation(string.Format(StringTable.Lookup(19528), activationKey), 45, StringTable.Lookup(19777));
								string emailSubject = ProcessVariables(dr, subject, reportsToInclude, 0, null);
								IsApp.m_evtLog.LogInformation(string.Format(StringTable.Lookup(19097), activationKey), 50, StringTable.Lookup(19777));
								string emailBody = ProcessVariables(dr, body, reportsToInclude, sendMailTo, args);
								string emailCcRecipients = BuildCcRecipients(recipients, sendMailTo, args, additionalRecipients);
								IsApp.m_evtLog.LogInformation(string.Format(StringTable.Lookup(19885), activationKey, recipient, recipients), 55, StringTable.Lookup(19777));

								bool sent = SendSimpleMail(recipient, emailCcRecipients, ccRecipients, emailSubject, emailBody,
												reportsToInclude, accountData, emailFrom, emailFromDisplayName, out string sendError);
								if (!sent)
								{
									errorMessage = sendError;
								}
								result &= sent;
								actualRecipients = AppendRecipients(actualRecipients, recipient + StringTable.Lookup(19714) + emailCcRecipients);

								// Sleep for a number of milliseconds between emails if required
								if (delayBetweenBatchEmailSendsInMilliseconds > 0)
								{
									Thread.Sleep(delayBetweenBatchEmailSendsInMilliseconds);
								}
							}
							else
							{
								IsApp.m_evtLog.LogInformation(string.Format(StringTable.Lookup(19517), activationKey, recipient), 60, StringTable.Lookup(19777));
							}
						}
						catch (Exception e)
						{
							IsApp.m_evtLog.LogException(e, string.Format(StringTable.Lookup(19655), recipient, activationKey), 65, StringTable.Lookup(19777));
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Appends recipients to another string if they are not empty
		/// </summary>
		/// <param name="a">Current recipients</param>
		/// <param name="b">New recipients</param>
		/// <returns>Returns the recipient string</returns>
		private string AppendString(string a, string b)
		{
			if (string.IsNullOrEmpty(a) == false)
			{
				char c1 = a[a.Length - 1];
				if (c1 != ',' && c1 != ';')
				{
					a += StringTable.Lookup(20200);
				}
			}
			return a += b;
		}

		/// <summary>
		/// Sends an email using Outlook.
		/// </summary>
		/// <returns>True if the email was sent</returns>
		private bool SendSimpleMailUsingOutlook(string recipient, string ccRecipients, string bccRecipients,
							string subject, string body, List<string> attachments,
							SoEmailAccount accountData, string emailFrom, out string errorMessage)
		{
			bool result = false;
			errorMessage = string.Empty;

            try
            {
				IsApp.m_evtLog.LogInformation(StringTable.Lookup(16673), 70, StringTable.Lookup(16662));
				if (recipient.Length == 0)
				{
					return false;
				}

				IsApp.m_evtLog.LogInformation(StringTable.Lookup(16667), 75, StringTable.Lookup(16662));

				// Microsoft Outlook email account
				OutlookAccountData accountdata = (OutlookAccountData)accountData;

				IsApp.m_evtLog.LogInformation(String.Format(StringTable.Lookup(14966), emailFrom, recipient, ccRecipients, bccRecipients),
														80, StringTable.Lookup(16662));

				accountdata.SendMail(emailFrom, recipient, ccRecipients, bccRecipients, subject, body, attachments);
				result = true;
			}
			catch (Exception e)
			{
				errorMessage = string.Format(StringTable.Lookup(12720), e.Message, e.StackTrace);
				if (showMessageBoxes)
				{
					MessageBox.Show(parent, errorMessage, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}
				IsApp.m_evtLog.WriteError(errorMessage, 85, StringTable.Lookup(16662));
			}
			return result;
		}

		/// <summary>
		/// Sends an email through the configured email account of the application.
		/// </summary>
		/// <param name="recipients">Recipients</param>
		/// <param name="subject">Email subject</param>
		/// <param name="content">Email body</param>
		/// <param name="emailDateFormat">Email date format</param>
		/// <param name="emailProvider">Email provider to use. SMTP is used when the provider is not available.</param>
		public static void SendMail(string recipients, string subject, string content, string emailDateFormat, EmailAccountProvider emailProvider)
		{
			try
			{
				QlmEmailer emailer = new QlmEmailer(recipients, "", IsApp.soSmtp, IsApp.soGraphMail, IsApp.soGmail, emailDateFormat);
				emailer.ShowMessageBoxes = false;
				SoEmailAccount accountData = null;
				if (emailProvider == EmailAccountProvider.MicrosoftGraphApi)
				{
					if (IsApp.soGraphMail != null && IsApp.soGraphMail.ValidateSettings())
					{
						accountData = new SoGraphApiEmailAccount(IsApp.soGraphMail);
					}
				}
				else if (emailProvider == EmailAccountProvider.GmailApi)
				{
					if (IsApp.soGmail != null && IsApp.soGmail.ValidateSettings())
					{
						accountData = new SoGmailApiEmailAccount(IsApp.soGmail);
					}
				}

				if (accountData == null)
				{
					accountData = new SoSmtpEmailAccount(IsApp.soSmtp);
				}

				emailer.SendSimpleMail(recipients, string.Empty, string.Empty, subject, content, null, accountData,
								string.Empty, string.Empty, out string errorMessage);
			}
			catch (Exception e)
			{
				IsApp.m_evtLog.LogException(e, 5570, StringTable.Lookup(12288));
			}
		}

        /// <summary>
        /// Creates one email per customer and aggregates other customer emails into it.
        /// </summary>
        /// <param name="dgvrows">List of rows of data.</param>
        /// <returns>A hashtable of rows of data for each customer</returns>
        public Hashtable AggregateEmailToSameCustomer(List<DataRow> dgvrows)
		{
			Hashtable customerEmailHash = new Hashtable();
			foreach (DataRow row in dgvrows)
			{
				try
				{
					string recipient = GetDataRowValue(row, StringTable.Lookup(10561));
					if (customerEmailHash.ContainsKey(recipient))
					{
						// Aggregate emails
						((List<DataRow>)customerEmailHash[recipient]).Add(row);
					}
					else
					{
						// Create entry in hashtable
						List<DataRow> drs = new List<DataRow>();
						drs.Add(row);
						customerEmailHash[recipient] = drs;
					}
				}
				catch (Exception e)
				{
					IsApp.m_evtLog.LogException(e, StringTable.Lookup(10628), 90, StringTable.Lookup(10349));
				}
			}
			return customerEmailHash;
		}

		/// <summary>
		/// Aggregates emails
		/// </summary>
		/// <param name="dgvrows">List of rows of data.</param>
		/// <param name="aggregateEmails">Which emails to aggregate</param>
		/// <returns></returns>
		public Hashtable AggregateEmails(List<DataRow> dgvrows, int aggregateEmails)
		{
			string recipients = string.Empty;
			Hashtable aggregatedHash = new Hashtable();
			List<string> lstaggregateEmails = new List<string>();
			if ((aggregateEmails & 8) == 8)
			{
				lstaggregateEmails.Add(StringTable.Lookup(10317));
			}
			if ((aggregateEmails & 2) == 2) lstaggregateEmails.Add(StringTable.Lookup(11211));
			if ((aggregateEmails & 1) == 1) lstaggregateEmails.Add(StringTable.Lookup(11219));
			if ((aggregateEmails & 4) == 4 || (aggregateEmails & 2) == 2 || (aggregateEmails & 1) == 1)
			{
				lstaggregateEmails.Add(StringTable.Lookup(11225));
			}
			foreach (DataRow row in dgvrows)
			{
				try
				{
					recipients = string.Empty;
					foreach (string field in lstaggregateEmails)
					{
						recipients += GetDataRowValue(row, field);
					}
					if (aggregatedHash.ContainsKey(recipients))
					{
						// Aggregate to existing aggregatedHash recipients
						((List<DataRow>)aggregatedHash[recipients]).Add(row);
					}
					else
					{
						// Create entry in hashtable
						List<DataRow> drs = new List<DataRow>();
						drs.Add(row);
						aggregatedHash[recipients] = drs;
					}
				}
				catch (Exception e)
				{
					IsApp.m_evtLog.LogException(e, StringTable.Lookup(11171), 95, StringTable.Lookup(10956));
				}
			}
			return aggregatedHash;
		}

		/// <summary>
		/// Aggregates the rows of data and sends one email for each group of rows.
		/// </summary>
		/// <param name="recipients">Recipients</param>
		/// <param name="ccRecipients">CC recipients</param>
		/// <param name="bccRecipients">BCC recipients</param>
		/// <param name="subject">Email subject</param>
		/// <param name="body">Email body</param>
		/// <param name="accountData">Email account</param>
		/// <param name="sendMailTo">Recipients to send the email to</param>
		/// <param name="aggregateEmails">Which emails to aggregate</param>
		/// <param name="actualRecipients">Actual recipients</param>
		public void AggregateEmails(string recipients, string ccRecipients, string bccRecipients,
								string subject, string body, SoEmailAccount accountData, int sendMailTo, 
								int aggregateEmails, out string actualRecipients)
		{
			Hashtable aggregatedHash = null;
			actualRecipients = string.Empty;
			if (aggregateEmails != 0)
			{
				// Aggregate on selected fields
				aggregatedHash = AggregateEmails(rows, aggregateEmails);
			}
			else if ((sendMailTo & 1) == 1)
			{
				// Aggregate emails to same customer
				aggregatedHash = AggregateEmailToSameCustomer(rows);
			}
			if (aggregatedHash == null || aggregatedHash.Count == 0)
			{
				SendAggregatedEmail(rows, recipients, ccRecipients, bccRecipients, subject, body, accountData,
							sendMailTo, out actualRecipients);
				return;
			}
			foreach (DictionaryEntry de in aggregatedHash)
			{
				// These are all the emails for 1 recipient address and aggregated.
				var drs = (List<DataRow>)de.Value;
				string batchRecipients1 = string.Empty;
				string ccRecipients1 = string.Empty;
				if (drs.Count <= 0)
				{
					continue;
				}
				if ((sendMailTo & 1) == 1)
				{
					recipients = GetDataRowValue(drs[0], StringTable.Lookup(11763));
					batchRecipients1 = GetDataRowValue(drs[0], StringTable.Lookup(11720));
					// Add any cc addresses
					ccRecipients1 = AppendRecipients(ccRecipients, batchRecipients1);
				}
				SendAggregatedEmail(drs, recipients, ccRecipients1, bccRecipients, subject, body,
						accountData, sendMailTo, out string sentRecipients);
				actualRecipients = AppendString(actualRecipients, sentRecipients);
			}
		}

		/// <summary>
		/// Sends one email containing a table with a line for each row of data.
		/// </summary>
		/// <param name="dgvrows">List of rows of data.</param>
		/// <param name="recipients">Recipients</param>
		/// <param name="ccRecipients">CC recipients</param>
		/// <param name="bccRecipients">BCC recipients</param>
		/// <param name="subject">Email subject</param>
		/// <param name="body">Email body</param>
		/// <param name="accountData">Email account</param>
		/// <param name="sendMailTo">Recipients to send the email to</param>
		/// <param name="actualRecipients">Actual recipients</param>
		private void SendAggregatedEmail(List<DataRow> dgvrows, string recipients,
					string ccRecipients, string bccRecipients,
					string subject, string body,
					SoEmailAccount accountData, int sendMailTo,
					out string actualRecipients)
		{
			actualRecipients = string.Empty;
			string header;
			string rowTemplate;
			string footer;
			QlmEmailTemplatesMgr.DeconstructEmail(body, out header, out rowTemplate, out footer);

			DataRow firstRow = null;
			string emailBody = string.Empty;
			string emailCcRecipients = ccRecipients;
			if (dgvrows.Count > 0)
			{
				firstRow = dgvrows[0];
				MailProcessorCallbackArgs args = new MailProcessorCallbackArgs();
				emailBody = ProcessVariables(firstRow, header, null, sendMailTo, args);
				emailCcRecipients = BuildCcRecipients(emailCcRecipients, sendMailTo, args, string.Empty);
				subject = ProcessVariables(firstRow, subject, null, 0, null);
			}
			else
			{
				emailBody = header;
			}

			List<string> reportsToInclude = new List<string>();
			foreach (DataRow dr in dgvrows)
			{
				try
				{
					emailBody += ProcessVariables(dr, rowTemplate, reportsToInclude, sendMailTo, null);
				}
				catch (Exception e)
				{
					IsApp.m_evtLog.LogException(e, StringTable.Lookup(11297), 100, StringTable.Lookup(11516));
				}
			}

			if (accountData.EmailProvider == EmailAccountProvider.Smtp)
			{
				IsApp.m_evtLog.LogInformation(StringTable.Lookup(11476), 105, StringTable.Lookup(11516));
			}
			else if (accountData.EmailProvider == EmailAccountProvider.MicrosoftGraphApi)
			{
				IsApp.m_evtLog.LogInformation(StringTable.Lookup(11434), 110, StringTable.Lookup(11516));
			}
			else
			{
				IsApp.m_evtLog.LogInformation(StringTable.Lookup(11409), 115, StringTable.Lookup(11516));
			}

			if (rows.Count > 0)
			{
				emailBody += ProcessVariables(firstRow, footer, null, sendMailTo, null);
			}
			else
			{
				emailBody += footer;
			}

			SendSimpleMail(recipients, emailCcRecipients, bccRecipients, subject, emailBody, reportsToInclude,
						accountData, string.Empty, string.Empty, out string errorMessage);
			actualRecipients += AppendString(recipients, emailCcRecipients);
		}

		/// <summary>
		/// Checks if the email body contains special tags
		/// </summary>
		/// <param name="body">Body</param>
		/// <returns></returns>
		public bool EmailContainsSpecialTags(string body)
		{
			if (body.IndexOf(StringTable.Lookup(12164)) != -1 || body.IndexOf(StringTable.Lookup(9608)) != -1 ||
				body.IndexOf(StringTable.Lookup(9312)) != -1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Determines if the email body contains a table
		/// </summary>
		/// <param name="body">Body</param>
		/// <returns></returns>
		public bool EmailTemplateHasTable(string body)
        {
			if (body.IndexOf(StringTable.Lookup(9257)) != -1 || body.IndexOf(StringTable.Lookup(9448)) != -1)
			{
				return true;
			}
			return false;
		}

		public string GetDataRowValue(DataRow dr, string field)
		{
			try
			{
				return dr[field].ToString();
			}
			catch
			{
			}
			return string.Empty;
		}

		/// <summary>
		/// Builds the cc recipients of an email
		/// </summary>
		/// <param name="ccRecipients">Current cc recipients</param>
		/// <param name="sendMailTo">Recipients to send the email to</param>
		/// <param name="args">Mail processor arguments of the selected row</param>
		/// <param name="batchRecipients">Custom batch recipients</param>
		/// <returns>The cc recipients</returns>
		private string BuildCcRecipients(string ccRecipients, int sendMailTo, MailProcessorCallbackArgs args, string batchRecipients)
		{
			string ccRecipients1 = ccRecipients;

			if (args != null)
			{
				// Add user group email
				if ((sendMailTo & 2) == 2)
				{
					if (string.IsNullOrEmpty(args.userGroupEmail) == false)
					{
						ccRecipients1 = AppendRecipients(ccRecipients1, args.userGroupEmail);
					}
				}

				// Add cc recipients
				if (string.IsNullOrEmpty(args.ccRecipients) == false)
				{
					ccRecipients1 = AppendRecipients(ccRecipients1, args.ccRecipients);
				}
			}

			// Finally append the batchRecipients
			ccRecipients1 = AppendRecipients(ccRecipients1, batchRecipients);
			return ccRecipients1;
		}

		/// <summary>
		/// Replaces the column variables in a message with the values of a data grid view row.
		/// </summary>
		/// <param name="dgvr">Data grid view row</param>
		/// <param name="message">Message</param>
		/// <returns>The message with the variables replaced</returns>
		public string ProcessVariables(DataGridViewRow dgvr, string message)
		{
			string newmessage = message;
			foreach (DataColumn dc in columns)
			{
				string t_psData = string.Empty;
				string value = string.Empty;
				try
				{
					string col = dc.ColumnName;
					t_psData = string.Format(StringTable.Lookup(4920), col);
					value = dgvr.Cells[col].Value.ToString();
					if (dc.DataType != null && dc.DataType.ToString() == StringTable.Lookup(4646))
					{
						DateTime date = Convert.ToDateTime(value);
						value = date.ToString(emailDateFormat);
					}
					newmessage = newmessage.Replace(t_psData, value);
				}
				catch (Exception e)
				{
					IsApp.m_evtLog.LogException(e, string.Format(StringTable.Lookup(5818), t_psData, value), 120, StringTable.Lookup(3853));
				}
			}
			return newmessage;
		}

		/// <summary>
		/// Determines if emails to send have already been sent.
		/// </summary>
		/// <param name="recipient"></param>
		/// <param name="activationKey">Activation key</param>
		/// <param name="sendOneEmailPerCustomer">Email per customer</param>
		/// <returns>True if email has already been sent</returns>
		public bool EmailAlreadySent(string recipient, string activationKey, bool sendOneEmailPerCustomer)
		{
			bool breturn = false;
			string recipientString = string.Empty;
			if (string.IsNullOrEmpty(recipient))
			{
				return false;
			}

			// Create a string of recipients and activation key
			if (sendOneEmailPerCustomer == true)
			{
				recipientString = recipient.ToLower();
			}
			else
			{
				recipientString = recipient.ToLower() + activationKey.ToLower();
			}

			try
			{
				if (string.IsNullOrEmpty(recipientString))
				{
					return false;
				}
				if (sentEmails.ContainsKey(recipientString) == false)
				{
					sentEmails[recipientString] = 1;
				}
				else
				{
					breturn = true;
				}
			}
			catch (Exception e)
			{
				string msg = string.Format(StringTable.Lookup(64316), e.Message);
				if (showMessageBoxes)
				{
					MessageBox.Show(parent, msg, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}
				IsApp.m_evtLog.WriteError(msg, 130, StringTable.Lookup(64064));
			}
			return breturn;
		}

		/// <summary>
		/// Creates a string containing the emails that have already been sent.
		/// </summary>
		/// <returns></returns>
		private string BuildSentEmailsList(string emailList)
		{
			string[] emails;
			int i = 0;
			string recipientString = string.Empty;
			string message = String.Empty;

			try
			{
				char[] sep = new char[] { ',', ';' };
				emails = emailList.Split(sep, StringSplitOptions.RemoveEmptyEntries);
				sentEmails = new Hashtable(emails.GetLength(0));
				while (i < emails.Length)
				{
					string email = emails[i];
					if (sentEmails.ContainsKey(email.ToLower()) == false)
					{
						sentEmails[email.ToLower()] = 1;
					}
					i++;
				}

				foreach (DictionaryEntry de in sentEmails)
				{
					message += de.Key;
					message += StringTable.Lookup(65045);
				}
			}
			catch (Exception e)
			{
				recipientString = string.Format(StringTable.Lookup(65255), e.Message);
				if (showMessageBoxes)
				{
					MessageBox.Show(parent, recipientString, IsApp.PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				}
				IsApp.m_evtLog.WriteError(recipientString, 135, StringTable.Lookup(65226));
			}
			return message;
		}

		public QlmUserGroupMgr UserGroupMgr { get => userGroupMgr; set => userGroupMgr = value; }
		public bool ShowMessageBoxes { get => showMessageBoxes; set => showMessageBoxes = value; }
		public bool RecipientsFromData { get => recipientsFromData; set => recipientsFromData = value; }
		public string FeaturesSeparator { get => featuresSeparator; set => featuresSeparator = value; }
		public string EmailDateFormat { get => emailDateFormat; set => emailDateFormat = value; }
		public int LicenseKeyFormatGroupSize { get => licenseKeyFormatGroupSize; set => licenseKeyFormatGroupSize = value; }
		public int LicenseKeyFormatMaxGroupSize { get => licenseKeyFormatMaxGroupSize; set => licenseKeyFormatMaxGroupSize = value; }
		public string ProductPropertiesFileName { get => productPropertiesFileName; set => productPropertiesFileName = value; }
		public int DelayBetweenBatchEmailSendsInMilliseconds { get => delayBetweenBatchEmailSends; set => delayBetweenBatchEmailSends = value; }
		public DataSet DsCustomerEmails { get => customerEmails; set => customerEmails = value; }
		public SoSendMailResult SoSendMailResult { get => sendMailResult; set => sendMailResult = value; }
		public List<DataRow> Dgvrows { get => rows; set => rows = value; }
		public List<DataColumn> Dgvcols { get => columns; set => columns = value; }
		public MailProcessor MailProcessor { get => mailProcessor; set => mailProcessor = value; }
		public MailData CurrentMailData { get => mailData; set => mailData = value; }
		public CancellationTokenSource CancellationSource { get => cancellationSource; set => cancellationSource = value; }
		public CancellationToken CancellationToken { get => cancellationToken; set => cancellationToken = value; }
		public string TemplatesFolder { get => templatesFolder; set => templatesFolder = value; }
		public string TemplateDocument { get => templateDocument; set => templateDocument = value; }
		public SoSmtp SoSmtp { get => smtp; set => smtp = value; }
		public SoGraphMail SoGraphMail { get => graphMail; set => graphMail = value; }
		public SoGmailApi SoGmail { get => gmail; set => gmail = value; }

		private const string ContentStartTag = "***qlm_content_start***";
		private const string ContentEndTag = "***qlm_content_end***";
		private const string TableStartTag = "***qlm_table_start***";
		private const string TableTag = "***qlm_table***";
		private const string ModuleName = "QlmEmailer";

		private QlmUserGroupMgr userGroupMgr;
		private bool showMessageBoxes;
		private bool recipientsFromData = true;
		private string featuresSeparator = String.Empty;
		private string emailDateFormat = StringTable.Lookup(32042);
		private int licenseKeyFormatGroupSize = 5;
		private int licenseKeyFormatMaxGroupSize = 5;
		private string productPropertiesFileName = StringTable.Lookup(32054);
		private int delayBetweenBatchEmailSends;
		private DataSet customerEmails;
		private SoSendMailResult sendMailResult = new SoSendMailResult();
		private Hashtable sentEmails = new Hashtable();
		private List<DataRow> rows;
		private List<DataColumn> columns;
		private MailProcessor mailProcessor;
		private MailData mailData = new MailData();
		private CancellationTokenSource cancellationSource;
		private CancellationToken cancellationToken;
		private string templatesFolder = String.Empty;
		private string templateDocument = String.Empty;
		private SoSmtp smtp;
		private SoGraphMail graphMail;
		private SoGmailApi gmail;
		private Control parent;
		private SendState sendState = new SendState();
	}
}
