/*
 * Validates and creates product license keys and tracks evaluation periods for one product line,
 * keeping each outcome as a bitmask status that IsValid, GetStatus and the feature accessors read
 * back. DefineProduct sets the product ID, version, encryption key and persistence key that later
 * validations compare against and decode with. ValidateLicense and ValidateLicenseEx pick a key
 * engine from the stored engine version, decode the key, and let DecodeLicenseKey and SetStatus
 * fill in the status bits before a fixed-priority chain turns them into a result and message.
 * Evaluation keys go on to a trial check that stores an encoded installation date and last-run
 * date, either in the registry or through a store helper, and flags expiry or a clock set back.
 * Logging goes to one file stream shared by every instance, with a dated fallback file name when
 * the configured one cannot be opened.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Versioning;
using System.Text;
using Microsoft.Win32;

namespace MelleVio
{
	/// <summary>
	/// Instances hold mutable results (status, days left, features, license type) that each
	/// validation call overwrites; only the trial sections take a lock, the static lockProcessDemo,
	/// so other fields are not guarded between callers of the same instance.
	/// </summary>
	[Serializable()]
	public class LicenceManager
		{
		#region Consts

		const int MACHINE_CHECKSUM_LENGTH = 8;
		/// <summary>
		/// Number of feature sets; bounds every features array, the index checks in SetFeature and
		/// IsFeatureEnabled, and the four-slot array built by CreateLicenseKeyEx3.
		/// </summary>
		const int MAX_FEATURE_SETS = 4;

		static readonly string REG_KEY_INSTALLED_DATE;
		static readonly string REG_KEY_INSTALLED_DATE1;
		static readonly string REG_KEY_LAST_DATE_RAN;
		static readonly string REG_KEY_INPROC_SERVER32;
		static readonly string LATEST_ENGINE_VERSION;
		/// <summary>
		/// Size cap for the stored trial-key list: ReadTrialKeys parses a list only when it is
		/// shorter than this, and when a new entry is added a list longer than this is dropped in
		/// favour of the bare installation date.
		/// </summary>
		const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;

		static readonly string DATE_FMT;
		static readonly string DATE_TIME_FMT;
		static readonly string FILENAME_DATE_FMT;
		#endregion

		#region Members

		/// <summary>
		/// Static lock held across the whole body of IsTrialExpired and IsTrialExpiredInStore, so
		/// instances in one process do not read and write the stored trial dates at the same time.
		/// </summary>
		static object lockProcessDemo = new object();

		/// <summary>
		/// Single-bit values, so they can be OR-ed together and tested with HasFlag.
		/// </summary>
		enum ValidationFlags {
			None = 0x000,
			Primary = 0x0001,
			Secondary = 0x0002,
			Tertiary = 0x0004,
		}

		// fields -----------------------

		private int daysLeft = -1;
		/// <summary>
		/// A value of -1 means the key carries no duration; DecodeLicenseKey treats only a positive
		/// value as an evaluation duration, and CalculateDaysLeft returns it when no expiry date is
		/// set.
		/// </summary>
		private int duration = -1;

		/// <summary>
		/// DateTime.MinValue stands for no expiry date throughout: it lets DecodeLicenseKey treat a
		/// key as permanent and makes CalculateDaysLeft fall back to duration.
		/// </summary>
		private DateTime expiryDate = DateTime.MinValue;
		private DateTime installationDate = DateTime.MinValue;

		/// <summary>
		/// Read from the decoded key in DecodeLicenseKey before the product and version checks, so
		/// it reflects the key even when those checks fail.
		/// </summary>
		private int numLicenses = 1;

		// The validation results as bits of ELicenseStatus
		private int status;

		// properties must be persisted -------------------

		private int dateTamperingGracePeriod = 1;

		// engine version a key is created with
		private string engineVersion = LATEST_ENGINE_VERSION;

		/// <summary>
		/// productID, majorVersion and minorVersion are set by DefineProduct and must equal the
		/// values decoded from a key, or DecodeLicenseKey marks the product or version invalid.
		/// </summary>
		private int productID;
		private int majorVersion;
		private int minorVersion;
		/// <summary>
		/// Per-set feature bits of the last validated key; ValidateLicenseEx replaces it with a
		/// zeroed array before each validation, and it stays null after the constructor until that
		/// or SetFeature runs.
		/// </summary>
		private int[] features;
		/// <summary>
		/// Refers to the same array that was passed to the last CreateLicenseKeyEx4 call, so later
		/// changes to the caller's array show through GetFeaturesToEnable.
		/// </summary>
		private int[] featuresToEnable;
		private string encryptionKey;
		private string productName;
		/// <summary>
		/// Appended to the trial key path; when empty, the trial checks run without reading or
		/// writing the installation record.
		/// </summary>
		private string persistenceKey;

		/// <summary>
		/// Bit mask tested by LogDebug (1), LogWarning (2) and LogError (4); the default 7 enables
		/// all three.
		/// </summary>
		private int logLevel = 7;

		private string machineIDCheckSum;

		/// <summary>
		/// Overwritten twice per validation: first with the type parsed from the key text, then
		/// with the type read from the decoded engine.
		/// </summary>
		private ELicenseType licenseType;

		private bool backwardCompatible = true;

		/// <summary>
		/// When false, generic license types are refused both when creating and when validating a
		/// key.
		/// </summary>
		private bool allowGenericKeys = false;
		/// <summary>
		/// True stores trial data in the current-user registry hive; false uses the local-machine
		/// hive, mirrors each write to the current-user hive and reads that hive as a fallback.
		/// </summary>
		private bool evaluationPerUser = true;

		private string privateKey = string.Empty;
		private string publicKey = string.Empty;

		/// <summary>
		/// Static, so one log stream is shared by every instance in the process; OpenLogFile sets
		/// it and WriteLogEntry writes through it.
		/// </summary>
		private static FileStream fsLogFile;

		// where to log
		private string logFile;

		// simulated date time to test licenses
		private DateTime simulatedDateTime = DateTime.MinValue;

		/// <summary>
		/// When true, CalculateDaysLeft counts a partial remaining day as a whole day.
		/// </summary>
		private bool expiryDateRoundHoursUp = true;

		/// <summary>
		/// First-character values accepted by IsV6LicenseKey, compared as the integer values of the
		/// license types.
		/// </summary>
		static ELicenseType[] v6Prefixes;

		#endregion


		#region Constructors
		/// <summary>
		/// Leaves every field at its initializer, so features stays null and status is zero until
		/// DefineProduct, LicenseManager or a validation call sets them.
		/// </summary>
		public LicenceManager()
		{
		}

		/// <summary>
		/// Resets the settings to their defaults.
		/// </summary>
		public void LicenseManager()
		{
			// Starts from the invalid status so nothing reads as licensed until a key validates.
			status = (int)ELicenseStatus.EKeyInvalid;
			daysLeft = -1;
			productID = 0;
			majorVersion = 0;
			minorVersion = 0;
			// Unlike the constructor, this allocates a zeroed features array, so feature queries
			// report no bits rather than depending on a null check.
			features = new int[MAX_FEATURE_SETS];
			expiryDate = DateTime.MinValue;
			installationDate = DateTime.MinValue;
			numLicenses = 1;
			encryptionKey = string.Empty;
			productName = string.Empty;
			persistenceKey = string.Empty;
			logFile = string.Empty;
			engineVersion = LATEST_ENGINE_VERSION;
			machineIDCheckSum = string.Empty;
			licenseType = ELicenseType.PermanentGeneric;
			backwardCompatible = true;
			evaluationPerUser = true;
			allowGenericKeys = false;
			privateKey = string.Empty;
			publicKey = string.Empty;
		}
		#endregion

		#region External methods
		
		public bool IsEvaluation
		{
			get
			{
				// Also true when status is zero, because HasFlag treats an empty status as
				// matching any flag.
				return HasFlag(status, (int)ELicenseStatus.EKeyDemo);
			}
		}

		public int Duration
		{
			get {return duration;}
			set {duration = value;}
		}

		public int[] Features
		{
			get {return features;}
			set {features = value;}
		}

		public int ProductID
		{
			get {return productID;}
		}

		public int MajorVersion
		{
			get {return majorVersion;}
		}

		public int MinorVersion
		{
			get {return minorVersion;}
		}

		/// <summary>
		/// Days left in the evaluation
		/// </summary>
		public int DaysLeft
		{
			get {return daysLeft;}
			set {daysLeft = value;}
		}

		/// <summary>
		/// Expiration of license, the product will expire on this day
		/// </summary>
		public DateTime ExpiryDate
		{
			get {return expiryDate;}
			set {expiryDate = value;}
		}

		/// <summary>
		/// When the program was first installed
		/// </summary>
		public DateTime InstallationDate
		{
			get {return installationDate;}
			set {installationDate = value;}
		}


		public string LogFile
		{
			get {return logFile;}
			set {logFile = value;}
		}
		

		public string Version
		{
			get {return engineVersion;}
			set {engineVersion = value;}
		}

		public ELicenseType LicenseType
		{
			get {return licenseType;}
			set {licenseType = value;}
		}


		public int NumberOfLicenses
		{
			get {return numLicenses;}
			set {numLicenses = value;}
		}

		/// <summary>
		/// Returns the persistence key, which is a product specific GUID used as a persistence key in the registry.
		/// </summary>
		public string GUID
		{
			get {return persistenceKey;}
		}
		
		public string EncryptionKey
		{
			get {return encryptionKey;}
		}
		
		public bool BackwardCompatible
		{
			get {return backwardCompatible;}
			set {backwardCompatible = value;}
		}
		
		
		/// <summary>
		/// Allows generic license types to be created and validated
		/// </summary>
		public bool AllowGenericKeys
		{
			get {return allowGenericKeys;}
			set {allowGenericKeys = value;}
		}

		/// <summary>
		/// Used in evaluation, specify if evaluation data is stored per user or per machine
		/// </summary>
		public bool EvaluationPerUser
		{
			get {return evaluationPerUser;}
			set {evaluationPerUser = value;}
		}



		/// <summary>
		/// Public RSA key
		/// </summary>
		public string PublicKey
		{
			get {return publicKey;}
			set {publicKey = value;}	
		}


		/// <summary>
		/// Private RSA key
		/// </summary>
		public string PrivateKey
		{
			get {return privateKey;}
			set {privateKey = value;}	
		}

		/// <summary>
		/// Used to get status (the validation results)
		/// </summary>
		public int Status
		{
			get {return status;}
			set {status = value;}	
		}

		public int DateTamperingGracePeriod
		{
			get {return dateTamperingGracePeriod;}
			set {dateTamperingGracePeriod = value;}	
		}

		/// <summary>
		/// This defines the product line
		/// </summary>
		public System.Boolean DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
		{
			// These are the values DecodeLicenseKey compares with the decoded key, and
			// encryptionKey is what the engine decodes with, so this has to run before any
			// validation or key creation.
			this.productID = productID;
			this.majorVersion = majorVersion;
			this.minorVersion = minorVersion;
			this.persistenceKey = persistenceKey;
			this.encryptionKey = encryptionKey;
			this.productName = productName;
			// A newly defined product starts invalid until a key validates.
			status = (int)ELicenseStatus.EKeyInvalid;
			return true;
		}


		/// <summary>
		/// This validates using only the license key. And returns the validation results.
		/// </summary>
		public bool ValidateLicense(string licenseKey, out string errMsg)
		{
			// Only a computer-name key gets a computer ID here; every other type is validated with
			// an empty ID, which a computer-key license is then compared against.
			string machineId = string.Empty;
			bool isMachineKeyOrName = false;
			ELicenseType type = ELicenseType.PermanentActivation;

			errMsg = string.Empty;
			KeyParser.Parse(licenseKey, ref type, ref isMachineKeyOrName);
			
			if (type == ELicenseType.PermanentComputerName)
				machineId = ComputerIdProvider4.GetComputerId();
						
			return ValidateLicenseEx(licenseKey, machineId, false, false, out errMsg);
		}


		/// <summary>
		/// This validates a license key against the given computer id.
		/// </summary>
		public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
		{
			// Runs a full validation with stored trial writes and trial checks both enabled.
			return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
		}


		/// <summary>
		/// This validates a key, and returns:
		/// - True if the product is valid
		/// - False if the product is not valid or the trial has expired
		/// - Reason the key was invalid (if invalid)
		/// </summary>
		public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
		{
			bool retVal = false;

			errMsg = string.Empty;
			// Features are reset before choosing an engine so bits from a previous key do not
			// carry over into this validation.
			features = new int[MAX_FEATURE_SETS];
			
			// The V5 engine is used only when the stored engine version matches the resource
			// string and the key text fails LicenseKeyFormatChecker; this branch returns without
			// touching engineVersion.
			if (StringMatcher.Matches(engineVersion, ResourceStrings.GetString(27103)) && !LicenseKeyFormatChecker.Check(licenseKey))
			{
				LicenseEngineV5 lic5 = EngineV5Factory.Create();
				if (lic5 != null)
				{
					EngineInitializer.Initialize(lic5, this);

					retVal = IsLicenseEngineBaseKey(lic5, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
				}
				return retVal;
			}

			// Every other case uses the current engine, and a successful validation moves
			// engineVersion to LATEST_ENGINE_VERSION, which later validations and key creation
			// read when choosing an engine.
			LicenseEngine lic = EngineFactory.Create();
			if (lic != null)
			{
				EngineBinder.Bind(lic, this);

				retVal = IsLicenseEngineBaseKey(lic, licenseKey, computerID, skipWrites, skipValidation, out errMsg);

				if (retVal)
				{
					engineVersion = LATEST_ENGINE_VERSION;
				}
			}

			return retVal;
		}

		/// <summary>
		/// This will look at the first character of the license key and determine if this is a new license key.
		/// </summary>
		public static bool IsV6LicenseKey(string licenseKey)
		{
			// Null or empty keys return false; otherwise only the first character is compared with
			// each v6Prefixes entry.
			if (!string.IsNullOrEmpty(licenseKey)) {
				var v5 = licenseKey[0];
				foreach (var type in v6Prefixes) {
					if (v5 == (int)type) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// This validates the license key with the given engine.
		/// </summary>
		private bool IsLicenseEngineBaseKey(LicenseEngineBase engine, string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
		{
			string logText, activationKey;
			bool isMachineKeyOrName = false;
			bool returnValue = true;

			errMsg = string.Empty;
			licenseKey = StringNormalizer.Normalize(licenseKey);
			computerID = StringNormalizer.Normalize(computerID);
			logText = string.Format(ResourceStrings.GetString(25581), licenseKey, computerID);
			MessageLogger.Log(this, logText);
			// Status is zeroed and then set to invalid without logging, so every exit before
			// decoding leaves the instance reporting an invalid key.
			status = 0;
			SetStatus((int)ELicenseStatus.EKeyInvalid, false);

			// An empty key stops here with errMsg empty and status invalid.
			if (string.IsNullOrEmpty(licenseKey))
			{
				return false;
			}

			// daysLeft is reset only after the empty-key check, so an empty key leaves the
			// previous days-left value in place.
			daysLeft = -1;

			if (engine != null)
			{
				logText = string.Format(ResourceStrings.GetString(25513), licenseKey);
				MessageLogger.Log(this, logText);
				isMachineKeyOrName = false;
				// Writes the parsed type into the licenseType field, which the generic-key check
				// below reads.
				KeyParser.Parse(licenseKey, ref licenseType, ref isMachineKeyOrName);

				// Generic keys are rejected before the engine decodes anything, with errMsg built
				// from the key and its type name.
				if (!allowGenericKeys &&
					(licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.PermanentGeneric))
				{
					activationKey = string.Format(GenericKeyProvider.GetMessage(), licenseKey, licenseType.ToString());
					ErrorLogger2.Log(this, activationKey);
					errMsg = activationKey;
					status = (int)ELicenseStatus.EKeyInvalid;
					return false;
				}

				EngineSetup.Setup(engine, computerID);
				// Decoding uses the product's encryption key; a decode failure ends validation as
				// an invalid key without reaching DecodeLicenseKey.
				bool success = EngineCheck.Decode(engine, licenseKey, encryptionKey);
				MessageLogger.Log(this, ResourceStrings.GetString(25459));
				if (success == true)
				{
					// The value is provisional: each branch of the status chain below assigns
					// returnValue again.
					returnValue = DecodeLicenseKey(engine, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipValidation);
				}
				else
				{
					ErrorLogger2.Log(this, ResourceStrings.GetString(31932));
					activationKey = string.Format(MachineIdProvider2.GetMessage(), licenseKey);
					ErrorLogger2.Log(this, activationKey);
					errMsg = activationKey;
					status = (int)ELicenseStatus.EKeyInvalid;
					return false;
				}
			}

			// The checks run in a fixed priority, product, version, general invalid, machine, then
			// demo and permanent, and only the first status that tests as set produces errMsg, so
			// a key wrong in several ways reports only the first reason.
			if (HasStatus(status, ELicenseStatus.EKeyProductInvalid))
			{
				activationKey = string.Format(InvalidKeyMessageProvider.GetMessage(), licenseKey);
				ErrorLogger2.Log(this, string.Concat(ResourceStrings.GetString(31839), activationKey));
				errMsg = activationKey;
				returnValue = false;
			}
			else if (HasStatus(status, ELicenseStatus.EKeyVersionInvalid))
			{
				activationKey = string.Format(VersionMessageProvider.GetMessage(), licenseKey);
				ErrorLogger2.Log(this, string.Concat(ResourceStrings.GetString(32492), activationKey));
				errMsg = activationKey;
				returnValue = false;
			}
			else if (HasFlag(status, (int)ELicenseStatus.EKeyInvalid))
			{
				activationKey = string.Format(MachineIdProvider2.GetMessage(), licenseKey);
				ErrorLogger2.Log(this, string.Concat(ResourceStrings.GetString(30739), activationKey));
				errMsg = activationKey;
				returnValue = false;
			}
			else if (HasStatus(status, ELicenseStatus.EKeyMachineInvalid))
			{
				activationKey = string.Format(MachineMessageProvider.GetMessage(), licenseKey);
				ErrorLogger2.Log(this, string.Concat(ResourceStrings.GetString(30757), activationKey));
				errMsg = activationKey;
				returnValue = false;
			}
			else if (HasStatus(status, ELicenseStatus.EKeyDemo))
			{
				// With skipValidation the stored trial record is neither read nor written; only
				// the key's own expiry date is checked against the current date, and returnValue
				// stays as DecodeLicenseKey left it even when the key is marked expired.
				if (skipValidation)
				{
					if (CalculateDaysLeft(CurrentDateGetter.Get(this)) <= 0)
					{
						errMsg = string.Format(ExpiredMessageProvider.GetMessage(), DateFormatter.Format(ref expiryDate));
						SetStatus((int)ELicenseStatus.EKeyExpired);
					}
				}
				else if (!ElevationCheck.Check())
				{
					// ElevationCheck decides which evaluation runner handles the trial record;
					// both receive skipWrites and may rewrite errMsg.
					returnValue = EvaluationRunner.Run(this, engine, licenseKey, skipWrites, ref errMsg);
				}
				else
				{
					returnValue = PerUserEvaluationRunner.Run(this, engine, licenseKey, skipWrites, ref errMsg);
				}
			}
			else if (HasStatus(status, ELicenseStatus.EKeyPermanent))
			{
				// A permanent key clears errMsg and validates.
				MessageLogger.Log(this, ResourceStrings.GetString(31681));
				activationKey = string.Empty;
				errMsg = activationKey;
				returnValue = true;
			}
			else
			{
				// A status that passes none of the checks above is forced back to invalid.
				activationKey = string.Format(MachineIdProvider2.GetMessage(), licenseKey);
				ErrorLogger2.Log(this, string.Concat(ResourceStrings.GetString(31623), activationKey));
				errMsg = activationKey;
				status = (int)ELicenseStatus.EKeyInvalid;
				returnValue = false;
			}

			// This check runs after the chain and overrides it: when the activation bit tests as
			// set, the result becomes true and errMsg carries the activation message, even if a
			// branch above set false.
			if (HasStatus(status, ELicenseStatus.EKeyNeedsActivation))
			{
				activationKey = string.Format(ActivationMessageProvider.GetMessage(), licenseKey);
				MessageLogger.Log(this, string.Concat(ResourceStrings.GetString(28778), activationKey));
				errMsg = activationKey;
				returnValue = true;
			}

			MessageLogger.Log(this, ResourceStrings.GetString(28690));
			return returnValue;
		}

		
		/// <summary>
		/// This creates a license key with an expiry date or duration.
		/// </summary>
		public string CreateLicenseKey(DateTime dtExpiryDate, int nExpiryDuration)
		{
			var t = ELicenseType.EvaluationGeneric;
			// Both sentinels together, MinValue date and -1 duration, mean no expiry and give a
			// permanent generic key; anything else gives an evaluation generic key. Either way the
			// type is generic, so this returns an empty string unless AllowGenericKeys is true.
			if (dtExpiryDate == DateTime.MinValue && nExpiryDuration == -1)
				t = ELicenseType.PermanentGeneric;
			return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, t, null);
		}


		/// <summary>
		/// This creates a license key of the given type for the computer ID.
		/// </summary>
		public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
		{
			// No expiry date or duration and a single license.
			return CreateLicenseKeyEx2(DateTime.MinValue, -1, 1, eLicenseType, computerID);
		}

		/// <summary>
		/// This creates a license key using the computer ID, expiry date/duration and number of licenses.
		/// </summary>
		public string CreateLicenseKeyEx2(DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
		{
			return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
		}

		/// <summary>
		/// This creates a license key using the computer ID, expiry date/duration and features of the first feature set.
		/// </summary>
		public string CreateLicenseKeyEx3(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
		{
			// The int becomes feature set 0; sets 1 to 3 stay zero.
			var ff = new int[MAX_FEATURE_SETS] { (int)features, 0, 0, 0 };
			return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, ff);
		}

		/// <summary>
		/// This creates a license key using the computer ID, expiry date/duration and features (as int array).
		/// </summary>
		public string CreateLicenseKeyEx4(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
		{
			string activationKey = string.Empty;
			int i = 0;
			string s;
			ArrayList keys;

			// Only the first character of the formatted, encoded generated ID is kept; it is
			// passed to the engine together with the key fields.
			i = IdEncoder.Encode(IdGenerator.Generate());
			s = string.Format(ResourceStrings.GetString(19550), (object)i);
			s = s.Substring(0, 1);

			// Generic types are refused before any engine is created, leaving status invalid and
			// returning an empty string.
			if (allowGenericKeys == false)
			{
				if (eLicenseType == ELicenseType.EvaluationGeneric || eLicenseType == ELicenseType.PermanentGeneric)
				{
					status = (int)ELicenseStatus.EKeyInvalid;
					return string.Empty;
				}
			}

			// generate key using the engine
			if (StringMatcher.Matches(engineVersion, ResourceStrings.GetString(19576)))
			{
				// The engine version string picks the V5 engine or the current one; both receive
				// the same fields and hand back their generated keys as a list.
				LicenseEngineV5 lic5 = EngineV5Factory.Create();
				EngineInitializer.Initialize(lic5, this);
				EngineKeyCreator.Create(lic5, s, 0u, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);

				// Recorded before the result is read, so featuresToEnable is updated even when no
				// key comes back.
				featuresToEnable = features;

				keys = EngineResultReader.Read(lic5, 1);
			}
			else
			{

				LicenseEngine lic = EngineFactory.Create();
				EngineBinder.Bind(lic, this);
				EngineKeyCreatorV4.Create(lic, s, 0u, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);

				featuresToEnable = features;

				keys = EngineResultReaderV4.Read(lic, 1);

			}

			// Only the first generated key is returned and status becomes permanent; an empty list
			// returns an empty string with status invalid.
			if (keys.Count > 0)
			{
				activationKey = (string)keys[0];

				status = (int)ELicenseStatus.EKeyPermanent;
			}
			else
			{
				status = (int)ELicenseStatus.EKeyInvalid;
			}

			return activationKey;
		}
		
		
		/// <summary>
		/// This creates a license key using the computer ID, expiry date/duration and features (as a string of set:bits pairs).
		/// </summary>
		public string CreateLicenseKeyEx5(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
		{
			// Malformed pairs are dropped by ParseFeatures, so a bad string yields fewer bits
			// instead of an error; for example "0:1,1:4;0:2" gives set 0 the value 3 and set 1 the
			// value 4.
			var ff = ParseFeatures(features);

			return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, ff);
		}

		/// <summary>
		/// Checks if the feature bits are set in the given feature set.
		/// </summary>
		public bool IsFeatureEnabled(int featureSet, int feature)
		{
			bool isEnabled = false;

			// featureSet must be below MAX_FEATURE_SETS and features must exist, otherwise the
			// result is false.
			if ((featureSet < MAX_FEATURE_SETS) && this.features != null)
			{
				// Accepts 0, 1 and even values up to 256; an even mask must match every bit it
				// holds, so 6 needs both 2 and 4 set, while an odd value above 1, such as 3,
				// always gives false.
				if (feature <= 1 || (feature <= 256 && feature % 2 == 0))
				{
					isEnabled = (this.features[featureSet] & feature) == feature;
				}
			}

			return isEnabled;
		}
		

		/// <summary>
		/// This returns if the license is valid or not.
		/// </summary>
		public bool IsValid()
		{
			bool isValidated = false;

			// Any of the six failure bits makes the license invalid; because HasFlag matches an
			// empty status, a status of zero, as left by ClearValidationResults, also reads as
			// invalid.
			if (
				HasFlag(status, (int)ELicenseStatus.EKeyInvalid) ||
				HasFlag(status, (int)ELicenseStatus.EKeyProductInvalid) ||
				HasFlag(status, (int)ELicenseStatus.EKeyVersionInvalid) ||
				HasFlag(status, (int)ELicenseStatus.EKeyMachineInvalid) ||
				HasFlag(status, (int)ELicenseStatus.EKeyExceededAllowedInstances) ||
				HasFlag(status, (int)ELicenseStatus.EKeyTampered)
				)
			{
				isValidated = false;
			}
			else if (HasFlag(status, (int)ELicenseStatus.EKeyDemo) && HasFlag(status, (int)ELicenseStatus.EKeyExpired))
			{
				// An evaluation fails here only once it is also marked expired; an unexpired
				// evaluation or a permanent key falls through to valid.
				isValidated = false;
			}
			else
			{
				isValidated = true;
			}

			return isValidated;
		}


		/// <summary>
		/// Get the coded features
		/// </summary>
		public int GetFeatures(int featureSet)
		{
			int featureBits = 0;

			if (this.features != null)
			{
				try
				{
					// An index outside the array is caught and reported as no features (0).
					featureBits = this.features[featureSet];
				}
				catch
				{
				}
			}

			return featureBits;
		}


		/// <summary>
		/// Get the keys features
		/// </summary>
		public int GetFeaturesToEnable(int featureSet)
		{
			int featureBits = 0;

			if (featuresToEnable != null)
			{
				try
				{
					// Same rule as GetFeatures, applied to the features given to the last created
					// key.
					featureBits = featuresToEnable[featureSet];
				}
				catch
				{
				}
			}

			return featureBits;
		}



		/// <summary>
		/// This method sets the features of a feature set
		/// </summary>
		public void SetFeature(long featureSet, int featureVal)
		{
			// Sets at or beyond MAX_FEATURE_SETS are ignored without an error.
			if (featureSet >= (long)MAX_FEATURE_SETS)
				return;

			if (features == null)
			{
				// Allocated on demand because the constructor leaves features null.
				features = new int[MAX_FEATURE_SETS];
			}

			features[featureSet] = featureVal;
		}


		public uint ValidateFile(string file, string password)
		{
			return 0u;
		}


		/// <summary>
		/// Returns status of last license validation
		/// </summary>
		public int GetStatus()
		{
			return status;
		}

		
		/// <summary>
		/// Resets the per-key results but leaves features, licenseType and installationDate as they
		/// were; status becomes zero, which IsValid treats as invalid.
		/// </summary>
		public void ClearValidationResults()
		{
			expiryDate = DateTime.MinValue;
			duration = -1;
			status = 0;
			daysLeft = -1;
			numLicenses = 1;
		}

		public DateTime SimulatedDateTime
		{
			get {return simulatedDateTime;}
			set {simulatedDateTime = value;}
		}

		public DateTime DateTimeNow
		{
			get 
			{
				// A simulated time other than MinValue replaces the system clock, so license dates
				// can be tested at chosen times.
				if (simulatedDateTime != DateTime.MinValue)
					return simulatedDateTime;

				return DateTime.Now;
			}
		}



		public bool ExpiryDateRoundHoursUp
		{
			get {return expiryDateRoundHoursUp;}
			set {expiryDateRoundHoursUp = value;}
		}
		#endregion

		#region Private methods
		private bool DecodeLicenseKey(LicenseEngineBase engine, string licenseKey, int desiredProductID, int desiredMajorVersion, int desiredMinorVersion, string encryptionKey, string computerID, bool skipValidation)
		{
			// An engine that did not reach a valid state marks the key invalid; SetStatus returns
			// false for that case, and that becomes this method's result.
			if (!EngineStateChecker.IsValid(engine))
			{
				return SetStatus((int)ELicenseStatus.EKeyInvalid);
			}

			int keyProductID = EngineProductReader.Get(engine);
			int keyMajorVersion = EngineMajorVersionReader.Get(engine);
			int keyMinorVersion = EngineMinorVersionReader.Get(engine);
			// The license count is stored before any check, so it reflects the key even when a
			// check below fails.
			numLicenses = EngineLicenseCountReader.Get(engine);

			// Product is compared before version, so a key for another product reports only the
			// product error even if its version also differs.
			if (keyProductID != desiredProductID)
			{
				return SetStatus((int)ELicenseStatus.EKeyProductInvalid);
			}
			
			// Both version parts must match exactly; a key for 2.1 fails against a product defined
			// as 2.0.
			if (keyMajorVersion != desiredMajorVersion || keyMinorVersion != desiredMinorVersion)
			{
				return SetStatus((int)ELicenseStatus.EKeyVersionInvalid);
			}

			bool isEvaluation = false;

			// A key is an evaluation when it has an expiry date, a positive duration, or both.
			expiryDate = EngineExpiryReader.Get(engine);
			if (expiryDate != DateTime.MinValue)
			{
				isEvaluation = true;
			}

			duration = EngineDurationReader.Get(engine);
			if (duration > 0)
			{
				isEvaluation = true;
			}

			// The engine's decoded type replaces the type parsed from the key text.
			licenseType = EngineLicenseTypeReader.Get(engine);

			// Permanent replaces the whole status, while demo keeps other bits and clears the
			// product, version and invalid bits.
			if (isEvaluation)
			{
				SetStatus((int)ELicenseStatus.EKeyDemo);
			}
			else
			{
				SetStatus((int)ELicenseStatus.EKeyPermanent);
			}

			// Every activation-style type, including the cloud and floating ones, adds the
			// needs-activation bit on top of the demo or permanent bit.
			if (licenseType == ELicenseType.PermanentActivation ||
				licenseType == ELicenseType.TrialActivation ||
				licenseType == ELicenseType.SubscriptionActivation ||
				licenseType == ELicenseType.PermanentCloudActivation ||
				licenseType == ELicenseType.TrialCloudActivation ||
				licenseType == ELicenseType.SubscriptionCloudActivation ||
				licenseType == ELicenseType.PermanentFloatingActivation ||
				licenseType == ELicenseType.TrialFloatingActivation ||
				licenseType == ELicenseType.SubscriptionFloatingActivation)
			{
				SetStatus((int)ELicenseStatus.EKeyNeedsActivation);
			}

			// Machine-bound types compare the computer name stored in the key with the given ID,
			// ignoring case; a mismatch adds the machine-invalid bit but the method still returns
			// true, leaving the caller's status chain to reject the key.
			if (licenseType == ELicenseType.PermanentComputerName || licenseType == ELicenseType.PermanentComputerKey)
			{
				if (string.Compare(EngineComputerNameReader.Get(engine), computerID, true, CultureProvider2.GetCulture()) != 0)
				{
					SetStatus((int)ELicenseStatus.EKeyMachineInvalid);
				}
			}

			return true;
		}

		private bool SetStatus(int newStatus)
		{
			// Logs by default.
			return SetStatus(newStatus, true);
		}

		/// <summary>
		/// Applies one status value under its own rule instead of a plain OR, so a new result can
		/// clear bits that contradict it; only the permanent and demo cases return true.
		/// </summary>
		private bool SetStatus(int newStatus, bool log)
		{
			bool result = false;

			switch (newStatus)
			{
				// Permanent replaces the whole status, which is why DecodeLicenseKey sets it
				// before adding the activation or machine bits.
				case (int)ELicenseStatus.EKeyPermanent:
					status = newStatus;
					result = true;
					break;

				case (int)ELicenseStatus.EKeyDemo:
					status &= ~(int)ELicenseStatus.EKeyProductInvalid;
					status &= ~(int)ELicenseStatus.EKeyVersionInvalid;
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= newStatus;
					result = true;
					if (log)
						MessageLogger.Log(this, ResourceStrings.GetString(22678));
					break;

				// Invalid clears the permanent, demo and expired bits, so the status cannot read
				// as licensed and invalid at once.
				case (int)ELicenseStatus.EKeyInvalid:
					status &= ~(int)ELicenseStatus.EKeyPermanent;
					status &= ~(int)ELicenseStatus.EKeyDemo;
					status &= ~(int)ELicenseStatus.EKeyExpired;
					status |= newStatus;
					if (log)
						ErrorLogger2.Log(this, ResourceStrings.GetString(22841));
					break;

				// Product and version failures clear the general invalid bit as well as permanent
				// and demo, leaving the specific reason for the caller to test.
				case (int)ELicenseStatus.EKeyProductInvalid:
				case (int)ELicenseStatus.EKeyVersionInvalid:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status &= ~(int)ELicenseStatus.EKeyPermanent;
					status &= ~(int)ELicenseStatus.EKeyDemo;
					status |= newStatus;
					if (log)
						ErrorLogger2.Log(this, ResourceStrings.GetString(17174));
					break;

				// Expired keeps the demo bit, which IsValid needs in order to report an expired
				// evaluation as invalid.
				case (int)ELicenseStatus.EKeyExpired:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= newStatus;
					if (log)
						ErrorLogger2.Log(this, ResourceStrings.GetString(22754));
					break;

				case (int)ELicenseStatus.EKeyMachineInvalid:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= newStatus;
					if (log)
						ErrorLogger2.Log(this, ResourceStrings.GetString(20275));
					break;

				case (int)ELicenseStatus.EKeyNeedsActivation:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= newStatus;
					if (log)
						MessageLogger.Log(this, ResourceStrings.GetString(22595));
					break;

				// A value matching no case, including a combination of bits, replaces the whole
				// status.
				default:
					status = newStatus;
					if (log)
						MessageLogger.Log(this, ResourceStrings.GetString(22565));
					break;
			}

			return result;
		}

		private bool TryParseDateTime(string text, out DateTime date)
		{
			// Empty text succeeds with DateTime.MinValue, so a missing stored date is accepted
			// instead of being treated as tampering.
			date = DateTime.MinValue;

			if (!string.IsNullOrEmpty(text))
			{
				try
				{
					// The exact format is tried first; on failure the text is logged and read by
					// character position in ParseDateFallback.
					date = DateTime.ParseExact(text, DATE_TIME_FMT, CultureProvider2.GetCulture());
				}
				catch
				{
					ErrorLogger2.Log(this, string.Format(ResourceStrings.GetString(23349), text));
					return ParseDateFallback(text, out date);
				}
			}

			return true;
		}

		private bool ParseDateFallback(string text, out DateTime date)
		{
			int day, month, year, hour, minute, second;

			date = DateTime.MinValue;

			// Positions are fixed, day at 0-1, month at 3-4 and year at 6-9, so any
			// single-character separators work; a day outside 1 to 31, a month outside 1 to 12 or
			// a year outside 1900 to 2100 returns false.
			day = int.Parse(text.Substring(0, 2));
			if (day < 1 || day > 31)
				return false;

			month = int.Parse(text.Substring(3, 2));
			if (month < 1 || month > 12)
				return false;

			year = int.Parse(text.Substring(6, 4));
			if (year < 1900 || year > 2100)
				return false;

			// A time part, when present, is read from positions 11-12, 14-15 and 17-18; if it
			// fails to parse, is out of range or cannot form a valid DateTime, the result falls
			// back to midnight of the parsed day and still returns true.
			if (text.Length > 10)
			{
				try
				{
					hour = int.Parse(text.Substring(11, 2));
					if (hour >= 0 && hour <= 24)
					{
						minute = int.Parse(text.Substring(14, 2));
						if (minute >= 0 && minute <= 60)
						{
							second = int.Parse(text.Substring(17, 2));
							if (second >= 0 && second <= 60)
							{
								date = new DateTime(year, month, day, hour, minute, second);
								return true;
							}
						}
					}
				}
				catch (Exception e)
				{
					ErrorLogger2.Log(this, string.Format(ResourceStrings.GetString(23268), ExceptionFormatter.Format(e)));
				}
			}

			date = new DateTime(year, month, day);
			return true;
		}

		/// <summary>
		/// Reads the encoded trial list stored under the install-date subkey of keyPath, decodes it
		/// and looks for this license key. The decoded list holds ';'-separated entries, each a key
		/// and its install date separated by ','; the match ignores case and a later matching entry
		/// overrides an earlier one. Returns true only when a matching entry has a date, which is
		/// placed in installText.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool ReadTrialKeys(RegistryKey baseKey, string keyPath, string licenseKey, out string installText, out string trialKeys, out string errMsg)
		{
			bool found = false;
			string[] entries;
			string[] parts;
			int th;

			errMsg = string.Empty;
			installText = string.Empty;
			trialKeys = string.Empty;

			string installPath = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
			// trialKeys keeps the raw value even when it is too long to parse, so the caller can
			// still check its length.
			trialKeys = RegistryValueGetter.GetValue(baseKey, installPath, REG_KEY_INSTALLED_DATE1);

			if (!string.IsNullOrEmpty(trialKeys) && trialKeys.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				WriteLogEntry(string.Format(ResourceStrings.GetString(20518), licenseKey));
				WriteLogEntry(string.Format(ResourceStrings.GetString(21483), trialKeys));
				trialKeys = DecodeValue(trialKeys);
				WriteLogEntry(string.Format(ResourceStrings.GetString(14562), trialKeys));

				entries = trialKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				for (th = 0; th < entries.Length; th++)
				{
					parts = entries[th].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 0)
						continue;

					string name = parts[0];
					if (string.Compare(name, licenseKey, true) == 0)
					{
						if (parts.Length > 1)
						{
							installText = parts[1];
							WriteLogEntry(string.Format(ResourceStrings.GetString(14493), installText));
							found = true;
						}
					}
					else
					{
						WriteLogEntry(string.Format(ResourceStrings.GetString(15319), name, licenseKey));
					}
				}
			}
			else
			{
				WriteLogEntry(ResourceStrings.GetString(15180));
			}

			return found;
		}

		/// <summary>
		/// Looks for the installation date in order: the trial list in baseKey, the default value
		/// of the install-date subkey in baseKey, then, for per-machine evaluations, the trial list
		/// and default value in userKey. installText, already decoded, is the output the caller
		/// uses, and it stays empty when no source has a date.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool FindInstallationDate(string licenseKey, RegistryKey baseKey, RegistryKey userKey, string keyPath, string trialKey, out string installText, out string trialKeys, out string errMsg)
		{
			bool found = false;

			installText = string.Empty;
			trialKeys = string.Empty;

			if (!ReadTrialKeys(baseKey, keyPath, licenseKey, out installText, out trialKeys, out errMsg))
			{
				string installPath = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
				// The default value holds the bare date written when the trial list grew past
				// MAX_TRIAL_KEYS_REGISTRY_SIZE.
				installText = RegistryValueGetter.GetValue(baseKey, installPath, "");
				if (!string.IsNullOrEmpty(installText))
				{
					installText = DecodeValue(installText);
					WriteLogEntry(string.Format(ResourceStrings.GetString(14973), installText));
					return found;
				}

				if (!evaluationPerUser)
				{
					if (!ReadTrialKeys(userKey, keyPath, licenseKey, out installText, out trialKeys, out errMsg))
					{
						installText = RegistryValueGetter.GetValue(userKey, installPath, "");
						if (!string.IsNullOrEmpty(installText))
						{
							installText = DecodeValue(installText);
						}
						WriteLogEntry(string.Format(ResourceStrings.GetString(13696), installText));
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Stores the encoded last-run text as the default value of the last-run subkey, mirrored
		/// to the current-user hive for per-machine evaluations; the log entry is written whether
		/// or not canWrite allowed the registry writes.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private void WriteLastDateRan(string keyPath, string dateText, bool canWrite, RegistryKey baseKey)
		{
			string lastRunPath = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
			string encoded = EncodeValue(dateText);

			if (canWrite)
			{
				RegistryValueWriter.SetValue(baseKey, lastRunPath, "", encoded);
				if (!evaluationPerUser)
				{
					RegistryValueWriter.SetValue(Registry.CurrentUser, lastRunPath, "", encoded);
				}
			}

			string message = string.Format(ResourceStrings.GetString(14047), dateText);
			WriteLogEntry(message);
		}

		/// <summary>
		/// Runs the registry trial check for an evaluation key: finds or creates the installation
		/// record, rejects a clock set back past the allowed offset, and works out daysLeft from
		/// the duration and the key's expiry date. Returns false when a stored date is unreadable,
		/// the clock was set back or the duration is used up; an expiry-date trial that has run out
		/// is marked expired but still returns true, leaving IsValid to reject it.
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool IsTrialExpired(LicenseEngineBase engine, string licenseKey, bool skipWrites, out string errMsg)
		{
			string message = string.Empty;

			WriteLogEntry(ResourceStrings.GetString(13888));

			// The lock spans every read, decision and write of the trial record, so two
			// validations in one process cannot both find an empty record and create it twice.
			lock (lockProcessDemo)
			{
				bool isNewInstall = false;
				string msg = string.Empty;
				string errorText;
				int daysUsed = 0;
				DateTime now = CurrentDateGetter.Get(this);
				string keyPath = ResourceStrings.GetString(13917);
				bool canWrite = true;

				// With no persistence key, or when the caller asks to skip writes, nothing is
				// written and the install-date lookup is skipped too, so each such call is treated
				// as a first run with zero days used.
				if (string.IsNullOrEmpty(persistenceKey) | skipWrites)
				{
					DateTime clock = ClockProvider.Get(this);
					WriteLogEntry(string.Format(ResourceStrings.GetString(13847), persistenceKey.Length, skipWrites, DateFormatter.Format(ref clock)));
					canWrite = false;
				}
				else
				{
					WriteLogEntry(string.Format(ResourceStrings.GetString(12674)));
				}

				keyPath = string.Concat(keyPath, persistenceKey);
				string product = productName;

				RegistryKey baseKey = Registry.LocalMachine;
				if (evaluationPerUser)
					baseKey = Registry.CurrentUser;

				// search for existing demo data
				string installText = string.Empty;
				string trialKeys = string.Empty;

				if (canWrite)
				{
					FindInstallationDate(licenseKey, baseKey, Registry.CurrentUser, keyPath, licenseKey, out installText, out trialKeys, out errMsg);
				}

				DateTime installDate = DateTime.MinValue;
				DateTime lastRunDate = DateTime.MinValue;
				string nowText = now.ToString(DATE_TIME_FMT, CultureProvider2.GetCulture());
				string lastRunPath = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
				// The last-run date falls back to the current-user hive when a per-machine hive
				// has none.
				string lastRunText = RegistryValueGetter.GetValue(baseKey, lastRunPath, "");
				if (string.IsNullOrEmpty(lastRunText) && !evaluationPerUser)
				{
					lastRunText = RegistryValueGetter.GetValue(Registry.CurrentUser, lastRunPath, "");
				}

				if (canWrite)
				{
					// On every writable run, the assembly name joined with a resource string is
					// written as the default value of the REG_KEY_INPROC_SERVER32 subkey.
					string serverPath = Path.Combine(AssemblyNameProvider.GetName(), ResourceStrings.GetString(12715));
					string serverKey = Path.Combine(keyPath, REG_KEY_INPROC_SERVER32);
					RegistryValueWriter.SetValue(baseKey, serverKey, "", serverPath);
					if (!evaluationPerUser)
					{
						RegistryValueWriter.SetValue(Registry.CurrentUser, serverKey, "", serverPath);
					}
				}

				if (string.IsNullOrEmpty(installText))
				{
					// first time the demo was ran, write registry with demo data
					isNewInstall = true;
					installText = FormatDateTime(now);
					string valueName = REG_KEY_INSTALLED_DATE1;
					string trialData;

					// A new entry is appended to the existing decoded list; a list longer than the
					// size cap is dropped and only the date goes into the default value, which
					// FindInstallationDate reads as its second source.
					if (string.IsNullOrEmpty(trialKeys))
					{
						trialData = string.Format(ResourceStrings.GetString(12733), licenseKey, installText);
					}
					else if (trialKeys.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
					{
						valueName = "";
						trialData = installText;
					}
					else
					{
						trialData = string.Format(ResourceStrings.GetString(12612), trialKeys, licenseKey, installText);
					}

					string encoded = EncodeValue(trialData);
					WriteLogEntry(string.Format(ResourceStrings.GetString(12634), licenseKey, trialData, encoded));

					string installPath = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
					if (canWrite)
					{
						RegistryValueWriter.SetValue(baseKey, installPath, valueName, encoded);
						if (!evaluationPerUser)
						{
							RegistryValueWriter.SetValue(Registry.CurrentUser, installPath, valueName, encoded);
						}
					}

					message = string.Format(ResourceStrings.GetString(12485), licenseKey, installText);
					WriteLogEntry(message);
					// A new install starts with the whole duration left and uses its install time
					// as the last run.
					daysLeft = duration;
					lastRunText = installText;
				}
				else
				{
					// demo data exists
					lastRunText = DecodeValue(lastRunText);
					message = string.Format(ResourceStrings.GetString(3707), installText);
					WriteLogEntry(message);
					message = string.Format(ResourceStrings.GetString(2499), lastRunText);
					WriteLogEntry(message);
				}

				WriteLogEntry(string.Format(ResourceStrings.GetString(2495), installText));

				// An unreadable date counts as tampering and ends the check with false.
				if (!TryParseDateTime(installText, out installDate))
				{
					errorText = string.Format(InvalidDateMessageProvider.GetMessage(), installText);
					WriteLogEntry(errorText);
					errMsg = errorText;
					SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
				}
				// installationDate is updated only after the install text parses.
				installationDate = installDate;

				WriteLogEntry(string.Format(ResourceStrings.GetString(2163), lastRunText));

				if (!TryParseDateTime(lastRunText, out lastRunDate))
				{
					errorText = string.Format(InvalidDateMessageProvider.GetMessage(), lastRunText);
					WriteLogEntry(errorText);
					errMsg = errorText;
					SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
				}

				// compare the last run date against the current date
				if (!isNewInstall && DateOrderChecker.IsAfter(lastRunDate, now))
				{
					// Reached when the stored last run lies after now: a gap larger than the
					// OffsetProvider allowance counts as a clock set back; a smaller gap is
					// tolerated but the last-run date is not updated, so it keeps the later time.
					TimeSpan backdated = lastRunDate - now;
					if (TimeSpanDaysConverter.GetTotalDays(ref backdated) > OffsetProvider.Get(this))
					{
						msg = string.Format(ErrorFormatProvider.GetMessage(), product, product);
						WriteLogEntry(msg);
						errMsg = msg;
						SetStatus((int)ELicenseStatus.EKeyTampered);
						return false;
					}
				}
				else
				{
					// Otherwise the current time becomes the new last-run date, written only when
					// canWrite.
					WriteLastDateRan(keyPath, nowText, canWrite, baseKey);
				}

				if (installDate != DateTime.MinValue)
				{
					TimeSpan used = now - installDate;
					// The int cast drops any fraction of a day from the days used.
					daysUsed = (int)TimeSpanDaysConverter.GetTotalDays(ref used);
				}

				bool isDurationTrial = false;
				if (duration > 0)
				{
					isDurationTrial = true;
					// Example: duration 30 with 12 days used gives daysLeft 18; once 30 days are
					// used the trial is expired and the check returns false.
					daysLeft = duration - daysUsed;

					if (daysUsed >= duration)
					{
						msg = string.Format(ExpiryMessageProvider.GetMessage(), duration, product, daysUsed);
						WriteLogEntry(string.Concat(ResourceStrings.GetString(3017), msg));
						errorText = msg;
						errMsg = errorText;
						SetStatus((int)ELicenseStatus.EKeyExpired);
						return false;
					}
				}

				if (engine != null && expiryDate != DateTime.MinValue)
				{
					// When the key also has an expiry date, the sooner limit wins: if the expiry
					// date leaves fewer days it replaces daysLeft, and the message then comes from
					// the expiry branch below.
					int remaining = CalculateDaysLeft(now);

					if (duration > 0)
					{
						if (remaining < daysLeft)
						{
							daysLeft = remaining;
							isDurationTrial = false;
						}
					}
					else
					{
						daysLeft = remaining;
					}
				}

				// For a duration trial msg is still empty here, so errMsg is cleared.
				if (isDurationTrial)
				{
					WriteLogEntry(string.Concat(ResourceStrings.GetString(3037), msg));
					errMsg = msg;
				}
				else
				{
					if (engine != null)
					{
						DateTime keyExpiry = EngineExpiryReader.Get(engine);

						if (keyExpiry != DateTime.MinValue)
						{
							// The display format comes from a resource string, while the expired
							// message formats the stored expiryDate instead.
							string displayDtExpiration = keyExpiry.ToString(ResourceStrings.GetString(157));

							if (daysLeft <= 0)
							{
								msg = string.Format(ExpiredMessageProvider.GetMessage(), DateFormatter.Format(ref expiryDate));
								SetStatus((int)ELicenseStatus.EKeyExpired);
							}
							else
							{
								msg = string.Format(TrialTimerFormat.GetMessage(), product, displayDtExpiration);
							}

							WriteLogEntry(msg);
						}
					}
					else
					{
						msg = string.Format(TrialMessageProvider.GetMessage(), product);
						WriteLogEntry(msg);
					}

					errMsg = msg;
				}
			}

			WriteLogEntry(ResourceStrings.GetString(90));
			return true;
		}

		/// <summary>
		/// Counts whole days from dtNow to expiryDate and, when ExpiryDateRoundHoursUp is on, adds
		/// one more when the hours value is positive, or when it is zero and the minutes value is
		/// positive; with no expiry date it returns duration unchanged.
		/// </summary>
		private int CalculateDaysLeft(DateTime dtNow)
		{
			if(expiryDate != DateTime.MinValue)
			{
				TimeSpan timeSpan = expiryDate - dtNow;
				int daysLeft = (int)TimeSpanDaysConverter.GetTotalDays(ref timeSpan);
				int hours = TrialCountCalculator.Get(ref timeSpan);
				int minutes = TotalSecondsConverter.Get(ref timeSpan);

				// do we round-up the hours?
				if (hours > 0)
				{
					if (expiryDateRoundHoursUp)
					{
						daysLeft++;
					}
				}
				else if (hours == 0 && minutes > 0 && expiryDateRoundHoursUp)
				{
					daysLeft++;
				}

				return daysLeft;
			}

			return duration;
		}

		/// <summary>
		/// Same parsing as ReadTrialKeys, but the encoded list is read through KeyCombiner from the
		/// REG_KEY_INSTALLED_DATE1 value under keyPath instead of from a registry hive.
		/// </summary>
		private bool ReadTrialKeysFromStore(string keyPath, string licenseKey, out string installText, out string trialKeys, out string errMsg)
		{
			bool found = false;
			string[] entries;
			string[] parts;
			int th;

			errMsg = string.Empty;
			installText = string.Empty;
			trialKeys = string.Empty;

			trialKeys = KeyCombiner.Read(keyPath, REG_KEY_INSTALLED_DATE1);

			if (!string.IsNullOrEmpty(trialKeys) && trialKeys.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				MessageLogger.Log(this, string.Format(ResourceStrings.GetString(6921), licenseKey));
				MessageLogger.Log(this, string.Format(ResourceStrings.GetString(4980), trialKeys));
				trialKeys = DecodeValue(trialKeys);
				MessageLogger.Log(this, string.Format(ResourceStrings.GetString(4892), trialKeys));

				entries = trialKeys.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				for (th = 0; th < entries.Length; th++)
				{
					parts = entries[th].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 0)
						continue;

					string name = parts[0];
					if (string.Compare(name, licenseKey, true) == 0)
					{
						if (parts.Length > 1)
						{
							installText = parts[1];
							MessageLogger.Log(this, string.Format(ResourceStrings.GetString(59718), installText));
							found = true;
						}
					}
					else
					{
						MessageLogger.Log(this, string.Format(ResourceStrings.GetString(59758), name, licenseKey));
					}
				}
			}
			else
			{
				MessageLogger.Log(this, ResourceStrings.GetString(59684));
			}

			return found;
		}

		/// <summary>
		/// Store counterpart of FindInstallationDate with two sources, the trial list and then the
		/// REG_KEY_INSTALLED_DATE value, and no second hive to fall back to.
		/// </summary>
		private bool FindInstallationDateInStore(string licenseKey, string keyPath, string trialKey, out string installText, out string trialKeys, out string errMsg)
		{
			bool found = false;

			installText = string.Empty;
			trialKeys = string.Empty;

			if (!ReadTrialKeysFromStore(keyPath, licenseKey, out installText, out trialKeys, out errMsg))
			{
				installText = KeyCombiner.Read(keyPath, REG_KEY_INSTALLED_DATE);
				if (!string.IsNullOrEmpty(installText))
				{
					installText = DecodeValue(installText);
					MessageLogger.Log(this, string.Format(ResourceStrings.GetString(59580), installText));
					return found;
				}
			}

			return found;
		}

		/// <summary>
		/// Writes the encoded last-run text through RegistryStringWriter, whose result text goes
		/// into the log message; when writes are off only the skip is logged.
		/// </summary>
		private void WriteLastDateRanToStore(string keyPath, string dateText, bool canWrite)
		{
			string encoded = EncodeValue(dateText);
			string result = string.Empty;

			if (canWrite)
			{
				RegistryStringWriter.Write(keyPath, REG_KEY_LAST_DATE_RAN, encoded, ref result);
			}
			else
			{
				MessageLogger.Log(this, ResourceStrings.GetString(60370));
			}

			string message = string.Format(ResourceStrings.GetString(60304), dateText, result);
			MessageLogger.Log(this, message);
		}

		/// <summary>
		/// Store-based version of IsTrialExpired with the same date rules but different storage:
		/// the path is the persistence key alone, there is no server-path write or hive mirroring,
		/// and an oversized list is replaced by the bare date under the same value name.
		/// </summary>
		private bool IsTrialExpiredInStore(LicenseEngineBase engine, string licenseKey, bool skipWrites, out string errMsg)
		{
			string message = string.Empty;

			lock (lockProcessDemo)
			{
				MessageLogger.Log(this, ResourceStrings.GetString(60082));

				bool isNewInstall = false;
				string msg = string.Empty;
				string errorText;
				int daysUsed = 0;
				DateTime now = CurrentDateGetter.Get(this);
				string keyPath = "";
				bool canWrite = true;

				if (string.IsNullOrEmpty(persistenceKey) | skipWrites)
				{
					DateTime clock = ClockProvider.Get(this);
					MessageLogger.Log(this, string.Format(ResourceStrings.GetString(64534), persistenceKey.Length, skipWrites, DateFormatter.Format(ref clock)));
					canWrite = false;
				}
				else
				{
					MessageLogger.Log(this, string.Format(ResourceStrings.GetString(65447)));
				}

				keyPath = string.Concat(keyPath, persistenceKey);
				string product = productName;

				// search for existing demo data
				string installText = string.Empty;
				string trialKeys = string.Empty;

				if (canWrite)
				{
					FindInstallationDateInStore(licenseKey, keyPath, licenseKey, out installText, out trialKeys, out errMsg);
				}

				DateTime installDate = DateTime.MinValue;
				DateTime lastRunDate = DateTime.MinValue;
				string nowText = now.ToString(DATE_TIME_FMT, CultureProvider2.GetCulture());
				// Read even when writes are off, unlike the install date.
				string lastRunText = KeyCombiner.Read(keyPath, REG_KEY_LAST_DATE_RAN);

				if (string.IsNullOrEmpty(installText))
				{
					// first time the demo was ran, store the demo data
					isNewInstall = true;
					installText = FormatDateTime(now);
					string trialData;

					if (string.IsNullOrEmpty(trialKeys))
					{
						trialData = string.Format(ResourceStrings.GetString(65360), licenseKey, installText);
					}
					else if (trialKeys.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
					{
						trialData = installText;
					}
					else
					{
						trialData = string.Format(ResourceStrings.GetString(65378), trialKeys, licenseKey, installText);
					}

					string encoded = EncodeValue(trialData);
					MessageLogger.Log(this, string.Format(ResourceStrings.GetString(65390), licenseKey, trialData, encoded));

					if (canWrite)
					{
						string writeResult = null;
						RegistryStringWriter.Write(keyPath, REG_KEY_INSTALLED_DATE1, encoded, ref writeResult);
					}

					message = string.Format(ResourceStrings.GetString(65225), licenseKey, installText);
					MessageLogger.Log(this, message);
					daysLeft = duration;
					lastRunText = installText;
				}
				else
				{
					// demo data exists
					lastRunText = DecodeValue(lastRunText);
					message = string.Format(ResourceStrings.GetString(63929), installText);
					MessageLogger.Log(this, message);

					// With this fallback, a record that has no last-run value is checked against
					// its install date, so a clock set back before installation is still caught.
					if (string.IsNullOrEmpty(lastRunText))
					{
						lastRunText = installText;
					}

					message = string.Format(ResourceStrings.GetString(63854), lastRunText);
					MessageLogger.Log(this, message);
				}

				MessageLogger.Log(this, string.Format(ResourceStrings.GetString(64267), installText));

				if (!TryParseDateTime(installText, out installDate))
				{
					errorText = string.Format(InvalidDateMessageProvider.GetMessage(), installText);
					ErrorLogger2.Log(this, errorText);
					errMsg = errorText;
					SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
				}
				installationDate = installDate;

				MessageLogger.Log(this, string.Format(ResourceStrings.GetString(64229), lastRunText));

				if (!TryParseDateTime(lastRunText, out lastRunDate))
				{
					errorText = string.Format(InvalidDateMessageProvider.GetMessage(), lastRunText);
					ErrorLogger2.Log(this, errorText);
					errMsg = errorText;
					SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
				}

				// compare the last run date against the current date
				if (!isNewInstall && DateOrderChecker.IsAfter(lastRunDate, now))
				{
					MessageLogger.Log(this, string.Format(ResourceStrings.GetString(64116), DateFormatter.Format(ref lastRunDate), DateFormatter.Format(ref now)));

					TimeSpan backdated = lastRunDate - now;
					if (TimeSpanDaysConverter.GetTotalDays(ref backdated) > OffsetProvider.Get(this))
					{
						msg = string.Format(ErrorFormatProvider.GetMessage(), product, product);
						ErrorLogger2.Log(this, msg);
						errMsg = msg;
						SetStatus((int)ELicenseStatus.EKeyTampered);
						return false;
					}
				}
				else
				{
					WriteLastDateRanToStore(keyPath, nowText, canWrite);
				}

				if (installDate != DateTime.MinValue)
				{
					TimeSpan used = now - installDate;
					daysUsed = (int)TimeSpanDaysConverter.GetTotalDays(ref used);
				}

				bool isDurationTrial = false;
				if (duration > 0)
				{
					isDurationTrial = true;
					daysLeft = duration - daysUsed;

					if (daysUsed >= duration)
					{
						msg = string.Format(ExpiryMessageProvider.GetMessage(), duration, product, daysUsed);
						MessageLogger.Log(this, string.Concat(ResourceStrings.GetString(64058), msg));
						errorText = msg;
						errMsg = errorText;
						SetStatus((int)ELicenseStatus.EKeyExpired);
						return false;
					}
				}

				if (engine != null && expiryDate != DateTime.MinValue)
				{
					int remaining = CalculateDaysLeft(now);

					if (duration > 0)
					{
						if (remaining < daysLeft)
						{
							daysLeft = remaining;
							isDurationTrial = false;
						}
					}
					else
					{
						daysLeft = remaining;
					}
				}

				if (isDurationTrial)
				{
					MessageLogger.Log(this, string.Concat(ResourceStrings.GetString(62950), msg));
					errMsg = msg;
				}
				else
				{
					if (engine != null)
					{
						DateTime keyExpiry = EngineExpiryReader.Get(engine);

						if (keyExpiry != DateTime.MinValue)
						{
							string displayDtExpiration = keyExpiry.ToString(ResourceStrings.GetString(62875));

							if (daysLeft <= 0)
							{
								msg = string.Format(ExpiredMessageProvider.GetMessage(), DateFormatter.Format(ref expiryDate));
								SetStatus((int)ELicenseStatus.EKeyExpired);
							}
							else
							{
								msg = string.Format(TrialTimerFormat.GetMessage(), product, displayDtExpiration);
							}

							ErrorLogger2.Log(this, msg);
						}
					}
					else
					{
						msg = string.Format(TrialMessageProvider.GetMessage(), product);
						MessageLogger.Log(this, msg);
					}

					errMsg = msg;
				}
			}

			ErrorLogger2.Log(this, ResourceStrings.GetString(62717));
			return true;
		}

		/// <summary>
		/// Same format and culture as the exact-format parse in TryParseDateTime, so stored dates
		/// are read back without the positional fallback.
		/// </summary>
		private string FormatDateTime(DateTime date)
		{
			return date.ToString(DATE_TIME_FMT, CultureProvider2.GetCulture());
		}

		private bool CheckActivationState()
		{
			return ActivationStateChecker.Check(this);
		}

		/// <summary>
		/// True when the machine name contains any of eight resource strings;
		/// String.IndexOf(string) compares in a case-sensitive, culture-sensitive way.
		/// </summary>
		private bool IsKnownMachineName()
		{
			string machineName = MachineNameProvider.GetName();
			int[] nameIds = new[] { 52957, 52942, 56978, 56967, 49819, 62340, 50941, 62431 };

			foreach (int nameId in nameIds)
			{
				if (machineName.IndexOf(ResourceStrings.GetString(nameId)) != -1)
				{
					return true;
				}
			}

			return false;
		}

		
		/// <summary>
		/// Try to open the log file and move to its end.
		/// </summary>
		internal bool OpenLogFile(string lf)
		{
			bool retVal = false;

			try
			{
				// FileShare.Read lets other readers open the log while it is held, and seeking to
				// the end makes each write append.
				fsLogFile = new FileStream(lf, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);

				if (fsLogFile != null)
				{
					retVal = true;

					fsLogFile.Seek(0, SeekOrigin.End);
					
					MessageLogger.Log(this, ResourceStrings.GetString(56933));
				}

			}
			catch (Exception e)
			{
				// Failures go to ErrorLogger, since the log file itself is what could not be
				// opened.
				ErrorLogger.Write(ExceptionFormatter.Format(e));
			}

			return retVal;
		}

		
		internal void LogError(string str)
		{
			// HasFlag also matches an empty mask, so a logLevel of 0 lets every level through.
			if (HasFlag(logLevel, 4))
			{
				WriteLogEntry(str);
			}
		}

		internal void LogWarning(string str)
		{
			if (HasFlag(logLevel, 2))
			{
				WriteLogEntry(str);
			}
		}

		internal void LogDebug(string str)
		{
			if (HasFlag(logLevel, 1))
			{
				WriteLogEntry(str);
			}
		}


		///////////////////////////////////////////////////////////////////////
		// write the text to the log file
		internal void WriteLogEntry(string text)
		{
			string output;
			byte[] data;

			// do we output to the log file?
			if (String.IsNullOrEmpty(logFile))
				return;

			// is the logfile open?	
			if (fsLogFile == null)
			{
				// When the configured file cannot be opened, a second name in the same folder,
				// built from the file name, a timestamp and the extension, is tried; on success
				// logFile switches to it so later entries go there too.
				string p = logFile;

				if (!OpenLogFile(p))
				{
					string dir = Path.GetDirectoryName(p);
					string fileExt = Path.GetExtension(p);
					string filename = Path.GetFileNameWithoutExtension(p);

					// try a log file name with the date in it
					DateTime now = DateTime.Now;
					string np = string.Format(ResourceStrings.GetString(56890), filename, now.ToString(FILENAME_DATE_FMT, CultureProvider2.GetCulture()), fileExt);

					string ap = Path.Combine(dir, np);

					if (OpenLogFile(ap))
					{
						logFile = ap;
					}
				}
			}

			if (fsLogFile != null)
			{
				DateTime dcurrentDate = DateTime.Now;

				// Each entry is a timestamp, a separator resource, the text and a terminator
				// resource, encoded with EncodingProvider's encoding.
				output = DateTimeFormatter.Format(ref dcurrentDate);
				output += ResourceStrings.GetString(55794);
				output += text;
				output += ResourceStrings.GetString(55793);

				// convert it to bytes
				data = EncodingProvider.GetEncoding().GetBytes(output);

				// append to the end of the file
				fsLogFile.Write(data, 0, data.Length);
				StreamCloser.Close(fsLogFile);
			}
			
		}

		/// <summary>
		/// This is a hook to parse the log file name.
		/// </summary>
		private string ParseLogFileName(string lf)
		{
			return lf;
		}


		///////////////////////////////////////////////////////////////////////
		// Parse the feature bits
		private int[] ParseFeatures(string str)
		{
			// Splits on ',' or ';' into set:bits pairs and ORs each bits value into its set, so
			// repeated sets accumulate; a pair with a missing part, a non-number or a set index
			// outside 0 to 3 throws inside the try and is skipped.
			int[] features = new int[MAX_FEATURE_SETS];
			char[] delimeters = new [] { ',', ';'};
			char[] delimeters2 = new[] {':'};
			string[] strings;
			string[] strings2;
			string str2;
			int th = 0, idx, bit;

			strings = str.Split(delimeters, StringSplitOptions.RemoveEmptyEntries);
			while (th < strings.Length)
			{
				str2 = strings[th];
				try
				{
					strings2 = str2.Split(delimeters2, StringSplitOptions.RemoveEmptyEntries);
					idx = int.Parse(strings2[0]);
					bit = int.Parse(strings2[1]);
					features[idx] |= bit;
				}
				catch { }

				th += 1;
			}

			return features;
		}


		///////////////////////////////////////////////////////////////////////
		// Encode a value before storing it
		private string EncodeValue(string secretKey)
		{
			string key;
			int ic, index;
			StringBuilder sb;

			// Empty input gives an empty result, and DecodeValue maps empty back to empty.
			if (String.IsNullOrEmpty(secretKey))
			{
				return string.Empty;
			}

			int n = secretKey.Length;
			sb = CharBufferFactory.Create(2 * n + 1);

			// the first char is kept as it is
			index = 0;
			CharArraySetter.Set(sb, index, secretKey[index]);
			index++;

			// each following char is shifted by the checksum of the chars before it
			for (ic = 1; ic < n; ic++)
			{
				// Only the first two characters feed the checksum, so from the third character on
				// every character gets the same shift. Example: "12,5" encodes as "13/8": '2' plus
				// checksum 1 is '3', ',' plus 3 is '/', and '5' plus 3 is '8'.
				int checksum = ComputeChecksum(secretKey.Substring(0, ic));
				int c = checksum + secretKey[ic];
				CharArraySetter.Set(sb, index, (char)c);
				index++;
			}

			key = StringConverter.Convert(sb);

			// The round trip is checked before returning, and a value that does not decode back to
			// the input throws instead of being stored.
			if (string.Compare(DecodeValue(key), secretKey, false) != 0)
			{
				throw new Exception(ResourceStrings.GetString(56216));
			}

			return key;
		}
		
		///////////////////////////////////////////////////////////////////////
		// Decode a stored value
		private string DecodeValue(string licenseKey)
		{
			string decodedKey;
			int ic, index;
			StringBuilder sb;

			if(String.IsNullOrEmpty(licenseKey))
			{
				return String.Empty;
			}

			int n = licenseKey.Length;
			sb = CharBufferFactory.Create(n + 1);

			// the first char is kept as it is
			index = 0;
			CharArraySetter.Set(sb, index, licenseKey[index]);
			index++;

			// each following char is shifted back by the checksum of the decoded chars before it
			for (ic = 1; ic < n; ic++)
			{
				// Each checksum is taken from characters already decoded, which makes this the
				// inverse of EncodeValue: "13/8" decodes back to "12,5".
				int c = licenseKey[ic];
				decodedKey = StringConverter.Convert(sb);
				int checksum = ComputeChecksum(decodedKey.Substring(0, ic));
				CharArraySetter.Set(sb, index, (char)(c - checksum));
				index++;
			}

			return StringConverter.Convert(sb);
		}
		
		/// <summary>
		/// Checksum the passed key.
		/// </summary>
		private int ComputeChecksum(string str)
		{
			int i;
			int result;
			result = 0;
			
			// Digits count by their numeric value and other characters by their code: "A7" gives
			// 65 + 7 = 72, and "A7x" gives the same because only two characters are read.
			const int checksumNumDigits = 2; // # of characters in a key used as checksum
			
			int len = str.Length;
			if(len > checksumNumDigits)
			{
				len = checksumNumDigits;
			}
						
			for(i = 0; i < len; i++)
			{
				char c = str[i];
				if(char.IsDigit(c))
				{
					result += int.Parse(c.ToString());
				}
				else
				{
					result += c;
				}
			}

			return result;
		}
		
		
		/// <summary>
		/// Verify the status bits.
		/// </summary>
		private Boolean HasStatus(int stat, ELicenseStatus tst)
		{
			int msg = (int)tst;
			return HasFlag(stat, msg);
		}

		private Boolean HasFlag(int stat, int tst)
		{
			// True when the bits of either value all lie inside the other: HasFlag(6, 2) and
			// HasFlag(2, 6) are both true, HasFlag(5, 2) is false, and a stat of 0 matches any
			// flag because 0 & tst equals stat.
			if ((stat & tst) == stat || (stat & tst) == tst)
				return true;
			return false;
		}

		#endregion

	}
}
