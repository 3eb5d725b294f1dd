using System;
using System.IO;
using System.Data;
using System.Linq;
using System.Text;
using System.Drawing;
using OtpNet;
using QRCoder;
using CalneLio;
using CalneLio.AuthTempCodeDsTableAdapters;

namespace QlmServerUtils
{
    /// <summary>
    /// Static helpers for authenticator-app sign-in: each e-mail account holds one stored key, kept
    /// encrypted in the code table under the type "authenticator".
    /// </summary>
    public class QlmMFAUtils
    {
        /// <summary>
        /// Creates a QR code image using the provided Authenticator Token.
        /// Returns a base 64 string containing the image that can be used to embed in an html IMG tag or save in a file
        /// </summary>
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string issuer = "QLM";

            string account = email;
            // The key goes into the otpauth URI without escaping, so the account and secret must
            // not contain characters that break a URI.
            string fullKey = $"otpauth://totp/{issuer}:{account}?secret={encryptedKey}&issuer={issuer}";

            QRCodeGenerator qrGenerator = new QRCodeGenerator();
            // ECC level Q lets the image still scan with roughly a quarter of it damaged, at the
            // cost of a denser code.
            QRCodeData qrCodeData = qrGenerator.CreateQrCode(fullKey, QRCodeGenerator.ECCLevel.Q);
            QRCode qrCode = new QRCode(qrCodeData);
            // 20 pixels per module makes a large PNG, so the base 64 string can run to many
            // kilobytes.
            Bitmap image = qrCode.GetGraphic(20);

            string base64String = string.Empty;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                base64String = Convert.ToBase64String(memoryStream.ToArray());
            }
            image.Dispose();
            qrCode.Dispose();
            qrGenerator.Dispose();
            
            return base64String;
        }

        /**** OTP Token generation ****/

        /// <summary>
        /// Creates a new OTP token
        /// </summary>
        public static string CreateKey(string email)
        {
            // 20 random bytes give a 160-bit secret, which becomes 32 Base32 characters with no
            // padding.
            var randomKey = KeyGeneration.GenerateRandomKey(20);
            var base32String = Base32Encoding.ToString(randomKey);
            // The e-mail is appended in Base32 so the whole key stays valid Base32; the
            // authenticator therefore uses the e-mail bytes as part of its secret.
            var base32Email = Base32Encoding.ToString(Encoding.UTF8.GetBytes(email));

            return base32String + base32Email;
        }


        /// <summary>
        /// Verifies the authenticator code against the stored key of the specified e-mail account
        /// </summary>
        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            bool result = false;
            // An account with no stored key reaches here as an empty string and cannot verify.
            string storedKey = GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(storedKey) == true)
            {
                return false;
            }
            byte[] key = Base32Encoding.ToBytes(DecryptKey(storedKey, dataEncryptionString));
            var otp = new Totp(key);
            long matchingTimeStepWindow;
            // The RFC-recommended window also accepts the steps just before and after the current
            // one, so a device clock that is one step off still passes.
            bool keyIsValid = otp.VerifyTotp(authCode, out matchingTimeStepWindow, VerificationWindow.RfcSpecifiedNetworkDelay);
            if (keyIsValid == true)
            {
                result = true;
            }

            return result;

        }


        /// <summary>
        /// Returns the account's existing key, or a new key when none is stored, together with its
        /// QR image; on an encryption failure only errorMessage is set and the QR image stays null.
        /// </summary>
        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            emailQRCode = null;
            encryptedKey = string.Empty;
            key = string.Empty;
            encryptedKey = GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(encryptedKey) == true)
            {
                // there is no encrypted key for this e-mail account - create one
                key = CreateKey(email);
                // The new key is only encrypted here; this method does not write it to the table.
                encryptedKey = EncryptKey(key,dataEncryptionKey);
                if (string.IsNullOrEmpty(encryptedKey) == true)
                {
                    errorMessage = "New key could not be generated";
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
            // The round trip proves the key can be decrypted again with the same encryption key
            // before anyone stores it.
            string encryptedKey = Encrypt(key, enncryptionKey);
            string unencryptedKey = Decrypt(encryptedKey, enncryptionKey);
            if (StringUtilities.IsEqual(key,unencryptedKey) == false)

            {
                // invalid encryption/decryption (possibly due to incorrect encryption key specified)
                return null;
            }
            return encryptedKey;
        }
        public static string GetEncryptedKey(string email, string connectionString)
        {
            AuthTempCodesTableAdapter authTempCodesTableAdapter = new AuthTempCodesTableAdapter();
            if (string.IsNullOrEmpty(connectionString) == false)
            {
                authTempCodesTableAdapter.Connection.ConnectionString = connectionString;
            }
            // Only the first row of type "authenticator" is used; other code types for the same
            // e-mail are ignored.
            DataRow authTempCodesRow = authTempCodesTableAdapter.GetAuthTempCode(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("codeType") == "authenticator");
            string encryptedKey = string.Empty;
            if (authTempCodesRow != null)
            {
                encryptedKey = StringUtilities.Trim(authTempCodesRow.Field<string>("key"));
            }
            return encryptedKey;
            
        }
        public static string DecryptKey(string key, string encryptionKey)
        {
            return Decrypt(key, encryptionKey);
        }
        public static void DeleteAndResendQR(string email, string connectionString)
        {
            AuthTempCodesTableAdapter authTempCodesTableAdapter = new AuthTempCodesTableAdapter();
            if (string.IsNullOrEmpty(connectionString) == false)
            {
                authTempCodesTableAdapter.Connection.ConnectionString = connectionString;
            }
            DataRow authTempCodesRow = authTempCodesTableAdapter.GetAuthTempCode(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("codeType") == "authenticator");
            if (authTempCodesRow != null)
            {
                // The row is deleted only when its stored key trims to empty, and the delete takes
                // every code row for that e-mail, not just the authenticator one.
                if (string.IsNullOrEmpty(GetEncryptedKey(email, connectionString)) == true)
                {
                    authTempCodesTableAdapter.DeleteAuthTempCode(email);
                }
            }
        }
    }
}
