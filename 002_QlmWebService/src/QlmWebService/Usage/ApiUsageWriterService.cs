using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace QlmWebService.Usage
{
    /// <summary>
    /// Drains usage events from the recorder's channel and saves them in batches, at most one batch
    /// per loop pass.
    /// </summary>
    public sealed class ApiUsageWriterService : BackgroundService
    {
        private readonly IApiUsageRecorder _recorder;
        private readonly ApiUsageDbContextFactory _dbContextFactory;
        private readonly ILogger<ApiUsageWriterService> _logger;
        private readonly ApiUsageOptions _options;

        public ApiUsageWriterService(IApiUsageRecorder recorder,
                                    ApiUsageDbContextFactory dbContextFactory,
                                    IOptions<ApiUsageOptions> options,
                                    ILogger<ApiUsageWriterService> logger)
        {
            _recorder = recorder;
            _dbContextFactory = dbContextFactory;
            _options = options.Value;
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            var batch = new List<ApiUsageEvent>();
            // Clamped to at least one millisecond so that a zero or negative setting cannot turn the
            // wait into an immediate timeout on every pass.
            var flushInterval = TimeSpan.FromMilliseconds(Math.Max(1, _options.FlushIntervalMs));
            var reader = _recorder.Reader;
            // Clamped to at least one, because a batch size of zero would never read from the
            // channel.
            var batchSize = Math.Max(1, _options.BatchSize);

            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // A new timeout source is made on every pass, so each wait lasts at most one
                    // flush interval.
                    using var cts = new CancellationTokenSource(flushInterval);
                    using var linked = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken, cts.Token);

                    bool hasItem = false;
                    try
                    {
                        // If the wait times out or the service is stopping, the exception is
                        // caught below and hasItem stays false.
                        hasItem = await reader.WaitToReadAsync(linked.Token).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException)
                    {
                        // flush interval elapsed or stopping – continue to flush
                    }

                    if (hasItem)
                    {
                        // A batch kept from a failed save is only topped up to batchSize, never
                        // past it.
                        while (batch.Count < batchSize && reader.TryRead(out var evt))
                        {
                            batch.Add(evt);
                        }
                    }

                    if (batch.Count > 0)
                    {
                        // Cancellation during the save throws OperationCanceledException, which
                        // leaves the loop through the break below.
                        await PersistBatchAsync(batch, stoppingToken).ConfigureAwait(false);
                        // The batch is cleared only after a successful save, so when the database
                        // cannot be reached the same events are saved again on the next pass.
                        batch.Clear();
                        continue;
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (DbUpdateException ex)
                {
                    // The database refused the batch's rows: saved again, they would be refused on
                    // every pass and hold back every later event.
                    _logger.LogError(ex, "ApiUsageWriterService dropped a batch the database refused.");
                    batch.Clear();
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "ApiUsageWriterService batch iteration failed.");
                }
            }
            // Stopping: the events still queued, and a batch whose save was cancelled, are saved before it ends.
            while (reader.TryRead(out var evt)) batch.Add(evt);
            if (batch.Count > 0) await PersistBatchAsync(batch, CancellationToken.None).ConfigureAwait(false);
        }

        private async Task PersistBatchAsync(List<ApiUsageEvent> batch, CancellationToken cancellationToken)
        {
            // Declared outside the try so the finally block can dispose it even when
            // SaveChangesAsync throws.
            QlmDbContext.Models.QlmDbContext? db = null;
            try
            {
                db = _dbContextFactory.Create();
                foreach (var evt in batch)
                {
                    db.ApiUsageLogs.Add(new QlmDbContext.Models.ApiUsageLog
                    {
                        Customer = evt.Customer,
                        Operation = evt.Operation,
                        HttpMethod = evt.HttpMethod,
                        RequestPath = evt.RequestPath,
                        RequestDateUtc = evt.RequestDateUtc,
                        StatusCode = evt.StatusCode,
                        DurationMs = evt.DurationMs,
                        RequestBytes = evt.RequestBytes,
                        ResponseBytes = evt.ResponseBytes,
                        IpAddress = evt.IpAddress
                    });
                }

                await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);
                _logger.LogInformation("Persisted {Count} API usage events.", batch.Count);
            }
            finally
            {
                db?.Dispose();
            }
        }
    }
}
