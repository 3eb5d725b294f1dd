/*
 * Reads license rows from a SQL Server view or table named in configuration and turns them into
 * LicenseRecord objects. The constructor settles the connection string and view name once. Each
 * public query method opens its own SqlConnection, runs its command (up to two for the activation
 * key lookup), and disposes everything before returning. Callers may pass either a full SELECT or
 * a bare WHERE fragment, which NormalizeToSelect and ExecuteCountAsync turn into a row query or a
 * count query. MapLicenseRecord tries several spellings of each column through typed helpers that
 * return null for absent, NULL or unconvertible values, and query failures are logged and returned
 * as 0, an empty list or null instead of being thrown.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Components.Pages;
using static QlmPortalNetCore.QlmPortalApp;
using System.Text.RegularExpressions;

namespace QlmPortalNetCore.Services;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

/// <summary>
/// After construction the instance holds only read-only configuration, and every query method
/// creates and disposes its own connection, so calls share no connection state.
/// </summary>
public sealed class LicenseInfoService
{
    /// <summary>
    /// Passed as the module argument of every LogEvent call in this class.
    /// </summary>
    private const string THIS_MODULE = "LicenseInfoService";

    /// <summary>
    /// The configured connection string with any Provider segment removed at construction.
    /// </summary>
    private readonly string _connectionString;
    /// <summary>
    /// Interpolated straight into SQL text by every query method, so it must be a valid,
    /// already-quoted object name such as the default dbo.qryLicenseInfo.
    /// </summary>
    private readonly string _viewName;
    private readonly TimeZoneService _timeZoneService;

    /// <summary>
    /// ConnectionStrings:DefaultConnection wins over AppSettings:DefaultConnection; when neither
    /// exists the constructor throws, so a misconfigured host fails at startup rather than on the
    /// first query. The regex turns "Provider=X; Server=s;Database=d" into "Server=s;Database=d",
    /// because the trailing semicolon and whitespace are consumed with the Provider pair.
    /// </summary>
    public LicenseInfoService(IConfiguration configuration, TimeZoneService timeZoneService)
    {
        _timeZoneService = timeZoneService;
        
        // Get connection string from ConnectionStrings, falling back to AppSettings
        var connStr = configuration.GetConnectionString("DefaultConnection")
                     ?? configuration["AppSettings:DefaultConnection"]
                     ?? throw new InvalidOperationException("No connection string configured.");

        // Strip Provider= prefix from MDAC-style connection strings
        _connectionString = Regex.Replace(connStr, @"Provider\s*=\s*[^;]+;?\s*", "", RegexOptions.IgnoreCase);
            
        // Get view name with fallback
        _viewName = configuration["AppSettings:LicenseTableName"] ?? "dbo.qryLicenseInfo";
    }

    /// <summary>
    /// Counts every row of the view. Any failure, including cancellation through ct, is caught,
    /// logged as event 6950 and returned as 0, so callers cannot tell an empty view from a failed
    /// query.
    /// </summary>
    public async Task<int> GetTotalCountAsync(CancellationToken ct = default)
    {
        try
        {
            await using var conn = new SqlConnection(_connectionString);
            await conn.OpenAsync(ct);
                
            await using var cmd = conn.CreateCommand();
            cmd.CommandText = $"SELECT COUNT(*) FROM {_viewName}";
            var result = await cmd.ExecuteScalarAsync(ct);
            // COUNT(*) yields a SQL int, so the conversion never narrows.
            return Convert.ToInt32(result);
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(THIS_MODULE, 6950, EventType.Error, "GetTotalCountAsync", "", $"Failed to get total count from {_viewName}: {ex.Message}");
            return 0;
        }
    }

    /// <summary>
    /// Runs a scalar count on a connection the caller has already opened and still owns; only the
    /// command is disposed here, so the connection stays open for further use.
    /// </summary>
    private async Task<int> GetCountAsync(SqlConnection conn, string sql, CancellationToken ct, params SqlParameter[] parameters)
    {
        try
        {
            await using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // With params, a call that passes no parameters gets an empty array, so this check
            // only matters when null is passed explicitly.
            if (parameters != null)
                cmd.Parameters.AddRange(parameters);
                
            var result = await cmd.ExecuteScalarAsync(ct);
            // A query that returns no rows gives null and maps to 0. A DBNull result makes
            // Convert.ToInt32 throw, and the catch below also turns that into 0.
            return result != null ? Convert.ToInt32(result) : 0;
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(THIS_MODULE, 6955, EventType.Error, "GetCountAsync", "", $"Failed to execute count query: {sql}: {ex.Message}");
            return 0;
        }
    }

    /// <summary>
    /// Runs a caller-supplied SELECT or WHERE fragment and maps every row. Because result is
    /// created outside the try, a failure midway returns the rows already read, and a failure
    /// before reading returns an empty list, the same as a query that matched nothing.
    /// </summary>
    public async Task<List<LicenseRecord>> ExecuteQueryAsync(string selectOrWhere, CancellationToken ct = default)
    {
        var result = new List<LicenseRecord>();
        try
        {
            var sql = NormalizeToSelect(selectOrWhere);
            await using var conn = new SqlConnection(_connectionString);
            await conn.OpenAsync(ct);
                
            await using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // The await using declarations dispose in reverse order (reader, then command, then
            // connection) when the method leaves the try block.
            await using var reader = await cmd.ExecuteReaderAsync(ct);
            while (await reader.ReadAsync(ct))
            {
                // MapLicenseRecord rebuilds its column map for each row, so rows of differing
                // shapes are never an issue within one reader.
                result.Add(MapLicenseRecord(reader));
            }
            QlmPortal.LogEvent(THIS_MODULE, 6960, EventType.Verbose, "ExecuteQueryAsync", "", $"Executed custom query. Returned {result.Count} rows.");
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(THIS_MODULE, 6965, EventType.Error, "ExecuteQueryAsync", "", $"Failed to execute custom query: {selectOrWhere}: {ex.Message}");
        }
        return result;
    }

    /// <summary>
    /// Dashes are removed from both sides of the comparison, so input "AB-CD" matches stored "ABCD"
    /// or "A-BCD". A null key is searched as an empty string rather than rejected. Returns the
    /// first matching row, or null when nothing matches or the connection cannot be opened.
    /// </summary>
    public async Task<LicenseRecord?> GetLicenseByActivationKeyAsync(string activationKey, CancellationToken ct = default)
    {
        try
        {
            // Clean up the activation key - remove dashes
            var cleanActivationKey = activationKey?.Replace("-", "") ?? string.Empty;
                
            QlmPortal.LogEvent(THIS_MODULE, 6970, EventType.Information, "GetLicenseByActivationKeyAsync", "", 
                $"Searching for license - Original: '{activationKey}', Clean: '{cleanActivationKey}'");
                
            await using var conn = new SqlConnection(_connectionString);
            await conn.OpenAsync(ct);
                
            // Try different column naming possibilities
            var possibleColumns = new[] { "ActivationKey", "[Activation Key]" };
                
            foreach (var columnName in possibleColumns)
            {
                try
                {
                    // A fresh command per attempt. The await using scopes close the reader and
                    // command at the end of each iteration, so the second attempt never starts
                    // while a reader is still open on the shared connection.
                    await using var cmd = conn.CreateCommand();
                    cmd.CommandText = $"SELECT TOP 1 * FROM {_viewName} WHERE REPLACE({columnName}, '-', '') = @activationKey";
                    // The key travels as an NVarChar parameter; only the column name and view name
                    // are part of the text.
                    cmd.Parameters.Add(new SqlParameter("@activationKey", SqlDbType.NVarChar) { Value = cleanActivationKey });
                        
                    // The quoted value is substituted into a copy of the text for the log message
                    // only; the executed command still binds the parameter.
                    QlmPortal.LogEvent(THIS_MODULE, 6971, EventType.Verbose, "GetLicenseByActivationKeyAsync", "", 
                        $"Executing SQL: {cmd.CommandText.Replace("@activationKey", $"'{cleanActivationKey}'")}");
                        
                    await using var reader = await cmd.ExecuteReaderAsync(ct);
                    if (await reader.ReadAsync(ct))
                    {
                        QlmPortal.LogEvent(THIS_MODULE, 6975, EventType.Information, "GetLicenseByActivationKeyAsync", "", 
                            $"Found license using column name: {columnName}");
                        // Mapping happens while the reader is positioned on the row. If several
                        // rows share the key, TOP 1 without ORDER BY returns whichever row the
                        // server reads first.
                        return MapLicenseRecord(reader);
                    }
                }
                catch (Exception ex)
                {
                    // An error for one spelling, such as a column that does not exist in the view,
                    // is logged as a warning and the loop moves on to the next spelling instead of
                    // aborting the search.
                    QlmPortal.LogEvent(THIS_MODULE, 6980, EventType.Warning, "GetLicenseByActivationKeyAsync", "", 
                        $"Failed to query using column name {columnName}: {ex.Message}");
                }
            }
                
            // Reached only when neither spelling returned a row.
            QlmPortal.LogEvent(THIS_MODULE, 6985, EventType.Warning, "GetLicenseByActivationKeyAsync", "", 
                $"License not found for ActivationKey: {cleanActivationKey} (original: {activationKey})");
            return null;
        }
        catch (Exception ex)
        {
            // Catches failures outside the per-column attempts, chiefly opening the connection.
            QlmPortal.LogEvent(THIS_MODULE, 6990, EventType.Error, "GetLicenseByActivationKeyAsync", "", 
                $"Error searching for license by ActivationKey: {activationKey}: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Accepts the same inputs as ExecuteQueryAsync but returns how many rows they would produce,
    /// or 0 after logging event 6995 on failure. Empty input counts the whole view, "Revoked = 1"
    /// becomes "SELECT COUNT(1) FROM &lt;view&gt; WHERE Revoked = 1", and a SELECT is wrapped as a
    /// derived table.
    /// </summary>
    public async Task<int> ExecuteCountAsync(string selectOrWhere, CancellationToken ct = default)
    {
        try
        {
            string countSql;
            if (string.IsNullOrWhiteSpace(selectOrWhere))
            {
                countSql = "SELECT COUNT(1) FROM " + _viewName;
            }
            else
            {
                var trimmed = selectOrWhere.TrimStart();
                if (trimmed.StartsWith("select", StringComparison.OrdinalIgnoreCase))
                {
                    // SQL Server rejects ORDER BY inside a derived table unless TOP, OFFSET or FOR
                    // XML is present, and appending OFFSET 0 ROWS satisfies it without dropping
                    // rows. "SELECT * FROM v ORDER BY Email" becomes "SELECT COUNT(1) FROM (
                    // SELECT * FROM v ORDER BY Email OFFSET 0 ROWS ) AS q". The anchor applies
                    // only to the TOP branch, while OFFSET is detected anywhere in the text.
                    if (Regex.IsMatch(trimmed, @"\border\s+by\b", RegexOptions.IgnoreCase)
                        && !Regex.IsMatch(trimmed, @"^select\s+(all\s+|distinct\s+)?top\b|\boffset\b", RegexOptions.IgnoreCase))
                        trimmed += " OFFSET 0 ROWS";
                    // The wrapper keeps the caller's joins, filters and grouping, so the count
                    // matches the rows the query returns; the alias q is required because SQL
                    // Server demands a name for every derived table.
                    countSql = "SELECT COUNT(1) FROM ( " + trimmed + " ) AS q";
                }
                else
                {
                    // Uses the untrimmed input; trimming only removed leading whitespace, which is
                    // harmless after WHERE.
                    countSql = "SELECT COUNT(1) FROM " + _viewName + " WHERE " + selectOrWhere;
                }
            }
            await using var conn = new SqlConnection(_connectionString);
            await conn.OpenAsync(ct);
            await using var cmd = conn.CreateCommand();
            cmd.CommandText = countSql;
            var result = await cmd.ExecuteScalarAsync(ct);
            return Convert.ToInt32(result);
        }
        catch (Exception ex)
        {
            QlmPortal.LogEvent(THIS_MODULE, 6995, EventType.Error, "ExecuteCountAsync", "", $"Failed to execute custom count query: {selectOrWhere}: {ex.Message}");
            return 0;
        }
    }

    // Ensure queries are SELECT-prefixed and have an ORDER BY
    private string NormalizeToSelect(string selectOrWhere)
    {
        // ORDER BY (SELECT 1) orders by a constant, which satisfies syntax needing an ORDER BY
        // without imposing any particular row order.
        if (string.IsNullOrWhiteSpace(selectOrWhere)) 
            return $"SELECT * FROM {_viewName} ORDER BY (SELECT 1)";
            
        var trimmed = selectOrWhere.TrimStart();
        if (trimmed.StartsWith("select", StringComparison.OrdinalIgnoreCase))
        {
            // Only the exact text ORDER BY with a single space, in any letter case, is recognised;
            // if it appears anywhere, the query is returned unchanged apart from its leading
            // whitespace.
            if (!trimmed.Contains("ORDER BY", StringComparison.OrdinalIgnoreCase))
            {
                // Add a default ORDER BY
                trimmed = trimmed + " ORDER BY (SELECT 1)";
            }
            return trimmed;
        }
        // A WHERE fragment such as "Country = 'US'" becomes "SELECT * FROM <view> WHERE Country =
        // 'US' ORDER BY (SELECT 1)", using the untrimmed input.
        return $"SELECT * FROM {_viewName} WHERE {selectOrWhere} ORDER BY (SELECT 1)";
    }

    /// <summary>
    /// Builds a LicenseRecord from the reader's current row. For each property the chained ?? takes
    /// the first candidate name that exists, is not NULL and converts; otherwise the property gets
    /// the literal default, or stays null for nullable properties with no default.
    /// </summary>
    private LicenseRecord MapLicenseRecord(IDataRecord reader)
    {
        // Pre-compute column name to ordinal mapping to avoid per-call GetOrdinal calls
        var columnCache = new Dictionary<string, int>();
        // The dictionary uses the default case-sensitive comparer, so "fullname" does not match
        // "FullName". If a row has two columns with the same name, the later ordinal overwrites
        // the earlier one.
        for (int i = 0; i < reader.FieldCount; i++)
        {
            columnCache[reader.GetName(i)] = i;
        }

        // A spaced column that exists but holds NULL falls through to the compact spelling. Some
        // properties also read differently named columns: Revoked falls back to Disabled,
        // SubscriptionId to ReceiptID, and UserGroup reads AffiliateID first and defaults to
        // "None" rather than empty.
        return new LicenseRecord
        {
            FullName = GetStringCached(reader, columnCache, "Full Name") ?? GetStringCached(reader, columnCache, "FullName") ?? string.Empty,
            Email = GetStringCached(reader, columnCache, "Email") ?? string.Empty,
            Company = GetStringCached(reader, columnCache, "Company") ?? string.Empty,
            ProductID = GetIntCached(reader, columnCache, "Product ID") ?? GetIntCached(reader, columnCache, "ProductID") ?? 0,
            OrganizationName = GetStringCached(reader, columnCache, "Organization Name") ?? GetStringCached(reader, columnCache, "OrganizationName") ?? string.Empty,
            ProductName = GetStringCached(reader, columnCache, "Product Name") ?? GetStringCached(reader, columnCache, "ProductName") ?? string.Empty,
            MajorVersion = GetIntCached(reader, columnCache, "Major Version") ?? GetIntCached(reader, columnCache, "MajorVersion") ?? 0,
            ActivationKey = GetStringCached(reader, columnCache, "Activation Key") ?? GetStringCached(reader, columnCache, "ActivationKey") ?? string.Empty,
            ComputerId = GetStringCached(reader, columnCache, "Computer ID") ?? GetStringCached(reader, columnCache, "ComputerID") ?? string.Empty,
            ComputerKey = GetStringCached(reader, columnCache, "Computer Key") ?? GetStringCached(reader, columnCache, "ComputerKey") ?? string.Empty,
            SubscriptionId = GetStringCached(reader, columnCache, "Subscription ID") ?? GetStringCached(reader, columnCache, "SubscriptionID") ?? GetStringCached(reader, columnCache, "ReceiptID") ?? string.Empty,
            MinorVersion = GetIntCached(reader, columnCache, "Minor Version") ?? GetIntCached(reader, columnCache, "MinorVersion") ?? 0,
            OrderId = GetStringCached(reader, columnCache, "Order ID") ?? GetStringCached(reader, columnCache, "OrderID") ?? string.Empty,
            OrderDate = GetDateCached(reader, columnCache, "Order Date") ?? GetDateCached(reader, columnCache, "OrderDate"),
            MaintenanceRenewalDate = GetDateCached(reader, columnCache, "Maintenance Renewal Date") ?? GetDateCached(reader, columnCache, "MaintenanceRenewalDate"),
            SubscriptionExpiryDate = GetDateCached(reader, columnCache, "Subscription Expiry Date") ?? GetDateCached(reader, columnCache, "SubscriptionExpiryDate"),
            Revoked = GetBoolCached(reader, columnCache, "Revoked") ?? GetBoolCached(reader, columnCache, "Disabled") ?? false,
            NumLicenses = GetIntCached(reader, columnCache, "Num Licenses") ?? GetIntCached(reader, columnCache, "NumLicenses"),
            AvailableLicenses = GetIntCached(reader, columnCache, "Available Licenses") ?? GetIntCached(reader, columnCache, "AvailableLicenses"),
            GenericLicense = GetBoolCached(reader, columnCache, "Generic License") ?? GetBoolCached(reader, columnCache, "GenericLicense") ?? GetBoolCached(reader, columnCache, "Generic") ?? false,
            MaxReleaseCount = GetIntCached(reader, columnCache, "Max Release Count") ?? GetIntCached(reader, columnCache, "MaxReleaseCount") ?? 0,
            ActivationDate = GetDateCached(reader, columnCache, "Activation Date") ?? GetDateCached(reader, columnCache, "ActivationDate"),
            LastAccessedDate = GetDateCached(reader, columnCache, "Last Accessed Date") ?? GetDateCached(reader, columnCache, "LastAccessedDate"),
            CreationDate = GetDateCached(reader, columnCache, "Creation Date") ?? GetDateCached(reader, columnCache, "CreationDate"),
            ReleaseDate = GetDateCached(reader, columnCache, "Release Date") ?? GetDateCached(reader, columnCache, "ReleaseDate"),
            FloatingLicenseLocation = GetStringCached(reader, columnCache, "Floating License Location") ?? GetStringCached(reader, columnCache, "FloatingLicenseLocation") ?? string.Empty,
            LegacyKey = GetStringCached(reader, columnCache, "Legacy Key") ?? GetStringCached(reader, columnCache, "LegacyKey") ?? string.Empty,
            MaxReleasePeriodInDays = GetIntCached(reader, columnCache, "Max Release Period In Days") ?? GetIntCached(reader, columnCache, "MaxReleasePeriodInDays") ?? 0,
            ComputerName = GetStringCached(reader, columnCache, "Computer Name") ?? GetStringCached(reader, columnCache, "ComputerName") ?? string.Empty,
            Country = GetStringCached(reader, columnCache, "Country") ?? string.Empty,
            ReleaseCount = GetIntCached(reader, columnCache, "Release Count") ?? GetIntCached(reader, columnCache, "ReleaseCount"),
            IncludeInMailList = GetBoolCached(reader, columnCache, "Include In Mail List") ?? GetBoolCached(reader, columnCache, "IncludeInMailList") ?? false,
            FloatingSeats = GetIntCached(reader, columnCache, "Floating Seats") ?? GetIntCached(reader, columnCache, "FloatingSeats"),
            ActivationCount = GetIntCached(reader, columnCache, "Activation Count") ?? GetIntCached(reader, columnCache, "ActivationCount"),
            PrivacyConsent = GetBoolCached(reader, columnCache, "Privacy Consent") ?? GetBoolCached(reader, columnCache, "PrivacyConsent") ?? false,
            IpAddress = GetStringCached(reader, columnCache, "IP_Address") ?? string.Empty,
            Phone = GetStringCached(reader, columnCache, "Phone") ?? string.Empty,
            Fax = GetStringCached(reader, columnCache, "Fax") ?? string.Empty,
            Mobile = GetStringCached(reader, columnCache, "Mobile") ?? string.Empty,
            UserData = GetStringCached(reader, columnCache, "UserData1") ?? GetStringCached(reader, columnCache, "UserData") ?? string.Empty,
            Comment = GetStringCached(reader, columnCache, "Comment") ?? string.Empty,
            SubscriptionDuration = GetIntCached(reader, columnCache, "Subscription Duration") ?? GetIntCached(reader, columnCache, "SubscriptionDuration"),
            Address1 = GetStringCached(reader, columnCache, "Address 1") ?? GetStringCached(reader, columnCache, "Address1") ?? string.Empty,
            UserGroup = GetStringCached(reader, columnCache, "AffiliateID") ?? GetStringCached(reader, columnCache, "UserGroup") ?? "None",
            Address2 = GetStringCached(reader, columnCache, "Address 2") ?? GetStringCached(reader, columnCache, "Address2") ?? string.Empty,
            State = GetStringCached(reader, columnCache, "State") ?? string.Empty,
            LicenseModel = GetStringCached(reader, columnCache, "License Model") ?? GetStringCached(reader, columnCache, "LicenseModel") ?? string.Empty,
            City = GetStringCached(reader, columnCache, "City") ?? string.Empty,
            ComputerType = GetStringCached(reader, columnCache, "Computer Type") ?? GetStringCached(reader, columnCache, "ComputerType") ?? string.Empty,
            Zip = GetStringCached(reader, columnCache, "Zip") ?? string.Empty,
            CreatedByUserGroup = GetStringCached(reader, columnCache, "CreatedByAffiliate") ?? GetStringCached(reader, columnCache, "CreatedByUserGroup") ?? string.Empty,
            EnabledFeatures = GetStringCached(reader, columnCache, "Enabled Features") ?? GetStringCached(reader, columnCache, "EnabledFeatures") ?? string.Empty,
            Features = GetStringCached(reader, columnCache, "Features") ?? string.Empty,
            Properties = GetStringCached(reader, columnCache, "Properties") ?? string.Empty,
            ClientVersion = GetStringCached(reader, columnCache, "Client Version") ?? GetStringCached(reader, columnCache, "ClientVersion") ?? string.Empty,
            Notes = GetStringCached(reader, columnCache, "Notes") ?? string.Empty,
            EmailDistributionList = GetStringCached(reader, columnCache, "Email Distribution List") ?? GetStringCached(reader, columnCache, "EmailDistributionList") ?? string.Empty
        };
    }

    /// <summary>
    /// A mutable row holder. String properties start as empty strings, while nullable numbers,
    /// flags and dates let a missing value be told apart from zero or false.
    /// </summary>
    public sealed class LicenseRecord
    {
        public string FullName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Company { get; set; } = string.Empty;
        public int ProductID { get; set; }
        public string OrganizationName { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public int MajorVersion { get; set; }
        public string ActivationKey { get; set; } = string.Empty;
        public string ComputerId { get; set; } = string.Empty;
        public string ComputerKey { get; set; } = string.Empty;
        public string SubscriptionId { get; set; } = string.Empty;
        public int MinorVersion { get; set; }
        public string OrderId { get; set; } = string.Empty;
        public DateTime? OrderDate { get; set; }
        public DateTime? MaintenanceRenewalDate { get; set; }
        public DateTime? SubscriptionExpiryDate { get; set; }
        /// <summary>
        /// A read-only alias that always reflects the current SubscriptionExpiryDate.
        /// </summary>
        public DateTime? Expiry => SubscriptionExpiryDate;
        /// <summary>
        /// Although declared nullable, Revoked, GenericLicense, IncludeInMailList, PrivacyConsent,
        /// MaxReleaseCount and MaxReleasePeriodInDays are never null when built by
        /// MapLicenseRecord, since each chain ends in false or 0.
        /// </summary>
        public bool? Revoked { get; set; }
        public int? NumLicenses { get; set; }
        public int? AvailableLicenses { get; set; }
        public bool? GenericLicense { get; set; }
        public int? MaxReleaseCount { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? LastAccessedDate { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? ReleaseDate { get; set; }
        public string FloatingLicenseLocation { get; set; } = string.Empty;
        public string LegacyKey { get; set; } = string.Empty;
        public int? MaxReleasePeriodInDays { get; set; }
        public string ComputerName { get; set; } = string.Empty;
        public string Country { get; set; } = string.Empty;
        public int? ReleaseCount { get; set; }
        public bool? IncludeInMailList { get; set; }
        public int? FloatingSeats { get; set; }
        public int? ActivationCount { get; set; }
        public bool? PrivacyConsent { get; set; }
        public string IpAddress { get; set; } = string.Empty;
        public string Phone { get; set; } = string.Empty;
        public string Fax { get; set; } = string.Empty;
        public string Mobile { get; set; } = string.Empty;
        public string UserData { get; set; } = string.Empty;
        public string Comment { get; set; } = string.Empty;
        public int? SubscriptionDuration { get; set; }
        public string Address1 { get; set; } = string.Empty;
        public string UserGroup { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string LicenseModel { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string ComputerType { get; set; } = string.Empty;
        public string Zip { get; set; } = string.Empty;
        public string CreatedByUserGroup { get; set; } = string.Empty;
        public string EnabledFeatures { get; set; } = string.Empty;
        public string Features { get; set; } = string.Empty;
        public string Properties { get; set; } = string.Empty;
        public string ClientVersion { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public string EmailDistributionList { get; set; } = string.Empty;
    }

    // Cached column lookup helpers — avoid per-call GetOrdinal overhead
    private static string? GetStringCached(IDataRecord r, Dictionary<string, int> columnCache, string name)
    {
        try
        {
            // An absent name returns null so the caller's ?? chain moves on to the next spelling.
            if (!columnCache.TryGetValue(name, out int ordinal))
                return null;
            // Non-string columns are stringified with ToString, so an int 5 becomes "5" and dates
            // use the current culture's format.
            return r.IsDBNull(ordinal) ? null : r.GetValue(ordinal)?.ToString();
        }
        catch { return null; }
    }
    /// <summary>
    /// Convert.ToInt32 rounds fractional values to the nearest even integer, so 2.5 becomes 2 and
    /// 3.5 becomes 4. Out-of-range values and non-numeric strings throw, and the catch turns these
    /// into null.
    /// </summary>
    private static int? GetIntCached(IDataRecord r, Dictionary<string, int> columnCache, string name)
    {
        try
        {
            if (!columnCache.TryGetValue(name, out int ordinal))
                return null;
            // SQL NULL is reported as null so the chain can try another name.
            if (r.IsDBNull(ordinal)) return null;
            var v = r.GetValue(ordinal);
            return v == null ? null : Convert.ToInt32(v);
        }
        catch { return null; }
    }
    /// <summary>
    /// A SQL bit arrives as bool. Numbers convert as nonzero to true, and strings convert only when
    /// they read "True" or "False" in any case, so "1" or "yes" throws and yields null.
    /// </summary>
    private static bool? GetBoolCached(IDataRecord r, Dictionary<string, int> columnCache, string name)
    {
        try
        {
            if (!columnCache.TryGetValue(name, out int ordinal))
                return null;
            if (r.IsDBNull(ordinal)) return null;
            var v = r.GetValue(ordinal);
            return v == null ? null : Convert.ToBoolean(v);
        }
        catch { return null; }
    }
    /// <summary>
    /// A DateTime value passes through unchanged, and strings are parsed with the current culture.
    /// A datetimeoffset column cannot be converted and yields null.
    /// </summary>
    private static DateTime? GetDateCached(IDataRecord r, Dictionary<string, int> columnCache, string name)
    {
        try
        {
            if (!columnCache.TryGetValue(name, out int ordinal))
                return null;
            if (r.IsDBNull(ordinal)) return null;
            var v = r.GetValue(ordinal);
            return v == null ? null : Convert.ToDateTime(v);
        }
        catch { return null; }
    }
}
