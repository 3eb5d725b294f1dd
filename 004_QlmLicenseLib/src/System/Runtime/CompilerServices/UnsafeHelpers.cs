/*
 * Reinterprets a reference to one type as a span of, or an offset into, elements of another type.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;


namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Contains generic, low-level functionality for manipulating pointers.
    /// </summary>
    internal static class UnsafeHelpers
    {
        /// <summary>
        /// The caller must make sure the memory at source really holds length elements of TTo.
        /// </summary>
        internal static ReadOnlySpan<TTo> AsSpan<TFrom, TTo>(in TFrom source, int length)
        {
            return MemoryMarshal.CreateReadOnlySpan<TTo>(ref Unsafe.As<TFrom, TTo>(ref Unsafe.AsRef(in source)), length);
        }

        /// <summary>
        /// The index counts TTo-sized elements after the reinterpretation, not TFrom-sized ones.
        /// </summary>
        internal static ref TTo Add<TFrom, TTo>(ref TFrom source, int index)
        {
            return ref Unsafe.Add(ref Unsafe.As<TFrom, TTo>(ref source), index);
        }
    }
}
