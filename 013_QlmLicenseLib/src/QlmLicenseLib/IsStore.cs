/*
 * Reads, writes and clears a named license data file in isolated storage, with fallbacks across
 * several stores and legacy folders. WriteData passes the data to HolderNode062.acah once for each
 * level selected by EStoreKeysOptions. Readers try a preferred store, then the complementary one,
 * then every machine-scope store that HolderNode073.acbd accepts, then legacy folders, and copy a
 * found value back into a store. ClearData and ClearLegacyData remove the same name from those
 * places. Most methods catch and log their own exceptions and return empty or false, while
 * WriteToStore logs and rethrows.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.IO;
using System.IO.IsolatedStorage;

namespace QlmLicenseLib
{
    public class IsStore
    {
        private const string ClassName = "IsStore";

        /// <summary>
        /// Write the license key to the isolated storage file
        /// </summary>
        /// <param name="name">The name of the file where the data will be stored</param>
        /// <param name="data">The data to store</param>
        public static bool WriteData(String name, String data, EStoreKeysOptions storeKeyOption,
            out bool userLevelResult, out bool machineLevelResult, out String errorMessage)
        {
            // Both results start true, so a level that the options do not request reports success.
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = String.Empty;

            // Each level is tested with its own mask, so both, either or neither block may run.
            bool fStorePerUser = ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser);
            if (fStorePerUser)
            {
                // Store the data to the user's local store
                IsolatedStorageFile isoStore = null;
                try
                {
                    // The per-user block has its own try, so a failure here is recorded and the
                    // machine-level block below still runs.
                    isoStore = HolderNode061.acaf();
                    HolderNode062.acah(name, data, isoStore);
                }
                catch (Exception e)
                {
                    // Messages are appended rather than assigned, so when both levels fail
                    // errorMessage carries the user failure followed by the machine failure.
                    errorMessage = StringConcatenator.vms(errorMessage,
                                                          MessageFormatter2.viu(StringTable.uza(34730), ExceptionFormatter.viw(e)));
                    userLevelResult = false;

                    Logger3.aatx(1, 5, StringTable.uza(34548), errorMessage);
                }
            }

            // A machine-level failure only clears machineLevelResult and leaves any per-user
            // success in place.
            bool fStorePerMachine = ((storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine);
            if (fStorePerMachine)
            {
                // store the data to the machine store
                IsolatedStorageFile isoStore = null;
                try
                {
                    isoStore = HolderNode063.acaj();
                    HolderNode062.acah(name, data, isoStore);
                }
                catch (Exception e)
                {
                    errorMessage = StringConcatenator.vms(errorMessage,
                                                          MessageFormatter2.viu(StringTable.uza(34481), ExceptionFormatter.viw(e)));
                    machineLevelResult = false;

                    Logger3.aatx(1, 10, StringTable.uza(34548), errorMessage);
                }
            }

            // The call counts as successful when either level result is still true.
            return userLevelResult || machineLevelResult;
        }

        /// <summary>
        /// Unlike the readers, a null store or a failed write is logged and then thrown to the
        /// caller.
        /// </summary>
        private static void WriteToStore(String name, String data, IsolatedStorageFile isoStore)
        {
            if (isoStore == null)
            {
                String message = MessageFormatter4.vxo(StringTable.uza(34956), name, data);
                Logger3.aatx(1, 95, StringTable.uza(35647), message);
                throw ExceptionFactory4.wea(message);
            }

            String trace = MessageFormatter.via(StringTable.uza(35623), name, data, HolderNode064.acal(isoStore).ToString());
            Logger3.aatx(4, 100, StringTable.uza(35647), trace);

            // Every name the lookup returns for this store is compared against the requested name
            // before the new file is created.
            String[] fileNames = HolderNode065.acan(isoStore, name);
            foreach (String fileName in fileNames)
            {
                // Each removal has its own try, so one failing entry is logged and the remaining
                // names are still processed.
                try
                {
                    bool fSameName = StringComparer.voe(fileName, name, true) == 0;
                    if (fSameName)
                    {
                        HolderNode066.acap(isoStore, name);
                    }
                }
                catch (Exception x)
                {
                    String error = MessageFormatter4.vxo(StringTable.uza(35836), fileName, ExceptionFormatter.viw(x));
                    Logger3.aatx(1, 15, StringTable.uza(35647), error);
                }
            }

            try
            {
                // FileMode.CreateNew throws IOException when a file of that name already exists,
                // which is why the matching entries above are passed to HolderNode066.acap before
                // this point.
                using (StreamWriter writer = HolderNode068.acat(HolderNode067.acar(name, FileMode.CreateNew, isoStore)))
                {
                    HolderNode069.acav(writer, data);

                    String written = MessageFormatter.via(StringTable.uza(46866), name, data, HolderNode064.acal(isoStore).ToString());
                    Logger3.aatx(4, 105, StringTable.uza(35647), written);
                }
            }
            catch (Exception ac)
            {
                Logger3.aatx(1, 20, StringTable.uza(35647), ExceptionFormatter.viw(ac));
                // A bare throw rethrows the caught exception with its original stack trace after
                // logging it.
                throw;
            }
        }

        /// <summary>
        /// If no file is found based on the input filename, search for any other file that does match the input file.
        /// </summary>
        public static String ReadData(String name)
        {
            // Returns whatever HolderNode070.acax gives for the name with the flags false and
            // true, with no error handling of its own.
            String data = HolderNode070.acax(name, false, true);

            return data;
        }

        /// <summary>
        /// Search order is: the preferred store, the complementary store, and then, only when
        /// readPreviousVersionKeys is set, the enumerated machine-scope stores and the legacy
        /// folders. Returns String.Empty when nothing is found or an exception is caught early.
        /// </summary>
        public static String ReadData(String name, bool favorMachineLevelLicenseKey, bool readPreviousVersionKeys)
        {
            String data = String.Empty;              // the license key in xml format

            try
            {
                // A name that StringChecks.vho flags is logged and ends the search with
                // String.Empty before any store is opened.
                bool fNoName = StringChecks.vho(name);
                if (fNoName)
                {
                    Logger3.aatx(1, 75, StringTable.uza(46615), StringTable.uza(46598));
                    return String.Empty;
                }

                IsolatedStorageFile isoStore = null;
                // With favorMachineLevelLicenseKey true the HolderNode063.acaj store is read first
                // and HolderNode061.acaf is the fallback; with false the order is reversed.
                if (favorMachineLevelLicenseKey)
                {
                    isoStore = HolderNode063.acaj();
                }
                else
                {
                    isoStore = HolderNode061.acaf();
                }

                data = HolderNode071.acaz(isoStore, name);

                // if data is empty search for the complement
                bool fNoData = StringChecks.vho(data);
                if (fNoData)
                {
                    // This fallback has its own try, so a failure in the complementary store is
                    // logged and the previous-version search can still run.
                    try
                    {
                        if (favorMachineLevelLicenseKey)
                        {
                            isoStore = HolderNode061.acaf();
                        }
                        else
                        {
                            isoStore = HolderNode063.acaj();
                        }

                        data = HolderNode071.acaz(isoStore, name);
                    }
                    catch (Exception e)
                    {
                        Logger3.aatx(1, 25, StringTable.uza(46615), ExceptionFormatter.viw(e));
                    }
                }

                // if still no data is found, search for any other files found within all the isolated stores
                bool fSearchForPreviousVersions = StringChecks.vho(data) & readPreviousVersionKeys;
                // The non-short-circuit & evaluates both operands; the search runs only when data
                // is still flagged and the caller asked for previous versions.
                if (fSearchForPreviousVersions)
                {
                    // Walks the machine-scope stores, skips any that HolderNode073.acbd turns into
                    // null, and stops at the first one whose read returns data not flagged by
                    // StringChecks.vho.
                    IEnumerator enumerator = HolderNode072.acbb(IsolatedStorageScope.Machine);
                    while (EnumeratorMoveNext4.vke(enumerator))
                    {
                        isoStore = HolderNode073.acbd((IsolatedStorageFile)EnumeratorCurrent5.vju(enumerator));
                        bool fValidIsoStore = isoStore != null;
                        if (fValidIsoStore)
                        {
                            data = HolderNode071.acaz(isoStore, name);
                            if (!StringChecks.vho(data))
                            {
                                break;
                            }
                        }
                    }

                    // if still no data is found, search for any of the previously released legacy files
                    if (StringChecks.vho(data))
                    {
                        // Legacy folders are consulted only after every enumerated store has come
                        // back without data.
                        data = HolderNode074.acbf(name);
                    }

                    bool fHasData = !StringChecks.vho(data);
                    if (fHasData)
                    {
                        // isoStore here holds the last value assigned above, normally the last
                        // store taken from the enumeration, so a value found in that store or in a
                        // legacy folder is written back there.
                        HolderNode062.acah(name, data, isoStore);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception reaching this point returns data as it stood, which may be a value
                // already read from a store.
                Logger3.aatx(1, 30, StringTable.uza(46615), ExceptionFormatter.viw(e));
            }

            return data;
        }

        /// <summary>
        /// This merely attempts to read from the known legacy locations.
        /// This should be used for the initial discovery of legacy files to migrate to the latest compatible structure.
        /// </summary>
        static String FindLegacyData(String name)
        {
            // Three folders from the string table are tried in a fixed order, and the first
            // non-empty result is returned without reading the rest.
            String data = String.Empty;

            try
            {
                String folder = EnvironmentPath.vnw(StringTable.uza(47317));
                data = HolderNode075.acbh(name, folder);
                bool fFound = !StringChecks.vho(data);
                if (fFound)
                {
                    return data;
                }

                folder = EnvironmentPath.vnw(StringTable.uza(47919));
                data = HolderNode075.acbh(name, folder);
                fFound = !StringChecks.vho(data);
                if (fFound)
                {
                    return data;
                }

                folder = EnvironmentPath.vnw(StringTable.uza(41088));
                data = HolderNode075.acbh(name, folder);
                fFound = !StringChecks.vho(data);
                if (fFound)
                {
                    return data;
                }
            }
            catch (Exception x)
            {
                Logger3.aatx(1, 135, StringTable.uza(53264), ExceptionFormatter.viw(x));
            }

            return data;
        }

        /// <summary>
        /// Tries to delete the named file in each of three folders. Each deletion swallows its own
        /// exception, so one locked or missing file does not stop the other folders from being
        /// cleared.
        /// </summary>
        static void ClearLegacyData(String name)
        {
            String path = String.Empty;

            try
            {
                String folder = EnvironmentPath.vnw(StringTable.uza(53400));
                path = HolderNode076.acbj(name, folder);
                bool fFound = !StringChecks.vho(path);
                if (fFound)
                {
                    try
                    {
                        FileDeleter.vow(path);
                    }
                    catch
                    {
                    }
                }

                folder = EnvironmentPath.vnw(StringTable.uza(54140));
                path = HolderNode076.acbj(name, folder);
                fFound = !StringChecks.vho(path);
                if (fFound)
                {
                    try
                    {
                        FileDeleter.vow(path);
                    }
                    catch
                    {
                    }
                }

                folder = EnvironmentPath.vnw(StringTable.uza(54109));
                path = HolderNode076.acbj(name, folder);
                fFound = !StringChecks.vho(path);
                if (fFound)
                {
                    try
                    {
                        FileDeleter.vow(path);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception s)
            {
                // Only a failure outside the individual deletions, such as resolving a folder,
                // reaches this log. Any folder not yet processed is then skipped.
                Logger3.aatx(1, 145, StringTable.uza(54079), ExceptionFormatter.viw(s));
            }
        }

        /// <summary>
        /// Reads the named legacy file from the given folder.
        /// </summary>
        static String ReadLegacyFile(String name, String folder)
        {
            // Returns String.Empty when the file is not found in the folder or when reading it
            // fails.
            String data = String.Empty;

            try
            {
                String path = HolderNode076.acbj(name, folder);
                bool fFound = !StringChecks.vho(path);
                if (fFound)
                {
                    data = FileTextReader.ycc(path);
                }
            }
            catch (Exception p)
            {
                Logger3.aatx(1, 140, StringTable.uza(54258), ExceptionFormatter.viw(p));
            }

            return data;
        }

        /// <summary>
        /// Searches the folder for the file with the given name.
        /// </summary>
        static String FindLegacyFile(String name, String folder)
        {
            String path = String.Empty;

            try
            {
                // Searches the folder and all its subdirectories with a pattern from the string
                // table. A missing folder or access error is caught below and gives an empty path.
                String[] files = HolderNode077.acbl(folder, StringTable.uza(53862), System.IO.SearchOption.AllDirectories);
                bool fHasFiles = files != null && ArrayChecks.whk(files, 0) > 0;
                if (fHasFiles)
                {
                    String[] list = files;
                    // The loop has no break, so when several files in the tree match, path ends as
                    // the last match in the array order.
                    for (int index = 0; index < list.Length; index++)
                    {
                        String file = list[index];
                        String fileName = ArgumentDecoder.vlk(file);
                        bool fMatch = StringComparer.voe(fileName, name, true) == 0;
                        if (fMatch)
                        {
                            path = file;
                        }
                    }
                }
            }
            catch (Exception ak)
            {
                // This failure is logged at level 2, while the other catches in this class log at
                // level 1.
                Logger3.aatx(2, 155, StringTable.uza(55506), ExceptionFormatter.viw(ak));
            }

            return path;
        }

        /// <summary>
        /// Reads the named file from the provided store
        /// </summary>
        /// <param name="isoStore">either the user or the machine store</param>
        public static String ReadDataFromStore(IsolatedStorageFile isoStore, String name)
        {
            // Returns String.Empty for a null store, a name the store does not list, or any
            // exception. The file is opened only when the lookup finds entries.
            String data = String.Empty;              // the license key in xml format

            try
            {
                bool fIsoStore = isoStore != null;
                if (fIsoStore)
                {
                    String[] names = HolderNode065.acan(isoStore, name);
                    // The file is opened only when the lookup returns a non-null array that
                    // ArrayChecks.whk counts above zero. Otherwise the miss is traced and data
                    // stays empty.
                    bool fValidNames = names != null && ArrayChecks.whk(names, 0) > 0;
                    if (fValidNames)
                    {
                        IsolatedStorageFileStream stream = HolderNode078.acbn(name, FileMode.Open,
                                                                              FileAccess.Read, isoStore);
                        using (StreamReader reader = SingletonHolder238.zeo(stream))
                        {
                            data = LicenseStreamParser.xcr(reader);
                            string strace = MessageFormatter.via(StringTable.uza(55452), name, data,
                                                                 HolderNode064.acal(isoStore).ToString());
                            Logger3.aatx(4, 130, StringTable.uza(55440), strace);
                        }
                    }
                    else
                    {
                        string strace = MessageFormatter4.vxo(StringTable.uza(56174), name,
                                                              HolderNode064.acal(isoStore).ToString());
                        Logger3.aatx(4, 85, StringTable.uza(55440), strace);
                    }
                }
                else
                {
                    // A null store is logged as an error rather than thrown, so callers simply
                    // receive an empty string.
                    Logger3.aatx(1, 80, StringTable.uza(55440), StringTable.uza(56065));
                }
            }
            catch (Exception e)
            {
                Logger3.aatx(1, 35, StringTable.uza(55440), ExceptionFormatter.viw(e));
            }

            return data;
        }

        /// <summary>
        /// Reads the license key from the machine-level isolated storage.
        /// </summary>
        public static String ReadDataV3(String name)
        {
            // Reads only from the HolderNode063.acaj store. Any exception is logged and leaves
            // data empty.
            String data = String.Empty;              // the license key in xml format

            try
            {
                IsolatedStorageFile isoStore = HolderNode063.acaj();
                HolderNode079.acbp(isoStore, StringTable.uza(56196));
                String[] filenames = HolderNode065.acan(isoStore, name);

                // When the first lookup finds nothing, the store is fetched again and the lookup
                // repeated. A failure during that retry is logged, and the empty-check below
                // decides the result.
                if (ArrayChecks.whk(filenames, 0) == 0)
                {
                    try
                    {
                        isoStore = HolderNode063.acaj();
                        bool fHasIsolationStore = isoStore != null;
                        if (fHasIsolationStore)
                        {
                            filenames = HolderNode065.acan(isoStore, name);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger3.aatx(1, 40, StringTable.uza(55906), ExceptionFormatter.viw(e));
                    }
                }

                // Still no entries after the retry means the method returns String.Empty without
                // opening a stream.
                bool fNoFiles = ArrayChecks.whk(filenames, 0) == 0;
                if (fNoFiles)
                {
                    return String.Empty;
                }

                // FileMode.Open with read access requires the file to exist. A file removed
                // between the lookup and this call throws, and the catch below returns empty.
                IsolatedStorageFileStream stream = HolderNode078.acbn(name, FileMode.Open, FileAccess.Read, isoStore);
                using (StreamReader reader = SingletonHolder238.zeo(stream))
                {
                    data = LicenseStreamParser.xcr(reader);
                }
            }
            catch (Exception y)
            {
                Logger3.aatx(1, 45, StringTable.uza(55906), ExceptionFormatter.viw(y));
            }

            return data;
        }

        /// <summary>
        /// Clears the known license keys in the stores.
        /// If the calling application used a unique file name, use that in place of license key file.
        /// </summary>
        public static bool ClearData(String name, EStoreKeysOptions storeKeysOptions, out String errorMessage)
        {
            // Clears the name from the selected stores, then from every enumerated machine-scope
            // store, then through HolderNode081.acbt. fResult is combined with &=, so one failed
            // clear makes the result false while the remaining stores are still processed.
            bool fResult = true;
            errorMessage = String.Empty;
            IsolatedStorageFile isoStore = null;

            // Searches for initial known files in the machine and user areas
            bool fStorePerUser = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) ==
                             EStoreKeysOptions.EStoreKeysPerUser);
            if (fStorePerUser)
            {
                isoStore = HolderNode061.acaf();
                bool fNoIsoStore = isoStore == null;
                if (fNoIsoStore)
                {
                    return fResult;
                }

                // HolderNode080.acbr appends to errorMessage through ref, so messages from every
                // store accumulate in one string.
                fResult &= HolderNode080.acbr(isoStore, name, ref errorMessage);
            }

            bool fStorePerMachine = ((storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) ==
                                     EStoreKeysOptions.EStoreKeysPerMachine);
            if (fStorePerMachine)
            {
                isoStore = HolderNode063.acaj();
                bool fHasIsoStore = isoStore != null;
                if (fHasIsoStore)
                {
                    fResult &= HolderNode080.acbr(isoStore, name, ref errorMessage);
                }
            }

            // Check all other potential isolated files
            try
            {
                // Each enumerated store has its own try, so a failing store is logged and the loop
                // moves on to the next.
                IEnumerator enumerator = HolderNode072.acbb(IsolatedStorageScope.Machine);
                while (EnumeratorMoveNext4.vke(enumerator))
                {
                    try
                    {
                        isoStore = HolderNode073.acbd((IsolatedStorageFile)EnumeratorCurrent5.vju(enumerator));
                        bool fValidIsoStore = isoStore != null;
                        if (fValidIsoStore)
                        {
                            fResult &= HolderNode080.acbr(isoStore, name, ref errorMessage);
                        }
                    }
                    catch (Exception e)
                    {
                        Logger3.aatx(1, 50, StringTable.uza(55964), ExceptionFormatter.viw(e));
                    }
                }

                // This runs after the enumeration finishes. It is skipped when obtaining or
                // advancing the enumerator throws outside the per-store try.
                HolderNode081.acbt(name);
            }
            catch (Exception e)
            {
                Logger3.aatx(1, 55, StringTable.uza(55964), ExceptionFormatter.viw(e));
            }

            return fResult;
        }

        /// <summary>
        /// Deletes the named file from the given isolated store.
        /// </summary>
        static bool ClearStore(IsolatedStorageFile isoStore, String name, out String errorMessage)
        {
            // Returns false when any matching entry cannot be removed, but keeps going through the
            // remaining names and appends each exception text to errorMessage.
            bool fResult = true;
            errorMessage = String.Empty;

            try
            {
                String[] fileNames = HolderNode065.acan(isoStore, name);
                String[] list = fileNames;
                for (int index = 0; index < list.Length; index++)
                {
                    String fileName = list[index];

                    try
                    {
                        bool fSameName = StringComparer.voe(fileName, name, true) == 0;
                        if (fSameName)
                        {
                            HolderNode066.acap(isoStore, name);
                        }
                    }
                    catch (Exception ai)
                    {
                        errorMessage = StringConcatenator.vms(errorMessage, ExceptionFormatter.viw(ai));
                        Logger3.aatx(1, 60, StringTable.uza(56631), ExceptionFormatter.viw(ai));
                        fResult = false;
                    }
                }
            }
            catch (DirectoryNotFoundException ae)
            {
                // A missing directory is logged but counts as success, since there is nothing to
                // remove.
                Logger3.aatx(1, 65, StringTable.uza(56631), ExceptionFormatter.viw(ae));
                fResult = true;
            }
            catch (Exception ak)
            {
                // Other failures, such as the name lookup itself throwing, mark the clear as
                // failed and add the exception text to errorMessage.
                errorMessage = StringConcatenator.vms(errorMessage, ExceptionFormatter.viw(ak));
                Logger3.aatx(1, 65, StringTable.uza(56631), ExceptionFormatter.viw(ak));
                fResult = false;
            }

            return fResult;
        }

        /// <summary>
        /// Requests a store scoped to User, Assembly and Roaming. A null result or an exception
        /// from that call is logged, and the method returns null instead of throwing.
        /// </summary>
        static IsolatedStorageFile GetUserStore()
        {
            IsolatedStorageFile isoStore = null;

            try
            {
                isoStore = HolderNode082.acbv(IsolatedStorageScope.User | IsolatedStorageScope.Assembly | IsolatedStorageScope.Roaming,
                                                         null, null);
                bool fNoStore = isoStore == null;
                if (fNoStore)
                {
                    String message = MessageFormatter3.vmg(StringTable.uza(56807));
                    Logger3.aatx(1, 120, StringTable.uza(56568), message);
                }
            }
            catch (Exception z)
            {
                String message = MessageFormatter2.viu(StringTable.uza(56544), ExceptionFormatter.viw(z));
                Logger3.aatx(1, 125, StringTable.uza(56568), message);
            }

            return isoStore;
        }

        /// <summary>
        /// Same pattern as GetUserStore, but scoped to Assembly and Machine. The null result and
        /// the exception are logged under different entries.
        /// </summary>
        static IsolatedStorageFile GetMachineStore()
        {
            IsolatedStorageFile isoStore = null;

            try
            {
                isoStore = HolderNode082.acbv(IsolatedStorageScope.Assembly | IsolatedStorageScope.Machine,
                                                   null, null);
                bool fNoStore = isoStore == null;
                if (fNoStore)
                {
                    String message = MessageFormatter3.vmg(StringTable.uza(56524));
                    Logger3.aatx(1, 110, StringTable.uza(56516), message);
                }
            }
            catch (Exception z)
            {
                String message = MessageFormatter2.viu(StringTable.uza(56453), ExceptionFormatter.viw(z));
                Logger3.aatx(1, 115, StringTable.uza(56516), message);
            }

            return isoStore;
        }

        /// <summary>
        /// Check if the isolated storage belongs to this product
        /// </summary>
        /// <returns>the store if it matches, otherwise null</returns>
        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile i)
        {
            // The expected name is built from the executing assembly, so a store is accepted only
            // when its recorded name matches this assembly's value.
            var xreader = default(XmlTextReader);           // xml parser object
            string strNameExpected = ObjectFormatter.vns(AssemblyVersionReader.vqu(AssemblyInfoReader.vqq(System.Reflection.Assembly.GetExecutingAssembly())));

            try
            {
                string istoreName = ObjectFormatter.vns(HolderNode083.acbx(i));

                // The string from HolderNode083.acbx is handed to the XmlTextReader factory
                // together with XmlNodeType.Element.
                xreader = HolderNode084.acbz(istoreName, System.Xml.XmlNodeType.Element, null);
                // A null XmlResolver stops the reader from resolving external entities or DTDs
                // referenced in that string.
                xreader.XmlResolver = null;
                XmlReaderLoader.vjc(xreader);
                var fMoveToElement = HolderNode085.accb(xreader) == XmlNodeType.Element;

                if (fMoveToElement)
                {
                    // Two values are read in turn after positioning by two names from the string
                    // table. The first is normalized by FilterNormalizer.wde before it is checked.
                    HolderNode086.accd(xreader, StringTable.uza(50290));
                    string strValue = FilterNormalizer.wde(HolderNode087.accf(xreader));
                    HolderNode086.accd(xreader, StringTable.uza(57167));
                    string szName = HolderNode087.accf(xreader);

                    bool fAccepted = FileAccessChecker.xyc(strValue, StringTable.uza(50643));
                    if (fAccepted)
                    {
                        // Both the check on the first value and the match of the second value
                        // against strNameExpected must pass before the store is returned.
                        bool fValidStore = StringEqualityChecker3.yea(szName, strNameExpected);
                        if (fValidStore)
                        {
                            return i;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger3.aatx(1, 70, StringTable.uza(50293), ExceptionFormatter.viw(e));
            }

            // Null covers three cases: the reader did not land on an element, a check failed, or
            // an exception was logged above.
            return null;
        }

        /// <summary>
        /// Gets the path of the user isolated store
        /// </summary>
        /// <returns>path or empty string</returns>
        public static string GetIsoStoragePath()
        {
            // The store from HolderNode088.acch is disposed when the using block ends, after its
            // path value has been read.
            string strPathOrigin = String.Empty;

            using (IsolatedStorageFile iso = HolderNode088.acch())
            {
                // Reflection looks up a member by a name from the string table on the store's
                // runtime type, including non-public instance members, and reads its value from
                // iso. Exceptions from this lookup are not caught and reach the caller.
                var istoType =
                    HolderNode089.accj(TypeResolver.wgg(iso), StringTable.uza(50416),
                                                    BindingFlags.NonPublic | BindingFlags.Public |
                                                    BindingFlags.Instance);

                var Valuestoragefilepath = HolderNode090.accl(istoType, iso, null);
                strPathOrigin = ObjectFormatter.vns(Valuestoragefilepath);
            }

            return strPathOrigin;
        }

        /// <summary>
        /// Writes at level 4, the same level the trace messages in WriteToStore and
        /// ReadDataFromStore use, with the caller-supplied id.
        /// </summary>
        private static void LogTrace(string message, int id)
        {
            Logger3.aatx(4, id, StringTable.uza(50339), message);
        }
    }
}
