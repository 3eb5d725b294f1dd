using Microsoft.EntityFrameworkCore;
using QlmDbContext.Models;

namespace QlmWebService.Usage;

/// <summary>
/// Computes monthly API usage reports.
///
/// Two modes:
///   1. <see cref="ComputeAsync"/> — read-only aggregation straight from <c>ApiUsageLog</c>.
///      Used for ad-hoc reports and any month where the rollup hasn't happened yet.
///   2. <see cref="RollupMonthAsync"/> — materialises the result into <c>ApiUsageMonthly</c>
///      rows, idempotently.
///
/// Both paths use the same query, so the numbers always agree.
/// </summary>
public sealed class UsageReportService
{
    private readonly ApiUsageDbContextFactory _dbContextFactory;
    private readonly ILogger<UsageReportService> _logger;

    public UsageReportService(ApiUsageDbContextFactory dbContextFactory,
                              ILogger<UsageReportService> logger)
    {
        _dbContextFactory = dbContextFactory;
        _logger = logger;
    }

    /// <summary>
    /// Compute the monthly report for the given year/month, optionally restricted to a
    /// single customer. Reads only ApiUsageLog — does not modify anything.
    /// </summary>
    /// <param name="year">Calendar year (UTC).</param>
    /// <param name="month">Calendar month, 1-12 (UTC).</param>
    /// <param name="customer">When set, only this customer's events are included.</param>
    public async Task<IReadOnlyList<MonthlyUsageReport>> ComputeAsync(
        int year, int month, string? customer = null, CancellationToken cancellationToken = default)
    {
        // MonthBoundsUtc yields a half-open range [start, start of next month), so an event
        // stamped exactly at midnight on the 1st lands in the new month only. Out-of-range year or
        // month throws from the DateTime constructor before any query runs.
        var (monthStartUtc, monthEndUtc) = MonthBoundsUtc(year, month);

        using var ctx = _dbContextFactory.Create();

        // Push the work into the database first to keep memory bounded for busy months.
        var grouped = await ctx.ApiUsageLogs
            .Where(x => x.RequestDateUtc >= monthStartUtc && x.RequestDateUtc < monthEndUtc)
            .Where(x => customer == null || x.Customer == customer)
            .GroupBy(x => new { x.Customer, x.Operation })
            .Select(g => new
            {
                g.Key.Customer,
                g.Key.Operation,
                CallCount = g.LongCount(),
                RequestBytes = g.Sum(x => (long)x.RequestBytes),
                ResponseBytes = g.Sum(x => (long)x.ResponseBytes)
            })
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        // Group by customer in memory — the dataset is bounded by (operations × customers),
        // so this is cheap.
        return grouped
            .GroupBy(g => g.Customer)
            .OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase)
            .Select(customerGroup => new MonthlyUsageReport(
                Customer: customerGroup.Key,
                Year: year,
                Month: month,
                TotalCalls: customerGroup.Sum(x => x.CallCount),
                Operations: customerGroup
                    .Select(x => new UsageReportLine(x.Operation, x.CallCount, x.RequestBytes, x.ResponseBytes))
                    .OrderByDescending(x => x.CallCount)
                    .ToList()))
            .ToList();
    }

    /// <summary>
    /// Snapshot the month into <c>ApiUsageMonthly</c> rows. Idempotent — calling it again
    /// for the same month overwrites rollup rows in place rather than inserting duplicates,
    /// so it is safe to run daily throughout a rolling month.
    /// </summary>
    /// <param name="year">Calendar year (UTC).</param>
    /// <param name="month">Calendar month, 1-12 (UTC).</param>
    /// <returns>The number of rollup rows updated/inserted.</returns>
    public async Task<int> RollupMonthAsync(int year, int month, CancellationToken cancellationToken = default)
    {
        // The report is computed in a separate context from the one that writes, so the read query
        // runs fully before any rollup row is tracked.
        var report = await ComputeAsync(year, month, null, cancellationToken).ConfigureAwait(false);

        using var ctx = _dbContextFactory.Create();
        var existing = await ctx.ApiUsageMonthlies
            .Where(x => x.Year == year && x.Month == month)
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        // Keyed on (Customer, Operation) with null Operation folded to empty, matching the lookup
        // below. Two stored rows sharing a key make ToDictionary throw, so the rollup relies on at
        // most one row per key per month.
        var existingByKey = existing.ToDictionary(x => (x.Customer, Operation: x.Operation ?? string.Empty));

        // All rows written in one run share a single timestamp, so a batch can be recognised by
        // GeneratedDateUtc.
        var now = DateTime.UtcNow;
        var touched = 0;
        foreach (var customerReport in report)
        {
            foreach (var line in customerReport.Operations)
            {
                // Null and empty operation names share one key here, so an event group with either
                // value updates the same stored row instead of adding a second (a row added in this run
                // is keyed too, and the second group adds to it: one timestamp marks this run's rows).
                var key = (customerReport.Customer, line.Operation ?? string.Empty);
                if (existingByKey.TryGetValue(key, out var row) && row.GeneratedDateUtc == now)
                {
                    row.CallCount += line.CallCount;
                    row.TotalRequestBytes += line.TotalRequestBytes;
                    row.TotalResponseBytes += line.TotalResponseBytes;
                    continue;
                }
                if (row == null)
                {
                    row = new ApiUsageMonthly
                    {
                        Customer = customerReport.Customer,
                        Year = year,
                        Month = month,
                        Operation = line.Operation
                    };
                    ctx.ApiUsageMonthlies.Add(row);
                    existingByKey[key] = row;
                }

                // Rows for an existing key are overwritten, not incremented; rerunning mid-month
                // replaces the partial totals with the current full-month totals.
                row.CallCount = line.CallCount;
                row.TotalRequestBytes = line.TotalRequestBytes;
                row.TotalResponseBytes = line.TotalResponseBytes;
                row.GeneratedDateUtc = now;
                touched++;
            }
        }

        // One SaveChanges commits every insert and update together; a failure leaves the month's
        // rows as they were before this call.
        await ctx.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
        _logger.LogInformation("Usage rollup {Year}-{Month:D2} wrote {Rows} row(s).", year, month, touched);
        // Counts rows touched, one per (customer, operation) in the report; rows from an earlier
        // run whose key no longer appears are left untouched and not counted.
        return touched;
    }

    private static (DateTime StartUtc, DateTime EndUtc) MonthBoundsUtc(int year, int month)
    {
        // Example: year 2024, month 12 gives start 2024-12-01 and end 2025-01-01, since AddMonths
        // rolls the year.
        var start = new DateTime(year, month, 1, 0, 0, 0, DateTimeKind.Utc);
        return (start, start.AddMonths(1));
    }
}
