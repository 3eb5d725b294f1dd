/*
 * Sends HTML e-mail through the Microsoft Graph sendMail endpoint with an app-only token obtained
 * from a client secret. Both public SendMail overloads block on SendMailWithRetry, which checks
 * the configuration and, when inline handling is selected, turns base64 data-URI images in the
 * body into inline attachments referenced by cid. It then adds file attachments from disk, builds
 * Graph recipients from entries written either as a bare address or as "Name <address>", acquires
 * a token and posts the message. The posting overload retries some failures after a delay and
 * rethrows the rest, while the outer method catches everything and reports success or the error
 * text in a SoSendMailResult. Each send overwrites the stored sender address with the from address
 * it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Identity.Client;
using Google.Apis.Services;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using HtmlAgilityPack;
using System.IO;


namespace IsUtils
{
    public partial class SoGraphMail
    {
        /// <summary>
        /// Base address given to the HttpClient that backs the GraphServiceClient.
        /// </summary>
        public static string MICROSOFT_GRAPH_API = "https://graph.microsoft.com/";

        public static string MICROSOFT_GRAPH_API_CLIENT_ID = "xxxxxx";
        public static string MICROSOFT_GRAPH_API_TENANT_ID = "xxxxxx";
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = "xxxxxx";
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = "xxxxxx";
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = "None";

        private string _clientId = "";
        private string _tenantId = "";
        private string _clientSecret = "";
        private string _senderEmail = "";
        /// <summary>
        /// Defaults to inline content-id handling, so the parameterless constructor extracts
        /// embedded images unless ImageHandling is changed.
        /// </summary>
        private ImagesEmbedding _imageHandling = ImagesEmbedding.InlineContentId;

        /// <summary>
        /// The retry loop makes at most MaxRetries + 1 post attempts, which is 6, with at most 5
        /// waits between them.
        /// </summary>
        private const int MaxRetries = 5;
        /// <summary>
        /// Upper bound applied by ClampDelay.
        /// </summary>
        private static readonly TimeSpan MaxBackoff = TimeSpan.FromSeconds(60);


        public SoGraphMail()
        {
        }

        /// <summary>
        /// Each string argument is trimmed, so passing null throws a NullReferenceException here;
        /// the property setters below follow the same rule.
        /// </summary>
        public SoGraphMail(string _clientId,
            string _tenantId,
            string _clientSecret,
            string _senderEmail,
            ImagesEmbedding imageHandling)
        {
            this._clientId = _clientId.Trim();
            this._tenantId = _tenantId.Trim();
            this._clientSecret = _clientSecret.Trim();
            this._senderEmail = _senderEmail.Trim();
            this._imageHandling = imageHandling;

        }

        /// <summary>
        /// True only when client id, tenant id, secret and sender address are all non-empty;
        /// whitespace-only values were already trimmed to empty by the constructor or setters.
        /// </summary>
        public bool ValidateSettings()
        {
            if (String.IsNullOrEmpty(_clientId) == false)
            {
                if (String.IsNullOrEmpty(_tenantId) == false)
                {
                    if (String.IsNullOrEmpty(_clientSecret) == false)
                    {
                        if (String.IsNullOrEmpty(_senderEmail) == false)
                        {
                            return true;
                        }

                    }

                }

            }



            return false;
        }

        public string ClientID
        {
            get { return this._clientId; }
            set
            {
                this._clientId = value.Trim();
            }
        }

        public string TenantID
        {
            get { return this._tenantId; }
            set
            {
                this._tenantId = value.Trim();
            }
        }

        public string ClientSecret
        {
            get { return this._clientSecret; }
            set
            {
                this._clientSecret = value.Trim();
            }
        }

        public string SenderEmail
        {
            get { return this._senderEmail; }
            set
            {
                this._senderEmail = value.Trim();
            }
        }

        public ImagesEmbedding ImageHandling
        {
            get { return this._imageHandling; }
            set
            {
                this._imageHandling = value;
            }
        }


        private List<string> ParseEmailList(string emailListString)
        {
            if (string.IsNullOrEmpty(emailListString))
            {
                return null;
            }

            // Split the string
            string[] emailAddresses = emailListString.Split(new[] { ';', ',' });
            
            // Remove any empty entries that might result from consecutive separators
            if (emailAddresses != null && emailAddresses.Length > 0)
            {
                List<string> temp_list = emailAddresses.ToList<string>();
                // This filter also drops the empty pieces left by consecutive or trailing
                // separators.
                temp_list = temp_list.FindAll(x => x.Contains("@")); // If email address does not contain @, remove it
                return temp_list;
            }
            // return null if no email address
            return null;

        }


        /// <summary>
        /// Synchronous entry point for separator-delimited recipient strings; it blocks until the
        /// async send finishes.
        /// </summary>
        public SoSendMailResult SendMail(string fromEmail,
            string recipients,
            string ccRecipients,
            string bccRecipients,
            string subject,
            string body,
            List<string> attachments)
        {
            List<string> _recipients = ParseEmailList(recipients);
            List<string> _ccRecipients = ParseEmailList(ccRecipients);
            List<string> _bccRecipients = ParseEmailList(bccRecipients);

            // The async path uses ConfigureAwait(false) throughout, which helps this blocking wait
            // avoid deadlocking on a synchronization context.
            SoSendMailResult r = SendMailWithRetry(fromEmail, _recipients, _ccRecipients, _bccRecipients, subject, body, attachments).GetAwaiter().GetResult();


            return r;

        }

        /// <summary>
        /// List-based overload; the lists go straight to the async method, which filters them
        /// again.
        /// </summary>
        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient,
            List<string> ccRecipient,
            List<string> bccRecipient,
            string subject,
            string body,
            List<string> attachments)
        {
            SoSendMailResult r = SendMailWithRetry(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).GetAwaiter().GetResult();

            return r;

        }

        /// <summary>
        /// A null list gives null, so the matching To, Cc or Bcc property stays unset on the
        /// message.
        /// </summary>
        private List<Microsoft.Graph.Models.Recipient> CreateRecipientList(List<string> emalAddresses)
        {
            if (emalAddresses == null)
            {
                return null;
            }
            List<Microsoft.Graph.Models.Recipient> recipient = new List<Microsoft.Graph.Models.Recipient>();

            foreach (string s in emalAddresses)
            {
                string name = null;
                string email;

                int idx = s.IndexOf('<');
                if (idx != -1)
                {
                    try
                    {
                        name = s.Substring(0, idx).Trim();
                        email = s.Substring(idx + 1, s.TrimEnd().Length - idx - 2).Trim();
                    }
                    catch
                    {
                        // If Substring throws, for example for a lone "<" where the computed
                        // length is -1, the raw entry is used untrimmed as the address.
                        email = s;   // if error using parsing, use orginal email address
                    }

                }
                else
                {
                    // old format : email@company.com
                    name = string.Empty;
                    email = s.Trim();
                }

                Microsoft.Graph.Models.Recipient r = new Microsoft.Graph.Models.Recipient()
                {
                    EmailAddress = new Microsoft.Graph.Models.EmailAddress
                    {
                        Address = email  // If ODATA unknown error, remove Name
                    }
                };

                // The display name is only set when non-empty, so bare addresses are sent without
                // a Name property.
                if (string.IsNullOrEmpty(name) == false)
                {
                    r.EmailAddress.Name = name;
                }

                recipient.Add(r);

            }

            return recipient;

        }

        /// <summary>
        /// Never throws for configuration, attachment or send failures. Each of these ends with
        /// result false and the exception text in errorMessage, and result becomes true only after
        /// the post succeeds.
        /// </summary>
        private async Task<SoSendMailResult> SendMailWithRetry(
            string fromEmail,
            List<string> toRecipient,
            List<string> ccRecipient,
            List<string> bccRecipient,
            string subject,
            string body,
            List<string> attachments)
        {
            string[] scopes = new string[] { "https://graph.microsoft.com/.default" };
            byte[] fileAttachmentContentBytes;
            List<Attachment> newAttachments = null; // For inline image creation only

            SoSendMailResult smr = new SoSendMailResult()
            {
                errorMessage = string.Empty,
                result = false
            };

            string txtReturn = string.Empty;

            // Validation of configuration and sender email

            if (string.IsNullOrEmpty(this._clientId) == true ||
                string.IsNullOrEmpty(this._tenantId) == true ||
                string.IsNullOrEmpty(this._clientSecret) == true ||
                String.IsNullOrEmpty(fromEmail) == true )
            {

                smr.errorMessage = "Microsoft 365 / Azure E-Mail delivery configuration error";

                return smr;
            }

            this._senderEmail = fromEmail;


            // A failure while extracting images only records the message and the send continues,
            // and because the body is reassigned only at the end of CreateInlineImages, it stays
            // as it was.
            if (this._imageHandling == ImagesEmbedding.InlineContentId) 
            {
                try
                {
                    newAttachments = CreateInlineImages(ref body); // Extract images from inline HTML content
                }
                catch (Exception ex)
                {
                    smr.errorMessage = ex.Message;
                }
            }

            // The recipient lists are filtered again here, so entries without '@' are dropped even
            // when the list overload was used.
            toRecipient = ParseEmailList(toRecipient);
            ccRecipient = ParseEmailList(ccRecipient);
            bccRecipient = ParseEmailList(bccRecipient);


            // Construct the message object
            Message emailMessage = new Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body,
                },
                ToRecipients = CreateRecipientList(toRecipient),
                CcRecipients = CreateRecipientList(ccRecipient),
                BccRecipients = CreateRecipientList(bccRecipient)
            };



            // Paths that do not exist are skipped without any error, while an exception while
            // reading any file aborts the whole send before a token is requested.
            if (attachments != null)
            {
                try
                {
                    List<Microsoft.Graph.Models.Attachment> _newAttachments = new List<Attachment>();

                    foreach (string a in attachments)
                    {
                        if (System.IO.File.Exists(a))
                        {
                            fileAttachmentContentBytes = System.IO.File.ReadAllBytes(a);
                            if (fileAttachmentContentBytes != null)
                            {
                                _newAttachments.Add(new FileAttachment() // Add attachment into list
                                {
                                    OdataType = "#microsoft.graph.fileAttachment",
                                    ContentBytes = fileAttachmentContentBytes,
                                    Name = Path.GetFileName(a),

                                });

                            }

                        }


                    }
                    emailMessage.Attachments = _newAttachments;
                }

                catch ( Exception ex)
                {
                    // A read failure stops the send and is reported in the result.
                    smr.errorMessage = "Unable to add attachments. " + ex.Message;
                    return smr;
                }


            }


            // Inline image attachments are appended after the file attachments, and the list is
            // created when there were no file attachments.
            if (newAttachments != null)
            {
                if (emailMessage.Attachments == null)
                {
                    emailMessage.Attachments = new List<Attachment>();
                }
                foreach (FileAttachment a in newAttachments)
                {
                    emailMessage.Attachments.Add(a);

                }
            }

            

            // Create an AuthenticationProvider
            try
            {
                // Client-credentials flow through MSAL; the ".default" scope requests the
                // application permissions already granted to the app in the tenant.
                var app = ConfidentialClientApplicationBuilder
                .Create(this._clientId)
                .WithClientSecret(this._clientSecret)
                .WithAuthority(new Uri("https://login.microsoftonline.com/" + this._tenantId), true)
                .Build();

                // A new confidential client is built on every send, so no token cache is shared
                // between calls.
                var result = await app.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);
                string accessToken = result.AccessToken;

                using HttpClient httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri(MICROSOFT_GRAPH_API);

                // Every Graph request made through this client carries the bearer token acquired
                // above.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken); // Set the bearer token


                var graphClient = new GraphServiceClient(httpClient);

                await SendMailWithRetry(graphClient, this._senderEmail, emailMessage).ConfigureAwait(false);

                smr.result = true;

            }
            catch (Exception ex)
            {
                smr.errorMessage = ex.Message;

            }

            return smr;
        }

        /// <summary>
        /// Posts the message as the given user. After a failed attempt it waits and tries again
        /// only while retryCount is below MaxRetries and IsTransientError accepts the exception.
        /// Otherwise it throws a new Exception holding only the original message.
        /// </summary>
        private async Task SendMailWithRetry(GraphServiceClient _graphClient, string userId, Message message)
        {
            int retryCount = 0;
            while (retryCount <= SoGraphMail.MaxRetries)
            {
                try
                {

                    await _graphClient.Users[userId].SendMail.PostAsync(new Microsoft.Graph.Users.Item.SendMail.SendMailPostRequestBody
                    {
                        Message = message
                    }).ConfigureAwait(false);


                    return;
                }
                catch (Exception ex)
                {
                    if (retryCount < SoGraphMail.MaxRetries && IsTransientError(ex))
                    {
                        retryCount++;
                        // retryCount is incremented before the delay is computed, so the first
                        // wait is calculated with 1.
                        TimeSpan delay = GetSuggestedDelayFromException(ex, retryCount);
                        await Task.Delay(delay).ConfigureAwait(false);
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }

        }

        /// <summary>
        /// HTTP 429 Too Many Requests, 503 Service Unavailable and 504 Gateway Timeout count as
        /// transient.
        /// </summary>
        private static bool IsTransientError(int statusCode)
        {
            return statusCode == 429 || statusCode == 503 || statusCode == 504;
        }

        /// <summary>
        /// Prefers a positive Retry-After delta, then a Retry-After date still in the future, and
        /// otherwise falls back to exponential backoff: retry 1 gives 1 s, 2 gives 2 s, 3 gives 4 s
        /// and 5 gives 16 s. No cap is applied here.
        /// </summary>
        private static TimeSpan GetSuggestedDelay(HttpResponseHeaders headers, int retryCount)
        {
            const double base2 = 2.0; // Exponential base
            RetryConditionHeaderValue retryAfter = headers?.RetryAfter;
            if (retryAfter != null)
            {
                if (retryAfter.Delta.HasValue && retryAfter.Delta.Value > TimeSpan.Zero)
                {
                    return retryAfter.Delta.Value;
                }
                if (retryAfter.Date.HasValue)
                {
                    TimeSpan delta = retryAfter.Date.Value - DateTimeOffset.UtcNow;
                    if (delta > TimeSpan.Zero)
                    {
                        return delta;
                    }
                }
            }
            return TimeSpan.FromSeconds(Math.Pow(base2, retryCount - 1));
        }

        /// <summary>
        /// Caps a delay at MaxBackoff, so a Retry-After of 120 s becomes 60 s.
        /// </summary>
        private static TimeSpan ClampDelay(TimeSpan delay)
        {
            return (delay > MaxBackoff) ? MaxBackoff : delay;
        }

        /// <summary>
        /// Rewrites the HTML in place so that each img whose src contains "base64," refers to a new
        /// inline attachment by content id. It returns null when the document has no img elements,
        /// and an empty list when none of them carry base64 data.
        /// </summary>
        private List<Microsoft.Graph.Models.Attachment> CreateInlineImages(ref string content)
        {
                
            HtmlDocument htmlDoc = new HtmlDocument();

            // Load the HTML content into the HtmlDocument
            htmlDoc.LoadHtml(content);

            // Use XPath to select the <img> element and its src attribute
            HtmlNodeCollection imgNodes = htmlDoc.DocumentNode.SelectNodes("//img");
            if (imgNodes == null)
            { 
                return null;
            }

            // Extract the src attributes from the <img> elements
            List<Microsoft.Graph.Models.Attachment> newAttachments = new List<Attachment>();

            foreach (HtmlNode node in imgNodes)
            {

                if (node.Attributes.Contains("src") && node.Attributes["src"].Value.Contains("base64,"))
                {
                    string src = node.Attributes["src"].Value;
                    // For "data:image/png;base64,..." the data is the text after "base64," and the
                    // content type becomes "image/png". A src without "image/" makes the index 1
                    // lookup throw, and invalid base64 makes Convert throw; both propagate to the
                    // caller.
                    string data = src.Split("base64,")[1];
                    if (data != "")
                    {
                        // A fresh GUID links the attachment's ContentId to the "cid:" reference
                        // written into the img tag below.
                        string contentId = Guid.NewGuid().ToString();
                        string contentType = "image/" + src.Split("image/")[1].Split(";")[0];
                        byte[] bytes = Convert.FromBase64String(data);
                        if (bytes != null)
                        {
                            newAttachments.Add(new FileAttachment() // Add attachment into list
                            {
                                    ContentBytes = bytes,
                                    ContentId = contentId,
                                    ContentType = contentType,
                                    Name = "image",
                                    IsInline = true,
                                    Size = bytes.Length
                            });
                        }

                        node.Attributes["src"].Value = "cid:" + contentId;
                    }
                }
            }

            // The serialized document replaces the caller's body only after every image has been
            // processed.
            content = htmlDoc.DocumentNode.OuterHtml;

            return newAttachments;
        }

    }
}
