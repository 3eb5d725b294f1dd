/*
 * Immutable records carrying one customer's monthly usage, broken down by operation.
 */
using System.Collections.Generic;

namespace QlmWebService.Usage;

public sealed record UsageReportLine(string Operation, long CallCount, long TotalRequestBytes, long TotalResponseBytes);

/// <summary>
/// TotalCalls is stored as given and is not computed from Operations.
/// </summary>
public sealed record MonthlyUsageReport(string Customer, int Year, int Month, long TotalCalls, IReadOnlyList<UsageReportLine> Operations);
