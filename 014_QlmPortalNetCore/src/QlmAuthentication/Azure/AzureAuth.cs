/*
 * Signs a user in to Microsoft Entra ID through MSAL and calls Microsoft Graph with the resulting
 * bearer token. One static public client application, built by InitializeAuth, is shared by every
 * instance, so InitializeAuth must run before Authenticate or Logout. Authenticate tries the token
 * cache silently and falls back to an interactive account picker. GetUserDetails reads the user's
 * principal name from Graph, and Logout removes the first cached account.
 */
using Microsoft.Identity.Client;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace QlmAuthentication.Azure
{
    /// <summary>
    /// Microsoft Entra ID provider that uses Microsoft identity platform, https://learn.microsoft.com/en-us/entra/identity/.
    /// </summary>
    public class AzureAuth
    {
        /// <summary>
        /// Static, so each InitializeAuth call replaces the client used by all instances, including
        /// those built with another client id or tenant.
        /// </summary>
        private static IPublicClientApplication clientApp;
        internal string GraphApiEndpoint;
        private readonly string[] ScopesRead;
        public string AzureClientId { get; set; }
        public string AzureTenant { get; set; }

        public string AzureGraphAPIEndpoint
        {
            get { return GraphApiEndpoint; }
            set { GraphApiEndpoint = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public AzureAuth()
        {
            GraphApiEndpoint = "https://graph.microsoft.com/v1.0";
            ScopesRead = new[] { "user.read" };
        }

        /// <summary>
        /// Creates the provider for the given client id and tenant and initializes authentication.
        /// </summary>
        public AzureAuth(string azureClientId, string azureTenant)
        {
            GraphApiEndpoint = "https://graph.microsoft.com/v1.0";
            ScopesRead = new[] { "user.read" };
            AzureClientId = azureClientId;
            AzureTenant = azureTenant;
            // Builds the shared client at once. The default constructor leaves this to a later
            // InitializeAuth call, made after the id and tenant are set.
            InitializeAuth();
        }

        public async Task<AzureResponse> Authenticate()
        {
            var azureblank = new AzureResponse();

            IPublicClientApplication AppApplication = clientApp;
            AuthenticationResult result = null;

            // Reading accounts sits outside the try, so a failure here reaches the caller instead
            // of producing null.
            var accounts = await AppApplication.GetAccountsAsync();
            IAccount firstAccount = accounts.FirstOrDefault();

            try
            {
                // With an empty cache, firstAccount is null and the silent call throws
                // MsalUiRequiredException, which leads to the interactive prompt.
                result = await AppApplication.AcquireTokenSilent(ScopesRead, firstAccount).ExecuteAsync();
            }
            catch (MsalUiRequiredException)
            {
                // A MsalUiRequiredException happened on AcquireTokenSilent.
                // This indicates you need to call AcquireTokenInteractive to acquire a token
                try
                {
                    result = await AppApplication.AcquireTokenInteractive(ScopesRead).WithAccount(accounts.FirstOrDefault())
                                      .WithPrompt(Prompt.SelectAccount)
                                      .ExecuteAsync();
                }
                catch (MsalException)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any other failure of the silent attempt also returns null, so callers must check
                // for null as well as for an empty response.
                return null;
            }

            if (result != null)
            {
                var uriResponse = await GetHttpContentWithToken(AzureGraphAPIEndpoint, result.AccessToken);

                azureblank.AccessToken = result.AccessToken;
                azureblank.Username = result.Account.Username;
                azureblank.Environment = result.Account.Environment;

                return azureblank;
            }
            else
                return azureblank;
        }

        public async Task<AzureResponse> GetUserDetails(string accessToken)
        {
            var userDetails = new AzureResponse();
            string uri = GraphApiEndpoint;

            var uriResponse = await GetHttpContentWithToken(uri, accessToken);

            // Renames the OData context key before parsing, although only userPrincipalName is
            // read afterwards.
            uriResponse = uriResponse.Replace("@odata.context", "odatacontext");

            try
            {
                JsonNode parsedJson = JsonNode.Parse(uriResponse);
                // If the request failed, the text is an exception description, parsing throws, and
                // Username stays null.
                userDetails.Username = parsedJson?["userPrincipalName"]?.ToString();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return userDetails;
        }

        public void InitializeAuth()
        {
            // Uses the public Azure cloud for the configured tenant, with authority validation on.
            // The loopback redirect URI serves the interactive flow.
            clientApp = PublicClientApplicationBuilder.Create(AzureClientId).WithRedirectUri("http://localhost:3000")
                .WithAuthority(AzureCloudInstance.AzurePublic, AzureTenant, true).Build();

            TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);
        }

        public async Task<string> GetHttpContentWithToken(string url, string token)
        {
            using var httpClient = new HttpClient();
            try
            {
                using var httpRequestMessage = new HttpRequestMessage(HttpMethod.Get, url);

                httpRequestMessage.Headers.Authorization =
                    new AuthenticationHeaderValue("Bearer", token);
                using var httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

                var contentStream = await httpResponseMessage.Content.ReadAsStringAsync();

                // The body is returned whatever the HTTP status. On an exception, the exception
                // text is returned instead, so callers always get a string.
                return contentStream;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        public async Task<bool> Logout()
        {
            IPublicClientApplication AppApplication = clientApp;
            var accounts = await AppApplication.GetAccountsAsync();

            // With no cached account there is nothing to sign out, so this counts as success.
            if (accounts.Any())
            {
                try
                {
                    // Only the first cached account is removed, and any others stay in the cache.
                    await AppApplication.RemoveAsync(accounts.FirstOrDefault());
                    return true;
                }
                catch (MsalException)
                {
                    return false;
                }
            }
            else
                return true;
        }
    }
}
