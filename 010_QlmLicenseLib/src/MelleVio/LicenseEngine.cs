/*
 * Builds signed license key strings and reads them back into license fields. On the issuing side,
 * SetLicenseDetails or ApplyLicenseData fill the fields. BuildLicenseData packs them into a type
 * character, a flag byte and optional count, duration, feature and date blocks. CreateLicenseKey
 * signs that text with the manager's private key, appends the signature and permutes the first 25
 * characters through xorLocation. On the reading side, Decode undoes that permutation, and
 * VerifyLicense checks the trailing 16-character signature against the public key, then parses the
 * blocks in the same order back into the fields the properties expose; zeros in most numeric
 * blocks are swapped for letters by EncodeZeros and restored by DecodeZeros.
 */
using System;
using System.Text;
using System.Collections;

namespace MelleVio
{
	public class LicenseEngine: LicenseEngineBase
	{
		const int DECODE = 21;
		const int DECRYPTED_BUF_SIZE = 26;
		const int KEY_MAJOR_VERSION = 2;
		const int KEY_MINOR_VERSION = 5;
		const int KEY_PRODUCT_ID = 4;
		const int DATA_EXPIRY_DATE = 6;
		const int DATA_EXPIRY_DURATION = 4;
		const int DATA_LICENSE_COUNT = 4;
		const int DATA_ENCRYPTION_PWD = 6;
		const int DATA_MACHINE_ID = 17;
		const int DATA_FEATURE_SET = 4;
		const int DATA_EVALUATION_TYPE = 4;
		const int DATA_ENCRYPTED_BLOCK = 3;
		const int LICENSE_KEY_MAX_LINE_LENGTH = 13;
		const int DATA_MACHINE_ID_LENGTH = 6;

		const int MAX_TITLED_LICENSE_LINES = 16;

		const int DATA_ENCRYPTED_BLOCK_LEN = 2;
		const int MACHINEID_LEN_W = 2;

		const char DIVIDER_CHAR = '-';
		const string DIVIDER_STRING = "-";
		const char CHAR_R = 'R';

		internal const char BACK_SLASH_CHAR = '\\';
		internal const string BACK_SLASH_STRING = "\\";
		internal const char CHAR_1 = '1';
		internal const char CHAR_2 = '2';
		internal const char CHAR_5 = '5';
		internal const char CHAR_6 = '6';
		internal const char CHAR_7 = '7';
		internal const char CHAR_M = 'M';
		internal const string CHECK_MINUTES_STRING = "9";
		internal const string CHECK_SECONDS_STRING = "8";
		internal const string CHECK_VERSION_STRING = "7";
		const int CHECK_MINUTES_MAX = 8;
		const int CHECK_SECONDS_MAX = 16;

		const int BITFLAG_LICENSE_COUNT = 0x0001;
		const int BITFLAG_EXPIRY_DURATION = 0x0002;
		const int BITFLAG_COMPUTER_NAME = 0x0004;
		const int BITFLAG_COMPUTER_ID = 0x0008;
		const int BITFLAG_MACHINE_CODE = 0x0010;
		const int BITFLAG_COMPUTER_NAME_LONG = 0x0020;
		const int BITFLAG_ACTIVATION = 0x0040;
		const int BITFLAG_ENCRYPTION_PWD = 0x0080;

		/// <summary>
		/// Count of feature values, both in the feature block (two characters each, eight in all)
		/// and in the id array.
		/// </summary>
		const int NO_IDS = 4;
		const int VENDOR_ID_DECODE_START = 0;
		/// <summary>
		/// Width of the duration block VerifyLicense reads when flag 4 is set.
		/// </summary>
		const int DATA_DURATION_LENGTH = 3;
		const int DATA_VERSION_LENGTH = 6;
		/// <summary>
		/// Number of leading characters CreateLicenseKey permutes through xorLocation and Decode
		/// puts back; characters past this index stay where they are.
		/// </summary>
		const int SCRAMBLED_LENGTH = 25;

		/// <summary>
		/// Signs license text in CreateLicenseKey and checks signatures in VerifyLicense.
		/// </summary>
		EvmeVia.ObvaRa _decoder;
		/// <summary>
		/// Permutation for the first SCRAMBLED_LENGTH characters: key position i holds data
		/// character xorLocation[i]. Both CreateLicenseKey and Decode index it directly, so it must
		/// hold SCRAMBLED_LENGTH entries.
		/// </summary>
		int [] xorLocation;
		int [] computerIdPos;
		/// <summary>
		/// Character code of the next letter EncodeZeros writes in place of a '0'; it carries over
		/// between calls, so zeros in successive blocks and keys get different letters.
		/// </summary>
		int iVersion;
		string sPwd;
		uint _licenseID;
		int _productId;
		int iMajorVersion;
		int iMinorVersion;
		int [] idArray;
		DateTime expiryDate;
		int iDuration;
		int iLicenseCount;
		bool bValidLicense;
		string _encryptionKey;
		string _machineId;
		ELicenseType iLicenseType;
		bool _isEvaluation;
		/// <summary>
		/// Set by SetLicenseDetails from the given sequence number or, when that is zero, from the
		/// clock.
		/// </summary>
		uint iBaseSequenceNum;

		LicenceManager LicenceMgr;

		/// <summary>
		/// Copies issuing parameters into the fields and clears the license id, validity and
		/// evaluation flags, then lets DetermineEvaluation set the evaluation flag from the expiry
		/// date or duration and remap the license type.
		/// </summary>
		internal void ApplyLicenseData(
			string pPrefix,
			int pProductId,
			int pMajorVersion,
			int pMinorVersion,
			int[] pIDs,
			string pEncryptionKey,
			DateTime pExpiryDate,
			int pDuration,
			int pLicenseCount,
			ELicenseType pLicenseType,
			string pMachineId)
		{
			sPwd = pPrefix;
			_productId = pProductId;
			iMajorVersion = pMajorVersion;
			iMinorVersion = pMinorVersion;
			idArray = pIDs;
			_encryptionKey = pEncryptionKey;
			expiryDate = DateTime.MinValue;
			iDuration = pDuration;
			iLicenseCount = pLicenseCount;
			iLicenseType = pLicenseType;
			_machineId = pMachineId;
			_licenseID = 0;
			bValidLicense = false;
			_isEvaluation = false;
			expiryDate = pExpiryDate;
			// Must run after expiryDate and iDuration are assigned, since both decide whether the
			// type moves to its trial or subscription form.
			DetermineEvaluation();
		}

		/// <summary>
		/// Returns the fields to empty defaults: no versions, four zero ids, no expiry, duration
		/// -1, one license, the generic permanent type and product -1.
		/// </summary>
		internal void ResetState()
		{
			iMajorVersion = 0;
			iMinorVersion = 0;
			idArray = new int[NO_IDS];
			_encryptionKey = string.Empty;
			expiryDate = DateTime.MinValue;
			iDuration = -1;
			iLicenseCount = 1;
			iLicenseType = ELicenseType.PermanentGeneric;
			_machineId = string.Empty;
			_productId = -1;
			_licenseID = 0;
			bValidLicense = false;
			_isEvaluation = false;
			// With no expiry and a negative duration, DetermineEvaluation leaves the evaluation
			// flag false and only applies its permanent mapping.
			DetermineEvaluation();
		}

		/// <summary>
		/// Resets the parsed fields and verifies the given text directly, without Decode's
		/// unscrambling or type-character parsing, using no encryption key and the generic
		/// permanent type; the product id and license id are not cleared here.
		/// </summary>
		internal void InitializeFromKey(string sLicenseKey)
		{
			iMajorVersion = 0;
			iMinorVersion = 0;
			idArray = new int[NO_IDS];
			_encryptionKey = string.Empty;
			expiryDate = DateTime.MinValue;
			iDuration = -1;
			iLicenseCount = 1;
			_machineId = string.Empty;
			bValidLicense = false;
			iLicenseType = ELicenseType.PermanentGeneric;
			_isEvaluation = false;
			// The result is not returned; callers read it afterwards through IsValid.
			VerifyLicense(sLicenseKey, "", "", ELicenseType.PermanentGeneric);
		}

		/// <summary>
		/// Decode encoded string
		/// </summary>
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			// A null or empty key is rejected before any field is touched, so earlier parse
			// results remain.
			if (string.IsNullOrEmpty(encKey))
			{
				return false;
			}
			ELicenseType iLicType;
			bool bTitled;
			string sDecoded, typeCode;
			StringBuilder sBuilder;
			int iLength;
			char cRevCode;
			int pos;

			var strEncKey = encKey;

			// The stripped copy is what gets unscrambled and verified, while the trace and the
			// type parsing below use the key as passed.
			strEncKey = strEncKey.Replace(StringResources.GetString(25750), "");
			LicenceMgr.TraceStatement(string.Format(StringResources.GetString(25890), encKey));

			iLicType = ELicenseType.PermanentGeneric;
			bTitled = false;
			// bTitled starts false and ParseLicenseType only ever sets it to true, for trial and
			// evaluation types.
			ParseLicenseType(encKey, ref iLicType, ref bTitled);

			cRevCode = strEncKey[0];
			typeCode = cRevCode.ToString();

			sDecoded = strEncKey;
			sBuilder = new StringBuilder(strEncKey);
			LicenceMgr.TraceStatement(string.Format(StringResources.GetString(25736), sDecoded));

			iLength = strEncKey.Length;
			// Keys shorter than 24 characters are verified as given, with no unscrambling.
			if (iLength >= 24)
			{
				// Inverse of the scrambling in CreateLicenseKey: character i of the key goes back
				// to data position xorLocation[i]. Sources or targets past the key's end are
				// skipped rather than failing.
				for (int i = 0; i < SCRAMBLED_LENGTH; i++)
				{
					if (i >= strEncKey.Length)
					{
						continue;
					}
					char c = strEncKey[i];
					pos = xorLocation[i];
					if (pos >= iLength)
					{
						continue;
					}
					sBuilder[pos] = c;
				}
				sDecoded = sBuilder.ToString();
			}

			LicenceMgr.TraceStatement(string.Format(StringResources.GetString(25772), sDecoded));

			// The evaluation flag comes from the type character here, not from the parsed expiry
			// or duration.
			SetEvaluation(bTitled);
			return VerifyLicense(sDecoded, strEncryptionKey, typeCode, iLicType);
		}

		/// <summary>
		/// Produces licenceCount freshly built keys, or an empty list when the manager has no
		/// private key.
		/// </summary>
		internal ArrayList CollectComponentNames(int licenceCount)
		{
			string strValue;
			int iLoopCount=0;
			ArrayList activeLicences = new ArrayList();
			if (string.IsNullOrEmpty(LicenceMgr.PrivateKey)) return activeLicences;

			string strCopyLicense = string.Empty;

			// Each pass either builds a key or, once a non-empty key is held, stores and counts
			// it; an empty key from CreateLicenseKey, returned when signing yields nothing, is
			// simply rebuilt on the next pass.
			while (iLoopCount < licenceCount)
			{
				if (strCopyLicense.Length == 0)
				{
					// Built anew for every key, so EncodeZeros continues its letter rotation and
					// zero letters differ between keys.
					strValue = BuildLicenseData();
					strCopyLicense = CreateLicenseKey(strValue);
				}
				else
				{
					activeLicences.Add(strCopyLicense);
					strCopyLicense = string.Empty;
					iLoopCount++;
				}
			}

			return activeLicences;
		}

		/// <summary>
		/// Reads the license type from the first character of the line.
		/// </summary>
		internal static void ParseLicenseType(string pstrLicenseLine, ref ELicenseType iLicType, ref bool bTitled)
		{
			ELicenseType iLicenseType = ELicenseType.PermanentGeneric;

			try
			{
				// An empty or null line throws here; the catch keeps the generic permanent type.
				iLicenseType = (ELicenseType)pstrLicenseLine[0];
			}
			catch { }

			iLicType =  iLicenseType;

			// Next condition to check if this license is titled one
			switch (iLicType)
			{
				case ELicenseType.TrialFloatingComputerKey:
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.TrialCloudComputerKey:
				case ELicenseType.TrialComputerKey:
				case ELicenseType.TrialActivation:
				case ELicenseType.EvaluationGeneric:
				case ELicenseType.TrialCloudActivation:
				case ELicenseType.EvaluationComputerName:
					// Only set to true; any other type leaves the caller's value untouched.
					bTitled = true;
					break;
				default:
					break;
				}

			return;
		}

		internal bool SetLicenseDetails(
			string pPrefix,
			uint pSequenceNumber,
			int pProductId,
			int pMajorVersion,
			int pMinorVersion,
			int[] pIDs,
			string pEncryptionKey,
			DateTime pExpiryDate,
			int pDuration,
			int pLicenseCount,
			ELicenseType pLicenseType,
			string pMachineId)
		{
			// A zero sequence number means none was supplied; the current tick count is used
			// instead, with the cast keeping its low 32 bits.
			if (pSequenceNumber != 0)
			{
				iBaseSequenceNum = pSequenceNumber;
			}
			else
			{
				DateTime now = DateTime.Now;
				iBaseSequenceNum = (uint)now.Ticks;
			}

			ApplyLicenseData(pPrefix, pProductId, pMajorVersion, pMinorVersion, pIDs, pEncryptionKey, pExpiryDate, pDuration, pLicenseCount, pLicenseType, pMachineId);
			// Always reports success.
			return true;
		}

		#region Build License Data

		/// <summary>
		/// Build the data block of a license key
		/// </summary>
		private string BuildLicenseData()
		{
			int bitFlags = 0, licenseCount, i;
			string countText;
			int month = 0, day = 0, year = 0;
			StringBuilder builder = new StringBuilder();

			// Product, major and minor version come first; VerifyLicense reads each back as two
			// decimal characters, and these three are not zero-encoded.
			builder.Append(FormatNumber(ProductID, StringResources.GetString(26555)));
			builder.Append(FormatNumber(MajorVersion, StringResources.GetString(26555)));
			builder.Append(FormatNumber(MinorVersion, StringResources.GetString(26555)));

			// A count of one is omitted and flag 2 stays clear; VerifyLicense then falls back to
			// its default count text.
			licenseCount = iLicenseCount;
			if (licenseCount > 1)
			{
				countText = FormatNumber(licenseCount, StringResources.GetString(26552));
				builder.Append(EncodeZeros(countText));
				bitFlags |= 2;
			}

			bool evaluation = IsEvaluation;
			// Duration is only written for evaluation licenses with a positive duration.
			if (evaluation && ExpirationDuration > 0)
			{
				int duration = ExpirationDuration;
				// 4095 is the largest value three hex digits hold, matching the three-character
				// duration block VerifyLicense reads under flag 4.
				if (duration > 4095)
				{
					duration = 4095;
				}
				string durationText = FormatNumber(duration, StringResources.GetString(26558));
				builder.Append(EncodeZeros(durationText));
				bitFlags |= 4;
			}

			// Flag 1 is set when any of the four features is non-zero; then all four are written,
			// zeros included, so the block has a fixed size.
			for (i = 0; i < NO_IDS; i++)
			{
				if (LicenceMgr.Feature(i) != 0)
				{
					bitFlags |= 1;
				}
			}

			if ((bitFlags & 1) == 1)
			{
				for (i = 0; i < NO_IDS; i++)
				{
					string featureText = FormatNumber(LicenceMgr.Feature(i), StringResources.GetString(26536));
					builder.Append(EncodeZeros(featureText));
				}
			}

			if (evaluation)
			{
				DateTime expiry = ExpirationDate;
				// Only expiry years strictly between 2000 and 3000 are written; the year is stored
				// as an offset from 2000 and capped at 255, the largest two-hex-digit value.
				if (expiry != DateTime.MinValue && expiry.Year > 2000 && expiry.Year < 3000)
				{
					bitFlags |= 8;

					day = ExpirationDay;
					month = ExpirationMonth;
					year = ExpirationYear;
					year -= 2000;
					if (year > 255)
					{
						year = 255;
					}

					// The month is not zero-encoded because VerifyLicense reads its single
					// character as hex without DecodeZeros.
					builder.Append(FormatNumber(month, StringResources.GetString(26492)));
					builder.Append(EncodeZeros(FormatNumber(day, StringResources.GetString(26536))));
					builder.Append(EncodeZeros(FormatNumber(year, StringResources.GetString(26536))));
				}
			}

			// Prefixes are inserted in reverse, so the final layout is type character, the
			// formatted 8, the flag byte, then the blocks above. Example: a count above one plus
			// features gives flags 3, and VerifyLicense then expects 10 + 4 + 8 = 22 signed
			// characters.
			builder.Insert(0, EncodeZeros(FormatNumber(bitFlags, StringResources.GetString(26536))));
			builder.Insert(0, FormatNumber(8, StringResources.GetString(26492)));
			builder.Insert(0, (char)iLicenseType);

			return builder.ToString();
		}

		#endregion

		#region Create License Key

		/// <summary>
		/// Sign the license data and scramble the result into a license key
		/// </summary>
		private string CreateLicenseKey(string licenseData)
		{
			// Stays empty, and is returned empty, when signing yields nothing.
			string licenseKey = string.Empty;
			string machineId = MachineID;
			LicenceMgr.TraceStatement(string.Concat(StringResources.GetString(26236), LicenceMgr.PublicKey));
			ELicenseType licenseType = LicenseType;
			string signedData = licenseData;

			// For types outside this list, a non-empty machine id is uppercased and appended to
			// the signed text but not to the key, so the key only verifies against the same
			// machine id.
			if (licenseType != ELicenseType.PermanentGeneric
				&& licenseType != ELicenseType.PermanentActivation
				&& licenseType != ELicenseType.SubscriptionActivation
				&& licenseType != ELicenseType.TrialActivation
				&& licenseType != ELicenseType.PermanentFloatingActivation
				&& licenseType != ELicenseType.TrialFloatingActivation
				&& licenseType != ELicenseType.SubscriptionFloatingActivation
				&& licenseType != ELicenseType.PermanentCloudActivation
				&& licenseType != ELicenseType.TrialCloudActivation
				&& licenseType != ELicenseType.SubscriptionCloudActivation
				&& !string.IsNullOrEmpty(machineId))
			{
				machineId = machineId.ToUpper();
				signedData = signedData + machineId;
			}

			string signature = _decoder.Sign(signedData, LicenceMgr.PrivateKey);
			if (!string.IsNullOrEmpty(signature))
			{
				// The signature goes at the end; VerifyLicense takes the last 16 characters as the
				// signature.
				licenseData = licenseData + signature;
				StringBuilder scrambled = new StringBuilder(licenseData.Length);
				int length = licenseData.Length;

				// Output position i takes data character xorLocation[i]; the data must be at least
				// SCRAMBLED_LENGTH long and every entry must index inside it.
				for (int i = 0; i < SCRAMBLED_LENGTH; i++)
				{
					char c = licenseData[xorLocation[i]];
					scrambled.Insert(i, c.ToString());
				}

				// Characters from SCRAMBLED_LENGTH on are copied unchanged.
				for (int i = SCRAMBLED_LENGTH; i < length; i++)
				{
					char c = licenseData[i];
					scrambled.Insert(i, c.ToString());
				}

				licenseKey = scrambled.ToString();
			}

			LicenceMgr.TraceStatement(string.Concat(StringResources.GetString(26124), licenseKey));
			return licenseKey;
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Convert each hex chunk of the text to a zero padded decimal number
		/// </summary>
		private string HexToDecimal(string text, int parts, int width)
		{
			string result = string.Empty;
			// Splits the text into equal chunks; any remainder from the division is dropped.
			// Callers here always pass parts = 1.
			int chunkLength = text.Length / parts;
			int offset = 0;

			for (int n = 0; n < parts; n++)
			{
				string chunk = text.Substring(offset, chunkLength);
				if (chunk.Length != 0)
				{
					// A non-hex chunk throws FormatException, which VerifyLicense's outer catch
					// turns into a failed result. Example: "1F" parses to 31.
					uint value = Convert.ToUInt32(chunk, 16);
					// The width is placed into the resource format first, then the value is
					// formatted with the result.
					string formatted = string.Format(string.Format(StringResources.GetString(39565), width), value);
					result = result + formatted;
				}
				offset += chunkLength;
			}

			return result;
		}

		private void SetEvaluation(bool evaluation)
		{
			_isEvaluation = evaluation;
		}

		private string FormatNumber(int value, string format)
		{
			return value.ToString(format);
		}

		/// <summary>
		/// Replace every '0' with a rotating letter
		/// </summary>
		private string EncodeZeros(string text)
		{
			StringBuilder result = new StringBuilder();

			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '0')
				{
					// Example: with iVersion at 'H', the zero becomes 'H' and the next letter is
					// 'J', since 'I' is skipped; after 'Z' the rotation restarts at 'G'. Once in G
					// to Z it stays there, which DecodeZeros relies on to tell these letters from
					// hex digits.
					result.Append((char)iVersion);
					iVersion++;
					if (iVersion > 'Z')
					{
						iVersion = 'G';
					}
					else if (iVersion == 'I' || iVersion == 'L' || iVersion == 'O')
					{
						iVersion++;
					}
				}
				else
				{
					result.Append(c);
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Turn the letters used for '0' back into '0'
		/// </summary>
		private string DecodeZeros(string text)
		{
			StringBuilder result = new StringBuilder();

			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				// Hex digits 0-9 and A-F are all below 'G' and pass through; every other
				// character, including the zero letters and lowercase letters, becomes '0'.
				if (c < 'G')
				{
					result.Append(c);
				}
				else
				{
					result.Append('0');
				}
			}

			return result.ToString();
		}

		/// <summary>
		/// Set the evaluation flag and adjust the license type accordingly
		/// </summary>
		private void DetermineEvaluation()
		{
			// Only ever sets the flag to true; callers clear it beforehand.
			if (expiryDate != DateTime.MinValue)
			{
				_isEvaluation = true;
			}

			if (iDuration > 0)
			{
				_isEvaluation = true;
			}

			if (_isEvaluation)
			{
				// Switches on the type's character code. Example: a code of 'U' with a positive
				// duration becomes TrialComputerKey. Codes not listed keep their type.
				switch ((char)iLicenseType)
				{
					case 'A':
					case 'B':
						iLicenseType = ELicenseType.TrialActivation;
						break;
					case 'C':
						iLicenseType = ELicenseType.EvaluationComputerName;
						break;
					case 'F':
						iLicenseType = ELicenseType.SubscriptionActivation;
						break;
					case 'G':
						iLicenseType = ELicenseType.EvaluationGeneric;
						break;
					case 'J':
						iLicenseType = ELicenseType.SubscriptionComputerKey;
						break;
					case 'L':
						iLicenseType = ELicenseType.TrialFloatingActivation;
						break;
					case 'M':
						iLicenseType = ELicenseType.SubscriptionFloatingActivation;
						break;
					case 'P':
						iLicenseType = ELicenseType.TrialFloatingComputerKey;
						break;
					case 'Q':
						iLicenseType = ELicenseType.SubscriptionFloatingComputerKey;
						break;
					case 'S':
						iLicenseType = ELicenseType.TrialCloudActivation;
						break;
					case 'T':
						iLicenseType = ELicenseType.SubscriptionCloudActivation;
						break;
					case 'U':
						iLicenseType = ELicenseType.TrialComputerKey;
						break;
					case 'X':
						iLicenseType = ELicenseType.TrialCloudComputerKey;
						break;
					case 'Y':
						iLicenseType = ELicenseType.SubscriptionCloudComputerKey;
						break;
				}
				return;
			}

			// Without an expiry or duration, trial and subscription codes collapse to their
			// permanent family; for example 'S' and 'T' become PermanentCloudActivation.
			switch ((char)iLicenseType)
			{
				case 'A':
				case 'B':
				case 'F':
					iLicenseType = ELicenseType.PermanentActivation;
					break;
				case 'C':
					iLicenseType = ELicenseType.PermanentComputerName;
					break;
				case 'G':
					iLicenseType = ELicenseType.PermanentGeneric;
					break;
				case 'J':
				case 'U':
				case 'V':
					iLicenseType = ELicenseType.PermanentComputerKey;
					break;
				case 'K':
				case 'L':
				case 'M':
					iLicenseType = ELicenseType.PermanentFloatingActivation;
					break;
				case 'N':
				case 'P':
				case 'Q':
					iLicenseType = ELicenseType.PermanentFloatingComputerKey;
					break;
				case 'R':
				case 'S':
				case 'T':
					iLicenseType = ELicenseType.PermanentCloudActivation;
					break;
				case 'W':
				case 'X':
				case 'Y':
					iLicenseType = ELicenseType.PermanentCloudComputerKey;
					break;
			}
		}

		/// <summary>
		/// Read the next token of the given length and advance the position
		/// </summary>
		private string ReadToken(string text, int length, ref int position)
		{
			// Past the end it returns an empty string and leaves position unchanged; later parsing
			// in VerifyLicense then fails or, for the date block, is skipped.
			if (position + length > text.Length)
			{
				return string.Empty;
			}
			string token = text.Substring(position, length);
			position = position + length;
			return token;
		}

		#endregion

		/// <summary>
		/// Verify the signature of the license data and extract its values.
		/// </summary>
		private bool VerifyLicense(
			string licenseData,
			string pstrEncryptionKey,
			string typeCode,
			ELicenseType iTypeLicense
		)
		{
			// valid only drops to false on a failed signature or short duration text; parsing
			// continues so the fields are filled even for a rejected key.
			bool valid = true;
			bValidLicense = false;
			// The type comes from the caller; Decode passes the one parsed from the key's first
			// character.
			iLicenseType = iTypeLicense;

			try
			{
				int length = licenseData.Length;
				if (length == 0)
				{
					LicenceMgr.TraceStatement(string.Format(StringResources.GetString(38280)));
					return false;
				}

				// Anything shorter than 17 characters cannot hold a 16-character signature plus
				// data.
				if (length < 17)
				{
					LicenceMgr.TraceStatement(string.Format(StringResources.GetString(38210)));
					return false;
				}

				if (string.IsNullOrEmpty(LicenceMgr.PublicKey))
				{
					LicenceMgr.TraceStatement(string.Format(StringResources.GetString(38194)));
					return false;
				}

				// Characters 2 and 3 are the flag byte in hex, with zero letters restored first.
				// Each flag adds the width of its block to the 10 fixed characters.
				long flags = Convert.ToInt64(DecodeZeros(licenseData.Substring(2, 2)), 16);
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

				if (licenseData.Length < dataLength)
				{
					LicenceMgr.TraceStatement(string.Format(StringResources.GetString(38089)));
					return false;
				}

				// Only the fixed part and flagged blocks are signed; the signature is taken from
				// the last 16 characters regardless of what lies between.
				string signedData = licenseData.Substring(0, dataLength);
				string signature = licenseData.Substring(length - 16, 16);

				// Types in this list, activation kinds and EvaluationGeneric, are checked without
				// a machine id; others append the uppercased id as CreateLicenseKey does when
				// signing.
				if (_machineId.Length > 0
					&& iTypeLicense != ELicenseType.PermanentGeneric
					&& iTypeLicense != ELicenseType.PermanentActivation
					&& iTypeLicense != ELicenseType.SubscriptionActivation
					&& iTypeLicense != ELicenseType.TrialActivation
					&& iTypeLicense != ELicenseType.PermanentFloatingActivation
					&& iTypeLicense != ELicenseType.TrialFloatingActivation
					&& iTypeLicense != ELicenseType.SubscriptionFloatingActivation
					&& iTypeLicense != ELicenseType.PermanentCloudActivation
					&& iTypeLicense != ELicenseType.TrialCloudActivation
					&& iTypeLicense != ELicenseType.SubscriptionCloudActivation
					&& iTypeLicense != ELicenseType.EvaluationGeneric)
				{
					// The uppercased id is stored back into _machineId.
					_machineId = _machineId.ToUpper();
					signedData = signedData + _machineId;
				}

				if (signature.Length != 16)
				{
					return false;
				}

				LicenceMgr.TraceStatement(string.Format(StringResources.GetString(38033), signedData));

				try
				{
					// A false result or an exception from the check marks the key invalid but does
					// not stop parsing.
					if (!_decoder.Verify(signature, signedData, LicenceMgr.PublicKey))
					{
						LicenceMgr.TraceStatement(string.Format(StringResources.GetString(36115), LicenceMgr.PublicKey));
						valid = false;
					}
				}
				catch
				{
					valid = false;
				}

				LicenceMgr.TraceStatement(string.Format(StringResources.GetString(35665)));

				licenseData.Substring(dataLength, 16);
				// Parsing runs over the whole string with a position cursor.
				string data = licenseData;
				LicenceMgr.TraceStatement(string.Format(StringResources.GetString(33074), data));

				int position = 0;
				// Skips the type character, reads the key version character, then skips the flag
				// byte already read above.
				ReadToken(data, 1, ref position);
				string keyVersion = HexToDecimal(ReadToken(data, 1, ref position), 1, 4);
				LicenceMgr.TraceStatement(string.Format(StringResources.GetString(33254), keyVersion));
				ReadToken(data, 2, ref position);

				// Product and versions are plain decimal, two characters each; a non-digit throws
				// and the outer catch returns false.
				_productId = int.Parse(ReadToken(data, 2, ref position));
				iMajorVersion = int.Parse(ReadToken(data, 2, ref position));
				iMinorVersion = int.Parse(ReadToken(data, 2, ref position));

				// Without flag 2 the count comes from a resource default text.
				string countText = StringResources.GetString(34426);
				if ((flags & 2L) == 2L)
				{
					string countHex = DecodeZeros(ReadToken(data, 4, ref position));
					countText = HexToDecimal(countHex, 1, 4);
				}
				iLicenseCount = int.Parse(countText);

				if ((flags & 4L) == 4L)
				{
					string durationHex = DecodeZeros(ReadToken(data, DATA_DURATION_LENGTH, ref position));
					string durationText = HexToDecimal(durationHex, 1, 3);
					// A duration text under three characters marks the key invalid, though the
					// value is still stored.
					if (durationText.Length < 3)
					{
						valid = false;
					}
					iDuration = int.Parse(durationText);
				}

				if ((flags & 1L) == 1L)
				{
					// Eight characters, two hex digits per feature, each zero-decoded; values go
					// to the manager only after all four have parsed.
					string featureBlock = ReadToken(data, 8, ref position);
					string[] featureValues = new string[NO_IDS];
					int offset = 0;
					for (int i = 0; i < NO_IDS; i++)
					{
						string featureHex = DecodeZeros(featureBlock.Substring(offset, 2));
						offset += 2;
						featureValues[i] = HexToDecimal(featureHex, 1, 4);
					}

					for (int i = 0; i < NO_IDS; i++)
					{
						LicenceMgr.SetFeature(i, int.Parse(featureValues[i]));
					}
				}

				if ((flags & 8L) == 8L)
				{
					// Layout: one hex month character, then two zero-encoded hex characters each
					// for the day and the year offset.
					string dateBlock = ReadToken(data, 5, ref position);
					if (!string.IsNullOrEmpty(dateBlock))
					{
						int offset = 0;
						int partLength = 1;
						string monthText = HexToDecimal(dateBlock.Substring(offset, partLength), 1, partLength);
						offset += partLength;

						partLength = 2;
						string dayHex = DecodeZeros(dateBlock.Substring(offset, partLength));
						string dayText = HexToDecimal(dayHex, 1, partLength);
						offset += partLength;

						partLength = 2;
						string yearHex = DecodeZeros(dateBlock.Substring(offset, partLength));
						string yearText = HexToDecimal(yearHex, 1, partLength);

						int day = int.Parse(dayText);
						int month = int.Parse(monthText);
						int year = int.Parse(yearText) + 2000;

						// Out-of-range parts leave expiryDate unchanged; a valid date is set to
						// 23:59:59 so its last day counts in full. Example: a day block of "1F"
						// gives day 31.
						if (day >= 1 && day <= 31
							&& month >= 1 && month <= 12
							&& year >= 1999 && year < 3000)
						{
							expiryDate = new DateTime(year, month, day, 23, 59, 59);
						}
					}
				}

				if (!valid)
				{
					LicenceMgr.TraceStatement(string.Format(StringResources.GetString(32968)));
				}
				else
				{
					LicenceMgr.TraceStatement(string.Format(StringResources.GetString(32913)));
				}
				// Stored only when parsing finished; any exception clears the flag and returns
				// false.
				bValidLicense = valid;
			}
			catch (Exception ex)
			{
				LicenceMgr.TraceStatement(string.Format(StringResources.GetString(32869) + ex.Message));
				bValidLicense = false;
				return false;
			}

			return valid;
		}

		public override bool IsValid()
		{
			return bValidLicense;
		}

		public override string Prefix()
		{
			return sPwd;
		}

		public override UInt32 LicenseID()
		{
			return _licenseID;
		}

		public override int ProductID
		{
			get { return _productId; }
		}

		public override int MajorVersion
		{
			get { return iMajorVersion; }
		}

		public override int MinorVersion
		{
			get { return iMinorVersion; }
		}

		/// <summary>
		/// Feature values live in the manager, so they reflect whatever was last verified or set
		/// there.
		/// </summary>
		public override int Features(int featureSet)
		{
			return LicenceMgr.Feature(featureSet);
		}

		/// <summary>
		/// Expiry parts report -1 when no expiry date is set.
		/// </summary>
		public override Int32 ExpirationMonth
		{
			get
			{
				if (expiryDate != DateTime.MinValue)
				{
					return expiryDate.Month;
				}
				return -1;
			}
		}

		public override Int32 ExpirationYear
		{
			get
			{
				if (expiryDate != DateTime.MinValue)
				{
					return expiryDate.Year;
				}
				return -1;
			}
		}

		public override int ExpirationDay
		{
			get
			{
				if (expiryDate != DateTime.MinValue)
				{
					return expiryDate.Day;
				}
				return -1;
			}
		}

		public override DateTime ExpirationDate
		{
			get
			{
				return expiryDate;
			}
		}

		public override int ExpirationDuration
		{
			get { return iDuration; }
		}

		public override int NumberOfLicenses
		{ get { return iLicenseCount; } }

		public override string EncryptionKey
		{ get { return _encryptionKey; } }

		/// <summary>
		/// CreateLicenseKey and VerifyLicense read this for machine binding; VerifyLicense may
		/// store it uppercased.
		/// </summary>
		public override string MachineID
		{
			get { return _machineId; }
			set { _machineId = value; }
		}

		public override ELicenseType LicenseType
		{ get { return iLicenseType; } }

		public override Boolean IsEvaluation
		{ get { return _isEvaluation; } }

		/// <summary>
		/// Must be set before Decode, InitializeFromKey or CollectComponentNames run, since they
		/// trace, read keys and store features through it.
		/// </summary>
		public LicenceManager LicenseManager
		{
			get { return LicenceMgr; }
			set { LicenceMgr = value; }
		}
	}
}
