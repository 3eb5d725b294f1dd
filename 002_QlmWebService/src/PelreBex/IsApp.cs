/*
 * Holds process-wide configuration, paths and license state as static fields, and sets them up at
 * startup. Initialize fills CurrentUser, InstallDir, SOFTWARE_VERSION, the stored license key
 * (Windows only, from HKLM) and UserDir; the license-file methods later rely on InstallDir and
 * UserDir to find and place files. RegisterLicense writes keys to the same registry path that
 * Initialize reads. CreateLicenseFile encrypts and writes XML, and ReadLicenseFile decrypts a
 * license file, both keyed by ISGUIDE, so that field must be set before either is called. Every
 * log call goes through wrappers that forward to m_evtLog and do nothing until it is assigned.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Xml;
using System.Reflection;

using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Text.Json;
using static PelreBex.QlmConst;
using static PelreBex.IsGoogle;

namespace PelreBex
{
	public class IsApp
	{
		private const string llc = "IsApp";

		public static string PRODUCT_NAME = "QLicense Management Server";
		public static string EVENT_LOG_SOURCE = "QLicense Management Server";

		public static string EVENT_LOG_LEVEL = "QLM";

		public static string MANUFACTURER_NAME = "Valredex.example";

		public static string INSTALLDIR = "InstallDir";
		public static string LICENSEKEY = "LicenseKey";
		public static string ACTIVATIONKEY = "ActivationKey";
		public static string ACTIVE_LOCATION = "ActiveLocation";
		public static string ACTIVE_LOCATION_STATUS = "ActiveLocationStatus";
		public static string LOCATION_TO_ACTIVATE = "LocationToActivate";
		public static string HELP_FILE = "QlmweblicenseUserGuide";
		public static string EXE_NAME = "QLicense Management Server";

		/// <summary>
		/// Default only; Initialize replaces it with the entry assembly's product version, and
		/// GetBasicSystemInformation appends it to its report.
		/// </summary>
		public static string SOFTWARE_VERSION = "23.9.21";
		public static string LOG_FILE = "";
		public static string COMPANY_URL = "https://www.valredex.example";

		public static string CHAT_URL = "https://www.valredex.example/QlmLicenseLib/Qlm/QlmChat.php";

		public static string COMPANY_EMAIL = "info@valredex.example";

		public static string DATE_FORMAT = "yyyy-MM-dd";
		public static char LICENSE_KEY_SEPARATOR = ';';

		public static int PRODUCT_ID = 4;
		public static int MAJOR_VERSION = 2;
		public static int MINOR_VERSION = 0;

		public static string ISGUIDP;
		/// <summary>
		/// Encryption key for both CreateLicenseFile overloads and for ReadLicenseFile; it stays
		/// null until assigned, and a null key passed as encKey makes the first CreateLicenseFile
		/// overload throw on encKey.Length and return false.
		/// </summary>
		public static string ISGUIDE;

		public static string FOLDER_DATA = "data";
		public static string FOLDER_HTML = "html";
		public static string FOLDER_IMAGES = "QlmImages";
		public static string FOLDER_ICONS = "images";

		public static IsResourceManager m_ResourceMgr;
		/// <summary>
		/// Each Write wrapper below returns false without logging while this is null, so messages
		/// from Initialize are lost unless it is set first.
		/// </summary>
		public static IsEventLog m_evtLog;
		public static string InstallDir = "";
		/// <summary>
		/// LicenseKey and ActivationKey are property views over appLicenseKey and appActivationKey,
		/// so writing either the property or the field has the same effect.
		/// </summary>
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

		public static string appLicenseKey = "";
		public static string appActivationKey = "";
		public static string UserDir = "";
		public static string licenseEvaluationMessage = "";

		public static string CurrentUser = "";

		/// <summary>
		/// Runs in a fixed order: user name, install folder, version, stored license key, then user
		/// folder. The user and registry lookups run only on Windows, so elsewhere CurrentUser and
		/// appLicenseKey keep their prior values.
		/// </summary>
		public static bool Initialize()
		{
			try
			{
				if (OperatingSystem.IsWindows())
					CurrentUser = IsSystem.GetCurrentUser();
				WriteInformation($"CurrentUser = {CurrentUser}", 5, "Initialize");

				string strRegistry = $"SOFTWARE\\{MANUFACTURER_NAME}";
				strRegistry = $"{strRegistry}\\{PRODUCT_NAME}";

				Assembly processAssembly = Assembly.GetEntryAssembly();
				if (processAssembly == null)
					processAssembly = Assembly.GetCallingAssembly();

				InstallDir = IsFile.GetDirectoryNameFromFileName(processAssembly.Location);
				// A host started from a Tools subfolder is treated as running from its parent; the
				// suffix test ignores case and expects a backslash path.
				if (InstallDir.EndsWith("\\Tools", StringComparison.InvariantCultureIgnoreCase))
					InstallDir = IsFile.RemoveLastDirectory(InstallDir);

				SOFTWARE_VERSION = Convert.ToString(IsAssembly.GetProductVersion(processAssembly));

				if (OperatingSystem.IsWindows())
					appLicenseKey = IsRegistryKey.GetStringValue(Microsoft.Win32.Registry.LocalMachine, strRegistry, LICENSEKEY);

				// UserDir is built only when empty, so a value set before Initialize is kept;
				// otherwise it becomes ApplicationData\<manufacturer>\<product> and is created if
				// missing.
				if (UserDir.Length == 0)
				{
					UserDir = IsFolder.GetStandardDirectory(Environment.SpecialFolder.ApplicationData) + "\\" + MANUFACTURER_NAME;
					UserDir = UserDir + "\\" + PRODUCT_NAME;
					if (!Directory.Exists(UserDir))
						IsFile.CreateDirectory(UserDir);
				}

				// When the assembly location gave no directory, the process directory is used
				// instead, with the same Tools trimming.
				if (!string.IsNullOrEmpty(InstallDir))
				{
					WriteInformation($"InstallDir = {InstallDir}, UserDir = {UserDir}", 15, "Initialize");
				}
				else
				{
					InstallDir = IsShell.GetCurrentProcessDirectory();
					if (InstallDir.EndsWith("\\Tools", StringComparison.InvariantCultureIgnoreCase))
						InstallDir = IsFile.RemoveLastDirectory(InstallDir);
					WriteInformation($"InstallDir = {InstallDir}", 10, "Initialize");
				}

				return true;
			}
			catch (Exception ex)
			{
				WriteException(ex, 20, "Initialize");
			}
			return true;
		}

		public static string GetBasicSystemInformation()
		{
			string information = String.Empty;
			try
			{
				// The {3:0} and {4:0} formats print processor count and memory without decimals;
				// any exception from a lookup is logged and an empty string is returned.
				information = String.Format("Info.OS: {0}, Architecture: {1}, ServicePack: {2}, Processors: {3:0}, Memory: {4:0} MBytes, {5}",
									new object[] { IsOS.GetPlatformVersionString(),
												   IsSystem.GetOsArchitecture(),
												   IsSystem.ServicePack(),
												   IsSystem.GetProcessorCount(),
												   IsSystem.GetMemory(),
												   SOFTWARE_VERSION
									});
			}
			catch (Exception e)
			{
				WriteException(e, 25, "GetBasicSystemInformation");
			}
			return information;
		}

		/// <summary>
		/// Creates the HKLM subkey if needed and stores both keys, and updates the in-memory copies
		/// even when CreateSubKey returns null; off Windows it returns false and changes nothing.
		/// </summary>
		public static bool RegisterLicense(string activationKey, string computerKey)
		{
			if (!OperatingSystem.IsWindows())
				return false;

			RegistryKey key = Registry.LocalMachine;
			string subKey = $"SOFTWARE\\{MANUFACTURER_NAME}";
			subKey = $"{subKey}\\{PRODUCT_NAME}";

			RegistryKey swKey = key.CreateSubKey(subKey, true);
			if (swKey != null)
			{
				swKey.SetValue(ACTIVATIONKEY, activationKey);
				swKey.SetValue(LICENSEKEY, computerKey);
			}
			appActivationKey = activationKey;
			appLicenseKey = computerKey;
			return true;
		}


		/// <summary>
		/// Returns the first argument equal to strArg ignoring case, as written in args, and sets
		/// nIndex to its position; e.g. args {"-q", "/Setup"} with "/setup" returns "/Setup" and
		/// nIndex 1. With no match it returns empty and leaves nIndex unchanged.
		/// </summary>
		public static string QueryCommandLineArgument(string[] args, string strArg, ref int nIndex)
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

		static public ELicenseState LicenseStatus
		{
			get { return m_eLicenseStatus; }
			set { m_eLicenseStatus = value; }
		}

		/// <summary>
		/// Starts as LicenseOK; only the LicenseStatus setter changes it within this class.
		/// </summary>
		protected static ELicenseState m_eLicenseStatus = ELicenseState.LicenseOK;

		/// <summary>
		/// Writes an indented UTF-8 XML file with a version processing instruction and a license
		/// element whose value attribute holds company;user;email encrypted. An empty encKey falls
		/// back to ISGUIDE. Failures are logged as information and return false, and the writer is
		/// closed in finally so the file is released either way.
		/// </summary>
		public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
		{

			string LicenseInfo;
			XmlTextWriter licenseXmlWriter = null;
			bool dataExist = false;
			try
			{
				if (encKey.Length == 0)
					encKey = ISGUIDE;

				licenseXmlWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
				licenseXmlWriter.Formatting = Formatting.Indented;
				licenseXmlWriter.Indentation = 4;
				licenseXmlWriter.WriteProcessingInstruction("version", "1");

				LicenseInfo = IsCrypt.Encrypt($"{company};{user};{email}", encKey);

				licenseXmlWriter.WriteStartElement("license");
				licenseXmlWriter.WriteAttributeString("value", LicenseInfo);
				licenseXmlWriter.WriteEndDocument();
				dataExist = true;
			}
			catch (Exception e)
			{
				dataExist = false;
				WriteInformation(IsException.FullMessage(e), 30, "CreateLicenseFile");
			}
			finally
			{
				if (licenseXmlWriter != null)
				{
					licenseXmlWriter.Close();
					licenseXmlWriter.Dispose();
				}
			}

			return dataExist;
		}

		/// <summary>
		/// Writes the same content to license.xml in UserDir and then in InstallDir; the second
		/// write is attempted even if the first fails, and &amp;= makes the result true only when
		/// both succeed.
		/// </summary>
		public static bool CreateLicenseFile(string company, string user, string email)
		{

			bool dataExist = false;
			try
			{
				string exportFile = UserDir + "\\license.xml";
				dataExist = CreateLicenseFile(exportFile, company, user, email, ISGUIDE);

				exportFile = InstallDir + "\\license.xml";
				dataExist &= CreateLicenseFile(exportFile, company, user, email, ISGUIDE);
			}
			catch (Exception e)
			{
				WriteException(e, 55, "CreateLicenseFile");
			}
			return dataExist;
		}


		/// <summary>
		/// Looks for dbname.dat in UserDir, then InstallDir. The value attribute of the root
		/// license element is decrypted with ISGUIDE and split on '!'; fields 1 and 3 must equal
		/// the two fixed literals, and fields 0, 2 and 4 become company, user and email.
		/// </summary>
		public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
		{
			string[] licenseInfo = new string[5];
			bool userFileFound = false;
			try
			{
				string licenseFile = UserDir + "\\dbname.dat";
				if (!File.Exists(licenseFile))
					licenseFile = InstallDir + "\\dbname.dat";

				if (File.Exists(licenseFile))
				{
					using (FileStream fs = File.Open(licenseFile, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						XmlDocument doc = new XmlDocument();
						doc.Load(fs);

						XmlElement root = IsXmlUtils.SelectSingleNode(doc, doc, "/license", false);
						string licText = IsXmlUtils.GetStringAttribute(root, "value", "");
						if (licText.Length > 0)
						{
							WriteInformation("dbname.dat without text found", 40, "ReadLicenseFile");

							// Short input throws on indexing and the catch returns false: with
							// fewer than four parts no ref value changes, but with exactly four
							// matching parts company and user are already set before reading field
							// 4 throws.
							licenseInfo = IsCrypt.Decrypt(licText, ISGUIDE).Split('!', StringSplitOptions.None);
							if (licenseInfo[1] == "LICENSE_FILE_MARKER" && licenseInfo[3] == "isq07xvf")
							{
								company = licenseInfo[0];
								user = licenseInfo[2];
								email = licenseInfo[4];
								userFileFound = true;
							}
							else
								WriteError("Invalid Web License File!!!", 50, "ReadLicenseFile");
						}
					}
				}
				else
				{
					WriteInformation($"{licenseFile} not found", 45, "ReadLicenseFile");
				}
			}
			catch (Exception e)
			{
				userFileFound = false;
				WriteException(e, 35, "ReadLicenseFile");
			}

			return userFileFound;
		}

        /// <summary>
        /// Each wrapper short-circuits on a null m_evtLog and returns false; otherwise it returns
        /// whatever the log call reports.
        /// </summary>
        public static bool WriteInformation(string information, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteInformation(information, eventID, module);
		}

		public static bool WriteInformation(Exception e, string strComment, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteInformation(e, strComment, eventID, module);
		}

		public static bool WriteWarning(string warning, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteWarning(warning, eventID, module);
		}

		public static bool WriteWarning(Exception e, string strComment, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteWarning(e, strComment, eventID, module);
		}

		public static bool WriteWarning(Exception e, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteWarning(e, eventID, module);
		}

		public static bool WriteError(string error, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteError(error, eventID, module);
		}

		public static bool WriteException(Exception e, string strComment, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteException(e, strComment, eventID, module);
		}

		public static bool WriteException(Exception e, int eventID, string module)
		{
			return m_evtLog != null && m_evtLog.WriteException(e, eventID, module);
		}

		/// <summary>
		/// Static mail sender instances, shared process-wide like the rest of this class; they
		/// start null.
		/// </summary>
		public static SmtpSender SmtpSender;
		public static SoGraphMail soGraphMail;
		public static SoGmailApi soGmail;
	}

}
