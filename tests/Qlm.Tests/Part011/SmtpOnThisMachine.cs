// Part 011: an SMTP server on this machine for the tray's mail: it answers one session and hands back
// what the client sent.
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Qlm.Tests.Server;

namespace Qlm.Tests.Part011
{
	sealed class SmtpOnThisMachine
	{
		readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
		public readonly Task<string> Mail;
		public int Port => ((IPEndPoint)m_listener.LocalEndpoint).Port;

		public SmtpOnThisMachine()
		{
			m_listener.Start();
			Mail = OnThisMachine.TakeOneMail(m_listener);
		}

		// the tray's SMTP settings pointing at this server
		public void SetForTray()
		{
			TrayUnderTest.Setting("SmtpServer", "127.0.0.1");
			TrayUnderTest.Setting("SmtpPort", Port);
			TrayUnderTest.Setting("SmtpFrom", "tray@localhost");
			TrayUnderTest.Setting("SmtpRequiresAuthentication", false);
		}

		// a port on this machine where nothing answers (a licence server that is down)
		public static string ClosedUrl() => $"http://127.0.0.1:{OnThisMachine.FreePort()}/qlmservice";
	}
}
