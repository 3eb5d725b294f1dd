/*
 * Lazily builds and caches a secure string derived from a resource string and the plain text of
 * three fixed secure strings, and also unwraps secure strings to managed text.
 */
namespace QlmLicenseLib
{
	internal class LicenseSecrets
	{
		private static System.Security.SecureString uee;

		internal static System.Security.SecureString GetLicenseSecret()
		{
			if ((object)uee == null)
			{
				uee = iok.anau(StringResources.GetString(97444), StringJoiner2.wqq(ToPlainText(ConstantSelector.CreateSecureCode()), ToPlainText(SecureNameProvider.CreateSecureLabel()), ToPlainText(SecureTokenProvider.CreateSecureMarker())), EncodingProvider2.xfq());
			}
			return uee;
		}

		internal static string ToPlainText(System.Security.SecureString a)
		{
			System.IntPtr intPtr = System.IntPtr.Zero;
			try
			{
				intPtr = SecureStringMarshaler.vym(a);
				return StringMarshaler.vyo(intPtr);
			}
			finally
			{
				// Releases the unmanaged copy even when reading it throws.
				UnmanagedMemoryReleaser.vyq(intPtr);
			}
		}
	}
}
