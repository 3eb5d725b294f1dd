/*
 * Holds the licence state for one product: it creates keys through one of two licence engines,
 * decodes keys and checks them against the configured product and version, and tracks trial
 * periods. Validation flows from ValidateLicense to ValidateLicenseEx, which picks the engine,
 * then to ValidateLicenseCommon and setLicenseDetails. Those steps build a bit-flag status through
 * setLicenseError. Demo keys then go to ProcessDemoLicenseWindows (registry) or ProcessDemoLicense
 * (common store), which record first-use and last-run dates and compute the days left.
 * DefineProduct has to run first, because validation compares the decoded product and version with
 * its fields and uses its encryption and persistence keys. Afterwards callers read the outcome
 * through IsValid, IsEvaluation, DaysLeft and the feature getters.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;
using QlmLicenseLib;
using System.Runtime.Versioning;

namespace MelleVio
{
	/// <summary>
	/// Instance fields make up the serializable state. The static lock, the static log stream and
	/// the prefix table are not part of an instance, so every instance in the process shares them.
	/// </summary>
	[Serializable]
	public class LicenceManager
	{
		/// <summary>
		/// Stays -1 until a trial check computes it. On the first run it is set to duration, and
		/// later it becomes the smaller of the duration-based and expiry-date-based counts.
		/// </summary>
		private int daysLeft = -1;
		/// <summary>
		/// Trial length in days, copied from the decoded key. Only values above zero are treated as
		/// a duration limit, so -1 or 0 means the key has none.
		/// </summary>
		private int duration = -1;
		/// <summary>
		/// MinValue means the key carries no fixed expiry date. Every expiry test in this class
		/// compares against MinValue rather than using a separate flag.
		/// </summary>
		private System.DateTime expiryDate = System.DateTime.MinValue;
		private System.DateTime installationDate = System.DateTime.MinValue;
		private int numLicenses = 1;
		/// <summary>
		/// Whole days the clock may appear to have moved back since the last recorded run before a
		/// trial check fails. For example, with 1, a last run 36 hours ahead gives a span of 1 day,
		/// which still passes.
		/// </summary>
		private int dateTamperingGracePeriod = 1;
		/// <summary>
		/// The text prefix of this value selects the V5 engine or the newer engine, both when
		/// creating and when validating keys.
		/// </summary>
		private string engineVersion = LATEST_ENGINE_VERSION;
		private const int MACHINE_CHECKSUM_LENGTH = 8;
		/// <summary>
		/// Level bits tested by LogInfo (1), LogWarning (2) and LogError (4). The default 7 lets
		/// all three through.
		/// </summary>
		private int logLevel = 7;
		private bool backwardCompatible = true;
		/// <summary>
		/// When true, trial dates live only under the CurrentUser hive. When false, they live under
		/// LocalMachine, with copies written to CurrentUser and read from there as a fallback.
		/// </summary>
		private bool evaluationPerUser = true;
		private const int MAX_FEATURE_SETS = 4;
		private string privateKey = string.Empty;
		private string publicKey = string.Empty;
		/// <summary>
		/// MinValue means the real clock is used. Any other value replaces the current time in
		/// every trial and expiry calculation through DateTimeNow.
		/// </summary>
		private System.DateTime simulatedDateTime = System.DateTime.MinValue;
		/// <summary>
		/// Decides whether a partial day left before the expiry date counts as a whole extra day in
		/// GetExpiryPeriod.
		/// </summary>
		private bool expiryDateRoundHoursUp = true;

		//Windows Specific Values
		private static readonly string REG_KEY_INSTALLED_DATE;
		private static readonly string REG_KEY_INSTALLED_DATE1;
		private static readonly string REG_KEY_LAST_DATE_RAN;
		private static readonly string REG_KEY_INPROC_SERVER32;
		private static readonly string LATEST_ENGINE_VERSION;
		private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;
		private static readonly string DATE_FMT;
		private static readonly string DATE_TIME_FMT;
		private static readonly string FILENAME_DATE_FMT;

		/// <summary>
		/// Static, so one lock serializes the trial-processing code of every instance in the
		/// process. Concurrent validations therefore cannot interleave their reads and writes of
		/// the stored dates.
		/// </summary>
		private static object lockProcessDemo = new object();

		public LicenceManager()
		{
		}

		/// <summary>
		/// Puts the instance back to its defaults with status 8, no product or keys, and a fresh
		/// four-slot feature array. A later validation therefore starts from a state in which
		/// IsValid returns false.
		/// </summary>
		public void LicenseManager()
		{
			status = 8;
			this.licenseType = ELicenseType.PermanentGeneric;
			encryptionKey = string.Empty;
			daysLeft = -1;
			expiryDate = System.DateTime.MinValue;
			majorVersion = 0;
			minorVersion = 0;
			productID = 0;
			features = new int[4];
			installationDate = System.DateTime.MinValue;
			productName = string.Empty;
			numLicenses = 1;
			persistenceKey = string.Empty;
			logFile = string.Empty;
			engineVersion = LATEST_ENGINE_VERSION;
			machineIDCheckSum = string.Empty;
			backwardCompatible = true;
			evaluationPerUser = true;
			allowGenericKeys = false;
			publicKey = string.Empty;
			privateKey = string.Empty;
		}

		/// <summary>
		/// True when bit 4 matches under verifyStatus's subset rule. setLicenseDetails sets that
		/// bit when the decoded key carries an expiry date or a positive duration.
		/// </summary>
		public bool IsEvaluation 
		{ 
			get 
			{ 
				return verifyStatus(status, 4); 
			} 
		}

		public int Duration
		{
			get { return (duration); }
			set { duration = value; }
		}

		/// <summary>
		/// Returns the field array itself, not a copy, so changes made through it are seen by
		/// IsFeatureEnabled and GetFeatures.
		/// </summary>
		public int[] Features
		{
			get { return (features); }
			set { features = value; }
		}

		public int ProductID
		{
			get { return (productID); }
		}

		public int MajorVersion
		{
			get { return (majorVersion); }
		}

		public int MinorVersion
		{
			get { return (minorVersion); }
		}

		/// <summary>
		/// Result of the last trial check. It can be zero or negative when the expiry date has
		/// already passed.
		/// </summary>
		public int DaysLeft
		{
			get { return (daysLeft); }
			set { daysLeft = value; }
		}

		public System.DateTime ExpiryDate
		{
			get { return(expiryDate); }
			set { expiryDate = value; }
		}

		public System.DateTime InstallationDate
		{
			get { return (installationDate); }
			set { installationDate = value; }
		}

		public string LogFile
		{
			get { return(logFile); }
			set { logFile = value; }
		}

		public string Version
		{
			get { return(engineVersion); }
			set { engineVersion = value; }
		}

		public ELicenseType LicenseType
		{
			get { return (licenseType); }
			set { licenseType = value; }
		}

		public int NumberOfLicenses
		{
			get { return (numLicenses); }
			set { numLicenses = value; }
		}

		/// <summary>
		/// Returns the persistence key given to DefineProduct. The trial code appends it to the
		/// storage path, so each product keeps its own dates.
		/// </summary>
		public string GUID
		{
			get { return(persistenceKey); }
		}

		public string EncryptionKey
		{
			get { return (encryptionKey); }
		}

		public bool BackwardCompatible
		{
			get { return backwardCompatible; }
			set { backwardCompatible = value; }
		}
	
		public bool AllowGenericKeys
		{
			get { return allowGenericKeys; }
			set { allowGenericKeys = value; }
		}

		public bool EvaluationPerUser
		{
			get { return evaluationPerUser; }
			set { evaluationPerUser = value; }
		}

		public string PublicKey
		{
			get { return publicKey; }
			set { publicKey = value; }
		}

		public string PrivateKey
		{
			get { return privateKey; }
			set { privateKey = value; }
		}
		
		/// <summary>
		/// Combined bit flags built by setLicenseError. The setter overwrites them directly,
		/// bypassing the bit-clearing rules that setLicenseError applies.
		/// </summary>
		public int Status
		{
			get { return (status); }
			set { status = value; }
		}

		public int DateTamperingGracePeriod
		{
			get { return dateTamperingGracePeriod; }
			set { dateTamperingGracePeriod = value; }
		}

		/// <summary>
		/// Bit flags. For example, 4|512 = 516 is produced for an activation-type key with an
		/// expiry, and 4|64 = 68 for a trial whose expiry has been reached.
		/// </summary>
		private int status;
		private int productID;
		private int majorVersion;
		private int minorVersion;
		private int[] features;
		/// <summary>
		/// Feature sets passed to the last key-creation call, kept separately from the features
		/// decoded during validation.
		/// </summary>
		private int[] featuresToEnable;
		private string encryptionKey;
		private string productName;
		private string persistenceKey;
		private string logFile;
		private string machineIDCheckSum;
		private ELicenseType licenseType;
		private bool allowGenericKeys;

		/// <summary>
		/// Must be called before validating or creating keys. It stores the values that decoded
		/// keys are compared against, and sets status to 8 so that IsValid reports false until a
		/// key is validated.
		/// </summary>
		public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
		{
			this.productID = productID;
			this.productName = productName;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.encryptionKey = encryptionKey;
			this.persistenceKey = persistenceKey;
			status = 8;
			return true;
		}

		/// <summary>
		/// Compares the numeric code of the key's first character with each entry of v6Prefixes,
		/// using the licence type values as character codes. A null or empty key returns false.
		/// </summary>
		public static bool IsV6LicenseKey(string licenseKey)
		{
			if (!string.IsNullOrEmpty(licenseKey))
			{
				ushort magicNo = licenseKey[0];

				ELicenseType[] v6Prefixes = LicenceManager.v6Prefixes;

				int found = 0;

				for (int i = 0; i < v6Prefixes.Length; ++i)
				{
					ELicenseType foundLicenseType = v6Prefixes[i];
					if (magicNo == (ushort)foundLicenseType)
					{
						found = 1;
						break;
					}
				}
				if (found == 1)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Shared validation path for both engines. It resets the status, refuses generic keys
		/// unless they are allowed, and decodes the key with the product's encryption key. It then
		/// fills the status through setLicenseDetails and turns the resulting flags into a result
		/// and a localized message. Demo keys are handed on to the platform-specific trial check.
		/// </summary>
		private bool ValidateLicenseCommon(LicenseEngineBase licEngine, string licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation, out string errMsg)
		{
			string msg;
			string err;
			bool valid = true;

			errMsg = string.Empty;
			// Trimming happens before the empty check, so a key made only of whitespace counts as
			// empty and returns false.
			licenseKey = licenseKey.Trim();
			computerID = computerID.Trim();

			msg = string.Format(StringTable.GetResourceString(21130), licenseKey, computerID);
			LogInfo(msg);

			// Status is first zeroed, then set to bit 8 without logging. Any early return before a
			// successful decode therefore leaves IsValid false.
			status = 0;
			setLicenseError(8, false);

			if (string.IsNullOrEmpty (licenseKey))
			{
				return false;
			}

			daysLeft = -1;

			if (licEngine != null)
			{
				msg = string.Format(StringTable.GetResourceString(20810), licenseKey);
				LogInfo(msg);

				bool permanent = false;
				// The type is read from the key text before decoding, so generic keys are refused
				// without involving the engine.
				LicenseEngine.ParseLicenseType(licenseKey, ref licenseType, ref permanent);
				if (!((allowGenericKeys)))
				{
					if (licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.PermanentGeneric)
					{
						err = string.Format(MelleVioRes.LocalizedText17, licenseKey, licenseType.ToString());
						LogError(err);
						errMsg = err;
						status = 8;
						return false;
					}
				}

				// The computer ID has to be on the engine before Decode, because setLicenseDetails
				// later compares the decoded machine ID with it.
				licEngine.MachineID = computerID;
				bool decoded = licEngine.Decode(licenseKey, encryptionKey);
				LogInfo(StringTable.GetResourceString(20965));
				
				if (decoded)
				{
					valid = setLicenseDetails(licEngine, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipExpiryValidation);
				}
				else
				{
					LogError(StringTable.GetResourceString(20511));
					err = string.Format(MelleVioRes.LocalizedText15, licenseKey);
					LogError(err);
					errMsg = err;
					status = 8;
					return false;
				}
			}

			// The first matching flag decides the outcome, so the order of these tests matters.
			// verifyStatus also matches when status is a subset of the flag being tested.
			if (verifyStatus(status, ELicenseStatus.EKeyProductInvalid))
			{
				err = string.Format(MelleVioRes.LocalizedText16, licenseKey);
				LogError(StringTable.GetResourceString(20734) + err);
				errMsg = err;
				valid = false;
			}
			else if (verifyStatus(status, ELicenseStatus.EKeyVersionInvalid))
			{
				err = string.Format(MelleVioRes.LocalizedText18, licenseKey);
				LogError(StringTable.GetResourceString(20708) + err);
				errMsg = err;
				valid = false;
			}
			else if (verifyStatus(status, 8))
			{
				err = string.Format(MelleVioRes.LocalizedText15, licenseKey);
				LogError(StringTable.GetResourceString(20690) + err);
				errMsg = err;
				valid = false;
			}
			else if (verifyStatus(status, ELicenseStatus.EKeyMachineInvalid))
			{
				err = string.Format(MelleVioRes.LocalizedText19, licenseKey);
				LogError(StringTable.GetResourceString(22863) + err);
				errMsg = err;
				valid = false;
			}
			else if (verifyStatus(status, ELicenseStatus.EKeyDemo))
			{
				// With skipExpiryValidation, only the key's own expiry date is checked against
				// DateTimeNow and nothing is read from or written to storage. An elapsed date sets
				// bit 64 but leaves valid unchanged.
				if (skipExpiryValidation)
				{
					if (GetExpiryPeriod(DateTimeNow) <= 0)
					{
						errMsg = string.Format(MelleVioRes.LocalizedText13, expiryDate.ToString());
						setLicenseError(64);
					}
				}
				else
				{
					// Windows keeps trial dates in the registry. Other platforms use IsCommonStore
					// through ProcessDemoLicense.
					if (!OperatingSystem.IsWindows())
					{
						valid = ProcessDemoLicense(licEngine, licenseKey, skipWrites, out errMsg);
					}
					else
					{
						valid = ProcessDemoLicenseWindows(licEngine, licenseKey, skipWrites, out errMsg);
					}
				}
			}
			else if (verifyStatus(status, ELicenseStatus.EKeyPermanent))
			{
				LogInfo(StringTable.GetResourceString(22778));
				err = string.Empty;
				errMsg = err;
				valid = true;
			}
			else
			{
				err = string.Format(MelleVioRes.LocalizedText15, licenseKey);
				LogError(StringTable.GetResourceString(22711) + err);
				errMsg = err;
				status = 8;
				valid = false;
			}

			// This runs after the chain above, so a status carrying the activation flag makes the
			// result true even when an earlier branch set it false.
			if (verifyStatus(status, ELicenseStatus.EKeyNeedsActivation))
			{
				err = string.Format(MelleVioRes.LocalizedText22, licenseKey);
				LogInfo(StringTable.GetResourceString(24349) + err);
				errMsg = err;
				valid = true;
			}

			LogInfo(StringTable.GetResourceString(24330));

			return valid;
		}

		/// <summary>
		/// Picks PermanentGeneric only when no expiry date is given and the duration is -1, and
		/// EvaluationGeneric otherwise. Both types make CreateLicenseKeyEx4 return an empty string
		/// unless AllowGenericKeys is true.
		/// </summary>
		public string CreateLicenseKey(System.DateTime dtExpiryDate, int nExpiryDuration)
		{
			ELicenseType licenseType = ELicenseType.EvaluationGeneric;
			if (dtExpiryDate == System.DateTime.MinValue)
			{
				if (nExpiryDuration == -1)
				{
					licenseType = ELicenseType.PermanentGeneric;
				}
			}
			return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, licenseType, null);
		}

		public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
		{
			return (CreateLicenseKeyEx2(System.DateTime.MinValue, -1, 1, eLicenseType, computerID));
		}

		public string CreateLicenseKeyEx2(System.DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
		{
			return(CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0));
		}

		/// <summary>
		/// Wraps a single feature value into set 0 of a four-slot array, leaving sets 1 to 3 at
		/// zero.
		/// </summary>
		public string CreateLicenseKeyEx3(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
		{
			int[] featuresArray = new int[4];
			featuresArray[0] = features;
			return(CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featuresArray));
		}

		/// <summary>
		/// Generates one key with the engine chosen by engineVersion, using the fields stored by
		/// DefineProduct. It returns the key with status 2, or an empty string with status 8 when
		/// generic types are refused or the engine yields nothing.
		/// </summary>
		public string CreateLicenseKeyEx4(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
		{
			string licenseKey = string.Empty;

			// Only the first character of the formatted random number is kept, so the seed is
			// always a single character.
			int randomValue = new Random().Next();
			string seed = string.Format(StringTable.GetResourceString(23755), randomValue);
			seed = seed.Substring(0, 1);

			if (!(this.allowGenericKeys))
			{
				if (eLicenseType == ELicenseType.EvaluationGeneric || eLicenseType == ELicenseType.PermanentGeneric)
				{
					this.status = 8;
					return (string.Empty);
				}
			}

			if (engineVersion.StartsWith (StringTable.GetResourceString(23751)))
			{
				LicenseEngineV5 licEngine = new LicenseEngineV5();
				licEngine.LicenseManager = this;
				licEngine.SetInitData(seed, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
				// The requested features are stored on the manager before the engine generates,
				// and GetFeaturesToEnable returns them afterwards.
				this.featuresToEnable = features;
				ArrayList generated = licEngine.GenerateList(1);
				if (generated.Count > 0)
				{
					licenseKey = (string) generated[0];
					// Assigning 2 replaces any earlier status bits rather than adding to them.
					this.status = 2;
				}
				else
				{
					this.status = 8;
				}
			}
			else
			{
				LicenseEngine licEngine = new LicenseEngine();
				licEngine.LicenseManager = this;
				licEngine.InitializeWithSeed(seed, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
				this.featuresToEnable = features;
				ArrayList generated = licEngine.GenerateKeys(1);
				if (generated.Count > 0)
				{
					licenseKey = (string) generated[0];
					this.status = 2;
				}
				else
				{
					this.status = 8;
				}
			}

			return (licenseKey);
		}

		/// <summary>
		/// Parses feature text such as "0:3,1:8" into per-set values. Here that gives set 0 = 3 and
		/// set 1 = 8, which then go to CreateLicenseKeyEx4.
		/// </summary>
		public string CreateLicenseKeyEx5(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
		{
			int[] featuresArray = ParseFeatures (features);
			return(CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featuresArray));
		}

        /// <summary>
        /// Supplies Environment.MachineName as the computer ID only for PermanentComputerName keys.
        /// All other types are validated with an empty computer ID.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out string errMsg)
		{
			string computerID = string.Empty;
			bool permanent = false;

			ELicenseType licenseType = ELicenseType.PermanentActivation;
			errMsg = string.Empty;
			
			LicenseEngine.ParseLicenseType (licenseKey, ref licenseType, ref permanent);

			if (licenseType == ELicenseType.PermanentComputerName)
			{
				computerID = Environment.MachineName;
			}

			return (ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg));
		}

		///Validates the License Key against the Computer ID provided
		public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
		{
			return(ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg));
		}

		/// <summary>
		/// The feature array is replaced before validating, so a failed validation does not leave
		/// feature bits from an earlier key. A successful validation with the newer engine also
		/// resets engineVersion to the latest value.
		/// </summary>
		public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
		{
			bool permAct = false;

			errMsg = string.Empty;
			this.features = new int[4];
			// The V5 engine is used only when the configured version has the V5 prefix and the
			// key's first character is not one of the v6 prefixes.
			if (engineVersion.StartsWith(StringTable.GetResourceString(8335)) && !LicenceManager.IsV6LicenseKey(licenseKey))
			{
				LicenseEngineV5 licEngine = new LicenseEngineV5();
				if (licEngine != null)
				{
					licEngine.LicenseManager = this;
					permAct = ValidateLicenseCommon(licEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
				}
			}
			else
			{
				LicenseEngine licEngine = new LicenseEngine();
				if (licEngine != null)
				{
					licEngine.LicenseManager = this;
					permAct = ValidateLicenseCommon(licEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
					if (permAct == true)
					{
						engineVersion = LATEST_ENGINE_VERSION;
					}
				}
			}

			return(permAct);
		}

		/// <summary>
		/// Tests whether every bit of feature is set in the given set. For example, with set 0 = 6,
		/// feature 4 gives 6&amp;4 = 4, which is true. Feature 3 is odd and above 1, so it is
		/// rejected, and any value above 256 is also rejected. Sets 4 and up, or a missing array,
		/// give false.
		/// </summary>
		public bool IsFeatureEnabled(int featureSet, int feature)
		{
			if (featureSet >= 4 || (features == null))
			{
				return false;
			}

			if (feature > 1 && (feature > 256 || feature % 2 != 0))
			{
				return false;
			}

			return (features[featureSet] & feature) == feature;
		}

		/// <summary>
		/// A status matching any of bits 8, 16, 32, 256, 1024 or 128 is invalid, and a matching 4
		/// also needs bit 64 to be absent. For example, 516 (4|512) is valid, 68 (4|64) is not, and
		/// 0 is not, because zero matches every flag under verifyStatus.
		/// </summary>
		public bool IsValid()
		{
			bool valid = false;
			if (!verifyStatus(status, 8) &&
				!verifyStatus(status, 16) &&
				!verifyStatus(status, 32) &&
				!verifyStatus(status, 256) &&
				!verifyStatus(status, 1024) &&
				!verifyStatus(status, 128))
			{
				if (verifyStatus(status, 4))
				{
					if (!verifyStatus(status, 64))
					{
						valid = true;
					}
					else
					{
						valid = false;
					}
				}
				else
				{
					valid = true;
				}
			}

			return (valid);
		}

		/// <summary>
		/// Returns 0 when no features are decoded or the index is out of range; the index exception
		/// is caught instead of propagated.
		/// </summary>
		public int GetFeatures(int featureSet)
		{
			if (features != null)
			{
				try
				{
					return features[featureSet];
				}
				catch
				{
				}
			}

			return 0;
		}

		public int GetFeaturesToEnable(int featureSet)
		{
			if (featuresToEnable != null)
			{
				try
				{
					return featuresToEnable[featureSet];
				}
				catch
				{
				}
			}

			return 0;
		}

		/// <summary>
		/// Ignores set indexes of 4 and above. It creates the array on first use, so it can be
		/// called before any validation.
		/// </summary>
		public void SetFeature(long featureSet, int featureVal)
		{
			if (featureSet >= 4)
				return;
			if ((features == null))
				features = new int[4];
			features[featureSet] = featureVal;
		}

		public uint ValidateFile(string file, string password)
		{
			return 0;
		}

		public int GetStatus()
		{
			return status;
		}

		/// <summary>
		/// Resets only the expiry, duration, status, days-left and licence-count results. Features,
		/// licence type and installation date keep their last values.
		/// </summary>
		public void ClearValidationResults()
		{
			expiryDate = System.DateTime.MinValue;
			duration = -1;
			status = 0;
			daysLeft = -1;
			numLicenses = 1;
		}

		public DateTime SimulatedDateTime
		{
			get { return simulatedDateTime; }
			set { simulatedDateTime = value; }
		}

		/// <summary>
		/// Every trial and expiry calculation reads the time here, so setting SimulatedDateTime
		/// lets those paths be exercised at any date.
		/// </summary>
		public DateTime DateTimeNow
		{
			get
			{
				if (simulatedDateTime == System.DateTime.MinValue)
				{
					return DateTime.Now;
				}
				else
				{
					return simulatedDateTime;
				}
			}
		}

		public bool ExpiryDateRoundHoursUp
		{
			get { return expiryDateRoundHoursUp; }
			set { expiryDateRoundHoursUp = value; }
		}

		/// <summary>
		/// Checks the decoded key against the expected product and version and copies its expiry,
		/// duration, type and licence count into the fields. It then sets the status bits for
		/// evaluation, permanent, activation-required or machine mismatch. It returns false only
		/// when the engine rejects the key or the product or version differs.
		/// </summary>
		private bool setLicenseDetails(LicenseEngineBase licEngine, string licenseKey, int productID, int majorVer, int minorVer, string encryptionKey, string computerID, bool skipExpiryValidation )
		{
			if (!licEngine.IsValid())
			{
				return setLicenseError (8);
			}

			int decodedProductID =  licEngine.ProductID;
			int decodedMajorVersion =  licEngine.MajorVersion;
			int decodedMinorVersion =  licEngine.MinorVersion;

			// The licence count is copied before the product check, so it is updated even when the
			// key is then rejected for another product.
			numLicenses = licEngine.NumberOfLicenses;

			if (decodedProductID != productID)
			{
				return setLicenseError(16);
			}

			if (decodedMajorVersion != majorVer || decodedMinorVersion != minorVer)
			{
				return setLicenseError(32);
			}

			// Either a real expiry date or a positive duration makes the key an evaluation key
			// (bit 4). Otherwise it is permanent (bit 2).
			bool hasExpiry = false;
			this.expiryDate = licEngine.ExpirationDate;
			if (this.expiryDate != System.DateTime.MinValue)
			{
				hasExpiry = true;
			}
			this.duration = licEngine.ExpirationDuration;
			if (this.duration > 0)
			{
				hasExpiry = true;
			}

			this.licenseType = licEngine.LicenseType;
			if (hasExpiry)
			{
				setLicenseError(4);
			}
			else
			{
				// Code 2 replaces the whole status, clearing the 8 set at the start of validation.
				setLicenseError(2);
			}

			// Each activation-type key also gets bit 512, which ValidateLicenseCommon reports with
			// an activation message.
			if (this.licenseType == ELicenseType.PermanentActivation ||
				this.licenseType == ELicenseType.TrialActivation ||
				this.licenseType == ELicenseType.TrialCloudActivation ||
				this.licenseType == ELicenseType.PermanentCloudActivation ||
				this.licenseType == ELicenseType.PermanentFloatingActivation ||
				this.licenseType == ELicenseType.SubscriptionCloudActivation ||
				this.licenseType == ELicenseType.TrialFloatingActivation ||
				this.licenseType == ELicenseType.SubscriptionActivation ||
				this.licenseType == ELicenseType.SubscriptionFloatingActivation)
			{
				setLicenseError(512);
			}

			// For computer-bound keys, the decoded machine ID must equal the caller's ID, compared
			// case-insensitively with the invariant culture. A mismatch adds bit 256.
			if (this.licenseType == ELicenseType.PermanentComputerName || this.licenseType == ELicenseType.PermanentComputerKey)
			{
				if (string.Compare(licEngine.MachineID, computerID, true, CultureInfo.InvariantCulture) != 0)
				{
					setLicenseError(256);
				}	
			}

			return true;
		}

		private bool setLicenseError(int stat)
		{
			return(setLicenseError(stat, true));
		}

		/// <summary>
		/// Applies one status code with bit rules. Code 2 and unknown codes replace the status.
		/// Code 4 clears 8, 16 and 32. Code 8 clears 2, 4 and 64. Codes 16 and 32 clear 8, 2 and 4.
		/// Codes 64, 256 and 512 only clear 8. Only codes 2 and 4 return true, so callers that
		/// return this result report failure for every other code.
		/// </summary>
		private bool setLicenseError(int stat, bool logMessage)
		{
			bool rc = false;
			switch (stat)
			{
				case 2:
					status = stat;
					rc = true;
					break;

				case 4:
					status &= ~16;
					status &= ~32;
					status &= ~8;
					status |= stat;
					rc = true;
					if (logMessage)
						LogInfo(StringTable.GetResourceString(31704));
					break;

				case 8:
					status &= ~2;
					status &= ~4;
					status &= ~64;
					status |= stat;
					if (logMessage)
						LogError(StringTable.GetResourceString(29846));
					break;

				case 16:
				case 32:
					status &= ~8;
					status &= ~2;
					status &= ~4;
					status |= stat;
					if (logMessage)
						LogError(StringTable.GetResourceString(17288));
					break;

				case 64:
					status &= ~8;
					status |= stat;
					if (logMessage)
						LogError(StringTable.GetResourceString(31566));
					break;

				case 256:
					status &= ~8;
					status |= stat;
					if (logMessage)
						LogError(StringTable.GetResourceString(17338));
					break;

				case 512:
					status &= ~8;
					status |= stat;
					if (logMessage)
						LogInfo(StringTable.GetResourceString(31672));
					break;

				default:
					status = stat;
					if (logMessage)
						LogInfo(StringTable.GetResourceString(31628));
					break;
			}

			return(rc);
		}

		/// <summary>
		/// Parses with DATE_TIME_FMT and falls back to the positional parser on failure. A null or
		/// empty string returns true with MinValue, which the trial code then treats as no date.
		/// </summary>
		private bool ToDateTime (string strDate, out DateTime date)
		{
			date = System.DateTime.MinValue;
			if (!string.IsNullOrEmpty (strDate))
			{
				try
				{
					date = DateTime.ParseExact (strDate, DATE_TIME_FMT, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch
				{
					LogError(string.Format(StringTable.GetResourceString(31149), strDate));
					return (ToDateTimeOld (strDate, out date));
				}
			}
			
			return true;
		}

		/// <summary>
		/// Reads day, month and year from fixed positions (0 to 1, 3 to 4, 6 to 9), whatever the
		/// separators are. It rejects days outside 1 to 31, months outside 1 to 12 and years
		/// outside 1900 to 2100. Non-numeric text in these positions throws out of this method.
		/// </summary>
		private bool ToDateTimeOld(string strDate, out DateTime date)
		{
			date = System.DateTime.MinValue;

			int day = int.Parse(strDate.Substring(0, 2));
			if (day < 1)
			{
				return false;
			}
			if (day > 31)
			{
				return false;
			}
			
			int month = int.Parse(strDate.Substring(3, 2));
			if (month < 1)
			{
				return false;
			}
			if (month > 12)
			{
				return false;
			}

			int year = int.Parse(strDate.Substring(6, 4));
			if (year < 1900)
			{
				return false;
			}
			if (year > 2100)
			{
				return false;
			}
			// Longer text is read as hour, minute and second at positions 11, 14 and 17. If that
			// fails, the exception is logged and only the date part is kept.
			if (strDate.Length > 10)
			{
				try
				{
					int hour = int.Parse(strDate.Substring(11, 2));
					int min = int.Parse(strDate.Substring(14, 2));
					int sec = int.Parse(strDate.Substring(17, 2));

					date = new System.DateTime(year, month, day, hour, min, sec);
					return true;
				}
				catch (System.Exception e)
				{
                    LogError(string.Format(StringTable.GetResourceString(30875), e.Message));
				}
			}

			date = new System.DateTime(year, month, day);
			return true;
		}

		/// <summary>
		/// Looks for licenseKey in the encoded list stored under the installed-date subkey and
		/// returns its recorded date. Lists of MAX_TRIAL_KEYS_REGISTRY_SIZE characters or more are
		/// not decoded, and keyDates then keeps the raw value for the caller.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool FindRegisteredKey(RegistryKey reg, string magicKey, string licenseKey, out string strInstalledDate, out string keyDates, out string errorMessage)
		{
			bool licenseFound = false;
			errorMessage = string.Empty;
			strInstalledDate = string.Empty;
			keyDates = string.Empty;
				
			//Check if registry key exists
			string subkey = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);
			
			keyDates = IsRegistryKey.GetStringValue(reg, subkey, REG_KEY_INSTALLED_DATE1);
			if (!(string.IsNullOrEmpty (keyDates)) && keyDates.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				WriteLogEntry(string.Format("FindRegisteredKey:73 - Looking for key: {0}", licenseKey));
				WriteLogEntry(string.Format("FindRegisteredKey:74 - Found data: {0}", keyDates));

				keyDates = Decode(keyDates);
				WriteLogEntry(string.Format("FindRegisteredKey:75 - Decoded data: {0}", keyDates));
				
				// Decoded data is a list of "key,date" entries separated by semicolons. Empty
				// entries are skipped, and when a key appears more than once the last matching
				// date wins.
				char[] licenseSeparator = new char[]{';'};
                string[] arrayKeys = keyDates.Split (licenseSeparator, StringSplitOptions.RemoveEmptyEntries);
				foreach (string key in arrayKeys)
				{
					char[] dateSeparator = new char[]{','};
                    string[] ass = key.Split(dateSeparator, StringSplitOptions.RemoveEmptyEntries);
					if (ass.Length > 0)
					{
						string skey = ass[0];
						if (string.Compare (skey, licenseKey, true) == 0)
						{
							if (ass.Length > 1)
							{
								strInstalledDate = ass[1];
								WriteLogEntry(string.Format("FindRegisteredKey:78 - Found date: {0}", strInstalledDate));
								licenseFound = true;
							}
						}
						else
						{
							WriteLogEntry(string.Format("FindRegisteredKey:79 - Keys do not match: {0} <> {1}", skey, licenseKey));
						}
					}
				}
			}
			else
			{
				WriteLogEntry("FindRegisteredKey:80 - No installed date found.");	
			}
			
			return (licenseFound);
		}

		/// <summary>
		/// Result comes through installedDate and keyDates; the returned flag stays false and the
		/// caller does not read it. When the key is not listed, the default value of the
		/// installed-date subkey is used. If that is empty and evaluation is machine-wide, the same
		/// search is repeated in the CurrentUser hive.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool FindRegisteredKeyEx(string licenseKey, RegistryKey reg, RegistryKey regUser, string magicKey, string licenseKey1, out string installedDate, out string keyDates, out string errorMessage)
		{
			bool licenseFound = false;
			installedDate = string.Empty;;
			keyDates = string.Empty;
			
			if (!FindRegisteredKey(reg, magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
			{
				//Try default key first
				string subkey = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);
				installedDate = IsRegistryKey.GetStringValue(reg, subkey, "");
				if (!(string.IsNullOrEmpty (installedDate)))
				{
					installedDate = (Decode(installedDate));
					WriteLogEntry(string.Format("FindRegisteredKeyEx:85 - Found default key and installed date: {0}.", installedDate));
				}
				else
				{
					if (!evaluationPerUser)
					{
						if (!FindRegisteredKey(regUser, magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
						{
							installedDate = IsRegistryKey.GetStringValue(regUser, subkey, "");
							if (!(string.IsNullOrEmpty (installedDate)))
							{
								installedDate = (Decode(installedDate));
							}
							WriteLogEntry(string.Format("FindRegisteredKeyEx:86 - Found default key and installed date: {0}.", installedDate));
						}
					}
				}
			}

			return (licenseFound);
		}

		/// <summary>
		/// Encodes the current time and stores it as the default value of the last-ran subkey, also
		/// in CurrentUser when evaluation is machine-wide. With persistData false nothing is
		/// written, but the entry is still logged.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private void StoreLastRanDate(string magicKey, string strDateNow, bool persistData, RegistryKey topKey)
		{
			string subkey = Path.Combine(magicKey, REG_KEY_LAST_DATE_RAN);
			string dt = (Encode(strDateNow));
			if (persistData)
			{
				IsRegistryKey.SetValue(topKey, subkey, "", dt);
				if (!((evaluationPerUser)))
				{
					IsRegistryKey.SetValue(Registry.CurrentUser, subkey, "", dt);
				}
			}
			
			string msg = string.Format("ProcessDemoLicense (Windows) - Set Last Ran Date to: {0}.", strDateNow);
			WriteLogEntry(msg);
		}

		/// <summary>
		/// Registry-based trial check for Windows. It finds or records the key's first-use date,
		/// compares the last-run date with now to detect a clock moved back, and updates the
		/// last-run date. It then computes daysLeft from the duration and the expiry date. Failures
		/// set bit 128 or 64 and return false, while an elapsed expiry date sets 64 but still
		/// returns true.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool ProcessDemoLicenseWindows(LicenseEngineBase licEngine, string licenseKey, bool skipWrites, out string errMsg)
		{
			string msg = string.Empty;

            errMsg = string.Empty;
            WriteLogEntry(StringTable.GetResourceString(32374));

			object proc = lockProcessDemo;
			bool lockTaken = false;
            try
            {
                // Monitor.Enter with lockTaken ensures the finally block releases the lock only if
                // it was acquired, even when an exception occurs during entry.
                Monitor.Enter(proc, ref lockTaken);

                bool demoLicenseFound = false;
                string err = string.Empty;
                int expiryPeriod = 0;
                DateTime dateNow = DateTimeNow;
                string strMagicKey = StringTable.GetResourceString(32347);
                bool persistData = true;

                // Without a persistence key, or when writes are skipped, nothing is read from or
                // written to the registry. Each run then behaves as a first run starting now.
                if (string.IsNullOrEmpty(persistenceKey) | skipWrites)
                {
                    WriteLogEntry(string.Format(StringTable.GetResourceString(31991), persistenceKey.Length, skipWrites, SimulatedDateTime.ToString()));
                    persistData = false;
                }
                else
                {
                    WriteLogEntry(string.Format(StringTable.GetResourceString(25460)));
                }

                // The storage path is a fixed prefix followed by the product's persistence key, so
                // different products keep separate dates.
                strMagicKey = strMagicKey + persistenceKey;
                string product = productName;
                // LocalMachine is used for machine-wide evaluation and CurrentUser for per-user
                // evaluation.
                RegistryKey reg = Registry.LocalMachine;
                if (this.evaluationPerUser)
                {
                    reg = Registry.CurrentUser;
                }
                string strInstalledDate = string.Empty;
                string keyDates = string.Empty;
                if (persistData)
                {
                    FindRegisteredKeyEx(licenseKey, reg, Registry.CurrentUser, strMagicKey, licenseKey, out strInstalledDate, out keyDates, out errMsg);
                }

                DateTime installedDate = System.DateTime.MinValue;
                DateTime previousDate = System.DateTime.MinValue;
                string dateNowString = dateNow.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
                string subkey = Path.Combine(strMagicKey, REG_KEY_LAST_DATE_RAN);

                // Last-run data is read even when persistData is false, falling back to
                // CurrentUser when evaluation is machine-wide.
                string lastDateRan = IsRegistryKey.GetStringValue(reg, subkey, "");
                if (string.IsNullOrEmpty(lastDateRan))
                {
                    if (!evaluationPerUser)
                    {
                        lastDateRan = IsRegistryKey.GetStringValue(Registry.CurrentUser, subkey, "");
                    }
                }

                if (persistData)
                {
                    // Writes the default value of the InprocServer32 subkey under the same path,
                    // holding a file name combined with the system directory.
                    string inprocServer = Path.Combine(Environment.SystemDirectory, StringTable.GetResourceString(25412));
                    string inprocKey = Path.Combine(strMagicKey, REG_KEY_INPROC_SERVER32);
                    IsRegistryKey.SetValue(reg, inprocKey, "", inprocServer);
                    if (!evaluationPerUser)
                    {
                        IsRegistryKey.SetValue(Registry.CurrentUser, inprocKey, "", inprocServer);
                    }
                }

                // No recorded date means a first run. The key is added with today's date: as a new
                // list, appended to the existing list, or, when the list is longer than the limit,
                // written alone to the default value of the subkey.
                if (string.IsNullOrEmpty(strInstalledDate))
                {
                    demoLicenseFound = true;
                    strInstalledDate = GetTodayInStringFormat(dateNow);
                    string valueName = REG_KEY_INSTALLED_DATE1;
                    string regKeyData;
                    if (string.IsNullOrEmpty(keyDates))
                    {
                        regKeyData = string.Format(StringTable.GetResourceString(25399), licenseKey, strInstalledDate);
                    }
                    else if (keyDates.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        valueName = "";
                        regKeyData = strInstalledDate;
                    }
                    else
                    {
                        regKeyData = string.Format(StringTable.GetResourceString(25348), keyDates, licenseKey, strInstalledDate);
                    }
                    string keyDate = Encode(regKeyData);
                    WriteLogEntry(string.Format(StringTable.GetResourceString(25190), licenseKey, regKeyData, keyDate));
                    string subKey = Path.Combine(strMagicKey, REG_KEY_INSTALLED_DATE);
                    if (persistData)
                    {
                        IsRegistryKey.SetValue(reg, subKey, valueName, keyDate);
                        if (!((this.evaluationPerUser)))
                        {
                            IsRegistryKey.SetValue(Registry.CurrentUser, subKey, valueName, keyDate);
                        }
                    }
                    msg = string.Format(StringTable.GetResourceString(25318), licenseKey, strInstalledDate);
                    WriteLogEntry(msg);

                    // On the first run the whole duration remains. The check further down still
                    // recomputes daysLeft from today's date.
                    daysLeft = this.duration;

                    // Last-run date is set to the install date, so the tampering check below
                    // compares today with today.
                    lastDateRan = strInstalledDate;
                }
                else
                {
                    lastDateRan = Decode(lastDateRan);
                    msg = string.Format(StringTable.GetResourceString(25260), strInstalledDate);
                    WriteLogEntry(msg);
                    msg = string.Format(StringTable.GetResourceString(24953), lastDateRan);
                    WriteLogEntry(msg);
                }

                WriteLogEntry(string.Format(StringTable.GetResourceString(24903), strInstalledDate));
                // An unreadable stored date sets bit 128 and fails the trial, just like a clock
                // moved back.
                if (!((ToDateTime(strInstalledDate, out installedDate))))
                {
                    err = string.Format(MelleVioRes.LocalizedText08, strInstalledDate);
                    WriteLogEntry(err);
                    errMsg = err;
                    setLicenseError(128);
                    return (false);
                }
                this.installationDate = installedDate;

                WriteLogEntry(string.Format(StringTable.GetResourceString(24856), lastDateRan));
                if (!((ToDateTime(lastDateRan, out previousDate))))
                {
                    err = string.Format(MelleVioRes.LocalizedText08, lastDateRan);
                    WriteLogEntry(err);
                    errMsg = err;
                    setLicenseError(128);
                    return (false);
                }

                // Only runs that are not the first, with a last-run date after now, are checked.
                // Beyond the grace period they fail with bit 128. Within it they pass but do not
                // overwrite the later last-run date. In every other case the last-run date is
                // moved to now.
                if (!demoLicenseFound && previousDate > dateNow)
                {
                    System.TimeSpan ts = previousDate.Subtract(dateNow);
                    if ((ts.Days > DateTamperingGracePeriod))
                    {
                        err = string.Format(MelleVioRes.LocalizedText01, product, product);
                        WriteLogEntry(err);
                        errMsg = err;
                        setLicenseError(128);
                        return (false);
                    }
                }
                else
                {
                    StoreLastRanDate(strMagicKey, dateNowString, persistData, reg);
                }

                // Counts whole days since installation. For example, 29 days and 20 hours gives
                // 29.
                if (installedDate != System.DateTime.MinValue)
                {
                    System.TimeSpan ts1 = dateNow.Subtract(installedDate);
                    expiryPeriod = (int)ts1.Days;
                }

                bool checkDuration = false;
                // With a duration of 30 and 29 days elapsed, daysLeft becomes 1. With 30 days
                // elapsed, the trial fails with bit 64 and the method returns false.
                if (this.duration > 0)
                {
                    checkDuration = true;
                    this.daysLeft = duration - expiryPeriod;

                    if (expiryPeriod >= this.duration)
                    {
                        err = string.Format(MelleVioRes.LocalizedText14, this.duration, product, expiryPeriod);
                        WriteLogEntry(StringTable.GetResourceString(25066) + err);
                        errMsg = err;
                        setLicenseError(64);
                        return (false);
                    }
                }
                // When the key also has an expiry date, daysLeft becomes the smaller of the two
                // counts. checkDuration is cleared only when the date count is lower, so the
                // message then comes from the date.
                if (!((licEngine == null)))
                {
                    if (!((this.expiryDate == System.DateTime.MinValue)))
                    {
                        int dayLeft = (int)GetExpiryPeriod(dateNow);
                        if (this.duration > 0)
                        {
                            if (dayLeft < this.daysLeft)
                            {
                                this.daysLeft = dayLeft;
                                checkDuration = false;
                            }
                        }
                        else
                        {
                            this.daysLeft = dayLeft;
                        }
                    }
                }

                // When the duration decides, errMsg gets err, which is still empty here, because
                // the failing duration path has already returned.
                if ((checkDuration))
                {
                    WriteLogEntry(StringTable.GetResourceString(25046) + err);
                    errMsg = err;
                }
                else
                {
                    if (!((licEngine == null)))
                    {
                        DateTime engineExpiry = licEngine.ExpirationDate;
                        if (!((engineExpiry == System.DateTime.MinValue)))
                        {
                            string sDate = engineExpiry.ToString(StringTable.GetResourceString(25026));
                            // An elapsed expiry date sets bit 64 and an expiry message but does
                            // not return false. IsValid sees the bit.
                            if (daysLeft <= 0)
                            {
                                err = string.Format(MelleVioRes.LocalizedText13, this.expiryDate.ToString());
                                setLicenseError(64);
                            }
                            else
                            {
                                err = string.Format(MelleVioRes.LocalizedText07, product, sDate);
                            }
                            WriteLogEntry(err);
                        }
                    }
                    else
                    {
                        err = string.Format(MelleVioRes.LocalizedText04, product);
                        WriteLogEntry(err);
                    }

                    errMsg = err;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(proc);
                }
            }

			WriteLogEntry(StringTable.GetResourceString(24593));
			return true;
		}

		/// <summary>
		/// Returns the duration when the key has no expiry date. Otherwise it returns the whole
		/// days until the expiry date, adding one for leftover hours, or for leftover minutes when
		/// there are no hours, if rounding is on. For example, 3 days 5 hours gives 4, 0 days 0
		/// hours 20 minutes gives 1, and 30 seconds gives 0.
		/// </summary>
		private int GetExpiryPeriod(DateTime dateNow)
		{
			int ExpiryDay = (int)this.duration;
			if (!(expiryDate == System.DateTime.MinValue))
			{
				TimeSpan trialLeftTime = this.expiryDate.Subtract(dateNow);
				int trialLeftDays = trialLeftTime.Days;
				int trialLeftHours = trialLeftTime.Hours;
				int trialLeftMins = trialLeftTime.Minutes;

				ExpiryDay = trialLeftDays;
				if (trialLeftHours > 0 && this.expiryDateRoundHoursUp)
				{
					ExpiryDay++;
				}
				if (trialLeftHours == 0 && trialLeftMins > 0)
				{
					if (this.expiryDateRoundHoursUp)
					{
						ExpiryDay++;
					}
				}
			}
			return ExpiryDay;
		}

		/// <summary>
		/// Common-store counterpart of FindRegisteredKey. It reads the encoded "key,date;" list
		/// through IsCommonStore and returns the date recorded for licenseKey, with the same length
		/// limit and last-match-wins rule.
		/// </summary>
		private bool GetInstallationDate(string magicKey, string licenseKey, out string strInstalledDate, out string keyDates, out string errorMessage)
		{
			errorMessage = string.Empty;
			strInstalledDate = string.Empty;
			keyDates = string.Empty;
			bool licenseFound = false;
			
			keyDates = IsCommonStore.ReadData(magicKey, REG_KEY_INSTALLED_DATE1);
			if (!(string.IsNullOrEmpty (keyDates)) && keyDates.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				LogInfo(string.Format(StringTable.GetResourceString(26666), licenseKey));
				LogInfo(string.Format(StringTable.GetResourceString(28421), keyDates));

				keyDates = Decode(keyDates);
				LogInfo(string.Format(StringTable.GetResourceString(26797), keyDates));

				char[] licenseSeparator = new char[]{';'};
				string[] arrayKeys = keyDates.Split(licenseSeparator, StringSplitOptions.RemoveEmptyEntries);
				foreach (string key in arrayKeys)
				{
					char[] dateSeparator = new char[]{','};
					string[] ass = key.Split(dateSeparator, StringSplitOptions.RemoveEmptyEntries);
					if (ass.Length > 0)
					{
						string skey = ass[0];
						if (string.Compare (skey, licenseKey, true) == 0)
						{
							if (ass.Length > 1)
							{
								strInstalledDate = ass[1];
								LogInfo(string.Format(StringTable.GetResourceString(28617), strInstalledDate));
								licenseFound = true;
							}
						}
						else
						{
							LogInfo(string.Format(StringTable.GetResourceString(28577), skey, licenseKey));
						}
					}
				}
			}
			else
			{
				LogInfo(StringTable.GetResourceString(28265));
			}
			
			return (licenseFound);
		}
		
		/// <summary>
		/// Falls back to the installed-date entry of the common store when the key is not in the
		/// list. Results come through the out parameters, and the returned flag stays false.
		/// </summary>
		private bool FindRegisteredKeyEx(string licenseKey, string magicKey, string licenseKey1, out string installedDate, out string keyDates, out string errorMessage)
		{
			bool licenseFound = false;
			installedDate = string.Empty;;
			keyDates = string.Empty;
			
			if (!GetInstallationDate(magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
			{
				//Try default key first
				installedDate = IsCommonStore.ReadData(magicKey, REG_KEY_INSTALLED_DATE);
				if (!(string.IsNullOrEmpty (installedDate)))
				{
					installedDate = (Decode(installedDate));
					LogInfo(string.Format(StringTable.GetResourceString(28028), installedDate));
				}
			}

			return (licenseFound);
		}
		
		/// <summary>
		/// Writes the encoded current time to the last-ran entry of the common store when
		/// persisting. It logs the friendly name reported by WriteData, which stays empty when
		/// nothing is written.
		/// </summary>
		private void StoreLastRanDate(string magicKey, string strDateNow, bool persistData)
		{
			string dt = (Encode(strDateNow));
			string FriendlyName = string.Empty;
			if (persistData)
			{
				IsCommonStore.WriteData(magicKey, REG_KEY_LAST_DATE_RAN, dt, out FriendlyName);
			}
			else
			{
				LogInfo(StringTable.GetResourceString(27942));
			}
			
			string msg = string.Format(StringTable.GetResourceString(103913), strDateNow, FriendlyName);
			LogInfo(msg);
		}
		
		/// <summary>
		/// Common-store trial check for platforms other than Windows, with the same rules as
		/// ProcessDemoLicenseWindows. The storage path is only the persistence key, a first run
		/// writes only the listed-key entry, and an empty last-run value falls back to the install
		/// date.
		/// </summary>
		private bool ProcessDemoLicense(LicenseEngineBase licEngine, string licenseKey, bool skipWrites, out string errMsg)
		{
			string msg = string.Empty;

			errMsg = string.Empty;

			object proc = lockProcessDemo;
			bool lockTaken = false;
            try
            {
                Monitor.Enter(proc, ref lockTaken);

                LogInfo(StringTable.GetResourceString(103430));

                bool demoLicenseFound = false;
                string err = string.Empty;
                int expiryPeriod = 0;
                DateTime dateNow = DateTimeNow;
                string strMagicKey = "";
                bool persistData = true;

                if (string.IsNullOrEmpty(persistenceKey) | skipWrites)
                {
                    LogInfo(string.Format(StringTable.GetResourceString(103598), persistenceKey.Length, skipWrites, SimulatedDateTime.ToString()));
                    persistData = false;
                }
                else
                {
                    LogInfo(string.Format(StringTable.GetResourceString(105904)));
                }

                strMagicKey = strMagicKey + persistenceKey;
                string product = productName;

                string installedDate = string.Empty;
                string keyDates = string.Empty;
                if (persistData)
                {
                    FindRegisteredKeyEx(licenseKey, strMagicKey, licenseKey, out installedDate, out keyDates, out errMsg);
                }

                DateTime installedData = System.DateTime.MinValue;
                DateTime previousDate = System.DateTime.MinValue;
                string dateString = dateNow.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
                // Last-run data is read even when persistData is false. On a first run it is
                // replaced below.
                string lastDateRan = IsCommonStore.ReadData(strMagicKey, REG_KEY_LAST_DATE_RAN);

                if (string.IsNullOrEmpty(installedDate))
                {
                    demoLicenseFound = true;
                    installedDate = GetTodayInStringFormat(dateNow);
                    string regKeyData;
                    if (string.IsNullOrEmpty(keyDates))
                    {
                        regKeyData = string.Format(StringTable.GetResourceString(105510), licenseKey, installedDate);
                    }
                    else if (keyDates.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        regKeyData = installedDate;
                    }
                    else
                    {
                        regKeyData = string.Format(StringTable.GetResourceString(105501), keyDates, licenseKey, installedDate);
                    }
                    string keyDate = Encode(regKeyData);
                    LogInfo(string.Format(StringTable.GetResourceString(105489), licenseKey, regKeyData, keyDate));
                    if (persistData)
                    {
                        string friendlyName = string.Empty;

                        IsCommonStore.WriteData(strMagicKey, REG_KEY_INSTALLED_DATE1, keyDate, out friendlyName);
                    }

                    msg = string.Format(StringTable.GetResourceString(105656), licenseKey, installedDate);
                    LogInfo(msg);

                    daysLeft = duration;

                    lastDateRan = installedDate;
                }
                else
                {
                    lastDateRan = Decode(lastDateRan);
                    msg = string.Format(StringTable.GetResourceString(99194), installedDate);
                    LogInfo(msg);
                    // Without a stored last-run date, the install date is used, so the tampering
                    // check compares now with the first-use date.
                    if (string.IsNullOrEmpty(lastDateRan))
                    {
                        lastDateRan = installedDate;
                    }
                    msg = string.Format(StringTable.GetResourceString(99139), lastDateRan);
                    LogInfo(msg);
                }

                LogInfo(string.Format(StringTable.GetResourceString(99085), installedDate));
                if (!((ToDateTime(installedDate, out installedData))))
                {
                    err = string.Format(MelleVioRes.LocalizedText08, installedDate);
                    LogError(err);
                    errMsg = err;
                    setLicenseError(128);
                    return (false);
                }
                this.installationDate = installedData;

                LogInfo(string.Format(StringTable.GetResourceString(99288), lastDateRan));
                if (!((ToDateTime(lastDateRan, out previousDate))))
                {
                    err = string.Format(MelleVioRes.LocalizedText08, lastDateRan);
                    LogError(err);
                    errMsg = err;
                    setLicenseError(128);
                    return (false);
                }

                if (!demoLicenseFound && previousDate > dateNow)
                {
                    LogInfo(string.Format(StringTable.GetResourceString(99236), previousDate.ToString(), dateNow.ToString()));
                    System.TimeSpan ts = (previousDate.Subtract(dateNow));
                    if ((ts.Days > DateTamperingGracePeriod))
                    {
                        err = string.Format(MelleVioRes.LocalizedText01, product, product);
                        LogError(err);
                        errMsg = err;
                        setLicenseError(128);
                        return (false);
                    }
                }
                else
                {
                    StoreLastRanDate(strMagicKey, dateString, persistData);
                }

                if (installedData != System.DateTime.MinValue)
                {
                    System.TimeSpan ts1 = dateNow.Subtract(installedData);
                    expiryPeriod = (int)ts1.Days;
                }

                bool checkDuration = false;
                if (this.duration > 0)
                {
                    checkDuration = true;
                    this.daysLeft = duration - expiryPeriod;

                    if (expiryPeriod >= this.duration)
                    {
                        err = string.Format(MelleVioRes.LocalizedText14, this.duration, product, expiryPeriod);
                        LogInfo(StringTable.GetResourceString(98932) + err);
                        errMsg = err;
                        setLicenseError(64);
                        return (false);
                    }
                }
                if (!((licEngine == null)))
                {
                    if (!((this.expiryDate == System.DateTime.MinValue)))
                    {
                        int dayLeft = (int)GetExpiryPeriod(dateNow);
                        if (this.duration > 0)
                        {
                            if (dayLeft < this.daysLeft)
                            {
                                this.daysLeft = dayLeft;
                                checkDuration = false;
                            }
                        }
                        else
                        {
                            this.daysLeft = dayLeft;
                        }
                    }
                }

                if ((checkDuration))
                {
                    LogInfo(StringTable.GetResourceString(98896) + err);
                    errMsg = err;
                }
                else
                {
                    if (!((licEngine == null)))
                    {
                        DateTime engineExpiry = licEngine.ExpirationDate;
                        if (!((engineExpiry == System.DateTime.MinValue)))
                        {
                            string sDate = engineExpiry.ToString(StringTable.GetResourceString(98856));
                            if (daysLeft <= 0)
                            {
                                err = string.Format(MelleVioRes.LocalizedText13, this.expiryDate.ToString());
                                setLicenseError(64);
                            }
                            else
                            {
                                err = string.Format(MelleVioRes.LocalizedText07, product, sDate);
                            }
                            LogError(err);
                        }
                    }
                    else
                    {
                        err = string.Format(MelleVioRes.LocalizedText04, product);
                        LogInfo(err);
                    }

                    errMsg = err;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(proc);
                }
            }

			LogError(StringTable.GetResourceString(98820));
			return true;
		}

		/// <summary>
		/// Produces the same DATE_TIME_FMT text that ToDateTime parses first, so newly recorded
		/// dates do not need the positional fallback.
		/// </summary>
		private string GetTodayInStringFormat(DateTime dt)
		{
			return (dt.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture));
		}

        /// <summary>
        /// Opens or creates the file with read sharing and positions at the end, so entries are
        /// appended. Errors are printed to the console and reported as false.
        /// </summary>
        internal bool OpenLogFile(string filename)
		{
			bool bWrite = false;
			try
			{
				fsLogFile = File.Open (filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
				if (fsLogFile != null)
				{
					bWrite = true;
					fsLogFile.Seek (0, SeekOrigin.End);
					LogInfo(StringTable.GetResourceString(114595));
				}
			}
			catch (System.Exception e)
			{
                Console.WriteLine(e.Message);
			}
			
			return(bWrite);
		}

        /// <summary>
        /// Each level writes only when its bit matches logLevel under verifyStatus's subset rule.
        /// </summary>
        internal void LogError(string strMsg)
		{
			if (verifyStatus(logLevel, 4))
				WriteLogEntry (strMsg);
		}

        internal void LogWarning(string strMsg)
        {
            if (verifyStatus(logLevel, 2))
                WriteLogEntry (strMsg);
        }

        internal void LogInfo(string strMsg)
        {
            if (verifyStatus(logLevel, 1))
                WriteLogEntry (strMsg);
        }
		
		/// <summary>
		/// Static, so the first instance that opens a log fixes the file every instance writes to.
		/// </summary>
		static System.IO.FileStream fsLogFile = null;

        /// <summary>
        /// Does nothing without a log file name. If the named file cannot be opened, it tries a
        /// name built from the original name plus a timestamp and, on success, switches logFile to
        /// it. Each entry is the local time, the message and fixed resource text, flushed
        /// immediately.
        /// </summary>
        internal void WriteLogEntry(string strMsg)
		{
            if (string.IsNullOrEmpty(logFile))
            {
                return;
            }

            if (fsLogFile == null)
			{
				string filename = logFile;
				if (!(OpenLogFile(filename)))
				{
					string dirName = Path.GetDirectoryName(filename);
					string ext = Path.GetExtension(filename);
					string tmpName = Path.GetFileNameWithoutExtension(filename);
					string nn = string.Format(StringTable.GetResourceString(113819), tmpName, DateTime.Now.ToString(FILENAME_DATE_FMT, CultureInfo.InvariantCulture), ext);
					string fn = Path.Combine(dirName, nn);
					if (OpenLogFile(fn))
					{
						logFile = fn;
					}
				}
			}

			if (fsLogFile == null)
				return;

			DateTime time = DateTime.Now;
			string line = time.ToString();
			line = line + StringTable.GetResourceString(108094);
			line = line + strMsg;
			line = line + StringTable.GetResourceString(108115);

			// ASCII encoding gives one byte per character here, which is why the string length
			// serves as the byte count.
			byte[] msgBuffer = Encoding.ASCII.GetBytes(line);

			fsLogFile.Write (msgBuffer, 0, line.Length);
			fsLogFile.Flush ();
		}

		/// <summary>
		/// Parses "set:value" items separated by commas or semicolons into four sets, combining
		/// repeats with OR. For example, "0:3,1:8;0:4" gives set 0 = 7 and set 1 = 8. Items that
		/// fail to parse, or that name a set of 4 or more, are skipped.
		/// </summary>
		private int[] ParseFeatures(string featureList)
		{
			int[] val = new int[4];

			char[] setSep = new char[]{':',};
			char[] featureSep = new char[]{',',';'};

			string[] featureSets = featureList.Split (featureSep, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < featureSets.Length; ++i)
			{
				string featureSet = featureSets[i];
				try
				{
					string[] pair = featureSet.Split (setSep, StringSplitOptions.RemoveEmptyEntries);
					int setBase = int.Parse (pair[0]);
					int setVal = int.Parse(pair[1]);

					val[setBase] |= setVal;
				}
				catch
				{
					continue;
				}
			}

			return (val);
		}

		/// <summary>
		/// Licence types whose numeric value, read as a character code, marks a key as a v6 key in
		/// IsV6LicenseKey.
		/// </summary>
		static ELicenseType[] v6Prefixes;

		#region RegistryChecksum
		/// <summary>
		/// Keeps the first character as it is and shifts every later character up by
		/// CalculateChecksum of the plain text before it. For example, "12ab" becomes "13de", with
		/// shifts of 1, 3 and 3. The result is decoded again and must match the input, or an
		/// ApplicationException is thrown.
		/// </summary>
		private string Encode(string val)
		{
			if (string.IsNullOrEmpty (val))
				return (string.Empty);

			int keyLen = val.Length;
			string dest = string.Empty;
			StringBuilder keyenBufferDynamic = new StringBuilder(2*keyLen + 1);
			int pos = 0;
			keyenBufferDynamic.Insert(pos, val[pos]);
			pos++;
			for (int i = 1; i < keyLen; i++)
			{
				// The checksum only looks at the first two characters, so from the third character
				// on every shift is the same.
				int checksum = CalculateChecksum(val.Substring(0, i));
				int charToWrite = checksum + val[i];
				keyenBufferDynamic.Insert(pos, (char) charToWrite);
				pos++;
			}

			dest = keyenBufferDynamic.ToString();
			if (string.Compare(Decode(dest), val, false) != 0)
				throw (new System.ApplicationException (StringTable.GetResourceString(108229)));

			return (dest);
		}

		/// <summary>
		/// Reverses Encode by subtracting the checksum of the already decoded prefix from each
		/// character. For example, "13de" gives back "12ab", and empty or null input gives an empty
		/// string.
		/// </summary>
		private string Decode(string str)
		{
			if (string.IsNullOrEmpty (str))
				return(string.Empty);

			int strLength = str.Length;
			StringBuilder builder = new StringBuilder(strLength + 1);
			int pos = 0;
			builder.Insert(pos, str[pos]);
			pos++;

			for (int index = 1; index < strLength; ++index)
			{
				int radixCouple = str[index];
				string decoded = builder.ToString();
				// The prefix is taken from the builder, so each shift is computed from decoded
				// characters, just as Encode computed it from the original ones.
				int checksum = CalculateChecksum(decoded.Substring(0, index));
				builder.Insert(pos, (char) (radixCouple - checksum));
				pos++;
			}

			return (builder.ToString());
		}

		/// <summary>
		/// Adds up at most the first two characters, using the digit value for digits and the
		/// character code otherwise. For example, "12" gives 3 and "a1" gives 98.
		/// </summary>
		private int CalculateChecksum(string key)
		{
			int KEY_LENGTH = 2;

			int val = 0;
			int keyLen = key.Length;
			if (keyLen > KEY_LENGTH)
				keyLen = KEY_LENGTH;
			for (int index = 0; index < keyLen; ++index)
			{
				char keyCouple = key[index];
				if (char.IsDigit (keyCouple))
				{
					val += int.Parse(keyCouple.ToString());
				}
				else
				{
					val += (int) keyCouple;
				}
			}

			return (val);
		}
		#endregion RegistryChecksum

		private bool verifyStatus(int nVal1, ELicenseStatus nVal2)
		{
			int nVal2_1 = (int) nVal2;
			return (verifyStatus(nVal1, nVal2_1));
		}

		/// <summary>
		/// True when either value's bits are all contained in the other. For example, with status 6
		/// and flag 4, 6&amp;4 = 4, so it matches. Because 0&amp;x is 0, a zero status matches
		/// every flag.
		/// </summary>
		private bool verifyStatus(int nVal1, int nVal2)
		{
			if ((((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2)))
			{
					return (true);
			}

			return (false);
		}

		private enum LicenseFlags : int
		{
			None = 0,
			Basic = 1,
			Extended = 2,
			Full = 4,
		}
	}
}
