/*
 * Holds a vendor's identity, its key limits and its issued-key count; the limits and the count are
 * nullable.
 */
namespace QLMPortal.API.Models
{
    public class Vendors
    {
        public string VendorID { get; set; }
        public string? VendorName { get; set; }
        public long? MaxEvalKeysPerComputerID { get; set; }
        public long? MaxPermKeysPerComputerID { get; set; }
        public long? MaxTotalKeys { get; set; }
        public long? NumKeysIssued { get; set; }
    }
}
