using System;
using System.Collections.Generic;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Net.Mail;
using MimeKit;
using Newtonsoft.Json;

namespace IsUtils
{
    /// <summary>
    /// This class provides mail services from the Google Gmail API
    /// </summary>
    public class SoGmailApi
    {
        #region Settings / Event Information
        /// <summary>
        /// Used identifier for sending data to the setup manager to call the SMTP setup
        /// </summary>
        public static string GMAIL_API = "Gmail API";
        /// <summary>
        /// Used identifier for sending data to the setup manager to call the SMTP setup
        /// </summary>
        public static string GMAIL_API_CLIENT_ID = "Client ID";
        /// <summary>
        /// Used identifier for sending data to the setup manager to call the SMTP setup
        /// </summary>
        public static string GMAIL_API_CLIENT_SECRET = "Client Secret";
        /// <summary>
        /// Used identifier for sending data to the setup manager to call the SMTP setup
        /// </summary>
        public static string GMAIL_API_SENDER_EMAIL = "Sender Email";
        /// <summary>
        /// Used identifier for sending data to the setup manager to call the SMTP setup
        /// </summary>
        public static string GMAIL_API_IMAGE_HANLDING = "Image Handling";
        /// <summary>
        /// Used identifier for sending data to the setup manager to call the SMTP setup
        /// </summary>
        public static string GMAIL_API_USE_SERVICE_ACCOUNT = "Use Service Acct";
        #endregion

        #region Fields
        // the fully qualified path and file name of the credentials file
        private string credentialsFileValue;
        // flags whether the Google service account should be used to send mail
        private bool useServiceAccountValue;
        // the Google Apis OAuth ClientSecrets object
        private ClientSecrets clientSecrets;
        // the Google service account credentials
        private GmailCredentials credentials;
        // the scopes required for doing email
        private string[] scopes = new[] { GmailService.Scope.GmailSend };
        // the client and sender email addresses
        private string applicationNameValue = "QLMTriggertAgent";
        private string clientIDValue = "";
        private string clientSecretValue = "";
        private string senderEmailValue = "";
        // determines how images are handled when sent
        private ImagesEmbedding imageHandlingValue = ImagesEmbedding.InlineContentId;

        /// <summary>
        /// Constructor
        /// </summary>
        public SoGmailApi(string credentialsFile, bool useServiceAccount)
        {
            // The service account flag is set first, so the CredentialsFile setter reads the file
            // as client secrets only when no service account is used; the branch below then reads
            // it according to that flag.
            UseServiceAccount = useServiceAccount;
            // capture the login credentials
            CredentialsFile = credentialsFile;

            // ensure that we have a credentials file
            if (File.Exists(credentialsFile))
            {
                // if we are using a service account credentials are read from the credentials file
                if (useServiceAccount)
                {
                    // read the credentials as json text from the file
                    using (StreamReader reader = File.OpenText(credentialsFile))
                    {
                        // read the file data
                        string creds = reader.ReadToEnd();
                        // deserialize the credentials into a Credentials instance
                        this.credentials = JsonConvert.DeserializeObject<GmailCredentials>(creds);
                    }
                }
                else
                {
                    // read the ClientSecrets file contents 
                    using (var stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
                    {
                        // load the client secrets from the file
                        this.clientSecrets = GoogleClientSecrets.Load(stream).Secrets;
                    }
                }
            }
        }

        /// <summary>
        /// This constructor is used when the credentials will be passed to this instance instead of being read from a file
        /// </summary>
        public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
        {
            // Resets the same defaults as the field initializers before the property setters run,
            // so the setters start from empty ID, secret and sender values.
            scopes = new[] { GmailService.Scope.GmailSend };
            applicationNameValue = "QLMTriggertAgent";
            clientIDValue = "";
            clientSecretValue = "";
            senderEmailValue = "";
            imageHandlingValue = ImagesEmbedding.InlineContentId;

            // capture the login credentials
            useServiceAccountValue = useServiceAccount;

            // we have to set them this way so then they are encoded correctly
            this.ClientID = clientID;
            // Order matters: the ClientID setter rebuilds clientSecrets while ClientSecret is
            // still empty, and only this ClientSecret assignment produces a pair holding both
            // decoded values.
            this.ClientSecret = clientSecret;
            this.SenderEmail = senderAddress;
            this.ImageHandling = imageHandling;

            // should we use a service account
            if (useServiceAccount)
            {
                // initialize the Credentials object
                this.credentials = new GmailCredentials();
                // the ClientID is the service account's email
                this.credentials.ClientEmail = this.ClientID;
                // the ClientSecret is its private key
                this.credentials.PrivateKey = this.ClientSecret;
            }

            // populate our credentials
            var secrets = new ClientSecrets();
            // set the ClientID and ClientSecret
            secrets.ClientId = this.ClientID;
            // These are the URL-decoded values from the properties, not the raw arguments, so
            // "a%2Bb" is stored as "a+b" and a bare "a+b" becomes "a b".
            secrets.ClientSecret = this.ClientSecret;
            // save the secrets
            this.clientSecrets = secrets;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sends the mail message passed using either the service account or the OAuth credentials
        /// </summary>
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            // see if we are using a service account
            if (useServiceAccountValue == true)
            {
                // launch the mail sender
                return SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
            }
            else
            {
                // you have to wait for the task or it never finishes
                return SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).Result;
            }
        }

        /// <summary>
        /// This method removes the Byte Order Marker at the start of a message body if it exists
        /// </summary>
        public static string RemoveBom(string body)
        {
            // get the UTF-8 byte order marker
            byte[] sentBytes = Encoding.UTF8.GetPreamble();
            // get the UTF-8 encoded bytes for the body 
            byte[] bytes = Encoding.UTF8.GetBytes(body);

            // see if we can strip anything from the front
            if (bytes.Length >= sentBytes.Length)
            {
                // validate the signature bytes of the buffer
                if (bytes[0] == sentBytes[0] && bytes[1] == sentBytes[1] && bytes[2] == sentBytes[2])
                {
                    // reset the byte array removing the first 3 bytes which are the BOM
                    body = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
                }
            }
            // A .NET string holding U+FEFF at the front encodes to the 3 preamble bytes, which are
            // dropped here; an empty body has fewer than 3 bytes and is returned as is, and a null
            // body throws.
            return body;
        }

        /// <summary>
        /// Sends a Gmail email utilizing the credentials from a Google service account 
        /// </summary>
        public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            // Everything from here up to the try block runs outside the catch, so a bad address, a
            // missing attachment file or a null recipients string throws to the caller instead of
            // landing in errorMessage.
            using MailMessage msg = new MailMessage();
            SoSendMailResult result = new SoSendMailResult();
            string sender = "";

            // The result starts out as not sent with no error text; only a SENT label or an
            // exception changes that.
            result.errorMessage = string.Empty;

            // set the values
            msg.Subject = subject;
            // see if we there is a Byte Order Marker on the front of the message body - if so we can't send the message as base 64 encoded
            body = RemoveBom(body);
            msg.Body = body;
            // default to indicating that the message is not sent
            result.result = false;
            // indicate that all mails will be HTML
            msg.IsBodyHtml = true;

            // populate who we are 
            msg.From = new System.Net.Mail.MailAddress(fromEmail);

            // lastly add the attachments which will get encoded when the message is created
            if (attachments != null)
            {
                // Each Attachment opens its file now, so a path that does not exist throws before
                // any network call is made.
                foreach (string file in attachments)
                {
                    // add the file references
                    msg.Attachments.Add(new System.Net.Mail.Attachment(file));
                }
            }

            // strip off any spaces from the recipients - split multiples by either a comma or semi-colon
            char[] delimiters = new char[] { ';', ',' };

            // identify all recipients
            string[] emails = recipients.Split(delimiters);
            for (int loop = 0; loop < emails.Length; loop++)
            {
                sender = emails[loop];
                // do not add an empty email
                if (String.Compare(sender, "", true) != 0)
                {
                    // add the email recipient
                    msg.To.Add(new System.Net.Mail.MailAddress(sender));
                }
            }

            // do we have any CC addresses
            if (!string.IsNullOrWhiteSpace(ccRecipients))
            {
                // strip off any spaces from the recipients - split multiples by either a comma or semi-colon
                emails = ccRecipients.Split(delimiters);
                // Null or blank CC text is skipped entirely, unlike recipients, which must not be
                // null.
                for (int loop = 0; loop < emails.Length; loop++)
                {
                    sender = emails[loop];
                    // do not add an empty email
                    if (String.Compare(sender, "", true) != 0)
                    {
                        // add the email recipient
                        msg.CC.Add(new System.Net.Mail.MailAddress(sender));
                    }
                }
            }

            // do we have any BCC addresses
            if (!string.IsNullOrWhiteSpace(bccRecipients))
            {
                // strip off any spaces from the recipients - split multiples by either a comma or semi-colon
                emails = bccRecipients.Split(delimiters);
                // BCC addresses follow the same split and skip rules as the To and CC lists.
                for (int loop = 0; loop < emails.Length; loop++)
                {
                    sender = emails[loop];
                    // do not add an empty email
                    if (String.Compare(sender, "", true) != 0)
                    {
                        // add the email recipient
                        msg.Bcc.Add(new System.Net.Mail.MailAddress(sender));
                    }
                }
            }

            // create the mime message from the `Msg`
            MimeMessage simple = MimeMessage.CreateFromMailMessage(msg);

            // initialize the Message with the raw Msg by UTF-8 encoding it and converting it to Base64
            Google.Apis.Gmail.v1.Data.Message toSend = new Google.Apis.Gmail.v1.Data.Message
            {
                Raw = FixString(simple.ToString())
            };

            // make the request
            try
            {
                // get the service account credentilas
                ServiceAccountCredential.Initializer initializer = new ServiceAccountCredential.Initializer(credentials.ClientEmail)
                {
                    User = this.senderEmailValue
                };
                // add the application scopes
                initializer.Scopes = new[] { GmailService.Scope.GmailSend };

                // create the credentials that we will send with the request
                ServiceAccountCredential credential = new ServiceAccountCredential(initializer.FromPrivateKey(credentials.PrivateKey));

                // ensure we have valid credentials
                if (credential.RequestAccessTokenAsync(System.Threading.CancellationToken.None).Result == false)
                {
                    // raise an exception
                    throw new Exception("Unauthorized client");
                }

                // declare the initializer for the Gmail service account 
                Google.Apis.Services.BaseClientService.Initializer httpClientInitializer = new Google.Apis.Services.BaseClientService.Initializer();
                // ensure that the service uses our credential
                httpClientInitializer.HttpClientInitializer = credential;
                // set the name of our application
                httpClientInitializer.ApplicationName = this.applicationNameValue;

                // create our Gmail service account
                BaseClientService gmail = new GmailService(httpClientInitializer);

                // create our request
                Google.Apis.Gmail.v1.UsersResource.MessagesResource.SendRequest request = ((GmailService)gmail).Users.Messages.Send(toSend, "me");
                // send the message
                Google.Apis.Gmail.v1.Data.Message response = request.Execute();

                // check the labels of the response
                string strResponse = string.Empty;
                // An empty label list leaves the result as not sent with an empty error message; a
                // null LabelIds throws inside the try and is reported as the exception text.
                if (response.LabelIds.Count > 0)
                {
                    // loop through all of the responses
                    foreach (string action in response.LabelIds)
                    {
                        // the label indicates the mail got sent
                        if (action == "SENT")
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            // Labels seen before SENT are discarded once SENT is found; for
                            // example, ["UNREAD","SENT"] gives true with no error text.
                            break;
                        }

                        // keep track of the respsonse
                        strResponse += string.Format("{0}\r\n", action);
                    }

                    // didn't work
                    if (result.result == false)
                    {
                        // Every label is listed one per line, so ["INBOX","UNREAD"] gives
                        // "INBOX\r\nUNREAD\r\n".
                        result.errorMessage = strResponse;
                        result.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // we had an error
                result.errorMessage = ex.Message;

                // do we have an inner exception
                if (!string.IsNullOrWhiteSpace(ex.InnerException?.Message))
                {
                    // add it
                    result.errorMessage = string.Format("{0}\r\n{1}", result.errorMessage, ex.InnerException.Message);
                }
            }

            // return the results
            return result;
        }

        /// <summary>
        /// Sends the email using standard OAuth credentials
        /// </summary>
        public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            using MailMessage msg = new MailMessage();
            SoSendMailResult result = new SoSendMailResult();
            string sender = "";

            result.errorMessage = string.Empty;
            result.result = false;
            // see if we there is a Byte Order Marker on the front of the message body - if so we can't send the message as base 64 encoded
            if (body.StartsWith("\uFEFF", StringComparison.Ordinal))
            {
                // Exactly one leading byte order mark character is removed; this path does not
                // call RemoveBom.
                body = body.Substring(1);
            }

            // populate the message
            msg.From = new MailAddress(fromEmail);

            // add the attachments which will get encoded when the message is created
            if (attachments != null)
            {
                foreach (string file in attachments)
                {
                    // add the file references
                    msg.Attachments.Add(new System.Net.Mail.Attachment(file));
                }
            }

            // strip off any spaces from the recipients - split multiples by either a comma or semi-colon
            char[] delimiters = new char[] { ';', ',' };

            // identify all recipients
            string[] emails = recipients.Split(delimiters);
            // Same split and skip rules as SendMailFromService; a null recipients string throws
            // here, before the try block.
            for (int loop = 0; loop < emails.Length; loop++)
            {
                sender = emails[loop];
                // do not add an empty email
                if (String.Compare(sender, "", true) != 0)
                {
                    // add the email recipient
                    msg.To.Add(new System.Net.Mail.MailAddress(sender));
                }
            }

            // do we have any CC addresses
            if (!string.IsNullOrWhiteSpace(ccRecipients))
            {
                // strip off any spaces from the recipients - split multiples by either a comma or semi-colon
                emails = ccRecipients.Split(delimiters);
                for (int loop = 0; loop < emails.Length; loop++)
                {
                    sender = emails[loop];
                    // do not add an empty email
                    if (String.Compare(sender, "", true) != 0)
                    {
                        // add the email recipient
                        msg.CC.Add(new System.Net.Mail.MailAddress(sender));
                    }
                }
            }

            // do we have any BCC addresses
            if (!string.IsNullOrWhiteSpace(bccRecipients))
            {
                // strip off any spaces from the recipients - split multiples by either a comma or semi-colon
                emails = bccRecipients.Split(delimiters);
                for (int loop = 0; loop < emails.Length; loop++)
                {
                    sender = emails[loop];
                    // do not add an empty email
                    if (String.Compare(sender, "", true) != 0)
                    {
                        // add the email recipient
                        msg.Bcc.Add(new System.Net.Mail.MailAddress(sender));
                    }
                }
            }

            // set the values
            msg.Subject = subject;
            msg.Body = body;
            // indicate that all mails will be in HTML
            msg.IsBodyHtml = true;

            // create the mime message from the `msg`
            MimeMessage simple = MimeMessage.CreateFromMailMessage(msg);

            // initialize the Message with the raw Msg by UTF-8 encoding it and converting it to Base64
            Google.Apis.Gmail.v1.Data.Message toSend = new Google.Apis.Gmail.v1.Data.Message
            {
                Raw = FixString(simple.ToString())
            };
            // The browser consent step below may wait up to the full timeout before a null
            // credential turns into "Unauthorized user".
            try
            {
                // request the credentials, giving the user 60 seconds to respond
                var secrets = await GetCredential(this.clientSecrets, this.scopes, TimeSpan.FromSeconds(60)).ConfigureAwait(false);

                // ensure that we have valid credentials
                if (secrets == null)
                {
                    // raise an exception
                    throw new Exception("Unauthorized user");
                }

                // declare the initializer for the Gmail service account 
                Google.Apis.Services.BaseClientService.Initializer initializer = new Google.Apis.Services.BaseClientService.Initializer();
                // ensure that the service uses our credential
                initializer.HttpClientInitializer = secrets;
                // set the name of our application
                initializer.ApplicationName = this.applicationNameValue;
                // create our Gmail service account
                BaseClientService service = new GmailService(initializer);
                // create our request
                Google.Apis.Gmail.v1.UsersResource.MessagesResource.SendRequest request = ((GmailService)service).Users.Messages.Send(toSend, "me");
                // send the message
                Google.Apis.Gmail.v1.Data.Message response = request.Execute();

                // check the labels of the response
                string strResponse = string.Empty;
                // Same label rules as the service account path; an empty list means not sent and
                // no error text.
                if (response.LabelIds.Count > 0)
                {
                    // loop through all of the responses
                    foreach (string action in response.LabelIds)
                    {
                        // the label indicates the mail got sent
                        if (action == "SENT")
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            break;
                        }

                        // keep track of the respsonse
                        strResponse += string.Format("{0}\r\n", action);
                    }

                    // didn't work
                    if (result.result == false)
                    {
                        // The joined labels become the error text whenever SENT is absent.
                        result.errorMessage = strResponse;
                        result.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the service account path, any inner exception message is not added here.
                result.errorMessage = ex.Message;
            }

            // return the results
            return result;
        }

        /// <summary>
        /// Ensures that the client ID and secret values are present
        /// </summary>
        public bool ValidateSettings()
        {
            // see if we have both a client ID and secret
            if (!string.IsNullOrWhiteSpace(clientIDValue) && !string.IsNullOrWhiteSpace(clientSecretValue))
            {
                // Only the second constructor or the property setters fill these values; the
                // file-based constructor leaves them empty, so this returns false for it. The
                // sender address is not checked.
                return true;
            }
            return false;
        }

        // Base64 encodes the UTF-8 bytes of the value for the raw message
        private String FixString(String a)
        {
            // Encodes the complete MIME text as UTF-8 and then Base64; for example, "Hi" becomes
            // "SGk=" before the replacements below are applied.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(a))
                .Replace("uroRUfYQ", "/")
                .Replace("avpIsImrwoWJhoghsRieoraSphmwoom", "+")
                .Replace("mtkAspAlluma", string.Empty);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Contains the Client ID for the Created Google Application
        /// </summary>
        public String ClientID
        {
            // Returns the decoded value, not the text that was passed to the setter.
            get { return clientIDValue; }
            set
            {
                // remove any URL encoding from the value
                clientIDValue = HttpUtility.UrlDecode(value);
                // Each setter rebuilds a fresh ClientSecrets from both current values, so
                // clientSecrets stays in step no matter which property is set last.
                var secrets = new ClientSecrets();
                // set the ClientID and ClientSecret
                secrets.ClientId = ClientID;
                secrets.ClientSecret = ClientSecret;
                this.clientSecrets = secrets;
            }
        }

        /// <summary>
        /// Contains the Client Secret for the Created Google Application
        /// </summary>
        public String ClientSecret
        {
            get { return clientSecretValue; }
            set
            {
                // remove any URL encoding from the value
                clientSecretValue = HttpUtility.UrlDecode(value);
                var secrets = new ClientSecrets();
                // set the ClientID and ClientSecret
                secrets.ClientId = ClientID;
                secrets.ClientSecret = ClientSecret;
                this.clientSecrets = secrets;
            }
        }

        /// <summary>
        /// The email address to send from
        /// </summary>
        public String SenderEmail
        {
            get { return senderEmailValue; }
            set
            {
                senderEmailValue = HttpUtility.UrlDecode(value);
            }
        }

        /// <summary>
        /// Set the image handling value
        /// </summary>
        public ImagesEmbedding ImageHandling
        {
            get { return imageHandlingValue; }
            set
            {
                imageHandlingValue = value;
            }
        }

        /// <summary>
        /// Gets and sets the full path and filename of the credentials file
        /// </summary>
        public string CredentialsFile
        {
            // Null when the second constructor was used, since only the first constructor assigns
            // it.
            get { return credentialsFileValue; }
            set
            {
                // The file is read as client secrets unless a service account is used, whose file
                // holds service account JSON; if the file does not exist, the previously loaded
                // clientSecrets is kept unchanged.
                credentialsFileValue = value;

                // see if the credentials file exists
                if (!UseServiceAccount && File.Exists(credentialsFileValue))
                {
                    // read the ClientSecrets file contents 
                    using (var stream = new FileStream(credentialsFileValue, FileMode.Open, FileAccess.Read))
                    {
                        // load the client secrets from the file
                        this.clientSecrets = GoogleClientSecrets.Load(stream).Secrets;
                    }
                }
            }
        }

        /// <summary>
        /// Requests the user's OAuth credentials for the Gmail API
        /// </summary>
        private static async Task<UserCredential> GetCredential(ClientSecrets secrets, string[] scopes, TimeSpan timeout)
        {
            // give the user the timeout to respond to the request else it will be cancelled
            using CancellationTokenSource cancellation = new CancellationTokenSource();
            // The timeout covers the whole browser consent flow; when it elapses, AuthorizeAsync
            // is cancelled and null is returned.
            cancellation.CancelAfter(timeout);
            // give pop-up browser window a folder that exists
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // Tokens are cached under Documents/GmailTokens with the fixed key "user", so later
            // sends reuse the stored token without opening a browser, whichever client ID is in
            // use.
            folder = Path.Combine(folder, "GmailTokens");

            // try our action
            try
            {
                // request the credentials
                var credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                        secrets,
                        scopes,
                        // only one Google API per instance
                        "user",
                        cancellation.Token,
                        new FileDataStore(folder, true),
                        null
                        ).ConfigureAwait(false);

                // return the credentials
                return credential;
            }
            catch (OperationCanceledException)
            {
                // dislay a for fun message
                Console.WriteLine("Cancellation requested; you cancelled the process.");
                // ensure the caller knows that there are problems
                return null;
            }
        }

        /// <summary>
        /// Indicates if the service account should be used instead of the OAuth credentials
        /// </summary>
        public bool UseServiceAccount
        {
            get { return useServiceAccountValue; }
            set
            {
                // Switching this flag after construction changes the route SendMail takes, but it
                // does not load the credentials that the other route needs.
                this.useServiceAccountValue = value;
            }
        }
        #endregion
    }
}
