using System.Security.Claims;
using System.Security.Cryptography;

namespace SOAP.Authentication;

public interface IAuthenticationRepository
{
  /// <summary>
  /// Authenticates a username and password against a data source.
  /// </summary>
  Task<bool> AuthenticateUserAsync(ClaimsPrincipal principal,
                                   dynamic authData);
}
