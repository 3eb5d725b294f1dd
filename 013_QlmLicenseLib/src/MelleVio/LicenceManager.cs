using Microsoft.Win32;
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Versioning;
using System.Text;
namespace MelleVio
{
 /// <summary>
 /// The Quick License Manager Engine.
 /// This class defines a Quick License Manager Product and provides methods to generate and validate license keys.
 /// </summary>
 /// 
 [Serializable()]
 public class LicenceManager
 {
  private const int MACHINE_CHECKSUM_LENGTH = 8;
  private const int MAX_FEATURE_SETS = 4;
  private static readonly string REG_KEY_INSTALLED_DATE;
  private static readonly string REG_KEY_INSTALLED_DATE1;
  private static readonly string REG_KEY_LAST_DATE_RAN;
  private static readonly string REG_KEY_INPROC_SERVER32;
  private static readonly string LATEST_ENGINE_VERSION;
  private const int MAX_TRIAL_KEYS_REGISTRY_SIZE = 4096;
  private static readonly string DATE_FMT;
  private static readonly string DATE_TIME_FMT;
  private static readonly string FILENAME_DATE_FMT;
  private static ELicenseType[] v6Prefixes;
  // variables
  private int status;
  private int productID;
  private int majorVersion;
  private int minorVersion;
  private int[] features;
  private int[] featuresToEnable;
  private string encryptionKey;
  private string productName;
  private string persistenceKey;
  private int daysLeft = -1;
  private int duration = -1;
  private DateTime expiryDate = DateTime.MinValue;
  private DateTime installationDate = DateTime.MinValue;
  private string logFile;
  private string machineIDCheckSum;
  private ELicenseType licenseType;
  private int numLicenses = 1;
  private int dateTamperingGracePeriod = 1;
  private string engineVersion = LATEST_ENGINE_VERSION;
  private int logLevel = 7;
  private bool backwardCompatible = true;
  private bool allowGenericKeys = false;
  private bool evaluationPerUser = true;
  private string privateKey = string.Empty;
  private string publicKey = string.Empty;
  private DateTime simulatedDateTime = DateTime.MinValue;
  private bool expiryDateRoundHoursUp = true;
  private static FileStream fsLogFile = null;
  private static object lockProcessDemo = new object();

  public LicenceManager()
  {
  }

  /// <summary>
  /// Resets the E-Licence Manager object to its default values.
  /// </summary>
  public void LicenseManager()
  {
   status = 8;
   productID = 0;
   majorVersion = 0;
   minorVersion = 0;
   features = new int[MAX_FEATURE_SETS];
   encryptionKey = string.Empty;
   expiryDate = DateTime.MinValue;
   licenseType = ELicenseType.PermanentGeneric;
   numLicenses = 1;
   installationDate = DateTime.MinValue;
   daysLeft = -1;
   productName = string.Empty;
   engineVersion = LATEST_ENGINE_VERSION;
   persistenceKey = string.Empty;
   machineIDCheckSum = string.Empty;
   backwardCompatible = true;
   evaluationPerUser = true;
   allowGenericKeys = false;
   privateKey = string.Empty;
   publicKey = string.Empty;
   logFile = string.Empty;
  }
  
  /// <summary>
  /// Returns if the current license is an evaluation license or not.
  /// </summary>
  public bool IsEvaluation
  {
   get
   {
    return FlagIsSet(status, 4);
   }
  }
  
  /// <summary>
  /// Sets the Evaluation validity Period in days.
  /// </summary>
  public int Duration
  {
   get
   {
    return duration;
   }
   set
   {
    duration = value;
   }
  }

  /// <summary>
  /// Sets the Features for the current License Engine Object.
  /// </summary>
  public int[] Features
  {
   get
   {
    return features;
   }
   set
   {
    features = value;
   }
  }

  /// <summary>
  /// Returns the Product ID of the current product.
  /// </summary>
  public int ProductID { get { return productID; } }
  
  /// <summary>
  /// Returns the Product Major Version for the current product.
  /// </summary>
  public int MajorVersion { get { return majorVersion; } }

  /// <summary>
  /// Returns the Product Minor Version for the current product.
  /// </summary>
  public int MinorVersion { get { return minorVersion; } }

  /// <summary>
  /// Returns the days to license expiry.
  /// </summary>
  public int DaysLeft
  {
   get
   {
    return daysLeft;
   }
   set
   {
    daysLeft = value;
   }
  }
  
  /// <summary>
  /// Returns the expiration date for the license
  /// </summary>
  public DateTime ExpiryDate
  {
   get
   {
    return expiryDate;
   }
   set
   {
    expiryDate = value;
   }
  }
  
  /// <summary>
  /// Returns the first installed date for the product.
  /// </summary>
  public DateTime InstallationDate
  {
   get
   {
    return installationDate;
   }
   set
   {
    installationDate = value;
   }
  }
  
  /// <summary>
  /// Sets or Gets the Log File Name for this engine. The Log File Name should be a Fully Qualified File Path Name.
  /// </summary>
  public string LogFile
  {
   get
   {
    return logFile;
   }
   set
   {
    logFile = value;
   }
  }

  /// <summary>
  /// Sets or Gets the License Engine Version for this engine. This determines the mode of compatability with previous versions of the license engine
  /// </summary>
  public string Version
  {
   get
   {
    return engineVersion;
   }
   set
   {
    engineVersion = value;
   }
  }

  /// <summary>
  /// Get/Set the License Type for this license.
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
  
  /// <summary>
  /// Sets the number of licenses for the license key.
  /// </summary>
  public int NumberOfLicenses
  {
   get
   {
    return numLicenses;
   }
   set
   {
    numLicenses = value;
   }
  }
  
  /// <summary>
  /// Gets the Persistence key of current Product.
  /// </summary>
  public string GUID
  {
   get
   {
    return persistenceKey;
   }
  }
  
  /// <summary>
  /// Returns the encryption key for the license validation.
  /// </summary>
  public string EncryptionKey
  {
   get
   {
    return encryptionKey;
   }
  }

  /// <summary>
  /// Returns the if backward compatibility is enabled for product validation lkeys.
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

  /// <summary>
  /// Returns the if generic validation lkeys are allowed to be used for products.
  /// </summary>
  public bool AllowGenericKeys
  {
   get
   {
    return allowGenericKeys;
   }
   set
   {
    allowGenericKeys = value;
   }
  }

  /// <summary>
  /// Returns if trial period persists across multiple users of the same computer. Only used for trial licenses
  /// </summary>
  public bool EvaluationPerUser
  {
   get
   {
    return evaluationPerUser;
   }
   set
   {
    evaluationPerUser = value;
   }
  }

  /// <summary>
  /// Sets the PublicKey, private key pair for V7 licenses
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

  /// <summary>
  /// Sets the PublicKey, private key pair for V7 licenses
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

  /// <summary>
  /// Returns the Status Code from a Validated License Key
  /// </summary>
  public int Status
  {
   get
   {
    return status;
   }
   set
   {
    status = value;
   }
  }

  /// <summary>
  /// Allows to adjust the Date Tampering (earlier installation date) grace period. By default 1 day (24 hours)
  /// </summary>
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
  /// Defines the product that the License Engine has been coded to release a License Key for. The product is defined using this method.
  /// </summary>
  /// <param name="productID">Product Identifier used as an extra validation mechanism </param>
  /// <param name="productName">Product Name used to identify the application that this Licnse Key is valid for</param>
  /// <param name="majorVersion">Product Major Version used to indentify the Major product version this License key is valid for</param>
  /// <param name="minorVersion">Product Minor Version used to indentify the Minor product version this License key is valid for</param>
  /// <param name="encryptionKey">The Encryption Key used to encrypt the License Key Text. This must be the same as that used to generate the keys</param>
  /// <param name="persistenceKey">The Persistence Key used to store license information in the registry</param>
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
  /// Validates a Specific License Key and returns the relevant License Status and Information in the License Engine.
  /// </summary>
  /// <param name="licenseKey">License Key to be validated.</param>
  /// <returns>True if the License Key was validated</returns>
  public bool ValidateLicense(string licenseKey, out string errMsg)
  {
   errMsg = string.Empty;
   string computerID = string.Empty;
   ELicenseType licenseType = ELicenseType.PermanentActivation;
   bool generic = false;
   LicenseKeyAnalyzer.AnalyseLicenseKeyEx(licenseKey, ref licenseType, ref generic);
   if (licenseType == ELicenseType.PermanentComputerName)
   {
    computerID = MachineID.MachineIdentifier();
   }
   return ValidateLicenseEx(licenseKey, computerID, out errMsg);
  }

  /// <summary>
  /// Validates a Specific License Key and returns the relevant License Status and Information in the License Engine
  /// </summary>
  /// <param name="licenseKey">License Key to be validated.</param>
  /// <param name="computerID">Computer ID (GUID or Name) for PermanentComputerID licenses</param>
  /// <returns>True if the License Key was validated</returns>
  public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
  {
   return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
  }

  /// <summary>
  /// Validates a Specific License Key and returns the relevant License Status and Information in the License Engine
  /// </summary>
  /// <param name="licenseKey">License Key to be validated</param>
  /// <param name="computerID">Computer ID (GUID or Name) for PermanentComputerID licenses</param>
  /// <param name="skipWrites">If true Validation engine does not persist install dates or run dates</param>
  /// <param name="skipValidation">If true Validation engine does not check the key against installed date</param>
  /// <returns>True if the License Key was validated</returns>
  public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
  {
   bool bRet = false;
   errMsg = string.Empty;
   features = new int[MAX_FEATURE_SETS];
   if (engineVersion.Contains(StringTable.Get(4105)) && !IsV6LicenseKey(licenseKey))
   {
    LicenseEngineV5 le5 = new LicenseEngineV5();
    if (le5 != null)
    {
     le5.LicenseManager = this;
     bRet = ValidateLicenseKey(le5, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
    }
   }
   else
   {
    LicenseEngine le = new LicenseEngine();
    if (le != null)
    {
     le.LicenseManager = this;
     bRet = ValidateLicenseKey(le, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
     if (bRet)
     {
      engineVersion = LATEST_ENGINE_VERSION;
     }
    }
   }
   return bRet;
  }
  /// <summary>
  /// Checks if a license key is in the current format
  /// </summary>
  /// <param name="licenseKey">License key to check</param>
  /// <returns></returns>
  public static bool IsV6LicenseKey(string licenseKey)
  {
   if (!string.IsNullOrWhiteSpace(licenseKey))
   {
    ushort fileFormatVersion = (ushort)licenseKey[0];
    ELicenseType[] prefixes = v6Prefixes;
    for (int i = 0; i < prefixes.Length; i++)
    {
     if (fileFormatVersion != (ushort)prefixes[i])
     {
      continue;
     }
     return true;
    }
   }
   return false;
  }

  private bool ValidateLicenseKey(LicenseEngineBase le, string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
  {
   bool bRet = true;
   bool generic = false;
   string msg;
   errMsg = string.Empty;
   licenseKey = CaptionNormalizer.Normalize(licenseKey);
   computerID = CaptionNormalizer.Normalize(computerID);
   msg = string.Format(StringTable.Get(4979), licenseKey, computerID);
   LogInfo(msg);
   status = 0;
   UpdateStatusCode(8, false);
   if (string.IsNullOrWhiteSpace(licenseKey))
   {
    return false;
   }
   daysLeft = -1;
   if (le != null)
   {
    msg = string.Format(StringTable.Get(4936), licenseKey);
    LogInfo(msg);
    generic = false;
    LicenseKeyAnalyzer.AnalyseLicenseKeyEx(licenseKey, ref licenseType, ref generic);
    if (!allowGenericKeys)
    {
     if (licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.PermanentGeneric)
     {
      msg = string.Format(Lang.GenericKeysNotAllowed, licenseKey, licenseType.ToString());
      LogError(msg);
      errMsg = msg;
      status = 8;
      return false;
     }
    }
    le.ComputerID = computerID;
    bool loaded = le.LoadLicenseKey(licenseKey, encryptionKey);
    LogInfo(StringTable.Get(4910));
    if (loaded)
    {
     bRet = ExtractLicenseKeyResult(le, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipValidation);
    }
    else
    {
     LogError(StringTable.Get(4879));
     msg = string.Format(Lang.InvalidLicenseKey, licenseKey);
     LogError(msg);
     errMsg = msg;
     status = 8;
     return false;
    }
   }

   if (FlagIsSet(status, ELicenseStatus.EKeyProductInvalid))
   {
    msg = string.Format(Lang.ProductInvalid, licenseKey);
    LogError(StringTable.Get(5102) + msg);
    errMsg = msg;
    bRet = false;
   }
   else if (FlagIsSet(status, ELicenseStatus.EKeyVersionInvalid))
   {
    msg = string.Format(Lang.VersionInvalid, licenseKey);
    LogError(StringTable.Get(5084) + msg);
    errMsg = msg;
    bRet = false;
   }
   else if (FlagIsSet(status, 8))
   {
    msg = string.Format(Lang.InvalidLicenseKey, licenseKey);
    LogError(StringTable.Get(5042) + msg);
    errMsg = msg;
    bRet = false;
   }
   else if (FlagIsSet(status, ELicenseStatus.EKeyMachineInvalid))
   {
    msg = string.Format(Lang.ComputerInvalid, licenseKey);
    LogError(StringTable.Get(5024) + msg);
    errMsg = msg;
    bRet = false;
   }
   else if (FlagIsSet(status, ELicenseStatus.EKeyDemo))
   {
    if (skipValidation)
    {
     if (CalculateDaysLeft(DateTimeNow) <= 0)
     {
      errMsg = string.Format(Lang.LicenseExpired, expiryDate.ToString());
      UpdateStatusCode(64);
     }
    }
    else if (!Debugger.IsAttached)
    {
     bRet = PersistInstalledDateInRegistry(le, licenseKey, skipWrites, out errMsg);
    }
    else
    {
     bRet = PersistInstalledDateInStore(le, licenseKey, skipWrites, out errMsg);
    }
   }
   else if (FlagIsSet(status, ELicenseStatus.EKeyPermanent))
   {
    LogInfo(StringTable.Get(5014));
    msg = string.Empty;
    errMsg = msg;
    bRet = true;
   }
   else
   {
    msg = string.Format(Lang.InvalidLicenseKey, licenseKey);
    LogError(StringTable.Get(4717) + msg);
    errMsg = msg;
    status = 8;
    bRet = false;
   }

   if (FlagIsSet(status, ELicenseStatus.EKeyNeedsActivation))
   {
    msg = string.Format(Lang.KeyRequiresActivation, licenseKey);
    LogInfo(StringTable.Get(4675) + msg);
    errMsg = msg;
    bRet = true;
   }
   LogInfo(StringTable.Get(4662));
   return bRet;
  }

  /// <summary>
  /// Creates a license key for the Product with the specific parameters and returns it.
  /// </summary>
  /// <param name="dtExpiryDate">License Key Expiry Date</param>
  /// <param name="nExpiryDuration">License Key Expiry Duration in days</param>
  /// <returns>Generated License Key</returns>
  public string CreateLicenseKey(DateTime dtExpiryDate, int nExpiryDuration)
  {
   ELicenseType licenseType = ELicenseType.EvaluationGeneric;
   if (dtExpiryDate == DateTime.MinValue && nExpiryDuration == -1)
   {
    licenseType = ELicenseType.PermanentGeneric;
   }
   return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, licenseType, null);
  }
  
  /// <summary>
  /// Creates a Machine or Generic Product Key depending on Value of e
  /// </summary>
  /// <param name="licenseType">Generic License Key Type</param>
  /// <param name="szMCID">Computer ID</param>
  /// <returns>Generated GenericLicense Key</returns>
  /// <example><code>
  /// LicenceManager.CreateLicenseKeyEx((int)ELicenseType.PermanentGeneric, null);
  /// </code>
  /// Creates a Generic Non Expiring License Key
  /// <code>
  /// LicenceManager.CreateLicenseKeyEx((int)ELicenseType.PermanentComputerName, "A17B-390E);
  /// </code>
  /// Creates a License key that will only work on the Computer with the Computer ID of A17B-390E
  /// </example>
  public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
  {
   return CreateLicenseKeyEx2(DateTime.MinValue, -1, 1, eLicenseType, computerID);
  }

  /// <summary>
  /// Creates a license key for the Product with the specific parameters and returns it.
  /// </summary>
  /// <param name="dtExpiryDate">License Key Expiry Date</param>
  /// <param name="nExpiryDuration">License Key Expiry Duration in days</param>
  /// <param name="nNumberofLicenses">Number of licenses for this key</param>
  /// <param name="eLicenseType">License Type for the License Key</param>
  /// <param name="szMCID">Machine Identifier, if Computer Name has been Specified as License Type</param>
  /// <returns>Generated License Key</returns>
  public string CreateLicenseKeyEx2(DateTime dtExpiryDate, int nExpiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID)
  {
   return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
  }

  /// <summary>
  /// Creates a license key for the Product with the specific parameters and returns it.
  /// </summary>
  /// <param name="dtExpiryDate">License Key Expiry Date</param>
  /// <param name="nExpiryDuration">License Key Expiry Duration in days</param>
  /// <param name="nNumberofLicenses">Number of licenses for this key</param>
  /// <param name="eLicenseType">License Type for the License Key</param>
  /// <param name="szMCID">Machine Identifier, if Computer Name has been Specified as License Type</param>
  /// <param name="nFeatureCode">Feature Code to be encrypted in License Key</param>
  /// <returns>Generated License Key</returns>
  public string CreateLicenseKeyEx3(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
  {
   return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, new int[] { features, 0, 0, 0 });
  }
  
  /// <summary>
  /// Creates a license key for the Product with the specific parameters and returns it.
  /// </summary>
  /// <param name="dtExpiryDate">License Key Expiry Date</param>
  /// <param name="nExpiryDuration">License Key Expiry Duration in days</param>
  /// <param name="nNumberofLicenses">Number of licenses for this key</param>
  /// <param name="eLicenseType">License Type for the License Key</param>
  /// <param name="szMCID">Machine Identifier, if Computer Name has been Specified as License Type</param>
  /// <param name="features">Feature Codes to be encrypted in License Key</param>
  /// <returns>Generated License Key</returns>
  public string CreateLicenseKeyEx4(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
  {
   string ret = string.Empty;
   ArrayList keys;
   int seed = new Random().Next();
   string seedStr = string.Format(StringTable.Get(5360), seed);
   seedStr = seedStr.Substring(0, 1);
   if (!allowGenericKeys)
   {
    if (eLicenseType == ELicenseType.EvaluationGeneric || eLicenseType == ELicenseType.PermanentGeneric)
    {
     status = 8;
     return string.Empty;
    }
   }
   if (engineVersion.Contains(StringTable.Get(5331)))
   {
    LicenseEngineV5 le2 = new LicenseEngineV5();
    le2.LicenseManager = this;
    le2.GenerateActivationCodeEx4(seedStr, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration,
        numberOfLicenses, eLicenseType, computerID);
    this.featuresToEnable = features;
    keys = le2.GetGeneratedValidationKeys(1);
   }
   else
   {
    LicenseEngine le = new LicenseEngine();
    le.LicenseManager = this;
    le.GenerateActivationCodeEx4(seedStr, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration,
        numberOfLicenses, eLicenseType, computerID);
    this.featuresToEnable = features;
    keys = le.GetGeneratedValidationKeys(1);
   }
   if (keys.Count > 0)
   {
    ret = (string)keys[0];
    status = 2;
   }
   else
   {
    status = 8;
   }
   return ret;
  }

  /// <summary>
  /// Creates a license key for the Product with the specific parameters and returns it.
  /// </summary>
  /// <param name="dtExpiryDate">License Key Expiry Date</param>
  /// <param name="expiryDuration">License Key Expiry Duration in days</param>
  /// <param name="numberOfLicenses">Number of licenses for this key</param>
  /// <param name="eLicenseType">License Type for the License Key</param>
  /// <param name="computerID">Machine Identifier, if Computer Name has been Specified as License Type</param>
  /// <param name="features">FeatureSet String consisting of x,x,x,x or x1:x2,x3:x4,x5:x6,x7:x8 where x is a valid decimal number</param>
  /// <returns>Generated License Key</returns>
  public string CreateLicenseKeyEx5(DateTime dtExpiryDate, int expiryDuration, int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
  {
   int[] featureSets = SplitFeatureSetString(features);
   return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featureSets);
  }
  
  /// <summary>
  /// Returns any features set in the license key
  /// </summary>
  /// <param name="featureSet">Feature set (0 to 3) to check </param>
  /// <param name="feature">Feature to verify</param>
  /// <returns>True if feature is enabled or false otherwise</returns>
  public bool IsFeatureEnabled(int featureSet, int feature)
  {
   if (featureSet >= MAX_FEATURE_SETS || features == null)
   {
    return false;
   }
   if (feature > 1)
   {
    if (feature > 256 || feature % 2 != 0)
    {
     return false;
    }
   }
   return (features[featureSet] & feature) == feature;
  }

  /// <summary>
  /// Indicates whether the license is valid or not.
  /// </summary>
  /// <returns>True if valid, false if not valid</returns>
  /// <remarks>To determine if the license is valid, the status should be analysed and checked.</remarks>
  public bool IsValid()
  {
   bool ret = false;
   if (!FlagIsSet(status, 8) && !FlagIsSet(status, 16) && !FlagIsSet(status, 32) && !FlagIsSet(status, 256) && !FlagIsSet(status, 1024) && !FlagIsSet(status, 128))
   {
    if (FlagIsSet(status, 4))
    {
     if (!FlagIsSet(status, 64))
     {
      ret = true;
     }
    }
    else
    {
     ret = true;
    }
   }
   return ret;
  }
  
  /// <summary>
  /// Returns the bit set to come up with the required set of features
  /// </summary>
  /// <param name="featureSet">0, 1, 2 or 3 indicating which feature set is to be included in the calculation</param>
  /// <returns>Integer representing the bit set</returns>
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
  /// Returns the bit set representing the features to be enabled, to come up with the required set of features
  /// </summary>
  /// <param name="featureSet">0, 1, 2 or 3 indicating which feature set is to be included in the calculation</param>
  /// <returns>Integer representing the bit set</returns>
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

  /// <summary>	///
  /// Sets the Features in the License Key
  /// </summary>
  /// <param name="featureSet">Feature Set to modify</param>
  /// <param name="featureVal">Value to modify for the Feature Set</param>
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

  public uint ValidateFile(string file, string password)
  {
   return 0;
  }

  /// <summary>
  /// Gets the Status of a License key.
  /// </summary>
  /// <returns>Integer representing the License status</returns>
  public int GetStatus()
  {
   return status;
  }

  /// <summary>
  /// Clears the Validation result.
  /// </summary>
  public void ClearValidationResults()
  {
   expiryDate = DateTime.MinValue;
   daysLeft = -1;
   numLicenses = 1;
   duration = -1;
   status = 0;
  }
  /// <summary>
  /// Gets or sets the simulated Date and Time for this Instance of the License Engine. 
  /// If not set, the results of DateTimeNow will return System.DateTime.Now. 
  /// </summary>
  /// <remarks>If set, the simulated Date and Time will be used for all calculations within the engine.This allows the License Engine to validate and calculate license consumption, expiry and other time based values without needing to rely on the clock time on the local computer.This is important when validating remotely with roaming instances, or where a validated "now" is needed </remarks>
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
  /// Gets or the "now" DateTime for this Instance of the License Engine. If not set (SimulatedDateTime), the results of DateTimeNow will return System.DateTime.Now.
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

  /// <summary>
  /// Gets or sets a value that determines if time to expiry values are rounded to the higher amount of days based on date values that fall within a day e.g 0.3 days to expiry would be reported as 1 day. If this value is true, license expiry dates need to be adjusted to have time values representing the true end of day i.e. the time value should be 23:59:59 as an example to represent 1pm on the 30th of the month (as oppose to the behaviour of not setting this to true where the expiry time value must be 00:00:00 in the previous example.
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

  bool ExtractLicenseKeyResult(LicenseEngineBase licenseEngine, string licenseKey, int keyProductID, int keyMajorVersion, int keyMinorVersion, string encryptionKey, string computerIdStr, bool skipValidation)
  {
   if (!licenseEngine.IsKeyValid())
   {
    return UpdateStatusCode(8);
   }
   int version = licenseEngine.GetKeyVersion();
   int majorVer = licenseEngine.GetKeyProductPart1();
   int minorVer = licenseEngine.GetKeyProductPart2();
   numLicenses = licenseEngine.GetKeyMaxUsers();
   if (version != keyProductID)
   {
    return UpdateStatusCode(16);
   }
   if (majorVer != keyMajorVersion || minorVer != keyMinorVersion)
   {
    return UpdateStatusCode(32);
   }

   /* Expiry Date */
   bool bValidationWithExpiry = false;
   expiryDate = licenseEngine.GetKeyExpiryDate();
   if (expiryDate != DateTime.MinValue)
   {
    bValidationWithExpiry = true;
   }
   duration = licenseEngine.GetKeyExpiryInterval();
   if (duration > 0)
   {
    bValidationWithExpiry = true;
   }
   licenseType = licenseEngine.GetKeyLicenseType();
   if (bValidationWithExpiry == true)
   {
    UpdateStatusCode(4);
   }
   else
   {
    UpdateStatusCode(2);
   }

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
    UpdateStatusCode(512);
   }

   /*
     If Licensee is Computer Specific the check if the Machine ID is valid.
    */
   if (licenseType == ELicenseType.PermanentComputerName || licenseType == ELicenseType.PermanentComputerKey)
   {
    if (string.Compare(licenseEngine.GetKeyComputerID(), computerIdStr, true, CultureInfo.InvariantCulture) != 0)
    {
     UpdateStatusCode(256);
    }
   }
   return true;
  }

  bool UpdateStatusCode(int statusCode)
  {
   return UpdateStatusCode(statusCode, true);
  }

  bool UpdateStatusCode(int statusCode, bool bFlag)
  {
   bool bRet = false;
   switch (statusCode)
   {
    case 2:
     {
      status = statusCode;
      bRet = true;
      break;
     }
    case 4:
     {
      status &= ~16;
      status &= ~32;
      status &= ~8;
      status |= statusCode;
      bRet = true;
      if (bFlag)
      {
       LogInfo(StringTable.Get(7110));
      }
      break;
     }
    case 8:
     {
      status &= ~2;
      status &= ~4;
      status &= ~64;
      status |= statusCode;
      if (bFlag)
      {
       LogError(StringTable.Get(6025));
      }
      break;
     }
    case 16:
    case 32:
     {
      status &= ~8;
      status &= ~2;
      status &= ~4;
      status |= statusCode;
      if (bFlag)
      {
       LogError(StringTable.Get(6084));
      }
      break;
     }
    case 64:
     {
      status &= ~8;
      status |= statusCode;
      if (bFlag)
      {
       LogError(StringTable.Get(5693));
      }
      break;
     }
    case 256:
     {
      status &= ~8;
      status |= statusCode;
      if (bFlag)
      {
       LogError(StringTable.Get(5909));
      }
      break;
     }
    case 512:
     {
      status &= ~8;
      status |= statusCode;
      if (bFlag)
      {
       LogInfo(StringTable.Get(6769));
      }
      break;
     }
    default:
     {
      status = statusCode;
      if (bFlag)
      {
       LogInfo(StringTable.Get(6735));
      }
      break;
     }
   }
   return bRet;
  }

  bool StringToDateTime(string value, out DateTime val)
  {
   val = DateTime.MinValue;
   if (!string.IsNullOrWhiteSpace(value))
   {
    try
    {
     val = DateTime.ParseExact(value, DATE_TIME_FMT, CultureInfo.InvariantCulture);
    }
    catch
    {
     LogError(string.Format(StringTable.Get(7591), value));
     return StringToDate(value, out val);
    }
   }
   return true;
  }

  bool StringToDate(string value, out DateTime val)
  {
   int day, month, year;
   val = DateTime.MinValue;
   day = int.Parse(value.Substring(0, 2));
   if (day > 31 || day < 1)
   {
    return false;
   }
   month = int.Parse(value.Substring(3, 2));
   if (month > 12 || month < 1)
   {
    return false;
   }
   year = int.Parse(value.Substring(6, 4));
   if (year < 1900 || year > 2100)
   {
    return false;
   }
   if (value.Length > 10)
   {
    try
    {
     int hour, minute, second;
     hour = int.Parse(value.Substring(11, 2));
     minute = int.Parse(value.Substring(14, 2));
     second = int.Parse(value.Substring(17, 2));
     val = new DateTime(year, month, day, hour, minute, second);
     return true;
    }
    catch (Exception Ex)
    {
     LogError(string.Format(StringTable.Get(7291), Ex.Message));
    }
   }
   val = new DateTime(year, month, day);
   return true;
  }

  [SupportedOSPlatform("windows")]
  bool ReadPersistenceKeyFromRegistry(RegistryKey registryHive, string keyPath, string licenseKey, out string installedDate, out string registryValue, out string infoMsg)
  {
   bool bFound = false;
   infoMsg = string.Empty;
   installedDate = string.Empty;
   registryValue = string.Empty;
   string installedPath = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
   registryValue = RegistryManager.RegistryReadValue(registryHive, installedPath, REG_KEY_INSTALLED_DATE1);
   if (!string.IsNullOrWhiteSpace(registryValue) && registryValue.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
   {
    WriteLogFile(string.Format(StringTable.Get(8104), licenseKey));
    WriteLogFile(string.Format(StringTable.Get(1992), registryValue));
    registryValue = DecryptValue(registryValue);
    WriteLogFile(string.Format(StringTable.Get(1792), registryValue));
    string[] pathNameParts = registryValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
    for (int nCount = 0; nCount < pathNameParts.Length; nCount++)
    {
     string[] namePart = pathNameParts[nCount].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
     if (namePart.Length != 0)
     {
      string part = namePart[0];
      if (string.Compare(part, licenseKey, true) == 0)
      {
       if (namePart.Length > 1)
       {
        installedDate = namePart[1];
        WriteLogFile(string.Format(StringTable.Get(1937), installedDate));
        bFound = true;
       }
      }
      else
      {
       WriteLogFile(string.Format(StringTable.Get(1658), part, licenseKey));
      }
     }
    }
   }
   else
   {
    WriteLogFile(StringTable.Get(3433));
   }
   return bFound;
  }

  [SupportedOSPlatform("windows")]
  bool ReadInstalledDateFromRegistry(string licenseKey, RegistryKey registryHive, RegistryKey userHive, string keyPath, string codeBase, out string installedDate, out string registryValue, out string infoMsg)
  {
   bool bRet = false;
   installedDate = string.Empty;
   registryValue = string.Empty;
   if (!ReadPersistenceKeyFromRegistry(registryHive, keyPath, licenseKey, out installedDate, out registryValue, out infoMsg))
   {
    string installedPath = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
    installedDate = RegistryManager.RegistryReadValue(registryHive, installedPath, "");
    if (!string.IsNullOrWhiteSpace(installedDate))
    {
     installedDate = DecryptValue(installedDate);
     WriteLogFile(string.Format(StringTable.Get(3944), installedDate));
     return bRet;
    }
    if (!evaluationPerUser)
    {
     if (!ReadPersistenceKeyFromRegistry(userHive, keyPath, licenseKey, out installedDate, out registryValue, out infoMsg))
     {
      installedDate = RegistryManager.RegistryReadValue(userHive, installedPath, "");
      if (!string.IsNullOrWhiteSpace(installedDate))
      {
       installedDate = DecryptValue(installedDate);
      }
      WriteLogFile(string.Format(StringTable.Get(3867), installedDate));
     }
    }
   }
   return bRet;
  }

  [SupportedOSPlatform("windows")]
  void WriteLastDateRanInRegistry(string keyPath, string lastDateRan, bool writeAllowed, RegistryKey registryHive)
  {
   string lastRanPath = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
   string encodedValue = EncryptValue(lastDateRan);
   if (writeAllowed)
   {
    RegistryManager.RegistryWriteValue(registryHive, lastRanPath, "", encodedValue);
    if (!evaluationPerUser)
    {
     RegistryManager.RegistryWriteValue(Registry.CurrentUser, lastRanPath, "", encodedValue);
    }
   }
   string infoMsg = string.Format(StringTable.Get(13469), lastDateRan);
   WriteLogFile(infoMsg);
  }

  [SupportedOSPlatform("windows")]
  bool PersistInstalledDateInRegistry(LicenseEngineBase licenseEngine, string licenseKey, bool skipWrites, out string infoMsg)
  {
   string msg = string.Empty;
   WriteLogFile(StringTable.Get(14157));
   lock (lockProcessDemo)
   {
    bool firstRun = false;
    string errorMsg;
    string resultMsg = string.Empty;
    int daysUsed = 0;
    DateTime now = DateTimeNow;
    string keyPath = StringTable.Get(14102);
    bool writeAllowed = true;
    if (string.IsNullOrWhiteSpace(persistenceKey) | skipWrites)
    {
     DateTime simulated = SimulatedDateTime;
     WriteLogFile(string.Format(StringTable.Get(14292), (persistenceKey ?? string.Empty).Length, skipWrites, simulated.ToString()));
     writeAllowed = false;
    }
    else
    {
     WriteLogFile(string.Format(StringTable.Get(13948)));
    }
    keyPath = keyPath + persistenceKey;
    string name = productName;
    RegistryKey registryHive = Registry.LocalMachine;
    if (evaluationPerUser)
    {
     registryHive = Registry.CurrentUser;
    }
    string installedDateStr = string.Empty;
    string registryValue = string.Empty;
    if (writeAllowed)
    {
     ReadInstalledDateFromRegistry(licenseKey, registryHive, Registry.CurrentUser, keyPath, licenseKey, out installedDateStr, out registryValue, out infoMsg);
    }
    DateTime installedDate = DateTime.MinValue;
    DateTime lastRanDate = DateTime.MinValue;
    string nowStr = now.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
    string lastRanPath = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
    string lastRanStr = RegistryManager.RegistryReadValue(registryHive, lastRanPath, "");
    if (string.IsNullOrWhiteSpace(lastRanStr))
    {
     if (!evaluationPerUser)
     {
      lastRanStr = RegistryManager.RegistryReadValue(Registry.CurrentUser, lastRanPath, "");
     }
    }
    if (writeAllowed)
    {
     string inprocValue = Path.Combine(Environment.SystemDirectory, StringTable.Get(13893));
     string inprocPath = Path.Combine(keyPath, REG_KEY_INPROC_SERVER32);
     RegistryManager.RegistryWriteValue(registryHive, inprocPath, "", inprocValue);
     if (!evaluationPerUser)
     {
      RegistryManager.RegistryWriteValue(Registry.CurrentUser, inprocPath, "", inprocValue);
     }
    }
    if (string.IsNullOrWhiteSpace(installedDateStr))
    {
     /* First run */
     firstRun = true;
     installedDateStr = DateTimeToString(now);
     string valueName = REG_KEY_INSTALLED_DATE1;
     string entry;
     if (string.IsNullOrWhiteSpace(registryValue))
     {
      entry = string.Format(StringTable.Get(13872), licenseKey, installedDateStr);
     }
     else if (registryValue.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
     {
      valueName = "";
      entry = installedDateStr;
     }
     else
     {
      entry = string.Format(StringTable.Get(14071), registryValue, licenseKey, installedDateStr);
     }
     string encodedEntry = EncryptValue(entry);
     WriteLogFile(string.Format(StringTable.Get(14481), licenseKey, entry, encodedEntry));
     string installedPath = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
     if (writeAllowed)
     {
      RegistryManager.RegistryWriteValue(registryHive, installedPath, valueName, encodedEntry);
      if (!evaluationPerUser)
      {
       RegistryManager.RegistryWriteValue(Registry.CurrentUser, installedPath, valueName, encodedEntry);
      }
     }
     msg = string.Format(StringTable.Get(15181), licenseKey, installedDateStr);
     WriteLogFile(msg);
     daysLeft = duration;
     lastRanStr = installedDateStr;
    }
    else
    {
     lastRanStr = DecryptValue(lastRanStr);
     msg = string.Format(StringTable.Get(15116), installedDateStr);
     WriteLogFile(msg);
     msg = string.Format(StringTable.Get(15301), lastRanStr);
     WriteLogFile(msg);
    }
    WriteLogFile(string.Format(StringTable.Get(15259), installedDateStr));
    if (!StringToDateTime(installedDateStr, out installedDate))
    {
     errorMsg = string.Format(Lang.InvalidDate, installedDateStr);
     WriteLogFile(errorMsg);
     infoMsg = errorMsg;
     UpdateStatusCode(128);
     return false;
    }
    installationDate = installedDate;
    WriteLogFile(string.Format(StringTable.Get(14930), lastRanStr));
    if (!StringToDateTime(lastRanStr, out lastRanDate))
    {
     errorMsg = string.Format(Lang.InvalidDate, lastRanStr);
     WriteLogFile(errorMsg);
     infoMsg = errorMsg;
     UpdateStatusCode(128);
     return false;
    }
    if (!firstRun && lastRanDate > now)
    {
     TimeSpan tamperSpan = lastRanDate - now;
     if (tamperSpan.TotalDays > DateTamperingGracePeriod)
     {
      resultMsg = string.Format(Lang.DateTampering, name, name);
      WriteLogFile(resultMsg);
      infoMsg = resultMsg;
      UpdateStatusCode(128);
      return false;
     }
    }
    else
    {
     WriteLastDateRanInRegistry(keyPath, nowStr, writeAllowed, registryHive);
    }
    if (installedDate != DateTime.MinValue)
    {
     TimeSpan usedSpan = now - installedDate;
     daysUsed = (int)usedSpan.TotalDays;
    }
    bool trialPeriod = false;
    if (duration > 0)
    {
     trialPeriod = true;
     daysLeft = duration - daysUsed;
     if (daysUsed >= duration)
     {
      resultMsg = string.Format(Lang.TrialExpired, duration, name, daysUsed);
      WriteLogFile(StringTable.Get(14890) + resultMsg);
      errorMsg = resultMsg;
      infoMsg = errorMsg;
      UpdateStatusCode(64);
      return false;
     }
    }
    if (licenseEngine != null && expiryDate != DateTime.MinValue)
    {
     int daysToExpiry = CalculateDaysLeft(now);
     if (duration > 0)
     {
      if (daysToExpiry < daysLeft)
      {
       daysLeft = daysToExpiry;
       trialPeriod = false;
      }
     }
     else
     {
      daysLeft = daysToExpiry;
     }
    }
    if (trialPeriod)
    {
     WriteLogFile(StringTable.Get(14878) + resultMsg);
     errorMsg = resultMsg;
     infoMsg = errorMsg;
    }
    else
    {
     if (licenseEngine != null)
     {
      DateTime keyExpiryDate = licenseEngine.GetKeyExpiryDate();
      if (keyExpiryDate != DateTime.MinValue)
      {
       string expiryStr = keyExpiryDate.ToString(StringTable.Get(15096));
       if (daysLeft <= 0)
       {
        resultMsg = string.Format(Lang.LicenseExpired, expiryDate.ToString());
        UpdateStatusCode(64);
       }
       else
       {
        resultMsg = string.Format(Lang.LicenseExpiresOn, name, expiryStr);
       }
       WriteLogFile(resultMsg);
      }
     }
     else
     {
      resultMsg = string.Format(Lang.LicenseValid, name);
      WriteLogFile(resultMsg);
     }
     errorMsg = resultMsg;
     infoMsg = errorMsg;
    }
   }
   WriteLogFile(StringTable.Get(15102));
   return true;
  }

  int CalculateDaysLeft(DateTime now)
  {
   if (expiryDate != DateTime.MinValue)
   {
    TimeSpan span = expiryDate - now;
    int days = (int)span.TotalDays;
    int hours = span.Hours;
    int minutes = span.Minutes;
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

  bool ReadPersistenceKeyFromStore(string keyPath, string licenseKey, out string installedDate, out string storedValue, out string infoMsg)
  {
   bool bFound = false;
   infoMsg = string.Empty;
   installedDate = string.Empty;
   storedValue = string.Empty;
   storedValue = LicenseStore.ReadValue(keyPath, REG_KEY_INSTALLED_DATE1);
   if (!string.IsNullOrWhiteSpace(storedValue) && storedValue.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
   {
    LogInfo(string.Format(StringTable.Get(8628), licenseKey));
    LogInfo(string.Format(StringTable.Get(8300), storedValue));
    storedValue = DecryptValue(storedValue);
    LogInfo(string.Format(StringTable.Get(8244), storedValue));
    string[] pathNameParts = storedValue.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
    for (int nCount = 0; nCount < pathNameParts.Length; nCount++)
    {
     string[] namePart = pathNameParts[nCount].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
     if (namePart.Length != 0)
     {
      string part = namePart[0];
      if (string.Compare(part, licenseKey, true) == 0)
      {
       if (namePart.Length > 1)
       {
        installedDate = namePart[1];
        LogInfo(string.Format(StringTable.Get(8207), installedDate));
        bFound = true;
       }
      }
      else
      {
       LogInfo(string.Format(StringTable.Get(8407), part, licenseKey));
      }
     }
    }
   }
   else
   {
    LogInfo(StringTable.Get(8984));
   }
   return bFound;
  }

  bool ReadInstalledDateFromStore(string licenseKey, string keyPath, string codeBase, out string installedDate, out string storedValue, out string infoMsg)
  {
   bool bRet = false;
   installedDate = string.Empty;
   storedValue = string.Empty;
   if (!ReadPersistenceKeyFromStore(keyPath, licenseKey, out installedDate, out storedValue, out infoMsg))
   {
    installedDate = LicenseStore.ReadValue(keyPath, REG_KEY_INSTALLED_DATE);
    if (!string.IsNullOrWhiteSpace(installedDate))
    {
     installedDate = DecryptValue(installedDate);
     LogInfo(string.Format(StringTable.Get(8717), installedDate));
     return bRet;
    }
   }
   return bRet;
  }

  void WriteLastDateRanInStore(string keyPath, string lastDateRan, bool writeAllowed)
  {
   string encodedValue = EncryptValue(lastDateRan);
   string writeInfo = string.Empty;
   if (writeAllowed)
   {
    LicenseStore.WriteValue(keyPath, REG_KEY_LAST_DATE_RAN, encodedValue, out writeInfo);
   }
   else
   {
    LogInfo(StringTable.Get(9568));
   }
   string infoMsg = string.Format(StringTable.Get(9520), lastDateRan, writeInfo);
   LogInfo(infoMsg);
  }

  bool PersistInstalledDateInStore(LicenseEngineBase licenseEngine, string licenseKey, bool skipWrites, out string infoMsg)
  {
   string msg = string.Empty;
   lock (lockProcessDemo)
   {
    LogInfo(StringTable.Get(9232));
    bool firstRun = false;
    string errorMsg;
    string resultMsg = string.Empty;
    int daysUsed = 0;
    DateTime now = DateTimeNow;
    string keyPath = "";
    bool writeAllowed = true;
    if (string.IsNullOrWhiteSpace(persistenceKey) | skipWrites)
    {
     DateTime simulated = SimulatedDateTime;
     LogInfo(string.Format(StringTable.Get(9468), (persistenceKey ?? string.Empty).Length, skipWrites, simulated.ToString()));
     writeAllowed = false;
    }
    else
    {
     LogInfo(string.Format(StringTable.Get(10099)));
    }
    keyPath = keyPath + persistenceKey;
    string name = productName;
    string installedDateStr = string.Empty;
    string storedValue = string.Empty;
    if (writeAllowed)
    {
     ReadInstalledDateFromStore(licenseKey, keyPath, licenseKey, out installedDateStr, out storedValue, out infoMsg);
    }
    DateTime installedDate = DateTime.MinValue;
    DateTime lastRanDate = DateTime.MinValue;
    string nowStr = now.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
    string lastRanStr = LicenseStore.ReadValue(keyPath, REG_KEY_LAST_DATE_RAN);
    if (string.IsNullOrWhiteSpace(installedDateStr))
    {
     /* First run */
     firstRun = true;
     installedDateStr = DateTimeToString(now);
     string entry;
     if (string.IsNullOrWhiteSpace(storedValue))
     {
      entry = string.Format(StringTable.Get(10072), licenseKey, installedDateStr);
     }
     else if (storedValue.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
     {
      entry = installedDateStr;
     }
     else
     {
      entry = string.Format(StringTable.Get(10055), storedValue, licenseKey, installedDateStr);
     }
     string encodedEntry = EncryptValue(entry);
     LogInfo(string.Format(StringTable.Get(10035), licenseKey, entry, encodedEntry));
     if (writeAllowed)
     {
      LicenseStore.WriteValue(keyPath, REG_KEY_INSTALLED_DATE1, encodedEntry, out _);
     }
     msg = string.Format(StringTable.Get(10218), licenseKey, installedDateStr);
     LogInfo(msg);
     daysLeft = duration;
     lastRanStr = installedDateStr;
    }
    else
    {
     lastRanStr = DecryptValue(lastRanStr);
     msg = string.Format(StringTable.Get(11463), installedDateStr);
     LogInfo(msg);
     if (string.IsNullOrWhiteSpace(lastRanStr))
     {
      lastRanStr = installedDateStr;
     }
     msg = string.Format(StringTable.Get(12157), lastRanStr);
     LogInfo(msg);
    }
    LogInfo(string.Format(StringTable.Get(12074), installedDateStr));
    if (!StringToDateTime(installedDateStr, out installedDate))
    {
     errorMsg = string.Format(Lang.InvalidDate, installedDateStr);
     LogError(errorMsg);
     infoMsg = errorMsg;
     UpdateStatusCode(128);
     return false;
    }
    installationDate = installedDate;
    LogInfo(string.Format(StringTable.Get(12251), lastRanStr));
    if (!StringToDateTime(lastRanStr, out lastRanDate))
    {
     errorMsg = string.Format(Lang.InvalidDate, lastRanStr);
     LogError(errorMsg);
     infoMsg = errorMsg;
     UpdateStatusCode(128);
     return false;
    }
    if (!firstRun && lastRanDate > now)
    {
     LogInfo(string.Format(StringTable.Get(12178), lastRanDate.ToString(), now.ToString()));
     TimeSpan tamperSpan = lastRanDate - now;
     if (tamperSpan.TotalDays > DateTamperingGracePeriod)
     {
      resultMsg = string.Format(Lang.DateTampering, name, name);
      LogError(resultMsg);
      infoMsg = resultMsg;
      UpdateStatusCode(128);
      return false;
     }
    }
    else
    {
     WriteLastDateRanInStore(keyPath, nowStr, writeAllowed);
    }
    if (installedDate != DateTime.MinValue)
    {
     TimeSpan usedSpan = now - installedDate;
     daysUsed = (int)usedSpan.TotalDays;
    }
    bool trialPeriod = false;
    if (duration > 0)
    {
     trialPeriod = true;
     daysLeft = duration - daysUsed;
     if (daysUsed >= duration)
     {
      resultMsg = string.Format(Lang.TrialExpired, duration, name, daysUsed);
      LogInfo(StringTable.Get(11857) + resultMsg);
      errorMsg = resultMsg;
      infoMsg = errorMsg;
      UpdateStatusCode(64);
      return false;
     }
    }
    if (licenseEngine != null && expiryDate != DateTime.MinValue)
    {
     int daysToExpiry = CalculateDaysLeft(now);
     if (duration > 0)
     {
      if (daysToExpiry < daysLeft)
      {
       daysLeft = daysToExpiry;
       trialPeriod = false;
      }
     }
     else
     {
      daysLeft = daysToExpiry;
     }
    }
    if (trialPeriod)
    {
     LogInfo(StringTable.Get(20577) + resultMsg);
     errorMsg = resultMsg;
     infoMsg = errorMsg;
    }
    else
    {
     if (licenseEngine != null)
     {
      DateTime keyExpiryDate = licenseEngine.GetKeyExpiryDate();
      if (keyExpiryDate != DateTime.MinValue)
      {
       string expiryStr = keyExpiryDate.ToString(StringTable.Get(20549));
       if (daysLeft <= 0)
       {
        resultMsg = string.Format(Lang.LicenseExpired, expiryDate.ToString());
        UpdateStatusCode(64);
       }
       else
       {
        resultMsg = string.Format(Lang.LicenseExpiresOn, name, expiryStr);
       }
       LogError(resultMsg);
      }
     }
     else
     {
      resultMsg = string.Format(Lang.LicenseValid, name);
      LogInfo(resultMsg);
     }
     errorMsg = resultMsg;
     infoMsg = errorMsg;
    }
   }
   LogError(StringTable.Get(20556));
   return true;
  }

  string DateTimeToString(DateTime value)
  {
   return value.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
  }

  internal bool OpenLogFile(string fileName)
  {
   bool bRet = false;
   try
   {
    fsLogFile = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
    if (fsLogFile != null)
    {
     bRet = true;
     fsLogFile.Seek(0L, SeekOrigin.End);
     LogInfo(StringTable.Get(19267));
    }
   }
   catch (Exception ex)
   {
    Trace.TraceError(ex.Message);
   }
   return bRet;
  }

  internal void LogError(string message)
  {
   if (FlagIsSet(logLevel, 4))
   {
    WriteLogFile(message);
   }
  }

  internal void LogWarning(string message)
  {
   if (FlagIsSet(logLevel, 2))
   {
    WriteLogFile(message);
   }
  }

  internal void LogInfo(string message)
  {
   if (FlagIsSet(logLevel, 1))
   {
    WriteLogFile(message);
   }
  }

  internal void WriteLogFile(string message)
  {
   if (string.IsNullOrWhiteSpace(logFile))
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
     DateTime fileDate = DateTime.Now;
     string newName = string.Format(StringTable.Get(19414), baseName, fileDate.ToString(FILENAME_DATE_FMT, CultureInfo.InvariantCulture), extension);
     string newFileName = Path.Combine(directory, newName);
     if (OpenLogFile(newFileName))
     {
      logFile = newFileName;
     }
    }
   }
   if (fsLogFile != null)
   {
    DateTime now = DateTime.Now;
    string line = now.ToString();
    line = line + StringTable.Get(19110);
    line = line + message;
    line = line + StringTable.Get(19400);
    byte[] bytes = Encoding.UTF8.GetBytes(line);
    fsLogFile.Write(bytes, 0, bytes.Length);
    fsLogFile.Flush();
   }
  }

  int[] SplitFeatureSetString(string features)
  {
   int[] keyFeatureSets = new int[MAX_FEATURE_SETS];
   var features1 = features.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
   int nStrings = 0;
   while (nStrings < features1.Length)
   {
    string featureStr = features1[nStrings];
    try
    {
     var featuresKeyValue = featureStr.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
     int bitKey = int.Parse(featuresKeyValue[0]);
     int bitValue = int.Parse(featuresKeyValue[1]);
     keyFeatureSets[bitKey] = keyFeatureSets[bitKey] | bitValue;
    }
    catch
    {
    }
    nStrings++;
   }
   return keyFeatureSets;
  }

  string EncryptValue(string value)
  {
   if (string.IsNullOrWhiteSpace(value))
   {
    return string.Empty;
   }
   int length = value.Length;
   string result = string.Empty;
   StringBuilder sb = new StringBuilder(2 * length + 1);
   int pos = 0;
   sb.Insert(pos, value[pos]);
   pos++;
   for (int i = 1; i < length; i++)
   {
    int checksum = CalculateChecksum(value.Substring(0, i));
    int c = value[i];
    int encoded = checksum + c;
    sb.Insert(pos, (char)encoded);
    pos++;
   }
   result = sb.ToString();
   if (string.Compare(DecryptValue(result), value, false) != 0)
   {
    throw new Exception(StringTable.Get(19572));
   }
   return result;
  }

  string DecryptValue(string value)
  {
   if (string.IsNullOrWhiteSpace(value))
   {
    return string.Empty;
   }
   int length = value.Length;
   StringBuilder sb = new StringBuilder(length + 1);
   int pos = 0;
   sb.Insert(pos, value[pos]);
   pos++;
   for (int i = 1; i < length; i++)
   {
    int c = value[i];
    string decoded = sb.ToString();
    int checksum = CalculateChecksum(decoded.Substring(0, i));
    sb.Insert(pos, (char)(c - checksum));
    pos++;
   }
   return sb.ToString();
  }

  int CalculateChecksum(string value)
  {
   int checksum = 0;
   int length = value.Length;
   if (length > 2)
   {
    length = 2;
   }
   for (int i = 0; i < length; i++)
   {
    char digit = value[i];
    if (char.IsDigit(digit))
    {
     checksum += int.Parse(digit.ToString());
    }
    else
    {
     checksum += digit;
    }
   }
   return checksum;
  }

  bool FlagIsSet(int status, ELicenseStatus checkFlag)
  {
   int flag = (int)checkFlag;
   return FlagIsSet(status, flag);
  }

  bool FlagIsSet(int status, int checkFlag)
  {
   if ((status & checkFlag) == status || (status & checkFlag) == checkFlag)
   {
    return true;
   }
   return false;
  }
 }
}
