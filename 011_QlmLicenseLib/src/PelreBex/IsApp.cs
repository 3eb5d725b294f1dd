/*
 * Holds process-wide static settings and state for the licensed application, and the routines that
 * fill and persist them. Initialize should run first. It works out the install and per-user
 * folders and the version string. When MBCrypt.UseRegistry is set, it also reads the current user
 * and the stored license key from a registry path built from MANUFACTURER_NAME and PRODUCT_NAME.
 * RegisterLicense writes keys back to that same path and to the fields behind the LicenseKey and
 * ActivationKey properties. The license-file methods write and read an XML file holding one
 * encrypted '!'-joined string, and the Write* methods forward to m_evtLog when it is set.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Xml;
using Microsoft.Win32;

namespace PelreBex
{
    /// Contains application-level ("global", essentially) information, such as registry
    /// paths, application-specific globals, etc.
    public class IsApp
    {
        #region File Info
        /// <summary>
        /// Passed as the module name to TextFileLogger from Initialize.
        /// </summary>
        private const string FILE_NAME = "IsApp";
        /// <summary>
        /// Stored as the second '!'-separated field of the encrypted license string;
        /// ReadLicenseFile rejects a file whose second field differs.
        /// </summary>
        private const string LICENSE_FILE_TAG = "IsLicense";
        #endregion

        #region application globals 

        #region software configuration
        /// <summary>
        /// These are static fields rather than constants, so callers can reassign them. Initialize
        /// and RegisterLicense build the registry path and the default user folder from
        /// PRODUCT_NAME and MANUFACTURER_NAME when they run, so changes must happen before those
        /// calls.
        /// </summary>
        public static string PRODUCT_NAME = "PelreBex";
        public static string EVENT_LOG_SOURCE = "PelreBex";
        public static string EVENT_LOG_LEVEL = "Information";
        public static string MANUFACTURER_NAME = "Elralia Solutions";
        public static string INSTALLDIR = "InstallationDirectory";
        /// <summary>
        /// LICENSEKEY and ACTIVATIONKEY are the registry value names that RegisterLicense writes
        /// and that Initialize reads LICENSEKEY back from.
        /// </summary>
        public static string LICENSEKEY = "LicenseKey";
        public static string ACTIVATIONKEY = "ActivationKey";
        public static string ACTIVE_LOCATION = "ActiveFolderLocation";
        public static string ACTIVE_LOCATION_STATUS = "ActiveFolderLocationStatus";
        public static string LOCATION_TO_ACTIVATE = "LocationToActivate";
        public static string HELP_FILE = "helpfile.chm";
        public static string EXE_NAME = "";
        public static string SOFTWARE_VERSION = "";
        public static string LOG_FILE = "";
        public static string COMPANY_URL = "http://www.valvario.example";
        public static string CHAT_URL = "http://www.valvario.example/chat";
        public static string COMPANY_EMAIL = "support@valvario.example";
        public static string DATE_FORMAT = "yyyyMMdd";
        public static char LICENSE_KEY_SEPARATOR = ';';
        public static int PRODUCT_ID = 4;
        public static int MAJOR_VERSION = 2;
        public static int MINOR_VERSION = 0;
        public static string ISGUIDP;
        /// <summary>
        /// Used as the encryption key when CreateLicenseFile gets an empty key, and always as the
        /// decryption key in ReadLicenseFile.
        /// </summary>
        public static string ISGUIDE;
        public static string FOLDER_DATA = "data";
        public static string FOLDER_HTML = "html";
        public static string FOLDER_IMAGES = "images";
        public static string FOLDER_ICONS = "icons";
        public static IsResourceManager m_ResourceMgr;

        // errors & exception handling
        public static IsEventLog m_evtLog;

        #endregion

        #region user information
        /// <summary>
        /// Filled by Initialize; both folders feed the license file paths, so if they are still
        /// empty the file name resolves against the working directory.
        /// </summary>
        public static string InstallDir = "";
        public static string appLicenseKey = string.Empty;
        public static string appActivationKey = string.Empty;
        /// <summary>
        /// Initialize replaces UserDir only while it is empty, so a caller can preset another
        /// folder before calling it.
        /// </summary>
        public static string UserDir = "";
        public static string licenseEvaluationMessage = String.Empty;
        public static string CurrentUser = string.Empty;
        /// <summary>
        /// Starts as LicenseOK until something assigns LicenseStatus.
        /// </summary>
        protected static ELicenseState m_eLicenseStatus = ELicenseState.LicenseOK;
        
        #endregion

        #region email server configuration
        public static SmtpMailer soSmtp = null;
        public static SoGraphMail soGraphMail = null;
        public static SoGmailApi soGmail = null;
        #endregion

        #endregion
 
        #region properties
        /// <summary>
        /// Reads and writes appLicenseKey directly, so values set by Initialize or RegisterLicense
        /// show through here and the reverse.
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
        #endregion

        #region methods


        // initializes required variables
        public static bool Initialize()
        {
            // The path is composed the same way in RegisterLicense; e.g. "SOFTWARE\" +
            // manufacturer + product gives SOFTWARE\<manufacturer>\<product> under HKLM.
            string subKey = "";
            System.Reflection.Assembly assembly = null;
            try
            {
                // The current user is only looked up when registry use is on; otherwise
                // CurrentUser stays empty in the log line below.
                if (MBCrypt.UseRegistry)
                    CurrentUser = AppMiscFunctions.GetWindowsPrincipal(AppMiscFunctions.GetWindowsIdentity());
                TextFileLogger.WriteLog("CURRENT USER: " + CurrentUser, 5, FILE_NAME);

                subKey = Path.Combine("SOFTWARE\\", MANUFACTURER_NAME);
                subKey = Path.Combine(subKey, PRODUCT_NAME);

                // GetEntryAssembly can return null when no managed entry point exists, so the
                // calling assembly stands in.
                assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                    assembly = Assembly.GetCallingAssembly();

                // An empty Location leaves InstallDir empty, which triggers the StartupPath
                // fallback further down. A folder ending in "bin" is lifted one level, e.g.
                // C:\App\bin becomes C:\App.
                InstallDir = String.IsNullOrEmpty(assembly.Location) ? "" : Path.GetDirectoryName(assembly.Location);
                if (!String.IsNullOrEmpty(InstallDir) && InstallDir.EndsWith("bin", StringComparison.InvariantCultureIgnoreCase))
                    InstallDir = Path.GetDirectoryName(InstallDir);

                SOFTWARE_VERSION = assembly.GetName().Version.ToString();

                // A missing subkey makes OpenSubKey return null and the ?. leaves appLicenseKey
                // null; a stored value that is not a string makes the cast throw, which the catch
                // below logs.
                if (MBCrypt.UseRegistry)
                    appLicenseKey = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(subKey)?.GetValue(LICENSEKEY);

                // The roaming ApplicationData folder becomes
                // ApplicationData\<manufacturer>\<product>, created on first use.
                if (UserDir.Length == 0)
                {
                    // no path specified, so default to ROAMING directory
                    UserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME);
                    UserDir = Path.Combine(UserDir, PRODUCT_NAME);

                    // check, and create if needed
                    if (!Directory.Exists(UserDir))
                        Directory.CreateDirectory(UserDir);
                }

                // Same "bin" lifting as above, applied to the startup path.
                if (InstallDir == null || InstallDir.Length == 0)
                {
                    InstallDir = System.Windows.Forms.Application.StartupPath;
                    if (InstallDir.EndsWith("bin", StringComparison.InvariantCultureIgnoreCase))
                        InstallDir = Path.GetDirectoryName(InstallDir);

                    TextFileLogger.WriteLog("TARGETDIR: " + InstallDir, 10, FILE_NAME);
                }
                else
                    TextFileLogger.WriteLog("TARGETDIR: " + InstallDir + " USERDIR: " + UserDir, 15, FILE_NAME);
            }
            catch (Exception ex)
            {
                // Any failure is only logged, and the method still returns true, so callers cannot
                // tell a partial initialization from a full one.
                TextFileLogger.WriteLog(ex, 20, FILE_NAME);
            }

            return (true);
        }

        /// <summary>
        /// Returns one formatted line built from several helper calls and the current identity; the
        /// last field holds SOFTWARE_VERSION, which is empty until Initialize has run.
        /// </summary>
        public static string GetBasicSystemInformation()
        {
            string strSystemInformation = String.Empty;

            try
            {
                string strFormat = "Computer Name:{0} OS:{1}, Time Zone Offset:{2}, Tic Count:{3}, User Identity:{4}, CLR:{5}";
                strSystemInformation = String.Format(strFormat, MachineName.Name(), OperatingSystemInfo.OSFriendlyName(),
                    TimeZoneInfoEx.StandardBiasHours(), Environment.TickCount, WindowsIdentity.GetCurrent().Name,
                    SOFTWARE_VERSION);
            }
            catch (Exception e)
            {
                // If any part fails, the whole result is the empty string rather than a partial
                // line.
                TextFileLogger.WriteLog(e, 25, "GetBasicSystemInformation");
            }

            return (strSystemInformation);
        }


        // stores the given activation and computer keys in the registry and in the globals
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            // Returns false only when registry use is off. A missing subkey skips the registry
            // writes but still updates the fields and returns true. Exceptions from opening HKLM
            // for writing are not caught here.
            if (MBCrypt.UseRegistry == false)
                return (false);

            RegistryKey rkRootKey = Registry.LocalMachine;
            string subKey = System.IO.Path.Combine("SOFTWARE\\", MANUFACTURER_NAME);
            subKey = System.IO.Path.Combine(subKey, PRODUCT_NAME);

            RegistryKey rkSubKey = rkRootKey.OpenSubKey(subKey, true);
            if (rkSubKey != null)
            {
                IsRegistry.Write(rkSubKey, ACTIVATIONKEY, activationKey);
                IsRegistry.Write(rkSubKey, LICENSEKEY, computerKey);
            }

            appActivationKey = activationKey;
            appLicenseKey = computerKey;

            return (true);
        }


        /// <summary>
        /// Finds the first entry equal to strArg ignoring case and returns it with its original
        /// casing. On a match nIndex gets its position; otherwise nIndex is left unchanged and the
        /// empty string comes back. E.g. args {"/a","-Silent"} with "-silent" gives nIndex 1 and
        /// "-Silent". A null args array throws.
        /// </summary>
        public static string QueryCommandLineArgument(string[] args, string strArg, ref int nIndex)
        {
            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    if (String.Compare(args[i], strArg, true) == 0 == true)
                    {
                        nIndex = i;
                        return (args[i]);
                    }
                }
            }

            return (String.Empty);
        }

        #region License Status

        public static ELicenseState LicenseStatus
        {
            get
            {
                return (m_eLicenseStatus);
            }
            set
            {
                m_eLicenseStatus = value;
            }
        }

        #endregion

        #region legacy methods to be phased out

        /// <summary>
        /// An empty encKey falls back to ISGUIDE, while a null encKey throws inside the try and
        /// returns false. Returns true only when the whole document was written.
        /// </summary>
        public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
        {
            string licenseString;
            XmlTextWriter xml = null;
            bool status = false;
            try
            {
                // write to and encrypt the strings as a single string
                if (encKey.Length <= 0)
                    encKey = ISGUIDE;

                xml = new XmlTextWriter(fileName, Encoding.ASCII);
                xml.Formatting = Formatting.Indented;
                xml.Indentation = 4;
                xml.WriteProcessingInstruction("xml", "version=\"1.0\"");

                // The five fields are joined with '!' in the order company, tag, user, COMPANY_ID,
                // email. ReadLicenseFile splits on '!' and checks fields 1 and 3, so a company or
                // user containing '!' shifts the fields and the file is later read as tampered.
                licenseString = MBCrypt.Encrypt(company + "!" + LICENSE_FILE_TAG + "!" + user + "!" + SystemStrings.COMPANY_ID + "!" + email, encKey);

                xml.WriteStartElement(SystemStrings.XML_ROOT_NODE_LICENSE);
                xml.WriteAttributeString(SystemStrings.XML_KEY_STRING, licenseString);

                // WriteEndDocument closes the still-open root element, leaving one element
                // carrying the encrypted string as an attribute.
                xml.WriteEndDocument();
                status = true;
            }
            catch (Exception e)
            {
                status = false;
                TextFileLogger.WriteLog(e.Message, 30, "CreateLicenseFile");
            }
            finally
            {
                // Flush and Close run even after a failure, so a partly written file can remain on
                // disk while the method returns false.
                if (xml != null)
                {
                    xml.Flush();
                    xml.Close();
                }
            }

            return (status);
        }
 
        /// <summary>
        /// Writes the same content to both the user folder and the install folder with ISGUIDE as
        /// key. The second write is attempted even if the first fails, and &amp;= makes the result
        /// true only when both succeed.
        /// </summary>
        public static bool CreateLicenseFile(string company, string user, string email)
        {
            bool status = false;
            try
            {
                string FileName = Path.Combine(UserDir, SystemStrings.LIC_FILE);
                status = CreateLicenseFile(FileName, company, user, email, ISGUIDE);

                FileName = Path.Combine(InstallDir, SystemStrings.LIC_FILE);
                status &= CreateLicenseFile(FileName, company, user, email, ISGUIDE);
            }
            catch (Exception e)
            {
                TextFileLogger.WriteLog(e, 55, "CreateLicenseFile");
            }

            return (status);
        }


        /// <summary>
        /// The ref arguments are changed only on success; on any failure they keep their incoming
        /// values and false is returned.
        /// </summary>
        public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
        {
            string [] TokenArray;
            bool status = false;
            try
            {
                // The user-folder copy wins; the install-folder copy is only tried when the first
                // does not exist.
                string strFileName = Path.Combine(UserDir, SystemStrings.LIC_FILE);

                if (File.Exists(strFileName) == false)
                    strFileName = Path.Combine(InstallDir, SystemStrings.LIC_FILE);

                if (File.Exists(strFileName))
                {
                    FileStream fs = File.Open(strFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(fs);

                        string strTokenString = AppMiscFunctions.GetStringAttribForElement(xmlDoc.DocumentElement, SystemStrings.XML_KEY_STRING, "");
                        if (!String.IsNullOrEmpty(strTokenString))
                        {
                            TextFileLogger.WriteLog("Reading license key", 40, "ReadLicenseFile");

                            // Decrypts with ISGUIDE, matching the three-argument
                            // CreateLicenseFile. A result with fewer than five fields makes the
                            // indexing below throw, which the outer catch turns into false.
                            TokenArray = MBCrypt.Decrypt(strTokenString, ISGUIDE).Split('!');

                            // Both marker fields must match; otherwise the values are ignored and
                            // a tampering message is logged instead.
                            if (TokenArray[1] == LICENSE_FILE_TAG && TokenArray[3] == SystemStrings.COMPANY_ID)
                            {
                                company = TokenArray[0];
                                user = TokenArray[2];
                                email = TokenArray[4];

                                status = true;
                            }
                            else
                            {
                                ActivityLogger.Log(SystemStrings.SOFTWARE_TAMPERING_MSG, 50, "ReadLicenseFile");
                            }
                        }
                    }
                    finally
                    {
                        if (fs != null)
                            fs.Close();
                    }
                }
                else
                {
                    TextFileLogger.WriteLog("File Doesn't exist: " + strFileName, 45, "ReadLicenseFile");
                }
            }
            catch (Exception e)
            {
                status = false;

                TextFileLogger.WriteLog(e, 35, "ReadLicenseFile");
            }

            return (status);
        }

        #endregion

        #region event log and error logging

        /// <summary>
        /// Each Write* wrapper returns false without logging while m_evtLog is null; the &amp;&amp;
        /// stops the call, so m_evtLog must be assigned before any of these produce output.
        /// </summary>
        public static bool WriteInformation(string information, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteInformation(information, eventID, module));
        }

        public static bool WriteInformation(System.Exception e, string strComment, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteInformation(e, strComment, eventID, module));
        }

        public static bool WriteWarning(string warning, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteWarning(warning, eventID, module));
        }

        public static bool WriteWarning(System.Exception e, string strComment, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteWarning(e, strComment, eventID, module));
        }        

        public static bool WriteWarning(System.Exception e, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteWarning(e, eventID, module));
        }

        public static bool WriteError(string error, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteError(error, eventID, module));
        }

        public static bool WriteException(System.Exception e, string strComment, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteException(e, strComment, eventID, module));
        }

        public static bool WriteException(System.Exception e, int eventID, string module)
        {
            return ((m_evtLog != null) && m_evtLog.WriteException(e, eventID, module));
        }
        #endregion

        #endregion
        /// <summary>
        /// Possible values for LicenseStatus; LicenseOK is the default held in m_eLicenseStatus.
        /// </summary>
        public enum ELicenseState { LicenseOK, LicenseEvalOK, LicenseExpired, LicenseInvalid, LicenseNeedsActivation, LicenseMachineInvalid, LicenseExceededAllowedInstances, LicenseOffline, LicenseNotSet };
    }
}
