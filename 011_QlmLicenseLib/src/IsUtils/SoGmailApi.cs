/*
 * Sends HTML email, with optional file attachments and To, CC and BCC lists, through the Gmail API
 * send endpoint. It authorizes either as a service account that impersonates a sender address or
 * through an interactive OAuth user login. Credentials come from a JSON file or from client ID and
 * secret strings passed to the constructor or the properties, and they sit in fields that the send
 * paths read later. SendMail picks the path from the service-account flag; both paths build a
 * System.Net.Mail message, convert it to MIME, base64url-encode the text into a Gmail Message and
 * send it as "me". Each send reports through a SoSendMailResult whose flag is set only when Gmail
 * labels the message SENT.
 */
using CroLib;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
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
        public static string GMAIL_API= "IsGmailApi";
        public static string GMAIL_API_CLIENT_ID= "ClientID";
        public static string GMAIL_API_CLIENT_SECRET= "ClientSecret";
        public static string GMAIL_API_SENDER_EMAIL= "SenderEmail";
        public static string GMAIL_API_IMAGE_HANLDING= "ImageHandling";
        public static string GMAIL_API_USE_SERVICE_ACCOUNT= "UseServiceAccount";

        /// <summary>
        /// Path of the JSON loaded by the first constructor or the CredentialsFile setter; apart
        /// from that it is only returned by the getter.
        /// </summary>
        private string m_credentialsFile;
        /// <summary>
        /// Send-only scope requested during the OAuth login; the service-account path sets the same
        /// scope itself.
        /// </summary>
        private String[] m_gMailApiScopes = new String[] { GmailService.Scope.GmailSend};
        /// <summary>
        /// Passed to Google as the application name of each GmailService.
        /// </summary>
        private string m_appName = "BravaVan";
        private string m_clientID = "";
        private string m_clientSecret = "";
        private string m_senderAddress = "";
        private ImagesEmbedding m_imagesEmbedding = ImagesEmbedding.InlineContentId;

        private bool m_useServiceAccount = false;
        /// <summary>
        /// OAuth client ID and secret for the interactive login; the ClientID and ClientSecret
        /// setters rebuild it, and loading a credentials file replaces it.
        /// </summary>
        private ClientSecrets clientSecrets = null;
        /// <summary>
        /// Service-account email and private key; only the constructors fill it, so later property
        /// changes don't reach it.
        /// </summary>
        private GmailCredentials m_gmailCredentials = null;

        /// <summary>
        /// Loads a service-account key file when useServiceAccount is true, otherwise a Google
        /// OAuth client secrets file. If the file doesn't exist nothing is loaded, and the matching
        /// credential field stays null. m_clientID and m_clientSecret stay empty here, so
        /// ValidateSettings returns false for an object made this way until the setters fill them.
        /// </summary>
        public SoGmailApi(String credentialsFile, bool useServiceAccount)
        {
            m_credentialsFile = credentialsFile;
            m_useServiceAccount = useServiceAccount;
            if (File.Exists(credentialsFile))
            {
                if(useServiceAccount == true)
                {
                    // Read the service account JSON file and parse it
                    using (StreamReader r = File.OpenText(credentialsFile))
                    {
                        string json = r.ReadToEnd();
                        // Json.NET maps JSON keys onto GmailCredentials members by name, which is
                        // how client_email and private_key get filled.
                        m_gmailCredentials = JsonConvert.DeserializeObject<GmailCredentials>(json);
                    }
                }
                else
                {
                    using (FileStream stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
                    {
                        // GoogleClientSecrets.Load reads the client ID and secret from the client
                        // secrets JSON.
                        clientSecrets = GoogleClientSecrets.Load(stream).Secrets;
                    }
                }
            }
        }

        /// <summary>
        /// With a service account, the client ID doubles as the service-account email and the
        /// client secret as its PEM private key, and the sender address is the user it
        /// impersonates. ClientSecrets is built in both modes, so the OAuth path still has a pair
        /// if UseServiceAccount is switched off later.
        /// </summary>
        public SoGmailApi(String clientID, String clientSecret, String senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
        {
            m_useServiceAccount = useServiceAccount;
            this.m_clientID = clientID.CodeString();
            this.m_clientSecret = clientSecret.CodeString();
            this.m_senderAddress = senderAddress.CodeString();
            this.m_imagesEmbedding = imageHandling;
            if(useServiceAccount == true)
            {
                m_gmailCredentials = new GmailCredentials();
                m_gmailCredentials.client_email = m_clientID;
                m_gmailCredentials.private_key = m_clientSecret;
            }
            clientSecrets = new ClientSecrets();
            clientSecrets.ClientId = m_clientID;
            clientSecrets.ClientSecret = m_clientSecret;
        }

        /// <summary>
        /// Blocks on the OAuth task so callers get a synchronous result; the awaits inside use
        /// ConfigureAwait(false), so their continuations don't need the blocked caller's
        /// synchronization context. Exceptions from building the message, such as a bad address or
        /// a missing attachment file, reach the caller, while authorization and send errors come
        /// back in the result.
        /// </summary>
        public SoSendMailResult SendMail(String fromEmail, String recipients, String ccRecipients, String bccRecipients, String subject, String body, List<String> attachments)
        {
            if (m_useServiceAccount)
            {
                return this.SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments); 
            }
            else
            {
                return this.SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).GetAwaiter().GetResult();
            }
        }
        public static string RemoveBom(string body)
        {
            var bom = Encoding.UTF8.GetPreamble();

            var bc = Encoding.UTF8.GetBytes(body);

            if (bc.Length >= bom.Length && bc[0] == bom[0] && bc[1] == bom[1] && bc[2] == bom[2])
                body = Encoding.UTF8.GetString(bc, 3, bc.Length-3);
            return body;
        }

        public SoSendMailResult SendMailFromService(String fromEmail, String recipients, String ccRecipients, String bccRecipients, String subject, String body, List<String> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();

            // Only this path removes the mark; the OAuth path trims a body that starts with
            // Constants.NEW_LINE instead.
            body = RemoveBom(body);
            using MailMessage mailMessage = new MailMessage();
            mailMessage.IsBodyHtml = true;

            mailMessage.From = new MailAddress(fromEmail);
            mailMessage.Subject = subject;

            if (attachments != null)
            {
                foreach (string file in attachments)
                {
                    mailMessage.Attachments.Add(new Attachment(file));
                }
            }
            mailMessage.Body = body;
            result.errorMessage = String.Empty;
            result.result = false;
            char[] splitter = { ';', ',' };
            string[] individualRecipients = recipients.Split(splitter);
            string address;
            for (int i = 0; i < individualRecipients.Length; i++)
            {
                address = individualRecipients[i];
                if (String.Compare(address, Constants.EMAIL_ADDRESS_RECIPIENT_SPLIT_HOLDER, true) != 0)
                {
                    mailMessage.To.Add(new MailAddress(address));
                }
            }
            // CC and BCC may be null or empty and are then skipped; To has no such check, so
            // recipients must not be null.
            if (!String.IsNullOrEmpty(ccRecipients))
            {
                individualRecipients = ccRecipients.Split(splitter);
                for (int i = 0; i < individualRecipients.Length; i++)
                {
                    address = individualRecipients[i];
                    if (String.Compare(address, Constants.EMAIL_ADDRESS_RECIPIENT_SPLIT_HOLDER, true) != 0)
                    {
                        mailMessage.CC.Add(new MailAddress(address));
                    }
                }
            }
            if (!String.IsNullOrEmpty(bccRecipients))
            {
                individualRecipients = bccRecipients.Split(splitter);
                for (int i = 0; i < individualRecipients.Length; i++)
                {
                    address = individualRecipients[i];
                    if (String.Compare(address, Constants.EMAIL_ADDRESS_RECIPIENT_SPLIT_HOLDER, true) != 0)
                    {
                        mailMessage.Bcc.Add(new MailAddress(address));
                    }
                }
            }

            // We need MimeMessage to convert to raw format
            MimeMessage mimeMessage = mailMessage.ToMimeMessage();
            Message gmailMessage = new Message();
            // MimeKit's ToString writes the whole message, headers included, and Gmail's raw field
            // takes that text base64url-encoded.
            gmailMessage.Raw = this.Base64UrlEncode(mimeMessage.ToString());
            // Disposing here frees the attachments once their content is in the raw text, before
            // the network call.
            mailMessage.Dispose();

            // Everything from building the credential to the send runs inside this try, so a
            // missing service-account record, a bad key or an API error ends up in
            // result.errorMessage instead of being thrown.
            try
            {
                // Create credentials from the RSA service account
                var serviceInitializer = new ServiceAccountCredential.Initializer(m_gmailCredentials.client_email);
                // Use the sender email to impersonate the right user
                serviceInitializer.User = m_senderAddress;
                // The sending mailbox is the impersonated m_senderAddress; fromEmail only sets the
                // From header of the MIME text.
                serviceInitializer.Scopes = new[] { GmailService.Scope.GmailSend };
                var credential = new ServiceAccountCredential(serviceInitializer.FromPrivateKey(m_gmailCredentials.private_key));

                // Fetches a token up front, blocking on the task, so a bad key or refused
                // impersonation fails here with its own message rather than on the send call.
                if (!credential.RequestAccessTokenAsync(CancellationToken.None).Result)
                {
                    throw new Exception("Gmail API: Failed to obtain access token");
                }

                var initializer = new Google.Apis.Services.BaseClientService.Initializer()
                {
                    HttpClientInitializer = credential,
                    ApplicationName = m_appName,
                };


                Message response;
                using (GmailService gmailService = new GmailService(initializer))
                {
                    // "me" means the authorized account, here the impersonated sender; Execute
                    // sends synchronously.
                    response = gmailService.Users.Messages.Send(gmailMessage, "me").Execute();
                }
                String logMessage = "";
                // Success means the returned label list contains SENT. Example: labels [UNREAD,
                // SENT] give true with an empty message, and [UNREAD, INBOX] give false with
                // "UNREAD\r\nINBOX\r\n". An empty list leaves result false with an empty message.
                if (response.LabelIds.Count > 0)
                {
                    foreach (String labelId in response.LabelIds)
                    {
                        if (labelId == "SENT")
                        {
                            result.errorMessage = String.Empty;
                            result.result = true;
                            break;
                        }
                        logMessage += labelId + "\r\n";
                    }
                    if (!result.result)
                    {
                        // Email was not delivered 
                        result.errorMessage = logMessage;
                        result.result = false;
                    }
                }
            }
            catch(Exception ex)
            {
                // When GetRawError returns an exception with non-empty text, that text is appended
                // after Constants.CRLF and "Error details: ".
                result.errorMessage = ex.GetFullErrorMessage();
                Exception rawError = ex.GetRawError();
                string rawMessage = rawError == null ? null : rawError.GetFullErrorMessage();
                if(!String.IsNullOrEmpty(rawMessage))
                {
                    result.errorMessage = result.errorMessage + Constants.CRLF + "Error details: " + ex.GetRawError().GetFullErrorMessage();
                }
            }
            return result;
        }

        /// <summary>
        /// Follows the same flow as SendMailFromService but authorizes a user through GetCreds with
        /// clientSecrets. The result starts as failed with an empty message and changes only on a
        /// SENT label or on an exception inside the try.
        /// </summary>
        public async Task<SoSendMailResult> SendMailOAuth(String fromEmail, String recipients, String ccRecipients, String bccRecipients, String subject, String body, List<String> attachments)
        {
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = String.Empty;
            result.result = false;

            // We need to remove this weirdness standard ISO files tend to add. 
            if (body.StartWith(Constants.NEW_LINE))
            {
                body = body.MidStr(1);
            }
            using MailMessage mailMessage = new MailMessage();
            mailMessage.IsBodyHtml = true;
            mailMessage.Body = body;
            mailMessage.From = new MailAddress(fromEmail);
            mailMessage.Subject = subject;
            if (attachments != null)
            {
                foreach (string file in attachments)
                {
                    mailMessage.Attachments.Add(new Attachment(file));
                }
            }

            // Same address rules as the service path: ';' or ',' split entries, and the split
            // holder constant is skipped.
            char[] splitter = { ';', ','};

            string[] individualRecipients = recipients.Split(splitter);
            string address;

            for (int i=0;i< individualRecipients.Length; i++)
            {
                address = individualRecipients[i];
                if(String.Compare(address, Constants.EMAIL_ADDRESS_RECIPIENT_SPLIT_HOLDER, true) != 0)
                {
                    mailMessage.To.Add(new MailAddress(address));
                }
            }
            if(!String.IsNullOrEmpty(ccRecipients))
            {
                individualRecipients = ccRecipients.Split(splitter);
                for(int i = 0; i < individualRecipients.Length; i++)
                {
                    address = individualRecipients[i];
                    if(String.Compare(address, Constants.EMAIL_ADDRESS_RECIPIENT_SPLIT_HOLDER, true) != 0)
                    {
                        mailMessage.CC.Add(new MailAddress(address));
                    }
                }
            }
            if(!String.IsNullOrEmpty(bccRecipients))
            {
                individualRecipients = bccRecipients.Split(splitter);
                for (int i = 0; i < individualRecipients.Length; i++)
                {
                    address = individualRecipients[i];
                    if (String.Compare(address, Constants.EMAIL_ADDRESS_RECIPIENT_SPLIT_HOLDER, true) != 0)
                    {
                        mailMessage.Bcc.Add(new MailAddress(address));
                    }
                }
            }

            // We need MimeMessage to convert to raw format
            MimeMessage mimeMessage = mailMessage.ToMimeMessage();
            Message gmailMessage = new Message();
            gmailMessage.Raw = this.Base64UrlEncode(mimeMessage.ToString());
            mailMessage.Dispose();

            try
            {
                // Waits up to 60 seconds for the user to finish consent in the browser; GetCreds
                // returns null on that timeout, which becomes the exception below. A token stored
                // by an earlier run is reused without a prompt.
                UserCredential credential = await GetCreds(clientSecrets, m_gMailApiScopes, TimeSpan.FromSeconds(60)).ConfigureAwait(false);
                if (credential == null)
                {
                    throw new Exception("Unable to Authorize-You may not be a listed Test User in Google Cloud.");
                }

                var initializer = new Google.Apis.Services.BaseClientService.Initializer();
                initializer.HttpClientInitializer = credential;
                initializer.ApplicationName = m_appName;

                Message response;
                using (GmailService gmailService = new GmailService(initializer))
                {
                    // Here "me" is the user who granted consent, so that account sends the
                    // message.
                    response = gmailService.Users.Messages.Send(gmailMessage, "me").Execute();
                }
                String logMessage = "";
                if (response.LabelIds.Count > 0)
                {
                    foreach (String labelId in response.LabelIds)
                    {
                        if (labelId == "SENT")
                        {
                            result.errorMessage = String.Empty;
                            result.result = true;
                            break;
                        }
                        logMessage += labelId + "\r\n";
                    }
                    if (!result.result)
                    {
                        // Email was not delivered
                        result.errorMessage = logMessage;
                        result.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // This path adds no GetRawError details, unlike the service path.
                result.errorMessage = ex.GetFullErrorMessage();
            }

            return result;
        }

        /// <summary>
        /// Returns true only when both the client ID and client secret strings are non-empty; no
        /// other field is looked at.
        /// </summary>
        public bool ValidateSettings()
        {
            if(!String.IsNullOrEmpty(m_clientID) && !String.IsNullOrEmpty(m_clientSecret))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Turns standard base64 into the URL-safe form Gmail's raw field uses: '/' becomes '_',
        /// '+' becomes '-', and padding is dropped. Example: "?&gt;" is bytes 3F 3E, base64 "Pz4=",
        /// returned as "Pz4".
        /// </summary>
        private string Base64UrlEncode(string s)
        {
            var b = Encoding.UTF8.GetBytes(s);
            return Convert.ToBase64String(b).Replace("/", "_").Replace("+", "-").Replace("=", "");
        }

        #region ### Property Accessors ###

		public String ClientID
		{
            get { return m_clientID; }
            // Rebuilding clientSecrets keeps the OAuth pair in step with the new ID;
            // m_gmailCredentials is not updated, so a service-account ID has to come through the
            // constructor.
            set
            {
                m_clientID = value.CodeString();
                clientSecrets = new ClientSecrets();
                clientSecrets.ClientId = m_clientID;
                clientSecrets.ClientSecret = m_clientSecret;
            }
        }

        public String ClientSecret
        {
            get { return m_clientSecret; }
            set {
                // Rebuilds clientSecrets for the same reason as the ClientID setter.
                m_clientSecret = value.CodeString();
                clientSecrets = new ClientSecrets();
                clientSecrets.ClientId = m_clientID;
                clientSecrets.ClientSecret = m_clientSecret;
            }
        }

		public String SenderEmail
		{
            get { return m_senderAddress; }
            // Used as the impersonated user on the service-account path.
            set { m_senderAddress = value.CodeString(); }
        }

        public ImagesEmbedding ImageHandling
        {
            get { return m_imagesEmbedding; }
            set { m_imagesEmbedding = value; }
        }
        public String CredentialsFile
        {
            get { return m_credentialsFile; }
            // Loads the file as an OAuth client secrets file whatever UseServiceAccount says. A
            // missing file changes only the stored path and keeps the previous clientSecrets.
            set
            {
                m_credentialsFile = value;
                if (File.Exists(m_credentialsFile))
                {
                    using (FileStream stream = new FileStream(m_credentialsFile, FileMode.Open, FileAccess.Read))
                    {
                        clientSecrets = GoogleClientSecrets.Load(stream).Secrets;

                    } 
                }
            } 
        }

        #endregion

        /// <summary>
        /// Runs Google's installed-app authorization: AuthorizeAsync either reuses a token stored
        /// under MyDocuments\.credentials or opens a browser for consent and saves the new token
        /// there. The token source cancels after timeOut, and the resulting
        /// OperationCanceledException becomes a null return; other failures reach the caller's
        /// catch.
        /// </summary>
        private static async Task<UserCredential> GetCreds(ClientSecrets clientSecrets, String[] scopes, System.TimeSpan timeOut)
        {
            using var cts = new CancellationTokenSource();

            try
            {
                var credPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                credPath = Path.Combine(credPath, ".credentials");

                cts.CancelAfter(timeOut);

                // Tokens are stored under the key Constants.vbNullCrLf, so every instance using
                // this folder shares the token for that key; true tells FileDataStore that
                // credPath is a full folder path.
                var creds = await Google.Apis.Auth.OAuth2.GoogleWebAuthorizationBroker.AuthorizeAsync(
                    clientSecrets,
                    scopes,
                    Constants.vbNullCrLf,
                    cts.Token,
                    new Google.Apis.Util.Store.FileDataStore(credPath, true),
                    null
                ).ConfigureAwait(false);

                return creds;
            }
            catch (OperationCanceledException)
            {
                Console.WriteLine("User Cancelled");
                return null;
            }
        }
        /// <summary>
        /// Chooses the path SendMail takes; switching it doesn't load the credentials the other
        /// path needs.
        /// </summary>
        public bool UseServiceAccount
        {
            get => m_useServiceAccount;
            set => m_useServiceAccount = value;
        }
    } // End of Class SoGmailApi
} // End of NameSpace
