/*
 * Holds application-wide settings as static fields, fills them with defaults in the static
 * constructor, and lets Initialize replace several of them with values from the running machine:
 * current user, install and per-user folders, assembly version and, on Windows, a license key from
 * the local-machine registry. License data moves two ways. RegisterLicense stores an activation
 * key and a computer key in the registry and in the static key fields. CreateLicenseFile encrypts
 * company, user and email into an XML attribute, which ReadLicenseFile later decrypts and checks.
 * ReadLicenseFile looks for its file under UserDir and InstallDir, so Initialize should run before
 * it. The logging helpers forward to the shared m_evtLog and drop the message when it is unset.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Text;
using System.Security;
using System.Security.Principal;
using System.Reflection;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;
using IsUtils;

namespace IsUtils
{
	public partial class IsApp
	{
		private const string DefaultProductName = "IsApp";

		public static string PRODUCT_NAME;
		public static string EVENT_LOG_SOURCE;
		public static string EVENT_LOG_LEVEL;
		public static string MANUFACTURER_NAME;
		public static string INSTALLDIR;

		public static string LICENSEKEY;
		public static string ACTIVATIONKEY;
		public static string ACTIVE_LOCATION;
		public static string ACTIVE_LOCATION_STATUS;

		public static string LOCATION_TO_ACTIVATE;
		public static string HELP_FILE;
		public static string EXE_NAME;
		public static string SOFTWARE_VERSION;
		public static string LOG_FILE;
		public static string COMPANY_URL;
		public static string CHAT_URL;
		public static string COMPANY_EMAIL;
		public static string DATE_FORMAT;

		public static char LICENSE_KEY_SEPARATOR;

		public static int PRODUCT_ID;
		public static int MAJOR_VERSION;
		public static int MINOR_VERSION;

		public static string ISGUIDP;
		public static string ISGUIDE;

		public static string FOLDER_DATA;
		public static string FOLDER_HTML;
		public static string FOLDER_IMAGES;
		public static string FOLDER_ICONS;

		public static IsResourceManager m_ResourceMgr;
		public static IsEventLog m_evtLog;

		public static string InstallDir;

		public static string appLicenseKey;
		public static string appActivationKey;

		public static string UserDir;

		public static string licenseEvaluationMessage;

		public static string CurrentUser;

		/// <summary>
		/// Backing field for LicenseStatus. The static constructor sets it to LicenseOK, and it is
		/// protected so code deriving from IsApp can change it without the property.
		/// </summary>
		protected static ELicenseState m_eLicenseStatus;

		public static string LicenseKey
		{
			get { return appLicenseKey; }
			set { appLicenseKey = value; }
		}

		public static string ActivationKey
		{
			get { return appActivationKey; }
			set { appActivationKey = value; }
		}

		public static SoSmtp		soSmtp;
		public static SoGraphMail	soGraphMail;
		public static SoGmailApi	soGmail;

		/// <summary>
		/// Runs once, before any static member is first used, so every method sees these defaults.
		/// Initialize later overwrites CurrentUser, InstallDir, UserDir, SOFTWARE_VERSION and
		/// appLicenseKey.
		/// </summary>
		static IsApp()
		{
			PRODUCT_NAME = "IsApp";
			// Copies the current value of PRODUCT_NAME. Changing PRODUCT_NAME later does not
			// update this field, and license files embed this value.
			EVENT_LOG_SOURCE = PRODUCT_NAME;
			EVENT_LOG_LEVEL = "LicensingService";
			MANUFACTURER_NAME = "Sample Vendor";
			INSTALLDIR = "InstallDir";
			CurrentUser = string.Empty;
			
			LICENSEKEY = "License_Key";
			ACTIVATIONKEY = "Activation_Key";

			ACTIVE_LOCATION = "ACTIVE_LOCATION";
			ACTIVE_LOCATION_STATUS = "ACTIVE_LOCATION_STATUS";

			EXE_NAME = "IsApp.Exe";
			SOFTWARE_VERSION = "4.4.3765.34371";
			LOG_FILE = "";
			COMPANY_URL = "http://www.vendor.example";
			CHAT_URL = "http://www.vendor.example/Support/OnLineChat.htm";
			COMPANY_EMAIL = "info@vendor.example";
			LICENSE_KEY_SEPARATOR = ';';

			HELP_FILE = "IsApp.html";
			DATE_FORMAT = "ddd dd MMM yyyy";

			FOLDER_DATA = "data";
			FOLDER_HTML = "html";
			FOLDER_IMAGES = "images";
			FOLDER_ICONS = "icons";

			PRODUCT_ID = 4;
			MAJOR_VERSION = 2;
			MINOR_VERSION = 0;

			appLicenseKey = string.Empty;
			appActivationKey = string.Empty;

			UserDir = string.Empty;
			licenseEvaluationMessage = string.Empty;

			soSmtp = null;
			soGraphMail = null;
			soGmail = null;
			InstallDir = string.Empty;

			LOCATION_TO_ACTIVATE = "LOCATION_TO_ACTIVATE";

			m_eLicenseStatus = ELicenseState.LicenseOK;
		}

		[SuppressMessage("Microsoft.Security", "CS002:SecureGetAssembly", Justification="User Identification Reporting Only")]
		public static bool Initialize()
		{
			try
			{
				string subKey = "";
				if (OperatingSystem.IsWindows() == true)
				{
					CurrentUser = WindowsIdentity.GetCurrent().Name;
				}

				WriteInformation("Username: " + CurrentUser, 5, EVENT_LOG_SOURCE);
				// Path.Combine joins with the platform separator, so on Windows this builds a
				// registry path made of the fixed prefix, then MANUFACTURER_NAME, then
				// PRODUCT_NAME.
				subKey = Path.Combine(@"Software\SampleVendor", MANUFACTURER_NAME);
				subKey = Path.Combine(subKey, PRODUCT_NAME);

				// GetEntryAssembly can return null, for example when managed code is hosted from
				// unmanaged code. In that case the assembly that called Initialize is used.
				Assembly asm = Assembly.GetEntryAssembly();
				if (asm == null)
					asm = Assembly.GetCallingAssembly();

				/* Set up InstallDir */
				InstallDir = Path.GetDirectoryName(asm.Location);
				// Treats a trailing bin folder as a build output folder and moves up one level,
				// case-insensitively. For example, C:\App\bin becomes C:\App.
				if (!string.IsNullOrEmpty(InstallDir) && InstallDir.EndsWith(@"\bin", StringComparison.InvariantCultureIgnoreCase))
				{
					InstallDir = Path.GetDirectoryName(InstallDir);
				}

				// Replaces the hard-coded default version with the version of the assembly chosen
				// above.
				SOFTWARE_VERSION = asm.GetName().Version.ToString();

				if (OperatingSystem.IsWindows() == true)
				{
					appLicenseKey = IsRegistryKey.GetStringValue(Registry.LocalMachine, subKey, LICENSEKEY);
				}
				// UserDir is only computed while it is still empty, so a caller can set it before
				// Initialize. The default is the roaming ApplicationData folder plus manufacturer
				// and product subfolders, created if missing.
				if (UserDir.Length == 0)
				{
					UserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME);
					UserDir = Path.Combine(UserDir, PRODUCT_NAME);
					if (!Directory.Exists(UserDir))
					{
						Directory.CreateDirectory(UserDir);
					}
				}

				// Fallback for when the assembly location yields no directory. Trailing separators
				// are trimmed first so the bin test also matches a base directory that ends in a
				// slash.
				if (string.IsNullOrEmpty(InstallDir))
				{
					InstallDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
					if (InstallDir.EndsWith(@"\bin", StringComparison.InvariantCultureIgnoreCase))
					{
						InstallDir = Path.GetDirectoryName(InstallDir);
					}
					WriteInformation(string.Format("Install Directory: {0}", InstallDir), 10, EVENT_LOG_SOURCE);
				}
				else
				{
					WriteInformation(string.Format("Install Directory: {0}; User Directory: {1}", InstallDir, UserDir), 15, EVENT_LOG_SOURCE);
				}
			}
			catch (Exception ex)
			{
				WriteException(ex, 20, EVENT_LOG_SOURCE);
			}

			return true;
		}
	
		/// <summary>
		/// Returns six labelled lines joined by line breaks, or an empty string if gathering any
		/// value throws.
		/// </summary>
		public static string GetBasicSystemInformation()
		{
			string systemInfo = string.Empty;
			
			try
			{
				systemInfo = string.Format(
					@"Computer Name: {0}
Platform: {1}
Service Pack: {2}
Username: {3}
.NET Version: {4}
Software Version: {5}",
				Environment.MachineName,
				Environment.OSVersion.ToString(),
				IsSystem.ServicePack().ToString(),
				Environment.UserName,
				Environment.Version.ToString(),
				SOFTWARE_VERSION);
			}
			catch (Exception ex)
			{
				WriteException(ex, 25, @"IsApp.GetBasicSystemInformation");
			}

			return systemInfo;
		}

		/// <summary>
		/// Returns false on non-Windows without touching any field. If the product subkey cannot be
		/// opened for writing, nothing is written to the registry, but the in-memory keys are still
		/// replaced and true is returned.
		/// </summary>
		public static bool RegisterLicense(string activationKey, string computerKey)
		{
			if (OperatingSystem.IsWindows() == false)
				return false;

			RegistryKey localMachine = Registry.LocalMachine;
			string subKey = Path.Combine(@"Software\SampleVendor", MANUFACTURER_NAME);
			subKey = Path.Combine(subKey, PRODUCT_NAME);

			RegistryKey rkey = localMachine.OpenSubKey(subKey, true);
			if (rkey != null)
			{
				{
					rkey.SetValue(ACTIVATIONKEY, activationKey);
					rkey.SetValue(LICENSEKEY, computerKey);
				}
			}

			appActivationKey = activationKey;
			appLicenseKey = computerKey;

			return true;
		}

        /// <summary>
        /// Matches whole arguments with a case-insensitive comparison and returns the first match
        /// as it appears in args. For example, args {"/a","-Silent"} with strArg "-silent" returns
        /// "-Silent" and sets nIndex to 1. When nothing matches, nIndex is left unchanged and an
        /// empty string is returned.
        /// </summary>
        public static string QueryCommandLineArgument(string [] args, string strArg, ref int nIndex)
		{
            if (args.Length > 0)
            {
				for (int index = 0; index < args.Length; index++)				
                {
                    if (string.Compare(args[index], strArg, true) == 0)
                    {
						nIndex = index;
						return args[index];
                    }
                }
            }
			return string.Empty;
		}

		public static ELicenseState LicenseStatus
		{
			get
			{
				return m_eLicenseStatus;
			}

			set
			{
				m_eLicenseStatus = value;
			}
		}

		public enum ELicenseState
		{
			LicenseOK,
			LicenseEvalOK,
			LicenseExpired,
			LicenseInvalid,
			LicenseNeedsActivation,
			LicenseMachineInvalid,
			LicenseExceededAllowedInstances,
			LicenseOffline,
			LicenseNotSet
		}

		/// <summary>
		/// Writes one TreasureChest element whose KeyCode attribute holds an encrypted string of
		/// five '!'-separated fields: company, EVENT_LOG_SOURCE, user, a fixed tag, and email.
		/// ReadLicenseFile relies on exactly this order. Returns false on any exception.
		/// </summary>
		public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
		{
			string strEnCode;
			XmlTextWriter licenseWriter = null;
			bool success = false;

			try
			{
				// A null encKey throws here and is caught, so the method returns false.
				if (encKey.Length == 0)
				{
					encKey = ISGUIDE;
				}
				licenseWriter = new XmlTextWriter(fileName, Encoding.UTF8);
				
				// Indenting
				licenseWriter.Formatting = Formatting.Indented;
				licenseWriter.Indentation = 4;

				// Write the Xml declaration
				licenseWriter.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");

				strEnCode = IsCrypt.Encrypt(company + "!" + IsApp.EVENT_LOG_SOURCE + "!" + user + "!" + "RetailSQLProfessional" + "!" + email, encKey);
				
				licenseWriter.WriteStartElement("TreasureChest");
	
				licenseWriter.WriteAttributeString("KeyCode", strEnCode);
				licenseWriter.WriteEndElement();
				success = true;
			}
			catch(Exception e)
			{
				success = false;
				WriteInformation(e.Message, 30, @"IsApp.CreateLicenseFile");
			}
			finally
			{
				// Runs after an error as well, so the file handle is released whether or not
				// writing succeeded.
				if (licenseWriter != null)
				{
					licenseWriter.Flush();
					licenseWriter.Close();
				}
			}

			return success;
		}

		/// <summary>
		/// Writes the same content to UserDir and then InstallDir. The second write always runs,
		/// because &amp;= evaluates its right side even when success is already false, and the
		/// result is true only if both writes succeed.
		/// </summary>
		public static bool CreateLicenseFile(string company, string user, string email)
		{
			bool success = false;
			
			try
			{
				string licenseFile = Path.Combine(UserDir, "IsApp.isc");
				success = CreateLicenseFile(licenseFile, company, user, email, ISGUIDE);

				licenseFile = Path.Combine(InstallDir, "IsApp.isc");
				success &= CreateLicenseFile(licenseFile, company, user, email, ISGUIDE);
			}
			catch(Exception ex)
			{
				WriteException(ex, 55, @"IsApp.CreateLicenseFile");
			}
			
			return success;
		}

		/// <summary>
		/// Prefers the copy in UserDir and falls back to InstallDir. The ref arguments are only
		/// assigned when the checks pass. The method returns false for a missing file, an empty
		/// KeyCode, a failed check, or any exception.
		/// </summary>
		public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
		{
			string	userLicenseFile;
			string	encrypedStr;
			string	[] strDes;
			bool		success = false;

			try
			{
				userLicenseFile = Path.Combine(UserDir, "IsApp.isc");
				if (!File.Exists(userLicenseFile))
				{
					userLicenseFile = Path.Combine(InstallDir, @"IsApp.isc");
				}
				if (File.Exists(userLicenseFile))
				{
					using (FileStream redrmf = new FileStream(userLicenseFile,
						FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						XmlDocument newDoc = new XmlDocument();
						newDoc.Load(redrmf);
						// Uses an empty default, so a missing element or attribute skips
						// decryption and leaves success false.
						encrypedStr = IsXmlUtils.GetStringAttribute(IsXmlUtils.SelectSingleNode(newDoc, newDoc, "TreasureChest", false), "KeyCode", "");
						if (encrypedStr.Length > 0)
						{
							WriteInformation("License Not Found", 40, @"IsApp.ReadLicenseFile");

							// Always decrypts with ISGUIDE. Splitting on '!' gives indexes 0 to 4
							// in the order CreateLicenseFile wrote them.
							strDes = IsCrypt.Decrypt(encrypedStr, ISGUIDE).Split(new char[] {'!'});
					
							// The stored event-log source (field 1) and the fixed tag (field 3)
							// must both match before the company, user and email are accepted.
							if ((strDes[1] == EVENT_LOG_SOURCE) && (strDes[3] == "RetailSQLProfessional"))
							{
								company = strDes[0];
								success = true;
								user = strDes[2];
								email = strDes[4];
							}
							else
							{
								WriteError("License File is not valid", 50, @"IsApp.ReadLicenseFile");
							}
						}
					}
				}
				else
				{
					WriteInformation(string.Format("License File not found:{0}", userLicenseFile), 45, @"IsApp.ReadLicenseFile");
				}
			}
			catch(Exception e)
			{
				success = false;
				WriteException(e, 35, @"IsApp.ReadLicenseFile");
			}

			return success;
		}

		/// <summary>
		/// Each logging helper uses &amp;&amp; so m_evtLog is never called while null. It returns
		/// false in that case, otherwise whatever the event log call returns.
		/// </summary>
		public static bool WriteInformation(string information, int eventID, string module) 
		{
			return ((m_evtLog != null) && m_evtLog.WriteInformation(information, eventID, module));
		}

		public static bool WriteInformation(Exception e, string strComment, int eventID, string module)
		{
			return (m_evtLog != null) && m_evtLog.WriteInformation(e, strComment, eventID, module);
		}

		public static bool WriteWarning(string warning, int eventID, string module)
		{
			return (m_evtLog != null) && m_evtLog.WriteWarning(warning, eventID, module);
		}

		public static bool WriteWarning(Exception e, string strComment, int eventID, string module)
		{
			return (m_evtLog != null) && m_evtLog.WriteWarning(e, strComment, eventID, module);
		}

		public static bool WriteWarning(Exception e, int eventID, string module)
		{
			return (m_evtLog != null) && (m_evtLog.WriteWarning(e, eventID, module));
		}

		public static bool WriteError(string error, int eventID, string module)
		{
			return (m_evtLog != null) && (m_evtLog.WriteError(error, eventID, module));
		}

        public static bool WriteException(Exception e, string strComment, int eventID, string module)
		{
			return (m_evtLog != null) && (m_evtLog.WriteException(e, strComment, eventID, module));
		}

		public static bool WriteException(Exception e, int eventID, string module)
		{
			return (m_evtLog != null) && (m_evtLog.WriteException(e, eventID, module));
		}
	}

}
