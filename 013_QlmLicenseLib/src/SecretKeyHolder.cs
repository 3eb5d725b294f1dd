/*
 * Lazily builds one cached SecureString: the license, server and product key parts are turned into
 * plain strings, joined in that order, and passed with a fixed key string and UTF-8 to
 * Utf8MemoryEncoder.EncodeSensitive. Later calls return the cached instance. ToPlainString copies
 * a SecureString into unmanaged memory, reads it back as a managed string, then zeroes and frees
 * that buffer in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

internal class SecretKeyHolder
{
    private static SecureString s_secureKey;

    internal static SecureString LoadSecureKey()
    {
        if (s_secureKey == null)
        {
            s_secureKey = QlmServerUtils.QlmEncUtils.Utf8MemoryEncoder.EncodeSensitive("ENCODER_KEY_PLACEHOLDER",
                                                                                    string.Concat(ToPlainString(LicenseKeyBuilder.BuildLicenseKey()),
                                                                                                  ToPlainString(ServerKeyBuilder.BuildServerKey()),
                                                                                                  ToPlainString(ProductKeyBuilder.BuildProductKey())),
                                                                                    Encoding.UTF8);
        }
        return s_secureKey;
    }

    internal static string ToPlainString(SecureString securePwd)
    {
        IntPtr unmanagedString = IntPtr.Zero;
        try
        {
            // convert string to a char array in unmanaged memory
            unmanagedString = Marshal.SecureStringToGlobalAllocUnicode(securePwd);
            // The returned string is an ordinary managed copy; only the unmanaged buffer is wiped
            // below.
            return Marshal.PtrToStringUni(unmanagedString);
        }
        finally
        {
            // free the allocated char array in unmanaged memory
            Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
        }
    }

    public SecretKeyHolder()
    {
    }
}
