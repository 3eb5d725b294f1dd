/*
 * Builds a SecureString key once and caches it in a static field. The three part builders' outputs
 * are turned into plain strings and passed to StringFormatter2.tde. That result, resource string
 * 127077 and InstanceHolder114.tnz() then go to IsLangResource.SetResourceEncoding.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace QlmLicenseLib
{
	/// <summary>
	/// Associates keys with encryption tokens 1, 2 and 3.
	/// </summary>
	internal class EncodedKeyProvider
	{
		private static SecureString secureKey;

		internal static SecureString GetCachedSecureKey()
		{
			// The key is built on the first call only, and later calls return the same instance.
			if (secureKey == null)
			{
				secureKey = IsLangResource.SetResourceEncoding(StringTable.GetResourceString(127077), StringFormatter2.tde(ToPlainString(FirstPartBuilder.BuildFirstPart()), ToPlainString(SecondPartBuilder.BuildSecondPart()), ToPlainString(ThirdPartBuilder.BuildThirdPart())), InstanceHolder114.tnz());
			}

			return secureKey;
		}

		internal static string ToPlainString(SecureString value)
		{
			IntPtr secureStringPtr = IntPtr.Zero;

			try
			{
				secureStringPtr = Marshal.SecureStringToCoTaskMemUnicode(value);
				return Marshal.PtrToStringUni(secureStringPtr);
			}
			finally
			{
				// Runs even when the conversion throws, and zeroes the unmanaged copy before
				// freeing it.
				Marshal.ZeroFreeCoTaskMemUnicode(secureStringPtr);
			}
		}
	}
}
