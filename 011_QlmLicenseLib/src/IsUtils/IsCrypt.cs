using System;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace IsUtils
{
    // #### Encryption #### //

    public class IsCrypt
    {
        /// <summary>
        /// Name used only to identify this class; nothing shown here reads it.
        /// </summary>
        private const string tmsFilename = "IsCrypt";

        public IsCrypt() {
        }

        /// <summary>
        /// Encrypt ClearData bytestream using AES to produce CipherData bytestream
        /// </summary>
        public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV) {
            // The caller supplies the key and IV; their lengths must be ones AES accepts, or
            // setting them throws.
            MemoryStream msEncrypt = new MemoryStream();
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, aes.CreateEncryptor(), CryptoStreamMode.Write);
            csEncrypt.Write(clearData, 0, clearData.Length);
            // Flushing the final block writes the last padded block; without it, ToArray would
            // miss the tail of the cipher text.
            csEncrypt.FlushFinalBlock();
            return msEncrypt.ToArray();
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
            Aes aes = Aes.Create();
            aes.Key = Key;
            aes.IV = IV;
            // Create a CryptoStream using the memory stream and the AES key. 
            CryptoStream csDecrypt = new CryptoStream(msDecrypt, aes.CreateDecryptor(), CryptoStreamMode.Write);
            // A wrong key, IV or corrupted input makes this or FlushFinalBlock throw on bad
            // padding.
            csDecrypt.Write(cipherData, 0, cipherData.Length);
            csDecrypt.FlushFinalBlock();
            decrypt = msDecrypt.ToArray();
            }
            catch (Exception ex) {
                if (IsApp.m_evtLog != null) {
                    ErrorLogWriter.LogEvent(IsApp.m_evtLog, ex, 10, "Decrypt");
                }
                // The error is logged only when an event log exists and is always rethrown, so
                // this method never returns null.
                throw ex;
            }
            return decrypt;
        }

        public static string SecureStringToString(System.Security.SecureString ss) {
            string sOut = string.Empty;
            try {
                // Any failure, including a null argument, yields an empty string instead of an
                // exception.
                sOut = System.Runtime.InteropServices.Marshal.PtrToStringUni(System.Runtime.InteropServices.Marshal.SecureStringToBSTR(ss));
            }
            catch (Exception ex) {
                sOut = "";
            }
            return sOut;
        }

        /// <summary>
        /// The result stays writable, unlike LicenseUtils.StringToSecureString, which makes it
        /// read-only.
        /// </summary>
        public static System.Security.SecureString StringToSecureString(string s) {
            char[] a = s.ToCharArray();
            System.Security.SecureString ss = new System.Security.SecureString();
            for (int i = 0; i < a.Length; i++) {
                ss.AppendChar(a[i]);
            }
            return ss;
        }

    }
}
