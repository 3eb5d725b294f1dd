/*
 * Builds and sends email over SMTP using server settings held on the instance, by one of two
 * paths. SendMail assembles a MimeKit message and delivers it with a per-call MailKit client,
 * capturing the raw protocol exchange. SendMail_Old builds a System.Net.Mail message and sends it
 * through the shared mailClient field. For HTML bodies, images embedded as base64 data URIs are
 * turned into linked resources and each img src is rewritten to a cid reference: SetHtmlBody does
 * this in memory, and ProcessInlineImages does it through temporary files. Both send paths catch
 * their exceptions and report failure through a false return and the out strings.
 */
using System.Net.Mail;
using MimeKit;
using MimeKit.Utils;
using MailKit;
using MailKit.Net.Smtp;
using System;
using System.Text.RegularExpressions;
using System.Net.Mime;
using System.Net;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using MailKit.Security;

namespace IsUtils
{
	/// <summary>
	/// Class to define a SMTP connection and send emails with SMTP.
	/// </summary>
	public class SmtpSender
	{
		private string userName;
		private string userEmail;
		private string smtpServer;
		private int smtpPort;
		private string logonUser;
		private string logonPassword;
		private bool smtpRequiresSsl;
		private bool enabled;
		private const string LogSource = "SoSmtp";
		/// <summary>
		/// Disposed and replaced at the start of each SendMail_Old call so that call's host, port
		/// and credentials apply; SendMail never touches it.
		/// </summary>
		private System.Net.Mail.SmtpClient mailClient = new System.Net.Mail.SmtpClient();

		/// <summary>
		/// Leaves every setting at its default (null strings, port 0, false), so the properties
		/// must be assigned before a send can connect anywhere.
		/// </summary>
		public SmtpSender()
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="username">User Name</param>
		/// <param name="userEmail">User Email</param>
		/// <param name="smtpServer">SMTP server address</param>
		/// <param name="smtpPort">SMTP server port</param>
		/// <param name="smtpRequiresSSL">true if the SMTP server requires SSL connections</param>
		/// <param name="logonUser">Logon User</param>
		/// <param name="logonPassword">logon password</param>
		/// <param name="enabled">enable/disable this parameters</param>
		public SmtpSender(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL,
					  string logonUser, string logonPassword, bool enabled)
		{
			UserName = username;
			UserEmail = userEmail;
			SmtpServer = smtpServer;
			SmtpPort = smtpPort;
			LogonUser = logonUser;
			LogonPassword = logonPassword;
			SmtpRequiresSSL = smtpRequiresSSL;
			Enabled = enabled;

			return;
		}

		/// <summary>
		/// Extracts the display name and email address from a friendly email string.
		/// </summary>
		/// <param name="friendlyEmail">
		/// A string in the format "Display Name <email@domain.com>" or just "email@domain.com"
		/// </param>
		/// <returns>
		/// A tuple containing the display name and email address
		/// </returns>
		public static (string DisplayName, string EmailAddress) ExtractDisplayNameAndEmail(string friendlyEmail)
		{
			// A null input makes Regex.Match throw, and the catch then returns an empty display
			// name with a null address.
			try
			{
				// Match pattern that extracts the display name and email address
				// Example: "Display Name <email@domain.com>"
				Match match = Regex.Match(friendlyEmail, @"^\s*(.*?)\s*<(.*?)>\s*$");

				if (match.Success)
				{
					// Extract display name and email address
					string displayName = match.Groups[1].Value;
					string emailAddress = match.Groups[2].Value;

					return (displayName, emailAddress);
				}

				// If the pattern doesn't match, it means the string only contains an email address
				// Just return the friendlyEmail as it is the email address
				return (string.Empty, friendlyEmail);
			}
			catch
			{
				// In case of any exception, fallback to treating the friendlyEmail as an email address only
				return (string.Empty, friendlyEmail);
			}
		}

		/// <summary>
		/// Sends an email with the information provided.
		/// </summary>
		/// <param name="from">Sender email address</param>
		/// <param name="to">To email address(es)</param>
		/// <param name="cc">CC email address(es)</param>
		/// <param name="bcc">BCC email address(es)</param>
		/// <param name="subject">Email subject</param>
		/// <param name="body">Email body</param>
		/// <param name="htmlBody">true if the body content is HTML</param>
		/// <param name="attachments">files to attach (leave blank if no attachments)</param>
		/// <param name="errorMessage">error message if returns false</param>
		/// <param name="logMessage">message log</param>
		/// <returns>true if the message was sent otherwise false</returns>
		public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody,
							 List<string> attachments, out string errorMessage, out string logMessage)
		{
			// Delegates to the full overload and drops the SMTP protocol log.
			string protocolLog;
			return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out protocolLog);
		}
		
		public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody,
							 List<string> attachments, out string errorMessage, out string logMessage, out string protocolLog)
		{
			
			// Set to true only after Send and Disconnect both succeed, so every other path returns
			// false.
			bool result = false;

			logMessage = string.Empty;
			errorMessage = string.Empty;
			protocolLog = string.Empty;

			// build log
			StringBuilder sbLog = new StringBuilder();
			StringBuilder sbError = new StringBuilder();

			try
			{
				// Records the logon user name but not the password, both in the returned log and
				// in the application log.
				string logEntry = $"sending email:{Environment.NewLine}from:{from}{Environment.NewLine}to:{to}{Environment.NewLine}SmtpServer:{SmtpServer}{Environment.NewLine}SmtpPort:{SmtpPort}{Environment.NewLine}SmtpRequiresSSL:{SmtpRequiresSSL}{Environment.NewLine}LogonUser={LogonUser}";
				sbLog.Append(logEntry);
				sbLog.AppendLine();
				IsApp.WriteInformation(logEntry, 105, "SoSmtp");
				(string displayName, string emailAddress) = ExtractDisplayNameAndEmail(from);

				if (!string.IsNullOrEmpty(displayName))
				{
					fromDisplayName = displayName;
				}
				MimeMessage message = new MimeMessage();
				MailboxAddress fromMailboxAddress = new MailboxAddress(fromDisplayName, emailAddress);
				message.From.Add(fromMailboxAddress);
				message.Subject = subject;

				char[] delimiterChars = { ';', ',' };
				// Only leading and trailing separators are removed. A null to throws here and ends
				// in the outer catch with a false result.
				to = to.Trim(delimiterChars);

				// process "TO" addresses
				string[] arrEmailAddressList = IsMiscPT.SplitEmailRecipients(to);
				for (int i = 0; i < arrEmailAddressList.Length; i++)
				{
					string friendlyEmail = arrEmailAddressList[i];

					// Entries equal to this fixed address, ignoring case, are skipped, so a list
					// holding only it adds no recipient.
					if (string.Compare(friendlyEmail, "<nobody@nobody.com>", true) != 0)
					{
						(displayName, emailAddress) = ExtractDisplayNameAndEmail(friendlyEmail);
						message.To.Add(new MailboxAddress(displayName, emailAddress));
					}
				}

				// process "CC" addresses
				if (!string.IsNullOrEmpty(cc))
				{
					arrEmailAddressList = IsMiscPT.SplitEmailRecipients(cc);
					for (int i = 0; i < arrEmailAddressList.Length; i++)
					{
						string friendlyEmail = arrEmailAddressList[i];

						if (string.Compare(friendlyEmail, "<nobody@nobody.com>", true) != 0)
						{
							(displayName, emailAddress) = ExtractDisplayNameAndEmail(friendlyEmail);
							message.Cc.Add(new MailboxAddress(displayName, emailAddress));
						}
					}
				}

				// process "BCC" addresses
				if (!string.IsNullOrEmpty(bcc))
				{
					arrEmailAddressList = IsMiscPT.SplitEmailRecipients(bcc);
					for (int i = 0; i < arrEmailAddressList.Length; i++)
					{
						string friendlyEmail = arrEmailAddressList[i];

						if (string.Compare(friendlyEmail, "<nobody@nobody.com>", true) != 0)
						{
							(displayName, emailAddress) = ExtractDisplayNameAndEmail(friendlyEmail);
							message.Bcc.Add(new MailboxAddress(displayName, emailAddress));
						}

					}
				}

				// All lists can end up empty when every entry was the skipped address. The method
				// then returns false before building a body or connecting, and the finally still
				// fills logMessage.
				if (message.To.Count == 0 && message.Cc.Count == 0 && message.Bcc.Count == 0)
				{
					errorMessage = "no to or cc or bcc";
					sbError.AppendLine(errorMessage);
					sbError.AppendLine();
					IsApp.WriteError(errorMessage, 116, "SoSmtp");
					logMessage = sbLog.ToString();
					return result;
				}

				BodyBuilder bodyBuilder = new BodyBuilder();
				if (htmlBody)
				{
					// Data-URI images become MimeKit linked resources here; bad base64 throws and
					// is handled by the outer catch.
					SetHtmlBody(bodyBuilder, body);
				}
				else
				{
					bodyBuilder.TextBody = body;
				}
		

				if (attachments != null)
				{
					foreach (string attachmentFile in attachments)
					{
						sbLog.Append($"attaching file:'{attachmentFile}'");
						sbLog.AppendLine();
						// MimeKit loads the file from this path, so a missing or unreadable file
						// throws here, before any connection is made.
						bodyBuilder.Attachments.Add(attachmentFile);
					}
				}

				message.Body = bodyBuilder.ToMessageBody();


				sbLog.Append($"Email is HTML:{htmlBody}");
				sbLog.AppendLine();
				sbLog.AppendLine("preparing message");
				sbLog.AppendLine();

				using (var memoryStream = new MemoryStream())
				{
					// The protocol logger writes the whole SMTP conversation into memoryStream,
					// which is read back inside this using block, before the client and its logger
					// are disposed.
					using (MailKit.Net.Smtp.SmtpClient client = new MailKit.Net.Smtp.SmtpClient(new ProtocolLogger(memoryStream, false)))
					{
						try
						{
							// True demands a STARTTLS upgrade after a plain connect. False uses
							// Auto, where MailKit picks SSL-on-connect for port 465 and otherwise
							// upgrades only if the server offers STARTTLS.
							SecureSocketOptions options = SmtpRequiresSSL ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto;
							client.Connect(SmtpServer, SmtpPort, options);

							// note: only needed if the SMTP server requires authentication
							if (!string.IsNullOrEmpty(LogonUser))
							{
								// An empty LogonUser skips authentication entirely, so
								// LogonPassword is then ignored.
								client.Authenticate(LogonUser, LogonPassword);
							}

							client.Send(message);
							// Passing true sends QUIT so the server closes the session cleanly.
							client.Disconnect(true);
							result = true;

							logEntry = $"email sent:{Environment.NewLine}from:{from}{Environment.NewLine}to:{to}{Environment.NewLine}SmtpServer:{SmtpServer}{Environment.NewLine}LogonUser={LogonUser}";
							sbLog.AppendLine(logEntry);
							sbLog.AppendLine();
							IsApp.WriteInformation(logEntry, 110, "SoSmtp");
						}
						catch (Exception ex)
						{
							// Connect, authenticate and send failures are handled here without
							// rethrowing. Execution then falls through to read the protocol log,
							// so the exchange up to the failure is still returned.
							sbError.AppendLine($"sending email for error: {IsApp.GetExceptionMessage(ex)}");
							sbError.AppendLine();
							sbError.AppendLine($"sending email for error: {IsApp.GetDetailedExceptionMessage(ex)}");
							sbError.AppendLine();
							sbError.AppendLine($"sending email for error: {IsApp.GetStackTrace(ex)}");
							sbError.AppendLine();

							IsApp.WriteException(ex, sbError.ToString(), 115, "SoSmtp");
							errorMessage = sbError.ToString();
						}

						// The logger leaves the stream position at the end, so it must be rewound
						// or ReadToEnd returns nothing.
						memoryStream.Seek(0, SeekOrigin.Begin);
						using (StreamReader reader = new StreamReader(memoryStream))
						{
							string smtpProtocolRawLog = reader.ReadToEnd();
							protocolLog = $"smtp protocol log:{IsApp.GetCurrentDataBaseDateTime()} {smtpProtocolRawLog}";
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Failures before connecting, such as address parsing, attachment loading or
				// base64 decoding, land here, leaving protocolLog empty and result false.
				sbError.AppendLine($"sending email for error: {IsApp.GetExceptionMessage(ex)}");
				sbError.AppendLine();
				sbError.AppendLine($"sending email for error: {IsApp.GetDetailedExceptionMessage(ex)}");
				sbError.AppendLine();
				sbError.AppendLine($"sending email for error: {IsApp.GetStackTrace(ex)}");
				sbError.AppendLine();


				errorMessage = sbError.ToString();
				IsApp.WriteException(ex, sbError.ToString(), 115, "SoSmtp");
			}
			finally
			{
				// Runs on every exit, including the early return, so callers always receive the
				// log built so far.
				logMessage = sbLog.ToString();
			}

			return result;
		}

		public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody,
							 List<string> attachments, out string errorMessage, out string logMessage)
		{
			bool result = false;

			logMessage = string.Empty;
			errorMessage = string.Empty;

			// build log
			StringBuilder sbLog = new StringBuilder();

			try
			{
				string s = $"sending email:{Environment.NewLine}" +
					 $"from:{from} to:{to}{Environment.NewLine}" +
					 $"SmtpServer:{SmtpServer}" +
					 $"SmtpPort:{SmtpPort} " +
					 $"SmtpRequiresSSL:{SmtpRequiresSSL}{Environment.NewLine}" +
					 $"LogonUser:{LogonUser}";

				sbLog.Append(s);
				sbLog.AppendLine();
				IsApp.WriteInformation(s, 105, "SoSmtp");

				// A fresh client per call means settings changed through the properties between
				// calls take effect.
				mailClient?.Dispose();
				mailClient = new System.Net.Mail.SmtpClient();
				MailMessage message = new MailMessage();
				mailClient.Host = this.SmtpServer;
				mailClient.Port = this.SmtpPort;
				mailClient.EnableSsl = this.SmtpRequiresSSL;
				// Credentials are attached even when LogonUser is empty.
				NetworkCredential credential = new NetworkCredential(this.LogonUser, this.LogonPassword);
				mailClient.UseDefaultCredentials = false;
				mailClient.Credentials = credential;

				MailAddress emailFrom = new MailAddress(from, fromDisplayName);
				message.From = emailFrom;
				string[] arrEmailAddressList = IsMiscPT.SplitEmailRecipients(to);

				foreach (string emailAddress in arrEmailAddressList)
				{
					if (string.Compare(emailAddress, "<nobody@nobody.com>", true) != 0)
					{
						// The entry is handed to MailAddressCollection.Add unparsed, which accepts
						// a comma-separated list and throws on a malformed address.
						message.To.Add(emailAddress);
					}
				}

				if (!string.IsNullOrEmpty(cc))
				{
					arrEmailAddressList = IsMiscPT.SplitEmailRecipients(cc);
					foreach (string emailAddress in arrEmailAddressList)
					{
						if (string.Compare(emailAddress, "<nobody@nobody.com>", true) != 0)
						{
							message.CC.Add(emailAddress);
						}
					}
				}

				if (!string.IsNullOrEmpty(bcc))
				{
					arrEmailAddressList = IsMiscPT.SplitEmailRecipients(bcc);
					foreach (string emailAddress in arrEmailAddressList)
					{
						if (string.Compare(emailAddress, "<nobody@nobody.com>", true) != 0)
						{
							message.Bcc.Add(emailAddress);
						}
					}
				}

				message.Subject = subject;
				// For HTML mail this stays empty; the content travels only in the alternate view
				// that ProcessMessage adds.
				message.Body = "";


				List<ImageData> imagesData = null;
				sbLog.Append($"Email is HTML:{htmlBody}");
				sbLog.AppendLine();

				if (htmlBody)
				{
					imagesData = new List<ImageData>();
					// Fills imagesData with one entry per extracted image, each holding a
					// temporary file and the linked resource that has it open.
					ProcessMessage(message, body, imagesData, sbLog);
				}
				else
				{
					message.BodyEncoding = Encoding.UTF8;
					message.Body = body;
				}
				sbLog.AppendLine("preparing message");
				sbLog.AppendLine();

				if (attachments != null)
				{
					foreach (string attachmentFile in attachments)
					{
						sbLog.Append($"attaching file:'{attachmentFile}'");
						sbLog.AppendLine();
						message.Attachments.Add(new System.Net.Mail.Attachment(attachmentFile));
					}
				}

				try
				{
					mailClient.Send(message);
				}
				catch
				{
					// release the open file streams and remove the temporary image files
					message.Dispose();
					// The temporary images are deleted only after message.Dispose has released the
					// linked resources that hold them open; the rethrow then reaches the outer
					// catch for logging.
					if (imagesData != null)
					{
						foreach (ImageData failedImage in imagesData)
						{
							try
							{
								IsMiscPT.DeleteFile(failedImage.imageFile);
							}
							catch (Exception ex3)
							{
								IsApp.WriteException(ex3, $"temporary files {failedImage.imageFile}", 95, "SoSmtp");
							}
						}
					}
					throw;
				}
				result = true;

				s = $"email sent:{Environment.NewLine}from:{from} to:{to}{Environment.NewLine}SmtpServer:{SmtpServer}{Environment.NewLine}LogonUser:{LogonUser}";
				sbLog.AppendLine(s);
				sbLog.AppendLine();
				IsApp.WriteInformation(s, 110, "SoSmtp");

				sbLog.AppendLine("releasing message resources");
				sbLog.AppendLine();

				// Attachments, linked resources and alternate views are disposed before the
				// temporary images are deleted below, because those objects keep the files open.
				if (message.Attachments != null)
				{
					message.Attachments.Dispose();
				}

				if (message.AlternateViews != null && message.AlternateViews.Count > 0)
				{
					foreach (AlternateView view in message.AlternateViews)
					{
						if (view.LinkedResources != null)
						{
							foreach (LinkedResource lr in view.LinkedResources)
							{
								lr.Dispose();
							}

							view.LinkedResources.Dispose();
							view.LinkedResources.Clear();
						}
					}

					message.AlternateViews.Dispose();
				}

				sbLog.AppendLine("message sent");
				sbLog.AppendLine();

				if (imagesData != null && imagesData.Count > 0)
				{
					foreach (ImageData id in imagesData)
					{
						try
						{
							IsMiscPT.DeleteFile(id.imageFile);
						}
						catch (Exception ex2)
						{
							IsApp.WriteException(ex2, $"temporary files {id.imageFile}", 95, "SoSmtp");
						}
					}

					imagesData.Clear();
				}
			}
			catch (Exception ex)
			{
				sbLog.AppendLine($"sending email for error {IsApp.GetExceptionMessage(ex)}");
				sbLog.AppendLine();
				sbLog.AppendLine($"sending email for error {IsApp.GetDetailedExceptionMessage(ex)}");
				sbLog.AppendLine();
				// errorMessage is captured before the stack trace is appended, so it holds only
				// the two messages, while logMessage and the written exception also include the
				// trace.
				errorMessage = sbLog.ToString();
				sbLog.AppendLine($"sending email for error {IsApp.GetStackTrace(ex)}");
				sbLog.AppendLine();

				IsApp.WriteException(ex, sbLog.ToString(), 115, "SoSmtp");
			}
			finally
			{
				logMessage = sbLog.ToString();
			}

			return result;
		}

		/// <summary>
		/// Errors from ProcessInlineImages are logged but do not stop processing. The view is built
		/// from whatever HTML came back, which may be only partly rewritten.
		/// </summary>
		public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
		{
			// look for inline images
			string errorMessage;
			string tagDataUri = ProcessInlineImages(body, imagesData, out errorMessage);
			if (!string.IsNullOrEmpty(errorMessage))
			{
				sbLog.AppendLine(errorMessage);
				sbLog.AppendLine();
			}

			try
			{
				// Each image with an EmbeddedResource is linked into this view so the cid
				// references written by ProcessInlineImages resolve inside the message.
				AlternateView alternateView = AlternateView.CreateAlternateViewFromString(tagDataUri, Encoding.UTF8, "text/html");
				foreach (ImageData id in imagesData)
				{
					// add image as embedded object
					if (id.EmbeddedResource != null)
					{
						alternateView.LinkedResources.Add(id.EmbeddedResource);
					}
				}

				// add images (and other objects) to email
				mailMessage.AlternateViews.Add(alternateView);
			}
			catch (Exception ex)
			{
				// AppendFormat adds no line break, so the next log text continues on the same
				// line.
				sbLog.AppendFormat("Not possible to create image from string: {0}", IsApp.GetExceptionMessage(ex));
			}
		}

		/// <summary>
		/// The content type is fixed to image/jpeg whatever the file holds.
		/// </summary>
		public LinkedResource ProcessImage(string imageFile, string contentID)
		{
			LinkedResource lr = new LinkedResource(imageFile, "image/jpeg");
			lr.ContentId = contentID;
			return lr;
		}

		/// <summary>
		/// Same as the path overload, but also forces base64 transfer encoding; ProcessInlineImages
		/// uses this one.
		/// </summary>
		public LinkedResource ProcessImage(ImageData id, string contentID)
		{
			LinkedResource lr = new LinkedResource(id.imageFile, "image/jpeg");
			lr.ContentId = contentID;
			lr.TransferEncoding = TransferEncoding.Base64;
			return lr;
		}

		private string ProcessInlineImages(string htmlText, List<ImageData> imagesData, out string errorMessage)
		{
			string s_imageHtmlTagStart = "<img src=\"data:image/";
			string s_imageBase64Marker = ";base64,";
			string imageData = null;
			string imageType = null;
			int counter = 1;
			int pos = 0;
			int endpos;
			int x;

			errorMessage = string.Empty;

			try
			{
				// Each pass searches from the start of htmlText, relying on the Replace below to
				// remove the tag just handled. The match is exact and case-sensitive: src must be
				// the first attribute and double-quoted.
				while (pos != -1)
				{
					// look for <img ...
					pos = htmlText.IndexOf(s_imageHtmlTagStart);
					if (pos >= 0)
					{
						// look for the base64 marker
						x = htmlText.IndexOf(s_imageBase64Marker, pos + s_imageHtmlTagStart.Length);
						// A data-URI tag without the base64 marker ends the loop, leaving it and
						// any later tags unchanged.
						if (x > 0)
						{
							// For a tag like <img src="data:image/png;base64,DATA", imageType is
							// "png" and imageData is DATA, up to the closing quote.
							imageType = htmlText.Substring(pos + s_imageHtmlTagStart.Length, x - (pos + s_imageHtmlTagStart.Length));
							endpos = htmlText.IndexOf("\"", x + s_imageBase64Marker.Length);
							imageData = htmlText.Substring(x + s_imageBase64Marker.Length, endpos - (x + s_imageBase64Marker.Length));
							// Invalid base64 throws FormatException. The catch returns the HTML
							// with only the earlier tags rewritten.
							byte[] img = Convert.FromBase64String(imageData);
							ImageData id = new ImageData();
							// The entry is added before the file is written, so a failed write
							// still leaves it in the list for the caller's cleanup.
							imagesData.Add(id);
							string imageProcessedID = $"_imageProcessed_{counter}.{imageType}";
							// With counter 1 and type png, the requested name is
							// "_imageProcessed_1.png", and the path is chosen by
							// IsMiscPT.GetTempFile in the system temp folder.
							id.imageFile = IsMiscPT.GetTempFile(Path.GetTempPath(), imageProcessedID);

							using (FileStream fs = new FileStream(id.imageFile, FileMode.Create))
							{
								fs.Write(img, 0, img.Length);
							}

							string contentId = $"image{counter}";
							LinkedResource lr = ProcessImage(id, contentId);
							if (lr != null)
							{
								id.EmbeddedResource = lr;
							}

							// replace the string with the processed value
							htmlText = htmlText.Replace(string.Concat(new string[] { s_imageHtmlTagStart, imageType, s_imageBase64Marker, imageData, "\"" }),
														string.Concat("<img src=\"cid:", contentId, "\""));
							counter++;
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
				IsApp.WriteException(ex, $"Not possible to process the inline images", 100, "SoSmtp");
				errorMessage += IsApp.GetExceptionMessage(ex);
			}
			return htmlText;

		}

		/// <summary>
		/// The tag is matched case-insensitively with src anywhere in it, but the data:image prefix
		/// check is case-sensitive. Matches come from the original string, so rewriting htmlBody
		/// does not disturb the loop, and match.Index gives each tag a distinct resource name.
		/// </summary>
		private void SetHtmlBody(BodyBuilder bodyBuilder, string htmlBody)
		{
			Regex regex = new Regex(@"<img[^>]+src=""([^""]+)""", RegexOptions.IgnoreCase);
			foreach (Match match in regex.Matches(htmlBody))
			{
				string src = match.Groups[1].Value;
				if (src.StartsWith("data:image"))
				{
					// Everything after the first comma is decoded as base64 without checking for a
					// base64 marker; decoding failures propagate to SendMail.
					byte[] imageBytes = Convert.FromBase64String(src.Split(',')[1]);
					// The resource is always named with a .png extension, whatever the data URI
					// states.
					var attachment = bodyBuilder.LinkedResources.Add($"image{match.Index}.png", imageBytes);
					// A generated message id serves as the content id, giving each image an id
					// unique within the message.
					attachment.ContentId = MimeUtils.GenerateMessageId();
					htmlBody = htmlBody.Replace(src, "cid:" + attachment.ContentId);
				}
			}
			// BodyBuilder.ToMessageBody later combines this HTML with the linked resources and
			// attachments into the MIME body.
			bodyBuilder.HtmlBody = htmlBody;
		}

		#region properties

		/// <summary>
		/// gets/sets the SMTP user Name
		/// </summary>
		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}

		/// <summary>
		/// The email of the user
		/// </summary>
		public string UserEmail
		{
			get
			{
				return userEmail;
			}
			set
			{
				userEmail = value;
			}
		}

		/// <summary>
		/// SMTP IP address
		/// </summary>
		public string SmtpServer
		{
			get
			{
				return smtpServer;
			}
			set
			{
				smtpServer = value;
			}
		}

		/// <summary>
		/// SMTP Port
		/// </summary>
		public int SmtpPort
		{
			get
			{
				return smtpPort;
			}
			set
			{
				smtpPort = value;
			}
		}

		/// <summary>
		/// SMTP logon user
		/// </summary>
		public string LogonUser
		{
			get
			{
				return logonUser;
			}
			set
			{
				logonUser = value;
			}
		}

		/// <summary>
		/// SMTP logon user password
		/// </summary>
		public string LogonPassword
		{
			get
			{
				return logonPassword;
			}
			set
			{
				logonPassword = value;
			}
		}

		/// <summary>
		/// Flag signalling if the SMPT server requires SSL connections
		/// </summary>
		public bool SmtpRequiresSSL
		{
			// SendMail maps this flag to STARTTLS or Auto, while SendMail_Old passes it straight
			// to EnableSsl.
			get
			{
				return smtpRequiresSsl;
			}
			set
			{
				smtpRequiresSsl = value;
			}
		}

		/// <summary>
		/// Flag signalling if this parameter is enabled
		/// </summary>
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		#endregion

		/// <summary>
		/// ProcessInlineImages sets imageFile and EmbeddedResource; SendMail_Old deletes imageFile
		/// once sending ends, whether it succeeded or failed.
		/// </summary>
		public class ImageData
		{
			public MemoryStream ImageStream;
			public StreamWriter writer;
			public LinkedResource EmbeddedResource;
			public string imageFile;
		}
	}
}
