/*
 * Holds process-wide application settings as static fields, locates the install and per-user
 * folders, reads and writes license keys in the local-machine registry, and stores contact details
 * in a License.xml file. Most fields are filled from ResourceStrings when the class loads.
 * Initialize is meant to run first, because the license-file methods build their paths from
 * InstallDir and UserDir, which it sets. CreateLicenseFile writes the company, user and email into
 * the file's Data attribute, and ReadLicenseFile splits that data back into fields. The Write*
 * wrappers forward to m_evtLog and report false when no log has been set.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using Microsoft.Win32;

namespace IsUtils
{
    public class IsApp
    {
       private const string ModuleName = "IsApp";
       /// <summary>
       /// License outcomes with fixed integer values, so a state can be stored or compared as a
       /// number; LicenseStatus holds one of them.
       /// </summary>
       public enum ELicenseState
       {
            LicenseOK = 0,
            LicenseEvalOK = 1,
            LicenseExpired = 2,
            LicenseInvalid = 3,
            LicenseNeedsActivation = 4,
            LicenseMachineInvalid =5,
            LicenseExceededAllowedInstances =6,
            LicenseOffline = 7,
            LicenseNotSet = 8
       }

       /// <summary>
       /// Reads and writes appLicenseKey directly, so a value set here is replaced when Initialize
       /// reads the registry under elevation or when RegisterLicense runs.
       /// </summary>
       public static string LicenseKey
       {
            set { appLicenseKey = value; }
            get { return appLicenseKey; }
       }

       public static string ActivationKey
       {
            set { appActivationKey = value; }
            get { return appActivationKey; }
       }

       /// <summary>
       /// These settings come from resource lookups at type initialization; several are later used
       /// as registry value names and as path segments.
       /// </summary>
       public static string PRODUCT_NAME = ResourceStrings.Get(19967);
       public static string EVENT_LOG_SOURCE = ResourceStrings.Get(19967);
       public static string EVENT_LOG_LEVEL = ResourceStrings.Get(20255);
       public static string MANUFACTURER_NAME = ResourceStrings.Get(23819);
       public static string INSTALLDIR = ResourceStrings.Get(23824);
       public static string LICENSEKEY = ResourceStrings.Get(19757); 
       public static string ACTIVATIONKEY = ResourceStrings.Get(19772);
       public static string ACTIVE_LOCATION = ResourceStrings.Get(19874);
       public static string ACTIVE_LOCATION_STATUS = ResourceStrings.Get(19891);
       public static string LOCATION_TO_ACTIVATE = ResourceStrings.Get(16917);
       public static string HELP_FILE = ResourceStrings.Get(24043);
       public static string EXE_NAME = ResourceStrings.Get(23992);
       public static string SOFTWARE_VERSION = ResourceStrings.Get(23815);
       public static string LOG_FILE = "";
       public static string COMPANY_URL = ResourceStrings.Get(17378);
       public static string CHAT_URL = ResourceStrings.Get(23851);
       public static string COMPANY_EMAIL = ResourceStrings.Get(24374);
       public static string DATE_FORMAT = ResourceStrings.Get(19782);

       public static char LICENSE_KEY_SEPARATOR = ';';
       public static int PRODUCT_ID = 4;
       public static int MAJOR_VERSION = 2;
       public static int MINOR_VERSION = 0;

       /// <summary>
       /// ISGUIDE is the default key used when the license file is written and the only key used
       /// when it is read; nothing in this class assigns it.
       /// </summary>
       public static string ProductGuid;
       public static string ISGUIDE;

       public static string FOLDER_DATA  = ResourceStrings.Get(20188);
       public static string FOLDER_HTML  = ResourceStrings.Get(19862);
       public static string FOLDER_IMAGES = ResourceStrings.Get(19869);
       public static string FOLDER_ICONS = ResourceStrings.Get(23055);


        public static IsResourceManager m_ResourceMgr = null;
        public static IsEventLog m_evtLog = null;
        public static string InstallDir = "";
        public static string appLicenseKey = "";
        public static string appActivationKey = "";
        public static string UserDir = "";
        public static string licenseEvaluationMessage = "";
        public static string CurrentUser = "";

        /// <summary>
        /// Starts as LicenseOK and changes only through the LicenseStatus setter.
        /// </summary>
        protected static IsApp.ELicenseState m_eLicenseStatus = IsApp.ELicenseState.LicenseOK;

        public static SmtpMailer             soSmtp      = null;
        public static SoGraphMail            soGraphMail = null;
        public static SoGmailApi             soGmail     = null;

        /// <summary>
        /// Returns true in every case, including after an exception is caught and reported, so
        /// callers cannot use the result to detect a failed setup.
        /// </summary>
        public static bool Initialize()
	    {
            try
            {
                string strSubKey = "";
                /* Only for the intialization */
                Assembly AssemblyObj;
                // CurrentUser stays empty unless the process is elevated.
                if (ElevationCheck.IsElevated())
                {
                    CurrentUser = IdentityProvider.GetCurrent().Name;
                }
                ISTrace.Print(StringConcatenator.Concat(ResourceStrings.Get(24767), CurrentUser), 5, ResourceStrings.Get(24592));
                // Registry subkey built from a resource prefix, then MANUFACTURER_NAME, then
                // PRODUCT_NAME.
                strSubKey = PathCombiner.Merge(ResourceStrings.Get(25570), MANUFACTURER_NAME);
                strSubKey = PathCombiner.Merge(strSubKey, PRODUCT_NAME);
                AssemblyObj = AssemblyAccessor.GetAssembly();
                // Falls back to the calling assembly when the accessor yields no assembly.
                if (AssemblyComparer.AreEqual(AssemblyObj, null))
                    AssemblyObj = Assembly.GetCallingAssembly();

	            InstallDir = DirectoryNameGetter.GetDirectoryName(AssemblyLocationGetter.GetLocation(AssemblyObj));                
                // A trailing "bin" folder, matched without regard to case, is dropped, so an
                // assembly in C:\App\bin gives InstallDir C:\App.
                if (string.Equals(Path.GetFileName(InstallDir), "bin", StringComparison.InvariantCultureIgnoreCase))
                    InstallDir = DirectoryNameGetter.GetDirectoryName(InstallDir);
                // Takes SOFTWARE_VERSION from the assembly version, replacing the value loaded
                // from resources.
                SOFTWARE_VERSION = StringConverter.Convert(AssemblyNameConverter.GetVersion(AssemblyNameReader.GetName(AssemblyObj)));

                // Only an elevated process reads the license key from HKLM; otherwise
                // appLicenseKey keeps its earlier value.
                if (ElevationCheck.IsElevated())
		        {
                    /* Software always check his parameters of installation in the registry */
                    appLicenseKey = isWinReg.GetString(Registry.LocalMachine, strSubKey, LICENSEKEY);
                }

                // UserDir is built only when still empty, so a value assigned before Initialize is
                // kept and no folder is created for it.
                if (0 == StringLengthHelper.Length(UserDir))
	            {
                    UserDir = PathCombiner.Merge(SpecialFolderPaths.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME);
                    UserDir = PathCombiner.Merge(UserDir, PRODUCT_NAME);
                    if (!DirectoryChecks.Exists(UserDir))
                        DirectoryCreator.Create(UserDir);
                }

    	        // If no install folder was derived from the assembly, the current directory is
    	        // used, with the same "bin" trimming.
    	        if (StringChecks.IsNullOrEmpty(InstallDir))
                {
                    InstallDir = isDir.GetCurrent();
                    if (string.Equals(Path.GetFileName(InstallDir), "bin", StringComparison.InvariantCultureIgnoreCase))
                        InstallDir = DirectoryNameGetter.GetDirectoryName(InstallDir);
                    ISTrace.Print(MessageFormatter2.Format(ResourceStrings.Get(25415), InstallDir), 10, ResourceStrings.Get(24592));
                }
                else
                    ISTrace.Print(MessageFormatter3.Format(ResourceStrings.Get(25360), InstallDir, UserDir), 15, ResourceStrings.Get(24592));
            }
            catch (Exception e)
	        {
                ExceptionReporter.Report(e, 20, ResourceStrings.Get(24592));
	        }
	        return true;
	    }                // IsApp.Initialize

        /// <summary>
        /// On failure the error is reported and an empty string is returned instead of a partial
        /// result.
        /// </summary>
        public static string GetBasicSystemInformation()
        {
            string strSysInfos = string.Empty;
            try
            {
	            strSysInfos = MessageFormatter4.Format("os:{0}{1}(sp:{2}) proc:{3} plat:{4} mv:{5}", new object[] {
		        ComputerIdProvider4.GetOperationSystemName(),
		        StringConverter.Convert(isSystem.GetOperationSystemMajorVersion()), 
		        isSystem.GetOperationSystemServicePack().ToString(), 
		        IsUtility.GetOperationSystemProcessorArch(),
		        StringConverter.Convert(isSystem.GetOperationSystemPlatform()),
                SOFTWARE_VERSION
	            });
            }
	        catch (Exception e)
            {
                ExceptionReporter.Report(e, 25, "IsApp.GetBasicSystemInformation()");
            }
            return strSysInfos;
        }

        /// <summary>
        /// Returns false without touching anything when the process is not elevated.
        /// </summary>
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            if (!ElevationCheck.IsElevated())
                return false;
            RegistryKey myKey = Registry.LocalMachine;
            string myPath = PathCombiner.Merge("Software\\", MANUFACTURER_NAME);
            myPath = PathCombiner.Merge(myPath, PRODUCT_NAME);
            // Opens Software\<manufacturer>\<product> under HKLM for writing; if the key is
            // missing nothing is written, yet the in-memory keys are still updated and true is
            // returned.
            RegistryKey theSubKey = RegistryKeyOpener.OpenSubKey(myKey, myPath, true);
            if (theSubKey != null)
            {
                RegistryKeyWriter2.SetValue(theSubKey, ACTIVATIONKEY, activationKey);
                RegistryKeyWriter2.SetValue(theSubKey, LICENSEKEY, computerKey);
            }
            appActivationKey = activationKey;
            appLicenseKey = computerKey;
            return true;
        }

        /// <summary>
        /// Returns the first element of args that compares equal to strArray under the compare flag
        /// set to true, storing its position in nIndex; if none matches, or args is empty, it
        /// returns string.Empty and leaves nIndex unchanged.
        /// </summary>
        public static string QueryCommandLineArgument(string[] args, string strArg, ref int nIndex)
        {
            if (0 != args.Length)
            {
                for (int i = 0; (i < args.Length); i++)
                {
                    if (StringComparer.Compare(args[i], strArg, true) == 0)
                    {
                        nIndex = i;
                        return args[i];
                    }
                }
            }
            return string.Empty;
        }

        public static IsApp.ELicenseState LicenseStatus
        {
            set { m_eLicenseStatus = value; }
            get { return m_eLicenseStatus; }
        }

        /// <summary>
        /// Returns true only when the whole document was written; any exception is traced and gives
        /// false.
        /// </summary>
        public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
        {
            string str = "";
	        bool b = false;
	        XmlTextWriter xwSession = null;
            try
            {
                // An empty encKey falls back to ISGUIDE, which is the key ReadLicenseFile uses to
                // read the data back.
                if (0 == StringLengthHelper.Length(encKey))
                {
                    encKey = ISGUIDE;
                }
    	        xwSession = isXmlTextWriter.Create(fileName, DefaultPathProvider.GetDefault());
	            XmlWriterFormatter.Formatting(xwSession, Formatting.Indented);
                isXmlTextWriter.Indentation(xwSession, 4);
	            isXmlTextWriter.WriteProcessingInstruction(xwSession, ResourceStrings.Get(31868), ResourceStrings.Get(31744));
	            // Joins company, user and email with two resource-defined separators into one
	            // string, passes it with encKey through obvaRa.TripleDESEncrypt, and stores the
	            // output as the Data attribute.
	            str = obvaRa.TripleDESEncrypt(StringJoiner.Join(new string[] { company, ResourceStrings.Get(31901), user, ResourceStrings.Get(31917), email }), encKey);
	            isXmlTextWriter.WriteStartElement(xwSession, "License");
	            isXmlTextWriter.WriteAttributeString(xwSession, "Data", str);
	            isXmlTextWriter.WriteEndElement(xwSession);
	            b = true;
            }
	        catch (Exception e)
	        {
                b = false;
                ISTrace.Print(ExceptionFormatter.Format(e), 30, ResourceStrings.Get(31777));
            }
	        finally
	        {
                // The writer is flushed and closed even after a failure, so a partly written file
                // can remain on disk.
                if (null != xwSession)
                {
                    xwSession.Flush();
                    xwSession.Close();
                }
	        }
            return b;
        }


        /*******************************************/
        public static bool CreateLicenseFile(string company, string user, string email)
        {
            // Writes the same file to UserDir and then to InstallDir, both with ISGUIDE as the
            // key; the second write is attempted even if the first fails.
            bool b = false;
	        try
	        {		
                /* Uses same key for encryption than for license generation */
                string	licenseFileName = PathCombiner.Merge(UserDir, "License.xml");
		        b = CreateLicenseFile(licenseFileName, company, user, email, ISGUIDE);
		        licenseFileName = PathCombiner.Merge(InstallDir, "License.xml");
		        // The &= makes the result true only when both files were written.
		        b &= CreateLicenseFile(licenseFileName, company, user, email, ISGUIDE);
	        } 
            catch(Exception e)
            {
                ExceptionReporter.Report(e, 55, "icErrorOnGeneratingEvalLicenseFile");
            }
            return b;
        }


        /*************************************************/
        public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
        {
            string[] strArray;
	        bool b = false;
            try
            {
                string licenseFileName;
                // The copy in UserDir takes precedence, and the copy in InstallDir is used only
                // when the UserDir file does not exist.
                licenseFileName = PathCombiner.Merge(UserDir, "License.xml");	
		        if (!FileHelper.Exists(licenseFileName))
                    licenseFileName = PathCombiner.Merge(InstallDir, "License.xml");

		        if (FileHelper.Exists(licenseFileName))
		        {
                    System.IO.FileStream fsSession = FileStreamOpener.Open(licenseFileName, System.IO.FileMode.Open,System.IO.FileAccess.Read, System.IO.FileShare.Read);
			        try
			        {
                        XmlDocument xmlLicenseDoc = XmlDocumentFactory.Create();
				        XmlDocumentSaver.Load(xmlLicenseDoc, fsSession);
                        // Takes the first License element anywhere in the document and reads its
                        // Data attribute, with an empty default.
                        XmlNode eltTask = isXmlDoc.SelectSingleNode(xmlLicenseDoc, xmlLicenseDoc, "descendant::License", false);
				        string data = isXmlElement.GetAttribute(eltTask, "Data", "");

				        if (StringLengthHelper.Length(data) > 0)
				        {
					        ISTrace.Print(ResourceStrings.Get(30826), 40, ResourceStrings.Get(28972));
                            string retStr = obvaRa.TripleDESDecrypt(data, ISGUIDE);
                            // The decrypted text is split on '!' and parsed by position: for
                            // "C!Activation!U!0!E", field 1 is "Activation" and field 3 is "0", so
                            // company becomes C, user becomes U and email becomes E.
                            strArray = StringSplitter2.Split(retStr, '!', System.StringSplitOptions.None);

					        // Fewer than four fields throws an index exception, which the outer
					        // catch turns into false; a mismatch only logs a warning and leaves
					        // the ref arguments unchanged.
					        if (StringMatcher.Matches(strArray[1], "Activation")
                                && StringMatcher.Matches(strArray[3], "0"))
					        {
							    company = strArray[0];
                                user = strArray[2];
                                email = strArray[4];
                                b = true;
					        }
					        else
                                ISTrace.Warn(ResourceStrings.Get(29626), 50, ResourceStrings.Get(28972));
				        }
                    }
			        finally
			        {
				        // The stream is released whether parsing succeeded or threw.
				        if (null != fsSession)
					        DisposeHelper.Dispose(fsSession);
			        }
		        } 
                else 
		            ISTrace.Print(MessageFormatter2.Format("Bad path for {0}", licenseFileName), 45, ResourceStrings.Get(28972));
	        }
	        catch (Exception e)
	        {
                b = false;
                ExceptionReporter.Report(e, 35, ResourceStrings.Get(28972));
	        }
            return b;
        }    // IsApp.ReadLicenseFile

        /// <summary>
        /// Each Write* wrapper returns false when no event log is set; otherwise it returns the
        /// event log's own result.
        /// </summary>
        public static bool WriteInformation(string information, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteInformation(information, eventID, module);
        }

        public static bool WriteInformation(System.Exception e, string strComment, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteInformation(e, strComment, eventID, module);
        }

        public static bool WriteWarning(string warning, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteWarning(warning, eventID, module);
        }

        public static bool WriteWarning(System.Exception e, string strComment, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteWarning(e, strComment, eventID, module);
        }

        public static bool WriteWarning(System.Exception e, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteWarning(e, eventID, module);
        }

        public static bool WriteError(string error, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteError(error, eventID, module);
        }

        public static bool WriteException(System.Exception e, string strComment, int eventID, string module)
        {
            return m_evtLog != null && m_evtLog.WriteException(e, strComment, eventID, module);
        }

        public static bool WriteException(System.Exception e, int eventID, string module)
        {
            // Unlike the other wrappers, this overload goes through EventLogger2 rather than
            // calling a method on m_evtLog.
            return m_evtLog != null && EventLogger2.WriteException(m_evtLog, e, eventID, module);
        }
    }
}
