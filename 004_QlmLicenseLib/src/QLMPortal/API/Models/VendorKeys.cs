/*
 * Pairs a vendor and a computer with nullable counts of issued keys.
 */
namespace QLMPortal.API.Models
{
    public class VendorKeys
    {
        public string? VendorID { get; set; }
        public string? ComputerID { get; set; }
        public long? NumIssuedEvalKeys { get; set; }
        public long? NumIssuedPermKeys { get; set; }
    }
}
