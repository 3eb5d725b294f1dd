/*
 * Extends the Identity user with security question, answer and affiliate fields, each defaulting
 * to empty.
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
