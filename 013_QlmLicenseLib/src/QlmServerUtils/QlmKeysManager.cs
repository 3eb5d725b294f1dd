/*
 * Holds the current ECC and RSA key pairs, an encryption key, and lists of retired pairs, and
 * converts retired pairs to and from one delimited string. Each pair is written as its public key,
 * then an optional rotation date and an optional private key, with "!!" between fields and ";;"
 * after each pair. The two Serialize methods concatenate these entries list by list.
 * DeserializePreviousEncryptionKeys splits such a string back into pairs, logging and skipping any
 * entry that fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace QlmServerUtils
{
    /// <summary>
    /// One key pair with its rotation date; the date stays DateTime.MinValue when none is given.
    /// </summary>
    public class QlmKeyPair
    {
        public QlmKeyPair()
        {

        }

        public QlmKeyPair(string puk, string prk, DateTime rotationDate)
        {
            PublicKey = puk;
            PrivateKey = prk;
            RotationDate = rotationDate;
        }

        private string puk;
        public string PublicKey { get => puk; set => puk = value; }

        private string prk;
        public string PrivateKey { get => prk; set => prk = value; }

        private DateTime rotationDate = DateTime.MinValue;
        public DateTime RotationDate { get => rotationDate; set => rotationDate = value; }
    }

    /// <summary>
    /// This key manager stores public and private key and information on deprecated keys.
    /// </summary>
    public class QlmKeysManager
    {
        private QlmKeyPair eccKey = new QlmKeyPair();
        public QlmKeyPair EccKey { get => eccKey; set => eccKey = value; }

        private QlmKeyPair rsaKey = new QlmKeyPair();
        public QlmKeyPair RsaKey { get => rsaKey; set => rsaKey = value; }

        private string encryptionKey = String.Empty;
        public string EncryptionKey { get => encryptionKey; set => encryptionKey = value; }

        private List<QlmKeyPair> previousEccKeys = new List<QlmKeyPair>();
        public List<QlmKeyPair> PreviousEccKeys { get => previousEccKeys; set => previousEccKeys = value; }

        private List<QlmKeyPair> previousRsaKeys = new List<QlmKeyPair>();
        public List<QlmKeyPair> PreviousRSAKeys { get => previousRsaKeys; set => previousRsaKeys = value; }

        const string MODULE_NAME = "QlmKeysManager";

        const string KEYS_SEPARATOR_VALUE = ";;";
        const string KEY_PAIR_SEPARATOR_FIELD = "!!";

        /// <summary>
        /// Appends the entries of PreviousEccKeys in list order; an empty list yields an empty
        /// string.
        /// </summary>
        public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string result = string.Empty;
            foreach (QlmKeyPair kp in previousEccKeys)
            {
                result += QlmKeysManager.ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);
            }
            return result;
        }

        /// <summary>
        /// Same as the ECC version, but walks PreviousRSAKeys.
        /// </summary>
        public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string result = string.Empty;
            foreach (QlmKeyPair kp in previousRsaKeys)
            {
                result += QlmKeysManager.ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);
            }
            return result;
        }

        /// <summary>
        /// Builds a new list from val alone; it does not touch PreviousEccKeys or PreviousRSAKeys.
        /// </summary>
        public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
        {
            List<QlmKeyPair> result = new List<QlmKeyPair>();

            string[] keysSeparator = { KEYS_SEPARATOR_VALUE };
            string[] keyPairSeparator = { KEY_PAIR_SEPARATOR_FIELD };

            // RemoveEmptyEntries drops the empty piece after the trailing ";;", so "A;;B;;" gives
            // two entries, not three.
            string[] keys = val.Split(keysSeparator, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < keys.Length; i++)
            {
                string k = keys[i];

                // An exception in one entry is logged with code 20 and that entry is skipped, so
                // the remaining keys still load.
                try
                {
                    string[] pair = k.Split(keyPairSeparator, StringSplitOptions.None);
                    DateTime dt = DateTime.MinValue;
                    string priv = String.Empty;
                    // An entry with no "!!" is only a public key and keeps a MinValue date and an
                    // empty private key.
                    if (pair.Length > 1)
                    {
                        if (!String.IsNullOrEmpty(pair[1]))
                        {
                            try
                            {
                                // This must match the format ConcatenateEncryptionKeyPair writes;
                                // day and month names come from the current culture on both sides.
                                // A parse failure is logged with code 21, and the pair is still
                                // added with a MinValue date.
                                dt = DateTime.ParseExact(pair[1], "ddddMMMddyyHH:mm:sszzz", CultureInfo.CurrentCulture);
                            }
                            catch (Exception ex)
                            {
                                QlmLogger.QlmLoggerLibrary.LogError(String.Format("{0} {1}", MODULE_NAME, ex.Message), 21, MODULE_NAME);
                            }
                        }
                        if (pair.Length > 2)
                        {
                            // The third field goes through DecryptValue with the same key that
                            // EncryptValue uses when serializing.
                            priv = QlmEncryptionHelper.DecryptValue(pair[2], QlmSignFile.SignatureEngine.KEY_32_CHARS);
                        }
                    }

                    result.Add(new QlmKeyPair(pair[0], priv, dt));
                }
                catch (Exception ex)
                {
                    QlmLogger.QlmLoggerLibrary.LogError(String.Format("{0} {1}", MODULE_NAME, ex.Message), 20, MODULE_NAME);
                }
            }
            return result;
        }

        /// <summary>
        /// Example: public key "P", with the date included and no private key, gives
        /// "P!!&lt;date&gt;;;". When encryptData is set, the private key is encrypted with
        /// KEY_32_CHARS before it is appended.
        /// </summary>
        public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string keyStr = kp.PublicKey;
            if (includeKeyRollDate)
            {
                keyStr += KEY_PAIR_SEPARATOR_FIELD + kp.RotationDate.ToString("ddddMMMddyyHH:mm:sszzz");
            }
            if (includePrivateKey)
            {
                if (encryptData)
                    keyStr += KEY_PAIR_SEPARATOR_FIELD + QlmEncryptionHelper.EncryptValue(kp.PrivateKey, QlmSignFile.SignatureEngine.KEY_32_CHARS);
                else
                    keyStr += KEY_PAIR_SEPARATOR_FIELD + kp.PrivateKey;
            }
            // Every entry ends with ";;", so entries can be appended back to back and split apart
            // again on read.
            keyStr += KEYS_SEPARATOR_VALUE;
            return keyStr;
        }
    }
}
