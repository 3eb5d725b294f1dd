/*
 * LicenseSecrets.GetSecureKey builds a protected key once and caches it for later calls. Each of
 * three part builders returns a new SecureString filled one character at a time. ToPlainText turns
 * each part into an ordinary string, and the three strings are joined. The joined text is passed
 * with a looked-up resource string and an encoding to SetResourceEncoding, whose result is kept.
 */
namespace QlmLicenseLib
{
	using System;
	using System.Runtime.CompilerServices;
	using System.Security;

	internal class LicenseSecrets
	{
		/// <summary>
		/// Stays null until the first GetSecureKey call. Every later call returns this same
		/// instance.
		/// </summary>
		private static System.Security.SecureString secureKey;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Security.SecureString GetSecureKey()
		{
			// The check runs without a lock, so two threads that arrive together can both build
			// the key, and the last assignment wins.
			if (secureKey == null)
			{
				secureKey = IsLangResource.SetResourceEncoding(StringTable.GetResourceString(149684),
					StringFormatter2.Join(ToPlainText(FirstSecretPart.BuildFirstSecretPart()), ToPlainText(SecondSecretPart.BuildSecondSecretPart()), ToPlainText(ThirdSecretPart.BuildThirdSecretPart())), InstanceHolder114.GetEncoding());
			}

			return secureKey;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static string ToPlainText(System.Security.SecureString value)
		{
			// Starts at Zero so the finally block always has a value to pass, even if ToUnmanaged
			// throws before ptr is assigned.
			System.IntPtr ptr = System.IntPtr.Zero;
			try
			{
				ptr = Holder246.ToUnmanaged(value);
				return Holder247.ReadString(ptr);
			}
			finally
			{
				// Runs on both the normal path and the exception path, so the unmanaged copy of
				// the text is released once the string has been read or the read has failed.
				Holder248.Free(ptr);
			}
		}
	}

	internal class FirstSecretPart
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Security.SecureString BuildFirstSecretPart()
		{
			// Each call creates a fresh SecureString. The five characters end in a digit, and that
			// digit is the only difference from the other two part builders.
			System.Security.SecureString part = Holder238.Create();
			Holder240.Append(part, 'K');
			Holder240.Append(part, 'E');
			Holder240.Append(part, 'Y');
			Holder240.Append(part, '_');
			Holder240.Append(part, '1');
			return part;
		}
	}

	internal class SecondSecretPart
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Security.SecureString BuildSecondSecretPart()
		{
			System.Security.SecureString part = Holder238.Create();
			Holder240.Append(part, 'K');
			Holder240.Append(part, 'E');
			Holder240.Append(part, 'Y');
			Holder240.Append(part, '_');
			Holder240.Append(part, '2');
			return part;
		}
	}

	internal class ThirdSecretPart
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static System.Security.SecureString BuildThirdSecretPart()
		{
			System.Security.SecureString part = Holder238.Create();
			Holder240.Append(part, 'K');
			Holder240.Append(part, 'E');
			Holder240.Append(part, 'Y');
			Holder240.Append(part, '_');
			Holder240.Append(part, '3');
			return part;
		}
	}
}
