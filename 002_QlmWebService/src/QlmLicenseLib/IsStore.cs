/*
 * Persists named license data as small files in .NET isolated storage, in a roaming per-user
 * store, a per-machine store, or both. WriteData and ClearData take an EStoreKeysOptions flag set
 * and handle each selected level on its own, so a failure at one level still lets the other run.
 * ReadData looks in the favored level first and then the opposite one. It can also scan other
 * machine-scope stores that IsQlmStore accepts, and search the temp and templates folders for a
 * file with the same name. Most errors are caught and logged through QlmLicense.LogEvent rather
 * than thrown, so callers mostly see empty strings or false.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Stateless static helpers with no fields; every call opens its stores again through
    /// GetUserStore or GetMachineStore, so no store handle is kept between calls.
    /// </summary>
    public class IsStore
    {
        #region IsolatedStorage

        /// <summary>
        /// Writes the application key per user location, machine location, or both locations.
        /// Returns True if write succeeds at either location. 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="storeKeyOption">Save key to User isolated storage, Machine isolated storage, or both</param>
        /// <param name="userLevelResult">Save user level result</param>
        /// <param name="machineLevelResult">Save machine level result</param>
        /// <param name="errorMessage">error message result</param>
        /// <returns></returns>
        public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // Both level results start true, so a level that the flags do not select reports
            // success; for example, EStoreKeysPerUser alone leaves machineLevelResult true
            // although nothing was written there.
            userLevelResult = true;
            errorMessage = string.Empty;
            machineLevelResult = true;
            // Bit test: this branch runs whenever the per-user flag is set, whether or not the
            // per-machine flag is also set.
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    IsolatedStorageFile isoStore = GetUserStore();
                    WriteToStore(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    // Messages accumulate with a "; " prefix, so when both levels fail
                    // errorMessage holds two segments and begins with "; ".
                    errorMessage += "; " + ex.Msg();
                    QlmLicense.LogEvent(1, 5, "IsStore", errorMessage);
                    userLevelResult = false;
                    //continue and try to save at the machine level too
                }
            }
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    // GetMachineStore returns null instead of throwing when the store cannot be
                    // opened; WriteToStore then throws QlmException, which ends up in the catch
                    // below.
                    IsolatedStorageFile isoStore = GetMachineStore();
                    WriteToStore(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    // The whole accumulated string is logged, so when the user level also failed
                    // this entry repeats the user-level message too.
                    errorMessage += "; " + ex.Msg();
                    QlmLicense.LogEvent(1, 10, "IsStore", errorMessage);
                    machineLevelResult = false;
                }

            }
            // True when at least one level succeeded or was not requested; for example, a failed
            // user write and a successful machine write give true, with userLevelResult false.
            return (userLevelResult || machineLevelResult);
        }

        /// <summary>
        /// Replaces the file called name in the given store with data. Unlike the public methods it
        /// throws on failure, both for a null store and for a failed create or write, so callers
        /// must catch.
        /// </summary>
        private static void WriteToStore(string name, string data, IsolatedStorageFile isoStore)
        {
            if (isoStore == null)
            {
                // Formats a localized resource string with name and data, logs it, then throws.
                string s = QlmLicenseLib.lib_rsr.ResourceManager.GetString("lib1000243", Thread.CurrentThread.CurrentCulture);
                string message = string.Format(s, name, data);
                QlmLicense.LogEvent(1, 95, "IsStore", message);
                throw new QlmException(message);
            }

            string nfil = "IsStore.WriteData: name = {0}, data = {1}, isolatedStorageFile = {2}";
            string nmsg = string.Format(nfil, name, data, isoStore.Scope);
            QlmLicense.LogEvent(4, 100, "IsStore", nmsg);

            //remove an existing file with the same name before creating it again
            string[] names = isoStore.GetFileNames(name);
            for (int ii = 0; ii < names.Length; ii++)
            {
                string tfile = names[ii];
                // A failed delete is only logged; the CreateNew open below then throws because the
                // file still exists, and that is what reports the failure to the caller.
                try
                {
                    // GetFileNames treats name as a search pattern, so this case-insensitive
                    // comparison keeps only the exact file for deletion.
                    if (string.Compare(tfile, name, true) == 0)
                    {
                        // The delete is required because the file is opened next with
                        // FileMode.CreateNew, which fails if the file already exists.
                        isoStore.DeleteFile(name);
                    }
                }
                catch (Exception ex)
                {
                    string nmsg2 = string.Format("IsStore.WriteData: fileName: iterateFileName = {0}, exception = [[{1}]]", tfile, ex.Msg());
                    QlmLicense.LogEvent(1, 15, "IsStore", nmsg2);
                }
            }


            try
            {
                // The StreamWriter owns the isolated storage stream and disposes it at the end of
                // the using block, which flushes data to the file.
                using (StreamWriter sw = new StreamWriter(new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore)))
                {
                    sw.Write(data);
                    nmsg = string.Format("Success:IsStore.WriteData: name = {0}, data = [[{1}]], isolatedStorageFile = {2}", name, data, isoStore.Scope);
                    QlmLicense.LogEvent(4, 105, "IsStore", nmsg);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 20, "IsStore", ex.Msg());
                // Rethrows after logging so that WriteData can mark this level as failed.
                throw;
            }

        }

        /// <summary>
        /// Convenience overload: reads the user store first, falls back to the machine store, and
        /// turns on the previous-version search.
        /// </summary>
        public static string ReadData(string name)
        {
            return ReadData(name, false, true);
        }

        /// <summary>
        /// Reads the data from the user or machine level store, trying the other level when nothing is found.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="favorMachineLevelLicenseKey"></param>
        /// <param name="readPreviousVersionKeys">also look in previous stores and import key files of previous versions</param>
        /// <returns></returns>
        public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
        {
            // Empty string is the not-found result on every path, including a null or empty name
            // and any exception caught below.
            string ret = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(name))
                {
                    IsolatedStorageFile isoStore = default!;

                    // The favored level is read first. A null store from GetUserStore or
                    // GetMachineStore is treated as not found by ReadDataFromStore.
                    if (favorMachineLevelLicenseKey)
                    {
                        isoStore = GetMachineStore();
                    }
                    else
                    {
                        isoStore = GetUserStore();
                    }

                    ret = ReadDataFromStore(isoStore, name);

                    // An empty file counts as not found, so a stored empty value also triggers the
                    // fallback to the other level.
                    if (String.IsNullOrEmpty(ret))
                    {
                        //if nothing found in the user level key (or machine level key depending on favorMachineLevelLicenseKey), then try the opposite
                        try
                        {
                            if (favorMachineLevelLicenseKey)
                            {
                                isoStore = GetUserStore();
                            }
                            else
                            {
                                isoStore = GetMachineStore();
                            }
                            ret = ReadDataFromStore(isoStore, name);
                        }
                        catch (Exception ex)
                        {
                            QlmLicense.LogEvent(1, 25, "IsStore.ReadData", ex.Msg());
                        }
                    }

                    // Runs only after both levels came up empty and the caller asked for the
                    // previous-version search.
                    if (String.IsNullOrEmpty(ret) && readPreviousVersionKeys)
                    {
                        // Walks the machine-scope isolated stores and stops at the first one that
                        // IsQlmStore accepts and that holds a non-empty file with this name.
                        System.Collections.IEnumerator enumerator = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                        while (enumerator.MoveNext())
                        {
                            // isoStore is reassigned on every pass, so after the loop it refers to
                            // the last store examined, or null when IsQlmStore rejected that
                            // store.
                            isoStore = IsQlmStore((IsolatedStorageFile)enumerator.Current);
                            if (isoStore != null)
                            {
                                ret = ReadDataFromStore(isoStore, name);
                                if (!String.IsNullOrEmpty(ret)) break;
                            }
                        }

                        //import previous version key
                        ret = ImportPreviousVersionKeys(name);

                        // A value found by the folder search is copied into isolated storage so
                        // that later reads find it there.
                        if (!string.IsNullOrEmpty(ret))
                        {
                            // isoStore is whatever the loop above left. When it is null,
                            // WriteToStore throws and the outer catch logs it, while ret still
                            // holds the imported value and is returned.
                            WriteToStore(name, ret, isoStore);
                        }
                    }

                }
                else
                {
                    QlmLicense.LogEvent(1, 75, "IsStore.ReadData", "IsStore.ReadData: name is null or empty");
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 30, "IsStore", ex.Msg());
            }

            return ret;
        }

        /// <summary>
        /// Searches the temp folder, then the user templates folder, then the common templates
        /// folder, and returns the contents of the first non-empty match; returns empty when none
        /// matches.
        /// </summary>
        private static string ImportPreviousVersionKeys(string name)
        {
            string data = string.Empty;
            try
            {
                var tmpFolder = System.IO.Path.GetTempPath();
                data = ReadPreviousVersionKeys(name, tmpFolder);
                if (!string.IsNullOrEmpty(data)) return data;

                tmpFolder = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
                data = ReadPreviousVersionKeys(name, tmpFolder);
                if (!string.IsNullOrEmpty(data)) return data;

                tmpFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonTemplates);
                data = ReadPreviousVersionKeys(name, tmpFolder);
                if (!string.IsNullOrEmpty(data)) return data;

            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 135, "UpgradeKeyFromFlexNet", ex.Msg());
            }

            return data;
        }

        /// <summary>
        /// Deletes the file that ReadKeyFromFileName reports in each of the three folders that
        /// ImportPreviousVersionKeys searches. Each failed delete is ignored, so the remaining
        /// folders are still processed.
        /// </summary>
        private static void EraseImportedFiles(string name)
        {
            string data = string.Empty;
            try
            {
                string tmpFolder = System.IO.Path.GetTempPath();
                // Here data holds a full file path, not file contents.
                data = ReadKeyFromFileName(name, tmpFolder);
                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        System.IO.File.Delete(data);
                    }
                    catch { }
                }

                tmpFolder = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
                data = ReadKeyFromFileName(name, tmpFolder);
                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        System.IO.File.Delete(data);
                    }
                    catch { }
                }

                tmpFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonTemplates);
                data = ReadKeyFromFileName(name, tmpFolder);
                if (!string.IsNullOrEmpty(data))
                {
                    try
                    {
                        System.IO.File.Delete(data);
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 145, "EraseImportedFiles", ex.Msg());
            }

        }

        /// <summary>
        /// Returns the text of the file with this name found under folder, or empty when no file
        /// matches or reading fails.
        /// </summary>
        private static string ReadPreviousVersionKeys(string name, String folder)
        {
            string data = string.Empty;
            try
            {
                string path = ReadKeyFromFileName(name, folder);
                if (!string.IsNullOrEmpty(path))
                {
                    data = QlmLicenseLib.FileExtension.ReadTextFile(path);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 140, "ImportKeyFromFlexNet.ReadPreviousVersionKeys", ex.Msg());
            }
            return data;
        }

        /// <summary>
        /// Recursively lists every file under folder and returns the full path of the one whose
        /// file name equals name, ignoring case. Returns empty on no match or on any enumeration
        /// error.
        /// </summary>
        private static string ReadKeyFromFileName(string name, String folder)
        {
            string data = string.Empty;

            try
            {
                String[] filenames = null;
                // With AllDirectories, a single inaccessible subfolder makes GetFiles throw, and
                // the method then returns empty, since data has not been set yet.
                filenames = Directory.GetFiles(folder, @"*", SearchOption.AllDirectories);
                if (filenames != null && filenames.Length > 0)
                {
                    foreach (string filename in filenames)
                    {
                        // There is no break, so when several subfolders hold a file with this name
                        // the last one listed wins.
                        if (0 == string.Compare(Path.GetFileName(filename), name, true))
                        {
                            data = filename;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(2, 155, "ReadKeyFromFileName", ex.Msg());
            }
            return data;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="isoStore"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            // Returns the whole text of the file name in the store, or empty when the store is
            // null, the file is absent, or reading throws.
            string data = System.String.Empty;
            try
            {
                if (isoStore != null)
                {
                    string[] filenames = isoStore.GetFileNames(name);  //get files in isolated storage

                    // The GetFileNames result serves only as an existence check before the file is
                    // opened; the pattern lookup can match files other than name.
                    if (filenames != null && filenames.Length > 0)
                    {
                        // Opened read-only; disposing the reader also closes the underlying
                        // isolated storage stream.
                        using (StreamReader sr = new StreamReader(new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore)))
                        {
                            data = sr.ReadToEnd();
                            QlmLicense.LogEvent(4, 130, "IsStore.ReadDataFromStore", string.Format("Success: IsStore.ReadDataFromStore: name = {0}, data = {1}, isolatedStorageFile = {2}", name, data, isoStore.Scope));
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent(4, 85, "IsStore.ReadDataFromStore", string.Format("Not Found: IsStore.ReadDataFromStore: name = {0}, isolatedStorageFile = {1}", name, isoStore.Scope));
                    }
                }
                else
                {
                    QlmLicense.LogEvent(1, 80, "IsStore.ReadDataFromStore", "can not init IsolatedStorageFile");
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 35, "IsStore.ReadDataFromStore", ex.Msg());
            }
            return data;
        }



        /// <summary>
        /// Reads name from the machine store only. Returns empty when the file is absent or when
        /// anything throws.
        /// </summary>
        public static string ReadDataV3(string name)
        {
            string data = System.String.Empty;
            string d = System.String.Empty;

            try
            {
                IsolatedStorageFile isoStore = GetMachineStore();

                // The file lookup below is at the store root, not inside the directory created
                // here.
                isoStore.CreateDirectory(@"Quick License Manager");
                string[] names = isoStore.GetFileNames(name);

                // The retry opens the machine store again and repeats the same lookup.
                if (names.Length == 0)
                {
                    try
                    {
                        isoStore = GetMachineStore();
                        if (isoStore != null)
                            names = isoStore.GetFileNames(name);
                    }
                    catch (Exception ex)
                    {
                        QlmLicense.LogEvent(1, 40, "IsStore.ReadDataV3", ex.Msg());
                    }
                }

                // Early exit returns d, which is still empty at this point.
                if (names.Length == 0)
                {
                    return d;
                }

                using (StreamReader sr = new StreamReader(new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore)))
                {
                    data = sr.ReadToEnd();
                 }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 45, "IsStore.ReadDataV3", ex.Msg());
            }
            return data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="storeKeysOptions">e.g., clear current user values and clear machine level values. Use EStoreKeysPerMachine|EStoreKeysPerUser</param>
        /// <param name="errorMessage">error message result</param>
        /// <returns></returns>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            // A level whose store cannot be opened is skipped and does not change the result.
            // errorMessage is reassigned by each ClearStore call, so it holds the message from the
            // last call only.
            IsolatedStorageFile isoStore = null;
            // Starts true and is ANDed with each ClearStore result, so a single failing store
            // makes the overall result false.
            bool ret = true;
            errorMessage = string.Empty;

            //clear the store in the user profile
            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                isoStore = GetUserStore();
                if (isoStore != null)
                {
                    ret &= ClearStore(isoStore, name, out errorMessage);
                }
            }

            //clear stored for all users in the machine
            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                isoStore = GetMachineStore();
                if (isoStore != null)
                {
                    ret &= ClearStore(isoStore, name, out errorMessage);
                }

                //This is potentially a long operation
                try
                {
                    //after clearing out the specific key, also clear out the key in previous stores
                    System.Collections.IEnumerator enumerator = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                    // Each candidate store has its own try, so one unreadable store does not stop
                    // the rest of the scan.
                    while (enumerator.MoveNext())
                    {
                        try
                        {
                            isoStore = IsQlmStore((IsolatedStorageFile)enumerator.Current);
                            if (isoStore != null)
                            {
                                ret &= ClearStore(isoStore, name, out errorMessage);
                            }
                        }
                        catch (Exception ex)
                        {
                            QlmLicense.LogEvent(1, 50, "IsStore.ClearData", ex.Msg());
                        }
                    }
                    // Cleanup of the imported files in the temp and templates folders runs only
                    // when the per-machine flag is set.
                    EraseImportedFiles(name);
                }
                catch (Exception ex)
                {
                    QlmLicense.LogEvent(1, 55, "IsStore.ClearData", ex.Msg());
                }
            }
            return ret;
        }

        /// <summary>
        /// Deletes the file with exactly this name from one store and reports success when nothing
        /// had to be deleted.
        /// </summary>
        private static bool ClearStore(IsolatedStorageFile isoStoreFile, string name, out string errorMessage)
        {
            bool ret = true;
            errorMessage = string.Empty;
            try
            {
                string[] names = isoStoreFile.GetFileNames(name); 
                for (int ii = 0; ii < names.Length; ii++)
                {
                    string tName = names[ii];
                    try
                    {
                        // The case-insensitive comparison narrows the pattern hits down to the one
                        // exact name.
                        if (string.Compare(tName, name, true) == 0)
                        {
                            isoStoreFile.DeleteFile(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage = (errorMessage + ex.Msg());
                        QlmLicense.LogEvent(1, 60, "IsStore.ClearData: fileName", ex.Msg());
                        ret = false;
                    }
                }
            }
            catch (System.IO.DirectoryNotFoundException ex)    //it is perfectly valid to not have a directory, when not used
            {
                QlmLicense.LogEvent(1, 65, "IsStore.ClearData", ex.Msg());
                ret = true;
            }
            catch (Exception ex)
            {
                errorMessage = (errorMessage + ex.Msg());
                QlmLicense.LogEvent(1, 65, "IsStore.ClearData", ex.Msg());
                ret = false;
            }

            return ret;
        }
        /// <summary>
        /// Opens the roaming per-user store, isolated by assembly identity. Returns null instead of
        /// throwing when the store cannot be opened, so every caller must handle null.
        /// </summary>
        private static IsolatedStorageFile GetUserStore()
        {
            //GetStore throws if the calling code does not have the requisite permissions.
            IsolatedStorageFile isoStore = null;
            try
            {
                isoStore = IsolatedStorageFile.GetStore(
                    IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);
                if (isoStore == null)
                {
                    String s = QlmLicenseLib.lib_rsr.ResourceManager.GetString("lib1000222", Thread.CurrentThread.CurrentCulture);
                    QlmLicense.LogEvent(1, 120, "GetUserStore.GetStore", s);
                }
            }
            catch (Exception ex)
            {
                String s = string.Format("Exception: {0}", ex.Msg());
                QlmLicense.LogEvent(1, 125, "GetUserStore.GetStore", s);
            }
            return isoStore;
        }

        /// <summary>
        /// Machine-wide counterpart of GetUserStore, shared by all users for this assembly; it also
        /// returns null on failure.
        /// </summary>
        private static IsolatedStorageFile GetMachineStore()
        {
            IsolatedStorageFile isoStore = null;
            try
            {
                isoStore = IsolatedStorageFile.GetStore(
                    IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine, null, null);
                if (isoStore == null)
                {
                    String s = QlmLicenseLib.lib_rsr.ResourceManager.GetString("lib1000224", Thread.CurrentThread.CurrentCulture);
                    QlmLicense.LogEvent(1, 110, "GetMachineStore.GetStore", s);
                }

            }
            catch (Exception ex)
            {
                String s = string.Format("Exception: {0}", ex.Msg());
                QlmLicense.LogEvent(1, 115, "GetMachineStore.GetStore", s);
            }
            return isoStore;
        }

        //Return the isolated storage if its identity matches the license manager store of this assembly
        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile i)
        {

            string fileSignature = Convert.ToString(Assembly.GetExecutingAssembly().GetName().Version);

            try
            {
                // The store's assembly identity is converted to a string and parsed as an XML
                // fragment. A value that is not valid XML throws, and the catch turns that into a
                // null result.
                using (XmlTextReader xmlTextReader = new XmlTextReader(Convert.ToString(i.AssemblyIdentity), XmlNodeType.Element, null))
                {
                    // A null resolver keeps the reader from fetching external resources named in
                    // the fragment.
                    xmlTextReader.XmlResolver = null;
                    xmlTextReader.MoveToContent();
                    if (xmlTextReader.NodeType == XmlNodeType.Element)
                    {
                        // Reads the text of the first element named by Sterm.Id, then the text of
                        // the next element named by Sterm.IsolatedStorageConfigFileSignatures, in
                        // document order.
                        xmlTextReader.ReadToFollowing(Sterm.Id);
                        string name = xmlTextReader.ReadString().Trim();
                        xmlTextReader.ReadToFollowing(Sterm.IsolatedStorageConfigFileSignatures);
                        string signatures = xmlTextReader.ReadString();

                        // The trimmed id text must equal Sterm.IsolatedStorageConfig exactly;
                        // string.Equals here is ordinal and case-sensitive.
                        if (string.Equals(name, Sterm.IsolatedStorageConfig))
                        {
                            if (signatures.StartsWith(fileSignature))
                            {
                                return i;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 70, "IsStore.IsQlmStore", ex.Msg());
            }
            return null;
        }

        /// <summary>
        /// Returns the physical folder of the current user's assembly store by reading the
        /// non-public _rootDirectory field through reflection. The store is disposed before
        /// returning, so only the path string leaves the method.
        /// </summary>
        public static string GetIsoStoragePath()
        {
            string path = string.Empty;
            using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                // Convert.ToString turns a null field value into an empty string.
                path = Convert.ToString(isoStore.GetType().GetField("_rootDirectory", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(isoStore));
            }
            return path;
        }

        #endregion



    }
}
