/*
 * Stores and reads named text values in .NET isolated storage, at a roaming per-user assembly
 * scope, a per-machine assembly scope, or both. Writes go from WriteData to WriteToStore, which
 * deletes any file with the same name and then creates a new one. Reads go through ReadData, which
 * tries one level, then the other, then machine-scope stores accepted by IsQlmStore, and finally
 * key files searched for on disk. A value found on disk is copied back into a store. ClearData
 * removes the name from the selected levels, from accepted machine stores and from disk folders.
 * Most methods log exceptions through EventLogger and return empty, null or false; WriteToStore
 * and GetIsoStoragePath let exceptions reach the caller.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Xml;

namespace QlmLicenseLib
{
    /// <summary>
    /// Static helper with no instance state; every call gets its isolated storage store again from
    /// GetUserStore, GetMachineStore or the machine-scope enumerator.
    /// </summary>
    public class IsStore
    {
        /// <summary>
        /// Placeholder passed into log messages where the stored value would go. None of the log
        /// calls in this class pass the data itself, so the key content stays out of the event log.
        /// </summary>
        private const string HiddenData = "***";

        /// <summary>
        /// writes the data to the user level and/or machine level store.
        /// </summary>
        /// <param name="name">the name of the IsolatedStorage file</param>
        /// <param name="data">the data</param>
        public static bool WriteData(string name, string data, EStoreKeysOptions storeKeyOption, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // The options are flags, so both levels can be requested in one call; each level is
            // tested with its own mask.
            bool isUserLevel = (storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;

            IsolatedStorageFile isoStore = null;
            // Both results start true, so a level that was not requested reports true to the
            // caller.
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = string.Empty;

            if (isUserLevel)
            {
                try
                {
                    // GetUserStore returns null on failure instead of throwing; WriteToStore then
                    // throws on the null store, so both kinds of failure end in this catch.
                    isoStore = GetUserStore();
                    WriteToStore(name, data, isoStore);
                }
                catch (Exception e1)
                {
                    userLevelResult = false;
                    // Messages are joined onto errorMessage rather than replacing it, so a caller
                    // that requested both levels can see a failure from each.
                    errorMessage = StringJoiner.Join(errorMessage, StringFormatter.Format(MessageKeys.Resolve(54519), ExceptionFormatter.Format(e1)));
                    EventLogger.Write(1, 5, MessageKeys.Resolve(60894), errorMessage);
                }
            }

            bool isMachineLevel = (storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;

            if (isMachineLevel)
            {
                try
                {
                    // The machine level is tried even if the user level failed; the two attempts
                    // are independent.
                    isoStore = GetMachineStore();
                    WriteToStore(name, data, isoStore);
                }
                catch (Exception e2)
                {
                    errorMessage = StringJoiner.Join(errorMessage, StringFormatter.Format(MessageKeys.Resolve(60886), ExceptionFormatter.Format(e2)));
                    EventLogger.Write(1, 10, MessageKeys.Resolve(60894), errorMessage);
                    machineLevelResult = false;
                }
            }

            // True when at least one level reports success. For example, if the user write fails
            // and the machine write succeeds, the method returns true with userLevelResult false.
            bool result = userLevelResult || machineLevelResult;
            return result;
        }

        /// <summary>
        /// writes the data to the given IsolatedStorage.
        /// </summary>
        /// <param name="name">the name of the IsolatedStorage file</param>
        /// <param name="data">the data</param>
        /// <param name="isoStore">the IsolatedStorage file</param>
        private static void WriteToStore(string name, string data, IsolatedStorageFile isoStore)
        {
            // Filled below with every file in the store that matches name, so the old copy can be
            // removed before writing.
            string[] array = default(string[]);

            // A null store comes from a failed GetUserStore or GetMachineStore call; throwing here
            // lets WriteData record the failure for that level.
            if (isoStore == null)
            {
                string text2 = MessageFormatter2.Format(MessageKeys.Resolve(61271), name, HiddenData);
                EventLogger.Write(1, 95, MessageKeys.Resolve(61288), text2);
                throw SelfHolder271.CreateException(text2);
            }

            string text = string.Format(MessageKeys.Resolve(61345), name, HiddenData, isoStore.Scope.ToString());
            EventLogger.Write(4, 100, MessageKeys.Resolve(61288), text);

            // 清除舊的密鑰檔案
            array = isoStore.GetFileNames(name);

            for (int i = 0; i < array.Length; i++)
            {
                string text3 = array[i];
                try
                {
                    // Matches case-insensitively, so a stored file named differently only in case
                    // still counts as the same key and is removed.
                    bool flag = string.Compare(text3, name, true) == 0;
                    if (flag)
                    {
                        // Deleting before the write is required because the stream below uses
                        // FileMode.CreateNew, which throws if the file still exists.
                        isoStore.DeleteFile(name);
                    }
                }
                catch (Exception e2)
                {
                    // A failed delete is only logged. The CreateNew below will then fail on the
                    // existing file, and that exception is rethrown to the caller.
                    string text4 = MessageFormatter2.Format(MessageKeys.Resolve(61422), text3, ExceptionFormatter.Format(e2));
                    EventLogger.Write(1, 15, MessageKeys.Resolve(61288), text4);
                }
            }

            try
            {
                // CreateNew makes the write fail instead of appending to or truncating a file that
                // the delete loop could not remove.
                StreamWriter writer = TextWriterFactory.Create(new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore));
                try
                {
                    writer.Write(data);
                    // The success log entry is written only after Write returns, so it is skipped
                    // if the write throws.
                    string text5 = string.Format(MessageKeys.Resolve(61382), name, HiddenData, isoStore.Scope.ToString());
                    EventLogger.Write(4, 105, MessageKeys.Resolve(61288), text5);
                }
                finally
                {
                    // The finally closes the writer even when Write throws, so the store file is
                    // not left open before the exception is rethrown.
                    if (writer != null)
                    {
                        StreamCloser.Close(writer);
                    }
                }
            }
            catch (Exception ex)
            {
                EventLogger.Write(
                    1,
                    20,
                    MessageKeys.Resolve(61288),
                    ExceptionFormatter.Format(ex)
                );
                // Rethrown after logging so that WriteData's per-level catch sets that level's
                // result to false.
                throw;
            }
        }

        /// <summary>
        /// reads the data from the ISS store, first from the user store, then from the machine store.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadData(string name)
        {
            string result = string.Empty;
            // Reads the user level first, then the machine level, and allows the fallback to older
            // stores and key files.
            result = ReadData(name, false, true);
            return result;
        }

        /// <summary>
        /// given a name, look for an iso storage key, first from user, then from machine.  
        /// </summary>
        /// <param name="name">the name.  For example, qlicensekey, qlicensekeypart1, qlicensekeypartn, etc.</param>
        /// <param name="favorMachineLevelLicenseKey">if true, read the machine file first.  if false, read the user file</param>
        /// <param name="readPreviousVersionKeys">if true, read the previous version license key, and recopy to current store.</param>
        /// <returns></returns>
        public static string ReadData(
            string name,
            bool favorMachineLevelLicenseKey,
            bool readPreviousVersionKeys
        )
        {
            string result = string.Empty;

            try
            {
                // A name that KeyFormatValidator.IsEmpty rejects is logged and gives an empty
                // result without opening any store.
                if (KeyFormatValidator.IsEmpty(name))
                {
                    EventLogger.Write(1, 75, MessageKeys.Resolve(61159), MessageKeys.Resolve(61132));
                    result = string.Empty;
                }
                else
                {
                    IsolatedStorageFile isolatedStorageFile = null;
                    // favorMachineLevelLicenseKey picks the first level to read. For example, with
                    // false the order is the user store, then the machine store.
                    bool flag = favorMachineLevelLicenseKey;
                    if (flag)
                    {
                        isolatedStorageFile = GetMachineStore();
                    }
                    else
                    {
                        isolatedStorageFile = GetUserStore();
                    }

                    // ReadDataFromStore catches its own errors and returns an empty string, so a
                    // missing or unreadable first store leads to the fallback below rather than to
                    // the outer catch.
                    result = ReadDataFromStore(
                        isolatedStorageFile,
                        name
                    );
                    if (KeyFormatValidator.IsEmpty(result))
                    {
                        // The fallback has its own try, so a failure while reading the second
                        // level is logged with its own code and the method still goes on to the
                        // older-store search.
                        try
                        {
                            bool flag2 = favorMachineLevelLicenseKey;
                            if (flag2)
                            {
                                isolatedStorageFile = GetUserStore();
                            }
                            else
                            {
                                isolatedStorageFile = GetMachineStore();
                            }

                            result = ReadDataFromStore(
                                isolatedStorageFile,
                                name
                            );
                        }
                        catch (Exception e)
                        {
                            EventLogger.Write(
                                1,
                                25,
                                MessageKeys.Resolve(61159),
                                ExceptionFormatter.Format(e)
                            );
                        }
                    }

                    // The older-store search runs only when both levels gave nothing and the
                    // caller passed readPreviousVersionKeys.
                    bool flag3 = KeyFormatValidator
                        .IsEmpty(result) && readPreviousVersionKeys;
                    if (flag3)
                    {
                        // Walks every machine-scope isolated store on the computer. IsQlmStore
                        // returns null for stores whose identity does not pass its checks, and
                        // those stores are skipped.
                        IEnumerator isoStoreMachineLevelEnumerator =
                            IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                        while (isoStoreMachineLevelEnumerator.MoveNext())
                        {
                            isolatedStorageFile = IsQlmStore((IsolatedStorageFile)isoStoreMachineLevelEnumerator.Current);

                            if (isolatedStorageFile == null) continue;

                            result = ReadDataFromStore(
                                isolatedStorageFile,
                                name
                            );

                            // Stops at the first accepted store that gives a non-empty value.
                            // isolatedStorageFile keeps pointing at the last store examined, and
                            // the copy below uses it.
                            if (!KeyFormatValidator.IsEmpty(result)) break;
                        }

                        // result is reassigned here from the disk key files, whatever the loop
                        // above found.
                        result = ReadFromKeyFiles(name);

                        if (!KeyFormatValidator.IsEmpty(result))
                        {
                            // Copies a key found on disk into the store held in
                            // isolatedStorageFile. result is already set, so the key is still
                            // returned if this write throws, because the outer catch only logs.
                            WriteToStore(
                                name,
                                result,
                                isolatedStorageFile
                            );
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception that gets this far is logged, and the method returns the result
                // value it had at that point.
                EventLogger.Write(
                    1,
                    30,
                    MessageKeys.Resolve(61159),
                    ExceptionFormatter.Format(e)
                );
            }

            return result;
        }

        /// <summary>
        /// Looks for a file named name under three base folders in turn and returns the contents of
        /// the first match that is not empty. The third folder's result is returned as it is, even
        /// if it is empty.
        /// </summary>
        private static string ReadFromKeyFiles(
            string name
        )
        {
            string key = string.Empty;

            try
            {
                string licenseKeyPath =
                    PathNormalizer.Normalize(
                        MessageKeys.Resolve(59727)
                    );

                key = ReadKeyFile(
                    name,
                    licenseKeyPath
                );

                // An early return skips the remaining folders once a folder gives a non-empty key.
                if (!KeyFormatValidator.IsEmpty(key))
                {
                    return key;
                }

                licenseKeyPath =
                    PathNormalizer.Normalize(
                        MessageKeys.Resolve(59293)
                    );

                key = ReadKeyFile(
                    name,
                    licenseKeyPath
                );

                if (!KeyFormatValidator.IsEmpty(key))
                {
                    return key;
                }

                licenseKeyPath =
                    PathNormalizer.Normalize(
                        MessageKeys.Resolve(59378)
                    );

                key = ReadKeyFile(
                    name,
                    licenseKeyPath
                );
            }
            catch (Exception e)
            {
                EventLogger.Write(
                    1,
                    135,
                    MessageKeys.Resolve(64592),
                    ExceptionFormatter.Format(e)
                );
            }

            return key;
        }

        /// <summary>
        /// Deletes the file found by FindFile in each of three base folders. Each delete has its
        /// own empty catch, so a locked or missing file in one folder does not stop the others.
        /// </summary>
        private static void DeleteKeyFiles(string name)
        {
            try
            {
                string value3 =
                    PathNormalizer.Normalize(
                        MessageKeys.Resolve(
                            63811
                        )
                    );

                // FindFile returns at most one path, so at most one matching file is removed from
                // each folder tree.
                string filePath =
                    FindFile(
                        name,
                        value3
                    );

                bool flag = !KeyFormatValidator.IsEmpty(
                    filePath
                );

                // An empty path means FindFile found nothing, or failed and logged the error, so
                // there is nothing to delete in this folder.
                if (flag)
                {
                    try
                    {
                        File.Delete(
                            filePath
                        );
                    }
                    catch
                    {
                    }
                }

                // Each remaining folder is handled the same way, with its path taken from a
                // different resolved key.
                value3 =
                    PathNormalizer.Normalize(
                        MessageKeys.Resolve(
                            63957
                        )
                    );

                filePath =
                    FindFile(
                        name,
                        value3
                    );

                bool flag2 = !KeyFormatValidator.IsEmpty(
                    filePath
                );

                if (flag2)
                {
                    try
                    {
                        File.Delete(
                            filePath
                        );
                    }
                    catch
                    {
                    }
                }

                value3 =
                    PathNormalizer.Normalize(
                        MessageKeys.Resolve(
                            63542
                        )
                    );

                filePath =
                    FindFile(
                        name,
                        value3
                    );

                bool flag3 = !KeyFormatValidator.IsEmpty(
                    filePath
                );

                if (flag3)
                {
                    try
                    {
                        File.Delete(
                            filePath
                        );
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // Only a failure in path resolution or FindFile outside the per-file catches
                // reaches here. It is logged and not passed to ClearData.
                EventLogger.Write(
                    1,
                    145,
                    MessageKeys.Resolve(64276),
                    ExceptionFormatter.Format(e)
                );
            }
        }

        /// <summary>
        /// Combines FindFile and InstanceHolder378.ReadFile. It returns an empty string when no
        /// file matches or when reading throws.
        /// </summary>
        private static string ReadKeyFile(
            string name,
            string baseFolder
        )
        {
            string result = string.Empty;

            try
            {
                // FindFile searches the whole tree under baseFolder, so the key file may be in any
                // subfolder.
                string path = FindFile(
                    name,
                    baseFolder
                );

                if (!KeyFormatValidator.IsEmpty(path))
                {
                    result = InstanceHolder378
                        .ReadFile(
                            path
                        );
                }
            }
            catch (Exception e)
            {
                EventLogger.Write(
                    1,
                    140,
                    MessageKeys.Resolve(64414),
                    ExceptionFormatter.Format(e)
                );
            }

            return result;
        }

        /// <summary>
        /// Returns the full path of a file under baseFolder, searched recursively, whose file name
        /// equals name ignoring case, or an empty string when none matches.
        /// </summary>
        private static string FindFile(
            string name,
            string baseFolder
        )
        {
            string result = string.Empty;

            try
            {
                // SearchOption.AllDirectories includes every subfolder. Directory.GetFiles throws
                // if baseFolder does not exist, and the catch below turns that into an empty
                // result.
                string[] filesRecur = Directory.GetFiles(baseFolder, MessageKeys.Resolve(64179), SearchOption.AllDirectories);
                if (filesRecur != null && ByteReader.GetLength(filesRecur, 0) > 0)
                {
                    string[] array = filesRecur;
                    // The loop does not break on a match, so the last matching path in enumeration
                    // order wins. For example, with matches a and b in that order, the result is
                    // b.
                    foreach (string text in array)
                    {
                        string value = SelfHolder291.GetFileName(text);
                        // The comparison ignores case, so a file name that differs from name only
                        // in case still counts as a match.
                        if (string.Compare(value, name, true) == 0)
                        {
                            result = text;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Logged with a different first argument from the other failures in this class,
                // and the caller gets an empty string.
                EventLogger.Write(2, 155, MessageKeys.Resolve(2864), ExceptionFormatter.Format(e));
            }

            return result;
        }

        /// <summary>
        /// reads the data based on the name from the given file.
        /// </summary>
        /// <param name="isoStore">the isolated storage file</param>
        /// <param name="name">the name</param>
        /// <returns>the string read</returns>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            string data = string.Empty;

            try
            {
                bool flag = isoStore != null;
                if (flag)
                {
                    // GetFileNames treats name as a search pattern and is used here only to check
                    // that the file exists before opening it by the same name.
                    string[] array = isoStore.GetFileNames(name);
                    bool flag2 = array != null && ByteReader.GetLength(array, 0) > 0;
                    if (flag2)
                    {
                        // The file is opened read-only, so reading a value never changes the
                        // store.
                        IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore);
                        StreamReader streamReader = new StreamReader(isolatedStorageFileStream);
                        try
                        {
                            // The whole file is read as one string. The stored value is not split
                            // or parsed here.
                            data = TextReaders.ReadAll(streamReader);
                            string text = string.Format(MessageKeys.Resolve(2671), name, HiddenData, isoStore.Scope.ToString());
                            EventLogger.Write(4, 130, MessageKeys.Resolve(2562), text);
                        }
                        finally
                        {
                            // The reader is closed in finally, so the store file is released even
                            // if ReadAll throws.
                            bool flag3 = streamReader != null;
                            if (flag3)
                            {
                                StreamCloser.Close(streamReader);
                            }
                        }
                    }
                    else
                    {
                        // A missing file is logged with the name and scope only, using a different
                        // log code from a read failure, so the two cases can be told apart in the
                        // log.
                        string text = MessageFormatter2.Format(
                            MessageKeys.Resolve(
                                2768
                            ),
                            name,
                            isoStore.
                                Scope.ToString()
                        );

                        EventLogger.Write(4, 85, MessageKeys.Resolve(2562), text);
                    }
                }
                else
                {
                    // A null store comes from a failed GetUserStore or GetMachineStore call
                    // upstream.
                    EventLogger.Write(1, 80, MessageKeys.Resolve(2562), MessageKeys.Resolve(1454));
                }
            }
            catch (Exception e)
            {
                EventLogger.Write(1, 35, MessageKeys.Resolve(2562), ExceptionFormatter.Format(e));
            }

            return data;
        }

        /// <summary>
        /// reads the V3 version keys from the machine level store.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadDataV3(string name)
        {
            string data = string.Empty;
            IsolatedStorageFile isolatedStorageFile = default(IsolatedStorageFile);

            try
            {
                isolatedStorageFile = GetMachineStore();
                // If GetMachineStore returned null, this call throws and the outer catch returns
                // an empty string.
                string[] array = isolatedStorageFile.GetFileNames(name);
                bool flag = ByteReader.GetLength(array, 0) == 0;
                if (flag)
                {
                    try
                    {
                        isolatedStorageFile = GetMachineStore();
                        bool flag2 = isolatedStorageFile != null;
                        if (flag2)
                        {
                            array = isolatedStorageFile.GetFileNames(name);
                        }
                    }
                    catch (Exception e1)
                    {
                        EventLogger.Write(1, 40, MessageKeys.Resolve(7347), ExceptionFormatter.Format(e1));
                    }
                }

                // Checks the second lookup's result; if the file is still missing, the method
                // returns without opening a stream.
                bool flag3 = ByteReader.GetLength(array, 0) == 0;
                if (flag3)
                {
                    return string.Empty;
                }

                IsolatedStorageFileStream isolatedStorageFileStream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isolatedStorageFile);
                StreamReader streamReader = new StreamReader(
                    isolatedStorageFileStream
                );
                // The return inside try still runs the finally, so the reader is closed before the
                // data is handed back.
                try
                {
                    data = TextReaders.ReadAll(streamReader);
                    return data;
                }
                finally
                {
                    StreamReader streamReader2 = streamReader;
                    if (streamReader2 != null)
                    {
                        StreamCloser.Close(streamReader2);
                    }
                }
            }
            catch (Exception e)
            {
                EventLogger.Write(1, 45, MessageKeys.Resolve(7347), ExceptionFormatter.Format(e));
            }

            return data;
        }

        /// <summary>
        /// clears data from machine and user level IsolatedStore
        /// </summary>
        /// <param name="name">the name to search for</param>
        /// <returns>true on success, else false</returns>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            bool result = true;
            IsolatedStorageFile isolatedStorageFile = default(IsolatedStorageFile);
            errorMessage = string.Empty;
            // The user level is cleared only when the per-user flag is set.
            bool flag = (storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
            if (flag)
            {
                isolatedStorageFile = GetUserStore();
                bool flag2 = isolatedStorageFile == null;
                if (flag2)
                {
                    // If the user store cannot be obtained, the method returns true at once.
                    return result;
                }

                result &= ClearStore(
                    isolatedStorageFile,
                    name,
                    out errorMessage
                );
            }

            // The machine level is cleared only when the per-machine flag is set; a null machine
            // store is skipped without changing the result.
            bool flag4 = (storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
            if (flag4)
            {
                isolatedStorageFile = GetMachineStore();
                bool flag5 = isolatedStorageFile != null;
                if (flag5)
                {
                    result &= ClearStore(
                        isolatedStorageFile,
                        name,
                        out errorMessage
                    );
                }
            }

            // The machine-store sweep and key-file deletion run whatever storeKeysOptions asked
            // for, so every store accepted by IsQlmStore is cleared too.
            try
            {
                IEnumerator isoStoreMachineLevelEnumerator = IsolatedStorageFile.GetEnumerator(IsolatedStorageScope.Machine);
                while (isoStoreMachineLevelEnumerator.MoveNext())
                {
                    // Each store has its own try, so a store whose identity or files cannot be
                    // read is logged and the sweep moves on to the next store.
                    try
                    {
                        isolatedStorageFile = IsQlmStore((IsolatedStorageFile)isoStoreMachineLevelEnumerator.Current);
                        bool flag7 = isolatedStorageFile != null;
                        if (flag7)
                        {
                            result &= ClearStore(
                                isolatedStorageFile,
                                name,
                                out errorMessage
                            );
                        }
                    }
                    catch (Exception e1)
                    {
                        EventLogger.Write(1, 50, MessageKeys.Resolve(7956), ExceptionFormatter.Format(e1));
                    }
                }

                // Disk key files are removed after the store sweep. If the enumerator itself
                // throws, this step is skipped and the catch below logs the error.
                DeleteKeyFiles(name);
            }
            catch (Exception e2)
            {
                EventLogger.Write(1, 55, MessageKeys.Resolve(7956), ExceptionFormatter.Format(e2));
            }

            return result;
        }

        /// <summary>
        /// Deletes name from one store. The return value is false only when a delete or the file
        /// listing fails; a store without the file gives true.
        /// </summary>
        private static bool ClearStore(
            IsolatedStorageFile store,
            string name,
            out string errorMessage
        )
        {
            bool result = true;
            errorMessage = string.Empty;

            try
            {
                // name is used as a search pattern, and each returned entry is then checked for an
                // exact, case-insensitive match before deleting.
                string[] array =
                    store.GetFileNames(
                        name
                    );

                for (int i = 0; i < array.Length; i++)
                {
                    string fileName = array[i];

                    try
                    {
                        bool flag = string.Compare(
                            fileName,
                            name,
                            true
                        ) == 0;

                        if (flag)
                        {
                            store.DeleteFile(
                                name
                            );
                        }
                    }
                    catch (Exception e1)
                    {
                        EventLogger.Write(1, 60, MessageKeys.Resolve(7760), ExceptionFormatter.Format(e1));
                        // A failed delete marks the store as failed, but the loop continues over
                        // the remaining entries.
                        result = false;
                        errorMessage = StringJoiner.Join(errorMessage, ExceptionFormatter.Format(e1));
                    }
                }
            }
            catch (DirectoryNotFoundException e)
            {
                // A store whose directory does not exist has nothing to clear, so this case still
                // counts as success and adds nothing to errorMessage.
                result = true;
                EventLogger.Write(1, 65, MessageKeys.Resolve(7760), ExceptionFormatter.Format(e));
            }
            catch (Exception e2)
            {
                result = false;
                EventLogger.Write(1, 65, MessageKeys.Resolve(7760), ExceptionFormatter.Format(e2));
                errorMessage = StringJoiner.Join(errorMessage, ExceptionFormatter.Format(e2));
            }
            return result;
        }

        /// <summary>
        /// Returns the roaming per-user store for this assembly, or null if it cannot be created.
        /// Failures are logged, never thrown, so every caller must handle null.
        /// </summary>
        private static IsolatedStorageFile
            GetUserStore()
        {
            IsolatedStorageFile store = null;

            try
            {
                // The null arguments leave the evidence types to the runtime's defaults. Roaming
                // makes this a different store from a non-roaming user store.
                store =
                    IsolatedStorageFile.GetStore(
                        IsolatedStorageScope.User
                            |
                        IsolatedStorageScope.Assembly
                            |
                        IsolatedStorageScope.Roaming,
                        null,
                        null
                    );

                if (store == null)
                {
                    string message =
                        string.Format(
                            MessageKeys.Resolve(
                                7109
                            )
                        );

                    EventLogger.Write(
                        1,
                        120,
                        MessageKeys.Resolve(5373),
                        message
                    );
                }
            }
            catch (Exception ex)
            {
                string message = StringFormatter.Format(
                    MessageKeys.Resolve(5353),
                    ExceptionFormatter.Format(ex)
                );

                EventLogger.Write(
                    1,
                    125,
                    MessageKeys.Resolve(5373),
                    message
                );
            }

            return store;
        }

        /// <summary>
        /// Returns the per-machine store for this assembly, or null on failure, logging with its
        /// own codes so failures at the two levels can be told apart.
        /// </summary>
        private static IsolatedStorageFile
            GetMachineStore()
        {
            IsolatedStorageFile store = null;

            try
            {
                // Machine scope is shared by all users of the computer, which is why it serves as
                // the machine-level copy of a value.
                store =
                    IsolatedStorageFile.GetStore(
                        IsolatedStorageScope.Assembly
                            |
                        IsolatedStorageScope.Machine,
                        null,
                        null
                    );

                if (store == null)
                {
                    string message =
                        string.Format(
                            MessageKeys.Resolve(
                                11620
                            )
                        );

                    EventLogger.Write(
                        1,
                        110,
                        MessageKeys.Resolve(6114),
                        message
                    );
                }
            }
            catch (Exception ex)
            {
                string message = StringFormatter.Format(
                    MessageKeys.Resolve(11363),
                    ExceptionFormatter.Format(ex)
                );

                EventLogger.Write(
                    1,
                    115,
                    MessageKeys.Resolve(6114),
                    message
                );
            }

            return store;
        }

        /// <summary>
        /// returns the given store if its identity matches the version of this assembly, else null.
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IsolatedStorageFile
            IsQlmStore(IsolatedStorageFile i)
        {
            // Compares against the version of the assembly that contains this code, taken once
            // before the identity is read.
            string version = SelfHolder0302.ToText(
                AssemblyNameReader.GetVersion(
                    AssemblyLocator.GetName(
                        Assembly.GetExecutingAssembly()
                    )
                )
            );

            IsolatedStorageFile result = null;

            try
            {
                string text = SelfHolder0302.ToText(
                    StoreIdentityReader.Read(i)
                );

                // XmlNodeType.Element parses the identity text as an element fragment, without
                // requiring a full XML document.
                XmlTextReader xmlTextReader = XmlReaderFactory
                    .Create(
                        text,
                        XmlNodeType.Element,
                        null
                    );

                XmlReaderValidator.Read(
                    xmlTextReader
                );

                // The checks run only when the first node read is an element; any other node type
                // leaves result null.
                bool flag = XmlNodeTypeReader
                    .GetNodeType(
                        xmlTextReader
                    ) == XmlNodeType.Element;

                if (flag)
                {
                    // The two elements are read in a fixed order, and a missing or differently
                    // named element throws into the catch below, which gives null.
                    XmlElementReader.ReadStart(xmlTextReader, MessageKeys.Resolve(10677));
                    string value3 = StringNormalizer
                        .Normalize(
                            XmlStringReader
                                .Read(
                                    xmlTextReader
                                )
                        );

                    XmlElementReader.ReadStart(xmlTextReader, MessageKeys.Resolve(11506));
                    string text2 = XmlStringReader
                        .Read(
                            xmlTextReader
                        );

                    // The first element's normalized text must match a fixed resolved value before
                    // the version is checked at all.
                    bool flag2 = SelfHolder317.Matches(
                        value3,
                        MessageKeys.Resolve(12267)
                    );

                    if (flag2)
                    {
                        // The second element's text must match the executing assembly's version,
                        // so stores created by other versions are not returned.
                        bool flag3 = SelfHolder0622.Matches(
                            text2,
                            version
                        );

                        if (flag3)
                        {
                            result = i;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                EventLogger.Write(
                    1,
                    70,
                    MessageKeys.Resolve(10664),
                    ExceptionFormatter.Format(e)
                );
            }

            return result;
        }

        /// <summary>
        /// Reads a property named by a resolved key from the default store by reflection and
        /// returns it as text. There is no catch, so a failure in GetStore or in the reflection
        /// call reaches the caller.
        /// </summary>
        public static string GetIsoStoragePath()
        {
            string result = string.Empty;

            IsolatedStorageFile isolatedStorageFile =
                DefaultStoreProvider
                    .GetStore();

            try
            {
                // NonPublic is included in the binding flags, so the property can be found even if
                // it is not public. If no property matches, GetProperty returns null and the
                // GetValue call throws.
                PropertyInfo property =
                    isolatedStorageFile
                        .GetType()
                        .GetProperty(
                            MessageKeys.Resolve(10703),
                            BindingFlags.Instance
                                |
                            BindingFlags.Public
                                |
                            BindingFlags.NonPublic
                        );

                object value = property.GetValue(
                    isolatedStorageFile,
                    null
                );

                result = SelfHolder0302.ToText(
                    value
                );
            }
            finally
            {
                // The store is closed in finally, even when the reflection call throws.
                bool flag = isolatedStorageFile != null;
                if (flag)
                {
                    StreamCloser.Close(isolatedStorageFile);
                }
            }

            return result;
        }
    }
}
