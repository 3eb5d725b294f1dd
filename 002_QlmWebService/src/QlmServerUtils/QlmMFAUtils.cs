/*
 * Sets up and checks time-based one-time-password (TOTP) sign-in codes for an email address.
 * SendCode reuses the encrypted secret already stored for the email, read through GetEncryptedKey,
 * or makes a new one with CreateKey and EncryptKey, then renders the plain secret as a QR code an
 * authenticator app can scan. VerifyMicrosoftAuthCode reads the same stored secret, decrypts it
 * with DecryptKey and checks a code against it. Both reads depend on the email's row with
 * application code LIKEYS; nothing in this class writes that row, and DeleteAndResendQR can only
 * remove it.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Data.SqlClient;
using QRCoder;
using System.Drawing;
using System.IO;

namespace QlmServerUtils
{
    public class QlmMFAUtils
    {
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string issuer = "valbeFen License Manager";
            string imgBase64 = string.Empty;
            // The otpauth URI uses the key-URI layout read by authenticator apps: an issuer:email
            // label, the secret as given, and the issuer again as a parameter. ECC level Q lets
            // roughly a quarter of the symbol be damaged and still scan, and GetGraphic(20) draws
            // each module 20 pixels wide.
            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            using (QRCodeData qrCodeData = qrGenerator.CreateQrCode($"otpauth://totp/{issuer}:{email}?secret={encryptedKey}&issuer={issuer}", QRCodeGenerator.ECCLevel.Q))
            using (QRCode qrCode = new QRCode(qrCodeData))
            using (Bitmap qrCodeAsBitmap = qrCode.GetGraphic(20))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                qrCodeAsBitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                byte[] base64array = memoryStream.ToArray();
                imgBase64 = Convert.ToBase64String(base64array);
            }
            return imgBase64;
        }

        public static string CreateKey(string email)
        {
            var passwordBytes = OtpNet.KeyGeneration.GenerateRandomKey(20);
            var key = OtpNet.Base32Encoding.ToString(passwordBytes);
            // 20 random bytes are 160 bits, which Base32 writes as exactly 32 characters; the
            // Base32 form of the email's UTF-8 bytes is appended, and the whole string becomes the
            // TOTP secret once VerifyMicrosoftAuthCode decodes it with Base32Encoding.ToBytes.
            var hash = OtpNet.Base32Encoding.ToString(Encoding.UTF8.GetBytes(email));
            return string.Concat(key, hash);
        }

        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            bool success = false;
            // An email with no LIKEYS row, or an empty key in it, fails at once without building a
            // Totp.
            string encryptedKey = GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(encryptedKey))
                return false;
            var otp = new OtpNet.Totp(OtpNet.Base32Encoding.ToBytes(DecryptKey(encryptedKey, dataEncryptionString)));
            long matchedStep;
            // The RFC-recommended window also accepts the step just before and just after the
            // current one, allowing for a code typed near a step boundary or slight clock drift.
            if (otp.VerifyTotp(authCode, out matchedStep, OtpNet.VerificationWindow.RfcSpecifiedNetworkDelay))
                success = true;

            return success;
        }

        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            emailQRCode = null;
            encryptedKey = string.Empty;
            key = string.Empty;
            encryptedKey = GetEncryptedKey(email, connectionString);

            if (string.IsNullOrEmpty(encryptedKey))
            {
                // A new key is only handed back through key and encryptedKey; this method does not
                // store it, so until a row is saved each call makes a fresh secret for the same
                // email.
                key = CreateKey(email);

                encryptedKey = EncryptKey(key, dataEncryptionKey);
                if (string.IsNullOrWhiteSpace(encryptedKey))
                {
                    errorMessage = "There was an error creating your QR code. Please contact your technical support team.";
                    return;
                }
            }
            else
            {
                key = DecryptKey(encryptedKey, dataEncryptionKey);
            }
            emailQRCode = CreateQRCode(key, email);
        }

        public static string EncryptKey(string key, string enncryptionKey)
        {
            // The result is decrypted again straight away and compared with the input, so a value
            // that cannot be read back is never returned; the caller gets null instead.
            string encrypted=IsUtils.IsCrypt.Encrypt(key, enncryptionKey);
            string decrypted = IsUtils.IsCrypt.Decrypt(encrypted, enncryptionKey);
            if(key!=decrypted)
                return null;
            return encrypted;
        }

        public static string GetEncryptedKey(string email, string connectionString)
        {
            var temptableadapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                temptableadapter.Connection.ConnectionString = connectionString;
            }
            // Only the first row for the email with APPLICATIONCODE LIKEYS is used; the connection
            // string replaces the adapter's own only when it is not blank.
            DataRow dr = temptableadapter.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("APPLICATIONCODE") == "LIKEYS");

            string activationKey = string.Empty;
            if (dr != null)
            {
                // Convert.ToString turns a DBNull column into an empty string, so a row without a
                // key reads the same as no row.
                activationKey = Convert.ToString(dr["ACTIVATIONKEY"]);
            }
            return activationKey;
        }

        public static string DecryptKey(string key, string encryptionKey)
        {
            return IsUtils.IsCrypt.Decrypt(key, encryptionKey);
        }

        public static void DeleteAndResendQR(string email, string connectionString)
        {
            var temptableadapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                temptableadapter.Connection.ConnectionString = connectionString;
            }
            DataRow dr = temptableadapter.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("APPLICATIONCODE") == "LIKEYS");
            if (dr != null)
            {
                // The row is deleted only when it exists but GetEncryptedKey, running the same
                // query, reads an empty key from it; a row that holds a key is left in place.
                if (string.IsNullOrWhiteSpace(GetEncryptedKey(email, connectionString)))
                {
                    temptableadapter.DeleteActivationKey(email);
                }
            }
        }
    }
}
