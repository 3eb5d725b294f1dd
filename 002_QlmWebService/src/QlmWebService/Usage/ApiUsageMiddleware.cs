/*
 * Wraps the rest of the request pipeline so each request is timed and reported as one
 * ApiUsageEvent to IApiUsageRecorder. Customer, method, path, request size and client IP are
 * captured before the downstream call. Duration, operation, status and response size are taken
 * afterwards in a finally block, so requests that throw are recorded too. A failure while
 * recording is logged and swallowed, so it never replaces the request's own result or exception.
 * When Enabled is false, requests pass straight through untouched.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QlmWebService.Usage;

namespace QlmWebService.Usage;

public sealed class ApiUsageMiddleware
{
    private readonly RequestDelegate _next;
    private readonly IApiUsageRecorder _recorder;
    private readonly ApiUsageContextResolver _resolver;
    private readonly ApiUsageOptions _options;
    private readonly ILogger<ApiUsageMiddleware> _logger;

    public ApiUsageMiddleware(
        RequestDelegate next,
        IApiUsageRecorder recorder,
        ApiUsageContextResolver resolver,
        IOptions<ApiUsageOptions> options,
        ILogger<ApiUsageMiddleware> logger)
    {
        _next = next;
        _recorder = recorder;
        _resolver = resolver;
        _options = options.Value;
        _logger = logger;
    }

    public async Task InvokeAsync(HttpContext context)
    {
        if (!_options.Enabled)
        {
            await _next(context).ConfigureAwait(false);
            return;
        }

        var startedAt = Stopwatch.GetTimestamp();
        var customer = _resolver.ResolveCustomer(context.Request);
        // A null ContentLength, as with a missing Content-Length header, is recorded as 0 bytes.
        var requestBytes = context.Request.ContentLength ?? 0L;
        var httpMethod = context.Request.Method;
        // Joins base and path, e.g. PathBase "/qlm" and Path "/api/x" give "/qlm/api/x".
        var targetPath = context.Request.PathBase.HasValue
            ? $"{context.Request.PathBase.Value}{context.Request.Path.Value}"
            : context.Request.Path.Value;
        var remoteIp = context.Connection.RemoteIpAddress?.ToString();

        try
        {
            await _next(context).ConfigureAwait(false);
        }
        finally
        {
            try
            {
                // The cast truncates fractional milliseconds, e.g. 12.8 ms is stored as 12.
                var durationMs = (long)Stopwatch.GetElapsedTime(startedAt).TotalMilliseconds;
                // This runs after the downstream call, so the resolver sees the context as the
                // pipeline left it.
                var operation = _resolver.ResolveOperation(context);
                // This reads only an explicitly set response Content-Length; streamed bodies
                // without one count as 0.
                var responseBytes = context.Response.ContentLength ?? 0L;

                _recorder.TryRecord(new ApiUsageEvent
                {
                    Customer = customer,
                    Operation = operation,
                    HttpMethod = httpMethod,
                    RequestPath = targetPath,
                    RequestDateUtc = DateTime.UtcNow,
                    StatusCode = context.Response.StatusCode,
                    DurationMs = durationMs,
                    RequestBytes = requestBytes,
                    ResponseBytes = responseBytes,
                    IpAddress = remoteIp
                });
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to record API usage event.");
            }
        }
    }
}
