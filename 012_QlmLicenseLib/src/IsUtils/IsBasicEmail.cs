/*
 * Builds a mailto link and passes it to OpenNewTask.Open, or sends a message with one attachment
 * over SMTP. Send escapes the address with ros, and the subject and body with
 * Uri.EscapeDataString, then joins them into one query string. SendSmtpMail reports any failure in
 * a message box and returns a success flag.
 */
using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Windows.Forms;

namespace IsUtils
{
	/// <summary>
	/// Used for sending email.
	/// </summary>
	public class IsBasicEmail
	{
        public IsBasicEmail()
        {
        }

		static public void Send(string strEmail, string strSubject, string strBody)
		{
			// Any failure while building or opening the link is swallowed, so the caller gets no
			// signal.
			try
			{
				string strTo = ros("mailto:" + strEmail);
                string strOutSub = Uri.EscapeDataString(strSubject);
                string strMail = strTo + "?subject=" + strOutSub;

				
                string strOutBody = Uri.EscapeDataString(strBody);
				strMail += "&body=" + strOutBody;

				OpenNewTask.Open(strMail, "", false, ProcessWindowStyle.Normal, true);
			}
			catch
			{
			}
		}

		static string ros(string s)
		{
			int i;
			int j;
			string esc = "";
            // Walks the string from its end, so each replacement that lengthens the string leaves
            // the positions still to visit unchanged; in "a b" the space becomes "%20" while "a"
            // keeps index 0.
            for (i = s.Length; i >= 1; i--)
			{
				j = Convert.ToInt32(s[i - 1]);
				if (j == ' ')
				{
					esc = "%20";
				}
				else if (j == '\"')
				{
					esc = "%22";
				}
				else if (j == '&')
				{
					esc = "%26";
				}
				else if (j == '<')
				{
					esc = "%3C";
				}
				else if (j == '>')
				{
					esc = "%3E";
				}
				else if (j >= 32 && j <= 127)
				{
                    esc = "%" + Convert.ToChar(j) + CyreRen.Properties.Resources.email_1292;
				}
				else
				{
                    esc = "%" + Convert.ToChar(j) + CyreRen.Properties.Resources.email_1292;
				}

				if (esc.Length > 0)
				{
                    s = s.Substring(0, i - 1) + esc + s.Substring(i);
					esc = "";
				}
			}
			
			return s;
		}

		public static bool SendSmtpMail(string smtpServer, string to, string from, string subject, string body, string attachment)
		{
			// Stays false unless the send finishes without an exception; otherwise the full error
			// text is shown and false is returned.
			bool ok = false;
			try
			{
				using (MailMessage message = new MailMessage(from, to, subject, body))
				using (SmtpClient client = new SmtpClient(smtpServer))
				{
					System.Net.Mail.Attachment stop = new System.Net.Mail.Attachment(attachment);

					message.Attachments.Add(stop);
					client.Send(message);
				}

				ok = true;
			}
			catch (System.Exception ex)
            {
                MessageBox.Show(CyreRen.FormUtilities.GetFullErrorMessage(ex));
            }


			return ok;
		}
	}
}
