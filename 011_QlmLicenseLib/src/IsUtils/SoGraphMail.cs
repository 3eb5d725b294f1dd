#nullable enable
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;

namespace IsUtils
{
    /// <summary>
    /// Helper class to send e-mails using the Microsoft Graph API
    /// via the official Microsoft Graph .NET SDK (Microsoft.Graph namespace).
    /// </summary>
    /// <remarks>
    /// Requires: 
    ///   - Microsoft.Identity.Client
    ///   - Microsoft.Graph
    ///   - HtmlAgilityPack (for inline image embedding)
    /// </remarks>
    public partial class SoGraphMail
    {
        public static string MICROSOFT_GRAPH_API = "https://graph.microsoft.com/";
        public static string MICROSOFT_GRAPH_API_CLIENT_ID = "";
        public static string MICROSOFT_GRAPH_API_TENANT_ID = "";
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = "";
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = "";
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = "";
        const int MAX_RETRIES = 5;
        static readonly TimeSpan MAX_DELAY = TimeSpan.FromSeconds(60);
        #region CONSTRUCTION AND PROPERTIES
        string _clientID = "";
        string _tenantID = "";
        string _clientSecret = "";
        string _senderEmail = "";
        ImagesEmbedding _imageHandling = ImagesEmbedding.InlineContentId;

        public SoGraphMail()
        { // Empty constructor for deserialization
        }
        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret,
            string _senderEmail, ImagesEmbedding imageHandling)
        {
            // Trim throws on null arguments, so every value passed here must be non-null. The
            // property setters have the same rule.
            _clientID = _clientId.Trim();
            _tenantID = _tenantId.Trim();
            this._clientSecret = _clientSecret.Trim();
            this._senderEmail = _senderEmail.Trim();
            _imageHandling = imageHandling;
        }

        /// <summary>
        /// Use this method to verify if some setting is missing
        /// </summary>
        public bool ValidateSettings()
        {
            // All four values must be non-empty. Whitespace-only values cannot occur here, because
            // the setters trim them.
            if (!string.IsNullOrEmpty(_clientID))
                if (!string.IsNullOrEmpty(_tenantID))
                    if (!string.IsNullOrEmpty(_clientSecret))
                        if (!string.IsNullOrEmpty(_senderEmail))
                            return true;
            return false;
        }

        public string ClientID
        {
            get { return _clientID; }
            set { _clientID = value.Trim(); }
        }
        public string TenantID
        {
            get { return _tenantID; }
            set { _tenantID = value.Trim(); }
        }
        public string ClientSecret
        {
            get { return _clientSecret; }
            set { _clientSecret = value.Trim(); }
        }
        public string SenderEmail
        {
            get { return _senderEmail; }
            set { _senderEmail = value.Trim(); }
        }
        public ImagesEmbedding ImageHandling
        {
            get { return _imageHandling; }
            set { _imageHandling = value; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Splits a string into a list of recipients
        /// </summary>
        /// <param name="recipients">Recipients Emails separated by ; or ,</param>
        /// <returns>A list of strings (e-mails) or null if the string is empty</returns>
        private List<string>? ToRecipientList(string recipients)
        {
            // Null or empty input returns null. BuildRecipientList passes that null on, so the
            // matching recipient collection is left unset.
            if (!string.IsNullOrEmpty(recipients))
            {
                // Splits on both ';' and ','. A display name that contains a comma is therefore
                // split into two entries. Empty pieces from doubled or trailing separators are
                // removed, and entries made only of spaces are dropped below.
                var splitedRecipients = recipients.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (splitedRecipients != null && splitedRecipients.Length > 0)
                {
                    var recipientsList = splitedRecipients.ToList();
                    // Any recipient that contains the placeholder address, in any letter case, is
                    // dropped. A list that held only placeholders comes back empty, not null.
                    recipientsList.RemoveAll(r => string.IsNullOrWhiteSpace(r) || r.Contains("empty@empty.com", StringComparison.OrdinalIgnoreCase));
                    return recipientsList;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends an e-mail using the Microsoft Graph API and returns to the caller if the message was sent or not
        /// </summary>
        /// <param name="fromEmail">Sender e-mail address</param>
        /// <param name="recipients">List of recipients' e-mail addresses</param>
        /// <param name="subject">E-mail subject</param>
        /// <param name="body">E-mail body text</param>
        /// <param name="attachments">(Optional) List of file paths to add as attachments</param>
        /// <returns>The send result indicating success or failure.</returns>
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients,
            string bccRecipients, string subject, string body, List<string>? attachments)
        {
            List<string>? recipientList = ToRecipientList(recipients),
                ccRecipientList = ToRecipientList(ccRecipients),
                bccRecipientList = ToRecipientList(bccRecipients);
            return SendMail(fromEmail, recipientList, ccRecipientList, bccRecipientList, subject, body, attachments);
        }

        /// <summary>
        /// Sends an e-mail using the Microsoft Graph API and returns to the caller if the message was sent or not
        /// </summary>
        /// <param name="fromEmail">Sender e-mail address</param>
        /// <param name="toRecipient">List of recipients' e-mail addresses</param>
        /// <param name="subject">E-mail subject</param>
        /// <param name="body">E-mail body text</param>
        /// <param name="attachments">(Optional) List of file paths to add as attachments</param>
        /// <returns>The send result indicating success or failure.</returns>
        public SoSendMailResult SendMail(string fromEmail, List<string>? toRecipient,
            List<string>? ccRecipient, List<string>? bccRecipient,
            string subject, string body, List<string>? attachments)
        {
            // Blocks on the async send by reading .Result. The awaits inside use
            // ConfigureAwait(false), so they do not need to resume on the caller's context.
            return SendMailGraphApiInternal(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }
        #endregion

        #region Recipients handling

        /// <summary>
        /// Builds a list of Recipient instances for use in message recipient collections.
        /// Handles both "DisplayName &lt;email@domain.com&gt;" format and plain email addresses.
        /// </summary>
        private List<Recipient>? BuildRecipientList(List<string>? addresses)
        {
            // A null list stays null, while an empty list produces an empty collection.
            if (addresses == null) return null;

            var list = new List<Recipient>();
            foreach (var addr in addresses)
            {
                string trimmed = addr.Trim();
                int openBracket = trimmed.IndexOf('<');
                string displayName = string.Empty;
                string email = trimmed;

                if (openBracket >= 0)
                {
                    try
                    {
                        displayName = trimmed.Substring(0, openBracket).Trim();
                        email = trimmed.Substring(openBracket + 1, (trimmed.Length - openBracket - 2));
                    }
                    catch
                    {
                        email = addr;
                    }
                }

                var recipient = new Recipient
                {
                    EmailAddress = new EmailAddress { Address = email }
                };

                if (!string.IsNullOrEmpty(displayName))
                    recipient.EmailAddress.Name = displayName;

                list.Add(recipient);
            }
            return list;
        }

        #endregion

        #region Microsoft Graph Send Mail operation

        /// <summary>
        /// Internal implementation of SendMail using the Microsoft Graph .NET SDK (Graph Service Client).
        /// Constructs a Message object, attaches files, adds inline images (if any), and sends it.
        /// </summary>
        /// <param name="fromAddress">Sender email address</param>
        /// <param name="toAddresses">List of To recipients</param>
        /// <param name="ccAddresses">List of CC recipients</param>
        /// <param name="bccAddresses">List of BCC recipients</param>
        /// <param name="subject">Email subject</param>
        /// <param name="body">HTML body text</param>
        /// <param name="attachments">List of file paths to attach</param>
        /// <returns>SoSendMailResult indicating success or failure</returns>
        private async Task<SoSendMailResult> SendMailGraphApiInternal(string fromAddress, List<string>? toAddresses,
            List<string>? ccAddresses, List<string>? bccAddresses,
            string subject, string body, List<string>? attachments)
        {
            var result = new SoSendMailResult
            {
                result = false,
                errorMessage = string.Empty
            };

            // The stored sender is not checked here, because the passed fromAddress replaces it.
            // ValidateSettings checks the stored sender instead.
            if (string.IsNullOrEmpty(_clientID) ||
                string.IsNullOrEmpty(_tenantID) ||
                string.IsNullOrEmpty(_clientSecret) ||
                string.IsNullOrEmpty(fromAddress))
            {
                result.errorMessage = "Missing required settings to send email.";
                return result;
            }

            // Overwrites the stored sender with the address passed by the caller. This change
            // persists on the instance after the call.
            _senderEmail = fromAddress;

            // 0. Handle inline image embedding (extract images from HTML body)
            List<Microsoft.Graph.Models.Attachment>? inlineImages = null;
            if (_imageHandling == ImagesEmbedding.InlineContentId)
            {
                try
                {
                    // A failure here is only recorded. The message is still sent without inline
                    // images, and a later successful send does not clear this errorMessage.
                    inlineImages = ProcessInlineImages(ref body);
                }
                catch (Exception ex)
                {
                    result.errorMessage = ex.Message;
                }
            }

            // Copies each list, so later changes cannot alter the caller's lists.
            toAddresses = toAddresses?.ToList();
            ccAddresses = ccAddresses?.ToList();
            bccAddresses = bccAddresses?.ToList();

            // 1. Build the Message
            var message = new Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body
                },
                ToRecipients = BuildRecipientList(toAddresses),
                CcRecipients = BuildRecipientList(ccAddresses),
                BccRecipients = BuildRecipientList(bccAddresses)
            };

            // 2. Attach files as binary attachments using the SDK model
            if (attachments != null)
            {
                try
                {
                    var attachmentList = new List<Microsoft.Graph.Models.Attachment>();
                    foreach (var filePath in attachments)
                    {
                        // Paths that do not exist are skipped silently, with no error reported.
                        if (File.Exists(filePath))
                        {
                            var fileBytes = File.ReadAllBytes(filePath);
                            var fileAttachment = new FileAttachment
                            {
                                ContentBytes = fileBytes,
                                Name = Path.GetFileName(filePath)
                            };
                            attachmentList.Add(fileAttachment);
                        }
                    }

                    message.Attachments = attachmentList;
                }
                catch (Exception ex)
                {
                    // A read failure stops the send and is reported in the result.
                    result.errorMessage = $"Unable to read or attach file. Error: {ex.Message}";
                    return result;
                }
            }

            // 3. Add inline images if any (these are already part of the HTML body via cid references)
            if (inlineImages != null)
            {
                // The attachment list can still be null when no file list was given, or when
                // reading the files failed.
                if (message.Attachments == null)
                    message.Attachments = new List<Microsoft.Graph.Models.Attachment>();

                foreach (var img in inlineImages)
                {
                    message.Attachments.Add(img);
                }
            }

            try
            {
                // 4. Acquire an access token and build the Microsoft Graph client
                string[] scopes = new[] { "https://graph.microsoft.com/.default" };

                var authority = new Uri(string.Format("", _tenantID));
                var app = ConfidentialClientApplicationBuilder.Create(_clientID)
                    .WithClientSecret(_clientSecret)
                    .WithAuthority(authority, true)
                    .Build();
                // Uses the client-credentials flow, so the token is app-only with the ".default"
                // scope. A new application is built on every send.
                var authResult = await app.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);
                string accessToken = authResult.AccessToken;

                using var httpClient = new HttpClient();
                httpClient.BaseAddress = new Uri("");
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("", accessToken);
                var client = new GraphServiceClient(httpClient);

                // 5. Send the message via the Microsoft Graph API
                await SendMessageAsync(client, fromAddress, message).ConfigureAwait(false);
                // Set only after the send returns without throwing. Earlier non-fatal errors can
                // therefore coexist with result = true.
                result.result = true;
            }
            catch (Exception ex)
            {
                result.errorMessage = ex.Message;
            }

            return result;
        }
        #endregion

        #region Graph API retry/throttle helpers

        /// <summary>
        /// Checks whether the given HTTP status code is a throttle or transient error
        /// that warrants a retry attempt.
        /// </summary>
        private static bool IsRetryableStatusCode(int statusCode)
        {
            return statusCode == 429 || // Too Many Requests - throttle
                   statusCode == 503 || // Service Unavailable
                   statusCode == 504;   // Gateway Timeout
        }

        /// <summary>
        /// Gets the recommended delay from the Graph API throttle response headers.
        /// Prefers the Retry-After delta; falls back to the Retry-After date.
        /// </summary>
        private static TimeSpan GetRetryAfterDelay(HttpResponseHeaders? headers, int attemptNumber)
        {
            var nextRetryDate = headers?.RetryAfter;
            if (nextRetryDate != null)
            {
                // A zero or negative delta is ignored, and the absolute date is tried next.
                if (nextRetryDate.Delta != null && nextRetryDate.Delta.Value.TotalSeconds > 0)
                    return Clamp(nextRetryDate.Delta.Value);
                if (nextRetryDate.Date != null)
                {
                    // Measured against the local clock. A date already in the past falls through
                    // to backoff.
                    var delta = nextRetryDate.Date.Value - DateTimeOffset.Now;
                    if (delta.TotalSeconds > 0)
                        return Clamp(delta);
                }
            }

            // Exponential backoff capped at MAX_DELAY
            return Clamp(TimeSpan.FromSeconds(Math.Pow(2, attemptNumber - 1)));
        }

        /// <summary>
        /// Clamps the delay so it never exceeds MAX_DELAY.
        /// </summary>
        private static TimeSpan Clamp(TimeSpan delay)
        {
            // Only the upper bound is enforced. Values of zero or below pass through unchanged.
            return delay > MAX_DELAY ? MAX_DELAY : delay;
        }

        #endregion

        #region Inline image handling

        /// <summary>
        /// Parses the HTML body, detects inline data-URI images, extracts them as
        /// FileAttachment instances and replaces the data URI with a cid reference.
        /// </summary>
        private List<Microsoft.Graph.Models.Attachment>? ProcessInlineImages(ref string body)
        {
            var htmlDoc = new HtmlAgilityPack.HtmlDocument();
            htmlDoc.LoadHtml(body);

            var images = htmlDoc.DocumentNode.SelectNodes("//img");
            if (images == null)
                return null;

            var imageList = new List<Microsoft.Graph.Models.Attachment>();

            foreach (var img in images)
            {
                if (img.Attributes.Contains("src"))
                {
                    string src = img.Attributes["src"].Value;
                    // An empty captured group means the src is not an embedded data image. Such an
                    // image keeps its src unchanged and gets no attachment.
                    string base64String = Regex.Match(src, "").Groups[""].Value;

                    if (base64String != "")
                    {
                        // A fresh GUID for each image keeps ContentIds unique, even when the same
                        // data URI appears more than once.
                        string contentId = Guid.NewGuid().ToString();
                        // Throws FormatException on malformed base64. The caller catches it, keeps
                        // the original body, and sends the message without any inline attachments.
                        var imageBytes = Convert.FromBase64String(base64String);
                        string mimeType = "image/" + Regex.Match(src, "").Groups[""].Value;

                        if (imageBytes != null)
                        {
                            var fileAttachment = new FileAttachment
                            {
                                ContentBytes = imageBytes,
                                ContentType = mimeType,
                                Name = "",
                                ContentId = contentId,
                                IsInline = true,
                                Size = imageBytes.Length
                            };

                            imageList.Add(fileAttachment);
                        }

                        // The src is rewritten to "cid:" plus the same ContentId given to the
                        // attachment. This lets the mail client resolve the image to that inline
                        // part, so the two values must stay identical.
                        img.Attributes["src"].Value = "cid:" + contentId;
                    }
                }
            }

            // The serialized document replaces the caller's body only after every image was
            // processed. An exception before this point leaves the body unchanged.
            body = htmlDoc.DocumentNode.OuterHtml;

            return imageList;
        }
        #endregion
    }
}
