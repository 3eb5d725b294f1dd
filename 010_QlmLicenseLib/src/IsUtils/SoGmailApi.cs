/*
 * Sends HTML e-mail through the Gmail API. It builds a System.Net.Mail message, converts it to a
 * MimeKit message and posts the base64url text as the Raw field of a Gmail Message. Credentials
 * come either from a JSON file or from strings given to the second constructor and the properties,
 * and the useServiceAccount flag decides how they are used. With a service account, a JWT
 * credential acts as SenderEmail; otherwise the browser OAuth flow runs with a token cache on
 * disk. Both paths report through SoSendMailResult and count a send as successful only when the
 * returned message carries the SENT label.
 */
using MimeKit;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.IO;
using System.Threading.Tasks;

using Google.Apis.Gmail.v1;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;

namespace IsUtils
{
    //OAuth 클라이언트 ID
    public class SoGmailApi
    {
        public static string GMAIL_API = "";                //전체 구글 API

        public static string GMAIL_API_CLIENT_ID = "";      //구글 API용 Client ID
        public static string GMAIL_API_CLIENT_SECRET = "";  //Client Secret

        public static string GMAIL_API_SENDER_EMAIL = "";   //보내는 사람
        public static string GMAIL_API_IMAGE_HANLDING = ""; //img태그에서 그림파일 처리
        public static string GMAIL_API_USE_SERVICE_ACCOUNT = ""; //서비스계정의 경우는 설정값 저장하지 않음

        private string credentialsFile;
        private bool useServiceAccount;
        private Google.Apis.Auth.OAuth2.ClientSecrets cs;   //서비스용 Client ID/Client Secret
        /// <summary>
        /// Holds ClientEmail and PrivateKey for the service-account path; stays null if no key file
        /// was loaded. SendMailFromService then fails inside its try and returns the exception text
        /// rather than throwing.
        /// </summary>
        private GmailCredentials gmailCredentials;

        /// <summary>
        /// Requests only the Gmail send permission, both for the service-account token and for the
        /// OAuth consent.
        /// </summary>
        private string[] _Scope = { Google.Apis.Gmail.v1.GmailService.Scope.GmailSend };
        /// <summary>
        /// Passed as ApplicationName to every GmailService created here.
        /// </summary>
        private string USER_NAME = "SalesOne";
        private string _ClientID = "";
        private string _ClientSecret = "";
        private string _Senderemail = "";
        private ImagesEmbedding _ImageHandling = ImagesEmbedding.InlineContentId;

        /// <summary>
        /// Loads credentials from the file only if it exists; otherwise neither gmailCredentials
        /// nor cs is set. _ClientID, _ClientSecret and _Senderemail stay empty, so ValidateSettings
        /// returns false for an instance built this way.
        /// </summary>
        public SoGmailApi(string credentialsFile, bool useServiceAccount)
        {
            this.credentialsFile = credentialsFile;
            this.useServiceAccount = useServiceAccount;

            if (File.Exists(credentialsFile))
            {
                if (useServiceAccount == true)
                {
                    using (StreamReader sr = new StreamReader(credentialsFile))
                    {
                        string gmailCredentialsJson = sr.ReadToEnd();
                        gmailCredentials = JsonConvert.DeserializeObject<GmailCredentials>(gmailCredentialsJson);
                    }
                }
                else
                {
                    using (var stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
                    {
                        // GoogleClientSecrets.Load reads a client-secrets JSON and keeps only its
                        // ID/secret pair.
                        cs = Google.Apis.Auth.OAuth2.GoogleClientSecrets.Load(stream).Secrets;
                    }
                }
            }
        }

        //계정의 Client ID/Client Secret 관련 정보로 초기화 하는 생성자
        //서비스계정
        public SoGmailApi(string clientID, string clientSecret, string senderAddress, bool useServiceAccount, ImagesEmbedding imageHandling)
        {
            this.useServiceAccount = useServiceAccount;
            // Trim throws NullReferenceException when any of the three strings is null.
            _ClientID = clientID.Trim();
            _ClientSecret = clientSecret.Trim();
            _Senderemail = senderAddress.Trim();
            _ImageHandling = imageHandling;

            // For a service account, the ID is its e-mail and the secret its private key: the
            // ClientEmail and PrivateKey that SendMailFromService needs.
            if (useServiceAccount == true)
            {
                gmailCredentials = new GmailCredentials();
                gmailCredentials.ClientEmail = _ClientID;
                gmailCredentials.PrivateKey = _ClientSecret;
            }

            // The OAuth secrets are built in both modes, so turning UseServiceAccount off later
            // still leaves usable values in cs.
            Google.Apis.Auth.OAuth2.ClientSecrets cs = new Google.Apis.Auth.OAuth2.ClientSecrets();
            cs.ClientId = _ClientID;
            cs.ClientSecret = _ClientSecret;
            this.cs = cs;
        }

        //노출되는 SendMail 함수는 버전에 따라 아래의 함수를 직접 호출하도록 만듦
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            // The OAuth path blocks on its task. Failures raised before its try block, such as a
            // malformed address, arrive wrapped in an AggregateException. The service path throws
            // the same errors directly.
            if (useServiceAccount == true)
                return SendMailFromService(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments);
            else return SendMailOAuth(fromEmail, recipients, ccRecipients, bccRecipients, subject, body, attachments).Result;
        }

        public static string RemoveBom(string body)
        {
            //BOM 제거
            byte[] data = System.Text.Encoding.UTF8.GetBytes(body);
            byte[] bom = System.Text.Encoding.UTF8.GetPreamble();

            if (data.Length >= bom.Length && data[0] == bom[0] && data[1] == bom[1] && data[2] == bom[2])
                body = System.Text.Encoding.UTF8.GetString(data, 3, data.Length - 3);

            return body;
        }

        public SoSendMailResult SendMailFromService(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            SoSendMailResult res = new SoSendMailResult();

            // The result starts as a failure and is switched to success only when the SENT label
            // is found.
            res.errorMessage = string.Empty;
            res.result = false;

            //첨부파일이 있는경우 base64 인코딩과 동일하게 맞춰주어야 함
            //글씨체 등을 참조하기 위해 html에서 맨 처음 글자는 바이트 오더마크(3byte, 0xEFBBBF)가 추가됨
            body = RemoveBom(body);

            using System.Net.Mail.MailMessage m = new System.Net.Mail.MailMessage();
            m.Body = body;
            // MailAddress throws FormatException for an invalid address. This and the recipient
            // parsing below run outside the try, so such errors reach the caller.
            m.From = new MailAddress(fromEmail);
            m.IsBodyHtml = true;
            m.Subject = subject;

            // Each entry is a file path that Attachment opens straight away. The message and its
            // attachment streams are disposed once the raw text has been built.
            if (attachments != null)
            {
                foreach (string i in attachments)
                    m.Attachments.Add(new Attachment(i));
            }

            string[] arr;
            int jj;

            foreach (string sendto in recipients.Split(';', ','))
            {
                if (sendto != "")
                    m.To.Add(new MailAddress(sendto));
            }

            if (!string.IsNullOrEmpty(ccRecipients))
            {
                arr = ccRecipients.Split(';', ',');
                for (jj = 0; jj < arr.Length; jj++)
                {
                    if (arr[jj] != "")
                        m.CC.Add(new MailAddress(arr[jj]));
                }
            }

            if (!string.IsNullOrEmpty(bccRecipients))
            {
                arr = bccRecipients.Split(';', ',');
                for (jj = 0; jj < arr.Length; jj++)
                {
                    if (arr[jj] != "")
                        m.Bcc.Add(new MailAddress(arr[jj]));
                }
            }

            // MimeKit produces the full RFC 822 text, which the Gmail API expects in base64url
            // form in Raw.
            MimeMessage mime = MimeMessage.CreateFromMailMessage(m);
            Google.Apis.Gmail.v1.Data.Message msg = new Google.Apis.Gmail.v1.Data.Message
            {
                Raw = Base64UrlEncode(mime.ToString())
            };
            m.Dispose();

            try
            {
                // The key's ClientEmail identifies the service account, and User makes it act on
                // behalf of SenderEmail. The mailbox used comes from _Senderemail, not from
                // fromEmail, which only fills the From header.
                var defaultJsonWebToken =
                new Google.Apis.Auth.OAuth2.ServiceAccountCredential.Initializer(
                    gmailCredentials.ClientEmail)
                {
                    Scopes = _Scope,
                    User = _Senderemail
                };
                // FromPrivateKey parses the PEM private key held in gmailCredentials.
                var serviceAccount =
                    new Google.Apis.Auth.OAuth2.ServiceAccountCredential(
                        defaultJsonWebToken.FromPrivateKey(gmailCredentials.PrivateKey));

                // The token is requested up front and synchronously, so an authentication failure
                // is reported as "CONNECT GMAIL ERROR!" before any send is attempted.
                if (serviceAccount.RequestAccessTokenAsync(System.Threading.CancellationToken.None).Result == false)
                    throw new Exception("CONNECT GMAIL ERROR!");  //"커넥션 실패!"

                var initializer = new BaseClientService.Initializer();
                initializer.HttpClientInitializer = serviceAccount;
                initializer.ApplicationName = USER_NAME;

                GmailService gs = new GmailService(initializer);

                // "me" is the user the credential acts as; Execute sends synchronously.
                Google.Apis.Gmail.v1.Data.Message ms = gs.Users.Messages.Send(msg, "me").Execute();
                // Labels other than SENT are collected as "INBOX;UNREAD;" style text. For example,
                // ["UNREAD","SENT"] gives "UNREAD;" and then success with the message cleared. An
                // empty label list leaves a failure with an empty message.
                if (ms.LabelIds.Count > 0)
                {
                    string val = string.Empty;
                    foreach (string v in ms.LabelIds)
                    {
                        if (v == "SENT")
                        {
                            res.errorMessage = string.Empty;
                            res.result = true;
                            break;
                        }
                        else val = val + v + ";";
                    }
                    if (res.result == false)
                    {
                        res.errorMessage = val;
                        res.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure from token, service or send is returned as text instead of being
                // thrown.
                res.errorMessage = ex.ToString();  //G-Mail 전송 실패!
                if (ex.InnerException != null && string.IsNullOrEmpty(ex.InnerException.ToString()) == false)
                    res.errorMessage += ")" + "!<" + ex.InnerException.ToString();
            }

            return res;
        }

        public async Task<SoSendMailResult> SendMailOAuth(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            SoSendMailResult res = new SoSendMailResult();

            res.errorMessage = string.Empty;
            res.result = false;

            //첨부파일이 있는경우 base64 인코딩과 동일하게 맞춰주어야 함
            //글씨체 등을 참조하기 위해 html에서 맨 처음 글자는 바이트 오더마크(3byte, 0xEFBBBF)가 추가됨
            if (body.StartsWith("\ufeff", StringComparison.Ordinal))
                body = body.Substring(1);

            using System.Net.Mail.MailMessage m = new System.Net.Mail.MailMessage();
            m.Body = body;
            m.From = new MailAddress(fromEmail);
            m.IsBodyHtml = true;
            m.Subject = subject;

            if (attachments != null)
            {
                foreach (string i in attachments)
                    m.Attachments.Add(new Attachment(i));
            }

            string[] arr;
            int jj;

            foreach (string sendto in recipients.Split(';', ','))
            {
                if (sendto != "")
                    m.To.Add(new MailAddress(sendto));
            }

            if (!string.IsNullOrEmpty(ccRecipients))
            {
                arr = ccRecipients.Split(';', ',');
                for (jj = 0; jj < arr.Length; jj++)
                {
                    if (arr[jj] != "")
                        m.CC.Add(new MailAddress(arr[jj]));
                }
            }

            if (!string.IsNullOrEmpty(bccRecipients))
            {
                arr = bccRecipients.Split(';', ',');
                for (jj = 0; jj < arr.Length; jj++)
                {
                    if (arr[jj] != "")
                        m.Bcc.Add(new MailAddress(arr[jj]));
                }
            }

            MimeMessage mime = MimeMessage.CreateFromMailMessage(m);
            Google.Apis.Gmail.v1.Data.Message msg = new Google.Apis.Gmail.v1.Data.Message
            {
                Raw = Base64UrlEncode(mime.ToString())
            };
            m.Dispose();

            try
            {
                // 1. 쿠키 파일 생성
                Google.Apis.Auth.OAuth2.UserCredential credential = await AuthorizeAsync(cs, _Scope, TimeSpan.FromSeconds(60)).ConfigureAwait(false);

                if (credential == null)
                    throw new Exception("ALLOW UAC FAIL!");  //"UAC 승인 실패!");

                var initializer = new Google.Apis.Services.BaseClientService.Initializer();
                initializer.HttpClientInitializer = credential;
                initializer.ApplicationName = USER_NAME;

                GmailService gs = new GmailService(initializer);

                // Sends synchronously, even inside this async method.
                Google.Apis.Gmail.v1.Data.Message ms = gs.Users.Messages.Send(msg, "me").Execute();
                if (ms.LabelIds.Count > 0)
                {
                    string val = string.Empty;
                    foreach (string v in ms.LabelIds)
                    {
                        if (v == "SENT")
                        {
                            res.errorMessage = string.Empty;
                            res.result = true;
                            break;
                        }
                        else val = val + v + ";";
                    }
                    if (res.result == false)
                    {
                        res.errorMessage = val;
                        res.result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike the service-account path, the inner exception text is not appended here.
                res.errorMessage = ex.ToString();  //G-Mail 전송 실패!
            }

            return res;
        }

        /// <summary>
        /// Checks only that ID and secret are non-empty. It does not look at the credentials file
        /// or the sender address.
        /// </summary>
        public bool ValidateSettings()
        {
            if (string.IsNullOrEmpty(_ClientID) == true) return false;
            if (string.IsNullOrEmpty(_ClientSecret) == true) return false;

            return true;
        }

        /// <summary>
        /// Standard base64 with '+' changed to '-', '/' changed to '_' and the '=' padding dropped.
        /// For example, "??&gt;" encodes to "Pz8+" and becomes "Pz8-".
        /// </summary>
        private string Base64UrlEncode(string input)
        {
            var inputBytes = System.Text.Encoding.UTF8.GetBytes(input);
            // Special "url-safe" base64 encode. 
            return Convert.ToBase64String(inputBytes)
              .Replace('+', '-')
              .Replace('/', '_')
              .Replace("=", "");
        }
        #region 속성들

        /// <summary>
        /// Rebuilds cs from the trimmed ID and the current secret, replacing any secrets loaded
        /// from a file. gmailCredentials is not touched, so in service-account mode the ClientEmail
        /// set in the constructor stays in use.
        /// </summary>
        public string ClientID { get => _ClientID; set { _ClientID = value.Trim(); 
                    Google.Apis.Auth.OAuth2.ClientSecrets cs = new Google.Apis.Auth.OAuth2.ClientSecrets();
                    cs.ClientId = _ClientID;
                    cs.ClientSecret = _ClientSecret;
                    this.cs = cs; } }
        /// <summary>
        /// Same rebuild as ClientID, keeping the current ID and taking the new trimmed secret.
        /// </summary>
        public string ClientSecret { get => _ClientSecret; set { _ClientSecret = value.Trim(); 
                    Google.Apis.Auth.OAuth2.ClientSecrets cs = new Google.Apis.Auth.OAuth2.ClientSecrets();
                    cs.ClientId = _ClientID;
                    cs.ClientSecret = _ClientSecret;
                    this.cs = cs;
                } }
        /// <summary>
        /// In service-account mode this is the mailbox the credential acts as.
        /// </summary>
        public string SenderEmail { get => _Senderemail; set => _Senderemail = value.Trim(); }
        public ImagesEmbedding ImageHandling { get => _ImageHandling; set => _ImageHandling = value; }
        public string CredentialsFile
        {
            get
            {
                return credentialsFile;
            }

            set
            {
                credentialsFile = value;

                // The file is parsed as a service account key when UseServiceAccount is true, and
                // as OAuth client secrets otherwise. If the file does not exist, the current credentials are kept.
                if (File.Exists(credentialsFile))
                {
                    if (useServiceAccount == true)
                    {
                        using (StreamReader sr = new StreamReader(credentialsFile))
                        {
                            gmailCredentials = JsonConvert.DeserializeObject<GmailCredentials>(sr.ReadToEnd());
                        }
                    }
                    else
                    {
                        using (var stream = new FileStream(credentialsFile, FileMode.Open, FileAccess.Read))
                        {
                            cs = Google.Apis.Auth.OAuth2.GoogleClientSecrets.Load(stream).Secrets;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caches tokens under the key "user" in the ".QlmProgram" folder of the Personal special
        /// folder. The true argument makes FileDataStore use that path as given. Later runs reuse
        /// the stored token without opening a browser, and every instance shares this cache
        /// whatever its client ID.
        /// </summary>
        private static async Task<Google.Apis.Auth.OAuth2.UserCredential> AuthorizeAsync(Google.Apis.Auth.OAuth2.ClientSecrets clientSecret, string[] scope, TimeSpan timeout)
        {
            var cancellationTokenSource = new System.Threading.CancellationTokenSource();
            var path = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            string userDir = Path.Combine(path, ".QlmProgram");

            try
            {
                cancellationTokenSource.CancelAfter(timeout);

                Google.Apis.Auth.OAuth2.UserCredential credential = await Google.Apis.Auth.OAuth2.GoogleWebAuthorizationBroker.AuthorizeAsync(clientSecret, scope,
                    "user", cancellationTokenSource.Token, new Google.Apis.Util.Store.FileDataStore(userDir, true)).ConfigureAwait(false);

                return credential;
            }
            catch (System.OperationCanceledException)
            {
                // Only cancellation is caught here; any other exception goes to SendMailOAuth's
                // catch.
                LogWriter.WriteLogMessage("AuthorizeAsync() >> WEB AUTHORIZE CANCELED!");  //웹 인증이 취소되었습니다.");
                return null;
            }
        }

        /// <summary>
        /// Only flips the flag; credentials already loaded are not re-read. Set it before assigning
        /// CredentialsFile so the file is parsed in the intended format.
        /// </summary>
        public bool UseServiceAccount { get => useServiceAccount; set => useServiceAccount = value; }

        #endregion
    }
}
