/*
 * Encrypts and decrypts byte arrays with AES under a caller-given key and IV, and converts between
 * plain strings and SecureString. GetResource(byte[]...) and SetResource are inverses for the same
 * key and IV, and both decrypt paths share SetResourceToMS.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace DorveTo {
    public partial class IsLangResource {
        /// <summary>
        /// Aes.Create defaults to CBC with PKCS7 padding, so output is padded to a multiple of 16
        /// bytes; the key must be 16, 24 or 32 bytes and the IV 16, or the setters throw. Closing
        /// the CryptoStream writes the final block, and ToArray still works on the MemoryStream it
        /// closes.
        /// </summary>
        static public byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV) {
            MemoryStream memoryStream = new MemoryStream();
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(clearData, 0, clearData.Length);
            cryptoStream.Close();
            return memoryStream.ToArray();
        }

        static private SecureString DecryptToSecureString(byte[] cipherData, byte[] key, byte[] iv)
        {
            MemoryStream memoryStream = SetResourceToMS(cipherData, key, iv);
            SecureString secureString = new SecureString();
            // Bytes above 127 decode to '?' under ASCII.
            char[] chars = Encoding.ASCII.GetChars(memoryStream.ToArray());
            int num = 0;
            while (num < chars.Length)
            {
                char param = chars[num];
                secureString.AppendChar(param);
                num++;
            }
            return secureString;
        }

        static public byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV) {
            MemoryStream memoryStream = SetResourceToMS(cipherData, Key, IV);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// The returned stream has already been closed along with the CryptoStream, so only
        /// ToArray-style access works on it.
        /// </summary>
        static public MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV) {
            MemoryStream memoryStream = new MemoryStream();
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write);
            cryptoStream.Write(cipherData, 0, cipherData.Length);
            cryptoStream.Close();
            return memoryStream;
        }

        static public string GetResource(string clearText, SecureString Password, Encoding encoding) {
            return GetResource(clearText, SecureStringToString(Password), encoding);
        }

        /// <summary>
        /// Null input or any marshaling failure gives an empty string; the unmanaged BSTR copy is
        /// zeroed and freed in every case, but the returned managed string still holds the clear
        /// text.
        /// </summary>
        static public string SecureStringToString(SecureString ss) {
            if (ss == null) {
                return string.Empty;
            }
            string text = string.Empty;
            System.IntPtr bstr = System.IntPtr.Zero;
            try {
                bstr = Marshal.SecureStringToBSTR(ss);
                text = Marshal.PtrToStringBSTR(bstr);
            }
            catch {
                text = "";
            }
            finally {
                if (bstr != System.IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(bstr);
            }
            return text;
        }

        /// <summary>
        /// A null argument throws at ToCharArray, and the returned SecureString is left writable.
        /// </summary>
        static public SecureString StringToSecureString(string s) {
            SecureString secureString = new SecureString();
            char[] array = s.ToCharArray();
            char param;
            for (int i = 0; i < array.Length; i++)
            {
                param = array[i];
                secureString.AppendChar(param);
            }
            return secureString;
        }
    }
}
