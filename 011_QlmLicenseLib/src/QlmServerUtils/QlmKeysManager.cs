/*
 * Keeps the current ECC and RSA key pairs and lists of earlier pairs, and turns the earlier pairs
 * into one delimited string and back. ConcatenateEncryptionKeyPair writes each record as the
 * public key, then optionally the rotation date, then optionally the private key (plain or
 * encrypted). It joins these fields with ";;" and ends the record with "!!". The two Serialize
 * methods append one record per pair from the ECC or RSA list. DeserializePreviousEncryptionKeys
 * reads the fields back by position: it expects the date second and an encrypted private key
 * third.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QlmServerUtils
{
    public class QlmKeysManager
    {
        const string CLASS_NAME = "QlmKeysManager";
        const string KEYPAIR_DATE_SEPARATOR = ";;";
        const string KEYPAIR_ENCRYPT_SEPARATOR = "!!";
        QlmKeyPair eccKey = new QlmKeyPair();
        QlmKeyPair rsaKey = new QlmKeyPair();
        string encryptionKey = string.Empty;
        List<QlmKeyPair> previousEccKeys = new List<QlmKeyPair>();
        List<QlmKeyPair> previousRSAKeys = new List<QlmKeyPair>();
        #region Properties
        public QlmKeyPair EccKey { get => eccKey; set => eccKey = value; }
        public QlmKeyPair RsaKey { get => rsaKey; set => rsaKey = value; }
        public List<QlmKeyPair> PreviousEccKeys { get => previousEccKeys; set => previousEccKeys = value; }
        public List<QlmKeyPair> PreviousRSAKeys { get => previousRSAKeys; set => previousRSAKeys = value; }
        public string EncryptionKey { get => encryptionKey; set => encryptionKey = value; }
        #endregion
        /// <summary>
        /// Appends one record per pair in PreviousEccKeys, so an empty list gives an empty string.
        /// </summary>
        public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string val = string.Empty;
            foreach (QlmKeyPair kp in this.PreviousEccKeys)
            {
                val = string.Concat(val, ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData));
            }
            return val;
        }
        /// <summary>
        /// Does the same as SerializePreviousEncryptionKeys, but over PreviousRSAKeys.
        /// </summary>
        public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string val = string.Empty;
            foreach (QlmKeyPair kp in this.PreviousRSAKeys)
            {
                val = string.Concat(val, ConcatenateEncryptionKeyPair(kp, includeKeyRollDate, includePrivateKey, encryptData));
            }
            return val;
        }
        public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
        {
            List<QlmKeyPair> previousPrivateKeyPair = new List<QlmKeyPair>();
            string[] keysPair = new string[] { KEYPAIR_ENCRYPT_SEPARATOR };
            string[] keys = new string[] { KEYPAIR_DATE_SEPARATOR };
            // Empty entries are dropped. So the "!!" after the last record adds no pair, and an
            // empty input returns an empty list.
            string[] pairKeys = val.Split(keysPair, StringSplitOptions.RemoveEmptyEntries);
            foreach (string k in pairKeys)
            {
                try
                {
                    // Split returns at least one element, so index 0 (the public key) exists even
                    // when a record has no ";;".
                    string[] keysNRotation = k.Split(keys, StringSplitOptions.None);
                    DateTime dt = DateTime.MinValue;
                    string encryptionKEy = string.Empty;
                    if (keysNRotation.Length > 1)
                    {
                        // If the date text is missing or not all digits, dt stays at
                        // DateTime.MinValue. If the digits do not fit the 18-digit format, the
                        // error is logged with code 21 and the pair is still added with MinValue.
                        if (StringChecks.IsAllDigits(keysNRotation[1]) == true)
                        {
                            try
                            {
                                dt = DateTime.ParseExact(keysNRotation[1], "yyyyMMddHHmmssffff", System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                                NotificationLogger.Error(ErrorFormatter.Format("Error parsing DateTime string:", val, ExceptionInfo.ExceptionDetail(ex)), 21, CLASS_NAME);
                            }
                        }
                        if (keysNRotation.Length > 2)
                        {
                            // The third field is always decrypted, so it must have been written
                            // with encryptData set. A failure here is caught below and the pair is
                            // skipped.
                            encryptionKEy = LicenseDecryptor.Decrypt1(keysNRotation[2], Utils.Base64ToString(Utils.GetNative1()));
                        }
                    }
                    previousPrivateKeyPair.Add(new QlmKeyPair(keysNRotation[0], encryptionKEy, dt));
                }
                catch (Exception ex)
                {
                    // Logs the whole input string with code 20 and moves on to the next record.
                    NotificationLogger.Error(ErrorFormatter.Format("Error parsing DateTime string:", val, ExceptionInfo.ExceptionDetail(ex)), 20, CLASS_NAME);
                }
            }
            return previousPrivateKeyPair;
        }
        /// <summary>
        /// Example: public key "A" with the date included and no private key gives "A;;", then the
        /// 18-digit date, then "!!". With neither flag set it gives just "A!!".
        /// </summary>
        public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string val = kp.Puk;
            if (includeKeyRollDate == true)
            {
                val = string.Concat(val, KEYPAIR_DATE_SEPARATOR, kp.RotationDate.ToString("yyyyMMddHHmmssffff"));
            }
            if (includePrivateKey == true)
            {
                if (encryptData == true)
                {
                    val = string.Concat(val, KEYPAIR_DATE_SEPARATOR, LicenseEncryptor.Encrypt1(kp.Prk, Utils.Base64ToString(Utils.GetNative1())));
                }
                else
                {
                    val = string.Concat(val, KEYPAIR_DATE_SEPARATOR, kp.Prk);
                }
            }
            val = string.Concat(val, KEYPAIR_ENCRYPT_SEPARATOR);
            return val;
        }
    }
}
