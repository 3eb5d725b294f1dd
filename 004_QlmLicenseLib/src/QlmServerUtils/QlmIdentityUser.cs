/*
 * Identity user extended with a security question, a security answer and an affiliate id, each
 * defaulting to an empty string.
 */
using Microsoft.AspNetCore.Identity;

namespace QlmServerUtils
{
    public class QlmIdentityUser : IdentityUser
    {
        public string SecurityQuestion { get; set; } = "";
        public string SecurityAnswer { get; set; } = "";
        public string AffiliateID { get; set; } = "";

    }
}
