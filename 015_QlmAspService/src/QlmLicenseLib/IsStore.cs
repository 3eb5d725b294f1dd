using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// All members are static and keep no state between calls. Every key maps to a file of the same
    /// name inside an isolated store.
    /// </summary>
    public class IsStore
    {
        const string SrcFile = "IsStore";

        /// <summary>
        ///                         Writes the '<paramref name="data"/>' string to storage
        ///                         associated with the '<paramref name="name"/>' key.
        ///
        ///                         The library does not encrypt or decrypt the data.  To place
        ///                         encrypted data in the store, the methods must be wrapped
        ///                         in an encryption and decryption shell.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="storeKeyOption">
        /// 			Indicates where the data is to be stored--just for the current
        /// 			user or more globally.
        /// </param>
        /// <param name="userLevelResult"></param>
        /// <param name="machineLevelResult"></param>
        /// <param name="errorMessage">
        /// 			A reference to the error messages that are raised if any.
        /// </param>
        /// <returns>
        /// 			This method returns a boolean value to determine if the method is
        /// 			successful or not.
        /// </returns>
        public static bool WriteData(
            string name, string data
            , EStoreKeysOptions storeKeyOption
            , out bool userLevelResult
            , out bool machineLevelResult
            , out string errorMessage)
        {
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = String.Empty;
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser)
                == EStoreKeysOptions.EStoreKeysPerUser)
            {
                try
                {
                    IsolatedStorageFile isoStore = IsolatedStorageUser();
                    WriteData(name, data, isoStore);
                }
                catch (Exception err)
                {
                    // Messages from both scopes are appended to the same string, so a caller that
                    // sees a false flag can read the reasons for both.
                    errorMessage = String.Concat(
                        errorMessage
                        , String.Format(StringDecoder.GetMessage(304926)
                        , err.Message));
                    Log.WriteLine(1, 5, StringDecoder.GetMessage(304991), errorMessage);
                    userLevelResult = false;
                }
            }
            if ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine)
                == EStoreKeysOptions.EStoreKeysPerMachine)
            {
                try
                {
                    IsolatedStorageFile isoStore = IsolatedStorageMachine();
                    WriteData(name, data, isoStore);
                }
                catch (Exception err)
                {
                    errorMessage = String.Concat(
                        errorMessage
                        , String.Format(StringDecoder.GetMessage(305023)
                        , err.Message));
                    Log.WriteLine(
                        1
                        , 10
                        , StringDecoder.GetMessage(304991)
                        , errorMessage);
                    machineLevelResult = false;
                }
            }
            // The result is true when at least one selected scope succeeded or was never
            // attempted. With neither flag set, nothing is written and the method returns true
            // with an empty message.
            return userLevelResult || machineLevelResult;
        }

        /// <summary>
        ///                         Writes the given string <paramref name="data"/>
        ///                         to the given store and associates its value
        ///                         with the '<paramref name="name"/>' key.
        ///
        ///                         The library does not encrypt or decrypt the data.  To place
        ///                         encrypted data in the store, the methods must be wrapped
        ///                         in an encryption and decryption shell.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="isoStore">
        /// 			The isolated storage the data is written to.
        /// </param>
        static void WriteData(string name, string data, IsolatedStorageFile isoStore)
        {
            // A null store comes from a failed GetStore call. It is reported as an exception so
            // the public overload records it as a failed scope.
            if (isoStore is null)
            {
                string errorMessage = String.Format(StringDecoder.GetMessage(303204), name, data);
                Log.WriteLine(1, 95, StringDecoder.GetMessage(303255), errorMessage);
                throw new Exception(errorMessage);
            }
            string message = String.Format(StringDecoder.GetMessage(303340), name, data, isoStore.Scope
	           );
	       Log.WriteLine(4, 100, StringDecoder.GetMessage(303255), message);

            /*
             * Remove the file that is already stored under the key, so that
             * the new value can be created in its place.
             */
            string[] fileNames = isoStore.GetFileNames(name);
            foreach (string storedFileName in fileNames)
            {
                try
                {
                    // GetFileNames treats the key as a search pattern, so the listed names are
                    // compared to the key before deleting. A key that holds wildcards could list
                    // more than one file.
                    if (0 == String.Compare(storedFileName, name, true))
                    {
                        // The key itself is passed to the delete rather than the listed name. The
                        // case-insensitive match still removes the file when its stored name
                        // differs only in case.
                        isoStore.DeleteFile(name);
                    }
                }
                catch (Exception anError)
                {
                    string errorMessage = String.Format(
                        StringDecoder.GetMessage(305456), storedFileName, anError.Message);
                    Log.WriteLine(
                        1
                        , 15
                        , StringDecoder.GetMessage(303255)
                        , errorMessage);
                }
            }
            try
            {
                // The stream uses FileMode.CreateNew, so it throws if a file with the key still
                // exists. This is why the loop above must delete it first; a failed delete there
                // is only logged, and this line then raises the error.
                using (StreamWriter fileWriter = new StreamWriter(
                    new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore)))
                {
                    fileWriter.Write(data);
                    message = String.Format(StringDecoder.GetMessage(305573), name, data
                , isoStore.Scope);
                    Log.WriteLine(
                        4
                        , 105
                        , StringDecoder.GetMessage(303255)
                        , message);
                }
            }
            catch (Exception anError)
            {
                Log.WriteLine(1, 20, StringDecoder.GetMessage(303255)
                    , anError.Message);
                // The writer failure is logged here and rethrown, so the public WriteData turns it
                // into a false result for that scope.
                throw;
            }
        }

        /// <summary>
        ///                         Reads the value out from the '<paramref name="name"/>'
        ///                         key from the isolated storage for the User and then for
        ///                         the Machine.
        ///
        ///                         The library does not encrypt or decrypt the data.  To place
        ///                         encrypted data in the store, the methods must be wrapped
        ///                         in an encryption and decryption shell.
        /// </summary>
        /// <param name="name">The key name that is stored in the key</param>
        /// <returns>The string stored in the key</returns>
        public static string ReadData(string name)
        {
            return ReadData(name, false, true);
        }

        /// <summary>
        /// Reads the value out from the '<paramref name="name"/>' key from the isolated storage
        /// for the User and then for the Machine, or the other way round.
        ///
        /// The library does not encrypt or decrypt the data.  To place
        /// encrypted data in the store, the methods must be wrapped
        /// in an encryption and decryption shell.
        /// </summary>
        /// <param name="name">The key name that is stored in the key</param>
        /// <param name="favorMachineLevelLicenseKey">
        /// 			Indicates if the reader must check the machine level key first or the
        /// 			user level key first.
        /// </param>
        /// <param name="readPreviousVersionKeys">
        /// 			Indicates if the code should also search the other machine stores and
        /// 			the data files of previous versions.
        /// </param>
        /// <returns>The string stored in the key</returns>
        public static string ReadData(string name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
        {
            string data;
            data = String.Empty;
            try
            {
                //
                // Valid file name?
                if (String.IsNullOrEmpty(name))
                {
                    // A null or empty key returns an empty string without touching any store.
                    data = String.Empty;
                    Log.WriteLine(1, 75, StringDecoder.GetMessage(305923), StringDecoder.GetMessage(350321));
                    return data;
                }
                IsolatedStorageFile isoStore;
                isoStore = null;

                // The preferred scope is read first; the other scope is only tried when the first
                // read yields null or an empty string. An empty stored value therefore counts as
                // missing and triggers the fallback.
                bool favorPerMachineKeys = favorMachineLevelLicenseKey;
                if (favorPerMachineKeys)
                {
                    isoStore = IsolatedStorageMachine();
                }
                else
                {
                    isoStore = IsolatedStorageUser();
                }

                data = ReadDataFromStore(isoStore, name);
                if (String.IsNullOrEmpty(data))
                {
                    try
                    {
                        // Reverse the order of the stores vs. the order that is defined for the read...
                        if (favorPerMachineKeys)
                        {
                            isoStore = IsolatedStorageUser();
                        }
                        else
                        {
                            isoStore = IsolatedStorageMachine();
                        }
                        data = ReadDataFromStore(isoStore, name);
                    }
                    catch (Exception e)
                    {
                        // A failure in the second scope is only logged, so the previous-version
                        // search below still runs.
                        Log.WriteLine(1, 25, StringDecoder.GetMessage(305923), e.Message);
                    }
                }

                // The enumeration and the data files are only searched when
                // readPreviousVersionKeys is true; the single-argument overload always passes true
                // and prefers the user scope.
                if (String.IsNullOrEmpty(data) && readPreviousVersionKeys)
                {
                    //
                    // Attempt to read the settings from all isolated storages of the
                    // machine.  The license key may be published for server licenses.
                    IEnumerator anEnumerator = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                    while (anEnumerator.MoveNext())
                    {
                        // Only stores that pass the identity check are read; every other
                        // assembly's store yields null and is skipped, and the first non-empty
                        // value ends the loop.
                        isoStore = IsQlmStore((IsolatedStorageFile)anEnumerator.Current);
                        if (isoStore != null)
                        {
                            data = ReadDataFromStore(isoStore, name);
                            if (!String.IsNullOrEmpty(data))
                            {
                                break;
                            }
                        }
                    }

                    if (String.IsNullOrEmpty(data))
                    {
                        //
                        // Read the value from a data file and move it to the store.
                        data = ReadDataFromFile(name);
                        if (!String.IsNullOrEmpty(data))
                        {
                            // The value found in a data file is written into this assembly's
                            // store of the preferred scope, so the next read finds it in
                            // a store without touching the folders again. Any failure here is
                            // caught by the outer handler and the data already read is still
                            // returned.
                            WriteData(name, data, favorPerMachineKeys ? IsolatedStorageMachine() : IsolatedStorageUser());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure ends in an empty or partial result being returned, so callers must
                // treat an empty string as not found rather than expect an exception.
                Log.WriteLine(1, 30, StringDecoder.GetMessage(305923), e.Message);
            }
            return data;
        }

        /// <summary>
        /// 			Reads the data file named after the key from the standard
        /// 			data locations.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        static string ReadDataFromFile(string name)
        {
            string data = String.Empty;
            try
            {
                String aDirectory;
                // The three folders are tried in this fixed order and the first non-empty file
                // content wins. The environment variables are expanded at call time, so the
                // folders depend on the running account.
                aDirectory = Environment.ExpandEnvironmentVariables(StringDecoder.GetMessage(350504));
                data = ReadDataFromDirectory(name, aDirectory);
                if (!String.IsNullOrEmpty(data))
                {
                    return data;
                }
                aDirectory = Environment.ExpandEnvironmentVariables(StringDecoder.GetMessage(345506));
                data = ReadDataFromDirectory(name, aDirectory);
                if (!String.IsNullOrEmpty(data))
                {
                    return data;
                }
                aDirectory = Environment.ExpandEnvironmentVariables(StringDecoder.GetMessage(345567));
                data = ReadDataFromDirectory(name, aDirectory);
                if (!String.IsNullOrEmpty(data))
                {
                    return data;
                }
            }
            catch (Exception e)
            {
                Log.WriteLine(
                    1
                    , 135
                    , StringDecoder.GetMessage(345586)
                    , e.Message);
            }
            return data;
        }

        /// <summary>
        /// 			Deletes the data files named after the key from the standard
        /// 			data locations.
        /// </summary>
        /// <param name="name"></param>
        static void DeleteDataFiles(string name)
        {
            string fileName = String.Empty;
            try
            {
                // All three folders are searched and any matching file is deleted. A failed delete
                // is ignored, so one locked file does not stop the other folders from being
                // cleared.
                string aDirectory = Environment.ExpandEnvironmentVariables(StringDecoder.GetMessage(347654));
                fileName = FindDataFile(name, aDirectory);
                if (!String.IsNullOrEmpty(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
                aDirectory = Environment.ExpandEnvironmentVariables(StringDecoder.GetMessage(347703));
                fileName = FindDataFile(name, aDirectory);
                if (!String.IsNullOrEmpty(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
                aDirectory = Environment.ExpandEnvironmentVariables(StringDecoder.GetMessage(347789));
                fileName = FindDataFile(name, aDirectory);
                if (!String.IsNullOrEmpty(fileName))
                {
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception e)
            {
                Log.WriteLine(1, 145, StringDecoder.GetMessage(347819), e.Message);
            }
        }

        /// <summary>
        /// 			Reads the content of the data file named after the key
        /// 			found under the given directory.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        static string ReadDataFromDirectory(string name, string directory)
        {
            string data = String.Empty;
            try
            {
                string fileName = FindDataFile(name, directory);
                if (!String.IsNullOrEmpty(fileName))
                {
                    data = File.ReadAllText(fileName);
                }
            }
            catch (Exception e)
            {
                Log.WriteLine(1, 140, StringDecoder.GetMessage(347836), e.Message);
            }
            return data;
        }

        /// <summary>
        /// 			Searches the given directory and its subdirectories for the
        /// 			data file named after the key.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="directory"></param>
        /// <returns>The full path of the file or an empty string</returns>
        static string FindDataFile(string name, string directory)
        {
            string result = String.Empty;
            try
            {
                // The search covers every subdirectory. When several files match the key, the last
                // one listed is returned, and the enumeration order of Directory.GetFiles is not
                // defined.
                string[] fileNames = Directory.GetFiles(directory, StringDecoder.GetMessage(347851), SearchOption.AllDirectories);
                if (fileNames != null && fileNames.Length > 0)
                {
                    foreach (string fileName in fileNames)
                    {
                        // The match is on the file name only and ignores case, so the folder that
                        // holds the file does not matter.
                        if (String.Compare(Path.GetFileName(fileName), name, true) == 0)
                        {
                            result = fileName;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A missing or unreadable folder ends up here and yields an empty path, which
                // callers treat as no file.
                Log.WriteLine(2, 155, StringDecoder.GetMessage(347865), e.Message);
            }
            return result;
        }

        /// <summary>
        /// 			Reads the value stored under the '<paramref name="name"/>' key
        /// 			from the given isolated storage.
        /// </summary>
        /// <param name="isoStore"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            string data = String.Empty;
            try
            {
                if (isoStore is not null)
                {
                    // The key is passed as a search pattern, and any listed file leads to opening
                    // the key by name. A null store or a missing file is logged and returns an
                    // empty string.
                    string[] fileNames = isoStore.GetFileNames(name);
                    if (fileNames != null && fileNames.Length > 0)
                    {
                        using (StreamReader fileReader = new StreamReader(
                            new IsolatedStorageFileStream(
                            name, FileMode.Open, FileAccess.Read, isoStore)))
                        {
                            data = fileReader.ReadToEnd();
                            Log.WriteLine(
                                4
                                , 130
                                , StringDecoder.GetMessage(347880)
                                , String.Format(
                                    StringDecoder.GetMessage(347913), new object[] { name, data, isoStore.Scope}));
                            // Returning from inside the using block still disposes the reader and
                            // the stream before the caller sees the data.
                            return data;
                        }
                    }
                    Log.WriteLine(
                        4
                        , 85
                        , StringDecoder.GetMessage(347880)
                        , String.Format(StringDecoder.GetMessage(346264), name, isoStore.Scope));
                }
                else
                {
                    Log.WriteLine(1, 80, StringDecoder.GetMessage(347880), StringDecoder.GetMessage(346311));
                }
            }
            catch (Exception e)
            {
                Log.WriteLine(1, 35, StringDecoder.GetMessage(347880), e.Message);
            }
            return data;
        }

        /// <summary>
        ///                         Reads data as a string that is contained
        ///                         under a key in the machine store.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadDataV3(string name)
        {
            string data;
            data = String.Empty;
            try
            {
                IsolatedStorageFile isoStore;
                isoStore = IsolatedStorageMachine();
                // The directory is created in the machine store before the lookup. If this call or
                // the store lookup throws, the outer catch logs it and returns an empty string.
                isoStore.CreateDirectory(StringDecoder.GetMessage(346369));
                string[] fileNames;
                fileNames = isoStore.GetFileNames(name);
                if (fileNames.Length == 0)
                {
                    try
                    {
                        isoStore = IsolatedStorageMachine();
                        if (isoStore != null)
                        {
                            fileNames = isoStore.GetFileNames(name);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.WriteLine(1, 40, StringDecoder.GetMessage(346371), e.Message);
                    }
                }
                // With no matching file, an empty string is returned before any stream is opened.
                if (fileNames.Length == 0)
                {
                    return String.Empty;
                }
                using (StreamReader fileReader = new StreamReader(
                    new IsolatedStorageFileStream(
                    name, FileMode.Open, FileAccess.Read, isoStore)))
                {
                    data = fileReader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                Log.WriteLine(1, 45, StringDecoder.GetMessage(346371), e.Message);
            }
            return data;
        }

        /// <summary>
        /// 			This method attempts to remove a store, independent
        /// 			the nature of the store (user vs. machine).
        /// </summary>
        /// <param name="name"></param>
        /// <param name="storeKeysOptions"></param>
        /// <param name="errorMessage">
        /// 			This is the place where the error message is placed and returned
        /// 			to the calling function.
        /// </param>
        /// <returns>
        /// 			True if the store operation was successful and false otherwise...
        /// </returns>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            IsolatedStorageFile isoStore;
            bool result;
            errorMessage = String.Empty;

            // Clears both the machine and the user store isolated storage keys.
            isoStore = null;
            result = true;
            if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser)
                == EStoreKeysOptions.EStoreKeysPerUser)
            {
                isoStore = IsolatedStorageUser();
                if (isoStore != null)
                {
                    // Each call replaces errorMessage, so when several stores fail, only the text
                    // from the last store that was cleared reaches the caller. The result is
                    // combined with &=, so a single failure makes the overall result false.
                    result &= ClearData(isoStore, name, out errorMessage);
                }
            }

	   if ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine)
		  == EStoreKeysOptions.EStoreKeysPerMachine)
	   {
		  isoStore = IsolatedStorageMachine();
		  if (isoStore != null)
		  {
			 result &= ClearData(isoStore, name, out errorMessage);
		  }
	   }
            try
            {
                // Beyond the selected scopes, every machine store that passes the identity check
                // is cleared as well, whatever options were passed. The data files are then
                // deleted, so a later ReadData cannot restore the value from them.
                IEnumerator appKeys = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                while (appKeys.MoveNext())
                {
                    try
                    {
                        isoStore = IsQlmStore((IsolatedStorageFile)appKeys.Current);
                        if (isoStore != null)
                        {
                            result &= ClearData(isoStore, name, out errorMessage);
                        }
                    }
                    catch (Exception e)
                    {
                        Log.WriteLine(
                            1
                            , 50
                            , StringDecoder.GetMessage(346461)
                            , e.Message);
                    }
                }
                DeleteDataFiles(name);
            }
            catch (Exception e)
            {
                Log.WriteLine(
                    1
                    , 55
                    , StringDecoder.GetMessage(346461)
                    , e.Message);
            }

            return result;
        }

        /// <summary>
        /// 			Clears the value from the storage, if it exists.
        /// </summary>
        /// <param name="isoStore"></param>
        /// <param name="name"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        static bool ClearData(IsolatedStorageFile isoStore, string name, out string errorMessage)
        {
            bool result;
            result = true;
            errorMessage = String.Empty;
            try
            {
                string[] fileNames;
                fileNames = isoStore.GetFileNames(name);
                foreach (string fileName in fileNames)
                {
                    try
                    {
                        // As in the write path, only an exact case-insensitive match is deleted,
                        // because the key is also used as a search pattern.
                        if (String.Compare(fileName, name, true) == 0)
                        {
                            isoStore.DeleteFile(name);
                        }
                    }
                    catch (Exception e)
                    {
                        errorMessage = String.Concat(errorMessage, e.Message);
                        Log.WriteLine(1, 60, StringDecoder.GetMessage(346951), e.Message);
                        result = false;
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                Log.WriteLine(1, 65, StringDecoder.GetMessage(346951), e.Message);
                result = true;
            }
            catch (Exception e)
            {
                errorMessage = String.Concat(errorMessage, e.Message);
                Log.WriteLine(1, 65, StringDecoder.GetMessage(346951), e.Message);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 			Returns the roaming user isolated storage of the assembly,
        /// 			or null if it cannot be obtained.
        /// </summary>
        static IsolatedStorageFile IsolatedStorageUser()
        {
            IsolatedStorageFile isoStore;
            isoStore = null;
            try
            {
                // The user store is scoped by user, assembly and roaming, so it is tied to this
                // assembly and follows a roaming profile. Errors are logged and null is returned;
                // callers must check for null.
                isoStore = IsolatedStorageFile.GetStore(
                    IsolatedStorageScope.User
                    | IsolatedStorageScope.Assembly
                    | IsolatedStorageScope.Roaming
                    , null, null);
                if (isoStore is null)
                {
                    string message = String.Format(StringDecoder.GetMessage(346978));
                    Log.WriteLine(1, 120, StringDecoder.GetMessage(347114), message);
                }
            }
            catch (Exception e)
            {
                string message = String.Format(StringDecoder.GetMessage(347123), e.Message);
                Log.WriteLine(1, 125, StringDecoder.GetMessage(347114), message);
            }
            return isoStore;
        }
        static IsolatedStorageFile IsolatedStorageMachine()
        {
            IsolatedStorageFile isoStore;
            isoStore = null;
            try
            {
                // The machine store is shared by all users for this assembly. On failure, null is
                // returned after logging, the same as for the user store.
                isoStore = IsolatedStorageFile.GetStore(IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine, null, null);
                if (isoStore is null)
                {
                    string message = String.Format(StringDecoder.GetMessage(357529));
                    Log.WriteLine(1, 110, StringDecoder.GetMessage(357568), message);
                }
            }
            catch (Exception e)
            {
                string message = String.Format(StringDecoder.GetMessage(357773), e.Message);
                Log.WriteLine(1, 115, StringDecoder.GetMessage(357568), message);
            }
            return isoStore;
        }
        /// <summary>
        ///						Checks the identity of the isolated storage file to see
        /// 					if it belongs to this product.  Otherwise, the routine
        /// 					just returns null.
        /// </summary>
        /// <param name="aStore">
        /// 					This parameter holds a reference to the isolated storage file
        /// 					that is to be checked.</param>
        /// <returns></returns>
        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile aStore)
        {
            string extension;
            extension = null;
            string isvValue;
            isvValue = null;
            string aValue = Assembly.GetExecutingAssembly().GetName().Name;
            try
            {
                XmlTextReader xmlReader;
                // The store's assembly identity is converted to a string and parsed as an XML
                // fragment. The resolver is cleared so the parser fetches no external resources.
                xmlReader = new XmlTextReader(Convert.ToString(aStore.AssemblyIdentity), XmlNodeType.Element, null);
                xmlReader.XmlResolver = null;
                xmlReader.Read();
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    // The first element gives a file name whose extension is compared first; the
                    // second element's text must then equal the name of the executing assembly.
                    // Both comparisons are case-sensitive.
                    xmlReader.ReadToFollowing(StringDecoder.GetMessage(357816));
                    extension = Path.GetExtension(xmlReader.ReadElementContentAsString());
                    xmlReader.ReadToFollowing(StringDecoder.GetMessage(357930));
                    isvValue = xmlReader.ReadElementContentAsString();
                    if (String.Equals(extension, StringDecoder.GetMessage(357821)))
                    {
                        if (Equals(isvValue, aValue))
                        {
                            return aStore;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An identity that does not parse, or a missing element, is logged and treated as
                // a foreign store, so null is returned.
                Log.WriteLine(1, 70, StringDecoder.GetMessage(357947), e.Message);
            }
            return null;
        }

        /// <summary>
        /// 					Returns the path of the user isolated storage.
        /// </summary>
        public static String GetIsoStoragePath()
        {
            string path;
            path = String.Empty;
            IsolatedStorageFile store;
            // This store is obtained outside the try, so a failure to get it propagates to the
            // caller. Only later errors pass through the finally block, which disposes the store.
            store = IsolatedStorageFile.GetUserStoreForAssembly();
            try
            {
                Type t;
                t = store.GetType();
                PropertyInfo pi;
                // The path is read by reflection from a property that may be non-public. If the
                // property is not found, pi is null and GetValue throws; the exception propagates
                // after the store is disposed.
                pi = t.GetProperty(StringDecoder.GetMessage(357958), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                object result;
                result = pi.GetValue(store, null);
                path = Convert.ToString(result);
                return path;
            }
            finally
            {
                if (store is not null)
                {
                    store.Dispose();
                }
            }
        }
    }
}
