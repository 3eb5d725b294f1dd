/*
 * Holds process-wide application settings in public static fields: the static constructor fills
 * them with defaults, and Initialize then works out the current user, install directory, version,
 * per-user data folder and, on Windows, the license key stored in the registry. The manufacturer
 * and product names set the registry subkey and the user folder, so callers who change them must
 * do it before calling Initialize. License data is kept in two places: RegisterLicense writes to
 * the registry, and the license-file methods store DES-encrypted company, user and email text in
 * XML under the user and install data folders, keyed by ISGUIDE. The Write* methods forward to the
 * shared event log, or return false when none has been assigned.
 */
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Security.Principal;
using IsolatedStorage=System.IO.IsolatedStorage;
using Microsoft.Win32;
using System;
using System.Xml;
using System.IO;
using System.Text;
using System.Xml.XPath;
using QlmServerUtils;

namespace IsUtils
{
    public class IsApp
    {
        /// <summary>
        /// Passed as the module tag on every Logger and ErrorLogger call in this class.
        /// </summary>
        private const string ModuleName="IsApp";
        //-----------------------------------------------
        //----------------MUST-be-Modified---------------
        //-----------------------------------------------

        //This is a critical section so all these constants
        //must be properly initialized

        public static string PRODUCT_NAME = "IsApp";
        public static string EVENT_LOG_SOURCE = "IsApp";
        public static string EVENT_LOG_LEVEL = "Information";
        /// <summary>
        /// Joined with PRODUCT_NAME to build both the registry path SOFTWARE\manufacturer\product
        /// and the per-user folder under ApplicationData.
        /// </summary>
        public static string MANUFACTURER_NAME;
        public static string INSTALLDIR;
        /// <summary>
        /// Registry value names, set by the static constructor to "LicenseKey" and "ActivationKey";
        /// Initialize reads LICENSEKEY and RegisterLicense writes both.
        /// </summary>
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
        /// <summary>
        /// DES key for license files: CreateLicenseFile uses it when given an empty key, and
        /// ReadLicenseFile always decrypts with it. The static constructor does not assign it.
        /// </summary>
        public static string ISGUIDE;
        public static string FOLDER_DATA;
        public static string FOLDER_HTML;
        public static string FOLDER_IMAGES;
        public static string FOLDER_ICONS;

        //-----------------------------------------------
        public static IsResourceManager m_ResourceMgr;
        /// <summary>
        /// Stays null until a caller assigns it; while it is null, every Write* wrapper below
        /// returns false without logging.
        /// </summary>
        public static IsEventLog m_evtLog;
        /// <summary>
        /// The install directory that Initialize fills in; INSTALLDIR above is only set to "" in
        /// this class.
        /// </summary>
        public static string InstallDir;
        //-----------------------------------------------
        public static string LicenseKey
        {
            // Backed by appLicenseKey, which Initialize loads from the registry and
            // RegisterLicense overwrites.
            get { return appLicenseKey; }
            set { appLicenseKey = value; }
        }
        //-----------------------------------------------
        public static string ActivationKey
        {
            get { return appActivationKey; }
            set { appActivationKey = value; }
        }

        
        // -------  static intialization -------
        static IsApp()
        {
                // Runs once, before any static member is first used. It gives every string field a
                // non-null start value except ISGUIDP and ISGUIDE.
                FOLDER_DATA = "data";
                DATE_FORMAT = "yy/MM/dd";
                FOLDER_HTML = "html";
                FOLDER_IMAGES = "images";
                LICENSE_KEY_SEPARATOR = ';';
	            MINOR_VERSION = 0;
	            PRODUCT_ID = 4;
	            MAJOR_VERSION = 2;

                CHAT_URL = "https://chat.company.example";
                COMPANY_EMAIL = "support@company.example";

                LICENSEKEY = "LicenseKey";
                ACTIVATIONKEY = "ActivationKey";

                EXE_NAME = "";
                FOLDER_ICONS = "helpicons";
                InstallDir = "";

                ACTIVE_LOCATION = "";
                ACTIVE_LOCATION_STATUS = "";
                LOCATION_TO_ACTIVATE = "Company dot example";
                HELP_FILE = "";
                SOFTWARE_VERSION = "";
                // Must start as "" rather than null, because Initialize only builds the default
                // folder when UserDir.Length is 0. A caller can assign a custom folder before
                // Initialize to skip that step.
                UserDir = "";

                COMPANY_URL = "https://www.company.example";
                LOG_FILE = "";
                licenseEvaluationMessage = "";

                MANUFACTURER_NAME = "";
                INSTALLDIR = "";
                CurrentUser = "";
                appLicenseKey = "";
                appActivationKey = "";
                // Also set by the field initializer further down; the constructor runs after
                // initializers, so this assignment is the one that stands.
                m_eLicenseStatus = ELicenseState.LicenseOK;

                // Mail senders stay null until a caller assigns them.
                soSmtp = null;soGraphMail = null;soGmail = null;
        }

        //-----------------------------------------------
        //Call this function in the beginning of the main
        //to initialize the install and user directories

        public enum ELicenseState
        {
            /// <summary>
            /// Values count up from 0, so LicenseEvalOK is 1 and LicenseNotSet is 8.
            /// </summary>
            LicenseOK = 0,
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
        /// Always returns true, even when a step throws. The exception is logged, earlier steps
        /// keep their effects, and later steps are skipped; for example, a registry failure leaves
        /// UserDir unset.
        /// </summary>
        public static bool Initialize()
        {

            string strKeyTemp=null;
            Assembly assembly=null;
            try
            {
                // Off Windows, CurrentUser keeps the "" set by the static constructor.
                if (IsCrossPlatformHelpers.IsWindows)
                    CurrentUser = WindowsIdentity.GetCurrent().Name;

                Logger.Write("Current User = " + CurrentUser, 5, ModuleName);

                strKeyTemp = Path.Combine("SOFTWARE", MANUFACTURER_NAME);
                strKeyTemp = Path.Combine(strKeyTemp, PRODUCT_NAME);

                // GetEntryAssembly can return null when there is no managed entry point, so the
                // assembly that called Initialize is used instead.
                assembly=Assembly.GetEntryAssembly();
                if (assembly == null)
                    assembly=Assembly.GetCallingAssembly();

                // Strips the file name from the assembly path; if the result is exactly "file:\",
                // one more level is removed.
                InstallDir=Path.GetDirectoryName(assembly.Location);
                if (string.Equals(InstallDir, "file:\\", StringComparison.InvariantCultureIgnoreCase))
                    InstallDir=Path.GetDirectoryName(InstallDir);

                SOFTWARE_VERSION=assembly.GetName().Version.ToString();

                if (IsCrossPlatformHelpers.IsWindows)
                {
                    // When the subkey is missing, key is null, so GetValue is skipped and
                    // Convert.ToString(null) yields "".
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(strKeyTemp))
                        appLicenseKey=Convert.ToString(key?.GetValue(LICENSEKEY));
                }

                // Directory.CreateDirectory also creates any missing parent folders, so
                // ApplicationData\manufacturer\product is made in one call.
                if (UserDir.Length == 0)
                {
                    UserDir=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME);
                    UserDir=Path.Combine(UserDir, PRODUCT_NAME);
                    if (!Directory.Exists(UserDir))
                        Directory.CreateDirectory(UserDir);
                }

                // Falls back to the runtime base directory when the assembly location yields no
                // directory.
                if (string.IsNullOrEmpty(InstallDir))
                {
                    InstallDir = Path.GetFullPath(AppContext.BaseDirectory);
                    if (string.Equals(InstallDir, "file:\\", StringComparison.InvariantCultureIgnoreCase))
                        InstallDir = Path.GetDirectoryName(InstallDir);
                    Logger.Write("Application Directory = " + InstallDir, 10, ModuleName);
                }
                else
                {
                    //app already installed
                    Logger.Write("Application Directory = " + InstallDir + "   User_Dir = " + UserDir, 15, ModuleName);
                }
	        }
	        catch (System.Exception e)
	        {
	            ErrorLogger.Write(e, 20, ModuleName);
	        }

            return true;
        }

	/// <summary>
	/// Builds a six-line text report; Memory is the process working set in bytes. Returns an empty
	/// string if any step throws.
	/// </summary>
	public static string GetBasicSystemInformation()
	{
		string result = string.Empty;
		try
		{
			string format = "Machine: {0}\r\nProcessor: {1}\r\nProcessor Count: {2}\r\nMemory: {3}\r\nOperating System: {4}\r\nVersion: {5}";
			short processorCount = (short)Environment.ProcessorCount;
			result = string.Format(format,
				Environment.MachineName,
				RuntimeInformation.ProcessArchitecture.ToString(),
				processorCount.ToString(),
				Environment.WorkingSet,
				Environment.OSVersion.ToString(),
				SOFTWARE_VERSION);
		}
		catch (System.Exception e)
		{
			ErrorLogger.Write(e, 25, ModuleName);
		}

		return result;
	}

	//-----------------------------------------------
	//-----------------------------------------------

	public static bool RegisterLicense(string activationKey, string computerKey)
	{
		// Off Windows it returns false and leaves the cached keys untouched. On Windows it returns
		// true even when the subkey does not exist, in which case only the in-memory keys change.
		if (!IsCrossPlatformHelpers.IsWindows)
		return false;
		RegistryKey registryKey=Registry.LocalMachine;
		// The trailing separator does not double, since Path.Combine adds none after one, so this
		// is the same subkey Initialize reads.
		string text=Path.Combine("SOFTWARE\\", MANUFACTURER_NAME);
		text=Path.Combine(text, PRODUCT_NAME);
		RegistryKey registryKey2=registryKey.OpenSubKey(text, true);
		if (registryKey2 != null)
		{
			registryKey2.SetValue(ACTIVATIONKEY, activationKey);
			registryKey2.SetValue(LICENSEKEY, computerKey);
		}

		appActivationKey = activationKey;
		appLicenseKey = computerKey;
		return true;
	}

	//-----------------------------------------------------------------
	/// Returns the argument that matches strArg (case-insensitive)
	/// and sets nIndex to its position
	//-----------------------------------------------------------------
	static public string QueryCommandLineArgument(string[] args, string strArg, ref int nIndex)
	{
		// args must be non-null; an empty array returns "" and leaves nIndex unchanged.
		if (args.Length==0)
		{
			return string.Empty;
		}

	    // The first case-insensitive match wins and keeps its own casing: with args
	    // {"/q","-Silent"} and strArg "-silent", nIndex becomes 1 and "-Silent" is returned. With
	    // no match, nIndex is left as passed in.
	    for (int i=0; i < args.Length ; i++)
	    {
	        if (string.Compare(args[i], strArg , true)!=0)
	        continue;
	        nIndex=i;
	        return args[i];
	    }

	    return string.Empty;
	}

	//--------------------------------------------------
	//--------------------------------------------------
	public static ELicenseState LicenseStatus { get { return m_eLicenseStatus; } set { m_eLicenseStatus = value; } }

	/// variables
	/// -------------------------
	protected static ELicenseState m_eLicenseStatus = ELicenseState.LicenseOK;

	///---------------------------------------------------------------------
	/// Create a License  file Using the System.Xml namespace, we create a Xml file
	/// 
	/// holding the encrypted license data inside the Root element
	///---------------------------------------------------------------------
    public static bool CreateLicenseFile(string fileName, string company,
                                         string user, string email,
                                         string encKey)
    {
        // Returns false and logs when any step throws, for example when the target folder does not
        // exist or encKey is null.
        var strLicData = "";
        XmlTextWriter xmlOut=null;
        var bSuccess = false;

        try
        {
            // An empty key falls back to ISGUIDE, so the result can be read back by
            // ReadLicenseFile, which always uses ISGUIDE.
            if (encKey.Length == 0)
                encKey = ISGUIDE;

            // Creates the file, or overwrites an existing one.
            xmlOut = new XmlTextWriter(fileName, Encoding.UTF8);// Opens a file for writing (or creates a new file)
            xmlOut.Formatting = Formatting.Indented;	// Sets indenting
            xmlOut.Indentation = 4;
            xmlOut.WriteProcessingInstruction("xml", "version=\"1.0\" standalone=\"yes\"");

            // Plain text is company!user!name!email!address; for example, "Co", "U1" and "m@x"
            // become "Co!user!U1!email!m@x", and ReadLicenseFile later splits this on '!'.
            strLicData = Encryptor.DESEncrypt(company + "!user!" + user + "!email!" + email, encKey);
            xmlOut.WriteStartElement("LicenseInformation");
            xmlOut.WriteElementString("Encryption_Key", strLicData);
            xmlOut.WriteEndElement();
            bSuccess = true;
	    }
	    catch (System.Exception e)
	    {
	        bSuccess = false;
	        Logger.Write(e.ToString(), 30, ModuleName);
	    }
	    finally
	    {
	        // Flushes and closes on both success and failure, releasing the file handle.
	        if (xmlOut!=null)
	        {
	            xmlOut.Flush();
	            xmlOut.Close();
	        }

	    }

	    return bSuccess;
	}

	/// <summary>
	/// Writes the same encrypted data to the user copy and the install copy. Because &amp;= does
	/// not short-circuit, the second write is tried even if the first failed, and the result is
	/// true only when both succeed.
	/// </summary>
	public static bool CreateLicenseFile(string company, string user, string email)
	{
	    var bSuccess = false;
	    try
	    {
	        var file=Path.Combine(UserDir ,@"data\YourLicense.xml");
	        bSuccess=CreateLicenseFile(file ,company , user , email , ISGUIDE);

	        file=Path.Combine(InstallDir, @"data\YourLicense.xml");
	        bSuccess&=CreateLicenseFile(file ,company , user , email , ISGUIDE);
	    }
	    catch (System.Exception e)
	    {
	        ErrorLogger.Write(e, 55 , ModuleName);
	    }

	    return bSuccess;
	}

	///---------------------------------------------------------------------
	/// Read the license information from the license file
	///------------------------------------------------------
	public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
	{
	    // The ref arguments are changed only on success; otherwise they keep their incoming
	    // values.
	    string[] strArray=null;
	    var bSuccess = false;
	    try
	    {
	        // The user-folder copy takes priority; the install-folder copy is used only when the
	        // user copy is absent.
	        var file = Path.Combine(UserDir, @"data\YourLicense.xml");
	        if (!File.Exists(file))
	        {
	            file = Path.Combine(InstallDir, @"data\YourLicense.xml");
	        }

	        if (File.Exists(file))
	        {
	            var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
	            try
	            {
	                var xdoc = new XmlDocument();
	                xdoc.Load(fs);
	                XmlNode node = xdoc.SelectSingleNode("//LicenseInformation");
	                // A missing LicenseInformation node or Encryption_Key element yields "", so
	                // the method returns false without decrypting.
	                var name = node?["Encryption_Key"]?.InnerText ?? "";

	                if (name.Length > 0)
	                {
	                    Logger.Write(@"License File or Key Not Found", 40 , ModuleName);

	                    // A well-formed payload splits into five parts: [company, "user", name,
	                    // "email", address].
	                    strArray = Decryptor.DESDecrypt(name , ISGUIDE).Split('!', StringSplitOptions.None);

	                    // Checks the markers at positions 1 and 3. A payload with fewer than four
	                    // parts throws IndexOutOfRange, which the outer catch logs as false. A '!'
	                    // inside a field shifts the positions, so the check fails or the wrong
	                    // fields are read.
	                    if (strArray[1].Contains("user") && strArray[3].Contains("email"))
	                    {
	                        company=strArray[0];
	                        user=strArray[2];
	                        email = strArray[4];
	                        bSuccess =true;
	                    }
	                    else
	                    {
	                        Logger2.Write("Invalid License File", 50, ModuleName);
	                    }
	                }
	            }
		        finally
		        {
		            if (fs!=null)
		            {
		                fs.Dispose();
		            }
		        }
	        }
	        else
	        {
	            Logger.Write("License File Not Found: " + file, 45, ModuleName);
	        }
	    }
		catch (System.Exception e)
		{
		    bSuccess=false;
		    ErrorLogger.Write(e, 35, ModuleName);
		}

		return bSuccess;
	}

	///------------------------------------------------------------------------
	/// ---- Log Modifications ----

	static public bool WriteInformation(string information,
	                                    int eventID,
	                                    string module)
	{
		// Like every wrapper below, it returns false when no event log is set, and otherwise
		// returns the event log's own result.
		return m_evtLog!=null
			      && m_evtLog.WriteInformation
			      		(information , eventID , module);
	}


	static public bool WriteInformation(System.Exception e ,
	                                    string strComment,
	                                    int eventID ,
	                                    string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteInformation(e , strComment , eventID , module);
	}

	static public bool WriteWarning(string warning , int eventID ,
	                                string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteWarning(
					warning , eventID , module);

	}

	static public bool WriteWarning(System.Exception e , string strComment ,
	                                int eventID , string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteWarning(
					e , strComment , eventID , module);
	}
	static public bool WriteWarning(System.Exception e , int eventID ,
	                                string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteWarning(
					e , eventID , module);
	}

	static public bool WriteError(string error , int eventID , string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteError(
					error , eventID , module);
	}
	static public bool WriteException(System.Exception e , string strComment ,
	                                  int eventID , string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteError( e , strComment ,
						eventID ,
						module);
	}
	static public bool WriteException(System.Exception e , int eventID , string module)
	{
		return m_evtLog!=null
			      && m_evtLog.WriteError(e , eventID , module);
	}

	/// <summary>
	/// Backing fields for LicenseKey and ActivationKey, set by Initialize, RegisterLicense or a
	/// caller.
	/// </summary>
	static public string appLicenseKey;
	static public string appActivationKey;
	/// <summary>
	/// Per-user data folder, also where the preferred license-file copy lives.
	/// </summary>
	static public string UserDir;
	static public string licenseEvaluationMessage;

	/// <summary>
	/// Windows account name from Initialize, or "" on other platforms.
	/// </summary>
	static public string CurrentUser;


    /// <summary>
    /// Mail senders, left null by the static constructor; this class never assigns them.
    /// </summary>
    public static SmtpSender soSmtp;
    public static SoGraphMail soGraphMail;
    public static SoGmailApi soGmail;
}

}
