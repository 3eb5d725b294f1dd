/*
 * Plain data record for one webhook call: its URL and payload with a nullable status, response
 * text and logged time.
 */
namespace QLMPortal.API.Models
{
    public class WebHooksLog
    {
        public long ID { get; set; }
        public string WebHookUrl { get; set; }
        public string Payload { get; set; }
        public int? Status { get; set; }
        public string Response { get; set; }
        public System.DateTime? LoggedDate { get; set; }
    }
}
