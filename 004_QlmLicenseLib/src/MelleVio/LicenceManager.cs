using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Text;
using Microsoft.Win32;


namespace MelleVio
{
    /// <summary>
    /// Licence Manager class for validating and managing IsLicense licenses.
    /// </summary>
    [Serializable]
    public class LicenceManager
    {
		private enum ELogLevel
		{
            None = 0,
            ShowInfo = 1,
			ShowWarning  = 2,
            ShowError = 4
		};

		private const int MACHINE_CHECKSUM_LENGTH = 8;
        private const int MAX_FEATURE_SETS = 4;
		
		private static readonly string REG_KEY_INSTALLED_DATE;
        private static readonly string REG_KEY_INSTALLED_DATE1;
        private static readonly string REG_KEY_LAST_DATE_RAN;
        private static readonly string REG_KEY_INPROC_SERVER32;
        private static readonly string LATEST_ENGINE_VERSION;
        private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;

		// date format for evaluation installation date and expiry date
		private static readonly string DATE_FMT;

		// date time format for evaluation installation date and last date ran
		private static readonly string DATE_TIME_FMT;

		// date time format for log file names
		private static readonly string FILENAME_DATE_FMT;

        // lock object used for locking code that requires synchronization
        private static object lockProcessDemo = new object();

		
        // validation status flag
		private int status;
 
        // product ID and version
        private int productID;
        private int majorVersion;
        private int minorVersion;

        // key features to validate
        private int[] features;

        // features to enable in generated key
        private int[] featuresToEnable;

        // days left before evaluation expires...
        private int daysLeft = -1;

        // evaluation license duration... will be -1 if the license does not have a duration
        private int duration = -1;

        // encryption key for the license, product persistence key and product name
        private string encryptionKey;
        private string productName;
        private string persistenceKey;

        // expiry date of the license
        private System.DateTime expiryDate = DateTime.MinValue;

        // date when the program is installed
        private System.DateTime installationDate = DateTime.MinValue;

        // whether to generate keys that are backward compatible with previous versions... 
        private bool backwardCompatible = true;

        // determine whether evaluation is per-user or per-machine
        private bool evaluationPerUser = true;

        // log file
        private string logFile;

        // machine ID/checksum
        private string machineIDCheckSum;

        // a 'number of licenses' encoded in the license key that can be used to perform license checking (usually > 1 for concurrent usage)
        private int numLicenses = 1;

        // a number of days grace period for date tampering
        private int dateTamperingGracePeriod = 1;

		// engine version
		private string engineVersion = LATEST_ENGINE_VERSION;

		// log level
		private int logLevel = (int) ELogLevel.ShowInfo | (int) ELogLevel.ShowWarning | (int) ELogLevel.ShowError;

        // license type
        private ELicenseType licenseType;

        // whether to allow generic keys
        private bool allowGenericKeys;

		// the log file
		private static FileStream fsLogFile;

		// the simulated date to be used
		private DateTime simulatedDateTime = DateTime.MinValue;

		// a flag, which if set to true will round up hours to the next day
		private bool expiryDateRoundHoursUp = true;

		// public DLL key
        private string publicKey = string.Empty;

		// private DLL key
		private string privateKey = string.Empty;


        private static ELicenseType[] v6Prefixes = new ELicenseType[] {
            ELicenseType.SubscriptionActivation, ELicenseType.SubscriptionComputerKey, ELicenseType.PermanentFloatingActivation,
            ELicenseType.TrialFloatingActivation, ELicenseType.SubscriptionFloatingActivation, ELicenseType.PermanentFloatingComputerKey,
            ELicenseType.TrialFloatingComputerKey, ELicenseType.SubscriptionFloatingComputerKey,
            ELicenseType.PermanentCloudActivation, ELicenseType.TrialCloudActivation, ELicenseType.SubscriptionCloudActivation,
            ELicenseType.PermanentCloudComputerKey, ELicenseType.TrialCloudComputerKey, ELicenseType.SubscriptionCloudComputerKey};


		/// <summary>
		/// Default Constructor for License Manager class
		/// </summary>
		public LicenceManager()
		{
		}


		/// <summary>
		/// Resets the license manager to its default values.
		/// </summary>
		public void LicenseManager()
		{
			// Resets to the state before any DefineProduct call. Unlike the field initializers, it
			// starts from EKeyInvalid and allocates an empty feature array.
			status = (int) ELicenseStatus.EKeyInvalid;
			privateKey = string.Empty;
			publicKey = string.Empty;
			machineIDCheckSum = string.Empty;
			daysLeft = -1;
			engineVersion = LATEST_ENGINE_VERSION;
			majorVersion = 0;
			numLicenses = 1;
			expiryDate = DateTime.MinValue;
			encryptionKey = string.Empty;
			backwardCompatible = true;
			logFile = string.Empty;
			minorVersion = 0;
			allowGenericKeys = false;
			persistenceKey = string.Empty;
			productID = 0;
			evaluationPerUser = true;
			features = new int[MAX_FEATURE_SETS];
			licenseType = ELicenseType.PermanentGeneric;
			installationDate = DateTime.MinValue;
			productName = string.Empty;
		}


		/// <summary>
		/// Determines whether License is an evaluation license
		/// </summary>
		/// <remarks>Returns <c>true</c> if the license is an evaluation license (only if it is a valid license).</remarks>
		public bool IsEvaluation
		{
			get { return BitMatch(status, (int) ELicenseStatus.EKeyDemo); }
		}
        
		/// <summary>
		/// Duration of an evaluation license (in days).
		/// </summary>
		/// <value>Number of days (from <c>00</c> to <c>n</c>).</value>
		/// <remarks>Returns -1 if the license does not have a duration.</remarks>

		public int Duration
		{
			get { return duration; }
			set { duration = value;  }
		}

		/// <summary>
		/// License features included in the license key (feature set #0).
		/// </summary>
		/// <value>int array that contains product features present in this product license</value>
		/// <remarks>Returns the feature which are part of this license if they match this application's specific features.
        /// If you need to verify the features yourself, use GetFeatures(0).</remarks>
		
        public int[] Features
		{ 
			get{ return features;} 
			set{ features = value;}
		}

		/// <summary>
		/// Product ID of the product requesting validation...
		/// </summary>
		/// <value>ID of a product defined in your licensing application settings.</value>
		public int ProductID
		{
			get{return productID;}
		}

		/// <summary>
		/// Major version number of the product requesting validation...
		/// </summary>
		/// <value>other license data (fields are read only)...</value>
		public int MajorVersion
		{
			get{return majorVersion;}
		}


		/// <summary>
		/// Minor version number of the product requesting validation...
		/// </summary>
		/// <value>other license data (fields are read only)...</value>
		public int MinorVersion
		{
			get{return minorVersion;}
		}


		/// <summary>
        /// Number of days left in the evaluation...
		/// </summary>
		/// <value>Number of days left.</value>
		public int DaysLeft
		{
			get { return daysLeft; }
			set { daysLeft = value; }
		}

		/// <summary>
		/// Expiry date of the evaluation license. Use this to display the license expiration date to the user.
        /// </summary>
		/// <value>expiry date of the evaluation license</value>
		public System.DateTime ExpiryDate
		{
			get{ return expiryDate;}
			set{ expiryDate = value;}
		}


		/// <summary>
		/// Installation date of the evaluation license...
        /// </summary>
		/// <value>evaluation installation date</value>
		public DateTime InstallationDate
		{
			get { return installationDate; }
			set { installationDate = value; }
		}

		/// <summary>
		/// Log file
		/// </summary>
		/// <value>the current log filename to use for logging.</value>
		/// <remarks>When this is set, the IsLicense engine will write a log of license transaction to this log file.
		/// Useful mostly for debugging and troubleshooting.</remarks>
		public string LogFile
		{
			get { return logFile; }
			set { logFile = value; }
		}


		/// <summary>
		/// Current version of the licensing engine in use
		/// </summary>
		/// <value>the current engine version to use for validating license keys</value>
		/// <remarks>When this is set, the IsLicense engine will use a particular version to validate this license key.
		/// You must use this to use use license keys that have been generated using a previous version.
        /// Generally, this value is set after a license validation returns valid.</remarks>
		public string Version
		{
			get { return engineVersion; }
			set { engineVersion = value; }
		}


        /// <summary>
        /// Type of license.
        /// </summary>
        public ELicenseType LicenseType
        {
            get { return licenseType; }
            set { licenseType = value; }
        }


        /// <summary>
        /// Number of licenses allowed by this license key. Used for concurrent usage/floating licenses only.
        /// </summary>
        /// <value>an integer value (minimum = 1)</value>
        /// <remarks>The default value is 1 for most single-user license keys. For floating licenses this can
        /// be higher than 1. A floating license, allows for multiple users to use this same license 
        /// (install this license in multiple machines).</remarks>
        public int NumberOfLicenses
        {
            get { return numLicenses; }
            set { numLicenses = value; }
        }


		/// <summary>
        /// Returns GUID (from database persistence key)
		/// </summary>
		/// <value>a GUID representing the this product's product unique identifier</value>
		public string GUID
		{
			get { return persistenceKey;}
		}


		/// <summary>
		/// Encryption key for the product ID. 
		/// </summary>
		/// <value>a string that represent the encryption key for this product</value>
		public string EncryptionKey
		{
			get { return encryptionKey;}
		}


        /// <summary>
        /// Determines whether to generate 'backward-compatible' license keys that are compatible with IsLicense v2, v3 and v4.
        /// </summary>
        public bool BackwardCompatible
        {
            get { return backwardCompatible; }
            set { backwardCompatible = value; }
        }


        /// <summary>
        /// Determines whether to allow generic (i.e. portable) keys.
        /// </summary>
        public bool AllowGenericKeys
        {
            get { return allowGenericKeys; }
            set { allowGenericKeys = value; }
        }

        
        /// <summary>
        /// Set to <c>true</c> to evaluate per-user. If set to <c>false</c> evaluation is done on a per-machine basis.
        /// </summary>
        public bool EvaluationPerUser
        {
            get { return evaluationPerUser; }
            set { evaluationPerUser = value; }
        }


        /// <summary>
        /// Public DLL key. Must be set if validation is to be performed in this manager.
        /// </summary>
        public string PublicKey
        {
            get { return publicKey; }
            set { publicKey = value; }
        }


        /// <summary>
        /// Private DLL key. Must be set if validation is to be performed in this manager.
        /// </summary>
        public string PrivateKey
        {
            get { return privateKey; }
            set { privateKey = value; }
        }


        /// <summary>
        /// Get the validation status after a call to ValidateLicense.
        /// </summary>
        /// <remarks>Returns a bitwise combination of validation status values.</remarks>
        public int Status
        {
            get { return status; }
            set { status = value; }
        }


        /// <summary>
        /// Determines a number of days grace period for date tampering
        /// </summary>
        public int DateTamperingGracePeriod
        {
            get { return dateTamperingGracePeriod; }
            set { dateTamperingGracePeriod = value; }
        }


		/// <summary>
		/// Product definition
		/// </summary>
		/// <param name="productID">Product ID (create a product using QLM License Administrator (Applications Tab)).</param>	
		/// <param name="productName">Product Name (create a product using QLM License Administrator (Applications Tab)).</param>	
        /// <param name="majorVersion">Product major version number.</param>
        /// <param name="minorVersion">Product minor version number.</param>
		/// <param name="encryptionKey">Product encryption key (create a product using QLM License Administrator (Applications Tab)).</param>	
		/// <param name="persistenceKey">Product unique application ID (GUID) (create a product using QLM License Administrator (Applications Tab)).</param>									
		/// <returns><c>true</c> if successful.</returns>
        public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, String encryptionKey, String persistenceKey)
        {
            this.productID = productID;
            this.productName = productName;
            this.majorVersion = majorVersion;
            this.minorVersion = minorVersion;
            this.encryptionKey = encryptionKey;
            this.persistenceKey = persistenceKey;
            
            // Revert ot clean state.
			status = (int)ELicenseStatus.EKeyInvalid;
            
            return true;
        }


		/// <summary>
		/// Validates a license key...
		/// </summary>
		/// <param name="licenseKey">An already generated license key.</param>
		/// <param name="errMsg">This will be set to an error message retured from license validation.</param> 
		/// <returns><c>true</c> if successful.</returns>
        public bool ValidateLicense(String licenseKey, out String errMsg)
        {
            string computerID = string.Empty;
            ELicenseType ltInvalid = ELicenseType.PermanentActivation;
            bool fl = false;
            errMsg = string.Empty;
            // The key is decoded once here only to learn its type. A computer-name key is checked
            // against this machine's name; other types pass an empty computer ID.
            LicenseEngine.Decode(licenseKey, ref ltInvalid, ref fl);

            if (ltInvalid == ELicenseType.PermanentComputerName)
                computerID = Environment.MachineName;

            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }


        /// <summary>
		/// Validates a license key... with extended information.
		/// </summary>
		/// <param name="licenseKey">An already generated license key.</param>
		/// <param name="computerID">The calling machine's Computer ID (used for validating against computer ID locking, you can set this to <c>null</c> if this is a floating license).</param>
		/// <param name="errMsg">This will be set to an error message retured from license validation.</param>   
		/// <returns><c>true</c> if successful.</returns>
        public bool ValidateLicenseEx(String licenseKey, string computerID, out String errMsg)
        {
            return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
        }           


		/// <summary>
		/// Validates a license key... with extended information.
		/// </summary>
		/// <param name="licenseKey">An already generated license key.</param>
		/// <param name="computerID">The calling machine's Computer ID (used for validating against computer ID locking, you can set this to <c>null</c> if this is a floating license).</param>
        /// <param name="skipWrites">Determines whether to skip checks to create files or write to registry (<c>true</c> to skip checks to write to registry (not recommended)).</param>   
        /// <param name="skipValidation">Determines whether to skip checking the expiry date in the key - if this is set to <c>true</c>, the expiry date in the supplied licenseKey is not validated.</param>
		/// <param name="errMsg">This will be set to an error message retured from license validation.</param>   
		/// <returns><c>true</c> if successful.</returns>
        public bool ValidateLicenseEx(String licenseKey, string computerID, bool skipWrites, bool skipValidation, out String errMsg)
        {
            bool bValidLicense = false;
            errMsg = string.Empty;
            features = new int[MAX_FEATURE_SETS];

            // The v5.0 engine is used only for keys whose first character is not a v6 prefix. A v6
            // key always goes to the current engine, whatever Version is set to.
            if (engineVersion == "v5.0" && !IsV6LicenseKey(licenseKey))
            {
                LicenseEngineV5 le5 = new LicenseEngineV5();
                if (le5 != null)
                {
                    le5.LicenseManager = this;
                    bValidLicense = ValidateLicenseInternal(le5, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                }
            }
            else
            {
                LicenseEngine le = new LicenseEngine();
                if (le != null)
                {
                    le.LicenseManager = this;
                    // A successful validation with the current engine moves Version back to the
                    // latest engine, even if v5.0 was set.
                    if ((bValidLicense = ValidateLicenseInternal(le, licenseKey, computerID, skipWrites, skipValidation, out errMsg)) == true)
                        engineVersion = LATEST_ENGINE_VERSION;
                }
            }
            
            return bValidLicense;
        }


        /// <summary>
        /// Determines whether a key is an IsLicense v6+ license key
        /// </summary>
        /// <remarks> Only a string value supplied by the user is used, as the method is decoding the key in its human-readable form.</remarks>
        public static bool IsV6LicenseKey(string licenseKey)
        {
            if (!string.IsNullOrEmpty(licenseKey))
            {
                char c = licenseKey[0];

                foreach (ELicenseType lt in v6Prefixes)
                {
                    // The enum's numeric value is compared with the key's first character code, so
                    // the v6 types' values double as key prefix characters.
                    if ((ushort)lt == c)
                        return true;
                }
            }
            return false;
        }


		/// <summary>
		/// Internal function for validating a license key.
		/// </summary>
		/// <param name="engine">The license engine used for decoding.</param>
		/// <param name="licenseKey">Supplied license key.</param>
		/// <param name="computerID">Supplied computer identifier.</param>
        /// <param name="skipWrites">Determines whether to skip checks to create files or write to registry (<c>true</c> to skip checks to write to registry (not recommended)).</param>   
        /// <param name="skipExpiryValidation">Determines whether to skip checking the expiry date in the key - if this is set to <c>true</c>, the expiry date in the supplied licenseKey is not validated.</param>
		/// <param name="errMsg">Error message returned.</param>
        private bool ValidateLicenseInternal(LicenseEngineBase engine, String licenseKey, string computerID, bool skipWrites, bool skipExpiryValidation, out String errMsg)
        {
            bool bValidLicense = true;
            bool fl = false;
            String strMsg = String.Empty;

            errMsg = string.Empty;
            licenseKey = licenseKey?.Trim();
            computerID = computerID?.Trim();

			strMsg = String.Format("LicenceManager::ValidateLicenseEx - STARTED (key='{0}', computer = '{1}')", licenseKey, computerID);
			LogDebugI(strMsg);

            // initialization:
            status = 0;
            SetStatus((int)ELicenseStatus.EKeyInvalid, false); // reset to invalid status if invalid key...

            if (string.IsNullOrEmpty(licenseKey))
                return false;

			daysLeft = -1;

            if (engine != null)
            {
                strMsg = String.Format("LicenceManager::ValidateLicense - validating key (key = '{0}')", licenseKey);
                LogDebugI(strMsg);

                // The type is taken from the key's prefix before full decoding, so generic keys
                // are refused even when the encryption key would not match.
                LicenseEngine.Decode(licenseKey, ref licenseType, ref fl);

                if (!allowGenericKeys)
                {
                    if ((licenseType == ELicenseType.EvaluationGeneric) || (licenseType == ELicenseType.PermanentGeneric))
                    {
                        strMsg = String.Format(MelleVioRes.Res_LicenseTypeNotSupported, licenseKey, licenseType.ToString());
                        ProcessDemoLicenseWriteLogFile(strMsg);
                        errMsg = strMsg;
                        status = (int)ELicenseStatus.EKeyInvalid;
                        return false;
                    }
                }

                engine.MachineID = computerID;
                bool decode = engine.Decode(licenseKey, encryptionKey);

                LogDebugI("LicenceManager::ValidateLicense - Call Decode - END");

                if (decode)
                {
                    bValidLicense = ValidateLicenseInternal1(engine, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipExpiryValidation);
                }
                else
                {
                    ProcessDemoLicenseWriteLogFile("LicenceManager::ValidateLicense - Call Decode FAILED; parsing keyfile...");

                    strMsg = String.Format(MelleVioRes.Res_LicenseKeyInvalid, licenseKey);
                    ProcessDemoLicenseWriteLogFile(strMsg);
                    errMsg = strMsg;
                    status = (int)ELicenseStatus.EKeyInvalid;
                    return false;
                }
            }

	        //---
	        // check our license states against the current states of this license
	        //---
	        // check product
	        if (BitMatch(status, ELicenseStatus.EKeyProductInvalid))
	        {
                strMsg = String.Format(MelleVioRes.Res_LicenseProductInvalid, licenseKey);
                ProcessDemoLicenseWriteLogFile("License.ValidateLicense - ERROR:" + strMsg);
				errMsg = strMsg;
                bValidLicense = false;
	        }
	        // check versions of application and license... (i.e. make sure license can be used in this version)
	        else if (BitMatch(status, ELicenseStatus.EKeyVersionInvalid))
	        {
                strMsg = String.Format(MelleVioRes.Res_LicenseVersionInvalid, licenseKey);
                ProcessDemoLicenseWriteLogFile("License.ValidateLicense - ERROR: " + strMsg);
				errMsg = strMsg;
                bValidLicense = false;
	        }
	        // check whether the key is invalid
	        else if (BitMatch(status, (int)ELicenseStatus.EKeyInvalid))
			{
                strMsg = String.Format(MelleVioRes.Res_LicenseKeyInvalid, licenseKey);
                ProcessDemoLicenseWriteLogFile("License.ValidateLicense - ERROR: " + strMsg);
				errMsg = strMsg;
                bValidLicense = false;
			}
			// check/match machine data...
	        else if (BitMatch(status, ELicenseStatus.EKeyMachineInvalid))
			{
                strMsg = String.Format(MelleVioRes.Res_MachineInvalid, licenseKey);
                ProcessDemoLicenseWriteLogFile("License.ValidateLicense - ERROR: " + strMsg);
				errMsg = strMsg;
                bValidLicense = false;
			}
            else if (BitMatch(status, ELicenseStatus.EKeyDemo))
            {
                // When the expiry validation is skipped, only report an expired license without checking the stored dates.
                if (skipExpiryValidation)
                {
                    // With expiry validation skipped, stored dates are neither read nor written,
                    // and only the key's own expiry date or duration is checked against now.
                    if (GetNumberOfSecondsOrDays(DateTimeNow) <= 0)
                    {
                        errMsg = String.Format(MelleVioRes.Res_LicenseDateExpired, this.expiryDate.ToShortDateString());
                        SetStatus((int)ELicenseStatus.EKeyExpired);
                    }
                }
                else if (!System.OperatingSystem.IsWindows()) // no values in registry for Mac or Linux
                {
                    bValidLicense = ProcessDemoLicense(engine, licenseKey, skipWrites, out errMsg);
                }
                else
                {
                    bValidLicense = ProcessDemoLicenseNW(engine, licenseKey, skipWrites, out errMsg);
                }
            }
            else if (BitMatch(status, ELicenseStatus.EKeyPermanent))
            {
                LogDebugI("LicenceManager::ValidateLicense - permanent license.");
                strMsg = string.Empty;
                errMsg = strMsg;
                bValidLicense = true;
            }
            else
            {
                strMsg = String.Format(MelleVioRes.Res_LicenseKeyInvalid, licenseKey);
                ProcessDemoLicenseWriteLogFile("License.ValidateLicense - ERROR: " + strMsg);
                errMsg = strMsg;
                status = (int)ELicenseStatus.EKeyInvalid;
                bValidLicense = false;
            }

            // check if license must be activated...
            if (BitMatch(status, ELicenseStatus.EKeyNeedsActivation))
			{
                strMsg = String.Format(MelleVioRes.Res_NeedActivation, licenseKey);
                LogDebugI("License.ValidateLicense - WARNING:" + strMsg);
                errMsg = strMsg;
                bValidLicense = true;
			}

            LogDebugI("LicenceManager::ValidateLicense - Called!");
            return bValidLicense;
        }


        /// <summary>
        /// Create a license key with a specific expiry period. Note that this must be supported
        /// by your key generation/sales system that produces the keys to be used by this license validation engine.
        /// </summary>
        /// <param name="dtExpiryDate">Date of license expiry.</param>
        /// <param name="nExpiryDuration">Number of days.</param>
        /// <returns>A license key id licensing is configured correctly. Empty string otherwise.</returns>
        /// <remarks>See also the status property for the validation status.</remarks>
		public string CreateLicenseKey(System.DateTime dtExpiryDate, int nExpiryDuration)
        {
            // No expiry date and a duration of -1 make a permanent generic key; anything else
            // makes an evaluation generic key. Both need AllowGenericKeys.
            ELicenseType licencetype = dtExpiryDate == DateTime.MinValue && nExpiryDuration == -1 ? ELicenseType.PermanentGeneric : ELicenseType.EvaluationGeneric;
            return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, licencetype, null);
        }


        /// <summary>
        /// Create a license key with a specific license type.
        /// </summary>
        /// <param name="eLicenseType">The license type.</param>
        /// <param name="computerID">A computer ID for PermanentComputerName license types (meaningless for other license types).</param>
        /// <returns>A license key id licensing is configured correctly. Empty string otherwise.</returns>
        /// <remarks>See also the status property for the validation status.</remarks>
		public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx2(System.DateTime.MinValue, -1, 1, eLicenseType, computerID);
        }


        /// <summary>
        /// Create a license key with a specific expiry period and number of licenses.
        /// </summary>
        /// <param name="dtExpiryDate">Date of license expiry.</param>
        /// <param name="nExpiryDuration">Number of days.</param>
        /// <param name="numberOfLicenses">Number of licenses (must be 1+).</param>
        /// <param name="eLicenseType">The license type.</param>
        /// <param name="computerID">A computer ID for PermanentComputerName license types (meaningless for other license types).</param>
        /// <returns>A license key id licensing is configured correctly. Empty string otherwise.</returns>
        /// <remarks>See also the status property for the validation status.</remarks>
		public string CreateLicenseKeyEx2(System.DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
        {
            return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
        }


        /// <summary>
        /// Create a license key with a specific expiry period and features.
        /// </summary>
        /// <param name="dtExpiryDate">Date of license expiry.</param>
        /// <param name="expiryDuration">Number of days.</param>
        /// <param name="numberOfLicenses">Number of licenses (must be 1+).</param>
        /// <param name="eLicenseType">The license type.</param>
        /// <param name="computerID">A computer ID for PermanentComputerName license types (meaningless for other license types).</param>
        /// <param name="features">Product features.</param>
        /// <returns>A license key id licensing is configured correctly. Empty string otherwise.</returns>
        /// <remarks>See also the status property for the validation status.</remarks>
		public string CreateLicenseKeyEx3(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
        {
            // A single feature word fills set 0; sets 1-3 stay zero.
            int[] pFeatures = new int[MAX_FEATURE_SETS];
            pFeatures[0] = features;
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, pFeatures);
        }


        /// <summary>
        /// Create a license key with a specific type.
        /// </summary>
        /// <param name="dtExpiryDate">Date of license expiry.</param>
        /// <param name="expiryDuration">Number of days.</param>
        /// <param name="numberOfLicenses">Number of licenses (must be 1+).</param>
        /// <param name="eLicenseType">The license type.</param>
        /// <param name="computerID">A computer ID for PermanentComputerName license types (meaningless for other license types).</param>
        /// <param name="features">Product features. To create a key with multiple feature sets, specify an array of arrays (i.e. the features array must have an array of integers with feature identifiers for each feature set).</param>
        /// <returns>A license key id licensing is configured correctly. Empty string otherwise.</returns>
        /// <remarks>See also the status property for the validation status.</remarks>
		public string CreateLicenseKeyEx4(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
        {
            string sLicenseKey = string.Empty;
            ArrayList fileNames;
            
            int num = new Random().Next();
            string cKeyFilename = String.Format("Gt2%y4dw8{0}!lm4", num);
            cKeyFilename = cKeyFilename.Substring(0, 1);
         
            if (!allowGenericKeys)
            {
                if (eLicenseType == ELicenseType.EvaluationGeneric || eLicenseType == ELicenseType.PermanentGeneric)
                {
                    status = (int)ELicenseStatus.EKeyInvalid;
                    return string.Empty;
                }
            }

            if (engineVersion == "v5.0")
            {
				LicenseEngineV5 licEngine = new LicenseEngineV5();
				licEngine.LicenseManager = this;

                licEngine.NewLicense(cKeyFilename, (uint) 0, productID, majorVersion, minorVersion, features, 
                    encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
                featuresToEnable = features;

                fileNames = licEngine.EncodeLicense((uint)1);
            }
            else
            {
				LicenseEngine licEngine = new LicenseEngine();
				licEngine.LicenseManager = this;

                licEngine.NewLicense(cKeyFilename, (uint) 0, productID, majorVersion, minorVersion, features, 
                    encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
                featuresToEnable = features;

                fileNames = licEngine.EncodeLicense((uint)1);
            }

			// After creating a key, Status is EKeyPermanent for any key type, including trial
			// types.
			if (fileNames.Count > 0)
            {
                sLicenseKey = (string) fileNames[0];
                status = (int) ELicenseStatus.EKeyPermanent;
            }
            else
            {
                status = (int)ELicenseStatus.EKeyInvalid;
            }
			
			return sLicenseKey;
        }


        /// <summary>
        /// Create a license key with a specific type.
        /// </summary>
        /// <param name="dtExpiryDate">Date of license expiry.</param>
        /// <param name="expiryDuration">Number of days.</param>
        /// <param name="numberOfLicenses">Number of licenses (must be 1+).</param>
        /// <param name="eLicenseType">The license type.</param>
        /// <param name="computerID">A computer ID for PermanentComputerName license types (meaningless for other license types).</param>
        /// <param name="features">Comma-separated product features, to be used when generating keys for different feature sets.</param>
        /// <returns>A license key id licensing is configured correctly. Empty string otherwise.</returns>
        /// <remarks>See also the status property for the validation status.</remarks>
		public string CreateLicenseKeyEx5(System.DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
        {
            int[] pFeatures = this.DecodeFeatures(features);
            return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, pFeatures);
        }
        

        /// <summary>
        /// Determines whether a particular application feature is enabled
        /// </summary>
        /// <param name="featureSet">A feature set that the feature is in.</param>
        /// <param name="feature">An integer that uniquely identifies a particular feature.</param>
        /// <returns><c>true</c> if the feature is enabled.</returns>
        /// <remarks>The feature set must be a number between 0 and 3 (each license key can have 4 such sets).
        /// Features greater than 1 must be even numbers not greater than 256.
        /// All license keys must have the same features defined in them (setting different license keys with different features in them will result in an invalid key error).</remarks>
		public bool IsFeatureEnabled(int featureSet, int feature)
        {
            // A negative featureSet is not guarded here and throws.
            if ((featureSet >= MAX_FEATURE_SETS) || (features == null)) // max of 4 feature sets
                return false;

            if (feature > 1)
            {
                // Features above 1 must be even and at most 256. A feature of 0 always tests as
                // enabled, because x & 0 == 0.
                if ((feature > 256) || (feature % 2 != 0)) // odd numbers not allowed...
                {
                    return false;
                }
            }

            // For example, with features[0] = 6, feature 4 is enabled and feature 8 is not.
            return ((features[featureSet] & feature) == feature);
        } 

        
        /// <summary>
        /// Determines whether the license is valid
        /// </summary>
        /// <returns>true if the license is valid</returns>
        public bool IsValid()
        {
            bool bValid = false;

            // Any failure bit makes the key invalid. An evaluation key is invalid only when it is
            // also marked expired.
            if ((BitMatch(status, (int)ELicenseStatus.EKeyInvalid)) ||
                (BitMatch(status, (int)ELicenseStatus.EKeyProductInvalid)) ||
                (BitMatch(status, (int)ELicenseStatus.EKeyVersionInvalid)) ||
                (BitMatch(status, (int)ELicenseStatus.EKeyMachineInvalid)) ||
                (BitMatch(status, (int)ELicenseStatus.EKeyExceededAllowedInstances)) ||
                (BitMatch(status, (int)ELicenseStatus.EKeyTampered)))
            {
                bValid = false;
            }
            else
            {
                bValid = true;
            }

            if (bValid)
            {
                if ((BitMatch(status, (int)ELicenseStatus.EKeyDemo)) && (BitMatch(status, (int)ELicenseStatus.EKeyExpired)))
                {
                    bValid = false;
                }
            }

            return bValid;
        }


        /// <summary>
		/// DEPRECATED - use IsFeatureEnabled() method instead!
		/// Return the feature word - specific to your product, for controlling specific features
		/// within your application.
		/// </summary>
        /// <param name="featureSet">Set a license features (0-3) - each license key has 4 feature sets</param>
        /// <returns>Feature for the specific license features set.</returns>
        /// <remarks>Note that you should not use the value returned from this method to check for features in your application directly, instead
        /// use the IsFeatureEnabled() method.</remarks>
		public int GetFeatures(int featureSet)
		{
			if (features != null)
            {
                try
                {
				    // An index outside the array is caught and gives 0.
				    return features[featureSet];
                }
                catch
                {}
            }
            
            return 0;
		}


        /// <summary>
        /// Retrieve the features flags contained in this license key.
        /// </summary>
        /// <param name="featureSet">Set a license features (0-3) - each license key has 4 feature sets</param>
        /// <returns>Feature flags.</returns>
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
		/// Set the feature word - specific to your product, for controlling specific features
		/// within your application.
		/// </summary>
        /// <param name="featureSet">Set a license features (0-3) - each license key has 4 feature sets</param>			
        /// <param name="featureVal">The feature word.</param>
        /// <remarks>No validation of the values in featureVal is done. No relationship to the key data is enforced.
		/// Use this function mainly to test specific features which your product implements.</remarks>
		public void SetFeature(long featureSet, int featureVal)
		{
			// Only the upper bound is checked; a negative featureSet throws.
			if (featureSet >= MAX_FEATURE_SETS)
				return;

			if (features == null)
				features = new int[MAX_FEATURE_SETS];

			features[featureSet] = featureVal;
		}


		/// <summary>
		/// Validates a license key file...
		/// </summary>
		/// <param name="file">A license key file.</param>
        /// <param name="password">An optional password (not implemented in this version).</param>
		/// <returns>Always returns <c>0</c> (not implemented).</returns>
		public uint ValidateFile(string file, string password)
		{
			return 0;
		}


		/// <summary>
        /// Gets the status after validation.
		/// </summary>
		/// <returns>Returns the status code (a bitwise combination of license status values).</returns>
        /// <remarks>This method should be called after a call ValidateLicense() in order to obtain
        /// the status after license validation.</remarks>
		public int GetStatus()
		{
			return status;
		}


		/// <summary>
		/// Clears license manager validation results (status and expiration date)...
		/// </summary>
		public void ClearValidationResults()
		{
			expiryDate = DateTime.MinValue;
			duration = -1;
            daysLeft = -1;
			status = 0;
            numLicenses = 1;
		}


        /// <summary>
        /// Get or set the current date and time. Set this to override the current date and time on the machine (useful for testing date-based licensing).
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get { return simulatedDateTime; }
            set { simulatedDateTime = value; }
        }


		/// <summary>
		/// Get the current date and time - uses SimulatedDateTime if set.
		/// </summary>
		public DateTime DateTimeNow
		{
			get
			{
				// DateTime.MinValue means no simulation. Setting SimulatedDateTime moves every
				// trial and expiry check, but log timestamps still use the real clock.
				if (simulatedDateTime == DateTime.MinValue)
					return DateTime.Now;
				else
					return simulatedDateTime;
			}
		}


        /// <summary>
        /// Determines whether or not to round the expiry date up to the nearest whole day, from the number of days left available
        /// </summary>
        public bool ExpiryDateRoundHoursUp
        {
            get { return expiryDateRoundHoursUp; }
            set { expiryDateRoundHoursUp = value; }
        }


		/// <summary>
		/// Checks the values decoded from the license key against the product definition and sets the status.
		/// </summary>
        /// <param name="skipExpiryValidation">Determines whether to skip checking the expiry date in the key - if this is set to <c>true</c>, the expiry date in the supplied licenseKey is not validated.</param>
		private bool ValidateLicenseInternal1(LicenseEngineBase licEngine, String licenseKey, int productID, int majorVer, int minorVer, String encryptionKey, String computerID, bool skipExpiryValidation)
		{
			if (!licEngine.IsValid())
			{
				return SetStatus((int) ELicenseStatus.EKeyInvalid);
			}

			int productValue;
			int majorVersion;
			int minorVersion;

			productValue = licEngine.ProductID;
			majorVersion = licEngine.MajorVersion;
			minorVersion = licEngine.MinorVersion;
            numLicenses = licEngine.NumberOfLicenses;
			
			// check values returned from key file...
			if (productValue != productID)
			{
				return SetStatus((int) ELicenseStatus.EKeyProductInvalid);
			}
			else if ((majorVersion != majorVer) || (minorVersion != minorVer))
			{
				return SetStatus((int) ELicenseStatus.EKeyVersionInvalid);
			}
			else
			{
				// check expiration dates (a license with an expiry date or a duration is an evaluation license)
				bool bSetDemo = false;
				expiryDate = licEngine.ExpirationDate;
				// A key counts as an evaluation when it carries an expiry date or a positive
				// duration; with neither, it is permanent.
				if (expiryDate != DateTime.MinValue)
				{
					bSetDemo = true;
				}
                duration = licEngine.ExpirationDuration;
                if (duration > 0)
                {
                    bSetDemo = true;
                }

                // Demo or permanent is set before the activation and machine flags, because
                // EKeyPermanent overwrites the whole status.
                licenseType = licEngine.LicenseType;
                if (bSetDemo)
                {
                    SetStatus((int)ELicenseStatus.EKeyDemo);
                }
                else
                {
                    SetStatus((int)ELicenseStatus.EKeyPermanent);
                }

                if ((licenseType == ELicenseType.PermanentActivation) ||
                        (licenseType == ELicenseType.SubscriptionActivation) ||
                        (licenseType == ELicenseType.PermanentFloatingActivation) ||
                        (licenseType == ELicenseType.SubscriptionFloatingActivation) ||
                        (licenseType == ELicenseType.TrialActivation) ||
                        (licenseType == ELicenseType.TrialFloatingActivation) ||
                        (licenseType == ELicenseType.PermanentCloudActivation) ||
                        (licenseType == ELicenseType.SubscriptionCloudActivation) ||
                        (licenseType == ELicenseType.TrialCloudActivation))
                {
                    SetStatus((int)ELicenseStatus.EKeyNeedsActivation);
                }


                if ((licenseType == ELicenseType.PermanentComputerName) || (licenseType == ELicenseType.PermanentComputerKey))
                {
                    // A machine mismatch is compared case-insensitively and only adds
                    // EKeyMachineInvalid. The method still returns true, and the caller's check
                    // chain rejects the key.
                    if (string.Compare(licEngine.MachineID, computerID, true, CultureInfo.InvariantCulture) != 0)
                    {
                        SetStatus((int)ELicenseStatus.EKeyMachineInvalid);
                    }
                }

                return true;
            }
		}

	
		/// <summary>
        /// Sets the status
		/// </summary>
        /// <param name="stat">Status variable.</param>
        /// <returns>Returns <c>true</c> for permanent and evaluation statuses, <c>false</c> otherwise.</returns>
        private bool SetStatus(int stat)
		{
			return SetStatus(stat, true);
		}


        /// <summary>
        /// Sets the status
        /// </summary>
        /// <param name="stat">Status variable.</param>
        /// <param name="logMessage">Determines whether to log the message.</param>
        /// <returns>Returns <c>true</c> for permanent and evaluation statuses, <c>false</c> otherwise.</returns>
        private bool SetStatus(int stat, bool logMessage)
        {
            bool bRetVal = false;

            switch (stat)
            {
                case ((int)ELicenseStatus.EKeyPermanent):
                    {
                        // Permanent replaces every other bit, so it must be set before any flag
                        // meant to sit alongside it.
                        status = stat;
                        bRetVal = true;
                        break;
                    }
				case ((int) ELicenseStatus.EKeyDemo):
				{
					// Evaluation clears the product, version and invalid bits but keeps any others
					// already set.
					status &= ~((int) ELicenseStatus.EKeyProductInvalid);
					status &= ~((int) ELicenseStatus.EKeyVersionInvalid);
					status &= ~((int) ELicenseStatus.EKeyInvalid);
					status |= stat;
					bRetVal = true;
					if (logMessage)
						LogDebugI(MelleVioRes.Msg_LicenseEvaluation);
					break;
				}
                case ((int)ELicenseStatus.EKeyInvalid):
                {
                    // Invalid clears the permanent, demo and expired bits, so IsValid cannot see a
                    // stale success bit.
                    status &= ~((int) ELicenseStatus.EKeyPermanent);
                    status &= ~((int) ELicenseStatus.EKeyDemo);
                    status &= ~((int) ELicenseStatus.EKeyExpired);
                    status |= stat;
                    if (logMessage)
                        ProcessDemoLicenseWriteLogFile(MelleVioRes.Msg_LicenseInvalid);
                    break;
                }
                // Product and version failures also clear the invalid bit. The caller's chain then
                // reports the specific reason, because it checks these flags first.
                case ((int)ELicenseStatus.EKeyProductInvalid):
                case ((int)ELicenseStatus.EKeyVersionInvalid):
                {
                    status &= ~((int) ELicenseStatus.EKeyInvalid);
                    status &= ~((int) ELicenseStatus.EKeyPermanent);
                    status &= ~((int) ELicenseStatus.EKeyDemo);
                    status |= stat;
                    if (logMessage)
                        ProcessDemoLicenseWriteLogFile(MelleVioRes.Msg_LicenseInvalid);
                    break;
                }
                case ((int) ELicenseStatus.EKeyExpired):
                {
                    status &= ~((int) ELicenseStatus.EKeyInvalid);
                    status |= stat;
                    if (logMessage)
						ProcessDemoLicenseWriteLogFile(MelleVioRes.Msg_LicenseExpired);
                    break;
                }
                case ((int) ELicenseStatus.EKeyMachineInvalid):
                {
                    status &= ~((int) ELicenseStatus.EKeyInvalid);
                    status |= stat;
                    if (logMessage)
						ProcessDemoLicenseWriteLogFile(MelleVioRes.Msg_LicenseNotLinkedToMachine);
                    break;
                }
                case ((int) ELicenseStatus.EKeyNeedsActivation):
                {
                    status &= ~((int) ELicenseStatus.EKeyInvalid);
                    status |= stat;
                    if (logMessage)
                        LogDebugI(MelleVioRes.Msg_LicenseRequiresActivation);
                    break;
                }
                default:
                    {
                        // Any other single value, e.g. EKeyTampered, replaces the whole status.
                        status = stat;
                        if (logMessage)
                        {
                            LogDebugI(MelleVioRes.Msg_LicenseInvalid);
                        }
                        break;
                    }
            }
            // Only permanent and evaluation statuses return true.
            return bRetVal;
        }


        /// <summary>
        /// Convert a string to a date.
        /// </summary>
        /// <param name="strDate">A string with a date/time value in DATE_TIME_FMT format.</param>
        /// <param name="date">Returns a date.</param>
        /// <returns><c>true</c> if successful.</returns>
        private bool ConvertStringToDate(string strDate, out DateTime date)
        {
            date = DateTime.MinValue;
            if (!string.IsNullOrEmpty(strDate))
            {
                // If the string is zero-length, the date will be DateTime.MinValue
                try
                {
                    // Dates are stored with DATE_TIME_FMT under the invariant culture, so values
                    // round-trip regardless of the machine's regional settings.
                    date = DateTime.ParseExact(strDate, DATE_TIME_FMT, CultureInfo.InvariantCulture);
                }
                catch
                {
                    ProcessDemoLicenseWriteLogFile(String.Format("LicenceManager::ConvertStringToDate - failed to call DateTime.ParseExact(\"{0}\")... Trying alternative parsing...", strDate));
                    return ConvertStringToDateEx(strDate, out date);
                }
            }
            return true;
        }

        /// <summary>
        /// Convert a string to a date by parsing its day, month, year and time parts.
        /// </summary>
        /// <param name="strDate">A string with a date/time value.</param>
        /// <param name="date">Returns a date.</param>
        /// <returns><c>false</c> if the day, month or year is out of range.</returns>
        private bool ConvertStringToDateEx(string strDate, out DateTime date)
        {
            // The fallback reads fixed positions: day at 0-1, month at 3-4, year at 6-9 (four
            // digits), and time at 11-12, 14-15 and 17-18.
            date = DateTime.MinValue;

            // Convert.ToInt32 or Substring throw on non-digits or short input, and nothing here
            // catches that.
            int day = Convert.ToInt32(strDate.Substring(0, 2));
            if ((day < 1) || (day > 31))
                return false;

            int month = Convert.ToInt32(strDate.Substring(3, 2));
            if ((month < 1) || (month > 12))
                return false;

            int year = Convert.ToInt32(strDate.Substring(6, 4));
            // Years outside 1900-2100 are rejected, so the caller treats the value as tampered.
            if ((year < 1900) || (year > 2100))
                return false;
			
			if (strDate.Length > 10)
			{
				try
				{
					int hour = Convert.ToInt32(strDate.Substring(11,2));
					int mins = Convert.ToInt32(strDate.Substring(14,2));
					int secs = Convert.ToInt32(strDate.Substring(17,2));

					date = new DateTime(year, month, day, hour, mins, secs);
                    return true;
				}
				catch (Exception ex)
				{
					// An unreadable time part is logged, and the date is then kept at midnight of
					// the parsed day.
					ProcessDemoLicenseWriteLogFile(String.Format("LicenceManager::GetDateFromTextDate - ERROR: {0}", ex.Message));
				}
			}

            date = new DateTime(year, month, day);
            return true;
        }


		/// <summary>
		/// Read installed date in this machine for this key file...
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool FindRegisteredKey(RegistryKey reg, string magicKey, string licenseKey, out string strInstalledDate, out string keyDates, out string errorMessage)
		{
            bool ret = false;
            errorMessage = string.Empty;
            strInstalledDate = string.Empty;
            keyDates = string.Empty;

            string regKey = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);

            //
            // Check whether the key is found for this license key.
            //
            keyDates = QlmLicenseLib.IsRegistryKey.GetStringValue(reg, regKey, REG_KEY_INSTALLED_DATE1);
			// Lists at or above the size limit are not searched, so every key in them is treated
			// as not yet installed.
			if (!string.IsNullOrEmpty(keyDates) && keyDates.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				WriteLog(String.Format("FindRegisteredKey:73 - Looking for key: {0}", licenseKey));
				WriteLog(String.Format("FindRegisteredKey:74 - Found data: {0}", keyDates));
                keyDates = Decode(keyDates);
                WriteLog(String.Format("FindRegisteredKey:75 - Decoded data: {0}", keyDates));

                char[] delimiters = new char[] { ';' };
                string[] keys = keyDates.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                //
                // Found the value, find the date for the license key.
                //
                foreach (string storedKey in keys)
                {
                    //
                    // Split the value into key and date
                    //
                    char[] delimiters2 = new char[] { ',' };
                    string[] info = storedKey.Split(delimiters2, StringSplitOptions.RemoveEmptyEntries);
                    if (info.Length > 0)
                    {
                        string strKey = info[0];
                        // Keys are compared case-insensitively. When a key appears more than once,
                        // the last matching entry's date is the one returned.
                        if (string.Compare(strKey, licenseKey, true) == 0)
                        {
                            if (info.Length > 1)
                            {
                                strInstalledDate = info[1];
								WriteLog(String.Format("FindRegisteredKey:78 - Found date: {0}", strInstalledDate));
                                ret = true;
                            }

                        }
						else
						{
							WriteLog(String.Format("FindRegisteredKey:79 - Keys do not match: {0} <> {1}", strKey, licenseKey));
						}
                    }
                }
            }
            else
            {
                WriteLog("FindRegisteredKey:80 - No installed date found.");
            }
            return ret;
        }


		/// <summary>
		/// Read installed date in this machine for this key file...
		/// </summary>
		[SupportedOSPlatform("windows")]
		private bool FindRegisteredKeyEx(string licenseKey, RegistryKey reg, RegistryKey regUser, string magicKey, string licenseKey1, out string installedDate, out string keyDates, out string errorMessage)
		{
            bool ret = false;
            installedDate = string.Empty;
            keyDates = string.Empty;

            // The search order is the per-key list in the chosen hive, then that hive's default
            // install value, then, for per-machine evaluation, the same two lookups in HKCU. A
            // date found through a default value still returns false.
            if (!FindRegisteredKey(reg, magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
            {
                string regKey = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);

                installedDate = QlmLicenseLib.IsRegistryKey.GetStringValue(reg, regKey, string.Empty);
                if (!string.IsNullOrEmpty(installedDate))
                {
                    installedDate = Decode(installedDate);
					WriteLog(String.Format("FindRegisteredKeyEx:85 - Found default key and installed date: {0}.", installedDate));
                    return ret;
                }

				// Per-machine evaluation also writes to HKCU, so HKCU is searched when the machine
				// hive has nothing.
				if (!evaluationPerUser)
				{
                    if (!FindRegisteredKey(regUser, magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
                    {
                        installedDate = QlmLicenseLib.IsRegistryKey.GetStringValue(regUser, regKey, string.Empty);
                        if (!string.IsNullOrEmpty(installedDate))
                        {
                            installedDate = Decode(installedDate);
                        }
						WriteLog(String.Format("FindRegisteredKeyEx:86 - Found default key and installed date: {0}.", installedDate));
                    }
                }
            }
            return ret;
        }


        /// <summary>
        /// In DEMO mode, store the last date the program was run.
        /// </summary>
        /// <remarks>This is only called if the license is DEMO and not PERMANENT. This
        /// is used to determine outsider date tampering.</remarks>
		[SupportedOSPlatform("windows")]
		private void StoreLastRanDate(string magicKey, string strDateNow, bool persistData, RegistryKey topKey)
        {
			string regKey = Path.Combine(magicKey, REG_KEY_LAST_DATE_RAN);
            string strDateNowEnc = Encode(strDateNow);

            if (persistData)
            {
                // Per-machine evaluation writes the same last-ran value to HKCU as well, so either
                // hive can supply it later.
                QlmLicenseLib.IsRegistryKey.SetValue(topKey, regKey, string.Empty, strDateNowEnc);
                if (!evaluationPerUser)
                    QlmLicenseLib.IsRegistryKey.SetValue(Registry.CurrentUser, regKey, string.Empty, strDateNowEnc);
            }

            string s = string.Format("ProcessDemoLicense (Windows) - Set Last Ran Date to: {0}.", strDateNow);
            WriteLog(s);
        }


        /// <summary>
        /// Process demo license - this uses the registry to store info about the license.
        /// </summary>
        /// <param name="licEngine">The license engine that decoded the key.</param>
        /// <param name="licenseKey">License key.</param>
        /// <param name="skipWrites">Determines whether to skip checks to create files or write to registry (<c>true</c> to skip checks to write to registry (not recommended)).</param>   
        /// <param name="errMsg">This will be set to an error message retured from license validation.</param>   
        /// <returns><c>true</c> if successful</returns>
		[SupportedOSPlatform("windows")]
		private bool ProcessDemoLicenseNW(LicenseEngineBase licEngine, string licenseKey, bool skipWrites, out string errMsg)
        {
            string strMsg = string.Empty;
			string errMessage = string.Empty;

            WriteLog("ProcessDemoLicenseNW - STARTED.");
            // A static lock, so concurrent validations from any instance serialize the
            // read-check-write of stored dates.
            lock (lockProcessDemo)
            {
                bool firstInstall = false;
                int exeDays = 0;
                DateTime dateNow = DateTimeNow;
                string magicKey = persistenceKey;
				bool persistData = true;

				// Without a persistence key, or with skipWrites set, nothing is read or written.
				// Every run is then a first install, so a duration trial always shows the full
				// duration.
				if (string.IsNullOrEmpty(persistenceKey) || skipWrites)
				{
					// No registry permissions - just display the expiry date (at least this is something)...
                    strMsg = string.Format("ProcessDemoLicenseNW - The product GUID/persistence key is not set, or the product's executable is not authorized to read/write to the registry using the current user's account privilege... ProcessDemoLicenseNW - Assuming date of evaluation start is now: {2}.",
                        (persistenceKey == null) ? 0 : persistenceKey.Length, skipWrites, SimulatedDateTime.ToShortDateString());

                    WriteLog(strMsg);
					
					persistData = false; // writing to the registry/storage is not allowed
				}
                else
                {
                    WriteLog(String.Format("ProcessDemoLicenseNW - STARTED."));
                }

                // magicKey already holds persistenceKey, so the registry path uses the key written
                // twice in a row. Stored Windows data is found only under that doubled path, so
                // changing it orphans existing trials.
                magicKey += persistenceKey;

				//
				// per-user evaluations are stored in HKCU, otherwise in HKLM.
				//
				RegistryKey regMachine = Registry.LocalMachine;

				// Per-user evaluations are kept in HKCU, otherwise in HKLM. Writing HKLM needs
				// sufficient rights.
				if (evaluationPerUser)
				{
					regMachine = Registry.CurrentUser;
				}

				string detectedDate = string.Empty;
				string keyDates2 = string.Empty;
				if (persistData)
				{
					FindRegisteredKeyEx(licenseKey, regMachine, Registry.CurrentUser, magicKey, licenseKey, out detectedDate, out keyDates2, out errMsg);
				}

				DateTime installDate = DateTime.MinValue;
				DateTime lastDateUsed = DateTime.MinValue;
				string strDateNow = FormatDate(dateNow);

                string regKey = Path.Combine(magicKey, REG_KEY_LAST_DATE_RAN);
				string lastRanDate = QlmLicenseLib.IsRegistryKey.GetStringValue(regMachine, regKey, string.Empty);
				if (string.IsNullOrEmpty(lastRanDate))
				{
					if (!evaluationPerUser)
					{
						lastRanDate = QlmLicenseLib.IsRegistryKey.GetStringValue(Registry.CurrentUser, regKey, string.Empty);
					}
				}

				//
				// Store InProcServer32 for easier detection
				//
				if (persistData)
				{
					string filePath = Path.Combine(Environment.SystemDirectory, "IsDemo.dll");
					string regKey1 = Path.Combine(magicKey, REG_KEY_INPROC_SERVER32);

					// Written only when data may be persisted, and mirrored to HKCU for
					// per-machine evaluation like the other values.
					QlmLicenseLib.IsRegistryKey.SetValue(regMachine, regKey1, string.Empty, filePath);
                    if (!evaluationPerUser)
                    {
                        QlmLicenseLib.IsRegistryKey.SetValue(Registry.CurrentUser, regKey1, string.Empty, filePath);
                    }
                }


                // No install date found means this key is starting its trial on this machine. The
                // trial clock starts now and daysLeft equals the full duration.
                if (string.IsNullOrEmpty(detectedDate))
                {
                    firstInstall = true; // the installation date was not found - first install of the evaluation...

                    detectedDate = FormatDate(dateNow);

                    string strInstalledDate;
                    string keyDates1 = REG_KEY_INSTALLED_DATE1;
                    if (string.IsNullOrEmpty(keyDates2))
                    {
                        strInstalledDate = String.Format("{0},{1}", licenseKey, detectedDate);
                    }
                    else
                    {
						// some applications are writing multiple trial keys in the registry.
						if (keyDates2.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
						{
							// the string is very large - overwrite it...
							keyDates1 = string.Empty;

							strInstalledDate = detectedDate;
						}
						else
						{
                            strInstalledDate = String.Format("{0};{1},{2}", keyDates2, licenseKey, detectedDate);
						}
                    }
                    string strInstalledDateEnc = Encode(strInstalledDate);

					WriteLog(String.Format("ProcessDemoLicenseNW - Encoded {0} ({1}/{2}).", licenseKey, strInstalledDate, strInstalledDateEnc));

					string regKey3 = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);
					if (persistData)
					{
						QlmLicenseLib.IsRegistryKey.SetValue(regMachine, regKey3, keyDates1, strInstalledDateEnc);
                        if (!evaluationPerUser)
                        {
                            QlmLicenseLib.IsRegistryKey.SetValue(Registry.CurrentUser, regKey3, keyDates1, strInstalledDateEnc);
                        }
                    }

					strMsg = string.Format("ProcessDemoLicenseNW - Key '{0}' first time used to generate evaluation on this computer: {1}", licenseKey, detectedDate);
					WriteLog(strMsg);
                            
					daysLeft = duration;
					
					lastRanDate = detectedDate;					
				}
				else
				{	
					// In this Windows path an empty last-ran value stays empty.
					// ConvertStringToDate accepts that as DateTime.MinValue, which never counts as
					// in the future.
					lastRanDate = Decode(lastRanDate);

					strMsg = string.Format("ProcessDemoLicenseNW - key already exists in the registry, previously installed on: {0}", detectedDate);
					WriteLog(strMsg);

					strMsg = string.Format("ProcessDemoLicenseNW - Found installation date(for in-process component loading support): {0}", lastRanDate);
					WriteLog(strMsg);
				}

				WriteLog(string.Format("ProcessDemoLicenseNW - ConvertStringToDate(detectedDate='{0}')...", detectedDate));

				// An install date that cannot be parsed is treated as tampering, not as a missing
				// date.
				if (!ConvertStringToDate(detectedDate, out installDate))
                {
                    errMessage = string.Format(MelleVioRes.Res_EvalInvalidDate, detectedDate);
                    WriteLog(errMessage);

                    errMsg = errMessage;
                    SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
				}

                installationDate = installDate;

                WriteLog(string.Format("ProcessDemoLicense - ConvertStringToDate(lastRanDate='{0}')...", lastRanDate));
			
				if (!ConvertStringToDate(lastRanDate, out lastDateUsed))
				{
					errMessage = string.Format(MelleVioRes.Res_EvalInvalidDate, lastRanDate);
					WriteLog(errMessage);

					errMsg = errMessage;
                    SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
                }
				
				// check for date tampering - only if the evaluation was already installed (the last date used must not be in the future)
				if (!firstInstall && (lastDateUsed > dateNow))
				{
					TimeSpan span = lastDateUsed - dateNow;
					if (span.TotalDays > DateTamperingGracePeriod)
					{
						errMessage = string.Format(MelleVioRes.Res_DateTampered, productName, productName);
						WriteLog(errMessage);

						errMsg = errMessage;
                        SetStatus((int)ELicenseStatus.EKeyTampered);
						return false;
                    }
				}
				else
				{
					StoreLastRanDate(magicKey, strDateNow, persistData, regMachine);
				}

				if (installDate != DateTime.MinValue)
				{
					TimeSpan spDaysFromInstall = dateNow - installDate;

					// Truncates toward zero, so 2.9 days since install counts as 2.
					exeDays = (int) spDaysFromInstall.TotalDays; // whole number of days that have passed since installation
                }
                else
                {
					// no installation date...
					exeDays = 0;
                }

				bool bEvalYesNo = false;

                //
				// License evaluation duration checking
                //
                if (duration > 0)
                {
                    bEvalYesNo = true;

					// the number of days left (duration of the license)...
					daysLeft = duration - exeDays;

					// check to see if times up...
                    if (exeDays >= duration)
                    {
						errMessage = string.Format(MelleVioRes.Res_LicenseDurationExpired, duration, productName, exeDays);
						
						strMsg = "ProcessDemoLicenseNW - " + errMessage;
						WriteLog(strMsg);
						errMsg = errMessage;

						SetStatus((int) ELicenseStatus.EKeyExpired);
						return false;
					}
				}
                
                //
                // License expiration date checking
                //
                if (licEngine != null)
                {
					if (expiryDate != DateTime.MinValue)
                    {
						int days = GetNumberOfSecondsOrDays(dateNow);

						if (duration > 0)
						{
							// When both an expiry date and a duration exist, the earlier limit
							// wins. For example, duration 30 with 10 days run leaves 20 by
							// duration; an expiry date 5 days away makes daysLeft 5.
							if (days < daysLeft)
							{
								daysLeft = days;
								bEvalYesNo = false; // the expiry date is reached before the end of the duration
							}
						}
						else
						{
							daysLeft = days;
						}
                    }
				}

				// finally display the evaluation warning
				if (bEvalYesNo)
				{
					WriteLog("ProcessDemoLicenseNW - "+ errMessage);
					errMsg = errMessage;
				}
                else
                {
                    if (licEngine != null)
                    {
                        DateTime expirationDate = licEngine.ExpirationDate;
                        if (expirationDate != DateTime.MinValue)
                        {
                            if (daysLeft <= 0)
                            {
                                errMessage = string.Format(MelleVioRes.Res_LicenseDateExpired, expiryDate.ToShortDateString());
                                SetStatus((int)ELicenseStatus.EKeyExpired);
                            }
                            else
                            {
                                errMessage = string.Format(MelleVioRes.Res_EvalExpiryDateWarning, productName, FormatDate(expirationDate));
                            }
                            WriteLog(errMessage);
                        }
                    }
                    else
                    {
                        errMessage = string.Format(MelleVioRes.Res_DemoVersion, productName);
                        WriteLog(errMessage);
                    }

                    errMsg = errMessage;
                }
            }
			
			WriteLog("ProcessDemoLicenseNW - Success!");
			return true;
        }


        /// <summary>
        /// Calculates number of days from the specified date/time until the expiry date
        /// </summary>
        /// <param name="dateNow">The current date.</param>
        /// <returns>Number of days from dateNow until the expiry date, or the duration if there is no expiry date.</returns>
        private int GetNumberOfSecondsOrDays(System.DateTime dateNow)
		{
            if (expiryDate != DateTime.MinValue)
			{
				// For a negative span, Hours and Minutes are negative or zero, so no rounding
				// happens. For example, -0.5 days gives days 0 and counts as expired.
				TimeSpan span = expiryDate - dateNow;
                int days = (int)span.TotalDays;
                int hours = span.Hours;
                int mins = span.Minutes;

                // round the remaining hours/minutes up to a whole day
				if (hours > 0)
				{
					if (expiryDateRoundHoursUp)
					{
						days++;
					}
				}
				else if (hours == 0 && mins > 0)
				{
					if (expiryDateRoundHoursUp)
					{
						days++;
					}
				}

				return days;
			}
			else
			{
                // return duration of evaluation...
				return duration;
			}
		}


        /// <summary>
        /// Searches for a key in the hash stored in the common storage.
        /// </summary>
        /// <param name="magicKey">Product GUID.</param>
        /// <param name="licenseKey">License key.</param>
        /// <param name="strInstalledDate">[out] installation date of product.</param>
        /// <param name="keyDates">[out] hash of keys and dates.</param>
        /// <param name="errorMessage">[out] error message.</param>
        /// <returns><c>true</c> if successful.</returns>
        private bool FindRegisteredKeyNet(string magicKey, string licenseKey, out string strInstalledDate, out string keyDates, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            strInstalledDate = string.Empty;
            keyDates = string.Empty;

            //
            // Check whether the key is found for this license key.
            //
            keyDates = QlmLicenseLib.IsCommonStore.ReadData(magicKey, REG_KEY_INSTALLED_DATE1);
            if (!string.IsNullOrEmpty(keyDates) && keyDates.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
            {
                LogDebugI(String.Format("FindRegisteredKeyNet:74 - Looking for key: {0}", licenseKey));
                LogDebugI(String.Format("FindRegisteredKeyNet:74 - In hash: {0}", keyDates));
                keyDates = Decode(keyDates);
                LogDebugI(String.Format("FindRegisteredKeyNet:75 - Found in hash: {0}", keyDates));

                char[] delimiters = new char[] { ';' };
                string[] keys = keyDates.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                //
                // Found the value, find the date for the license key.
                //
                foreach (string storedKey in keys)
                {
                    //
                    // Split the value into key and date
                    //
                    char[] delimiters2 = new char[] { ',' };
                    string[] info = storedKey.Split(delimiters2, StringSplitOptions.RemoveEmptyEntries);
                    if (info.Length > 0)
                    {
                        string strKey = info[0];
                        if (string.Compare(strKey, licenseKey, true) == 0)
                        {
                            if (info.Length > 1)
                            {
                                strInstalledDate = info[1];
                                LogDebugI(String.Format("FindRegisteredKeyNet:78 - Found date: {0}", strInstalledDate));
                                ret = true;
                            }

                        }
						else
						{
							LogDebugI(String.Format("FindRegisteredKeyNet:79 - Keys do not match: {0} <> {1}", strKey, licenseKey));
						}
                    }
                }
            }
            else
            {
                LogDebugI("FindRegisteredKeyNet:80 - No installed date found.");
            }
            return ret;
        }


		/// <summary>
		/// Read installed date in this machine for this key file...
		/// </summary>
		private bool FindRegisteredKeyNetEx(string licenseKey, string magicKey, string licenseKey1, out string installedDate, out string keyDates, out string errorMessage)
		{
            bool ret = false;
            installedDate = string.Empty;
            keyDates = string.Empty;

            if (!FindRegisteredKeyNet(magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
            {
                installedDate = QlmLicenseLib.IsCommonStore.ReadData(magicKey, REG_KEY_INSTALLED_DATE);
                if (!string.IsNullOrEmpty(installedDate))
                {
                    installedDate = Decode(installedDate);
                    LogDebugI(String.Format("FindRegisteredKeyNetEx:85 - Found default key and installed date: {0}.", installedDate));
                    return ret;
                }
            }
            return ret;
        }


        /// <summary>
        /// In DEMO mode, store the last date the program was run.
        /// </summary>
        /// <remarks>This is only called if the license is DEMO and not PERMANENT. This
        /// is used to determine outsider date tampering.</remarks>
		private void StoreLastRanDateNet(string magicKey, string strDateNow, bool persistData)
        {
            string strKeyValue = string.Empty;
            string strDateNowEnc = Encode(strDateNow);

            if (persistData)
            {
                QlmLicenseLib.IsCommonStore.WriteData(magicKey, REG_KEY_LAST_DATE_RAN, strDateNowEnc, out strKeyValue);
            }
            else
            {
                LogDebugI("ProcessDemoLicense:StoreLastRanDate - Last Ran Date not stored.");
            }

            string s = string.Format("ProcessDemoLicense:StoreLastRanDate - Set Last Ran Date to: {0}.", strDateNow, strKeyValue);
            LogDebugI(s);
        }


        /// <summary>
        /// Process demo license - this uses the common storage to store info about the license.
        /// </summary>
        /// <param name="licEngine">The license engine that decoded the key.</param>
        /// <param name="licenseKey">License key.</param>
        /// <param name="skipWrites">Determines whether to skip checks to create files or write to registry (<c>true</c> to skip checks to write to registry (not recommended)).</param>   
        /// <param name="errMsg">This will be set to an error message retured from license validation.</param>   
        /// <returns><c>true</c> if successful</returns>
		private bool ProcessDemoLicense(LicenseEngineBase licEngine, string licenseKey, bool skipWrites, out string errMsg)
        {
            string strMsg = string.Empty;
			string errMessage = string.Empty;

            // Same static lock as the registry path, so both storage paths cannot interleave their
            // writes.
            lock (lockProcessDemo)
            {
                LogDebugI("ProcessDemoLicense - STARTED.");

                bool firstInstall = false;
                int exeDays = 0;
                DateTime dateNow = DateTimeNow;
                string magicKey = string.Empty;
				bool persistData = true;

				if (string.IsNullOrEmpty(persistenceKey) || skipWrites)
				{
					// No storage permissions - just display the expiry date (at least this is something)...
                    strMsg = string.Format("ProcessDemoLicense - The product GUID/persistence key is not set, or the product's executable is not authorized to read/write to the storage using the current user's account privilege... ProcessDemoLicense - Assuming date of evaluation start is now: {2}.",
                        (persistenceKey == null) ? 0 : persistenceKey.Length, skipWrites, SimulatedDateTime.ToShortDateString());

                    LogDebugI(strMsg);
					
					persistData = false; // writing to the registry/storage is not allowed
				}
                else
                {
                    LogDebugI(String.Format("ProcessDemoLicense - STARTED."));
                }

                // Here magicKey starts empty, so the common store is keyed by persistenceKey once,
                // unlike the registry path.
                magicKey += persistenceKey;

				string detectedDate = string.Empty;
				string keyDates2 = string.Empty;
				if (persistData)
				{
					FindRegisteredKeyNetEx(licenseKey, magicKey, licenseKey, out detectedDate, out keyDates2, out errMsg);
				}

				DateTime installDate = DateTime.MinValue;
				DateTime lastDateUsed = DateTime.MinValue;
				string strDateNow = FormatDate(dateNow);

                string lastRanDate = QlmLicenseLib.IsCommonStore.ReadData(magicKey, REG_KEY_LAST_DATE_RAN);

                if (string.IsNullOrEmpty(detectedDate))
                {
                    firstInstall = true; // the installation date was not found - first install of the evaluation...

                    detectedDate = FormatDate(dateNow);

                    string strInstalledDate;
                    if (string.IsNullOrEmpty(keyDates2))
                    {
                        strInstalledDate = String.Format("{0},{1}", licenseKey, detectedDate);
                    }
                    else
                    {
						// some applications are writing multiple trial keys in the storage.
						if (keyDates2.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
						{
							// the string is very large - overwrite it...
							strInstalledDate = detectedDate;
						}
						else
						{
                            strInstalledDate = String.Format("{0};{1},{2}", keyDates2, licenseKey, detectedDate);
						}
                    }
                    string strInstalledDateEnc = Encode(strInstalledDate);

					LogDebugI(String.Format("ProcessDemoLicense - Encoded {0} ({1}/{2}).", licenseKey, strInstalledDate, strInstalledDateEnc));

					if (persistData)
					{
						string strKeyValue;
						QlmLicenseLib.IsCommonStore.WriteData(magicKey, REG_KEY_INSTALLED_DATE1, strInstalledDateEnc, out strKeyValue);
					}

					strMsg = string.Format("ProcessDemoLicense - Key '{0}' first time used to generate evaluation on this computer: {1}", licenseKey, detectedDate);
					LogDebugI(strMsg);
                            
					daysLeft = duration;
					
					lastRanDate = detectedDate;					
				}
				else
				{	
					lastRanDate = Decode(lastRanDate);

					strMsg = string.Format("ProcessDemoLicense - key already exists in the registry, previously installed on: {0}", detectedDate);
					LogDebugI(strMsg);

					// A store with an install date but no last-ran value falls back to the install
					// date, so the first comparison cannot fail on an empty value.
					if (string.IsNullOrEmpty(lastRanDate))
					{
						lastRanDate = detectedDate;
					}

					strMsg = string.Format("ProcessDemoLicense - Found installation date(for in-process component loading support): {0}", lastRanDate);
					LogDebugI(strMsg);
				}

				LogDebugI(string.Format("ProcessDemoLicense - ConvertStringToDate(detectedDate='{0}')...", detectedDate));

				if (!ConvertStringToDate(detectedDate, out installDate))
                {
                    errMessage = string.Format(MelleVioRes.Res_EvalInvalidDate, detectedDate);
                    ProcessDemoLicenseWriteLogFile(errMessage);

                    errMsg = errMessage;
                    SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
                }

                installationDate = installDate;

                LogDebugI(string.Format("ProcessDemoLicense - ConvertStringToDate(lastRanDate='{0}')...", lastRanDate));
			
				if (!ConvertStringToDate(lastRanDate, out lastDateUsed))
				{
					errMessage = string.Format(MelleVioRes.Res_EvalInvalidDate, lastRanDate);
					ProcessDemoLicenseWriteLogFile(errMessage);

					errMsg = errMessage;
                    SetStatus((int)ELicenseStatus.EKeyTampered);
					return false;
                }
				
				// check for date tampering - only if the evaluation was already installed (the last date used must not be in the future)
				if (!firstInstall && (lastDateUsed > dateNow))
				{
                    LogDebugI(string.Format("ProcessDemoLicense - last date used (invalid): {0}/we are here (valid): {1}).", lastDateUsed.ToShortDateString(), dateNow.ToShortDateString()));
					
					TimeSpan span = lastDateUsed - dateNow;
					if (span.TotalDays > DateTamperingGracePeriod)
					{
						errMessage = string.Format(MelleVioRes.Res_DateTampered, productName, productName);
						ProcessDemoLicenseWriteLogFile(errMessage);

						errMsg = errMessage;
                        SetStatus((int)ELicenseStatus.EKeyTampered);
						return false;
                    }
				}
				else
				{
					StoreLastRanDateNet(magicKey, strDateNow, persistData);
				}

                if (installDate != DateTime.MinValue)
				{
					TimeSpan spDaysFromInstall = dateNow - installDate;

					exeDays = (int) spDaysFromInstall.TotalDays; // whole number of days that have passed since installation
                }
                else
                {
					// no installation date...
					exeDays = 0;
                }

				bool bEvalYesNo = false;

                //
				// License evaluation duration checking
                //
                if (duration > 0)
                {
                    bEvalYesNo = true;

					// the number of days left (duration of the license)...
					daysLeft = duration - exeDays;

					// check to see if times up...
                    if (exeDays >= duration)
                    {
						errMessage = string.Format(MelleVioRes.Res_LicenseDurationExpired, duration, productName, exeDays);
						
						strMsg = "ProcessDemoLicense - " + errMessage;
						LogDebugI(strMsg);
						errMsg = errMessage;

						SetStatus((int)ELicenseStatus.EKeyExpired);
						return false;
					}
				}
                
                //
                // License expiration date checking
                //
                if (licEngine != null)
                {
					if (expiryDate != DateTime.MinValue)
                    {
						int days = GetNumberOfSecondsOrDays(dateNow);

						if (duration > 0)
						{
							if (days < daysLeft)
							{
								daysLeft = days;
								bEvalYesNo = false; // the expiry date is reached before the end of the duration
							}
						}
						else
						{
							daysLeft = days;
						}
                    }
				}

				// finally display the evaluation warning
				if (bEvalYesNo)
				{
					LogDebugI("ProcessDemoLicense - "+ errMessage);
					errMsg = errMessage;
				}
                else
                {
                    if (licEngine != null)
                    {
                        DateTime expirationDate = licEngine.ExpirationDate;
                        if (expirationDate != DateTime.MinValue)
                        {
                            if (daysLeft <= 0)
                            {
                                errMessage = string.Format(MelleVioRes.Res_LicenseDateExpired, expiryDate.ToShortDateString());
                                SetStatus((int)ELicenseStatus.EKeyExpired);
                            }
                            else
                            {
                                errMessage = string.Format(MelleVioRes.Res_EvalExpiryDateWarning, productName, FormatDate(expirationDate));
                            }
                            ProcessDemoLicenseWriteLogFile(errMessage);
                        }
                    }
                    else
                    {
                        errMessage = string.Format(MelleVioRes.Res_DemoVersion, productName);
                        LogDebugI(errMessage);
                    }

                    errMsg = errMessage;
                }
            }
			
			ProcessDemoLicenseWriteLogFile("ProcessDemoLicense - Success!");
			return true;
        }


        /// <summary>
        /// Formats a date to a string using the specified format.
        /// </summary>
        /// <param name="dt">A date.</param>
        /// <returns>Format date/time.</returns>
        /// <remarks>Formats a date/time value to a string using the format for date/times specified in this API.</remarks>
		private string FormatDate(DateTime dt)
		{
			// Must stay the same format ConvertStringToDate parses first, or every stored date
			// goes through the fallback parser.
			return dt.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
		}


		/// <summary>
		/// Check argument list for date tampering prevention option ('-lic:skipwritecheck').
		/// </summary>
		private bool CheckArgListDateTamperingPrevention()
		{
			return CheckArgList();
		}


		/// <summary>
		/// Check argument list for date tampering prevention option ('-lic:skipwritecheck').
		/// </summary>
		private bool CheckArgList()
        {
            string commandLine = Environment.CommandLine;
            commandLine = commandLine.ToLower();

            // check for many variations just in case
            if ((commandLine.IndexOf("-lic:skipchecks") != -1) || (commandLine.IndexOf("-lic:skipgrace") != -1) ||
                (commandLine.IndexOf("-lic:skipwritecheck") != -1) || (commandLine.IndexOf("-lic:skipdatecheck") != -1) ||
                (commandLine.IndexOf("-lic:skipwritechecks") != -1) || (commandLine.IndexOf("-lic:skipdatechecks") != -1) ||
                (commandLine.IndexOf("-lic:skipwritevalidation") != -1) || (commandLine.IndexOf("-lic:skipdatevalidation") != -1))
                return true;

			return false;
        }


		/// <summary>
		/// Opens the log file for appending.
		/// </summary>
		internal bool ProcessDemoLicenseOpenLogFile(string filename)
		{
			bool bret = false;

			try
			{
				// The stream is static, so all instances share the first log file opened, whatever
				// LogFile each one sets.
				fsLogFile = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);

                if (fsLogFile != null)
				{
					bret = true;

					// ok, start from the end...
					fsLogFile.Seek(0, SeekOrigin.End);

					LogDebugI("ProcessDemoLicense - Log file opened...");
				}
			}
			catch(Exception e)
			{
				Marshal.GetHRForException(e);
				Console.WriteLine(e.Message);
			}
			return bret;
		}

		
		/// <summary>
		/// Writes an error message to the log if errors are logged.
		/// </summary>
		internal void ProcessDemoLicenseWriteLogFile(string strMsg)
		{
			// Logged only when the error level is on; all three levels are on by default.
			if (BitMatch(logLevel, (int) ELogLevel.ShowError))
            {
                WriteLog(strMsg);
            }
        }


		/// <summary>
		/// Writes a warning message to the log if warnings are logged.
		/// </summary>
		internal void LogDebugE(string strMsg)
		{
			if (BitMatch(logLevel, (int) ELogLevel.ShowWarning))
			{
				WriteLog(strMsg);
			}
		}


        /// <summary>
		/// Writes an information message to the log if information is logged.
		/// </summary>
		internal void LogDebugI(string strMsg)
		{
			if (BitMatch(logLevel, (int) ELogLevel.ShowInfo))
			{
				WriteLog(strMsg);
			}
		}

        /// <summary>
		/// Write to log file...
		/// </summary>
		internal void WriteLog(string strMsg)
		{
            if (string.IsNullOrEmpty(logFile))
                return;

			// If the named file cannot be opened, a sibling named name_yyyyMMdd_HHmmssfff.ext is
			// tried, and LogFile is updated to that name.
			if (fsLogFile == null)
			{
				//
				// The log file could not be opened - try a new file name with a time stamp.
				//
				string orgLogFile = logFile;
				if (!ProcessDemoLicenseOpenLogFile(orgLogFile))
				{
					string dir = Path.GetDirectoryName(orgLogFile);
					string ext = Path.GetExtension(orgLogFile);
					string pureName = Path.GetFileNameWithoutExtension(orgLogFile);

					string newLogFile = String.Format("{0}_{1}{2}", pureName, DateTime.Now.ToString(FILENAME_DATE_FMT, DateTimeFormatInfo.InvariantInfo), ext);

					newLogFile = Path.Combine(dir, newLogFile);

					if (ProcessDemoLicenseOpenLogFile(newLogFile))
					{
						logFile = newLogFile;
					}
				}
			}

			if (fsLogFile != null)
			{
				DateTime dNow = DateTime.Now;

                string strLogMsg = dNow.ToString();
				strLogMsg += " ";
				strLogMsg += strMsg;
				strLogMsg += "\r\n";
				
				// ASCII maps each character to one byte, so the string length equals the byte
				// count. Non-ASCII characters are written as '?'.
				byte[] log = System.Text.Encoding.ASCII.GetBytes(strLogMsg);
				
				fsLogFile.Write(log,0,strLogMsg.Length);

				// Flushed after each line so the log survives an abrupt exit.
				fsLogFile.Flush();
			}
		}


		static LicenceManager()
		{
			REG_KEY_INSTALLED_DATE = "YzqIJ1YGcfsMIkWRN8zITIBFcQSMqtIUQ/hzObMCxyM=";

			REG_KEY_INSTALLED_DATE1 = "dlLoPvGrAzm20YJ+iN/V8w==";

			REG_KEY_LAST_DATE_RAN = "NBObt7L/9KuwnHZ2fW1yEYBFcQSMqtIUQ/hzObMCxyM=";
			REG_KEY_INPROC_SERVER32 = "NBObt7L/9KuwnHZ2fW1yEcWvLC1/gsIoyZT+SiAkIrn5LTTHi6YCzA==";

			// New LicenceManager instances start on this engine version; ValidateLicenseEx returns
			// to it after each success with the current engine.
			LATEST_ENGINE_VERSION = "v5.2";

			DATE_FMT = "dd MM yy";
			DATE_TIME_FMT = "dd MM yy HH:mm:ss";
			FILENAME_DATE_FMT = "yyyyMMdd_HHmmssfff";

			fsLogFile = null;
		}


        /// <summary>
        /// Returns the date text unchanged.
        /// </summary>
        private string GetDateText(string date)
        {
            return date;
        }


        private int[] DecodeFeatures(string featureList)
        {
            int[] featuresArray = new int[MAX_FEATURE_SETS];

			char[] delimiters1 = new char[] {',',';'};
			// Sets are separated by ',' or ';' and each entry has the form "set:flags". For
			// example, "0:2,1:4;0:8" gives [10, 4, 0, 0].
			string[] featureSets = featureList.Split(delimiters1, StringSplitOptions.RemoveEmptyEntries);
			char[] delimiters2 = new char[] {':'};
            for (int i = 0; i < featureSets.Length; i++)
            {
			    string featureList1 = (string) featureSets[i];
				try
				{
					string[] features = featureList1.Split(delimiters2, StringSplitOptions.RemoveEmptyEntries);

					int set = Convert.ToInt32(features[0]);
					int feature = Convert.ToInt32(features[1]);
					featuresArray[set] |= feature;
				}
				catch
				{
				}
            }

            return featuresArray;
        }


        /// <summary>
        /// Encodes a string for storage.
        /// </summary>
        /// <param name="str">An ASCII string.</param>
        /// <returns>Encoded string.</returns>
        /// <remarks>The first character is kept, each following character is shifted by a value computed from the preceding characters.</remarks>
        private string Encode(String str)
        {
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}

            int len = str.Length;
            string strEnc = string.Empty;

			StringBuilder sb = new StringBuilder(len * 2 + 1);

			int pos = 0;
			// The first character is copied as is, because it is the seed for every later shift.
			sb.Insert(pos, str[pos]);
			pos++;

			for (int i = 1; i < len; i++)
			{
				int k = GetKeyValue(str.Substring(0, i)) + str[i];
				sb.Insert(pos, (char) k);
				pos++;
			}
			strEnc = sb.ToString();

			// The result is round-tripped through Decode, and encoding throws if that does not
			// reproduce the input, so nothing unreadable is ever persisted.
			String dec = this.Decode(strEnc);
            if (string.Compare(dec, str, false) != 0)
                throw new Exception("Failed to encrypt data!");

            return strEnc;
        }


        /// <summary>
        /// Decode a string that was encoded using 'Encode' method.
        /// </summary>
        /// <param name="str">An encoded string.</param>
        /// <returns>ASCII string.</returns>
        private string Decode(String str)
        {
			if (string.IsNullOrEmpty(str))
			{
				return string.Empty;
			}

            int len = str.Length;

			StringBuilder sb = new StringBuilder(len + 1);

			int pos = 0;
			sb.Insert(pos, str[pos]);
			pos++;

			for (int i = 1; i < len; i++)
			{
				// Decoding relies on the first character being stored unshifted. Each later shift
				// is recomputed from characters already decoded, the same prefix Encode used.
				int c = str[i];
				string decoded = sb.ToString();
				int val = GetKeyValue(decoded.Substring(0, i));

				sb.Insert(pos, (char) (c - val));
				pos++;
			}

            return sb.ToString();
        }


        /// <summary>
        /// Computes the shift value from the first two characters of a string (digits count by their value).
        /// </summary>
        private int GetKeyValue(string key)
        {
            int val = 0;
            int len = key.Length;
            // Only the first two characters of the prefix count, so from the third character on,
            // every character is shifted by the same amount.
            if (len > 2)
                len = 2;

            for (int i = 0; i < len; i++)
            {
                char c = key[i];
                if (char.IsDigit(c))
                    val += Convert.ToInt32(c.ToString());
                else
                    val += c;
            }

            return val;
        }


		// Tests a status against a status flag
		private bool BitMatch(int nVal1, ELicenseStatus a)
		{
			int nVal2 = (int) a;
			return BitMatch(nVal1, nVal2);
		}


		// Tests a val against 2 values (one could be a multiple combination of flags)
		private bool BitMatch(int nVal1, int nVal2)
		{
			// Matches when either value's bits are all contained in the other's. A zero status
			// therefore matches every flag: BitMatch(0, x) is true for any x. A combined mask also
			// matches a single flag it contains, e.g. 0b0110 against 0b0010.
			return ( ((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2) );
		}
    }
}
