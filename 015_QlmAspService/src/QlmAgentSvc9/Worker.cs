/*
 * Runs a QLM agent as a hosted background service. StartAsync creates and starts the agent, or
 * asks the host to shut down when the agent reports a system account. ExecuteAsync only waits
 * until the host signals stop. StopAsync stops the agent and always reaches base.StopAsync.
 */
using Microsoft.Extensions.Logging;
using IsUtils;

namespace QlmAgentSvc9;

public class Worker : BackgroundService
{
    private const string THIS_MODULE = "QlmAgentSvcWorker";
    private readonly IHostApplicationLifetime _lifetime;
    private QlmAgentSvc.QlmAgent _agent = null!;

    public Worker(
        ILogger<Worker> logger,
        IHostApplicationLifetime lifetime
    )
    {
        _lifetime = lifetime;
    }

    public override Task StartAsync(CancellationToken cancellationToken)
    {
        try
        {
            _agent = new QlmAgentSvc.QlmAgent();

            // Returning without calling base.StartAsync means ExecuteAsync is never launched in
            // this case.
            if (_agent.IsSystemAccount)
            {
                _lifetime.StopApplication();
                return Task.CompletedTask;
            }
            
             _agent.Start();
             IsApp.m_evtLog.WriteInformation("QLM Agent started successfully", 5003, THIS_MODULE);
        }
        catch (Exception ex)
        {
             IsApp.m_evtLog.WriteException(ex, "Failed to start QLM Agent", 5004, THIS_MODULE);
            // Rethrowing makes host startup fail instead of running without an agent.
            throw;
        }

        return base.StartAsync(cancellationToken);
    }

    /// <summary>
    /// The delay takes the stopping token, so a stop request ends the wait at once rather than
    /// after the full minute.
    /// </summary>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        if (_agent == null || _agent.IsSystemAccount)
        {
            return;
        }

        // Keep the service running until cancellation is requested
        while (!stoppingToken.IsCancellationRequested)
        {
            // This loop just keeps the service alive
            await Task.Delay(TimeSpan.FromMinutes(1), stoppingToken);
        }
    }

    public override Task StopAsync(CancellationToken cancellationToken)
    {
        IsApp.m_evtLog.WriteInformation($"QLM Agent Service stopping at: {DateTimeOffset.Now}", 5006, THIS_MODULE);

        try
        {
            _agent?.Stop();
             IsApp.m_evtLog.WriteInformation("QLM Agent stopped successfully", 5007, THIS_MODULE);
        }
        catch (Exception ex)
        {
             // Errors are logged but not rethrown, so base.StopAsync still runs.
             IsApp.m_evtLog.WriteException(ex, "Error stopping QLM Agent", 5008, THIS_MODULE);
        }

        return base.StopAsync(cancellationToken);
    }
}
