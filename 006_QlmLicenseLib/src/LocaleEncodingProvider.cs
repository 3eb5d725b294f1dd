/*
 * Builds a SecureString once and caches it, by passing a fixed string, the joined Canada, English
 * and Encoding pieces, and UTF-16 encoding to IsLangResource.SetResourceEncoding.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Security;

class LocaleEncodingProvider
{
#pragma warning disable CA1416
	static SecureString cachedResource;
	internal static System.Security.SecureString GetLocaleResource() {
		if (cachedResource == null)
		{
			cachedResource = QlmLicenseLib.IsLangResource.SetResourceEncoding("P0T2vSmLFQrQ93XnsHuAAYQa0n0izqILelA3dWa2h0hI5gs3KHQfYRChCeLVGQtz", ToPlainString(CountryNamePart.GetCountryName()) + ToPlainString(LanguageNamePart.GetLanguageName()) + ToPlainString(EncodingNamePart.GetEncodingName()), Encoding.Unicode);
		}
		return cachedResource;
	}
	internal static string ToPlainString(System.Security.SecureString secure)
	{
		IntPtr ptr = IntPtr.Zero;
		try
		{
			ptr = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(secure);
			// Copies the unmanaged UTF-16 buffer into a managed string before the finally block
			// wipes that buffer.
			return System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr);
		}
		finally
		{
			// Runs even if the conversion throws, zeroing the unmanaged buffer before freeing it.
			System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ptr);
		}
	}
#pragma warning restore CA1416
}
