// Written for part 010: job 5, the Facebook sign-in's first step. The login dialog
// (QlmAuthentication.Facebook.FacebookLoginDialog) opens its browser at the OAuth login address it built for the app
// (through the Facebook SDK stand-in, whose address is a port of this machine). Under mono the WebView2 browser
// itself does not run, so the test reads the address the browser control was sent to.
using System;
using System.Reflection;
using Microsoft.Web.WebView2.WinForms;
using QlmAuthentication.Facebook;
using Xunit;

[Collection("FacebookGraphUrl")]
public class FacebookLoginDialogTests
{
    [Fact]
    public void LoginDialogOpensTheLoginAddressOfTheApp()
    {
        var dialog = new FacebookLoginDialog("app-1", "email", "http://127.0.0.1:9/callback");
        var browser = (WebView2)typeof(FacebookLoginDialog).GetField("_webView2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        Uri opened = null;
        dialog.Shown += (s, e) => { opened = browser.Source; dialog.Close(); };
        dialog.ShowDialog();

        Assert.NotNull(opened);
        Assert.Equal(dialog._loginUrl, opened);
        // the app, where the login returns to, the token in the reply, and the e-mail asked for (the sign-in compares it)
        Assert.Equal("?client_id=app-1&redirect_uri=" + Uri.EscapeDataString("http://127.0.0.1:9/callback") + "&response_type=token&display=popup&scope=email", opened.Query);
    }
}
