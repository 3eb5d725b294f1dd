using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// Helpers to reinterpret a variable of one type as a span or a reference of another type.
/// </summary>
internal sealed class UnsafeSpans
{
	/// <summary>
	/// Helper to create a new ReadOnlySpan&lt;TTo&gt; over a variable of type TFrom.
	/// </summary>
	/// <typeparam name="TFrom">The input type to reinterpret the variable as.</typeparam>
	/// <typeparam name="TTo">The type of span to create.</typeparam>
	/// <param name="value">The input variable to create the span from.</param>
	/// <param name="length">The input length of the resulting span.</param>
	/// <returns>A ReadOnlySpan&lt;TTo&gt; starting at <paramref name="value"/>.</returns>
	internal static ReadOnlySpan<TTo> AsReadOnlySpan<TFrom, TTo>(in TFrom value, int length)
	{
		// The span aliases the caller's variable rather than a copy and must not outlive it.
		// length counts TTo elements and is not checked against sizeof(TFrom): a long read as
		// bytes allows at most 8.
		return MemoryMarshal.CreateReadOnlySpan<TTo>(in Unsafe.As<TFrom, TTo>(ref Unsafe.AsRef<TFrom>(in value)), length);
	}

	/// <summary>
	/// Reinterprets a variable of type TFrom as a reference to TTo and returns the element at the given index.
	/// </summary>
	/// <typeparam name="TFrom">The input type of the variable.</typeparam>
	/// <typeparam name="TTo">The type of the returned reference.</typeparam>
	/// <param name="value">The input variable.</param>
	/// <param name="index">The number of <typeparamref name="TTo"/> elements to skip.</param>
	/// <returns>A reference to the element of type <typeparamref name="TTo"/> at <paramref name="index"/>.</returns>
	internal static ref TTo GetElementRef<TFrom, TTo>(ref TFrom value, int index)
	{
		// index is scaled by sizeof(TTo) with no bounds check; for a long read as int, index 1
		// refers to bytes 4 to 7.
		return ref Unsafe.Add<TTo>(ref Unsafe.As<TFrom, TTo>(ref value), index);
	}
}
