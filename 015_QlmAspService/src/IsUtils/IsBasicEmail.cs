/*
 * Builds mailto links and sends mail. Send percent-encodes the subject and body with
 * AddEscapeChars and hands the resulting mailto link to the shell, so the default mail handler
 * opens it; any failure is ignored. SendSmtpMail instead sends a message directly through a named
 * SMTP server, optionally with one attached file, and reports success as a bool.
 */
using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Text;

namespace IsUtils
{
    public class IsBasicEmail
    {
        public IsBasicEmail()
        {
        }

        /// <summary>
        /// Returns nothing and swallows every exception, so callers cannot tell whether a mail
        /// window opened.
        /// </summary>
        public static void Send(string strEmail, string strSubject, string strBody)
        {
            try
            {
                string emailAddress = Uri.EscapeUriString($"mailto:{strEmail}");

                string subjectEscaped = AddEscapeChars(strSubject);

                string str = $"{emailAddress}?subject={subjectEscaped}";

                string bodyEscaped = AddEscapeChars(strBody);

                // UseShellExecute is needed so the mailto URI is passed to its registered handler
                // instead of being run as a file.
                Process.Start(new ProcessStartInfo($"{str}&body={bodyEscaped}", "") { UseShellExecute = true, WindowStyle = ProcessWindowStyle.Normal });
            }
            catch
            {
            }
        }

        private static string AddEscapeChars(string Line)
        {
            int Counter;
            int iChar;

            string HexVal;
            string strOut;

            iChar = 0;
            HexVal = "";
            strOut = Line;

            // Walks from the end so that splicing a longer escape into strOut does not shift the
            // positions of characters not yet visited.
            for (Counter = strOut.Length; Counter >= 1; Counter--)
            {
                iChar = strOut[Counter - 1];

                // space
                if (iChar == 32)
                {
                    HexVal = "%20";
                }
                else if (iChar == 34)
                {
                    HexVal = "%22";
                }
                else if (iChar == 38)
                {
                    HexVal = "%26";
                }
                else if (iChar == 60)
                {
                    HexVal = "%3C";
                }
                else if (iChar == 62)
                {
                    HexVal = "%3E";
                }
                else if (iChar >= 32 && iChar <= 127)
                {
                    // This branch and the next both escape the character, so no character is
                    // left as it is.
                    HexVal = "%" + iChar.ToString("X2");
                }
                else
                {
                    HexVal = "";
                    // Characters above 127 become one escape per UTF-8 byte, for example é gives
                    // %C3%A9.
                    foreach (byte b in Encoding.UTF8.GetBytes(((char)iChar).ToString()))
                    {
                        HexVal += "%" + b.ToString("X2");
                    }
                }

                if (HexVal.Length > 0)
                {
                    // Replaces only the character at Counter-1; for "a b" the result is
                    // "%61%20%62".
                    strOut = strOut.Substring(0, Counter - 1) + HexVal + strOut.Substring(Counter);
                    HexVal = "";
                }

            }

            return strOut;
        }

        /// <summary>
        /// Returns true only when client.Send completes; any exception, including a missing
        /// attachment file, is logged and gives false.
        /// </summary>
        public static bool SendSmtpMail(string smtpServer, string to, string from, string subject, string body, string attachment)
        {
            Attachment attach = null;
            bool bRet = false;

            try
            {
                using MailMessage message = new(from, to, subject, body);

                if (!String.IsNullOrEmpty(attachment))
                {
                    // The attachment string is treated as a file path.
                    attach = new Attachment(attachment);
                    message.Attachments.Add(attach);
                }

                using SmtpClient client = new SmtpClient(smtpServer);

                client.Send(message);

                bRet = true;
            }
            catch (Exception ex)
            {
                IsBaseResources.LogError(ex.ToString());
            }

            return bRet;
        }
    }
}
