// Written for the build (no file of the repository declares it): the Windows shell declarations that
// PelreBex.ShellFileOperation calls as Win32.SHFILEOPSTRUCT and Win32.SHFileOperation, with the fields it sets
// (shell32.dll's SHFileOperationW and its structure; Windows only, as the class is).
using System;
using System.Runtime.InteropServices;

namespace PelreBex
{
	internal static class Win32
	{
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct SHFILEOPSTRUCT
		{
			public IntPtr hwnd;
			public uint wFunc;
			public IntPtr pFrom;
			public IntPtr pTo;
			public ushort fFlags;
			public int fAnyOperationsAborted;
			public IntPtr hNameMappings;
			[MarshalAs(UnmanagedType.LPWStr)]
			public string lpszProgressTitle;
		}

		[DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHFileOperationW")]
		public static extern int SHFileOperation(ref SHFILEOPSTRUCT lpFileOp);
	}
}
