/*
 * Holds process-wide application state for a licensed product in static fields and provides
 * helpers that read and write it. Initialize fills the current user, the install directory and
 * version from the calling assembly, the license key from the local-machine registry, and a
 * per-user application data folder. The license-file methods later use UserDir and InstallDir as
 * the two places to write and search. RegisterLicense stores keys in the registry and in memory,
 * and the Write* methods log only once m_evtLog is set. IsBool is a three-valued boolean (-1
 * false, 0 not set, 1 true) whose logic operators take the minimum and maximum of the stored
 * values.
 */
using System;
using System.Collections;  // ArrayList
using System.Windows;
using System.ServiceProcess;
using System.Text;
using System.Runtime.InteropServices;  // dll import
using System.Xml;
using System.Security.Cryptography;  // df
using System.ComponentModel;
using System.Reflection;
using System.IO;
using System.Data;
using Microsoft.Win32;
using System.Management;  // WMI
using System.DirectoryServices;  // Managed Active Directory
using System.Data.SqlClient;

namespace IsUtils
{
    /// <summary>
    /// Every member is static, so the state below is shared by all callers in the process.
    /// Initialize should run before the license-file methods, which build paths from UserDir and
    /// InstallDir.
    /// </summary>
    public class IsApp
    {
        /// <summary>
        /// Module name passed to the logging calls in Initialize and GetBasicSystemInformation; the
        /// license-file methods pass their own names instead.
        /// </summary>
        private const string _IS_FILE_ = "IsApp";

        /// <summary>
        /// Each state carries an explicit integer from 0 to 8, so stored or compared numbers stay
        /// tied to these assignments.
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
        };

        /// <summary>
        /// Wraps appLicenseKey, which Initialize reads from the registry and RegisterLicense
        /// overwrites.
        /// </summary>
        public static string LicenseKey
        {
            get { return appLicenseKey; }
            set { appLicenseKey = value; }
        }

        /// <summary>
        /// Wraps appActivationKey, which RegisterLicense sets; Initialize does not load it from the
        /// registry.
        /// </summary>
        public static string ActivationKey
        {
            get { return appActivationKey; }
            set { appActivationKey = value; }
        }
        
        
        /// <summary>
        /// Always returns true: any exception is logged with id 20 and swallowed, so the result
        /// does not show whether InstallDir or UserDir were filled.
        /// </summary>
        public static bool Initialize()
        {
            string _key;
            Assembly _assembly = null;
            try
            {
                CurrentUser = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                IsLog.ValidateAndWarning(StringResources.GetString(55265) + CurrentUser, 5, _IS_FILE_);
                // HKLM path SOFTWARE\<manufacturer>\<product>, the same key RegisterLicense writes
                // to.
                _key = @"SOFTWARE\" + MANUFACTURER_NAME + @"\" + PRODUCT_NAME;
                
                
                // obtain the Install Directory
                _assembly = Assembly.GetCallingAssembly();
                if (_assembly == null)
                    _assembly = Assembly.GetCallingAssembly();
                // InstallDir becomes the folder holding the calling assembly.
                InstallDir = Path.GetDirectoryName(_assembly.Location);
                // A path beginning with file:\ (matched ignoring case) loses one more trailing
                // segment through GetDirectoryName.
                if (InstallDir.StartsWith(@"file:\", StringComparison.InvariantCultureIgnoreCase))
                    InstallDir = Path.GetDirectoryName(InstallDir);

                // Replaces the resource default with the assembly's four-part version, for example
                // 2.0.0.0.
                SOFTWARE_VERSION =  _assembly.GetName().Version.ToString();

                appLicenseKey = IsReg.GetValue(Registry.LocalMachine, _key, LICENSEKEY);

                // A UserDir assigned before Initialize is kept; only an empty or null one is
                // rebuilt under the roaming application data folder and created if missing.
                if (UserDir == null || UserDir.Length == 0)  // if value is empty then get personal settings
                {
                    UserDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + MANUFACTURER_NAME + "\\" + PRODUCT_NAME;
                    if (!Directory.Exists(UserDir))
                        Directory.CreateDirectory(UserDir);
                }

                // Fallback for when the assembly location gave no directory.
                if (IsString.IsNullOrEmpty(InstallDir))
                {
                    InstallDir = QlmFileUtils.GetAssemblyPathName();
                    if (InstallDir.StartsWith(@"file:\", StringComparison.InvariantCultureIgnoreCase))
                        InstallDir = Path.GetDirectoryName(InstallDir);
                    IsLog.ValidateAndWarning("_assembly.Location =_ " + InstallDir, 10, _IS_FILE_);
                }
                else
                    IsLog.ValidateAndWarning("_assembly.CodeBase =_ " + InstallDir + ", UserDir =_ " + UserDir, 15, _IS_FILE_);
                
            }
            catch (Exception e)
            {
                IsLog.Exception(e, 20, _IS_FILE_);
            }
            return true;
        }

        /// <summary>
        /// On any exception this returns an empty string rather than partial text, because the
        /// format call is the last step in the try.
        /// </summary>
        public static string GetBasicSystemInformation()
        {
            string sysInfo = String.Empty;
            try
            {
                string str = "Server name:\r\n{0}\r\nTotal physical memory (GB):\r\n{1}\r\nDisk space:\r\n{2}\r\nProcessor core(s):\r\n{3}\r\nMachine type:\r\n{4}\r\nMachine model:\r\n{5}";
                DriveInfo[] allDrives = DriveInfo.GetDrives();
                int index = 0;
                long totalSizeAvailable = 0;
                // Sums free space over ready drives only, skipping drives that are not ready. For
                // example, ready drives with 10 GB and 5 GB free give 15 GB in bytes, which is
                // then reported in megabytes.
                while (index < allDrives.Length)
                {
                    if (allDrives[index].IsReady)
                        totalSizeAvailable += allDrives[index].AvailableFreeSpace;
                    index++;
                }
                // The sixth placeholder, labelled machine model, is filled with the model reported by WMI.
                sysInfo = string.Format(str, Environment.MachineName, QlmFileUtils.GetTotalMemoryInGB(), QlmFileUtils.ConvertBytesToMegabytes(totalSizeAvailable).ToString() + " MB", Environment.ProcessorCount, QlmMachine.GetServerMachineType(), GetMachineModel());
            }
            catch (Exception e)
            {
                IsLog.Exception(e, 25, _IS_FILE_);
            }
            return sysInfo;
        }

        /// <summary>
        /// Returns the Model of the first Win32_ComputerSystem instance whose Model is not null, or
        /// an empty string. WMI errors are not caught here; they reach the catch in
        /// GetBasicSystemInformation.
        /// </summary>
        private static string GetMachineModel()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Model FROM Win32_ComputerSystem"))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject mo in results)
                {
                    object model = mo["Model"];
                    if (model != null)
                        return model.ToString();
                }
            }
            return String.Empty;
        }

        // Write both license files
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            // Writes go under HKEY_LOCAL_MACHINE, despite the local name, using the same key path
            // that Initialize reads.
            RegistryKey _hkcu = Registry.LocalMachine;
            string _key = @"SOFTWARE\" + MANUFACTURER_NAME;
            _key = _key + @"\" + PRODUCT_NAME;
            
            // Opened writable. If the key is absent, the registry writes are skipped, but the
            // in-memory keys are still updated and true is returned.
            RegistryKey _hklm_key = IsRegistry.OpenSubKey(_hkcu, _key, true);
            if (_hklm_key != null)
            {
                IsRegistry.SetValue(_hklm_key, ACTIVATIONKEY, activationKey);
                IsRegistry.SetValue(_hklm_key, LICENSEKEY, computerKey);
            }
            appActivationKey = activationKey;
            appLicenseKey = computerKey;
            return true;
        }

        /// <summary>
        /// Matches case-insensitively and returns the element as stored, with the index written to
        /// nIndex. For example, args {"/x","/Silent"} with "/silent" returns "/Silent" and sets
        /// nIndex to 1. When nothing matches, it returns an empty string and leaves nIndex
        /// unchanged.
        /// </summary>
        public static string QueryCommandLineArgument( string [] args, string strArg, ref int nIndex )
        {
            if (args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                    if (0 == String.Compare(args[i], strArg, true))
                    {
                        nIndex = i;
                        return args[i];
                    }
            }
            return String.Empty;
        }

        /// <summary>
        /// Backed by m_eLicenseStatus, which starts as LicenseOK.
        /// </summary>
        public static ELicenseState LicenseStatus
        {
            get { return m_eLicenseStatus; }
            set { m_eLicenseStatus = value; }
        }

        /// <summary>
        /// Writes a days element of 30 and a license element whose key attribute holds the
        /// encrypted text. Returns true only if every write completed without an exception; a null
        /// encKey throws at the Length check and ends up as false.
        /// </summary>
        public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
        {
            string license;
            XmlTextWriter _xml_writer = null;
            bool bFileCreated = false;
            try
            {
                // An empty key falls back to ISGUIDE.
                if (encKey.Length == 0)
                {
                    encKey = ISGUIDE;
                }
                _xml_writer = new XmlTextWriter(fileName, Encoding.UTF8);
                _xml_writer.Formatting = Formatting.Indented;
                _xml_writer.Indentation = 4;

                _xml_writer.WriteElementString("days", "30");
                // The plaintext is company, a fixed separator, user, a second fixed separator,
                // then email.
                license = IsEncryption.Encrypt(company + "!@#$%^&*()_" + user + "_(*&^%$#@!" + email, encKey);
                _xml_writer.WriteStartElement("license");
                _xml_writer.WriteAttributeString("key", license);
                _xml_writer.WriteEndElement();

                bFileCreated = true;
            }
            catch (Exception e)
            {
                bFileCreated = false;
                IsLog.ValidateAndWarning(e.ToString(), 30, "CreateLicenseFile");
            }
            finally
            {
                // The writer is non-null only if its construction succeeded. It is flushed and
                // disposed here even after a failed write, so the file handle is released either
                // way.
                if (_xml_writer != null)
                {
                    _xml_writer.Flush();
                    IsFile.Dispose(_xml_writer);
                }
            }
            return bFileCreated;
        }

        /// <summary>
        /// Writes the same content to UserDir and then to InstallDir. Both writes are attempted,
        /// even if the first fails.
        /// </summary>
        public static bool CreateLicenseFile(string company, string user, string email)
        {
            bool bCreateLicenseFile = false;
            try
            {
                // save the file in the application data folder
                string fileName = UserDir + "\\" + StringResources.GetString(52134);
                // &= makes the result true only if both writes succeed. For example, a failed
                // first write and a successful second give false.
                bCreateLicenseFile = CreateLicenseFile(fileName, company, user, email, ISGUIDE);
                // save the file in the installation folder
                fileName = InstallDir + "\\" + StringResources.GetString(52134);
                // and the operation result is the combination of both operations
                bCreateLicenseFile &= CreateLicenseFile(fileName, company, user, email, ISGUIDE);
            }
            catch (Exception e)
            {
                IsLog.Exception(e, 55, "CreateLicenseFile");
            }
            return bCreateLicenseFile;
        }

        // function: to read license data from the License File
        public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
        {
            // Searches UserDir first and InstallDir second. The ref parameters are assigned only
            // when the content passes the marker check; otherwise they keep the caller's values
            // and false is returned.
            string fileName;
            FileStream fs = null;
            bool bFileContentValid = false;
            string retDecryptedString = String.Empty;

            try
            {
                // first check if the license file exists in the ApplicationData folder
                fileName = UserDir + "\\" + StringResources.GetString(50711);
                if ( !File.Exists(fileName) )
                {
                    // second, search again to see if it exists in the Installation Directory
                    fileName = InstallDir + "\\" + StringResources.GetString(50711);
                }
                // If neither copy exists, the warning shows the InstallDir path, since fileName
                // was last set there.
                if (File.Exists(fileName))
                {
                    // read the File data
                    fs = System.IO.File.Open(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                    // The inner finally closes the stream. Exceptions still reach the outer catch,
                    // which logs them and returns false.
                    try
                    {
                        XmlDocument _file_lic_xml_doc = QlmXml.NewXmlDoc();
                        QlmXml.LoadXmlDocFile(_file_lic_xml_doc, fs);
                        // extract the License Data
                        string fileEncryptedString = QlmXml.ExtractNodeText(QlmXml.SelectXmlNode(_file_lic_xml_doc, _file_lic_xml_doc, "table/header/license/key", false), StringResources.GetString(49500), "");

                        // If license data is found, proceed to read the rest.
                        //    Read registered company, user and email
                        if (fileEncryptedString.Length > 0)
                        {
                            IsLog.ValidateAndWarning(StringResources.GetString(49993), 40, "LicenseOK");

                            // decrypt its value
                            retDecryptedString = IsEncryption.Decrypt(fileEncryptedString, ISGUIDE);

                            // parse the string to obtain the license parameters 
                            string[] licenseInfo = retDecryptedString.Split(new char[] { '!' });
                            // The decrypted text must split on '!' into at least five pieces.
                            // Fewer pieces throw when indexed and end up as false. Pieces 1 and 3
                            // must equal fixed markers, and pieces 0, 2 and 4 supply company, user
                            // and email.
                            if (licenseInfo[1] == "Guide" && licenseInfo[3] == StringResources.GetString(50019))
                            {
                                company = licenseInfo[0];
                                user = licenseInfo[2];
                                email = licenseInfo[4];
                                bFileContentValid = true;
                            }
                            else
                                IsLog.WriteWarning("Invalid license file data", 50, "LicenseOK");
                        }
                    }
                    finally
                    {
                        if (fs != null)
                            fs.Dispose();
                    }
                }
                else
                    IsLog.ValidateAndWarning("License file not found - " + fileName, 45, "LicenseOK");
            }   // end try
            catch (Exception e)
            {
                bFileContentValid = false;
                IsLog.Exception(e, 35, "LicenseOK");
            }
            return bFileContentValid;
        }

        /// <summary>
        /// Each Write* overload returns false without logging while m_evtLog is null; the
        /// &amp;&amp; skips the call. Otherwise it returns what the log call reports.
        /// </summary>
        public static bool WriteInformation(string information, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Information(m_evtLog, information, eventID, module);
        }

        public static bool WriteInformation(Exception e, string strComment, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Information(m_evtLog, e, strComment, eventID, module);
        }

        public static bool WriteWarning(string warning, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Warning(m_evtLog, warning, eventID, module);
        }

        public static bool WriteWarning(Exception e, string strComment, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Warning(m_evtLog, e, strComment, eventID, module);
        }

        public static bool WriteWarning(Exception e, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Warning(m_evtLog, e, eventID, module);
        }

        public static bool WriteError(string error, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Error(m_evtLog, error, eventID, module);
        }

        public static bool WriteException(Exception e, string strComment, int eventID, string module)
        {
            return (m_evtLog != null) && IsLogW.Exception(m_evtLog, e, strComment, eventID, module);
        }

        /// <summary>
        /// Has the same null guard as its siblings, but routes through IsLog.Exception rather than
        /// IsLogW.
        /// </summary>
        public static bool WriteException(Exception e, int eventID, string module)
        {
            return (m_evtLog != null) && IsLog.Exception(m_evtLog, e, eventID, module);
        }

        // maintenance variables
        public static string PRODUCT_NAME = StringResources.GetString(49830);
        /// <summary>
        /// Uses the same resource id as PRODUCT_NAME, so both start out equal. Like the rest of
        /// this block, it is a public mutable field filled when the type initializes.
        /// </summary>
        public static string EVENT_LOG_SOURCE = StringResources.GetString(49830);
        public static string EVENT_LOG_LEVEL = StringResources.GetString(72087);
        public static string MANUFACTURER_NAME = StringResources.GetString(63854);
        public static string INSTALLDIR = StringResources.GetString(63162);
        public static string LICENSEKEY = StringResources.GetString(61720);
        public static string ACTIVATIONKEY = StringResources.GetString(61753);
        public static string ACTIVE_LOCATION = StringResources.GetString(71278);
        public static string ACTIVE_LOCATION_STATUS = StringResources.GetString(71197);
        public static string LOCATION_TO_ACTIVATE = StringResources.GetString(63097);
        public static string HELP_FILE = StringResources.GetString(63033);
        public static string EXE_NAME = StringResources.GetString(61660);
        /// <summary>
        /// Initialize overwrites this with the calling assembly's version.
        /// </summary>
        public static string SOFTWARE_VERSION = StringResources.GetString(58186);
        public static string LOG_FILE = string.Empty;
        public static string COMPANY_URL = StringResources.GetString(72064);
        public static string CHAT_URL = StringResources.GetString(61865);
        public static string COMPANY_EMAIL = StringResources.GetString(61780);
        public static string DATE_FORMAT = StringResources.GetString(71246);
        public static char LICENSE_KEY_SEPARATOR = ';';

        // product identifiers
        public static int PRODUCT_ID = 4;
        public static int MAJOR_VERSION = 2;
        public static int MINOR_VERSION = 0;
        /// <summary>
        /// ISGUIDP and ISGUIDE are null until assigned. ISGUIDE is the key the license-file methods
        /// encrypt and decrypt with.
        /// </summary>
        public static string ISGUIDP;  // license guide primary key
        public static string ISGUIDE;  // license guide key

        // folders for the application
        public static string FOLDER_DATA = StringResources.GetString(71273);
        public static string FOLDER_HTML = StringResources.GetString(61885);
        public static string FOLDER_IMAGES = StringResources.GetString(61874);
        public static string FOLDER_ICONS = StringResources.GetString(61794);
        
        public static IsResourceManager m_ResourceMgr;
        public static IsEventLog m_evtLog;      // Event Manager
        /// <summary>
        /// Filled by Initialize from the calling assembly's location.
        /// </summary>
        public static string InstallDir = string.Empty;        // application installation path


        public static string appLicenseKey = string.Empty;
        public static string appActivationKey = string.Empty;
        /// <summary>
        /// Left empty until Initialize fills it, unless assigned earlier.
        /// </summary>
        public static string UserDir = string.Empty;
        public static string licenseEvaluationMessage = string.Empty;  // additional information (provided during setup) for the Evaluation mode
        public static string CurrentUser = string.Empty;

        /// <summary>
        /// A plain backing field is used because auto-implemented properties are not supported on
        /// Mono/Unity.
        /// </summary>
        protected static ELicenseState m_eLicenseStatus = ELicenseState.LicenseOK; // don't support Auto implemented properties on MONO/UNITY

        // MAILING
        public static SmtpMailer soSmtp = null;  // Basic SMTP
        public static SoGraphMail soGraphMail = null;  // Modern Office 365
        public static SoGmailApi soGmail = null;  // Gmail API, recommended for Gmail accounts
    }

    /// <summary>
    /// Wraps an int whose sign carries the meaning: positive is true, negative is false, zero is
    /// not set. The constructor accepts any int, not only -1, 0 and 1.
    /// </summary>
    public class IsBool
    {
        /// <summary>
        /// The three shared instances are created by the static constructor. The implicit bool
        /// conversion always returns one of them.
        /// </summary>
        public static readonly IsBool IsNotSet;
        public static readonly IsBool IsFalse;
        public static readonly IsBool IsTrue;
        protected int value;
        
        /// <summary>
        /// Values outside -1..1 are kept as given: new IsBool(2) converts to true and to the string
        /// "true", but its ToString throws.
        /// </summary>
        public IsBool(int value) { this.value = value; }
        public static implicit operator IsBool(bool x)
        {
            return x ? IsTrue : IsFalse;
        }
        /// <summary>
        /// Positive gives true; zero and negative both give false, so not set reads as false.
        /// </summary>
        public static explicit operator bool(IsBool x)
        {
            return (x.value != 0) ? (x.value > 0) : false;
        }
        public static explicit operator Int32(IsBool x)
        {
            return x.value;
        }

        public static bool operator ==(IsBool x, IsBool y)
        {
            // Compares the stored ints only, so a new IsBool(1) equals IsTrue. A null operand
            // equals only null.
            return ReferenceEquals(x, y) || (x is not null && y is not null && x.value == y.value);
        }

        public static bool operator !=(IsBool x, IsBool y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Negates the value: 1 becomes -1 and 0 stays 0, so not set remains not set.
        /// </summary>
        public static IsBool operator !(IsBool x)
        {
            return new IsBool(-x.value);
        }

        /// <summary>
        /// Takes the minimum, giving three-valued AND. False &amp; NotSet is -1 (false), and True
        /// &amp; NotSet is 0 (not set).
        /// </summary>
        public static IsBool operator &(IsBool x, IsBool y)
        {
            return new IsBool(x.value < y.value ? x.value : y.value);
        }

        /// <summary>
        /// Takes the maximum, giving three-valued OR. True | NotSet is 1, and False | NotSet is 0.
        /// </summary>
        public static IsBool operator |(IsBool x, IsBool y)
        {
            return new IsBool(x.value > y.value ? x.value : y.value);
        }

        /// <summary>
        /// Together with operator false and the &amp; and | operators, this enables &amp;&amp; and
        /// ||. For x &amp;&amp; y, if operator false(x) holds, x is returned without evaluating y;
        /// otherwise x &amp; y is returned. NotSet is neither true nor false, so an if on it takes
        /// the else branch.
        /// </summary>
        public static bool operator true(IsBool x)   // can not be used independently, must be used as a combination with operator false()
        {
            return x.value > 0;
        }

        public static bool operator false(IsBool x)
        {
            return x.value < 0;
        }

        /// <summary>
        /// Maps by sign to lowercase text, so any value converts; ToString, by contrast, accepts
        /// only -1, 0 and 1.
        /// </summary>
        public static implicit operator string(IsBool x)
        {
            return x.value > 0 ? "true" : x.value < 0 ? "false" : "notset";
        }

        public override bool Equals(object o)
        {
            try
            {
                // The cast throws for an object of another type, which ends up as false through
                // the catch; null is not equal.
                return (bool)(this == (IsBool)o);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returning the stored int keeps equal values hashing alike, consistent with == comparing
        /// values.
        /// </summary>
        public override int GetHashCode()
        {
            return this.value;
        }

        public override string ToString()
        {
            switch (this.value)
            {
                case -1: return "False";
                case 0: return "NotSet";
                case 1: return "True";
                default: throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Matches case-insensitively: "True" or "1" gives IsTrue, and "False" or "-1" gives
        /// IsFalse. Anything else, including "2" or null, gives IsNotSet.
        /// </summary>
        public static IsBool ConvertToIsBool(string val)
        {
            if (String.Compare(val, "True", true) == 0 || String.Compare(val, "1", true) == 0)
                return IsTrue;
            else
            {
                if (String.Compare(val, "False", true) == 0 || String.Compare(val, "-1", true) == 0)
                    return IsFalse;
            }
            return IsNotSet;
        }

        /// <summary>
        /// Runs before the first use of IsBool, so the three shared instances exist before any
        /// conversion returns them.
        /// </summary>
        static IsBool()
        {
            IsNotSet = new IsBool(0);
            IsFalse = new IsBool(-1);
            IsTrue = new IsBool(1);
        }
    }
}
