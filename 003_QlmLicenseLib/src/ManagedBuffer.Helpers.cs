// Written from their callers (ManagedBuffer.cs), no file holds them: the native buffer of ManagedBuffer, a block of
// unmanaged memory of a capacity in UTF-16 characters, and the one-line string helpers it names.
using System;
using System.Runtime.InteropServices;

internal sealed class BufferHandle
{
    internal IntPtr Pointer;
    internal int Capacity;
}

internal static class HandleFactory
{
    internal static BufferHandle CreateEmpty() => new BufferHandle();
}

internal static class HandleChecks
{
    internal static bool IsEmpty(BufferHandle handle) => handle == null || handle.Pointer == IntPtr.Zero;
}

internal static class BufferFactory
{
    internal static BufferHandle Create(int capacity) => new BufferHandle { Pointer = Marshal.AllocHGlobal(capacity * 2), Capacity = capacity };
}

internal static class BufferReleaser
{
    internal static void Release(BufferHandle handle)
    {
        Marshal.FreeHGlobal(handle.Pointer);
        handle.Pointer = IntPtr.Zero;
        handle.Capacity = 0;
    }
}

internal static class BufferSizes
{
    internal static int GetCapacity(BufferHandle handle) => handle.Capacity;
}

internal static class BufferText
{
    internal static string GetText(BufferHandle handle) => Marshal.PtrToStringUni(handle.Pointer, handle.Capacity);
}

internal static class StringSlices
{
    internal static string Take(string text, int count) => text.Substring(0, count);
}

internal static class FieldReader2
{
    // The field is the buffer's first count characters (as 009 NativeTextBuffer.ReadNamedValue reads them).
    internal static string Read(ManagedBuffer buffer, int count) => buffer.GetPrefix(count);
}

internal static class StringSplitter2
{
    internal static int IndexOf(string text, char value, int startIndex) => text.IndexOf(value, startIndex);
}

internal static class StringSlicer
{
    internal static string Substring(string text, int startIndex, int length) => text.Substring(startIndex, length);
}

internal static class CharSearch
{
    internal static int IndexOf(string text, char value) => text.IndexOf(value);
}
