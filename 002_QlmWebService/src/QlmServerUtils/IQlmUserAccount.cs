/*
 * User account fields: user name, password, security question and answer, affiliate ID, and a user
 * type taken from QlmUserAccount.
 */
using QlmDbContext.Models;

namespace QlmServerUtils;

public interface IQlmUserAccount
{
  string UserName { get; set; }
  string Password { get; set; }
  string SecurityQuestion { get; set; }
  string SecurityAnswer { get; set; }
  string AffiliateID { get; set; }
  QlmUserAccount.EUserType UserType { get; set; }
}
