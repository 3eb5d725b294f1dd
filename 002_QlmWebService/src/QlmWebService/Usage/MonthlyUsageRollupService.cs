/*
 * Calls UsageReportService.RollupMonthAsync for the current and the previous UTC month, once at
 * startup and then once a minute until the host stops. Each pass resolves the service from a new
 * DI scope, which is disposed when the pass ends.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace QlmWebService.Usage;

public sealed class MonthlyUsageRollupService : BackgroundService
{
private readonly IServiceScopeFactory _scopeFactory;
private readonly ApiUsageOptions _options;
private readonly ILogger<MonthlyUsageRollupService> _logger;

public MonthlyUsageRollupService(IServiceScopeFactory scopeFactory, IOptions<ApiUsageOptions> options, ILogger<MonthlyUsageRollupService> logger)
{
_scopeFactory = scopeFactory;
_options = options.Value;
_logger = logger;
}

protected override async Task ExecuteAsync(CancellationToken stoppingToken)
{
TimeSpan timeSpan = TimeSpan.FromMinutes(1.0);
using PeriodicTimer timer = new(timeSpan);
// The first pass runs at once, because a PeriodicTimer's first tick only comes one full period
// after it is created.
await RollupPreviousMonthAsync(stoppingToken).ConfigureAwait(false);
while (await WaitForNextTickAsync(timer, stoppingToken).ConfigureAwait(false))
{
await RollupPreviousMonthAsync(stoppingToken).ConfigureAwait(false);
}
}

private async Task RollupPreviousMonthAsync(CancellationToken cancellationToken)
{
try
{
using IServiceScope serviceScope = _scopeFactory.CreateScope();
UsageReportService requiredService = serviceScope.ServiceProvider.GetRequiredService<UsageReportService>();
DateTime now = DateTime.UtcNow;
await requiredService.RollupMonthAsync(now.Year, now.Month, cancellationToken).ConfigureAwait(false);
// AddMonths handles the year change, so a pass in January also rolls up December of the prior
// year.
DateTime previous = now.AddMonths(-1);
await requiredService.RollupMonthAsync(previous.Year, previous.Month, cancellationToken).ConfigureAwait(false);
}
// A failed pass (a database out of reach) is logged and the next tick rolls up again, as the writer service does with
// a failed batch: thrown, it stopped the host, which stayed down after the database was back.
catch (Exception ex) when (ex is not OperationCanceledException)
{
_logger.LogError(ex, "MonthlyUsageRollupService roll-up failed.");
}
}

/// <summary>
/// Turns cancellation into false, so ExecuteAsync's loop ends normally instead of throwing when the
/// host stops.
/// </summary>
private static async Task<bool> WaitForNextTickAsync(PeriodicTimer timer, CancellationToken token)
{
try
{
return await timer.WaitForNextTickAsync(token).ConfigureAwait(false);
}
catch (OperationCanceledException)
{
return false;
}
}
}
