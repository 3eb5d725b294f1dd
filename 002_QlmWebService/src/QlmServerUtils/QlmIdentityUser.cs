/*
 * Extends the ASP.NET Core Identity user with a security question, an answer and an affiliate ID,
 * each starting as an empty string.
 */
using Microsoft.AspNetCore.Identity;
namespace QlmServerUtils;
public class QlmIdentityUser : IdentityUser
{
    public string SecurityQuestion { get; set; } = "";

    public string SecurityAnswer { get; set; } = "";

    public string AffiliateID { get; set; } = "";

    public QlmIdentityUser()
    {
    }
}
