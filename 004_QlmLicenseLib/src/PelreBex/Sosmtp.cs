/*
 * Sends email over SMTP from configured server and logon settings, with two senders. SendMail
 * builds a MimeKit message, turns inline base64 images into linked resources, sends it with a
 * MailKit client and returns a text log plus the captured SMTP protocol transcript. SendMail_Old
 * builds a System.Net.Mail message instead: ProcessMessage calls ProcessHtmlBody, which writes
 * each embedded image to a temp file and rewrites its tag to a cid reference, and the sender
 * deletes those files after sending or on failure. Both senders split recipient lists the same
 * way, report failures through out strings rather than exceptions, and return true only after a
 * send completes.
 */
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
    public class SoSmtp
    {
        private string userName;
        private string userEmail;
        private string smtpServer;
        private int smtpPort;
        private string logonUser;
        private string logonPassword;
        private bool smtpRequiresSSL;
        private bool enabled;

        /// <summary>
        /// Replaced on every SendMail_Old call, after the previous instance is disposed, so one
        /// object reuses this field across calls; SendMail uses its own MailKit client instead.
        /// </summary>
        private System.Net.Mail.SmtpClient smtp=new System.Net.Mail.SmtpClient();

        /// <summary>
        /// Passed as the source name to every IsApp logging call in this class.
        /// </summary>
        private const string moduleName = nameof(SoSmtp);

        /// <summary>
        /// Leaves every setting at its default (null strings, port 0, flags false), so the
        /// properties must be set before sending.
        /// </summary>
        public SoSmtp()
        {
        }

        public SoSmtp(string username,  string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, string logonUser, string logonPassword,bool enabled)
        {
            userName = username;
            this.userEmail = userEmail;
            this.smtpServer = smtpServer;
            this.smtpPort = smtpPort;
            this.logonUser = logonUser;
            this.logonPassword = logonPassword;
            this.smtpRequiresSSL = smtpRequiresSSL;
            this.enabled = enabled;
        }

        /// <summary>
        /// Splits a "Name &lt;addr&gt;" string with a lazy name group and a trailing angle-bracket
        /// group; "Team &lt;addr&gt;" gives ("Team", "addr"), and the \s* keeps the space before
        /// "&lt;" out of the name. Input without a closing bracketed part comes back whole as the
        /// email with an empty name.
        /// </summary>
        public static (string DisplayName, string Email) ExtractDisplayNameAndEmail(string friendlyEmail)
        {
            try
            {
                // Regex pattern to extract name and email
                var match = Regex.Match(friendlyEmail, @"^(.*?)\s*<(.+?)>$");
                if (match.Success)
                {
                    string name = match.Groups[1].Value;
                    string email = match.Groups[2].Value;
                    return (name, email);
                }
                else
                {
                    // If no name is found, return only the email
                    return (string.Empty, friendlyEmail);
                }
            }
            catch
            {
                // Regex.Match throws on null input, so a null string ends up here and is returned
                // as (empty, null).
                return (string.Empty, friendlyEmail);
            }
        }
        
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            // Discards the protocol transcript and otherwise behaves exactly like the full
            // overload.
            return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out _);
        }
        
        /// <summary>
        /// Returns true only when connect, optional authentication, send and disconnect all
        /// succeed. Build errors and send errors go to separate catch blocks, but both fill
        /// errorMessage with message, inner exception and stack trace; logMessage is always filled
        /// by the finally block.
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage, out string protocolLog)
        {
            bool result = false;

            logMessage = string.Empty;
            errorMessage = string.Empty;

            protocolLog = string.Empty;

            StringBuilder sbLog = new StringBuilder();
            StringBuilder sb = new StringBuilder();

            try
            {
                // The password is left out of this line, which is both returned in logMessage and
                // written to the application log.
                string sLog = $@"SendMail from:{from} to:{to} smtpserver:{smtpServer} smtpPort:{smtpPort} smtpSSL:{SmtpRequiresSSL} user:{logonUser}";
                sbLog.Append(sLog);
                sbLog.AppendLine();
                IsApp.WriteInformation(sLog, 105, moduleName);
                string displayName=string.Empty;
                string fromEmail;

                (displayName, fromEmail) = ExtractDisplayNameAndEmail(from);
                // A display name embedded in "from" takes priority over the fromDisplayName
                // argument, which is only a fallback when "from" is a bare address.
                fromDisplayName = string.IsNullOrEmpty(displayName) ? fromDisplayName : displayName;
                
                MimeKit.MimeMessage message = new MimeKit.MimeMessage();
		        MimeKit.MailboxAddress fromAddress = new MimeKit.MailboxAddress(fromDisplayName, fromEmail);
                message.From.Add(fromAddress);
                message.Subject = subject;
                 char[] separator = new char[] { ';' , ','};
                // Only leading and trailing ';' and ',' are stripped from the To list before
                // splitting; the Cc and Bcc lists are passed to the splitter untrimmed.
                to = to.Trim(separator);
                string[] arrEmails = IsMiscPT.SplitEmailRecipients(to);
                for (int i = 0; i < arrEmails.Length; i++)
			    {
				    string email = arrEmails[i];
				    // Entries equal to Is.STX, compared case-insensitively, are skipped; every
				    // other entry may carry its own "Name <addr>" form.
				    if(string.Compare(email, Is.STX, true)!=0)
				    {
                        string fromName;
                        (fromName, email)=ExtractDisplayNameAndEmail(email);
                        MimeKit.MailboxAddress toAddress = new MimeKit.MailboxAddress(fromName, email);
                        message.To.Add(toAddress);
				    }
			    }

                if(!string.IsNullOrEmpty(cc))
                {
                    arrEmails = IsMiscPT.SplitEmailRecipients(cc);
                    for (int i = 0; i < arrEmails.Length; i++)
                    {
                        string email = arrEmails[i];
                        if (string.Compare(email, Is.STX, true) != 0)
                        {
                            string fromName;
                            (fromName, email) = ExtractDisplayNameAndEmail(email);
                            MimeKit.MailboxAddress toAddress = new MimeKit.MailboxAddress(fromName, email);
                            message.Cc.Add(toAddress);
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    arrEmails = IsMiscPT.SplitEmailRecipients(bcc);
                    for (int i = 0; i < arrEmails.Length; i++)
                    {
                        string email = arrEmails[i];
                        if (string.Compare(email, Is.STX, true) != 0)
                        {
                            string fromName;
                            (fromName, email) = ExtractDisplayNameAndEmail(email);
                            MimeKit.MailboxAddress toAddress = new MimeKit.MailboxAddress(fromName, email);
                            message.Bcc.Add(toAddress);
                        }
                    }
                }
                // A message with no recipient in any of To, Cc or Bcc is rejected before the body
                // is built or a connection is opened.
                if(message.To.Count==0 && message.Cc.Count==0 && message.Bcc.Count==0)
                {
                    errorMessage = "No se han definido destinatarios. No es posible proceder al envío";
                    sb.Append(errorMessage);
                    sb.AppendLine();
                    IsApp.WriteError(errorMessage, 116, moduleName);
                    logMessage = sbLog.ToString();
                    return false;
                }

                MimeKit.BodyBuilder builder = new MimeKit.BodyBuilder();
                // HTML bodies go through SetHtmlBody so inline base64 images become linked
                // resources; plain text is used as given.
                if(htmlBody)
                    SetHtmlBody(builder, body);
                else
                    builder.TextBody = body; 

                if (attachments != null)
                {
                    foreach (string fileName in attachments)
                    {
                        sbLog.AppendFormat(@"Attach:{0}", fileName);
                        sbLog.AppendLine();
                        // BodyBuilder reads each attachment from its file path here, so a missing
                        // file throws and is reported by the outer catch.
                        builder.Attachments.Add(fileName);
                    }
                }
                message.Body = builder.ToMessageBody();

                sbLog.AppendFormat($@"PrepareMessage HTMLBody:{htmlBody}");
                sbLog.AppendLine();
                sbLog.Append($@"Result:");
                sbLog.AppendLine();
                // The protocol logger writes the whole SMTP exchange into this memory stream,
                // which is read back after the send whether or not it succeeded.
                using (var memory = new System.IO.MemoryStream())
                using (var client = new MailKit.Net.Smtp.SmtpClient(new MailKit.ProtocolLogger(memory)))
                {
                    try
                    {
                        // With the SSL flag set the connection must upgrade through STARTTLS;
                        // otherwise MailKit picks the socket security itself from the port and
                        // server.
                        MailKit.Security.SecureSocketOptions sslFlag = SmtpRequiresSSL ? MailKit.Security.SecureSocketOptions.StartTls : MailKit.Security.SecureSocketOptions.Auto;
                        client.Connect(smtpServer, SmtpPort, sslFlag);
                        // An empty logon user skips authentication entirely, which suits relays
                        // that accept unauthenticated mail.
                        if (!string.IsNullOrEmpty(logonUser))
                        {
                            client.Authenticate(logonUser, logonPassword);
                        }
                        client.Send(message);
                        client.Disconnect(true);
                        // Set only after Disconnect returns, so an error while disconnecting still
                        // makes the call report failure.
                        result = true;
                        sLog = $@"Send From:{from} To:{to} smtpServer:{smtpServer} logonUser:{logonUser}";
                        sbLog.Append(sLog);
                        sbLog.AppendLine();
                        IsApp.WriteInformation(sLog, 110, moduleName);
                    }
                    catch (Exception ex)
                    {
                        // Send errors are caught inside the using block so the protocol transcript
                        // below is still read and returned.
                        sb.Append($@"Ex_Message:{ex.Message}");
                        sb.AppendLine();
                        sb.Append($@"Ex_InnerException:{ex.InnerException}");
                        sb.AppendLine();
                        sb.Append($@"Ex_StackTrace:{ex.StackTrace}");
                        sb.AppendLine();
                        errorMessage = sb.ToString();
                        IsApp.WriteException(ex, sb.ToString(), 115, moduleName);
                    }

                    // Read the log text...
                    memory.Position = 0;
                    using (var reader = new StreamReader(memory))
                    {
                        sLog = reader.ReadToEnd();
                    }

                    protocolLog = $@"Logging enabled => true {Environment.NewLine}The content of the log => {sLog}";
                }
            }
            catch (Exception ex)
            {
                sb.Append($@"Ex_Message:{ex.Message}");
                sb.AppendLine();
                sb.Append($@"Ex_InnerException:{ex.InnerException}");
                sb.AppendLine();
                sb.Append($@"Ex_StackTrace:{ex.StackTrace}");
                sb.AppendLine();
                errorMessage = sb.ToString();
                IsApp.WriteException(ex, sb.ToString(),115, moduleName);
            }
            finally
            {
                // Runs on the success path, on both catch paths and after the early no-recipient
                // return.
                logMessage = sbLog.ToString();
            }

            return result;
        }

        /// <summary>
        /// Older sender built on System.Net.Mail; it embeds images through temp files and cleans
        /// them up after sending or on failure.
        /// </summary>
        public bool SendMail_Old(string from, string fromDisplayName, string to, string cc, string bcc, string subject, string body, bool htmlBody, List<string> attachments, out string errorMessage, out string logMessage)
        {
            MailMessage msg = null;
            List<ImageData> imagesData = null;
            bool result = false;
            logMessage = string.Empty;
            errorMessage = string.Empty;

            StringBuilder sbLog = new StringBuilder();

            try
            {
                string sLog = $@"SendMail_Old from:{from} to:{to} smtpserver:{smtpServer} smtpPort:{smtpPort} smtpSSL:{SmtpRequiresSSL} user:{logonUser}";
                sbLog.Append(sLog);
                sbLog.AppendLine();
                IsApp.WriteInformation(sLog, 105, moduleName);
             
                NetworkCredential login = new NetworkCredential(logonUser, logonPassword);
                // Disposing before replacing releases the client kept from the previous call on
                // this instance.
                smtp?.Dispose();
                smtp = new SmtpClient();
                smtp.UseDefaultCredentials = false;
                smtp.Host = smtpServer;
                smtp.Port = smtpPort;
                smtp.Credentials = login;
                smtp.EnableSsl = SmtpRequiresSSL;
                MailAddress fromAddress = new MailAddress(from, fromDisplayName);

                 // initialize a new instance of the MailMessage class that represents an email message.
                msg = new MailMessage();

                char[] separator = new char[] { ';' , ','};

                string[] arrEmails = IsMiscPT.SplitEmailRecipients(to);
                foreach (string email in arrEmails)
                {
                    if (string.Compare(email, Is.STX, true) != 0)
                        msg.To.Add(email);
                }

                if(!string.IsNullOrEmpty(cc))
                {
                    arrEmails = IsMiscPT.SplitEmailRecipients(cc);
                    foreach (string email in arrEmails)
                    {
                        if (string.Compare(email, Is.STX, true) != 0)
                            msg.CC.Add(email);
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    arrEmails = IsMiscPT.SplitEmailRecipients(bcc);
                    foreach (string email in arrEmails)
                    {
                        if (string.Compare(email, Is.STX, true) != 0)
                            msg.Bcc.Add(email);
                    }
                }

                msg.From = fromAddress;

                // Specify the message content.

                msg.Subject = subject;
                // Stays empty for HTML mail, because ProcessMessage delivers the HTML as an
                // alternate view rather than the Body text.
                msg.Body = "";

                imagesData=null;
               
                sbLog.AppendFormat($@"PrepareMessage HTMLBody:{htmlBody}");
                sbLog.AppendLine();
                if (htmlBody)
                {
                    imagesData = new List<ImageData>();
                    // imagesData collects one entry per temp image file so the cleanup below and
                    // the catch block can find and delete them.
                    ProcessMessage(msg, body, imagesData,sbLog);
                }
                else
                {
                    msg.BodyEncoding = System.Text.Encoding.UTF8;
                    msg.Body = body;
                }

                sbLog.Append("Send Message");
                sbLog.AppendLine();
                if (attachments != null)
                {
                    foreach (string fileName in attachments)
                    {
                        sbLog.AppendFormat(@"Attach:{0}", fileName);
                        sbLog.AppendLine();
                        msg.Attachments.Add(new Attachment(fileName));
                    }
                }

                smtp.Send(msg);
                result = true;

                sLog = $@"Send From:{from} To:{to} smtpServer:{smtpServer} logonUser:{logonUser}";
                sbLog.Append(sLog);
                sbLog.AppendLine();
                IsApp.WriteInformation(sLog, 110, moduleName);
                sbLog.Append("Send OK");
                sbLog.AppendLine();

                // Releases file handles held by attachments and linked resources before the temp
                // image files are deleted; an open handle would make File.Delete fail.
                if(msg.Attachments!=null)
                    msg.Attachments.Dispose();
                if (msg.AlternateViews != null && msg.AlternateViews.Count > 0)
                {
                    foreach(AlternateView av in msg.AlternateViews)
                    {
                        if(av.LinkedResources!=null)
                        {
                            foreach(LinkedResource lr in av.LinkedResources)
                                lr.Dispose();
                            av.LinkedResources.Clear();
                            av.LinkedResources.Dispose();
                        }
                    }
                    msg.AlternateViews.Clear();
                }

                sbLog.Append("Delete Images");
                sbLog.AppendLine();

                // A failed delete is logged per file and does not change the result, since the
                // mail has already been sent.
                if (imagesData != null && imagesData.Count > 0)
                {
                    foreach (ImageData imgD in imagesData)
                    {
                        try
                        {
                            File.Delete(imgD.imageFile);
                        }
                        catch (Exception e)
                        {
                            IsApp.WriteException(e, string.Format(@"Error al borrar el fichero:{0}", imgD.imageFile), 95, moduleName);
                        }

                    }
                    imagesData.Clear();
                }
            }
            catch (Exception e)
            {
                // On failure the message is disposed and each linked resource released before
                // deleting files; imageFile is checked for null because an entry is added to the
                // list before its path is assigned.
                msg?.Dispose();
                if (imagesData != null)
                {
                    foreach (ImageData imgD in imagesData)
                    {
                        try
                        {
                            imgD.lr?.Dispose();
                            if (imgD.imageFile != null)
                                File.Delete(imgD.imageFile);
                        }
                        catch (Exception ex)
                        {
                            IsApp.WriteException(ex, string.Format(@"Error al borrar el fichero:{0}", imgD.imageFile), 95, moduleName);
                        }
                    }
                }
                sbLog.Append(string.Format(@"Ex_SendMail : {0}", e.Message));
                sbLog.AppendLine();
                sbLog.Append(string.Format(@"INNER_SendMail : {0}", e.InnerException));
                sbLog.AppendLine();
                // errorMessage takes the log up to the inner exception; the stack trace is
                // appended afterwards, so it reaches logMessage and the application log only.
                errorMessage = sbLog.ToString();
                sbLog.Append(string.Format(@"STACK_SendMail : {0}", e.StackTrace));
                sbLog.AppendLine();
                IsApp.WriteException(e, sbLog.ToString(),115, moduleName);
            }
            finally
            {
                logMessage = sbLog.ToString();
            }
            return result;
        }

        /// <summary>
        /// Any failure building the view is written to sbLog and then rethrown to the caller.
        /// </summary>
        public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData,StringBuilder sbLog)
        {
            string errorMessage;
            string htmlBody=ProcessHtmlBody(body, imagesData,out errorMessage);
            if(!string.IsNullOrEmpty(errorMessage))
            {
                sbLog.Append(errorMessage);
                sbLog.AppendLine();
            }
            try
            {
                AlternateView view = AlternateView.CreateAlternateViewFromString(htmlBody, System.Text.Encoding.UTF8, "text/html");
                foreach (ImageData id in imagesData)
                {
                    view.LinkedResources.Add(id.lr);
                }
                mailMessage.AlternateViews.Add(view);
            }
            catch (Exception e)
            {
                sbLog.AppendFormat($@"Exception ProcessMessage:{e.Message}");
                throw;
            }
        }

        /// <summary>
        /// The media type is always image/png, whatever the file actually holds.
        /// </summary>
        public LinkedResource ProcessImage(string imageFile, string contentID)
        {
            LinkedResource lr = new LinkedResource(imageFile, "image/png");
            lr.ContentId = contentID;
            return lr;
        }

        /// <summary>
        /// Same as the path overload but also forces base64 transfer encoding for the image part.
        /// </summary>
        public LinkedResource ProcessImage(ImageData id, string contentID)
        {
            LinkedResource lr = new LinkedResource(id.imageFile, "image/png");
            lr.ContentId = contentID;
            lr.TransferEncoding = TransferEncoding.Base64;

            return lr;
        }

        public string UserName
        {
            get {return userName;}
            set {userName = value;}
        }

        public string UserEmail
        {
            get { return userEmail; }
            set { userEmail = value; }
        }

        public string SmtpServer
        {
            get {return smtpServer;}
            set {smtpServer = value;}
        }

        public int SmtpPort
        {
            get {return smtpPort;}
            set {smtpPort = value;}
        }

        public string LogonUser
        {
            get {return logonUser;}
            set {logonUser = value;}
        }

        public string LogonPassword
        {
            get {return logonPassword;}
            set {logonPassword = value;}
        }

        /// <summary>
        /// Selects STARTTLS versus automatic security in SendMail and sets EnableSsl in
        /// SendMail_Old.
        /// </summary>
        public bool SmtpRequiresSSL
        {
            get {return smtpRequiresSSL;}
            set {smtpRequiresSSL = value;}
        }

        public bool Enabled
        {
            get {return enabled;}
            set {enabled = value;}
        }


        /// <summary>
        /// Holds one embedded image's temp file path (imageFile) and the linked resource (lr) that
        /// refers to it by content id.
        /// </summary>
        public class ImageData
        {
            public MemoryStream ms;
            public StreamWriter writer;
            public LinkedResource lr;
            public string imageFile;

            public ImageData()
            {
            }
        }


        /// <summary>
        /// Finds tags that start with the fixed data-URI prefix and rewrites each in turn. The text
        /// between the prefix and '" id="' is kept as imageSrc, while the text after '" id="' up to
        /// the next "save-image" marker is base64-decoded into the image file. Any exception is
        /// logged, its message returned through errorMessage, and the text rewritten so far is
        /// returned.
        /// </summary>
        private string ProcessHtmlBody(string htmlText, List<ImageData> imagesData, out string errorMessage)
        {
            errorMessage = string.Empty;
            string imageStart = @"<img src=""data:image/png;base64,";

            string imageEnd = @""" id=""";

            int iBstart = 0;
            int iBend = -1;
            int iPicImage = 1;

            try
            {
                // Each pass searches again from the start of the text; this ends because every
                // handled tag is replaced by one that no longer holds the prefix, and IndexOf
                // returning -1 stops the loop.
                while (iBstart!= -1)
                {
                    // Buscar segun los indices de las etiquetas
                    iBstart = htmlText.IndexOf(imageStart);
                    if (iBstart >= 0)
                    {
                        iBend = htmlText.IndexOf(imageEnd, iBstart + imageStart.Length);
                        // A tag with no '" id="' after the prefix ends processing, leaving that
                        // tag and any later ones unchanged.
                        if (iBend <= 0)
                            break;

                        string imageSrc = htmlText.Substring(iBstart + imageStart.Length, iBend - (iBstart + imageStart.Length));
                        int iSaveImgIndex = htmlText.IndexOf("save-image", iBend + imageEnd.Length);
                        string imageDataBase64 = htmlText.Substring(iBend + imageEnd.Length, iSaveImgIndex - (iBend + imageEnd.Length));
                        byte[] imageBytes = Convert.FromBase64String(imageDataBase64);

                        ImageData id = new ImageData();
                        imagesData.Add(id);

                        // Example: a random name such as "abc.xyz" with image 2 becomes
                        // "abc.xyz2.png" in the temp folder.
                        string fileName = Path.GetRandomFileName() + iPicImage.ToString() + ".png";
                        id.imageFile = Path.Combine(Path.GetTempPath(), fileName);

                        using (FileStream fs = new FileStream(id.imageFile, FileMode.Create))
                        {
                            fs.Write(imageBytes, 0, imageBytes.Length);
                        }

                        // Image numbers start at 1, so the first image gets "cid:id1" and the
                        // second "cid:id2"; the same string is given to ProcessImage as the
                        // content id.
                        string newSrc =string.Concat(@"cid:id",iPicImage.ToString());
                        
                        LinkedResource lr = ProcessImage(id,newSrc);
                        if (lr != null)
                        {
                            id.lr = lr;
                        }

                        // Rebuilds the exact original span, prefix through the "save-image"
                        // marker, so Replace swaps it for '<img src="cid:idN' followed by the
                        // marker again.
                        string strToReplaceImageTag = string.Concat(imageStart, imageSrc, imageEnd, imageDataBase64, "save-image");

                        string replaceImageTagBy = string.Concat(@"<img src=""", newSrc, "save-image");
                                                    
                        htmlText = htmlText.Replace(strToReplaceImageTag, replaceImageTagBy);
                        iPicImage++;
                    }
                }
            }
            catch(Exception e)
            {
                IsApp.WriteException(e, string.Format(@"Exception ProcessHtmlBody"),100,moduleName);
                errorMessage = errorMessage + e.Message;
            }
            return htmlText;
        }

        /// <summary>
        /// Scans every img tag's quoted src; only "data:image" sources are decoded, from the text
        /// after the first comma, and the rest of the HTML is kept as is. Each decoded image
        /// becomes a linked resource under a fresh content id, and every occurrence of that src is
        /// replaced by its "cid:" form.
        /// </summary>
        private void SetHtmlBody(MimeKit.BodyBuilder bodyBuilder, string htmlBody)
        {
            string pattern = "<img[^>]+src=\"([^\"]+)\"";
            Regex regexObject = new Regex(pattern, RegexOptions.IgnoreCase);
            // The matches come from the original HTML, so reassigning htmlBody inside the loop
            // does not shift match.Index.
            foreach (Match match in regexObject.Matches(htmlBody))
            {
                var src = match.Groups[1].Value;

                if (src.StartsWith("data:image"))
                {
                    var data = Convert.FromBase64String(src.Split(',')[1]);
                    // The file name uses the match position, so an img tag found at index 42
                    // becomes "image42.png", which keeps names distinct between images.
                    var linkedResource = bodyBuilder.LinkedResources.Add($"image{match.Index}.png", data);
                    linkedResource.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                    htmlBody = htmlBody.Replace(src, "cid:" + linkedResource.ContentId);
                }
            }
            // Assigned last so the builder receives the HTML with every data URI already swapped
            // for its cid reference.
            bodyBuilder.HtmlBody = htmlBody;
        }
    }
}
