#region Using directives

using System;
using System.Security.Cryptography;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

#endregion

namespace QlmLicenseLib
{
	/// <summary>
	/// Main QLM engine used to validate license keys
	/// </summary>
    public partial class QlmLicense : IQlmLicense, IDisposable
	{
		public static bool IsLicenseTypeFloatingLicense(ELicenseType licenseType)
		{
			if (licenseType == ELicenseType.PermanentFloatingActivation ||
				licenseType == ELicenseType.PermanentFloatingComputerKey ||
				licenseType == ELicenseType.SubscriptionFloatingActivation ||
				licenseType == ELicenseType.SubscriptionFloatingComputerKey ||
				licenseType == ELicenseType.TrialFloatingActivation ||
				licenseType == ELicenseType.TrialFloatingComputerKey)
				return true;
			else
				return false;
		}

		public bool IsLicenseKeyAFloatingLicense(string licenseKey)
		{
            return IsLicenseKeyFloatingLicense(licenseKey);
		}
		public static bool IsLicenseKeyFloatingLicense(string licenseKey)
		{
			ELicenseType lt = GetLicenseTypeFromKey(licenseKey);
			if (lt == ELicenseType.PermanentFloatingActivation ||
				lt == ELicenseType.PermanentFloatingComputerKey ||
				lt == ELicenseType.SubscriptionFloatingActivation ||
				lt == ELicenseType.SubscriptionFloatingComputerKey ||
				lt == ELicenseType.TrialFloatingActivation ||
				lt == ELicenseType.TrialFloatingComputerKey
				)
				return true;
			else
				return false;
		}


		public bool IsLicenseTypeAPermanentLicense(ELicenseType licenseType)
		{
            return IsLicenseTypePermanentLicense(licenseType);
		}
		/// <summary>
		/// Activation is counted as permanent here, alongside the permanent computer, floating and
		/// cloud types.
		/// </summary>
		public static bool IsLicenseTypePermanentLicense(ELicenseType licenseType)
		{
			if (licenseType == ELicenseType.PermanentFloatingComputerKey ||
				licenseType == ELicenseType.PermanentComputerKey ||
				licenseType == ELicenseType.PermanentGeneric ||
				licenseType == ELicenseType.PermanentCloudComputerKey ||
				licenseType == ELicenseType.PermanentCloudActivation ||
				licenseType == ELicenseType.Activation ||
				licenseType == ELicenseType.PermanentFloatingActivation)
				return true;
			else
				return false;
		}

		public bool IsLicenseKeyATrialLicense(string licenseKey)
		{
            return IsLicenseKeyTrialLicense(licenseKey);
		}
		public static bool IsLicenseKeyTrialLicense(string licenseKey)
		{
			return IsLicenseTypeTrialLicense(GetLicenseTypeFromKey(licenseKey));
		}

		public bool IsLicenseKeyASubscriptionLicense(string licenseKey)
		{
            return IsLicenseKeySubscriptionLicense(licenseKey);
		}
		public static bool IsLicenseKeySubscriptionLicense(string licenseKey)
		{
			return IsLicenseTypeSubscriptionLicense(GetLicenseTypeFromKey(licenseKey));
		}

		public bool IsLicenseKeyAPermanentLicense(string licenseKey)
		{
            return IsLicenseKeyPermanentLicense(licenseKey);
		}
		public static bool IsLicenseKeyPermanentLicense(string licenseKey)
		{
			return IsLicenseTypePermanentLicense(GetLicenseTypeFromKey(licenseKey));
		}

		public static bool IsV6LicenseModel(ELicenseModel licenseModel)
		{
			// Linear scan over v6LicenseModels; a model absent from that list is treated as
			// pre-v6.
			foreach (ELicenseModel lm in v6LicenseModels)
			{
				if (licenseModel == lm)
				{
					return true;
				}
			}
			return false;
		}

		public ELicenseType GetALicenseTypeFromKey(string licenseKey)
		{
			return GetLicenseTypeFromKey(licenseKey);
		}
		public static ELicenseType GetLicenseTypeFromKey(string licenseKey)
		{
			// Null or empty keys return Undefined, which every Is...License check treats as false.
			ELicenseType lt = ELicenseType.Undefined;
			if (!String.IsNullOrEmpty(licenseKey))
			{
				// The license type is encoded in the first character of the key alone; the rest of
				// the key plays no part in classification.
				char ktype = licenseKey[0];
				try
				{
					// A char-to-enum cast never throws, so a first character matching no defined
					// member yields an undefined enum value rather than Undefined; callers
					// comparing against named members simply get no match.
					lt = (ELicenseType)ktype;
				}
				catch
				{
				}
			}
			return lt;
		}

		public static string GetEngineVersionFromComputerKey(ELicenseModel licenseModel, string computerKey)
		{
			string v5 = "5.0.0.0";
			string v6 = "6.0.0.0";

			// An empty or null computer key yields an empty string rather than a version, so
			// callers must distinguish "no key" from "v5 key".
			if (String.IsNullOrEmpty(computerKey))
				return String.Empty;
			char ktype = computerKey[0];
			try
			{
				ELicenseType lt = (ELicenseType)ktype;
				switch (licenseModel)
				{
				case ELicenseModel.trial_cloud:
					return (lt == ELicenseType.TrialCloudComputerKey ? v6 : v5);
				case ELicenseModel.trial_floating:
					return (lt == ELicenseType.TrialFloatingComputerKey ? v6 : v5);
				case ELicenseModel.trial:
					return v5;
				case ELicenseModel.subscription_cloud:
					return (lt == ELicenseType.SubscriptionCloudComputerKey ? v6 : v5);
				case ELicenseModel.subscription_floating:
					return (lt == ELicenseType.SubscriptionFloatingComputerKey ? v6 : v5);
				case ELicenseModel.subscription:
					return (lt == ELicenseType.SubscriptionComputerKey ? v6 : v5);
				case ELicenseModel.permanent_cloud:
					return (lt == ELicenseType.PermanentCloudComputerKey ? v6 : v5);
				case ELicenseModel.permanent_floating:
					return (lt == ELicenseType.PermanentFloatingComputerKey ? v6 : v5);
				case ELicenseModel.permanent:
					return v5;
				}
			}
			catch
			{
			}
			// Models not listed in the switch, such as none, also report 5.0.0.0.
			return v5;
		}
		public static bool IsEngineVersion6OrHigher(string qlmVersion)
		{
			try
			{
				// Version parsing throws on null, empty or malformed input, and the catch turns
				// that into false, so an unparsable version is treated as older than 6.
				Version version6 = new Version("6.0.0.0");
				Version v = new Version(qlmVersion);
				return (v >= version6);
			}
			catch
			{
			}
			return false;
		}
		public static string GetEngineVersionFromActivationKey(ELicenseModel licenseModel, string activationKey)
		{
			string v5 = "5.0.0.0";
			string v6 = "6.0.0.0";

			// Same empty-string contract as the computer key variant; the activation key's first
			// character is checked against the model's activation variant instead.
			if (String.IsNullOrEmpty(activationKey))
				return String.Empty;
			char ktype = activationKey[0];
			try
			{
				ELicenseType lt = (ELicenseType)ktype;
				switch (licenseModel)
				{
				case ELicenseModel.trial_cloud:
					return (lt == ELicenseType.TrialCloudActivation ? v6 : v5);
				case ELicenseModel.trial_floating:
					return (lt == ELicenseType.TrialFloatingActivation ? v6 : v5);
				case ELicenseModel.trial:
					return v5;
				case ELicenseModel.subscription_cloud:
					return (lt == ELicenseType.SubscriptionCloudActivation ? v6 : v5);
				case ELicenseModel.subscription_floating:
					return (lt == ELicenseType.SubscriptionFloatingActivation ? v6 : v5);
				case ELicenseModel.subscription:
					return (lt == ELicenseType.SubscriptionActivation ? v6 : v5);
				case ELicenseModel.permanent_cloud:
					return (lt == ELicenseType.PermanentCloudActivation ? v6 : v5);
				case ELicenseModel.permanent_floating:
					return (lt == ELicenseType.PermanentFloatingActivation ? v6 : v5);
				case ELicenseModel.permanent:
					return v5;
				}
			}
			catch
			{
			}
			return v5;
		}

		public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
		{
			// Each model accepts only its own activation and computer-key types; none and any
			// unlisted model accept every type, so an unknown model never rejects a key.
			switch (lm)
			{
			case ELicenseModel.trial_cloud:
				if (lt == ELicenseType.TrialCloudActivation ||
					lt == ELicenseType.TrialCloudComputerKey)
					return true;
				else
					return false;
			case ELicenseModel.trial_floating:
				if (lt == ELicenseType.TrialFloatingActivation ||
					lt == ELicenseType.TrialFloatingComputerKey)
					return true;
				else
					return false;
			// Only the plain trial model accepts the bare Trial type.
			case ELicenseModel.trial:
				if (lt == ELicenseType.TrialActivation ||
					lt == ELicenseType.TrialComputerKey ||
					lt == ELicenseType.Trial)
					return true;
				else
					return false;
			case ELicenseModel.subscription_cloud:
				if (lt == ELicenseType.SubscriptionCloudActivation ||
					lt == ELicenseType.SubscriptionCloudComputerKey)
					return true;
				else
					return false;
			case ELicenseModel.subscription_floating:
				if (lt == ELicenseType.SubscriptionFloatingActivation ||
					lt == ELicenseType.SubscriptionFloatingComputerKey)
					return true;
				else
					return false;
			case ELicenseModel.subscription:
				if (lt == ELicenseType.SubscriptionActivation ||
					lt == ELicenseType.SubscriptionComputerKey)
					return true;
				else
					return false;
			case ELicenseModel.permanent_cloud:
				if (lt == ELicenseType.PermanentCloudActivation ||
					lt == ELicenseType.PermanentCloudComputerKey)
					return true;
				else
					return false;
			case ELicenseModel.permanent_floating:
				if (lt == ELicenseType.PermanentFloatingActivation ||
					lt == ELicenseType.PermanentFloatingComputerKey)
					return true;
				else
					return false;
			// The permanent model accepts Activation and PermanentComputerKey but not
			// PermanentGeneric, even though IsLicenseTypePermanentLicense counts PermanentGeneric
			// as permanent.
			case ELicenseModel.permanent:
				if (lt == ELicenseType.PermanentComputerKey ||
					lt == ELicenseType.Activation)
					return true;
				else
					return false;
			case ELicenseModel.none:
				return true;
			default:
				return true;
			}
		}

		public bool SimulateNoConnectivity
		{
			get { return simulateNoConnectivity; }
			set { simulateNoConnectivity = value; }
		}

		public ELicenseBinding LicenseBinding
		{
			get { return licenseBinding; }
			set { licenseBinding = value; }
		}

		public string StoreKeysCommonDataFolder
		{
			get { return storeKeysCommonDataFolder; }
			set { storeKeysCommonDataFolder = value; }
		}

		public string StoreKeysCommonDataFilename
		{
			get { return storeKeysCommonDataFilename; }
			set { storeKeysCommonDataFilename = value; }
		}

		internal bool ReadKeysTryDecryptFirst
		{
			get { return readKeysTryDecryptFirst; }
			set { readKeysTryDecryptFirst = value; }
		}


		/// <summary>
        /// Defines the communication protocol type used when communicating with the license server. If set to 0 (auto select).
		/// </summary>
		public int CommunicationProtocolType
		{
			get { return communicationProtocolType; }
			set 
            { 
                communicationProtocolType = value;
                // The protocol is stored even before wsUtils exists; when wsUtils is present it is
                // updated and reconfigured immediately so the change applies to later calls.
                if (wsUtils != null)
                {
                    wsUtils.CommunicationProtocolType = value;
                    wsUtils.ConfigureCommunicationProtocol(communicationProtocolType);
                }
            }
		}

		/// <summary>
		/// A valid license key that must be provided to enable evaluation mode and QLM API access to the license server.
		/// </summary>
		public string EvaluationLicenseKey
		{
			get { return evaluationLicenseKey; }
			set { evaluationLicenseKey = value; }
		}

		/// <summary>
		/// A list of computer types separated by a comma that QLM will exclude from MAC and hard drive serial number computation. 
		/// Allowed values : VMWare,VirtualPC,Parallels,oVirt/KVM,Xen,Bochs,Hyper-V,Innotek,QEMU,Amazon WorkSpaces,Amazon EC2
		/// You can determine the current computer type by calling the RunningOnVM. If this method returns true, the type of virtual machine 
		/// can be obtained by reading ComputerType.
		/// </summary> 
		public string UniqueSystemIdentifierExceptions
		{
			// The value lives on qlmHardware, so it reads and writes through to that object.
			get { return qlmHardware.UniqueSystemIdentifierExceptions; }
			set { qlmHardware.UniqueSystemIdentifierExceptions = value; }
		}

		public string LicenseFilePath
		{
			get { return licenseFilePath; }
			set { licenseFilePath = value; }
		}

		public string ProductPropertiesFilePath
		{
			get { return productPropertiesFilePath; }
			set { productPropertiesFilePath = value; }
		}



	public static void LogInfo(int eventID, string module, string message)
	{
		// Logs at level 4 through the shared LogEvent.
		QlmLicense.LogEvent(4, eventID, module, message);
	}

	/// <summary>
	/// The array itself is returned, so callers can modify entries that IsBratelorHostedServer
	/// relies on.
	/// </summary>
	public static string[] HostedServers
	{
		get { return hostedServers; }
	}

	public string LicenseBindingPerFeature
	{
		get { return licenseBindingPerFeature; }
		set { licenseBindingPerFeature = value; }
	}

    /// <summary>
    /// Automatically cache the redirected URL in the QLM0_CloudRedirect value in the system registry and/or MachineProductProperties.xml file.
    /// During regular client usage the cached redirect url is used instead of the license server URL. DNS record lookup errrors are automatically handled and 
    /// the cached redirect url is used when needed.
    /// </summary>
    public bool EnableLicenseServerRedirectCaching
    {
        // Unlike most settings here this one is not stored locally and relies on wsUtils already
        // being created.
        get { return wsUtils.EnableLicenseServerRedirectCaching; }
        set { wsUtils.EnableLicenseServerRedirectCaching = value; }
    }

	/// <summary>
	/// If enabled (see EnforceServerSideValidationFrequency), this property determines the maximum value that QLM will tolerate before forcing a server side re-validation. 
	/// </summary>
	public int MaxServerSideValidationFrequency
	{
		get { return maxServerSideValidationFrequency; }
		set { maxServerSideValidationFrequency = value; }
	}

	/// <summary>
	/// If true, QLM will force a re-validation of the computer key (if floating) and/or activation key against the license server on the defined interval. 
	/// This is to ensure the client is still authorized to use the product. Each client communication with the server will trigger a new count for the interval. 
	/// If the server cannot be reached and the hours since the last successful communication is exceeded, then QLM will be unlicensed. 
	/// MaxServerSideValidationFrequency determines the maximum value tolerated before a re-validation will be forced
	/// </summary>
	public bool EnforceServerSideValidationFrequency
	{
		get { return enforceServerSideValidationFrequency; }
		set { enforceServerSideValidationFrequency = value; }
	}

	public static bool IsBratelorHostedServer(string serverUrl)
	{
		if (!String.IsNullOrEmpty(serverUrl))
		{
			// Matching is a lower-cased substring test, so each entry in HostedServers must be
			// lower case and any URL containing one of them, in host or path, counts as hosted.
			string tmp = serverUrl.ToLower();

			foreach (string hServer in HostedServers)
			{
				if (tmp.Contains(hServer))
				{
					return true;
				}
			}
		}
		return false;
	}


    private EComputerType GetComputerType()
    {
        // The VM check runs once per instance and is cached; Undefined serves as the "not yet
        // computed" marker.
        if (myComputerType == EComputerType.Undefined)
        {
            QlmHardware h = new QlmHardware();
            myComputerType = (h.RunningOnVM() ? EComputerType.VM : EComputerType.Physical);
        }
        return myComputerType;
    }

    internal async Task<PingData> PingAsync(string serverUrl)
    {
        PingData ping = new PingData();

        using CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(5));
        // The token source is created but never passed to the call, so the five-second limit does
        // not bound Ping; the caller waits as long as Ping itself takes.
        await Task.Run(() => Ping(serverUrl, out ping.response, out ping.serverDate)).ConfigureAwait(false);
        return ping;
    }

	public static bool AreLicenseKeysEqual(string key1, string key2)
	{
		// Two absent keys compare equal, while one absent key never equals a present one.
		if (String.IsNullOrEmpty(key1) && String.IsNullOrEmpty(key2))
		{
			return true;
		}

        if (String.IsNullOrEmpty(key1) || String.IsNullOrEmpty(key2))
        {
            return false;
        }

        // Caret characters and surrounding whitespace are ignored, and the comparison is
        // case-insensitive, so "ab^cd " equals "ABCD".
        key1 = key1.Replace("^", "").Trim();
        key2 = key2.Replace("^", "").Trim();

        return string.Compare(key1, key2, true) == 0;
	}

}
}
