/*
 * Builds and reads signed license keys. To build one, it lays out a type character, a fixed '8', a
 * flag byte and two-character product and version numbers, then the optional fields that the flags
 * announce. It signs that text with the private key through rsa, appends the signature, and swaps
 * character pairs within the first 25 positions. Decode undoes the swap with the same gDigits
 * table, and DecryptKey uses the flag byte to find where the data ends, checks it against the
 * public key and parses the fields into the m* members. Key material, logging and feature values
 * all go through the LicenseManager property, so it must be set before any other call.
 */
using System;
using System.Collections;
using System.Text;
using EvmeVia;

namespace MelleVio
{
    /// <summary>
    /// Holds the fields of one license as mutable members: Initialize or InitializeWithId fill them
    /// before GenerateKeys, while Decode and ResetWithKey overwrite them from key text.
    /// </summary>
    public class LicenseEngine : LicenseEngineBase
    {
        #region Declarations
        /// <summary>
        /// Length of the Signature in the key
        /// </summary>
        const int LICENSE_SIGNATURE_LENGTH = 21;

        /// <summary>
        /// This value represents the extra characters in the license key used to represent
        /// the additional information like version, etc contained in the key
        /// </summary>
        const int LICENSE_EXTRA_CHARS_LENGTH = 26;

        /// <summary>
        /// Number of characters in version number (2)
        /// </summary>
        const int LICENSE_VERSION_NUM_LENGTH = 2;

        /// <summary>
        /// Number of characters in license type (5)
        /// </summary>
        const int LICENSE_TYPE_LENGTH = 5;

        /// <summary>
        /// Length of flags - always 4
        /// </summary>
        const int LICENSE_FLAGS_LENGTH = 4;

        /// <summary>
        /// Length of product value - always 6
        /// </summary>
        const int LICENSE_PRODUCT_NUM_LENGTH = 6;

        /// <summary>
        /// Length of major version number - always 4
        /// </summary>
        const int LICENSE_MAJOR_NUM_LENGTH = 4;

        /// <summary>
        /// Length of minor version number - always 4
        /// </summary>
        const int LICENSE_MINOR_NUM_LENGTH = 4;

        /// <summary>
        /// Length of features Flags - always 6
        /// </summary>
        const int LICENSE_FEATURES_LENGTH = 6;

        /// <summary>
        /// Length of expiration
        /// </summary>
        const int LICENSE_EXPIRATION_LENGTH = 17;

        /// <summary>
        /// Length of evaluation duration
        /// </summary>
        const int LICENSE_EXPIRATION_DURATION_LENGTH = 4;

        /// <summary>
        /// Length of number of licenses
        /// </summary>
        const int LICENSE_NUMBER_OF_LICENSES_LENGTH = 4;

        /// <summary>
        /// Length of license ID - always 3
        /// </summary>
        const int LICENSE_ID_LENGTH = 3;

        /// <summary>
        /// Length of time of generation - always 13
        /// </summary>
        const int LICENSE_TIME_OF_GENERATION_LENGTH = 13;

        /// <summary>
        /// Length of random number - always 6
        /// </summary>
        const int LICENSE_RANDOM_NUM_LENGTH = 6;

        /// <summary>
        /// Length of machine ID - always 16
        /// </summary>
        const int LICENSE_MACHINEID_LENGTH = 16;
        
        /// <summary>
        /// Reserved length
        /// </summary>
        const int LICENSE_RESERVED2_LENGTH = 2;
        
        /// <summary>
        /// Reserved length
        /// </summary>
        const int LICENSE_RESERVED1_LENGTH = 2;

        /// <summary>
        /// Separator between the license key groups.
        /// </summary>
        const string LICENSE_SEPARATOR = "-";
        
        /// <summary>
        /// Separator between the license key groups.
        /// </summary>
        const char LICENSE_SEPARATOR_A = '-';
        
        /// <summary>
        /// Represents the license type "R".
        /// </summary>
        const char LICENSE_TYPE_R = 'R';

        /// <summary>
        /// Represents the license line separator \
        /// </summary>
        const char LICENSE_LINE_SEP_A = '\\';

        /// <summary>
        /// Represents the license line separator string \
        /// </summary>
        const string LICENSE_LINE_SEP = "\\";

        const char KEYTYPE_1 = '1';
        const char KEYTYPE_2 = '2';
        const char KEYTYPE_5 = '5';
        const char KEYTYPE_6 = '6';
        const char KEYTYPE_7 = '7';
        const char KEYTYPE_M = 'M';

        const string KEYVALUE_9 = "9";
        const string KEYVALUE_8 = "8";
        const string KEYVALUE_7 = "7";

        /// <summary>
        /// Bit position for the first user settable license
        /// </summary>
        const int LICENSE_USER_1 = 8;

        /// <summary>
        /// Bit position for the second user settable license
        /// </summary>
        const int LICENSE_USER_2 = 16;

        /// <summary>
        /// Bit values
        /// </summary>
        const int LICENSE_FL_KEYED_ACCESS = 0x01;
        /// <summary>
        /// Each flag bit marks one optional field in the key, and DecryptKey adds that field's
        /// width to signaturePos: 0x02 adds 4 (license count), 0x01 adds 8 (features), 0x04 adds 3
        /// (duration) and 0x08 adds 5 (expiry date).
        /// </summary>
        const int LICENSE_FL_EXTRA_ACTIVATION = 0x02;
        const int LICENSE_FL_EXPIRATION_DURATION = 0x04;
        const int LICENSE_FL_EXPIRES_ON_DATE = 0x08;
        const int LICENSE_FL_FLAG5 = 0x10;
        const int LICENSE_FL_FLAG6 = 0x20;
        const int LICENSE_FL_FLAG7 = 0x40;
        const int LICENSE_FL_FLAG8 = 0x80;

        /// <summary>
        /// Number of features to handle
        /// </summary>
        const int NUMBER_OF_FEATURES = 4;

        const int LICENSE_FL_NO_EXPIRATION = 0;
        const int LICENSE_FL_EXPIRES_DAY = 3;
        const int LICENSE_FL_EXPIRES_MON = 6;

        /// <summary>
        /// Number of leading characters that are scrambled in the key
        /// </summary>
        const int LICENSE_SCRAMBLED_DIGITS_LENGTH = 25;

        /// <summary>
        /// Shared signer and verifier: VALICENSE_CreateEncryptedKeyString signs with
        /// LicenseManager.PrivateKey and DecryptKey verifies with LicenseManager.PublicKey.
        /// </summary>
        ObvaRa rsa = new ObvaRa(5);

        // this array represents the order in which the characters are placed in the key.
        readonly int[] gDigits = { 0, 16, 2, 18, 4, 20, 6, 22, 8, 9, 10, 11, 12, 13, 14, 15, 1, 17, 3, 19, 5, 21, 7, 23, 24 };

        // this array represents the order in which the characters that hold the version number are placed in the key.
        readonly int[] gPlatformDigits = { 5, 8, 9, 11 };

        // 'G' is the first character used for zeros coded in to keys, as it lies past the hex digits.
        int mZerosIndex = 'G';

        string mPrefix;
        /// <summary>
        /// Initialize and ResetState set this to 0 and the shown code never assigns it anything
        /// else; InitializeWithId stores its ID in mAssignedLicenseID instead.
        /// </summary>
        uint mLicenseID = 0;
        int mProductID = -1;
        int mMajorVersion = 0;
        int mMinorVersion = 0;
        /// <summary>
        /// Kept as given by Initialize; the key builder and Features() read feature values from
        /// LicenseManager, not from this array.
        /// </summary>
        int[] mFeatures;
        DateTime mExpirationDate = DateTime.MinValue;
        int mExpirationDuration = -1;
        /// <summary>
        /// Written into the key only when greater than 1; DecryptKey sets it to 1 when the
        /// extra-activation flag is absent.
        /// </summary>
        int mNumberOfLicenses;
        string mEncryptionKey;
        bool mKeyIsValid = false;
        string mMachineID;
        ELicenseType mLicenseType;
        bool mIsEvaluation = false;
        /// <summary>
        /// Either the ID passed to InitializeWithId or, when that is 0, the low 32 bits of the
        /// current tick count.
        /// </summary>
        uint mAssignedLicenseID = 0;
        /// <summary>
        /// Backing field for LicenseManager; every path that logs, signs, verifies or touches
        /// features dereferences it.
        /// </summary>
        LicenceManager mLicenseManager;
        #endregion

        /// <summary>
        /// Sets private data for the license.
        /// </summary>
        internal void Initialize(string prefix, int productID, int majorVersion, int minorVersion, int[] features,
                          string encKey, DateTime expDate,
                          int expDuration, int numberOfLicenses, ELicenseType licType, string machineID)
        {
            // Copies every argument into state; the license type may then be rewritten by
            // ValidatePrivateKeyData according to the expiry data.
            mPrefix = prefix;
            mProductID = productID;
            mMajorVersion = majorVersion;
            mMinorVersion = minorVersion;
            mFeatures = features;
            mEncryptionKey = encKey;
            mExpirationDate = DateTime.MinValue;
            mExpirationDuration = expDuration;
            mNumberOfLicenses = numberOfLicenses;
            mLicenseType = licType;
            mMachineID = machineID;

            // private member set up
            mLicenseID = 0;
            // A freshly initialized engine counts as not validated until DecryptKey succeeds.
            mKeyIsValid = false;
            mIsEvaluation = false;

            // The expiry date must be in place before ValidatePrivateKeyData, because a
            // non-MinValue date is what turns the license into an evaluation.
            mExpirationDate = expDate;

            // Runs last so the type mapping sees the final date, duration and license type
            // together.
            ValidatePrivateKeyData();
        }

        /// <summary>
        /// Resets the private data of the license.
        /// </summary>
        internal void ResetState()
        {
            // Leaves mPrefix and mAssignedLicenseID untouched; all other fields return to the
            // defaults of an unconfigured permanent generic license.
            mMajorVersion = 0;
            mMinorVersion = 0;
            // Four slots, matching NUMBER_OF_FEATURES.
            mFeatures = new int[4];
            mEncryptionKey = string.Empty;
            mExpirationDate = DateTime.MinValue;
            mExpirationDuration = -1;
            mNumberOfLicenses = 1;
            mLicenseType = ELicenseType.PermanentGeneric;
            mMachineID = string.Empty;

            // private member set up
            mProductID = -1;
            mLicenseID = 0;
            mKeyIsValid = false;
            mIsEvaluation = false;

            // With MinValue date and duration -1 nothing becomes an evaluation, so
            // PermanentGeneric stays as it is.
            ValidatePrivateKeyData();
        }

        /// <summary>
        /// Resets the private data of the license and decodes the given key.
        /// </summary>
        internal void ResetWithKey(string prefix)
        {
            // Resets the same fields as ResetState, except that it leaves mProductID and mPrefix
            // as they are.
            mMajorVersion = 0;
            mMinorVersion = 0;
            mFeatures = new int[4];
            mEncryptionKey = string.Empty;
            mExpirationDate = DateTime.MinValue;
            mExpirationDuration = -1;
            mNumberOfLicenses = 1;
            mMachineID = string.Empty;
            mKeyIsValid = false;
            mLicenseType = ELicenseType.PermanentGeneric;
            mIsEvaluation = false;

            // The argument is handed to DecryptKey as the key text itself, without the separator
            // removal and unscrambling that Decode performs first.
            DecryptKey(prefix, "", "", ELicenseType.PermanentGeneric);
        }
        /// <summary>
        /// Decodes the given license key.
        /// </summary>
        public override bool Decode(string encKey, string strEncryptionKey)
        {
            string key = String.Empty;

            // Null or empty input returns false before any state changes, so mKeyIsValid keeps its
            // previous value.
            if (string.IsNullOrEmpty(encKey))
            {
                return false;
            }

            key = encKey;

            // Dashes are only grouping, so "AB-CD" and "ABCD" decode alike.
            key = key.Replace(LICENSE_SEPARATOR, "");
            LicenseManager.WriteLog(string.Format("LicenseEngine:5 - Decode: EncryptedKey: {0}", encKey));

            ELicenseType licType = ELicenseType.PermanentGeneric;
            bool isEvaluation = false;
            // The type is read from the first character before unscrambling; gDigits maps position
            // 0 to itself, so that character is the same in both orders.
            ParseLicenseType(encKey, ref licType, ref isEvaluation);
            // First character of the key after dashes are removed, passed on to DecryptKey.
            string scheduledChar = key[0].ToString();

            string decodedKey = key;
            System.Text.StringBuilder licStr = new System.Text.StringBuilder(key);
            LicenseManager.WriteLog(string.Format("LicenseEngine:10 - Decoded Key: {0}", decodedKey));
            // Decode the key
            int length = key.Length;
            // gDigits swaps positions 1↔16, 3↔18, 5↔20 and 7↔22 and leaves the rest in place, so
            // applying it a second time undoes it. Example: the generator put the original
            // character 16 at position 1, and licStr[gDigits[1]] = licStr[16] = key[1] puts it
            // back. Keys shorter than 24 characters are passed on unscrambled.
            if (length >= 24)
            {
                for (int j = 0; j < LICENSE_SCRAMBLED_DIGITS_LENGTH; j++)
                {
                    if (j < key.Length)
                    {
                        char c = key[j];
                        int index = gDigits[j];
                        // Skips target positions past the end of the key, so a key of exactly 24
                        // characters is unscrambled without an index error.
                        if (index < length)
                        {
                            licStr[index] = c;
                        }
                    }
                }

                decodedKey = licStr.ToString();
            }

            LicenseManager.WriteLog(string.Format("LicenseEngine:15 - Decoded Key2: {0}", decodedKey));
            // Sets the evaluation flag from the type character before DecryptKey parses the
            // fields.
            SetIsEvaluation(isEvaluation);
            return DecryptKey(decodedKey, strEncryptionKey, scheduledChar, licType);
        }

        /// <summary>
        /// Generates the given number of license keys.
        /// </summary>
        internal ArrayList GenerateKeys(int numKeys)
        {
            // The caller always gets a list; it is empty when no private key is set or when
            // numKeys is zero or negative.
            ArrayList theArray = new ArrayList();

            if (string.IsNullOrEmpty(LicenseManager.PrivateKey))
            {
                return theArray;
            }

            string unencryptedKey = string.Empty;
            string encryptedKey = string.Empty;

            for (int i = 0; i < numKeys; i++)
            {
                // Repeats until the builder returns a non-empty string, which happens only once
                // rsa produces a signature. mZerosIndex keeps advancing between rounds, so fields
                // that contain zeros get different letters in each key.
                do
                {
                    // create the unencrypted key
                    unencryptedKey = VALICENSE_CreateUnencryptedKey();
                    // fancy little function to take the unencrypted key and make the correct key string.
                    encryptedKey = VALICENSE_CreateEncryptedKeyString(unencryptedKey);
                }
                while (encryptedKey.Length == 0);

                theArray.Add(encryptedKey);

                encryptedKey = string.Empty;
            }
            return theArray;
        }

        /// <summary>
        /// Gets the license type from the first character of the key and whether it is an evaluation.
        /// </summary>
        internal static void ParseLicenseType(string key, ref ELicenseType licenseType, ref bool isEvaluation)
        {
            // Casts the first character's code to the enum. A null or empty key throws inside the
            // try, and the default PermanentGeneric is kept.
            ELicenseType licType = ELicenseType.PermanentGeneric;
            try
            {
                licType = (ELicenseType)key[0];
            }
            catch
            {
            }

            licenseType = licType;

            // Only ever sets isEvaluation to true; for any other type the caller's value is left
            // as it was.
            if (licenseType == ELicenseType.EvaluationComputerName ||
                licenseType == ELicenseType.TrialComputerKey ||
                licenseType == ELicenseType.EvaluationGeneric ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.EvaluationGeneric ||
                licenseType == ELicenseType.TrialComputerKey ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.TrialComputerKey ||
                licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.TrialCloudComputerKey ||
                licenseType == ELicenseType.TrialFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingComputerKey)
            {
                isEvaluation = true;
            }
        }

        /// <summary>
        /// The parameter named mLicenseID hides the field of the same name, so the test below reads
        /// the argument.
        /// </summary>
        internal bool InitializeWithId(string prefix, uint mLicenseID, int productID, int majorVersion, int minorVersion, int numberOfLicenses,
                                int[] features, string encKey, DateTime expDate, int expDuration,
                                ELicenseType licType, string machineID)
        {
            if (mLicenseID != 0)
            {
                mAssignedLicenseID = mLicenseID;
            }
            else
            {
                // Keeps only the low 32 bits of the tick count, so any zero argument gets an ID
                // that depends on the current time.
                mAssignedLicenseID = (uint)DateTime.Now.Ticks;
            }

            // Always returns true; any validation is left to ValidatePrivateKeyData inside
            // Initialize.
            this.Initialize(prefix, productID, majorVersion, minorVersion, features, encKey, expDate, expDuration, numberOfLicenses, licType, machineID);
            return true;
        }

        /// <summary>
        /// Generates the internal key to be RSA encrypted
        /// </summary>
        private string VALICENSE_CreateUnencryptedKey()
        {
            // The text is built in field order: count, duration, features, date. DecryptKey reads
            // the fields in the same order, so the two must change together.
            System.Text.StringBuilder theKey = new System.Text.StringBuilder();
            // Collects the flag bits for the optional fields; it is written at the front only
            // after every field is known.
            int numHex = 0;

            // The "00" format gives decimal digits, not hex. Values 0–99 take exactly two
            // characters, which is the fixed width DecryptKey reads; 123 would take three and
            // shift every later field.
            theKey.Append(IntToHexString(mProductID, "00"));
            theKey.Append(IntToHexString(mMajorVersion, "00"));
            theKey.Append(IntToHexString(mMinorVersion, "00"));

            // mark the half-byte as used for numberOfLicenses
            if (mNumberOfLicenses > 1)
            {
                // Four hex digits with zeros replaced by letters. Example: 10 gives "000A", which
                // becomes "GHJA" when the zero counter starts at 'G'.
                string nLicStr = IntToHexString(mNumberOfLicenses, "X4");
                theKey.Append(VALICENSE_GetCorrectHexString(nLicStr));
                numHex = numHex | LICENSE_FL_EXTRA_ACTIVATION;
            }

            bool aTrial = IsEvaluation;
            // A duration is written only for evaluation licenses with a positive value.
            if (aTrial && (ExpirationDuration > 0))
            {
                // if greater than 4095, just set to 4095
                int expdur = ExpirationDuration;
                // 4095 is 0xFFF, the largest value that fits the three hex characters DecryptKey
                // expects.
                if (expdur > 4095)
                {
                    expdur = 4095;
                }
                string strExpDur = IntToHexString(expdur, "X3");
                theKey.Append(VALICENSE_GetCorrectHexString(strExpDur));
                numHex = numHex | LICENSE_FL_EXPIRATION_DURATION;
            }

            bool hasFeature = false;
            // If any of the four feature values is nonzero, the flag is set and all four are
            // written; if all are zero, the 8 characters are left out.
            for (int i = 0; i < NUMBER_OF_FEATURES; i++)
            {
                // check if any of the features are enabled
                if (LicenseManager.GetFeaturesToEnable(i) != 0)
                {
                    hasFeature = true;
                    numHex = numHex | LICENSE_FL_KEYED_ACCESS;
                    break;
                }
            }

            if (hasFeature)
            {
                for (int i = 0; i < NUMBER_OF_FEATURES; i++)
                {
                    // Two hex characters per feature, so values 0–255 keep the fixed 8-character
                    // block.
                    string features = IntToHexString(LicenseManager.GetFeaturesToEnable(i), "X2");
                    theKey.Append(VALICENSE_GetCorrectHexString(features));
                }
            }

            if (aTrial)
            {
                DateTime cDate = ExpirationDate;
                if (cDate != DateTime.MinValue)
                {
                    // Only years 2001–2999 are encoded; other dates leave the date field and its
                    // flag out entirely.
                    if (cDate.Year > 2000 && cDate.Year < 3000)
                    {
                        numHex = numHex | LICENSE_FL_EXPIRES_ON_DATE;

                        int nDay = ExpirationDay;
                        int nMonth = ExpirationMonth;

                        int nYear = ExpirationYear;
                        nYear = nYear - 2000;
                        // The year is stored as its offset from 2000 in two hex characters, so
                        // offsets above 255 are capped.
                        if (nYear > 255)
                        {
                            nYear = 255;
                        }

                        // A month of 1–12 in one hex digit is '1'..'C' and never '0', so it needs
                        // no zero replacement.
                        theKey.Append(IntToHexString(nMonth, "X1"));
                        theKey.Append(VALICENSE_GetCorrectHexString(IntToHexString(nDay, "X2")));
                        theKey.Append(VALICENSE_GetCorrectHexString(IntToHexString(nYear, "X2")));
                    }
                }
            }

            // The prefix is inserted at index 0 in reverse order, so the key starts with the type
            // character, then '8', then the two flag characters. The flags come last in the code
            // because numHex is complete only after every optional field has been added.
            theKey.Insert(0, VALICENSE_GetCorrectHexString(IntToHexString(numHex, "X2")));
            theKey.Insert(0, IntToHexString(8, "X1"));
            theKey.Insert(0, (char)mLicenseType);

            return theKey.ToString();
        }
        /// <summary>
        /// Returns a string encoded using RSA which represents the key to be distributed to customers.
        /// </summary>
        private string VALICENSE_CreateEncryptedKeyString(string unencryptedKey)
        {
            System.Text.StringBuilder keyString = new System.Text.StringBuilder();

            // The machine ID is signed together with the key data only for computer-bound types;
            // generic and activation types sign the key data alone.
            string tempStr = MachineID;

            LicenseManager.WriteLog("LicenseEngine:20- - PuK: " + LicenseManager.PublicKey);

            ELicenseType lType = LicenseType;
            string signedData = unencryptedKey;
            if (lType != ELicenseType.PermanentGeneric &&
                      lType != ELicenseType.PermanentActivation &&
                      lType != ELicenseType.SubscriptionActivation &&
                      lType != ELicenseType.TrialActivation &&
                      lType != ELicenseType.PermanentFloatingActivation &&
                      lType != ELicenseType.TrialFloatingActivation &&
                      lType != ELicenseType.SubscriptionFloatingActivation &&
                      lType != ELicenseType.PermanentCloudActivation &&
                      lType != ELicenseType.TrialCloudActivation &&
                      lType != ELicenseType.SubscriptionCloudActivation &&
                      lType != ELicenseType.EvaluationGeneric && !string.IsNullOrEmpty(tempStr))
            {
                // Upper-cased because DecryptKey upper-cases MachineID before appending it, and
                // both sides must match.
                tempStr = tempStr.ToUpperInvariant();
                signedData += tempStr;
            }

            string strSignature = rsa.SignMessage(signedData, LicenseManager.PrivateKey);
            // Without a signature the method returns an empty string, which makes GenerateKeys try
            // again.
            if (!string.IsNullOrEmpty(strSignature))
            {
                unencryptedKey += strSignature;

                System.Text.StringBuilder strTemp = new System.Text.StringBuilder(unencryptedKey.Length);

                int length = unencryptedKey.Length;
                // Needs at least 25 characters after the signature is appended, because gDigits
                // indexes up to 24. Position i receives character gDigits[i], the mirror of the
                // placement Decode performs.
                for (int i = 0; i < LICENSE_SCRAMBLED_DIGITS_LENGTH; i++)
                {
                    strTemp.Insert(i, unencryptedKey[gDigits[i]].ToString());
                }

                // Characters past the scrambled block are copied in their original order.
                for (int i = LICENSE_SCRAMBLED_DIGITS_LENGTH; i < length; i++)
                {
                    strTemp.Insert(i, unencryptedKey[i].ToString());
                }

                keyString = strTemp;
            }

            LicenseManager.WriteLog("LicenseEngine:25 - Key: " + keyString.ToString());
            return keyString.ToString();
        }

        /// <summary>
        /// Generates a license key given an array of alpha-numerics and  an encryption key
        /// </summary>
        private string GenerateLicenseString(string currentKey, int chrArrSize, int numOfDigits, int numHexOCharacters)
        {
            string licenseStr = string.Empty;
            int digitCount = 0; // this will be used to count the number of digits we read so far
            int i = 0;
            while (i < chrArrSize)
            {
                // Reads fixed-width chunks of decimal digits and writes each one as hex padded to
                // the chunk width. Example: chunk "255" with width 3 becomes "0FF". A currentKey
                // shorter than chrArrSize × numHexOCharacters makes Substring throw.
                string temp = currentKey.Substring(digitCount, numHexOCharacters);
                if (temp.Length != 0)
                {
                    ulong result = Convert.ToUInt32(temp);
                    string formatedHex = string.Format(string.Format("{{0:X{0}}}", temp.Length), result);
                    formatedHex = formatedHex.ToUpper();
                    licenseStr = licenseStr + formatedHex;
                }
                i++;
                digitCount = digitCount + numHexOCharacters;
            }
            return licenseStr;
        }
        /// <summary>
        /// Gets the hex values from a license and returns a string representing the number uncoded
        /// </summary>
        private string GetDecodedLicense(string currentKey, int chrArrSize, int numDigitsPerChunk)
        {
            string licenseStr = string.Empty;
            int currentKeyLen = currentKey.Length;
            // Chunk width is the string length divided by chrArrSize; every caller here passes 1,
            // so the whole string is one chunk.
            int numOfDigits = currentKeyLen / chrArrSize;
            int k = 0;
            int digitIndex = 0;
            while (k < chrArrSize)
            {
                string temp = currentKey.Substring(digitIndex, numOfDigits);
                if (temp.Length != 0)
                {
                    // Parses the chunk as hex and writes it in decimal, padded to
                    // numDigitsPerChunk. Example: "FF" with 4 gives "0255". Characters that are
                    // not hex throw a FormatException, which DecryptKey's catch turns into false.
                    uint result = Convert.ToUInt32(temp, 16);
                    string formatedHex = string.Format(string.Format("{{0:D{0}}}", numDigitsPerChunk), result);
                    licenseStr = licenseStr + formatedHex;
                }
                k++;
                digitIndex = digitIndex + numOfDigits;
            }
            return licenseStr;
        }
        /// <summary>
        /// Sets whether the license is an evaluation.
        /// </summary>
        private void SetIsEvaluation(bool isEval)
        {
            mIsEvaluation = isEval;
        }
        /// <summary>
        /// Converts a two or four digit year to a full year.
        /// </summary>
        private int GetFullYear(string year)
        {
            // A non-numeric string throws here; negative values are returned unchanged.
            int fullYear = Convert.ToInt32(year);

            if (fullYear < 0)
            {
                return fullYear;
            }

            if (year.Length == 4)
            {
                return fullYear;
            }
            else if (year.Length == 2)
            {
                // Two-digit years 96–99 map to the 1900s and all others to the 2000s: "97" gives
                // 1997 and "05" gives 2005. Lengths other than 2 or 4 return the parsed number
                // unchanged.
                if (fullYear >= 96 && fullYear <= 99)
                {
                    fullYear += 1900;
                }
                else
                {
                    fullYear += 2000;
                }
            }

            return fullYear;
        }

        /// <summary>
        /// IntToHexString - converts an int to a hex string based on a format.
        /// </summary>
        private string IntToHexString(int value, string format)
        {
            // Despite the name, the format decides the base: 10 with "00" gives "10", while with
            // "X2" it gives "0A".
            return value.ToString(format);
        }
        /// <summary>
        /// VALICENSE_GetCorrectHexString - Replaces each '0' with the next character used for zeros.
        /// </summary>
        private string VALICENSE_GetCorrectHexString(string hexStr)
        {
            StringBuilder retHexStr = new StringBuilder();
            for (int ndx = 0; ndx < hexStr.Length; ndx++)
            {
                char c = hexStr[ndx];
                if (c == '0')
                {
                    // Uses the current letter and advances the shared counter, so later zeros
                    // continue the sequence G H J K M N P Q R S T U V W X Y Z and then wrap back
                    // to G.
                    retHexStr.Append((char)mZerosIndex);
                    mZerosIndex++;
                    // I, L and O are skipped when the counter reaches them, which is why the
                    // sequence jumps from H to J, from K to M and from N to P.
                    if (mZerosIndex > 'Z')
                        mZerosIndex = 'G';
                    else if (mZerosIndex == 'I' ||
                        mZerosIndex == 'L' ||
                        mZerosIndex == 'O')
                    {
                        mZerosIndex++;
                    }
                }
                else
                {
                    retHexStr.Append(c);
                }
            }

            return retHexStr.ToString();
        }

        /// <summary>
        /// Turns the characters used for zeros back into '0'.
        /// </summary>
        private string VALICENSE_GetHumanHexString(string hexStr)
        {
            StringBuilder retHexStr = new StringBuilder();
            for (int ndx = 0; ndx < hexStr.Length; ndx++)
            {
                char c = hexStr[ndx];
                // Every character from 'G' upward becomes '0', so a zero can be read back without
                // knowing the counter state it was written with. Hex digits and 'A'–'F' all sort
                // below 'G' and pass through unchanged.
                if (c >= 'G')
                {
                    retHexStr.Append('0');
                }
                else
                {
                    retHexStr.Append(c);
                }
            }

            return retHexStr.ToString();
        }

        /// <summary>
        /// Fills in certain fields that are defaulted.
        /// </summary>
        private void ValidatePrivateKeyData()
        {
            // Either a set expiry date or a positive duration marks the license as an evaluation,
            // whatever mIsEvaluation was before.
            if (mExpirationDate != DateTime.MinValue)
            {
                mIsEvaluation = true;
            }

            if (mExpirationDuration > 0)
            {
                mIsEvaluation = true;
            }

            if (mIsEvaluation)
            {
                // Maps permanent, annual and evaluation-activation types to their trial or
                // subscription counterparts. Example: PermanentComputerKey with a 30-day duration
                // becomes TrialComputerKey. Types not listed keep their value.
                switch (mLicenseType)
                {
                    case ELicenseType.PermanentActivation:
                        mLicenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseType.PermanentComputerName:
                        mLicenseType = ELicenseType.EvaluationComputerName;
                        break;
                    case ELicenseType.PermanentComputerKey:
                        mLicenseType = ELicenseType.TrialComputerKey;
                        break;
                    case ELicenseType.EvaluationActivation:
                        mLicenseType = ELicenseType.TrialActivation;
                        break;
                    case ELicenseType.PermanentFloatingActivation:
                        mLicenseType = ELicenseType.TrialFloatingActivation;
                        break;
                    case ELicenseType.PermanentFloatingComputerKey:
                        mLicenseType = ELicenseType.TrialFloatingComputerKey;
                        break;
                    case ELicenseType.PermanentCloudActivation:
                        mLicenseType = ELicenseType.TrialCloudActivation;
                        break;
                    case ELicenseType.PermanentCloudComputerKey:
                        mLicenseType = ELicenseType.TrialCloudComputerKey;
                        break;
                    case ELicenseType.AnnualActivation:
                        mLicenseType = ELicenseType.SubscriptionActivation;
                        break;
                    case ELicenseType.AnnualComputerKey:
                        mLicenseType = ELicenseType.SubscriptionComputerKey;
                        break;
                    case ELicenseType.AnnualFloatingActivation:
                        mLicenseType = ELicenseType.SubscriptionFloatingActivation;
                        break;
                    case ELicenseType.AnnualFloatingComputerKey:
                        mLicenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        break;
                    case ELicenseType.AnnualCloudActivation:
                        mLicenseType = ELicenseType.SubscriptionCloudActivation;
                        break;
                    case ELicenseType.AnnualCloudComputerKey:
                        mLicenseType = ELicenseType.SubscriptionCloudComputerKey;
                        break;
                    case ELicenseType.PermanentGeneric:
                        mLicenseType = ELicenseType.EvaluationGeneric;
                        break;
                }
            }
            else
            {
                // Without expiry data, trial, annual and evaluation-activation types are mapped
                // back to their permanent forms, and permanent types map to themselves. Types not
                // listed, such as EvaluationComputerName, are left as they are.
                switch (mLicenseType)
                {
                    case ELicenseType.PermanentActivation:
                        mLicenseType = ELicenseType.PermanentActivation;
                        break;
                    case ELicenseType.PermanentComputerName:
                        mLicenseType = ELicenseType.PermanentComputerName;
                        break;
                    case ELicenseType.PermanentComputerKey:
                        mLicenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseType.PermanentGeneric:
                        mLicenseType = ELicenseType.PermanentGeneric;
                        break;
                    case ELicenseType.TrialFloatingActivation:
                        mLicenseType = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseType.TrialFloatingComputerKey:
                        mLicenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseType.TrialCloudActivation:
                        mLicenseType = ELicenseType.PermanentCloudActivation;
                        break;
                    case ELicenseType.TrialCloudComputerKey:
                        mLicenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseType.AnnualActivation:
                        mLicenseType = ELicenseType.PermanentActivation;
                        break;
                    case ELicenseType.AnnualComputerKey:
                        mLicenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseType.AnnualFloatingActivation:
                        mLicenseType = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseType.AnnualFloatingComputerKey:
                        mLicenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                    case ELicenseType.AnnualCloudActivation:
                        mLicenseType = ELicenseType.PermanentCloudActivation;
                        break;
                    case ELicenseType.AnnualCloudComputerKey:
                        mLicenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseType.EvaluationActivation:
                        mLicenseType = ELicenseType.PermanentActivation;
                        break;
                    case ELicenseType.PermanentCloudActivation:
                        mLicenseType = ELicenseType.PermanentCloudActivation;
                        break;
                    case ELicenseType.PermanentCloudComputerKey:
                        mLicenseType = ELicenseType.PermanentCloudComputerKey;
                        break;
                    case ELicenseType.TrialComputerKey:
                        mLicenseType = ELicenseType.PermanentComputerKey;
                        break;
                    case ELicenseType.PermanentFloatingActivation:
                        mLicenseType = ELicenseType.PermanentFloatingActivation;
                        break;
                    case ELicenseType.PermanentFloatingComputerKey:
                        mLicenseType = ELicenseType.PermanentFloatingComputerKey;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the next part of the given length and moves the pointer past it.
        /// </summary>
        private string GetSubstr(string str, int length, ref int pointer)
        {
            // An out-of-range request returns an empty string and leaves the pointer where it was.
            // The next Convert.ToInt32 on that empty string throws, and DecryptKey's catch returns
            // false.
            if (pointer + length > str.Length)
            {
                return string.Empty;
            }

            string result = str.Substring(pointer, length);
            pointer = pointer + length;
            return result;
        }

        /// <summary>
        /// Verifies and parses a key that has already been unscrambled. The parameter
        /// mEncryptionKey hides the field of that name, so the field is not changed here. The
        /// license type comes from the caller and is stored without running ValidatePrivateKeyData.
        /// </summary>
        private bool DecryptKey(string sn, string mEncryptionKey, string scheduledChar, ELicenseType licType)
        {
            bool keyIsValid = true;
            // Cleared first, so any early return leaves the engine marked invalid.
            mKeyIsValid = false;
            mLicenseType = licType;
            
            try
            {
                // check the key
                int keyLen = sn.Length;
                int pointer = 0;

                string logData;

                if (keyLen == 0)
                {
                    logData = string.Format("LicenseEngine:30 - key length is zero");
                    LicenseManager.WriteLog(logData);
                    return false;
                }
                else if (keyLen < LICENSE_EXPIRATION_LENGTH)
                {
                    logData = string.Format("LicenseEngine:35 - key length is too small");
                    LicenseManager.WriteLog(logData);
                    return false;
                }

                if (string.IsNullOrEmpty(LicenseManager.PublicKey))
                {
                    logData = string.Format("LicenseEngine:40 - public key is empty");
                    LicenseManager.WriteLog(logData);
                    return false;
                }


                // Get the signature
                long numHex_long = Convert.ToInt32(VALICENSE_GetHumanHexString(sn.Substring(2, 2)), 16);
                // The fixed fields (type, '8', two flag characters and three two-digit numbers)
                // take 10 characters. Example: flag characters "GA" read back as 0x0A, which marks
                // extra activations and an expiry date, so signaturePos = 10 + 4 + 5 = 19.
                int signaturePos = 10;

                if ((numHex_long & LICENSE_FL_EXTRA_ACTIVATION) == LICENSE_FL_EXTRA_ACTIVATION)
                {
                    signaturePos += 4;
                }

                if ((numHex_long & LICENSE_FL_KEYED_ACCESS) == LICENSE_FL_KEYED_ACCESS)
                {
                    signaturePos += 8;
                }

                if ((numHex_long & LICENSE_FL_EXPIRATION_DURATION) == LICENSE_FL_EXPIRATION_DURATION)
                {
                    signaturePos += 3;
                }

                if ((numHex_long & LICENSE_FL_EXPIRES_ON_DATE) == LICENSE_FL_EXPIRES_ON_DATE)
                {
                    signaturePos += 5;
                }

                // Checked before Substring so that a truncated key is logged and rejected instead
                // of throwing.
                if (sn.Length < signaturePos)
                {
                    logData = string.Format("LicenseEngine:50 - Key Length is shorted than expected.");
                    LicenseManager.WriteLog(logData);
                    return false;
                }

                // The data part, from the start of the key up to signaturePos, together with the
                // last 16 characters, is what rsa.VerifyMessage receives below.
                string strSignature = sn.Substring(0, signaturePos);
                string signedData = sn.Substring(keyLen - LICENSE_MACHINEID_LENGTH, LICENSE_MACHINEID_LENGTH);
                if (MachineID.Length > 0)
                {
                    // Mirrors the condition in VALICENSE_CreateEncryptedKeyString: the upper-cased
                    // machine ID is added only for computer-bound types and only when MachineID is
                    // non-empty.
                    if (licType != ELicenseType.PermanentGeneric &&
                       licType != ELicenseType.PermanentActivation &&
                       licType != ELicenseType.SubscriptionActivation &&
                       licType != ELicenseType.TrialActivation &&
                       licType != ELicenseType.PermanentFloatingActivation &&
                       licType != ELicenseType.TrialFloatingActivation &&
                       licType != ELicenseType.SubscriptionFloatingActivation &&
                       licType != ELicenseType.PermanentCloudActivation &&
                       licType != ELicenseType.TrialCloudActivation &&
                       licType != ELicenseType.SubscriptionCloudActivation &&
                       licType != ELicenseType.EvaluationGeneric &&
                       licType != ELicenseType.PermanentGeneric)
                    {
                        // Writes the upper-cased value back to MachineID, so callers see the
                        // changed case afterwards.
                        MachineID = MachineID.ToUpperInvariant();
                        strSignature += MachineID;
                    }
                }

                if (signedData.Length != LICENSE_MACHINEID_LENGTH)
                {
                    return false;
                }

                LicenseManager.WriteLog(string.Format("LicenseEngine:55 - Verifying signature: {0}", strSignature));
                // verify the sig
                try
                {
                    // A failed check or an exception only clears keyIsValid. The fields below are
                    // still parsed and stored, and only the return value and mKeyIsValid show the
                    // failure.
                    if (!rsa.VerifyMessage(signedData, strSignature, LicenseManager.PublicKey))
                    {
                        LicenseManager.WriteLog(string.Format("LicenseEngine:60 - Signature verification failed, PublicKey: {0}", LicenseManager.PublicKey));
                        keyIsValid = false;
                    }
                }
                catch
                {
                    keyIsValid = false;
                }

                LicenseManager.WriteLog(string.Format("LicenseEngine:65 - Signature verified"));
                sn.Remove(signaturePos, LICENSE_MACHINEID_LENGTH);
                string decodingKey = sn;

                LicenseManager.WriteLog(string.Format("LicenseEngine:70 - Key to decode: {0}", decodingKey));

                // Skips the type character, which the caller already passed in as licType.
                GetSubstr(decodingKey, 1, ref pointer);

                // The second character is read as one hex digit and padded to four decimals, so
                // '8' is logged as "0008".
                string strType = GetDecodedLicense(GetSubstr(decodingKey, 1, ref pointer), 1, 4);
                LicenseManager.WriteLog(string.Format("LicenseEngine:75 - Version= {0}", strType));
                // Skips the flag characters, which were already read into numHex_long.
                GetSubstr(decodingKey, 2, ref pointer);
                // Product ID, major and minor versions are two decimal characters each; a
                // non-digit pair throws and the key is rejected through the catch.
                string strProductID = GetSubstr(decodingKey, 2, ref pointer);
                mProductID = Convert.ToInt32(strProductID);
                string strMajorVersion = GetSubstr(decodingKey, 2, ref pointer);
                mMajorVersion = Convert.ToInt32(strMajorVersion);
                string strMinorVersion = GetSubstr(decodingKey, 2, ref pointer);
                mMinorVersion = Convert.ToInt32(strMinorVersion);

                // Keys without the extra-activation flag count as a single license.
                string strAdditionalActivations = "1";
                if ((numHex_long & LICENSE_FL_EXTRA_ACTIVATION) == LICENSE_FL_EXTRA_ACTIVATION)
                {
                    // Example: "GHJA" reads back as "000A", which is 10, formatted as "0010" and
                    // stored as 10.
                    string strNumberOfLicenses = VALICENSE_GetHumanHexString(GetSubstr(decodingKey, 4, ref pointer));
                    strAdditionalActivations = GetDecodedLicense(strNumberOfLicenses, 1, 4);
                }

                mNumberOfLicenses = Convert.ToInt32(strAdditionalActivations);

                if ((numHex_long & LICENSE_FL_EXPIRATION_DURATION) == LICENSE_FL_EXPIRATION_DURATION)
                {
                    string strExpDur = VALICENSE_GetHumanHexString(GetSubstr(decodingKey, 3, ref pointer));
                    // Example: a 30-day duration was written as "01E" and may appear as "G1E"; it
                    // reads back as "030" and is stored as 30. Values of 1000 or more come out
                    // with four digits and still parse.
                    string expirationDuration = GetDecodedLicense(strExpDur, 1, 3);
                    if (expirationDuration.Length < 3)
                    {
                        keyIsValid = false;
                    }

                    mExpirationDuration = Convert.ToInt32(expirationDuration);
                }

                if ((numHex_long & LICENSE_FL_KEYED_ACCESS) == LICENSE_FL_KEYED_ACCESS)
                {
                    // Eight characters, two hex characters per feature. Example: "FF" becomes
                    // "0255", and feature 0 is set to 255 through LicenseManager.SetFeature.
                    string strFeatures = GetSubstr(decodingKey, 8, ref pointer);
                    int len2 = 0;

                    string featureStr = VALICENSE_GetHumanHexString(strFeatures.Substring(len2, 2));
                    len2 += 2;
                    featureStr = GetDecodedLicense(featureStr, 1, 4);

                    string featureStr2 = VALICENSE_GetHumanHexString(strFeatures.Substring(len2, 2));
                    len2 += 2;
                    featureStr2 = GetDecodedLicense(featureStr2, 1, 4);

                    string featureStr3 = VALICENSE_GetHumanHexString(strFeatures.Substring(len2, 2));
                    len2 += 2;
                    featureStr3 = GetDecodedLicense(featureStr3, 1, 4);

                    string featureStr4 = VALICENSE_GetHumanHexString(strFeatures.Substring(len2, 2));
                    len2 += 2;
                    featureStr4 = GetDecodedLicense(featureStr4, 1, 4);

                    long i = 0;
                    int iValue = Convert.ToInt32(featureStr);
                    LicenseManager.SetFeature(i, iValue);
                    i++;
                    iValue = Convert.ToInt32(featureStr2);
                    LicenseManager.SetFeature(i, iValue);
                    i++;
                    iValue = Convert.ToInt32(featureStr3);
                    LicenseManager.SetFeature(i, iValue);
                    i++;
                    iValue = Convert.ToInt32(featureStr4);
                    LicenseManager.SetFeature(i, iValue);
                    i++;
                }

                if ((numHex_long & LICENSE_FL_EXPIRES_ON_DATE) == LICENSE_FL_EXPIRES_ON_DATE)
                {
                    // Five characters: one hex month digit, then the day and the year offset as
                    // two hex characters each, in the same order the generator writes them.
                    string strExpDate = GetSubstr(decodingKey, 5, ref pointer);
                    if (!string.IsNullOrEmpty(strExpDate))
                    {
                        int p = 0;
                        int charLen = 1;

                        // get month
                        string strMonth_Ready = GetDecodedLicense(strExpDate.Substring(p, charLen), 1, charLen);
                        p += charLen;

                        charLen = 2;
                        string strDay_Coded = VALICENSE_GetHumanHexString(strExpDate.Substring(p, charLen));
                        string strDay_Ready = GetDecodedLicense(strDay_Coded, 1, charLen);
                        p += charLen;

                        charLen = 2;
                        string strYear_Coded = VALICENSE_GetHumanHexString(strExpDate.Substring(p, charLen));
                        string strYear_Ready = GetDecodedLicense(strYear_Coded, 1, charLen);

                        int nDay = Convert.ToInt32(strDay_Ready);
                        int nMonth = Convert.ToInt32(strMonth_Ready);
                        // Adds back the 2000 that the generator subtracted.
                        int nYear = Convert.ToInt32(strYear_Ready) + 2000;

                        // Out-of-range parts leave mExpirationDate unchanged without failing the
                        // key. A day that the month lacks, such as 31 in month 2, passes this test
                        // but makes the DateTime constructor throw, and the catch then rejects the
                        // key.
                        if (nDay >= 1 &&
                            nDay <= 31 &&
                            nMonth >= 1 &&
                            nMonth <= 12 &&
                            nYear >= 1999 &&
                            nYear < 3000)
                        {
                            // The expiry is set to the last second of that day.
                            mExpirationDate = new DateTime(nYear, nMonth, nDay, 23, 59, 59);
                        }
                    }
                }

                if (!keyIsValid)
                {
                    LicenseManager.WriteLog(string.Format("LicenseEngine:80 - DecryptKey failed."));
                }
                else
                {
                    LicenseManager.WriteLog(string.Format("LicenseEngine:85 - DecryptKey succeeded."));
                }

                // Stored only after every field parsed without an exception; IsValid() reports
                // this value.
                mKeyIsValid = keyIsValid;
            }
            catch (Exception ex)
            {
                LicenseManager.WriteLog(string.Format("LicenseEngine:90 - DecryptKey failed. " + ex.Message));
                mKeyIsValid = false;
                return false;
            }

            return keyIsValid;
        }

        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override bool IsValid()
        {
            // Reports the result of the last DecryptKey; Initialize, ResetState and ResetWithKey
            // clear it first.
            return mKeyIsValid;
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override string Prefix()
        {
            return mPrefix;
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override uint LicenseID()
        {
            return mLicenseID;
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int ProductID
        {
            get { return mProductID; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int MajorVersion
        {
            get { return mMajorVersion; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int MinorVersion
        {
            get { return mMinorVersion; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int Features(int featureSet)
        {
            // Reads the stored feature values from LicenseManager, where DecryptKey puts them, not
            // from mFeatures.
            return LicenseManager.GetFeatures(featureSet);
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int ExpirationMonth
        {
            get
            {
                // Returns -1 when no expiry date is set; the same rule holds for ExpirationYear
                // and ExpirationDay.
                if (mExpirationDate != DateTime.MinValue)
                {
                    return mExpirationDate.Month;
                }

                return -1;
            }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int ExpirationYear
        {
            get
            {
                if (mExpirationDate != DateTime.MinValue)
                {
                    return mExpirationDate.Year;
                }
                return -1;
            }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int ExpirationDay
        {
            get
            {
                if (mExpirationDate != DateTime.MinValue)
                {
                    return mExpirationDate.Day;
                }
                return -1;
            }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override DateTime ExpirationDate
        {
            get { return mExpirationDate; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int ExpirationDuration
        {
            get { return mExpirationDuration; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override int NumberOfLicenses
        {
            get { return mNumberOfLicenses; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override string EncryptionKey
        {
            get { return mEncryptionKey; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override string MachineID
        {
            get { return mMachineID; }
            // DecryptKey can replace this value with its upper-case form during verification.
            set { mMachineID = value; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override ELicenseType LicenseType
        {
            get { return mLicenseType; }
        }
        /// <summary>
        /// <see cref="LicenseEngineBase"/>
        /// </summary>
        public override bool IsEvaluation
        {
            get { return mIsEvaluation; }
        }

        /// <summary>
        /// <see cref="LicenseEngine"/>
        /// </summary>
        public LicenceManager LicenseManager
        {
            // Must be set before Decode, GenerateKeys or Features is called, because each of them
            // dereferences it.
            get { return mLicenseManager; }
            set { mLicenseManager = value; }
        }
    }
}
