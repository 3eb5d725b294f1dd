/*
 * Stores and reads named text values as files in .NET isolated storage, at user level (roaming,
 * assembly-isolated) and at machine level (assembly-isolated). Writes go to each scope that the
 * EStoreKeysOptions flags select, and they replace any existing file of the same name. Reads try
 * the favored scope first and then the other one. They can then search stores and raw
 * IsolatedStorage folders left by other versions of this library, and a value found there is
 * copied back into the current store. Clearing removes the file from the selected scopes, from
 * those other-version stores and from the raw folders. Most failures are logged through
 * QlmLicense.LogEvent under logName and turned into an empty string, null or false rather than
 * thrown.
 */
using System;
using System.Reflection;
using System.IO.IsolatedStorage;
using System.IO;

namespace QlmLicenseLib
{
    public class IsStore
    {
        #region C# isolated storage functions

        /// <summary>
        /// Each selected scope is written on its own. A failure at user level is logged and
        /// recorded in userLevelResult, and the machine write is still tried. Example: with both
        /// flags set, a failed user write and a good machine write give userLevelResult false,
        /// machineLevelResult true and a return value of true.
        /// </summary>
        public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            bool result;

            // Both flags start true, so a scope that was not selected is never reported as failed
            // in the out parameters.
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = string.Empty;

            // The same variable is reused for the machine store below. Either getter may return
            // null, in which case the private WriteData throws and the catch records the failure
            // for that scope.
            IsolatedStorageFile storeUser = null;



            //  write at user level
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    storeUser = GetUserIsolatedStorage();
                    WriteData(name, data, storeUser);
                        
                }
                catch (Exception ex)
                {
                    // The += keeps the user message when the machine write also fails. The two
                    // messages are joined with no separator.
                    errorMessage += string.Format("Error storing data per user. Exception: {0}", ex.Message);
                    userLevelResult = false;
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 5, logName, errorMessage);
                }
            }


            //  write at machine level
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    storeUser = GetMachineIsolatedStorage();
                    WriteData(name, data, storeUser);
                }
                catch (Exception ex)
                {
                    errorMessage += string.Format("Error storing data per machine. Exception: {0}", ex.Message);
                    machineLevelResult = false;
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 10, logName, errorMessage);
                }
            }

            // Only a scope that was asked for counts: a flag left true for a scope not asked for
            // does not make a failed write a success.
            result = (userLevelResult && (storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
                || (machineLevelResult && (storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine);

            return result;
        }

        /// <summary>
        /// Replaces the file called name in isoStore with data. Throws when isoStore is null or the
        /// write fails, which leaves the public WriteData to mark that scope as failed.
        /// </summary>
        private static void WriteData(string name, string data, IsolatedStorageFile isoStore)
        {
            if (isoStore == null)
            {
                string msg = string.Format("WriteData ({0}, {1}, ...) - isoStore is null.", name, data);
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 95, logName, msg);
                throw new Exception(msg);
            }

            string logMessage = string.Format("WriteData ({0}, {1}, ...) - isoStore is valid, scope: {2}.", name, data, isoStore.Scope.ToString());
            QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.SUCCESS, 100, logName, logMessage);

            //  delete a file if it already exists
            string[] fileNames = isoStore.GetFileNames(name);
            // GetFileNames treats name as a search pattern, so only an entry equal to name
            // (ignoring case) is deleted. The delete matters because the stream below opens with
            // FileMode.CreateNew, which throws if the file still exists. A failed delete is only
            // logged here and then surfaces as that throw.
            foreach (var file in fileNames)
            {
                try
                {
                    if (string.Compare(file, name, true) == 0)
                    {
                        isoStore.DeleteFile(name);
                    }
                }
                catch (Exception ex)
                {
                    string errMsg = string.Format("Error deleting file {0}. Exception: {1}", file, ex.Message);
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 15, logName, errMsg);
                }
            }

            try
            {

                // Disposing the StreamWriter flushes data into the file before the outer using
                // closes the stream.
                using (IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore))
                {
                    using (StreamWriter writer = new StreamWriter(iStream))
                    {
                        writer.Write(data);
                        logMessage = string.Format("WriteData ({0}, {1}, ...) - successfully written, scope: {2}.", name, data, isoStore.Scope.ToString());
                        QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.SUCCESS, 105, logName, logMessage);
                    }
                }
            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 20, logName, exc.Message);
                // Rethrowing after logging lets the caller see that this scope failed.
                throw;
            }
        }



        /// <summary>
        /// Convenience overload that reads the user store first, then the machine store, with the
        /// other-version search enabled.
        /// </summary>
        public static string ReadData(string name)
        {
            string result = ReadData(name, false, true);
            return result;
        }

        /// <summary>
        /// Returns the first non-empty value found, or an empty string when name is empty, nothing
        /// is found or an error is caught. Search order is the favored scope, then the other scope,
        /// then, when readPreviousVersionKeys is true, other-version storage. A null store from
        /// either getter reaches ReadDataFromStore, which logs it and yields an empty string.
        /// </summary>
        public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
        {
            string data = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 75, logName, "ReadData: name is empty");
                    return string.Empty;
                }

                IsolatedStorageFile storeUser = null;

                if (favorMachineLevelLicenseKey)
                {
                    storeUser = GetMachineIsolatedStorage();
                }
                else
                {
                    storeUser = GetUserIsolatedStorage();
                }
                data = ReadDataFromStore(storeUser, name);

                //check if was stored wrongly 
                if (string.IsNullOrEmpty(data))
                {
                    // An error while reading the second scope is logged here, so control still
                    // reaches the other-version search below instead of the outer catch.
                    try
                    {
                        if( favorMachineLevelLicenseKey)
                        {
                            storeUser = GetUserIsolatedStorage();
                        }
                        else
                        {
                            storeUser = GetMachineIsolatedStorage();
                        }
                        data = ReadDataFromStore(storeUser, name);
                    }
                    catch (Exception exc)
                    {
                        QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 25, logName, exc.Message);
                    }
                }

                // Runs only when both current scopes came back empty.
                if (string.IsNullOrEmpty(data) && readPreviousVersionKeys)
                {
                    // Enumerate isolated stores available to this user and see if any of them are ours.
                    System.Collections.IEnumerator ien =
                       IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);

                    while (ien.MoveNext())
                    {
                        // IsQlmStore returns the store only when it belongs to this library and
                        // was made by a different version; otherwise it returns null.
                        storeUser = IsQlmStore((IsolatedStorageFile)ien.Current);
                        if (storeUser != null)
                        {
                            data = ReadDataFromStore(storeUser, name);
                            if (!string.IsNullOrEmpty(data))
                            {
                                break;
                            }
                        }
                    }
                    data = ReadPreviousVersionsWithoutAssemblyVersion(name);

                    // A value found in other-version storage is written into the favored current
                    // scope, so the next read finds it in the first step. If that write throws,
                    // the outer catch logs the error and the value already read is still returned.
                    if (!string.IsNullOrEmpty(data))
                    {
                        // try to move it
                        WriteData(name, data, favorMachineLevelLicenseKey ? GetMachineIsolatedStorage() : GetUserIsolatedStorage());
                    }

                }


            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 30, logName, exc.Message);
            }

            return data;
        }

        /// <summary>
        /// Looks for a file called name under the raw IsolatedStorage folders of roaming app data,
        /// local app data and ProgramData, in that order. Returns the text of the first non-empty
        /// match, searching every subfolder whatever store created it. Returns an empty string when
        /// nothing matches.
        /// </summary>
        private static string ReadPreviousVersionsWithoutAssemblyVersion(string name)
        {
            string data = string.Empty;
            string folder;
            try
            {
                // An undefined variable is left unexpanded by ExpandEnvironmentVariables, so the
                // folder does not exist and FindIsoFile logs the error and returns an empty path.
                folder = Environment.ExpandEnvironmentVariables(@"%appdata%\IsolatedStorage");

                data = FindIso(name, folder);
                if (!string.IsNullOrEmpty(data))
                {
                    return data;
                }

                folder = Environment.ExpandEnvironmentVariables(@"%localappdata%\IsolatedStorage");
                data = FindIso(name, folder);
                if (!string.IsNullOrEmpty(data))
                {
                    return data;
                }


                folder = Environment.ExpandEnvironmentVariables(@"%ProgramData%\IsolatedStorage");
                data = FindIso(name, folder);
                if (!string.IsNullOrEmpty(data))
                {
                    return data;
                }

            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 135, logName, exc.Message);
            }
            return data;
        }

        /// <summary>
        /// Deletes the file called name under the same three raw IsolatedStorage roots that
        /// ReadPreviousVersionsWithoutAssemblyVersion searches. Per root, only the path FindIsoFile
        /// returns is deleted. Delete failures are ignored so the remaining roots are still tried.
        /// </summary>
        private static void DeleteIso(string name)
        {
            string file = string.Empty;
            string folder;
            try
            {
                folder = Environment.ExpandEnvironmentVariables(@"%appdata%\IsolatedStorage");
                file= FindIsoFile(name, folder);

                if ( !string.IsNullOrEmpty( file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }

                folder = Environment.ExpandEnvironmentVariables(@"%localappdata%\IsolatedStorage");

                file = FindIsoFile(name, folder);

                if (!string.IsNullOrEmpty(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }

                folder = Environment.ExpandEnvironmentVariables(@"%ProgramData%\IsolatedStorage");
                file = FindIsoFile(name, folder);

                if (!string.IsNullOrEmpty(file))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                    }
                }

            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 145, logName, exc.Message);
            }
        }

        /// <summary>
        /// Returns the text of the file that FindIsoFile locates, or an empty string when there is
        /// none or reading fails.
        /// </summary>
        private static string FindIso(string name, string path)
        {
            string data = string.Empty;
            string file;
            try
            {
                file = FindIsoFile(name, path);
                if (!string.IsNullOrEmpty(file))
                {
                    data = System.IO.File.ReadAllText(file);
                }
            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 140, logName, exc.Message);
            }
            return data;
        }

        /// <summary>
        /// Lists every file below path recursively and returns the full path of a file whose name
        /// equals name, ignoring case. The loop does not stop at the first hit, so with several
        /// matches the last one listed wins. Any exception, such as a missing folder, discards the
        /// whole listing and gives an empty string.
        /// </summary>
        private static string FindIsoFile(string name, string path)
        {
            string data = string.Empty;

            try
            {
                string[] dirs = System.IO.Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories);
                if (dirs != null && dirs.GetLength(0) > 0)
                {
                    foreach (string dir in dirs)
                    {
                        string fileName = Path.GetFileName(dir);
                        if (string.Compare(fileName, name, true) == 0)
                        {
                            //we found the file
                            data = dir;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.WARNING, 155, logName, exc.Message);
            }
            return data;
        }

        /// <summary>
        /// Reads the whole file called name from isoStore as text. Existence is checked with
        /// GetFileNames first, so a missing file returns an empty string without an exception. A
        /// null store or any read error also gives an empty string, after logging. Disposing the
        /// StreamReader also closes isoStream.
        /// </summary>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            string data = string.Empty;

            try
            {
                if (isoStore != null)
                {
                    string[] fileNames = isoStore.GetFileNames(name);
                    if (fileNames != null && fileNames.GetLength(0) > 0)
                    {
                        IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore);
                        using (StreamReader reader = new StreamReader(isoStream))
                        {
                            data = reader.ReadToEnd();
                            QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.SUCCESS, 130, logName, string.Format("ReadDataFromStore {0}.  Data: {1}. Scope: {2}", name, data, isoStore.Scope.ToString()));
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.SUCCESS, 85, logName, string.Format("ReadDataFromStore: No files found in isoStore {0}, Scope: {1}.", name, isoStore.Scope.ToString()));
                    }
                }
                else
                {
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 80, logName, string.Format("ReadDataFromStore: isoStore is null."));
                }


            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 35, logName, exc.Message);
            }
            return data;
        }

        /// <summary>
        /// Reads name from the user store, or from the machine store when the user store has no
        /// such file, and returns its text. Returns an empty string when neither store has the file
        /// or an error is caught.
        /// </summary>
        public static string ReadDataV3(string name)
        {
            string data = string.Empty;

            try
            {
                IsolatedStorageFile userStore = GetUserIsolatedStorage();
                string[] dirs = userStore.GetDirectoryNames("*");
                string[] fileNames = userStore.GetFileNames(name);

                if (fileNames.GetLength(0) == 0)
                {
                    //look at machine store
                    try
                    {
                        // From here userStore points at the machine store, so the stream opened
                        // below reads from the scope where the file was found.
                        userStore = GetMachineIsolatedStorage();
                        // If the machine store is null, fileNames still holds the empty user
                        // result, and the check below returns an empty string.
                        if (userStore != null)
                        {
                           fileNames = userStore.GetFileNames(name);
                        }
                    }
                    catch (Exception exc)
                    {
                        QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 40, logName, exc.Message);
                    }
                }


                if (fileNames.GetLength(0) == 0)
                {
                    return string.Empty;
                }

                IsolatedStorageFileStream userStream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, userStore);
                using (StreamReader reader = new StreamReader(userStream))
                {
                    data = reader.ReadToEnd();
                }

            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 45, logName, exc.Message);
            }
            return data;
        }

        /// <summary>
        /// Removes name from the selected scopes, then from every other-version store of this
        /// library at machine scope, and then from the raw IsolatedStorage folders. Returns false
        /// when any DeleteFile call reports a failure.
        /// </summary>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;

            IsolatedStorageFile userStore = null;

            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                userStore = GetUserIsolatedStorage();
                if (userStore == null)
                {
                    return result;
                }
                result &= DeleteFile(userStore, name, out errorMessage);
            }

            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                userStore = GetMachineIsolatedStorage();
                if (userStore != null)
                {
                    result &= DeleteFile(userStore, name, out errorMessage);
                }
            }

            try
            {
               
                // Other-version stores are cleared whatever flags were passed. A failure in one
                // store is logged without stopping the enumeration.
                System.Collections.IEnumerator ien =
                   IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);

                while (ien.MoveNext())
                {
                    try
                    {
                        userStore = IsQlmStore((IsolatedStorageFile)ien.Current);
                        if (userStore != null)
                        {
                            result &= DeleteFile(userStore, name, out errorMessage);
                        }
                    }
                    catch (Exception exc)
                    {
                        QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 50, logName, exc.Message);
                    }
                }

                // DeleteIso swallows its own delete failures, so these files never change the
                // result.
                DeleteIso(name);

            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 55, logName, exc.Message);
            }
            return result;
        }


        /// <summary>
        /// Deletes the file in store whose name equals name, ignoring case. Returns true when there
        /// is nothing to delete, including when the store directory is missing. A failed delete or
        /// any other exception sets false and appends the message to errorMessage.
        /// </summary>
        private static bool DeleteFile(IsolatedStorageFile store, string name, out string errorMessage)
        {
            bool result = true;
            errorMessage = string.Empty;
            try
            {

                string[] fileNames = store.GetFileNames(name);
                foreach (var file in fileNames)
                {
                    try
                    {
                        if (string.Compare(file, name, true) == 0)
                        {
                            store.DeleteFile(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                        QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 60, logName, ex.Message);
                        result = false;
                    }
                }
            }
            catch (DirectoryNotFoundException dexc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 65, logName, dexc.Message);
                result = true;
            }
            catch (Exception exc)
            {
                errorMessage += exc.Message;
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 65, logName, exc.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Opens the roaming per-user store isolated by this assembly's identity. On failure it
        /// logs and returns null, so callers must allow for a null store.
        /// </summary>
        private static IsolatedStorageFile GetUserIsolatedStorage()
        {
            IsolatedStorageFile result = null;
            try
            {
                result = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
                if (result == null)
                {
                    string msg = string.Format($"GetIsolatedStorage - Failed to create isoStore.");
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 120, logName, msg);
                }
            }
            catch (Exception exc)
            {
                string msg = string.Format("GetIsolatedStorage - Exception: {0}", exc.Message);
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 125, logName, msg);
            }
            return result;
        }

        /// <summary>
        /// Opens the machine-wide store isolated by this assembly's identity. As with the user
        /// getter, a failure is logged and gives null.
        /// </summary>
        private static IsolatedStorageFile GetMachineIsolatedStorage()
        {
            IsolatedStorageFile result = null;

            try
            {
                result = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine  , null, null);
                if (result == null)
                {
                    string msg = string.Format("GetMachineIsolatedStorage - Failed to create isoStore.");
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 110, logName, msg);
                }
            }
            catch (Exception exc)
            {
                string msg = string.Format("GetMachineIsolatedStorage - Exception: {0}", exc.Message);
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 115, logName, msg);
            }
            return result;
        }


        /// <summary>
        /// Returns i when its assembly identity names this library (the name starts with
        /// qlmlicenselib, ignoring case) and its version string differs from the running assembly's
        /// version. The current version's store is therefore never returned. Returns null
        /// otherwise, or when the identity cannot be read.
        /// </summary>
        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile i)
        {
            string currentVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            try
            {
                string sAsIdString = i.AssemblyIdentity.ToString();				// identity of store
                // The identity's string form is read as an XML element fragment so that its Name
                // and Version attributes can be pulled out.
                System.Xml.XmlTextReader r = new System.Xml.XmlTextReader(sAsIdString, System.Xml.XmlNodeType.Element, null);

                r.Read();
                if (r.NodeType == System.Xml.XmlNodeType.Element)
                {
                    r.MoveToAttribute("Name");
                    string name = r.Value.ToLower();
                    
                    r.MoveToAttribute("Version");		// Version = "1.0.1591.35882"
                    string version = r.Value;
                    if (name.StartsWith( "qlmlicenselib"))
                    {
                        // Versions are compared as exact strings, so any difference at all marks
                        // the store as another version's.
                        if ( version != currentVersion)
                        {
                            //old isolated store found
                            return i;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 70, logName, exc.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the machine store's root folder by reading its RootDirectory property through
        /// reflection, whether that property is public or not. There is no try here, so a missing
        /// property or a failure opening the store throws to the caller.
        /// </summary>
        public static string GetIsoStoragePath()
        {
            string result = string.Empty;
            using (IsolatedStorageFile machStore = IsolatedStorageFile.GetMachineStoreForDomain())
            {
                PropertyInfo machinePropertyInfo = machStore.GetType().GetProperty("RootDirectory", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                object machineProperty = machinePropertyInfo.GetValue(machStore, null);
                result = machineProperty.ToString();
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Writes msg as a SUCCESS entry with the given event id under logName.
        /// </summary>
        private static void LogEvent(string msg, int id)
        {
            QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.SUCCESS, id, logName, msg);

        }

        /// <summary>
        /// Log source name passed with every entry this class writes.
        /// </summary>
        private const string logName = "IsStore";
    }
}
