/*
 * Sends email two ways. Send hands a mailto URI to the operating system shell, so the default mail
 * client opens with a prefilled message. SendSmtpMail delivers a message directly through an SMTP
 * server. The two paths share no state. Send swallows every failure silently, while SendSmtpMail
 * returns success as a bool and writes the exception message to the trace.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Mail;
using System.Net.Mime;

namespace PelreBex
{
	public class IsBasicEmail
	{
		public IsBasicEmail()
		{
		}

        
		public static void Send(string strEmail, string strSubject, string strBody)
		{
            try
            {
				string strMailTo = "mailto:" + strEmail;
                // Subject and body are percent-escaped with Uri.EscapeDataString so spaces,
                // ampersands and question marks can't break the query part of the URI.
                string strMailSubject = "?subject=" + Uri.EscapeDataString(strSubject);
                string strCmdLineArgs = strMailTo + strMailSubject;

				string strMailBody = "&body=" + Uri.EscapeDataString(strBody);
				strCmdLineArgs += strMailBody;

				ProcessStartInfo proc_start_info = new ProcessStartInfo();
				proc_start_info.FileName = strCmdLineArgs;
				proc_start_info.Arguments = "";
				proc_start_info.CreateNoWindow = false;
				proc_start_info.WindowStyle = ProcessWindowStyle.Normal;
				// UseShellExecute must be true for a mailto URI in FileName to go to its
				// registered handler instead of being run as an executable.
				proc_start_info.UseShellExecute = true;
				Process.Start(proc_start_info);
			}
			catch
            {
            }
	

		}

		private static string encodeURIComponent(string param)
		{
			int i;

			string input = param;
			string output2 = "";

			// Walking from the end lets each replacement lengthen the string without shifting the
			// positions of characters not yet visited.
			for (i = input.Length; i >= 1; i--)
			{
				int convert_to;

					convert_to = (int)(input[i - 1]);


					if (convert_to == 32)
						output2 = "%20";
					else if (convert_to == 34)
						output2 = "\"";
					else if (convert_to == 38)
						output2 = "%26";
					else if (convert_to == 60)
						output2 = "%3C";
					else if (convert_to == 62)
						output2 = "%3E";
					else if (convert_to >= 32 && convert_to <= 127)
						output2 = "%" + convert_to.ToString("X");
					else
						output2 = "%" + convert_to.ToString("X");


					if (output2.Length > 0)
					{
						input = input.Substring(0, i - 1) + output2 + input.Substring(i);
						output2 = "";
					}

			}

			return input;
		}

		public static bool SendSmtpMail(string smtpServer, string to, string from, string subject, string body, string attachment)
		{
			SmtpClient client = null;
			Attachment data = null;
			MailMessage message = null;
			bool blRet = false;
			try
			{

				message = new MailMessage(from, to, subject, body);

				if (!string.IsNullOrEmpty(attachment))
				{
					data = new Attachment(attachment);
				}

				client = new SmtpClient(smtpServer);
				if (data != null)
				{
					message.Attachments.Add(data);
				}

				client.Send(message);

				blRet = true;
			}
			catch (Exception ex)
			{
                Trace.WriteLine(ex.Message);
			}
			finally
			{
				// Disposal runs whether or not sending failed, and each object is checked for null
				// because an exception can occur before it is created.
				if (data != null)
					data.Dispose();
				if (message != null)
					message.Dispose();
				if (client != null)
					client.Dispose();
			}
			return blRet;
		}

	}
}
