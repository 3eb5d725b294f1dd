/*
 * Sequential Unicode layout for a native structure holding its own size, a pointer to natively
 * allocated text, and two reserved pointers that are set to zero.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal class UnicodeNativeInfo
{
    uint structureSize;
    IntPtr textPointer;
    IntPtr firstReserved;
    IntPtr secondReserved;

    public UnicodeNativeInfo(string text)
    {
        structureSize = (uint)OffsetOf.Get(TypeHandleResolver.Resolve(typeof(UnicodeNativeInfo).TypeHandle));
        firstReserved = IntPtr.Zero;
        secondReserved = IntPtr.Zero;
        textPointer = NativeStringAllocator.Allocate(text);
    }
}
