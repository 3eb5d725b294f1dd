/*
 * Error codes for cloud floating licenses. NoError is 0, and the remaining members take 1 through
 * 5 implicitly, in declaration order.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("30626B84-C872-4E21-BA7B-A35677B87F8B")]
public enum QlmCloudFloatingLicenseErrorCode
{
  NoError = 0,
  Undefined,
  OfflineTimeExceeded,
  NoMoreLicenses,
  DateTampering,
  FailedToConnectToServer
}
