/*
 * Flattens one product row, with version, key, vendor and update details, into settable
 * properties; the class has no methods or validation.
 */
namespace QLMPortal.API.Models
{
    public class qryProducts
    {
        /// <summary>
        /// ID is the only non-nullable value-type member, so it reads 0 until it is set.
        /// </summary>
        public int ID { get; set; }
        public string ProductName { get; set; }
        public string Major { get; set; }
        public string Minor { get; set; }
        public string Key { get; set; }
        public string GUID { get; set; }
        public string Features { get; set; }
        public string LatestVersion { get; set; }
        public string LatestVersionUrl { get; set; }
        public string LatestVersionNotes { get; set; }
        /// <summary>
        /// The release date is nullable, so an unknown date stays null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? ReleaseDate { get; set; }
        public string PrK { get; set; }
        public string PuK { get; set; }
        public string VendorName { get; set; }
        public string VendorID { get; set; }
        public string VendorProductID { get; set; }
        public string MPrK { get; set; }
        public string MPuK { get; set; }
        public string ProductData { get; set; }
        public string ProductProperties { get; set; }
        /// <summary>
        /// These flags are nullable, so null stays distinct from an explicit false.
        /// </summary>
        public bool? IncludeInCheckForUpdates { get; set; }
        public bool? IncludeOnCustomerSite { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string UniqueID { get; set; }
    }
}
