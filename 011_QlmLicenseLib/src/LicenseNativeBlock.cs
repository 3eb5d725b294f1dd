/*
 * Packs a prompt message into a sequential, Unicode block for native interop, starting with its
 * own marshalled size and leaving both code pointers zero.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
class LicenseNativeBlock
{
	public LicenseNativeBlock(String s)
	{
		dwSize = (uint)Marshal.SizeOf(typeof(LicenseNativeBlock));
		pwzProductCode = IntPtr.Zero; 
		pwzCustomerCode = IntPtr.Zero; 

		pwzPromptMessage = Marshal.StringToBSTR(s);
	}

	private uint dwSize;
	private IntPtr pwzPromptMessage;
	private IntPtr pwzProductCode;
	private IntPtr pwzCustomerCode;
}
