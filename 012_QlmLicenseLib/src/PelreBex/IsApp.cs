namespace PelreBex
{
   #region Using directives
   using System;
   using System.IO;
   using System.Reflection;
   using System.Text;
   using System.Windows.Forms;
   using System.Xml;
   using PelreBex;
   using QlmDataExportImport;
   using Microsoft.Win32;

   #endregion

   // IsApp

   // ISV's use this class to customize their applications 

   public class IsApp
    {
        
       /// <summary>
       /// The static constructor runs before any member of IsApp is first used. Initialize later
       /// overrides SOFTWARE_VERSION, InstallDir, UserDir and CurrentUser.
       /// </summary>
       static IsApp()
       {
           // Product related information - BEGIN
           PRODUCT_NAME = "CyreRen";  // Product name (used as a sub-folder name under UserDir)
           MANUFACTURER_NAME = "DRAROBEX";
           INSTALLDIR = string.Empty;
           LICENSEKEY = "LICENSEKEY";
           ACTIVATIONKEY = "ACTIVATIONKEY";
           appLicenseKey = string.Empty;
           appActivationKey = string.Empty;
           UserDir = string.Empty;
           ACTIVE_LOCATION = "ACTIVE_LOCATION";
           ACTIVE_LOCATION_STATUS = "ACTIVE_LOCATION_STATUS";
           LOCATION_TO_ACTIVATE = "LOCATION_TO_ACTIVATE";
           InstallDir = string.Empty;
           // EXE_NAME is kept separate from PRODUCT_NAME, and the two differ in spelling.
           EXE_NAME = "QLM_NetworkTester.exe";   
           HELP_FILE = "Help.chm";
           SOFTWARE_VERSION = "1.0.0";
           EVENT_LOG_SOURCE = "CyreRen";  // CyreRen
           EVENT_LOG_LEVEL = "Debug";
           PRODUCT_ID = 4;
           MAJOR_VERSION = 2;
           MINOR_VERSION = 0;

           CurrentUser = string.Empty;

           // The status starts as LicenseOK until something assigns LicenseStatus.
           m_eLicenseStatus = ELicenseState.LicenseOK;
           licenseEvaluationMessage = string.Empty;
           LOG_FILE = string.Empty;
           COMPANY_URL = "http://www.minerix.com/";
           CHAT_URL = "http://www.activechat.net/chat.asp?dep_id=1";
           COMPANY_EMAIL = "support@drarobex.net";
           DATE_FORMAT = "MM/dd/yyyy";
           // The separator is a single char used between license key parts.
           LICENSE_KEY_SEPARATOR = ';';
           // Folder names carry a leading backslash and are meant to be appended to a base path by
           // concatenation. Path.Combine would treat them as rooted and drop the base.
           FOLDER_DATA = "\\Data";
           FOLDER_HTML = "\\HTML";
           FOLDER_IMAGES = "\\Images";
           FOLDER_ICONS = "\\Icons";
           soSmtp = null;
           soGraphMail = null;
           soGmail = null;
           // Product related information - END
       }

       public static IsResourceManager m_ResourceMgr;
       public static IsEventLog m_evtLog;

       #region Product Documentation
       /// <summary>
       /// Initializes all neccesary items before the incoming call to the aplication
       /// </summary>
       /// <returns>
       /// true
       /// </returns>
       /// 
       /// <example>
       /// <code>
       /// IsApp.Initialize();
       /// </code>
       /// </example>
       #endregion
       public static bool Initialize()
       {
           string strComPath = "";
           Assembly rcCallingAssembly = null;

           try
           {
               // On a service machine CurrentUser stays empty, and the registry license key is not
               // read either.
               if (ServiceUtils.IsServiceMachine == false)
               {
                   CurrentUser = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
               }
               IsWin32.WinUtils.WriteEventLog("CurrentUser = " + CurrentUser, 5, "IsApp");

               // the logic for Set the Location for LicenseKey and LogFile   - BEGIN

               //SET the Registry Path

               strComPath = Path.Combine(StringTable.Resolve(121108), IsApp.MANUFACTURER_NAME);

               // The entry assembly is preferred because it marks the real program location. It
               // can be null, for example when hosted from unmanaged code, and in that case the
               // immediate caller is used instead.
               rcCallingAssembly = Assembly.GetEntryAssembly();        // get entry assembly to check for its original path
               if (rcCallingAssembly == null)
               {
                   rcCallingAssembly = Assembly.GetCallingAssembly();
               }

               strComPath = Path.Combine(strComPath, IsApp.PRODUCT_NAME);        //		/ProductName

               InstallDir = Path.GetDirectoryName(rcCallingAssembly.Location);   // gets the Assembly Path
               // When the entry assembly sits in a folder named "bin" (any case), the install
               // folder is taken as its parent. For example, C:\App\bin becomes C:\App.
               if (0 == String.Compare(Path.GetFileNameWithoutExtension(InstallDir), "bin", StringComparison.InvariantCultureIgnoreCase))
               {
                   InstallDir = Path.GetDirectoryName(InstallDir);
               }

               SOFTWARE_VERSION = rcCallingAssembly.GetName().Version.ToString();// Get Current Assembly Version

               if (ServiceUtils.IsServiceMachine == false)
               {
                   // This value is only read on non-service machines, and it reads the same HKLM
                   // path and LICENSEKEY value name that RegisterLicense writes to.
                   appLicenseKey = (String)IsWinUT.GetRegistryKey(Registry.LocalMachine, strComPath, LICENSEKEY);
               }
               // UserDir is built only while empty, so a value assigned before Initialize is kept.
               // The folder follows AppData\MANUFACTURER_NAME\PRODUCT_NAME and is created when
               // absent.
               if (0 == String.Compare(UserDir, "", true))
               {
                   UserDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData); //Returns the Application Data folder of Current user
                   UserDir = Path.Combine(UserDir, MANUFACTURER_NAME);   //Get Manufacturer folder
                   UserDir = Path.Combine(UserDir, PRODUCT_NAME);   //Get Product Folder
                   if (false == Directory.Exists(UserDir))
                   {
                       Directory.CreateDirectory(UserDir);
                   }
               }
               // The current directory fallback only applies when the assembly location gave no
               // folder. It applies the same "bin" parent step as above.
               if (String.IsNullOrEmpty(InstallDir))
               {
                   /* Could be a service and no InstallDir function was called */
                   InstallDir = Directory.GetCurrentDirectory();
                   if (0 == String.Compare(Path.GetFileNameWithoutExtension(InstallDir), "bin", StringComparison.InvariantCultureIgnoreCase))
                   {
                       InstallDir = Path.GetDirectoryName(InstallDir);
                   }
                   IsWin32.WinUtils.WriteEventLog("Product InstallDir - " + InstallDir, 10, "IsApp");
               }
               else
               {
                   IsWin32.WinUtils.WriteEventLog("License Key - " + InstallDir + "\tLogFile path - " + UserDir, 15, "IsApp");
               }
               // the logic for Set the Location for LicenseKey and LogFile   - END
           }
           catch (Exception exc)
           {
               IsWin32.WinUtils.WriteEventLog(exc, 20, "IsApp");
           }

           return true;
       }

       #region Product Documentation
       /// <summary>
       /// Returns the Operating System information, Processor type, Total Memory, Logged-in user name, Software version.
       /// </summary>
       /// <returns>
       /// string:System Information
       /// </returns>
       /// <example>
       /// <code>
       /// string basicInfo = IsApp.GetBasicSystemInformation();
       /// </code>
       /// </example>
       #endregion
       public static string GetBasicSystemInformation()
       {
           string systemInfo = String.Empty;

           try
           {
               string strTemp = "{0}{1}{2}{3}{4}{5}";
               // Version is appended directly after the user name with no separator or label. RAM
               // is inserted as returned, without a label.
               systemInfo = string.Format(strTemp,
                             "OS Name: " + IsCommonUT.GetOSCaption(),   // Display Operating System Information 
                             "\n",
                             IsWinUT.GetMachineTotalRam(),                 // Display Physical Memory
                             "\n",
                             "Current User: " + IsWinUT.GetCurrentUser(),  // Display Current User Name
                             SOFTWARE_VERSION			// Aplication version
                );
           }
           catch (Exception exc)
           { 
               // On failure an empty string is returned, never a partial result.
               IsWin32.WinUtils.WriteEventLog(exc, 25, "IsApp"); 
           }

           return systemInfo;
       }

       #region Product Documentation
       /// <summary>
       /// Registers the License and Computer Key to the Registry.
       /// </summary>
       /// <param name="activationKey">Activation Key that is received from I-Registry</param>
       /// <param name="computerKey">ComputerKey which is generated by the activation DLL.</param>
       /// <returns>
       /// true - if the keys were registered.
       /// false - if running on a service machine.
       /// </returns>
       /// 
       /// <example>
       /// <code>
       /// IsApp.RegisterLicense("", "");
       /// </code>
       /// </example>
       #endregion
       public static bool RegisterLicense(string activationKey, string computerKey)
       {
           // Service machines never write to the registry, and the in-memory keys are left
           // unchanged there.
           if (ServiceUtils.IsServiceMachine == true)
           {
               return false;
           }
           string strRegistryPath = Path.Combine(StringTable.Resolve(124117), IsApp.MANUFACTURER_NAME);   //		\COMPANY
           strRegistryPath = Path.Combine(strRegistryPath, IsApp.PRODUCT_NAME);		     //		/ProductName

           // CreateSubKey opens the key when it exists and creates it otherwise, with write
           // access. Writing under HKLM normally requires administrator rights, and the exception
           // then reaches the caller.
           Microsoft.Win32.RegistryKey rcKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(strRegistryPath, true);

           if (rcKey != null)
           {
               // Note the crossed naming: the activation key is stored under ACTIVATIONKEY, while
               // the computer key is stored under the value named LICENSEKEY.
               IsWin32.WinUtils.SetRegistryKey(rcKey, ACTIVATIONKEY, activationKey);	// Set activation code corresponding to licensecode
               IsWin32.WinUtils.SetRegistryKey(rcKey, LICENSEKEY, computerKey);  // Set activation code corresponding to licensecode
           }

           // The in-memory copies are updated even when the registry key could not be opened.
           IsApp.appActivationKey = activationKey;   // Assign then to global as well
           IsApp.appLicenseKey = computerKey;
           return true;
       }

       #region Product Documentation
       /// <summary>
       /// Searches the command line arguments for the specified argument (case-insensitive)
       /// and returns it if it exists, together with its index.
       /// </summary>
       /// <param name="args">Array of strings that must be searched for.</param>
       /// <param name="strArg">String desired to be searched for.</param>
       /// <param name="nIndex">Integer that holds the index of the given string.</param>
       /// <returns>
       /// string - the argument found, or an empty string.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.QueryCommandLineArgument(args,"-user", ref index)
       /// </code>
       /// </example>
       #endregion
       public static string QueryCommandLineArgument(string[] args, string strArg, ref int nIndex)
       {
           // A null args array throws here. For an empty array, "" is returned and nIndex is left
           // untouched.
           if (args.Length > 0)	// If args is not null
           {
               int iIndex = 0;
               do
               {
                   // The comparison is case-insensitive and returns the first match only. The
                   // returned string keeps the casing found in args, not that of strArg.
                   if (String.Compare(args[iIndex], strArg, true) == 0)	// If arguments match
                   {
                       nIndex = iIndex;
                       return args[iIndex];
                   }
                   iIndex++;
               } while (iIndex < args.Length);
           }
           return "";
       }

       // This enum indicates possible states of license validity
       public enum ELicenseState {LicenseOK=0, LicenseEvalOK=1, LicenseExpired=2, LicenseInvalid=3, LicenseNeedsActivation=4, LicenseMachineInvalid=5, LicenseExceededAllowedInstances=6, LicenseOffline=7, LicenseNotSet=8};
       /// <summary>
       /// Exposed through LicenseStatus. It is protected so derived classes can set it directly.
       /// </summary>
       protected static ELicenseState m_eLicenseStatus;

       // PROPERTIES
       public static ELicenseState LicenseStatus
       {
           get { return m_eLicenseStatus; }
           set { m_eLicenseStatus = value; }
       }
 
       /// <summary>
       /// LicenseKey and ActivationKey are plain pass-throughs to the public fields, so writing
       /// either one affects the other.
       /// </summary>
       public static string LicenseKey
       {
           get { return appLicenseKey;}
           set { appLicenseKey = value;}
       }

       public static string ActivationKey
       {
           get { return appActivationKey; }
           set { appActivationKey = value; }
       }


       #region Product Documentation
       /// <summary>
       /// Creates a license file holding the encrypted company, user and email.
       /// </summary>
       /// <param name="fileName">Name of the license file to be created.</param>
       /// <param name="company">Company Name.</param>
       /// <param name="user">User Name.</param>
       /// <param name="email">Email Id.</param>
       /// <param name="encKey">Encrypted Key.</param>
       /// <example>
       /// <code>
       /// IsApp.CreateLicenseFile( fileName, company, user, email, encKey )
       /// </code>
       /// </example>
       /// <returns>
       /// true - if successfully created.
       /// false - if creation failed.
       /// </returns> 
       #endregion
       public static bool CreateLicenseFile(string fileName, string company, string user, string email, string encKey)
       {
           XmlTextWriter rcXmlTxtWtr = null;
           string strPlainText;
           bool bRetVal = false;

           try
           {
               // An empty key falls back to ISGUIDE. A null key throws on .Length here, and the
               // method then returns false.
               if (0 == encKey.Length)
               {
                   encKey = ISGUIDE;
               }
               rcXmlTxtWtr = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
               rcXmlTxtWtr.Formatting = System.Xml.Formatting.Indented;
               rcXmlTxtWtr.Indentation = 4;
               rcXmlTxtWtr.WriteStartElement("License", StringTable.Resolve(124578));
               // The three values are joined with '|' before encryption. For example, "Acme",
               // "Bob", "b@x" becomes "Acme|Bob|b@x". A '|' inside any value adds an extra field.
               strPlainText = IsWinUT.EncryptDataToBase64(string.Concat(new string[] { company, "|", user, "|", email }), encKey);
               // WriteRaw places the comment inside the License element, just ahead of KEY,
               // without any escaping.
               rcXmlTxtWtr.WriteRaw("\r\n<!-- This file is used by Quick License Manager enabled applications -->");
               rcXmlTxtWtr.WriteElementString("KEY", strPlainText);
               rcXmlTxtWtr.WriteEndElement();

               bRetVal = true;
           }
           catch (Exception exc)
           {
               bRetVal = false;
               IsWin32.WinUtils.WriteEventLog(exc.Message, 30, "IsApp.CreateLicenseFile");
           }
           finally
           {
               // Flush and Dispose also run after a failure, so a partially written file is
               // closed, not left locked. Dispose also runs when Flush throws.
               if (rcXmlTxtWtr != null)
               {
                   rcXmlTxtWtr.Flush();
                   rcXmlTxtWtr.Dispose();
               }
           }
           return bRetVal;
       }

       #region Product Documentation
       /// <summary>
       /// Creates the license file both in the user folder and in the install folder.
       /// </summary>
       /// <param name="company">Company Name.</param>
       /// <param name="user">User Name.</param>
       /// <param name="email">Email Id.</param>
       /// <returns>
       /// true - if both files were successfully created.
       /// false - if a creation failed.
       /// </returns>
       /// 
       /// <example>
       /// <code>
       /// IsApp.CreateLicenseFile( company, user, email )
       /// </code>
       /// </example>
       #endregion
       public static bool CreateLicenseFile(string company, string user, string email)
       {
           bool bRetVal = false;

           try
           {
               string userProfileFolder = Path.Combine(UserDir, "qlm_license.lic");

               // Both copies are always written with ISGUIDE rather than a caller-supplied key, so
               // ReadLicenseFile can decrypt either one.
               bRetVal = CreateLicenseFile(userProfileFolder, company, user, email, ISGUIDE);  //License file is always created with ISGUIDE
               userProfileFolder = Path.Combine(InstallDir, "qlm_license.lic");
               // The &= operator still runs the second write when the first one fails, so the
               // install folder copy is attempted in every case. The result is true only when both
               // writes succeed.
               bRetVal &= CreateLicenseFile(userProfileFolder, company, user, email, ISGUIDE);
           }
           catch (Exception exc)
           {
               IsWin32.WinUtils.WriteEventLog(exc, 55, "IsApp.CreateLicenseFile");
           }
           return bRetVal;
       }

       #region Product Documentation
       /// <summary>
       /// Reads the LicenseKey file in the user folder or else in the application folder.
       /// </summary>
       /// <param name="company">Company Name.</param>
       /// <param name="user">User Name.</param>
       /// <param name="email">Email Id.</param>
       /// <returns>
       /// true - if a valid license was read.
       /// false - if reading failed.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.ReadLicenseFile( ref company, ref user, ref email )
       /// </code>
       /// </example>
       #endregion
       public static bool ReadLicenseFile(ref string company, ref string user, ref string email)
       {
           string[] splitString = null;
           bool bRetVal = false;

           try
           {
               string strlicensePath = Path.Combine(UserDir, "qlm_license.lic");

               // The user folder copy takes priority. The install folder copy is consulted only
               // when the user copy does not exist, and the file is never merged from both places.
               if (false == File.Exists(strlicensePath))
               {
                   strlicensePath = Path.Combine(InstallDir, "qlm_license.lic");
               }

               if (File.Exists(strlicensePath))
               {
                   // FileShare.Read lets other readers open the file at the same time while
                   // blocking writers until the stream closes.
                   using (FileStream fileStr = File.Open(strlicensePath, FileMode.Open, FileAccess.Read, FileShare.Read))  // Open the license file for reading the company name/user email etc.
                   {
                       XmlDocument doc = new XmlDocument();
                       doc.Load(fileStr);
                       // The text of License/KEY is read through the unwrap helper, with an empty
                       // string as the third argument. When that result is empty, the method
                       // returns false without writing an "Invalid License" entry.
                       string strText1 = IsWinUT.UnwrapCDATANode(doc.SelectSingleNode("License/KEY"), StringTable.Resolve(129777), "");

                       if (strText1.Length > 0)
                       {
                           IsWin32.WinUtils.WriteEventLog(StringTable.Resolve(128319), 40, "IsApp.ReadLicenseFile");

                           // The payload is decrypted with ISGUIDE whatever key the file was
                           // written with, so files read here must have been encrypted with that
                           // same key.
                           string storedtext = IsWinUT.DecryptDataFromBase64(strText1, ISGUIDE);

                           // StringSplitOptions.None keeps empty fields, so the field positions
                           // used below stay fixed even when a value between separators is blank.
                           splitString = IsCommonUT.SplitLine(storedtext, '!', StringSplitOptions.None);

                           // A valid license needs at least five fields, with "Full" in the second
                           // field and a fixed resolved marker in the fourth. Any shorter split
                           // throws an index exception, which the catch below turns into a false
                           // return.
                           if (String.Equals(splitString[1], "Full") && String.Equals(splitString[3], StringTable.Resolve(128027)))
                           {
                               company = splitString[0];
                               user = splitString[2];
                               email = splitString[4];
                               bRetVal = true;
                           }
                           else
                           {
                               IsWin32.WinUtils.WriteEventLog("Invalid License", 50, "IsApp.ReadLicenseFile");
                           }
                       }
                   }
               }
               else
               {
                   IsWin32.WinUtils.WriteEventLog("No License file in " + strlicensePath, 45, "IsApp.ReadLicenseFile");
               }
           }
           catch (Exception exc)
           {
               bRetVal = false;
               IsWin32.WinUtils.WriteEventLog(exc, 35, "IsApp.ReadLicenseFile");
           }
           return bRetVal;
       }

       #region Product Documentation
       /// <summary>
       /// Writes information to the event log.
       /// </summary>
       /// <param name="information">Used to pass the messages to display in Windows Event Log.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteInformation( information, eventID, module )
       /// </code>
       /// </example>
       #endregion
       public static bool WriteInformation(string information, int eventID, string module)
       {
           // Every logging wrapper returns false without writing anything while m_evtLog is unset.
           // The && operator also ensures the logger is never called in that case.
           return ((m_evtLog != null) && m_evtLog.WriteInformation(information, eventID, module));
       }

       #region Product Documentation

       /// <summary>
       /// Writes an exception and a comment as information to the event log.
       /// </summary>
       /// <param name="e">The Exception message to be written.</param>
       /// <param name="strComment">This will be comment that will be added to all written messages.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteInformation( e, strComment, eventID, module )
       /// </code>
       /// </example> 
       #endregion
       public static bool WriteInformation(Exception e, string strComment, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteInformation(e, strComment, eventID, module));
       }

       #region Product Documentation
       /// <summary>
       /// Writes a warning to the event log.
       /// </summary>
       /// <param name="warning">The txt to be written as warning in the compiled messages.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteWarning( warning, eventID, module )
       /// </code>
       /// </example>
       #endregion
       public static bool WriteWarning(string warning, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteWarning(warning, eventID, module));
       }

       #region Product Documentation
       /// <summary>
       /// Writes the comment and message to the Windows event log.
       /// </summary>
       /// <param name="e">The Exception message to be written.</param>
       /// <param name="strComment">This will be comment that will be added to all written messages.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteWarning( e, strComment, eventID, module )
       /// </code>
       /// </example> 
       #endregion
       public static bool WriteWarning(Exception e, string strComment, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteWarning(e, strComment, eventID, module));
       }

       #region Product Documentation
       /// <summary>
       /// Writes the message to the Windows event log.
       /// </summary>
       /// <param name="e">The Exception message to be written.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteWarning( e, eventID, module )
       /// </code>
       /// </example> 
       #endregion
       public static bool WriteWarning(Exception e, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteWarning(e, eventID, module));
       }

       #region Product Documentation
       /// <summary>
       /// Writes an error to the event log.
       /// </summary>
       /// <param name="error">The txt to be written as error in the compiled messages.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteError( error, eventID, module )
       /// </code>
       /// </example> 
       #endregion
       public static bool WriteError(string error, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteError(error, eventID, module));
       }

       #region Product Documentation
       /// <summary>
       /// Writes an exception and a comment to the event log.
       /// </summary>
       /// <param name="e">The Exception message to be written.</param>
       /// <param name="strComment">This will be comment that will be added to all written messages.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteException( e, strComment, eventID, module )
       /// </code>
       /// </example> 
       #endregion
       public static bool WriteException(Exception e, string strComment, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteException(e, strComment, eventID, module));
       }

       #region Product Documentation
       /// <summary>
       /// Writes an exception to the event log.
       /// </summary>
       /// <param name="e">The Exception message to be written.</param>
       /// <param name="eventID">Used to pass the exact Event ID to avoid conflcts in search.</param>
       /// <param name="module">The module(class and function) name from where the exception originated.</param>
       /// <returns>
       /// true - if successfully written.
       /// false - if it fails.
       /// </returns>
       /// <example>
       /// <code>
       /// IsApp.WriteException( e, eventID, module )
       /// </code>
       /// </example>
       #endregion
       public static bool WriteException(Exception e, int eventID, string module)
       {
           return ((m_evtLog != null) && m_evtLog.WriteException(e, eventID, module));
       }

       public static string InstallDir;
       public static string appLicenseKey;
       public static string appActivationKey;

       public static string UserDir;
       public static string licenseEvaluationMessage;
       public static string CurrentUser;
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

       public static SmtpMailer soSmtp;
       public static SoGraphMail soGraphMail;
       public static SoGmailApi soGmail;
   }
}
