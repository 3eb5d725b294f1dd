/*
 * Holds one record for a computer, with its activation key and a Reason string. LastAccessedDate
 * is not nullable, so an unset record reads DateTime.MinValue.
 */
using System;

namespace QLMPortal.API.Models
{
    public class IllegalComputers
    {
        public long ID { get; set; }
        public int? UserID { get; set; }
        public string ActivationKey { get; set; }
        public string ComputerKey { get; set; }
        public string ComputerID { get; set; }
        public DateTime LastAccessedDate { get; set; }
        public string QlmVersion { get; set; }
        public string ComputerName { get; set; }
        public string IPAddress { get; set; }
        public string Reason { get; set; }
    }
}
