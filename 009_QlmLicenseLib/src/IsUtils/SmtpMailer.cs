/*
 * Sends email through a configured SMTP server and reports the result as a bool plus error text,
 * progress-log text and, optionally, the SMTP protocol transcript. SendMail builds a MimeKit
 * message and sends it with a MailKit client. SendMail_Old builds a System.Net.Mail message
 * instead. Both split the To, CC and BCC strings with IsMiscPT.SplitEmailRecipients and skip
 * entries equal to "none". For HTML bodies, a ProcessMessage overload turns inline base64 data-URI
 * images into linked resources that the HTML references through cid: URLs; the old path first
 * writes those images to temp files. Server, port, SSL flag and logon credentials come from the
 * constructor or the properties and must be set before either send method runs, and both send
 * methods catch and log failures through IsApp instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Mail;

namespace IsUtils
{
    public class SmtpMailer
    {
        private string username;
        private string userEmail;
        private string smtpServer;
        private int smtpPort;
        private string logonUser;
        private string logonPassword;
        private bool smtpRequiresSSL;
        private bool enabled;
        /// <summary>
        /// Only SendMail_Old uses this client: it disposes and replaces it at the start of each
        /// call and disposes it again in its finally block.
        /// </summary>
        private SmtpClient objSmtpMail = new SmtpClient();

        /// <summary>
        /// Passed as the module name to every IsApp log call in this class.
        /// </summary>
        private const string mModuleName = "SmtpMailer";

        /// <summary>
        /// Leaves every setting at its default (null strings, port 0, false flags), so the
        /// properties must be filled in before a send method is called.
        /// </summary>
        public SmtpMailer()
        {
        }

        public SmtpMailer(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword, bool enabled)
        {
            this.username = username;
            this.userEmail = userEmail;
            this.smtpServer = smtpServer;
            this.smtpPort = smtpPort;
            this.smtpRequiresSSL = smtpRequiresSSL;
            this.logonUser = logonUser;
            this.logonPassword = logonPassword;
            this.enabled = enabled;
        }

        public static (string displayName, string email) ExtractDisplayNameAndEmail(string friendlyEmail)
        {
            try
            {
                // The recipients' splitter hands MimeKit's form ("Tom Jerry" <a@b>): read back by MimeKit, the name loses its
                // quotes and a name holding "<x>" is no address (the pattern below kept both and took the first <...>).
                if (MimeKit.MailboxAddress.TryParse(friendlyEmail, out var mailbox))
                    return (mailbox.Name, mailbox.Address);
                // Match format "Display Name <email@domain>"
                var match = System.Text.RegularExpressions.Regex.Match(friendlyEmail, @"(.*?)<(\S+)>");
                if (match.Success)
                {
                    return (match.Groups[1].Value, match.Groups[2].Value);
                }

                // If no display name is found, return the raw email
                return (string.Empty, friendlyEmail);
            }
            catch
            {
                // On any exception, the whole input is returned as the address with an empty
                // display name.
                return (string.Empty, friendlyEmail);
            }
        }

        /// <summary>
        /// Convenience overload that discards the protocol log.
        /// </summary>
        public bool SendMail(
    string from,
    string fromDisplayName,
    string to,
    string cc,
    string bcc,
    string subject,
    string body,
    bool htmlBody,
    List<string> attachments,
    out string errorMessage,
    out string logMessage)
        {
            return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out _);
        }

        /// <summary>
        /// SendMail
        /// </summary>
        public bool SendMail(
            string from,
            string fromDisplayName,
            string to,
            string cc,
            string bcc,
            string subject,
            string body,
            bool htmlBody,
            List<string> attachments,
            out string errorMessage,
            out string logMessage,
            out string protocolLog)
        {
            // The result stays false unless connect, send and disconnect all succeed. sbLog
            // collects progress text for logMessage, and sbLogError collects failure details for
            // errorMessage.
            var retVal = false;
            logMessage = string.Empty;
            errorMessage = string.Empty;
            protocolLog = string.Empty;
            var sbLog = new StringBuilder();
            var sbLogError = new StringBuilder();

            try
            {
                var msg = $"Sending SMTP email from {from} to {to} using server: {smtpServer}, port: {smtpPort}, SSL: {SmtpRequiresSSL}, logonUser {logonUser}";
                sbLog.Append(msg);
                sbLog.AppendLine();
                IsApp.WriteInformation(msg, 105, mModuleName);

                var (displayName, email) = ExtractDisplayNameAndEmail(from);
                if (!string.IsNullOrEmpty(displayName))
                {
                    fromDisplayName = displayName;
                }

                MimeKit.MimeMessage mimeMessage = new MimeKit.MimeMessage();
                var sender = new MimeKit.MailboxAddress(fromDisplayName, email);
                mimeMessage.From.Add(sender);
                mimeMessage.Subject = subject;

                var charsToReplace = new[] { ';', ',' };
                to = to.Trim(charsToReplace);
                foreach (string individualEmail in IsMiscPT.SplitEmailRecipients(to))
                {
                    // The comparison ignores case, so "none", "None" and "NONE" entries are all
                    // skipped.
                    if (string.Compare(individualEmail, "none", true) != 0)
                    {
                        var (receiverDisplayName, receiverEmail) = ExtractDisplayNameAndEmail(individualEmail);
                        mimeMessage.To.Add(new MimeKit.MailboxAddress(receiverDisplayName, receiverEmail));
                    }
                }

                if (!string.IsNullOrEmpty(cc))
                {
                    foreach (string individualEmail in IsMiscPT.SplitEmailRecipients(cc))
                    {
                        if (string.Compare(individualEmail, "none", true) != 0)
                        {
                            var (receiverDisplayName, receiverEmail) = ExtractDisplayNameAndEmail(individualEmail);
                            mimeMessage.Cc.Add(new MimeKit.MailboxAddress(receiverDisplayName, receiverEmail));
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    foreach (string individualEmail in IsMiscPT.SplitEmailRecipients(bcc))
                    {
                        if (string.Compare(individualEmail, "none", true) != 0)
                        {
                            var (receiverDisplayName, receiverEmail) = ExtractDisplayNameAndEmail(individualEmail);
                            mimeMessage.Bcc.Add(new MimeKit.MailboxAddress(receiverDisplayName, receiverEmail));
                        }
                    }
                }

                // very important, since Microsoft.Exchange is very sensitive regarding this. It will report an error if the BCC or CC emails are added with blank or NONE emails
                if (mimeMessage.To.Count == 0 && mimeMessage.Cc.Count == 0 && mimeMessage.Bcc.Count == 0)
                {
                    // Returns before any connection is made. The finally block still sets
                    // logMessage.
                    errorMessage = "Cannot send email: no valid recipients specified (To, CC, and BCC are all empty).";
                    sbLogError.Append(errorMessage);
                    sbLogError.AppendLine();
                    IsApp.WriteError(errorMessage, 116, mModuleName);
                    logMessage = sbLog.ToString();
                    return false;
                }

                MimeKit.BodyBuilder builder = new MimeKit.BodyBuilder();
                if (htmlBody)
                {
                    // Inline data-URI images become linked resources and the rewritten HTML
                    // becomes the HTML body.
                    ProcessMessage(builder, body);
                }
                else
                {
                    builder.TextBody = body;
                }

                if (attachments != null)
                {
                    foreach (var attachment in attachments)
                    {
                        sbLog.AppendFormat("Added attachment message {0}", attachment);
                        sbLog.AppendLine();
                        // MimeKit reads the file at this path now, so a missing or unreadable file
                        // throws. The outer catch handles it, and nothing is sent.
                        builder.Attachments.Add(attachment);
                    }
                }

                // Builds the final MIME tree from the text or HTML body, linked resources and
                // attachments.
                mimeMessage.Body = builder.ToMessageBody();

                sbLog.AppendFormat("Setting email body - HtmlFormat: {0}", htmlBody);
                sbLog.AppendLine();
                sbLog.Append("Sending message");
                sbLog.AppendLine();

                // Create a MemoryStream to capture the protocol log
                var protocolLogStream = new System.IO.MemoryStream();

                // MailKit writes the SMTP conversation into protocolLogStream. With leaveOpen
                // false, disposing the client closes that stream, which is why the log is read
                // back inside this using block.
                using (var client = new MailKit.Net.Smtp.SmtpClient(new MailKit.ProtocolLogger(protocolLogStream, leaveOpen: false)))
                {
                    try
                    {
                        // Configure server connection and options
                        var options = smtpRequiresSSL ? MailKit.Security.SecureSocketOptions.StartTls : MailKit.Security.SecureSocketOptions.Auto;
                        client.Connect(smtpServer, smtpPort, options);

                        // Authenticate if credentials are supplied
                        if (!string.IsNullOrEmpty(logonUser))
                        {
                            // Authentication happens only when a logon user is given; an empty
                            // logonUser sends without authenticating.
                            client.Authenticate(logonUser, logonPassword);
                        }

                        client.Send(mimeMessage);

                        // Disconnect(true) sends QUIT before closing. If it throws, retVal stays
                        // false even though Send has already completed.
                        client.Disconnect(true);

                        // Reached only after Connect, optional Authenticate, Send and Disconnect
                        // all succeed.
                        retVal = true;
                        msg = $"Successfully sent SMTP email from {from} to {to} using server {smtpServer} and logonUser {logonUser}.";
                        sbLog.Append(msg);
                        sbLog.AppendLine();
                        IsApp.WriteInformation(msg, 110, mModuleName);
                    }
                    catch (Exception ex)
                    {
                        sbLogError.Append(string.Format("Exception: {0}", ex.Message));
                        sbLogError.AppendLine();
                        sbLogError.Append(string.Format("Inner Exception: {0}", ex.InnerException));
                        sbLogError.AppendLine();
                        sbLogError.Append(string.Format("Stack Trace: {0}", ex.StackTrace));
                        sbLogError.AppendLine();

                        errorMessage = sbLogError.ToString();
                        IsApp.WriteException(ex, sbLogError.ToString(), 115, mModuleName);
                    }

                    // Read the captured protocol log
                    protocolLogStream.Position = 0;
                    using (var reader = new System.IO.StreamReader(protocolLogStream))
                    {
                        protocolLog = reader.ReadToEnd();
                    }

                    // The prefix is added even when the transcript is empty.
                    protocolLog = $"Send Mail Protocol Log: {System.Environment.NewLine} {protocolLog}";
                }
            }
            catch (Exception ex)
            {
                sbLogError.Append(string.Format("Exception: {0}", ex.Message));
                sbLogError.AppendLine();
                sbLogError.Append(string.Format("Inner Exception: {0}", ex.InnerException));
                sbLogError.AppendLine();
                sbLogError.Append(string.Format("Stack Trace: {0}", ex.StackTrace));
                sbLogError.AppendLine();

                errorMessage = sbLogError.ToString();
                IsApp.WriteException(ex, sbLogError.ToString(), 115, mModuleName);
            }
            finally
            {
                // Runs on every exit, including the early no-recipient return, so callers always
                // get the progress text collected so far.
                logMessage = sbLog.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// SendMail
        /// </summary>
        public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body,
            bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            // Older send path on System.Net.Mail. Inline images are written to temp files and
            // deleted after the send; after a failed send the finally block deletes them.
            var retVal = false;
            logMessage = string.Empty;
            errorMessage = string.Empty;
            var sb = new StringBuilder();
            // Kept outside the try so the finally block can dispose the message and delete temp
            // images after a failure.
            MailMessage objEmail = null;
            List<ImageData> imagesData = null;

            try
            {
                var msg = String.Format("Sending SMTP email from {0} to {1} using server: {2}, port: {3}, SSL: {4} and logonUser {5}. ",
                        from, to, smtpServer, smtpPort, smtpRequiresSSL, logonUser);
                sb.Append(msg);
                sb.AppendLine();
                IsApp.WriteInformation(msg, 105, mModuleName);

                // A fresh client is made on every call because the previous one was disposed in
                // the last call's finally block.
                objSmtpMail?.Dispose();
                objSmtpMail = new SmtpClient();

                objEmail = new MailMessage();

                objSmtpMail.Host = smtpServer;
                objSmtpMail.Port = smtpPort;
                objSmtpMail.EnableSsl = smtpRequiresSSL;

                // Credentials are set even when logonUser is empty; NetworkCredential accepts null
                // or empty values.
                NetworkCredential authentication = new NetworkCredential(logonUser, logonPassword);
                objSmtpMail.UseDefaultCredentials = false;
                objSmtpMail.Credentials = authentication;
                // MailAddress parses from itself, and the fromDisplayName argument is used as the
                // display name; there is no ExtractDisplayNameAndEmail step on this path.
                MailAddress addFrom = new MailAddress(from, fromDisplayName);
                objEmail.From = addFrom;

                string individualEmail;
                foreach (string s in IsMiscPT.SplitEmailRecipients(to))
                {
                    individualEmail = s;
                    if (string.Compare(individualEmail, "none", true) != 0)
                    {
                        // MailAddressCollection.Add parses the entry and throws on an invalid
                        // address, which ends the send through the catch below.
                        objEmail.To.Add(individualEmail);
                    }
                }

                if (!string.IsNullOrEmpty(cc))
                {
                    foreach (string s in IsMiscPT.SplitEmailRecipients(cc))
                    {
                        individualEmail = s;
                        if (string.Compare(individualEmail, "none", true) != 0)
                        {
                            objEmail.CC.Add(individualEmail);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    foreach (string s in IsMiscPT.SplitEmailRecipients(bcc))
                    {
                        individualEmail = s;
                        if (string.Compare(individualEmail, "none", true) != 0)
                        {
                            objEmail.Bcc.Add(individualEmail);
                        }
                    }
                }

                ////Define the Email;
                objEmail.Subject = subject;
                // For HTML bodies the content goes into an alternate view built by ProcessMessage,
                // so the plain Body stays empty.
                objEmail.Body = "";

                sb.AppendFormat("Setting email body - HtmlFormat: {0}", htmlBody);
                sb.AppendLine();
                if (htmlBody)
                {
                    imagesData = new List<ImageData>();
                    // Fills imagesData with one temp file per inline image; the files are deleted
                    // after the send.
                    ProcessMessage(objEmail, body, imagesData, sb);
                }
                else
                {
                    objEmail.BodyEncoding = Encoding.UTF8;
                    objEmail.Body = body;
                }
                sb.Append("Sending message");
                sb.AppendLine();

                if (attachments != null)
                {
                    foreach (string attachment in attachments)
                    {
                        sb.AppendFormat("Added attachment message {0}", attachment);
                        sb.AppendLine();
                        objEmail.Attachments.Add(new Attachment(attachment));
                    }
                }

                // Sends synchronously. An exception here skips the cleanup below and leaves it to
                // the finally block.
                objSmtpMail.Send(objEmail);
                retVal = true;
                msg = String.Format("Successfully sent SMTP email from {0} to {1} using server {2} and logonUser {3}.", from, to, smtpServer, logonUser);
                sb.Append(msg);
                sb.AppendLine();
                IsApp.WriteInformation(msg, 110, mModuleName);

                sb.Append("Deleting attachments");
                sb.AppendLine();
                if (objEmail.Attachments != null)
                {
                    // Disposing the attachments and linked resources closes their file streams, so
                    // the temp image files can be deleted next.
                    objEmail.Attachments.Dispose();
                }

                if (objEmail.AlternateViews != null && objEmail.AlternateViews.Count > 0)
                {
                    foreach (System.Net.Mail.AlternateView view in objEmail.AlternateViews)
                    {
                        if (view.LinkedResources != null)
                        {
                            foreach (System.Net.Mail.LinkedResource resource in view.LinkedResources)
                            {
                                resource.Dispose();
                            }
                            view.LinkedResources.Clear();
                            view.LinkedResources.Dispose();
                        }
                    }
                    objEmail.AlternateViews.Clear();
                }

                sb.Append("Deleting images");
                sb.AppendLine();
                if (imagesData != null)
                {
                    if (imagesData.Count > 0)
                    {
                        foreach (ImageData id in imagesData)
                        {
                            try
                            {
                                System.IO.File.Delete(id.imageFile);
                            }
                            catch (Exception ex2)
                            {
                                IsApp.WriteException(ex2, String.Format("Error deleting temporary email attachment image {0}.", id.imageFile), 95, mModuleName);
                            }
                        }
                        // Emptying the list makes the cleanup loop in the finally block do nothing
                        // after a successful send.
                        imagesData.Clear();
                    }
                }

            }
            catch (Exception ex)
            {
                sb.Append(String.Format("Exception: {0}", ex.Message));
                sb.AppendLine();
                sb.Append(String.Format("Inner Exception: {0}", ex.InnerException));
                sb.AppendLine();
                // errorMessage is taken before the stack trace is appended, so it carries only the
                // message and inner exception, while the logged text also has the stack trace.
                errorMessage = sb.ToString();
                sb.Append(String.Format("Stack Trace: {0}", ex.StackTrace));
                sb.AppendLine();
                IsApp.WriteException(ex, sb.ToString(), 115, mModuleName);
            }
            finally
            {
                // Disposing the message also disposes its attachments and views, which releases
                // temp image files left open by a failed send.
                objSmtpMail?.Dispose();
                objEmail?.Dispose();
                // Left only by a failed send: the message above has released the files.
                if (imagesData != null)
                {
                    foreach (ImageData id in imagesData)
                    {
                        try { System.IO.File.Delete(id.imageFile); } catch { }
                    }
                }
                logMessage = sb.ToString();
            }
            return retVal;
        }

        /// <summary>
        /// Rewrites data-URI images in body to cid: references, filling imagesData through
        /// ProcessImages, then attaches the HTML as a UTF-8 text/html alternate view with one
        /// linked resource per image. Image errors are only logged to sbLog, and the HTML is still
        /// sent with whatever replacements succeeded.
        /// </summary>
        public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
        {
            var msg = ProcessImages(body, imagesData, out string errorMessage);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                sbLog.Append(errorMessage);
                sbLog.AppendLine();
            }

            ////create the HTML view            
            try
            {
                System.Net.Mail.AlternateView htmlView = System.Net.Mail.AlternateView.CreateAlternateViewFromString(msg, Encoding.UTF8, "text/html");

                // An entry added just before a failure in ProcessImages has InlineResource null;
                // it is skipped so that the HTML view is still sent.
                for (int i = 0; i < imagesData.Count; i++)
                {
                    if (imagesData[i].InlineResource != null)
                        htmlView.LinkedResources.Add(imagesData[i].InlineResource);
                }
                mailMessage.AlternateViews.Add(htmlView);
            }
            catch (Exception ex)
            {
                // If the view cannot be created, the message has no HTML view and its Body stays
                // empty.
                sbLog.AppendFormat("Error creating alternate view. Exception: {0}\n", ex.Message);
            }
        }

        /// <summary>
        /// ProcessImage
        /// </summary>
        public LinkedResource ProcessImage(string imageFile, string contentID)
        {
            // The media type is always image/jpeg, whatever the file holds.
            LinkedResource lr = new LinkedResource(imageFile, "image/jpeg");
            lr.ContentId = contentID;
            return lr;
        }

        /// <summary>
        /// ProcessImage
        /// </summary>
        public LinkedResource ProcessImage(ImageData id, string contentID)
        {
            // Also fixed to image/jpeg, even for a png data URI. Base64 transfer encoding keeps
            // the binary image safe in the SMTP stream.
            LinkedResource lr = new System.Net.Mail.LinkedResource(id.imageFile, "image/jpeg");
            lr.ContentId = contentID;
            lr.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;
            return lr;
        }

        /// <summary>
        /// One inline image for SendMail_Old. imageFile is the temp file path, and InlineResource
        /// is the linked resource that streams that file into the message.
        /// </summary>
        public class ImageData
        {
            public System.IO.MemoryStream ContentStream;
            public System.IO.StreamWriter writer;
            public System.Net.Mail.LinkedResource InlineResource;
            public string imageFile;
        }

        /// <summary>
        /// Each pass searches from the start of body again. That works because every processed
        /// image is replaced by a cid: reference, so the next IndexOf finds the next unprocessed
        /// one. For example, &lt;img src="data:image/png;base64,AAAA"&gt; is written to a random
        /// temp file ending in "1.png" and becomes &lt;img src="cid:image1"&gt;. The tag must match
        /// exactly, so &lt;img alt="x" src="data:..."&gt; is not found.
        /// </summary>
        private string ProcessImages(string body, List<ImageData> imagesData, out string errorMsg)
        {
            errorMsg = String.Empty;
            var tag = "<img src=\"data:image/";
            var encodingTag = ";base64,";
            int startPos = 0;
            int count = 1;
            int posEncoding = 0;
            string encodingType = null;
            string encodingImage = null;

            try
            {
                while (startPos != -1)
                {
                    startPos = body.IndexOf(tag);
                    if (startPos >= 0)
                    {
                        posEncoding = body.IndexOf(encodingTag, startPos + tag.Length);
                        // With no ";base64," after the tag, the loop stops and the rest of the
                        // body is left unchanged.
                        if (posEncoding > 0)
                        {
                            encodingType = body.Substring(startPos + tag.Length, posEncoding - (startPos + tag.Length));
                            // If there is no closing quote, endEncoding is -1, Substring throws,
                            // and the catch below records the error.
                            var endEncoding = body.IndexOf("\"", posEncoding + encodingTag.Length);
                            encodingImage = body.Substring(posEncoding + encodingTag.Length, endEncoding - (posEncoding + encodingTag.Length));
                            var bytes = Convert.FromBase64String(encodingImage);
                            var id = new ImageData();
                            // The entry is added before the file is written, so a write failure
                            // leaves an entry with no InlineResource.
                            imagesData.Add(id);
                            var randomFile = System.IO.Path.GetRandomFileName() + count.ToString() + "." + encodingType;
                            id.imageFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), randomFile);
                            using (var fstream = new System.IO.FileStream(id.imageFile, System.IO.FileMode.Create))
                            {
                                fstream.Write(bytes, 0, bytes.Length);
                            }
                            // Content IDs are image1, image2 and so on, numbered in order of
                            // appearance.
                            string contentId = "image" + count.ToString();
                            var lr = ProcessImage(id, contentId);
                            if (lr != null)
                            {
                                id.InlineResource = lr;
                            }
                            // Replace changes every identical occurrence, so repeated copies of
                            // the same image all point to one cid and one file.
                            body = body.Replace("<img src=\"data:image/" + encodingType + ";base64," + encodingImage + "\"", "<img src=\"cid:" + contentId + "\"");
                            count = count + 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                IsApp.WriteException(ex1,
                    String.Format("Error processing email attachment image."),
                    100, mModuleName);
                // After a failure, processing stops; the body is returned with only the images
                // converted before the error.
                errorMsg += ex1.Message;
            }
            return body;
        }

        /// <summary>
        /// Replaces each &lt;img&gt; src holding a data:image URI with a cid: reference to a linked
        /// resource carrying the decoded bytes. Other src values are left alone.
        /// </summary>
        private void ProcessMessage(MimeKit.BodyBuilder builder, string body)
        {
            var regex = new System.Text.RegularExpressions.Regex("<img[^>]+src=\"([^\"]+)\"", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            foreach (System.Text.RegularExpressions.Match match in regex.Matches(body))
            {
                var imgSrc = match.Groups[1].Value;

                if (imgSrc.StartsWith("data:image"))
                {
                    // Takes the text after the first comma as base64, which holds for the
                    // data:image/...;base64, form; invalid base64 throws to the caller.
                    var bytes = System.Convert.FromBase64String(imgSrc.Split(',')[1]);

                    // match.Index is the tag's offset in the original body because Matches ran
                    // before any replacement. For example, a tag at offset 120 becomes
                    // image120.png.
                    var image = builder.LinkedResources.Add($"image{match.Index}.png", bytes);
                    image.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                    // Replace changes every identical src, so a repeated image is embedded once
                    // and referenced from each tag.
                    body = body.Replace(imgSrc, "cid:" + image.ContentId);
                }
            }

            builder.HtmlBody = body; // Replace with updated HTML
        }

        public string UserName
        {
            get
            {
                return username;
            }
            set
            {
                username = value;
            }
        }

        public string UserEmail
        {
            get
            {
                return userEmail;
            }
            set
            {
                userEmail = value;
            }
        }

        public string SmtpServer
        {
            get
            {
                return smtpServer;
            }
            set
            {
                smtpServer = value;
            }
        }

        public int SmtpPort
        {
            get
            {
                return smtpPort;
            }
            set
            {
                smtpPort = value;
            }
        }

        public string LogonUser
        {
            get
            {
                return logonUser;
            }
            set
            {
                logonUser = value;
            }
        }
        public string LogonPassword
        {
            get
            {
                return logonPassword;
            }
            set
            {
                logonPassword = value;
            }
        }

        public bool SmtpRequiresSSL
        {
            get
            {
                return smtpRequiresSSL;
            }
            set
            {
                smtpRequiresSSL = value;
            }
        }

        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
            }
        }
    }
}
