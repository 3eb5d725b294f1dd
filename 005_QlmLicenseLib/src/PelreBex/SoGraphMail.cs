/*
 * Sends HTML email through Microsoft Graph using app-only client-credential authentication. The
 * public SendMail overloads take recipients either as delimited strings, which
 * parseSendEmailRecipients splits, or as lists, and then block on SendMailAsync. SendMailAsync
 * checks the settings and, in InlineContentId mode, turns embedded image data into inline
 * attachments with i_ProcessHtmlImages. It then builds the Message from GetRecipientsList and the
 * file attachments, gets a token through MSAL, and posts as fromEmail. Most failures come back as
 * the errorMessage of SoSendMailResult instead of being thrown, and each send overwrites the
 * shared _senderEmail field. The static helpers at the end compute retry delays from HTTP status
 * codes and Retry-After headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Users.Item.SendMail;
using Microsoft.Identity.Client;
using HtmlAgilityPack;

namespace PelreBex
{
    public class SoGraphMail
    {
        /// <summary>
        /// These values are read from resource strings once, when the type is initialised.
        /// Instances keep their own trimmed copies in the fields below.
        /// </summary>
        public static string MICROSOFT_GRAPH_API = ResourceStrings.kol(16892);
        public static string MICROSOFT_GRAPH_API_CLIENT_ID = ResourceStrings.kol(16673);
        public static string MICROSOFT_GRAPH_API_TENANT_ID = ResourceStrings.kol(16802);
        public static string MICROSOFT_GRAPH_API_CLIENT_SECRET = ResourceStrings.kol(16711);
        public static string MICROSOFT_GRAPH_API_SENDER_EMAIL = ResourceStrings.kol(16642);
        public static string MICROSOFT_GRAPH_API_IMAGE_HANLDING = ResourceStrings.kol(16741);
        private const int MaxRetries = 5;
        /// <summary>
        /// This is the upper bound that maxDelayClamp applies to every delay getDelay returns.
        /// </summary>
        private static readonly TimeSpan MaxRetryDelay = TimeSpan.FromSeconds(60);

        private string _clientId = "";
        private string _tenantId = "";
        private string _clientSecret = "";
        private string _senderEmail = "";
        /// <summary>
        /// With this default, an instance built with the parameterless constructor still converts
        /// embedded images into inline attachments.
        /// </summary>
        private ImagesEmbedding _imageHandling = ImagesEmbedding.InlineContentId;

        public SoGraphMail()
        {
        }

        /// <summary>
        /// Each string is trimmed here, so every argument must be non-null or Trim throws
        /// NullReferenceException.
        /// </summary>
        public SoGraphMail(string _clientId, string _tenantId, string _clientSecret, string _senderEmail, ImagesEmbedding imageHandling)
        {
            this._clientId = _clientId.Trim();
            this._tenantId = _tenantId.Trim();
            this._clientSecret = _clientSecret.Trim();
            this._senderEmail = _senderEmail.Trim();
            this._imageHandling = imageHandling;
        }

        /// <summary>
        /// Returns true only when none of the four settings passes StringChecks.lny. SendMailAsync
        /// performs its own check, which uses fromEmail in place of _senderEmail.
        /// </summary>
        public bool ValidateSettings()
        {
            if (!StringChecks.lny(this._clientId))
            {
                if (!StringChecks.lny(this._tenantId))
                {
                    if (!StringChecks.lny(this._clientSecret))
                    {
                        if (!StringChecks.lny(this._senderEmail))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The setters trim their input the same way the constructor does, so assigning null
        /// throws.
        /// </summary>
        public string ClientID { get => _clientId; set => _clientId = value.Trim(); }
        public string TenantID { get => _tenantId; set => _tenantId = value.Trim(); }
        public string ClientSecret { get => _clientSecret; set => _clientSecret = value.Trim(); }
        public string SenderEmail { get => _senderEmail; set => _senderEmail = value.Trim(); }

        public ImagesEmbedding ImageHandling { get => _imageHandling; set => _imageHandling = value; }

        public SoSendMailResult SendMail(string fromEmail, string recipients, string ccRecipients, string bccRecipients, string subject, string body, List<string> attachments)
        {
            // Each delimited string becomes a list. A string that passes StringChecks.lny yields
            // null, so that field is left unset on the message.
            return SendMail(fromEmail, this.parseSendEmailRecipients(recipients), this.parseSendEmailRecipients(ccRecipients), this.parseSendEmailRecipients(bccRecipients), subject, body, attachments);
        }

        private List<string> parseSendEmailRecipients(string emails)
        {
            if (StringChecks.lny(emails))
            {
                return null;
            }

            string[] emailSplit = emails.Split(new char[] { ';', ',' });
            if (emailSplit == null)
            {
                return null;
            }
            if (emailSplit.Length == 0)
            {
                return null;
            }

            List<string> results = emailSplit.ToList();
            // Entries equal to this resource string, ignoring case, are dropped before the list is
            // returned.
            results.RemoveAll(x => string.Equals(x, ResourceStrings.kol(16587), StringComparison.OrdinalIgnoreCase));
            return results;
        }

        public SoSendMailResult SendMail(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            // Blocks on the async send through .Result, so an exception that escapes SendMailAsync
            // reaches the caller wrapped in AggregateException. The awaits inside use
            // ConfigureAwait(false), so their continuations do not wait for the caller's context.
            return SendMailAsync(fromEmail, toRecipient, ccRecipient, bccRecipient, subject, body, attachments).Result;
        }

        /// <summary>
        /// A null list maps to null, so Graph receives no value for that recipient field. Otherwise
        /// each entry becomes one Recipient, in input order.
        /// </summary>
        private List<Recipient> GetRecipientsList(List<string> recipients)
        {
            if (recipients == null)
            {
                return null;
            }
            List<Recipient> results = new List<Recipient>();
            foreach (string item in recipients)
            {
                int num;
                string text;
                string text2;
                // A '<' marks the "Name <address>" form, and num is its position in the untouched
                // item.
                num = item.IndexOf('<');
                text = string.Empty;
                if (num != -1)
                {
                    try
                    {
                        text = StringNormalizer.mfo(StringSlicer.mcm(item, 0, num));
                        // The address starts at num + 1 and has length kwz(item) - num - 2, which
                        // drops the '<' and one trailing character. For a 13-character item with
                        // '<' at position 4, the start is 5 and the length is 7.
                        text2 = StringSlicer.mcm(StringNormalizer.mfo(item), num + 1, StringLengthHelper.kwz(item) - num - 2);
                    }
                    catch
                    {
                        // If slicing throws, the whole raw item becomes the address and no display
                        // name is set.
                        text2 = item;
                    }
                }
                else
                {
                    text2 = StringNormalizer.mfo(item);
                }
                Recipient recipient = new Recipient
                {
                    EmailAddress = new EmailAddress
                    {
                        Address = text2
                    }
                };
                // The display name is set only when it does not pass StringChecks.lny, so a bare
                // address has no Name.
                if (!StringChecks.lny(text))
                {
                    recipient.EmailAddress.Name = text;
                }
                results.Add(recipient);
            }
            return results;
        }

        private async Task<SoSendMailResult> SendMailAsync(string fromEmail, List<string> toRecipient, List<string> ccRecipient, List<string> bccRecipient, string subject, string body, List<string> attachments)
        {
            SoSendMailResult sendMailResult = new SoSendMailResult
            {
                errorMessage = string.Empty,
                result = false
            };
            // The sender is checked from the fromEmail argument, not from the stored _senderEmail.
            if (StringChecks.lny(this._clientId) || StringChecks.lny(this._tenantId) || StringChecks.lny(this._clientSecret) || StringChecks.lny(fromEmail))
            {
                sendMailResult.errorMessage = ResourceStrings.kol(16605);
                return sendMailResult;
            }
            // Overwrites the instance field, so SenderEmail afterwards reports the address of the
            // last send attempt.
            this._senderEmail = fromEmail;
            // The client-credential flow takes a single scope, held here in a resource string.
            string[] scopes = new string[1] { ResourceStrings.kol(16639) };
            List<Attachment> inlineAttachments = null;
            // A conversion failure only records its message and leaves body unchanged, because the
            // ref assignment happens only at the end of i_ProcessHtmlImages. Sending then
            // continues, so a successful send can return result true with a non-empty
            // errorMessage.
            if (this._imageHandling == ImagesEmbedding.InlineContentId)
            {
                try
                {
                    inlineAttachments = i_ProcessHtmlImages(ref body);
                }
                catch (Exception ex)
                {
                    sendMailResult.errorMessage = ExceptionFormatter.mdm(ex);
                }
            }
            toRecipient = toRecipient.CleanList();
            ccRecipient = ccRecipient.CleanList();
            bccRecipient = bccRecipient.CleanList();
            Message message = new Message
            {
                Subject = subject,
                Body = new ItemBody
                {
                    ContentType = BodyType.Html,
                    Content = body
                },
                ToRecipients = GetRecipientsList(toRecipient),
                CcRecipients = GetRecipientsList(ccRecipient),
                BccRecipients = GetRecipientsList(bccRecipient)
            };
            if (attachments != null)
            {
                try
                {
                    List<Attachment> list = new List<Attachment>();
                    foreach (string current in attachments)
                    {
                        // Each path must pass FileHelper.kxf. The attachment name comes from
                        // AssemblyNameFormatter.mqy applied to the path.
                        if (FileHelper.kxf(current))
                        {
                            byte[] array = File.ReadAllBytes(current);
                            if (array != null)
                            {
                                list.Add(new FileAttachment
                                {
                                    ContentBytes = array,
                                    Name = AssemblyNameFormatter.mqy(current)
                                });
                            }
                        }
                    }
                    // Attachments are assigned only after every file has been read. If any read
                    // throws, the mail is not sent. Paths that fail the check are skipped without
                    // any message.
                    message.Attachments = list;
                }
                catch (Exception ex2)
                {
                    // A read failure returns at once with result false, and nothing is sent.
                    sendMailResult.errorMessage = MessageFormatter2.kxh(ResourceStrings.kol(16546), ExceptionFormatter.mdm(ex2));
                    return sendMailResult;
                }
            }
            // Inline images are appended after the file attachments. The list is created here when
            // there were no file attachments.
            if (inlineAttachments != null)
            {
                if (message.Attachments == null)
                {
                    message.Attachments = new List<Attachment>();
                }
                foreach (Attachment current2 in inlineAttachments)
                {
                    message.Attachments.Add(current2);
                }
            }
            try
            {
                // The authority URI comes from a resource template filled with TenantID. Passing
                // true to WithAuthority asks MSAL to validate that authority.
                Uri authority = new Uri(MessageFormatter2.kxh(ResourceStrings.kol(16483), this.TenantID));
                // A new confidential client application is built on every call, so each send
                // requests its own token.
                AuthenticationResult authenticationResult = await ConfidentialClientApplicationBuilder.Create(this.ClientID).WithClientSecret(this.ClientSecret).WithAuthority(authority, true)
                    .Build()
                    .AcquireTokenForClient(scopes)
                    .ExecuteAsync()
                    .ConfigureAwait(continueOnCapturedContext: false);
                string accessToken = authenticationResult.AccessToken;
                HttpClient client = HttpClientFactory.oun();
                client.BaseAddress = new Uri(ResourceStrings.kol(22531));
                // The token is placed in the default Authorization header, which is why the
                // GraphServiceClient below is created without an authentication provider.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(ResourceStrings.kol(22590), accessToken);
                GraphServiceClient _graphServiceClient = new GraphServiceClient(client, authenticationProvider: null, baseUrl: null);
                await SendEmailAsync(_graphServiceClient, fromEmail, message).ConfigureAwait(continueOnCapturedContext: false);
                // Success is set only after the Graph post completes without throwing.
                sendMailResult.result = true;
            }
            catch (Exception ex3)
            {
                sendMailResult.errorMessage = ExceptionFormatter.mdm(ex3);
            }
            return sendMailResult;
        }

        /// <summary>
        /// The mailbox that sends is chosen by accountEmail in the users/{id}/sendMail path, not by
        /// anything in the token.
        /// </summary>
        private async Task SendEmailAsync(GraphServiceClient graphServiceClient, string accountEmail, Message message)
        {
            await graphServiceClient.Users[accountEmail].SendMail.PostAsync(new SendMailPostRequestBody
            {
                Message = message
            }).ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Returns true for status codes 429, 503 and 504, and false for all others.
        /// </summary>
        private static bool shouldRetry(int responseStatusCode)
        {
            if (responseStatusCode != 429 && responseStatusCode != 503)
            {
                return responseStatusCode == 504;
            }
            return true;
        }

        /// <summary>
        /// Chooses the delay in this order: a positive Retry-After delta, then a Retry-After date
        /// that lies in the future measured from UtcNow, then 2^(attempt-1) seconds. Attempt 3
        /// gives 4 seconds, and attempt 8 gives 128, which the clamp cuts to 60.
        /// </summary>
        private static TimeSpan getDelay(HttpResponseHeaders headers, int attempt)
        {
            RetryConditionHeaderValue retryAfter = headers != null ? headers.RetryAfter : null;
            if (retryAfter != null)
            {
                TimeSpan? delta = retryAfter.Delta;
                if (delta.HasValue)
                {
                    delta = retryAfter.Delta;
                    if (delta.Value > TimeSpan.Zero)
                    {
                        delta = retryAfter.Delta;
                        return maxDelayClamp(delta.Value);
                    }
                }
                DateTimeOffset? date = retryAfter.Date;
                if (date.HasValue)
                {
                    date = retryAfter.Date;
                    TimeSpan timeSpan = date.Value - DateTimeOffset.UtcNow;
                    if (timeSpan > TimeSpan.Zero)
                    {
                        return maxDelayClamp(timeSpan);
                    }
                }
            }
            return maxDelayClamp(TimeSpan.FromSeconds(Math.Pow(2.0, attempt - 1)));
        }

        private static TimeSpan maxDelayClamp(TimeSpan delay)
        {
            // Any delay longer than MaxRetryDelay is replaced by it, while shorter or equal delays
            // pass through unchanged.
            if (!(delay <= MaxRetryDelay))
            {
                return MaxRetryDelay;
            }
            return delay;
        }

        /// <summary>
        /// Parses the body with HtmlAgilityPack and visits the nodes matched by a resource XPath.
        /// Returns null when nothing matches; otherwise it returns a list that may be empty, and
        /// body is rewritten.
        /// </summary>
        private List<Attachment> i_ProcessHtmlImages(ref string body)
        {
            HtmlDocument htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(body);
            HtmlNodeCollection htmlNodeCollection = htmlDocument.DocumentNode.SelectNodes(ResourceStrings.kol(17471));
            if (htmlNodeCollection == null)
            {
                return null;
            }
            List<Attachment> attachments = new List<Attachment>();
            foreach (HtmlNode current in htmlNodeCollection)
            {
                if (current.Attributes.Contains(ResourceStrings.kol(18311)))
                {
                    string attributeValue = current.Attributes[ResourceStrings.kol(18311)].Value;
                    // The payload is the text after the last occurrence of one separator and
                    // before the first occurrence of another. If a separator is absent, Split
                    // returns the whole string, so that step keeps the full text.
                    string value = attributeValue.Split(ResourceStrings.kol(18243)).Last().Split(ResourceStrings.kol(18279)).First();
                    if (value != "")
                    {
                        // A fresh GUID serves as the Content-ID that links the attachment to the
                        // rewritten attribute.
                        Guid guid = Guid.NewGuid();
                        string text = guid.ToString();
                        byte[] bytes = Base64Decoder.lwc(value);
                        // The MIME type is a resource prefix joined to a segment cut from the same
                        // attribute value, using another pair of separators.
                        string text2 = StringConcatenator.lxc(ResourceStrings.kol(18282), attributeValue.Split(ResourceStrings.kol(18291)).Last().Split(ResourceStrings.kol(18221)).First());
                        if (bytes != null)
                        {
                            List<Attachment> list = attachments;
                            FileAttachment attachment = new FileAttachment
                            {
                                ContentBytes = bytes,
                                ContentId = text,
                                ContentType = text2,
                                Name = ResourceStrings.kol(18224),
                                IsInline = true,
                                Size = bytes.Length
                            };
                            list.Add(attachment);
                        }
                        // The attribute now points at the Content-ID in place of carrying the
                        // image data inline.
                        current.Attributes[ResourceStrings.kol(18311)].Value = StringConcatenator.lxc(ResourceStrings.kol(18226), text);
                    }
                }
            }
            // The serialized document goes back through the ref parameter, so the caller sends the
            // rewritten HTML.
            body = htmlDocument.DocumentNode.OuterHtml;
            return attachments;
        }
    }
}
