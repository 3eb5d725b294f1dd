/*
 * Wraps the Windows shell file operation call to copy, move or delete files. Each public method
 * packs its paths into a double-null-terminated string with MultiStringCat and copies that string
 * into unmanaged memory. It then fills an SHFILEOPSTRUCT with no owner window, calls
 * SHFileOperation and frees the buffers again. A method returns true only when the shell call
 * returns zero, and no state is shared between calls.
 */
namespace IsUtils
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    public class ShellFileOperation
    {
        /// <summary>
        /// Joins the paths into the list form the shell reads: each entry ends with a null
        /// character and one more null closes the list, so {"a.txt","b.txt"} becomes
        /// "a.txt\0b.txt\0\0". A null array yields an empty string, while an empty array yields a
        /// single "\0".
        /// </summary>
        private static string MultiStringCat(string[] strs)
        {
            string str = "";
            if (strs == null)
            {
                return "";
            }
            for (int i = 0; i < strs.Length; i++)
            {
                str = str + strs[i] + '\0';
            }
            return (str + '\0');
        }

        public static bool Copy(string source, string dest)
        {
            // The single-path overloads wrap each path in a one-element array and forward to the
            // array overload, this one supplying a fixed default flag value.
            uint flags = 0x210;
            return Copy(new string[] { source }, new string[] { dest }, (ushort)flags);
        }

        public static bool Copy(string source, string dest, ushort flags)
        {
            return Copy(new string[] { source }, new string[] { dest }, flags);
        }

        /// <summary>
        /// The caller's flags are passed to the shell unchanged, and the source and destination
        /// lists are each joined into their own multi-string.
        /// </summary>
        public static bool Copy(string[] source, string[] dest, ushort flags)
        {
            string from = MultiStringCat(source);
            string to = MultiStringCat(dest);
            Win32.SHFILEOPSTRUCT lpFileOp = new Win32.SHFILEOPSTRUCT();
            lpFileOp.wFunc = 2;
            // The buffers from StringToHGlobalUni belong to the caller, and these methods
            // release them once the shell call returns.
            lpFileOp.pFrom = Marshal.StringToHGlobalUni(from);
            lpFileOp.pTo = Marshal.StringToHGlobalUni(to);
            lpFileOp.fFlags = flags;
            lpFileOp.hwnd = IntPtr.Zero;
            lpFileOp.hNameMappings = IntPtr.Zero;
            lpFileOp.lpszProgressTitle = "";
            lpFileOp.fAnyOperationsAborted = 0;
            // The struct goes by reference because the shell may write back into it, such as
            // fAnyOperationsAborted, but only the return code decides the result here.
            bool ok = Win32.SHFileOperation(ref lpFileOp) == 0;
            Marshal.FreeHGlobal(lpFileOp.pFrom);
            Marshal.FreeHGlobal(lpFileOp.pTo);
            return ok;
        }

        public static bool Delete(string file)
        {    
            string[] getFile = {file};
            const ushort FO_DELETE = 3;
            const ushort FOF_NOCONFIRMATION = 0x10;

            string from = MultiStringCat(getFile);
            Win32.SHFILEOPSTRUCT lpFileOp = new Win32.SHFILEOPSTRUCT();
            lpFileOp.wFunc = FO_DELETE;
            lpFileOp.pFrom = Marshal.StringToHGlobalUni(from);
            // pTo stays zero because a delete has no destination, so only the pFrom buffer needs
            // freeing afterwards.
            lpFileOp.pTo = IntPtr.Zero;
            lpFileOp.fFlags = FOF_NOCONFIRMATION;
            lpFileOp.hwnd = IntPtr.Zero;
            lpFileOp.hNameMappings = IntPtr.Zero;
            lpFileOp.lpszProgressTitle = "";
            lpFileOp.fAnyOperationsAborted = 0;
            bool ok = Win32.SHFileOperation(ref lpFileOp) == 0;
            Marshal.FreeHGlobal(lpFileOp.pFrom);
            return ok;
        }

        public static bool Move(string source, string dest)
        {
            return Move(new string[] { source }, new string[] { dest });
        }

        public static bool Move(string[] source, string[] dest)
        {
            string from = MultiStringCat(source);
            string to = MultiStringCat(dest);
            Win32.SHFILEOPSTRUCT lpFileOp = new Win32.SHFILEOPSTRUCT();
            lpFileOp.wFunc = 1;
            lpFileOp.pFrom = Marshal.StringToHGlobalUni(from);
            lpFileOp.pTo = Marshal.StringToHGlobalUni(to);
        
            // This is the same 0x10 value that Delete names FOF_NOCONFIRMATION, so moves run
            // without asking for confirmation, and callers cannot pass other flags.
            lpFileOp.fFlags = 0x10;
            lpFileOp.hwnd = IntPtr.Zero;
            lpFileOp.hNameMappings = IntPtr.Zero;
            lpFileOp.lpszProgressTitle = "";
            lpFileOp.fAnyOperationsAborted = 0;
            bool ok = Win32.SHFileOperation(ref lpFileOp) == 0;
            Marshal.FreeHGlobal(lpFileOp.pFrom);
            Marshal.FreeHGlobal(lpFileOp.pTo);
            return ok;
        }
    }
}
