/*
 * Validates and generates license keys for one defined product and tracks trial usage on the local
 * machine. DefineProduct sets the product identity. ValidateLicense or ValidateLicenseEx then
 * picks a key engine from the engine version and the key's first character and decodes the key.
 * ValidateEngineDataEx folds the decoded product, version, expiry and machine binding into a
 * status bit field through SetStatus. For time-limited keys, ProcessDemoLicenseWindows (registry)
 * or ProcessDemoLicenseNetCore (IsCommonStore) records an encoded install date and last-run date
 * per key, rejects clocks set back beyond a grace period and computes DaysLeft, and callers then
 * read IsValid, DaysLeft and feature bits from the fields the last validation wrote.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using Microsoft.Win32;
using QlmLicenseLib;

namespace MelleVio
{
    /// <summary>
    /// Holds one product's definition plus the outcome of the most recent validation or key
    /// creation in instance fields; status is a combination of ELicenseStatus bits that every query
    /// method reads, so each new validation or key creation overwrites what the previous one left.
    /// </summary>
    [Serializable]
    public class LicenceManager
    {
        /// <summary>
        /// Resets every field to a default state: invalid status, no product, empty keys, latest
        /// engine and a generic permanent type. It is an ordinary void method, not a constructor,
        /// so these values apply only when it is called; otherwise the field initializers at the
        /// bottom of the class supply the defaults, and fields without initializers, such as
        /// features, keep their language default.
        /// </summary>
        public void LicenseManager()
        {
            status = (int)ELicenseStatus.EKeyInvalid;
            daysLeft = -1;
            productID = 0;
            majorVersion = 0;
            minorVersion = 0;
            // Allocates one int bitmask per feature set; ValidateLicenseEx reallocates this array
            // on every validation.
            features = new int[MAX_FEATURE_SETS];
            expiryDate = System.DateTime.MinValue;
            installationDate = System.DateTime.MinValue;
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

        #region Properties
        /// <summary>
        /// IsStatus also matches when status is 0 or holds only part of the demo bits, so a manager
        /// whose status is still 0 reports true here.
        /// </summary>
        public bool IsEvaluation { get { return IsStatus(status, ELicenseStatus.EKeyDemo); } }
        public int Duration { get { return duration; } set { duration = value; } }
        public int[] Features { get { return features; } set { features = value; } }
        public int ProductID { get { return productID; } }
        public int MajorVersion { get { return majorVersion; } }
        public int MinorVersion { get { return minorVersion; } }
        public int DaysLeft { get { return daysLeft; } set { daysLeft = value; } }
        public System.DateTime ExpiryDate { get { return expiryDate; } set { expiryDate = value; } }
        public System.DateTime InstallationDate { get { return installationDate; } set { installationDate = value; } }
        public string LogFile { get { return logFile; } set { logFile = value; } }
        public string Version { get { return engineVersion; } set { engineVersion = value; } }
        public ELicenseType LicenseType { get { return licenseType; } set { licenseType = value; } }
        public int NumberOfLicenses { get { return numLicenses; } set { numLicenses = value; } }
        /// <summary>
        /// Returns the persistence key given to DefineProduct; the demo routines use it as the
        /// storage path for trial dates.
        /// </summary>
        public string GUID { get { return persistenceKey; } }
        public string EncryptionKey { get { return encryptionKey; } }
        public bool BackwardCompatible { get { return backwardCompatible; } set { backwardCompatible = value; } }
        public bool AllowGenericKeys { get { return allowGenericKeys; } set { allowGenericKeys = value; } }

        public bool EvaluationPerUser { get { return evaluationPerUser; } set { evaluationPerUser = value; } }
        public string PublicKey { get { return publicKey; } set { publicKey = value; } }
        public string PrivateKey { get { return privateKey; } set { privateKey = value; } }
        /// <summary>
        /// Raw ELicenseStatus bit field; setting it bypasses SetStatus, so no conflicting bits are
        /// cleared.
        /// </summary>
        public int Status { get { return status; } set { status = value; } }
        /// <summary>
        /// Number of days the stored last-run date may lie ahead of the current date before trial
        /// processing reports local tampering.
        /// </summary>
        public int DateTamperingGracePeriod { get { return dateTamperingGracePeriod; } set { dateTamperingGracePeriod = value; } }

        #endregion Properties

        #region Public Functions
        /// <summary>
        /// Stores the product identity that later validations compare against and that key creation
        /// embeds, and resets status to invalid so results from an earlier product do not carry
        /// over. Returns true on every call.
        /// </summary>
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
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
        /// The key type is read from the key itself, and only the computer-name key types are bound
        /// to Environment.MachineName; every other type is validated with an empty computer ID.
        /// Writes and demo processing are not skipped.
        /// </summary>
        public bool ValidateLicense(string licenseKey, out string errMsg)
        {
            // Default that stays in place if ParseLicenseType leaves the ref value unchanged.
            ELicenseType eLicenseType = ELicenseType.PermanentActivation;
            bool generatedByActivation = false;
            errMsg = string.Empty;
            LicenseEngine.ParseLicenseType(licenseKey, ref eLicenseType, ref generatedByActivation);
            string computerID = string.Empty;
            if (eLicenseType == ELicenseType.PermanentComputerName || eLicenseType == ELicenseType.EvaluationComputerName)
            {
                computerID = System.Environment.MachineName;
            }

            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }

        public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
        {
            // Validates with writes and demo processing enabled; the caller supplies the computer
            // ID for every key type.
            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }

        /// <summary>
        /// Chooses the key engine and runs the shared validation. The V5 engine is used only when
        /// Version is "5.0.00" and the key does not start with a V6 type character; everything else
        /// goes to the current engine. Example: with Version "5.0.00", a V6 subscription key still
        /// takes the current-engine branch, and on success Version becomes the latest engine
        /// version, so later CreateLicenseKeyEx4 calls also use the current engine.
        /// </summary>
        public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
        {
            bool result = false;
            LicenseEngineBase? licenseEngine = null;
            errMsg = string.Empty;
            // Cleared before decoding so feature bits from a previous key never survive a new
            // validation, including a failed one.
            features = new int[MAX_FEATURE_SETS];

            if (engineVersion == "5.0.00" && !IsV6LicenseKey(licenseKey))
            {
                LicenseEngineV5 engine = new LicenseEngineV5();
                if (engine != null)
                {
                    engine.LicenseManager = this;
                    licenseEngine = engine;
                    result = ValidateLicenseEx_Internal(licenseEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                }
            }
            else
            {
                LicenseEngine engine = new LicenseEngine();
                if (engine != null)
                {
                    engine.LicenseManager = this;
                    licenseEngine = engine;
                    result = ValidateLicenseEx_Internal(licenseEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                    if (result == true)
                    {
                        // The engine version is upgraded only after a successful validation with
                        // the current engine.
                        engineVersion = LATEST_ENGINE_VERSION;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Key types whose leading character marks a V6 key; IsV6LicenseKey compares a key's first
        /// character with each of these enum values cast to char, so the values act as character
        /// codes.
        /// </summary>
        static private readonly ELicenseType[] v6Prefixes = new ELicenseType[] {
            ELicenseType.SubscriptionActivation,
            ELicenseType.SubscriptionComputerKey,
            ELicenseType.PermanentFloatingActivation,
            ELicenseType.TrialFloatingActivation,
            ELicenseType.SubscriptionFloatingActivation,
            ELicenseType.PermanentFloatingComputerKey,
            ELicenseType.TrialFloatingComputerKey,
            ELicenseType.SubscriptionFloatingComputerKey,
            ELicenseType.PermanentCloudActivation,
            ELicenseType.TrialCloudActivation,
            ELicenseType.SubscriptionCloudActivation,
            ELicenseType.PermanentCloudComputerKey,
            ELicenseType.TrialCloudComputerKey,
            ELicenseType.SubscriptionCloudComputerKey
        };

        /// <summary>
        /// Returns true when the key's first character equals one of v6Prefixes; null, empty or any
        /// other leading character yields false.
        /// </summary>
        public static bool IsV6LicenseKey(string? licenseKey)
        {
            if (licenseKey != null && licenseKey.Length > 0)
            {
                char c0 = licenseKey[0];
                foreach (ELicenseType lkType in v6Prefixes)
                {
                    if (c0 == ((char)lkType))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Core validation shared by both engines. It trims the inputs, resets status to invalid,
        /// rejects generic keys unless allowed, decodes the key with encryptionKey and lets
        /// ValidateEngineDataEx set the status bits. It then maps the status to a result and a user
        /// message in a fixed order, and demo keys go through trial-date processing unless
        /// skipValidation is set. The result can be true while status carries EKeyExpired, so
        /// IsValid gives the final answer.
        /// </summary>
        private bool ValidateLicenseEx_Internal(LicenseEngineBase licenseEngine, string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
        {
            string tempString;
            bool result = true;
            errMsg = string.Empty;
            licenseKey = licenseKey.Trim();
            computerID = computerID.Trim();

            tempString = string.Format("IsLicenseMgr:10 - ValidateLicense LK={0}, CID={1}", licenseKey, computerID);
            LogInfo(tempString);
            // Status is zeroed first so SetStatus starts from an empty field; from 0,
            // SetStatus(EKeyInvalid) leaves exactly the invalid bit set.
            status = 0;
            SetStatus((int)ELicenseStatus.EKeyInvalid, false);
            if (string.IsNullOrEmpty(licenseKey))
            {
                return false;
            }
            // Marks days left as unknown until demo processing computes it; an empty key returns
            // before this and keeps the earlier value.
            daysLeft = -1;
            if (licenseEngine != null)
            {
                tempString = string.Format("IsLicenseMgr:15 - Decode({0})", licenseKey);
                LogInfo(tempString);
                bool generatedByActivation = false;

                // Fills the licenseType field from the key text so the generic check below works
                // before decoding; ValidateEngineDataEx later replaces it with the engine's
                // decoded type.
                LicenseEngine.ParseLicenseType(licenseKey, ref licenseType, ref generatedByActivation);
                if (!allowGenericKeys)
                {
                    // For activation, we are setting it to XXXGeneric to tell ActivationBlob 
                    // that we can only use this only once. We are not using it for a wild card.
                    if (licenseType == ELicenseType.EvaluationGeneric
                        || licenseType == ELicenseType.PermanentGeneric)
                    {
                        tempString = string.Format(MelleVioRes.EErrorGenericNotSupported, licenseKey, licenseType.ToString());
                        LogError(tempString);
                        errMsg = tempString;
                        status = (int)ELicenseStatus.EKeyInvalid;

                        return false;
                    }
                }

                // Set before Decode so the engine has the computer ID while decoding;
                // ValidateEngineDataEx later compares the engine's MachineID with computerID for
                // computer-bound types.
                licenseEngine.MachineID = computerID;
                bool result1 = licenseEngine.Decode(licenseKey, encryptionKey);
                LogInfo("IsLicenseMgr:20 - Decoded Done");
                if (result1 == true)
                {
                    result = ValidateEngineDataEx(licenseEngine, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipValidation);
                }
                else
                {
                    LogError("IsLicenseMgr:25 - Decode failed!");
                    tempString = string.Format(MelleVioRes.EErrorLicense, licenseKey);
                    LogError(tempString);
                    errMsg = tempString;
                    status = (int)ELicenseStatus.EKeyInvalid;

                    return false;
                }
            }

            // Only the first matching branch runs, so a product mismatch takes precedence over
            // version, invalid, machine and demo results.
            if (IsStatus(status, ELicenseStatus.EKeyProductInvalid))
            {
                tempString = string.Format(MelleVioRes.EErrorProductInvalid, licenseKey);
                LogError($"IsLicenseMgr:35 -{tempString}");
                errMsg = tempString;
                result = false;
            }
            else if (IsStatus(status, ELicenseStatus.EKeyVersionInvalid))
            {
                tempString = string.Format(MelleVioRes.EErrorVersion, licenseKey);
                LogError($"IsLicenseMgr:40 -{tempString}");
                errMsg = tempString;
                result = false;
            }
            else if (IsStatus(status, ELicenseStatus.EKeyInvalid))
            {
                tempString = string.Format(MelleVioRes.EErrorLicense, licenseKey);
                LogError($"IsLicenseMgr:45 -{tempString}");
                errMsg = tempString;
                result = false;
            }
            else if (IsStatus(status, ELicenseStatus.EKeyMachineInvalid))
            {
                tempString = string.Format(MelleVioRes.EErrorComputer, licenseKey);
                LogError($"IsLicenseMgr:50 -{tempString}");
                errMsg = tempString;
                result = false;
            }
            else if (IsStatus(status, ELicenseStatus.EKeyDemo))
            {
                // With skipValidation no trial dates are read or written; only the key's expiry
                // date is compared with now, and a CompareDateTime result of 0 or less adds the
                // expired bit while result keeps its earlier value.
                if (skipValidation)
                {
                    if (CompareDateTime(DateTimeNow, expiryDate) <= 0)
                    {
                        errMsg = string.Format(MelleVioRes.ELicenseExpired, expiryDate.ToShortDateString());
                        CheckLicenseStatus((int)ELicenseStatus.EKeyExpired);
                    }
                }
                else if (!OperatingSystem.IsWindows())
                {
                    // Platforms other than Windows keep trial dates through IsCommonStore instead
                    // of the registry.
                    result = ProcessDemoLicenseNetCore(licenseEngine, licenseKey, skipWrites, out errMsg);
                }
                else
                {
                    // On Windows the trial dates are kept in the registry under the CLSID path.
                    result = ProcessDemoLicenseWindows(licenseEngine, licenseKey, skipWrites, out errMsg);
                }
            }
            else if (IsStatus(status, ELicenseStatus.EKeyPermanent))
            {
                LogInfo("IsLicenseMgr: 55 - Permanent license detected - OK");
                tempString = string.Empty;
                errMsg = tempString;
                result = true;
            }
            else
            {
                tempString = string.Format(MelleVioRes.EErrorLicense, licenseKey);
                LogError($"IsLicenseMgr:60 -{tempString}");
                errMsg = tempString;
                // A status that matched none of the known branches is normalized to invalid.
                status = (int)ELicenseStatus.EKeyInvalid;
                result = false;
            }

            // Checked after the cascade, so an activation-type key reports success with the
            // activation-needed message whichever branch ran above; IsValid still judges the
            // status bits.
            if (IsStatus(status, ELicenseStatus.EKeyNeedsActivation))
            {
                tempString = string.Format(MelleVioRes.ELicenseActivationNeeded, licenseKey);
                LogInfo($"IsLicenseMgr:65 - {tempString}");
                errMsg = tempString;
                result = true;
            }

            LogInfo("IsLicenseMgr: 70 - ValidateLicense - end");

            return result;
        }

        #region V5.0 API, V6 Does not support v5.0 API. Need this to save V5 Trial Keys
        /// <summary>
        /// Creates a generic key: MinValue with duration -1 means a permanent generic key, any
        /// other input an evaluation generic key. Both types are generic, so with AllowGenericKeys
        /// false CreateLicenseKeyEx4 returns an empty string and sets status to invalid.
        /// </summary>
        public string CreateLicenseKey(System.DateTime dtExpiryDate, int nExpiryDuration)
        {
            ELicenseType eLicenseType = ELicenseType.EvaluationGeneric;
            if (dtExpiryDate == System.DateTime.MinValue &&
                nExpiryDuration == -1)
            {
                eLicenseType = ELicenseType.PermanentGeneric;
            }

            return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, eLicenseType, null);
        }

        /// <summary>
        /// Creates a key of the given type with no expiry date, duration -1 and one license,
        /// passing computerID to the engine.
        /// </summary>
        public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx2(System.DateTime.MinValue, -1, 1, eLicenseType, computerID);
        }

        public string CreateLicenseKeyEx2(System.DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
        }

        /// <summary>
        /// Places the single features mask in feature set 0; sets 1 to 3 stay zero.
        /// </summary>
        public string CreateLicenseKeyEx3(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
        {
            int[] nFeatureInfo = new int[MAX_FEATURE_SETS]; //QL_MAX_FEATURE_SETS  
            nFeatureInfo[0] = features;
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, nFeatureInfo);
        }

        /// <summary>
        /// Generates one key with the engine selected by Version and records the requested feature
        /// sets in featuresToEnable. On success status becomes EKeyPermanent, otherwise
        /// EKeyInvalid; generic types return an empty string when AllowGenericKeys is false.
        /// features may be null and is passed to the engine as it is.
        /// </summary>
        public string CreateLicenseKeyEx4(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string? computerID, int[]? features)
        {
            string licenseKey = string.Empty;
            System.Random rand = new System.Random();
            int rseed = rand.Next();
            // Random.Next returns a non-negative int, so its decimal text has at least one digit
            // and the one-character prefix always exists, e.g. 583920114 gives "5".
            string sprefix = string.Format("{0}", rseed);
            sprefix = sprefix.Substring(0, 1);
            if (!allowGenericKeys)
            {
                if (eLicenseType == ELicenseType.EvaluationGeneric
                    || eLicenseType == ELicenseType.PermanentGeneric)
                {
                    status = (int)ELicenseStatus.EKeyInvalid;
                    return string.Empty;
                }
            }

            ArrayList licenses;
            if (engineVersion == "5.0.00")
            {
                LicenseEngineV5 engineV5 = new LicenseEngineV5();
                engineV5.LicenseManager = this;
                engineV5.InitializeWithSeed(sprefix, 0, productID,
                            majorVersion, minorVersion, features, encryptionKey,
                            dtExpiryDate, expiryDuration, numberOfLicenses,
                            eLicenseType, computerID);

                // Kept so GetFeaturesToEnable can report what the created key was asked to enable.
                featuresToEnable = features;

                licenses = engineV5.GenerateKeys(1);
            }
            else
            {
                var engine = new LicenseEngine();
                engine.LicenseManager = this;
                engine.InitializeWithId(sprefix, 0, productID,
                            majorVersion, minorVersion, numberOfLicenses, features, encryptionKey,
                            dtExpiryDate, expiryDuration,
                            eLicenseType, computerID);

                featuresToEnable = features;

                licenses = engine.GenerateKeys(1);
            }

            if (licenses.Count > 0)
            {
                licenseKey = (string)licenses[0];
                status = (int)ELicenseStatus.EKeyPermanent; // V5 Special to enable using this API to create a license key for V5
            }
            else
            {
                status = (int)ELicenseStatus.EKeyInvalid;
            }

            return licenseKey;
        }

        /// <summary>
        /// Accepts the features as text, e.g. "0:3;1:4", and converts them with ParseFeatures
        /// before delegating.
        /// </summary>
        public string CreateLicenseKeyEx5(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
        {
            int[] featInfo = ParseFeatures(features);
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featInfo);
        }

        /// <summary>
        /// Tests whether every bit of feature is set in the given feature set. Only values up to 1
        /// and even values up to 256 are tested; feature 4 with features[0] = 5 gives 5 &amp; 4 =
        /// 4, true, while feature 3 or 512 always gives false. Feature 0 is always reported as
        /// enabled, since x &amp; 0 == 0. Only the upper bound of featureSet is checked here.
        /// </summary>
        public bool IsFeatureEnabled(int featureSet, int feature)
        {

            if (featureSet >= MAX_FEATURE_SETS || features == null)
                return false;

            if (feature <= 1 || (feature <= 256 && (feature % 2) == 0))
                return ((features[featureSet] & feature) == feature);

            return false;
        }

        /// <summary>
        /// Reduces the status bits to a yes or no: any invalid, product, version, tamper, platform
        /// or machine bit means false; a demo status is valid unless the expired bit is also set;
        /// everything else, including permanent and needs-activation, is true. Because IsStatus
        /// matches a zero status against every flag, a status of 0 is reported as invalid.
        /// </summary>
        public bool IsValid()
        {
            bool isValid = false;

            if (IsStatus(status, ELicenseStatus.EKeyInvalid) ||
                IsStatus(status, ELicenseStatus.EKeyProductInvalid) ||
                IsStatus(status, ELicenseStatus.EKeyVersionInvalid) ||
                IsStatus(status, ELicenseStatus.EKeyLocalTamperDetected) ||
                IsStatus(status, ELicenseStatus.EKeyPlatformNotSupported) ||
                IsStatus(status, ELicenseStatus.EKeyMachineInvalid))
            {
                isValid = false;
            }
            else if (IsStatus(status, ELicenseStatus.EKeyDemo))
            {
                if (IsStatus(status, ELicenseStatus.EKeyExpired))
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
            }
            else
            {
                // Valid Demo or permanent key
                isValid = true;
            }

            return isValid;
        }

        /// <summary>
        /// Returns the decoded mask for featureSet, or 0 when features is null or the index is out
        /// of range, since the index exception is swallowed.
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
        /// Same as GetFeatures but reads the masks recorded by the last key creation.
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
        /// Writes one feature mask, allocating the array on first use; featureSet values at or
        /// above MAX_FEATURE_SETS are ignored.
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

        public UInt32 ValidateFile(string file, string password)
        {
            return 0;
        }

        #endregion

        public int GetStatus() { return status; }

        /// <summary>
        /// Resets only the validation outputs; the product definition, features and license type
        /// are kept.
        /// </summary>
        public void ClearValidationResults()
        {
            expiryDate = System.DateTime.MinValue;
            duration = -1;
            status = 0;
            daysLeft = -1;
            numLicenses = 1;
        }

        #endregion Public Functions
        #region Private Functions

        /// <summary>
        /// Checks the decoded engine data against the defined product and turns it into status
        /// bits. An invalid engine, a product ID mismatch or any difference in major or minor
        /// version sets the matching bit and returns SetStatus's result, which is false for these
        /// cases. Otherwise the key becomes demo when it has an expiry date or a positive duration,
        /// or permanent when it has neither; activation-type keys then gain the needs-activation
        /// bit, and computer-bound types gain the machine-invalid bit when the IDs differ.
        /// </summary>
        private bool ValidateEngineDataEx(LicenseEngineBase licenseEngine,
                                string licenseKey,
                                int productID,
                                int majorVersion,
                                int minorVersion,
                                string? encryptionKey,
                                string computerID,
                                bool skipWrites)
        {
            int serProductID = 0;
            int serMajorVersion = 0;
            int serMinorVersion = 0;

            if (licenseEngine.IsValid() == false)
            {
                return SetStatus((int)ELicenseStatus.EKeyInvalid, true);
            }

            serProductID = licenseEngine.ProductID;
            serMajorVersion = licenseEngine.MajorVersion;
            serMinorVersion = licenseEngine.MinorVersion;
            // Copied before the product and version checks, so it is updated even for a key that
            // is then rejected.
            numLicenses = licenseEngine.NumberOfLicenses;

            if (serProductID != productID)
            {
                return SetStatus((int)ELicenseStatus.EKeyProductInvalid, true);
            }

            // Versions must match exactly: a 2.1 key fails on a 2.0 product, and so does a 3.0
            // key.
            if (serMajorVersion != majorVersion || serMinorVersion != minorVersion)
            {
                return SetStatus((int)ELicenseStatus.EKeyVersionInvalid, true);
            }


            bool isTimeBombed = false;

            // This should be done in the engine.
            // Treat a time bombed license as a Trial too.
            expiryDate = licenseEngine.ExpirationDate;
            // MinValue means the key has no expiry date.
            if (expiryDate != System.DateTime.MinValue)
            {
                isTimeBombed = true;
            }

            duration = licenseEngine.ExpirationDuration;
            if (duration > 0)
            {
                isTimeBombed = true;
            }

            licenseType = licenseEngine.LicenseType;

            if (isTimeBombed)
            {
                SetStatus((int)ELicenseStatus.EKeyDemo, true);
            }
            else
            {
                // EKeyPermanent replaces the whole status in SetStatus, dropping the invalid bit
                // set at the start of validation.
                SetStatus((int)ELicenseStatus.EKeyPermanent, true);
            }

            if (licenseType == ELicenseType.PermanentActivation ||
                licenseType == ELicenseType.TrialActivation ||
                licenseType == ELicenseType.SubscriptionActivation ||
                licenseType == ELicenseType.PermanentCloudActivation ||
                licenseType == ELicenseType.TrialCloudActivation ||
                licenseType == ELicenseType.SubscriptionCloudActivation ||
                licenseType == ELicenseType.PermanentFloatingActivation ||
                licenseType == ELicenseType.TrialFloatingActivation ||
                licenseType == ELicenseType.SubscriptionFloatingActivation
                )
            {
                SetStatus((int)ELicenseStatus.EKeyNeedsActivation, true);
            }
            else if (licenseType == ELicenseType.PermanentComputerName
                    || licenseType == ELicenseType.PermanentComputerKey)
            {
                // Case-insensitive, culture-invariant comparison, so "PC-01" and "pc-01" count as
                // the same computer.
                if (string.Compare(licenseEngine.MachineID, computerID, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    SetStatus((int)ELicenseStatus.EKeyMachineInvalid, true);
                }
            }

            // Reached after every check passed; any binding or activation outcome is carried in
            // status, not in this return value.
            return true;
        }

        /// <summary>
        /// SetStatus with logging enabled.
        /// </summary>
        private bool CheckLicenseStatus(int dousInfo)
        {
            return SetStatus(dousInfo, true);
        }

        /// <summary>
        /// Merges one status flag into the status field. Each case clears the bits that conflict
        /// with the new one before OR-ing it in; EKeyPermanent and any value without its own case
        /// replace the whole field. Example: with status EKeyDemo, SetStatus(EKeyExpired) yields
        /// EKeyDemo | EKeyExpired, which IsValid reports as false, while
        /// SetStatus(EKeyLocalTamperDetected) falls to the default case and leaves only that bit.
        /// Returns true only for the permanent and demo cases; takeAction controls only logging.
        /// </summary>
        private bool SetStatus(int dousInfo, bool takeAction)
        {
            bool isValidDemoKey = false;
            switch (dousInfo)
            {
                case (int)ELicenseStatus.EKeyMachineInvalid:
                    // A machine mismatch keeps any demo or permanent bit, so the key type stays
                    // visible next to the binding failure.
                    status &= ~((int)ELicenseStatus.EKeyInvalid);
                    status |= dousInfo;
                    if (takeAction)
                    {
                        LogError("IsLicenseMgr:155 - LICENSE_MACHINE_INVALID");
                    }
                    break;
                case (int)ELicenseStatus.EKeyProductInvalid:
                case (int)ELicenseStatus.EKeyVersionInvalid:
                    status &= ~((int)ELicenseStatus.EKeyInvalid);
                    status &= ~((int)ELicenseStatus.EKeyPermanent);
                    status &= ~((int)ELicenseStatus.EKeyDemo);
                    status |= dousInfo;
                    if (takeAction)
                    {
                        LogError("IsLicenseMgr:190 - LICENSE_PRODUCT_INVALID|LICENSE_VERSION_INVALID");
                    }
                    break;
                case (int)ELicenseStatus.EKeyInvalid:
                    // Invalid clears the permanent, demo and expired bits so IsValid cannot see a
                    // leftover good state.
                    status &= ~((int)ELicenseStatus.EKeyPermanent);
                    status &= ~((int)ELicenseStatus.EKeyDemo);
                    status &= ~((int)ELicenseStatus.EKeyExpired);
                    status |= dousInfo;
                    if (takeAction)
                    {
                        LogError("IsLicenseMgr:160 - LICENSE_INVALID|");
                    }
                    break;
                case (int)ELicenseStatus.EKeyPermanent:
                    status = dousInfo;
                    isValidDemoKey = true;
                    break;
                case (int)ELicenseStatus.EKeyExpired:
                    status &= ~((int)ELicenseStatus.EKeyInvalid);
                    status |= dousInfo;
                    if (takeAction)
                    {
                        LogError("IsLicenseMgr:170 - LICENSE_EXPIRED");
                    }
                    break;
                case (int)ELicenseStatus.EKeyDemo:
                    status &= ~((int)ELicenseStatus.EKeyProductInvalid);
                    status &= ~((int)ELicenseStatus.EKeyVersionInvalid);
                    status &= ~((int)ELicenseStatus.EKeyInvalid);
                    status |= dousInfo;
                    isValidDemoKey = true;
                    if (takeAction)
                    {
                        LogInfo("IsLicenseMgr:175 - LICENSE_DEMO");
                    }
                    break;
                case (int)ELicenseStatus.EKeyNeedsActivation:
                    status &= ~((int)ELicenseStatus.EKeyInvalid);
                    status |= dousInfo;
                    if (takeAction)
                    {
                        LogInfo("IsLicenseMgr:180 - LICENSE_NEEDS_ACTIVATION");
                    }
                    break;

                default:
                    status = dousInfo;
                    if (takeAction)
                    {
                        LogInfo("IsLicenseMgr:185 - DEFAULT");
                    }
                    break;
            }

            return isValidDemoKey;
        }

        /// <summary>
        /// Parses a stored date written in DATE_TIME_FMT: two-digit day, month, hour, minute and
        /// second with a four-digit year, separated by dashes. A null or empty string returns true
        /// with MinValue, so a missing record reads as no date rather than as tampering. A string
        /// that fails the exact parse is retried with ParseDatePrev; if that throws too, the result
        /// is false with MinValue.
        /// </summary>
        private bool ParseDate(string date, out System.DateTime date2)
        {
            date2 = System.DateTime.MinValue;
            if (!string.IsNullOrEmpty(date))
            {
                try
                {
                    date2 = System.DateTime.ParseExact(date, DATE_TIME_FMT, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                    LogError($"ParseDate:365 - Error parsing {date}");
                    try
                    {
                        return ParseDatePrev(date, out date2);
                    }
                    catch
                    {
                        date2 = System.DateTime.MinValue;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Fallback parser reading fixed positions: day at 0–1, month at 3–4, year at 6–9 and, when
        /// the string is longer than 10 characters, hour, minute and second at 11, 14 and 17. An
        /// out-of-range day, month or year (years 1900–2100 only) returns false. A time part that
        /// fails to convert or forms an invalid DateTime is logged and the date alone is used; a
        /// day that does not exist in its month, such as day 31 of a 30-day month, throws from the
        /// final constructor, which ParseDate turns into false.
        /// </summary>
        private bool ParseDatePrev(string date, out System.DateTime date2)
        {
            date2 = System.DateTime.MinValue;
            int day = System.Convert.ToInt32(date.Substring(0, 2));
            if (day < 1 || day > 31)
            {
                return false;
            }

            int month = System.Convert.ToInt32(date.Substring(3, 2));
            if (month < 1 || month > 12)
            {
                return false;
            }

            int year = System.Convert.ToInt32(date.Substring(6, 4));
            if (year < 1900 || year > 2100)
            {
                return false;
            }

            if (date.Length > 10)
            {
                try
                {
                    int hour = System.Convert.ToInt32(date.Substring(11, 2));
                    if (!(hour < 0 || hour > 24))
                    {
                        int minute = System.Convert.ToInt32(date.Substring(14, 2));
                        if (!(minute < 0 || minute > 60))
                        {
                            int sec = System.Convert.ToInt32(date.Substring(17, 2));
                            if (!(sec < 0 || sec > 60))
                            {
                                date2 = new System.DateTime(year, month, day, hour, minute, sec);
                                return true;
                            }
                        }
                    }
                }
                catch (System.Exception e)
                {
                    LogError($"ParseDate_Old:370 - Error: {e.Message}");
                }
            }

            date2 = new System.DateTime(year, month, day);

            return true;
        }

        /// <summary>
        /// Looks up this key's install date in the list stored under the REG_KEY_INSTALLED_DATE
        /// subkey, value REG_KEY_INSTALLED_DATE1. The value is decoded and split into ";"-separated
        /// "key,date" entries; a case-insensitive match on the key that also has a date sets
        /// installedDate and returns true, and since every entry is scanned a later duplicate
        /// overrides an earlier one. regData returns the decoded list for appending, but when the
        /// stored value reaches MAX_TRIAL_KEYS_REGISTRY_SIZE characters it is returned undecoded
        /// and no lookup happens. timeUsedForEval is always empty.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool FindRegisteredKey(RegistryKey mainRegKey, string keyPath, string licenseKey,
            out string installedDate, out string regData, out string timeUsedForEval)
        {
            bool result = false;
            timeUsedForEval = string.Empty;
            installedDate = string.Empty;
            regData = string.Empty;

            string keyPath1 = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
            regData = IsRegistryKey.GetStringValue(mainRegKey, keyPath1, REG_KEY_INSTALLED_DATE1);
            if (!string.IsNullOrEmpty(regData) && regData.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
            {
                WriteLog(string.Format("FindRegisteredKey:73 - Looking for key: {0}", licenseKey));
                WriteLog(string.Format("FindRegisteredKey:74 - Found data: {0}", regData));
                regData = Decode(regData);
                WriteLog(string.Format("FindRegisteredKey:75 - Decoded data: {0}", regData));
                string[] keys = regData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var key in keys)
                {
                    string[] key2 = key.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (key2.Length > 0)
                    {
                        string key1 = key2[0];
                        if (string.Compare(key1, licenseKey, true) == 0)
                        {
                            if (key2.Length > 1)
                            {
                                installedDate = key2[1];
                                WriteLog(string.Format("FindRegisteredKey:78 - Found date: {0}", installedDate));
                                result = true;
                            }
                        }
                        else
                        {
                            WriteLog(string.Format("FindRegisteredKey:79 - Keys do not match: {0} <> {1}", key1, licenseKey));
                        }
                    }
                }
            }
            else
            {
                WriteLog("FindRegisteredKey:80 - No installed date found.");
            }

            return result;
        }

        /// <summary>
        /// Looks for the install date in up to three places: the key list in machineRegKey; then
        /// the default value of the same subkey in machineRegKey, a single encoded date written
        /// once the list grew too large; then, only when EvaluationPerUser is false, the list and
        /// default value under userRegKey. result is never set, so the method returns false on
        /// every path; callers use installedDate, which is non-empty when any source held a date.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool FindRegisteredKeyEx(string licenseKey, RegistryKey machineRegKey, RegistryKey userRegKey,
            string keyPath, string computerID, out string installedDate, out string regData, out string timeUsedForEval)
        {
            bool result = false;
            installedDate = string.Empty;
            regData = string.Empty;

            if (!FindRegisteredKey(machineRegKey, keyPath, licenseKey, out installedDate, out regData, out timeUsedForEval))
            {
                string keyPath1 = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);

                installedDate = IsRegistryKey.GetStringValue(machineRegKey, keyPath1, string.Empty);
                if (!string.IsNullOrEmpty(installedDate))
                {
                    installedDate = Decode(installedDate);
                    WriteLog($"FindRegisteredKeyEx:85 - Found default key and installed date: {installedDate}.");

                    return result;
                }

                if (!evaluationPerUser)
                {
                    if (!FindRegisteredKey(userRegKey, keyPath, licenseKey, out installedDate, out regData, out timeUsedForEval))
                    {
                        installedDate = IsRegistryKey.GetStringValue(userRegKey, keyPath1, string.Empty);
                        if (!string.IsNullOrEmpty(installedDate))
                        {
                            installedDate = Decode(installedDate);
                        }
                        WriteLog($"FindRegisteredKeyEx:86 - Found default key and installed date: {installedDate}.");
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Encodes the current date string and writes it as the default value of the
        /// REG_KEY_LAST_DATE_RAN subkey, mirroring it under the current user's hive when
        /// evaluations are machine-wide; with persistData false nothing is written but the log line
        /// is still emitted.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private void StoreLastRanDate(string keyPath, string currentDateStr, bool persistData, RegistryKey regKey)
        {
            string keyPath2 = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
            string encodedDate = Encode(currentDateStr);
            if (persistData)
            {
                IsRegistryKey.SetValue(regKey, keyPath2, string.Empty, encodedDate);
                if (!evaluationPerUser)
                {
                    IsRegistryKey.SetValue(Registry.CurrentUser, keyPath2, string.Empty, encodedDate);
                }
            }
            string tempString = string.Format("ProcessDemoLicense (Windows) - Set Last Ran Date to: {0}.", currentDateStr);
            WriteLog(tempString);
        }

        /// <summary>
        /// Runs the trial bookkeeping for a demo key on Windows and sets daysLeft, installationDate
        /// and status. Under a static lock it finds or creates the key's install date, reads the
        /// last-run date, rejects a clock set back beyond the grace period, stores the new last-run
        /// date, then compares the days used with the trial duration and the key's expiry date. It
        /// returns false only for unreadable records, a rolled-back clock or an exhausted duration;
        /// a passed expiry date still returns true with the expired bit set.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool ProcessDemoLicenseWindows(LicenseEngineBase? licenseEngine, string licenseKey, bool skipWrite, out string securityError)
        {
            string tempString = string.Empty;

            WriteLog("ProcessDemoLicense - Start");
            // The lock is static, so validations in any instance cannot interleave their
            // read-modify-write of the stored key list.
            lock (lockProcessDemo)
            {
                bool installedNewKey = false;
                string errMsg = string.Empty;
                int daysUsedForEval = 0;
                System.DateTime currentDate = DateTimeNow;
                string keyPath = @"Software\Classes\CLSID\";
                bool persistData = true;
                // Non-short-circuit OR; either an empty persistence key or skipWrite turns off the
                // install-date lookup and every registry write, while the last-run date is still
                // read.
                if (string.IsNullOrEmpty(persistenceKey) | skipWrite)
                {
                    WriteLog($"ProcessDemoLicense - Persitence is OFF. Persistence Key Length= {persistenceKey?.Length ?? 0}, skipWrite: {skipWrite}, simulatedDate: {SimulatedDateTime.ToShortDateString()}");
                    persistData = false;
                }
                else
                {
                    WriteLog("ProcessDemoLicense - Persitence is ON.");
                }

                // All trial data for this product lives under Software\Classes\CLSID\ followed by
                // the persistence key in the chosen hive.
                keyPath += persistenceKey;

                string productName1 = productName;

                // Per-user evaluations keep data in the current user's hive; otherwise the local
                // machine hive is primary and the current user's hive is written as a mirror and
                // read as a fallback.
                RegistryKey mainRegKey = Registry.LocalMachine;
                if (evaluationPerUser)
                {
                    mainRegKey = Registry.CurrentUser;
                }

                string tempInstalledDate = string.Empty;
                string encryptedInstalledData = string.Empty;
                if (persistData)
                {
                    FindRegisteredKeyEx(licenseKey, mainRegKey, Registry.CurrentUser, keyPath, licenseKey,
                        out tempInstalledDate, out encryptedInstalledData, out string timeUsedForEval);
                }

                DateTime installedDate = DateTime.MinValue;
                DateTime lastRanDate = DateTime.MinValue;
                string currentDatetimeStr = currentDate.ToString(DATE_TIME_FMT, System.Globalization.CultureInfo.InvariantCulture);

                string keyPath1 = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
                // Read before any write in this run, so it holds the value left by the previous
                // run.
                string lastRanDateStr = IsRegistryKey.GetStringValue(mainRegKey, keyPath1, string.Empty);
                // Machine-wide evaluations fall back to the current user's copy when the machine
                // entry is missing.
                if (string.IsNullOrEmpty(lastRanDateStr) && !evaluationPerUser)
                {
                    lastRanDateStr = IsRegistryKey.GetStringValue(Registry.CurrentUser, keyPath1, string.Empty);
                }

                if (persistData)
                {
                    // Writes the system directory's kernel32.dll path as the default value of the
                    // InProcServer32 subkey under the same CLSID entry, in both hives when
                    // evaluations are machine-wide.
                    string keyCLSID = Path.Combine(System.Environment.SystemDirectory, @"kernel32.dll");
                    string keyPath2 = Path.Combine(keyPath, REG_KEY_INPROC_SERVER32); // "InProcServer32";
                    IsRegistryKey.SetValue(mainRegKey, keyPath2, string.Empty, keyCLSID);
                    if (!evaluationPerUser)
                    {
                        IsRegistryKey.SetValue(Registry.CurrentUser, keyPath2, string.Empty, keyCLSID);
                    }
                }

                // 1st installation
                if (string.IsNullOrEmpty(tempInstalledDate))
                {
                    // No date was found for this key, so now becomes its install date and the key
                    // is added to the stored list.
                    installedNewKey = true;
                    // new installation date
                    tempInstalledDate = ConvertDateTimeToString(currentDate);
                    string installedDateToSave;
                    string regDataName = REG_KEY_INSTALLED_DATE1;
                    // Three shapes: a new one-entry list such as "KEY,date;"; an append to the
                    // existing decoded list; or, when the stored data is longer than
                    // MAX_TRIAL_KEYS_REGISTRY_SIZE characters, only the bare date written to the
                    // subkey's default value instead of the list value, which FindRegisteredKeyEx
                    // reads as its fallback.
                    if (string.IsNullOrEmpty(encryptedInstalledData))
                    {
                        installedDateToSave = $"{licenseKey},{tempInstalledDate};";
                    }
                    else if (encryptedInstalledData.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        regDataName = "";
                        installedDateToSave = tempInstalledDate;
                    }
                    else
                    {
                        installedDateToSave = $"{encryptedInstalledData}{licenseKey},{tempInstalledDate};";
                    }

                    string encodedDate = Encode(installedDateToSave);
                    WriteLog($"IsLicenseMgr:100 - ProcessDemoLicense - Save Installed Date of {licenseKey} to: {installedDateToSave}, Encoded: {encodedDate}");

                    string keyPath2 = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
                    if (persistData)
                    {
                        IsRegistryKey.SetValue(mainRegKey, keyPath2, regDataName, encodedDate);
                        if (!evaluationPerUser)
                        {
                            IsRegistryKey.SetValue(Registry.CurrentUser, keyPath2, regDataName, encodedDate);
                        }
                    }

                    tempString = $"ProcessDemoLicense - Set Installed Date of {licenseKey} to {tempInstalledDate}";
                    WriteLog(tempString);
                    // A new trial starts with the full duration; the expiry checks below may lower
                    // it.
                    daysLeft = duration;
                    // Uses the plain install date as last run, so ParseDate reads it directly
                    // without decoding; the rollback check is skipped for a new key.
                    lastRanDateStr = tempInstalledDate;
                }
                else
                {
                    // For an existing key the stored last-run value is encoded and must be decoded
                    // first; a missing value decodes to empty, which ParseDate accepts as
                    // MinValue.
                    lastRanDateStr = Decode(lastRanDateStr);
                    tempString = $"ProcessDemoLicense - Decode Installed Date to: {tempInstalledDate}";
                    WriteLog(tempString);
                    tempString = $"ProcessDemoLicense - Decode Last Ran Date to: {lastRanDateStr}";
                    WriteLog(tempString);
                }



                WriteLog($"IsLicenseMgr:215 - Parsing Installed Date: {tempInstalledDate}");
                // An install date that cannot be parsed counts as a damaged usage record and marks
                // local tampering; SetStatus's default case then leaves only that bit in status.
                if (!ParseDate(tempInstalledDate, out installedDate))
                {
                    tempString = string.Format(MelleVioRes.EErrorBadUsageRecord, tempInstalledDate);
                    WriteLog(tempString);
                    securityError = tempString;
                    CheckLicenseStatus((int)ELicenseStatus.EKeyLocalTamperDetected);
                    return false;
                }

                this.installationDate = installedDate;

                WriteLog($"IsLicenseMgr:220 - Parsing Last Date Ran: {lastRanDateStr}");
                if (!ParseDate(lastRanDateStr, out lastRanDate))
                {
                    tempString = string.Format(MelleVioRes.EErrorBadUsageRecord, lastRanDateStr);
                    WriteLog(tempString);
                    securityError = tempString;
                    CheckLicenseStatus((int)ELicenseStatus.EKeyLocalTamperDetected);
                    return false;
                }

                // Check if last date ran older than current date
                if (!installedNewKey && lastRanDate > currentDate)
                {
                    // Example with a grace period of 1 day: a last run recorded 3 days ahead of
                    // now gives 3 > 1 and fails as a rolled-back clock; 0.5 days ahead is
                    // tolerated, but because this branch was taken the later last-run date is not
                    // overwritten.
                    TimeSpan elapsed = lastRanDate - currentDate;
                    if (elapsed.TotalDays > DateTamperingGracePeriod)
                    {
                        errMsg = string.Format(MelleVioRes.EErrorHardDriveClockWasSetBack, productName1, productName1);
                        WriteLog(errMsg);
                        securityError = errMsg;
                        CheckLicenseStatus((int)ELicenseStatus.EKeyLocalTamperDetected);
                        return false;
                    }
                }
                else
                {
                    // Reached for new keys and whenever now is not earlier than the last run, so
                    // the stored last-run date never moves backward.
                    StoreLastRanDate(keyPath, currentDatetimeStr, persistData, mainRegKey);
                }

                // Calculate days left used for eval

                if (installedDate == System.DateTime.MinValue)
                {
                    daysUsedForEval = 0;
                }
                else
                {
                    // Whole days, truncated: 10.9 days since install count as 10.
                    daysUsedForEval = (int)(currentDate - installedDate).TotalDays;
                }

                bool licenseExpired = false;
                // Check if Elapsed time exceeds Trial Period
                if (duration > 0)
                {
                    // Set before the check so that, unless the expiry-date comparison below finds
                    // an earlier end, the method returns right after it with the duration-based
                    // daysLeft.
                    licenseExpired = true;
                    // Example: duration 30 with 12 days used gives daysLeft 18; at 30 or more days
                    // used the trial is expired.
                    daysLeft = duration - daysUsedForEval;
                    if (daysUsedForEval >= duration)
                    {
                        errMsg = string.Format(MelleVioRes.EErrorLicenseExpired, duration, productName1, daysUsedForEval);
                        WriteLog($"IsLicenseMgr:125 - {errMsg}");
                        securityError = errMsg;
                        // Expired by duration: status gains the expired bit and the method returns
                        // false.
                        CheckLicenseStatus((int)ELicenseStatus.EKeyExpired);
                        return false;
                    }
                }

                if (licenseEngine != null)
                {
                    // Expiration Date Check //
                    if (expiryDate != DateTime.MinValue)
                    {
                        // When both a duration and an expiry date exist, the earlier end wins:
                        // with 18 duration days left and 5 days to the expiry date, daysLeft
                        // becomes 5 and the expiry message path below runs. Without a positive
                        // duration the expiry date alone sets daysLeft.
                        int daysLeft2 = CompareDateTime(currentDate, expiryDate);
                        if (duration > 0)
                        {
                            if (daysLeft2 < daysLeft)
                            {
                                daysLeft = daysLeft2;
                                licenseExpired = false;
                            }
                        }
                        else
                        {
                            daysLeft = daysLeft2;
                        }
                    }
                }

                // The duration governs and still has days left; errMsg is empty at this point, so
                // the caller receives an empty message.
                if (licenseExpired)
                {
                    WriteLog("IsLicenseMgr:130 - " + errMsg);
                    securityError = errMsg;
                    WriteLog("ProcessDemoLicense - End");
                    return true;
                }

                if (licenseEngine != null)
                {
                    System.DateTime engineExpiry = licenseEngine.ExpirationDate;
                    if (engineExpiry != System.DateTime.MinValue)
                    {
                        string tempDate = engineExpiry.ToString("d");
                        // Uses daysLeft from CompareDateTime; 0 or less adds the expired bit, yet
                        // the method still returns true.
                        if (daysLeft <= 0)
                        {
                            errMsg = string.Format(MelleVioRes.ELicenseExpired, expiryDate.ToShortDateString());
                            CheckLicenseStatus((int)ELicenseStatus.EKeyExpired);
                        }
                        else
                        {
                            errMsg = string.Format(MelleVioRes.ELicenseDemoExpiration, productName1, tempDate);
                        }
                        WriteLog(errMsg);
                    }
                }
                else
                {
                    // Without an engine only the general demo message is produced and daysLeft
                    // keeps its duration-based value.
                    errMsg = string.Format(MelleVioRes.ELicenseDemo, productName1);
                    WriteLog(errMsg);
                }

                securityError = errMsg;
            }

            WriteLog("ProcessDemoLicense - End");
            return true;
        }

        /// <summary>
        /// Returns whole days from currentDate to expiryDate, rounding a partial day up when
        /// ExpiryDateRoundHoursUp is set. Example: 3 days 5 hours ahead gives TotalDays 3.2,
        /// truncated to 3, then 4 because hours &gt; 0; 3 days 0 hours 20 minutes also gives 4. A
        /// past expiry yields 0 or a negative count without rounding, since its hour and minute
        /// parts are not positive. With no expiry date (MinValue) it returns duration.
        /// </summary>
        private int CompareDateTime(DateTime currentDate, DateTime expiryDate)
        {
            if (expiryDate != System.DateTime.MinValue)
            {
                TimeSpan diff = expiryDate - currentDate;
                int days = (int)diff.TotalDays;
                int hours = diff.Hours;
                int minutes = diff.Minutes;

                if (hours > 0 && expiryDateRoundHoursUp)
                {
                    days++;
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
        /// Same list lookup as the Windows overload, but the encoded list is read from
        /// IsCommonStore under keyPath with the name REG_KEY_INSTALLED_DATE1, and the trace goes
        /// through LogInfo.
        /// </summary>
        private bool FindRegisteredKey(string keyPath, string licenseKey,
            out string installedDate, out string regData, out string timeUsedForEval)
        {
            bool result = false;
            timeUsedForEval = string.Empty;
            installedDate = string.Empty;
            regData = string.Empty;

            string keyPath1 = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
            regData = QlmLicenseLib.IsCommonStore.ReadData(keyPath, REG_KEY_INSTALLED_DATE1);
            if (!string.IsNullOrEmpty(regData) && regData.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
            {
                LogInfo(string.Format("FindRegisteredKey:373 - Looking for key: {0}", licenseKey));
                LogInfo(string.Format("FindRegisteredKey:374 - Found data: {0}", regData));
                regData = Decode(regData);
                LogInfo(string.Format("FindRegisteredKey:375 - Decoded data: {0}", regData));
                string[] keys = regData.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var key in keys)
                {
                    string[] key2 = key.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    if (key2.Length > 0)
                    {
                        string key1 = key2[0];
                        if (string.Compare(key1, licenseKey, true) == 0)
                        {
                            if (key2.Length > 1)
                            {
                                installedDate = key2[1];
                                LogInfo(string.Format("FindRegisteredKey:378 - Found date: {0}", installedDate));
                                result = true;
                            }
                        }
                        else
                        {
                            LogInfo(string.Format("FindRegisteredKey:379 - Keys do not match: {0} <> {1}", key1, licenseKey));
                        }
                    }
                }
            }
            else
            {
                LogInfo("FindRegisteredKey:380 - No installed date found.");
            }

            return result;
        }

        /// <summary>
        /// Tries the key list, then a single encoded date stored under the name
        /// REG_KEY_INSTALLED_DATE; unlike on Windows there is no per-user fallback. The return
        /// value stays false on every path and installedDate carries the outcome.
        /// </summary>
        private bool FindRegisteredKeyEx(string licenseKey,
            string keyPath, string computerID, out string installedDate, out string regData, out string timeUsedForEval)
        {
            bool result = false;
            installedDate = string.Empty;
            regData = string.Empty;

            if (!FindRegisteredKey(keyPath, licenseKey, out installedDate, out regData, out timeUsedForEval))
            {
                string keyPath1 = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);

                installedDate = QlmLicenseLib.IsCommonStore.ReadData(keyPath, REG_KEY_INSTALLED_DATE);
                if (!string.IsNullOrEmpty(installedDate))
                {
                    installedDate = Decode(installedDate);
                    LogInfo($"FindRegisteredKeyEx:85 - Found default key and installed date: {installedDate}.");

                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the encoded last-run date to IsCommonStore under REG_KEY_LAST_DATE_RAN; any error
        /// text from the store only ends up in the log message.
        /// </summary>
        private void StoreLastRanDateNetCore(string keyPath, string currentDateStr, bool persistData)
        {
            string keyPath2 = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
            string encodedDate = Encode(currentDateStr);
            string error = string.Empty;
            if (persistData)
            {
                QlmLicenseLib.IsCommonStore.WriteData(keyPath, REG_KEY_LAST_DATE_RAN, encodedDate, out error);
            }
            else
            {
                LogInfo("StoreLastRanDateNetCore - persistData is false.");
            }

            string logMsg = $"ProcessDemoLicense (non-Windows):222 - Set Last Ran Date to: {currentDateStr}. Message: {error}.";
            LogInfo(logMsg);
        }

        /// <summary>
        /// Counterpart of ProcessDemoLicenseWindows for other platforms, with the same date,
        /// rollback and expiry rules but IsCommonStore keyed by the persistence key alone. It
        /// differs in that a missing last-run date falls back to the install date, and an oversized
        /// list is replaced by the bare date under the same name as the list.
        /// </summary>
        private bool ProcessDemoLicenseNetCore(LicenseEngineBase? licenseEngine, string licenseKey, bool skipWrite, out string securityError)
        {
            string tempString = string.Empty;

            lock (lockProcessDemo)
            {
                LogInfo("ProcessDemoLicenseNetCore: 300 - Start");
                bool installedNewKey = false;
                string errMsg = string.Empty;
                int daysUsedForEval = 0;
                System.DateTime currentDate = DateTimeNow;
                // Starts empty, so the store path is the persistence key itself rather than a
                // registry path.
                string keyPath = string.Empty;
                bool persistData = true;
                if (string.IsNullOrEmpty(persistenceKey) | skipWrite)
                {
                    LogInfo($"ProcessDemoLicense:305 - Persitence is OFF. Persistence Key Length= {persistenceKey?.Length ?? 0}, skipWrite: {skipWrite}, simulatedDate: {SimulatedDateTime.ToString("d", System.Globalization.CultureInfo.InvariantCulture)}");
                    persistData = false;
                }
                else
                {
                    LogInfo("ProcessDemoLicense:310 - Persitence is ON.");
                }

                keyPath += persistenceKey;

                string productName1 = productName;

                string tempInstalledDate = string.Empty;
                string encryptedInstalledData = string.Empty;
                if (persistData)
                {
                    FindRegisteredKeyEx(licenseKey, keyPath, licenseKey,
                        out tempInstalledDate, out encryptedInstalledData, out string timeUsedForEval);
                }

                DateTime installedDate = DateTime.MinValue;
                DateTime lastRanDate = DateTime.MinValue;
                string currentDatetimeStr = currentDate.ToString(DATE_TIME_FMT, System.Globalization.CultureInfo.InvariantCulture);

                string keyPath1 = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
                // Read on every run; decoded below only for an existing key.
                string lastRanDateStr = QlmLicenseLib.IsCommonStore.ReadData(keyPath, REG_KEY_LAST_DATE_RAN);

                // 1st installation
                if (string.IsNullOrEmpty(tempInstalledDate))
                {
                    installedNewKey = true;
                    // new installation date
                    tempInstalledDate = ConvertDateTimeToString(currentDate);
                    string installedDateToSave;
                    if (string.IsNullOrEmpty(encryptedInstalledData))
                    {
                        installedDateToSave = $"{licenseKey},{tempInstalledDate};";
                    }
                    else if (encryptedInstalledData.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
                    {
                        // Oversized list: only the bare date is written, under the same name the
                        // list uses.
                        installedDateToSave = tempInstalledDate;
                    }
                    else
                    {
                        installedDateToSave = $"{encryptedInstalledData}{licenseKey},{tempInstalledDate};";
                    }

                    string encodedDate = Encode(installedDateToSave);
                    LogInfo($"IsLicenseMgr:315 - ProcessDemoLicense - Save Installed Date of {licenseKey} to: {installedDateToSave}, Encoded: {encodedDate}");

                    string keyPath2 = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
                    if (persistData)
                    {
                        string error;
                        // A store error is ignored here; the new install date is still used for
                        // this run.
                        QlmLicenseLib.IsCommonStore.WriteData(keyPath, REG_KEY_INSTALLED_DATE1, encodedDate, out error);
                    }

                    tempString = $"ProcessDemoLicense:320 - Set Installed Date of {licenseKey} to {tempInstalledDate}";
                    LogInfo(tempString);
                    daysLeft = duration;
                    lastRanDateStr = tempInstalledDate;
                }
                else
                {
                    lastRanDateStr = Decode(lastRanDateStr);
                    tempString = $"ProcessDemoLicense:325 - Decode Installed Date to: {tempInstalledDate}";
                    LogInfo(tempString);

                    // A missing last-run record is treated as a run on the install date.
                    if (string.IsNullOrEmpty(lastRanDateStr))
                    {
                        lastRanDateStr = tempInstalledDate;
                    }

                    tempString = $"ProcessDemoLicense:330 - Decode Last Ran Date to: {lastRanDateStr}";
                    LogInfo(tempString);
                }



                LogInfo($"ProcessDemoLicense:335 - Parsing Installed Date: {tempInstalledDate}");
                if (!ParseDate(tempInstalledDate, out installedDate))
                {
                    tempString = string.Format(MelleVioRes.EErrorBadUsageRecord, tempInstalledDate);
                    LogError(tempString);
                    securityError = tempString;
                    CheckLicenseStatus((int)ELicenseStatus.EKeyLocalTamperDetected);
                    return false;
                }

                // Recorded only after the date parses, so a bad record leaves the previous value
                // in place.
                this.installationDate = installedDate;

                LogInfo($"ProcessDemoLicense:340 - Parsing Last Date Ran: {lastRanDateStr}");
                if (!ParseDate(lastRanDateStr, out lastRanDate))
                {
                    tempString = string.Format(MelleVioRes.EErrorBadUsageRecord, lastRanDateStr);
                    LogError(tempString);
                    securityError = tempString;
                    CheckLicenseStatus((int)ELicenseStatus.EKeyLocalTamperDetected);
                    return false;
                }

                // Check if last date ran older than current date
                if (!installedNewKey && lastRanDate > currentDate)
                {
                    LogInfo($"ProcessDemoLicense:345 - Last Ran {lastRanDate.ToShortDateString()} > Now {currentDate.ToShortDateString()}");
                    TimeSpan elapsed = lastRanDate - currentDate;
                    if (elapsed.TotalDays > DateTamperingGracePeriod)
                    {
                        errMsg = string.Format(MelleVioRes.EErrorHardDriveClockWasSetBack, productName1, productName1);
                        LogError(errMsg);
                        securityError = errMsg;
                        CheckLicenseStatus((int)ELicenseStatus.EKeyLocalTamperDetected);
                        return false;
                    }
                }
                else
                {
                    // Moves the stored last-run date forward, or sets it for a new key.
                    StoreLastRanDateNetCore(keyPath, currentDatetimeStr, persistData);
                }

                // Calculate days left used for eval

                if (installedDate == System.DateTime.MinValue)
                {
                    daysUsedForEval = 0;
                }
                else
                {
                    daysUsedForEval = (int)(currentDate - installedDate).TotalDays;
                }

                bool licenseExpired = false;
                // Check if Elapsed time exceeds Trial Period
                if (duration > 0)
                {
                    licenseExpired = true;
                    daysLeft = duration - daysUsedForEval;
                    if (daysUsedForEval >= duration)
                    {
                        errMsg = string.Format(MelleVioRes.EErrorLicenseExpired, duration, productName1, daysUsedForEval);
                        LogInfo($"ProcessDemoLicense:350 - {errMsg}");
                        securityError = errMsg;
                        CheckLicenseStatus((int)ELicenseStatus.EKeyExpired);
                        return false;
                    }
                }

                if (licenseEngine != null)
                {
                    // Expiration Date Check //
                    if (expiryDate != DateTime.MinValue)
                    {
                        int daysLeft2 = CompareDateTime(currentDate, expiryDate);
                        if (duration > 0)
                        {
                            if (daysLeft2 < daysLeft)
                            {
                                daysLeft = daysLeft2;
                                licenseExpired = false;
                            }
                        }
                        else
                        {
                            daysLeft = daysLeft2;
                        }
                    }
                }

                if (licenseExpired)
                {
                    LogInfo("IsLicenseMgr:355 - " + errMsg);
                    securityError = errMsg;
                    LogError("ProcessDemoLicense:360 - End");
                    return true;
                }

                if (licenseEngine != null)
                {
                    System.DateTime engineExpiry = licenseEngine.ExpirationDate;
                    if (engineExpiry != System.DateTime.MinValue)
                    {
                        string tempDate = engineExpiry.ToString("d");
                        if (daysLeft <= 0)
                        {
                            errMsg = string.Format(MelleVioRes.ELicenseExpired, expiryDate.ToShortDateString());
                            CheckLicenseStatus((int)ELicenseStatus.EKeyExpired);
                        }
                        else
                        {
                            errMsg = string.Format(MelleVioRes.ELicenseDemoExpiration, productName1, tempDate);
                        }

                        LogError(errMsg);
                    }
                }
                else
                {
                    errMsg = string.Format(MelleVioRes.ELicenseDemo, productName1);
                    LogInfo(errMsg);
                }
                securityError = errMsg;
            }

            LogError("ProcessDemoLicense:360 - End");
            return true;
        }

        /// <summary>
        /// Formats with DATE_TIME_FMT and the invariant culture so ParseDate's exact parse reads it
        /// back whatever the user's locale.
        /// </summary>
        private string ConvertDateTimeToString(DateTime date)
        {
            return date.ToString(DATE_TIME_FMT, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses "set:value" entries separated by commas or semicolons and ORs each value into its
        /// set, e.g. "0:3,1:4;0:8" gives [11, 4, 0, 0]. Entries with a missing part, a non-numeric
        /// part or a set number outside 0–3 throw inside the loop and are skipped.
        /// </summary>
        private int[] ParseFeatures(string features)
        {
            int[] featureInfo = new int[MAX_FEATURE_SETS];
            string[] entries = features.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string entry in entries)
            {
                try
                {
                    string[] parts = entry.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    int featureSet = System.Convert.ToInt32(parts[0]);
                    int featureValue = System.Convert.ToInt32(parts[1]);
                    featureInfo[featureSet] |= featureValue;
                }
                catch
                {
                }
            }

            return featureInfo;
        }

        /// <summary>
        /// Reversible character shift used for stored dates and key lists. The first character is
        /// kept; each later character at index i is raised by ComputeChecksum of the first i plain
        /// characters, which only ever reads the first two. Example: "A1B" keeps 'A', then '1' (49)
        /// + 65 gives 'r', then 'B' (66) + 66 (65 for 'A' plus the digit value 1) gives char 132.
        /// The result is decoded again, and an exception is thrown if it does not round-trip.
        /// </summary>
        private string Encode(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            int length = data.Length;
            StringBuilder builder = new StringBuilder(2 * length + 1);
            builder.Append(data[0]);
            for (int i = 1; i < length; i++)
            {
                int checksum = ComputeChecksum(data.Substring(0, i));
                int encodedChar = checksum + data[i];
                builder.Append((char)encodedChar);
            }

            string encoded = builder.ToString();
            if (string.Compare(Decode(encoded), data, false) != 0)
            {
                throw new Exception("Exception in encoding.");
            }

            return encoded;
        }

        /// <summary>
        /// Inverse of Encode: rebuilds the plain text left to right, subtracting the checksum of
        /// the already-decoded prefix from each character. Because the checksum reads at most two
        /// characters, every character from index 2 on gets the same shift. Input that was never
        /// encoded comes out scrambled rather than failing.
        /// </summary>
        private string Decode(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }

            int length = data.Length;
            StringBuilder builder = new StringBuilder(length + 1);
            builder.Append(data[0]);
            for (int i = 1; i < length; i++)
            {
                int encodedChar = data[i];
                string decodedSoFar = builder.ToString();
                int checksum = ComputeChecksum(decodedSoFar.Substring(0, i));
                builder.Append((char)(encodedChar - checksum));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Sums at most the first two characters: a digit adds its numeric value, any other
        /// character adds its UTF-16 code. Example: "7x" gives 7 + 120 = 127.
        /// </summary>
        private int ComputeChecksum(string data)
        {
            int checksum = 0;
            int count = data.Length;
            if (count > 2)
            {
                count = 2;
            }

            for (int i = 0; i < count; i++)
            {
                char ch = data[i];
                if (char.IsDigit(ch))
                {
                    checksum += System.Convert.ToInt32(ch.ToString());
                }
                else
                {
                    checksum += ch;
                }
            }

            return checksum;
        }

        private bool IsStatus(int value, ELicenseStatus flag)
        {
            return IsStatus(value, (int)flag);
        }

        /// <summary>
        /// True when value and flag are nested either way: value lies within flag's bits, or flag
        /// lies within value's bits. Example: value 0b101 with flag 0b100 is true; value 0b001 with
        /// flag 0b011 is also true; value 0 matches every flag.
        /// </summary>
        private bool IsStatus(int value, int flag)
        {
            if ((value & flag) == value || (value & flag) == flag)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Subkey and value names used for trial data: the install-date list subkey and its value
        /// name, the last-run subkey, and the InProcServer32 subkey.
        /// </summary>
        private static readonly string REG_KEY_INSTALLED_DATE = "Control";
        private static readonly string REG_KEY_INSTALLED_DATE1 = "Control1";
        private static readonly string REG_KEY_LAST_DATE_RAN = "Insertable";
        private static readonly string REG_KEY_INPROC_SERVER32 = "InProcServer32";

        static private readonly string LATEST_ENGINE_VERSION = "6.0.00";
        /// <summary>
        /// Static, so once any instance opens a log file, every instance with a non-empty LogFile
        /// writes to that same stream.
        /// </summary>
        static private FileStream? fsLogFile = null;

        static private readonly string DATE_FMT = "dd-MM-yyyy";
        static private readonly string DATE_TIME_FMT = "dd-MM-yyyy-HH-mm-ss";
        static private readonly string FILENAME_DATE_FMT = "yyyy-MM-dd-HH-mm-ss";

        /// <summary>
        /// Static so demo processing is serialized across every LicenceManager in the process.
        /// </summary>
        static private object lockProcessDemo = new object();

        /// <summary>
        /// Opens or creates the file with read sharing and seeks to the end so entries append; on
        /// failure it prints the message to the console and returns false.
        /// </summary>
        internal bool OpenLogFile(string logFile)
        {
            bool result = false;

            try
            {
                fsLogFile = new FileStream(logFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                if (fsLogFile != null)
                {
                    result = true;
                    fsLogFile.Seek(0, SeekOrigin.End);

                    LogInfo("************* QLM - Start ************* ");
                }
            }
            catch (Exception e)
            {
                Marshal.GetHRForException(e);
                Console.WriteLine(e.Message);
            }

            return result;
        }

        /// <summary>
        /// logLevel is a bit mask, 4 for errors, 2 for warnings and 1 for info, and the default 7
        /// logs all three; since IsStatus matches 0 against any flag, a level of 0 also logs
        /// everything.
        /// </summary>
        internal void LogError(string msg)
        {
            if (IsStatus(logLevel, 4))
            {
                WriteLog(msg);
            }
        }

        internal void LogWarning(string msg)
        {
            if (IsStatus(logLevel, 2))
            {
                WriteLog(msg);
            }
        }

        internal void LogInfo(string msg)
        {
            if (IsStatus(logLevel, 1))
            {
                WriteLog(msg);
            }
        }

        /// <summary>
        /// Writes a timestamped line to the shared log, opening it on first use. If the configured
        /// file cannot be opened, it retries once with the current time in FILENAME_DATE_FMT
        /// appended to the base name in the same directory and adopts that name on success. Nothing
        /// is written when LogFile is empty or both opens fail.
        /// </summary>
        internal void WriteLog(string msg)
        {
            if (string.IsNullOrEmpty(logFile))
            {
                return;
            }

            if (fsLogFile == null)
            {
                string logFile1 = logFile;
                if (!OpenLogFile(logFile1))
                {
#pragma warning disable CS8604 // Possible null reference argument.
                    string dir = Path.GetDirectoryName(logFile1);
#pragma warning restore CS8604 // Possible null reference argument.
                    string ext = Path.GetExtension(logFile1);
                    string basename = Path.GetFileNameWithoutExtension(logFile1);

                    string newFileName2 = string.Format("{0}_{1}{2}", basename, System.DateTime.Now.ToString(FILENAME_DATE_FMT, System.Globalization.CultureInfo.InvariantCulture), ext);
                    string logFile2 = Path.Combine(dir, newFileName2);
                    if (OpenLogFile(logFile2))
                    {
                        logFile = logFile2;
                    }
                }
            }

            if (fsLogFile != null)
            {
                DateTime nowDate = System.DateTime.Now;
                string strNow = nowDate.ToString();

                strNow += ": ";
                strNow += msg;
                strNow += "\r\n";
                // ASCII encoding maps each char to one byte, with non-ASCII characters becoming
                // '?', so strNow.Length equals the byte count.
                Byte[] bytes = Encoding.ASCII.GetBytes(strNow);
                fsLogFile.Write(bytes, 0, strNow.Length);
                // Flushed after every line so each entry reaches the file immediately.
                fsLogFile.Flush();
            }
        }
        #endregion Private Functions

        #region Variables
        private const int MACHINE_CHECKSUM_LENGTH = 8;
        /// <summary>
        /// Length of every features array; feature set indices run 0 to 3.
        /// </summary>
        private const int MAX_FEATURE_SETS = 4;
        /// <summary>
        /// Character-length limit for the stored key list: at or above it the list is not read, and
        /// above it a new key stores a bare date instead of being appended.
        /// </summary>
        private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;

        /// <summary>
        /// ELicenseStatus bit field written through SetStatus and read through IsStatus.
        /// </summary>
        private int status;
        private int productID;
        private int majorVersion;
        private int minorVersion;
        private int[] features;
        /// <summary>
        /// Feature masks requested by the last key creation.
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
        /// -1 means days left is not known yet.
        /// </summary>
        private int daysLeft = -1;
        /// <summary>
        /// Trial length in days from the key; only values above 0 are treated as a trial length, so
        /// -1 or 0 means no duration limit.
        /// </summary>
        private int duration = -1;
        private DateTime expiryDate = DateTime.MinValue;
        private DateTime installationDate = DateTime.MinValue;
        private int numLicenses = 1;
        /// <summary>
        /// Days a recorded last run may lie ahead of now before it counts as a clock set back.
        /// </summary>
        private int dateTamperingGracePeriod = 1;
        /// <summary>
        /// Selects the key engine; "5.0.00" routes key creation and non-V6 validation to the V5
        /// engine.
        /// </summary>
        private string engineVersion = LATEST_ENGINE_VERSION;
        private int logLevel = 7;
        private bool backwardCompatible = true;
        /// <summary>
        /// True keeps trial data in the current user's hive only; false uses the machine hive with
        /// a mirror in the user hive.
        /// </summary>
        private bool evaluationPerUser = true;
        private enum LicenseFlags : int
        {
            None = 0,
            Flag1 = 1,
            Flag2 = 2,
            Flag4 = 4,
        }
        private string privateKey = string.Empty;
        private string publicKey = string.Empty;
        private DateTime simulatedDateTime = DateTime.MinValue;
        /// <summary>
        /// Makes CompareDateTime count a partial remaining day as a whole day.
        /// </summary>
        private bool expiryDateRoundHoursUp = true;
        #endregion Variables
        #region Props

        public DateTime SimulatedDateTime { get => simulatedDateTime; set => simulatedDateTime = value; }
        /// <summary>
        /// Current time used by every date check; a SimulatedDateTime other than MinValue replaces
        /// the system clock.
        /// </summary>
        public DateTime DateTimeNow
        {
            get
            {
                if (simulatedDateTime == DateTime.MinValue)
                {
                    return DateTime.Now;
                }
                else
                {
                    return simulatedDateTime;
                }
            }
        }

        public bool ExpiryDateRoundHoursUp { get => expiryDateRoundHoursUp; set => expiryDateRoundHoursUp = value; }
        #endregion Props
    }
}
