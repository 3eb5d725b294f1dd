/*
 * Manages per-email time-based one-time password secrets kept encrypted behind the AuthTempCodes
 * table adapter. SendCode looks up the stored key with GetEncryptedKey. When none is found it
 * makes one with CreateKey and encrypts it with EncryptKey; otherwise it decrypts the stored one.
 * In both cases CreateQRCode renders the plain key as a Base64 PNG QR code.
 * VerifyMicrosoftAuthCode loads and decrypts the same stored key and checks a code against it.
 * Every lookup uses only the email's first row whose UserGroup is "Organization".
 */
using OtpNet;
using QlmCommonLib;
using QRCoder;
using CalneLio;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using Color = System.Drawing.Color;
using System.Linq;
using DataRowExtensions = System.Data.DataRowExtensions;
using System.Data;

namespace QlmServerUtils
{
    public class QlmMFAUtils
    {
        /// <summary>
        /// Builds the text from string-table pieces around the issuer (used twice), the email and
        /// the key. It renders that text as a QR code with error correction level Q at 20 pixels
        /// per module and returns the PNG bytes as Base64. SendCode passes the decrypted key here,
        /// so the image carries the secret itself.
        /// </summary>
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string issuer = StringTable.uza(51945);

            string message = $"{StringTable.uza(51907)}{issuer}{StringTable.uza(51927)}{email}{StringTable.uza(52559)}{encryptedKey}{StringTable.uza(51891)}{issuer}";

            using (QRCodeGenerator qrGenerator = new QRCodeGenerator())
            using (QRCodeData qrCodeData = qrGenerator.CreateQrCode(message, QRCodeGenerator.ECCLevel.Q))
            using (QRCode qrCode = new QRCode(qrCodeData))
            using (Bitmap qrCodeImage = qrCode.GetGraphic(20))

            using (var stream = new MemoryStream())
            {
                qrCodeImage.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        public static string CreateKey(string email)
        {
            string sharedSecret = Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
            string strippedEmail = Base32Encoding.ToString(Encoding.UTF8.GetBytes(email));
            return sharedSecret + strippedEmail;
        }

        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            bool isValidCode = false;
            long timeStepMatched = 0;
            string plainTextKey = DecryptKey(GetEncryptedKey(email, connectionString), dataEncryptionString);
            // Uses six-digit SHA-1 codes over 30-second steps with no time correction, so the
            // server clock alone defines the current step.
            Totp totp = new Totp(Base32Encoding.ToBytes(plainTextKey), 30, OtpHashMode.Sha1, 6, null);

            // The RFC-recommended window also accepts the step just before and just after the
            // current one, so a code typed near a step boundary or with slight clock skew passes.
            if (totp.VerifyTotp(authCode, out timeStepMatched, VerificationWindow.RfcSpecifiedNetworkDelay))
                isValidCode = true;

            return isValidCode;
        }

        /// <summary>
        /// Returns a key for the email's Organization row: either the stored one, decrypted, or a
        /// new one together with its encryption. Nothing is written to the database here; the new
        /// encrypted key comes back through encryptedKey, and on success emailQRCode holds the
        /// Base64 PNG.
        /// </summary>
        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            emailQRCode = null;
            encryptedKey = string.Empty;
            key = string.Empty;
            encryptedKey = GetEncryptedKey(email, connectionString);

            if (string.IsNullOrWhiteSpace(encryptedKey))
            {
                key = CreateKey(email);
                encryptedKey = QlmMFAUtils.EncryptKey(key, dataEncryptionKey);

                // EncryptKey returns null when decrypting its output does not give back the key,
                // and the method then stops with emailQRCode still null.
                if (string.IsNullOrWhiteSpace(encryptedKey))
                {
                    errorMessage = QlmMFAUtilsKeys.ai;
                    return;
                }

            }
            else
            {
                key = DecryptKey(encryptedKey, dataEncryptionKey);
            }

            emailQRCode = QlmMFAUtils.CreateQRCode(key, email);

        }

        /// <summary>
        /// Encrypts and immediately decrypts with the same key. It returns the ciphertext only if
        /// the round trip reproduces the input, and null otherwise.
        /// </summary>
        public static string EncryptKey(string key, string enncryptionKey)
        {
            string encryptedKey = SimpleEncrypt.EncryptString(key, enncryptionKey);
            string decryptedKey = SimpleEncrypt.DecryptString(encryptedKey, enncryptionKey);

            if (key != decryptedKey)
            {
                return null;
            }

            return encryptedKey;
        }
        /// <summary>
        /// Reads the rows for the email and takes the first whose UserGroup is "Organization",
        /// returning its Key column as text or an empty string when there is no such row. A blank
        /// connection string leaves the adapter's own connection in place.
        /// </summary>
        public static string GetEncryptedKey(string email, string connectionString)
        {
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter adapter = QlmDatabaseHelper.GetAuthTempCodesTableAdapter();

            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                QlmDatabaseHelper.SetAdapterConnection(QlmDatabaseHelper.GetAdapterConnection(adapter), connectionString);
            }

            EnumerableRowCollection<DataRow> keyEnumerable = DataTableExtensions.AsEnumerable(adapter.GetEmail(email));
            DataRow dataRow = keyEnumerable.FirstOrDefault(row => row.Field<string>("UserGroup") == "Organization");
            string key = string.Empty;

            if (dataRow != null)
            {
                key = dataRow["Key"].ToString();
            }

            return key;
        }
        public static string DecryptKey(string key, string encryptionKey)
        {
            return SimpleEncrypt.DecryptString(key, encryptionKey);
        }

        /// <summary>
        /// Calls DeleteEmail only when an Organization row exists but its stored key is blank.
        /// GetEncryptedKey repeats the same lookup on a fresh adapter, and this method sends
        /// nothing itself.
        /// </summary>
        public static void DeleteAndResendQR(string email, string connectionString)
        {
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter adapter = QlmDatabaseHelper.GetAuthTempCodesTableAdapter();

            if (!string.IsNullOrWhiteSpace(connectionString))
            {
                QlmDatabaseHelper.SetAdapterConnection(QlmDatabaseHelper.GetAdapterConnection(adapter), connectionString);
            }

            EnumerableRowCollection<DataRow> keyEnumerable = DataTableExtensions.AsEnumerable(adapter.GetEmail(email));
            DataRow dataRow = keyEnumerable.FirstOrDefault(row => row.Field<string>("UserGroup") == "Organization");

            if (dataRow != null)
            {
                if (string.IsNullOrWhiteSpace(GetEncryptedKey(email, connectionString)))
                {
                    adapter.DeleteEmail(email);
                }
            }

        }

    }
}
