using Microsoft.AspNetCore.Identity;

namespace QlmServerHelper.Data;

/// <summary>Custom user model extending ASP.NET Core Identity with QLM-specific fields.</summary>
public class ApplicationUser : IdentityUser
{
  /// <summary>Gets or sets the QLM affiliate ID used to filter licensed products.</summary>
  public string AffiliateID { get; set; }

  /// <summary>Gets or sets security question for password recovery.</summary>
  public string SecurityQuestion { get; set; }

  /// <summary>Gets or sets security answer for password recovery validation.</summary>
  public string SecurityAnswer { get; set; }

  /// <summary>Gets or sets user profile containing QLM display preferences.</summary>
  public virtual QlmProfile Profile { get; set; }
}
