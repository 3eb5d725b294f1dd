/*
 * Sends HTML mail through Microsoft Graph as an application, using a client-credentials token. A
 * caller sets the app credentials through the constructor or the properties, then calls SendMail.
 * Address strings are split and parsed into Graph recipients, and base64 data-URI images in the
 * body can be moved into inline attachments referenced by content ID. Listed files are attached as
 * well. SendMailAsync then gets a fresh token, builds a GraphServiceClient on a
 * bearer-authenticated HttpClient, and passes the message to SendGraphMailAsync, which retries
 * throttling and availability errors with a capped delay. Most failures are reported in the
 * returned SoSendMailResult rather than thrown.
 */
using HtmlAgilityPack;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace IsUtils
{
    public class SoGraphMail
    {
        /// <summary>
        /// Token scope for the client-credentials request; the /.default suffix asks for the
        /// application permissions already granted to the app registration.
        /// </summary>
        public static String MICROSOFT_GRAPH_API = "https://graph.microsoft.com/.default";
        public static String MICROSOFT_GRAPH_API_CLIENT_ID = "";
        public static String MICROSOFT_GRAPH_API_TENANT_ID = "";
        public static String MICROSOFT_GRAPH_API_CLIENT_SECRET = "";
        public static String MICROSOFT_GRAPH_API_SENDER_EMAIL = "";
        public static String MICROSOFT_GRAPH_API_IMAGE_HANLDING = "";

        private String clientID = "";
        private String tenantID = "";
        private String clientSecret = "";
        private String senderEmail = "";
        /// <summary>
        /// Controls whether SendMailAsync turns base64 data-URI images in the body into inline
        /// attachments; only InlineContentId calls ExtractImages, and any other value sends the
        /// body as given.
        /// </summary>
        private ImagesEmbedding imageHandling = ImagesEmbedding.InlineContentId;
        /// <summary>
        /// Total send attempts, the first one included: with 5, up to four waits happen before the
        /// error from the fifth attempt propagates.
        /// </summary>
        private const int MaxGraphRetryCount = 5;
        /// <summary>
        /// Upper bound for any single wait, whether it comes from Retry-After or from backoff.
        /// </summary>
        private static readonly TimeSpan MaxGraphRetryDelay = TimeSpan.FromSeconds(60);

        public SoGraphMail()
        {

        }

        /// <summary>
        /// Every argument is trimmed, so none may be null; the parameterless constructor leaves all
        /// credentials empty until the properties are set.
        /// </summary>
        public SoGraphMail(String _clientId, String _tenantId, String _clientSecret, String _senderEmail, ImagesEmbedding imageHandling)
        {
            this.clientID = _clientId.Trim();
            this.tenantID = _tenantId.Trim();
            this.clientSecret = _clientSecret.Trim();
            this.senderEmail = _senderEmail.Trim();
            this.imageHandling = imageHandling;
        }

        /// <summary>
        /// True only when all four strings are non-empty; SendMailAsync makes its own check, using
        /// its fromEmail argument in place of senderEmail.
        /// </summary>
        public bool ValidateSettings()
        {
            if (!String.IsNullOrEmpty(this.clientID) && !String.IsNullOrEmpty(this.tenantID) && !String.IsNullOrEmpty(this.clientSecret) && !String.IsNullOrEmpty(this.senderEmail))
            {
                return true;
            }
            return false;
        }

        public String ClientID
        {
            get { return this.clientID; }
            // Setters trim like the constructor, so assigning null throws.
            set { this.clientID = value.Trim(); }
        }

        public String TenantID
        {
            get { return this.tenantID; }
            set { this.tenantID = value.Trim(); }
        }

        public String ClientSecret
        {
            get { return this.clientSecret; }
            set { this.clientSecret = value.Trim(); }
        }

        public String SenderEmail
        {
            get { return this.senderEmail; }
            set { this.senderEmail = value.Trim(); }
        }

        public ImagesEmbedding ImageHandling
        {
            get { return this.imageHandling; }
            set { this.imageHandling = value; }
        }


        /// <summary>
        /// Returns null for null or empty input, and the Message then carries a null recipient
        /// collection of that kind.
        /// </summary>
        private List<String> SplitEmails(String recipients)
        {
            if ((!String.IsNullOrEmpty(recipients)))
            {
                // Both ';' and ',' separate addresses. Entries are not trimmed here;
                // ConvertRecipients trims them. Empty or blank entries are dropped.
                var sortedarr = recipients.Split(new char[] { ';', ',' });
                if (sortedarr != null && sortedarr.Length > 0)
                {
                    var sortedList =  sortedarr.ToList<String>();
                    sortedList.RemoveAll(String.IsNullOrWhiteSpace);
                    return sortedList;
                }
            }

            return null;
        }

        /// <summary>
        /// Blocks on the async path through Result; a null list means no recipients of that kind.
        /// </summary>
        public SoSendMailResult SendMail(String fromEmail, String recipients, String ccRecipients, String bccRecipients, String subject,
           String body, List<String>? attachments)
        {
            var recipientList = SplitEmails(recipients);
            var ccRecipientList = SplitEmails(ccRecipients);
            var bccRecipientList = SplitEmails(bccRecipients);
            return SendMailAsync(fromEmail, recipientList, ccRecipientList, bccRecipientList, subject, body, attachments).Result;
        }

        public SoSendMailResult SendMail(String fromEmail, List<String> toRecipient, List<String> ccRecipient,  List<String> bccRecipient, String subject,
            String body, List<String>? attachments)
        {

            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        /// <summary>
        /// Accepts either a bare address or "Display Name &lt;address&gt;"; null input gives null,
        /// not an empty list.
        /// </summary>
        private List<Recipient>? ConvertRecipients(List<String>? recipients)
        {
            if (recipients==null) {  return null; }
            var result = new List<Recipient>();

            foreach (var recipient in recipients)
            {
                String display_name = "";
                String store_email = recipient.Trim();
                var idx = recipient.IndexOf("<", StringComparison.Ordinal);
                if (idx != -1)
                {
                    try
                    {
                        display_name = recipient.Substring(0, idx).Trim();
                        store_email = recipient.Substring(idx + 1, recipient.TrimEnd().Length - idx - 2);
                    }
                    catch
                    {
                        // A negative length makes Substring throw, as for "a<", where 2 - 1 - 2 is
                        // -1; the raw, untrimmed entry is then used as the address.
                        store_email = recipient;
                    }
                }
                Recipient recipient_item = new Recipient();
                var emailAddress = new EmailAddress();
                emailAddress.Address = store_email;
                recipient_item.EmailAddress = emailAddress;
                if(!String.IsNullOrEmpty(display_name) )
                {
                    recipient_item.EmailAddress.Name = display_name;
                }
                result.Add(recipient_item);
            }

            return result;
        }


        /// <summary>
        /// Returns result false with an errorMessage on each handled failure; result becomes true
        /// only after Graph accepts the send.
        /// </summary>
        private async Task<SoSendMailResult> SendMailAsync(String fromEmail, List<String> recipients, List<String>? ccRecipients,
                List<String>? bccRecipients, String subject, String body, List<String>? attachments)
        {
            var sendMailResult = new SoSendMailResult();
            sendMailResult.errorMessage = string.Empty;
            sendMailResult.result = false;
           

            // A passing fromEmail then replaces senderEmail, so the instance keeps the last sender
            // used.
            if (String.IsNullOrEmpty(this.clientID) || String.IsNullOrEmpty(this.tenantID) || String.IsNullOrEmpty(this.clientSecret) || String.IsNullOrEmpty(fromEmail))
            {
                sendMailResult.errorMessage = "Invalid settings!";
                return sendMailResult;
            }

            this.senderEmail = fromEmail;
            var scopes = new[] { SoGraphMail.MICROSOFT_GRAPH_API };

            List<Attachment>? images = null;
            if (this.imageHandling == ImagesEmbedding.InlineContentId)
            {

                // A failure here, such as bad base64 in a data URI, records the error but does not
                // stop the send; body keeps its original HTML, so the mail can still go out with
                // result true and a non-empty errorMessage.
                try
                {
                    images = ExtractImages(ref body);
                }
                catch (Exception ex)
                {
                    sendMailResult.errorMessage = ex.ToString();
                }
            }
            var cleanedRecipients = ConvertRecipients(recipients);
            var cleanedCcRecipients = ConvertRecipients(ccRecipients);
            var cleanedBccRecipiens = ConvertRecipients(bccRecipients);

            var message = new Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body
                },
                ToRecipients = (List<Recipient>?)cleanedRecipients,
                CcRecipients = (List<Recipient>?)cleanedCcRecipients,
                BccRecipients = (List<Recipient>?)cleanedBccRecipiens
            };

            if (attachments != null)
            {
                try
                {
                    List<Attachment> attachmentlist = new List<Attachment>();

                    foreach (var attachment in attachments)
                    {
                        // Paths that do not exist, and files for which IOUtils.GetFileContent
                        // returns null, are skipped without failing the send.
                        if (!System.IO.File.Exists(attachment))
                        {
                            continue;
                        }
                        var attachmentBytes = IOUtils.GetFileContent(attachment);
                        if (attachmentBytes != null)
                        {
                            var fileAttachment = new FileAttachment
                            {
                                OdataType = "#microsoft.graph.fileAttachment",
                                Name = System.IO.Path.GetFileName(attachment),
                                ContentBytes = attachmentBytes
                            };
                            attachmentlist.Add(fileAttachment);
                        }

                    }
                    // Set even when every file was skipped, leaving an empty list that the inline
                    // images below are appended to.
                    message.Attachments = attachmentlist;

                }
                catch (Exception ex)
                {
                    // The mail is not sent after this failure; the result reports the error.
                    sendMailResult.errorMessage = "Failed to process attachment: " + ex.ToString();
                    return sendMailResult;
                }
            }

            // Inline images go after the file attachments; ExtractImages returns null when the
            // body has no img element.
            if (images != null)
            {
                if (message.Attachments == null)
                {
                    message.Attachments = new List<Attachment>();
                }
                foreach (var image in images)
                {
                    message.Attachments.Add(image);
                }
            }


            try
            {
                // Configure the client credential
                var confidentialClient = ConfidentialClientApplicationBuilder.Create(this.clientID)
                    .WithClientSecret(this.clientSecret)
                    .WithTenantId(this.tenantID)
                    .Build();
                // A new confidential client and token are created on each send; this class keeps
                // no token between calls.
                var accessTokenResult = await confidentialClient.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);
                var accessToken = accessTokenResult.AccessToken;

                // Start sending email via the Graph SDK
                var httpClient = new System.Net.Http.HttpClient();
                // The token is set as a default header, so the Graph client sends it on every
                // request made through this HttpClient.
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                // Initialize a GraphServiceClient with the HttpClient
                var graphServiceClient = new GraphServiceClient(httpClient);

                await SendGraphMailAsync(graphServiceClient, fromEmail, message).ConfigureAwait(false);

                sendMailResult.result = true;
            }
            catch (Exception ex)
            {
                sendMailResult.errorMessage = ex.ToString();
            }
            return sendMailResult;
        }

        /// <summary>
        /// Posts to the sender's mailbox without saving to Sent Items. Errors that are not
        /// retryable, and the error from the last attempt, are not caught here and reach the catch
        /// in SendMailAsync, so the loop ends only by returning or throwing.
        /// </summary>
        private async Task SendGraphMailAsync(GraphServiceClient graphServiceClient, string fromEmail, Message message)
        {
            for (var attempt = 0; attempt < MaxGraphRetryCount; attempt++)
            {
                try
                {
                    await graphServiceClient.Users[fromEmail].SendMail.PostAsync(new SendMailPostRequestBody
                    {
                        Message = message,
                        SaveToSentItems = false
                    }).ConfigureAwait(false);
                    return;
                }
                catch (ApiException ex) when (IsGraphRetryStatus(ex.ResponseStatusCode) && attempt < MaxGraphRetryCount - 1)
                {
                    // ApiException exposes headers as a plain dictionary; copying them into a
                    // throwaway HttpResponseMessage lets HttpResponseHeaders parse Retry-After
                    // into its typed form.
                    using var response = new System.Net.Http.HttpResponseMessage();
                    if (ex.ResponseHeaders != null)
                    {
                        foreach (var header in ex.ResponseHeaders)
                        {
                            response.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    var delay = GetGraphRetryDelay(response.Headers, attempt);
                    await Task.Delay(delay).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// 429 is throttling, 503 is service unavailable and 504 is gateway timeout; any other
        /// status fails at once.
        /// </summary>
        private static bool IsGraphRetryStatus(int statusCode)
        {
            return statusCode == 429 || statusCode == 503 || statusCode == 504;
        }

        /// <summary>
        /// Uses a positive Retry-After delta first, then a Retry-After date still in the future,
        /// and otherwise exponential backoff.
        /// </summary>
        private static TimeSpan GetGraphRetryDelay(HttpResponseHeaders? responseHeaders, int attempt)
        {
            RetryConditionHeaderValue? retryAfter = responseHeaders != null ? responseHeaders.RetryAfter : null;
            if (retryAfter != null)
            {
                if (retryAfter.Delta != null && retryAfter.Delta.Value > TimeSpan.Zero)
                {
                    return LimitGraphRetryDelay(retryAfter.Delta.Value);
                }

                var retryDate = retryAfter.Date;
                if (retryDate != null)
                {
                    var delay = retryDate.Value.Subtract(DateTimeOffset.UtcNow);
                    if (delay > TimeSpan.Zero)
                    {
                        return LimitGraphRetryDelay(delay);
                    }
                }
            }

            // Backoff of 2^(attempt-1) seconds: attempts 0, 1, 2 and 3 wait 0.5, 1, 2 and 4
            // seconds.
            return LimitGraphRetryDelay(TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)));
        }

        /// <summary>
        /// A Retry-After of 120 seconds becomes 60 seconds; shorter delays pass through unchanged.
        /// </summary>
        private static TimeSpan LimitGraphRetryDelay(TimeSpan delay)
        {
            return delay > MaxGraphRetryDelay ? MaxGraphRetryDelay : delay;
        }

        /// <summary>
        /// Writes htmlContent back through ref only after every image is processed, so a
        /// FormatException from Convert.FromBase64String leaves it unchanged. A non-null result can
        /// be empty when no src is a base64 data URI.
        /// </summary>
        private List<Attachment>? ExtractImages(ref String htmlContent)
        {
            var htmlDoc = new HtmlDocument();
            htmlDoc.LoadHtml(htmlContent);

            var images = new List<Attachment>();
            // SelectNodes returns null, not an empty collection, when nothing matches.
            var imageNodes = htmlDoc.DocumentNode.SelectNodes("//img");
            if (imageNodes == null) { return null; }

            foreach (var img in imageNodes)
            {
                var src = img.GetAttributeValue("src", "");
                // Sources that are not data URIs, such as http links or cid references, fail the
                // match, leave the data group empty and are skipped.
                var match = Regex.Match(src, @"^data:image/(?<type>.*?);base64,(?<data>.*)$");
                var base64Data = match.Groups["data"].Value;

                if (base64Data != "")
                {
                    var imageBytes = Convert.FromBase64String(base64Data);

                    // The same GUID is the attachment's ContentId and the cid: reference written
                    // into src, which ties the inline part to its img element.
                    var imageId = Guid.NewGuid().ToString();

                    // Each image is labelled image/png with a .png name, whatever subtype the data
                    // URI declared.
                    var attachment = new FileAttachment
                    {
                        Name = "image_" + imageId +".png",
                        ContentBytes = imageBytes,
                        ContentType = "image/png",
                        ContentId = imageId,
                        IsInline = true,
                        Size = imageBytes.Length
                    };
                    images.Add(attachment);

                    // Replace src in HTML content with a reference to the embedded image
                    img.SetAttributeValue("src", $"cid:{imageId}");
                }
            }
            // The HTML is written back from the parsed document whenever at least one img element
            // exists, even if no src was replaced.
            htmlContent = htmlDoc.DocumentNode.OuterHtml;
            return images;
        }
    }
}
