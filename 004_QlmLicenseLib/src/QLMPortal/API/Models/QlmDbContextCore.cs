/*
 * Gives Entity Framework access to the activation-log view and runs the sprGetCustomerLicenses
 * stored procedure, turning each returned row into a GetCustomerLicenses_Result. The context is
 * built either from injected options or from a raw connection string, which OnConfiguring applies
 * as SQL Server only when no provider was set beforehand. The procedure call goes around EF
 * querying: it opens the context's own connection, builds typed parameters, reads each row column
 * by column through small null-tolerant helpers, and disposes and closes everything in a finally
 * block. A synchronous wrapper blocks on the async version. ActivationAttempts is a separate plain
 * record of a key, a computer and a date.
 */
using System.Data;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using QLMPortal.API.Controllers;

namespace QLMPortal.API.Models;

public class QlmDbContextCore : DbContext
{
    /// <summary>
    /// Set only by the string constructor; with the options constructor it stays null, so
    /// OnConfiguring then adds nothing.
    /// </summary>
    private readonly string connectionString;
    /// <summary>
    /// Used when the provider and connection come from outside, for example through dependency
    /// injection.
    /// </summary>
    public QlmDbContextCore(DbContextOptions<QlmDbContextCore> options) : base(options)
    {
    }

    /// <summary>
    /// Starts with no provider; OnConfiguring later picks SQL Server using this string.
    /// </summary>
    public QlmDbContextCore(string connectionString)
    {
        this.connectionString = connectionString;
    }

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        // Options passed in win, so the string is ignored once a provider is configured; a null or
        // empty string leaves the context without a provider.
        if (!optionsBuilder.IsConfigured && !string.IsNullOrEmpty(connectionString))
        {
            optionsBuilder.UseSqlServer(connectionString);
        }
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        base.OnModelCreating(modelBuilder);
        
        // Maps the type to the qryActivationLog database view; the key on ID is what lets EF
        // identify and track rows read from it.
        modelBuilder.Entity<qryActivationLog>(entity =>
        {
            entity.ToView("qryActivationLog");
            entity.HasKey(e => e.ID);
        });

        modelBuilder.Entity<GetCustomerLicenses_Result>(entity =>
        {
            // Keyless and with ToView(null), the result type is mapped to no table or view, and as
            // a keyless type its instances are never tracked.
            entity.HasNoKey();
            entity.ToView(null);
        });
    }

    /// <summary>
    /// The null! only quiets nullable warnings; DbContext fills in its DbSet properties when it is
    /// constructed.
    /// </summary>
    public virtual DbSet<qryActivationLog> qryActivationLog { get; set; } = null!;

    /// <summary>
    /// Returns every row of the procedure as a list; both filters are optional, and an empty result
    /// set gives an empty list.
    /// </summary>
    public async Task<List<GetCustomerLicenses_Result>> GetCustomerLicensesAsync(int? organizationID, int? customerID)
    {
        var results = new List<GetCustomerLicenses_Result>();
        // The context's own connection is used, so the procedure runs against the same database as
        // the EF queries; it is opened here and closed in the finally block.
        var connection = Database.GetDbConnection();
        await connection.OpenAsync();
        
        // Declared outside the try so the finally block can dispose whichever of them was created
        // before a failure.
        DbCommand? command = null;
        DbDataReader? reader = null;
        
        try
        {
            command = connection.CreateCommand();
            command.CommandText = "sprGetCustomerLicenses";
            command.CommandType = CommandType.StoredProcedure;
            // In seconds: the procedure gets up to three minutes before the command times out.
            command.CommandTimeout = 180;
            
            // Parameters from the connection's own provider (the context may run on another engine than SQL Server).
            var orgIDParam = command.CreateParameter();
            orgIDParam.ParameterName = "@OrganizationID";
            orgIDParam.DbType = DbType.Int32;
            // A null argument becomes DBNull.Value so SQL NULL is sent: organizationID = null and
            // customerID = 42 pass @OrganizationID = NULL and @CustomerID = 42. The object cast
            // gives both branches of the conditional a common type.
            orgIDParam.Value = organizationID.HasValue ? (object)organizationID.Value : DBNull.Value;
            command.Parameters.Add(orgIDParam);
            
            var custIDParam = command.CreateParameter();
            custIDParam.ParameterName = "@CustomerID";
            custIDParam.DbType = DbType.Int32;
            custIDParam.Value = customerID.HasValue ? (object)customerID.Value : DBNull.Value;
            command.Parameters.Add(custIDParam);
            
            // The reader moves forward only, so each row is mapped once as it is read.
            reader = await command.ExecuteReaderAsync();
            
            while (await reader.ReadAsync())
            {
                // LicenseID and ActivationKey are read directly: a NULL LicenseID becomes 0 and a
                // NULL key becomes null, but a missing column or a mismatched type throws here,
                // while the columns read through the helpers fall back to null.
                var result = new GetCustomerLicenses_Result
                {
                    LicenseID = reader.IsDBNull(reader.GetOrdinal("LicenseID")) ? 0 : reader.GetInt32(reader.GetOrdinal("LicenseID")),
                    ActivationKey = reader.IsDBNull(reader.GetOrdinal("ActivationKey")) ? null : reader.GetString(reader.GetOrdinal("ActivationKey")),
                    ComputerKey = GetStringValue(reader, "ComputerKey"),
                    ComputerID = GetStringValue(reader, "ComputerID"),
                    UserID = GetNullableInt(reader, "UserID"),
                    ProductName = GetStringValue(reader, "ProductName"),
                    VendorName = GetStringValue(reader, "VendorName"),
                    VendorID = GetStringValue(reader, "VendorID"),
                    MajorVersion = GetStringValue(reader, "MajorVersion"),
                    MinorVersion = GetStringValue(reader, "MinorVersion"),
                    OrderID = GetStringValue(reader, "OrderID"),
                    OrderDate = GetNullableDateTime(reader, "OrderDate"),
                    OrderStatus = GetStringValue(reader, "OrderStatus"),
                    ActivationDate = GetNullableDateTime(reader, "ActivationDate"),
                    LastAccessedDate = GetNullableDateTime(reader, "LastAccessedDate"),
                    CreationDate = GetNullableDateTime(reader, "CreationDate"),
                    ActivationCount = GetNullableInt(reader, "ActivationCount"),
                    Comment = GetStringValue(reader, "Comment"),
                    MaintenanceRenewalDate = GetNullableDateTime(reader, "MaintenanceRenewalDate"),
                    MaintenancePlanNotification = GetNullableBool(reader, "MaintenancePlanNotification"),
                    GenericLicense = GetNullableBool(reader, "GenericLicense"),
                    ReleaseCount = GetNullableInt(reader, "ReleaseCount"),
                    ReleaseDate = GetNullableDateTime(reader, "ReleaseDate"),
                    NumLicenses = GetNullableInt(reader, "NumLicenses"),
                    AvailableLicenses = GetNullableInt(reader, "AvailableLicenses"),
                    ComputerName = GetStringValue(reader, "ComputerName"),
                    ClientVersion = GetStringValue(reader, "ClientVersion"),
                    Disabled = GetNullableBool(reader, "Disabled"),
                    UserData1 = GetStringValue(reader, "UserData1"),
                    SubscriptionExpiryDate = GetNullableDateTime(reader, "SubscriptionExpiryDate"),
                    SubscriptionDuration = GetNullableInt(reader, "SubscriptionDuration"),
                    FloatingSeats = GetNullableInt(reader, "FloatingSeats"),
                    FloatingLicenseLocation = GetStringValue(reader, "FloatingLicenseLocation"),
                    ReceiptID = GetStringValue(reader, "ReceiptID"),
                    Properties = GetStringValue(reader, "Properties"),
                    IP_Address = GetStringValue(reader, "IP_Address"),
                    Features = GetStringValue(reader, "Features"),
                    BundleID = GetStringValue(reader, "BundleID"),
                    LegacyKey = GetStringValue(reader, "LegacyKey"),
                    MaxReleaseCount = GetNullableInt(reader, "MaxReleaseCount"),
                    MaxReleasePeriodInDays = GetNullableInt(reader, "MaxReleasePeriodInDays"),
                    OrganizationID = GetNullableInt(reader, "OrganizationID"),
                    OfflineExpiryDate = GetNullableDateTime(reader, "OfflineExpiryDate"),
                    OrganizationName = GetStringValue(reader, "OrganizationName"),
                    OrganizationNotes = GetStringValue(reader, "OrganizationNotes"),
                    LicenseModel = GetStringValue(reader, "LicenseModel"),
                    AffiliateName = GetStringValue(reader, "AffiliateName"),
                    AffiliateID = GetStringValue(reader, "AffiliateID"),
                    FullName = GetStringValue(reader, "FullName"),
                    Email = GetStringValue(reader, "Email"),
                    Phone = GetStringValue(reader, "Phone"),
                    Fax = GetStringValue(reader, "Fax"),
                    Mobile = GetStringValue(reader, "Mobile"),
                    CustomerOrganizationID = GetNullableLong(reader, "CustomerOrganizationID"),
                    CustomerOrganizationName = GetStringValue(reader, "CustomerOrganizationName"),
                    CustomerOrganizationNotes = GetStringValue(reader, "CustomerOrganizationNotes"),
                    Company = GetStringValue(reader, "Company"),
                    Address1 = GetStringValue(reader, "Address1"),
                    Address2 = GetStringValue(reader, "Address2"),
                    State = GetStringValue(reader, "State"),
                    Country = GetStringValue(reader, "Country"),
                    Zip = GetStringValue(reader, "Zip"),
                    City = GetStringValue(reader, "City"),
                    IncludeInMailList = GetNullableBool(reader, "IncludeInMailList"),
                    Notes = GetStringValue(reader, "Notes"),
                    CustomerID = GetNullableInt(reader, "CustomerID"),
                    CreatedByAffiliate = GetStringValue(reader, "CreatedByAffiliate"),
                    IPAddress = GetStringValue(reader, "IPAddress"),
                    PrivacyConsent = GetNullableBool(reader, "PrivacyConsent"),
                    LoginName = GetStringValue(reader, "LoginName"),
                    ProductID = GetNullableInt(reader, "ProductID"),
                    ComputerType = GetStringValue(reader, "ComputerType")
                };
                results.Add(result);
            }
        }
        finally
        {
            // Runs after success or failure: the reader is disposed before its command, and the
            // connection opened above is closed last so an exception does not leave it open.
            reader?.Dispose();
            command?.Dispose();
            await connection.CloseAsync();
        }

        return results;
    }

    /// <summary>
    /// Blocks the calling thread until the async version finishes; GetAwaiter().GetResult()
    /// rethrows the original exception rather than wrapping it in an AggregateException.
    /// </summary>
    public List<GetCustomerLicenses_Result> GetCustomerLicenses(int? organizationID, int? customerID)
    {
        return GetCustomerLicensesAsync(organizationID, customerID).GetAwaiter().GetResult();
    }

    /// <summary>
    /// Returns the column's string, or null when the value is NULL, the column is absent from the
    /// result set, or it does not read as a string; every exception is caught, so a renamed column
    /// yields null instead of an error.
    /// </summary>
    private static string? GetStringValue(DbDataReader reader, string columnName)
    {
        try
        {
            var ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? null : reader.GetString(ordinal);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same rule as GetStringValue, reading with GetInt32: NULL, a missing column or a mismatched
    /// type all give null.
    /// </summary>
    private static int? GetNullableInt(DbDataReader reader, string columnName)
    {
        try
        {
            var ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? null : reader.GetInt32(ordinal);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same rule with GetInt64; CustomerOrganizationID is the only column read through it.
    /// </summary>
    private static long? GetNullableLong(DbDataReader reader, string columnName)
    {
        try
        {
            var ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? null : reader.GetInt64(ordinal);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same rule with GetBoolean; a SQL Server bit column reads as a bool.
    /// </summary>
    private static bool? GetNullableBool(DbDataReader reader, string columnName)
    {
        try
        {
            var ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? null : reader.GetBoolean(ordinal);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Same rule with GetDateTime; every date column in the row mapping goes through it.
    /// </summary>
    private static DateTime? GetNullableDateTime(DbDataReader reader, string columnName)
    {
        try
        {
            var ordinal = reader.GetOrdinal(columnName);
            return reader.IsDBNull(ordinal) ? null : reader.GetDateTime(ordinal);
        }
        catch
        {
            return null;
        }
    }
}


/// <summary>
/// Plain property bag of a key, the computer's name and ID, and an activation date; OnModelCreating
/// above configures nothing for it.
/// </summary>
public class ActivationAttempts
{
    public int ID { get; set; }
    public string ActivationKey { get; set; }
    public string ComputerName { get; set; }
    public string ComputerID { get; set; }
    public DateTime? ActivationDate { get; set; }
}
