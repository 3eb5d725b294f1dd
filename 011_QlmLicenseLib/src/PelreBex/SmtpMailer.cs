/*
 * Sends e-mail over SMTP with a plain or HTML body, inline images and file attachments, and
 * reports the outcome as a bool plus error, activity-log and protocol-log strings. SendMail builds
 * a MimeKit message and sends it with a MailKit client, using EmbedImages to turn base64 data-URI
 * images into linked parts; SendMail_Old does the same with System.Net.Mail, where ProcessMessage,
 * ExtractImages and ProcessImage write each inline image to a temporary file and link it by
 * content ID. Server, port, TLS choice and logon credentials are fields set by the constructor or
 * the properties and read at send time. Recipient strings are split on ';' and ',', and each send
 * method drops one fixed address from every list. Both send methods catch their errors, log them
 * through QlmLicenseLib and return false instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PelreBex
{
    public class SmtpMailer
    {
        #region ImageData

        /// <summary>
        /// Per-image state for SendMail_Old: ExtractImages fills imageFile with the temporary file
        /// path and Resource with the linked resource, ProcessMessage attaches Resource to the HTML
        /// view, and SendMail_Old deletes imageFile after sending.
        /// </summary>
        public class ImageData
        {
            public MemoryStream Content;
            public StreamWriter writer;
            public LinkedResource Resource;
            public string imageFile;
        }

        #endregion

        #region Members

        /// <summary>
        /// Connection settings used by both send methods; the parameterized constructor fills them
        /// and the properties below read and write them one to one.
        /// </summary>
        string _userName;
        string _userEmail;
        string _smtpServer;
        int _smtpPort;
        string _logonUser;
        string _logonPassword;
        bool _smtpRequiresSsl;
        bool _enabled;

        const string LogSource = "SoSmtp";

        /// <summary>
        /// Used only by SendMail_Old, which disposes it and creates a new client on every call, so
        /// settings changed through the properties take effect on the next send.
        /// </summary>
        SmtpClient _smtpClient = new SmtpClient();

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Leaves the strings null, the port 0 and both flags false, so the properties must be set
        /// before either send method can reach a server.
        /// </summary>
        public SmtpMailer()
        {
        }

        public SmtpMailer(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword, bool enabled)
        {
            _userName = username;
            _userEmail = userEmail;
            _smtpServer = smtpServer;
            _smtpPort = smtpPort;
            _logonUser = logonUser;
            _logonPassword = logonPassword;
            _smtpRequiresSsl = smtpRequiresSSL;
            _enabled = enabled;
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Splits a "Name &lt;address&gt;" string into its display name and address; the name is
        /// optional and returned as an empty string when absent.
        /// </summary>
        public static (string displayName, string emailAddress) ExtractDisplayNameAndEmail(string friendlyEmail)
        {
            try
            {
                var match = Regex.Match(friendlyEmail, "^\"?([^\"<>]+)\"?\\s*<([^<>]+)>$");
                if (match.Success)
                {
                    return (match.Groups[1].Value, match.Groups[2].Value);
                }
                else
                {
                    return (string.Empty, friendlyEmail);
                }
            }
            catch
            {
                // Regex.Match throws on a null input, so null ends up here and comes back as
                // (empty, null).
                return (string.Empty, friendlyEmail);
            }
        }

        #endregion

        #region Instance Methods

        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body,
                    bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            // Same as the full overload, with the SMTP protocol transcript discarded.
            return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out string _);
        }

        /// <summary>
        /// Builds a MimeKit message from the arguments, connects with MailKit, optionally
        /// authenticates and sends. Returns true only after Send and Disconnect succeed;
        /// errorMessage holds the error text, logMessage the activity log (always set in finally),
        /// and protocolLog the raw SMTP conversation once a connection attempt has been made.
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body,
            bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage, out string protocolLog)
        {
            bool result = false;
            logMessage = string.Empty;
            errorMessage = string.Empty;
            protocolLog = string.Empty;

            var sbLog = new StringBuilder();
            var sbLog2 = new StringBuilder();

            try
            {
                string prefix = $"SendMail: From={from}; To={to}; SmtpServer={_smtpServer}; SmtpPort={_smtpPort}; Enabled={Enabled}; LogonUser={_logonUser}";
                sbLog.Append(prefix);
                sbLog.AppendLine();
                QlmLicenseLib.QlmLicense.ErrorLog(prefix, 105, "SoSmtp");

                // The sender string is parsed here; a display name embedded in it replaces the
                // fromDisplayName argument, otherwise the argument is kept.
                var (toName, toAddress) = ExtractDisplayNameAndEmail(from);
                var fromName = toName;
                var fromAddress = toAddress;

                if (!string.IsNullOrEmpty(fromName))
                    fromDisplayName = fromName;

                MimeKit.MimeMessage message = new MimeKit.MimeMessage();
                var mailboxAddressFrom = new MimeKit.MailboxAddress(fromDisplayName, fromAddress);
                // Add sender to the "From" address as a mailbox
                message.From.Add(mailboxAddressFrom);
                message.Subject = subject;


                char[] delimiters = new char[] { ';', ',' };
                // The To, Cc and Bcc lists have leading and trailing separators trimmed, so
                // "a@x;b@y;" does not produce an empty last entry. Entries are not trimmed of
                // spaces, so "a@x; b@y" passes " b@y" on as it stands.
                to = to.Trim(delimiters);
                var toArray = to.Split(delimiters);
                foreach (var toItem in toArray)
                {
                    // The skip compares the whole raw entry ignoring case, so an entry padded with
                    // a space is not skipped. The same rule is applied to the Cc and Bcc lists
                    // below.
                    if (!string.Equals(toItem, "NOREPLY@company-a.example", StringComparison.OrdinalIgnoreCase))
                    {
                        var (dn, ea) = ExtractDisplayNameAndEmail(toItem);
                        message.To.Add(new MimeKit.MailboxAddress(dn, ea));
                    }
                }

                // Cc and Bcc are optional and guarded for null or empty; To has no such guard, so
                // a null To throws in Trim and the outer catch returns false.
                if (!String.IsNullOrEmpty(cc))
                {
                    toArray = cc.Trim(delimiters).Split(delimiters);
                    foreach (var toItem in toArray)
                    {
                        if (!string.Equals(toItem, "NOREPLY@company-a.example", StringComparison.OrdinalIgnoreCase))
                        {
                            var (dn, ea) = ExtractDisplayNameAndEmail(toItem);
                            message.Cc.Add(new MimeKit.MailboxAddress(dn, ea));
                        }
                    }
                }

                if (!String.IsNullOrEmpty(bcc))
                {
                    toArray = bcc.Trim(delimiters).Split(delimiters);
                    foreach (var toItem in toArray)
                    {
                        if (!string.Equals(toItem, "NOREPLY@company-a.example", StringComparison.OrdinalIgnoreCase))
                        {
                            var (dn, ea) = ExtractDisplayNameAndEmail(toItem);
                            message.Bcc.Add(new MimeKit.MailboxAddress(dn, ea));
                        }
                    }
                }

                // The fixed-address filter can empty every list, so this check runs after all
                // three lists are built and before any connection is opened.
                if (message.To.Count == 0 && message.Cc.Count == 0 && message.Bcc.Count == 0)
                {
                    errorMessage = "Recipients are blank. There are no TO, CC or BCC addresses.";
                    sbLog2.AppendLine(errorMessage);
                    sbLog2.AppendLine();
                    QlmLicenseLib.QlmLicense.ErrorLog(errorMessage, 116, "SoSmtp");
                    logMessage = sbLog.ToString();
                    // The finally block still runs on this return and sets logMessage from the
                    // same builder.
                    return false;
                }

                var builder = new MimeKit.BodyBuilder();
                if (htmlBody)
                {
                    // For HTML, EmbedImages sets HtmlBody itself after rewriting data-URI images
                    // to cid references.
                    EmbedImages(builder, body);
                }
                else
                {
                    builder.TextBody = body;
                }

                if (attachments != null)
                {
                    foreach (var a in attachments)
                    {
                        sbLog.AppendFormat("Attachment:{0}", a);
                        sbLog.AppendLine();
                        // BodyBuilder reads the file from this path at once, so a missing
                        // attachment throws into the outer catch before any connection is made.
                        builder.Attachments.Add(a);
                    }
                }
                message.Body = builder.ToMessageBody();

                sbLog.AppendFormat("HTML Formatted={0}", htmlBody);
                sbLog.AppendLine();
                sbLog.AppendLine("Begin Activity Log");
                sbLog.AppendLine();


                // Receives the SMTP transcript from the protocol logger; it is read back after the
                // send attempt, whether that succeeded or failed.
                var ms = new MemoryStream();
                using (var client = new MailKit.Net.Smtp.SmtpClient(new MailKit.ProtocolLogger(ms, false)))
                {
                    try
                    {
                        // StartTls demands the STARTTLS upgrade and fails if the server does not
                        // offer it; Auto lets MailKit decide by port and server support.
                        var options = _smtpRequiresSsl ? MailKit.Security.SecureSocketOptions.StartTls : MailKit.Security.SecureSocketOptions.Auto;
                        client.Connect(_smtpServer, _smtpPort, options);

                        // Authentication is skipped entirely when no logon user is set, for
                        // servers that accept unauthenticated relay.
                        if (!string.IsNullOrEmpty(_logonUser))
                        {
                            client.Authenticate(_logonUser, _logonPassword);
                        }
                        client.Send(message);
                        // Passing true sends QUIT before closing the connection.
                        client.Disconnect(true);
                        result = true;

                        prefix = $"SendMail: Message sent. From={from}; To={to}; SmtpServer={_smtpServer}; LogonUser={_logonUser}.";
                        sbLog.AppendLine(prefix);
                        sbLog.AppendLine();
                        QlmLicenseLib.QlmLicense.ErrorLog(prefix, 110, "SoSmtp");
                    }
                    catch (Exception ex)
                    {
                        // Connection, authentication and send failures are collected here, so
                        // result stays false but the protocol log below is still read.
                        sbLog2.AppendLine("Error: " + ex.Message);
                        sbLog2.AppendLine();
                        sbLog2.AppendLine("Exception: " + QlmLicenseLib.Exceptions.GetExceptionOnly(ex));
                        sbLog2.AppendLine();
                        sbLog2.AppendLine("Call Stack: " + QlmLicenseLib.Exceptions.GetExceptionMessageCallStack(ex));
                        sbLog2.AppendLine();
                        errorMessage = GeneralUtils.GetStringBuilderText(sbLog2);
                        QlmLicenseLib.QlmLicense.AppendToTextFile(ex, GeneralUtils.GetStringBuilderText(sbLog2), 115, "SoSmtp");
                    }

                    // The logger wrote to the end of the stream, so it is rewound before reading
                    // or ReadToEnd would return nothing.
                    ms.Position = 0;

                    // Read inside the client's using block, before the client is disposed; the
                    // transcript is prefixed with the working directory.
                    using (var reader = new StreamReader(ms))
                        protocolLog = "\r\n" + StringHelper.GetWorkingDirectory() + "\r\n\r\n" + reader.ReadToEnd();
                }

                return result;
            }
            catch (Exception ex)
            {
                // Handles failures from before the SMTP stage, such as a null To list or an
                // unreadable attachment; protocolLog stays empty in that case.
                sbLog2.AppendLine("Error: " + ex.Message);
                sbLog2.AppendLine();
                sbLog2.AppendLine("Exception: " + QlmLicenseLib.Exceptions.GetExceptionOnly(ex));
                sbLog2.AppendLine();
                sbLog2.AppendLine("Call Stack: " + QlmLicenseLib.Exceptions.GetExceptionMessageCallStack(ex));
                sbLog2.AppendLine();
                errorMessage = GeneralUtils.GetStringBuilderText(sbLog2);
                QlmLicenseLib.QlmLicense.AppendToTextFile(ex, GeneralUtils.GetStringBuilderText(sbLog2), 115, "SoSmtp");
                return result;
            }
            finally
            {
                logMessage = GeneralUtils.GetStringBuilderText(sbLog);
            }
        } // SendMail


        /// <summary>
        /// System.Net.Mail version of SendMail with the same outputs except the protocol log.
        /// Temporary images and linked resources are released only after a successful Send.
        /// </summary>
        public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body,
            bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            bool result = false;
            var m = default(MailMessage);
            var nc = default(NetworkCredential);
            MailAddress mailAddressFrom = default;
            string[] toArray = default;
            int i = 0;
            string sendTo = default;
            List<ImageData> imageDatas = null;
            logMessage = string.Empty;
            errorMessage = string.Empty;
            StringBuilder sbLog = new StringBuilder();
            try
            {
                string prefix = $"SendMail_Old({from},{to},{_smtpServer},{_smtpPort},{_smtpRequiresSsl},{_logonUser});";
                sbLog.Append(prefix);
                sbLog.AppendLine();
                QlmLicenseLib.QlmLicense.ErrorLog(prefix, 105, "SoSmtp");

                // Setup SMTP Client
                _smtpClient?.Dispose();
                _smtpClient = new SmtpClient();
                m = new MailMessage();

                _smtpClient.Host = _smtpServer;
                _smtpClient.Port = _smtpPort;
                _smtpClient.EnableSsl = _smtpRequiresSsl;

                // Credentials are set even when the logon user is empty, unlike SendMail, which
                // skips authentication in that case.
                nc = new NetworkCredential(_logonUser, _logonPassword);
                _smtpClient.UseDefaultCredentials = false;
                _smtpClient.Credentials = nc;

                // MailAddress parses the sender, and an invalid address throws into the catch
                // below before any recipient is added.
                mailAddressFrom = new MailAddress(from, fromDisplayName);
                m.From = mailAddressFrom;

                char[] delimiters = new char[] { ';', ',' };
                // Empty entries, as from a trailing or doubled separator, are dropped.
                toArray = to.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                for (i = 0; i < toArray.Length; i++)
                {
                    sendTo = toArray[i];
                    // Exact, case-insensitive match against a fixed address; the same rule applies
                    // to the Cc and Bcc loops below.
                    if (!string.Equals(sendTo, "NOREPLY@company-b.example", StringComparison.OrdinalIgnoreCase))
                        m.To.Add(sendTo);
                }


                if (!String.IsNullOrEmpty(cc))
                {
                    toArray = cc.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    for (i = 0; i < toArray.Length; i++)
                    {
                        sendTo = toArray[i];
                        if (!string.Equals(sendTo, "NOREPLY@company-b.example", StringComparison.OrdinalIgnoreCase))
                            m.CC.Add(sendTo);
                    }
                }

                if (!String.IsNullOrEmpty(bcc))
                {
                    toArray = bcc.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                    for (i = 0; i < toArray.Length; i++)
                    {
                        sendTo = toArray[i];
                        if (!string.Equals(sendTo, "NOREPLY@company-b.example", StringComparison.OrdinalIgnoreCase))
                            m.Bcc.Add(sendTo);
                    }
                }

                m.Subject = subject;
                // Starts empty so that in HTML mode the content comes only from the alternate view
                // ProcessMessage adds.
                m.Body = "";

                imageDatas = null;

                sbLog.AppendFormat("HTML Formatted={0}", htmlBody);
                sbLog.AppendLine();

                if (htmlBody)
                {
                    imageDatas = new List<ImageData>();
                    // ProcessMessage fills imageDatas with one entry per inline image written to a
                    // temporary file; the list is kept so those files can be deleted after
                    // sending.
                    ProcessMessage(m, body, imageDatas, sbLog);
                }
                else
                {
                    // Plain text is sent as UTF-8 so non-ASCII characters survive.
                    m.BodyEncoding = Encoding.UTF8;
                    m.Body = body;
                }

                sbLog.AppendLine("Attachments:");
                sbLog.AppendLine();
                if (attachments != null)
                {
                    foreach (var attachment in attachments)
                    {
                        sbLog.AppendFormat("Attachment:{0}", attachment);
                        sbLog.AppendLine();
                        // Attachment opens the file by path, so a missing file throws here, before
                        // anything is sent.
                        m.Attachments.Add(new Attachment(attachment));
                    }
                }

                _smtpClient.Send(m);

                result = true;

                prefix = $"SendMail_Old: Message sent. From={from}; To={to}; SmtpServer={_smtpServer}; LogonUser={_logonUser}.";
                sbLog.AppendLine(prefix);
                sbLog.AppendLine();
                QlmLicenseLib.QlmLicense.ErrorLog(prefix, 110, "SoSmtp");

                sbLog.AppendLine("Begin AlternateViews cleanup");
                sbLog.AppendLine();

                // Releases the attachment file handles once the message has been sent.
                if (m.Attachments != null)
                    m.Attachments.Dispose();

                if (m.AlternateViews != null)
                {
                    if (m.AlternateViews.Count > 0)
                    {
                        // First dispose our AlternateView if any were created.
                        foreach (var av in m.AlternateViews)
                        {
                            // Dispose the LinkedResources that were created
                            if (av.LinkedResources != null)
                            {
                                // Each linked resource holds an open stream on its temporary image
                                // file; disposing them here lets the files be deleted in the next
                                // step.
                                foreach (var lr in av.LinkedResources)
                                {
                                    lr.Dispose();
                                }
                                av.LinkedResources.Clear();
                                av.LinkedResources.Dispose();
                            }
                        }


                        m.AlternateViews.Clear();
                    }
                }

                sbLog.AppendLine("Begin temporary image cleanup");
                sbLog.AppendLine();

                // Dispose the temporary images that were created for the <img> html tags.
                // We do this after sending the Email since the MailMessage class will check to see
                // if these file actually exist when sending messages. But we don't need
                // them after we leave this method.
                if (imageDatas != null)
                {
                    if (imageDatas.Count > 0)
                    {
                        foreach (ImageData id in imageDatas)
                        {
                            try
                            {
                                VbUtils.Kill(id.imageFile);
                            }
                            catch (Exception ex)
                            {
                                QlmLicenseLib.QlmLicense.AppendToTextFile(ex, "File not found: " + id.imageFile, 95, "SoSmtp");
                            }
                        }

                        imageDatas.Clear();
                    }
                }

            }
            catch (Exception ex)
            {
                // The error text handed back to the caller is taken before the call stack is
                // appended, so only the text file written below gets the stack.
                sbLog.AppendLine("Error: " + ex.Message);
                sbLog.AppendLine();
                sbLog.AppendLine("Exception: " + QlmLicenseLib.Exceptions.GetExceptionOnly(ex));
                sbLog.AppendLine();
                errorMessage = GeneralUtils.GetStringBuilderText(sbLog);
                sbLog.AppendLine("Call Stack: " + QlmLicenseLib.Exceptions.GetExceptionMessageCallStack(ex));
                sbLog.AppendLine();
                QlmLicenseLib.QlmLicense.AppendToTextFile(ex, GeneralUtils.GetStringBuilderText(sbLog), 115, "SoSmtp");
            }
            finally
            {
                logMessage = GeneralUtils.GetStringBuilderText(sbLog);
            }
            // True only when Send returned without throwing.
            return result;
        }

        /// <summary>
        /// Rewrites data-URI images in the HTML body to cid references and wraps the result in one
        /// UTF-8 HTML alternate view that carries every image's linked resource.
        /// </summary>
        public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
        {
            var msg = ExtractImages(body, imagesData, out string errMsg);

            // Image extraction errors are logged but do not stop the view from being built from
            // the partly rewritten body.
            if (!String.IsNullOrEmpty(errMsg))
            {
                sbLog.AppendLine(errMsg);
                sbLog.AppendLine();
            }

            try
            {
                var av = AlternateView.CreateAlternateViewFromString(msg, Encoding.UTF8, MediaTypeNames.Text.Html);
                foreach (var image in imagesData)
                {
                    av.LinkedResources.Add(image.Resource);
                }
                mailMessage.AlternateViews.Add(av);
            }
            catch (Exception ex)
            {
                // When the view cannot be built it is not added, and the message keeps the empty
                // Body that SendMail_Old set.
                sbLog.AppendFormat("ProcessMessage.LinkedResource.Error: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Links a file under the given content ID; the media type is fixed to image/jpeg whatever
        /// the file holds.
        /// </summary>
        public LinkedResource ProcessImage(string imageFile, string contentID)
        {
            LinkedResource image = new LinkedResource(imageFile, MediaTypeNames.Image.Jpeg);
            image.ContentId = contentID;
            return image;
        }

        /// <summary>
        /// Same as the path overload but reads the path from the ImageData entry and forces Base64
        /// transfer encoding.
        /// </summary>
        public LinkedResource ProcessImage(ImageData id, string contentID)
        {
            LinkedResource image = new LinkedResource(id.imageFile, MediaTypeNames.Image.Jpeg);
            image.ContentId = contentID;
            image.TransferEncoding = TransferEncoding.Base64;
            return image;
        }

        #endregion

        #region Private Utility Subroutines

        /// <summary>
        /// Repeatedly finds the first data-URI img tag, decodes its base64 payload into a temporary
        /// file, adds an ImageData with its linked resource, and replaces the tag's source with a
        /// cid reference. Returns the rewritten body; errMsg collects any failure message.
        /// </summary>
        private string ExtractImages(string bodyp, List<ImageData> imagesData, out string errMsg)
        {
            string imgTagStart = default, base64Marker = default, base64 = default, imageType = default;
            int openTag = default, imageIndex = default, closedTag = default;
            byte[] imageBytes = default;
            ImageData imgData = default;
            string fileName = default;
            errMsg = string.Empty;

            imgTagStart = "<img src=\"data:image/";
            base64Marker = ";base64,";
            base64 = null;
            imageType = null;
            openTag = 0;
            imageIndex = 1;

            int markerPos = 0;
            try
            {
                while (openTag != -1)
                {
                    // Only the exact lower-case form with src directly after "<img " is
                    // recognized; img tags with other attributes before src are left unchanged.
                    openTag = bodyp.IndexOf(imgTagStart);
                    if (openTag >= 0)
                    {
                        markerPos = bodyp.IndexOf(base64Marker, openTag + imgTagStart.Length);
                        // A tag without a ";base64," marker after it stops the whole scan, leaving
                        // later images inline.
                        if (markerPos <= 0)
                            break;

                        // For "<img src=\"data:image/png;base64,iVBOR...\"" the type is "png",
                        // which becomes the temporary file's extension.
                        imageType = bodyp.Substring(openTag + imgTagStart.Length, markerPos - (openTag + imgTagStart.Length));

                        // Extract the base64 encoded part of the html tag.
                        closedTag = bodyp.IndexOf("\"", markerPos + base64Marker.Length);
                        // With no closing quote the index is -1 and Substring throws, which the
                        // catch below turns into errMsg.
                        base64 = bodyp.Substring(markerPos + base64Marker.Length, closedTag - (markerPos + base64Marker.Length));
                        imageBytes = Convert.FromBase64String(base64);

                        imgData = new ImageData();
                        imagesData.Add(imgData);
                        // The GUID keeps names unique across calls; the index follows it, as in
                        // "<guid>1.png".
                        fileName = Guid.NewGuid().ToString() + imageIndex.ToString() + "." + imageType;
                        imgData.imageFile = Path.Combine(Path.GetTempPath(), fileName);

                        // We need to store the decoded image in a temporary file.
                        using (FileStream fs = new FileStream(imgData.imageFile, FileMode.Create))
                        {
                            fs.Write(imageBytes, 0, imageBytes.Length);
                        }

                        // Content IDs run image_1, image_2 and so on, matching the cid references
                        // written into the body.
                        string contentID = "image_" + imageIndex.ToString();
                        LinkedResource lr = ProcessImage(imgData, contentID);
                        if (lr != null)
                        {
                            imgData.Resource = lr;
                        }

                        // Replace rewrites every identical copy of this tag prefix, so the next
                        // IndexOf finds the next unprocessed image and the loop always advances.
                        bodyp = bodyp.Replace(string.Concat(new string[] { imgTagStart, imageType, base64Marker, base64, "\"" }), string.Concat("<img src=\"cid:", contentID, "\""));
                        imageIndex++;
                    }
                }
            }
            catch (Exception exx)
            {
                // Images handled before the failure keep their cid rewrite and files; the rest
                // stay as data URIs.
                QlmLicenseLib.QlmLicense.AppendToTextFile(exx, string.Format("Conversion of the inline images failed."), 100, "SoSmtp");
                errMsg = errMsg + exx.Message;
            }

            return bodyp;
        }


        /// <summary>
        /// MimeKit counterpart of ExtractImages: each data-URI image becomes an in-memory linked
        /// resource with a generated content ID, and the rewritten HTML is set as the builder's
        /// HtmlBody.
        /// </summary>
        private void EmbedImages(MimeKit.BodyBuilder builder, string body)
        {
            MimeKit.MimeEntity resource = default;
            // Unlike ExtractImages, this accepts any attributes before src and ignores case; group
            // 1 is the whole data URI.
            var images = Regex.Matches(body, "<img[^>]*src=\"(data:image/[^;]+;base64,[^\"]*)\"", RegexOptions.IgnoreCase);

            foreach (Match image in images)
            {
                var base64 = image.Groups[1].Value;
                // The regex matches case-insensitively but this check does not, so an upper-case
                // "DATA:image/" URI is skipped and left inline.
                if (!base64.StartsWith("data:image/"))
                    continue;

                // The payload is everything after the first comma, following the ";base64,"
                // marker.
                var buf8 = Convert.FromBase64String(base64.Split(',')[1]);
                // The name uses the match's position in the original body, and its .jpg extension
                // sets the resource's content type.
                resource = builder.LinkedResources.Add($"image{image.Index}.jpg", buf8);
                // A generated message ID gives a content ID unique enough to avoid clashes between
                // images.
                resource.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                // Every copy of this exact data URI is replaced, including ones in later matches.
                body = body.Replace(base64, "cid:" + resource.ContentId);
            }
            builder.HtmlBody = body;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Plain accessors over the connection fields; changes apply on the next send because both
        /// send methods read the fields at call time.
        /// </summary>
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string UserEmail
        {
            get { return _userEmail; }
            set { _userEmail = value; }
        }

        public string SmtpServer
        {
            get { return _smtpServer; }
            set { _smtpServer = value; }
        }
        public int SmtpPort
        {
            get { return _smtpPort; }
            set { _smtpPort = value; }
        }
        public string LogonUser
        {
            get { return _logonUser; }
            set { _logonUser = value; }
        }

        public string LogonPassword
        {
            get { return _logonPassword; }
            set { _logonPassword = value; }
        }

        public bool SmtpRequiresSSL
        {
            get { return _smtpRequiresSsl; }
            set { _smtpRequiresSsl = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }


        #endregion
    }
}
