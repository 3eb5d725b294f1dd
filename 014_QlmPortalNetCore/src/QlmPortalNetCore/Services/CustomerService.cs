/*
 * Reads customer rows from a SQL Server iUsers table and turns each row into a CustomerRecord for
 * the portal. The constructor derives one connection string from configuration. Each of the three
 * public queries then opens its own connection and runs a parameterised SELECT against
 * account1.iUsers; on an "Invalid object name" error it reruns the same command with the
 * unqualified table name. Every row goes through MapCustomer, which reads columns by name through
 * the Read helpers and FindOrdinal, so absent, null or unconvertible columns yield defaults
 * instead of exceptions. Outcomes are reported through QlmPortal.LogEvent, and failures are logged
 * and then rethrown to the caller.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using QlmPortalNetCore.Components.Pages;
using QlmUtils;

namespace QlmPortalNetCore.Services;
using QlmPortal = QlmPortalNetCore.Components.Pages.QlmPortal;

/// <summary>
/// Provides read-only access to customer rows in the <c>iUsers</c> table.
/// Each query first targets the <c>account1</c> schema and falls back to the
/// <c>dbo</c> schema when the table is not found there.
/// </summary>
public sealed class CustomerService
{
    private const string LogSource = "CustomerService";

    /// <summary>
    /// Computed once in the constructor and shared by every query; each call builds a new
    /// SqlConnection from it.
    /// </summary>
    private readonly string connectionString;

    public CustomerService(Microsoft.Extensions.Configuration.IConfiguration configuration)
    {
        // The ConnectionStrings:DefaultConnection entry wins; AppSettings:DefaultConnection is
        // read only when it is absent. If neither exists, construction throws, so no instance ever
        // exists without a connection string.
        string configured = Microsoft.Extensions.Configuration.ConfigurationExtensions.GetConnectionString(configuration, "DefaultConnection")
            ?? configuration["AppSettings:DefaultConnection"]
            ?? throw new System.InvalidOperationException("No connection string configured.");
        // Removes a "Provider=...;" entry and any whitespace after it, case-insensitively, because
        // SqlConnection rejects that keyword. For example "Provider=X; Server=srv;Database=db"
        // becomes "Server=srv;Database=db". A string without Provider passes through unchanged.
        connectionString = System.Text.RegularExpressions.Regex.Replace(configured,
            "Provider\\s*=\\s*[^;]+;?\\s*", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Gets customers from the iUsers table (capped at 1000 rows), filtered by
    /// affiliate unless the value selects all affiliates. Passing
    /// <c>null</c>/empty returns an empty list.
    /// </summary>
    public async Task<List<CustomerRecord>> GetAllCustomersAsync(string? affiliateId = null, System.Threading.CancellationToken ct = default)
    {
        // The same list instance is filled by whichever query attempt succeeds and is then
        // returned.
        List<CustomerRecord> list = new List<CustomerRecord>();
        // A null, empty or whitespace affiliate never reaches the database; the caller gets a new
        // empty list.
        if (string.IsNullOrWhiteSpace(affiliateId))
        {
            return await Task.FromResult(list);
        }
        // When the argument equals the configured setting value, ignoring case, the query drops
        // the AffiliateID filter and returns up to 1000 rows across all affiliates. Any other
        // value is used as a filter.
        bool filterByAffiliate = !affiliateId.Equals(QlmSettings.GetSetting(SettingGuid.tsIUsers_JMDESC_Affiliated_Column_Name), System.StringComparison.OrdinalIgnoreCase);
        try
        {
            // await using disposes the connection when the method exits, whether it returns or
            // throws.
            await using SqlConnection conn = new SqlConnection(connectionString);
            await conn.OpenAsync(ct);
            await using SqlCommand cmd = conn.CreateCommand();
            // Both the filtered and the unfiltered query name the account1 schema. The retry below
            // uses the unqualified name, which resolves through the connecting user's default schema.
            cmd.CommandText = (filterByAffiliate
                ? "SELECT TOP 1000 * FROM account1.iUsers WHERE AffiliateID = @AffiliateID ORDER BY CreatedDateTime DESC"
                : "SELECT TOP 1000 * FROM account1.iUsers ORDER BY CreatedDateTime DESC");
            if (filterByAffiliate)
            {
                // The affiliate travels as a typed NVarChar parameter rather than being spliced
                // into the SQL text.
                cmd.Parameters.Add(new SqlParameter("@AffiliateID", System.Data.SqlDbType.NVarChar) { Value = affiliateId });
            }
            int count;
            SqlDataReader reader;
            // Only a SqlException whose message contains "Invalid object name" triggers the dbo
            // retry. Any other error, and any error during the retry, goes to the outer catch,
            // which logs it and rethrows.
            try
            {
                // Rows are read one by one with ReadAsync, so the cancellation token can stop a
                // long read between rows.
                await using (reader = await cmd.ExecuteReaderAsync(ct))
                {
                    while (await reader.ReadAsync(ct))
                    {
                        list.Add(MapCustomer(reader));
                    }
                }
                // count serves only the log message below.
                count = list.Count;
                QlmPortal.LogEvent("CustomerService", 170, QlmPortalApp.EventType.Information, "Info", "", $"Retrieved {count} rows from iUsers table");
            }
            catch (SqlException ex) when (ex.Message.Contains("Invalid object name"))
            {
                QlmPortal.LogEvent("CustomerService", 171, QlmPortalApp.EventType.Warning, "Info", "", "iUsers table not found in account1 schema, trying dbo schema");
                // The retry reuses the same command object, so the @AffiliateID parameter added
                // above stays attached and needs no second Add.
                cmd.CommandText = (filterByAffiliate
                    ? "SELECT TOP 1000 * FROM iUsers WHERE AffiliateID = @AffiliateID ORDER BY CreatedDateTime DESC"
                    : "SELECT TOP 1000 * FROM iUsers ORDER BY CreatedDateTime DESC");
                SqlDataReader reader2;
                // The first reader has already been disposed by its await using block before this
                // second reader is opened on the same connection.
                await using (reader2 = await cmd.ExecuteReaderAsync(ct))
                {
                    while (await reader2.ReadAsync(ct))
                    {
                        list.Add(MapCustomer(reader2));
                    }
                }
                count = list.Count;
                QlmPortal.LogEvent("CustomerService", 172, QlmPortalApp.EventType.Information, "Info", "", $"Retrieved {count} rows from iUsers table (dbo schema)");
            }
            // Reached after either attempt succeeds; the list holds at most 1000 rows, newest
            // CreatedDateTime first.
            return list;
        }
        catch (System.Exception ex2)
        {
            QlmPortal.LogEvent("CustomerService", 173, QlmPortalApp.EventType.Error, "Info", "", "Error reading from iUsers: " + ex2.Message);
            // A bare throw keeps the original exception and stack trace, so callers see the real
            // SqlException or cancellation and not a wrapper.
            throw;
        }
    }

    /// <summary>
    /// Returns the <c>iUsers</c> rows whose <c>Email</c> matches
    /// <paramref name="email"/>, or an empty list when the email is blank or
    /// no row matches. Retries on the dbo schema when the table is not found.
    /// </summary>
    public async Task<List<CustomerRecord>> GetCustomersByEmailAsync(string email, System.Threading.CancellationToken ct = default)
    {
        List<CustomerRecord> resultList = new List<CustomerRecord>();
        // A blank email returns an empty list without opening a connection.
        if (string.IsNullOrWhiteSpace(email))
        {
            return resultList;
        }

        try
        {
            await using SqlConnection conn = new SqlConnection(connectionString);
            await conn.OpenAsync(ct);
            await using SqlCommand cmd = conn.CreateCommand();
            // There is no TOP limit or ORDER BY here, so every matching row comes back in whatever
            // order the server produces.
            cmd.CommandText = "SELECT * FROM account1.iUsers WHERE Email = @Email";
            // Whether the match is case-sensitive depends on the column collation, because the
            // comparison runs in SQL Server.
            cmd.Parameters.Add(new SqlParameter("@Email", System.Data.SqlDbType.NVarChar) { Value = email });

            SqlDataReader reader;
            try
            {
                await using (reader = await cmd.ExecuteReaderAsync(ct))
                {
                    while (await reader.ReadAsync(ct))
                    {
                        resultList.Add(MapCustomer(reader));
                    }
                }
                QlmPortal.LogEvent("CustomerService", 174, QlmPortalApp.EventType.Information, "Info", "", $"Retrieved {resultList.Count} row(s) from iUsers for Email='{email}'");
            }
            catch (SqlException ex) when (ex.Message.Contains("Invalid object name"))
            {
                QlmPortal.LogEvent("CustomerService", 175, QlmPortalApp.EventType.Warning, "Info", "", "iUsers table not found in account1 schema, trying dbo schema");
                // Only the command text changes; the @Email parameter from the first attempt
                // remains bound.
                cmd.CommandText = "SELECT * FROM iUsers WHERE Email = @Email";
                SqlDataReader reader2;
                await using (reader2 = await cmd.ExecuteReaderAsync(ct))
                {
                    while (await reader2.ReadAsync(ct))
                    {
                        resultList.Add(MapCustomer(reader2));
                    }
                }
                QlmPortal.LogEvent("CustomerService", 176, QlmPortalApp.EventType.Information, "Info", "", $"Retrieved {resultList.Count} row(s) from iUsers for Email='{email}' (dbo schema)");
            }

            // An email that matches no row still yields an empty list rather than null.
            return resultList;
        }
        catch (System.Exception ex2)
        {
            // The email value is written into the error log message along with the exception text.
            QlmPortal.LogEvent("CustomerService", 177, QlmPortalApp.EventType.Error, "Info", "", $"Error reading iUsers by email '{email}': {ex2.Message}");
            throw;
        }
    }

    /// <summary>
    /// Search iUsers by FullName or Email (substring match).
    /// Capped at 1000 rows.
    /// </summary>
    public async Task<List<CustomerRecord>> SearchCustomersAsync(
        string searchText,
        System.Threading.CancellationToken ct = default)
    {
        // Unlike the other two queries, a blank or null searchText is not short-circuited.
        List<CustomerRecord> list = new List<CustomerRecord>();
        try
        {
            await using SqlConnection conn = new SqlConnection(connectionString);
            await conn.OpenAsync(ct);
            await using SqlCommand cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT TOP 1000 * FROM account1.iUsers WHERE FullName LIKE @Search OR Email LIKE @Search ORDER BY CreatedDateTime DESC";
            // The text is wrapped in % on both sides, so "ann" becomes "%ann%" and matches
            // anywhere in FullName or Email. A null searchText becomes "%%", which matches every
            // non-null value. % and _ inside searchText keep their LIKE wildcard meaning.
            cmd.Parameters.Add(new SqlParameter("@Search", System.Data.SqlDbType.NVarChar) { Value = $"%{searchText}%" });
            int count;
            SqlDataReader reader;
            try
            {
                await using (reader = await cmd.ExecuteReaderAsync(ct))
                {
                    while (await reader.ReadAsync(ct))
                    {
                        list.Add(MapCustomer(reader));
                    }
                }
                count = list.Count;
                QlmPortal.LogEvent("CustomerService", 177, QlmPortalApp.EventType.Information, "Info", "", $"Search returned {count} rows for '{searchText}'");
            }
            catch (SqlException ex) when (ex.Message.Contains("Invalid object name"))
            {
                QlmPortal.LogEvent("CustomerService", 178, QlmPortalApp.EventType.Warning, "Info", "", "iUsers table not found in account1 schema, trying dbo schema");
                // The retry keeps the @Search parameter and its wrapped pattern from the first
                // attempt.
                cmd.CommandText = "SELECT TOP 1000 * FROM iUsers WHERE FullName LIKE @Search OR Email LIKE @Search ORDER BY CreatedDateTime DESC";
                SqlDataReader reader2;
                await using (reader2 = await cmd.ExecuteReaderAsync(ct))
                {
                    while (await reader2.ReadAsync(ct))
                    {
                        list.Add(MapCustomer(reader2));
                    }
                }
                QlmPortal.LogEvent("CustomerService", 177, QlmPortalApp.EventType.Information, "Info", "", $"Search returned {list.Count} rows for '{searchText}'");
            }
            // Results are capped at 1000 and sorted newest CreatedDateTime first in both schemas.
            return list;
        }
        catch (System.Exception ex2)
        {
            QlmPortal.LogEvent("CustomerService", 178, QlmPortalApp.EventType.Error, "Info", "", "Error searching iUsers for '" + searchText + "': " + ex2.Message);
            throw;
        }
    }

    /// <summary>
    /// Maps a data reader row to a <see cref="CustomerRecord"/>; missing or
    /// null columns fall back to empty strings, <c>false</c> or <c>0</c>.
    /// </summary>
    private CustomerRecord MapCustomer(System.Data.IDataRecord reader)
    {
        // Each property is looked up by column name, so SELECT * rows with extra, missing or
        // reordered columns still map. Strings fall back to empty, flags to false, CustomerID
        // (from the ID column) to 0, and PrivacyConsentLastUpdate stays null when unreadable.
        return new CustomerRecord
        {
            FullName = ReadString(reader, "FullName") ?? string.Empty,
            Email = ReadString(reader, "Email") ?? string.Empty,
            EmailDistributionList = ReadString(reader, "EmailDistributionList") ?? string.Empty,
            OrganizationName = ReadString(reader, "OrganizationName") ?? string.Empty,
            Company = ReadString(reader, "Company") ?? string.Empty,
            Phone = ReadString(reader, "Phone") ?? string.Empty,
            Mobile = ReadString(reader, "Mobile") ?? string.Empty,
            Country = ReadString(reader, "Country") ?? string.Empty,
            State = ReadString(reader, "State") ?? string.Empty,
            City = ReadString(reader, "City") ?? string.Empty,
            Zip = ReadString(reader, "Zip") ?? string.Empty,
            Address1 = ReadString(reader, "Address1") ?? string.Empty,
            Address2 = ReadString(reader, "Address2") ?? string.Empty,
            Fax = ReadString(reader, "Fax") ?? string.Empty,
            IncludeInMailList = ReadBoolean(reader, "IncludeInMailList") ?? false,
            CreatedByUserGroup = ReadString(reader, "CreatedByUserGroup") ?? string.Empty,
            Notes = ReadString(reader, "Notes") ?? string.Empty,
            CustomerID = ReadInt32(reader, "ID") ?? 0,
            PrivacyConsent = ReadBoolean(reader, "PrivacyConsent") ?? false,
            PrivacyConsentLastUpdate = ReadDateTime(reader, "PrivacyConsentLastUpdate"),
            UserData = ReadString(reader, "UserData") ?? string.Empty,
            ExternalID = ReadString(reader, "ExternalID") ?? string.Empty
        };
    }

    /// <summary>
    /// Defensive string column read by name; <c>null</c> when the column is
    /// missing or holds a database null.
    /// </summary>
    private static string? ReadString(System.Data.IDataRecord r, string name)
    {
        // FindOrdinal returns -1 for an absent column, which skips straight to the null result.
        int id = FindOrdinal(r, name);
        if (id >= 0)
        {
            bool isNull;
            // A database null is checked before GetValue, so DBNull is never converted to text.
            if (!r.IsDBNull(id))
            {
                isNull = false;
            }
            else
            {
                isNull = true;
            }
            if (!isNull)
            {
                // Any non-null column type is turned into text, so an integer 42 yields "42".
                return System.Convert.ToString(r.GetValue(id));
            }
        }
        return null;
    }

    /// <summary>Defensive int column read by name; <c>null</c> when missing.</summary>
    private static int? ReadInt32(System.Data.IDataRecord r, string name)
    {
        // Same lookup-then-null-check pattern as ReadString, followed by a numeric conversion.
        int id = FindOrdinal(r, name);
        if (id >= 0)
        {
            bool isNull;
            if (!r.IsDBNull(id))
            {
                isNull = false;
            }
            else
            {
                isNull = true;
            }
            if (!isNull)
            {
                try
                {
                    // Convert.ToInt32 accepts numeric types and numeric strings, so "12" becomes
                    // 12.
                    return System.Convert.ToInt32(r.GetValue(id));
                }
                catch
                {
                    // A value that cannot be converted, such as non-numeric text or a number out
                    // of Int32 range, gives null, which MapCustomer turns into 0.
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>Defensive bool column read by name; <c>null</c> when missing.</summary>
    private static bool? ReadBoolean(System.Data.IDataRecord r, string name)
    {
        int id = FindOrdinal(r, name);
        if (id >= 0)
        {
            bool isNull;
            if (!r.IsDBNull(id))
            {
                isNull = false;
            }
            else
            {
                isNull = true;
            }
            if (!isNull)
            {
                try
                {
                    // Convert.ToBoolean treats a nonzero number as true and parses "true"/"false"
                    // text. Other text throws and lands in the catch below.
                    return System.Convert.ToBoolean(r.GetValue(id));
                }
                catch
                {
                    // An unconvertible value reads as null, and MapCustomer then maps it to false.
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>Defensive DateTime column read by name; <c>null</c> when missing.</summary>
    private static System.DateTime? ReadDateTime(System.Data.IDataRecord r, string name)
    {
        int id = FindOrdinal(r, name);
        if (id >= 0)
        {
            bool isNull;
            if (!r.IsDBNull(id))
            {
                isNull = false;
            }
            else
            {
                isNull = true;
            }
            if (!isNull)
            {
                try
                {
                    // Convert.ToDateTime passes DateTime values through and parses strings with
                    // the current culture. Unparseable text drops to the catch and yields null.
                    return System.Convert.ToDateTime(r.GetValue(id));
                }
                catch
                {
                    return null;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves a column ordinal by name, returning -1 when the column is
    /// absent instead of throwing.
    /// </summary>
    private static int FindOrdinal(System.Data.IDataRecord r, string name)
    {
        try
        {
            // The lookup runs once per column per row, so each mapped row performs one GetOrdinal
            // call per property.
            return r.GetOrdinal(name);
        }
        catch
        {
            // Any failure of GetOrdinal, not only a missing column, is reported as -1, and the
            // caller treats it as an absent column.
            return -1;
        }
    }

    /// <summary>
    /// A customer row from the <c>iUsers</c> table.
    /// </summary>
    public sealed class CustomerRecord
    {
        /// <summary>
        /// The Display names label these properties wherever DataAnnotations metadata is read, such
        /// as in generated forms or grids.
        /// </summary>
        [Display(Name = "Full Name")]
        public string FullName { get; set; } = string.Empty;

        /// <summary>
        /// EmailAddress and Phone take effect only when the record goes through DataAnnotations
        /// validation; the mapping code here never validates.
        /// </summary>
        [Display(Name = "Email")]
        [EmailAddress]
        public string Email { get; set; } = string.Empty;

        [Display(Name = "Email Distribution List")]
        public string EmailDistributionList { get; set; } = string.Empty;

        [Display(Name = "Organization")]
        public string OrganizationName { get; set; } = string.Empty;

        [Display(Name = "Company")]
        public string Company { get; set; } = string.Empty;

        [Display(Name = "Phone")]
        [Phone]
        public string Phone { get; set; } = string.Empty;

        [Display(Name = "Mobile")]
        [Phone]
        public string Mobile { get; set; } = string.Empty;

        [Display(Name = "Country")]
        public string Country { get; set; } = string.Empty;

        [Display(Name = "State / Region")]
        public string State { get; set; } = string.Empty;

        [Display(Name = "City")]
        public string City { get; set; } = string.Empty;

        [Display(Name = "Zip / Postal Code")]
        public string Zip { get; set; } = string.Empty;

        [Display(Name = "Address 1")]
        public string Address1 { get; set; } = string.Empty;

        [Display(Name = "Address 2")]
        public string Address2 { get; set; } = string.Empty;

        [Display(Name = "Fax")]
        public string Fax { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to false for a new record, matching the fallback MapCustomer uses when the
        /// column is unreadable.
        /// </summary>
        [Display(Name = "Include in Mailing List")]
        public bool IncludeInMailList { get; set; }

        [Display(Name = "Created By User Group")]
        public string CreatedByUserGroup { get; set; } = string.Empty;

        [Display(Name = "Notes")]
        [DataTypeAttribute(DataType.MultilineText)]
        public string Notes { get; set; } = string.Empty;

        /// <summary>
        /// Editable(false) marks the ID as read-only for metadata-driven editors. The property
        /// setter itself remains public.
        /// </summary>
        [Display(Name = "Customer ID")]
        [Editable(false)]
        public int CustomerID { get; set; }

        [Display(Name = "Privacy Consent")]
        public bool PrivacyConsent { get; set; }

        /// <summary>
        /// Nullable so a record can show "no date" distinctly; MapCustomer leaves it null when the
        /// column is missing or unparseable.
        /// </summary>
        [Display(Name = "Privacy Consent Last Update")]
        [DataTypeAttribute(DataType.DateTime)]
        public System.DateTime? PrivacyConsentLastUpdate { get; set; }

        [Display(Name = "User Data")]
        public string UserData { get; set; } = string.Empty;

        [Display(Name = "External ID")]
        public string ExternalID { get; set; } = string.Empty;

        /// <summary>Empty record.</summary>
        public CustomerRecord() { }

        /// <summary>Copy constructor.</summary>
        public CustomerRecord(CustomerRecord source)
        {
            // Every property is a string, bool, int or nullable DateTime, so assigning each one
            // gives the copy values that later edits to either record do not share. A null source
            // throws NullReferenceException here.
            FullName = source.FullName; Email = source.Email;
            EmailDistributionList = source.EmailDistributionList;
            OrganizationName = source.OrganizationName; Company = source.Company;
            Phone = source.Phone; Mobile = source.Mobile; Country = source.Country;
            State = source.State; City = source.City; Zip = source.Zip;
            Address1 = source.Address1; Address2 = source.Address2; Fax = source.Fax;
            IncludeInMailList = source.IncludeInMailList;
            CreatedByUserGroup = source.CreatedByUserGroup; Notes = source.Notes;
            CustomerID = source.CustomerID; PrivacyConsent = source.PrivacyConsent;
            PrivacyConsentLastUpdate = source.PrivacyConsentLastUpdate;
            // Any property added to CustomerRecord needs a matching assignment in this
            // constructor, or copies will keep that property's default.
            UserData = source.UserData; ExternalID = source.ExternalID;
        }
    }
}
