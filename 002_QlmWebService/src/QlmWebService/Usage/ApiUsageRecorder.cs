using System.Threading.Channels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QlmWebService.Usage;

namespace QlmWebService.Usage;

public sealed class ApiUsageRecorder : IApiUsageRecorder
{
    private readonly Channel<ApiUsageEvent> _channel;
    private readonly ILogger<ApiUsageRecorder> _logger;
    private long _droppedEvents;

    public ApiUsageRecorder(IOptions<ApiUsageOptions> options, ILogger<ApiUsageRecorder> logger)
    {
        _logger = logger;
        // Guards against a zero or negative configured capacity, which a bounded channel would
        // reject.
        var capacity = options.Value.QueueCapacity > 0 ? options.Value.QueueCapacity : 100_000;
        // Many request threads write while one consumer reads; when full, TryWrite refuses the new
        // event without waiting (only WriteAsync waits), so TryRecord can count and log the drop.
        _channel = Channel.CreateBounded<ApiUsageEvent>(new BoundedChannelOptions(capacity)
        {
            SingleReader = true,
            SingleWriter = false,
            FullMode = BoundedChannelFullMode.Wait
        });
    }

    public ChannelReader<ApiUsageEvent> Reader => _channel.Reader;

    public bool TryRecord(ApiUsageEvent usageEvent)
    {
        if (_channel.Writer.TryWrite(usageEvent))
        {
            return true;
        }

        // Interlocked keeps the count exact across concurrent writers.
        var dropped = Interlocked.Increment(ref _droppedEvents);
        // Logs the first drop, then every thousandth (1000, 2000, …) to avoid flooding the log
        // under sustained pressure.
        if (dropped == 1 || dropped % 1000 == 0)
        {
            _logger.LogWarning("Dropping API usage event due to queue pressure. Dropped count: {DroppedCount}", dropped);
        }

        return false;
    }
}
