/*
 * Copies, moves and deletes files through the Windows shell's SHFileOperation call. Each public
 * operation builds a separator-terminated path list with ToFileList and copies it into unmanaged
 * memory. It then fills a SHFILEOPSTRUCT with no owner window, calls the shell, frees the buffers
 * and maps a zero return to true. Single-path overloads wrap their arguments into one-element
 * arrays and delegate.
 */
using System;
using System.Runtime.InteropServices;

namespace PelreBex
{
	public class ShellFileOperation
	{
		/// <summary>
		/// Every path is followed by the looked-up separator S, and one more S is appended, so
		/// {"a","b"} becomes a S b S S; a null array yields an empty string with no closing
		/// separator.
		/// </summary>
		private static string ToFileList(string[] files)
		{
			string list = "";
			if(files == null)
			{
				return "";
			}
			for(int i = 0; i < files.Length; i++)
			{
				list = list + files[i] + StringTable.Lookup(44948);
			}
			list = list + StringTable.Lookup(44948);
			return list;
		}
		public static bool Copy(string source,string dest)
		{
			// Without explicit flags, the copy suppresses the shell's overwrite and create-folder
			// confirmations.
			ushort flags = ((ushort)(Win32.FileOperationFlags.FOF_NOCONFIRMATION | Win32.FileOperationFlags.FOF_NOCONFIRMMKDIR));
			return Copy(new string[] {source},new string[] {dest},flags);
		}
		public static bool Copy(string source,string dest,ushort flags)
		{
			return Copy(new string[] {source},new string[] {dest},flags);
		}
		public static bool Copy(string[] source,string[] dest,ushort flags)
		{
			string from = string.Empty;
			string to = string.Empty;
			Win32.SHFILEOPSTRUCT sh_struct = new Win32.SHFILEOPSTRUCT();
			from = ToFileList(source);
			to = ToFileList(dest);
			sh_struct.wFunc = (uint)Win32.File_Operatio_Function_Flags.FO_COPY;
			// Both lists live in unmanaged global memory only for the duration of the call and are
			// freed right after it returns.
			sh_struct.pFrom = Marshal.StringToHGlobalUni(from); 
			sh_struct.pTo = Marshal.StringToHGlobalUni(to);
			sh_struct.fFlags = flags;
			sh_struct.fAnyOperationsAborted = 0;
			sh_struct.hNameMappings = IntPtr.Zero;
			sh_struct.hwnd = IntPtr.Zero;
			sh_struct.lpszProgressTitle = "";
			int ret_val = Win32.SHFileOperation( ref sh_struct );
			Marshal.FreeHGlobal(sh_struct.pFrom);
			Marshal.FreeHGlobal(sh_struct.pTo);
			// Any nonzero shell result becomes false, and the code itself is not passed on.
			if(ret_val != 0)	
			{
				return false;
			}
			return true;
		}
		public static bool Move(string source,string dest)
		{
			return Move(new string[] {source},new string[] {dest});
		}
		public static bool Delete(string file)
		{
			string from = string.Empty;
			Win32.SHFILEOPSTRUCT sh_struct = new Win32.SHFILEOPSTRUCT();

			from = ToFileList(new string[] {file});
			sh_struct.wFunc = (uint)Win32.File_Operatio_Function_Flags.FO_DELETE;
			sh_struct.pFrom = Marshal.StringToHGlobalUni(from); 
			// Deletion has no destination, so pTo stays null and only the source buffer is freed.
			sh_struct.pTo = (IntPtr)0;
			sh_struct.fFlags = ((ushort)(Win32.FileOperationFlags.FOF_NOCONFIRMATION));
			sh_struct.fAnyOperationsAborted = 0;
			sh_struct.hNameMappings = IntPtr.Zero;
			sh_struct.hwnd = IntPtr.Zero;
			sh_struct.lpszProgressTitle = "";

			int ret_val = Win32.SHFileOperation( ref sh_struct );
			Marshal.FreeHGlobal(sh_struct.pFrom);
			if(ret_val != 0)
			{
				return false;
			}
			return true;
		}
		public static bool Move(string[] source,string[] dest)
		{
			// Moves suppress confirmations but, unlike the two-argument Copy, do not add
			// FOF_NOCONFIRMMKDIR.
			ushort flags = ((ushort)(Win32.FileOperationFlags.FOF_NOCONFIRMATION));
			string from = string.Empty;
			string to = string.Empty;
			Win32.SHFILEOPSTRUCT sh_struct = new Win32.SHFILEOPSTRUCT();
			from = ToFileList(source);
			to = ToFileList(dest);
			sh_struct.wFunc = (uint)Win32.File_Operatio_Function_Flags.FO_MOVE;
			sh_struct.pFrom = Marshal.StringToHGlobalUni(from); 
			sh_struct.pTo = Marshal.StringToHGlobalUni(to);
			sh_struct.fFlags = flags;
			sh_struct.fAnyOperationsAborted = 0;
			sh_struct.hNameMappings = IntPtr.Zero;
			sh_struct.hwnd = IntPtr.Zero;
			sh_struct.lpszProgressTitle = "";
			int ret_val = Win32.SHFileOperation( ref sh_struct );
			Marshal.FreeHGlobal(sh_struct.pFrom);
			Marshal.FreeHGlobal(sh_struct.pTo);
			if(ret_val != 0)	
			{
				return false;
			}
			return true;
		}
	}
}
