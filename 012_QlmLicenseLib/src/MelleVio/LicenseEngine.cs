/*
 * Converts license properties into signed, scrambled key strings and checks such keys to read the
 * properties back. To generate keys, InitializeLicense or StoreLicenseData sets the state, then
 * SplitKeyIntoGroups calls BuildLicenseData and EncodeLicenseKey for each key. To read a key,
 * Decode unscrambles it and DecryptLicenseString verifies the signature, then reads each field
 * with getNextProperty, UnmaskString and FormatHexGroups. Both directions share the seed
 * permutation of the first 25 characters, the crypto object, the license manager's keys and the
 * running international counter that MaskString advances.
 */
using System;
using System.Collections;
using System.Text;

namespace MelleVio
{
	/// <summary>
	/// Holds one license's properties as mutable fields; generating or decoding a key overwrites
	/// them, so one instance describes only the last license it handled.
	/// </summary>
	public class LicenseEngine : LicenseEngineBase
	{
		private const int ReviewSize = 21;
		private const int PasswordArrayMaxSize = 26;
		private const int MajorVersionSize = 2;
		private const int MinorVersionSize = 5;
		private const int ProductIdSize = 4;
		private const int EncryptKeySize = 6;
		private const int ExpirationYearSize = 4;
		private const int ExpirationMonthSize = 4;
		private const int ExpirationDaySize = 6;
		private const int NumberOfMachinesSize = 17;
		private const int ExpirationDurationSize = 4;
		private const int FeatureSetSize = 4;
		private const int NumberOfLicensesSize = 3;
		private const int LicenseIDSize = 13;
		private const int ExpirationDateSize = 6;
		private const int MachineIDSize = 16;
		private const int FloatingNumberSize = 2;
		private const int DotNetIsolationSize = 2;
		private const string LicenseHyphenChar = "-";
		private const char LicenseHyphenCharSingle = '-';
		private const char TrialRecoveryChar = 'R';
		private const char DirectoryItemMarker = '\\';
		private const string DirectoryItemString = "\\";
		private const char SubscriptionTypeID = '1';
		private const char SubscriptionComputerNameLicenseTypeID = '2';
		private const char PerpetualLicenseTypeID = '5';
		private const char EvaluationIDCharOld = '6';
		private const char EvaluationIDChar = '7';
		private const char LiveTrialMarker = 'M';
		private const string V4LicenseMarker = "9";
		private const string LicenseMarker = "8";
		private const string V3LicenseMarker = "7";
		private const int SkipPos = 8;
		private const int TotalPos = 16;
		private const int InternationalFlag = 0x01;
		private const int MinorVersionFlag = 0x02;
		private const int ExpirationYearFlag = 0x04;
		private const int ExpirationMonthFlag = 0x08;
		private const int ExpirationDayFlag = 0x10;
		private const int NumberOfMachinesFlag = 0x20;
		private const int ExpirationDurationFlag = 0x40;
		private const int NumberOfLicensesFlag = 0x80;
		private const int DotNetIsolationFlag = 0x04;
		private const int UseStoredPassword = 0;
		private const int UseLitePassword = 3;
		private const int UseInternetTimeMax = 6;
		private const int UseInternetTime = 25;

		/// <summary>
		/// Passed to KeyEncryptor.Encrypt when signing and to SignatureVerifier2.Verify when
		/// checking.
		/// </summary>
		private EvmeVia.ObvaRa crypto;
		/// <summary>
		/// Permutation for the first 25 key characters: encoding sets key[i] = data[seed[i]] and
		/// decoding sets data[seed[i]] = key[i], so both directions must use the same array.
		/// </summary>
		private int[] seed;
		private int[] secretKey;
		/// <summary>
		/// Character code of the next letter MaskString writes for a '0' digit; it keeps its value
		/// between calls, so later keys get different letters.
		/// </summary>
		private int international;
		private string serialNumber;
		private uint lid;
		private int productID;
		private int majorVersion;
		private int minorVersion;
		private int[] startTime;
		/// <summary>
		/// DateTime.MinValue means the license has no expiration date, and the Expiration*
		/// properties then return -1.
		/// </summary>
		private DateTime expirationDate;
		/// <summary>
		/// A value above zero marks the license as an evaluation in AdjustLicenseType; resets set
		/// it to -1.
		/// </summary>
		private int expirationDuration;
		private int numberOfLicenses;
		private bool isValid;
		private string encryptionKey;
		private string computerID;
		private ELicenseType licenseType;
		private bool evaluation;
		/// <summary>
		/// Set only by StoreLicenseData, from the caller's id or from the clock; it is kept apart
		/// from lid, which InitializeLicense sets to 0.
		/// </summary>
		private uint defaultLID;
		private LicenceManager licenseManager;

		internal void InitializeLicense(string serialNumber, int productID, int majorVersion, int minorVersion, int[] startTime, string encryptionKey, DateTime expirationDate, int expirationDuration, int numberOfLicenses, ELicenseType licenseType, string strMachineID)
		{
			this.serialNumber = serialNumber;
			this.productID = productID;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.startTime = startTime;
			this.encryptionKey = encryptionKey;
			this.expirationDate = DateTime.MinValue;
			this.expirationDuration = expirationDuration;
			this.numberOfLicenses = numberOfLicenses;
			this.licenseType = licenseType;
			computerID = strMachineID;
			lid = 0;
			isValid = false;
			// evaluation is cleared before AdjustLicenseType so that the evaluation flag comes
			// only from the expiration date and duration stored just above.
			evaluation = false;
			this.expirationDate = expirationDate;
			// Must run after expirationDate and expirationDuration are assigned, because it reads
			// them to pick the trial or permanent form of the type.
			AdjustLicenseType();
		}

		/// <summary>
		/// Returns every property to its no-license default; with no date and a duration of -1,
		/// AdjustLicenseType takes its permanent branch.
		/// </summary>
		internal void ResetState()
		{
			majorVersion = 0;
			minorVersion = 0;
			startTime = new int[4];
			encryptionKey = String.Empty;
			expirationDate = DateTime.MinValue;
			expirationDuration = -1;
			numberOfLicenses = 1;
			licenseType = ELicenseType.PermanentGeneric;
			computerID = String.Empty;
			productID = -1;
			lid = 0;
			isValid = false;
			evaluation = false;
			AdjustLicenseType();
		}

		internal void ClearLicense(string licenseKey)
		{
			majorVersion = 0;
			minorVersion = 0;
			startTime = new int[4];
			encryptionKey = String.Empty;
			expirationDate = DateTime.MinValue;
			expirationDuration = -1;
			numberOfLicenses = 1;
			computerID = String.Empty;
			isValid = false;
			licenseType = ELicenseType.PermanentGeneric;
			evaluation = false;
			// computerID was just emptied, so DecryptLicenseString appends no machine ID and
			// checks the signature over the license data alone.
			DecryptLicenseString(licenseKey, "", "", ELicenseType.PermanentGeneric);
		}

		// Decodes an XXXX-XXXX-... style license back into license properties
		// e.g. SerialNumber, Version, Users, Feature packs etc.
		//    Check the Valid property to check if the license returned from the call to Decode is valid.
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			string licenseData;
			string keyData;
			string licenseTypeChar;
			char encryptChar;
			ELicenseType l = ELicenseType.PermanentGeneric;
			bool eval = false;

			// A null or empty key returns false before any field changes, so the previous license
			// state stays in place.
			if (string.IsNullOrEmpty(encKey))
			{
				return false;
			}
			keyData = encKey;
			// Only the working copy loses each occurrence of the resolved string;
			// LicenseTypeParser below still reads the unmodified encKey.
			keyData = keyData.Replace(StringTable.Resolve(108593), "");
			LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(109024), encKey));
			l = ELicenseType.PermanentGeneric;
			eval = false;
			LicenseTypeParser(encKey, ref l, ref eval);
			encryptChar = keyData[0];
			// The first character is passed on as the strAppendedPublicKey argument of
			// DecryptLicenseString.
			licenseTypeChar = encryptChar.ToString();
			if (l == ELicenseType.PermanentComputerName)
			{
				SelfHolder516.Invoke();
			}

			licenseData = keyData;
			StringBuilder strLicPassword = new StringBuilder(keyData);
			LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(108704), licenseData));
			int keyLength = keyData.Length;
			// Keys shorter than 24 characters skip the unscrambling and are decoded as given.
			if (keyLength >= 24)
			{
				// undo the scrambling of the first 25 characters
				for (int index = 0; index < 25; index++)
				{
					if (index >= keyData.Length)
					{
						continue;
					}
					encryptChar = keyData[index];
					// For example, if seed[0] is 5, the key's first character goes back to
					// position 5 of the license data; targets at or past the key length are
					// skipped so a short key cannot index past its end.
					int passwdIndex = seed[index];
					if (passwdIndex >= keyLength)
					{
						continue;
					}
					strLicPassword[passwdIndex] = encryptChar;
				}
				licenseData = strLicPassword.ToString();
			}
			LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(108109), licenseData));
			// Set before decrypting because DecryptLicenseString never changes evaluation, so this
			// parsed flag is the one IsEvaluation reports afterward.
			SetEvaluation(eval);
			return DecryptLicenseString(licenseData, strEncryptionKey, licenseTypeChar, l);
		}

		/// <summary>
		/// Produces count keys from the current properties; without a signing key it returns an
		/// empty list, and a count of zero or less does the same.
		/// </summary>
		internal ArrayList SplitKeyIntoGroups(int count)
		{
			string licenseData;
			ArrayList licenseList = new ArrayList();
			if (string.IsNullOrEmpty(LicenseManagerHelper.GetSigningKey(licenseManager)))
			{
				return licenseList;
			}

			string licData = String.Empty;
			for (int index = 0; index < count; index++)
			{
				// EncodeLicenseKey returns an empty string when signing gives no signature, so the
				// data is built again and re-signed; each rebuild advances the mask counter, so
				// the retried data can differ.
				while (licData.Length == 0)
				{
					licenseData = BuildLicenseData();
					licData = EncodeLicenseKey(licenseData);
				}
				licenseList.Add(licData);
				licData = String.Empty;
			}
			return licenseList;
		}

		// Parses a license type character into a LicenseType enumerated type
		internal static void LicenseTypeParser(string strLicenseData, ref ELicenseType licenceType, ref bool evaluation)
		{
			ELicenseType eLicenseType = ELicenseType.PermanentGeneric;
			try
			{
				eLicenseType = (ELicenseType)strLicenseData[0];
			}
			catch
			{
			}
			licenceType = eLicenseType;
			switch (licenceType)
			{
				case ELicenseType.EvaluationComputerName:
				case ELicenseType.TrialComputerKey:
				case ELicenseType.EvaluationGeneric:
				case ELicenseType.TrialActivation:
				case ELicenseType.TrialCloudActivation:
				case ELicenseType.TrialCloudComputerKey:
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.TrialFloatingComputerKey:
					// Only ever sets the flag to true; for every other type the caller's existing
					// value is left as it was.
					evaluation = true;
					break;
				default:
					break;
			}
		}

		internal bool StoreLicenseData(string strLicense, uint licenseID, int productID, int majorVersion, int minorVersion, int[] startDate, string strEncryptionKey, DateTime expDate, int expTime, int numLicenses, ELicenseType licenseType, string strMachineID)
		{
			// Use the license id if provided
			if (licenseID != 0)
			{
				defaultLID = licenseID;
			}
			else
			{
				// Without a caller id, the current tick count is truncated to 32 bits to make one.
				defaultLID = (uint)DateTime.Now.Ticks;
			}
			InitializeLicense(strLicense, productID, majorVersion, minorVersion, startDate, strEncryptionKey, expDate, expTime, numLicenses, licenseType, strMachineID);
			return true;
		}

		// Builds the unsigned license data from the license properties
		private string BuildLicenseData()
		{
			int infoFlags;
			int numLicenses;
			StringBuilder permanentTrial = new StringBuilder();
			infoFlags = 0;
			permanentTrial.Append(FormatNumber(ProductID, StringTable.Resolve(106870)));
			permanentTrial.Append(FormatNumber(MajorVersion, StringTable.Resolve(106870)));
			permanentTrial.Append(FormatNumber(MinorVersion, StringTable.Resolve(106870)));
			numLicenses = numberOfLicenses;
			if (numLicenses > 1)
			{
				string encodedLicenses = FormatNumber(numLicenses, StringTable.Resolve(106859));
				permanentTrial.Append(MaskString(encodedLicenses));
				// Flag bit 2 tells the decoder to read a four-character license count; a single
				// license writes nothing and decodes to the default count.
				infoFlags |= 2;
			}

			bool isEvaluation = IsEvaluation;
			if (isEvaluation && ExpirationDuration > 0)
			{
				int timeLeft = ExpirationDuration;
				// 4095 is 0xFFF, the largest value the decoder's three hexadecimal characters can
				// carry.
				if (timeLeft > 4095)
				{
					timeLeft = 4095;
				}
				string encodedTimeLeft = FormatNumber(timeLeft, StringTable.Resolve(106817));
				permanentTrial.Append(MaskString(encodedTimeLeft));
				infoFlags |= 4;
			}

			for (int index = 0; index < 4; index++)
			{
				// Bit 1 is set if any of the four feature segments is non-zero; all four are then
				// written, so a decoder always reads either none or all eight characters.
				if (KeySegmentReader.Read(licenseManager, index) != 0)
				{
					infoFlags |= 1;
				}
			}
			if ((infoFlags & 1) == 1)
			{
				for (int index = 0; index < 4; index++)
				{
					string encodedFeatures = FormatNumber(KeySegmentReader.Read(licenseManager, index), StringTable.Resolve(106822));
					permanentTrial.Append(MaskString(encodedFeatures));
				}
			}

			if (isEvaluation)
			{
				DateTime expiry = ExpirationDate;
				// Dates outside 2001–2999 are not encoded. For 2025-03-15, the code writes month 3
				// unmasked, then day 15 and year 25 each masked.
				if (expiry != DateTime.MinValue && expiry.Year > 2000 && expiry.Year < 3000)
				{
					infoFlags |= 8;
					int day = ExpirationDay;
					int month = ExpirationMonth;
					int year = ExpirationYear;
					year -= 2000;
					if (year > 255)
					{
						// 255 is 0xFF, the most that the two-character year field can hold.
						year = 255;
					}
					permanentTrial.Append(FormatNumber(month, StringTable.Resolve(106939)));
					permanentTrial.Append(MaskString(FormatNumber(day, StringTable.Resolve(106822))));
					permanentTrial.Append(MaskString(FormatNumber(year, StringTable.Resolve(106822))));
				}
			}

			// The header is inserted only after the optional blocks because their flags are not
			// known until then; the three inserts at position 0 run in reverse, leaving type, 8,
			// flags at the front.
			permanentTrial.Insert(0, MaskString(FormatNumber(infoFlags, StringTable.Resolve(106822))));
			permanentTrial.Insert(0, FormatNumber(8, StringTable.Resolve(106939)));
			permanentTrial.Insert(0, (char)licenseType);
			return permanentTrial.ToString();
		}

		// Signs the license data and scrambles the result into a license key
		private string EncodeLicenseKey(string licenseData)
		{
			// Returns an empty string when signing fails; SplitKeyIntoGroups treats that as a
			// reason to retry.
			string licenseKey = String.Empty;
			string machineID = MachineID;
			LogWriter.Write(licenseManager, StringTable.Resolve(106742) + MachineIdProvider.GetVerificationKey(licenseManager));
			ELicenseType type = LicenseType;
			string signedData = licenseData;
			switch (type)
			{
				case ELicenseType.PermanentGeneric:
				case ELicenseType.PermanentActivation:
				case ELicenseType.SubscriptionActivation:
				case ELicenseType.TrialActivation:
				case ELicenseType.PermanentFloatingActivation:
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.SubscriptionFloatingActivation:
				case ELicenseType.PermanentCloudActivation:
				case ELicenseType.TrialCloudActivation:
				case ELicenseType.SubscriptionCloudActivation:
					break;
				default:
					// For machine-bound types the encoded machine ID is signed along with the data
					// but is not put into the key, so decoding needs the same MachineID set to
					// rebuild the signed text.
					if (!string.IsNullOrEmpty(machineID))
					{
						machineID = KeyEncoder.Encode(machineID);
						signedData = signedData + machineID;
					}
					break;
			}

			string signature = KeyEncryptor.Encrypt(crypto, signedData, LicenseManagerHelper.GetSigningKey(licenseManager));
			if (!string.IsNullOrEmpty(signature))
			{
				// The signature goes at the end, where DecryptLicenseString takes the last 16
				// characters as the signature.
				licenseData = licenseData + signature;
				StringBuilder strSerialNumber = new StringBuilder(licenseData.Length);
				int length = licenseData.Length;
				for (int index = 0; index < 25; index++)
				{
					// Every position that seed names must exist in the signed data, or this index
					// throws.
					char encodeChar = licenseData[seed[index]];
					strSerialNumber.Insert(index, encodeChar.ToString());
				}
				// Characters from position 25 on are copied unchanged, so only the first 25 are
				// permuted.
				for (int index = 25; index < length; index++)
				{
					char encodeChar = licenseData[index];
					strSerialNumber.Insert(index, encodeChar.ToString());
				}
				licenseKey = strSerialNumber.ToString();
			}
			LogWriter.Write(licenseManager, StringTable.Resolve(107279) + licenseKey);
			return licenseKey;
		}

		// Hashes each group of the data and concatenates the formatted hashes
		private string FormatHashedGroups(string data, int groupCount, int reserved, int groupLength)
		{
			string result = string.Empty;
			int offset = 0;
			for (int group = 0; group < groupCount; group++)
			{
				string part = data.Substring(offset, groupLength);
				if (part.Length != 0)
				{
					ulong hash = StringHasher.Hash(part);
					string formatted = string.Format(string.Format(StringTable.Resolve(107031), (object)part.Length), (object)hash);
					formatted = MaskedTextWrapper.Wrap(formatted);
					result = result + formatted;
				}
				offset += groupLength;
			}
			return result;
		}

		// Converts each hexadecimal group of the data into a formatted number
		private string FormatHexGroups(string data, int groupCount, int width)
		{
			string result = string.Empty;
			// Integer division means trailing characters that don't fill a whole group are
			// dropped.
			int groupLength = data.Length / groupCount;
			int offset = 0;
			for (int group = 0; group < groupCount; group++)
			{
				string part = data.Substring(offset, groupLength);
				if (part.Length != 0)
				{
					// Each group is read as hexadecimal; the callers pass the formatted result to
					// int.Parse, so a non-hex group or non-digit output makes them throw.
					uint value = Convert.ToUInt32(part, 16);
					string formatted = string.Format(string.Format(StringTable.Resolve(114030), (object)width), (object)value);
					result = result + formatted;
				}
				offset += groupLength;
			}
			return result;
		}

		private void SetEvaluation(bool value)
		{
			evaluation = value;
		}

		// Converts a two or four digit year into a full year
		private int ParseYear(string strYear)
		{
			int year = int.Parse(strYear);
			if (year < 0)
			{
				return year;
			}
			if (strYear.Length == 4)
			{
				return year;
			}
			if (strYear.Length == 2)
			{
				if (year < 96 || year > 99)
				{
					year += 2000;
				}
				else
				{
					year += 1900;
				}
			}
			return year;
		}

		private string FormatNumber(int value, string format)
		{
			return value.ToString(format);
		}

		// A mask is applied to a string
		private string MaskString(string str)
		{
			StringBuilder strMask = new StringBuilder();
			for (int letterIndex = 0; letterIndex < str.Length; letterIndex++)
			{
				char c = str[letterIndex];
				// Only '0' digits are replaced; each one gets the next letter in turn, which
				// cycles through 'G'–'Z' and skips 'I', 'L' and 'O'. With the counter at 71, "0A"
				// becomes "GA".
				if (c == '0')
				{
					strMask.Append((char)international);
					international++;
					if (international > 90)
					{
						international = 71;
					}
					else if (international == 73 || international == 76 || international == 79)
					{
						international++;
					}
				}
				else
				{
					strMask.Append(c);
				}
			}
			return strMask.ToString();
		}

		// Removes the mask from a string
		private string UnmaskString(string str)
		{
			StringBuilder strMask = new StringBuilder();
			for (int letterIndex = 0; letterIndex < str.Length; letterIndex++)
			{
				char c = str[letterIndex];
				// Hex digits and uppercase 'A'–'F' fall below 'G', so they pass through, while
				// every mask letter maps back to '0': "GA" returns to "0A".
				if (c < 'G')
				{
					strMask.Append(c);
				}
				else
				{
					strMask.Append('0');
				}
			}
			return strMask.ToString();
		}

		// Maps the license type to its evaluation or permanent counterpart
		private void AdjustLicenseType()
		{
			if (expirationDate != DateTime.MinValue)
			{
				evaluation = true;
			}
			if (expirationDuration > 0)
			{
				evaluation = true;
			}
			// The switch is on the character code of the enum; types not listed in either switch
			// keep their current value, and this method never clears evaluation.
			if (evaluation)
			{
				switch ((char)licenseType)
				{
					case 'A':
						licenseType = ELicenseType.TrialActivation;
						break;
					case 'B':
						licenseType = ELicenseType.TrialActivation;
						break;
					case 'C':
						licenseType = ELicenseType.EvaluationComputerName;
						break;
					case 'F':
						licenseType = ELicenseType.SubscriptionActivation;
						break;
					case 'G':
						licenseType = ELicenseType.EvaluationGeneric;
						break;
					case 'J':
						licenseType = ELicenseType.SubscriptionComputerKey;
						break;
					case 'L':
						licenseType = ELicenseType.TrialFloatingActivation;
						break;
					case 'M':
						licenseType = ELicenseType.SubscriptionFloatingActivation;
						break;
					case 'P':
						licenseType = ELicenseType.TrialFloatingComputerKey;
						break;
					case 'Q':
						licenseType = ELicenseType.SubscriptionFloatingComputerKey;
						break;
					case 'S':
						licenseType = ELicenseType.TrialCloudActivation;
						break;
					case 'T':
						licenseType = ELicenseType.SubscriptionCloudActivation;
						break;
					case 'U':
						licenseType = ELicenseType.TrialComputerKey;
						break;
					case 'X':
						licenseType = ELicenseType.TrialCloudComputerKey;
						break;
					case 'Y':
						licenseType = ELicenseType.SubscriptionCloudComputerKey;
						break;
				}
				return;
			}
			switch ((char)licenseType)
			{
				case 'A':
				case 'B':
				case 'F':
					licenseType = ELicenseType.PermanentActivation;
					break;
				case 'C':
					licenseType = ELicenseType.PermanentComputerName;
					break;
				case 'G':
					licenseType = ELicenseType.PermanentGeneric;
					break;
				case 'J':
				case 'U':
				case 'V':
					licenseType = ELicenseType.PermanentComputerKey;
					break;
				case 'K':
				case 'L':
				case 'M':
					licenseType = ELicenseType.PermanentFloatingActivation;
					break;
				case 'N':
				case 'P':
				case 'Q':
					licenseType = ELicenseType.PermanentFloatingComputerKey;
					break;
				case 'R':
				case 'S':
				case 'T':
					licenseType = ELicenseType.PermanentCloudActivation;
					break;
				case 'W':
				case 'X':
				case 'Y':
					licenseType = ELicenseType.PermanentCloudComputerKey;
					break;
			}
		}

		// Decodes the next piece of property data from the license string
		private string getNextProperty(string strLicenseData, int length, ref int pos)
		{
			// When too few characters remain, it returns an empty string and leaves pos unchanged;
			// int.Parse of that empty string then throws and the outer catch reports the license
			// as invalid.
			if (pos + length > strLicenseData.Length)
			{
				return String.Empty;
			}
			string strData = strLicenseData.Substring(pos, length);
			pos = pos + length;
			return strData;
		}

		// Verifies the signature of a license string and extracts the license properties from it.
		// Returns whether the license is valid.
		private bool DecryptLicenseString(string strLicense, string strPublicKey, string strAppendedPublicKey, ELicenseType licenseType)
		{
			// The local result starts true and the field starts false, so any early return or
			// exception leaves IsValid false; the field is set from the local only once parsing
			// finishes.
			bool isValid = true;
			this.isValid = false;
			this.licenseType = licenseType;
			try
			{
				int length = strLicense.Length;
				if (length == 0)
				{
					LogWriter.Write(licenseManager, StringTable.Resolve(114174));
					return false;
				}
				// Anything shorter than 17 characters cannot hold a type character and a
				// 16-character signature.
				if (length < 17)
				{
					LogWriter.Write(licenseManager, StringTable.Resolve(114124));
					return false;
				}
				if (string.IsNullOrEmpty(MachineIdProvider.GetVerificationKey(licenseManager)))
				{
					LogWriter.Write(licenseManager, StringTable.Resolve(113666));
					return false;
				}

				// Flags come from characters 2–3 and are unmasked, then read as hex. For example,
				// flags 3 (licenses and features) give a data length of 10 + 4 + 8 = 22.
				long flags = Convert.ToInt64(UnmaskString(strLicense.Substring(2, 2)), 16);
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
				if (strLicense.Length < dataLength)
				{
					LogWriter.Write(licenseManager, StringTable.Resolve(113498));
					return false;
				}

				string strLicenseData = strLicense.Substring(0, dataLength);
				string signature = strLicense.Substring(length - 16, 16);
				if (computerID.Length > 0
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
					&& licenseType != ELicenseType.EvaluationGeneric)
				{
					// The field itself is overwritten with its encoded form, so after decoding
					// MachineID no longer returns the raw ID that was set.
					computerID = KeyEncoder.Encode(computerID);
					strLicenseData = strLicenseData + computerID;
				}
				if (signature.Length != 16)
				{
					return false;
				}

				LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(113560), strLicenseData));
				try
				{
					if (!SignatureVerifier2.Verify(crypto, signature, strLicenseData, MachineIdProvider.GetVerificationKey(licenseManager)))
					{
						LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(113387), MachineIdProvider.GetVerificationKey(licenseManager)));
						// A failed check only marks the result invalid; parsing continues, so the
						// properties are still filled in from an unverified key.
						isValid = false;
					}
				}
				catch
				{
					isValid = false;
				}
				LogWriter.Write(licenseManager, StringTable.Resolve(111986));

				string licData = strLicense;
				LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(118627), licData));
				int pos = 0;
				// skip the license type
				getNextProperty(licData, 1, ref pos);
				// The character after the type is only logged; it does not affect parsing.
				string flagFieldStr = FormatHexGroups(getNextProperty(licData, 1, ref pos), 1, 4);
				LogWriter.Write(licenseManager, string.Format(StringTable.Resolve(110716), flagFieldStr));
				// skip the flags, they were read already
				getNextProperty(licData, 2, ref pos);
				string strProductID = getNextProperty(licData, 2, ref pos);
				productID = int.Parse(strProductID);
				string strMajorVersion = getNextProperty(licData, 2, ref pos);
				majorVersion = int.Parse(strMajorVersion);
				string strMinorVersion = getNextProperty(licData, 2, ref pos);
				minorVersion = int.Parse(strMinorVersion);

				string strNumLicenses = StringTable.Resolve(118670);
				if ((flags & 2L) == 2L)
				{
					string encodedLicenses = UnmaskString(getNextProperty(licData, 4, ref pos));
					strNumLicenses = FormatHexGroups(encodedLicenses, 1, 4);
				}
				// Without flag 2, the count is parsed from the resolved default string.
				numberOfLicenses = int.Parse(strNumLicenses);

				if ((flags & 4L) == 4L)
				{
					string encodedDuration = UnmaskString(getNextProperty(licData, 3, ref pos));
					string strDuration = FormatHexGroups(encodedDuration, 1, 3);
					// A duration that formats to fewer than three characters marks the license
					// invalid but is still stored.
					if (strDuration.Length < 3)
					{
						isValid = false;
					}
					expirationDuration = int.Parse(strDuration);
				}

				if ((flags & 1L) == 1L)
				{
					string encodedFeatures = getNextProperty(licData, 8, ref pos);
					string[] features = new string[4];
					for (int index = 0; index < 4; index++)
					{
						// Each feature occupies two masked characters and is written to the
						// license manager by index 0–3.
						features[index] = FormatHexGroups(UnmaskString(encodedFeatures.Substring(index * 2, 2)), 1, 4);
					}
					for (long featureIndex = 0; featureIndex < 4; featureIndex++)
					{
						int featureValue = int.Parse(features[featureIndex]);
						KeyRecordWriter.Write(licenseManager, featureIndex, featureValue);
					}
				}

				if ((flags & 8L) == 8L)
				{
					string encodedDate = getNextProperty(licData, 5, ref pos);
					if (!string.IsNullOrEmpty(encodedDate))
					{
						int datePos = 0;
						int width = 1;
						// The month is a single character and is not unmasked, the same as in
						// BuildLicenseData; day and year are two masked characters each.
						string strMonth = FormatHexGroups(encodedDate.Substring(datePos, width), 1, width);
						datePos += width;
						width = 2;
						string strDay = FormatHexGroups(UnmaskString(encodedDate.Substring(datePos, width)), 1, width);
						datePos += width;
						width = 2;
						string strYear = FormatHexGroups(UnmaskString(encodedDate.Substring(datePos, width)), 1, width);
						int day = int.Parse(strDay);
						int month = int.Parse(strMonth);
						int year = int.Parse(strYear) + 2000;
						// Out-of-range parts leave the previous expirationDate in place. A day
						// past the month's end, such as 31 for month 2, makes the DateTime
						// constructor throw, and the catch below returns false.
						if (day >= 1 && day <= 31 && month >= 1 && month <= 12 && year >= 1999 && year < 3000)
						{
							expirationDate = new DateTime(year, month, day, 23, 59, 59);
						}
					}
				}

				if (!isValid)
				{
					LogWriter.Write(licenseManager, StringTable.Resolve(118312));
				}
				else
				{
					LogWriter.Write(licenseManager, StringTable.Resolve(118397));
				}
				this.isValid = isValid;
			}
			catch (Exception ex)
			{
				// Any parse or index exception ends decoding with IsValid false, and the fields
				// already assigned keep their new values.
				LogWriter.Write(licenseManager, StringTable.Resolve(118503) + ExceptionFormatter.Format(ex));
				this.isValid = false;
				return false;
			}
			return isValid;
		}

		public override bool IsValid()
		{
			return isValid;
		}

		public override string Prefix()
		{
			return serialNumber;
		}

		public override uint LicenseID()
		{
			return lid;
		}

		public override int ProductID
		{
			get { return productID; }
		}

		public override int MajorVersion
		{
			get { return majorVersion; }
		}

		public override int MinorVersion
		{
			get { return minorVersion; }
		}

		public override int Features(int featureSet)
		{
			// Feature values come from the license manager, not from fields of this class.
			return FeatureChecker.GetFeatures(licenseManager, featureSet);
		}

		public override int ExpirationMonth
		{
			get
			{
				if (expirationDate != DateTime.MinValue)
				{
					return expirationDate.Month;
				}
				// -1 signals that there is no expiration date, as the same check does in
				// ExpirationYear and ExpirationDay.
				return -1;
			}
		}

		public override int ExpirationYear
		{
			get
			{
				if (expirationDate != DateTime.MinValue)
				{
					return expirationDate.Year;
				}
				return -1;
			}
		}

		public override int ExpirationDay
		{
			get
			{
				if (expirationDate != DateTime.MinValue)
				{
					return expirationDate.Day;
				}
				return -1;
			}
		}

		public override DateTime ExpirationDate
		{
			get { return expirationDate; }
		}

		public override int ExpirationDuration
		{
			get { return expirationDuration; }
		}

		public override int NumberOfLicenses
		{
			get { return numberOfLicenses; }
		}

		public override string EncryptionKey
		{
			get { return encryptionKey; }
		}

		public override string MachineID
		{
			get { return computerID; }
			// Must be set before decoding or generating a machine-bound key, because both include
			// the encoded ID in the signed text.
			set { computerID = value; }
		}

		public override ELicenseType LicenseType
		{
			get { return licenseType; }
		}

		public override bool IsEvaluation
		{
			get { return evaluation; }
		}

		public LicenceManager LicenseManager
		{
			get { return licenseManager; }
			set { licenseManager = value; }
		}
	}
}
