/*
 * Plain record of one license key's state, holding keys, owner and product ids, version strings,
 * dates, counts and flags as settable properties with no logic.
 */
using System;

namespace QlmDbContext.Models;

public partial class LicenseKey
{
    /// <summary>
    /// Int identifier, unlike the long Id on IllegalComputer.
    /// </summary>
    public int Id { get; set; }

    public string ActivationKey { get; set; }

    public string ComputerKey { get; set; }

    public string ComputerId { get; set; }

    public int? UserId { get; set; }

    public int? ProductId { get; set; }

    /// <summary>
    /// Versions are strings, so ordering them by string comparison would put "10" before "9".
    /// </summary>
    public string MajorVersion { get; set; }

    public string MinorVersion { get; set; }

    public DateTime? OrderDate { get; set; }

    public DateTime? ActivationDate { get; set; }

    public DateTime? LastAccessedDate { get; set; }

    public DateTime? CreationDate { get; set; }

    public int? ActivationCount { get; set; }

    public string OrderId { get; set; }

    public string Comment { get; set; }

    public DateTime? MaintenanceRenewalDate { get; set; }

    /// <summary>
    /// Nullable bool, so null, true and false are three distinct stored states and callers must
    /// test against true explicitly.
    /// </summary>
    public bool? MaintenancePlanNotification { get; set; }

    public DateTime? SubscriptionExpiryDate { get; set; }

    public bool? GenericLicense { get; set; }

    public int? ReleaseCount { get; set; }

    public DateTime? ReleaseDate { get; set; }

    public int? NumLicenses { get; set; }

    /// <summary>
    /// Nothing here keeps AvailableLicenses at or below NumLicenses, and either may be null.
    /// </summary>
    public int? AvailableLicenses { get; set; }

    public string ComputerName { get; set; }

    public string ClientVersion { get; set; }

    public bool? Disabled { get; set; }

    public string UserData1 { get; set; }

    public string AffiliateId { get; set; }

    public string ReceiptId { get; set; }

    public long? OrderStatus { get; set; }

    public int? FloatingSeats { get; set; }

    public string FloatingLicenseLocation { get; set; }

    public string Properties { get; set; }

    public string IpAddress { get; set; }

    public string Features { get; set; }

    public int? SubscriptionDuration { get; set; }

    public long? LicenseModel { get; set; }

    public int? ComputerType { get; set; }

    public string BundleId { get; set; }

    public string LegacyKey { get; set; }

    public int? MaxReleaseCount { get; set; }

    public int? MaxReleasePeriodInDays { get; set; }

    public int? OrganizationId { get; set; }

    /// <summary>
    /// Nullable like the other dates here, so null means no value was stored.
    /// </summary>
    public DateTime? OfflineExpiryDate { get; set; }
}
