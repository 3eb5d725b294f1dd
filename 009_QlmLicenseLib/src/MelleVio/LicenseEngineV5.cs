/*
 * Builds and reads signed product keys. Each key holds a prefix character for the license type, a
 * version digit, a flag mask and fixed-width fields for product, version, license count, duration,
 * features and expiration. To generate keys, Initialize stores the data through SetLicenseData and
 * GetPrefixType; GenerateKeys then calls EncodeDecodeGroup to lay out the fields and
 * DecryptSegment to sign them with the manager's private key and permute the first 25 characters.
 * To read a key, the public Decode strips dashes, reads the type from the first character and
 * undoes the permutation; the private Decode then verifies the trailing signature with the public
 * key and parses the fields back into the instance. Zero digits in most hex fields are swapped for
 * letters by ShiftCharacters and turned back into zeros by UnShiftCharacters. The LicenseManager
 * property must be set first, because both paths log through it and read keys and feature values
 * from it.
 */
using System;
using System.Collections;
using System.Text;
using EvmeVia;
namespace MelleVio
{
/// <summary>
/// Holds the state of one license. An instance is filled either by SetLicenseData or Initialize
/// before encoding, or by a decode, and the getters then report whichever of these ran last.
/// </summary>
public class LicenseEngineV5 : LicenseEngineBase
    {
        /// <summary>
        /// Each member's value is its character code. Casting a member to char gives the first
        /// character of a key, and casting a key's first character back gives the member.
        /// </summary>
        public enum ELicenseTypePrefix
        {
            PrefixPermanentGeneric = 'G',
            PrefixEvaluationGeneric = 'E',	// encoded as Permanent and eval = true
            PrefixPermanentActivation = 'A',
            PrefixEvaluationActivation = 'B',	// encoded as Permanent and eval = true
            PrefixPermanentComputerName = 'C',
            PrefixEvaluationComputerName = 'D',	// encoded as Permanent and eval = true
            PrefixPermanentUserDefined = 'U',
            PrefixEvaluationUserDefined = 'V'   // encoded as Permanent and eval = true
        };

        ///<summary>
        ///<b>Description:</b><br> Constructor for LicenseEngineV5.</summary>
        public LicenseEngineV5()
        {
        }

        const int KEY_HEADER = 21;
        const int KEY_FOOTER = 26;
        /// <summary>
        /// Width of the product, major, minor and each feature field; it is also the position where
        /// the two mask characters start in a key.
        /// </summary>
        const int SEGMENT_LENGTH = 2;
        const int EXTRA_SEGMENTS = 5;
        const int PACKET_PREFIX = 4;
        const int PACKET_VERSION = 6;
        const int PACKET_PRODUCTID = 4;
        const int PACKET_NUMBER_OF_LICENSES = 4;
        const int PACKET_MAJORVERSIONID = 6;
        /// <summary>
        /// Keys shorter than this are rejected by the private Decode before any parsing.
        /// </summary>
        const int MIN_KEY_LENGTH = 17;
        const int PACKET_LICENSE_DURATION = 4;
        const int PACKET_LICENSE_EXPIRATIONDATE = 4;
        const int PACKET_LICENSE_TYPE = 3;
        const int PACKET_LICENSE_FEATURES = 13;
        const int PACKET_SIGNATURE = 6;
        /// <summary>
        /// Number of trailing characters that the private Decode takes as the signature.
        /// </summary>
        const int PACKET_TRIAL = 16;
        const int PACKET_RESET = 2;
        const int PACKET_FLAGS = 2;
        const string CHAR_SEGMENT = "-";
        const char CHAR_SEGMENT_C = '-';
        const char CHAR_TYPE_PREFIX = 'R';
        const char CHAR_DIRECT_PATH = '\\';
        const string CHAR_DIRECT_PATH_S = @"\";
        const char CHAR_EVALUATION = '1';
        const char CHAR_TAMPERED = '2';
        const char CHAR_EXPIRE = '5';
        const char CHAR_DURATION = '6';
        const char CHAR_NUMBER = '7';
        const char CHAR_US_ISO = 'M';
        const string DATA_EXPIRE = "9";
        const string DATA_DURATION = "8";
        const string DATA_NUMBER = "7";
        const int FLAG_EXTENDED = 8;
        const int FLAG_TRIAL = 16;
        /// <summary>
        /// These bits form the two-character mask at key positions 2–3. Each set bit means its
        /// field is present and adds its width to the signed body: number 4, duration 3, features
        /// 8, date 5.
        /// </summary>
        const int FLAG_FEATURES = 0x00000001;      // Used for extended features
        const int FLAG_NUMBER = 0x00000002;        // Used for number of licenses
        const int FLAG_DURATION = 0x00000004;      // Used for duration
        const int FLAG_DATE = 0x00000008;          // Used for Date
        const int FLAG_RESERVED = 0x10;
        const int FLAG_MACHINEID = 0x20;           // Valid but not used
        const int FLAG_HASUSERKEY = 0x40;          // Valid but not used
        const int FLAG_HASKEYEXPIRATION = 0x80;    // Valid but not used
        /// <summary>
        /// Number of feature sets; each is encoded as two hex characters, so each value must be
        /// 0–255.
        /// </summary>
        const int PACKE_MAX_FEATURE_BITS = 4;
        const int PACKET_START = 0;
        /// <summary>
        /// Width in characters of the hex duration field.
        /// </summary>
        const int PACKET_LICENSE_DURATION_IS = 3;
        const int RADIX_6 = 6;
        /// <summary>
        /// Only this many leading characters of a key are permuted; characters after them keep
        /// their places.
        /// </summary>
        const int SHUFFLE_LENGTH = 25;

        /// <summary>
        /// Each of 0–24 appears once. DecryptSegment gathers with this table (output i takes input
        /// VALUE_SHUFFLE[i]) and the public Decode scatters with it (input i goes to output
        /// VALUE_SHUFFLE[i]), so each undoes the other.
        /// </summary>
        int[] VALUE_SHUFFLE = new int[]
        {
            0,16,2,18,4,20,6,22,8,9,10,11,12,13,14,15,1,17,3,19,5,21,7,23,24
        };

        int[] autoGenFlexLM = new int[]
        {
            5,8,9,11
        };

        /// <summary>
        /// Next letter that ShiftCharacters puts in place of a zero. It persists on the instance,
        /// so encoding the same data twice can give different letters.
        /// </summary>
        int _codeAlpha = 'G';                               // start of alphabet

        /// <summary>
        /// -1 means no product until SetLicenseData or a decode sets one.
        /// </summary>
        int _productId = -1;									// PRODUCT_ID
        /// <summary>
        /// MinValue means no expiration; the Expiration getters then return -1 and
        /// EncodeDecodeGroup writes no date.
        /// </summary>
        DateTime _expiration = DateTime.MinValue;						    // Expiriation
        /// <summary>
        /// Only a positive value counts as a duration; it marks the license as an evaluation and
        /// gets encoded.
        /// </summary>
        int _expirationDuration = -1;
        #region Members

        string _prefix;
        uint _licenseId;
        int _majorVerId;				// Software Version information
        int _minorVerId;
        int[] _feature;
        int _numberOfLic;
        bool _valid;						// Decoding done successfully
        String _encryptionKey;				// Algorithm key
        /// <summary>
        /// Uppercased and added to the signed text for any license type other than PermanentGeneric
        /// and PermanentActivation.
        /// </summary>
        String _machineID;                  // holds UserKey, MachineID or FileID info that will be encoded into the product key
        ELicenseType _licenseType;
        /// <summary>
        /// Set from the expiration or duration by GetPrefixType when encoding, or from the key's
        /// prefix by the public Decode.
        /// </summary>
        bool _bEvaluation = false;
        ELicenseTypePrefix _prefixType;  // storage of prefix type directly
        /// <summary>
        /// Taken from Initialize's argument, or from the clock when that argument is zero.
        /// </summary>
        UInt32 _seed = 0;
        LicenceManager _LicenseManager;
        ObvaRa _obvaRa = new ObvaRa(5);
        #endregion


        //*****************************************************************************
        ///<summary>
        ///<b>Description:</b><br>		Initialize the internal values</summary>
        ///<param name="Prefix">	The prefix designated for this license key</param>
        ///<param name="ProductId">	ProductID and Product name</param>
        ///<param name="MajorVersType">	Version type major</param>
        ///<param name="MinorVersType">	Version type minor</param>
        ///<param name="featureList">An integer array of features</param>
        ///<param name="strEncryptionKey">Encryption key to use</param>
        ///<param name="dateExpires">The date the license can expire</param>
        //*****************************************************************************
        internal void SetLicenseData
        (
            String Prefix,
            int ProductId,
            int MajorVersType,
            int MinorVersType,
            int[] featureList,
            String strEncryptionKey,
            DateTime dateExpires,
            int expirationDuration,
            int numberOfLicenses,
            ELicenseType licenseType,
            String strMachineId
        )
        {
            // Returned by Prefix() and kept apart from the encoded key, whose first character
            // comes from _prefixType.
            _prefix = Prefix;
            _productId = ProductId;
            _majorVerId = MajorVersType;
            _minorVerId = MinorVersType;
            _feature = featureList;
            _encryptionKey = strEncryptionKey;
            _expiration = DateTime.MinValue;
            _expirationDuration = expirationDuration;
            _numberOfLic = numberOfLicenses;
            _licenseType = licenseType;
            _machineID = strMachineId;

            // _bEvaluation is cleared before GetPrefixType runs, so the evaluation state and
            // prefix come only from the expiration, duration and license type given here.
            _licenseId = 0;
            _valid = false;
            _bEvaluation = false;
            _prefixType = ELicenseTypePrefix.PrefixPermanentGeneric;
            // Must be set before GetPrefixType, which reads it.
            _expiration = dateExpires;
            GetPrefixType();
        }
        #region enrode
        //*****************************************************************************
        ///<summary>
        ///<b>Description:</b><br>		Resets the internal values</summary>
        //*****************************************************************************
        internal void Reset()
        {
            // Returns to an empty permanent state; GetPrefixType below finds no expiration or
            // duration and keeps the 'G' prefix.
            _productId = -1;
            _majorVerId = 0;
            _minorVerId = 0;
            _feature = new int[PACKE_MAX_FEATURE_BITS];
            _encryptionKey = String.Empty;
            _expiration = DateTime.MinValue;
            _expirationDuration = -1;
            _numberOfLic = 1;
            _licenseType = ELicenseType.PermanentGeneric;
            _machineID = String.Empty;

            _licenseId = 0;
            _valid = false;
            _bEvaluation = false;
            _prefixType = ELicenseTypePrefix.PrefixPermanentGeneric;
            GetPrefixType();
        }

        internal void ResetWithKey(String userKey)
        {
            // Unlike Reset, this leaves _productId and _licenseId as they are; the decode below
            // overwrites the product only if signature verification succeeds.
            _majorVerId = 0;
            _minorVerId = 0;
            _feature = new int[PACKE_MAX_FEATURE_BITS];
            _machineID = String.Empty;
            _encryptionKey = String.Empty;
            _expiration = DateTime.MinValue;
            _expirationDuration = -1;
            _numberOfLic = 1;
            _licenseType = ELicenseType.PermanentGeneric;

            _valid = false;
            _bEvaluation = false;
            _prefixType = ELicenseTypePrefix.PrefixPermanentGeneric;
            // Goes straight to the private Decode with no dash removal, unshuffling or prefix
            // parsing, so userKey must already be unshuffled. Because MachineID was cleared above,
            // no machine ID joins the verified text.
            Decode(userKey, "", "", ELicenseType.PermanentGeneric);
        }


        //*****************************************************************************
        // Decode Key
        //*****************************************************************************
        public override bool Decode(String encKey, String strEncryptionKey)
        {
            // A null or empty key fails here, before the manager is touched.
            if (string.IsNullOrEmpty(encKey))
            {
                return false;
            }

            // _LicenseManager is dereferenced here and must already be assigned.
            _LicenseManager.AddToMessages2(string.Format("LicenseEngine:5 - Decode: EncryptedKey: {0}", encKey));

            string decoded = encKey;
            // Dashes only separate groups for display; removing them gives the raw key, whose
            // first character is the prefix.
            decoded = decoded.Replace(CHAR_SEGMENT, "");

            ELicenseType licType = ELicenseType.PermanentGeneric;
            bool bEval = false;
            // Reads the type from the first character of the input. An unknown character gives
            // PermanentGeneric with evaluation on.
            ParsePrefix(encKey, ref licType, ref bEval);
            string prefixType = decoded[0].ToString();

            string decodedStr = decoded;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(decoded);


            _LicenseManager.AddToMessages2(string.Format("LicenseEngine:10 - Decoded Key: {0}", decodedStr));

            int len = decoded.Length;
            // Keys shorter than 24 characters are passed on without unshuffling. Characters from
            // index 25 onward are never moved.
            if (len >= 24)
            {
                for (int i = 0; i < SHUFFLE_LENGTH; i++)
                {
                    if (i < decoded.Length)
                    {
                        char c = decoded[i];
                        int dex = VALUE_SHUFFLE[i];
                        if (dex < len)
                        {
                            // Scatter step: the character at i moves to VALUE_SHUFFLE[i], which
                            // reverses the gather in DecryptSegment.
                            sb[dex] = c;
                        }
                    }
                }
                decodedStr = sb.ToString();
            }
            _LicenseManager.AddToMessages2(string.Format("LicenseEngine:15 - Decoded Key2: {0}", decodedStr));
            // The evaluation state comes from the prefix character, not from the key's mask.
            SetEvaluationMode(bEval);
            return Decode(decodedStr, strEncryptionKey, prefixType, licType);
        }


        //*******************************************************************
        // Generates the requested number of signed keys
        //*******************************************************************
        internal ArrayList GenerateKeys(int segmented)
        {
            ArrayList strArray = new ArrayList();

            // Nothing can be signed without a private key, so an empty list is returned.
            if (String.IsNullOrEmpty(_LicenseManager.PrivateKey))
            {
                return strArray;
            }

            int counter = 0;
            String section = string.Empty;

            // segmented is the number of keys to make; zero or less gives an empty list.
            while (counter < segmented)
            {
                String workSeg;
                // Each attempt rebuilds the group, so the letters that replace zeros change. The
                // loop repeats until DecryptSegment returns a non-empty key, which happens only
                // when signing yields a signature.
                do
                {
                    workSeg = EncodeDecodeGroup();
                    section = DecryptSegment(workSeg);
                } while (section.Length == 0);
                strArray.Add(section);
                section = string.Empty;
                counter++;
            }

            return strArray;
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Maps a key's first character to a license type and evaluation flag. Permanent and
        /// evaluation prefixes of the same kind give the same type and differ only in the flag.
        /// </summary>
        internal static void ParsePrefix(String a, ref ELicenseType LicType, ref bool bEvaluation)
        {
            ELicenseTypePrefix prefix = ELicenseTypePrefix.PrefixPermanentGeneric;
            // An empty or null input throws on a[0]; the catch keeps the Generic default.
            try
            {
                prefix = (ELicenseTypePrefix)a[0];
            }
            catch 
            {
                
            }
            switch (prefix)
            {
                case ELicenseTypePrefix.PrefixPermanentGeneric:
                    LicType = ELicenseType.PermanentGeneric;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixPermanentActivation:
                    LicType = ELicenseType.PermanentActivation;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationActivation:
                    LicType = ELicenseType.PermanentActivation;
                    bEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentComputerName:
                    LicType = ELicenseType.PermanentComputerName;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationComputerName:
                    LicType = ELicenseType.PermanentComputerName;
                    bEvaluation = true;
                    break;
                case ELicenseTypePrefix.PrefixPermanentUserDefined:
                    LicType = ELicenseType.PermanentComputerKey;
                    bEvaluation = false;
                    break;
                case ELicenseTypePrefix.PrefixEvaluationUserDefined:
                    LicType = ELicenseType.PermanentComputerKey;
                    bEvaluation = true;
                    break;
                // Covers 'E', which has no case of its own, and any unknown character, so both
                // decode as generic with evaluation on.
                default:
                    LicType = ELicenseType.PermanentGeneric;
                    bEvaluation = true;
                    break;
            }
        }

        // EncodeDecode section is for encoding product keys.  Building a valid product key that 
        // can be encoded / decoded using license manager.  This key is filled with all the 
        // necessary information to decode the extended licensing options
        internal bool Initialize(String encKey, uint iSeed, int intProductId, int iMajorVer, int iMinorVer, int[] intFeature, string strEncryptionKey, DateTime dateExpires, int iDuration, int iNumber, ELicenseType iLicenseType, string strMachineId)
        {
            // A zero seed is replaced by the low 32 bits of the current tick count.
            if (iSeed != 0)
            {
                _seed = iSeed;
            }
            else
            {
                _seed = (UInt32)DateTime.Now.Ticks;
            }

            // encKey is stored as the prefix string and is not parsed as a key.
            SetLicenseData(encKey, intProductId, iMajorVer, iMinorVer, intFeature, strEncryptionKey, dateExpires, iDuration, iNumber, iLicenseType, strMachineId);
            return true;
        }


        // Encodes key based on EncodeDecode information
        string EncodeDecodeGroup()
        {
            StringBuilder sb = new StringBuilder();
            // Mask collects the FLAG bits for the fields that are written; it is inserted at the
            // front last, once every field is known.
            Int32 Mask = 0x00000000;

            // Product, major and minor are two decimal digits each and are not shifted. Values
            // outside 0–99 change the width and misalign every later field, because Decode reads
            // them by fixed position.
            sb.Append(ConvertToString(ProductID, "00"));
            sb.Append(ConvertToString(MajorVersion, "00"));
            sb.Append(ConvertToString(MinorVersion, "00"));
            // A count of one is implied and left out. Larger counts are four hex digits, so
            // 2–65535 fit: 10 gives "000A", which with the letter at G shifts to "GHJA".
            if (_numberOfLic > 1)
            {
                string number = ConvertToString(_numberOfLic, "X4");
                sb.Append(ShiftCharacters(number));
                Mask |= FLAG_NUMBER;
            }
            bool oneOf = IsEvaluation;
            // Duration is written only for evaluation keys, capped at 0xFFF (4095) to fit three
            // hex digits; 30 becomes "01E" with its zero shifted to a letter.
            if (oneOf && (ExpirationDuration > 0))
            {
                int duration = ExpirationDuration;
                if (duration > 0xfff)
                {
                    duration = 0xfff;
                }
                string _duration = ConvertToString(duration,"X3");
                sb.Append(ShiftCharacters(_duration));
                Mask |= FLAG_DURATION;
            }

            // The features flag is set if any of the four sets from the manager is non-zero; then
            // all four sets are written, two hex digits each.
            for (int i = 0; i < PACKE_MAX_FEATURE_BITS; i++)
            {
                if (_LicenseManager.GetFeaturesToEnable(i) != 0)
                    Mask |= FLAG_FEATURES;
            }

            if ((Mask & FLAG_FEATURES) == FLAG_FEATURES)
            {
                for (int i = 0; i < PACKE_MAX_FEATURE_BITS; i++)
                {
                    string feature = ConvertToString(_LicenseManager.GetFeaturesToEnable(i), "X2");
                    sb.Append(ShiftCharacters(feature));
                }
            }
            // Only evaluation keys carry a date, and only for years 2001–2999. The year is stored
            // as its offset from 2000, capped at 255 to fit two hex digits.
            if (oneOf)
            {
                DateTime exData = ExpirationDate;
                if ((exData != DateTime.MinValue) && ((exData.Year > 2000) && (exData.Year < 3000)))
                {
                    Mask |= FLAG_DATE;
                    int nDate = ExpirationDay;
                    int nMonth = ExpirationMonth;
                    int nYear = ExpirationYear;
                    nYear -= 2000;
                    if (nYear > 255)
                    {
                        nYear = 255;
                    }
                    // The month is one hex digit, 1–C, and is never zero, so it is not shifted;
                    // the day and year offset are shifted.
                    sb.Append(ConvertToString(nMonth, "X1"));
                    sb.Append(ShiftCharacters(ConvertToString(nDate, "X2")));
                    sb.Append(ShiftCharacters(ConvertToString(nYear, "X2")));
                }
            }
            // The three inserts at 0 run in reverse, giving prefix, version digit 8, then the
            // shifted mask. With the number and date flags the mask is 0x0A, written "0A", and the
            // body is 10 + 4 + 5 = 19 characters, the same seglen that Decode recomputes.
            sb.Insert(0, ShiftCharacters(ConvertToString(Mask, "X2")));
            sb.Insert(0, ConvertToString(8, "X1"));
            sb.Insert(0, (char)_prefixType);
            return sb.ToString();
        }

        // private function used to sign a product key segment
        string DecryptSegment(string segment)
        {
            // Stays empty when signing gives nothing, and GenerateKeys then retries.
            string HexResult = string.Empty;

            string Mib = MachineID;  // added support for MachineID / User Key

            _LicenseManager.AddToMessages2("LicenseEngine:20- - PuK: " + _LicenseManager.PublicKey);
            ELicenseType licType = LicenseType;
            string segment_data = segment;
            // This must match the condition in the private Decode, or the signed and verified
            // texts differ. The uppercased machine ID is signed with the body but is not placed in
            // the key.
            if ((licType != ELicenseType.PermanentGeneric) &&
            (licType != ELicenseType.PermanentActivation) &&
            (!String.IsNullOrEmpty(Mib)))
            {
                Mib = Mib.ToUpperInvariant();
                segment_data += Mib;  // combine Machine ID if attached licensed to machine distribution key model
            }
            string sig = _obvaRa.SignMessage(segment_data, _LicenseManager.PrivateKey);
            if (!String.IsNullOrEmpty(sig))
            {
                // The signature goes after the body; Decode reads the last PACKET_TRIAL characters
                // of a key as the signature.
                segment += sig;  // add signature
                System.Text.StringBuilder newstr = new System.Text.StringBuilder(segment.Length);

                int len = segment.Length;

                // Gather step: output position i takes input VALUE_SHUFFLE[i], which needs at
                // least 25 characters of body plus signature. Later characters are copied in
                // order.
                for (int i = 0; i < SHUFFLE_LENGTH; i++)
                {
                    newstr.Insert(i, segment[VALUE_SHUFFLE[i]].ToString());
                }
                for (int i = SHUFFLE_LENGTH; i < len; i++)
                {
                    newstr.Insert(i, segment[i].ToString());
                }
                HexResult = newstr.ToString();
            }

            _LicenseManager.AddToMessages2("LicenseEngine:25 - Key: " + HexResult);
            return HexResult;
        }

        // Converts decimal values to hex
        string ToHexFromHex(string strValue, int cnt, int len, int offsetLen)
        {
            // Splits strValue into cnt chunks of offsetLen decimal digits and writes each chunk as
            // hex padded to the chunk width: "12" with offsetLen 2 becomes "0C". strValue must
            // hold cnt × offsetLen characters, or Substring throws.
            int count = 0;
            int offset = 0;
            string strResult = string.Empty;
            while (count < cnt)
            {
                // START GRABBING THE LICENSE STRING AND CONVERT IT TO HEX
                string _ret = strValue.Substring(offset, offsetLen);
                if (_ret.Length != 0)
                {
                    UInt64 iVal = Convert.ToUInt32(_ret);
                    string len_one_byte = string.Format(string.Format("{{0:X{0}}}", _ret.Length), iVal);
                    len_one_byte = len_one_byte.ToUpper();
                    strResult += len_one_byte;
                }
                count++;
                offset += offsetLen;
            }

            return strResult;
        }

        // Converts from Hex format to Decimal returned in a string format
        string ToBase10FromBase16(string strValue, int cnt, int pad)
        {
            // Splits strValue into cnt equal chunks, ignoring any remainder, parses each chunk as
            // hex and writes it in decimal padded to pad digits: ("1F", 1, 4) gives "0031". Empty
            // input gives an empty string.
            string strResult = string.Empty;
            int _len = (strValue.Length / cnt);
            int count = 0;
            int offset = 0;
            while (count < cnt)
            {

                string _ret = strValue.Substring(offset, _len);
                if (_ret.Length != 0)
                {

                    UInt32 Val = Convert.ToUInt32(_ret, 16);
                    string str = string.Format(string.Format("{{0:D{0}}}", pad), Val);
                    strResult += str;
                }
                count++;
                offset += _len;
            }
            return strResult;
        }


        void SetEvaluationMode(bool bMode)
        {
            // The public Decode sets this from the prefix; GetPrefixType is the other path that
            // sets it.
            _bEvaluation = bMode;
        }

        int YearFromString(string strYear)
        {
            // Convert.ToInt32 throws on text that is not a number. A negative value is returned
            // unchanged to mean no expiration. Two-digit years 96–99 become 19xx and the others
            // 20xx: "97" gives 1997 and "05" gives 2005. Four-digit years pass through.
            int iYearStr = Convert.ToInt32(strYear);
            if (iYearStr < 0)
            { // no expiration so return without parsing
                return iYearStr;
            }
            if (strYear.Length == 4)
            { // we are done, year is encoded correctly
                return iYearStr;
            }
            else if (strYear.Length == 2)
            {  // hack the year to the current time
                if ((iYearStr >= 96) && (iYearStr <= 99))
                {
                    iYearStr += 1900;
                }
                else
                {
                    iYearStr += 2000;
                }
            }
            return iYearStr;
        }

        /// <summary>
        /// Converts an int to a string using the given format
        /// </summary>
        string ConvertToString(int a, string b)
        {
 			return a.ToString(b);
        }

        string ShiftCharacters(string a)
        {
            // Each '0' becomes the current _codeAlpha letter, which then advances; other
            // characters pass through. Starting at G, "00" becomes "GH" and the next zero gets J,
            // because I, L and O are skipped. After Z (90) the letter returns to G.
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < a.Length; i++)
            {
                char c = a[i];
                if (c == '0')
                {  // found a zero, so replace it with something else
                    result.Append((char)_codeAlpha);
                    _codeAlpha++;
                    if (_codeAlpha > 90)
                    { // close to the end so reset
                        _codeAlpha = 'G';
                    }
                    else if ((_codeAlpha == 'I') || (_codeAlpha == 'L') || (_codeAlpha == 'O'))
                    {  // do not include 0 representation
                        _codeAlpha++;
                    }

                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        private string UnShiftCharacters(string a)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < a.Length; i++)
            {
                char c = a[i];
                // Any character from G upward stands for a zero. Digits and A–F are below G, so
                // they pass through and the shift can be reversed.
                if (c >= 'G')
                {
                    result.Append('0');
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        // Sets additional functionality based on the Expiration, Duration, and Number setting
        void GetPrefixType()
        {
            // An expiration or a positive duration forces evaluation; nothing in this method
            // clears an earlier true value.
            if (_expiration != DateTime.MinValue)
            {
                _bEvaluation = true;  // if there is an expiration then encode evaluation only
            }
            if (_expirationDuration > 0)
            {
                _bEvaluation = true;  // has a duration so it is an evaluation
            }


            if (_bEvaluation)
            {
                switch (_licenseType)
                {
                    case ELicenseType.PermanentGeneric:
                        _prefixType = ELicenseTypePrefix.PrefixEvaluationGeneric;
                        break;
                    case ELicenseType.PermanentActivation:
                    case ELicenseType.EvaluationActivation:
                    case ELicenseType.EvaluationDigitalSignature:
                        _prefixType = ELicenseTypePrefix.PrefixEvaluationActivation;
                        break;
                    case ELicenseType.PermanentComputerName:
                        _prefixType = ELicenseTypePrefix.PrefixEvaluationComputerName;
                        break;
                    case ELicenseType.PermanentComputerKey:
                    case ELicenseType.EvaluationComputerKey:
                        _prefixType = ELicenseTypePrefix.PrefixEvaluationUserDefined;
                        break;
                    default:
                        // Types with no mapping are cast directly, so the type's numeric value
                        // becomes the prefix character.
                        _prefixType = (ELicenseTypePrefix)_licenseType;
                        break;
                }
            }
            else
            {
                switch (_licenseType)
                {
                    case ELicenseType.PermanentActivation:
                        _prefixType = ELicenseTypePrefix.PrefixPermanentActivation;
                        break;
                    case ELicenseType.PermanentComputerName:
                        _prefixType = ELicenseTypePrefix.PrefixPermanentComputerName;
                        break;
                    case ELicenseType.PermanentComputerKey:
                        _prefixType = ELicenseTypePrefix.PrefixPermanentUserDefined;
                        break;
                    case ELicenseType.PermanentGeneric:
                        _prefixType = ELicenseTypePrefix.PrefixPermanentGeneric;
                        break;
                    default:
                        _prefixType = (ELicenseTypePrefix)_licenseType;
                        break;
                }
            }
        }
        private String Substring(string a, int length, ref int offset)
        {
            // Returns an empty string instead of throwing when the field runs past the end, and
            // leaves offset unchanged. Most callers then fail converting the empty field and land
            // in Decode's catch; the date field is skipped instead.
            if ((offset + length) > a.Length)
            {
                return string.Empty;
            }
            String b = a.Substring(offset, length);
            offset = offset + length;
            return b;
        }

        /// <summary>
        /// Decode private function that is used by Decode and ResetWithKey
        /// </summary>
        /// <param name="encKey">The encoded key</param>
        /// <param name="strEncryptionKey">The encryption key for verification</param>
        /// <param name="prefix">The prefix as a string</param>
        /// <param name="LicType">the license type</param>
        private bool Decode(String encKey, String strEncryptionKey, String prefix, ELicenseType LicType)
        {
            // _valid stays false unless every step succeeds; any exception while parsing goes to
            // the catch below and returns false.
            bool bOk = true;
            _valid = false;
            _licenseType = LicType;
            try
            {

                int keylen = encKey.Length;
                string l;
                if (keylen == 0)
                {
                    l = string.Format("LicenseEngine:30 - key length is zero");
                    this._LicenseManager.AddToMessages2(l);
                    return false;
                }
                if (keylen < MIN_KEY_LENGTH)
                {
                    l = string.Format("LicenseEngine:35 - key length is too small");
                    this._LicenseManager.AddToMessages2(l);
                    return false;
                }

                if (string.IsNullOrEmpty(this._LicenseManager.PublicKey))
                {
                    l = string.Format("LicenseEngine:40 - public key is empty");
                    this._LicenseManager.AddToMessages2(l);
                    return false;
                }

                // The two mask characters at positions 2–3 are unshifted and read as hex. They
                // decide which fields follow and how long the signed body is.
                long packetTypeFlags = Convert.ToInt32(UnShiftCharacters(encKey.Substring(SEGMENT_LENGTH, PACKET_FLAGS)), 16);

                // 10 covers the prefix, version, two mask characters and the product, major and
                // minor pairs. A mask of 0x05 (features and duration) gives 10 + 8 + 3 = 21.
                int seglen = 10;
                if ((packetTypeFlags & FLAG_NUMBER) == FLAG_NUMBER)
                {
                    seglen += 4;
                }
                if ((packetTypeFlags & FLAG_FEATURES) == FLAG_FEATURES)
                {
                    seglen += 8;
                }
                if ((packetTypeFlags & FLAG_DURATION) == FLAG_DURATION)
                {
                    seglen += 3;
                }
                if ((packetTypeFlags & FLAG_DATE) == FLAG_DATE)
                {
                    seglen += 5;
                }
                
                if (encKey.Length < seglen)
                {
                    l = string.Format("LicenseEngine:50 - Key Length is shorted than expected." );
                    this._LicenseManager.AddToMessages2(l);
                    return false;
                }
                string key_data = encKey.Substring(0, seglen);
                
                // The last 16 characters are the signature, whatever seglen is.
                String szSignature = encKey.Substring(keylen - PACKET_TRIAL, PACKET_TRIAL);

                // Same rule as in DecryptSegment. A null _machineID throws here and is caught as a
                // failure.
                if ((_machineID.Length > 0) &&
                    (LicType != ELicenseType.PermanentGeneric) &&
                    (LicType != ELicenseType.PermanentActivation))
                {
                    _machineID = _machineID.ToUpperInvariant();
                    key_data += _machineID;  // combine Machine ID if attached licensed to machine distribution key model
                }

                if (szSignature.Length != PACKET_TRIAL)
                {
                    return false;
                }
                this._LicenseManager.AddToMessages2("LicenseEngine:55 - Verifying signature: " + key_data);
                // An exception from verification counts as a failed check.
                try
                {
                    if (!_obvaRa.VerifyMessage(szSignature, key_data, this._LicenseManager.PublicKey))
                    {
                        this._LicenseManager.AddToMessages2(string.Format("LicenseEngine:60 - Signature verification failed, PublicKey: {0}", this._LicenseManager.PublicKey));
                        return false;
                    }
                }
                catch 
                {
                    return false;
                }
                _LicenseManager.AddToMessages2(string.Format("LicenseEngine:65 - Signature verified"));
                
                encKey.Remove(seglen, PACKET_TRIAL);

                string inData = encKey;
                _LicenseManager.AddToMessages2(string.Format("LicenseEngine:70 - Key to decode: {0}", inData));
                int offset = 0;
                // Parsing starts again at position 0 of the full key; the prefix character is
                // skipped because the caller already set the type.
                Substring(inData, 1, ref offset);

                string version = ToBase10FromBase16(Substring(inData, 1, ref offset), 1, 4);
                _LicenseManager.AddToMessages2(string.Format("LicenseEngine:75 - Version= {0}", version));
                // The mask was read above, so these two characters are skipped.
                Substring(inData, PACKET_FLAGS, ref offset);
                String testPrefix = Substring(inData, SEGMENT_LENGTH, ref offset);
                // Product, major and minor are plain decimal pairs; a letter here throws
                // FormatException and the key fails.
                _productId = Convert.ToInt32(testPrefix);

                String major = Substring(inData, SEGMENT_LENGTH, ref offset);
                _majorVerId = Convert.ToInt32(major);

                String minor = Substring(inData, SEGMENT_LENGTH, ref offset);
                _minorVerId = Convert.ToInt32(minor);

                // With no number flag the count defaults to one, matching the encoder, which
                // leaves it out.
                String numberOfLic = "1";
                if ((packetTypeFlags & FLAG_NUMBER) == FLAG_NUMBER)
                {
                    string dataUnShifted = UnShiftCharacters(Substring(inData, PACKET_NUMBER_OF_LICENSES, ref offset));
                    numberOfLic = ToBase10FromBase16(dataUnShifted, 1, 4);
                }
                _numberOfLic = Convert.ToInt32(numberOfLic);

                if ((packetTypeFlags & FLAG_DURATION) == FLAG_DURATION)
                {
                    string dataUnShifted = UnShiftCharacters(Substring(inData, PACKET_LICENSE_DURATION_IS, ref offset));
                    string strDuration = ToBase10FromBase16(dataUnShifted, 1, PACKET_LICENSE_DURATION_IS);
                    // A duration field cut off by a short key comes back empty; the conversion
                    // below then throws and the key fails.
                    if (strDuration.Length < PACKET_LICENSE_DURATION_IS)
                    {
                        bOk = false;
                    }
                    _expirationDuration = Convert.ToInt32(strDuration);
                }

                // Feature values go to the manager through SetFeature, not into _feature.
                if ((packetTypeFlags & FLAG_FEATURES) == FLAG_FEATURES)   // extended licensing packet, so let's process
                {
                    string strExtendedFlags = Substring(inData, SEGMENT_LENGTH * PACKE_MAX_FEATURE_BITS, ref offset);
                    int ioffset = 0;
                    string value = UnShiftCharacters(strExtendedFlags.Substring(ioffset, SEGMENT_LENGTH));
                    ioffset += SEGMENT_LENGTH;
                    value = ToBase10FromBase16(value, 1, 4);
                    string value1 = UnShiftCharacters(strExtendedFlags.Substring(ioffset, SEGMENT_LENGTH));
                    ioffset += SEGMENT_LENGTH;
                    value1 = ToBase10FromBase16(value1, 1, 4);
                    string value2 = UnShiftCharacters(strExtendedFlags.Substring(ioffset, SEGMENT_LENGTH));
                    ioffset += SEGMENT_LENGTH;
                    value2 = ToBase10FromBase16(value2, 1, 4);
                    string value3 = UnShiftCharacters(strExtendedFlags.Substring(ioffset, SEGMENT_LENGTH));
                    ioffset += SEGMENT_LENGTH;
                    value3 = ToBase10FromBase16(value3, 1, 4);
                    long iPos = 0;
                    int nValue;
                    nValue = Convert.ToInt32(value);
                    _LicenseManager.SetFeature(iPos, nValue);
                    iPos += 1;
                    nValue = Convert.ToInt32(value1);
                    _LicenseManager.SetFeature(iPos, nValue);
                    iPos += 1;
                    nValue = Convert.ToInt32(value2);
                    _LicenseManager.SetFeature(iPos, nValue);
                    iPos += 1;
                    nValue = Convert.ToInt32(value3);
                    _LicenseManager.SetFeature(iPos, nValue);
                    iPos += 1;

                }
                if ((packetTypeFlags & (FLAG_DATE)) == (FLAG_DATE))
                {
                    // Five characters: one unshifted hex month, then the shifted hex day and the
                    // year offset. Month C, day 1F and offset N decode to 12, 31 and 2000 + N.
                    String extPack = Substring(inData, 5, ref offset);
                    if (!String.IsNullOrEmpty(extPack))
                    {
                        int u = 0;
                        int count = 1;
                        string str3 = ToBase10FromBase16(extPack.Substring(u, count), 1, count);
                        u += count;
                        count = 2;
                        string str = UnShiftCharacters(extPack.Substring(u, count));
                        string str2 = ToBase10FromBase16(str, 1, count);
                        u += count;
                        count = 2;
                        string str4 = UnShiftCharacters(extPack.Substring(u, count));
                        string str5 = ToBase10FromBase16(str4, 1, count);
                        int iDay = Convert.ToInt32(str2);
                        int iMonth = Convert.ToInt32(str3);
                        int iYear = Convert.ToInt32(str5);
                        iYear += 2000;
                        // Out-of-range parts leave _expiration unchanged without failing the key.
                        // An impossible day, such as 31 in a 30-day month, makes the DateTime
                        // constructor throw and fails the key. A valid date is set to the last
                        // second of that day.
                        if ( (iDay >= 1 && iDay <= 31) && (iMonth >= 1 && iMonth <= 12) && (iYear >= 1999 && iYear < 3000))
                        {
                            _expiration = new DateTime(iYear, iMonth, iDay, 23, 59, 59);
                        }
                    }
                }

                if (!bOk)
                {
                     _LicenseManager.AddToMessages2(string.Format("LicenseEngine:80 - DecryptKey failed."));
               }
                else
                {
                    _LicenseManager.AddToMessages2(string.Format("LicenseEngine:85 - DecryptKey succeeded."));
                }

                // IsValid reports this value.
                _valid = bOk;
            }
            catch (Exception ex)
            {
                _LicenseManager.AddToMessages2(string.Format("LicenseEngine:90 - DecryptKey failed. " + ex.Message));
                _valid = false;
                return false;
            }
            return true;
        }
        #endregion

        #region Public Functions

        //*******************************************************************
        // Description: returns whether the key was decoded successfully
        //*******************************************************************
        public override bool IsValid()
        {
            // True only after a private Decode whose signature verified and whose fields parsed.
            // SetLicenseData, Reset and ResetWithKey all clear it first.
            return _valid;
        }

        public override string Prefix()
        {
            // Returns the prefix string given to SetLicenseData, not the key's prefix character,
            // which LicenseTypePrefix gives.
            return _prefix;
        }

        public override uint LicenseID()
        {
            // Zeroed by SetLicenseData and Reset and never set by decoding.
            return _licenseId;
        }

        public override int ProductID
        {
            get
            {
                return _productId;
            }
        }

        public override int MajorVersion
        {
            get
            {
                return _majorVerId;
            }
        }

        public override int MinorVersion
        {
            get
            {
                return _minorVerId;
            }
        }

        /// <summary>
        /// Retrieves the feature packet from the decoded license key
        /// </summary>
        public override int Features(int featureSet)
        {
            // Reads from the manager, where Decode stores the feature values.
            return _LicenseManager.GetFeatures(featureSet);
        }

        public override int ExpirationMonth
        {
            get
            {
                // Month, year and day return -1 when there is no expiration; EncodeDecodeGroup
                // reads them only after it has checked the date.
                if (_expiration != DateTime.MinValue)
                {
                    return _expiration.Month;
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
                if (_expiration != DateTime.MinValue)
                {
                    return _expiration.Year;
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
                if (_expiration != DateTime.MinValue)
                {
                    return _expiration.Day;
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
                return _expiration;
            }
        }

        public override int ExpirationDuration
        {
            get
            {
                return _expirationDuration;
            }
        }

        public override int NumberOfLicenses
        {
            get
            {
                return _numberOfLic;
            }

        }

        public override string EncryptionKey
        {
            get
            {
                return _encryptionKey;
            }
        }

        public override string MachineID
        {
            get
            {
                return _machineID;
            }
            // Must be set before decoding a machine-bound key, because Decode appends this value
            // to the text it verifies.
            set
            {
                _machineID = value;
            }
        }

        public override ELicenseType LicenseType
        {
            get
            {
                return _licenseType;
            }
        }

        //****************************************************************
        // Returns the bit value to test if the license is an evalution
        //****************************************************************
        public override bool IsEvaluation
        {
            // EncodeDecodeGroup writes the duration and date only when this is true.
            get
            {
                return _bEvaluation;
            }
        }

        public ELicenseTypePrefix LicenseTypePrefix
        {
            // Set by GetPrefixType; decoding does not change it.
            get
            {
                return _prefixType;
            }
        }

        public LicenceManager LicenseManager
        {
            get
            {
                return _LicenseManager;
            }
            // Must be assigned before Decode or GenerateKeys. Both log through it, and it supplies
            // the keys and the feature values.
            set
            {
                _LicenseManager = value;
            }
        }


        #endregion
    }
}
