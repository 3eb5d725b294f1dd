/*
 * Sends HTML email through the Gmail API in one of two modes, chosen by useServiceAccount.
 * Credentials come either from a JSON file or from an ID and secret pair given to the constructor
 * or the properties. Each send builds a System.Net.Mail message, converts it with MimeKit, encodes
 * it as URL-safe base64 and posts it as the user "me". Service-account mode acts for senderEmail.
 * The other mode runs the browser OAuth flow and caches the token on disk. Both modes report
 * success only when Gmail tags the stored message SENT.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
namespace IsUtils
{
	public class SoGmailApi
	{
		string credentialsFile;
		bool useServiceAccount;

		/// <summary>
		/// OAuth client ID and secret for the browser flow; the constructors and the ClientID and
		/// ClientSecret setters build it from clientID and clientSecretKey, or it is read from a
		/// credentials file.
		/// </summary>
		ClientSecrets clientSecret;
		/// <summary>
		/// Service-account email and private key, read only on the service-account path.
		/// </summary>
		GmailCredentials gmailCreds;
		/// <summary>
		/// The only scope either path requests: permission to send mail.
		/// </summary>
		string[] scopes = { GmailService.Scope.GmailSend };
		string applicationName = "GmailApp";

		string clientID = "";
		string clientSecretKey = "";
		string senderEmail = "";
		ImagesEmbedding imageHandling = ImagesEmbedding.InlineContentId;

		public static string GMAIL_API = "Gmail API";
		public static string GMAIL_API_CLIENT_ID = "gmailApiClientID";
		public static string GMAIL_API_CLIENT_SECRET = "gmailApiClientSecret";
		public static string GMAIL_API_SENDER_EMAIL = "gmailApiSenderEmail";
		public static string GMAIL_API_IMAGE_HANLDING = "gmailApiImageHandling";
		public static string GMAIL_API_USE_SERVICE_ACCOUNT = "gmailApiUseServiceAccount";

		/// <summary>
		/// Reads a JSON file whose format depends on the mode; when the file does not exist nothing
		/// is loaded and both credential fields stay null.
		/// </summary>
		public SoGmailApi(string credentialsFile, bool useServiceAccount)
		{
			this.credentialsFile = credentialsFile;
			this.useServiceAccount = useServiceAccount;

			if (File.Exists(credentialsFile))
			{
				if (useServiceAccount)
				{
					using (var stream = new StreamReader(credentialsFile))
					{
						string serviceCreds = stream.ReadToEnd();
						this.gmailCreds = JsonConvert.DeserializeObject<GmailCredentials>(serviceCreds);
					}
				}
				else
				{
					using (var stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
					{
						this.clientSecret = GoogleClientSecrets.FromStream(stream).Secrets;
					}
				}
			}
		}

		/// <summary>
		/// Takes credentials as values instead of a file, trimming each string with
		/// IsMiscPT.TrimAll first; in service-account mode clientID carries the service account's
		/// email and clientSecret its private key.
		/// </summary>
		public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
		{
			this.useServiceAccount = useServiceAccount;

			this.clientID = IsMiscPT.TrimAll(clientID);
			this.clientSecretKey = IsMiscPT.TrimAll(clientSecret);
			this.senderEmail = IsMiscPT.TrimAll(senderAddress);
			this.imageHandling = imageHandling;

			if (useServiceAccount)
			{
				this.gmailCreds = new GmailCredentials();
				this.gmailCreds.client_email = this.clientID;
				this.gmailCreds.private_key = this.clientSecretKey;
			}

			// Built in both modes, so the OAuth path still has secrets if UseServiceAccount is
			// turned off later.
			this.clientSecret = new ClientSecrets
			{
				ClientId = this.clientID,
				ClientSecret = this.clientSecretKey
			};
		}

		/// <summary>
		/// Picks the path by mode; the OAuth path is async and task.Result blocks the caller until
		/// authorization (up to 60 seconds) and sending finish. Errors thrown before a path's try
		/// block, such as a malformed address rejected by MailAddress, reach the caller, wrapped in
		/// an AggregateException on the OAuth path.
		/// </summary>
		public SoSendMailResult SendMail(string fromEmail,
			string recipients,
			string ccRecipients,
			string bccRecipients,
			string subject,
			string body,
			List<string> attachments)
		{
			if (useServiceAccount)
			{
				return SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
			}

			Task<SoSendMailResult> task = SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
			return task.Result;
		}

		public static string RemoveBom(string body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			byte[] preamble = System.Text.Encoding.UTF8.GetPreamble();

			if (bytes.Length >= preamble.Length && bytes[0] == preamble[0] && bytes[1] == preamble[1] && bytes[2] == preamble[2])
			{
				body = System.Text.Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
			}
			return body;
		}
		/// <summary>
		/// Sends synchronously as a service account acting for senderEmail. The result starts as
		/// failure with an empty message and turns to success only when the response carries the
		/// SENT label. An exception during authorization or sending becomes the error message, with
		/// the inner exception's message appended after " - ".
		/// </summary>
		public SoSendMailResult SendMailFromService(
			string fromEmail,
			string recipients,
			string ccRecipients,
			string bccRecipients,
			string subject,
			string body,
			List<string> attachments)
		{
			SoSendMailResult smResult = new SoSendMailResult();
			smResult.errorMessage = string.Empty;
			smResult.result = false;

			body = RemoveBom(body);

			using MailMessage m = new MailMessage();
			m.Subject = subject;
			m.Body = body;
			m.From = new System.Net.Mail.MailAddress(fromEmail);
			m.IsBodyHtml = true;

			if (attachments != null)
			{
				foreach (string attachmentFile in attachments)
				{
					// Each entry is a file path turned into an Attachment; anything thrown here is
					// outside the try block and reaches the caller.
					m.Attachments.Add(new Attachment(attachmentFile));
				}
			}
			// Entries equal to "none" in any letter case are skipped, so a field holding just
			// "None" adds no address; CC and BCC use the same filter and are skipped entirely when
			// null or empty.
			foreach (string emailTo in IsMiscPT.SplitEmailRecipients(recipients))
			{
				if (string.Compare(emailTo, "none", true) != 0)
				{
					m.To.Add(new MailAddress(emailTo));
				}
			}
			if (!string.IsNullOrEmpty(ccRecipients))
			{
				foreach (string email in IsMiscPT.SplitEmailRecipients(ccRecipients))
				{
					if (string.Compare(email, "none", true) != 0)
					{
						m.CC.Add(new MailAddress(email));
					}
				}
			}
			if (!string.IsNullOrEmpty(bccRecipients))
			{
				foreach (string email in IsMiscPT.SplitEmailRecipients(bccRecipients))
				{
					if (string.Compare(email, "none", true) != 0)
					{
						m.Bcc.Add(new MailAddress(email));
					}
				}
			}

			// MimeKit converts the message, attachments included, into MIME form, and its text is
			// the raw message handed to Gmail.
			var signedMessage = MimeMessage.CreateFromMailMessage(m);

			var gmailService = new Message();
			// Gmail's Raw field carries the whole message in URL-safe base64.
			gmailService.Raw = Base64UrlEncode(signedMessage.ToString());
			m.Dispose();

			try
			{
				// Signs as the service account named by client_email with its private key, and
				// impersonates senderEmail through User, so Gmail sends from that mailbox.
				var credential = new ServiceAccountCredential(new ServiceAccountCredential.Initializer(gmailCreds.client_email)
				{
					User = senderEmail,
					Scopes = new[] { GmailService.Scope.GmailSend }
				}.FromPrivateKey(gmailCreds.private_key));

				// Fetching the token up front makes a rejected key or impersonation fail here with
				// a plain message rather than inside Send.
				if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
					throw new InvalidOperationException("Access token failed.");

				using var service = new GmailService(new BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = applicationName,
				});

				// "me" is the authenticated user, which here is the impersonated senderEmail.
				var result = service.Users.Messages.Send(gmailService, "me").Execute();

				string ss = string.Empty;
				// Success needs a SENT label; otherwise the labels seen are joined for the error,
				// so INBOX and UNREAD give "INBOX;UNREAD;". An empty label list leaves the result
				// false with an empty message.
				if (result.LabelIds.Count > 0)
				{
					foreach (var label in result.LabelIds)
					{
						if (label == "SENT")
						{
							smResult.errorMessage = string.Empty;
							smResult.result = true;
							break;
						}
						ss += label + ";";
					}
					if (smResult.result == false)
					{
						smResult.errorMessage = ss;
						smResult.result = false;
					}
				}
			}
			catch (Exception ex)
			{
				smResult.errorMessage = ex.Message;
				if (!string.IsNullOrEmpty(ex.InnerException?.Message))
				{
					smResult.errorMessage += " - " + ex.InnerException.Message;
				}
			}
			return smResult;
		}

		/// <summary>
		/// Builds the message and judges the response like SendMailFromService, but authorizes as
		/// an end user through the browser OAuth flow and reports only the outer exception message
		/// on failure.
		/// </summary>
		public async Task<SoSendMailResult> SendMailOAuth(
			string fromEmail,
			string recipients,
			string ccRecipients,
			string bccRecipients,
			string subject,
			string body,
			List<string> attachments)
		{
			SoSendMailResult smResult = new SoSendMailResult();
			smResult.errorMessage = string.Empty;
			smResult.result = false;

			// make sure any odd text like BOM doesn't cause a problem when converting to a mail body
			if (body.StartsWith("\uFEFF", StringComparison.Ordinal))
			{
				// One character is removed because the mark is a single UTF-16 unit, unlike the
				// three UTF-8 bytes RemoveBom compares.
				body = body.Substring(1);
			}

			using MailMessage m = new MailMessage();
			m.Subject = subject;
			m.Body = body;
			m.From = new System.Net.Mail.MailAddress(fromEmail);
			m.IsBodyHtml = true;

			if (attachments != null)
			{
				foreach (string attachmentFile in attachments)
				{
					m.Attachments.Add(new Attachment(attachmentFile));
				}
			}
			foreach (string emailTo in IsMiscPT.SplitEmailRecipients(recipients))
			{
				if (string.Compare(emailTo, "none", true) != 0)
				{
					m.To.Add(new MailAddress(emailTo));
				}
			}
			if (!string.IsNullOrEmpty(ccRecipients))
			{
				foreach (string email in IsMiscPT.SplitEmailRecipients(ccRecipients))
				{
					if (string.Compare(email, "none", true) != 0)
					{
						m.CC.Add(new MailAddress(email));
					}
				}
			}
			if (!string.IsNullOrEmpty(bccRecipients))
			{
				foreach (string email in IsMiscPT.SplitEmailRecipients(bccRecipients))
				{
					if (string.Compare(email, "none", true) != 0)
					{
						m.Bcc.Add(new MailAddress(email));
					}
				}
			}

			var signedMessage = MimeMessage.CreateFromMailMessage(m);

			var gmailService = new Message();
			gmailService.Raw = Base64UrlEncode(signedMessage.ToString());
			m.Dispose();

			try
			{
				// Waits up to 60 seconds for the user to authorize; a token already stored from an
				// earlier run is reused without a prompt.
				UserCredential credential = await GetUserCredential(clientSecret, scopes, TimeSpan.FromSeconds(60)).ConfigureAwait(false);

				// A null credential means the wait ran out, and throwing here routes that case
				// through the catch into the error message.
				if (credential == null)
				{
					throw new Exception("Authentication failed or timed out.");
				}

				using var service = new GmailService(new BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = applicationName,
				});

				// "me" is the account that authorized in the browser.
				var result = service.Users.Messages.Send(gmailService, "me").Execute();

				string ss = string.Empty;
				if (result.LabelIds.Count > 0)
				{
					foreach (var label in result.LabelIds)
					{
						if (label == "SENT")
						{
							smResult.errorMessage = string.Empty;
							smResult.result = true;
							break;
						}
						ss += label + ";";
					}
					if (smResult.result == false)
					{
						smResult.errorMessage = ss;
						smResult.result = false;
					}
				}
			}
			catch (Exception ex)
			{
				smResult.errorMessage = ex.Message;
			}

			return smResult;
		}
		/// <summary>
		/// Runs the installed-app authorization with a token that cancels after wait, and returns
		/// null instead of throwing once it fires.
		/// </summary>
		private static async Task<UserCredential> GetUserCredential(ClientSecrets clientSecret, string[] scopes, TimeSpan wait)
		{
			using var cts = new CancellationTokenSource();
			cts.CancelAfter(wait); // Wait for this time before giving up

			try
			{
				string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				// FileDataStore is given true, so this path is used as a full path under My
				// Documents rather than relative to the application-data folder. Tokens are stored
				// under the key "user", so every instance shares one cached account.
				string pathGA = System.IO.Path.Combine(folder, ".credentials/gmail-dotnet-quickstart2.json");

				return await GoogleWebAuthorizationBroker.AuthorizeAsync(
					clientSecret,
					scopes,
					"user",
					cts.Token,
					new FileDataStore(pathGA, true)).ConfigureAwait(false);
			}
			catch (OperationCanceledException)
			{
				Console.WriteLine("Authorization timed out.");
				return null;
			}
		}
		/// <summary>
		/// Turns standard base64 into the URL-safe form: "+" becomes "-", "/" becomes "_" and "="
		/// padding is dropped. For example, "~~~" encodes to "fn5+" and is sent as "fn5-".
		/// </summary>
		string Base64UrlEncode(string input)
		{
			return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(input)).Replace("+", "-").Replace("/", "_").Replace("=", "");
		}

		/// <summary>
		/// Setting the ID rebuilds the OAuth client secrets from it and the current secret key,
		/// replacing any secrets read from a file.
		/// </summary>
		public string ClientID {
			get { return this.clientID; }
			set
			{
				this.clientID = IsMiscPT.TrimAll(value);
				this.clientSecret = new ClientSecrets
				{
					ClientId = this.clientID,
					ClientSecret = this.clientSecretKey
				};
			}
		}
		/// <summary>
		/// Setting the key rebuilds the OAuth client secrets from it and the current ID, replacing
		/// any secrets read from a file.
		/// </summary>
		public string ClientSecret {
			get { return this.clientSecretKey; }
			set
			{
				this.clientSecretKey = IsMiscPT.TrimAll(value);
				this.clientSecret = new ClientSecrets
				{
					ClientId = this.clientID,
					ClientSecret = this.clientSecretKey
				};
			}
		}
		public string SenderEmail {
			get { return this.senderEmail; }
			set { this.senderEmail = IsMiscPT.TrimAll(value); }
		}
		public ImagesEmbedding ImageHandling {
			get { return this.imageHandling; }
			set { this.imageHandling = value; }
		}

		/// <summary>
		/// Setting a file that exists reloads the credentials from it, as the constructor does: as
		/// service-account JSON in service-account mode, otherwise as OAuth client secrets. A
		/// missing file leaves the current credentials unchanged.
		/// </summary>
		public string CredentialsFile {
			get { return this.credentialsFile; }
			set
			{
				this.credentialsFile = value;

				if (File.Exists(this.credentialsFile))
				{
					if (this.useServiceAccount)
					{
						using (var stream = new StreamReader(this.credentialsFile))
						{
							this.gmailCreds = JsonConvert.DeserializeObject<GmailCredentials>(stream.ReadToEnd());
						}
					}
					else
					{
						using (var stream = new FileStream(this.credentialsFile, FileMode.Open, FileAccess.Read))
						{
							this.clientSecret = GoogleClientSecrets.FromStream(stream).Secrets;
						}
					}
				}
			}
		}

		public bool UseServiceAccount {
			get { return this.useServiceAccount; }
			set { this.useServiceAccount = value; }
		}

		/// <summary>
		/// True only when both the trimmed client ID and secret key are non-empty; for example, ID
		/// "abc" with an empty secret gives false.
		/// </summary>
		public bool ValidateSettings()
		{
			if (!string.IsNullOrEmpty(this.clientID) && !string.IsNullOrEmpty(this.clientSecretKey))
			{
				return true;
			}
			return false;
		}
	}
}
