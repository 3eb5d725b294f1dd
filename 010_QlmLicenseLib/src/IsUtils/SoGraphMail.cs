/*
 * Sends HTML email through the Microsoft Graph sendMail endpoint with an app-only token obtained
 * from a client ID, tenant ID and client secret. The public SendMail overloads take recipients as
 * delimited strings or as lists and block on SendMailAsync. SendMailAsync checks the credentials,
 * can run inline-image embedding on the body, and builds a Graph Message with recipients and file
 * attachments. It then gets a token through MSAL and posts the message through a retry loop that
 * waits out throttling and unavailability responses, following Retry-After up to a cap. Most
 * failures are caught and reported in the returned SoSendMailResult, and each send overwrites the
 * instance's sender field with the from address.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;

using Microsoft.Graph;
using Microsoft.Identity.Client;


using HtmlAgilityPack;



namespace IsUtils
{
    public class SoGraphMail
    {
        public static string MICROSOFT_GRAPH_API = "https://graph.microsoft.com/v1.0";
        public static string MICROSOFT_GRAPH_API_CLIENT_ID = "";
        public static string MICROSOFT_GRAPH_API_TENANT_ID = "";
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = "";
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = "";
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = "attachments";

        /// <summary>
        /// Together these bound the send loop: at most five posts in total, and no single wait
        /// longer than a minute even when the server asks for more.
        /// </summary>
        const int MaxRetryAttempts = 5;
        static readonly TimeSpan MaxRetryDelay = TimeSpan.FromSeconds(60);
        /// <summary>
        /// Only 429 (too many requests), 503 (service unavailable) and 504 (gateway timeout) lead
        /// to another attempt; any other Graph status is rethrown at once.
        /// </summary>
        static bool IsRetryableStatusCode(int statusCode)
        {
            switch (statusCode)
            {
                case 429:
                case 503:
                case 504:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Picks the wait before the next post. A positive Retry-After delta comes first, then a
        /// Retry-After date still in the future, then backoff of 2^(attempt-1) seconds, and every
        /// result passes through ClampRetryDelay. With no header, attempt 1 waits 1 s and attempt 3
        /// waits 4 s; a Retry-After of 120 seconds is cut to 60 s.
        /// </summary>
        static TimeSpan GetRetryDelay(HttpResponseHeaders headers, int attempt)
        {
            var retryAfter = headers?.RetryAfter;
            if (retryAfter != null)
            {
                TimeSpan? delta = retryAfter.Delta;
                if (delta.HasValue && delta.GetValueOrDefault() > TimeSpan.Zero)
                    return ClampRetryDelay(retryAfter.Delta.Value);
                DateTimeOffset? date = retryAfter.Date;
                if (date.HasValue)
                {
                    // The date is compared with the local clock; a date already past falls through
                    // to the backoff instead of giving a zero or negative wait.
                    var delay = retryAfter.Date.Value - DateTimeOffset.Now;
                    if (delay > TimeSpan.Zero)
                        return ClampRetryDelay(delay);
                }
            }
            return ClampRetryDelay(TimeSpan.FromSeconds(Math.Pow(2.0, attempt - 1)));
        }

        static TimeSpan ClampRetryDelay(TimeSpan delay)
        {
            return delay <= MaxRetryDelay ? delay : MaxRetryDelay;
        }

        /// <summary>
        /// Leaves every credential empty, so ValidateSettings returns false until the properties
        /// are set.
        /// </summary>
        public SoGraphMail()
        {
        }
        /// <summary>
        /// Stores the values as given without checking them; ValidateSettings can report missing
        /// ones before sending.
        /// </summary>
        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret, string _senderEmail, ImagesEmbedding imageHandling)
        {
            this._ClientID = _clientId;
            this._TenantID = _tenantId;
            this._ClientSecret = _clientSecret;
            this._SenderEmail = _senderEmail;
            this._ImageHandling = imageHandling;
        }

        private string _ClientID = "";
        private string _TenantID = "";
        private string _ClientSecret = "";
        private string _SenderEmail = "";
        /// <summary>
        /// With this default, SendMailAsync runs the HtmlEmbed step on the body unless
        /// ImageHandling is changed.
        /// </summary>
        private ImagesEmbedding _ImageHandling = ImagesEmbedding.InlineContentId;

        /// <summary>
        /// Reports whether all four instance settings are non-empty. SendMailAsync does not call
        /// it: its own guard checks the from address passed in, not the stored sender.
        /// </summary>
        public bool ValidateSettings()
        {
            if (string.IsNullOrEmpty(_ClientID))
                return false;
            if (string.IsNullOrEmpty(_TenantID))
                return false;
            if (string.IsNullOrEmpty(_ClientSecret))
                return false;
            if (string.IsNullOrEmpty(_SenderEmail))
                return false;
            return true;
        }

        /// <summary>
        /// The Client Identifier that is assigned by the Identity Provider (Microsoft Entra ID) when the application is registered
        /// </summary>
        public string ClientID
        {
            get => _ClientID;
            set
            {
                _ClientID = value;
            }
        }
        /// <summary>
        /// The Directory Identifier that represents the tenant in which the user is signing in
        /// </summary>
        public string TenantID
        {
            get => _TenantID;
            set
            {
                _TenantID = value;
            }
        }
        /// <summary>
        /// A secret string that your client application uses to prove its identity when requesting a token
        /// </summary>
        public string ClientSecret
        {
            get => _ClientSecret;
            set
            {
                _ClientSecret = value;
            }
        }
        /// <summary>
        /// The Sender email that from send out mail
        /// </summary>
        public string SenderEmail
        {
            get => _SenderEmail;
            set
            {
                _SenderEmail = value;
            }
        }
        /// <summary>
        /// Options for embedding images into an email in base64 or as a linked image
        /// </summary>
        public ImagesEmbedding ImageHandling
        {
            get => _ImageHandling;
            set
            {
                this._ImageHandling = value;
            }
        }

        /// <summary>
        /// Splits on both ';' and ','. Null or empty input gives null, which later leaves that
        /// recipient field unset. Empty entries, such as from a trailing ';', are dropped.
        /// </summary>
        List<string> SplitEmailAddress(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;

            var ret = str.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ret == null)
                return null;
            if (ret.Length == 0)
                return null;

            var ret2 = ret.ToList();
            var ret3 = ret.ToList();
            // Whitespace-only entries and any entry containing "undisclosed-recipients", in any
            // letter case, are removed, so the result can be an empty list rather than null.
            // "undisclosed-recipients:;" splits into one entry, which is then removed, leaving an
            // empty list. Entries are not trimmed here; ParseRecipients trims them.
            ret3.RemoveAll(t => string.IsNullOrWhiteSpace(t) || t.ToLower().Contains("undisclosed-recipients"));
            return ret3;
        }

        /// <summary>
        /// send a mail for to, cc, bcc and attachments
        /// </summary>
        /// <param name="fromEmail">from email address</param>
        /// <param name="recipients">recipient to address</param>
        /// <param name="ccRecipients">recipient cc address</param>
        /// <param name="bccRecipients">recipient bcc address</param>
        /// <param name="subject">email subject</param>
        /// <param name="body">email body content</param>
        /// <param name="attachments">email attachment file paths</param>
        /// <returns>return a result if execute success. see result and errormessage properties</returns>
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            // A null or empty field becomes a null list and is then handled by the list overload
            // like any other missing field.
            var _recipients = SplitEmailAddress(recipients);
            var _ccRecipients = SplitEmailAddress(ccRecipients);
            var _bccRecipients = SplitEmailAddress(bccRecipients);
            return SendMail(fromEmail, _recipients, _ccRecipients, _bccRecipients, subject, body, attachments);
        }
        /// <summary>
        /// send a mail for to, cc, bcc and attachments
        /// </summary>
        /// <param name="fromEmail">from email address</param>
        /// <param name="toRecipient">recipient to address</param>
        /// <param name="ccRecipient">recipient cc address</param>
        /// <param name="bccRecipient">recipient bcc address</param>
        /// <param name="subject">email subject</param>
        /// <param name="body">email body content</param>
        /// <param name="attachments">email attachment file paths</param>
        /// <returns>return a result if execute success. see result and errormessage properties</returns>
        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            // Blocks the calling thread until the asynchronous send finishes and returns its
            // result object.
            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        /// <summary>
        /// Convert email recipient addresses into Microsoft Graph Recipient objects
        /// </summary>
        /// <param name="recipients">List of email addresses, can include display name (e.g., "John Doe &lt;john@example.com&gt;")</param>
        /// <returns>List of Recipient objects for Graph API</returns>
        private List<Microsoft.Graph.Recipient> ParseRecipients(List<string> recipients)
        {
            if (recipients == null)
                return null;

            var graphRecipients = new List<Microsoft.Graph.Recipient>();

            foreach (var recipientString in recipients)
            {
                string emailAddress;
                string displayName = string.Empty;
                string trimmedRecipient = recipientString.Trim();

                // Check if the recipient string contains a display name (format: "Display Name <email@example.com>")
                int openBracketIndex = trimmedRecipient.IndexOf('<');

                if (openBracketIndex != -1)
                {
                    // Extract email from inside brackets
                    try
                    {
                        displayName = trimmedRecipient.Substring(0, openBracketIndex).Trim();
                        // The address is the text after '<' with the last character dropped, which
                        // relies on '>' ending the trimmed string. "Name <addr>" gives the name
                        // "Name" and the address "addr".
                        emailAddress = trimmedRecipient.Substring(openBracketIndex + 1, trimmedRecipient.Length - openBracketIndex - 2); // Exclude '>'
                    }
                    catch
                    {
                        // Reached when the computed length is negative, as with "x<" (index 1,
                        // length 2-1-2 = -1). The untrimmed original string becomes the address,
                        // and the display name "x" taken before the failure is kept.
                        emailAddress = recipientString;
                    }

                    
                }
                else
                {
                    // Use the full string as email address
                    emailAddress = trimmedRecipient;
                }

                Recipient recipient = new Recipient()
                {
                    EmailAddress = new EmailAddress() { Address = emailAddress }
                };
                // Set display name if available
                if ((!string.IsNullOrEmpty(displayName)))
                {
                    recipient.EmailAddress.Name = displayName;
                }

                graphRecipients.Add(recipient);
            }

            return graphRecipients;
        }


        /// <summary>
        /// Builds and sends one message. Missing credentials and attachment read errors return
        /// early with result false. An image-embedding error is recorded, but the send still goes
        /// ahead, so a successful result can carry a non-empty errorMessage.
        /// </summary>
        async private Task<SoSendMailResult> SendMailAsync(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            
            SoSendMailResult result = new SoSendMailResult()
            {
                errorMessage = string.Empty, result = false
            };

            string token;

            if (string.IsNullOrEmpty(_ClientID) ||
                string.IsNullOrEmpty(_TenantID) ||
                string.IsNullOrEmpty(_ClientSecret) ||
                string.IsNullOrEmpty(fromEmail))
            {
                result.errorMessage = "Required credentials could not be read.";
                return result;
            }


            // The stored sender is replaced by each call's from address, so SenderEmail afterwards
            // shows the last address used.
            _SenderEmail = fromEmail;

            // The .default scope requests the application permissions already granted to the app
            // registration, as the client-credentials flow requires.
            var scopes = new string[] { "https://graph.microsoft.com/.default" };
            MessageAttachmentsCollectionPage handleData = null;

            if (ImageHandling == ImagesEmbedding.InlineContentId)
            {
                // handle images
                try
                {
                    // The helper receives this instance and may rewrite body through ref. The
                    // collection it returns is merged into the attachments later, after the file
                    // attachments.
                    handleData = HtmlEmbed.EmbedHtmlAttachmentImages(this, ref body);
                }
                catch (Exception ex)
                {
                    result.errorMessage = ex.Message;
                }
            }

            // Shallow copies, so the message is built from local lists rather than the caller's
            // own list objects.
            toRecipient = toRecipient != null ? new List<string>(toRecipient) : null;
            ccRecipient = ccRecipient != null ? new List<string>(ccRecipient) : null;
            bccRecipient = bccRecipient != null ? new List<string>(bccRecipient) : null;

            Microsoft.Graph.Message message = new Message();
            message.Subject = subject;
            message.Body = new ItemBody
            {
                ContentType = BodyType.Html,
                Content = body
            };
            // A null list leaves the Graph property null, so that field is omitted; an empty list
            // gives an empty recipient collection.
            message.ToRecipients = ParseRecipients(toRecipient);
            message.CcRecipients = ParseRecipients(ccRecipient);
            message.BccRecipients = ParseRecipients(bccRecipient);

            // Files that do not exist are skipped without any error text. An exception while
            // reading any file stops the send and is reported in the result.
            if (attachments != null)
            {
                try
                {
                    var atts = new MessageAttachmentsCollectionPage();

                    foreach (var sFile in attachments)
                    {
                        if (!System.IO.File.Exists(sFile))
                            continue;

                        var data = System.IO.File.ReadAllBytes(sFile);
                        if (data == null)
                            continue;
                        // attachment
                        atts.Add(new FileAttachment
                        {
                            ODataType = "#microsoft.graph.fileAttachment",
                            Name = System.IO.Path.GetFileName(sFile),
                            ContentBytes = data,
                        });
                    }
                    // This is set even when every path was skipped, giving an empty but non-null
                    // collection that the inline-image merge below appends to.
                    message.Attachments = atts;


                }
                catch (Exception ex)
                {
                    result.errorMessage = $"AddAttachment-List<string> has error. -{ex.Message}";
                    return result;
                }
            }

            // Inline images go after the file attachments. When no file list was given, the
            // helper's collection is used directly as the attachments.
            if (handleData != null)
            {
                if (message.Attachments == null)
                    message.Attachments = handleData;
                else
                    foreach (var inlineAttachment in handleData)
                        message.Attachments.Add(inlineAttachment);
            }

            try
            {
                // A new MSAL confidential client is built on every send, so no acquired token is
                // carried over between calls. The authority is the public-cloud endpoint for the
                // given tenant, with authority validation turned on.
                IConfidentialClientApplication confidentialClientApplication = ConfidentialClientApplicationBuilder
                    .Create(_ClientID)
                    .WithClientSecret(_ClientSecret)
                    .WithAuthority(AzureCloudInstance.AzurePublic, _TenantID, true)
                    .Build();


                var authResult = await confidentialClientApplication.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);

                token = authResult.AccessToken;

                // The handler puts the same captured bearer token on every request the Graph
                // client makes, including each retry.
                var authenticationProvider = new DelegateAuthenticationProvider(
                    (requestMessage) =>
                    {
                        requestMessage.Headers.Authorization = new AuthenticationHeaderValue("bearer", token);
                        return Task.FromResult(0);
                    });

               
                
                var graphClient = new GraphServiceClient(authenticationProvider);

                // Any exception from building the client, the token request or the final failed
                // post lands in the catch below and becomes errorMessage.
                await PostEMailAsyncWithRetries(graphClient, fromEmail, message).ConfigureAwait(false);

                result.result = true;
            }
            catch (Exception ex)
            {
                result.errorMessage = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Posts to the users/{username}/sendMail endpoint. requestRetries counts failures: the
        /// first to fourth retryable failures wait 1, 2, 4 and 8 seconds, or the server's
        /// Retry-After, and the fifth is rethrown, so the message is posted at most five times.
        /// </summary>
        async private Task PostEMailAsyncWithRetries(GraphServiceClient graphClient, string username, Microsoft.Graph.Message message)
        {
            var requestRetries = 0;

            while (true)
            {
                try
                {
                    await graphClient.Users[username].SendMail(message).Request().PostAsync().ConfigureAwait(false);
                    break;
                }
                catch (Microsoft.Graph.ServiceException ex)
                {

                    // The status check comes before the increment, so a non-retryable error throws
                    // without being counted.
                    if (!IsRetryableStatusCode((int)ex.StatusCode) || ++requestRetries >= MaxRetryAttempts)
                        throw;

                    await Task.Delay(GetRetryDelay(ex.ResponseHeaders, requestRetries)).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Turns inline PNG data URIs in the HTML into Graph inline attachments. It returns null
        /// when the body has no img tags, and an empty collection when no img tag has a usable src.
        /// </summary>
        MessageAttachmentsCollectionPage CheckConvertHtmlInlineImage(ref string sBody)
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(sBody);
            HtmlNodeCollection imageNodes = doc.DocumentNode.SelectNodes("//img");
            if (imageNodes == null)
                return null;

            MessageAttachmentsCollectionPage ret = new MessageAttachmentsCollectionPage();

            foreach (var image in imageNodes)
            {
                if (!image.Attributes.Contains("src"))
                    continue;

                var src = image.Attributes["src"].Value;

                // Only the PNG data-URI prefix is removed, along with every '%' and space. Any
                // other src, such as a URL or a JPEG data URI, reaches FromBase64String, which
                // throws FormatException and ends the method with sBody unchanged.
                var base64 = src.Replace("data:image/png;base64,", "");

                base64 = base64.Replace("%", "");
                base64 = base64.Replace(" ", "");
                if (base64 == "")
                    continue;

                // A fresh GUID links the attachment's ContentId to the rewritten src, cid:<guid>,
                // which is how mail clients resolve inline images.
                var cid = Guid.NewGuid();

                var new_src = $"cid:{cid.ToString()}";
                var data = Convert.FromBase64String(base64);

                if (data != null)
                {

                    // attachment
                    ret.Add(new FileAttachment
                    {
                        ODataType = "#microsoft.graph.fileAttachment",
                        Name = "image.png",
                        ContentBytes = data,
                        Size = data.Length,
                        ContentId = cid.ToString(),
                        IsInline = true,
                        ContentType = "image/png",
                    });
                }

                // The src is changed in the parsed document only; the serialized HTML is written
                // back to sBody once, after all images are processed.
                image.Attributes["src"].Value = new_src;
            }

            sBody = doc.DocumentNode.OuterHtml;

            return ret;
        }
    }

}
