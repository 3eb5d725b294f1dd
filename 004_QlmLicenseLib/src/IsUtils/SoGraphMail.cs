/*
 * Sends HTML mail through Microsoft Graph as an application, using a client-credentials token
 * instead of a signed-in user. Settings live in instance fields and are trimmed as they are
 * stored. The public SendMail overloads turn recipient text into lists and block on SendMailAsync.
 * SendMailAsync builds the Graph Message, can swap data-URI images in the body for inline cid
 * attachments, reads file attachments from disk, gets a token and posts. The post is retried on
 * throttling and gateway errors, waiting a capped delay taken from Retry-After or from exponential
 * backoff, and errors caught along the way are reported through the returned SoSendMailResult
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions.Authentication;

namespace IsUtils
{
    /// <summary>
    /// Instances hold state between sends: each send overwrites the stored sender address with its
    /// fromEmail argument, so SenderEmail afterwards reports the last address used.
    /// </summary>
    public class SoGraphMail
    {
        /// <summary>
        /// Public, non-readonly static strings; the static constructor below assigns them and any
        /// caller can overwrite them.
        /// </summary>
        public static string MICROSOFT_GRAPH_API;

        public static string MICROSOFT_GRAPH_API_CLIENT_ID;

        public static string MICROSOFT_GRAPH_API_TENANT_ID;

        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET;

        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL;
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING;

        /// <summary>
        /// Credential fields start empty, so an instance made with the parameterless constructor
        /// fails ValidateSettings and SendMail until they are set through the properties.
        /// </summary>
        private string clientId = "";
        private string tenantId = "";
        private string clientSecret = "";
        private string senderEmail = "";
        /// <summary>
        /// Defaults to InlineContentId, so unless changed, data-URI images in the body become
        /// inline attachments before sending.
        /// </summary>
        private ImagesEmbedding imageHandling = ImagesEmbedding.InlineContentId;

        /// <summary>
        /// Counts every post, the first one included, so at most four retries follow a failure.
        /// </summary>
        private const int MaxAttempts = 5;
        /// <summary>
        /// Upper bound on any single wait between attempts, whether it came from Retry-After or
        /// from backoff.
        /// </summary>
        private static readonly TimeSpan MaxRetryDelay = TimeSpan.FromSeconds(60);


        static SoGraphMail()
        {
            MICROSOFT_GRAPH_API = "GraphMailAPI";
            MICROSOFT_GRAPH_API_IMAGE_HANLDING = "ImageHandling";
            MICROSOFT_GRAPH_API_CLIENT_ID = "ClientId";
            MICROSOFT_GRAPH_API_CLIENT_SECRET = "ClientSecret";
            MICROSOFT_GRAPH_API_TENANT_ID = "TenantId";
            MICROSOFT_GRAPH_API_SENDER_EMAIL = "SenderEmail";
        }

        public SoGraphMail()
        {
        }

        /// <summary>
        /// Each credential string passes through IsMiscPT.TrimAll before it is stored, as in the
        /// property setters; the image mode is stored as given.
        /// </summary>
        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret, string _senderEmail, ImagesEmbedding imageHandling)
        {
            clientId = IsMiscPT.TrimAll(_clientId);
            tenantId = IsMiscPT.TrimAll(_tenantId);
            clientSecret = IsMiscPT.TrimAll(_clientSecret);
            senderEmail = IsMiscPT.TrimAll(_senderEmail);
            this.imageHandling = imageHandling;
        }

        /// <summary>
        /// True only when all four stored settings are non-empty. SendMailAsync runs its own check,
        /// which tests its fromEmail argument instead of the stored sender address.
        /// </summary>
        public bool ValidateSettings()
        {
            if ((!String.IsNullOrEmpty(clientId) &&
                 !string.IsNullOrEmpty(tenantId) &&
                 !string.IsNullOrEmpty(clientSecret) &&
                 !string.IsNullOrEmpty(senderEmail)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// These setters store the trimmed value, so a getter may not return exactly the string
        /// that was assigned.
        /// </summary>
        public string ClientID
        {
            get => clientId;
            set => clientId = IsMiscPT.TrimAll(value);
        }

        public string TenantID
        {
            get => tenantId;
            set => tenantId = IsMiscPT.TrimAll(value);
        }

        public string ClientSecret
        {
            get => clientSecret;
            set => clientSecret = IsMiscPT.TrimAll(value);
        }

        public string SenderEmail
        {
            get => senderEmail;
            set => senderEmail = IsMiscPT.TrimAll(value);
        }
        public ImagesEmbedding ImageHandling
        {
            get => imageHandling;
            set => imageHandling = value;
        }

        /// <summary>
        /// Gives null for a null or empty string, or when the splitter yields null or no entries.
        /// Otherwise returns the split list with every entry equal to Unspecified, in any letter
        /// case, removed; if all entries were Unspecified the result is an empty list, not null.
        /// </summary>
        private List<string> ProcessRecipients(string recipients)
        {
            string[] recipientsArr = null;
            if (!String.IsNullOrEmpty(recipients))
            {
                recipientsArr = IsMiscPT.SplitEmailRecipients(recipients);
                if (recipientsArr != null && (recipientsArr.Length > 0))
                {
                    var filtered = recipientsArr.ToList();
                    filtered.RemoveAll(item => item.Equals("Unspecified", StringComparison.OrdinalIgnoreCase));
                    return filtered;
                }
            }

            return null;
        }

        /// <summary>
        /// Both overloads block with Result, so an exception escaping SendMailAsync arrives wrapped
        /// in an AggregateException. The awaits inside use ConfigureAwait(false), so their
        /// continuations do not need the blocked caller's synchronization context.
        /// </summary>
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients,
            string subject, string body, List<string> attachments)
        {
            List<string> toRecipient = ProcessRecipients(recipients);
            List<string> ccRecipient = ProcessRecipients(ccRecipients);
            List<string> bccRecipient = ProcessRecipients(bccRecipients);
            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient,
            List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        /// <summary>
        /// Null input gives null, which leaves that recipient field of the message unset. Each
        /// entry is either a bare address or text of the form Name &lt;address&gt;.
        /// </summary>
        private List<Recipient> GetRecipientsList(List<string> toRecipient)
        {
            if (toRecipient == null)
            {
                return null;
            }

            List<Recipient> toMembers = new List<Recipient>();
            foreach (var item in toRecipient)
            {
                // Position of the first '<'; -1 means the entry is taken as a bare address.
                var GTPos = item.IndexOf('<');
                string address;
                string name = string.Empty;
                if (GTPos == -1)
                {
                    address = item.Trim();
                }
                else
                {
                    try
                    {
                        name = item.Substring(0, GTPos).Trim();
                        address = item.Substring(GTPos + 1, item.TrimEnd().Length - GTPos - 2);
                    }
                    catch
                    {
                        // A negative length, as for an entry ending in '<', lands here and the
                        // whole untrimmed entry becomes the address; a name already taken from
                        // before '<' is kept.
                        address = item;
                    }
                }
                Recipient toMember = new Recipient
                {
                    EmailAddress = new EmailAddress { Address = address}
                };
                if (!string.IsNullOrEmpty(name))
                {
                    toMember.EmailAddress.Name = name;
                }
                toMembers.Add(toMember);
            }
            return toMembers;
        }

        private async Task<SoSendMailResult> SendMailAsync(string fromEmail, List<string> toRecipient,
            List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            // Starts as a failure with no message; result turns true only after the post succeeds.
            SoSendMailResult result = new SoSendMailResult();
            result.errorMessage = string.Empty;
            result.result = false;
            
            // The sender is checked through fromEmail, not the stored senderEmail, which is
            // overwritten just below.
            if (string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(tenantId) || string.IsNullOrEmpty(clientSecret) ||
                string.IsNullOrEmpty(fromEmail))
            {
                result.errorMessage = "Missing sender email settings";
                return result;
            }

            senderEmail = fromEmail;


            // The .default scope asks for the application permissions already granted to this
            // client, which is the form the client-credentials flow uses.
            string[] scopes = { "https://graph.microsoft.com/.default" }; // Scopes for the Microsoft Graph API
            List<Attachment> inlineAttachments = null;

            // A failure here, such as invalid base64 in an image, is recorded but does not stop
            // the send. The body stays as passed in, because ProcessMessage assigns it only at its
            // end, and no inline attachments are added. If the post then succeeds, the result is
            // true with this message still set; if it fails, the message is replaced.
            if (imageHandling == ImagesEmbedding.InlineContentId)
            {
                try
                {
                    inlineAttachments = ProcessMessage(ref body);
                }
                catch(Exception ex)
                {
                    result.errorMessage = ex.Message;
                }
            }
           
            // The To list goes through ProcessEmailRecipients unconditionally; Cc and Bcc go
            // through it only when they are not null.
            toRecipient = IsMiscPT.ProcessEmailRecipients(toRecipient);

            var email = new Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body
                },
                ToRecipients = GetRecipientsList(toRecipient)
            };
           
            
            
            if (ccRecipient != null)
            {
                ccRecipient = IsMiscPT.ProcessEmailRecipients(ccRecipient);
                email.CcRecipients = GetRecipientsList(ccRecipient);
            }

            if (bccRecipient != null)
            {
                bccRecipient = IsMiscPT.ProcessEmailRecipients(bccRecipient);
                email.BccRecipients = GetRecipientsList(bccRecipient);
            }

            if (attachments != null)
            {
                try
                {
                    List<Attachment> fileAttachments = new List<Attachment>();

                    // Convert local file paths to attachments
                    foreach (var filePath in attachments)
                    {
                        // Paths that do not exist are skipped without error, so a list of missing
                        // files yields an empty attachment list and the mail is still sent.
                        if (File.Exists(filePath))
                        {
                            var attachmentBytes = File.ReadAllBytes(filePath);
                            if (attachmentBytes != null)
                            {
                                fileAttachments.Add(new FileAttachment
                                {
                                    Name = Path.GetFileName(filePath),
                                    ContentBytes = attachmentBytes
                                });
                            }
                        }
                    }

                    // If reading any one file throws, this assignment is never reached. The mail
                    // is then not sent, and errorMessage reflects it.
                    email.Attachments = fileAttachments;
                }
                catch (Exception ex)
                {
                    result.errorMessage = $"Error attaching files: {ex.Message}";
                    return result;
                }
            }

            // Inline images are appended after the file attachments; the list is created here when
            // no file list was given.
            if (inlineAttachments != null)
            {
                //merge attachments and inline attachments
                if (email.Attachments == null)
                {
                    email.Attachments = new List<Attachment>();
                }
                foreach (var attachment in inlineAttachments)
                {
                    email.Attachments.Add(attachment);
                }
            }
            try
            {
                // A new client application is built for every send, and the token it returns
                // serves every retry of this one message.
                var app = ConfidentialClientApplicationBuilder
                    .Create(clientId)
                    .WithClientSecret(clientSecret)
                    .WithAuthority(new Uri($"https://login.microsoftonline.com/{tenantId}"))
                    .Build();

                var authResult = await app.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);


                // No authentication provider is given to GraphServiceClient, so the bearer token
                // travels in this client's default Authorization header. The client is disposed
                // once the post and its retries finish.
                using (var httpClient = new HttpClient
                {
                    BaseAddress = new Uri("https://graph.microsoft.com/v1.0/"),
                    DefaultRequestHeaders =
                    {
                        Authorization = new AuthenticationHeaderValue("Bearer", authResult.AccessToken)
                    }
                })
                {
                    var graphServiceClient = new GraphServiceClient(httpClient);
                    await PostSendMailWithRetryAsync(graphServiceClient, senderEmail, email).ConfigureAwait(false);
                }
                result.result = true;
                
            }
            catch (Exception ex)
            {
                // Token failures and a retry loop that gave up both end here; errorMessage holds
                // that exception's message and result stays false.
                result.errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Posts the message as the given user, returning on the first success. With no Retry-After
        /// header the waits after attempts 1 to 4 are 1, 2, 4 and 8 seconds; a failure on attempt 5
        /// is rethrown without waiting.
        /// </summary>
        private async Task PostSendMailWithRetryAsync(GraphServiceClient graphServiceClient, string fromEmail,
            Message message)
        {
            for (int attempt = 1;; attempt++)
            {
                try
                {
                    await graphServiceClient.Users[fromEmail].SendMail.PostAsync(new Microsoft.Graph.Users.Item.SendMail.SendMailPostRequestBody()
                    {
                        Message = message,

                    }).ConfigureAwait(false);
                    
                    return;
                }
                catch (ServiceException graphException)
                {
                    // Only ServiceException and ODataError are retried. Any other exception leaves
                    // the loop at once and is recorded by the caller's catch.
                    if ((attempt >= MaxAttempts) || !IsRetryableStatusCode(graphException.ResponseStatusCode))
                    {
                        // A bare throw keeps the original exception and its stack for the caller's
                        // catch.
                        throw;
                    }

                    TimeSpan delay = GetRetryDelay(graphException.ResponseHeaders, attempt);
                    await Task.Delay(delay).ConfigureAwait(false);
                }
                catch (Microsoft.Graph.Models.ODataErrors.ODataError odataError)
                {
                    if ((attempt >= MaxAttempts) || !IsRetryableStatusCode(odataError.ResponseStatusCode))
                    {
                        throw;
                    }

                    // ODataError exposes its headers as a dictionary, so this goes through the
                    // overload that rebuilds typed headers.
                    TimeSpan delay = GetRetryDelay(odataError.ResponseHeaders, attempt);
                    await Task.Delay(delay).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// 429 Too Many Requests, 503 Service Unavailable and 504 Gateway Timeout; any other
        /// status, such as 400 or 401, fails at once.
        /// </summary>
        private static bool IsRetryableStatusCode(int statusCode)
        {
            return statusCode == 429 || statusCode == 503 || statusCode == 504;
        }

        /// <summary>
        /// Prefers a positive Retry-After delta, then a Retry-After date still in the future, and
        /// otherwise uses 2^(attempt-1) seconds; every result passes through Min. Null headers, a
        /// zero delta or a past date all lead to the backoff.
        /// </summary>
        private static TimeSpan GetRetryDelay(HttpResponseHeaders responseHeaders, int attempt)
        {
            RetryConditionHeaderValue retryAfter = responseHeaders?.RetryAfter;
            if (retryAfter != null)
            {
                if ((retryAfter.Delta.HasValue) && (retryAfter.Delta.Value > TimeSpan.Zero))
                {
                    // Retry-After: 120 is capped to a 60-second wait; Retry-After: 30 waits 30
                    // seconds.
                    return Min(retryAfter.Delta.Value);
                }

                if (retryAfter.Date.HasValue)
                {
                    TimeSpan delayUntilDate = retryAfter.Date.Value - DateTimeOffset.UtcNow;
                    if (delayUntilDate > TimeSpan.Zero)
                    {
                        return Min(delayUntilDate);
                    }
                }
            }

            // Attempt 3 gives 2^2 = 4 seconds. With MaxAttempts at 5 this stays at or below 8
            // seconds, so the cap matters here only if MaxAttempts grows.
            return Min(TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)));
        }

        /// <summary>
        /// Copies the raw header dictionary onto a throwaway response so the typed RetryAfter
        /// parsing of the other overload can be reused. Headers the response header collection
        /// refuses, such as content headers, are dropped, since the TryAdd result is ignored.
        /// </summary>
        private static TimeSpan GetRetryDelay(IDictionary<string, IEnumerable<string>> responseHeaders, int attempt)
        {
            using (var response = new HttpResponseMessage())
            {
                if (responseHeaders != null)
                {
                    foreach (var header in responseHeaders)
                    {
                        response.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                return GetRetryDelay(response.Headers, attempt);
            }
        }

        /// <summary>
        /// Returns the smaller of the delay and MaxRetryDelay, so 90 seconds becomes 60 and 10
        /// seconds stays 10.
        /// </summary>
        private static TimeSpan Min(TimeSpan delay)
        {
            return (delay <= MaxRetryDelay) ? delay : MaxRetryDelay;
        }

        /// <summary>
        /// Replaces each img whose src is a data:image URI with a cid reference to a new inline
        /// attachment, and writes the rebuilt HTML back through the ref parameter. Returns null,
        /// leaving the HTML untouched, when the document has no img elements.
        /// </summary>
        List<Attachment> ProcessMessage(ref string htmlString)
        {
            var doc = new HtmlDocument();
            
            doc.LoadHtml(htmlString);

            // SelectNodes returns null, not an empty collection, when nothing matches.
            var imageNodes = doc.DocumentNode.SelectNodes("//img");

            if(imageNodes == null)
            {
                return null;
            }
            List<Attachment> attachments = new List<Attachment>();

            if (imageNodes != null)
            {
                foreach (var node in imageNodes)
                {
                    if (node.Attributes.Contains("src"))
                    {
                        // For src data:image/png;base64,AAAA the first pattern's data group is
                        // AAAA, everything after the first comma. A src that is an ordinary URL
                        // does not match, yields an empty group and leaves the node unchanged.
                        var imageData = node.Attributes["src"].Value; 
                        // Replace base64 with attachment

                        // Extract Base64 data from the src attribute
                        string base64Data = Regex
                            .Match(imageData, "data:image/(?<type>.+?),(?<data>.+)")
                            .Groups["data"]
                            .Value;

                        if (base64Data != "")
                        {
                            // A fresh GUID per image, so the same picture used twice becomes two
                            // separate attachments.
                            var contentIdGuid = Guid.NewGuid().ToString();
                            // Invalid base64 throws FormatException out of this method before
                            // htmlString is reassigned, so the caller keeps the original body.
                            var imageBytes = Convert.FromBase64String(base64Data);

                            // The second pattern splits at ';', so the same src gives type png and
                            // content type image/png. A data URI without ';' leaves the group
                            // empty and the content type is just image/.
                            var imageType =
                                "image/" +
                                Regex
                                    .Match(imageData, "data:image/(?<type>.+?);(?<data>.+)")
                                    .Groups["type"]
                                    .Value;

                            if( imageBytes != null)
                            {
                                // Each inline attachment carries the Content-ID that the rewritten
                                // cid: src points to; its name is a single space.
                                attachments.Add(new FileAttachment
                                {
                                    Name = " ",
                                    ContentBytes = imageBytes,
                                    ContentType = imageType,
                                    ContentId = contentIdGuid,
                                    IsInline = true,
                                    Size = imageBytes.Length
                                });
                            }
                           
                            // Update src attribute to reference the attachment
                            node.Attributes["src"].Value = "cid:" + contentIdGuid;
                        }
                    }
                }
            }

            // The HTML is serialized again from the parsed tree, so its formatting may differ from
            // the input even where no image changed.
            htmlString = doc.DocumentNode.InnerHtml;
            // The list can be empty when img elements exist but none held a data URI; the caller
            // then merges nothing but still creates an attachment list.
            return attachments;
        }
    }
}
