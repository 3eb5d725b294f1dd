/*
 * Sends HTML email through Microsoft Graph with app-only client-credential sign-in. The client ID,
 * tenant ID, secret, sender and image-handling mode live in instance fields, and every string is
 * trimmed by IsMiscPT.TrimAll. Both SendMail overloads hand recipient lists to the async
 * SendMailGraphAPI and block on its result. That method can turn base64 data-URI images in the
 * body into inline cid attachments, then adds file attachments and acquires a token. It posts the
 * message and retries throttling and gateway errors with a capped delay. Failures in image
 * extraction, attachments, token acquisition and sending are returned in a SoSendMailResult rather
 * than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.Identity.Client;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Azure.Core;
using Microsoft.AspNetCore.Http;
using System.Net;
using System.Net.Http;
using HtmlAgilityPack;
using System.Text.RegularExpressions;
using System.IO;
using System.Net.Http.Headers;
using System.Net.Mail;
using MailKit;

namespace IsUtils
{
    public class SoGraphMail
    {
        public static string MICROSOFT_GRAPH_API = "Microsoft Graph API";
        public static string MICROSOFT_GRAPH_API_CLIENT_ID = "microsoftGraphApiClientID";
        public static string MICROSOFT_GRAPH_API_TENANT_ID = "microsoftGraphApiTenantID";
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = "microsoftGraphApiClientSecret";
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = "microsoftGraphApiSenderEmail";
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = "microsoftGraphApiImageHandling";
        /// <summary>
        /// This counts every attempt, the first one included. Sending is tried at most five times,
        /// with at most four waits between tries.
        /// </summary>
        private const int MAX_SEND_RETRIES = 5;
        private string _microsoftGraphClientId = "";
        private string _microsoftGraphTenantId = "";
        private string _microsoftGraphClientSecret = "";
        private string _microsoftGraphSenderEmail = "";
        /// <summary>
        /// Because this is the default, an instance built with the parameterless constructor
        /// converts data-URI images to inline attachments unless ImageHandling is changed.
        /// </summary>
        private ImagesEmbedding _microsoftGraphImageHandling = ImagesEmbedding.InlineContentId;
        /// <summary>
        /// This is the upper bound on any single wait between send attempts, whether the wait comes
        /// from Retry-After or from backoff.
        /// </summary>
        private static readonly TimeSpan MAX_RETRY_DELAY = TimeSpan.FromSeconds(60);

        public SoGraphMail()
        {
        }

        /// <summary>
        /// The four strings are trimmed the same way the property setters trim them, so values set
        /// through either path match. The image mode is stored unchanged.
        /// </summary>
        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret, string _senderEmail, ImagesEmbedding imageHandling)
        {
            _microsoftGraphClientId = IsMiscPT.TrimAll(_clientId);
            _microsoftGraphTenantId = IsMiscPT.TrimAll(_tenantId);
            _microsoftGraphClientSecret = IsMiscPT.TrimAll(_clientSecret);
            _microsoftGraphSenderEmail = IsMiscPT.TrimAll(_senderEmail);
            _microsoftGraphImageHandling = imageHandling;
        }

        /// <summary>
        /// Only the four stored strings are checked. The send path itself tests the fromEmail
        /// argument instead of the stored sender, so a false result here does not mean a send would
        /// be refused.
        /// </summary>
        public bool ValidateSettings()
        {
            if (!string.IsNullOrEmpty(_microsoftGraphClientId) &&
                !string.IsNullOrEmpty(_microsoftGraphTenantId) &&
                !string.IsNullOrEmpty(_microsoftGraphClientSecret) &&
                !string.IsNullOrEmpty(_microsoftGraphSenderEmail))
            {
                return true;
            }

            return false;
        }

        public string ClientID
        {
            get { return _microsoftGraphClientId; }
            set { _microsoftGraphClientId = IsMiscPT.TrimAll(value); }
        }

        public string TenantID
        {
            get { return _microsoftGraphTenantId; }
            set { _microsoftGraphTenantId = IsMiscPT.TrimAll(value); }
        }

        public string ClientSecret
        {
            get { return _microsoftGraphClientSecret; }
            set { _microsoftGraphClientSecret = IsMiscPT.TrimAll(value); }
        }

        public string SenderEmail
        {
            get { return _microsoftGraphSenderEmail; }
            set { _microsoftGraphSenderEmail = IsMiscPT.TrimAll(value); }
        }

        public ImagesEmbedding ImageHandling
        {
            get { return _microsoftGraphImageHandling; }
            set { _microsoftGraphImageHandling = value; }
        }

        /// <summary>
        /// Returns null when the input is null or empty, or when the splitter gives nothing. If
        /// every entry is "none", an empty list is returned instead.
        /// </summary>
        private static List<string> SplitRecipients(string recipients)
        {
            if (!string.IsNullOrEmpty(recipients))
            {
                string[] recipientList = IsMiscPT.SplitEmailRecipients(recipients);
                if (recipientList != null && recipientList.Length > 0)
                {
                    List<string> recipientsList = recipientList.ToList<string>();
                    // Remove Recipient None
                    recipientsList.RemoveAll(rec => rec.Equals("none", StringComparison.OrdinalIgnoreCase));
                    return recipientsList;
                }
            }

            return null;
        }

        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            List<string> recipientsList = SplitRecipients(recipients);
            List<string> ccRecipientsList = SplitRecipients(ccRecipients);
            List<string> bccRecipientsList = SplitRecipients(bccRecipients);
            // Result blocks the calling thread until the whole send finishes. With four waits
            // capped at 60 seconds each, that can take several minutes.
            return SendMailGraphAPI(fromEmail, recipientsList, ccRecipientsList, bccRecipientsList, subject, body, attachments).Result;
        }

        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            return SendMailGraphAPI(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        /// <summary>
        /// Turns each "Display Name &lt;address&gt;" string into a Graph Recipient. A null list
        /// stays null, so the message property is left unset.
        /// </summary>
        private List<Microsoft.Graph.Models.Recipient> CreateRecipients(List<string> recipients)
        {
            if (recipients == null) { return null; }
            List<Microsoft.Graph.Models.Recipient> recipientList = new List<Microsoft.Graph.Models.Recipient>();
            foreach(string recipient in recipients)
            {
                string trimmedRecipient = recipient.Trim();
                int interValue = trimmedRecipient.IndexOf('<');
                string displayName = string.Empty;
                string address;
                if (interValue == -1)
                {
                    address = recipient.Trim();
                }
                else
                {
                    try
                    {
                        displayName = trimmedRecipient.Substring(0, interValue).Trim();
                        address = trimmedRecipient.Substring(interValue+1, trimmedRecipient.Length-interValue-2);
                    } catch
                    {
                        // Substring throws when the text ends right after '<', for example "Ann <"
                        // gives length 5-4-2 = -1. The untrimmed original then becomes the
                        // address, and the display name already taken is kept.
                        address = recipient;
                    }
                }
                Microsoft.Graph.Models.Recipient rec = new Microsoft.Graph.Models.Recipient
                {
                    EmailAddress = new Microsoft.Graph.Models.EmailAddress
                    {
                        Address = address
                    }
                };
                if (string.IsNullOrEmpty(displayName) == false) { rec.EmailAddress.Name = displayName; }
                recipientList.Add(rec);
            }
            return recipientList;
        }

        private async Task<SoSendMailResult>SendMailGraphAPI(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            // The result starts as failed with an empty message, and every early return hands it
            // back in that state plus an error text.
            SoSendMailResult result = new SoSendMailResult { errorMessage = string.Empty, result = false };

            if (string.IsNullOrEmpty(_microsoftGraphClientId) || 
                string.IsNullOrEmpty(_microsoftGraphTenantId) ||
                string.IsNullOrEmpty(_microsoftGraphClientSecret) ||
                string.IsNullOrEmpty(fromEmail))
            {
                result.errorMessage = "Missing authentication arguments.";
                return result;
            }
            // The stored sender is overwritten by each call's fromEmail. The instance's
            // SenderEmail therefore reflects the last send, and that mailbox is the one posted as.
            _microsoftGraphSenderEmail = fromEmail;
            // The ".default" scope asks for the application permissions already granted to the app
            // registration, as the client-credentials flow requires.
            string[] scopes = { "https://graph.microsoft.com/.default" };

            List<Microsoft.Graph.Models.Attachment> imageAttachments = null;
            if (_microsoftGraphImageHandling == ImagesEmbedding.InlineContentId)
            {
                try
                {
                    // An extraction failure is only recorded, and sending continues with the body
                    // unchanged. If the send then succeeds, the result is true but still carries
                    // this message.
                    imageAttachments = ExtractAndStoreImages(ref body);         // Replace the <img> URLs with embedded images
                } catch (Exception ex)
                {
                    result.errorMessage = ex.Message;
                }
            }

            toRecipient = IsMiscPT.ProcessEmailRecipients(toRecipient);
            ccRecipient = IsMiscPT.ProcessEmailRecipients(ccRecipient);
            bccRecipient = IsMiscPT.ProcessEmailRecipients(bccRecipient);
            Microsoft.Graph.Models.Message message = new Microsoft.Graph.Models.Message
            {
                Subject = subject,
                Body = new Microsoft.Graph.Models.ItemBody
                {
                    ContentType = Microsoft.Graph.Models.BodyType.Html,
                    Content = body
                },
                ToRecipients = CreateRecipients(toRecipient),
                CcRecipients = CreateRecipients(ccRecipient),
                BccRecipients = CreateRecipients(bccRecipient)
            };

            // Paths that do not exist are skipped without notice. Any read error drops the whole
            // send and returns the failed result.
            if (attachments != null)
            {
                try
                {
                    List<Microsoft.Graph.Models.Attachment> attachementList = new List<Microsoft.Graph.Models.Attachment>();
                    foreach (string filename in attachments)
                    {
                        if (System.IO.File.Exists(filename))
                        {
                            // Đọc file và chuyển thành byte array để làm attachment 
                            byte[] fileContent = System.IO.File.ReadAllBytes(filename);
                            if (fileContent != null)
                            {
                                attachementList.Add(new FileAttachment
                                {
                                    ContentBytes = fileContent,
                                    Name = System.IO.Path.GetFileName(filename),
                                });
                            }
                        }
                    }
                    // When an attachment list was passed, this is assigned even if empty, so the
                    // image step below can append to it.
                    message.Attachments = attachementList;
                } catch (Exception ex)
                {
                    result.errorMessage = string.Format("Error processing email attachments. Error: {0}", ex.Message);
                    return result;
                }
            }
            

            if (imageAttachments != null)
            {
                // File attachments may be absent here because none were given. In that case a list
                // is created so the inline images still get attached.
                if (message.Attachments == null) { message.Attachments = new List<Microsoft.Graph.Models.Attachment>(); }
                foreach (var imageAttachment in imageAttachments)
                {
                    message.Attachments.Add(imageAttachment);
                }
            }

            try
                {
                    // The authority is built per tenant. Passing true to WithAuthority asks MSAL
                    // to validate it.
                    var authorityUri = new Uri(string.Format("https://login.microsoftonline.com/{0}/v2.0", _microsoftGraphTenantId));
                    // A new confidential client is built on every call, so a token is requested
                    // each time rather than reused from an earlier call.
                    var confidentialClientApplication = ConfidentialClientApplicationBuilder
                                                            .Create(_microsoftGraphClientId)
                                                            .WithClientSecret(_microsoftGraphClientSecret)
                                                            .WithAuthority(authorityUri, true)
                                                            .Build();
                    // get an access token for the given context and resourced           
                    AuthenticationResult authResult = await confidentialClientApplication.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false); 
                    // Create HttpClient and add Authorization header
                    using var httpClient = new HttpClient
                    {
                        BaseAddress = new Uri("https://graph.microsoft.com/v1.0/"),
                        DefaultRequestHeaders =
                        {
                            Authorization = new AuthenticationHeaderValue("Bearer", authResult.AccessToken)
                        }
                    };
                    // The Graph client reuses the HttpClient that already carries the bearer
                    // header. The using declaration disposes that client when the try block ends.
                    var graphServiceClient = new GraphServiceClient(httpClient);
                    await SendMailWithRetryAsync(graphServiceClient, _microsoftGraphSenderEmail, message).ConfigureAwait(false);
                    // This is reached only when the retry helper returns normally, meaning Graph
                    // accepted the post.
                    result.result = true;
                }
                catch (Exception ex)
                {
                    // This replaces any image-extraction message recorded earlier with the sending
                    // or authentication error.
                    result.errorMessage = ex.Message;
                }
            return result;
        }

        /// <summary>
        /// Posts the message as the given user's mailbox and keeps a copy in Sent Items. The loop
        /// below has no exit condition of its own: it ends by returning on success or by letting an
        /// exception escape.
        /// </summary>
        private async Task SendMailWithRetryAsync(GraphServiceClient client, string senderEmail, Microsoft.Graph.Models.Message message)
        {
            for (int attempt = 1; ; attempt++)
            {
            try
            {
                await client.Users[senderEmail].SendMail.PostAsync(new Microsoft.Graph.Users.Item.SendMail.SendMailPostRequestBody
                {
                    Message = message,
                    SaveToSentItems = true
                }).ConfigureAwait(false);
                return;
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError ex) when (attempt < MAX_SEND_RETRIES && ShouldRetry(ex.ResponseStatusCode))
            {
                // The error's raw headers are copied into a throwaway response so that the typed
                // RetryAfter parsing of HttpResponseHeaders can be reused. Missing headers become
                // an empty set.
                using var response = new HttpResponseMessage();
                foreach (var header in ex.ResponseHeaders ?? new Dictionary<string, IEnumerable<string>>())
                    response.Headers.TryAddWithoutValidation(header.Key, header.Value);
                await Task.Delay(GetRetryDelay(response.Headers, attempt)).ConfigureAwait(false);
            }
            }
        }

        /// <summary>
        /// Only 429, 503 and 504 trigger another attempt. Any other status, 500 for example, fails
        /// at once.
        /// </summary>
        private static bool ShouldRetry(int statusCode)
        {
            return statusCode switch
            {
                429 or 503 or 504 => true,   // 429 = Too Many Requests
                _ => false
            };
        }

        /// <summary>
        /// A positive Retry-After delta wins first, then a Retry-After date that is still in the
        /// future. Otherwise the wait is 2^(attempt-1) seconds: 1, 2, 4 and 8 seconds for attempts
        /// 1 to 4. A header of "Retry-After: 120" is cut to 60 seconds by Cap.
        /// </summary>
        private static TimeSpan GetRetryDelay(HttpResponseHeaders headers, int attempt)
        {
            var retryAfter = headers?.RetryAfter;

            if (retryAfter != null)
            {
                if (retryAfter.Delta.HasValue && retryAfter.Delta.Value > TimeSpan.Zero)
                    return Cap(retryAfter.Delta.Value);

                if (retryAfter.Date.HasValue)
                {
                    var delay = retryAfter.Date.Value - DateTimeOffset.UtcNow;
                    if (delay > TimeSpan.Zero)
                        return Cap(delay);
                }
            }

            // Exponential backoff nếu server không cung cấp Retry-After
            return Cap(TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)));
        }

        /// <summary>
        /// Clamps only from above. Callers pass only positive spans, because zero or past
        /// Retry-After values fall through to backoff.
        /// </summary>
        private static TimeSpan Cap(TimeSpan value)
        {
            return value > MAX_RETRY_DELAY ? MAX_RETRY_DELAY : value;
        }

        /// <summary>
        /// Rewrites data-URI images in the HTML into cid references and returns the matching inline
        /// attachments. It returns null when the body has no img element at all, and a possibly
        /// empty list otherwise.
        /// </summary>
        private List<Microsoft.Graph.Models.Attachment> ExtractAndStoreImages(ref string bodyDoc)
        {
            // Create new HtmlDocument class object
            HtmlDocument document = new HtmlDocument();

            // Load the HTML body content
            document.LoadHtml(bodyDoc);

            // Find all images in the document
            HtmlNodeCollection imageNodes = document.DocumentNode.SelectNodes("//img");
            if (imageNodes == null) { return null; }

            // Initialize a list to store MailAttachment objects.
            List<Microsoft.Graph.Models.Attachment> mailAttachments = new List<Microsoft.Graph.Models.Attachment>();

            // Loop through each image node
            if (imageNodes != null)
                foreach (HtmlNode imgNode in imageNodes)
                {
                    // An img without src is left as it is.
                    if (imgNode.Attributes.Contains("src"))
                    {
                        // Get the src attribute value (original image URL or base64 data)
                        var src = imgNode.Attributes["src"].Value;

                        // Ensure the src starts with data:image (i.e., it's in base64 format)
                        var base64Data = Regex.Match(src, "data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value;
                        if (base64Data != "")
                        {
                                // Create for super unique identifier
                                string cidOrContentId = Guid.NewGuid().ToString();

                                // Invalid base64 throws here and ends the whole extraction. The
                                // caller then records the error and keeps the original body.
                                byte[] imageBytes = Convert.FromBase64String(base64Data);

                                // Extract media type
                                var mtype = Regex.Match(src, "data:image/(?<type>.+?);(?<data>.+)").Groups["type"].Value;
                                string imageType = "image/" + mtype;
                                if (imageBytes != null)
                                {
                                    mailAttachments.Add(new Microsoft.Graph.Models.FileAttachment 
                                    {
                                        ContentBytes = imageBytes,
                                        ContentId = cidOrContentId,
                                        ContentType = imageType,
                                        Name = " ", // Optional: Name for the file
                                        IsInline = true,
                                        Size = imageBytes.Length
                                    });
                                }
                                // The src now points at the attachment whose ContentId is the same
                                // GUID, which is how the mail client links the inline image.
                                imgNode.Attributes["src"].Value = "cid:" + cidOrContentId;
                        }
                    }
                }

            // The caller's body is replaced only here, after every image was handled, so an
            // exception earlier leaves it unchanged.
            bodyDoc = document.DocumentNode.InnerHtml;

            return mailAttachments;
        }
    }


    /// <summary>
    /// Carries the outcome of a send: result is true only after Graph accepted the message, and
    /// errorMessage may hold text even on success.
    /// </summary>
    public class SoSendMailResult
    {
        public string? errorMessage;
        public bool result;
        public string? protocolLog;

        /// <summary>
        /// Only the error text and the flag are reset. protocolLog keeps its value.
        /// </summary>
        public void Reinit()
        {
            errorMessage = string.Empty;
            result = false;
        }
    }
}
