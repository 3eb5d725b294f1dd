/*
 * Stores, reads and deletes small per-application data files under a shared machine-wide folder,
 * falling back to a per-user folder when the shared one can't be used. Each public method first
 * resolves the target folder through GetCommonDirectory, where a relative folder name has
 * underscores turned into path separators, then works on one file inside it. GetCommonDirectory
 * and GetSpecialFolder decide between the common application data path, the user profile and local
 * application data. When DebuggerAttachChecker.IsAttached() returns true, new or existing folders
 * and written files also get an allow rule for the built-in Users group. Failures are written to
 * EventLogger and, for the writing methods, appended to an errorMessage string instead of being
 * thrown.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

using QlmLicenseLib;

namespace QlmLicenseLib
{
    public class IsCommonStore
    {
        /// <summary>
        /// Passed as the source name with every EventLogger entry made by this class.
        /// </summary>
        private const string SOURCE = "IsCommonStore";


        /// <param name="folder">
        /// QLMCommon_XXX
        /// </param>
        public static string ReadData(string folder, string filename)
        {
            // Stays empty when the file is missing or reading fails, so callers get the same empty
            // string for a missing file, a failed read and an empty file.
            string returnValue = String.Empty;

            string localErrMsg = String.Empty;

            // Passing false means the folder is never created here, so a read can't leave an empty
            // folder behind. This call sits outside the try, so anything it throws reaches the
            // caller.
            string commonFolder = GetCommonDirectory(folder, false, ref localErrMsg);

            string completeFilePath = Path.Combine(commonFolder, filename);

            try
            {
                if (File.Exists(completeFilePath))
                {
                    // The file content is returned as read, with no further decoding in this
                    // method.
                    string strEncr = FileCipher.ReadFile(completeFilePath, EncodingCatalog.GetEncoding());
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 90, SOURCE, $"IsCommonStore.ReadData() : File [{completeFilePath}] read");

                    returnValue = strEncr;
                }
                else
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Warning, 95, SOURCE, $"IsCommonStore.ReadData() : Specified Data Folder/File does not exists : [{completeFilePath}]");
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 5, SOURCE, ex.Message);
            }
#pragma warning restore CA1031 // Do not catch general exception types


            return returnValue;
        }


        /// <summary>
        /// Returns true only once FileWriter.WriteFile completes. errorMessage collects a running
        /// trace of the folder, the save path and any failures, so it is non-empty even on success.
        /// </summary>
        public static bool WriteData(string folder, string filename, string data, out string errorMessage)
        {
            bool returnValue = false;

            errorMessage = String.Empty;

            try
            {
                errorMessage += $"IsCommonStore.WriteData() : [{folder}] - [{filename}]";

                string localErrMsg = String.Empty;

                // Passing true makes GetCommonDirectory create the folder if needed, falling back
                // to the user profile when creation fails.
                string commonFolder = GetCommonDirectory(folder, true, ref localErrMsg);

                errorMessage += localErrMsg;

                string fullPath = Path.Combine(commonFolder, filename);

                localErrMsg = $"Saving file at [{fullPath}]";

                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 85, SOURCE, localErrMsg);

                errorMessage += localErrMsg;

                try
                {
                    FileWriter.WriteFile(fullPath, data, EncodingCatalog.GetEncoding());

                    localErrMsg = $"File saved at [{fullPath}]";

                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 86, SOURCE, localErrMsg);

                    errorMessage += localErrMsg;

                    // Permission failures below never change the result, because GrantFileAccess
                    // reports its own errors through errorMessage and the event log.
                    if (DebuggerAttachChecker.IsAttached())
                    {
                        try
                        {
                            GrantFileAccess(fullPath, GetAllUsersAccount(),
                            FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                            FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                            FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions,
                            AccessControlType.Allow, ref errorMessage);
                        }
                        catch (Exception ex1)
                        {
                            // Reached when GetAllUsersAccount throws, for example when the SID
                            // can't be translated to an account name. The retry below passes the
                            // SID directly, without translation, and grants Modify instead of the
                            // explicit rights list.
                            EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 11, SOURCE, ex1.Message);

                            errorMessage += ex1.Message;

                            GrantFileAccess(fullPath, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Modify,
                            AccessControlType.Allow, ref errorMessage);
                        }
                    }

                    returnValue = true;
                }
                catch (Exception ex)
                {
                    errorMessage += ex.Message;

                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 10, SOURCE, ex.Message);
                }
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }
#pragma warning restore CA1031 // Do not catch general exception types

            return returnValue;
        }




        /// <summary>
        /// Resolving the folder with true means clearing can create an empty folder when none
        /// existed. File.Delete doesn't throw for a missing file, so a file that is already gone
        /// still returns true.
        /// </summary>
        public static bool ClearData(string folder, string filename, out string errorMessage)
        {
            bool returnValue = false;

            errorMessage = String.Empty;

            string commonFolder = GetCommonDirectory(folder, true, ref errorMessage);

            string fullPath = Path.Combine(commonFolder, filename);

            try
            {
                File.Delete(fullPath);
                returnValue = true;
            }
#pragma warning disable CA1031 // Do not catch general exception types
            catch (Exception ex)
            {
                // Assignment replaces any text GetCommonDirectory added to errorMessage, so only
                // the delete failure is reported.
                errorMessage = ex.Message;

                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 25, SOURCE, ex.Message);
            }
#pragma warning restore CA1031 // Do not catch general exception types
            return returnValue;
        }



        /// <summary>
        /// Reads the folder's ACL, adds one rule and writes the ACL back. The read, add and set
        /// order matters, because setting a fresh security object would drop the existing entries.
        /// Errors are swallowed after logging and appending to errorMessage.
        /// </summary>
        private static void GrantFileAccess(DirectoryInfo dir
        , IdentityReference account, FileSystemRights rights, AccessControlType controlType, ref string errorMessage)
        {
            try
            {
                DirectorySecurity dirAccessRule = dir.GetAccessControl();

                dirAccessRule.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

                dir.SetAccessControl(dirAccessRule);
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 15, SOURCE, ex.Message);
            }
        }


        /// <summary>
        /// Same read, add and set sequence as the folder overload, applied to a single file. A
        /// missing file surfaces here as a caught exception, not a throw to the caller.
        /// </summary>
        private static void GrantFileAccess(string fullPath, IdentityReference account, FileSystemRights rights, AccessControlType controlType, ref string errorMessage)
        {
            try
            {
                FileInfo fileInfo = new(fullPath);

                FileSecurity fileSecurity = fileInfo.GetAccessControl();

                fileSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

                fileInfo.SetAccessControl(fileSecurity);
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 20, SOURCE, ex.Message);
            }
        }

        /// <summary>
        /// Resolves the well-known built-in Users SID to its NTAccount form. Translate can throw
        /// when the name can't be mapped, which is why WriteData wraps the call and retries with
        /// the raw SID.
        /// </summary>
        private static IdentityReference GetAllUsersAccount()
        {
            SecurityIdentifier everyoneSid = new(WellKnownSidType.BuiltinUsersSid, null);
            return everyoneSid.Translate(typeof(NTAccount));
        }



        /// <summary>
        /// If fails, attempts to create in user profile
        /// </summary>
        private static string GetCommonDirectory(string folder, bool throwIfFails, ref string errorMessage)
        {
            // Stays null unless this call created the folder or found it already existing, and
            // permissions are only granted when it is set.
            DirectoryInfo? dirInfo = null;

            string dirPath = String.Empty;

            // A rooted path is used exactly as given, so underscores are replaced only in relative
            // names.
            if (Path.IsPathRooted(folder))
            {
                // is complete path
                dirPath = folder;
            }
            else
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                if (Directory.Exists(path))
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 71, SOURCE, $"IsCommonStore.GetCommonDirectory() : Exists Data Folder: [{path}]");
                else
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Warning, 72, SOURCE, $"IsCommonStore.GetCommonDirectory() : Non-existing Data Folder: [{path}]");

                // For example, a folder "Foo_Bar" becomes the Foo\Bar subfolder of common
                // application data on Windows.
                dirPath = Path.Combine(path, folder.Replace('_', Path.DirectorySeparatorChar));
            }


            if (!Directory.Exists(dirPath))
            {
                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Warning, 75, SOURCE, $"IsCommonStore.GetCommonDirectory() : Creating Folder at [{dirPath}]");

                // Despite its name, the flag decides whether the folder is created. When false,
                // nothing is created and a missing folder is replaced only by a user-profile
                // folder that already exists.
                if (throwIfFails)
                {
                    try
                    {
                        dirInfo = Directory.CreateDirectory(dirPath);
                    }
                    catch
                    {
                        // A failed create falls back to the user-profile location. dirInfo stays
                        // null, so no permissions are granted to the fallback folder here.
                        dirPath = GetSpecialFolder(folder, throwIfFails, ref errorMessage);
                    }

                    if (DebuggerAttachChecker.IsAttached())
                    {
                        if (dirInfo is not null)
                        {
                            GrantFileAccess(dirInfo, GetAllUsersAccount(),
                                FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                                FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                                FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions,
                                AccessControlType.Allow, ref errorMessage);
                        }
                    }
                }
                else
                {
                    string specialPath = GetSpecialFolder(folder, throwIfFails, ref errorMessage);

                    // If neither location exists, the missing common path is returned and
                    // ReadData's File.Exists check then fails normally.
                    if (Directory.Exists(specialPath))
                        dirPath = specialPath;
                }
            }
            else
            {
                // The folder already exists, so permissions can be applied to it each time it is
                // resolved while the debugger check passes.
                dirInfo = new DirectoryInfo(dirPath);

                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 80, SOURCE, $"IsCommonStore.GetCommonDirectory() : Folder Exists at [{dirPath}]");

                if (DebuggerAttachChecker.IsAttached())
                {
                    if (dirInfo is not null)
                    {
                        EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 82, SOURCE, $"IsCommonStore.GetCommonDirectory() : Do Permissions at [{dirPath}]");

                        GrantFileAccess(dirInfo, GetAllUsersAccount(),
                            FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes |
                            FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes |
                            FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions,
                            AccessControlType.Allow, ref errorMessage);
                    }
                }
            }

            return dirPath;
        }


        /// <summary>
        /// Probes writability by creating a randomly named file with a 1-byte buffer and
        /// DeleteOnClose, so the file is removed when the stream is disposed. This is the only
        /// instance member, and GetCommonDirectory does not use it.
        /// </summary>
        public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                using (FileStream fs = File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact.
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }

        /// <summary>
        /// Tries the user-profile folder first. If that folder doesn't exist, it tries local
        /// application data, then local application data without verification, and finally a name
        /// built from ErrorSuffixProvider.Get() plus "_TMP", which is a relative path. The folder
        /// name, with underscores mapped to separators, is appended to whichever base is chosen.
        /// </summary>
        private static string GetSpecialFolder(string folder, bool throwIfFails, ref string errorMessage)
        {
            string specialPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            // An empty folder name leaves the bare user-profile path, which almost always exists,
            // so the fallbacks below are skipped.
            if (!String.IsNullOrEmpty(folder))
                specialPath = Path.Combine(specialPath, folder.Replace('_', Path.DirectorySeparatorChar));

            if (!Directory.Exists(specialPath))
            {
                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 40, SOURCE, $"IsCommonStore.GetSpecialFolder() : Non-existing User Profile Data Folder: [{specialPath}]");

                specialPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                // An empty result means the local application data folder doesn't exist on disk.
                // The unverified retry happens only when DirectoryChecker2.Check returns false for
                // the current identity.
                if (String.IsNullOrEmpty(specialPath))
                {
                    if (!DirectoryChecker2.Check(CurrentIdentity.Get()))
                    {
                        specialPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);

                        if (String.IsNullOrEmpty(specialPath))
                        {
                            specialPath = ErrorSuffixProvider.Get() + "_TMP";
                            EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 43, SOURCE, $"IsCommonStore.GetSpecialFolder() : Get  User Profile Data Folder [{specialPath}]");
                        }
                        else
                            EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 44, SOURCE, $"IsCommonStore.GetSpecialFolder() : Get  User Profile Data Folder [{specialPath}]");
                    }
                }

                // With a non-empty folder, this is still reached after the "_TMP" fallback, so the
                // folder is appended to that relative name as well.
                if (!String.IsNullOrEmpty(specialPath))
                {
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 41, SOURCE, $"IsCommonStore.GetSpecialFolder() : Get  User Profile Data Folder [{specialPath}]");

                    specialPath = Path.Combine(specialPath, folder.Replace('_', Path.DirectorySeparatorChar));
                }
                else
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 42, SOURCE, "IsCommonStore.GetSpecialFolder() : Non-existing Local Appplication Data Folder");
            }
            else
                EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Information, 35, SOURCE, $"IsCommonStore.GetSpecialFolder() : Get  User Profile Data Folder [{specialPath}]");

            // Creation failures are logged and appended to errorMessage but never thrown, despite
            // the flag's name, and the uncreated path is still returned.
            if (throwIfFails)
                try
                {
                    Directory.CreateDirectory(specialPath);
                }
                catch (Exception ex)
                {
                    EventLogger.WriteEntry(VelsaTo.EventLogEntryType.Error, 65, SOURCE, $"IsCommonStore.GetSpecialFolder() : NON-EXISTING [{specialPath}]. {ex.Message}");
                    errorMessage += ex.Message;
                }

            return specialPath;
        }

        /// <summary>
        /// Only the filename has its underscores mapped to separators here. The folder argument is
        /// combined unchanged.
        /// </summary>
        private static string MakeCommonPath(string folder, string filename)
        {
            return Path.Combine(folder, filename.Replace('_', Path.DirectorySeparatorChar));
        }

    }



}
