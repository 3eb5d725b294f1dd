/*
 * Defines the Identity user with extra string fields and a one-to-one link to a profile entity
 * kept in a named table. The profile holds per-user grid layouts, filters, display preferences,
 * paging size and a session token. Each profile row points to its user by UserId, and
 * ApplicationDbContext makes that key unique and cascades deletes from the user.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Microsoft.AspNetCore.Identity;

namespace QlmServerHelper.Data
{
    // Add profile data for application users by adding properties to the ApplicationUser class
    public class ApplicationUser : IdentityUser
    {
        public string AffiliateID { get; set; }
        public string SecurityQuestion { get; set; }
        public string SecurityAnswer { get; set; }
        /// <summary>
        /// This is the principal side of the link, so it is null for a user who has no profile row
        /// yet.
        /// </summary>
        public virtual QlmProfile Profile { get; set; }
    }

    [Table("AspNet_QlmProfile")] // Table name must match DB table name
    public class QlmProfile
    {
        /// <summary>
        /// The database generates this on insert, so leave it 0 when adding a new profile.
        /// </summary>
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }

        /// <summary>
        /// Holds the owning user's Id, and the unique index allows only one profile per user, so a
        /// second row with the same UserId fails on save.
        /// </summary>
        [Required]
        public string UserId { get; set; } = string.Empty;

        public string? VendorID { get; set; }
        public int? UserType { get; set; }
        public string? Mobile { get; set; }
        public string? ClientLayoutLicenses { get; set; }
        public string? ClientLayoutCustomers { get; set; }
        public string? ClientLayoutSplitter { get; set; }
        public string? ClientFilterLicenses { get; set; }
        public string? ClientFilterCustomers { get; set; }
        public string? Theme { get; set; }
        public string? PreferredLanguage { get; set; }
        public string? DefaultCreateLicenseKeyProperties { get; set; }
        public string? DefaultSearch { get; set; }
        public string? Language { get; set; }
        public string? ClientLayoutLicenseDetails { get; set; }
        public string? ClientLayoutOrganizations { get; set; }
        public string? LayoutAnalyticsGrid { get; set; }
        public string? ClientLayoutMailEditor { get; set; }
        public string? ClientLayoutEditProductProperties { get; set; }
        public string? ClientLayoutCreateProductProperties { get; set; }
        public string? LayoutSettings { get; set; }
        public int? PageSize { get; set; }
        public DateTime? LastModified { get; set; }
        public string? SessionToken { get; set; }

        // Navigation property
        public virtual ApplicationUser User { get; set; } = null!;
    }
}
