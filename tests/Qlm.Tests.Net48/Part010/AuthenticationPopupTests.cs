using System.Reflection;
using System.Windows.Forms;
using DorleNor;
using DorleNor.v10;
using QlmLicenseLib;
using Xunit;

// Part 010: the sign-in popup (DorleNor.v10.QlmAuthenticationFrm, 012's copy). Its basic path ("enter the activation
// code later") lets the wizard check the e-mail address and the computer ID on this machine: it closes with OK and the
// user verified when they pass, with Cancel and the user not verified when they do not.
[Collection("FacebookGraphUrl")]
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
        // an address inside other text is no address (the library's check it called matched any part shaped like one)
        Assert.False(ClickBasicSignIn("Ann Lee <ann@example.org>").Verified);
    }

    // The Facebook sign-in (the login dialog's callback handed a token, as WebView2 does not run under mono) for the
    // popup's own e-mail, on a listener of the test that answers both the Graph user lookup and, as the licence server,
    // the authorization-code request with the code under the element the library reads (authorizationCode): the popup
    // hands that code on. It read the code from the licence info's computer key, which the reply does not set, so the
    // code was always empty (010's copy of the popup reads AuthorizationCode). Then the vendor's sign-in: the code typed
    // into the code dialog, Tab, Enter give OK and the popup hands it on (Tab went to Cancel, shown right of OK).
    [Fact]
    public void FacebookSignInHandsOnTheAuthorizationCodeTheServerSends()
    {
        var bodies = new System.Collections.Concurrent.ConcurrentQueue<string>();
        string graphEmail = "ann@example.org";
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        var server = WizardTests.LicenceServerOfTheTest(path => path.StartsWith("/me")
            ? "{\"id\":\"1001\",\"email\":\"" + graphEmail + "\"}"
            : path.EndsWith("/token") ? "{\"id_token\":\"h.eyJlbWFpbCI6ImlhbkBleGFtcGxlLm9yZyJ9.s\"}" // Google's: ian@example.org
            : "<ZenvoTor><result>Signed in.</result><authorizationCode>654321</authorizationCode></ZenvoTor>", null, out string url, bodies);
        var license = new QlmLicense();
        object utils = typeof(QlmLicense).GetProperty("WebServiceUtils", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(license);
        utils.GetType().GetProperty("EncryptArgs").SetValue(utils, false);
        var dialog = new QlmAuthenticationFrm(new QlmWizardControl(), license, url, "ann@example.org", "PC-ONE") { FacebookAppId = "app-1" };
        var button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnFacebook", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        var timer = new Timer { Interval = 100 };
        int ticks = 0;
        timer.Tick += (s, e) =>
        {
            bool late = ++ticks > 100;
            foreach (Form login in System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<Form>(Application.OpenForms)))
            {
                if (late)
                    login.Close(); // a message box or a popup left open
                else if (login.GetType().Name == "MessageBoxForm")
                    ticks = 100; // a message box shown: the next tick closes it and the popup
                if (login.GetType().Name == "QlmAuthorizationCodeFrm" && login.Visible)
                {
                    var box = System.Linq.Enumerable.Single(System.Linq.Enumerable.OfType<TextBox>(login.Controls));
                    box.Focus();
                    box.Text = "123456";
                    UserPasswordDialogTests.Press(login, Keys.Tab, Keys.Enter);
                }
                if (!login.Visible || !(login is QlmAuthentication.Facebook.FacebookLoginDialog))
                    continue;
                new Facebook.FacebookClient().TryParseOAuthCallbackUrl(new System.Uri("http://127.0.0.1:9/callback#access_token=token-7"), out Facebook.FacebookOAuthResult result);
                ((QlmAuthentication.Facebook.FacebookLoginDialog)login).FacebookOAuthResult = result;
                login.Close();
            }
        };
        System.EventHandler click = (s, e) => dialog.BeginInvoke(new System.Action(button.PerformClick));
        dialog.Shown += click;
        timer.Start();
        // the login dialog's browser (WebView2) paints through Windows' BeginPaint, which mono lacks: unhandled, its
        // error closes every form in a modal loop
        System.Threading.ThreadExceptionEventHandler painted = (s, e) => { };
        Application.ThreadException += painted;
        try
        {
            System.Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", url.Replace("api/v1/QlmApi", string.Empty));
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal(EAuthProvider.Facebook, dialog.AuthProvider);
            Assert.Equal("654321", dialog.AuthorizationCode);
            Assert.Contains(bodies, body => body.Contains("token-7")); // the sign-in's token goes with the request
            dialog = new QlmAuthenticationFrm(new QlmWizardControl { AuthenticationOptions = EAuthenticationOptions.QlmAuthentication }, license, url, "ann@example.org", "PC-ONE");
            button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnManual", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += click;
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            Assert.Equal("123456", dialog.AuthorizationCode);
            Assert.Equal(new object[] { true, EAuthProvider.Qlm }, new object[] { dialog.Verified, dialog.AuthProvider });
            // signed in to Facebook as another user than the popup's (the Graph gives ann's address): not verified
            dialog = new QlmAuthenticationFrm(new QlmWizardControl(), license, url, "bob@example.org", "PC-ONE") { FacebookAppId = "app-1" };
            button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnFacebook", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += click;
            Assert.NotEqual(DialogResult.OK, dialog.ShowDialog());
            Assert.False(dialog.Verified);
            // Under Turkish rules the popup's address but for case is the signed-in one (I is no capital of i there)
            graphEmail = "ian@example.org";
            ticks = 0;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            dialog = new QlmAuthenticationFrm(new QlmWizardControl(), license, url, "Ian@example.org", "PC-ONE") { FacebookAppId = "app-1" };
            button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnFacebook", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += click;
            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            // The same user through Azure, its sign-in in MSAL's cache (beside the library), is verified alike
            string ids = "\"home_account_id\":\"u1.t1\",\"environment\":\"login.microsoftonline.com\",\"client_id\":\"c1\",\"realm\":\"t1\"";
            long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
            System.IO.File.WriteAllBytes(typeof(QlmLicense).Assembly.Location + ".cache", System.Security.Cryptography.ProtectedData.Protect(System.Text.Encoding.UTF8.GetBytes(
                "{\"Account\":{\"a\":{" + ids + ",\"local_account_id\":\"u1\",\"username\":\"ian@example.org\",\"authority_type\":\"MSSTS\"}},\"AccessToken\":{\"a\":{" + ids + ",\"secret\":\"az-8\",\"credential_type\":\"AccessToken\",\"target\":\"User.Read\",\"cached_at\":\"" + (end - 3600) + "\",\"expires_on\":\"" + end + "\",\"extended_expires_on\":\"" + end + "\"}},"
                + "\"RefreshToken\":{\"a\":{" + ids + ",\"secret\":\"r\",\"credential_type\":\"RefreshToken\"}}}"), null, 0));
            ticks = 0;
            dialog = new QlmAuthenticationFrm(new QlmWizardControl(), license, url, "Ian@example.org", "PC-ONE") { AzureClientID = "c1", AzureTenant = "t1" };
            button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnAzure", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += click;
            Assert.Equal(new object[] { DialogResult.OK, EAuthProvider.Microsoft }, new object[] { dialog.ShowDialog(), dialog.AuthProvider });
            // And through Google (its browser a shell that answers the popup's loopback address with a code and
            // the state; this listener gives the token)
            QlmAuthentication.Google.GoogleAuth.TokenEndpoint = url + "/token";
            ticks = 0;
            dialog = new QlmAuthenticationFrm(new QlmWizardControl(), license, url, "Ian@example.org", "PC-ONE") { GoogleClientID = "g1", GoogleAuthorizationEndpoint = "/bin/bash\" \"-c\" \"p=${0#*127.0.0.1%3A}; exec 3<>/dev/tcp/127.0.0.1/${p%%%2F*}; printf 'GET /?code=c1&state=%s HTTP/1.0\\r\\n\\r\\n' ${0##*state=} >&3; cat <&3 >/dev/null\" \"" };
            button = (QlmButton)typeof(QlmAuthenticationFrm).GetField("btnGoogle", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            dialog.Shown += click;
            Assert.Equal(new object[] { DialogResult.OK, EAuthProvider.Google, "654321" }, new object[] { dialog.ShowDialog(), dialog.AuthProvider, dialog.AuthorizationCode });
        }
        finally
        {
            System.IO.File.Delete(typeof(QlmLicense).Assembly.Location + ".cache");
            System.Globalization.CultureInfo.CurrentCulture = culture;
            timer.Dispose();
            Application.ThreadException -= painted;
            System.Environment.SetEnvironmentVariable("FACEBOOK_GRAPH_URL", null);
            server.Stop();
        }
    }
}
