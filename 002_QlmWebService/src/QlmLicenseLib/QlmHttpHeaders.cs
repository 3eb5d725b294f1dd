/*
 * Names of custom X-QLM- HTTP headers. They carry the culture, user credentials, UTC offset,
 * client version, an encryption-key hint and the client IP. HTTP compares header names
 * case-insensitively.
 */
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

public static class QlmHttpHeaders
{
  public const string CultureName = "X-QLM-Culture";
  public const string User = "X-QLM-User";
  public const string Password = "X-QLM-Password";
  public const string UtcOffset = "X-QLM-UtcOffset";
  public const string ClientVersion = "X-QLM-Client-Version";
  public const string EncKeyHint = "X-QLM-EncKeyHint";
  public const string ClientIp = "X-QLM-Client-IP";
}
