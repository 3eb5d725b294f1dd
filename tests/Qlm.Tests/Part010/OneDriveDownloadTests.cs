using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Qlm.Tests.Server;
using Xunit;

namespace Qlm.Tests.Part010
{
    // Part 010, the OneDrive provider (OblaTor.QlmOneDrive) as the check-for-updates dialog uses it: opened read-only (no
    // sign-in), it downloads a shared file by its link: the link goes to the drive's share address encoded as a share id
    // ("u!" and the link's URL-safe base64). The share address points at a port of this machine.
    public class OneDriveDownloadTests
    {
        [Fact]
        public async Task ReadOnlyDriveDownloadsASharedFileByItsEncodedLink()
        {
            int port = OnThisMachine.FreePort();
            byte[] content = Encoding.UTF8.GetBytes("setup 2.1.5");
            string requested = null;
            using var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await server.GetContextAsync(); } catch { return; }
                    requested = context.Request.RawUrl;
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                    context.Response.Close();
                }
            });

            string saved = OblaTor.QlmOneDrive.OblaTorSchemeId;
            OblaTor.QlmOneDrive.OblaTorSchemeId = "http://127.0.0.1:" + port + "/v1.0/shares/";
            try
            {
                var drive = new OblaTor.QlmOneDrive("00000000-0000-0000-0000-000000000001", true);
                bool completed = false;
                drive.CompleteProgress += (s, e) => completed = true;

                byte[] data = await drive.ReadBytesFromUrlAsync("https://1drv.ms/u/s!Abc?e=x");

                Assert.Null(drive.authResult);
                Assert.Equal(content, data);
                Assert.True(completed);
                // base64 of the link, '=' dropped, '/' as '_' and '+' as '-'.
                Assert.Equal("/v1.0/shares/u!aHR0cHM6Ly8xZHJ2Lm1zL3UvcyFBYmM_ZT14", requested);
            }
            finally
            {
                OblaTor.QlmOneDrive.OblaTorSchemeId = saved;
            }
        }
    }
}
