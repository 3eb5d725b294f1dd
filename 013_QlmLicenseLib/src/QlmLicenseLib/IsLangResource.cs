/*
 * Wraps AES and a few helper calls to transform byte arrays and strings, and converts between
 * string and SecureString. GetResource(byte[]) encrypts through an encryptor stream,
 * SetResourceToMS runs the matching decryptor, and SetResource and DecryptToSecureString go
 * through HolderNode012.abwl instead. All methods are static and share no state, so calls can come
 * in any order.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public class IsLangResource
    {
        public IsLangResource() { }
        /// <summary>
        /// Aes.Create uses CBC with PKCS7 padding by default, so output rounds up to the next
        /// 16-byte block: 20 clear bytes give 32, and exactly 16 give 32. Key must be 16, 24 or 32
        /// bytes and IV 16, or the setters throw.
        /// </summary>
        public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream memoryStream = new MemoryStream();
            System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, aes.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cryptoStream.Write(clearData, 0, clearData.Length);
            // Close flushes the final padded block, so reading memoryStream before it would miss
            // that block.
            cryptoStream.Close();
            byte[] @byte = memoryStream.ToArray();
            return @byte;
        }
        private static System.Security.SecureString DecryptToSecureString(byte[] cipherData, byte[] key, byte[] iv)
        {
            MemoryStream memoryStream = HolderNode012.abwl(cipherData, key, iv);
            char[] value = HolderNode013.abwn(EncodingProvider.xjz(), memoryStream.ToArray());
            System.Security.SecureString val2 = new System.Security.SecureString();
            // Chars are appended one at a time so the SecureString is filled without building a
            // managed string.
            for (int num2 = 0; num2 < value.Length; num2++)
            {
                char c = value[num2];
                val2.AppendChar(c);
            }
            return val2;
        }
        public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
        {
            byte[] array = null;
            MemoryStream memoryStream = HolderNode012.abwl(cipherData, Key, IV);
            array = memoryStream.ToArray();
            byte[] @byte = array;
            return @byte;
        }
        public static System.IO.MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream memoryStream = new MemoryStream();
            System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            System.Security.Cryptography.CryptoStream cryptoStream = new System.Security.Cryptography.CryptoStream(memoryStream, aes.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cryptoStream.Write(cipherData, 0, cipherData.Length);
            // Closing the CryptoStream also closes memoryStream, so callers can still call ToArray
            // on the result but cannot read or seek it. Padding is checked here, so a wrong key or
            // IV will likely throw CryptographicException.
            cryptoStream.Close();
            MemoryStream memoryStream2 = memoryStream;
            return memoryStream2;
        }
        public static string GetResource(string clearText, System.Security.SecureString Password, System.Text.Encoding encoding)
        {
            string value = HolderNode016.abwt(clearText, HolderNode015.abwr(Password), encoding);
            return value;
        }
        /// <summary>
        /// Null input, or any exception from the marshaling or reading helpers, yields an empty
        /// string, so a failure looks the same as an empty secret.
        /// </summary>
        public static string SecureStringToString(System.Security.SecureString ss)
        {
            if (ss == null)
            {
                return string.Empty;
            }
            string text = string.Empty;
            nint num2 = 0;
            try
            {
                num2 = SecureStringMarshaler.xkr(ss);
                text = SecureStringPtrReader.xkt(num2);
            }
            catch
            {
                text = "";
            }
            return text;
        }
        public static System.Security.SecureString StringToSecureString(string s)
        {
            System.Security.SecureString securestring = new System.Security.SecureString();
            // A null s throws here, and an empty s yields an empty SecureString.
            char[] @char = s.ToCharArray();
            for (int num = 0; num < @char.Length; num++)
            {
                char c = @char[num];
                securestring.AppendChar(c);
            }
            return securestring;
        }
    }
}
