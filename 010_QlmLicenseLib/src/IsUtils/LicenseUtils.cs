/*
 * Groups license keys with dashes, converts between SecureString and plain string, and builds
 * numbered file paths; the methods share no state.
 */
using System;

namespace IsUtils
{
	public class LicenseUtils
	{
		public static string FormatLicenseKey(string strKey,
		int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
		{
			int len, excess = 0;
			string sLicense = string.Empty;
			try
			{
				if (strKey.Contains("-"))
					return strKey;
				if (licenseKeyFormatGroupSize == 0)
				{
					strKey = strKey.Replace("-", "");
					return strKey;
				}
				len = strKey.Length;
				if (licenseKeyFormatMaxGroupSize > licenseKeyFormatGroupSize)
				{
					// With a larger max group size, the last group takes the remainder plus one
					// full group: for length 10 and group size 4, excess = 10 - 2 - 4 = 4, giving
					// ABCD-EFGHIJ.
					excess = len - (len % licenseKeyFormatGroupSize) -
					licenseKeyFormatGroupSize;
				}
				else
				{
					// Here only the remainder forms the last group: length 10 and group size 4
					// give excess 8 and ABCD-EFGH-IJ.
					excess = len - (len % licenseKeyFormatGroupSize);
				}
				for (int x = 0; x < len; x += licenseKeyFormatGroupSize)
				{
					string group;
					if (x >= excess)
					{
						group = strKey.Substring(x);
						// Substring(x) already took the rest of the key, so this jump ends the
						// loop.
						x += licenseKeyFormatGroupSize;
					}
					else
					{
						group = strKey.Substring(x, licenseKeyFormatGroupSize);
						group = group + "-";
					}
					sLicense += group;
				}
				// Removes the dash left after the last group when the length divides evenly, for
				// example 8 characters in groups of 4.
				sLicense = sLicense.Trim(new char[] { '-' });
			}
			catch { }
			return sLicense;
		}

		public static System.Security.SecureString StringToSecureString(string s)
		{
			System.Security.SecureString ss = new System.Security.SecureString();
			char[] initChar = s.ToCharArray();
			for (int x = 0; x < initChar.Length; x++)
				ss.AppendChar(initChar[x]);
			ss.MakeReadOnly();
			return ss;
		}

		public static string SecureStringToString(
			System.Security.SecureString value)
		{
			IntPtr valuePtr = IntPtr.Zero;
			try
			{
				valuePtr =
					System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(
					value);
				return System.Runtime.InteropServices.Marshal.PtrToStringUni(valuePtr);
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
			}
		}

		public static string InsertIndexBeforeExtension(string filePath, int index)
		{
			var sDir = System.IO.Path.GetDirectoryName(filePath);
			var sFileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
			var sExt = System.IO.Path.GetExtension(filePath);
			// The format prefixes a dash and pads to two digits, so index 3 turns report.txt into
			// report-03.txt.
			var sCnt = index.ToString("-00");
			var sPath = sFileName + sCnt + sExt;
			return System.IO.Path.Combine(sDir, sPath);
		}
	}
}
