/*
 * Settings for usage tracking. Enabled gates the middleware, and QueueCapacity sizes the
 * recorder's bounded channel, falling back to 100,000 when zero or negative.
 */
namespace QlmWebService.Usage;

public sealed class ApiUsageOptions
{
    public const string SectionName = "ApiUsageTracking";

    /// <summary>
    /// This defaults to false, so tracking stays off unless it is configured.
    /// </summary>
    public bool Enabled { get; set; }
    public string[] NonCustomerSegments { get; set; } =
    [
        "api", "v1", "v2", "odata", "$odata", "wsdl", "wsdlhandler.ashx"
    ];

    public string UnknownCustomer { get; set; } = "unknown";
    public string? DefaultCustomer { get; set; }

    public int QueueCapacity { get; set; } = 100_000;
    public int BatchSize { get; set; } = 200;
    public int FlushIntervalMs { get; set; } = 2000;

    public bool EnableScheduledRollup { get; set; } = true;
    public int RollupIntervalHours { get; set; } = 24;
}
