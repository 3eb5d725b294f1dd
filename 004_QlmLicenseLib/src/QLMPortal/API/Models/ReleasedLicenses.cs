/*
 * Carries one license record's owner, keys, machine, dates and counters as settable properties
 * with no logic.
 */
namespace QLMPortal.API.Models
{
    public class ReleasedLicenses
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string ActivationKey { get; set; }
        public string ComputerKey { get; set; }
        public string ComputerID { get; set; }
        /// <summary>
        /// The dates and counts are nullable, so a missing value reads as null rather than a
        /// default.
        /// </summary>
        public DateTime? OrderDate { get; set; }
        public DateTime? ActivationDate { get; set; }
        public DateTime? LastAccessedDate { get; set; }
        public int? ActivationCount { get; set; }
        public int? ProductID { get; set; }
        public string MajorVersion { get; set; }
    }
}
