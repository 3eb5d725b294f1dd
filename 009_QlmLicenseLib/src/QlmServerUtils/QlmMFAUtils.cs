/*
 * Sets up and checks time-based one-time-password sign-in for portal users. Each email's secret
 * lives encrypted in the AuthTempCodes table, in the first row for that email whose source is
 * "portal". SendCode reuses that secret or creates a new one and returns it with a QR code for an
 * authenticator app. It writes nothing to the table, so storing a new encrypted key is left to the
 * caller. VerifyMicrosoftAuthCode reads the same row, so both must be given the same data
 * encryption key.
 */
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using OtpNet;
using QlmLicenseLib;
using CalneLio;
using System;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;

namespace QlmServerUtils
{
    public class QlmMFAUtils
    {
        /// <summary>
        /// The encryptedKey argument becomes the URI's secret as given, and SendCode passes the
        /// plaintext base32 key here. The image uses error correction level Q at 20 pixels per
        /// module, and the result is bare base64 PNG with no data-URI prefix.
        /// </summary>
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string issuer = "QlmPortal";
            string accountName = email;
            string content = $"otpauth://totp/{issuer}:{accountName}?secret={encryptedKey}&issuer={issuer}";

            using QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            using QRCoder.QRCode qrCode = new QRCoder.QRCode(qrGenerator.CreateQrCode(content, QRCoder.QRCodeGenerator.ECCLevel.Q, false, false, QRCoder.QRCodeGenerator.EciMode.Default, -1));
            using Bitmap qrCodeImage = qrCode.GetGraphic(20);

            string base64Image;
            using (MemoryStream ms = new MemoryStream())
            {
                qrCodeImage.Save(ms, ImageFormat.Png);
                base64Image = Convert.ToBase64String(ms.ToArray());
            }

            return base64Image;
        }

        public static string CreateKey(string email)
        {
            var randomKey = OtpNet.Base32Encoding.ToString(OtpNet.KeyGeneration.GenerateRandomKey(20));
            var hashEmail = OtpNet.Base32Encoding.ToString(System.Text.Encoding.UTF8.GetBytes(email));

            return randomKey + hashEmail;
        }

        /// <summary>
        /// The whole decoded secret, email part included, is the HMAC key, and the matched time
        /// step returned in result is not used.
        /// </summary>
        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            bool retVal = false;

            // Thirty-second steps, SHA-1, six digits, and the RFC-recommended window: the codes of
            // the steps just before and after the current one are accepted too.
            Totp totp = new(OtpNet.Base32Encoding.ToBytes(DecryptKey(GetEncryptedKey(email, connectionString), dataEncryptionString)), 30, OtpHashMode.Sha1, 6, null);
            long result;
            if (totp.VerifyTotp(authCode, out result, VerificationWindow.RfcSpecifiedNetworkDelay))
            {
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Reusing a stored secret keeps the QR code consistent with what the user already
        /// enrolled, and a new secret is made only when none is stored. key comes back as the
        /// plaintext secret and encryptedKey as its stored form.
        /// </summary>
        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            emailQRCode = null;
            encryptedKey = string.Empty;
            key = string.Empty;
            encryptedKey = QlmMFAUtils.GetEncryptedKey(email, connectionString);
            if (string.IsNullOrEmpty(encryptedKey))
            {
                key = QlmMFAUtils.CreateKey(email);
                encryptedKey = QlmMFAUtils.EncryptKey(key, dataEncryptionKey);
                if (string.IsNullOrEmpty(encryptedKey))
                {
                    errorMessage = "Could not create Microsoft Authenticator Key";
                    return;
                }
            }
            else
            {
                key = QlmMFAUtils.DecryptKey(encryptedKey, dataEncryptionKey);
            }
            emailQRCode = QlmMFAUtils.CreateQRCode(key, email);
        }


        /// <summary>
        /// Decrypting straight after encrypting checks that the round trip restores the key. If it
        /// does not, null is returned, which SendCode reports as an error.
        /// </summary>
        public static string EncryptKey(string key, string enncryptionKey)
        {
            string encryptedKey = IsUtils.IsCrypt.Encrypt(key, enncryptionKey);
            string decryptedTest = IsUtils.IsCrypt.Decrypt(encryptedKey, enncryptionKey);
            if (key != decryptedTest)
            {
                return null;
            }
            return encryptedKey;
        }

        /// <summary>
        /// The adapter's connection string is replaced only when one is given, and an email with no
        /// portal row gives an empty string.
        /// </summary>
        public static string GetEncryptedKey(string email, string connectionString)
        {
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter authTempCodesTableAdapter = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();
            if (!string.IsNullOrEmpty(connectionString))
            {
                authTempCodesTableAdapter.Connection.ConnectionString = connectionString;
            }
            var activationKeyRow = authTempCodesTableAdapter.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(r => r.Field<string>("source") == "portal");

            string key = string.Empty;
            if (activationKeyRow != null)
            {
                key = activationKeyRow["SecretKey"].ToString();
            }
            return key;
        }

        public static string DecryptKey(string key, string encryptionKey)
        {
            return IsUtils.IsCrypt.Decrypt(key, encryptionKey);
        }

        /// <summary>
        /// Deletes the email's activation-key rows only when a portal row exists but its stored
        /// secret is empty; GetEncryptedKey repeats the same query to check that.
        /// </summary>
        public static void DeleteAndResendQR(string email, string connectionString)
        {
            CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter rtt = new CalneLio.AuthTempCodeDsTableAdapters.AuthTempCodesTableAdapter();

            if (!string.IsNullOrEmpty(connectionString))
            {
                rtt.Connection.ConnectionString = connectionString;
            }
            var sc = rtt.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(r => r.Field<string>("source") == "portal");
            if (sc != null &&
                string.IsNullOrEmpty(GetEncryptedKey(email, connectionString)))
            {
                rtt.DeleteActivationKey(email);
            }
        }
    }
}
