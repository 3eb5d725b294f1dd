/*
 * Produces a license key as a SecureString, deriving it once from a resource message, a formatted
 * combination of three values and an encoding, then caching it for the life of the process.
 * ToPlainString turns a SecureString into an ordinary string by passing through unmanaged memory
 * that is wiped afterward. Three small classes each assemble a fixed SecureString character by
 * character and return a fresh instance on every call.
 */
using QlmLicenseLib;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace QlmLicenseLib
{
    internal class LicenseKeyProvider
    {
        /// <summary>
        /// Stays null until the first GetLicenseKey call fills it, after which every later call
        /// returns this same instance.
        /// </summary>
        private static SecureString cachedKey;

        internal static SecureString GetLicenseKey()
        {
            if (cachedKey == null)
            {
                // DeriveKey receives the resource message, the formatted string built from three
                // values converted to plain text, and the encoding.
                cachedKey = SecureKeyDeriver.DeriveKey(
                    ResourceStrings.GetMessage(455191),
                    MessageFormatter2.Format(
                        SingletonHolder1393.ToPlainString(InstanceHolder046.GetValue()),
                        SingletonHolder1393.ToPlainString(InstanceHolder047.GetValue()),
                        SingletonHolder1393.ToPlainString(InstanceHolder048.GetValue())),
                    EncodingFactory.GetEncoding());
            }
            return cachedKey;
        }

        internal static String ToPlainString(SecureString secureString)
        {
            IntPtr pointer = IntPtr.Zero;
            try
            {
                // Copies the secure contents into unmanaged memory as UTF-16 so PtrToStringUni can
                // read them into a managed string.
                pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                // Runs even when the copy or read throws, and zeroes the unmanaged buffer before
                // freeing it so the plain text does not remain there.
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }

    internal class EmbeddedSecretOne
    {
        internal static SecureString BuildSecret()
        {
            // Each call builds a new SecureString that the caller owns.
            SecureString secret = new SecureString();
            secret.AppendChar('S');
            secret.AppendChar('E');
            secret.AppendChar('C');
            secret.AppendChar('R');
            secret.AppendChar('E');
            secret.AppendChar('T');
            secret.AppendChar('_');
            secret.AppendChar('1');
            return secret;
        }
    }

    internal class EmbeddedSecretTwo
    {
        internal static SecureString BuildSecret()
        {
            // Follows the same pattern as EmbeddedSecretOne, and only the last appended character
            // differs.
            SecureString secret = new SecureString();
            secret.AppendChar('S');
            secret.AppendChar('E');
            secret.AppendChar('C');
            secret.AppendChar('R');
            secret.AppendChar('E');
            secret.AppendChar('T');
            secret.AppendChar('_');
            secret.AppendChar('2');
            return secret;
        }
    }

    internal class EmbeddedSecretThree
    {
        internal static SecureString BuildSecret()
        {
            // Follows the same pattern again, and only the last appended character differs.
            SecureString secret = new SecureString();
            secret.AppendChar('S');
            secret.AppendChar('E');
            secret.AppendChar('C');
            secret.AppendChar('R');
            secret.AppendChar('E');
            secret.AppendChar('T');
            secret.AppendChar('_');
            secret.AppendChar('3');
            return secret;
        }
    }
}
