using Microsoft.AspNetCore.Identity;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace QlmServerHelper.Data
{
    // Add profile data for application users by adding properties to the ApplicationUser class
    public class ApplicationUser : IdentityUser
    {
        // Affiliate ID for marketing attribution (stored in AspNetUsers table)
        public string? AffiliateID { get; set; }

        // Security question for password reset (stored in AspNetUsers table)
        public string? SecurityQuestion { get; set; }

        // Security answer for password reset (stored in AspNetUsers table)
        public string? SecurityAnswer { get; set; }

        // Navigation property for the user's QLM profile
        public virtual QlmProfile? Profile { get; set; }
    }
}
