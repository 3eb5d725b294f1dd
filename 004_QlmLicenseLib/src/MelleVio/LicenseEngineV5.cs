/*
 * Builds, signs, decodes and verifies license keys that carry a product id, version, licence
 * count, expiration and four feature sets. To issue keys, Encode loads the fields through Init,
 * then Decrypt repeatedly calls Encrypt to lay out the data characters and AddToKeyList to append
 * a signature and scramble the first 25 positions. To check a key, Decode strips backslashes,
 * reads the licence type from the first character, undoes the scramble and hands the result to
 * ValidateLicense. ValidateLicense verifies the trailing 16-character signature and then parses
 * the fields back into this object. The LicenseManager property must be set first, because
 * signing, verification, feature storage and debug output all go through it.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;

using EvmeVia;
using QlmLicenseLib;

namespace MelleVio
{
    /// <summary>
    /// Holds the fields of one key, whether it is about to be encoded or has just been decoded; the
    /// accessors at the end expose them through LicenseEngineBase.
    /// </summary>
    public class LicenseEngineV5 : LicenseEngineBase
    {
      #region Constants
      private const int           KEY_SIZE_ALL_HEX                            =           21;
      private const int           KEY_SIZE_ALL_HEX_FORMATTED                  =           26;
      private const int           KEY_SIZE_FLAG                               =           2;
      private const int           KEY_SIZE_PRODUCTID                          =           5;
      private const int           KEY_SIZE_PRODUCTID_HEX_PART                 =           4;
      private const int           KEY_SIZE_VERSION_FORMATTED_HEX_PART         =           6;
      private const int           KEY_SIZE_LICENSEE_ID                        =           4;
      private const int           KEY_SIZE_EXPIRATION                         =           4;
      private const int           KEY_SIZE_EXPIRATION_FORMATTED_HEX_PART      =           6;
      private const int           KEY_SIZE_EXPIRATION_DAYS                    =           17;
      private const int           KEY_SIZE_NUM_LICENSES                       =           4;
      private const int           KEY_SIZE_SIGNATURE                          =           4;
      private const int           KEY_SIZE_SIGNATURE_PART                     =           3;
      private const int           KEY_SIZE_REG_CODE_PART                      =           13;
      private const int           KEY_SIZE_REG_CODE_FORMATTED_HEX_PART        =           6;
      private const int           KEY_SIZE_MACHINE_ID_FORMATTED_HEX_PART      =           16;
      private const int           KEY_NUM_SEPARATOR_EVERY_2_CHARS             =           2;
      private const int           KEY_NUM_SEPARATOR_EVERY_3_CHARS             =           2;
      private const string        KEY_FORMAT_SEPARATOR                        =           "-";
      private const char          KEY_FORMAT_SEPARATOR_CHAR                   =           '-';
      //
      private const char          SECURITY_CHAR_ROTATION                      =           'R';
      private const char          SECURITY_CHAR_SUBS_DELIMITER                =           '\\';
      private const string        SECURITY_CHAR_SUBS_DELIMITER_STR            = "\\";
      // key split components.
      private const char          SECURITY_CHAR_COMPONENT_PERMANENT_KEY       =           '1';
      private const char          SECURITY_CHAR_COMPONENT_TRIAL_KEY           =           '2';
      private const char          SECURITY_CHAR_COMPONENT_FEATURES_SET_1      =           '5';
      private const char          SECURITY_CHAR_COMPONENT_FEATURES_SET_2      =           '6';
      private const char          SECURITY_CHAR_COMPONENT_FEATURES_SET_3      =           '7';
      private const char          SECURITY_CHAR_COMPONENT_EXPIRATION          = 'M';
      private const string        SECURITY_CHAR_COMPONENT_NUM_LICENSES        =        "9";
      private const string        SECURITY_CHAR_COMPONENT_NUM_LICENSES_TR     =        "8";
      private const string        SECURITY_CHAR_COMPONENT_EXPIRATION_DURATION =        "7";
      //
      private const int           DATA_PROD_ID_SHIFT                          =           8;
      private const int           DATA_PROD_ID_MASK                           =          16;
      //
      private const int           FLAG_FEATURES_EVALUATION_KEY                =           1;
      private const int           FLAG_FEATURES_COMPUTER_NAME_KEY             =           2;
      private const int           FLAG_FEATURES_COMPUTER_NAME_KEY_INCLUDED    =           4;
      private const int           FLAG_FEATURES_EXPIRATION_DATE_INCLUDED      =           8;
      private const int           FLAG_FEATURES_NUM_LICENSES_INCLUDED         =          16;
      private const int           FLAG_FEATURES_EXPIRATION_DURATION_INCLUDED  =          32;
      private const int           FLAG_FEATURES_REGISTRATION_INCLUDED         =          64;
      private const int           FLAG_FEATURES_SIGNATURE_ADDED               =         128;
      private const int           SIZE_OF_INCREMENT_BASE                      =           4;
      private const int           STARTING_KEY_POSITION                       =           0;
      private const int           HEADER_SIZE                                 =           3;
      private const int           TOTAL_KEY_SIZE_WITHOUT_REGISTRATION         =           6;
      private const int           SIZE_MAX_DATA                               =           25;
      #endregion

      #region Variables
      // Transformation tables
      private int[] rotationIndex = new int[]{0, 16, 2, 18, 4, 20, 6, 22, 8, 9,10, 11, 12, 13,14, 15, 1, 17, 3, 19, 5, 21, 7, 23, 24};
      private int[] keySizeSignatureParts = new int[]{5, 8, 9, 11};
      private ObvaRa crypto = new ObvaRa(5);
      //
      public enum ELicenseTypePrefix
      {
        /// <summary>
        /// Each member's value is the character written as the first character of a key.
        /// DecodeLicenseTypeAndEvaluation turns that character back into a license type and an
        /// evaluation flag, and AdjustLicenseType picks it when encoding.
        /// </summary>
        PrefixPermanentGeneric        = 'G',
        PrefixEvaluationGeneric       = 'E',
        PrefixPermanentActivation     = 'A',
        PrefixEvaluationActivation    = 'B',
        PrefixPermanentComputerName   = 'C',
        PrefixEvaluationComputerName  = 'D',
        PrefixPermanentUserDefined    = 'U',
        PrefixEvaluationUserDefined   = 'V',
      };
      // Local variables
      private char correctedSecurityCharSubsDelimiter = 'G';
      private string strPrefix;
      private uint lLicenseID = 0;
      private int productID = -1;
      private int wVersionMajor;
      private int wVersionMinor;
      private int[] wFeatures;
      private DateTime dtExpirationDate = DateTime.MinValue;
      private int iExpirationDuration = -1;
      private int iNumLicenses;
      private bool mIsValid = false;
      private string strEncryptionKey;
      private string mMachineID;
      private ELicenseType mLicenseType;
      private bool mIsEvaluation = false;
      private ELicenseTypePrefix mLicenseTypePrefix;
      private uint       m_lSeed              = 0;
      private LicenceManager  m_licenceManager;

      #endregion
        /// <summary>
        /// Copies the encoding inputs into the fields and clears the validity, evaluation and
        /// licence-id state. AdjustLicenseType must run last, because it derives the evaluation
        /// flag and the prefix from the date, duration and license type stored here.
        /// </summary>
        internal void Init( string prefix,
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
          strPrefix                 = prefix;
          // Starts from the generic prefix; AdjustLicenseType overwrites it below whenever the
          // license type maps to another prefix.
          mLicenseTypePrefix        = ELicenseTypePrefix.PrefixPermanentGeneric;
          productID                 = prod;
          wVersionMajor             = majorVer;
          wVersionMinor             = minorVer;
          wFeatures                 = features;
          this.strEncryptionKey     = strEncryptionKey;
          dtExpirationDate          = date;
          iExpirationDuration       = expirationDuration;
          iNumLicenses              = NumberOfLicenses;
          mIsEvaluation             = false;
          mIsValid                  = false;
          lLicenseID                = 0;
          mMachineID                = strMachineID;
          mLicenseType              = licenseType;

          // Adjust licenseType
          AdjustLicenseType();
        }
        /// <summary>
        /// Resets every decoded field to its "no key" default: product -1, one licence, no
        /// expiration date (MinValue) and no duration (-1). It then recomputes the prefix, which
        /// gives PrefixPermanentGeneric because neither a date nor a duration is set.
        /// </summary>
        internal void Empty()
        {
          productID                 = -1;
          wVersionMajor = 0;
          wVersionMinor = 0;
          mLicenseTypePrefix        = ELicenseTypePrefix.PrefixPermanentGeneric;
          // Four slots, matching the four feature sets that Encrypt writes and ValidateLicense
          // reads.
          wFeatures = new int[4];
          dtExpirationDate          = DateTime.MinValue;
          iExpirationDuration       = -1;
          iNumLicenses              = 1;
          strEncryptionKey          = string.Empty;
          mMachineID                = string.Empty;
          mLicenseType              = ELicenseType.PermanentGeneric;
          mIsEvaluation             = false;
          mIsValid                  = false;
          lLicenseID                = 0;
          AdjustLicenseType();
        }
        /// <summary>
        /// Clears the same fields as Empty, including the versions, but keeps productID and
        /// lLicenseID. It then parses str as an already unscrambled key.
        /// </summary>
        internal void EmptyKeepingVersion(string str)
        {
          wVersionMajor             = 0;
          wVersionMinor             = 0;
          mLicenseTypePrefix        = ELicenseTypePrefix.PrefixPermanentGeneric;
          wFeatures                 = new int[4];
          dtExpirationDate          = DateTime.MinValue;
          iExpirationDuration       = -1;
          iNumLicenses              = 1;
          strEncryptionKey          = string.Empty;
          mMachineID                = string.Empty;
          mLicenseType              = ELicenseType.PermanentGeneric;
          mIsEvaluation             = false;
          mIsValid                  = false;

          // The key type is PermanentGeneric, so ValidateLicense appends no machine ID to the
          // signed data; mMachineID has just been emptied anyway.
          ValidateLicense(str, "", "", ELicenseType.PermanentGeneric);
        }

        #region QLicenseEngineBase
        /// <summary>
        /// Returns false for a null or empty key; otherwise it returns ValidateLicense's result.
        /// Check IsValid() for the final verdict, because ValidateLicense also returns true for
        /// keys it parsed but marked invalid.
        /// </summary>
        public override bool Decode( string encKey,
                                     string strEncryptionKey )
        {
          ELicenseType licType = ELicenseType.PermanentGeneric;
          bool bEvaluation = false;
          char cPrefix;
          string strLicPrefix;
          if ( (encKey==null) || string.IsNullOrEmpty(encKey) )
          {
              return false;
          }
          // The backslash substitution characters are removed from the working copy only.
          // DecodeLicenseTypeAndEvaluation below still reads the first character of the raw
          // encKey.
          string localKey = encKey;

          // Remove the security char.
          localKey = localKey.Replace(SECURITY_CHAR_SUBS_DELIMITER_STR, "");

          m_licenceManager.IS_DEBUG(string.Format("License '{0}'", encKey));

          // Evaluation type
          DecodeLicenseTypeAndEvaluation( encKey, ref licType, ref bEvaluation );

          // Detect prefix.
          cPrefix = localKey[0];
          strLicPrefix = cPrefix.ToString();

          // Reorder key based on the rotation index.
          StringBuilder sb;
          int keySize;
          int i;
          int j;
          string convertedKey = localKey;
          sb = new StringBuilder(localKey);
          m_licenceManager.IS_DEBUG(string.Format("Key converted '{0}'", convertedKey));

          keySize = localKey.Length;
          // The rotation table only swaps positions 1↔16, 3↔18, 5↔20 and 7↔22 and leaves every
          // other position in place, so it is its own inverse. Scattering with it here undoes the
          // gather done in AddToKeyList. Keys shorter than 24 characters are passed through
          // unchanged.
          if (keySize >= 24)
          {
            for( i = 0; i < SIZE_MAX_DATA && i < keySize; i++ )
            {
              j = rotationIndex[i];
              // With a 24-character key, index 24 maps to itself and is out of range, so it is
              // skipped.
              if (j < keySize)
              {
                sb[j] = localKey[i];
              }
            }

            convertedKey = sb.ToString();
          }

          m_licenceManager.IS_DEBUG(string.Format("Key decoded '{0}'", convertedKey));

          // Must be set before validation, because ValidateLicense does not derive the evaluation
          // flag from the key body.
          SetEvaluation(bEvaluation);

          // Validate license
          return ValidateLicense( convertedKey,
                                  strEncryptionKey,
                                  strLicPrefix,
                                  licType );
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Produces numKeys signed keys from the fields loaded by Encode/Init. It returns an empty
        /// list, without calling Encrypt, when the manager has no private key.
        /// </summary>
        internal ArrayList Decrypt(int numKeys)
        {
          string strKey;
          int i;
          ArrayList keyList = new ArrayList();

          if(string.IsNullOrEmpty(m_licenceManager.PrivateKey))
          {
            return keyList;
          }

          strKey = string.Empty;
          for( i = 0; i < numKeys; i++ )
          {
            // Retry until a signed key is produced.
            do
            {
              // AddToKeyList returns an empty string when signing yields nothing, so the pair is
              // repeated. Encrypt's zero substitution letters continue from the previous attempt,
              // so each retry can produce different data characters.
              strKey = Encrypt();
              strKey = AddToKeyList(strKey);
            } while (strKey.Length == 0);

            keyList.Add(strKey);
            strKey = string.Empty;
          }

          return keyList;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Maps the first character of a key to a license type and an evaluation flag. A null or
        /// empty key keeps the permanent generic default, so the result is PermanentGeneric and not
        /// an evaluation.
        /// </summary>
        internal static void DecodeLicenseTypeAndEvaluation(
            string encKey,
            ref ELicenseType licenseType,
            ref bool evaluation)
        {
          // Detect prefix.
          LicenseEngineV5.ELicenseTypePrefix firstChar = LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric;
          try
          {
            // Casting a char to this enum does not check the value, so an unknown character
            // reaches the switch and falls into the default branch.
            if (encKey != null && encKey.Length > 0)
            {
              firstChar = (LicenseEngineV5.ELicenseTypePrefix)encKey[0];
            }
          }
          catch
          {
          }

          switch (firstChar)
          {
            case LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentGeneric:
              licenseType = ELicenseType.PermanentGeneric;
              evaluation = false;
              break;
            case LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentActivation:
              licenseType = ELicenseType.PermanentActivation;
              evaluation = false;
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
            case LicenseEngineV5.ELicenseTypePrefix.PrefixPermanentUserDefined:
              licenseType = ELicenseType.PermanentComputerKey;
              evaluation = false;
              break;
            case LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationUserDefined:
              licenseType = ELicenseType.PermanentComputerKey;
              evaluation = true;
              break;
            // 'E' and any unrecognised first character both give a generic evaluation licence.
            case LicenseEngineV5.ELicenseTypePrefix.PrefixEvaluationGeneric:
            default:
              licenseType = ELicenseType.PermanentGeneric;
              evaluation = true;
              break;
          }
        }
       
        /// <summary>
        /// Stores the seed and loads all key fields through Init, ready for Decrypt. It always
        /// returns true.
        /// </summary>
        internal bool Encode(
            string prefix,
            uint seed,
            int productID,
            int majorVersion,
            int  minorVersion,
            int[] features,
            string strEncryptionKey,
            DateTime date,
            int expirationDuration,
            int NumberOfLicenses,
            ELicenseType licenseType,
            string strMachineID)
        {
          if (seed != 0)
          {
            m_lSeed = seed;
          }
          else
          {
            // A zero seed is replaced by the current tick count truncated to 32 bits.
            m_lSeed = (uint)DateTime.Now.Ticks;
          }

          Init(prefix, productID, majorVersion, minorVersion, features, strEncryptionKey, date, expirationDuration, 
               NumberOfLicenses, licenseType, strMachineID);
          return true;
        }
        /// <summary>
        /// Lays out the unsigned data characters in this order: prefix, key version, flags, product
        /// id, major and minor version, then the optional licence count, duration, four feature
        /// sets and expiration date. Each optional block is written only when its flag bit is set,
        /// and ValidateLicense reads the blocks back in the same order.
        /// </summary>
        private string Encrypt()
        {
          int i;
          StringBuilder sbData = new StringBuilder();

          // Product id
          sbData.Append(BinToHexWithNumParts(ProductID, KEY_FORMAT_SEPARATOR));
          // Calculate the bit mask
          int iBitMask = 0;

          // Versions
          sbData.Append(BinToHexWithNumParts(MajorVersion, KEY_FORMAT_SEPARATOR));
          sbData.Append(BinToHexWithNumParts(MinorVersion, KEY_FORMAT_SEPARATOR));

          // Number of licenses
          int numLicenses = iNumLicenses;
          // A single licence is the default on decoding, so the count block and flag bit 2 appear
          // only for counts above one.
          if (numLicenses>1)
          {
              string tmpStr = BinToHexWithNumParts(numLicenses, KEY_FORMAT_SEPARATOR);
              sbData.Append(BinToHexWithNumParts(tmpStr));
              iBitMask |= 2;
          }

          if (!IsEvaluation && ExpirationDuration > 0)
          {
            int expirationMinutes = ExpirationDuration;
            // Caps the duration at 4095, the largest value that fits the three characters
            // ValidateLicense reads for this block.
            if (expirationMinutes > 4095)       // 2 ^ 12
            {
              expirationMinutes = 4095;
            }
              string tmpStr = BinToHexWithNumParts(expirationMinutes, KEY_FORMAT_SEPARATOR);
              sbData.Append(BinToHexWithNumParts(tmpStr));
              iBitMask |= 4;
          }
          // Features
          for (i = 0; i < 4; i++)
          {
            // If any feature set reported by the manager is non-zero, all four sets are written;
            // if every set is zero, none are.
            if (m_licenceManager.GetFeaturesToEnable(i) != 0)
            {
              iBitMask |= 1;
              break;
            }
          }

          // Bit 1 of the mask is the features bit, and ValidateLicense expects eight characters
          // for it, two per set.
          if ((iBitMask & 1) == 1)
          {
            for (i = 0; i < 4; i++)
            {
                string tmpStr = BinToHexWithNumParts(m_licenceManager.GetFeaturesToEnable(i), KEY_FORMAT_SEPARATOR);
                sbData.Append(BinToHexWithNumParts(tmpStr));
            }
          }

          //Variables for the expiration date
          if (!IsEvaluation &&
              ExpirationDate != DateTime.MinValue &&
              ExpirationDate.Year > 2000 && ExpirationDate.Year < 3000)
          {
            // Only years 2001 to 2999 are encoded, and only for non-evaluation keys. The year is
            // stored as an offset from 2000 and capped at 255 to fit two characters.
            iBitMask |= FLAG_FEATURES_EXPIRATION_DATE_INCLUDED;
            int day = ExpirationDay;
            int month = ExpirationMonth;
            int year = ExpirationYear;
            year -= 2000;
            if (year > 255)
            {
                year = 255;
            }
            sbData.Append(BinToHexWithNumParts(month, KEY_FORMAT_SEPARATOR));
            sbData.Append(BinToHexWithNumParts(BinToHexWithNumParts(day, KEY_FORMAT_SEPARATOR)));
            sbData.Append(BinToHexWithNumParts(BinToHexWithNumParts(year, KEY_FORMAT_SEPARATOR)));
          }

          // The three inserts all go to position 0, so they end up in reverse order: prefix, then
          // key version, then this flag mask, ahead of the product id. ValidateLicense reads the
          // flags at characters 2 and 3.
          sbData.Insert(STARTING_KEY_POSITION, BinToHexWithNumParts(BinToHexWithNumParts(iBitMask, KEY_FORMAT_SEPARATOR)));

          sbData.Insert(STARTING_KEY_POSITION, BinToHexWithNumParts(8, KEY_FORMAT_SEPARATOR));
          sbData.Insert(STARTING_KEY_POSITION, (char)mLicenseTypePrefix);

          return sbData.ToString();
        }
        /// <summary>
        /// Signs the data string and returns the data with the signature appended, with the first
        /// 25 characters permuted by rotationIndex. It returns an empty string when signing yields
        /// nothing. Because the loop reads up to index 24, str plus signature must be at least 25
        /// characters long.
        /// </summary>
        private string AddToKeyList(
          string str)
        {
          int j;
          int maxStr;
          string strRet = string.Empty;
          string machineID = MachineID;

          m_licenceManager.IS_DEBUG("Signing with public key " + m_licenceManager.PublicKey);

          ELicenseType licenseType = LicenseType;
          string keyToConvert = str;

          // For machine-bound types, the upper-cased machine ID is added to the signed text but
          // not to the key itself. ValidateLicense appends the same ID, so the same machine is
          // needed to verify the key.
          if (licenseType != ELicenseType.PermanentGeneric &&
              licenseType != ELicenseType.PermanentActivation &&
              !string.IsNullOrEmpty(machineID))
          {
            machineID = machineID.ToUpperInvariant();
            keyToConvert += machineID;
          }

          // Sign the key data.
          string product = crypto.SignMessage(keyToConvert, m_licenceManager.PrivateKey);

          // An empty signature leaves strRet empty, which tells Decrypt to retry.
          if (!string.IsNullOrEmpty(product))
          {
            str += product;

            maxStr = str.Length;

            // Rotate for all.
            StringBuilder sbRet = new StringBuilder(str.Length);
            // Gathers position j from str[rotationIndex[j]]; for example, output position 1 takes
            // input character 16 and output 16 takes input 1.
            for (j = 0; j < SIZE_MAX_DATA; j++)
            {
              sbRet.Insert(j, str[rotationIndex[j]]);
            }
            // Copy the remaining characters
            for (j = SIZE_MAX_DATA; j < maxStr; j++)
            {
              // Characters past position 24 keep their places.
              sbRet.Insert(j, str[j]);
            }
            strRet = sbRet.ToString();
          }
          m_licenceManager.IS_DEBUG(string.Format("Key generated '{0}'", strRet));
          return strRet;
        }
        /// <summary>
        /// Cuts strKey into nNumParts equal pieces, reads each as hex and writes it as a
        /// zero-padded decimal nSizeOfLongPart digits wide. For example, "1F" with one part and
        /// width 4 gives "0031". When the length is not divisible, leftover trailing characters are
        /// ignored.
        /// </summary>
        private string HexPartsToDecimal(
            string strKey,
            int nNumParts,
            int nSizeOfLongPart)
        {
            string strRet = string.Empty;
            // Every caller passes 1 part, so the whole string is one piece.
            int partSize = strKey.Length / nNumParts;
            int position = 0;

            for (int i = 0; i < nNumParts; i++)
            {
                string part = strKey.Substring(position, partSize);
                if (part.Length != 0)
                {
                    // Convert.ToUInt32 throws on a non-hex character. ValidateLicense's outer
                    // catch turns that into an invalid key.
                    uint value = Convert.ToUInt32(part, 16);
                    strRet += value.ToString("D" + nSizeOfLongPart);
                }
                position += partSize;
            }

            return strRet;
        }
        private void SetEvaluation(bool bVal)
        {
            mIsEvaluation = bVal;
        }
        /// <summary>
        /// Formats the integer with the given .NET numeric format string; every caller here passes
        /// the separator string as that format.
        /// </summary>
        private string BinToHexWithNumParts(
            int nNum,
            string format)
        {
            string strRet = nNum.ToString(format);

            return strRet;
        }
        /// <summary>
        /// Replaces each '0' with the current substitution letter and then advances the letter. The
        /// letter is an instance field that starts at 'G' and carries over between calls and keys,
        /// so identical inputs can give different outputs.
        /// </summary>
        private string BinToHexWithNumParts(
            string hexValue)
        {
            // Substitute zeros with rotating letters
            StringBuilder newHexValue = new StringBuilder();
            for (int i = 0; i < hexValue.Length; i++)
            {
                char ch = hexValue[i];
                if (ch == '0')
                {
                    newHexValue.Append(correctedSecurityCharSubsDelimiter);

                    // Letters run from G to Z, skip I, L and O, and wrap back to G after Z.
                    // Starting at 'G', "10A0" becomes "1GAH".
                    correctedSecurityCharSubsDelimiter++;
                    if (correctedSecurityCharSubsDelimiter > 'Z')
                    {
                        correctedSecurityCharSubsDelimiter = 'G';
                    }
                    else if (correctedSecurityCharSubsDelimiter == 'I' ||
                             correctedSecurityCharSubsDelimiter == 'L' ||
                             correctedSecurityCharSubsDelimiter == 'O')
                    {
                        correctedSecurityCharSubsDelimiter++;
                    }
                }
                else
                {
                    newHexValue.Append(ch);
                }
            }

            return newHexValue.ToString();

        }
        /// <summary>
        /// Reverses the zero substitution: any character at or above 'G' becomes '0', while digits
        /// and 'A'–'F' pass through. So "1GAH" gives back "10A0" whatever the substitution letters
        /// were.
        /// </summary>
        private string HexWithNumPartsToBin(
            string hexValue)
        {
            StringBuilder newHexValue = new StringBuilder();

            for (int i = 0; i < hexValue.Length; i++)
            {
                char ch = hexValue[i];
                // Ordinal comparison, so lowercase letters also count as at or above 'G' and turn
                // into '0'.
                if (ch < 'G')
                {
                    newHexValue.Append(ch);
                }
                else
                {
                    newHexValue.Append('0');
                }
            }

            return newHexValue.ToString();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Marks the key as an evaluation key when an expiration date or a positive duration is
        /// set, then chooses the prefix character from the license type and that flag.
        /// </summary>
        private void AdjustLicenseType()
        {
          // An evaluation flag set earlier is never cleared here; only Init, Empty and
          // EmptyKeepingVersion reset it.
          if ((dtExpirationDate != DateTime.MinValue) ||
            (iExpirationDuration > 0))
          {
            mIsEvaluation = true;
          }

          if (mIsEvaluation)
          {
            // The cases compare the numeric license type with both ELicenseType members and prefix
            // character codes. A value that matches none of them is cast straight to a prefix.
            switch ((int)mLicenseType)
            {
              case (int)ELicenseType.PermanentGeneric: mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric; break;
              case (int)ELicenseType.PermanentActivation:
              case (int)ELicenseTypePrefix.PrefixEvaluationActivation:
              case 'F':
                  mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation; break;
              case (int)ELicenseType.PermanentComputerName: mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName; break;
              case (int)ELicenseTypePrefix.PrefixPermanentUserDefined:
              case (int)ELicenseTypePrefix.PrefixEvaluationUserDefined:
                  mLicenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined; break;
              default:
                  mLicenseTypePrefix = (ELicenseTypePrefix)mLicenseType;
                  break;
            }
          }
          else
          {
            switch ((int)mLicenseType)
            {
              case (int)ELicenseType.PermanentGeneric: mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric; break;
              case (int)ELicenseType.PermanentActivation: mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation; break;
              case (int)ELicenseType.PermanentComputerName: mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName; break;
              case (int)ELicenseTypePrefix.PrefixPermanentUserDefined: mLicenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined; break;
              default:
                  mLicenseTypePrefix = (ELicenseTypePrefix)mLicenseType;
                  break;
            }
          }
        }

        /// <summary>
        /// Returns the next numDigits characters and advances dataPointer. If too few remain, it
        /// returns an empty string and leaves the pointer unchanged; Convert.ToInt32 then throws on
        /// that empty string, and ValidateLicense treats the key as invalid.
        /// </summary>
        private string GetData(
          string key,
          int numDigits,
          ref int dataPointer)
        {
          if (dataPointer + numDigits > key.Length) return string.Empty;
          string substr = key.Substring(dataPointer, numDigits);
          dataPointer += numDigits;
          return substr;
        }
        /// <summary>
        /// Checks the key's length and signature, then parses the fields in the order Encrypt
        /// writes them, storing them in this object and the manager's feature sets. It returns
        /// false on a size, signature or parse failure. Once parsing completes it returns true, and
        /// the outcome of the data checks is left in mIsValid.
        /// </summary>
        private bool ValidateLicense(
            string strKey,
            string strEncryptionKey,
            string strKeyPrefix,
            ELicenseType keyType)
        {
          int keySize;
          string strChecked;
          string decodedKey;
          int pointer;
          long curFeature;

          // mLicenseType is set before any check, so it keeps keyType even when validation fails.
          mIsValid = false;
          mLicenseType = keyType;
          bool retVal = true;

          try
          {
            // Decrypt.
            keySize = strKey.Length;
            if (keySize == 0)
            {
              strChecked = string.Format("Wrong key size=0");
              m_licenceManager.IS_DEBUG(strChecked);

              return false;
            }
            // At least 17 characters are needed: one data character plus the 16-character
            // signature.
            if (keySize < 17)
            {
              strChecked = string.Format("Wrong key size less than 6");
              m_licenceManager.IS_DEBUG(strChecked);

              return false;
            }
            if (string.IsNullOrEmpty(m_licenceManager.PublicKey))
            {
              strChecked = string.Format("Wrong public key empty");
              m_licenceManager.IS_DEBUG(strChecked);
              return false;
            }

            // The flags are characters 2–3, after the one-character prefix and the one-character
            // key version.
            int flags = Convert.ToInt32(
                HexWithNumPartsToBin(strKey.Substring(2, 2)), 16);

            // The fixed part is 10 characters: prefix 1, key version 1, flags 2, product 2, major
            // 2 and minor 2. For flags 0x0F, the total is 10+4+8+3+5 = 30.
            int totalKeySize = 10;
            // Number of licenses
            if ((flags & 2) == 2)
            {
              totalKeySize += 4;
            }
            // Features
            if ((flags & 1) == 1)
            {
              totalKeySize += 8;
            }
            // Expiration duration
            if ((flags & 4) == 4)
            {
                totalKeySize += 3;
            }
            if ((flags & FLAG_FEATURES_EXPIRATION_DATE_INCLUDED) == FLAG_FEATURES_EXPIRATION_DATE_INCLUDED)
            {
              totalKeySize += 5;
            }

            // Only the minimum is checked, so extra characters between the data and the signature
            // do not fail this test.
            if (strKey.Length < totalKeySize)
            {
              strChecked = string.Format("Total key size less than {0}", totalKeySize);
              m_licenceManager.IS_DEBUG(strChecked);

              return false;
            }

            // Compute signed data...
            string decryptString = strKey.Substring(0, totalKeySize);
            // The signature is always the last 16 characters. The signed data is only the first
            // totalKeySize characters.
            string strSignature = strKey.Substring(keySize - 16, 16);

            // Mirrors AddToKeyList: machine-bound types append the upper-cased machine ID to the
            // text that was signed, so a key checked with a different ID fails verification.
            if (mMachineID.Length > 0 && keyType != ELicenseType.PermanentGeneric && keyType != ELicenseType.PermanentActivation)
            {
              mMachineID = mMachineID.ToUpperInvariant();
              decryptString += mMachineID;
            }

            if (strSignature.Length != 16)
            {
              return false;
            }

            m_licenceManager.IS_DEBUG(string.Format("Computed sign data '{0}'", decryptString));
            try
            {
              // Any exception from verification is treated as a bad signature.
              if (!crypto.VerifyMessage(
                  strSignature,
                  decryptString,
                  m_licenceManager.PublicKey))
              {
                m_licenceManager.IS_DEBUG(string.Format("Not validated '{0}'", m_licenceManager.PublicKey));
                return false;
              }
            }
            catch
            {
              return false;
            }
            m_licenceManager.IS_DEBUG(string.Format("Finished sign"));
            
            decodedKey = strKey;
            m_licenceManager.IS_DEBUG(string.Format("Decoding key '{0}'", decodedKey));
            // Parsing restarts at the first character of the unscrambled key, after the signature
            // check.
            pointer = 0;

            // Prefix.
            GetData(decodedKey, 1, ref pointer);

            // Key format version.
            string keyVersion = HexPartsToDecimal(GetData(decodedKey, 1, ref pointer), 1, 4);
            m_licenceManager.IS_DEBUG(string.Format("Key version '{0}'", keyVersion));

            // Flags.
            GetData(decodedKey, 2, ref pointer);

            // Product id.
            productID = Convert.ToInt32(GetData(decodedKey, 2, ref pointer));

            // Versions.
            wVersionMajor = Convert.ToInt32(GetData(decodedKey, 2, ref pointer));
            wVersionMinor = Convert.ToInt32(GetData(decodedKey, 2, ref pointer));

            // Number of licenses
            string licenses = "1";
            // Without the licence-count bit, the count defaults to one.
            if ((flags & 2) == 2)
            {
              string encodedLicenses = HexWithNumPartsToBin(GetData(decodedKey, 4, ref pointer));
              licenses = HexPartsToDecimal(encodedLicenses, 1, 4);
            }
            iNumLicenses = Convert.ToInt32(licenses);

            // Expiration duration
            if ((flags & 4) == 4)
            {
              // The three characters are unsubstituted and then read as hex, so "FFF" gives 4095
              // minutes.
              string duration = HexWithNumPartsToBin(GetData(decodedKey, 3, ref pointer));
              string minutes = HexPartsToDecimal(duration, 1, 3);
              // A duration shorter than three digits marks the key invalid, but parsing continues.
              if (minutes.Length < 3)
              {
                  retVal = false;
              }
              iExpirationDuration = Convert.ToInt32(minutes);
            }

            // Features...
            if ((flags & 1) == 1)
            {
              // Eight characters, two per feature set; each pair is unsubstituted, read as hex and
              // passed to the manager's SetFeature.
              string encryptedFeatures = GetData(decodedKey, 8, ref pointer);
              string[] featureValues = new string[4];
              int index = 0;
              for (int i = 0; i < 4; i++)
              {
                string featureData = HexWithNumPartsToBin(encryptedFeatures.Substring(index, 2));
                index += 2;
                featureValues[i] = HexPartsToDecimal(featureData, 1, 4);
              }

              for (curFeature = 0; curFeature < 4; curFeature++)
              {
                m_licenceManager.SetFeature(curFeature, Convert.ToInt32(featureValues[curFeature]));
              }
            }

            // Expiration...
            if ((flags & FLAG_FEATURES_EXPIRATION_DATE_INCLUDED) == FLAG_FEATURES_EXPIRATION_DATE_INCLUDED)
            {
              // The expiration block is five characters: one hex month, two substituted hex day
              // characters and two substituted hex year characters counted from 2000.
              string strExpiration = GetData(decodedKey, 5, ref pointer);
              if (!string.IsNullOrEmpty(strExpiration))
              {
                  int index = 0;

                  // The month character is not unsubstituted; the encoder writes it with no zero
                  // substitution, so 12 appears as 'C'.
                  string month = HexPartsToDecimal(strExpiration.Substring(index, 1), 1, 1);
                  index += 1;

                  string day = HexPartsToDecimal(HexWithNumPartsToBin(strExpiration.Substring(index, 2)), 1, 2);
                  index += 2;

                  string year = HexPartsToDecimal(HexWithNumPartsToBin(strExpiration.Substring(index, 2)), 1, 2);

                  int d, m, y;
                  d = Convert.ToInt32(day);
                  m = Convert.ToInt32(month);
                  y = Convert.ToInt32(year) + 2000;
                  // Out-of-range day, month or year values are ignored, leaving dtExpirationDate
                  // as it was. A day that is invalid for its month, such as 31 February, makes the
                  // DateTime constructor throw, and the key is rejected.
                  if (!((d < 1) || (d > 31)))
                  {
                      if (!((m < 1) || (m > 12)))
                      {
                          if (!((y < 1999) || (y >= 3000)))
                          {
                              // The date is set to the last second of the day, 23:59:59.
                              dtExpirationDate = new DateTime(y, m, d, 23, 59, 59);
                          }
                      }
                  }
              }
            }
            if (!retVal)
            {
              m_licenceManager.IS_DEBUG(string.Format("License invalid"));
            }
            else
            {
              m_licenceManager.IS_DEBUG(string.Format("License valid"));
            }
            // The field carries the data checks' outcome, even though the method still returns
            // true below.
            mIsValid = retVal;
          }
          catch (System.Exception e)
          {
            // Any parse or conversion exception inside the block ends here, with the key invalid.
            m_licenceManager.IS_DEBUG(string.Format("Wrong key: " + e.Message));
            mIsValid = false;
            return false;
          }
          return true;
        }
        #endregion

        #region Accessors
        public override bool IsValid()
        {
            return mIsValid;
        }
        public override string Prefix()
        {
          return strPrefix;
        }
        public override uint LicenseID()
        {
          return lLicenseID;
        }
        public override int ProductID
        {
          get
          {
            return productID;
          }
        }
        public override int MajorVersion
        {
          get
          {
            return wVersionMajor;
          }

        }
        public override int MinorVersion
        {
          get
          {
            return wVersionMinor;
          }
        }
        /// <summary>
        /// Reads feature sets from the license manager, where ValidateLicense stores them, not from
        /// wFeatures.
        /// </summary>
        public override int Features(int featureSet)
        {
          return m_licenceManager.GetFeatures(featureSet);
        }
        /// <summary>
        /// The three date-part accessors return -1 when no expiration date is set (MinValue).
        /// </summary>
        public override int ExpirationMonth
        {
          get
          {
              if (dtExpirationDate != DateTime.MinValue)
              {
                  return dtExpirationDate.Month;
              }
              else
              {
                  return -1;
              }
          }
        }
        public override int ExpirationYear
        {
          get
          {
              if (dtExpirationDate != DateTime.MinValue)
              {
                  return dtExpirationDate.Year;
              }
              else
              {
                  return -1;
              }
          }
        }
        public override int ExpirationDay
        {
          get
          {
              if (dtExpirationDate != DateTime.MinValue)
              {
                  return dtExpirationDate.Day;
              }
              else
              {
                  return -1;
              }
          }
        }
        public override DateTime ExpirationDate
        {
          get
          {
            return dtExpirationDate;
          }
        }
        public override int ExpirationDuration
        {
          get
          {
            return iExpirationDuration;
          }
        }
        public override int NumberOfLicenses
        {
          get
          {
            return iNumLicenses;
          }
        }
        public override string EncryptionKey
        {
          get
          {
            return strEncryptionKey;
          }
        }
        /// <summary>
        /// Uppercasing is done only at signing and verification, so the stored value keeps the
        /// caller's casing until ValidateLicense upper-cases it.
        /// </summary>
        public override string MachineID
        {
          set
          {
            mMachineID = value;
          }

          get
          {
            return mMachineID;
          }
        }
        public override ELicenseType LicenseType
        {
          get
          {
            return mLicenseType;
          }
        }
        public override bool IsEvaluation
        {
          get
          {
            return mIsEvaluation;
          }
        }
        public LicenseEngineV5.ELicenseTypePrefix LicenseTypePrefix
        {
          get
          {
            return mLicenseTypePrefix;
          }
        }
        /// <summary>
        /// Must be assigned before Decode, Decrypt or any validation, because those methods call
        /// into it without a null check.
        /// </summary>
        public LicenceManager LicenseManager
        {
          get
          {
              return m_licenceManager;
          }
          set
          {
              m_licenceManager = value;
          }
        }
        #endregion
    }
}
