// Members of IsUtils.IsCrypt that the built files call (IsApp.CreateLicenseFile/ReadLicenseFile: a text
// encrypted under a password) and no copy of the class holds; written from their callers. The key and IV are
// derived from the password, the text goes through the class's own AES Encrypt/Decrypt, and the cipher text is
// carried as Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace IsUtils
{
    public partial class IsCrypt
    {
        private static readonly byte[] PasswordSalt = Encoding.UTF8.GetBytes(cTag + ".Salt");

        public static string Encrypt(string clearText, string password)
        {
            DeriveKey(password, out byte[] key, out byte[] iv);
            return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(clearText), key, iv));
        }

        public static string Decrypt(string cipherText, string password)
        {
            DeriveKey(password, out byte[] key, out byte[] iv);
            return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cipherText), key, iv));
        }

        private static void DeriveKey(string password, out byte[] key, out byte[] iv)
        {
            byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(password, PasswordSalt, 10000, HashAlgorithmName.SHA256, 48);
            key = bytes[..32];
            iv = bytes[32..];
        }
    }
}
