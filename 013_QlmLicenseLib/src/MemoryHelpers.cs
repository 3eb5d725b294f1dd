/*
 * Views a value's memory as a read-only span of b T1 elements, or offsets a reference by b
 * T1-sized elements.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class MemoryHelpers
{
    internal static ReadOnlySpan<T1> AsReadOnlySpan<T0, T1>(in T0 a, int b) => MemoryMarshal.CreateReadOnlySpan<T1>(in Unsafe.As<T0, T1>(ref Unsafe.AsRef<T0>(in a)), b);

    internal static ref T1 OffsetRef<T0, T1>(ref T0 a, int b) => ref Unsafe.Add<T1>(ref Unsafe.As<T0, T1>(ref a), b);
}
