// Stand-in (not the providers' code): the outside sign-in services of the portal API's external log-in
// (part 004 ExternalTokenValidator), on this machine. For each provider (microsoft, apple, google) it signs in an
// e-mail address (POST /{provider}/token), publishes its OpenID Connect discovery document and signing key, and for
// Google answers the token-info calls, checking the token's signature, lifetime and audience itself.
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;

namespace ExternalSignIn
{
    public class Program
    {
        public static void Main(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var key = new RsaSecurityKey(RSA.Create(2048)) { KeyId = Guid.NewGuid().ToString("N") };
            string Issuer(HttpRequest r, string provider) => $"{r.Scheme}://{r.Host}/{provider}";

            app.MapGet("/{provider}/.well-known/openid-configuration", (HttpRequest r, string provider) => Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = Issuer(r, provider),
                ["jwks_uri"] = Issuer(r, provider) + "/keys",
                ["token_endpoint"] = Issuer(r, provider) + "/token",
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
            }));

            app.MapGet("/{provider}/keys", (string provider) =>
            {
                var jwk = JsonWebKeyConverter.ConvertFromRSASecurityKey(key);
                return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = jwk.Kid, n = jwk.N, e = jwk.E } } });
            });

            // Sign-in: an id token for the e-mail address, issued for the client id (aud).
            app.MapPost("/{provider}/token", async (HttpRequest r, string provider) =>
            {
                var form = await r.ReadFormAsync();
                var claims = new List<Claim> { new("email", form["email"].ToString()), new("sub", form["email"].ToString()) };
                claims.Add(new Claim("email_verified", string.IsNullOrEmpty(form["email_verified"]) ? "true" : form["email_verified"].ToString()));
                if (!string.IsNullOrEmpty(form["tid"])) claims.Add(new Claim("tid", form["tid"].ToString()));
                var token = new JwtSecurityToken(Issuer(r, provider), form["aud"].ToString(), claims, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddHours(1),
                    new SigningCredentials(key, SecurityAlgorithms.RsaSha256));
                return Results.Json(new { id_token = new JwtSecurityTokenHandler().WriteToken(token) });
            });

            // Google's token info: the id token checked against the audiences asked (joined by ';'); the access token
            // form gives its e-mail address.
            app.MapGet("/google/tokeninfo", (HttpRequest r) =>
            {
                string token = r.Query["id_token"].ToString();
                bool access = string.IsNullOrEmpty(token);
                if (access) token = r.Query["access_token"].ToString();
                try
                {
                    new JwtSecurityTokenHandler().ValidateToken(token, new TokenValidationParameters
                    {
                        ValidIssuer = Issuer(r, "google"),
                        IssuerSigningKey = key,
                        ValidateAudience = !access,
                        ValidAudiences = r.Query["audience"].ToString().Split(';', StringSplitOptions.RemoveEmptyEntries),
                    }, out var validated);
                    var jwt = (JwtSecurityToken)validated;
                    string email = jwt.Claims.FirstOrDefault(c => c.Type == "email")?.Value;
                    if (access) return Results.Json(new { email });
                    bool verified = string.Equals(jwt.Claims.FirstOrDefault(c => c.Type == "email_verified")?.Value, "true", StringComparison.OrdinalIgnoreCase);
                    return Results.Json(new { status = new { email_verified = verified, azp = jwt.Audiences.First(), email } });
                }
                catch (Exception ex)
                {
                    return Results.Json(new { error = "invalid_token", error_description = ex.Message }, statusCode: 400);
                }
            });

            app.Run();
        }
    }
}
