/*
 * Entity Framework entity mapping one row of the AspNet_QlmProfile table to one user's stored
 * portal preferences, such as grid layouts, filters, theme, language and page size, linked to an
 * ApplicationUser through UserId.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QlmServerHelper.Data
{
    [Table("AspNet_QlmProfile")]
    public class QlmProfile
    {
        /// <summary>
        /// The database assigns this identity key on insert, so a new profile leaves it at zero.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        /// <summary>
        /// Required makes the column non-nullable, and the empty-string default keeps a newly built
        /// object from holding null.
        /// </summary>
        [Required]
        public string UserId { get; set; } = string.Empty;
        public string VendorID { get; set; }
        public int? UserType { get; set; }
        public string Mobile { get; set; }
        public string ClientLayoutLicenses { get; set; }
        public string ClientLayoutCustomers { get; set; }
        public string ClientLayoutSplitter { get; set; }
        public string ClientFilterLicenses { get; set; }
        public string ClientFilterCustomers { get; set; }
        public string Theme { get; set; }
        public string PreferredLanguage { get; set; }
        public string DefaultCreateLicenseKeyProperties { get; set; }
        public string DefaultSearch { get; set; }
        public string Language { get; set; }
        public string ClientLayoutLicenseDetails { get; set; }
        public string ClientLayoutOrganizations { get; set; }
        public string LayoutAnalyticsGrid { get; set; }
        public string ClientLayoutMailEditor { get; set; }
        public string ClientLayoutEditProductProperties { get; set; }
        public string ClientLayoutCreateProductProperties { get; set; }
        public string LayoutSettings { get; set; }
        public int? PageSize { get; set; }
        public DateTime? LastModified { get; set; }
        public string SessionToken { get; set; }
        /// <summary>
        /// Virtual navigation to the owning user, so Entity Framework can lazy-load it when proxies
        /// are enabled.
        /// </summary>
        public virtual ApplicationUser User { get; set; }
    }
}
