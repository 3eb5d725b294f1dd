/*
 * Sets up and checks time-based one-time codes for an authenticator app. SendCode reuses the
 * encrypted key that GetEncryptedKey reads for the email, or builds a new one with CreateKey and
 * EncryptKey, then renders the plain key as a QR code with CreateQRCode. VerifyMicrosoftAuthCode
 * reads the same stored key, decrypts it with DecryptKey and checks a code against it, so both
 * paths need the same data encryption key.
 */
using System;
using System.Data;
using System.Text;
using System.Linq;
using OtpNet;
using CalneLio.AuthTempCodeDsTableAdapters;
using QRCoder;
using System.Drawing;
using System.IO;

namespace QlmServerUtils
{
    public class QlmMFAUtils
    {
        public static string CreateQRCode(string encryptedKey, string email)
        {
            string remoteMail = email;
            String privateKey = encryptedKey;
            // The secret goes into the otpauth URI exactly as passed in, so it must be the plain
            // Base32 key, which is what SendCode supplies.
            string uri = $"otpauth://totp/QLM:{remoteMail}?secret={privateKey}&issuer=QLM";
            string qrValue = uri;
            using QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
            using QRCodeData qrData = qrGenerator.CreateQrCode(qrValue, QRCodeGenerator.ECCLevel.Q, false, false, QRCodeGenerator.EciMode.Default, -1);
            using QRCode qrCode = new QRCode(qrData);
            using Bitmap qrBitmap = qrCode.GetGraphic(20);
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Save the Bitmap to the MemoryStream
                qrBitmap.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);

                // Convert the MemoryStream to a byte array
                string base64string = Convert.ToBase64String(memoryStream.ToArray());
                return base64string;
            }
        }
        public static string CreateKey(string email)
        {
            // 20 random bytes encode to exactly 32 Base32 characters with no leftover bits, so
            // decoding the joined string gives the random bytes followed by the UTF-8 email bytes,
            // and that whole sequence is the TOTP secret.
            string key=Base32Encoding.ToString(KeyGeneration.GenerateRandomKey(20));
            string email2 = Base32Encoding.ToString(Encoding.UTF8.GetBytes(email));
            return key+email2;
        }
        public static bool VerifyMicrosoftAuthCode(string email, string authCode, string connectionString, string dataEncryptionString)
        {
            
            // The key is Base32-decoded only after decryption, so it must have been encrypted with
            // this same dataEncryptionString.
            bool result = false;
            // The RFC-recommended window also accepts the codes of the steps just before and
            // after the current one.
            var totp = new Totp(Base32Encoding.ToBytes(DecryptKey(GetEncryptedKey(email,connectionString), dataEncryptionString)));

            if (totp.VerifyTotp(authCode, out _, VerificationWindow.RfcSpecifiedNetworkDelay))
            {
               result = true;
            }
            return result;
        }
        public static void SendCode(string email, string connectionString, string dataEncryptionKey, out string key, out string encryptedKey, out string emailQRCode, out string errorMessage)
        {
            errorMessage = string.Empty;
            emailQRCode = null;
            encryptedKey = string.Empty;
            key = string.Empty;
            encryptedKey = GetEncryptedKey(email, connectionString);

            if (String.IsNullOrEmpty(encryptedKey))
            {
                key = CreateKey(email);
                // The new key is only encrypted here and is not written to the table; it goes back
                // to the caller through key and encryptedKey.
                encryptedKey = EncryptKey(key, dataEncryptionKey);
                if (String.IsNullOrEmpty(encryptedKey))
                {
                    errorMessage = "Email code could not be generated";
                    return;
                }
            }
            else
                key = DecryptKey(encryptedKey, dataEncryptionKey);

            string emailQrCode = CreateQRCode(key, email);

            emailQRCode = emailQrCode;
        }
        
        public static string EncryptKey(string key, string enncryptionKey)
        {
          // Decrypting right after encrypting checks the round trip; a mismatch returns null,
          // which SendCode reports as an error instead of handing out a key it could not read
          // back.
          string EncryptedKey = IsUtils.IsCrypt.Encrypt(key, enncryptionKey);
          string DecryptedKey = IsUtils.IsCrypt.Decrypt(EncryptedKey, enncryptionKey);
          if (key != DecryptedKey)
                return null;
            return EncryptedKey;

        }
        public static string GetEncryptedKey(string email, string connectionString)
        {

            AuthTempCodesTableAdapter ta = new AuthTempCodesTableAdapter();
            if (!String.IsNullOrEmpty(connectionString))
                ta.Connection.ConnectionString = connectionString;
            string encryptedKey = String.Empty;
            // Of the rows returned for this email, only the one whose email column holds
            // "Microsoft Authenticator" is used, and its ActivationKey column is the encrypted
            // secret; with no such row the result is an empty string.
            var key = ta.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("email") == "Microsoft Authenticator");
            if (key != null)
                encryptedKey = key["ActivationKey"].ToString();

            return encryptedKey;

        }

        public static string DecryptKey(string key, string encryptionKey)
        {
            string decryptedKey= IsUtils.IsCrypt.Decrypt(key, encryptionKey);
            return decryptedKey;

        }
        public static void DeleteAndResendQR(string email, string connectionString)
        {
            AuthTempCodesTableAdapter ta = new AuthTempCodesTableAdapter();
            if (!String.IsNullOrEmpty(connectionString))
                ta.Connection.ConnectionString = connectionString;
            // The row is deleted only when it exists and GetEncryptedKey reads its ActivationKey
            // back as empty; a row that holds a key is left in place.
            bool exists = ta.GetDataByActivationKey(email).AsEnumerable().FirstOrDefault(row => row.Field<string>("email") == "Microsoft Authenticator") != null;
            if (exists)
            {
                if (string.IsNullOrEmpty(GetEncryptedKey(email, connectionString)))
                    ta.DeleteActivationKey(email);
            }

        }
    }
}
