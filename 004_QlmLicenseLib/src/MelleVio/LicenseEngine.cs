/*
 * Builds signed license keys and reads them back. CreateLicenseCode packs the type, a flag byte,
 * the product and version fields and optional count, duration, feature and expiry fields,
 * letter-encoding zero digits through EncodeHex. CreateKey signs that text with the manager's
 * private key, appends the signature and reorders the first 25 characters using riskeSeed. Decode
 * undoes the reordering, and DoParse uses the flag byte to find the signed prefix, verifies it
 * with the public key and reads the fields in the same order. LicenseManager must be assigned
 * before any of this, and AssignLicenseType runs after every initialization.
 */
using System;
using EvmeVia;
using System.Text;
using System.Collections;

namespace MelleVio
{

	/// <summary>
	/// Summary description for LicenseEngine.
	/// </summary>
	public class LicenseEngine:MelleVio.LicenseEngineBase
	{

		#region Constants

		/// <summary>
		/// Signing and verifying helper built with CRYPTO_LEVEL; CreateKey signs through it with
		/// the manager's private key and DoParse verifies with the public key.
		/// </summary>
		private ObvaRa iCrypto = new ObvaRa(CRYPTO_LEVEL);
		/// <summary>
		/// Position table for the first 25 key characters, holding each index from 0 to 24 once.
		/// CreateKey writes output[i] = input[riskeSeed[i]] and Decode writes output[riskeSeed[i]]
		/// = input[i], so each step undoes the other.
		/// </summary>
		private int[] riskeSeed = {0, 16, 2, 18, 4, 20, 6, 22, 8, 9, 10, 11, 12, 13, 14, 15, 1, 17, 3, 19, 5, 21, 7, 23, 24};
		private int[] nTextLength = {5, 8, 9, 11};
		/// <summary>
		/// Next letter that EncodeHex substitutes for a '0' digit. It cycles from G to Z, skipping
		/// I, L and O, and persists across calls, so the same value can encode differently each
		/// time.
		/// </summary>
		private int nVal = 'G';
		/// <summary>
		/// Shortest key DoParse accepts, measured after Decode has removed the delimiters.
		/// </summary>
		private const int LICENSEKEY_SMALL_LENGTH = 17;
		private const int LICENSEKEY_MEDIUM_LENGTH = 21;
		private const int LICENSEKEY_LARGE_LENGTH = 26;
		private const int DEFAULT_EXPIRE_DURATION = 3;
		private const int NUM_EXTENDED_FEATURE_KEYS = 4;
		private const int FIRST_FEATURE_SET = 0;
		private const int MIN_PREFIX_LENGTH = 6;
		private const int RISKE_SEED_LENGTH = 25;
		private const char SERVER_LICENSE_KEY_PREFIX = '1';
		private const char FLOATERS_PRODUCT_KEY = '2';
		private const char FLOATERS_ACTIVATION_KEY = '5';
		private const char SUBS_NAMEDUSER_KEY = '6';
		private const char NONAUTHORITATIVE_KEY = '7';
		private const char LEGACY_PRODUCT_KEY = 'M';
		private const string PHASE_MAJOR_VERSION = "9";
		private const string PHASE_MINOR_VERSION = "8";
		private const string LICENSE_SERVER_MAJOR_VERSION = "7";
		private const int FEATURE1_MASK = 0x08;
		private const int FEATURE2_MASK = 0x10;

		/// <summary>
		/// Bits of the flag byte that CreateLicenseCode writes and DoParse reads; each set bit adds
		/// one optional field to the key. Only the low four bits are written or read in this class.
		/// </summary>
		private const int FLAG_FEATURES = 0x01;
		private const int FLAG_NUMLICENSES = 0x02;
		private const int FLAG_EXPDURATION = 0x04;
		private const int FLAG_EXPDATE = 0x08;
		private const int FLAG_EXTFEATURES1 = 0x10;
		private const int FLAG_EXTFEATURES2 = 0x20;
		private const int FLAG_EXTFEATURES3 = 0x40;
		private const int FLAG_EXTFEATURES4 = 0x80;

		const int VERSION_LENGTH = 4;

		const int PRODUCTID_LENGTH = 3;

		const int FLAGS_LENGTH = 2;

		const int EXPDATE_LENGTH = 6;

		const int FEATURE_LENGTH = 4;

		const int NUMLICENSES_LENGTH = 4;

		const int MACHINEID_LENGTH = 6;

		const int FEATURESET_LENGTH = 4;

		const int NUM_FEATURE_SETS = 4;

		const int HEADER_LENGTH = 13;

		const int PREFIX_LENGTH = 6;

		const int EXPMONTH_LENGTH = 2;

		const int EXPDAY_LENGTH = 2;

		/// <summary>
		/// Length of the signature that DoParse takes from the end of the decoded key.
		/// </summary>
		const int SIGNATURE_LENGTH = 16;

		const int CRYPTO_LEVEL = 5;
		
		/// <summary>
		/// Separator that Decode strips from the posted key before anything else is read.
		/// </summary>
		const string MAJOR_DELIM = "-";
		const char MINOR_DELIM = '-';
		const char EXT_INDICATOR = 'R';
		const char ESC_CHAR = '\\';
		const string ESC_STRING = "\\";

        #endregion

		#region Fields

		private string m_strProdPrefix;
		private uint m_LicenseID;
		private int m_nProdID = -1;
		private int m_nMajorVersion;
		private int m_nMinorVersion;
		private int[] m_Features;
		/// <summary>
		/// DateTime.MinValue means no expiry date; the Expiration accessors then return -1 and
		/// CreateLicenseCode writes no date.
		/// </summary>
		private DateTime m_Expires = DateTime.MinValue;
		/// <summary>
		/// -1 means no duration; any value above 0 makes AssignLicenseType treat the license as an
		/// evaluation.
		/// </summary>
		private int m_expirationDuration = -1;
		private int m_NumLicenses;
		private bool m_Licensed;
		private string m_strEncryptionKey;
		private string m_MachineID;
		private ELicenseType m_LicenseType;
		private bool m_isEvaluation;
		/// <summary>
		/// Set by the seeded DoInitialize, taken from the clock when 0 is passed.
		/// </summary>
		private uint seed;
		/// <summary>
		/// Supplies the keys, the feature sets and logging used throughout; it must be assigned
		/// before any encoding or decoding.
		/// </summary>
		private LicenceManager m_LicenseManager;

		#endregion

        #region internal methods
        /// <summary>
        /// Copies the creation parameters into the fields and clears the parse state: license ID,
        /// licensed flag and evaluation flag. AssignLicenseType must run last because it reads the
        /// date and duration set here. Resetting m_isEvaluation beforehand means only this call's
        /// values decide between a trial and a permanent type.
        /// </summary>
        internal void DoInitialize(string prefix, int prod, int majorVer, int minorVer, int[] features, string strEncryptionKey,
			DateTime date, int expirationDuration, int NumberOfLicenses, ELicenseType licenseType, string strMachineID)
		{
			m_strProdPrefix = prefix;
			m_nProdID = prod;
			m_nMajorVersion = majorVer;
			m_nMinorVersion = minorVer;
			m_Features = features;
			m_strEncryptionKey = strEncryptionKey;
			m_Expires = DateTime.MinValue;
			m_expirationDuration = expirationDuration;
			m_NumLicenses = NumberOfLicenses;
			m_LicenseType = licenseType;
			m_MachineID = strMachineID;
			m_LicenseID = 0;
			m_Licensed = false;
			m_isEvaluation = false;
			m_Expires = date;
			AssignLicenseType();
		}

		/// <summary>
		/// Returns the engine to its empty state: one license, four zero feature sets, no expiry or
		/// duration, and the PermanentGeneric type. With no date or duration set, AssignLicenseType
		/// keeps PermanentGeneric.
		/// </summary>
		internal void DoClear()
		{
			m_nMajorVersion = 0;
			m_nMinorVersion = 0;
			m_Features = new int[4];
			m_strEncryptionKey = string.Empty;
			m_Expires = DateTime.MinValue;
			m_expirationDuration = -1;
			m_NumLicenses = 1;
			m_LicenseType = ELicenseType.PermanentGeneric;
			m_MachineID = string.Empty;
			m_nProdID = -1;
			m_LicenseID = 0;
			m_Licensed = false;
			m_isEvaluation = false;
			AssignLicenseType();
		}
		
		/// <summary>
		/// Resets the fields, then parses str directly, without Decode's reordering. The machine ID
		/// is empty at that point, so none is added to the signed prefix. The product ID keeps its
		/// earlier value if DoParse fails before reading it.
		/// </summary>
		internal void DoInitialize(string str)
		{
			m_nMajorVersion = 0;
			m_nMinorVersion = 0;
			m_Features = new int[4];
			m_strEncryptionKey = string.Empty;
			m_Expires = DateTime.MinValue;
			m_expirationDuration = -1;
			m_NumLicenses = 1;
			m_MachineID = string.Empty;
			m_Licensed = false;
			m_LicenseType = ELicenseType.PermanentGeneric;
			m_isEvaluation = false;
			DoParse(str, "","", ELicenseType.PermanentGeneric);
		}
		
		/// <summary>
		/// Turns a posted key into field values. It strips the delimiters, reads the type from the
		/// first character, reorders the characters when the key has at least 24 of them, and hands
		/// the result to DoParse. Null or empty input returns false at once; otherwise the result
		/// is DoParse's.
		/// </summary>
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			if (string.IsNullOrEmpty(encKey))
			{
				return false;
			}

			string key = encKey;
			key = key.Replace(MAJOR_DELIM, "");
			LicenseManager.LogDebugMessage(string.Format("\tLicenseKey posted decoding: [{0}]", encKey));

			ELicenseType LType = ELicenseType.PermanentGeneric;
			bool evaluation = false;
			// evaluation changes only for trial or evaluation types, so it must start as false
			// here.
			DecodeLicenseType(encKey, ref LType, ref evaluation);

			char relType = key[0];
			string strType = relType.ToString();

			string strDecoded = key;
			StringBuilder strCoded = new StringBuilder(key);
			LicenseManager.LogDebugMessage(string.Format("Decoded Relative Key: {0}", strDecoded));
			int length = key.Length;
			// Keys shorter than 24 characters are parsed as posted. For a 24-character key only
			// position 24 is skipped; every other position is still rearranged.
			if (length >= 24)
			{
				for (int i=0; i<RISKE_SEED_LENGTH; i++)
				{
					if (i >= key.Length) continue;
					char sw = key[i];
					int nIndex = riskeSeed[i];
					if (nIndex >= length) continue;
					// The character at reordered position i goes back to position riskeSeed[i].
					strCoded[nIndex] = sw;
				}

				strDecoded = strCoded.ToString();
			}

			LicenseManager.LogDebugMessage(string.Format("Decoded Absolute Key: {0}", strDecoded));
			// Set before parsing, so the evaluation flag follows the key's type even when DoParse
			// fails.
			SetEvaluation(evaluation);
			return DoParse(strDecoded, strEncryptionKey, strType, LType);
		}
		
		/// <summary>
		/// Creates numKeys signed keys from the current fields and returns an empty list when the
		/// manager has no private key. Each round builds a fresh code, which can differ from the
		/// last because EncodeHex advances its letter. A round repeats until CreateKey returns a
		/// non-empty key.
		/// </summary>
		internal System.Collections.ArrayList CreateCloudKeyListForLicense( int numKeys)
		{
			string keyCode;
			ArrayList arrKeys = new ArrayList();

			if (string.IsNullOrEmpty(LicenseManager.PrivateKey))
				return arrKeys;

			int i = 0;
			string genkey = string.Empty;
			while (i < numKeys)
			{
				while (genkey.Length == 0)
				{
					keyCode = CreateLicenseCode();
					genkey = CreateKey(keyCode);
				}
				arrKeys.Add(genkey);
				genkey = string.Empty;
				i += 1;
			}

			return arrKeys;
		}
		#endregion
		
		#region private methods


		/// <summary>
		/// Casts the key's first character to ELicenseType. For an empty key the exception is
		/// swallowed and PermanentGeneric is reported. evaluation is set to true only for the eight
		/// trial or evaluation types and is otherwise left as the caller passed it.
		/// </summary>
		internal static void DecodeLicenseType(string encKey, ref ELicenseType licenseType, ref bool evaluation)
		{
			ELicenseType prodInfo = ELicenseType.PermanentGeneric;

			try
			{
				prodInfo = (ELicenseType)encKey[0];
			}
			catch { }
			licenseType = prodInfo;
			switch (prodInfo)
			{
				case ELicenseType.EvaluationComputerName:
				case ELicenseType.TrialComputerKey:
				case ELicenseType.EvaluationGeneric:
				case ELicenseType.TrialActivation:
				case ELicenseType.TrialCloudActivation:
				case ELicenseType.TrialCloudComputerKey:
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.TrialFloatingComputerKey:
					evaluation = true;
					break;
			}
		}

		/// <summary>
		/// Records the seed, using the current tick count truncated to 32 bits when 0 is passed,
		/// then runs the field initialization; it always returns true.
		/// </summary>
		internal bool DoInitialize(string prefix, uint seed, int productID, int majorVersion, int minorVersion, int[] features,
			string strEncryptionKey, DateTime date, int expirationDuration, int NumberOfLicenses, ELicenseType licenseType, string strMachineID)
		{
				
			if (seed != 0)
				this.seed = seed;
			else
				this.seed = (uint)DateTime.Now.Ticks;
			DoInitialize(prefix, productID, majorVersion, minorVersion, features, strEncryptionKey, date, 
				expirationDuration, NumberOfLicenses, licenseType, strMachineID);

			return true;
		}

		/// <summary>
		/// Builds the unsigned key body. After the product ID and the two versions, optional fields
		/// follow in a fixed order. These are the license count when above 1, the duration when not
		/// an evaluation and above 0, all four feature sets when any is non-zero, and then the
		/// expiry month, day and year. The flag byte, a fixed 8 and the type character are inserted
		/// in front, matching the order DoParse reads.
		/// </summary>
		private string CreateLicenseCode()
		{
			int		flagBits=0;
			StringBuilder strRet = new StringBuilder();

			//Product ID
			strRet.Append(DecodeIntToHex(ProductID, HEX_FORMAT));

			//Major Version
			strRet.Append(DecodeIntToHex(MajorVersion, HEX_FORMAT));

			//Minor Version
			strRet.Append(DecodeIntToHex(MinorVersion, HEX_FORMAT));

			//Sentinel char
			int numLicenses = m_NumLicenses;
			if (numLicenses > 1)
			{
				string sentinel = DecodeIntToHex(numLicenses, HEX_FORMAT);
				strRet.Append(EncodeHex(sentinel));
				flagBits |= FLAG_NUMLICENSES;
			}
			
			//Expiration duration
			bool isEvaluation = IsEvaluation;
			// Clamped to 4095, the largest value that DoParse's three hex digits can hold; for
			// example, 5000 days becomes 4095.
			if (!isEvaluation && ExpirationDuration > 0)
			{
				int usedDays = ExpirationDuration;
				if (usedDays > 4095)
					usedDays = 4095;
				string tmp = DecodeIntToHex(usedDays, HEX_FORMAT);
				strRet.Append(EncodeHex(tmp));
				flagBits	|= FLAG_EXPDURATION;
			}
			// Sets FLAG_FEATURES if any of the four sets has a bit enabled. All four sets are then
			// written, so DoParse can always read a fixed eight characters.
			for (int i=0; i<NUM_EXTENDED_FEATURE_KEYS; i++) 
			{
				if ((LicenseManager.GetFeaturesToEnable(i)) == 0) continue;	// don't bother enabling zero bits
				flagBits |= FLAG_FEATURES;
			}

			if ((flagBits & FLAG_FEATURES) == FLAG_FEATURES)
			{
				for (int k=0; k<NUM_EXTENDED_FEATURE_KEYS; k++) 
				{
					string features = DecodeIntToHex(LicenseManager.GetFeaturesToEnable(k), HEX_FORMAT);
					strRet.Append(EncodeHex(features));
				}
			}

			// The date is written only for non-evaluation licenses whose year lies strictly
			// between 2000 and 3000. The year is stored as an offset from 2000, capped at 255; for
			// example, 2031 is stored as 31.
			if (!isEvaluation)
			{
				DateTime expDate = ExpirationDate;
				if (expDate != DateTime.MinValue && 
					expDate.Year > 2000	&&
					expDate.Year < 3000) 
				{
					flagBits	|= FLAG_EXPDATE;	// bit3 -> 1: expiration date
					int dayInt = ExpirationDay;
					int monthInt = ExpirationMonth;
					int yearInt = ExpirationYear;
					yearInt -= 2000;
					if (yearInt > 255)
						yearInt = 255;

					// The month is written without EncodeHex because DoParse reads it as one hex
					// character and does not restore zeros there.
					strRet.Append(DecodeIntToHex(monthInt, PREFIX_FORMAT));
					strRet.Append(EncodeHex(DecodeIntToHex(dayInt, HEX_FORMAT)));
					strRet.Append(EncodeHex(DecodeIntToHex(yearInt, HEX_FORMAT)));
				}
			}

			// Each insert goes to position 0, so the three inserts in reverse order leave the key
			// starting with type, 8, flags.
			strRet.Insert(0, EncodeHex(DecodeIntToHex(flagBits, HEX_FORMAT)));
			strRet.Insert(0, DecodeIntToHex(8, PREFIX_FORMAT));
			strRet.Insert(0, (char)m_LicenseType);
			return strRet.ToString();
		}

		/// <summary>
		/// Signs the code and reorders the result. For machine-bound types, meaning any type other
		/// than generic or activation, a non-empty machine ID is upper-cased and added to the
		/// signed text but not to the key. DoParse must therefore append the same ID before
		/// verifying. An empty signature gives an empty string, which CreateCloudKeyListForLicense
		/// treats as a reason to retry.
		/// </summary>
		private string CreateKey(string str)
		{
			string strRet= string.Empty;
			StringBuilder strMasterLicense= null;
			string strChecksum = null;
			int			 i;

			string strMachineID = MachineID;
			LicenseManager.LogDebugMessage("License before encoding \tConfigKey= " + LicenseManager.PublicKey);
			ELicenseType licType = LicenseType;
			string strSigned = str;

			if ((licType != ELicenseType.PermanentGeneric) && (licType != ELicenseType.PermanentActivation) && (licType != ELicenseType.SubscriptionActivation) && (licType != ELicenseType.TrialActivation) && (licType != ELicenseType.PermanentFloatingActivation) && (licType != ELicenseType.TrialFloatingActivation) && (licType != ELicenseType.SubscriptionFloatingActivation) && (licType != ELicenseType.PermanentCloudActivation) && (licType != ELicenseType.TrialCloudActivation) && (licType != ELicenseType.SubscriptionCloudActivation) && !string.IsNullOrEmpty(strMachineID))
			{
				strMachineID = strMachineID.ToUpperInvariant();
				strSigned += strMachineID;
			}
		
			//generate Key
			strChecksum = iCrypto.SignMessage(strSigned, LicenseManager.PrivateKey);
		
			if (!string.IsNullOrEmpty(strChecksum))
			{
				// The signature is appended to the code, and the combined text must be at least 25
				// characters long for the table lookup below.
				str += strChecksum;
				strMasterLicense = new StringBuilder(str.Length);
				// Inserting at index i into a builder that holds i characters is an append. So
				// output[i] = str[riskeSeed[i]] for the first 25 characters, and the rest is
				// copied unchanged.
				for (i = 0; i < RISKE_SEED_LENGTH ;i++) 
				{
					strMasterLicense.Insert(i,str[riskeSeed[i]].ToString());
				}
				i = RISKE_SEED_LENGTH;
				while (i < str.Length)
				{
					strMasterLicense.Insert(i,str[i].ToString());
					i++;
				}
			
				strRet = strMasterLicense.ToString();
			}
		
			LicenseManager.LogDebugMessage("License after encoding \tConfigKey= " + strRet );
			
			return strRet;
		}

	
		/// <summary>
		/// Cuts strKey into nNumParts chunks of nSizeOfLongPart characters, starting at the
		/// beginning. Each chunk is parsed as a decimal number and written back right-aligned to
		/// the chunk's width; for example, "0012" becomes "  12". It throws when the key is too
		/// short for every part or a chunk is not a number.
		/// </summary>
		private string DecodeKey(string strKey, int nNumParts, int nSizeOfHexPart, int nSizeOfLongPart)
		{

			int nKeyPos      = 0;
			int nSubstrSize  = nSizeOfLongPart;
			String strKeyPart;
			String strRetVal = string.Empty;
			String strHex    = string.Empty;
			int i = 0;
			while (i < nNumParts){
				strKeyPart = strKey.Substring(nKeyPos, nSubstrSize);
		
				if (strKeyPart.Length != 0) 
				{
					UInt32 nDecKeyPart = Convert.ToUInt32(strKeyPart);
					strHex = String.Format(String.Format("{{0,{0}}}",strKeyPart.Length) , nDecKeyPart);
					strHex = strHex.ToUpper();
					strRetVal +=  strHex;
				}
				i += 1;
				nKeyPos       += nSubstrSize;
			}
	
			return strRetVal;
		}

		/// <summary>
		/// Splits strKey into nNumParts equal parts and parses each as hex. Each value is written
		/// in decimal, right-aligned in nSizeOfLongPart characters; for example, ("1F", 1, 4) gives
		/// "  31", which Convert.ToInt32 accepts despite the leading spaces. An empty key gives an
		/// empty string.
		/// </summary>
		private string DecodeHex(string strKey, int nNumParts, int nSizeOfLongPart)
		{

			int nKeyPos = 0;
			// Integer division, so characters left over after nNumParts equal parts are not read;
			// for example, 5 characters in 2 parts reads 2 and 2.
			int nSubstrSize = strKey.Length / nNumParts;
			String strKeyPart;
			String strRetVal = string.Empty;
			String strDec;
			uint nBigValue;
			for (int i = 0; i < nNumParts; i++)
			{
				strKeyPart = strKey.Substring(nKeyPos, nSubstrSize);

				if (strKeyPart.Length != 0)
				{
					nBigValue = Convert.ToUInt32(strKeyPart, 16);
					strDec = String.Format(String.Format("{{0,{0}}}",nSizeOfLongPart) , nBigValue);
					strRetVal += strDec;
				}
				
				nKeyPos += strKeyPart.Length;
			}
	
			return strRetVal;
		}

		private void SetEvaluation(bool bVal)
		{
			m_isEvaluation=bVal;
		}

		/// <summary>
		/// Expands a year to four digits. A four-digit string is returned unchanged; a two-digit
		/// year below 96 gets 2000 added and 96 to 99 get 1900 added. For example, "05" gives 2005
		/// and "97" gives 1997. Negative values are returned unchanged.
		/// </summary>
		private int DetectCentury(string year)
		{
			int ret = Convert.ToInt32(year);
			if (ret<0) 
				return ret;
			switch (year.Length) 
			{
				case 4 :
					return (ret);
				case 2:
				{
					if (ret < 96)
						ret += 2000;
					else if (ret > 99) 
						ret += 2000;
					else
						ret += 1900;
					return ret;
				}
			}
			return ret;
		}

		/// <summary>
		/// Formats number with the given format string; the formats it is called with come from the
		/// base class.
		/// </summary>
		private string DecodeIntToHex(int number, string format)
		{
			return number.ToString(format);
		}

		/// <summary>
		/// Replaces every '0' with the current nVal letter and advances nVal, wrapping from Z back
		/// to G and skipping I, L and O. With nVal at 'G', "10A0" becomes "1GAH" and nVal ends at
		/// 'J'. DecodeHex(string) reverses this.
		/// </summary>
		private string EncodeHex(string hexValue)
		{
			StringBuilder encoded = new StringBuilder();
			for (int i=0; i<hexValue.Length; i++) 
			{
				if (hexValue[i]=='0')
				{
					encoded.Append((char)nVal);
					nVal++;

					if (nVal>'Z')
						nVal = 'G';	// all the way around
					else if (nVal == 'I' || nVal =='L'|| nVal == 'O')
						nVal++;
				}
				else
				{
					encoded.Append(hexValue[i]);
				}
			}

			return encoded.ToString();
		}
		
		/// <summary>
		/// Reverses EncodeHex: characters below 'G' are kept and every character from 'G' upward
		/// becomes '0'. For example, "1GAH" gives "10A0". Lower-case letters also become '0'
		/// because they sort after 'G'.
		/// </summary>
		private string DecodeHex(string hexValue)
		{
			StringBuilder decoded = new StringBuilder();
			
			for (int i=0; i<hexValue.Length; i++) 
			{
				char l = hexValue[i];
				switch (l) 
				{
					default:
						if (l < 'G')
							decoded.Append(l);
						else
							decoded.Append('0');
						break;
				}
			}
			return decoded.ToString();
		}

		/// <summary>
		/// Marks the license as an evaluation when an expiry date or a positive duration is set,
		/// then maps the type. In evaluation, permanent types become their trial or evaluation
		/// counterparts and the listed trial and subscription types stay. Otherwise, trial and
		/// subscription types become permanent, and types with no case keep their value. It never
		/// clears m_isEvaluation. For example, PermanentComputerKey with a 30-day duration becomes
		/// TrialComputerKey.
		/// </summary>
		private void AssignLicenseType()
		{
			if (m_Expires != DateTime.MinValue)
				m_isEvaluation = true;

			if (m_expirationDuration > 0)
				m_isEvaluation = true;

			if (m_isEvaluation)
			{
				switch (m_LicenseType)
				{
					case ELicenseType.PermanentActivation:
						{ 
							m_LicenseType = ELicenseType.TrialActivation;
						} break;
					case ELicenseType.TrialActivation:
						{ 
							m_LicenseType = ELicenseType.TrialActivation;
						} break;
					case ELicenseType.PermanentComputerName:
						{ 
							m_LicenseType = ELicenseType.EvaluationComputerName;
						} break;
					case ELicenseType.SubscriptionActivation:
						{ 
							m_LicenseType = ELicenseType.SubscriptionActivation;
						} break;
					case ELicenseType.PermanentGeneric:
						{ 
							m_LicenseType = ELicenseType.EvaluationGeneric;
						} break;
					case ELicenseType.SubscriptionComputerKey:
						{ 
							m_LicenseType = ELicenseType.SubscriptionComputerKey;
						} break;
					case ELicenseType.TrialFloatingActivation:
						{ 
							m_LicenseType = ELicenseType.TrialFloatingActivation;
						} break;
					case ELicenseType.SubscriptionFloatingActivation:
						{ 
							m_LicenseType = ELicenseType.SubscriptionFloatingActivation;
						} break;
					case ELicenseType.TrialFloatingComputerKey:
						{ 
							m_LicenseType = ELicenseType.TrialFloatingComputerKey;
						} break;
					case ELicenseType.SubscriptionFloatingComputerKey:
						{ 
							m_LicenseType = ELicenseType.SubscriptionFloatingComputerKey;
						} break;
					case ELicenseType.TrialCloudActivation:
						{ 
							m_LicenseType = ELicenseType.TrialCloudActivation;
						} break;
					case ELicenseType.SubscriptionCloudActivation:
						{ 
							m_LicenseType = ELicenseType.SubscriptionCloudActivation;
						} break;
					case ELicenseType.PermanentComputerKey:
						{ 
							m_LicenseType = ELicenseType.TrialComputerKey;
						} break;
					case ELicenseType.TrialCloudComputerKey:
						{ 
							m_LicenseType = ELicenseType.TrialCloudComputerKey;
						} break;
					case ELicenseType.SubscriptionCloudComputerKey:
						{ 
							m_LicenseType = ELicenseType.SubscriptionCloudComputerKey;
						} break;
				}
			}
			else
			{
				switch (m_LicenseType)
				{
					case ELicenseType.PermanentActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentActivation;
						} break;
					case ELicenseType.PermanentComputerName:
						{ 
							m_LicenseType = ELicenseType.PermanentComputerName;
						} break;
					case ELicenseType.PermanentComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentComputerKey;
						} break;
					case ELicenseType.PermanentGeneric:
						{ 
							m_LicenseType = ELicenseType.PermanentGeneric;
						} break;
					case ELicenseType.PermanentFloatingActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentFloatingActivation;
						} break;
					case ELicenseType.PermanentFloatingComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentFloatingComputerKey;
						} break;
					case ELicenseType.PermanentCloudActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentCloudActivation;
						} break;
					case ELicenseType.PermanentCloudComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentCloudComputerKey;
						} break;
					case ELicenseType.SubscriptionActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentActivation;
						} break;
					case ELicenseType.SubscriptionComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentComputerKey;
						} break;
					case ELicenseType.SubscriptionFloatingActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentFloatingActivation;
						} break;
					case ELicenseType.SubscriptionFloatingComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentFloatingComputerKey;
						} break;
					case ELicenseType.SubscriptionCloudActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentCloudActivation;
						} break;
					case ELicenseType.SubscriptionCloudComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentCloudComputerKey;
						} break;
					case ELicenseType.TrialActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentActivation;
						} break;
					case ELicenseType.TrialCloudActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentCloudActivation;
						} break;
					case ELicenseType.TrialCloudComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentCloudComputerKey;
						} break;
					case ELicenseType.TrialComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentComputerKey;
						} break;
					case ELicenseType.TrialFloatingActivation:
						{ 
							m_LicenseType = ELicenseType.PermanentFloatingActivation;
						} break;
					case ELicenseType.TrialFloatingComputerKey:
						{ 
							m_LicenseType = ELicenseType.PermanentFloatingComputerKey;
						} break;
				}
			}
		}

		/// <summary>
		/// Returns numDigits characters starting at dataPointer and moves the pointer past them.
		/// When too few characters remain, it returns an empty string and leaves the pointer
		/// unchanged.
		/// </summary>
		private string GetSegment(string key, int numDigits, ref int dataPointer)
		{
			if ((dataPointer + numDigits) > key.Length)
			{
				return string.Empty;
			}
			string temp = key.Substring(dataPointer, numDigits);
			dataPointer = (dataPointer + numDigits);
			return temp;
		}

		/// <summary>
		/// Verifies and reads a decoded key. The flag byte at characters 2 and 3 sets the length of
		/// the signed prefix, and the last 16 characters are the signature. A failed check makes
		/// the result false but parsing continues: product, versions and count are still stored,
		/// while duration, features and expiry apply only when the check passed. Any exception
		/// returns false.
		/// </summary>
		private bool DoParse(string strKey, string strEncryptionKey, string strPrefix, ELicenseType licType)
		{
			bool fRetval = true;

			string		strKeyData;
			string strLicType;
			string strPID;
			string strVersionMajor;
			string strVersionMinor;
			string strSentinelData;
			string strExpirationDurationMins;
			string strFeatures;
			string strExpirationDate;
			string strChecksum = null;
			string log;

			int			nCurPos = 0;
			int			encKeyLength;
			long		ulFlags = 0;

			m_Licensed = false;
			m_LicenseType = licType;
			try
			{
				encKeyLength = strKey.Length;

				if (encKeyLength == 0)
				{
					log = string.Format("\tDataError: Entered empty license data strKey");
					LicenseManager.LogDebugMessage(log);
					return false;
				}

				if (encKeyLength < LICENSEKEY_SMALL_LENGTH)
				{
					log = string.Format("\tDataError: Invalid Key length");
					LicenseManager.LogDebugMessage(log);
					return false;
				}

				// Verification needs the manager's public key, so an empty key fails before
				// anything is read.
				if (string.IsNullOrEmpty(LicenseManager.PublicKey))
				{
					log = string.Format("\tDataError: Entered empty license data");
					LicenseManager.LogDebugMessage(log);
					return false;
				}

				// Zeros in the flag byte were letter-encoded, so they are restored before the byte
				// is parsed as hex.
				ulFlags = Convert.ToInt32(DecodeHex(strKey.Substring(2, 2)), 16);

				// The base of 10 covers the header: the type, one character, two flag characters,
				// and two characters each for product, major and minor version. Each flag adds its
				// field width; for example, flags 0x03 give 10 + 4 + 8 = 22.
				int KeyStart = 10;
				if ((ulFlags & FLAG_NUMLICENSES) == FLAG_NUMLICENSES)
				{
					KeyStart = KeyStart + 4;
				}
				if ((ulFlags & FLAG_FEATURES) == FLAG_FEATURES)
				{
					KeyStart = KeyStart + 8;
				}
				if ((ulFlags & FLAG_EXPDURATION) == FLAG_EXPDURATION)
				{
					KeyStart = KeyStart + 3;
				}
				if ((ulFlags & FLAG_EXPDATE) == FLAG_EXPDATE)
				{
					KeyStart = KeyStart + 5;
				}

				if (strKey.Length < KeyStart)
				{
					log = string.Format("\tDataError: Invalid Key lengthafter decoding");
					LicenseManager.LogDebugMessage(log);
					return false; 
				}

				strPrefix = strKey.Substring(0, KeyStart);
				strChecksum = strKey.Substring(encKeyLength - SIGNATURE_LENGTH, SIGNATURE_LENGTH);

				// Mirrors CreateKey's rule for appending the upper-cased machine ID;
				// EvaluationGeneric is also excluded here.
				if ((m_MachineID.Length > 0) && (((((((((((licType != ELicenseType.PermanentGeneric) && (licType != ELicenseType.PermanentActivation)) && (licType != ELicenseType.SubscriptionActivation)) && (licType != ELicenseType.TrialActivation)) && (licType != ELicenseType.PermanentFloatingActivation)) && (licType != ELicenseType.TrialFloatingActivation)) && (licType != ELicenseType.SubscriptionFloatingActivation)) && (licType != ELicenseType.PermanentCloudActivation)) && (licType != ELicenseType.TrialCloudActivation)) && (licType != ELicenseType.SubscriptionCloudActivation)) && (licType != ELicenseType.EvaluationGeneric)))
				{
					this.m_MachineID = this.m_MachineID.ToUpperInvariant();
					strPrefix = strPrefix + this.m_MachineID;
				}

				if (strChecksum.Length != SIGNATURE_LENGTH)
				{
					return false; 
				}

				LicenseManager.LogDebugMessage(string.Format("\t *** Verifying checksum: [{0}]", strPrefix));

				try
				{
					// An exception during verification counts as a failed check instead of ending
					// the parse.
					if (!iCrypto.VerifyMessage(strChecksum, strPrefix, LicenseManager.PublicKey))
					{
						LicenseManager.LogDebugMessage(string.Format("\t *** Checksum verification failed with public key: [{0}]", LicenseManager.PublicKey));
						fRetval = false;
					}
				}
				catch
				{
					fRetval = false;
				}

				log = string.Format("\t *** Checksum verification completed");
				LicenseManager.LogDebugMessage(log);

				strKey.Remove(KeyStart, SIGNATURE_LENGTH);
				strKeyData = strKey;
				LicenseManager.LogDebugMessage(string.Format("\tLicense data: [{0}]", strKeyData));

				// Reads the header in the order CreateLicenseCode wrote it; the type character and
				// the flag byte are stepped over because they were read earlier.
				nCurPos = 0;
				GetSegment(strKeyData, 1, ref nCurPos);
				strLicType = DecodeHex(GetSegment(strKeyData, 1, ref nCurPos), 1, 4);
				LicenseManager.LogDebugMessage(string.Format("\tLicense type data: [{0}]", strLicType));

				GetSegment(strKeyData, 2, ref nCurPos);
				strPID = GetSegment(strKeyData, 2, ref nCurPos);
				m_nProdID = Convert.ToInt32(strPID);
				strVersionMajor = GetSegment(strKeyData, 2, ref nCurPos);
				m_nMajorVersion = Convert.ToInt32(strVersionMajor);
				strVersionMinor = GetSegment(strKeyData, 2, ref nCurPos);
				m_nMinorVersion = Convert.ToInt32(strVersionMinor);

				// Without FLAG_NUMLICENSES the count defaults to 1.
				strSentinelData = "1";
				if ((ulFlags & FLAG_NUMLICENSES) == FLAG_NUMLICENSES)
				{
					// Restores the letter-encoded zeros, then turns the four hex digits into
					// decimal text.
					strSentinelData = DecodeHex(DecodeHex(GetSegment(strKeyData, 4, ref nCurPos)), 1, 4);
				}
				m_NumLicenses = Convert.ToInt32(strSentinelData);

				if ((ulFlags & FLAG_EXPDURATION) == FLAG_EXPDURATION)
				{
					strExpirationDurationMins = DecodeHex(DecodeHex(GetSegment(strKeyData, 3, ref nCurPos)), 1, 3);
					// An empty segment gives an empty string here; Convert.ToInt32 then throws and
					// the outer catch returns false.
					if (strExpirationDurationMins.Length < 3)
					{
						fRetval = false;
					}
					int expirationDuration = Convert.ToInt32(strExpirationDurationMins);
					if (fRetval)
					{
						m_expirationDuration = expirationDuration;
					}
				}

				if ((ulFlags & FLAG_FEATURES) == FLAG_FEATURES)
				{
					// Eight characters, two hex digits per feature set, passed to the manager in
					// set order once the signature has checked.
					strFeatures = GetSegment(strKeyData, 8, ref nCurPos);
					string[] strFeatureSets = new string[NUM_EXTENDED_FEATURE_KEYS];
					for (int k = 0; k < NUM_EXTENDED_FEATURE_KEYS; k++)
					{
						strFeatureSets[k] = DecodeHex(DecodeHex(strFeatures.Substring(k * 2, 2)), 1, 4);
					}
					if (fRetval)
					{
						for (long featureSet = 0; featureSet < NUM_EXTENDED_FEATURE_KEYS; featureSet++)
						{
							LicenseManager.SetFeature(featureSet, Convert.ToInt32(strFeatureSets[featureSet]));
						}
					}
				}

				if ((ulFlags & FLAG_EXPDATE) == FLAG_EXPDATE)
				{
					// Five characters: one hex digit for the month, two for the day and two for
					// the year offset from 2000. The date is stored at 23:59:59 on that day, and
					// only when the signature checked and every part is in range.
					strExpirationDate = GetSegment(strKeyData, 5, ref nCurPos);
					if (!string.IsNullOrEmpty(strExpirationDate))
					{
						int nPos = 0;
						int nLen = 1;
						string strMonth = DecodeHex(strExpirationDate.Substring(nPos, nLen), 1, nLen);
						nPos += nLen;
						nLen = 2;
						string strDay = DecodeHex(DecodeHex(strExpirationDate.Substring(nPos, nLen)), 1, nLen);
						nPos += nLen;
						nLen = 2;
						string strYear = DecodeHex(DecodeHex(strExpirationDate.Substring(nPos, nLen)), 1, nLen);

						int day = Convert.ToInt32(strDay);
						int month = Convert.ToInt32(strMonth);
						int year = Convert.ToInt32(strYear) + 2000;

						if (fRetval && day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
						{
							m_Expires = new DateTime(year, month, day, 23, 59, 59);
						}
					}
				}

				if (!fRetval)
				{
					log = string.Format("\tLicense key is not valid");
					LicenseManager.LogDebugMessage(log);
				}
				else
				{
					log = string.Format("\tLicense key is valid");
					LicenseManager.LogDebugMessage(log);
				}

				m_Licensed = fRetval;
			}
			catch (Exception x)
			{
				log = string.Format("\tDataError: Attempt to decode encKey failed {0}", x.Message);
				LicenseManager.LogDebugMessage(log);
				m_Licensed = false;
				return false;
			}

			return fRetval;
		}

		#endregion

		#region public methods

		/// <summary>
		/// True only after a DoParse whose signature check passed; every initialization resets it.
		/// </summary>
		public override bool IsValid()
		{
			return m_Licensed;
		}
		
		public override string Prefix()
		{
			return m_strProdPrefix;
		}

		public override uint LicenseID()
		{
			return m_LicenseID;
		}

		public override int ProductID
		{
			get{ return m_nProdID;}
		}

		public override int MajorVersion
		{
			get{ return m_nMajorVersion;}
		}

		public override int MinorVersion
		{
			get{ return m_nMinorVersion;}
		}

		/// <summary>
		/// Feature sets are held by the LicenseManager, which DoParse fills and CreateLicenseCode
		/// reads, not by m_Features.
		/// </summary>
		public override int Features(int featureSet)
		{
			return LicenseManager.GetFeatures(featureSet);
		}

		/// <summary>
		/// Month, year and day return -1 when no expiry date is set.
		/// </summary>
		public override int ExpirationMonth
		{   
			get 
			{
				if (m_Expires != DateTime.MinValue)
					return m_Expires.Month;
				else 
					return -1;
			}
		}

		public override int ExpirationYear
		{   
			get 
			{
				if (m_Expires != DateTime.MinValue)
					return m_Expires.Year;
				else 
					return -1;
			}
		}

		public override int ExpirationDay
		{   
			get 
			{
				if (m_Expires != DateTime.MinValue)
					return m_Expires.Day;
				else 
					return -1;
			}
		}

		public override DateTime ExpirationDate
		{ 
			get 
			{
				return m_Expires;
			}
		}

		public override int ExpirationDuration
		{
			get {return m_expirationDuration;}
		}

		public override int NumberOfLicenses
		{
			get {return m_NumLicenses;}
		}

		public override string EncryptionKey
		{
			get {return m_strEncryptionKey;}
		}

		/// <summary>
		/// Callers can set the machine ID before Decode; DoParse upper-cases it in place when it is
		/// added to the signed text.
		/// </summary>
		public override string MachineID
		{
			get{return m_MachineID;}
			set { m_MachineID = value;}
		}

		public override ELicenseType LicenseType
		{
			get{return m_LicenseType;}
		}

		public override bool IsEvaluation
		{
			get{return m_isEvaluation;}
		}

		public LicenceManager LicenseManager
		{
			get { return m_LicenseManager; }
			set { m_LicenseManager = value; }
		}

		#endregion
	}
}
