/*
 * Extends the license class with a cached check of whether it runs on a virtual machine or a
 * physical PC, an internal switch for key reading, and a native-handle delegate type.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {

#region Deprecated. Done with custom License Model
#endregion // Deprecated. Done with custom License Model.

        internal bool ReadKeysTryDecryptFirst
        {
            set { readKeysTryDecryptFirst = value; }
            get { return readKeysTryDecryptFirst; }
        }


        private EComputerType GetComputerType()
        {
            // None means not yet detected, so the hardware is probed only on the first call and
            // the cached VM or PC value is returned after that.
            if (myComputerType == EComputerType.None)
            {
                QlmHardware hardware = new QlmHardware();
                myComputerType = (hardware.RunningOnVM() ? EComputerType.VM : EComputerType.PC);
            }
            return myComputerType;
        }


        internal delegate IntPtr NativeHandleProvider();
    }
}
