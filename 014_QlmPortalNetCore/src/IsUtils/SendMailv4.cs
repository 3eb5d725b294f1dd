/*
 * Builds and sends e-mail through MailKit over SMTP, using connection settings held by an SoSmtp
 * instance. It returns a success flag, error text, a readable step log and the raw SMTP dialogue.
 * SendMail parses the sender and each To, Cc and Bcc entry with ExtractDisplayNameAndEmail and
 * builds a MimeMessage; for HTML bodies, SetHtmlBody turns inline base64 images into linked parts
 * referenced by cid. A second path built on System.Net.Mail, made of ProcessMessage,
 * Url_Image_To_CID and ProcessImage, rewrites embedded images into temp files and LinkedResources
 * on a MailMessage the caller supplies. SoSendMailResult is a plain holder for the same outcomes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using IsWeb;
using QlmServerHelper.Data;
using QlmLicenseLib;
using QlmModule;
using QlmServerHelper;
using QlmServerUtils;
using static IsWeb.cssData;
using static IsWeb.IsWebLib;
using static QlmLicenseLib.LicMgr;
using System.Net.Mail;
using System.Text;
using QlmUtils;
using MimeKit;
using MimeKit.Utils;
using MailKit.Security;
using MailKit;

namespace IsUtils
{
    /// <summary>
    /// Holds the outcome of one send: the same error text, success flag and protocol log that
    /// SendMail hands back through its out parameters.
    /// </summary>
    public class SoSendMailResult
    {
        public string errorMessage;
        public bool result;
        public string protocolLog;

        /// <summary>
        /// Clears errorMessage and result so the object can be reused; protocolLog keeps its
        /// previous value.
        /// </summary>
        public void Reinit()
        {
            errorMessage = string.Empty;
            result = false;
        }
    }

    #region class SoSmtp
    /// <summary>
    /// Holds the SMTP account settings and the sending logic. Every setting is a plain field set
    /// through the constructor or a property, and SendMail reads the fields at call time, so a
    /// change takes effect on the next send.
    /// </summary>
    public class SoSmtp
    {
        private string             m_username = "";
        private string             m_userEmail = "";
        private string             m_smtpServer = "";
        private int                m_smtpPort = 0;
        /// <summary>
        /// When true, SendMail connects with STARTTLS; when false, it passes
        /// SecureSocketOptions.Auto and lets MailKit decide.
        /// </summary>
        private bool               m_smtpRequiresSSL = false;
        /// <summary>
        /// If the logon user is empty, SendMail skips authentication entirely and m_logonPassword
        /// is not used.
        /// </summary>
        private string             m_logonUser = "";
        private string             m_logonPassword = "";

        const string csModule = "SoSmtp";

        private System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient();
        /// <summary>
        /// This value is only stored and returned through Enabled; nothing in this class reads it
        /// before sending.
        /// </summary>
        private bool               m_enabled = false;

        public string UserName
        {
            get { return m_username; }
            set
            {
                m_username = value;
            }
        }

        public string UserEmail
        {
            get { return m_userEmail; }
            set
            {
                m_userEmail = value;
            }
        }

        public string SmtpServer
        {
            get { return m_smtpServer; }
            set
            {
                m_smtpServer = value;
            }
        }

        public int SmtpPort
        {
            get { return m_smtpPort; }
            set
            {
                m_smtpPort = value;
            }
        }

        public string LogonUser
        {
            get { return m_logonUser; }
            set
            {
                m_logonUser = value;
            }
        }

        public string LogonPassword
        {
            get { return m_logonPassword; }
            set
            {
                m_logonPassword = value;
            }
        }
        public bool SmtpRequiresSSL
        {
            get { return m_smtpRequiresSSL; }
            set
            {
                m_smtpRequiresSSL = value;
            }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public SoSmtp()
        {
        }

        /// <summary>
        /// Sets every setting at once without validating any of them, so a bad server name only
        /// shows up when SendMail tries to connect.
        /// </summary>
        public SoSmtp(string username, string userEmail, string smtpServer, int smtpPort, bool smtpRequiresSSL, 
                      string logonUser, string logonPassword, bool enabled)
        {
            m_username = username;
            m_userEmail = userEmail;
            m_smtpServer = smtpServer;
            m_smtpPort = smtpPort;
            m_smtpRequiresSSL = smtpRequiresSSL;
            m_logonUser = logonUser;
            m_logonPassword = logonPassword;
            m_enabled = enabled;
        }
        // Фрагментная функция для быстрого извлечения имени и email
        public static (string DisplayName, string Email) ExtractDisplayNameAndEmail(string friendlyEmail)
        {
            // Splits a friendly address on its first angle-bracketed part. For "Support" <box> the
            // email is "box", and the display name is the text before '<' with spaces and double
            // quotes stripped, giving "Support". Without brackets, the whole input comes back as
            // the email with an empty name. A null input makes Regex.Match throw, and the catch
            // turns that into (empty, null).
            try
            {
                // Регулярное выражение для поиска email-адреса
                var match = Regex.Match(friendlyEmail, @"<(?<email>[^>]+)>");

                if (match.Success)
                {
                    // Email-адрес
                    string email = match.Groups["email"].Value.Trim();
                    // Отображаемое имя
                    string displayName = friendlyEmail.Substring(0, match.Index).Trim().Trim('"').Trim();
                    return (displayName, email);
                }
                else
                {
                    // Если email не найден, возвращаем исходную строку
                    return (string.Empty, friendlyEmail);
                }
            }
            catch
            {
                // В случае ошибки возвращаем исходную строку
                return (string.Empty, friendlyEmail);
            }
        }

        /// <summary>
        /// Отправка письма
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to, 
                             string cc, string bcc, 
                             string subject, string body, bool htmlBody,
                             List<string> attachments,
                             out string errorMessage, out string logMessage)
        {
            // Discards the SMTP protocol transcript; every other result and out value comes from
            // the full overload below.
            string  dummy;

            return SendMail(from, fromDisplayName, to, cc, bcc, subject, body, htmlBody, attachments, out errorMessage, out logMessage, out dummy);
        }
        /// <summary>
        /// Отправка письма
        /// </summary>
        public bool SendMail(string from, string fromDisplayName, string to,
                             string cc, string bcc,
                             string subject, string body, bool htmlBody,
                             List<string> attachments,
                             out string errorMessage, out string logMessage, out string protocolLog)
        {
            // Becomes true only after Send and Disconnect have both returned; every failure path
            // leaves it false.
            bool bResult = false;
            // Each out value is set to empty first, so it is defined even when an exception hits
            // before the value would otherwise be assigned.
            logMessage = string.Empty;
            errorMessage = string.Empty;
            protocolLog = string.Empty;

            StringBuilder    sbLog = new StringBuilder();
            StringBuilder    sbErr = new StringBuilder();

            try
            {
                // The logon password is not part of this line, which goes both to the step log and
                // to the application log.
                string diagnosticLog = $"from={from}, to='{to}', this.m_smtpServer={this.m_smtpServer}, this.m_smtpPort={this.m_smtpPort}, SmtpRequiresSSL={SmtpRequiresSSL}, this.m_logonUser={this.m_logonUser}";

                sbLog.Append(diagnosticLog);
                sbLog.AppendLine();

                IsApp.WriteInformation(diagnosticLog, 28, csModule);

                // A display name found inside from wins over the fromDisplayName argument. The
                // argument is used only when from has no name before its brackets; for example,
                // from "box" with fromDisplayName "Sales" gives the sender Sales <box>.
                var (displayName, email) = ExtractDisplayNameAndEmail(from);
                // Парсинг данных
                string fromName = displayName;
                string fromEmail = email;


                if (!string.IsNullOrEmpty(fromName))
                    fromDisplayName = fromName;

                // Создаем новое сообщение
                var message = new MimeMessage();

                // Создаем адрес отправителя с названием аккаунта
                var senderAddress = new MailboxAddress(fromDisplayName, fromEmail);
                message.From.Add(senderAddress);

                message.Subject = subject;

                // Leading and trailing slashes and backslashes are trimmed before splitting. A
                // null to throws here and ends in the outer catch, so the method returns false.
                to = to.Trim(new char[] { '/', '\\' });
                string[] recipients = IsMiscPT.SplitEmailRecipients(to);
                foreach (string recipient in recipients)
                {
                    // Entries equal to "undefined" in any letter case are skipped instead of being
                    // added as addresses.
                    if (string.Compare(recipient, "undefined", true) != 0)
                    {
                        // Парсинг данных
                        (string displayNameTo, string emailTo) = ExtractDisplayNameAndEmail(recipient);

                        message.To.Add(new MailboxAddress(displayNameTo, emailTo));
                    }
                }

                // Cc and Bcc are optional and go through the same split, skip and parse steps as
                // To.
                if (!string.IsNullOrEmpty(cc))
                {
                    recipients = IsMiscPT.SplitEmailRecipients(cc);
                    foreach (string recipient in recipients)
                    {
                        if (string.Compare(recipient, "undefined", true) != 0)
                        {
                            // Парсинг данных
                            (string displayNameCc, string emailCc) = ExtractDisplayNameAndEmail(recipient);

                            message.Cc.Add(new MailboxAddress(displayNameCc, emailCc));
                        }
                    }
                }

                if (!string.IsNullOrEmpty(bcc))
                {
                    recipients = IsMiscPT.SplitEmailRecipients(bcc);
                    foreach (string recipient in recipients)
                    {
                        if (string.Compare(recipient, "undefined", true) != 0)
                        {
                            // Парсинг данных
                            (string displayNameBcc, string emailBcc) = ExtractDisplayNameAndEmail(recipient);

                            message.Bcc.Add(new MailboxAddress(displayNameBcc, emailBcc));
                        }
                    }
                }

                // Sending needs at least one address across the three lists; otherwise the method
                // returns false before any connection is made, with the step log already filled.
                if ((message.To.Count == 0) && (message.Cc.Count == 0) && (message.Bcc.Count == 0))
                {
                    errorMessage = "Не указаны получатели письма, отправка не может быть произведена";

                    sbErr.Append(errorMessage);
                    sbErr.AppendLine();

                    IsApp.WriteError(errorMessage, 39, csModule);

                    logMessage = sbLog.ToString();
                    return false;
                }

                BodyBuilder bodyBuilder = new BodyBuilder();
                // HTML bodies go through SetHtmlBody so that inline base64 images become linked
                // MIME parts; plain text is used as is.
                if (htmlBody)
                    SetHtmlBody(bodyBuilder, body);
                else
                {
                    bodyBuilder.TextBody = body;
                }

                // Обработка вложений
                if (attachments != null)
                {
                    foreach (var attachment in attachments)
                    {
                        sbLog.AppendFormat("Добавлено вложение '{0}'", attachment);
                        sbLog.AppendLine();

                        bodyBuilder.Attachments.Add(attachment);
                    }
                }

                // ToMessageBody builds the MIME tree from what the builder holds at this point, so
                // the body, linked resources and attachments must all be added first.
                message.Body = bodyBuilder.ToMessageBody();

                sbLog.AppendFormat("HTML не используется = {0}", htmlBody);
                sbLog.AppendLine();

                sbLog.Append("-----");
                sbLog.AppendLine();

                // The ProtocolLogger records the whole client/server dialogue into this stream, so
                // it can be returned even when sending fails.
                using (var logStream = new MemoryStream())
                using (var client = new MailKit.Net.Smtp.SmtpClient(new ProtocolLogger(logStream, false)))
                {
                    try
                    {
                        // SmtpRequiresSSL selects STARTTLS; otherwise MailKit's Auto mode chooses
                        // the security level from the port and what the server offers.
                        var secureSocketOptions = SmtpRequiresSSL
                            ? SecureSocketOptions.StartTls
                            : SecureSocketOptions.Auto;

                        client.Connect(this.m_smtpServer, this.m_smtpPort, secureSocketOptions);

                        // Аутентифицируемся только если указаны учетные данные
                        if (!string.IsNullOrEmpty(this.m_logonUser))
                        {
                            client.Authenticate(this.m_logonUser, this.m_logonPassword);
                        }

                        client.Send(message);

                        // Disconnect(true) sends QUIT before closing, and bResult is set only
                        // after it returns.
                        client.Disconnect(true);

                        bResult = true;

                        string sentMessage = $"Попытка отправить письмо от '{from}' на '{to}', сервер '{this.m_smtpServer}', пользователь '{this.m_logonUser}'";
                        sbLog.Append(sentMessage);
                        sbLog.AppendLine();

                        IsApp.WriteInformation(sentMessage, 30, csModule);
                    }
                    catch (Exception ex)
                    {
                        // Connection, authentication and send errors are caught here rather than
                        // in the outer catch, so the protocol log below is still read and
                        // returned.
                        sbErr.Append(string.Format("Описание ошибки: {0}", ex.Message));
                        sbErr.AppendLine();

                        sbErr.Append(string.Format("InnerException: {0}", ex.InnerException));
                        sbErr.AppendLine();

                        sbErr.Append(string.Format("StackTrace: {0}", ex.StackTrace));
                        sbErr.AppendLine();

                        errorMessage = sbErr.ToString();

                        IsApp.WriteException(ex, sbErr.ToString(), 38, csModule);
                    }

                    // Получаем protocolLog из потока
                    logStream.Position = 0;
                    using (var reader = new StreamReader(logStream))
                    {
                        string detailedProtocolLog = reader.ReadToEnd();
                        // A two-line legend explains the C: and S: prefixes that the logger puts
                        // on client and server lines.
                        protocolLog = $"@C: - is SMTP CLIENT{Environment.NewLine}@S: - is SMTP SERVER{detailedProtocolLog}";
                    }
                }
            }
            catch (Exception exp)
            {
                // Catches failures outside the SMTP exchange, such as address parsing, bad base64
                // in SetHtmlBody or attachment loading; protocolLog then stays empty.
                sbErr.Append(string.Format("Описание ошибки: {0}", exp.Message));
                sbErr.AppendLine();

                sbErr.Append(string.Format("InnerException: {0}", exp.InnerException));
                sbErr.AppendLine();

                sbErr.Append(string.Format("StackTrace: {0}", exp.StackTrace));
                sbErr.AppendLine();

                errorMessage = sbErr.ToString();

                IsApp.WriteException(exp, sbErr.ToString(), 38, csModule);
            }
            finally
            {
                // Runs on every path, including the early return for missing recipients, so
                // logMessage holds whatever steps were recorded so far.
                logMessage = sbLog.ToString();
            }

            return bResult;
        }

        /// <summary>
        /// Works on System.Net.Mail objects rather than MimeKit. Url_Image_To_CID rewrites embedded
        /// images in body and fills imagesData; the rewritten HTML then becomes a UTF-8 text/html
        /// alternate view carrying each collected LinkedResource. Errors are appended to sbLog
        /// instead of being thrown.
        /// </summary>
        public void ProcessMessage(MailMessage mailMessage, string body, List<ImageData> imagesData, StringBuilder sbLog)
        {
            string humanTranslatedError;
            string htmlBody = Url_Image_To_CID(body, imagesData, out humanTranslatedError);
            // Image conversion errors are logged but do not stop the alternate view from being
            // built from whatever HTML came back.
            if (!string.IsNullOrEmpty(humanTranslatedError))
            {
                sbLog.Append(humanTranslatedError);

                sbLog.AppendLine();
            }

            try
            {
                AlternateView avHtml = AlternateView.CreateAlternateViewFromString(htmlBody, Encoding.UTF8, "text/html");

                foreach (ImageData id in imagesData)
                {
                    avHtml.LinkedResources.Add(id.linkedResource);
                }

                mailMessage.AlternateViews.Add(avHtml);
            }
            catch (Exception exp)
            {
                sbLog.AppendFormat("Исключение: '{0}'", exp.Message);
            }
        }

        /// <summary>
        /// Builds a LinkedResource from a file path with a fixed image/jpeg type. Its content ID
        /// must match the cid: reference in the HTML for the image to show inline.
        /// </summary>
        public LinkedResource ProcessImage(string imageFile, string contentID)
        {
            LinkedResource inline = new LinkedResource(imageFile, "image/jpeg");
            inline.ContentId = contentID;

            return inline;
        }

        /// <summary>
        /// Variant used by Url_Image_To_CID: it uses the generic octet-stream type with base64
        /// transfer encoding, so the bytes of whatever image format was written to id.imageFile are
        /// carried unchanged.
        /// </summary>
        public LinkedResource ProcessImage(ImageData id, string contentID)
        {
            LinkedResource inline = new LinkedResource(id.imageFile, "application/octet-stream");
            inline.ContentId = contentID;
            inline.TransferEncoding = System.Net.Mime.TransferEncoding.Base64;

            return inline;
        }

        /// <summary>
        /// Per-image record; Url_Image_To_CID sets imageFile to the temp file path and
        /// linkedResource to the part built from that file.
        /// </summary>
        public class ImageData
        {
            public MemoryStream memoryStream;
            public StreamWriter writer;
            public LinkedResource linkedResource;
            public string imageFile;
        };

        /// <summary>
        /// Repeatedly finds the first tag starting with htmlBegin. It takes the image type from
        /// between htmlBegin and htmlEnd and the base64 data from after htmlEnd up to the next
        /// quote-bracket pair. It writes the decoded bytes to a temp file, builds a LinkedResource
        /// for it, and replaces the matched text with a cid: reference. For a first image of type
        /// png, the file name is a random name plus "1.png", the content ID is "emb1", and the
        /// counter then moves to 2.
        /// </summary>
        private string Url_Image_To_CID(string htmlText, List<ImageData> imagesData, out string errorMessage)
        {
            string htmlBegin = "<img src=\"data:image/";
            string htmlEnd = ";base64\" />";

            errorMessage = string.Empty;

            int imgStartPos = 0;
            int imgFinalPos = 0;
            string contentID = string.Empty;
            byte[] imgBytes;
            string filename;
            ImageData id;

            string imgType = null;
            string imgBase64Data = null;
            int imgCount = 1;
            int pos;

            try
            {
                while (imgStartPos != -1)
                {
                    imgStartPos = htmlText.IndexOf(htmlBegin);

                    if (imgStartPos >= 0)
                    {
                        imgFinalPos = htmlText.IndexOf(htmlEnd, imgStartPos + htmlBegin.Length);
                        // If no closing marker follows the tag, the scan stops and the rest of the
                        // HTML is left as is.
                        if (imgFinalPos > 0)
                        {
                            imgType = htmlText.Substring(imgStartPos + htmlBegin.Length, 
                                                         imgFinalPos - (imgStartPos + htmlBegin.Length));

                            pos = htmlText.IndexOf(@""">", imgFinalPos + htmlEnd.Length);
                            imgBase64Data = htmlText.Substring(imgFinalPos + htmlEnd.Length, 
                                                               pos - (imgFinalPos + htmlEnd.Length));

                            // Invalid base64 throws here, and the catch ends the whole scan, so
                            // images already converted stay converted and later ones stay inline.
                            imgBytes = Convert.FromBase64String(imgBase64Data);

                            id = new ImageData();

                            imagesData.Add(id);

                            // A random name plus the counter gives each image its own temp file;
                            // the type text becomes the file extension.
                            filename = Path.GetRandomFileName() + imgCount.ToString() + "." + imgType;
                            id.imageFile = Path.Combine(Path.GetTempPath(), filename);

                            using (FileStream img = new FileStream(id.imageFile, FileMode.Create))
                            {
                                img.Write(imgBytes, 0, imgBytes.Length);
                            }

                            contentID = "emb" + imgCount.ToString();

                            LinkedResource inline = ProcessImage(id, contentID);
                            if (inline != null)
                                id.linkedResource = inline;

                            htmlText = htmlText.Replace(htmlBegin + imgType + htmlEnd + imgBase64Data + @""">", @""" src=""cid:" + contentID + @""">");

                            imgCount = imgCount + 1;
                        }
                        else
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are recorded in errorMessage rather than thrown, and the HTML as
                // rewritten so far is still returned.
                IsApp.WriteException(ex, "Ошибка в ProcessLetterImages", 41, "SendMail");

                errorMessage = errorMessage + ex.Message;
            }

            return htmlText;
        }

        /// <summary>
        /// MimeKit counterpart of Url_Image_To_CID, used by SendMail. Each img src starting with
        /// data:image is decoded from the text after its first comma and added as a linked resource
        /// named from the match position, so a tag at index 120 gives image120.png. Each resource
        /// gets a newly generated Content-Id, and every occurrence of that src string is replaced
        /// by cid: plus the id. The matches come from the original string, so reassigning htmlBody
        /// inside the loop does not disturb them. A src without a comma throws out to SendMail's
        /// outer catch.
        /// </summary>
        void SetHtmlBody(BodyBuilder bodyBuilder, string htmlBody)
        {
            // Используем регулярное выражение для поиска img с data:image/png;base64,
            var imgRegex = new Regex("<img[^>]+src=\"([^\"]+)\"", RegexOptions.IgnoreCase);

            foreach (Match match in imgRegex.Matches(htmlBody))
            {
                string imgSrc = match.Groups[1].Value;

                // Проверка на base64-кодированное изображение
                if (imgSrc.StartsWith("data:image"))
                {
                    byte[] bytes = Convert.FromBase64String(imgSrc.Split(',')[1]);

                    // Добавляем ресурсы с уникальными идентификаторами
                    var imageEntity = bodyBuilder.LinkedResources.Add($"image{match.Index}.png", bytes);
                    // GenerateMessageId produces a new ID on each call, so two identical images
                    // still get separate parts.
                    imageEntity.ContentId = MimeUtils.GenerateMessageId();

                    // Заменяем src на cid вместо блокирования img-тегов
                    htmlBody = htmlBody.Replace(imgSrc, "cid:" + imageEntity.ContentId);
                }
            }

            // Устанавливаем обработанный HTML-контент в тело письма
            bodyBuilder.HtmlBody = htmlBody;
        }
    }
    #endregion
}
