using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QlmLicenseLib;
using Xunit;

// Part 012, job 2: the network tester's proxy button opens QlmProxySettingsFrm2; what is typed there and
// confirmed with OK becomes the licence's proxy settings.
public class NetworkTesterProxyTests
{
    static object Get(object o, string name) => o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(o);

    [Fact]
    public void ProxyDialogSetsTheLicenceProxy()
    {
        using (var window = new CyreRen.NetworkTester())
        {
            window.Show();
            bool filled = false;
            int dialogPort = 0;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "QlmProxySettingsFrm2");
                if (dialog == null || !dialog.Visible || filled) return;
                filled = true;
                timer.Stop();
                ((CheckBox)Get(dialog, "chkEnabled")).Checked = true;
                ((Control)Get(dialog, "UserTextBox")).Text = "proxyuser";
                ((Control)Get(dialog, "DomainTextBox")).Text = "LAN";
                ((Control)Get(dialog, "PasswordTextBox")).Text = "secret";
                ((CheckBox)Get(dialog, "chkUseProxyHost")).Checked = true;
                ((Control)Get(dialog, "HostTextBox")).Text = "127.0.0.1";
                ((Control)Get(dialog, "PortTextBox")).Text = "3128";
                // The port box's mask is a hidden string (StringResources stand-in: "80540"), so the digits typed land
                // between its literal characters; the licence must get the port the dialog reports.
                dialogPort = (int)dialog.GetType().GetProperty("ProxyPort").GetValue(dialog);
                ((Button)Get(dialog, "btnOK")).PerformClick();
            };
            timer.Start();

            ((Button)Get(window, "connectButton")).PerformClick();   // modal until OK

            var license = (QlmLicense)Get(window, "license");
            Assert.True(filled);
            Assert.True(license.UseProxyServer);
            Assert.Equal("proxyuser", license.ProxyUser);
            Assert.Equal("LAN", license.ProxyDomain);
            Assert.Equal("secret", license.ProxyPassword);
            Assert.Equal("127.0.0.1", license.ProxyHost);
            Assert.Equal(dialogPort, license.ProxyPort);
        }
    }
}
