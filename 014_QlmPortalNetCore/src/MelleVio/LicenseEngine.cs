/*
 * Generates, signs and checks license keys, and holds the license fields read from one. To
 * generate, CreateLicense or ApplyLicenseData stores the fields, and GenerateKeys alternates
 * BuildKeyData, which lays out the key text, with SignKeyData, which appends a cryptoMgr signature
 * and reorders the leading characters through msgConstruct. To check, Decode strips separators,
 * moves each leading character back to the position msgConstruct names, and hands the text to the
 * private Init overload, which verifies the signature, reads the fields back in the same order and
 * sets isValid. Nearly every path logs through licenseManager, so it must be set first. The bKey
 * counter carries over between ConvertHexToStr calls.
 */
using System;
using System.Collections;
using System.Text;

namespace MelleVio
{
	/// <summary>
	/// Summary description for LicenseEngine.
	/// </summary>
	public class LicenseEngine : LicenseEngineBase
	{
		// constants
		private const int NUMBER_OF_TEMP_KEYS			= 21;
		private const int TEMP_KEY_LEN					= 26;
		private const int TEXT_BASE						= 2;
		private const int SMALL_TEXT_LEN				= 5;
		private const int YEARS_TEXT_LEN				= 4;
		private const int PROD_ID_TEXT_LEN				= 6;
		private const int MAJOR_VER_TEXT_LEN			= 4;
		private const int MINOR_VER_TEXT_LEN			= 4;
		private const int ENCRYPTED_TEXT_LEN			= 6;
		private const int NUMBER_OF_LICENSES_TEXT_LEN	= 17;
		private const int FEATURES_ID_TEXT_LEN			= 4;
		private const int EXPIRATION_DUR_TEXT_LEN		= 4;
		private const int LENGTH_TEXT_LEN				= 3;
		private const int FEATURES_BUFFER_LEN			= 13;
		private const int KEY_TEXT_LEN					= 6;
		private const int KEY_MAX_LEN					= 16;
		private const int TWO_DIGIT						= 2;
		private const int ONE_DIGIT						= 2;
		private const string MACHINE_ID_SEPARATOR		= "-";
		private const char MACHINE_ID_SEPARATOR_CHAR	= '-';
		private const char KEY_RESET_CHAR				= 'R';
		private const char BACKSLASH_CHAR				= '\\';
		private const string BACKSLASH_STR				= "\\";
		private const char USE_DOMAIN_NAME				= '1';
		private const char USE_IP_ADDRESS				= '2';
		private const char USE_MAC_ADDRESS				= '5';
		private const char USE_CUSTOM_KEY				= '6';
		private const char USE_MACHINE_NAME				= '7';
		private const char EVALUATION_TEXT				= 'M';
		private const string EXPIRATION_INDEX			= "9";
		private const string FEATURES_INDEX				= "8";
		private const string PRODUCT_VERSION_INDEX		= "7";
		private const int FEATURE_COUNT					= 8;
		private const int FEATURE_GROUP_LEN				= 16;
		private const int P_EXPIRATION_FLAG				= 0x1;
		private const int P_FEATURE_SET_FLAG			= 0x2;
		private const int P_VERSION_SET_FLAG			= 0x4;
		private const int P_EXPIRATION_DATE_FLAG		= 0x8;
		private const int P_EVALUATION_FLAG				= 0x10;
		private const int P_LICENSEE_FLAG				= 0x20;
		private const int P_MACHINE_ID_FLAG				= 0x40;
		private const int P_USE_MAC_ADDRESS				= 0x80;
		private const int P_USE_CUSTOM_KEY				= 0x4;
		private const int ENCRYPTION_MULTIPLIER			= 0x0;
		private const int MIN_SECURAGRAFESTR_LEN		= 3;
		private const int MIN_SECURAGRAFESTR_LEN_NEW	= 6;
		private const int MIN_SECURAGRAFESTR_LEN_OLD	= 25;

		/// <summary>
		/// Must be set through LicenseManager before use; supplies the public and private keys, the
		/// feature values and the log.
		/// </summary>
		private LicenceManager	licenseManager;
		// Private members
		private	EvmeVia.ObvaRa	cryptoMgr;
		private int[]			randomNumbers;
		/// <summary>
		/// Position table for the leading characters: SignKeyData reads source positions from it,
		/// and Decode writes characters back to those positions.
		/// </summary>
		private int[]			msgConstruct;
		/// <summary>
		/// Character code that ConvertHexToStr substitutes for each marker character; it keeps
		/// advancing across calls, so successive markers get successive characters.
		/// </summary>
		private int				bKey;
		private string			productPrefix;
		private uint			licenseID;
		private int				productId;
		private int				majorVersion;
		private int				minorVersion;
		private int[]			features;
		private DateTime		expirationDate;
		private int				expirationPeriod;
		private int				numberOfLicenses;
		private string			strEncryptionKey;
		private bool			isValid;
		private string			strMachineID;
		/// <summary>
		/// Set from the caller or the key, then possibly remapped by the parameterless Init
		/// according to the evaluation flag.
		/// </summary>
		private ELicenseType	license_type;
		private bool			evaluation;
		/// <summary>
		/// Set by CreateLicense, from the argument or from the clock when the argument is zero.
		/// </summary>
		private uint			seed; 
		
		/// <summary>
		/// Stores the supplied license data, clears validity and the evaluation flag, then lets the
		/// parameterless Init recompute evaluation from the date and duration and remap the type.
		/// </summary>
		internal void ApplyLicenseData(	string prefix, 
								int prod, 
								int majorVer, 
								int minorVer, 
								int[] features, 
								string strEncryptionKey, 
								DateTime date, 
								int expirationDuration, 
								int NumberOfLicenses,
								ELicenseType a,
								string strMachineID		)
		{
			
			this.productPrefix			= prefix;
			// The license ID is always zero here; LicenseID() returns this value.
			this.licenseID				= 0;
			this.productId				= prod;
			this.majorVersion			= majorVer;
			this.minorVersion			= minorVer;
			this.expirationPeriod		= expirationDuration;
			this.features				= features;
			this.expirationDate			= DateTime.MinValue;	
			this.strEncryptionKey		= strEncryptionKey;
			this.expirationDate			= date;
			this.license_type			= a;
			this.strMachineID			= strMachineID;
			this.numberOfLicenses		= NumberOfLicenses;
			this.isValid				= false;
			this.evaluation				= false;
			this.Init();
		}

		/// <summary>
		/// Restores the defaults a blank license has: no product (-1), no expiration period (-1), a
		/// single license, an empty machine ID and a fresh features array.
		/// </summary>
		internal void ResetState()
		{
			this.productId				= -1;
			this.majorVersion			= 0;
			this.minorVersion			= 0;
			this.expirationPeriod		= -1;
			this.numberOfLicenses		= 1;
			this.features				= new int[BlobArrayReader.GetInt32(8)];
			this.expirationDate			= DateTime.MinValue;	
			this.strEncryptionKey		= string.Empty;
			this.licenseID				= 0;
			this.license_type			= (ELicenseType)BlobArrayReader.GetInt32(45);
			this.strMachineID			= string.Empty;
			this.evaluation				= false;
			this.isValid				= false;
			// With no date and no period, Init leaves evaluation false and applies only the
			// non-evaluation type mapping.
			this.Init();
		}
		
		// Config the class
		internal void LoadFromText(string str)
		{
		
			this.productId				= -1;
			this.majorVersion			= 0;
			this.minorVersion			= 0;
			this.expirationPeriod		= -1;
			this.numberOfLicenses		= 1;
			this.features				= new int[BlobArrayReader.GetInt32(8)];
			this.expirationDate			= DateTime.MinValue;	
			this.strEncryptionKey		= string.Empty;
			this.licenseID				= 0;
			this.license_type			= (ELicenseType)BlobArrayReader.GetInt32(45);
			this.strMachineID			= string.Empty;
			this.evaluation				= false;
			this.isValid				= false;
			// Passes the text straight to the parser, skipping Decode's separator removal and
			// reordering, so str must already be in decoded order. Fields the parser reached
			// before a failure keep their parsed values.
			this.Init(str, string.Empty, string.Empty, (ELicenseType)BlobArrayReader.GetInt32(45));
		}
		//----------------------------------------------------------
		//	decode key
		//----------------------------------------------------------
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			// A null or empty key returns false before any state changes.
			if (string.IsNullOrEmpty(encKey))
				return false;
			
			string sKey		= encKey;
			string sTemp;
			int		len;
			
			string symmKey = string.Empty;
			ELicenseType licenseType = (ELicenseType)BlobArrayReader.GetInt32(45);
			bool evaluation = false;

			// Separators are removed for the reordering step, but ParseKey below still receives
			// the original text; both start with the type character unless the key begins with a
			// separator.
			sKey = sKey.Replace(MACHINE_ID_SEPARATOR, "");
			this.licenseManager.WriteLog(string.Format("Decoded key {0}", encKey));
			
			ParseKey(encKey, ref licenseType, ref evaluation);

			// The first character of the stripped key goes to Init as its prefix argument.
			char tVal = sKey[0];
			symmKey = tVal.ToString();

			sTemp = sKey;
			System.Text.StringBuilder sb = new System.Text.StringBuilder(sKey);
			this.licenseManager.WriteLog(string.Format("Symmetric key {0}", sTemp));

			len = sKey.Length;
			// Keys shorter than the threshold skip the reordering and are parsed as they are.
			if (len >= BlobArrayReader.GetInt32(146))
			{
				for (int i = 0; i < BlobArrayReader.GetInt32(25); i++)
				{
					// decode keys
					if (i < sKey.Length)
					{
						char c	= sKey[i];
						int	 j	= this.msgConstruct[i];
						// The position guard keeps the StringBuilder write inside the key when a
						// table position lies past its end.
						if (j < len)
						{
							sb[j] = c;
						}
					}
				}
				sTemp		= sb.ToString();
			}
			this.licenseManager.WriteLog(string.Format("Reshuffle symmetric key {0}", sTemp));
			// The evaluation flag comes from the key's type character and is stored before
			// parsing; the parsing Init does not recompute it.
			this.SetEvaluation(evaluation);
			return Init(sTemp, strEncryptionKey, symmKey, licenseType);
		}

		// signed keys built from the current license data
		internal ArrayList	GenerateKeys(int numKeys)
		{
			// Returns an empty list when no private key is set or numKeys is zero or negative.
			string	strSeed		= string.Empty;
			string	strKey		= string.Empty;
			ArrayList	stringAList = new ArrayList();
			
			// a private key is required for signing
			if (string.IsNullOrEmpty(this.licenseManager.PrivateKey))
				return stringAList;

			for(int i = 0; i < numKeys ; i++)
			{
				// Rebuilds and re-signs until SignKeyData returns a non-empty key. Each rebuild
				// can advance bKey, so a retry may produce different text.
				while (strKey.Length == 0)
				{
					// find a valid key
					strSeed		= BuildKeyData();
					strKey		= SignKeyData(strSeed);
				}
					
				// add the key to the list
				stringAList.Add(strKey);
				strKey		= string.Empty;
			}
			return stringAList;
		}

        /// <summary>
        /// Decodes the license type and the evaluation flag.
        /// </summary>
        /// <param name="encKey">The encoded key.</param>
        internal static void ParseKey(string encKey, ref ELicenseType a, ref bool evaluation)
		{
			// The type is the character code of the key's first character. On null or empty input
			// the indexer throws, the empty catch swallows it, and the default type stays.
			ELicenseType licenseType = (ELicenseType)BlobArrayReader.GetInt32(45);
			try
			{
				licenseType = (ELicenseType) encKey[0];
			}
			catch
			{
			}
			a = licenseType;

			int type = (int)a;
			// Only the listed type values turn the flag on. Evaluation is never set false here, so
			// the caller's starting value stands for every other type.
			if (type == BlobArrayReader.GetInt32(134) ||
				type == BlobArrayReader.GetInt32(1180) ||
				type == BlobArrayReader.GetInt32(253) ||
				type == BlobArrayReader.GetInt32(46) ||
				type == BlobArrayReader.GetInt32(198) ||
				type == BlobArrayReader.GetInt32(1181) ||
				type == BlobArrayReader.GetInt32(1142) ||
				type == BlobArrayReader.GetInt32(175))
			{
				evaluation = true;
			}
		}

		// Init from a key
		internal bool CreateLicense(	string prefix,
								uint seed, 
								int productID, 
								int majorVersion, 
								int minorVersion, 
								int[] features, 
								string strEncryptionKey, 
								DateTime date, 
								int expirationDuration, 
								int NumberOfLicenses,
								ELicenseType a,
								string strMachineID 
								)
		{
			// seed not supplied
			if (seed == 0)
				this.seed = (uint) DateTime.Now.Ticks;
			else
				this.seed = seed;

			this.ApplyLicenseData(	prefix,
								productID,
								 majorVersion,
								 minorVersion,
								 features, 
								 strEncryptionKey,
								 date,
								 expirationDuration,
								 NumberOfLicenses,
								 a,
								 strMachineID);
			// Always reports success; validity is only decided when a key is parsed.
			return true;
		}

		// builds the unsigned key data
		private string BuildKeyData()
		{
			// Builds the layout the parsing Init reads back: type character, a fixed field, flags,
			// product ID, major and minor version, and then the optional license count, duration,
			// features and expiration date in that order.
			int i;
			System.Text.StringBuilder chTemp = new System.Text.StringBuilder();
			// start constructing the key
			int fflags = 0;

			// The product ID and both version numbers always appear, each formatted with the same
			// format string, so their widths are fixed.
			chTemp.Append(FormatNumber(ProductID, ResourceStrings.GetString(358704)));
			chTemp.Append(FormatNumber(MajorVersion, ResourceStrings.GetString(358704)));
			chTemp.Append(FormatNumber(MinorVersion, ResourceStrings.GetString(358704)));

			int licenses = this.numberOfLicenses;
			// The license count is written only when it is above one, with its flag bit set.
			// Without that bit, the parser uses its default count.
			if (licenses > 1)
			{
				string strLicenses = FormatNumber(licenses, ResourceStrings.GetString(344786));
				chTemp.Append(ConvertHexToStr(strLicenses));
				fflags |= BlobArrayReader.GetInt32(4);
			}

			bool isEvaluation = this.IsEvaluation;
			// A duration is written only for evaluation licenses with a positive duration, and it
			// is clamped to a maximum before formatting.
			if (isEvaluation && this.ExpirationDuration > 0)
			{
				int len = this.ExpirationDuration;
				if (len > BlobArrayReader.GetInt32(262))
				{
					len = BlobArrayReader.GetInt32(262);
				}
				string strDuration = FormatNumber(len, ResourceStrings.GetString(359213));
				chTemp.Append(ConvertHexToStr(strDuration));
				fflags |= BlobArrayReader.GetInt32(8);
			}
				
			// set features flag
			for (i = 0; i < BlobArrayReader.GetInt32(8); i++)
			{
				if (this.licenseManager.GetFeaturesToEnable(i) != 0)
				{
					fflags	|= 1;
				}
			}

			// process the features
			if ((fflags & 1) == 1)
			{
				// Once that bit is set, every slot is written, including zero slots, so the
				// feature block keeps a constant length.
				for (i = 0; i < BlobArrayReader.GetInt32(8); i++)
				{
					string strFeatures = FormatNumber(this.licenseManager.GetFeaturesToEnable(i), ResourceStrings.GetString(355465));
					chTemp.Append(ConvertHexToStr(strFeatures));
				}
			}

			// calculate expiration string
			if (isEvaluation)
			{
				DateTime expDate = this.ExpirationDate;

				// The date is encoded only inside a year window. The year is stored as an offset
				// from the window's lower bound and clamped to a maximum.
				if (expDate != DateTime.MinValue  &&
					expDate.Year > BlobArrayReader.GetInt32(762)  &&
					expDate.Year < BlobArrayReader.GetInt32(790)
					)
				{
					fflags	|= BlobArrayReader.GetInt32(26);
					int day = this.ExpirationDay;
					int month = this.ExpirationMonth;
					int year = this.ExpirationYear;
					year -= BlobArrayReader.GetInt32(762);
					if (year > BlobArrayReader.GetInt32(63))
						year = BlobArrayReader.GetInt32(63);

					// The month is formatted without marker substitution; the parser likewise
					// reads it without ConvertStrToHex. The day and year do go through
					// substitution.
					chTemp.Append(FormatNumber(month, ResourceStrings.GetString(430499)));
					chTemp.Append(ConvertHexToStr(FormatNumber(day, ResourceStrings.GetString(355465))));
					chTemp.Append(ConvertHexToStr(FormatNumber(year, ResourceStrings.GetString(355465))));
				}
			}

			// The flags are inserted at the front only after every optional section has set its
			// bits. The fixed field and then the type character are inserted in front of them, so
			// the type ends up at position 0.
			chTemp.Insert(0, ConvertHexToStr(FormatNumber(fflags, ResourceStrings.GetString(355465))));
			chTemp.Insert(0, FormatNumber(BlobArrayReader.GetInt32(26), ResourceStrings.GetString(430499)));

			// add license type
			chTemp.Insert(0, (char) this.license_type);
			return chTemp.ToString();
		}

		// signs the key data and reshuffles the signed key
		private string SignKeyData(string str)
		{
			string result = string.Empty;
			// The machine ID is signed with the data but not placed in the key, so the verifier
			// must supply the same ID for the signature to match.
			string strMachineId = MachineID;
			this.licenseManager.WriteLog(ResourceStrings.GetString(431243) + this.licenseManager.PublicKey);
			int type = (int)LicenseType;
			string strData = str;

			// The machine ID is added only for types outside this list and only when it is
			// non-empty, uppercased so case does not change the signature.
			if (type != BlobArrayReader.GetInt32(45) &&
				type != BlobArrayReader.GetInt32(35) &&
				type != BlobArrayReader.GetInt32(43) &&
				type != BlobArrayReader.GetInt32(46) &&
				type != BlobArrayReader.GetInt32(438) &&
				type != BlobArrayReader.GetInt32(1142) &&
				type != BlobArrayReader.GetInt32(135) &&
				type != BlobArrayReader.GetInt32(409) &&
				type != BlobArrayReader.GetInt32(198) &&
				type != BlobArrayReader.GetInt32(133) &&
				!string.IsNullOrEmpty(strMachineId))
			{
				strMachineId = strMachineId.ToUpperInvariant();
				strData += strMachineId;
			}

			string signature = this.cryptoMgr.SignMessage(strData, this.licenseManager.PrivateKey);
			// An empty signature makes the method return an empty string, which GenerateKeys
			// treats as a failed attempt and retries.
			if (!string.IsNullOrEmpty(signature))
			{
				str += signature;
				System.Text.StringBuilder sb = new System.Text.StringBuilder(str.Length);
				int len = str.Length;
				int i;

				// The leading characters are taken from the positions msgConstruct lists, and
				// every later character is copied to its own position; Decode undoes this when the
				// table maps positions one to one.
				for (i = 0; i < BlobArrayReader.GetInt32(25); i++)
					sb.Insert(i, str[this.msgConstruct[i]].ToString());

				for (i = BlobArrayReader.GetInt32(25); i < len; i++)
					sb.Insert(i, str[i].ToString());

				result = sb.ToString();
			}

			this.licenseManager.WriteLog(ResourceStrings.GetString(431129) + result);
			return result;
		}

		// converts hexadecimal parts into decimal text
		private string HexToDecimal(string strKey, int nNumParts, int nSizeOfLongPart)
		{
			// Integer division splits strKey into nNumParts equal parts and drops any remainder;
			// nNumParts must not be zero. Every caller here passes 1, so the whole string is one
			// part.
			string result = string.Empty;
			int partLen = strKey.Length / nNumParts;
			int partIndex = 0;
			int position = 0;

			while (partIndex < nNumParts)
			{
				string part = strKey.Substring(position, partLen);
				// An empty input yields an empty result, which the parser's later Convert.ToInt32
				// rejects; its catch then returns false.
				if (part.Length != 0)
				{
					// Each part is parsed in the base read from BlobArrayReader and written back
					// in decimal, padded by a format built from nSizeOfLongPart.
					uint value = Convert.ToUInt32(part, BlobArrayReader.GetInt32(705));
					result += string.Format(string.Format(ResourceStrings.GetString(429479), nSizeOfLongPart), value);
				}
				partIndex++;
				position += partLen;
			}
			return result;
		}

		// set evaluation flag
		private void SetEvaluation(bool bVal)
		{
			evaluation = bVal;
		}

		// number formatting
		private string FormatNumber(int number, string format)
		{
			// Uses .NET numeric format strings; the format also fixes each field's width in the
			// key.
			return number.ToString(format);
		}
		
		// replaces marker characters with rotating key characters
		private string ConvertHexToStr(string hexValue)
		{
			System.Text.StringBuilder retval = new System.Text.StringBuilder();
			for(int i=0; i<hexValue.Length; i++)
			{
				char c = hexValue[i];
				// Only the marker character is replaced; every other character is copied
				// unchanged.
				if(c == BlobArrayReader.GetInt32(165))
				{
					retval.Append((char) bKey);
					bKey += 1;
					// Past the upper bound, bKey wraps to the same value ConvertStrToHex uses as
					// its threshold, and three values are skipped, so every substituted character
					// maps back to the marker.
					if(bKey > BlobArrayReader.GetInt32(13))
					{
						bKey = BlobArrayReader.GetInt32(45);
					}
					else if(bKey == BlobArrayReader.GetInt32(634) || bKey == BlobArrayReader.GetInt32(1142) || bKey == BlobArrayReader.GetInt32(173))
					{
						bKey +=1;
					}
				}
				else
					retval.Append(c);
			}
			return retval.ToString();
		}
		
		// replaces characters at or above the threshold with the marker character
		private string ConvertStrToHex(string hexValue)
		{
			System.Text.StringBuilder retval = new System.Text.StringBuilder();
			for(int i=0; i<hexValue.Length; i++)
			{
				char c = hexValue[i];
				// Characters below the threshold are kept. Any character at or above it, whatever
				// bKey produced, becomes the marker again, so decoding does not depend on bKey's
				// state.
				if(c < BlobArrayReader.GetInt32(45))
					retval.Append(c);
				else
					retval.Append((char) BlobArrayReader.GetInt32(165));
			}
			return retval.ToString();
		}

		// marks expiring licenses as evaluation and maps the license type
		private void Init(){
			// A set expiration date or a positive period turns evaluation on; this method never
			// turns it off.
			if(this.expirationDate != DateTime.MinValue)
				evaluation = true;
			if (expirationPeriod > 0)
				evaluation = true;

			int type = (int)license_type;
			if (evaluation)
			{
				// The type is remapped by its offset from a base value. Evaluation licenses use
				// this table and return early, so the non-evaluation table below never applies to
				// them. Offsets not listed keep their type.
				switch(type - BlobArrayReader.GetInt32(35)){
					case 0:
					case 1:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(46);		break;
					case 2:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(134);		break;
					case 5:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(43);		break;
					case 6:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(253);		break;
					case 9:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(1098);		break;
					case 11: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(1142);		break;
					case 12: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(135);		break;
					case 15: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(175);		break;
					case 16: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(817);		break;
					case 18: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(198);		break;
					case 19: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(133);		break;
					case 20: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(1180);		break;
					case 23: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(1181);		break;
					case 24: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(137);		break;
					default:
						break;
				}
				return;
			}

			// Non-evaluation licenses map groups of offsets onto a shared type; unlisted offsets
			// keep their type.
			switch(type - BlobArrayReader.GetInt32(35)){
				case 0:
				case 1:
				case 5:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(35);		break;
				case 2:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(441);		break;
				case 6:  this.license_type = (ELicenseType)BlobArrayReader.GetInt32(45);		break;
				case 9:
				case 20:
				case 21: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(252);		break;
				case 10:
				case 11:
				case 12: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(438);		break;
				case 13:
				case 15:
				case 16: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(633);		break;
				case 17:
				case 18:
				case 19: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(409);		break;
				case 22:
				case 23:
				case 24: this.license_type = (ELicenseType)BlobArrayReader.GetInt32(191);		break;
				default:
					break;
			}
		}

		// returns the next portion of the key and moves the pointer
		private string RetPortion(string key, int numDigits, ref int dataPointer)
		{
			// When too few characters remain, returns empty and leaves the pointer where it was,
			// so later numeric conversions throw and the outer catch rejects the key.
			if (dataPointer + numDigits > key.Length)
				return string.Empty;

			string portion = key.Substring(dataPointer, numDigits);
			dataPointer = dataPointer + numDigits;
			return portion;
		}

        /// <summary>
        /// Parses the license code.
        /// </summary>
        /// <param name="strKey">The code to parse.</param>
        /// <param name="strEncryptionKey">The encryption key to use.</param>
        /// <param name="strPrefix">The prefix to use.</param>
        /// <returns></returns>
		private bool Init(string strKey, 
						string strEncryptionKey, string strPrefix, ELicenseType a)
		{
			string	strKeyTemp	= string.Empty;
			int		strKeyPointer	= 0;
			int		len;
			string	strProdID		= string.Empty;
			string		strNumberOfLicenses	= string.Empty;
			string		strVersionMajor		= string.Empty;
			string		strVersionMinor		= string.Empty;
			string		strExpMinutes		= string.Empty;
			string		tmpExpDate			= string.Empty;
			string		strTemp				= string.Empty;
			string		strTemp2			= string.Empty;
			bool result = true;

			// Validity is cleared first, so every early return leaves the license invalid.
			this.isValid              = false;
			this.license_type		  = a;

			try
			{
				// validate length
				len				= strKey.Length;
				// Rejects empty keys, keys below a minimum length, and any parse when no public
				// key is set. Each case is logged and returns false.
				if (len == 0)
				{
					strKeyTemp = string.Format("Key size is zero");
					this.licenseManager.WriteLog(strKeyTemp);
					return false;
				}

				// false key
				if (len < BlobArrayReader.GetInt32(245))
				{
					strKeyTemp = string.Format("Im-proper key size");
					this.licenseManager.WriteLog(strKeyTemp);
					return false;
				}

				// public key empty
				if (string.IsNullOrEmpty(licenseManager.PublicKey))
				{
					strKeyTemp = string.Format("Public key not set, please call KeysSetPublicKey()");
					this.licenseManager.WriteLog(strKeyTemp);
					return false;
				}	

				// now decode!
				int iTemp		= Convert.ToInt32(ConvertStrToHex(strKey.Substring(BlobArrayReader.GetInt32(4), BlobArrayReader.GetInt32(4))), BlobArrayReader.GetInt32(705));
				// Computes the expected length of the signed data: a base length plus the length
				// of each optional section whose flag bit is set.
				int index		= BlobArrayReader.GetInt32(141);
				if ((iTemp & BlobArrayReader.GetInt32(4)) == BlobArrayReader.GetInt32(4))
					index+=BlobArrayReader.GetInt32(8);
				if ((iTemp & 1) == 1)
					index+=BlobArrayReader.GetInt32(26);
				if ((iTemp & BlobArrayReader.GetInt32(8)) == BlobArrayReader.GetInt32(8))
					index+=BlobArrayReader.GetInt32(7);
				if ((iTemp & BlobArrayReader.GetInt32(26)) == BlobArrayReader.GetInt32(26))
					index+=BlobArrayReader.GetInt32(6);
				if (strKey.Length < index)
				{
					strKeyTemp = string.Format("Im-proper key size");
					this.licenseManager.WriteLog(strKeyTemp);
					return false;
				}

				// The signed data is the first index characters; the signature is a fixed-length
				// tail.
				strTemp  = strKey.Substring(0, index);
				strTemp2 = strKey.Substring(len - BlobArrayReader.GetInt32(705), BlobArrayReader.GetInt32(705));	
				
				int type = (int)a;
				// Mirrors the machine-ID rule in SignKeyData, so verification signs the same text
				// the generator signed.
				if (strMachineID.Length > 0 && 
					type != BlobArrayReader.GetInt32(45) && 
					type != BlobArrayReader.GetInt32(35) &&
					type != BlobArrayReader.GetInt32(43) &&
					type != BlobArrayReader.GetInt32(46) &&
					type != BlobArrayReader.GetInt32(438) &&
					type != BlobArrayReader.GetInt32(1142) &&
					type != BlobArrayReader.GetInt32(135) &&
					type != BlobArrayReader.GetInt32(409) &&
					type != BlobArrayReader.GetInt32(198) &&
					type != BlobArrayReader.GetInt32(133) &&
					type != BlobArrayReader.GetInt32(253))
				{
					strMachineID = strMachineID.ToUpperInvariant();
					strTemp += strMachineID;
				}

				if (strTemp2.Length != BlobArrayReader.GetInt32(705))
					return false;

				licenseManager.WriteLog(string.Format("Long key {0}", strTemp));

				// verify the signature of the key
				try
				{
					// A failed or throwing verification only marks the result false. Parsing
					// continues, so the fields are filled even for an invalid key.
					if (!cryptoMgr.VerifyMessage(strTemp2, strTemp, licenseManager.PublicKey))
					{
						licenseManager.WriteLog(string.Format("Encryption check ... done {0}", licenseManager.PublicKey));
						result = false;
					}
				}
				catch
				{
					result = false;
				}
				licenseManager.WriteLog(string.Format(ResourceStrings.GetString(435000)));

				// Fields are read from the start of the full key text, where the signed data lies.
				string strDecoded = strKey;
				strKey.Remove(index, BlobArrayReader.GetInt32(705));
				licenseManager.WriteLog(string.Format(ResourceStrings.GetString(448706), strDecoded));

				// start positon = 0
				strKeyPointer = 0;

				// skip the license type
				RetPortion(strDecoded, 1, ref strKeyPointer);

				// The prefix is read and logged but not stored.
				string strKeyPrefix = HexToDecimal(RetPortion(strDecoded, 1, ref strKeyPointer), 1, BlobArrayReader.GetInt32(8));
				licenseManager.WriteLog(string.Format(ResourceStrings.GetString(448651), strKeyPrefix));

				// skip the flags
				RetPortion(strDecoded, BlobArrayReader.GetInt32(4), ref strKeyPointer);

				// get product ID
				strProdID	= RetPortion(strDecoded, BlobArrayReader.GetInt32(4), ref strKeyPointer);
				productId	= Convert.ToInt32(strProdID);
				
				// get version
				strVersionMajor	= RetPortion(strDecoded, BlobArrayReader.GetInt32(4), ref strKeyPointer);
				majorVersion	= Convert.ToInt32(strVersionMajor);
				strVersionMinor	= RetPortion(strDecoded, BlobArrayReader.GetInt32(4), ref strKeyPointer);
				minorVersion	= Convert.ToInt32(strVersionMinor);

				// Without the license-count flag, the count comes from a resource default.
				strNumberOfLicenses	= ResourceStrings.GetString(448548);
				if ((iTemp & BlobArrayReader.GetInt32(4)) == BlobArrayReader.GetInt32(4))
				{
					string strLicensesHex	= ConvertStrToHex(RetPortion(strDecoded, BlobArrayReader.GetInt32(8), ref strKeyPointer));
					strNumberOfLicenses		= HexToDecimal(strLicensesHex, 1, BlobArrayReader.GetInt32(8));
				}
				numberOfLicenses	= Convert.ToInt32(strNumberOfLicenses);
				
				if ((iTemp & BlobArrayReader.GetInt32(8)) == BlobArrayReader.GetInt32(8))
				{
					// get expiration duration
					string strExpHex	= ConvertStrToHex(RetPortion(strDecoded, BlobArrayReader.GetInt32(7), ref strKeyPointer));
					strExpMinutes		= HexToDecimal(strExpHex, 1, BlobArrayReader.GetInt32(7));
					// A decoded duration shorter than its field width marks the key invalid but is
					// still stored.
					if (strExpMinutes.Length < BlobArrayReader.GetInt32(7))
						result = false;
					expirationPeriod	= Convert.ToInt32(strExpMinutes);
				}

				if ((iTemp & 1) == 1)
				{	
					// get features
					string strFeaturesTemp = RetPortion(strDecoded, BlobArrayReader.GetInt32(26), ref strKeyPointer);
					// Four fixed-width feature values are read and handed to
					// licenseManager.SetFeature by index, not stored in the features field.
					string[] featureValues = new string[4];
					int featurePointer = 0;

					for (int i = 0; i < featureValues.Length; i++)
					{
						string strFeatureHex	= ConvertStrToHex(strFeaturesTemp.Substring(featurePointer, BlobArrayReader.GetInt32(4)));
						featurePointer			+= BlobArrayReader.GetInt32(4);
						featureValues[i]		= HexToDecimal(strFeatureHex, 1, BlobArrayReader.GetInt32(8));
					}

					for (int i = 0; i < featureValues.Length; i++)
					{
						int k = Convert.ToInt32(featureValues[i]);
						licenseManager.SetFeature(i, k);
					}
				}

				if ((iTemp & BlobArrayReader.GetInt32(26)) == BlobArrayReader.GetInt32(26))
				{
					tmpExpDate	= RetPortion(strDecoded, BlobArrayReader.GetInt32(6), ref strKeyPointer);

					if (!string.IsNullOrEmpty(tmpExpDate))
					{
						int datePointer = 0;
						int size = 1;
						string strMonth = HexToDecimal(tmpExpDate.Substring(datePointer, size), 1, size);

						datePointer += size;
						size = BlobArrayReader.GetInt32(4);
						string strDay = HexToDecimal(ConvertStrToHex(tmpExpDate.Substring(datePointer, size)), 1, size);

						datePointer += size;
						size = BlobArrayReader.GetInt32(4);
						string strYear = HexToDecimal(ConvertStrToHex(tmpExpDate.Substring(datePointer, size)), 1, size);

						int day = Convert.ToInt32(strDay);
						int month = Convert.ToInt32(strMonth);
						int year = Convert.ToInt32(strYear) + BlobArrayReader.GetInt32(762);

						// The expiration date is set only when day, month and year fall in range;
						// otherwise it keeps its current value.
						if (day >= 1 && day <= BlobArrayReader.GetInt32(221) &&
							month >= 1 && month <= BlobArrayReader.GetInt32(119) &&
							year >= BlobArrayReader.GetInt32(1245) && year < BlobArrayReader.GetInt32(790))
						{
							expirationDate = new DateTime(year, month, day, BlobArrayReader.GetInt32(254), BlobArrayReader.GetInt32(87), BlobArrayReader.GetInt32(87));
						}
					}
				}

				if (!result)
				{
					licenseManager.WriteLog(string.Format("Start date check ... failed"));
				}
				else
				{
					licenseManager.WriteLog(string.Format("Start date check ... done"));
				}
				// Validity is the combined outcome of the signature check and the duration width
				// check.
				this.isValid = result;
	
			}
			catch(Exception e)
			{
				licenseManager.WriteLog(ResourceStrings.GetString(445543) + e.Message);
				this.isValid = false;
				return false;
			}
			return result;
		}

		// is license valid?
		public override bool IsValid()
		{
		    return isValid;
	    }
    	
		// product name
		public override string Prefix()
		{
			return productPrefix;
		}
    	
		// product license ID
		public override uint LicenseID()
		{
			return licenseID;
		}
    	
		// product ID
		public override int ProductID
		{
			get
			{
				return productId;
			}
		}

		// product major version
		public override int MajorVersion
		{
			get
			{
				return majorVersion;
			}
		}

		// product minor version
		public override int MinorVersion
		{
			get
			{
				return minorVersion;
			}
		}

		// product feature list
		public override int Features(int featureSet)
		{
			// Reads from licenseManager, so values set while parsing a key show up here.
			int val = licenseManager.GetFeatures(featureSet);
			return val;
		}

		// expiration month
		public override int ExpirationMonth
		{
			get
			{
				// The expiration parts return -1 when no date is set.
				if(this.expirationDate != DateTime.MinValue)
					return expirationDate.Month;
				return -1;
			}
		}

		// expiration year
		public override int ExpirationYear
		{
			get
			{
				if(this.expirationDate != DateTime.MinValue)
					return expirationDate.Year;
				return -1;
			}
		}

		// expiration day
		public override int ExpirationDay
		{
			get
			{
				if(this.expirationDate != DateTime.MinValue)
					return expirationDate.Day;
				return -1;
			}
		}

		// expiration date
		public override DateTime ExpirationDate
		{
			get
			{
				return expirationDate;
			}
		}

		// expiration duration
		public override int ExpirationDuration
		{
			get
			{
				return expirationPeriod;
			}
		}

		// number of licenses supported
		public override int NumberOfLicenses
		{
			get
			{
				return numberOfLicenses;
			}
		}

		// encryption key input
		public override string EncryptionKey
		{
			get
			{
				return strEncryptionKey;
			}
		}

		// machine ID
		public override string MachineID
		{
			get
			{
				return strMachineID;
			}
			// The machine ID changes what SignKeyData signs and what the parser verifies, so set
			// it before generating or checking keys.
			set
			{
				this.strMachineID = value;
			}
		}

        /// <summary>
        /// Gets the type of the license.
        /// </summary>
        /// <value>The type of the license.</value>
		public override ELicenseType LicenseType
		{
			get
			{
				return license_type;
			}
		}

		// evaluation
		public override bool IsEvaluation
		{
			get
			{
				return evaluation;
			}
		}

		// license manager
		public LicenceManager LicenseManager
		{
			get
			{
				return licenseManager;
			}
			set
			{
				this.licenseManager = value;
			}
		}
	}
}
