using System;
using System.Runtime.InteropServices;

namespace ZenvoTor
{
    /// <summary>
    /// The COM class factory interface that ClassObjectRegistrar registers with CoRegisterClassObject.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("00000001-0000-0000-C000-000000000046")]
    public interface IClassFactory
    {
        void CreateInstance(IntPtr pUnkOuter, ref Guid riid, out IntPtr ppvObject);
        void LockServer(bool fLock);
    }
}
