// Members of IsUtils.IsCrypt that the server files call (QlmApp.EncryptData and the REST service's decryption of
// the data it returns) and no copy of the class holds; written from their callers. The newer form of Encrypt:
// each call draws its own salt, so the same text under the same password encrypts differently; the salt travels in
// front of the cipher text, all carried as Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace IsUtils
{
    public partial class IsCrypt
    {
        private const int NewSaltSize = 16;

        public static string Encrypt_New(string clearText, string password)
        {
            byte[] salt = new byte[NewSaltSize];
            RandomNumberGenerator.Fill(salt);
            DeriveKeyNew(password, salt, out byte[] key, out byte[] iv);
            byte[] cipher = Encrypt(Encoding.UTF8.GetBytes(clearText), key, iv);
            byte[] all = new byte[salt.Length + cipher.Length];
            salt.CopyTo(all, 0);
            cipher.CopyTo(all, salt.Length);
            return Convert.ToBase64String(all);
        }

        public static string Decrypt_New(string cipherText, string password)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            DeriveKeyNew(password, all[..NewSaltSize], out byte[] key, out byte[] iv);
            return Encoding.UTF8.GetString(Decrypt(all[NewSaltSize..], key, iv));
        }

        private static void DeriveKeyNew(string password, byte[] salt, out byte[] key, out byte[] iv)
        {
            byte[] bytes = Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 48);
            key = bytes[..32];
            iv = bytes[32..];
        }
    }
}
