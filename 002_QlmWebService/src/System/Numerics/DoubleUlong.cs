/*
 * Both fields sit at offset 0, so writing one field reinterprets its 64 bits as the other.
 */
using System.Runtime.InteropServices;

namespace System.Numerics;

[StructLayout(LayoutKind.Explicit)]
internal struct DoubleUlong
{
  [FieldOffset(0)]
  public double DoubleValue;

  [FieldOffset(0)]
  public ulong UlongValue;
}
