using System;
using System.Collections;
using System.Text;
using EvmeVia;


namespace MelleVio
{
	public class LicenseEngineV5 : LicenseEngineBase
	{
		// entry format identificator
		private const int LiENTRY_FORMAT_VERSION   = 8;

		// bit mask constant
		private const int LiFEATURES              = 1;
		private const int LiNUMBER_OF_LICENSES    = 2;
		private const int LiDURATION              = 4;
		private const int LiEXPIRE_DATE           = 8;

		private const int LiMIN_KEY_LENGTH        = 17;
		private const int LiHASH_LENGTH           = 16;
		private const int LiSCRAMBLE_LENGTH       = 25;

		private ObvaRa m_obvaRa;


		/// <summary>
		/// Initializes the license information of the engine
		/// </summary>
		internal void InitializeLicense(string  prefix,
			int     productId,
			int     majorVersion,
			int     minorVersion,
			int[]   lpKey,
			string  sEncKey,
			System.DateTime        expireDate,
			int     expireDuration,
			int     numOfLicenses,
			ELicenseType licenseType,
			string  machineId)
		{
			m_prefix          = prefix;
			m_iProductId      = productId;
			m_iMajorVersion   = majorVersion;
			m_iMinorVersion   = minorVersion;
			m_lpKey           = lpKey;
			m_sEncKey         = sEncKey;
			m_iExpireDuration = expireDuration;
			m_iNumberOfLicenses  = numOfLicenses;
			m_eLicenseType    = licenseType;
			m_sMachineID      =  machineId;
			m_lLicenseID      = 0;
			m_bValid          = false;
			m_bEval           = false;
			m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
			m_expireDate      = expireDate;
			// This must run after the expiry date and duration are set. Either one being set turns
			// the license into an evaluation license and selects its prefix.
			RawHideEvaluation();

			return ;
		}  // InitializeLicense


		/// <summary>
		///   called before decode to make sure that all info in the object has been removed
		/// </summary>
		internal void ResetState()
		{
			m_iMajorVersion   =   0;
			m_iMinorVersion   =   0;
			m_lpKey           = new int[4];
			m_sEncKey         =  string.Empty;
			m_expireDate      =   DateTime.MinValue;
			m_iExpireDuration = -1;
			m_iNumberOfLicenses = 1;
			m_eLicenseType    = ELicenseType.PermanentGeneric;
			m_sMachineID      = string.Empty;
			m_iProductId       = -1;
			m_lLicenseID      =   0;
			m_bValid          =   false;
			m_bEval           = false;
			m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
			RawHideEvaluation();

			return ;
		} // ResetState

		/// <summary>
		/// Clean up fields in the license engine which are related to the license
		/// info and validate the given permanent license
		/// </summary>
		internal void LoadPermanentLicense(string generateLicense)
		{
			m_iMajorVersion   =   0;
			m_iMinorVersion   =   0;
			m_lpKey           = new int[4];
			m_sEncKey         =  string.Empty;
			m_expireDate      =   DateTime.MinValue;
			m_iExpireDuration = -1;
			m_iNumberOfLicenses = 1;
			m_sMachineID      = string.Empty;
			m_bValid          =   false;
			m_eLicenseType    = ELicenseType.PermanentGeneric;
			m_bEval           = false;
			m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
			// The machine id is cleared before validation, so a permanent key is verified without
			// a machine id. The product id and license id are kept, unlike in ResetState.
			RawValidateGenericLicense(generateLicense, "", "", ELicenseType.PermanentGeneric);
		} // LoadPermanentLicense


		/// <summary>
		/// Decode the input encrypted license string to license information which
		///  is returned in the license engine object
		/// </summary>
		/// <param name="encKey"> encrypted license string </param>
		/// <param name="strEncryptionKey"> encryption key which was used to encrypt the license </param>
		/// <returns> 
		///             success - license engine object is populated with decrypted license
		///                       information 
		///           failure - license engine is not valid
		/// </returns>
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			if (string.IsNullOrEmpty(encKey))
				return false;

			string lpBits = encKey;
			// The separator string is removed before anything else, so the prefix and offsets are
			// counted on the bare key.
			lpBits = lpBits.Replace(ResourceStrings.kol(28297), "");
			licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(28308), encKey));

			if (lpBits.Length == 0)
				return false;

			// This prefix is taken from the still-scrambled key. The type prefix is read later
			// from the restored key.
			char cPrefix = lpBits[0];
			string sPrefix = cPrefix.ToString();

			string sKey = lpBits;
			StringBuilder sbKey = new StringBuilder(lpBits);
			licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(28284), sKey));

			int entryFormatLength = lpBits.Length;

			// restore the original order of the scrambled characters
			if (entryFormatLength >= 24)
			{
				for (int i = 0; i < LiSCRAMBLE_LENGTH; i++)
				{
					if (i >= lpBits.Length)
						continue;

					char cByte = lpBits[i];
					// The decoder puts character i of the scrambled key back at m_keyOrder[i],
					// which undoes the signer reading licenseData[m_keyOrder[i]]. This only
					// round-trips while m_keyOrder holds each of 0..24 exactly once.
					int position = m_keyOrder[i];
					if (position >= entryFormatLength)
						continue;

					sbKey[position] = cByte;
				}

				sKey = sbKey.ToString();
			}

			licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(28216), sKey));

			// the license type prefix is the first character of the restored, signed license data
			ELicenseType eLicType = ELicenseType.PermanentGeneric;
			bool bEval = false;
			ParseLicenseTypePrefix(sKey, ref eLicType, ref bEval);

			if (eLicType == ELicenseType.PermanentComputerName)
				ComputerIdProvider4.maa();

			// The evaluation flag is set before validation, so it stays in place even when
			// validation fails.
			RawSetEval(bEval);

			return RawValidateGenericLicense(sKey, strEncryptionKey, sPrefix, eLicType);
		} // Decode


		/// <summary>
		/// generate the given number of signed license keys
		/// </summary>
		internal ArrayList CollectComputerNames(int length)
		{
			ArrayList res = new ArrayList();

			//do not bother to go any further if the key is not set
			if (string.IsNullOrEmpty(licMgr.RawGetSeed()))
				return res;

			string s = string.Empty;
			// Each key is retried until signing returns a non-empty string. A new body is built
			// each time, so the zero markers differ between attempts.
			for (int i = 0; i < length; i++)
			{
				while (s.Length == 0)
				{
					string licenseData = RawGetLicenseKeyV5();
					s = RawSignLicenseKey(licenseData);
				}

				res.Add(s);
				s = string.Empty;
			}

			return res;
		} // CollectComputerNames

		/// <summary>
		/// Reads the license type and the evaluation flag from the first character of the key
		/// </summary>
		/// <param name="sKey">license key</param>
		/// <param name="licType">license type for instance PermanentComputerKey</param>
		/// <param name="eval">true if the key is an evaluation key</param>
		internal static void ParseLicenseTypePrefix(string sKey,
			ref ELicenseType licType, 
			ref bool eval)
		{
			ELicenseTypePrefix  prefix = ELicenseTypePrefix.PrefixPermanentGeneric;
			try
			{
				// An empty key throws here, and the prefix then stays permanent generic. Any
				// character that is not a known prefix falls to the default and is read as an
				// evaluation generic key.
				prefix = (ELicenseTypePrefix)sKey[0];
			}
			catch
			{
			}

			switch (prefix)
			{
				case ELicenseTypePrefix.PrefixPermanentGeneric:   
					licType =  ELicenseType.PermanentGeneric;		eval = false;	break;
				case ELicenseTypePrefix.PrefixPermanentActivation:		
					licType = ELicenseType.PermanentActivation;		eval = false;	break;
				case ELicenseTypePrefix.PrefixEvaluationActivation:			
					licType = ELicenseType.PermanentActivation;		eval = true;	break;
				case ELicenseTypePrefix.PrefixPermanentComputerName:		
					licType = ELicenseType.PermanentComputerName;	eval = false;	break;
				case ELicenseTypePrefix.PrefixEvaluationComputerName:		
					licType = ELicenseType.PermanentComputerName;	eval = true;	break;
				case ELicenseTypePrefix.PrefixPermanentUserDefined:				
					licType = ELicenseType.PermanentComputerKey;	eval = false;	break;
				case ELicenseTypePrefix.PrefixEvaluationUserDefined:				
					licType = ELicenseType.PermanentComputerKey;	eval = true;	break;
				case ELicenseTypePrefix.PrefixEvaluationGeneric:
				default:
					licType = ELicenseType.PermanentGeneric; eval = true; break;
			} 
		} // ParseLicenseTypePrefix

		/// <summary>
		/// Set the license data, a new serial number is taken from the clock when none is given
		/// </summary>
		internal bool SetLicenseData(string prefix,
			uint    instClockSerialNum,
			int     productId,
			int     majorVersion,
			int     minorVersion,
			int[]   lpKey,
			string  sEncKey,
			System.DateTime expireDate,
			int     expireDuration,
			int     numOfLicenses,
			ELicenseType licenseType,
			string  machineId)
		{
			// Zero means "take a serial from the clock". The cast keeps only the low 32 bits of
			// the tick count.
			if (instClockSerialNum != 0)
			{
				m_dwInstClockSerialNum = instClockSerialNum;
			}
			else
			{
				DateTime now = DateTime.Now;
				m_dwInstClockSerialNum = (uint)now.Ticks;
			}

			InitializeLicense(prefix, productId, majorVersion, minorVersion, lpKey, sEncKey,
				expireDate, expireDuration, numOfLicenses, licenseType, machineId);
			return true;
		} // SetLicenseData

		/// <summary>
		/// Build the license data string from the license information
		/// </summary>
		private string RawGetLicenseKeyV5()
		{
			int featureSet = 0;
			StringBuilder sbKey = new StringBuilder();

			sbKey.Append(RawFormatNumber(ProductID, ResourceStrings.kol(27188)));
			sbKey.Append(RawFormatNumber(MajorVersion, ResourceStrings.kol(27188)));
			sbKey.Append(RawFormatNumber(MinorVersion, ResourceStrings.kol(27188)));

			int numberOfLicenses = m_iNumberOfLicenses;
			if (numberOfLicenses > 1)
			{
				string sLicenses = RawFormatNumber(numberOfLicenses, ResourceStrings.kol(27193));
				sbKey.Append(RawPrintOct(sLicenses));
				featureSet |= LiNUMBER_OF_LICENSES;
			}

			bool bEval = IsEvaluation;
			if (bEval && ExpirationDuration > 0)
			{
				int duration = ExpirationDuration;
				// 4095 is the largest value three hex digits hold, and the decoder reads exactly 3
				// characters for the duration.
				if (duration > 4095)
					duration = 4095;

				string sDuration = RawFormatNumber(duration, ResourceStrings.kol(27194));
				sbKey.Append(RawPrintOct(sDuration));
				featureSet |= LiDURATION;
			}

			for (int i = 0; i < 4; i++)
			{
				if (licMgr.RawGetFeature(i) != 0)
					featureSet |= LiFEATURES;
			}

			if ((featureSet & LiFEATURES) == LiFEATURES)
			{
				for (int i = 0; i < 4; i++)
				{
					string sFeature = RawFormatNumber(licMgr.RawGetFeature(i), ResourceStrings.kol(26061));
					sbKey.Append(RawPrintOct(sFeature));
				}
			}

			if (bEval)
			{
				DateTime expireDate = ExpirationDate;
				// Only dates in years 2001 to 2999 are written. Outside that range the expiry bit
				// stays clear.
				if (expireDate != DateTime.MinValue && expireDate.Year > 2000 && expireDate.Year < 3000)
				{
					featureSet |= LiEXPIRE_DATE;

					int day = ExpirationDay;
					int month = ExpirationMonth;
					int year = ExpirationYear;
					year -= 2000;
					// A year offset above 255 would not fit the two characters the decoder reads,
					// so it is capped. For example, 2300 is stored as 255 and read back as 2255.
					if (year > 255)
						year = 255;

					// The month is written without zero markers. A month from 1 to 12 is a single
					// non-zero hex digit, and the decoder reads it raw.
					sbKey.Append(RawFormatNumber(month, ResourceStrings.kol(25388)));
					sbKey.Append(RawPrintOct(RawFormatNumber(day, ResourceStrings.kol(26061))));
					sbKey.Append(RawPrintOct(RawFormatNumber(year, ResourceStrings.kol(26061))));
				}
			}

			// The header is inserted in reverse so that it reads prefix, format version, feature
			// set. The feature set is only known after the body has been built.
			sbKey.Insert(0, RawPrintOct(RawFormatNumber(featureSet, ResourceStrings.kol(26061))));
			sbKey.Insert(0, RawFormatNumber(LiENTRY_FORMAT_VERSION, ResourceStrings.kol(25388)));
			sbKey.Insert(0, (char)m_licenseTypePrefix);

			return sbKey.ToString();
		} // RawGetLicenseKeyV5

		/// <summary>
		/// Sign the license data and scramble the result
		/// </summary>
		private string RawSignLicenseKey(string licenseData)
		{
			string signedKey = string.Empty;
			string machineId = MachineID;

			licMgr.RawUpdateLog(ResourceStrings.kol(31972) + licMgr.RawEncKey());

			ELicenseType licenseType = LicenseType;
			string data = licenseData;

			// Generic and activation keys are signed without the machine id. Other types are
			// signed with the upper-cased id, if one is set.
			if (licenseType != ELicenseType.PermanentGeneric &&
				licenseType != ELicenseType.PermanentActivation &&
				!string.IsNullOrEmpty(machineId))
			{
				machineId = machineId.ToUpper();
				data = data + machineId;
			}

			string signature = m_obvaRa.SignData(data, licMgr.RawGetSeed());
			if (!string.IsNullOrEmpty(signature))
			{
				licenseData = licenseData + signature;

				StringBuilder sbKey = new StringBuilder(licenseData.Length);
				int length = licenseData.Length;

				for (int i = 0; i < LiSCRAMBLE_LENGTH; i++)
				{
					// Only the first 25 characters are permuted, so data plus signature must be at
					// least 25 characters long. Everything after them is copied in order.
					sbKey.Append(licenseData[m_keyOrder[i]]);
				}

				for (int i = LiSCRAMBLE_LENGTH; i < length; i++)
				{
					sbKey.Append(licenseData[i]);
				}

				signedKey = sbKey.ToString();
			}

			licMgr.RawUpdateLog(ResourceStrings.kol(31872) + signedKey);
			return signedKey;
		} // RawSignLicenseKey

		/// <summary>
		/// Convert each group of hex digits to a decimal number with the given number of digits
		/// </summary>
		private string RawHexToDecimal(string data, int groups, int digits)
		{
			string result = string.Empty;
			// Integer division drops any remainder characters beyond groups * groupLength. An
			// empty group adds nothing to the result.
			int groupLength = data.Length / groups;

			int position = 0;
			for (int i = 0; i < groups; i++)
			{
				string part = data.Substring(position, groupLength);
				if (part.Length != 0)
				{
					uint value = Convert.ToUInt32(part, 16);
					string sValue = string.Format(string.Format(ResourceStrings.kol(32655), digits), value);
					result = result + sValue;
				}

				position += groupLength;
			}

			return result;
		} // RawHexToDecimal

		/// <summary>
		/// Set the license as evaluation if the input is true
		/// </summary>
		/// <param name="evalFlag">is license evaluation</param>
		private void RawSetEval(bool evalFlag)
		{
			m_bEval = evalFlag;
		} // RawSetEval

		private string RawFormatNumber(int value, string format)
		{
			return value.ToString(format);
		} // RawFormatNumber

		/// <summary>
		/// Replace zeros with a marker character which changes with each use
		/// </summary>
		/// <returns> encoded string </returns>
		private string RawPrintOct(string sHex)
		{
			StringBuilder newTest = new StringBuilder();
			for (int i = 0; i < sHex.Length; i++)
			{
				char data = sHex[i];
				if (data == '0')
				{
					// Each zero becomes a marker from G to Z, skipping I, L and O and wrapping
					// back to G. The marker is kept across calls, so the same number can come out
					// differently in each key.
					newTest.Append((char)m_expMthYr);
					m_expMthYr++;

					if (m_expMthYr > 'Z')
					{
						m_expMthYr = 'G';
					}
					else if (m_expMthYr == 'I' || m_expMthYr == 'L' || m_expMthYr == 'O')
					{
						// skip I, L, O
						m_expMthYr++;
					}
				}
				else
				{
					newTest.Append(data);
				}
			}

			return newTest.ToString();
		} // RawPrintOct

		/// <summary>
		/// Replace the marker characters by zeros again
		/// </summary>
		/// <param name="licKey"> license key </param>
		/// <returns> license string</returns>
		private string RawStrFromHex(string licKey)
		{
			StringBuilder outStr = new StringBuilder();
			for (int i = 0; i < licKey.Length; i++)
			{ 
				char data = licKey[i];

				// Every character from G upward reads as zero. The digits written by RawPrintOct
				// must therefore stay below G, as hex digits do.
				if (data < 'G')
					outStr.Append(data);
				else
					outStr.Append('0');
			}

			return outStr.ToString();
		} // RawStrFromHex

		/// <summary>
		/// Set the evaluation flag and the license type prefix
		/// </summary>
		private void RawHideEvaluation()
		{
			if (m_expireDate != DateTime.MinValue)
				m_bEval = true;

			if (m_iExpireDuration > 0)
				m_bEval = true;

			if (m_bEval)
			{
				// The license type's numeric value is matched against character codes. Unmatched
				// types use their own value as the prefix.
				switch ((int)m_eLicenseType)
				{
					case 'A':
					case 'B':
					case 'F':
						m_licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationActivation;
						return;
					case 'C':
						m_licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationComputerName;
						return;
					case 'G':
						m_licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationGeneric;
						return;
					case 'U':
					case 'V':
						m_licenseTypePrefix = ELicenseTypePrefix.PrefixEvaluationUserDefined;
						return;
					default:
						m_licenseTypePrefix = (ELicenseTypePrefix)m_eLicenseType;
						return;
				}
			}

			switch ((int)m_eLicenseType)
			{
				case 'A':
					m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentActivation;
					return;
				case 'C':
					m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentComputerName;
					return;
				case 'U':
					m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentUserDefined;
					return;
				case 'G':
					m_licenseTypePrefix = ELicenseTypePrefix.PrefixPermanentGeneric;
					return;
				default:
					m_licenseTypePrefix = (ELicenseTypePrefix)m_eLicenseType;
					return;
			} // switch
		} // RawHideEvaluation

		/// <summary>
		/// Get a number of characters starting at the given position
		/// </summary>
		/// <param name="encData"> encrypted data</param>
		/// <param name="byteRep"> number of characters </param>
		/// <param name="ctr">     position, moved behind the characters read</param>
		/// <returns>the characters read or an empty string if the data is too short</returns>
		private string RawGetNRawBytes(string encData, int byteRep, ref int ctr)
		{
			// A field that runs past the end returns empty. The int.Parse that follows then
			// throws, and the outer catch rejects the key.
			if (ctr + byteRep > encData.Length)
				return string.Empty;

			string sTmp = encData.Substring(ctr, byteRep);
			ctr = ctr+byteRep;
			return sTmp;

		} // RawGetNRawBytes

		/// <summary>
		/// Verify the license key and read the license information from it
		/// </summary>
		private bool RawValidateGenericLicense(string sKey,
			string strEncryptionKey,
			string prefix,
			ELicenseType licKeyType)
		{
			bool bValid = true;

			m_bValid = false;
			m_eLicenseType = licKeyType;
			try
			{
				int iTotal = sKey.Length;
				if (iTotal == 0)
				{
					licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(32454)));
					return false;
				}

				if (iTotal < LiMIN_KEY_LENGTH) 
				{
					licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(32510)));
					return false;
				}

				if (string.IsNullOrEmpty(licMgr.RawEncKey()))
				{
					licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(32326)));
					return false;
				}

				// The feature set is always at characters 2 and 3, after the prefix and the format
				// version character. It has to be read before the data length can be known.
				long featureSet = Convert.ToInt64(RawStrFromHex(sKey.Substring(2, 2)), 16);

				// The fixed part is 10 characters: prefix 1, format version 1, feature set 2,
				// product 2, major 2, minor 2. Each feature bit adds its field, e.g. seat count
				// plus expiry date gives 10 + 4 + 5 = 19.
				int dataLength = 10;
				if ((featureSet & LiNUMBER_OF_LICENSES) == LiNUMBER_OF_LICENSES)
					dataLength += 4;
				if ((featureSet & LiFEATURES) == LiFEATURES)
					dataLength += 8;
				if ((featureSet & LiDURATION) == LiDURATION)
					dataLength += 3;
				if ((featureSet & LiEXPIRE_DATE) == LiEXPIRE_DATE)
					dataLength += 5;

				if (sKey.Length < dataLength)
				{
					licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(32288)));
					return false;
				}

				string licenseData = sKey.Substring(0, dataLength);
				// The signature is taken as the last 16 characters, wherever the data ends. The
				// signed data is only the first dataLength characters.
				string hash = sKey.Substring(iTotal - LiHASH_LENGTH, LiHASH_LENGTH);

				// The machine id is upper-cased and appended in the same way as in
				// RawSignLicenseKey. Otherwise keys of machine-bound types would not verify.
				if (m_sMachineID.Length > 0 &&
					licKeyType != ELicenseType.PermanentGeneric &&
					licKeyType != ELicenseType.PermanentActivation)
				{
					m_sMachineID = m_sMachineID.ToUpper();
					licenseData = licenseData + m_sMachineID;
				}

				if (hash.Length != LiHASH_LENGTH)
					return false;

				licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31200), licenseData));
				try
				{
					// A verification exception is treated like a bad signature.
					if (!m_obvaRa.VerifyData(hash, licenseData, licMgr.RawEncKey()))
					{
						licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31120), licMgr.RawEncKey()));
						return false;//  the product package corrupted
					}
				}
				catch
				{
					return false;
				}

				licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31060)));

				sKey.Remove(dataLength, LiHASH_LENGTH);

				string encData = sKey;
				licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31667), encData));

				int ctr = 0;

				// license type prefix
				RawGetNRawBytes(encData, 1, ref ctr);

				// entry format version
				string sVersion = RawHexToDecimal(RawGetNRawBytes(encData, 1, ref ctr), 1, 4);
				licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31544), sVersion));

				// feature set
				RawGetNRawBytes(encData, 2, ref ctr);

				m_iProductId = int.Parse(RawGetNRawBytes(encData, 2, ref ctr));
				m_iMajorVersion = int.Parse(RawGetNRawBytes(encData, 2, ref ctr));
				m_iMinorVersion = int.Parse(RawGetNRawBytes(encData, 2, ref ctr));

				// This is the seat count used when the key carries no seat field.
				string sNumberOfLicenses = ResourceStrings.kol(31497);
				if ((featureSet & LiNUMBER_OF_LICENSES) == LiNUMBER_OF_LICENSES)
				{
					string sData = RawStrFromHex(RawGetNRawBytes(encData, 4, ref ctr));
					sNumberOfLicenses = RawHexToDecimal(sData, 1, 4);
				}
				m_iNumberOfLicenses = int.Parse(sNumberOfLicenses);

				if ((featureSet & LiDURATION) == LiDURATION)
				{
					string sData = RawStrFromHex(RawGetNRawBytes(encData, 3, ref ctr));
					string sDuration = RawHexToDecimal(sData, 1, 3);
					// A duration that reads back shorter than 3 digits marks the key invalid.
					// Parsing still continues, so the other fields are filled in.
					if (sDuration.Length < 3)
						bValid = false;

					m_iExpireDuration = int.Parse(sDuration);
				}

				if ((featureSet & LiFEATURES) == LiFEATURES)
				{
					string sFeatures = RawGetNRawBytes(encData, 8, ref ctr);
					string[] featureValues = new string[4];

					int position = 0;
					for (int i = 0; i < 4; i++)
					{
						string sData = RawStrFromHex(sFeatures.Substring(position, 2));
						position += 2;
						featureValues[i] = RawHexToDecimal(sData, 1, 4);
					}

					for (int i = 0; i < 4; i++)
					{
						licMgr.RawSetFeature(i, int.Parse(featureValues[i]));
					}
				}

				if ((featureSet & LiEXPIRE_DATE) == LiEXPIRE_DATE)
				{
					// expire date is stored as month (1), day (2), year after 2000 (2)
					string expDate = RawGetNRawBytes(encData, 5, ref ctr);
					if (!string.IsNullOrEmpty(expDate))
					{
						int position = 0;
						string expMonth = RawHexToDecimal(expDate.Substring(position, 1), 1, 1);
						position += 1;

						string expDay = RawHexToDecimal(RawStrFromHex(expDate.Substring(position, 2)), 1, 2);
						position += 2;

						string expYear = RawHexToDecimal(RawStrFromHex(expDate.Substring(position, 2)), 1, 2);

						int iExpDay = int.Parse(expDay);
						int iExpMonth = int.Parse(expMonth);
						int iExpYear = int.Parse(expYear) + 2000;

						// Day and month are range-checked but not checked against each other. A
						// date like the 30th of month 2 makes the DateTime constructor throw, and
						// the outer catch turns that into an invalid key.
						if (iExpDay >= 1 && iExpDay <= 31 &&
							iExpMonth >= 1 && iExpMonth <= 12 &&
							iExpYear >= 1999 && iExpYear < 3000)
						{
							// The time is set to 23:59:59 so that the key stays valid through the
							// whole expiry day.
							m_expireDate = new DateTime(iExpYear, iExpMonth, iExpDay, 23, 59, 59);
						}
					}
				}

				if (bValid == false)
					licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31482)));
				else
					licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31302)));

				m_bValid = bValid;
			}
			catch (Exception ed)
			{
				licMgr.RawUpdateLog(string.Format(ResourceStrings.kol(31255) + ed.Message));
				m_bValid = false;
				return false;
			}

			// This returns true once the signature verifies, even when bValid is false. IsValid
			// tells the two cases apart.
			return true;
		} // RawValidateGenericLicense

		/// <summary>the license data is valid </summary>
		public override bool IsValid() {
			return m_bValid;
		} // IsValid

		/// <summary>license prefix</summary>
		public override string Prefix() { return m_prefix; }
		/// <summary>license id</summary>
		public override uint  LicenseID() { return m_lLicenseID; }
		/// <summary>product id</summary>
		public override int ProductID { get { return m_iProductId;} }
		/// <summary>Major Version</summary>
		public override int MajorVersion { get { return m_iMajorVersion;} }
		/// <summary>Minor Version</summary>
		public override int MinorVersion { get { return m_iMinorVersion;} }

		public override int Features(int featureSet) { return licMgr.RawGetFeature(featureSet); }

		/// <summary> expiration month </summary>
		public override int ExpirationMonth {get { if (m_expireDate != DateTime.MinValue) 
				return m_expireDate.Month;
			else
				return -1;  //no expiry date information found

		} }

		/// <summary> expiration year </summary>
		public override int ExpirationYear {get { if (m_expireDate != DateTime.MinValue)
				return m_expireDate.Year;
			else
				return -1;}}

		/// <summary> expiration day </summary>
		public override int ExpirationDay {get{ if (m_expireDate != DateTime.MinValue)
				return m_expireDate.Day;
			else
				return -1;}}

		/// <summary> expiration date </summary>
		public override System.DateTime ExpirationDate { get { return m_expireDate; }}

		public override int ExpirationDuration { get { return m_iExpireDuration;}}
		/// <summary> number of licenses available</summary>      
		public override int NumberOfLicenses  { get { return m_iNumberOfLicenses;} }

		/// <summary> encryption key - used by the customer code to validated time after it has been extended</summary>
		public override string EncryptionKey { get { return m_sEncKey; } }

		/// <summary> machine id </summary>
		public override string MachineID { get { return m_sMachineID; } set { m_sMachineID = value; } }

		/// <summary> license type </summary>
		public override ELicenseType LicenseType {get{ return m_eLicenseType;}}

		/// <summary> Evaluation license flag</summary>
		public override bool IsEvaluation { get { return m_bEval;}}

		public ELicenseTypePrefix   LicenseTypePrefix { get {return m_licenseTypePrefix;} }

		public LicenceManager LicenseManager { get { return licMgr; } set { licMgr = value; } }

		public enum ELicenseTypePrefix
		{
			PrefixPermanentGeneric        = 'G',    
			PrefixEvaluationGeneric       = 'E',    
			PrefixPermanentActivation     = 'A',    
			PrefixEvaluationActivation    = 'B',    
			PrefixPermanentComputerName   = 'C',    
			PrefixEvaluationComputerName  = 'D',    
			PrefixPermanentUserDefined    = 'U',    
			PrefixEvaluationUserDefined   = 'V',
		}

		#region Member Fields
		/**
			Order in which the first characters of the key are scrambled.
		*/
		private int[]     m_keyOrder;
		/**
			Marker character used to replace zeros.
		*/
		private int       m_expMthYr;
		/**
			hold the prefix of the license. 
		*/
		private string  m_prefix;
		/**
		    holds license ID which is give out by License Manager.
		*/
		private uint m_lLicenseID;
		private int        m_iProductId;							// product ID
		/**
			Hold the product version higher level
		*/
		private int        m_iMajorVersion;
		/**
		  Hold the product version lower level.
		*/
		private int        m_iMinorVersion;
		/**
			Holds the product information
		*/
		private int[]     m_lpKey;
		/**
		    Date when the license will expire.
		*/
		private DateTime  m_expireDate;
		/**
			Number of days the license is valid.
		*/
		private int		   m_iExpireDuration;
		/**
			Number of validated licensed that can be given out.
		*/
		private int 	   m_iNumberOfLicenses;
		/**
		  Tell if the data is valid.
		*/
		private bool	   m_bValid;
		/**
		 general purpose encryption key.
		*/
		private string     m_sEncKey;
		/**
			store the machine ID.
		*/
		private string     m_sMachineID;
		private ELicenseType m_eLicenseType;
		/**
			used to decide evaluation or not.
		*/
		private bool		m_bEval;
		/**
			This is used for store prefix stuff.
		*/
		private ELicenseTypePrefix m_licenseTypePrefix;
		private uint m_dwInstClockSerialNum;
		private LicenceManager licMgr;

		#endregion
	}
}
