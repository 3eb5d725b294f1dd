/*
 * Defines a sequential, Unicode-marshalled structure whose constructor records its own marshalled
 * size, zeroes two reserved pointers and stores the pointer that InstanceHolder454.AllocateString
 * returns for the given string.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class NativeUnicodeString
{
    private uint structSize;
    private IntPtr buffer;
    private IntPtr reserved;
    private IntPtr reservedExtra;

    public NativeUnicodeString(string value)
    {
        structSize = (uint)Marshal.SizeOf(typeof(NativeUnicodeString));
        reserved = IntPtr.Zero;
        reservedExtra = IntPtr.Zero;
        buffer = InstanceHolder454.AllocateString(value);
    }
}
