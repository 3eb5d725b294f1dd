/*
 * Keeps licensing data as named text files in .NET isolated storage and reports Windows Terminal
 * Services session and process details. IsStore writes a value to a per-user roaming store, a
 * per-machine store, or both, as flags select. It reads a value back by trying the favored scope,
 * then the other scope, then stores made by other versions of this library, then a file-system
 * scan of the IsolatedStorage folders, and it clears the value from all of these places. Most
 * IsStore methods log each failure through QlmLicense.LogEvent with its own numeric id and return
 * an empty or boolean result instead of throwing. IsTerminalServer wraps wtsapi32 and advapi32
 * calls and caches the last process enumeration in static fields that the RetrieveProcessInfo
 * overloads read, building one read-only ProcessInfo per process.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Collections;
using System.Runtime.InteropServices;
using System.Xml;


namespace QlmLicenseLib
{
    /// <summary>
    /// Manage isolated storage containers for QLicense
    /// The license timestamps are stored using IsolatedStorage
    /// Isolated storage keeps data that is impossible or hard to move. On Windows it mapped to %userprofile%\Local Settings\Application Data\IsolatedStorage.
    /// when you want to store settings that an application can only write to (i.e., settings that the user cannot change and tamper);
    /// when you need to create application settings that you may need to retrieve when your application is fully trusted or partially trusted;
    /// when you need to create user-specific settings and you do not want to sort files by the user name of the owner;
    /// when your setting is intended for storage of data and control information of a private, proprietary nature and is to be isolated from other applications and components;
    /// when you are interested in the convenience of letting the system impose a given level of file quota restriction.
    /// </summary>
    public class IsStore
    {
        private const string SourceName = "IsStore";

        /// <summary>
        /// Tries each scope selected in storeKeyOption on its own, so a failure in the user store
        /// does not stop the machine write. Each out flag starts true and turns false only when its
        /// scope was tried and threw. The return is true when at least one flag is true, so an
        /// option with neither bit set returns true without writing anything. errorMessage collects
        /// the text of both failures in order.
        /// </summary>
        public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = string.Empty;

            IsolatedStorageFile isoStore = null;

            // Bit test rather than equality, so an option that combines both flags writes to both
            // stores.
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // GetIsolatedStorage returns null instead of throwing; WriteDataToStore then
                    // throws on null, which lands in this catch and marks the user level as
                    // failed.
                    isoStore = GetIsolatedStorage();
                    WriteDataToStore(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    // Appended, not assigned, so a later machine-level failure adds its text after
                    // this one.
                    errorMessage += string.Format("Error storing data per user. Exception: {0}", ex.Message);
                    userLevelResult = false;
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 5, "IsStore", errorMessage);
                }
            }

            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    isoStore = GetMachineIsolatedStorage();
                    WriteDataToStore(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    errorMessage += string.Format("Error storing data per machine. Exception: {0}", ex.Message);
                    machineLevelResult = false;
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 10, "IsStore", errorMessage);
                }
            }

            // Example: the user write throws and the machine write succeeds, giving
            // userLevelResult false and machineLevelResult true, so the call still returns true.
            bool result = userLevelResult || machineLevelResult;
            return result;
        }

        /// <summary>
        /// Replaces the file called name in the given store with data. Unlike the read helpers it
        /// rethrows its failures, so every caller has to catch.
        /// </summary>
        static void WriteDataToStore(string name, string data, IsolatedStorageFile isoStore)
        {
            string NewError;

            // A null store is turned into an exception here so that WriteData's catch records that
            // scope as failed.
            if (isoStore == null)
            {
                NewError = string.Format("WriteData ({0}, ...) - isoStore is null.", name);
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 95, "IsStore", NewError);
                throw new Exception(NewError);
            }
            else
            {
                NewError = string.Format("WriteData ({0}, ...) - isoStore is valid, scope: {1}.", name, isoStore.Scope.ToString());
                QlmLicense.LogEvent((int)EEventStatus.EDbgInfo, 100, "IsStore", NewError);
            }

            // Delete existing store
            string[] storeFiles = isoStore.GetFileNames(name);
            // GetFileNames treats name as a search pattern, so the case-insensitive compare limits
            // deletion to the exact file. The delete is needed because the stream below opens with
            // FileMode.CreateNew, which throws when the file still exists. A failed delete is only
            // logged here and then surfaces as that CreateNew exception.
            foreach (string fileName in storeFiles)
            {
                try
                {
                    if (string.Compare(fileName, name, true) == 0)  // Perform a case-insensitive comparison of name
                    {
                        isoStore.DeleteFile(name);
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Error deleting file {0}. Exception: {1}", fileName, ex.Message);
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 15, "IsStore", message);
                }
            }

            try
            {
                // The delete above plus CreateNew gives replace semantics; disposing the writer
                // flushes data and closes the isolated storage stream under it.
                using (var isoFile = new StreamWriter(new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore)))
                {
                    isoFile.Write(data);
                    var msg = string.Format("WriteData ({0}, ...) - successfully written, scope: {1}.", name, isoStore.Scope.ToString());
                    QlmLicense.LogEvent((int)EEventStatus.EDbgInfo, 105, "IsStore", msg);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown unchanged, so the caller's catch decides which scope failed.
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 20, "IsStore", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Default read: user level first, then machine level, then the search of other-version
        /// stores and the IsolatedStorage folders.
        /// </summary>
        public static string ReadData(string name)
        {
            return ReadData(name, false, true);
        }

        /// <summary>
        /// Returns the stored text or an empty string and never throws, because the outer catch
        /// logs every failure. The favored scope is read first, and the other scope only when that
        /// gives nothing. When both are empty and readPreviousVersionKeys is true, the method scans
        /// machine-scope stores from other versions of this library and then the IsolatedStorage
        /// folders on disk. Example: with favorMachineLevelLicenseKey false and the key only in the
        /// machine store, the user store yields empty and the machine store supplies the value.
        /// </summary>
        public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
        {
            string data = string.Empty;

            try
            {
                // A null or empty name is rejected before any store is opened.
                if (string.IsNullOrEmpty(name))
                {
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 75, "IsStore", "ReadData: name is empty");
                    return string.Empty;
                }

                IsolatedStorageFile isoStore = null;

                if (favorMachineLevelLicenseKey)
                {
                    isoStore = GetMachineIsolatedStorage();
                }
                else
                {
                    isoStore = GetIsolatedStorage();  // by default we favor user level license keys
                }

                data = ReadDataFromStore(isoStore, name);

                // Runs only when the favored scope gave nothing; a failure here is logged and
                // leaves data empty, so the fallback search below can still run.
                if (string.IsNullOrEmpty(data))  // key could not be retrieved, maybe it's somewhere else?
                {
                    try
                    {
                        if (favorMachineLevelLicenseKey)
                        {
                            isoStore = GetIsolatedStorage();
                        }
                        else
                        {
                            isoStore = GetMachineIsolatedStorage();
                        }
                        data = ReadDataFromStore(isoStore, name);
                    }
                    catch (Exception ex)
                    {
                        QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 25, "IsStore", ex.Message);
                    }
                }

                // The single & evaluates both operands, but both are plain bools, so the outcome
                // is the same as with &&.
                if (string.IsNullOrEmpty(data) & readPreviousVersionKeys)  // archeology - are there files written with previous versions of the assembly?
                {
                    // Enumerates every machine-scope isolated store on the computer; IsQlmStore
                    // narrows it to stores made by a different version of this library, and the
                    // loop stops at the first one that holds the name.
                    IEnumerator enmrror = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                    while (enmrror.MoveNext() == true)
                    {
                        isoStore = IsQlmStore((IsolatedStorageFile)enmrror.Current);
                        if (isoStore != null)
                        {
                            data = ReadDataFromStore(isoStore, name);
                            if (!string.IsNullOrEmpty(data))
                            {
                                break;
                            }
                        }
                    }

                    // _SearchForFile returns the text of the matching file, not its path, or an
                    // empty string when nothing matches.
                    data = _SearchForFile(name);
                    if (!string.IsNullOrEmpty(data))
                    {
                        WriteDataToStore(name, data, isoStore);
                    }
                }
            }

            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 30, "IsStore", ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Looks in the roaming, local and ProgramData IsolatedStorage roots, in that order, and
        /// returns the content found in the first root that yields non-empty text. Environment
        /// variables are expanded at call time. A root that does not exist gives an empty result
        /// from the inner search, and the next root is then tried.
        /// </summary>
        static string _SearchForFile(string fileName)
        {
            string path;
            string filePathName = string.Empty;

            try
            {
                path = Environment.ExpandEnvironmentVariables("%appdata%\\IsolatedStorage");
                filePathName = _SearchForFilePath(fileName, path);

                if (!string.IsNullOrEmpty(filePathName))
                {
                    return filePathName;
                }

                path = Environment.ExpandEnvironmentVariables("%localappdata%\\IsolatedStorage");
                filePathName = _SearchForFilePath(fileName, path);
                if (!string.IsNullOrEmpty(filePathName))
                {
                    return filePathName;
                }

                path = Environment.ExpandEnvironmentVariables("%ProgramData%\\IsolatedStorage");
                filePathName = _SearchForFilePath(fileName, path);
                if (!string.IsNullOrEmpty(filePathName))
                {
                    return filePathName;
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 135, "IsStore", ex.Message);
            }
            // Empty when no root held a matching file with content.
            return filePathName;  // empty
        }

        /// <summary>
        /// Removes the file named fileName from the three IsolatedStorage roots directly on disk,
        /// reaching files that IsolatedStorageFile would only expose store by store. Each root is
        /// handled separately and delete failures are ignored, so one locked file does not stop the
        /// other roots.
        /// </summary>
        static void _DeleteFileFromIsolatedStorage(string fileName)
        {
            string path;
            string filePathName = string.Empty;

            try
            {
                path = Environment.ExpandEnvironmentVariables("%appdata%\\IsolatedStorage");
                // This two-argument overload returns only the last match in the tree, so at most
                // one file per root is deleted on each call.
                filePathName = _SearchForFile(path, fileName);
                if (!string.IsNullOrEmpty(filePathName))
                {
                    try
                    {
                        System.IO.File.Delete(filePathName);
                    }
                    catch
                    { }
                }


                path = Environment.ExpandEnvironmentVariables("%localappdata%\\IsolatedStorage");
                filePathName = _SearchForFile(path, fileName);
                if (!string.IsNullOrEmpty(filePathName))
                {
                    try
                    {
                        System.IO.File.Delete(filePathName);
                    }
                    catch
                    { }
                }


                path = Environment.ExpandEnvironmentVariables("%ProgramData%\\IsolatedStorage");
                filePathName = _SearchForFile(path, fileName);
                if (!string.IsNullOrEmpty(filePathName))
                {
                    try
                    {
                        System.IO.File.Delete(filePathName);
                    }
                    catch
                    { }
                }

            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 145, "IsStore", ex.Message);
            }
        }

        /// <summary>
        /// Returns the text of the file found under path, read whole with File.ReadAllText. The
        /// result is an empty string when nothing matches or the read throws.
        /// </summary>
        static string _SearchForFilePath(string fileName, string path)
        {
            string filePath = string.Empty;
            try
            {
                string filePathName = _SearchForFile(path, fileName);
                if (!string.IsNullOrEmpty(filePathName))
                {
                    filePath = System.IO.File.ReadAllText(filePathName);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 140, "IsStore", ex.Message);
            }
            return filePath;
        }

        /// <summary>
        /// Lists every file under path recursively and compares only the file-name part, ignoring
        /// case. The loop does not break, so when several stores hold a copy the last one in
        /// Directory.GetFiles order is returned. A missing root or a denied subfolder makes
        /// GetFiles throw; that is logged as a warning and the whole root yields an empty string.
        /// </summary>
        static string _SearchForFile(string path, string fileName)
        {
            string fileFound = string.Empty;
            try
            {
                string[] filePaths = Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories);
                if (filePaths != null && filePaths.GetLength(0) > 0)
                {
                    foreach (string fileItem in filePaths)
                    {
                        if (string.Compare(Path.GetFileName(fileItem), fileName, true) == 0)
                        {
                            fileFound = fileItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgWarning, 155, "IsStore", ex.Message);
            }
            return fileFound;
        }

        /// <summary>
        /// Reads the whole file called name from isoStore, opened read-only. A null store, no
        /// matching file or any read error all give an empty string, so callers treat empty as not
        /// found.
        /// </summary>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            string data = string.Empty;
            try
            {
                if (isoStore != null)
                {
                    // GetFileNames takes name as a pattern and any match counts as present; the
                    // open below then uses name exactly.
                    string[] files = isoStore.GetFileNames(name);
                    if (files != null && files.GetLength(0) > 0)
                    {
                        using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore)))
                        {
                            data = reader.ReadToEnd();
                            QlmLicense.LogEvent((int)EEventStatus.EDbgInfo, 130, "IsStore", string.Format("ReadDataFromStore {0}. Scope: {1}", name, isoStore.Scope.ToString()));
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent((int)EEventStatus.EDbgInfo, 85, "IsStore", string.Format("ReadDataFromStore: No files found in isoStore {0}, Scope: {1}.", name, isoStore.Scope.ToString()));
                    }
                }
                else
                {
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 80, "IsStore", "ReadDataFromStore: isoStore is null.");
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 35, "IsStore", ex.Message);
            }
            return data;
        }

        /// <summary>
        /// Older read path: the user store, then the machine store when the user store has no
        /// match, with no search of other-version stores or the file system. Returns an empty
        /// string when neither store has the file or anything throws; a null user store throws on
        /// first use and ends in the outer catch.
        /// </summary>
        public static string ReadDataV3(string name)
        {
            string data = string.Empty;
            try
            {
                IsolatedStorageFile isoStore = GetIsolatedStorage();
                isoStore.GetDirectoryNames("*");
                string[] files = isoStore.GetFileNames(name);
                // Example: the user store lists zero files for name and the machine store lists
                // one, so isoStore now points at the machine store and the read below uses it. If
                // the machine store can't be opened, files keeps the empty user result and the
                // method returns an empty string.
                if (files.GetLength(0) == 0)
                {
                    // Get the machine level isoStore \Documents and Settings\All Users\Local Settings\Application Data
                    try
                    {
                        isoStore = GetMachineIsolatedStorage();

                        if (isoStore != null)
                        {
                            files = isoStore.GetFileNames(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 40, "IsStore", ex.Message);
                    }
                }

                if (files.GetLength(0) == 0)
                {
                    return string.Empty;
                }

                using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore)))
                {
                    data = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 45, "IsStore", ex.Message);
            }

            return data;
        }

        /// <summary>
        /// Deletes name from the selected scopes, then from every machine-scope store written by
        /// another version of this library, then straight from the IsolatedStorage folders on disk.
        /// result is ANDed with each store delete, so it stays true only if every attempted delete
        /// succeeded. errorMessage is reassigned by each DeleteFileFromStore call, so it ends up
        /// with the message of the last store tried.
        /// </summary>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;
            IsolatedStorageFile isoStore = null;

            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                isoStore = GetIsolatedStorage();
                if (isoStore == null)
                {
                    // When the per-user store can't be opened, the method returns true at this
                    // point, skipping the machine store and the later sweeps.
                    return result;
                }
                result &= DeleteFileFromStore(isoStore, name, out errorMessage);
            }

            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                isoStore = GetMachineIsolatedStorage();
                if (isoStore != null)
                {
                    result &= DeleteFileFromStore(isoStore, name, out errorMessage);
                }
            }

            try
            {
                // Uses the same version filter as ReadData: only stores whose identity names this
                // library at a different version are touched.
                IEnumerator enumerator = IsolatedStorageFile.GetEnumerator(System.IO.IsolatedStorage.IsolatedStorageScope.Machine);
                while (enumerator.MoveNext() == true)
                {
                    // The catch for each store keeps one unreadable store from stopping the rest
                    // of the sweep.
                    try
                    {
                        isoStore = IsQlmStore((IsolatedStorageFile)enumerator.Current);
                        if (isoStore != null)
                        {
                            result &= DeleteFileFromStore(isoStore, name, out errorMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 50, "IsStore", ex.Message);
                    }
                }

                // make sure the file is not in any isoStorage
                _DeleteFileFromIsolatedStorage(name);

            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 55, "IsStore", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Deletes the exact file name from isoStore, matching case-insensitively among the pattern
        /// results. On failure it returns false and appends the exception text to errorMessage. A
        /// DirectoryNotFoundException is logged but reported as success.
        /// </summary>
        static bool DeleteFileFromStore(IsolatedStorageFile isoStore, string name, out string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            try
            {

                string[] storeFiles = isoStore.GetFileNames(name);
                foreach (string fileName in storeFiles)
                {
                    try
                    {
                        if (string.Compare(fileName, name, true) == 0)  // Perform a case-insensitive comparison of name
                        {
                            isoStore.DeleteFile(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                        QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 60, "IsStore", ex.Message);
                        result = false;
                    }
                }

            }
            catch (DirectoryNotFoundException ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 65, "IsStore", ex.Message);
                result = true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 65, "IsStore", ex.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Opens the store isolated by user, assembly and roaming profile. It returns null rather
        /// than throwing, so every caller must check the result.
        /// </summary>
        static IsolatedStorageFile GetIsolatedStorage()
        {
            IsolatedStorageFile isoStore = null;
            try
            {
                isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
                if (isoStore == null)
                {
                    string msg = string.Format("GetIsolatedStorage - Failed to create isoStore.");
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 120, "IsStore", msg);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("GetIsolatedStorage - Exception: {0}", ex.Message);
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 125, "IsStore", msg);
            }
            return isoStore;
        }

        /// <summary>
        /// Machine-wide counterpart: one store per assembly, shared by all users of the computer.
        /// It returns null on failure and logs with its own ids.
        /// </summary>
        static IsolatedStorageFile GetMachineIsolatedStorage()
        {
            IsolatedStorageFile isoStore = null;
            try
            {
                isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine, null, null);
                if (isoStore == null)
                {
                    string msg = string.Format("GetMachineIsolatedStorage - Failed to create isoStore.");
                    QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 110, "IsStore", msg);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("GetMachineIsolatedStorage - Exception: {0}", ex.Message);
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 115, "IsStore", msg);
            }
            return isoStore;
        }

        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile i)
        {
            string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            try
            {
                // Trick. For example if you run your product assembly v1, then you upgrade to v2, then you run your product v2, then the isoStore archeology engine goes back to the isoStore written by your v1.
                // We don't want license keys or spans written by QLM v1 while running with product assembly v2. The QlmLicense.cs must be the same.
                // Indeed, a hacker could install QlmLicense.dll v1, delete the trace files, run the product, then install your product v2, then delete again the trace files, generate the TRIAL keys for the QLM v1, then run the product v2 with the keys made for v1.
                // We want the anti-hack scheme to prevent this trick.
                XmlTextReader ir = new XmlTextReader(i.AssemblyIdentity.ToString(), XmlNodeType.Element, null);
                // The identity string is read as an XML element fragment; an identity that is not
                // XML throws here, and the catch below logs it and returns null.
                ir.Read();
                if (ir.NodeType == XmlNodeType.Element)
                {
                    ir.MoveToAttribute("Name");
                    string assemblyName = ir.Value.ToLower();
                    ir.MoveToAttribute("Version");
                    string assemblyVersion = ir.Value;
                    // The name check is a prefix test on the lowered name, so any assembly name
                    // beginning with qlmlicenselib qualifies; versions compare as exact strings.
                    if (assemblyName.StartsWith("qlmlicenselib") && assemblyVersion != currentVersion)
                    {
                        return i; // the store was written with a different (previous) version of the dll, we want to look at that store!   
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)EEventStatus.EDbgErrorStop, 70, "IsStore", ex.Message);
            }
            return null;
        }

        /// <summary>
        /// GetIsoStoragePath reveals the physical path of the local isolated storage directory.
        /// </summary>
        /// <returns>The physical path of the local isolated storage directory.</returns>
        public static string GetIsoStoragePath()
        {
            string isoDirectory = string.Empty;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetMachineStoreForDomain())
            {
                // Reads the store's RootDirectory property through reflection, looking at public
                // and non-public instance members. The domain machine store is disposed once the
                // path string has been taken.
                PropertyInfo rootpi = (isoStore.GetType()).GetProperty("RootDirectory", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                isoDirectory = rootpi.GetValue(isoStore, null).ToString();
            }
            return isoDirectory;
        }

        /// <summary>
        /// Info-level log helper with the same source tag as the rest of the class.
        /// </summary>
        static void LogInfo(string message, int id)
        {
            QlmLicense.LogEvent((int)EEventStatus.EDbgInfo, id, "IsStore", message);
        }
    }

    /// <summary>
    /// Used to detect if the program is running on a terminal server.
    /// Allows to retrieve processinformation (pid, account, sessionid) for specific or all processes on a server host.
    /// Allows to retrieve the number of instances from a specific process running on a server, using WTS Api.
    /// Also allows to retrieve the TS client name and session ID.
    /// </summary>
    public static class IsTerminalServer
    {
        #region SID_NAME_USE struct

        /// <summary>
        /// Values match the Windows SID_NAME_USE numbering because LookupAccountSid writes them
        /// straight into this enum. No member has the value 0, so an unset value turns into the
        /// text "0".
        /// </summary>
        internal enum SID_NAME_USE
        {
            SidTypeUser = 1,
            SidTypeGroup = 2,
            SidTypeDomain = 3,
            SidTypeAlias = 4,
            SidTypeWellKnownGroup = 5,
            SidTypeDeletedAccount = 6,
            SidTypeInvalid = 7,
            SidTypeUnknown = 8,
            SidTypeComputer = 9
        }
        #endregion
        #region PInvoke

        /// <summary>
        /// Field order and types mirror the native record that WTSEnumerateProcessesW returns, and
        /// Marshal.PtrToStructure relies on that. The two IntPtr fields make the size 16 bytes in a
        /// 32-bit process and 24 bytes in a 64-bit one.
        /// </summary>
        private struct WtsProcessInfo
        {
            public Int32 SessionId;
            public Int32 ProcessId;
            public IntPtr ProcessNamePointer;
            public IntPtr UserSidPointer;
        }
        /// <summary>
        /// STATES FROM WINNT API FOR WTSQuerySessionInformation
        /// </summary>
        enum WtsInfoClass
        {
            /// <summary>
            /// Passed to WTSQuerySessionInformation as an integer, so member order sets the values:
            /// SessionId is 4, ClientName 10 and ClientProtocolType 16. Inserting or moving a
            /// member changes what the queries ask for.
            /// </summary>
            InitialProgram,
            ApplicationName,
            WorkingDirectory,
            OemId,
            SessionId,
            UserName,
            WinStationName,
            DomainName,
            ConnectState,
            ClientBuildNumber,
            ClientName,
            ClientDirectory,
            ClientProductId,
            ClientHardwareId,
            ClientAddress,
            ClientDisplay,
            ClientProtocolType,
            IdleTime,
            LogonTime,
            IncomingBytes,
            OutgoingBytes,
            IncomingFrames,
            OutgoingFrames,
            ClientInfo,
            SessionInfo
        }
        #endregion

        private const int CurrentServerHandle = 0;
        /// <summary>
        /// -1 is the WTS value for the calling process's own session; the query methods below pass
        /// it as the session id.
        /// </summary>
        static int CurrentSession = -1;

        /// <summary>
        /// Queries the client protocol type of the current session on the local server
        /// (IntPtr.Zero) and reads the two-byte result. Only 1 and 2 count as remote, so any other
        /// value, 0 included, returns false. The buffer WTS allocated is freed before the result is
        /// returned.
        /// </summary>
        public static bool IsRunningOnTerminalServer()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned;
            WTSQuerySessionInformation(IntPtr.Zero, CurrentSession, WtsInfoClass.ClientProtocolType, out buffer, out bytesReturned);
            int protocolType = Marshal.ReadInt16(buffer);
            WTSFreeMemory(buffer);
            if (protocolType != 1 && protocolType != 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the 32-bit session id WTS reports for the current session, then frees the buffer
        /// WTS allocated.
        /// </summary>
        public static int GetTerminalServerSessionID()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned;
            WTSQuerySessionInformation(IntPtr.Zero, CurrentSession, WtsInfoClass.SessionId, out buffer, out bytesReturned);
            int sessionId = Marshal.ReadInt32(buffer);
            WTSFreeMemory(buffer);
            return sessionId;
        }

        /// <summary>
        /// The import below sets no CharSet, so strings default to ANSI, which is why
        /// PtrToStringAnsi reads the client name. The finally frees the WTS buffer even if the
        /// conversion throws, and only when one was returned.
        /// </summary>
        public static string GetTerminalServerClientNameWTSAPI()
        {
            IntPtr buffer = IntPtr.Zero;
            uint bytesReturned;
            string clientName = "";
            try
            {
                WTSQuerySessionInformation(IntPtr.Zero, -1, WtsInfoClass.ClientName, out buffer, out bytesReturned);
                clientName = Marshal.PtrToStringAnsi(buffer);
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                {
                    WTSFreeMemory(buffer);
                }
                buffer = IntPtr.Zero;
            }
            return clientName;
        }

        #region Methods to retrieve processinformation

        /// <summary>
        /// This methode gets all processes whithin the system and their parent user accounts running on the server (= terminalserver)
        /// </summary>
        /// <returns>A list of ProcessInfo where every item contains a process running on the server host</returns>
        [System.Security.SecuritySafeCriticalAttribute]
        public static ProcessInfo[] GetAllAccountProcesses()
        {
            // Lists every process on the local server through WTSEnumerateProcessesW and turns
            // each native record into a ProcessInfo, with account, domain and SID type from
            // LookupAccountSid. Any exception is swallowed, so the result may be partial or empty.
            // In every case the finally stores the list in m_AccountProcesses and sets
            // m_bAAPLoaded, the cache that the RetrieveProcessInfo overloads read.
            List<ProcessInfo> ProcessInfoCollection = new List<ProcessInfo>();
            IntPtr p = IntPtr.Zero;
            Int32 count = -1;
            IntPtr p2 = IntPtr.Zero;

            try
            {
                // Reserved must be 0 and Version 1 for this API; on success p points at count
                // consecutive records.
                bool enum_success = WTSEnumerateProcesses(IntPtr.Zero, 0, 1, ref p, ref count);
                // p is advanced through the array below, so the start address is kept in p2 for
                // WTSFreeMemory, which must receive the pointer WTS allocated.
                p2 = p;


                if (enum_success)
                {
                    for (int i = 0; i < count; i++)
                    {
                        WtsProcessInfo info = (WtsProcessInfo)Marshal.PtrToStructure(p, typeof(WtsProcessInfo));

                        int pid = info.ProcessId;
                        int sid = info.SessionId;
                        string Account = "";
                        string Domain = "";
                        SID_NAME_USE Sid_Name = 0;
                        string ProcessName = Marshal.PtrToStringAuto(info.ProcessNamePointer);

                        // Fills account, domain and SID type from the process's user SID; the SID
                        // type is then stored as its enum name, such as "SidTypeUser".
                        GetSIDInformation(info.UserSidPointer, ref Account, ref Domain, ref Sid_Name);

                        ProcessInfoCollection.Add(new ProcessInfo(pid, sid, ProcessName, Account, Domain, Sid_Name.ToString()));
                        // Steps to the next record by the managed size of WtsProcessInfo. Example
                        // in a 64-bit process: records sit 24 bytes apart, so the third one starts
                        // at the array base plus 48.
                        p = (IntPtr)((Int64)p + Marshal.SizeOf(typeof(WtsProcessInfo)));
                    }
                }
            }
            catch
            { }
            finally
            {
                if (p2 != IntPtr.Zero)
                {
                    WTSFreeMemory(p2);
                }

                p2 = IntPtr.Zero;

                // Runs even after an exception, so the cache is marked loaded with whatever was
                // collected up to that point.
                m_AccountProcesses = ProcessInfoCollection;
                m_bAAPLoaded = true;
            }


            return ProcessInfoCollection.ToArray();
        }
        /// <summary>
        /// Set once the first enumeration finishes. RetrieveProcessInfo enumerates only while it is
        /// false, so later lookups see the snapshot from the last GetAllAccountProcesses call.
        /// </summary>
        static bool m_bAAPLoaded;
        /// <summary>
        /// Snapshot shared by both RetrieveProcessInfo overloads and replaced whole on each
        /// enumeration.
        /// </summary>
        static List<ProcessInfo> m_AccountProcesses = new List<ProcessInfo>();
        /// <summary>
        /// These two fields hold the last argument passed to RetrieveProcessInfo; the pid
        /// overload's predicate reads m_PID rather than its parameter.
        /// </summary>
        static string m_ProcessName;
        static int m_PID;
        /// <summary>
        /// This methode returns the number of instances of the current process running on the server, one per account and session.
        /// </summary>
        /// <param name="appInstances">A table of ProcessInfo, one entry per account and session running the current process</param>
        /// <returns></returns>
        public static int GetNumberOfInstances(out Hashtable appInstances)
        {
            // Counts distinct account and session pairs running an executable with the same file
            // name as this one, compared without case. Example: this program is app.exe, user1
            // runs two copies in session 2 and user2 one in session 3, giving keys "user1.2" and
            // "user2.3" and a count of 2. Under w3wp.exe it returns 1 without enumerating, and
            // appInstances stays empty.
            appInstances = new Hashtable();

            // retrieve the file name of the executable, without path (i.e. "MyApplication.exe")
            string processName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);
            // if this is an ISAPI application, return 1 so that only one instance can run at a time
            if (string.Compare(processName, "w3wp.exe", true) == 0)
            {
                return 1;
            }
            // get out all processes, with each of their corresponding user name
            ProcessInfo[] ConnectedProcesses = GetAllAccountProcesses();

            // loop on all the processes
            foreach (ProcessInfo curProca in ConnectedProcesses)
            {
                // if this process is running the same module
                if (string.Compare(curProca.ProcessName, processName, true) == 0)
                {
                    // make a unique entry for this process under a specific terminal service
                    string curProcaKey = string.Format("{0}.{1}", curProca.Account, curProca.SessionId);
                    // add this new entry in the hash table
                    if (!appInstances.ContainsKey(curProcaKey))
                    {
                        // The first process for a key is stored; later processes with the same
                        // account and session add nothing.
                        appInstances.Add(curProcaKey, curProca);
                    }
                }
            }
            return appInstances.Count;
        }

        /// <summary>
        /// This methode checks the parent account of a running process under the context of a terminalserver 
        /// </summary>
        /// <param name="processname">Name of the process</param>
        /// <returns>A ProcessInfo Object containing pid, sessioinid, account and so on.</returns>
        public static ProcessInfo RetrieveProcessInfo(string processname)
        {
            // Enumerates only if no snapshot exists yet, then returns the first cached ProcessInfo
            // whose name equals processname exactly, case included, or null when none does.
            if (!m_bAAPLoaded)
                GetAllAccountProcesses();
            m_ProcessName = processname;
            return m_AccountProcesses.Find(delegate (ProcessInfo pInfo)
            {
                if (pInfo.ProcessName.Equals(processname))
                    return true;
                else
                    return false;
            });
        }

        /// <summary>
        /// This methode checks the parent account of a running process under the context of a terminalserver
        /// </summary>
        /// <param name="pid">PID of the process</param>
        /// <returns>A ProcessInfo Object containing pid, sessioinid, account and so on.</returns>
        public static ProcessInfo RetrieveProcessInfo(int pid)
        {
            // Same cache rule as the name overload; the pid passes through the static m_PID that
            // the predicate reads, and null comes back when no cached process has that id.
            if (!m_bAAPLoaded)
                GetAllAccountProcesses();
            m_PID = pid;
            return m_AccountProcesses.Find(delegate (ProcessInfo pInfo)
            {
                if (pInfo.Pid.Equals(m_PID))
                    return true;
                else
                    return false;
            });
        }
        [System.Security.SecuritySafeCriticalAttribute]
        private static void GetSIDInformation(IntPtr pSid, ref string Account, ref string Domain, ref SID_NAME_USE Sid_Name)
        {
            // Two-call size probe: the first LookupAccountSidW call, with zero lengths, reports
            // through cbAccount and cbDomain the buffer sizes it needs in characters. The builders
            // are then created with those capacities, and the second call fills them and the SID
            // type.
            StringBuilder accountName = new StringBuilder();
            StringBuilder domainName = new StringBuilder();

            Int32 cbAccount = 0;
            Int32 cbDomain = 0;

            SID_NAME_USE SidType = 0;

            LookupAccountSid(null, pSid, accountName, ref cbAccount, domainName, ref cbDomain, out SidType);

            accountName = new StringBuilder(cbAccount);
            domainName = new StringBuilder(cbDomain);

            LookupAccountSid(null, pSid, accountName, ref cbAccount, domainName, ref cbDomain, out SidType);

            Account = accountName.ToString();
            Domain = domainName.ToString();
            Sid_Name = SidType;
        }
        #endregion

        /// <summary>
        /// WTSEnumerateProcessesW allocates the record array itself; it has to be released with
        /// WTSFreeMemory, as GetAllAccountProcesses does with p2.
        /// </summary>
        [DllImport("wtsapi32.dll", EntryPoint = "WTSEnumerateProcessesW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WTSEnumerateProcesses(IntPtr hServer, int Reserved, int Version, ref IntPtr ppProcessInfo, ref int pCount);
        [DllImport("wtsapi32.dll", EntryPoint = "WTSFreeMemory", SetLastError = true)]
        private static extern void WTSFreeMemory(IntPtr pMemory);
        /// <summary>
        /// Unicode entry point, so the StringBuilder capacities and the cb lengths count
        /// characters, not bytes.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountSidW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool LookupAccountSid(
string lpSystemName, IntPtr Sid, StringBuilder Account, ref Int32 cbAccount, StringBuilder Domain, ref Int32 cbDomain, out SID_NAME_USE peUse);
        /// <summary>
        /// Every buffer returned through ppBuffer is released by the callers above with
        /// WTSFreeMemory.
        /// </summary>
        [DllImport("Wtsapi32.dll", EntryPoint = "WTSQuerySessionInformation", SetLastError = true)]
        private static extern bool WTSQuerySessionInformation(IntPtr hServer, Int32 SessionId, WtsInfoClass WTSInfoClass, out IntPtr ppBuffer, out UInt32 pBytesReturned);
    }

    /// <summary>
    /// This class packs all information on running processes retrieved through WTS Apis
    /// </summary>
    public class ProcessInfo
    {
        /// <summary>
        /// The constructor sets every value and each property has only a getter, so an instance
        /// does not change after creation.
        /// </summary>
        [System.ComponentModel.Description("Processus ID.")]
        public int Pid { get { return m_Pid; } }
        int m_Pid;
        [System.ComponentModel.Description("ID de la session.")]
        public int SessionId { get { return m_SessionId; } }
        int m_SessionId;
        [System.ComponentModel.Description("Nom du processus.")]
        public string ProcessName { get { return m_ProcessName; } }
        string m_ProcessName;
        [System.ComponentModel.Description("Compte parent.")]
        public string Account { get { return m_Account; } }
        string m_Account;
        [System.ComponentModel.Description("Domaine parent.")]
        public string Domain { get { return m_Domain; } }
        string m_Domain;
        /// <summary>
        /// Holds the SID_NAME_USE value as text, as produced by ToString in GetAllAccountProcesses.
        /// </summary>
        [System.ComponentModel.Description("Type du SID.")]
        public string SIDType { get { return m_SIDType; } }
        string m_SIDType;
        #region ctor

        /// <summary>
        /// Stores each argument as given, without checks.
        /// </summary>
        public ProcessInfo(int pid, int sessionid, string processname, string account, string domain, string sidtype)
        {
            m_Pid = pid;
            m_SessionId = sessionid;
            m_ProcessName = processname;
            m_Account = account;
            m_Domain = domain;
            m_SIDType = sidtype;
        }

        #endregion // ctor
    }
}
