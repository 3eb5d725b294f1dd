/*
 * Holds one affiliate's settings as a plain class of settable properties with no behavior: a
 * required identifier and name, nullable permission flags, and nullable limits alongside counters
 * of keys issued. The class ties none of these together, so nothing here keeps an issued count
 * under its maximum or a minimum trial duration below its maximum.
 */
using System;

namespace QlmDbContext.Models;

public class Affiliate
{
    /// <summary>
    /// Starts as null despite its non-nullable type, because the null-forgiving initializer only
    /// silences the compiler warning, so assign it and the name below before reading either.
    /// </summary>
    public string AffiliateId { get; set; } = null!;

    public string AffiliateName { get; set; } = null!;

    public long? MaxEvalKeysPerComputerId { get; set; }

    public long? MaxPermKeysPerComputerId { get; set; }

    public long? MaxTotalKeys { get; set; }

    public long? NumKeysIssued { get; set; }

    public string? Products { get; set; }

    /// <summary>
    /// Like every bool? flag here, it has three states, and null is neither granted nor refused: a
    /// check written as == true treats it as refused.
    /// </summary>
    public bool? CanCreateKeys { get; set; }

    public bool? CanActivateKeys { get; set; }

    public bool? CanReleaseKeys { get; set; }

    public bool? CanDeleteKeys { get; set; }

    public bool? CanRenewSubscription { get; set; }

    public bool? CanCreateCustomers { get; set; }

    public bool? CanDeleteCustomers { get; set; }

    public bool? CanExportKeys { get; set; }

    public long? MaxActivationsPerKey { get; set; }

    public bool? CanSetExpiryDuration { get; set; }

    public long? DefaultExpiryDuration { get; set; }

    public bool? CanSetExpiryDate { get; set; }

    public bool? CanSetMaintenancePlan { get; set; }

    public long? DefaultMaintenancePlan { get; set; }

    public bool? CanSetGenericLicense { get; set; }

    public bool? CanRevokeKeys { get; set; }

    public bool? CanSeeAllData { get; set; }

    public bool? CanEditLicense { get; set; }

    public bool? MaintenancePlanEnabledByDefault { get; set; }

    public bool? CanSendMail { get; set; }

    public string? Searches { get; set; }

    public string? EmailTemplates { get; set; }

    public long? MaxPermKeys { get; set; }

    public long? MaxTrialKeys { get; set; }

    public long? MaxTrialDuration { get; set; }

    public long? MinTrialDuration { get; set; }

    public long? MaxActivationsInKey { get; set; }

    public long? NumPermKeysIssued { get; set; }

    public long? NumTrialKeysIssued { get; set; }

    public long? MaxKeysPerCustomer { get; set; }

    public bool? CanSetFloatingSeats { get; set; }

    public bool? CanSetFeatures { get; set; }

    public bool? CanSetProductProperties { get; set; }

    public DateTime? MaxExpiryDate { get; set; }

    public long? MaxSubscriptionKeys { get; set; }

    public long? NumSubscriptionKeysIssued { get; set; }

    public int? CustomerId { get; set; }

    public bool? CanSeeAllOrganizations { get; set; }

    public bool? CanViewAnalytics { get; set; }
}
