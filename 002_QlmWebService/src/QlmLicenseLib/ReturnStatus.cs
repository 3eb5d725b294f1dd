/*
 * Outcome of a call. Success is 0, and Warning, Error and NotSet follow as 1 through 3.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("5E76845C-A024-436E-97B6-AF20BE98BD37")]
public enum ReturnStatus
{
  Success = 0,
  Warning,
  Error,
  NotSet
}
