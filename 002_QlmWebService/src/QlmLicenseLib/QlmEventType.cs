using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("D89BC552-609F-45A9-AADE-5D1506EF07FA")]
public enum QlmEventType
{
  /// <summary>
  /// Powers of two, the same as the event log entry values for Error, Warning and Information.
  /// </summary>
  Error = 1,
  Warning = 2,
  Information = 4,
  Verbose = 8,
  /// <summary>Debug and full-debug logging levels that the server's log calls name (QlmLicenseService.ProductImport.cs, QlmLicenseServiceRest.Webhooks.cs).</summary>
  Debug = 16,
  FullDebug = 32,
  /// <summary>Named by the e-commerce webhook's log line (QlmLicenseService.WebHooks.cs).</summary>
  CrossReference = 64
}
