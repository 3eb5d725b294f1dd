/*
 * Plain data record for a queued webhook: URL, payload, and a nullable retry count and last retry
 * time.
 */
namespace QLMPortal.API.Models
{
    public class WebHooksQueue
    {
        public long ID { get; set; }
        public string WebHookUrl { get; set; }
        public string Payload { get; set; }
        public int? NumRetries { get; set; }
        public System.DateTime? LastRetryDate { get; set; }
    }
}
