/*
 * Reinterprets memory through unchecked casts. AsReadOnlySpan views value as length elements of
 * T1, and OffsetRef steps elementOffset T1-sized elements past source, with no size or bounds
 * checks.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class SpanUtils
{
    internal static ReadOnlySpan<T1> AsReadOnlySpan<T0, T1>(in T0 value, int length)
    {
        return MemoryMarshal.CreateReadOnlySpan(in Unsafe.As<T0, T1>(ref Unsafe.AsRef(in value)), length);
    }

    internal static ref T1 OffsetRef<T0, T1>(ref T0 source, int elementOffset)
    {
        return ref Unsafe.Add(ref Unsafe.As<T0, T1>(ref source), elementOffset);
    }
}
