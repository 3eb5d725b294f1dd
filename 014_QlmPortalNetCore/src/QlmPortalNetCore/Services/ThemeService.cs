/*
 * Keeps one theme name and one font size in memory per instance and mirrors them into the
 * signed-in user's QlmProfiles row. Setters update the in-memory value first and then save it to
 * the profile row found by the NameIdentifier claim, creating the row if none exists. Load methods
 * read that row back and replace the in-memory value when a usable value is found. Each database
 * call runs in a new DI scope with its own ApplicationDbContext. Anonymous users, a missing claim
 * and any exception inside the save and load methods leave memory as it is and never reach the
 * caller.
 */
using Microsoft.EntityFrameworkCore;
using QlmServerHelper.Data;

namespace QlmPortalNetCore.Services
{
    /// <summary>
    /// Holds one theme and one font size per instance, starting at the defaults until a Load method
    /// or setter changes them. Only signed-in users with a user id claim (NameIdentifier) are read from or written
    /// to the database.
    /// </summary>
    public class ThemeService
    {
        /// <summary>
        /// Read on every save or load, so the user is taken from the current request; a null
        /// HttpContext counts as not signed in.
        /// </summary>
        private readonly IHttpContextAccessor _httpContextAccessor;
        /// <summary>
        /// Lets each save or load create and dispose its own ApplicationDbContext instead of
        /// keeping one for the life of this service.
        /// </summary>
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private const string DefaultTheme = "blazing-dark";
        private const string DefaultFontSize = "medium";
        /// <summary>
        /// Can hold any string passed to SetThemeAsync, including names not in ValidThemes;
        /// GetCurrentTheme filters it on read.
        /// </summary>
        private string _currentTheme = DefaultTheme;
        private string _currentFontSize = DefaultFontSize;

        // All valid DevExpress theme names
        private static readonly HashSet<string> ValidThemes = new(StringComparer.OrdinalIgnoreCase)
        {
            "blazing-berry", "blazing-dark", "mountain-view",
            "office-white", "purple", "purple-dark",
            "fluent-light-blue", "fluent-light-purple", "fluent-light-green",
            "fluent-dark-blue", "fluent-dark-purple"
        };

        public ThemeService(IHttpContextAccessor httpContextAccessor, IServiceScopeFactory serviceScopeFactory)
        {
            _httpContextAccessor = httpContextAccessor;
            _serviceScopeFactory = serviceScopeFactory;
        }

        public string GetCurrentTheme()
        {
            // SetThemeAsync stores any name unchecked, so the list check happens here on read. An
            // unknown name yields DefaultTheme; a known one is given as its key ("Purple" is "purple").
            return IsValidTheme(_currentTheme) ? _currentTheme.ToLowerInvariant() : DefaultTheme;
        }

        public string GetCurrentFontSize()
        {
            // Returned unchecked: lowercase after SetFontSizeAsync, but in whatever case the
            // database held after LoadFontSizeFromDatabaseAsync.
            return _currentFontSize;
        }

        private static bool IsValidTheme(string? theme)
        {
            // Lookup ignores case, so "Purple" passes.
            return !string.IsNullOrEmpty(theme) && ValidThemes.Contains(theme);
        }

        /// <summary>
        /// Only the prefix is checked, ignoring case and the list, so "FLUENT-anything" gives true
        /// and null gives false.
        /// </summary>
        public static bool IsFluentTheme(string? theme)
        {
            return theme != null && theme.StartsWith("fluent-", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Prefix test only: "fluent-dark-blue" gives true and "fluent-light-blue" gives false.
        /// </summary>
        public static bool IsFluentDarkTheme(string? theme)
        {
            return theme != null && theme.StartsWith("fluent-dark", StringComparison.OrdinalIgnoreCase);
        }

        public async Task SetThemeAsync(string themeName)
        {
            // Set before the save, so the value shows in memory even when the save is skipped or
            // fails. The raw name is saved too, so an unlisted name is reset by the next theme
            // load.
            _currentTheme = themeName;
            await SaveThemeToDatabaseAsync(themeName);
        }

        public async Task SetFontSizeAsync(string fontSize)
        {
            // Outside any try, so a null fontSize throws here before anything is stored.
            _currentFontSize = fontSize.ToLower();
            await SaveFontSizeToDatabaseAsync(_currentFontSize);
        }

        /// <summary>
        /// The in-memory theme is assigned before the first await, so it is already set when this
        /// returns. The save keeps running on its own, and its database errors are caught inside
        /// SaveThemeToDatabaseAsync.
        /// </summary>
        public void SetTheme(string themeName)
        {
            // Call async version and forget
            _ = SetThemeAsync(themeName);
        }

        private async Task SaveThemeToDatabaseAsync(string themeName)
        {
            try
            {
                var httpContext = _httpContextAccessor.HttpContext;
                // Comparing with true treats a null context, a null identity and an
                // unauthenticated user the same way.
                if (httpContext?.User.Identity?.IsAuthenticated != true)
                    return;

                var userId = httpContext.User.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)?.Value;
                if (string.IsNullOrEmpty(userId))
                    return;

                using var scope = _serviceScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                // Looks up this user's profile by UserId; if none is found, a new one is added and
                // the same SaveChangesAsync inserts it.
                var existingProfile = await dbContext.QlmProfiles.FirstOrDefaultAsync(q => q.UserId == userId);
                if (existingProfile == null)
                {
                    existingProfile = new QlmServerHelper.Data.QlmProfile { UserId = userId, LastModified = DateTime.UtcNow };
                    await dbContext.QlmProfiles.AddAsync(existingProfile);
                }
                existingProfile.Theme = themeName;
                existingProfile.LastModified = DateTime.UtcNow;
                await dbContext.SaveChangesAsync();
            }
            catch
            {
                // Ignore database errors
            }
        }

        public async Task<string?> LoadThemeFromDatabaseAsync()
        {
            try
            {
                var httpContext = _httpContextAccessor.HttpContext;
                if (httpContext?.User.Identity?.IsAuthenticated != true)
                    return null;

                var userId = httpContext.User.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)?.Value;
                if (string.IsNullOrEmpty(userId))
                    return null;

                using var scope = _serviceScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                var profile = await dbContext.QlmProfiles.FirstOrDefaultAsync(q => q.UserId == userId);
                // A missing row or an empty theme returns null and leaves the in-memory theme
                // unchanged.
                if (profile == null || string.IsNullOrEmpty(profile.Theme))
                    return null;

                // Validate against actual DevExpress theme names
                if (IsValidTheme(profile.Theme))
                {
                    // Keeps the stored casing; GetCurrentTheme lowercases it on read.
                    _currentTheme = profile.Theme;
                    return profile.Theme;
                }
                // Stored theme is not valid - reset to default
                _currentTheme = DefaultTheme;
                // An unlisted stored name such as "foo" is overwritten with the default and saved,
                // so later loads return the default directly.
                profile.Theme = DefaultTheme;
                profile.LastModified = DateTime.UtcNow;
                await dbContext.SaveChangesAsync();
                return DefaultTheme;
            }
            catch
            {
                // Ignore database errors - use default theme
            }
            // Reached only through the catch. If the reset save above threw, the in-memory theme
            // is already the default but null is returned.
            return null;
        }

        public async Task<string?> LoadFontSizeFromDatabaseAsync()
        {
            try
            {
                var httpContext = _httpContextAccessor.HttpContext;
                if (httpContext?.User.Identity?.IsAuthenticated != true)
                    return null;

                var userId = httpContext.User.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)?.Value;
                if (string.IsNullOrEmpty(userId))
                    return null;

                using var scope = _serviceScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                var profile = await dbContext.QlmProfiles.FirstOrDefaultAsync(q => q.UserId == userId);
                // The font size is kept in LayoutSettings; any non-empty string is accepted
                // without a check or lowercasing.
                if (profile != null && !string.IsNullOrEmpty(profile.LayoutSettings))
                {
                    _currentFontSize = profile.LayoutSettings;
                    return profile.LayoutSettings;
                }
            }
            catch
            {
                // Ignore database errors - use default font size
            }
            // Returned when there is no row, the value is empty, or an exception was swallowed;
            // the current font size stays as it was.
            return null;
        }

        private async Task SaveFontSizeToDatabaseAsync(string fontSize)
        {
            try
            {
                var httpContext = _httpContextAccessor.HttpContext;
                if (httpContext?.User.Identity?.IsAuthenticated != true)
                    return;

                var userId = httpContext.User.FindFirst(System.Security.Claims.ClaimTypes.NameIdentifier)?.Value;
                if (string.IsNullOrEmpty(userId))
                    return;

                using var scope = _serviceScopeFactory.CreateScope();
                var dbContext = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
                var existingProfile = await dbContext.QlmProfiles.FirstOrDefaultAsync(q => q.UserId == userId);
                if (existingProfile == null)
                {
                    existingProfile = new QlmServerHelper.Data.QlmProfile { UserId = userId, LastModified = DateTime.UtcNow };
                    await dbContext.QlmProfiles.AddAsync(existingProfile);
                }
                // Already lowercased by SetFontSizeAsync, the only caller.
                existingProfile.LayoutSettings = fontSize;
                existingProfile.LastModified = DateTime.UtcNow;
                await dbContext.SaveChangesAsync();
            }
            catch
            {
                // Ignore database errors
            }
        }

    }
}
