/*
 * Encrypts and decrypts whole byte arrays in memory with AES, using the caller's key and IV, and
 * converts between string and SecureString. Both cipher methods write all input through a
 * CryptoStream and read the result from the MemoryStream behind it. Decrypt therefore needs the
 * same key and IV that Encrypt was given.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace IsUtils
{
    // #### Encryption #### //

    public class IsCrypt
    {
        private const string tmsFilename = "IsCrypt";

        public IsCrypt() {
        }

        /// <summary>
        /// Encrypt ClearData bytestream using AES to produce CipherData bytestream
        /// </summary>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV) {
            MemoryStream msEncrypt = new MemoryStream();
            using (Aes aes = Aes.Create()) {
            // Aes.Create defaults to CBC mode with PKCS7 padding. The key must be 16, 24 or 32
            // bytes and the IV 16 bytes, or the setter throws.
            aes.Key = Key;
            aes.IV = IV;
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
            csEncrypt.Write(clearData, 0, clearData.Length);
            // ToArray runs before the streams are disposed, so the padded last block must be
            // flushed first or it is missing from the result.
            csEncrypt.FlushFinalBlock();
            return msEncrypt.ToArray();
            }
            }
        }

        /// <summary>
        /// Decrypt CipherData bytestream to produce ClearData bytestream
        /// </summary>
        public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV) {
            byte[] decrypt = null;
            try {
            // Create a memory stream for the output.
            MemoryStream msDecrypt = new MemoryStream();
            // Create a new AES object.
            using (Aes aes = Aes.Create()) {
            aes.Key = Key;
            aes.IV = IV;
            // Create a CryptoStream using the memory stream and the AES key. 
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write)) {
            csDecrypt.Write(cipherData, 0, cipherData.Length);
            // A wrong key or IV, or damaged data, can fail the padding check here and throw
            // CryptographicException.
            csDecrypt.FlushFinalBlock();
            decrypt = msDecrypt.ToArray();
            }
            }
            }
            catch (Exception ex) {
                if (IsApp.m_evtLog != null) {
                    ErrorLogWriter.LogEvent(IsApp.m_evtLog, ex, 10, "Decrypt");
                }
                // The exception is logged only when that event log is set, and in both cases it is
                // passed on to the caller.
                throw ex;
            }
            return decrypt;
        }

        public static string SecureStringToString(System.Security.SecureString ss) {
            string sOut = string.Empty;
            IntPtr bstr = IntPtr.Zero;
            try {
                bstr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss);
                sOut = System.Runtime.InteropServices.Marshal.PtrToStringUni(bstr);
            }
            catch (Exception ex) {
                // Any failure, such as a null argument, returns an empty string.
                sOut = "";
            }
            finally {
                if (bstr != IntPtr.Zero) {
                    // ZeroFreeBSTR wipes the unmanaged copy of the text before freeing it.
                    System.Runtime.InteropServices.Marshal.ZeroFreeBSTR(bstr);
                }
            }
            return sOut;
        }

        public static System.Security.SecureString StringToSecureString(string s) {
            char[] a = s.ToCharArray();
            System.Security.SecureString ss = new System.Security.SecureString();
            for (int i = 0; i < a.Length; i++) {
                // Unlike the LicenseUtils version, the result is left writable, and a null s
                // throws.
                ss.AppendChar(a[i]);
            }
            return ss;
        }

    }
}
