/*
 * AES helpers that encrypt byte arrays, strings and files through the GetResource overloads and
 * decrypt them through the SetResource overloads and SetResourceEncoding. Password overloads
 * derive a 32-byte key and a 16-byte IV with PasswordDeriveBytes over one fixed salt. String forms
 * encode text as UTF-16, or UTF-8 when Encoding.UTF8 is passed, and carry the ciphertext as
 * Base64. All in-memory work passes through GetResource(byte[], key, IV) and SetResourceToMS,
 * which run AES in its default CBC mode with PKCS7 padding.
 */
using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace QlmLicenseLib
{
    public class IsLangResource
    {
        /// <summary>
        /// Decodes the decrypted bytes as UTF-16, whatever encoding was used to encrypt them. Each
        /// character is then appended to a new SecureString.
        /// </summary>
        private static SecureString DecryptToSecureString(byte[] cipherData, byte[] key, byte[] iv)
        {
            MemoryStream memoryStream = IsLangResource.SetResourceToMS(cipherData, key, iv);
            SecureString secureString = new SecureString();
            char[] chars = Encoding.Unicode.GetChars(memoryStream.ToArray());
            foreach (char c in chars)
            {
                secureString.AppendChar(c);
            }
            return secureString;
        }

        /// <summary>
        /// The Key must be 16, 24 or 32 bytes and the IV 16, or the setters throw. Closing the
        /// CryptoStream before ToArray writes the final padded block. For example, the six UTF-16
        /// bytes of "abc" become 16 bytes, and an exact 16-byte input becomes 32.
        /// </summary>
        public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Aes alg = Aes.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            cs.Close();
            var buf = ms.ToArray();
            byte[] encryptedData = buf;
            return encryptedData;
        }

        /// <summary>
        /// Method to encrypt and return string.
        /// </summary>
        /// <param name="clearText"></param>
        /// <param name="Password"></param>
        /// <returns></returns>
        public static string GetResource_New(string clearText, string Password)
        {
            byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);

            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] key = pdb.GetBytes(32);

            PasswordDeriveBytes pdb2 = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] iv = pdb2.GetBytes(16);

            byte[] encryptedData = GetResource(clearBytes, key, iv);
            string clearText2 = (Convert.ToBase64String(encryptedData));
            return clearText2;
        }

        public static byte[] GetResource(byte[] clearData, string Password)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            // Arguments are evaluated left to right, so the key is the first 32 derived bytes and
            // the IV the next 16. SetResource(byte[], string) derives them the same way.
            byte[] encryptedData = GetResource(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
            return encryptedData;
        }

        public static void GetResource(string fileIn, string fileOut, string Password)
        {
            FileStream fsread = null;
            CryptoStream cs = null;
            try
            {
                fsread = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
                var fsWrite = new FileStream(fileOut, FileMode.Create, FileAccess.Write);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                Aes alg = Aes.Create();
                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);
                cs = new CryptoStream(fsWrite, alg.CreateEncryptor(), CryptoStreamMode.Write);
                // Copies the input in 4096-byte chunks until Read returns 0. The last pass writes
                // zero bytes. Closing cs in finally writes the final padded block and also closes
                // the output file.
                int bufferSize = 0x1000;
                byte[] buffer = new byte[bufferSize];
                int bytesRead;
                do
                {
                    bytesRead = fsread.Read(buffer, 0, bufferSize);
                    cs.Write(buffer, 0, bytesRead);
                }
                while (bytesRead != 0);
            }
            finally
            {
                if (cs != null)
                {
                    cs.Close();
                }
                if (fsread != null)
                {
                    fsread.Close();
                }
            }
        }

        /// <summary>
        /// Returns the plaintext bytes from the stream that SetResourceToMS has already closed.
        /// ToArray still works on a closed MemoryStream.
        /// </summary>
        public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
        {
            byte[] clearData = null;
            MemoryStream ms = SetResourceToMS(cipherData, Key, IV);
            clearData = ms.ToArray();
            return clearData;
        }

        public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Aes alg = Aes.Create();
            alg.Key = Key;
            alg.IV = IV;
            // The decryptor runs in write mode, so plaintext builds up in ms. Close strips the
            // padding, and a wrong key or IV can throw there.
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            // The returned stream is closed, so only ToArray is usable on it and reads or seeks
            // are not.
            MemoryStream result = ms;
            return result;
        }

        /// <summary>
        /// Returns "" for null or empty input. Otherwise it undoes GetResource_New, including its
        /// separate-instance IV, and decodes the result as UTF-16. Text that is not valid Base64
        /// throws FormatException.
        /// </summary>
        public static string SetResource_New(string cipherText, string Password)
        {
            string clearText = string.Empty;
            if (cipherText == null || cipherText.Length == 0)
            {
                return clearText;
            }
            byte[] cipherData = System.Convert.FromBase64String(cipherText);

            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] key = pdb.GetBytes(32);

            PasswordDeriveBytes pdb1 = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] iv = pdb1.GetBytes(16);

            byte[] clearData = SetResource(cipherData, key, iv);
            clearText = Encoding.Unicode.GetString(clearData);
            return clearText;
        }

        public static byte[] SetResource(byte[] cipherData, string Password)
        {
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] clearData = SetResource(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
            return clearData;
        }

        public static void SetResource(string fileIn, string fileOut, string Password)
        {
            CryptoStream cs = null;
            FileStream fsread = null;
            try
            {
                fsread = new FileStream(fileIn, FileMode.Open, FileAccess.Read);
                var fsWrite = new FileStream(fileOut, FileMode.Create, FileAccess.Write);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                Aes alg = Aes.Create();
                alg.Key = pdb.GetBytes(32);
                alg.IV = pdb.GetBytes(16);
                cs = new CryptoStream(fsWrite, alg.CreateDecryptor(), CryptoStreamMode.Write);
                // Same chunked loop as the encrypting file overload, but the output holds the
                // decrypted plaintext.
                int bufferSize = 0x1000;
                byte[] buffer = new byte[bufferSize];
                int bytesRead;
                do
                {
                    bytesRead = fsread.Read(buffer, 0, bufferSize);
                    cs.Write(buffer, 0, bytesRead);
                }
                while (bytesRead != 0);
            }
            finally
            {
                if (cs != null)
                {
                    cs.Close();
                }
                if (fsread != null)
                {
                    fsread.Close();
                }
            }
        }

        /// <summary>
        /// Unwraps the password through SecureStringToString, so a null SecureString becomes an
        /// empty password.
        /// </summary>
        public static string GetResource(string clearText, SecureString Password, Encoding encoding)
        {
            string result = GetResource(clearText, IsLangResource.SecureStringToString(Password), encoding);
            return result;
        }

        public static string GetResource(string clearText, string Password, Encoding encoding)
        {
            if (clearText == null)
                clearText = string.Empty;

            byte[] crbyte = null;
            // Encoding has no == overload, so this is a reference check. Only the Encoding.UTF8
            // instance selects UTF-8, and any other encoding, including other UTF-8 objects, gives
            // UTF-16. SetResource(string, string, Encoding) makes the same check, so the same
            // object must be passed to both.
            if (encoding == Encoding.UTF8)
                crbyte = Encoding.UTF8.GetBytes(clearText);
            else
                crbyte = Encoding.Unicode.GetBytes(clearText);

            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
            byte[] cbyte = GetResource(crbyte, pdb.GetBytes(32), pdb.GetBytes(16));
            return Convert.ToBase64String(cbyte);
        }

        /// <summary>
        /// Returns null, not an empty SecureString, for null or empty text. The encoding argument
        /// does not change how the text is decoded. Base64 and decryption errors are rethrown to
        /// the caller.
        /// </summary>
        public static SecureString SetResourceEncoding(string text, string encoder, Encoding encoding)
        {
            SecureString clearText = null;
            if (text == null || text.Length == 0)
            {
                return clearText;
            }
            try
            {
                byte[] cipherData = System.Convert.FromBase64String(text);

                PasswordDeriveBytes pdb = new PasswordDeriveBytes(encoder, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                clearText = DecryptToSecureString(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
            }
            catch (System.Exception)
            {
                throw;
            }
            return clearText;
        }

        /// <summary>
        /// Returns "" for null or empty input. The key and IV come from one derived stream,
        /// matching GetResource(string, string, Encoding). Exceptions from Base64 decoding or
        /// decryption propagate to the caller.
        /// </summary>
        public static string SetResource(string cipherText, string Password, Encoding encoding)
        {
            string clearText = string.Empty;
            if (cipherText == null || cipherText.Length == 0)
            {
                return clearText;
            }
            try
            {
                byte[] cipherData = System.Convert.FromBase64String(cipherText);

                PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 });
                byte[] clearData = SetResource(cipherData, pdb.GetBytes(32), pdb.GetBytes(16));
                if (encoding == Encoding.UTF8)
                    clearText = Encoding.UTF8.GetString(clearData);
                else
                    clearText = Encoding.Unicode.GetString(clearData);
            }
            catch (System.Exception)
            {
                throw;
            }
            return clearText;
        }

        /// <summary>
        /// Copies the secret into a BSTR, builds a managed string from it, then zeroes and frees
        /// the BSTR in finally. It returns "" for null input or any failure during the copy.
        /// </summary>
        public static string SecureStringToString(SecureString ss)
        {
            if (ss == null)
                return string.Empty;

            string str;
            IntPtr bstr = IntPtr.Zero;
            try
            {
                str = string.Empty;
                bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss);
                str = System.Runtime.InteropServices.Marshal.PtrToStringBSTR(bstr);
            }
            catch
            {
                str = "";
            }
            finally
            {
                if (bstr != IntPtr.Zero)
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);
            }
            return str;
        }

        public static SecureString StringToSecureString(string s)
        {
            SecureString dest = new SecureString();
            // A null argument throws here, since ToCharArray is called on it.
            foreach (char c in s.ToCharArray())
            {
                dest.AppendChar(c);
            }
            return dest;
        }
    }
}
