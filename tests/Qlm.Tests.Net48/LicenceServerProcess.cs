// Written for the net48 tests, kept once for all of them: part 002's licence server started from its build output
// (a process of its own) until its ping answers. (The free port comes from tests/Qlm.Tests/Server/OnThisMachine.cs.)
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Qlm.Tests.Server;
using Xunit;

/// <summary>The licence server on a free port (Url), with its own appsettings.json (MariaDB qlm); stopped on Dispose.</summary>
sealed class LicenceServerProcess : IDisposable
{
    public readonly string Url = "http://127.0.0.1:" + OnThisMachine.FreePort();
    readonly Process server;

    public LicenceServerProcess(string arguments = "")
    {
        var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')); // tests/Qlm.Tests.Net48/bin/<Configuration>/net48
        server = Process.Start(new ProcessStartInfo("dotnet", "QlmWebService.dll --urls " + Url + arguments)
        {
            WorkingDirectory = Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "build", "QlmWebService", "bin", output.Parent.Name, "net10.0"),
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
        });
        try
        {
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            using (var client = new WebClient())
                for (int i = 0; ; i++)
                {
                    try { client.DownloadString(Url + "/PingHttp"); break; }
                    catch (WebException) { }
                    Assert.False(server.HasExited || i == 120, "the licence server did not start");
                    Thread.Sleep(500);
                }
        }
        catch
        {
            Dispose();
            throw;
        }
    }

    public void Dispose()
    {
        if (!server.HasExited)
            server.Kill();
        server.WaitForExit();
    }
}
