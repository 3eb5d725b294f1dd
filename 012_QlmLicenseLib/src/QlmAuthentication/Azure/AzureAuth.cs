/*
 * Signs a user in to an Azure tenant through MSAL's public client flow and reads the user's email
 * from the Microsoft Graph /me endpoint. InitializeAuth must have run before Authenticate or
 * Logout, because both use the one static client it builds; the two-argument constructor runs it.
 * Authenticate tries the token cache first and falls back to an interactive prompt. The access
 * token it returns can be passed to GetUserDetails, which fetches /me through
 * GetHttpContentWithToken and parses the JSON reply.
 */
using System;
using System.Linq;
using Microsoft.Identity.Client;
using Microsoft.Graph;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace QlmAuthentication.Azure
{
    public class AzureAuth
    {
        private string client_id;
        private string tenant;
        public string AzureClientId
        {
            get
            {
                return client_id;
            }
            set
            {
                client_id = value;
            }
        }
        public string AzureTenant
        {
            get
            {
                return tenant;
            }
            set
            {
                tenant = value;
            }
        }
        public string AzureGraphAPIEndpoint
        {
            get
            {
                return graphApiEndpoint;
            }
            set
            {
                graphApiEndpoint = value;
            }
        }
        internal string graphApiEndpoint = "https://graph.microsoft.com/v1.0/me";

        /// <summary>
        /// Static, so every AzureAuth instance shares the client built by the most recent
        /// InitializeAuth call, and with it that client's token cache.
        /// </summary>
        private static IPublicClientApplication PublicClientApp;
        /// <summary>
        /// Delegated Graph permission that lets the token read the signed-in user's own profile,
        /// which /me needs.
        /// </summary>
        private string[] Scopes = { "User.Read" };

        /// <summary>
        /// Leaves the static client untouched, so AzureClientId and AzureTenant must be set and
        /// InitializeAuth called before authenticating.
        /// </summary>
        public AzureAuth() { }

        public AzureAuth(string azureClientId, string azureTenant)
        {
#pragma warning restore CA1416 // Validate platform compatibility
            AzureClientId = azureClientId;
            AzureTenant = azureTenant;
            InitializeAuth();
        }
        public async Task<AzureResponse> Authenticate()
        {
            AzureResponse response = new AzureResponse();
            var accounts = await PublicClientApp.GetAccountsAsync();
            AuthenticationResult result = null;
            // With an empty cache this is null, the silent call throws MsalUiRequiredException,
            // and the interactive path runs.
            var firstAccount = accounts.FirstOrDefault();
            try
            {
                result = await PublicClientApp.AcquireTokenSilent(Scopes, firstAccount).ExecuteAsync();
            }
            catch (Microsoft.Identity.Client.MsalUiRequiredException unRequiredException)
            {
                _ = unRequiredException;
                try
                {
                    // Shows the account picker, preselecting the first cached account if there is
                    // one; a cancelled or failed prompt returns null instead of throwing.
                    result = await PublicClientApp.AcquireTokenInteractive(Scopes).WithAccount(accounts.FirstOrDefault()).WithPrompt(Prompt.SelectAccount).ExecuteAsync();
                }
                catch (Microsoft.Identity.Client.MsalException ex)
                {
                    return null;
                }
            }
            catch (Exception)
            {
                // Any other failure also ends in null, so callers must check for null as well as
                // for empty fields.
                return null;
            }

            if (result != null)
            {
                await GetHttpContentWithToken(AzureGraphAPIEndpoint, result.AccessToken);

                // Email comes from the account's sign-in name, not from the Graph reply.
                response.Email = result.Account.Username;
                response.HomeAccountId = result.Account.HomeAccountId;
                response.AccessToken = result.AccessToken;
                return response;
            }
            return response;
        }

        public async Task<AzureResponse> GetUserDetails(string accessToken)
        {
            AzureResponse response = new AzureResponse();

            // The Graph call is started here and its result is awaited inside the try.
            var graphAPIResponse = GetHttpContentWithToken(graphApiEndpoint, accessToken);

            try
            {
                // A failed request returns exception text instead of JSON, so parsing throws and
                // the response is returned with Email unset.
                JsonNode graphAPIObject = System.Text.Json.Nodes.JsonNode.Parse(await graphAPIResponse);

                response.Email = graphAPIObject["mail"]?.ToString();
                // Overwrites the mail value, so Email always ends up holding userPrincipalName
                // when both are present, and mail when the profile has no userPrincipalName.
                response.Email = graphAPIObject["userPrincipalName"]?.ToString() ?? response.Email;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return response;
        }

        public void InitializeAuth()
        {
            // Calling this again replaces the client that every other instance uses.
            PublicClientApp = PublicClientApplicationBuilder.Create(AzureClientId)
                        .WithRedirectUri("http://localhost")
                        .WithAuthority(AzureCloudInstance.AzurePublic, AzureTenant)
                        .Build();
            // Must run on every rebuild, because the cache belongs to the newly built client.
            TokenCacheHelper.RegisterCallbacks(PublicClientApp.UserTokenCache);
        }

        /// <summary>
        /// Returns the body whatever the HTTP status, so a Graph error comes back as its JSON text,
        /// while a thrown exception comes back as its ToString text.
        /// </summary>
        public async Task<string> GetHttpContentWithToken(string url, string token)
        {
            using var httpClient = new System.Net.Http.HttpClient();
            try
            {
                using var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                //Add the token in Authorization header
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                using var response = await httpClient.SendAsync(request);
                var content = await response.Content.ReadAsStringAsync();
                return content;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        public async Task<bool> Logout()
        {
            var accounts = await PublicClientApp.GetAccountsAsync();
            // Only the first cached account is removed; with none cached, logout counts as done
            // and returns true.
            if (accounts.Any())
            {
                try
                {
                    await PublicClientApp.RemoveAsync(accounts.FirstOrDefault());
                    return true;
                }
                catch (MsalException ex)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
