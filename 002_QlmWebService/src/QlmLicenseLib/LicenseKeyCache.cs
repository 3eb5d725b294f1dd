/*
 * Lazily builds one SecureString from three concatenated plain parts and two further inputs,
 * stores it in a static field, and returns that same instance on every later call.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace QlmLicenseLib;

internal class LicenseKeyCache
{
    private static SecureString _licenseKey = null;

    internal static SecureString GetLicenseKey()
    {
        if (LicenseKeyCache._licenseKey == null)
            LicenseKeyCache._licenseKey = IsLangResource.SetResourceEncoding(StringTable.GetResourceString(64646), string.Concat(ToPlainString(LicenseKeyPartA.BuildPartA()), ToPlainString(LicenseKeyPartB.BuildPartB()), ToPlainString(LicenseKeyPartC.BuildPartC())), InstanceHolder114.tnz());
        return LicenseKeyCache._licenseKey;
    }

    /// <summary>
    /// Copies the secure contents into unmanaged memory, reads them back as an ordinary string, and
    /// zeroes and frees that buffer in finally, even when reading throws.
    /// </summary>
    internal static string ToPlainString(SecureString value)
    {
        nint num = nint.Zero;
        try
        {
            num = Marshal.SecureStringToGlobalAllocUnicode(value);
            return Marshal.PtrToStringUni(num);
        }
        finally
        {
            Marshal.ZeroFreeGlobalAllocUnicode(num);
        }
    }
}
