/*
 * AES encrypts and decrypts byte arrays with a caller-supplied key and IV, and converts between
 * SecureString and string. GetResource(byte[]) encrypts, and SetResourceToMS decrypts into a
 * MemoryStream that SetResource and SetResourceToSecureString turn into bytes or a SecureString.
 * The string overload of GetResource unwraps its SecureString password and passes it to another
 * GetResource overload that takes a plain string.
 */
using System;
using System.Security;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace QlmLicenseLib
{
    public partial class IsLangResource
    {
        public IsLangResource() { }
        /// <summary>
        /// Aes.Create defaults to CBC with PKCS7 padding, so Key must be 16, 24 or 32 bytes and IV
        /// 16 bytes or the setters throw. Closing the CryptoStream writes the final padded block,
        /// so 20 input bytes give 32 output bytes, and 16 also give 32.
        /// </summary>
        public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
        {
            MemoryStream msRet = new MemoryStream();
            Aes cAlg = Aes.Create();
            cAlg.Key = Key;
            cAlg.IV = IV;
            CryptoStream sh = new CryptoStream(msRet, cAlg.CreateEncryptor(), CryptoStreamMode.Write);
            sh.Write(clearData, 0, clearData.Length);
            sh.Close();

            byte[] encryptedData = msRet.ToArray();

            return encryptedData;
        }
        /// <summary>
        /// The decrypted bytes are decoded as UTF-8 and added to the SecureString one character at
        /// a time.
        /// </summary>
        static SecureString SetResourceToSecureString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = SetResourceToMS(cipherData, Key, IV);
            byte[] buf = ms.ToArray();

            SecureString ret = new SecureString();
            char[] carr = Encoding.UTF8.GetChars(buf);
            for (int i = 0; i < carr.Length; i++)
                ret.AppendChar(carr[i]);
            return ret;
        }
        public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream ms = SetResourceToMS(cipherData, Key, IV);
            byte[] buf = ms.ToArray();
            return buf;
        }
        /// <summary>
        /// Close flushes the last block and removes the padding, and a wrong key, wrong IV or
        /// damaged data usually throws CryptographicException there. Close also closes msDecrypt,
        /// so callers can only read the returned stream through ToArray or GetBuffer.
        /// </summary>
        public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
        {
            MemoryStream msDecrypt = new MemoryStream();
            Aes cAlg = Aes.Create();
            cAlg.Key = Key;
            cAlg.IV = IV;
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, cAlg.CreateDecryptor(), CryptoStreamMode.Write);
            csDecrypt.Write(cipherData, 0, cipherData.Length);
            csDecrypt.Close();

            return msDecrypt;
        }
        public static string GetResource(string clearText, System.Security.SecureString Password, System.Text.Encoding encoding)
        {
            var retString = IsLangResource.GetResource(clearText, SecureStringToString(Password), encoding);
            return retString;
        }
        /// <summary>
        /// Convert System.Security.SecureString to System.String.
        /// </summary>
        public static string SecureStringToString(SecureString ss)
        {
            // Returns empty for a null input, and also for any exception thrown during the
            // conversion.
            if (null == ss)
            {
                return String.Empty;
            }

            String retVal = String.Empty;
            try
            {
                // NetworkCredential's Password getter turns the SecureString contents into a
                // managed string.
                retVal = (new System.Net.NetworkCredential(string.Empty, ss).Password);
            }
            catch
            {
                retVal = string.Empty;
            }
            return retVal;
        }
        /// <summary>
        /// Convert System.String to System.Security.SecureString by appending each character.
        /// </summary>
        public static SecureString StringToSecureString(string s)
        {
            // A null s throws NullReferenceException, and the returned SecureString is not made
            // read-only.
            char[] chars = s.ToCharArray();
            SecureString sstr = new SecureString();
            for (int i = 0; i < chars.Length; i++)
                sstr.AppendChar(chars[i]);

            return sstr;
        }
    }
}
