/*
 * Sends email over SMTP using the server, port, SSL and logon settings held in this object's
 * properties. SendMail builds a MimeKit message and sends it with the MailKit client, while
 * SendMail_Old builds a System.Net.Mail message and sends it with the framework client. Both split
 * recipient lists on ';' or ',' and skip entries equal to SoXml.ConstEmptyValue. Both catch
 * exceptions and report results through a bool, an error text and a log text instead of throwing,
 * and both write progress to KnownError as they go. For HTML bodies, SendMail_Old uses ProcessBody
 * to move inline base64 images into temporary files, links them to the body by content ID, and
 * deletes the files after sending.
 */
using MailKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreBex
{
    public class SmtpMailer
    {
        /// <summary>
        /// Passed as the source tag to every KnownError.Log call that carries a numeric code.
        /// </summary>
        const String ClassName = "SoSmtp";

        /// <summary>
        /// Only SendMail_Old uses this client, and it puts a new instance here on each call, so no
        /// settings carry over between sends.
        /// </summary>
        System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient();


        public SmtpMailer()
        {
        }
        /// <summary>
        /// Only stores the settings. No connection is opened here: each send call connects with
        /// whatever values the properties hold at that moment.
        /// </summary>
        public SmtpMailer(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword, bool enabled)
        {
            UserName = username;
            UserEmail = userEmail;
            SmtpServer = smtpServer;
            SmtpPort = smtpPort;
            LogonUser = logonUser;
            LogonPassword = logonPassword;
            SmtpRequiresSSL = smtpRequiresSSL;
            Enabled = enabled;
        }

        string username = "";
        public string UserName
        {
            get { return username; }
            set { username = value; }
        }
        string userEmail = "";
        public string UserEmail
        {
            get { return userEmail; }
            set { userEmail = value; }
        }
        string smtpServer = "";
        public string SmtpServer
        {
            get { return smtpServer; }
            set { smtpServer = value; }
        }
        /// <summary>
        /// Stays 0 until a constructor or caller sets it, and is passed as is to both SMTP clients.
        /// </summary>
        int smtpport = 0;
        public int SmtpPort
        {
            get { return smtpport; }
            set { smtpport = value; }
        }
        string logonUser = "";
        public string LogonUser
        {
            get { return logonUser; }
            set { logonUser = value; }
        }
        string logonPassword = "";
        public string LogonPassword
        {
            get { return logonPassword; }
            set { logonPassword = value; }
        }
        /// <summary>
        /// SendMail maps true to STARTTLS, while SendMail_Old maps it to SmtpClient.EnableSsl.
        /// </summary>
        bool smtpRequiresSSL = false;
        public bool SmtpRequiresSSL
        {
            get { return smtpRequiresSSL; }
            set { smtpRequiresSSL = value; }
        }

        bool enabled = false;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        // Input: "Jane Doe <jane@example.com>"
        // Result: "Jane Doe", "jane@example.com"
        public static (string DisplayName, string Email) ExtractDisplayNameAndEmail(string friendlyEmail)
        {
            try
            {
                Match match = Regex.Match(friendlyEmail, @"(.*)\s<(.*)>");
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
                // Regex.Match throws on null input, so null comes back as an empty name and a null
                // address.
                return (string.Empty, friendlyEmail);
            }
        }

        /// <summary>
        /// Same as the full overload, but the SMTP protocol log is thrown away.
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out string protocolLog);
        }

        /// <summary>
        /// Returns true only when the MailKit client has connected, authenticated if needed, sent
        /// the message and disconnected. errorMessage is empty on success. logMessage always
        /// receives the progress log. protocolLog is filled only once the client has been created.
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage, out string protocolLog)
        {
            bool retVal = false;
            logMessage = "";
            errorMessage = "";
            protocolLog = "";
            StringBuilder sbLog = new StringBuilder();
            StringBuilder sbError = new StringBuilder();

            // Construct message
            const String MethodName = "SendMail_Mailkit";
            try
            {
                string logText = Subroutines.FormatString("{0}: Sending email, {1} --> {2}, {3}:{4}, SSL={5}, User={6}",
                    MethodName,
                    from,
                    to,
                    SmtpServer,
                    SmtpPort,
                    SmtpRequiresSSL,
                    LogonUser);
                // The same line goes to the running log buffer and to KnownError under ClassName.
                sbLog.Append(logText);
                KnownError.Log(sbLog);
                KnownError.Log(logText, 105, ClassName);

                string fromName = "";
                string fromAddress = "";
                (fromName, fromAddress) = ExtractDisplayNameAndEmail(from);
                if (!string.IsNullOrEmpty(fromName))
                {
                    fromDisplayName = fromName;
                }
                MimeMessage mimeMessage = new MimeMessage();
                // fromAddress is the whole `from` string when it has no "Name <address>" form.
                MailboxAddress? mailboxFrom = new MailboxAddress(
                    fromDisplayName,
                    fromAddress);
                mimeMessage.From.Add(mailboxFrom);
                mimeMessage.Subject = subject;

                to = to.Trim(new char[] { ';', ',' });
                string[] strEmails = to.Split(new char[] { ';', ',' });
                foreach (string strEmail in strEmails)
                {
                    // The comparison ignores case, so the placeholder value is skipped in any
                    // casing.
                    if (string.Compare(strEmail, SoXml.ConstEmptyValue, true) != 0)
                    {
                        (string name, string email) = ExtractDisplayNameAndEmail(strEmail);
                        mimeMessage.To.Add(new MailboxAddress(name, email));
                    }
                }
                // Unlike `to`, cc and bcc may be null or empty and are then skipped.
                if (!string.IsNullOrEmpty(cc))
                {
                    strEmails = cc.Trim(new char[] { ';', ',' }).Split(new char[] { ';', ',' });
                    foreach (string strEmail in strEmails)
                    {
                        if (string.Compare(strEmail, SoXml.ConstEmptyValue, true) != 0)
                        {
                            (string name, string email) = ExtractDisplayNameAndEmail(strEmail);
                            mimeMessage.Cc.Add(new MailboxAddress(name, email));
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    strEmails = bcc.Trim(new char[] { ';', ',' }).Split(new char[] { ';', ',' });
                    foreach (string strEmail in strEmails)
                    {
                        if (string.Compare(strEmail, SoXml.ConstEmptyValue, true) != 0)
                        {
                            (string name, string email) = ExtractDisplayNameAndEmail(strEmail);
                            mimeMessage.Bcc.Add(new MailboxAddress(name, email));
                        }
                    }
                }

                // This check runs before the body and attachments are built, so an all-placeholder
                // recipient list fails without reading any attachment file. The finally block
                // still sets logMessage again on this return.
                if (mimeMessage.To.Count == 0 && mimeMessage.Cc.Count == 0 && mimeMessage.Bcc.Count == 0)
                {
                    errorMessage = "No recipient is specified.";
                    sbError.AppendLine(errorMessage);
                    KnownError.Log(sbError);
                    KnownError.Log(errorMessage, 116, ClassName);
                    logMessage = sbLog.ToString();
                    return false;
                }


                BodyBuilder bodyBuilder = new BodyBuilder();
                if (htmlBody)
                {
                    // ProcessHTTMMessage sets bodyBuilder.HtmlBody itself.
                    ProcessHTTMMessage(bodyBuilder, body);
                }
                else
                {
                    bodyBuilder.TextBody = body;
                }

                // A null list means no attachments. MimeKit reads each named file from disk here,
                // so a missing or unreadable file throws into the outer catch and the method
                // returns false.
                if (attachments != null)
                {
                    foreach (var fileName in attachments)
                    {
                        sbLog.AppendFormat("Attaching file {0}", fileName);
                        KnownError.Log(sbLog);
                        bodyBuilder.Attachments.Add(fileName);
                    }
                }

                // Turns the text or HTML body and the attachments into the MIME body tree of the
                // message.
                mimeMessage.Body = bodyBuilder.ToMessageBody();

                sbLog.AppendFormat("HtmlBody: {0}", htmlBody); KnownError.Log(sbLog);
                sbLog.AppendLine("Content is as followed:");
                KnownError.Log(sbLog);
                // Collects the raw SMTP conversation written by the ProtocolLogger, whether the
                // send succeeds or fails.
                MemoryStream ms = new MemoryStream();
                using (var smtp = new MailKit.Net.Smtp.SmtpClient(new ProtocolLogger(ms, false)))
                {
                    try
                    {
                        // Connect to the SMTP server
                        MailKit.Security.SecureSocketOptions secureSocketOptions = SmtpRequiresSSL ? MailKit.Security.SecureSocketOptions.StartTls : MailKit.Security.SecureSocketOptions.Auto;
                        // With SmtpRequiresSSL set, the connection must upgrade with STARTTLS.
                        // Otherwise SecureSocketOptions.Auto lets MailKit choose the TLS mode from
                        // the port and what the server offers.
                        smtp.Connect(SmtpServer, SmtpPort, secureSocketOptions);

                        // Authenticate when a logon user is given
                        if (!string.IsNullOrEmpty(LogonUser))
                        {
                            // Without a logon user the message is sent unauthenticated, and
                            // LogonPassword is ignored.
                            smtp.Authenticate(LogonUser, LogonPassword);
                        }

                        // Send the email
                        smtp.Send(mimeMessage);
                        // Disconnect(true) sends QUIT first. retVal becomes true only after this
                        // succeeds, so a failure while disconnecting also counts as a failed send.
                        smtp.Disconnect(true);

                        retVal = true;
                        string sentText = Subroutines.FormatString("{0}: Sent email, {1} --> {2}, {3}, User={4}",
                            MethodName,
                            from,
                            to,
                            SmtpServer,
                            LogonUser);
                        sbLog.AppendLine(sentText);
                        KnownError.Log(sbLog);
                        KnownError.Log(sentText, 110, ClassName);
                    } catch (Exception ex)
                    {
                        // Handles connect, authentication, send and disconnect failures. retVal
                        // stays false, and execution continues so the protocol log is still read.
                        // errorMessage holds the full exception, the inner exception and the
                        // message text.
                        sbError.AppendLine(Subroutines.FormatString("Exception: {0}", ex.ToString()));
                        KnownError.Log(sbError);
                        sbError.AppendLine(Subroutines.FormatString("Inner exception:: {0}", ex.InnerException));
                        KnownError.Log(sbError);
                        sbError.AppendLine(Subroutines.FormatString("Message:: {0}", ex.Message));
                        KnownError.Log(sbError);
                        errorMessage = sbError.ToString();
                        KnownError.Log(ex, sbError.ToString(), 115, ClassName);
                    }
                    // The logger leaves the stream position at its end, so it is rewound before
                    // reading.
                    ms.Seek(0, SeekOrigin.Begin);
                    string strLog;
                    // Reading happens inside the using block, while the client and its logger
                    // still exist. Disposing the reader also closes the memory stream.
                    using (StreamReader r = new StreamReader(ms))
                    {
                        strLog = r.ReadToEnd();
                    }
                    // Adds the local send time and the method tag in front of the raw SMTP
                    // transcript.
                    protocolLog = "ProtocolLogger:\n (" + DateTime.Now.ToString() + ")\n " + MethodName + ": " + strLog;
                }
            }
            catch (Exception ex)
            {
                // Handles failures while building the message, such as a null `to`, an address
                // MimeKit rejects, an unreadable attachment or bad base64 in the HTML. In that
                // case protocolLog stays empty.
                sbError.AppendLine(Subroutines.FormatString("Exception: {0}", ex.ToString()));
                KnownError.Log(sbError);
                sbError.AppendLine(Subroutines.FormatString("Inner exception:: {0}", ex.InnerException));
                KnownError.Log(sbError);
                sbError.AppendLine(Subroutines.FormatString("Message:: {0}", ex.Message));
                KnownError.Log(sbError);
                errorMessage = sbError.ToString();
                KnownError.Log(ex, sbError.ToString(), 115, ClassName);
            }
            finally
            {
                // Runs on every exit, including the early no-recipient return.
                logMessage = sbLog.ToString();
            }

            return retVal;
        }

        /// <summary>
        /// Framework-client send. It reports only errorMessage and logMessage. It returns true as
        /// soon as client.Send finishes, before resources are released and temporary image files
        /// are deleted.
        /// </summary>
        public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            bool retVal = false;
            logMessage = "";
            errorMessage = "";
            StringBuilder sb = new StringBuilder();
            MailMessage m = null;
            List<ImageData> imagesData = null;

            const String MethodName = "SendMail_System.Net";

            try
            {
                string logText = Subroutines.FormatString("{0}: Clear client.\n{0}: {1}, {2} --> {3}:{4}, SSL={5}, User={6}",
                    MethodName,
                    from,
                    to,
                    SmtpServer,
                    SmtpPort,
                    SmtpRequiresSSL,
                    LogonUser);
                sb.Append(logText);
                KnownError.Log(sb);
                KnownError.Log(logText, 105, ClassName);

                int i;

                client = new System.Net.Mail.SmtpClient();
                // Construct message
                m = new MailMessage();
                client.Host = SmtpServer;
                client.Port = SmtpPort;
                client.EnableSsl = SmtpRequiresSSL;
                // Credentials are always set, even when LogonUser is empty.
                NetworkCredential credential = new NetworkCredential(LogonUser, LogonPassword);
                client.UseDefaultCredentials = false;
                client.Credentials = credential;
                // MailAddress parses `from` here, so an invalid address throws into the catch
                // below.
                MailAddress fromAddress = new MailAddress(from, fromDisplayName);
                m.From = fromAddress;

                // Unlike the MailKit path, the list is not trimmed. Empty entries are dropped and
                // each other entry is passed as is to MailAddressCollection.Add.
                string[] strEmails = to.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                for (i = 0; i < strEmails.Length; i++)
                {
                    if (string.Compare(strEmails[i], SoXml.ConstEmptyValue, true) != 0)
                    {
                        m.To.Add(strEmails[i]);
                    }
                }
                if (!string.IsNullOrEmpty(cc))
                {
                    strEmails = cc.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (i = 0; i < strEmails.Length; i++)
                    {
                        if (string.Compare(strEmails[i], SoXml.ConstEmptyValue, true) != 0)
                        {
                            m.CC.Add(strEmails[i]);
                        }
                    }
                }
                if (!string.IsNullOrEmpty(bcc))
                {
                    strEmails = bcc.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                    for (i = 0; i < strEmails.Length; i++)
                    {
                        if (string.Compare(strEmails[i], SoXml.ConstEmptyValue, true) != 0)
                        {
                            m.Bcc.Add(strEmails[i]);
                        }
                    }
                }

                m.Subject = subject;
                // For HTML, Body stays empty and the content goes into an alternate view added by
                // ProcessMessage.
                m.Body = "";
                imagesData = null;

                sb.AppendFormat("HtmlBody: {0}. Content is as followed:", htmlBody);
                KnownError.Log(sb);
                if (htmlBody)
                {
                    imagesData = new List<ImageData>();
                    // imagesData collects the temporary files ProcessBody writes, so they can be
                    // released and deleted after sending or on failure.
                    ProcessMessage(m, body, imagesData, sb);
                }
                else
                {
                    // Plain text bodies are sent as UTF-8.
                    m.BodyEncoding = Encoding.UTF8;
                    m.Body = body;
                }
                sb.AppendLine("Content done.");
                KnownError.Log(sb);

                if (attachments != null)
                {
                    foreach (var fileName in attachments)
                    {
                        sb.AppendFormat("Attaching file {0}", fileName);
                        KnownError.Log(sb);
                        // Each Attachment is built from its file name here, so a missing file
                        // throws before anything is sent.
                        m.Attachments.Add(new Attachment(fileName));
                    }
                }

                client.Send(m);
                retVal = true;

                string strLog;
                strLog = Subroutines.FormatString("{0}: sent mail {1}-->{2} {3}, {4}",
                    MethodName,
                    from,
                    to,
                    SmtpServer,
                    LogonUser);
                sb.AppendLine(strLog);
                KnownError.Log(sb);
                KnownError.Log(strLog, 110, ClassName);

                sb.AppendLine("Releasing mail resources.");
                KnownError.Log(sb);
                // The attachments and linked resources are disposed before the temporary image
                // files are deleted, so the streams they opened on those files are released first.
                if (m.Attachments != null)
                {
                    m.Attachments.Dispose();
                }
                if (m.AlternateViews != null && m.AlternateViews.Count > 0)
                {
                    foreach (AlternateView view in m.AlternateViews)
                    {
                        if (view.LinkedResources != null)
                        {
                            foreach (LinkedResource resource in view.LinkedResources)
                            {
                                resource.Dispose();
                            }
                            view.LinkedResources.Clear();
                            view.LinkedResources.Dispose();
                        }
                    }
                    m.AlternateViews.Dispose();
                }

                sb.AppendLine("Deleting temporary image files.");
                KnownError.Log(sb);
                // A failed delete is logged and the loop goes on with the next file, so one locked
                // file does not stop the cleanup of the rest.
                if (imagesData != null && imagesData.Count > 0)
                {
                    foreach (ImageData imageData in imagesData)
                    {
                        try
                        {
                            File.Delete(imageData.imageFile);
                        }
                        catch (Exception deleteEx)
                        {
                            KnownError.Log(deleteEx, Subroutines.FormatString("Failed to delete temporary file {0}.", imageData.imageFile), 95, ClassName);
                        }
                    }
                    imagesData.Clear();
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether building, sending or releasing resources, ends here with
                // retVal still false, unless Send had already succeeded.
                sb.AppendLine(Subroutines.FormatString("Exception: {0}", ex.ToString()));
                KnownError.Log(sb);
                sb.AppendLine(Subroutines.FormatString("Inner exception:: {0}", ex.InnerException));
                KnownError.Log(sb);
                // errorMessage is taken before the Message line is added, so it holds the log so
                // far, the exception and the inner exception.
                errorMessage = sb.ToString();
                sb.AppendLine(Subroutines.FormatString("Message:: {0}", ex.Message));
                KnownError.Log(sb);
                KnownError.Log(ex, sb.ToString(), 115, ClassName);
                // The message, the client and the linked resources are disposed before the
                // temporary files are deleted.
                m?.Dispose();
                client.Dispose();
                if (imagesData != null)
                {
                    foreach (ImageData imageData in imagesData)
                    {
                        try
                        {
                            // Entries left without a resource by a ProcessBody failure still have
                            // their file deleted.
                            imageData.linkedResource?.Dispose();
                            File.Delete(imageData.imageFile);
                        }
                        catch (Exception deleteEx)
                        {
                            KnownError.Log(deleteEx, Subroutines.FormatString("Failed to delete temporary file {0}.", imageData.imageFile), 95, ClassName);
                        }
                    }
                    imagesData.Clear();
                }
            }
            finally
            {
                logMessage = sb.ToString();
            }
            return retVal;
        }
        /// <summary>
        /// Rewrites inline base64 images in the HTML to cid: references through ProcessBody. It
        /// then attaches the result as a UTF-8 text/html alternate view with each image as a linked
        /// resource. A ProcessBody error is only logged, and the partly rewritten body is still
        /// used.
        /// </summary>
        public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
        {
            string errorMessage;
            string newBody = ProcessBody(body, imagesData, out errorMessage);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                sbLog.AppendLine(errorMessage);
                KnownError.Log(sbLog);
            }

            // Write new HTML body to the message
            try
            {
                // Content IDs given by ProcessBody must match the "cid:" references in newBody for
                // the images to show inline.
                AlternateView av1 = AlternateView.CreateAlternateViewFromString(newBody, Encoding.UTF8, MediaTypeNames.Text.Html);

                foreach (ImageData id in imagesData)
                {
                    // An entry left without a resource by a body-processing error is skipped.
                    if (id.linkedResource != null)
                        av1.LinkedResources.Add(id.linkedResource);
                }

                mailMessage.AlternateViews.Add(av1);

            } catch (Exception ex)
            {
                sbLog.AppendFormat("Create alternate view or linking image failed: {0}.", ex.ToString());
                // Rethrows after logging, so SendMail_Old's catch releases the images written so
                // far and deletes their files.
                throw;
            }
        }

        // ContentID: The contentID attribute just contains the ID.
        // Source: The src attribute contains a URI that references the ID in the contentID attribute with the prefix "cid:". 
        public LinkedResource ProcessImage(string imageFile, string contentID)
        {
            // The resource is always typed image/gif, whatever the file holds. ContentId must
            // equal the ID used after "cid:" in the body.
            LinkedResource lr = new LinkedResource(imageFile, MediaTypeNames.Image.Gif);
            lr.ContentId = contentID;
            return lr;
        }

        public LinkedResource ProcessImage(ImageData id, string contentID)
        {
            // Same as the overload above, but it takes the path from an ImageData and forces
            // base64 transfer encoding.
            LinkedResource lr = new LinkedResource(id.imageFile, MediaTypeNames.Image.Gif);
            lr.ContentId = contentID;
            lr.TransferEncoding = TransferEncoding.Base64;
            return lr;
        }

        /// <summary>
        /// Finds each "data:image/TYPE;base64,DATA" ending in a double quote, writes the decoded
        /// bytes to a temporary file, and creates a linked resource for it. It replaces the data
        /// with "cid:idN". For example, src="data:image/png;base64,AAAA" becomes src="cid:id1",
        /// with the bytes saved as a random name followed by "1.png". On error, it returns the body
        /// as rewritten so far and the error text.
        /// </summary>
        string ProcessBody(string body, List<ImageData> imagesData, out string errorMessage)
        {
            string retVal = body;
            errorMessage = "";
            string strPattern = "data:image/";
            string strBase64 = ";base64,";
            string imageType = null;
            string base64Text = null;
            int pos = 0;
            int index = 1;
            int dataPos = 0;
            int endPos;
            byte[] base64Data;
            ImageData imageData;
            string fileName;
            string strCloseBracket = "\"";
            try
            {
                // Each pass searches from the start of the current body. The processed data is
                // replaced inside the loop, so the next pass finds the next unprocessed image, and
                // the loop ends once IndexOf returns -1.
                while (pos != -1)
                {
                    pos = retVal.IndexOf(strPattern);
                    if (pos >= 0)
                    {
                        dataPos = retVal.IndexOf(strBase64, pos + strPattern.Length);
                        // A "data:image/" with no ";base64," after it stops all processing. Any
                        // images after it are left as they are.
                        if (dataPos <= 0)
                        {
                            break;
                        }
                        // The text between "data:image/" and ";base64," becomes the file
                        // extension, for example "png" or "jpeg".
                        imageType = retVal.Substring(pos + strPattern.Length, dataPos - (pos + strPattern.Length));
                        // The data must end at a double quote. With none after it, endPos is -1,
                        // Substring throws, and the catch below ends processing.
                        endPos = retVal.IndexOf(strCloseBracket, dataPos + strBase64.Length);
                        base64Text = retVal.Substring(dataPos + strBase64.Length, endPos - (dataPos + strBase64.Length));
                        base64Data = Convert.FromBase64String(base64Text);
                        imageData = new ImageData();
                        // The entry is added before the file is written, so a failed write still
                        // leaves its path in imagesData for cleanup.
                        imagesData.Add(imageData);
                        // The running index keeps names apart between images of one body, and the
                        // random part keeps them apart between calls that share the temporary
                        // directory.
                        fileName = Path.GetRandomFileName() + index.ToString() + "." + imageType;
                        imageData.imageFile = Path.Combine(Paths.TempDirectory, fileName);

                        using (System.IO.FileStream writer = new System.IO.FileStream(imageData.imageFile, System.IO.FileMode.Create))
                        {
                            writer.Write(base64Data, 0, base64Data.Length);
                        }

                        // IDs run id1, id2 and so on within one body and start again at id1 for
                        // each call.
                        string contentID = "id" + index.ToString();
                        LinkedResource lr = ProcessImage(imageData, contentID);
                        if (lr != null)
                        {
                            imageData.linkedResource = lr;
                        }
                        // Replace changes every identical copy of this data URI at once, so
                        // repeated copies of the same image share one file and one content ID.
                        retVal = retVal.Replace(string.Concat(new string[] { strPattern, imageType, strBase64, base64Text, strCloseBracket }), "cid:" + contentID + strCloseBracket);
                        index++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here, such as bad base64 or no closing quote, are logged and returned
                // through errorMessage instead of thrown.
                KnownError.Log(ex, Subroutines.FormatString("Processing the message body failed."), 100, ClassName);
                errorMessage = errorMessage + ex.ToString();
            }

            return retVal;
        }
        /// <summary>
        /// Tracks one image written by ProcessBody, with its temporary file and its linked
        /// resource, so SendMail_Old can release and delete it later.
        /// </summary>
        public class ImageData
        {
            public MemoryStream imageStream;
            public StreamWriter writer;
            public LinkedResource linkedResource;
            public string imageFile;
        }

        /// <summary>
        /// MailKit counterpart for HTML bodies. It looks for inline base64 images in the HTML and
        /// sets the builder's HtmlBody from the result.
        /// </summary>
        void ProcessHTTMMessage(BodyBuilder builder, string html)
        {
            // Group 1 captures the media type, such as "image/png", and group 2 the base64
            // payload. The match needs a double-quoted src placed directly after "<img " and
            // ignores case.
            const string pattern = "<img src=\"data:([a-z/]+);base64,([a-zA-Z0-9+/=]+)\"";
            foreach (Match match in Regex.Matches(html, pattern, RegexOptions.IgnoreCase))
            {
                var img = match.Groups[1].Value;
                if (img.StartsWith("data:image"))
                {
                    byte[] imageBytes = Convert.FromBase64String(img.Split(',')[1]);
                    MimeEntity image = builder.Attachments.Add($"image{match.Index}.jpeg", imageBytes);
                    image.ContentId = MimeUtils.GenerateMessageId();
                    html = html.Replace(img, "cid:" + image.ContentId);
                }
            }
            // HtmlBody is set after the loop, so it gets the HTML with any replacements the loop
            // made.
            builder.HtmlBody = html;
        }

    }
}
