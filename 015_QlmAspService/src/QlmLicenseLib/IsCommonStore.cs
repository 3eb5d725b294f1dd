/*
 * Reads, writes and deletes UTF-16 text files in a shared folder derived from a folder argument,
 * logging each step and gathering messages in a string instead of throwing. Rooted paths are used
 * as given; other values have underscores turned into path separators under the machine-wide
 * application data folder. When that folder is missing or cannot be created, a path under the user
 * profile or local application data is used instead. ReadData, WriteData and ClearData each
 * resolve the folder through GetCommonStoreFolderPath before touching the file. When running with
 * administrator privileges, the folder and any written file get an allow rule for the built-in
 * Users group.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

using static QlmLicenseLib.QlmDirectories;

namespace QlmLicenseLib
{
    public class IsCommonStore
    {
        const string _szProcedureName = "IsCommonStore";

        /// <summary>
        /// Resolves the folder without creating it, then returns the whole file text, or an empty
        /// string when the file is absent or reading throws. Messages from folder resolution go
        /// into a local that is then dropped, and resolution runs outside the try, so anything it
        /// throws reaches the caller.
        /// </summary>
        public static string ReadData(string folder, string filename)
        {
            string result = string.Empty, error = string.Empty;

            // With createfolder false, the result is the fallback path only if that fallback
            // already exists; otherwise it is the primary path, which may not exist, and
            // File.Exists below then simply logs a warning.
            string folderpath = GetCommonStoreFolderPath(folder, false, ref error);
            string path = Path.Combine(folderpath, filename);
            try
            {
                if (File.Exists(path))
                {
                    // The encoding must match the Encoding.Unicode used by WriteData, or the text
                    // read back will be garbled.
                    string text = File.ReadAllText(path, Encoding.Unicode);
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 90, QlmMessages._60500, string.Format(QlmMessages._60504, path, text));
                    result = text;
                }
                else
                {
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Warning, 95, QlmMessages._60500, string.Format(QlmMessages._60558, path));
                }
            }
            catch (Exception ex)
            {
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 5, QlmMessages._60500, QlmExceptions.Message(ex));
            }

            return result;
        }

        /// <summary>
        /// Returns true once the file is written, even if granting permissions afterwards fails.
        /// errorMessage is a running trace: progress messages are appended through Auxi.Combine
        /// alongside errors, so it is usually non-empty even on success.
        /// </summary>
        public static bool WriteData(string folder, string filename, string data, out string errorMessage)
        {
            bool bSucceeded = false;

            errorMessage = string.Empty;

            try
            {
                errorMessage = Auxi.Combine(errorMessage, string.Format(QlmMessages._60569, folder, filename));

                string error = "";
                // Passing true creates the folder when it is missing and, if elevated, grants
                // Users rights on it; failures are appended to error rather than thrown.
                string folderpath = GetCommonStoreFolderPath(folder, true, ref error);
                errorMessage = Auxi.Combine(errorMessage, error);
                string path = Path.Combine(folderpath, filename);

                error = string.Format(QlmMessages._60536, path);
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 85, QlmMessages._60499, error);

                errorMessage = Auxi.Combine(errorMessage, error);
                try
                {
                    // Replaces any existing file at the path.
                    File.WriteAllText(path, data, Encoding.Unicode);

                    error = string.Format(QlmMessages._60533, path);
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 86, QlmMessages._60499, error);
                    errorMessage = Auxi.Combine(errorMessage, error);

                    // Permissions are changed only when elevated; otherwise the file keeps
                    // whatever rights it inherits from the folder.
                    if (IsRunningWithAdministratorPrivileges())
                    {
                        try
                        {
                            // The account is the built-in Users SID translated to its NT account
                            // name. The rights list covers much of what Modify grants, but it
                            // omits data-read and write-data flags, so ReadData, ListDirectory and
                            // CreateFiles share bits with file rights.
                            SetAccessControl(path, GetUsersNTAccount(),
                                    FileSystemRights.ListDirectory |
                                    FileSystemRights.CreateFiles |
                                    FileSystemRights.AppendData |
                                    FileSystemRights.ReadExtendedAttributes |
                                    FileSystemRights.WriteExtendedAttributes |
                                    FileSystemRights.ExecuteFile |
                                    FileSystemRights.ReadAttributes |
                                    FileSystemRights.WriteAttributes |
                                    FileSystemRights.Delete |
                                    FileSystemRights.ReadPermissions |
                                    FileSystemRights.ChangePermissions,
                                    AccessControlType.Allow, ref errorMessage);

                        }
                        catch (Exception ex)
                        {
                            // SetAccessControl catches its own exceptions, so an exception here
                            // comes from evaluating the arguments, chiefly the SID-to-name
                            // translation in GetUsersNTAccount. The retry passes the untranslated
                            // SID and plain Modify rights.
                            QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 11, QlmMessages._60499, QlmExceptions.Message(ex));
                            errorMessage = Auxi.Combine(errorMessage, QlmExceptions.Message(ex));
                            SetAccessControl(path,
                                new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
                                FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage);
                        }
                    }

                    // Reached after a successful write regardless of the permission outcome.
                    bSucceeded = true;
                }
                catch (Exception ex)
                {
                    errorMessage = Auxi.Combine(errorMessage, QlmExceptions.Message(ex));
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 10, QlmMessages._60499, QlmExceptions.Message(ex));
                }
            }
            catch (Exception ex)
            {
                errorMessage = Auxi.Combine(errorMessage, QlmExceptions.Message(ex));
            }

            return bSucceeded;
        }

        /// <summary>
        /// Deletes the file and returns true when the call does not throw. File.Delete does not
        /// throw for a file that is already gone, so a missing file also yields true. Because
        /// createfolder is true, resolving the path may create the folder even though only a delete
        /// follows.
        /// </summary>
        public static bool ClearData(string folder, string filename, out string errorMessage)
        {
            bool bSucceeded = false;

            errorMessage = string.Empty;

            string folderpath = GetCommonStoreFolderPath(folder, true, ref errorMessage);
            string path = Path.Combine(folderpath, filename);
            try
            {
                File.Delete(path);
                bSucceeded = true;
            }
            catch (Exception ex)
            {
                // Replaces, rather than appends to, any message left by folder resolution.
                errorMessage = QlmExceptions.Message(ex);
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 25, QlmMessages._60502, QlmExceptions.Message(ex));
            }

            return bSucceeded;
        }



        /// <summary>
        /// Applies one rule to a directory. SetAccessRule drops the existing entries for the same
        /// account and allow/deny type before adding this one, so repeated calls replace rather
        /// than stack rules. Failures are logged and appended to errorMessage, never rethrown.
        /// </summary>
        static void SetAccessControl(DirectoryInfo folder, IdentityReference account, FileSystemRights rights, AccessControlType controlType, ref string errorMessage)
        {
            try
            {
                DirectorySecurity aclDirectory = folder.GetAccessControl();

                aclDirectory.SetAccessRule(new FileSystemAccessRule(account, rights, controlType));
                folder.SetAccessControl(aclDirectory);
            }
            catch (Exception ex)
            {
                errorMessage = Auxi.Combine(errorMessage, QlmExceptions.Message(ex));
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 15, QlmMessages._60499, QlmExceptions.Message(ex));
            }
        }

        /// <summary>
        /// Same as the directory overload but for a single file path, logged under a different
        /// event id.
        /// </summary>
        static void SetAccessControl(string filename, IdentityReference account, FileSystemRights rights, AccessControlType controlType, ref string errorMessage)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                FileSecurity fileSecurity = fileInfo.GetAccessControl();
                fileSecurity.SetAccessRule(new FileSystemAccessRule(account, rights, controlType));
                fileInfo.SetAccessControl(fileSecurity);
            }
            catch (Exception ex)
            {
                errorMessage = Auxi.Combine(errorMessage, QlmExceptions.Message(ex));
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 20, QlmMessages._60500, QlmExceptions.Message(ex));
            }
        }

        /// <summary>
        /// Translate throws when the SID cannot be mapped to an account name, which is what lets
        /// WriteData fall back to the raw SID.
        /// </summary>
        static IdentityReference GetUsersNTAccount()
        {
            return new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount));
        }

        /// <summary>
        /// Maps a folder argument to a directory path and, depending on createfolder, creates it
        /// and grants Users rights. For example, "A_B" becomes "&lt;CommonApplicationData&gt;\A\B",
        /// while "C:\X" is kept unchanged. Problems are appended to errorMessage; the method itself
        /// returns a path in every branch, though it may point to a folder that does not exist.
        /// </summary>
        static string GetCommonStoreFolderPath(string data, bool createfolder, ref string errorMessage)
        {
            DirectoryInfo info = null;
            string folderpath = string.Empty;

            if (Path.IsPathRooted(data))
            {
                folderpath = data;
            }
            else
            {
                string root = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                if (Directory.Exists(root))
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 71, QlmMessages._60560, string.Format(QlmMessages._60541, root));
                else
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Warning, 72, QlmMessages._60560, string.Format(QlmMessages._60562, root));

                // Underscores become nested folders, so "A_B_C" maps to three levels under the
                // common root.
                folderpath = Path.Combine(root, data.Replace('_', '\\'));
            }

            // Three outcomes follow: create it (createfolder true), look for an existing fallback
            // (false), or use it as is and refresh permissions when it already exists.
            if (!Directory.Exists(folderpath))
            {
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Warning, 75, QlmMessages._60560, string.Format(QlmMessages._60562, folderpath));

                if (createfolder)
                {
                    try
                    {
                        info = Directory.CreateDirectory(folderpath);
                    }
                    catch
                    {
                        // On failure info stays null, so the permission step below is skipped for
                        // the fallback folder.
                        folderpath = GetCommonAppFolderFallback(data, createfolder, ref errorMessage);
                    }

                    // Rights are granted only when elevated and only on a folder this call itself
                    // created.
                    if (!IsRunningWithAdministratorPrivileges())
                    { }
                    else
                    {
                        if (info != null)
                        {
                            SetAccessControl(info,
                                GetUsersNTAccount(),
                                FileSystemRights.ListDirectory |
                                FileSystemRights.CreateFiles |
                                FileSystemRights.AppendData |
                                FileSystemRights.ReadExtendedAttributes |
                                FileSystemRights.WriteExtendedAttributes |
                                FileSystemRights.ExecuteFile |
                                FileSystemRights.ReadAttributes |
                                FileSystemRights.WriteAttributes |
                                FileSystemRights.Delete |
                                FileSystemRights.ReadPermissions |
                                FileSystemRights.ChangePermissions,
                                AccessControlType.Allow, ref errorMessage);
                        }
                    }
                }
                else
                {
                    // The fallback replaces the primary path only if it already exists; nothing is
                    // created in this branch.
                    string input = GetCommonAppFolderFallback(data, createfolder, ref errorMessage);
                    if (Directory.Exists(input))
                    {
                        folderpath = input;
                    }
                }
            }
            else
            {
                // For an existing folder the Users rule is reapplied on every elevated call, which
                // keeps rights in place even if they were changed outside this code.
                DirectoryInfo directoryInfo = new DirectoryInfo(folderpath);
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 80, QlmMessages._60560, string.Format(QlmMessages._60568, folderpath));
                if (IsRunningWithAdministratorPrivileges())
                {
                    if (directoryInfo != null)
                    {
                        QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 82, QlmMessages._60560, string.Format(QlmMessages._60569, folderpath));
                        SetAccessControl(directoryInfo,
                            GetUsersNTAccount(),
                            FileSystemRights.ListDirectory |
                            FileSystemRights.CreateFiles |
                            FileSystemRights.AppendData |
                            FileSystemRights.ReadExtendedAttributes |
                            FileSystemRights.WriteExtendedAttributes |
                            FileSystemRights.ExecuteFile |
                            FileSystemRights.ReadAttributes |
                            FileSystemRights.WriteAttributes |
                            FileSystemRights.Delete |
                            FileSystemRights.ReadPermissions |
                            FileSystemRights.ChangePermissions,
                            AccessControlType.Allow, ref errorMessage);
                    }
                }
            }

            return folderpath;
        }

        /// <summary>
        /// Determines whether a directory can be written to by the current user.
        /// </summary>
        /// <param name="dirPath">The path to the directory to check.</param>
        /// <param name="throwIfFails">Determines whether the method should throw an exception if it fails.</param>
        /// <returns>
        ///   <c>true</c> if the specified directory can be written to; otherwise, <c>false</c>.
        /// </returns>
        public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            // Tests writability by creating an empty file with a random name; DeleteOnClose
            // removes it as soon as the stream is disposed. Any failure, including a missing
            // directory, counts as not writable unless throwIfFails rethrows it.
            try
            {
                string filePath = Path.Combine(dirPath, Path.GetRandomFileName());
                using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read, 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch
            {
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }

        /// <summary>
        /// Tries, in order: the user profile plus the mapped subpath, used only if it already
        /// exists. Otherwise local application data plus the subpath. On non-Windows systems where
        /// that folder is empty, it retries without verification and finally falls back to the temp
        /// path joined with a message constant. When createfolder is true the result is created,
        /// and errors are appended to errorMessage.
        /// </summary>
        static string GetCommonAppFolderFallback(string data, bool createfolder, ref string errorMessage)
        {
            string folderpath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (!string.IsNullOrWhiteSpace(data))
                folderpath = Path.Combine(folderpath, data.Replace('_', '\\'));

            if (!Directory.Exists(folderpath))
            {
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 40, QlmMessages._60538, string.Format(QlmMessages._60576, folderpath));
                // With the default option GetFolderPath returns an empty string when the folder
                // does not exist, which is what the checks below test for.
                folderpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

                if (string.IsNullOrWhiteSpace(folderpath))
                {
                    if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        folderpath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                        if (string.IsNullOrWhiteSpace(folderpath))
                        {
                            folderpath = Auxi.Combine(Path.GetTempPath(), QlmMessages._60577);
                            QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 43, QlmMessages._60538, string.Format(QlmMessages._60761, folderpath));
                        }
                        else
                        {
                            QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 44, QlmMessages._60538, string.Format(QlmMessages._60761, folderpath));
                        }
                    }
                }

                // Appends the mapped subpath only when some base folder was found; otherwise the
                // empty path is logged and returned.
                if (!string.IsNullOrWhiteSpace(folderpath))
                {
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 41, QlmMessages._60538, string.Format(QlmMessages._60761, folderpath));
                    folderpath = Path.Combine(folderpath, data.Replace('_', '\\'));
                }
                else
                {
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 42, QlmMessages._60538, string.Format(QlmMessages._60761, folderpath));
                }
            }
            else
            {
                QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Information, 35, QlmMessages._60538, string.Format(QlmMessages._60761, folderpath));
            }

            // A failed creation is logged and recorded, but the path is still returned for the
            // caller to use.
            if (createfolder)
            {
                try
                {
                    Directory.CreateDirectory(folderpath);
                }
                catch (Exception ex)
                {
                    QlmLogFile.Instance.ReportMessage(VelsaTo.EventLogEntryType.Error, 65, QlmMessages._60538, string.Format(QlmMessages._60575, folderpath, QlmExceptions.Message(ex)));
                    errorMessage = Auxi.Combine(errorMessage, QlmExceptions.Message(ex));
                }
            }

            return folderpath;
        }

        /// <summary>
        /// Builds the same underscore-to-separator path as the non-rooted branch of
        /// GetCommonStoreFolderPath, with no logging, existence checks or creation.
        /// </summary>
        static string GetCommonAppFolderPath(string root, string folder)
        {
            return Path.Combine(root, folder.Replace('_', '\\'));
        }

    }
}
