/*
 * Records one named feature's usage under an install identifier: accesses, total time, last access
 * and days used.
 */
using System;

namespace QlmDbContext.Models;

public class AnalyticsFeature
{
    public string InstallId { get; set; } = null!;

    public string FeatureName { get; set; } = null!;

    public long? TotalAccesses { get; set; }

    public long? TotalTime { get; set; }

    public DateTime? LastAccessedDate { get; set; }
    public long? DaysUsed { get; set; }
}
