/*
 * Sends HTML email from a mailbox through Microsoft Graph, using an app-only token from the
 * client-credentials flow. The synchronous SendMail overloads block on SendMailAsync, which does
 * the work in order: it checks the settings, turns data-URI images into inline CID attachments,
 * builds the recipients and file attachments, gets a token through MSAL, and posts via
 * SendMessageWithRetryAsync. SendMessageWithRetryAsync retries throttled or unavailable responses
 * with capped waits. Client ID, tenant ID, secret and image mode live in instance fields set by
 * the constructor or properties, and each send overwrites the sender field with its fromEmail
 * argument. Most failures come back as text in SoSendMailResult rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;
using System.Text.RegularExpressions;

namespace PelreBex
{
    public partial class SoGraphMail
    {
        public static string MICROSOFT_GRAPH_API = "https://graph.microsoft.com/v1.0";
        public static string MICROSOFT_GRAPH_API_CLIENT_ID = "";
        public static string MICROSOFT_GRAPH_API_TENANT_ID = "";
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = "";
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = "";               
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = "inlineContentId";
        /// <summary>
        /// Counts every sendMail post for one message, the first included, so a message is posted
        /// at most five times.
        /// </summary>
        private const int MAX_RETRY_ATTEMPTS = 5;
        /// <summary>
        /// CapRetryDelay applies this bound to each single wait between attempts, not to the sum of
        /// the waits.
        /// </summary>
        private static readonly TimeSpan MAX_TOTAL_RETRY_DELAY = TimeSpan.FromSeconds(60);
        private string clientId = "";
        private string tenantId = "";
        private string clientSecret = "";
        private string senderEmail = "";
        /// <summary>
        /// With this default, data-URI images in the body become inline attachments unless
        /// ImageHandling is changed before sending.
        /// </summary>
        private ImagesEmbedding imageHandling = ImagesEmbedding.InlineContentId;
        /// <summary>
        /// Leaves every setting empty, so the properties must be set before sending or
        /// SendMailAsync returns its "required" error.
        /// </summary>
        public SoGraphMail() { }
        /// <summary>
        /// All four strings pass through InputSanitizer.Sanitize, as they do when set through the
        /// properties below, so both ways of configuring store values alike; imageHandling is
        /// stored unchanged.
        /// </summary>
        public SoGraphMail(string _clientId,string _tenantId,string _clientSecret,string _senderEmail,ImagesEmbedding imageHandling)
        {
            clientId = InputSanitizer.Sanitize(_clientId);
            tenantId = InputSanitizer.Sanitize(_tenantId);
            clientSecret = InputSanitizer.Sanitize(_clientSecret);
            senderEmail = InputSanitizer.Sanitize(_senderEmail);
            this.imageHandling = imageHandling;
        }

        public bool ValidateSettings()
        {
            // Each else pairs with the nearest unmatched if, so the result is true only when all
            // four settings are non-empty. SendMailAsync does its own check and tests the
            // fromEmail argument instead of senderEmail.
            if (!String.IsNullOrEmpty(clientId))
            if (!String.IsNullOrEmpty(tenantId))
            if (!String.IsNullOrEmpty(clientSecret))
            if (!String.IsNullOrEmpty(senderEmail))
				return true;
                else
                return false;
            else
            return false;
			else
            return false;
			else
            return false;
        }


        public string ClientID { get { return clientId; } set { clientId = InputSanitizer.Sanitize(value); } }
        public string TenantID { get { return tenantId; } set { tenantId = InputSanitizer.Sanitize(value); } }
        public string ClientSecret { get { return clientSecret; } set { clientSecret = InputSanitizer.Sanitize(value); } }
        public string SenderEmail { get { return senderEmail; } set { senderEmail = InputSanitizer.Sanitize(value); } }
        public ImagesEmbedding ImageHandling { get { return imageHandling; } set { imageHandling = value; } }

        private List<string> SplitRecipients(string recipients)
        {
            // Null or empty input gives null rather than an empty list, and BuildRecipients passes
            // that null on unchanged.
            if (!String.IsNullOrEmpty(recipients))
            {
                // Entries are split on ';' or ','. They are not trimmed; empty or blank entries,
                // as from a trailing separator, are dropped.
                string[] recipientsArray = recipients.Split(new char[2] { ';', ',' });
                if(recipientsArray != null)
                    if(recipientsArray.Length > 0)
                    {
                        List<string> recipientsList = recipientsArray.ToList();
                        // Entries that begin with "undefined", in any letter case, are also
                        // dropped. If every entry is dropped the result is an empty list, not
                        // null.
                        recipientsList.RemoveAll(x => string.IsNullOrWhiteSpace(x) || x.StartsWith("undefined", StringComparison.OrdinalIgnoreCase));
                        return recipientsList;
                    }                    
            }
            return null;
        }

        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            List<string> recipientsList = SplitRecipients(recipients),
                ccList = SplitRecipients(ccRecipients),
                bccList = SplitRecipients(bccRecipients);
            // Blocks the calling thread until the async send finishes; the send reports its own
            // errors in the returned result.
            return SendMailAsync(fromEmail, recipientsList, ccList, bccList, subject, body, attachments).Result;
        }
        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        // Helper method to build Recipient lists from email addresses
        private List<Recipient> BuildRecipients(List<string> emailAddresses)
        {
            // A null list stays null, so the message gets no recipients of that kind.
            if (emailAddresses == null )
            {
                return null;
            }

            var recipients = new List<Recipient>();
            foreach (var email in emailAddresses)
            {
                string displayName = string.Empty;
                string cleanEmail = email;
                
                // Extract display name if email is in format "Name <email@domain.com>"
                int startIndex = email.IndexOf('<');
                if(startIndex != -1)
                {
                    try
                    {
                        displayName = email.Substring(0, startIndex);
                        cleanEmail = email.Substring(startIndex + 1, email.Length - startIndex - 2);
                    }
                    catch
                    {
                        // Reached when '<' is the last character and the length becomes negative.
                        // The whole entry is used as the address, but displayName already holds
                        // the text before '<'.
                        cleanEmail = email;
                    }
                }
                var recipient = new Recipient
                {
                    EmailAddress = new EmailAddress
                    {
                        Address = cleanEmail
                    }
                };
                
                if (!String.IsNullOrEmpty(displayName))
                {
                    recipient.EmailAddress.Name = displayName;
                }
                
                recipients.Add(recipient);
            }
            
            return recipients;
        }

        private static bool IsRetryableStatusCode(int statusCode)
        {
            // 429 (too many requests), 503 (service unavailable) and 504 (gateway timeout) are
            // retried; any other code ends the send at once.
            return statusCode == 429 || statusCode == 503 || statusCode == 504;
        }

        private static TimeSpan GetRetryAfterDelay(HttpResponseHeaders headers, int attemptNumber)
        {
            RetryConditionHeaderValue retryAfter = headers != null ? headers.RetryAfter : null;
            if (retryAfter != null)
            {
                // A Retry-After given in seconds wins. For example, 120 seconds is cut to the
                // 60-second cap.
                if (retryAfter.Delta.HasValue && retryAfter.Delta.Value > TimeSpan.Zero)
                    return CapRetryDelay(retryAfter.Delta.Value);

                DateTimeOffset? date = retryAfter.Date;
                if (date.HasValue)
                {
                    // The date form of Retry-After becomes the time left until that date; a date
                    // already past falls through to the backoff.
                    TimeSpan timeSpan = date.Value - DateTimeOffset.Now;
                    if (timeSpan > TimeSpan.Zero)
                        return CapRetryDelay(timeSpan);
                }
            }

            // Exponential backoff when the header gives nothing usable: attempts 1 to 4 wait 1, 2,
            // 4 and 8 seconds.
            return CapRetryDelay(TimeSpan.FromSeconds(Math.Pow(2.0, attemptNumber - 1)));
        }

        private static TimeSpan CapRetryDelay(TimeSpan requestedDelay)
        {
            // Returns the smaller of the request and the cap, so no single wait exceeds 60
            // seconds.
            if (!(requestedDelay > MAX_TOTAL_RETRY_DELAY))
                return requestedDelay;
            return MAX_TOTAL_RETRY_DELAY;
        }

        private List<Attachment> ProcessEmbeddedImages(ref string htmlBody)
        {
            // The whole body is parsed as HTML so that img nodes can be found and their src
            // rewritten. On success, the caller's body is replaced by the re-serialized document.
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(htmlBody);

            // Find all images in the HTML
            var imageNodes = doc.DocumentNode.SelectNodes("//img");
            // With no img tags at all, the body is left untouched and no inline attachments are
            // added.
            if (imageNodes == null)
            {
                // No images found, return null for attachments
                return null;
            }

            List<Attachment> attachments = new List<Attachment>();

            if(imageNodes != null)
            foreach (var imageNode in imageNodes)
            {
                if (imageNode.Attributes.Contains("src"))
                {
                    string srcValue = imageNode.Attributes["src"].Value;

                    // Extract the base64 data of an image embedded using data URI
                    string base64Data = Regex.Match(srcValue, @"data:image/(?<type>[^;]+);base64,(?<data>.+)").Groups["data"].Value;
                    // A src that is not a base64 image data URI, such as a web URL, gives an empty
                    // group and is left unchanged.
                    if (base64Data != "")
                    {
                        // Each image gets a fresh GUID, which is used both as the attachment's
                        // ContentId and in the cid: reference written into src.
                        string id = Guid.NewGuid().ToString();

                        // Convert base64 to byte array
                        byte[] imageBytes = Convert.FromBase64String(base64Data);

                        // Keeps the subtype exactly as written in the URI, for example
                        // "data:image/svg+xml;base64,..." gives "image/svg+xml".
                        string mimeType = "image/" + Regex.Match(srcValue, @"data:image/(?<type>[^;]+);").Groups["type"].Value;

                        if (imageBytes != null)
                        {
                            // Create an attachment for the inline image
                            var inlineAttachment = new FileAttachment
                            {
                                ContentBytes = imageBytes,
                                ContentId = id,// to keep value of ContentID for using in HTML body
                                ContentType = mimeType,
                                Name = "image",
                                IsInline= true,
                                Size=imageBytes.Length,
                            };

                            attachments.Add(inlineAttachment);
                        }

                        // Update the src to reference the CID
                        imageNode.Attributes["src"].Value = $"cid:{id}";
                    }
                }
            }

            // Save the updated HTML
            htmlBody = doc.DocumentNode.OuterHtml;
            // Can be an empty list when img tags exist but none carry data URIs; the body has
            // still been re-serialized by then.
            return attachments;
        }
        // Async method that does the actual work
        private async Task<SoSendMailResult> SendMailAsync(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            // Starts as a failure and becomes true only after the Graph post returns without an
            // exception.
            var result = new SoSendMailResult() { errorMessage = string.Empty, result = false };

            // Check if required settings are provided
            if (String.IsNullOrEmpty(this.clientId) ||
                String.IsNullOrEmpty(this.tenantId) ||
                String.IsNullOrEmpty(this.clientSecret) ||
                String.IsNullOrEmpty(fromEmail))
            {
                result.errorMessage = "Client ID, Tenant ID, Client Secret, and From Email are required for sending mail.";
                return result;
            }
            // Overwrites the stored sender with fromEmail without sanitizing it, so SenderEmail
            // afterwards shows the last sender used.
            this.senderEmail = fromEmail;
            // The ".default" scope asks for the application permissions granted to the app
            // registration, which is what the client-credentials flow needs.
            string[] scopes = { "https://graph.microsoft.com/.default" };
			
            List<Attachment> embeddedAttachements=null;
            // Any other ImagesEmbedding value leaves data-URI images in the body as they are.
            if (this.imageHandling== ImagesEmbedding.InlineContentId)
            try 
            {                
                embeddedAttachements=this.ProcessEmbeddedImages(ref body);
            } catch (System.Exception ex)
            {
                result.errorMessage=ex.Message;
            }                  
			
			// Each list is replaced by what SplitRecipients returns for it, and that result is
			// what BuildRecipients turns into Graph recipients.
			toRecipient = SplitRecipients(toRecipient);
            ccRecipient = SplitRecipients(ccRecipient);
            bccRecipient = SplitRecipients(bccRecipient);
            
            // Convert recipient strings to Recipient objects
            var message = new Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body
                },
                ToRecipients = this.BuildRecipients(toRecipient),
                CcRecipients = this.BuildRecipients(ccRecipient),
                BccRecipients = this.BuildRecipients(bccRecipient)
            };

            try
            {   
                
                // A path that does not exist is skipped silently. Once the list is non-null,
                // Attachments is set even if no file was read.
                if (attachments != null)
                {              
                    List<Attachment> filesAttachements = new List<Attachment>();
                    try
                    {
                        foreach (var attach in attachments)
                        {
                            if (File.Exists(attach))
                            {
                                byte[] fileBytes = File.ReadAllBytes(attach);
                                if (fileBytes != null)
                                {
                                    var emailAttachment = new FileAttachment
                                    {
                                        ContentBytes = fileBytes,
                                        Name = Path.GetFileName(attach)
                                    };
                                    filesAttachements.Add(emailAttachment);
                                }
                            }
                        }
                        
                        // Add attachments to the email
                        message.Attachments= filesAttachements;
                    }
                    catch (System.Exception ex)
                    {
                        // If any file fails to read, the mail is not sent and this text is
                        // returned in errorMessage.
                        result.errorMessage=$"Error reading attachment: {ex.Message}";
                        return result;
                    }
                }
                // After processing images, add any inline image attachments to the main message
                if (embeddedAttachements != null)
                {
                    // Initialize attachments if null
                    if (message.Attachments == null)
                    {
                        message.Attachments = new List<Attachment>();
                    }

                    // Inline images are added after any file attachments.
                    foreach (var attachment in embeddedAttachements)
                    {
                        message.Attachments.Add(attachment);
                    }
                }

                // Application permissions using client credentials flow

                // Acquire a token using the client secret
                var app = ConfidentialClientApplicationBuilder.Create(this.clientId)
                    .WithClientSecret(this.clientSecret)
                    .WithAuthority(new Uri($"https://login.microsoftonline.com/{this.tenantId}"), true)
                    .Build();
                // A new client application is built on each send, so its token cache starts empty.
                // Errors such as a wrong secret or tenant are caught below and end up in
                // errorMessage.
                var authResult = await app.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);
                string accessToken = authResult.AccessToken;

                // Create the Microsoft Graph client
                using (var httpClient = new HttpClient())
                {
                    httpClient.BaseAddress = new Uri("https://graph.microsoft.com/v1.0/");
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                    // No authentication provider is passed, so the Bearer token reaches Graph only
                    // through this HttpClient's default Authorization header.
                    var graphClient = new GraphServiceClient(httpClient, null, null);

                    await SendMessageWithRetryAsync(graphClient, fromEmail, message).ConfigureAwait(false);
                }

   
                // Reached only when the token request and the send, with its retries, both
                // completed without an exception.
                result.result = true;
            }
            catch (Exception ex)
            {
                // Also catches a ServiceException that SendMessageWithRetryAsync rethrows after
                // its last attempt, so the caller sees only the message text.
                result.errorMessage= $"{ex.Message}" ;
            }

            return result;
        }

        private async Task SendMessageWithRetryAsync(GraphServiceClient graphClient, string senderEmail, Message message)
        {
            int attemptNumber = 1;

            while (true)
            {
                try
                {
                    // Posts to the sendMail action of the sender's mailbox, and with
                    // SaveToSentItems a copy is kept in that mailbox's Sent Items.
                    await graphClient.Users[senderEmail].SendMail.PostAsync(new Microsoft.Graph.Users.Item.SendMail.SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = true
                    }).ConfigureAwait(false);
                    return;
                }
                catch (ServiceException ex)
                {
                    int value = ex.ResponseStatusCode;
                    // Example: a 429 on attempts 1 to 4 with no Retry-After waits 1, 2, 4 and 8
                    // seconds, and a fifth failure is rethrown. A 400 is rethrown at once, and
                    // exceptions other than ServiceException are not caught here at all.
                    if (!IsRetryableStatusCode(value) || attemptNumber >= MAX_RETRY_ATTEMPTS)
                        throw;

                    // The same Message object is posted again after the wait, so recipients and
                    // attachments are not rebuilt between attempts.
                    await Task.Delay(SoGraphMail.CapRetryDelay(SoGraphMail.GetRetryAfterDelay(ex.ResponseHeaders, attemptNumber))).ConfigureAwait(false);
                }

                attemptNumber++;
            }
        }
    }
}
