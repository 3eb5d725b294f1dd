/*
 * Static helpers for license handling: grouping a key with a separator, moving text into and out
 * of a read-only SecureString, and inserting a formatted index before a file extension.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;

namespace QlmUtils
{
	public class LicenseUtils
	{
		public static string FormatLicenseKey(string strKey, int licenseKeyFormatGroupSize, int licenseKeyFormatMaxGroupSize)
		{
			int num2 = 0;
			string text = string.Empty;
			try
			{
				// A key that already contains the separator, or any key when the group size is
				// zero, comes back unchanged; a null key throws inside the try and the method
				// returns an empty string.
				if (!strKey.Contains($"{ResourceStrings.GetString(180387)}"))
				{
					if (licenseKeyFormatGroupSize != 0)
					{
						int num3 = strKey.Length % licenseKeyFormatGroupSize;
						// With group 4 and max 4, a 10-character key gives remainder 2 and cutoff
						// 8: two separated groups, then the last 2 characters. With max 8 the
						// cutoff drops to 4, so the last group absorbs the remainder and is 6
						// characters long.
						if (licenseKeyFormatMaxGroupSize <= licenseKeyFormatGroupSize)
						{
							num2 = strKey.Length - num3;
						}
						else
						{
							num2 = strKey.Length - licenseKeyFormatGroupSize - num3;
						}
						for (int i = 0; i < strKey.Length; i += licenseKeyFormatGroupSize)
						{
							if (i < num2)
							{
								string text2 = strKey.Substring(i, licenseKeyFormatGroupSize);
								text2 += $"{ResourceStrings.GetString(180387)}";
								text += text2;
							}
							else
							{
								string value = strKey.Substring(i);
								text += value;
								// Moves past the tail so the loop ends after the remainder has
								// been appended.
								i += licenseKeyFormatGroupSize;
							}
						}
						text = text.TrimEnd(' ');
						return text;
					}
					strKey = strKey.Replace($"{ResourceStrings.GetString(180387)}", "");
				}
				return strKey;
			}
			catch
			{
			}
			return text;
		}

		public static SecureString StringToSecureString(string s)
		{
			SecureString secureString = new SecureString();
			char[] array = s.ToCharArray();
			for (int i = 0; i < array.Length; i++)
			{
				char c = array[i];
				secureString.AppendChar(c);
			}
			// Made read-only so holders cannot append to the secret.
			secureString.MakeReadOnly();
			return secureString;
		}

		public static string SecureStringToString(SecureString value)
		{
			IntPtr intPtr = IntPtr.Zero;
			try
			{
				intPtr = Marshal.SecureStringToGlobalAllocUnicode(value);
				return Marshal.PtrToStringUni(intPtr);
			}
			finally
			{
				// Zeroes and frees the unmanaged copy even if reading it throws.
				Marshal.ZeroFreeGlobalAllocUnicode(intPtr);
			}
		}

		public static string InsertIndexBeforeExtension(string filePath, int index)
		{
			string directoryName = Path.GetDirectoryName(filePath);
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath);
			string extension = Path.GetExtension(filePath);
			string arg = index.ToString($"{ResourceStrings.GetString(180370)}");
			string path = fileNameWithoutExtension + $"{ResourceStrings.GetString(180382)}" + arg + extension;
			return Path.Combine(directoryName, path);
		}
	}
}
