/*
 * Response format names and their content types. The default format is xml, and LicenseID is the
 * field named for ordering results.
 */
using Microsoft.EntityFrameworkCore;

namespace QlmServerHelper;

public static class QlmResponseConstants
{
  public const string DefaultFormat = "xml";
  public const string JsonFormat = "json";
  public const string XmlFormat = "xml";

  public const string JsonContentType = "application/json";
  public const string XmlContentType = "application/xml";

  public const string OrderByField = "LicenseID";
}
