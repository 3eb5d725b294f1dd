/*
 * Signs a user in through MSAL as a public client and reads their profile from Microsoft Graph
 * with the resulting bearer token. InitializeAuth must run first: it builds the shared static
 * client and attaches its token cache, which Authenticate and Logout both rely on. Authenticate
 * tries a cached silent token before falling back to an interactive account picker. Both
 * Authenticate and GetUserDetails fetch Graph through GetHttpContentWithToken. Most failures come
 * back as null, false or error text rather than exceptions.
 */
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Identity.Client;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using QlmAuthentication;
using QlmAuthentication.Azure;
using QlmLicenseLib;

namespace QlmAuthentication.Azure
{
    public class AzureAuth
    {
        string azureClientId;
        string azureTenant;
        internal string graphApiEndpoint = "https://graph.microsoft.com/v1.0/me";
        /// <summary>
        /// Static, so every instance shares one client, and a later InitializeAuth replaces it for
        /// all of them; until then it is null and any sign-in or logout call throws.
        /// </summary>
        static IPublicClientApplication PCA = null;
        /// <summary>
        /// user.read is the scope that lets the token read the signed-in user's Graph profile.
        /// </summary>
        private string[] scopes = { "user.read" };
        public string AzureClientId
        {
            get { return azureClientId; }
            set { azureClientId = value; }
        }
        public string AzureTenant
        {
            get { return azureTenant; }
            set { azureTenant = value; }
        }
        public string AzureGraphAPIEndpoint
        {
            get { return graphApiEndpoint; }
            set { graphApiEndpoint = value; }
        }
        public AzureAuth()
        {

        }
        /// <summary>
        /// Only stores the identifiers; InitializeAuth must still be called to build the client.
        /// </summary>
        public AzureAuth(string azureClientId, string azureTenant)
        {
            AzureClientId = azureClientId;
            this.azureTenant = azureTenant;
        }
        public async Task<AzureResponse> Authenticate()
        {
            AzureResponse res = new AzureResponse();
            // With no cached account, firstAccount is null, so the silent attempt throws
            // MsalUiRequiredException and control moves to the interactive path.
            IEnumerable<IAccount> accounts = await PCA.GetAccountsAsync();
            IAccount firstAccount = accounts.FirstOrDefault();

            AuthenticationResult authResult = null;

            try
            {
                // Try silent login if user already logged in before
                authResult = await
                    PCA.AcquireTokenSilent(scopes, firstAccount)
                       .ExecuteAsync();
            }
            catch (MsalUiRequiredException ex)
            {
                // A MsalUiRequiredException happened on AcquireTokenSilentAsync. This indicates you need to call AcquireTokenAsync to acquire a token
                try
                {
                    // Prompt.SelectAccount shows the account chooser even when a cached account is
                    // passed as a hint; the hint is null when none is cached.
                    authResult = await

                        PCA.AcquireTokenInteractive(scopes)
                           .WithAccount(accounts.FirstOrDefault())
                           .WithPrompt(Prompt.SelectAccount)
                           .ExecuteAsync();
                }
                catch (MsalException msalex)
                {
                    // An interactive failure, including the user cancelling, yields null, so
                    // callers must check for null.
                    return null;
                }
            }
            catch (Exception)
            {
                // Any other silent-login error also returns null, without trying the interactive
                // path.
                return null;
            }

            // If user is logged in
            if (authResult != null)
            {
                string content = await GetHttpContentWithToken(this.graphApiEndpoint, authResult.AccessToken);
                // If authResult is null, the empty response created above is returned.
                res.UserName = authResult.Account.Username;
                res.Environment = authResult.Account.Environment;
                res.AccessToken = authResult.AccessToken;
            }
            return res;
        }
        public async Task<AzureResponse> GetUserDetails(string accessToken)
        {
            AzureResponse res = new AzureResponse();
            // Blocks on the task inside the try so that its failures are caught and shown.
            Task<string> contentTask = GetHttpContentWithToken(this.graphApiEndpoint, accessToken);
            try
            {
                string content = contentTask.Result;
                // If the fetch failed, content holds exception text, so parsing throws and the
                // message is shown; a missing key makes ToString throw, which is caught the same
                // way.
                JObject user = JsonConvert.DeserializeObject<JObject>(content);

                res.UserName = user[AzureConstants.DisplayName].ToString();
                res.UserName = user[AzureConstants.MailAdrs].ToString();
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowErrorMessage(ex.Message);
            }
            return res;
        }
        public void InitializeAuth()
        {
            //Defining Authentication Configuration
            PCA = PublicClientApplicationBuilder.Create(this.azureClientId)
                .WithRedirectUri(AzureConstants.RedirectUrl)
                .WithAuthority(AzureCloudInstance.AzurePublic, this.azureTenant, true)
                .Build();

            // Hands the user token cache to TokenCacheHelper for serialization.
            TokenCacheHelper.EnableSerialization(PCA.UserTokenCache);
        }
        public async Task<string> GetHttpContentWithToken(string url, string token)
        {
            var httpClient = new HttpClient();
            HttpResponseMessage response = null;
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Authorization = new AuthenticationHeaderValue(AzureConstants.Authorization, token);
                response = httpClient.SendAsync(request).GetAwaiter().GetResult();
                var content = await response.Content.ReadAsStringAsync();
                return content;
            }
            catch (Exception ex)
            {
                // On failure this returns the exception text instead of the body, so callers
                // cannot tell an error from content by type.
                return ex.ToString();
            }
            finally
            {
                // Runs on every path, including the early return, so the response and client are
                // always disposed.
                response?.Dispose();
                httpClient.Dispose();
            }
        }
        public async Task<bool> Logout()
        {
            IEnumerable<IAccount> accounts = await PCA.GetAccountsAsync();
            // With no cached accounts there is nothing to sign out, so this counts as success.
            if (!accounts.Any())
            {
                return true;
            }
            try
            {
                // Only the first cached account is removed.
                await PCA.RemoveAsync(accounts.FirstOrDefault());
                return true;
            }
            catch (MsalException ex)
            {
                return false;
            }
        }
    }
}
