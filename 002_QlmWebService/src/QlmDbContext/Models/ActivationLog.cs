/*
 * Plain record tying an activation key to a computer, with activation and last access dates, a
 * count, address, client version, privacy consent and offline expiry. Every field but Id is
 * nullable, so a row may leave any of them unset.
 */
using System;

namespace QlmDbContext.Models;

public class ActivationLog
{
    public int Id { get; set; }

    public string? ActivationKey { get; set; }

    public string? ComputerKey { get; set; }

    public string? ComputerName { get; set; }

    public string? ComputerId { get; set; }

    public DateTime? ActivationDate { get; set; }

    public DateTime? LastAccessedDate { get; set; }

    public int? ActivationCount { get; set; }

    public string? UserData1 { get; set; }

    public string? IpAddress { get; set; }

    public int? ComputerType { get; set; }

    public bool? PrivacyConsent { get; set; }

    public DateTime? PrivacyConsentLastUpdate { get; set; }

    public string? ClientVersion { get; set; }

    public int? UserId { get; set; }

    public DateTime? OfflineExpiryDate { get; set; }
}
