using Microsoft.AspNetCore.Identity;

namespace QlmServerHelper.Data
{
    /// <summary>
    /// Application user that extends Microsoft.AspNetCore.Identity.IdentityUser
    /// with QLM-specific profile metadata. IdentityUser provides the standard
    /// login identity (UserName) and the access-restriction columns
    /// (LockoutEnabled, LockoutEnd, AccessFailedCount).
    /// </summary>
    public class ApplicationUser : IdentityUser
    {
        /// <summary>
        /// Optional fields with no validation here; null means not set.
        /// </summary>
        public string? AffiliateID { get; set; }
        public string? SecurityQuestion { get; set; }
        /// <summary>
        /// Stored in the form the caller assigns; this class applies no hashing or encryption.
        /// </summary>
        public string? SecurityAnswer { get; set; }

        // Navigation property. ApplicationDbContext.OnModelCreating wires the
        // FK as Profile.UserId with Cascade delete and a unique index.
        public virtual QlmProfile? Profile { get; set; }
    }
}
