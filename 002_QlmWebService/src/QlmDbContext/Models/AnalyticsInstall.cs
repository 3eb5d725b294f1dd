/*
 * Describes one installation as a plain data class: identifiers for the install and computer,
 * product and version strings, machine details, and dates of install, uninstall, expiry and last
 * access with a days-used counter.
 */
using System;

namespace QlmDbContext.Models;

public class AnalyticsInstall
{
    public string InstallId { get; set; } = null!;

    public string? Ipaddress { get; set; }

    public string SoftwareVersion { get; set; } = null!;

    public string? Os { get; set; }

    public string? Country { get; set; }

    public bool? Trial { get; set; }

    public string? ComputerName { get; set; }

    /// <summary>
    /// Unlike the other dates here this is a non-nullable DateTime, so an instance where it was
    /// never set holds DateTime.MinValue rather than null.
    /// </summary>
    public DateTime InstalledDate { get; set; }

    public DateTime? UninstallDate { get; set; }

    public DateTime? ExpiryDate { get; set; }

    public string? ActivationKey { get; set; }

    public string ComputerId { get; set; } = null!;

    public string? ComputerKey { get; set; }

    public string? ProductName { get; set; }

    public string? ProductMajorVersion { get; set; }

    public string? ProductMinorVersion { get; set; }

    public DateTime? LastAccessedDate { get; set; }

    public long? DaysUsed { get; set; }

    public string? CustomData1 { get; set; }

    public string? CustomData2 { get; set; }

    public string? CustomData3 { get; set; }

    public DateTime? DaysUsedUpdated { get; set; }
}
