/*
 * Stores, reads and clears named string values in .NET isolated storage, at user level (roaming,
 * per assembly) and at machine level (per assembly), with each value kept as one file named by the
 * name argument. WriteData and ClearData pick their stores from the EStoreKeysOptions flags.
 * ReadData tries one level and then the other. If both are empty it searches the machine-scoped
 * stores accepted by IsQlmStore, then files found under folders taken from the string table, and
 * writes a value found on disk back into isolated storage. Most failures are caught and logged
 * through QlmDiagnosticsLogger, and callers see them only as false results, error text or empty
 * strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Xml;
using QlmServerUtils;
using QlmAppUtils;

namespace QlmLicenseLib
{
    /// <summary>
    /// Holds only static methods and one constant, so it keeps no state between calls; every call
    /// opens the isolated stores again.
    /// </summary>
    public class IsStore
    {
        #region contants
        /// <summary>
        /// Trace source name for this module.
        /// </summary>
        private const string _sTraceSourceName = "IsStore";
        #endregion

        #region IsStore methods - public
        /// <summary>
        /// Must be called by QLM management before storing data.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="data"></param>
        /// <param name="storeKeyOption"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool WriteData(String name, String data, EStoreKeysOptions storeKeyOption, out Boolean userLevelResult, out Boolean machineLevelResult, out String errorMessage)
        {
            // The options are tested bit by bit, so both levels are written when both flags are
            // set; when neither flag is set, nothing is written.
            Boolean bWriteToUserStore = (storeKeyOption & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;
            IsolatedStorageFile isoStore = null;

            // Both results start as true, so a level that was not selected never counts as a
            // failure in the combined return value.
            userLevelResult = true;
            machineLevelResult = true;
            errorMessage = string.Empty;
            // Write to user _level store   
            if (bWriteToUserStore)
            {
                try
                {
                    // A store that cannot be obtained comes back as null, and the writer throws on
                    // null, so that case lands in the catch below and marks the user level as
                    // failed.
                    isoStore = GetUserStoreForDomainUser();

                    WriteUserLevelDataToStoreFile(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    // The message is appended rather than assigned, so if both levels fail, the
                    // caller gets both texts in one string.
                    errorMessage += string.Format(StringTable.Lookup(80019), ex.Message);
                    QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 5, StringTable.Lookup(80719), errorMessage);
                    userLevelResult = false;
                }

            }

            // Force writing to the machine-level store if the option is set
            Boolean bWriteToMachineStore = (storeKeyOption & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;
            if (bWriteToMachineStore)
            {
                try
                {
                    isoStore = GetMachineStoreForDomainUser();

                    // The same writer serves both levels; where the file ends up depends only on
                    // the scope of the store passed in.
                    WriteUserLevelDataToStoreFile(name, data, isoStore);
                }
                catch (Exception ex)
                {
                    machineLevelResult = false;
                    errorMessage += string.Format(StringTable.Lookup(81008), ex.Message);
                    QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 10, StringTable.Lookup(80719), errorMessage);
                }
            }

            // Returns true when at least one level reports success. For example, if both flags are
            // set and the user write fails but the machine write works, the result is true and
            // errorMessage holds only the user-level text.
            return userLevelResult || machineLevelResult;
        }

        /// <summary>
        /// Replaces the file called name in the given store with data. Unlike most methods here, it
        /// logs and then throws on a null store or a failed write, so every caller must catch.
        /// </summary>
        private static void WriteUserLevelDataToStoreFile(string name, string data, IsolatedStorageFile? isoStore)
        {
            if (isoStore == null)
            {
                string sMessage = string.Format(StringTable.Lookup(81717), name, data);
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 95, StringTable.Lookup(81740), sMessage);
                // Throwing here, rather than returning, is what lets WriteData record a missing
                // store as a failure.
                throw new Exception(sMessage);
            }

            // Delete old files before continuing. We want to ensure there is only one key stored. File.Exists() can't be used for isolated storage

            string[] files = isoStore.GetFileNames(name);

            string fileName = string.Empty;
            if (files != null && files.Length > 0)
            {
                // The name has no wildcards, so GetFileNames returns at most the matching entry;
                // it is compared again ignoring case before deleting. A failed delete is only
                // logged, and the CreateNew open below then fails because the file still exists.
                for (int a = 0; a < files.Length; a++)
                {
                    fileName = files[a];

                    try
                    {
                        if (String.Compare(fileName, name, true) == 0)
                        {
                            // Deletes by name rather than by fileName; the two are equal apart
                            // from case, since the compare above ignores case.
                            isoStore.DeleteFile(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        string sMessage = string.Format(StringTable.Lookup(79845), fileName, ex.Message);
                        QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 15, StringTable.Lookup(81740), sMessage);
                    }

                } // for
            }

            // FileMode.CreateNew fails if the file already exists, which is why the old file is
            // deleted first. The using declaration disposes the writer at the end of this try
            // block, which flushes the data to the file.
            try
            {
                using StreamWriter stream = new StreamWriter(new IsolatedStorageFileStream(name, FileMode.CreateNew, isoStore));
                stream.Write(data);
                // Logs the written value and the scope of the store it went to.
                string sMessage = string.Format(StringTable.Lookup(79821), name, data, isoStore.Scope.ToString());
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogGeneralMessage, 105, StringTable.Lookup(81740), sMessage);
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 20, StringTable.Lookup(81740), ex.Message);
                // Rethrows with the original stack after logging, so WriteData or the caller can
                // handle the failure.
                throw;
            }
        }

        /// <summary>
        /// Must be called by QLM management for retrieving data
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadData(string name)
        {
            // The default read tries the user store first and allows the fallback to older
            // locations.
            string result = IsStore.ReadData(name, false, true);

            return result;
        }

        /// <summary>
        /// Must be called by QLM management for retrieving data
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadData(string name, Boolean favorMachineLevelLicenseKey, Boolean readPreviousVersionKeys)
        {
            // Every path that fails or finds nothing leaves this empty, and exceptions are logged
            // rather than thrown, so an empty string is the only sign of failure.
            string result = string.Empty;

            // Read licene key. There could be a license key at both the user store and system store. 
            // The user-level license key takes precedence but this behavior can be overridden by setting the bool favorMachineLevelLicensekey
            // In order to retain backwards compatibility, checks previous location if search is unsuccessful.
            try
            {
                // A null or empty name is logged and returns empty without opening any store.
                if (String.IsNullOrEmpty(name))
                {
                    result = string.Empty;
                    QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 75, StringTable.Lookup(76121), StringTable.Lookup(76756));
                }
                else
                {
                    IsolatedStorageFile isoStore = null;

                    // The preferred level is read first; a non-empty value there wins over any
                    // value in the other level.
                    if (favorMachineLevelLicenseKey)
                    {
                        isoStore = GetMachineStoreForDomainUser();
                    }
                    else
                    {
                        isoStore = GetUserStoreForDomainUser();
                    }

                    // ReadDataFromStore handles a null store by logging and returning empty, so a
                    // store that could not be opened simply moves on to the next fallback.
                    result = IsStore.ReadDataFromStore(isoStore, name);

                    // Only an empty result triggers the other level, so a stored empty file looks
                    // the same as a missing one.
                    if (String.IsNullOrEmpty(result))
                    {
                        try
                        {
                            if (favorMachineLevelLicenseKey)
                            {
                                isoStore = GetUserStoreForDomainUser();
                            }
                            else
                            {
                                isoStore = GetMachineStoreForDomainUser();
                            }

                            result = IsStore.ReadDataFromStore(isoStore, name);
                        }
                        catch (Exception ex)
                        {
                            QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 25, StringTable.Lookup(76121), ex.Message);
                        }
                    }

                    // no license key found using store keys options. Read using old method.
                    // this code is need for backward compatibility with QLM 11.x
                    if (String.IsNullOrEmpty(result) && readPreviousVersionKeys)
                    {
                        // Walks the machine-scoped stores; the first store accepted by IsQlmStore
                        // that holds a non-empty value for name ends the loop.
                        IEnumerator storeEnum = IsDirectoryUtil.GetMachineIsolatedFilesEnumerator(IsolatedStorageScope.Machine);
                        while (storeEnum.MoveNext())
                        {
                            // IsQlmStore returns null for stores it does not accept, and those are
                            // skipped.
                            isoStore = IsStore.IsQlmStore((IsolatedStorageFile)storeEnum.Current);
                            if (isoStore != null)
                            {
                                result = IsStore.ReadDataFromStore(isoStore, name);
                                if (!String.IsNullOrEmpty(result))
                                {
                                    break;
                                }
                            }
                        }

                        if (String.IsNullOrEmpty(result))
                        {
                            // Last resort: looks for a matching key file on disk under the folders
                            // that GetExeRootLicenseKey checks.
                            result = GetExeRootLicenseKey(name);

                            // The write-back goes to whatever isoStore holds at this point. If
                            // that is null, the writer throws and the outer catch logs it, but
                            // result was already assigned, so the value found on disk is still
                            // returned.
                            if (!String.IsNullOrEmpty(result))
                            {
                                // write it to the isolated storage so that it is not reloaded again next time
                                WriteUserLevelDataToStoreFile(name, result, isoStore);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 30, StringTable.Lookup(76121), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Tries three folders in a fixed order, each taken from the string table with environment
        /// variables expanded, and returns the first non-empty file content. It returns empty if
        /// all three come up empty or the search throws.
        /// </summary>
        private static String GetExeRootLicenseKey(String name)
        {
            string result = string.Empty;

            try
            {
                string folder = Environment.ExpandEnvironmentVariables(StringTable.Lookup(77163));
                result = GetLicenseKeyFromFolder(name, folder);
                if (!String.IsNullOrEmpty(result))
                {
                    return result;
                }

                folder = Environment.ExpandEnvironmentVariables(StringTable.Lookup(77143));
                result = GetLicenseKeyFromFolder(name, folder);
                if (!String.IsNullOrEmpty(result))
                {
                    return result;
                }

                folder = Environment.ExpandEnvironmentVariables(StringTable.Lookup(77096));
                result = GetLicenseKeyFromFolder(name, folder);
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 135, StringTable.Lookup(77077), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Deletes the matching key file, if any, from each of three string-table folders. Each
        /// delete is tried on its own and its failure is ignored, so one locked file does not stop
        /// the others.
        /// </summary>
        private static void DeleteRootLicenseKey(String name)
        {
            try
            {
                string folder = Environment.ExpandEnvironmentVariables(StringTable.Lookup(74835));
                string fileName = FindLicenseKeyFile(name, folder);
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

                folder = Environment.ExpandEnvironmentVariables(StringTable.Lookup(74813));
                fileName = FindLicenseKeyFile(name, folder);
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

                folder = Environment.ExpandEnvironmentVariables(StringTable.Lookup(72473));
                fileName = FindLicenseKeyFile(name, folder);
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
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 145, StringTable.Lookup(70006), ex.Message);
            }
        }

        /// <summary>
        /// Returns the whole text of the matching file under folder, or empty when no file matches
        /// or the read fails (the failure is logged).
        /// </summary>
        private static String GetLicenseKeyFromFolder(String name, String folder)
        {
            string result = string.Empty;
            try
            {
                string fileName = FindLicenseKeyFile(name, folder);
                if (!String.IsNullOrEmpty(fileName))
                {
                    result = File.ReadAllText(fileName);
                }
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 140, StringTable.Lookup(70024), ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Searches folder and all its subfolders with a string-table pattern and matches file
        /// names without their extension, ignoring case. The loop does not stop at the first match,
        /// so the last match in GetFiles order is returned. For example, if both a\KEY.txt and
        /// b\key.dat match the name "key", the one listed later wins. A missing folder throws, is
        /// logged as a warning, and gives empty.
        /// </summary>
        private static String FindLicenseKeyFile(String name, String folder)
        {
            string result = string.Empty;
            try
            {
                string[] licenseKeyFiles = Directory.GetFiles(folder, StringTable.Lookup(69658), SearchOption.AllDirectories);

                if (licenseKeyFiles != null && licenseKeyFiles.Length > 0)
                {
                    for (int i = 0; i < licenseKeyFiles.Length; i++)
                    {
                        string fileName = licenseKeyFiles[i];
                        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                        if (String.Compare(fileNameWithoutExtension, name, true) == 0)
                        {
                            result = fileName;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogWarnings, 155, StringTable.Lookup(69844), ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Read data stored in IoSolatedStorage Location
        /// </summary>
        /// <param name="isoStore"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadDataFromStore(IsolatedStorageFile isoStore, string name)
        {
            // Checks for the file with GetFileNames before opening it, so a missing file is logged
            // as a normal message instead of an exception. The result is the full file text, or
            // empty when the file is missing, the store is null or the read fails.
            string result = string.Empty;
            try
            {
                if (isoStore != null)
                {
                    string[] licenseKeys = isoStore.GetFileNames(name);
                    if ((licenseKeys != null) && (licenseKeys.Length > 0))
                    {
                        // FileMode.Open with read-only access leaves the stored file unchanged.
                        using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore))
                        {
                            using (StreamReader reader = new StreamReader(fileStream))
                            {
                                result = reader.ReadToEnd();
                                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogGeneralMessage, 130, StringTable.Lookup(70555), string.Format(StringTable.Lookup(71504), name, result, isoStore.Scope.ToString()));
                            }
                        }
                    }
                    else
                    {
                        string currentDirectory = isoStore.Scope.ToString();
                        QlmDiagnosticsLogger.LogMessage(ELogSettings.LogGeneralMessage, 85, StringTable.Lookup(70555), string.Format(StringTable.Lookup(71426), name, currentDirectory));
                    }
                }
                else
                {
                    QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 80, StringTable.Lookup(70555), StringTable.Lookup(71619));
                }
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 35, StringTable.Lookup(70555), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Read data stored in the machine-level isolated storage
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string ReadDataV3(string name)
        {
            // Reads only the machine-level store. If GetMachineStoreForDomainUser returns null,
            // the GetFileNames call below throws, the outer catch logs it, and the result stays
            // empty.
            string result = string.Empty;
            IsolatedStorageFile isoStore;

            try
            {
                isoStore = GetMachineStoreForDomainUser();

                string[] licenseKeys = isoStore.GetFileNames(name);
                bool bDataFound = licenseKeys.Length != 0;

                // When nothing is found, the machine store is requested again and searched once
                // more; an exception from that second attempt is logged and leaves the first,
                // empty result in place.
                if (!bDataFound)
                {
                    try
                    {
                        isoStore = GetMachineStoreForDomainUser();
                        if (isoStore != null)
                        {
                            licenseKeys = isoStore.GetFileNames(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 40, StringTable.Lookup(71262), ex.Message);
                    }
                }

                // An empty file list gives an empty result; otherwise the whole file is read from
                // the store the last lookup used.
                if (licenseKeys.Length == 0)
                {
                    result = string.Empty;
                }
                else
                {
                    using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(name, FileMode.Open, FileAccess.Read, isoStore))
                    {
                        using (StreamReader reader = new StreamReader(fileStream))
                        {
                            result = reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 45, StringTable.Lookup(71262), ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Clear the data from local Isolated Storage
        /// </summary>
        /// <param name="name"></param>
        /// <param name="storeKeysOptions"></param>
        /// <returns></returns>
        public static bool ClearData(string name, EStoreKeysOptions storeKeysOptions, out string errorMessage)
        {
            // The result starts as true and is combined with &= after each clear, so any single
            // failed clear makes the whole call return false.
            bool bResult = true;
            IsolatedStorageFile isoStore = null;
            Boolean clearUsereStore = (storeKeysOptions & EStoreKeysOptions.EStoreKeysPerUser) == EStoreKeysOptions.EStoreKeysPerUser;

            errorMessage = String.Empty;
            if (clearUsereStore)
            {
                isoStore = GetUserStoreForDomainUser();
                // When the user store cannot be obtained, the method returns true straight away
                // and the machine-level and older-location steps are not run.
                if (isoStore == null)
                {
                    return bResult;
                }

                bResult &= IsStore.ClearUserLevelDataFromStore(isoStore, name, out errorMessage);
            }

            Boolean clearMachineStore = (storeKeysOptions & EStoreKeysOptions.EStoreKeysPerMachine) == EStoreKeysOptions.EStoreKeysPerMachine;

            if (clearMachineStore)
            {
                isoStore = GetMachineStoreForDomainUser();
                if (isoStore != null)
                {
                    bResult &= IsStore.ClearUserLevelDataFromStore(isoStore, name, out errorMessage);
                }
            }

            //cleanup residual locations for QLm 11.x
            try
            {
                // Cleanup of the older locations runs whatever flags are passed: every
                // machine-scoped store accepted by IsQlmStore is cleared, and then the matching
                // disk files are deleted.
                IEnumerator storeEnum = IsDirectoryUtil.GetMachineIsolatedFilesEnumerator(IsolatedStorageScope.Machine);
                while (storeEnum.MoveNext())
                {
                    try
                    {
                        // A failure on one enumerated store is logged and the loop goes on to the
                        // next one.
                        isoStore = IsStore.IsQlmStore((IsolatedStorageFile)storeEnum.Current);
                        if (isoStore != null)
                        {
                            bResult &= IsStore.ClearUserLevelDataFromStore(isoStore, name, out errorMessage);
                        }
                    }
                    catch (Exception ex)
                    {
                        QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 50, StringTable.Lookup(71179), ex.Message);
                    }
                }

                DeleteRootLicenseKey(name);
            }
            catch (Exception ex)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 55, StringTable.Lookup(71179), ex.Message);
            }

            return bResult;
        }

        /// <summary>
        /// Clear all data by name in a specified isolated file store
        /// </summary>
        /// <param name="isoStore"></param>
        /// <param name="name"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private static Boolean ClearUserLevelDataFromStore(IsolatedStorageFile isoStore, String name, out String errorMessage)
        {
            // Deletes the file called name when it is listed in the store. A failed delete adds to
            // errorMessage and makes the result false, but the loop still continues.
            Boolean bReturn = true;
            errorMessage = String.Empty;
            try
            {
                string[] licenseKeys = isoStore.GetFileNames(name);
                int count = licenseKeys.Length;
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        if (String.Compare(licenseKeys[i], name, true) == 0)
                        {
                            isoStore.DeleteFile(name);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorMessage += ex.Message;
                        QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 60, StringTable.Lookup(68038), ex.Message);
                        bReturn = false;
                    }
                } // for
            }
            // DirectoryNotFoundExceptions simply mean there is no file to clear. This is ok.
            catch (DirectoryNotFoundException ex2)
            {
                // Log actual error, but continue un-affected.
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 65, StringTable.Lookup(68038), ex2.Message);
                bReturn = true;
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 65, StringTable.Lookup(68038), ex.Message);
                bReturn = false;
            }

            return bReturn;
        }

        /// <summary>
        /// Get's user settings isolated data store
        /// </summary>
        /// <returns></returns>
        private static IsolatedStorageFile? GetUserStoreForDomainUser()
        {
            // Opens the roaming user store for the calling assembly, passing null evidence types.
            // A null store or an exception is logged, and the method then returns null instead of
            // throwing.
            IsolatedStorageFile? machineStore = null;
            try
            {
                machineStore = IsolatedStorageFile.GetStore(
                                IsolatedStorageScope.User | IsolatedStorageScope.Roaming | IsolatedStorageScope.Assembly, null, null);
                if (machineStore == null)
                {
                    string sMessage = string.Format(StringTable.Lookup(68235));
                    QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 120, StringTable.Lookup(68423), sMessage);
                }
            }
            catch (Exception ex)
            {
                string sErrorMessage = string.Format(StringTable.Lookup(68987), ex.Message);
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 125, StringTable.Lookup(68423), sErrorMessage);
            }

            return machineStore;
        }

        /// <summary>
        /// Returns the application_assembly_machine_level_store.
        /// </summary>
        /// <returns></returns>
        private static IsolatedStorageFile? GetMachineStoreForDomainUser()
        {
            // Opens the machine store for the calling assembly. A failure is logged and gives
            // null, which each caller has to check for or catch.
            IsolatedStorageFile? machineStore = null;
            try
            {
                machineStore = IsolatedStorageFile.GetStore(
                                IsolatedStorageScope.Machine | IsolatedStorageScope.Assembly, null, null);
                if (machineStore == null)
                {
                    string sMessage = string.Format(StringTable.Lookup(69079));
                    QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 110, StringTable.Lookup(69071), sMessage);
                }
            }
            catch (Exception ex)
            {
                string sErrorMessage = string.Format(StringTable.Lookup(68992), ex.Message);
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 115, StringTable.Lookup(69071), sErrorMessage);
            }

            return machineStore;
        }
        #endregion

        #region IsStore methods - private
        /// <summary>
        /// Verifies that the selected store is a QLM Container
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static IsolatedStorageFile IsQlmStore(IsolatedStorageFile i)
        {
            // Name of the assembly that contains this code; an enumerated store is accepted only
            // if its code-base value starts with this name.
            String sApplicationAssembly = Assembly.GetExecutingAssembly().GetName().Name;

            try
            {
                // Reads the store's assembly identity text as an XML fragment with DTD processing
                // prohibited. The identity is assumed to begin with two elements, whose names come
                // from the string table.
                string storeAssembly = i.AssemblyIdentity.ToString();

                XmlTextReader reader = new XmlTextReader(storeAssembly, XmlNodeType.Element, null);
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.Read();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // ReadStartElement throws when the next element has a different name; the
                    // catch below logs that and the method returns null.
                    reader.ReadStartElement(StringTable.Lookup(68700));
                    string sElementValue = reader.ReadString().ToLower();
                    reader.ReadStartElement(StringTable.Lookup(68647));
                    string sCodeBase = reader.ReadString();

                    // The first element's value is lowercased before it is compared, but the
                    // code-base check uses StartsWith with the default culture-sensitive,
                    // case-sensitive comparison.
                    if (sElementValue.Equals(StringTable.Lookup(68671)))
                    {
                        if (sCodeBase.StartsWith(sApplicationAssembly))
                        {   // we've already found the QLM store
                            return i;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                QlmDiagnosticsLogger.LogMessage(ELogSettings.LogErrors, 70, StringTable.Lookup(68850), e.Message);
            }
            return null;
        }

        /// <summary>
        /// Get's the file location for the IsolatedStorage store of type Machine
        /// </summary>
        /// <returns></returns>
        public static string GetIsoStoragePath()
        {
            String sResult = String.Empty;
            // Opens the machine store for the assembly only to read its location; the using block
            // disposes it before the path is returned.
            using (IsolatedStorageFile machineStore = IsolatedStorageFile.GetMachineStoreForAssembly())
            {
                // Finds the location property by a string-table name, including non-public
                // members. If no such property exists, pStoreLocation is null, and the GetValue
                // call throws to the caller because this method has no catch.
                PropertyInfo pStoreLocation = machineStore.GetType().GetProperty(
                    StringTable.Lookup(68766),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    );
                object directoryLocation = pStoreLocation.GetValue(machineStore, null);
                sResult = directoryLocation.ToString();
            }
            return sResult;
        }

        /// <summary>
        /// Logs data to Event Log
        /// </summary>
        /// <param name="sErrorMessage"></param>
        /// <param name="iEventId"></param>
        private static void LogQpsEvent(string sErrorMessage, int iEventId)
        {
            // Forwards the message to the diagnostics logger at general-message level, using the
            // event id the caller supplies and a source name from the string table.
            QlmDiagnosticsLogger.LogMessage(ELogSettings.LogGeneralMessage, iEventId, StringTable.Lookup(69437), sErrorMessage);
        }
        #endregion
    }
}
