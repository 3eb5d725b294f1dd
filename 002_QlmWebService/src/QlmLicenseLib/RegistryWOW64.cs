/*
 * Registry access-right values and share-type values. WOW64_Res equals WOW64_32Key|WOW64_64Key,
 * and Read and Execute share the value 0x20019.
 */
using Microsoft.Win32;

namespace QlmLicenseLib;

public enum RegSAM
{
  QueryValue = 0x0001,
  SetValue = 0x0002,
  CreateSubKey = 0x0004,
  EnumerateSubKeys = 0x0008,
  Notify = 0x0010,
  CreateLink = 0x0020,
  WOW64_32Key = 0x0200,
  WOW64_64Key = 0x0100,
  WOW64_Res = 0x0300,
  Read = 0x00020019,
  Write = 0x00020006,
  Execute = 0x00020019,
  AllAccess = 0x000f003f
}

[Flags]
public enum ShareType
{
  Disk = 0x00000000,
  Printer = 0x00000001,
  Device = 0x00000002,
  IPC = 0x00000003,
  /// <summary>
  /// The cast needs unchecked because 0x80000000 is larger than int.MaxValue. Under Flags, IPC (3)
  /// equals Printer|Device.
  /// </summary>
  Special = unchecked((int)0x80000000),
}
