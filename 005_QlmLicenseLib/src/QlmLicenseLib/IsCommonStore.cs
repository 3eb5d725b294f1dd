/*
 * Keeps license data as text files in a per-application folder. ReadData, WriteData and ClearData
 * each find that folder through GetOrCreateUserAppFolder, then read, write or delete one file in
 * it. A folder name that is not a valid path is placed below CommonApplicationData, with
 * underscores turned into directory levels. When that folder is missing, a folder below
 * UserProfile or LocalApplicationData can be used instead. An elevated process gives the built-in
 * Users group an Allow rule on the folder and on written files. Failures are logged through
 * EventLogWriter and reported by return values or an accumulated error message rather than thrown.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;

using QlmApplicationLogging;
using QlmStringOps;
using QlmStringLib;
using QlmSystemLib;
using QlmDirFileExtensions;
using VelsaTo;

namespace QlmLicenseLib
{
    /// <summary>
    /// Common file store for license files.
    /// Files are kept in a folder below CommonApplicationData. If that folder cannot be used,
    /// the store falls back to the UserProfile or the LocalApplicationData folder.
    /// </summary>
    public class IsCommonStore
    {
        /// <summary>
        /// Prefix for the source name of every log entry, combined with nameof of the calling
        /// method.
        /// </summary>
        private const string ClassName = nameof(IsCommonStore);

        /// <summary>
        /// Read string 'data' from file 'filename' in the store folder.
        /// Returns string.Empty if the file does not exist or cannot be read.
        /// </summary>
        public static string ReadData(string folder, string filename)
        {
            string result = string.Empty;
            string returnMessage = string.Empty;

            // The folder is looked up with createIfMissing false, so a read never creates
            // directories. If neither the common folder nor a fallback exists, the path points
            // into a missing folder and the existence test below fails. This lookup runs before
            // the try, so only errors from the existence check and the read are caught here. The
            // messages it collects in returnMessage are not used.
            string fullPath = Path.Combine(GetOrCreateUserAppFolder(folder, false, ref returnMessage), filename);
            try
            {
                if (File.Exists(fullPath) == true)
                {
                    // Reads with the same FileEncoding that WriteData uses, so text written there
                    // reads back unchanged.
                    string xmlString = File.ReadAllText(fullPath, QlmLicenseLibStrings.FileEncoding);
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Information, 90,
                         $"{ClassName}.{nameof(ReadData)}", $"File Read OK {fullPath}");

                    result = xmlString;
                }
                else
                {
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Warning, 95,
                         $"{ClassName}.{nameof(ReadData)}", $"File not found: {fullPath}");
                }
            }
            catch (Exception e)
            {
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Error, 5,
                     $"{ClassName}.{nameof(ReadData)}", e.GenerateMessage());
                // Any read failure, such as denied access, gives the same empty string as a
                // missing file, so the return value alone cannot tell the two cases apart.
                result = string.Empty;
            }
            return result;
        }// End method ReadData.


        /// <summary>
        /// Save string data XML to file, filename, in the store folder.
        /// </summary>
        public static bool WriteData(string folder, string filename, string data, out string errorMessage)
        {
            string returnMessage = string.Empty;
            string fullPath = string.Empty;
            string xmlString = string.Empty;
            bool result = false;
            errorMessage = string.Empty;

            try
            {
                // errorMessage collects a running trace of the folder, the path and each step, not
                // only errors, so it is not empty even when the method returns true.
                errorMessage = string.Concat(errorMessage, $"WriteData folder: {folder} filename: {filename}");
                // With createIfMissing true the folder is created if needed. If creation fails,
                // the UserProfile or LocalApplicationData fallback is returned instead.
                string dirPath = GetOrCreateUserAppFolder(folder, true, ref returnMessage);
                errorMessage = string.Concat(errorMessage, returnMessage);

                fullPath = Path.Combine(dirPath, filename);
                // xmlString starts empty, so this gives the full path with a leading and a
                // trailing space; the variable serves as log text, not as XML.
                xmlString = $"{xmlString} {fullPath} ";
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Information, 85,
                     $"{ClassName}.{nameof(WriteData)}", xmlString);

                errorMessage = string.Concat(errorMessage, xmlString);
                // Write file as plain text encoded.
                try
                {
                    // Replaces any existing file with the whole of data.
                    File.WriteAllText(fullPath, data, QlmLicenseLibStrings.FileEncoding);
                    xmlString = $"File Saved OK {fullPath}";
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Information, 86,
                         $"{ClassName}.{nameof(WriteData)}", xmlString);
                    errorMessage = string.Concat(errorMessage, xmlString);
                    // Users might access files in a shared directory, so an elevated process grants them access.
                    if (ElevationCheck.IsAdministrator())
                        try { AddFileRights(fullPath, GetLocalIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions, AccessControlType.Allow, ref errorMessage); }
                        catch (Exception e)
                        {
                            // AddFileRights catches and logs its own failures, so this handler
                            // runs when something outside it throws, such as translating the Users
                            // group name in GetLocalIdentity. It then retries once with Modify
                            // instead of the explicit list of rights.
                            EventLogWriter.WriteEntry(VelsaTo.EventLogEntryType.Error, 11, $"{ClassName}.{nameof(WriteData)}", e.GenerateMessage());
                            errorMessage = string.Concat(errorMessage, e.GenerateMessage());
                            try { AddFileRights(fullPath, GetLocalIdentity(), FileSystemRights.Modify, AccessControlType.Allow, ref errorMessage); }
                            catch (Exception ex) { errorMessage = string.Concat(errorMessage, ex.GenerateMessage()); }
                        }
                    // Success means the file was written; a failed rights grant only adds text to
                    // errorMessage and does not change the result.
                    result = true;
                }
                catch (Exception e)
                {
                    // Write failures land here with the path already in errorMessage. Failures
                    // while finding the folder reach the outer handler, which records them without
                    // a log entry.
                    errorMessage = string.Concat(errorMessage, e.GenerateMessage());
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Error, 10,
                         $"{ClassName}.{nameof(WriteData)}", e.GenerateMessage());
                }
            }
            catch (Exception e) { errorMessage = string.Concat(errorMessage, e.GenerateMessage()); }

            return result;
        } // End method WriteData.


        /// <summary>
        /// Delete file, filename, in the store folder.
        /// </summary>
        public static bool ClearData(string folder, string filename, out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            // The folder is looked up with createIfMissing true, so clearing may create an empty
            // store folder. Messages from that lookup go into errorMessage, but an exception from
            // the delete replaces them instead of appending.
            string fullPath = Path.Combine(GetOrCreateUserAppFolder(folder, true, ref errorMessage), filename);
            try
            {
                // File.Delete does not throw when the file does not exist, so deleting an absent
                // file returns true.
                File.Delete(fullPath);
                result = true;
            }
            catch (Exception e)
            {
                errorMessage = e.GenerateMessage();
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Error, 25,
                     $"{ClassName}.{nameof(ClearData)}", e.GenerateMessage());
            }
            return result;
        }// End method ClearData.


        // -------------------------------------- Private methods --------------------------------------

        private static void AddDirectoryRights(DirectoryInfo dir, IdentityReference account, FileSystemRights rights,
                AccessControlType controlType, ref string errorMessage)
        {
            try
            {
                // Reads the current ACL, adds one rule and writes the whole ACL back, so existing
                // entries are kept. Any exception, such as lacking the right to change
                // permissions, is logged and appended to errorMessage instead of thrown.
                DirectorySecurity rSecurity = dir.GetAccessControl();
                rSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
                dir.SetAccessControl(rSecurity);
            }
            catch (Exception e)
            {
                errorMessage = string.Concat(errorMessage, e.GenerateMessage());
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Error, 15,
                     $"{ClassName}.{nameof(AddDirectoryRights)}", e.GenerateMessage());
            }
        } // End method AddDirectoryRights.

        private static void AddFileRights(string fileName, IdentityReference account, FileSystemRights rights,
                AccessControlType controlType, ref string errorMessage)
        {
            try
            {
                // Same read-modify-write of the ACL as AddDirectoryRights, applied to a single
                // file.
                FileInfo info = new FileInfo(fileName);
                FileSecurity fSecurity = info.GetAccessControl();
                fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
                info.SetAccessControl(fSecurity);
            }
            catch (Exception e)
            {
                errorMessage = string.Concat(errorMessage, e.GenerateMessage());
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Error, 20,
                     $"{ClassName}.{nameof(AddFileRights)}", e.GenerateMessage());
            }
        } // End method AddFileRights.


        private static IdentityReference GetLocalIdentity()
        {
            // The well-known SID of the built-in Users group needs no domain SID, hence null.
            // Translating it gives the account name as the system names it, for example
            // BUILTIN\Users on an English system.
            SecurityIdentifier sid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            return sid.Translate(typeof(NTAccount));
        } // End method GetLocalIdentity.

        /// <summary>
        /// Returns the store folder. A folder that is not a valid path is placed below CommonApplicationData.
        /// If the folder does not exist it is created when createIfMissing is set; otherwise, or when creation
        /// fails, the UserProfile / LocalApplicationData store is used instead.
        /// An elevated process grants local users access to the folder.
        /// </summary>
        private static string GetOrCreateUserAppFolder(string folder, bool createIfMissing, ref string errorMessage)
        {
            DirectoryInfo dirInfo = null;
            string resultName = string.Empty;

            // Is parameter folder valid anyway?
            if (FileDirPath.IsPathValid(folder) == false)
            {
                // The folder argument is not a usable path, so it is treated as a name below the
                // machine-wide data folder. The existence check only picks the log level; the path
                // is built either way.
                string commonDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                if (Directory.Exists(commonDir))
                {
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Information, 71,
                         $"{ClassName}.{nameof(GetOrCreateUserAppFolder)}", $"CommonApplicationData: {commonDir}");
                }
                else
                {
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Warning, 72,
                         $"{ClassName}.{nameof(GetOrCreateUserAppFolder)}", $"CommonApplicationData: {commonDir}");
                }
                // Underscores become directory levels: a folder of A_B turns into
                // CommonApplicationData/A/B, using the platform's separator.
                resultName = System.IO.Path.Combine(commonDir, folder.Replace('_', Path.DirectorySeparatorChar));
            }
            else
            {
                resultName = folder;
            }

            if (Directory.Exists(resultName) == false)
            {
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Warning, 75,
                     $"{ClassName}.{nameof(GetOrCreateUserAppFolder)}", $"IsoLicenseDir not found: {resultName}");

                dirInfo = null;
                if (createIfMissing)
                {
                    // If creation throws, the fallback folder becomes the result and dirInfo stays
                    // null, so the rights grant below is skipped for that folder.
                    try { dirInfo = Directory.CreateDirectory(resultName); } catch { resultName = GetOrCreateUserProfileFolder(folder, createIfMissing, ref errorMessage); }
                    if (ElevationCheck.IsAdministrator())
                    {
                        if (dirInfo != null)
                            AddDirectoryRights(dirInfo, GetLocalIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions, AccessControlType.Allow, ref errorMessage);
                    }
                }
                else
                {
                    // Without createIfMissing, the fallback is used only if it already exists.
                    // Otherwise the missing common path is returned, so a reader simply finds no
                    // file.
                    string fallbackName = GetOrCreateUserProfileFolder(folder, createIfMissing, ref errorMessage);
                    if (Directory.Exists(fallbackName))
                        resultName = fallbackName;
                }
            }
            else
            {
                // For an existing folder, an elevated process applies the Users rule again on
                // every lookup. A folder made by a non-elevated run therefore gets the rule the
                // next time an elevated process uses it.
                dirInfo = new DirectoryInfo(resultName);
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Information, 80,
                     $"{ClassName}.{nameof(GetOrCreateUserAppFolder)}", $"IsoLicenseDir found: {resultName}");

                if (ElevationCheck.IsAdministrator())
                {
                    if (dirInfo != null)
                    {
                        EventLogWriter.WriteEntry
                            (VelsaTo.EventLogEntryType.Information, 82,
                             $"{ClassName}.{nameof(GetOrCreateUserAppFolder)}", $"Setting access rights: {resultName}");
                        AddDirectoryRights(dirInfo, GetLocalIdentity(), FileSystemRights.ListDirectory | FileSystemRights.CreateFiles | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile | FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions, AccessControlType.Allow, ref errorMessage);
                    }
                }
            }

            return resultName;
        } // End method GetOrCreateUserAppFolder.

        /// <summary>
        /// Tests whether a file can be created in the directory.
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="throwIfFails"></param>
        /// <returns></returns>
        public bool IsDirectoryWritable(string dirPath, bool throwIfFails = false)
        {
            try
            {
                // Creates a file with a random name and a one-byte buffer. DeleteOnClose removes
                // it as soon as the using block disposes the stream, so a successful probe leaves
                // nothing behind.
                using (FileStream fs = File.Create(
                    Path.Combine(dirPath, Path.GetRandomFileName()),
                    1, FileOptions.DeleteOnClose)
                ) { }
                return true;
            }
            catch
            {
                // Any failure, for example a missing directory or denied access, returns false
                // unless throwIfFails asks for the original exception to be rethrown.
                if (throwIfFails)
                    throw;
                else
                    return false;
            }
        } // End method IsDirectoryWritable

        /// <summary>
        /// Fallback store below UserProfile. If that folder does not exist, LocalApplicationData is used.
        /// The folder is created when createIfMissing is set.
        /// </summary>
        private static string GetOrCreateUserProfileFolder(string folder, bool createIfMissing, ref string errorMessage)
        {
            // A null or empty folder leaves just the profile directory. Otherwise underscores
            // become directory levels, as in the common store.
            string resultName = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            if (string.IsNullOrEmpty(folder) == false)
                resultName = Path.Combine(resultName, folder.Replace('_', Path.DirectorySeparatorChar));

            if (Directory.Exists(resultName) == false)
            {
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Information, 40,
                     $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", $"Folder not found in UserProfile: {resultName}");

                // The UserProfile folder is only checked here, never created. If it is missing,
                // the search moves on to LocalApplicationData.
                resultName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(resultName))
                {
                    // Only on non-Windows systems is a second try made with DoNotVerify, which
                    // returns the path without checking that it exists. On Windows an empty result
                    // stays empty.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == false)
                    {
                        resultName = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
                        if (string.IsNullOrEmpty(resultName))
                        {
                            // Last resort is a folder next to the application.
                            // AppContext.BaseDirectory normally ends with a separator, so plain
                            // concatenation gives .../LocalApplicationData.
                            resultName = string.Concat(AppContext.BaseDirectory, "LocalApplicationData");
                            EventLogWriter.WriteEntry
                                (VelsaTo.EventLogEntryType.Information, 43,
                                 $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", $"User application folder: {resultName}");
                        }
                        else
                        {
                            EventLogWriter.WriteEntry
                                (VelsaTo.EventLogEntryType.Information, 44,
                                 $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", $"User application folder: {resultName}");
                        }
                    }
                }

                if (string.IsNullOrEmpty(resultName) == false)
                {
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Information, 41,
                         $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", $"User application folder: {resultName}");
                    // The chosen base gets the same underscore mapping of folder as the
                    // UserProfile path.
                    resultName = Path.Combine(resultName, folder.Replace('_', Path.DirectorySeparatorChar));
                }
                else
                {
                    // resultName stays empty here, so a CreateDirectory call below throws and is
                    // caught, and the caller receives an empty path.
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Information, 42,
                         $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", "LocalApplicationData not available.");
                }
            }
            else
            {
                EventLogWriter.WriteEntry
                    (VelsaTo.EventLogEntryType.Information, 35,
                     $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", $"User application folder: {resultName}");
            }

            if (createIfMissing)
            {
                try
                {
                    // CreateDirectory does nothing if the folder already exists, and it also
                    // creates any missing parent levels.
                    Directory.CreateDirectory(resultName);
                }
                catch (Exception e)
                {
                    EventLogWriter.WriteEntry
                        (VelsaTo.EventLogEntryType.Error, 65,
                         $"{ClassName}.{nameof(GetOrCreateUserProfileFolder)}", $"Cannot create folder {resultName}: {e.GenerateMessage()}");
                    // Creation failures are appended, not thrown. The path is returned even though
                    // the folder may not exist.
                    errorMessage = string.Concat(errorMessage, e.GenerateMessage());
                }
            }

            return resultName;
        }// End method GetOrCreateUserProfileFolder.


        private static string MakeStoreIdentifier(string directoryIdentifier, string folder)
        {
            // Same underscore-to-separator mapping as the store folders: a directoryIdentifier of
            // X and a folder of A_B give X/A/B.
            return Path.Combine(directoryIdentifier, folder.Replace('_', Path.DirectorySeparatorChar));
        }// End method MakeStoreIdentifier.
    }// End class IsCommonStore.
} // End namespace QlmLicenseLib.
