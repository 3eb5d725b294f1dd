/*
 * Stores and reads Unicode text files in a shared folder, which defaults to a subfolder of the
 * machine-wide common application data directory, and widens Windows file permissions so other
 * local users can reach them. Each public static operation first resolves the folder through
 * GetCommonStorePath and then joins a sanitized file name with CombinePathAndFile. Resolving a
 * folder that exists or is created grants the built-in Users group a fixed set of rights on it,
 * and WriteData grants the same rights on the file it writes. Most failures are caught, logged
 * through EventProcessing under this module's event id, and returned as an empty string, a false
 * result or error text rather than thrown. The class keeps no state; only IsDirectoryWritable
 * needs an instance.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Security;
using System.Text;
using System.Diagnostics;

namespace QlmLicenseLib
{
    //----------------------------------------------------------------
    public partial class IsCommonStore
    {
        /// <summary>
        /// Passed to EventProcessing.MyEventId in every event this class logs, so all its entries
        /// share one source id and differ only by the numeric code.
        /// </summary>
        private const string THIS_MODULE = "IsCommonStore";

        //----------------------------------------------------------------
        // Read data from file
        //-------------------------
        public static string ReadData(string folder, string filename)
        {
            string data = string.Empty;

            // get pathname (passing true creates the directory if it doesn't exist)
            string reason = string.Empty;
            // With false, a missing folder is not created, but an existing folder still gets the
            // rights grant each time data is read; the reason text is discarded here.
            string pathname = GetCommonStorePath(folder, false, ref reason);
            string fullName = CombinePathAndFile(pathname, filename);

            // make sure we have a file
            try
            {
                // A missing file is not an error: it logs a warning and the method returns an
                // empty string, just as it does after an exception, so callers cannot tell the two
                // cases apart.
                if (File.Exists(fullName))
                {
                    // read current file data
                    data = FileUtils.ReadFileContents(fullName, Encoding.Unicode);

                    // The logged message includes the full file contents as well as the path.
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Information, 90,
                    EventProcessing.MyEventId(THIS_MODULE),
                    Str.Fmt("Read data {1} from file: {0}", fullName, data));
                }
                else
                {
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Warning, 95,
                        EventProcessing.MyEventId(THIS_MODULE),
                        Str.Fmt("File is missing: {0}", fullName));
                }
            }
            catch (Exception ex)
            {
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Error, 5,
                    EventProcessing.MyEventId(THIS_MODULE),
                    ex.Message);
            }

            // The result is empty unless the file existed and was read without throwing.
            return data;
        }

        //----------------------------------------------------------------
        // Write data to file
        //-------------------------
        public static bool WriteData(string folder, string filename, string data, out string errorMessage)
        {
            // Becomes true once the file write succeeds, whether or not the permission change
            // afterwards works.
            bool updateStore = false;
            // errorMessage collects a running trail of progress messages as well as errors, so it
            // is normally non-empty even when the method returns true.
            errorMessage = string.Empty;

            try
            {
                // Str.Append builds the trail in step order, so a caller can see how far the write
                // got before a failure.
                errorMessage = Str.Append(errorMessage, Str.Fmt("Data store update: {0}, {1}", folder, filename));

                // get pathname
                string reason = string.Empty;
                // Passing true creates the folder if it is missing and grants it rights; any
                // problems from that step arrive in reason and are copied into the trail on the
                // next line.
                string pathname = GetCommonStorePath(folder, true, ref reason);
                errorMessage = Str.Append(errorMessage, reason);
                string fullName = CombinePathAndFile(pathname, filename);

                // Create/update file
                string msg = Str.Fmt("Create/update data file {0}", fullName);
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Information, 85,
                    EventProcessing.MyEventId(THIS_MODULE), msg);
                errorMessage = Str.Append(errorMessage, msg);

                // open for writing
                try
                {
                    // Any exception from the write skips the permission step and updateStore, and
                    // is handled by the inner catch, which logs event 10.
                    FileUtils.WriteFileContents(fullName, data, Encoding.Unicode);

                    msg = Str.Fmt("File {0} created/updated", fullName);
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Information, 86,
                       EventProcessing.MyEventId(THIS_MODULE), msg);
                    errorMessage = Str.Append(errorMessage, msg);

                    // modify permissions
                    try
                    {
                        // grant authenticated users read/write access
                        FileSystemRights newRights =
                            FileSystemRights.ReadData |
                            FileSystemRights.WriteData |
                            FileSystemRights.AppendData |
                            FileSystemRights.ReadExtendedAttributes |
                            FileSystemRights.WriteExtendedAttributes |
                            FileSystemRights.ExecuteFile |
                            FileSystemRights.ReadAttributes |
                            FileSystemRights.WriteAttributes |
                            FileSystemRights.Delete |
                            FileSystemRights.ReadPermissions |
                            FileSystemRights.ChangePermissions;

                        // GrantRightsToFile catches its own errors, so the catch below runs only
                        // when resolving the account name in GetLocalAuthenticatedUsersSid throws.
                        GrantRightsToFile(fullName, GetLocalAuthenticatedUsersSid(), newRights, AccessControlType.Allow, ref errorMessage);
                    }
                    catch (Exception ex)
                    {
                        // Fallback path: the built-in Users SID is used directly without
                        // translating it to an account name, and the broader Modify right is
                        // granted instead of the explicit list.
                        EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Error, 11,
                            EventProcessing.MyEventId(THIS_MODULE),
                            ex.Message);

                        errorMessage = Str.Append(errorMessage, ex.Message);

                        // grant authenticated users modify access
                        GrantRightsToFile(fullName, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage);
                    }

                    // The file is considered stored at this point even if both permission attempts
                    // failed; those failures appear only in errorMessage and the event log.
                    updateStore = true;
                }
                catch (Exception ex)
                {
                    errorMessage = Str.Append(errorMessage, ex.Message);
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Error, 10,
                        EventProcessing.MyEventId(THIS_MODULE),
                        ex.Message);
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the write itself, such as path resolution or file name
                // cleanup, and records them only in errorMessage without logging an event.
                errorMessage = Str.Append(errorMessage, ex.Message);
            }

            return updateStore;
        }

        //----------------------------------------------------------------
        // Clear data
        //-------------------------
        public static bool ClearData(string folder, string filename, out string errorMessage)
        {
            // Stays false only if File.Delete throws; a missing file inside an existing folder
            // does not make File.Delete throw, so that case reports success.
            bool success = false;
            errorMessage = string.Empty;

            // Passing true means clearing can create the store folder and grant it rights even
            // though nothing is written; messages from that step go into errorMessage.
            string pathname = GetCommonStorePath(folder, true, ref errorMessage);
            string fullName = CombinePathAndFile(pathname, filename);

            try
            {
                File.Delete(fullName);
                success = true;
            }
            catch (Exception ex)
            {
                // Replaces rather than appends, so any folder messages gathered above are lost
                // when the delete fails.
                errorMessage = ex.Message;
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Error, 25,
                   EventProcessing.MyEventId(THIS_MODULE),
                   ex.Message);
            }

            return success;
        }

        //--------------------------------------------------------------------------------------------------
        // Give folder rights to user
        //---------------------------
        private static void GrantRightsToFolder(
                DirectoryInfo dInfo, IdentityReference account,
                FileSystemRights fsRights, AccessControlType controlType, ref string errorMessage)
        {
            // Errors are appended to errorMessage and logged as event 15 but never rethrown, so
            // callers keep going after a failed grant.
            try
            {
                // get current rules
                DirectorySecurity currentAccessControl = dInfo.GetAccessControl();

                // Add the FileSystemAccessRule to the security settings. 
                currentAccessControl.AddAccessRule(CreateFileSystemAccessRule(account, fsRights, controlType));

                // Set the new access settings.
                dInfo.SetAccessControl(currentAccessControl);
            }
            catch (Exception ex)
            {
                // The caller's message trail is extended in place through the ref parameter.
                errorMessage = Str.Append(errorMessage, ex.Message);
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Error, 15,
                       EventProcessing.MyEventId(THIS_MODULE),
                       ex.Message);
            }
        }

        //--------------------------------------------------------------------------------------------------
        // Give file rights to user
        //---------------------------
        private static void GrantRightsToFile(
                string path, IdentityReference account,
                FileSystemRights fsRights, AccessControlType controlType, ref string errorMessage)
        {

            // Reads the file's current security descriptor, adds one rule and writes it back, so
            // existing rules are kept; failures are logged as event 20 and not rethrown.
            try
            {
                FileInfo fInfo = new FileInfo(path);
                FileSecurity fSecurity = fInfo.GetAccessControl();
                fSecurity.AddAccessRule(CreateFileSystemAccessRule(account, fsRights, controlType));
                fInfo.SetAccessControl(fSecurity);
            }
            catch (Exception ex)
            {
                errorMessage = Str.Append(errorMessage, ex.Message);
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Error, 20,
                       EventProcessing.MyEventId(THIS_MODULE),
                       ex.Message);
            }
        }

        //--------------------------------------------------------------------------------------------------
        // Get SID for authenticated users
        //--------------------------------
        private static IdentityReference GetLocalAuthenticatedUsersSid()
        {
            // Get SIdentifier for "BuiltInUserSid"
            SecurityIdentifier builtInUserSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

            // Resolve built-in users sid
            IdentityReference account = builtInUserSid.Translate(typeof(NTAccount));

            // Returns the built-in Users group as an NTAccount name; Translate throws if the SID
            // cannot be mapped, and the callers in this class do not catch that.
            return account;
        }   

        //--------------------------------------------------------------------------------------------------
        // Get folder path and create if necessary
        //----------------------------------------
        private static string GetCommonStorePath(string pathname, bool createIfMissing, ref string errorMessage)
        {
            // Stays null when the folder is missing and either creation is not requested or
            // CreateDirectory fails, which skips the rights grant.
            System.IO.DirectoryInfo dirInfo = null;

            // The returned path is never null but may name a folder that does not exist when
            // createIfMissing is false or creation failed.
            string path = string.Empty;

            // use the pathname passed in if we can
            if (Str.IsPopulated(pathname))
            {
                // A populated argument is used exactly as given, with no cleanup and no
                // common-data prefix.
                path = pathname;
            }
            else
            {
                // get the "ProgramData" folder
                // Win XP:       C:\Documents and Settings\All Users\                                            REG_EXPAND_SZ   %ALLUSERSPROFILE%
                // Win 7/Vista:  C:\ProgramData\	                                                                REG_SZ          %ProgramData%
                //               C:\ProgramData\Microsoft\Windows\Start Menu\Programs\                                            %SYSTEMDRIVE%%ProgramData%\Microsoft\Windows\Start Menu\Programs
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                // Existence of the common data folder is only logged here; the method goes on
                // whether or not it exists.
                if (System.IO.Directory.Exists(folder))
                {
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Information, 71,
                        EventProcessing.MyEventId(THIS_MODULE),
                        Str.Fmt("Common application directory exists: {0}", folder));
                }
                else
                {
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Warning, 72,
                        EventProcessing.MyEventId(THIS_MODULE),
                        Str.Fmt("Common application directory doesn't exist: {0}", folder));
                }

                // get the shared sub-directory that stores notify file
                string subfolder = IsUtils.Ansi.CleanupAnsiPath(pathname, '_');
                // In this branch the argument is not populated, and the subfolder name is built
                // from that same argument by the ANSI path cleanup, with '_' as the replacement
                // character.
                path = System.IO.Path.Combine(folder, subfolder);
            }

            // Both branches below try to grant the same rights list; they differ only in whether
            // the folder has to be created first.
            if (!System.IO.Directory.Exists(path))
            {
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Warning, 75,
                    EventProcessing.MyEventId(THIS_MODULE),
                    Str.Fmt("Directory doesn't exist: {0}", path));

                // Creation errors are swallowed silently by the empty catch below; the only sign
                // of failure is that dirInfo stays null and no grant is made.
                dirInfo = null;

                // With false the missing folder is left alone, and the caller gets a path whose
                // later file reads or writes will hit the missing folder.
                if (createIfMissing)
                {
                    try
                    {
                        dirInfo = System.IO.Directory.CreateDirectory(path);
                    }
                    catch
                    {
                    }
                    if (dirInfo != null)
                    {
                        // grant authenticated users read/write access
                        GrantRightsToFolder(dirInfo,
                            GetLocalAuthenticatedUsersSid(),
                            FileSystemRights.ReadData |
                            FileSystemRights.WriteData |
                            FileSystemRights.AppendData |
                            FileSystemRights.ReadExtendedAttributes |
                            FileSystemRights.WriteExtendedAttributes |
                            FileSystemRights.ExecuteFile |
                            FileSystemRights.ReadAttributes |
                            FileSystemRights.WriteAttributes |
                            FileSystemRights.Delete |
                            FileSystemRights.ReadPermissions |
                            FileSystemRights.ChangePermissions,
                            AccessControlType.Allow,
                            ref errorMessage);
                    }
                }
            }
            else
            {
                // An existing folder gets the rights grant again on every call, so repeated reads,
                // writes and clears each rewrite its access control.
                dirInfo = new DirectoryInfo(path);
                EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Information, 80,
                    EventProcessing.MyEventId(THIS_MODULE),
                    Str.Fmt("Directory exists: {0}", path));

                if (dirInfo != null)
                {
                    EventProcessing.AddEvent(VelsaTo.EventLogEntryType.Information, 82,
                    EventProcessing.MyEventId(THIS_MODULE),
                    Str.Fmt("Set rights at startup: {0}", path));

                    GrantRightsToFolder(dirInfo, GetLocalAuthenticatedUsersSid(),
                        FileSystemRights.ReadData |
                        FileSystemRights.WriteData |
                        FileSystemRights.AppendData |
                        FileSystemRights.ReadExtendedAttributes |
                        FileSystemRights.WriteExtendedAttributes |
                        FileSystemRights.ExecuteFile |
                        FileSystemRights.ReadAttributes |
                        FileSystemRights.WriteAttributes |
                        FileSystemRights.Delete |
                        FileSystemRights.ReadPermissions |
                        FileSystemRights.ChangePermissions,
                        AccessControlType.Allow,
                        ref errorMessage);
                }
            }

            // The path is returned whatever happened above; folder problems are reported only
            // through errorMessage and the event log.
            return path;
        }

        /// <summary>
        /// Tests write access by creating a file with a random name and disposing it at once;
        /// DeleteOnClose removes it, so a successful check leaves nothing behind.
        /// </summary>
        public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                // A buffer size of 1 keeps the probe minimal, and the empty using block closes the
                // stream right after creation.
                using (FileStream fs = File.Create(Path.Combine(dirPath, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
                return true;
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace; otherwise any
                // failure, including a missing folder, is reported as false.
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        }

        //--------------------------------------------------------------------------------------------------
        // Combine folder path and cleaned-up file name
        //---------------------------------------------
        private static string CombinePathAndFile(string pathname, string filename)
        {
            // Only the file name is cleaned, with '_' as the replacement character; the folder
            // part is combined as given.
            return System.IO.Path.Combine(pathname, IsUtils.Ansi.CleanupAnsiFileName(filename, '_'));
        }
    }
}
