using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QlmAgentSvc9;

// The agent's classes write to IsApp's event log and keep their files in IsApp's user folder.
IsUtils.IsApp.m_evtLog = new IsEventLog(QlmAgentSvc.Settings2.Default.LogFilename, "QlmAgentSvc", 7) { LogToFile = true };
System.Diagnostics.Trace.AutoFlush = true;
IsUtils.IsApp.Initialize();

// The Worker is the only hosted service; the host runs until it stops or the application is
// stopped.
var builder = Host.CreateDefaultBuilder(args)
    .ConfigureServices(
        static services => services.AddHostedService<Worker>()
    );

if (
    OperatingSystem.IsWindows()
)
{
    // Windows service integration is added only on Windows, where the service name is read from
    // resources.
    builder.UseWindowsService(
        static options => options.ServiceName = ResourceStrings.GetMessage(21584)
    );
}

var host = builder.Build();

await host.RunAsync();
