/*
 * Copies, moves and deletes files through the Windows shell file-operation call rather than
 * System.IO. Each array method packs its paths into a double-null-terminated list, copies that
 * list to unmanaged memory, fills an operation struct with no owner window, calls SHFileOperation,
 * frees the buffers and maps a zero result to true. The single-path overloads wrap their path in a
 * one-element array and forward to the array forms.
 */
using System;
using System.Runtime.InteropServices;

namespace PelreBex
{
    public class ShellFileOperation
    {
        /// <summary>
        /// Builds the list layout the shell expects in pFrom and pTo, with each path followed by a
        /// null and one more null ending the list. For example, {"a","b"} becomes "a\0b\0\0". A
        /// null array yields an empty string.
        /// </summary>
        private static string StringArrayToMultiString(string[] stringArray)
        {
            string multistring = "";
            if (stringArray == null)
                return "";
            foreach (string t in stringArray)
                multistring = String.Concat(multistring, t, '\0');
            multistring = String.Concat(multistring, '\0');
            return multistring;
        }

        public static bool Copy(string source, string dest)
        {
            // These flags suppress the prompts for replacing files and for creating missing target
            // folders.
            ushort flags = (ushort)
                      (Win32.FileOperationFlags.FOF_NOCONFIRMMKDIR | Win32.FileOperationFlags.FOF_NOCONFIRMATION);
            return Copy(new String[] { source }, new String[] { dest }, (ushort)flags);
        }

        public static bool Copy(string source, string dest, ushort flags)
        {
            return Copy(new String[] { source }, new String[] { dest }, flags);
        }

        public static bool Copy(String[] source, String[] dest, ushort flags)
        {
            Win32.SHFILEOPSTRUCT gg = new Win32.SHFILEOPSTRUCT();
            String multiSource = StringArrayToMultiString(source);
            String multiDest = StringArrayToMultiString(dest);

            gg.wFunc = (uint)Win32.FileOperationType.FO_COPY;
            gg.pFrom = Marshal.StringToHGlobalUni(multiSource);
            gg.pTo = Marshal.StringToHGlobalUni(multiDest);
            gg.fFlags = flags;

            gg.hNameMappings = IntPtr.Zero;
            gg.hwnd = IntPtr.Zero;
            gg.lpszProgressTitle = "";

            gg.fAnyOperationsAborted = 0;

            int retval = Win32.SHFileOperation(ref gg);
            // The buffers are freed only after the call returns, because the shell reads the
            // strings while the operation runs.
            Marshal.FreeHGlobal(gg.pFrom);
            Marshal.FreeHGlobal(gg.pTo);
            // Any nonzero shell result counts as failure, and fAnyOperationsAborted is not read
            // afterward.
            if (retval != 0)
                return false;
            return true;
        }

        public static bool Move(string source, string dest)
        {
            return Move(new String[] { source }, new String[] { dest });
        }

        public static bool Delete(string file)
        {
            Win32.SHFILEOPSTRUCT gg = new Win32.SHFILEOPSTRUCT();
            gg.wFunc = (uint)Win32.FileOperationType.FO_DELETE;
            gg.pFrom = Marshal.StringToHGlobalUni(StringArrayToMultiString(new String[] { file }));
            // A delete has no target, so pTo stays zero and only pFrom is freed.
            gg.pTo = IntPtr.Zero;

            gg.hwnd = IntPtr.Zero;
            gg.lpszProgressTitle = "";
            gg.hNameMappings = IntPtr.Zero;

            gg.fAnyOperationsAborted = 0;

            gg.fFlags = (ushort)Win32.FileOperationFlags.FOF_NOCONFIRMATION;

            int retval = Win32.SHFileOperation(ref gg);
            Marshal.FreeHGlobal(gg.pFrom);
            if (retval != 0)
                return false;
            return true;
        }

        public static bool Move(String[] source, String[] dest)
        {
            Win32.SHFILEOPSTRUCT gg = new Win32.SHFILEOPSTRUCT();
            String multiSource = StringArrayToMultiString(source);
            String multiDest = StringArrayToMultiString(dest);

            gg.wFunc = (uint)Win32.FileOperationType.FO_MOVE;
            gg.pFrom = Marshal.StringToHGlobalUni(multiSource);
            gg.pTo = Marshal.StringToHGlobalUni(multiDest);
            // Unlike the three-argument Copy, Move fixes its flags so that only confirmation
            // prompts are suppressed.
            gg.fFlags = (ushort)Win32.FileOperationFlags.FOF_NOCONFIRMATION;

            gg.hNameMappings = IntPtr.Zero;
            gg.hwnd = IntPtr.Zero;
            gg.lpszProgressTitle = "";

            gg.fAnyOperationsAborted = 0;

            int retval = Win32.SHFileOperation(ref gg);
            Marshal.FreeHGlobal(gg.pFrom);
            Marshal.FreeHGlobal(gg.pTo);
            if (retval != 0)
                return false;
            return true;
        }
    }
}
