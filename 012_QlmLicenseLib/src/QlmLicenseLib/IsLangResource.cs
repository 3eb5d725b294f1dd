using QlmAspService;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security;
using System.Text;

/// <summary>
/// IS language resource.
/// </summary>
namespace QlmLicenseLib
{
    /// <summary>
    /// IS language resource provider.
    /// </summary>
    public class IsLangResource
    {
        #region === Public ===

        /// <summary>
        /// Encrypts clear resource data.
        /// </summary>
        /// <param name="clearData">Clear data to be encrypted.</param>
        /// <param name="Key">Cipher arguments.</param>
        /// <param name="IV">Cipher arguments.</param>
        /// <returns>Encrypted data.</returns>
        public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = null;
            Aes encAlg = null;
            CryptoStream cs = null;
            byte[] output = null;

            ms = new MemoryStream();
            encAlg = Aes.Create();

            // Key must be 16, 24 or 32 bytes and IV 16 bytes, or the setter throws. The same pair
            // must be given to SetResource to get the data back.
            encAlg.Key = Key;
            encAlg.IV = IV;

            cs = new CryptoStream(ms, encAlg.CreateEncryptor(), CryptoStreamMode.Write);

            // Empty input still yields one full 16-byte block of padding once the stream is
            // closed.
            cs.Write(clearData, 0, clearData.Length);

            // Close must come before ms.ToArray, because the final padded block is only written on
            // close; reading earlier returns output short by up to one block.
            cs.Close();

            output = ms.ToArray();

            return output;
        }

        /// <summary>
        /// Decrypts resource data.
        /// </summary>
        /// <param name="cipherData">Encrypted data to be decrypted.</param>
        /// <param name="Key">Cipher arguments.</param>
        /// <param name="IV">Cipher arguments.</param>
        /// <returns>Decrypted data.</returns>
        public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
        {
            byte[] output = null;
            MemoryStream ms = null;

            output = null;
            ms = fhx.aepd(cipherData, Key, IV);
            output = ms.ToArray();

            return output;
        }

        /// <summary>
        /// Decrypts resource data into a memory stream.
        /// </summary>
        /// <param name="cipherData">Data to be decrypted.</param>
        /// <param name="Key">Cipher arguments.</param>
        /// <param name="IV">Cipher arguments.</param>
        /// <returns>Memory stream holding the decrypted data.</returns>
        public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = null;
            Aes encAlg = null;
            CryptoStream cs = null;

            ms = new MemoryStream();
            encAlg = Aes.Create();

            encAlg.Key = Key;
            encAlg.IV = IV;

            // Decryptor in write mode: the recovered plaintext is written into ms, which is handed
            // back to the caller rather than copied out.
            cs = new CryptoStream(ms, encAlg.CreateDecryptor(), CryptoStreamMode.Write);

            cs.Write(cipherData, 0, cipherData.Length);

            // Close flushes the final block and removes padding; a wrong key or IV or corrupt data
            // can throw here. It also closes ms, yet ms.ToArray still works afterwards.
            cs.Close();

            return ms;
        }

        /// <summary>
        /// Decrypts a string with a password.
        /// </summary>
        /// <param name="clearText">String to be decrypted.</param>
        /// <param name="Password">Password.</param>
        /// <param name="encoding">Text encoding.</param>
        /// <returns>Decrypted string.</returns>
        public static string GetResource(string clearText, SecureString Password, Encoding encoding)
        {
            string result = null;
            string plainText = null;

            // The password is passed through PasswordEncoder.tca before AesDecryptor.viv runs, and
            // the result is returned as is.
            plainText = AesDecryptor.viv(clearText, PasswordEncoder.tca(Password), encoding);
            result = plainText;

            return result;
        }

        /// <summary>
        /// Converts SecureString to a String.
        /// </summary>
        /// <param name="ss">The SecureString to be converted.</param>
        /// <returns>Converted string.</returns>
        public static string SecureStringToString(SecureString ss)
        {
            string result = string.Empty;
            
            // A null input gives an empty string instead of an exception.
            bool v = ss == null;
            
            if (v)
            {
                return string.Empty;
            }

            try
            {
                result = string.Empty;

                IntPtr p = IntPtr.Zero;

                p = fic.aepn(ss);

                string msg = fid.aepp(p);

                result = msg;
            }
            catch
            {
                result = "";
            }

            return result;
        }

        /// <summary>
        /// Converts a string to a secure string.
        /// </summary>
        /// <param name="s">String to be converted.</param>
        /// <returns>SecureString.</returns>
        public static SecureString StringToSecureString(string s)
        {
            SecureString ps = null;
            ps = SecureStringFactory.syj();

            // Each char is appended one at a time to the new SecureString, in order.
            char[] bytes = qy.tiq(s);

            for (int i = 0; i < bytes.Length; i++)
            {
                char c = bytes[i];
                KeyBuilder.tis(ps, c);
            }

            return ps;
        }

        #endregion
    }
}
