/*
 * Keeps a text file in a data directory and reads, writes or deletes it. A rooted folder is used
 * as given. A relative folder goes under the machine-wide common application data folder after
 * passing through lks. GetDataFolder resolves the directory and may create it. When that fails, it
 * switches to a folder under the user profile or local application data. When
 * Holder168.IsWindowsAuthentication() is true, the built-in Users group gets allow rules on the
 * directory and on each written file. Most failures are logged and appended to an errorMessage
 * string, not thrown.
 */
namespace QlmLicenseLib
{
    using System;
    using System.IO;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Text;
    using VelsaTo;

    public partial class IsCommonStore
    {
        private const string SourceName = "IsCommonStore";

        /// <summary>
        /// Returns the file's UTF-8 text, or an empty string when the file is missing or reading
        /// throws. The lookup runs with create set to false, so no directory is made, and its error
        /// text is thrown away.
        /// </summary>
        public static string ReadData(string folder, string filename)
        {
            string content;
            string result = string.Empty;
            string errorMessage = string.Empty;

            // This call sits outside the try, so an exception from GetDataFolder or GetFilePath
            // reaches the caller instead of becoming an empty result.
            string normalizedFolder = GetDataFolder(folder, false, ref errorMessage);
            string path = GetFilePath(normalizedFolder, filename);

            try
            {
                if (File.Exists(path))
                {
                    string text = File.ReadAllText(path, Encoding.UTF8);
                    // The file's full content is written into the log together with its path.
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 90, StringTable.GetResourceString(110536), StringFormatter.FormatTemplate(StringTable.GetResourceString(121776), path, text));
                    content = text;
                    return content;
                }
                else
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Warning, 95, StringTable.GetResourceString(110536), MessageFormatter.FormatSingle(StringTable.GetResourceString(117094), path));
                }
            }
            catch (Exception ex)
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 5, StringTable.GetResourceString(110536), ExceptionFormatter.GetExceptionText(ex));
            }
            return result;
        }

        /// <summary>
        /// Returns true once the file has been written, even if granting access afterwards fails.
        /// errorMessage holds a running trace, not just errors: the target, directory messages and
        /// the progress messages logged below are all appended on success too.
        /// </summary>
        public static bool WriteData(string folder, string filename, string data, out string errorMessage)
        {
            bool ok = false;
            errorMessage = string.Empty;

            try
            {
                errorMessage = string.Concat(errorMessage, StringFormatter.FormatTemplate(StringTable.GetResourceString(117235), folder, filename));

                string getWritableDirectoryErrorMessage = string.Empty;
                // create is true here, so a missing directory is created or replaced by the
                // alternate folder before the path is built.
                string normalizedFolder = GetDataFolder(folder, true, ref getWritableDirectoryErrorMessage);
                errorMessage = string.Concat(errorMessage, getWritableDirectoryErrorMessage);

                string filePath = GetFilePath(normalizedFolder, filename);

                string message = MessageFormatter.FormatSingle(StringTable.GetResourceString(117186), filePath);

                QlmLogEvent.LogEvent(EventLogEntryType.Information, 85, StringTable.GetResourceString(127788), message);

                errorMessage = string.Concat(errorMessage, message);

                try
                {
                    File.WriteAllText(filePath, data, Encoding.UTF8);
                    message = MessageFormatter.FormatSingle(StringTable.GetResourceString(127750), filePath);
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 86, StringTable.GetResourceString(127788), message);
                    errorMessage = string.Concat(errorMessage, message);

                    if (Holder168.IsWindowsAuthentication())
                    {
                        try
                        {
                            // SetFileAccess catches its own exceptions and only appends to
                            // errorMessage. So a longer string after the call is the only sign
                            // that the first, itemised set of rights could not be applied.
                            int errorLengthBeforeAccess = errorMessage.Length;
                            SetFileAccess(filePath,
                                GetUsersIdentity(),
                                FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions,
                                AccessControlType.Allow,
                                ref errorMessage);

                            if (errorMessage.Length > errorLengthBeforeAccess)
                            {
                                // Fallback after a failed first attempt: the same group is granted
                                // the broader Modify right in one rule.
                                SetFileAccess(filePath,
                                    GetUsersIdentity(),
                                    FileSystemRights.Modify,
                                    AccessControlType.Allow,
                                    ref errorMessage);
                            }
                        }
                        catch (Exception exc)
                        {
                            QlmLogEvent.LogEvent(EventLogEntryType.Error, 11, StringTable.GetResourceString(127788), ExceptionFormatter.GetExceptionText(exc));

                            errorMessage = string.Concat(errorMessage, ExceptionFormatter.GetExceptionText(exc));

                            SetFileAccess(filePath,
                                new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                FileSystemRights.Modify,
                                AccessControlType.Allow,
                                ref errorMessage);
                        }
                    }

                    // Reached once WriteAllText succeeds, whatever happened to the access rules.
                    ok = true;
                }
                catch (Exception ex)
                {
                    // A write failure leaves ok false. The exception text is both appended and
                    // logged.
                    errorMessage = string.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
                    QlmLogEvent.LogEvent(EventLogEntryType.Error, 10, StringTable.GetResourceString(127788), ExceptionFormatter.GetExceptionText(ex));
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
            }

            return ok;
        }

        /// <summary>
        /// Deletes the stored file and returns true if File.Delete does not throw; an already
        /// missing file counts as success. The directory lookup runs with create set to true, so
        /// clearing may create the data directory. It runs outside the try, so its exceptions reach
        /// the caller.
        /// </summary>
        public static bool ClearData(string folder, string filename, out string errorMessage)
        {
            bool ok = false;
            errorMessage = string.Empty;

            string normalizedFolder = GetDataFolder(folder, true, ref errorMessage);
            string filePath = GetFilePath(normalizedFolder, filename);

            try
            {
                File.Delete(filePath);
                ok = true;
            }
            catch (Exception ex)
            {
                // Replaces rather than appends, so any directory messages collected above are lost
                // when the delete fails.
                errorMessage = ExceptionFormatter.GetExceptionText(ex);
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 25, StringTable.GetResourceString(127901), ExceptionFormatter.GetExceptionText(ex));
            }

            return ok;
        }

        /// <summary>
        /// Adds one allow or deny rule to the directory's existing access list and writes the list
        /// back. Existing rules are kept. Failures are appended to errorMessage and logged, never
        /// thrown.
        /// </summary>
        private static void SetDirectoryAccess(
            DirectoryInfo dInfo,
            IdentityReference identity,
            FileSystemRights Rights,
            AccessControlType ControlType,
            ref string errorMessage)
        {
            try
            {
                // Get a DirectorySecurity object that represents the current
                // security settings.

                DirectorySecurity dSecurity = dInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.

                dSecurity.AddAccessRule(
                    new FileSystemAccessRule(identity,
                                        Rights,
                                        ControlType));

                // Set the new access settings.

                dInfo.SetAccessControl(dSecurity);
            }
            catch (Exception ex)
            {
                // Callers rely on this only ever appending. WriteData compares string lengths to
                // detect a failure.
                errorMessage = string.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 15, StringTable.GetResourceString(127880), ExceptionFormatter.GetExceptionText(ex));
            }
        }

        /// <summary>
        /// Same as SetDirectoryAccess but for a single file. Any exception, including a missing
        /// file, is appended to errorMessage and logged instead of thrown.
        /// </summary>
        private static void SetFileAccess(
            string FileName,
            IdentityReference identity,
            FileSystemRights Rights,
            AccessControlType ControlType,
            ref string errorMessage)
        {
            try
            {
                FileInfo fInfo = new FileInfo(FileName);

                // Get a FileSecurity object that represents the current
                // security settings.

                FileSecurity fSecurity = fInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings.

                fSecurity.AddAccessRule(
                    new FileSystemAccessRule(identity,
                                        Rights,
                                        ControlType));

                // Set the new access settings.

                fInfo.SetAccessControl(fSecurity);
            }
            catch (Exception ex)
            {
                errorMessage = string.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
                QlmLogEvent.LogEvent(EventLogEntryType.Error, 20, StringTable.GetResourceString(127647), ExceptionFormatter.GetExceptionText(ex));
            }
        }

        /// <summary>
        /// Builds the built-in Users group SID and translates it to its account name. Translate
        /// throws if the SID cannot be mapped, and WriteData catches that to retry with the raw
        /// SID.
        /// </summary>
        private static IdentityReference GetUsersIdentity()
        {
            return new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount));
        }

        /// <summary>
        /// Returns the directory to use for a folder name. For example, a rooted "C:\Data" is kept
        /// as is, while a relative name becomes CommonApplicationData joined with lks(folder, '_').
        /// When the directory exists, access is granted again on every call. When it is missing and
        /// create is true, it is created, or the alternate folder is used if creation throws. When
        /// create is false, the alternate folder is used only if it already exists. Otherwise the
        /// missing path is returned unchanged.
        /// </summary>
        private static string GetDataFolder(string folder, bool create, ref string errorMessage)
        {
            DirectoryInfo di = null;
            string keyName = string.Empty;

            if (Path.IsPathRooted(folder))
            {
                keyName = folder;
            }
            else
            {
                string appPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                if (Directory.Exists(appPath))
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 71, StringTable.GetResourceString(128827), MessageFormatter.FormatSingle(StringTable.GetResourceString(129010), appPath));
                }
                else
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Warning, 72, StringTable.GetResourceString(128827), MessageFormatter.FormatSingle(StringTable.GetResourceString(129706), appPath));
                }

                // The existence checks above only affect logging. The path is built from appPath
                // either way.
                keyName = Path.Combine(appPath, lks(folder, '_'));
            }

            if (!Directory.Exists(keyName))
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Warning, 75, StringTable.GetResourceString(128827), MessageFormatter.FormatSingle(StringTable.GetResourceString(129370), keyName));

                if (create)
                {
                    try
                    {
                        di = Directory.CreateDirectory(keyName);
                    }
                    catch
                    {
                        // di stays null on this branch, so the check below skips the access rule
                        // and the alternate folder gets no Users grant here.
                        keyName = GetAlternateFolder(folder, create, ref errorMessage);
                    }

                    if (Holder168.IsWindowsAuthentication())
                    {
                        if (di != null)
                        {
                            SetDirectoryAccess(di, GetUsersIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                        }
                    }
                }
                else
                {
                    // create is false, so GetAlternateFolder only computes a path and does not
                    // make the directory.
                    string altFolder = GetAlternateFolder(folder, create, ref errorMessage);

                    if (Directory.Exists(altFolder))
                    {
                        keyName = altFolder;
                    }
                }
            }
            else
            {
                DirectoryInfo dInfo = new DirectoryInfo(keyName);
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 80, StringTable.GetResourceString(128827), MessageFormatter.FormatSingle(StringTable.GetResourceString(129331), keyName));
                if (Holder168.IsWindowsAuthentication())
                {
                    // dInfo was just constructed and cannot be null here, so the rule is applied
                    // whenever Windows authentication is on.
                    if (dInfo != null)
                    {
                        QlmLogEvent.LogEvent(EventLogEntryType.Information, 82, StringTable.GetResourceString(128827), MessageFormatter.FormatSingle(StringTable.GetResourceString(129298), keyName));
                        SetDirectoryAccess(dInfo, GetUsersIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                    }
                }
            }

            return keyName;
        }

        /// <summary>
        /// Probes write access by creating a randomly named file in dirPath. DeleteOnClose removes
        /// the file when the using block disposes the stream. With throwIfFails, the original
        /// exception is rethrown instead of returning false.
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
                if (throwIfFails)
                {
                    throw;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Chooses the fallback directory. The first choice is UserProfile joined with lks(folder,
        /// '_') when folder is non-empty. If that directory does not exist, LocalApplicationData is
        /// tried. If LocalApplicationData is empty and Holder146.vkk(Holder145.vki()) returns
        /// false, the same folder is retried with DoNotVerify, and then QlmPath.GetHome() plus a
        /// resource suffix. The folder name is appended only on a non-empty result. The path is
        /// returned whether or not creation succeeds.
        /// </summary>
        private static string GetAlternateFolder(string folder, bool create, ref string errorMessage)
        {
            string appPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);

            if (!StringChecks.IsNullOrEmpty(folder))
            {
                appPath = Path.Combine(appPath, lks(folder, '_'));
            }

            // Only the profile-based path's existence is checked. An existing profile subfolder is
            // returned without consulting local application data.
            if (!Directory.Exists(appPath))
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 40, StringTable.GetResourceString(123458), MessageFormatter.FormatSingle(StringTable.GetResourceString(123609), appPath));

                appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                if (StringChecks.IsNullOrEmpty(appPath))
                {
                    if (!Holder146.vkk(Holder145.vki()))
                    {
                        // DoNotVerify returns the path even when the folder does not exist yet,
                        // which the plain call reports as empty.
                        appPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);

                        if (StringChecks.IsNullOrEmpty(appPath))
                        {
                            appPath = string.Concat(VelroLio.QlmPath.GetHome(), StringTable.GetResourceString(123977));

                            QlmLogEvent.LogEvent(EventLogEntryType.Information, 43, StringTable.GetResourceString(123458), MessageFormatter.FormatSingle(StringTable.GetResourceString(123925), appPath));
                        }
                        else
                        {
                            QlmLogEvent.LogEvent(EventLogEntryType.Information, 44, StringTable.GetResourceString(123458), MessageFormatter.FormatSingle(StringTable.GetResourceString(123925), appPath));
                        }
                    }
                }

                if (!StringChecks.IsNullOrEmpty(appPath))
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 41, StringTable.GetResourceString(123458), MessageFormatter.FormatSingle(StringTable.GetResourceString(123925), appPath));
                    appPath = Path.Combine(appPath, lks(folder, '_'));
                }
                else
                {
                    // Reached when every source gave an empty path, so an empty string is
                    // returned.
                    QlmLogEvent.LogEvent(EventLogEntryType.Information, 42, StringTable.GetResourceString(123458), string.Format(StringTable.GetResourceString(124158), new object[] { }));
                }
            }
            else
            {
                QlmLogEvent.LogEvent(EventLogEntryType.Information, 35, StringTable.GetResourceString(123458), MessageFormatter.FormatSingle(StringTable.GetResourceString(123925), appPath));
            }

            if (create)
            {
                try
                {
                    // An empty appPath makes CreateDirectory throw. The exception is logged and
                    // appended here, and the empty path is still returned.
                    Directory.CreateDirectory(appPath);
                }
                catch (Exception ex)
                {
                    QlmLogEvent.LogEvent(EventLogEntryType.Error, 65, StringTable.GetResourceString(123458), StringFormatter.FormatTemplate(StringTable.GetResourceString(124063), appPath, ExceptionFormatter.GetExceptionText(ex)));
                    errorMessage = string.Concat(errorMessage, ExceptionFormatter.GetExceptionText(ex));
                }
            }

            return appPath;
        }

        /// <summary>
        /// The file name goes through lkr with '_' before being joined to the folder, so the stored
        /// name may differ from the name passed in.
        /// </summary>
        private static string GetFilePath(string folder, string filename)
        {
            return Path.Combine(folder, lkr(filename, '_'));
        }
    }
}
