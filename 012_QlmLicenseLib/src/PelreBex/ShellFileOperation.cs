using System;
using System.Runtime.InteropServices;

namespace PelreBex
{
    /// <summary>
    /// Class for Windows Shell file operations
    /// </summary>
    public class ShellFileOperation
    {
        /// <summary>
        /// Converts array of strings to double zero-terminated string
        /// </summary>
        /// <param name="files">Array of strings</param>
        /// <returns>Double zero-terminated</returns>
        private static string StringArrayToMultiString(string[] files)
        {
            // The shell reads a list of paths, each ending in a null, with an extra null ending
            // the list; { "a", "b" } becomes "a\0b\0\0".
            var multiString = "";
            // A null array gives an empty string with no terminator, while an empty array gives
            // "\0".
            if (files == null) return "";
            for (var i = 0; i < files.Length; i++)
                multiString += files[i] + '\0';
            // Without this final null the shell would read past the last path.
            multiString += '\0';
            return multiString;
        }

        /// <summary>
        /// Copies files to new location
        /// </summary>
        /// <param name="source">Name of file or folder to copy</param>
        /// <param name="dest">New location</param>
        /// <returns>True on success, false on error or cancel by user</returns>
        public static bool Copy(string source, string dest)
        {
            // 0x0010 | 0x0200 is 0x0210, which suppresses both overwrite prompts and the prompt to
            // create missing folders.
            var flags = (ushort)(0x0010 | 0x0200); // FOF_NOCONFIRMATION | FOF_NOCONFIRMMKDIR
            return Copy(new[] { source }, new[] { dest }, flags);
        }

        /// <summary>
        /// Copies files to new location using specified flags
        /// </summary>
        /// <param name="source">Name of file or folder to copy</param>
        /// <param name="dest">New location</param>
        /// <param name="flags">Copy flags</param>
        /// <returns>True on success, false on error or cancel by user</returns>
        public static bool Copy(string source, string dest, ushort flags)
        {
            return Copy(new[] { source }, new[] { dest }, flags);
        }

        /// <summary>
        /// Copies files to new locations using specified flags
        /// </summary>
        /// <param name="source">Array of names of files or directory to copy</param>
        /// <param name="dest">Array of new locations</param>
        /// <param name="flags">Copy flags</param>
        /// <returns>True on success, false on error or cancel by user</returns>
        public static bool Copy(string[] source, string[] dest, ushort flags)
        {
            var FileOp = new Win32.SHFILEOPSTRUCT();
            var pFrom = StringArrayToMultiString(source);
            // Destinations pair with sources by position, so both arrays should list paths in the
            // same order.
            var pTo = StringArrayToMultiString(dest);
            FileOp.hwnd = IntPtr.Zero;
            FileOp.wFunc = 2; // FO_COPY
            // The strings are marshalled as UTF-16 to match the wide-character file operation
            // structure.
            FileOp.pFrom = Marshal.StringToHGlobalUni(pFrom);
            FileOp.pTo = Marshal.StringToHGlobalUni(pTo);
            FileOp.fFlags = flags;
            FileOp.fAnyOperationsAborted = 0;
            FileOp.hNameMappings = IntPtr.Zero;
            FileOp.lpszProgressTitle = "";

            var fResult = Win32.SHFileOperation(ref FileOp);
            // The path lists are released once the shell call has returned.
            Marshal.FreeHGlobal(FileOp.pFrom);
            Marshal.FreeHGlobal(FileOp.pTo);
            // Any nonzero result counts as failure; fAnyOperationsAborted is not read, so a cancel
            // that still returns zero counts as success.
            if (fResult != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Moves files to new locations
        /// </summary>
        /// <param name="source">Name of file or directory to move</param>
        /// <param name="dest">New location</param>
        /// <returns>True on success, false on error or cancel by user</returns>
        public static bool Move(string source, string dest)
        {
            return Move(new[] { source }, new[] { dest });
        }

        /// <summary>
        /// Deletes files
        /// </summary>
        /// <param name="file">File name or directory to delete</param>
        /// <returns>True on success, false on error</returns>
        public static bool Delete(string file)
        {
            var FileOp = new Win32.SHFILEOPSTRUCT();
            var pFrom = StringArrayToMultiString(new[] { file });
            FileOp.hwnd = IntPtr.Zero;
            FileOp.wFunc = 3; // FO_DELETE
            FileOp.pFrom = Marshal.StringToHGlobalUni(pFrom);
            // Delete takes no destination, so pTo stays null.
            FileOp.pTo = IntPtr.Zero;
            // 16 is 0x0010, the same no-confirmation flag used by Move, so deletes never prompt.
            FileOp.fFlags = 16; // FOF_NOCONFIRMATION
            FileOp.fAnyOperationsAborted = 0;
            FileOp.hNameMappings = IntPtr.Zero;
            FileOp.lpszProgressTitle = "";

            var fResult = Win32.SHFileOperation(ref FileOp);
            Marshal.FreeHGlobal(FileOp.pFrom);
            if (fResult != 0)
                return false;

            return true;
        }

        /// <summary>
        /// Moves files to new locations
        /// </summary>
        /// <param name="source">Array of names of files or directory to move</param>
        /// <param name="dest">Array of new locations</param>
        /// <returns>True on success, false on error or cancel by user</returns>
        public static bool Move(string[] source, string[] dest)
        {
            var FileOp = new Win32.SHFILEOPSTRUCT();
            var pFrom = StringArrayToMultiString(source);
            var pTo = StringArrayToMultiString(dest);
            FileOp.hwnd = IntPtr.Zero;
            FileOp.wFunc = 1; // FO_MOVE
            FileOp.pFrom = Marshal.StringToHGlobalUni(pFrom);
            FileOp.pTo = Marshal.StringToHGlobalUni(pTo);
            // Unlike Copy, Move does not suppress the prompt to create missing folders.
            FileOp.fFlags = 0x0010; // FOF_NOCONFIRMATION
            FileOp.fAnyOperationsAborted = 0;
            FileOp.hNameMappings = IntPtr.Zero;
            FileOp.lpszProgressTitle = "";

            var fResult = Win32.SHFileOperation(ref FileOp);
            Marshal.FreeHGlobal(FileOp.pFrom);
            Marshal.FreeHGlobal(FileOp.pTo);
            if (fResult != 0)
                return false;

            return true;
        }
    }
}
