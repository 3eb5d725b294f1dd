using Microsoft.AspNetCore.Identity;

namespace QlmServerUtils
{
    // Add profile data for application users by adding properties to the QlmIdentityUser class
    public class QlmIdentityUser : IdentityUser
    {
        public string SecurityQuestion { get; set; } = "";
        public string SecurityAnswer { get; set; } = "";
        public string AffiliateID { get; set; } = "";
    }

}
