/*
 * Builds and reads license key strings. ComposeLicenseKey packs product, version, license count,
 * duration, feature values and expiration into a body; SignLicenseKey appends a signature and
 * reorders the first 25 characters. Decode undoes the reorder before DecodeKeyString checks the
 * signature and reads each field back. State lives in instance fields filled by LoadState,
 * StoreLicenseData, ResetState or a decode, and the getters read it afterwards. Feature values,
 * signing input and logging all go through the attached LicenseManager.
 */
using System;
using System.Collections;
using System.Text;
using EvmeVia;

namespace MelleVio
{
	public class LicenseEngine : LicenseEngineBase
	{

		//** LICENSE STRING CONSTANTS

		const int MinimumKeyLength = 17;
		/// <summary>
		/// Number of trailing characters DecodeKeyString treats as the signature; the signed part
		/// is taken from the start of the key.
		/// </summary>
		const int SignatureLength = 16;
		/// <summary>
		/// Written into the key as a single character right after the license type character.
		/// </summary>
		const int KeyVersion = 8;

		/// <summary>
		/// Bit values for the flags field at characters 2–3 of the unscrambled key. Each set bit
		/// means one optional field is present and adds to the body length DecodeKeyString expects:
		/// licenses 4, features 8, duration 3 and expiration 5, on top of a fixed 10. Example:
		/// flags 3 gives 10 + 2... rather 10 + 4 + 8 = 22 characters.
		/// </summary>
		const int FlagFeatures = 1;
		const int FlagNumberOfLicenses = 2;
		const int FlagDuration = 4;
		const int FlagExpiration = 8;

		/// <summary>
		/// Number of feature values; when the features flag is set, all four are written and read,
		/// two characters each.
		/// </summary>
		const int FeatureSetCount = 4;
		/// <summary>
		/// Only the first 25 characters of a signed key are reordered; the rest keep their
		/// positions.
		/// </summary>
		const int ScrambleLength = 25;

		ObvaRa crypto;

		/// <summary>
		/// Holds each index 0–24 exactly once, so the reorder is reversible. SignLicenseKey puts
		/// character keyPermutation[y] at position y, and Decode writes character y back to
		/// position keyPermutation[y]. Example: output position 3 takes character 24, and decoding
		/// moves it back.
		/// </summary>
		int[] keyPermutation = { 0, 5, 7, 24, 17, 2, 1, 21, 3, 16, 20, 14, 15, 4, 18, 22, 12, 8, 6, 9, 23, 19, 13, 11, 10 };



		//** VARIABLES
		int nextZeroChar;
		string prefix;                          // prefix for our license type
		uint licenseId;

		int productId;
		int majorVersion;
		int minorVersion;
		int[] featureValues;

		DateTime expirationDate;
		int expirationDuration;
		int numberOfLicenses;
		bool isValid;                          // if decrypted is true, returns whether the string was valid


		string encryptionKey;
		string machineId;

		ELicenseType licenseType;
		bool isEvaluation;

		/// <summary>
		/// Set by StoreLicenseData and kept apart from licenseId, which LicenseID returns and
		/// LoadState sets to 0.
		/// </summary>
		uint requestedLicenseId;


		LicenceManager licenseManager;


		// *********************************************************
		internal void LoadState(string a, int b, int e, int i, int[] o, string p, DateTime s, int x, int y, ELicenseType ai, string ak)
		{
			// Copies each argument into state without checks; featureValues keeps a reference to
			// the caller's array.
			prefix = a;
			productId = b;
			majorVersion = e;
			minorVersion = i;
			featureValues = o;
			encryptionKey = p;
			expirationDate = s;
			expirationDuration = x;
			numberOfLicenses = y;
			licenseType = ai;
			machineId = ak;

			licenseId = 0;

			// isEvaluation is cleared before UpdateLicenseType so it is recomputed only from
			// expirationDate and expirationDuration, and licenseType is then remapped to match.
			isEvaluation = false;

			isValid = false;

			UpdateLicenseType();
		}

		// clear stuff
		// *********************************************************
		internal void ResetState()
		{
			// Defaults to a single license with productId -1, duration -1 and expirationDate at
			// DateTime.MinValue; prefix is left as it was.
			licenseId = 0;

			productId = -1;
			majorVersion = 0;
			minorVersion = 0;
			featureValues = new int[4];

			expirationDate = DateTime.MinValue;
			expirationDuration = -1;
			numberOfLicenses = 1;

			licenseType = ELicenseType.PermanentGeneric;
			machineId = "";

			isEvaluation = false;
			encryptionKey = "";
			isValid = false;

			UpdateLicenseType();
		}

		// *********************************************************
		internal void ResetStateWithKey(string a)
		{
			// Unlike ResetState, productId, licenseId and prefix keep their values. The key is
			// then passed to DecodeKeyString directly, skipping the unscramble step Decode
			// performs, so a must already be in unscrambled order.
			majorVersion = 0;
			minorVersion = 0;
			featureValues = new int[4];
			expirationDate = DateTime.MinValue;
			expirationDuration = -1;
			numberOfLicenses = 1;

			licenseType = ELicenseType.PermanentGeneric;
			machineId = "";

			isEvaluation = false;

			encryptionKey = "";

			isValid = false;

			DecodeKeyString(a, "", "", ELicenseType.PermanentGeneric);
		}

		// ** decode
		public override bool Decode(string encKey, string strEncryptionKey)
		{
			// flag records whether the type character marks a trial or evaluation key;
			// SetEvaluation stores it just before decoding.
			bool flag = false;
			ELicenseType eType = ELicenseType.PermanentGeneric;
			if (StringChecks.vho(encKey))
				return false;

			string ss = encKey;
			// The uza(4855) text is removed from the working copy ss only; ParseLicenseType and
			// the first log call still see the raw encKey.
			ss = StringReplacer.vro(ss, StringTable.uza(4855), "");
			qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(4338), encKey));
			ParseLicenseType(encKey, ref eType, ref flag);
			char firstChar = ByteReader.vru(ss, 0);
			string typeChar = qx.vrw(ref firstChar);
			// MachineIdProvider2.vry is called only for PermanentComputerName keys.
			if (eType == ELicenseType.PermanentComputerName)
			{
				MachineIdProvider2.vry();
			}

			string s = ss;
			StringBuilder builder1 = qz.vsa(ss);
			qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(4859), s));
			int length = StringLengthGetter.vmk(ss);
			// Keys shorter than 24 characters skip the unscramble and are decoded as given. Inside
			// the loop, source positions and target positions at or past the key length are
			// skipped.
			if (length >= 24)
			{
				for (int num2 = 0; num2 < ScrambleLength; num2 = (num2 + 1))
				{
					if (num2 >= StringLengthGetter.vmk(ss))
					{
						continue;
					}
					char c = ByteReader.vru(ss, num2);
					int num1 = keyPermutation[num2];
					if (num1 >= length)
					{
						continue;
					}
					// Inverse of the reorder in SignLicenseKey: character num2 goes back to
					// position keyPermutation[num2].
					ra.vsc(builder1, num1, c);
				}
				s = ObjectFormatter.vns(builder1);
			}

			qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(4831), s));
			SetEvaluation(flag);
			return DecodeKeyString(s, strEncryptionKey, typeChar, eType);
		}

		// ** generate signed license keys

		internal ArrayList GetLicenseLines(int a)
		{
			// Returns an empty list when rd.vsi(licenseManager) is empty; a count of zero or less
			// also gives an empty list.
			ArrayList k = rc.vsg();
			if (StringChecks.vho(rd.vsi(licenseManager)))
				return k;

			string s = string.Empty;           // return license string

			for (int i = 0; i < a; i = i + 1)
			{
				// Retries until SignLicenseKey returns non-empty text, which happens only when
				// signing produced a signature. Each retry composes a new body, and EncodeZeros
				// keeps advancing nextZeroChar, so zero characters can differ between tries.
				while (StringLengthGetter.vmk(s) == 0)
				{
					string body = ComposeLicenseKey();
					s = SignLicenseKey(body);
				}
				rg.vso(k, s);
				// Cleared so the while loop builds a fresh key for the next line.
				s = string.Empty;
			}

			return k;
		}

		internal static void ParseLicenseType(string a, ref ELicenseType b, ref bool ee)
		{
			// If reading the first character throws, for example on an empty string, the type
			// stays PermanentGeneric.
			ELicenseType tt = ELicenseType.PermanentGeneric;
			try
			{
				tt = (ELicenseType)ByteReader.vru(a, 0);
			}
			catch { }

			b = tt;
			// ee is only ever set to true here, so the caller's starting value stands for every
			// type not listed.
			if (b == ELicenseType.TrialActivation || b == ELicenseType.TrialCloudActivation || b == ELicenseType.TrialCloudComputerKey || b == ELicenseType.TrialActivation || b == ELicenseType.TrialFloatingComputerKey || b == ELicenseType.TrialComputerKey || b == ELicenseType.EvaluationGeneric || b == ELicenseType.TrialFloatingActivation || b == ELicenseType.EvaluationComputerName || b == ELicenseType.TrialComputerKey || b == ELicenseType.TrialComputerKey)
				ee = true;
		}

		// ** gen license string
		internal bool StoreLicenseData(string a, uint b, int e, int i, int o, int[] p, string s, DateTime x, int y, int ai, ELicenseType ak, string ah)
		{
			// A license ID of zero means none was given, so one is derived through rh.vsq from the
			// current time.
			if (b == 0)
			{
				DateTime now = ClockProvider.vma();
				requestedLicenseId = (uint)rh.vsq(ref now);
			}
			else
			{
				requestedLicenseId = b;
			}

			// The remaining arguments shift by one into LoadState, so e becomes the product ID and
			// b is not passed on; the method always returns true.
			LoadState(a, e, i, o, p, s, x, y, ai, ak, ah);
			return true;
		}

		//***********************************************************
		// build the unsigned key body

		//***********************************************************
		private string ComposeLicenseKey()
		{
			// flags gathers one bit per optional field and is inserted at the front only after all
			// fields are appended, since its value depends on them.
			int flags = 0;
			StringBuilder a = StringBuilderFactory.vnk();

			// DecodeKeyString reads product ID, major and minor version as two characters each,
			// and the optional fields at widths 4, 3, 8 and 5, so the formats used here must give
			// those widths.
			StringBuilderAppender.vnm(a, FormatNumber(ProductID, StringTable.uza(5440)));
			StringBuilderAppender.vnm(a, FormatNumber(MajorVersion, StringTable.uza(5440)));
			StringBuilderAppender.vnm(a, FormatNumber(MinorVersion, StringTable.uza(5440)));

			int e = numberOfLicenses;
			// One license is the decode default when the flag is absent, so the count is written
			// only when above 1.
			if (e > 1)
			{
				string o = FormatNumber(e, StringTable.uza(5445));
				StringBuilderAppender.vnm(a, EncodeZeros(o));
				flags |= FlagNumberOfLicenses;
			}

			bool evaluation = IsEvaluation;
			if (evaluation && ExpirationDuration > 0)
			{
				int d = ExpirationDuration;
				// Capped at 4095, the largest value three base-16 digits hold, matching the three
				// characters DecodeKeyString reads for duration.
				if (d > 4095)
					d = 4095;
				string ss = FormatNumber(d, StringTable.uza(5419));
				StringBuilderAppender.vnm(a, EncodeZeros(ss));
				flags |= FlagDuration;
			}

			// The features flag is set if any of the four values from rq.vti(licenseManager, c) is
			// non-zero; all four are then written, zeros included.
			for (int c = 0; c < FeatureSetCount; c = c + 1)
			{
				if (rq.vti(licenseManager, c) != 0)
				{
					flags |= FlagFeatures;
				}
			}
			if ((flags & FlagFeatures) == FlagFeatures)
			{
				for (int c = 0; c < FeatureSetCount; c = c + 1)
				{
					string ss = FormatNumber(rq.vti(licenseManager, c), StringTable.uza(5382));
					StringBuilderAppender.vnm(a, EncodeZeros(ss));
				}
			}

			if (evaluation)
			{
				DateTime dd = ExpirationDate;
				// An expiration is written only for evaluation keys when DateChecks.vtm(dd,
				// DateTime.MinValue) holds and the year lies strictly between 2000 and 3000.
				if (DateChecks.vtm(dd, DateTime.MinValue) && YearPartGetter.vto(ref dd) > 2000 && YearPartGetter.vto(ref dd) < 3000)
				{
					flags |= FlagExpiration;

					int day = ExpirationDay;
					int month = ExpirationMonth;
					int year = ExpirationYear;
					// Stored as an offset from 2000 capped at 255, the largest two-digit base-16
					// value; decoding adds 2000 back. Example: 2031 is stored as 31.
					year -= 2000;
					if (year > 255)
					{
						year = 255;
					}

					// The month is not passed through EncodeZeros, and DecodeKeyString reads its
					// single character without DecodeZeros, so the two sides must stay matched.
					StringBuilderAppender.vnm(a, FormatNumber(month, StringTable.uza(5573)));
					StringBuilderAppender.vnm(a, EncodeZeros(FormatNumber(day, StringTable.uza(5382))));
					StringBuilderAppender.vnm(a, EncodeZeros(FormatNumber(year, StringTable.uza(5382))));
				}
			}

			// Each insert goes to index 0, so the final order is type character, KeyVersion,
			// flags, then the fields appended above. This gives the fixed offsets DecodeKeyString
			// relies on, such as flags at characters 2–3.
			rx.vtw(a, 0, EncodeZeros(FormatNumber(flags, StringTable.uza(5382))));
			rx.vtw(a, 0, FormatNumber(KeyVersion, StringTable.uza(5573)));
			// The license type's numeric value becomes the first character, which ParseLicenseType
			// casts back to the enum.
			ry.vty(a, 0, (char)(int)licenseType);
			return ObjectFormatter.vns(a);
		}

		//***********************************************************
		// sign and scramble the key body

		//***********************************************************
		private string SignLicenseKey(string a)
		{
			string b = string.Empty;
			string e = MachineID;
			qu.vrq(licenseManager, StringConcatenator.vms(StringTable.uza(5277), sa.vuc(licenseManager)));
			ELicenseType i = LicenseType;
			string o = a;

			// For types outside this generic and activation list, and only when a machine ID is
			// present, the normalized ID joins the signed data but not the key text. The decoding
			// side must therefore append the same ID before checking.
			if (i != ELicenseType.PermanentGeneric && i != ELicenseType.PermanentActivation && i != ELicenseType.SubscriptionActivation && i != ELicenseType.TrialActivation && i != ELicenseType.PermanentFloatingActivation && i != ELicenseType.TrialFloatingActivation && i != ELicenseType.SubscriptionFloatingActivation && i != ELicenseType.PermanentCloudActivation && i != ELicenseType.TrialCloudActivation && i != ELicenseType.SubscriptionCloudActivation && !StringChecks.vho(e))
			{
				e = TextNormalizer.vug(e);
				o = StringConcatenator.vms(o, e);
			}

			// An empty result from se.vui leaves b empty, which makes GetLicenseLines try again.
			string p = se.vui(crypto, o, rd.vsi(licenseManager));
			if (!StringChecks.vho(p))
			{
				a = StringConcatenator.vms(a, p);
				// The signature is appended to the body. The first 25 characters are reordered by
				// keyPermutation, characters from position 25 on stay in place, and every
				// character passes through qx.vrw.
				StringBuilder s = StringBuilderFactory2.vuk(StringLengthGetter.vmk(a));
				int x = StringLengthGetter.vmk(a);

				for (int y = 0; y < ScrambleLength; y = y + 1)
				{
					char c = ByteReader.vru(a, keyPermutation[y]);
					rx.vtw(s, y, qx.vrw(ref c));
				}

				for (int k = ScrambleLength; k < x; k = k + 1)
				{
					char c = ByteReader.vru(a, k);
					rx.vtw(s, k, qx.vrw(ref c));
				}

				b = ObjectFormatter.vns(s);
			}

			qu.vrq(licenseManager, StringConcatenator.vms(StringTable.uza(5985), b));
			return b;
		}

		// ** convert hex groups to padded decimal text
		private string HexToDecimal(string a, int b, int e)
		{
			string i = string.Empty;
			// The input is split into b groups of equal length using integer division. Each group
			// is read in base 16 and formatted with e through the uza(5875) format. Empty groups
			// are skipped, so empty input gives an empty string. Every caller passes b = 1.
			int o = StringLengthGetter.vmk(a) / b;
			for (int p = 0, s = 0; p < b; p = p + 1, s += o)
			{
				string x = StringSlicer.vum(a, s, o);
				if (StringLengthGetter.vmk(x) != 0)
				{
					uint y = sk.vus(x, 16);
					string ai = MessageFormatter2.viu(MessageFormatter2.viu(StringTable.uza(5875), (object)e), (object)y);
					i = StringConcatenator.vms(i, ai);
				}
			}
			return i;
		}

		private void SetEvaluation(bool a)
		{
			isEvaluation = a;
		}

		private string FormatNumber(int a, string b)
		{
			return ErrorCodeFormatter2.vuw(ref a, b);
		}

		// ** replace zeros with rotating letters
		private string EncodeZeros(string a)
		{
			// Each '0' is replaced by the current nextZeroChar, which then moves on, skipping I, L
			// and O and wrapping from past Z to G; other characters are kept. Example: with
			// nextZeroChar at 'H', "0A0" becomes "HAJ" and the next letter is 'K'.
			StringBuilder b = StringBuilderFactory.vnk();
			for (int e = 0; e < StringLengthGetter.vmk(a); e = e + 1)
			{
				char i = ByteReader.vru(a, e);
				if (i == '0')
				{
					CharAppender.vuy(b, (char)nextZeroChar);
					nextZeroChar++;
					if (nextZeroChar > 'Z')
					{
						nextZeroChar = 'G';
					}
					else if (nextZeroChar == 'I' || nextZeroChar == 'L' || nextZeroChar == 'O')
					{
						nextZeroChar++;
					}
				}
				else
				{
					CharAppender.vuy(b, i);
				}
			}
			return ObjectFormatter.vns(b);
		}

		// ** turn the rotating letters back into zeros
		private string DecodeZeros(string a)
		{
			// Inverse of EncodeZeros: any character at or above 'G', lowercase letters included,
			// becomes '0', while digits and A–F pass through. Example: "HAJ" gives "0A0".
			StringBuilder b = StringBuilderFactory.vnk();
			for (int e = 0; e < StringLengthGetter.vmk(a); e = e + 1)
			{
				char i = ByteReader.vru(a, e);
				if (i < 'G')
				{
					CharAppender.vuy(b, i);
				}
				else
				{
					CharAppender.vuy(b, '0');
				}
			}
			return ObjectFormatter.vns(b);
		}

		// ** map the license type to its evaluation or permanent form
		private void UpdateLicenseType()
		{
			// A set expiration date or a positive duration makes the license an evaluation;
			// isEvaluation is never cleared here.
			if (DateChecks.vtm(expirationDate, DateTime.MinValue))
				isEvaluation = true;
			if (expirationDuration > 0)
				isEvaluation = true;

			int a = (int)licenseType;
			// The type is read as a character code, and codes without a case leave licenseType
			// unchanged. Example: 'B' maps to TrialActivation when evaluating and to
			// PermanentActivation otherwise.
			if (isEvaluation)
			{
				switch (a)
				{
					case 'A':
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

			switch (a)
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

		private string ReadSegment(string a, int b, ref int e)
		{
			// If the segment would run past the end, an empty string is returned and the cursor e
			// does not move, so the next read starts from the same place.
			if (e + b > StringLengthGetter.vmk(a))
			{
				return string.Empty;
			}
			string i = StringSlicer.vum(a, e, b);
			e = e + b;
			return i;
		}

		// ** verify the signature and read the license fields
		private bool DecodeKeyString(string a, string b, string e, ELicenseType i)
		{
			// o tracks validity. A failed signature sets it false, but parsing continues, so
			// fields are filled even for keys that end up invalid.
			bool o = true;
			isValid = false;
			licenseType = i;
			try
			{
				int p = StringLengthGetter.vmk(a);
				// Empty keys, keys under 17 characters and an empty sa.vuc(licenseManager) value
				// each return false, with isValid already false.
				if (p == 0)
				{
					qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(6264), default(ReadOnlySpan<object>)));
					return false;
				}
				if (p < MinimumKeyLength)
				{
					qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(881), default(ReadOnlySpan<object>)));
					return false;
				}
				if (StringChecks.vho(sa.vuc(licenseManager)))
				{
					qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(826), default(ReadOnlySpan<object>)));
					return false;
				}

				// The flags are decoded from zero-encoded characters 2–3 and read in base 16. The
				// expected body length y is 10 plus the width of each flagged field.
				long x = sq.vvc(DecodeZeros(StringSlicer.vum(a, 2, 2)), 16);
				int y = 10;
				if ((x & FlagNumberOfLicenses) == FlagNumberOfLicenses)
					y += 4;
				if ((x & FlagFeatures) == FlagFeatures)
					y += 8;
				if ((x & FlagDuration) == FlagDuration)
					y += 3;
				if ((x & FlagExpiration) == FlagExpiration)
					y += 5;

				if (StringLengthGetter.vmk(a) < y)
				{
					qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(2172), default(ReadOnlySpan<object>)));
					return false;
				}

				string ai = StringSlicer.vum(a, 0, y);
				// The last 16 characters are taken as the signature, and the first y characters as
				// the signed data.
				string ak = StringSlicer.vum(a, p - SignatureLength, SignatureLength);
				// For machine-bound types with a non-empty machineId, the normalized ID is
				// appended to the checked data, mirroring SignLicenseKey. machineId itself is
				// overwritten with the normalized form.
				if (StringLengthGetter.vmk(machineId) > 0 && i != ELicenseType.PermanentGeneric && i != ELicenseType.PermanentActivation && i != ELicenseType.SubscriptionActivation && i != ELicenseType.TrialActivation && i != ELicenseType.PermanentFloatingActivation && i != ELicenseType.TrialFloatingActivation && i != ELicenseType.SubscriptionFloatingActivation && i != ELicenseType.PermanentCloudActivation && i != ELicenseType.TrialCloudActivation && i != ELicenseType.SubscriptionCloudActivation && i != ELicenseType.EvaluationGeneric && i != ELicenseType.PermanentGeneric)
				{
					machineId = TextNormalizer.vug(machineId);
					ai = StringConcatenator.vms(ai, machineId);
				}

				if (StringLengthGetter.vmk(ak) != SignatureLength)
				{
					return false;
				}

				qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(2110), ai));
				try
				{
					// An exception from the check counts as a failed signature rather than ending
					// the decode.
					if (!sr.vve(crypto, ak, ai, sa.vuc(licenseManager)))
					{
						qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(2224), sa.vuc(licenseManager)));
						o = false;
					}
				}
				catch
				{
					o = false;
				}
				qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(2935), default(ReadOnlySpan<object>)));

				string keyString = a;
				qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(3055), keyString));

				int pos = 0;
				// Cursor walk: skip the type character, read the version character for logging
				// only, and skip the two flag characters. Then product, major and minor are read
				// at two characters each.
				ReadSegment(keyString, 1, ref pos);
				string version = HexToDecimal(ReadSegment(keyString, 1, ref pos), 1, 4);
				qu.vrq(licenseManager, MessageFormatter2.viu(StringTable.uza(2841), version));
				ReadSegment(keyString, 2, ref pos);

				// These three fields are not zero-encoded on either side, so they are parsed as
				// written.
				productId = IntParser2.vuu(ReadSegment(keyString, 2, ref pos));
				majorVersion = IntParser2.vuu(ReadSegment(keyString, 2, ref pos));
				minorVersion = IntParser2.vuu(ReadSegment(keyString, 2, ref pos));

				string licenses = StringTable.uza(2905);
				// When the flag is absent, numberOfLicenses is parsed from the uza(2905) text.
				if ((x & FlagNumberOfLicenses) == FlagNumberOfLicenses)
				{
					string count = DecodeZeros(ReadSegment(keyString, 4, ref pos));
					licenses = HexToDecimal(count, 1, 4);
				}
				numberOfLicenses = IntParser2.vuu(licenses);

				if ((x & FlagDuration) == FlagDuration)
				{
					string dw = DecodeZeros(ReadSegment(keyString, 3, ref pos));
					string ek = HexToDecimal(dw, 1, 3);
					// If HexToDecimal's output is shorter than 3 characters, the key is marked
					// invalid, though the duration is still stored.
					if (StringLengthGetter.vmk(ek) < 3)
					{
						o = false;
					}
					expirationDuration = IntParser2.vuu(ek);
				}

				if ((x & FlagFeatures) == FlagFeatures)
				{
					// The 8 characters hold four 2-character groups. Each group is zero-decoded,
					// converted and handed to the license manager by index through sw.vvm, not
					// stored in featureValues.
					string ep = ReadSegment(keyString, 8, ref pos);
					string[] parts = new string[FeatureSetCount];
					for (int f = 0; f < FeatureSetCount; f = f + 1)
					{
						parts[f] = HexToDecimal(DecodeZeros(StringSlicer.vum(ep, f * 2, 2)), 1, 4);
					}
					for (long f = 0; f < FeatureSetCount; f = f + 1)
					{
						sw.vvm(licenseManager, f, IntParser2.vuu(parts[f]));
					}
				}

				if ((x & FlagExpiration) == FlagExpiration)
				{
					string date = ReadSegment(keyString, 5, ref pos);
					if (!StringChecks.vho(date))
					{
						int kp = 0;
						string month = HexToDecimal(StringSlicer.vum(date, kp, 1), 1, 1);
						kp += 1;
						string day = HexToDecimal(DecodeZeros(StringSlicer.vum(date, kp, 2)), 1, 2);
						kp += 2;
						string year = HexToDecimal(DecodeZeros(StringSlicer.vum(date, kp, 2)), 1, 2);

						int dayValue = IntParser2.vuu(day);
						int monthValue = IntParser2.vuu(month);
						int yearValue = IntParser2.vuu(year) + 2000;

						// Values outside these ranges leave expirationDate unchanged. A day
						// missing from its month, such as 31 with month 4, makes the DateTime
						// constructor throw, and the outer catch returns false. The time 23:59:59
						// covers the whole last day.
						if (dayValue >= 1 && dayValue <= 31 && monthValue >= 1 && monthValue <= 12 && yearValue >= 1999 && yearValue < 3000)
						{
							expirationDate = new DateTime(yearValue, monthValue, dayValue, 23, 59, 59);
						}
					}
				}

				if (!o)
				{
					qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(2993), default(ReadOnlySpan<object>)));
				}
				else
				{
					qu.vrq(licenseManager, MessageFormatter3.vmg(StringTable.uza(2950), default(ReadOnlySpan<object>)));
				}
				// isValid is set only after every field is read, so it stays false during parsing
				// and after any exception.
				isValid = o;
			}
			catch (Exception ex)
			{
				qu.vrq(licenseManager, MessageFormatter3.vmg(StringConcatenator.vms(StringTable.uza(2631), ExceptionFormatter.viw(ex)), default(ReadOnlySpan<object>)));
				isValid = false;
				return false;
			}
			return o;
		}

		public override bool IsValid()
		{
			return isValid;
		}

		public override string Prefix()
		{
			return prefix;
		}

		public override uint LicenseID()
		{
			return licenseId;
		}

		public override int ProductID
		{
			get
			{
				return productId;
			}
		}

		public override int MajorVersion
		{
			get
			{
				return majorVersion;
			}
		}

		public override int MinorVersion
		{
			get
			{
				return minorVersion;
			}
		}

		/// <summary>
		/// Feature values come from the license manager, not from featureValues.
		/// </summary>
		public override int Features(int featureSet)
		{
			return sx.vvo(licenseManager, featureSet);
		}

		public override int ExpirationMonth
		{
			get
			{
				// Each expiration part returns -1 unless DateChecks.vtm(expirationDate,
				// DateTime.MinValue) holds.
				if (DateChecks.vtm(expirationDate, DateTime.MinValue))
				{
					return MonthPartGetter.vvq(ref expirationDate);
				}
				return -1;
			}
		}

		public override int ExpirationYear
		{
			get
			{
				if (DateChecks.vtm(expirationDate, DateTime.MinValue))
				{
					return YearPartGetter.vto(ref expirationDate);
				}
				return -1;
			}
		}

		public override int ExpirationDay
		{
			get
			{
				if (DateChecks.vtm(expirationDate, DateTime.MinValue))
				{
					return DayPartGetter.vvs(ref expirationDate);
				}
				return -1;
			}
		}

		public override DateTime ExpirationDate
		{
			get
			{
				return expirationDate;
			}
		}

		public override int ExpirationDuration
		{
			get
			{
				return expirationDuration;
			}
		}

		public override int NumberOfLicenses
		{
			get
			{
				return numberOfLicenses;
			}
		}

		public override string EncryptionKey
		{
			get
			{
				return encryptionKey;
			}
		}

		public override string MachineID
		{
			get
			{
				return machineId;
			}
			set
			{
				machineId = value;
			}
		}

		public override ELicenseType LicenseType
		{
			get
			{
				return licenseType;
			}
		}

		public override bool IsEvaluation
		{
			get
			{
				return isEvaluation;
			}
		}

		/// <summary>
		/// Must be set before keys are generated or decoded, since signing, verification, feature
		/// values and logging all go through it.
		/// </summary>
		public LicenceManager LicenseManager
		{
			get
			{
				return licenseManager;
			}
			set
			{
				licenseManager = value;
			}
		}
	}
}
