/*
 * Authenticates a portal login made with an organization key and a user key, then issues a signed
 * JWT. LoginWithPrivilegedKeys looks up the organization and the customer in ApplicationDbContext
 * and rejects deleted or unlicensed accounts. It then picks a role, checks whether the user's
 * portal profile setup is finished, and signs a token with the Jwt:Key setting. Success and
 * failure come back in one tuple: on failure only error is set, and requiresProfileSetup is false.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using QLMPortal.API.Data;

namespace QLMPortal.API.Services
{
    public interface IPrivilegedAuthService
    {
        Task<(string? token, string? role, string? email, string? error, bool requiresProfileSetup)> LoginWithPrivilegedKeys(string orgKey, string userKey);
    }

    public class PrivilegedAuthService : IPrivilegedAuthService
    {
        private readonly ApplicationDbContext _context;
        private readonly IConfiguration _configuration;

        public PrivilegedAuthService(ApplicationDbContext context, IConfiguration configuration)
        {
            _context = context;
            _configuration = configuration;
        }

        public async Task<(string? token, string? role, string? email, string? error, bool requiresProfileSetup)> LoginWithPrivilegedKeys(string orgKey, string userKey)
        {
            if (string.IsNullOrEmpty(orgKey) || string.IsNullOrEmpty(userKey))
                return (null, null, null, "Organization key and User key are required.", false);

            // Any of the three organization key columns can match, so the same login works with
            // the base key or either portal key; the first matching row is used.
            var org = await _context.Organizations.FirstOrDefaultAsync(o => 
                o.OrganizationKey == orgKey || 
                o.PortalOrganizationKey == orgKey || 
                o.PortalWriteOrganizationKey == orgKey);

            if (org == null)
                return (null, null, null, "Invalid Organization key.", false);

            // The customer is matched the same way on its three key columns, and the lookup does
            // not depend on which organization was found above.
            var user = await _context.Customers.FirstOrDefaultAsync(u => 
                u.CustomerKey == userKey || 
                u.PortalCustomerKey == userKey || 
                u.PortalWriteCustomerKey == userKey);

            if (user == null)
                return (null, null, null, "Invalid User key.", false);

            // Both lookups must succeed before this check runs, so each of the three error
            // messages shows which step failed.
            if (org.Deleted || user.Deleted || !user.Licensed)
                return (null, null, null, "Account is inactive or disabled.", false);

            // An active QlmUserRole row for the customer's email wins. Otherwise a login with the
            // customer's portal or portal-write key gives admin only when PortalAdmin is set, and
            // every other case stays user. For example, a base CustomerKey with no role row yields
            // user even if PortalAdmin is true.
            string role = "user";
            var qlmUserRole = await _context.QlmUserRoles.FirstOrDefaultAsync(r => r.Email == user.Email && r.Status == "Active");
            if (qlmUserRole != null)
            {
                role = qlmUserRole.RoleType;
            }
            else if (user.PortalCustomerKey == userKey || user.PortalWriteCustomerKey == userKey)
            {
                role = user.PortalAdmin ? "admin" : "user";
            }
            else if (org.PortalOrganizationKey == orgKey || org.PortalWriteOrganizationKey == orgKey)
            {
                role = "user";
            }

            var email = user.Email;

            // Check if user has a PortalUserProfile
            var profile = await _context.PortalUserProfiles.FirstOrDefaultAsync(p => p.Email == email);
            // A missing profile counts the same as an unfinished one, so a first login reports
            // requiresProfileSetup as true and still gets a token.
            bool requiresSetup = (profile == null || !profile.IsSetupComplete);

            var identity = new ClaimsIdentity();
            // The name claim falls back to the email when the customer has no name.
            identity.AddClaim(new Claim(ClaimTypes.Name, user.Name ?? email));
            identity.AddClaim(new Claim(ClaimTypes.Email, email));
            identity.AddClaim(new Claim(ClaimTypes.Role, role));
            identity.AddClaim(new Claim("organizationId", org.Id.ToString()));
            identity.AddClaim(new Claim("orgKey", orgKey));
            identity.AddClaim(new Claim("userKey", userKey));
            // A new GUID on each call gives every token its own identifier.
            identity.AddClaim(new Claim(System.IdentityModel.Tokens.Jwt.JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString()));

            // The setting is read on every call, and its ASCII bytes become the HMAC-SHA256
            // secret; a missing Jwt:Key makes GetBytes throw here rather than at startup.
            var jwtKey = _configuration["Jwt:Key"];
            var key = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(jwtKey!));
            var credentials = new SigningCredentials(key, SecurityAlgorithms.HmacSha256);
            
            // Tokens expire seven days after they are issued, counted in UTC.
            var tokenDescriptor = new SecurityTokenDescriptor
            {
                Subject = identity,
                Expires = DateTime.UtcNow.AddDays(7),
                SigningCredentials = credentials
            };

            var tokenHandler = new JwtSecurityTokenHandler();
            var token = tokenHandler.WriteToken(tokenHandler.CreateToken(tokenDescriptor));

            return (token, role, email, null, requiresSetup);
        }
    }
}
