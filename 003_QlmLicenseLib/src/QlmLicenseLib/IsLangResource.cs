using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Security;

namespace QlmLicenseLib
{
   /// <summary>
   /// Static AES helpers using the default Aes settings (CBC with PKCS7 padding). They also convert
   /// between plain strings and SecureString.
   /// </summary>
   public class IsLangResource
   {
      public IsLangResource()
      {
      }

      /// <summary>
      /// Get cleared byte[] data from encrypted byte array.
      /// </summary>
      /// <param name="clearData">clearData = byte[] data to decrypt.</param>
      /// <param name="Key">Key = AES key.</param>
      /// <param name="IV">IV = AES initialization vector.</param>
      /// <returns></returns>
      public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
      {
         MemoryStream msEncrypt;
         byte[] encDat;
         Aes aesAlg = null;
         CryptoStream csEncrypt = null;
         msEncrypt = new MemoryStream();

         aesAlg = Aes.Create();
         // The Key must be 16, 24 or 32 bytes and the IV 16 bytes, or the setters throw.
         aesAlg.Key = Key;
         aesAlg.IV = IV;
         // This uses a decryptor, so clearData must be AES ciphertext whose length is a multiple
         // of 16.
         csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateDecryptor(), CryptoStreamMode.Write);
         csEncrypt.Write(clearData, 0, clearData.Length);
         // Close flushes the final block and removes padding. Bad padding or a wrong key throws
         // here, and without Close the last block would be missing.
         csEncrypt.Close();

         // Return the MemoryStream as an array of bytes
         encDat = msEncrypt.ToArray();
         return encDat;
      }

      /// <summary>
      /// Get secure string produced from the data of the resource stream.
      /// </summary>
      /// <param name="cipherData">cipherData = byte array of data.</param>
      /// <param name="Key">Key = AES key.</param>
      /// <param name="IV">IV = AES initialization vector.</param>
      /// <returns></returns>
      private static SecureString GetSecureResource(byte[] cipherData, byte[] Key, byte[] IV)
      {
         MemoryStream msPlainText;
         SecureString x = null;
         byte[] encDat;
         char[] pwData;
         char pwChar;
         int i;

         msPlainText = SetResourceToMS(cipherData, Key, IV);
         x = new SecureString();
         encDat = msPlainText.ToArray();
         pwData = Encoding.UTF8.GetChars(encDat);
         i = 0;
         while (i < pwData.Length)
         {
            pwChar = pwData[i];
            x.AppendChar(pwChar);
            i++;
         }
         return x;
      }

      /// <summary>
      /// Get encrypted data byte array from cleared data.
      /// </summary>
      /// <param name="cipherData">cipherData = byte array of data to encrypt.</param>
      /// <param name="Key">Key = AES key.</param>
      /// <param name="IV">IV = AES initialization vector.</param>
      /// <returns></returns>
      public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
      {
         byte[] encDat, encIL;
         encDat = null;
         MemoryStream msEncrypt;
          
      msEncrypt = SetResourceToMS(cipherData,Key,IV);
         // Return the MemoryStream as an array of bytes
         encDat = msEncrypt.ToArray();

         encIL = encDat;
         return encIL;
      }

      /// <summary>
      /// Alternate way to create a byte array of data, but in a MemoryStream.
      /// </summary>
      /// <param name="cipherData"></param>
      /// <param name="Key"></param>
      /// <param name="IV"></param>
      /// <returns></returns>
      public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
      {
         MemoryStream msEncrypt;
         MemoryStream result;
         Aes aesAlg = null;
         CryptoStream csEncrypt = null;
         msEncrypt = new MemoryStream();

         /* create byte array of data in a MemoryStream */
         aesAlg = Aes.Create();
         aesAlg.Key = Key;
         aesAlg.IV = IV;
         // With PKCS7 the output is always longer than the input and rounded up to 16. For
         // example, 20 bytes become 32 and 32 bytes become 48.
         csEncrypt = new CryptoStream(msEncrypt, aesAlg.CreateEncryptor(), CryptoStreamMode.Write);
         csEncrypt.Write(cipherData, 0, cipherData.Length);
         // Closing the CryptoStream also closes msEncrypt. The returned stream still allows
         // ToArray, but reading, seeking or Position throw.
         csEncrypt.Close();
         result = msEncrypt;
         return result;

      }

      /// <summary>
      ///  Get cleared string from clear encrypted string. 
      /// </summary>
      /// <param name="clearText">Encrypted string to be cleared.</param>
      /// <param name="Password">Key = SecureString key used to clear the Encrypted string</param>
      /// <param name="encoding">encoding = System Encoding method used for clearing text, example Encoding.Unicode </param>
      /// <returns></returns>
      public static String GetResource(string clearText, SecureString Password, System.Text.Encoding encoding)
      {
         // The password is exposed as a plain managed string for this call and stays in memory
         // until collected.
         string s = QlmLicenseLib.QlmLicenseLibPaid.cafa(clearText,QlmLicenseLibPaid.SecureStringToString(Password),encoding);
         return s;
      }

      /// <summary>
      /// Convert SecureString to native string. 
      /// </summary>
      /// <param name="ss"></param>
      /// <returns></returns>
      public static String SecureStringToString(SecureString ss)
      {
         string str;
         // A null SecureString yields an empty string rather than an exception.
         if (ss == null)
            str = String.Empty;
         else
         {
            str = String.Empty;
            IntPtr value = IntPtr.Zero;
            try
            {
               // The unmanaged copy is zeroed and freed in finally. A disposed SecureString
               // throws, which the catch turns into an empty string.
               value = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(ss);
               str = System.Runtime.InteropServices.Marshal.PtrToStringUni(value);
            }
            catch
            {
               str = "";
            }
            finally
            {
               if (value != IntPtr.Zero)
                  System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(value);
            }
         }
      return str;
      }

      /// <summary>
      /// Convert native string to SecureString.
      /// </summary>
      /// <param name="s"></param>
      /// <returns></returns>
      public static SecureString StringToSecureString(string s)
      {
         // The caller owns the returned SecureString and should dispose it.
         SecureString x = null;
         // A null s throws NullReferenceException, and an empty s gives an empty SecureString.
         char[] cs = s.ToCharArray();
         x = new SecureString();
         int i;
         i = 0;
         while (i < cs.Length)
         {
            x.AppendChar(cs[i]);
            i++;
         }
      return x;
      }

   }  // public class IsLangResource
}
