/*
 * Immutable record of one finished API request that the middleware fills in and hands to the
 * recorder's bounded queue; only Customer has to be set.
 */
namespace QlmWebService.Usage;

public sealed record ApiUsageEvent
{
    public required string Customer { get; init; }
    public string? Operation { get; init; }
    public string? HttpMethod { get; init; }
    public string? RequestPath { get; init; }
    public DateTime RequestDateUtc { get; init; }
    public int StatusCode { get; init; }
    public long DurationMs { get; init; }
    public long RequestBytes { get; init; }
    public long ResponseBytes { get; init; }
    public string? IpAddress { get; init; }
}
