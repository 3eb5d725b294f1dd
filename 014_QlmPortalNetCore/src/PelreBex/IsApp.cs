/*
 * Holds the application's process-wide static settings and state, and the helpers that fill them.
 * Initialize works out the current user, the install directory, the per-user data directory, the
 * version and the stored license key. It should run before the license file helpers, because they
 * build their paths from InstallDir and UserDir. RegisterLicense stores keys in the machine
 * registry and in the static fields, while the license file pair writes and reads an encrypted
 * credentials record in user.dat. All logging goes through the Write wrappers, which fall back to
 * debug output when no event log is attached. IsBool adds a three-state true/false/not-set logic
 * class with ordered operators.
 */
using System;
using System.Runtime.Versioning;
using System.Reflection;
using System.Data.Common;
using System.IO;
using System.Xml;
using System.Text;
using System.Diagnostics;
using System.Security.Principal;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using System.Net.Mail;
using QlmUtils;
using QlmLicenseLib;

namespace PelreBex
{
	/// <summary>
	/// All members are static, so every caller in the process shares one copy of these settings and
	/// this state.
	/// </summary>
	public class IsApp
	{
		#region Members

		static public string	PRODUCT_NAME = "CylaDorDNA";
		static public string	EVENT_LOG_SOURCE = "CylaDorDNA";
		static public string	EVENT_LOG_LEVEL = "CylaDorDNA";
		static public string	MANUFACTURER_NAME = "CylaDor";
		static public string	INSTALLDIR = "CylaDorDNA";
		static public string	EXE_NAME = "CylaDorDNA";
		static public string	LICENSEKEY = "LicenseKey";
		static public string	ACTIVATIONKEY = "ActivationKey";
		static public string	ACTIVE_LOCATION = "ActiveLocation";
		static public string	ACTIVE_LOCATION_STATUS = "ActiveLocationStatus";
		static public string	LOCATION_TO_ACTIVATE = "LocationToActivate";
		static public string	HELP_FILE = "DNAHelp.chm";
		static public string	SOFTWARE_VERSION = "3.2";
		static public string	LOG_FILE = "";
		static public string	COMPANY_URL = "https://www.cyladorsoftware.com";		// main url for in app help
		static public string	CHAT_URL = "";
		static public string	COMPANY_EMAIL = "cyladordna@cyladorsoftware.com";
		static public string	DATE_FORMAT = "yyyy/MM/dd hh:mm:ss";
		static public char		LICENSE_KEY_SEPARATOR = ':';
		static public int		PRODUCT_ID = 4;																		// unique product id for qlm
		static public int		MAJOR_VERSION = 2;
		static public int		MINOR_VERSION = 0;
		static public string	ISGUIDP = "d7e73ddb80622c46a107d033d01e7a50";														// product guid
		/// <summary>
		/// Default key passed to IsCrypt for user.dat. ReadLicenseFile always decrypts with this
		/// key, so a file written with any other encKey will not read back.
		/// </summary>
		static public string	ISGUIDE = "b90da8424a5e5fe88c5917023ca9194f";														// crypt guid
		public static string FOLDER_DATA = "Data";
		public static string FOLDER_HTML = "HTML";
		public static string FOLDER_IMAGES = "HTML/Images";
		public static string FOLDER_ICONS = "Images/Icons";

		static public IsResourceManager m_ResourceMgr = null;
		/// <summary>
		/// Null until a caller assigns it. While it is null, every Write method only emits debug
		/// output and returns false, and that includes the messages Initialize logs.
		/// </summary>
		static public IsEventLog m_evtLog = null;
        static public string	InstallDir = string.Empty;
		static public string	appLicenseKey = string.Empty;
		static public string	appActivationKey = string.Empty;

		static public string	UserDir = string.Empty;				// directory outside installation directory where user dat is stored
		static public string	licenseEvaluationMessage = string.Empty;
		static public string	CurrentUser = string.Empty;

		/// <summary>
		/// Starts as LicenseOK and, in this class, changes only through the LicenseStatus setter.
		/// </summary>
		protected static ELicenseState m_eLicenseStatus = ELicenseState.LicenseOK;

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

		#endregion Members

		#region Public Access

		public static string LicenseKey
		{
		get { return appLicenseKey; }
		set{ appLicenseKey = value; }
		}

		// property to get the activation key
		public static string ActivationKey
		{
		get { return appActivationKey; }
		set {appActivationKey = value; }
		}
		
		public static bool Initialize()
		{
			string strBaseRegKey = null;
			Assembly assembly = null;

			try
			{
				// see if we can get the current user
				if(OperatingSystem.IsWindows())
					CurrentUser = WindowsIdentity.GetCurrent().Name;

				WriteInformation("Application context userid: " + CurrentUser, (int)EventIDs.General, "IsApp.Initialize");

				// On Windows, Path.Combine joins with a backslash, giving the registry path
				// SOFTWARE\<manufacturer>\<product>, which RegisterLicense also opens.
				strBaseRegKey = Path.Combine("SOFTWARE", MANUFACTURER_NAME);
				strBaseRegKey = Path.Combine(strBaseRegKey, PRODUCT_NAME);

				// first determine who called us, we need to be able to determine if this is a user or service app context
				Assembly entryAssembly = Assembly.GetEntryAssembly();
				// GetEntryAssembly can return null when the process was started from unmanaged
				// code; the calling assembly is used instead.
				if(entryAssembly == null)
					assembly = Assembly.GetCallingAssembly();
				else
					assembly = entryAssembly;

				InstallDir = Path.GetDirectoryName(assembly.Location);
				// An assembly under C:\App\bin gives C:\App, so the install directory is the
				// parent of a bin folder. The test is for a backslash, so only Windows-style paths
				// are trimmed.
				if (!String.IsNullOrEmpty(InstallDir) && InstallDir.EndsWith("\\bin", StringComparison.InvariantCultureIgnoreCase))
					InstallDir = Path.GetDirectoryName(InstallDir);

				// Replaces the initial value with the running assembly's four-part version string,
				// such as 1.0.0.0.
				SOFTWARE_VERSION = assembly.GetName().Version.ToString();

				// and also get the local machine entries
				if(OperatingSystem.IsWindows())
					appLicenseKey = IsRegistryKey.GetStringValue(Registry.LocalMachine, strBaseRegKey, LICENSEKEY);

				// Filled only when still empty, so a value set before Initialize is kept. The
				// directory is created so that later writes of user.dat have a target.
				if(UserDir.Length == 0)
				{
					UserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME);
					UserDir = Path.Combine(UserDir, PRODUCT_NAME);
					if(!Directory.Exists(UserDir))
						Directory.CreateDirectory(UserDir);
				}

				// Fallback for when the assembly location gave no directory. Trailing separators
				// are trimmed first so the \bin test can match.
				if (string.IsNullOrEmpty(InstallDir))
				{
					InstallDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
					if (InstallDir.EndsWith("\\bin", StringComparison.InvariantCultureIgnoreCase))
						InstallDir = Path.GetDirectoryName(InstallDir);
				}
				WriteInformation(string.Format("Install directory set to: {0}", InstallDir), (int)EventIDs.ConfigurationChange, "IsApp.Initialize");
				WriteInformation(string.Format("User directory set to: {0}", UserDir), (int)EventIDs.ConfigurationChange, "IsApp.Initialize");
			}
			catch(Exception exc)
			{
				// Any failure, such as a registry or directory error, is logged and reported as
				// false. Fields set before the failure keep their new values.
				WriteException(exc, (int) EventIDs.InitializationFailed, "IsApp.Initialize");
				return false;
			}
			return true;
		}
		
		// called to register a license with the machine
		// app isnt running as a service at this point, so safe to write the registry here
		public static bool RegisterLicense(string activationKey, string computerKey)
		{
			// The registry exists only on Windows, so nothing is stored elsewhere.
			if(!OperatingSystem.IsWindows())
				return false;

			RegistryKey machineKey = Registry.LocalMachine;
			
			string strBaseRegKey = Path.Combine("SOFTWARE", MANUFACTURER_NAME);
			
			// next get the product path for the service
			strBaseRegKey = Path.Combine(strBaseRegKey, PRODUCT_NAME);
			// Opened writable, which needs rights to write under the local machine hive. There is
			// no try block here, so an exception from this call reaches the caller.
			RegistryKey subKey = machineKey.OpenSubKey(strBaseRegKey, true);

			// If the key does not exist, nothing goes to the registry, yet the statics are still
			// updated and true is returned.
			if(subKey != null)
			{
				subKey.SetValue(ACTIVATIONKEY, activationKey);
				subKey.SetValue(LICENSEKEY, computerKey);
			}

			// and store in our static object
			appActivationKey = activationKey;
			appLicenseKey = computerKey;
			return true;
		}

		/// <summary>
		/// Returns the first argument that equals strArg ignoring case, with its original casing,
		/// and sets nIndex to its position. For example, args {"-x","/Service"} with "/service"
		/// returns "/Service" and sets nIndex to 1. With no match it returns an empty string and
		/// leaves nIndex unchanged.
		/// </summary>
		public static string QueryCommandLineArgument(string [] args, string strArg, ref int nIndex)
		{
			if(args.Length == 0)
				return "";

			for(int nCntr=0; nCntr < args.Length; nCntr++)
			{
				if(string.Compare(args[nCntr], strArg, true) == 0)
				{
					nIndex = nCntr;
					return args[nCntr];	// return the arg
				}
			}
			return "";	// none found
		}

		public static ELicenseState LicenseStatus
		{
			get { return m_eLicenseStatus; }
			set { m_eLicenseStatus = value; }
		}

		/// <summary>
		/// Writes a single Authentication element whose EncrTxt attribute holds the encrypted
		/// credentials. Errors are logged as information and return false, and the finally block
		/// still flushes and closes a writer that was opened.
		/// </summary>
		public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
		{
			bool	bRes = false;
			XmlTextWriter	xmlWriter = null;

			try
			{
				// An empty key falls back to ISGUIDE.
				if(encKey.Length == 0)
					encKey = ISGUIDE;

				xmlWriter = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 4;
				xmlWriter.WriteProcessingInstruction("xml", "encoding=\"utf-8\"");

				string strEncrCreds;

				// The layout is company;:;user;;email, so Acme, Bob and b@x give Acme;:;Bob;;b@x.
				// ReadLicenseFile splits that on ';' into five parts and checks parts 1 and 3. A
				// ';' inside any field shifts the parts, so the values are either rejected or read
				// back wrongly.
				strEncrCreds = IsCrypt.Encrypt(company + ";:;" + user + ";;" + email, encKey);
				xmlWriter.WriteStartElement("Authentication");
				xmlWriter.WriteAttributeString("EncrTxt", strEncrCreds); 
				xmlWriter.WriteEndElement();

				bRes = true;
			}
			catch(Exception exc)
			{
				bRes = false;
				WriteInformation(exc.Message, 0, "IsApp.CreateLicenseFile");
			}
			finally
			{
				if(xmlWriter != null)
				{
					xmlWriter.Flush();
					xmlWriter.Close();
				}
			}
			return bRes;
		}
		
		// create the user info filename
		public static bool CreateLicenseFile(string company, string user, string email)
			{
			bool bRes = false;

			try
			{
				string filePath = System.IO.Path.Combine(UserDir, "user.dat");		// always create this one in the users area
				bRes = CreateLicenseFile(filePath, company, user, email, ISGUIDE);

				// we want to create the same file in the users dir and program dir, because we do allow running standalone from usb, and the 
				// reader needs to be able to see the same dat file
				filePath = System.IO.Path.Combine(InstallDir, "user.dat");
				bRes &= CreateLicenseFile(filePath, company, user, email, ISGUIDE);
			}
			catch(Exception exc)
			{
				WriteException(exc, (int) QlmEventIDs.General, "IsApp.CreateLicenseFile");
			}
			return bRes;
		}

		public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
		{
			bool	bRes = false;
			XmlTextWriter	xmlWriter = null;

			try
			{
				string filePath = System.IO.Path.Combine(UserDir, "user.dat");

				// if the file doesnt exist...
				if(!File.Exists(filePath))
				{
					// use the install directory for the service
					filePath = System.IO.Path.Combine(InstallDir, "user.dat");
				}

				if(File.Exists(filePath))
				{
					FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
					try
					{
						// load the stream into an XMLDocument
						XmlDocument doc = new XmlDocument();
						doc.Load(fs);

						string strEncrCreds = IsXmlUtils.GetStringAttribute(IsXmlUtils.SelectSingleNode(doc, doc, "Authentication", false), "EncrTxt", "");

						if(strEncrCreds.Length > 0)
						{
							WriteInformation("Credentials found in user.dat file", (int) QlmEventIDs.General, "IsApp.ReadLicenseFile");
							// If the decrypted string has too few parts, the indexing below can
							// throw; the outer catch then logs it and returns false.
							string[] strCreds = IsCrypt.Decrypt(strEncrCreds, ISGUIDE).Split(';');
							if(strCreds[1] == ":" && strCreds[3] == "")
							{
								company = strCreds[0];
								user = strCreds[2];
								email = strCreds[4];
								bRes = true;
							}
							else
								WriteError("Invalid credentials found in user.dat file", (int) QlmEventIDs.InvalidOrUnexpectedData, "IsApp.ReadLicenseFile");
						}
					}
					finally
					{
						if (fs != null)
							fs.Dispose();
					}
				}
				else
				{
					WriteInformation(string.Format("user.dat file not found: {0}", filePath), (int) QlmEventIDs.FileNotFound, "IsApp.ReadLicenseFile");
				}
			}
			catch(Exception exc)
			{
				bRes = false;
				WriteException(exc, (int) QlmEventIDs.General, "IsApp.ReadLicenseFile");
			}
			finally
			{
				if(xmlWriter != null)
				{
					xmlWriter.Flush();
					xmlWriter.Close();
				}
			}
			return bRes;
		}

		// Write Methods
		public static bool WriteInformation(string information, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteInformation(information, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + information);
				return false;
			}
		}

		/// <summary>
		/// Without an event log, only strComment is printed, not the exception details; the same
		/// holds for the other overloads that take a comment.
		/// </summary>
		public static bool WriteInformation(Exception e, string strComment, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteInformation(e, strComment, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + strComment);
				return false;
			}
		}

		public static bool WriteWarning(string warning, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteWarning(warning, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + warning);
				return false;
			}
		}

		public static bool WriteWarning(Exception e, string strComment, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteWarning(e, strComment, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + strComment);
				return false;
			}
		}

		public static bool WriteWarning(Exception e, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteWarning(e, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + e.Message);
				return false;
			}
		}

		public static bool WriteError(string error, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteError(error, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + error);
				return false;
			}
		}

		public static bool WriteException(Exception e, string strComment, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteException(e, strComment, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + strComment);
				return false;
			}
		}

		public static bool WriteException(Exception e, int eventID, string module)
		{
			if(m_evtLog != null)
				return m_evtLog.WriteException(e, eventID, module);
			else
			{
				Debug.WriteLine("m_evtLog is null, event: " + eventID.ToString() + ", " + e.Message);
				return false;
			}
		}
		#endregion Public Access

		#region Inner Classes

		/// <summary>
		/// Shared mail senders, null until assigned, so callers must check for null before use.
		/// </summary>
		public static SoSmtp soSmtp = null;
		public static SoGraphMail soGraphMail = null;
		public static SoGmailApi soGmail = null;

		#endregion Inner Classes
	}

	#region The IsBool Class
	// provides a three-value logic system in C#, because sometimes, you need null
	// it is used to determine whether a value was passed or left to the default (not set)
	public class IsBool
	{
		/// <summary>
		/// The three canonical values are -1 for false, 0 for not set and 1 for true. The operators
		/// order them as false &lt; not set &lt; true.
		/// </summary>
		public static readonly IsBool IsNotSet = new IsBool(0);
		public static readonly IsBool IsFalse = new IsBool(-1);
		public static readonly IsBool IsTrue = new IsBool(1);
		protected int value;

		// Construct explicitly from an Int32
		public IsBool(int value)
		{
			// Any int is accepted. Values other than -1, 0 and 1 still work with the operators but
			// make ToString throw.
			this.value = value;
		}

		// Implicitly construct from a bool
		public static implicit operator IsBool(bool x)
		{
			return x ? IsTrue : IsFalse;
		}

		// Explicitly cast to a bool - a value that is not set yields false
		public static explicit operator bool(IsBool x)
		{
			// Equivalent to value > 0, so both not set and false give false.
			return (x.value != 0 ? x.value > 0 : false) ? true : false;
		}

		public static explicit operator int(IsBool x)
		{
			return x.value;
		}

		/// <summary>
		/// A null operand equals only null.
		/// </summary>
		public static bool operator ==(IsBool x, IsBool y)
		{
			// Compares by value, which matters because &, | and ! return new instances rather than
			// the static ones. For example, (IsTrue & IsTrue) == IsTrue is true even though the
			// references differ.
			return ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value);
		}

		public static bool operator !=(IsBool x, IsBool y)
		{
			return !(x == y);
		}

		public static IsBool operator !(IsBool x)
		{
			// Swaps true and false and leaves not set as not set, because 0 negates to 0.
			return new IsBool(-x.value);
		}

		public static IsBool operator &(IsBool x, IsBool y)
		{
			// AND takes the minimum, so IsTrue & IsNotSet gives 0 (not set) and anything & IsFalse
			// gives -1.
			return new IsBool(x.value < y.value ? x.value : y.value);
		}

		public static IsBool operator |(IsBool x, IsBool y)
		{
			// OR takes the maximum, so IsFalse | IsNotSet gives not set and anything | IsTrue
			// gives true.
			return new IsBool(x.value > y.value ? x.value : y.value);
		}

		// These two operators are very important for making
		// short-circuiting AND and OR operations work with
		// IsBool operators
		public static bool operator true(IsBool x)
		{
			// With these, x && y returns x when x is false and otherwise x & y. Likewise, x || y
			// returns x when x is true and otherwise x | y, so a not-set left operand never
			// short-circuits.
			return x.value > 0;
		}

		public static bool operator false(IsBool x)
		{
			return x.value < 0;
		}

		public static implicit operator string(IsBool x)
		{
			// Any positive value reads as "true" and any negative one as "false", whereas ToString
			// handles only -1, 0 and 1.
			return x.value > 0 ? "true" : (x.value < 0 ? "false" : "not set");
		}

		public override bool Equals(object o)
		{
			try
			{
				// A non-IsBool argument ends in the catch and returns false; null is not equal.
				return this == (IsBool)o;
			}
			catch
			{
				return false;
			}
		}

		public override int GetHashCode()
		{
			// The hash is the stored value itself, which keeps it consistent with the value-based
			// ==.
			return value;
		}

		public override string ToString()
		{
			switch (value)
			{
				case -1:
					return "IsFalse";

				case 0:
					return "IsNotSet";

				case 1:
					return "IsTrue";

				default:
					throw new InvalidOperationException();
			}
		}

		public static IsBool ConvertToIsBool(string val)
		{
			// Matching ignores case. Any other text, including null or empty, gives IsNotSet; for
			// example, "yes" gives IsNotSet.
			if (string.Compare(val, "True", true) == 0 || string.Compare(val, "IsTrue", true) == 0)
				return IsBool.IsTrue;
			else if (string.Compare(val, "False", true) == 0 || string.Compare(val, "IsFalse", true) == 0)
				return IsBool.IsFalse;
			else
				return IsBool.IsNotSet;
		}
	}
	#endregion
}
