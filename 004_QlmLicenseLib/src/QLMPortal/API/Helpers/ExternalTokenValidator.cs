/*
 * Checks an external sign-in token for a named provider and, when the token passes, returns the
 * email address it carries. ValidateAsync lowercases the provider name. It sends "microsoft" and
 * "apple" to OpenID Connect JWT validation and sends "google" to tokeninfo requests made through
 * one shared static HttpClient. Every failure, thrown exceptions included, comes back from
 * ValidateAsync as a result built by Fail, with Success false and a message. For the multi-tenant
 * case, ValidateTenantIssuer replaces the default issuer check.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace QLMPortal.API.Helpers
{
    public partial class ExternalTokenValidator
    {
        /// <summary>
        /// One static HttpClient is shared by all instances and serves both Google tokeninfo
        /// requests.
        /// </summary>
        private static readonly HttpClient HttpClient = new();
        private readonly IConfiguration _configuration;

        public ExternalTokenValidator(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<ExternalTokenValidationResult> ValidateAsync(string provider, string token)
        {
            // A blank token fails before any provider lookup or network call.
            if (string.IsNullOrWhiteSpace(token))
                return Fail("External token is missing.");

            try
            {
                // A null provider becomes the empty string and reaches the default branch.
                // Matching ignores case, so "Google" also selects the Google branch.
                switch (provider?.ToLowerInvariant() ?? string.Empty)
                {
                    case "microsoft":
                        // The audience is the configured Azure client id, and the token must carry
                        // email_verified equal to "true".
                        return await ValidateAzureJwtAsync(
                            discoveryUrl: Url("microsoftDiscoveryUrl", "https://login.microsoftonline.com/organizations/v2.0/.well-known/openid-configuration"),
                            audience: QlmCustomerSiteApp.GetServerProperty(SERVERCONNECTION, PropertyNames.AzureClientId, string.Empty),
                            token: token,
                            requireVerifiedEmail: true);

                    case "apple":
                        // This branch skips the verified-email check and sets multiTenant, so
                        // ValidateTenantIssuer does the issuer check.
                        return await ValidateAzureJwtAsync(
                            discoveryUrl: Url("appleDiscoveryUrl", "https://appleid.apple.com/.well-known/openid-configuration"),
                            audience: QlmCustomerSiteApp.GetServerProperty(SERVERCONNECTION, PropertyNames.AppleClientId, string.Empty),
                            token: token,
                            requireVerifiedEmail: false,
                            multiTenant: true);

                    case "google":
                        return await ValidateGoogleAsync(token);

                    default:
                        return Fail("Unsupported external login provider.");
                }
            }
            catch (Exception ex)
            {
                // Errors from discovery, signature, lifetime, issuer or JSON checks all end here
                // as a failed result carrying the exception's message.
                return Fail($"External token validation failed: {ex.Message}");
            }
        }

        private static async Task<ExternalTokenValidationResult> ValidateAzureJwtAsync(
            string discoveryUrl,
            string audience,
            string token,
            bool requireVerifiedEmail,
            bool multiTenant = false
        )
        {
            // An empty audience means the provider is not configured, so validation stops here.
            if (string.IsNullOrWhiteSpace(audience))
                return Fail("External login provider is not configured.");

            // The retriever demands HTTPS only when the discovery URL starts with "https:". A new
            // manager is built on each call, so the metadata is fetched on every validation.
            var configurationManager = new ConfigurationManager<OpenIdConnectConfiguration>(
                discoveryUrl,
                new OpenIdConnectConfigurationRetriever(),
                new HttpDocumentRetriever { RequireHttps = discoveryUrl.StartsWith("https:", StringComparison.OrdinalIgnoreCase) });
            var configuration = await configurationManager.GetConfigurationAsync();

            // When IssuerValidator is set, that delegate decides the issuer in place of matching
            // against ValidIssuers.
            var validationParameters = new TokenValidationParameters
            {
                ValidIssuers = new[] { configuration.Issuer, "https://login.microsoftonline.com/organizations/v2.0" },
                IssuerValidator = multiTenant ? ValidateTenantIssuer : null,
                IssuerSigningKeys = configuration.SigningKeys,
                ValidateIssuerSigningKey = true,
                ValidateIssuer = true,
                ValidAudience = audience,
                ValidateAudience = true,
                ValidateLifetime = true
            };

            var tokenHandler = new JwtSecurityTokenHandler();
            // ValidateToken throws on any failed check, and ValidateAsync catches the throw.
            tokenHandler.ValidateToken(token, validationParameters, out var securityToken);
            var jwtToken = (JwtSecurityToken)securityToken;
            // Only the first "email" claim is read. A missing or blank one fails below.
            var email = jwtToken.Claims.FirstOrDefault(c => c.Type == "email")?.Value;

            if (string.IsNullOrWhiteSpace(email))
                return Fail("External token did not contain an email address.");

            if (requireVerifiedEmail)
            {
                var emailVerified = jwtToken.Claims.FirstOrDefault(c => c.Type == "email_verified")?.Value;
                // The comparison ignores case, so "True" passes. A missing claim yields null and
                // fails.
                if (!string.Equals(emailVerified, "true", StringComparison.OrdinalIgnoreCase))
                    return Fail("External account email address is not verified.");
            }

            return new ExternalTokenValidationResult
            {
                Success = true,
                Email = email
            };
        }

        private static string ValidateTenantIssuer(string issuer, SecurityToken securityToken, TokenValidationParameters validationParameters)
        {
            // The token must carry a "tid" claim that parses as a GUID.
            var tid = ((JwtSecurityToken)securityToken).Claims
                .FirstOrDefault(c => c.Type == "tid")?.Value;

            if (!Guid.TryParse(tid, out _))
                throw new SecurityTokenInvalidIssuerException("Provider token has no valid tenant id.");

            // The single configured tenant id is appended to the comma-separated list. For
            // example, " a , ,b" yields "a" and "b", plus the configured value. A blank configured
            // value is skipped by the check below.
            var configured = QlmCustomerSiteApp.GetServerProperty("authentication", "azureTenantId", string.Empty);
            var allowed = QlmCustomerSiteApp.GetServerProperty("authentication", "azureAllowedTenantIds", string.Empty)
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Append(configured);

            // Tenant ids are compared ignoring case, so a GUID written in upper case still
            // matches.
            if (!allowed.Any(t => !string.IsNullOrWhiteSpace(t) && string.Equals(t, tid, StringComparison.OrdinalIgnoreCase)))
                throw new SecurityTokenInvalidIssuerException("Tenant is not allowed to sign in.");

            var expected = $"https://login.microsoftonline.com/{tid}/v2.0";
            // The issuer must equal the tenant-specific address exactly, with case counting.
            if (!string.Equals(issuer, expected, StringComparison.Ordinal))
                throw new SecurityTokenInvalidIssuerException($"Unexpected provider issuer: {issuer}");

            // Returning the issuer tells the handler it is accepted.
            return issuer;
        }

        /// <summary>
        /// Makes two tokeninfo requests: first as id_token, checked against both client ids, then
        /// as access_token to read the email.
        /// </summary>
        private async Task<ExternalTokenValidationResult> ValidateGoogleAsync(string token)
        {
            var expectedClientId = QlmCustomerSiteApp.GetServerProperty(SERVERCONNECTION, PropertyNames.GoogleClientId, string.Empty);
            var expectedWebClientId = QlmCustomerSiteApp.GetServerProperty(SERVERCONNECTION, PropertyNames.GoogleWebClientId, string.Empty);

            if (string.IsNullOrWhiteSpace(expectedClientId) || string.IsNullOrWhiteSpace(expectedWebClientId))
                return Fail("Google client ID is not configured.");

            var response = await HttpClient.GetAsync(
                $"{Url("googleTokenInfoUrl", "https://oauth2.googleapis.com/tokeninfo")}?id_token={Uri.EscapeDataString(token)}&audience={Uri.EscapeDataString($"{expectedClientId};{expectedWebClientId}")}");
            var json = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
                return Fail($"Google token validation failed: {(int)response.StatusCode} {json}");

            using var document = JsonDocument.Parse(json);
            var root = document.RootElement;
            // GetProperty and GetBoolean throw when "status" or its fields are missing or of the
            // wrong JSON type, and ValidateAsync catches that. The azp value must equal the Google
            // client id, not the web client id.
            var status = root.GetProperty("status");

            if (!status.GetProperty("email_verified").GetBoolean()
                || status.GetProperty("azp").GetString() != expectedClientId)
                return Fail("Google account could not be verified.");

            // The same token is sent again, this time as access_token.
            var tokenInfoResponse = await HttpClient.GetAsync(
                $"{Url("googleTokenInfoUrl", "https://oauth2.googleapis.com/tokeninfo")}?access_token={Uri.EscapeDataString(token)}");
            var tokenInfoJson = await tokenInfoResponse.Content.ReadAsStringAsync();

            if (!tokenInfoResponse.IsSuccessStatusCode)
                return Fail($"Google token validation failed: {(int)tokenInfoResponse.StatusCode} {tokenInfoJson}");

            using var tokenInfo = JsonDocument.Parse(tokenInfoJson);
            // TryGetProperty turns a missing email into a failure message instead of an exception.
            if (!tokenInfo.RootElement.TryGetProperty("email", out var email) || string.IsNullOrWhiteSpace(email.GetString()))
                return Fail("Google account did not contain an email address.");

            return new ExternalTokenValidationResult
            {
                Success = true,
                Email = email.GetString()
            };
        }

        /// <summary>
        /// Builds a failed result with ErrorMessage set and Email left unset.
        /// </summary>
        private static ExternalTokenValidationResult Fail(string message)
        {
            return new ExternalTokenValidationResult
            {
                Success = false,
                ErrorMessage = message
            };
        }
    }
}
