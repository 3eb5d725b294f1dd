// Part 015 (issue 16): the agent's scheduled e-mail action (job 2, e-mail campaigns through an SMTP server on this
// machine), from behind the agent's licence check: the test calls the action the check guards with the records a
// task's query selected. The SMTP server is a small listener of the test that takes one mail.
extern alias agent;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;
using ActionEmail = agent::QlmUIUtils.ActionEmail;
using Settings2 = agent::QlmAgentSvc.Settings2;

namespace Qlm.Tests.Part015
{
	[Collection("AgentSmtpSettings")]
	public class AgentEmailTests
	{
		// answers one SMTP session and hands back what the client sent
		internal static Task<string> TakeOneMail(TcpListener listener)
		{
			return Task.Run(() =>
			{
				using TcpClient client = listener.AcceptTcpClient();
				using NetworkStream stream = client.GetStream();
				using StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				using StreamWriter writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
				StringBuilder received = new StringBuilder();
				writer.WriteLine("220 localhost");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					received.AppendLine(line);
					string verb = line.ToUpperInvariant();
					if (verb.StartsWith("EHLO") || verb.StartsWith("HELO")) writer.WriteLine("250 localhost");
					else if (verb.StartsWith("DATA"))
					{
						writer.WriteLine("354 go on");
						while ((line = reader.ReadLine()) != null && line != ".") received.AppendLine(line);
						writer.WriteLine("250 queued");
					}
					else if (verb.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
					else writer.WriteLine("250 ok");
				}
				return received.ToString();
			});
		}

		[Fact]
		public void EmailAction_MailsEachSelectedCustomer()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Settings2.Default.SmtpServer = "127.0.0.1";
			Settings2.Default.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			Settings2.Default.SmtpUserEmail = "agent@localhost";
			Settings2.Default.SmtpLogonUser = string.Empty;
			Task<string> mail = TakeOneMail(listener);

			DataTable rows = new DataTable();
			rows.Columns.Add("Email");
			rows.Columns.Add("ActivationKey");
			rows.Rows.Add("buyer@example.test", "AK-RENEW-0042");
			ActionEmail action = new ActionEmail("Renewal reminder");

			bool sent = action.SendEmails(rows, out string message);
			listener.Stop();

			Assert.True(sent, message);
			Assert.True(mail.Wait(10000));
			Assert.Contains("RCPT TO:<buyer@example.test>", mail.Result);
			Assert.Contains("AK-RENEW-0042", mail.Result);
		}
	}
}
