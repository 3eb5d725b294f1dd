/*
 * Holds the fields of one license key and converts between those fields and key text. Decode
 * strips text, reads the license type from the first character, moves the first 25 characters to
 * the positions held in m_barCodeTranslationMap and passes the result to LicenseActivator.lbo.
 * VerifyLicenseKey reads a two-character flag field at offset 2 to size the data part, checks the
 * last 16 characters as a signature over that data and then reads product, version, seat count,
 * duration, feature and date fields in a fixed order. BuildLicenseData and EncodeLicenseKey go the
 * other way: they write a flag-led data string in the same field order, sign it, append the
 * signature and move the first 25 characters back. The instance state and m_licenseManager are
 * shared by all of these, so LicenseManager has to be assigned before decoding, verifying or
 * encoding.
 */
using QlmLicenseLib;
using System;
using System.Collections;
using System.Text;
using DateTime = System.DateTime;

namespace MelleVio
{
    public class LicenseEngine : LicenseEngineBase
    {
        private const int cBarcodeRaw128Length = 21;

        private const int cBarcodeBase36Length = 26;

        private const int cBarcodeDataDelimeters = 2;

        private const int cBarcodeMajorVersion = 5;

        private const int cBarcodeMinorVersion = 4;

        private const int cBarcodeProductId = 6;

        private const int cBarcodeLicenseId = 4;

        private const int cBarcodeQty = 4;

        private const int cBarcodeFeaturesDateInfo = 6;

        private const int cBarcodeDate = 17;

        private const int cBarcodeDuration = 4;

        private const int cBarcodeComputerKey = 4;

        private const int cBarcodeExtraData = 3;

        private const int cCheckValueLength = 13;

        private const int cCheckValue2Length = 6;

        private const int cEncryptedCheckValueLength = 16;

        private const int cFormatDatePartWidth = 2;

        private const int cRoleIndicatorMachineCount = 2;

        private const int cComputerKeyLength = 20;

        private const string cBarcodeDelimeter = "-";

        private const char cBarcodeDelimeterChar = '-';

        private const char cRSynonym = 'R';

        private const char cBarcodeBs = '\\';

        private const string cBarcodeBs2 = "\\";

        private const char cBarcode2 = '1';

        private const char cBarcode7 = '2';

        private const char cBarcode6 = '5';

        private const char cBarcode5 = '6';

        private const char cBarcode4 = '7';

        private const char cBarcodeFeature = 'M';

        private const string cBarcode9 = "9";

        private const string cBarcode8 = "8";

        private const string cBarcode7Value = "7";

        private const int cFeatureMask = 8;

        private const int cSignatureLength = 16;

        private const int cDate = 1;

        private const int cDuration = 2;

        private const int cComputerKey = 4;

        private const int cAppVersionExact = 8;

        private const int cMaintenance = 16;

        private const int cFeature1 = 32;

        private const int cFeature2 = 64;

        private const int cFeature3 = 128;

        private const int cQlmMajorVersionMinD = 4;

        private const int cQlmMajorVersionMaxD = 0;

        private const int cQlmMinorVersionMinD = 3;

        private const int cQlmMinorVersionMaxD = 6;

        private const int cTranslationMapIndex = 25;

        /// <summary>
        /// Passed as the first argument to both KeySigner.leg and SignatureVerifier2.lez, so
        /// signing and verifying work through the same object.
        /// </summary>
        private EvmeVia.ObvaRa m_obvaRa;

        /// <summary>
        /// Position map for the first 25 key characters: Decode writes character i to position
        /// map[i], and EncodeLicenseKey reads data[map[i]] into position i. The two loops undo each
        /// other only while both use the same map, and it needs at least 25 entries.
        /// </summary>
        private int[] m_barCodeTranslationMap;

        private int[] m_barCodeTranslationNegActivation;

        /// <summary>
        /// Character code that ReplaceZeros writes in place of the next '0'; it advances after each
        /// use and wraps from 'Z' back to 'G'.
        /// </summary>
        private int m_barCodeTranslationMapIndex;

        private string m_strPrefix;

        /// <summary>
        /// Set to 0 by ApplyLicenseData and ResetState and returned by LicenseID().
        /// </summary>
        private uint m_dwLicenseID;

        private int m_nProductID;

        private int m_nMajorVersion;

        private int m_nMinorVersion;

        private int[] m_nFeatures;

        /// <summary>
        /// DateTime.MinValue is the reset value; the Expiration* properties and UpdateLicenseType
        /// compare against it before reading parts of the date.
        /// </summary>
        private DateTime m_dtExpirationDate;

        /// <summary>
        /// -1 after a reset; any positive value makes UpdateLicenseType treat the license as an
        /// evaluation.
        /// </summary>
        private int m_nExpirationDuration;

        private int m_nNumberOfLicenses;

        private bool m_bIsValid;

        private string m_strEncryptionKey;

        private string m_sMachineID;

        /// <summary>
        /// Stored as an enum but also used as a character code: BuildLicenseData writes it as the
        /// key's first character, and UpdateLicenseType switches on its integer value.
        /// </summary>
        private ELicenseType m_eType;

        private bool m_bIsEvaluation;

        /// <summary>
        /// Filled by SaveLicense, either from the caller's id or from the current time.
        /// </summary>
        private uint m_dwSavedLicenseID;

        /// <summary>
        /// Passed to logging, key lookup, feature reads and feature writes throughout the class.
        /// </summary>
        private LicenceManager m_licenseManager;

        /// <summary>
        /// Loads a full set of license fields from the caller, clears the license id, validity and
        /// evaluation flag, and only then calls LicenseReset.lbm with this instance. The expiration
        /// date is assigned twice, and the later assignment from expirationDate is the one that
        /// remains.
        /// </summary>
        internal void ApplyLicenseData(string prefix, int productId, int majorVersion, int minorVersion, int[] features, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineId)
        {
            m_strPrefix = prefix;
            m_nProductID = productId;
            m_nMajorVersion = majorVersion;
            m_nMinorVersion = minorVersion;
            m_nFeatures = features;
            m_strEncryptionKey = encryptionKey;
            m_dtExpirationDate = DateTime.MinValue;
            m_nExpirationDuration = expirationDuration;
            m_nNumberOfLicenses = numberOfLicenses;
            m_eType = licenseType;
            m_sMachineID = machineId;
            m_dwLicenseID = 0u;
            m_bIsValid = false;
            m_bIsEvaluation = false;
            m_dtExpirationDate = expirationDate;
            LicenseReset.lbm(this);
        }

        /// <summary>
        /// Restores the defaults: versions 0, four zeroed feature sets, empty key and machine id,
        /// date DateTime.MinValue, duration -1, one seat, PermanentGeneric and product -1. The
        /// prefix and the saved license id are left as they were.
        /// </summary>
        internal void ResetState()
        {
            m_nMajorVersion = 0;
            m_nMinorVersion = 0;
            m_nFeatures = new int[4];
            m_strEncryptionKey = string.Empty;
            m_dtExpirationDate = DateTime.MinValue;
            m_nExpirationDuration = -1;
            m_nNumberOfLicenses = 1;
            m_eType = ELicenseType.PermanentGeneric;
            m_sMachineID = string.Empty;
            m_nProductID = -1;
            m_dwLicenseID = 0u;
            m_bIsValid = false;
            m_bIsEvaluation = false;
            LicenseReset.lbm(this);
        }

        /// <summary>
        /// Performs the same resets as ResetState except for the product id and the license id. It
        /// then runs LicenseActivator.lbo on the key with an empty encryption key, an empty prefix
        /// and PermanentGeneric, and discards the result.
        /// </summary>
        internal void ValidateKeyFormat(string key)
        {
            m_nMajorVersion = 0;
            m_nMinorVersion = 0;
            m_nFeatures = new int[4];
            m_strEncryptionKey = string.Empty;
            m_dtExpirationDate = DateTime.MinValue;
            m_nExpirationDuration = -1;
            m_nNumberOfLicenses = 1;
            m_sMachineID = string.Empty;
            m_bIsValid = false;
            m_eType = ELicenseType.PermanentGeneric;
            m_bIsEvaluation = false;
            LicenseActivator.lbo(this, key, "", "", ELicenseType.PermanentGeneric);
        }

        public override bool Decode(string encKey, string strEncryptionKey)
        {
            // Returns false before any logging or parsing when StringChecks.kqi holds for the key.
            if (StringChecks.kqi(encKey))
            {
                return false;
            }
            string text = encKey;
            // Removes every occurrence of string-table entry 7624 from the working copy. The type
            // is still read from the unchanged encKey below.
            text = StringReplacer.lbq(text, StringTable.jkz(7624), "");
            LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(7580), encKey));
            ELicenseType eLicenseType = ELicenseType.PermanentGeneric;
            bool isEvaluation = false;
            // Passes the original key, so the type comes from its first character even when the
            // removal above changed the text.
            LicenseTypeParser.lbu(encKey, ref eLicenseType, ref isEvaluation);
            // The prefix passed on to LicenseActivator.lbo is the first character of the stripped
            // text after CharConverter2.lbw has run on it.
            char value = KeyCharReader.kbp(text, 0);
            string prefix = CharConverter2.lbw(ref value);
            if (eLicenseType == ELicenseType.PermanentComputerName)
            {
                MachineNameProvider.jwj();
            }
            string key2 = text;
            // The builder starts as a copy of the text, so any position that the loop below does
            // not write keeps its original character.
            StringBuilder stringBuilder = BuilderFromText.lby(text);
            LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(7534), key2));
            int length = TextLength.kbr(text);
            // Only keys of 24 or more characters are rearranged; shorter ones reach lbo unchanged.
            // The inner checks skip an index past the end of a 24-character key and any map target
            // at or past its length. For example, the character at index 3 is written to index
            // map[3].
            if (length >= 24)
            {
                for (int i = 0; i < 25; i++)
                {
                    if (i >= TextLength.kbr(text))
                    {
                        continue;
                    }
                    char c = KeyCharReader.kbp(text, i);
                    int position = m_barCodeTranslationMap[i];
                    if (position >= length)
                    {
                        continue;
                    }
                    CharWriter.lca(stringBuilder, position, c);
                }
                key2 = StringBuilderText.jxd(stringBuilder);
            }
            LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(7468), key2));
            // Passes the evaluation result of ParseLicenseType on to LicenseNotifier.lcc before
            // activation, and the result of lbo becomes Decode's return value.
            LicenseNotifier.lcc(this, isEvaluation);
            return LicenseActivator.lbo(this, key2, strEncryptionKey, prefix, eLicenseType);
        }

        /// <summary>
        /// Builds a list of count strings. Each one comes from calling EngineIdProvider.lci and
        /// then LicenseIdReader.lck, and the pair is repeated until it returns non-empty text.
        /// </summary>
        internal ArrayList SplitKeyParts(int count)
        {
            ArrayList arrayList = ListFactory4.lce();
            // When StringChecks.kqi holds for the manager's key, the list is returned empty; a
            // count of zero or less also gives an empty list.
            if (StringChecks.kqi(ManagerKeyProvider.lcg(m_licenseManager)))
            {
                return arrayList;
            }
            string text = string.Empty;
            int num = 0;
            while (num < count)
            {
                while (TextLength.kbr(text) == 0)
                {
                    string text2 = EngineIdProvider.lci(this);
                    text = LicenseIdReader.lck(this, text2);
                }
                ListAdder3.lcm(arrayList, text);
                text = string.Empty;
                num++;
            }

            return arrayList;
        }

        /// <summary>
        /// The numeric value of the key's first character is cast directly to ELicenseType.
        /// </summary>
        internal static void ParseLicenseType(string key, ref ELicenseType licenseType, ref bool isEvaluation)
        {
            ELicenseType eLicenseType = ELicenseType.PermanentGeneric;
            try
            {
                // Any exception while reading the first character leaves PermanentGeneric as the
                // result.
                eLicenseType = (ELicenseType)KeyCharReader.kbp(key, 0);
            }
            catch
            {
            }

            licenseType = eLicenseType;
            // Sets isEvaluation to true for the eight trial and evaluation types only; for any
            // other type the caller's value is left as it was, not set to false.
            switch (licenseType)
            {
                case ELicenseType.EvaluationGeneric:
                case ELicenseType.EvaluationComputerName:
                case ELicenseType.TrialActivation:
                case ELicenseType.TrialComputerKey:
                case ELicenseType.TrialFloatingActivation:
                case ELicenseType.TrialFloatingComputerKey:
                case ELicenseType.TrialCloudActivation:
                case ELicenseType.TrialCloudComputerKey:
                    isEvaluation = true;
                    break;
            }
        }

        /// <summary>
        /// Saves the given license id, or a time-derived id when it is 0, then writes the fields
        /// through LicenseRecordWriter2.lcq. The return value is true on every path.
        /// </summary>
        internal bool SaveLicense(string prefix, uint licenseId, int productId, int majorVersion, int minorVersion, int[] features, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineId)
        {
            if (licenseId != 0u)
            {
                m_dwSavedLicenseID = licenseId;
            }
            else
            {
                DateTime now = Clock.laq();
                // The value from DateTimeConverter.lco for the current time is cast to uint to
                // become the id.
                m_dwSavedLicenseID = (uint)DateTimeConverter.lco(ref now);
            }

            LicenseRecordWriter2.lcq(this, prefix, productId, majorVersion, minorVersion, features, encryptionKey, expirationDate, expirationDuration, numberOfLicenses, licenseType, machineId);
            return true;
        }

        /// <summary>
        /// Builds the unsigned data part of a key. Three values formatted with table format 6693
        /// come first, followed by optional seat, duration, feature and date fields. Each optional
        /// field sets one flag bit: 2 for seats, 4 for duration, 1 for features and 8 for date.
        /// VerifyLicenseKey reads these same fields in the same order and grows its expected length
        /// by 4, 3, 8 and 5 characters for those bits.
        /// </summary>
        private string BuildLicenseData()
        {
            int flags = 0;
            StringBuilder stringBuilder = StringBuilderFactory.kqk();
            StringBuilderAppender.kch(stringBuilder, IntegerFormatter.lcu(this, MachineNameProvider2.lcs(this), StringTable.jkz(6693)));
            StringBuilderAppender.kch(stringBuilder, IntegerFormatter.lcu(this, ComponentNameProvider.lcw(this), StringTable.jkz(6693)));
            StringBuilderAppender.kch(stringBuilder, IntegerFormatter.lcu(this, UserNameProvider.lcy(this), StringTable.jkz(6693)));
            int numberOfLicenses = m_nNumberOfLicenses;
            // A single seat writes no field, and the verifier then takes the count from a table
            // default.
            if (numberOfLicenses > 1)
            {
                string text = IntegerFormatter.lcu(this, numberOfLicenses, StringTable.jkz(6694));
                StringBuilderAppender.kch(stringBuilder, TextAppender.lda(this, text));
                flags |= 2;
            }

            bool isEvaluation = LicenseStatusChecker.ldc(this);
            // A duration field is written only for an evaluation with a positive count.
            if (isEvaluation && CountReader.lde(this) > 0)
            {
                int duration = CountReader.lde(this);
                // Durations above 4095 are clamped; for example, 5000 is written as 4095.
                if (duration > 4095)
                {
                    duration = 4095;
                }
                string text2 = IntegerFormatter.lcu(this, duration, StringTable.jkz(6691));
                StringBuilderAppender.kch(stringBuilder, TextAppender.lda(this, text2));
                flags |= 4;
            }

            // The feature bit is set when any of the four values from the manager is non-zero, and
            // in that case all four values are written, zeros included.
            for (int i = 0; i < 4; i++)
            {
                if (ComponentReader.ldg(m_licenseManager, i) != 0)
                {
                    flags |= 1;
                }
            }

            if ((flags & 1) == 1)
            {
                for (int j = 0; j < 4; j++)
                {
                    string text3 = IntegerFormatter.lcu(this, ComponentReader.ldg(m_licenseManager, j), StringTable.jkz(6716));
                    StringBuilderAppender.kch(stringBuilder, TextAppender.lda(this, text3));
                }
            }

            if (isEvaluation)
            {
                DateTime expiration = ExpirationReader.ldi(this);
                // The date is written only when its year lies strictly between 2000 and 3000.
                if (DateComparer2.ldk(expiration, DateTime.MinValue) && YearReader.ldm(ref expiration) > 2000 && YearReader.ldm(ref expiration) < 3000)
                {
                    flags |= 8;
                    int dayPart = MonthReader.ldo(this);
                    int monthPart = DayReader.ldq(this);
                    int yearPart = SeatReader.lds(this);
                    // The year is stored as an offset from 2000 and capped at 255; for example,
                    // 2030 is written as 30.
                    yearPart -= 2000;
                    if (yearPart > 255)
                    {
                        yearPart = 255;
                    }
                    StringBuilderAppender.kch(stringBuilder, IntegerFormatter.lcu(this, monthPart, StringTable.jkz(6713)));
                    StringBuilderAppender.kch(stringBuilder, TextAppender.lda(this, IntegerFormatter.lcu(this, dayPart, StringTable.jkz(6716))));
                    StringBuilderAppender.kch(stringBuilder, TextAppender.lda(this, IntegerFormatter.lcu(this, yearPart, StringTable.jkz(6716))));
                }
            }

            // Each insertion at index 0 lands ahead of the previous one, so the finished string
            // starts with the type character, then the value 8 formatted with 6713, then the flags
            // formatted with 6716.
            BuilderInserter.ldu(stringBuilder, 0, TextAppender.lda(this, IntegerFormatter.lcu(this, flags, StringTable.jkz(6716))));
            BuilderInserter.ldu(stringBuilder, 0, IntegerFormatter.lcu(this, 8, StringTable.jkz(6713)));
            CharInserter.ldw(stringBuilder, 0, (char)m_eType);
            return StringBuilderText.jxd(stringBuilder);
        }

        /// <summary>
        /// Signs the data and returns it with the signature appended and the first 25 characters
        /// rearranged; it returns an empty string when signing yields nothing.
        /// </summary>
        private string EncodeLicenseKey(string data)
        {
            string result = string.Empty;
            string machineId = ProductNameProvider.ldy(this);
            LicenseLogger.lbs(m_licenseManager, StringJoiner.jtx(StringTable.jkz(6992), LicenseManagerKeyProvider.lea(m_licenseManager)));
            ELicenseType licenseType = LicenseTypeProvider.lec(this);
            string text = data;
            // Only types outside this activation and generic list, and only when the machine id is
            // non-empty, have the encrypted machine id appended. It is added to the signed text
            // only, so the key is tied to that machine without containing the id.
            if (licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation && licenseType != ELicenseType.SubscriptionActivation && licenseType != ELicenseType.TrialActivation && licenseType != ELicenseType.PermanentFloatingActivation && licenseType != ELicenseType.TrialFloatingActivation && licenseType != ELicenseType.SubscriptionFloatingActivation && licenseType != ELicenseType.PermanentCloudActivation && licenseType != ELicenseType.TrialCloudActivation && licenseType != ELicenseType.SubscriptionCloudActivation && !StringChecks.kqi(machineId))
            {
                machineId = KeyEncryptor.lee(machineId);
                text = StringJoiner.jtx(text, machineId);
            }

            string signature = KeySigner.leg(m_obvaRa, text, ManagerKeyProvider.lcg(m_licenseManager));
            if (!StringChecks.kqi(signature))
            {
                data = StringJoiner.jtx(data, signature);
                StringBuilder stringBuilder = NativeTextConverter.kbx(TextLength.kbr(data));
                int length = TextLength.kbr(data);
                // Position i receives data[map[i]], the inverse of the placement done in Decode.
                // Every map entry must index inside the signed data.
                for (int i = 0; i < 25; i++)
                {
                    char c = KeyCharReader.kbp(data, m_barCodeTranslationMap[i]);
                    BuilderInserter.ldu(stringBuilder, i, CharConverter2.lbw(ref c));
                }

                // Characters from index 25 onward keep their positions; like the first 25, each
                // goes through CharConverter2.lbw.
                for (int j = 25; j < length; j++)
                {
                    char c2 = KeyCharReader.kbp(data, j);
                    BuilderInserter.ldu(stringBuilder, j, CharConverter2.lbw(ref c2));
                }

                result = StringBuilderText.jxd(stringBuilder);
            }

            LicenseLogger.lbs(m_licenseManager, StringJoiner.jtx(StringTable.jkz(7034), result));
            return result;
        }

        /// <summary>
        /// Cuts source into parts pieces of chunkLength at offsets 0, chunkLength, 2*chunkLength,
        /// and so on. Each non-empty piece is read as a code by KeyCodeReader.lek, formatted with
        /// table format 6206 together with its length, converted by TextFromCode.lem and appended.
        /// For example, 12 characters with parts 3 and chunkLength 4 give pieces at offsets 0, 4
        /// and 8.
        /// </summary>
        private string FormatChunks(string source, int parts, int unused, int chunkLength)
        {
            string result = string.Empty;
            int count = 0;
            int offset = 0;
            while (count < parts)
            {
                string chunk = StringSlicer.lei(source, offset, chunkLength);
                if (TextLength.kbr(chunk) != 0)
                {
                    ulong code = KeyCodeReader.lek(chunk);
                    string text = StringFormatter2.jtz(StringFormatter2.jtz(StringTable.jkz(6206), TextLength.kbr(chunk)), code);
                    text = TextFromCode.lem(text);
                    result = StringJoiner.jtx(result, text);
                }

                count++;
                offset += chunkLength;
            }

            return result;
        }

        /// <summary>
        /// Chunk length is the source length divided by parts using integer division, so any
        /// remainder is dropped. For example, 10 characters in 3 parts gives pieces at offsets 0, 3
        /// and 6, and the last character is ignored. A parts value of 0 throws
        /// DivideByZeroException.
        /// </summary>
        private string FormatHexChunks(string source, int parts, int id)
        {
            string result = string.Empty;
            int chunkLength = TextLength.kbr(source) / parts;
            int count = 0;
            int offset = 0;
            while (count < parts)
            {
                string chunk = StringSlicer.lei(source, offset, chunkLength);
                if (TextLength.kbr(chunk) != 0)
                {
                    // Each piece is parsed with radix 16 and formatted with table format 6509
                    // together with id.
                    uint num = HexConverter.leo(chunk, 16);
                    string text = StringFormatter2.jtz(StringFormatter2.jtz(StringTable.jkz(6509), id), num);
                    result = StringJoiner.jtx(result, text);
                }

                count++;
                offset += chunkLength;
            }

            return result;
        }

        private void SetEvaluation(bool isEvaluation)
        {
            m_bIsEvaluation = isEvaluation;
        }

        /// <summary>
        /// Returns negative results and four-character years unchanged. A two-character year of 96
        /// to 99 becomes 19xx and any other becomes 20xx; for example, "97" gives 1997 and "05"
        /// gives 2005. Text of any other length is returned as parsed.
        /// </summary>
        private int ParseYear(string text)
        {
            int num = IntegerParser.leq(text);
            if (num < 0)
            {
                return num;
            }

            if (TextLength.kbr(text) == 4)
            {
                return num;
            }

            if (TextLength.kbr(text) == 2)
            {
                if (num <= 99)
                {
                    if (num >= 96)
                    {
                        num += 1900;
                    }
                    else
                    {
                        num += 2000;
                    }
                }
                else
                {
                    num += 2000;
                }

                return num;
            }

            return num;
        }

        private string FormatNumber(int value, string format)
        {
            return BaseConverter.les(ref value, format);
        }

        /// <summary>
        /// Replaces each '0' with the letter held in m_barCodeTranslationMapIndex and then advances
        /// that letter, so consecutive zeros get different letters. The cycle runs up to 'Z' and
        /// restarts at 'G', and 'I', 'L' and 'O' are stepped over. The counter persists between
        /// calls.
        /// </summary>
        private string ReplaceZeros(string text)
        {
            StringBuilder stringBuilder = StringBuilderFactory.kqk();
            for (int i = 0; i < TextLength.kbr(text); i++)
            {
                char c = KeyCharReader.kbp(text, i);
                if (c == '0')
                {
                    CharAppender.kbl(stringBuilder, (char)m_barCodeTranslationMapIndex);
                    m_barCodeTranslationMapIndex++;
                    if (m_barCodeTranslationMapIndex > 90)
                    {
                        m_barCodeTranslationMapIndex = 71;
                    }
                    else if (m_barCodeTranslationMapIndex == 73 || m_barCodeTranslationMapIndex == 76 || m_barCodeTranslationMapIndex == 79)
                    {
                        m_barCodeTranslationMapIndex++;
                    }
                }
                else
                {
                    CharAppender.kbl(stringBuilder, c);
                }
            }

            return StringBuilderText.jxd(stringBuilder);
        }

        /// <summary>
        /// Undoes ReplaceZeros by turning every character at or above 'G' into '0'. Digits and
        /// uppercase A to F pass through, but lowercase letters would also become '0'.
        /// </summary>
        private string RestoreZeros(string text)
        {
            StringBuilder stringBuilder = StringBuilderFactory.kqk();
            for (int i = 0; i < TextLength.kbr(text); i++)
            {
                char c = KeyCharReader.kbp(text, i);
                if (c < 'G')
                {
                    CharAppender.kbl(stringBuilder, c);
                }
                else
                {
                    CharAppender.kbl(stringBuilder, '0');
                }
            }

            return StringBuilderText.jxd(stringBuilder);
        }

        /// <summary>
        /// Marks the license as an evaluation when the expiration date check holds or the duration
        /// is positive; this method only ever sets the flag, it does not clear it. It then maps the
        /// type's character code to a trial or subscription variant for evaluations and to a
        /// permanent variant otherwise. Codes not listed leave the type unchanged.
        /// </summary>
        private void UpdateLicenseType()
        {
            if (DateComparer2.ldk(m_dtExpirationDate, DateTime.MinValue))
            {
                m_bIsEvaluation = true;
            }

            if (m_nExpirationDuration > 0)
            {
                m_bIsEvaluation = true;
            }

            int num = (int)m_eType;
            if (m_bIsEvaluation)
            {
                switch (num)
                {
                    // For example, code 71 becomes EvaluationGeneric here, while in the permanent
                    // switch below it becomes PermanentGeneric; codes 65 and 66 both map to
                    // TrialActivation.
                    case 65:
                        m_eType = ELicenseType.TrialActivation;
                        break;
                    case 66:
                        m_eType = ELicenseType.TrialActivation;
                        break;
                    case 67:
                        m_eType = ELicenseType.EvaluationComputerName;
                        break;
                    case 70:
                        m_eType = ELicenseType.SubscriptionActivation;
                        break;
                    case 71:
                        m_eType = ELicenseType.EvaluationGeneric;
                        break;
                    case 74:
                        m_eType = ELicenseType.SubscriptionComputerKey;
                        break;
                    case 76:
                        m_eType = ELicenseType.TrialFloatingActivation;
                        break;
                    case 77:
                        m_eType = ELicenseType.SubscriptionFloatingActivation;
                        break;
                    case 80:
                        m_eType = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case 81:
                        m_eType = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case 83:
                        m_eType = ELicenseType.TrialCloudActivation;
                        break;
                    case 84:
                        m_eType = ELicenseType.SubscriptionCloudActivation;
                        break;
                    case 85:
                        m_eType = ELicenseType.TrialComputerKey;
                        break;
                    case 88:
                        m_eType = ELicenseType.TrialCloudComputerKey;
                        break;
                    case 89:
                        m_eType = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                }

                return;
            }

            switch (num)
            {
                case 65:
                    m_eType = ELicenseType.PermanentActivation;
                    break;
                case 67:
                    m_eType = ELicenseType.PermanentComputerName;
                    break;
                case 85:
                    m_eType = ELicenseType.PermanentComputerKey;
                    break;
                case 71:
                    m_eType = ELicenseType.PermanentGeneric;
                    break;
                case 75:
                    m_eType = ELicenseType.PermanentFloatingActivation;
                    break;
                case 78:
                    m_eType = ELicenseType.PermanentFloatingComputerKey;
                    break;
                case 82:
                    m_eType = ELicenseType.PermanentCloudActivation;
                    break;
                case 87:
                    m_eType = ELicenseType.PermanentCloudComputerKey;
                    break;
                case 70:
                    m_eType = ELicenseType.PermanentActivation;
                    break;
                case 74:
                    m_eType = ELicenseType.PermanentComputerKey;
                    break;
                case 77:
                    m_eType = ELicenseType.PermanentFloatingActivation;
                    break;
                case 81:
                    m_eType = ELicenseType.PermanentFloatingComputerKey;
                    break;
                case 84:
                    m_eType = ELicenseType.PermanentCloudActivation;
                    break;
                case 89:
                    m_eType = ELicenseType.PermanentCloudComputerKey;
                    break;
                case 66:
                    m_eType = ELicenseType.PermanentActivation;
                    break;
                case 83:
                    m_eType = ELicenseType.PermanentCloudActivation;
                    break;
                case 88:
                    m_eType = ELicenseType.PermanentCloudComputerKey;
                    break;
                case 86:
                    m_eType = ELicenseType.PermanentComputerKey;
                    break;
                case 76:
                    m_eType = ELicenseType.PermanentFloatingActivation;
                    break;
                case 80:
                    m_eType = ELicenseType.PermanentFloatingComputerKey;
                    break;
            }
        }

        /// <summary>
        /// Returns length characters starting at position and advances position past them. A field
        /// that would run past the end returns an empty string and leaves position unchanged; for
        /// example, length 4 at position 8 in 10 characters returns empty.
        /// </summary>
        private string ReadField(string text, int length, ref int position)
        {
            if (position + length > TextLength.kbr(text))
            {
                return string.Empty;
            }

            string result = StringSlicer.lei(text, position, length);
            position = position + length;
            return result;
        }

        /// <summary>
        /// Verifies the signature and fills the fields from the key. Validity is cleared and the
        /// type is stored before any checks run. A failed signature check does not stop parsing, so
        /// the fields are still filled for a key that ends up invalid.
        /// </summary>
        private bool VerifyLicenseKey(string key, string encryptionKey, string prefix, ELicenseType licenseType)
        {
            bool isValid = true;
            m_bIsValid = false;
            m_eType = licenseType;
            try
            {
                string message;
                int length = TextLength.kbr(key);
                if (length == 0)
                {
                    message = StringFormatter.jtv(StringTable.jkz(3539), Array.Empty<object>());
                    LicenseLogger.lbs(m_licenseManager, message);
                    return false;
                }

                // Keys shorter than 17 characters are rejected, like empty keys and a manager key
                // for which StringChecks.kqi holds; each case logs a table message before
                // returning false.
                if (length < 17)
                {
                    message = StringFormatter.jtv(StringTable.jkz(1576), Array.Empty<object>());
                    LicenseLogger.lbs(m_licenseManager, message);
                    return false;
                }

                if (StringChecks.kqi(LicenseManagerKeyProvider.lea(m_licenseManager)))
                {
                    message = StringFormatter.jtv(StringTable.jkz(1971), Array.Empty<object>());
                    LicenseLogger.lbs(m_licenseManager, message);
                    return false;
                }

                // The two characters at offset 2 are decoded by HexTextDecoder.lev and parsed in
                // base 16 to give the flag bits written by BuildLicenseData.
                long flags = HexValueParser.lex(HexTextDecoder.lev(this, StringSlicer.lei(key, 2, 2)), 16);
                // The 10 base characters are the type, the two-character flag field, and the
                // skipped, product, major and minor fields read below. For example, flags 6 (seats
                // and duration) give 10 + 4 + 3 = 17.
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

                if (TextLength.kbr(key) < dataLength)
                {
                    message = StringFormatter.jtv(StringTable.jkz(16232), Array.Empty<object>());
                    LicenseLogger.lbs(m_licenseManager, message);
                    return false;
                }

                string data = StringSlicer.lei(key, 0, dataLength);
                // The signature is taken as the last 16 characters no matter how long the data
                // part is.
                string signature = StringSlicer.lei(key, length - 16, 16);
                // For machine-bound types with a machine id, m_sMachineID itself is replaced by
                // its encrypted form before being appended to the data, so the MachineID property
                // returns the encrypted value afterwards.
                if (TextLength.kbr(m_sMachineID) > 0 && licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation && licenseType != ELicenseType.SubscriptionActivation && licenseType != ELicenseType.TrialActivation && licenseType != ELicenseType.PermanentFloatingActivation && licenseType != ELicenseType.TrialFloatingActivation && licenseType != ELicenseType.SubscriptionFloatingActivation && licenseType != ELicenseType.PermanentCloudActivation && licenseType != ELicenseType.TrialCloudActivation && licenseType != ELicenseType.SubscriptionCloudActivation && licenseType != ELicenseType.EvaluationGeneric && licenseType != ELicenseType.PermanentGeneric)
                {
                    m_sMachineID = KeyEncryptor.lee(m_sMachineID);
                    data = StringJoiner.jtx(data, m_sMachineID);
                }

                if (TextLength.kbr(signature) != 16)
                {
                    return false;
                }

                LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(13518), data));
                try
                {
                    // A signature mismatch or an exception during verification only sets isValid
                    // to false; field parsing continues.
                    if (!SignatureVerifier2.lez(m_obvaRa, signature, data, LicenseManagerKeyProvider.lea(m_licenseManager)))
                    {
                        LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(13446), LicenseManagerKeyProvider.lea(m_licenseManager)));
                        isValid = false;
                    }
                }
                catch
                {
                    isValid = false;
                }

                LicenseLogger.lbs(m_licenseManager, StringFormatter.jtv(StringTable.jkz(13368), Array.Empty<object>()));

                string keyData = key;
                LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(13705), keyData));
                int position = 0;
                // Fields are read in order from the start of the whole key, and these discarded
                // reads keep the position aligned. The type-text field is only logged.
                FieldReader.lfd(this, keyData, 1, ref position);
                string typeText = TextPadder.lff(this, FieldReader.lfd(this, keyData, 1, ref position), 1, 4);
                LicenseLogger.lbs(m_licenseManager, StringFormatter2.jtz(StringTable.jkz(13040), typeText));
                FieldReader.lfd(this, keyData, 2, ref position);
                string productText = FieldReader.lfd(this, keyData, 2, ref position);
                m_nProductID = IntegerParser.leq(productText);
                string majorText = FieldReader.lfd(this, keyData, 2, ref position);
                m_nMajorVersion = IntegerParser.leq(majorText);
                string minorText = FieldReader.lfd(this, keyData, 2, ref position);
                m_nMinorVersion = IntegerParser.leq(minorText);

                // Without the seat flag, the count comes from string-table entry 13046.
                string countText = StringTable.jkz(13046);
                if ((flags & 2L) == 2L)
                {
                    string countHex = HexTextDecoder.lev(this, FieldReader.lfd(this, keyData, 4, ref position));
                    countText = TextPadder.lff(this, countHex, 1, 4);
                }

                m_nNumberOfLicenses = IntegerParser.leq(countText);

                if ((flags & 4L) == 4L)
                {
                    string durationHex = HexTextDecoder.lev(this, FieldReader.lfd(this, keyData, 3, ref position));
                    string durationText = TextPadder.lff(this, durationHex, 1, 3);
                    // A duration that pads to fewer than three characters marks the key invalid,
                    // but the parsed value is still stored.
                    if (TextLength.kbr(durationText) < 3)
                    {
                        isValid = false;
                    }

                    m_nExpirationDuration = IntegerParser.leq(durationText);
                }

                // The eight characters hold four two-character hex values, which go to the manager
                // through RecordWriter.lfh rather than into m_nFeatures.
                if ((flags & 1L) == 1L)
                {
                    string featureData = FieldReader.lfd(this, keyData, 8, ref position);
                    string[] featureTexts = new string[4];
                    int offset = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        featureTexts[i] = HexTextDecoder.lev(this, StringSlicer.lei(featureData, offset, 2));
                        offset += 2;
                        featureTexts[i] = TextPadder.lff(this, featureTexts[i], 1, 4);
                    }

                    for (long featureIndex = 0L; featureIndex < 4L; featureIndex++)
                    {
                        int featureValue = IntegerParser.leq(featureTexts[featureIndex]);
                        RecordWriter.lfh(m_licenseManager, featureIndex, featureValue);
                    }
                }

                if ((flags & 8L) == 8L)
                {
                    // The five date characters are a one-character month that is not hex-decoded,
                    // then a two-character hex day and a two-character hex year offset from 2000.
                    string dateData = FieldReader.lfd(this, keyData, 5, ref position);
                    if (!StringChecks.kqi(dateData))
                    {
                        int offset = 0;
                        int width = 1;
                        string monthText = TextPadder.lff(this, StringSlicer.lei(dateData, offset, width), 1, width);
                        offset += width;
                        width = 2;
                        string dayHex = HexTextDecoder.lev(this, StringSlicer.lei(dateData, offset, width));
                        string dayText = TextPadder.lff(this, dayHex, 1, width);
                        offset += width;
                        width = 2;
                        string yearHex = HexTextDecoder.lev(this, StringSlicer.lei(dateData, offset, width));
                        string yearText = TextPadder.lff(this, yearHex, 1, width);
                        int day = IntegerParser.leq(dayText);
                        int month = IntegerParser.leq(monthText);
                        int year = IntegerParser.leq(yearText) + 2000;
                        // The range check does not account for month lengths, so a date such as
                        // day 31 in month 2 makes the DateTime constructor throw. That exception
                        // reaches the outer catch and the method returns false.
                        if (day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
                        {
                            // The time of 23:59:59 makes the whole expiration day count as valid.
                            m_dtExpirationDate = new DateTime(year, month, day, 23, 59, 59);
                        }
                    }
                }

                if (!isValid)
                {
                    LicenseLogger.lbs(m_licenseManager, StringFormatter.jtv(StringTable.jkz(12971), Array.Empty<object>()));
                }
                else
                {
                    LicenseLogger.lbs(m_licenseManager, StringFormatter.jtv(StringTable.jkz(12865), Array.Empty<object>()));
                }

                m_bIsValid = isValid;
            }
            catch (Exception ex)
            {
                LicenseLogger.lbs(m_licenseManager, StringFormatter.jtv(StringJoiner.jtx(StringTable.jkz(12832), ExceptionFormatter.jwp(ex)), Array.Empty<object>()));
                m_bIsValid = false;
                return false;
            }

            return isValid;
        }

        /// <summary>
        /// Reflects the outcome of the last VerifyLicenseKey call, or false after a reset.
        /// </summary>
        public override bool IsValid()
        {
            return m_bIsValid;
        }

        public override string Prefix()
        {
            return m_strPrefix;
        }

        public override uint LicenseID()
        {
            return m_dwLicenseID;
        }

        public override int ProductID
        {
            get
            {
                return m_nProductID;
            }
        }

        public override int MajorVersion
        {
            get
            {
                return m_nMajorVersion;
            }
        }

        public override int MinorVersion
        {
            get
            {
                return m_nMinorVersion;
            }
        }

        /// <summary>
        /// Reads from the manager via FeatureReader.lfj, where VerifyLicenseKey stores features,
        /// not from m_nFeatures.
        /// </summary>
        public override int Features(int featureSet)
        {
            return FeatureReader.lfj(m_licenseManager, featureSet);
        }

        /// <summary>
        /// Returns -1 when the expiration date check against DateTime.MinValue fails;
        /// ExpirationYear and ExpirationDay do the same.
        /// </summary>
        public override int ExpirationMonth
        {
            get
            {
                if (DateComparer2.ldk(m_dtExpirationDate, DateTime.MinValue))
                {
                    return MonthExtractor.lfl(ref m_dtExpirationDate);
                }

                return -1;
            }
        }

        public override int ExpirationYear
        {
            get
            {
                if (DateComparer2.ldk(m_dtExpirationDate, DateTime.MinValue))
                {
                    return YearReader.ldm(ref m_dtExpirationDate);
                }

                return -1;
            }
        }

        public override int ExpirationDay
        {
            get
            {
                if (DateComparer2.ldk(m_dtExpirationDate, DateTime.MinValue))
                {
                    return DayExtractor.lfn(ref m_dtExpirationDate);
                }

                return -1;
            }
        }

        /// <summary>
        /// Returns the raw field, which can be DateTime.MinValue when no date was set or parsed.
        /// </summary>
        public override DateTime ExpirationDate
        {
            get
            {
                return m_dtExpirationDate;
            }
        }

        public override int ExpirationDuration
        {
            get
            {
                return m_nExpirationDuration;
            }
        }

        public override int NumberOfLicenses
        {
            get
            {
                return m_nNumberOfLicenses;
            }
        }

        public override string EncryptionKey
        {
            get
            {
                return m_strEncryptionKey;
            }
        }

        /// <summary>
        /// After VerifyLicenseKey runs on a machine-bound type, this holds the encrypted form of
        /// the id.
        /// </summary>
        public override string MachineID
        {
            get
            {
                return m_sMachineID;
            }
            set
            {
                m_sMachineID = value;
            }
        }

        public override ELicenseType LicenseType
        {
            get
            {
                return m_eType;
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
        /// Must be assigned before Decode, SplitKeyParts, BuildLicenseData, EncodeLicenseKey or
        /// VerifyLicenseKey run, because each of them passes this manager to other calls.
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
