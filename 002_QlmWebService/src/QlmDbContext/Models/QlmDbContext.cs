/*
 * Exposes a set of entity types to Entity Framework Core as one unit of work. Each DbSet property
 * below registers its entity type in the model and gives callers a queryable entry point. Queries
 * built on a set run against the database only when enumerated, and tracked changes across all
 * sets are written together by SaveChanges. The options constructor supplies the provider and
 * connection.
 */
using Microsoft.EntityFrameworkCore;

namespace QlmDbContext.Models;

public partial class QlmDbContext : DbContext
{
    /// <summary>
    /// Passes no options, so the database provider must be configured by other means before the
    /// first query, or EF Core throws when the context is used.
    /// </summary>
    public QlmDbContext()
    {
    }

    /// <summary>
    /// Hands the caller's options to DbContext, which is how a registration such as AddDbContext
    /// supplies the provider and connection string; the generic type ties the options to this
    /// context.
    /// </summary>
    public QlmDbContext(DbContextOptions<QlmDbContext> options)
        : base(options)
    {
    }

    /// <summary>
    /// DbContext finds public DbSet properties with setters and assigns them when the context is
    /// built, so none of these are null after construction; they are virtual so a subclass or test
    /// double can replace a set.
    /// </summary>
    public virtual DbSet<ActivationAttempt> ActivationAttempts { get; set; }

    public virtual DbSet<ActivationLog> ActivationLogs { get; set; }

    public virtual DbSet<Affiliate> Affiliates { get; set; }

    public virtual DbSet<AffiliateKey> AffiliateKeys { get; set; }

    public virtual DbSet<AnalyticsFeature> AnalyticsFeatures { get; set; }

    public virtual DbSet<AnalyticsInstall> AnalyticsInstalls { get; set; }

    public virtual DbSet<AnalyticsInstallsHistory> AnalyticsInstallsHistories { get; set; }

    public virtual DbSet<ApiUsageLog> ApiUsageLogs { get; set; }

    public virtual DbSet<ApiUsageMonthly> ApiUsageMonthlies { get; set; }

    public virtual DbSet<AspnetApplication> AspnetApplications { get; set; }

    public virtual DbSet<AspnetMembership> AspnetMemberships { get; set; }

    public virtual DbSet<AspnetProfile> AspnetProfiles { get; set; }

    public virtual DbSet<AspnetRole> AspnetRoles { get; set; }

    public virtual DbSet<AspnetSchemaVersion> AspnetSchemaVersions { get; set; }

    public virtual DbSet<AspnetUser> AspnetUsers { get; set; }

    public virtual DbSet<AuditTrail> AuditTrails { get; set; }

    public virtual DbSet<AuthTempCode> AuthTempCodes { get; set; }

    public virtual DbSet<CommerceProvider> CommerceProviders { get; set; }

    public virtual DbSet<ComputerProperty> ComputerProperties { get; set; }

    public virtual DbSet<ComputerType> ComputerTypes { get; set; }

    public virtual DbSet<Customer> Customers { get; set; }

    public virtual DbSet<CustomerOrganization> CustomerOrganizations { get; set; }

    public virtual DbSet<DbInfo> DbInfos { get; set; }

    public virtual DbSet<EmailTemplate> EmailTemplates { get; set; }

    public virtual DbSet<EventLog> EventLogs { get; set; }

    public virtual DbSet<IllegalComputer> IllegalComputers { get; set; }

    public virtual DbSet<LicenseKey> LicenseKeys { get; set; }

    public virtual DbSet<LicenseKeysHistory> LicenseKeysHistories { get; set; }

    public virtual DbSet<LicenseModel> LicenseModels { get; set; }

    public virtual DbSet<LicenseSettingsTemplates1> LicenseSettingsTemplates1s { get; set; }

    public virtual DbSet<News> News { get; set; }

    public virtual DbSet<OrderStatus> OrderStatuses { get; set; }

    public virtual DbSet<Product> Products { get; set; }

    public virtual DbSet<QryActivationAttempt> QryActivationAttempts { get; set; }

    public virtual DbSet<QryActivationLog> QryActivationLogs { get; set; }

    public virtual DbSet<QryAnalyticsInstall> QryAnalyticsInstalls { get; set; }

    public virtual DbSet<QryAnalyticsInstallsHistory> QryAnalyticsInstallsHistories { get; set; }

    public virtual DbSet<QryCustomerInfo> QryCustomerInfos { get; set; }

    public virtual DbSet<QryIllegalComputer> QryIllegalComputers { get; set; }

    public virtual DbSet<QryLicenseHistoryInfo> QryLicenseHistoryInfos { get; set; }

    public virtual DbSet<QryLicenseInfo> QryLicenseInfos { get; set; }

    public virtual DbSet<QryOrganization> QryOrganizations { get; set; }

    public virtual DbSet<QryProduct> QryProducts { get; set; }

    /// <summary>
    /// By EF Core convention, the default table name comes from the property name rather than the
    /// type name, so this set maps to a table named Queries unless configuration overrides it.
    /// </summary>
    public virtual DbSet<Query> Queries { get; set; }

    public virtual DbSet<ReleasedLicense> ReleasedLicenses { get; set; }

    public virtual DbSet<ServerProperty> ServerProperties { get; set; }

    public virtual DbSet<Vendor> Vendors { get; set; }

    public virtual DbSet<VendorKey> VendorKeys { get; set; }

    public virtual DbSet<VwAspnetApplication> VwAspnetApplications { get; set; }

    public virtual DbSet<VwAspnetMembershipUser> VwAspnetMembershipUsers { get; set; }

    public virtual DbSet<VwAspnetProfile> VwAspnetProfiles { get; set; }

    public virtual DbSet<VwAspnetRole> VwAspnetRoles { get; set; }

    public virtual DbSet<VwAspnetUser> VwAspnetUsers { get; set; }

    public virtual DbSet<VwAspnetUsersInRole> VwAspnetUsersInRoles { get; set; }

    public virtual DbSet<WebHooksLog> WebHooksLogs { get; set; }

    /// <summary>
    /// A DbContext instance is not thread-safe, so callers must not run concurrent operations on
    /// these sets through one context.
    /// </summary>
    public virtual DbSet<WebHooksQueue> WebHooksQueues { get; set; }
}
