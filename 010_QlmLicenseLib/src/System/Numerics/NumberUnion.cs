/*
 * Overlays a double and a ulong at offset 0, exposing its raw bits.
 */
using System.Runtime.InteropServices;

namespace System.Numerics
{
    [StructLayout(LayoutKind.Explicit)]
    internal struct NumberUnion
    {
        [FieldOffset(0)] public double DoubleValue;
        [FieldOffset(0)] public ulong RawBits;
    }
}
