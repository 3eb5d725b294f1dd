using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.IO;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data;
using QLMExtensions;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Drives.Item.Items.Item.CreateLink;
using Microsoft.Identity.Client;
using HtmlAgilityPack;
using System.Text.RegularExpressions;
using System.Linq;

namespace IsUtils
{
    public class SoGraphMail
    {
        public static string MICROSOFT_GRAPH_API = "https://graph.microsoft.com/";
        public static string MICROSOFT_GRAPH_API_CLIENT_ID;   // Client ID of the Microsoft App
        public static string MICROSOFT_GRAPH_API_TENANT_ID;   // Tenant ID of the Microsoft App
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET; // Client Secret of the Microsoft App
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL;  // Sender email address
        /// <summary>
        /// The constructor and the ImageHandling property take an ImagesEmbedding value directly;
        /// nothing in this class reads this string.
        /// </summary>
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING;  // How images in the message body are handled
        
        //Retry configuration
        private const int MaxRetries = 5;
        private static readonly TimeSpan MaxRetryDelay = TimeSpan.FromSeconds(60);
        
        private string _clientId = "";
        private string _tenantId = "";
        private string _clientSecret = "";
        private string _senderEmail = "";
        private ImagesEmbedding _imageHandling = ImagesEmbedding.InlineContentId;

        public SoGraphMail()
        {
        }

        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret, string _senderEmail, ImagesEmbedding imageHandling)
        {
            // The parameters shadow the fields, so this. is what assigns the fields. TrimAll runs
            // on each value; its handling of null is up to that extension.
            this._clientId=_clientId.TrimAll();
            this._tenantId=_tenantId.TrimAll();
            this._clientSecret=_clientSecret.TrimAll();
            this._senderEmail=_senderEmail.TrimAll();
            this._imageHandling= imageHandling;
        }

        public bool ValidateSettings()
        {
            // SenderEmail is required here, but SendMailInternalAsync checks fromEmail instead, so
            // the two checks can disagree.
            if (this._clientId.IsEmpty()==false && this._tenantId.IsEmpty()==false && this._clientSecret.IsEmpty()==false && this._senderEmail.IsEmpty()==false)
            {
                return true;
            }
            return false;
        }

        public string ClientID
        {
            get
            {
                return _clientId;
            }
            set
            {
                _clientId = value.TrimAll();
            }
        }

        public string TenantID
        {
            get
            {
                return _tenantId;
            }
            set
            {
                _tenantId = value.TrimAll();
            }
        }

        public string ClientSecret
        {
            get
            {
                return _clientSecret;
            }
            set
            {
                _clientSecret = value.TrimAll();
            }
        }

        public string SenderEmail
        {
            get
            {
                return _senderEmail;
            }
            set
            {
                _senderEmail = value.TrimAll();
            }
        }

        public ImagesEmbedding ImageHandling
        {
            get
            {
                return _imageHandling;
            }
            set
            {
                _imageHandling = value;
            }
        }

        List<string> processEmailRecipients(string recipients)
        {
            if (recipients.IsEmpty()==false)
            {
                string[] recipientsList = recipients.SplitEmailRecipients();

                if (recipientsList!=null && recipientsList.Length > 0)
                {
                    List<string> lInternal = recipientsList.ToList();
                    return lInternal;
                }
            }
            // null, not an empty list, is returned for blank input. GetRecipientsList then yields
            // null and that recipient field is left unset on the message.
            return null;
        }

        /// <summary>
        /// Send email via Microsoft Graph API.
        /// </summary>
        /// <param name="fromEmail"></param>
        /// <param name="recipients"></param>
        /// <param name="ccRecipients"></param>
        /// <param name="bccRecipients"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments">List with full paths of the files to add as attachments (optional)</param>
        /// <returns></returns>
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            List<string> toRecipient = processEmailRecipients(recipients);
            List<string> ccRecipient = processEmailRecipients(ccRecipients);
            List<string> bccRecipient = processEmailRecipients(bccRecipients);
            // .Result blocks the calling thread until the send and all retry waits finish, up to
            // several minutes. Exceptions are not expected here because the internal method
            // catches them into the result.
            return SendMailInternalAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            return SendMailInternalAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        private List<Recipient> GetRecipientsList(List<string> toRecipient)
        {
            // A null list means "no recipients of this kind", unlike an empty list, which produces
            // an empty collection.
            if(toRecipient == null)
            {
                return null;
            }
            
            List<Recipient> recipientsList = new List<Recipient>();
            foreach (string recipient in toRecipient)
            {
                int textChar = recipient.IndexOf('<');
                string name = string.Empty;
                string email;
                if (textChar == -1)
                {
                    email = recipient.Trim();
                }
                else
                {
                    try
                    {
                        name = recipient.Substring(0, textChar).Trim();
                        email = recipient.Substring(textChar + 1, recipient.TrimEnd().Length - textChar - 2);
                    }
                    catch
                    {
                        email = recipient;
                    }
                }

                Recipient to_Recipient = new Recipient()
                {
                    EmailAddress = new EmailAddress
                    {
                        Address = email
                    }
                };

                if (!string.IsNullOrEmpty(name))
                {
                    to_Recipient.EmailAddress.Name = name;
                }

                recipientsList.Add(to_Recipient);
            }
            return recipientsList;
        }


        /// <summary>
        /// Send email via Microsoft Graph API with automatic retry logic for rate limiting (429) and transient errors.
        /// Implements exponential backoff and honors Retry-After headers.
        /// </summary>
        /// <param name="graphServiceClient">The Graph service client to use for sending the email</param>
        /// <param name="fromEmail">The sender email address</param>
        /// <param name="message">The message object to send</param>
        /// <returns>Task representing the async operation</returns>
        private async Task PostSendMailWithRetryAsync(
            GraphServiceClient graphServiceClient,
            string fromEmail,
            Message message)
        {
            int attempt = 0;

            while (true)
            {
                attempt++;

                try
                {
                    await graphServiceClient.Users[fromEmail].SendMail.PostAsync(
                        new Microsoft.Graph.Users.Item.SendMail.SendMailPostRequestBody { Message = message }).ConfigureAwait(false);
                    return;
                }
                catch (HttpRequestException httpEx)
                {
                    // Transport-level failures are never retried; they are wrapped and leave the
                    // loop on the first occurrence.
                    throw new InvalidOperationException($"HTTP request failed on attempt {attempt}: {httpEx.Message}", httpEx);
                }
                catch (Exception ex)
                {
                    // Check if this is a retryable HTTP error
                    int statusCode = 0;

                    // Try to extract status code using reflection
                    // Microsoft Graph SDK exceptions (OData v2) expose ResponseStatusCode as a property
                    var exType = ex.GetType();
                    System.Reflection.PropertyInfo prop = null;
                    try
                    {
                        prop = exType.GetProperty("ResponseStatusCode");

                        if (prop != null)
                        {
                            var value = prop.GetValue(ex);
                            if (value is int intValue)
                            {
                                statusCode = intValue;
                            }
                            else if (value is HttpStatusCode httpStatus)
                            {
                                statusCode = (int)httpStatus;
                            }
                        }
                    }
                    catch
                    {
                        // If ResponseStatusCode property doesn't exist or fails, continue
                    }

                    // statusCode stays 0 when no ResponseStatusCode could be read, and 0 is not
                    // retryable, so unknown exceptions are rethrown at once.
                    if (!IsRetryableStatus(statusCode))
                    {
                        throw; // Not retryable, rethrow immediately
                    }

                    // attempt is counted before the send, so up to MaxRetries + 1 sends (six) are
                    // made before this throws. Waits happen only between retryable failures.
                    if (attempt > MaxRetries)
                    {
                        throw new InvalidOperationException(
                            $"Microsoft Graph send mail failed after {MaxRetries} attempts with status {statusCode}: {ex.Message}", ex);
                    }

                    // Calculate backoff time with jitter
                    TimeSpan backoff = CalcBackoff(GetResponseHeaders(ex), attempt);
                    await Task.Delay(backoff).ConfigureAwait(false);
                }
            }
        }




        /// <summary>
        /// Send email via Microsoft Graph API with automatic retry logic for rate limiting (429) and transient errors.
        /// Implements exponential backoff and honors Retry-After headers.
        /// </summary>
        /// <param name="fromEmail"></param>
        /// <param name="toRecipient"></param>
        /// <param name="ccRecipient"></param>
        /// <param name="bccRecipient"></param>
        /// <param name="subject"></param>
        /// <param name="body"></param>
        /// <param name="attachments">List with full path of files</param>
        /// <returns></returns>
        private async Task<SoSendMailResult> SendMailInternalAsync(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            SoSendMailResult retorno = new SoSendMailResult();
            //Initiate errorless and result=false
            retorno.errorMessage = string.Empty;
            retorno.result = false;
            // Files with these extensions are excluded from file attachments below. Matching
            // ignores case, so ".PNG" is excluded too.
            string[] imageTypes = new string[] { ".jpg", ".jpeg", ".png", ".gif" ,".bmp"};

            try
            {
                //Check if all parameters have been specified
                if ((this._clientId.IsEmpty()) ||
                (this._tenantId.IsEmpty()) ||
                (this._clientSecret.IsEmpty()) ||
                (fromEmail.IsEmpty()))
                {
                    retorno.errorMessage = "Microsoft Graph send mail has not been configured";
                    return retorno;
                }
                // The send always goes through fromEmail's mailbox. This overwrites any
                // SenderEmail set earlier, so the configured sender is not used as a fallback.
                this._senderEmail = fromEmail;

                List<Attachment> inlineImages = null;

                if (this._imageHandling == ImagesEmbedding.InlineContentId)
                {
                    try 
                    {
                        // Extract inline images from HTML body
                        inlineImages = this.ProcessMessage(ref body);
                    }
                    catch (Exception ex)
                    {
                        // A failure while extracting images is recorded but does not stop the
                        // send. The mail then goes out with its original body, and a later success
                        // leaves result true with this message still set.
                        retorno.errorMessage = ex.GetFullMessage();
                    }
                }
                
                // Normalize incoming recipient strings into lists
                toRecipient = toRecipient.ProcessEmailRecipients();
                ccRecipient = ccRecipient.ProcessEmailRecipients();
                bccRecipient = bccRecipient.ProcessEmailRecipients();
                // Build a Microsoft Graph message and attach inline images if present
                var email = new Microsoft.Graph.Models.Message
                {
                    Subject = subject,
                    Body = new ItemBody { ContentType = BodyType.Html, Content = body },
                    ToRecipients = this.GetRecipientsList(toRecipient),
                    CcRecipients = this.GetRecipientsList(ccRecipient),
                    BccRecipients = this.GetRecipientsList(bccRecipient)
                };
                
                if(attachments != null)
                {
                    // Process attachments: skip empty paths and inline images
                    try
                    {
                        email.Attachments = new List<Attachment>();
                        foreach (var filePath in attachments)
                        {
                            if (string.IsNullOrEmpty(filePath))
                            {
                                continue;
                            }

                            // Skip inline images (they are attached via inlineImages processing)
                            var isInlineImage = false;
                            // Any listed file with an image extension is dropped here, never
                            // attached. Only pictures embedded in the HTML as data URIs reach the
                            // message, through inlineImages.
                            foreach (var imageType in imageTypes)
                            {
                                if (filePath.EndsWithIgnoreCase(imageType))
                                {
                                    isInlineImage = true;
                                    break;
                                }
                            }
                            
                            if (isInlineImage)
                            {
                                continue;
                            }

                            // Attach the file as a base64 attachment
                            if(System.IO.File.Exists(filePath)) 
                            {
                                // Whole files are read into memory and sent inside the single
                                // sendMail request. Paths that do not exist are skipped silently.
                                var attachmentContent = System.IO.File.ReadAllBytes(filePath);
                                if (attachmentContent != null)
                                {
                                    email.Attachments.Add(new FileAttachment
                                    {
                                        ContentBytes = attachmentContent,
                                        ContentId = System.IO.Path.GetFileName(filePath),
                                        ContentType = MimeTypeHelper.GetMimeType(filePath),
                                        Name = System.IO.Path.GetFileName(filePath),
                                        IsInline = false,
                                        Size = attachmentContent.Length
                                    });
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Attachment errors are recorded the same way and the mail is not sent.
                        retorno.errorMessage = $"Microsoft Graph send mail, Error processing attachments: {ex.GetFullMessage()}";
                        return retorno;
                    }
                    
                }
                
                // If images were extracted from HTML, ensure attachments collection exists and add them
                if (inlineImages != null)
                {
                    // Attachments is still null when the caller passed no attachment list.
                    if (email.Attachments == null)
                    {
                        email.Attachments = new List<Attachment>();
                    }

                    foreach (var att in inlineImages)
                    {
                        ((List<Microsoft.Graph.Models.Attachment>)email.Attachments).Add(att);
                    }

                }

                // Build a confidential client application to acquire tokens
                var scopes = new[] { "https://graph.microsoft.com/.default" };
                // The token is issued by the tenant's own authority, so tenant id, client id and
                // secret must all belong to one app registration.
                string authority = "https://login.microsoftonline.com/" + this._tenantId;

                var app = ConfidentialClientApplicationBuilder.Create(this._clientId)
                .WithClientSecret(this._clientSecret)
                .WithAuthority(new Uri(authority))
                .Build();

                // Acquire an authentication token
                AuthenticationResult authResult = await app.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);
                var accessToken = authResult.AccessToken;

                // Create a new instance of the Graph client with the acquired token
                using var httpClient = new HttpClient();
                // The two-minute timeout applies to each send attempt separately. Retry waits are
                // not counted in it.
                httpClient.Timeout = TimeSpan.FromMinutes(2);
                // The token is fixed on the client's default headers. A retry sequence that
                // outlasts the token's lifetime keeps sending the same token.
                httpClient.DefaultRequestHeaders.Add("Authorization", $"Bearer {accessToken}");
                GraphServiceClient graphServiceClient = new GraphServiceClient(httpClient);

                // Send email with retry logic for rate limiting and transient errors
                await PostSendMailWithRetryAsync(graphServiceClient, fromEmail, email).ConfigureAwait(false);
                // This point is reached only if the retry helper returned without throwing. Every
                // exception, whether from configuration, token or send, ends in errorMessage
                // below.
                retorno.result = true;
            }
            catch (Exception ex)
            {
                retorno.errorMessage = ex.GetFullMessage();
            }
            return retorno;
        }

        private static HttpResponseHeaders GetResponseHeaders(Exception ex)
        {
            var value = ex.GetType().GetProperty("ResponseHeaders")?.GetValue(ex);
            if (value is HttpResponseHeaders headers)
            {
                return headers;
            }
            if (value is IDictionary<string, IEnumerable<string>> dict)
            {
                var result = new HttpResponseMessage().Headers;
                foreach (var pair in dict)
                {
                    result.TryAddWithoutValidation(pair.Key, pair.Value);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Determine if an HTTP status code is retryable (transient error)
        /// </summary>
        /// <param name="statusCode">The HTTP status code</param>
        /// <returns>True if the error is transient and should be retried</returns>
        private static bool IsRetryableStatus(int statusCode)
        {
            return statusCode == 429 || // Too Many Requests (rate limiting)
                   statusCode == 503 || // Service Unavailable (transient)
                   statusCode == 504;   // Gateway Timeout (transient)
        }

        /// <summary>
        /// Calculate backoff delay based on Retry-After header or exponential backoff
        /// </summary>
        /// <param name="responseHeaders">HTTP response headers that may contain Retry-After information</param>
        /// <param name="attempt">The attempt number (used for exponential backoff)</param>
        /// <returns>TimeSpan representing how long to wait before retrying</returns>
        private static TimeSpan CalcBackoff(HttpResponseHeaders? responseHeaders, int attempt)
        {
            // Check for Retry-After header first
            var retryAfterHeader = responseHeaders?.RetryAfter;
            if (retryAfterHeader != null)
            {
                var delta = retryAfterHeader.Delta;
                // A zero or negative delta falls through to the Date form and then to exponential
                // backoff, so a retry never happens without a wait.
                if (delta != null && delta.Value > TimeSpan.Zero)
                {
                    return ClampDelay(delta.Value);
                }

                var date = retryAfterHeader.Date;
                if (date != null)
                {
                    // A Retry-After date already in the past gives a non-positive difference and
                    // is ignored.
                    var d = date.Value - DateTimeOffset.UtcNow;
                    if (d > TimeSpan.Zero)
                    {
                        return ClampDelay(d);
                    }
                }
            }

            // Exponential backoff fallback: 2^(attempt-1) seconds clamped to MaxRetryDelay
            return ClampDelay(TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)));
        }

        /// <summary>
        /// Clamp a delay value to be within acceptable bounds
        /// </summary>
        /// <param name="delay">The delay to clamp</param>
        /// <returns>Clamped delay value</returns>
        private static TimeSpan ClampDelay(TimeSpan delay)
        {
            // There is only an upper bound; callers already make sure the delay is positive.
            return delay > MaxRetryDelay ? MaxRetryDelay : delay;
        }

        /// <summary>
        /// Process HTML content, extract embedded images, replace them with content IDs,
        /// and return a list of attachments for the inline images.
        /// </summary>
        /// <param name="htmlString">HTML content reference; images are replaced with CIDs.</param>
        /// <returns>List of base64 file attachments or null if no images found.</returns>
        private List<Microsoft.Graph.Models.Attachment> ProcessMessage(ref string htmlString)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(htmlString);
            var imgNodes = doc.DocumentNode.SelectNodes("//img");
            
            // If no images found, return null early
            if (imgNodes == null)
            {
                // Returning null rather than an empty list tells the caller not to touch the
                // attachment collection.
                return null;
            }
            
            List<Microsoft.Graph.Models.Attachment> attachments = new List<Microsoft.Graph.Models.Attachment>();
            if (imgNodes != null)
            {
                foreach (var img in imgNodes)
                {
                    if (img.Attributes.Contains("src"))
                    {
                        string srcValue = img.Attributes["src"].Value;
                        // Everything after the first comma is taken as the payload. A src without
                        // "data:image/" gives an empty group, so ordinary URLs are left untouched.
                        string base64Data = Regex.Match(srcValue, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value;
                        //is it a valid base64 string
                        if (base64Data != "")
                        {
                            // A new GUID per image keeps the attachment's ContentId and the "cid:"
                            // reference in the markup paired, even when the same picture appears
                            // twice.
                            string contentId = System.Guid.NewGuid().ToString();

                            // Convert base64 to file bytes and attach as inline file
                            byte[] content = Convert.FromBase64String(base64Data);
                            // The type is read up to the first ';', so "data:image/png;base64,..."
                            // gives "image/png". A data URI without ';' leaves the type empty and
                            // the result is just "image/".
                            string mimeType = "image/" + Regex.Match(srcValue, @"data:image/(?<type>.+?);(?<data>.+)").Groups["type"].Value;
                            if (content != null)
                            {
                                attachments.Add(new FileAttachment
                                {
                                    ContentBytes = content,
                                    ContentId = contentId,
                                    ContentType = mimeType,
                                    Name = " ",
                                    IsInline = true,
                                    Size = content.Length
                                });
                            }

                            // Replace image src with CID reference so it displays inline in mail clients
                            img.Attributes["src"].Value = "cid:" + contentId;

                        }
                    }
                }
            }

            // Update reference to the processed HTML (images replaced by CIDs)
            htmlString = doc.DocumentNode.InnerHtml;
            
            return attachments;
        }
    }
}
