/*
 * Sets up and checks time-based one-time-password sign-in for an email address. A secret made of
 * random bytes plus the email is encrypted with IsCrypt and later read back from the AuthTempCodes
 * row for that email whose Product is "WAM_MS". SendCode reuses a stored secret or makes and
 * encrypts a new one, then renders the plain secret as a QR code. VerifyMicrosoftAuthCode decrypts
 * the stored secret and tests a code against it, so both calls need matching connection and
 * encryption strings.
 */
using OtpNet;
using CalneLio;
using System;
using System.Data;
using System.IO;
using System.Linq;
using IsUtils;
using QRCoder;
using System.Drawing.Imaging;
using System.Text;

namespace QlmServerUtils
{
    public class QlmMFAUtils
    {
        /// <summary>
        /// Puts the parameter in as the secret of an otpauth URI labelled with the email and
        /// returns the QR image as a base64 PNG. SendCode passes the plain Base32 secret here, not
        /// the encrypted one.
        /// </summary>
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string issuer = "QLMMfa";
            string content = $"otpauth://totp/{issuer}:{email}?secret={encryptedKey}&issuer={issuer}";
            using System.Drawing.Bitmap bitmap = new QRCode(new QRCodeGenerator().CreateQrCode(content, QRCodeGenerator.ECCLevel.Q)).GetGraphic(20);
            using MemoryStream ms = new();
	    bitmap.Save(ms, ImageFormat.Png);
            return Convert.ToBase64String(ms.ToArray());
        }
        public static string CreateKey(string email)
        {
            // 20 bytes are 160 bits, which Base32 writes as exactly 32 characters, so the random
            // part has a fixed length ahead of the email's Base32 form.
            byte[] bytes = KeyGeneration.GenerateRandomKey(20);
            string token = Base32Encoding.ToString(bytes);
            string key = Base32Encoding.ToString(System.Text.Encoding.UTF8.GetBytes(email));
            string encryptedKey = token + key;
            return encryptedKey;
        }
        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            bool result = false;

            string key = GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(key))
            {
                return result;
            }
            // Decrypting gives back the Base32 text built by CreateKey, which is decoded to raw
            // bytes for the TOTP check.
            Totp totp = new(secretKey: Base32Encoding.ToBytes(DecryptKey(key, dataEncryptionString)));
            // The RFC-recommended window also accepts the steps just before and after the current
            // one, so a code typed just after the step changes still passes.
            bool success = totp.VerifyTotp(authCode, out _, VerificationWindow.RfcSpecifiedNetworkDelay);

            if (success)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// On success, key holds the plain secret, encryptedKey its encrypted form and emailQRCode
        /// the base64 PNG. When encryption fails, emailQRCode stays null, so callers check
        /// errorMessage first.
        /// </summary>
        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            emailQRCode = null!;
            encryptedKey = string.Empty;
            key = string.Empty;
            encryptedKey = GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(encryptedKey))
            {
                key = CreateKey(email);
                encryptedKey = EncryptKey(key, dataEncryptionKey);
                if (string.IsNullOrEmpty(encryptedKey))
                {
                    errorMessage = "Unable to encrypt key";
                    return;
                }
            }
            else
            {
                key = DecryptKey(encryptedKey, dataEncryptionKey);
            }
            emailQRCode = CreateQRCode(key, email);
        }

        /// <summary>
        /// Decrypts the result at once and returns null when the round trip does not give back the
        /// input, which SendCode reports as an error.
        /// </summary>
        public static string EncryptKey(string key, string enncryptionKey)
        {
            string encryptedKey = IsCrypt.Encrypt(key, enncryptionKey);
            string dencryptedKey = IsCrypt.Decrypt(encryptedKey, enncryptionKey);
            if (key != dencryptedKey)
            {
                // we were unable to encrypt and decrypt correctly
                return null!;
            }
            return encryptedKey;
        }

        public static string GetEncryptedKey(string email, string connectionString)
        {
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter authTempCodesTableAdapter = new();
            if (!string.IsNullOrEmpty(connectionString))
            {
                authTempCodesTableAdapter.Connection!.ConnectionString = connectionString;
            }
            // Rows are fetched by email and the first one with Product "WAM_MS" is used. If there
            // is no such row the result is an empty string, which callers treat as no stored
            // secret.
            DataRow? row = authTempCodesTableAdapter.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("Product") == "WAM_MS");
            string encryptedKey = string.Empty;
            if (row != null)
            {
                encryptedKey = row["ActivationKey"].ToString()!;
            }
            return encryptedKey;
        }

        public static string DecryptKey(string key, string encryptionKey)
        {
            return IsCrypt.Decrypt(key, encryptionKey);
        }

        /// <summary>
        /// Calls DeleteActivationKey for the email only when one of its rows has ActiveUser
        /// "unlimited" and GetEncryptedKey finds no "WAM_MS" secret.
        /// </summary>
        public static void DeleteAndResendQR(string email, string connectionString)
        {
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter authTempCodesTableAdapter = new();
            if (!string.IsNullOrEmpty(connectionString))
            {
                authTempCodesTableAdapter.Connection!.ConnectionString = connectionString;
            }

            DataRow? row = authTempCodesTableAdapter.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("ActiveUser") == "unlimited");
            if (row != null)
            {
                if (string.IsNullOrEmpty(GetEncryptedKey(email, connectionString)))
                {
                    // delete and resend QR
                    authTempCodesTableAdapter.DeleteActivationKey(email);
                }
            }
        }
    }
}
