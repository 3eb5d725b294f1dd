/*
 * Builds HMAC-SHA256-signed JWT strings carrying the user's name, email, a fixed "user" role, a
 * logo URI, a site title and any extra claims the caller passes, expiring a set number of days
 * after creation.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Text;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using QlmServerUtils;

namespace QLMPortal.API
{
	public class JwtTokenService
	{
		private readonly string _secretKey;
		private readonly int _expirationDays;

		/// <summary>
		/// The secret's UTF-8 bytes become the symmetric signing key, so validation needs the same
		/// secret.
		/// </summary>
		public JwtTokenService(string secretKey, int expirationDays = 10)
		{
			_secretKey = secretKey;
			_expirationDays = expirationDays;
		}

		public string GenerateToken(string userName, string email, string logo, string siteTitle, IEnumerable<Claim>? additionalClaims = null)
		{
			var tokenHandler = new JwtSecurityTokenHandler();
			var key = Encoding.UTF8.GetBytes(_secretKey);

			// The email fills both the Name and Email claims.
			var claims = new List<Claim>
			{
				new Claim("unique_name", userName),
				new Claim(ClaimTypes.Name, email),
				new Claim(ClaimTypes.Email, email),
				new Claim(ClaimTypes.Role, "user"),
				new Claim(ClaimTypes.Uri, logo),
				new Claim(ClaimTypes.System, siteTitle)
			};

			// Extra claims go after the fixed ones; duplicate types are kept.
			if (additionalClaims != null)
			{
				claims.AddRange(additionalClaims);
			}

			// Expiry counts from UtcNow at each call, so with the default of 10 days a token lasts
			// ten days.
			var tokenDescriptor = new SecurityTokenDescriptor
			{
				Subject = new ClaimsIdentity(claims),
				Expires = DateTime.UtcNow.AddDays(_expirationDays),
				SigningCredentials = new SigningCredentials(
					new SymmetricSecurityKey(key),
					SecurityAlgorithms.HmacSha256Signature)
			};

			var token = tokenHandler.CreateToken(tokenDescriptor);
			return tokenHandler.WriteToken(token);
		}
	}
}
