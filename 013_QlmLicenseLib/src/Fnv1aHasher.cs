/*
 * Hashes a string with 32-bit FNV-1a over its UTF-16 chars, and offers two helpers that
 * reinterpret a reference as another element type: a read-only span view and a reference at an
 * element offset.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal sealed class Fnv1aHasher
{
    internal static uint ComputeHash(string text)
    {
        uint hash = 0;
        // Null hashes to 0, while an empty string returns the offset basis 2166136261 unchanged.
        if (text != null)
        {
            hash = 2166136261u;
            for (int index = 0; index < text.Length; index++)
            {
                hash = (text[index] ^ hash) * 16777619u;
            }
        }
        return hash;
    }

    internal static ReadOnlySpan<TElement> CreateSpanView<TSource, TElement>(in TSource source, int length)
    {
        return MemoryMarshal.CreateReadOnlySpan(ref Unsafe.As<TSource, TElement>(ref Unsafe.AsRef(in source)), length);
    }

    internal static ref TElement OffsetRef<TSource, TElement>(ref TSource source, int offset)
    {
        return ref Unsafe.Add(ref Unsafe.As<TSource, TElement>(ref source), offset);
    }
}
