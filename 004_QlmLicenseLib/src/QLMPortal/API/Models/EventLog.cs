/*
 * Plain record for one logged event; apart from the int ID, every property is a string or a
 * nullable value and may be absent.
 */
using System;

#nullable disable

namespace QLMPortal.API.Models
{
    public class EventLog
    {
        public int ID { get; set; }
        public string Source { get; set; }
        public long? EventID { get; set; }
        public int? Type { get; set; }
        public DateTime? LoggedDate { get; set; }
        public string Category { get; set; }
        public string User { get; set; }
        public string Details { get; set; }
    }
}
