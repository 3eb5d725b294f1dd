/*
 * Validates and creates product license keys and tracks trial periods for evaluation keys. A
 * caller first sets the product with DefineProduct. ValidateLicense or ValidateLicenseEx then
 * picks a key engine, decodes the key, and CheckLicenseData compares the key's product, version,
 * expiry and computer data with the defined values, storing the outcome as bits in status through
 * UpdateStatus. For evaluation keys, ProcessRegistryEvaluation or ProcessFileEvaluation keeps the
 * install date, the list of trial keys and the last-run date in encoded form, then turns them into
 * daysLeft plus expiry or date-tampering bits. IsValid, IsFeatureEnabled and the properties read
 * that state afterwards, and the CreateLicenseKey overloads all funnel into CreateLicenseKeyEx4,
 * which builds keys with the same engines.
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
    /// Holds one product definition and the results of the latest validation or key creation in
    /// instance fields, so each call overwrites what the previous one left. The log stream and the
    /// evaluation lock are static and shared by every instance in the process.
    /// </summary>
    [Serializable]
    public class LicenceManager
    {
        private const int MACHINE_CHECKSUM_LENGTH = 8;
        /// <summary>
        /// Length of every feature array this class allocates; IsFeatureEnabled and SetFeature
        /// reject set indexes at or above it.
        /// </summary>
        private const int MAX_FEATURE_SETS = 4;
        private static readonly string REG_KEY_INSTALLED_DATE;
        private static readonly string REG_KEY_INSTALLED_DATE1;
        private static readonly string REG_KEY_LAST_DATE_RAN;
        private static readonly string REG_KEY_INPROC_SERVER32;
        private static readonly string LATEST_ENGINE_VERSION;
        /// <summary>
        /// Limit on the length of the stored trial-key list. A stored list at or above this length
        /// is not parsed by the Find methods, and a list longer than it is replaced by a bare
        /// install date when a new key is recorded.
        /// </summary>
        private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;
        private static readonly string DATE_FMT;
        private static readonly string DATE_TIME_FMT;
        private static readonly string FILENAME_DATE_FMT;
        /// <summary>
        /// Static lock taken by both evaluation paths, so install-date reads and writes from all
        /// instances in the process run one at a time.
        /// </summary>
        private static object lockProcessDemo;
        /// <summary>
        /// Bit field of validation results, changed only through UpdateStatus by the validation
        /// code. Bits set here are 2, 4 (read by IsEvaluation), 8, 16, 32, 64, 128, 256 and 512,
        /// and IsValid also tests 1024.
        /// </summary>
        private int status;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        /// <summary>
        /// Feature sets decoded from the last validated key; ValidateLicenseEx replaces this array
        /// at the start of every call.
        /// </summary>
        private int[] features;
        /// <summary>
        /// Feature sets passed to the last CreateLicenseKeyEx4 call, read back through
        /// GetFeaturesToEnable.
        /// </summary>
        private int[] featuresToEnable;
        private string encryptionKey;
        private string productName;
        /// <summary>
        /// Appended to the storage path of evaluation data and exposed as GUID; when it is empty,
        /// both evaluation paths skip all writes.
        /// </summary>
        private string persistenceKey;
        private string logFile;
        private string machineIDCheckSum;
        private ELicenseType licenseType;
        /// <summary>
        /// False by default, so generic key types are refused both when validating and when
        /// creating keys until a caller enables them.
        /// </summary>
        private bool allowGenericKeys;
        /// <summary>
        /// Static, so one open log stream is shared by every instance no matter which instance's
        /// logFile opened it.
        /// </summary>
        private static FileStream fsLogFile;
        /// <summary>
        /// Holds license types whose character value marks a key's first character; IsV6LicenseKey
        /// matches against these entries.
        /// </summary>
        private static ELicenseType[] v6Prefixes;

        /// <summary>
        /// Stays -1 until an evaluation path or a caller sets it; after evaluation it holds the
        /// smaller of the trial days and the days to the expiry date.
        /// </summary>
        private int daysLeft = -1;
        /// <summary>
        /// Trial length in days read from the key; -1 or 0 means the key has no duration limit.
        /// </summary>
        private int duration = -1;
        private DateTime expiryDate = DateTime.MinValue;
        private DateTime installationDate = DateTime.MinValue;
        private int numLicenses = 1;
        /// <summary>
        /// Number of days the last-run date may lie ahead of the current time before an evaluation
        /// key is flagged as date tampering.
        /// </summary>
        private int dateTamperingGracePeriod = 1;
        private string engineVersion = LATEST_ENGINE_VERSION;
        /// <summary>
        /// Bit mask for LogInfo (1), LogWarning (2) and LogError (4); the default 7 enables all
        /// three.
        /// </summary>
        private int logLevel = 7;
        private bool backwardCompatible = true;
        /// <summary>
        /// When true, evaluation data lives under the current-user registry hive only; when false
        /// it lives under the local-machine hive and is mirrored to the current-user hive.
        /// </summary>
        private bool evaluationPerUser = true;
        private string privateKey = string.Empty;
        private string publicKey = string.Empty;
        /// <summary>
        /// DateTime.MinValue means no simulation; any other value replaces the clock in DateTimeNow
        /// for every evaluation date calculation.
        /// </summary>
        private DateTime simulatedDateTime = DateTime.MinValue;
        /// <summary>
        /// Controls whether GetDaysLeft counts a partial remaining day as a whole day.
        /// </summary>
        private bool expiryDateRoundHoursUp = true;

        /// <summary>
        /// Leaves features null and every other field at its initializer; validation, SetFeature or
        /// the LicenseManager method allocate the feature array later.
        /// </summary>
        public LicenceManager()
        {
        }

        /// <summary>
        /// Ordinary method, not a constructor: calling it resets the product data, keys and
        /// settings to empty values and sets status to 8, which IsValid treats as invalid.
        /// </summary>
        public void LicenseManager()
        {
            status = 8;
            daysLeft = -1;
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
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

        /// <summary>
        /// True while the evaluation bit 4 is set, which CheckLicenseData sets for keys that carry
        /// an expiry date or a duration.
        /// </summary>
        public bool IsEvaluation
        {
            get { return HasFlag(status, 4); }
        }

        public int Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// Returns the stored array itself, so the caller's changes show up in IsFeatureEnabled and
        /// GetFeatures.
        /// </summary>
        public int[] Features
        {
            get { return features; }
            set { features = value; }
        }

        public int ProductID
        {
            get { return productID; }
        }

        public int MajorVersion
        {
            get { return majorVersion; }
        }

        public int MinorVersion
        {
            get { return minorVersion; }
        }

        public int DaysLeft
        {
            get { return daysLeft; }
            set { daysLeft = value; }
        }

        public DateTime ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        public DateTime InstallationDate
        {
            get { return installationDate; }
            set { installationDate = value; }
        }

        public string LogFile
        {
            get { return logFile; }
            set { logFile = value; }
        }

        public string Version
        {
            get { return engineVersion; }
            set { engineVersion = value; }
        }

        public ELicenseType LicenseType
        {
            get { return licenseType; }
            set { licenseType = value; }
        }

        public int NumberOfLicenses
        {
            get { return numLicenses; }
            set { numLicenses = value; }
        }

        /// <summary>
        /// Returns the persistence key given to DefineProduct, which also names the storage
        /// location of evaluation data.
        /// </summary>
        public string GUID
        {
            get { return persistenceKey; }
        }

        public string EncryptionKey
        {
            get { return encryptionKey; }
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

        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        public int DateTamperingGracePeriod
        {
            get { return dateTamperingGracePeriod; }
            set { dateTamperingGracePeriod = value; }
        }

        public DateTime SimulatedDateTime
        {
            get { return simulatedDateTime; }
            set { simulatedDateTime = value; }
        }

        /// <summary>
        /// Returns simulatedDateTime whenever it differs from DateTime.MinValue, so trial and
        /// expiry checks can run against a chosen moment; otherwise it reads Clock.GetNow on each
        /// call.
        /// </summary>
        public DateTime DateTimeNow
        {
            get
            {
                if (SelfHolder081.AreEqual(simulatedDateTime, DateTime.MinValue))
                {
                    return Clock.GetNow();
                }
                return simulatedDateTime;
            }
        }

        public bool ExpiryDateRoundHoursUp
        {
            get { return expiryDateRoundHoursUp; }
            set { expiryDateRoundHoursUp = value; }
        }

        /// <summary>
        /// Stores the product identity used by every later validation and key creation, and resets
        /// status to 8 so nothing counts as valid until a key is checked; always returns true.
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
        /// Reads the key's type first because a PermanentComputerName key needs this machine's name
        /// as its computer ID; every other key type is validated with an empty computer ID and with
        /// writes and validation enabled.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out string errMsg)
        {
            bool isGenericKey = false;
            ELicenseType keyType = ELicenseType.PermanentActivation;
            errMsg = string.Empty;
            LicenseParser.GetLicenseType(licenseKey, ref keyType, ref isGenericKey);
            string computerID = string.Empty;
            if (keyType == ELicenseType.PermanentComputerName)
            {
                computerID = SelfHolder516.GetMachineName();
            }
            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }

        /// <summary>
        /// Same as the full overload with evaluation writes and evaluation checks both enabled.
        /// </summary>
        public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
        {
            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }

        /// <summary>
        /// Chooses the engine and hands off to ValidateWithEngine. The V5 engine is used only when
        /// engineVersion matches the resolved table string and the key does not start with a V6
        /// prefix; otherwise the latest engine is used and, on success, engineVersion is set to
        /// LATEST_ENGINE_VERSION. Returns false when the factory gives no engine.
        /// </summary>
        public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
        {
            bool valid = false;
            errMsg = string.Empty;
            // Cleared before validation, so a failed check never leaves features from an earlier
            // key.
            features = new int[MAX_FEATURE_SETS];
            if (SelfHolder223.AreEqual(engineVersion, StringTable.Resolve(121068)) && !IsV6LicenseKey(licenseKey))
            {
                LicenseEngineV5 engineV5 = LicenseEngineFactory.CreateEngineV5();
                if (engineV5 != null)
                {
                    LicenseEngineSetup.ApplySettings(engineV5, this);
                    valid = ValidateWithEngine(engineV5, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                }
                return valid;
            }
            LicenseEngine engine = LicenseEngineFactory.CreateEngine();
            if (engine != null)
            {
                // Copies this instance's settings into the engine before decoding, so the engine
                // works with the current product setup.
                LicenseEngineSetup.ApplySettings(engine, this);
                valid = ValidateWithEngine(engine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                if (valid)
                {
                    engineVersion = LATEST_ENGINE_VERSION;
                }
            }
            return valid;
        }

        /// <summary>
        /// Returns true when the first character of the key equals the character value of any entry
        /// in v6Prefixes; null or empty keys return false.
        /// </summary>
        public static bool IsV6LicenseKey(string licenseKey)
        {
            if (!StringHelper.IsNullOrEmpty(licenseKey))
            {
                char firstChar = CharAccessor.GetChar(licenseKey, 0);
                foreach (ELicenseType prefix in v6Prefixes)
                {
                    if (firstChar == (char)prefix)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Core validation routine. It logs the trimmed inputs, sets status to 8, refuses generic
        /// keys unless they are allowed, decodes the key with encryptionKey and lets
        /// CheckLicenseData fill in the status bits. It then turns the first matching status test
        /// into errMsg and a result, runs the evaluation path for evaluation keys, and finally lets
        /// the needs-activation state override the result.
        /// </summary>
        private bool ValidateWithEngine(LicenseEngineBase engine, string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
        {
            string message;
            bool result = true;
            errMsg = string.Empty;
            licenseKey = SelfHolder340.Trim(licenseKey);
            computerID = SelfHolder340.Trim(computerID);
            string logMessage = MessageFormatter2.Format(StringTable.Resolve(121703), licenseKey, computerID);
            LogInfo(logMessage);
            // Status is cleared and then set to 8 without logging, so the key reads as invalid
            // until CheckLicenseData replaces bit 8 with a positive state.
            status = 0;
            UpdateStatus(8, false);
            if (StringHelper.IsNullOrEmpty(licenseKey))
            {
                return false;
            }
            // Reset here so a stale trial count from an earlier key is not reported if this one
            // fails.
            daysLeft = -1;
            if (engine != null)
            {
                logMessage = MessageFormatter.Format(StringTable.Resolve(126801), licenseKey);
                LogInfo(logMessage);
                bool isGenericKey = false;
                // Writes straight into the licenseType field, so a rejected key still leaves its
                // parsed type visible through LicenseType.
                LicenseParser.GetLicenseType(licenseKey, ref licenseType, ref isGenericKey);
                if (!allowGenericKeys)
                {
                    if (licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.PermanentGeneric)
                    {
                        message = MessageFormatter2.Format(LicenseMessages.GenericKeysNotAllowed(), licenseKey, licenseType.ToString());
                        LogError(message);
                        errMsg = message;
                        status = 8;
                        return false;
                    }
                }
                LicenseEngineSetup.SetComputerID(engine, computerID);
                // If decoding fails the method returns at once with status 8 and an invalid-key
                // message, and CheckLicenseData is never reached.
                bool decoded = LicenseEngineSetup.DecodeKey(engine, licenseKey, encryptionKey);
                LogInfo(StringTable.Resolve(126888));
                if (decoded)
                {
                    result = CheckLicenseData(engine, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipValidation);
                }
                else
                {
                    LogError(StringTable.Resolve(126688));
                    message = MessageFormatter.Format(LicenseMessages.InvalidKey(), licenseKey);
                    LogError(message);
                    errMsg = message;
                    status = 8;
                    return false;
                }
            }

            // The status tests run in a fixed order (product, version, invalid key, computer,
            // evaluation, permanent), and only the first one that matches sets errMsg and result.
            if (HasStatus(status, ELicenseStatus.EKeyProductInvalid))
            {
                message = MessageFormatter.Format(LicenseMessages.InvalidProduct(), licenseKey);
                LogError(StringJoiner.Concat(StringTable.Resolve(125138), message));
                errMsg = message;
                result = false;
            }
            else if (HasStatus(status, ELicenseStatus.EKeyVersionInvalid))
            {
                message = MessageFormatter.Format(LicenseMessages.InvalidVersion(), licenseKey);
                LogError(StringJoiner.Concat(StringTable.Resolve(123235), message));
                errMsg = message;
                result = false;
            }
            else if (HasFlag(status, 8))
            {
                message = MessageFormatter.Format(LicenseMessages.InvalidKey(), licenseKey);
                LogError(StringJoiner.Concat(StringTable.Resolve(123217), message));
                errMsg = message;
                result = false;
            }
            else if (HasStatus(status, ELicenseStatus.EKeyMachineInvalid))
            {
                message = MessageFormatter.Format(LicenseMessages.InvalidComputer(), licenseKey);
                LogError(StringJoiner.Concat(StringTable.Resolve(123207), message));
                errMsg = message;
                result = false;
            }
            else if (HasStatus(status, ELicenseStatus.EKeyDemo))
            {
                // In this route result keeps the value from CheckLicenseData, so an expired key
                // still returns true here and only IsValid reports the failure through bit 64.
                if (skipValidation)
                {
                    if (GetDaysLeft(DateTimeNow) <= 0)
                    {
                        errMsg = MessageFormatter.Format(LicenseMessages.KeyExpired(), DateText.ToDisplayString(ref expiryDate));
                        UpdateStatus(64);
                    }
                }
                else if (!InstanceHolder410.UseFileStorage())
                {
                    result = ProcessRegistryEvaluation(engine, licenseKey, skipWrites, out errMsg);
                }
                else
                {
                    result = ProcessFileEvaluation(engine, licenseKey, skipWrites, out errMsg);
                }
            }
            else if (HasStatus(status, ELicenseStatus.EKeyPermanent))
            {
                LogInfo(StringTable.Resolve(123317));
                message = string.Empty;
                errMsg = message;
                result = true;
            }
            else
            {
                // Fallback when no known state matched; status is reset to exactly 8 so IsValid
                // fails.
                message = MessageFormatter.Format(LicenseMessages.InvalidKey(), licenseKey);
                LogError(StringJoiner.Concat(StringTable.Resolve(123386), message));
                errMsg = message;
                status = 8;
                result = false;
            }

            // Checked after the branches above, so a key that needs activation returns true with a
            // needs-activation message even when an earlier branch set result to false.
            if (HasStatus(status, ELicenseStatus.EKeyNeedsActivation))
            {
                message = MessageFormatter.Format(LicenseMessages.NeedsActivation(), licenseKey);
                LogInfo(StringJoiner.Concat(StringTable.Resolve(123357), message));
                errMsg = message;
                result = true;
            }
            LogInfo(StringTable.Resolve(122912));
            return result;
        }

        /// <summary>
        /// Creates a single-license key without a computer ID. It is a PermanentGeneric key only
        /// when no expiry date (DateTime.MinValue) and no duration (-1) are given; any other
        /// combination makes an EvaluationGeneric key.
        /// </summary>
        public string CreateLicenseKey(DateTime dtExpiryDate, int nExpiryDuration)
        {
            ELicenseType type = ELicenseType.EvaluationGeneric;
            if (SelfHolder081.AreEqual(dtExpiryDate, DateTime.MinValue) && nExpiryDuration == -1)
            {
                type = ELicenseType.PermanentGeneric;
            }
            return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, type, null);
        }

        /// <summary>
        /// Creates a single-license key of the given type with no expiry date or duration, bound to
        /// computerID.
        /// </summary>
        public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx2(DateTime.MinValue, -1, 1, eLicenseType, computerID);
        }

        public string CreateLicenseKeyEx2(DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
        }

        /// <summary>
        /// Puts the single features value into set 0 and leaves sets 1 to 3 at zero.
        /// </summary>
        public string CreateLicenseKeyEx3(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
        {
            int[] featureSets = new int[MAX_FEATURE_SETS];
            featureSets[0] = features;
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featureSets);
        }

        /// <summary>
        /// Builds a key with the engine that engineVersion selects and returns the first key the
        /// engine yields. Status is set to 2 when a key was produced, and to 8 when none was or
        /// when a generic type is refused; the refusal and the empty result both return
        /// string.Empty.
        /// </summary>
        public string CreateLicenseKeyEx4(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
        {
            string licenseKey = string.Empty;
            // Formats a random number with the resolved pattern and keeps only its first character
            // as the seed passed to the engine.
            int randomValue = RandomSource.Next(RandomSource.Create());
            string seed = MessageFormatter.Format(StringTable.Resolve(129036), randomValue);
            seed = SelfHolder144.Substring(seed, 0, 1);
            if (!allowGenericKeys)
            {
                if (eLicenseType == ELicenseType.EvaluationGeneric || eLicenseType == ELicenseType.PermanentGeneric)
                {
                    status = 8;
                    return string.Empty;
                }
            }
            ArrayList keys;
            // Unlike validation, there is no V6 prefix test here; only engineVersion decides
            // between the V5 engine and the latest engine.
            if (SelfHolder223.AreEqual(engineVersion, StringTable.Resolve(129177)))
            {
                LicenseEngineV5 engineV5 = LicenseEngineFactory.CreateEngineV5();
                LicenseEngineSetup.ApplySettings(engineV5, this);
                LicenseEngineSetup.CreateKey(engineV5, seed, 0u, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
                // Kept so that GetFeaturesToEnable can report what the last created key was given.
                featuresToEnable = features;
                keys = LicenseEngineSetup.GetKeys(engineV5, 1);
            }
            else
            {
                LicenseEngine engine = LicenseEngineFactory.CreateEngine();
                LicenseEngineSetup.ApplySettings(engine, this);
                LicenseEngineSetup.CreateKey(engine, seed, 0u, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
                featuresToEnable = features;
                keys = LicenseEngineSetup.GetKeys(engine, 1);
            }
            if (StringListCounter.Count(keys) > 0)
            {
                licenseKey = (string)ListItemReader.GetItem(keys, 0);
                status = 2;
            }
            else
            {
                status = 8;
            }
            return licenseKey;
        }

        /// <summary>
        /// Accepts feature sets as text of the form set:value; see ParseFeatures for the accepted
        /// syntax.
        /// </summary>
        public string CreateLicenseKeyEx5(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
        {
            int[] featureSets = ParseFeatures(features);
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featureSets);
        }

        /// <summary>
        /// Checks whether every bit of feature is set in the chosen set. Set indexes at or above
        /// MAX_FEATURE_SETS and a null feature array return false. A feature above 1 must be even
        /// and at most 256, so 3 and 512 are refused, while 6 passes and needs both bits 2 and 4
        /// set.
        /// </summary>
        public bool IsFeatureEnabled(int featureSet, int feature)
        {
            if (featureSet >= MAX_FEATURE_SETS || features == null)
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
        /// A status matching any failure bit under HasFlag (8, 16, 32, 256, 1024 or 128) is
        /// invalid. Among the rest, evaluation keys stay valid until bit 64 is set, and everything
        /// else is valid. Example: status 4 is valid, 68 (4 plus 64) is not, and 2 is valid.
        /// </summary>
        public bool IsValid()
        {
            if (HasFlag(status, 8) || HasFlag(status, 16) || HasFlag(status, 32) || HasFlag(status, 256) || HasFlag(status, 1024) || HasFlag(status, 128))
            {
                return false;
            }
            if (HasFlag(status, 4))
            {
                return !HasFlag(status, 64);
            }
            return true;
        }

        /// <summary>
        /// Out-of-range set indexes throw inside the try and are caught, so they read as 0 instead
        /// of raising an exception.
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

        /// <summary>
        /// Returns a feature set from the last created key, with the same 0 result for a missing
        /// array or a bad index as GetFeatures.
        /// </summary>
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
        /// Allocates the feature array on first use; set indexes at or above MAX_FEATURE_SETS are
        /// ignored.
        /// </summary>
        public void SetFeature(long featureSet, int featureVal)
        {
            if (featureSet >= MAX_FEATURE_SETS)
            {
                return;
            }
            if (features == null)
            {
                features = new int[MAX_FEATURE_SETS];
            }
            features[featureSet] = featureVal;
        }

        public uint ValidateFile(string @file, string password)
        {
            return 0u;
        }

        public int GetStatus()
        {
            return status;
        }

        /// <summary>
        /// Resets only the expiry date, duration, status, days left and license count; features and
        /// licenseType keep their values. The status becomes 0, which HasFlag matches against bit
        /// 8, so IsValid reports false until the next validation.
        /// </summary>
        public void ClearValidationResults()
        {
            expiryDate = DateTime.MinValue;
            duration = -1;
            status = 0;
            daysLeft = -1;
            numLicenses = 1;
        }

        /// <summary>
        /// Reads the decoded fields from the engine and records the outcome through UpdateStatus.
        /// It returns false through UpdateStatus for a missing key (8), a product mismatch (16) or
        /// a version mismatch (32). Otherwise it sets 4 or 2, adds 512 for activation types and 256
        /// for a computer-ID mismatch, and returns true.
        /// </summary>
        private bool CheckLicenseData(LicenseEngineBase engine, string licenseKey, int expectedProductID, int expectedMajorVersion, int expectedMinorVersion, string key, string computerID, bool skipValidation)
        {
            if (!LicenseEngineSetup.HasValidKey(engine))
            {
                return UpdateStatus(8);
            }
            int keyProductID = ProductCodeFormatter.GetProductId(engine);
            int keyMajorVersion = DomainReader2.GetMajorVersion(engine);
            int keyMinorVersion = ComputerNameReader.GetMinorVersion(engine);
            // Read before the product and version checks, so the license count is updated even for
            // keys that are then refused.
            numLicenses = LicenseEngineSetup.GetNumberOfLicenses(engine);
            if (keyProductID != expectedProductID)
            {
                return UpdateStatus(16);
            }
            if (keyMajorVersion != expectedMajorVersion || keyMinorVersion != expectedMinorVersion)
            {
                return UpdateStatus(32);
            }
            // A key counts as expiring when it has an expiry date other than DateTime.MinValue or
            // a positive duration; either one sets evaluation bit 4 instead of 2.
            bool expires = false;
            expiryDate = ExpiryDateProvider.GetExpiryDate(engine);
            if (DateComparer.AreNotEqual(expiryDate, DateTime.MinValue))
            {
                expires = true;
            }
            duration = LicenseCountReader.GetDuration(engine);
            if (duration > 0)
            {
                expires = true;
            }
            licenseType = ComputerNameReader2.GetLicenseType(engine);
            if (expires)
            {
                // UpdateStatus(4) clears the 8 set at the start of validation, while
                // UpdateStatus(2) replaces the whole status with 2.
                UpdateStatus(4);
            }
            else
            {
                UpdateStatus(2);
            }
            // Every activation-based license type, whether local, cloud or floating and whether
            // permanent, trial or subscription, gets bit 512, which ValidateWithEngine reports as
            // needing activation.
            if (licenseType == ELicenseType.PermanentActivation
                || licenseType == ELicenseType.TrialActivation
                || licenseType == ELicenseType.SubscriptionActivation
                || licenseType == ELicenseType.PermanentCloudActivation
                || licenseType == ELicenseType.TrialCloudActivation
                || licenseType == ELicenseType.SubscriptionCloudActivation
                || licenseType == ELicenseType.PermanentFloatingActivation
                || licenseType == ELicenseType.TrialFloatingActivation
                || licenseType == ELicenseType.SubscriptionFloatingActivation)
            {
                UpdateStatus(512);
            }
            // Only computer-bound key types compare the key's computer ID with the given one,
            // using the invariant culture with the case flag set to true; a mismatch adds 256
            // without changing the return value.
            if (licenseType == ELicenseType.PermanentComputerName || licenseType == ELicenseType.PermanentComputerKey)
            {
                if (TextComparer.Compare(HostIdentifierProvider.GetComputerID(engine), computerID, true, CultureProvider.GetInvariantCulture()) != 0)
                {
                    UpdateStatus(256);
                }
            }
            return true;
        }

        /// <summary>
        /// Logs by default; ValidateWithEngine passes false only for its initial reset to 8.
        /// </summary>
        private bool UpdateStatus(int newStatus)
        {
            return UpdateStatus(newStatus, true);
        }

        /// <summary>
        /// Applies one status bit with its side rules. 2 and the default case replace the whole
        /// status, and only 2 and 4 return true. 4 clears 8, 16 and 32. 8 clears 2, 4 and 64. 16
        /// and 32 clear 8, 2 and 4. 64, 256 and 512 clear 8. Example: status 8 followed by 4 then
        /// 512 gives 516.
        /// </summary>
        private bool UpdateStatus(int newStatus, bool log)
        {
            bool result = false;
            switch (newStatus)
            {
                case 2:
                    status = newStatus;
                    result = true;
                    break;
                case 4:
                    status &= ~16;
                    status &= ~32;
                    status &= ~8;
                    status |= newStatus;
                    result = true;
                    if (log)
                    {
                        LogInfo(StringTable.Resolve(129759));
                    }
                    break;
                case 8:
                    status &= ~2;
                    status &= ~4;
                    status &= ~64;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringTable.Resolve(129720));
                    }
                    break;
                case 16:
                case 32:
                    status &= ~8;
                    status &= ~2;
                    status &= ~4;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringTable.Resolve(129570));
                    }
                    break;
                case 64:
                    status &= ~8;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringTable.Resolve(129692));
                    }
                    break;
                case 256:
                    status &= ~8;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringTable.Resolve(130047));
                    }
                    break;
                case 512:
                    status &= ~8;
                    status |= newStatus;
                    if (log)
                    {
                        LogInfo(StringTable.Resolve(127126));
                    }
                    break;
                default:
                    status = newStatus;
                    if (log)
                    {
                        LogInfo(StringTable.Resolve(127176));
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Empty or null text yields true with DateTime.MinValue, which the evaluation paths treat
        /// as a missing date. Text that fails exact parsing with DATE_TIME_FMT is logged and then
        /// handed to TryParseDateParts.
        /// </summary>
        private bool TryParseDateTime(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            if (!StringHelper.IsNullOrEmpty(text))
            {
                try
                {
                    date = DateParser.ParseExact(text, DATE_TIME_FMT, CultureProvider.GetInvariantCulture());
                }
                catch
                {
                    LogError(MessageFormatter.Format(StringTable.Resolve(127873), text));
                    return TryParseDateParts(text, out date);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads fixed positions: a two-digit day at 0, a two-digit month at 3 and a four-digit
        /// year at 6, each range-checked. Time parts are read only when the text is longer than 10
        /// characters: hour at 11, minute at 14 and second at 17.
        /// </summary>
        private bool TryParseDateParts(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            int day = IntParser.Parse(SelfHolder144.Substring(text, 0, 2));
            if (day < 1 || day > 31)
            {
                return false;
            }
            int month = IntParser.Parse(SelfHolder144.Substring(text, 3, 2));
            if (month < 1 || month > 12)
            {
                return false;
            }
            int year = IntParser.Parse(SelfHolder144.Substring(text, 6, 4));
            if (year < 1900 || year > 2100)
            {
                return false;
            }
            // Any failure while reading the time (a bad number or values the DateTime constructor
            // rejects, such as hour 24) is logged, and the method falls back to the date alone at
            // midnight.
            if (SelfHolder385.GetLength(text) > 10)
            {
                try
                {
                    int hour = IntParser.Parse(SelfHolder144.Substring(text, 11, 2));
                    if (hour >= 0 && hour <= 24)
                    {
                        int minute = IntParser.Parse(SelfHolder144.Substring(text, 14, 2));
                        if (minute >= 0 && minute <= 60)
                        {
                            int second = IntParser.Parse(SelfHolder144.Substring(text, 17, 2));
                            if (second >= 0 && second <= 60)
                            {
                                date = new DateTime(year, month, day, hour, minute, second);
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(MessageFormatter.Format(StringTable.Resolve(127941), ExceptionFormatter.GetMessage(ex)));
                }
            }
            date = new DateTime(year, month, day);
            return true;
        }

        /// <summary>
        /// Looks up licenseKey in the encoded trial list stored under keyPath joined with
        /// REG_KEY_INSTALLED_DATE, in the value named REG_KEY_INSTALLED_DATE1. It returns true only
        /// when a matching entry also carries a date, which goes to installedDate. storedKeys comes
        /// back decoded when the list was parsed and as read otherwise, so the caller can append to
        /// it.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool FindTrialKeyInRegistry(RegistryKey rootKey, string keyPath, string licenseKey, out string installedDate, out string storedKeys, out string errorMessage)
        {
            bool found = false;
            errorMessage = string.Empty;
            installedDate = string.Empty;
            storedKeys = string.Empty;
            string installPath = SelfHolder145.Combine(keyPath, REG_KEY_INSTALLED_DATE);
            storedKeys = RegistryReader.ReadValue(rootKey, installPath, REG_KEY_INSTALLED_DATE1);
            // Lists that are empty or at least MAX_TRIAL_KEYS_REGISTRY_SIZE characters long are
            // not decoded or searched.
            if (!StringHelper.IsNullOrEmpty(storedKeys) && SelfHolder385.GetLength(storedKeys) < MAX_TRIAL_KEYS_REGISTRY_SIZE)
            {
                WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(127706), licenseKey));
                WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(69115), storedKeys));
                storedKeys = DecodeValue(storedKeys);
                WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(68896), storedKeys));
                // The decoded list holds entries separated by ';', each made of a key and its
                // install date separated by ','. Entries without a date are skipped, and the loop
                // does not stop at a match, so with duplicate keys the last matching date wins.
                string[] entries = SelfHolder537.Split(storedKeys, new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string entry in entries)
                {
                    string[] parts = SelfHolder537.Split(entry, new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0)
                    {
                        continue;
                    }
                    string entryKey = parts[0];
                    if (SelfHolder542.Compare(entryKey, licenseKey, true) == 0)
                    {
                        if (parts.Length > 1)
                        {
                            installedDate = parts[1];
                            WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(69070), installedDate));
                            found = true;
                        }
                    }
                    else
                    {
                        WriteLogEntry(MessageFormatter2.Format(StringTable.Resolve(68647), entryKey, licenseKey));
                    }
                }
            }
            else
            {
                WriteLogEntry(StringTable.Resolve(68714));
            }
            return found;
        }

        /// <summary>
        /// Tries the trial list first. When the key is not listed, it falls back to the default
        /// value under the install-date path of rootKey. If that is empty too and evaluations are
        /// not per user, both lookups are repeated against userKey. Always returns false unless the
        /// list lookup matched, but installedDate is filled by any of the fallbacks.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool ReadRegistryInstallInfo(string licenseKey, RegistryKey rootKey, RegistryKey userKey, string keyPath, string keyName, out string installedDate, out string storedKeys, out string errorMessage)
        {
            bool found = false;
            installedDate = string.Empty;
            storedKeys = string.Empty;
            if (!FindTrialKeyInRegistry(rootKey, keyPath, licenseKey, out installedDate, out storedKeys, out errorMessage))
            {
                string installPath = SelfHolder145.Combine(keyPath, REG_KEY_INSTALLED_DATE);
                installedDate = RegistryReader.ReadValue(rootKey, installPath, "");
                if (!StringHelper.IsNullOrEmpty(installedDate))
                {
                    installedDate = DecodeValue(installedDate);
                    WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(68840), installedDate));
                    // Returns while found is still false, yet installedDate now holds the decoded
                    // date; callers rely on installedDate rather than on the return value.
                    return found;
                }
                if (!evaluationPerUser)
                {
                    if (!FindTrialKeyInRegistry(userKey, keyPath, licenseKey, out installedDate, out storedKeys, out errorMessage))
                    {
                        installedDate = RegistryReader.ReadValue(userKey, installPath, "");
                        if (!StringHelper.IsNullOrEmpty(installedDate))
                        {
                            installedDate = DecodeValue(installedDate);
                        }
                        WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(69387), installedDate));
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Encodes dateText and stores it as the default value under keyPath joined with
        /// REG_KEY_LAST_DATE_RAN, mirrored to the current-user hive when evaluations are not per
        /// user. The log entry is written even when writeEnabled is false and nothing is stored.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private void WriteRegistryLastRunDate(string keyPath, string dateText, bool writeEnabled, RegistryKey rootKey)
        {
            string lastRunPath = SelfHolder145.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
            string encoded = EncodeValue(dateText);
            if (writeEnabled)
            {
                RegistryKeyChecker.WriteValue(rootKey, lastRunPath, "", encoded);
                if (!evaluationPerUser)
                {
                    RegistryKeyChecker.WriteValue(Registry.CurrentUser, lastRunPath, "", encoded);
                }
            }
            string message = MessageFormatter.Format(StringTable.Resolve(69455), dateText);
            WriteLogEntry(message);
        }

        /// <summary>
        /// Registry-based trial tracking, run under the shared lock. It finds or records this key's
        /// install date, checks the stored last-run date against now to catch a clock moved back by
        /// more than the grace period, updates the last-run date, and derives daysLeft from the
        /// duration and the expiry date. Returns false with bit 128 for bad dates or date
        /// tampering, and false with bit 64 for an exhausted duration; otherwise true, even after
        /// an expired expiry date sets 64.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool ProcessRegistryEvaluation(LicenseEngineBase engine, string licenseKey, bool skipWrites, out string errMsg)
        {
            string logMessage = string.Empty;
            WriteLogEntry(StringTable.Resolve(69166));
            lock (lockProcessDemo)
            {
                bool firstRun = false;
                string message = string.Empty;
                int daysUsed = 0;
                DateTime now = DateTimeNow;
                string keyPath = StringTable.Resolve(67739);
                bool writeEnabled = true;
                // Both operands are plain reads, so the non-short-circuit | behaves like ||: an
                // empty persistence key or skipWrites turns off every write below.
                if (StringHelper.IsNullOrEmpty(persistenceKey) | skipWrites)
                {
                    DateTime simulated = SimulatedDateTime;
                    WriteLogEntry(SelfHolder211.Format(StringTable.Resolve(67456), SelfHolder385.GetLength(persistenceKey), skipWrites, DateText.ToDisplayString(ref simulated)));
                    writeEnabled = false;
                }
                else
                {
                    WriteLogEntry(SelfHolder0432.Format(StringTable.Resolve(67096), default(ReadOnlySpan<object>)));
                }
                keyPath = StringJoiner.Concat(keyPath, persistenceKey);
                string name = productName;
                RegistryKey rootKey = Registry.LocalMachine;
                // The hive choice made here is also the one WriteRegistryLastRunDate writes to.
                if (evaluationPerUser)
                {
                    rootKey = Registry.CurrentUser;
                }
                string installedDate = string.Empty;
                string storedKeys = string.Empty;
                // When writes are off, the stored install data is never read, so installedDate
                // stays empty and the run is treated as a first run starting now.
                if (writeEnabled)
                {
                    ReadRegistryInstallInfo(licenseKey, rootKey, Registry.CurrentUser, keyPath, licenseKey, out installedDate, out storedKeys, out errMsg);
                }
                string nowText = DateFormatter.Format(ref now, DATE_TIME_FMT, CultureProvider.GetInvariantCulture());
                string lastRunPath = SelfHolder145.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
                // The last-run value is read from rootKey and, when it is empty and evaluations
                // are not per user, from the current-user hive.
                string lastRunText = RegistryReader.ReadValue(rootKey, lastRunPath, "");
                if (StringHelper.IsNullOrEmpty(lastRunText) && !evaluationPerUser)
                {
                    lastRunText = RegistryReader.ReadValue(Registry.CurrentUser, lastRunPath, "");
                }
                // Writes a path built from the system directory and a resolved file name into the
                // default value under keyPath joined with REG_KEY_INPROC_SERVER32, mirrored to the
                // current-user hive when not per user.
                if (writeEnabled)
                {
                    string serverPath = SelfHolder145.Combine(SystemPaths.GetSystemDirectory(), StringTable.Resolve(67256));
                    string serverKeyPath = SelfHolder145.Combine(keyPath, REG_KEY_INPROC_SERVER32);
                    RegistryKeyChecker.WriteValue(rootKey, serverKeyPath, "", serverPath);
                    if (!evaluationPerUser)
                    {
                        RegistryKeyChecker.WriteValue(Registry.CurrentUser, serverKeyPath, "", serverPath);
                    }
                }
                // First run for this key: the install date becomes now, formatted with
                // DATE_TIME_FMT, and is appended to the stored list. A list longer than
                // MAX_TRIAL_KEYS_REGISTRY_SIZE is not extended; instead the bare date goes into
                // the default value (name ""), which is the value ReadRegistryInstallInfo falls
                // back to.
                if (StringHelper.IsNullOrEmpty(installedDate))
                {
                    firstRun = true;
                    installedDate = FormatDateTime(now);
                    string valueName = REG_KEY_INSTALLED_DATE1;
                    string entries;
                    if (StringHelper.IsNullOrEmpty(storedKeys))
                    {
                        entries = MessageFormatter2.Format(StringTable.Resolve(67243), licenseKey, installedDate);
                    }
                    else if (SelfHolder385.GetLength(storedKeys) > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        valueName = "";
                        entries = installedDate;
                    }
                    else
                    {
                        entries = SelfHolder211.Format(StringTable.Resolve(67214), storedKeys, licenseKey, installedDate);
                    }
                    string encoded = EncodeValue(entries);
                    WriteLogEntry(SelfHolder211.Format(StringTable.Resolve(65562), licenseKey, entries, encoded));
                    string installPath = SelfHolder145.Combine(keyPath, REG_KEY_INSTALLED_DATE);
                    if (writeEnabled)
                    {
                        RegistryKeyChecker.WriteValue(rootKey, installPath, valueName, encoded);
                        if (!evaluationPerUser)
                        {
                            RegistryKeyChecker.WriteValue(Registry.CurrentUser, installPath, valueName, encoded);
                        }
                    }
                    logMessage = MessageFormatter2.Format(StringTable.Resolve(73513), licenseKey, installedDate);
                    WriteLogEntry(logMessage);
                    // On a first run the whole duration remains and the last-run date equals the
                    // install date, so the tampering check below is skipped.
                    daysLeft = duration;
                    lastRunText = installedDate;
                }
                else
                {
                    // Only the last-run value is decoded here; installedDate arrives already
                    // decoded from ReadRegistryInstallInfo.
                    lastRunText = DecodeValue(lastRunText);
                    logMessage = MessageFormatter.Format(StringTable.Resolve(73558), installedDate);
                    WriteLogEntry(logMessage);
                    logMessage = MessageFormatter.Format(StringTable.Resolve(73623), lastRunText);
                    WriteLogEntry(logMessage);
                }
                WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(73455), installedDate));
                DateTime installDate;
                // A failed parse sets bit 128 and stops evaluation with an invalid-date message in
                // errMsg.
                if (!TryParseDateTime(installedDate, out installDate))
                {
                    message = MessageFormatter.Format(LicenseMessages.InvalidDate(), installedDate);
                    WriteLogEntry(message);
                    errMsg = message;
                    UpdateStatus(128);
                    return false;
                }
                installationDate = installDate;
                WriteLogEntry(MessageFormatter.Format(StringTable.Resolve(71989), lastRunText));
                DateTime lastRunDate;
                if (!TryParseDateTime(lastRunText, out lastRunDate))
                {
                    message = MessageFormatter.Format(LicenseMessages.InvalidDate(), lastRunText);
                    WriteLogEntry(message);
                    errMsg = message;
                    UpdateStatus(128);
                    return false;
                }
                // When the stored last run lies after now by more than DateTamperingGracePeriod
                // days, bit 128 is set and false is returned. A smaller difference is accepted but
                // leaves the stored last-run date unchanged; in every other case the last-run date
                // is updated to now.
                if (!firstRun && DateOrder.IsLater(lastRunDate, now))
                {
                    TimeSpan difference = DateDifferenceCalculator.Subtract(lastRunDate, now);
                    if (TimeSpanReader.GetTotalDays(ref difference) > DateTamperingGracePeriod)
                    {
                        message = MessageFormatter2.Format(LicenseMessages.DateTampering(), name, name);
                        WriteLogEntry(message);
                        errMsg = message;
                        UpdateStatus(128);
                        return false;
                    }
                }
                else
                {
                    WriteRegistryLastRunDate(keyPath, nowText, writeEnabled, rootKey);
                }
                // Days used are whole days since installation, truncated toward zero; with a
                // missing install date (DateTime.MinValue) it stays 0.
                if (!SelfHolder081.AreEqual(installDate, DateTime.MinValue))
                {
                    TimeSpan used = DateDifferenceCalculator.Subtract(now, installDate);
                    daysUsed = (int)TimeSpanReader.GetTotalDays(ref used);
                }
                bool trialByDuration = false;
                // Example: duration 30 and 10.6 days used gives daysUsed 10 and daysLeft 20; once
                // daysUsed reaches 30, bit 64 is set and false is returned.
                if (duration > 0)
                {
                    trialByDuration = true;
                    daysLeft = duration - daysUsed;
                    if (daysUsed >= duration)
                    {
                        message = SelfHolder211.Format(LicenseMessages.TrialExpired(), duration, name, daysUsed);
                        WriteLogEntry(StringJoiner.Concat(StringTable.Resolve(71943), message));
                        errMsg = message;
                        UpdateStatus(64);
                        return false;
                    }
                }
                // When the key also has an expiry date, daysLeft takes the smaller of the trial
                // days and the days to that date. If the expiry date is sooner, the result is
                // treated as date-limited rather than duration-limited.
                if (engine != null && DateComparer.AreNotEqual(expiryDate, DateTime.MinValue))
                {
                    int daysToExpiry = GetDaysLeft(now);
                    if (duration > 0)
                    {
                        if (daysToExpiry < daysLeft)
                        {
                            daysLeft = daysToExpiry;
                            trialByDuration = false;
                        }
                    }
                    else
                    {
                        daysLeft = daysToExpiry;
                    }
                }
                // Message is still empty on this branch, so errMsg is cleared for a running trial.
                if (trialByDuration)
                {
                    WriteLogEntry(StringJoiner.Concat(StringTable.Resolve(72043), message));
                    errMsg = message;
                }
                else
                {
                    // For date-limited keys the expiry date is read from the engine again for the
                    // text. No days left sets bit 64 and a key-expired message, but the method
                    // still returns true, so callers must check IsValid. An engine with no expiry
                    // date leaves the message empty.
                    if (engine != null)
                    {
                        DateTime keyExpiryDate = ExpiryDateProvider.GetExpiryDate(engine);
                        if (DateComparer.AreNotEqual(keyExpiryDate, DateTime.MinValue))
                        {
                            string expiryText = DateFormatter2.Format(ref keyExpiryDate, StringTable.Resolve(72077));
                            if (daysLeft <= 0)
                            {
                                message = MessageFormatter.Format(LicenseMessages.KeyExpired(), DateText.ToDisplayString(ref expiryDate));
                                UpdateStatus(64);
                            }
                            else
                            {
                                message = MessageFormatter2.Format(LicenseMessages.ExpiresOn(), name, expiryText);
                            }
                            WriteLogEntry(message);
                        }
                    }
                    else
                    {
                        message = MessageFormatter.Format(LicenseMessages.EvaluationVersion(), name);
                        WriteLogEntry(message);
                    }
                    errMsg = message;
                }
            }
            WriteLogEntry(StringTable.Resolve(72174));
            return true;
        }

        /// <summary>
        /// Whole days from now to expiryDate, truncated, with the partial day counted when
        /// expiryDateRoundHoursUp is set. Example: 2 days 5 hours left gives 3, and 30 minutes left
        /// gives 1. A negative remainder keeps its truncated value, so 1 day 3 hours past the
        /// expiry date gives -1. Without an expiry date it returns the duration.
        /// </summary>
        private int GetDaysLeft(DateTime now)
        {
            if (DateComparer.AreNotEqual(expiryDate, DateTime.MinValue))
            {
                TimeSpan remaining = DateDifferenceCalculator.Subtract(expiryDate, now);
                int days = (int)TimeSpanReader.GetTotalDays(ref remaining);
                int hours = TimeSpanReader.GetHours(ref remaining);
                int minutes = TimeSpanReader.GetMinutes(ref remaining);
                if (hours > 0)
                {
                    if (expiryDateRoundHoursUp)
                    {
                        days++;
                    }
                }
                else if (hours == 0 && minutes > 0 && expiryDateRoundHoursUp)
                {
                    days++;
                }
                return days;
            }
            return duration;
        }

        /// <summary>
        /// File-store version of FindTrialKeyInRegistry: the list is read through FileKeyReader
        /// from keyPath under REG_KEY_INSTALLED_DATE1 and parsed the same way, but logged through
        /// LogInfo, so logLevel applies.
        /// </summary>
        private bool FindTrialKeyInFile(string keyPath, string licenseKey, out string installedDate, out string storedKeys, out string errorMessage)
        {
            bool found = false;
            errorMessage = string.Empty;
            installedDate = string.Empty;
            storedKeys = string.Empty;
            storedKeys = FileKeyReader.ReadValue(keyPath, REG_KEY_INSTALLED_DATE1);
            if (!StringHelper.IsNullOrEmpty(storedKeys) && SelfHolder385.GetLength(storedKeys) < MAX_TRIAL_KEYS_REGISTRY_SIZE)
            {
                LogInfo(MessageFormatter.Format(StringTable.Resolve(71526), licenseKey));
                LogInfo(MessageFormatter.Format(StringTable.Resolve(71655), storedKeys));
                storedKeys = DecodeValue(storedKeys);
                LogInfo(MessageFormatter.Format(StringTable.Resolve(71231), storedKeys));
                string[] entries = SelfHolder537.Split(storedKeys, new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string entry in entries)
                {
                    string[] parts = SelfHolder537.Split(entry, new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 0)
                    {
                        continue;
                    }
                    string entryKey = parts[0];
                    if (SelfHolder542.Compare(entryKey, licenseKey, true) == 0)
                    {
                        if (parts.Length > 1)
                        {
                            installedDate = parts[1];
                            LogInfo(MessageFormatter.Format(StringTable.Resolve(71176), installedDate));
                            found = true;
                        }
                    }
                    else
                    {
                        LogInfo(MessageFormatter2.Format(StringTable.Resolve(71298), entryKey, licenseKey));
                    }
                }
            }
            else
            {
                LogInfo(StringTable.Resolve(71370));
            }
            return found;
        }

        /// <summary>
        /// When the key is not in the list, reads the single date stored under
        /// REG_KEY_INSTALLED_DATE instead. There is no per-user fallback here; like the registry
        /// version it returns false unless the list matched.
        /// </summary>
        private bool ReadFileInstallInfo(string licenseKey, string keyPath, string keyName, out string installedDate, out string storedKeys, out string errorMessage)
        {
            bool found = false;
            installedDate = string.Empty;
            storedKeys = string.Empty;
            if (!FindTrialKeyInFile(keyPath, licenseKey, out installedDate, out storedKeys, out errorMessage))
            {
                installedDate = FileKeyReader.ReadValue(keyPath, REG_KEY_INSTALLED_DATE);
                if (!StringHelper.IsNullOrEmpty(installedDate))
                {
                    installedDate = DecodeValue(installedDate);
                    LogInfo(MessageFormatter.Format(StringTable.Resolve(70074), installedDate));
                    return found;
                }
            }
            return found;
        }

        /// <summary>
        /// Stores the encoded date under REG_KEY_LAST_DATE_RAN only when writes are enabled, then
        /// logs the date along with whatever status text FileKeyWriter put into writeResult (empty
        /// when nothing was written).
        /// </summary>
        private void WriteFileLastRunDate(string keyPath, string dateText, bool writeEnabled)
        {
            string encoded = EncodeValue(dateText);
            string writeResult = string.Empty;
            if (writeEnabled)
            {
                FileKeyWriter.WriteValue(keyPath, REG_KEY_LAST_DATE_RAN, encoded, ref writeResult);
            }
            else
            {
                LogInfo(StringTable.Resolve(69643));
            }
            string message = MessageFormatter2.Format(StringTable.Resolve(69723), dateText, writeResult);
            LogInfo(message);
        }

        /// <summary>
        /// File-store counterpart of ProcessRegistryEvaluation with the same lock, date checks and
        /// daysLeft rules. Differences: the storage path is the persistence key alone, the install
        /// data is written only under REG_KEY_INSTALLED_DATE1, there is no second copy, an empty
        /// last-run value falls back to the install date, and logging goes through LogInfo and
        /// LogError.
        /// </summary>
        private bool ProcessFileEvaluation(LicenseEngineBase engine, string licenseKey, bool skipWrites, out string errMsg)
        {
            string logMessage = string.Empty;
            string writeResult = null;
            lock (lockProcessDemo)
            {
                LogInfo(StringTable.Resolve(70409));
                bool firstRun = false;
                string message = string.Empty;
                int daysUsed = 0;
                DateTime now = DateTimeNow;
                string keyPath = "";
                bool writeEnabled = true;
                if (StringHelper.IsNullOrEmpty(persistenceKey) | skipWrites)
                {
                    DateTime simulated = SimulatedDateTime;
                    LogInfo(SelfHolder211.Format(StringTable.Resolve(70479), SelfHolder385.GetLength(persistenceKey), skipWrites, DateText.ToDisplayString(ref simulated)));
                    writeEnabled = false;
                }
                else
                {
                    LogInfo(SelfHolder0432.Format(StringTable.Resolve(70608), default(ReadOnlySpan<object>)));
                }
                // keyPath starts empty, so the file-store path is just persistenceKey.
                keyPath = StringJoiner.Concat(keyPath, persistenceKey);
                string name = productName;
                string installedDate = string.Empty;
                string storedKeys = string.Empty;
                if (writeEnabled)
                {
                    ReadFileInstallInfo(licenseKey, keyPath, licenseKey, out installedDate, out storedKeys, out errMsg);
                }
                string nowText = DateFormatter.Format(ref now, DATE_TIME_FMT, CultureProvider.GetInvariantCulture());
                string lastRunText = FileKeyReader.ReadValue(keyPath, REG_KEY_LAST_DATE_RAN);
                if (StringHelper.IsNullOrEmpty(installedDate))
                {
                    firstRun = true;
                    installedDate = FormatDateTime(now);
                    string entries;
                    if (StringHelper.IsNullOrEmpty(storedKeys))
                    {
                        entries = MessageFormatter2.Format(StringTable.Resolve(70189), licenseKey, installedDate);
                    }
                    else if (SelfHolder385.GetLength(storedKeys) > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        // Unlike the registry path, this bare date is still written under
                        // REG_KEY_INSTALLED_DATE1, where a later FindTrialKeyInFile finds no
                        // key,date entry and ReadFileInstallInfo's fallback name holds nothing
                        // new.
                        entries = installedDate;
                    }
                    else
                    {
                        entries = SelfHolder211.Format(StringTable.Resolve(70172), storedKeys, licenseKey, installedDate);
                    }
                    string encoded = EncodeValue(entries);
                    LogInfo(SelfHolder211.Format(StringTable.Resolve(70269), licenseKey, entries, encoded));
                    if (writeEnabled)
                    {
                        FileKeyWriter.WriteValue(keyPath, REG_KEY_INSTALLED_DATE1, encoded, ref writeResult);
                    }
                    logMessage = MessageFormatter2.Format(StringTable.Resolve(70351), licenseKey, installedDate);
                    LogInfo(logMessage);
                    daysLeft = duration;
                    lastRunText = installedDate;
                }
                else
                {
                    lastRunText = DecodeValue(lastRunText);
                    logMessage = MessageFormatter.Format(StringTable.Resolve(77180), installedDate);
                    LogInfo(logMessage);
                    // Without a stored last run, the install date stands in for it, so the
                    // tampering check compares against installation.
                    if (StringHelper.IsNullOrEmpty(lastRunText))
                    {
                        lastRunText = installedDate;
                    }
                    logMessage = MessageFormatter.Format(StringTable.Resolve(77125), lastRunText);
                    LogInfo(logMessage);
                }
                LogInfo(MessageFormatter.Format(StringTable.Resolve(77185), installedDate));
                DateTime installDate;
                if (!TryParseDateTime(installedDate, out installDate))
                {
                    message = MessageFormatter.Format(LicenseMessages.InvalidDate(), installedDate);
                    LogError(message);
                    errMsg = message;
                    UpdateStatus(128);
                    return false;
                }
                installationDate = installDate;
                LogInfo(MessageFormatter.Format(StringTable.Resolve(77254), lastRunText));
                DateTime lastRunDate;
                if (!TryParseDateTime(lastRunText, out lastRunDate))
                {
                    message = MessageFormatter.Format(LicenseMessages.InvalidDate(), lastRunText);
                    LogError(message);
                    errMsg = message;
                    UpdateStatus(128);
                    return false;
                }
                // Same tampering rule as the registry path, with the two dates logged first.
                if (!firstRun && DateOrder.IsLater(lastRunDate, now))
                {
                    LogInfo(MessageFormatter2.Format(StringTable.Resolve(76810), DateText.ToDisplayString(ref lastRunDate), DateText.ToDisplayString(ref now)));
                    TimeSpan difference = DateDifferenceCalculator.Subtract(lastRunDate, now);
                    if (TimeSpanReader.GetTotalDays(ref difference) > DateTamperingGracePeriod)
                    {
                        message = MessageFormatter2.Format(LicenseMessages.DateTampering(), name, name);
                        LogError(message);
                        errMsg = message;
                        UpdateStatus(128);
                        return false;
                    }
                }
                else
                {
                    WriteFileLastRunDate(keyPath, nowText, writeEnabled);
                }
                if (!SelfHolder081.AreEqual(installDate, DateTime.MinValue))
                {
                    TimeSpan used = DateDifferenceCalculator.Subtract(now, installDate);
                    daysUsed = (int)TimeSpanReader.GetTotalDays(ref used);
                }
                bool trialByDuration = false;
                if (duration > 0)
                {
                    trialByDuration = true;
                    daysLeft = duration - daysUsed;
                    if (daysUsed >= duration)
                    {
                        message = SelfHolder211.Format(LicenseMessages.TrialExpired(), duration, name, daysUsed);
                        LogInfo(StringJoiner.Concat(StringTable.Resolve(76890), message));
                        errMsg = message;
                        UpdateStatus(64);
                        return false;
                    }
                }
                if (engine != null && DateComparer.AreNotEqual(expiryDate, DateTime.MinValue))
                {
                    int daysToExpiry = GetDaysLeft(now);
                    if (duration > 0)
                    {
                        if (daysToExpiry < daysLeft)
                        {
                            daysLeft = daysToExpiry;
                            trialByDuration = false;
                        }
                    }
                    else
                    {
                        daysLeft = daysToExpiry;
                    }
                }
                // Message is still empty here, so errMsg is cleared for a running trial.
                if (trialByDuration)
                {
                    LogInfo(StringJoiner.Concat(StringTable.Resolve(76864), message));
                    errMsg = message;
                }
                else
                {
                    if (engine != null)
                    {
                        DateTime keyExpiryDate = ExpiryDateProvider.GetExpiryDate(engine);
                        if (DateComparer.AreNotEqual(keyExpiryDate, DateTime.MinValue))
                        {
                            string expiryText = DateFormatter2.Format(ref keyExpiryDate, StringTable.Resolve(76980));
                            if (daysLeft <= 0)
                            {
                                message = MessageFormatter.Format(LicenseMessages.KeyExpired(), DateText.ToDisplayString(ref expiryDate));
                                UpdateStatus(64);
                            }
                            else
                            {
                                message = MessageFormatter2.Format(LicenseMessages.ExpiresOn(), name, expiryText);
                            }
                            LogError(message);
                        }
                    }
                    else
                    {
                        message = MessageFormatter.Format(LicenseMessages.EvaluationVersion(), name);
                        LogInfo(message);
                    }
                    errMsg = message;
                }
            }
            LogError(StringTable.Resolve(76970));
            return true;
        }

        /// <summary>
        /// Produces the DATE_TIME_FMT text that TryParseDateTime parses back exactly.
        /// </summary>
        private string FormatDateTime(DateTime date)
        {
            return DateFormatter.Format(ref date, DATE_TIME_FMT, CultureProvider.GetInvariantCulture());
        }

        private bool IsEnvironmentFlagged()
        {
            return MatchesEnvironment();
        }

        private bool MatchesEnvironment()
        {
            string description = EnvironmentInfo.GetDescription();
            if (SelfHolder142.IndexOf(description, StringTable.Resolve(76603)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(75991)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(76004)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(76022)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(76579)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(75844)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(76597)) != -1
                || SelfHolder142.IndexOf(description, StringTable.Resolve(75905)) != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Opens or creates the file for reading and writing while others may read, then seeks to
        /// the end so entries are appended. The static stream is set before LogInfo runs, so the
        /// nested WriteLogEntry writes straight to it instead of trying to open again. Failures are
        /// printed through SelfHolder0332.WriteLine and return false.
        /// </summary>
        internal bool OpenLogFile(string path)
        {
            bool opened = false;
            try
            {
                fsLogFile = FileOpener.Open(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                if (fsLogFile != null)
                {
                    opened = true;
                    StreamSeeker.Seek(fsLogFile, 0L, SeekOrigin.End);
                    LogInfo(StringTable.Resolve(76652));
                }
            }
            catch (Exception ex)
            {
                SelfHolder0332.WriteLine(ExceptionFormatter.GetMessage(ex));
            }
            return opened;
        }

        /// <summary>
        /// Writes only when bit 4 of logLevel matches under HasFlag; LogWarning and LogInfo do the
        /// same with bits 2 and 1.
        /// </summary>
        internal void LogError(string message)
        {
            if (HasFlag(logLevel, 4))
            {
                WriteLogEntry(message);
            }
        }

        internal void LogWarning(string message)
        {
            if (HasFlag(logLevel, 2))
            {
                WriteLogEntry(message);
            }
        }

        internal void LogInfo(string message)
        {
            if (HasFlag(logLevel, 1))
            {
                WriteLogEntry(message);
            }
        }

        /// <summary>
        /// Does nothing while logFile is empty. The first write opens the shared stream; if logFile
        /// cannot be opened, a sibling file named from the base name, a FILENAME_DATE_FMT timestamp
        /// and the extension is tried, and on success logFile is switched to that path. Each entry
        /// is a timestamp, a separator, the message and a terminator, written and flushed at once.
        /// </summary>
        internal void WriteLogEntry(string message)
        {
            if (StringHelper.IsNullOrEmpty(logFile))
            {
                return;
            }
            if (fsLogFile == null)
            {
                string path = logFile;
                if (!OpenLogFile(path))
                {
                    string directory = SelfHolder143.GetDirectoryName(path);
                    string extension = SelfHolder163.GetExtension(path);
                    string fileName = SelfHolder164.GetFileNameWithoutExtension(path);
                    DateTime now = Clock.GetNow();
                    string datedName = SelfHolder211.Format(StringTable.Resolve(76712), fileName, DateFormatter.Format(ref now, FILENAME_DATE_FMT, CultureProvider.GetInvariantCulture()), extension);
                    string datedPath = SelfHolder145.Combine(directory, datedName);
                    if (OpenLogFile(datedPath))
                    {
                        logFile = datedPath;
                    }
                }
            }
            if (fsLogFile != null)
            {
                DateTime timestamp = Clock.GetNow();
                string line = TimestampFormatter.Format(ref timestamp);
                line = StringJoiner.Concat(line, StringTable.Resolve(76694));
                line = StringJoiner.Concat(line, message);
                line = StringJoiner.Concat(line, StringTable.Resolve(76689));
                byte[] bytes = SelfHolder0212.GetBytes(SelfHolder0202.GetEncoding(), line);
                SelfHolder284.Write(fsLogFile, bytes, 0, SelfHolder385.GetLength(line));
                StreamFlusher.Flush(fsLogFile);
            }
        }

        private string ReturnUnchanged(string value)
        {
            return value;
        }

        /// <summary>
        /// Splits text on ',' or ';' into set:value pairs and ORs each value into its set. Example:
        /// "0:4;0:8,1:2" gives sets 12, 2, 0, 0. Entries with a missing value, a non-numeric part
        /// or a set index outside 0 to 3 throw inside the try and are skipped.
        /// </summary>
        private int[] ParseFeatures(string text)
        {
            int[] result = new int[MAX_FEATURE_SETS];
            char[] setSeparators = new char[] { ',', ';' };
            char[] valueSeparators = new char[] { ':' };
            string[] entries = SelfHolder537.Split(text, setSeparators, StringSplitOptions.RemoveEmptyEntries);
            foreach (string entry in entries)
            {
                try
                {
                    string[] parts = SelfHolder537.Split(entry, valueSeparators, StringSplitOptions.RemoveEmptyEntries);
                    int featureSet = IntParser.Parse(parts[0]);
                    int value = IntParser.Parse(parts[1]);
                    result[featureSet] |= value;
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the first character and shifts each later character up by ComputeChecksum of the
        /// plain prefix before it. Example: "12x" becomes '1', then '2'+1 = '3', then 'x'+(1+2) =
        /// '{', giving "13{". The result is decoded again and must match the input exactly,
        /// otherwise an exception is thrown.
        /// </summary>
        private string EncodeValue(string value)
        {
            if (StringHelper.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            int length = SelfHolder385.GetLength(value);
            StringBuilder builder = InstanceHolder520.CreateBuilder(2 * length + 1);
            int position = 0;
            CharAppender.Insert(builder, position, CharAccessor.GetChar(value, position));
            position++;
            for (int index = 1; index < length; index++)
            {
                int checksum = ComputeChecksum(SelfHolder144.Substring(value, 0, index));
                int shifted = checksum + CharAccessor.GetChar(value, index);
                CharAppender.Insert(builder, position, (char)shifted);
                position++;
            }
            string encoded = SelfHolder0302.ToText(builder);
            if (SelfHolder542.Compare(DecodeValue(encoded), value, false) != 0)
            {
                throw SelfHolder271.CreateException(StringTable.Resolve(76337));
            }
            return encoded;
        }

        /// <summary>
        /// Reverses EncodeValue: each character is shifted down by the checksum of the text decoded
        /// so far, which equals the plain prefix the encoder used. Example: "13{" becomes "12x".
        /// Empty or null input returns string.Empty.
        /// </summary>
        private string DecodeValue(string value)
        {
            if (StringHelper.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            int length = SelfHolder385.GetLength(value);
            StringBuilder builder = InstanceHolder520.CreateBuilder(length + 1);
            int position = 0;
            CharAppender.Insert(builder, position, CharAccessor.GetChar(value, position));
            position++;
            for (int index = 1; index < length; index++)
            {
                int encodedChar = CharAccessor.GetChar(value, index);
                string decoded = SelfHolder0302.ToText(builder);
                int checksum = ComputeChecksum(SelfHolder144.Substring(decoded, 0, index));
                CharAppender.Insert(builder, position, (char)(encodedChar - checksum));
                position++;
            }
            return SelfHolder0302.ToText(builder);
        }

        /// <summary>
        /// Sums only the first two characters of text, adding a digit as its numeric value and any
        /// other character as its character code. Example: "12" gives 3, "ab" gives 195, so after
        /// the second character every shift in EncodeValue is the same.
        /// </summary>
        private int ComputeChecksum(string text)
        {
            int checksum = 0;
            int count = SelfHolder385.GetLength(text);
            if (count > 2)
            {
                count = 2;
            }
            for (int index = 0; index < count; index++)
            {
                char c = CharAccessor.GetChar(text, index);
                if (CharClassifier.IsDigit(c))
                {
                    checksum += IntParser.Parse(CharDecoder.AsText(ref c));
                }
                else
                {
                    checksum += c;
                }
            }
            return checksum;
        }

        private bool HasStatus(int value, ELicenseStatus flag)
        {
            return HasFlag(value, (int)flag);
        }

        /// <summary>
        /// True when every bit of flag is set in value, or when value has no bit outside flag.
        /// Examples: value 6 with flag 2 matches by the first rule, value 2 with flag 6 matches by
        /// the second, and value 0 matches every flag.
        /// </summary>
        private bool HasFlag(int value, int flag)
        {
            if ((value & flag) == value || (value & flag) == flag)
            {
                return true;
            }
            return false;
        }

        private enum LicenseCheckFlags : int
        {
            None = 0,
            Primary = 1,
            Secondary = 2,
            Tertiary = 4,
        }
    }
}
