/*
 * Derives a secret once and caches it for the process. Three builder classes each return a new
 * SecureString filled one character at a time. SecureKeyHelper turns them back into managed
 * strings, joins them in a fixed order, and hands the result to SecureKeyDeriver.CreateSecret
 * together with Secrets.EncryptionSecret and UTF-8 encoding.
 */
using System;
using System.Text;
using System.Text.Json;
using System.Security;
using System.Runtime.InteropServices;
using QlmLicenseLib;
using System.Security.Cryptography;
using System.Security.Authentication;

namespace QlmLicenseLib
{
    internal class SecureKeyHelper
    {
        /// <summary>
        /// Static cache filled by the first GetSecureKey call and returned unchanged by every later
        /// call.
        /// </summary>
        private static System.Security.SecureString secret;

        internal static System.Security.SecureString GetSecureKey()
        {
            // The join order (Canada, English, Encoding builders) is part of the derivation input,
            // so reordering the builders or changing any character yields a different secret.
            if (secret == null)
                secret = SecureKeyDeriver.CreateSecret(Secrets.EncryptionSecret, ToPlainString(CanadaKeyBuilder.GetCanadaKey()) + ToPlainString(EnglishKeyBuilder.GetEnglishKey()) + ToPlainString(EncodingKeyBuilder.GetEncodingKey()), Encoding.UTF8);

            return secret;
        }

        internal static string ToPlainString(SecureString secureString)
        {
            IntPtr pointer = IntPtr.Zero;
            try
            {
                // Copies the SecureString into unmanaged Unicode memory; the finally block zeroes
                // and frees that copy even when building the managed string throws.
                pointer = Marshal.SecureStringToGlobalAllocUnicode(secureString);
                return Marshal.PtrToStringUni(pointer);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(pointer);
            }
        }
    }

    internal class CanadaKeyBuilder
    {
        internal static System.Security.SecureString GetCanadaKey()
        {
            // Each call builds a new SecureString that belongs to the caller.
            SecureString str = new SecureString();
            str.AppendChar('C');
            str.AppendChar('a');
            str.AppendChar('n');
            str.AppendChar('a');
            str.AppendChar('d');
            str.AppendChar('a');
            return str;
        }
    }

    internal class EnglishKeyBuilder
    {
        internal static System.Security.SecureString GetEnglishKey()
        {
            SecureString str = new SecureString();
            str.AppendChar('E');
            str.AppendChar('n');
            str.AppendChar('g');
            str.AppendChar('l');
            str.AppendChar('i');
            str.AppendChar('s');
            str.AppendChar('h');
            return str;
        }
    }

    internal class EncodingKeyBuilder
    {
        internal static System.Security.SecureString GetEncodingKey()
        {
            SecureString str = new SecureString();
            str.AppendChar('E');
            str.AppendChar('n');
            str.AppendChar('c');
            str.AppendChar('o');
            str.AppendChar('d');
            str.AppendChar('i');
            str.AppendChar('n');
            str.AppendChar('g');
            return str;
        }
    }
}
