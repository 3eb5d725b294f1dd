/*
 * Builds and configures a QlmLicense object for a product, computes a cached per-machine
 * identifier from hardware bindings, and reads stored license and activation keys. Each
 * constructor passes its flags, together with this instance, to LicenseInitializer.Initialize; the
 * parameterless one uses true, true, false. InitializeLicense sets many License properties in
 * sequence, optionally starts a repeating timer, and ends by reading stored keys into LicenseKey
 * and ActivationCode. RetrieveStoredKeys temporarily changes the License storage location, and its
 * finally block puts the original location back.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Threading;
using QlmAspService;
using System.Management;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using QlmLicenseLib;

namespace QLM.Internal
{
	public partial class LicenseCheck
	{
		private string activeKey;
		private string cachedConfigFile = string.Empty;
		private string LicenseKey = string.Empty;
		private string ActivationCode = string.Empty;
		private string deactivationKey = string.Empty;
		private bool IsActivated = false;
		private bool IsRegistered = false;
		private bool IsValidated = false;
		private bool IsTrial = false;
		private int StatusCode;
		/// <summary>
		/// Starts true; InitializeLicense replaces it with the storeKeys argument just before
		/// reading stored keys.
		/// </summary>
		private bool isLocked = true;
		private bool IsFlagged = false;
		private string[] lookupNames = new string[] { "_QlmH", "_QlmT", "_QlmP", "_QlmS", "_QlmL", "_QlmIC", "_QlmBS", "_QlmB", "_QlmBSM32", "_QlmBM32", "_QlmBSS64", "_QlmBS64" };
		private string ProductVersion = "";
		/// <summary>
		/// 86,400,000 ms is 24 hours; this is the repeat period of checkTimer when the timer is
		/// enabled.
		/// </summary>
		private int checkIntervalMs = 86400000;
		private QlmLicenseLib.EServerErrorCode lastServerError = QlmLicenseLib.EServerErrorCode.NoError;
		private string LastServerErrorMessage = string.Empty;
		private QlmLicenseLib.ILicenseInfo LicenseInfo = LicenseInfoFactory.Create();
		private DateTime lastCheckTime = DateTime.MinValue;
		internal QlmLicenseLib.QlmLicense License = null;

		public const int QLM_TORBEREL_MAJOR_VERSION = 20;
		public const int QLM_TORBEREL_MINOR_VERSION = 0;

		private const int ApiMajorVersion = 20;
		private const int ApiMinorVersion = 0;
		private const int ClientMajorVersion = 20;
		private const int ClientMinorVersion = 0;

		private const string LicenseServerUrl = "https://license-server.example/LicenseServer/api/v1/LicenseApi";
		private const string CustomerSiteUrl = "https://customer-site.example/CustomerSite";

		private const string ClassName = "LicenseCheck";
		private const string ProductName = "Quick License Manager";

		/// <summary>
		/// Each flag and mode value is a distinct single bit (1, 2, 4, 8, 16), so any set of them
		/// ORs to a unique integer; for example, FlagOne | FlagEight is 9.
		/// </summary>
		internal const int FlagOne = 1;
		internal const int FlagTwo = 2;
		internal const int FlagFour = 4;
		internal const int FlagEight = 8;
		internal const int FlagSixteen = 16;
		internal const int ModeOne = 1;
		internal const int ModeTwo = 2;
		internal const int ModeFour = 4;
		internal const int ModeEight = 8;
		internal const int ModeSixteen = 16;

		/// <summary>
		/// Created only when enableTimer is true; otherwise it stays null and the License interval
		/// is set to -1 instead.
		/// </summary>
		private System.Threading.Timer checkTimer;

		private string ProductName2;

		public LicenseCheck()
		{
			LicenseInitializer.Initialize(this, true, true, false);
		}

		public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
		{
			LicenseInitializer.Initialize(this, limitTerminalServerInstances, storeKeys, false);
		}

		public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
		{
			LicenseInitializer.Initialize(this, limitTerminalServerInstances, storeKeys, enableTimer);
		}

		/// <summary>
		/// Uses LicenseOwnerSetter, the same setter InitializeLicense calls with
		/// ComponentIdProvider.Get(this), so calling this afterwards replaces that value.
		/// </summary>
		public void SetApplicationVersion(string val)
		{
			LicenseOwnerSetter.Set(License, val);
		}

		/// <summary>
		/// Tries the entry assembly, then the calling assembly, then the executing assembly, and
		/// logs which one was chosen. It returns the text ModuleInfoReader produces from that
		/// assembly's name, or an empty string if no assembly is found or any step throws.
		/// </summary>
		private string GetAssemblyFingerprint()
		{
			try
			{
				Assembly objAssembly = EntryAssemblyProvider.GetEntryAssembly();

				if (AssemblyEquality.AreEqual(objAssembly, null))
				{
					objAssembly = Assembly.GetCallingAssembly();

					if (AssemblyEquality.AreEqual(objAssembly, null))
					{
						objAssembly = Assembly.GetExecutingAssembly();

						if (AssemblyComparer.AreNotEqual(objAssembly, null))
							EventLogger.Log(4, 105, StringTable.Get(32002), StringFormatter2.Format(StringTable.Get(32050), AssemblyDescriber.Describe(objAssembly)));
					}
					else
					{
						EventLogger.Log(4, 100, StringTable.Get(32002), StringFormatter2.Format(StringTable.Get(31487), AssemblyDescriber.Describe(objAssembly)));
					}
				}
				else
				{
					EventLogger.Log(4, 95, StringTable.Get(32002), StringFormatter2.Format(StringTable.Get(31406), AssemblyDescriber.Describe(objAssembly)));
				}

				if (AssemblyComparer.AreNotEqual(objAssembly, null))
				{
					AssemblyName objAssemblyName = AssemblyLocationReader.Read(objAssembly);

					// ModuleInfoReader.Read runs twice, once for the log message and once for the
					// return value.
					EventLogger.Log(4, 110, StringTable.Get(32002), StringFormatter2.Format(StringTable.Get(31327), StringBuilderText.ToText(ModuleInfoReader.Read(objAssemblyName))));

					return StringBuilderText.ToText(ModuleInfoReader.Read(objAssemblyName));
				}
			}
			catch
			{
			}

			return string.Empty;
		}

		/// <summary>
		/// The identifier is built only while cachedComputerId is empty; once it holds a value,
		/// that value is returned without reading the hardware again.
		/// </summary>
		public static string GetComputerID()
		{
			QlmLicenseLib.QlmHardware objHardware = null;

			string firstMacAddresses = null;
			string mothBdSerial = null;

			if (StringChecks.IsNullOrEmpty(cachedComputerId))
			{
				objHardware = HardwareProvider.GetHardware();
				string driveSerial = LoggedInUserProvider.Get(objHardware, ref mothBdSerial);
				// The binding is a fixed enum value cast from an integer. firstMacAddresses is
				// filled through the ref argument and is used only in the log message below.
				QlmLicenseLib.ECombinedLicenseBinding eCombinedLicenseBinding = (QlmLicenseLib.ECombinedLicenseBinding)1021;
				string eCombinedLicenseBindingAsString = BindingStringProvider.Get(objHardware, eCombinedLicenseBinding, ref firstMacAddresses);
				EventLogger.Log(4, 115, StringTable.Get(31494), StringFormatter2.Format(StringTable.Get(31528), firstMacAddresses));

				// Joins the binding string and driveSerial with a separator taken from the string
				// table.
				cachedComputerId = ExceptionMessageBuilder.Build(eCombinedLicenseBindingAsString, StringTable.Get(31493), driveSerial);
				// Caps the result at 254 characters; a 300-character ID keeps its first 254 and
				// drops the last 46.
				if (TextLength.Of(cachedComputerId) > 254)
					cachedComputerId = StringSlicer.Slice(cachedComputerId, 0, 254);
			}

			return cachedComputerId;
		}

		/// <summary>
		/// Any exception in the steps below is swallowed, which can leave License partly configured
		/// and the stored keys unread.
		/// </summary>
		private void InitializeLicense(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
		{
			QlmLicenseLib.QlmHardware objHardware;
			try
			{
				License = LicenseFactory.Create(true);

				EngineSetter.Set(License, QlmLicenseLib.ELicenseEngineLibrary.DotNet);
				LicenseFlagSetter.Set(License, false);
				LicenseVersionSetter.Set(License, ProductVersion);
				LicenseConfigurator.Configure(License, 3, StringTable.Get(31149), QLM_TORBEREL_MAJOR_VERSION, 0, StringTable.Get(31163), StringTable.Get(30390));

				objHardware = HardwareProvider.GetHardware();
				string driveSerial = null;
				LoggedInUserProvider.Get(objHardware, ref driveSerial);
				// Assigns the shared cachedComputerId, so later GetComputerID calls return this
				// value for as long as it is non-empty.
				cachedComputerId = ApplicationDataPathProvider.Get();

				LicenseLabelSetter.Set(License, StringTable.Get(30886));
				LicenseTextSetter.Set(License, StringTable.Get(27531));
				LicenseSwitchSetter.Set(License, false);
				TerminalServerLimitWriter.Write(License, limitTerminalServerInstances);

				// store keys
				KeyStorageWriter.Write(License, QlmLicenseLib.EStoreKeysTo.EFileCommonData);
				ServerKeyWriter.Write(License, StringTable.Get(27540));
				LicenseStringWriter.Write(License, StringTable.Get(30889));
				EncryptionAlgorithmWriter.Write(License, QlmLicenseLib.QlmEncryptionAlgorigthm.Aes);

				// ProductName2 must be decrypted here, before LicenseKeySetter applies it further
				// down.
				ProductName2 = ValueDecryptor.Decrypt(StringTable.Get(30823), DecryptionKeyProvider.GetKey(KeyBytesProvider.GetBytes()), InitVectorProvider.Get());
				ValidationFlagSetter.Set(License, true);

				string featureValue = null;
				LicenseFeatureSetter.Set(License, FeatureValueParser.Parse(StringTable.Get(31194), ref featureValue));
				LicenseKeySetter.Set(License, ProductName2);
				LicenseOptionSetter.Set(License, true);
				LicenseSetter.Set(License, true);

				if (enableTimer)
				{
					// The first callback fires 60,000 ms (one minute) after creation and then
					// every checkIntervalMs (24 hours), with this instance as the state.
					checkTimer = TimerFactory.Create(new TimerCallback(QlmTimerEvent), this, 60000, checkIntervalMs);
				}
				else
				{
					LicenseIntervalSetter.Set(License, -1);
				}

				BoolFlagWriter.Write(License, true);

				LicenseExpirySetter.Set(License, 720);
				FlagSetter.Set(License, false);
				LicenseLimitSetter.Set(License, -1);
				LicenseCountSetter.Set(License, 0);
				OfflineActionSetter.Set(License, QlmLicenseLib.EOfflinePeriodExceededAction.ExitApp);

				LicenseLinkSetter.Set(License, StringTable.Get(26008));
				LicenseSiteSetter.Set(License, StringTable.Get(27455));
				LicenseOwnerSetter.Set(License, ComponentIdProvider.Get(this));
				LicenseOptionWriter.Write(License, true);
				LicenseAddressSetter.Set(License, StringTable.Get(27509));
				LicenseNameSetter.Set(License, StringTable.Get(27558));

				// Set before StoredKeysReader.Read, which receives this instance.
				isLocked = storeKeys;

				StoredKeysReader.Read(this, ref LicenseKey, ref ActivationCode);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads keys from the configured store. If both come back empty and the store is the
		/// common-data file, it retries from the registry, and if keys are found there it writes
		/// them back to the original store.
		/// </summary>
		private void RetrieveStoredKeys(ref string firstKey, ref string secondKey)
		{
			// Saved so the finally block can restore the original location whatever happens.
			QlmLicenseLib.EStoreKeysTo eStoreKeysTo = KeyStorageReader.Read(License);

			try
			{
				KeyPairReader.Read(License, ref firstKey, ref secondKey);
				if (StringChecks.IsNullOrEmpty(firstKey) && StringChecks.IsNullOrEmpty(secondKey)) // no keys found
				{
					if (KeyStorageReader.Read(License) == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
					{
						// look in the registry
						KeyStorageWriter.Write(License, QlmLicenseLib.EStoreKeysTo.ERegistry);
						KeyPairReader.Read(License, ref firstKey, ref secondKey);

						if (!StringChecks.IsNullOrEmpty(firstKey) || !StringChecks.IsNullOrEmpty(secondKey)) // keys found in the registry
						{
							string strData = null;
							LicenseDataReader.Read(License, true, true, false, false, ref strData);
							// Switches back before writing, so the keys found in the registry are
							// saved to the original store.
							KeyStorageWriter.Write(License, eStoreKeysTo);
							KeyPairWriter.Write(License, firstKey, secondKey);
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged at level 1 and not rethrown; firstKey and secondKey keep
				// whatever was read before the failure.
				EventLogger.Log(1, 80, StringTable.Get(40685), StringFormatter2.Format(StringTable.Get(40672), ExceptionFormatter.Format(ex)));
			}
			finally
			{
				// reset back to original
				KeyStorageWriter.Write(License, eStoreKeysTo);
			}
		}
	}
}
