/*
 * Builds signed license keys and checks them back into license fields. For creation,
 * CollectKeyParts repeatedly calls CreateKeyData, which packs a type letter, product, version,
 * optional count, duration, feature and expiry fields behind a flags field. SignKeyData then
 * appends a signature from mObvaRa and reorders the first 25 characters through the mCYPER table.
 * For checking, Decode undoes that reordering and takes the license type from the first character.
 * DecodeIt then verifies the signature with the manager's encryption key and parses the fields
 * into the private state that the public properties expose. Feature values live in the
 * LicenceManager, which must be assigned through LicenseManager before Decode or CollectKeyParts
 * run.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Collections;
using EvmeVia;
using QlmLicenseLib;

namespace MelleVio
{
    /// <summary>
    /// Main license engine
    /// </summary>
    public class LicenseEngine : LicenseEngineBase
    {
        #region Private Constants

        private const Int32 LicensePrefixLen = 21;
        private const Int32 LicenseCompanyLen = 26;
        private const Int32 LicenseDayLen = 2;
        private const Int32 LicenseMonthLen = 5;
        private const Int32 LicenseExpLen = 4;
        private const Int32 LicenseMachLen = 6;
        private const Int32 LicenseMajVersLen = 4;
        private const Int32 LicenseMinVersLen = 4;
        private const Int32 LicenseDllVersLen = 6;
        private const Int32 LicenseFeaturesLen = 17;
        private const Int32 LicenseProdIDLen = 4;
        private const Int32 LicenseNumUsageLen = 4;
        private const Int32 LicenseYearLen = 3;
        private const Int32 LicenseEncryptionTypeLen = 13;
        private const Int32 LicenseEncryptionTypeLen2 = 6;
        /// <summary>
        /// DecodeIt treats the last LicenseHashLen characters of a key as the signature.
        /// </summary>
        private const Int32 LicenseHashLen = 16;
        /// <summary>
        /// DecodeIt reads the two-character flags field starting at position 2, after the
        /// one-character type and the one-character version field.
        /// </summary>
        private const Int32 LicenseChecksumLenPos = 2;
        private const Int32 LicenseChecksumLenLen = 2;
        private const string version = "-";
        private const char neg1 = '-';
        private const char accum = 'R';
        private const char charS = '\\';
        private const string charSs = "\\";
        private const char c1 = '1';
        private const char c2 = '2';
        private const char c5 = '5';
        private const char c6 = '6';
        private const char c7 = '7';
        private const char h = 'M';
        private const string cDef1 = "9";
        private const string cDef2 = "8";
        private const string cDef3 = "7";
        private const Int32 bytesPerGroup = 8;
        private const Int32 blockSize = 16;
        /// <summary>
        /// Flag bits in the key's flags field, as CreateKeyData sets them and DecodeIt tests them:
        /// ct1 marks four feature fields, ct2 a license count, ct3 a duration and ct4 an expiry
        /// date.
        /// </summary>
        private const Int32 ct1 = 1;
        private const Int32 ct2 = 2;
        private const Int32 ct3 = 4;
        private const Int32 ct4 = 8;
        private const Int32 ct5 = 16;
        private const Int32 ct6 = 32;
        private const Int32 ct7 = 64;
        private const Int32 ct8 = 128;
        private const Int32 daysInMonth = 4;
        private const Int32 codePagePosition = 0;
        private const Int32 encodingTypeChars = 3;
        private const Int32 encodingTypeSecondPosition = 6;
        /// <summary>
        /// Number of leading key characters that SignKeyData reorders through mCYPER and that
        /// Decode puts back.
        /// </summary>
        private const Int32 sizeOfIdentifier = 25;

        #endregion

        #region Private Properties

        /// <summary>
        /// Creates signatures in SignKeyData and verifies them in DecodeIt.
        /// </summary>
        private ObvaRa mObvaRa;
        /// <summary>
        /// Position table for the first sizeOfIdentifier characters; SignKeyData reads
        /// strLine[mCYPER[i]] into position i, so each entry must index inside the signed line.
        /// </summary>
        private int[] mCYPER;
        private int[] mCodePosArr;
        /// <summary>
        /// Next letter that EncodeValue substitutes for a '0'; it advances on every substitution
        /// and persists across calls and keys.
        /// </summary>
        private int mCodePage;
        private string mLicPrefix;
        /// <summary>
        /// Set to 0 by Initialize and both reset methods.
        /// </summary>
        private uint mLicenseID;
        private int mProductID;
        private int mFirstVersion;
        private int mSecondVersion;
        private int[] mFeatures;
        private DateTime mExpirationDate;
        /// <summary>
        /// -1 after a reset means no duration; CreateKeyData writes only positive values.
        /// </summary>
        private int mExpirationDuration;
        /// <summary>
        /// Defaults to 1; CreateKeyData writes a count field only when this exceeds 1.
        /// </summary>
        private int numberOfLicenses;
        private bool mIsValid;
        private string mEncryptionKey;
        private string mMachineID;
        private ELicenseType mLicenseType;
        /// <summary>
        /// Backs IsEvaluation; set by SetEvaluation during Decode and by UpdateLicenseType when a
        /// date or duration is present.
        /// </summary>
        private bool mIsExpired;
        /// <summary>
        /// Set by SetLicenseData, falling back to a hash of the current time when given 0.
        /// </summary>
        private uint mLicenseMachineHashcode;
        /// <summary>
        /// Supplies the signing and verifying keys, the feature values and the log; methods that
        /// touch it need it assigned first.
        /// </summary>
        private LicenceManager _LicenseManager;
        
        #endregion

        #region Private Methods

        /// <summary>
        /// sets all of our properties and marks the license as not validated
        /// </summary>
        internal void Initialize(string Prefix, int prodID, int majVer, int minVer, int[] pFeatures, string encKey, DateTime expDate, int expDuration, int numLicenses, ELicenseType tlicenseType, string tMachineID) {
            mLicPrefix = Prefix;
            mProductID = prodID;
            mFirstVersion = majVer;
            mSecondVersion = minVer;
            mFeatures = pFeatures;
            mEncryptionKey = encKey;
            mExpirationDuration = expDuration;
            numberOfLicenses = numLicenses;
            mLicenseType = tlicenseType;
            mMachineID = tMachineID;
            // A fresh setup has no license ID and is not valid until a key passes DecodeIt.
            mLicenseID = 0;
            mIsValid = false;
            mIsExpired = false;
            // UpdateLicenseType reads mExpirationDate and mExpirationDuration, so it must run
            // after both are stored; a set date or positive duration maps the type to its trial or
            // subscription form.
            mExpirationDate = expDate;
            UpdateLicenseType();
        }

        /// <summary>
        /// inits our data...
        /// </summary>
        internal void ResetState() {
            mFirstVersion = 0;
            mSecondVersion = 0;
            mFeatures = new int[4];
            mEncryptionKey = String.Empty;
            mExpirationDate = DateTime.MinValue;
            // -1 is not positive, so UpdateLicenseType below leaves the evaluation flag false.
            mExpirationDuration = -1;
            numberOfLicenses = 1;
            mLicenseType = ELicenseType.PermanentGeneric;
            mMachineID = String.Empty;
            mProductID = -1;
            mLicenseID = 0;
            mIsValid = false;
            mIsExpired = false;
            // With no date and no duration, only the permanent branch of UpdateLicenseType can
            // apply.
            UpdateLicenseType();
        }

        /// <summary>
        /// inits our data and reads the given license key...
        /// </summary>
        internal void ResetFromKey(string licenseKey) {
            // Unlike ResetState, this leaves mProductID and mLicenseID as they were; DecodeIt
            // overwrites the product ID once parsing reaches it.
            mFirstVersion = 0;
            mSecondVersion = 0;
            mFeatures = new int[4];
            mEncryptionKey = String.Empty;
            mExpirationDate = DateTime.MinValue;
            mExpirationDuration = -1;
            numberOfLicenses = 1;
            mMachineID = String.Empty;
            mIsValid = false;
            mLicenseType = ELicenseType.PermanentGeneric;
            mIsExpired = false;
            // The key is passed without Decode's un-reordering, and as PermanentGeneric, so no
            // machine ID joins the signed data; DecodeIt verifies with the manager's EncryptionKey
            // rather than this empty argument.
            DecodeIt(licenseKey, "", "", ELicenseType.PermanentGeneric);
        }

        /// <summary>
        /// Decode - decodes the license key/info
        /// </summary>
        public override bool Decode(String encKey, string strEncryptionKey) {
            // Null or empty keys are rejected before anything is logged.
            if (String.IsNullOrEmpty(encKey))
                return false;

            string text = encKey;
            bool bProtected;
            ELicenseType licenseType;
            char typeChar;
            string strTypeChar;

            // Every occurrence of the looked-up substring is removed from the working copy, so the
            // un-reordering and all later positions refer to the stripped text.
            text = text.Replace(StringTable.Lookup(57673), "");
            _LicenseManager.WriteLog(String.Format(StringTable.Lookup(61080), encKey));
            licenseType = ELicenseType.PermanentGeneric;
            bProtected = false;
            // The type comes from the first character of the raw encKey, not the stripped text;
            // bProtected must start false because GetLicenseInfo only ever sets it to true.
            GetLicenseInfo(encKey, ref licenseType, ref bProtected);
            // If the removal above leaves text empty, this index throws.
            typeChar = text[0];
            strTypeChar = typeChar.ToString();
            if (licenseType == ELicenseType.PermanentComputerName)
                _ = Environment.MachineName;

            String encryptedKey = text;
            StringBuilder tStr2 = new StringBuilder(text);
            _LicenseManager.WriteLog(String.Format(StringTable.Lookup(57687), encryptedKey));
            int keyLength = text.Length;
            // Keys shorter than 24 characters skip the un-reordering. For longer keys, the
            // character at position i goes back to position mCYPER[i], the inverse of SignKeyData.
            // For example, if mCYPER[0] is 5, signing put original character 5 at position 0, and
            // here it returns to position 5.
            if (keyLength >= 24) {
                for (Int32 i = 0; i < sizeOfIdentifier; i++) {
                    if (i >= text.Length)
                        continue;
                    char c = text[i];
                    Int32 num = mCYPER[i];
                    // Targets beyond the key are skipped, and positions no entry targets keep
                    // their current character.
                    if (num < keyLength)
                        tStr2[num] = c;
                }
                encryptedKey = tStr2.ToString();
            }
            _LicenseManager.WriteLog(String.Format(StringTable.Lookup(57651), encryptedKey));
            // The evaluation flag is set from the type before DecodeIt runs; DecodeIt does not
            // change it.
            SetEvaluation(bProtected);
            return DecodeIt(encryptedKey, strEncryptionKey, strTypeChar, licenseType);
        }

        /// <summary>
        /// creates the requested number of signed license keys
        /// </summary>
        internal ArrayList CollectKeyParts(int num) {
            // Returns an empty list when the manager has no QlmLicenseKey to sign with, and also
            // when num is zero or negative.
            ArrayList arryKeyState = new ArrayList();
            if (string.IsNullOrEmpty(this._LicenseManager.QlmLicenseKey)) {
                return arryKeyState;
            }

            string str = string.Empty;
            for (int x = 0; x < num; x++) {
                // Each attempt rebuilds the key data, which advances mCodePage, and retries until
                // SignKeyData returns a non-empty key; if signing keeps returning empty, this loop
                // does not end.
                while (str.Length == 0) {
                    string keyData = CreateKeyData();
                    str = SignKeyData(keyData);
                }
                arryKeyState.Add(str);
                str = string.Empty;
            }

            return arryKeyState;
        }

        /// <summary>
        /// The license type is the enum value whose code equals the first character of the serial.
        /// </summary>
        internal static void GetLicenseInfo(string serial, ref ELicenseType licenseType, ref bool bProtected) {
            //defaults - just in case...
            ELicenseType mLicenseType = ELicenseType.PermanentGeneric;
            // A null or empty serial throws here; the exception is swallowed, leaving
            // PermanentGeneric.
            try {
                mLicenseType = (ELicenseType)serial[0];
            } catch {
            }
            licenseType = mLicenseType;

            // bProtected is only set to true here, so the caller's initial value stands for any
            // other type.
            if ((licenseType == ELicenseType.TrialActivation)
             || (licenseType == ELicenseType.EvaluationComputerName)
             || (licenseType == ELicenseType.EvaluationGeneric)
             || (licenseType == ELicenseType.TrialFloatingActivation)
             || (licenseType == ELicenseType.TrialComputerKey)
             || (licenseType == ELicenseType.TrialFloatingComputerKey)
             || (licenseType == ELicenseType.TrialActivation)
             || (licenseType == ELicenseType.TrialActivation)
             || (licenseType == ELicenseType.TrialCloudActivation)
             || (licenseType == ELicenseType.TrialCloudComputerKey)
             || (licenseType == ELicenseType.TrialFloatingComputerKey))
                bProtected = true;
        }

        internal bool SetLicenseData(string Prefix, uint licenseHash, int prodID, int majVer, int minVer, int[] pFeatures, string encKey, DateTime expDate, int expDuration, int numLicenses, ELicenseType tlicenseType, string tMachineID) {
            // A zero hash is replaced by the hash of the current time, so two calls give different
            // values.
            if (licenseHash != 0)
                mLicenseMachineHashcode = licenseHash;
            else
                mLicenseMachineHashcode = (uint)DateTime.Now.GetHashCode();
            Initialize(Prefix, prodID, majVer, minVer, pFeatures, encKey, expDate, expDuration, numLicenses, tlicenseType, tMachineID);
            // Always reports success; no argument is checked.
            return true;
        }

        /// <summary>
        /// builds the unsigned license data from our properties
        /// </summary>
        private string CreateKeyData() {
            // Appends product, major and minor version, then optional count, duration, feature and
            // date sections in the order DecodeIt reads them, each setting its flag bit. For
            // example, an evaluation with duration 30, one nonzero feature and one license gives
            // flags ct3 | ct1 = 5.
            StringBuilder builder = new StringBuilder();
            int flags = 0;
            builder.Append(FormatValue(ProductID, StringTable.Lookup(57386)));
            builder.Append(FormatValue(MajorVersion, StringTable.Lookup(57386)));
            builder.Append(FormatValue(MinorVersion, StringTable.Lookup(57386)));
            int count = numberOfLicenses;
            // A single license needs no field; DecodeIt falls back to a default count when ct2 is
            // clear.
            if (count > 1) {
                string strCount = FormatValue(count, StringTable.Lookup(57391));
                builder.Append(EncodeValue(strCount));
                flags |= ct2;
            }

            bool isEvaluation = IsEvaluation;
            if (isEvaluation && ExpirationDuration > 0) {
                int duration = ExpirationDuration;
                // 4095 is the largest value DecodeIt's three hexadecimal duration characters can
                // hold.
                if (duration > 4095)
                    duration = 4095;
                string strDuration = FormatValue(duration, StringTable.Lookup(57392));
                builder.Append(EncodeValue(strDuration));
                flags |= ct3;
            }

            // Features are read from the license manager, not from mFeatures.
            for (int i = 0; i < 4; i++) {
                if (_LicenseManager.GetFeatures(i) != 0)
                    flags |= ct1;
            }
            if ((flags & ct1) == ct1) {
                // Once any feature is nonzero, all four are written so DecodeIt can read a fixed
                // eight characters.
                for (int i = 0; i < 4; i++) {
                    string strFeature = FormatValue(_LicenseManager.GetFeatures(i), StringTable.Lookup(57543));
                    builder.Append(EncodeValue(strFeature));
                }
            }

            if (isEvaluation) {
                DateTime expDate = ExpirationDate;
                if (expDate != DateTime.MinValue && expDate.Year > 2000 && expDate.Year < 3000) {
                    flags |= ct4;
                    int day = ExpirationDay;
                    int month = ExpirationMonth;
                    int year = ExpirationYear;
                    // The year is stored as an offset from 2000 and capped at 255, the largest two
                    // hexadecimal digits hold; 2031 is stored as 31, and DecodeIt adds 2000 back.
                    year -= 2000;
                    if (year > 255)
                        year = 255;
                    // The month skips EncodeValue; DecodeIt reads it as one hexadecimal character
                    // without DecodeValue, which is safe because 1 to 12 use only digits and A to
                    // C.
                    builder.Append(FormatValue(month, StringTable.Lookup(57552)));
                    builder.Append(EncodeValue(FormatValue(day, StringTable.Lookup(57543))));
                    builder.Append(EncodeValue(FormatValue(year, StringTable.Lookup(57543))));
                }
            }

            // The flags are only known after every section is added, so the header goes in last.
            // Each Insert at 0 lands before the previous one, giving the order type character, the
            // formatted 8, flags, then the body.
            builder.Insert(0, EncodeValue(FormatValue(flags, StringTable.Lookup(57543))));
            builder.Insert(0, FormatValue(8, StringTable.Lookup(57552)));
            // The type's character code leads the key, where GetLicenseInfo reads it back.
            builder.Insert(0, (char)mLicenseType);
            return builder.ToString();
        }

        /// <summary>
        /// signs the license data and scrambles the result into a license key
        /// </summary>
        private string SignKeyData(string strLine) {
            string sReturn = string.Empty;
            string machineID = MachineID;
            _LicenseManager.WriteLog(StringTable.Lookup(57933));
            ELicenseType licenseType = LicenseType;
            string strData = strLine;
            // For types outside this list, the uppercased machine ID is added to the signed data
            // but not to the key, so DecodeIt must append the same ID to verify.
            if (licenseType != ELicenseType.PermanentGeneric
             && licenseType != ELicenseType.PermanentActivation
             && licenseType != ELicenseType.SubscriptionActivation
             && licenseType != ELicenseType.TrialActivation
             && licenseType != ELicenseType.PermanentFloatingActivation
             && licenseType != ELicenseType.TrialFloatingActivation
             && licenseType != ELicenseType.SubscriptionFloatingActivation
             && licenseType != ELicenseType.PermanentCloudActivation
             && licenseType != ELicenseType.TrialCloudActivation
             && licenseType != ELicenseType.SubscriptionCloudActivation) {
                if (!String.IsNullOrEmpty(machineID)) {
                    machineID = machineID.ToUpper();
                    strData = strData + machineID;
                }
            }

            // Signs with the manager's QlmLicenseKey; an empty signature makes this method return
            // an empty string, which CollectKeyParts retries.
            string strHash = mObvaRa.CreateSignature(strData, _LicenseManager.QlmLicenseKey);
            if (!String.IsNullOrEmpty(strHash)) {
                strLine = strLine + strHash;
                StringBuilder builder = new StringBuilder(strLine.Length);
                int len = strLine.Length;
                // Position i receives the character at mCYPER[i]. Every original character in the
                // first 25 survives only when mCYPER's first 25 entries are a permutation of 0 to
                // 24, which is what Decode inverts.
                for (int i = 0; i < sizeOfIdentifier; i++) {
                    char c = strLine[mCYPER[i]];
                    builder.Insert(i, c.ToString());
                }
                // Characters from position 25 onward, including the signature, keep their places.
                for (int i = sizeOfIdentifier; i < len; i++) {
                    builder.Insert(i, strLine[i].ToString());
                }
                sReturn = builder.ToString();
            }
            _LicenseManager.WriteLog(StringTable.Lookup(56763) + sReturn);
            return sReturn;
        }

        /// <summary>
        /// Cuts the input into chunks of chunkLen characters, parses each as a decimal number and
        /// formats it through a looked-up format built from the chunk's length, uppercased; the
        /// input must hold at least chunks times chunkLen characters or Substring throws.
        /// </summary>
        private string ConvertChunksToHex(string strInput, int chunks, int digits, int chunkLen) {
            string sReturn = string.Empty;
            int pos = 0;
            for (int i = 0; i < chunks; i++) {
                string chunk = strInput.Substring(pos, chunkLen);
                if (chunk.Length != 0) {
                    ulong value = Convert.ToUInt64(chunk);
                    string part = String.Format(String.Format(StringTable.Lookup(56495), chunk.Length), value);
                    part = part.ToUpper();
                    sReturn = sReturn + part;
                }
                pos += chunkLen;
            }
            return sReturn;
        }

        /// <summary>
        /// The chunk length is the input length divided by chunks, so leftover characters are
        /// dropped. Each chunk is parsed as base 16 and reformatted through a format built from
        /// digits; for example "1F" with one chunk parses to 31.
        /// </summary>
        private string ConvertChunksFromHex(string strInput, int chunks, int digits) {
            string sReturn = string.Empty;
            int chunkLen = strInput.Length / chunks;
            int pos = 0;
            for (int i = 0; i < chunks; i++) {
                string chunk = strInput.Substring(pos, chunkLen);
                // An empty input gives zero-length chunks, which are skipped, so the result is
                // empty and the caller's Convert.ToInt32 throws.
                if (chunk.Length != 0) {
                    uint value = Convert.ToUInt32(chunk, 16);
                    string part = String.Format(String.Format(StringTable.Lookup(56474), digits), value);
                    sReturn = sReturn + part;
                }
                pos += chunkLen;
            }
            return sReturn;
        }

        private void SetEvaluation(bool isEvaluation) {
            // Backs IsEvaluation.
            mIsExpired = isEvaluation;
        }

        /// <summary>
        /// Negative and four-character years are returned as is. Two-character years 96 to 99 go to
        /// the 1900s and all others to the 2000s, so "97" gives 1997 and "05" gives 2005. Other
        /// lengths, such as "7", come back unchanged.
        /// </summary>
        private int ConvertToYear(string strYear) {
            int year = Convert.ToInt32(strYear);
            if (year < 0)
                return year;
            if (strYear.Length == 4)
                return year;
            if (strYear.Length == 2) {
                if (year < 96 || year > 99)
                    year += 2000;
                else
                    year += 1900;
            }
            return year;
        }

        private string FormatValue(int value, string format) {
            return value.ToString(format);
        }

        private string EncodeValue(string strInput) {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < strInput.Length; i++) {
                char c = strInput[i];
                if (c == '0') {
                    builder.Append((char)mCodePage);
                    mCodePage++;
                    if (mCodePage <= 'Z') {
                        if (mCodePage == 'I' || mCodePage == 'L' || mCodePage == 'O')
                            mCodePage++;
                    }
                    else {
                        mCodePage = 'G';
                    }
                }
                else {
                    builder.Append(c);
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Every character at or above 'G', including lowercase letters, becomes '0', while digits
        /// and A to F pass through. This undoes EncodeValue because its substitute letters never
        /// fall below 'G'.
        /// </summary>
        private string DecodeValue(string strInput) {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < strInput.Length; i++) {
                char c = strInput[i];
                if (c < 'G')
                    builder.Append(c);
                else
                    builder.Append('0');
            }
            return builder.ToString();
        }

        /// <summary>
        /// sets the license type from the key's type letter
        /// </summary>
        private void UpdateLicenseType() {
            // The evaluation flag is set when a date or positive duration exists and is never
            // cleared here, so a flag set earlier keeps the trial or subscription branch.
            if (mExpirationDate != DateTime.MinValue)
                mIsExpired = true;
            if (mExpirationDuration > 0)
                mIsExpired = true;

            // Evaluations map each type letter to its trial or subscription type; for example, 'A'
            // with a 30-day duration becomes TrialActivation.
            if (mIsExpired) {
                switch ((char)mLicenseType) {
                    case 'A':
                        mLicenseType = ELicenseType.TrialActivation;
                        return;
                    case 'B':
                        mLicenseType = ELicenseType.TrialActivation;
                        return;
                    case 'C':
                        mLicenseType = ELicenseType.EvaluationComputerName;
                        return;
                    case 'F':
                        mLicenseType = ELicenseType.SubscriptionActivation;
                        return;
                    case 'G':
                        mLicenseType = ELicenseType.EvaluationGeneric;
                        return;
                    case 'J':
                        mLicenseType = ELicenseType.SubscriptionComputerKey;
                        return;
                    case 'L':
                        mLicenseType = ELicenseType.TrialFloatingActivation;
                        return;
                    case 'M':
                        mLicenseType = ELicenseType.SubscriptionFloatingActivation;
                        return;
                    case 'P':
                        mLicenseType = ELicenseType.TrialFloatingComputerKey;
                        return;
                    case 'Q':
                        mLicenseType = ELicenseType.SubscriptionFloatingComputerKey;
                        return;
                    case 'S':
                        mLicenseType = ELicenseType.TrialCloudActivation;
                        return;
                    case 'T':
                        mLicenseType = ELicenseType.SubscriptionCloudActivation;
                        return;
                    case 'U':
                        mLicenseType = ELicenseType.TrialComputerKey;
                        return;
                    case 'X':
                        mLicenseType = ELicenseType.TrialCloudComputerKey;
                        return;
                    case 'Y':
                        mLicenseType = ELicenseType.SubscriptionCloudComputerKey;
                        return;
                    default:
                        return;
                }
            }

            // Without evaluation data, the same letters map to permanent types; 'A' becomes
            // PermanentActivation. Letters not listed leave the type unchanged.
            switch ((char)mLicenseType) {
                case 'A':
                    mLicenseType = ELicenseType.PermanentActivation;
                    return;
                case 'C':
                    mLicenseType = ELicenseType.PermanentComputerName;
                    return;
                case 'U':
                    mLicenseType = ELicenseType.PermanentComputerKey;
                    return;
                case 'G':
                    mLicenseType = ELicenseType.PermanentGeneric;
                    return;
                case 'K':
                    mLicenseType = ELicenseType.PermanentFloatingActivation;
                    return;
                case 'N':
                    mLicenseType = ELicenseType.PermanentFloatingComputerKey;
                    return;
                case 'R':
                    mLicenseType = ELicenseType.PermanentCloudActivation;
                    return;
                case 'W':
                    mLicenseType = ELicenseType.PermanentCloudComputerKey;
                    return;
                case 'F':
                    mLicenseType = ELicenseType.PermanentActivation;
                    return;
                case 'J':
                    mLicenseType = ELicenseType.PermanentComputerKey;
                    return;
                case 'M':
                    mLicenseType = ELicenseType.PermanentFloatingActivation;
                    return;
                case 'Q':
                    mLicenseType = ELicenseType.PermanentFloatingComputerKey;
                    return;
                case 'T':
                    mLicenseType = ELicenseType.PermanentCloudActivation;
                    return;
                case 'Y':
                    mLicenseType = ELicenseType.PermanentCloudComputerKey;
                    return;
                case 'B':
                    mLicenseType = ELicenseType.PermanentActivation;
                    return;
                case 'S':
                    mLicenseType = ELicenseType.PermanentCloudActivation;
                    return;
                case 'X':
                    mLicenseType = ELicenseType.PermanentCloudComputerKey;
                    return;
                case 'V':
                    mLicenseType = ELicenseType.PermanentComputerKey;
                    return;
                case 'L':
                    mLicenseType = ELicenseType.PermanentFloatingActivation;
                    return;
                case 'P':
                    mLicenseType = ELicenseType.PermanentFloatingComputerKey;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// When too few characters remain, this returns an empty string and leaves pos unchanged;
        /// the caller's later conversion then throws and DecodeIt treats the key as invalid.
        /// </summary>
        private string GetDataChunk(String line, Int32 len, ref Int32 pos) {
            if ((pos + len) > line.Length)
                return string.Empty;
            string strTemp = line.Substring(pos, len);
            pos += len;
            return strTemp;
        }

        /// <summary>
        /// decodeit - verifies the license key and reads its info
        /// </summary>
        private bool DecodeIt(String strLine, string strEncryptionKey, string strTypeChar, ELicenseType licenseType) {
            // flag records signature and duration failures but parsing continues, so fields are
            // filled even for a rejected key; parse errors throw to the catch below.
            bool flag = true;
            mIsValid = false;
            mLicenseType = licenseType;
            try {
                int len = strLine.Length;
                if (len == 0) {
                    _LicenseManager.WriteLog(String.Format(StringTable.Lookup(57299)));
                    return false;
                }
                if (len < 17) {
                    _LicenseManager.WriteLog(String.Format(StringTable.Lookup(57277)));
                    return false;
                }
                // Verification needs the manager's EncryptionKey; the strEncryptionKey argument is
                // not consulted.
                if (String.IsNullOrEmpty(_LicenseManager.EncryptionKey)) {
                    _LicenseManager.WriteLog(String.Format(StringTable.Lookup(56953)));
                    return false;
                }

                // The two flag characters are restored with DecodeValue and parsed as hexadecimal;
                // for example "05" gives 5, meaning ct1 and ct3.
                long hashCode = Convert.ToInt64(DecodeValue(strLine.Substring(LicenseChecksumLenPos, LicenseChecksumLenLen)), 16);

                // The signed part is 10 fixed characters (type 1, version 1, flags 2, product,
                // major and minor 2 each) plus 4 for a count, 8 for features, 3 for a duration and
                // 5 for a date; flags 5 give 10 + 8 + 3 = 21.
                Int32 iEncryptionTypeLen = 10;
                if ((hashCode & ct2) == ct2)
                    iEncryptionTypeLen += 4;
                if ((hashCode & ct1) == ct1)
                    iEncryptionTypeLen += 8;
                if ((hashCode & ct3) == ct3)
                    iEncryptionTypeLen += 3;
                if ((hashCode & ct4) == ct4)
                    iEncryptionTypeLen += 5;

                if (strLine.Length < iEncryptionTypeLen) {
                    _LicenseManager.WriteLog(String.Format(StringTable.Lookup(56876)));
                    return false;
                }

                String licString = strLine.Substring(0, iEncryptionTypeLen);
                // The signature is taken from the end of the key, whatever the signed part's
                // length.
                String strHash = strLine.Substring(len - LicenseHashLen, LicenseHashLen);
                // Mirrors SignKeyData's list, which adds the uppercased machine ID to the signed
                // data, so a key signed for one machine ID only verifies with that same ID.
                if (mMachineID.Length > 0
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
                 && licenseType != ELicenseType.EvaluationGeneric
                 && licenseType != ELicenseType.PermanentGeneric) {
                    mMachineID = mMachineID.ToUpper();
                    licString = licString + mMachineID;
                }
                if (strHash.Length != LicenseHashLen)
                    return false;

                _LicenseManager.WriteLog(String.Format(StringTable.Lookup(57060), licString));

                #region Get Verification from CRC

                try {
                    // A verification exception counts as a failed signature, like a false result.
                    if (!mObvaRa.VerifySignature(strHash, licString, _LicenseManager.EncryptionKey)) {
                        _LicenseManager.WriteLog(String.Format(StringTable.Lookup(57032), "***"));
                        flag = false;
                    }
                }
                catch {
                    flag = false;
                }
                _LicenseManager.WriteLog(String.Format(StringTable.Lookup(53588)));

                #endregion

                strLine.ToCharArray(iEncryptionTypeLen, LicenseHashLen);
                String strData = strLine;
                _LicenseManager.WriteLog(String.Format(StringTable.Lookup(53502), strData));

                // Skips the type character, reads the version, and skips the flags already parsed;
                // product, major and minor are then read as two decimal characters each, so "12"
                // gives 12.
                int iPos = 0;
                GetDataChunk(strData, 1, ref iPos);
                string strVersion = ConvertChunksFromHex(GetDataChunk(strData, 1, ref iPos), 1, 4);
                _LicenseManager.WriteLog(String.Format(StringTable.Lookup(53278), strVersion));
                GetDataChunk(strData, 2, ref iPos);
                string strProduct = GetDataChunk(strData, 2, ref iPos);
                mProductID = Convert.ToInt32(strProduct);
                string strMajor = GetDataChunk(strData, 2, ref iPos);
                mFirstVersion = Convert.ToInt32(strMajor);
                string strMinor = GetDataChunk(strData, 2, ref iPos);
                mSecondVersion = Convert.ToInt32(strMinor);

                // Without ct2, the count falls back to a looked-up default; the optional sections
                // follow CreateKeyData's order of count, duration, features, then date.
                string strCount = StringTable.Lookup(53271);
                if ((hashCode & ct2) == ct2) {
                    string strEncCount = DecodeValue(GetDataChunk(strData, 4, ref iPos));
                    // Four characters are restored with DecodeValue and parsed as hexadecimal;
                    // "00C8" gives 200.
                    strCount = ConvertChunksFromHex(strEncCount, 1, 4);
                }
                numberOfLicenses = Convert.ToInt32(strCount);

                if ((hashCode & ct3) == ct3) {
                    string strEncDuration = DecodeValue(GetDataChunk(strData, 3, ref iPos));
                    string strDuration = ConvertChunksFromHex(strEncDuration, 1, 3);
                    // A duration that reformats to fewer than three characters marks the key
                    // invalid but is still stored.
                    if (strDuration.Length < 3)
                        flag = false;
                    mExpirationDuration = Convert.ToInt32(strDuration);
                }

                if ((hashCode & ct1) == ct1) {
                    // Eight characters hold four two-character hexadecimal feature values, each
                    // restored with DecodeValue first.
                    string strFeatures = GetDataChunk(strData, 8, ref iPos);
                    string[] arrFeatures = new string[4];
                    int iFeaturePos = 0;
                    for (int i = 0; i < 4; i++) {
                        arrFeatures[i] = ConvertChunksFromHex(DecodeValue(strFeatures.Substring(iFeaturePos, 2)), 1, 4);
                        iFeaturePos += 2;
                    }
                    for (long featureSet = 0; featureSet < 4; featureSet++) {
                        // Feature values are written to the manager during parsing, before
                        // validity is stored.
                        _LicenseManager.SetFeatures(featureSet, Convert.ToInt32(arrFeatures[featureSet]));
                    }
                }

                if ((hashCode & ct4) == ct4) {
                    // Month is one hexadecimal character; day and year are two each after
                    // DecodeValue. For example "C1F1F" gives month 12, day 31 and year 31 + 2000,
                    // so the date is 2031-12-31 23:59:59.
                    string strExpDate = GetDataChunk(strData, 5, ref iPos);
                    if (!String.IsNullOrEmpty(strExpDate)) {
                        int iDatePos = 0;
                        int iLen = 1;
                        string strMonth = ConvertChunksFromHex(strExpDate.Substring(iDatePos, iLen), 1, iLen);
                        iDatePos += iLen;
                        iLen = 2;
                        string strDay = ConvertChunksFromHex(DecodeValue(strExpDate.Substring(iDatePos, iLen)), 1, iLen);
                        iDatePos += iLen;
                        iLen = 2;
                        string strYear = ConvertChunksFromHex(DecodeValue(strExpDate.Substring(iDatePos, iLen)), 1, iLen);
                        int day = Convert.ToInt32(strDay);
                        int month = Convert.ToInt32(strMonth);
                        int year = Convert.ToInt32(strYear) + 2000;
                        // Out-of-range parts leave the previous date without marking the key
                        // invalid. A day past the month's end, such as 31 in February, throws in
                        // the constructor and the key is rejected.
                        if (day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
                            mExpirationDate = new DateTime(year, month, day, 23, 59, 59);
                    }
                }

                if (!flag)
                    _LicenseManager.WriteLog(String.Format(StringTable.Lookup(53464)));
                else
                    _LicenseManager.WriteLog(String.Format(StringTable.Lookup(53378)));
                // Only reached when parsing completes; the result also reflects signature and
                // duration checks.
                mIsValid = flag;
            }
            catch (System.Exception excep) {
                // Any exception while parsing logs the details and makes the key invalid.
                _LicenseManager.WriteLog(String.Format(StringTable.Lookup(54121) + excep.ToString()));
                mIsValid = false;
                return false;
            }
            return flag;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true if LicenseEngine is valid 
        /// and false if it's not valid.
        /// </summary>
        public override bool IsValid() {
            // True only after DecodeIt completed with a verified signature and a well-formed
            // duration.
            return mIsValid;
        }

        /// <summary>
        /// Prefix - will return the LicenseEngine's prefix
        /// which is the Application's prefix string
        /// supplied by the license server.
        /// </summary>
        public override string Prefix() {
            return mLicPrefix;
        }

        /// <summary>
        /// Returns the license ID.
        /// </summary>
        public override uint LicenseID() {
            // Zero on every path shown here.
            return mLicenseID;
        }

        /// <summary>
        /// Returns the product ID.
        /// </summary>
        public override Int32 ProductID {
            get {
                return mProductID;
            }
        }

        /// <summary>
        /// Returns the major version.
        /// </summary>
        public override int MajorVersion {
            get {
                return mFirstVersion;
            }
        }

        /// <summary>
        /// Returns the minor version.
        /// </summary>
        public override int MinorVersion {
            get {
                return mSecondVersion;
            }
        }

        /// <summary>
        /// Returns requested features for a license.
        /// </summary>
        /// <param name="featureSet">Which parameter needed.</param>
        public override Int32 Features(Int32 featureSet) {
            // Reads from the license manager, where DecodeIt stores parsed features.
            return _LicenseManager.GetFeatures(featureSet);
        }

        /// <summary>
        /// Returns the expiration month, as an integer 
        /// between 1 (January) and 12.
        /// </summary>
        public override Int32 ExpirationMonth {
            get {
                // -1 means no expiry date has been set or parsed.
                if (mExpirationDate != DateTime.MinValue)
                    return mExpirationDate.Month;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Returns the expiration year (Four digit).
        /// </summary>
        public override Int32 ExpirationYear {
            get {
                if (mExpirationDate != DateTime.MinValue)
                    return mExpirationDate.Year;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Returns the expiration date, as an integer 
        /// between 1 and 31.
        /// </summary>
        public override Int32 ExpirationDay {
            get {
                if (mExpirationDate != DateTime.MinValue)
                    return mExpirationDate.Day;
                else
                    return -1;
            }
        }

        /// <summary>
        /// Returns the expiration date.
        /// </summary>
        public override DateTime ExpirationDate {
            get {
                return mExpirationDate;
            }
        }

        /// <summary>
        /// Returns the expiration duration, as an integer 
        /// for TimeBombed Licenses.
        /// </summary>
        public override Int32 ExpirationDuration {
            get {
                // -1 after a reset means no duration.
                return mExpirationDuration;
            }
        }


        /// <summary>
        /// Returns the number of licenses allowed.
        /// Normally this is 1 for LicenseEngine.
        /// </summary>
        public override Int32 NumberOfLicenses {
            get {
                return numberOfLicenses;
            }
        }

        /// <summary>
        /// Returns the Encryption Key.
        /// </summary>
        public override string EncryptionKey {
            get {
                return mEncryptionKey;
            }
        }

        /// <summary>
        /// Returns the Unique Computer ID.
        /// </summary>
        public override string MachineID {
            get {
                return mMachineID;
            }
            set {
                mMachineID = value;
            }
        }

        /// <summary>
        /// Returns the license type.
        /// </summary>
        public override ELicenseType LicenseType {
            get {
                return mLicenseType;
            }
        }

        /// <summary>
        /// Returns true if the test mode was on (for Evaluations).
        /// </summary>
        public override bool IsEvaluation {
            get {
                // Set by Decode from the type letter and by UpdateLicenseType when a date or
                // positive duration exists.
                return mIsExpired;
            }
        }
        /// <summary>
        /// Must be assigned before Decode or CollectKeyParts, which log and read keys through it.
        /// </summary>
        public LicenceManager LicenseManager { get => _LicenseManager; set => _LicenseManager = value; }
    }
    #endregion

}
