using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.Versioning;

using Microsoft.Win32;

namespace MelleVio
{
	/// <summary>
	/// Licence Manager is the entry point for creating license keys, validating license keys and performing licensing operations.
	/// <para>
	/// Before you can create or validate license keys you have to
	/// configure the product that you are creating the license keys for.
	/// To do this call DefineProduct.
	/// </para>
	/// </summary>
	[Serializable]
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
		private static object lockProcessDemo = new object();
		private int status;
		private int productID;
		private int majorVersion;
		private int minorVersion;
		private int[] features;
		private int[] featuresToEnable;
		private string encryptionKey;
		private string productName;
		private string persistenceKey;
		private string logFile;
		private string machineIDCheckSum;
		private ELicenseType licenseType;
		private bool allowGenericKeys;
		private static FileStream fsLogFile;
		private static ELicenseType[] v6Prefixes;

		/// <summary>
		/// Resets the license manager to its initial state.
		/// </summary>
		public void LicenseManager()
		{
			status = (int)ELicenseStatus.EKeyInvalid;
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
		/// Gets whether the license is an evaluation (time limited) license.
		/// </summary>
		public bool IsEvaluation
		{
			get { return IsLicenseStatus(status, ELicenseStatus.EKeyDemo); }
		}

		/// <summary>
		/// Gets or sets the duration that a product may be used for.
		/// </summary>
		public int Duration
		{
			get { return duration; }
			set { duration = value; }
		}

		/// <summary>
		/// Gets or sets the items that are to be enabled in a license. A maximum of 4 sets of features are allowed.
		/// </summary>
		public int[] Features
		{
			get { return features; }
			set { features = value; }
		}

		/// <summary>
		/// Gets the product ID
		/// </summary>
		public int ProductID
		{
			get { return productID; }
		}

		/// <summary>
		/// Gets the product major version
		/// </summary>
		public int MajorVersion
		{
			get { return majorVersion; }
		}

		/// <summary>
		/// Gets the product minor version
		/// </summary>
		public int MinorVersion
		{
			get { return minorVersion; }
		}

		/// <summary>
		/// Gets the number of days left in the license for an evaluation product
		/// </summary>
		public int DaysLeft
		{
			get { return daysLeft; }
            set { daysLeft = value; }
        }

        /// <summary>
        /// Gets the expiry date for an evaluation product.
        /// </summary>
        public DateTime ExpiryDate
		{
			get { return expiryDate; }
            set { expiryDate = value; }
        } 

		/// <summary>
		/// Gets the installation date for an evaluation product
		/// </summary>
		public DateTime InstallationDate
        {
			get { return installationDate; }
            set { installationDate = value; }
        }

		/// <summary>
		/// Gets or sets the log file on disk.
		/// </summary>
		public string LogFile
		{
			get { return logFile; }
			set { logFile = value; }
		}

		/// <summary>
		/// Gets or sets the version of the license manager being used.
		/// </summary>
		public string Version
		{
			get { return engineVersion; }
			set { engineVersion = value; }
		}

		/// <summary>
		/// Gets or sets the license type
		/// </summary>
		public ELicenseType LicenseType
		{
			get { return licenseType; }
			set { licenseType = value; }
		}

		/// <summary>
		/// Gets or sets the number of licenses a floating key has.
		/// </summary>
		public int NumberOfLicenses
		{
			get { return numLicenses; }
			set { numLicenses = value; }
		}

		public string GUID
		{
			get { return persistenceKey; }
		}

		/// <summary>
		/// Gets the product encryption key.
		/// </summary>
		public string EncryptionKey
		{
			get { return encryptionKey; }
		}

		/// <summary>
		/// Gets or sets whether license keys stay compatible with earlier versions.
		/// </summary>
		public bool BackwardCompatible
		{
			get { return backwardCompatible; }
			set { backwardCompatible = value; }
		}

		/// <summary>
		/// Gets or sets whether a generic key is allowed i.e. a key not
		/// locked to any product/version.
		/// </summary>
		public bool AllowGenericKeys
		{
			get { return allowGenericKeys; }
			set { allowGenericKeys = value; }
		}

		/// <summary>
		/// Gets or sets whether to use a different license evaluation
		/// based on the user that logs into the machine.
		/// </summary>
		public bool EvaluationPerUser
		{
			get { return evaluationPerUser; }
			set { evaluationPerUser = value; }
		}

		/// <summary>
		/// Gets or sets the public key.
		/// </summary>
		public string PublicKey
		{
			get { return publicKey; }
			set { publicKey = value; }
		}

		/// <summary>
		/// Gets or sets the private key.
		/// </summary>
		public string PrivateKey
		{
			get { return privateKey; }
			set { privateKey = value; }
		}

		/// <summary>
		/// Gets or sets how far the clock may be set back before trial or subscription keys are treated as tampered.
		/// </summary>
		public int DateTamperingGracePeriod
		{
			get { return dateTamperingGracePeriod; }
			set { dateTamperingGracePeriod = value; }
		}



		public int Status
		{
			get { return this.status; }
			set { this.status = value; }
		}

		private int daysLeft = -1;
		private int duration = -1;
		private DateTime expiryDate = DateTime.MinValue;
		private DateTime installationDate = DateTime.MinValue;
		private int numLicenses = 1;
		private int dateTamperingGracePeriod = 1;
		private string engineVersion = LATEST_ENGINE_VERSION;
		private int logLevel = (int)(LicenseFlag.Primary | LicenseFlag.Secondary | LicenseFlag.Tertiary);
		private bool backwardCompatible = true;
		private bool evaluationPerUser = true;
		private string privateKey = string.Empty;
		private string publicKey = string.Empty;
		private DateTime simulatedDateTime = DateTime.MinValue;
		private bool expiryDateRoundHoursUp = true;

		/// <summary>
		/// License constructor.
		/// </summary>
		public LicenceManager()
		{
		}

		/// <summary>
		/// Simulate the DateTime value that this LicenceManager uses for current date/time.
		/// This value is normally not set and the system DateTime is used.
		/// </summary>
		public DateTime SimulatedDateTime
		{
			get { return simulatedDateTime; }
			set { simulatedDateTime = value; }
		}

		/// <summary>
		/// Gets the DateTime this LicenceManager uses to perform license checks and evaluation tests.
		/// </summary>
		public DateTime DateTimeNow
		{
			get
			{
                return (simulatedDateTime == DateTime.MinValue) ? DateTime.Now : simulatedDateTime;
            }
        }

		/// <summary>
		/// Gets or sets whether to round expiry date hours to the next day.
		/// </summary>
		public bool ExpiryDateRoundHoursUp
		{
			get { return expiryDateRoundHoursUp; }
			set { expiryDateRoundHoursUp = value; }
		}

		/// <summary>
		/// Defines a product. 
		/// You must call this method with valid product information before you can generate license keys.
		/// </summary>
		/// <param name="productID">Your product ID.</param>
		/// <param name="productName">Your product name.</param>
		/// <param name="majorVersion">The product major version.</param>
		/// <param name="minorVersion">The product minor version.</param>
		/// <param name="encryptionKey">Your product encryption key.</param>
		/// <param name="persistenceKey">A unique key for your product under which information about the license evaluation is stored.</param>
		/// <returns>True if the product was set</returns>
		public bool DefineProduct(int productID, string productName, int majorVersion,
			int minorVersion, string encryptionKey, string persistenceKey)
		{
			this.productID = productID;
			this.productName = productName;
			this.persistenceKey = persistenceKey;
			this.encryptionKey = encryptionKey;
			this.minorVersion = minorVersion;
			this.majorVersion = majorVersion;
			this.status = (int)ELicenseStatus.EKeyInvalid;
			return true;
		}

		/// <summary>
		/// Validates a license key. For keys locked to a computer name the machine name is used as the computer ID.
		/// </summary>
		/// <param name="licenseKey">The license key to validate</param>
		/// <param name="errMsg">If there is a license key validation error, this contain the license key validation error</param>
		/// <returns>Returns true if license key is valid</returns>
		public bool ValidateLicense(string licenseKey, out string errMsg)
		{
			string computerID = string.Empty;
			bool hasMachineNameKey = false;
			ELicenseType licenseType = ELicenseType.PermanentActivation;
			errMsg = string.Empty;

			LicenseEngineBase.ParseLicenseType(licenseKey, ref licenseType, ref hasMachineNameKey);

			// If the license is a permanent machine name lock then we need to get the computer name
			if (licenseType == ELicenseType.PermanentComputerName)
			{
				computerID = Environment.MachineName;
			}

			return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
		}

		/// <summary>
		/// Validates a license key
		/// </summary>
		/// <param name="licenseKey">The license key to validate.</param>
		/// <param name="computerID">The unique machine identifier the license key is to be locked to - normally the machine name.</param>
		/// <param name="errMsg">If there is a license key validation error, this contain the license key validation error.</param>
		/// <returns>Returns true if license key is valid.</returns>
		public bool ValidateLicenseEx(string licenseKey, string computerID, out string errMsg)
		{
			return ValidateLicenseEx(licenseKey, computerID, false, false, out errMsg);
		}

		/// <summary>
		/// Validates a license key
		/// </summary>
		/// <param name="licenseKey">The license key to validate.</param>
		/// <param name="computerID">The unique machine identifier the license key is to be locked to - normally the machine name.</param>
		/// <param name="skipWrites">Whether to skip writes of the evaluation information.</param>
		/// <param name="skipValidation">Skip the evaluation period processing and only check whether the license has expired.</param>
		/// <param name="errMsg">If there is a license key validation error, this contain the license key validation error.</param>
		/// <returns>Returns true if license key is valid.</returns>
		public bool ValidateLicenseEx(string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
		{
			bool ret = false;

			errMsg = string.Empty;

			string engVersion = LATEST_ENGINE_VERSION;

			features = new int[MAX_FEATURE_SETS];

			if (engineVersion == ResourceStrings.GetMessage(413526) && !IsV6LicenseKey(licenseKey))
			{
				LicenseEngineV5 leV5 = LicenseEngineFactory.GetLicenseEngineInstanceV5();
				if (leV5 != null)
				{
					LicenseEngineFactory.SetLicenseEngineProperties(leV5, this);
					ret = ValidateLicenseKey(leV5, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
				}

				return ret;
			}

            LicenseEngine le = LicenseEngineFactory.GetLicenseEngineInstance();
            if (le != null)
            {
                LicenseEngineFactory.SetLicenseEngineProperties(le, this);
                ret = ValidateLicenseKey(le, licenseKey, computerID, skipWrites, skipValidation, out errMsg);
                if (ret)
                {
                    engineVersion = engVersion;
                }
            }

			return ret;
		}

		/// <summary>
		/// Tests whether a license key is a V6 license key.
		/// </summary>
		/// <param name="licenseKey">The license key to test.</param>
		/// <returns>True if the key starts with a V6 prefix.</returns>
		public static bool IsV6LicenseKey(string licenseKey)
		{
			int index;
			char chr;

			if (!string.IsNullOrEmpty(licenseKey))
			{
				chr = licenseKey[0];

				for (index = 0; index < v6Prefixes.Length; index++)
				{
					if (chr == (ushort)v6Prefixes[index])
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool ValidateLicenseKey(LicenseEngineBase le, string licenseKey, string computerID, bool skipWrites, bool skipValidation, out string errMsg)
		{
			string message;
			bool hasMachineNameKey;
			bool ret = true;

			errMsg = string.Empty;
			licenseKey = licenseKey?.Trim();
			computerID = computerID?.Trim();

			message = string.Format(ResourceStrings.GetMessage(411678), licenseKey, computerID);
			LogInfo(message);
			status = 0;
			SetStatus((int)ELicenseStatus.EKeyInvalid, false);

			if (string.IsNullOrEmpty(licenseKey))
			{
				return false;
			}

			daysLeft = -1;

			if (le != null)
			{
				message = string.Format(ResourceStrings.GetMessage(412081), licenseKey);
				LogInfo(message);
				hasMachineNameKey = false;
				LicenseEngineBase.ParseLicenseType(licenseKey, ref licenseType, ref hasMachineNameKey);

				if (!allowGenericKeys)
				{
					if (licenseType == ELicenseType.EvaluationGeneric || licenseType == ELicenseType.PermanentGeneric)
					{
						message = string.Format(Resources.GenericKeyNotAllowed, licenseKey, licenseType.ToString());
						LogError(message);
						errMsg = message;
						status = (int)ELicenseStatus.EKeyInvalid;
						return false;
					}
				}

				le.SetComputerID(computerID);
				bool keyValid = le.ValidateLicenseKey(licenseKey, encryptionKey);
				LogInfo(ResourceStrings.GetMessage(412224));

				if (keyValid)
				{
					ret = ValidateLicenseDetails(le, licenseKey, productID, majorVersion, minorVersion, encryptionKey, computerID, skipValidation);
				}
				else
				{
					LogError(ResourceStrings.GetMessage(412287));
					message = string.Format(Resources.InvalidLicenseKey, licenseKey);
					LogError(message);
					errMsg = message;
					status = (int)ELicenseStatus.EKeyInvalid;
					return false;
				}
			}

			if (IsLicenseStatus(status, ELicenseStatus.EKeyProductInvalid))
			{
				message = string.Format(Resources.InvalidProduct, licenseKey);
				LogError(ResourceStrings.GetMessage(412345) + message);
				errMsg = message;
				ret = false;
			}
			else if (IsLicenseStatus(status, ELicenseStatus.EKeyVersionInvalid))
			{
				message = string.Format(Resources.InvalidVersion, licenseKey);
				LogError(ResourceStrings.GetMessage(412363) + message);
				errMsg = message;
				ret = false;
			}
			else if (IsLicenseStatus(status, ELicenseStatus.EKeyInvalid))
			{
				message = string.Format(Resources.InvalidLicenseKey, licenseKey);
				LogError(ResourceStrings.GetMessage(412411) + message);
				errMsg = message;
				ret = false;
			}
			else if (IsLicenseStatus(status, ELicenseStatus.EKeyMachineInvalid))
			{
				message = string.Format(Resources.InvalidMachine, licenseKey);
				LogError(ResourceStrings.GetMessage(412429) + message);
				errMsg = message;
				ret = false;
			}
			else if (IsLicenseStatus(status, ELicenseStatus.EKeyDemo))
			{
				if (skipValidation)
				{
					if (GetDaysLeft(DateTimeNow) <= 0)
					{
						errMsg = string.Format(Resources.LicenseExpired, expiryDate.ToString());
						SetStatus((int)ELicenseStatus.EKeyExpired);
					}
				}
				else if (!Debugger.IsAttached)
				{
					ret = ProcessRegistryEvaluation(le, licenseKey, skipWrites, out errMsg);
				}
				else
				{
					ret = ProcessStoredEvaluation(le, licenseKey, skipWrites, out errMsg);
				}
			}
			else if (IsLicenseStatus(status, ELicenseStatus.EKeyPermanent))
			{
				LogInfo(ResourceStrings.GetMessage(412467));
				message = string.Empty;
				errMsg = message;
				ret = true;
			}
			else
			{
				message = string.Format(Resources.InvalidLicenseKey, licenseKey);
				LogError(ResourceStrings.GetMessage(412518) + message);
				errMsg = message;
				status = (int)ELicenseStatus.EKeyInvalid;
				ret = false;
			}

			if (IsLicenseStatus(status, ELicenseStatus.EKeyNeedsActivation))
			{
				message = string.Format(Resources.LicenseNeedsActivation, licenseKey);
				LogInfo(ResourceStrings.GetMessage(412591) + message);
				errMsg = message;
				ret = true;
			}

			LogInfo(ResourceStrings.GetMessage(412594));
			return ret;
		}

		/// <summary>
		/// Create a license key
		/// </summary>
		/// <param name="dtExpiryDate">Expiry date of license. Use DateTime.MinValue if this does not exist</param>
		/// <param name="nExpiryDuration">Expiry duration - amount of days license is for. Use this or dtExpiryDate.</param>
		/// <returns></returns>
		public string CreateLicenseKey(DateTime dtExpiryDate, int nExpiryDuration)
		{
			var eLicenseType = ELicenseType.EvaluationGeneric;

			if (dtExpiryDate == DateTime.MinValue && nExpiryDuration == -1)
			{
				eLicenseType = ELicenseType.PermanentGeneric;
			}

			return CreateLicenseKeyEx2(dtExpiryDate, nExpiryDuration, 1, eLicenseType, null);
		}

		/// <summary>
		/// Create a license key for a specified computer ID
		/// </summary>
		/// <param name="eLicenseType">License type you are creating</param>
		/// <param name="computerID">Computer name/ID to create the license key for</param>
		/// <returns></returns>
		public string CreateLicenseKeyEx(ELicenseType eLicenseType, string computerID)
		{
			return CreateLicenseKeyEx2(DateTime.MinValue, -1, 1, eLicenseType, computerID);
		}

		/// <summary>
		/// Creates a license key.
		/// </summary>
		/// <param name="dtExpiryDate">Expiry date of license. Use DateTime.MinValue if this does not exist</param>
		/// <param name="nExpiryDuration">Expiry duration - amount of days license is for. Use this or dtExpiryDate.</param>
		/// <param name="numberOfLicenses">Numbers of licenses</param>
		/// <param name="eLicenseType">License type you are creating</param>
		/// <param name="computerID">Computer name/ID to create the license key for</param>
		/// <returns></returns>
		public string CreateLicenseKeyEx2(DateTime dtExpiryDate, int nExpiryDuration,
			int numberOfLicenses, ELicenseType eLicenseType, string computerID)
		{
			return CreateLicenseKeyEx3(dtExpiryDate, nExpiryDuration, numberOfLicenses, eLicenseType, computerID, 0);
		}

		public string CreateLicenseKeyEx3(DateTime dtExpiryDate, int expiryDuration,
			int numberOfLicenses, ELicenseType eLicenseType, string computerID, int features)
		{
			var f = new int[MAX_FEATURE_SETS];
			f[0] = features;

			return CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, f);
		}

		/// <summary>
		/// Creates a license key.
		/// </summary>
		/// <param name="dtExpiryDate">Expiry date of license. Use DateTime.MinValue if this does not exist</param>
		/// <param name="expiryDuration">Expiry duration - amount of days license is for. Use this or dtExpiryDate.</param>
		/// <param name="numberOfLicenses">Numbers of licenses</param>
		/// <param name="eLicenseType">License type you are creating</param>
		/// <param name="computerID">Computer name/ID to create the license key for</param>
		/// <param name="features">The features you wish to create a license key for</param>
		/// <returns></returns>
		public string CreateLicenseKeyEx4(DateTime dtExpiryDate, int expiryDuration,
			int numberOfLicenses, ELicenseType eLicenseType, string computerID, int[] features)
		{
			string licenseKey = string.Empty;

			int seed = new Random().Next();
			string keyPrefix = string.Format(ResourceStrings.GetMessage(423193), seed);
			keyPrefix = keyPrefix.Substring(0, 1);

			if (!allowGenericKeys)
			{
				if (eLicenseType == ELicenseType.EvaluationGeneric || eLicenseType == ELicenseType.PermanentGeneric)
				{
					this.Status = (int)ELicenseStatus.EKeyInvalid;
					return string.Empty;
				}
			}

			ArrayList learr;

			if (engineVersion == ResourceStrings.GetMessage(423215))
			{
				LicenseEngineV5 leV5 = LicenseEngineFactory.GetLicenseEngineInstanceV5();
				LicenseEngineFactory.SetLicenseEngineProperties(leV5, this);
				LicenseEngineV5Factory.CreateLicensekeyV5(leV5, keyPrefix, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration,
				numberOfLicenses, eLicenseType, computerID);

				featuresToEnable = features;

				learr = LicenseEngineV5Factory.CreateLicenseKeyArrayV5(leV5, 1);
			}
			else
			{
				LicenseEngine le = LicenseEngineFactory.GetLicenseEngineInstance();
				LicenseEngineFactory.SetLicenseEngineProperties(le, this);
				LicenseEngineFactory.CreateLicensekey(le, keyPrefix, 0, productID, majorVersion, minorVersion, features, encryptionKey, dtExpiryDate, expiryDuration,
				 numberOfLicenses, eLicenseType, computerID);
				featuresToEnable = features;

				learr = LicenseEngineFactory.CreateLicenseKeyArray(le, 1);
			}

			if (learr.Count > 0)
			{
				licenseKey = (string)(learr[0]);
				this.Status = (int)(ELicenseStatus.EKeyPermanent);
			}
			else
			{
				this.Status = (int)(ELicenseStatus.EKeyInvalid);
			}

			return licenseKey;
		}

		/// <summary>
		/// Creates a license key.
		/// </summary>
		/// <param name="dtExpiryDate">Expiry date of license. Use DateTime.MinValue if this does not exist</param>
		/// <param name="expiryDuration">Expiry duration - amount of days license is for. Use this or dtExpiryDate.</param>
		/// <param name="numberOfLicenses">Numbers of licenses</param>
		/// <param name="eLicenseType">License type you are creating</param>
		/// <param name="computerID">Computer name/ID to create the license key for</param>
		/// <param name="features">The features you wish to create a license key for, as "set:value" pairs.</param>
		/// <returns></returns>
		public string CreateLicenseKeyEx5(DateTime dtExpiryDate, int expiryDuration,
			int numberOfLicenses, ELicenseType eLicenseType, string computerID, string features)
		{
			int[] featureList;

			featureList = getFeatures(features);

			string lic = CreateLicenseKeyEx4(dtExpiryDate, expiryDuration, numberOfLicenses, eLicenseType, computerID, featureList);

			return lic;
		}

		/// <summary>
		/// Check if a feature is enabled in a feature set of the license.
		/// </summary>
		/// <param name="featureSet">The featureset you wish to test. There are only 4 possible featuresets.</param>
		/// <param name="feature">The feature in the featureset you wish to check</param>
		/// <returns>True is the feature is set in the license key.</returns>
		public bool IsFeatureEnabled(int featureSet, int feature)
		{
			bool ret = false;

			if ((featureSet < MAX_FEATURE_SETS) && features != null)
			{
				if (feature <= 1 || (feature <= 0x0100 && feature % 2 == 0))
				{
					if ((features[featureSet] & feature) == feature)

						ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Check if the license is valid. Call this after a license key was validated.
		/// </summary>
		/// <returns>True if a license key is valid</returns>
		public bool IsValid()
		{
			bool ret = false;

			if (!IsLicenseStatus(status, ELicenseStatus.EKeyInvalid) &&
				!IsLicenseStatus(status, ELicenseStatus.EKeyProductInvalid) &&
				!IsLicenseStatus(status, ELicenseStatus.EKeyVersionInvalid) &&
				!IsLicenseStatus(status, ELicenseStatus.EKeyMachineInvalid) &&
				!IsLicenseStatus(status, ELicenseStatus.EKeyUnknownGenerator) &&
				!IsLicenseStatus(status, ELicenseStatus.EKeyDateTampered))
			{
				if (IsEvaluation)
				{
					ret = !IsLicenseStatus(status, ELicenseStatus.EKeyExpired);
				}
				else
				{
					ret = true;
				}
			}
			return ret;
		}

		public int GetFeatures(int featureSet)
		{
			if (features != null)
			{
				try
				{
					return features[featureSet];
				}
				catch { }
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
				catch { }
			}

			return 0;
		}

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

		/// <summary>
		/// Validate file
		/// </summary>
		/// <param name="file">license key</param>
		/// <param name="password">used for verification</param>
		/// <returns></returns>
		public uint ValidateFile(string file, string password)
		{
			uint result = 0;
			return result;
		}

		public int GetStatus()
		{
			return status;
		}

		public void ClearValidationResults()
		{
			expiryDate = DateTime.MinValue;
			duration = -1;
			numLicenses = 1;
			status = 0;
			daysLeft = -1;
		}

		private bool ValidateLicenseDetails(LicenseEngineBase le, string licenseKey, int productID, int majorVersion, int minorVersion,
			string encryptionKey, string computerID, bool skipValidation)
		{
			if (!le.IsValid())
			{
				return SetStatus((int)ELicenseStatus.EKeyInvalid);
			}

			int keyProductID = le.GetProductID();
			int keyMajorVersion = le.GetMajorVersion();
			int keyMinorVersion = le.GetMinorVersion();
			numLicenses = le.GetNumberOfLicenses();

			if (keyProductID != productID)
			{
				return SetStatus((int)ELicenseStatus.EKeyProductInvalid);
			}

			if (keyMajorVersion != majorVersion || keyMinorVersion != minorVersion)
			{
				return SetStatus((int)ELicenseStatus.EKeyVersionInvalid);
			}

			bool hasExpiryDate = false;
			expiryDate = le.GetExpiryDate();
			if (expiryDate != DateTime.MinValue)
			{
				hasExpiryDate = true;
			}

			duration = le.GetDuration();
			if (duration > 0)
			{
				hasExpiryDate = true;
			}

			licenseType = le.GetLicenseType();

			if (hasExpiryDate)
			{
				SetStatus((int)ELicenseStatus.EKeyDemo);
			}
			else
			{
				SetStatus((int)ELicenseStatus.EKeyPermanent);
			}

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

			if (licenseType == ELicenseType.PermanentComputerName || licenseType == ELicenseType.PermanentComputerKey)
			{
				if (string.Compare(le.GetComputerID(), computerID, true, CultureInfo.InvariantCulture) != 0)
				{
					SetStatus((int)ELicenseStatus.EKeyMachineInvalid);
				}
			}

			return true;
		}

		private bool SetStatus(int mask)
		{
			return SetStatus(mask, true);
		}

		private bool SetStatus(int mask, bool log)
		{
			bool changed = false;

			switch (mask)
			{
				case (int)ELicenseStatus.EKeyPermanent:
					status = mask;
					changed = true;
					break;
				case (int)ELicenseStatus.EKeyDemo:
					status &= ~(int)ELicenseStatus.EKeyProductInvalid;
					status &= ~(int)ELicenseStatus.EKeyVersionInvalid;
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= mask;
					changed = true;

					if (log)
					{
						LogInfo(ResourceStrings.GetMessage(423816));
					}
					break;
				case (int)ELicenseStatus.EKeyInvalid:
					status &= ~(int)ELicenseStatus.EKeyPermanent;
					status &= ~(int)ELicenseStatus.EKeyDemo;
					status &= ~(int)ELicenseStatus.EKeyExpired;
					status |= mask;

					if (log)
					{
						LogError(ResourceStrings.GetMessage(423729));
					}
					break;
				case (int)ELicenseStatus.EKeyProductInvalid:
				case (int)ELicenseStatus.EKeyVersionInvalid:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status &= ~(int)ELicenseStatus.EKeyPermanent;
					status &= ~(int)ELicenseStatus.EKeyDemo;
					status |= mask;

					if (log)
					{
						LogError(ResourceStrings.GetMessage(423678));
					}
					break;
				case (int)ELicenseStatus.EKeyExpired:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= mask;

					if (log)
					{
						LogError(ResourceStrings.GetMessage(423765));
					}
					break;
				case (int)ELicenseStatus.EKeyMachineInvalid:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= mask;

					if (log)
					{
						LogError(ResourceStrings.GetMessage(423629));
					}
					break;
				case (int)ELicenseStatus.EKeyNeedsActivation:
					status &= ~(int)ELicenseStatus.EKeyInvalid;
					status |= mask;

					if (log)
					{
						LogInfo(ResourceStrings.GetMessage(423848));
					}
					break;
				default:
					status = mask;

					if (log)
					{
						LogInfo(ResourceStrings.GetMessage(423876));
					}
					break;
			}

			return changed;
		}

		/// <summary>
		/// Converts an evaluation date string to a date.
		/// </summary>
		/// <param name="dateString">The saved evaluation date.</param>
		/// <param name="result">The converted date.</param>
		/// <returns>Returns true if the date string is valid.</returns>
		private bool GetEvaluationDate(string dateString, out DateTime result)
		{
			result = DateTime.MinValue;
			if (!string.IsNullOrEmpty(dateString))
			{
				try
				{
					result = DateTime.ParseExact(dateString, DATE_TIME_FMT, CultureInfo.InvariantCulture);
				}
				catch
				{
					LogError(string.Format(ResourceStrings.GetMessage(422040), dateString));
					return IsEvaluationDateValid(dateString, out result);
				}
			}

			return true;
		}

		/// <summary>
		/// Validates an installation date returns false if the date is invalid.
		/// </summary>
		/// <param name="dateString">A string formatted in 'dd.mm.yyyy hh:mm:ss' format.</param>
		/// <param name="result"> </param>
		/// <returns>Returns true if the date string is valid.</returns>
		private bool IsEvaluationDateValid(string dateString, out DateTime result)
		{
			result = DateTime.MinValue;
			int nMonth, nDay, nYear, nHour, nMin, nSec;

			nDay = Convert.ToInt32(dateString.Substring(0, 2));
			if (nDay > 31 || nDay < 1)
			{
				return false;
			}

			nMonth = Convert.ToInt32(dateString.Substring(3, 2));
			if (nMonth > 12 || nMonth < 1)
			{
				return false;
			}

			nYear = Convert.ToInt32(dateString.Substring(6, 4));
			if (nYear < 1900 || nYear > 2100)
			{
				return false;
			}

			if (dateString.Length > 10)
			{
				try
				{
					nHour = Convert.ToInt32(dateString.Substring(11, 2));
					nMin = Convert.ToInt32(dateString.Substring(14, 2));
					nSec = Convert.ToInt32(dateString.Substring(17, 2));

					result = new DateTime(nYear, nMonth, nDay, nHour, nMin, nSec);
					return true;
				}
				catch (Exception ex)
				{
					LogError(string.Format(ResourceStrings.GetMessage(424960), ex.Message));
				}
			}

			result = new DateTime(nYear, nMonth, nDay);
			return true;
		}

		[SupportedOSPlatform("windows")]
		private bool getRegistrySubKeyValue(RegistryKey predefinedKey, string subKeyName, string productSymbol, out string szValue, out string registryValue, out string szComputerID)
		{
			bool found = false;

			szComputerID = string.Empty;
			szValue = string.Empty;
			registryValue = string.Empty;

			string installedDateKey = Path.Combine(subKeyName, REG_KEY_INSTALLED_DATE);
			registryValue = SingletonHolder4443.GetRegistryString(predefinedKey, installedDateKey, REG_KEY_INSTALLED_DATE1);

			if (!string.IsNullOrEmpty(registryValue) && registryValue.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				WriteLogEntry(string.Format(ResourceStrings.GetMessage(424478), productSymbol));
				WriteLogEntry(string.Format(ResourceStrings.GetMessage(398838), registryValue));
				registryValue = DecryptEvaluation(registryValue);
				WriteLogEntry(string.Format(ResourceStrings.GetMessage(398239), registryValue));

				char[] semicolon = new char[] { ';' };
				string[] rgLicenses = registryValue.Split(semicolon, StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < rgLicenses.Length; i++)
				{
					string entry = rgLicenses[i];
					char[] comma = new char[] { ',' };
					string[] rgValues = entry.Split(comma, StringSplitOptions.RemoveEmptyEntries);
					if (rgValues.Length == 0)
					{
						continue;
					}

					string entryProduct = rgValues[0];
					if (string.Compare(entryProduct, productSymbol, true) == 0)
					{
						if (rgValues.Length <= 1)
						{
							continue;
						}

						szValue = rgValues[1];
						WriteLogEntry(string.Format(ResourceStrings.GetMessage(398280), szValue));
						found = true;
					}
					else
					{
						WriteLogEntry(string.Format(ResourceStrings.GetMessage(398329), entryProduct, productSymbol));
					}
				}
			}
			else
			{
				WriteLogEntry(ResourceStrings.GetMessage(400444));
			}

			return found;
		}

		[SupportedOSPlatform("windows")]
		private bool getRegistryProductValue(string productSymbol, RegistryKey predefinedKey, RegistryKey predefinedKey2, string subKeyName, string productName,
			out string savedDate, out string registryValue, out string szComputerID)
		{
			bool ret = false;

			savedDate = string.Empty;
			registryValue = string.Empty;

			if (!getRegistrySubKeyValue(predefinedKey, subKeyName, productSymbol, out savedDate, out registryValue, out szComputerID))
			{
				string installedDateKey = Path.Combine(subKeyName, REG_KEY_INSTALLED_DATE);
				savedDate = SingletonHolder4443.GetRegistryString(predefinedKey, installedDateKey, "");

				if (!string.IsNullOrEmpty(savedDate))
				{
					savedDate = DecryptEvaluation(savedDate);
					WriteLogEntry(string.Format(ResourceStrings.GetMessage(400665), savedDate));
					return ret;
				}

				if (!evaluationPerUser)
				{
					if (!getRegistrySubKeyValue(predefinedKey2, subKeyName, productSymbol, out savedDate, out registryValue, out szComputerID))
					{
						savedDate = SingletonHolder4443.GetRegistryString(predefinedKey2, installedDateKey, "");
						if (!string.IsNullOrEmpty(savedDate))
						{
							savedDate = DecryptEvaluation(savedDate);
						}

						WriteLogEntry(string.Format(ResourceStrings.GetMessage(394379), savedDate));
					}
				}
			}

			return ret;
		}

		[SupportedOSPlatform("windows")]
		private void SetRegistryLastRunDate(string keyPath, string lastRunDate, bool canWrite, RegistryKey rootKey)
		{
			string lastRunKey = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
			string encryptedDate = EncryptEvaluation(lastRunDate);

			if (canWrite)
			{
				SingletonHolder4393.SetRegistryValue(rootKey, lastRunKey, "", encryptedDate);

				if (!evaluationPerUser)
				{
					SingletonHolder4393.SetRegistryValue(Registry.CurrentUser, lastRunKey, "", encryptedDate);
				}
			}

			string message = string.Format(ResourceStrings.GetMessage(394447), lastRunDate);
			WriteLogEntry(message);
		}

		[SupportedOSPlatform("windows")]
		private bool ProcessRegistryEvaluation(LicenseEngineBase le, string licenseKey, bool skipWrites, out string errMsg)
		{
			string message = string.Empty;
			string result;
			int daysSinceInstallation;
			DateTime now;
			string keyPath;
			bool canWrite;
			bool firstRun;

			WriteLogEntry(ResourceStrings.GetMessage(394499));

			lock (lockProcessDemo)
			{
				firstRun = false;
				result = string.Empty;
				daysSinceInstallation = 0;
				now = DateTimeNow;
				keyPath = ResourceStrings.GetMessage(394555);
				canWrite = true;

				if (string.IsNullOrEmpty(persistenceKey) || skipWrites)
				{
					WriteLogEntry(string.Format(ResourceStrings.GetMessage(402642), (persistenceKey ?? string.Empty).Length, skipWrites, SimulatedDateTime.ToString()));
					canWrite = false;
				}
				else
				{
					WriteLogEntry(string.Format(ResourceStrings.GetMessage(402762)));
				}

				keyPath = keyPath + persistenceKey;
				string product = productName;
				RegistryKey rootKey = Registry.LocalMachine;
				if (evaluationPerUser)
				{
					rootKey = Registry.CurrentUser;
				}

				string installDate = string.Empty;
				string registryValue = string.Empty;

				if (canWrite)
				{
					getRegistryProductValue(licenseKey, rootKey, Registry.CurrentUser, keyPath, licenseKey, out installDate, out registryValue, out errMsg);
				}

				DateTime installationDateValue = DateTime.MinValue;
				DateTime lastRunDateValue = DateTime.MinValue;
				string currentDate = now.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
				string lastRunKey = Path.Combine(keyPath, REG_KEY_LAST_DATE_RAN);
				string lastRunDate = SingletonHolder4443.GetRegistryString(rootKey, lastRunKey, "");

				if (string.IsNullOrEmpty(lastRunDate))
				{
					if (!evaluationPerUser)
					{
						lastRunDate = SingletonHolder4443.GetRegistryString(Registry.CurrentUser, lastRunKey, "");
					}
				}

				if (canWrite)
				{
					string serverPath = Path.Combine(Environment.SystemDirectory, ResourceStrings.GetMessage(402785));
					string inprocKey = Path.Combine(keyPath, REG_KEY_INPROC_SERVER32);
					SingletonHolder4393.SetRegistryValue(rootKey, inprocKey, "", serverPath);

					if (!evaluationPerUser)
					{
						SingletonHolder4393.SetRegistryValue(Registry.CurrentUser, inprocKey, "", serverPath);
					}
				}

				if (string.IsNullOrEmpty(installDate))
				{
					firstRun = true;
					installDate = FormatEvaluationDate(now);
					string valueName = REG_KEY_INSTALLED_DATE1;
					string value;

					if (string.IsNullOrEmpty(registryValue))
					{
						value = string.Format(ResourceStrings.GetMessage(402814), licenseKey, installDate);
					}
					else if (registryValue.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
					{
						valueName = "";
						value = installDate;
					}
					else
					{
						value = string.Format(ResourceStrings.GetMessage(402807), registryValue, licenseKey, installDate);
					}

					string encryptedValue = EncryptEvaluation(value);
					WriteLogEntry(string.Format(ResourceStrings.GetMessage(402833), licenseKey, value, encryptedValue));

					string installKey = Path.Combine(keyPath, REG_KEY_INSTALLED_DATE);
					if (canWrite)
					{
						SingletonHolder4393.SetRegistryValue(rootKey, installKey, valueName, encryptedValue);

						if (!evaluationPerUser)
						{
							SingletonHolder4393.SetRegistryValue(Registry.CurrentUser, installKey, valueName, encryptedValue);
						}
					}

					message = string.Format(ResourceStrings.GetMessage(402928), licenseKey, installDate);
					WriteLogEntry(message);
					daysLeft = duration;
					lastRunDate = installDate;
				}
				else
				{
					lastRunDate = DecryptEvaluation(lastRunDate);
					message = string.Format(ResourceStrings.GetMessage(403053), installDate);
					WriteLogEntry(message);
					message = string.Format(ResourceStrings.GetMessage(403088), lastRunDate);
					WriteLogEntry(message);
				}

				WriteLogEntry(string.Format(ResourceStrings.GetMessage(403217), installDate));
				if (!GetEvaluationDate(installDate, out installationDateValue))
				{
					message = string.Format(Resources.InvalidEvaluationDate, installDate);
					WriteLogEntry(message);
					errMsg = message;
					SetStatus((int)ELicenseStatus.EKeyDateTampered);
					return false;
				}

				installationDate = installationDateValue;

				WriteLogEntry(string.Format(ResourceStrings.GetMessage(403361), lastRunDate));
				if (!GetEvaluationDate(lastRunDate, out lastRunDateValue))
				{
					message = string.Format(Resources.InvalidEvaluationDate, lastRunDate);
					WriteLogEntry(message);
					errMsg = message;
					SetStatus((int)ELicenseStatus.EKeyDateTampered);
					return false;
				}

				if (!firstRun && lastRunDateValue > now)
				{
					TimeSpan clockDifference = lastRunDateValue - now;
					if (clockDifference.TotalDays > DateTamperingGracePeriod)
					{
						result = string.Format(Resources.DateTampered, product, product);
						WriteLogEntry(result);
						errMsg = result;
						SetStatus((int)ELicenseStatus.EKeyDateTampered);
						return false;
					}
				}
				else
				{
					SetRegistryLastRunDate(keyPath, currentDate, canWrite, rootKey);
				}

				if (installationDateValue == DateTime.MinValue)
				{
					daysSinceInstallation = 0;
				}
				else
				{
					daysSinceInstallation = (int)(now - installationDateValue).TotalDays;
				}

				bool isDurationLicense = false;
				if (duration > 0)
				{
					isDurationLicense = true;
					daysLeft = duration - daysSinceInstallation;

					if (daysSinceInstallation >= duration)
					{
						result = string.Format(Resources.EvaluationExpired, duration, product, daysSinceInstallation);
						WriteLogEntry(ResourceStrings.GetMessage(401421) + result);
						errMsg = result;
						SetStatus((int)ELicenseStatus.EKeyExpired);
						return false;
					}
				}

				if (le != null)
				{
					if (expiryDate != DateTime.MinValue)
					{
						int daysToExpiry = GetDaysLeft(now);
						if (duration > 0)
						{
							if (daysToExpiry < daysLeft)
							{
								daysLeft = daysToExpiry;
								isDurationLicense = false;
							}
						}
						else
						{
							daysLeft = daysToExpiry;
						}
					}
				}

				if (isDurationLicense)
				{
					WriteLogEntry(ResourceStrings.GetMessage(401482) + result);
					errMsg = result;
				}
				else
				{
					if (le != null)
					{
						DateTime licExpiryDate = le.GetExpiryDate();
						if (licExpiryDate != DateTime.MinValue)
						{
							string sLicExpiryDate = licExpiryDate.ToString(ResourceStrings.GetMessage(401502));
							if (daysLeft <= 0)
							{
								result = string.Format(Resources.LicenseExpired, expiryDate.ToString());
								SetStatus((int)ELicenseStatus.EKeyExpired);
							}
							else
							{
								result = string.Format(Resources.LicenseExpiresOn, product, sLicExpiryDate);
							}

							WriteLogEntry(result);
						}
					}
					else
					{
						result = string.Format(Resources.EvaluationLicense, product);
						WriteLogEntry(result);
					}

					errMsg = result;
				}
			}

			WriteLogEntry(ResourceStrings.GetMessage(401488));
			return true;
		}

		private int GetDaysLeft(DateTime currentDate)
		{
			if (expiryDate != DateTime.MinValue)
			{
				TimeSpan timeLeft = expiryDate - currentDate;
				int days = (int)timeLeft.TotalDays;
				int hours = timeLeft.Hours;
				int minutes = timeLeft.Minutes;

				if (hours > 0)
				{
					if (expiryDateRoundHoursUp)
					{
						days++;
					}
				}
				else if (hours == 0 && minutes > 0)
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

		private bool getStoredSubKeyValue(string path, string productSymbol, out string szValue, out string storedValue, out string szComputerID)
		{
			bool found = false;

			szComputerID = string.Empty;
			szValue = string.Empty;
			storedValue = string.Empty;

			storedValue = InstanceHolder136.GetValue(path, REG_KEY_INSTALLED_DATE1);

			if (!string.IsNullOrEmpty(storedValue) && storedValue.Length < MAX_TRIAL_KEYS_REGISTRY_SIZE)
			{
				LogInfo(string.Format(ResourceStrings.GetMessage(405183), productSymbol));
				LogInfo(string.Format(ResourceStrings.GetMessage(405359), storedValue));
				storedValue = DecryptEvaluation(storedValue);
				LogInfo(string.Format(ResourceStrings.GetMessage(405250), storedValue));

				char[] semicolon = new char[] { ';' };
				string[] rgLicenses = storedValue.Split(semicolon, StringSplitOptions.RemoveEmptyEntries);

				for (int i = 0; i < rgLicenses.Length; i++)
				{
					string entry = rgLicenses[i];
					char[] comma = new char[] { ',' };
					string[] rgValues = entry.Split(comma, StringSplitOptions.RemoveEmptyEntries);
					if (rgValues.Length == 0)
					{
						continue;
					}

					string entryProduct = rgValues[0];
					if (string.Compare(entryProduct, productSymbol, true) == 0)
					{
						if (rgValues.Length <= 1)
						{
							continue;
						}

						szValue = rgValues[1];
						LogInfo(string.Format(ResourceStrings.GetMessage(405445), szValue));
						found = true;
					}
					else
					{
						LogInfo(string.Format(ResourceStrings.GetMessage(405501), entryProduct, productSymbol));
					}
				}
			}
			else
			{
				LogInfo(ResourceStrings.GetMessage(451224));
			}

			return found;
		}

		private bool getStoredProductValue(string productSymbol, string path, string productName, out string savedDate, out string storedValue, out string szComputerID)
		{
			bool ret = false;

			savedDate = string.Empty;
			storedValue = string.Empty;

			if (!getStoredSubKeyValue(path, productSymbol, out savedDate, out storedValue, out szComputerID))
			{
				savedDate = InstanceHolder136.GetValue(path, REG_KEY_INSTALLED_DATE);

				if (!string.IsNullOrEmpty(savedDate))
				{
					savedDate = DecryptEvaluation(savedDate);
					LogInfo(string.Format(ResourceStrings.GetMessage(454638), savedDate));
					return ret;
				}
			}

			return ret;
		}

		private void SetStoredLastRunDate(string path, string lastRunDate, bool canWrite)
		{
			string encryptedDate = EncryptEvaluation(lastRunDate);
			string storeError = string.Empty;

			if (canWrite)
			{
				SharedSlot534.SetValue(path, REG_KEY_LAST_DATE_RAN, encryptedDate, ref storeError);
			}
			else
			{
				LogInfo(ResourceStrings.GetMessage(452720));
			}

			string message = string.Format(ResourceStrings.GetMessage(452812), lastRunDate, storeError);
			LogInfo(message);
		}

		private bool ProcessStoredEvaluation(LicenseEngineBase le, string licenseKey, bool skipWrites, out string errMsg)
		{
			string message = string.Empty;
			string result;
			int daysSinceInstallation;
			DateTime now;
			string keyPath;
			bool canWrite;
			bool firstRun;
			string storeError = null;

			lock (lockProcessDemo)
			{
				LogInfo(ResourceStrings.GetMessage(453008));
				firstRun = false;
				result = string.Empty;
				daysSinceInstallation = 0;
				now = DateTimeNow;
				keyPath = string.Empty;
				canWrite = true;

				if (string.IsNullOrEmpty(persistenceKey) || skipWrites)
				{
					LogInfo(string.Format(ResourceStrings.GetMessage(432764), (persistenceKey ?? string.Empty).Length, skipWrites, SimulatedDateTime.ToString()));
					canWrite = false;
				}
				else
				{
					LogInfo(string.Format(ResourceStrings.GetMessage(432895)));
				}

				keyPath = keyPath + persistenceKey;
				string product = productName;

				string installDate = string.Empty;
				string storedValue = string.Empty;

				if (canWrite)
				{
					getStoredProductValue(licenseKey, keyPath, licenseKey, out installDate, out storedValue, out errMsg);
				}

				DateTime installationDateValue = DateTime.MinValue;
				DateTime lastRunDateValue = DateTime.MinValue;
				string currentDate = now.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
				string lastRunDate = InstanceHolder136.GetValue(keyPath, REG_KEY_LAST_DATE_RAN);

				if (string.IsNullOrEmpty(installDate))
				{
					firstRun = true;
					installDate = FormatEvaluationDate(now);
					string value;

					if (string.IsNullOrEmpty(storedValue))
					{
						value = string.Format(ResourceStrings.GetMessage(434635), licenseKey, installDate);
					}
					else if (storedValue.Length > MAX_TRIAL_KEYS_REGISTRY_SIZE)
					{
						value = installDate;
					}
					else
					{
						value = string.Format(ResourceStrings.GetMessage(434628), storedValue, licenseKey, installDate);
					}

					string encryptedValue = EncryptEvaluation(value);
					LogInfo(string.Format(ResourceStrings.GetMessage(434647), licenseKey, value, encryptedValue));

					if (canWrite)
					{
						SharedSlot534.SetValue(keyPath, REG_KEY_INSTALLED_DATE1, encryptedValue, ref storeError);
					}

					message = string.Format(ResourceStrings.GetMessage(434988), licenseKey, installDate);
					LogInfo(message);
					daysLeft = duration;
					lastRunDate = installDate;
				}
				else
				{
					lastRunDate = DecryptEvaluation(lastRunDate);
					message = string.Format(ResourceStrings.GetMessage(435046), installDate);
					LogInfo(message);

					if (string.IsNullOrEmpty(lastRunDate))
					{
						lastRunDate = installDate;
					}

					message = string.Format(ResourceStrings.GetMessage(435117), lastRunDate);
					LogInfo(message);
				}

				LogInfo(string.Format(ResourceStrings.GetMessage(435155), installDate));
				if (!GetEvaluationDate(installDate, out installationDateValue))
				{
					message = string.Format(Resources.InvalidEvaluationDate, installDate);
					LogError(message);
					errMsg = message;
					SetStatus((int)ELicenseStatus.EKeyDateTampered);
					return false;
				}

				installationDate = installationDateValue;

				LogInfo(string.Format(ResourceStrings.GetMessage(437272), lastRunDate));
				if (!GetEvaluationDate(lastRunDate, out lastRunDateValue))
				{
					message = string.Format(Resources.InvalidEvaluationDate, lastRunDate);
					LogError(message);
					errMsg = message;
					SetStatus((int)ELicenseStatus.EKeyDateTampered);
					return false;
				}

				if (!firstRun && lastRunDateValue > now)
				{
					LogInfo(string.Format(ResourceStrings.GetMessage(437316), lastRunDateValue.ToString(), now.ToString()));
					TimeSpan clockDifference = lastRunDateValue - now;
					if (clockDifference.TotalDays > DateTamperingGracePeriod)
					{
						result = string.Format(Resources.DateTampered, product, product);
						LogError(result);
						errMsg = result;
						SetStatus((int)ELicenseStatus.EKeyDateTampered);
						return false;
					}
				}
				else
				{
					SetStoredLastRunDate(keyPath, currentDate, canWrite);
				}

				if (installationDateValue == DateTime.MinValue)
				{
					daysSinceInstallation = 0;
				}
				else
				{
					daysSinceInstallation = (int)(now - installationDateValue).TotalDays;
				}

				bool isDurationLicense = false;
				if (duration > 0)
				{
					isDurationLicense = true;
					daysLeft = duration - daysSinceInstallation;

					if (daysSinceInstallation >= duration)
					{
						result = string.Format(Resources.EvaluationExpired, duration, product, daysSinceInstallation);
						LogInfo(ResourceStrings.GetMessage(436475) + result);
						errMsg = result;
						SetStatus((int)ELicenseStatus.EKeyExpired);
						return false;
					}
				}

				if (le != null)
				{
					if (expiryDate != DateTime.MinValue)
					{
						int daysToExpiry = GetDaysLeft(now);
						if (duration > 0)
						{
							if (daysToExpiry < daysLeft)
							{
								daysLeft = daysToExpiry;
								isDurationLicense = false;
							}
						}
						else
						{
							daysLeft = daysToExpiry;
						}
					}
				}

				if (isDurationLicense)
				{
					LogInfo(ResourceStrings.GetMessage(436611) + result);
					errMsg = result;
				}
				else
				{
					if (le != null)
					{
						DateTime licExpiryDate = le.GetExpiryDate();
						if (licExpiryDate != DateTime.MinValue)
						{
							string sLicExpiryDate = licExpiryDate.ToString(ResourceStrings.GetMessage(436730));
							if (daysLeft <= 0)
							{
								result = string.Format(Resources.LicenseExpired, expiryDate.ToString());
								SetStatus((int)ELicenseStatus.EKeyExpired);
							}
							else
							{
								result = string.Format(Resources.LicenseExpiresOn, product, sLicExpiryDate);
							}

							LogError(result);
						}
					}
					else
					{
						result = string.Format(Resources.EvaluationLicense, product);
						LogInfo(result);
					}

					errMsg = result;
				}
			}

			LogError(ResourceStrings.GetMessage(436732));
			return true;
		}

		private string FormatEvaluationDate(DateTime date)
		{
			return date.ToString(DATE_TIME_FMT, CultureInfo.InvariantCulture);
		}

		internal bool OpenLogFile(string path)
		{
			bool ret = false;

			try
			{
				fsLogFile = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
				if (fsLogFile != null)
				{
					ret = true;
					fsLogFile.Seek(0L, SeekOrigin.End);
					LogInfo(ResourceStrings.GetMessage(476671));
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.Message);
			}

			return ret;
		}

		internal void LogError(string message)
		{
			if (IsFlagSet(logLevel, (int)LicenseFlag.Tertiary))
			{
				WriteLogEntry(message);
			}
		}

		internal void LogWarning(string message)
		{
			if (IsFlagSet(logLevel, (int)LicenseFlag.Secondary))
			{
				WriteLogEntry(message);
			}
		}

		internal void LogInfo(string message)
		{
			if (IsFlagSet(logLevel, (int)LicenseFlag.Primary))
			{
				WriteLogEntry(message);
			}
		}

		internal void WriteLogEntry(string message)
		{
			if (string.IsNullOrEmpty(logFile))
			{
				return;
			}

			if (fsLogFile == null)
			{
				string logPath = logFile;
				if (!OpenLogFile(logPath))
				{
					string folder = Path.GetDirectoryName(logPath);
					string extension = Path.GetExtension(logPath);
					string fileName = Path.GetFileNameWithoutExtension(logPath);
					string datedFileName = string.Format(ResourceStrings.GetMessage(476767), fileName, DateTime.Now.ToString(FILENAME_DATE_FMT, CultureInfo.InvariantCulture), extension);
					string datedPath = Path.Combine(folder, datedFileName);

					if (OpenLogFile(datedPath))
					{
						logFile = datedPath;
					}
				}
			}

			if (fsLogFile != null)
			{
				DateTime now = DateTime.Now;
				string line = now.ToString();
				line = line + ResourceStrings.GetMessage(475835);
				line = line + message;
				line = line + ResourceStrings.GetMessage(476799);
				byte[] bytes = Encoding.UTF8.GetBytes(line);
				fsLogFile.Write(bytes, 0, bytes.Length);
				fsLogFile.Flush();
			}
		}

		private int[] getFeatures(string features)
		{
			int[] featureList = new int[MAX_FEATURE_SETS];
			char[] separators = new char[] { ',', ';' };
			char[] colon = new char[] { ':' };
			string[] items = features.Split(separators, StringSplitOptions.RemoveEmptyEntries);

			for (int index = 0; index < items.Length; index++)
			{
				string item = items[index];
				try
				{
					string[] parts = item.Split(colon, StringSplitOptions.RemoveEmptyEntries);
					int featureSet = Convert.ToInt32(parts[0]);
					int featureValue = Convert.ToInt32(parts[1]);
					featureList[featureSet] |= featureValue;
				}
				catch
				{
				}
			}

			return featureList;
		}

		private string EncryptEvaluation(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			int length = value.Length;
			string result = string.Empty;
			StringBuilder sb = new StringBuilder(2 * length + 1);
			int pos = 0;
			sb.Insert(pos, value[pos]);
			pos++;

			for (int index = 1; index < length; index++)
			{
				int checksum = GetChecksum(value.Substring(0, index));
				int code = checksum + value[index];
				sb.Insert(pos, (char)code);
				pos++;
			}

			result = sb.ToString();
			if (string.Compare(DecryptEvaluation(result), value, false) != 0)
			{
				throw new Exception(ResourceStrings.GetMessage(475960));
			}

			return result;
		}

		private string DecryptEvaluation(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return string.Empty;
			}

			int length = value.Length;
			StringBuilder sb = new StringBuilder(length + 1);
			int pos = 0;
			sb.Insert(pos, value[pos]);
			pos++;

			for (int index = 1; index < length; index++)
			{
				int code = value[index];
				string decrypted = sb.ToString();
				int checksum = GetChecksum(decrypted.Substring(0, index));
				sb.Insert(pos, (char)(code - checksum));
				pos++;
			}

			return sb.ToString();
		}

		private int GetChecksum(string value)
		{
			int checksum = 0;
			int count = value.Length;

			if (count > 2)
			{
				count = 2;
			}

			for (int index = 0; index < count; index++)
			{
				char chr = value[index];
				if (char.IsDigit(chr))
				{
					checksum += Convert.ToInt32(chr.ToString());
				}
				else
				{
					checksum += chr;
				}
			}

			return checksum;
		}

		private bool IsLicenseStatus(int status, ELicenseStatus licenseStatus)
		{
			int mask = (int)licenseStatus;
			return IsFlagSet(status, mask);
		}

		private bool IsFlagSet(int value, int flag)
		{
			if ((value & flag) == value || (value & flag) == flag)
			{
				return true;
			}

			return false;
		}

		private enum LicenseFlag : int
		{
			Unspecified = 0,
			Primary = 1,
			Secondary = 2,
			Tertiary = 4,
		}
	}
}
