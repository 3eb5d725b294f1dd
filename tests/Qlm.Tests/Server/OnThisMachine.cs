// Written for the tests of several parts: what they repeated to stand in for a server on this machine, kept once:
// a port where nothing listens, and an SMTP server that takes one mail. The net48 tests compile this file too.
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Qlm.Tests.Server
{
    internal static class OnThisMachine
    {
        /// <summary>A free port of this machine (taken and let go: nothing listens there).</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Answers one SMTP session on the listener (stopped once the client is taken) and hands back what the client sent.</summary>
        public static Task<string> TakeOneMail(TcpListener listener) => Task.Run(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            listener.Stop();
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
}
