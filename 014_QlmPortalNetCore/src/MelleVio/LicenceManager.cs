/*
 * Manages product license keys: it keeps a product definition, creates keys through one of two
 * license engines, and validates keys by decoding them and checking product, version, machine and
 * type. The results are folded into a bit-flag status word. ValidateLicense and ValidateLicenseEx
 * lead into the private ValidateLicense, which calls VerifyLicense. For evaluation keys it then
 * runs a demo processor that records first-use and last-run dates in the Windows registry or,
 * elsewhere, in a common store, and derives days left or expiry from them. Validation compares
 * keys against the values given to DefineProduct, so that call comes first; IsValid, DaysLeft,
 * ExpiryDate and the feature methods reflect the last validation.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MelleVio
{
  [Serializable]
  public partial class LicenceManager
  {
    #region Enumerations
    /// <summary>
    /// Power-of-two members so they can be combined as flags; the value of Tertiary feeds the
    /// checksum length constant below.
    /// </summary>
    enum StatusFlags
    {
      None = 0,
      Primary = 1,
      Secondary = 2,
      Tertiary = 4,
    }
    #endregion

    #region Constants
    /// <summary>
    /// Evaluates to 4 + 4 = 8, taken from the Tertiary member.
    /// </summary>
    private const int MACHINE_CHECKSUM_LENGTH = (int)StatusFlags.Tertiary + (int)StatusFlags.Tertiary;
    /// <summary>
    /// Length of every features array created here; set indexes 0 to 3 are valid, and
    /// IsFeatureEnabled, SetFeature and ProcessFeatures reject or drop anything from 4 up.
    /// </summary>
    private const int MAX_FEATURE_SETS = 4;

    /// <summary>
    /// Name of the subkey (registry) or entry (common store) under the magic key that holds the
    /// default installed date; on Windows the same subkey also holds the per-key list.
    /// </summary>
    private static readonly string REG_KEY_INSTALLED_DATE =
         LicenseDataEx.b("106,122,115,122,111,98,123,109,124,120,95,107,106,101,109,103,104,45") +
         LicenseDataEx.b("116,100,111,97,44");
    /// <summary>
    /// Value name (registry) or entry name (common store) under which the encoded list of
    /// licenseKey,installedDate pairs is kept.
    /// </summary>
    private static readonly string REG_KEY_INSTALLED_DATE1 =
         LicenseDataEx.b("106,122,115,122,111,98,47") +
         LicenseDataEx.b("116,100,111,97,48,44");
    /// <summary>
    /// Where the encoded last-run date lives: a subkey whose default value holds it on Windows, an
    /// entry name in the common store elsewhere.
    /// </summary>
    private static readonly string REG_KEY_LAST_DATE_RAN =
         LicenseDataEx.b("114,106,124,117,124,99,123,109,124,120,95,107,106,101,109,103,104,45,125,111,106,109,48,44");
    /// <summary>
    /// Subkey under the magic key that ProcessDemoLicense_Windows writes a system-directory path
    /// into on every persisted run.
    /// </summary>
    private static readonly string REG_KEY_INPROC_SERVER32 =
         LicenseDataEx.b("114,106,124,117,124,99,123,109,124,120,95,107,106,101,109,103,104,45,121,96,102,102,");
    /// <summary>
    /// The engine version that selects LicenseEngine; any other value in engineVersion makes key
    /// creation, and validation of keys without a V6 prefix, use LicenseEngineV5.
    /// </summary>
    private static readonly string LATEST_ENGINE_VERSION =
         LicenseDataEx.b("111,115,113,122,122");

    /// <summary>
    /// Limit, in characters, on the stored key/date list: lists of this length or more are not
    /// decoded when read, and a list longer than this is replaced by a lone installed date when
    /// writing.
    /// </summary>
    private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;

    // Format strings
    private static readonly string DATE_FMT = LicenseDataEx.b("120,117,125,122,111,98,45,121,121,120,100,120,118,45,121,121,43");
    /// <summary>
    /// Format for every date written to the stores and the first one ParseDate tries when reading,
    /// always with the invariant culture so the text doesn't depend on the user's locale.
    /// </summary>
    private static readonly string DATE_TIME_FMT = LicenseDataEx.b("120,117,125,122,111,98,43,107,43,102,102,136,64,44,64,119,119,111,121,113,64,46,46,64,121,121,120,100,120,118,45,121,121,43,107,43,102,102,");
    /// <summary>
    /// Timestamp format inserted into the fallback log file name when the configured log file can't
    /// be opened.
    /// </summary>
    private static readonly string FILENAME_DATE_FMT = LicenseDataEx.b("120,117,125,122,111,98,45,121,121,120,100,120,118,45,121,121,136,105,136,103,103,136,119,119,111,121,113,136,119,119,111,121,113,");
    #endregion

    #region Fields
    /// <summary>
    /// Static, so one lock is shared by every LicenseManager in the process and the two demo
    /// processors never read and rewrite the stored dates at the same time.
    /// </summary>
    private static object lockProcessDemo = new object();
    /// <summary>
    /// License types whose character code, as the first character of a key, marks the key as V6 in
    /// IsV6LicenseKey.
    /// </summary>
    private static ELicenseType[] v6Prefixes = {
        ELicenseType.ProductLicense,
        ELicenseType.ProductLicenseSC,
        ELicenseType.ProductLicenseCC,
        ELicenseType.ProductLicenseMC,
        ELicenseType.ProductLicenseFL,
        ELicenseType.ProductLicenseTR,
        ELicenseType.ProductLicensePPC
    };
    /// <summary>
    /// Static log stream shared by all instances: the first WriteLog that opens it fixes the file,
    /// and later instances write to that stream whatever their own LogFile says.
    /// </summary>
    private static FileStream fsLogFile;

    /// <summary>
    /// Bit set of ELicenseStatus values; DisableStatus sets and clears bits and CheckStatus reads
    /// them, with 0 matching every flag in CheckStatus.
    /// </summary>
    int status;
    /// <summary>
    /// -1 means not computed; the demo processors fill it from the evaluation duration, the expiry
    /// date, or both.
    /// </summary>
    int daysLeft = -1;
    /// <summary>
    /// Evaluation length in days; VerifyLicense overwrites it with the value decoded from the key,
    /// and any value above 0 marks the key as an evaluation.
    /// </summary>
    int duration = -1;
    int productID;
    int majorVersion;
    int minorVersion;
    /// <summary>
    /// Feature bit masks, one int per feature set; ValidateLicenseEx replaces it with a fresh
    /// zeroed array before each validation.
    /// </summary>
    int[] features;
    /// <summary>
    /// The feature masks passed to the last key creation, read back through GetFeaturesToEnable.
    /// </summary>
    int[] featuresToEnable;
    /// <summary>
    /// DateTime.MinValue means no expiry date; VerifyLicense copies it from the decoded key.
    /// </summary>
    DateTime expiryDate = DateTime.MinValue;
    DateTime installationDate = DateTime.MinValue;
    int numLicenses = 1;
    /// <summary>
    /// Days the stored last-run date may lie ahead of the current date before the demo processors
    /// report tampering.
    /// </summary>
    int dateTamperingGracePeriod = 1;
    /// <summary>
    /// Passed to the engines' Decode and CreateLicense calls; DefineProduct sets it.
    /// </summary>
    string encryptionKey;
    string productName;
    /// <summary>
    /// Appended to the store path to form the magic key; when empty, the demo processors neither
    /// read installed dates nor write anything.
    /// </summary>
    string persistenceKey;
    string logFile;
    string engineVersion = LATEST_ENGINE_VERSION;
    /// <summary>
    /// Bit mask tested by LogError (4), LogWarning (2) and LogInfo (1) through CheckStatus; with
    /// the default 10, CheckStatus(10, 2) holds since 10 &amp; 2 is 2, while 10 &amp; 1 and 10
    /// &amp; 4 are 0, so only warnings pass.
    /// </summary>
    int logLevel = 10;
    string machineIDCheckSum;
    /// <summary>
    /// Overwritten by ParseKey and again by VerifyLicense during validation, so after a call it
    /// holds the type of the last key seen.
    /// </summary>
    ELicenseType licenseType;
    bool backwardCompatible = true;
    bool evaluationPerUser = true;
    bool allowGenericKeys;
    string privateKey = string.Empty;
    string publicKey = string.Empty;
    /// <summary>
    /// DateTime.MinValue means unset; DateTimeNow then falls back to the real clock.
    /// </summary>
    DateTime simulatedDateTime = DateTime.MinValue;
    /// <summary>
    /// Read by GetDaysLeft: when true, leftover hours or minutes before the expiry count as one
    /// more day.
    /// </summary>
    bool expiryDateRoundHoursUp = true;
    #endregion

    #region Reset
    /// <summary>
    /// Resets the license manager to its initial state.
    /// </summary>
    public void LicenseManager()
    {
      // Runs only when called, unlike a constructor; it leaves duration, featuresToEnable, the
      // simulated date, the grace period, the log level and ExpiryDateRoundHoursUp as they are.
      status = (int)ELicenseStatus.LS_INVALID_KEY;
      productID = 0;
      productName = string.Empty;
      majorVersion = 0;
      minorVersion = 0;
      encryptionKey = string.Empty;
      persistenceKey = string.Empty;
      backwardCompatible = true;
      evaluationPerUser = true;
      allowGenericKeys = false;
      privateKey = string.Empty;
      publicKey = string.Empty;
      installationDate = DateTime.MinValue;
      expiryDate = DateTime.MinValue;
      engineVersion = LATEST_ENGINE_VERSION;
      daysLeft = -1;
      // Zeroed masks, so GetFeatures and IsFeatureEnabled read every feature as off after a reset.
      features = new int[MAX_FEATURE_SETS];
      logFile = string.Empty;
      numLicenses = 1;
      machineIDCheckSum = string.Empty;
      licenseType = ELicenseType.GenericLicense;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Returns True if the product is on Evaluation, otherwise returns False.
    /// </summary>
    public bool IsEvaluation
    {
      get
      {
        // CheckStatus also matches when status is 0, so this is true right after
        // ClearValidationResults as well as when the LS_EVAL bit is set.
        return CheckStatus(status, ELicenseStatus.LS_EVAL);
      }
    }

    #region Length of Evaluation
    /// <summary>
    /// Specifies the duration of the evaluation, in days.
    /// </summary>
    /// <remarks>
    /// Duration must be set before calling the DefineProduct() method.
    /// </remarks>
    public int Duration
    {
      get
      {
        return duration;
      }

      set
      {
        // A value set here is overwritten by VerifyLicense with the key's own duration during
        // validation.
        duration = value;
      }
    }
    #endregion

    #region Features
    /// <summary>
    /// Features actived for the Product.
    /// </summary>
    public int[] Features
    {
      get
      {
        // Returns the live array, not a copy, so a caller changing it changes what
        // IsFeatureEnabled and GetFeatures report.
        return features;
      }

      set
      {
        // A null array is accepted; IsFeatureEnabled then returns false and GetFeatures 0.
        features = value;
      }
    }
    #endregion

    #region Product ID
    /// <summary>
    /// Returns the Product ID
    /// </summary> 
    public int ProductID
    {
      get
      {
        return productID;
      }
    }
    #endregion

    #region Major Version of Product
    /// <summary>
    /// Returns the Major Version number of the Product.
    /// </summary> 
    public int MajorVersion
    {
      get
      {
        return majorVersion;
      }
    }
    #endregion

    #region Minor Version of Product
    /// <summary>
    /// Returns the Minor Version number of the Product.
    /// </summary> 
    public int MinorVersion
    {
      get
      {
        return minorVersion;
      }
    }
    #endregion

    #region Days Left
    /// <summary>
    /// Returns the number of days left after the product license was validated with the ValidateLicense() method.
    /// </summary> 
    public int DaysLeft
    {
      get
      {
        // Validation first resets it to -1, and only the demo processors set it again, so keys
        // that aren't evaluations leave it at -1.
        return daysLeft;
      }
      set
      {
        daysLeft = value;
      }
    }
    #endregion

    #region Expiry Date
    /// <summary>
    /// Returns the expiry date of the product after it has been validated with the ValidateLicense() method.
    /// </summary> 
    public DateTime ExpiryDate
    {
      get
      {
        // DateTime.MinValue when the last validated key had no expiry date.
        return expiryDate;
      }
      set
      {
        expiryDate = value;
      }
    }
    #endregion

    #region Installation Date
    /// <summary>
    /// Returns the installation date of the product after it has been validated with the ValidateLicense() method.
    /// </summary> 
    public DateTime InstallationDate
    {
      get
      {
        // Filled by the demo processors from the stored first-use date; unchanged for keys that
        // aren't evaluations.
        return installationDate;
      }
      set
      {
        installationDate = value;
      }
    }
    #endregion

    #region Log File
    /// <summary>
    /// The path and name of the file where License Engine logs messages.
    /// </summary> 
    public string LogFile
    {
      get
      {
        return logFile;
      }

      set
      {
        // Takes effect on a later write only while the shared static log stream is still unopened.
        logFile = value;
      }
    }
    #endregion

    #region Engine Version
    /// <summary>
    /// The version of the License engine.
    /// </summary> 
    public string Version
    {
      get
      {
        return engineVersion;
      }
      set
      {
        // Any value other than LATEST_ENGINE_VERSION routes creation and non-V6 validation to
        // LicenseEngineV5; a successful validation through LicenseEngine sets it back.
        engineVersion = value;
      }
    }
    #endregion

    #region License Type
    /// <summary>
    /// The type of license.  The ELicenseType enum provides valid values.
    /// </summary> 
    public ELicenseType LicenseType
    {
      get
      {
        return licenseType;
      }
      set
      {
        licenseType = value;
      }
    }
    #endregion

    #region Number of Licenses
    /// <summary>
    /// Number of licenses purchased per computer.
    /// </summary> 
    public int NumberOfLicenses
    {
      get
      {
        return numLicenses;
      }
      set
      {
        // VerifyLicense overwrites it with the count decoded from the key.
        numLicenses = value;
      }
    }
    #endregion

    #region GUID
    /// <summary>
    /// A GUID that can be used by products to identify an instance of the product for registry or license keys storage.
    /// </summary>
    public string GUID
    {
      get
      {
        // The same string as persistenceKey, which forms the store path for evaluation dates.
        return persistenceKey;
      }
    }
    #endregion

    #region EncryptionKey
    /// <summary>
    /// A string that contains the encryption key that was defined with the DefineProduct() method.
    /// </summary>
    public string EncryptionKey
    {
      get
      {
        return encryptionKey;
      }
    }
    #endregion

    #region Backward Compatible
    /// <summary>
    /// Determines whether to produce license keys that are compatible to products with version 6.0 or lower.
    /// </summary>
    public bool BackwardCompatible
    {
      get
      {
        return backwardCompatible;
      }
      set
      {
        backwardCompatible = value;
      }
    }  
    #endregion

    #region Allow Generic Keys
    /// <summary>
    /// When True, evaluation and generic license keys may be created and validated.
    /// </summary>
    public bool AllowGenericKeys
    {
      get
      {
        // When false, evaluation and generic keys are refused both by ValidateLicense, before
        // decoding, and by CreateLicenseKeyEx4, which then returns an empty string.
        return allowGenericKeys;
      }
      set
      {
        allowGenericKeys = value;
      }
    }
    #endregion

    #region Evaluation Per User
    /// <summary>
    /// If true, indicates that evaluation key information created on the computer should be per user; meaning
    /// that if you log on as a different user on the same computer, additional evaluation validation
    /// will occur.
    /// </summary>
    public bool EvaluationPerUser
    {
      get
      {
        // When false, the Windows processor keeps its data under LocalMachine and mirrors writes
        // into CurrentUser; when true, only CurrentUser is used. The common store code doesn't
        // read it.
        return evaluationPerUser;
      }
      set
      {
        evaluationPerUser = value;
      }
    }  
    #endregion

    #region PublicKey
    /// <summary>
    /// Public key used for encryption that was associated with the Product definition.
    /// </summary>
    public string PublicKey
    {
      get
      {
        return publicKey;
      }
      set
      {
        publicKey = value;
      }
    }
    #endregion

    #region PrivateKey
    /// <summary>
    /// Private key used for decryption that was associated with the Product definition.
    /// </summary>
    public string PrivateKey
    {
      get
      {
        return privateKey;
      }
      set
      {
        privateKey = value;
      }
    }
    #endregion

    #region Status
    /// <summary>
    /// After a call to ValidateLicense(), indicates if the license is valid, or not.
    /// </summary>
    public int Status
    {
      get
      {
        return status;
      }

      set
      {
        // Setting it directly bypasses DisableStatus, so the caller owns the bit combination.
        status = value;
      }
    } 
    #endregion

    #region Date Tampering Grace Period
    /// <summary>
    /// Gets or sets the grace periods used when determing if a user is tampering with the system clock or not.
    /// </summary> 
    public int DateTamperingGracePeriod
    {
      get
      {
        // Compared with TotalDays, so fractions count: with the default 1, a last-run date 1.5
        // days ahead is tampering and 0.5 days is not.
        return dateTamperingGracePeriod;
      }

      set
      {
        dateTamperingGracePeriod = value;
      }
    }  
    #endregion

    #region Simulated Date
    /// <summary>
    /// A date used instead of the current date when it is set.
    /// </summary>
    public DateTime SimulatedDateTime
    {
      get
      {
        return simulatedDateTime;
      }
      set
      {
        // DateTime.MinValue switches back to the real clock.
        simulatedDateTime = value;
      }
    }

    /// <summary>
    /// The current date, or the simulated date when one is set.
    /// </summary>
    public DateTime DateTimeNow
    {
      get
      {
        // MinValue is the unset marker, so a simulated date of exactly DateTime.MinValue can't be
        // used.
        if (simulatedDateTime == DateTime.MinValue)
          return DateTime.Now;
        return simulatedDateTime;
      }
    }
    #endregion

    #region Expiry Date Rounding
    /// <summary>
    /// When True, a partial day left before the expiry date counts as a whole day.
    /// </summary>
    public bool ExpiryDateRoundHoursUp
    {
      get
      {
        return expiryDateRoundHoursUp;
      }
      set
      {
        expiryDateRoundHoursUp = value;
      }
    }
    #endregion

    #endregion

    #region Methods

    #region Product Definition Methods

    #region Define Product
    /// <summary>
    /// Stores the identity that VerifyLicense compares decoded keys against, plus the encryption
    /// and persistence keys; it checks nothing, returns true on every call, and leaves the status
    /// invalid until a validation succeeds.
    /// </summary>
    public bool DefineProduct(int productID, string productName, int majorVersion, int minorVersion, string encryptionKey, string persistenceKey)
    {
      this.productID = productID;
      this.productName = productName;
      this.majorVersion = majorVersion;
      this.minorVersion = minorVersion;
      this.encryptionKey = encryptionKey;
      this.persistenceKey = persistenceKey;
      status = (int)ELicenseStatus.LS_INVALID_KEY;

      return true;
    }
    #endregion

    #region Validate License
    /// <summary>
    /// ParseKey reads only the license type here; MachineLicense keys are checked against
    /// Environment.MachineName, and every other type, MachineUserLicense included, gets an empty
    /// computer ID.
    /// </summary>
    public bool ValidateLicense(string licenseKey, out string errMsg)
    {
      bool computerIDSpecified = false;
      string computerID = string.Empty;
      ELicenseType licType = ELicenseType.ProductLicense;

      errMsg = string.Empty;
      LicenseEngine.ParseKey(licenseKey, ref licType, ref computerIDSpecified);
      if (licType == ELicenseType.MachineLicense)
        computerID = Environment.MachineName;
      // Both store writes and expiry checks run, since skipWrites and skipValidation are false.
      return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
    }
    #endregion

    #region Validate License (Extended)
    public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
    {
      return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
    }

    /// <summary>
    /// skipWrites keeps the demo processors from persisting anything, and skipValidation limits
    /// evaluation checks to comparing the expiry date with the current date.
    /// </summary>
    public bool ValidateLicenseEx(string licenseKey, string computerID,
      bool skipWrites,
      bool skipValidation,
      out string errMsg)
    {
      bool bRet = false;

      errMsg = string.Empty;
      // Fresh zeroed masks on each call, so features from an earlier key never survive a failed
      // validation.
      features = new int[MAX_FEATURE_SETS];

      // The V5 engine is used only when the manager is set to another engine version and the key
      // lacks a V6 prefix; V6 keys always go to LicenseEngine.
      if (engineVersion != LATEST_ENGINE_VERSION && !IsV6LicenseKey(licenseKey))
      {
        LicenseEngineV5 licEngine = new LicenseEngineV5();
        if (licEngine != null)
        {
          licEngine.LicenseManager = this;
          bRet = ValidateLicense(licEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
        }
      }
      else
      {
        LicenseEngine licEngine = new LicenseEngine();

        if (licEngine != null)
        {
          licEngine.LicenseManager = this;
          bRet = ValidateLicense(licEngine, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
          // Only a success through LicenseEngine switches the manager back to the latest version;
          // the V5 path leaves engineVersion alone.
          if (bRet)
            engineVersion = LATEST_ENGINE_VERSION;
        }
      }

      return bRet;
    }

    /// <summary>
    /// Null or empty keys are not V6; otherwise the first character is compared, case-sensitively,
    /// with each prefix type cast to char.
    /// </summary>
    public static bool IsV6LicenseKey(string licenseKey)
    {
      if (!string.IsNullOrEmpty(licenseKey))
      {
        char firstChar = licenseKey[0];
        ELicenseType[] prefixes = v6Prefixes;
        for (int i = 0; i < prefixes.Length; i++)
        {
          ELicenseType prefix = prefixes[i];
          if (firstChar == (char) prefix)
            return true;
        }
      }
      return false;
    }
    #endregion

    #region Validate License (Internal)
    /// <summary>
    /// Decodes the key through the given engine, lets VerifyLicense set status bits, then maps the
    /// bits to one message and result in a fixed priority order, running a demo processor for
    /// evaluation keys.
    /// </summary>
    private bool ValidateLicense(LicenseEngineBase licEngine, string licenseKey,
      string computerID,
      bool skipWrites,
      bool skipExpiryValidation,
      out string errMsg)
    {
      string sMsg;
      bool bRet = true;

      errMsg = string.Empty;
      // Status starts at 0 and is at once marked invalid without logging; left at 0, every
      // CheckStatus test below would match.
      status = 0;
      DisableStatus((int)ELicenseStatus.LS_INVALID_KEY, false);

      // Check for nonsense keys just to bail out quickly
      if (string.IsNullOrEmpty(licenseKey))
        return false;

      // Always trim strings before comparing
      licenseKey = licenseKey.Trim();
      // computerID must not be null, since Trim is called on it.
      computerID = computerID.Trim();

      LogInfo(string.Format("ValidateLicense: licenseKey={0}, computerID={1}", 
        licenseKey, computerID));

      daysLeft = -1;

      if (licEngine != null)
      {
        LogInfo(string.Format("ValidateLicense: decoding licenseKey={0}", licenseKey));
        bool computerIDSpecified = false;
        // Overwrites the licenseType field from the key before decoding, so the generic-key check
        // below sees this key's type.
        LicenseEngine.ParseKey(licenseKey, ref licenseType, ref computerIDSpecified);
        if (!allowGenericKeys)
        {
          if (licenseType == ELicenseType.EvaluationLicense || licenseType == ELicenseType.GenericLicense)
          {
            sMsg = string.Format(MelleVioRes.Res_LicenseTypeNotSupported, licenseKey, licenseType.ToString());
            LogError(sMsg);
            status = (int)ELicenseStatus.LS_INVALID_KEY;
            errMsg = sMsg;
            return false;
          }
        }

        // Set before Decode; VerifyLicense later compares the engine's MachineID with computerID.
        licEngine.MachineID = computerID;
        bool decoded = licEngine.Decode(licenseKey, encryptionKey);
        LogInfo("ValidateLicense: decode completed");
        if (decoded)
        {
          // VerifyLicense reports through status bits; its result survives only when the LS_EVAL
          // branch below runs with skipExpiryValidation, since every other branch sets bRet
          // itself.
          bRet = VerifyLicense(licEngine, licenseKey, productID, majorVersion, minorVersion,
            encryptionKey, computerID, skipExpiryValidation);
        }
        else
        {
          LogError("ValidateLicense: unable to decode licenseKey");
          sMsg = string.Format(MelleVioRes.Res_LicenseKeyInvalid, licenseKey);
          LogError(sMsg);
          errMsg = sMsg;
          status = (int)ELicenseStatus.LS_INVALID_KEY;
          return false;
        }
      }

      // Only the first matching branch runs, so a product mismatch is reported ahead of a version
      // mismatch, an invalid key, a machine mismatch and so on.
      if (CheckStatus(status, ELicenseStatus.LS_PRODUCT))
      {
        sMsg = string.Format(MelleVioRes.Res_LicenseProductInvalid, licenseKey);
        LogError(Res_Invalid_License + sMsg);
        errMsg = sMsg;
        bRet = false;
      }
      else if (CheckStatus(status, ELicenseStatus.LS_VERSION))
      {
        sMsg = string.Format(MelleVioRes.Res_LicenseVersionInvalid, licenseKey);
        LogError(Res_Invalid_License + sMsg);
        errMsg = sMsg;
        bRet = false;
      }
      else if (CheckStatus(status, ELicenseStatus.LS_INVALID_KEY))
      {
        sMsg = string.Format(MelleVioRes.Res_LicenseKeyInvalid, licenseKey);
        LogError(Res_Invalid_License + sMsg);
        errMsg = sMsg;
        bRet = false;
      }           
      else if (CheckStatus(status, ELicenseStatus.LS_MACHINE))
      {
        sMsg = string.Format(MelleVioRes.Res_MachineInvalid, licenseKey);
        LogError(Res_Invalid_License + sMsg);
        errMsg = sMsg;
        bRet = false;
      }
      else if (CheckStatus(status, ELicenseStatus.LS_EVAL))
      {
        // With skipExpiryValidation nothing is read or stored; an expired key gets LS_EXPIRED
        // while bRet stays true, so the failure shows only through status and IsValid.
        if (skipExpiryValidation)
        {
          // Without an expiry date GetDaysLeft returns the duration, so only a duration of 0 or
          // less counts as expired here.
          if (GetDaysLeft(DateTimeNow) <= 0) // The license is already expired
          {
            errMsg = string.Format(MelleVioRes.Res_LicenseDateExpired, expiryDate.ToShortDateString());
            DisableStatus((int)ELicenseStatus.LS_EXPIRED);
          }
        }
        else if (!OperatingSystem.IsWindows())
        {
          // Systems other than Windows keep evaluation data in the common store; Windows uses the
          // registry below.
          bRet = ProcessDemoLicense(licEngine, licenseKey, skipWrites, out errMsg);
        }
        else
        {
          bRet = ProcessDemoLicense_Windows(licEngine, licenseKey, skipWrites, out errMsg);
        }
      }
      else if (CheckStatus(status, ELicenseStatus.LS_VALID_KEY))
      {
        LogInfo("ValidateLicense: license is not an evaluation license.");
        errMsg = string.Empty;
        bRet = true;
      }
      else
      {
        // Reached when no known bit matched; status is reset to LS_INVALID_KEY alone.
        sMsg = string.Format(MelleVioRes.Res_LicenseKeyInvalid, licenseKey);
        LogError(Res_Invalid_License + sMsg);
        status = (int)ELicenseStatus.LS_INVALID_KEY;
        errMsg = sMsg;
        bRet = false;
      }

      // when checking for activation, must be done at the end in order to set status value correctly
      if (CheckStatus(status, ELicenseStatus.LS_NOT_ACTIVATED))
      {
        // Any status holding LS_NOT_ACTIVATED ends with result true and the activation message,
        // replacing the message and result a branch above set.
        sMsg = string.Format(MelleVioRes.Res_NeedActivation, licenseKey);
        LogInfo(Res_Invalid_License + sMsg);
        errMsg = sMsg;
        bRet = true;
      }

      LogInfo(Res_End_Validate_License);
      return bRet;
    }

    /// <summary>
    /// Copies decoded values into the fields and records the outcome as status bits; it returns
    /// false only when the key fails the engine's IsValid or its product or version differ, and
    /// true otherwise, even after flagging a machine mismatch.
    /// </summary>
    private bool VerifyLicense(LicenseEngineBase licEngine, string licenseKey, int productID, int majorVer,
      int minorVer, string encryptionKey, string computerID,
      bool skipExpiryValidation)
    {
      if (!licEngine.IsValid())
        return DisableStatus((int)ELicenseStatus.LS_INVALID_KEY);

      int productIDRead = licEngine.ProductID;
      int majorVersionRead = licEngine.MajorVersion;
      int minorVersionRead = licEngine.MinorVersion;
      // Read before the product check, so NumberOfLicenses reflects even a key for another
      // product.
      numLicenses = licEngine.NumberOfLicenses;

      if (productIDRead != productID)
        return DisableStatus((int)ELicenseStatus.LS_PRODUCT);

      // Both parts must match exactly: a key for version 2.1 fails against a product defined as
      // 2.0.
      if (majorVersionRead != majorVer || minorVersionRead != minorVer)
        return DisableStatus((int)ELicenseStatus.LS_VERSION);

      bool eval;
      // A key counts as an evaluation when it carries an expiry date, a duration above 0, or both.
      expiryDate = licEngine.ExpirationDate;

      eval = false;
      if (expiryDate != DateTime.MinValue)
        eval = true;

      duration = licEngine.ExpirationDuration;
      if (duration > 0)
        eval = true;

      licenseType = licEngine.LicenseType;

      // LS_EVAL keeps other bits, while LS_VALID_KEY replaces the whole status with that one flag.
      if (eval)
        DisableStatus((int)ELicenseStatus.LS_EVAL);
      else
        DisableStatus((int)ELicenseStatus.LS_VALID_KEY);

      // Product, floating and prepaid floating types add LS_NOT_ACTIVATED, which makes
      // ValidateLicense end with the activation message.
      if (licenseType == ELicenseType.ProductLicense ||
        licenseType == ELicenseType.ProductLicenseSC ||
        licenseType == ELicenseType.ProductLicenseCC ||
        licenseType == ELicenseType.ProductLicenseMC ||
        licenseType == ELicenseType.ProductLicenseFL ||
        licenseType == ELicenseType.ProductLicenseTR ||
        licenseType == ELicenseType.ProductLicensePPC ||
        licenseType == ELicenseType.FloatingLicense ||
        licenseType == ELicenseType.PrepaidFloatingLicense)
      {
        DisableStatus((int)ELicenseStatus.LS_NOT_ACTIVATED);
      }

      if (licenseType == ELicenseType.MachineLicense ||
        licenseType == ELicenseType.MachineUserLicense)
      {
        // Case-insensitive, culture-invariant comparison; only machine and machine-user keys are
        // checked.
        if (String.Compare(licEngine.MachineID,
          computerID, true, CultureInfo.InvariantCulture) != 0)
        {
          DisableStatus((int)ELicenseStatus.LS_MACHINE);
        }
      }
            
      // all OK
      return true;
    }

    /// <summary>
    /// Same as the two-argument form with logging on.
    /// </summary>
    private bool DisableStatus(int stat) { return DisableStatus(stat, true); }
    /// <summary>
    /// Despite the name, sets the given flag and clears those it conflicts with: LS_EVAL clears
    /// valid, expired and invalid; LS_INVALID_KEY clears eval, valid and expired; product or
    /// version clear invalid, valid and eval; machine, expired and not-activated clear only
    /// invalid. It returns true only for LS_VALID_KEY and LS_EVAL.
    /// </summary>
    private bool DisableStatus(int stat, bool logMessage)
    {
      bool bRet = false;

      // LS_VALID_KEY replaces every other bit.
      if (stat == (int)ELicenseStatus.LS_VALID_KEY)
      {
        status = stat;
        bRet = true;
      }
      else if (stat == (int)ELicenseStatus.LS_EVAL)
      {
        // Worked example: a status of LS_INVALID_KEY plus LS_MACHINE becomes LS_MACHINE plus
        // LS_EVAL.
        status &= ~(((int)ELicenseStatus.LS_VALID_KEY));
        status &= ~(((int)ELicenseStatus.LS_EXPIRED));
        status &= ~(((int)ELicenseStatus.LS_INVALID_KEY));
        status |= stat;
        bRet = true;

        if (logMessage)
          LogInfo(MelleVioRes.Res_LicenseStatusEVAL);
      }
      else if (stat == (int)ELicenseStatus.LS_INVALID_KEY)
      {
        status &= ~(((int)ELicenseStatus.LS_EVAL));
        status &= ~(((int)ELicenseStatus.LS_VALID_KEY));
        status &= ~(((int)ELicenseStatus.LS_EXPIRED));
        status |= stat;

        if (logMessage)
          LogError(MelleVioRes.Res_LicenseStatusVALID_KEY);
      }
      else if (stat == (int)ELicenseStatus.LS_PRODUCT || stat == (int)ELicenseStatus.LS_VERSION)
      {
        // Dropping LS_EVAL and LS_VALID_KEY here keeps the evaluation and valid branches of
        // ValidateLicense from firing for a key of another product or version.
        status &= ~(((int)ELicenseStatus.LS_INVALID_KEY));
        status |= stat;
        status &= ~(((int)ELicenseStatus.LS_VALID_KEY));
        status &= ~(((int)ELicenseStatus.LS_EVAL));

        if (logMessage)
          LogError(MelleVioRes.Res_LicenseStatusPRODUCT);
      }
      else if (stat == (int)ELicenseStatus.LS_MACHINE)
      {
        status &= ~(((int)ELicenseStatus.LS_INVALID_KEY));
        status |= stat;

        if (logMessage)
          LogError(MelleVioRes.Res_LicenseStatusMACHINE);
      }
      else if (stat == (int)ELicenseStatus.LS_EXPIRED)
      {
        status &= ~(((int)ELicenseStatus.LS_INVALID_KEY));
        status |= stat;

        if (logMessage)
          LogError(MelleVioRes.Res_LicenseStatusEXPIRED);
      }
      else if (stat == (int)ELicenseStatus.LS_NOT_ACTIVATED)
      {
        status &= ~(((int)ELicenseStatus.LS_INVALID_KEY));
        status |= stat;

        if (logMessage)
          LogInfo(MelleVioRes.Res_LicenseStatusACTIVATED);
      }
      else
      {
        // A flag matching none of the cases above, LS_TAMPERED among them, replaces the whole
        // status, dropping LS_EVAL and every other bit.
        status = stat;

        if (logMessage)
          LogInfo(MelleVioRes.Res_LicenseStatusGENERAL);
      }

      return bRet;
    }

    /// <summary>
    /// Returns true with DateTime.MinValue for a null or empty string, so a missing date reads as
    /// unset rather than bad; otherwise it tries DATE_TIME_FMT and falls back to the fixed-position
    /// parser.
    /// </summary>
    private bool ParseDate(string strDate, out DateTime date)
    {
      date = DateTime.MinValue;

      if (!string.IsNullOrEmpty(strDate))
      {
        try
        {
          date = DateTime.ParseExact(strDate, DATE_TIME_FMT, CultureInfo.InvariantCulture);
        }
        catch
        {
          LogError(string.Format("Unable to parse \"{0}\" using the default date format.", strDate));
          // ParseDates runs inside the catch, so an exception it throws leaves ParseDate instead
          // of being caught here.
          return ParseDates(strDate, out date);
        }
      }

      return true;
    }

    // Legacy date layout: day, month, year, then an optional time
    private bool ParseDates(string strDate, out DateTime date)
    {
      // Reads fixed positions: day 0–1, month 3–4, year 6–9, then hour 11–12, minute 14–15, second
      // 17–18; the characters between them are not checked.
      int nYear = 0, nMonth = 0, nDay = 0;
      int nHour = 0, nMinute = 0, nSecond = 0;

      date = DateTime.MinValue;

      // Day, month and year parse outside any try: a string shorter than 10 characters or with
      // non-digits there throws, and a day the month lacks, such as 31 in a 30-day month, throws
      // from the DateTime constructor at the end.
      nDay = Convert.ToInt32(strDate.Substring(0, 2));
      if (nDay < 1)
        return false;
      if (nDay > 31)
        return false;

      nMonth = Convert.ToInt32(strDate.Substring(3, 2));
      if (nMonth < 1)
        return false;
      if (nMonth > 12)
        return false;

      nYear = Convert.ToInt32(strDate.Substring(6, 4));
      if (nYear < 1)
        return false;
      if (nYear > 9999)
        return false;

      // The time part is optional: an out-of-range or unparsable time falls through to a date at
      // midnight instead of failing.
      if (strDate.Length > 10)
      {
        try
        {
          nHour = Convert.ToInt32(strDate.Substring(11, 2));
          if (nHour >= 0 && nHour <= 23)
          {
            nMinute = Convert.ToInt32(strDate.Substring(14, 2));
            if (nMinute >= 0 && nMinute <= 59)
            {
              nSecond = Convert.ToInt32(strDate.Substring(17, 2));
              if (nSecond >= 0 && nSecond <= 59)
              {
                date = new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond);
                return true;
              }
            }
          }
        }
        catch (Exception ex)
        {
          LogError(string.Format("ParseDates:Exception during date-parsing {0}", ex.Message));
        }
      }
      date = new DateTime(nYear, nMonth, nDay);
      return true;
    }

    #region Registry (Windows)
    /// <summary>
    /// The method attempts to find the registry key in which data for the
    /// License key is recorded. Further, decodes the dates data from the registry.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private bool FindRegisteredKey(Microsoft.Win32.RegistryKey reg,
      string magicKey, string licenseKey,
      out string strInstalledDate, out string keyDates, out string errorMessage)
    {
      // Looks up licenseKey in the list stored under magicKey; the result is true only when a
      // matching pair also carried a date, errorMessage always comes back empty, and messages go
      // to WriteLog directly, bypassing the log level.
      bool bRet = false;
      errorMessage = string.Empty;
      strInstalledDate = string.Empty;
      keyDates = string.Empty;
      string regKey = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);
      keyDates = QlmLicenseLib.IsRegistryKey.GetStringValue(reg, regKey, REG_KEY_INSTALLED_DATE1);
            
      // A list at or over the size limit is left undecoded, and keyDates then holds the raw stored
      // text for the caller's length check.
      if (!string.IsNullOrEmpty(keyDates) && keyDates.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
      {
        WriteLog(string.Format("FindRegisteredKey:73 - Looking for key: {0}", licenseKey));
        WriteLog(string.Format("FindRegisteredKey:74 - Found data: {0}", keyDates));
        
        keyDates = DecodeDate(keyDates);

        WriteLog(string.Format("FindRegisteredKey:75 - Decoded data: {0}", keyDates));

        char[] delimiters = new char[] { ';' };
        // Decoded text such as KEY1,d1;KEY2,d2 gives two pairs; empty segments from doubled
        // separators are dropped.
        string[] keys = keyDates.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

        // Iterate through list of keys to find match
        foreach (string subKey in keys)
        {
          delimiters = new char[] { ',' };
          string[] entries = subKey.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
          if (entries.Length > 0)
          {
            string entry = entries[0];
            // Case-insensitive match; the loop doesn't stop at a hit, so with duplicate keys the
            // last dated pair wins.
            if (string.Compare(entry, licenseKey, true) == 0)
            {
              // A pair with nothing after the comma counts as not found.
              if (entries.Length > 1)
              {
                strInstalledDate = entries[1]; // Found key value
                WriteLog(string.Format("FindRegisteredKey:78 - Found date: {0}", strInstalledDate));
                bRet = true;
              }
            }
            else
            {
              WriteLog(string.Format("FindRegisteredKey:79 - Keys do not match: {0} <> {1}", entry, licenseKey));
            }
          }
        }
      }
      else
      {
        WriteLog("FindRegisteredKey:80 - No installed date found.");
      }

      return bRet; // Not found in registry
    }
    #endregion

    #region Find Registered Key Ex (Windows)

    /// <summary>
    /// Find Registered Key Extended
    /// Method attempts of find registered key(s).
    /// If the license key is not registered, the default installed date is used.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private bool FindRegisteredKeyEx(string licenseKey, Microsoft.Win32.RegistryKey reg, 
      Microsoft.Win32.RegistryKey regUser, string magicKey, 
      string licenseKey1, out string installedDate, out string keyDates, out string errorMessage)
    {
      // Fills installedDate from the per-key list, else from the default value of the
      // installed-date subkey, else, for machine-wide data, from the same places under
      // CurrentUser; the caller uses these out values, and the returned flag is false on every
      // path.
      bool bRet = false;
      installedDate = string.Empty;
      keyDates = string.Empty;
      if (!FindRegisteredKey(reg, magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
      {
        string regKey = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);
        installedDate = QlmLicenseLib.IsRegistryKey.GetStringValue(reg, regKey, "");
        if (!string.IsNullOrEmpty(installedDate))
        {
          installedDate = DecodeDate(installedDate);
          WriteLog(string.Format("FindRegisteredKeyEx:85 - Found default key and installed date: {0}.", installedDate));
          // A default date under the main hive ends the search without trying CurrentUser.
          return bRet;
        }
        if (evaluationPerUser == false)
        {
          if (!FindRegisteredKey(regUser, magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
          {
            installedDate = QlmLicenseLib.IsRegistryKey.GetStringValue(regUser, regKey, "");
            if (!string.IsNullOrEmpty(installedDate))
              installedDate = DecodeDate(installedDate);
            // Logged whether or not CurrentUser held a date.
            WriteLog(string.Format("FindRegisteredKeyEx:86 - Found default key and installed date: {0}.", installedDate));
          }
        }
      }
      return bRet;
    }
    #endregion
       
    #region Store Last Ran Date (Windows)
    /// <summary>
    /// Stores the date the product last ran in the registry.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private void StoreLastRanDate(string magicKey, string strDateNow, bool persistData, Microsoft.Win32.RegistryKey topKey)
    {
      // The date goes, encoded, into the default value of the last-run subkey, and into
      // CurrentUser too for machine-wide data; with persistData false only the log line is
      // written.
      string regKey = Path.Combine(magicKey, REG_KEY_LAST_DATE_RAN);
      string encodedDate = EncodeDate(strDateNow);
      if (persistData)
      {
        QlmLicenseLib.IsRegistryKey.SetValue(topKey, regKey, "", encodedDate);
        if (evaluationPerUser == false)
        {
          QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.CurrentUser, regKey, "", encodedDate);
        }
      }
      string strLog = string.Format("ProcessDemoLicense (Windows) - Set Last Ran Date to: {0}.", strDateNow);
      WriteLog(strLog);
    }
    #endregion

    #region Process Demo License Key (Windows)
    /// <summary>
    /// Process Demo Licence Key, storing the evaluation dates in the registry.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private bool ProcessDemoLicense_Windows(LicenseEngineBase licEngine, string licenseKey,
        bool skipWrites,
      out string errMsg)
    {
      // Holds the latest message; errMsg is assigned from it at the end, so an empty sMsg leaves
      // errMsg empty.
      string sMsg = string.Empty;  // Message buffer

      errMsg = string.Empty;

      // This Lock object is used to ensure that only one thread changes these registry settings
      // It essentially prevents multiple product sessions competing for these registry values
      // from interfering with each other.
      WriteLog(Res_Processing_DemoLicense);
      object lockObject = lockProcessDemo;

      bool lockTaken = false;

      try
      {
        // Every store access below sits inside the lock; each early return still passes through
        // finally, which releases it only if Enter took it.
        System.Threading.Monitor.Enter(lockObject, ref lockTaken);

        int numDaysUsed = 0;
        bool firstTime = false;
        bool persistData = true;
        DateTime dateNow = DateTimeNow;
        string magicKey = magicFilePath;

        // Without a persistence key, or with skipWrites, nothing is written and no installed date
        // is read, so each call counts as first use: day 0 with the full duration left.
        if (string.IsNullOrEmpty(persistenceKey) || skipWrites)
        {
          WriteLog(string.Format("Using stored persistence key in license manager, length={0}, skipWrites={1}, ExpirationDateTime={2}",
            (persistenceKey ?? string.Empty).Length, skipWrites, SimulatedDateTime.ToShortDateString()));
          persistData = false;
        }
        else
        {
          WriteLog("Not using stored persistence key in license manager.");
        }

        // The registry path is magicFilePath followed by the persistence key, so each persistence
        // key gets its own subtree.
        magicKey += persistenceKey;

        string ProdName = productName;

        Microsoft.Win32.RegistryKey reg;
        // Machine-wide data lives under LocalMachine, per-user data under CurrentUser.
        if (evaluationPerUser == false)
          reg = Microsoft.Win32.Registry.LocalMachine;
        else
          reg = Microsoft.Win32.Registry.CurrentUser;

        string installedDate1 = string.Empty;
        string keyDates = string.Empty;

        if (persistData)
        {
          // The returned flag is ignored; an empty installedDate1 means this key has no recorded
          // first use.
          FindRegisteredKeyEx(licenseKey, reg, Microsoft.Win32.Registry.CurrentUser, magicKey,
             licenseKey, out installedDate1, out keyDates, out errMsg);
        }

        string sDateNow = dateNow.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
        string lastRanKey = Path.Combine(magicKey, REG_KEY_LAST_DATE_RAN);
        DateTime installedDate = DateTime.MinValue;
        DateTime lastDateRan = DateTime.MinValue;

        // Read even when persistData is false; for machine-wide data a missing value falls back to
        // CurrentUser.
        string sLastDateRan = QlmLicenseLib.IsRegistryKey.GetStringValue(reg, lastRanKey, "");
        if (string.IsNullOrEmpty(sLastDateRan))
        {
          if (evaluationPerUser == false)
          {
            sLastDateRan = QlmLicenseLib.IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.CurrentUser, lastRanKey, "");
          }
        }

        if (persistData)
        {
          // Written on every persisted run under the hive chosen above and mirrored into
          // CurrentUser for machine-wide data.
          string inprocValue = Path.Combine(Environment.SystemDirectory, LicenseDataEx.b("120,121,121,101,108,105,98,45,42,45,107,97,103,120,112,117,120,105,111,115,113,109,98,42,45,97,48,45,111,98,98,48,45,44,45,113,100,111,98,101,111,117,117,120,101,99,122,44,45,108,103,122,114,111,117,102,105,120,112,"));
          string inprocKey = Path.Combine(magicKey, REG_KEY_INPROC_SERVER32);
          QlmLicenseLib.IsRegistryKey.SetValue(reg, inprocKey, "", inprocValue);
          if (evaluationPerUser == false)
          {
            QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.CurrentUser, inprocKey, "", inprocValue);
          }
        }

        // First use of this key: record now as its installed date and start the count at the full
        // duration.
        if (string.IsNullOrEmpty(installedDate1))
        {
          firstTime = true;
          // Formatted with DATE_TIME_FMT, so ParseDate reads it back on its first attempt.
          installedDate1 = DateTimeToODBCString(dateNow);
          string valueName = REG_KEY_INSTALLED_DATE1;
          string keyDates1;

          // Worked example: with no list the text becomes KEY,now; with list A,d1 it becomes
          // A,d1;KEY,now; with a list over the size limit only the date is written, into the
          // subkey's default value, which FindRegisteredKeyEx reads as its fallback date.
          if (string.IsNullOrEmpty(keyDates))
            keyDates1 = string.Format("{0},{1}", licenseKey, installedDate1);
          else if (keyDates.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
          {
            valueName = "";
            keyDates1 = installedDate1; // Set to default
          }
          else
            keyDates1 = string.Format("{0};{1},{2}", keyDates, licenseKey, installedDate1);
          // The whole list is re-encoded and written back, so each new key rewrites every earlier
          // entry too.
          string strReg = EncodeDate(keyDates1);
          WriteLog(string.Format("Storing installation date: licenseKey={0}, data={1}, encoded data={2}.", licenseKey, keyDates1, strReg));
          var keyStr = Path.Combine(magicKey, REG_KEY_INSTALLED_DATE);
          if (persistData)
          {
            QlmLicenseLib.IsRegistryKey.SetValue(reg, keyStr, valueName, strReg);
            if (evaluationPerUser == false)
            {
              QlmLicenseLib.IsRegistryKey.SetValue(Microsoft.Win32.Registry.CurrentUser, keyStr, valueName, strReg);
            }
          }

          WriteLog(string.Format("Storage key does not exist.  Writing installation date key against license key {0}.  Installed Date: {1}.", licenseKey, installedDate1));

          // Update remaining days to days of evaluation itself
          daysLeft = duration;

          // On first use the last-run date equals the installed date, and the tampering test below
          // is skipped so the current date gets stored.
          sLastDateRan = installedDate1;
        }
        else
        {
          // Later runs decode the stored last-run date; an empty one stays empty, which ParseDate
          // reads as DateTime.MinValue.
          sLastDateRan = DecodeDate(sLastDateRan);
          WriteLog(string.Format("Installed date found: {0}.", installedDate1));
          WriteLog(string.Format("Last Ran Date: {0}.", sLastDateRan));
        }

        WriteLog(string.Format("Installation date: {0}.", installedDate1));
        // An unparsable stored date counts as tampering, which replaces the whole status through
        // DisableStatus.
        if (ParseDate(installedDate1, out installedDate) == false)
        {
          sMsg = string.Format(MelleVioRes.Res_EvalInvalidDate, installedDate1);
          WriteLog(sMsg);
          errMsg = sMsg;
          DisableStatus((int)ELicenseStatus.LS_TAMPERED);
          return false;
        }
        // Set only after the date parses; a failed parse leaves the previous value.
        installationDate = installedDate;

        WriteLog(string.Format("Date last used: {0}.", sLastDateRan));
        if (ParseDate(sLastDateRan, out lastDateRan) == false)
        {
          sMsg = string.Format(MelleVioRes.Res_EvalInvalidDate, sLastDateRan);
          WriteLog(sMsg);
          errMsg = sMsg;
          DisableStatus((int)ELicenseStatus.LS_TAMPERED);
          return false;
        }

        // With the default grace of 1 day, a last-run date 36 hours ahead gives 1.5 days and
        // fails; 12 hours ahead passes, but the else branch is skipped, so the stored date stays
        // ahead of the clock.
        if (firstTime == false && lastDateRan > dateNow)
        {
          TimeSpan ts = lastDateRan - dateNow;

          if (ts.TotalDays > DateTamperingGracePeriod)
          {
            sMsg = string.Format(MelleVioRes.Res_DateTampered, ProdName, ProdName);
            WriteLog(sMsg);
            errMsg = sMsg;
            DisableStatus((int)ELicenseStatus.LS_TAMPERED);
            return false;
          }
        }
        else
        {
          // The stored last-run date moves only here, on first use or when it isn't ahead of now.
          StoreLastRanDate(magicKey, sDateNow, persistData, reg);
        }

        // TotalDays is truncated: installed 2.9 days ago counts as 2 days used.
        if (installedDate == DateTime.MinValue)
          numDaysUsed = 0;
        else
          numDaysUsed = (int)(dateNow - installedDate).TotalDays;
        bool isExpired = false;

        // If we are in evaluation mode, we check number of days used
        if (duration > 0)
        {
          // isExpired starts true whenever a duration applies and is cleared only when the expiry
          // date below gives fewer days; while it stays true, the closing branch logs and leaves
          // errMsg empty.
          isExpired = true;
          // Worked example: duration 30 with 29 days used leaves 1 day; with 30 days used the
          // method returns false as expired.
          daysLeft = duration - numDaysUsed;
          if (numDaysUsed >= duration)              
          {
            sMsg = string.Format(MelleVioRes.Res_LicenseDurationExpired,
              duration, ProdName, numDaysUsed);
            WriteLog(Res_Invalid_License + sMsg);
            errMsg = sMsg;
            DisableStatus((int)ELicenseStatus.LS_EXPIRED);
            return false;
          }
        }

        // IF this is a license key, then we check the date on expiryDate
        if (licEngine != null)
        {
          // With an expiry date as well, the smaller count wins: duration 30 with 10 used leaves
          // 20, and an expiry 5 days away lowers it to 5.
          if (expiryDate != DateTime.MinValue)
          {
            // Calculate the days left
            int days = GetDaysLeft(dateNow);

            // if both are set, we take the LEAST NUMBER
            if (duration > 0)
            {
              if (days < daysLeft)
              {
                daysLeft = days;
                isExpired = false;
              }
            }
            else
              daysLeft = days;
          }
        }

        if (isExpired)
        {
          WriteLog(MelleVioRes.Res_LicensedateExpire + sMsg);
          errMsg = sMsg;
        }
        else
        {
          if (licEngine != null)
          {
            // Read again from the engine to decide between the expired and the expiry-warning
            // message.
            DateTime eDate = licEngine.ExpirationDate;
            if (eDate != DateTime.MinValue)
            {
              string eDateStr = eDate.ToString(LicenseDataEx.b("120,117,125,43,107,43,102,102,110,102,120,100,101,64,119,119,111,121,113"));
              // daysLeft of 0 or less sets LS_EXPIRED, yet the method still returns true; the
              // expiry shows in status, not in the result.
              if (daysLeft <= 0)
              {
                sMsg = string.Format(MelleVioRes.Res_LicenseDateExpired, expiryDate.ToShortDateString());
                DisableStatus((int)ELicenseStatus.LS_EXPIRED);
              }
              else
              {
                // This license expires on {0}.
                sMsg = string.Format(MelleVioRes.Res_EvalExpiryDateWarning, ProdName, eDateStr);
              }
              WriteLog(sMsg);
            }
          }
          else  // No license manager, no expiry date indicated
          {
            sMsg = string.Format(MelleVioRes.Res_DemoVersion, ProdName);
            WriteLog(sMsg);
          }
          errMsg = sMsg;
        }
      }
      finally
      {
        if (lockTaken)
          System.Threading.Monitor.Exit(lockObject);
      }
      
      WriteLog(Res_OK_ProcessDemo);
      // true means processing finished; an expiry found through the expiry date shows through
      // status and IsValid.
      return true;
    }

    #endregion // Process demo license for Windows
    #endregion // Registry Methods Windows

    /// <summary>
    /// Days until expiryDate, or duration when there is none. With rounding on, 2 days 5 hours
    /// gives 2 + 1 = 3, 2 days 30 minutes also 3, exactly 2 days gives 2. Past the expiry the
    /// TimeSpan parts are negative, so 1 day 3 hours late gives -1 with no rounding.
    /// </summary>
    private int GetDaysLeft(DateTime dateNow)
    {
      int numDaysUsed;

      if (expiryDate != DateTime.MinValue)
      {
        TimeSpan ts = expiryDate - dateNow;
        numDaysUsed = (int)ts.TotalDays;
        int hours = ts.Hours;
        int minutes = ts.Minutes;

        // Only hours and minutes count: a remainder of seconds alone doesn't round up.
        if (hours > 0 && expiryDateRoundHoursUp)
          numDaysUsed++;
        else if (hours == 0 && minutes > 0 && expiryDateRoundHoursUp)
          numDaysUsed++;
      }
      else
        numDaysUsed = duration;
            
      return numDaysUsed;
    }

    #region Common Store (Non Windows)
    /// <summary>
    /// Finds the installation date recorded for the license key in the common store.
    /// </summary>
    private bool FindRegisteredKey(string magicKey, string licenseKey,
      out string strInstalledDate, out string keyDates, out string errorMessage)
    {
      // Same lookup as the registry version, reading the list from the common store entry under
      // magicKey and logging at info level; duplicate keys resolve to the last dated pair.
      bool bRet = false;
      errorMessage = string.Empty;
      strInstalledDate = string.Empty;
      keyDates = string.Empty;
      keyDates = QlmLicenseLib.IsCommonStore.ReadData(magicKey, REG_KEY_INSTALLED_DATE1);

      // A list at or over the size limit is returned undecoded for the caller's length check.
      if (!string.IsNullOrEmpty(keyDates) && keyDates.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
      {
        LogInfo(string.Format("FindRegisteredKey - Looking for key: {0}", licenseKey));
        LogInfo(string.Format("FindRegisteredKey - Found data: {0}", keyDates));

        keyDates = DecodeDate(keyDates);

        LogInfo(string.Format("FindRegisteredKey - Decoded data: {0}", keyDates));

        char[] delimiters = new char[] { ';' };
        string[] keys = keyDates.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

        foreach (string subKey in keys)
        {
          delimiters = new char[] { ',' };
          string[] entries = subKey.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
          if (entries.Length > 0)
          {
            string entry = entries[0];
            if (string.Compare(entry, licenseKey, true) == 0)
            {
              if (entries.Length > 1)
              {
                strInstalledDate = entries[1];
                LogInfo(string.Format("FindRegisteredKey - Found date: {0}", strInstalledDate));
                bRet = true;
              }
            }
            else
            {
              LogInfo(string.Format("FindRegisteredKey - Keys do not match: {0} <> {1}", entry, licenseKey));
            }
          }
        }
      }
      else
      {
        LogInfo("FindRegisteredKey - No installed date found.");
      }

      return bRet;
    }

    /// <summary>
    /// Finds the installation date for the license key, or the default installation date, in the common store.
    /// </summary>
    private bool FindRegisteredKeyEx(string licenseKey, string magicKey, string licenseKey1,
      out string installedDate, out string keyDates, out string errorMessage)
    {
      // Falls back to the default installed-date entry when the key isn't listed; there is no
      // per-user fallback here, and every path returns false, so callers use installedDate.
      installedDate = string.Empty;
      keyDates = string.Empty;
      if (!FindRegisteredKey(magicKey, licenseKey, out installedDate, out keyDates, out errorMessage))
      {
        installedDate = QlmLicenseLib.IsCommonStore.ReadData(magicKey, REG_KEY_INSTALLED_DATE);
        if (!string.IsNullOrEmpty(installedDate))
        {
          installedDate = DecodeDate(installedDate);
          LogInfo(string.Format("FindRegisteredKeyEx - Found default key and installed date: {0}.", installedDate));
          return false;
        }
      }
      return false;
    }

    /// <summary>
    /// Stores the date the product last ran in the common store.
    /// </summary>
    private void StoreLastRanDate(string magicKey, string strDateNow, bool persistData)
    {
      // The encoded date is built even when persistData is false; any store error text is appended
      // to the log line.
      string encodedDate = EncodeDate(strDateNow);
      string storeError = string.Empty;
      if (persistData)
      {
        QlmLicenseLib.IsCommonStore.WriteData(magicKey, REG_KEY_LAST_DATE_RAN, encodedDate, out storeError);
      }
      else
      {
        LogInfo("ProcessDemoLicense - Last Ran Date is not persisted.");
      }
      string strLog = string.Format("ProcessDemoLicense - Set Last Ran Date to: {0}. {1}", strDateNow, storeError);
      LogInfo(strLog);
    }
    #endregion

    #region Process Demo Licence Key (Non Windows)
    /// <summary>
    /// Process Demo Licence Key (used by non Windows OS)
    /// </summary>
    private bool ProcessDemoLicense(LicenseEngineBase licEngine, string licenseKey,
        bool skipWrites,
      out string errMsg)
    {
      string sMsg = string.Empty;  // Message buffer

      errMsg = string.Empty;

      // This Lock object is used to ensure that only one thread changes these stored settings
      // It essentially prevents multiple product sessions competing for these values
      // from interfering with each other.
      object lockObject = lockProcessDemo;

      bool lockTaken = false;

      try
      {
        // Same flow as the Windows version but against the common store, without per-user
        // mirroring and without the extra subkey write.
        System.Threading.Monitor.Enter(lockObject, ref lockTaken);

        int numDaysUsed = 0;
        bool firstTime = false;
        bool persistData = true;
        // Starts empty, so the store path is the persistence key itself.
        string magicKey = string.Empty;
        DateTime dateNow = DateTimeNow;

        LogInfo(Res_Processing_DemoLicense);

        if (string.IsNullOrEmpty(persistenceKey) || skipWrites)
        {
          LogInfo(string.Format("Using stored persistence key in license manager, length={0}, skipWrites={1}, ExpirationDateTime={2}",
            (persistenceKey ?? string.Empty).Length, skipWrites, SimulatedDateTime.ToShortDateString()));
          persistData = false;
        }
        else
        {
          LogInfo("Not using stored persistence key in license manager.");
        }

        magicKey += persistenceKey;

        string ProdName = productName;

        string sInstalledDate = string.Empty;
        string keyDates = string.Empty;

        if (persistData)
        {
          FindRegisteredKeyEx(licenseKey, magicKey, licenseKey, out sInstalledDate, out keyDates, out errMsg);
        }

        // Read on every call, even when persistData is false.
        string sLastDateRan = QlmLicenseLib.IsCommonStore.ReadData(magicKey, REG_KEY_LAST_DATE_RAN);
        DateTime installedDate = DateTime.MinValue;
        DateTime lastDateRan = DateTime.MinValue;
        string sDateNow = dateNow.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);

        if (string.IsNullOrEmpty(sInstalledDate))
        {
          firstTime = true;
          sInstalledDate = DateTimeToODBCString(dateNow);
          string strKey;
          // Worked example as on Windows: no list gives KEY,now; an existing list gets ;KEY,now
          // appended; a list over the limit is replaced by the bare date, written under the same
          // entry name as the list.
          if (string.IsNullOrEmpty(keyDates))
            strKey = string.Format("{0},{1}", licenseKey, sInstalledDate);
          else if (keyDates.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
            strKey = sInstalledDate;
          else
            strKey = string.Format("{0};{1},{2}", keyDates, licenseKey, sInstalledDate);

          string strInstalled = EncodeDate(strKey);
          LogInfo(string.Format("Storing installation date: licenseKey={0}, data={1}, encoded data={2}.", licenseKey, strKey, strInstalled));
          if (persistData)
          {
            string storeError;
            QlmLicenseLib.IsCommonStore.WriteData(magicKey, REG_KEY_INSTALLED_DATE1, strInstalled, out storeError);
          }
          LogInfo(string.Format("Storage key does not exist.  Writing installation date key against license key {0}.  Installed Date: {1}.", licenseKey, sInstalledDate));

          // Update remaining days to days of evaluation itself
          daysLeft = duration;
          // On first use the last-run date equals the installed date, so the current date gets
          // stored below.
          sLastDateRan = sInstalledDate;
        }
        else
        {
          sLastDateRan = DecodeDate(sLastDateRan);
          LogInfo(string.Format("Installed date found: {0}.", sInstalledDate));
          // A missing last-run date falls back to the installed date, so the tampering test
          // compares against first use.
          if (string.IsNullOrEmpty(sLastDateRan))
          {
            sLastDateRan = sInstalledDate; // installed date if last used date is invalid
          }
          LogInfo(string.Format("Last Ran Date: {0}.", sLastDateRan));
        }

        LogInfo(string.Format("Installation date: {0}.", sInstalledDate));
        if (ParseDate(sInstalledDate, out installedDate) == false)
        {
          sMsg = string.Format(MelleVioRes.Res_EvalInvalidDate, sInstalledDate);
          LogError(sMsg);
          errMsg = sMsg;
          DisableStatus((int)ELicenseStatus.LS_TAMPERED);
          return false;
        }
        installationDate = installedDate;

        LogInfo(string.Format("Date last used: {0}.", sLastDateRan));
        if (ParseDate(sLastDateRan, out lastDateRan) == false)
        {
          sMsg = string.Format(MelleVioRes.Res_EvalInvalidDate, sLastDateRan);
          LogError(sMsg);
          errMsg = sMsg;
          DisableStatus((int)ELicenseStatus.LS_TAMPERED);
          return false;
        }

        // Same rule as on Windows: beyond the grace period it is tampering, within it the stored
        // date is left as it is.
        if (firstTime == false && lastDateRan > dateNow)
        {
          LogInfo(string.Format("Last Ran Date: Handle tampering: dateUsedLast={0}, dateNow={1}", lastDateRan.ToShortDateString(), dateNow.ToShortDateString()));
          TimeSpan ts = lastDateRan - dateNow;

          if (ts.TotalDays > DateTamperingGracePeriod)
          {
            sMsg = string.Format(MelleVioRes.Res_DateTampered, ProdName, ProdName);
            LogError(sMsg);
            errMsg = sMsg;
            DisableStatus((int)ELicenseStatus.LS_TAMPERED);
            return false;
          }
        }
        else
        {
          // Moves the stored last-run date forward only on first use or when it isn't ahead of
          // now.
          StoreLastRanDate(magicKey, sDateNow, persistData);
        }

        // Truncated whole days since first use.
        if (installedDate == DateTime.MinValue)
          numDaysUsed = 0;
        else
          numDaysUsed = (int)(dateNow - installedDate).TotalDays;
        bool isExpired = false;

        // If we are in evaluation mode, we check number of days used
        if (duration > 0)
        {
          // Same initial value as on Windows: cleared only when the expiry date gives fewer days
          // than the duration.
          isExpired = true;
          daysLeft = duration - numDaysUsed;
          if (numDaysUsed >= duration)
          {
            sMsg = string.Format(MelleVioRes.Res_LicenseDurationExpired,
              duration, ProdName, numDaysUsed);
            LogInfo(Res_Invalid_License + sMsg);
            errMsg = sMsg;
            DisableStatus((int)ELicenseStatus.LS_EXPIRED);
            return false;
          }
        }

        // IF this is a license key, then we check the date on expiryDate
        if (licEngine != null)
        {
          if (expiryDate != DateTime.MinValue)
          {
            // Smaller of the duration count and the expiry count is kept when both apply.
            int days = GetDaysLeft(dateNow);

            // if both are set, we take the LEAST NUMBER
            if (duration > 0)
            {
              if (days < daysLeft)
              {
                daysLeft = days;
                isExpired = false;
              }
            }
            else
              daysLeft = days;
          }
        }

        if (isExpired)
        {
          LogInfo(MelleVioRes.Res_LicensedateExpire + sMsg);
          errMsg = sMsg;
        }
        else
        {
          if (licEngine != null)
          {
            DateTime eDate = licEngine.ExpirationDate;

            if (eDate != DateTime.MinValue)
            {
              string eDateStr = eDate.ToString(LicenseDataEx.b("120,117,125,43,107,43,102,102,110,102,120,100,101,64,119,119,111,121,113"));
              // An expired date sets LS_EXPIRED but the method still returns true; this message
              // and the final one are logged at error level.
              if (daysLeft <= 0)
              {
                sMsg = string.Format(MelleVioRes.Res_LicenseDateExpired, expiryDate.ToShortDateString());
                DisableStatus((int)ELicenseStatus.LS_EXPIRED);
              }
              else
              {
                // This license expires on {0}.
                sMsg = string.Format(MelleVioRes.Res_EvalExpiryDateWarning, ProdName, eDateStr);
              }
              LogError(sMsg);
            }
          }
          else  // No license manager, no expiry date indicated
          {
            sMsg = string.Format(MelleVioRes.Res_DemoVersion, ProdName);
            LogInfo(sMsg);
          }
          errMsg = sMsg;
        }
      }
      finally
      {
        if (lockTaken)
          System.Threading.Monitor.Exit(lockObject);
      }

      LogError(Res_OK_ProcessDemo);
      return true;
    }
    #endregion // process demo license keys

    #region Create License Keys
    /// <summary>
    /// Creates an evaluation license key, or a generic one when no expiry is given.
    /// </summary>
    public string CreateLicenseKey(DateTime dtExpiryDate, int nExpiryDuration)
    {
      // No expiry date and a duration of -1 make a generic key, anything else an evaluation key;
      // both are refused unless AllowGenericKeys is on, and then an empty string comes back.
      ELicenseType eLicenseType = ELicenseType.EvaluationLicense;
      if (dtExpiryDate == DateTime.MinValue && nExpiryDuration == -1)
        eLicenseType = ELicenseType.GenericLicense;
      return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, eLicenseType, null);
    }

    public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
    {
      // Key of the given type with no expiry, one license and no features.
      return CreateLicenseKeyEx2(DateTime.MinValue, -1, 1, eLicenseType, computerID);
    }

    public string CreateLicenseKeyEx2(DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
    {
      return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
    }

    public string CreateLicenseKeyEx3(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
    {
      int[] featureSets = new int[MAX_FEATURE_SETS];
      // features fills set 0; sets 1 to 3 stay zero.
      featureSets[0] = features;
      return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featureSets);
    }

    /// <summary>
    /// Generates one key for the defined product with the chosen engine; status becomes
    /// LS_VALID_KEY when a key came back, and LS_INVALID_KEY when none did or the type was refused.
    /// </summary>
    public string CreateLicenseKeyEx4(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
    {
      string licenseKey = string.Empty;
      ArrayList keys;

      // Random number in [0, int.MaxValue); only its first decimal digit is kept, so 734 gives
      // seed 7.
      int seed = RandomNumberGenerator.GetInt32(int.MaxValue);
      string keySeed = string.Format("{0}", seed);
      keySeed = keySeed.Substring(0, 1);

      if (!allowGenericKeys)
      {
        if (eLicenseType == ELicenseType.EvaluationLicense || eLicenseType == ELicenseType.GenericLicense)
        {
          status = (int)ELicenseStatus.LS_INVALID_KEY;
          return string.Empty;
        }
      }

      // Creation picks the engine from engineVersion alone, as there is no key yet to test for a
      // V6 prefix.
      if (engineVersion != LATEST_ENGINE_VERSION)
      {
        LicenseEngineV5 licEngine = new LicenseEngineV5() { LicenseManager = this };
        licEngine.CreateLicense(keySeed, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
        // Keeps the caller's array itself, so GetFeaturesToEnable sees later changes to it.
        featuresToEnable = features;
        keys = licEngine.GenerateKeys(1);
      }
      else
      {
        LicenseEngine licEngine = new LicenseEngine() { LicenseManager = this };
        licEngine.CreateLicense(keySeed, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID);
        featuresToEnable = features;
        keys = licEngine.GenerateKeys(1);
      }

      if (keys.Count > 0)
      {
        // Only the first generated key is used; GenerateKeys was asked for one.
        licenseKey = (string)keys[0];
        status = (int)ELicenseStatus.LS_VALID_KEY;
      }
      else
      {
        status = (int)ELicenseStatus.LS_INVALID_KEY;
      }
      return licenseKey;
    }

    public string CreateLicenseKeyEx5(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
    {
      // features is a text list such as 0:1,0:4;2:8, which ProcessFeatures turns into the sets 5,
      // 0, 8, 0.
      int[] featureSets = ProcessFeatures(features);
      return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featureSets);
    }
    #endregion

    #region Features and Status
    /// <summary>
    /// featureSet must be below MAX_FEATURE_SETS and not negative, as a negative index throws. A
    /// feature above 1 must be even and not larger than the integer value of
    /// ELicenseStatus.LS_MACHINE. Every bit of feature must be set: with mask 6, feature 4 is
    /// enabled, 3 is refused as odd, and 0 matches any mask.
    /// </summary>
    public bool IsFeatureEnabled(int featureSet, int feature)
    {
      if (featureSet >= MAX_FEATURE_SETS || features == null)
        return false;

      if (feature > 1)
      {
        if (feature > (int)ELicenseStatus.LS_MACHINE || feature % 2 != 0)
          return false;
      }

      return (features[featureSet] & feature) == feature;
    }

    /// <summary>
    /// A status of 0, as after ClearValidationResults, tests as invalid, because CheckStatus
    /// matches 0 against the first failure flag.
    /// </summary>
    public bool IsValid()
    {
      bool bRet = false;

      if (CheckStatus(status, ELicenseStatus.LS_INVALID_KEY) ||
        CheckStatus(status, ELicenseStatus.LS_PRODUCT) ||
        CheckStatus(status, ELicenseStatus.LS_VERSION) ||
        CheckStatus(status, ELicenseStatus.LS_MACHINE) ||
        CheckStatus(status, ELicenseStatus.LS_UNINITIALIZED) ||
        CheckStatus(status, ELicenseStatus.LS_TAMPERED))
      {
        bRet = false;
      }
      else if (CheckStatus(status, ELicenseStatus.LS_EVAL))
      {
        // An evaluation is valid until LS_EXPIRED is set.
        bRet = !CheckStatus(status, ELicenseStatus.LS_EXPIRED);
      }
      else
      {
        bRet = true;
      }

      return bRet;
    }

    /// <summary>
    /// Out-of-range or negative sets are caught and read as 0, while IsFeatureEnabled rejects only
    /// sets of 4 or more.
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
    /// Reads the masks from the last key creation, with 0 for a missing array or set.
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
    /// Sets of 4 or more are ignored and a negative set throws; a missing array is created first,
    /// so this works before any validation.
    /// </summary>
    public void SetFeature(long featureSet, int featureVal)
    {
      if (featureSet >= MAX_FEATURE_SETS)
        return;

      if (features == null)
        features = new int[MAX_FEATURE_SETS];

      features[featureSet] = featureVal;
    }

    public uint ValidateFile(string file, string password)
    {
      return 0;
    }

    public int GetStatus()
    {
      // Same value as the Status property.
      return status;
    }

    /// <summary>
    /// Leaves features, licenseType and installationDate as they are; with status 0, CheckStatus
    /// matches every flag, so IsEvaluation reads true and IsValid false until the next validation.
    /// </summary>
    public void ClearValidationResults()
    {
      expiryDate = DateTime.MinValue;
      numLicenses = 1;
      status = 0;
      duration = -1;
      daysLeft = -1;
    }
    #endregion

    #region Date Conversion

    private string DateTimeToODBCString(DateTime dt)
    {
      // Same format and culture that ParseDate tries first, so stored dates read back without the
      // fallback parser.
      return dt.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
    }
    #endregion Date Conversion

    #region Running from IDE?
    /// <summary>
    /// Is Running in IDE
    /// </summary>
    /// <returns></returns>
    private bool IsRunningInIDE()
    {
      return IsRunningInIDE2();
    }

    /// <summary>
    /// Is Running in IDE (2)
    /// </summary>
    /// <returns></returns>
    private bool IsRunningInIDE2()
    {
      // Scans the process command line for a fixed set of substrings; any one present, including a
      // bare -v anywhere in the arguments, returns true.
      string str = Environment.CommandLine;

      return ((str.IndexOf(LicenseDataEx.b("171,173,42,123,125,165,122,170,124,166,121,169,45,169,179,190,170,179,171,191,120,169")) != -1)
        || (str.IndexOf(LicenseDataEx.b("171,173,42,125,125,165,122,170,124,166,121,169,45,169,179,190,170,179,171,191,120,169")) != -1)
        || (str.IndexOf(LicenseDataEx.b("171,173,42,121,125,170,165,165,122,166,42,121,122,120,170,120,120,45,171,169,191,119,120,165")) != -1)
        || (str.IndexOf(LicenseDataEx.b("171,173,42,126,125,168")) != -1)
        || (str.IndexOf("-v") != -1)
        || (str.IndexOf(LicenseDataEx.b("90,190,191,192,123,170,190,171,123,169,190,121,123,190,189,191,190,121,166,123,170,191,189,190,93,190,180,190,168,190,170,166,45,121,191,167,102,170,189,165,122,170,191,42,45,45,123,122,189,166,120,45")) != -1)
        || (str.IndexOf(LicenseDataEx.b("171,173,42,122,122,190,120")) != -1)
        || (str.IndexOf(LicenseDataEx.b("90,190,191,192,123,170,190,171,123,169,190,121,123,166,170,120,166,170,122,166,45,121,191,167,102,170,189,165,122,170,191,42,45,45,123,122,189,166,120,45")) != -1)
        );
    }

    #endregion


    #region Log files

    /// <summary>
    /// Opens the log file for appending.
    /// </summary>
    internal bool OpenLogFile(string filename)
    {
      // Opens or creates the file, lets other processes read it, and seeks to the end so writes
      // append; failures print to the console and return false.
      bool bRet = false;

      try
      {
        // Assigns the shared static stream, so the file opened here serves every instance.
        fsLogFile = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        if (fsLogFile != null)
        {
          fsLogFile.Seek(0, SeekOrigin.End);
          bRet = true;
          // LogInfo calls back into WriteLog, which finds the stream already set and doesn't
          // reopen it.
          LogInfo("Log file opened.");
        }
      }
      catch (Exception ex)
      {
        Console.WriteLine(ex.Message);
      }
      return bRet;
    }

    /// <summary>
    /// Log an ERROR message
    /// </summary>
    internal void LogError(string strMsg)
    {
      // Writes only when CheckStatus(logLevel, 4) holds, that is when the bits of one value are
      // all in the other.
      if (CheckStatus(logLevel, 4))
        WriteLog(strMsg);
    }

    /// <summary>
    /// Log a WARNING message
    /// </summary>
    internal void LogWarning(string strMsg)
    {
      // Passes with the default logLevel of 10, since 10 & 2 is 2.
      if (CheckStatus(logLevel, 2))
        WriteLog(strMsg);
    }

    /// <summary>
    /// Log an INFORMATION message
    /// </summary>
    internal void LogInfo(string strMsg)
    {
      // Needs bit 1 in logLevel, or a logLevel whose bits all lie in 1.
      if (CheckStatus(logLevel, 1))
        WriteLog(strMsg);
    }

    /// <summary>
    /// Writes a message to the log file
    /// </summary>
    internal void WriteLog(string strMsg)
    {
      byte[] bytes;

      // If the log file path is empty, then skip logging
      if (string.IsNullOrEmpty(logFile))
        return;

      // Only the first write in the process opens a file; after that the static stream is reused.
      if (fsLogFile == null)
      {
        // Create the path or use fallback
        string defaultLogFile = logFile;
        // When the configured file can't be opened, name-timestamp.ext in the same folder is tried
        // and becomes LogFile if it opens.
        Boolean IsValid = OpenLogFile(defaultLogFile);
        if (!IsValid)
        {
          string strFolder = Path.GetDirectoryName(defaultLogFile);
          string strExt = Path.GetExtension(defaultLogFile);
          string strFilename = Path.GetFileNameWithoutExtension(defaultLogFile);
          // generate date time
          string strNewFile = String.Format("{0}-{1}{2}", strFilename, DateTime.Now.ToString(FILENAME_DATE_FMT,
                                                                            CultureInfo.InvariantCulture), strExt);
          string strFinalPath = Path.Combine(strFolder, strNewFile);

          // check again to see if valid
          if (OpenLogFile(strFinalPath))
          {
            logFile = strFinalPath;
          }
        }
      }

      if (fsLogFile != null)
      {
        DateTime t = DateTime.Now;
        string strFinal = string.Empty;
        // The line timestamp uses the current culture's default format, unlike the stored dates.
        strFinal = t.ToString();
        strFinal += "    ";
        strFinal += strMsg;
        strFinal += "\r\n";
        // ASCII gives one byte per character for plain text, which is why the string's length
        // serves as the byte count; other characters become question marks.
        bytes = System.Text.Encoding.ASCII.GetBytes(strFinal);

        fsLogFile.Write(bytes, 0, strFinal.Length);

        // Flushed after every line so the log reaches the file even if the process stops.
        fsLogFile.Flush();
      }
    }
    #endregion
    #region Feature related

    private string EncodeDatePlain(string date)
    {
      // Returns its input unchanged.
      return date;
    }

    /// <summary>
    /// Splits on commas and semicolons into set:feature pairs and ORs each feature into its set, so
    /// repeated sets combine: 0:1,0:4;2:8 gives 5, 0, 8, 0. Malformed, non-numeric or out-of-range
    /// pairs are skipped; a null list throws.
    /// </summary>
    private int[] ProcessFeatures(string featureList)
    {
      string[] arrayList;
      int n;

      char[] delimiters = new char[] { ',', ';' };
      char[] delimColon = new char[] { ':' };
      arrayList = featureList.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
      int[] newArray = new int[MAX_FEATURE_SETS];
      for (n = 0; n < arrayList.Length; n++)
      {
        string str = arrayList[n];
        try
        {
          string[] subStr = str.Split(delimColon, StringSplitOptions.RemoveEmptyEntries);
          int set = Convert.ToInt32(subStr[0]);
          int feature = Convert.ToInt32(subStr[1]);
          // Bitwise operator OR to allow multiple keys supplying features...
          newArray[set] |= feature;
        }
        catch
        {
        }
      }
      return newArray;
    }
    #endregion

    #region Encode/Decode Registry Values
    /// <summary>
    /// Shifts each character after the first by GetRegistryNumber of the plain text before it,
    /// which reads only two characters, so from the third character on the shift is constant. For
    /// A7xy: A stays, 7 (55) plus 65 gives 120, and x and y each get 65 + 7 = 72 added. Empty input
    /// gives an empty string.
    /// </summary>
    private string EncodeDate(string val)
    {
      if (string.IsNullOrEmpty(val))
        return string.Empty;

      int length = val.Length;
      StringBuilder sb = new StringBuilder(2 * length + 1);
      int pos = 0;

      sb.Insert(pos, val[pos]);
      pos++;

      for (int n = 1; n < length; n++)
      {
        int nLen = GetRegistryNumber(val.Substring(0, n));
        int c = val[n];
        int actualAscii = nLen + c;
        sb.Insert(pos, (char)actualAscii);
        pos++;
      }

      string result = sb.ToString();
      // The result is decoded and compared; a character pushed past the char range, for instance,
      // breaks the round trip and throws instead of storing text that can't be read back.
      if (string.Compare(DecodeDate(result), val, false) != 0)
      {
        throw new Exception(Res_Not_Invertible);
      }
      return result;
    }
    #endregion // Encode

    #region Decode Date
    /// <summary>
    /// Inverts EncodeDate: the text decoded so far is exactly the prefix the encoder used, so
    /// subtracting GetRegistryNumber of it restores each character; for A7xy, 120 minus 65 gives 7
    /// again and later characters lose 72. Empty input gives an empty string.
    /// </summary>
    private string DecodeDate(string str)
    {
      StringBuilder sb;

      if (string.IsNullOrEmpty(str))
        return string.Empty;

      int length = str.Length;

      sb = new StringBuilder(length + 1);
      int pos = 0;

      sb.Insert(pos, str[pos]);
      pos++;

      for (int n = 1; n < length; n++)
      {
        int c = str[n];
        // Rebuilt every step; its first n characters are the plain prefix the encoder saw.
        string decoded = sb.ToString();
        int v1 = GetRegistryNumber(decoded.Substring(0, n));
        sb.Insert(pos, (char)(c - v1));
        pos++;
      }
      return sb.ToString();
    }

    #endregion

    #region GetRegistryNumber
    /// <summary>
    /// Get The String (Registry) Number
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    int GetRegistryNumber(string key)
    {
      // Sums at most the first two characters: a digit adds its numeric value, any other character
      // its code. A7 gives 65 + 7 = 72, 12 gives 3, and an empty key gives 0.
      int registryKey = 0;
      int n;

      int length = key.Length;
      if (length > 2)
        length = 2;

      for (n = 0; n < length; n++)
      {
        char ch = key[n];

        if (Char.IsDigit(ch))
          registryKey += Convert.ToInt32(ch.ToString());
        else
          registryKey += ch;
      }
      return registryKey;
    }
    #endregion


    #region Check Status
    private bool CheckStatus(int nVal1, ELicenseStatus a)
    {
      // Casts the enum flag and defers to the integer form.
      int nVal2 = (int)a;
      return CheckStatus(nVal1, nVal2);
    }


    private bool CheckStatus(int nVal1, int nVal2)
    {
      // True when either value's bits are all contained in the other: (5, 4) and (4, 5) hold
      // because 5 & 4 is 4, (5, 2) fails because 5 & 2 is 0, and (0, x) holds for every x because
      // 0 & x is 0.
      if ((nVal1 & nVal2) == nVal1 || ((nVal1 & nVal2) == nVal2))
      {
        return true;
      }

      return false;
    }
    #endregion
    #endregion
    #endregion
  }
}
