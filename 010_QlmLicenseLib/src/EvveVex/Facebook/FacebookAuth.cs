/*
 * Runs Facebook sign-in and sign-out for a Windows Forms app. Authenticate shows a modal login
 * dialog and passes its OAuth result to HandleOAuthResult. On success, HandleOAuthResult stores
 * the token in the shared static accessToken and loads the user's id, email, names and picture
 * link from the Graph API, and Authenticate then copies the token onto the response. Logout
 * creates a new WebView2 and ends the WinINet browser session. With a token it navigates to the
 * logout address, and the NavigationCompleted handler clears web storage and disposes that view.
 */
using System;
using Facebook;
using Newtonsoft.Json;
using EvveVex.Facebook;
using QlmAuthentication.Facebook;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using System.Runtime.InteropServices;
using Microsoft.Web.WebView2.Core;
namespace EvveVex.Facebook
{
    public static class FacebookAuth
    {
        /// <summary>
        /// Written by HandleOAuthResult after a successful sign-in; Logout leaves it unchanged.
        /// </summary>
        public static string accessToken;

        [DllImport("wininet.dll", SetLastError = true)]
        private static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        private const int INTERNET_OPTION_END_BROWSER_SESSION = 42;

        /// <summary>
        /// Holds the view from the latest Logout call; with a null token that view is disposed at
        /// once.
        /// </summary>
        private static WebView2 webView;

        public static async Task<FacebookResponse> GetUserDetails(string accessToken)
        {
            // On a FacebookApiException the caller gets null.
            FacebookResponse fr = new FacebookResponse();
            try
            {
                // Requests only the four fields copied below, and the Get call blocks until the
                // Graph response arrives.
                dynamic res = new FacebookClient(accessToken).Get("me?fields=id,email,first_name,last_name");
                fr.UserId = res.id;
                fr.Email = res.email;
                fr.FirstName = res["first_name"];
                fr.LastName = res["last_name"];
                // The picture link is built from the id rather than requested as a field.
                fr.profilePicUrl = $"https://graph.facebook.com/{res.id}/picture";
            }
            catch (FacebookApiException)
            {
                return null;
            }

            return fr;
        }

        public static async void Logout(string accessToken)
        {
            // Initialize WebView2
            webView = new WebView2();
            await webView.EnsureCoreWebView2Async(null);

            // A zero handle applies the option to the whole process rather than to one connection
            // handle.
            InternetSetOption(IntPtr.Zero, INTERNET_OPTION_END_BROWSER_SESSION, IntPtr.Zero, 0);

            if (accessToken != null)
            {
                // Navigate to the logout URI after ending the browser session
                Uri logoutUri = new FacebookClient(accessToken).GetLogoutUrl($"https://www.facebook.com/logout.php?access_token={accessToken}");
                webView.Source = new Uri(logoutUri.ToString());

                // Disposal is left to this handler, which removes itself, so it runs once for this
                // view.
                webView.NavigationCompleted += WebView_NavigationCompleted;
            }
            else
            {
                webView.Dispose();
            }
        }

        private static async void WebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            // The scripts run on the view that raised the event, not the static field, which a
            // later Logout call may already have replaced; that view is disposed afterwards.
            var view = (WebView2)sender;
            view.NavigationCompleted -= WebView_NavigationCompleted;
            // The scripts are skipped if the browser core has not been created.
            if (view.CoreWebView2 != null)
            {
                string script = "await navigator.cookieStore.get('c_user');";
                await view.CoreWebView2.ExecuteScriptAsync(script);
                await view.CoreWebView2.ExecuteScriptAsync("localStorage.clear(); sessionStorage.clear();");
            }
            view.Dispose();
        }


        public static async Task<FacebookResponse> Authenticate(string facebookAppId, string extendedPermissions, string facebookOAuthRedirectUri)
        {
            // The using block keeps the dialog alive until its OAuth result and token have been
            // read below.
            using (var facebookLoginDialog = new FacebookLoginDialog(facebookAppId, extendedPermissions, facebookOAuthRedirectUri))
            {
                // The dialog's result code is not checked; only FacebookOAuthResult decides the
                // outcome.
                facebookLoginDialog.ShowDialog();

                FacebookResponse fBResp = await HandleOAuthResult(facebookLoginDialog.FacebookOAuthResult);

                if (fBResp != null)
                {
                    // A null response covers a missing or failed result and a Graph error, so the
                    // token is attached only to a filled response.
                    fBResp.AccessToken = facebookLoginDialog.FacebookOAuthResult.AccessToken;
                }

                return fBResp;
            }
        }

        private static async Task<FacebookResponse> HandleOAuthResult(FacebookOAuthResult result)
        {
            // Covers a dialog that closed without setting any OAuth result.
            if (result == null)
            {
                return null;
            }

            if (result.IsSuccess)
            {
                FacebookAuth.accessToken = result.AccessToken;
                return await GetUserDetails(FacebookAuth.accessToken);
            }

            return null;
        }
    }
}
