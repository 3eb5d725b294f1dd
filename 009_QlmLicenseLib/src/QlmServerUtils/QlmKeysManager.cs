using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using IsUtils;
using QLM;

namespace QlmServerUtils
{
    /// <summary>
    /// Manages the public and private ECC and RSA keys that the Server will work with.
    /// This is done in-memory so no need to deserialize the keys every time
    /// a License needs to readed or packaged.
    /// </summary>
    public class QlmKeysManager
    {
        private const string LogSource = "QlmKeysManager";
        private const string EntitySeparator = ";;";
        private const string FieldSeparator = "!!";

        /// <summary>
        /// The Ecc Key pair currently in used
        /// </summary>
        public QlmKeyPair EccKey
        {
            get { return _eccKey; }
            set { _eccKey = value; }
        }
        private QlmKeyPair _eccKey = new QlmKeyPair();
        /// <summary>
        /// The RSA Key pair currently in used
        /// </summary>
        public QlmKeyPair RsaKey
        {
            get { return _rsaKey; }
            set { _rsaKey = value; }
        }
        private QlmKeyPair _rsaKey = new QlmKeyPair();
        /// <summary>
        /// A list of the previously used ECC key pairs
        /// </summary>
        public List<QlmKeyPair> PreviousEccKeys
        {
            get { return _previousEccKeys; }
            set { _previousEccKeys = value; }
        }
        private List<QlmKeyPair> _previousEccKeys = new List<QlmKeyPair>();
        /// <summary>
        /// A list of the previously used RSA key pairs
        /// </summary>
        public List<QlmKeyPair> PreviousRSAKeys
        {
            get { return _previousRSAKeys; }
            set { _previousRSAKeys = value; }
        }
        private List<QlmKeyPair> _previousRSAKeys = new List<QlmKeyPair>();
        /// <summary>
        /// The encryption key to be used when encrypting keys in the serialized string (optional)
        /// </summary>
        public string EncryptionKey
        {
            get { return _encryptionKey; }
            set { _encryptionKey = value; }
        }
        private string _encryptionKey = string.Empty;        
        /// <summary>
        //  Concatentates DateTime and PrivateKey and/or encrypts the PrivateKey.
        /// </summary>
        /// <param name="includeKeyRollDate">if True, serialized this KeyPair RotateionDate</param>
        /// <param name="includePrivateKey">If True, serializes the Private Key so the public key can be regenerated in the future</param>
        /// <param name="encryptData">If True, Data (if Included) is encrypted</param>
        /// <returns>A string representation of the serialized PreviousKeys</returns>
        public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey,
            bool encryptData)
        {
            string serialized = string.Empty;
            foreach (QlmKeyPair keyPair in _previousEccKeys)
            {
                // Entries are appended in list order, so the order read back matches the order
                // here.
                serialized += ConcatenateEncryptionKeyPair(keyPair, includeKeyRollDate, includePrivateKey, encryptData);
            }

            return serialized;
        }
        /// <summary>
        //  Concatentates DateTime and PrivateKey and/or encrypts the PrivateKey.
        /// </summary>
        /// <param name="includeKeyRollDate">if True, serialized this KeyPair RotateionDate</param>
        /// <param name="includePrivateKey">If True, serializes the Private Key so the public key can be regenerated in the future</param>
        /// <param name="encryptData">If True, Data (if Included) is encrypted</param>
        /// <returns>A string representation of the serialized PreviousKeys</returns>
        public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey,
            bool encryptData)
        {
            string serialized = string.Empty;
            foreach (QlmKeyPair keyPair in _previousRSAKeys)
            {
                // The RSA list uses the same format, so its output can be read back with
                // DeserializePreviousEncryptionKeys.
                serialized += ConcatenateEncryptionKeyPair(keyPair, includeKeyRollDate, includePrivateKey, encryptData);
            }

            return serialized;
        }

        /// <summary>
        /// Given a previously serialized value containing multiple keys, deserializes the objects.
        /// </summary>
        /// <param name="val">The value to deserialized</param>
        /// <returns>A list of encryptioneys</returns>
        public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
        {
            List<QlmKeyPair> previousKeys = new List<QlmKeyPair>();

            // Entries are split on ";;" with empty entries removed, so the trailing separator and
            // an empty input both yield no extra keys. A public key or field that itself contains
            // ";;" or "!!" would be split wrongly.
            string[] aKeys = val.Split(new string[] { EntitySeparator }, StringSplitOptions.RemoveEmptyEntries);
            string[] fields = new string[] { FieldSeparator };
            foreach (string key in aKeys)
            {
                try
                {
                    // Fields are kept even when empty, so "puk!!!!prk" still puts the private key
                    // at index 2 when no date was written.
                    string[] aKeyFields = key.Split(fields, StringSplitOptions.None);

                    DateTime rotationDate = DateTime.MinValue;
                    string prKey = string.Empty;
                    // A bare public key with no separators is the older form and loads with
                    // MinValue as its date and an empty private key.
                    if (aKeyFields.Length > 1)
                    {
                        //For backwards compatibility this field is only optional
                        if (!string.IsNullOrEmpty(aKeyFields[1]))
                        {
                            try
                            {
                                // Parsed with the same "yyyy-MM-dd HH:mm:ss" pattern that
                                // ConcatenateEncryptionKeyPair writes, so the two formats must
                                // change together. A date that fails to parse is logged and left
                                // as DateTime.MinValue, and the key is still kept.
                                rotationDate = DateTime.ParseExact(aKeyFields[1], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                            }
                            catch (Exception generalException)
                            {
                                IsApp.WriteError(string.Format("DeserializePreviousEncryptionKeys: {0} Error: {1}", val, generalException.Message)
                                    , 21, LogSource);
                            }
                        }

                        if (aKeyFields.Length > 2)
                            prKey = IsCrypt.Decrypt(aKeyFields[2], EncryptionKeyProvider.b(EncryptionKeyProvider.a()));
                    }

                    // Any exception thrown here or above drops only this entry: the error is
                    // logged and the loop moves on, so a bad entry never stops the others from
                    // loading.
                    previousKeys.Add(new QlmKeyPair(aKeyFields[0], prKey, rotationDate));
                }
                catch (Exception deeException)
                {
                    IsApp.WriteError(string.Format("DeserializePreviousEncryptionKeys: {0} Error: {1}", val,deeException.Message)
                        , 20, LogSource);
                }
            }
            return previousKeys;
        }

        public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string puk = kp.Puk;
            //For backwards compatibility this field is optional.
            if (includeKeyRollDate)
                puk += FieldSeparator + kp.RotationDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            

            if (includePrivateKey)
            {
                if (encryptData)
                    puk += FieldSeparator + IsCrypt.Encrypt(kp.Prk, EncryptionKeyProvider.b(EncryptionKeyProvider.a()));
                else
                    puk += FieldSeparator + kp.Prk;
            }

            // Every entry ends with ";;", including the last one; the reader relies on this to
            // split the entries apart.
            puk += EntitySeparator;
            return puk;
        }
    }
}
