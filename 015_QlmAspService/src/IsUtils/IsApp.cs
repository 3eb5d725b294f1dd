/*
 * Holds process-wide application settings in static fields and uses them to find the install and
 * per-user folders, read and write license data in the registry and in an encrypted XML license
 * file, and route log messages to an event log. Callers set fields such as MANUFACTURER_NAME,
 * PRODUCT_NAME, LICENSEKEY and ISGUIDE before use, because Initialize builds the registry path and
 * user folder from them and the license-file methods encrypt and decrypt with ISGUIDE. Initialize
 * fills InstallDir, UserDir, SOFTWARE_VERSION and the stored license key, which RegisterLicense
 * and the license-file methods later read or overwrite. All state is static with no locking, so
 * every caller in the process shares the same values. Initialize, the system-information method
 * and the license-file methods catch exceptions, log them and return a fallback value instead of
 * throwing.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Net.Mail;
using System.Security.Principal;


namespace IsUtils
{
	/// <summary>
	/// Summary description for IsApp.
    /// This class holds all the application information entities.
    /// Should be instatiated by all the classes that want to modify any of the app information, like version info, registered locations.
    /// installation directory etc.
    /// This object should not hold any lock sensitive data as this can be used across processes not protecting process shared memory.
	/// </summary>
	public class IsApp
	{
        /// <summary>
        /// Module name passed as the source to every log call in this class.
        /// </summary>
        private const string zis = "IsApp";
        public static string PRODUCT_NAME;
        public static string EVENT_LOG_SOURCE;
        public static string EVENT_LOG_LEVEL;
        public static string MANUFACTURER_NAME;
        public static string INSTALLDIR;
        /// <summary>
        /// Name of the registry value that holds the license key, not the key itself; appLicenseKey
        /// holds the actual value.
        /// </summary>
        public static string LICENSEKEY;
        /// <summary>
        /// Name of the registry value under which RegisterLicense stores the activation key.
        /// </summary>
        public static string ACTIVATIONKEY;
        public static string ACTIVE_LOCATION;
        public static string ACTIVE_LOCATION_STATUS;
        public static string LOCATION_TO_ACTIVATE;
        public static string HELP_FILE;
        public static string EXE_NAME;
        public static string SOFTWARE_VERSION;
        public static string LOG_FILE = string.Empty;
        public static string COMPANY_URL;
        public static string CHAT_URL;
        public static string COMPANY_EMAIL;
        public static string DATE_FORMAT;
        /// <summary>
        /// Defaults to a semicolon; CreateLicenseFile joins its fields with a literal ";" rather
        /// than this field.
        /// </summary>
        public static char LICENSE_KEY_SEPARATOR = ';';
        public static int PRODUCT_ID = 4;
        public static int MAJOR_VERSION = 2;
        public static int MINOR_VERSION = 0;
        public static string ISGUIDP;
        /// <summary>
        /// Default encryption key for the license file: CreateLicenseFile falls back to it, and
        /// ReadLicenseFile always decrypts with it.
        /// </summary>
        public static string ISGUIDE;
        public static string FOLDER_DATA;
        public static string FOLDER_HTML;
        public static string FOLDER_IMAGES;
        public static string FOLDER_ICONS;
        public static IsResourceManager m_ResourceMgr;
        /// <summary>
        /// Target of the Write* wrappers at the end of the class; while it is null they log nothing
        /// and return false.
        /// </summary>
        public static IsEventLog m_evtLog;
        /// <summary>
        /// Set by Initialize to the entry assembly's folder, or to a temporary path when that
        /// cannot be found.
        /// </summary>
        public static string InstallDir = string.Empty;
        public static string appLicenseKey = string.Empty;
        public static string appActivationKey = string.Empty;
        /// <summary>
        /// If a caller sets this before Initialize, that value is kept; only an empty or null value
        /// is replaced by the AppData-based default.
        /// </summary>
        public static string UserDir = string.Empty;
        public static string licenseEvaluationMessage = string.Empty;
        /// <summary>
        /// Stays empty unless Initialize runs in a 64-bit process.
        /// </summary>
        public static string CurrentUser = string.Empty;

        //flag that holds the state of the license
        protected static ELicenseState m_eLicenseStatus = ELicenseState.LicenseOK;
        /// <summary>
        /// Values are given explicitly, so their numbers stay fixed if members are added or
        /// reordered.
        /// </summary>
        public enum ELicenseState
        {
            LicenseOK = 0,
            LicenseEvalOK = 1,
            LicenseExpired = 2,
            LicenseInvalid = 3,
            LicenseNeedsActivation = 4,
            LicenseMachineInvalid = 5,
            LicenseExceededAllowedInstances = 6,
            LicenseOffline = 7,
            LicenseNotSet = 8
        }

        // SMTP config
        public static SmtpMailer soSmtp;

        // Microsoft Graph API config
        public static SoGraphMail soGraphMail;

        // Google Gmail API config
        public static SoGmailApi soGmail;


        /// <summary>
        /// Wraps appLicenseKey, which Initialize and RegisterLicense also assign directly without
        /// going through this setter.
        /// </summary>
        public static string LicenseKey
        {
            get
            {
                return appLicenseKey;
            }
            set
            {
                appLicenseKey = value;
            }
        }

        public static string ActivationKey
        {
            get
            {
                return appActivationKey;
            }
            set
            {
                appActivationKey = value;
            }
        }
 
        /// <summary>
        /// initialize the application object with some generic static information
        /// </summary>
        public static bool Initialize()
        {
            // Registry path relative to HKLM, built from the manufacturer and product names, e.g.
            // "SOFTWARE\Maker\Product".
            string key = "";
            System.Reflection.Assembly asmbl = null;

            try
            {
                // KEEP THIS TO GET THE CURRENT USER!
                if (IsEnvironment.Is64BitProcess())
                    CurrentUser = WindowsIdentity.GetCurrent().Name;
                IsLog.WriteInformation("Identity " + CurrentUser, 5, "IsApp");

                key = "SOFTWARE\\"+MANUFACTURER_NAME;
                key += "\\"+PRODUCT_NAME;
                // GetEntryAssembly can return null when the code is not started from a managed
                // executable, so the calling assembly is used instead.
                asmbl = Assembly.GetEntryAssembly();
                if (asmbl == null)
                    asmbl = Assembly.GetCallingAssembly();
                // A host folder named "hosts" is treated as a subfolder of the install directory,
                // so the next step moves one level up to its parent.
                InstallDir = Path.GetDirectoryName(asmbl.Location);

                // remove the last folder
                if (InstallDir != null && InstallDir.EndsWith("\\hosts", StringComparison.InvariantCultureIgnoreCase))
                    InstallDir = Path.GetDirectoryName(InstallDir);
               
                // Any exception from here on skips the remaining steps, yet the method still
                // returns true.
                SOFTWARE_VERSION = IsAssembly.Version(asmbl).ToString();
                // get the license key from the Registry
                if (IsEnvironment.Is64BitProcess())
                    appLicenseKey = IsRegistry.GetValue(Registry.LocalMachine, key, LICENSEKEY);

                // Default user folder is %AppData%\MANUFACTURER_NAME\PRODUCT_NAME, created on
                // first run so the license file can be written there.
                if (UserDir == null || UserDir.Length <= 0)
                {
                    UserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME);
                    // add the path to the application name
                    UserDir = Path.Combine(UserDir, PRODUCT_NAME);

                    // Create the user directory if it does not exist                                
                    if (IsDirectory.Exist(UserDir) == false)
                        IsDirectory.CreateDirectory(UserDir);
                }

                // Fallback when no assembly location is known: use the temporary folder so later
                // path joins still get a usable directory.
                if (string.IsNullOrEmpty(InstallDir))
                {
                    InstallDir = IsDirectory.GetTemporaryPath();
                    InstallDir = IsFile.SlashIt(InstallDir);
                    // remove the last folder
                    if (InstallDir.EndsWith("\\hosts", StringComparison.InvariantCultureIgnoreCase))
                        InstallDir = Path.GetDirectoryName(InstallDir);

                    IsLog.WriteInformation("Directory does not exist " + InstallDir, 10, IsApp.zis);
                }
                else 
                {
                    IsLog.WriteInformation("Install directory found at "+InstallDir+" User directory found at "+UserDir,15,"IsApp");
                }
            }
            catch (Exception er)
            {
                IsLog.WriteException(er, 20, IsApp.zis);
            }

            // Always true, even after a logged exception, so callers cannot detect a failed
            // initialization from the result.
            return true;
        }

        /// <summary>
        /// Return the basic information about the systerm as a formatted string.
        /// </summary>
        public static string GetBasicSystemInformation()
        {
            string strSysInfo = string.Empty;
            try
            {
                // Six placeholders filled in order by machine name, user name, processor count, OS
                // version, IP addresses and software version.
                string strFormat = "{0}, {1}, {2} MB, {3}, {4}, {5}";
                object[] args = { 
                    IsEnvironment.MachineName(), 
                    IsEnvironment.UserName(), 
                    IsEnvironment.ProcessorCount().ToString(), 
                    IsEnvironment.OSVersion(), 
                    IsEnvironment.IPAddresses(),
                    IsApp.SOFTWARE_VERSION
                };

                strSysInfo = IsString.Format(strFormat, args);
            }
            catch (Exception er)
            {
                IsLog.WriteException(er, 25, IsApp.zis );
            }

            // Empty when any of the environment queries threw.
            return strSysInfo;
        }

        
        /// <summary>
        /// write the passed keys as the product license key in the registry
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            // Registry writes happen only in 64-bit processes; a 32-bit process gets false and
            // leaves the in-memory keys unchanged.
            if (IsEnvironment.Is64BitProcess() == false)
                return false;

            RegistryKey rkey = Registry.LocalMachine;
            string key = "SOFTWARE\\"+IsApp.MANUFACTURER_NAME;
            key = key+"\\"+IsApp.PRODUCT_NAME;
            // Opened with write access; if the subkey cannot be opened, the registry is skipped
            // but the in-memory keys below are still updated.
            RegistryKey skey = IsRegistry.GetSoftwareSubKey(rkey, key, true);
            if (skey != null)
            {
                IsRegistry.SetValue(skey, IsApp.ACTIVATIONKEY, activationKey);
                IsRegistry.SetValue(skey, IsApp.LICENSEKEY, computerKey);
            }
            // Updating the static keys makes the new license visible to the rest of the process
            // without rereading the registry.
            appActivationKey = activationKey;
            appLicenseKey = computerKey;
            return true;
        }

        /// <summary>
        /// Query command line for particular argument.
        /// </summary>
        /// <param name="args"></param>
        public static string QueryCommandLineArgument(string[] args, string strArg, ref int nIndex)
        {
            // First case-insensitive exact match wins, e.g. args {"/Run","-x"} with strArg "/run"
            // sets nIndex to 0 and returns "/Run".
            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (string.Compare(args[i], strArg, true) == 0)
                    {
                        nIndex = i;
                        return args[i];
                    }
                }
            }
            // On no match nIndex keeps the caller's value, so callers should test the result for
            // emptiness rather than rely on nIndex.
            return string.Empty;
        }

        /// <summary>
        /// What state is the current license in?
        /// </summary>
        public static ELicenseState LicenseStatus
        {
            // Starts as LicenseOK until something assigns another state.
            get { return m_eLicenseStatus; }
            set { m_eLicenseStatus = value; }
        }

        //=======================================================
        //CreateLicenseFile()
        /// <summary>
        /// Creates the license file
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="encKey"></param>
        //======================================================= 
        public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
        {
            string licenseKey;
            XmlTextWriter target = null;
            bool bret = false;
            try
            {
                // Null or empty encKey falls back to ISGUIDE, the key ReadLicenseFile decrypts
                // with.
                if (encKey == null || encKey.Length <= 0)
                    encKey = ISGUIDE;

                // Creates or overwrites the file; the writer is closed in the finally block even
                // when encryption or writing fails.
                target = new XmlTextWriter(fileName, Encoding.UTF8);
                target.Formatting = Formatting.Indented;
                target.Indentation = 4;
                target.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"utf-8\"");
                // Plain text is "company;user;email", e.g. "Acme;Ann;a@x" before encryption; only
                // the encrypted form is written.
                licenseKey = IsEncrypt.EncryptString(IsString.Concat(company, ";", user, ";", email), encKey);
                // Output is a single Key element whose Value attribute holds the encrypted text,
                // the node ReadLicenseFile looks up.
                target.WriteStartElement("Key");
                target.WriteAttributeString("Value", licenseKey);
                target.WriteEndElement();
                bret = true;
            }
            catch (Exception er)
            {
                bret = false;
                // Failures are logged as information, not as exceptions, and the method returns
                // false.
                IsLog.WriteInformation(er.Message, 30, IsApp.zis);
            }
            finally
            {
                if (target != null)
                {
                    target.Flush();
                    target.Close();
                }
            }
            return bret;
        }

        //===================================================
        //CreateLicenseFile()
        /// <summary>
        /// Creates the license file in the user and in the installation directory
        /// </summary>
        //===================================================
        public static bool CreateLicenseFile(string company, string user, string email)
        {
            bool bret = false;
            try
            {
                // Writes to the user folder first, then to the install folder.
                string fileName = IsFile.SlashIt(UserDir) + IsConstants.ISAPPLIC;
                bret = CreateLicenseFile(fileName, company, user, email, IsApp.ISGUIDE);

                fileName = IsFile.SlashIt(InstallDir) + IsConstants.ISAPPLIC;
                // The second write is tried even if the first failed, and the result is true only
                // when both succeeded.
                bret &= CreateLicenseFile(fileName, company, user, email, IsApp.ISGUIDE);
            }
            catch (Exception er)
            {
                IsLog.WriteException(er, 55, IsApp.zis);
            }
            return bret;
        }

        //===================================================
        //ReadLicenseFile()
        /// <summary>
        /// ReadLicense 
        /// </summary>
        //===================================================
        public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
        {
            bool bret = false;
            string[] dtls;

            try
            {
                // build the license string to the license file
                string strLicName = IsFile.SlashIt(UserDir) + IsConstants.ISAPPLIC;

                // The user-folder copy takes precedence; the install-folder copy is read only when
                // the user copy is missing.
                if (IsFile.Exist(strLicName) == false)
                {
                    // If the file does not exist, read the license file from the installation directory
                    strLicName = IsFile.SlashIt(InstallDir) + IsConstants.ISAPPLIC;
                }

                if (IsFile.Exist(strLicName))
                {
                    Stream fileStream = null;
                    try
                    {
                        // Opened read-only with shared read, so other readers are not blocked
                        // while the document loads.
                        fileStream = new FileStream(strLicName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        XmlDocument doc = new XmlDocument();
                        doc.Load(fileStream);
                        // Takes the first Key element anywhere in the document; an empty Value
                        // attribute makes the method return false without logging.
                        XmlNode node = doc.SelectSingleNode("//Key", null);
                        string enString = IsXML.GetAttributeValue(node, "Value", "");

                        if (enString.Length > 0)
                        {
                            IsLog.WriteInformation("No license found", 40, IsApp.zis);

                            // Decrypted text is split on '!' and must yield at least four fields;
                            // fewer throw an index error, which the outer catch turns into false.
                            dtls = IsEncrypt.DecryptString(enString, ISGUIDE).Split('!', StringSplitOptions.None);

                            // Field 1 must read "License" and field 3 must match
                            // AsciiTableENG.Unknown; fields 0, 2 and 4 carry company, user and
                            // email.
                            if (dtls[1] == "License" && dtls[3] == AsciiTableENG.Unknown)
                            {
                                // store the read-in license information
                                company = dtls[0];
                                user = dtls[2];
                                // Needs a fifth field; if it is absent the exception comes after
                                // company and user were already assigned, so the ref arguments can
                                // be partly changed when false is returned.
                                email = dtls[4];
                                bret = true;
                            }
                            else
                            {
                                IsLog.MinorError("Invalid license found", 50, IsApp.zis);
                            }
                        }
                    }                   
                    finally
                    {
                        // Closed here so the file handle is released on success, mismatch and
                        // exception alike.
                        if (fileStream != null)
                            fileStream.Close();
                    }
                }
                else
                {
                    IsLog.WriteInformation("Cannot find license file " + strLicName, 45, IsApp.zis);
                }
            }
            catch (Exception er)
            {
                // Any failure while finding, loading or decrypting the file ends here with false.
                bret = false;
                IsLog.WriteException(er, 35, IsApp.zis);
            }
            return bret;
        }

        public static bool WriteInformation(string information, int eventID, string module)
        {
            // Short-circuit: the event log is called only when m_evtLog is set, and the result is
            // true only when that call returns true; the wrappers below follow the same pattern.
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.InformationOut(information, eventID, module) == true);
        }

        public static bool WriteInformation(Exception e, string strComment, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.InformationOut(e, strComment, eventID, module) == true);
        }

        public static bool WriteWarning(string warning, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.WarningOut(warning, eventID, module) == true);
        }

        public static bool WriteWarning(Exception e, string strComment, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.WarningOut(e, strComment, eventID, module) == true);
        }

        /// <summary>
        /// Variant without a comment string, passed straight to the event log's exception-only
        /// warning overload.
        /// </summary>
        public static bool WriteWarning(Exception e, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.WarningOut(e, eventID, module) == true);
        }

        public static bool WriteError(string error, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.ErrorOut(error, eventID, module) == true);
        }

        /// <summary>
        /// Unlike Initialize and the license methods, which log through IsLog, these wrappers write
        /// only to m_evtLog.
        /// </summary>
        public static bool WriteException(Exception e, string strComment, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.ExceptionOut(e, strComment, eventID, module) == true);
        }

        public static bool WriteException(Exception e, int eventID, string module)
        {
            return ((IsApp.m_evtLog != null) && IsApp.m_evtLog.ExceptionOut(e, eventID, module) == true);
        }
 
    }
}
