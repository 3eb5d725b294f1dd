/*
 * Reinterprets a reference to one type as a reference or read-only span of another type, without
 * copying, through Unsafe.As.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

internal sealed class MemoryReinterpret
{
    internal static ReadOnlySpan<T1> CreateReadOnlySpan<T0, T1>(in T0 reference, int length)
    {
        ref T1 reference2 = ref Unsafe.As<T0, T1>(ref Unsafe.AsRef(in reference));
        return MemoryMarshal.CreateReadOnlySpan(ref reference2, length);
    }

    internal static ref T1 OffsetRef<T0, T1>(ref T0 source, int offset)
    {
        // The offset is counted in T1 elements, not in bytes or T0 elements.
        return ref Unsafe.Add(ref Unsafe.As<T0, T1>(ref source), offset);
    }
}
