/*
 * Holds the current ECC and RSA key pairs, an encryption key and lists of earlier key pairs, and
 * converts the earlier pairs to and from one string. ConcatenateEncryptionKeyPair writes each pair
 * as the public key, optionally followed by the rotation date and then the private key (plain or
 * encrypted), with fields joined by "!!" and each entry ended by ";;".
 * DeserializePreviousEncryptionKeys reads that layout back, taking the second field as the date
 * and the third as an encrypted private key. Errors in an entry are logged through IsApp instead
 * of thrown.
 */
using IsUtils;
using QlmLicenseLib;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace QlmServerUtils
{
    /// <summary>
    /// A public/private key pair with its rotation date, which stays DateTime.MinValue when no date
    /// is known.
    /// </summary>
    public class QlmKeyPair
    {
        private string puk;
        private string prk;
        private DateTime rotationDate = DateTime.MinValue;

        public QlmKeyPair()
        {
            
        }
        public QlmKeyPair(string puk, string prk, DateTime rotationDate)
        {
            this.Puk = puk;
            // A null or empty private key leaves Prk at its default null, so deserialized pairs
            // without a private key have Prk null, not empty.
            if (! string.IsNullOrEmpty(prk)) 
                this.Prk = prk;

            this.RotationDate = rotationDate;
        }

        public string Puk { get => puk; set => puk = value; }
        public string Prk { get => prk; set => prk = value; }
        public DateTime RotationDate { get => rotationDate; set => rotationDate = value; }
    }
    
    public class QlmKeysManager
    {

        private const string qlmKeysManagerModu = nameof(QlmKeysManager);
        const string KEYS_SEPARATOR = ";;";
        const string PARAM_SEPARATOR = "!!";
        QlmKeyPair eccKey = new QlmKeyPair();
        QlmKeyPair rsaKey = new QlmKeyPair();
        string encryptionKey = string.Empty;
        List<QlmKeyPair> previousEccKeys = new List<QlmKeyPair>();
        List<QlmKeyPair> previousRSAKeys = new List<QlmKeyPair>();

        public QlmKeyPair EccKey { get => eccKey; set => eccKey = value; }
        public QlmKeyPair RsaKey { get => rsaKey; set => rsaKey = value; }
        public List<QlmKeyPair> PreviousEccKeys { get => previousEccKeys; set => previousEccKeys = value; }
        public List<QlmKeyPair> PreviousRSAKeys { get => previousRSAKeys; set => previousRSAKeys = value; }
        public string EncryptionKey { get => encryptionKey; set => encryptionKey = value; }

        /// <summary>
        /// Concatenates the serialized ECC history in list order; an empty list gives an empty
        /// string.
        /// </summary>
        public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string sKeys = string.Empty;
            foreach (QlmKeyPair kp in this.PreviousEccKeys)
            {
                sKeys += ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);
            }
            return sKeys;
        }

        /// <summary>
        /// Does the same as SerializePreviousEncryptionKeys, but over PreviousRSAKeys.
        /// </summary>
        public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string sKeys = string.Empty;
            foreach (QlmKeyPair kp in this.PreviousRSAKeys)
            {
                sKeys += ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData);
            }
            return sKeys;
        }


        public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
        {
            List<QlmKeyPair> retList = new List<QlmKeyPair>();
            // Empty pieces are dropped, so the trailing ";;" after the last entry adds no extra
            // pair.
            string[] listKeys = val.Split(new string[] { KEYS_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < listKeys.Length; i++)
            {
                string key = listKeys[i];
                try
                {
                    string[] keyElements = key.Split(new string[] { PARAM_SEPARATOR }, StringSplitOptions.None);
                    string puk = string.Empty;
                    string prk = string.Empty;
                    DateTime keyRotationDate = DateTime.MinValue;
                    // Split always returns at least one element, so index 0 exists even for an
                    // entry with no "!!".
                    if (!string.IsNullOrEmpty(keyElements[0]))
                        puk = keyElements[0];
                    if (keyElements.Length > 1)
                    {
                        try
                        {
                            if (!string.IsNullOrEmpty(keyElements[1]))
                                keyRotationDate = DateTime.ParseExact(keyElements[1], "yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);
                        }
                        catch (Exception exrd)
                        {
                            // A date that fails to parse is only logged, and the pair is still
                            // added with DateTime.MinValue.
                            IsApp.WriteError($"QlmKeysManager - Error in deserializePreviousEncryptionKeys - Error in deserialize {val}. Error: {exrd.Message}", 21, qlmKeysManagerModu);
                        }
                    }

                    if (keyElements.Length > 2)
                    {
                        // The third field is treated as encrypted text and decrypted with the key
                        // from QlmLanguageEncoding, which matches output written with encryptData
                        // true.
                        prk = IsCrypt.Decrypt(keyElements[2], QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
                    }
                    retList.Add(new QlmKeyPair(puk, prk, keyRotationDate));
                }
                catch (Exception ex)
                {
                    // Any other failure, for example in decryption, drops just this entry; later
                    // entries are still read.
                    IsApp.WriteError($"QlmKeysManager - Error in deserializePreviousEncryptionKeys - Error in deserialize {val}. Error: {ex.Message}", 20, qlmKeysManagerModu);
                }
            }

            return retList;
        }


        /// <summary>
        /// Example: Puk "A", RotationDate DateTime.MinValue, includeKeyRollDate true,
        /// includePrivateKey false gives "A!!0001-01-01T00:00:00.0000000Z;;"; the date field comes
        /// before the private key, which is the order the deserializer expects.
        /// </summary>
        public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string toRet = kp.Puk;
            if (includeKeyRollDate)
                toRet += PARAM_SEPARATOR + kp.RotationDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture);
            if (includePrivateKey)
            {
                if (encryptData)
                    toRet += PARAM_SEPARATOR + IsCrypt.Encrypt(kp.Prk, QlmLanguageEncoding.b(QlmLanguageEncoding.a()));
                else
                    toRet += PARAM_SEPARATOR + kp.Prk;
            }
            toRet += KEYS_SEPARATOR;
            return toRet;
        }

    }
}
