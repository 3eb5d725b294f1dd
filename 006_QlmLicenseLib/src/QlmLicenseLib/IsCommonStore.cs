using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using VelroLio;
using VelsaTo;

namespace QlmLicenseLib
{
    /// <summary>
    /// This class provides properties and methods that read and write data to a standard
    /// file in a specific location on the machine, in a similar way to how licensing
    /// properties are read from and written to the registry.
    /// </summary>
    public class IsCommonStore
    {
        const string cLogSource = "IsCommonStore";

        /// <summary>
        /// Read the license data stored in the given file. If reading fails, the failure is logged
        /// and an empty string is returned.
        /// </summary>
        /// <param name="folder">The folder where the file resides.</param>
        /// <param name="filename">Name of the file.</param>
        /// <returns>
        /// The text of the file, or an empty string if it was not found or could not be read.
        /// </returns>
        public static string ReadData(string folder, string filename)
        {
            string foundData = string.Empty;
            string errMsg = string.Empty;
            // Reading passes false so no folder is ever created here. If the shared folder is
            // missing, the per-user fallback is used only when it already exists.
            string folderToSearch = OpenStorageFolder(folder, false, ref errMsg);
            string fileWithPath = GetLicenseFileFullName(folderToSearch, filename);
            try
            {
                if (File.Exists(fileWithPath))
                {
                    // The file is read as UTF-8, the same encoding WriteData uses. A file written
                    // by another tool in another encoding may not read back the same.
                    string readText = File.ReadAllText(fileWithPath, System.Text.Encoding.UTF8);
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 90, cLogSource, string.Format("File {0} was found. Read license information.", fileWithPath));
                    return readText;
                }
                else
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Warning, 95, cLogSource, string.Format("File {0} was not found.", fileWithPath));
                }
            }
            catch (Exception exc)
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 5, cLogSource, exc.Message);
            }
            // Every path that does not return the file text ends here with an empty string. A
            // missing file and a read failure therefore look the same to the caller.
            return foundData;
        }

        /// <summary>
        /// Write data to the given file
        /// </summary>
        /// <param name="folder">The folder where the file is stored.</param>
        /// <param name="filename">The name of the file.</param>
        /// <param name="data">The data to write.</param>
        /// <param name="errorMessage">Details of what was done and of any failure.</param>
        /// <returns></returns>
        public static bool WriteData(string folder, string filename, string data, out string errorMessage)
        {
            bool bSuccess = false;
            errorMessage = string.Empty;

            try
            {
                // errorMessage collects progress text as well as failures. It is non-empty even
                // when the method returns true.
                errorMessage += string.Format("Writing data to folder: {0}, filename: {1}. ", folder, filename); 
                string errMsg = string.Empty;
                string folderToStoreIn = OpenStorageFolder(folder, true, ref errMsg);
                errorMessage += errMsg;
                string fileWithPath = GetLicenseFileFullName(folderToStoreIn, filename);
                string wrtMsg = string.Format("Writing license information to: {0}. ", fileWithPath);
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 85, cLogSource, wrtMsg);
                errorMessage += wrtMsg; 
                try
                {
                    File.WriteAllText(fileWithPath, data, System.Text.Encoding.UTF8);
                    wrtMsg = string.Format("Successfully wrote license information to: {0}. ", fileWithPath);
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 86, cLogSource, wrtMsg);
                    errorMessage += wrtMsg;
                    // The ACL classes are Windows-only. On other platforms the file keeps whatever
                    // permissions the OS gives a newly created file.
                    if (System.OperatingSystem.IsWindows())
                    {
                        try
                        {
                            // Modify lets other local users rewrite the file, and
                            // ChangePermissions lets them re-grant the rule. SetPermissions
                            // catches its own errors and appends them to errorMessage, so a
                            // failed rule is retried with Modify alone; this catch only sees
                            // exceptions raised before it runs, such as a failed account lookup.
                            int errorLength = errorMessage.Length;
                            SetPermissions(fileWithPath, GetBuiltInUsersAccount(), FileSystemRights.Modify | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                            if (errorMessage.Length > errorLength)
                                SetPermissions(fileWithPath, GetBuiltInUsersAccount(), FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage);
                        }
                        catch (Exception file_perms_exc1)
                        {
                            QlmLogEvent.LogEvent(EventLogEntryType.Error, 11, cLogSource, file_perms_exc1.Message);
                            // Necessary to manage scenario when only a subset of file permissions are allowed.
                            errorMessage += file_perms_exc1.Message;
                            // This retries with Modify alone. A second exception is only added to
                            // errorMessage, because the file was already written.
                            try { SetPermissions(fileWithPath, GetBuiltInUsersAccount(), FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage); }
                            catch (Exception file_perms_exc2) { errorMessage += file_perms_exc2.Message; }
                        }
                    }
                    bSuccess = true;
                }
                catch (Exception exc)
                {
                    errorMessage += exc.Message;
                    QlmLogEvent.LogEvent(EventLogEntryType.Error, 10, cLogSource, exc.Message);
                }
            }
            catch (Exception exc)
            {
                errorMessage += exc.Message;
            }
            return bSuccess;
        }

        /// <summary>
        /// Delete the file with the given name.
        /// </summary>
        /// <param name="folder">The folder where the file is located.</param>
        /// <param name="filename">The base name of the file to be deleted.</param>
        /// <param name="errorMessage">Error message to return if anything fails.</param>
        /// <returns></returns>
        public static bool ClearData(string folder, string filename, out string errorMessage)
        {
            bool bSuccess = false;
            errorMessage = string.Empty;
            // The folder is created here if it is missing, so clearing can leave an empty folder
            // behind as a side effect.
            string folderToStoreIn = OpenStorageFolder(folder, true, ref errorMessage);
            string fileWithPath = GetLicenseFileFullName(folderToStoreIn, filename);
            try
            {
                // File.Delete does not throw when the file is absent, so deleting a file that does
                // not exist still returns true.
                File.Delete(fileWithPath);
                bSuccess = true;
            }
            catch (Exception exc)
            {
                errorMessage = exc.Message;
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 25, cLogSource, exc.Message);
            }
            return bSuccess;
        }

        /// <summary>
        /// Adds an access rule to the ACL of the given folder. Appends detailed errors to the ref parameter only. Does not throw.
        /// </summary>
        /// <param name="dirInfo"></param>
        /// <param name="account"></param>
        /// <param name="errMsg"></param>
        private static void SetPermissions(DirectoryInfo dirInfo, IdentityReference account, FileSystemRights userRights, AccessControlType controlType, ref string errMsg)
        {
            try
            {
                // The rule is added to the existing ACL rather than replacing it. Calling this
                // again on the same folder merges an identical allow rule instead of growing the
                // list.
                DirectorySecurity securityInfo = dirInfo.GetAccessControl();
                securityInfo.AddAccessRule(new FileSystemAccessRule(account, 
                    userRights, 
                    controlType));
                dirInfo.SetAccessControl(securityInfo);
            }
            catch (Exception exc)
            {
                errMsg += exc.Message;
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 15, cLogSource, exc.Message);
            }
        }

        /// <summary>
        /// Adds an access rule to the ACL of the given file.
        /// Appends detailed errors to the ref parameter only. Does not throw.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="account"></param>
        /// <param name="errMsg"></param>
        private static void SetPermissions(string path, IdentityReference account, FileSystemRights userRights, AccessControlType controlType, ref string errMsg)
        {
            try
            {
                FileInfo info = new FileInfo(path);
                FileSecurity securityInfo = info.GetAccessControl();
                securityInfo.AddAccessRule(new FileSystemAccessRule(account, 
                    userRights, 
                    controlType));
                info.SetAccessControl(securityInfo);
            }
            catch (Exception exc)
            {
                errMsg += exc.Message;
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 20, cLogSource, exc.Message);
            }
        }

        /// <summary>
        /// Retrieve the built-in "Users" account. This is preferred to a string ("Users", i.e. text-based) value
        /// because the account on non-English systems are in the native language of the OS.
        /// </summary>
        /// <returns>The translation of the well-known SID to a local account reference object.</returns>
        private static IdentityReference GetBuiltInUsersAccount()
        {
            // The well-known SID is used so the lookup works whatever language the OS uses.
            // Translate can throw if the SID cannot be mapped to an account, and none of the
            // callers catch that inside SetPermissions.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            return sid.Translate(typeof(NTAccount));
        }

        private static string OpenStorageFolder(string folder, bool bCreateFolder, ref string errorMessage)
        {

            string retFolder = string.Empty;

            // See if a folder was passed in. 
            if (Path.IsPathRooted(folder))
            {
                retFolder = folder;
            }
            else
            {
                // Build a folder name - to use the CommonApplicationData folder - with a folder named after argument passed in.
                string commAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                if (Directory.Exists(commAppFolder))
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 71, cLogSource, string.Format("CommonApplicationData Folder {0} exists.", commAppFolder));
                }
                else
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Warning, 72, cLogSource, string.Format("CommonApplicationData Folder {0} does not exist.", commAppFolder));
                }
                // Only ':*?"<>|' are replaced here, so '/' and '\' survive and a name like
                // "Vendor/App" becomes nested folders under CommonApplicationData.
                retFolder = Path.Combine(commAppFolder, InvalidFileNameCharsToReplaceWithChar(folder, '_'));
            }

            // Determine what to do if folder doesn't exist.
            if (!Directory.Exists(retFolder))
            {
                // Should we create it?
                QlmLogEvent.LogEvent(EventLogEntryType.Warning, 75, cLogSource, string.Format("Folder {0} does not exist.", retFolder));
                DirectoryInfo dirInfo = null;
                if (bCreateFolder)
                {
                    try
                    {
                        // dirInfo is set only when creation succeeds. A null dirInfo below is what
                        // skips granting access.
                        dirInfo = Directory.CreateDirectory(retFolder);
                    }
                    catch (Exception)
                    {
                        // The per-user fallback is returned without the Users grant, because that
                        // folder belongs to the current user.
                        retFolder = CubbyHole(folder, bCreateFolder, ref errorMessage);
                    }
                    if (OperatingSystem.IsWindows() && dirInfo != null)
                    {
                        // Set access control to all users (allowing them to write and modify this data file)
                        SetPermissions(dirInfo, GetBuiltInUsersAccount(), FileSystemRights.Modify | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                    }
                }
                // Should we use a fallback?
                else
                {
                    // Without creation, the fallback is taken only if it exists. Otherwise the
                    // missing shared path is returned and callers see the file as absent.
                    string alternate = CubbyHole(folder, bCreateFolder, ref errorMessage);
                    // Here, we check to see if the directory exists at the alternate location
                    if (Directory.Exists(alternate))
                    {
                        retFolder = alternate;
                    }
                }
            }
            else
            {
                // An existing folder is never created again here, but the Users rule is re-added
                // on every open. This restores access if the ACL was changed by another tool or
                // user.
                DirectoryInfo dirInfo = new DirectoryInfo(retFolder);
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 80, cLogSource, string.Format("Folder {0} exists.", retFolder));
                if (OperatingSystem.IsWindows() && dirInfo != null)
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 82, cLogSource, string.Format("Verifying permissions on folder {0}.", retFolder));
                    // Reset permissions each time on open.
                    SetPermissions(dirInfo, GetBuiltInUsersAccount(), FileSystemRights.Modify | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                }
            }
            return retFolder;
        }

        /// <summary>
        /// This creates a throw-away file with a random name so it cannot collide with real files.
        /// The buffer is one byte, and DeleteOnClose removes the file when the using block disposes
        /// the stream.
        /// </summary>
        public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                using (FileStream fs = File.Create(
                    Path.Combine(
                        dirPath,
                        Path.GetRandomFileName()),
                        1,
                        FileOptions.DeleteOnClose)
                    )
                { }
                return true;
            }
            catch
            {
                // With throwIfFails the original exception is rethrown unchanged, so the caller
                // sees why the write was refused.
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }

        private static string CubbyHole(string folder, bool createIfNotAvailable, ref string errorMessage)
        {
            // The fallback first tries a folder inside the user profile. An empty folder name
            // means the profile folder itself, which normally exists and is used directly.
            string cubby = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (!string.IsNullOrEmpty(folder))
            {
                cubby = Path.Combine(cubby, InvalidFileNameCharsToReplaceWithChar(folder, '_'));
            }
            if (!Directory.Exists(cubby))
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 40, cLogSource, string.Format("Folder: {0} does not exist. Falling back to LocalApplicationData", cubby));
                // When the profile subfolder does not exist, LocalApplicationData is tried next.
                cubby = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                // Outside Windows the folder may not exist yet, so ask for it without verifying it.
                if (string.IsNullOrEmpty(cubby) && !RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    cubby = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                    if (string.IsNullOrEmpty(cubby))
                    {
                        // This is the last resort when even the unverified lookup is empty. The
                        // path is built from the home folder with a forward slash, since this
                        // branch is never Windows.
                        cubby = QlmPath.GetHome() + "/.local/share";
                        QlmLogEvent.LogEvent(EventLogEntryType.Information, 43, cLogSource, string.Format("Using folder: {0}", cubby));
                    }
                    else
                    {
                        QlmLogEvent.LogEvent(EventLogEntryType.Information, 44, cLogSource, string.Format("Using folder: {0}", cubby));
                    }
                }
                if (!string.IsNullOrEmpty(cubby))
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 41, cLogSource, string.Format("Using folder: {0}", cubby));
                    // The folder name is appended only when a base folder was found. Otherwise the
                    // returned value is the empty string.
                    cubby = Path.Combine(cubby, InvalidFileNameCharsToReplaceWithChar(folder, '_'));
                }
                else
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 42, cLogSource, "LocalApplicationData folder is empty");
                }
            }
            else
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 35, cLogSource, string.Format("Using folder: {0}", cubby));
            }

            if (createIfNotAvailable)
            {
                try
                {
                    // Failures are logged and appended to errorMessage, but the path is still
                    // returned. Callers then fail later on the file operation itself.
                    Directory.CreateDirectory(cubby);
                }
                catch (Exception exc)
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Error, 65, cLogSource, string.Format("Failed to create folder: {0}. {1}", cubby, exc.Message));
                    errorMessage += exc.Message;
                }
            }
            return cubby;
        }

        private static string GetLicenseFileFullName(string folder, string filename)
        {
            // Unlike folder names, file names also lose '\' and '/'. This keeps the file directly
            // inside the folder, so "a/b:c" becomes "a_b_c".
            return Path.Combine(folder, InvalidCharsToReplaceWithChar(filename, '_'));
        }

        private static string InvalidCharsToReplaceWithChar(string learningObjectID, char separator)
        {
            char[] invalidChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
            foreach (char c in invalidChars)
            {
                learningObjectID = learningObjectID.Replace(c, separator);
            }
            return learningObjectID;
        }

        private static string InvalidFileNameCharsToReplaceWithChar(string learningObjectID, char separator)
        {
            // Slashes are deliberately absent from this list so folder arguments may contain
            // subfolders.
            char[] invalidChars = new char[] { ':', '*', '?', '"', '<', '>', '|' };
            foreach (char c in invalidChars)
            {
                learningObjectID = learningObjectID.Replace(c, separator);
            }
            return learningObjectID;
        }
    }
}
