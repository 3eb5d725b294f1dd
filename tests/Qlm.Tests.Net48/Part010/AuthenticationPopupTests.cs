using System.Reflection;
using System.Windows.Forms;
using DorleNor;
using DorleNor.v10;
using QlmLicenseLib;
using Xunit;

// Part 010: the sign-in popup (DorleNor.v10.QlmAuthenticationFrm, 012's copy). Its basic path ("enter the activation
// code later") lets the wizard check the e-mail address and the computer ID on this machine: it closes with OK and the
// user verified when they pass, with Cancel and the user not verified when they do not.
public class AuthenticationPopupTests
{
    private static QlmAuthenticationFrm ClickBasicSignIn(string email)
    {
        var wizard = new QlmWizardControl { AuthenticationOptions = EAuthenticationOptions.BasicAuthentication };
        var dialog = new QlmAuthenticationFrm(wizard, new QlmLicense(), "http://127.0.0.1:9/api/v1/QlmApi", email, "PC-ONE");
        var button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnIdentifyLater", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        dialog.Shown += (s, e) => button.PerformClick();
        dialog.ShowDialog();
        return dialog;
    }

    [Fact]
    public void BasicSignInVerifiesAWellFormedAddress()
    {
        QlmAuthenticationFrm dialog = ClickBasicSignIn("user@example.com");
        Assert.Equal(DialogResult.OK, dialog.DialogResult);
        Assert.True(dialog.Verified);
        Assert.Equal(EAuthProvider.QlmBasicAuthentication, dialog.AuthProvider);
    }

    [Fact]
    public void BasicSignInRefusesAMalformedAddress()
    {
        QlmAuthenticationFrm dialog = ClickBasicSignIn("not an address");
        Assert.Equal(DialogResult.Cancel, dialog.DialogResult);
        Assert.False(dialog.Verified);
        Assert.Equal(EAuthProvider.None, dialog.AuthProvider);
    }
}
