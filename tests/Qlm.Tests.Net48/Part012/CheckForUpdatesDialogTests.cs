using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QlmLicenseLib;
using Xunit;

// Part 012, job 3: the check-for-updates dialog (DorleNor.v10.QlmCheckForUpdatesFrm) with the latest version,
// download address and notes a check for updates hands it. Its download reads the downloads folder from the registry
// under a hidden key (StringTable.Resolve gives its number), so it stops there with an error box before any request;
// Install shows once a file is downloaded; the installer runs only after the file passes the trust check.
public class CheckForUpdatesDialogTests
{
    static object Get(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    // Closes each message box the dialog opens and keeps its text and caption.
    static System.Windows.Forms.Timer CloseMessageBoxes(Form dialog, List<string> shown)
    {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != dialog && f.Visible).ToList())
            {
                shown.Add(box.Text + ": " + Get(box, "msgbox_text"));
                box.Close();
            }
        };
        timer.Start();
        return timer;
    }

    // Mono's stand-in browser engine keeps one "initialized" flag for all its browsers, and any browser's shutdown
    // (its Dispose, or its finalizer when an earlier test left a dialog undisposed) clears it: a browser made before that
    // and shown after it finds no navigation, and its Refresh, when a message box disables the dialog, throws. Earlier
    // browsers are finalized first.
    public CheckForUpdatesDialogTests()
    {
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }

    [Fact]
    public void DownloadStopsAtTheHiddenDownloadsFolderKeyBeforeAnyRequest()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
        var shown = new List<string>();
        bool downloadEnabled = false, progressShown = true, installShown = true;

        using (var dialog = new DorleNor.v10.QlmCheckForUpdatesFrm(license, "2.1.5", "http://127.0.0.1:" + port + "/setup.exe",
            "<html><body><p>Fixes</p></body></html>", false))
        using (CloseMessageBoxes(dialog, shown))
        {
            dialog.Shown += (s, e) =>
            {
                ((Button)Get(dialog, "btnDownload")).PerformClick();
                downloadEnabled = ((Control)Get(dialog, "btnDownload")).Enabled;
                progressShown = ((Control)Get(dialog, "progressBar1")).Visible;
                installShown = ((Control)Get(dialog, "btnInstall")).Visible;
                // An address without a scheme gets the dialog's own refusal, not the Uri parser's.
                dialog.GetType().GetField("latestVersionUrl", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, "setup.exe");
                ((Button)Get(dialog, "btnDownload")).PerformClick();
                dialog.Close();
            };
            dialog.ShowDialog();

            Assert.Equal(2, shown.Count);
            Assert.StartsWith("Check for Updates: Keyname does not start with a valid registry root", shown[0]);
            Assert.Equal("Check for Updates: The download address of the update is not a valid URL.", shown[1]);
            Assert.True(downloadEnabled);
            Assert.False(progressShown);
            Assert.False(installShown);
            Assert.False(listener.Pending());
        }
        listener.Stop();
    }

    [Fact]
    public void InstallRefusesAnUnsignedUpdateFile()
    {
        string dir = Path.Combine(Path.GetTempPath(), "qlm-update-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string setup = Path.Combine(dir, "setup.sh");
        string marker = Path.Combine(dir, "ran");
        File.WriteAllText(setup, "#!/bin/sh\ntouch '" + marker + "'\n");
        System.Diagnostics.Process.Start("chmod", "+x '" + setup + "'").WaitForExit();
        var shown = new List<string>();
        // the download's server names the file (header name and marker: hidden strings, their numbers), as the usual
        // header does: after a marker, not at its start
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        System.Threading.Tasks.Task.Run(() =>
        {
            using (var client = listener.AcceptTcpClient())
            {
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                byte[] reply = System.Text.Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\n46519: 46477; 46491\"update.sh\"\r\nContent-Length: 0\r\n\r\n");
                stream.Write(reply, 0, reply.Length);
            }
        });
        var web = new WebClient();
        web.DownloadString("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/setup.sh");
        listener.Stop();
        try
        {
            var license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
            using (var dialog = new DorleNor.v10.QlmCheckForUpdatesFrm(license, "2.1.5", "http://127.0.0.1:9/setup.sh", string.Empty, false))
            using (CloseMessageBoxes(dialog, shown))
            {
                typeof(DorleNor.v10.QlmCheckForUpdatesFrm).GetField("downloadPath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, setup);
                typeof(DorleNor.v10.QlmCheckForUpdatesFrm).GetField("webClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, web);
                // the wizard's button radius (10) as its welcome page hands it on: scaled to each button's default (install 40,
                // cancel 20) against 25, as the wizard's and its other popups' buttons are (it was clamped: 10 and 10)
                dialog.ButtonBorderRadius = 10;
                Assert.Equal(new[] { 16, 8 }, new[] { "btnInstall", "btnCancel" }.Select(b => ((DorleNor.QlmButton)Get(dialog, b)).BorderRadius));
                dialog.Shown += (s, e) =>
                {
                    // the download done: the file takes the server's name, which Install then runs (the name's length
                    // overran the header: an error box, the file kept its download name)
                    dialog.GetType().GetMethod("_webClient_DownloadFileCompleted", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(dialog, new object[] { web, new System.ComponentModel.AsyncCompletedEventArgs(null, false, null) });
                    var install = (Control)Get(dialog, "btnInstall");
                    install.Visible = true;   // as after a finished download
                    ((Button)install).PerformClick();
                    dialog.Close();
                };
                dialog.ShowDialog();
            }
            Thread.Sleep(500);
            Assert.Single(shown);
            Assert.StartsWith("Check for Updates: The update was not installed: ", shown[0]);
            Assert.False(File.Exists(marker));
            Assert.True(File.Exists(Path.Combine(dir, "update.sh")));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
