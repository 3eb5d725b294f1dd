/*
 * Reads, writes and deletes UTF-8 text files in a per-application folder, and works out where that
 * folder lives: a rooted path as given, a subfolder of the machine-wide common application data,
 * or a subfolder of the user profile or local application data. All three data methods first
 * resolve the folder through BuildDataStoreForUpdates. Only WriteData and ClearData pass true so
 * that the folder is created. When the process runs as administrator, allow rules for the built-in
 * Users group are added to the folder and to each written file, so that later non-elevated runs
 * can read and change the data. Most failures are caught, logged through QlmLogger and added to an
 * errorMessage string, and the outcome is reported by a bool or an empty string.
 */
using VelsaTo;
using System;
using System.Security.AccessControl;
using System.IO;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Security;

namespace QlmLicenseLib
{
    public partial class IsCommonStore
    {
        private const string THIS_CLASS = "IsCommonStore";

        #region store data

        /**************************************************************************************************
         * Read the contents of a stored data file from the common application data store
         * or, if that is not available, from the current user's store location.
         * 
         * reads using UTF8 encoding, empty string returned on error.
        **************************************************************************************************/
        public static String ReadData(String folder, String filename)
        {
            // Stays empty unless the file exists and is read, so a missing file, a read error and
            // an empty file all give the same empty result.
            String ret = string.Empty;
            // Gets whatever text the folder lookup adds, but ReadData never returns or logs it.
            String errorMessage = string.Empty;
            // Passes false so that a read never creates the store folder. This call sits outside
            // the try, so an exception thrown while resolving the folder reaches the caller
            // instead of becoming an empty result.
            String path = Path.Combine(BuildDataStoreForUpdates(folder, false, ref errorMessage), filename);
            String json;
            try
            {
                if (File.Exists(path))
                {
                    json = File.ReadAllText(path, System.Text.Encoding.UTF8);

                    ret = json;

                    // The log entry holds the whole file content, so anything stored in the file
                    // also appears in the log.
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 90, "ReadData", $"success data file '{path}'  = '{json}'");
                }
                else
                {
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Warning, 95, "ReadData", $"can read data file '{path}'  missing");
                }
            }
            catch (Exception e)
            {
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 5, "ReadData", ExceptionMessages.GetAllMessagesFormattedString(e));
            }

            return ret;
        }

        /**************************************************************************************************
         * Store the contents of a data file to the common application data store
         * or, if that is not available, to the current user's store location.
         * 
         * files saved using UTF8 encoding.
        **************************************************************************************************/
        public static bool WriteData(String folder, String filename, String data, out String errorMessage)
        {
            // Set to true only after the file write succeeds. Permission problems after that point
            // do not change it.
            bool ret = false;
            // Collects diagnostic text even on success, so a non-empty errorMessage does not mean
            // failure; the return value is the real signal.
            errorMessage = string.Empty;

            try
            {
                errorMessage += $"folder = '{folder}', filename = '{filename}')\n";
                String storeMessage = string.Empty;
                // Passes true so that the folder is created if needed. The lookup adds its own
                // notes to storeMessage, which are then appended to errorMessage.
                string appDataFolder = BuildDataStoreForUpdates(folder, true, ref storeMessage);
                errorMessage += storeMessage;
                string path = Path.Combine(appDataFolder, filename);
                string logmsg = $"Commmon Data Path = '{path}'";

                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 85, "WriteData", logmsg);
                errorMessage += logmsg;

                try
                {
                    // Overwrites any existing file at the path. An exception here skips the
                    // permission step, leaves ret false and is handled by the inner catch.
                    File.WriteAllText(path, data, System.Text.Encoding.UTF8);

                    logmsg = $"appDataFolder '{path}' not exists ";
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 86, "WriteData", logmsg);
                    errorMessage += logmsg;

                    // Only an elevated process changes the ACL. A normal user's write leaves the
                    // file with the permissions it inherits from the folder.
                    if (LicenseUtility.IsRunUnderAdmin())
                    {
                        try
                        {
                            // Uses the string overload, which opens the path as a FileInfo, so the
                            // rule is placed on the file just written. Rules added to the folder
                            // have no inheritance flags, so the file does not pick them up from
                            // the folder.
                            MakeSureDirectoryAccessAllowed(path, TryGetNTAccountBuiltinUsersName(), 
                                                       FileSystemRights.ListDirectory |
                                                       FileSystemRights.CreateFiles |
                                                       FileSystemRights.AppendData |
                                                       FileSystemRights.ReadExtendedAttributes |
                                                       FileSystemRights.WriteExtendedAttributes |
                                                       FileSystemRights.ExecuteFile |
                                                       FileSystemRights.ReadAttributes |
                                                       FileSystemRights.WriteAttributes |
                                                       FileSystemRights.Delete |
                                                       FileSystemRights.ReadPermissions, AccessControlType.Allow, ref errorMessage);
                        }
                        catch( Exception ex1 )
                        {
                            // not fatal
                            VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 11, "WriteData", ExceptionMessages.GetAllMessagesFormattedString(ex1));  // failed this step
                            // The first ACL failure is kept in errorMessage as well as the log,
                            // before the fallback is tried.
                            errorMessage += ExceptionMessages.GetAllMessagesFormattedString(ex1);

                            // The fallback grants the broader Modify right. It runs only when the
                            // first call throws. That call catches its own exceptions, so in
                            // practice this path is reached only if looking up the Users account
                            // throws, so the untranslated Users SID is used here.
                            MakeSureDirectoryAccessAllowed(path, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                                          FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage);
                        }
                    }

                    // Reached whether or not the permission step worked, because ACL failures are
                    // treated as non-fatal.
                    ret = true;
                }
                catch (Exception ex)
                {
                    // Covers a failed write, such as a missing folder, denied access or a bad file
                    // name. The message is both appended and logged.
                    errorMessage += $"{ExceptionMessages.GetAllMessagesFormattedString(ex)}";
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 10, "WriteData", $"{ExceptionMessages.GetAllMessagesFormattedString(ex)}");
                }
            }
            catch (Exception ex)
            {
                // Catches failures raised before the write, for example while resolving the folder
                // or combining the path. These are only appended to errorMessage, not logged.
                errorMessage += $"{ExceptionMessages.GetAllMessagesFormattedString(ex)}";
            }

            return ret;
        }

        /// <summary>
        /// Deletes the named data file from the resolved store folder and returns true when
        /// File.Delete does not throw. File.Delete does not throw for a file that is already
        /// absent, so a missing file also gives true.
        /// </summary>
        public static bool ClearData( String folder, String filename, out String errorMessage )
        {
            bool ret = false;

            errorMessage = String.Empty;
            // Passes true, so clearing can create an empty store folder as a side effect. This
            // call sits outside the try, so exceptions thrown while resolving the folder reach the
            // caller.
            String appDataFolderPath = Path.Combine(BuildDataStoreForUpdates(folder, true, ref errorMessage), filename);

            try
            {
                File.Delete(appDataFolderPath);
                ret = true;
            }
            catch (Exception ex)
            {
                // Uses assignment, not append, so any text added by the folder lookup is replaced
                // by the delete error.
                errorMessage = ExceptionMessages.GetAllMessagesFormattedString(ex);
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 25, "ClearData", ExceptionMessages.GetAllMessagesFormattedString(ex));
            }

            return ret;
        }

        /// <summary>
        /// Adds one access rule to a directory's ACL by reading the current DirectorySecurity,
        /// adding the rule and writing it back. The rule is built without inheritance flags, so it
        /// applies to the directory itself and not to files created in it later. Every exception is
        /// caught, logged and appended to errorMessage, so callers never see a throw from here.
        /// </summary>
        static void MakeSureDirectoryAccessAllowed( DirectoryInfo di, IdentityReference id, FileSystemRights fsr, AccessControlType act, ref String errorMessage)
        {
            try
            {
                // Get a DirectorySecurity object that represents the current security settings.
                DirectorySecurity ds = di.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.
                ds.AddAccessRule(new FileSystemAccessRule(id, fsr, act));

                // Set the new access settings.
                di.SetAccessControl(ds);
            }
            catch( Exception ex )
            {
                errorMessage += ExceptionMessages.GetAllMessagesFormattedString(ex);
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 15, "MakeSureDirectoryAccessAllowed(DirectoryInfo di, ...", ExceptionMessages.GetAllMessagesFormattedString(ex));
            }
        }

        /// <summary>
        /// Despite the parameter name, the path is opened as a FileInfo, so this overload changes
        /// the ACL of a single file. It has the same read, add and write-back steps and the same
        /// catch-all error handling as the directory overload.
        /// </summary>
        static void MakeSureDirectoryAccessAllowed(String dirPath, IdentityReference id, FileSystemRights fsr, AccessControlType act, ref String errorMessage)
        {
            try
            {
                // Get a FileSecurity object that represents the current security settings.
                var fs = new System.IO.FileInfo(dirPath);
                // Throws if the file does not exist or its ACL cannot be read. The catch below
                // turns that into log and message text.
                FileSecurity fss = fs.GetAccessControl();
            
                // Add the FileSystemAccessRule to the security settings.
                fss.AddAccessRule(new FileSystemAccessRule(id, fsr, act));

                // Needs permission to change the file's DACL. Without it the call throws and the
                // rule is not applied.
                fs.SetAccessControl(fss);
            }
            catch( Exception ex )
            {
                errorMessage += ExceptionMessages.GetAllMessagesFormattedString(ex);
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 20, "MakeSureDirectoryAccessAllowed(String dirPath, ...", ExceptionMessages.GetAllMessagesFormattedString( ex ));
            }
        }

        /// <summary>
        /// Turns the well-known Users SID into an NTAccount. Translate throws if the SID cannot be
        /// mapped to a name. Nothing here catches that, so the exception goes to the caller; in
        /// WriteData it triggers the SID-based fallback.
        /// </summary>
        static IdentityReference TryGetNTAccountBuiltinUsersName()
        {
            //  Generic SID Builtin Users    S-1-5-32-545
            return new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount));
        }

        /// <summary>
        /// Builds the machine-wide store path and, on request, creates it, falling back to a
        /// temporary folder from MyGeTempFolderName when creation fails. If run as administrator,
        /// it also grants the Users group access to the folder.
        /// </summary>
        static String GetApplicationCommonRoamingFolder( String folder, 
                                                         bool makeSureExists,
                                                         ref String errorMessage )
        {
            DirectoryInfo? dirInfo = null;
            String appDataFolder = string.Empty;

            // A rooted folder is used exactly as given, with no dot replacement and no
            // CommonApplicationData prefix.
            if (Path.IsPathRooted(folder))
            {
                appDataFolder = folder;
            }
            else
            {  
                var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // Whether the base folder exists is only logged; the path below is built either
                // way.
                if (Directory.Exists(commonApplicationData))
                {
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 71, "GetApplicationCommonLocalFolder", $"Environment.SpecialFolder.CommonApplicationData = '{commonApplicationData}'");
                }
                else
                {
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Warning, 72, "GetApplicationCommonLocalFolder", $"Environment.SpecialFolder.CommonApplicationData = '{commonApplicationData}' not exists");
                }

                // Dots become underscores in the subfolder name, for example "My.App" gives
                // "<CommonApplicationData>/My_App".
                appDataFolder = Path.Combine(commonApplicationData, folder.Replace('.', '_'));
            }

            if (!Directory.Exists(appDataFolder))
            {
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Warning, 75, "GetApplicationCommonLocalFolder", $"appDataFolder = '{appDataFolder}' not exists");
                dirInfo = null;

                if (makeSureExists)
                {
                    try
                    {
                        // CreateDirectory returns the DirectoryInfo used later for the ACL change.
                        // It stays null if creation throws.
                        dirInfo = Directory.CreateDirectory(appDataFolder);
                    }
                    catch
                    {
                        // On failure the temporary folder replaces the path, but dirInfo stays
                        // null, so the permission step below is skipped for it.
                        appDataFolder = MyGeTempFolderName(folder, makeSureExists, ref errorMessage);
                    }

                    // Runs only when the folder was just created by this call. A folder that
                    // already existed is handled in the else branch further down.
                    if (LicenseUtility.IsRunUnderAdmin())
                    {
                        if (dirInfo != null)
                        {
                            MakeSureDirectoryAccessAllowed(dirInfo, TryGetNTAccountBuiltinUsersName(), FileSystemRights.ListDirectory |
                                                                                                    FileSystemRights.CreateFiles |
                                                                                                    FileSystemRights.AppendData |
                                                                                                    FileSystemRights.ReadExtendedAttributes |
                                                                                                    FileSystemRights.WriteExtendedAttributes |
                                                                                                    FileSystemRights.ExecuteFile |
                                                                                                    FileSystemRights.ReadAttributes |
                                                                                                    FileSystemRights.WriteAttributes |
                                                                                                    FileSystemRights.Delete |
                                                                                                    FileSystemRights.ReadPermissions, AccessControlType.Allow, ref errorMessage);
                        }
                    }
                }
                else
                {
                    // Without permission to create, the temporary folder is used only if it
                    // already exists. Otherwise the path that does not exist is returned
                    // unchanged.
                    String tempFolder = MyGeTempFolderName(folder, makeSureExists, ref errorMessage);
                    if (Directory.Exists(tempFolder))
                    {
                        appDataFolder = tempFolder;
                    }
                }
            }
            else
            {
                // The folder already exists, so it is wrapped directly. This makes the
                // administrator branch below reapply the Users rule on every call.
                dirInfo = new DirectoryInfo(appDataFolder);
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 80, "GetApplicationCommonLocalFolder", $"dirInfo = '{appDataFolder}'");

                if (LicenseUtility.IsRunUnderAdmin())
                {
                    if (dirInfo != null)
                    {
                        VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 82, "GetApplicationCommonLocalFolder", $"(from admin) dirInfo = '{appDataFolder}'");

                        MakeSureDirectoryAccessAllowed(dirInfo, TryGetNTAccountBuiltinUsersName(), FileSystemRights.ListDirectory |
                                                                                                FileSystemRights.CreateFiles |
                                                                                                FileSystemRights.AppendData |
                                                                                                FileSystemRights.ReadExtendedAttributes |
                                                                                                FileSystemRights.WriteExtendedAttributes |
                                                                                                FileSystemRights.ExecuteFile |
                                                                                                FileSystemRights.ReadAttributes |
                                                                                                FileSystemRights.WriteAttributes |
                                                                                                FileSystemRights.Delete |
                                                                                                FileSystemRights.ReadPermissions, AccessControlType.Allow, ref errorMessage);
                    }
                }
            }

            return appDataFolder;
        }

        /// <summary>
        /// Checks write access by creating a randomly named file with a one-byte buffer and
        /// DeleteOnClose. Disposing the stream removes the file, so a successful check leaves
        /// nothing behind.
        /// </summary>
        public bool IsDirectoryWritable( string dirPath, bool throwIfFails = false )
        {
            try
            {
                using (FileStream fs = File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                // Only reached if the create succeeded, which proves that files can be created in
                // dirPath.
                return true;
            }
            catch
            {
                // The caller decides whether to get the original exception, rethrown with its
                // stack intact, or a plain false.
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }   
        /// <summary>
        /// Builds a per-user store path under the user profile. If that path does not exist, it
        /// uses local application data, or on non-Windows systems a temporary-path fallback. It can
        /// then try to create the folder.
        /// </summary>
        static String GetApplicationProfileFolder( String folder, bool makeSureExists, ref String errorMessage )
        {
            String appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            // With an empty folder name the profile folder itself is the candidate, and it
            // normally exists, so the fallback branch is skipped.
            if( !String.IsNullOrEmpty(folder)   )
            {
                appDataFolder = Path.Combine(appDataFolder, folder.Replace('.', '_'));
            }

            // Only a subfolder that already exists in the profile is used. Otherwise the base
            // changes to local application data, even when makeSureExists would have created the
            // profile subfolder.
            if (!Directory.Exists(appDataFolder))
            {
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 40, "GetApplicationProfileFolder", $"(we were expected to have a  profile folder) appDataFolder = '{appDataFolder}'");

                appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                if (String.IsNullOrEmpty(appDataFolder))
                {
                    // On non-Windows systems, DoNotVerify returns the conventional path even if it
                    // is not there yet. If that is still empty, the temp path is used, e.g.
                    // "/tmp/" + "LocalAppData" gives "/tmp/LocalAppData", since GetTempPath ends
                    // with a separator.
                    if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        appDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);

                        if (String.IsNullOrEmpty(appDataFolder))
                        {
                            appDataFolder = Path.GetTempPath() + "LocalAppData";
                            VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 43, "GetApplicationProfileFolder", $"appDataFolder = '{appDataFolder}'");
                        }
                        else
                        {
                            VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 44, "GetApplicationProfileFolder", $"appDataFolder = '{appDataFolder}'");
                        }
                    }
                }

                if (!String.IsNullOrEmpty(appDataFolder))
                {
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 41, "GetApplicationProfileFolder", $"appDataFolder = '{appDataFolder}'");

                    // The dotted name is turned into underscores again on the new base, e.g.
                    // "My.App" under local application data gives ".../My_App".
                    appDataFolder = Path.Combine(appDataFolder, folder.Replace('.', '_'));
                }
                else
                {
                    // On Windows an empty local application data path is left empty, so the
                    // creation below fails on the empty path and that error is recorded.
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 42, "GetApplicationProfileFolder", "Environment.SpecialFolder.LocalApplicationData = 'nullOrEmpty'");
                }
            }
            else
            {
                VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Information, 35, "GetApplicationProfileFolder", $"appDataFolder = '{appDataFolder}'");

            }

            // A creation failure is logged and appended but does not change the returned path, so
            // callers may get a folder that does not exist.
            if (makeSureExists)
            {
                try
                {
                    Directory.CreateDirectory(appDataFolder);
                }
                catch (Exception ex)
                {
                    VelsaTo.QlmLogger.LogEvent(EventLogEntryType.Error, 65, "GetApplicationProfileFolder", $"could not create '{appDataFolder}' : {ExceptionMessages.GetAllMessagesFormattedString(ex)}");
                    errorMessage += ExceptionMessages.GetAllMessagesFormattedString(ex);
                }
            }

            return appDataFolder;
        }

        /// <summary>
        /// Joins basePath with path after replacing each dot with an underscore, using the same
        /// naming rule as the folder methods above: ("C:\Data", "My.App") gives "C:\Data\My_App".
        /// </summary>
        static String applicationFolderNameFromPasteDots( String basePath, String path )
        {
            String ret = Path.Combine( basePath, path.Replace('.', '_'));  
            return ret;
        }
        #endregion
    }
}
