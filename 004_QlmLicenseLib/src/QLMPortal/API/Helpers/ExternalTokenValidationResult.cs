/*
 * Holds the outcome of an external token check as a success flag, an email and an error message,
 * all freely settable.
 */
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;

namespace QLMPortal.API.Helpers
{

    public class ExternalTokenValidationResult
    {
        public bool Success { get; set; }
        public string Email { get; set; }
        public string ErrorMessage { get; set; }
    }
}
