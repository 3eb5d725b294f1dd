/*
 * Builds a secret once per process and caches it. It copies three fixed literals into
 * SecureStrings, turns each back into plain text and joins them in order. The joined text goes to
 * IsLangResource.SetResourceEncoding under the name "EDBK" with Unicode encoding, and the
 * SecureString that call returns is kept for later calls. ToPlainString converts through unmanaged
 * memory.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;
using System.Text;

namespace QlmLicenseLib
{
	/// <summary>
	/// get db encryption key
	/// </summary>
	internal class SecureKeyLoader
	{
		private static SecureString m_EDBK;
		internal static SecureString LoadSecret()
		{
			// Only the first call builds the value; later calls return the cached instance.
			if (m_EDBK == null)
			{
				 m_EDBK = IsLangResource.SetResourceEncoding
					("EDBK", ToPlainString(KeyPartOne.Build())
					+ ToPlainString(KeyPartTwo.Build())
					+ ToPlainString(KeyPartThree.Build()), Encoding.Unicode);
			}
			return m_EDBK;
		}

		internal static string ToPlainString(SecureString value)
		{         
			var valuePtr = IntPtr.Zero;
			try
			{
				valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
				return Marshal.PtrToStringUni(valuePtr);
			}
			finally
			{
				// Zeroes and frees the unmanaged copy whether or not the conversion succeeded.
				Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
			}
		}
	}

	internal class KeyPartOne
	{
		internal static SecureString Build()
		{
			SecureString secstr = new SecureString();
			foreach (char ch in "KEY_PART_ONE_PLACEHOLDER")
				secstr.AppendChar(ch);
			return secstr;
		}
	}

	internal class KeyPartTwo
	{
		internal static SecureString Build()
		{
			SecureString secstr = new SecureString();
			foreach (char ch in "KEY_PART_TWO_PLACEHOLDER")
				secstr.AppendChar(ch);
			return secstr;
		}
	}

	internal class KeyPartThree
	{
		internal static SecureString Build()
		{
			SecureString secstr = new SecureString();
			foreach (char ch in "KEY_PART_THREE_PLACEHOLDER")
				secstr.AppendChar(ch);
			return secstr;
		}
	}
}
