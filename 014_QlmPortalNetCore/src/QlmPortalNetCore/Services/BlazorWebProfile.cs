/*
 * Builds a view of one user's profile, identified either by the authenticated principal of an HTTP
 * request or by an explicit user id. User type, affiliate, vendor, mobile and user name are loaded
 * once in the constructor and cached. Language and DefaultSearch instead read or upsert the user's
 * QlmProfiles row through a fresh service scope on every access. The license-key property string
 * lives in the request session, with an in-memory copy as fallback. Read paths turn exceptions
 * into defaults, while the setters that write to the store let failures propagate.
 */
using QlmServerHelper.Data;
using System;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace QlmPortalNetCore.Services;

public partial class BlazorWebProfile
{
	/// <summary>
	/// Null for instances built from an explicit user id, so the current-user lookups and the
	/// session paths find nothing.
	/// </summary>
	private readonly HttpContext? _httpContext;
	private readonly UserManager<ApplicationUser>? _userManager;
	private readonly IServiceScopeFactory? _serviceScopeFactory;
	private readonly string? _userId;
	/// <summary>
	/// This field and the next four are filled once by the constructor and are never refreshed
	/// afterwards.
	/// </summary>
	private readonly int _userType;
	private readonly string _affiliateID;
	private readonly string _vendorID;
	private readonly string _mobile;
	private readonly string _userName;
	private const string CreateLicenseKeyPropertiesSessionKey = "DefaultCreateLicenseKeyProperties";
	/// <summary>
	/// In-memory copy of the license-key properties, used when no session is reachable.
	/// </summary>
	private string? _defaultCreateLicenseKeyProperties;

	/// <summary>
	/// The assignments must come before the Load calls, because GetCurrentUserId and each Load
	/// method read _httpContext, _serviceScopeFactory or _userManager. Without a scope factory, the
	/// profile-table values stay 0 or empty.
	/// </summary>
	public BlazorWebProfile(HttpContext httpContext,
		ApplicationDbContext? dbContext = null,
		IServiceScopeFactory? serviceScopeFactory = null,
		UserManager<ApplicationUser>? userManager = null)
	{
		_httpContext = httpContext;
		_serviceScopeFactory = serviceScopeFactory;
		_userManager = userManager;
		_userId = GetCurrentUserId();
		_userType = LoadUserType(_userId);
		_affiliateID = LoadAffiliateID(_userId);
		_vendorID = LoadVendorID(_userId);
		_mobile = LoadMobile(_userId);
		_userName = LoadUserName(_userId);
	}

	/// <summary>
	/// For callers that already know the user id and have no request. Session-backed state then
	/// lives only in the instance field.
	/// </summary>
	public BlazorWebProfile(string userId, IServiceScopeFactory serviceScopeFactory, UserManager<ApplicationUser> userManager)
	{
		_httpContext = null;
		_serviceScopeFactory = serviceScopeFactory;
		_userManager = userManager;
		_userId = userId;
		_userType = LoadUserType(userId);
		_affiliateID = LoadAffiliateID(userId);
		_vendorID = LoadVendorID(userId);
		_mobile = LoadMobile(userId);
		_userName = LoadUserName(userId);
	}

	/// <summary>
	/// Each Load method opens its own scope and context, so construction runs three separate
	/// QlmProfiles queries. It returns 0 when the id or factory is missing, when no row matches, or
	/// when any exception occurs.
	/// </summary>
	private int LoadUserType(string? userId)
	{
		try
		{
			if (string.IsNullOrEmpty(userId) || _serviceScopeFactory == null)
				return 0;

			using var scope = _serviceScopeFactory.CreateScope();
			var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
			return dbContext.QlmProfiles.AsNoTracking().FirstOrDefault(p => p.UserId == userId)?.UserType ?? 0;
		}
		catch
		{
			return 0;
		}
	}
	private string LoadAffiliateID(string? userId)
	{
		try
		{
			if (string.IsNullOrEmpty(userId) || _userManager == null)
				return string.Empty;
			// Blocks on the async lookup. A missing user gives an empty string.
			var user = _userManager.FindByIdAsync(userId).GetAwaiter().GetResult();
			return user?.AffiliateID ?? string.Empty;
		}
		catch
		{
			return string.Empty;
		}
	}
	private string LoadVendorID(string? userId)
	{
		try
		{
			if (string.IsNullOrEmpty(userId) || _serviceScopeFactory == null)
				return string.Empty;
			using var scope = _serviceScopeFactory.CreateScope();
			var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
			return dbContext.QlmProfiles.AsNoTracking().FirstOrDefault(p => p.UserId == userId)?.VendorID ?? string.Empty;
		}
		catch
		{
			return string.Empty;
		}
	}
	private string LoadMobile(string? userId)
	{
		try
		{
			if (string.IsNullOrEmpty(userId) || _serviceScopeFactory == null)
				return string.Empty;
			using var scope = _serviceScopeFactory.CreateScope();
			var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
			return dbContext.QlmProfiles.AsNoTracking().FirstOrDefault(p => p.UserId == userId)?.Mobile ?? string.Empty;
		}
		catch
		{
			return string.Empty;
		}
	}
	private string LoadUserName(string? userId)
	{
		try
		{
			if (string.IsNullOrEmpty(userId) || _userManager == null)
				return string.Empty;
			var user = _userManager.FindByIdAsync(userId).GetAwaiter().GetResult();
			return user?.UserName ?? string.Empty;
		}
		catch
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Returns null for an unauthenticated or absent principal. It prefers the user manager, which
	/// resolves the stored user and returns its Id, or null if none is stored. Otherwise it falls
	/// back to a claim.
	/// </summary>
	private string? GetCurrentUserId()
	{
		try
		{
			if (_httpContext?.User?.Identity?.IsAuthenticated != true)
				return null;

			if (_userManager != null)
			{
				var user = _userManager.GetUserAsync(_httpContext.User).GetAwaiter().GetResult();
				return user?.Id;
			}

			// Without a user manager, the id is read from this fixed claim type. A principal
			// lacking the claim yields null.
			var userId = _httpContext.User.FindFirst("e3a17b1c-3f3e-4c5a-9b2a-1f2d3c4e5f60");
			return userId?.Value;
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Needs both an authenticated request and a user manager; otherwise it returns null.
	/// </summary>
	private ApplicationUser? GetCurrentUser()
	{
		try
		{
			if (_httpContext?.User?.Identity?.IsAuthenticated != true || _userManager == null)
				return null;

			return _userManager.GetUserAsync(_httpContext.User).GetAwaiter().GetResult();
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Reads the current user's row without tracking. It returns null on a missing id, missing
	/// factory, no row or an exception.
	/// </summary>
	private QlmProfile? LoadCurrentQlmProfile()
	{
		try
		{
			if (string.IsNullOrEmpty(_userId) || _serviceScopeFactory == null)
				return null;

			using var scope = _serviceScopeFactory.CreateScope();
			var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

			return dbContext.QlmProfiles
				.AsNoTracking()
				.FirstOrDefault(p => p.UserId == _userId);
		}
		catch
		{
			return null;
		}
	}

	/// <summary>
	/// Get returns the value cached at construction, so a set on the same instance is not reflected
	/// by a later get.
	/// </summary>
	public string AffiliateID
	{
		get => _affiliateID;
		set
		{
			try
			{
				var user = GetCurrentUser();
				// With no authenticated request user, the assignment does nothing.
				if (user != null)
				{
					user.AffiliateID = value;
					var result = _userManager?.UpdateAsync(user).GetAwaiter().GetResult();
					// A failed identity update becomes an InvalidOperationException whose message
					// joins the error descriptions with "; ".
					if (result != null && !result.Succeeded)
						throw new InvalidOperationException(string.Join("; ", result.Errors.Select(e => e.Description)));
				}
			}
			catch { throw; }
		}
	}

	/// <summary>
	/// The setter upserts the profile row, while the getter keeps returning the cached value.
	/// </summary>
	public string VendorID
	{
		get => _vendorID;
		set
		{
			try
			{
				if (string.IsNullOrEmpty(_userId) || _serviceScopeFactory == null)
					return;

				using var scope = _serviceScopeFactory.CreateScope();
				var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
				// Queried with tracking, unlike the reads, so SaveChanges persists the edits to a
				// loaded row.
				var existing = dbContext.QlmProfiles.FirstOrDefault(p => p.UserId == _userId);
				if (existing == null)
				{
					// A user without a row gets one created here, stamped with UTC time.
					existing = new QlmProfile { UserId = _userId, LastModified = DateTime.UtcNow };
					dbContext.QlmProfiles.Add(existing);
				}
				existing.VendorID = value;
				existing.LastModified = DateTime.UtcNow;
				dbContext.SaveChanges();
			}
			catch { throw; }
		}
	}

	public int UserType => _userType;

	public string UserName => _userName;

	/// <summary>
	/// Unlike the cached properties, each get queries the store, so it sees writes made elsewhere.
	/// Set follows the same upsert pattern as VendorID.
	/// </summary>
	public string Language
	{
		get
		{
			try
			{
				if (string.IsNullOrEmpty(_userId) || _serviceScopeFactory == null)
					return string.Empty;

				using var scope = _serviceScopeFactory.CreateScope();
				var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

				var profile = dbContext.QlmProfiles
					.AsNoTracking()
					.FirstOrDefault(p => p.UserId == _userId);
				return profile?.Language ?? string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}
		set
		{
			try
			{
				if (string.IsNullOrEmpty(_userId) || _serviceScopeFactory == null)
					return;

				using var scope = _serviceScopeFactory.CreateScope();
				var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
				var existing = dbContext.QlmProfiles.FirstOrDefault(p => p.UserId == _userId);
				if (existing == null)
				{
					existing = new QlmProfile { UserId = _userId, LastModified = DateTime.UtcNow };
					dbContext.QlmProfiles.Add(existing);
				}
				existing.Language = value;
				existing.LastModified = DateTime.UtcNow;
				dbContext.SaveChanges();
			}
			catch { throw; }
		}
	}

	/// <summary>
	/// Virtual, but it otherwise follows the same live-read and upsert pattern as Language.
	/// </summary>
	public virtual string DefaultSearch
	{
		get
		{
			try
			{
				if (string.IsNullOrEmpty(_userId) || _serviceScopeFactory == null)
					return string.Empty;

				using var scope = _serviceScopeFactory.CreateScope();
				var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

				var profile = dbContext.QlmProfiles
					.AsNoTracking()
					.FirstOrDefault(p => p.UserId == _userId);
				return profile?.DefaultSearch ?? string.Empty;
			}
			catch { }
			// Reached when the query throws, because the empty catch falls through to here.
			return string.Empty;
		}
		set
		{
			try
			{
				if (string.IsNullOrEmpty(_userId))
					return;
				if (_serviceScopeFactory == null)
					return;

				using var scope = _serviceScopeFactory.CreateScope();
				var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
				var existing = dbContext.QlmProfiles.FirstOrDefault(p => p.UserId == _userId);
				if (existing == null)
				{
					existing = new QlmProfile { UserId = _userId, LastModified = DateTime.UtcNow };
					dbContext.QlmProfiles.Add(existing);
				}
				existing.DefaultSearch = value;
				existing.LastModified = DateTime.UtcNow;
				dbContext.SaveChanges();
			}
			catch { throw; }
		}
	}

	/// <summary>
	/// Session-backed per request. It falls back to the instance field only when there is no
	/// session or reading it throws.
	/// </summary>
	public string DefaultCreateLicenseKeyProperties
	{
		get
		{
			try
			{
				var session = _httpContext?.Session;
				// When a session exists but lacks the key, this returns empty rather than the
				// field value.
				if (session != null)
					return session.GetString(CreateLicenseKeyPropertiesSessionKey) ?? string.Empty;
			}
			catch { }
			return _defaultCreateLicenseKeyProperties ?? string.Empty;
		}
		set
		{
			// The field is written first, so the value survives even when there is no session or
			// the session write throws.
			_defaultCreateLicenseKeyProperties = value;
			try
			{
				var session = _httpContext?.Session;
				if (session != null)
					session.SetString(CreateLicenseKeyPropertiesSessionKey, value ?? string.Empty);
			}
			catch { }
		}
	}
}
