/*
 * Reads the signed-in user's identity claims once, at construction, from the current HTTP context.
 * It keeps the user id, name, affiliate and vendor ids, user type, session token, the Identity
 * user record and the HTTP session in read-only fields. Per-circuit state lives in a
 * case-insensitive concurrent dictionary, and typed properties wrap fixed keys in it. Profile
 * preferences are read and written through ApplicationDbContext's QlmProfiles in a new DI scope
 * for each call. The string helpers write to both the dictionary and the HTTP session and read the
 * HTTP session first, while static helpers move a JSON-serialized SessionData through the HTTP
 * session under one key.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QlmServerHelper.Data;
using QlmServerUtils;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Services
{
    /// <summary>
    /// Manages user session data in Blazor Server environment
    /// Stores user information, authentication state, and session state variables
    /// </summary>
    public partial class QlmPortalSession
    {
        #region Private Fields

        /// <summary>
        /// Used once in the constructor, and again by GetHttpSession when no session was captured
        /// then.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Each profile call creates its own scope, so the DbContext it resolves is disposed when
        /// that call ends rather than living as long as this object.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly UserManager<ApplicationUser> _userManager;
        private readonly QlmPortalApp _portalApp;
        /// <summary>
        /// Filled lazily by GetAffiliate; null means not loaded yet or the last lookup found
        /// nothing or failed.
        /// </summary>
        private QlmUserGroup? _affiliate;
        private ApplicationUser? _user;
        /// <summary>
        /// Assigned only for authenticated users and only if reading HttpContext.Session did not
        /// throw; otherwise it stays null and GetHttpSession falls back to the accessor.
        /// </summary>
        private readonly ISession _cachedSession;
        /// <summary>
        /// These claim-derived fields stay null for an unauthenticated request, and _userType stays
        /// 0 whenever its claim is missing or not an integer.
        /// </summary>
        private readonly string _userId;
        private readonly string _userName;
        private readonly string _affiliateId;
        private readonly string _vendorId;
        private readonly int _userType;
        private readonly string _sessionToken;
        /// <summary>
        /// Starts true; this class only stores and exposes it.
        /// </summary>
        private bool _optimizeEmailLoading = true;

        // Thread-safe in-memory cache to store additional Blazor Server session values
        private readonly ConcurrentDictionary<string, object> _sessionValues = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The HttpContext passed to the constructor, kept apart from the accessor's context; it is
        /// only exposed through Context.
        /// </summary>
        private readonly HttpContext? _context;
        private BlazorWebProfile _userProfile;
        /// <summary>
        /// Keys into _sessionValues; because that dictionary compares keys with OrdinalIgnoreCase,
        /// "customersdatatable" reaches the same entry as this constant.
        /// </summary>
        private const string CustomersDataTableKey = "CustomersDataTable";
        private const string RefreshLicensesKey = "RefreshLicenses";
        private const string CurrentQueryKey = "CurrentQuery";
        private const string ProductsKey = "Products";
        private const string FeaturesKey = "Features";
        private const string CLProductPropertiesKey = "CLProductProperties";
        private const string SelectedLicenseKeysKey = "SelectedLicenseKeys";

        /// <summary>
        /// Session storage key for passing session data between the SignalR circuit and HTTP requests
        /// </summary>
        private const string SessionDataKey = "QlmPortalSession";

        #endregion

        #region Constructor

        /// <summary>
        /// The first three services are required and throw ArgumentNullException when null;
        /// portalApp and profile are stored even when null, which GetAffiliate checks for.
        /// </summary>
        public QlmPortalSession(
            IHttpContextAccessor httpContextAccessor,
            IServiceScopeFactory serviceScopeFactory,
            UserManager<ApplicationUser> userManager,
            QlmPortalApp? portalApp = null,
            HttpContext? context = null,
            BlazorWebProfile? profile = null)
        {
            _httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
            _serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
            _userManager = userManager ?? throw new ArgumentNullException(nameof(userManager));
            _portalApp = portalApp!;
            _context = context;
            _userProfile = profile!;

            var httpContext = _httpContextAccessor.HttpContext;
            // Only an authenticated principal fills the fields, so an anonymous request leaves
            // _userId null and IsAuthenticated false.
            if (httpContext?.User?.Identity?.IsAuthenticated == true)
            {
                _userId = _userManager.GetUserId(httpContext.User)!;
                _userName = httpContext.User.Identity.Name!;
                // Looks up the "AffiliateID" claim type first, then "affiliateid"; if neither
                // exists the field is null.
                _affiliateId = httpContext.User.FindFirst("AffiliateID")?.Value ?? httpContext.User.FindFirst("affiliateid")?.Value!;
                _vendorId = httpContext.User.FindFirst("VendorID")?.Value ?? httpContext.User.FindFirst("vendorid")?.Value!;
                _sessionToken = httpContext.User.FindFirst("SessionToken")?.Value!;

                // On a missing or non-numeric claim TryParse fails and _userType keeps its default
                // of 0.
                if (int.TryParse(httpContext.User.FindFirst("UserType")?.Value, out var userType))
                {
                    _userType = userType;
                }

                try
                {
                    // A constructor cannot await, so the lookup blocks; any exception is swallowed
                    // and leaves _user null.
                    _user = _userManager.GetUserAsync(httpContext.User).GetAwaiter().GetResult();
                }
                catch { }

                try
                {
                    // Reading HttpContext.Session throws when session middleware is not
                    // configured; that case is swallowed and _cachedSession stays null.
                    _cachedSession = httpContext.Session;
                }
                catch { }
            }
        }

        #endregion

        #region Public Properties

        public string UserId => _userId;
        public string UserName => _userName;
        public string AffiliateId => this._affiliateId;
        public string VendorId => _vendorId;
        public int UserType => _userType;
        public string SessionToken => _sessionToken;
        public ApplicationUser? User => _user;
        public HttpContext? Context => _context;
        public BlazorWebProfile UserProfile { get => _userProfile; set => _userProfile = value; }
        /// <summary>
        /// Depends on whether a user id was obtained, not on the identity flag: an authenticated
        /// principal for which GetUserId returns null still reads as not authenticated.
        /// </summary>
        public bool IsAuthenticated => !string.IsNullOrEmpty(_userId);

        public bool OptimizeEmailLoading { get => _optimizeEmailLoading; set => _optimizeEmailLoading = value; }

        #endregion

        /// <summary>
        /// Gets the current affiliate for the authenticated user.
        /// </summary>
        public QlmUserGroup? GetAffiliate()
        {
            // Only a non-null result is reused; a null lookup is not cached, so the next call asks
            // the portal app again.
            if (_affiliate != null)
                return _affiliate;

            if (string.IsNullOrEmpty(this._affiliateId))
                return null;

            try
            {
                if (_portalApp == null)
                    return null;

                // Passes this session so the app's user-group cache can use it for the lookup.
                _affiliate = _portalApp.GetCachedUserGroup(this._affiliateId, this);
                return _affiliate;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Refreshes the affiliate cache
        /// </summary>
        public void RefreshAffiliate()
        {
            // Clearing first forces a fresh lookup; the result is not returned here and is read
            // back through GetAffiliate.
            _affiliate = null;
            GetAffiliate();
        }

        #region Custom Profile Properties Support

        /// <summary>
        /// Lowercases the name, so "Language" and "LANGUAGE" both map to profile.Language; an
        /// unknown name, no profile row, no user id or any exception all give null.
        /// </summary>
        public async Task<string?> GetProfilePropertyAsync(string propertyName)
        {
            if (string.IsNullOrEmpty(_userId) || _serviceScopeFactory == null)
                return null;

            try
            {
                using var scope = _serviceScopeFactory.CreateScope();
                var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

                // Read-only query, so AsNoTracking skips change tracking for the loaded row.
                var profile = await context.QlmProfiles
                    .AsNoTracking()
                    .FirstOrDefaultAsync(p => p.UserId == this._userId);

                if (profile != null)
                {
                    var normalizedName = propertyName.ToLowerInvariant();
                    return normalizedName switch
                    {
                        "language" => profile.Language,
                        "defaultsearch" => profile.DefaultSearch,
                        "defaultcreatelicensekeyproperties" => profile.DefaultCreateLicenseKeyProperties,
                        "clientlayoutlicenses" => profile.ClientLayoutLicenses,
                        "clientlayoutcustomers" => profile.ClientLayoutCustomers,
                        "clientlayoutsplitter" => profile.ClientLayoutSplitter,
                        "clientlayoutlicensedetails" => profile.ClientLayoutLicenseDetails,
                        _ => null
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Finds or creates the user's profile row; a new row is added to the context but saved
        /// only when the name matches a known property, so an unknown name returns false and
        /// nothing reaches the database.
        /// </summary>
        public async Task<bool> SetProfilePropertyAsync(string propertyName, string value)
        {
            if (string.IsNullOrEmpty(this._userId) || _serviceScopeFactory == null)
                return false;

            try
            {
                using var scope = _serviceScopeFactory.CreateScope();
                var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

                var profile = await context.QlmProfiles.FirstOrDefaultAsync(p => p.UserId == this._userId);

                if (profile == null)
                {
                    profile = new QlmProfile
                    {
                        UserId = this._userId,
                        LastModified = DateTime.UtcNow
                    };
                    // Queued as an insert; it is written only by the SaveChangesAsync below.
                    await context.QlmProfiles.AddAsync(profile);
                }

                var normalizedName = propertyName.ToLowerInvariant();
                bool updated = true;
                switch (normalizedName)
                {
                    case "language":
                        profile.Language = value;
                        break;
                    case "defaultsearch":
                        profile.DefaultSearch = value;
                        break;
                    case "defaultcreatelicensekeyproperties":
                        profile.DefaultCreateLicenseKeyProperties = value;
                        break;
                    case "clientlayoutlicenses":
                        profile.ClientLayoutLicenses = value;
                        break;
                    case "clientlayoutcustomers":
                        profile.ClientLayoutCustomers = value;
                        break;
                    case "clientlayoutsplitter":
                        profile.ClientLayoutSplitter = value;
                        break;
                    case "clientlayoutlicensedetails":
                        profile.ClientLayoutLicenseDetails = value;
                        break;
                    default:
                        updated = false;
                        break;
                }

                // LastModified is stamped in the same save as the changed value.
                if (updated)
                {
                    profile.LastModified = DateTime.UtcNow;
                    await context.SaveChangesAsync();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        #endregion

        #region Blazor Server State Management

        /// <summary>
        /// Returns null both when the key is absent and when the stored object is not a T; for
        /// example the bool stored by RefreshLicenses reads as null through
        /// Get&lt;string&gt;("RefreshLicenses").
        /// </summary>
        public T? Get<T>(string key) where T : class
        {
            if (_sessionValues.TryGetValue(key, out var value))
                return value as T;

            return null;
        }

        /// <summary>
        /// Setting null removes the entry, so a later Get returns null exactly as if the key had
        /// never been set.
        /// </summary>
        public void Set<T>(string key, T? value) where T : class
        {
            if (value == null)
            {
                _sessionValues.TryRemove(key, out _);
                return;
            }

            _sessionValues[key] = value;
        }

        public void Remove(string key)
        {
            _sessionValues.TryRemove(key, out _);
        }

        /// <summary>
        /// Empties only the in-memory values, the RefreshLicenses flag included; the HTTP session
        /// is not touched.
        /// </summary>
        public void Clear()
        {
            _sessionValues.Clear();
        }

        #region Business Logic Properties

        public DataTable? CustomersDataTable
        {
            get => Get<DataTable>(CustomersDataTableKey);
            set => Set(CustomersDataTableKey, value);
        }

        /// <summary>
        /// Flag indicating if licenses list needs refresh (thread-safe version)
        /// </summary>
        public bool RefreshLicenses
        {
            // Read directly because Get<T> requires a reference type; a missing key or a non-bool
            // value reads as false.
            get => _sessionValues.TryGetValue(RefreshLicensesKey, out var value) && value is bool refresh && refresh;
            // Stores a boxed bool, so setting false keeps an entry instead of removing it.
            set => _sessionValues[RefreshLicensesKey] = value;
        }

        public string? CurrentQuery
        {
            get => Get<string>(CurrentQueryKey);
            set => Set(CurrentQueryKey, value);
        }

        /// <summary>
        /// Stored under ProductsKey ("Products"), not under a key named after the property.
        /// </summary>
        public string? SelectedProduct
        {
            get => Get<string>(ProductsKey);
            set => Set(ProductsKey, value);
        }

        public string? SelectedFeatures
        {
            get => Get<string>(FeaturesKey);
            set => Set(FeaturesKey, value);
        }

        public string? ProductPropertiesOverride
        {
            get => Get<string>(CLProductPropertiesKey);
            set => Set(CLProductPropertiesKey, value);
        }

        public List<string>? SelectedLicenseKeys
        {
            get => Get<List<string>>(SelectedLicenseKeysKey);
            set => Set(SelectedLicenseKeysKey, value);
        }

        #endregion

        #endregion

        #region Session String Helpers

        /// <summary>
        /// Prefers the session captured at construction; otherwise asks the accessor's current
        /// context, which may have no HttpContext, and returns null if reading Session throws.
        /// </summary>
        public ISession? GetHttpSession()
        {
            if (_cachedSession != null)
                return _cachedSession;

            try
            {
                return _httpContextAccessor?.HttpContext?.Session;
            }
            catch
            {
                return null;
            }
        }

        // Session string helpers
        public string? GetSessionString(string key)
        {
            // When an HTTP session exists its answer is returned even if it is null, so the
            // in-memory fallback is used only when there is no session or reading it throws.
            try
            {
                var session = GetHttpSession();
                if (session != null)
                    return session.GetString(key);
            }
            catch { }

            // Fallback to in-memory storage
            return Get<string>(key);
        }

        /// <summary>
        /// Writes the in-memory copy first, so the value is kept even if the HTTP session write
        /// fails; a null value removes the key from both stores.
        /// </summary>
        public void SetSessionString(string key, string? value)
        {
            // Also store in in-memory storage for consistency
            Set(key, value);
            
            try
            {
                var session = GetHttpSession();
                if (session != null)
                {
                    if (value == null)
                        session.Remove(key);
                    else
                        session.SetString(key, value);
                }
            }
            catch { }
        }

        #endregion

        #region Session Transfer Helpers

        /// <summary>
        /// Stores session data in the HTTP session context.
        /// </summary>
        public void StoreInSession(HttpContext httpContext, SessionData sessionData)
        {
            // Does nothing when there is no session; serialization or write errors are swallowed,
            // and each call overwrites the previous value under SessionDataKey.
            if (httpContext?.Session == null)
                return;

            try
            {
                var json = JsonSerializer.Serialize(sessionData);
                httpContext.Session.SetString(SessionDataKey, json);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Retrieves session data from HTTP session context.
        /// </summary>
        public static SessionData? RetrieveFromSession(HttpContext httpContext)
        {
            if (httpContext?.Session == null)
                return null;

            try
            {
                var json = httpContext.Session.GetString(SessionDataKey);
                if (string.IsNullOrEmpty(json))
                    return null;

                // Deserializing the JSON text "null" yields null, which is passed straight to the
                // caller; malformed JSON throws and is turned into null below.
                var sessionData = JsonSerializer.Deserialize<SessionData>(json);
                return sessionData!;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Clears session data from HTTP session context.
        /// </summary>
        public static void ClearFromSession(HttpContext httpContext)
        {
            if (httpContext?.Session == null)
                return;

            try
            {
                // Removes only the SessionData entry; other keys in the HTTP session stay.
                httpContext.Session.Remove(SessionDataKey);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Data structure for passing session information between SignalR circuit and HTTP request.
        /// </summary>
        public class SessionData
        {
            /// <summary>
            /// Serialized with default System.Text.Json options, which match property names
            /// case-sensitively on read, so renaming a property leaves data stored under the old
            /// name unread.
            /// </summary>
            public string? UserId { get; set; }
            public string? UserName { get; set; }
            public string? AffiliateId { get; set; }
            public string? VendorId { get; set; }
            public int UserType { get; set; }
            public string? SessionToken { get; set; }
            public string? ReturnUrl { get; set; }
            public bool RememberMe { get; set; }
            public int SelectedAuthMethodValue { get; set; }
            public string? ResultMessage { get; set; }
            public bool IsError { get; set; }
        }

        #endregion
    }
}
