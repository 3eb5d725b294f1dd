/*
 * Derives a key once from a resource string and the text of three identifiers, then caches it in a
 * static field. It also copies a SecureString into a managed string through an unmanaged buffer.
 */
using System;
using System.Runtime.CompilerServices;

namespace DorveTo
{
	internal class LicenseKeyVault
	{
		internal static System.Security.SecureString LicenseKey()
		{
			if (LicenseKeyVault.licenseKey == null)
			{
				// The three identifiers are turned into text and joined before derivation, so a
				// change in any one of them produces a different key.
				LicenseKeyVault.licenseKey = KeyDeriver.Derive(StringResources.GetString(77578), StringJoiner2.Join(ValueConverter.ToText(MachineIdSource2.GetId()), ValueConverter.ToText(VolumeIdSource.GetId()), ValueConverter.ToText(ProcessorIdSource.GetId())), EncodingProvider2.GetEncoding());
			}
			return LicenseKeyVault.licenseKey;
		}

		internal static string ToPlainText(System.Security.SecureString value)
		{
			IntPtr intPtr = IntPtr.Zero;
			string result;
			try
			{
				intPtr = SecureStringMarshaler.ToUnmanaged(value);
				result = StringMarshaler.FromUnmanaged(intPtr);
			}
			finally
			{
				// This runs even when marshaling throws, so the unmanaged buffer is handed back on
				// every path.
				UnmanagedMemoryReleaser.Release(intPtr);
			}
			return result;
		}

		private static System.Security.SecureString licenseKey;
	}
}
