/*
 * Sends one email through an SMTP server whose settings come from the constructor or the
 * properties, and reports the outcome as a bool plus out strings instead of throwing. SendMail
 * parses the sender and recipient strings into MimeKit mailboxes. It builds a text or HTML body,
 * turning data-URI images into cid-linked resources, and adds file attachments. It then connects,
 * optionally authenticates and sends through MailKit, capturing the protocol transcript.
 * SendMail_Old does the same job with System.Net.Mail: it writes inline images to temporary files,
 * links them into an HTML alternate view and deletes them afterwards. Both paths log their
 * progress to IsApp under the same source tag.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Text.Encodings.Web;
using MimeKit;

namespace IsUtils
{
	/// <summary>
	/// Holds one SMTP configuration. Each send reads the fields at call time, so changing a
	/// property between calls affects only the next send.
	/// </summary>
	public class SoSmtp
	{
		/// <summary>
		/// Source tag passed with every IsApp log call, next to the numeric event ids such as 105
		/// for start, 110 for success and 115 for failure.
		/// </summary>
		const string THIS = "SoSmtp";

		private string _userName;
		private string _userEmail;
		private string _smtpServer;
		private int _smtpPort;
		/// <summary>
		/// Only SendMail_Old uses this client, and it disposes and replaces it on every call.
		/// </summary>
		private SmtpClient _mc = new SmtpClient();
		private string _logonUser;
		private string _logonPassword;
		private bool _smtpRequiresSSL;
		/// <summary>
		/// Exposed through Enabled; neither SendMail nor SendMail_Old reads it.
		/// </summary>
		private bool _enabled;


		public SoSmtp()
		{
		}
		/// <summary>
		/// Stores the values without checking them: an empty server or a zero port only shows up as
		/// an error when the send tries to connect.
		/// </summary>
		public SoSmtp(string username,
						string userEmail,
						string smtpServer,
						int smtpPort,
						bool smtpRequiresSSL,
						string logonUser,
						string logonPassword,
						bool enabled)
		{
			_userName = username;
			_userEmail = userEmail;

			_smtpServer = smtpServer;
			_smtpPort = smtpPort;
			_smtpRequiresSSL = smtpRequiresSSL;

			_logonUser = logonUser;
			_logonPassword = logonPassword;

			_enabled = enabled;
		}

		/// <summary>
		/// Splits a "Name &lt;address&gt;" string into its parts, trying MimeKit's parser first and
		/// a regex second. If both fail, the whole input is treated as a bare address. A null input
		/// makes the parse or the regex throw, and the catch then returns an empty name with a null
		/// address.
		/// </summary>
		public static (string DisplayName, string Email) ExtractDisplayNameAndEmail(string friendlyEmail)
		{
			try
			{
				// The recipients' splitter hands MimeKit's form ("Tom Jerry" <a@b>): MimeKit reads it back (the
				// pattern below kept the quotes and took the first <...>, so a name holding "<x>" mailed x).
				if (MailboxAddress.TryParse(friendlyEmail, out var mailbox))
					return (mailbox.Name, mailbox.Address);
				var match = Regex.Match(friendlyEmail, @"(.*?)<(\S+)>");

				if (match.Success)
				{
					return(match.Groups[1].Value, match.Groups[2].Value);
				}

				// With no angle brackets the input is used unchanged as the address, with no
				// display name.
				return(string.Empty, friendlyEmail);
			}
			catch
			{
				return(string.Empty, friendlyEmail);
			}
		}


		/// <summary>
		/// Same send, with the protocol transcript discarded through the out _ argument.
		/// </summary>
		public bool SendMail(string from,
											string fromDisplayName,
											string to,
											string cc,
											string bcc,
											string subject,
											string body,
											bool htmlBody,
											List<string> attachments,
											out string errorMessage,
											out string logMessage)
		{
			return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out _);
		}


		/// <summary>
		/// Returns true only after Send and Disconnect both succeed. Every failure is caught and
		/// described in errorMessage. logMessage is always filled, by the finally block.
		/// protocolLog stays empty unless the MailKit client was created.
		/// </summary>
		public bool SendMail(string from,
											string fromDisplayName,
											string to,
											string cc,
											string bcc,
											string subject,
											string body,
											bool htmlBody,
											List<string> attachments,
											out string errorMessage,
											out string logMessage,
											out string protocolLog)
		{
			bool success = false;

			logMessage = string.Empty;
			errorMessage = string.Empty;
			protocolLog = string.Empty;

			StringBuilder sbLog = new StringBuilder();
			StringBuilder sbErrorLog = new StringBuilder();

			try
			{
				// Only the logon user name goes into this log line, not the password.
				string message = $"Sending SMTP email from {from} to {to} using server: {_smtpServer}, port: {_smtpPort}, SSL: {SmtpRequiresSSL}, logonUser {_logonUser}";
				sbLog.Append(message);
				sbLog.AppendLine();
				IsUtils.IsApp.WriteInformation(message, 105, THIS);


				// Extract display name from 'from' if it exists in the form "Display Name <email@example.com>"
				var (displayName, email) = ExtractDisplayNameAndEmail(from);
				if (!string.IsNullOrEmpty(displayName))
				{
					fromDisplayName = displayName; // Use extracted display name
				}


				var emailMessage = new MimeMessage();

				// Set from
				var fromAddress = new MailboxAddress(fromDisplayName, email); // Use cleaned email
				emailMessage.From.Add(fromAddress);

				// Set subject
				emailMessage.Subject = subject;


				// Set To
				char[] delimiters = new char[] { ';', ',' };
				to = to.Trim(delimiters);

				// Split recipients and enclose multiple email with missing display nanes with <>
				var recipients = IsUtils.IsMiscPT.SplitEmailRecipients(to);

				foreach (var recipient in recipients)
				{
					// An entry equal to "none", in any case, is a placeholder and adds no
					// recipient.
					if (string.Compare(recipient, "none", true) != 0)
					{
						// Handle recipients that might have a display name + email
						var (recipientDisplayName, recipientEmail) = ExtractDisplayNameAndEmail(recipient);
						emailMessage.To.Add(new MailboxAddress(recipientDisplayName, recipientEmail));
					}
				}

				// Set CC
				if (!string.IsNullOrEmpty(cc))
				{
					// Split CC recipients and enclose multiple email with missing display nanes with <>
					var ccRecipients = IsUtils.IsMiscPT.SplitEmailRecipients(cc);

					foreach (var ccRecipient in ccRecipients)
					{
						if (string.Compare(ccRecipient, "none", true) != 0)
						{
							// Handle recipients that might have a display name + email
							var (ccRecipientDisplayName, ccRecipientEmail) = ExtractDisplayNameAndEmail(ccRecipient);
							emailMessage.Cc.Add(new MailboxAddress(ccRecipientDisplayName, ccRecipientEmail));
						}
					}
				}

				// Set BCC
				if (!string.IsNullOrEmpty(bcc))
				{
					// Split Bcc recipients and enclose multiple email with missing display nanes with <>
					var bccRecipients = IsUtils.IsMiscPT.SplitEmailRecipients(bcc);

					foreach (var bccRecipient in bccRecipients)
					{
						if (string.Compare(bccRecipient, "none", true) != 0)
						{
							// Handle recipients that might have a display name + email
							var (bccRecipientDisplayName, bccRecipientEmail) = ExtractDisplayNameAndEmail(bccRecipient);
							emailMessage.Bcc.Add(new MailboxAddress(bccRecipientDisplayName, bccRecipientEmail));
						}
					}
				}

				// check for no To, CC or Bcc email addresses
				if (((emailMessage.To == null || emailMessage.To.Count == 0)
						&& ((emailMessage.Cc == null || emailMessage.Cc.Count == 0)
						&& ((emailMessage.Bcc == null || emailMessage.Bcc.Count == 0)))))
				{
					// Reached when every list was empty or held only "none". Only this sentence
					// goes to errorMessage, and no connection is attempted, so protocolLog stays
					// empty.
					errorMessage = "Cannot send email: no valid recipients specified (To, CC, and BCC are all empty).";
					sbErrorLog.Append(errorMessage);
					sbErrorLog.AppendLine();
					IsUtils.IsApp.WriteError(errorMessage, 116, THIS);
					logMessage = sbLog.ToString();
					return false;
				}


				// Create the message body
				var bodyBuilder = new BodyBuilder();


				// The HTML path rewrites embedded data-URI images into linked resources referenced
				// by cid before setting HtmlBody.
				if (htmlBody)
				{
					// Set a HTML body
					ProcessHtmlBody(bodyBuilder, body);
				}
				else
				{
					// Plain text body
					bodyBuilder.TextBody = body;
				}

				// Set Attachments
				if (attachments != null)
				{
					// Each entry is a file path loaded by MimeKit. A missing file throws, and the
					// outer catch turns that into a false result.
					foreach (string attachment in attachments)
					{
						sbLog.AppendFormat("Added attachment message {0}", attachment);
						sbLog.AppendLine();
						bodyBuilder.Attachments.Add(attachment);
					}
				}

				// Builds the MIME tree from the builder's current state, so the body and the
				// attachments have to be set before this call.
				emailMessage.Body = bodyBuilder.ToMessageBody();

				// logging
				sbLog.AppendFormat("Setting email body - HtmlFormat: {0}", htmlBody);
				sbLog.AppendLine();
				sbLog.Append("Sending message");
				sbLog.AppendLine();


				// The ProtocolLogger writes the SMTP conversation into this stream, which is read
				// back once the send attempt ends, whether it succeeded or failed.
				var ms = new MemoryStream();
				var logger = new MailKit.ProtocolLogger(ms);

				// Send the email using SmtpClient
				using (var smtpClient = new MailKit.Net.Smtp.SmtpClient(logger))
				{

					// Connection, authentication and send errors are caught here rather than by
					// the outer catch, so the protocol transcript is still captured after a failed
					// exchange.
					try
					{
					// Connect to the SMTP server (using STARTTLS when SSL is required)
					var secureSocketOptions = SmtpRequiresSSL ? MailKit.Security.SecureSocketOptions.StartTls : MailKit.Security.SecureSocketOptions.Auto;
					smtpClient.Connect(SmtpServer, SmtpPort, secureSocketOptions);

					// Authenticate if required
					if (!string.IsNullOrEmpty(LogonUser))
					{
						// Runs only when LogonUser is set; otherwise the message is sent without
						// AUTH, and LogonPassword is ignored.
						smtpClient.Authenticate(LogonUser, LogonPassword);
					}

					// Send the message
					smtpClient.Send(emailMessage);
					// The QUIT happens before success is set, so a failure while disconnecting
					// leaves the result false even though Send returned.
					smtpClient.Disconnect(true);
					success = true;
					message = $"Successfully sent SMTP email from {from} to {to} using server {_smtpServer} and logonUser {LogonUser}.";
					sbLog.Append(message);
					sbLog.AppendLine();
					IsUtils.IsApp.WriteInformation(message, 110, THIS);
				}
				catch (Exception e) 
				{
					sbErrorLog.Append(string.Format("Exception: {0}", e.Message)); sbErrorLog.AppendLine();
					sbErrorLog.Append(string.Format("Inner Exception: {0}", e.InnerException)); sbErrorLog.AppendLine();
					sbErrorLog.Append(string.Format("Stack Trace: {0}", e.StackTrace)); sbErrorLog.AppendLine();
					errorMessage = sbErrorLog.ToString();
					IsUtils.IsApp.WriteException(e, sbErrorLog.ToString(), 115, THIS);
				}

					// capture protocol log
					ms.Position = 0;
					string protocolMessage;
					// The stream was rewound to 0 first because the logger leaves it at its end,
					// where reading would yield an empty string. Disposing the reader also closes
					// the MemoryStream.
					using (var reader = new StreamReader(ms))
					{
						protocolMessage = reader.ReadToEnd();
					}


					protocolLog = "Send Mail Protocol Log: " + System.Environment.NewLine + " " + protocolMessage;
				}

			}
			catch (Exception ex)
			{
				// Catches failures while building the message, such as bad base64 or a missing
				// attachment file. In that case no connection was made and protocolLog stays
				// empty.
				sbErrorLog.Append(string.Format("Exception: {0}", ex.Message)); sbErrorLog.AppendLine();
				sbErrorLog.Append(string.Format("Inner Exception: {0}", ex.InnerException)); sbErrorLog.AppendLine();
				sbErrorLog.Append(string.Format("Stack Trace: {0}", ex.StackTrace)); sbErrorLog.AppendLine();
				errorMessage = sbErrorLog.ToString();
				IsUtils.IsApp.WriteException(ex, sbErrorLog.ToString(), 115, THIS);
			}
			finally
			{
				// Runs on every exit, including the early return, so callers always get the step
				// log.
				logMessage = sbLog.ToString();
			}

			return success;
		}



		/// <summary>
		/// Sends through System.Net.Mail. It uses the 'from' and fromDisplayName arguments as
		/// given, without extracting a name. Temporary inline-image files are deleted after a
		/// successful send, and in the catch after a failure.
		/// </summary>
		public bool SendMail_Old(string from,
											string fromDisplayName,
											string to,
											string cc,
											string bcc,
											string subject,
											string body,
											bool htmlBody,
											List<string> attachments,
											out string errorMessage,
											out string logMessage)
		{
			bool success = false;

			logMessage = string.Empty;
			errorMessage = string.Empty;

			StringBuilder sbLog = new StringBuilder();
			MailMessage m = null;
			List<ImageData> MailImages = null;

			try
			{
				string message = "Sending SMTP email from {0} to {1} using server: {2}, port: {3}, SSL: {4} and logonUser {5}. ";
				message = string.Format(message, from, to, _smtpServer, _smtpPort, SmtpRequiresSSL, LogonUser);
				sbLog.Append(message);
				sbLog.AppendLine();
				IsApp.WriteInformation(message, 105, THIS);

				// Setup mail component
				_mc?.Dispose();
				// Recreated on every call so that the current server, port and SSL settings apply.
				_mc = new SmtpClient();
				m = new MailMessage();

				// Set server name and port
				_mc.Host = _smtpServer;
				_mc.Port = _smtpPort;
				_mc.EnableSsl = SmtpRequiresSSL;

				// Setup Credentials  for optional logon to
				NetworkCredential authenticationInfo = new NetworkCredential(LogonUser, LogonPassword);
				// Credentials are assigned even when LogonUser is empty, because this path has no
				// branch for sending without a logon.
				_mc.UseDefaultCredentials = false;
				_mc.Credentials = authenticationInfo;


				// Set from
				MailAddress myFrom = new MailAddress(from,fromDisplayName);
				m.From = myFrom;


				// Set To
				// Enclose multiple email with missing display nanes with <>
				var recipients = IsUtils.IsMiscPT.SplitEmailRecipients(to);

				foreach (var recipient in recipients)
				{
					if (string.Compare(recipient, "none", true) != 0)
					{
						// MailAddressCollection.Add parses the string itself and throws on a
						// malformed address, which ends in the outer catch.
						m.To.Add(recipient);
					}
				}


				// Set CC
				if (!string.IsNullOrEmpty(cc))
				{
					// Enclose multiple email with missing display nanes with <>
					var ccRecipients = IsUtils.IsMiscPT.SplitEmailRecipients(cc);

					foreach (var ccRecipient in ccRecipients)
					{
						if (string.Compare(ccRecipient, "none", true) != 0)
						{
							m.CC.Add(ccRecipient);
						}
					}
				}

				// Set Bcc
				if (!String.IsNullOrEmpty(bcc))
				{
					// Enclose multiple email with missing display nanes with <>
					var bccRecipients = IsUtils.IsMiscPT.SplitEmailRecipients(bcc);

					foreach (var bccRecipient in bccRecipients)
					{
						if (string.Compare(bccRecipient, "none", true) != 0)
						{
							m.Bcc.Add(bccRecipient);
						}
					}
				}

				// Set subject
				m.Subject = subject;

				// Set Body
				m.Body = "";

				// logging
				sbLog.AppendFormat("Setting email body - HtmlFormat: {0}", htmlBody);
				sbLog.AppendLine();

				// In HTML mode the content travels only in the alternate view, so m.Body stays
				// empty.
				if (htmlBody == true)
				{
					// Set a HTML body
					MailImages = new List<ImageData>();
					// Fills MailImages with temporary files written from the body's data URIs;
					// they are deleted after the send.
					ProcessMessage(m, body, MailImages, sbLog);
				}
				else
				{
					// Plain text body
					m.BodyEncoding = System.Text.Encoding.UTF8;
					m.Body = body;
				}
				sbLog.Append("Sending message");
				sbLog.AppendLine();

				// Set Attachments
				if (attachments != null)
				{
					foreach (string attachment in attachments)
					{
						sbLog.AppendFormat("Added attachment message {0}", attachment);
						sbLog.AppendLine();
						m.Attachments.Add(new System.Net.Mail.Attachment(attachment));
					}
				}


				// Send the message
				_mc.Send(m);
				success = true;
				message = "Successfully sent SMTP email from {0} to {1} using server {2} and logonUser {3}.";
				message = string.Format(message, from, to, _smtpServer, LogonUser);
				sbLog.Append(message);
				sbLog.AppendLine();
				IsApp.WriteInformation(message, 110, THIS);

				// clear out attachments and sent images
				sbLog.Append("Deleting attachments");
				sbLog.AppendLine();
				if (m.Attachments != null)
				{
					// Disposing attachments and linked resources releases their open file handles;
					// the temporary images can only be deleted after that.
					m.Attachments.Dispose();
				}
				if (m.AlternateViews != null && m.AlternateViews.Count > 0)
				{
					foreach (AlternateView view in m.AlternateViews)
					{
						if (view.LinkedResources != null)
						{
							foreach (LinkedResource resource in view.LinkedResources)
							{
								resource.Dispose();
							}
							view.LinkedResources.Clear();
							view.LinkedResources.Dispose();
						}
					}

					m.AlternateViews.Clear();
				}
				sbLog.Append("Deleting images");
				sbLog.AppendLine();
				if (MailImages != null && MailImages.Count > 0)
				{
					foreach (ImageData imageData in MailImages)
					{
						try
						{
							// A failed delete is logged under event 95 and does not change the
							// already successful result.
							File.Delete(imageData.imageFile);
						}
						catch (Exception ex)
						{
							IsApp.WriteException(ex, string.Format("Error deleting temporary email attachment image {0}.", imageData.imageFile), 95, THIS);
						}
					}

					MailImages.Clear();
				}

			}
			catch (Exception ex)
			{
				sbLog.Append(string.Format("Exception: {0}", ex.Message)); sbLog.AppendLine();
				sbLog.Append(string.Format("Inner Exception: {0}", ex.InnerException)); sbLog.AppendLine();
				// errorMessage is taken before the stack trace is appended, so only logMessage and
				// the app log contain the trace.
				errorMessage = sbLog.ToString();
				sbLog.Append(string.Format("Stack Trace: {0}", ex.StackTrace)); sbLog.AppendLine();
				IsApp.WriteException(ex, sbLog.ToString(), 115, THIS);

				// Release the file streams held by the message and remove the temporary images.
				m?.Dispose();
				if (MailImages != null)
				{
					foreach (ImageData imageData in MailImages)
					{
						try
						{
							imageData.Resource?.Dispose();
							File.Delete(imageData.imageFile);
						}
						catch (Exception deleteEx)
						{
							IsApp.WriteException(deleteEx, string.Format("Error deleting temporary email attachment image {0}.", imageData.imageFile), 95, THIS);
						}
					}
				}
			}
			finally
			{
				logMessage = sbLog.ToString();
			}

			return success;
		}

		/// <summary>
		/// Rewrites the HTML body's data-URI images into cid references and fills imagesData with
		/// one entry per image. It then attaches all the resources to a single text/html UTF-8
		/// view. Image extraction errors are only appended to sbLog, while a failure building the
		/// view is logged and rethrown to SendMail_Old.
		/// </summary>
		public void ProcessMessage(System.Net.Mail.MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
		{
			string errorMessage;

			// get body as html with inline images
			string bodyNew = GetBodyWithInlineImages(body, imagesData, out errorMessage);
			if (!string.IsNullOrEmpty(errorMessage))
			{
				sbLog.Append(errorMessage);
				sbLog.AppendLine();
			}


			try
			{
				// create an alternate view
				AlternateView av1 = AlternateView.CreateAlternateViewFromString(bodyNew, System.Text.Encoding.UTF8, "text/html") as AlternateView;

				// Add the Linked Resource to the Alternative View
				foreach (ImageData ld in imagesData)
				{
					av1.LinkedResources.Add(ld.Resource);
				}

				mailMessage.AlternateViews.Add(av1);


			}
			catch (Exception ex)
			{
				sbLog.AppendFormat("Error creating alternate view. Exception: {0}\n", ex.Message);
				throw;
			}

		}

		/// <summary>
		/// Labels every image as image/jpeg whatever its real format. Unlike the ImageData
		/// overload, it leaves the transfer encoding at its default.
		/// </summary>
		public LinkedResource ProcessImage(string imageFile, string contentID)
		{

			LinkedResource lr = new LinkedResource(imageFile, "image/jpeg");

			// Add LinkedResource with ContentID, but the @ is removed from contentID parameter
			lr.ContentId = contentID;

			return lr;

		}

		public LinkedResource ProcessImage(ImageData id, string contentID)
		{

			LinkedResource lr = new LinkedResource(id.imageFile, "image/jpeg");

			// Add LinkedResource with ContentID, but the @ is removed from contentID parameter
			lr.ContentId = contentID;
			lr.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;

			return lr;
		}

		/// <summary>
		/// Loops over occurrences of the exact prefix, which is case-sensitive and needs src as the
		/// first attribute. For each one it decodes the base64 payload into a temp file, creates a
		/// linked resource and swaps the data URI for "cid:imageN". On any exception it stops,
		/// returns the body rewritten so far and reports the message in errorMessage.
		/// </summary>
		private string GetBodyWithInlineImages(string body, List<ImageData> imagesData, out string errorMessage)
		{
			errorMessage = string.Empty;

			// find each embedded img src in the body and replace it with an inline image
			string srcTag = @"<img src=""data:image/";
			string base64Tag = @";base64,";
			string imageExt = null;
			string base64 = null;
			int imgIndex = 0;
			// Starts at 1, so the first image gets content id "image1" and the second "image2".
			int baseIndex = 1;
			int endBaseIndex = 0;
			try
			{
				while (imgIndex != -1)
				{
					// The search restarts from 0 on every pass. This works because each handled
					// image's prefix is replaced below, so the next pass finds the next image.
					imgIndex = body.IndexOf(srcTag);

					if (imgIndex >= 0)
					{
						endBaseIndex = body.IndexOf(base64Tag, imgIndex + srcTag.Length);

						// A prefix with no ";base64," after it ends the loop and leaves that tag
						// unchanged.
						if (endBaseIndex > 0)
						{
							// found a new embedded image
							imageExt = body.Substring(imgIndex + srcTag.Length, endBaseIndex - (imgIndex + srcTag.Length));

							// The payload ends at the next double quote. Example:
							// src="data:image/png;base64,AAAA" gives imageExt "png" and base64
							// "AAAA". If no quote follows, the length goes negative, Substring
							// throws, and the catch reports it.
							int endTagIndex = body.IndexOf(@"""", endBaseIndex + base64Tag.Length);
							base64 = body.Substring(endBaseIndex + base64Tag.Length, endTagIndex - (endBaseIndex + base64Tag.Length));

							byte[] image = Convert.FromBase64String(base64);

							SoSmtp.ImageData id = new SoSmtp.ImageData();
							// The entry joins the list before the file is written, so the caller's
							// cleanup sees it even if a later step throws.
							imagesData.Add(id);

							string imageFileName = Path.GetRandomFileName() + baseIndex.ToString() + "." + imageExt;
							id.imageFile = Path.Combine(Path.GetTempPath(), imageFileName);

							using (FileStream fs = new FileStream(id.imageFile, FileMode.Create))
							{
								fs.Write(image, 0, image.Length);
							}

							string contentID = "image" + baseIndex.ToString();
							var lr = ProcessImage(id, contentID);
							if (lr != null)
							{
								id.Resource = lr;
							}

							// Rebuilds the matched text exactly, so every identical copy of this
							// image in the body becomes the same cid.
							body = body.Replace(@"<img src=""data:image/" + imageExt + ";base64," + base64 + @"""", @"<img src=""cid:" + contentID + @"""");

							baseIndex++;
						}
						else
						{
							break;
						}

					}

				}
			}
			catch (Exception ex)
			{
				IsApp.WriteException(ex, string.Format("Error processing email attachment image."), 100, THIS);
				errorMessage += ex.Message;
			}



			return body;
		}


		/// <summary>
		/// Matches every img tag with a quoted src anywhere in the tag, case-insensitively, and
		/// converts only data:image sources. Each source becomes a linked resource with a unique
		/// content id from GenerateMessageId. The match list is taken from the original string, so
		/// reassigning htmlBody inside the loop does not disturb the enumeration.
		/// </summary>
		private void ProcessHtmlBody(BodyBuilder bodyBuilder, string htmlBody)
		{
			var imgSrcRegex = new Regex("<img[^>]+src=\"([^\"]+)\"", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
			foreach (Match match in imgSrcRegex.Matches(htmlBody))
			{
				string src = match.Groups[1].Value;
				if (src.StartsWith("data:image"))
				{
					// Extract base64 data
					var imageBytes = Convert.FromBase64String(src.Split(',')[1]);
					// The file name comes from the match's offset in the original HTML, for
					// example "image57.png" for a tag found at index 57.
					var resource = bodyBuilder.LinkedResources.Add($"image{match.Index}.png", imageBytes);
					resource.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
					htmlBody = htmlBody.Replace(src, "cid:" + resource.ContentId);
				}
			}

			bodyBuilder.HtmlBody = htmlBody;
		}



		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		public string UserEmail
		{
			get { return _userEmail; }
			set { _userEmail = value; }
		}

		/// <summary>
		/// SmtpServer, SmtpPort, SmtpRequiresSSL, LogonUser and LogonPassword are read by both send
		/// methods at call time.
		/// </summary>
		public string SmtpServer
		{
			get { return _smtpServer; }
			set { _smtpServer = value; }
		}

		public int SmtpPort
		{
			get { return _smtpPort; }
			set { _smtpPort = value; }
		}

		public string LogonUser
		{
			get { return _logonUser; }
			set { _logonUser = value; }
		}

		public string LogonPassword
		{
			get { return _logonPassword; }
			set { _logonPassword = value; }
		}

		public bool SmtpRequiresSSL
		{
			get { return _smtpRequiresSSL; }
			set { _smtpRequiresSSL = value; }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		#region ImageData

		/// <summary>
		/// Tracks one inline image for SendMail_Old. GetBodyWithInlineImages sets only imageFile,
		/// the temporary path, and Resource, the linked resource that is later disposed before the
		/// file is deleted.
		/// </summary>
		public class ImageData
		{
			public MemoryStream ImageStream;
			public StreamWriter writer;
			public LinkedResource Resource;
			public string imageFile;
		}

		#endregion


	}
}
