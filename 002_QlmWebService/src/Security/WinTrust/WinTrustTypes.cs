/*
 * Internal enums for trust verification, all backed by uint. They name step kinds, choices,
 * revocation-check modes, provider flag modes, file attributes, presence states and result codes.
 * The uint base lets TrustResultCode hold values above int.MaxValue, such as 0x800B0001, without
 * an unchecked cast.
 */
using System.Runtime.InteropServices;

namespace Security.WinTrust;

internal enum TrustStepKind : uint
{
  Prepare = 1,
  Verify = 2,
  Finalize = 3,
  Release = 4
}

internal enum TrustChoice : uint
{
  /// <summary>
  /// Without initializers, Ignore is 0 and Prompt is 1.
  /// </summary>
  Ignore,
  Prompt
}

internal enum RevocationCheckMode : uint
{
  NoCheck = 1,
  CheckEndCertificate = 2,
  CheckWholeChain = 3,
  CheckRootOnly = 4,
  CheckAll = 5
}

internal enum ProviderFlagMode : uint
{
  /// <summary>
  /// Default has no initializer, so it is 0, which comes before Allow (1).
  /// </summary>
  Default,
  Allow = 1,
  Deny = 2,
  Require = 3,
  Optional = 4
}

[Flags]
internal enum FileAttributes2 : uint
{
  /// <summary>
  /// These are bit flags that combine with bitwise OR; for example, ReadOnly|Hidden gives 0x11.
  /// </summary>
  ReadOnly = 0x00000001,
  WriteOnly = 0x00000002,
  ReadWrite = 0x00000004,
  Hidden = 0x00000010,
  Archive = 0x00000020,
  AllowCache = 0x00000040,
  Temporary = 0x00000080,
  Compressed = 0x00000100,
  Encrypted = 0x00000200,
  Sparse = 0x00000400,
  Offline = 0x00000800,
  ReparsePoint = 0x00001000
}

internal enum PresenceState : uint
{
  Absent,
  Present
}

internal enum TrustResultCode : uint
{
  Success = 0,
  Failure = 0x800B0001,
  InvalidSignature = 0x800B0002,
  Untrusted = 0x800B0003,
  Expired = 0x800B0004,
}
