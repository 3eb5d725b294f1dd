/*
 * Builds, signs, verifies and parses compact license key strings. A key starts with a type
 * character, the value 8 in one character, a two-character flag field and two-character product,
 * major and minor version fields. Optional license-count, duration, feature and expiry-date fields
 * follow, and the flag bits record which ones are present. SignLicenseData appends a signature
 * made with the manager's private key and reorders the first 25 characters through m_encDigits.
 * Decode undoes that reordering, and DecodeLicenseKey checks the last 16 characters against the
 * public key before reading the fields back. The LicenceManager supplies keys, feature values and
 * logging, so it must be set before any encode or decode call.
 */
namespace MelleVio
{
    using System;
    using System.Collections;
    using System.Text;
    using IsLicense;

    /// <summary>
    /// Holds the fields of one license between calls. ResetFields or SetLicenseDetails fill it
    /// before key generation, Decode or InitializeFromKey fill it from a key, and the overridden
    /// accessors read it back.
    /// </summary>
    public class LicenseEngine : LicenseEngineBase
    {
        /// <summary>
        /// Values 1 through 128 are distinct powers of two, so any set of them can be OR-ed into
        /// one mask.
        /// </summary>
        private const int kStoreComputerName = 1;
        private const int kStorePrefix = 2;
        private const int kStoreMajorVersion = 4;
        private const int kStoreMinorVersion = 8;
        private const int kStoreExpirationDuration = 16;
        private const int kStoreExtra = 32;
        private const int kStoreExtended = 64;
        private const int kStoreMachineID = 128;
        private const string kDecodeSerialNumber = "-";
        private const char kDecodeSpace = '-';
        private const char kPermanentUserCount = 'R';
        private const char kDir = '\\';
        private const string kDirSerial = "\\";
        private const char kCharOne = '1';
        private const char kCharTwo = '2';
        private const char kRevisionType = '5';
        private const char kRevision2 = '6';
        private const char kRevision3 = '7';
        private const char kChar_M = 'M';
        private const string kDigit9 = "9";
        private const string kDigit8 = "8";
        private const string kDigit7 = "7";
        private const int kStrlen_Apr2013 = 25;
        private const int kStrlen_Apr2012 = 21;
        private const int kStrlen_May2022 = 26;
        private const int kStrlen_Apr2020 = 6;
        private const int kStrlen_Apr2019 = 13;
        private const int kStrlen_Oct2017 = 17;
        private const int kStrlen_Hash = 16;
        private const int kStrlen_Nov2014 = 4;
        private const int kStrlen_Jan2016 = 4;
        private const int kStrlen_Apr2016 = 6;
        private const int kStrLen3 = 3;
        private const int kStrLen2 = 2;
        private const int kStrLen4 = 4;
        private const int kStrLen5 = 5;
        private const int kStrLen8 = 8;
        private const int kStartIndex = 0;

        /// <summary>
        /// Does the signature step: Sign with the manager's private key when keys are built, Verify
        /// with its public key when they are decoded.
        /// </summary>
        private EvmeVia.ObvaRa m_pCrypt;
        /// <summary>
        /// Position table for the first 25 key characters. SignLicenseData puts
        /// data[m_encDigits[i]] at position i, and Decode writes character i back to position
        /// m_encDigits[i]. Indexes 0 to 24 are read, so the round trip needs 25 entries with no
        /// repeats.
        /// </summary>
        private int[] m_encDigits;
        private int[] m_decDigits;
        /// <summary>
        /// The next letter that EncodeZeros puts in place of a '0'. It advances on every
        /// substitution and keeps its value across calls, so two builds of the same fields can
        /// yield different text.
        /// </summary>
        private int m_hashKey;
        private string m_prefix;
        private uint m_license;
        private int m_productID;
        private int m_majorVersion;
        private int m_minorVersion;
        private int[] m_extra;
        private DateTime m_expirationDate;
        /// <summary>
        /// -1 after a reset means no duration; any value above zero makes UpdateLicenseType treat
        /// the license as an evaluation.
        /// </summary>
        private int m_expirationDuration;
        private int m_numberOfLicenses;
        /// <summary>
        /// Outcome of the last DecodeLicenseKey call, returned by IsValid; every reset path sets it
        /// back to false.
        /// </summary>
        private bool m_bDecodeSuccessful;
        private string m_encryptionKey;
        private string m_machineID;
        /// <summary>
        /// Its numeric value doubles as a character code: UpdateLicenseType switches on it as a
        /// char, and BuildLicenseData writes it as the key's first character.
        /// </summary>
        private ELicenseType m_licenseType;
        private bool m_bIsEvaluation;
        /// <summary>
        /// Either the timeout given to SetLicenseDetails or, when that is zero, the current UTC
        /// time as an integer from Common.DateTimeToGMTInt.
        /// </summary>
        private uint m_floatingLicenseTimeout;
        private LicenceManager m_licenseManager;

        /// <summary>
        /// Loads every field for a key that is about to be generated and clears the decode outcome.
        /// m_bIsEvaluation is set to false before UpdateLicenseType runs, so the evaluation flag
        /// comes only from the expiration date and duration passed in; the type letter is then
        /// remapped to the matching trial or permanent type.
        /// </summary>
        internal void ResetFields(string prefix, int productID, int majorVersion, int minorVersion, int[] extra, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineID)
        {
            m_prefix = prefix;
            m_productID = productID;
            m_majorVersion = majorVersion;
            m_minorVersion = minorVersion;
            m_extra = extra;
            m_encryptionKey = encryptionKey;
            m_expirationDate = DateTime.MinValue;
            m_expirationDuration = expirationDuration;
            m_numberOfLicenses = numberOfLicenses;
            m_licenseType = licenseType;
            m_machineID = machineID;
            m_license = 0;
            m_bDecodeSuccessful = false;
            m_bIsEvaluation = false;
            m_expirationDate = expirationDate;
            UpdateLicenseType();
        }

        /// <summary>
        /// Returns the fields to the defaults of an empty license: product -1, no duration (-1),
        /// one license, no date and a generic permanent type. With no date and no positive
        /// duration, UpdateLicenseType stays in its permanent branch. The prefix and floating
        /// timeout keep their values.
        /// </summary>
        internal void ClearState()
        {
            m_majorVersion = 0;
            m_minorVersion = 0;
            m_extra = new int[4];
            m_encryptionKey = string.Empty;
            m_expirationDate = DateTime.MinValue;
            m_expirationDuration = -1;
            m_numberOfLicenses = 1;
            m_licenseType = ELicenseType.PermanentGeneric;
            m_machineID = string.Empty;
            m_productID = -1;
            m_license = 0;
            m_bDecodeSuccessful = false;
            m_bIsEvaluation = false;
            UpdateLicenseType();
        }

        /// <summary>
        /// Applies the same defaults as ClearState, except that the product ID and license ID are
        /// not touched, then decodes the key directly. No reordering is undone, so the key must
        /// already be in signed order. Because m_machineID is emptied and the type is
        /// PermanentGeneric, no machine ID is added to the verified text. Callers read the outcome
        /// through IsValid.
        /// </summary>
        internal void InitializeFromKey(string licenseKey)
        {
            m_majorVersion = 0;
            m_minorVersion = 0;
            m_extra = new int[4];
            m_encryptionKey = string.Empty;
            m_expirationDate = DateTime.MinValue;
            m_expirationDuration = -1;
            m_numberOfLicenses = 1;
            m_machineID = string.Empty;
            m_bDecodeSuccessful = false;
            m_licenseType = ELicenseType.PermanentGeneric;
            m_bIsEvaluation = false;
            DecodeLicenseKey(licenseKey, "", "", ELicenseType.PermanentGeneric);
        }

        /// <summary>
        /// Entry point for a key as entered. Returns false at once for an empty key. Otherwise it
        /// removes every occurrence of one resource string, reads the type and evaluation flag from
        /// the first character, reverses the 25-character reordering applied by SignLicenseData and
        /// hands the result to DecodeLicenseKey.
        /// </summary>
        public override bool Decode(string encKey, string strEncryptionKey)
        {
            ELicenseType licenseType = default(ELicenseType);
            bool bIsEval = default(bool);
            if (XUtil.IsEmptyString(encKey))
            {
                return false;
            }

            string sDecode = encKey;
            sDecode = sDecode.Replace(ResourceStrings.Get(28300), "");
            m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(28361), encKey));
            licenseType = ELicenseType.PermanentGeneric;
            bIsEval = false;
            // Reads encKey rather than sDecode, so the type comes from the key's first character
            // as given, before the removal above.
            ParseLicenseType(encKey, ref licenseType, ref bIsEval);
            char typeChar = sDecode[0];
            string firstChar = typeChar.ToString();
            if (licenseType == ELicenseType.PermanentComputerName)
            {
                _ = Environment.MachineName;
            }

            string serialToDecode = sDecode;
            StringBuilder serialBuilder = new StringBuilder(sDecode);
            m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(27445), serialToDecode));
            int sDecodeLength = sDecode.Length;
            // Keys shorter than 24 characters go through unreordered. At exactly 24, index 24 is
            // skipped by the bound check in the loop.
            if (sDecodeLength >= 24)
            {
                // Inverse of the signer's scramble: character c goes back to position
                // m_encDigits[c]. For example, if m_encDigits[0] is 7, the signer moved data[7] to
                // position 0, and here sDecode[0] is written back to position 7. Positions past
                // the end of the key are skipped.
                for (int c = 0; c < 25; c++)
                {
                    if (c >= sDecode.Length)
                    {
                        continue;
                    }

                    char ch = sDecode[c];
                    int position = m_encDigits[c];
                    if (position >= sDecodeLength)
                    {
                        continue;
                    }

                    // Writes into a separate copy, so each read from sDecode still sees the
                    // scrambled order.
                    serialBuilder[position] = ch;
                }

                serialToDecode = serialBuilder.ToString();
            }

            m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(27353), serialToDecode));
            // Stores the flag from ParseLicenseType; DecodeLicenseKey does not change it.
            SetEvaluation(bIsEval);
            return DecodeLicenseKey(serialToDecode, strEncryptionKey, firstChar, licenseType);
        }

        /// <summary>
        /// Generates nNames signed keys from the current fields. Returns an empty list when the
        /// manager has no private key or when nNames is zero or negative. Each key is rebuilt and
        /// re-signed until SignLicenseData returns a non-empty string; because every build advances
        /// m_hashKey, a retry may produce different text.
        /// </summary>
        internal ArrayList CollectSegments(int nNames)
        {
            string data = default(string);
            ArrayList result = new ArrayList();
            if (XUtil.IsEmptyString(m_licenseManager.PrivateKey))
            {
                return result;
            }

            string cn = string.Empty;
            for (int i = 0; i < nNames; i++)
            {
                while (cn.Length == 0)
                {
                    data = BuildLicenseData();
                    cn = SignLicenseData(data);
                }

                result.Add(cn);
                // Cleared so that the next iteration enters the retry loop again.
                cn = string.Empty;
            }

            return result;
        }

        /// <summary>
        /// Casts the first character to ELicenseType and returns it through licenseType; an empty
        /// or null string lands in the catch and yields PermanentGeneric. bIsEval becomes true only
        /// for the eight trial and evaluation types named in the switch. For any other value,
        /// including a character that matches no named type, bIsEval is left as the caller passed
        /// it.
        /// </summary>
        internal static void ParseLicenseType(string serialToDecode, ref ELicenseType licenseType, ref bool bIsEval)
        {
            var licType = ELicenseType.PermanentGeneric;
            try { licType = (ELicenseType)serialToDecode[0]; }
            catch { }
            licenseType = licType;

            switch (licenseType)
            {
                default:
                    return;
                case ELicenseType.TrialActivation:
                    if (licType != ELicenseType.EvaluationGeneric && licType != ELicenseType.EvaluationComputerName
                        && licType != ELicenseType.TrialComputerKey && licType != ELicenseType.TrialFloatingActivation 
                        && licType != ELicenseType.TrialFloatingComputerKey && licType != ELicenseType.TrialActivation 
                        && licType != ELicenseType.TrialCloudComputerKey && licType != ELicenseType.TrialCloudActivation)
                        return;
                    break;
                case ELicenseType.EvaluationGeneric:
                    if (licType != ELicenseType.EvaluationGeneric)
                        return;
                    break;
                case ELicenseType.EvaluationComputerName:
                    if (licType != ELicenseType.EvaluationComputerName)
                        return;
                    break;
                case ELicenseType.TrialComputerKey:
                    if (licType != ELicenseType.TrialComputerKey)
                        return;
                    break;
                case ELicenseType.TrialFloatingActivation:
                    if (licType != ELicenseType.TrialFloatingActivation)   
                        return;
                    break;
                case ELicenseType.TrialCloudActivation:
                    if (licType != ELicenseType.TrialCloudActivation)
                        return;
                    break;
                case ELicenseType.TrialFloatingComputerKey:
                    if (licType != ELicenseType.TrialFloatingComputerKey)
                        return;
                    break;
                case ELicenseType.TrialCloudComputerKey:
                    if (licType != ELicenseType.TrialCloudComputerKey)
                        return;
                    break;
            }
            bIsEval = true;
        }

        /// <summary>
        /// Prepares the engine to generate keys. It records the floating timeout, substituting the
        /// current UTC time when zero is passed, then loads every other field through ResetFields.
        /// Always returns true.
        /// </summary>
        internal bool SetLicenseDetails(string prefix, uint floatingLicenseTimeout, int productID, int majorVersion, int minorVersion, int[] extra, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineID)
        {
            if (floatingLicenseTimeout != 0)
            {
                m_floatingLicenseTimeout = floatingLicenseTimeout;
            }
            else
            {
                m_floatingLicenseTimeout = (uint)Common.DateTimeToGMTInt(System.DateTime.UtcNow);
            }
            ResetFields(prefix, productID, majorVersion, minorVersion, extra, encryptionKey, expirationDate, expirationDuration, numberOfLicenses, licenseType, machineID);
            return true; ;
        }

        /// <summary>
        /// Produces the unsigned key text. The body is built first and the header is prepended
        /// last, because the flag field depends on which optional fields were added. The optional
        /// fields come in the order licenses (bit 2), duration (bit 4), features (bit 1) and date
        /// (bit 8), the same order DecodeLicenseKey reads them.
        /// </summary>
        private string BuildLicenseData()
        {
            int flags = 0;
            int day = 0;
            int month = 0;
            int year = 0;
            StringBuilder data = new StringBuilder();
            // Product and version fields skip EncodeZeros, and DecodeLicenseKey reads each as
            // exactly two characters with int.Parse. Each formatted value must therefore be two
            // decimal characters for the later fields to line up.
            data.Append(FormatNumber(ProductID, ResourceStrings.Get(27229)));
            data.Append(FormatNumber(MajorVersion, ResourceStrings.Get(27229)));
            data.Append(FormatNumber(MinorVersion, ResourceStrings.Get(27229)));
            int licenses = m_numberOfLicenses;
            // A single license writes neither a field nor a flag, and the decoder then uses its
            // default count.
            if (licenses > 1)
            {
                string licensesText = FormatNumber(licenses, ResourceStrings.Get(27251));
                data.Append(EncodeZeros(licensesText));
                flags |= 2;
            }

            bool isEvaluation = IsEvaluation;
            if (isEvaluation && ExpirationDuration > 0)
            {
                int duration = ExpirationDuration;
                // Clamped because the decoder reads this field as three hex characters, and 4095
                // (0xFFF) is the largest value they hold. For example, a duration of 5000 is
                // stored as 4095.
                if (duration > 4095)
                {
                    duration = 4095;
                }

                string durationText = FormatNumber(duration, ResourceStrings.Get(26594));
                data.Append(EncodeZeros(durationText));
                flags |= 4;
            }

            // Flag bit 1 is set if any of the four manager feature values is nonzero; all four are
            // then written, zero ones included.
            for (int index = 0; index < 4; index++)
            {
                if (m_licenseManager.GetFeature(index) != 0)
                {
                    flags |= 1;
                }
            }

            if ((flags & 1) == 1)
            {
                for (int index = 0; index < 4; index++)
                {
                    // The decoder reads each feature as two hex characters, which holds values 0
                    // to 255.
                    string featureText = FormatNumber(m_licenseManager.GetFeature(index), ResourceStrings.Get(26611));
                    data.Append(EncodeZeros(featureText));
                }
            }

            if (isEvaluation)
            {
                DateTime expiry = ExpirationDate;
                // Only an evaluation whose date falls strictly after year 2000 and before 3000
                // gets a date field; otherwise flag bit 8 stays clear.
                if (expiry != DateTime.MinValue && expiry.Year > 2000 && expiry.Year < 3000)
                {
                    flags |= 8;
                    day = ExpirationDay;
                    month = ExpirationMonth;
                    year = ExpirationYear;
                    // Stored as an offset from 2000 and capped at 255, the most two hex characters
                    // hold; the decoder adds 2000 back. For example, 2031 becomes 31 and is read
                    // back from "1F".
                    year -= 2000;
                    if (year > 255)
                    {
                        year = 255;
                    }

                    // Month skips EncodeZeros; the decoder reads it as one hex character, and 1 to
                    // 12 fit as 1 through C.
                    data.Append(FormatNumber(month, ResourceStrings.Get(26612)));
                    data.Append(EncodeZeros(FormatNumber(day, ResourceStrings.Get(26611))));
                    data.Append(EncodeZeros(FormatNumber(year, ResourceStrings.Get(26611))));
                }
            }

            // Each insert goes to index 0, so the header is added in reverse: the key ends up
            // starting with the type character, then the 8, then the flags. For example, a
            // multi-license key with features has flags 1|2 = 3.
            data.Insert(0, EncodeZeros(FormatNumber(flags, ResourceStrings.Get(26611))));
            data.Insert(0, FormatNumber(8, ResourceStrings.Get(26612)));
            data.Insert(0, (char)m_licenseType);
            return data.ToString();
        }

        /// <summary>
        /// Signs data with the manager's private key and returns the reordered key, or an empty
        /// string when signing yields nothing, which makes CollectSegments retry. For types outside
        /// the listed activation types, the uppercased machine ID is added to the signed text but
        /// not to the key. The verifier must then append the same ID for the signature to match.
        /// </summary>
        private string SignLicenseData(string data)
        {
            string result = string.Empty;
            string machineId = MachineID;
            m_licenseManager.LogMessage(ResourceStrings.Get(26158) + m_licenseManager.PublicKey);
            ELicenseType licenseType = LicenseType;
            string signedData = data;
            if (licenseType != ELicenseType.PermanentGeneric
                && licenseType != ELicenseType.PermanentActivation
                && licenseType != ELicenseType.SubscriptionActivation
                && licenseType != ELicenseType.TrialActivation
                && licenseType != ELicenseType.PermanentFloatingActivation
                && licenseType != ELicenseType.TrialFloatingActivation
                && licenseType != ELicenseType.SubscriptionFloatingActivation
                && licenseType != ELicenseType.PermanentCloudActivation
                && licenseType != ELicenseType.TrialCloudActivation
                && licenseType != ELicenseType.SubscriptionCloudActivation)
            {
                if (!XUtil.IsEmptyString(machineId))
                {
                    machineId = machineId.ToUpper();
                    signedData = signedData + machineId;
                }
            }

            string signature = m_pCrypt.Sign(signedData, m_licenseManager.PrivateKey);
            if (!XUtil.IsEmptyString(signature))
            {
                // The signature follows the data unchanged; DecodeLicenseKey takes the last 16
                // characters as the signature.
                data = data + signature;
                StringBuilder scrambled = new StringBuilder(data.Length);
                int length = data.Length;
                // The first 25 characters are taken out of order through m_encDigits. This needs
                // data plus signature to be at least 25 characters long and every table entry to
                // fall inside it.
                for (int index = 0; index < 25; index++)
                {
                    scrambled.Insert(index, data[m_encDigits[index]].ToString());
                }

                // Characters from position 25 onward are copied in place.
                for (int index = 25; index < length; index++)
                {
                    scrambled.Insert(index, data[index].ToString());
                }

                result = scrambled.ToString();
            }

            m_licenseManager.LogMessage(ResourceStrings.Get(25032) + result);
            return result;
        }

        /// <summary>
        /// Splits hex into parts equal chunks of hex.Length / parts characters each, parses each
        /// chunk as base 16 and formats it with a resource format built around digits. Every call
        /// in this class passes one part. An empty input returns an empty string, which makes the
        /// caller's int.Parse throw. A non-hex character makes Convert.ToUInt32 throw.
        /// </summary>
        private string HexToDecimal(string hex, int parts, int digits)
        {
            string result = string.Empty;
            int partLength = hex.Length / parts;
            int offset = 0;
            for (int index = 0; index < parts; index++)
            {
                string part = hex.Substring(offset, partLength);
                if (part.Length != 0)
                {
                    uint value = Convert.ToUInt32(part, 16);
                    string text = string.Format(string.Format(ResourceStrings.Get(24728), digits), value);
                    result = result + text;
                }

                offset += partLength;
            }

            return result;
        }

        /// <summary>
        /// Called by Decode with the flag that ParseLicenseType read from the key's first
        /// character.
        /// </summary>
        private void SetEvaluation(bool isEvaluation)
        {
            m_bIsEvaluation = isEvaluation;
        }

        /// <summary>
        /// Wrapper over int.ToString; every format passed in here comes from ResourceStrings.
        /// </summary>
        private string FormatNumber(int value, string format)
        {
            return value.ToString(format);
        }

        /// <summary>
        /// Replaces each '0' with the current m_hashKey letter and advances it, wrapping from past
        /// 'Z' back to 'G' and stepping over I, L and O; other characters pass through. With
        /// m_hashKey at 'H', "0A0" becomes "HAJ", because the step onto 'I' moves on to 'J'. The
        /// round trip through DecodeZeros holds only while m_hashKey stays within 'G' to 'Z' and
        /// the other characters are digits or uppercase A to F.
        /// </summary>
        private string EncodeZeros(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                if (ch == '0')
                {
                    result.Append((char)m_hashKey);
                    m_hashKey++;
                    if (m_hashKey > 'Z')
                    {
                        m_hashKey = 'G';
                    }
                    else if (m_hashKey == 'I' || m_hashKey == 'L' || m_hashKey == 'O')
                    {
                        m_hashKey++;
                    }
                }
                else
                {
                    result.Append(ch);
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Inverse of EncodeZeros: any character at or above 'G', lowercase letters included,
        /// becomes '0', and anything below passes unchanged. For example, "HAJ" becomes "0A0".
        /// </summary>
        private string DecodeZeros(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                if (ch < 'G')
                {
                    result.Append(ch);
                }
                else
                {
                    result.Append('0');
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Derives the evaluation flag and normalizes the type. A set expiration date or a positive
        /// duration turns the flag on, and nothing here turns it off. The type's character code
        /// then picks a trial, evaluation or subscription type when evaluating, or a permanent type
        /// otherwise. For example, 'C' becomes EvaluationComputerName with a date and
        /// PermanentComputerName without one.
        /// </summary>
        private void UpdateLicenseType()
        {
            if (m_expirationDate != DateTime.MinValue)
            {
                m_bIsEvaluation = true;
            }

            if (m_expirationDuration > 0)
            {
                m_bIsEvaluation = true;
            }

            if (m_bIsEvaluation)
            {
                // The evaluation table has no entries for 'K', 'N', 'R', 'V' or 'W', so those
                // types stay as they were; letters missing from both tables are also unchanged.
                switch ((char)m_licenseType)
                {
                    case 'A':
                        m_licenseType = ELicenseType.TrialActivation;
                        return;
                    case 'B':
                        m_licenseType = ELicenseType.TrialActivation;
                        return;
                    case 'C':
                        m_licenseType = ELicenseType.EvaluationComputerName;
                        return;
                    case 'F':
                        m_licenseType = ELicenseType.SubscriptionActivation;
                        return;
                    case 'G':
                        m_licenseType = ELicenseType.EvaluationGeneric;
                        return;
                    case 'J':
                        m_licenseType = ELicenseType.SubscriptionComputerKey;
                        return;
                    case 'L':
                        m_licenseType = ELicenseType.TrialFloatingActivation;
                        return;
                    case 'M':
                        m_licenseType = ELicenseType.SubscriptionFloatingActivation;
                        return;
                    case 'P':
                        m_licenseType = ELicenseType.TrialFloatingComputerKey;
                        return;
                    case 'Q':
                        m_licenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        return;
                    case 'S':
                        m_licenseType = ELicenseType.TrialCloudActivation;
                        return;
                    case 'T':
                        m_licenseType = ELicenseType.SubscriptionCloudActivation;
                        return;
                    case 'U':
                        m_licenseType = ELicenseType.TrialComputerKey;
                        return;
                    case 'X':
                        m_licenseType = ELicenseType.TrialCloudComputerKey;
                        return;
                    case 'Y':
                        m_licenseType = ELicenseType.SubscriptionCloudComputerKey;
                        return;
                    default:
                        return;
                }
            }

            switch ((char)m_licenseType)
            {
                case 'A':
                    m_licenseType = ELicenseType.PermanentActivation;
                    return;
                case 'B':
                    m_licenseType = ELicenseType.PermanentActivation;
                    return;
                case 'C':
                    m_licenseType = ELicenseType.PermanentComputerName;
                    return;
                case 'F':
                    m_licenseType = ELicenseType.PermanentActivation;
                    return;
                case 'G':
                    m_licenseType = ELicenseType.PermanentGeneric;
                    return;
                case 'J':
                    m_licenseType = ELicenseType.PermanentComputerKey;
                    return;
                case 'K':
                    m_licenseType = ELicenseType.PermanentFloatingActivation;
                    return;
                case 'L':
                    m_licenseType = ELicenseType.PermanentFloatingActivation;
                    return;
                case 'M':
                    m_licenseType = ELicenseType.PermanentFloatingActivation;
                    return;
                case 'N':
                    m_licenseType = ELicenseType.PermanentFloatingComputerKey;
                    return;
                case 'P':
                    m_licenseType = ELicenseType.PermanentFloatingComputerKey;
                    return;
                case 'Q':
                    m_licenseType = ELicenseType.PermanentFloatingComputerKey;
                    return;
                case 'R':
                    m_licenseType = ELicenseType.PermanentCloudActivation;
                    return;
                case 'S':
                    m_licenseType = ELicenseType.PermanentCloudActivation;
                    return;
                case 'T':
                    m_licenseType = ELicenseType.PermanentCloudActivation;
                    return;
                case 'U':
                    m_licenseType = ELicenseType.PermanentComputerKey;
                    return;
                case 'V':
                    m_licenseType = ELicenseType.PermanentComputerKey;
                    return;
                case 'W':
                    m_licenseType = ELicenseType.PermanentCloudComputerKey;
                    return;
                case 'X':
                    m_licenseType = ELicenseType.PermanentCloudComputerKey;
                    return;
                case 'Y':
                    m_licenseType = ELicenseType.PermanentCloudComputerKey;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Returns the next length characters and advances position. If fewer remain, it returns an
        /// empty string and leaves position unchanged, so a truncated key shows up as an empty
        /// field that later parsing rejects or skips. For example, with text length 12, position 10
        /// and length 4, it returns empty and position stays 10.
        /// </summary>
        private string ReadSegment(string text, int length, ref int position)
        {
            if (position + length > text.Length)
            {
                return string.Empty;
            }

            string segment = text.Substring(position, length);
            position = position + length;
            return segment;
        }

        /// <summary>
        /// Verifies and parses a key in signed order, filling product, versions, license count,
        /// duration, features and date. A failed signature check does not stop parsing: the fields
        /// are still filled, but the method returns false and IsValid reports false. Any exception
        /// from a malformed field, such as bad hex, an empty segment or an impossible date, is
        /// logged and returns false.
        /// </summary>
        private bool DecodeLicenseKey(string serial, string encryptionKey, string firstChar, ELicenseType licenseType)
        {
            bool valid = true;
            m_bDecodeSuccessful = false;
            // Set before any check, so LicenseType reflects the requested type even when decoding
            // stops early.
            m_licenseType = licenseType;
            try
            {
                int serialLength = serial.Length;
                if (serialLength == 0)
                {
                    m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(24636)));
                    return false;
                }

                // Also guarantees that the flag field at index 2 to 3 can be read below.
                if (serialLength < 17)
                {
                    m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(25393)));
                    return false;
                }

                if (XUtil.IsEmptyString(m_licenseManager.PublicKey))
                {
                    m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(25314)));
                    return false;
                }

                // Characters 2 and 3 hold the flags, possibly letter-substituted by EncodeZeros.
                // For example, "G9" decodes to "09", so flags = 9 = bit 1 (features) + bit 8
                // (date) and dataLength = 10 + 8 + 5 = 23.
                long flags = Convert.ToInt64(DecodeZeros(serial.Substring(2, 2)), 16);
                // 10 = type 1 + format 1 + flags 2 + product 2 + major 2 + minor 2; each flag adds
                // the width of its own field.
                int dataLength = 10;
                if ((flags & 2L) == 2L)
                {
                    dataLength += 4;
                }

                if ((flags & 1L) == 1L)
                {
                    dataLength += 8;
                }

                if ((flags & 4L) == 4L)
                {
                    dataLength += 3;
                }

                if ((flags & 8L) == 8L)
                {
                    dataLength += 5;
                }

                if (serial.Length < dataLength)
                {
                    m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(25227)));
                    return false;
                }

                string data = serial.Substring(0, dataLength);
                // The final 16 characters are the signature, matching what SignLicenseData
                // appends.
                string signature = serial.Substring(serialLength - 16, 16);
                // Machine-bound types append the uppercased machine ID, mirroring SignLicenseData,
                // so the key verifies only against that ID. The stored m_machineID is uppercased
                // as well.
                if (m_machineID.Length > 0
                    && licenseType != ELicenseType.PermanentGeneric
                    && licenseType != ELicenseType.PermanentActivation
                    && licenseType != ELicenseType.SubscriptionActivation
                    && licenseType != ELicenseType.TrialActivation
                    && licenseType != ELicenseType.PermanentFloatingActivation
                    && licenseType != ELicenseType.TrialFloatingActivation
                    && licenseType != ELicenseType.SubscriptionFloatingActivation
                    && licenseType != ELicenseType.PermanentCloudActivation
                    && licenseType != ELicenseType.TrialCloudActivation
                    && licenseType != ELicenseType.SubscriptionCloudActivation
                    && licenseType != ELicenseType.EvaluationGeneric)
                {
                    m_machineID = m_machineID.ToUpper();
                    data = data + m_machineID;
                }

                if (signature.Length != 16)
                {
                    return false;
                }

                m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(25155), data));
                // An exception from Verify counts as a failed signature instead of ending the
                // decode.
                try
                {
                    if (!m_pCrypt.Verify(signature, data, m_licenseManager.PublicKey))
                    {
                        m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(32215), m_licenseManager.PublicKey));
                        valid = false;
                    }
                }
                catch
                {
                    valid = false;
                }

                m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(31577)));
                _ = serial.Remove(dataLength, 16);
                string key = serial;
                m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(31392), key));
                int position = 0;
                // Skips the type character, which the caller already supplied.
                ReadSegment(key, 1, ref position);
                // The 8 written by BuildLicenseData; it is only logged.
                string version = HexToDecimal(ReadSegment(key, 1, ref position), 1, 4);
                m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(31499), version));
                // Skips the flag field, which was parsed above.
                ReadSegment(key, 2, ref position);
                string productText = ReadSegment(key, 2, ref position);
                // Plain decimal fields that never go through EncodeZeros, so a letter here makes
                // int.Parse throw and the decode fail.
                m_productID = int.Parse(productText);
                string majorText = ReadSegment(key, 2, ref position);
                m_majorVersion = int.Parse(majorText);
                string minorText = ReadSegment(key, 2, ref position);
                m_minorVersion = int.Parse(minorText);
                // Default count used when flag bit 2 is absent, which is the case for a key built
                // for a single license.
                string licensesText = ResourceStrings.Get(31480);
                if ((flags & 2L) == 2L)
                {
                    // Four characters: letters are turned back into zeros, then the text is read
                    // as hex.
                    string encodedLicenses = DecodeZeros(ReadSegment(key, 4, ref position));
                    licensesText = HexToDecimal(encodedLicenses, 1, 4);
                }

                m_numberOfLicenses = int.Parse(licensesText);
                if ((flags & 4L) == 4L)
                {
                    string encodedDuration = DecodeZeros(ReadSegment(key, 3, ref position));
                    string durationText = HexToDecimal(encodedDuration, 1, 3);
                    // A formatted duration shorter than three characters marks the key invalid,
                    // but the value is still stored.
                    if (durationText.Length < 3)
                    {
                        valid = false;
                    }

                    m_expirationDuration = int.Parse(durationText);
                }

                // Eight characters, two hex characters per feature, each written back into the
                // manager at index 0 to 3.
                if ((flags & 1L) == 1L)
                {
                    string featuresText = ReadSegment(key, 8, ref position);
                    string[] featureValues = new string[4];
                    int featureOffset = 0;
                    for (int index = 0; index < 4; index++)
                    {
                        featureValues[index] = HexToDecimal(DecodeZeros(featuresText.Substring(featureOffset, 2)), 1, 4);
                        featureOffset += 2;
                    }

                    for (long feature = 0L; feature < 4L; feature++)
                    {
                        int featureValue = int.Parse(featureValues[feature]);
                        m_licenseManager.SetFeature(feature, featureValue);
                    }
                }

                // Five characters: one hex month, then two each for the day and the year offset.
                if ((flags & 8L) == 8L)
                {
                    string dateText = ReadSegment(key, 5, ref position);
                    if (!XUtil.IsEmptyString(dateText))
                    {
                        int offset = 0;
                        string monthText = HexToDecimal(dateText.Substring(offset, 1), 1, 1);
                        offset += 1;
                        string dayText = HexToDecimal(DecodeZeros(dateText.Substring(offset, 2)), 1, 2);
                        offset += 2;
                        string yearText = HexToDecimal(DecodeZeros(dateText.Substring(offset, 2)), 1, 2);
                        int day = int.Parse(dayText);
                        int month = int.Parse(monthText);
                        int year = int.Parse(yearText) + 2000;
                        // The range check drops out-of-range values, but a day the month does not
                        // have, such as the 31st of a 30-day month, still reaches the DateTime
                        // constructor. That call throws and the outer catch fails the decode. An
                        // accepted date expires at the last second of that day.
                        if (day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
                        {
                            m_expirationDate = new DateTime(year, month, day, 23, 59, 59);
                        }
                    }
                }

                if (!valid)
                {
                    m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(31345)));
                }
                else
                {
                    m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(31292)));
                }

                // Records the outcome whether or not the signature matched; the fields above are
                // filled either way.
                m_bDecodeSuccessful = valid;
            }
            catch (Exception ex)
            {
                m_licenseManager.LogMessage(string.Format(ResourceStrings.Get(30183) + ex.Message));
                m_bDecodeSuccessful = false;
                return false;
            }

            return valid;
        }

        /// <summary>
        /// True only after a DecodeLicenseKey call whose signature verified and whose fields all
        /// parsed without marking the key invalid.
        /// </summary>
        public override bool IsValid()
        {
            return m_bDecodeSuccessful;
        }

        public override string Prefix()
        {
            return m_prefix;
        }

        public override uint LicenseID()
        {
            return m_license;
        }

        public override int ProductID
        {
            get
            {
                return m_productID;
            }
        }

        public override int MajorVersion
        {
            get
            {
                return m_majorVersion;
            }
        }

        public override int MinorVersion
        {
            get
            {
                return m_minorVersion;
            }
        }

        /// <summary>
        /// Feature values live in the LicenceManager, not in this engine; DecodeLicenseKey writes
        /// them there and BuildLicenseData reads them from there.
        /// </summary>
        public override int Features(int featureSet)
        {
            return m_licenseManager.GetFeature(featureSet);
        }

        /// <summary>
        /// These three accessors return -1 when no expiration date is set; BuildLicenseData reads
        /// them to write the date field.
        /// </summary>
        public override int ExpirationMonth
        {
            get
            {
                if (m_expirationDate != DateTime.MinValue)
                {
                    return m_expirationDate.Month;
                }

                return -1;
            }
        }

        public override int ExpirationYear
        {
            get
            {
                if (m_expirationDate != DateTime.MinValue)
                {
                    return m_expirationDate.Year;
                }

                return -1;
            }
        }

        public override int ExpirationDay
        {
            get
            {
                if (m_expirationDate != DateTime.MinValue)
                {
                    return m_expirationDate.Day;
                }

                return -1;
            }
        }

        public override DateTime ExpirationDate
        {
            get
            {
                return m_expirationDate;
            }
        }

        /// <summary>
        /// -1 after a reset means no duration was set.
        /// </summary>
        public override int ExpirationDuration
        {
            get
            {
                return m_expirationDuration;
            }
        }

        public override int NumberOfLicenses
        {
            get
            {
                return m_numberOfLicenses;
            }
        }

        public override string EncryptionKey
        {
            get
            {
                return m_encryptionKey;
            }
        }

        /// <summary>
        /// Set this before decoding a machine-bound key; DecodeLicenseKey uppercases the stored
        /// value when it appends it to the verified text.
        /// </summary>
        public override string MachineID
        {
            get
            {
                return m_machineID;
            }

            set
            {
                m_machineID = value;
            }
        }

        public override ELicenseType LicenseType
        {
            get
            {
                return m_licenseType;
            }
        }

        public override bool IsEvaluation
        {
            get
            {
                return m_bIsEvaluation;
            }
        }

        /// <summary>
        /// Must be assigned before Decode, CollectSegments or InitializeFromKey run, because they
        /// log through it and read its keys and features.
        /// </summary>
        public LicenceManager LicenseManager
        {
            get
            {
                return m_licenseManager;
            }

            set
            {
                m_licenseManager = value;
            }
        }
    }
}
