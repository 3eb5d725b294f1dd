/*
 * Reinterprets a value's memory as another element type without copying, either as a read-only
 * span or as a reference at an element offset; no bounds are checked.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class UnsafeSpanHelpers2
{
    internal static ReadOnlySpan<TResult> AsReadOnlySpan<TSource, TResult>(in TSource source, int length) =>
        MemoryMarshal.CreateReadOnlySpan(ref Unsafe.As<TSource, TResult>(ref Unsafe.AsRef(in source)), length);

    internal static ref TResult GetRefAt<TSource, TResult>(ref TSource source, int offset) =>
        ref Unsafe.Add(ref Unsafe.As<TSource, TResult>(ref source), offset);
}
