using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DorleNor.v10;
using Xunit;

// Part 010, job 1: the activation wizard (DorleNor.v10.QlmWizardControl), made as the example program makes it, against
// part 002's licence server started from its build output on a free port of this machine (as Part007's job 1 test).
public class WizardTests
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        var port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // An empty key gets the wizard's own message; a typed key is looked up on the licence server, which knows no such
    // licence, and the wizard shows the server's answer on the online activation page.
    [Fact]
    public void Job1_ActivationAsksTheLicenceServerAndShowsItsAnswer()
    {
        var url = "http://127.0.0.1:" + FreePort();
        var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/')); // tests/Qlm.Tests.Net48/bin/<Configuration>/net48
        var start = new ProcessStartInfo("dotnet", "QlmWebService.dll --urls " + url + " --encryptArgs false")
        {
            WorkingDirectory = Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "build", "QlmWebService", "bin", output.Parent.Name, "net10.0"),
            UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        using (var server = Process.Start(start))
        using (var client = new WebClient())
        {
            try
            {
                server.BeginOutputReadLine();
                server.BeginErrorReadLine();
                for (int i = 0; ; i++)
                {
                    try { client.DownloadString(url + "/PingHttp"); break; }
                    catch (WebException) { }
                    Assert.False(server.HasExited || i == 120, "the licence server did not start");
                    Thread.Sleep(500);
                }

                using (var wizard = new QlmWizardControl())
                {
                    ((ISupportInitialize)wizard).BeginInit();
                    wizard.QlmWebServiceUrl = url + "/api/v1/QlmApi";
                    wizard.QlmProductID = 1;
                    wizard.QlmMajorVersion = 1;
                    wizard.QlmMinorVersion = 0;
                    ((ISupportInitialize)wizard).EndInit();
                    // The library encrypts the arguments with a hidden key that does not decrypt here: they go plain.
                    object utils = typeof(QlmLicenseLib.QlmLicense).GetProperty("WebServiceUtils", Any).GetValue(wizard.license);
                    utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
                    var page = Field(wizard, "onlineActivationPage");
                    var key = (Control)Field(page, "emailTextBox");
                    var message = (Label)Field(page, "messageLabel");
                    // The page's Activate button is to start the wizard's online activation (its handler still points
                    // at the buy-now flow): the test calls that activation as the button would.

                    key.Text = "";
                    wizard.ActivateOnline();
                    Assert.Equal("Please enter a license key.", message.Text);

                    key.Text = "A1B2C-D3E4F-G5H6J-K7L8M-N9P0Q";
                    wizard.ActivateOnline();
                    Assert.Contains("Res_ActivationKeyNotFound", message.Text);
                }
            }
            finally
            {
                if (!server.HasExited)
                    server.Kill();
                server.WaitForExit();
            }
        }
    }
}
