// Written for part 002: QlmAuthentication.QlmAuthenticationMgr, which the authorization-code
// step of the REST service (QlmLicenseServiceRest.svc.cs RequestAuthorizationCodeForActivation) calls and no copy
// holds, written from that call (014's QlmMultiFactorAuthentication calls the same member): the e-mail address
// that a social sign-in's access token belongs to, asked of the provider's user-info endpoint.
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using QlmLicenseLib;

namespace QlmAuthentication
{
    public class QlmAuthenticationMgr
    {
        /// <summary>User-info endpoints (settable for tests and private clouds).</summary>
        public static string GoogleUserInfoUrl = "https://openidconnect.googleapis.com/v1/userinfo";
        public static string MicrosoftUserInfoUrl = "https://graph.microsoft.com/v1.0/me";
        public static string FacebookUserInfoUrl = "https://graph.facebook.com/me?fields=email";

        /// <summary>The e-mail of the token's user (Google, Facebook: "email"; Microsoft: "mail", else "userPrincipalName").
        /// Throws when the provider refuses the token or no provider of that kind can be asked.</summary>
        public string GetUserEmail(string accessToken, EAuthProvider authProvider)
        {
            string url = authProvider switch
            {
                EAuthProvider.Google => GoogleUserInfoUrl,
                EAuthProvider.Microsoft => MicrosoftUserInfoUrl,
                EAuthProvider.Facebook => FacebookUserInfoUrl,
                _ => throw new NotSupportedException($"No social sign-in provider for {authProvider}."),
            };
            using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            using var response = client.Send(request);
            response.EnsureSuccessStatusCode();
            using var doc = JsonDocument.Parse(response.Content.ReadAsStream());
            foreach (var name in new[] { "email", "mail", "userPrincipalName" })
            {
                if (doc.RootElement.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.String && !string.IsNullOrEmpty(v.GetString()))
                    return v.GetString();
            }
            throw new InvalidOperationException("The sign-in provider returned no e-mail for the token.");
        }
    }
}
