/*
 * Reinterprets a reference of one type as another without copying: one method builds a read-only
 * span of length items of T1, the other returns a reference to the T1 at a given index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class UnsafeSpanHelper2
{
    internal static ReadOnlySpan<T1> CreateReadOnlySpanAs<T0, T1>(in T0 source, int length) => MemoryMarshal.CreateReadOnlySpan<T1>(in Unsafe.As<T0, T1>(source: ref Unsafe.AsRef<T0>(in source)), length);
    internal static ref T1 GetRefAt<T0, T1>(ref T0 source, int index) => ref Unsafe.Add<T1>(source: ref Unsafe.As<T0, T1>(source: ref source), index);
}
