/*
 * Builds and sends e-mail through an SMTP server set up through the constructor or the properties,
 * and returns success as a bool with details in out strings. SendMail parses "Name <address>"
 * recipient lists with ExtractDisplayNameAndEmail, builds a MimeKit message, sends it with a
 * MailKit client and captures the SMTP dialogue into protocolLog. SendMail_Old does the same job
 * with System.Net.Mail. For an HTML body it turns base64 data-URI images into temporary files and
 * linked resources through ProcessMessage, ProcessHtml and ProcessImage, and deletes those files
 * after sending. Both send methods add progress lines to a builder that becomes logMessage, and
 * report failures through errorMessage instead of throwing.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Net.Mime;

using QlmLicenseLib;
using MimeKit;
using MailKit;

using SecureSocketOptions = MailKit.Security.SecureSocketOptions;

namespace PelreBex
{
    /// <summary>
    /// Holds SMTP connection settings. Each send method reads the fields when it is called, so a
    /// change made through the properties applies to the next send.
    /// </summary>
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
        private const String SourceName = "SoSmtp";

        /// <summary>
        /// Only SendMail_Old uses this client: it disposes and replaces it on each call and
        /// disposes it again in its finally block. SendMail declares its own MailKit client and
        /// leaves this field alone.
        /// </summary>
        private SmtpClient smtpClient = new SmtpClient();

        /// <summary>
        /// Leaves every setting at its default (null strings, port 0, false), so the properties
        /// must be set before a send.
        /// </summary>
        public SmtpMailer() { }
        /// <summary>
        /// Copies each argument into its field as given, with no validation.
        /// </summary>
        public SmtpMailer(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword, bool enabled)
        {
            this.username = username;
            this.smtpServer = smtpServer;
            this.userEmail = userEmail;
            this.smtpRequiresSSL = smtpRequiresSSL;
            this.smtpPort = smtpPort;
            this.logonUser = logonUser;
            this.logonPassword = logonPassword;
            this.enabled = enabled;

        }

        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        public string UserEmail
        {
            get { return userEmail; }
            set { userEmail = value; }
        }
        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }
        public int SmtpPort
        {
            get { return smtpPort; }
            set { smtpPort = value; }
        }

        public string LogonUser
        {
            get { return logonUser; }
            set { logonUser = value; }
        }
        public string LogonPassword
        {
            get { return logonPassword; }
            set { logonPassword = value; }
        }
        public bool SmtpRequiresSSL
        {
            get { return smtpRequiresSSL; }
            set { smtpRequiresSSL = value; }
        }
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }



        /// <summary>
        /// Splits "Name &lt;address&gt;" into two trimmed parts. The lazy pattern takes the text
        /// before the first '&lt;' as the name and the text up to the next '&gt;' as the address,
        /// so "Name &lt;addr&gt;" yields ("Name", "addr"). Input without angle brackets returns an
        /// empty name and the input unchanged and untrimmed. A null input makes Regex.Match throw
        /// ArgumentNullException, which the catch turns into (string.Empty, null).
        /// </summary>
        public static (string DisplayName, string EmailAddress) ExtractDisplayNameAndEmail(string friendlyEmail)
        {
            try
            {
                Match match = Regex.Match(friendlyEmail, @"(.*?)<(.*?)>");
                if (match.Success)
                {
                    return (match.Groups[1].Value.Trim(), match.Groups[2].Value.Trim());
                }
                return (string.Empty, friendlyEmail);
            }
            catch (Exception)
            {
                return (string.Empty, friendlyEmail); // Fallback
            }
        }

        /// <summary>
        /// Overload without a protocol log: it forwards to the full overload and discards the
        /// captured SMTP transcript.
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc,
     string subject, string body, bool htmlBody, List<string> attachments,
     out string errorMessage, out string logMessage)
        {
            string protocolLog; // Dummy for backward compatibility
            return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out protocolLog);
        }

        /// <summary>
        /// Returns true only once Send has completed. Every failure path returns false and fills
        /// errorMessage. The finally block always copies the progress builder into logMessage, and
        /// that includes the early "Recipients missing" return.
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc,
      string subject, string body, bool htmlBody, List<string> attachments,
      out string errorMessage, out string logMessage, out string protocolLog)
        {
            logMessage = string.Empty;
            errorMessage = string.Empty;
            protocolLog = string.Empty; // Initialize protocolLog
            bool returnValue = false;
            // Two separate builders keep progress lines, returned as logMessage, apart from error
            // lines, returned as errorMessage.
            StringBuilder sbLog = QlmCommon.GetStringBuilder();
            StringBuilder sbError = QlmCommon.GetStringBuilder();

            try
            {
                // Log initial parameters
                string parametersText = $"SendMail called with parameters: from={from}, to={to}, smtpServer={smtpServer}, smtpPort={smtpPort}, smtpRequiresSSL={SmtpRequiresSSL}, logonUser={logonUser}";
                sbLog.AppendLine(parametersText);
                QlmCommon.LogMessage(sbLog);
                QlmCommon.LogMessage(parametersText, 105, SourceName);

                // Parse display name and email address
                (string displayName, string emailAddress) = ExtractDisplayNameAndEmail(from);
                // A name written inside the from string takes priority over the fromDisplayName
                // argument. When from has no angle brackets, the argument is kept and the whole
                // from string becomes the address.
                if (!string.IsNullOrEmpty(displayName))
                    fromDisplayName = displayName;

                // Create the MimeMessage
                MimeMessage mimeMessage = new MimeMessage();
                // From
                MailboxAddress mailBoxAddressFrom = new MailboxAddress(fromDisplayName, emailAddress);
                mimeMessage.From.Add(mailBoxAddressFrom);

                // Subject
                mimeMessage.Subject = subject;

                // To
                to = to.Replace(";", ",");
                // Semicolons were turned into commas, so either separator works, and blank pieces
                // are skipped below. Example: "A <a>; b," becomes "A <a>, b," and splits into "A
                // <a>", " b" and "", giving two mailboxes. A null to throws on Replace and is
                // reported through the outer catch.
                string[] TOs = to.Split(',');
                foreach (var tos in TOs)
                {

                    if (tos.Trim() != "")
                    {
                        // Parse display name and email address
                        (string toDisplayName, string toEmailAddress) = ExtractDisplayNameAndEmail(tos);

                        MailboxAddress mailBoxAddressTo = new MailboxAddress(toDisplayName, toEmailAddress);
                        mimeMessage.To.Add(mailBoxAddressTo);
                    }
                }
                // Cc
                if (cc != null && cc != "")
                {
                    // Cc and Bcc use the same splitting and are skipped entirely when null or
                    // empty. Reusing the TOs array is fine because the To loop has already
                    // finished with it.
                    TOs = cc.Replace(";", ",").Split(',');
                    foreach (var ccs in TOs)
                    {
                        if (ccs.Trim() != "")
                        {
                            // Parse display name and email address
                            (string ccDisplayName, string ccEmailAddress) = ExtractDisplayNameAndEmail(ccs);

                            MailboxAddress mailAddCC = new MailboxAddress(ccDisplayName, ccEmailAddress);
                            mimeMessage.Cc.Add(mailAddCC);
                        }
                    }
                }

                // Bcc
                if (bcc != null && bcc != "")
                {
                    TOs = bcc.Replace(";", ",").Split(',');
                    foreach (var bccs in TOs)
                    {
                        if (bccs.Trim() != "")
                        {

                            (string ccDisplayName, string ccEmailAddress) = ExtractDisplayNameAndEmail(bccs);

                            MailboxAddress mailAddBCC = new MailboxAddress(ccDisplayName, ccEmailAddress);
                            mimeMessage.Bcc.Add(mailAddBCC);
                        }
                    }
                }

                // Validate recipients
                bool isValid = mimeMessage.To.Count > 0 || mimeMessage.Cc.Count > 0 || mimeMessage.Bcc.Count > 0;

                // One populated list is enough, so a message with only Bcc recipients is still
                // sent. Returning here happens before any connection, so protocolLog stays empty.
                if (!isValid)
                {
                    errorMessage = "Recipients missing";
                    sbError.AppendLine(errorMessage);
                    QlmCommon.LogMessage(sbError);
                    QlmCommon.LogMessage(errorMessage, 116, SourceName);
                    logMessage = sbLog.ToString();
                    return false;
                }

                // Create body
                BodyBuilder builder = new BodyBuilder();
                // An HTML body goes through InsertInlineImages, which also sets HtmlBody. A plain
                // body goes in unchanged as the text part.
                if (htmlBody)
                {
                    InsertInlineImages(builder, body);
                }
                else
                {
                    builder.TextBody = body;
                }

                // Attachments
                if (attachments != null)
                {
                    foreach (var attchit in attachments)
                    {
                        sbLog.AppendLine($"Adding attachment: {attchit} ");
                        QlmCommon.LogMessage(sbLog);
                        // BodyBuilder.Attachments.Add(string) reads the file at that path. A
                        // missing file throws into the outer catch before any connection is made.
                        builder.Attachments.Add(attchit);
                    }
                }

                // ToMessageBody combines the text or HTML, the linked resources and the
                // attachments into one MIME structure, so it must run after all of them are added.
                mimeMessage.Body = builder.ToMessageBody();

                sbLog.AppendLine($" isHTML: {htmlBody}");
                QlmCommon.LogMessage(sbLog);
                sbLog.AppendLine(" " + from);
                QlmCommon.LogMessage(sbLog);

                // Send email
                Stream stream = new MemoryStream();
                // This local client hides the System.Net.Mail field of the same name. Its
                // ProtocolLogger writes the SMTP dialogue into the memory stream, which is read
                // back after the send attempt whether or not it succeeded.
                using (var smtpClient = new MailKit.Net.Smtp.SmtpClient(new ProtocolLogger(stream, false)))
                {
                    try
                    {
                        // Use STARTTLS if required
                        SecureSocketOptions socketOptions = smtpRequiresSSL ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto;
                        // StartTls is used when SSL is required. Otherwise Auto lets MailKit
                        // choose SSL, STARTTLS or no encryption from the port and what the server
                        // offers.
                        smtpClient.Connect(smtpServer, smtpPort, socketOptions);

                        // Authenticate if credentials exist
                        if (!string.IsNullOrEmpty(logonUser))
                        {
                            // An empty logonUser skips authentication entirely, and logonPassword
                            // is then ignored.
                            smtpClient.Authenticate(logonUser, logonPassword);
                        }

                        // Send email
                        smtpClient.Send(mimeMessage);

                        // Disconnect(true) sends QUIT so the server sees an orderly close before
                        // the client is disposed.
                        if (smtpClient.IsConnected)
                            smtpClient.Disconnect(true);

                        // Set only after Send returns, so a failure in Connect, Authenticate or
                        // Send leaves it false.
                        returnValue = true;

                        string sentText = $"Mail sent from: {from} to: {to} smtpServer: {smtpServer} logonUser: {logonUser}";
                        sbLog.AppendLine(sentText);
                        QlmCommon.LogMessage(sbLog);
                        QlmCommon.LogMessage(sentText, 110, SourceName);
                    }
                    catch (Exception ex)
                    {   // error message
                        // After this catch the stream is still read, so protocolLog shows how far
                        // the SMTP dialogue got. errorMessage receives the message, the full
                        // exception text and the stack trace.
                        sbError.AppendLine(ex.Message);
                        QlmCommon.LogMessage(sbError);
                        sbError.AppendLine(ex.ToString());
                        QlmCommon.LogMessage(sbError);
                        sbError.AppendLine(ex.StackTrace);
                        QlmCommon.LogMessage(sbError);
                        errorMessage = QlmCommon.GetStringFromStringBuilder(sbError);
                        QlmCommon.LogMessage(ex, QlmCommon.GetStringFromStringBuilder(sbError), 115, SourceName);
                    }

                    // Read protocol log content
                    stream.Position = 0;
                    // Rewinds the stream and reads the whole transcript while still inside the
                    // client's using block, then puts the machine name in front of it.
                    using (var reader = new StreamReader(stream))
                    {
                        string myStreamContent = reader.ReadToEnd();
                        protocolLog = $"MachineName: {Environment.MachineName}\n" + myStreamContent; // Store PropertyLog in protocolLog
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures that happen while building the message, such as a null to list
                // or an unreadable attachment. In that case protocolLog stays empty.
                sbError.AppendLine(ex.Message);
                QlmCommon.LogMessage(sbError);
                sbError.AppendLine(ex.ToString());
                QlmCommon.LogMessage(sbError);
                sbError.AppendLine(ex.StackTrace);
                QlmCommon.LogMessage(sbError);
                errorMessage = QlmCommon.GetStringFromStringBuilder(sbError);
                QlmCommon.LogMessage(ex, QlmCommon.GetStringFromStringBuilder(sbError), 115, SourceName);
            }
            finally
            {
                // Runs on every exit path, the early return included, so logMessage holds
                // everything that was logged.
                logMessage = QlmCommon.GetStringFromStringBuilder(sbLog);
            }

            return returnValue;
        }

        // OLD CODE
        public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc,
            string subject, string body, bool htmlBody, List<string> attachments,
            out string errorMessage, out string logMessage)
        {

            // Declared outside the try so the finally block can dispose it however the method
            // exits.
            MailMessage mailMessage = null;
            NetworkCredential credentials;
            logMessage = string.Empty;
            errorMessage = string.Empty;
            bool returnValue = false;
            StringBuilder sbLog = QlmCommon.GetStringBuilder();
            try
            {

                string logText = $"SendMail backColor: {from},{to},{smtpServer},{smtpPort},{smtpRequiresSSL},{logonUser}";
                sbLog.AppendLine(logText);
                QlmCommon.LogMessage(sbLog);
                QlmCommon.LogMessage(logText, 105, SourceName);
                // Unlike SendMail, the entries are split on both separators directly and passed as
                // whole strings to MailAddressCollection.Add, which parses any display name
                // itself.
                char[] chars = { ';', ',' };

                // Create the MailMessage object
                mailMessage = new MailMessage();
                // fromDisplayName is passed straight through here, and from is not run through
                // ExtractDisplayNameAndEmail.
                MailAddress senderMailAddress = new MailAddress(from, fromDisplayName);
                mailMessage.From = senderMailAddress;

                // Blank entries, e.g. from a trailing separator, are skipped so that
                // MailAddressCollection.Add never receives an empty address.
                string[] Tos = to.Split(chars);
                foreach (var tos in Tos)
                {
                    // The literal "Address/Email" is skipped in any letter case, just like blank
                    // entries.
                    if (!string.IsNullOrWhiteSpace(tos) && !String.Equals(tos, "Address/Email", StringComparison.InvariantCultureIgnoreCase))
                    {
                        mailMessage.To.Add(tos);
                    }
                }

                if (!string.IsNullOrEmpty(cc))
                {
                    Tos = cc.Split(chars);
                    foreach (var ccs in Tos)
                    {
                        if (!string.IsNullOrWhiteSpace(ccs) && !String.Equals(ccs, "Address/Email", StringComparison.InvariantCultureIgnoreCase))
                        {
                            mailMessage.CC.Add(ccs);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    Tos = bcc.Split(chars);
                    foreach (var bccs in Tos)
                    {
                        if (!string.IsNullOrWhiteSpace(bccs) && !String.Equals(bccs, "Address/Email", StringComparison.InvariantCultureIgnoreCase))
                        {
                            mailMessage.Bcc.Add(bccs);
                        }
                    }
                }
                // Set properties mailMessage fields
                mailMessage.Subject = subject;

                // The body starts empty. For HTML the content travels only in the alternate view
                // that ProcessMessage adds.
                mailMessage.Body = "";
                List<ImageData> imagesData = null;
                sbLog.AppendLine(($" isHTML: {htmlBody}"));
                QlmCommon.LogMessage(sbLog);
                if (htmlBody == true)
                {
                    // Receives one entry per decoded data-URI image, so the temporary files can be
                    // deleted after sending.
                    imagesData = new List<ImageData>();
                    ProcessMessage(mailMessage, body, imagesData, sbLog);
                }
                else
                {
                    mailMessage.BodyEncoding = Encoding.UTF8;
                    mailMessage.Body = body;
                }
                sbLog.AppendLine("Adding attachments");
                QlmCommon.LogMessage(sbLog);
                if (attachments != null)
                {   // Add attachments 
                    foreach (var attchit in attachments)
                    {
                        sbLog.AppendLine($"{attchit} ");
                        QlmCommon.LogMessage(sbLog);
                        mailMessage.Attachments.Add(new Attachment(attchit));
                    }
                }

                // Replacing the shared client on each call means settings changed through the
                // properties take effect on the next send.
                smtpClient?.Dispose();
                smtpClient = new SmtpClient();
                // Set Configuration for SMTP
                smtpClient.UseDefaultCredentials = false;
                smtpClient.Port = smtpPort;
                smtpClient.Host = smtpServer;
                smtpClient.EnableSsl = smtpRequiresSSL;
                // Credentials are set even when logonUser is empty.
                credentials = new NetworkCredential(logonUser, logonPassword);
                smtpClient.Credentials = credentials;

                smtpClient.Send(mailMessage);
                // Becomes true as soon as Send returns. If the cleanup that follows throws, the
                // value stays true while the catch still fills errorMessage.
                returnValue = true;

                string sentText = $"from: {from} to: {to} smtpserver: {smtpServer} logonUser: {logonUser}";
                sbLog.AppendLine(sentText);
                QlmCommon.LogMessage(sbLog);
                QlmCommon.LogMessage(sentText, 110, SourceName);

                // Release attachments and linked resources
                sbLog.AppendLine("Releasing attachments");
                QlmCommon.LogMessage(sbLog);
                // Disposing the collection releases the file handles that each Attachment(path)
                // opened.
                if (mailMessage.Attachments != null)
                {
                    mailMessage.Attachments.Dispose();
                }

                // Each linked resource holds open a temporary image file written by ProcessHtml.
                // They are disposed here, before the deletion step below, which could fail while
                // those files are still open.
                if (mailMessage.AlternateViews != null && mailMessage.AlternateViews.Count > 0)
                {
                    foreach (AlternateView alternateView in mailMessage.AlternateViews)
                    {
                        if (alternateView.LinkedResources != null)
                        {
                            foreach (LinkedResource linkedResource in alternateView.LinkedResources)
                            {
                                linkedResource.Dispose();
                            }
                            alternateView.LinkedResources.Clear();
                            alternateView.LinkedResources.Dispose();
                        }
                    }
                    mailMessage.AlternateViews.Dispose();
                }

                sbLog.AppendLine("Deleting images");
                QlmCommon.LogMessage(sbLog);
                if (imagesData != null && imagesData.Count > 0)
                {
                    foreach (var imad in imagesData)
                    {
                        // A failed deletion is logged and skipped, so the remaining files are
                        // still tried.
                        try
                        {
                            QlmCommon.DeleteFile(imad.imageFile);
                        }
                        catch (Exception ex)
                        {
                            QlmCommon.LogMessage(ex, $"Error deleting {imad.imageFile}", 95, SourceName);
                        }
                    }

                    imagesData.Clear();

                }
            }
            catch (Exception ex)
            {
                sbLog.AppendLine($"Exception mail send: {ex.Message}");
                QlmCommon.LogMessage(sbLog);
                sbLog.AppendLine(ex.ToString());
                QlmCommon.LogMessage(sbLog);
                // errorMessage is taken from the log builder here. It therefore holds every
                // progress line logged before the exception plus the exception's message and full
                // text, but not the stack trace appended afterwards.
                errorMessage = QlmCommon.GetStringFromStringBuilder(sbLog);
                sbLog.AppendLine(ex.StackTrace);
                QlmCommon.LogMessage(sbLog);
                QlmCommon.LogMessage(ex, QlmCommon.GetStringFromStringBuilder(sbLog), 115, SourceName);
            }
            finally
            {
                // Disposes the field client and the message on every path. The field keeps the
                // disposed client until the next call replaces it.
                smtpClient?.Dispose();
                mailMessage?.Dispose();
                logMessage = QlmCommon.GetStringFromStringBuilder(sbLog);
            }

            return returnValue;
        }

        /// <summary>
        /// Turns the HTML body into an alternate view. ProcessHtml rewrites data-URI images as cid:
        /// references and fills imagesData, then each image's linked resource is added to the view
        /// so those references resolve.
        /// </summary>
        public void ProcessMessage(System.Net.Mail.MailMessage mailMessage, string body,
            List<ImageData> imagesData, StringBuilder sbLog)
        {
            // Get html message and decoded resource in this message
            string htmlMessage = ProcessHtml(body, imagesData, out string errorText);
            // Image errors are only logged. The HTML returned up to that point is still used, so
            // images converted before the failure stay embedded.
            if (!string.IsNullOrEmpty(errorText))
            {
                sbLog.AppendLine(errorText);
                QlmCommon.LogMessage(sbLog);
            }

            // Try/catch to display a pretty exception message
            try
            {
                // Create alternate html view 
                AlternateView alternateView = AlternateView.CreateAlternateViewFromString(htmlMessage, Encoding.UTF8, MediaTypeNames.Text.Html);

                // Add static imgages as linked resources
                foreach (ImageData imagData in imagesData)
                    alternateView.LinkedResources.Add(imagData.Resource);
                mailMessage.AlternateViews.Add(alternateView);
            }
            catch (Exception ex)
            {
                sbLog.AppendLine("Exception: AlternateViews ", QlmCommon.GetErrorMessage(ex));
            }
        }


        /// <summary>
        /// Creates a linked resource from a file on disk, always labelled image/jpeg whatever the
        /// file holds, and tags it with the content ID that the HTML refers to through cid:.
        /// </summary>
        public LinkedResource ProcessImage(string imageFile, string contentID)
        {
            //Create a resource from file
            LinkedResource linkedResource = new LinkedResource(imageFile, MediaTypeNames.Image.Jpeg);
            linkedResource.ContentId = contentID;
            return linkedResource;
        }

        /// <summary>
        /// Same as the string overload, but it also forces base64 transfer encoding.
        /// </summary>
        public LinkedResource ProcessImage(ImageData id, string contentID)
        {
            //Create a resource from file
            LinkedResource linkedResource = new LinkedResource(id.imageFile, MediaTypeNames.Image.Jpeg);
            linkedResource.ContentId = contentID;
            linkedResource.TransferEncoding = TransferEncoding.Base64;
            return linkedResource;
        }


        /// <summary>
        /// Repeatedly finds the first "data:image/" in the HTML, writes its decoded bytes to a new
        /// file in the report directory and replaces the whole URI, up to its closing quote, with a
        /// cid: reference. The next search then finds the following image. Example:
        /// src="data:image/png;base64,AAAA" becomes src="cid:image1", and the file name is a new
        /// GUID followed by "1.png".
        /// </summary>
        string ProcessHtml(string sourceHtml, List<ImageData> imagesData, out string errorText)
        {
            int imagesInHtml = 0;
            string data = "data:image/";
            string base64Marker = ";base64,";
            string replacethis = null;
            string content = null;
            string newImageFile;
            string contentID;
            // Starts at 1 and supplies both the content ID suffix and the file name suffix,
            // keeping them unique within one message.
            int nrOfImages = 1;
            errorText = string.Empty;
            try
            {
                // We might have more images to process, run until indexOf returns -1
                while (imagesInHtml != -1)
                {
                    // Always searches from the start of the string. The loop makes progress only
                    // because each processed image is replaced below. It ends when IndexOf returns
                    // -1 or a match has no ";base64," after it.
                    imagesInHtml = sourceHtml.IndexOf(data);
                    if (imagesInHtml > 0)
                    {
                        int endOfImage = sourceHtml.IndexOf(base64Marker, imagesInHtml + data.Length);
                        if (endOfImage <= 0) break;

                        // Cut out the image type
                        replacethis = sourceHtml.Substring(imagesInHtml + data.Length, endOfImage - (imagesInHtml + data.Length));

                        // Extract the base64 data, decode it and add as a resource to be embedded
                        int endOfData = sourceHtml.IndexOf("\"", endOfImage + base64Marker.Length);
                        // The data ends at the next double quote, so the URI must sit in a
                        // double-quoted attribute. The text between "data:image/" and ";base64,"
                        // (for example "png") was captured above and becomes the file extension.
                        // Data that is not valid base64 makes FromBase64String throw, and the
                        // catch below reports it through errorText.
                        content = sourceHtml.Substring(endOfImage + base64Marker.Length, endOfData - (endOfImage + base64Marker.Length));
                        byte[] stuffDecoded = Convert.FromBase64String(content);
                        ImageData id = new ImageData();
                        // Added to the list before the file is written, so the caller learns the
                        // path and can delete the file later.
                        imagesData.Add(id);
                        newImageFile = Guid.NewGuid().ToString() + nrOfImages.ToString() + "." + replacethis;
                        id.imageFile = Path.Combine(QlmLicense.GetReportDirectory(), newImageFile);
                        using (FileStream fs = new FileStream(id.imageFile, FileMode.Create))
                        {
                            fs.Write(stuffDecoded, 0, stuffDecoded.Length);
                        }

                        // The content ID must match the cid: value written into the HTML below,
                        // and ProcessImage labels the resource with it.
                        contentID = "image" + nrOfImages.ToString();
                        LinkedResource linkedResource = ProcessImage(id, contentID);
                        if (linkedResource != null)
                        {
                            id.Resource = linkedResource;
                        }

                        // Replace the embedded image with a reference to the linked resource
                        sourceHtml = sourceHtml.Replace(string.Concat(new string[] { data, replacethis, base64Marker, content, "\"" }), "cid:" + contentID + "\"");
                        // Replace swapped every identical copy of the URI at once, so a repeated
                        // image is decoded once and shares one content ID and one file.
                        nrOfImages++;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmCommon.LogMessage(ex, "Error processing images in html", 100, SourceName);
                // errorText receives only the message of the exception that stopped processing.
                // The returned HTML keeps the images converted before it.
                errorText = errorText + ex.Message;
            }

            return sourceHtml;
        }

        /// <summary>
        /// Scans the HTML for cid: references, each running up to the next double quote. A captured
        /// value that starts with "data:image/" is decoded from the text after its first comma and
        /// added as a MimeKit linked resource named from the match index (index 120 gives
        /// "image120.jpg"). The reference is then replaced by cid: plus the generated content ID,
        /// and any other value is left as is.
        /// </summary>
        void InsertInlineImages(BodyBuilder bodyBuilder, string htmlBody)
        {
            MimeEntity attachment;
            foreach (Match match in new Regex(@"cid:([^""]*)", RegexOptions.IgnoreCase).Matches(htmlBody))
            {
                var url = match.Groups[1].Value.Trim();
                if (url.StartsWith("data:image/"))
                {
                    // Takes the text after the first comma, which is the base64 payload of a data
                    // URI. A value without a comma throws IndexOutOfRangeException, which ends up
                    // in SendMail's outer catch.
                    var data = url.Split(',')[1];
                    var byteData = Convert.FromBase64String(data);

                    attachment = bodyBuilder.LinkedResources.Add($"image{match.Index}.jpg", byteData);
                    attachment.ContentDisposition = new MimeKit.ContentDisposition();
                    // Replace changes every copy of the matched text. The matches were collected
                    // from the original string, so the ones still to come keep their original text
                    // and index.
                    htmlBody = htmlBody.Replace(match.Value, "cid:" + attachment.ContentId);
                }
            }
            // Set even when nothing matched, so the HTML always reaches the message.
            bodyBuilder.HtmlBody = htmlBody;

        }

        /// <summary>
        /// Pairs a temporary image file path with the linked resource built from it. ProcessHtml
        /// fills imageFile and Resource, and SendMail_Old deletes imageFile after sending.
        /// </summary>
        public class ImageData
        {
            public MemoryStream ImageStream;
            public StreamWriter writer;
            public LinkedResource Resource;
            public string imageFile;

            public ImageData()
            {
            }
        }
    }
}
