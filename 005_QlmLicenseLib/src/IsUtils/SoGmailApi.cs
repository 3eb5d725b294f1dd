/*
 * Sends HTML mail through the Gmail API, either as an OAuth user authorized in the browser or as a
 * service account acting for a sender address. Settings come either from a JSON file or from a
 * client ID, secret and sender passed in, and the ID and secret setters keep clientSecrets in
 * step. SendMail picks the path from useServiceAccount, and both paths build a System.Net.Mail
 * message, convert it with MimeKit, base64url-encode the MIME text into a Gmail Message and send
 * it as user "me". Send outcomes are read from the returned label IDs and reported in an
 * SoSendMailResult, while errors raised during message building reach the caller as exceptions.
 */
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using MimeKit;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IsUtils
{
    public class SoGmailApi
    {
        public static string GMAIL_API = "GmailApi";
        public static string GMAIL_API_CLIENT_ID = "ClientID";
        public static string GMAIL_API_CLIENT_SECRET = "ClientSecret";
        public static string GMAIL_API_SENDER_EMAIL = "SenderEmail";
        public static string GMAIL_API_IMAGE_HANLDING = "ImageHandling";
        public static string GMAIL_API_USE_SERVICE_ACCOUNT = "UseServiceAccount";

        private string credentialsFile;
        private bool useServiceAccount;
        /// <summary>
        /// Used only by the OAuth path; the service-account path builds its own Gmail send scope
        /// array.
        /// </summary>
        private string[] scopes = { GmailService.Scope.GmailSend };
        private
        string applicationName = "QuickLMS Fingerprint Service";

        private ClientSecrets clientSecrets;
        /// <summary>
        /// Service-account identity whose ClientEmail and PrivateKey SendMailFromService reads; it
        /// stays null in OAuth mode and when the file constructor finds no file.
        /// </summary>
        private GmailCredentials credentials;
        private string clientID = "";
        private string clientSecret = "";
        private string senderEmail = "";
        private ImagesEmbedding imagesEmbedding = ImagesEmbedding.InlineContentId;
        /// <summary>
        /// When the file is missing nothing is loaded, and a service-account send then fails inside
        /// its try block and reports that in the result. clientID and clientSecret stay empty here,
        /// so ValidateSettings returns false for objects built this way.
        /// </summary>
        public SoGmailApi(string credentialsFile, bool useServiceAccount)
        {
            // The path is stored directly; the file is read below according to the mode.
            this.credentialsFile = credentialsFile;
            this.useServiceAccount = useServiceAccount;
            if (File.Exists(credentialsFile))
            {
                if (useServiceAccount)
                {
                    using (StreamReader sr = File.OpenText(credentialsFile))
                    {
                        string json = sr.ReadToEnd();
                        // Service-account mode expects a JSON key file that Newtonsoft maps onto
                        // GmailCredentials.
                        credentials = JsonConvert.DeserializeObject<GmailCredentials>(json);
                    }
                }
                else
                {
                    using (FileStream stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
                    {
                        // OAuth mode expects a Google client-secrets JSON file.
                        this.clientSecrets = GoogleClientSecrets.FromStream(stream).Secrets;
                    }
                }
            }
        }

        public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
        {
            this.useServiceAccount = useServiceAccount;
            this.clientID = SoUtils.GetString(clientID);
            clientSecret = SoUtils.GetString(clientSecret);
            this.clientSecret = clientSecret;
            this.senderEmail = SoUtils.GetString(senderAddress);
            if (useServiceAccount)
            {
                // In service-account mode the ID is used as the service account's email and the
                // secret as its private key.
                credentials = new GmailCredentials();
                credentials.ClientEmail = this.clientID;
                credentials.PrivateKey = this.clientSecret;
            }
            // clientSecrets is built in both modes, so the OAuth path still has an ID and secret
            // if UseServiceAccount is switched later.
            ClientSecrets secrets = new ClientSecrets();
            secrets.ClientId = this.clientID;
            secrets.ClientSecret = this.clientSecret;
            this.clientSecrets = secrets;
            this.imagesEmbedding = imageHandling;
        }
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            // The async OAuth path is waited on with .Result, which blocks the calling thread; an
            // exception escaping it arrives wrapped in an AggregateException.
            if (!this.useServiceAccount)
                return SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).Result;
            else
                return SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
        }

        /// <summary>
        /// If the text starts with U+FEFF, its UTF-8 bytes start with the three preamble bytes, and
        /// decoding from byte 3 drops that character. Text shorter than three UTF-8 bytes,
        /// including an empty string, is returned unchanged.
        /// </summary>
        public static string RemoveBom(string body)
        {
            byte[] data = Encoding.UTF8.GetBytes(body);
            byte[] bom = Encoding.UTF8.GetPreamble();
            if (data.Length >= bom.Length)
            {
                if (data[0] == bom[0] && data[1] == bom[1] && data[2] == bom[2])
                {
                    body = Encoding.UTF8.GetString(data, 3, data.Length - 3);
                }

            }
            return body;
        }
        /// <summary>
        /// The message is built before the try block, so a bad address, an unreadable attachment
        /// path or a null recipients string throws to the caller; only credential and send errors
        /// go into the result.
        /// </summary>
        public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            body = RemoveBom(body);

            using System.Net.Mail.MailMessage message = new MailMessage();
            message.Subject = subject;
            message.Body = body;
            message.Sender = new MailAddress(fromEmail);
            message.IsBodyHtml = true;
            result.errorMessage = string.Empty;
            result.result = false;
            if (attachments != null)
            {
                foreach (string attachName in attachments)
                {
                    message.Attachments.Add(new Attachment(attachName));
                }
            }
            string[] email = recipients.Split(';', ',');
            string xEmail;
            for (int i = 0; i < email.Length; i++)
            {
                xEmail = email[i];
                if (string.Compare(xEmail, "%EMAIL%", true) != 0)
                {
                    message.To.Add(new MailAddress(xEmail));
                }
            }
            // Cc and Bcc are optional: a null or blank string adds nobody.
            if (!string.IsNullOrWhiteSpace(ccRecipients))
            {
                email = ccRecipients.Split(';', ',');
                for (int i = 0; i < email.Length; i++)
                {
                    xEmail = email[i];
                    if (string.Compare(xEmail, "%EMAIL%", true) != 0)
                    {
                        message.CC.Add(new MailAddress(xEmail));
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(bccRecipients))
            {
                email = bccRecipients.Split(';', ',');
                for (int i = 0; i < email.Length; i++)
                {
                    xEmail = email[i];
                    if (string.Compare(xEmail, "%EMAIL%", true) != 0)
                    {
                        message.Bcc.Add(new MailAddress(xEmail));
                    }
                }
            }


            MimeMessage mimeMessage = MimeKit.MimeMessage.CreateFromMailMessage(message);
            Message msg = new Message();
            // Gmail's Raw field takes the whole MIME message in base64url form.
            msg.Raw = Base64UrlEncode(mimeMessage.ToString());
            // Disposing here releases the attachment file streams before the network send; the
            // using declaration disposes it again at method end.
            message.Dispose();
            try
            {
                // User makes the service account act for senderEmail, which needs domain-wide
                // delegation on the Google side; the "me" user ID in the send call then means that
                // address.
                var initializer = new ServiceAccountCredential.Initializer(this.credentials.ClientEmail)
                {
                    User = this.senderEmail,
                    Scopes = new[] { GmailService.Scope.GmailSend }
                };
                var credential = new ServiceAccountCredential(initializer.FromPrivateKey(this.credentials.PrivateKey));



                // A false result from the token request is turned into an exception so that it
                // lands in the catch below.
                if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
                    throw new Exception("Unable to access token");

                BaseClientService.Initializer service = new BaseClientService.Initializer();
                service.HttpClientInitializer = credential;
                service.ApplicationName = this.applicationName;
                Message messageResponse = new GmailService(service).Users.Messages.Send(msg, "me").Execute();
                string labels = string.Empty;
                // Success means one of the returned label IDs equals the resource string. Labels
                // seen before a match are concatenated, and if none match, that list becomes
                // errorMessage; with no labels at all, result stays false with an empty message.
                if (messageResponse.LabelIds.Count > 0)
                {
                    foreach (string label in messageResponse.LabelIds)
                    {
                        if (string.Equals(label, ResourceStrings.kol(18791)))
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            break;
                        }
                        labels = SoUtils.Concat(labels, label, ResourceStrings.kol(11687));
                    }
                    if (!result.result)
                    {
                        result.errorMessage = labels;
                        result.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is appended after " Reason: " when it is present
                // and not blank.
                result.errorMessage = SoUtils.GetMessage(ex);
                Exception mex = ex.InnerException;
                string s = mex == null ? null : SoUtils.GetMessage(mex);
                if (!string.IsNullOrWhiteSpace(s))
                {
                    result.errorMessage = SoUtils.Concat(result.errorMessage, " Reason: ", SoUtils.GetMessage(ex.InnerException));
                }
            }
            return result;
        }
        /// <summary>
        /// Unlike the service path, only the first character is checked for a BOM, and on failure
        /// only the outer exception message is kept.
        /// </summary>
        public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            UserCredential credential;

            result.errorMessage = string.Empty;
            result.result = false;
            if (body.StartsWith("\ufeff"))
            {
                body = body.Substring(1);
            }
            using MailMessage message = new MailMessage();
            message.Subject = subject;
            message.Body = body;
            message.Sender = new MailAddress(fromEmail);
            message.IsBodyHtml = true;
            if (attachments != null)
            {
                foreach (string attachName in attachments)
                {
                    message.Attachments.Add(new Attachment(attachName));
                }
            }
            string[] email = recipients.Split(';', ',');
            for (int i = 0; i < email.Length; i++)
            {
                string xEmail = email[i];
                if (string.Compare(xEmail, "%EMAIL%", true) != 0)
                {
                    message.To.Add(new MailAddress(xEmail));
                }
            }
            if (!string.IsNullOrWhiteSpace(ccRecipients))
            {
                email = ccRecipients.Split(';', ',');
                for (int i = 0; i < email.Length; i++)
                {
                    string xEmail = email[i];
                    if (string.Compare(xEmail, "%EMAIL%", true) != 0)
                    {
                        message.CC.Add(new MailAddress(xEmail));
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(bccRecipients))
            {
                email = bccRecipients.Split(';', ',');
                for (int i = 0; i < email.Length; i++)
                {
                    string xEmail = email[i];
                    if (string.Compare(xEmail, "%EMAIL%", true) != 0)
                    {
                        message.Bcc.Add(new MailAddress(xEmail));
                    }
                }
            }

            MimeKit.MimeMessage mimeMessage = MimeKit.MimeMessage.CreateFromMailMessage(message);
            Message msg = new Message();
            msg.Raw = Base64UrlEncode(mimeMessage.ToString());
            message.Dispose();
            try
            {
                // Waits up to 60 seconds for a cached token or for the user to finish browser
                // authorization; a timeout yields null, which is turned into an exception for the
                // catch below.
                credential = await GetCredential(clientSecrets, scopes, TimeSpan.FromSeconds(60)).ConfigureAwait(false);
                if (credential == null)
                    throw new ArgumentNullException(ResourceStrings.kol(22791));
                // Create Gmail API service.
                var service = new GmailService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = applicationName
                });
                var request = service.Users.Messages.Send(msg, "me");
                // The request runs synchronously inside the async method, so the upload blocks the
                // thread that is running it.
                Message messageResponse = request.Execute();
                string labels = string.Empty;
                if (messageResponse.LabelIds.Count > 0)
                {
                    foreach (string label in messageResponse.LabelIds)
                    {
                        if (string.Equals(label, ResourceStrings.kol(22828)))
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            break;
                        }
                        labels = SoUtils.Concat(labels, label, ResourceStrings.kol(22835));
                    }
                    if (!result.result)
                    {
                        result.errorMessage = labels;
                        result.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                result.errorMessage = SoUtils.GetMessage(ex);
            }
            return result;
        }
        /// <summary>
        /// Checks only the ID and secret fields, not senderEmail, credentials or the credentials
        /// file.
        /// </summary>
        public bool ValidateSettings()
        {
            if (!string.IsNullOrWhiteSpace(this.clientID))
            {
                if (!string.IsNullOrWhiteSpace(this.clientSecret))
                {
                    return true;
                }
            }

            return false;
        }
        public string ClientID
        {
            get { return this.clientID; }
            // Rebuilds clientSecrets from both current values so the OAuth path picks up the
            // change; the service-account credentials object is not updated.
            set
            {
                this.clientID = SoUtils.GetString(value);
                ClientSecrets secrets = new ClientSecrets();
                secrets.ClientId = this.clientID;
                secrets.ClientSecret = this.clientSecret;
                this.clientSecrets = secrets;
            }
        }
        public string ClientSecret
        {
            get { return this.clientSecret; }
            // Like the ClientID setter, this rebuilds clientSecrets and leaves credentials
            // untouched.
            set
            {
                this.clientSecret = SoUtils.GetString(value);
                ClientSecrets secrets = new ClientSecrets();
                secrets.ClientId = this.clientID;
                secrets.ClientSecret = this.clientSecret;
                this.clientSecrets = secrets;
            }
        }
        public string SenderEmail
        {
            get { return this.senderEmail; }
            // The service-account path reads this as the user to act for.
            set { this.senderEmail = SoUtils.GetString(value); }
        }
        public ImagesEmbedding ImageHandling
        {
            get { return this.imagesEmbedding; }
            set { this.imagesEmbedding = value; }
        }
        public string CredentialsFile
        {
            get
            {
                return this.credentialsFile;
            }
            // Parses the file as OAuth client secrets whatever useServiceAccount says; a missing
            // file leaves the previous clientSecrets in place.
            set
            {
                this.credentialsFile = value;
                if (File.Exists(credentialsFile))
                {
                    using (FileStream stream = new FileStream(credentialsFile, FileMode.Open,
                        FileAccess.Read))
                    {
                        clientSecrets = GoogleClientSecrets.FromStream(stream).Secrets;
                    }
                }
            }
        }
        /// <summary>
        /// Tokens are cached in a folder under My Documents, and passing true to FileDataStore
        /// makes it use that path as given. The token source cancels after ts; only that
        /// cancellation is caught and logged here, and other errors reach the caller's catch.
        /// </summary>
        private static async Task<UserCredential> GetCredential(ClientSecrets clientSecrets, string[] scopes, TimeSpan ts)
        {
            UserCredential credential = null;

            using CancellationTokenSource source = new CancellationTokenSource();
            string credPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            credPath = Path.Combine(credPath, ResourceStrings.kol(19246));
            source.CancelAfter(ts);
            try
            {
                credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                clientSecrets, scopes, ResourceStrings.kol(21527), source.Token,
                new FileDataStore(credPath, true)).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                SoUtils.LogMessage(ResourceStrings.kol(21530));
                credential = null;
            }
            return credential;
        }
        /// <summary>
        /// Converts standard base64 into the URL-safe alphabet by mapping '+' to '-' and '/' to
        /// '_', then strips every occurrence of a resource string; for example "a+b/" becomes
        /// "a-b_".
        /// </summary>
        string Base64UrlEncode(string input)
        {
            string xret = Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
            xret = xret.Replace("+", "-");
            xret = xret.Replace("/", "_");
            xret = xret.Replace(ResourceStrings.kol(10354), "");
            return xret;
        }
        /// <summary>
        /// Chooses the path SendMail takes; changing it neither loads nor rebuilds credentials.
        /// </summary>
        public bool UseServiceAccount
        {
            get => this.useServiceAccount;
            set => this.useServiceAccount = value;

        }
    }
}
