using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Reinterprets memory without copying it. It does no bounds or type checking, so the caller must
/// make sure the length and layout of TTo fit inside the referenced storage.
/// </summary>
internal sealed class SpanReinterpretHelper
{
    /// <summary>
    ///     Creates a new <see cref="ReadOnlySpan{T}"/> from a given reference and length.
    /// </summary>
    /// <typeparam name="TFrom">The type of the reference.</typeparam>
    /// <typeparam name="TTo">The element type of the resulting span.</typeparam>
    /// <param name="reference">The reference to start at.</param>
    /// <param name="length">The target length (in elements).</param>
    /// <returns>A combined <see cref="ReadOnlySpan{T}"/> of length <paramref name="length"/>, with values from <paramref name="reference"/>.</returns>
    internal static ReadOnlySpan<TTo> CreateReadOnlySpan<TFrom, TTo>(in TFrom reference, int length)
    {
        // The span aliases the caller's value, so it must not outlive that storage. Length counts
        // TTo elements, not bytes.
        return MemoryMarshal.CreateReadOnlySpan<TTo>(ref Unsafe.As<TFrom, TTo>(ref Unsafe.AsRef(in reference)), length);
    }

    /// <summary>
    ///     Gets a <typeparamref name="TTo"/> value from an input <typeparamref name="TFrom"/> value, at a specified offset.
    /// </summary>
    /// <typeparam name="TFrom">The input type to read from.</typeparam>
    /// <typeparam name="TTo">The target type to reinterpret the read data as.</typeparam>
    /// <param name="value">The reference to the given <typeparamref name="TFrom"/> value to read from.</param>
    /// <param name="index">The logical index of the item within the sequence represented by <paramref name="value"/>.</param>
    /// <returns>
    ///     A reference to the <typeparamref name="TTo"/> value in the given position within the <typeparamref name="TFrom"/> stream.
    /// </returns>
    internal static ref TTo Get<TFrom, TTo>(ref TFrom value, int index)
    {
        // The index is in units of TTo, not TFrom. For example, with a TTo of 4 bytes, index 2 is
        // byte offset 8.
        return ref Unsafe.Add(ref Unsafe.As<TFrom, TTo>(ref value), index);
    }
}
