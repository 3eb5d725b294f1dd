/*
 * Holds one license key record as a flat set of auto-properties with no logic. Only Id is
 * non-nullable, so every other field may be absent, and null stays distinct from zero, false or an
 * empty string.
 */
namespace QlmDbContext.Models;

public class LicenseKeysHistory
{
    /// <summary>
    /// A plain int, so a new instance has Id 0 until it is assigned.
    /// </summary>
    public int Id { get; set; }
    public string? ActivationKey { get; set; }
    public string? ComputerKey { get; set; }
    public string? ComputerId { get; set; }
    public int? UserId { get; set; }
    public int? ProductId { get; set; }
    /// <summary>
    /// Version parts are strings, so sorting them compares text, where "10" comes before "9" unless
    /// they are parsed first.
    /// </summary>
    public string? MajorVersion { get; set; }
    public string? MinorVersion { get; set; }
    public DateTime? OrderDate { get; set; }
    public DateTime? ActivationDate { get; set; }
    public DateTime? LastAccessedDate { get; set; }
    public DateTime? CreationDate { get; set; }
    public int? ActivationCount { get; set; }
    public string? OrderId { get; set; }
    public string? Comment { get; set; }
    public DateTime? MaintenanceRenewalDate { get; set; }
    /// <summary>
    /// Nullable bools here and below have three states, so unset must be checked separately from
    /// false.
    /// </summary>
    public bool? MaintenancePlanNotification { get; set; }
    public DateTime? SubscriptionExpiryDate { get; set; }
    public bool? GenericLicense { get; set; }
    public int? ReleaseCount { get; set; }
    public DateTime? ReleaseDate { get; set; }
    public int? NumLicenses { get; set; }
    public int? AvailableLicenses { get; set; }
    public string? ComputerName { get; set; }
    public string? ClientVersion { get; set; }
    public bool? Disabled { get; set; }
    public string? UserData1 { get; set; }
    public string? AffiliateId { get; set; }
    public string? ReceiptId { get; set; }
    /// <summary>
    /// Typed long?, the same type as OrderStatus.OrderStatusId; LicenseModel below likewise matches
    /// LicenseModel.LicenseModelId.
    /// </summary>
    public long? OrderStatus { get; set; }
    public int? FloatingSeats { get; set; }
    public string? FloatingLicenseLocation { get; set; }
    public string? Properties { get; set; }
    public string? IpAddress { get; set; }
    public string? Features { get; set; }
    public int? SubscriptionDuration { get; set; }
    public long? LicenseModel { get; set; }
    public int? ComputerType { get; set; }
    public string? BundleId { get; set; }
    public string? LegacyKey { get; set; }
    public int? MaxReleaseCount { get; set; }
    public int? MaxReleasePeriodInDays { get; set; }
    public int? OrganizationId { get; set; }
    public DateTime? OfflineExpiryDate { get; set; }
}
