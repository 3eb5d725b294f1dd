/*
 * Looks up the portal's time zone from a database parameter row, caches it for an hour, and
 * converts date-times between UTC and that zone. The constructor cleans the connection string and
 * starts a background load that fills the cache through the async getter. The async getter checks
 * the cache without locking, then under a lock queries the table and falls back to the server's
 * local zone when the row is missing, the id is unknown or the query fails. Either result is
 * cached. The synchronous members only read the cache and never query. ClearCache resets the state
 * so the next async call reloads.
 */
using Microsoft.Data.SqlClient;
using static QlmPortalNetCore.QlmPortalApp;
using QlmPortalNetCore.Components.Pages;
using System.Text.RegularExpressions;

namespace QlmPortalNetCore.Services
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    /// <summary>
    /// Service to manage timezone operations for the portal application
    /// Reads timezone configuration from the database and provides timezone conversion utilities
    /// </summary>
    public class TimeZoneService
    {
        private const string ClassName = nameof(TimeZoneService);
        private readonly string _connectionString;
        /// <summary>
        /// Holds either the zone found in the database or the local fallback. It is valid only
        /// while _timezoneLoaded is true and _lastLoadTime is under an hour old.
        /// </summary>
        private TimeZoneInfo? _cachedTimeZone;
        private bool _timezoneLoaded = false;
        private DateTime _lastLoadTime = DateTime.MinValue;
        /// <summary>
        /// Applies to the fallback too, so a missing or bad row is not retried until an hour after
        /// it was cached.
        /// </summary>
        private readonly TimeSpan _cacheExpiration = TimeSpan.FromHours(1);
        private readonly object _lockObject = new object();

        public TimeZoneService(IConfiguration configuration)
        {
            // A named connection string wins over the AppSettings key. With neither present, the
            // service cannot be constructed.
            string connString = configuration.GetConnectionString("DefaultConnection")
                ?? configuration["AppSettings:DefaultConnection"]
                ?? throw new InvalidOperationException("No connection string configured.");

            // Removes OLE DB style Provider segments, which SqlConnection rejects as an unknown
            // keyword. For example, "Provider=SQLOLEDB; Server=x;Database=y" becomes
            // "Server=x;Database=y".
            _connectionString = Regex.Replace(connString, @"Provider\s*=\s*[^;]+;?\s*", "", RegexOptions.IgnoreCase);

            // Pre-load timezone in background to avoid blocking requests
            _ = Task.Run(async () => await PreloadTimeZoneAsync());
        }

        /// <summary>
        /// Loads the portal timezone into the cache
        /// </summary>
        private async Task PreloadTimeZoneAsync()
        {
            try
            {
                // The returned zone is discarded. The call runs only for its side effect of
                // filling the cache.
                await GetPortalTimeZoneAsync();
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(ClassName, 187, EventType.Warning, "PreloadTimeZoneAsync", "",
                    $"Failed to pre-load portal timezone: {ex.Message}");
            }
        }

        /// <summary>
        /// Gets the portal's configured timezone from the GENPARAM table
        /// </summary>
        public async Task<TimeZoneInfo> GetPortalTimeZoneAsync()
        {
            // Return cached timezone if available and not expired
            var cachedTimeZone = _cachedTimeZone;
            // This fast path reads the fields without the lock. The local copy makes the null
            // check and the return use the same reference. If the zone loaded at 10:00 UTC, a call
            // at 10:59 is served from the cache, but at 11:00 the gap equals the hour, the test
            // fails, and the zone is reloaded.
            if (_timezoneLoaded && cachedTimeZone != null && (DateTime.UtcNow - _lastLoadTime) < _cacheExpiration)
            {
                return cachedTimeZone;
            }

            // Only one thread loads at a time. Threads that waited on the lock usually find a
            // fresh cache in the second check below. The method has no await, so the query runs
            // synchronously on the calling thread.
            lock (_lockObject)
            {
                // Double-check pattern for thread safety
                if (_timezoneLoaded && _cachedTimeZone != null && (DateTime.UtcNow - _lastLoadTime) < _cacheExpiration)
                {
                    return _cachedTimeZone;
                }

                try
                {
                    const string sql = @"SELECT Note FROM TC_PORTAL.dbo.GENPARAM WHERE Titre = 'GLOBAL_WINDOWS_TIMEZONE_ID'";

                    using (var connection = new SqlConnection(_connectionString))
                    {
                        connection.Open();

                        using (var command = connection.CreateCommand())
                        {
                            command.CommandText = sql;
                            // ExecuteScalar returns the Note column of the first matching row, or
                            // null when there are no rows. A DBNull value turns into an empty
                            // string and is caught by the whitespace test.
                            var result = command.ExecuteScalar();

                            if (result != null && !string.IsNullOrWhiteSpace(result.ToString()))
                            {
                                // The value is trimmed because FindSystemTimeZoneById needs the id
                                // to match exactly, and stray spaces from the column would fail
                                // the lookup.
                                string tzIdentifier = result.ToString()!.Trim();

                                try
                                {
                                    _cachedTimeZone = TimeZoneInfo.FindSystemTimeZoneById(tzIdentifier);

                                    QlmPortal.LogEvent(ClassName, 182, EventType.Info, "LoadTimeZoneFromDatabase", "",
                                        $"Portal timezone loaded successfully: {tzIdentifier}");

                                    // The loaded flag and timestamp are set only after a
                                    // successful lookup. Either exception below falls through to
                                    // the local fallback at the end.
                                    _timezoneLoaded = true;
                                    _lastLoadTime = DateTime.UtcNow;
                                    return _cachedTimeZone;
                                }
                                catch (TimeZoneNotFoundException)
                                {
                                    QlmPortal.LogEvent(ClassName, 183, EventType.Warning, "LoadTimeZoneFromDatabase", "",
                                        $"Timezone not found on system: '{tzIdentifier}'. Using system local timezone instead.");
                                }
                                catch (InvalidTimeZoneException)
                                {
                                    QlmPortal.LogEvent(ClassName, 184, EventType.Warning, "LoadTimeZoneFromDatabase", "",
                                        $"Invalid timezone '{tzIdentifier}'. Using system local timezone instead.");
                                }
                            }
                            else
                            {
                                QlmPortal.LogEvent(ClassName, 185, EventType.Info, "LoadTimeZoneFromDatabase", "",
                                    "Timezone configuration not found in GENPARAM table. Using system local timezone.");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors from opening the connection or running the query are logged and not
                    // rethrown, so the caller still gets the fallback zone.
                    QlmPortal.LogEvent(ClassName, 186, EventType.Error, "LoadTimeZoneFromDatabase", "",
                        $"Error loading timezone from database: {ex.Message}");
                }

                // Fallback to system local timezone
                _cachedTimeZone = TimeZoneInfo.Local;
                _timezoneLoaded = true;
                _lastLoadTime = DateTime.UtcNow;
                return _cachedTimeZone;
            }
        }

        /// <summary>
        /// Gets the portal's configured timezone synchronously (uses cached value if available)
        /// </summary>
        public TimeZoneInfo GetPortalTimeZone()
        {
            var cachedTimeZone = _cachedTimeZone;
            // Before the background load finishes, or after ClearCache, this returns the server's
            // local zone without caching it. Synchronous callers can therefore see a different
            // zone until an async call reloads.
            if (!_timezoneLoaded || cachedTimeZone == null)
            {
                // Return local timezone as fallback
                return TimeZoneInfo.Local;
            }

            return cachedTimeZone;
        }

        /// <summary>
        /// Converts UTC datetime to portal timezone
        /// </summary>
        public async Task<DateTime?> ConvertUtcToPortalTimeZoneAsync(DateTime? utcDateTime)
        {
            // Null and DateTime.MinValue both mean "no date" and are returned unchanged, with no
            // conversion.
            if (!utcDateTime.HasValue || utcDateTime.Value == DateTime.MinValue)
                return utcDateTime;

            var portalTimeZone = await GetPortalTimeZoneAsync();
            // SpecifyKind relabels the value without shifting it, so even a Local-kind input is
            // read as UTC. For example, 12:00 becomes 14:00 in a zone at UTC+2.
            var utcKind = DateTime.SpecifyKind(utcDateTime.Value, DateTimeKind.Utc);
            var converted = TimeZoneInfo.ConvertTimeFromUtc(utcKind, portalTimeZone);

            return converted;
        }

        /// <summary>
        /// Converts UTC datetime to portal timezone (synchronous version)
        /// </summary>
        public DateTime? ConvertUtcToPortalTimeZone(DateTime? utcDateTime)
        {
            if (!utcDateTime.HasValue || utcDateTime.Value == DateTime.MinValue)
                return utcDateTime;

            var portalTimeZone = GetPortalTimeZone();

            // Logs the input and its original Kind, so a value that was not really UTC can be
            // spotted in the debug output.
            QlmPortal.LogEvent(ClassName, 179, EventType.Debug, "ConvertUtcToPortalTimeZone", "",
                $"UTC: {utcDateTime.Value:yyyy-MM-dd HH:mm:ss} ({utcDateTime.Value.Kind}) -> Zone: {portalTimeZone.Id}");

            var utcKind = DateTime.SpecifyKind(utcDateTime.Value, DateTimeKind.Utc);
            var converted = TimeZoneInfo.ConvertTimeFromUtc(utcKind, portalTimeZone);

            QlmPortal.LogEvent(ClassName, 180, EventType.Debug, "ConvertUtcToPortalTimeZone", "",
                $"Result: {converted:yyyy-MM-dd HH:mm:ss} (IsDST: {portalTimeZone.IsDaylightSavingTime(converted)})");

            return converted;
        }

        /// <summary>
        /// Converts portal timezone datetime to UTC
        /// </summary>
        public async Task<DateTime?> ConvertPortalTimeZoneToUtcAsync(DateTime? portalDateTime)
        {
            if (!portalDateTime.HasValue || portalDateTime.Value == DateTime.MinValue)
                return portalDateTime;

            var portalTimeZone = await GetPortalTimeZoneAsync();
            // The Kind of the input is reset to Unspecified so the value is read as portal time.
            // A time inside a spring-forward gap still throws.
            var portalKind = DateTime.SpecifyKind(portalDateTime.Value, DateTimeKind.Unspecified);
            // An hour repeated when clocks fall back is read as standard time. For example, 14:00
            // in a zone at UTC+2 becomes 12:00 UTC.
            return TimeZoneInfo.ConvertTimeToUtc(portalKind, portalTimeZone);
        }

        /// <summary>
        /// Clears the cached timezone (forces reload from database on next call)
        /// </summary>
        public void ClearCache()
        {
            // Holding the lock keeps the reset from interleaving with a load in progress. All
            // three fields are cleared so that both the fast path and the locked check fail.
            lock (_lockObject)
            {
                QlmPortal.LogEvent(ClassName, 181, EventType.Info, "ClearCache", "",
                    "Timezone cache cleared. Next access will reload from database.");
                _timezoneLoaded = false;
                _lastLoadTime = DateTime.MinValue;
                _cachedTimeZone = null;
            }
        }
    }
}
