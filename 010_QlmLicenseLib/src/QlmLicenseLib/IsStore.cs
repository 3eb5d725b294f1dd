using System;
using System.IO.IsolatedStorage;

using System.Collections;
using System.IO;
using System.Collections.Generic;

using System.Reflection;
using System.Xml;
using IsUtils;

namespace QlmLicenseLib
{
    public class IsStore
    {
        private const string LF_NAME_SPACE = "IsStore";
        #region Public methods
        /// <summary>
        /// Writes a licencekey or a prodid startup parameter. Updates the key if that name already exists.
        /// </summary>
        /// <param name="name">the name of the key or startup parameter.</param>
        /// <param name="data">The value to enter for this setting</param>
        /// <param name="storeKeyOption">Store in between these options:
        /// EStoreKeysPerUser - store key in the user level store
        /// EStoreKeysPerMachine - store key in machine level store</param>
        /// <param name="userLevelResult">False if writing to the user store failed.</param>
        /// <param name="machineLevelResult">False if writing to the machine store failed.</param>
        /// <param name="errorMessage">Error Message IF there are any errors. If there are no errors - it is an empty string.</param>
        /// <returns>True unless writing failed for both the user and the machine store</returns>
        public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            userLevelResult = true;
            machineLevelResult    = true;
            errorMessage = string.Empty;
            IsolatedStorageFile isoStore = null;

            // Write to the user store
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    // GetIsolatedStorageFileForUser returns null on failure rather than throwing;
                    // StoreKey then throws, and that failure is caught here and reported as a
                    // user-level failure.
                    isoStore = GetIsolatedStorageFileForUser();
                    StoreKey(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    // Messages are appended, so when both stores fail, errorMessage holds both
                    // reasons in user-then-machine order.
                    errorMessage += string.Format(StringResources.GetString(16579), ex.Message);
                    userLevelResult = false;

                    DiagnosticLog.Write(1, 5, StringResources.GetString(16562), errorMessage);
                }
            }

            // Write to the machine store
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    isoStore = GetIsolatedStorageFileForMachine();
                    StoreKey(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    errorMessage += string.Format(StringResources.GetString(16493), ex.Message);
                    machineLevelResult = false;

                    DiagnosticLog.Write(1, 10, StringResources.GetString(16562), errorMessage);
                }
            }

            // Succeeds if either requested store was written. If neither option flag is set, both
            // results stay true and this returns true without writing anything.
            return userLevelResult || machineLevelResult;
        }

        // Store the key
        private static void StoreKey(string name, string dataValue, IsolatedStorageFile isoStore)
        {
            // A null store comes from a failed GetStore call. Throwing here lets WriteData mark
            // that level as failed instead of writing nowhere.
            if (isoStore == null)
            {
                string errorMessage = string.Format(StringResources.GetString(17390), name, dataValue);
                DiagnosticLog.Write(1, 95, StringResources.GetString(17340), errorMessage);
                throw new Exception(errorMessage);
            }

            string message = string.Format(StringResources.GetString(17218), name, dataValue, isoStore.Scope.ToString());
            DiagnosticLog.Write(4, 100, StringResources.GetString(17340), message);

            // Remove all keys with this name
            string[] fileNames = isoStore.GetFileNames(name);

            if (fileNames != null && fileNames.Length > 0)
            {
                for (int i = 0; i < fileNames.Length; i++)
                {
                    try
                    {
                        // GetFileNames takes a search pattern, so the name could match other
                        // files; only an exact, case-insensitive match is deleted.
                        if (string.Compare(fileNames[i], name, true) == 0)
                            isoStore.DeleteFile(name);
                    }
                    catch (Exception ex)
                    {
                        string errorMessage = string.Format(StringResources.GetString(17213), fileNames[i], ex.Message);
                        DiagnosticLog.Write(1, 15, StringResources.GetString(17340), errorMessage);
                    }
                }
            }

            // Create a storedkey - write into the key here...
            try
            {
                // FileMode.CreateNew throws if a file with this name still exists, so a delete
                // above that failed makes the whole write fail and rethrow, not overwrite.
                using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(name, System.IO.FileMode.CreateNew, isoStore)))
                {
                    writer.WriteLine(dataValue);
                    message = string.Format(StringResources.GetString(16968), name, dataValue, isoStore.Scope.ToString());
                    DiagnosticLog.Write(4, 105, StringResources.GetString(17340), message);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 20, StringResources.GetString(17340), ex.Message);
                // Rethrown so WriteData can set the matching level result to false.
                throw;
            }
        }

        /// <summary>
        /// Reads an in license key entry from the store. Matches case on the name of the license key/ProdID parameter.
        /// This method will call ReadData(name, false, true)
        /// </summary>
        /// <param name="name">The name of the license key/prodid startup parameter.</param>
        /// <returns>The license key which was read from the store. If there was an error or the name was not found an empty string is read.</returns>
        public static string ReadData(string name)
        {
            return ReadData(name, false, true);
        }

        /// <summary>
        /// Reads an in license key entry from the store. Matches case on the name of the license key/ProdID parameter.
        /// </summary>
        /// <param name="name">The name of the license key/prodid startup parameter.</param>
        /// <param name="favorMachineLevelLicenseKey">Favor the machine level license key</param>
        /// <param name="readPreviousVersionKeys">Also look in the stores of previous versions</param>
        /// <returns>The license key which was read from the store. If there was an error or the name was not found an empty string is read.</returns>
        public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
        {
            string dataValue = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(name))
                {
                    DiagnosticLog.Write(1, 75, StringResources.GetString(30738), StringResources.GetString(31282));
                    return string.Empty;
                }

                IsolatedStorageFile isoStore = null;

                // Choose the user or machine level store first...
                if (favorMachineLevelLicenseKey)
                    isoStore = GetIsolatedStorageFileForMachine();
                else
                    isoStore = GetIsolatedStorageFileForUser();

                dataValue = ReadDataFromStore(isoStore, name);

                // Second chance to read from the other level if we have not found it already...
                if (string.IsNullOrEmpty(dataValue))
                {
                    // Has its own try so that a failure on the second level is logged and the
                    // previous-version lookup below still runs.
                    try
                    {
                        if (favorMachineLevelLicenseKey)
                            isoStore = GetIsolatedStorageFileForUser();
                        else
                            isoStore = GetIsolatedStorageFileForMachine();

                        dataValue = ReadDataFromStore(isoStore, name);
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLog.Write(1, 25, StringResources.GetString(30738), ex.Message);
                    }
                }

                if (string.IsNullOrEmpty(dataValue))
                {
                    // Previous-version lookup searches every machine-scope store recognised by
                    // IsQlmStore, then the older layout read by ReadDataV3.
                    if (readPreviousVersionKeys)
                    {
                        IEnumerator isoStores = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                        while (isoStores.MoveNext() == true)
                        {
                            isoStore = IsQlmStore((IsolatedStorageFile)isoStores.Current);
                            if (isoStore != null)
                            {
                                dataValue = ReadDataFromStore(isoStore, name);
                                
                                if (!String.IsNullOrEmpty(dataValue))
                                {
                                    break;
                                }
                            }
                        }

                        dataValue = ReadDataV3(name);
                        if (!String.IsNullOrEmpty(dataValue))
                        {
                            // A value found in the older layout is written back through StoreKey,
                            // so it can be found without this fallback on later reads.
                            StoreKey(name, dataValue, isoStore);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure ends here and yields the value found so far, often empty; callers
                // get no exception from this method.
                DiagnosticLog.Write(1, 30, StringResources.GetString(30738), ex.Message);
            }

            return dataValue;
        }

        /// <summary>
        /// Reads the value stored under the given name in the given isolated store.
        /// </summary>
        /// <param name="isoStore">The isolated store to read from.</param>
        /// <param name="name">The name of the license key/prodid startup parameter.</param>
        /// <returns>The stored value, or an empty string if it was not found.</returns>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            string dataValue = string.Empty;
            try
            {
                if (isoStore != null)
                {
                    // The existence check comes before opening, because FileMode.Open throws when
                    // the file is missing.
                    string[] fileNames = isoStore.GetFileNames(name);
                    if (fileNames != null && fileNames.Length > 0)
                    {
                        using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(name, System.IO.FileMode.Open, FileAccess.Read, isoStore)))
                        {
                            // ReadToEnd keeps the line break that StoreKey wrote with WriteLine,
                            // so the returned value ends with a newline.
                            dataValue = reader.ReadToEnd();
                            DiagnosticLog.Write(4, 130, StringResources.GetString(27826), string.Format(StringResources.GetString(27742), name, dataValue, isoStore.Scope.ToString()));
                        }
                    }
                    else
                    {
                        DiagnosticLog.Write(4, 85, StringResources.GetString(27826), string.Format(StringResources.GetString(27756), name, isoStore.Scope.ToString()));
                    }
                }
                else
                {
                    DiagnosticLog.Write(1, 80, StringResources.GetString(27826), StringResources.GetString(28547));
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 35, StringResources.GetString(27826), ex.Message);
            }

            return dataValue;
        }

        /// <summary>
        /// Reads a value written by an earlier version from the machine level store.
        /// </summary>
        /// <param name="name">The name of the license key/prodid startup parameter.</param>
        /// <returns>The stored value, or an empty string if it was not found.</returns>
        public static string ReadDataV3(string name)
        {
            string[] names = null;
            string value = string.Empty;
            IsolatedStorageFile isoStore;
            try
            {
                isoStore = GetIsolatedStorageFileForMachine();
                // CreateDirectory has no effect if the directory already exists.
                isoStore.CreateDirectory(StringResources.GetString(28418));
                names = isoStore.GetFileNames(name);
                // The machine store is fetched a second time and searched again only when the
                // first search found nothing.
                if (names.Length == 0)
                {
                    try
                    {
                        isoStore = GetIsolatedStorageFileForMachine();
                        if (isoStore != null)
                            names = isoStore.GetFileNames(name);
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLog.Write(1, 40, StringResources.GetString(28411), ex.Message);
                    }
                }

                // Returns empty rather than trying to open a file that is not there.
                if (names.Length == 0)
                {
                    return string.Empty;
                }

                using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(name, System.IO.FileMode.Open, FileAccess.Read, isoStore)))
                {
                    value = reader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 45, StringResources.GetString(28411), ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Clears all the license keys / prodids written to the Machine / User store. Matches case on the name of the license key/ProdID parameter.
        /// </summary>
        /// <param name="name">The name of the license key/prodid to delete.</param>
        /// <param name="storeKeysOptions">Store in between these options: EStoreKeysPerUser - user level store, EStoreKeysPerMachine - machine level store</param>
        /// <param name="errorMessage">Error Message IF there are any errors. If there are no errors - it is an empty string.</param>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            IsolatedStorageFile isoStore = null;
            // It is important the result becomes false if something fails.
            bool result = true;
            errorMessage = string.Empty;

            // If the user store cannot be opened, the method returns at once with result still
            // true and leaves the machine and earlier-version stores untouched.
            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser)
            {
                isoStore = GetIsolatedStorageFileForUser();
                if (isoStore == null)
                    return result;
                // errorMessage is an out parameter on each call, so after several stores it holds
                // only the message of the last store searched.
                result &= DeleteKeyFromStore(isoStore, name, out errorMessage);
            }

            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                isoStore = GetIsolatedStorageFileForMachine();
                if (isoStore != null)
                    result &= DeleteKeyFromStore(isoStore, name, out errorMessage);
            }

            // Besides the stores the options name, the key is always removed from every recognised
            // machine-scope store and from the older layout, whatever storeKeysOptions says.
            try
            {
                IEnumerator isoStores = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                while (isoStores.MoveNext() == true)
                {
                    // Per-store try, so one unreadable store does not stop deleting from the rest.
                    try
                    {
                        isoStore = IsQlmStore((IsolatedStorageFile)isoStores.Current);
                        if (isoStore != null)
                            result &= DeleteKeyFromStore(isoStore, name, out errorMessage);
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLog.Write(1, 50, StringResources.GetString(28169), ex.Message);
                    }
                }
                // The outcome of this call does not affect result.
                IsStoreUtils.ClearDataV3(name);
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 55, StringResources.GetString(28169), ex.Message);
            }

            // False if deleting failed in any store searched; a name that was never stored counts
            // as success.
            return result;
        }

        private static bool DeleteKeyFromStore(IsolatedStorageFile store, string name, out string errorMessage)
        {
            var success = true;
            errorMessage = string.Empty;

            try
            {
                string[] fileNames = store.GetFileNames(name);
                for (int i = 0; i < fileNames.Length; i++)
                {
                    try
                    {
                        if (string.Compare(fileNames[i], name, true) == 0)
                            store.DeleteFile(name);
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                        DiagnosticLog.Write(1, 60, StringResources.GetString(28217), ex.Message);
                        success = false;
                    }
                }
            }
            catch (System.IO.DirectoryNotFoundException ex)
            {
                // Ignore isolated store directory not found
                DiagnosticLog.Write(1, 65, StringResources.GetString(28217), ex.Message);
                success = true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                DiagnosticLog.Write(1, 65, StringResources.GetString(28217), ex.Message);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Returns a System.IO.IsolatedStorage.IsolatedStorageFile member for the current appdomain application.
        /// This is used to store information required by QlmLicenseLib.dll in order to validate a license key.
        /// The scope of this IsolatedStorageFile is User + Assemnbly + Roaming
        /// </summary>
        /// <returns>An isolated storage file</returns>
        private static IsolatedStorageFile GetIsolatedStorageFileForUser()
        {
            IsolatedStorageFile isoStore = null;

            try
            {

                // Roaming user scope: the value follows the user profile across machines. Any
                // failure is logged and gives null.
                isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming, null, null);

                if (isoStore == null)
                {
                    string message = string.Format(StringResources.GetString(26999));
                    DiagnosticLog.Write(1, 120, StringResources.GetString(26929), message);
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.GetString(26765), ex.Message);
                DiagnosticLog.Write(1, 125, StringResources.GetString(26929), message);
            }
            return isoStore;
        }

        /// <summary>
        /// Returns a System.IO.IsolatedStorage.IsolatedStorageFile member for the current appdomain application.
        /// The scope of this IsolatedStorageFile is Assembly + Machine
        /// </summary>
        /// <returns>An isolated storage file</returns>
        private static IsolatedStorageFile GetIsolatedStorageFileForMachine()
        {
            IsolatedStorageFile isoStore = null;

            try
            {
                // Machine scope is shared by all users of the machine, so a key written here is
                // seen by every account that runs the assembly.
                isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine, null, null);

                if (isoStore == null)
                {
                    string message = string.Format(StringResources.GetString(27611));
                    DiagnosticLog.Write(1, 110, StringResources.GetString(25928), message);
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(StringResources.GetString(40398), ex.Message);
                DiagnosticLog.Write(1, 115, StringResources.GetString(25928), message);
            }
            return isoStore;
        }

        /// <summary>
        /// Is this store a QlmStore
        /// </summary>
        /// <param name="isoStore">The isolated store to check</param>
        /// <returns>The store if it matches, otherwise null</returns>
        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile isoStore)
        {
            string type = string.Empty;
            string value = string.Empty;
            // Computed once per call, before the try, so an exception here reaches the caller and
            // is not logged.
            var appName = StringConverter.ConvertToString(PublicKeyProvider.GetPublicKey(AssemblyInfoProvider.GetAssemblyName(Assembly.GetExecutingAssembly())));

            try
            {
                // The store is recognised from XML content read from it: a type element and a
                // value element, in that order.
                XmlTextReader xtr = XmlUtils.GetTextReaderForString(StringConverter.ConvertToString(IsolatedStorageFileUtils.ReadAllText(isoStore)), XmlNodeType.Element, null);

                XmlUtils.Read(xtr);
                if (XmlUtils.NodeType(xtr) == XmlNodeType.Element)
                {
                    XmlUtils.AdvanceToStartNode(xtr, StringResources.GetString(40345));
                    type = StringConverter2.ConvertToString(XmlUtils.ReadElementContentAsString(xtr));

                    XmlUtils.AdvanceToStartNode(xtr, StringResources.GetString(40830));
                    value = XmlUtils.ReadElementContentAsString(xtr);

                    // The store is returned only when the type matches and the value matches the
                    // public key of this assembly; anything else, including unreadable content,
                    // gives null.
                    if (StringContainsChecker.Contains(type, StringResources.GetString(40808)))
                    {
                        if (DataSetFileSaver.Matches(value, appName))
                        {
                            return isoStore;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 70, StringResources.GetString(40733), ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Gets the IsoStoragepath for this IsolatedStorageFile
        /// </summary>
        /// <returns>The path of the isolated store</returns>
        public static string GetIsoStoragePath()
        {
            var path = String.Empty;
            IsolatedStorageFile isoStore = IsStoreUtils.GetIsolatedStorageInMachineStorePlus();
            try
            {
                // The path is read by reflection from an instance property, public or not, on the
                // store object. An unknown property name throws here, and the store is still
                // disposed in finally.
                path = StringConverter.ConvertToString(isoStore.GetType().GetProperty(StringResources.GetString(40745), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(isoStore, null));
            }
            finally
            {
                if (isoStore != null) isoStore.Dispose();
            }
            return path;
        }
        #endregion

    }
}
