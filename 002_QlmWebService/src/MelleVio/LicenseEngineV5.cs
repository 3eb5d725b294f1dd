/*
 * Builds, signs and reads back license keys. To make a key, SetupGeneratedKey, SetupGeneratedKeyV2
 * or Initialize fill the fields and derive the type prefix. GenerateActivationKey then lays out a
 * payload of prefix, flag bits and hex fields, and ProduceLicenseKey signs it with the license
 * manager's private key, appends the signature and scrambles the first 25 characters. Decode
 * undoes that scramble and reads the type from the first character. DecodeAfterUnscramble checks
 * the trailing 16-character signature against the public key before parsing any field.
 * LicenseManager must be assigned before any of this runs, because logging, both keys and the
 * feature values all go through it.
 */
using EvmeVia;
using System;
using System.Collections;
using System.Text;

#nullable disable
namespace MelleVio
{
    /// <summary>
    /// One object serves both directions: the generating fields set up by the Setup methods are
    /// also the ones that Decode overwrites, so reusing an instance replaces its previous state.
    /// </summary>
    public class LicenseEngineV5 : LicenseEngineBase
    {
        private const int c_nSizeOfKeyBody = 21;
        private const int c_nSizeOfFullKey = 26;
        private const int c_nSizeOfMajorMinorVersion = 2;
        private const int c_nSizeOfExpirationDate = 5;
        private const int c_nSizeOfFeature = 4;
        private const int c_nSizeOfFeatureBlock = 6;
        private const int c_nSizeOfProductID = 4;
        private const int c_nSizeOfNumberOfLicenses = 4;
        private const int c_nSizeOfLicenseID = 6;
        private const int c_nMinKeyLength = 17;
        private const int c_nNumberOfFeatureSets = 4;
        private const int c_nSizeOfFeatureSet = 4;
        private const int c_nSizeOfDuration = 3;
        private const int c_nSizeOfKeyHeader = 13;
        private const int c_nSizeOfMacroPart = 6;
        private const int c_nSizeOfChecksum = 16;
        private const int c_nSizeOfExpirationMonth = 2;
        private const int c_nSizeOfExpirationDay = 2;
        private const string c_strSeparator = "-";
        private const char c_cSeparator = '-';
        private const char c_cMacroSeparator = 'R';
        private const char c_chDirectorySeparator = '\\';
        private const string c_strDirectorySeparator = "\\";
        private const char c_cOneBitOff = '1';
        private const char c_cTwoBitsOff = '2';
        private const char c_cFiveBitsOff = '5';
        private const char c_cSixBitsOff = '6';
        private const char c_cSevenBitsOff = '7';
        private const char c_cMaxFeaturesSetMarker = 'M';
        private const string c_strMaskDigit1 = "9";
        private const string c_strMaskDigit2 = "8";
        private const string c_strMaskDigit3 = "7";
        private const int c_nMaxFeaturesSets = 8;
        private const int c_nPartSize = 16;
        private const int c_nBitSet = 1;
        private const int c_nBitMajorVersion = 2;
        private const int c_nBitNumberOfLicenses = 4;
        private const int c_nBitDuration = 8;
        private const int c_nBitExpirationDate = 16;
        private const int c_nBitVersion = 32;
        private const int c_nBitExpirationMonth = 64;
        private const int c_nBitExpirationDay = 128;
        private const int nMajorVersionSize = 4;
        private const int c_nFirstKeyPart = 0;
        private const int c_nNumberHexDWordsInKey = 3;
        private const int c_nSizeOfFeatureSetMarker = 6;
        private const int nEncodingModulus = 25;
        /// <summary>
        /// Signing and verification helper; ProduceLicenseKey calls SignMessage with the private
        /// key and DecodeAfterUnscramble calls VerifyMessage with the public key.
        /// </summary>
        private ObvaRa m_ic = new ObvaRa();
        private int[] m_aryKeyShuffleIndex = new int[25]
        {
      18,
      8,
      20,
      13,
      11,
      14,
      16,
      23,
      19,
      24,
      6,
      7,
      5,
      10,
      22,
      4,
      0,
      1,
      3,
      9,
      21,
      2,
      12,
      15,
      17
        };
        /// <summary>
        /// Permutation of 0..24 (each index appears once), so the scramble is reversible.
        /// PerformDataScramble writes input[table[i]] to output position i, and Decode writes
        /// scrambled[i] back to position table[i]. Example: table[0] is 14, so the character at
        /// position 14 of the signed key ends up first, and Decode moves the first character back
        /// to 14.
        /// </summary>
        private int[] m_aryDataShuffleIndex = new int[25]
        {
      14,
      3,
      6,
      12,
      20,
      5,
      10,
      13,
      18,
      24,
      8,
      11,
      1,
      21,
      4,
      7,
      16,
      23,
      0,
      2,
      15,
      17,
      19,
      22,
      9
        };
        /// <summary>
        /// Running counter shared by every EnrichHexKeyPart call on this instance and never reset
        /// by the Setup methods, so the letters that replace '0' digits depend on how many zeros
        /// earlier calls consumed.
        /// </summary>
        private int m_nHexOffset;
        private string m_strProductPrefix = "";
        private uint m_dwLicenseID = 0;
        private int m_nProductID = 0;
        private int m_nMajorVersion = 0;
        private int m_nMinorVersion = 0;
        private string m_strEncryptionKey = (string)null;
        private string m_strMachineID = (string)null;
        private ELicenseType m_licenseType = ELicenseType.PermanentGeneric;
        private bool m_bIsEvaluation = false;
        private LicenseEngineV5.ELicenseTypePrefix m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
        private int[] m_aryFeatures = new int[4];
        private DateTime m_expirationDate = DateTime.MinValue;
        private int m_nExpirationDuration = -1;
        /// <summary>
        /// Starts at 255 for a new object, but Initialize and SetupFromUserKeyActivation set it to
        /// 1 and decoding overwrites it from the key.
        /// </summary>
        private int m_nNumberOfLicenses = (int)byte.MaxValue;
        private bool m_bIsValid = false;
        /// <summary>
        /// Chosen by SetupGeneratedKeyV2: the caller's seed when nonzero, otherwise the low 32 bits
        /// of the current tick count.
        /// </summary>
        private uint m_dwSeed = 0;
        private LicenceManager m_licenseManager;

        internal void SetupGeneratedKey(
          string prefix,
          int prod,
          int majorVer,
          int minorVer,
          int[] features,
          string strEncryptionKey,
          DateTime date,
          int expirationDuration,
          int NumberOfLicenses,
          ELicenseType licenseType,
          string strMachineID)
        {
            // Fills every generating field and clears the ID, validity and evaluation state, so
            // nothing from a previous decode or generation survives.
            this.m_strProductPrefix = prefix;
            this.m_nProductID = prod;
            this.m_nMajorVersion = majorVer;
            this.m_nMinorVersion = minorVer;
            // The caller's array is stored, not copied, so later changes to it show through here.
            this.m_aryFeatures = features;
            this.m_strEncryptionKey = strEncryptionKey;
            this.m_expirationDate = DateTime.MinValue;
            this.m_nExpirationDuration = expirationDuration;
            this.m_nNumberOfLicenses = NumberOfLicenses;
            this.m_licenseType = licenseType;
            this.m_strMachineID = strMachineID;
            this.m_dwLicenseID = 0U;
            this.m_bIsValid = false;
            this.m_bIsEvaluation = false;
            this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
            this.m_expirationDate = date;
            // Must run after the expiration fields are set, because it turns on evaluation mode
            // from the date or duration and picks the prefix from that.
            this.SetupForTypePrefix();
        }

        /// <summary>
        /// Resets to an empty permanent-generic license with product ID -1 and one license, then
        /// derives the matching prefix; the product prefix and seed are left as they were.
        /// </summary>
        internal void Initialize()
        {
            this.m_nMajorVersion = 0;
            this.m_nMinorVersion = 0;
            this.m_aryFeatures = new int[4];
            this.m_strEncryptionKey = string.Empty;
            this.m_expirationDate = DateTime.MinValue;
            this.m_nExpirationDuration = -1;
            this.m_nNumberOfLicenses = 1;
            this.m_licenseType = ELicenseType.PermanentGeneric;
            this.m_strMachineID = string.Empty;
            this.m_nProductID = -1;
            this.m_dwLicenseID = 0U;
            this.m_bIsValid = false;
            this.m_bIsEvaluation = false;
            this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
            this.SetupForTypePrefix();
        }

        /// <summary>
        /// Decodes text that is already unscrambled, passing an empty encryption key and the
        /// permanent-generic type. Because the machine ID is cleared first, no machine ID is
        /// appended to the signed payload during verification.
        /// </summary>
        internal void SetupFromUserKeyActivation(string str)
        {
            this.m_nMajorVersion = 0;
            this.m_nMinorVersion = 0;
            this.m_aryFeatures = new int[4];
            this.m_strEncryptionKey = string.Empty;
            this.m_expirationDate = DateTime.MinValue;
            this.m_nExpirationDuration = -1;
            this.m_nNumberOfLicenses = 1;
            this.m_strMachineID = string.Empty;
            this.m_bIsValid = false;
            this.m_licenseType = ELicenseType.PermanentGeneric;
            this.m_bIsEvaluation = false;
            this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
            this.DecodeAfterUnscramble(str, "", "", ELicenseType.PermanentGeneric);
        }

        public override bool Decode(string encKey, string strEncryptionKey)
        {
            ELicenseType elicenseType1 = ELicenseType.PermanentGeneric;
            bool evaluation = false;
            // Null or empty keys are rejected before the license manager is touched.
            if (string.IsNullOrEmpty(encKey))
                return false;
            string strKey = encKey;
            // Strips every occurrence of a resource-defined substring before the scramble is
            // undone; the type is still read from the unstripped key.
            strKey = strKey.Replace(StringTable.GetResourceString(6024), "");
            this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(6079), (object)encKey));
            LicenseEngineV5.ExtractLicenseType(encKey, ref elicenseType1, ref evaluation);
            // First character of the stripped key, handed on as the prefix argument.
            string str2 = strKey[0].ToString();
            string key1 = strKey;
            StringBuilder sb = new StringBuilder(strKey);
            this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(5753), (object)key1));
            int length2 = strKey.Length;
            // Shorter keys are passed through unchanged; longer ones have only their first 25
            // positions rearranged and keep the rest in place.
            if (length2 >= 24)
            {
                for (int index = 0; index < 25; ++index)
                {
                    // Source indexes and target positions beyond the key length are skipped, so a
                    // 24-character key leaves any position whose source is missing as it was in
                    // the copy.
                    if (index < strKey.Length)
                    {
                        char c = strKey[index];
                        int key2 = this.m_aryDataShuffleIndex[index];
                        if (key2 < length2)
                            sb[key2] = c;
                    }
                }
                key1 = sb.ToString();
            }
            this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(6388), (object)key1));
            // The evaluation flag comes from the prefix character, not from the key body.
            this.SetEvaluation(evaluation);
            return this.DecodeAfterUnscramble(key1, strEncryptionKey, str2, elicenseType1);
        }

        /// <summary>
        /// Returns numKeys signed, scrambled keys built from the current field values, or an empty
        /// list when no private key is set. Zero or negative counts also give an empty list.
        /// </summary>
        internal ArrayList GeneratePublicKeysArray(int numKeys)
        {
            string str1 = (string)null;
            ArrayList arrayList = new ArrayList();
            if (string.IsNullOrEmpty(this.m_licenseManager.PrivateKey))
                return arrayList;
            string str2 = string.Empty;
            for (int index = 0; index < numKeys; ++index)
            {
                // Retries until signing produces a non-empty key. Each attempt rebuilds the
                // payload, and the shared hex-offset counter can make its letters differ from the
                // last attempt.
                while (str2.Length == 0)
                {
                    str1 = this.GenerateActivationKey();
                    str2 = this.ProduceLicenseKey(str1);
                }
                arrayList.Add((object)str2);
                // Cleared so the inner loop runs again for the next key.
                str2 = string.Empty;
            }
            return arrayList;
        }

        /// <summary>
        /// Maps the key's first character to a license type and evaluation flag. Unknown characters
        /// fall through to permanent generic with evaluation on.
        /// </summary>
        internal static void ExtractLicenseType(
          string encKey,
          ref ELicenseType licenseType,
          ref bool evaluation)
        {
            LicenseEngineV5.ELicenseTypePrefix elicenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
            // An empty string makes the indexer throw; the catch keeps the permanent-generic
            // default.
            try
            {
                elicenseTypePrefix = (LicenseEngineV5.ELicenseTypePrefix)encKey[0];
            }
            catch
            {
            }
            switch (elicenseTypePrefix)
            {
                case LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric:
                    licenseType = ELicenseType.PermanentGeneric;
                    evaluation = false;
                    break;
                case LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentActivation:
                    licenseType = ELicenseType.PermanentActivation;
                    evaluation = false;
                    break;
                case LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationGeneric:
                // The value 70 has no enum member but is accepted as another evaluation-generic
                // marker.
                case (LicenseEngineV5.ELicenseTypePrefix)70:
                    licenseType = ELicenseType.PermanentGeneric;
                    evaluation = true;
                    break;
                case LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationActivation:
                    licenseType = ELicenseType.PermanentActivation;
                    evaluation = true;
                    break;
                case LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentComputerName:
                    licenseType = ELicenseType.PermanentComputerName;
                    evaluation = false;
                    break;
                case LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationComputerName:
                    licenseType = ELicenseType.PermanentComputerName;
                    evaluation = true;
                    break;
                default:
                    // These two values are tested in the default branch rather than as case
                    // labels, with the same effect as cases.
                    if (elicenseTypePrefix == LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentUserDefined)
                    {
                        licenseType = ELicenseType.PermanentComputerKey;
                        evaluation = false;
                        break;
                    }
                    if (elicenseTypePrefix == LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationUserDefined)
                    {
                        licenseType = ELicenseType.PermanentComputerKey;
                        evaluation = true;
                        break;
                    }
                    licenseType = ELicenseType.PermanentGeneric;
                    evaluation = true;
                    break;
            }
        }

        internal bool SetupGeneratedKeyV2(
          string prefix,
          uint seed,
          int productID,
          int majorVersion,
          int minorVersion,
          int[] features,
          string strEncryptionKey,
          DateTime date,
          int expirationDuration,
          int NumberOfLicenses,
          ELicenseType licenseType,
          string strMachineID)
        {
            // A zero seed means "none given", so a time-based value is used instead.
            if (seed != 0U)
            {
                this.m_dwSeed = seed;
            }
            else
            {
                DateTime now = DateTime.Now;
                this.m_dwSeed = (uint)now.Ticks;
            }
            this.SetupGeneratedKey(prefix, productID, majorVersion, minorVersion, features, strEncryptionKey, date, expirationDuration, NumberOfLicenses, licenseType, strMachineID);
            return true;
        }

        /// <summary>
        /// Builds the unsigned payload. In order, it holds the type prefix, one field from the
        /// constant 8, the flag bits, then product, major and minor version, and after that the
        /// optional license count, duration, feature sets and expiration date. The flags are
        /// prepended last because they are only known after every optional part has been decided.
        /// Most hex parts go through EnrichHexKeyPart, so their '0' digits become letters.
        /// </summary>
        private string GenerateActivationKey()
        {
            int num1 = 0;
            StringBuilder sb = new StringBuilder();
            sb.Append(this.DecToHex(this.ProductID, StringTable.GetResourceString(8018)));
            sb.Append(this.DecToHex(this.MajorVersion, StringTable.GetResourceString(8018)));
            sb.Append(this.DecToHex(this.MinorVersion, StringTable.GetResourceString(8018)));
            int num2 = this.m_nNumberOfLicenses;
            // Flag 2 and a license-count field appear only for more than one license; the decoder
            // assumes 1 when the flag is absent.
            if (num2 > 1)
            {
                string str3 = this.DecToHex(num2, StringTable.GetResourceString(8021));
                sb.Append(this.EnrichHexKeyPart(str3));
                num1 |= 2;
            }
            bool evaluation = this.IsEvaluation;
            // Flag 4: a duration is written only for evaluation keys with a positive duration,
            // capped at 4095 days, e.g. 5000 is written as 4095.
            if (evaluation && this.ExpirationDuration > 0)
            {
                int num3 = this.ExpirationDuration;
                if (num3 > 4095)
                    num3 = 4095;
                string str4 = this.DecToHex(num3, StringTable.GetResourceString(8015));
                sb.Append(this.EnrichHexKeyPart(str4));
                num1 |= 4;
            }
            // Flag 1 is set when any of the four feature sets from the license manager is nonzero;
            // then all four are written, including the zero ones.
            for (int index = 0; index < 4; ++index)
            {
                if (this.LicenseManager.GetFeaturesToEnable(index) != 0)
                    num1 |= 1;
            }
            if ((num1 & 1) == 1)
            {
                for (int featureSet = 0; featureSet < 4; ++featureSet)
                {
                    string strHexValue = this.DecToHex(this.LicenseManager.GetFeaturesToEnable(featureSet), StringTable.GetResourceString(7598));
                    sb.Append(this.EnrichHexKeyPart(strHexValue));
                }
            }
            if (evaluation)
            {
                DateTime expirationDate = this.ExpirationDate;
                // Flag 8 needs an evaluation key with a set date whose year is 2001 to 2999. The
                // year is stored as an offset from 2000 and capped at 255.
                if (expirationDate != DateTime.MinValue && expirationDate.Year > 2000 && expirationDate.Year < 3000)
                {
                    num1 |= 8;
                    int num7 = this.ExpirationDay;
                    int propVar = this.ExpirationMonth;
                    int num5 = this.ExpirationYear;
                    num5 -= 2000;
                    if (num5 > (int)byte.MaxValue)
                        num5 = (int)byte.MaxValue;
                    // The month is not enriched, which matches the decoder reading it without
                    // ShrinkHexKeyPart.
                    sb.Append(this.DecToHex(propVar, StringTable.GetResourceString(7595)));
                    string strHexValue2 = this.DecToHex(num7, StringTable.GetResourceString(7598));
                    sb.Append(this.EnrichHexKeyPart(strHexValue2));
                    string strHexValue3 = this.DecToHex(num5, StringTable.GetResourceString(7598));
                    sb.Append(this.EnrichHexKeyPart(strHexValue3));
                }
            }
            string str6 = this.DecToHex(num1, StringTable.GetResourceString(7598));
            // Each Insert at position 0 goes in front of the previous one, so the final order is
            // prefix, the constant field, then the flags.
            sb.Insert(0, this.EnrichHexKeyPart(str6));
            sb.Insert(0, this.DecToHex(8, StringTable.GetResourceString(7595)));
            sb.Insert(0, (char)this.m_licenseTypePrefix);
            return sb.ToString();
        }

        /// <summary>
        /// Signs the payload and returns payload plus signature, scrambled, or an empty string when
        /// signing yields nothing.
        /// </summary>
        private string ProduceLicenseKey(string str)
        {
            string str2 = string.Empty;
            string strMachineID = this.MachineID;
            this.m_licenseManager.WriteLogEntry(string.Concat(StringTable.GetResourceString(958), this.m_licenseManager.PublicKey));
            ELicenseType licenseType = this.LicenseType;
            string str1 = str;
            // Types other than permanent generic and permanent activation bind the key to a
            // machine by signing payload plus normalized machine ID. The ID itself is not put into
            // the key, so the verifier must supply the same ID.
            if (licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation)
            {
                if (!string.IsNullOrEmpty(strMachineID))
                {
                    strMachineID = Holder161.Normalize(strMachineID);
                    str1 = string.Concat(str1, strMachineID);
                }
            }
            string str4 = this.m_ic.SignMessage(str1, this.m_licenseManager.PrivateKey);
            if (!string.IsNullOrEmpty(str4))
            {
                // Only the payload and signature are scrambled and returned; the machine ID stays
                // out of the key.
                str = string.Concat(str, str4);
                str2 = this.PerformDataScramble(str);
            }
            this.m_licenseManager.WriteLogEntry(string.Concat(StringTable.GetResourceString(924), str2));
            return str2;
        }

        /// <summary>
        /// Position i of the result takes character table[i] for the first 25 positions; the rest
        /// are copied unchanged. Inputs shorter than 25 characters make the indexer throw.
        /// </summary>
        private string PerformDataScramble(string strKey)
        {
            StringBuilder sb = new StringBuilder(strKey.Length);
            int length = strKey.Length;
            int index1;
            for (index1 = 0; index1 < 25; ++index1)
            {
                int index2 = this.m_aryDataShuffleIndex[index1];
                // The builder already holds index1 characters here, so Insert at index1 appends.
                sb.Insert(index1, strKey[index2].ToString());
            }
            for (index1 = 25; index1 < length; ++index1)
                sb.Insert(index1, strKey[index1].ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Splits the input into nNumParts equal pieces, using integer division so leftover
        /// characters are dropped. Each piece is parsed as hex and written back with a resource
        /// format widened by nSizeOfLongPart. Non-hex text makes Convert.ToUInt32 throw, and the
        /// caller's catch reports that.
        /// </summary>
        private string DeEnrichHexKeyPart(string strKey, int nNumParts, int nSizeOfLongPart)
        {
            string str = string.Empty;
            int length = strKey.Length / nNumParts;
            int startIndex = 0;
            for (int index = 0; index < nNumParts; ++index)
            {
                string hexValue = strKey.Substring(startIndex, length);
                if (hexValue.Length != 0)
                {
                    uint num = Convert.ToUInt32(hexValue, 16);
                    string part = string.Format(string.Format(StringTable.GetResourceString(125), (object)nSizeOfLongPart), (object)num);
                    str = string.Concat(str, part);
                }
                startIndex += length;
            }
            return str;
        }

        private void SetEvaluation(bool bVal)
        {
            this.m_bIsEvaluation = bVal;
        }

        /// <summary>
        /// The format string decides the digits and width, so the result is only as wide as the
        /// resource format makes it.
        /// </summary>
        private string DecToHex(int number, string format)
        {
            return number.ToString(format);
        }

        /// <summary>
        /// Replaces each '0' digit with the character whose code is the current offset, then
        /// advances the offset. Past 90 it wraps to 71, and landing on 73, 76 or 79 moves it one
        /// further, so in steady state zeros become the letters G through Z except I, L and O.
        /// Other characters are copied as they are.
        /// </summary>
        private string EnrichHexKeyPart(string strHexValue)
        {
            StringBuilder sb = new StringBuilder();
            int index = 0;
            while (index < strHexValue.Length)
            {
                char ch1 = strHexValue[index];
                switch (ch1)
                {
                    case '0':
                        sb.Append((char)this.m_nHexOffset);
                        ++this.m_nHexOffset;
                        if (this.m_nHexOffset > 90)
                            this.m_nHexOffset = 71;
                        if (this.m_nHexOffset == 73 || this.m_nHexOffset == 76 || this.m_nHexOffset == 79)
                        {
                            ++this.m_nHexOffset;
                            break;
                        }
                        break;
                    default:
                        sb.Append(ch1);
                        break;
                }
                ++index;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reverses EnrichHexKeyPart by turning every character at or above 'G' back into '0';
        /// digits and A–F are kept.
        /// </summary>
        private string ShrinkHexKeyPart(string hexValue)
        {
            StringBuilder sb = new StringBuilder();
            int index = 0;
            while (index < hexValue.Length)
            {
                char ch = hexValue[index];
                if (ch < 'G')
                    sb.Append(ch);
                else
                    sb.Append('0');
                ++index;
            }
            return sb.ToString();
        }

        private void SetupForTypePrefix()
        {
            // Only ever turns evaluation on; callers clear it beforehand, so a date or a positive
            // duration makes the key an evaluation key.
            if (this.m_expirationDate != DateTime.MinValue)
                this.m_bIsEvaluation = true;
            if (this.m_nExpirationDuration > 0)
                this.m_bIsEvaluation = true;
            if (!this.m_bIsEvaluation)
            {
                // Maps the license type's numeric value to the permanent prefix. Unlisted values
                // are cast straight across, so a type whose value equals a prefix code keeps that
                // code.
                switch ((int)this.m_licenseType)
                {
                    case 65:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentActivation;
                        return;
                    case 67:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentComputerName;
                        return;
                    case 85:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentUserDefined;
                        return;
                    case 71:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
                        return;
                    default:
                        this.m_licenseTypePrefix = (LicenseEngineV5.ELicenseTypePrefix)this.m_licenseType;
                        return;
                }
            }
            else
            {
                // Evaluation mapping: the activation-like values 65, 66 and 70 all select the
                // evaluation-activation prefix, and 85 and 86 select evaluation user-defined.
                switch ((int)this.m_licenseType)
                {
                    case 65:
                    case 66:
                    case 70:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationActivation;
                        break;
                    case 67:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationComputerName;
                        break;
                    case 85:
                    case 86:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationUserDefined;
                        break;
                    case 71:
                        this.m_licenseTypePrefix = LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationGeneric;
                        break;
                    default:
                        this.m_licenseTypePrefix = (LicenseEngineV5.ELicenseTypePrefix)this.m_licenseType;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns numDigits characters and advances the pointer. When too few remain it returns an
        /// empty string and leaves the pointer where it was, so a later Convert.ToInt32 on that
        /// empty text throws into the caller's catch.
        /// </summary>
        private string ReadKeyPart(string key, int numDigits, ref int dataPointer)
        {
            if (dataPointer + numDigits > key.Length)
                return string.Empty;
            string str = key.Substring(dataPointer, numDigits);
            dataPointer += numDigits;
            return str;
        }

        /// <summary>
        /// Checks the signature and parses the fields of an unscrambled key. It returns true when
        /// parsing finishes; a duration shorter than 3 digits still returns true but leaves IsValid
        /// false. Any earlier rejection or exception returns false.
        /// </summary>
        private bool DecodeAfterUnscramble(
          string strKey,
          string strEncryptionKey,
          string strPrefix,
          ELicenseType type)
        {
            bool flag = true;
            this.m_bIsValid = false;
            this.m_licenseType = type;
            try
            {
                int length1 = strKey.Length;
                if (length1 == 0)
                {
                    string message = string.Format(StringTable.GetResourceString(1507));
                    this.m_licenseManager.WriteLogEntry(message);
                    return false;
                }
                // Keys shorter than 17 characters are rejected before any field or signature is
                // read.
                if (length1 < 17)
                {
                    string message = string.Format(StringTable.GetResourceString(1458));
                    this.m_licenseManager.WriteLogEntry(message);
                    return false;
                }
                if (string.IsNullOrEmpty(this.m_licenseManager.PublicKey))
                {
                    string message = string.Format(StringTable.GetResourceString(1139));
                    this.m_licenseManager.WriteLogEntry(message);
                    return false;
                }
                // Characters 2 and 3 hold the flag bits that decide the payload length. The base
                // is 10 characters, plus 4 for the license count (flag 2), 8 for features (flag
                // 1), 3 for duration (flag 4) and 5 for the date (flag 8). Example: flags 0x0B
                // give 10 + 4 + 8 + 5 = 27.
                long hexValue17 = Convert.ToInt64(this.ShrinkHexKeyPart(strKey.Substring(2, 2)), 16);
                int num4 = 10;
                if ((hexValue17 & 2L) == 2L)
                    num4 += 4;
                if ((hexValue17 & 1L) == 1L)
                    num4 += 8;
                if ((hexValue17 & 4L) == 4L)
                    num4 += 3;
                if ((hexValue17 & 8L) == 8L)
                    num4 += 5;
                if (strKey.Length < num4)
                {
                    string message = string.Format(StringTable.GetResourceString(1100));
                    this.m_licenseManager.WriteLogEntry(message);
                    return false;
                }
                string keyPayload = strKey.Substring(0, num4);
                // The signature is always the last 16 characters, so the key must be payload
                // followed by signature.
                string message1 = strKey.Substring(length1 - 16, 16);
                // Mirrors ProduceLicenseKey: for machine-bound types the normalized machine ID set
                // beforehand is appended, so a different ID makes verification fail.
                if (this.m_strMachineID.Length > 0 && type != ELicenseType.PermanentGeneric && type != ELicenseType.PermanentActivation)
                {
                    this.m_strMachineID = Holder161.Normalize(this.m_strMachineID);
                    keyPayload = string.Concat(keyPayload, this.m_strMachineID);
                }
                if (message1.Length != 16)
                    return false;
                this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(1273), (object)keyPayload));
                try
                {
                    // Exceptions from verification are treated as a failed check and return false
                    // without a log entry.
                    if (!this.m_ic.VerifyMessage(message1, keyPayload, this.m_licenseManager.PublicKey))
                    {
                        this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(1229), (object)this.m_licenseManager.PublicKey));
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
                this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(1153)));
                strKey.Substring(num4, 16);
                string key = strKey;
                this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(2334), (object)key));
                // Fields are read in the same order GenerateActivationKey wrote them, each read
                // moving the shared pointer forward.
                int nPartDataPointer = 0;
                // Skips the prefix character; the license type already came from the caller.
                this.ReadKeyPart(key, 1, ref nPartDataPointer);
                string hexValue1 = this.DeEnrichHexKeyPart(this.ReadKeyPart(key, 1, ref nPartDataPointer), 1, 4);
                this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(2907), (object)hexValue1));
                // Skips the two flag characters already read.
                this.ReadKeyPart(key, 2, ref nPartDataPointer);
                string s2 = this.ReadKeyPart(key, 2, ref nPartDataPointer);
                // Product and versions are parsed as decimal, not hex.
                this.m_nProductID = Convert.ToInt32(s2);
                string hexValue4 = this.ReadKeyPart(key, 2, ref nPartDataPointer);
                this.m_nMajorVersion = Convert.ToInt32(hexValue4);
                string hexValue5 = this.ReadKeyPart(key, 2, ref nPartDataPointer);
                this.m_nMinorVersion = Convert.ToInt32(hexValue5);
                // Default license-count text used when flag 2 is absent.
                string strHexValue1 = StringTable.GetResourceString(2516);
                if ((hexValue17 & 2L) == 2L)
                {
                    string hexValue6 = this.ShrinkHexKeyPart(this.ReadKeyPart(key, 4, ref nPartDataPointer));
                    strHexValue1 = this.DeEnrichHexKeyPart(hexValue6, 1, 4);
                }
                this.m_nNumberOfLicenses = Convert.ToInt32(strHexValue1);
                if ((hexValue17 & 4L) == 4L)
                {
                    string strHexValue2 = this.ShrinkHexKeyPart(this.ReadKeyPart(key, 3, ref nPartDataPointer));
                    string strHexValue3 = this.DeEnrichHexKeyPart(strHexValue2, 1, 3);
                    // A duration that comes back shorter than three digits marks the key invalid
                    // but parsing continues.
                    if (strHexValue3.Length < 3)
                        flag = false;
                    this.m_nExpirationDuration = Convert.ToInt32(strHexValue3);
                }
                if ((hexValue17 & 1L) == 1L)
                {
                    // Features take 8 characters, two per set for four sets, and are stored in the
                    // license manager rather than in this object.
                    string hexValue7 = this.ReadKeyPart(key, 8, ref nPartDataPointer);
                    string[] featureParts = new string[4];
                    for (int index = 0; index < 4; ++index)
                        featureParts[index] = this.DeEnrichHexKeyPart(this.ShrinkHexKeyPart(hexValue7.Substring(index * 2, 2)), 1, 4);
                    for (long featureSet = 0; featureSet < 4L; ++featureSet)
                    {
                        int feature = Convert.ToInt32(featureParts[featureSet]);
                        this.m_licenseManager.SetFeature(featureSet, feature);
                    }
                }
                if ((hexValue17 & 8L) == 8L)
                {
                    // Five date characters: one unshrunk month digit, two for the day and two for
                    // the year offset from 2000.
                    string str12 = this.ReadKeyPart(key, c_nSizeOfExpirationDate, ref nPartDataPointer);
                    if (!string.IsNullOrEmpty(str12))
                    {
                        int pos = 0;
                        int length = 1;
                        string strMonth = this.DeEnrichHexKeyPart(str12.Substring(pos, length), 1, length);
                        pos += length;
                        length = 2;
                        string strDay = this.DeEnrichHexKeyPart(this.ShrinkHexKeyPart(str12.Substring(pos, length)), 1, length);
                        pos += length;
                        length = 2;
                        string strYear = this.DeEnrichHexKeyPart(this.ShrinkHexKeyPart(str12.Substring(pos, length)), 1, length);
                        int day = Convert.ToInt32(strDay);
                        int month = Convert.ToInt32(strMonth);
                        int year = Convert.ToInt32(strYear) + 2000;
                        // Out-of-range parts leave the previous expiration date in place instead
                        // of failing. A valid date expires at 23:59:59 of that day, e.g. day 15,
                        // month 3, offset 25 gives 15 March 2025 23:59:59.
                        if (day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
                            this.m_expirationDate = new DateTime(year, month, day, 23, 59, 59);
                    }
                }
                if (!flag)
                {
                    this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(2452)));
                }
                else
                {
                    this.m_licenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(12789)));
                }
                // IsValid reports this flag, which is false only when the duration check failed.
                this.m_bIsValid = flag;
            }
            catch (Exception ex)
            {
                // Any parsing exception, such as non-numeric text or a missing part, clears
                // validity and returns false.
                this.m_licenseManager.WriteLogEntry(string.Format(string.Concat(StringTable.GetResourceString(16075), ExceptionFormatter.GetExceptionText(ex))));
                this.m_bIsValid = false;
                return false;
            }
            return true;
        }

        public override bool IsValid() => this.m_bIsValid;

        public override string Prefix() => this.m_strProductPrefix;

        public override uint LicenseID() => this.m_dwLicenseID;

        public override int ProductID => this.m_nProductID;

        public override int MajorVersion => this.m_nMajorVersion;

        public override int MinorVersion => this.m_nMinorVersion;

        /// <summary>
        /// Reads from the license manager, where DecodeAfterUnscramble stores decoded feature sets.
        /// </summary>
        public override int Features(int featureSet) => this.m_licenseManager.GetFeatures(featureSet);

        public override int ExpirationMonth
        {
            // These three return -1 when no expiration date is set.
            get => this.m_expirationDate != DateTime.MinValue ? this.m_expirationDate.Month : -1;
        }

        public override int ExpirationYear
        {
            get => this.m_expirationDate != DateTime.MinValue ? this.m_expirationDate.Year : -1;
        }

        public override int ExpirationDay
        {
            get => this.m_expirationDate != DateTime.MinValue ? this.m_expirationDate.Day : -1;
        }

        public override DateTime ExpirationDate => this.m_expirationDate;

        public override int ExpirationDuration => this.m_nExpirationDuration;

        public override int NumberOfLicenses => this.m_nNumberOfLicenses;

        public override string EncryptionKey => this.m_strEncryptionKey;

        public override string MachineID
        {
            get => this.m_strMachineID;
            set => this.m_strMachineID = value;
        }

        public override ELicenseType LicenseType => this.m_licenseType;

        public override bool IsEvaluation => this.m_bIsEvaluation;

        /// <summary>
        /// Derived by SetupForTypePrefix when generating; the key's first character is this value
        /// cast to a char.
        /// </summary>
        public LicenseEngineV5.ELicenseTypePrefix LicenseTypePrefix => this.m_licenseTypePrefix;

        public LicenceManager LicenseManager
        {
            get => this.m_licenseManager;
            set => this.m_licenseManager = value;
        }

        /// <summary>
        /// Codes used as the key's first character. The permanent and evaluation codes of each pair
        /// differ, and ExtractLicenseType maps them back to a type and evaluation flag.
        /// </summary>
        public enum ELicenseTypePrefix
        {
            PrefixPermanentGeneric = 71, // 0x00000047
            PrefixEvaluationGeneric = 69, // 0x00000045
            PrefixPermanentActivation = 65, // 0x00000041
            PrefixEvaluationActivation = 66, // 0x00000042
            PrefixPermanentComputerName = 67, // 0x00000043
            PrefixEvaluationComputerName = 68, // 0x00000044
            PrefixPermanentUserDefined = 85, // 0x00000055
            PrefixEvaluationUserDefined = 86, // 0x00000056
        }
    }
}
