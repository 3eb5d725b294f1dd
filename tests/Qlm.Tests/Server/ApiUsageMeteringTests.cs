using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QlmWebService;
using QlmWebService.Usage;
using Xunit;

namespace Qlm.Tests.Server
{
    public class ApiUsageMeteringTests
    {
        // Job 19: a request through the pipeline that AddAdvancedBackgroundServices sets up is written to
        // ApiUsageLog by the writer service and rolled up into ApiUsageMonthly.
        [Fact]
        public async Task RequestIsRecordedAndRolledUpPerCustomer()
        {
            ServerDb.RunScript("002_QlmWebService/src/QlmWebService/Usage/ApiUsageSchema.mariadb.sql");
            var customer = "cust" + Guid.NewGuid().ToString("N").Substring(0, 12);

            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["ConnectionStrings:DefaultConnection"] = ServerDb.ConnectionString,
                ["ApiUsageTracking:Enabled"] = "true",
                ["ApiUsageTracking:FlushIntervalMs"] = "100",
                ["ApiUsageTracking:DefaultCustomer"] = customer,
            }).Build();
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton<IConfiguration>(configuration);
            services.AddAdvancedBackgroundServices();
            using var provider = services.BuildServiceProvider();

            var app = new ApplicationBuilder(provider);
            foreach (var filter in provider.GetServices<IStartupFilter>())
                filter.Configure(a => a.Run(ctx => { ctx.Response.StatusCode = 200; ctx.Response.ContentLength = 5; return Task.CompletedTask; }))(app);
            var pipeline = app.Build();

            // The writer runs as in the host; the roll-up is called here rather than by its scheduled service.
            var hosted = provider.GetServices<IHostedService>().OfType<ApiUsageWriterService>().ToList();
            foreach (var h in hosted) await h.StartAsync(CancellationToken.None);
            // A customer, operation and path longer than the schema's 200 and 2000 characters (a path of one
            // segment, as long as a request line may be) are metered, and so is what follows (they were refused, and the
            // writer kept saving that batch again: nothing more was metered).
            string page = customer + new string('p', 2100);
            async Task<long> Logged(string path, string who, string operation, string soapAction = null, int want = 1, string method = "GET")
            {
                var context = new DefaultHttpContext { RequestServices = provider };
                context.Request.Method = method;
                context.Request.Path = path;
                if (soapAction != null) context.Request.Headers["SOAPAction"] = soapAction;
                await pipeline(context);
                long logged = 0;
                for (int i = 0; i < 100 && logged < want; i++)
                {
                    await Task.Delay(100);
                    logged = Convert.ToInt64(ServerDb.Scalar("select count(*) from ApiUsageLog where Customer=@c and IFNULL(Operation,'')=@o and ResponseBytes=5", ("@c", who), ("@o", operation)));
                }
                return logged;
            }
            try
            {
                Assert.Equal(1, await Logged("/" + page, page, page));
                Assert.Equal(1, await Logged($"/{customer}/api/v1/QlmApi/PingHttp", customer, "PingHttp"));
                // With the reply's status
                Assert.Equal(200, Convert.ToInt32(ServerDb.Scalar("select StatusCode from ApiUsageLog where Customer=@c and Operation='PingHttp'", ("@c", customer))));
                // GET / (no operation) and GET / with an empty SOAPAction ("") are rolled up into one row; the
                // roll-up stored two, and its next run threw (the scheduled roll-up's throw stopped the host).
                Assert.Equal(1, await Logged("/", customer, ""));
                Assert.Equal(2, await Logged("/", customer, "", "\"\"", 2));

                // The month the request was logged in, and the months either side (each twice), as the requests
                // may fall on either side of a month's end; the test's clock read after them took the next month.
                var now = (DateTime)ServerDb.Scalar("select RequestDateUtc from ApiUsageLog where Customer=@c and Operation='PingHttp'", ("@c", customer));
                for (int i = 0; i < 6; i++)
                    using (var scope = provider.CreateScope())
                        await scope.ServiceProvider.GetRequiredService<UsageReportService>().RollupMonthAsync(now.AddMonths(i / 2 - 1).Year, now.AddMonths(i / 2 - 1).Month);
                var calls = ServerDb.Scalar("select CallCount from ApiUsageMonthly where Customer=@c and Year=@y and Month=@m and Operation='PingHttp'",
                    ("@c", customer), ("@y", now.Year), ("@m", now.Month));
                Assert.Equal(1L, Convert.ToInt64(calls));
                // With the bytes of its reply
                Assert.Equal(5L, Convert.ToInt64(ServerDb.Scalar("select TotalResponseBytes from ApiUsageMonthly where Customer=@c and Operation='PingHttp'",
                    ("@c", customer))));
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("select CallCount from ApiUsageMonthly where Customer=@c and Operation=@c", ("@c", page))));
                Assert.Equal("1/2", ServerDb.Scalar("select concat(count(*),'/',sum(CallCount)) from ApiUsageMonthly where Customer=@c and IFNULL(Operation,'')=''", ("@c", customer)));
                // A request of a method past 16 characters is metered (it was refused, and nothing more was metered)
                Assert.Equal(1, await Logged($"/{customer}/api/v1/QlmApi/GetLicenses", customer, "GetLicenses", method: "UPDATEREDIRECTREF"));
                // After an event the database refuses (an address past its column's 64 characters), later requests are metered
                // (the refused batch was saved again on every pass, and nothing more was metered)
                provider.GetRequiredService<IApiUsageRecorder>().TryRecord(new ApiUsageEvent { Customer = customer, RequestDateUtc = DateTime.UtcNow, IpAddress = new string('1', 65) });
                await Task.Delay(1000);
                Assert.Equal(1, await Logged($"/{customer}/api/v1/QlmApi/AfterRefused", customer, "AfterRefused"));
                // The scheduled roll-up with the database out of reach (a closed port) runs on; it threw, which stops the host
                using var unreachable = new ServiceCollection().AddLogging().AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(
                    new Dictionary<string, string> { ["ConnectionStrings:DefaultConnection"] = "Server=127.0.0.1;Port=1;Database=qlm;User=qlm;Password=qlm",
                        ["ApiUsageTracking:QueueCapacity"] = "1" }).Build())
                    .AddAdvancedBackgroundServices().BuildServiceProvider();
                var rollup = unreachable.GetServices<IHostedService>().OfType<MonthlyUsageRollupService>().Single();
                await rollup.StartAsync(CancellationToken.None);
                Assert.NotSame(rollup.ExecuteTask, await Task.WhenAny(rollup.ExecuteTask, Task.Delay(3000)));
                await rollup.StopAsync(CancellationToken.None);
                // A full queue (here of one, its writer not started) reports the event it drops (DropWrite's TryWrite
                // answers true, so no drop was counted or logged)
                var full = unreachable.GetRequiredService<IApiUsageRecorder>();
                full.TryRecord(new ApiUsageEvent { Customer = customer });
                Assert.False(full.TryRecord(new ApiUsageEvent { Customer = customer }));
                // A request answered just before the writer stops is saved (the queue was left unsaved at the stop: lost)
                await pipeline(new DefaultHttpContext { RequestServices = provider, Request = { Path = $"/{customer}/api/v1/QlmApi/Stop" } });
                foreach (var h in hosted) await h.StopAsync(CancellationToken.None);
                Assert.Equal(1L, Convert.ToInt64(ServerDb.Scalar("select count(*) from ApiUsageLog where Customer=@c and Operation='Stop'",
                    ("@c", customer))));
            }
            finally
            {
                foreach (var h in hosted) await h.StopAsync(CancellationToken.None);
            }
        }
    }
}
