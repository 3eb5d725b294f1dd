/*
 * Decides whether a license type belongs to a license model, and exposes license settings as
 * properties that mostly store and return private fields. Two properties go further: setting the
 * communication protocol also pushes it to the web-service helper when one exists, and the
 * hardware identifier exceptions are read and written through the hardware object instead of a
 * field.
 */
using System;

namespace QlmLicenseLib;

	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Returns true only when lt is one of the types paired with model lm. For example, lm =
		/// trial_cloud with lt = TrialCloudActivation gives true, but lt = TrialActivation gives
		/// false.
		/// </summary>
		public bool LicenseTypeMatchesLicenseModel(ELicenseType lt, ELicenseModel lm)
		{
			bool result = false;
			switch (lm)
			{
			case ELicenseModel.permanent:
				switch (lt)
				{
				case ELicenseType.Activation:
				case ELicenseType.PermanentComputerKey:
					result = true;
					break;
				}
				break;
			// The trial model accepts three types, adding plain Trial. Each other listed model
			// accepts only its activation type and its computer key type.
			case ELicenseModel.trial:
				switch (lt)
				{
				case ELicenseType.TrialActivation:
				case ELicenseType.TrialComputerKey:
				case ELicenseType.Trial:
					result = true;
					break;
				}
				break;
			case ELicenseModel.subscription:
				switch (lt)
				{
				case ELicenseType.SubscriptionActivation:
				case ELicenseType.SubscriptionComputerKey:
					result = true;
					break;
				}
				break;
			case ELicenseModel.permanent_floating:
				switch (lt)
				{
				case ELicenseType.PermanentFloatingActivation:
				case ELicenseType.PermanentFloatingComputerKey:
					result = true;
					break;
				}
				break;
			case ELicenseModel.trial_floating:
				switch (lt)
				{
				case ELicenseType.TrialFloatingActivation:
				case ELicenseType.TrialFloatingComputerKey:
					result = true;
					break;
				}
				break;
			case ELicenseModel.subscription_floating:
				switch (lt)
				{
				case ELicenseType.SubscriptionFloatingActivation:
				case ELicenseType.SubscriptionFloatingComputerKey:
					result = true;
					break;
				}
				break;
			case ELicenseModel.permanent_cloud:
				switch (lt)
				{
				case ELicenseType.PermanentCloudActivation:
				case ELicenseType.PermanentCloudComputerKey:
					result = true;
					break;
				}
				break;
			case ELicenseModel.trial_cloud:
				switch (lt)
				{
				case ELicenseType.TrialCloudActivation:
				case ELicenseType.TrialCloudComputerKey:
					result = true;
					break;
				}
				break;
			case ELicenseModel.subscription_cloud:
				switch (lt)
				{
				case ELicenseType.SubscriptionCloudActivation:
				case ELicenseType.SubscriptionCloudComputerKey:
					result = true;
					break;
				}
				break;
			// Any model value not named in this switch returns true at once, whatever lt is, so
			// such models match every license type.
			default:
				return true;
			}
			return result;
		}

		public bool SimulateNoConnectivity
		{
			get
			{
				bool result = default(bool);
				result = simulateNoConnectivity;
				return result;
			}
			set
			{
				simulateNoConnectivity = value;
			}
		}

		/// <summary>
		/// Stored as given, with no check against the license type or model.
		/// </summary>
		public ELicenseBinding LicenseBinding
		{
			get
			{
				ELicenseBinding result = default(ELicenseBinding);
				result = licenseBinding;
				return result;
			}
			set
			{
				licenseBinding = value;
			}
		}

		public string StoreKeysCommonDataFolder
		{
			get
			{
				string result = null;
				result = storeKeysCommonDataFolder;
				return result;
			}
			set
			{
				storeKeysCommonDataFolder = value;
			}
		}

		public string StoreKeysCommonDataFilename
		{
			get
			{
				string result = null;
				result = storeKeysCommonDataFilename;
				return result;
			}
			set
			{
				storeKeysCommonDataFilename = value;
			}
		}

		internal bool ReadKeysTryDecryptFirst
		{
			get
			{
				bool result = default(bool);
				result = readKeysTryDecryptFirst;
				return result;
			}
			set
			{
				readKeysTryDecryptFirst = value;
			}
		}

		/// <summary>
		/// The getter returns the stored integer even when no web-service helper exists to apply
		/// it.
		/// </summary>
		public int CommunicationProtocolType
		{
			get
			{
				int result = default(int);
				result = communicationProtocolType;
				return result;
			}
			set
			{
				communicationProtocolType = value;
				// The new value is always stored, but it reaches wsUtils only when wsUtils is not
				// null. It is passed first to WebServiceBinder and then to ProtocolBinder, in that
				// order.
				if (wsUtils != null)
				{
					WebServiceBinder.SetCommunicationProtocol(wsUtils, value);
					ProtocolBinder.ApplyCommunicationProtocol(wsUtils, communicationProtocolType);
				}
			}
		}

		public string EvaluationLicenseKey
		{
			get
			{
				string result = null;
				result = evaluationLicenseKey;
				return result;
			}
			set
			{
				evaluationLicenseKey = value;
			}
		}

		/// <summary>
		/// This property has no backing field in this class; both accessors go to qlmHardware
		/// through HardwareIdentifier and HardwareKeyWriter.
		/// </summary>
		public string UniqueSystemIdentifierExceptions
		{
			get
			{
				return HardwareIdentifier.GetExceptions(qlmHardware);
			}
			set
			{
				HardwareKeyWriter.SetExceptions(qlmHardware, value);
			}
		}

		public string LicenseFilePath
		{
			get
			{
				string result = null;
				result = licenseFilePath;
				return result;
			}
			set
			{
				licenseFilePath = value;
			}
		}

		public string ProductPropertiesFilePath
		{
			get
			{
				string result = null;
				result = productPropertiesFilePath;
				return result;
			}
			set
			{
				productPropertiesFilePath = value;
			}
		}

		/// <summary>
		/// Forwards to Logger3 with a fixed first argument of 4, so every call through this method
		/// uses that same value.
		/// </summary>
		public static void LogInfo(int eventID, string module, string message)
		{
			Logger3.Log(4, eventID, module, message);
		}

		/// <summary>
		/// Static and get-only, so the same array reference is returned to every caller and
		/// instance.
		/// </summary>
		public static string[] HostedServers
		{
			get
			{
				string[] result = null;
				result = hostedServers;
				return result;
			}
		}
	}
