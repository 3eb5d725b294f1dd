/*
 * Activation outcomes. Every member has an explicit number from 0 to 11, so reordering the
 * declarations does not change any value.
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("A008AA92-0194-4FCB-B6C5-23F7E80E15A5")]
public enum QlmActivationStatus
{
  Undefined = 0,
  DbNotFound = 1,
  DbPathMismatch = 2,
  DbNoLicense = 3,
  DbValid = 4,
  FailedToActivate = 5,
  InvalidLicense = 6,
  NoMoreLicenses = 7,
  NotActivated = 8,
  Activated = 9,
  AlreadyActivated = 10,
  OfflineLicenseExpired =11
}
