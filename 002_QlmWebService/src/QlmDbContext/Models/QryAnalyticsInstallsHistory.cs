/*
 * Holds one flat installation record with the same fields, in the same order, as
 * QryAnalyticsInstall, except that ComputerType is absent. It covers install and uninstall dates,
 * activation and license terms, usage counters and customer contact data, with no behaviour of its
 * own.
 */
using System;

namespace QlmDbContext.Models;

public class QryAnalyticsInstallsHistory
{
    public string? InstallId { get; set; }
    public string? Ipaddress { get; set; }
    public string? SoftwareVersion { get; set; }
    public string? Os { get; set; }
    public string? Country { get; set; }
    public bool?Trial { get; set; }
    public string? ComputerName { get; set; }
    /// <summary>
    /// InstalledDate is not nullable, so an unset value reads as DateTime.MinValue instead of null.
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
    /// <summary>
    /// QryAnalyticsInstall has ComputerType just before this property and this class does not, so
    /// copying one type into the other drops that value.
    /// </summary>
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
