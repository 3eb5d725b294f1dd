// Part 011 (issue 12): an SMTP server on this machine for the tray's mail: it answers one session and hands back
// what the client sent.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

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
			Mail = Task.Run(() =>
			{
				using TcpClient client = m_listener.AcceptTcpClient();
				m_listener.Stop();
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

		// the tray's SMTP settings pointing at this server
		public void SetForTray()
		{
			TrayUnderTest.Setting("SmtpServer", "127.0.0.1");
			TrayUnderTest.Setting("SmtpPort", Port);
			TrayUnderTest.Setting("SmtpFrom", "tray@localhost");
			TrayUnderTest.Setting("SmtpRequiresAuthentication", false);
		}

		// a port on this machine where nothing answers (a licence server that is down)
		public static string ClosedUrl()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return $"http://127.0.0.1:{port}/qlmservice";
		}
	}
}
