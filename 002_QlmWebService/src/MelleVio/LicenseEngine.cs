/*
 * Builds and checks signed license keys. GenerateKey packs the product, the version numbers, the
 * license count, the duration, the feature sets and the expiry date into a string that starts with
 * a type character, a padding character and a flag field. SignKey appends a 16-character signature
 * and permutes the first 25 characters through the key table. Decode undoes that permutation.
 * PhaseThreeDecode then verifies the signature and reads the fields back in the same order, using
 * the flags to learn which optional fields are present. Both directions share the
 * zero-substitution pair HexToLicString and LicStringtoHex, and feature values live in the
 * LicenseManager rather than in this object.
 */
using System;
using System.Text;
using System.Collections;

using EvmeVia;
using MelleVio;

namespace MelleVio
{
	/// <summary>
	/// Holds the license fields as mutable state. Initialize, ResetState or LoadFromKey set them,
	/// and the getters read them. Nearly every method logs through, or reads keys and features
	/// from, the LicenseManager property, so that property is assigned before the engine is used.
	/// </summary>
	public class LicenseEngine : LicenseEngineBase
	{
		#region Constants

		private const int PREFIX_LENGTH = 21;
		private const int PRODUCTID_LENGTH = 26;
		private const int MAJORVERSION_LENGTH = 2;
		private const int MINORVERSION_LENGTH = 5;
		private const int FEATURE_LENGTH = 4;
		private const int EXPIRATIONDURATION_LENGTH = 6;
		private const int EXPIRATIONDATE_LENGTH = 4;
		private const int LICENSEID_LENGTH = 4;
		private const int NUMBEROFLICENSES_LENGTH = 6;
		private const int CAUSTOMDATA_LENGTH = 17;
		private const int HEXCHECKSUM_LENGTH = 4;
		private const int CHECKSUM_LENGTH = 4;
		private const int ENCRYPTIONMODID_LENGTH = 3;
		private const int SIGNATURE_LENGTH_MIN	= 13;
		private const int LICENSE_ID_LENGTH = 6;
		private const int SIGNATURE_LENGTH = 16;
		private const int NUMBER_OF_FLAGS = 2;
		private const int NUMBER_OF_HEX_NIBBLES = 2;
		private const string XPRIER_OR = "-";
		private const char XPRIER_OR_CHAR = '-';
		private const char ZERO_REPLACE_CHAR	= 'R';
		private const char BACK_SLASH = '\\';
		private const string strBackSlah = "\\";

		private const char chEvaluationComputerName	= '1';
		private const char chEvaluationGeneric	= '2';
		private const char chTrialActivation = '5';
		private const char chTrialComputerKey = '6';
		private const char chEvaluationGenericCompactFormat	= '7';
		private const char chMaintenance = 'M';


		private const string chPermanentComputerName = "9";
		private const string chPermanentGeneric	= "8";
		private const string chTrialCuaActivation = "7";

		private const int PERMANENT_GENERIC_COMPACT_FORMAT_START = 8;
		private const int SIGNATURE_DATA_POSITION		=16;

		/// <summary>
		/// Bit values for the key's two-character flag field. GenerateKey sets, and
		/// PhaseThreeDecode tests, only FLAG_FEATURES, FLAG_NUMBER_OF_LICENSES,
		/// FLAG_EXPIRATION_DURATION and FLAG_EXPIRATION_DATE.
		/// </summary>
		private const int FLAG_FEATURES	=0x0001;
		private const int FLAG_NUMBER_OF_LICENSES	=0x0002;
		private const int FLAG_EXPIRATION_DURATION	=0x0004;
		private const int FLAG_EXPIRATION_DATE	=0x0008;
		private const int FLAG_EVALUATION	=0x0010;
		private const int FLAG_LAN_FEATURES	=0x0020;
		private const int FLAG_INTERVALS_FEATURES	=0x0040;
		private const int FLAG_NETWORK_FEATURES	=0x0080;


		/// <summary>
		/// Number of feature sets. Each set is written as two characters, so the feature field is
		/// eight characters long.
		/// </summary>
		private const int MAX_FEATURES = 4;
		private const int DEFAULT_LICENSE_VERSION = 0;
		private const int VERSION_POS_IN_PREFIX = 3;
		private const int SECOND_PRODID_POS_IN_PREFIX = 6;
		private const int THIRD_PRODID_POS = 25;

		#endregion

		#region Member Variables

		/// <summary>
		/// Signs key data in SignKey and verifies signatures in PhaseThreeDecode.
		/// </summary>
		private ObvaRa m_objCrypto;
		/// <summary>
		/// Permutation table for the first 25 key positions. SignKey puts plain character key[i] at
		/// encoded position i, and Decode reverses this, so the entries index into the key string.
		/// </summary>
		private int[] key;
		private int[] m_arrData;
		/// <summary>
		/// Character code used for the next zero replaced by HexToLicString. It carries over
		/// between calls, so successive zeros get successive letters.
		/// </summary>
		private int rstart;
		private string prefix;
		private uint licenseID;
		private int m_nProductID;
		private int m_nMajorVersion;
		private int m_nMinorVersion;
		private int[] m_Features;
		/// <summary>
		/// DateTime.MinValue here means no expiry date. The Expiration getters then return -1, and
		/// SetEvaluationStuff treats any other value as an evaluation.
		/// </summary>
		private DateTime m_dtExpirationDate;
		/// <summary>
		/// -1 means no duration. Only values above zero make a license an evaluation or get
		/// encoded.
		/// </summary>
		private int m_nExpirationDuration;
		private int m_nNumberOfLicenses;
		private string m_strEncryptionKey;
		private string m_strMachineID;
		/// <summary>
		/// Only the end of a successful PhaseThreeDecode sets this to true.
		/// </summary>
		private bool m_bIsValid;
		private ELicenseType m_nLicType;
		private bool m_bEvaluation;
		private uint m_nSeed;
		private LicenceManager m_objLicenseManager;

		#endregion

		#region Private Functions
		
			

		/// <summary>
		/// Copies the arguments into the fields and clears validity and evaluation first.
		/// SetEvaluationStuff can only switch evaluation on and reads the date and duration just
		/// stored, so it must run last.
		/// </summary>
		internal void Initialize(
			string prefix,
			int prod, 
			int majorVer, 
			int minorVer, 
			int[] features,
			string strEncryptionKey,
			DateTime date, 
			int expirationDuration, 
			int NumberOfLicenses,
			ELicenseType licType,
			string strMachineID)
		{
			this.prefix = prefix;

			this.licenseID = 0;

			this.m_nProductID = prod;

			this.m_nMajorVersion = majorVer;

			this.m_nMinorVersion = minorVer;

			this.m_Features = features;

			this.m_dtExpirationDate = date;

			this.m_nExpirationDuration = expirationDuration;

			this.m_nNumberOfLicenses = NumberOfLicenses;
							
			this.m_strEncryptionKey = strEncryptionKey;

			this.m_strMachineID = strMachineID;

			this.m_bIsValid = false;

			this.m_bEvaluation = false;

			this.m_nLicType = licType;

			SetEvaluationStuff();
		}

		/// <summary>
		/// Returns every field to its "unset" sentinel: product -1, duration -1, one license, no
		/// date. The type becomes PermanentGeneric, which SetEvaluationStuff then remaps.
		/// </summary>
		internal void ResetState()
		{
			this.licenseID = 0;

			this.m_nProductID = -1;

			this.m_nMajorVersion = 0;

			this.m_nMinorVersion = 0;

			this.m_Features = new int[MAX_FEATURES];

			this.m_dtExpirationDate = DateTime.MinValue;

			this.m_nExpirationDuration = -1;

			this.m_nNumberOfLicenses = 1;

			this.m_strEncryptionKey = string.Empty;

			this.m_strMachineID = string.Empty;

			this.m_bIsValid = false;

			this.m_bEvaluation = false;

			this.m_nLicType = ELicenseType.PermanentGeneric;

			SetEvaluationStuff();
		}


		/// <summary>
		/// Clears all fields except the product ID, which the decode overwrites, and decodes the
		/// string directly. No permutation is undone, so the string must already be in plain order.
		/// Because the machine ID is cleared, PhaseThreeDecode skips the machine-bound data. The
		/// encryption key and prefix passed are empty, and the type is fixed to PermanentGeneric.
		/// </summary>
		internal void LoadFromKey(string str)
		{
			this.m_nMajorVersion = 0;

			this.m_nMinorVersion = 0;

			this.m_nExpirationDuration = -1;

			this.m_nNumberOfLicenses = 1;

			this.m_dtExpirationDate = DateTime.MinValue;

			this.m_strEncryptionKey = string.Empty;

			this.m_strMachineID = string.Empty;

			this.m_bIsValid = false;

			this.m_bEvaluation = false;

			this.m_nLicType = ELicenseType.PermanentGeneric;

			this.m_Features = new int[MAX_FEATURES];

			PhaseThreeDecode(str, "", "", ELicenseType.PermanentGeneric);
		}

		/// <summary>
		/// Returns false for a null or empty key. Otherwise it reads the type and evaluation state
		/// from the first character, reverses SignKey's permutation and hands the plain string to
		/// PhaseThreeDecode, whose result it returns.
		/// </summary>
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			ELicenseType nType;

			bool nEval;

			string strPrefix;

			StringBuilder str;

			int nStringLen;

			char chPrefix;

			char ch;

			int nTarget;


			if (StringChecks.IsNullOrEmpty(encKey))
			{
				return false;
			}

			string inStr = encKey;

			// Every occurrence of a resource-held substring is removed before any position is
			// used. ParseLicenseType below still reads the unstripped encKey.
			inStr = inStr.Replace(StringTable.GetResourceString(55484), "");

			LicenseManager.WriteLogEntry(MessageFormatter.FormatSingle(StringTable.GetResourceString(55475), encKey));

			nType = ELicenseType.PermanentGeneric;

			// Must start false because ParseLicenseType only ever sets it to true.
			nEval = false;

			LicenseEngine.ParseLicenseType(encKey, ref nType, ref nEval);

			chPrefix = inStr[0];

			strPrefix = chPrefix.ToString();

			if (nType == ELicenseType.PermanentComputerName)
			{
				InstanceHolder191.tty();
			}


			//
			// Undo the character permutation of the key
			//

			string strDecoded = inStr;

			str = new StringBuilder(inStr);

			LicenseManager.WriteLogEntry(MessageFormatter.FormatSingle(StringTable.GetResourceString(55431), strDecoded));

			nStringLen = inStr.Length;

			// Only keys of at least 24 characters are un-permuted. Shorter ones reach
			// PhaseThreeDecode unchanged, which rejects anything under 17 characters.
			if (nStringLen >= 24)
			{
				for (int i = 0; i < 25; i++)
				{
					if (i >= inStr.Length)
					{
						continue;
					}

					ch = inStr[i];

					// SignKey wrote plain[key[i]] at position i, so writing encoded character i
					// back to key[i] restores the order. For example, if key[0] is 5, encoded
					// character 0 returns to position 5. Targets past the end are skipped.
					nTarget = key[i];

					if (nTarget >= nStringLen)
					{
						continue;
					}

					str[nTarget] = ch;
				}

				strDecoded = ValueConverter.ToText(str);
			}

			LicenseManager.WriteLogEntry(MessageFormatter.FormatSingle(StringTable.GetResourceString(57187), strDecoded));

			// PhaseThreeDecode does not change this flag, so the evaluation state comes only from
			// the type character.
			SetEvaluation(nEval);

			return PhaseThreeDecode(strDecoded, strEncryptionKey, strPrefix, nType);
		}



		/// <summary>
		/// Returns an empty list when there is no private key. Each key is generated and signed,
		/// and the pair is repeated until SignKey returns a non-empty string, because an empty
		/// result means no signature came back. Since rstart carries over, keys with identical
		/// fields can use different letters for their zeros.
		/// </summary>
		internal ArrayList GenerateKeys(int numKeys)
		{
			ArrayList list = new ArrayList();

			if (StringChecks.IsNullOrEmpty(LicenseManager.PrivateKey))
			{
				return list;
			}

			string str = string.Empty;

			string strData;

			for (int i = 0; i < numKeys; i++)
			{
				while (str.Length == 0)
				{
					strData = GenerateKey();

					str = SignKey(strData);
				}

				list.Add(str);

				str = string.Empty;

			}

			return list;
		}


		/// <summary>
		/// The first character's code is taken as the enum value. A null or empty key throws inside
		/// the try, which leaves PermanentGeneric. The trial and evaluation types set evaluation to
		/// true, while other types leave the caller's value untouched.
		/// </summary>
		internal static void ParseLicenseType(string encKey, ref ELicenseType licType, ref bool evaluation)
		{

			ELicenseType tmpLicenseType = ELicenseType.PermanentGeneric;

			try
			{
				tmpLicenseType = (ELicenseType)encKey[0];


			}
			catch
			{
			}

			licType = tmpLicenseType;


			if (licType == ELicenseType.TrialFloatingActivation ||
				licType == ELicenseType.TrialActivation ||
				licType == ELicenseType.TrialComputerKey ||
				licType == ELicenseType.TrialComputerKey ||
				licType == ELicenseType.TrialCloudComputerKey ||
				licType == ELicenseType.TrialFloatingComputerKey ||
				licType == ELicenseType.EvaluationComputerName ||
				licType == ELicenseType.EvaluationGeneric ||
				licType == ELicenseType.TrialCloudActivation ||
				licType == ELicenseType.EvaluationGeneric )
			{
				evaluation = true;
			}			
		}

		
		/// <summary>
		/// A non-zero seed is stored as given; zero means the seed is derived from the current
		/// time. The fields are then set through Initialize, and the method returns true in every
		/// case.
		/// </summary>
		internal bool InitializeWithSeed(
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
			ELicenseType licType, 
			string strMachineID)
		{
			if (seed != 0)
			{
				m_nSeed = seed;
			}
			else
			{
				DateTime dtNow = DateTime.Now;

				m_nSeed = (uint)InstanceHolder319.udw(ref dtNow);
			}



			Initialize(prefix, productID, majorVersion, minorVersion, features, strEncryptionKey, date, expirationDuration, NumberOfLicenses, licType, strMachineID);

			return true;
		}

		

		/// <summary>
		/// Appends the fields in the order PhaseThreeDecode reads them: product, major and minor
		/// version, then, each only when present, the license count, the duration, the four feature
		/// sets and the expiry date. nIntFlags records which optional fields were written.
		/// </summary>
		private string GenerateKey()
		{
			int nIntFlags = 0;

			StringBuilder strPrefix = new StringBuilder();

			strPrefix.Append(Format(ProductID, StringTable.GetResourceString(56928)));

			strPrefix.Append(Format(MajorVersion, StringTable.GetResourceString(56928)));

			strPrefix.Append(Format(MinorVersion, StringTable.GetResourceString(56928)));

			int nNumLicToCode = m_nNumberOfLicenses;

			// A count of one is not written. Without the flag, the decoder falls back to its
			// resource default.
			if (nNumLicToCode > 1)
			{
				string nStrNumLicToCode = Format(nNumLicToCode, StringTable.GetResourceString(51103));
												
				strPrefix.Append(HexToLicString(nStrNumLicToCode));
				nIntFlags |= FLAG_NUMBER_OF_LICENSES;
			}

			string nstrHex;

			bool bEvaluation = IsEvaluation;


			//
			// Expiration duration
			//

			if ((bEvaluation == false) && ExpirationDuration > 0)
			{
				int nDur = ExpirationDuration;

				// Clamped to 4095, the largest value that fits in the three hex characters the
				// decoder reads for a duration.
				if (nDur > 4095)
				{
					nDur = 4095;
				}

				nstrHex = Format(nDur, StringTable.GetResourceString(50908));

				strPrefix.Append(HexToLicString(nstrHex));

				nIntFlags |= FLAG_EXPIRATION_DURATION;
			}



			//
			// Make flags and add features to the license prefix
			//

			for (int i = 0; i < MAX_FEATURES; i++)
			{
				// The flag is set when any of the four sets is non-zero, and then all four sets
				// are written. For example, sets 0, 3, 0, 0 still produce eight characters.
				if ((LicenseManager.GetFeaturesToEnable(i)) != 0)
				{
					nIntFlags |= FLAG_FEATURES;
				}
			}


			if ((nIntFlags & FLAG_FEATURES) == FLAG_FEATURES)
			{
				for (int i = 0; i < MAX_FEATURES; i++)
				{				
					nstrHex = Format(LicenseManager.GetFeaturesToEnable(i), StringTable.GetResourceString(51235));


					strPrefix.Append(HexToLicString(nstrHex));
				}
			}



			//
			// Expiration date calculation
			//

			if (bEvaluation == false)
			{
				// The date is written only for years 2001 through 2999. The year is stored as an
				// offset from 2000, capped at 255 to fit two hex characters. For example, 31
				// December 2030 gives month 12, day 31 and year 30. The month gets no zero
				// substitution, so the decoder reads it without LicStringtoHex.
				DateTime nDate = this.ExpirationDate;

				if (nDate != DateTime.MinValue && nDate.Year > 2000 && nDate.Year < 3000)
				{
					int Day, Month, Year;

					nIntFlags |= FLAG_EXPIRATION_DATE;

					Day = ExpirationDay;

					Month = ExpirationMonth;

					Year = ExpirationYear;

					Year -= 2000;


					if (Year > 255)
					{
						Year = 255;
					}

					strPrefix.Append(Format(Month, StringTable.GetResourceString(51210)));

					strPrefix.Append(HexToLicString(Format(Day, StringTable.GetResourceString(51235))));

					strPrefix.Append(HexToLicString(Format(Year, StringTable.GetResourceString(51235))));
				}
			}


			//
			// Add flags
			//

			strPrefix.Insert(0, HexToLicString(Format(nIntFlags, StringTable.GetResourceString(51235))));
			

			//
			// Add padding
			//

			strPrefix.Insert(0, Format(8, StringTable.GetResourceString(51210)));

			//
			// Add license type
			//

			strPrefix.Insert(0, (char)m_nLicType);

			// The three insertions at index 0 above run in reverse, so the result reads: type
			// character, padding, flags, then the fields appended earlier.
			return ValueConverter.ToText(strPrefix);
		}


		/// <summary>
		/// Signs the generated data and returns data plus signature, with the first 25 characters
		/// permuted, or an empty string when no signature comes back. For license types outside the
		/// activation and generic list, a transformed machine ID is appended to the signed data but
		/// not to the key, so a verifier must append the same value.
		/// </summary>
		private string SignKey(string str)
		{
			string strResult;

			string strMachineID;

			ELicenseType nLicType;

			string strData;

			string strSignature;

			StringBuilder sbKey;

			int nKeyLength;

			strResult = string.Empty;

			strMachineID = MachineID;

			LicenseManager.WriteLogEntry(StringTable.GetResourceString(52851) + LicenseManager.PublicKey);

			nLicType = LicenseType;

			strData = str;

			if (!(nLicType == ELicenseType.PermanentGeneric ||
				nLicType == ELicenseType.PermanentActivation ||
				nLicType == ELicenseType.SubscriptionActivation ||
				nLicType == ELicenseType.TrialActivation ||
				nLicType == ELicenseType.PermanentFloatingActivation ||
				nLicType == ELicenseType.TrialFloatingActivation ||
				nLicType == ELicenseType.SubscriptionFloatingActivation ||
				nLicType == ELicenseType.PermanentCloudActivation ||
				nLicType == ELicenseType.TrialCloudActivation ||
				nLicType == ELicenseType.SubscriptionCloudActivation))
			{
				if (!StringChecks.IsNullOrEmpty(strMachineID))
				{
					strMachineID = Holder161.vlo(strMachineID);

					strData = strData + strMachineID;
				}
			}

			strSignature = m_objCrypto.SignMessage(strData, LicenseManager.PrivateKey);

			if (!StringChecks.IsNullOrEmpty(strSignature))
			{
				str = str + strSignature;

				sbKey = new StringBuilder(str.Length);

				nKeyLength = str.Length;

				//
				// Permute the first characters of the key
				//

				for (int i = 0; i < 25; i++)
				{
					// Position i of the result takes plain character key[i]. Inserting at index i
					// of a builder that already holds i characters amounts to appending.
					// Characters from position 25 on are copied unchanged.
					sbKey.Insert(i, str[key[i]].ToString());
				}

				for (int i = 25; i < nKeyLength; i++)
				{
					sbKey.Insert(i, str[i].ToString());
				}

				strResult = ValueConverter.ToText(sbKey);
			}

			LicenseManager.WriteLogEntry(StringTable.GetResourceString(52765) + strResult);

			return strResult;
		}


		/// <summary>
		/// Splits strKey into nNumParts equal parts. Integer division drops any leftover tail
		/// characters. Each part is parsed as hex and formatted with a resource format built from
		/// nSizeOfLongPart, and the results are concatenated. An empty input yields an empty
		/// string. Non-hex characters make Convert.ToUInt32 throw, which is why callers run
		/// LicStringtoHex first.
		/// </summary>
		private string HexPartsToDecimal(string strKey, int nNumParts, int nSizeOfLongPart)
		{
			string strResult = string.Empty;

			int nPartLength = strKey.Length / nNumParts;

			int nPos = 0;

			for (int i = 0; i < nNumParts; i++)
			{
				string strPart = strKey.Substring(nPos, nPartLength);

				if (strPart.Length != 0)
				{
					uint nValue = Convert.ToUInt32(strPart, 16);

					string strFormatted = MessageFormatter.FormatSingle(MessageFormatter.FormatSingle(StringTable.GetResourceString(52681), nSizeOfLongPart), nValue);

					strResult = strResult + strFormatted;
				}

				nPos += nPartLength;
			}

			return strResult;
		}


		private void SetEvaluation(bool bVal)
		{
			m_bEvaluation = bVal;
		}


		/// <summary>
		/// Standard .NET numeric formatting with the given format string.
		/// </summary>
		private string Format(int number, string format)
		{
			return number.ToString(format);
		}


		/// <summary>
		/// Replaces each '0' with the letter at rstart and advances it. For example, with rstart at
		/// 71, "00A1" becomes "GHA1": G is used, then H, and the cursor then skips 73 to land on
		/// 74. Other characters pass through unchanged.
		/// </summary>
		private string HexToLicString(string hexValue)
		{
			StringBuilder hex = new StringBuilder();

			for (int i = 0; i < hexValue.Length; i++)
			{

				char ch = hexValue[i];

				if (ch == '0')
				{
					hex.Append((char)rstart);

					rstart++;

					// Past 'Z' (90) the cursor wraps to 'G' (71), and 'I', 'L' and 'O' (73, 76,
					// 79) are skipped. Zeros therefore always become letters from G to Z, which
					// never collide with the hex digits 1-9 and A-F.
					if (rstart > 90)
					{
						rstart = 71;
					}
					else if (rstart == 73 || rstart == 76 || rstart == 79)
					{
						rstart++;
					}
				}
				else
				{
					hex.Append(ch);
				}
			}

			return ValueConverter.ToText(hex);
		}


		/// <summary>
		/// Reverses HexToLicString: every character ordinally at or above 'G' becomes '0'. For
		/// example, "GHA1" gives back "00A1".
		/// </summary>
		private string LicStringtoHex(string hexValue)
		{
			StringBuilder hex = new StringBuilder();

			for (int i = 0; i < hexValue.Length; i++)
			{

				char b = hexValue[i];

				if (b >= 'G')
				{
					hex.Append('0');
				} 
				else
				{
					hex.Append(b);
				}
			}

			return ValueConverter.ToText(hex);
		}


		/// <summary>
		/// Sets evaluation when an expiry date exists or the duration is positive, but never clears
		/// the flag, so callers reset it first. The type code is then remapped to a permanent
		/// variant for non-evaluations and to a trial, subscription or evaluation variant
		/// otherwise. Codes not listed keep their type.
		/// </summary>
		private void SetEvaluationStuff()
		{
			int nType;

			if (m_dtExpirationDate != DateTime.MinValue)
			{
				m_bEvaluation = true;
			}

			if (ExpirationDuration > 0)
			{
				m_bEvaluation = true;
			}

			nType = (int)m_nLicType;

			if (m_bEvaluation == false)
			{
				switch (nType)
				{
					// Several codes share a target. For example, 65, 66 and 70 all become
					// PermanentActivation here, while in the evaluation switch 65 and 66 give
					// TrialActivation and 70 gives SubscriptionActivation.
					case 65:
						m_nLicType = ELicenseType.PermanentActivation;
						break;

					case 67:
						m_nLicType = ELicenseType.PermanentComputerName;
						break;

					case 85:
						m_nLicType = ELicenseType.PermanentComputerKey;
						break;

					case 71:
						m_nLicType = ELicenseType.PermanentGeneric;
						break;

					case 75:
						m_nLicType = ELicenseType.PermanentFloatingActivation;
						break;

					case 78:
						m_nLicType = ELicenseType.PermanentFloatingComputerKey;
						break;

					case 82:
						m_nLicType = ELicenseType.PermanentCloudActivation;
						break;

					case 87:
						m_nLicType = ELicenseType.PermanentCloudComputerKey;
						break;


					case 70:
						m_nLicType = ELicenseType.PermanentActivation;
						break;

					case 74:
						m_nLicType = ELicenseType.PermanentComputerKey;
						break;

					case 77:
						m_nLicType = ELicenseType.PermanentFloatingActivation;
						break;

					case 81:			
						m_nLicType = ELicenseType.PermanentFloatingComputerKey;
						break;

					case 84:
						m_nLicType = ELicenseType.PermanentCloudActivation;
						break;

					case 89:
						m_nLicType = ELicenseType.PermanentCloudComputerKey;
						break;
					case 66:
						m_nLicType = ELicenseType.PermanentActivation;
						break;

					case 83:
						m_nLicType = ELicenseType.PermanentCloudActivation;
						break;

					case 88:
						m_nLicType = ELicenseType.PermanentCloudComputerKey;
						break;

					case 86:
						m_nLicType = ELicenseType.PermanentComputerKey;
						break;

					case 76:
						m_nLicType = ELicenseType.PermanentFloatingActivation;
						break;

					case 80:
						m_nLicType = ELicenseType.PermanentFloatingComputerKey;
						break;
				
					default:
						break;
				}

				return;
			}


			switch (nType)
			{
				case 65:
					m_nLicType = ELicenseType.TrialActivation;
					break;

				case 66:
					m_nLicType = ELicenseType.TrialActivation;
					break;

				case 67:
					m_nLicType = ELicenseType.EvaluationComputerName;
					break;

				case 70:
					m_nLicType = ELicenseType.SubscriptionActivation;
					break;

				case 71:
					m_nLicType = ELicenseType.EvaluationGeneric;
					break;

				case 74:
					m_nLicType = ELicenseType.SubscriptionComputerKey;
					break;

				case 76:
					m_nLicType = ELicenseType.TrialFloatingActivation;
					break;

				case 77:
					m_nLicType = ELicenseType.SubscriptionFloatingActivation;
					break;

				case 80:
					m_nLicType = ELicenseType.TrialFloatingComputerKey;
					break;

				case 81:
					m_nLicType = ELicenseType.SubscriptionFloatingComputerKey;
					break;

				case 83:
					m_nLicType = ELicenseType.TrialCloudActivation;
					break;

				case 84:
					m_nLicType = ELicenseType.SubscriptionCloudActivation;
					break;

				case 85:
					m_nLicType = ELicenseType.TrialComputerKey;
					break;

				case 88:
					m_nLicType = ELicenseType.TrialCloudComputerKey;
					break;

				case 89:
					m_nLicType = ELicenseType.SubscriptionCloudComputerKey;
					break;

				default:
					break;


			}
		}

		/// <summary>
		/// Returns the next numDigits characters and advances dataPointer past them. When too few
		/// remain, it returns an empty string and leaves the pointer unchanged. The caller's
		/// following Convert.ToInt32 then throws, and the outer catch in PhaseThreeDecode turns
		/// that into an invalid key.
		/// </summary>
		private string ProcessKey(string key, int numDigits, ref int dataPointer)
		{
			if ((dataPointer  + numDigits) > key.Length)
			{
				return string.Empty;
			}

			string result = key.Substring(dataPointer, numDigits);


			dataPointer = dataPointer + numDigits;

			return result;

		}

		/// <summary>
		/// Verifies the signature over the leading data segment, then parses the fields. It returns
		/// true only when both succeed. Any exception ends in false with m_bIsValid cleared.
		/// </summary>
		private bool PhaseThreeDecode(string strKey, string strEncryptionKey, string strPrefix, ELicenseType nLicType)
		{

			string strEncodedChecksum = null, strPresumableSignature = null;
			int nProductBuild;
			bool nResult = true;

			m_bIsValid = false;

			m_nLicType = nLicType;
			
			//
			// Decode fixed segment parts
			//

			int iLen;
			string str_Reported;
			long lPackFlags;

			try
			{

			iLen = strKey.Length;

			if (iLen == 0)
			{
				str_Reported = string.Format(StringTable.GetResourceString(52235));

				LicenseManager.WriteLogEntry(str_Reported);

				return false;

			}
			else if (iLen < 17)
			{
				str_Reported = string.Format(StringTable.GetResourceString(52419));

				LicenseManager.WriteLogEntry(str_Reported);
					
				return  false;
			}


			if (StringChecks.IsNullOrEmpty(LicenseManager.PublicKey))
			{
				str_Reported = string.Format(StringTable.GetResourceString(52376));

				LicenseManager.WriteLogEntry(str_Reported);

				return false;
			}

			// The flags sit at characters 2 and 3. They are read before the walk so that the
			// signed length and the optional fields are known.
			lPackFlags = Convert.ToInt64(LicStringtoHex(strKey.Substring(2, 2)), 16);

			// The base length of 10 is type 1 + padding 1 + flags 2 + product 2 + major 2 + minor
			// 2. Each flag adds its field's width: licenses 4, features 8, duration 3, date 5. For
			// example, licenses plus date gives 10 + 4 + 5 = 19 signed characters.
			nProductBuild = 10;

			if ((lPackFlags & FLAG_NUMBER_OF_LICENSES) == FLAG_NUMBER_OF_LICENSES)
			{
				nProductBuild += 4;
			}

			if ((lPackFlags & FLAG_FEATURES) == FLAG_FEATURES)
			{
				nProductBuild += 8;
			}

			if ((lPackFlags & FLAG_EXPIRATION_DURATION) == FLAG_EXPIRATION_DURATION)
			{
				nProductBuild += 3;
			}

			if ((lPackFlags & FLAG_EXPIRATION_DATE) == FLAG_EXPIRATION_DATE)
			{
				nProductBuild += 5;
			}


			if (strKey.Length < nProductBuild)
			{
				str_Reported = string.Format(StringTable.GetResourceString(62321));


				LicenseManager.WriteLogEntry(str_Reported);

				return false;
			}

			 
			strEncodedChecksum = strKey.Substring(0, nProductBuild);


			// The signature is always the last 16 characters, matching what SignKey appends after
			// the data.
			strPresumableSignature = strKey.Substring(iLen - 16, 16);



			// Mirrors SignKey's rule for machine-bound types, with EvaluationGeneric also
			// excluded. The transformed ID is stored back into m_strMachineID and appended to the
			// data that is checked.
			if (m_strMachineID.Length > 0 &&
				!(nLicType == ELicenseType.PermanentGeneric ||
				nLicType == ELicenseType.PermanentActivation ||
				nLicType == ELicenseType.SubscriptionActivation ||
				nLicType == ELicenseType.TrialActivation ||
				nLicType == ELicenseType.PermanentFloatingActivation ||
				nLicType == ELicenseType.TrialFloatingActivation ||
				nLicType == ELicenseType.SubscriptionFloatingActivation ||
				nLicType == ELicenseType.PermanentCloudActivation ||
				nLicType == ELicenseType.TrialCloudActivation ||
				nLicType == ELicenseType.SubscriptionCloudActivation ||
				nLicType == ELicenseType.EvaluationGeneric ||
				nLicType == ELicenseType.PermanentGeneric))
			{
				m_strMachineID = Holder161.vlo(m_strMachineID);

				strEncodedChecksum = strEncodedChecksum + m_strMachineID;
			}

			
			if (strPresumableSignature.Length != SIGNATURE_LENGTH)
			{
				return false;
			}



			str_Reported = MessageFormatter.FormatSingle(StringTable.GetResourceString(62265), strEncodedChecksum);

			LicenseManager.WriteLogEntry(str_Reported);

			//
			// Verify signature 
			//
			
			try
			{

			 // A false result or an exception from verification returns false before any field is
			 // parsed, so the fields keep their earlier values.
			 if (m_objCrypto.VerifyMessage(strPresumableSignature, strEncodedChecksum, LicenseManager.PublicKey) == false)
			 {
			 	str_Reported = MessageFormatter.FormatSingle(StringTable.GetResourceString(62775), LicenseManager.PublicKey);
			 	
			 	LicenseManager.WriteLogEntry(str_Reported);

			 	nResult = false;

			 }
				
			}
			catch
			{
				nResult = false;
			}



			LicenseManager.WriteLogEntry(string.Format(StringTable.GetResourceString(62956)));

			if (nResult == false)
			{
				str_Reported = string.Format(StringTable.GetResourceString(60767));

				LicenseManager.WriteLogEntry(str_Reported);

				m_bIsValid = false;

				return false;
			}
			

			//
			// Begin extracting license info from the license string
			//

			_ = strKey.Substring(nProductBuild, 16);

			string strLicense = strKey;

			LicenseManager.WriteLogEntry(MessageFormatter.FormatSingle(StringTable.GetResourceString(63707), strLicense));

			// Walks the key from the start with ProcessKey, in GenerateKey's order. Each optional
			// field is read only when its flag is set.
			int nDataPointer = 0;

			// Skips the type character, which already arrived as nLicType.
			ProcessKey(strLicense, 1, ref nDataPointer);

			string strPadding = HexPartsToDecimal(ProcessKey(strLicense, 1, ref nDataPointer), 1, 4);

			LicenseManager.WriteLogEntry(MessageFormatter.FormatSingle(StringTable.GetResourceString(59414), strPadding));

			// Skips the flag field, which was already parsed into lPackFlags.
			ProcessKey(strLicense, 2, ref nDataPointer);

			string strProductID = ProcessKey(strLicense, 2, ref nDataPointer);

			// Product and version characters are parsed as decimal. A letter left by zero
			// substitution makes Convert.ToInt32 throw into the outer catch.
			m_nProductID	= Convert.ToInt32(strProductID);

			string strMajorVersion = ProcessKey(strLicense, 2, ref nDataPointer);
	
			m_nMajorVersion = Convert.ToInt32(strMajorVersion);

			string strMinorVersion = ProcessKey(strLicense, 2, ref nDataPointer);

			m_nMinorVersion = Convert.ToInt32(strMinorVersion);

			// Default used when the key carries no license count.
			string strNumberOfLicenses = StringTable.GetResourceString(59426);

			if ((lPackFlags & FLAG_NUMBER_OF_LICENSES) == FLAG_NUMBER_OF_LICENSES)
			{
				string strEncodedNumberOfLicenses = LicStringtoHex(ProcessKey(strLicense, 4, ref nDataPointer));

				strNumberOfLicenses = HexPartsToDecimal(strEncodedNumberOfLicenses, 1, 4);
			}

			m_nNumberOfLicenses = Convert.ToInt32(strNumberOfLicenses);



			if ((lPackFlags & FLAG_EXPIRATION_DURATION) == FLAG_EXPIRATION_DURATION)
			{
				string strEncodedExpDuration = LicStringtoHex(ProcessKey(strLicense, 3, ref nDataPointer));
				string strDecodedExpDuration = HexPartsToDecimal(strEncodedExpDuration, 1, 3);
				// A decoded duration shorter than three characters marks the key invalid, but
				// parsing continues and the value is still stored.
				if (strDecodedExpDuration.Length < 3)
				{
					nResult = false;
				}
				m_nExpirationDuration = Convert.ToInt32(strDecodedExpDuration);
			}


			if ((lPackFlags & FLAG_FEATURES) == FLAG_FEATURES)
			{
				string strEncodedFeatures = ProcessKey(strLicense, 8, ref nDataPointer);

				string[] arrFeatures = new string[MAX_FEATURES];

				int iPos = 0;

				//
				// Each feature set takes two characters
				//

				for (int i = 0; i < MAX_FEATURES; i++)
				{
					// Each two-character set is restored with LicStringtoHex, then converted from
					// hex to decimal text.
					arrFeatures[i] = HexPartsToDecimal(LicStringtoHex(strEncodedFeatures.Substring(iPos, 2)), 1, 4);

					iPos += 2;
				}

				long iCurrentFeature = 0;

				for (int i = 0; i < MAX_FEATURES; i++)
				{
					// Feature values go to LicenseManager slots 0 to 3, not to m_Features. The
					// Features getter reads them back from there.
					LicenseManager.SetFeature(iCurrentFeature, Convert.ToInt32(arrFeatures[i]));

					iCurrentFeature++;
				}
			}


			if ((lPackFlags & FLAG_EXPIRATION_DATE) == FLAG_EXPIRATION_DATE)
			{
				string strEncodedExpiryDate = ProcessKey(strLicense, 5, ref nDataPointer);

				if (!StringChecks.IsNullOrEmpty(strEncodedExpiryDate))
				{
					int iPos = 0;

					int iSize = 1;

					// The month is a single character written without zero substitution, so it
					// skips LicStringtoHex.
					string strMonth = HexPartsToDecimal(strEncodedExpiryDate.Substring(iPos, iSize), 1, iSize);

					iPos += iSize;

					iSize = 2;

					string strDay = HexPartsToDecimal(LicStringtoHex(strEncodedExpiryDate.Substring(iPos, iSize)), 1, iSize);

					iPos += iSize;

					iSize = 2;

					string strYear = HexPartsToDecimal(LicStringtoHex(strEncodedExpiryDate.Substring(iPos, iSize)), 1, iSize);

					int Day = Convert.ToInt32(strDay);

					int Month = Convert.ToInt32(strMonth);

					int Year = Convert.ToInt32(strYear) + 2000;

					// Out-of-range parts leave the date unchanged. A day of 31 in a 30-day month
					// passes this check, but the DateTime constructor then throws, and the outer
					// catch marks the key invalid.
					if ((Day >= 1 && Day <= 31) &&
						(Month >= 1  && Month <= 12) &&
						(Year >= 1999) &&
						(Year < 3000))
					{
						// 23:59:59 makes the expiry cover the whole last day.
						m_dtExpirationDate = new DateTime(Year, Month, Day, 23, 59, 59);
					}
				}
			}

			if (nResult == false)
			{
				str_Reported = string.Format(StringTable.GetResourceString(60767));

				LicenseManager.WriteLogEntry(str_Reported);
			}
			else
			{
				str_Reported = string.Format(StringTable.GetResourceString(60729));

				LicenseManager.WriteLogEntry(str_Reported);
			}

			// The only place validity becomes true. A too-short duration still leaves it false
			// here.
			m_bIsValid = nResult;

			}
			catch (Exception ex)
			{
				// Any parse or conversion exception logs the text and returns false with validity
				// cleared.
				str_Reported = string.Format(StringTable.GetResourceString(60682) + ExceptionFormatter.GetExceptionText(ex));

				LicenseManager.WriteLogEntry(str_Reported);
				m_bIsValid = false;
				return false;
	
			}

			return nResult;
		}

		#endregion

		#region Public Interface

		

		/// <summary>
		/// Reflects the last PhaseThreeDecode run. Initialize, ResetState and LoadFromKey clear it
		/// first.
		/// </summary>
		public override bool IsValid()
		{
			return m_bIsValid;
		}


		public override string Prefix()
		{			
			return prefix;
		}


		public override uint LicenseID()
		{			
			return licenseID;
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
		/// Reads from the LicenseManager, where PhaseThreeDecode stores the decoded sets.
		/// </summary>
		public override int Features(int featureSet)
		{
			return LicenseManager.GetFeatures(featureSet);
		}


		public override int ExpirationMonth
		{
			get
			{
				// Returns -1 when no expiry date is set, as do ExpirationYear and ExpirationDay.
				if (m_dtExpirationDate != DateTime.MinValue)
				{					
					return m_dtExpirationDate.Month;
				}

				return -1;
			}
		}

		public override int ExpirationYear
		{
			get
			{
				if (m_dtExpirationDate != DateTime.MinValue)
				{

					return m_dtExpirationDate.Year;
				}

				return -1;
			}
		}

		public override int ExpirationDay
		{
			get
			{
				if (m_dtExpirationDate != DateTime.MinValue)
				{
					return m_dtExpirationDate.Day;
				}

				return -1;
			}
		}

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

		public override string MachineID
		{
			get
			{
				return m_strMachineID;
			}
			// PhaseThreeDecode may replace this value with its transformed form for machine-bound
			// types.
			set
			{
				m_strMachineID = value;
			}
		}


		public override ELicenseType LicenseType
		{
			get
			{
				return m_nLicType;
			}
		}


		public override bool IsEvaluation
		{
			get
			{
				return m_bEvaluation;
			}

		}

		/// <summary>
		/// Supplies logging, the public and private keys, and feature storage to every encode and
		/// decode path.
		/// </summary>
		public LicenceManager LicenseManager
		{
			get 
			{
				return m_objLicenseManager;
			}

			set 
			{
				m_objLicenseManager = value;
			}
		}

		#endregion
	}
}
// END OF FILE
