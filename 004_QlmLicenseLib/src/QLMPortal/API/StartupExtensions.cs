using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using QLMPortal.API.Models;
using QlmServerUtils;
using System.Security.Cryptography;

namespace QLMPortal.API
{
	public static class StartupExtensions
	{
		/// <summary>
		/// Equal to the former shared default; a configured secret matching it is treated as unset,
		/// so it falls through to per-installation derivation.
		/// </summary>
		internal const string LegacyJwtSecretKeyDefault = "QLMPortalDefaultSecretKeyForJwtTokenGeneration2024!";
		/// <summary>
		/// Part of the HKDF input; changing this label changes every derived key and invalidates
		/// all tokens already issued.
		/// </summary>
		private const string JwtHkdfInfoLabel = "QLMPortal-JWT-Signing-v1";
		/// <summary>
		/// HMAC-SHA256 key floor, and also the length of the HKDF output.
		/// </summary>
		private const int MinJwtSigningSecretBytes = 32;

		public static IServiceCollection AddQlmPortalApi(this IServiceCollection services, IConfiguration configuration)
		{
			// Initialize the settings cache for helpers that cannot inject IConfiguration
			QLMPortal.API.Helpers.Settings.Initialize(configuration);

			// Configure HttpContextAccessor
			services.AddHttpContextAccessor();

			// Configure CORS with environment-based restriction
			// Production: Set AllowedOrigins in appsettings.json (semicolon-separated list of origins)
			// Development: Defaults to AllowAnyOrigin when AllowedOrigins is not configured
			services.AddCors(options =>
			{
				// The policy is built when it is registered, so changes to AllowedOrigins need a
				// restart to take effect.
				options.AddDefaultPolicy(policy =>
				{
					var allowedOrigins = configuration["AllowedOrigins"];
					if (!string.IsNullOrEmpty(allowedOrigins))
					{
						var origins = allowedOrigins.Split(';', StringSplitOptions.RemoveEmptyEntries);
						policy.WithOrigins(origins);
					}
					else
					{
						// Development fallback - only when no AllowedOrigins configured
						policy.AllowAnyOrigin();
					}
					policy.AllowAnyMethod();
					policy.AllowAnyHeader();
				});
			});

			// Configure Entity Framework with SQL Server
			var connectionString = GetConnectionString(configuration);
			services.AddDbContext<ApplicationDbContext>(options =>
				options.UseSqlServer(connectionString), ServiceLifetime.Scoped, ServiceLifetime.Scoped);

			// Configure ASP.NET Core Identity with Entity Framework stores
			services.AddIdentity<IdentityUser, IdentityRole>(options =>
				{
					options.Password.RequireDigit = true;
					options.Password.RequireLowercase = true;
					options.Password.RequireUppercase = true;
					options.Password.RequireNonAlphanumeric = false;
					// Digit, lowercase and uppercase are required, so "Abc123" is the shortest
					// shape that passes.
					options.Password.RequiredLength = 6;
					// Five failed logins lock the account for five minutes, and this applies to
					// new accounts as well.
					options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(5);
					options.Lockout.MaxFailedAccessAttempts = 5;
					options.Lockout.AllowedForNewUsers = true;
					options.User.RequireUniqueEmail = true;
				})
				.AddEntityFrameworkStores<ApplicationDbContext>()
				.AddDefaultTokenProviders();

			// Configure membership-compatible password hashing
			services.AddScoped<IPasswordHasher<IdentityUser>, MembershipPasswordHasher<IdentityUser>>();

			// Resolve JWT signing material. Prefer a dedicated, unique secret; otherwise derive
			// a per-installation signing key from the already-provisioned admin encryption key
			// (AppSettings:adminEncryptionKey), giving every installation a distinct
			// HMAC key instead of a shared hardcoded default.
			string jwtSecretKey = ResolveJwtSecretKey(configuration);

			// Configure JWT Authentication
			var key = Encoding.UTF8.GetBytes(jwtSecretKey);
			services.AddAuthentication(options =>
				{
					options.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
					options.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
				})
				.AddJwtBearer(options =>
				{
					options.RequireHttpsMetadata = false;
					options.SaveToken = true;
					options.TokenValidationParameters = new TokenValidationParameters
					{
						ValidateIssuerSigningKey = true,
						IssuerSigningKey = new SymmetricSecurityKey(key),
						ValidateIssuer = false,
						ValidateAudience = false,
						ValidateLifetime = true,
						ClockSkew = TimeSpan.Zero
					};
				});

			// Configure authorization (required for [Authorize] attributes to enforce authentication)
			services.AddAuthorization();

			// Configure controllers with custom JSON options
			services.AddControllers()
				.AddJsonOptions(options =>
				{
					// Null keeps property names as declared in C# (PascalCase) rather than
					// converting them to camelCase.
					options.JsonSerializerOptions.PropertyNamingPolicy = null;
				});

			return services;
		}

		/// <summary>
		/// Resolves the symmetric key used to sign/validate JWT tokens.
		/// Preference order:
		///   1. JwtSettings:SecretKey, when configured and not equal to the legacy hardcoded default.
		///   2. A per-installation key derived (HKDF-SHA256) from the existing admin encryption key,
		///      so the key stays stable across restarts while no shared fixed secret is used.
		/// </summary>
		public static string ResolveJwtSecretKey(IConfiguration configuration)
		{
			var configured = configuration["JwtSettings:SecretKey"];
			// A whitespace-only value or the legacy default counts as absent.
			bool hasUsableConfiguredKey = !string.IsNullOrWhiteSpace(configured)
				&& !string.Equals(configured, LegacyJwtSecretKeyDefault, StringComparison.Ordinal);

			if (hasUsableConfiguredKey)
			{
				// The length check is in UTF-8 bytes, not characters, so 32 ASCII characters pass.
				if (Encoding.UTF8.GetByteCount(configured) < MinJwtSigningSecretBytes)
				{
					throw new InvalidOperationException(
						"JwtSettings:SecretKey is too short. Use a unique, random secret of at least " +
						$"{MinJwtSigningSecretBytes} bytes (256 bits) so HMAC-SHA256 signing keys cannot be brute forced.");
				}

				return configured;
			}

			var derived = DeriveJwtSecretFromInstallKeys(configuration);
			if (derived != null)
			{
				return derived;
			}

			// No secret material available — fail loudly rather than signing with a known key.
			throw new InvalidOperationException(
				"No JWT signing secret could be resolved. Set a unique 'JwtSettings:SecretKey' " +
				$"(at least {MinJwtSigningSecretBytes} characters), or ensure 'AppSettings:adminEncryptionKey' is " +
				"provisioned for this installation.");
		}

		/// <summary>
		/// Derives a stable, per-server-instance JWT signing key from the admin encryption key using
		/// HKDF-SHA256 with a fixed, versioned info label. The derived key is cryptographically
		/// independent of the raw encryption material while remaining stable across restarts, so it
		/// also serves as a fallback when JwtSettings:SecretKey is not configured.
		/// </summary>
		private static string? DeriveJwtSecretFromInstallKeys(IConfiguration configuration)
		{
			var adminEncryptionKey = configuration["AppSettings:adminEncryptionKey"];
			if (string.IsNullOrWhiteSpace(adminEncryptionKey))
			{
				return null;
			}

			var inputKeyMaterial = Encoding.UTF8.GetBytes(adminEncryptionKey);
			// With no salt, HKDF is deterministic, so the same adminEncryptionKey always gives the
			// same key across restarts and across servers sharing the config.
			var derivedKey = HKDF.DeriveKey(
				HashAlgorithmName.SHA256,
				inputKeyMaterial,
				MinJwtSigningSecretBytes,
				salt: null,
				info: Encoding.UTF8.GetBytes(JwtHkdfInfoLabel));

			// 32 bytes become 44 Base64 characters, and their 44 UTF-8 bytes are what actually key
			// the HMAC.
			return Convert.ToBase64String(derivedKey);
		}

		private static string GetConnectionString(IConfiguration configuration)
		{
			var connectionString = configuration.GetConnectionString("DefaultConnection");

			// If no connection string is configured, throw an exception
			if (string.IsNullOrEmpty(connectionString))
			{
				throw new InvalidOperationException("No connection string found. Please configure 'DefaultConnection' in appsettings.json.");
			}

			// Strip OLE DB "Provider=" parameter so EF Core can use it with Microsoft.Data.SqlClient.
			if (connectionString.Contains("Provider=", StringComparison.OrdinalIgnoreCase))
			{
				// This naive split on ';' would break a value that contains a quoted semicolon.
				var parts = connectionString.Split(';');
				var filtered = new List<string>();
				foreach (var part in parts)
				{
					var trimmed = part.Trim();
					if (!trimmed.StartsWith("Provider=", StringComparison.OrdinalIgnoreCase)
						&& !string.IsNullOrEmpty(trimmed))
					{
						filtered.Add(trimmed);
					}
				}
				connectionString = string.Join(";", filtered);
			}

			return connectionString;
		}
	}
}
