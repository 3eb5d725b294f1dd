/*
 * Holds pairs of key strings with a rotation date, and turns lists of earlier pairs into one
 * delimited text and back. Each pair is written as its Puk, then optionally the rotation date and
 * the Prk, joined by "!!" and closed by ";;". The Prk may be encrypted with the result of passing
 * GetCompileTimeStr through TransformCompileTimeStr. Reading splits on ";;" and then on "!!", and
 * always decrypts the third field with that same key, so only text written with encryptData true
 * gets its Prk back. Parse failures are logged through IsApp.WriteError rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using IsUtils;
using Newtonsoft.Json.Linq;
using Brilanor;
using System.Xml.Serialization;
using System.Xml.Schema;
using IsWebService;
using QRCoder;

namespace QlmServerUtils
{
    /// <summary>
    /// Plain holder for a Puk, a Prk and a rotation date; RotationDate stays DateTime.MinValue when
    /// the parameterless constructor is used.
    /// </summary>
    public class QlmKeyPair
    {
        string puk;


        public QlmKeyPair()
        {
        }
        public QlmKeyPair(string puk, string prk, DateTime rotationDate)
        {
            Puk = puk;
            Prk = prk;
            this.rotationDate = rotationDate;
        }

        string prk;

        
        public string Puk
        {
            get
            {
                return puk;
            }
            set
            {
                puk = value;
            }
        }

        private DateTime rotationDate = DateTime.MinValue;

       
        public string Prk
        {
            get
            {
                return prk;
            }
            set
            {
                prk = value;
            }
        }
        public DateTime RotationDate
        {
            get
            {
                return rotationDate;
            }
            set
            {
                rotationDate = value;
            }
        }
    }
    public class QlmKeysManager
    {
        const string KeysNameSpace = "QlmKeysManager";
        const string FieldSeparator = ";;";
        const string KeySeparator = "!!";

        // The key that protects the private keys of the saved key sets, and its form as an encryption key
        // (the server's own key, QlmLicenseLib.mf).
        static string GetCompileTimeStr() => QlmLicenseLib.mf.phk();
        static string TransformCompileTimeStr(string s) => QlmLicenseLib.mf.phl(s);
        /// <summary>
        /// Prefers the inner exception's message when there is one, so a wrapped failure logs its
        /// underlying cause.
        /// </summary>
        static string GetInnerException(Exception exc) => (exc.InnerException ?? exc).Message;

        /// <summary>
        /// Starts as an empty pair rather than null, as do rsaKey and both lists below, so callers
        /// can read them before anything is assigned.
        /// </summary>
        QlmKeyPair eccKey = new QlmKeyPair();
        public QlmKeyPair EccKey
        {
            get
            {
                return eccKey;
            }
            set
            {
                eccKey = value;
            }
        }
        QlmKeyPair rsaKey = new QlmKeyPair();
        public QlmKeyPair RsaKey
        {
            get
            {
                return rsaKey;
            }
            set
            {
                rsaKey = value;
            }
        }

        string encryptionKey = string.Empty;

        List<QlmKeyPair> previousEccKeys = new List<QlmKeyPair>();

        public List<QlmKeyPair> PreviousEccKeys
        {
            get
            {
                return previousEccKeys;
            }
            set
            {
                previousEccKeys = value;
            }
        }
        List<QlmKeyPair> previousRSAKeys = new List<QlmKeyPair>();

        public List<QlmKeyPair> PreviousRSAKeys
        {
            get
            {
                return previousRSAKeys;
            }
            set
            {
                previousRSAKeys = value;
            }
        }

        public string EncryptionKey
        {
            get
            {
                return encryptionKey;
            }
            set
            {
                encryptionKey = value;
            }
        }

        /// <summary>
        /// Joins the pairs in PreviousEccKeys in list order. Each piece already ends with ";;", so
        /// an empty list gives an empty string, and the result can be passed straight to
        /// DeserializePreviousEncryptionKeys.
        /// </summary>
        public string SerializePreviousEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string val = string.Empty;
            foreach (var eccKey in PreviousEccKeys)
            {
                val = val + ConcatenateEncryptionKeyPair(eccKey, includeKeyRollDate, includePrivateKey, encryptData);
            }
            return val;
        }
        /// <summary>
        /// Same as SerializePreviousEncryptionKeys, but over previousRSAKeys.
        /// </summary>
        public string SerializePreviousMEncryptionKeys(bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string val = string.Empty;
            foreach (var rsaKey in previousRSAKeys)
            {
                val = val + ConcatenateEncryptionKeyPair(rsaKey, includeKeyRollDate, includePrivateKey, encryptData);
            }
            return val;
        }
        /// <summary>
        /// Returns a new list and leaves PreviousEccKeys and PreviousRSAKeys untouched. Empty
        /// entries between ";;" are dropped, so "" yields an empty list. A null val throws, because
        /// this first split sits outside any try.
        /// </summary>
        public List<QlmKeyPair> DeserializePreviousEncryptionKeys(string val)
        {
            List<QlmKeyPair> keys = new List<QlmKeyPair>();
            string[] strSplit = new String[] { FieldSeparator };
            string[] keyvalues = val.Split(strSplit, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < keyvalues.Length; i++)
            {
                string kp = keyvalues[i];
                strSplit = new String[] { KeySeparator };
                try
                {
                    // StringSplitOptions.None keeps empty fields, so "A!!!!X" still puts X at
                    // index 2, with an empty date at index 1.
                    string[] keyval = kp.Split(strSplit, StringSplitOptions.None);
                    string pr = string.Empty;
                    DateTime dt = DateTime.MinValue;
                    if (keyval.Length > 1)
                    {
                        if (!string.IsNullOrEmpty(keyval[1]))
                        {
                            try
                            {
                                // A date that fails to parse is logged with code 21, and the pair
                                // is still added with DateTime.MinValue.
                                dt = DateTime.ParseExact(keyval[1], IsDateTime.SerializationFormat, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception exc)
                            {
                                IsApp.WriteError(string.Format("Error while parsing deserialized keysets {0} - details: {1}", val, GetInnerException(exc)), 21, "QlmKeysManager");
                            }
                        }
                        // Fields are read by position, so a Prk is only read when the date slot
                        // before it exists, even if that slot is empty.
                        if (keyval.Length > 2)//old keys didn't include the private keys
                        {
                            pr = IsCrypt.Decrypt(keyval[2], TransformCompileTimeStr(GetCompileTimeStr()));
                        }
                    }
                    // A failure here or in the decryption above is logged with code 20. Only that
                    // pair is skipped, and the loop goes on to the next entry.
                    keys.Add(new QlmKeyPair(keyval[0], pr, dt));
                }
                catch (Exception exc)
                {
                    IsApp.WriteError(string.Format("Error while parsing deserialized keysets {0} - details: {1}", val, GetInnerException(exc)), 20, "QlmKeysManager");
                }

            }
            return keys;
        }

        /// <summary>
        /// With includeKeyRollDate and includePrivateKey true and encryptData false, Puk "A" and
        /// Prk "B" give "A!!&lt;date&gt;!!B;;". Neither value may contain "!!" or ";;", or the
        /// reader would split it apart.
        /// </summary>
        public static string ConcatenateEncryptionKeyPair(QlmKeyPair kp, bool includeKeyRollDate, bool includePrivateKey, bool encryptData)
        {
            string val = kp.Puk;
            if (includeKeyRollDate)
            {
                // The date is written with the invariant culture, matching the culture and format
                // string used when parsing.
                val = val + KeySeparator + kp.RotationDate.ToString(IsDateTime.SerializationFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            if (includePrivateKey)
            {
                if (encryptData)
                {
                    val = val + KeySeparator + IsCrypt.Encrypt(kp.Prk, TransformCompileTimeStr(GetCompileTimeStr()));
                }
                else
                {
                    val = val + KeySeparator + kp.Prk;
                }
            }
            // Every pair ends with the field separator, so concatenated pairs need no extra
            // delimiter between them.
            val = val + FieldSeparator;
            return val;
        }
    }
}
