/*
 * Wraps the standard AES class for byte arrays and converts between strings and SecureString.
 * Despite their names, the byte-array GetResource encrypts, while SetResource and SetResourceToMS
 * decrypt. Each method builds a new Aes instance from the caller's key and IV and pushes the data
 * through a CryptoStream into a MemoryStream. The string overload of GetResource unwraps a
 * SecureString password and passes it to StringCipher. No state is shared between calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace QlmLicenseLib
{
    public class IsLangResource
    {
        public IsLangResource() { }

        /// <summary>
        /// Encrypts clearData with AES in its default CBC mode with PKCS7 padding, so the output
        /// grows to the next whole 16-byte block: 20 input bytes give 32, and 16 bytes also give
        /// 32. Key must be 16, 24 or 32 bytes and IV 16 bytes, or setting them throws.
        /// </summary>
        public static Byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
        {
            byte[] decrypted;
            Aes aes;
            CryptoStream cs;

            using (MemoryStream ms = new MemoryStream())
            {
                using (aes = Aes.Create())
                {
                    aes.Key = Key;
                    aes.IV = IV;
                    using (cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearData, 0, clearData.Length);
                        // Closing the CryptoStream writes the final padded block into ms, so
                        // ms.ToArray must come after this line.
                        cs.Close();
                    }
                    decrypted = ms.ToArray();
                }
            }

            return decrypted;
        }

        /// <summary>
        /// Decrypts ciphertext, reads the clear bytes as UTF-16 characters and appends them one by
        /// one to a new SecureString.
        /// </summary>
        private static SecureString GetSecureString(byte[] Key, byte[] IV, byte[] ciphertext)
        {
            SecureString ss;
            char[] charr;
            using (var ms = new MemoryStream())
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = Key;
                    aes.IV = IV;

                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(ciphertext, 0, ciphertext.Length);
                        cs.Close();
                    }
                    ss = new SecureString();
                    charr = Encoding.Unicode.GetChars(ms.ToArray());
                    foreach (char charVal in charr)
                        ss.AppendChar(charVal);
                }
            }
            return ss;
        }

        /// <summary>
        /// Reverses the byte-array GetResource when given the same key and IV. Wrong key, IV or
        /// padding raises a CryptographicException.
        /// </summary>
        public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
        {
            byte[] clearData = null;
            MemoryStream ms;

            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                aes.IV = IV;

                using (ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherData, 0, cipherData.Length);
                        cs.Close();
                    }
                    clearData = ms.ToArray();
                }
            }
            return clearData;
        }

        /// <summary>
        /// Performs the same decryption as SetResource and returns the MemoryStream that received
        /// the clear bytes.
        /// </summary>
        public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms;
            Aes aes;
            CryptoStream cs;

            using (ms = new MemoryStream())
            {
                using (aes = Aes.Create())
                {
                    aes.Key = Key;
                    aes.IV = IV;

                    using (cs = new CryptoStream(ms, aes.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherData, 0, cipherData.Length);
                        cs.Close();
                    }
                }
            }
            return ms;
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <param name="clearText">text to encrypt</param>
        /// <param name="Password">the password</param>
        /// <param name="encoding">how to encode any special text</param>
        /// <returns>System.String.</returns>
        public static string GetResource(string clearText, SecureString Password, Encoding encoding)
        {
            string encryptedText;
            // The password becomes an ordinary managed string before the call.
            encryptedText = StringCipher.Encrypt(clearText, SecureStringToString(Password), encoding);
            return encryptedText;
        }

        /// <summary>
        /// Copies the SecureString into unmanaged UTF-16 memory, reads it back as a string, and
        /// then zeroes and frees that memory in the finally block. A null input or any failure
        /// during the copy yields an empty string.
        /// </summary>
        public static string SecureStringToString(SecureString ss)
        {
            IntPtr unmanagedString = IntPtr.Zero;
            var s = string.Empty;
            if (ss == null) 
                return string.Empty;

            try
            {
                unmanagedString = SecureStringMarshal.SecureStringToGlobalAllocUnicode(ss);
                s = Marshal.PtrToStringUni(unmanagedString);
            }
            catch
            {
                s = "";
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedString);
            }
            return s;
        }

        /// <summary>
        /// Appends each character of s to a new SecureString in order. An empty string yields an
        /// empty SecureString.
        /// </summary>
        public static SecureString StringToSecureString(string s)
        {
            SecureString pwd = new SecureString();
            var chars = s.ToCharArray();
            if (0 < chars.Length)
            {
                for (int i = 0; i < chars.Length; i++)
                {
                    pwd.AppendChar(chars[i]);
                }
            }
            return pwd;
        }
    }
}
