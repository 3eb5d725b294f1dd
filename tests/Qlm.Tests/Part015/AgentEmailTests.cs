// Part 015: the agent's scheduled e-mail action (job 2, e-mail campaigns through an SMTP server on this
// machine), from behind the agent's licence check: the test calls the action the check guards with the records a
// task's query selected. The SMTP server is a small listener of the test that takes one mail.
extern alias agent;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;
using ActionEmail = agent::QlmUIUtils.ActionEmail;
using Settings2 = agent::QlmAgentSvc.Settings2;

namespace Qlm.Tests.Part015
{
	[Collection("AgentSmtpSettings")]
	public class AgentEmailTests
	{
		[Fact]
		public void EmailAction_MailsEachSelectedCustomer()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Settings2.Default.SmtpServer = "127.0.0.1";
			Settings2.Default.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			Settings2.Default.SmtpUserEmail = "agent@localhost";
			Settings2.Default.SmtpLogonUser = string.Empty;
			Task<string> mail = OnThisMachine.TakeOneMail(listener);

			DataTable rows = new DataTable();
			rows.Columns.Add("Email");
			rows.Columns.Add("ActivationKey");
			rows.Rows.Add("\"Tom & Jerry <Sales>\" <buyer@example.test>", "AK-RENEW-0042");
			ActionEmail action = new ActionEmail("Renewal reminder");
			action.EmailFrom = "Renewals {EU} <renewals@example.test>"; // braces in a sender's name

			bool sent = action.SendEmails(rows, out string message);
			listener.Stop();

			Assert.True(sent, message);
			Assert.True(mail.Wait(10000));
			Assert.Contains("RCPT TO:<buyer@example.test>", mail.Result);
			Assert.Contains("To: \"Tom & Jerry <Sales>\" <buyer@example.test>", mail.Result);
			Assert.Contains("AK-RENEW-0042", mail.Result);
			Assert.Contains("MAIL FROM:<renewals@example.test>", mail.Result);

			// a customer whose mail fails (two @ in the address) does not stop the next customer's mail
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Settings2.Default.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			mail = OnThisMachine.TakeOneMail(listener);
			rows.Rows[0]["Email"] = "buyer@@example.test";
			rows.Rows.Add("next@example.test", "AK-RENEW-0043");
			Assert.False(action.SendEmails(rows, out message));
			listener.Stop();
			Assert.Contains("RCPT TO:<next@example.test>", mail.Result);

			// a record the query gives twice (same customer and key) is mailed once, as the first commit's mailer does
			listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Settings2.Default.SmtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
			mail = OnThisMachine.TakeOneMail(listener);
			rows.Rows[0].ItemArray = rows.Rows[1].ItemArray;
			action.EmailFrom = string.Empty; // no sender of its own: the account's address and name, as the first commit's mailer
			Settings2.Default.SmtpUserName = "Renewals Desk";
			Assert.True(action.SendEmails(rows, out message), message);
			Assert.Equal("1 e-mail(s) sent", message);
			Assert.Contains("From: Renewals Desk <agent@localhost>", mail.Result);
		}
	}
}
