/*
 * Wraps AES with a caller-supplied key and IV: the byte-array GetResource encrypts, while
 * SetResource and SetResourceToMS decrypt into a MemoryStream. DecryptToSecureString reads those
 * decrypted bytes as UTF-16 text into a SecureString. The other methods convert between string and
 * SecureString, and the string overload of GetResource turns its password into a string before
 * passing it to Holder100.afcr.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace QlmLicenseLib;

public class IsLangResource
{
    public IsLangResource() { }
    /// <summary>
    /// Key must be 16, 24 or 32 bytes and IV 16 bytes, or the Aes setters throw; with the
    /// Aes.Create defaults (CBC, PKCS7 padding), a 5-byte input yields one 16-byte block.
    /// </summary>
    public static byte[] GetResource(byte[] clearData, byte[] Key, byte[] IV)
    {
        MemoryStream ms = null;
        Aes alg = null;
        CryptoStream cs = null;
        byte[] enc = null;
        byte[] dec = null;
        ms = new MemoryStream();
        alg = Aes.Create();
        alg.Key = Key;
        alg.IV = IV;
        cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
        cs.Write(clearData, 0, clearData.Length);
        // Closing flushes the final padded block into ms, so ToArray must come after it or the
        // last block is missing.
        cs.Close();
        enc = ms.ToArray();
        dec = enc;
        return dec;
    }

    private static SecureString DecryptToSecureString(byte[] cipherData, byte[] key, byte[] iv)
    {
        var ms = SetResourceToMS(cipherData, key, iv);
        var secure = new SecureString();
        var chars = new char[] { };
        int i = 0;
        // Encoding.Unicode takes two bytes per char, so the decrypted plaintext must be UTF-16LE
        // text.
        chars = Encoding.Unicode.GetChars(ms.ToArray());
        for (i = 0; i < chars.Length; ++i)
        {
            char c = chars[i];
            secure.AppendChar(c);
        }
        return secure;
    }

    public static byte[] SetResource(byte[] cipherData, byte[] Key, byte[] IV)
    {
        byte[] dec = null;
        MemoryStream ms = null;
        byte[] enc = null;
        ms = SetResourceToMS(cipherData, Key, IV);
        enc = ms.ToArray();
        dec = enc;
        return dec;
    }

    public static MemoryStream SetResourceToMS(byte[] cipherData, byte[] Key, byte[] IV)
    {
        var ms = new MemoryStream();
        var alg = Aes.Create();
        alg.Key = Key;
        alg.IV = IV;
        // A wrong key, wrong IV or bad padding throws a CryptographicException when the final
        // block is flushed.
        using (var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
        {
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
        }
        // The CryptoStream has closed ms by now, but ToArray still works on a closed MemoryStream,
        // which is all callers do.
        return ms;
    }

    public static string GetResource(string clearText, SecureString Password, Encoding encoding)
    {
        string result = Holder100.afcr(clearText, SecureStringToString(Password), encoding);
        return result;
    }

    public static string SecureStringToString(SecureString ss)
    {
        // Null input and any marshalling failure both give an empty string, and finally zeroes and
        // frees the BSTR either way.
        if (ss == null)
        {
            return string.Empty;
        }
        var s = "";
        IntPtr ptr = IntPtr.Zero;
        s = string.Empty;
        try
        {
            ptr = Marshal.SecureStringToBSTR(ss);
            s = Marshal.PtrToStringBSTR(ptr);
        }
        catch
        {
            s = "";
        }
        finally
        {
            if (ptr != IntPtr.Zero)
                Marshal.ZeroFreeBSTR(ptr);
        }
        string result = s;
        return result;
    }

    public static SecureString StringToSecureString(string s)
    {
        var ss = new SecureString();
        char[] chars = new char[] { };
        char c = Char.MinValue;
        int i = 0;
        // Unlike SecureStringToString, a null s is not mapped to empty and throws here.
        chars = s.ToCharArray();
        for (i = 0; i < chars.Length; i++)
        {
            c = chars[i];
            ss.AppendChar(c);
        }
        SecureString result = ss;
        return result;
    }
}
