/*
 * Builds and reads signed activation keys. The data part holds a type letter, a one-character tag,
 * a two-character hex flags field, three two-character numbers, and optional seat, duration, four
 * activation values and expiry fields, followed by a 16-character signature.
 * ProduceActivationStringInfo and GenerateLicenseKey create such a key from the member fields,
 * signing the data (plus the normalized machine ID for machine-bound types) and permuting its
 * first 25 characters through ExpirationMapping. Decode reverses the permutation and
 * DecryptActivationKey checks the signature before writing the parsed fields back into the members
 * that the overridden properties return. Zeros inside hex fields are swapped for letters G–Z
 * through the shared m_NextFillChar counter. m_CLicMgr, mCryptoObj and a 25-entry
 * ExpirationMapping are needed before keys can be built or read.
 */
using System;
using System.Collections;
using System.Text;

namespace MelleVio
{
    public class LicenseEngineV5 : LicenseEngineBase
    {
        // These enumerations define what type of license string the LicenseEngine should create.
        public enum ELicenseTypePrefix
        {
            /// <summary>
            /// Each member's value is the character code of its letter, so a key's first character
            /// casts straight to this enum (ParseLicenseType), and the enum casts back to the
            /// character written at the front of a new key (ProduceActivationStringInfo).
            /// </summary>
            PrefixPermanentGeneric      = 'G',
            PrefixEvaluationGeneric     = 'E',
            PrefixPermanentActivation   = 'A',
            PrefixEvaluationActivation  = 'B',
            PrefixPermanentComputerName = 'C',
            PrefixEvaluationComputerName= 'D',
            PrefixPermanentUserDefined  = 'U',
            PrefixEvaluationUserDefined = 'V'
        }

        /// <summary>
        /// Set to 0 by ApplyLicenseFields and ResetState and returned by LicenseID();
        /// SetLicenseData keeps its licenseID argument in m_Signature instead.
        /// </summary>
        private uint m_LicenseID;

        /// <summary>
        /// Holds the actArray given to ApplyLicenseFields, or a fresh four-element zero array after
        /// ResetState or InitializeFromKey.
        /// </summary>
        private int[] m_CryptoKey;

        private const int ACT_PRODUCT_ID_START = 21;
        private const int ACT_VERSION_MAJOR_START = 26;
        private const int ACT_VERSION_MAJOR_LEN = 2;
        private const int ACT_VERSION_MINOR_LEN = 5;
        private const int ACT_LICENSE_TYPE_LEN = 4;
        private const int ACT_COUNT_OPTIONS_LEN = 6;
        private const int ACT_EXP_DATE_LEN = 4;
        private const int ACT_DURATION_LEN = 4;
        private const int ACT_FEATURES_LEN = 6;
        private const int ACT_MIN_KEY_LEN = 17;
        private const int ACT_CHECKSUM_LEN = 4;
        private const int ACT_STICKY_WS_INUSE_FLAG_LEN = 4;
        private const int ACT_NUM_SITES_LEN = 3;
        private const int ACT_COUNT_NUMBER_LEN = 13;
        private const int ACT_STICKY_WS_MACHINE_ADDRESS_LEN = 6;
        private const int ACT_COMPUTER_NAME_LEN = 16;
        private const int ACT_STICKY_WS_USER_NAME_LEN = 2;
        private const int ACT_STICKY_WS_ID_LEN = 2;

        private const string ACTCHAR       = "-";
        private const char   ACTHYPHEN     = '-';
        private const char   ACTSIGXHYPHEN = 'R';
        private const char   ACTSIGNATURE  = '\\';
        private const string ACTSIGNATUREX = "\\";
        private const char   ACTNONE       = '1';
        private const char   ACTONE        = '2';
        private const char   ACTFIVE       = '5';
        private const char   ACTSIX        = '6';
        private const char   ACTSEVEN      = '7';
        
        private const char ACTHEXONLYISINSET = 'M';

        private const string FOR9 = "9";
        private const string FOR8 = "8";
        private const string FOR7 = "7";

        private const int ACT_DATE_ENTRY_LEN = 8;
        private const int ACT_SIGNATURE_LEN = 16;

        private const int ACT_COMPUTER_NAME_IN_USE       = 0x0001;
        private const int ACT_USER_NAME_IN_USE           = 0x0002;
        private const int ACT_EXPIRATION_DATE_IN_USE     = 0x0004;
        private const int ACT_IP_ADDRESS_IN_USE          = 0x0008;
        private const int ACT_COUNT_NUMBER_IN_USE        = 0x0010;
        private const int ACT_DATED_ENTRIES_IN_USE       = 0x0020;
        private const int ACT_MACHINE_ADDRESS_IN_USE     = 0x0040;
        private const int ACT_STICKY_WORKSTATION_IN_USE  = 0x0080;

        private const int ACT_MACHINE_ADDRESS_COUNT      =   4;
        private const int ACT_FEATURES_COUNT             =   0;
        private const int ACT_DIGEST_LEN                 =   3;
        private const int ACT_CRPYTO_KEY_LEN             =   6;
        private const int ACT_CHECKSUM_COMPUTER_NAME_LEN =  25;

        EvmeVia.ObvaRa mCryptoObj;
        /// <summary>
        /// Permutation of the first 25 key positions: GenerateLicenseKey writes source character
        /// ExpirationMapping[i] to output position i, and Decode writes input character i back to
        /// position ExpirationMapping[i], which undoes it. It needs at least 25 entries, each below
        /// the key length.
        /// </summary>
        private int[] ExpirationMapping;
        private int[] ReverseExpirationMapping;

        /// <summary>
        /// Shared by every ConvertSpecialChars call and never reset there, so the letter a given
        /// zero becomes depends on how many zeros were converted before it in this instance.
        /// </summary>
        private int m_NextFillChar;                    // Next letter used to replace a '0'

        private string m_Prefix;

        /// <summary>
        /// Filled by SetLicenseData, either from a nonzero licenseID or from the current time's
        /// binary form cast to uint.
        /// </summary>
        private UInt32 m_Signature;

        private int m_ProductID;                         // Product's ID
        private int m_MajorVer;                          // Product's Major Version
        private int m_MinorVer;                          // Product's Minor Version

        private DateTime m_ExpirationDate;             // Date the license will expire
        private int m_Duration;                          // License duration
        private int m_Seats;                             // Number of licenses can this key validate
        private string m_DecKey;                       // Encryption key
        private string m_MachineID;                    // MachineID used to validate the key
        private ELicenseType m_LicenseType;            // License Type

        private bool m_bIsEvaluation;                 // Is this an Evaluation (ie time limited license).
        private bool m_bValid;

        ELicenseTypePrefix m_LicenseTypePrefix;

        private LicenceManager m_CLicMgr;

        /// <summary>
        /// Stores the given values, then clears the validity and evaluation flags before
        /// UpdateLicenseTypePrefix runs. That order matters because UpdateLicenseTypePrefix can
        /// only set m_bIsEvaluation to true, so a stale true from an earlier license would
        /// otherwise survive.
        /// </summary>
        internal void ApplyLicenseFields(string prefix, int nProductID, int nMajorVer, int nMinorVer, int[] actArray, string strDecKey, DateTime expDate, int nDuration, int nSeats, ELicenseType lictype, string szMachineID)
        {
            m_Prefix = prefix;

            m_LicenseID = 0;

            m_ProductID = nProductID;
            m_MajorVer = nMajorVer;
            m_MinorVer = nMinorVer;

            m_CryptoKey = actArray;
            m_ExpirationDate = expDate;
            m_Duration = nDuration;
            m_Seats = nSeats;
            m_DecKey = strDecKey;
            m_MachineID = szMachineID;
            m_LicenseType = lictype;

            m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;  // default

            m_bValid = false;
            m_bIsEvaluation = false;

            UpdateLicenseTypePrefix();
        }

        /// <summary>
        /// The defaults of no expiry (DateTime.MinValue) and duration -1 keep
        /// UpdateLicenseTypePrefix from marking the license as an evaluation, so the prefix comes
        /// from its permanent branch.
        /// </summary>
        internal void ResetState()
        {
            m_ExpirationDate = DateTime.MinValue;
            m_Duration = -1;
            m_Seats = 1;

            m_ProductID = -1;
            m_MajorVer = 0;
            m_MinorVer = 0;

            m_LicenseType = ELicenseType.PermanentGeneric;
            m_DecKey = String.Empty;
            m_MachineID = String.Empty;

            m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;

            m_bValid = false;
            m_bIsEvaluation = false;

            m_CryptoKey = new int[4];

            m_LicenseID = 0;

            UpdateLicenseTypePrefix();
        }

        /// <summary>
        /// Clears the decoded fields and then parses _decKey directly, with no de-permutation, an
        /// empty encryption key and prefix, and the PermanentGeneric type, so no machine ID is
        /// added to the signed data. The boolean result is dropped; callers read the outcome
        /// through IsValid and the properties.
        /// </summary>
        internal void InitializeFromKey(string _decKey)
        {
            m_ExpirationDate = DateTime.MinValue;
            m_Duration = -1;

            m_MajorVer = 0;
            m_MinorVer = 0;
            m_Seats = 1;

            m_LicenseType = ELicenseType.PermanentGeneric;

            m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            m_DecKey = String.Empty;
            m_MachineID = String.Empty;

            m_bValid = false;
            m_bIsEvaluation = false;

            m_CryptoKey = new int[4];

            DecryptActivationKey(_decKey, "", "", ELicenseType.PermanentGeneric);
        }

        /// <summary>
        /// Removes the separators and derives the license type and evaluation flag from encKey's
        /// first character. It then restores the character order that GenerateLicenseKey scrambled
        /// and hands the result to DecryptActivationKey, whose result it returns.
        /// </summary>
        public override bool Decode(string encKey, string strEncryptionKey)
        {
            ELicenseType licenseType;
            bool bEval;
            string decKey;
            string sPrefix;
            string sResult;
            int keyLen;
            char cPrefix;
            StringBuilder sbDecKey;
            int i;

            // check the length
            if (StringChecks.IsNullOrEmpty(encKey))
            {
                // A null or empty key fails at once, before anything is logged or any state
                // changes.
                return false;
            }

            decKey = encKey;

            // remove dashes
            decKey = StringReplacer.Replace(decKey, StringTable.Lookup(58593), "");
            LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(57884), encKey));

            licenseType = ELicenseType.PermanentGeneric;
            bEval = false;
            // The original encKey is passed here, so the type comes from its first character,
            // separators included.
            ParseLicenseType(encKey, ref licenseType, ref bEval);

            cPrefix = Holder456.CharAt(decKey, 0);
            sPrefix = CharFormatter.ToText(ref cPrefix);

            if (licenseType == ELicenseType.PermanentComputerName)
            {
                MachineNameProvider.GetName();
            }

            sResult = decKey;
            sbDecKey = TextBuilderFactory.Create(decKey);
            LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(58607), sResult));

            // Keys shorter than 24 characters skip the de-permutation and go to
            // DecryptActivationKey unchanged.
            keyLen = StringLengthReader.GetLength(decKey);
            if (keyLen >= 24)
            {
                // All 25 mapping slots are tried even when the key is shorter. For a 24-character
                // key, i = 24 is skipped, and any slot whose target index is 24 or more is left as
                // it was.
                for (i = 0; i < 25; i++)
                {
                    if (i >= StringLengthReader.GetLength(decKey))
                        continue;

                    char cKey = Holder456.CharAt(decKey, i);
                    int iMapping = ExpirationMapping[i];
                    if (iMapping >= keyLen)
                        continue;

                    KeyPartWriter.SetChar(sbDecKey, iMapping, cKey);
                }
                sResult = ValueConverter3.ToText(sbDecKey);
            }

            LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(58571), sResult));
            // Set before decryption because DecryptActivationKey never touches m_bIsEvaluation;
            // the evaluation state of a decoded key comes only from its prefix letter.
            SetEvaluation(bEval);
            return DecryptActivationKey(sResult, strEncryptionKey, sPrefix, licenseType);
        }

        /// <summary>
        /// Returns count newly generated keys, or an empty list when the manager has no key. Each
        /// pass either builds a key into the empty szKey, repeating until one is produced, or
        /// appends the waiting key and counts it. Every build advances m_NextFillChar, so
        /// successive keys can differ in their zero-replacement letters.
        /// </summary>
        internal ArrayList CollectSegments(int count)
        {
            string szInfo;
            ArrayList keys = ArrayListFactory.Create();

            if (StringChecks.IsNullOrEmpty(ManagerInfo.GetKey(m_CLicMgr)))
                return keys;

            string szKey = string.Empty;

            int i = 0;
            while (i < count)
            {
                if (StringLengthReader.GetLength(szKey) == 0)
                {
                    szInfo = ProduceActivationStringInfo();
                    szKey = GenerateLicenseKey(szInfo);
                    continue;
                }

                ListAppender.Add(keys, szKey);
                szKey = string.Empty;
                i++;
            }
            return keys;
        }

        /// <summary>
        /// Maps a key's first character to a license type and evaluation flag. Any exception from
        /// reading that character is swallowed and leaves PrefixPermanentGeneric. Letters outside
        /// the enum, like 'E', fall to the default branch: generic, evaluation. For example, 'D'
        /// gives PermanentComputerName with bEvaluation true.
        /// </summary>
        internal static void ParseLicenseType(string sLicType, ref ELicenseType eLicenseType, ref bool bEvaluation)
        {
            ELicenseTypePrefix eLicTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            try
            {
                eLicTypePrefix = (ELicenseTypePrefix)Holder456.CharAt(sLicType, 0);
            }
            catch
            {
            }

            switch (eLicTypePrefix)
            {
                case ELicenseTypePrefix.PrefixPermanentGeneric:
                    eLicenseType = ELicenseType.PermanentGeneric;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixPermanentActivation:
                    eLicenseType = ELicenseType.PermanentActivation;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationActivation:
                    eLicenseType = ELicenseType.PermanentActivation;
                    bEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentComputerName:
                    eLicenseType = ELicenseType.PermanentComputerName;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationComputerName:
                    eLicenseType = ELicenseType.PermanentComputerName;
                    bEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentUserDefined:
                    eLicenseType = ELicenseType.PermanentComputerKey;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                    eLicenseType = ELicenseType.PermanentComputerKey;
                    bEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationGeneric:
                default:
                    eLicenseType = ELicenseType.PermanentGeneric;
                    bEvaluation = true;
                    break;
            }
        }

        /// <summary>
        /// A licenseID of 0 makes the signature come from the current time instead. The method
        /// always returns true.
        /// </summary>
        internal bool SetLicenseData(string prefix, uint licenseID, int nProductID, int nMajorVer, int nMinorVer, int[] actArray, string strDecKey, DateTime expDate, int nDuration, int nSeats, ELicenseType lt, string szMachineID)
        {
            if (licenseID != 0)
                m_Signature = licenseID;
            else
            {
                DateTime now = ClockReader.GetNow();
                m_Signature = (uint)Holder097.ToBinary(ref now);
            }

            this.ApplyLicenseFields(prefix, nProductID, nMajorVer, nMinorVer, actArray, strDecKey, expDate, nDuration, nSeats, lt, szMachineID);
            return true;
        }

        /// <summary>
        /// Builds the unsigned data part of a key. First the three formatted numbers, then the
        /// optional seats (flag 2), duration (flag 4), four activation values (flag 1) and expiry
        /// date (flag 8), in the same order DecryptActivationKey reads them. The flags, the
        /// formatted 8 and the type letter are inserted at the front last, once all flag bits are
        /// known.
        /// </summary>
        private string ProduceActivationStringInfo()
        {
            StringBuilder sbKey = Holder518.CreateBuilder();
            int flags;
            int nSeats;
            bool bEvaluation;
            int iCnt;

            flags = 0;
            Holder523.Append(sbKey, FormatNumber(MachineIdReader.Read(this), StringTable.Lookup(55660)));
            Holder523.Append(sbKey, FormatNumber(ExpiryReader.Read(this), StringTable.Lookup(55660)));
            Holder523.Append(sbKey, FormatNumber(ProductReader.Read(this), StringTable.Lookup(55660)));

            nSeats = m_Seats;
            // Seats are written only when above one; with flag 2 clear, the decoder falls back to
            // its default seat string.
            if (nSeats > 1)
            {
                string sSeats = FormatNumber(nSeats, StringTable.Lookup(59019));
                Holder523.Append(sbKey, ConvertSpecialChars(sSeats));
                flags |= 2;
            }

            bEvaluation = TrialChecker.IsTrial(this);
            if (bEvaluation && CountReader.Read(this) > 0)
            {
                int nDuration = CountReader.Read(this);
                // 4095 is the largest value three hex digits can hold, and DecryptActivationKey
                // reads exactly three characters for this field.
                if (nDuration > 4095)
                    nDuration = 4095;
                string sDuration = FormatNumber(nDuration, StringTable.Lookup(56263));
                Holder523.Append(sbKey, ConvertSpecialChars(sDuration));
                flags |= 4;
            }

            // Flag 1 is set if any of the four activation values is nonzero; then all four are
            // written, including zeros, because the decoder always reads eight characters (two per
            // value) when the flag is set.
            for (iCnt = 0; iCnt < 4; iCnt++)
            {
                if (ActivationBitReader.Read(m_CLicMgr, iCnt) != 0)
                    flags |= 1;
            }

            if ((flags & 1) == 1)
            {
                for (iCnt = 0; iCnt < 4; iCnt++)
                {
                    string sValue = FormatNumber(ActivationBitReader.Read(m_CLicMgr, iCnt), StringTable.Lookup(56210));
                    Holder523.Append(sbKey, ConvertSpecialChars(sValue));
                }
            }

            if (bEvaluation)
            {
                DateTime expDate = ExpiryDateReader.Read(this);
                // An expiry is encoded only when one is set and its year lies strictly between
                // 2000 and 3000; otherwise flag 8 stays clear and no date characters are written.
                if (Holder531.AreDifferent(expDate, DateTime.MinValue) && Holder524.GetYear(ref expDate) > 2000 && Holder524.GetYear(ref expDate) < 3000)
                {
                    flags |= 8;

                    int nDay = MonthReader.Read(this);
                    int nMonth = YearReader.Read(this);
                    int nYear = DayReader.Read(this);
                    // The year is stored as an offset from 2000, capped at 255 so it fits two hex
                    // characters. For example, 2031 becomes 31, and the decoder adds 2000 back.
                    nYear -= 2000;
                    if (nYear > 255)
                        nYear = 255;

                    // nMonth is appended without zero conversion, and the decoder reads it as one
                    // character without restoring zeros; nDay and nYear are two characters each.
                    Holder523.Append(sbKey, FormatNumber(nMonth, StringTable.Lookup(55823)));
                    Holder523.Append(sbKey, ConvertSpecialChars(FormatNumber(nDay, StringTable.Lookup(56210))));
                    Holder523.Append(sbKey, ConvertSpecialChars(FormatNumber(nYear, StringTable.Lookup(56210))));
                }
            }

            // Each insert goes to position 0, so the final order is type letter, formatted 8,
            // flags. DecryptActivationKey reads the flags from offset 2 with length 2, which
            // relies on the first two parts being one character each.
            StringBuilderWriter.Insert(sbKey, 0, ConvertSpecialChars(FormatNumber(flags, StringTable.Lookup(56210))));
            StringBuilderWriter.Insert(sbKey, 0, FormatNumber(8, StringTable.Lookup(55823)));
            CharWriter.Insert(sbKey, 0, (char)m_LicenseTypePrefix);
            return ValueConverter3.ToText(sbKey);
        }

        /// <summary>
        /// Signs the activation data and scrambles the result. For types other than
        /// PermanentGeneric and PermanentActivation with a non-empty machine ID, the normalized ID
        /// is added to the signed text but not to the key; DecryptActivationKey adds it back under
        /// the same condition. An empty signature leaves ActKey empty, which makes CollectSegments
        /// try again.
        /// </summary>
        private string GenerateLicenseKey(string szActivationKey)
        {
            string ActKey = string.Empty;
            string szMachine = ComponentReader.Read(this);
            LicenseLogger.Log(m_CLicMgr, Holder242.Concat(StringTable.Lookup(54904), LicenseKeyReader.Read(m_CLicMgr)));

            ELicenseType licType = ExpirationGetter.Get(this);
            string szSignedData = szActivationKey;
            if (licType != ELicenseType.PermanentGeneric && licType != ELicenseType.PermanentActivation && !StringChecks.IsNullOrEmpty(szMachine))
            {
                szMachine = StringNormalizer2.Normalize(szMachine);
                szSignedData = Holder242.Concat(szSignedData, szMachine);
            }

            string sig = SignatureCalculator.Compute(mCryptoObj, szSignedData, ManagerInfo.GetKey(m_CLicMgr));
            if (!StringChecks.IsNullOrEmpty(sig))
            {
                szActivationKey = Holder242.Concat(szActivationKey, sig);

                StringBuilder szTmpKey = BufferFactory.Create(StringLengthReader.GetLength(szActivationKey));
                int lTempLen = StringLengthReader.GetLength(szActivationKey);
                int i;
                char scb;

                // The first 25 output characters come from the positions ExpirationMapping names,
                // so the signed text must be at least 25 characters long. The remaining characters
                // are copied in order.
                for (i = 0; i < 25; i++)
                {
                    scb = Holder456.CharAt(szActivationKey, ExpirationMapping[i]);
                    StringBuilderWriter.Insert(szTmpKey, i, CharFormatter.ToText(ref scb));
                }
                for (i = 25; i < lTempLen; i++)
                {
                    scb = Holder456.CharAt(szActivationKey, i);
                    StringBuilderWriter.Insert(szTmpKey, i, CharFormatter.ToText(ref scb));
                }
                ActKey = ValueConverter3.ToText(szTmpKey);
            }

            LicenseLogger.Log(m_CLicMgr, Holder242.Concat(StringTable.Lookup(54801), ActKey));
            return ActKey;
        }

        /// <summary>
        /// Cuts sValue into nParts pieces of nPartLen characters. Each non-empty piece is parsed as
        /// an unsigned number and reformatted with a pattern built from the piece's own length,
        /// then passed through StringDecoder; the results are joined.
        /// </summary>
        private string ConvertDecimalParts(string sValue, int nParts, int nReserved, int nPartLen)
        {
            string sResult = string.Empty;
            int nPos = 0;

            for (int nPart = 0; nPart < nParts; nPart++)
            {
                string sPart = InstanceHolder344.Substring(sValue, nPos, nPartLen);
                if (StringLengthReader.GetLength(sPart) != 0)
                {
                    ulong uValue = UIntParser.Parse(sPart);
                    string sFormatted = MessageFormatter2.Format(MessageFormatter2.Format(StringTable.Lookup(54942), StringLengthReader.GetLength(sPart)), uValue);
                    sFormatted = StringDecoder.Decode(sFormatted);
                    sResult = Holder242.Concat(sResult, sFormatted);
                }
                nPos += nPartLen;
            }
            return sResult;
        }

        /// <summary>
        /// Splits sValue into nParts equal pieces using integer division, so leftover characters
        /// are dropped (length 5 with nParts 2 gives two 2-character pieces and ignores the last).
        /// Each piece is parsed as base 16 and reformatted with a pattern built from nDigits. The
        /// decoder always passes nParts 1, so the whole field is one hex number; for example, "1F"
        /// becomes 31.
        /// </summary>
        private string ConvertHexParts(string sValue, int nParts, int nDigits)
        {
            string sResult = string.Empty;
            int nPartLen = StringLengthReader.GetLength(sValue) / nParts;
            int nPos = 0;

            for (int nPart = 0; nPart < nParts; nPart++)
            {
                string sPart = InstanceHolder344.Substring(sValue, nPos, nPartLen);
                if (StringLengthReader.GetLength(sPart) != 0)
                {
                    uint uValue = NumberConverter.ToUInt32(sPart, 16);
                    string sFormatted = MessageFormatter2.Format(MessageFormatter2.Format(StringTable.Lookup(51521), nDigits), uValue);
                    sResult = Holder242.Concat(sResult, sFormatted);
                }
                nPos += nPartLen;
            }
            return sResult;
        }

        private void SetEvaluation(bool bEvaluation)
        {
            m_bIsEvaluation = bEvaluation;
        }

        /// <summary>
        /// Negative values and four-character inputs come back as parsed. Two-character years from
        /// 96 to 99 go to the 1900s and all others to the 2000s: "97" gives 1997 and "05" gives
        /// 2005. Other lengths, like "7", are returned unchanged.
        /// </summary>
        private int ParseYear(string sYear)
        {
            int nYear = IntParser2.Parse(sYear);
            if (nYear < 0)
                return nYear;

            if (StringLengthReader.GetLength(sYear) == 4)
                return nYear;

            if (StringLengthReader.GetLength(sYear) == 2)
            {
                if (nYear >= 96 && nYear <= 99)
                    nYear += 1900;
                else
                    nYear += 2000;
            }
            return nYear;
        }

        private string FormatNumber(int nValue, string sFormat)
        {
            return InstanceHolder378.Format(ref nValue, sFormat);
        }

        #region ConvertSpecialChars

        /// <summary>
        /// <c>ConvertSpecialChars</c> replaces each '0' with the next fill letter.
        /// </summary>
        /// <param name="theString">
        /// The string that may contain characters to convert.
        /// </param>
        /// <returns>
        /// The converted string.
        /// </returns>
        private string ConvertSpecialChars(string theString) 
        {
            // Hex fields use only 0–9 and A–F, so letters from G upward are free to stand for
            // zeros. Those letters skip I, L and O and wrap from past Z back to G. Any other
            // character at or above 'G' in the input would be read back as a zero by
            // RestoreSpecialChars.
            StringBuilder newKey = Holder518.CreateBuilder();

            for (int i = 0; i < StringLengthReader.GetLength(theString); i++) 
            {
                char c = Holder456.CharAt(theString, i);

                if (c == '0') 
                {
                    CharAppender.Append(newKey, (char)m_NextFillChar);
                    m_NextFillChar++;
                    if (m_NextFillChar > 'Z')
                    {
                        m_NextFillChar = 'G';
                    }
                    else if (m_NextFillChar == 'I' || m_NextFillChar == 'L' || m_NextFillChar == 'O')
                    {
                        m_NextFillChar++;
                    }
                }
                else
                    CharAppender.Append(newKey, c);
            }
            return ValueConverter3.ToText(newKey);
        }

        #endregion

        /// <summary>
        /// Reverses ConvertSpecialChars: any character at or above 'G', lowercase letters included,
        /// becomes '0'. For example, "1K" gives "10".
        /// </summary>
        private string RestoreSpecialChars(string theString)
        {
            StringBuilder newKey = Holder518.CreateBuilder();

            for (int i = 0; i < StringLengthReader.GetLength(theString); i++)
            {
                char c = Holder456.CharAt(theString, i);

                if (c < 'G')
                    CharAppender.Append(newKey, c);
                else
                    CharAppender.Append(newKey, '0');
            }
            return ValueConverter3.ToText(newKey);
        }

        /// <summary>
        /// A set expiry date or a positive duration turns the evaluation flag on; it is never
        /// turned off here. The license type's numeric value is then compared with letter codes to
        /// pick the prefix. Values matching no case are cast straight to the prefix enum.
        /// </summary>
        private void UpdateLicenseTypePrefix()
        {
            if (Holder531.AreDifferent(m_ExpirationDate, DateTime.MinValue))
                m_bIsEvaluation = true;

            if (m_Duration > 0)
                m_bIsEvaluation = true;

            int licType = (int)m_LicenseType;
            if (m_bIsEvaluation)
            {
                switch (licType)
                {
                    case 'A':
                    case 'B':
                    case 'F':
                        m_LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
                        return;
                    case 'C':
                        m_LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
                        return;
                    case 'G':
                        m_LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
                        return;
                    case 'U':
                    case 'V':
                        m_LicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
                        return;
                    default:
                        m_LicenseTypePrefix = (ELicenseTypePrefix)m_LicenseType;
                        return;
                }
            }

            switch (licType)
            {
                case 'A':
                    m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
                    return;
                case 'C':
                    m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
                    return;
                case 'U':
                    m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
                    return;
                case 'G':
                    m_LicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
                    return;
                default:
                    m_LicenseTypePrefix = (ELicenseTypePrefix)m_LicenseType;
                    return;
            }
        }

        /// <summary>
        /// Returns the next nLen characters and advances nPos. If the field would run past the end,
        /// it returns an empty string and leaves nPos where it was. For example, with length 20,
        /// nPos 18 and nLen 4, the result is "" and nPos stays 18.
        /// </summary>
        private string ReadField(string szKey, int nLen, ref int nPos)
        {
            if (nPos + nLen > StringLengthReader.GetLength(szKey))
                return string.Empty;

            string szField = InstanceHolder344.Substring(szKey, nPos, nLen);
            nPos = nPos + nLen;
            return szField;
        }

        /// <summary>
        /// Checks and parses an already de-permuted key. It returns false for empty, too short or
        /// badly signed keys and when the manager has no key. After the signature passes, it reads
        /// the fields in the order ProduceActivationStringInfo wrote them. A true result only means
        /// parsing ran; IsValid reports the final bValid.
        /// </summary>
        private bool DecryptActivationKey(string szKey, string strEncryptionKey, string sPrefix, ELicenseType lt)
        {
            bool bValid = true;
            m_bValid = false;
            m_LicenseType = lt;

            try
            {
                string msg;
                int keyLen = StringLengthReader.GetLength(szKey);
                if (keyLen == 0)
                {
                    msg = MessageFormatter.Format(StringTable.Lookup(51320), default(ReadOnlySpan<object>));
                    LicenseLogger.Log(m_CLicMgr, msg);
                    return false;
                }

                // Seventeen characters is the shortest key accepted before the flags are read.
                if (keyLen < 17)
                {
                    msg = MessageFormatter.Format(StringTable.Lookup(51234), default(ReadOnlySpan<object>));
                    LicenseLogger.Log(m_CLicMgr, msg);
                    return false;
                }

                if (StringChecks.IsNullOrEmpty(LicenseKeyReader.Read(m_CLicMgr)))
                {
                    msg = MessageFormatter.Format(StringTable.Lookup(51403), default(ReadOnlySpan<object>));
                    LicenseLogger.Log(m_CLicMgr, msg);
                    return false;
                }

                // Flags sit at offsets 2–3 with zeros restored first. For example, "KD" becomes
                // "0D", which is 13: bits 1, 4 and 8 give dataLen 10 + 8 + 3 + 5 = 26. The base of
                // 10 covers the type letter, tag, flags and three two-character numbers.
                long flags = LongParser.Parse(RestoreSpecialChars(InstanceHolder344.Substring(szKey, 2, 2)), 16);
                int dataLen = 10;
                if ((flags & 2L) == 2L)
                    dataLen += 4;
                if ((flags & 1L) == 1L)
                    dataLen += 8;
                if ((flags & 4L) == 4L)
                    dataLen += 3;
                if ((flags & 8L) == 8L)
                    dataLen += 5;

                if (StringLengthReader.GetLength(szKey) < dataLen)
                {
                    msg = MessageFormatter.Format(StringTable.Lookup(52063), default(ReadOnlySpan<object>));
                    LicenseLogger.Log(m_CLicMgr, msg);
                    return false;
                }

                // The signed data is the first dataLen characters and the signature the last 16,
                // so anything between them is not covered by the signature.
                string szData = InstanceHolder344.Substring(szKey, 0, dataLen);
                string szSignature = InstanceHolder344.Substring(szKey, keyLen - 16, 16);

                // Mirrors GenerateLicenseKey: machine-bound types have the normalized machine ID
                // added, so a key only verifies for the same ID set through MachineID.
                if (StringLengthReader.GetLength(m_MachineID) > 0 && lt != ELicenseType.PermanentGeneric && lt != ELicenseType.PermanentActivation)
                {
                    m_MachineID = StringNormalizer2.Normalize(m_MachineID);
                    szData = Holder242.Concat(szData, m_MachineID);
                }

                if (StringLengthReader.GetLength(szSignature) != 16)
                    return false;

                LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(51991), szData));

                try
                {
                    // Any exception from verification counts as a failed signature rather than
                    // reaching the outer handler.
                    if (!SignatureVerifier2.Verify(mCryptoObj, szSignature, szData, LicenseKeyReader.Read(m_CLicMgr)))
                    {
                        LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(52219), LicenseKeyReader.Read(m_CLicMgr)));
                        return false;
                    }
                }
                catch
                {
                    return false;
                }

                LicenseLogger.Log(m_CLicMgr, MessageFormatter.Format(StringTable.Lookup(52154), default(ReadOnlySpan<object>)));

                BufferCopier.Copy(szKey, dataLen, 16);
                string szFields = szKey;
                LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(51810), szFields));

                // Field order: type letter skipped, one-character tag read as hex, two flag
                // characters skipped, then product ID, major and minor version, two characters
                // each.
                int pos = 0;
                ReadField(szFields, 1, ref pos);
                string sVersionTag = ConvertHexParts(ReadField(szFields, 1, ref pos), 1, 4);
                LicenseLogger.Log(m_CLicMgr, MessageFormatter2.Format(StringTable.Lookup(51798), sVersionTag));

                ReadField(szFields, 2, ref pos);
                m_ProductID = IntParser2.Parse(ReadField(szFields, 2, ref pos));
                m_MajorVer = IntParser2.Parse(ReadField(szFields, 2, ref pos));
                m_MinorVer = IntParser2.Parse(ReadField(szFields, 2, ref pos));

                string sSeats = StringTable.Lookup(51812);
                if ((flags & 2L) == 2L)
                {
                    string sEncSeats = RestoreSpecialChars(ReadField(szFields, 4, ref pos));
                    sSeats = ConvertHexParts(sEncSeats, 1, 4);
                }
                m_Seats = IntParser2.Parse(sSeats);

                if ((flags & 4L) == 4L)
                {
                    string sEncDuration = RestoreSpecialChars(ReadField(szFields, 3, ref pos));
                    string sDuration = ConvertHexParts(sEncDuration, 1, 3);
                    // A duration field that converts to fewer than three characters marks the
                    // license invalid, but parsing still continues and the method still returns
                    // true.
                    if (StringLengthReader.GetLength(sDuration) < 3)
                        bValid = false;
                    m_Duration = IntParser2.Parse(sDuration);
                }

                if ((flags & 1L) == 1L)
                {
                    string szValues = ReadField(szFields, 8, ref pos);
                    string[] values = new string[4];
                    int nOffset = 0;
                    // Each activation value takes two characters with zeros restored and is stored
                    // in the manager at index 0 to 3 in order.
                    for (int i = 0; i < 4; i++)
                    {
                        values[i] = ConvertHexParts(RestoreSpecialChars(InstanceHolder344.Substring(szValues, nOffset, 2)), 1, 4);
                        nOffset += 2;
                    }

                    long index = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        ActivationWriter.Write(m_CLicMgr, index, IntParser2.Parse(values[i]));
                        index++;
                    }
                }

                if ((flags & 8L) == 8L)
                {
                    string szDate = ReadField(szFields, 5, ref pos);
                    if (!StringChecks.IsNullOrEmpty(szDate))
                    {
                        int nOffset = 0;
                        string sMonth = ConvertHexParts(InstanceHolder344.Substring(szDate, nOffset, 1), 1, 1);
                        nOffset += 1;
                        string sDay = ConvertHexParts(RestoreSpecialChars(InstanceHolder344.Substring(szDate, nOffset, 2)), 1, 2);
                        nOffset += 2;
                        string sYear = ConvertHexParts(RestoreSpecialChars(InstanceHolder344.Substring(szDate, nOffset, 2)), 1, 2);

                        int nDay = IntParser2.Parse(sDay);
                        int nMonth = IntParser2.Parse(sMonth);
                        // Month is one hex character, while day and year are two each, with 2000
                        // added to the year. For example, C, 1F and 1E give 31 December 2030 at
                        // 23:59:59.
                        int nYear = IntParser2.Parse(sYear) + 2000;

                        // Values out of range leave the expiry unchanged. A day past the month's
                        // end, such as 31 with month 2, passes this check but makes the DateTime
                        // constructor throw, and the outer catch then returns false.
                        if (nDay >= 1 && nDay <= 31 && nMonth >= 1 && nMonth <= 12 && nYear >= 1999 && nYear < 3000)
                        {
                            m_ExpirationDate = new DateTime(nYear, nMonth, nDay, 23, 59, 59);
                        }
                    }
                }

                if (!bValid)
                    LicenseLogger.Log(m_CLicMgr, MessageFormatter.Format(StringTable.Lookup(49828), default(ReadOnlySpan<object>)));
                else
                    LicenseLogger.Log(m_CLicMgr, MessageFormatter.Format(StringTable.Lookup(49806), default(ReadOnlySpan<object>)));

                m_bValid = bValid;
            }
            catch (Exception ex)
            {
                LicenseLogger.Log(m_CLicMgr, MessageFormatter.Format(Holder242.Concat(StringTable.Lookup(51118), Holder108.GetMessage(ex)), default(ReadOnlySpan<object>)));
                m_bValid = false;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reflects only the most recent DecryptActivationKey run; ApplyLicenseFields and
        /// ResetState set it back to false.
        /// </summary>
        public override bool IsValid()
        {
            return m_bValid;
        }

        public override string Prefix()
        {
            return m_Prefix;
        }

        public override uint LicenseID()
        {
            return m_LicenseID;
        }

        public override int ProductID
        {
            get { return m_ProductID; }
        }

        public override int MajorVersion
        {
            get { return m_MajorVer; }
        }

        public override int MinorVersion
        {
            get { return m_MinorVer; }
        }

        /// <summary>
        /// Counts come from the license manager, not from this key's fields, so m_CLicMgr must be
        /// set.
        /// </summary>
        public override int Features(int featureSet)
        {
            return FeatureCounter.Count(m_CLicMgr, featureSet);
        }

        public override int ExpirationMonth
        {
            get
            {
                // DateTime.MinValue means no expiry, and the three date parts then return -1.
                if (Holder531.AreDifferent(m_ExpirationDate, DateTime.MinValue))
                    return Holder525.GetMonth(ref m_ExpirationDate);
                return -1;
            }
        }

        public override int ExpirationYear
        {
            get
            {
                if (Holder531.AreDifferent(m_ExpirationDate, DateTime.MinValue))
                    return Holder524.GetYear(ref m_ExpirationDate);
                return -1;
            }
        }

        public override int ExpirationDay
        {
            get
            {
                if (Holder531.AreDifferent(m_ExpirationDate, DateTime.MinValue))
                    return Holder526.GetDay(ref m_ExpirationDate);
                return -1;
            }
        }

        public override DateTime ExpirationDate
        {
            get { return m_ExpirationDate; }
        }

        public override int ExpirationDuration
        {
            get { return m_Duration; }
        }

        public override int NumberOfLicenses
        {
            get { return m_Seats; }
        }

        public override string EncryptionKey
        {
            get { return m_DecKey; }
        }

        /// <summary>
        /// Set this before decoding a machine-bound key, because DecryptActivationKey adds it to
        /// the signed data. InitializeFromKey clears it before parsing.
        /// </summary>
        public override string MachineID
        {
            get { return m_MachineID; }
            set { m_MachineID = value; }
        }

        public override ELicenseType LicenseType
        {
            get { return m_LicenseType; }
        }

        public override bool IsEvaluation
        {
            get { return m_bIsEvaluation; }
        }

        public ELicenseTypePrefix LicenseTypePrefix
        {
            get { return m_LicenseTypePrefix; }
        }

        /// <summary>
        /// Needed by decoding, key generation and Features for logging, the signing key and
        /// activation values.
        /// </summary>
        public LicenceManager LicenseManager
        {
            get { return m_CLicMgr; }
            set { m_CLicMgr = value; }
        }
    }
}
