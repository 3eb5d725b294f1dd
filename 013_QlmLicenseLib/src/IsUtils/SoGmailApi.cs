/*
 * Sends HTML email through the Gmail API, either as a service account acting for a sender address
 * or as a user signed in through an interactive OAuth flow. A constructor or the property setters
 * fill in the credentials, from a JSON key file, a client secrets file or an ID and secret pair.
 * SendMail picks the route from useServiceAccount. Both routes build a System.Net.Mail message
 * from separated address lists, convert it with MimeKit, encode it as base64url and submit it as
 * user "me". A returned label containing "SENT" counts as success; otherwise the label list or the
 * exception text goes into the result's error message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.Net.Mail;
using MimeKit;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Net.Http;

namespace IsUtils
{
	public class SoGmailApi
	{
		public static string GMAIL_API;
		public static string GMAIL_API_CLIENT_ID;
		public static string GMAIL_API_CLIENT_SECRET;
		public static string GMAIL_API_SENDER_EMAIL;
		public static string GMAIL_API_IMAGE_HANLDING;
		public static string GMAIL_API_USE_SERVICE_ACCOUNT;

		string					credentialsFile;
		bool					useServiceAccount;
		string					clientID			= "";
		string					clientSecret		= "";
		string					senderEmail			= "";
		ImagesEmbedding			imageHandling		= ImagesEmbedding.InlineContentId;
		/// <summary>
		/// Only the send scope is requested, so the credentials obtained here cannot read the
		/// mailbox.
		/// </summary>
		string[]				scopes				= { Google.Apis.Gmail.v1.GmailService.Scope.GmailSend };
		string					ApplicationName		= "QlmSignFile";
		/// <summary>
		/// Used by the OAuth route; kept in step with clientID and clientSecret by their setters.
		/// </summary>
		ClientSecrets			clientSecrets;
		/// <summary>
		/// Used by the service-account route; only client_email and private_key are read from it.
		/// </summary>
		GmailCredentials		gmailCredentials;

		/// <summary>
		/// נאתחל את מחלקת ההתאחדות לג'ימייל
		/// </summary>
		public SoGmailApi(string credentialsFile, bool useServiceAccount)
		{
			// Assigning through the CredentialsFile property runs its setter, which already parses
			// an existing file as client secrets before the branch below reads the file again.
			this.CredentialsFile		= credentialsFile;
			this.useServiceAccount		= useServiceAccount;
			// When the file is missing, neither credentials object is set, so sending later throws
			// inside the send method's try block and ends up as the error message.
			if (File.Exists(credentialsFile))
			{
				if (useServiceAccount)
				{
					using (StreamReader r = File.OpenText(credentialsFile))
					{
						string json = r.ReadToEnd();
						this.gmailCredentials = JsonConvert.DeserializeObject<GmailCredentials>(json);
					}
				}
				else
				using (FileStream image = System.IO.File.Open(credentialsFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
				this.clientSecrets = GoogleClientSecrets.FromStream(image).Secrets;
			}
		}

		/// <summary>
		/// נאתחל את מחלקת ההתאחדות לג'ימייל
		/// </summary>
		public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
		{
			this.useServiceAccount		= useServiceAccount;
			// Trim needs non-null arguments, so passing null for the ID, secret or sender throws
			// NullReferenceException.
			this.clientID				= clientID.Trim();
			this.clientSecret			= clientSecret.Trim();
			this.senderEmail			= senderAddress.Trim();
			this.imageHandling			= imageHandling;
			if (useServiceAccount)
			{
				// In service-account mode the ID is taken as the service account's email and the
				// secret as its private key.
				this.gmailCredentials = new GmailCredentials();
				this.gmailCredentials.client_email = this.clientID;
				this.gmailCredentials.private_key = this.clientSecret;
			}
			// Built in both modes, so switching UseServiceAccount off later still leaves usable
			// OAuth secrets.
			ClientSecrets credentials = new ClientSecrets();
			credentials.ClientId = this.clientID;
			credentials.ClientSecret = this.clientSecret;
			this.clientSecrets = credentials;
		}

		/// <summary>
		/// נשלח הודעת מייל דרך שרת הג'ימייל
		/// </summary>
		/// <param name="fromEmail">כתובת המייל של השולח</param>
		/// <param name="recipients">כתובת מייל ומי שהמייל נשלח אליו (מופרד בפסיק אם יותר מאחד)</param>
		/// <param name="ccRecipients">העתק לכתובת מייל (מופרד בפסיק אם יותר מאחד)</param>
		/// <param name="bccRecipients">העתק נסתר לכתובת מייל (מופרד בפסיק אם יותר מאחד)</param>
		/// <param name="subject">נושא ההודעה</param>
		/// <param name="body">גוף ההודעה</param>
		/// <param name="attachments">שם הקובץ המצורף</param>
		/// <returns>האם המייל נשלח בהצלחה - אם לא תוחזר הודעת שגיאה</returns>
		public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
		{
			// Blocks on the async OAuth route; GetAwaiter().GetResult() rethrows the original
			// exception rather than wrapping it in an AggregateException.
			if (this.useServiceAccount)
				return this.SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
			else
				return this.SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).GetAwaiter().GetResult();
		}
		/// <summary>
		/// מחזיר גוף הודעה מבלי ה-UTF-8 BOM
		/// </summary>
		public static string RemoveBom(string body)
		{
			byte[] preamble = Encoding.UTF8.GetPreamble();
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			if ((bytes.Length >= preamble.Length) && (bytes[0] == preamble[0]) &&
				(bytes[1] == preamble[1]) && (bytes[2] == preamble[2]))
			{
				body = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);	// to omit the Utf8 BOM
			}
			return body;
		}

		/// <summary>
		/// נשלח הודעת מייל דרך שרת הג'ימייל
		/// </summary>
		/// <param name="fromEmail">כתובת המייל של השולח</param>
		/// <param name="recipients">כתובת מייל ומי שהמייל נשלח אליו (מופרד בפסיק אם יותר מאחד)</param>
		/// <param name="ccRecipients">העתק לכתובת מייל (מופרד בפסיק אם יותר מאחד)</param>
		/// <param name="bccRecipients">העתק נסתר לכתובת מייל (מופרד בפסיק אם יותר מאחד)</param>
		/// <param name="subject">נושא ההודעה</param>
		/// <param name="body">גוף ההודעה</param>
		/// <param name="attachments">שם הקובץ המצורף</param>
		/// <returns>האם המייל נשלח בהצלחה - אם לא תוחזר הודעת שגיאה</returns>
		public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
		{
			// The result starts as false with an empty message and stays that way if Gmail returns
			// no labels.
			SoSendMailResult result = new SoSendMailResult { errorMessage = String.Empty };
			body = RemoveBom(body);
			var mailMessage = new MailMessage();
			mailMessage.Subject = subject;
			mailMessage.Body = body;
			mailMessage.From = new MailAddress(fromEmail);
			mailMessage.IsBodyHtml = true;
			result.result = false;
			if (attachments != null)
				foreach (string file in attachments)
					mailMessage.Attachments.Add(new Attachment(file));
			// recipients, unlike cc and bcc, is not checked, so null throws here. An empty entry,
			// such as one left by a trailing separator, reaches new MailAddress and throws before
			// the try block, so the exception escapes to the caller.
			string[] mailboxes = recipients.Split(new char[] { ';', ',' });
			for (int i = 0; i < mailboxes.Length; ++i)
			{
				string mailbox = mailboxes[i];
				// Entries equal to "NOT_AVAILABLE" in any letter case are skipped, which lets
				// callers pass that value when there is no address.
				if (String.Compare(mailbox, "NOT_AVAILABLE", true) != 0)
					mailMessage.To.Add(new MailAddress(mailbox));
			}
			if (!String.IsNullOrWhiteSpace(ccRecipients))
			{
				mailboxes = ccRecipients.Split(new char[] { ';', ',' });
				foreach (string mailbox in mailboxes)
					if (String.Compare(mailbox, "NOT_AVAILABLE", true) != 0)
						mailMessage.CC.Add(new MailAddress(mailbox));
			}
			if (!String.IsNullOrWhiteSpace(bccRecipients))
			{
				mailboxes = bccRecipients.Split(new char[] { ';', ',' });
				foreach (string mailbox in mailboxes)
					if (String.Compare(mailbox, "NOT_AVAILABLE", true) != 0)
						mailMessage.Bcc.Add(new MailAddress(mailbox));
			}
			// ToString on the MimeKit message yields the full RFC 822 text, headers and
			// attachments included, which is what Gmail's Raw field expects once encoded.
			var message = MimeMessage.CreateFromMailMessage(mailMessage);
			Message gmailMessage = new Message { Raw = Base64Encode(message.ToString()) };
			// The Raw string already holds the whole message, so the MailMessage and the
			// attachment files it opened can be released before the network call.
			mailMessage.Dispose();
			try
			{
				// Setting User makes the service account act on behalf of senderEmail, so "me" in
				// the send call refers to that mailbox. The key string is parsed by
				// FromPrivateKey.
				var credential = new ServiceAccountCredential(
					new ServiceAccountCredential.Initializer(this.gmailCredentials.client_email)
					{
						User = this.senderEmail,
						Scopes = scopes
					}.FromPrivateKey(this.gmailCredentials.private_key));
				// Fetching a token up front turns bad credentials into a clear exception, which
				// the catch below records.
				if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
				    throw new Exception("Invalid Credentials");
				var service = new GmailService(new BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = ApplicationName
				});
				Message request = service.Users.Messages.Send(gmailMessage, "me").Execute();
				string authState = String.Empty;
				// Each label that is not "SENT" is appended with "&". For example, labels UNREAD
				// and INBOX give "UNREAD&INBOX&", while any label containing "SENT" stops the loop
				// with success. A null label list throws here and is caught below.
				if (request.LabelIds.Count > 0)
				{
					foreach (string state in request.LabelIds)
					{
						if (state.Contains("SENT"))
						{
							result.errorMessage = String.Empty;
							result.result = true;
							break;
						}
						authState = String.Concat(authState, state, "&");
					}
					if (result.result == false)
					{
					    result.errorMessage = authState;
					    result.result = false;
					}
				}
			}
			catch (Exception exception)
			{
				// The inner exception's text is appended after a line break when it is non-blank.
				result.errorMessage = exception.ToString();
				var innerException = exception.InnerException;
				if (innerException != null && !String.IsNullOrWhiteSpace(innerException.ToString()))
					result.errorMessage = String.Concat(result.errorMessage, WINUTILS.CRLF_STRING, exception.InnerException.ToString());
			}
			return result;
		}
		
		/// <summary>
		/// Builds the message the same way as SendMailFromService, then authorizes through the
		/// browser-based user flow. Only the top-level exception's ToString is kept as the error.
		/// </summary>
		public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
		{
			SoSendMailResult result = new SoSendMailResult { errorMessage = String.Empty };
			result.result = false;
			body = RemoveBom(body);
			var mailMessage = new MailMessage();
			mailMessage.Body = body;
			if (attachments != null)
				foreach (string file in attachments)
					mailMessage.Attachments.Add(new Attachment(file));
			mailMessage.From = new MailAddress(fromEmail);
			mailMessage.Subject = subject;
			mailMessage.IsBodyHtml = true;
			string[] mailboxes = recipients.Split(new char[] {';', ','});
			for (int i = 0; i < mailboxes.Length; ++i)
			{
				string mailbox = mailboxes[i];
				if (String.Compare(mailbox, "NOT_AVAILABLE", true) != 0)
					mailMessage.To.Add(new MailAddress(mailbox));
			}
			if (!String.IsNullOrWhiteSpace(ccRecipients))
			{
				mailboxes = ccRecipients.Split(new char[] {';', ','});
				foreach (string mailbox in mailboxes)
					if (String.Compare(mailbox, "NOT_AVAILABLE", true) != 0)
						mailMessage.CC.Add(new MailAddress(mailbox));
			}
			if (!String.IsNullOrWhiteSpace(bccRecipients))
			{
				mailboxes = bccRecipients.Split(new char[] {';', ','});
				foreach (string mailbox in mailboxes)
					if (String.Compare(mailbox, "NOT_AVAILABLE", true) != 0)
						mailMessage.Bcc.Add(new MailAddress(mailbox));
			}
			var message = MimeMessage.CreateFromMailMessage(mailMessage);
			Message gmailMessage = new Message { Raw = Base64Encode(message.ToString()) };
			mailMessage.Dispose();
			try
			{
				// new TimeSpan(0, 1, 0) gives the user one minute to finish signing in.
				UserCredential credential = await GetCredentialAsync(this.clientSecrets, scopes, new TimeSpan(0, 1, 0)).ConfigureAwait(false);
				// GetCredentialAsync returns null only when that timeout cancels the sign-in.
				if (credential == null)
					throw new Exception("Invalid Credentials");
				var service = new GmailService(new BaseClientService.Initializer()
				{
					HttpClientInitializer = credential,
					ApplicationName = ApplicationName
				});
				Message request = service.Users.Messages.Send(gmailMessage, "me").Execute();
				string authState = String.Empty;
				if (request.LabelIds.Count > 0)
				{
					foreach (string state in request.LabelIds)
					{
						if (state.Contains("SENT"))
						{
							result.errorMessage = String.Empty;
							result.result = true;
							break;
						}
						authState = String.Concat(authState, state, "&");
					}
					if (result.result == false)
					{
						result.errorMessage = authState;
						result.result = false;
					}
				}
			}
			catch (Exception exception)
			{
				result.errorMessage = exception.ToString();
			}
			return result;
		}

		/// <summary>
		/// האם ערכים חשובים במחלקה נקבעו
		/// </summary>
		public bool ValidateSettings()
		{
			// Only the ID and secret are checked; the sender address and the credentials file are
			// not.
			if (!String.IsNullOrEmpty(this.clientID))
				if (!String.IsNullOrEmpty(this.clientSecret))
					return true;
			return false;
		}

		string Base64Encode(string plainText)
		{
			byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
			// Converts standard base64 to the URL-safe form Gmail requires: '+' becomes '-', '/'
			// becomes '_', and '=' padding is dropped, so "ab+/==" becomes "ab-_".
			return Convert.ToBase64String(plainTextBytes).Replace('+', '-').Replace('/', '_').Replace("=", "");
		}

		public string ClientID
		{
			get { return this.clientID; }
			// Rebuilds clientSecrets with the new ID and the current secret, so the OAuth route
			// sees the change.
			set 
			{
				this.clientID = value.Trim();
				ClientSecrets credentials = new ClientSecrets();
				credentials.ClientId = this.clientID;
				credentials.ClientSecret = this.clientSecret;
				this.clientSecrets = credentials;
			}
		}

		public string ClientSecret
		{
			get { return this.clientSecret; }
			// Like the ClientID setter, this rebuilds clientSecrets, keeping the current ID.
			set 
			{
				this.clientSecret = value.Trim();
				ClientSecrets credentials = new ClientSecrets();
				credentials.ClientId = this.clientID;
				credentials.ClientSecret = this.clientSecret;
				this.clientSecrets = credentials;
			}
		}

		public string SenderEmail
		{
			get { return this.senderEmail; }
			set { this.senderEmail = value.Trim(); }
		}

		public ImagesEmbedding ImageHandling
		{
			get { return this.imageHandling; }
			set { this.imageHandling = value; }
		}

		public string CredentialsFile
		{
			get { return this.credentialsFile; }
			// Always parses the file as an OAuth client secrets file, whatever useServiceAccount
			// is. A missing file leaves the previous clientSecrets in place.
			set
			{
				this.credentialsFile = value;
				if (File.Exists(this.credentialsFile))
				using (FileStream image = File.Open(credentialsFile, System.IO.FileMode.Open, System.IO.FileAccess.Read))
					this.clientSecrets = GoogleClientSecrets.FromStream(image).Secrets;
			}
		}

		public bool UseServiceAccount
		{
			get { return this.useServiceAccount; }
			set { this.useServiceAccount = value; }
		}

        /// <summary>
        /// Token cache path: the file under the user's Documents folder is passed with fullPath
        /// true, so FileDataStore uses it as given. Tokens are stored under the key "user", so a
        /// cached token is reused on later calls without a browser prompt.
        /// </summary>
        static async Task<UserCredential> GetCredentialAsync(ClientSecrets clientSecrets, string [] scopes, TimeSpan timeout)
		{
			CancellationTokenSource q_objCancelationTokenSource = new CancellationTokenSource();
			// The cancellation token bounds the whole interactive authorization. If the user does
			// not finish in time, AuthorizeAsync throws OperationCanceledException.
			q_objCancelationTokenSource.CancelAfter(timeout);
			string credPath = Environment.GetFolderPath( Environment.SpecialFolder.MyDocuments);
			credPath = Path.Combine( credPath, ".credentials/gmail-dotnet-quickstart.json");
			try
			{
				UserCredential credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
					clientSecrets, //return clientSecrets (with client ID and secret)
					scopes,
					"user",
					q_objCancelationTokenSource.Token, //cancelationToken
					new FileDataStore(credPath, true)).ConfigureAwait(false); //dataStore
				return credential;
			}
			catch (OperationCanceledException)
			{
				// A message box is shown and null is returned, which SendMailOAuth turns into an
				// "Invalid Credentials" error.
				QlmStringUtils.ShowWinFormsMessageBox("Authentication attempt caceled by timeout");
				return null;
			}
			finally
			{
				// The token source is disposed on every path, after success, timeout or any other
				// exception, and other exceptions still propagate to the caller.
				q_objCancelationTokenSource.Dispose();
			}
		}
	}
}
