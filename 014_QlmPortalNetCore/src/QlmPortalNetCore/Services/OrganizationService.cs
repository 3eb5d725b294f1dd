/*
 * Loads rows from the Organization table into OrganizationRecord objects and deletes one
 * organization together with its Permissions rows. Each public method opens and disposes its own
 * SqlConnection, so an instance holds only the connection string prepared in the constructor and
 * shares no per-call state. The two read methods pass each reader row to MapRecord. MapRecord
 * reads columns through GetString, GetInt and GetBool, which share one per-query dictionary of
 * column ordinals. Deletion runs two DELETE statements inside one local transaction, with
 * Permissions first and Organization second.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using QlmPortalNetCore.Components.Pages;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace QlmPortalNetCore.Services
{
    using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;
    // ============================================================
    // OrganizationService.cs
    //
    // Reads and deletes license-server Organization rows for the
    // QLM Client Portal Organizations page.
    //
    // LOGGING (lifecycle events only):
    //   Listing and deleting log one event describing the outcome
    //   (count retrieved, organization ID deleted or not found).
    //   Every catch logs at CRITICAL with the exception message
    //   and re-throws so the caller page can fail visibly.
    //   No per-row data is logged.
    // ============================================================

    public sealed class OrganizationService
    {
        /// <summary>
        /// Source name passed as the first argument of every LogEvent call in this class.
        /// </summary>
        private const string EventSource = "OrganizationService";

        /// <summary>
        /// Set once in the constructor with any Provider entry removed, then read by every query
        /// method.
        /// </summary>
        private readonly string _connectionString;

        public OrganizationService(IConfiguration configuration)
        {
            // The named DefaultConnection string takes precedence, and the AppSettings key is the
            // fallback. The constructor throws only when both are null, so an empty string is
            // accepted here and fails later when a connection opens.
            string cs = configuration.GetConnectionString("DefaultConnection")
                        ?? configuration["AppSettings:DefaultConnection"]
                        ?? throw new InvalidOperationException("No connection string configured.");

            // Removes every case-insensitive Provider=value entry along with its semicolon and the
            // whitespace after it. For example, "Provider=SQLOLEDB; Data Source=srv;Initial
            // Catalog=db" becomes "Data Source=srv;Initial Catalog=db". SqlConnection rejects a
            // Provider keyword, so this entry has to go.
            _connectionString = Regex.Replace(
                cs,
                @"Provider\s*=\s*[^;]+;?\s*",
                "",
                RegexOptions.IgnoreCase);
        }

        // ============================================================
        // GetAllOrganizationsAsync — returns all rows for the List page.
        // ============================================================

        public async Task<List<OrganizationRecord>> GetAllOrganizationsAsync(CancellationToken ct = default)
        {
            try
            {
                var result = new List<OrganizationRecord>();

                // The using declarations dispose the reader, command and connection when the try
                // block exits, and this also happens before the catch block runs.
                using var conn = new SqlConnection(_connectionString);
                await conn.OpenAsync(ct);

                // IsNull turns NULL text columns into '' and a NULL flag into 0. The two contact
                // ID columns are left raw, so they can arrive as DBNull and map to null. The Order
                // by clause returns the list sorted by name.
                const string sql =
                    "Select [OrganizationID], " +
                    "IsNull([OrganizationName],'') as OrganizationName, " +
                    "[PrimaryContactID], " +
                    "IsNull([PrimaryContactEmail],'') as PrimaryContactEmail, " +
                    "[SecondaryContactID], " +
                    "IsNull([SecondaryContactEmail],'') as SecondaryContactEmail, " +
                    "IsNull([UserGroupID],'') as UserGroupID, " +
                    "IsNull([Domains],'') as Domains, " +
                    "IsNull([Notes],'') as Notes, " +
                    "IsNull([AllowOrganizationUsersToAcquireLicenses],0) as AllowOrganizationUsersToAcquireLicenses " +
                    "From [Organization] " +
                    "Order by [OrganizationName]";

                using var cmd = new SqlCommand(sql, conn);
                using var r = await cmd.ExecuteReaderAsync(ct);

                // The dictionary is created fresh for each reader because ordinals are valid only
                // for this result set's column order. Reusing it across rows means GetOrdinal runs
                // once per column instead of once per row.
                var cache = new Dictionary<string, int>();

                // MapRecord must finish reading the current row before the next ReadAsync moves
                // the reader on.
                while (await r.ReadAsync(ct))
                    result.Add(MapRecord(r, cache));

                // The log entry is written only after every row is read, so the count is the full
                // total, and an empty table logs "Retrieved 0 organizations."
                QlmPortal.LogEvent(EventSource, 160, QlmPortalApp.EventType.Information,
                    "Network", "",
                    $"Retrieved {result.Count} organizations.");

                return result;
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(EventSource, 166, QlmPortalApp.EventType.Critical,
                    "Network", "",
                    $"Failed to retrieve organizations: {ex.Message}");
                // A bare throw rethrows the original exception with its stack trace intact.
                throw;
            }
        }

        // ============================================================
        // GetOrganizationByIdAsync — returns one record, or null on miss.
        // ============================================================

        public async Task<OrganizationRecord?> GetOrganizationByIdAsync(int organizationId, CancellationToken ct = default)
        {
            try
            {
                using var conn = new SqlConnection(_connectionString);
                await conn.OpenAsync(ct);

                const string sql =
                    "Select [OrganizationID], " +
                    "IsNull([OrganizationName],'') as OrganizationName, " +
                    "[PrimaryContactID], " +
                    "IsNull([PrimaryContactEmail],'') as PrimaryContactEmail, " +
                    "[SecondaryContactID], " +
                    "IsNull([SecondaryContactEmail],'') as SecondaryContactEmail, " +
                    "IsNull([UserGroupID],'') as UserGroupID, " +
                    "IsNull([Domains],'') as Domains, " +
                    "IsNull([Notes],'') as Notes, " +
                    "IsNull([AllowOrganizationUsersToAcquireLicenses],0) as AllowOrganizationUsersToAcquireLicenses " +
                    "From [Organization] " +
                    "Where [OrganizationID] = @organizationId";

                using var cmd = new SqlCommand(sql, conn);
                // The id is sent as an int parameter rather than being concatenated into the SQL
                // text.
                cmd.Parameters.AddWithValue("@organizationId", organizationId);

                using var r = await cmd.ExecuteReaderAsync(ct);
                var cache = new Dictionary<string, int>();

                // A missing id returns null without logging. If several rows matched, only the
                // first would be mapped.
                if (!await r.ReadAsync(ct))
                    return null;

                return MapRecord(r, cache);
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(EventSource, 163, QlmPortalApp.EventType.Critical,
                    "Network", "",
                    $"Failed to retrieve organization {organizationId}: {ex.Message}");
                throw;
            }
        }

        // ============================================================
        // DeleteOrganizationAsync — deletes an organization from the database.
        // ============================================================

        public async Task<bool> DeleteOrganizationAsync(int organizationId, CancellationToken ct = default)
        {
            try
            {
                using var conn = new SqlConnection(_connectionString);
                await conn.OpenAsync(ct);

                // Both deletes share this transaction. If either one throws, control leaves before
                // CommitAsync, and disposing tx rolls back the work, so Permissions rows are never
                // removed while their organization remains.
                using var tx = conn.BeginTransaction();
                const string deletePermissionsSql =
                    "DELETE FROM [Permissions] WHERE [OrganizationID] = @organizationId";

                // SqlClient requires every command on a connection with a pending local
                // transaction to be given that transaction, so both commands receive tx.
                using var deletePermissionsCmd = new SqlCommand(deletePermissionsSql, conn, tx);
                deletePermissionsCmd.Parameters.AddWithValue("@organizationId", organizationId);
                // The number of Permissions rows deleted is ignored, and zero is an acceptable
                // result.
                await deletePermissionsCmd.ExecuteNonQueryAsync(ct);

                const string deleteOrganizationSql =
                    "DELETE FROM [Organization] WHERE [OrganizationID] = @organizationId";

                using var deleteOrganizationCmd = new SqlCommand(deleteOrganizationSql, conn, tx);
                deleteOrganizationCmd.Parameters.AddWithValue("@organizationId", organizationId);
                int rows = await deleteOrganizationCmd.ExecuteNonQueryAsync(ct);
                // The commit runs even when no Organization row matched. For example, id 42 with
                // no organization but three Permissions rows has those three rows deleted and
                // committed, and the method returns false.
                await tx.CommitAsync(ct);
                // The result is true when at least one Organization row was removed, based only on
                // the second statement's count.
                bool ok = rows > 0;

                if (ok)
                {
                    QlmPortal.LogEvent(EventSource, 162, QlmPortalApp.EventType.Information,
                        "Network", "",
                        $"Deleted organization {organizationId}.");
                }
                else
                {
                    QlmPortal.LogEvent(EventSource, 165, QlmPortalApp.EventType.Warning,
                        "Network", "",
                        $"Organization {organizationId} was not found.");
                }
                
                return ok;
            }
            catch (Exception ex)
            {
                QlmPortal.LogEvent(EventSource, 166, QlmPortalApp.EventType.Critical,
                    "Network", "",
                    $"Failed to delete organization {organizationId}: {ex.Message}");
                throw;
            }
        }

        // ============================================================
        // SHARED HELPERS (mapping)
        // ============================================================

        private OrganizationRecord MapRecord(IDataRecord reader, Dictionary<string, int> columnCache)
        {
            // Fallbacks apply when a column is absent, NULL or unparseable: the ID becomes 0, text
            // fields become empty, contact IDs stay null and the flag becomes false.
            var record = new OrganizationRecord
            {
                OrganizationID = GetInt(reader, columnCache, "OrganizationID") ?? 0,
                OrganizationName = GetString(reader, columnCache, "OrganizationName") ?? string.Empty,
                PrimaryContactID = GetInt(reader, columnCache, "PrimaryContactID"),
                PrimaryContactEmail = GetString(reader, columnCache, "PrimaryContactEmail") ?? string.Empty,
                SecondaryContactID = GetInt(reader, columnCache, "SecondaryContactID"),
                SecondaryContactEmail = GetString(reader, columnCache, "SecondaryContactEmail") ?? string.Empty,
                UserGroupID = GetString(reader, columnCache, "UserGroupID") ?? string.Empty,
                Domains = GetString(reader, columnCache, "Domains") ?? string.Empty,
                Notes = GetString(reader, columnCache, "Notes") ?? string.Empty,
                AllowOrganizationUsersToAcquireLicenses = GetBool(reader, columnCache, "AllowOrganizationUsersToAcquireLicenses") ?? false,
            };

            return record;
        }

        /// <summary>
        /// The ordinal is looked up once and cached, and a missing column is cached as -1 so
        /// GetOrdinal is not retried for later rows. DBNull yields null, and any other value is
        /// converted with ToString.
        /// </summary>
        private static string? GetString(IDataRecord r, Dictionary<string, int> cache, string name)
        {
            if (!cache.TryGetValue(name, out int idx))
            {
                idx = SafeOrdinal(r, name);
                cache[name] = idx;
            }
            if (idx < 0) return null;

            object value = r.GetValue(idx);
            if (value is DBNull) return null;
            return value?.ToString();
        }

        /// <summary>
        /// An int is returned as is. A long is cast, which wraps silently in an unchecked context
        /// when it exceeds the int range. Other types fall back to text parsing: a boxed short 5
        /// becomes "5" and then 5, while a decimal 3.0 becomes "3.0", fails to parse and returns
        /// null.
        /// </summary>
        private static int? GetInt(IDataRecord r, Dictionary<string, int> cache, string name)
        {
            if (!cache.TryGetValue(name, out int idx))
            {
                idx = SafeOrdinal(r, name);
                cache[name] = idx;
            }
            if (idx < 0) return null;

            object value = r.GetValue(idx);
            if (value is DBNull) return null;
            if (value is int i) return i;
            if (value is long l) return (int)l;
            if (int.TryParse(value?.ToString(), out int parsed)) return parsed;
            return null;
        }

        /// <summary>
        /// SQL bit values arrive as bool, and an int is true when nonzero. Other types go through
        /// bool.TryParse: the text "True" parses, but a tinyint 1 becomes "1", which fails, so
        /// MapRecord stores false.
        /// </summary>
        private static bool? GetBool(IDataRecord r, Dictionary<string, int> cache, string name)
        {
            if (!cache.TryGetValue(name, out int idx))
            {
                idx = SafeOrdinal(r, name);
                cache[name] = idx;
            }
            if (idx < 0) return null;

            object value = r.GetValue(idx);
            if (value is DBNull) return null;
            if (value is bool b) return b;
            if (value is int i) return i != 0;
            if (bool.TryParse(value?.ToString(), out bool parsed)) return parsed;
            return null;
        }

        /// <summary>
        /// GetOrdinal throws for an unknown column name. Any exception here is turned into -1,
        /// which each caller treats as a missing column and answers with null.
        /// </summary>
        private static int SafeOrdinal(IDataRecord r, string name)
        {
            try { return r.GetOrdinal(name); }
            catch { return -1; }
        }

        // ============================================================
        // OrganizationRecord — one Organization row.
        // ============================================================

        public sealed class OrganizationRecord
        {
            /// <summary>
            /// A value of 0 means MapRecord found no readable ID, because the column was absent or
            /// could not be parsed.
            /// </summary>
            public int OrganizationID { get; set; }
            public string OrganizationName { get; set; } = string.Empty;
            /// <summary>
            /// This is null when the database value is NULL, because the query does not wrap this
            /// column in IsNull.
            /// </summary>
            public int? PrimaryContactID { get; set; }
            public string PrimaryContactEmail { get; set; } = string.Empty;
            public int? SecondaryContactID { get; set; }
            public string SecondaryContactEmail { get; set; } = string.Empty;
            public string UserGroupID { get; set; } = string.Empty;
            public string Domains { get; set; } = string.Empty;
            public string Notes { get; set; } = string.Empty;
            /// <summary>
            /// The flag defaults to false, which is also what MapRecord stores when the column
            /// cannot be read as a boolean.
            /// </summary>
            public bool AllowOrganizationUsersToAcquireLicenses { get; set; }
        }
    }
}
