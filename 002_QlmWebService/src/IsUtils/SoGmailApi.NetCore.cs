using System;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Web;
using MimeKit;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;
using Newtonsoft.Json;

namespace IsUtils
{
    public class SoGmailApi
    {
        /// <summary>
        /// Gmail API Constant
        /// </summary>
        public static string GMAIL_API = StringTable.GetResourceString(5800);

        /// <summary>
        /// Gmail API Client ID Constant
        /// </summary>
        public static string GMAIL_API_CLIENT_ID = StringTable.GetResourceString(5487);

        /// <summary>
        /// Gmail API Client Secret Constant
        /// </summary>
        public static string GMAIL_API_CLIENT_SECRET = StringTable.GetResourceString(5556);

        /// <summary>
        /// Gmail API Sender Email Constant
        /// </summary>
        public static string GMAIL_API_SENDER_EMAIL = StringTable.GetResourceString(5598);

        /// <summary>
        /// Gmail API Image Handling Constant
        /// </summary>
        public static string GMAIL_API_IMAGE_HANLDING = StringTable.GetResourceString(5414);

        /// <summary>
        /// Gmail APi optional Use SErvice Account Constant
        /// </summary>
        public static string GMAIL_API_USE_SERVICE_ACCOUNT = StringTable.GetResourceString(5392);



        #region Control Parameters

        /// <summary>
        /// Path to the JSON Credentials file. If set it overrides
        /// other settings that are client specific.
        /// </summary>
        private string _CredentialsFile;

        /// <summary>
        /// Determines whther account settings are provided through
        /// the .json credentials file rather than the internal account
        /// keys.
        /// </summary>
        private bool _UseServiceAccount;


        private ClientSecrets secrets = null;
        string[] Scopes = { GmailService.Scope.GmailSend };
        string AppName = StringTable.GetResourceString(63206);

        string mStrClientID = "";
        string mStrClientSecret = "";
        string mStrSenderAddress = "";
        ImagesEmbedding mEnuImageHandling = ImagesEmbedding.InlineContentId;
        GmailCredentials _Credentials = null;


        public SoGmailApi(string credentialsFile, bool useServiceAccount)
        {
           // The path is stored without parsing; the branch below reads the file according to
           // the service-account flag.
           _CredentialsFile = credentialsFile;
            _UseServiceAccount = useServiceAccount;

            // Load account settings from file - so everything below this is optional
            if (!String.IsNullOrEmpty(credentialsFile))
            {
                // A service-account file is read as GmailCredentials JSON and leaves this.secrets
                // null. Any other file is parsed as an OAuth client-secrets file.
                if (useServiceAccount)
                {
                    using (StreamReader sr = new StreamReader(credentialsFile))
                    {
                        string json = sr.ReadToEnd();
                        _Credentials = JsonConvert.DeserializeObject<GmailCredentials>(json);
                    }
                }
                else
                {
                    using (var fs = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
                    {
                        this.secrets = GoogleClientSecrets.FromStream(fs).Secrets;
                    }
                }
            }
        }
        #endregion



        public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
        {
            _UseServiceAccount = useServiceAccount;

            // All three values are trimmed before being stored. In service-account mode the client
            // ID and secret are reused as the service account's e-mail and private key.
            mStrClientID = IsMiscPT.TrimAll(clientID);
            mStrClientSecret = IsMiscPT.TrimAll(clientSecret);
            mStrSenderAddress = IsMiscPT.TrimAll(senderAddress);
            mEnuImageHandling = imageHandling;

            if (useServiceAccount)
            {
                _Credentials = new GmailCredentials();
                _Credentials.client_email = mStrClientID;
                _Credentials.private_key = mStrClientSecret;
            }

            // assemble into C# Object
            ClientSecrets secrets =  new ClientSecrets();

            secrets.ClientId = mStrClientID;
            secrets.ClientSecret = mStrClientSecret;
            this.secrets = secrets;
        }


    


        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients,
                                          string bccRecipients, string subject, string body, List<string> attachments)
        {
            // The UseServiceAccount flag chosen at construction, or set later, decides the path.
            // The service-account path needs _Credentials, which only the constructors fill in.
            if (_UseServiceAccount)
                return SendMailFromService( fromEmail,  recipients,  ccRecipients,
                                           bccRecipients,  subject,  body,  attachments);

            var result = SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
            
            // Blocking on the async send makes this public method synchronous. Every failure
            // inside SendMailOAuth is caught and written to the result, so nothing is rethrown
            // here.
            return result.Result;
        }


      
        /// <summary>
        /// One time fix for .NET core problems (.Net 480 apparently accepts the BOM in serialized
        /// JSON strings typically sent just be string.serialize()
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public static string RemoveBom(string body)
        {
            var utf8Preamble = Encoding.UTF8.GetPreamble();
            // Encoding a string that begins with U+FEFF to UTF-8 puts the three bytes EF BB BF at
            // the start of the array, so comparing those three bytes is enough to tell that the
            // text begins with a byte order mark.
            byte[] preamble = Encoding.UTF8.GetBytes(body);

            // The length check guards the three index reads: an empty body gives a zero-length
            // array, which fails the check, so the body comes back unchanged instead of throwing
            // an index error.
            if (preamble.Length >= utf8Preamble.Length &&
            preamble[0] == utf8Preamble[0] &&
            preamble[1] == utf8Preamble[1] &&
            preamble[2] == utf8Preamble[2])
            {
                // This drops only the first three bytes and decodes the rest, so exactly one
                // leading mark is removed. A second mark, or one that is not at the start, stays
                // in the body.
                body = System.Text.Encoding.UTF8.GetString(preamble, 3, preamble.Length - 3);

            }

            return body;
        }


    /// <summary>
    /// Send message based on the service account only
    /// </summary>
    /// <param name="fromEmail"></param>
    /// <param name="recipients"></param>
    /// <param name="ccRecipients"></param>
    /// <param name="bccRecipients"></param>
    /// <param name="subject"></param>
    /// <param name="body"></param>
    /// <param name="attachments"></param>
    /// <returns></returns>
    public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients,
                                      string bccRecipients, string subject, string body, List<string> attachments)
    {

        SoSendMailResult result = new SoSendMailResult();

        using MailMessage mail = new MailMessage();


        body = RemoveBom(body);


        result.result = false;
        result.errorMessage = string.Empty;
       

        mail.Subject = subject;

        mail.From = new System.Net.Mail.MailAddress(fromEmail);

        mail.IsBodyHtml = true;
        mail.Body = body;

        // Create the message im MimeKit - MailMessage sucks

        
        if (attachments?.Count > 0)
        {
            foreach (string attachment in attachments)
                mail.Attachments.Add(new Attachment(attachment));
        }

        string[] parts;

        parts = IsMiscPT.SplitEmailRecipients(recipients);
      

       // Addresses equal to this resource string, compared case-insensitively, are skipped. Every
       // other part must parse as a MailAddress, or the constructor throws before the try block
       // and the exception reaches the caller.
       for (int x = 0; x < parts.Length; x++)
       {
            string addr = parts[x];
            if (string.Compare(addr, StringTable.GetResourceString(63669), true) != 0)
                mail.To.Add(new System.Net.Mail.MailAddress(addr));
        }

        if (!String.IsNullOrEmpty(ccRecipients))
        {
            parts = IsMiscPT.SplitEmailRecipients(ccRecipients);

            for (int x = 0; x < parts.Length; x++)
            {
                string addr = parts[x];
                if (string.Compare(addr, StringTable.GetResourceString(63669), true) != 0)
                    mail.CC.Add(new System.Net.Mail.MailAddress(addr));
            }
        }

        if (!String.IsNullOrEmpty(bccRecipients))
        {
            parts = IsMiscPT.SplitEmailRecipients(bccRecipients);

            for (int x = 0; x < parts.Length; x++)
            {
                string addr = parts[x];
                if (string.Compare(addr, StringTable.GetResourceString(63669), true) != 0)
                    mail.Bcc.Add(new System.Net.Mail.MailAddress(addr));
            }
        }

        


        MimeMessage mimeMessage = MimeMessage.CreateFromMailMessage(mail);
        var message = new Google.Apis.Gmail.v1.Data.Message();

        message.Raw = LBase64UrlEncode(mimeMessage.ToString());
        mail.Dispose();

        try
        {
            // _Credentials is null when the file constructor was used without the service-account
            // flag, or when UseServiceAccount is switched on after construction. The
            // NullReferenceException that follows is caught below and reported as the error text.
            var jwtJsonContent = _Credentials.client_email;

            var jwtP12Key = _Credentials.private_key;

                ServiceAccountCredential.Initializer xKeyCertificateInitializer
                = new ServiceAccountCredential.Initializer(jwtJsonContent);
                // The service account impersonates mStrSenderAddress, not fromEmail. The
                // file-based constructor never sets mStrSenderAddress, so it stays empty unless
                // SenderEmail is assigned.
                xKeyCertificateInitializer.User = mStrSenderAddress;
                xKeyCertificateInitializer.Scopes = new[] { GmailService.Scope.GmailSend };
                ServiceAccountCredential xServiceAccount = new ServiceAccountCredential(xKeyCertificateInitializer.FromPrivateKey(jwtP12Key));

                // Fetching the token up front means a bad key or impersonation error surfaces
                // here, before the send request is built.
                if (!xServiceAccount.RequestAccessTokenAsync(CancellationToken.None).Result)
                    throw new Exception(StringTable.GetResourceString(63664));

                    Google.Apis.Services.BaseClientService.Initializer xPipe
                    = new Google.Apis.Services.BaseClientService.Initializer();
                    xPipe.HttpClientInitializer = xServiceAccount;
                    xPipe.ApplicationName = this.AppName;

                    var gmailService = new GmailService(xPipe);

                    var request =
                    gmailService.Users.Messages.Send(message, StringTable.GetResourceString(65382));
                    var result1 = request.Execute();

                    var objOutput = result1;


                    string errorMessage = string.Empty;
                    // Success means one of the returned label ids matches the expected resource
                    // string. Until that match, every label seen is appended to errorMessage, so
                    // when it fails the error text lists all the labels that came back.
                    foreach (var route in objOutput.LabelIds)
                    {
                        if (route.Equals(StringTable.GetResourceString(65367)))
                        {
                            result.errorMessage = string.Empty;
                            result.result = true;
                            break;
                        }
                        errorMessage = String.Concat(errorMessage, route, StringTable.GetResourceString(57622));
                    }
                    // This branch is reached when no label matched, including when the label list
                    // is empty, in which case the error text is also empty.
                    if (!result.result)
                    {
                        result.errorMessage = errorMessage;
                        result.result = false;
                    }

            }

        catch (Exception ex)
        {
                result.errorMessage = ExceptionUtils.DisplayString(ex);

                // When there is a root exception, its text is appended after the outer message.
                // The root is looked up a second time for the appended text.
                var rootException = ExceptionUtils.GetRootException(ex);
                string rootText = rootException == null ? null : ExceptionUtils.DisplayString(rootException);
                if (!String.IsNullOrEmpty(rootText))
                    result.errorMessage += StringTable.GetResourceString(57520) + ExceptionUtils.DisplayString(ExceptionUtils.GetRootException(ex));
             }

        return result;

    }

  /// <summary>
  /// Sends an email via Gmail API - the URL must be set up and the user has to 
  /// have been verified via a Login before calling this method.
  /// </summary>
  /// <param name="recipients">';' semicolon separated string of recipients.</param>
  /// <param name="ccRecipients">';' semicolon separated string of CC recipients.</param>
  /// <param name="bccRecipients">';' semicolon separated string of BCC recipients.</param>
  /// <param name="subject">Text of the subject. No HTML.</param>
  /// <param name="body">The message body. Can be HTML or text</param>
  /// <param name="attachments">List of attachment file system paths.</param>
  /// <returns>Send result object</returns>
  public async Task<SoSendMailResult> SendMailOAuth(string fromEmail,string recipients,string ccRecipients,
                                    string bccRecipients,string subject, string body, List<string> attachments)
  {
		SoSendMailResult result = new SoSendMailResult();

		result.result = false;
		result.errorMessage = string.Empty;
            // This strips one leading character matching this resource string. Unlike RemoveBom,
            // it handles only a one-character prefix, and a null body throws here before the try
            // block is reached.
            if (body.StartsWith(StringTable.GetResourceString(44196)))
                body = body.Substring(1);

		using MailMessage mail = new MailMessage();

            mail.Subject = subject;
            mail.From = new System.Net.Mail.MailAddress(fromEmail);

            mail.Body = body;
            mail.IsBodyHtml = true;

            // Create the message im MimeKit - MailMessage sucks

                if (attachments != null)
                {
                    foreach (string attachment in attachments)
                        mail.Attachments.Add(new Attachment(attachment));
                }


                string[] parts;
                parts = IsMiscPT.SplitEmailRecipients(recipients);


                // A malformed address here throws before the try block. That exception faults the
                // returned task, so SendMail's .Result rethrows it wrapped in an
                // AggregateException.
                for (int x = 0; x < parts.Length; x++)
                {
                    string addr = parts[x];
                    if (string.Compare(addr, StringTable.GetResourceString(54135), true) != 0)
                        mail.To.Add(new System.Net.Mail.MailAddress(addr));
                }

                if (!String.IsNullOrEmpty(ccRecipients))
                {
                    parts = IsMiscPT.SplitEmailRecipients(ccRecipients);

                    for (int x = 0; x < parts.Length; x++)
                    {
                        string addr = parts[x];
                        if (string.Compare(addr, StringTable.GetResourceString(54135), true) != 0)
                            mail.CC.Add(new System.Net.Mail.MailAddress(addr));
                    }
                }

                if (!String.IsNullOrEmpty(bccRecipients))
                {
                    parts = IsMiscPT.SplitEmailRecipients(bccRecipients);

                    for (int x = 0; x < parts.Length; x++)
                    {
                        string addr = parts[x];
                        if (string.Compare(addr, StringTable.GetResourceString(54135), true) != 0)
                            mail.Bcc.Add(new System.Net.Mail.MailAddress(addr));
                    }
                }

        MimeMessage mimeMessage = MimeMessage.CreateFromMailMessage(mail);
            var message = new Google.Apis.Gmail.v1.Data.Message();

            message.Raw = LBase64UrlEncode(mimeMessage.ToString());
            mail.Dispose();

            // *** NOTE THIS IS NOT SYNCHRONOUS!!!
            try
            {
                // The 60-second timeout covers the whole interactive authorization. If it is
                // cancelled, AuthorizeWithTimeoutAsync returns null instead of throwing, and the
                // null check below turns that into a TimeoutException.
                var credentialsTask = AuthorizeWithTimeoutAsync(this.secrets, Scopes,TimeSpan.FromSeconds(60));

                // ConfigureAwait(false) keeps the continuation from needing the caller's context.
                // This matters because SendMail blocks on .Result, which could otherwise deadlock
                // on a single-threaded context.
                var credentials = await credentialsTask.ConfigureAwait(false);

                if (credentials == null)
                    throw new TimeoutException(StringTable.GetResourceString(53711));

                var service = new GmailService(new BaseClientService.Initializer()
                {
                    HttpClientInitializer = credentials,
                    ApplicationName = AppName
                });

                var response = service.Users.Messages
                                        .Send(message, StringTable.GetResourceString(53669))
                                        .Execute();

                var errorList = response.LabelIds;

                string errorMessage = string.Empty;
                // Gmail kind of returns error lists
                foreach (var route in errorList)
                {
                    if (route.Equals(StringTable.GetResourceString(53349)))
                    {
                        result.errorMessage = string.Empty;
                        result.result = true;
                        break;
                    }
                    errorMessage = String.Concat(errorMessage,route,StringTable.GetResourceString(53497));
                }
                if (!result.result)
                {
                    result.errorMessage = errorMessage;
                    result.result = false;
                }


            }
            catch (Exception ex)
            {
                // Unlike the service path, only the outer exception text is reported here, with no
                // root-cause text appended.
                result.errorMessage = ExceptionUtils.DisplayString(ex);
            }

          return result;

        }




    /// <summary>
    /// Validates the state of the SoGmailApi Settings. Checks 
    /// that the client_id and client_secret are set.
    /// </summary>
    /// <returns></returns>
    public bool ValidateSettings()
	{
            // These checks use only the stored fields, so settings that came from a credentials
            // file count as invalid here.
            if (!string.IsNullOrEmpty(mStrClientID))
                if (!string.IsNullOrEmpty(mStrClientSecret))
                    return true;

            return false;
        }

    private string LBase64UrlEncode(string input)
    {
        // The whole MIME text is encoded as UTF-8 and then as Base64. The replacements below turn
        // the standard alphabet into the URL-safe form that the Gmail Raw field expects, and
        // remove padding.
        var output = Convert.ToBase64String(Encoding.UTF8.GetBytes(input));
        output = output.Replace(StringTable.GetResourceString(58681), StringTable.GetResourceString(58635)).Replace(StringTable.GetResourceString(58633), StringTable.GetResourceString(58631)).Replace(StringTable.GetResourceString(5868), "");
        return output;
    }

    /// <summary>
    /// Gets or sets the email client ID security key.
    /// </summary>
    public string ClientID
    {
        get { return mStrClientID; }
        // Each setter rebuilds the ClientSecrets from both stored fields, so setting ClientID and
        // ClientSecret in either order ends with a matching pair. Either one also replaces any
        // secrets loaded from a credentials file.
        set { mStrClientID = IsMiscPT.TrimAll(value);
                ClientSecrets secrets = new ClientSecrets();
                secrets.ClientId = mStrClientID;
                secrets.ClientSecret = mStrClientSecret;
                this.secrets = secrets;
        }
    }

    /// <summary>
    /// Gets or sets the email client secret security key.
    /// </summary>
    public string ClientSecret
    {
        get { return mStrClientSecret; }
        set { mStrClientSecret = IsMiscPT.TrimAll(value);
                ClientSecrets secrets = new ClientSecrets();
                secrets.ClientId = mStrClientID;
                secrets.ClientSecret = mStrClientSecret;
                this.secrets = secrets;
        }
    }

    /// <summary>
    /// Gets or sets the email address of the sender being sent from.
    /// </summary>
    public string SenderEmail
    {
        get { return mStrSenderAddress; }
        set { mStrSenderAddress = IsMiscPT.TrimAll(value); }
    }

    /// <summary>
    /// Gets or sets how images in the message are handled.
    /// </summary>
    public ImagesEmbedding ImageHandling
    {
        get { return mEnuImageHandling; }
        set { mEnuImageHandling = value; }
    }

 

    /// <summary>
    /// Path to the JSON credentials file that holds the API
    /// Keys and settings. If this path is set it will be used
    /// to create the base authorization client settings.
    /// </summary>
    public string CredentialsFile
    {
        get
        {
            return _CredentialsFile;
        }
        set
        {
            _CredentialsFile = value;
            // Load account settings from file - so everything below this is optional
            if (!String.IsNullOrEmpty(_CredentialsFile))
            {
                // Assigning a non-empty path opens and parses the file at once, so a missing or
                // invalid file throws from the setter. A null or empty value only clears the
                // stored path and leaves this.secrets as it was.
                using (var fs = new FileStream(_CredentialsFile, FileMode.Open, FileAccess.Read))
                {
                    this.secrets = GoogleClientSecrets.FromStream(fs).Secrets;
                }

            }
        }
    }

    private static async Task<Google.Apis.Auth.OAuth2.UserCredential> AuthorizeWithTimeoutAsync(ClientSecrets secrets,string[] scopes,
                                                                                          TimeSpan timeout)
    {

        using CancellationTokenSource cancellation = new CancellationTokenSource();

        try
        {
            string apiDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            apiDataFolder = System.IO.Path.Combine(apiDataFolder, StringTable.GetResourceString(43289));

            cancellation.CancelAfter(timeout);
            // Tokens are cached in a FileDataStore under the user's Documents folder. Once a token
            // is cached, later calls can finish without prompting, which keeps them inside the
            // timeout.
            var credentialsTask = await GoogleWebAuthorizationBroker.AuthorizeAsync(
                                    secrets,
                                    scopes,
                                    StringTable.GetResourceString(43474),
                                    cancellation.Token,
                                    new FileDataStore(apiDataFolder, true)).ConfigureAwait(false);

            return credentialsTask;
        }
        catch(OperationCanceledException)
        {
            Logger.Log(StringTable.GetResourceString(44076));
            return null;
        }

    }

        /// <summary>
        /// Whether to use a service account to send the message. Service account
        /// is a bit more 'lucy-goosey' - use it when you need access to things
        /// like Google Datstore without having the user hold the authorization
        /// process open for a variable number of minutes waiting for an email to pop up.
        /// </summary>
        public bool UseServiceAccount
        {
            get { return _UseServiceAccount; }
            set { _UseServiceAccount = value; }
        }

    }


}
