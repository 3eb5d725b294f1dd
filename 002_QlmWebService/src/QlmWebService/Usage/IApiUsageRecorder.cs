/*
 * Pairs TryRecord, which returns whether an event was accepted, with a ChannelReader of events for
 * consumers.
 */
using System.Threading.Channels;

namespace QlmWebService.Usage;

public interface IApiUsageRecorder
{
  bool TryRecord(ApiUsageEvent usageEvent);
  ChannelReader<ApiUsageEvent> Reader { get; }
}
