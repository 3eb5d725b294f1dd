/*
 * Holds one flat record for a single installation of a product on a computer. It covers where and
 * when the product was installed, its activation and license terms, usage counters and the
 * customer contact fields tied to it. The class has no methods, and every property is a plain
 * get/set, so any rule about values comes from the code that fills it.
 */
using System;

namespace QlmDbContext.Models;

public class QryAnalyticsInstall
{
    public string? InstallId { get; set; }
    public string? Ipaddress { get; set; }
    public string? SoftwareVersion { get; set; }
    public string? Os { get; set; }
    public string? Country { get; set; }
    public bool?Trial { get; set; }
    public string? ComputerName { get; set; }
    /// <summary>
    /// This is the only non-nullable date here, so a row created without setting it holds
    /// DateTime.MinValue rather than null.
    /// </summary>
    public DateTime InstalledDate { get; set; }
    public DateTime?UninstallDate { get; set; }
    public string? ActivationKey { get; set; }
    public string? ComputerId { get; set; }
    public string? ComputerKey { get; set; }
    public string? ProductName { get; set; }
    public string? ProductMajorVersion { get; set; }
    public string? ProductMinorVersion { get; set; }
    public DateTime?LastAccessedDate { get; set; }
    public int?IdleDays { get; set; }
    public int?DaysInstalled { get; set; }
    /// <summary>
    /// DaysUsed is a long, while IdleDays and DaysInstalled are int, so moving values between them
    /// needs a range check.
    /// </summary>
    public long?DaysUsed { get; set; }
    public string? CustomData1 { get; set; }
    public string? CustomData2 { get; set; }
    public string? CustomData3 { get; set; }
    public DateTime?DaysUsedUpdated { get; set; }
    public string? FullName { get; set; }
    public string? Email { get; set; }
    public string? Company { get; set; }
    public string? OrganizationName { get; set; }
    public DateTime?ActivationDate { get; set; }
    public DateTime?SubscriptionExpiryDate { get; set; }
    public string? ComputerType { get; set; }
    public bool?IncludeInMailList { get; set; }
    public string? LicenseModel { get; set; }
    public DateTime?OrderDate { get; set; }
    public DateTime?MaintenanceRenewalDate { get; set; }
    public string? Features { get; set; }
    public int?ProductId { get; set; }
    public bool?Disabled { get; set; }
    public int?LicenseId { get; set; }
    public string? AffiliateId { get; set; }
}
