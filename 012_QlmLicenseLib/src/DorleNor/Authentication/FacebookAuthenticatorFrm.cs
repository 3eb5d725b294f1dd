/*
 * Runs an interactive Facebook sign-in in a modal WinForms dialog that hosts WebView2, and turns
 * the token from the redirect into a profile response. AuthenticateAsync builds the dialog URL and
 * passes it to ShowLoginDialogAsync. That method wires a LoginSession to the form and WebView
 * events, then blocks in ShowDialog. OnFormShown starts WebView2, clears cookies and navigates.
 * OnNavigationStarting catches the redirect, reads the token from the URL fragment, fetches the
 * profile over HTTP and completes the session's task. Static token, cookie-manager and form state
 * persists between calls so Logout can later revoke the token and clear cookies, and failures
 * after the argument check come back as null.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using QlmAuthentication.Facebook;

namespace DorleNor.Authentication
{
    /// <summary>
    /// Displays the Facebook OAuth dialog inside a <see cref="WebView2"/> control and extracts
    /// the access token when the user completes sign-in.
    /// </summary>
    public static class FacebookAuthenticatorFrm
    {
        /// <summary>
        /// Set only in OnNavigationStarting after a profile fetch succeeds, and cleared by Logout.
        /// </summary>
        private static string currentAccessToken;
        /// <summary>
        /// Taken from the most recently initialized WebView in OnFormShown; Logout uses it to
        /// delete cookies.
        /// </summary>
        private static CoreWebView2CookieManager cookieManager;
        private static Form lastLoginForm;

        /// <summary>Access token of the last successful sign-in.</summary>
        private static string CurrentAccessToken
        {
            get { return currentAccessToken; }
            set { currentAccessToken = value; }
        }

        /// <summary>
        /// One client is shared by the profile fetch and Logout for every sign-in.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Opens the Facebook sign-in dialog, initializes the WebView2 runtime, and returns the
        /// user's session when sign-in succeeds.
        /// </summary>
        public static async Task<FacebookResponse> AuthenticateAsync(string facebookAppId,
            string extendedPermissions = "email", string redirectUri = null)
        {
            // This check sits outside the try, so a blank app id throws to the caller instead of
            // producing null.
            if (String.IsNullOrWhiteSpace(facebookAppId))
                throw new ArgumentException(StringTable.Resolve(49524), StringTable.Resolve(49393));

            try
            {
                if (String.IsNullOrEmpty(redirectUri))
                    redirectUri = StringTable.Resolve(49379);

                // The catch clauses below also receive exceptions that OnFormShown stores with
                // TrySetException, so WebView2 start-up failures come back as null.
                return await ShowLoginDialogAsync(BuildLoginUrl(facebookAppId, extendedPermissions, redirectUri), redirectUri);
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The accessToken parameter receives the login URL from BuildLoginUrl; OnFormShown later
        /// navigates to it.
        /// </summary>
        private static async Task<FacebookResponse> ShowLoginDialogAsync(string accessToken, string redirectUri)
        {
            LoginSession session = new LoginSession();
            session.RedirectUri = redirectUri;
            session.AccessToken = accessToken;
            session.CompletionSource = new TaskCompletionSource<FacebookResponse>();

            Form form = new Form();
            form.Height = 500;
            form.Width = 600;
            form.Text = StringTable.Resolve(50016);
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ShowInTaskbar = false;
            session.LoginForm = form;

            WebView2 webView = new WebView2();
            webView.Dock = DockStyle.Fill;
            session.WebView = webView;

            session.LoginForm.Controls.Add(session.WebView);
            session.IsCompleted = false;
            // Handlers are attached before ShowDialog. ShowDialog blocks until the form closes,
            // and the redirect handler or the close handler settles the task during that time.
            session.WebView.NavigationStarting += session.OnNavigationStarting;
            session.LoginForm.FormClosed += session.OnFormClosed;
            session.LoginForm.Shown += session.OnFormShown;
            session.LoginForm.ShowDialog();
            // The last form is kept so Logout can still use its cookie manager; the one before it
            // is disposed here.
            if (lastLoginForm != null)
                lastLoginForm.Dispose();
            lastLoginForm = session.LoginForm;

            // When the form closes before a redirect, OnFormClosed has already set null. After a
            // redirect, this waits for OnNavigationStarting to finish its profile fetch.
            return await session.CompletionSource.Task;
        }

        /// <summary>
        /// Returns the token only for the first pair whose name matches the resolved key. A match
        /// that is longer than 512 characters or fails the pattern returns null; the search does
        /// not continue to later pairs.
        /// </summary>
        private static string ExtractAccessToken(string fragment)
        {
            if (fragment.StartsWith(StringTable.Resolve(52847)))
                fragment = fragment.Substring(1);

            // Fragments longer than 4096 characters are rejected before any splitting.
            if (fragment.Length > 4096)
                return null;

            string[] pairs = fragment.Split('&', StringSplitOptions.None);

            for (int index = 0; index < pairs.Length; index++)
            {
                string[] pair = pairs[index].Split('=', StringSplitOptions.None);
                // Pieces that do not split into exactly a name and a value are skipped, for
                // example "a=b=c" gives three parts and "flag" gives one.
                if (pair.Length != 2)
                    continue;
                if (pair[0] != StringTable.Resolve(52924))
                    continue;

                string token = Uri.UnescapeDataString(pair[1]);
                if (token.Length > 512 || !Regex.IsMatch(token, StringTable.Resolve(52911)))
                    return null;
                return token;
            }
            return null;
        }

        private static string BuildLoginUrl(string appId, string permissions, string redirectUri)
        {
            // A null or blank permissions string falls back to a fixed default scope, so the URL
            // always carries a scope.
            string scope = String.IsNullOrWhiteSpace(permissions) ? StringTable.Resolve(51470) : permissions;
            // The redirect URI and scope are percent-escaped, while appId is inserted as given.
            return StringTable.Resolve(49941)
                + StringTable.Resolve(49482)
                + appId
                + StringTable.Resolve(49651)
                + Uri.EscapeDataString(redirectUri)
                + StringTable.Resolve(51710)
                + StringTable.Resolve(49949)
                + Uri.EscapeDataString(scope)
                + StringTable.Resolve(51577);
        }

        /// <summary>
        /// Builds the profile from a single authorized GET; any of the four properties that is
        /// missing stays null.
        /// </summary>
        private static async Task<FacebookResponse> FetchResponseAsync(string accessToken)
        {
            if (String.IsNullOrWhiteSpace(accessToken))
                return null;

            FacebookResponse response = new FacebookResponse();

            // A failed request or a network or parse failure returns null rather than a response
            // with unset fields.
            try
            {
                string url = StringTable.Resolve(49848);
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Authorization = new AuthenticationHeaderValue(StringTable.Resolve(49884), accessToken);

                HttpResponseMessage httpResponse = await httpClient.SendAsync(request);
                // A non-success status returns null rather than a partly filled response.
                if (httpResponse.IsSuccessStatusCode)
                {
                    string json = await httpResponse.Content.ReadAsStringAsync();

                    JsonElement root = JsonSerializer.Deserialize<JsonElement>(json);
                    response.EmailAddress = GetStringProperty(root, StringTable.Resolve(56632));
                    response.FirstName = GetStringProperty(root, StringTable.Resolve(56596));
                    response.LastName = GetStringProperty(root, StringTable.Resolve(49859));
                    response.username = GetStringProperty(root, StringTable.Resolve(49877));

                    if (!String.IsNullOrEmpty(response.error) && Regex.IsMatch(response.error, StringTable.Resolve(56590)))
                        response.message = String.Concat(StringTable.Resolve(57144), response.error, StringTable.Resolve(56034));
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }

            return response;
        }

        private static string GetStringProperty(JsonElement element, string name)
        {
            JsonElement property;
            // GetString throws when the property is not a JSON string. The catch in
            // FetchResponseAsync then returns null.
            if (element.TryGetProperty(name, out property))
                return property.GetString();

            // A missing property gives null instead of throwing.
            return null;
        }

        /// <summary>
        /// Each step runs independently: a failed revoke request does not stop cookie deletion, and
        /// the token is cleared in every case.
        /// </summary>
        public static async Task Logout()
        {
            if (!String.IsNullOrEmpty(CurrentAccessToken))
            {
                try
                {
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Delete, StringTable.Resolve(50064));
                    request.Headers.Authorization = new AuthenticationHeaderValue(StringTable.Resolve(49702), CurrentAccessToken);
                    // The response is not inspected, and errors are swallowed.
                    await httpClient.SendAsync(request);
                }
                catch (Exception)
                {
                }
            }

            // Null until a login dialog has initialized WebView2 at least once.
            if (cookieManager != null)
            {
                try
                {
                    List<CoreWebView2Cookie> cookies = await cookieManager.GetCookiesAsync(StringTable.Resolve(49745));
                    foreach (CoreWebView2Cookie cookie in cookies)
                        cookieManager.DeleteCookie(cookie);
                }
                catch (Exception)
                {
                }
            }

            CurrentAccessToken = null;
        }

        /// <summary>
        /// Holds the state of one dialog, shared by its three event handlers, and links the form's
        /// events to the task that ShowLoginDialogAsync awaits.
        /// </summary>
        internal sealed class LoginSession
        {
            public bool IsCompleted;
            public string RedirectUri;
            public TaskCompletionSource<FacebookResponse> CompletionSource;
            public Form LoginForm;
            public WebView2 WebView;
            public string AccessToken;

            internal async void OnNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
            {
                // Only the first matching redirect is handled; any later navigations pass through
                // untouched.
                if (IsCompleted)
                    return;

                string url = e.Uri;
                // Redirect detection is a case-insensitive prefix match on the configured redirect
                // URI.
                if (url == null || !url.StartsWith(RedirectUri, StringComparison.OrdinalIgnoreCase))
                    return;

                // These are set before the first await, so later navigations are ignored and
                // OnFormClosed does not overwrite the result. Cancelling keeps the WebView from
                // loading the redirect target.
                IsCompleted = true;
                e.Cancel = true;

                try
                {
                    try
                    {
                        string fragment = new Uri(url).Fragment;
                        // A fragment without the expected marker means no token was returned, so
                        // the result is null.
                        if (String.IsNullOrEmpty(fragment) || !fragment.Contains(StringTable.Resolve(51484)))
                        {
                            CompletionSource.TrySetResult(null);
                            return;
                        }

                        // Despite its name, this variable holds the extracted token that is passed
                        // to the profile request.
                        string pendingUrl = ExtractAccessToken(fragment);
                        if (String.IsNullOrEmpty(pendingUrl))
                        {
                            CompletionSource.TrySetResult(null);
                            return;
                        }

                        FacebookResponse response = await FetchResponseAsync(pendingUrl);
                        if (response != null)
                        {
                            // FetchResponseAsync returns null for a blank token and after a failed
                            // request, so the token is stored only with a read profile.
                            CurrentAccessToken = pendingUrl;
                            response.access_token = pendingUrl;
                        }
                        // TrySetResult is used because OnFormClosed or OnFormShown may already
                        // have settled the task.
                        CompletionSource.TrySetResult(response);
                    }
                    catch (Exception)
                    {
                        CompletionSource.TrySetResult(null);
                    }
                }
                finally
                {
                    // The form is closed in every case, which ends ShowDialog in
                    // ShowLoginDialogAsync.
                    if (!LoginForm.IsDisposed)
                        LoginForm.Close();
                }
            }

            internal void OnFormClosed(object sender, FormClosedEventArgs e)
            {
                // Closing the window before a redirect is handled completes the sign-in with null.
                if (!IsCompleted)
                    CompletionSource.TrySetResult(null);
            }

            internal async void OnFormShown(object sender, EventArgs e)
            {
                try
                {
                    // Other CoreWebView2 members are used only after this initialization
                    // completes.
                    await WebView.EnsureCoreWebView2Async(null, null);

                    cookieManager = WebView.CoreWebView2.CookieManager;
                    // Cookies stored for the resolved address are deleted before navigating, so
                    // the dialog does not reuse an earlier session held in that profile.
                    List<CoreWebView2Cookie> cookies = await cookieManager.GetCookiesAsync(StringTable.Resolve(52025));
                    foreach (CoreWebView2Cookie cookie in cookies)
                        cookieManager.DeleteCookie(cookie);

                    WebView.Source = new Uri(AccessToken);
                }
                catch (Exception ex)
                {
                    // The exception reaches the await in ShowLoginDialogAsync and becomes null in
                    // AuthenticateAsync. Because the result is already set, the later OnFormClosed
                    // call changes nothing.
                    CompletionSource.TrySetException(ex);
                    LoginForm.Close();
                }
            }
        }
    }
}
