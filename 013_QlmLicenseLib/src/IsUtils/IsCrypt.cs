/*
 * Wraps AES encryption and decryption of byte arrays under a caller-supplied key and IV, done by
 * streaming through a CryptoStream into memory. It also copies text into and out of SecureString.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

namespace IsUtils;

public class IsCrypt
{
  const string m_module = "IsCrypt";

  public IsCrypt() { }

  /// <summary>
  /// Aes.Create defaults to CBC mode with PKCS7 padding, so the output length rounds up to a whole
  /// 16-byte block.
  /// </summary>
  public static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
  {
    MemoryStream ms = new MemoryStream();

    using Aes alg = Aes.Create();

    alg.Key = Key;
    alg.IV = IV;

    using CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);

    cs.Write(clearData, 0, clearData.Length);

    // Closing flushes the final padded block into the memory stream; reading the array before this
    // would drop it.
    cs.Close();

    return ms.ToArray();
  }

  /// <summary>
  /// A wrong key or IV usually surfaces as a padding error at Close. It is logged when an event log
  /// exists and then rethrown to the caller.
  /// </summary>
  public static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
  {
    byte[] decryptedData = null;

    try
    {
      MemoryStream ms = new MemoryStream();

      Aes alg = Aes.Create();

      alg.Key = Key;
      alg.IV = IV;

      CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);

      cs.Write(cipherData, 0, cipherData.Length);

      cs.Close();

      decryptedData = ms.ToArray();
    }
    catch (Exception ex)
    {
      if (IsApp.m_evtLog != null)
        IsApp.m_evtLog.Error(ex, EventIdGroup.Crypt, m_module);
      throw;
    }

    return decryptedData;
  }

  public static string SecureStringToString(SecureString ss)
  {
    string str = string.Empty;
    IntPtr bstr = IntPtr.Zero;

    try
    {
      // The BSTR from SecureStringToBSTR is zeroed and freed below; any failure returns an empty string
      // rather than throwing.
      bstr = Marshal.SecureStringToBSTR(ss);
      str = Marshal.PtrToStringBSTR(bstr);
    }
    catch
    {
      str = "";
    }
    finally
    {
      if (bstr != IntPtr.Zero)
        Marshal.ZeroFreeBSTR(bstr);
    }

    return str;
  }

  /// <summary>
  /// Throws when s is null; the returned SecureString is left writable.
  /// </summary>
  public static SecureString StringToSecureString(string s)
  {
    char[] stringChars = s.ToCharArray();
    SecureString ss = new SecureString();

    for (int i = 0; i < stringChars.Length; i++)
    {
      char c = stringChars[i];
      // append the char to the secure string
      ss.AppendChar(c);
    }

    return ss;
  }
}
