using System.Security.Claims;

namespace SOAP.Authorization;

public interface IAuthorizationRepository
{
  /// <summary>
  /// Authorizes a user and their roles against a data source.
  /// </summary>
  Task<bool> AuthorizeUserAsync(ClaimsPrincipal principal,
                                dynamic authData);
}
