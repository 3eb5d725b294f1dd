/*
 * Signs a user in to Microsoft identity through a public client application. It first tries a
 * cached token silently and falls back to an interactive account picker, then copies the account
 * name, environment and token into an AzureResponse. The client application sits in a static field
 * shared by every instance, so InitializeAuth (run by the two-argument constructor) must come
 * before Authenticate or Logout, and the most recent initialization decides client and tenant for
 * all. GetHttpContentWithToken sends a bearer GET to a Graph endpoint, GetUserDetails parses its
 * reply, and Logout removes the first cached account.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json.Nodes;
using System.Linq;

namespace QlmAuthentication.Azure
{
    public class AzureAuth
    {
        private string azureClientId;

        private string azureTenant;

        /// <summary>
        /// Static, so every instance shares it, and each InitializeAuth call replaces it.
        /// </summary>
        static IPublicClientApplication clientApp;


        /// <summary>
        /// Requested for both silent and interactive token acquisition.
        /// </summary>
        private string[] Scopes = { "user.read" };
        public string AzureClientId { get => azureClientId; set => azureClientId = value; }
        public string AzureTenant { get => azureTenant; set => azureTenant = value; }
        public string AzureGraphAPIEndpoint { get => GraphEndpoint; set => GraphEndpoint = value; }

        /// <summary>
        /// AzureGraphAPIEndpoint reads and writes this same field, so changing either affects both
        /// Authenticate and GetUserDetails.
        /// </summary>
        internal string GraphEndpoint = "https://graph.microsoft.com/v1.0/me";

        public AzureAuth()
        {
        }

        public AzureAuth(string azureClientId, string azureTenant)
        {
            AzureClientId = azureClientId;
            AzureTenant = azureTenant;
            InitializeAuth();
        }

        public async Task<AzureResponse> Authenticate()
        {
            AzureResponse loginResponse = new AzureResponse();

            AuthenticationResult result = null;
            var app = clientApp;
            // Smart way to query if user has existing AccessTokens (signed in already):
            var accounts = await app.GetAccountsAsync();
            // Null when the cache holds no account. The silent call then throws
            // MsalUiRequiredException, which routes control to the interactive prompt.
            IAccount firstAccount = accounts.FirstOrDefault();
            try
            {
                result = await app.AcquireTokenSilent(Scopes, firstAccount)
                        .ExecuteAsync();

            }
            catch (MsalUiRequiredException)
            {
                try
                {
                    // Shows the account picker, preselecting the cached account when one exists.
                    result = await app.AcquireTokenInteractive(Scopes)

                    .WithAccount(accounts.FirstOrDefault())
                    .WithPrompt(Prompt.SelectAccount)
                     .ExecuteAsync();



                }

                catch (MsalException)
                {
                    // Null, rather than an empty response, tells callers that sign-in failed; any
                    // other exception from the silent call does the same below.
                    return null;
                }

            }
            catch (Exception)
            {
                return null;
            }

            if (result != null)
            {
                await GetHttpContentWithToken(AzureGraphAPIEndpoint, result.AccessToken);
                loginResponse.Username = result.Account.Username;
                loginResponse.Environment = result.Account.Environment;
                loginResponse.AccessToken = result.AccessToken;
            }

            return loginResponse;

        }

        public async Task<AzureResponse> GetUserDetails(string accessToken)
        {
            AzureResponse loginResponse = new AzureResponse();
            try
            {

                var ussernameResponse = GetHttpContentWithToken(GraphEndpoint, accessToken);


                // Awaits the task's result; an error string returned by GetHttpContentWithToken
                // fails to parse and ends up in the log.
                var jNode = JsonNode.Parse(await ussernameResponse);
                // The next line overwrites this value, so Username ends up as userPrincipalName,
                // or null if that key is absent.
                loginResponse.Username = (string)jNode["mail"];
                loginResponse.Username = (string)jNode["userPrincipalName"];
            }
            catch (Exception ex)
            {
                // On failure the caller still gets a response, with its fields left at their
                // defaults.
                Logger.Error(ExceptionFormatter.GetExceptionText(ex));
            }

            return loginResponse;


        }

        public void InitializeAuth()
        {
            // The localhost redirect serves the interactive browser flow; the true argument turns
            // on authority validation.
            clientApp = PublicClientApplicationBuilder.Create(AzureClientId)
        .WithRedirectUri("http://localhost")
        .WithAuthority(AzureCloudInstance.AzurePublic, AzureTenant, true)
        .Build();
            TokenCacheHelper.EnableSerialization(clientApp.UserTokenCache);
        }

        /// <summary>
        /// Perform an HTTP GET request to a URL using an HTTP Authorization header
        /// </summary>
        /// <param name="url">The URL</param>
        /// <param name="token">The token</param>
        /// <returns>String containing the results of the GET operation</returns>
        public async Task<string> GetHttpContentWithToken(string url, string token)
        {
            // Each call creates and disposes its own client.
            using var httpClient = new System.Net.Http.HttpClient();
            try
            {
                using var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, url);
                //Add the token in Authorization header
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                using var response = await httpClient.SendAsync(request);
                // The body is returned whatever the status code, so Graph error replies come back
                // as ordinary content.
                var content = await response.Content.ReadAsStringAsync();
                return content;
            }
            catch (Exception ex)
            {
                // Exceptions come back as text instead of being thrown, so callers such as
                // GetUserDetails only notice them when parsing fails.
                return ex.ToString();
            }
        }

        public async Task<bool> Logout()
        {
            var app = clientApp;
            var accounts = await app.GetAccountsAsync();
            // Only the first cached account is removed. With no accounts there is nothing to
            // remove, and the method still reports success.
            if (accounts.Any())
            {
                try
                {
                    await app.RemoveAsync(accounts.FirstOrDefault());
                    return true;
                }
                catch (MsalException)
                {

                    // False only when MSAL rejects the removal.
                    return false;
                }

            }
            return true;
           
        }
    }
}
