using System;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.ComponentModel;

namespace QlmLicenseLib
{
	/// <summary>
	/// Provides functionality to read and write QLM License data. 
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// returns the value of the DebugMode optional flag. This call is typically made with one instance of the QlmLicenseObj object
		/// to have all other instance of the object in the debug mode too
		/// </summary>
		public bool DebugMode
		{
			get
			{
				return debugMode;
			}
			set
			{
				debugMode = value;
			}
		}
		/// <summary>
		/// get/set the FloatingDbPassword value stored in the wsUtils object that stores functionality used to call 
		/// the QlmWebService for web-synchronized licensing service
		/// </summary>
		public string FloatingDbPassword
		{
			get
			{
				// The password is held on the wsUtils object, not on this class. Reading or
				// writing it throws if WebServiceUtils has been set to null.
				return wsUtils.FloatingDbPassword;
			}
			set
			{
				wsUtils.FloatingDbPassword = value;
			}
		}
		/// <summary>
		/// get/set the default path to the XML web service
		/// </summary>
		public string DefaultWebServiceUrl
		{
			get
			{
				return defaultWebServiceUrl;
			}
			set
			{
				defaultWebServiceUrl = value;
			}
		}
		/// <summary>
		/// If there are application dependencies (ex: PDFportfolio, Adobe 3D, etc.) writing entries to 32-bit registry entries, set this value to TRUE
		/// </summary>
		public bool Write32bitRegistryEntries
		{
			get
			{
				return write32bitRegistryEntries;
			}
			set
			{
				write32bitRegistryEntries = value;
			}
		}
		/// <summary>
		/// Set the GUID value of the class. It is used to store registry entries in the Windows Registry so it must remain constant.
		/// </summary>
		public string GUID
		{
			get
			{
				return guid;
			}
			set
			{
				// The value is stored as given, with no format check. Registry entries are keyed
				// by it, so changing it later points reads at a different location.
				guid = value;
			}
		}
		/// <summary>
		/// Set the encryption key value of the class. It is used to store registry entries in the Windows Registry so it must remain constant.
		/// </summary>
		public string EncryptionKey
		{
			get
			{
				return encryptionKey;
			}
			set
			{
				// The value is stored as given, with no check. Existing registry entries depend on
				// it, so changing it after keys are stored means reads use a different key than
				// the one used for writing.
				encryptionKey = value;
			}
		}
		/// <summary>
		/// VerifyTrust is no longer implemented so it always returns FALSE and ignores any set call
		/// </summary>
		public bool VerifyTrust
		{
			get
			{
				// The getter is fixed at false, so callers never see a value they set.
				return false;
			}
			// The assigned value is discarded, so setting true has no effect on the getter.
			set
			{
				//do nothing
			}
		}
		/// <summary>
		/// get/set whether concurrent users are counted only as sessions on a Terminal Server
		/// </summary>
		public bool LimitTerminalServerInstances
		{
			get
			{
				return limitTerminalServerInstances;
			}
			set
			{
				limitTerminalServerInstances = value;
			}
		}
		/// <summary>
		/// get/set whether the machine level registry section takes precedence over the user level registry section
		/// </summary>
		public bool FavorMachineLevelLicenseKey
		{
			get
			{
				return favorMachineLevelLicenseKey;
			}
			set
			{
				favorMachineLevelLicenseKey = value;
			}
		}
		/// <summary>
		/// get/set whether to read license keys created with previous versions
		/// </summary>
		public bool ReadPreviousVersionKeys
		{
			get
			{
				return readPreviousVersionKeys;
			}
			set
			{
				readPreviousVersionKeys = value;
			}
		}
		/// <summary>
		/// get/set whether to read the IsLicensePath flag from the registry
		/// </summary>
		public bool ReadIsLicensePathFromRegistry
		{
			get
			{
				return readIsLicensePathFromRegistry;
			}
			set
			{
				readIsLicensePathFromRegistry = value;
			}
		}
		/// <summary>
		/// get/set where activation keys are stored
		/// </summary>
		public EStoreKeysTo StoreKeysLocation
		{
			get
			{
				return storeKeysTo;
			}
			set
			{
				storeKeysTo = value;
			}
		}
		/// <summary>
		/// get/set whether (and where) the license file is used to create QLM registry values when key is verified
		/// </summary>
		public EStoreKeysOptions StoreKeysOptions
		{
			get
			{
				return storeKeysOption;
			}
			set
			{
				storeKeysOption = value;
			}
		}
		/// <summary>
		/// get/set the QlmWebServiceUtils object used to call the QlmWebService
		/// </summary>
		internal QlmWebServiceUtils WebServiceUtils
		{
			get
			{
				return wsUtils;
			}
			set
			{
				// This replaces the whole utils object. A FloatingDbPassword set earlier was
				// stored on the old instance and is not carried over, so set WebServiceUtils
				// before FloatingDbPassword.
				wsUtils = value;
			}
		}
		/// <summary>
		/// get/set the date format used when storing the Last Ping date
		/// </summary>
		public string PingDateFormat
		{
			get
			{
				return pingDateFormat;
			}
			set
			{
				// The format string is stored unchecked. An empty or different format changes how
				// the Last Ping date is written.
				pingDateFormat = value;
			}
		}
	}
}
