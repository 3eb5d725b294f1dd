/*
 * Builds and checks signed license keys. BuildLicenseData packs a type letter, a version digit, a
 * flag byte and product fields, plus optional fields, into text. CreateLicenseKey signs that text
 * with the license manager's private key, appends the hash and reorders the first 25 characters
 * through mKeyPattern. Decode undoes that reordering, and DecodeLicense verifies the hash against
 * the public key and reads the fields back into this object and into the manager's feature slots.
 * LicenseManager must be assigned before generating or decoding, because both paths log through it
 * and read its keys. The rolling zero code in mZeroCode carries over between keys.
 */
using System;
using System.Collections;
using System.Text;
using EvmeVia;

namespace MelleVio ;

/// <summary>
/// Holds either the definition of a key to generate (via DefineLicense or SetData) or the fields
/// read from the last decoded key, and exposes both through the same overridden properties.
/// </summary>
public class LicenseEngineV5 : LicenseEngineBase {

    /// <summary>
    /// Each member's value is the character code of a key's first letter, so a key's first
    /// character can be cast straight to this enum. GetLicenseTypeFromKey maps it back to a license
    /// type and evaluation state, and SetEvaluationFlag chooses it when generating.
    /// </summary>
    public enum ELicenseTypePrefix : int {

        /// Prefix G

        PrefixPermanentGeneric = 'G',

        /// Prefix E

        PrefixEvaluationGeneric = 'E',

        /// Prefix A

        PrefixPermanentActivation = 'A',

        /// Prefix B

        PrefixEvaluationActivation = 'B',

        /// Prefix C

        PrefixPermanentComputerName = 'C',

        /// Prefix D

        PrefixEvaluationComputerName = 'D',

        /// Prefix U

        PrefixPermanentUserDefined = 'U',

        /// Prefix V

        PrefixEvaluationUserDefined = 'V',
    }

    private const int cPatternLength = 21;

    private const int cSerialKeyLength = 26;

    private const int cSerialKeyLength_Flags = 2;

    private const int cSerialKeyLength_VersionNumber = 5;

    private const int cSerialKeyLength_ExpirationDate = 4;

    private const int cSerialKeyLength_ExpirationDateDuration = 6;

    private const int cSerialKeyLength_ExpirationDateComputedValue = 4;

    private const int cSerialKeyLength_NumberOfLicenses = 4;

    private const int cSerialKeyLength_ProductID = 6;

    private const int cSerialKeyLength_LicenseID = 17;

    private const int cSerialKeyLength_AppCodeLength = 4;

    private const int cSerialKeyLength_FirmCodeLength = 4;

    private const int cSerialKeyLength_DBVersion = 3;

    private const int cSerialKeyLength_Features = 13;

    private const int cSerialKeyLength_ExecutionDate = 6;

    private const int cChecksumLength = 16;

    private const int cSerialKeyLength_ComputerCode2Length = 2;

    private const int cSerialKeyLength_VersionCode2Length = 2;

    private const string cMinus = "-";

    private const char cMinusC = '-';
    private const char cPrefixPermanentUserDefined = 'R';

    private const char cInverseBar = '\\';

    private const string cInverseBarS = "\\";

    private const char cMultiplierBySerial = '1';

    private const char cNumeralConfusion2 = '2';

    private const char cNumeralConfusion5 = '5';

    private const char cNumeralConfusion6 = '6';

    private const char cNumeralConfusion7 = '7';

    private const char cNumeralConfusionM = 'M';

    private const string cHtml9 = "9";

    private const string cHtml8 = "8";

    private const string cHtml7 = "7";

    private const int cSerialKeyLength_Flags_EvaluationKey = 1 << 3;

    private const int cSerialKeyLength_Flags_TimeShared = 1 << 4;

    private const int cFlagSerialKeyLength_Flags_DBVersion = 1 << 0;

    private const int cFlagSerialKeyLength_Flags_NumberOfExecutions = 1 << 1;

    private const int cSerialKeyLength_Flags_ComputerCode = 1 << 2;

    private const int cSerialKeyLength_Flags_VersionCode = 1 << 3;

    private const int cSerialKeyLength_Flags_MajorMinorVersion = 1 << 4;

    private const int cSerialKeyLength_Flags_ProductID = 1 << 5;

    private const int cSerialKeyLength_Flags_GenerationDate = 1 << 6;

    private const int cSerialKeyLength_Flags_Bit7 = 1 << 7;

    private const int cFlag3bits_Type_First = 4;

    private const int cFlag3bits_Type_PaymentForValidity = 0;

    private const int cFlag3bits_Type_SubscriptionPerpetual = 3;

    private const int cFlag3bits_Type_SubscriptionPeriod = 6;

    private const int cPatchDown = 25;

    private ObvaRa mQlmLicenseLib;
    /// <summary>
    /// Position map for the first 25 key characters. Encoding takes data character mKeyPattern[i]
    /// into key position i, and decoding writes key character i back to position mKeyPattern[i], so
    /// the two are inverse only if this holds each of 0 to 24 once.
    /// </summary>
    private int[] mKeyPattern;
    private int[] mAlternatePattern;
    /// <summary>
    /// Next character that EncodeZeros writes in place of a '0'. It advances on every zero written
    /// and is never reset by Init, SetData or Decode, so consecutive keys can spell the same zeros
    /// with different letters.
    /// </summary>
    private int mZeroCode;
    private string mPrefix;
    private uint mLicenseId;
    private int mProductID;
    private int mMajorVersion;
    private int mMinorVersion;
    private int[] mSerialPattern;
    private DateTime mExpirationDate;
    private int mExpirationDateDurationValue;
    private int mNumberOfLicenses;
    private bool mIsValid;
    private string mEncryptionKey;
    private string mMachineID;
    private ELicenseType mLicenseType;
    private bool mEvalLicense;
    /// <summary>
    /// Letter written as the first character of generated keys; SetEvaluationFlag keeps it in step
    /// with mLicenseType and mEvalLicense.
    /// </summary>
    private ELicenseTypePrefix mLicenseTypePrefix;
    private uint mKeySeed;
    private LicenceManager mLicenseManager;

    /// <summary>
    /// mExpirationDate is first cleared and then given expirationDate, and SetEvaluationFlag runs
    /// last because it reads the expiration date, duration and license type set here. mEvalLicense
    /// is reset to false first, so the evaluation state comes only from the date and duration
    /// passed in.
    /// </summary>
    internal void SetData(String prefix, int productID, int majorVersion, int minorVersion, int[] serialPattern, String encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineID) {
        this.mPrefix = prefix;
        this.mProductID = productID;
        this.mMajorVersion = majorVersion;
        this.mMinorVersion = minorVersion;
        this.mSerialPattern = serialPattern;
        this.mEncryptionKey = encryptionKey;
        this.mExpirationDate = DateTime.MinValue;
        this.mExpirationDateDurationValue = expirationDuration;
        this.mNumberOfLicenses = numberOfLicenses;
        this.mLicenseType = licenseType;
        this.mMachineID = machineID;
        this.mLicenseId = 0u;
        this.mIsValid = false;
        this.mEvalLicense = false;
        this.mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        this.mExpirationDate = expirationDate;
        SetEvaluationFlag();
    }

    /// <summary>
    /// Resets the license fields to defaults: no date, duration -1, one license, generic type. With
    /// those values SetEvaluationFlag leaves mEvalLicense false. mPrefix, mLicenseManager,
    /// mZeroCode and mKeySeed are left unchanged.
    /// </summary>
    internal void Init() {
        this.mMajorVersion = 0;
        mMinorVersion = 0;
        mSerialPattern = new int[4];
        mEncryptionKey = string.Empty;
        mExpirationDate = DateTime.MinValue;
        mExpirationDateDurationValue = -1;
        mNumberOfLicenses = 1;
        mLicenseType = ELicenseType.PermanentGeneric;
        mMachineID = string.Empty;
        mProductID = -1;
        mLicenseId = 0u;
        mIsValid = false;
        mEvalLicense = false;
        mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        SetEvaluationFlag();
    }

    /// <summary>
    /// Resets the decoded fields and parses serialKey as it stands, without the mKeyPattern
    /// reordering that the overriding Decode undoes. The result is available only through IsValid,
    /// because the return value of DecodeLicense is dropped. mMachineID is cleared here, so no
    /// machine id enters the verified text on this path.
    /// </summary>
    internal void Decode(String serialKey) {
        mMajorVersion = 0;
        mMinorVersion = 0;
        mSerialPattern = new int[4];
        mEncryptionKey = string.Empty;
        mExpirationDate = DateTime.MinValue;
        mExpirationDateDurationValue = -1;
        mNumberOfLicenses = 1;
        mMachineID = string.Empty;
        mIsValid = false;
        mLicenseType = ELicenseType.PermanentGeneric;
        mEvalLicense = false;
        mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        DecodeLicense(serialKey, "", "", ELicenseType.PermanentGeneric);
    }

    /// <summary>
    /// Returns false for a null or empty key. Otherwise the outcome is the return value of
    /// DecodeLicense, and IsValid holds whether the parsed fields passed.
    /// </summary>
    public override bool Decode(string encKey, string strEncryptionKey) {
        if (string.IsNullOrEmpty(encKey)) {
            return false;
        }

        string key = encKey;
        // Every occurrence of a resource string is removed before the position mapping, so the
        // mapping sees the key without it. The type lookup below still reads the first character
        // of the unstripped key.
        key = key.Replace(ResourceStrings.GetMessage(369827), "");
        mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(369760), encKey));
        ELicenseType licenseType = ELicenseType.PermanentGeneric;
        bool isEvaluation = false;
        GetLicenseTypeFromKey(encKey, ref licenseType, ref isEvaluation);
        char firstChar = key[0];
        string prefix = firstChar.ToString();

        string decoded = key;
        StringBuilder builder = new StringBuilder(key);
        mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(369891), decoded));
        int length = key.Length;
        // Reverses the reordering done by CreateLicenseKey: key character i goes back to position
        // mKeyPattern[i]. If mKeyPattern[0] is 3, the first key character returns to index 3. Keys
        // shorter than 24 characters are passed on unreordered, and characters from index 25 on
        // keep their places.
        if (length >= 24) {
            for (int index = 0; index < 25; index++) {
                if (index >= key.Length) {
                    continue;
                }

                char current = key[index];
                int target = mKeyPattern[index];
                if (target >= length) {
                    continue;
                }

                builder[target] = current;
            }

            decoded = builder.ToString();
        }

        mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(369927), decoded));
        // Set before DecodeLicense, because DecodeLicense reads the evaluation state from the key
        // letter and not from the parsed fields.
        SetEvaluation(isEvaluation);
        return DecodeLicense(decoded, strEncryptionKey, prefix, licenseType);
    }

    /// <summary>
    /// Returns an empty list when the manager has no private key, and when count is zero or
    /// negative. Otherwise each entry is built from the current definition. The inner loop rebuilds
    /// and re-signs until CreateLicenseKey returns a non-empty key, so a run of empty hashes is
    /// retried and never added.
    /// </summary>
    internal ArrayList GenerateKeys(int count) {
        ArrayList keys = new ArrayList();
        if (string.IsNullOrEmpty(mLicenseManager.PrivateKey)) {
            return keys;
        }

        string key = string.Empty;
        for (int index = 0; index < count; index++) {
            while (key.Length == 0) {
                string data = BuildLicenseData();
                key = CreateLicenseKey(data);
            }

            keys.Add(key);
            key = string.Empty;
        }

        return keys;
    }

    /// <summary>
    /// If key is empty or null, the cast throws, the catch swallows it, and the result is a
    /// permanent generic license. 'E' has no case of its own, so it falls to the default case and
    /// yields a generic evaluation license, as does any unknown first letter. 'U' and 'V' both map
    /// to PermanentComputerKey.
    /// </summary>
    internal static void GetLicenseTypeFromKey(string key, ref ELicenseType licenseType, ref bool isEvaluation) {
        ELicenseTypePrefix prefix = ELicenseTypePrefix.PrefixPermanentGeneric;
        try {
            prefix = (ELicenseTypePrefix)key[0];
        } catch {
        }

        switch (prefix) {
            case ELicenseTypePrefix.PrefixPermanentGeneric:
                licenseType = ELicenseType.PermanentGeneric;
                isEvaluation = false;
                return;

            case ELicenseTypePrefix.PrefixPermanentActivation:
                licenseType = ELicenseType.PermanentActivation;
                isEvaluation = false;
                return;

            case ELicenseTypePrefix.PrefixEvaluationActivation:
                licenseType = ELicenseType.PermanentActivation;
                isEvaluation = true;
                return;

            case ELicenseTypePrefix.PrefixPermanentComputerName:
                licenseType = ELicenseType.PermanentComputerName;
                isEvaluation = false;
                return;

            case ELicenseTypePrefix.PrefixEvaluationComputerName:
                licenseType = ELicenseType.PermanentComputerName;
                isEvaluation = true;
                return;

            case ELicenseTypePrefix.PrefixPermanentUserDefined:
                licenseType = ELicenseType.PermanentComputerKey;
                isEvaluation = false;
                return;

            case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                licenseType = ELicenseType.PermanentComputerKey;
                isEvaluation = true;
                return;

            default:
                licenseType = ELicenseType.PermanentGeneric;
                isEvaluation = true;
                return;
        }
    }

    /// <summary>
    /// A zero seed is replaced by the current clock ticks cast to uint, which keeps their low 32
    /// bits. The method always returns true.
    /// </summary>
    internal bool DefineLicense(string prefix, uint seed, int productID, int majorVersion, int minorVersion, int[] serialPattern, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string machineID) {
        if (seed != 0u) {
            mKeySeed = seed;
        } else {
            DateTime now = DateTime.Now;
            mKeySeed = (uint)now.Ticks;
        }

        SetData(prefix, productID, majorVersion, minorVersion, serialPattern, encryptionKey, expirationDate, expirationDuration, numberOfLicenses, licenseType, machineID);
        return true;
    }

    /// <summary>
    /// Builds the unsigned key text that DecodeLicense reads back by position. The layout is: type
    /// letter, one version character, two flag characters, then two characters each for product,
    /// major and minor version. After that come the optional blocks in this order: 4 for license
    /// count (flag 2), 3 for duration (flag 4), 8 for four features (flag 1) and 5 for expiration
    /// (flag 8). Every format used here must yield exactly those widths.
    /// </summary>
    private string BuildLicenseData() {
        StringBuilder data = new StringBuilder();
        int flags = 0;
        data.Append(ToFormattedString(ProductID, ResourceStrings.GetMessage(370127)));
        data.Append(ToFormattedString(MajorVersion, ResourceStrings.GetMessage(370127)));
        data.Append(ToFormattedString(MinorVersion, ResourceStrings.GetMessage(370127)));
        int numberOfLicenses = mNumberOfLicenses;
        // A count of one is not stored. With flag 2 clear, the decoder takes the count from a
        // resource default instead.
        if (numberOfLicenses > 1) {
            string licenses = ToFormattedString(numberOfLicenses, ResourceStrings.GetMessage(370391));
            data.Append(EncodeZeros(licenses));
            flags |= 2;
        }

        bool isEvaluation = IsEvaluation;
        if (isEvaluation && ExpirationDuration > 0) {
            int duration = ExpirationDuration;
            // The decoder reads the duration as three hex characters, so it is capped at 4095, the
            // largest value that fits. A requested 5000 is stored as 4095.
            if (duration > 4095) {
                duration = 4095;
            }

            string durationText = ToFormattedString(duration, ResourceStrings.GetMessage(370428));
            data.Append(EncodeZeros(durationText));
            flags |= 4;
        }

        // Flag 1 is set if any of the four manager features is non-zero. All four are then
        // written, two characters each, including the zero ones.
        for (int index = 0; index < 4; index++) {
            if (mLicenseManager.GetFeature(index) != 0) {
                flags |= 1;
            }
        }

        if ((flags & 1) == 1) {
            for (int index = 0; index < 4; index++) {
                string feature = ToFormattedString(mLicenseManager.GetFeature(index), ResourceStrings.GetMessage(370444));
                data.Append(EncodeZeros(feature));
            }
        }

        if (isEvaluation) {
            DateTime expirationDate = ExpirationDate;
            // The expiration block is written only for evaluation keys with a year strictly
            // between 2000 and 3000. It holds the month as one unencoded character, followed by
            // the zero-encoded day and year offset.
            if (expirationDate != DateTime.MinValue && expirationDate.Year > 2000 && expirationDate.Year < 3000) {
                flags |= 8;
                int day = ExpirationDay;
                int month = ExpirationMonth;
                int year = ExpirationYear;
                year -= 2000;
                // The year is stored as an offset from 2000 in two hex characters, so it is capped
                // at 255. An expiration in 2400 is therefore decoded as 2255.
                if (year > 255) {
                    year = 255;
                }

                data.Append(ToFormattedString(month, ResourceStrings.GetMessage(370451)));
                data.Append(EncodeZeros(ToFormattedString(day, ResourceStrings.GetMessage(370444))));
                data.Append(EncodeZeros(ToFormattedString(year, ResourceStrings.GetMessage(370444))));
            }
        }

        // Inserting each piece at index 0 in reverse order gives the final header: type letter,
        // then the version character, then the two flag characters at positions 2 and 3, where
        // DecodeLicense reads the flags.
        data.Insert(0, EncodeZeros(ToFormattedString(flags, ResourceStrings.GetMessage(370444))));
        data.Insert(0, ToFormattedString(8, ResourceStrings.GetMessage(370451)));
        data.Insert(0, (char)mLicenseTypePrefix);
        return data.ToString();
    }

    /// <summary>
    /// Returns an empty string when the hash comes back empty, which makes GenerateKeys retry.
    /// DecodeLicense treats the last 16 key characters as the hash, so ComputeHash must return 16
    /// characters. The data plus hash must be at least 25 characters long for the reordering loop
    /// to index into it.
    /// </summary>
    private string CreateLicenseKey(string data) {
        string key = string.Empty;
        string machineID = MachineID;
        mLicenseManager.Log(ResourceStrings.GetMessage(368675) + mLicenseManager.PublicKey);
        ELicenseType licenseType = LicenseType;
        string text = data;
        // For types other than PermanentGeneric and PermanentActivation, the uppercased machine id
        // is signed with the data but not stored in the key. DecodeLicense must append the same
        // uppercased id, or the hash check fails.
        if (licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation) {
            if (!string.IsNullOrEmpty(machineID)) {
                machineID = machineID.ToUpper();
                text = text + machineID;
            }
        }

        string hash = mQlmLicenseLib.ComputeHash(text, mLicenseManager.PrivateKey);
        if (!string.IsNullOrEmpty(hash)) {
            data = data + hash;
            StringBuilder builder = new StringBuilder(data.Length);
            int length = data.Length;
            // Key position i takes data character mKeyPattern[i], scrambling the first 25
            // characters. Characters from index 25 onward, the tail of the hash, are copied in
            // order.
            for (int index = 0; index < 25; index++) {
                char c = data[mKeyPattern[index]];
                builder.Insert(index, c.ToString());
            }

            for (int index = 25; index < length; index++) {
                char c = data[index];
                builder.Insert(index, c.ToString());
            }

            key = builder.ToString();
        }

        mLicenseManager.Log(ResourceStrings.GetMessage(368710) + key);
        return key;
    }

    /// <summary>
    /// Cuts text into blockCount decimal pieces of blockLength characters from the start, parses
    /// each as ulong, reformats it with a resource format sized to the piece length, uppercases it
    /// and concatenates the results. Substring throws if text is shorter than blockCount times
    /// blockLength.
    /// </summary>
    private string ConvertDecimalBlocks(string text, int blockCount, int width, int blockLength) {
        string result = string.Empty;
        int position = 0;
        for (int block = 0; block < blockCount; block++) {
            string part = text.Substring(position, blockLength);
            if (part.Length != 0) {
                ulong value = Convert.ToUInt64(part);
                string converted = String.Format(String.Format(ResourceStrings.GetMessage(368838), (object)part.Length), (object)value);
                converted = converted.ToUpper();
                result = result + converted;
            }

            position += blockLength;
        }

        return result;
    }

    /// <summary>
    /// Splits text into blockCount equal parts, parses each as base-16 uint and reformats it with a
    /// resource format built from digits. With blockCount 1 the whole text is one part, and empty
    /// text gives an empty result. Callers pass the result to Convert.ToInt32, so the format must
    /// produce decimal digits.
    /// </summary>
    private string HexToDecimal(string text, int blockCount, int digits) {
        string result = string.Empty;
        int blockLength = text.Length / blockCount;
        int position = 0;
        for (int block = 0; block < blockCount; block++) {
            string part = text.Substring(position, blockLength);
            if (part.Length != 0) {
                uint value = Convert.ToUInt32(part, 16);
                string converted = String.Format(String.Format(ResourceStrings.GetMessage(368939), (object)digits), (object)value);
                result = result + converted;
            }

            position += blockLength;
        }

        return result;
    }

    private void SetEvaluation(bool isEvaluation) {
        mEvalLicense = isEvaluation;
    }

    /// <summary>
    /// Four-digit, negative and other non-two-character values are returned unchanged. Two-digit
    /// years from 96 to 99 become 19xx and the rest become 20xx. For example, "97" gives 1997 and
    /// "05" gives 2005. Non-numeric text throws from Convert.ToInt32.
    /// </summary>
    private int ParseYear(String text) {
        int value = Convert.ToInt32(text);
        if (value < 0) {
            return value;
        }
        if (text.Length == 4) {
            return value;
        }
        if (text.Length != 2) {
            return value;
        }

        if (value < 96 || value > 99) {
            value += 2000;
        } else {
            value += 1900;
        }

        return value;
    }

    private string ToFormattedString(int value, string format)
        => value.ToString(format);

    /// <summary>
    /// Replaces each '0' with the current mZeroCode letter and then advances it. I, L and O are
    /// skipped, and after Z (90) the code wraps to G. Starting at G, "0A03" becomes "GAH3".
    /// DecodeZeros reverses this because hex digits are all below 'G'.
    /// </summary>
    private String EncodeZeros(String source) {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < source.Length; i++) {
            char c = source[i];
            if (c == '0') {
                strBuilder.Append((char)mZeroCode);
                mZeroCode++;
                if (mZeroCode > 90) {
                    mZeroCode = 'G';
                    continue;
                }

                if (mZeroCode == 'I' || mZeroCode == 'L' || mZeroCode == 'O') {
                    mZeroCode++;
                }
                continue;
            }

            strBuilder.Append(c);
        }

        return strBuilder.ToString();
    }

    /// <summary>
    /// Any character at or above 'G', including lowercase letters, becomes '0'. Digits and A to F
    /// pass through, so "GAH3" decodes to "0A03".
    /// </summary>
    private String DecodeZeros(String source) {
        StringBuilder strBuilder = new StringBuilder();
        for (int i = 0; i < source.Length; i++) {
            char c = source[i];
            if (c < 'G') {
                strBuilder.Append(c);
            } else {
                strBuilder.Append('0');
            }
        }

        return strBuilder.ToString();
    }
    
    /// <summary>
    /// Only sets mEvalLicense, never clears it, so callers reset it first. A stored date or a
    /// positive duration makes the license an evaluation one. The license type's numeric value is
    /// then matched against character codes to choose the key letter. Any unmatched value is cast
    /// directly to the prefix enum.
    /// </summary>
    private void SetEvaluationFlag() {
        if (mExpirationDate != DateTime.MinValue) {
            mEvalLicense = true;
        }

        if (mExpirationDateDurationValue > 0) {
            mEvalLicense = true;
        }

        if (mEvalLicense) {
            switch ((int)mLicenseType) {
                case 'A':
                case 'B':
                case 'F':
                    mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
                    return;

                case 'C':
                    mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
                    return;

                case 'G':
                    mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
                    return;

                case 'U':
                case 'V':
                    mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
                    return;

                default:
                    mLicenseTypePrefix = (ELicenseTypePrefix)mLicenseType;
                    return;
            }
        }

        switch ((int)mLicenseType) {
            case 'A':
                mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
                return;

            case 'C':
                mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
                return;

            case 'U':
                mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
                return;

            case 'G':
                mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
                return;

            default:
                mLicenseTypePrefix = (ELicenseTypePrefix)mLicenseType;
                return;
        }
    }

    /// <summary>
    /// When fewer than numberOfBytes characters remain, it returns an empty string and leaves
    /// pattern unchanged. A numeric parse of that empty block then throws, and DecodeLicense's
    /// catch turns that into a false return.
    /// </summary>
    private string GetBlock(String str, int numberOfBytes, ref int pattern) {
        if (pattern + numberOfBytes > str.Length)
        {
            return string.Empty;
        }

        String result = str.Substring(pattern, numberOfBytes);
        pattern = pattern + numberOfBytes;
        return result;
    }

    /// <summary>
    /// Returns false when the key is empty, shorter than 17 characters, lacks a public key, has too
    /// few characters for its flags, fails the hash check, or throws while parsing. A true return
    /// only means parsing finished: mIsValid can still be false when the decoded duration is
    /// shorter than three characters.
    /// </summary>
    private bool DecodeLicense(String licenseKey, String encryptionKey, String prefix, ELicenseType licenseType) {
        bool isValid = true;
        this.mIsValid = false;
        this.mLicenseType = licenseType;
        string message;
        try {
            int len = licenseKey.Length;
            if (len == 0) {
                message = String.Format(ResourceStrings.GetMessage(414815));
                mLicenseManager.Log(message);
                return false;
            }

            if (len < 17) {
                message = String.Format(ResourceStrings.GetMessage(410091));
                mLicenseManager.Log(message);
                return false;
            }

            if (string.IsNullOrEmpty(mLicenseManager.PublicKey)) {
                message = String.Format(ResourceStrings.GetMessage(410118));
                mLicenseManager.Log(message);
                return false;
            }

            // The flag byte sits at positions 2 and 3 and is zero-decoded before the hex parse.
            // Its bits size the signed data. The base is 10 characters (letter, version, flags,
            // product, major, minor), plus 4 for flag 2, 8 for flag 1, 3 for flag 4 and 5 for flag
            // 8. For example, flags 0x3 give 22.
            long fxLicense = Convert.ToInt64(DecodeZeros(licenseKey.Substring(2, 2)), 16);
            int sniffedSize = 10;
            if ((fxLicense & 2L) == 2L) {
                sniffedSize += 4;
            }

            if ((fxLicense & 1L) == 1L) {
                sniffedSize += 8;
            }

            if ((fxLicense & 4L) == 4L) {
                sniffedSize += 3;
            }

            if ((fxLicense & 8L) == 8L) {
                sniffedSize += 5;
            }

            if (licenseKey.Length < sniffedSize) {
                message = String.Format(ResourceStrings.GetMessage(410173));
                mLicenseManager.Log(message);
                return false;
            }

            // The signed text is the leading field block. The hash is taken from the last 16
            // characters, so any characters between the two are not checked.
            String data = licenseKey.Substring(0, sniffedSize);
            String checksum = licenseKey.Substring(len - 16, 16);
            // Mirrors CreateLicenseKey: machine-bound types are verified against data plus the
            // uppercased machine id held at this point.
            if (this.mMachineID.Length > 0 && licenseType != ELicenseType.PermanentGeneric && licenseType != ELicenseType.PermanentActivation) {
                this.mMachineID = this.mMachineID.ToUpper();
                data = data + this.mMachineID;
            }

            if (checksum.Length != 16) {
                return false;
            }

            mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410213), data));
            try {
                if (!this.mQlmLicenseLib.VerifyHash(checksum, data, mLicenseManager.PublicKey)) {
                    mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410257), mLicenseManager.PublicKey));
                    return false;
                }
            } catch {
                return false;
            }

            mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410322)));
            String key = licenseKey;
            mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410376), key));
            // Fields are read in the same order BuildLicenseData wrote them. The first character,
            // the type letter, is skipped, and the second is read as the version only for the log.
            int position = 0;
            GetBlock(key, 1, ref position);
            String version = HexToDecimal(GetBlock(key, 1, ref position), 1, 4);
            mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410414), version));
            // Skips the two flag characters already read into fxLicense.
            GetBlock(key, 2, ref position);
            String productID = GetBlock(key, 2, ref position);
            this.mProductID = Convert.ToInt32(productID);
            String majorVersion = GetBlock(key, 2, ref position);
            this.mMajorVersion = Convert.ToInt32(majorVersion);
            String minorVersion = GetBlock(key, 2, ref position);
            this.mMinorVersion = Convert.ToInt32(minorVersion);
            // The default count from a resource string applies only when flag 2 is clear, because
            // single-license keys do not store a count.
            String numberOfLicenses = ResourceStrings.GetMessage(410446);
            if ((fxLicense & 2L) == 2L) {
                String encodedLicenses = DecodeZeros(GetBlock(key, 4, ref position));
                numberOfLicenses = HexToDecimal(encodedLicenses, 1, 4);
            }

            this.mNumberOfLicenses = Convert.ToInt32(numberOfLicenses);
            if ((fxLicense & 4L) == 4L) {
                String encodedDuration = DecodeZeros(GetBlock(key, 3, ref position));
                String duration = HexToDecimal(encodedDuration, 1, 3);
                // A decoded duration shorter than three characters marks the license invalid but
                // is still stored, and the method goes on parsing.
                if (duration.Length < 3) {
                    isValid = false;
                }

                this.mExpirationDateDurationValue = Convert.ToInt32(duration);
            }

            // Each of the four features is two zero-encoded hex characters, stored into manager
            // slots 0 to 3 in order.
            if ((fxLicense & 1L) == 1L) {
                String features = GetBlock(key, 8, ref position);
                String[] featureValues = new String[4];
                int offset = 0;
                for (int index = 0; index < 4; index++) {
                    featureValues[index] = DecodeZeros(features.Substring(offset, 2));
                    offset += 2;
                    featureValues[index] = HexToDecimal(featureValues[index], 1, 4);
                }

                long featureIndex = 0L;
                for (int index = 0; index < 4; index++) {
                    int featureValue = Convert.ToInt32(featureValues[index]);
                    mLicenseManager.SetFeature(featureIndex, featureValue);
                    featureIndex++;
                }
            }

            // The month is one character read without zero-decoding, matching the encoder. The day
            // and year offset are two characters each.
            if ((fxLicense & 8L) == 8L) {
                String expiration = GetBlock(key, 5, ref position);
                if (!string.IsNullOrEmpty(expiration)) {
                    int offset = 0;
                    int size = 1;
                    String month = HexToDecimal(expiration.Substring(offset, size), 1, size);
                    offset += size;
                    size = 2;
                    String day = HexToDecimal(DecodeZeros(expiration.Substring(offset, size)), 1, size);
                    offset += size;
                    size = 2;
                    String year = HexToDecimal(DecodeZeros(expiration.Substring(offset, size)), 1, size);
                    int dayValue = Convert.ToInt32(day);
                    int monthValue = Convert.ToInt32(month);
                    int yearValue = Convert.ToInt32(year) + 2000;
                    // Out-of-range values leave mExpirationDate unchanged. A day that passes these
                    // checks but does not exist in the month, such as 30 February, makes the
                    // DateTime constructor throw, so the outer catch returns false. A valid date
                    // is set to 23:59:59 on the last day.
                    if (dayValue >= 1 && dayValue <= 31 && monthValue >= 1 && monthValue <= 12 && yearValue >= 1999 && yearValue < 3000) {
                        this.mExpirationDate = new DateTime(yearValue, monthValue, dayValue, 23, 59, 59);
                    }
                }
            }

            if (!isValid) {
                mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410457)));
            } else {
                mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410564)));
            }

            this.mIsValid = isValid;
        }
        catch (Exception ex) {
            mLicenseManager.Log(String.Format(ResourceStrings.GetMessage(410621) + ex.Message));
            this.mIsValid = false;
            return false;
        }

        return true;
    }

    public override bool IsValid() {
        return mIsValid;
    }

    public override string Prefix() {
        return mPrefix;
    }

    public override uint LicenseID() {
        return mLicenseId;
    }

    public override int ProductID {
        get {
            return mProductID;
        }
    }

    public override int MajorVersion {
        get {
            return mMajorVersion;
        }
    }

    public override int MinorVersion {
        get {
            return mMinorVersion;
        }
    }

    /// <summary>
    /// Reads the feature slot from the license manager. After a decode this is the value
    /// DecodeLicense stored there.
    /// </summary>
    public override int Features(int featureSet) {
        return mLicenseManager.GetFeature(featureSet);
    }

    /// <summary>
    /// This and the day and year properties below return -1 when no expiration date is set.
    /// </summary>
    public override int ExpirationMonth {
        get {
            if (mExpirationDate != DateTime.MinValue) {
                return mExpirationDate.Month;
            }
            return -1;
        }
    }

    public override int ExpirationYear {
        get {
            if (mExpirationDate != DateTime.MinValue) {
                return mExpirationDate.Year;
            }
            return -1;
        }
    }

    public override int ExpirationDay {
        get {
            if (mExpirationDate != DateTime.MinValue) {
                return mExpirationDate.Day;
            }
            return -1;
        }
    }

    public override DateTime ExpirationDate {
        get {
            return mExpirationDate;
        }
    }

    public override int ExpirationDuration {
        get {
            return mExpirationDateDurationValue;
        }
    }

    public override int NumberOfLicenses {
        get {
            return mNumberOfLicenses;
        }
    }

    public override string EncryptionKey {
        get {
            return mEncryptionKey;
        }
    }

    public override string MachineID {
        get {
            return mMachineID;
        }
        set {
            mMachineID = value;
        }
    }

    public override ELicenseType LicenseType {
        get {
            return mLicenseType;
        }
    }

    public override bool IsEvaluation {
        get {
            return mEvalLicense;
        }
    }

    public ELicenseTypePrefix LicenseTypePrefix {
        get {
            return mLicenseTypePrefix;
        }
    }

    /// <summary>
    /// Must be assigned before GenerateKeys, Decode or DecodeLicense runs. Those paths read
    /// PublicKey or PrivateKey and log through it, and the engine does not create a manager itself.
    /// </summary>
    public LicenceManager LicenseManager {
        get {
            return mLicenseManager;
        }
        set {
            mLicenseManager = value;
        }
    }
}
