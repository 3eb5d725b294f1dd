/*
 * Sends HTML email through Microsoft Graph on behalf of a mailbox, using app-only (client secret)
 * credentials held on the instance. Either public SendMail overload ends in SendMailAsync and
 * waits for it to finish. The string overload first splits each recipient field through
 * SplitEmailAddresses. SendMailAsync checks the settings and can turn embedded base64 images into
 * inline attachments through ProcessMessage. It then adds file attachments, builds recipients with
 * GetRecipientsList, gets a token through MSAL and posts the message as the sender. Credentials
 * and image mode come from the constructor or the properties, and every send replaces the stored
 * sender with its fromEmail argument. Outcomes come back in a SoSendMailResult, not as exceptions.
 */
#region using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Net.Http;
using HtmlAgilityPack;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using IsUtils;
using QlmBusinessLayer;
using Microsoft.Identity.Client;
using System.Net.Http.Headers;
#endregion

//*******************************************************
// class SoGraphMail
//*******************************************************
namespace IsUtils
{
    public class SoGraphMail
    {
        //-------------------------------------------------------
        // Public static data
        //-------------------------------------------------------
        public static string MICROSOFT_GRAPH_API = "https://graph.microsoft.com/.default";
        public static string MICROSOFT_GRAPH_API_CLIENT_ID = "";
        public static string MICROSOFT_GRAPH_API_TENANT_ID = "";
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = "";
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = "";
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = "";

        /// <summary>
        /// Credentials read by SendMailAsync to build the MSAL confidential client for the given
        /// tenant; they are kept as set here or by the properties.
        /// </summary>
        private string _clientId = "";
        private string _tenantId = "";
        private string _clientSecret = "";
        private string _senderEmail = "";
        /// <summary>
        /// With the default Attachments mode, data-URI images in the body are moved into inline
        /// attachments unless a caller picks another mode.
        /// </summary>
        private ImagesEmbedding _imageHandling = ImagesEmbedding.Attachments;

         //-------------------------------------------------------
        // Constructor
        //-------------------------------------------------------
        public SoGraphMail()
        {            
        }

        //-------------------------------------------------------
        // Constructor
        //-------------------------------------------------------
        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret, string _senderEmail, ImagesEmbedding imageHandling)
        {
            // Each string goes through IsMiscPT.TrimAll, the same step the property setters use,
            // so values stored either way are handled the same.
            this._clientId = IsMiscPT.TrimAll(_clientId);
            this._tenantId = IsMiscPT.TrimAll(_tenantId);
            this._clientSecret = IsMiscPT.TrimAll(_clientSecret);
            this._senderEmail = IsMiscPT.TrimAll(_senderEmail);
            this._imageHandling = imageHandling;
        }

        //-------------------------------------------------------
        // ValidateSettings()
        //-------------------------------------------------------
        public bool ValidateSettings()
        {
            // Needs all four strings to be non-empty; the image mode is not checked. SendMailAsync
            // checks the fromEmail argument and not the stored sender, so a true result here does
            // not by itself let a send go ahead.
            if (String.IsNullOrEmpty(_clientId)) return false;
            if (String.IsNullOrEmpty(_tenantId)) return false;
            if (String.IsNullOrEmpty(_clientSecret)) return false;
            if (String.IsNullOrEmpty(_senderEmail)) return false;
            return true;
        }

        // Public properties
        public string ClientID 
        {
            get { return _clientId; }
            // Trimmed like the constructor argument, so assigning through the property gives the
            // same stored value.
            set { _clientId = IsMiscPT.TrimAll(value); }
        }

        public string TenantID 
        {
            get { return _tenantId; }
            set { _tenantId = IsMiscPT.TrimAll(value); }
        }
        public string ClientSecret 
        { 
            get { return _clientSecret; }
            set { _clientSecret = IsMiscPT.TrimAll(value); }
        }
        public string SenderEmail 
        { 
            get { return _senderEmail; }
            set { _senderEmail = IsMiscPT.TrimAll(value); }
        }

        public ImagesEmbedding ImageHandling 
        {
            get { return _imageHandling; }
            set { _imageHandling = value; }
        }

        //-------------------------------------------------------
        // SplitEmailAddresses()
        //-------------------------------------------------------
        private List<string> SplitEmailAddresses(string recipients)
        {
            // Gives null for null or empty input, and also when the splitter returns null or no
            // entries; callers pass that null on, and GetRecipientsList turns it into a null
            // recipient list.
            if (!String.IsNullOrEmpty(recipients))
            {
                List<string> outList = new List<string>();
                string[] split = IsMiscPT.SplitEmailRecipients(recipients);
                if (split != null)
                {
                    if (split.Length > 0)
                    {
                        outList = split.ToList();
                        List<string> removeList = split.ToList();
                        // Drops every entry equal, ignoring case, to the "WorkItemEmail" resource
                        // string, so that address is never sent to on any of the To, Cc or Bcc
                        // lines.
                        removeList.RemoveAll(item => (item.Equals(Pelrirex.ResString.GetResDefaultString("WorkItemEmail"), StringComparison.OrdinalIgnoreCase)));
                        return removeList;
                    }
                }            
            }
            return null;
        }

        //-------------------------------------------------------
        // SendMail()
        //-------------------------------------------------------
        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients,
            string bccRecipients, string subject, string body, List<string> attachments)
        {
            List<string> toRecipient = SplitEmailAddresses(recipients);
            List<string> ccList = SplitEmailAddresses(ccRecipients);
            List<string> bccList = SplitEmailAddresses(bccRecipients);
            // Blocks the calling thread until the async send completes and returns its result
            // object.
            return SendMailAsync(fromEmail, toRecipient, ccList, bccList, subject, body, attachments).Result;
        }

        //-------------------------------------------------------
        // SendMail()
        //-------------------------------------------------------
        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient,
           List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        // Helper method to convert string list to Recipient list
        private List<Recipient> GetRecipientsList(List<string> toRecipient)
        {
            // A null list stays null, so Graph gets no value for that recipient field rather than
            // an empty one.
            if (toRecipient == null) return null;
            List<Recipient> recipients = new List<Recipient>();
            foreach (var email in toRecipient)
            {
                // Handles both a bare address and the form "Name <address>"; for the second form
                // the text before '<' becomes the display name.
                int n = email.IndexOf('<');
                string contactName = string.Empty;
                string recipientAddress;
                if (n == -1)
                {
                    recipientAddress = email.Trim();
                }
                else
                {
                    try
                    {
                        contactName = email.Substring(0, n).Trim();
                        // The last non-space character is taken as the closing '>' and left out.
                        // For "Team <abc>" (length 10, '<' at 5) the length is 10-5-2=3, so
                        // Substring(6,3) gives "abc" and the name is "Team".
                        recipientAddress = email.Substring(n + 1, email.TrimEnd().Length - n - 2);
                    }
                    catch
                    {
                        // If the computed length is negative, e.g. "x<" gives 2-1-2=-1, Substring
                        // throws and the whole untrimmed entry is used as the address.
                        recipientAddress = email;
                    }
                }

                Recipient recipient = new Recipient
                {
                    EmailAddress = new EmailAddress()
                    {
                        Address = recipientAddress
                    }
                };
                // The name is set only when the text before '<' was not blank, so plain addresses
                // carry no display name.
                if (!string.IsNullOrEmpty(contactName))
                {
                    recipient.EmailAddress.Name = contactName;
                }
                recipients.Add(recipient);
            }
            return recipients;
        }

        //-------------------------------------------------------
        // SendMailAsync()
        //-------------------------------------------------------
        private async Task<SoSendMailResult> SendMailAsync(string fromEmail, List<string> toRecipient, List<string> ccRecipient,
                List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            // Starts as a failure with no message; only a completed Graph post sets result to
            // true.
            SoSendMailResult theResult = new SoSendMailResult();
            theResult.errorMessage = string.Empty;
            theResult.result = false;
            //
            if (string.IsNullOrEmpty(this._clientId) || string.IsNullOrEmpty(this._tenantId) ||
                string.IsNullOrEmpty(this._clientSecret) || string.IsNullOrEmpty(fromEmail))
            {
                // The missing-configuration message comes back without any network call.
                theResult.errorMessage = Pelrirex.ResString.GetResDefaultString("IDS_NO_EMAIL_CONFIG");
                return theResult;
            }
            // Overwrites the instance's stored sender, so later reads of SenderEmail return the
            // last fromEmail used.
            this._senderEmail = fromEmail;

            //
            string[] graphScopes = new string[] { "https://graph.microsoft.com/.default" };
            
            // Need to process inline images to become attachments should user prefer to.
            List<Attachment> imageAttachments = null;
            // This if has no braces and governs the whole try/catch that follows, so
            // ProcessMessage runs only in Attachments mode.
            if (this._imageHandling == ImagesEmbedding.Attachments) //convert inline images to attachments
            try
            {
                // The body is passed by ref and is only reassigned when ProcessMessage reaches its
                // end, so a failure partway leaves the original HTML in place.
                imageAttachments = this.ProcessMessage(ref body);
            }
            catch (Exception ex)
            {
            // The error is recorded but sending continues. If the later post succeeds, the result
            // is true with a non-empty errorMessage, so callers need to read both fields.
            theResult.errorMessage = ex.Message;
            }

            //
            toRecipient = IsMiscPT.ProcessEmailRecipients(toRecipient);

            // Create the email message
            var message = new Microsoft.Graph.Models.Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body
                },
                ToRecipients = GetRecipientsList(toRecipient),
                CcRecipients = GetRecipientsList(IsMiscPT.ProcessEmailRecipients(ccRecipient)),
                BccRecipients = GetRecipientsList(IsMiscPT.ProcessEmailRecipients(bccRecipient)),
            };
            //Add attachments if any
            if (attachments != null)
            {
                try
                {
                    var messageAttachments = new List<Attachment>();
                    foreach (string attachment in attachments)
                    {
                        // Paths that do not exist are skipped without any message; only read
                        // errors reach the catch below.
                        if (File.Exists(attachment))
                        {
                            byte[] fileContent = File.ReadAllBytes(attachment);
                            if (fileContent != null)
                            {
                                messageAttachments.Add(new FileAttachment
                                {
                                    ContentBytes = fileContent,
                                    Name = Path.GetFileName(attachment)
                                });
                            }
                        }
                    }

                    // Assigned only after every file was read, so a failure on any file leaves the
                    // message with no file attachments at all.
                    message.Attachments = messageAttachments;
                }
                catch(Exception ex)
                {
                    // As with image errors, the send still goes ahead after this message is set.
                    theResult.errorMessage = string.Format(Pelrirex.ResString.GetResDefaultString("IDS_MSG_CANNOT_PROCESS_YOUR_REQUEST"), ex.Message);
                }
            }

            // Inline images are added after the file attachments. A list is created when no files
            // were attached or file reading failed.
            if (imageAttachments != null)
            {
                if(message.Attachments == null)
                {
                    message.Attachments = new List<Attachment>();
                }
                foreach (var item in imageAttachments)
                {
                    message.Attachments.Add(item);
                }
            }
            //
            try
            {
                // A new MSAL client is built on every send, so any token it caches is not reused
                // by the next call.
                var _confidentialClientApplication =
                    ConfidentialClientApplicationBuilder
                        .Create(this._clientId)
                        .WithClientSecret(this._clientSecret)
                        .WithAuthority(new System.Uri($"https://login.microsoftonline.com/{this._tenantId}"))
                        .Build();


                // Request token
                var authenticationResult = await _confidentialClientApplication.AcquireTokenForClient(graphScopes)
                    .ExecuteAsync().ConfigureAwait(false);

                var accessToken = authenticationResult.AccessToken;

                // Create a Graph client
                using var httpClient = new HttpClient
                    {
                        BaseAddress = new Uri("https://graph.microsoft.com/v1.0/"),
                         DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("bearer", accessToken) }
                    };
                // Requests from this client authenticate with the bearer header set on the
                // HttpClient above.
                var graphServiceClient = new GraphServiceClient(httpClient);

                // Posts to the sendMail action of the sender's mailbox; any failure in getting the
                // token or in this call goes to the catch, and result stays false.
                await PostSendMailWithRetryAsync(graphServiceClient, this._senderEmail, message).ConfigureAwait(false);
                theResult.result = true;
            }
            catch (Exception ex)
            {
                // Replaces any earlier image or attachment error, so only the last failure message
                // is returned.
                theResult.errorMessage = ex.Message;
            }
            return theResult;
        }
        //
        private async Task PostSendMailWithRetryAsync(GraphServiceClient graphServiceClient, string fromEmail, Message message)
        {
            // SaveToSentItems keeps a copy of the message in the sender's Sent Items folder.
            await graphServiceClient.Users[fromEmail]
                .SendMail
                .PostAsync(new SendMailPostRequestBody
                {
                    Message = message,
                    SaveToSentItems = true
                }).ConfigureAwait(false);
        }

        private const int MaxAttempts = 5;
        private static readonly TimeSpan MaxRetryDelay = TimeSpan.FromSeconds(20);

        private static bool IsTransientStatus(int statusCode) =>
            statusCode == 429 || statusCode == 503 || statusCode == 504;

        private static TimeSpan GetDelay(HttpResponseHeaders? responseHeaders, int attempt)
        {
            var retryAfter = responseHeaders?.RetryAfter;

            if (retryAfter?.Delta is { } delta && delta > TimeSpan.Zero)
                return ClampDelay(delta);

            if (retryAfter?.Date is { } retryDate)
            {
                var delay = retryDate - DateTimeOffset.UtcNow;
                if (delay > TimeSpan.Zero)
                    return ClampDelay(delay);
            }

            return ClampDelay(TimeSpan.FromSeconds(Math.Pow(2, attempt - 1)));
        }

        private static TimeSpan ClampDelay(TimeSpan delay) =>
            delay <= MaxRetryDelay ? delay : MaxRetryDelay;

        //-------------------------------------------------------
        // ProcessMessage()
        //-------------------------------------------------------
        private List<Attachment> ProcessMessage(ref string htmlString)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(htmlString);
            // SelectNodes gives null when the HTML has no img element, so the caller gets null and
            // adds no image attachments.
            HtmlNodeCollection imgsList = doc.DocumentNode.SelectNodes("//img");
            if (imgsList == null) return null;
            List<Attachment> imgAttachmentList = new List<Attachment>();
            foreach (var img in imgsList ?? Enumerable.Empty<HtmlNode>())
            {
                if (img.Attributes.Contains("src"))
                {
                    string src = img.Attributes["src"].Value;
                    // Only src values starting with a data:image URI are converted; everything
                    // after the first comma is the payload, and other images keep their src
                    // unchanged.
                    string data = Regex.Match(src, @"data:image/(?<type>.+?),(?<data>.+)").Groups["data"].Value;
                    if (data != "")
                    {
                        // A fresh GUID per image serves as the attachment's ContentId and as the
                        // cid reference written back into the HTML.
                        string cId = Guid.NewGuid().ToString();

                        // Throws for a payload that is not valid base64; the exception leaves this
                        // method before the HTML is rewritten.
                        var bytes = Convert.FromBase64String(data);
                        // The type is the text between "data:image/" and the first ';'. For
                        // "data:image/png;base64,AAAA" this gives "image/png", and the payload
                        // above is "AAAA".
                        var ContentType = "image/" + Regex.Match(src, @"data:image/(?<type>.+?);(?<data>.+)").Groups["type"].Value;

                        if (bytes != null)
                        {
                            imgAttachmentList.Add(new FileAttachment
                            {
                                ContentBytes = bytes,
                                ContentId = cId,
                                ContentType = ContentType,
                                Name = " ",
                                IsInline = true,
                                Size = bytes.Length
                            });
                        }
                        // Points the img at the inline attachment with the same ContentId, so mail
                        // clients show the attached image in place of the data URI.
                        img.Attributes["src"].Value = "cid:" + cId;
                    }
                }
            }
            // Writes the rewritten HTML back through the ref parameter, so the message body then
            // refers to attachments and no longer holds the base64 data.
            htmlString = doc.DocumentNode.InnerHtml;
            return imgAttachmentList;
        }
    }
}
