/*
 * Converts lists of key pairs to one delimited string and back. Each pair is written as Puk, then
 * optionally "!!" and the rotation date, then optionally "!!" and Prk (encrypted with
 * Utility.LocalKeySymmetric or left plain), and always ends with ";;". The deserializer splits on
 * ";;" and then on "!!", and tells a date field from an encrypted Prk field by whether that field
 * is Base64.
 */
using crypto;
using System;
using System.Collections.Generic;

namespace QlmServerUtils
{
    public class QlmKeysManager
    {
        private const string SOURCE_NAME = "QlmKeysManager";
        private const string KEY_END = ";;";
        private const string EXPIRATION_SEPARATOR = "!!";

        public QlmKeyPair EccKey { get; set; } = new QlmKeyPair();
        public QlmKeyPair RsaKey { get; set; } = new QlmKeyPair();
        public List<QlmKeyPair> PreviousEccKeys { get; set; } = new List<QlmKeyPair>();
        public List<QlmKeyPair> PreviousRSAKeys { get; set; } = new List<QlmKeyPair>();
        public string EncryptionKey { get; set; } = string.Empty;

        /// <summary>
        /// Entries are appended in list order, so an empty list gives an empty string.
        /// </summary>
        public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string res = string.Empty;
            foreach (QlmKeyPair kp in PreviousEccKeys)
                res += ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);

            return res;
        }

        /// <summary>
        /// Uses the same format as SerializePreviousEncryptionKeys, applied to PreviousRSAKeys.
        /// </summary>
        public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string res = string.Empty;
            foreach (QlmKeyPair kp in PreviousRSAKeys)
                res += ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);

            return res;
        }

        public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
        {
            // RemoveEmptyEntries drops the empty piece after the final ";;", so an empty input
            // yields an empty list.
            string[] fields = { KEY_END };
            string[] items = val.Split(fields, StringSplitOptions.RemoveEmptyEntries);
            string[] fields2 = { EXPIRATION_SEPARATOR };

            List<QlmKeyPair> res = new List<QlmKeyPair>();
            for (int i = 0; i < items.Length; i++)
            {
                string currentKey = items[i];
                try
                {
                    // None keeps empty fields, so field positions match the order in which they
                    // were written.
                    string[] subItems = currentKey.Split(fields2, StringSplitOptions.None);

                    DateTime rotationDate = DateTime.MinValue;
                    string puk = string.Empty;

                    if (subItems.Length > 1)
                    {
                        // A second field that is not Base64 is read as the rotation date, and a
                        // parse failure is logged and leaves MinValue. Otherwise, with exactly two
                        // fields, it is taken as an encrypted Prk written without a date.
                        if (!subItems[1].IsBase64String())
                        {
                            try
                            {
                                rotationDate = Utility.DateTimeFromDateTimeString(subItems[1], Constants.DateFormats.HOST_TIMESTAMP, new System.Globalization.CultureInfo("en-US"));
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError($"{Resources.LIC_INVALID_ENC_KEYD_DECODE} {val}\n{ex.ExceptionInfo()}", 21, Constants.LogCategory.LICENSE);
                            }
                        }
                        else if (subItems.Length == 2)
                            puk = subItems[1].StringDecrypt(Utility.LocalKeySymmetric);
                        // With three fields the layout is Puk, date, Prk. For example,
                        // "A!!date!!X" gives Puk "A", the parsed date, and the decrypted X as Prk.
                        if (subItems.Length > 2)
                            puk = subItems[2].StringDecrypt(Utility.LocalKeySymmetric);
                    }
                    res.Add(new QlmKeyPair(subItems[0], puk, rotationDate));

                }
                catch (Exception ex)
                {
                    // A failure skips only the current entry, and the log includes the whole input
                    // string.
                    Logger.LogError($"{Resources.LIC_INVALID_ENC_KEYD_DECODE} {val}\n{ex.ExceptionInfo()}", 20, Constants.LogCategory.LICENSE);
                }
            }
            return res;
        }

        /// <summary>
        /// Static, so it formats a single pair without needing a manager. For example, Puk "P" with
        /// only includeKeyRollDate set gives "P!!&lt;date&gt;;;".
        /// </summary>
        public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string res = kp.Puk;
            if (includeKeyRollDate)
                res += $"{EXPIRATION_SEPARATOR}{kp.RotationDate.LocalUnspecifiedToString(Constants.DateFormats.HOST_TIMESTAMP)}";
            if (includePrivateKey)
            {
                if (encryptData)
                    res += $"{EXPIRATION_SEPARATOR}{kp.Prk.StringEncrypt(Utility.LocalKeySymmetric)}";
                else
                    res += $"{EXPIRATION_SEPARATOR}{kp.Prk}";
            }

            res += KEY_END;
            return res;
        }
    }
}
