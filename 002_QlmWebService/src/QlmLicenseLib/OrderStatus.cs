/*
 * Order states stored as bit values. Undefined and None both equal 0, and Completed is a second
 * name for Complete (2).
 */
using System.Runtime.InteropServices;
using System.Text.Json.Serialization;

namespace QlmLicenseLib;

[ComVisible(true)]
[Guid("8BB12E65-D80D-4F8F-927F-2D4D7A174BB6")]
public enum OrderStatus
{
  Undefined = 0x00,
  None = 0x00,
  InProgress = 0x01,
  Complete = 0x02,
  Completed = OrderStatus.Complete,
  Upgraded = 0x04,
  Released = 0x08,
  Archived = 0x10
}
