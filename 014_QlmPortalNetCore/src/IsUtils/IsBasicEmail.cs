/*
 * Sends a message in one of two ways. Send builds a mailto URI from the address, subject and body,
 * hands it to IsSystem.LaunchProcess and ignores any exception. SendSmtpMail builds a MailMessage
 * with one file attachment, sends it through an SmtpClient for the given host and returns whether
 * sending finished.
 */
using System;

using System.Diagnostics;
using System.Net.Mail;

namespace IsUtils
{
    // email 
    public class IsBasicEmail
    {
        // opens the default mail client with a new message
        public static void Send(string strEmail, string strSubject, string strBody)
        {
            try
            {
                // Subject and body use EscapeDataString, so an "&" or "=" inside them is escaped
                // and cannot split the query into extra fields.
                IsSystem.LaunchProcess("mailto:" + Uri.EscapeUriString(String.Format("{0}", strEmail)) + "?subject=" + Uri.EscapeDataString(strSubject) + "&body=" + Uri.EscapeDataString(strBody), "", false, ProcessWindowStyle.Normal, true);
            }
            catch
            {
            }
        }

        public static bool SendSmtpMail(string smtpServer, string to, string from, string subject, string body, string attachment)
        {
            Attachment attachment1;

            bool b_sent = false;

            try
            {
                using MailMessage mail = new MailMessage(from, to, subject, body);

                // A path that cannot be opened throws here, so nothing is sent and false is
                // returned.
                attachment1 = new Attachment(attachment);

                mail.Attachments.Add(attachment1);

                using SmtpClient smtp = new SmtpClient(smtpServer);

                smtp.Send(mail);

                b_sent = true;
            }
            catch (Exception e)
            {
                // The error is only written to the console, and the caller sees just false.
                Console.WriteLine(e.Message);
            }

            return b_sent;
        }
    }
}
