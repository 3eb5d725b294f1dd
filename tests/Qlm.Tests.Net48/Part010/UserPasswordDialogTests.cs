using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Part 010 (with part 012's dialog): the wizard's user name and password dialog (DorleNor.v10.QlmUserPwdFrm, the
// input of the user/password activation) hands back on OK what the person typed in; the password as a SecureString.
public class UserPasswordDialogTests
{
    [Fact]
    public void UserPasswordDialogHandsBackWhatWasTyped()
    {
        using (var dialog = new DorleNor.v10.QlmUserPwdFrm("someone"))
        {
            Control Field(string name) => (Control)typeof(DorleNor.v10.QlmUserPwdFrm)
                .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += (s, e) =>
            {
                Assert.Equal("someone", Field("textBoxUser").Text);
                Field("textBoxUser").Text = "alice";
                Field("textBoxPassword").Text = "s3cret";
                ((Button)Field("buttonOk")).PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal("alice", dialog.User);
            Assert.Equal("s3cret", IsUtils.Strings.fromSecureString(dialog.Password));
        }
        // By keys: the password, Tab, Enter gives OK (Tab went on to the header's close button, whose Enter gave Cancel).
        using (var dialog = new DorleNor.v10.QlmUserPwdFrm("someone"))
        {
            dialog.Shown += (s, e) =>
            {
                var box = (Control)typeof(DorleNor.v10.QlmUserPwdFrm).GetField("textBoxPassword", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
                box.Focus();
                box.Text = "s3cret";
                Press(dialog, Keys.Tab, Keys.Enter);
            };
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
        }
    }

    // Each key as the focused control gets it (through ProcessDialogKey); a dialog the keys leave open is closed (Cancel).
    internal static void Press(Form dialog, params Keys[] keys)
    {
        foreach (var key in keys)
        {
            Control c = dialog;
            while (c is ContainerControl cc && cc.ActiveControl != null) c = cc.ActiveControl;
            typeof(Control).GetMethod("ProcessDialogKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { key });
        }
        if (dialog.Visible) dialog.Close();
    }
}
