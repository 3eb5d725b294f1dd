/*
 * Sends an HTML email through the Gmail API in one of two modes chosen by a flag: a service
 * account acting for a configured sender, or an interactive OAuth user flow. Both send paths build
 * a System.Net.Mail message from the recipient strings, convert it to a MimeKit message, and pass
 * its text encoded as URL-safe Base64 as the Gmail message's raw content. Credentials come either
 * from a JSON file read by the first constructor or from an explicit ID and secret, and the
 * property setters rebuild the shared `secrets` object when either value changes. A send counts as
 * successful only when the Gmail response labels include "SENT"; otherwise the labels or the
 * exception text go into errorMessage.
 */
using System;
using System.IO;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using System.Text;
using System.Net.Mail;
using Google.Apis.Auth.OAuth2;
using MimeKit;
using Google.Apis.Util.Store;
using Google.Apis.Services;
using Google.Apis.Requests;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

namespace IsUtils
{

	public class SoGmailApi
	{
		/// <summary>
		/// Each of these values is computed once, at type initialization, by IsMiscPT.a.
		/// </summary>
		public static string GMAIL_API = IsMiscPT.a(-110);
		public static string GMAIL_API_CLIENT_ID = IsMiscPT.a(-114);
		public static string GMAIL_API_CLIENT_SECRET = IsMiscPT.a(-101);
		public static string GMAIL_API_SENDER_EMAIL = IsMiscPT.a(-103);
		public static string GMAIL_API_IMAGE_HANLDING = IsMiscPT.a(-108);
		public static string GMAIL_API_USE_SERVICE_ACCOUNT = IsMiscPT.a(-104);

		/// <summary>
		/// Used only by the OAuth path; the service-account path builds its own single-scope array.
		/// </summary>
		private string[] mScopes = new[] { GmailService.Scope.GmailSend };
		private string mApplicationName = IsMiscPT.a(-95);

		private string mCredentialsFile = "";
		private bool mUseServiceAccount = false;
		private ClientSecrets secrets = null;

		private string mClientID ="";
		private string mClientSecret ="";
		private string mSenderEmail ="";
		private ImagesEmbedding mImageHandling = ImagesEmbedding.InlineContentId;

		/// <summary>
		/// Holds the service account email and private key; it stays null when the file is missing
		/// or when the first constructor runs in OAuth mode.
		/// </summary>
		private GmailCredentials serviceCredentials;

		public SoGmailApi(string credentialsFile, bool useServiceAccount)
		{
			// The field is set directly, so the file is parsed only once below, in the format
			// that matches the chosen mode.
			mCredentialsFile = credentialsFile;
			mUseServiceAccount = useServiceAccount;

			if (File.Exists(credentialsFile))
			{
				if (useServiceAccount)
				{
					using (StreamReader r = new StreamReader(credentialsFile))
					{
						string json = r.ReadToEnd();
						serviceCredentials = JsonConvert.DeserializeObject<GmailCredentials>(json);
					}
				}
				else
				{
					using (var stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
					{
						secrets = GoogleClientSecrets.Load(stream).Secrets;
					}
				}
			}
		}


		/// <summary>
		/// In service-account mode, clientID is used as the service account email and clientSecret
		/// as its private key, while `secrets` is still built from the same pair for the OAuth
		/// path.
		/// </summary>
		public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
		{
			mUseServiceAccount = useServiceAccount;
			mClientID = IsMiscPT.TrimAll(clientID);
			mClientSecret = IsMiscPT.TrimAll(clientSecret);
			mSenderEmail = IsMiscPT.TrimAll(senderAddress);

			// 22 février 2025 :  pour ne pas casser l'installation, il est nécessaire de charger les mClientID + mClientSecret depuis les settings 
			if (useServiceAccount)
            {
				var cred = new GmailCredentials();
				cred.client_email = mClientID;
				cred.private_key = mClientSecret;

				serviceCredentials = cred;
			}

			mImageHandling = imageHandling;
			secrets = new Google.Apis.Auth.OAuth2.ClientSecrets
			{
				ClientId = mClientID,
				ClientSecret = mClientSecret
			};
		}


		/// <summary>
		/// The OAuth path is blocked on with .Result, so the caller waits through any browser
		/// consent, up to the 60-second authorization limit.
		/// </summary>
		public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients,
						string subject, string body, List<string> attachments)
		{

			if (mUseServiceAccount)
			{
				return SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
			}
			else
			{
				return SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).Result;
			}
		}



		// Remove the BOM characters if any
		public static string RemoveBom(string body)
		{
			var data = Encoding.UTF8.GetBytes(body);
			if (data.Length >= 3 && data[0] == 0xef && data[1] == 0xbb && data[2] == 0xbf)
			{
				body = Encoding.UTF8.GetString(data, 3, data.Length - 3);
			}

			return body;
		}

		public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
		{
			SoSendMailResult result = new SoSendMailResult();

			// Only this path strips a BOM; the OAuth path instead drops a single leading newline.
			body = RemoveBom(body);
			using var emailMessage = new MailMessage();
			emailMessage.IsBodyHtml = true;
			emailMessage.Subject = subject;
			result.errorMessage = string.Empty;
			emailMessage.Body = body;

			// The MailAddress and Attachment constructors run before the try block, so a malformed
			// address or an unreadable attachment path throws out of this method instead of being
			// reported in errorMessage.
			emailMessage.From = new MailAddress(fromEmail);
			if (attachments != null)
			{
				foreach (string attachment in attachments)
				{
					emailMessage.Attachments.Add(new Attachment(attachment));
				}
			}

			result.result = false;
			string[] emails = IsMiscPT.SplitEmailRecipients(recipients);
			string singleEmail;
			for (int eachEmail = 0; eachEmail < emails.Length; eachEmail++)
			{
				singleEmail = emails[eachEmail];
				// Entries matching IsConst.NULL_STRING, compared case-insensitively, are skipped;
				// every other entry must parse as an address.
				if (string.Compare(singleEmail, IsConst.NULL_STRING, true) != 0)
				{
					emailMessage.To.Add(new MailAddress(singleEmail));
				}
			}

			// CC and BCC are skipped when null or empty, whereas the To string is always split.
			if (!string.IsNullOrEmpty(ccRecipients))
			{
				emails = IsMiscPT.SplitEmailRecipients(ccRecipients);
				for (int eachEmail = 0; eachEmail < emails.Length; eachEmail++)
				{
					singleEmail = emails[eachEmail];
					if (string.Compare(singleEmail, IsConst.NULL_STRING, true) != 0)
					{
						emailMessage.CC.Add(new MailAddress(singleEmail));
					}
				}
			}

			if (!string.IsNullOrEmpty(bccRecipients))
			{
				emails = IsMiscPT.SplitEmailRecipients(bccRecipients);
				for (int eachEmail = 0; eachEmail < emails.Length; eachEmail++)
				{
					singleEmail = emails[eachEmail];
					if (string.Compare(singleEmail, IsConst.NULL_STRING, true) != 0)
					{
						emailMessage.Bcc.Add(new MailAddress(singleEmail));
					}
				}
			}

			// convert into MIME message
			MimeMessage mimeMessage = MimeMessage.CreateFromMailMessage(emailMessage);
			Message message = new Message();
			message.Raw = Base64Encode(mimeMessage.ToString());


			try
			{
				// User names the mailbox to act for, so mSenderEmail must be set; the file-based
				// constructor leaves it empty until SenderEmail is assigned.
				var initializer = new ServiceAccountCredential.Initializer(serviceCredentials.client_email)
				{
					Scopes = new string[]
					{
						GmailService.Scope.GmailSend
					},
					User = mSenderEmail,
				};


				ServiceAccountCredential credential = new ServiceAccountCredential(initializer.FromPrivateKey(serviceCredentials.private_key));
				// The token request is forced up front so that an authorization failure becomes a
				// labelled exception, which the catch below turns into errorMessage.
				if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
					throw new InvalidOperationException(IsConst.LABEL_AUTH_ERROR);

				using var service = new GmailService(new BaseClientService.Initializer() { HttpClientInitializer = credential, ApplicationName = mApplicationName });

				// "me" resolves to the user the credential acts for, which here is the User set
				// above.
				var execution = service.Users.Messages.Send(message, "me");
				var response = execution.Execute();	// Send the message

				string errors = string.Empty;

				// Check for errors
				if (response.LabelIds.Count > 0)
				{
					foreach (string label in response.LabelIds)
					{
						if (label == "SENT")
						{
							result.errorMessage = string.Empty;
							result.result = true;
							break;
						}
						else
						{
							errors += label + "\r\n";
						}
					}

					if (result.result == false)
					{
						result.errorMessage = errors;
						result.result = false;
					}
				}

			}
			catch (Exception ex)
			{
				// The inner exception's message is appended on its own line, while the OAuth path
				// records only the outer message.
				result.errorMessage = ex.Message;
				Exception innerEx = ex.InnerException;
				if (!string.IsNullOrEmpty(innerEx?.Message))
				{
					result.errorMessage += "\r\n" + ex.InnerException.Message;
				}
			}

			return result;
		}
		public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
		{
			SoSendMailResult result = new SoSendMailResult();

			result.errorMessage = string.Empty;
			result.result = false;

			// Check if body start with a blank and remove it
			if (body.StartsWith("\n"))
			{
				body = body.Substring(1);
			}

			using var emailMessage = new MailMessage();
			emailMessage.IsBodyHtml = true;
			emailMessage.Subject = subject;
			result.errorMessage = string.Empty;
			emailMessage.Body = body;

			emailMessage.From = new MailAddress(fromEmail);
			if (attachments != null)
			{
				foreach (string attachment in attachments)
				{
					emailMessage.Attachments.Add(new Attachment(attachment));
				}
			}

			result.result = false;
			string[] emails = IsMiscPT.SplitEmailRecipients(recipients);
			string singleEmail;
			for (int eachEmail = 0; eachEmail < emails.Length; eachEmail++)
			{
				singleEmail = emails[eachEmail];
				if (string.Compare(singleEmail, IsConst.NULL_STRING, true) != 0)
				{
					emailMessage.To.Add(new MailAddress(singleEmail));
				}
			}

			if (!string.IsNullOrEmpty(ccRecipients))
			{
				emails = IsMiscPT.SplitEmailRecipients(ccRecipients);
				for (int eachEmail = 0; eachEmail < emails.Length; eachEmail++)
				{
					singleEmail = emails[eachEmail];
					if (string.Compare(singleEmail, IsConst.NULL_STRING, true) != 0)
					{
						emailMessage.CC.Add(new MailAddress(singleEmail));
					}
				}
			}

			if (!string.IsNullOrEmpty(bccRecipients))
			{
				emails = IsMiscPT.SplitEmailRecipients(bccRecipients);
				for (int eachEmail = 0; eachEmail < emails.Length; eachEmail++)
				{
					singleEmail = emails[eachEmail];
					if (string.Compare(singleEmail, IsConst.NULL_STRING, true) != 0)
					{
						emailMessage.Bcc.Add(new MailAddress(singleEmail));
					}
				}
			}

			// convert into MIME message
			MimeMessage mimeMessage = MimeMessage.CreateFromMailMessage(emailMessage);
			Message message = new Message();
			message.Raw = Base64Encode(mimeMessage.ToString());



			try
			{
				// A null credential means the 60-second limit expired before authorization
				// finished.
				UserCredential credential = await AuthorizeWithTimeoutAsync(secrets, mScopes, TimeSpan.FromSeconds(60)).ConfigureAwait(false);

				if (credential == null)
				{
					throw new Exception(IsConst.LABEL_AUTH_ERROR);
				}

				// create the gmail service using our authorized user credentials.
				using var service = new GmailService(new BaseClientService.Initializer() { HttpClientInitializer = credential, ApplicationName = mApplicationName });

				var execution = service.Users.Messages.Send(message, "me");
				// The send call is synchronous even inside this async method, so the awaiting
				// thread is held until Gmail replies.
				var response = execution.Execute();     // Send the message

				string errors = string.Empty;

// Check for errors
// https://developers.google.com/gmail/api/reference/rest/v1/users.messages 
// In the Gmail UI, Trash and Spam are classified as email folders

				if (response.LabelIds.Count > 0)
				{
					foreach (string label in response.LabelIds)
					{
						if (label == "SENT")
						{
							result.errorMessage = string.Empty;
							result.result = true;
							break;
						}
						else
						{
							errors += label + "\r\n";
						}
					}

					if (result.result == false)
					{
						result.errorMessage = errors;
						result.result = false;
					}
				}
				
			}
			catch (Exception ex)
			{
				result.errorMessage = ex.Message;
			}

			return result;
		}

		/// <summary>
		/// Only the stored ID and secret fields are checked, so an instance built from a
		/// credentials file reports false unless ClientID and ClientSecret are also set.
		/// </summary>
		public bool ValidateSettings()
		{
			if (!string.IsNullOrEmpty(mClientID))
			{
				if (!string.IsNullOrEmpty(mClientSecret))
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Gmail reads the raw field as URL-safe Base64, so standard Base64 output is passed
		/// through the IsConst replacements; the third replacement deletes every match instead of
		/// substituting it.
		/// </summary>
		private string Base64Encode(string input)
		{
			var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(input);
			return Convert.ToBase64String(plainTextBytes).Replace(IsConst.PLUS, IsConst.MINUS).Replace(IsConst.SLASH, IsConst.UNDERSCORE).Replace(IsConst.EQUAL, "");
		}


        static async Task<UserCredential> AuthorizeWithTimeoutAsync(Google.Apis.Auth.OAuth2.ClientSecrets secrets, string[] scopes, TimeSpan timeout)
        {
            // The token source cancels the authorization after the timeout, which lets an
            // abandoned browser consent end instead of blocking forever.
            using var cts = new CancellationTokenSource();
            cts.CancelAfter(timeout);

            try
            {
                string documentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                string credPath = Path.Combine(documentsFolder, IsConst.FOLDER_GOOGLE_TOKEN);

                // Passing true makes FileDataStore treat credPath as a full path, and the token
                // cached there under IsConst.USER_DEFAULT lets later calls authorize without a
                // browser prompt.
                return await GoogleWebAuthorizationBroker.AuthorizeAsync(
                    secrets,
                    scopes,
                    IsConst.USER_DEFAULT,
                    cts.Token,
                    new FileDataStore(credPath, true)).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                Console.WriteLine(IsConst.LABEL_AUTH_TIMEOUT);
                return null; 
            }
        }

        public string ClientID
		{
			get
			{
				return mClientID;
			}
			set
			{
				// `secrets` is rebuilt so the OAuth path uses the new ID, but serviceCredentials
				// keeps the value set at construction.
				mClientID = IsMiscPT.TrimAll(value);

				secrets = new Google.Apis.Auth.OAuth2.ClientSecrets
				{
					ClientId = mClientID,
					ClientSecret = mClientSecret
				};
			}
		}

		public string ClientSecret
		{
			get
			{
				return mClientSecret;
			}
			set
			{
				mClientSecret = IsMiscPT.TrimAll(value);
				secrets = new Google.Apis.Auth.OAuth2.ClientSecrets
				{
					ClientId = mClientID,
					ClientSecret = mClientSecret
				};
			}
		}

		public string SenderEmail
		{
			get
			{
				return mSenderEmail;
			}
			set
			{
				// Read only by the service-account path, as the mailbox it acts for.
				mSenderEmail = IsMiscPT.TrimAll(value);
			}
		}
		
		public ImagesEmbedding ImageHandling
		{
			get
			{
				return mImageHandling;
			}
			set
			{
				mImageHandling = value;
			}
		}
		public string CredentialsFile
		{
			get
			{
				return mCredentialsFile;
			}
			set
			{
				// The file is always parsed as an OAuth client-secrets file whatever the mode,
				// serviceCredentials is left as it was, and a missing file keeps the previous
				// secrets.
				mCredentialsFile = value;
				if (File.Exists(mCredentialsFile))
				{
					using (var stream = new FileStream(mCredentialsFile, FileMode.Open, FileAccess.Read))
					{
						secrets = GoogleClientSecrets.Load(stream).Secrets;
					}
				}
			}
		}
		
		public bool UseServiceAccount
		{
			get
			{
				return mUseServiceAccount;
			}
			set
			{
				// Changing this only switches which send path SendMail takes; no credentials are
				// reloaded for the new mode.
				mUseServiceAccount = value;
			}
		}

	}
}
