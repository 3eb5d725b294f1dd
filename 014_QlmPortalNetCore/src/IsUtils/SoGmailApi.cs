using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Http;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IsUtils
{
    /// <remarks>
    /// The following line needs to be added to the configuration file , in the appSetting section :
    ///  <add key="GMAIL_API" value="enterval"/>
    ///  
    /// 11.3.1.2::08042022::QlmMailer Gmail API support - before option v1 v2 were supported (see later as needed)
    /// </remarks>
    public class SoGmailApi
    {
        public static string GMAIL_API = "GMAIL_API";
        public static string GMAIL_API_CLIENT_ID = "GMAIL_API_CLIENT_ID";
        public static string GMAIL_API_CLIENT_SECRET = "GMAIL_API_CLIENT_SECRET";
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent 
        public static string GMAIL_API_SENDER_EMAIL = "GMAIL_API_SENDER_EMAIL";
        public static string GMAIL_API_IMAGE_HANLDING = "GMAIL_API_IMAGE_HANLDING";
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent; select which one 
        public static string GMAIL_API_USE_SERVICE_ACCOUNT = "GMAIL_API_USE_SERVICE_ACCOUNT";

        /// <summary>
        /// Send-only scope: tokens from the user flow allow sending, not reading the mailbox.
        /// </summary>
        private string[] gmailScopes = { GmailService.Scope.GmailSend };
        /// <summary>
        /// Gets or sets the gmail API application name.
        /// </summary>
        /// <value>
        /// The gmail API application name.
        /// </value>
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent
        private string gmailAPIAppName = "QlmPortal";
        // 18.4.0.3::05042024::Change the gmail service parameter to secure
        private string gmailCredentialsFileFullPath;
        private bool useServiceAccount;
        private ClientSecrets secrets;
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability
        private GmailCredentials gmailCredentials;
        private string clientID = "";
        private string clientSecret = "";
        // 16. 1. 0. 1::23/02/2023::Replace the web server SMTP email sending capability with a Gmail API equivalent
        private string senderEmail = "";
        private ImagesEmbedding _imageHandling = ImagesEmbedding.MimeAttachements;

        /// <summary>
        /// Initializes a new instance of the <see cref="SoGmailApi"/> class.
        /// </summary>
        /// <param name="credentialsFile">The credentials file.</param>
        // 18.4.0.3::05042024::Change the gmail service parameter to secure
        public SoGmailApi(string credentialsFile, bool useServiceAccount)
        {
            // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent 
            this.useServiceAccount = useServiceAccount;
            CredentialsFile = credentialsFile;
            
            // 18.4.0.3::05042024::Change the gmail service parameter to secure
            if (File.Exists(credentialsFile))
            {
                // Service mode reads the file into GmailCredentials, whose client_email and
                // private_key are used for signing. Otherwise the file is read as OAuth client
                // secrets. A missing file loads nothing and raises no error.
                if (useServiceAccount)
                {
                    using StreamReader streamReader = new StreamReader(credentialsFile);
                    var json = streamReader.ReadToEnd();
                    // 18.4.0.3::05042024::Change the gmail service parameter to secure
                    this.gmailCredentials = JsonConvert.DeserializeObject<GmailCredentials>(json);
                }
                else
                {
                    using FileStream stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read);
                    this.secrets = GoogleClientSecrets.FromStream(stream).Secrets;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoGmailApi"/> class.
        /// </summary>
        /// <param name="clientID">The client id.</param>
        /// <param name="clientSecret">The Client Secret.</param>
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent 
        // 16.1.0.1::23/02/2023::Replace the web server SMTP email sending capability with a Gmail API equivalent; youtube code
        public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
        {
            this.useServiceAccount = useServiceAccount;
            this.clientID = IsMiscPT.TrimAll(clientID);
            this.clientSecret = IsMiscPT.TrimAll(clientSecret);
            this.senderEmail = IsMiscPT.TrimAll(senderAddress);
            _imageHandling = imageHandling;
            if (useServiceAccount)
            {
                // In service mode the pair is reused: clientID is the service account e-mail and
                // clientSecret is the PEM private key. The OAuth secrets below are built in either
                // mode.
                this.gmailCredentials = new GmailCredentials();
                this.gmailCredentials.client_email = this.clientID;
                this.gmailCredentials.private_key = this.clientSecret;
            }

            // Initialize the object using only the client ID and client secret
            this.secrets = new ClientSecrets
            {
                ClientId = this.clientID,
                ClientSecret = this.clientSecret
            };
        }

        /// <summary>
        /// Sends the mail ; see https://www.c-sharpcorner.com/blogs/how-to-send-email-using-gmail-api-in-Asp-net. 
        /// </summary>
        /// <param name="fromEmail">From email (only the sender can be senderEmail in the Gmail API application).</param>
        /// <param name="recipients">The recipients, using ; for separation.</param>
        /// <param name="ccRecipients">The CC recipients, using ; for separation.</param>
        /// <param name="bccRecipients">The BCC recipients, using ; for separation.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body; html can be the body value is used.</param>
        /// <param name="attachments">The attachments.</param>
        /// <returns>SoSendMailResult.</returns>
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent 
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients,
            string bccRecipients, string subject, string body, List<string> attachments)
        {
            // The service path uses gmailCredentials, which only the constructors fill, and only
            // when useServiceAccount was true at that time. Turning the flag on later through
            // UseServiceAccount leaves it null, and the send then reports that exception in
            // errorMessage.
            if (useServiceAccount)
                return SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
            // Result blocks until the OAuth send finishes. Exceptions raised before its try block,
            // such as from a malformed address or an unreadable attachment, reach the caller
            // wrapped in an AggregateException.
            return SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).Result;
        }
        /// <summary>
        /// Remove BOM if exists. 
        /// 16.1.0.2::06032023::Mail delivery fixes.
        /// </summary>
        /// <param name="body">The body.</param>
        /// <returns></returns>
        public static string RemoveBom(string body)
        {
            // Convert the string to bytes according to UTF8 NO BOM encoding
            var bodyBytes = Encoding.UTF8.GetBytes(body);
            var preambleUtf8 = Encoding.UTF8.GetPreamble();

            // Analyze the first 3 bytes to determine if BOM exists or not in regards to Encoding.UTF8
            if ((bodyBytes.Length >= preambleUtf8.Length)
                && (bodyBytes[0] == preambleUtf8[0])
                && (bodyBytes[1] == preambleUtf8[1])
                && (bodyBytes[2] == preambleUtf8[2]))
            {
                // strip the 3 bytes of BOM if it exist from the starting of the document
                body = Encoding.UTF8.GetString(bodyBytes, 3, bodyBytes.Length - 3);
            }
            return body;
        }

        /// <summary>
        /// Sends the mail using the Gmail API (service). 
        /// 18. 4. 0. 2;:31/03/2024::Option to use service account Gmail API 
        /// </summary>
        /// <param name="fromEmail">From email (only the sender can be senderEmail in the Gmail API application).</param>
        /// <param name="recipients">The recipients, using ; for separation.</param>
        /// <param name="ccRecipients">The CC recipients, using ; for separation.</param>
        /// <param name="bccRecipients">The BCC recipients, using ; for separation.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body; html can be the body value is used.</param>
        /// <param name="attachments">The attachments.</param>
        /// <returns>SoSendMailResult.</returns>
        public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients,
            string bccRecipients, string subject, string body, List<string> attachments)
        {
            // Starts as a failure, so every path that does not see the SENT label reports false.
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = string.Empty;
            result.result = false;
            using var mail = new System.Net.Mail.MailMessage();
            mail.Subject = subject;
            mail.IsBodyHtml = true;
            // 18.4.0.3::05042024::Addition RemoveBom
            body = RemoveBom(body);
            mail.Body = body;
            // Address parsing and attachment loading run before the try block, so a malformed
            // address or a missing attachment file throws to the caller rather than being reported
            // in the result.
            mail.From = new MailAddress(fromEmail);
            if (attachments != null)
            {
                foreach (var attachment in attachments)
                {
                    // 18.4.0.3::05042024::Option to use service account with Gmail API
                    mail.Attachments.Add(new System.Net.Mail.Attachment(attachment));
                }
            }
            // Split the recipients and add them to the message
            string[] emailAddresses = IsMiscPT.SplitEmailRecipients(recipients);
            for (int i = 0; i < emailAddresses.Length; i++)
            {
                // Entries equal to the separator itself, compared case-insensitively, are skipped
                // so that only addresses reach MailAddress. The CC and BCC lists below are handled
                // the same way, but only when non-empty.
                if (string.Compare(emailAddresses[i], IsMiscPT.EMAIL_SPLIT_SEPARATOR, true) != 0)
                {
                    // 16.1.0.4::27032003::Bug fix for HTML mail recipient
                    mail.To.Add(new MailAddress(emailAddresses[i]));
                }
            }
            // 16.1.0.4::27032003::Bug fix for HTML mail recipient
            if (!string.IsNullOrEmpty(ccRecipients))
            {
                emailAddresses = IsMiscPT.SplitEmailRecipients(ccRecipients);
                for (int i = 0; i < emailAddresses.Length; i++)
                {
                    if (string.Compare(emailAddresses[i], IsMiscPT.EMAIL_SPLIT_SEPARATOR, true) != 0)
                    {
                        mail.CC.Add(new MailAddress(emailAddresses[i]));
                    }
                }
            }
            // 16.1.0.4::27032003::Bug fix for HTML mail recipient
            if (!string.IsNullOrEmpty(bccRecipients))
            {
                emailAddresses = IsMiscPT.SplitEmailRecipients(bccRecipients);
                for (int i = 0; i < emailAddresses.Length; i++)
                {
                    if (string.Compare(emailAddresses[i], IsMiscPT.EMAIL_SPLIT_SEPARATOR, true) != 0)
                    {
                        mail.Bcc.Add(new MailAddress(emailAddresses[i]));
                    }
                }
            }
            // Gmail takes the whole message as raw MIME text, so To, CC and BCC travel only as
            // headers inside it. Raw must be base64url; see Base64UrlEncode.
            MimeMessage m = MimeMessage.CreateFromMailMessage(mail);
            var gmailMessage = new Google.Apis.Gmail.v1.Data.Message();
            gmailMessage.Raw = Base64UrlEncode(m.ToString());

            try
            {
                // Prepare the Initializer object with the service account
                var serviceInitializer = new ServiceAccountCredential.Initializer(gmailCredentials.client_email)
                {
                    Scopes = new[] { GmailService.Scope.GmailSend },
                    User = senderEmail // This is the user we're impersonating
                };

                // Initialize the service account credentials
                ServiceAccountCredential? credential;
                // The private key is the PEM text from the key file's private_key field or from
                // the clientSecret argument. The token is issued for senderEmail, as set in User
                // above, so "me" in the Send call is that account and not fromEmail.
                credential = new ServiceAccountCredential(serviceInitializer.FromPrivateKey(gmailCredentials.private_key));

                // Request the OAuth2 token
                var token = credential.RequestAccessTokenAsync(CancellationToken.None).Result;
                // Requesting the token up front turns a rejected key or impersonation into one
                // clear message before any Gmail call. The catch below reports it.
                if (!token)
                    throw new InvalidOperationException("Could not retrieve OAuth2 token for service account.");

                // Create the Gmail service
                var service = new GmailService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = this.gmailAPIAppName,
                });

                // Send the email message
                Google.Apis.Gmail.v1.Data.Message message = service.Users.Messages.Send(gmailMessage, "me").Execute();
                // Success means the returned labels include "SENT". Otherwise each label is
                // followed by ";", so ["UNREAD","INBOX"] gives "UNREAD;INBOX;". An empty list
                // leaves result false with an empty message, and a null list throws and is
                // reported by the catch below.
                if (message.LabelIds.Count > 0)
                {
                    string returnMessage = string.Empty;
                    foreach (string s in message.LabelIds)
                    {
                        if (s == "SENT")
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            break;
                        }
                        returnMessage += s + ";";
                    }
                    if (result.result == false)
                    {
                        result.errorMessage = returnMessage;
                        result.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                result.errorMessage = ex.Message;
                // Only this path appends the inner exception message, giving "outer; inner". The
                // OAuth path reports the outer message alone.
                if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
                {
                    result.errorMessage += "; " + ex.InnerException.Message;
                }
            }
            return result;
        }

       //18.4.0.3::05042024::Option to use service account with Gmail API
        /// <summary>
        /// Sends the mail using the Gmail API (OAuth). 
        /// </summary>
        /// <param name="fromEmail">From email (only the sender can be senderEmail in the Gmail API application).</param>
        /// <param name="recipients">The recipients, using ; for separation.</param>
        /// <param name="ccRecipients">The CC recipients, using ; for separation.</param>
        /// <param name="bccRecipients">The BCC recipients, using ; for separation.</param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body; html can be the body value is used.</param>
        /// <param name="attachments">The attachments.</param>
        /// <returns>SoSendMailResult.</returns>
        // 18.4.0.3::05042024::Option to use service account with Gmail API
        public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients,
            string bccRecipients, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = string.Empty;
            result.result = false;
            if (body.StartsWith("<![CDATA["))
            {
                body = body.Substring("<![CDATA[".Length);
                if (body.EndsWith("]]>"))
                    body = body.Substring(0, body.Length - "]]>".Length);
            }
            using var mail = new System.Net.Mail.MailMessage();
            mail.Subject = subject;
            mail.IsBodyHtml = true;
            mail.Body = body;
            mail.From = new MailAddress(fromEmail);
            if (attachments != null)
            {
                foreach (var attachment in attachments)
                {
                    mail.Attachments.Add(new System.Net.Mail.Attachment(attachment));
                }
            }
            // Split the recipients and add them to the message
            string[] emailAddresses = IsMiscPT.SplitEmailRecipients(recipients);
            for (int i = 0; i < emailAddresses.Length; i++)
            {
                if (string.Compare(emailAddresses[i], IsMiscPT.EMAIL_SPLIT_SEPARATOR, true) != 0)
                {
                    mail.To.Add(new MailAddress(emailAddresses[i]));
                }
            }
            if (!string.IsNullOrEmpty(ccRecipients))
            {
                emailAddresses = IsMiscPT.SplitEmailRecipients(ccRecipients);
                for (int i = 0; i < emailAddresses.Length; i++)
                {
                    if (string.Compare(emailAddresses[i], IsMiscPT.EMAIL_SPLIT_SEPARATOR, true) != 0)
                    {
                        mail.CC.Add(new MailAddress(emailAddresses[i]));
                    }
                }

            }
            if (!string.IsNullOrEmpty(bccRecipients))
            {
                emailAddresses = IsMiscPT.SplitEmailRecipients(bccRecipients);
                for (int i = 0; i < emailAddresses.Length; i++)
                {
                    if (string.Compare(emailAddresses[i], IsMiscPT.EMAIL_SPLIT_SEPARATOR, true) != 0)
                    {
                        mail.Bcc.Add(new MailAddress(emailAddresses[i]));
                    }
                }
            }
            MimeMessage m = MimeMessage.CreateFromMailMessage(mail);
            var gmailMessage = new Google.Apis.Gmail.v1.Data.Message();
            gmailMessage.Raw = Base64UrlEncode(m.ToString());

            try
            {
                // Waits up to 21 seconds for user authorization. A timeout comes back as null and
                // becomes the exception below. After the first consent the token stored in the
                // file store is normally reused.
                var credential = await AuthorizeWithTimeoutAsync(this.secrets, gmailScopes, TimeSpan.FromSeconds(21)).ConfigureAwait(false);
                if (credential == null)
                {
                    throw new Exception("Failed to acquire OAuth2 token.");
                }
                var service = new GmailService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = this.gmailAPIAppName,
                });

                Google.Apis.Gmail.v1.Data.Message message = service.Users.Messages.Send(gmailMessage, "me").Execute();
                // Same SENT label rule as in SendMailFromService.
                if (message.LabelIds.Count > 0)
                {
                    string returnMessage = string.Empty;
                    foreach (string s in message.LabelIds)
                    {
                        if (s == "SENT")
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            break;
                        }
                        returnMessage += s + ";";
                    }
                    if (result.result == false)
                    {
                        result.errorMessage = returnMessage;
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
        /// Validates the settings; settings may be added directly in the constructor ; no need to use a Google account and settings file
        /// </summary>
        /// <returns><c>true</c> if the settings are valid, <c>false</c> otherwise.</returns>
        /// <remarks>setting the credentials file the credential settings are as expected are are fully controlled by (low level API)</remarks>
        // 16.1.0.1::21022023::Replace the web server SMTP email sending capability with a Gmail API equivalent 
        public bool ValidateSettings()
        {
            // Only the ID and secret strings count. They are set by the second constructor or the
            // properties, never from a credentials file, so an instance built from a file alone
            // returns false.
            if (!string.IsNullOrEmpty(clientID))
            {
                if (!string.IsNullOrEmpty(clientSecret))
                {
                    return true;
                }
            }
            return false;
        }
        private string Base64UrlEncode(string input)
        {
            var inputBytes = Encoding.UTF8.GetBytes(input);
            // Special "url-safe" base64 encode.
            return Convert.ToBase64String(inputBytes)
                .Replace('+', '-')
                .Replace('/', '_')
                .Replace("=", "");
        }
        public string ClientID
        {
            get { return this.clientID; }
            // Both setters rebuild secrets from the current ID and secret, so they can be set in
            // any order. This replaces secrets loaded from a credentials file.
            set 
            { 
                this.clientID = IsMiscPT.TrimAll(value);
                // Initialize the object using only the client ID and client secret
                this.secrets = new ClientSecrets
                {
                    ClientId = this.clientID,
                    ClientSecret = this.clientSecret
                };
            }
        }
        public string ClientSecret
        {
            get { return this.clientSecret; }
            set 
            { 
                this.clientSecret = IsMiscPT.TrimAll(value);
                // Initialize the object using only the client ID and client secret
                this.secrets = new ClientSecrets
                {
                    ClientId = this.clientID,
                    ClientSecret = this.clientSecret
                };
            }
        }
        public string SenderEmail
        {
            get { return this.senderEmail; }
            set { this.senderEmail = IsMiscPT.TrimAll(value); }
        }
        public ImagesEmbedding ImageHandling
        {
            get { return this._imageHandling; }
            set { this._imageHandling = value; }
        }
        /// <summary>
        /// Gets or sets the credentials file.
        /// setting the credentials file the credential settings are as expected are are fully controlled by (low level API)
        /// Needs to be done before property checking/using the client class for authorizing request
        /// </summary>
        /// <value>
        /// The credentials file.
        /// </value>
        // 18.4.0.3::05042024::Option to use service account with Gmail API
        public string CredentialsFile
        {
            get { return this.gmailCredentialsFileFullPath; }
            set
            {
                this.gmailCredentialsFileFullPath = value;
                // A path that does not exist is stored but leaves the current secrets unchanged.
                if (!this.useServiceAccount && File.Exists(this.gmailCredentialsFileFullPath))
                {
                    using FileStream stream = new FileStream(this.gmailCredentialsFileFullPath, FileMode.Open, FileAccess.Read);
                    this.secrets = GoogleClientSecrets.FromStream(stream).Secrets;
                }
            }
        }
        /// <summary>
        /// Authorizes the specified client secrets and scopes.
        /// </summary>
        /// <param name="secrets">Client secrets.</param>
        /// <param name="scopes">Allowed operations.</param>
        /// <param name="timeout">The time to wait before the authorization is canceled.</param>
        /// <returns>The user credentials</returns>
        private static async Task<UserCredential> AuthorizeWithTimeoutAsync(ClientSecrets secrets, string[] scopes, TimeSpan timeout)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.CancelAfter(timeout); // Set timeout
            string credPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // With fullPath true, FileDataStore takes this path as the folder itself, so the token
            // files sit in a directory named QlmPortalDotNetCore.json under the roaming
            // application data folder. Every instance running under the same OS account shares it
            // under the key "user".
            credPath = Path.Combine(credPath, ".credentials/QlmPortalDotNetCore.json");
            try
            {
                return await GoogleWebAuthorizationBroker.AuthorizeAsync(
                    secrets,
                    scopes,
                    "user",
                    cancellationTokenSource.Token,
                    new FileDataStore(credPath, true),
                    null).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // Only a timeout is turned into null. Other authorization errors propagate to the
                // catch in SendMailOAuth.
                Console.WriteLine("Authorization process was canceled due to timeout.");
                return null;
            }
        }
        // 18.4.0.3::05042024::Option to use service account with Gmail API
        public bool UseServiceAccount
        {
            get { return this.useServiceAccount; }
            set { this.useServiceAccount = value; }
        }
    }
}
