/*
 * Keeps small UTF-8 text files in a data folder shared by all users of the machine, and falls back
 * to a per-user location when that folder is missing and can't be made. ReadData, WriteData and
 * ClearData each resolve the folder through GetCommonApplicationDataPath and then build the file
 * path with CombinePath. When QlmBase.AllowChangesNotInSafeMode returns true, the folder and
 * written files get an Allow rule for the built-in Users group. Most failures are caught, logged
 * through EventLogWriter and added to an errorMessage string instead of being thrown, so callers
 * check a bool or an empty result.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;

namespace QlmLicenseLib;

public partial class IsCommonStore
{
    /// <summary>
    /// Prefix for the source text of every event log entry written here.
    /// </summary>
    const string ClassName = "IsCommonStore";

    // returns a file content in a common store
    static public string ReadData(string folder, string filename)
    {
        // Stays empty when the file is missing, when reading fails, or when the file itself is
        // empty, so callers can't tell these cases apart from the result.
        string response = string.Empty;
        // avoid creating the common app data folder in case it doesn't exist -> GetCommonApplicationDataPath -> write
        string errorMessage = string.Empty;
        // Passing false means a missing folder is not created and no rule is set on it. This call
        // sits outside the try, so an exception from path resolution reaches the caller. The
        // errorMessage filled here is local and is not returned.
        string dataFilename = CombinePath(GetCommonApplicationDataPath(folder, false, ref errorMessage), filename);
        try
        {
            if (File.Exists(dataFilename))
            {
                string data = File.ReadAllText(dataFilename, new UTF8Encoding(true));
                response = data;
                // The full file content is written to the event log.
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 90, $"{ClassName} - ReadData", $"readFile:\r\n{dataFilename}\r\ncontent:\r\n{data}");
            }
            else
            {
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Warning, 95, $"{ClassName} - ReadData", $"readFile:\r\n{dataFilename}\r\n** file is missing **");
            }
        }
        catch (Exception ex)
        {
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 5, $"{ClassName} - ReadData", $"{ex.ToLogString()}");
        }
        return response;
    }

    // writes the content of a file in a common store, update all users
    static public bool WriteData(string folder, string filename, string data, out string errorMessage)
    {
        // The result becomes true as soon as the file is written, even if the permission step
        // after it fails. errorMessage collects a trace on success too, so a non-empty message
        // does not mean failure.
        bool response = false;
        errorMessage = string.Empty;
        try
        {
            errorMessage += $"\r\n(folder: {folder} / file: {filename})";
            string dataFilename = string.Empty;
            string folderMessage = string.Empty;
            // Passing true creates a missing folder. If that fails, the path switches to the
            // user-profile fallback.
            string commonFolder = GetCommonApplicationDataPath(folder, true, ref folderMessage);
            errorMessage += folderMessage;
            dataFilename = CombinePath(commonFolder, filename);
            string message = $"writeFile:\r\n{dataFilename}";
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 85, $"{ClassName} - WriteData", message);
            errorMessage += message;
            try
            {
                // Overwrites any existing file. UTF8Encoding(true) writes a byte order mark at the
                // start.
                File.WriteAllText(dataFilename, data, new UTF8Encoding(true));
                message = $"allow full control - {dataFilename}";
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 86, $"{ClassName} - WriteData", message);
                errorMessage += message;
                if (QlmBase.AllowChangesNotInSafeMode() == true)
                {
                    //add read write control
                    try
                    {
                        // On a file, ListDirectory and CreateFiles carry the same bits as ReadData
                        // and WriteData. The rule therefore grants read, write, append, delete and
                        // ChangePermissions, but not TakeOwnership or Synchronize.
                        SetFileRights(dataFilename, GetIdentityBuiltinUsers(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                    }
                    catch (Exception ex)
                    {
                        // Only exceptions thrown before SetFileRights runs reach this catch,
                        // because SetFileRights handles its own errors. In practice that means the
                        // SID-to-NTAccount Translate in GetIdentityBuiltinUsers.
                        EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 11, $"{ClassName} - WriteData", $"{ex.ToLogString()}");
                        errorMessage += ex.ToLogString();
                        // This retry sits outside any handler of its own here. It takes the Users SID
                        // untranslated, and SetFileRights catches its own errors, so WriteData
                        // still returns true.
                        SetFileRights(dataFilename, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage);
                    }
                }
                //response
                response = true;
            }
            catch (Exception ex)
            {
                // A failed write leaves response false. No rights are set on the file.
                errorMessage += ex.ToLogString();
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 10, $"{ClassName} - WriteData", $"{ex.ToLogString()}");

            }
        }
        catch (Exception ex)
        {
            // Exceptions caught here are not logged; they only go into errorMessage.
            errorMessage += ex.ToLogString();
        }
        return response;
    }

    // deletes a file in a common store, update all users
    static public bool ClearData(string folder, string filename, out string errorMessage)
    {
        bool response = false;
        errorMessage = string.Empty;
        // Resolves with forceToCreate true, so clearing can create the folder and set its rights.
        // This runs outside the try.
        string dataFilename = CombinePath(GetCommonApplicationDataPath(folder, true, ref errorMessage), filename);
        try
        {
            // File.Delete does not throw for a missing file, so a missing file still returns true.
            // A missing directory does throw.
            File.Delete(dataFilename);
            response = true;

        }
        catch (Exception ex)
        {
            // Replaces rather than appends, so any folder messages gathered at path resolution are
            // lost on this path.
            errorMessage = ex.ToLogString();
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 25, $"{ClassName} - ClearData", $"{ex.ToLogString()}");
        }
        return response;
    }

    /// <summary>
    /// Adds an Allow or Deny rule, taken from the last parameter, to the folder's existing ACL
    /// rather than replacing it. The three-argument rule has no inheritance flags, so files inside
    /// get no entry from it; WriteData sets each file's own rule. Errors are logged and appended,
    /// never thrown.
    /// </summary>
    static void SetDirectoryRights(DirectoryInfo folder, IdentityReference identity, FileSystemRights rights, AccessControlType resight, ref string errorMessage)
    {
        try
        {
            DirectorySecurity accessControl = folder.GetAccessControl();
            accessControl.AddAccessRule(new FileSystemAccessRule(identity, rights, resight));
            folder.SetAccessControl(accessControl);
        }
        catch (Exception ex)
        {
            errorMessage += ex.ToLogString();
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 15, $"{ClassName} - IsCommonStore.SetDirectoryRights", $"{ex.ToLogString()}");
        }
    }

    /// <summary>
    /// Same as SetDirectoryRights but for a single file. A missing file ends up in the catch.
    /// </summary>
    static void SetFileRights(string fullpath, IdentityReference identity, FileSystemRights rights, AccessControlType resight, ref string errorMessage)
    {
        try
        {
            FileInfo fi = new(fullpath);
            FileSecurity accessControl = fi.GetAccessControl();
            accessControl.AddAccessRule(new FileSystemAccessRule(identity, rights, resight));
            fi.SetAccessControl(accessControl);
        }
        catch (Exception ex)
        {
            errorMessage += ex.ToLogString();
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 20, $"{ClassName} - IsCommonStore.SetFileRights", $"{ex.ToLogString()}");
        }
    }

    /// <summary>
    /// Translate throws if the Users SID can't be mapped to an account name. This method does not
    /// catch that.
    /// </summary>
    static IdentityReference GetIdentityBuiltinUsers() => new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null).Translate(typeof(NTAccount));

    /// <summary>
    /// A rooted absolute folder is used as given, for example "D:\Data". Any other folder becomes
    /// CommonApplicationData plus ToFolderName(folder, '_'). If that folder is missing,
    /// forceToCreate decides between creating it (falling back to the user profile on failure) and
    /// just looking for an existing user-profile folder.
    /// </summary>
    static string GetCommonApplicationDataPath(string folder, bool forceToCreate, ref string errorMessage)
    {
        DirectoryInfo? info = null;
        string response = string.Empty;
        if (folder.IsRootedAndAbsolutePath()) response = folder;
        else
        {
            //From MSDN: Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData); usually returns "c:\ProgramData\"
            string commonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Existence of the base folder is only logged. The path is combined either way.
            if (Directory.Exists(commonPath))
            {
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 71, $"{ClassName} - IsCommonStore.GetCommonApplicationDataPath", $"absolute CommonApplicationData => `{commonPath}`");
            }
            else
            {
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Warning, 72, $"{ClassName} - IsCommonStore.GetCommonApplicationDataPath", $"absolute CommonApplicationData missing => `{commonPath}`");
            }
            response = Path.Combine(commonPath, ToFolderName(folder, '_'));
        }
        if (Directory.Exists(response) == false)
        {
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Warning, 75, $"{ClassName} - IsCommonStore.GetCommonApplicationDataPath", $"folder missing => `{response}`");
            if (forceToCreate == true)
            {
                try
                {
                    // If creation throws, info stays null, so the fallback folder from
                    // GetUserProfilePath gets no Users rule.
                    info = Directory.CreateDirectory(response);
                }
                catch
                {
                    response = GetUserProfilePath(folder, forceToCreate, ref errorMessage);
                }
                if (QlmBase.AllowChangesNotInSafeMode() == true)
                {
                    if (info != null)
                    {
                        SetDirectoryRights(info, GetIdentityBuiltinUsers(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                    }
                }
            }
            else
            {
                // Without forceToCreate, the profile path is used only if it already exists.
                // Otherwise the missing common path is returned, and ReadData then finds no file
                // there.
                string userProfilePath = GetUserProfilePath(folder, forceToCreate, ref errorMessage);
                if (Directory.Exists(userProfilePath))
                {
                    response = userProfilePath;
                }
            }
        }
        else
        {
            // For a folder that already exists, the Users rule is applied again on every call that
            // reaches here when changes are allowed.
            DirectoryInfo dinfo = new(response);
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 80, $"{ClassName} - IsCommonStore.GetCommonApplicationDataPath", $"request empty path from `{response}`");
            if (QlmBase.AllowChangesNotInSafeMode() == true)
            {
                if (dinfo != null)
                {
                    EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 82, $"{ClassName} - IsCommonStore.GetCommonApplicationDataPath", $"ALLOW full control on {response}");
                    SetDirectoryRights(dinfo, GetIdentityBuiltinUsers(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.ChangePermissions, AccessControlType.Allow, ref errorMessage);
                }
            }
        }
        return response;
    }

    /// <summary>
    /// Creates a randomly named file with a one-byte buffer and DeleteOnClose. The empty using
    /// block closes it at once, so nothing remains. Any exception gives false, unless throwIfFails
    /// rethrows it with its original stack.
    /// </summary>
    public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
    {
        try
        {
            using (FileStream fs = File.Create(
                Path.Combine(
                    dirPath,
                    Path.GetRandomFileName()
                ),
                1,
                FileOptions.DeleteOnClose)
            ) { }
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
    /// Tries UserProfile plus the folder name first. If that subfolder does not exist, it switches
    /// to LocalApplicationData plus the folder name. For folder "X", a missing UserProfile\X yields
    /// LocalApplicationData\ToFolderName("X"). With forceToCreate, that is the directory that gets
    /// created.
    /// </summary>
    static string GetUserProfilePath(string folder, bool forceToCreate, ref string errorMessage)
    {
        string response = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        if (string.IsNullOrEmpty(folder) == false)
        {
            response = Path.Combine(response, ToFolderName(folder, '_'));
        }
        if (Directory.Exists(response) == false)
        {
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 40, $"{ClassName} - IsCommonStore.GetUserProfilePath", $"UserProfile missing => `{response}`");
            response = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // GetFolderPath without an option returns an empty string when the folder does not
            // physically exist.
            if (string.IsNullOrEmpty(response) == true)
            {
                if (RegistryKeyChecker2.IsValid(CertificateLoader.AppTestStoreCommonData()) == false)
                {
                    // DoNotVerify returns the path even when the folder does not exist yet.
                    response = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                    if (string.IsNullOrEmpty(response) == true)
                    {
                        // GetTempPath ends with a separator, so this gives a
                        // "LocalApplicationData" folder directly inside the temp directory.
                        response = Path.GetTempPath() + "LocalApplicationData";
                        EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 43, $"{ClassName} - IsCommonStore.GetUserProfilePath", $"absolute UserProfile => `{response}`");
                    }
                    else
                    {
                        EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 44, $"{ClassName} - IsCommonStore.GetUserProfilePath", $"absolute UserProfile => `{response}`");
                    }
                }
            }
            if (string.IsNullOrEmpty(response) == false)
            {
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 41, $"{ClassName} - IsCommonStore.GetUserProfilePath", $"absolute UserProfile => `{response}`");
                response = Path.Combine(response, ToFolderName(folder, '_'));
            }
            else
            {
                // An empty path here makes the CreateDirectory below throw when forceToCreate is
                // set. That error is then logged and appended.
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 42, $"{ClassName} - IsCommonStore.GetUserProfilePath", "request empty path");
            }
        }
        else
        {
            EventLogWriter.Log(VelsaTo.EventLogEntryType.Information, 35, $"{ClassName} - IsCommonStore.GetUserProfilePath", $"absolute UserProfile => `{response}`");
        }
        if (forceToCreate == true)
        {
            try
            {
                // CreateDirectory does nothing for an existing folder. It is called whenever
                // forceToCreate is set.
                Directory.CreateDirectory(response);
            }
            catch (Exception ex)
            {
                EventLogWriter.Log(VelsaTo.EventLogEntryType.Error, 65, $"{ClassName} - IsCommonStore.GetUserProfilePath", $"path => `{response}` -> {ex.ToLogString()}");
                errorMessage += ex.ToLogString();
            }
        }
        return response;
    }

    /// <summary>
    /// Read, write and clear all build the path here, so they see the same name, produced by
    /// ToFileName with '_'.
    /// </summary>
    static string CombinePath(string folder, string filename) => Path.Combine(folder, ToFileName(filename, '_'));
}
