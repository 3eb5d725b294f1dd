/*
 * Holds one activation record of a license key on a computer: the key, the computer's identity,
 * dates, counts, consent and client details. The nullable dates, counts and flags keep a missing
 * value as null instead of a default.
 */
using System;

namespace QLMPortal.API.Models;

public class ActivationLog
{
    public int ID { get; set; }

    public string ActivationKey { get; set; }

    public string ComputerKey { get; set; }

    public string ComputerName { get; set; }

    public string ComputerID { get; set; }

    public DateTime? ActivationDate { get; set; }

    public DateTime? LastAccessedDate { get; set; }

    public int? ActivationCount { get; set; }

    public string UserData1 { get; set; }

    public string IP_Address { get; set; }

    public int? ComputerType { get; set; }

    public bool? PrivacyConsent { get; set; }

    public DateTime? PrivacyConsentLastUpdate { get; set; }

    public string ClientVersion { get; set; }

    public int? UserID { get; set; }

    public DateTime? OfflineExpiryDate { get; set; }
}
