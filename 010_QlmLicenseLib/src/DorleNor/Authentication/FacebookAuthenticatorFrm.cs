/*
 * Signs a user in with Facebook through the OAuth token flow shown in a modal WebView2 window,
 * then loads the user's profile from the Graph API. AuthenticateAsync builds the dialog URL, and
 * AuthenticateViaDialog wires a LoginDialogHandler to the window's Load, NavigationStarting and
 * FormClosed events, then waits on the handler's TaskCompletionSource. On load the handler clears
 * facebook.com cookies and navigates; when a navigation reaches the redirect URI it cancels it,
 * takes access_token from the fragment and fetches the profile. The token goes into the shared
 * static Token only when a profile comes back. Logout uses that token and the cookie manager
 * captured from the last loaded window. Apart from a blank app id, failures come back as null, not
 * as exceptions.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using QlmAuthentication.Facebook;
// ReSharper disable MemberCanBePrivate.Global

namespace DorleNor.Authentication
{
    /// <summary>
    /// Kullanıcının Facebook hesabıyla giriş yapmasını sağlayan sınıf.
    /// </summary>
    public static class FacebookAuthenticatorFrm
    {
        /// <summary>
        /// Shared static state: the handler sets it after a successful profile fetch, and Logout
        /// reads and then clears it.
        /// </summary>
        static string Token
        {
            get => _token;
            set => _token = value;
        }
        static string _token = null;
        
        /// <summary>
        /// One client instance serves both the profile request and the logout request.
        /// </summary>
        private static readonly HttpClient HttpClient = new HttpClient();
        /// <summary>
        /// Overwritten by OnFormLoad each time a window's WebView2 starts; stays null if no window
        /// ever loaded.
        /// </summary>
        static Microsoft.Web.WebView2.Core.CoreWebView2CookieManager _cookieManager;
        static Form _lastAuthWindow;

        /// <summary>
        /// Upper bound on the unescaped token length; longer values are treated as no token.
        /// </summary>
        private const int AccessTokenSoftLimit = 512;

        /// <summary>
        /// Facebook yetkilendirme isteğini gönderir
        /// </summary>
        /// <param name="facebookAppId">Facebook developer hesabının id'si</param>
        /// <param name="extendedPermissions">Yetkilendirirken kullanılacak izinler. Örn: email,user_site,page_events</param>
        /// <param name="redirectUri">Giriş yapıldığında yönlendirilecek adres. Masaüstü uygulamalarında otomatik olarak "https://www.facebook.com/connect/login_success.html" alınıyor, ama burada belirtildiğinde bu değer kullanılıyor.</param>
        /// <returns></returns>
        public static async Task<FacebookResponse> AuthenticateAsync(string facebookAppId, string extendedPermissions = "email", string redirectUri = null)
        {
            // This check sits outside the try below, so a blank or whitespace-only id reaches the
            // caller as an exception, not as null.
            if (string.IsNullOrWhiteSpace(facebookAppId))
            {
                throw new ArgumentNullException(nameof(facebookAppId), "Facebook AppId boş" +
                                                                       " olamaz. Facebook developer sayfanızdan" +
                                                                       " Facebook App Id'nizi buradan " +
                                                                       "ayarlayabilirsiniz.");
            }

            try
            {
                // Only null or empty falls back to the default; a whitespace-only redirect is kept
                // as given.
                if (string.IsNullOrEmpty(redirectUri))
                {
                    redirectUri = "https://www.facebook.com/connect/login_success.html";
                }

                // Any failure, including an exception that OnFormLoad places on the result task,
                // is turned into a null response here.
                return await AuthenticateViaDialog(BuildLoginUrl(facebookAppId, extendedPermissions, redirectUri), redirectUri);
            }
            catch (TaskCanceledException)
            {
                // Kullanıcı iptal etmiş.
                return null;
            }
            catch (Exception)
            {
                // Bir hata oluştu.
                return null;
            }
        }

        private static async Task<FacebookResponse> AuthenticateViaDialog(string url, string redirectUrl)
        {
            // Holds all per-dialog state, so each sign-in gets a fresh window, WebView and result
            // source.
            LoginDialogHandler handler = new LoginDialogHandler();
            handler.ExpectedRedirectUri = redirectUrl;
            handler.StartUrl = url;
            handler.ResultSource = new TaskCompletionSource<FacebookResponse>();

            handler.AuthWindow = new System.Windows.Forms.Form
            {
                Width = 500,
                Height = 600,
                Text = "Facebook Authenticator",
                StartPosition = FormStartPosition.CenterScreen,
                ShowInTaskbar = false
            };

            handler.WebView = new Microsoft.Web.WebView2.WinForms.WebView2()
            {
                Dock = DockStyle.Fill
            };

            handler.AuthWindow.Controls.Add(handler.WebView);
            // Stays false until a redirect is seen; OnFormClosed uses it to tell a user cancel
            // from a finished flow.
            handler.IsCompleted = false;

            handler.WebView.NavigationStarting += handler.OnNavigationStarting;
            handler.AuthWindow.FormClosed += handler.OnFormClosed;
            handler.AuthWindow.Load += handler.OnFormLoad;

            // ShowDialog runs a modal loop in which the handler's async events execute, and it
            // returns once the window closes. By then the navigation handler or OnFormClosed has
            // normally resolved ResultSource, so the await below usually finishes at once.
            _ = handler.AuthWindow.ShowDialog();
            // The last window is kept so Logout can still use its cookie manager; the one before
            // it is disposed here.
            _lastAuthWindow?.Dispose();
            _lastAuthWindow = handler.AuthWindow;
            return await handler.ResultSource.Task;
        }

        /// <summary>
        /// Example: "#access_token=ab%2Bc&amp;expires_in=60" loses the '#', splits into two pairs,
        /// and the first pair's value unescapes to "ab+c" before the pattern check. A pair with an
        /// extra '=' such as "access_token=a=b" has three parts, so it is skipped and the search
        /// goes on.
        /// </summary>
        private static string ParseAccessTokenFromFragment(string fragment)
        {
            if (fragment.StartsWith("#"))
            {
                fragment = fragment.Substring(1);
            }

            // Oversized fragments are rejected before any splitting.
            if (fragment.Length > 4096)
            {
                return null;
            }

            var pairs = fragment.Split(new[] { '&' });
            for (var index = 0; index < pairs.Length; index++)
            {
                var parts = pairs[index].Split(new[] { '=' });
                if (parts.Length == 2)
                {
                    if (!string.Equals(parts[0], "access_token", StringComparison.Ordinal))
                    {
                        continue;
                    }

                    var parsedSecret = Uri.UnescapeDataString(parts[1]);
                    if (parsedSecret.Length > AccessTokenSoftLimit)
                    {
                        return null;
                    }

                    // The first access_token pair decides the result: its value if it matches the
                    // StringResources pattern, otherwise null, with no later pairs examined.
                    return Regex.IsMatch(parsedSecret, StringResources.GetString(96416)) ? parsedSecret : null;
                }
            }

            return null;
        }

        private static string BuildLoginUrl(string appId, string permissions, string redirect)
        {
            // Blank permissions are replaced by a value from StringResources.
            var actualPermissions = string.IsNullOrWhiteSpace(permissions)
                ? StringResources.GetString(96272)
                : permissions;

            // Redirect and scope are percent-escaped, while the app id is inserted into the URL as
            // given.
            var urlEncodedRedirect = Uri.EscapeDataString(redirect);
            var urlEncodedPermissions = Uri.EscapeDataString(actualPermissions);
            var url =
                $"https://facebook.com/v6.0/dialog/oauth?client_id={appId}&redirect_uri={urlEncodedRedirect}&scope={urlEncodedPermissions}&response_type=token&display=popup";

            return url;
        }

        private static async Task<FacebookResponse> GetUserInfoAsync(string accessToken)
        {
            // No request is sent for a blank token.
            if (string.IsNullOrWhiteSpace(accessToken))
            {
                return null;
            }

            FacebookResponse response1 = new FacebookResponse();
            try
            {
                var url = "https://graph.facebook.com/v6.0/me?fields=id,name,birthday,email,address,gender";

                // Create a new request to the above mentioned URL.
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                // The token travels in the Authorization header, under a scheme name taken from
                // StringResources.
                request.Headers.Authorization = new AuthenticationHeaderValue(StringResources.GetString(86806), accessToken);

                var response = await HttpClient.SendAsync(request);
                // Make sure the link presented a 200 OK response
                if (!response.IsSuccessStatusCode)
                {
                    // A non-success status yields null, so the caller does not store the token.
                    return null;
                }

                var resultContent = await response.Content.ReadAsStringAsync();
                // Malformed JSON throws here and ends in the catch below, which returns null.
                var result = JsonSerializer.Deserialize<JsonElement>(resultContent);

                response1.FullName = GetStringPropertyFromJson(result, "name");
                response1.Email = GetStringPropertyFromJson(result, "email");
                response1.Gender = GetStringPropertyFromJson(result, "gender");
                response1.Gsm = GetStringPropertyFromJson(result, "phone");
                // UserName is filled only when the email matches a StringResources pattern, and is
                // built as prefix + email + suffix from StringResources.
                if (!string.IsNullOrEmpty(response1.Email) &&
                    Regex.IsMatch(response1.Email, StringResources.GetString(84294)))
                {
                    response1.UserName = $"{StringResources.GetString(82786)}{response1.Email}{StringResources.GetString(82702)}";
                }
            }
            catch (Exception)
            {
                // Okuma hatası
                return null;
            }

            // Read or parse errors return null, so the caller never gets a partly filled profile.
            return response1;
        }

        /// <summary>
        /// A missing property yields null, so absent profile fields simply stay null.
        /// </summary>
        private static string GetStringPropertyFromJson(JsonElement element, string name)
        {
            if (element.TryGetProperty(name, out var result))
            {
                // GetString throws when the property is not a JSON string or null; the caller's
                // catch then returns null.
                return result.GetString();
            }

            return null;
        }
        
        /// <summary>
        /// Uygulamadan çıkış yapılmasını sağlayan metot
        /// </summary>
        /// <returns></returns>
        public static async Task Logout()
        {
            // The DELETE request goes out only when a token was stored by a successful sign-in;
            // its response and any error are ignored.
            if (!string.IsNullOrEmpty(Token))
            {
                try
                {
                    var url = "https://graph.facebook.com/me";
                    
                    // Create a new request to the above mentioned URL.
                    var request = new HttpRequestMessage(HttpMethod.Delete, url);
                    request.Headers.Authorization = new AuthenticationHeaderValue(StringResources.GetString(97717), Token);

                    _ = await HttpClient.SendAsync(request);
                }
                catch (Exception)
                {
                    // Skip
                }
            }
            
            // Cookies are cleared through the last window's WebView2 profile, which works because
            // AuthenticateViaDialog keeps that window undisposed.
            if (_cookieManager != null)
            {
                try
                {
                    var cookies = await _cookieManager.GetCookiesAsync("https://facebook.com");
                    foreach (var cookie in cookies)
                    {
                        _cookieManager.DeleteCookie(cookie);
                    }
                }
                catch (Exception)
                {
                    // Skip
                }
            }

            // Cleared whether or not the request or cookie removal succeeded.
            Token = null;
        }

        /// <summary>
        /// Per-dialog state and event handlers; ResultSource is resolved at most once, because
        /// every path uses the Try* methods.
        /// </summary>
        internal sealed class LoginDialogHandler
        {
            public bool IsCompleted;
            public string ExpectedRedirectUri;
            public TaskCompletionSource<FacebookResponse> ResultSource;
            public Form AuthWindow;
            public Microsoft.Web.WebView2.WinForms.WebView2 WebView;
            public string StartUrl;

            /// <summary>
            /// async void event handler: every step after the redirect check is wrapped in
            /// try/catch so no exception escapes onto the UI thread.
            /// </summary>
            internal async void OnNavigationStarting(object s, CoreWebView2NavigationStartingEventArgs args)
            {
                if (IsCompleted)
                {
                    return;
                }

                string navigationUri = args.Uri;
                if (navigationUri is null) return;
                // Prefix, case-insensitive match, so the redirect still matches with a query or
                // fragment appended. IsCompleted is set before any await, so later navigations and
                // the FormClosed handler do not resolve the result again.
                if (navigationUri.StartsWith(ExpectedRedirectUri, StringComparison.OrdinalIgnoreCase))
                {
                    IsCompleted = true;
                    args.Cancel = true;
                }
                else
                {
                    return;
                }

                try
                {
                    // Fragment checks: no fragment, or one not beginning with '#', means no token
                    // and a null result.
                    var uri = new Uri(navigationUri);
                    string qs = uri.Fragment;
                    if (string.IsNullOrEmpty(qs))
                    {
                        ResultSource.TrySetResult(null);
                        return;
                    }

                    if (!qs.StartsWith("#"))
                    {
                        ResultSource.TrySetResult(null);
                        return;
                    }

                    var token = ParseAccessTokenFromFragment(qs);
                    if (string.IsNullOrEmpty(token))
                    {
                        ResultSource.TrySetResult(null);
                        return;
                    }

                    // The window stays open during this request; it closes only in the finally
                    // block.
                    var profile = await GetUserInfoAsync(token);

                    // Only a token that produced a profile is kept, so Logout never sends a token
                    // whose profile fetch failed.
                    if (profile != null)
                    {
                        Token = token;
                        profile.AccessToken = token;
                    }

                    ResultSource.TrySetResult(profile);
                }
                catch (Exception)
                {
                    // Sorun oluştu.
                    ResultSource.TrySetResult(null);
                }
                finally
                {
                    // Closing the window ends ShowDialog in AuthenticateViaDialog; the check
                    // avoids closing a window that is already disposed.
                    if (!AuthWindow.IsDisposed)
                    {
                        AuthWindow.Close();
                    }
                }
            }

            /// <summary>
            /// A user closing the window before the redirect gives a null result, which
            /// AuthenticateAsync returns as a cancelled sign-in.
            /// </summary>
            internal void OnFormClosed(object s, FormClosedEventArgs args)
            {
                if (!IsCompleted)
                {
                    // Sonuç olmayacak
                    ResultSource.TrySetResult(null);
                }
            }

            /// <summary>
            /// async void Load handler: WebView2 must be initialized before CookieManager exists,
            /// and cookies are deleted before navigating so an earlier Facebook session is not
            /// reused.
            /// </summary>
            internal async void OnFormLoad(object s, EventArgs args)
            {
                try
                {
                    await WebView.EnsureCoreWebView2Async();

                    _cookieManager = WebView.CoreWebView2.CookieManager;
                    var cookies = await _cookieManager.GetCookiesAsync("https://facebook.com");
                    foreach (var cookie in cookies)
                    {
                        _cookieManager.DeleteCookie(cookie);
                    }

                    // Setting Source last starts the login page only after the cookie cleanup has
                    // finished.
                    WebView.Source = new Uri(StartUrl);
                }
                catch (Exception ex)
                {
                    // The exception travels through the result task to AuthenticateAsync, which
                    // returns null; the Close call then fires OnFormClosed, whose TrySetResult has
                    // no effect because the task is already faulted.
                    ResultSource.TrySetException(ex);
                    AuthWindow.Close();
                }
            }
        }
    }
}
