using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using QlmWebService.Usage;

namespace QlmWebService
{
    /// <summary>
    /// Registers the API usage metering of the licence server (Program.cs: AddAdvancedBackgroundServices):
    /// the options section ApiUsageTracking, the recorder and its writer, the monthly roll-up, and the
    /// middleware that records each request.
    /// </summary>
    public static class UsageServiceCollectionExtensions
    {
        public static IServiceCollection AddAdvancedBackgroundServices(this IServiceCollection services)
        {
            services.AddOptions<ApiUsageOptions>().BindConfiguration(ApiUsageOptions.SectionName);
            services.AddSingleton<ApiUsageRecorder>();
            services.AddSingleton<IApiUsageRecorder>(sp => sp.GetRequiredService<ApiUsageRecorder>());
            services.AddSingleton<ApiUsageContextResolver>();
            services.AddSingleton<ApiUsageDbContextFactory>();
            services.AddScoped<UsageReportService>();
            services.AddHostedService<ApiUsageWriterService>();
            services.AddHostedService<MonthlyUsageRollupService>();
            services.AddTransient<IStartupFilter, ApiUsageStartupFilter>();
            return services;
        }

        private sealed class ApiUsageStartupFilter : IStartupFilter
        {
            public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next)
            {
                return app =>
                {
                    app.UseMiddleware<ApiUsageMiddleware>();
                    next(app);
                };
            }
        }
    }
}
