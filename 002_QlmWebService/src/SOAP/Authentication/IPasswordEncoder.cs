using System.Security.Cryptography;

namespace SOAP.Authentication;

public interface IPasswordEncoder
{
  /// <summary>
  /// Encodes a password.
  /// </summary>
  /// <param name="rawPassword">The password to encode.</param>
  /// <returns>The encoded password.</returns>
  string encode(string rawPassword);

  /// <summary>
  /// Indicates whether or not a password matches a given encoded password.
  /// </summary>
  /// <param name="rawPassword">The password to check.</param>
  /// <param name="encodedPassword">The encoded password to compare with.</param>
  /// <returns>True if the password matches the encoded password.</returns>
  (bool passwordMath, bool upgradeEncoding) matches(string rawPassword,
                                                    string encodedPassword);
}
