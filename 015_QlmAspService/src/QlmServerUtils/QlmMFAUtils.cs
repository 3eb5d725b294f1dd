/*
 * Provisions and checks time-based one-time passwords for an email address. SendCode looks up the
 * stored encrypted secret through GetEncryptedKey, or creates a new one with CreateKey and
 * protects it with EncryptKey. It then turns the plain secret into a base64 PNG QR code with
 * CreateQRCode. VerifyMicrosoftAuthCode reads and decrypts the same stored secret and checks a
 * six-digit code against it. The encryption key passed in must be the one used when the secret was
 * stored, because DecryptKey reverses EncryptKey with it.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using QRCoder;
using OtpNet;
using CalneLio.AuthTempCodeDsTableAdapters;

namespace QlmServerUtils
{
    public class QlmMFAUtils
    {
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string str = string.Empty;
            string issuer = Utils._DefaultTotpUserName;
            // The URI carries the issuer, the email and the secret, then a ResourceStrings message
            // fragment followed by the issuer a second time. The secret is inserted unchanged, so
            // SendCode passes the decrypted key here despite the parameter name.
            string text = string.Format("otpauth://totp/{0}:{1}?secret={2}{3}{0}", issuer, email, encryptedKey, ResourceStrings.GetMessage(13844));
            // Error correction level Q with 20 pixels per module. The PNG bytes are base64-encoded
            // so the image can be returned as a string.
            using (QRCodeGenerator qrcodeGenerator = new QRCodeGenerator())
            using (QRCodeData qrCodeData = qrcodeGenerator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
            using (QRCode qrCode = new QRCode(qrCodeData))
            using (Bitmap bitmap = qrCode.GetGraphic(20))
            using (MemoryStream memoryStream = new MemoryStream())
            {
                bitmap.Save(memoryStream, ImageFormat.Png);
                str = Convert.ToBase64String(memoryStream.ToArray());
            }
            return str;
        }

        public static string CreateKey(string email)
        {
            // The secret is 20 random bytes from OtpNet, Base32-encoded, followed by the email's
            // UTF-8 bytes encoded the same way. VerifyMicrosoftAuthCode later decodes this whole
            // string back into the TOTP key bytes.
            string str1 = QlmUtils.QlmEncoding.Base32StringUpload(KeyGeneration.GenerateRandomKey(20));
            string str2 = QlmUtils.QlmEncoding.Base32StringUpload(Encoding.UTF8.GetBytes(email));
            return string.Format("{0}{1}", str1, str2);
        }

        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            string encryptedKey = GetEncryptedKey(email, connectionString);
            string key = QlmMFAUtils.DecryptKey(encryptedKey, dataEncryptionString);
            // The Base32 secret is decoded to bytes, and codes are computed with 30-second steps,
            // SHA-1 and 6 digits.
            Totp totp = new Totp(Base32Encoding.ToBytes(key), 30, OtpHashMode.Sha1, 6);
            long timeStepMatched;
            // The RFC-recommended window also accepts the steps just before and after the current
            // one, so a code typed just after its step rolls over still passes.
            return totp.VerifyTotp(authCode, out timeStepMatched, VerificationWindow.RfcSpecifiedNetworkDelay);
        }
        
        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            key = string.Empty;
            encryptedKey = string.Empty;
            emailQRCode = null;
            // An existing stored secret is reused, so repeated calls give the same QR code while
            // that row exists.
            encryptedKey = GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(encryptedKey))
            {
                key = QlmMFAUtils.CreateKey(email);
                // Nothing is written to the table here; the new plain and encrypted keys go back
                // to the caller through the out parameters.
                encryptedKey = QlmMFAUtils.EncryptKey(key, dataEncryptionKey);
                if (string.IsNullOrEmpty(encryptedKey))
                {
                    // On this path emailQRCode stays null and key still holds the new unencrypted
                    // secret.
                    errorMessage = "A valid data encryption key is required to send QR code email";
                    return;
                }
            }
            else
            {
                key = QlmMFAUtils.DecryptKey(encryptedKey, dataEncryptionKey);
            }
            emailQRCode = QlmMFAUtils.CreateQRCode(key, email);
        }

        public static string EncryptKey(string key, string enncryptionKey)
        {
            // Round-trip check: if decrypting with the same key does not give back the input, null
            // is returned, which SendCode reports as a missing data encryption key.
            string encryptedKey = Utils.EncryptStringAsync(key, enncryptionKey);
            if (Utils.DecryptStringAsync(encryptedKey, enncryptionKey) != key)
            {
                return null;
            }
            else
            {
                return encryptedKey;
            }
        }

        public static string GetEncryptedKey(string email, string connectionString)
        {
            AuthTempCodesTableAdapter authTempCodesTA = new AuthTempCodesTableAdapter();
            if(!string.IsNullOrEmpty(connectionString))
            {
                authTempCodesTA.Connection.ConnectionString = connectionString;
            }
            EnumerableRowCollection<DataRow> drc = authTempCodesTA.GetEncryptedKeyByEmail(email).AsEnumerable();
            // Takes the first returned row whose Email column equals a fixed ResourceStrings
            // message. With no such row, or a DBNull key, the result is an empty string.
            DataRow dataRow = drc.FirstOrDefault(a => a.Field<string>("Email").Equals(ResourceStrings.GetMessage(12338)));
            string encryptedKey = string.Empty;
            if (dataRow != null)
                encryptedKey = Convert.ToString(dataRow["EncryptedKey"]);
            return encryptedKey;
        }

        public static string DecryptKey(string key, string encryptionKey)
        {
            return Utils.DecryptStringAsync(key, encryptionKey);
        }

        public static void DeleteAndResendQR(string email, string connectionString)
        {
            AuthTempCodesTableAdapter authTempCodesTA = new AuthTempCodesTableAdapter();
            if (!string.IsNullOrEmpty(connectionString))
            {
                authTempCodesTA.Connection.ConnectionString = connectionString;
            }
            EnumerableRowCollection<DataRow> existingAccountRow = authTempCodesTA.GetEncryptedKeyByEmail(email).AsEnumerable();
            // Entries for the email are deleted only when a row matching this ResourceStrings
            // message exists and GetEncryptedKey then returns empty. No QR code is built here.
            DataRow dataRow = existingAccountRow.FirstOrDefault(a => a.Field<string>("Email").Equals(ResourceStrings.GetMessage(12798)));
            if (dataRow != null)
            {
                var encryptedKey = QlmMFAUtils.GetEncryptedKey(email, connectionString);
                if (string.IsNullOrEmpty(encryptedKey))
                {
                    var result = authTempCodesTA.DeleteEntryByEmail(email);
                }
            }   
        }
    }
}
