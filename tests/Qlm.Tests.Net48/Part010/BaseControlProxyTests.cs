using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Part 010, job 3 through the licence controls' own code: QlmBaseControl.ShowProxySettings opens the proxy dialog
// (DorleNor.QlmProxySettingsFrm) on the control's settings; on OK the licence engine of the control gets the proxy
// the person typed in (user, domain, password, host, port) and uses it.
public class BaseControlProxyTests
{
    [Fact]
    public void OkInProxyDialogSetsTheLicenceEnginesProxy()
    {
        using (var control = new DorleNor.QlmBaseControl())
        {
            // The library's supported-version list is hidden (its stand-in gives numbers that are no version), so
            // only an empty version passes its check: the engine's own.
            control.baseProps.QlmVersion = string.Empty;
            control.baseProps.InitializeLicense();
            var timer = new Timer { Interval = 200 };
            string reopened = null;
            bool reopenedHostChecked = false;
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Count > 0 ? Application.OpenForms[Application.OpenForms.Count - 1] as DorleNor.QlmProxySettingsFrm : null;
                if (dialog == null)
                    return;
                timer.Stop();
                Control Field(string name) => (Control)typeof(DorleNor.QlmProxySettingsFrm)
                    .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                if (reopened == string.Empty)
                {
                    reopened = ((CheckBox)Field("chkProxyEnabled")).Checked + " " + Field("txtProxyUser").Text + " " + Field("txtProxyHost").Text + ":"
                        + ((NumericUpDown)Field("numPort")).Value + " " + Field("txtProxyPwd").Text + ((TextBox)Field("txtProxyPwd")).PasswordChar;
                    reopenedHostChecked = ((CheckBox)Field("chkProxyHost")).Checked && Field("txtProxyHost").Enabled;
                    ((Button)Field("btnCancel")).PerformClick();
                    return;
                }
                ((CheckBox)Field("chkProxyEnabled")).Checked = true;
                Field("txtProxyUser").Text = "proxyuser";
                Field("txtProxyDomain").Text = "office";
                Field("txtProxyPwd").Text = "pw";
                ((CheckBox)Field("chkProxyHost")).Checked = true;
                Field("txtProxyHost").Text = "127.0.0.1";
                ((NumericUpDown)Field("numPort")).Value = 3128;
                ((Button)Field("btnOK")).PerformClick();
            };
            timer.Start();

            System.Action show = () => typeof(DorleNor.QlmBaseControl).GetMethod("ShowProxySettings", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { System.Drawing.Color.White, System.Drawing.Color.White });
            show();

            QlmLicenseLib.QlmLicense license = control.QlmLicenseObject;
            Assert.True(license.UseProxyServer);
            Assert.Equal("proxyuser", license.ProxyUser);
            Assert.Equal("office", license.ProxyDomain);
            Assert.Equal("pw", license.ProxyPassword);
            Assert.Equal("127.0.0.1", license.ProxyHost);
            Assert.Equal(3128, license.ProxyPort);
            // opened again, the dialog shows the settings set (the proxy on), the password masked
            reopened = string.Empty;
            timer.Start();
            show();
            Assert.Equal("True proxyuser 127.0.0.1:3128 pw*", reopened);
            // with a host set, its option is on and the host can be edited
            Assert.True(reopenedHostChecked);
        }
    }
}
