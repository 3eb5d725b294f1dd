using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Part 010, job 3: set the proxy settings. The wizard's proxy dialog (DorleNor.v10.QlmProxySettingsFrm2) opens on
// the settings it is given; what the person types in is what the dialog hands back on OK.
public class ProxySettingsTests
{
    [Fact]
    public void ProxyDialogHandsBackWhatWasTyped()
    {
        using (var dialog = new DorleNor.v10.QlmProxySettingsFrm2(true, "olduser", "olddomain", IsUtils.Strings.toSecureString("oldpw"), "oldhost", 8080))
        {
            Control Field(string name) => (Control)typeof(DorleNor.v10.QlmProxySettingsFrm2)
                .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            string opened = null;
            dialog.Shown += (s, e) =>
            {
                opened = ((CheckBox)Field("chkEnabled")).Checked + " " + Field("UserTextBox").Text + "@" + Field("DomainTextBox").Text + " " + Field("PasswordTextBox").Text
                    + " " + ((CheckBox)Field("chkUseProxyHost")).Checked + " " + Field("HostTextBox").Text;
                ((CheckBox)Field("chkEnabled")).Checked = true;
                Field("UserTextBox").Text = "proxyuser";
                Field("DomainTextBox").Text = "office";
                Field("PasswordTextBox").Text = "pw";
                ((CheckBox)Field("chkUseProxyHost")).Checked = true;
                Field("HostTextBox").Text = "127.0.0.1";
                ((Button)Field("btnOK")).PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal("True olduser@olddomain oldpw True oldhost", opened);
            Assert.True(dialog.ProxyEnabled);
            Assert.Equal("proxyuser", dialog.ProxyUser);
            Assert.Equal("office", dialog.ProxyDomain);
            Assert.Equal("pw", IsUtils.Strings.fromSecureString(dialog.ProxyPwd));
            Assert.True(dialog.UseProxyHost);
            Assert.Equal("127.0.0.1", dialog.ProxyHost);
        }
    }
}
