/*
 * Validates and creates license keys for one product defined through DefineProduct, which must run
 * first because product ID, version, encryption key, name and persistence key all come from it.
 * Validation picks LicenseEngine or LicenseEngineV5, lets the engine decode the key, then folds
 * the engine's findings into a bit-flag status through SetLicenseStatus. Evaluation keys are then
 * checked against encoded install and last-run dates kept in the registry, which detect a clock
 * set back and compute the days left. Key creation uses the same engine choice. A static file
 * stream and a static lock are shared by every instance in the process, and logLevel flags filter
 * the log.
 */
using QlmLicenseLib;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace MelleVio
{
    [Serializable]
    public class LicenceManager
    {
        /// <summary>
        /// Names under the product's registry path. REG_KEY_INSTALLED_DATE is the subkey whose
        /// REG_KEY_INSTALLED_DATE1 value holds the encoded list of key,date trial entries and whose
        /// default value can hold a single encoded install date. The last two names are subkeys
        /// holding the last-run date and a system-directory path.
        /// </summary>
        private static readonly string REG_KEY_INSTALLED_DATE = "Install_Date_1_awk_xr";
        private static readonly string REG_KEY_INSTALLED_DATE1 = "Install_Date_2_awk_xr";
        private static readonly string REG_KEY_LAST_DATE_RAN = "Last_Time_Ran_1_awk_xr";
        private static readonly string REG_KEY_INPROC_SERVER32 = "InprocServer32_awk_xr";

        /// <summary>
        /// Default engineVersion. ValidateLicenseEx restores it after any successful validation
        /// through the newer engine.
        /// </summary>
        private static readonly string LATEST_ENGINE_VERSION = "6.0.106.1";

        private const int MACHINE_CHECKSUM_LENGTH = 8;
        /// <summary>
        /// Length of every feature array built here. Valid feature-set indexes are therefore 0 to
        /// 3.
        /// </summary>
        private const int MAX_FEATURE_SETS = 4;

        /// <summary>
        /// Length limit for the stored trial-entry string. A longer string read back is neither
        /// decoded nor parsed. When writing, a list longer than this is dropped, and only the new
        /// install date goes to the default value.
        /// </summary>
        private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;
        private static readonly string DATE_FMT = "dd/MM/yyyy";
        /// <summary>
        /// Invariant format for install and last-run dates: two-digit day and month, four-digit
        /// year, an underscore, then 24-hour time. TryParseDateParts relies on these fixed
        /// character positions.
        /// </summary>
        private static readonly String DATE_TIME_FMT = "dd/MM/yyyy_HH:mm:ss";
        /// <summary>
        /// Holds only underscores between the fields, so it can be used in the fallback log file
        /// name built by WriteLogEntry.
        /// </summary>
        private static readonly String FILENAME_DATE_FMT = "dd_MM_yyyy_HH_mm_ss";
        /// <summary>
        /// -1 means not yet computed. Evaluation checks set it from the duration and/or the expiry
        /// date.
        /// </summary>
        private int daysLeft = -1;
        /// <summary>
        /// Static, so every instance in the process takes turns through the evaluation checks that
        /// read and write the shared registry values.
        /// </summary>
        static object lockProcessDemo = new object();

        /// <summary>
        /// Combination of ELicenseStatus bits, changed mostly through SetLicenseStatus, which
        /// clears conflicting bits before adding a new one.
        /// </summary>
        private int status;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        /// <summary>
        /// Per-set feature bitmasks, indexed 0 to MAX_FEATURE_SETS-1. A fresh zeroed array replaces
        /// it at the start of each ValidateLicenseEx call.
        /// </summary>
        private int[] features;
        /// <summary>
        /// The feature array most recently passed to key creation, kept separate from the validated
        /// features.
        /// </summary>
        private int[] featuresToEnable;
        private string encryptionKey;
        private string productName;
        /// <summary>
        /// Trial length in days taken from the engine. -1 means none, and any value above 0 marks
        /// the key as an evaluation.
        /// </summary>
        private int duration = -1;
        /// <summary>
        /// DateTime.MinValue means the key has no expiry date. Any other value marks the key as an
        /// evaluation in CheckEngineResult.
        /// </summary>
        private DateTime expiryDate = DateTime.MinValue;
        private DateTime installationDate = DateTime.MinValue;
        /// <summary>
        /// Appended to the registry path for evaluation data. When it is empty, the evaluation
        /// checks neither read the install date nor write anything.
        /// </summary>
        private string persistenceKey;
        /// <summary>
        /// Empty disables all logging, because WriteLogEntry returns at once.
        /// </summary>
        private string logFile;
        private string machineIDCheckSum;
        /// <summary>
        /// Static and opened lazily by the first WriteLogEntry that has a log file name, so all
        /// instances share one open stream.
        /// </summary>
        private static FileStream fsLogFile;
        /// <summary>
        /// Each element's numeric value is compared with the code of a key's first character to
        /// recognise keys for the newer engine.
        /// </summary>
        private static ELicenseType[] v6Prefixes;
        private ELicenseType licenseType;
        private int numLicenses = 1;
        /// <summary>
        /// When false, keys of type EvaluationGeneric or PermanentGeneric are refused in both
        /// validation and creation.
        /// </summary>
        private bool allowGenericKeys = false;

        /// <summary>
        /// Number of days the stored last-run date may lie ahead of the current time before the
        /// evaluation is marked tampered.
        /// </summary>
        private int dateTamperingGracePeriod = 1;

        private string engineVersion = LATEST_ENGINE_VERSION;

        /// <summary>
        /// Bitmask read by the Log methods: Flag1 enables errors, Flag2 information and Flag4
        /// warnings. The default combines all three, which is 7.
        /// </summary>
        private int logLevel = (int)(FeatureFlags.Flag1 | FeatureFlags.Flag2 | FeatureFlags.Flag4);

        private bool backwardCompatible = true;

        /// <summary>
        /// True keeps evaluation data only under HKEY_CURRENT_USER. False uses HKEY_LOCAL_MACHINE
        /// and mirrors the values into HKEY_CURRENT_USER.
        /// </summary>
        private bool evaluationPerUser = true;

        private string privateKey = string.Empty;
        private string publicKey = string.Empty;

        /// <summary>
        /// DateTime.MinValue means DateTimeNow returns the real clock. Any other value replaces the
        /// clock in the evaluation and days-left checks.
        /// </summary>
        private DateTime simulatedDateTime = DateTime.MinValue;
        /// <summary>
        /// When true, GetDaysLeft counts a remaining part-day (hours or minutes) as a whole extra
        /// day.
        /// </summary>
        private bool expiryDateRoundHoursUp = true;

        /// <summary>
        /// Bits tested against logLevel by the Log methods. Their names say nothing about which
        /// level they enable.
        /// </summary>
        private enum FeatureFlags : int
        {
            None = 0,
            Flag1 = 1,
            Flag2 = 2,
            Flag4 = 4
        }

        /// <summary>
        /// Starts from EKeyInvalid, so IsValid reports false until a validation succeeds. The
        /// feature array is allocated at its fixed size here.
        /// </summary>
        public LicenceManager()
        {
            status = (int)ELicenseStatus.EKeyInvalid;
            installationDate = DateTime.MinValue;
            expiryDate = DateTime.MinValue;
            licenseType = ELicenseType.PermanentGeneric;
            backwardCompatible = true;
            logFile = string.Empty;
            daysLeft = -1;
            majorVersion = 0;
            minorVersion = 0;
            productName = string.Empty;
            productID = 0;
            machineIDCheckSum = string.Empty;
            engineVersion = LATEST_ENGINE_VERSION;
            persistenceKey = string.Empty;
            publicKey = string.Empty;
            evaluationPerUser = true;
            encryptionKey = string.Empty;
            privateKey = string.Empty;
            allowGenericKeys = false;
            features = new int[MAX_FEATURE_SETS];
            numLicenses = 1;
        }

        /// <summary>
        /// Uses HasFlag, which also returns true when status is 0 or holds only bits contained in
        /// EKeyDemo, not only when the demo bit is set.
        /// </summary>
        public bool IsEvaluation
        {
            get
            {
                return HasFlag(status, (int)ELicenseStatus.EKeyDemo);
            }
        }

        public int Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        /// <summary>
        /// The setter stores the caller's array as is. Its length can then differ from
        /// MAX_FEATURE_SETS, which the read methods handle by catching the index error.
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
        /// Returns the persistence key given to DefineProduct, which also names the registry
        /// subpath for evaluation data.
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
            set { backwardCompatible = value; }
            get { return backwardCompatible; }
        }

        public bool AllowGenericKeys
        {
            set { allowGenericKeys = value; }
            get { return allowGenericKeys; }
        }

        public bool EvaluationPerUser
        {
            set { evaluationPerUser = value; }
            get { return evaluationPerUser; }
        }

        public string PublicKey
        {
            set { publicKey = value; }
            get { return publicKey; }
        }

        public string PrivateKey
        {
            set { privateKey = value; }
            get { return privateKey; }
        }

        /// <summary>
        /// The setter overwrites every bit at once and bypasses the clearing rules in
        /// SetLicenseStatus.
        /// </summary>
        public int Status
        {
            set { status = value; }
            get
            {
                return status;
            }
        }

        public int DateTamperingGracePeriod
        {
            get
            {
                return dateTamperingGracePeriod;
            }
            set
            {
                dateTamperingGracePeriod = value;
            }
        }

        /// <summary>
        /// Stores the identity that CheckEngineResult compares against the decoded key, and the
        /// keys used for decryption and for the registry path. Resets status to EKeyInvalid and
        /// returns true in every case.
        /// </summary>
        public bool DefineProduct(int productID, String productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
        {
            this.productID = productID;
            this.productName = productName;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.encryptionKey = encryptionKey;
            this.persistenceKey = persistenceKey;
            status = (int)ELicenseStatus.EKeyInvalid;
            return true;
        }

        /// <summary>
        /// Parses the key type only to choose the computer ID. PermanentComputerName keys are
        /// checked against this machine's name, and every other type gets an empty ID.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out string errMsg)
        {
            ELicenseType tempLicenseType = ELicenseType.PermanentActivation;
            bool tempAllowGenericKeys = false;

            LicenseParser.GetLicenseType(licenseKey, ref tempLicenseType, ref tempAllowGenericKeys);

            string computerID = string.Empty;
            if (tempLicenseType == ELicenseType.PermanentComputerName)
            {
                computerID = Environment.MachineName;
            }

            return ValidateLicenseEx(licenseKey, computerID, out errMsg);
        }

        public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
        {
            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }

        /// <summary>
        /// Chooses the engine and starts from a zeroed feature array. The older engine is used only
        /// when engineVersion equals the resource string and the key's first character isn't a v6
        /// prefix. A successful validation through the newer engine resets engineVersion to the
        /// latest version, so later calls on this instance also use the newer engine.
        /// </summary>
        public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
        {
            bool ret = false;
            errMsg = string.Empty;
            features = new int[MAX_FEATURE_SETS];

            if ((engineVersion == StringResources.GetString(25542)) && !IsV6LicenseKey(licenseKey))
            {
                LicenseEngineV5 licenseEngineV5 = new LicenseEngineV5();
                licenseEngineV5.CallInitFunction(this);
                ret = ValidateWithEngine(licenseEngineV5, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                return ret;
            }

            LicenseEngine licenseEngine = new LicenseEngine();
            licenseEngine.CallInitFunction(this);
            ret = ValidateWithEngine(licenseEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
            if (ret)
            {
                engineVersion = LATEST_ENGINE_VERSION;
            }
            return ret;
        }

        /// <summary>
        /// Takes the UTF-16 code of the key's first character and compares it with each prefix's
        /// numeric enum value. An empty or null key returns false without reading the prefixes.
        /// </summary>
        public static bool IsV6LicenseKey(string licenseKey)
        {
            if (!String.IsNullOrEmpty(licenseKey))
            {
                UInt16 type = licenseKey[0];
                ELicenseType[] thePrefixes = v6Prefixes;
                for (int i = 0; i < thePrefixes.Length; i++)
                {
                    if (type == (UInt16)thePrefixes[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears status, has the engine decode the key, lets CheckEngineResult set status bits,
        /// then maps those bits to the result and errMsg in a fixed priority order. Evaluation keys
        /// go on to the registry check unless skipValidation is set. An activation requirement is
        /// applied last.
        /// </summary>
        private bool ValidateWithEngine(LicenseEngineBase licenseEngine, string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
        {
            string message;
            bool allowGeneric = false;
            bool ret = true;

            errMsg = string.Empty;
            licenseKey = licenseKey.Trim();
            computerID = computerID.Trim();
            message = string.Format(StringResources.GetString(25407), licenseKey, computerID);
            LogInformation(message);
            // Zeroing status first means the EKeyInvalid set next is the only bit left over from a
            // previous validation. Logging is suppressed for this reset.
            status = 0;
            SetLicenseStatus((int)ELicenseStatus.EKeyInvalid, false);

            if (string.IsNullOrEmpty(licenseKey))
            {
                return false;
            }

            daysLeft = -1;

            if (licenseEngine != null)
            {
                message = string.Format(StringResources.GetString(25342), licenseKey);
                LogInformation(message);
                allowGeneric = false;
                // Writes the parsed type into the licenseType field, so the generic-key test below
                // uses this key's type, and CheckEngineResult later overwrites it with the
                // engine's value.
                LicenseParser.GetLicenseType(licenseKey, ref licenseType, ref allowGeneric);

                if (!allowGenericKeys && ((licenseType == ELicenseType.EvaluationGeneric) || (licenseType == ELicenseType.PermanentGeneric)))
                {
                    message = string.Format(Resources.GenericKeyNotAllowed, licenseKey, licenseType.ToString());
                    LogError(message);
                    errMsg = message;
                    status = (int)ELicenseStatus.EKeyInvalid;
                    return false;
                }

                licenseEngine.DefineComputerID(computerID);
                bool keyValid = licenseEngine.ValidateLicenseKey(licenseKey, encryptionKey);
                LogInformation(StringResources.GetString(25269));

                if (keyValid)
                {
                    ret = CheckEngineResult(licenseEngine, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipValidation);
                }
                else
                {
                    LogError(StringResources.GetString(25172));
                    message = string.Format(Resources.InvalidLicenseKey, licenseKey);
                    LogError(message);
                    errMsg = message;
                    status = (int)ELicenseStatus.EKeyInvalid;
                    return false;
                }
            }

            // The branch order decides which single message is reported when several bits are set.
            // For example, EKeyDemo together with EKeyMachineInvalid reports the machine error and
            // skips the evaluation check. HasStatus also matches when status is a subset of the
            // flag.
            if (HasStatus(status, ELicenseStatus.EKeyProductInvalid))
            {
                message = string.Format(Resources.ProductInvalid, licenseKey);
                LogError(StringResources.GetString(40378) + message);
                errMsg = message;
                ret = false;
            }
            else if (HasStatus(status, ELicenseStatus.EKeyVersionInvalid))
            {
                message = string.Format(Resources.VersionInvalid, licenseKey);
                LogError(StringResources.GetString(40258) + message);
                errMsg = message;
                ret = false;
            }
            else if (HasFlag(status, (int)ELicenseStatus.EKeyInvalid))
            {
                message = string.Format(Resources.InvalidLicenseKey, licenseKey);
                LogError(StringResources.GetString(39549) + message);
                errMsg = message;
                ret = false;
            }
            else if (HasStatus(status, ELicenseStatus.EKeyMachineInvalid))
            {
                message = string.Format(Resources.MachineInvalid, licenseKey);
                LogError(StringResources.GetString(39441) + message);
                errMsg = message;
                ret = false;
            }
            else if (HasStatus(status, ELicenseStatus.EKeyDemo))
            {
                // Without the registry check, only the expiry date is tested. ret keeps the value
                // from CheckEngineResult, so an expired key still returns true here, with the
                // expiry in errMsg and EKeyExpired added to status.
                if (skipValidation)
                {
                    if (GetDaysLeft(DateTimeNow) <= 0)
                    {
                        errMsg = string.Format(Resources.LicenseExpired, expiryDate.ToString());
                        SetLicenseStatus((int)ELicenseStatus.EKeyExpired);
                    }
                }
                else
                {
                    // Reads and updates the install and last-run dates, so this call decides
                    // expiry, tampering and daysLeft for evaluation keys.
                    ret = ValidateEvaluationInRegistry(licenseEngine, licenseKey, skipWrites, out errMsg);
                }
            }
            else if (HasStatus(status, ELicenseStatus.EKeyPermanent))
            {
                LogInformation(StringResources.GetString(39479));
                message = string.Empty;
                errMsg = message;
                ret = true;
            }
            else
            {
                message = string.Format(Resources.InvalidLicenseKey, licenseKey);
                LogError(StringResources.GetString(38394) + message);
                errMsg = message;
                status = (int)ELicenseStatus.EKeyInvalid;
                ret = false;
            }

            // Runs after the chain above, so an activation key returns true with the activation
            // message even when a branch above set ret to false.
            if (HasStatus(status, ELicenseStatus.EKeyNeedsActivation))
            {
                message = string.Format(Resources.NeedsActivation, licenseKey);
                LogInformation(StringResources.GetString(38373) + message);
                errMsg = message;
                ret = true;
            }

            LogInformation(StringResources.GetString(37960));
            return ret;
        }

        /// <summary>
        /// Without an expiry date and with a duration of -1, the key becomes PermanentGeneric. Any
        /// date or duration makes it EvaluationGeneric. Both types are refused unless
        /// AllowGenericKeys is true.
        /// </summary>
        public string CreateLicenseKey(DateTime dtExpiryDate, int nExpiryDuration)
        {
            ELicenseType licenseType = ELicenseType.EvaluationGeneric;
            if ((dtExpiryDate == DateTime.MinValue) && (nExpiryDuration == -1)) licenseType = ELicenseType.PermanentGeneric;
            return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, licenseType, null);

        }

        public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
        {
            // Permanent and bound to the given computer ID: no expiry date, no duration, one
            // license.
            return CreateLicenseKeyEx2(DateTime.MinValue, -1, 1, eLicenseType, computerID);

        }

        public string CreateLicenseKeyEx2(DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
        }

        /// <summary>
        /// Puts the single feature mask into set 0 and leaves sets 1 to 3 at zero.
        /// </summary>
        public string CreateLicenseKeyEx3(DateTime dtExpiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType eLicenseType, string computerID, Int32 features)
        {
            int[] tmpFeatures = new int[MAX_FEATURE_SETS];
            tmpFeatures[0] = features;

            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, tmpFeatures);
        }

        /// <summary>
        /// Both engines receive the same arguments. The chosen engine builds the key, and the first
        /// element of its field array 1 is returned as the key. status records whether creation
        /// produced a key, EKeyPermanent or EKeyInvalid, so it no longer reflects any earlier
        /// validation.
        /// </summary>
        public string CreateLicenseKeyEx4(DateTime dtExpiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType eLicenseType, string computerID, Int32[] features)
        {
            string productKey = string.Empty;
            ArrayList ialist;

            // A random number is formatted through a resource string, and only the first character
            // of the result is passed to the engine.
            int seed = new Random().Next();
            string lpbuffer = string.Format(StringResources.GetString(37192), seed);
            lpbuffer = lpbuffer.Substring(0, 1);

            if (!allowGenericKeys && ((eLicenseType == ELicenseType.EvaluationGeneric) || (eLicenseType == ELicenseType.PermanentGeneric)))
            {
                status = (int)ELicenseStatus.EKeyInvalid;
                return string.Empty;
            }

            // Unlike validation, the engine here is chosen from engineVersion alone, with no key
            // prefix to inspect.
            if (engineVersion == StringResources.GetString(37199))
            {
                LicenseEngineV5 licenseEngineV5 = new LicenseEngineV5();
                licenseEngineV5.CallInitFunction(this);
                licenseEngineV5.CreateLicenseKeyEx5(lpbuffer, 0u, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
                featuresToEnable = features;
                ialist = licenseEngineV5.GetTheFieldArray(1);
            }
            else
            {
                LicenseEngine licenseEngine = new LicenseEngine();
                licenseEngine.CallInitFunction(this);
                licenseEngine.CreateLicenseKeyEx5(lpbuffer, 0u, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
                featuresToEnable = features;
                ialist = licenseEngine.GetTheFieldArray(1);
            }

            if (ialist.Count > 0)
            {
                productKey = (string)ialist[0];
                status = (int)ELicenseStatus.EKeyPermanent;
            }
            else
            {
                status = (int)ELicenseStatus.EKeyInvalid;
            }

            return productKey;
        }

        /// <summary>
        /// Accepts entries of the form set:value separated by commas or semicolons. For example,
        /// "0:3;1:4" gives sets [3,4,0,0], and "0:1,0:2" ORs into set 0 as 3. Malformed entries are
        /// skipped.
        /// </summary>
        public string CreateLicenseKeyEx5(DateTime dtExpiryDate, Int32 expiryDuration, Int32 numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
        {
            int[] tmpFeatures = ParseFeatureSets(features);
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, tmpFeatures);
        }

        /// <summary>
        /// Accepts a feature of 1 or any even value up to 0x100, then requires every bit of it to
        /// be set. With features[0] = 5, feature 4 gives true. Feature 3 is odd and gives false.
        /// Feature 6 needs both bits 2 and 4. A set index of 4 or more, or missing features,
        /// returns false.
        /// </summary>
        public bool IsFeatureEnabled(int featureSet, int feature)
        {
            if ((featureSet >= MAX_FEATURE_SETS) || !(features != null))
            {
                return false;
            }

            if (feature > 0x000001 && !(feature <= 0x000100 && ((feature % 2) == 0)))
            {
                return false;
            }

            return ((features[featureSet] & feature) == feature);
        }

        /// <summary>
        /// Fails when any of the hard-failure bits matches. Because HasFlag also matches when
        /// status is 0, a cleared status is reported as invalid. An expired status fails only
        /// together with the demo bit, so a permanent key carrying EKeyExpired still passes.
        /// </summary>
        public bool IsValid()
        {
            if (HasFlag(status, (int)ELicenseStatus.EKeyInvalid)
                || HasFlag(status, (int)ELicenseStatus.EKeyProductInvalid)
                || HasFlag(status, (int)ELicenseStatus.EKeyVersionInvalid)
                || HasFlag(status, (int)ELicenseStatus.EKeyMachineInvalid)
                || HasFlag(status, (int)ELicenseStatus.EKeyExceededAllowedInstances)
                || HasFlag(status, (int)ELicenseStatus.EKeyTampered))
            {
                return false;
            }

            if (HasFlag(status, (int)ELicenseStatus.EKeyDemo) && HasFlag(status, (int)ELicenseStatus.EKeyExpired))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An index outside the array, including a negative one, returns 0 through the catch
        /// instead of throwing.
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
                    return 0;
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
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Indexes of 4 or more are ignored. The array is created on first use, when a caller has
        /// set Features to null.
        /// </summary>
        public void SetFeature(long featureSet, int featureVal)
        {
            if (featureSet >= MAX_FEATURE_SETS) return;
            if (features == null)
            {
                features = new int[MAX_FEATURE_SETS];
            }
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
        /// Resets only the date, duration, license-count and status results. Features, license type
        /// and installation date keep their values from the last validation.
        /// </summary>
        public void ClearValidationResults()
        {
            daysLeft = -1;
            duration = -1;
            expiryDate = DateTime.MinValue;
            numLicenses = 1;
            status = 0;
        }

        public DateTime SimulatedDateTime
        {
            get
            {
                return simulatedDateTime;
            }
            set
            {
                simulatedDateTime = value;
            }
        }

        /// <summary>
        /// Every date check in the evaluation logic reads the time through this property, so
        /// setting SimulatedDateTime moves all of them together.
        /// </summary>
        public DateTime DateTimeNow
        {
            get
            {
                if (simulatedDateTime == DateTime.MinValue)
                {
                    return DateTime.Now;
                }
                return simulatedDateTime;
            }
        }

        public bool ExpiryDateRoundHoursUp
        {
            set
            {
                expiryDateRoundHoursUp = value;
            }
            get
            {
                return expiryDateRoundHoursUp;
            }
        }

        #region private members

        /// <summary>
        /// Returns false, through SetLicenseStatus, only when the engine rejects the key or the
        /// product or version differs. Every other outcome returns true, and the caller's chain
        /// reads the status bits. numLicenses is copied before the product check, so it is updated
        /// even for a key for another product.
        /// </summary>
        private bool CheckEngineResult(LicenseEngineBase licenseEngine, string licenseKey, int expectedProductID, int expectedMajorVersion, int expectedMinorVersion, string productEncryptionKey, string computerID, bool skipValidation)
        {
            if (!licenseEngine.IsKeyValid)
            {
                return SetLicenseStatus((int)ELicenseStatus.EKeyInvalid);
            }

            int keyProductID = licenseEngine.ProductID;
            int keyMajorVersion = licenseEngine.MajorVersion;
            int keyMinorVersion = licenseEngine.MinorVersion;
            numLicenses = licenseEngine.NumberOfLicenses;

            if (keyProductID != expectedProductID)
            {
                return SetLicenseStatus((int)ELicenseStatus.EKeyProductInvalid);
            }

            if ((keyMajorVersion != expectedMajorVersion) || (keyMinorVersion != expectedMinorVersion))
            {
                return SetLicenseStatus((int)ELicenseStatus.EKeyVersionInvalid);
            }

            // A key counts as an evaluation when it carries either an expiry date or a positive
            // duration. With neither, it is permanent.
            bool isEvaluation = false;
            expiryDate = licenseEngine.ExpiryDate;
            if (expiryDate != DateTime.MinValue)
            {
                isEvaluation = true;
            }

            duration = licenseEngine.Duration;
            if (duration > 0)
            {
                isEvaluation = true;
            }

            licenseType = licenseEngine.LicenseType;

            if (isEvaluation)
            {
                SetLicenseStatus((int)ELicenseStatus.EKeyDemo);
            }
            else
            {
                SetLicenseStatus((int)ELicenseStatus.EKeyPermanent);
            }

            // These nine types add EKeyNeedsActivation on top of the demo or permanent bit just
            // set.
            if ((licenseType == ELicenseType.PermanentActivation)
                || (licenseType == ELicenseType.TrialActivation)
                || (licenseType == ELicenseType.SubscriptionActivation)
                || (licenseType == ELicenseType.PermanentCloudActivation)
                || (licenseType == ELicenseType.TrialCloudActivation)
                || (licenseType == ELicenseType.SubscriptionCloudActivation)
                || (licenseType == ELicenseType.PermanentFloatingActivation)
                || (licenseType == ELicenseType.TrialFloatingActivation)
                || (licenseType == ELicenseType.SubscriptionFloatingActivation))
            {
                SetLicenseStatus((int)ELicenseStatus.EKeyNeedsActivation);
            }

            // Computer-bound types must match the given ID, compared ignoring case with invariant
            // culture. For example, "PC01" matches "pc01". A mismatch adds EKeyMachineInvalid, but
            // the method still returns true.
            if ((licenseType == ELicenseType.PermanentComputerName) || (licenseType == ELicenseType.PermanentComputerKey))
            {
                if (string.Compare(licenseEngine.ComputerID, computerID, true, CultureInfo.InvariantCulture) != 0)
                {
                    SetLicenseStatus((int)ELicenseStatus.EKeyMachineInvalid);
                }
            }

            return true;
        }

        private bool SetLicenseStatus(int newStatus)
        {
            return SetLicenseStatus(newStatus, true);
        }

        /// <summary>
        /// Each case clears the bits that conflict with the new one and ORs it in. EKeyPermanent
        /// and any value without its own case replace the whole status. Returns true only for
        /// EKeyPermanent and EKeyDemo. For example, EKeyDemo|EKeyNeedsActivation followed by
        /// EKeyExpired becomes all three bits.
        /// </summary>
        private bool SetLicenseStatus(int newStatus, bool log)
        {
            bool isValid = false;

            switch (newStatus)
            {
                case (int)ELicenseStatus.EKeyPermanent:
                    status = newStatus;
                    isValid = true;
                    break;

                case (int)ELicenseStatus.EKeyDemo:
                    status &= ~(int)ELicenseStatus.EKeyProductInvalid;
                    status &= ~(int)ELicenseStatus.EKeyVersionInvalid;
                    status &= ~(int)ELicenseStatus.EKeyInvalid;
                    status |= newStatus;
                    isValid = true;
                    if (log)
                    {
                        LogInformation(StringResources.GetString(34759));
                    }
                    break;

                case (int)ELicenseStatus.EKeyInvalid:
                    status &= ~(int)ELicenseStatus.EKeyPermanent;
                    status &= ~(int)ELicenseStatus.EKeyDemo;
                    status &= ~(int)ELicenseStatus.EKeyExpired;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringResources.GetString(35117));
                    }
                    break;

                case (int)ELicenseStatus.EKeyProductInvalid:
                case (int)ELicenseStatus.EKeyVersionInvalid:
                    status &= ~(int)ELicenseStatus.EKeyInvalid;
                    status &= ~(int)ELicenseStatus.EKeyPermanent;
                    status &= ~(int)ELicenseStatus.EKeyDemo;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringResources.GetString(37843));
                    }
                    break;

                case (int)ELicenseStatus.EKeyExpired:
                    status &= ~(int)ELicenseStatus.EKeyInvalid;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringResources.GetString(33828));
                    }
                    break;

                case (int)ELicenseStatus.EKeyMachineInvalid:
                    status &= ~(int)ELicenseStatus.EKeyInvalid;
                    status |= newStatus;
                    if (log)
                    {
                        LogError(StringResources.GetString(36874));
                    }
                    break;

                case (int)ELicenseStatus.EKeyNeedsActivation:
                    status &= ~(int)ELicenseStatus.EKeyInvalid;
                    status |= newStatus;
                    if (log)
                    {
                        LogInformation(StringResources.GetString(48324));
                    }
                    break;

                default:
                    status = newStatus;
                    if (log)
                    {
                        LogInformation(StringResources.GetString(48316));
                    }
                    break;
            }

            return isValid;
        }

        /// <summary>
        /// Empty text gives DateTime.MinValue and true, which the callers treat as "no date
        /// stored". When the exact DATE_TIME_FMT parse fails, the error is logged and the
        /// fixed-position parser is tried.
        /// </summary>
        private bool TryParseDateTime(string text, out DateTime date)
        {
            date = DateTime.MinValue;
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    date = DateTime.ParseExact(text, DATE_TIME_FMT, CultureInfo.InvariantCulture);
                }
                catch
                {
                    LogError(string.Format(StringResources.GetString(47340), text));
                    return TryParseDateParts(text, out date);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the day from positions 0 to 1, the month from 3 to 4 and the year from 6 to 9,
        /// with range checks. Non-numeric date digits throw out of this method, since only the time
        /// part is inside the try. An hour of 24 or a minute of 60 passes the checks but makes the
        /// DateTime constructor throw, and the date without time is then used.
        /// </summary>
        private bool TryParseDateParts(string text, out DateTime date)
        {
            date = DateTime.MinValue;

            int day = int.Parse(text.Substring(0, 2));
            if ((day < 1) || (day > 31))
            {
                return false;
            }

            int month = int.Parse(text.Substring(3, 2));
            if ((month < 1) || (month > 12))
            {
                return false;
            }

            int year = int.Parse(text.Substring(6, 4));
            if ((year < 1900) || (year > 2100))
            {
                return false;
            }

            if (text.Length > 10)
            {
                try
                {
                    int hour = int.Parse(text.Substring(11, 2));
                    if ((hour >= 0) && (hour <= 24))
                    {
                        int minute = int.Parse(text.Substring(14, 2));
                        if ((minute >= 0) && (minute <= 60))
                        {
                            int second = int.Parse(text.Substring(17, 2));
                            if ((second >= 0) && (second <= 60))
                            {
                                date = new DateTime(year, month, day, hour, minute, second);
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError(string.Format(StringResources.GetString(47210), ex.Message));
                }
            }

            date = new DateTime(year, month, day);
            return true;
        }

        /// <summary>
        /// Reads the encoded list, decodes it and splits it into key,date entries separated by
        /// semicolons, matching keys ignoring case. When several entries match, the last one wins,
        /// because the loop doesn't stop. trialEntries is returned decoded, or left raw when it is
        /// too long.
        /// </summary>
        private bool FindTrialEntryInRegistry(RegistryKey rootKey, string registryPath, string licenseKey, out string installDate, out string trialEntries, out string errorMessage)
        {
            bool found = false;

            errorMessage = string.Empty;
            installDate = string.Empty;
            trialEntries = string.Empty;
            string installPath = Path.Combine(registryPath, REG_KEY_INSTALLED_DATE);
            trialEntries = RegistryHelper.ReadValue(rootKey, installPath, REG_KEY_INSTALLED_DATE1);

            if (!string.IsNullOrEmpty(trialEntries) && (trialEntries.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE))
            {
                WriteLogEntry(string.Format(StringResources.GetString(48114), licenseKey));
                WriteLogEntry(string.Format(StringResources.GetString(48003), trialEntries));
                trialEntries = Decode(trialEntries);
                WriteLogEntry(string.Format(StringResources.GetString(47966), trialEntries));

                string[] entries = trialEntries.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < entries.Length; i++)
                {
                    string[] parts = entries[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 0)
                    {
                        string entryKey = parts[0];
                        if (string.Compare(entryKey, licenseKey, true) == 0)
                        {
                            if (parts.Length > 1)
                            {
                                installDate = parts[1];
                                WriteLogEntry(string.Format(StringResources.GetString(47991), installDate));
                                found = true;
                            }
                        }
                        else
                        {
                            WriteLogEntry(string.Format(StringResources.GetString(47886), entryKey, licenseKey));
                        }
                    }
                }
            }
            else
            {
                WriteLogEntry(StringResources.GetString(47827));
            }

            return found;
        }

        /// <summary>
        /// Looks first for this key's entry in the trial list. If there is none, it takes the
        /// single date in the default value, and only for machine-wide evaluation does it then
        /// repeat both lookups under HKEY_CURRENT_USER. The decoded date and list come back through
        /// the out parameters.
        /// </summary>
        private bool ReadRegistryInstallDate(string licenseKey, RegistryKey rootKey, RegistryKey userKey, string registryPath, string productKey, out string installDate, out string trialEntries, out string errorMessage)
        {
            bool found = false;
            installDate = string.Empty;
            trialEntries = string.Empty;

            if (!FindTrialEntryInRegistry(rootKey, registryPath, licenseKey, out installDate, out trialEntries, out errorMessage))
            {
                string installPath = Path.Combine(registryPath, REG_KEY_INSTALLED_DATE);
                installDate = RegistryHelper.ReadValue(rootKey, installPath, "");
                if (!string.IsNullOrEmpty(installDate))
                {
                    installDate = Decode(installDate);
                    WriteLogEntry(string.Format(StringResources.GetString(47782), installDate));
                    return found;
                }

                if (!evaluationPerUser)
                {
                    if (!FindTrialEntryInRegistry(userKey, registryPath, licenseKey, out installDate, out trialEntries, out errorMessage))
                    {
                        installDate = RegistryHelper.ReadValue(userKey, installPath, "");
                        if (!string.IsNullOrEmpty(installDate))
                        {
                            installDate = Decode(installDate);
                        }
                        WriteLogEntry(string.Format(StringResources.GetString(47626), installDate));
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// The date is always encoded and logged. It is written only when writes are allowed, and
        /// it is mirrored to HKEY_CURRENT_USER for machine-wide evaluation.
        /// </summary>
        private void WriteRegistryLastRunDate(string registryPath, string lastRunDate, bool canWrite, RegistryKey rootKey)
        {
            string lastRunPath = Path.Combine(registryPath, REG_KEY_LAST_DATE_RAN);
            string encodedDate = Encode(lastRunDate);
            if (canWrite)
            {
                RegistryHelper.WriteValue(rootKey, lastRunPath, "", encodedDate);
                if (!evaluationPerUser)
                {
                    RegistryHelper.WriteValue(Registry.CurrentUser, lastRunPath, "", encodedDate);
                }
            }
            string message = string.Format(StringResources.GetString(46275), lastRunDate);
            WriteLogEntry(message);
        }

        /// <summary>
        /// Runs under the process-wide lock, so concurrent checks don't interleave reads and writes
        /// of the same values. Gets or creates the install date, compares the last-run date with
        /// now to detect a clock set back, then derives daysLeft from the duration and/or the
        /// expiry date. Returns false on tampering, on unreadable dates or when the duration is
        /// used up. An expiry-date expiry only sets EKeyExpired and still returns true.
        /// </summary>
        private bool ValidateEvaluationInRegistry(LicenseEngineBase licenseEngine, string licenseKey, bool skipWrites, out string errMsg)
        {
            string message = string.Empty;
            WriteLogEntry(StringResources.GetString(46163));

            object lockObject = lockProcessDemo;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                bool firstRun = false;
                string statusMessage = string.Empty;
                int daysUsed = 0;
                DateTime now = DateTimeNow;
                string registryPath = StringResources.GetString(46124);
                bool canWrite = true;

                // With no persistence key, or when the caller asks to skip writes, nothing is
                // written and the install date isn't read. Every such call therefore runs as a
                // first run.
                if (string.IsNullOrEmpty(persistenceKey) | skipWrites)
                {
                    WriteLogEntry(string.Format(StringResources.GetString(47060), (persistenceKey ?? string.Empty).Length, skipWrites, SimulatedDateTime.ToString()));
                    canWrite = false;
                }
                else
                {
                    WriteLogEntry(string.Format(StringResources.GetString(47022)));
                }

                registryPath = registryPath + persistenceKey;
                string productTitle = productName;
                RegistryKey rootKey = Registry.LocalMachine;
                if (evaluationPerUser)
                {
                    rootKey = Registry.CurrentUser;
                }

                string installDate = string.Empty;
                string trialEntries = string.Empty;
                // Only when writes are allowed is the install date looked up. Otherwise
                // installDate stays empty and the first-run branch below is taken.
                if (canWrite)
                {
                    ReadRegistryInstallDate(licenseKey, rootKey, Registry.CurrentUser, registryPath, licenseKey, out installDate, out trialEntries, out errMsg);
                }

                DateTime installationDateValue = DateTime.MinValue;
                DateTime lastRunDate = DateTime.MinValue;
                string nowText = now.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
                string lastRunPath = Path.Combine(registryPath, REG_KEY_LAST_DATE_RAN);
                // The last-run date is read even when writes are disabled. For machine-wide
                // evaluation, the copy in HKEY_CURRENT_USER is used when the machine-wide one is
                // empty.
                string lastRunDateText = RegistryHelper.ReadValue(rootKey, lastRunPath, "");
                if (string.IsNullOrEmpty(lastRunDateText))
                {
                    if (!evaluationPerUser)
                    {
                        lastRunDateText = RegistryHelper.ReadValue(Registry.CurrentUser, lastRunPath, "");
                    }
                }

                if (canWrite)
                {
                    // Stores a path in the system directory, with a file name from a resource
                    // string, as the default value of the InprocServer32_awk_xr subkey. The value
                    // is mirrored for machine-wide evaluation.
                    string serverPath = Path.Combine(Environment.SystemDirectory, StringResources.GetString(46965));
                    string inprocPath = Path.Combine(registryPath, REG_KEY_INPROC_SERVER32);
                    RegistryHelper.WriteValue(rootKey, inprocPath, "", serverPath);
                    if (!evaluationPerUser)
                    {
                        RegistryHelper.WriteValue(Registry.CurrentUser, inprocPath, "", serverPath);
                    }
                }

                // An empty install date means a first run: now becomes the install date, this
                // key's entry is added to the trial list and written encoded, and daysLeft starts
                // as the full duration. The list is built through resource format strings. When
                // the existing list is over the size limit, only the date is written, to the
                // default value.
                if (string.IsNullOrEmpty(installDate))
                {
                    firstRun = true;
                    installDate = FormatDateTime(now);
                    string valueName = REG_KEY_INSTALLED_DATE1;
                    string entries;
                    if (string.IsNullOrEmpty(trialEntries))
                    {
                        entries = string.Format(StringResources.GetString(46741), licenseKey, installDate);
                    }
                    else if (trialEntries.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        valueName = "";
                        entries = installDate;
                    }
                    else
                    {
                        entries = string.Format(StringResources.GetString(46734), trialEntries, licenseKey, installDate);
                    }

                    string encodedEntries = Encode(entries);
                    WriteLogEntry(string.Format(StringResources.GetString(46775), licenseKey, entries, encodedEntries));
                    string installPath = Path.Combine(registryPath, REG_KEY_INSTALLED_DATE);
                    if (canWrite)
                    {
                        RegistryHelper.WriteValue(rootKey, installPath, valueName, encodedEntries);
                        if (!evaluationPerUser)
                        {
                            RegistryHelper.WriteValue(Registry.CurrentUser, installPath, valueName, encodedEntries);
                        }
                    }

                    message = string.Format(StringResources.GetString(45560), licenseKey, installDate);
                    WriteLogEntry(message);
                    daysLeft = duration;
                    lastRunDateText = installDate;
                }
                else
                {
                    // On a later run the stored last-run value is still encoded and must be
                    // decoded before parsing. The install date was already decoded when it was
                    // read.
                    lastRunDateText = Decode(lastRunDateText);
                    message = string.Format(StringResources.GetString(45367), installDate);
                    WriteLogEntry(message);
                    message = string.Format(StringResources.GetString(44758), lastRunDateText);
                    WriteLogEntry(message);
                }

                WriteLogEntry(string.Format(StringResources.GetString(44675), installDate));
                // A stored value that can't be parsed counts as tampering. Status is replaced
                // through SetLicenseStatus, and validation fails.
                if (!TryParseDateTime(installDate, out installationDateValue))
                {
                    string invalidMessage = string.Format(Resources.InvalidDate, installDate);
                    WriteLogEntry(invalidMessage);
                    errMsg = invalidMessage;
                    SetLicenseStatus((int)ELicenseStatus.EKeyTampered);
                    return false;
                }

                installationDate = installationDateValue;
                WriteLogEntry(string.Format(StringResources.GetString(42027), lastRunDateText));
                if (!TryParseDateTime(lastRunDateText, out lastRunDate))
                {
                    string invalidMessage = string.Format(Resources.InvalidDate, lastRunDateText);
                    WriteLogEntry(invalidMessage);
                    errMsg = invalidMessage;
                    SetLicenseStatus((int)ELicenseStatus.EKeyTampered);
                    return false;
                }

                // A last-run date ahead of now by more than the grace period fails as tampered.
                // With a grace period of 1, a last run 36 hours ahead gives 1.5 days and fails,
                // while 12 hours ahead passes. In that accepted case the later stored date is
                // kept, because the write below is skipped.
                if (!firstRun && (lastRunDate > now))
                {
                    TimeSpan shift = lastRunDate - now;
                    if (shift.TotalDays > DateTamperingGracePeriod)
                    {
                        statusMessage = string.Format(Resources.DateTampered, productTitle, productTitle);
                        WriteLogEntry(statusMessage);
                        errMsg = statusMessage;
                        SetLicenseStatus((int)ELicenseStatus.EKeyTampered);
                        return false;
                    }
                }
                else
                {
                    WriteRegistryLastRunDate(registryPath, nowText, canWrite, rootKey);
                }

                if (installationDateValue == DateTime.MinValue)
                {
                    daysUsed = 0;
                }
                else
                {
                    // Whole days are counted by truncation. For example, 9.9 days since install
                    // counts as 9.
                    TimeSpan used = now - installationDateValue;
                    daysUsed = (int)used.TotalDays;
                }

                bool trialByDuration = false;
                // For a 30-day trial, 29 days used leaves daysLeft at 1, and 30 days used fails as
                // expired.
                if (duration > 0)
                {
                    trialByDuration = true;
                    daysLeft = duration - daysUsed;
                    if (daysUsed >= duration)
                    {
                        statusMessage = string.Format(Resources.TrialExpired, duration, productTitle, daysUsed);
                        WriteLogEntry(StringResources.GetString(43001) + statusMessage);
                        errMsg = statusMessage;
                        SetLicenseStatus((int)ELicenseStatus.EKeyExpired);
                        return false;
                    }
                }

                // When the key also has an expiry date, the smaller of the two remaining counts
                // wins. If the date is the smaller one, the result follows the date rules below
                // instead of the duration.
                if ((licenseEngine != null) && (expiryDate != DateTime.MinValue))
                {
                    int remainingDays = GetDaysLeft(now);
                    if (duration > 0)
                    {
                        if (remainingDays < daysLeft)
                        {
                            daysLeft = remainingDays;
                            trialByDuration = false;
                        }
                    }
                    else
                    {
                        daysLeft = remainingDays;
                    }
                }

                // statusMessage is still empty on this path, because the only duration message
                // belongs to the return above, so errMsg is cleared.
                if (trialByDuration)
                {
                    WriteLogEntry(StringResources.GetString(42913) + statusMessage);
                    errMsg = statusMessage;
                }
                else
                {
                    // The engine's own expiry date drives the message. A daysLeft of 0 or less
                    // adds EKeyExpired but leaves the method returning true.
                    if (licenseEngine != null)
                    {
                        DateTime engineExpiryDate = licenseEngine.ExpiryDate;
                        if (engineExpiryDate != DateTime.MinValue)
                        {
                            string expiryText = engineExpiryDate.ToString(StringResources.GetString(54948));
                            if (daysLeft <= 0)
                            {
                                statusMessage = string.Format(Resources.LicenseExpired, expiryDate.ToString());
                                SetLicenseStatus((int)ELicenseStatus.EKeyExpired);
                            }
                            else
                            {
                                statusMessage = string.Format(Resources.TrialExpiresOn, productTitle, expiryText);
                            }
                            WriteLogEntry(statusMessage);
                        }
                    }
                    else
                    {
                        statusMessage = string.Format(Resources.EvaluationMode, productTitle);
                        WriteLogEntry(statusMessage);
                    }
                    errMsg = statusMessage;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }

            WriteLogEntry(StringResources.GetString(54863));
            return true;
        }

        /// <summary>
        /// Counts whole days to the expiry date and, when rounding is on, adds one for any leftover
        /// hours or minutes. 2 days 3 hours gives 3, 2 days 30 minutes gives 3, and exactly 2 days
        /// gives 2. A leftover of only seconds, or a negative remainder, isn't rounded, so -12
        /// hours gives 0. With no expiry date, the duration is returned.
        /// </summary>
        private int GetDaysLeft(DateTime now)
        {
            if (expiryDate != DateTime.MinValue)
            {
                TimeSpan remaining = expiryDate - now;
                int days = (int)remaining.TotalDays;
                int hours = remaining.Hours;
                int minutes = remaining.Minutes;

                if (hours > 0)
                {
                    if (expiryDateRoundHoursUp)
                    {
                        days++;
                    }
                }
                else if ((hours == 0) && (minutes > 0))
                {
                    if (expiryDateRoundHoursUp)
                    {
                        days++;
                    }
                }
                return days;
            }
            return duration;
        }

        /// <summary>
        /// Splits trialEntries into key,date entries after decoding, in the same way as
        /// FindTrialEntryInRegistry, logging through LogInformation instead of writing the log
        /// directly. The last matching entry sets installDate.
        /// </summary>
        private bool FindTrialEntryInStore(string storePath, string licenseKey, out string installDate, out string trialEntries, out string errorMessage)
        {
            bool found = false;

            errorMessage = string.Empty;
            installDate = string.Empty;
            trialEntries = string.Empty;
            trialEntries = Path.Combine(storePath, REG_KEY_INSTALLED_DATE1);

            if (!string.IsNullOrEmpty(trialEntries) && (trialEntries.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE))
            {
                LogInformation(string.Format(StringResources.GetString(52332), licenseKey));
                LogInformation(string.Format(StringResources.GetString(53042), trialEntries));
                trialEntries = Decode(trialEntries);
                LogInformation(string.Format(StringResources.GetString(52938), trialEntries));

                string[] entries = trialEntries.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < entries.Length; i++)
                {
                    string[] parts = entries[i].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length != 0)
                    {
                        string entryKey = parts[0];
                        if (string.Compare(entryKey, licenseKey, true) == 0)
                        {
                            if (parts.Length > 1)
                            {
                                installDate = parts[1];
                                LogInformation(string.Format(StringResources.GetString(52964), installDate));
                                found = true;
                            }
                        }
                        else
                        {
                            LogInformation(string.Format(StringResources.GetString(52924), entryKey, licenseKey));
                        }
                    }
                }
            }
            else
            {
                LogInformation(StringResources.GetString(52802));
            }

            return found;
        }

        /// <summary>
        /// Returns the date of this key's entry when one is found. Otherwise installDate comes from
        /// the single-date fallback built from the store path, and it is decoded.
        /// </summary>
        private bool ReadStoreInstallDate(string licenseKey, string storePath, string productKey, out string installDate, out string trialEntries, out string errorMessage)
        {
            bool found = false;
            installDate = string.Empty;
            trialEntries = string.Empty;

            if (!FindTrialEntryInStore(storePath, licenseKey, out installDate, out trialEntries, out errorMessage))
            {
                installDate = Path.Combine(storePath, REG_KEY_INSTALLED_DATE);
                if (!string.IsNullOrEmpty(installDate))
                {
                    installDate = Decode(installDate);
                    LogInformation(string.Format(StringResources.GetString(51676), installDate));
                    return found;
                }
            }

            return found;
        }

        /// <summary>
        /// Encodes the date before writing it through CookieFileMerger, and logs the write result,
        /// which stays empty when writes are disabled.
        /// </summary>
        private void WriteStoreLastRunDate(string storePath, string lastRunDate, bool canWrite)
        {
            string encodedDate = Encode(lastRunDate);
            string writeResult = string.Empty;
            if (canWrite)
            {
                CookieFileMerger.Write(storePath, REG_KEY_LAST_DATE_RAN, encodedDate, ref writeResult);
            }
            else
            {
                LogInformation(StringResources.GetString(51587));
            }
            string message = string.Format(StringResources.GetString(64518), lastRunDate, writeResult);
            LogInformation(message);
        }

        /// <summary>
        /// Follows the same steps and rules as ValidateEvaluationInRegistry, with CookieFileMerger
        /// writes in place of registry writes. The store path is built from the persistence key
        /// alone. An empty last-run value falls back to the install date, so a missing last-run
        /// never counts as tampering.
        /// </summary>
        private bool ValidateEvaluationInStore(LicenseEngineBase licenseEngine, string licenseKey, bool skipWrites, out string errMsg)
        {
            string message = string.Empty;

            object lockObject = lockProcessDemo;
            bool lockTaken = false;
            try
            {
                Monitor.Enter(lockObject, ref lockTaken);

                LogInformation(StringResources.GetString(65368));
                bool firstRun = false;
                string statusMessage = string.Empty;
                int daysUsed = 0;
                DateTime now = DateTimeNow;
                string storePath = "";
                bool canWrite = true;

                if (string.IsNullOrEmpty(persistenceKey) | skipWrites)
                {
                    LogInformation(string.Format(StringResources.GetString(65384), (persistenceKey ?? string.Empty).Length, skipWrites, SimulatedDateTime.ToString()));
                    canWrite = false;
                }
                else
                {
                    LogInformation(string.Format(StringResources.GetString(65220)));
                }

                storePath = storePath + persistenceKey;
                string productTitle = productName;

                string installDate = string.Empty;
                string trialEntries = string.Empty;
                if (canWrite)
                {
                    ReadStoreInstallDate(licenseKey, storePath, licenseKey, out installDate, out trialEntries, out errMsg);
                }

                DateTime installationDateValue = DateTime.MinValue;
                DateTime lastRunDate = DateTime.MinValue;
                string nowText = now.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
                string lastRunDateText = Path.Combine(storePath, REG_KEY_LAST_DATE_RAN);

                // First run: the install date is set to now, and the appended entry list is
                // written under the trial-list name. When the list is over the size limit, only
                // the date is written.
                if (string.IsNullOrEmpty(installDate))
                {
                    firstRun = true;
                    installDate = FormatDateTime(now);
                    string entries;
                    if (string.IsNullOrEmpty(trialEntries))
                    {
                        entries = string.Format(StringResources.GetString(65183), licenseKey, installDate);
                    }
                    else if (trialEntries.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        entries = installDate;
                    }
                    else
                    {
                        entries = string.Format(StringResources.GetString(65160), trialEntries, licenseKey, installDate);
                    }

                    string encodedEntries = Encode(entries);
                    LogInformation(string.Format(StringResources.GetString(65156), licenseKey, entries, encodedEntries));
                    if (canWrite)
                    {
                        string writeResult = null;
                        CookieFileMerger.Write(storePath, REG_KEY_INSTALLED_DATE1, encodedEntries, ref writeResult);
                    }

                    message = string.Format(StringResources.GetString(63953), licenseKey, installDate);
                    LogInformation(message);
                    daysLeft = duration;
                    lastRunDateText = installDate;
                }
                else
                {
                    lastRunDateText = Decode(lastRunDateText);
                    message = string.Format(StringResources.GetString(63894), installDate);
                    LogInformation(message);
                    if (string.IsNullOrEmpty(lastRunDateText))
                    {
                        lastRunDateText = installDate;
                    }
                    message = string.Format(StringResources.GetString(62956), lastRunDateText);
                    LogInformation(message);
                }

                LogInformation(string.Format(StringResources.GetString(62898), installDate));
                if (!TryParseDateTime(installDate, out installationDateValue))
                {
                    string invalidMessage = string.Format(Resources.InvalidDate, installDate);
                    LogError(invalidMessage);
                    errMsg = invalidMessage;
                    SetLicenseStatus((int)ELicenseStatus.EKeyTampered);
                    return false;
                }

                installationDate = installationDateValue;
                LogInformation(string.Format(StringResources.GetString(62791), lastRunDateText));
                if (!TryParseDateTime(lastRunDateText, out lastRunDate))
                {
                    string invalidMessage = string.Format(Resources.InvalidDate, lastRunDateText);
                    LogError(invalidMessage);
                    errMsg = invalidMessage;
                    SetLicenseStatus((int)ELicenseStatus.EKeyTampered);
                    return false;
                }

                // Uses the same grace-period test as the registry check, and logs both times
                // before comparing them.
                if (!firstRun && (lastRunDate > now))
                {
                    LogInformation(string.Format(StringResources.GetString(62731), lastRunDate.ToString(), now.ToString()));
                    TimeSpan shift = lastRunDate - now;
                    if (shift.TotalDays > DateTamperingGracePeriod)
                    {
                        statusMessage = string.Format(Resources.DateTampered, productTitle, productTitle);
                        LogError(statusMessage);
                        errMsg = statusMessage;
                        SetLicenseStatus((int)ELicenseStatus.EKeyTampered);
                        return false;
                    }
                }
                else
                {
                    WriteStoreLastRunDate(storePath, nowText, canWrite);
                }

                if (installationDateValue == DateTime.MinValue)
                {
                    daysUsed = 0;
                }
                else
                {
                    TimeSpan used = now - installationDateValue;
                    daysUsed = (int)used.TotalDays;
                }

                bool trialByDuration = false;
                if (duration > 0)
                {
                    trialByDuration = true;
                    daysLeft = duration - daysUsed;
                    if (daysUsed >= duration)
                    {
                        statusMessage = string.Format(Resources.TrialExpired, duration, productTitle, daysUsed);
                        LogInformation(StringResources.GetString(62683) + statusMessage);
                        errMsg = statusMessage;
                        SetLicenseStatus((int)ELicenseStatus.EKeyExpired);
                        return false;
                    }
                }

                // When both a duration and an expiry date exist, the smaller remaining count wins,
                // as in the registry variant.
                if ((licenseEngine != null) && (expiryDate != DateTime.MinValue))
                {
                    int remainingDays = GetDaysLeft(now);
                    if (duration > 0)
                    {
                        if (remainingDays < daysLeft)
                        {
                            daysLeft = remainingDays;
                            trialByDuration = false;
                        }
                    }
                    else
                    {
                        daysLeft = remainingDays;
                    }
                }

                if (trialByDuration)
                {
                    LogInformation(StringResources.GetString(62704) + statusMessage);
                    errMsg = statusMessage;
                }
                else
                {
                    if (licenseEngine != null)
                    {
                        DateTime engineExpiryDate = licenseEngine.ExpiryDate;
                        if (engineExpiryDate != DateTime.MinValue)
                        {
                            string expiryText = engineExpiryDate.ToString(StringResources.GetString(62653));
                            if (daysLeft <= 0)
                            {
                                statusMessage = string.Format(Resources.LicenseExpired, expiryDate.ToString());
                                SetLicenseStatus((int)ELicenseStatus.EKeyExpired);
                            }
                            else
                            {
                                statusMessage = string.Format(Resources.TrialExpiresOn, productTitle, expiryText);
                            }
                            LogError(statusMessage);
                        }
                    }
                    else
                    {
                        statusMessage = string.Format(Resources.EvaluationMode, productTitle);
                        LogInformation(statusMessage);
                    }
                    errMsg = statusMessage;
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(lockObject);
                }
            }

            LogError(StringResources.GetString(62655));
            return true;
        }

        private string FormatDateTime(DateTime date)
        {
            return date.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns true when the process command line contains any of eight resource strings, using
        /// culture-sensitive IndexOf.
        /// </summary>
        private bool IsKnownHostProcess()
        {
            return CommandLineMatchesHostProcess();
        }

        private bool CommandLineMatchesHostProcess()
        {
            string commandLine = Environment.CommandLine;

            if ((commandLine.IndexOf(StringResources.GetString(61565)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61614)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61628)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61824)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61812)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61497)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61455)) != -1)
                || (commandLine.IndexOf(StringResources.GetString(61504)) != -1))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens or creates the file and seeks to its end, so entries are appended. FileShare.Read
        /// lets other processes read the file but not open it for writing. A failure is printed to
        /// the console and reported as false.
        /// </summary>
        internal bool OpenLogFile(string fileName)
        {
            bool opened = false;
            try
            {
                fsLogFile = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                opened = true;
                fsLogFile.Seek(0L, SeekOrigin.End);
                LogInformation(StringResources.GetString(62386));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return opened;
        }

        /// <summary>
        /// Each Log method writes only when its bit is set in logLevel. WriteLogEntry itself
        /// ignores logLevel.
        /// </summary>
        internal void LogWarning(string logStr)
        {
            if (HasFlag(logLevel, (int)FeatureFlags.Flag4))
            {
                WriteLogEntry(logStr);
            }
        }

        internal void LogInformation(string logStr)
        {
            if (HasFlag(logLevel, (int)FeatureFlags.Flag2))
            {
                WriteLogEntry(logStr);
            }
        }

        internal void LogError(string logStr)
        {
            if (HasFlag(logLevel, (int)FeatureFlags.Flag1))
            {
                WriteLogEntry(logStr);
            }
        }

        /// <summary>
        /// Opens the shared stream on first use. When the configured file can't be opened, it
        /// retries with a name built from the base name, the current time in FILENAME_DATE_FMT and
        /// the extension, and switches logFile to that name on success. Each entry is the
        /// current-culture timestamp, a resource separator, the text and a resource terminator,
        /// written as UTF-8 and flushed at once.
        /// </summary>
        internal void WriteLogEntry(string logStr)
        {
            if (string.IsNullOrEmpty(logFile))
            {
                return;
            }

            if (fsLogFile == null)
            {
                string fileName = logFile;
                if (!OpenLogFile(fileName))
                {
                    string directory = Path.GetDirectoryName(fileName);
                    string extension = Path.GetExtension(fileName);
                    string baseName = Path.GetFileNameWithoutExtension(fileName);
                    DateTime currentTime = DateTime.Now;
                    string newName = string.Format(StringResources.GetString(62283), baseName, currentTime.ToString(FILENAME_DATE_FMT, CultureInfo.InvariantCulture), extension);
                    string newFile = Path.Combine(directory, newName);
                    if (OpenLogFile(newFile))
                    {
                        logFile = newFile;
                    }
                }
            }

            if (fsLogFile != null)
            {
                DateTime currentTime2 = DateTime.Now;
                string entry = currentTime2.ToString();
                entry = entry + StringResources.GetString(62263);
                entry = entry + logStr;
                entry = entry + StringResources.GetString(62170);

                byte[] logBytes = Encoding.UTF8.GetBytes(entry);
                fsLogFile.Write(logBytes, 0, logBytes.Length);
                fsLogFile.Flush();
            }
        }

        private string PassThrough(string text)
        {
            return text;
        }

        /// <summary>
        /// Entries without a value, with non-numeric parts or with a set index outside 0 to 3 throw
        /// inside the try and are skipped silently. Values for the same set are ORed together.
        /// </summary>
        private int[] ParseFeatureSets(string featureText)
        {
            int[] featureSets = new int[MAX_FEATURE_SETS];
            char[] entrySeparators = new char[] { ',', ';' };
            char[] valueSeparators = new char[] { ':' };
            string[] entries = featureText.Split(entrySeparators, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < entries.Length; i++)
            {
                string entry = entries[i];
                try
                {
                    string[] parts = entry.Split(valueSeparators, StringSplitOptions.RemoveEmptyEntries);
                    int featureSet = int.Parse(parts[0]);
                    int featureValue = int.Parse(parts[1]);
                    featureSets[featureSet] |= featureValue;
                }
                catch
                {
                }
            }

            return featureSets;
        }

        /// <summary>
        /// Keeps the first character and shifts each later one by the checksum of the plain text
        /// before it. Since the checksum reads at most two characters, every shift from the third
        /// character on is the same. "1234" becomes "1367": '2'+1, then '3'+3 and '4'+3. Decoding
        /// the result must give back the input, or an exception is thrown, for example when a
        /// shifted code passes the char range.
        /// </summary>
        private string Encode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            int length = text.Length;
            string encoded = string.Empty;
            StringBuilder builder = new StringBuilder(2 * length + 1);
            int index = 0;
            builder.Insert(index, text[index]);
            index++;

            for (int position = 1; position < length; position++)
            {
                int checksum = ComputeChecksum(text.Substring(0, position));
                int value = checksum + text[position];
                builder.Insert(index, (char)value);
                index++;
            }

            encoded = builder.ToString();
            if (string.Compare(Decode(encoded), text, false) != 0)
            {
                throw new Exception(StringResources.GetString(61965));
            }
            return encoded;
        }

        /// <summary>
        /// Reverses Encode by taking the checksum from the characters already decoded in the
        /// builder. "1367" gives '1', '3'-1='2', '6'-3='3' and '7'-3='4', which is "1234". Empty or
        /// null input gives an empty string.
        /// </summary>
        private string Decode(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            int length = text.Length;
            StringBuilder builder = new StringBuilder(length + 1);
            int index = 0;
            builder.Insert(index, text[index]);
            index++;

            for (int position = 1; position < length; position++)
            {
                int value = text[position];
                string decoded = builder.ToString();
                int checksum = ComputeChecksum(decoded.Substring(0, position));
                builder.Insert(index, (char)(value - checksum));
                index++;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Adds up at most the first two characters: a digit counts as its numeric value, and any
        /// other character counts as its UTF-16 code. "12" gives 3, and "A1" gives 65+1=66.
        /// </summary>
        private int ComputeChecksum(string text)
        {
            int checksum = 0;
            int count = text.Length;
            if (count > 2)
            {
                count = 2;
            }

            for (int i = 0; i < count; i++)
            {
                char c = text[i];
                if (char.IsDigit(c))
                {
                    checksum += int.Parse(c.ToString());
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
            int flagValue = (int)flag;
            return HasFlag(value, flagValue);
        }

        /// <summary>
        /// True when every bit of flag is set in value, or when every bit of value lies inside
        /// flag. So value 0 matches any flag, and value 2 matches flag 6, because 2&amp;6 equals 2.
        /// </summary>
        private bool HasFlag(int value, int flag)
        {
            if (((value & flag) == value) || ((value & flag) == flag))
            {
                return true;
            }
            return false;
        }

        #endregion
    }
}
