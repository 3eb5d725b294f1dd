/*
 * Opens a new mail either by handing a mailto URI to the default mail program or by sending it
 * through an SMTP server with System.Web.Mail. Send percent-encodes each part with Encode, joins
 * them into one URI and starts it through the shell, ignoring any failure. SendSmtpMail builds a
 * MailMessage with one attachment and reports success through its return value.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Web.Mail;


namespace IsUtils
{
    public class IsBasicEmail
    {
        /// <summary>
        /// Escapes every character, not only reserved ones: space becomes "+", characters 32 to 127
        /// become "%" plus lowercase hex, and all others become their UTF-8 bytes as "%xx". For
        /// example, "a b" becomes "%61+%62".
        /// </summary>
        private static string Encode(string s)
        {
            string output = "";
            int n = s.Length - 1;
            // Walks from the last character back, so each replacement only changes text after n
            // and the indices still to visit stay valid.
            for (; n >= 0; --n)
            {
                int current = s[n];
                if (current == ' ')
                    output = "+";
                else if (current == '\"')
                    output = "%22";
                else if (current == '&')
                    output = "%26";
                else if (current == '<')
                    output = "%3c";
                else if (current == '>')
                    output = "%3e";
                else if (current >= 32 && current <= 127)
                    output = "%" + Convert.ToString(current, 16);
                else
                {
                    // Characters below 32 or above 127 end up here, one "%xx" per UTF-8 byte; for
                    // example, 'é' gives "%c3%a9".
                    foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s[n].ToString()))
                        output += "%" + b.ToString("x2");
                }
                if (output.Length > 0)
                {
                    s = s.Substring(0, n) + output + s.Substring(n + 1);
                    // Cleared so the next character's escape does not build on this one through
                    // the += above.
                    output = "";
                }
            }
            return s;
        }

        /// <summary>
        /// 기본 메일 프로그램으로 메일 작성 창을 띄운다.
        /// </summary>
        /// <param name="strEmail">보낼 이메일 주소</param>
        /// <param name="strSubject">메일 제목</param>
        /// <param name="strBody">메일 본문 내용</param>
        public static void Send(string strEmail, string strSubject, string strBody)
        {
            try
            {
                // Only the parts are encoded, so the "mailto:", "?Subject=" and "&Body="
                // separators stay literal for the mail program to split.
                string s = "mailto:" + Encode(strEmail);
                string subject = Encode(strSubject);
                string s2 = s + "?Subject=" + subject;
                string strBody2 = Encode(strBody);
                string s3 = s2 + "&Body=" + strBody2;
                ProcessStartInfo startInfo = new ProcessStartInfo(s3, "");
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                // Shell execution lets the OS route the mailto URI to the registered mail program.
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);
            }
            catch
            {
            }
        }

        /// <summary>
        /// SMTP server를 통해 메일을 보낸다.
        /// </summary>
        /// <param name="smtpServer">SMTP 서버</param>
        /// <param name="to">보낼 이메일 주소</param>
        /// <param name="from">보내는 이메일 주소</param>
        /// <param name="subject">메일 제목</param>
        /// <param name="body">메일 본문 내용</param>
        /// <param name="attachment">첨부할 파일 경로</param>
        public static Boolean SendSmtpMail(
            String smtpServer
            , String to
            , String from
            , String subject
            , String body
            , String attachment)
        {
            Boolean bRetVal = false;
            try
            {
                MailMessage message = new MailMessage();
                message.From = from;
                message.Subject = subject;
                message.To = to;
                message.Body = body;
                try
                {
                    // A failure while adding the attachment skips the send and leaves the result
                    // false.
                    MailAttachment fileAtt = new MailAttachment(attachment);
                    message.Attachments.Add(fileAtt);

                    // SmtpMail.SmtpServer is static, so this server stays set for later sends in
                    // the process.
                    SmtpMail.SmtpServer = smtpServer;
                    SmtpMail.Send(message);
                    bRetVal = true;
                }
                catch (HttpException ex)
                {
                    Console.WriteLine(Convert.ToString(ex.Message)
                        + Environment.NewLine
                        + ex.InnerException);

                    Debug.WriteLine(Convert.ToString(ex.Message)
                        + Environment.NewLine
                        + ex.InnerException);
                }
            }
            catch (Exception ex)
            {
                // Exceptions other than HttpException are logged here, and the method returns
                // false.
                IrisManager.Universal.Framework.IsBasicLog.Error(Convert.ToString(ex.Message));
            }
            return bRetVal;
        }
    }
}
