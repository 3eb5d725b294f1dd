/*
 * Encrypts and decrypts byte arrays with AES and converts text between plain strings and
 * SecureString. Both directions pass data through a CryptoStream in write mode into a
 * MemoryStream, so the caller must give the same Key and IV to both sides. SetResource and
 * GetResourceString both decrypt through SetResourceToMS.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace QlmAspService
{
    public class IsLangResource
    {
        #region Constructor
        public IsLangResource()
        {

        }
        #endregion

        #region Methods - AES Methods
        // GetResource AES - input is clear byte array, output is encrypted with AES key
        public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
        {
            // encrypt the clear data
            MemoryStream ms = new MemoryStream();
            Aes alg = Aes.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing writes the final padded block, so ms holds the complete ciphertext only
            // after this call.
            cs.Close();
            return ms.ToArray();
        }
        // GetResourceString AES - input is encrypted byte array, output is decrypted secure string
        private static SecureString GetResourceString(byte[] cipherData, byte[] Key, byte[] IV)
        {
            // decrypt cipher data into secure string
            MemoryStream mss = SetResourceToMS(cipherData, Key, IV);
            SecureString ss = new SecureString();
            // The bytes are read as UTF-16, so "ab" must have been encrypted as its 4 UTF-16 bytes
            // to come back intact.
            char[] service = Encoding.Unicode.GetChars(mss.ToArray());
            foreach (char cca in service)
            {
                ss.AppendChar(cca);
            }
            return ss;
        }
        #endregion

        #region Methods - Resource Methods
        // SetResource AES - input is encrypted byte array decrypted with AES key
        public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
        {
            return SetResourceToMS(cipherData, Key, IV).ToArray();
        }

        // SetResourceToMS AES - input is encrypted byte array decrypted into a memory stream with AES key
        public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
        {
            // decrypt cipher data into memory stream
            MemoryStream msDec = new MemoryStream();
            Aes alg = Aes.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(msDec, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            // Padding is checked when the stream closes, so a wrong Key or IV, or damaged input,
            // throws CryptographicException here. Closing also closes msDec, so callers read it
            // with ToArray.
            cs.Close();
            return msDec;
        }

        public static string GetResource(string clearText, SecureString Password, Encoding encoding)
        {
            return Encryptor.Encrypt(clearText, SecureStringToString(Password), encoding);
        }
        #endregion

        #region Methods - String/SecureString Conversion
        public static string SecureStringToString(SecureString ss)
        {
            if (ss == null)
            {
                // A null SecureString gives an empty string, and so does any marshalling failure
                // caught below.
                return string.Empty;
            }
            string s = string.Empty;
            System.IntPtr bstr = System.IntPtr.Zero;
            try
            {
                bstr = Marshal.SecureStringToBSTR(ss);
                s = Marshal.PtrToStringUni(bstr);
            }
            catch
            {
                s = "";
            }
            finally
            {
                // The unmanaged BSTR is zeroed before it is freed, and the returned managed string
                // is a separate copy.
                if (bstr != System.IntPtr.Zero)
                    Marshal.ZeroFreeBSTR(bstr);
            }
            return s;
        }

        public static SecureString StringToSecureString(string s)
        {
            SecureString ss = new SecureString();
            // A null s throws NullReferenceException here, and an empty s gives an empty
            // SecureString.
            char[] service = s.ToCharArray();
            for (int i = 0; i < service.Length; i++)
            {
                ss.AppendChar(service[i]);
            }
            return ss;
        }
        #endregion
    }
}
